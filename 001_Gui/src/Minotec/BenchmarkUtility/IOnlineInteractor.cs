/*
 * Lets a caller pick one of three servers and assign each its URL.
 */
namespace Minotec.BenchmarkUtility
{
  public enum ServerChoice
  {
    Official = 0,
    Development = 1,
    Localhost = 2
  }

  public interface IOnlineInteractor
  {
    ServerChoice Server {get; set;}

    void SetUrl(ServerChoice server, string url);
  }
}
