namespace Minotec.BenchmarkUtility {
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to Resources.resx.
    /// </summary>
    internal class Resources {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager {
            get {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("Minotec.BenchmarkUtility.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static string ApplicationInfoName_ApplicationName {
            get { return ResourceManager.GetString("ApplicationInfoName_ApplicationName", Culture); }
        }

        internal static string ApplicationInfoName_ApplicationVersion {
            get { return ResourceManager.GetString("ApplicationInfoName_ApplicationVersion", Culture); }
        }

        internal static string ApplicationInfoName_ApplicationEdition {
            get { return ResourceManager.GetString("ApplicationInfoName_ApplicationEdition", Culture); }
        }

        internal static string ApplicationInfoName_InstallId {
            get { return ResourceManager.GetString("ApplicationInfoName_InstallId", Culture); }
        }

        internal static string ApplicationInfoName_ResultId {
            get { return ResourceManager.GetString("ApplicationInfoName_ResultId", Culture); }
        }

        internal static string ApplicationInfoName_UpgradeKey {
            get { return ResourceManager.GetString("ApplicationInfoName_UpgradeKey", Culture); }
        }

        internal static string ApplicationInfoName_SystemCPU {
            get { return ResourceManager.GetString("ApplicationInfoName_SystemCPU", Culture); }
        }

        internal static string ApplicationInfoName_SystemGPU {
            get { return ResourceManager.GetString("ApplicationInfoName_SystemGPU", Culture); }
        }

        internal static string ApplicationInfoName_SystemOS {
            get { return ResourceManager.GetString("ApplicationInfoName_SystemOS", Culture); }
        }

        internal static string ApplicationInfoName_SystemMemory {
            get { return ResourceManager.GetString("ApplicationInfoName_SystemMemory", Culture); }
        }

        internal static string ApplicationInfoName_BenchmarkFinishTime {
            get { return ResourceManager.GetString("ApplicationInfoName_BenchmarkFinishTime", Culture); }
        }

        internal static string Identifier_KeyFileName {
            get { return ResourceManager.GetString("Identifier_KeyFileName", Culture); }
        }

        internal static string ApplicationInfoBuilder_DateTimeFormat {
            get { return ResourceManager.GetString("ApplicationInfoBuilder_DateTimeFormat", Culture); }
        }

        internal static string ApplicationInfoBuilder_UserSetting {
            get { return ResourceManager.GetString("ApplicationInfoBuilder_UserSetting", Culture); }
        }

        internal static string ApplicationInfoBuilder_UiCore {
            get { return ResourceManager.GetString("ApplicationInfoBuilder_UiCore", Culture); }
        }

        internal static string ApplicationInfoBuilder_BackSlash {
            get { return ResourceManager.GetString("ApplicationInfoBuilder_BackSlash", Culture); }
        }

        internal static string ApplicationInfoBuilder_Slash {
            get { return ResourceManager.GetString("ApplicationInfoBuilder_Slash", Culture); }
        }

        internal static string ApplicationInfoBuilder_MemoryInfoNumberFormat {
            get { return ResourceManager.GetString("ApplicationInfoBuilder_MemoryInfoNumberFormat", Culture); }
        }

        internal static string MelvinexArchive_ReadFileBytes_FileNotFound {
            get { return ResourceManager.GetString("MelvinexArchive_ReadFileBytes_FileNotFound", Culture); }
        }

        internal static string MelvinexArchive_MelvinexArchive_ArchiveBadMagic {
            get { return ResourceManager.GetString("MelvinexArchive_MelvinexArchive_ArchiveBadMagic", Culture); }
        }

        internal static string MelvinexArchive_MelvinexArchive_ArchiveUnsupportedVersion {
            get { return ResourceManager.GetString("MelvinexArchive_MelvinexArchive_ArchiveUnsupportedVersion", Culture); }
        }

        internal static string InitError {
            get { return ResourceManager.GetString("InitError", Culture); }
        }

        internal static string NotInitialized {
            get { return ResourceManager.GetString("NotInitialized", Culture); }
        }

        internal static string AlreadyCollecting {
            get { return ResourceManager.GetString("AlreadyCollecting", Culture); }
        }

        internal static string CallCollectFirst {
            get { return ResourceManager.GetString("CallCollectFirst", Culture); }
        }

        internal static string CallCollectFirst2 {
            get { return ResourceManager.GetString("CallCollectFirst2", Culture); }
        }

        internal static string CannotGetVersionNumbers {
            get { return ResourceManager.GetString("CannotGetVersionNumbers", Culture); }
        }
    }
}
