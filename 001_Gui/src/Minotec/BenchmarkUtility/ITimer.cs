/*
 * Declares a timer that starts, stops, reports elapsed time and a deviation.
 */
namespace Minotec.BenchmarkUtility
{
	public interface ITimer
	{
		void Start();
		void Stop();
		long Elapsed();
		double GetDeviation();
	}
}
