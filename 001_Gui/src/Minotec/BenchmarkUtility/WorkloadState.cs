/*
 * Lists the states a workload moves through, from Idle to Exit.
 */
namespace Minotec.BenchmarkUtility
{
	public enum WorkloadState
	{
		Idle = 0,
		Settings = 1,
		SingleInit = 2,
		Init = 3,
		Work = 4,
        WorkExtra = 5,
		Deinit = 6,
		Exit = 7,
	}
}
