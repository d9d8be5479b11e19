using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;

namespace UiCore.Code
{
    /// <summary>
    /// The license: the saved key and the features it unlocks. A key is validated only by asking
    /// the license service, and every answer is taken as a refusal, so the features are always
    /// those of the Basic edition.
    /// </summary>
    public class FeatureManager
    {
        public const string EditionFeature = "Edition";
        public const string BasicEdition = "Basic";
        private const string KeyFileName = "keys.dmk";

        private Dictionary<string, string> m_features = new Dictionary<string, string>();
        private string m_installationId = "";

        public FeatureManager()
        {
            m_features[EditionFeature] = BasicEdition;
        }

        /// <summary>
        /// The saved key, or an empty string when none is saved. The key has a file of its own in
        /// the user's isolated storage, apart from the install id.
        /// </summary>
        public string LoadKey()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                if (!store.FileExists(KeyFileName))
                    return "";
                using (StreamReader reader = new StreamReader(new IsolatedStorageFileStream(KeyFileName, FileMode.Open, store)))
                    return reader.ReadToEnd();
            }
        }

        public void SaveKey(string key)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
            using (StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream(KeyFileName, FileMode.Create, store)))
                writer.Write(key);
        }

        public void SetInstallationId(string installationId)
        {
            m_installationId = installationId;
        }

        /// <summary>
        /// Asks the license service about the key and returns false: failCode and failReason say
        /// why (the service's answer, or the error reaching it). An empty key is not sent, and
        /// failCode and failReason stay empty.
        /// </summary>
        public bool ValidateKeyOnline(string key, string assemblyVersion, string binaryVersion, string locale,
            out string failCode, out string failReason)
        {
            failCode = "";
            failReason = "";
            if (string.IsNullOrEmpty(key))
                return false;

            string answer;
            try
            {
                NameValueCollection form = new NameValueCollection();
                form["key"] = key;
                form["version"] = assemblyVersion;
                form["binaryVersion"] = binaryVersion;
                form["locale"] = locale;
                form["installationId"] = m_installationId;
                using (WebClient client = new WebClient())
                {
                    answer = client.Encoding.GetString(client.UploadValues(Properties.Settings.Default.LicenseServiceUrl, form)).Trim();
                }
            }
            catch (Exception e)
            {
                failCode = "service_unreachable";
                failReason = e.Message;
                return false;
            }

            failCode = "invalid_upgrade_key";
            failReason = answer;
            return false;
        }

        /// <summary>
        /// Offline there is nothing to check a key against, so no key is accepted.
        /// </summary>
        public bool ValidateKeyOffline(string key)
        {
            return false;
        }

        /// <summary>
        /// The value of a feature, or null for a feature the license does not name.
        /// </summary>
        public string GetFeatureValue(string name)
        {
            string value;
            return m_features.TryGetValue(name, out value) ? value : null;
        }
    }
}
