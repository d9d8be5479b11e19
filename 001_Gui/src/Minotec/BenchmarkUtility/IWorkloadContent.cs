using System;

namespace Minotec.BenchmarkUtility
{
	/// <summary>
	/// OK is zero, so an unassigned result reads as OK.
	/// </summary>
	public enum WorkloadContentResult
	{
		OK = 0,
		Cancel = 1,
		Error = 2
	}

	public interface IWorkloadContent
	{
		// the work logic happens in these methods

		void Settings(ISettingsParser settings);
		WorkloadContentResult SingleInit();
		WorkloadContentResult Init();
		WorkloadContentResult Work();

		event EventHandler EnterWorkExtra;

		void Finish();
		/// <summary>
		/// Deinit reports a bool, while the init and work steps return WorkloadContentResult.
		/// </summary>
		bool Deinit();
		void Cancel();
		string Results();

		// automatic cleanup, returns memory to OS

		void Cleanup();

	}	
}
