namespace Gui.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int Edition {
            get { return ((int)(this["Edition"])); }
            set { this["Edition"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SelectedTabIndex {
            get { return ((int)(this["SelectedTabIndex"])); }
            set { this["SelectedTabIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ScalingModeSelectedIndex {
            get { return ((int)(this["ScalingModeSelectedIndex"])); }
            set { this["ScalingModeSelectedIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ResolutionSelectedIndex {
            get { return ((int)(this["ResolutionSelectedIndex"])); }
            set { this["ResolutionSelectedIndex"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int GpuCount {
            get { return ((int)(this["GpuCount"])); }
            set { this["GpuCount"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int MsaaSampleCount {
            get { return ((int)(this["MsaaSampleCount"])); }
            set { this["MsaaSampleCount"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int TextureFilteringMode {
            get { return ((int)(this["TextureFilteringMode"])); }
            set { this["TextureFilteringMode"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int MaxAFAnisotropy {
            get { return ((int)(this["MaxAFAnisotropy"])); }
            set { this["MaxAFAnisotropy"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int GlobalTessellationFactor {
            get { return ((int)(this["GlobalTessellationFactor"])); }
            set { this["GlobalTessellationFactor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int MaxTessellationFactor {
            get { return ((int)(this["MaxTessellationFactor"])); }
            set { this["MaxTessellationFactor"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int MaxShadowMapSize {
            get { return ((int)(this["MaxShadowMapSize"])); }
            set { this["MaxShadowMapSize"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int ShadowCascadeCount {
            get { return ((int)(this["ShadowCascadeCount"])); }
            set { this["ShadowCascadeCount"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int SurfaceShadowSampleCount {
            get { return ((int)(this["SurfaceShadowSampleCount"])); }
            set { this["SurfaceShadowSampleCount"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int VolumetricIlluminationQuality {
            get { return ((int)(this["VolumetricIlluminationQuality"])); }
            set { this["VolumetricIlluminationQuality"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int AmbientOcclusionQuality {
            get { return ((int)(this["AmbientOcclusionQuality"])); }
            set { this["AmbientOcclusionQuality"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int DofQuality {
            get { return ((int)(this["DofQuality"])); }
            set { this["DofQuality"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int ColorSaturation {
            get { return ((int)(this["ColorSaturation"])); }
            set { this["ColorSaturation"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int TextureSize {
            get { return ((int)(this["TextureSize"])); }
            set { this["TextureSize"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int SelectedFrameOutputTimeline {
            get { return ((int)(this["SelectedFrameOutputTimeline"])); }
            set { this["SelectedFrameOutputTimeline"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DebugD3D {
            get { return ((bool)(this["DebugD3D"])); }
            set { this["DebugD3D"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DisableCPUPhysics {
            get { return ((bool)(this["DisableCPUPhysics"])); }
            set { this["DisableCPUPhysics"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableDebugLog {
            get { return ((bool)(this["EnableDebugLog"])); }
            set { this["EnableDebugLog"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableWindowMode {
            get { return ((bool)(this["EnableWindowMode"])); }
            set { this["EnableWindowMode"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableVerticalSync {
            get { return ((bool)(this["EnableVerticalSync"])); }
            set { this["EnableVerticalSync"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableTripleBuffering {
            get { return ((bool)(this["EnableTripleBuffering"])); }
            set { this["EnableTripleBuffering"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableWireframe {
            get { return ((bool)(this["EnableWireframe"])); }
            set { this["EnableWireframe"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseRefrast {
            get { return ((bool)(this["UseRefrast"])); }
            set { this["UseRefrast"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsDemoChecked {
            get { return ((bool)(this["IsDemoChecked"])); }
            set { this["IsDemoChecked"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsGameTest1Checked {
            get { return ((bool)(this["IsGameTest1Checked"])); }
            set { this["IsGameTest1Checked"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsGameTest2Checked {
            get { return ((bool)(this["IsGameTest2Checked"])); }
            set { this["IsGameTest2Checked"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsGameTest3Checked {
            get { return ((bool)(this["IsGameTest3Checked"])); }
            set { this["IsGameTest3Checked"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsGameTest4Checked {
            get { return ((bool)(this["IsGameTest4Checked"])); }
            set { this["IsGameTest4Checked"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsGameTest5Checked {
            get { return ((bool)(this["IsGameTest5Checked"])); }
            set { this["IsGameTest5Checked"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsGameTest6Checked {
            get { return ((bool)(this["IsGameTest6Checked"])); }
            set { this["IsGameTest6Checked"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableDemoAudio {
            get { return ((bool)(this["EnableDemoAudio"])); }
            set { this["EnableDemoAudio"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Loop {
            get { return ((bool)(this["Loop"])); }
            set { this["Loop"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseOnlyImmediateContext {
            get { return ((bool)(this["UseOnlyImmediateContext"])); }
            set { this["UseOnlyImmediateContext"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ScanSystemInfo {
            get { return ((bool)(this["ScanSystemInfo"])); }
            set { this["ScanSystemInfo"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowResultsAsXML {
            get { return ((bool)(this["ShowResultsAsXML"])); }
            set { this["ShowResultsAsXML"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsAutoOnlineEnabled {
            get { return ((bool)(this["IsAutoOnlineEnabled"])); }
            set { this["IsAutoOnlineEnabled"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsPresetPerformanceChecked {
            get { return ((bool)(this["IsPresetPerformanceChecked"])); }
            set { this["IsPresetPerformanceChecked"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsRunFullChecked {
            get { return ((bool)(this["IsRunFullChecked"])); }
            set { this["IsRunFullChecked"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IsCenteredScalingChecked {
            get { return ((bool)(this["IsCenteredScalingChecked"])); }
            set { this["IsCenteredScalingChecked"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool IsStretchedScalingChecked {
            get { return ((bool)(this["IsStretchedScalingChecked"])); }
            set { this["IsStretchedScalingChecked"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string App_FirstRun {
            get { return ((string)(this["App_FirstRun"])); }
            set { this["App_FirstRun"] = value; }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SelectedLocale {
            get { return ((string)(this["SelectedLocale"])); }
            set { this["SelectedLocale"] = value; }
        }
    }
}
