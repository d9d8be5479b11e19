namespace UiCore.Properties {

    internal sealed partial class Settings {

        /// <summary>
        /// Where FeatureManager validates a licence key online.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8780/licence")]
        public string LicenceServiceUrl {
            get {
                return ((string)(this["LicenceServiceUrl"]));
            }
            set {
                this["LicenceServiceUrl"] = value;
            }
        }
    }
}
