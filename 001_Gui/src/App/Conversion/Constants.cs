namespace App.Conversion
{
    /// <summary>
    /// Names and texts shared by the workload processes and their clients: the line protocol
    /// between ProcessWorkload and WorkloadBrokerServer, and the setting names.
    /// </summary>
    internal static class Constants
    {
        // Commands, matched by prefix in the order the broker server checks them.
        public const string Exit = "EXIT";
        public const string SingleInit = "SINGLEINIT";
        public const string Init = "INIT";
        public const string Work = "WORK";
        public const string Deinit = "DEINIT";
        public const string GetStatus = "STATUS";
        public const string Cancel = "CANCEL";
        public const string Finish = "FINISH";
        public const string GetResults = "RESULTS";
        public const string Watchdog = "WATCHDOG ";

        // The settings block: the client sends SettingsCommand + BeginBlock, SettingsCommand +
        // BlockLine + each line and SettingsCommand + EndBlock, which the server reads as Settings,
        // Line and End.
        public const string SettingsCommand = "SETTINGS";
        public const string BeginBlock = " BEGIN";
        public const string BlockLine = " LINE ";
        public const string EndBlock = " END";
        public const string Settings = SettingsCommand + BeginBlock;
        public const string Line = SettingsCommand + BlockLine;
        public const string End = SettingsCommand + EndBlock;

        // Response texts, each after its WorkloadResponseCode.
        public const string WORK_READY = "READY";
        public const string BRKS_WORK_STATUS = "RUNNING";
        public const string WORK_RESULTS_FOLLOW = "RESULTS FOLLOW";
        public const string WORK_ALL_RESULTS_LOADED = "ALL RESULTS LOADED";
        public const string WORK_SETTINGS_READ = "SETTINGS READ";
        public const string WORK_SETTINGS_INCOMPLETE = "SETTINGS INCOMPLETE";
        public const string WORK_WATCHDOG_SET = "WATCHDOG SET";
        public const string WORK_WATCHDOG_FAILED = "WATCHDOG FAILED";
        public const string WORK_UNKNOWN_CMD_WARNING = "UNKNOWN COMMAND";
        public const string WORK_SINGLEINIT_BEGIN = "SINGLEINIT BEGIN";
        public const string WORK_SINGLEINIT_FINISH = "SINGLEINIT FINISH";
        public const string WORK_SINGLEINIT_CANCEL = "SINGLEINIT CANCEL";
        public const string WORK_SINGLEINIT_ERROR = "SINGLEINIT ERROR";
        public const string WORK_INIT_BEGIN = "INIT BEGIN";
        public const string WORK_INIT_FINISH = "INIT FINISH";
        public const string WORK_INIT_CANCEL = "INIT CANCEL";
        public const string WORK_INIT_ERROR = "INIT ERROR";
        public const string WORK_BEGIN = "WORK BEGIN";
        public const string WORK_FINISH = "WORK FINISH";
        public const string WORK_CANCEL = "WORK CANCEL";
        public const string WORK_ERROR = "WORK ERROR";
        public const string WORK_EXTRA = "WORK EXTRA";
        public const string WORK_DEINIT_BEGIN = "DEINIT BEGIN";
        public const string WORK_DEINIT_FINISH = "DEINIT FINISH";
        public const string WORK_DEINIT_ERROR = "DEINIT ERROR";
        public const string WORK_EXIT = "EXIT";

        // Settings: the elements of a setting and the names of the path settings.
        public const string Name = "Name";
        public const string Value = "Value";
        public const string DataPathValue = "DataPath";
        public const string ArchiveFileTag = "ArchiveFile";
        public const string BinPathValue = "BinPath";
        public const string TempDataPathValue = "TempDataPath";
        public const string CleanupTimeout = "CleanupTimeout";
        public const string Bin = "Bin";

        // Run document settings read by BenchmarkRun.
        public const string RepeatCount = "RepeatCount";
        public const string Enabled = "Enabled";
        public const string PreWorkSleep = "PreWorkSleep";
        public const string PreWorkCommand = "PreWorkCommand";
        public const string PreWorkCommandArguments = "PreWorkCommandArguments";
        public const string PreWorkCommandTimeout = "PreWorkCommandTimeout";
        public const string PostWorkCommand = "PostWorkCommand";
        public const string PostWorkCommandArguments = "PostWorkCommandArguments";
        public const string PostWorkCommandTimeout = "PostWorkCommandTimeout";
        public const string CommandDir = "CommandDir";
        public const string StayAlive = "StayAlive";
        public const string StayAliveTag = "StayAliveTag";
        public const string AllowFail = "AllowFail";
        public const string DefaultFailResult = "DefaultFailResult";

        // The system information components, created through COM by these ProgIDs.
        public const string SystemInfoProgId = "Minotec.SystemInfo";
        public const string SystemInfoCompatProgId = "Minotec.SystemInfoCompat";

        public const string MelvinexDownloaderFormBoundary = "----MelvinexDownloaderFormBoundary7d93b1a2c4e5";
    }

    /// <summary>
    /// Element names of the run and result documents.
    /// </summary>
    internal static class XmlNames
    {
        public const string ApplicationInfos = "ApplicationInfos";
        public const string ApplicationInfo = "ApplicationInfo";
        public const string ApplicationInfoName = "Name";
        public const string ApplicationInfoValue = "Value";
        public const string Tests = "Tests";
        public const string Settings = "Settings";
        public const string Setting = "Setting";
    }

    internal static class InternalUtilityFactory
    {
        internal static class PlatformHelper
        {
            /// <summary>
            /// The platform tag that settings names may carry after a colon, as in "Bin:x64".
            /// </summary>
            public static string GetPlatformName()
            {
                return System.Environment.Is64BitProcess ? "x64" : "x86";
            }
        }
    }
}
