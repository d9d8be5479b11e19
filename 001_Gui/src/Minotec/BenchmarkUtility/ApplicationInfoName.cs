/*
 * Holds the names under which ApplicationInfo entries are stored, each read from resources when
 * the class is first used. ApplicationInfoBuilder writes and reads entries by these names. The
 * fields are static and not readonly, so assigning one changes the name used by every later
 * lookup.
 */
namespace Minotec.BenchmarkUtility
{
	public class ApplicationInfoName
	{
		public static string ApplicationName = Resources.ApplicationInfoName_ApplicationName;
		public static string ApplicationVersion = Resources.ApplicationInfoName_ApplicationVersion;
		public static string ApplicationEdition = Resources.ApplicationInfoName_ApplicationEdition;
		public static string InstallId = Resources.ApplicationInfoName_InstallId;
		public static string ResultId = Resources.ApplicationInfoName_ResultId;
		public static string UpgradeKey = Resources.ApplicationInfoName_UpgradeKey;
		public static string SystemCPU = Resources.ApplicationInfoName_SystemCPU;
		public static string SystemGPU = Resources.ApplicationInfoName_SystemGPU;
		public static string SystemOS = Resources.ApplicationInfoName_SystemOS;
		public static string SystemMemory = Resources.ApplicationInfoName_SystemMemory;
		public static string BenchmarkFinishTime = Resources.ApplicationInfoName_BenchmarkFinishTime;
	}

}
