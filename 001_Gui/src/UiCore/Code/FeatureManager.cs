using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;

namespace UiCore.Code
{
    /// <summary>
    /// The licence: the saved key and the features it unlocks. Every edition but Basic needs a
    /// licence that the licence service grants; this program holds no way to grant one itself, so
    /// a key is validated only by asking the service, and every answer this code can read is a
    /// refusal. Until then the features are those of the Basic edition.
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
        /// Asks the licence service about the key. On a refusal, an error or an answer that is not
        /// a licence, failCode and failReason say why and the features stay as they were; an
        /// empty key leaves them empty.
        /// </summary>
        public bool ValidateKeyOnline(string key, string assemblyVersion, string binaryVersion, string locale,
            out string failCode, out string failReason)
        {
            // Without a key there is nothing to refuse: the edition is Basic.
            failCode = "";
            failReason = "";
            if (string.IsNullOrEmpty(key))
                return false;

            string answer;
            try
            {
                NameValueCollection form = new NameValueCollection();
                form["key"] = key ?? "";
                form["version"] = assemblyVersion ?? "";
                form["binaryVersion"] = binaryVersion ?? "";
                form["locale"] = locale ?? "";
                form["installationId"] = m_installationId;
                using (WebClient client = new WebClient())
                {
                    answer = client.Encoding.GetString(client.UploadValues(Properties.Settings.Default.LicenceServiceUrl, form)).Trim();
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
        /// The value of a feature, or null for a feature the licence does not name.
        /// </summary>
        public string GetFeatureValue(string name)
        {
            string value;
            return m_features.TryGetValue(name, out value) ? value : null;
        }
    }
}
