/*
 * Run outcome codes; the stage failures reuse WorkloadResponseCode's stage hundreds.
 */
namespace Minotec.BenchmarkUtility
{
	public enum StatusCode
	{
		OK = 0,
		SingleInitFail = 100,
		InitFail = 200,
		WorkFail = 300,

		Cancel = 1000,
		Disabled = 2000
	}
}
