namespace Minotec.BenchmarkUtility
{
  /// <summary>
  /// Server and SetUrl are inherited from IOnlineInteractor, so a package also carries its post
  /// target.
  /// </summary>
  public interface IResultPackage : IOnlineInteractor
  {
    void Clear();

    /// <summary>
    /// Result and SystemInfo each travel with their own version string.
    /// </summary>
    string Result { get; set; }
    string ResultVersion { get; set; }

    string SystemInfo { get; set; }
    string SystemInfoVersion { get; set; }

    string ProductId { get; set; }
    string ProductName { get; set; }
    string ProductVersion { get; set; }
    string CustomVersion { get; set; }

    void ReadSystemInfo(ISystemInfo systemInfo);

    void Post();
    
    /// <summary>
    /// This function can be used in situations where we already have a saved archive on disk
    /// and we simply want to post it.
    /// </summary>
    void Post(string filename);
    
    /// <summary>
    /// Post success, error and response URL are read through these members after a post.
    /// </summary>
    bool IsPosting { get; }
    bool GetPostSuccess();
    string GetPostError();
    string GetPostResponseUrl();

    void Save(string filename);
    void Load(string filename);
  }
}
