/*
 * Declares how a single workload is driven through its stages, from settings and init through
 * work, finish and deinit, with state-change events, timed waits and error codes.
 */
namespace Minotec.BenchmarkUtility
{
	public delegate void WorkloadStateChangedHandler(object sender, WorkloadStateChangedArgs args);

	public interface IWorkload
	{
		// states

		WorkloadState State { get;}
		event WorkloadStateChangedHandler StateChanged;
		bool WaitForIdle(int timeout);
		bool WaitForWorkExtra(int timeout);

		// responses

		WorkloadResponseCode GetLastError();
		WorkloadResponseCode GetLastError( out string errorMessage );

		// commands

		string Settings { set;}

		void SingleInit();
		void Init();
		void Work();
		void Finish();
		void Deinit();
		void Cancel();
		void CleanUp();

		// results

		string Results { get; }
	}	
}
