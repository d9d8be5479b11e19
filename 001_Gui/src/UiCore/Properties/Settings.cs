/*
 * Adds the user-scoped LicenseServiceUrl setting, stored through the settings indexer under its
 * own name and cast back to string on read, with a local default a user setting can override.
 */
namespace UiCore.Properties {

    internal sealed partial class Settings {

        /// <summary>
        /// Where FeatureManager validates a license key online.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:8780/license")]
        public string LicenseServiceUrl {
            get {
                return ((string)(this["LicenseServiceUrl"]));
            }
            set {
                this["LicenseServiceUrl"] = value;
            }
        }
    }
}
