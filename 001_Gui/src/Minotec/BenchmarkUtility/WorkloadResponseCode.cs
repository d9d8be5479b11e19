/*
 * Groups a workload's response codes in hundreds by stage or message kind. For SingleInit, Init
 * and Work the last digit runs begin, OK, cancel, error, while Deinit and Settings order their
 * codes differently.
 */
namespace Minotec.BenchmarkUtility
{
	public enum WorkloadResponseCode: long
	{
		//internal codes, should not happen ever
		Unknown = 0,
		Ready = 1,
		NoResponse = 2,
		ProcessExited = 3,

		SingleInitBegin = 100,
		SingleInitOK = 101,
		SingleInitCancel = 102,
		SingleInitError = 103,

		InitBegin = 200,
		InitOK = 201,
		InitCancel = 202,
		InitError = 203,

		WorkBegin = 300,
		WorkOK = 301,
		WorkCancel = 302,
		WorkError = 303,
		WorkExtra = 304,

		DeinitBegin = 400,
		DeinitOK = 401,
		DeinitError = 402,

		Status = 500,
		StatusFail = 501,

		ResultBegin = 700,
		ResultLine = 701,
		ResultEnd = 702,
		ResultFail = 703,

		WatchdogOK = 800,
		WatchdogFailed = 801,

		SettingsOK = 900,
		SettingsError = 901,
		SettingsCancel = 902,

		ExitOK = 1000,
	}
}
