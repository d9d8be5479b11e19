/*
 * Holds the application's single UI language choice. Init reads the saved name, or the installer's
 * registry entry when the setting holds a marker value, and falls back to US English. It applies
 * the language by merging that language's XAML resource dictionary into the application resources
 * and removing the other supported languages' dictionaries. A successful switch also sets the
 * thread cultures and saves the name to user settings, while string lookups load a separate
 * dictionary on each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Windows;
using Microsoft.Win32;
using System.Threading;
using Gui.Properties;

namespace Gui
{
    public class LocaleSetting
    {
        /// <summary>
        /// Built with the class; the private constructor leaves GetInstance as the only access.
        /// </summary>
        private static readonly LocaleSetting m_instance = new LocaleSetting();

        /// <summary>
        /// Null until the first successful SetApplicationLocale, and GetLocalizedLocaleDisplayName
        /// reads its Name, so Init must run first.
        /// </summary>
        private CultureInfo m_currentLocale = null;

        // The locale name as key, a display name as value.
        private static readonly Dictionary<string, string> m_supportedLocales =
            new Dictionary<string, string>() {
            { "en-US", "English" },
            { "zh-TW", "Traditional Chinese 漢語" },
            { "zh-CN", "Simplified Chinese 汉语" },
            { "de-DE", "German — Deutsch" },
            { "fi-FI", "Finnish — Suomi" }
        };
        
        
        private LocaleSetting()
        {
        }
        
        public void Init()
        {
            CultureInfo locale = ReadLocaleSetting();
            if (locale == null)
            {
                locale = new CultureInfo("en-US");
            }

            SetApplicationLocale(locale);
        }

        
        public static LocaleSetting GetInstance()
        {
            return m_instance;
        }

        public List<CultureInfo> GetSupportedLocales()
        {
            List<CultureInfo> supportedLocales = new List<CultureInfo>();
            foreach (string locale in m_supportedLocales.Keys)
            {
                supportedLocales.Add(new CultureInfo(locale));
            }

            return supportedLocales;
        }

        // Loads a localized string for the specified locale.
        public string GetLocalizedString(CultureInfo locale, string key)
        {

            // Each call parses the XAML file again; a failed load or missing key gives null.
            ResourceDictionary r = LoadResourceDictionary(locale);
            if(r != null && r.Contains(key))
                return r[key] as string;
            else
                return null;
        }

        // Gets the name for the locale in the current UI locale, as well as in a native locale.
        public string GetLocalizedLocaleDisplayName(CultureInfo locale)
        {
            string localeName = "locale.displayName." + locale.Name;
            string localName = GetLocalizedString(m_currentLocale, localeName);
            string culturedName;
            // With current en-US and locale de-DE the English name is joined with the German
            // dictionary's name; with current de-DE and locale fi-FI the German-dictionary name is
            // joined with the English one; a locale equal to the current one gives a single name.
            if(m_currentLocale.Name == "en-US" && locale.Name != "en-US") {
                culturedName = GetLocalizedString(locale, localeName);
                return localName + " — " + culturedName;
            }
            else if(locale.Name == m_currentLocale.Name)
                return localName;
            else
            {
                string defaultName = GetLocalizedString(new CultureInfo("en-US"), localeName);
                return localName + " — " + defaultName;
            }
        }

        private CultureInfo ReadInstallerSettingFromRegistry()
        {
            try
            {
                var languageSetting = Microsoft.Win32.Registry.GetValue(
                        @"HKEY_CURRENT_USER\SOFTWARE\Minotec\3DMark11",
                        "SelectedLanguage",
                        null) as string;
                // A missing value leaves languageSetting null, ContainsKey then throws, and the
                // catch returns null as for an unsupported name.
                return m_supportedLocales.ContainsKey(languageSetting) ? new CultureInfo(languageSetting) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        
        private CultureInfo ReadLocaleSetting()
        {
            string cultureInfo = null;
            try
            { 
            cultureInfo = Gui.Properties.Settings.Default.SelectedLocale;
            }
            catch (System.Configuration.ConfigurationErrorsException ex)
            {
                string filename = ex.Filename;
                
                if (filename == null)
                {
                    filename = ((System.Configuration.ConfigurationErrorsException)ex.InnerException).Filename;
                }

                // The unreadable user settings file is deleted before rethrowing, so the settings
                // can start from defaults on a later run.
                File.Delete(filename);

                throw ex;
                
            }

            // This marker defers to the language chosen at install time in the registry.
            if (cultureInfo == "FROM_INSTALLER")
            {
                return ReadInstallerSettingFromRegistry();
            }

            if (m_supportedLocales.ContainsKey(cultureInfo))
            {
                return new CultureInfo(cultureInfo);
            }

            return null;
        }

        
        private Uri GetResourceDictionaryUri(CultureInfo cultureInfo)
        {
            // For de-DE this gives the relative URI Styles/ResourceDictionary_de-DE.xaml.
            return new Uri("Styles/ResourceDictionary_" + cultureInfo.Name + ".xaml", UriKind.Relative);
        }

        // Loads the resource dictionary for the specified locale.
        // Returns null on failure
        public ResourceDictionary LoadResourceDictionary(CultureInfo locale)
        {
                try
                {
                    ResourceDictionary resource = new ResourceDictionary();
                    // Setting Source loads the file, so a missing or invalid dictionary throws
                    // here and becomes null.
                    resource.Source = GetResourceDictionaryUri(locale);
                    return resource;
                }
                catch (Exception)
                {
                    return null;
                }
        }


        public bool SetApplicationLocale(CultureInfo cultureInfo)
        {
            // Reapplying the current language returns false and leaves resources and settings
            // untouched.
            if (m_currentLocale != null && cultureInfo.Name == m_currentLocale.Name)
            {
                return false;
            }

            try
            {
                ResourceDictionary resource = LoadResourceDictionary(cultureInfo);
                if (resource == null)
                {
                    return false;
                }
                // Adding before removing keeps every key resolvable during the switch.
                Application.Current.Resources.MergedDictionaries.Add(resource);

                // Remove any other currently enabled language packs.
                foreach (string locale in m_supportedLocales.Keys)
                {
                    if (locale == cultureInfo.Name)
                    {
                        continue;
                    }

                    CultureInfo otherLocale = new CultureInfo(locale);
                    // A dictionary matches only when loaded from that language's exact URI; the
                    // break is needed because removing from the collection mid-enumeration would
                    // invalidate the loop.
                    foreach(ResourceDictionary otherResource in Application.Current.Resources.MergedDictionaries) {
                        if(otherResource.Source == GetResourceDictionaryUri(otherLocale)) {
                            Application.Current.Resources.MergedDictionaries.Remove(otherResource);
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
                
            // State, thread cultures and the saved setting change only after the dictionary swap
            // succeeded.
            m_currentLocale = cultureInfo;
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            Gui.Properties.Settings.Default.SelectedLocale = cultureInfo.Name;
            Gui.Properties.Settings.Default.Save();

            return true;
        }
        
        
        
        public CultureInfo GetCurrentLocale()
        {
            return m_currentLocale;
        }
    }
}
