/*
 * Singleton that chooses, loads and switches the application's UI language. Init picks a starting
 * culture from the saved setting, or from the registry when the setting holds the marker value,
 * and otherwise falls back to the default key. SetApplicationLocale then merges that culture's
 * XAML resource dictionary into Application.Current.Resources, removes the dictionaries of the
 * other supported cultures, updates the thread cultures and saves the choice. Lookup methods load
 * dictionaries per culture on demand and rely on the locale field that a successful switch sets.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using App.Conversion;

namespace Gui {
    public class LocaleSetting {
        /// <summary>
        /// Created by the static initializer, and the private constructor makes GetInstance the
        /// only way to obtain it.
        /// </summary>
        private static readonly LocaleSetting instance = new LocaleSetting();

        /// <summary>
        /// Name of the locale used is a two letter .NET culture which uses languaged + regional code.
        /// For more information see following page:
        /// http://msdn.microsoft.com/en-us/library/ee825488(v=cs.20).aspx
        /// </summary>
        private static readonly Dictionary<string, string> locales =
            new Dictionary<string, string>() {
                {StringTable.ReadTextAt7136Len10(), StringTable.ReadTextAt17174Len14()},
                {StringTable.ReadTextAt16618Len10(), StringTable.ReadTextAt16382Len44()},
                {StringTable.ReadTextAt7710Len10(), StringTable.ReadTextAt15340Len42()},
                {StringTable.ReadTextAt6492Len10(), StringTable.ReadTextAt14136Len32()},
                {StringTable.ReadTextAt13436Len10(), StringTable.ReadTextAt13220Len30()},
            };

        /// <summary>
        /// Current locale. Null until a locale has been set.
        /// </summary>
        private CultureInfo locale;

        private LocaleSetting() {
        }

        public void Init() {
            // A null result means neither a supported saved culture nor a matching registry value
            // was found.
            CultureInfo initialLocale = InitialLocale2();

            if (initialLocale == null) {
                initialLocale = new CultureInfo(StringTable.ReadTextAt7136Len10());
            }

            SetApplicationLocale(initialLocale);
        }

        public static LocaleSetting GetInstance() {
            return instance;
        }

        /// <summary>
        /// Builds one new CultureInfo per key of the locales map on each call.
        /// </summary>
        public List<CultureInfo> GetSupportedLocales() {
            List<CultureInfo> list = new List<CultureInfo>();
            foreach (string locale in locales.Keys) {
                list.Add(new CultureInfo(locale));
            }
            return list;
        }

        /// <summary>
        /// Loads the culture's dictionary afresh on every call. Returns null when loading fails,
        /// when the key is missing, or when the value is not a string.
        /// </summary>
        public string GetLocalizedString(CultureInfo locale, string key) {
            ResourceDictionary dictionary = LoadResourceDictionary(locale);
            if (dictionary != null && dictionary.Contains(key)) {
                return dictionary[key] as string;
            }
            return null;
        }

        /// <summary>
        /// Needs a prior successful SetApplicationLocale, because it reads this.locale.Name. The
        /// first part of the result is always the name in the current UI language.
        /// </summary>
        public string GetLocalizedLocaleDisplayName(CultureInfo locale) {
            string key = StringTable.ReadTextAt9344Len38() + locale.Name;
            string current = GetLocalizedString(this.locale, key);

            // When the UI uses the default culture, another culture's name is followed by that
            // culture's own spelling of it, joined by the separator string.
            if (this.locale.Name == StringTable.ReadTextAt7136Len10() && locale.Name != StringTable.ReadTextAt7136Len10()) {
                string localized = GetLocalizedString(locale, key);
                return current + StringTable.ReadTextAt6190Len6() + localized;
            }

            // If the requested culture is the active one, only the current-language name is
            // returned.
            if (locale.Name == this.locale.Name) {
                return current;
            }

            // In every other case, the second part is the name as written in the default culture.
            string english = GetLocalizedString(new CultureInfo(StringTable.ReadTextAt7136Len10()), key);
            return current + StringTable.ReadTextAt6190Len6() + english;
        }

        private CultureInfo InitialLocale() {
            // Query registry for locale
            List<string> keys = new List<string>();
            keys.Add(StringTable.ReadTextAt6036Len92());
            keys.Add(StringTable.ReadTextAt4362Len116());

            RegistryKey baseKey = null;
            // Each key is tried under the current user and then under the local machine. Once one
            // key opens, no further keys are opened, and any exceptions during opening are
            // swallowed.
            foreach (string key in keys)
            {
                if (baseKey == null)
                {
                    try
                    {
                        baseKey = Registry.CurrentUser.OpenSubKey(key);
                    }
                    catch (Exception)
                    {
                    }
                }

                if (baseKey == null)
                {
                    try
                    {
                        baseKey = Registry.LocalMachine.OpenSubKey(key);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // A value that cannot be converted leaves lcid at -1, which skips the match below. A
            // missing value becomes 0, because Convert.ToInt32(null) returns 0.
            int lcid = -1;
            if (baseKey != null) {
                try {
                    lcid = Convert.ToInt32(baseKey.GetValue(StringTable.ReadTextAt15694Len36()));
                } catch (Exception) {
                    // Non-critical error. Let it pass.
                }
                baseKey.Close();
            }

            if (lcid >= 0) {
                // locale which is configured in Windows locale registry
                foreach (string currentLocale in locales.Keys) {
                    CultureInfo ci = new CultureInfo(currentLocale);
                    // The stored value may be a full LCID or only its low byte. For example, a
                    // stored 7 matches a culture whose LCID is 0x0407, since 0x0407 & 0xFF is 7.
                    // The first matching key wins.
                    if (ci.LCID == lcid || (ci.LCID & 0xFF) == lcid) {
                        return ci;
                    }
                }
            }

            return null;
        }

        private CultureInfo InitialLocale2() {
            // Checks if the locale is statically set in configuration file
            string configLocale = Gui.Properties.Settings.Default.SelectedLocale;
            // A setting that is neither the marker value nor a supported key gives null, so Init
            // uses the default culture.
            if (configLocale == StringTable.ReadTextAt10944Len28()) {
                // If the marker value is set, the locale is taken from the registry
                return InitialLocale();
            } else if (locales.ContainsKey(configLocale)) {
                // else if a supported locale is set, it's used.
                // configured locale is a supported locale.
                return new CultureInfo(configLocale);
            }

            return null;
        }

        private Uri LocaleUri(CultureInfo locale) {
            // SetApplicationLocale compares dictionary sources against this same URI to find the
            // dictionaries to remove.
            return new Uri(StringTable.ReadTextAt4500Len52() + locale.Name + StringTable.ReadTextAt3188Len10(), UriKind.Relative);
        }

        /// <summary>
        /// Setting Source loads the XAML at once, so a missing or invalid resource throws here and
        /// is reported to the caller as null.
        /// </summary>
        public ResourceDictionary LoadResourceDictionary(CultureInfo locale) {
            try {
                ResourceDictionary dictionary = new ResourceDictionary();
                dictionary.Source = LocaleUri(locale);
                return dictionary;
            } catch (Exception) {
                return null;
            }
        }

        public bool SetApplicationLocale(CultureInfo cultureInfo) {
            // Returns false without doing any work when the culture is already active. The first
            // call always proceeds, because locale starts as null.
            if (locale != null && cultureInfo.Name == locale.Name) {
                return false;
            }

            try {
                // Load selected locale and put it into application
                // dictionary
                ResourceDictionary newDict = LoadResourceDictionary(cultureInfo);
                // Returning false here leaves the previous dictionary, field and saved setting
                // untouched.
                if (newDict == null) {
                    return false;
                }

                // Merged dictionaries added later take precedence, so the new culture's strings
                // win even before the old dictionaries are removed.
                Application.Current.Resources.MergedDictionaries.Add(newDict);

                // Remove other dictionaries except the one we were searching
                // for.
                foreach(string locale in locales.Keys) {
                    if (locale == cultureInfo.Name) {
                        continue;
                    }

                    CultureInfo info = new CultureInfo(locale);

                    // At most one dictionary is removed per other culture, and the break leaves
                    // the enumeration right after Remove has changed the collection.
                    foreach (ResourceDictionary dictionary in Application.Current.Resources.MergedDictionaries) {
                        if (dictionary.Source == LocaleUri(info)) {
                            Application.Current.Resources.MergedDictionaries.Remove(dictionary);
                            break;
                        }
                    }
                }
            } catch (Exception) {
                return false;
            }

            // This line is reached only after a successful load. From here on, GetCurrentLocale
            // and GetLocalizedLocaleDisplayName see the new culture.
            this.locale = cultureInfo;

            // Frameworks make an assumption that application UI culture is the same
            // as threads UI culture.
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;

            // Save current locale
            Gui.Properties.Settings.Default.SelectedLocale = cultureInfo.Name;
            // The next start's InitialLocale2 reads this saved name and uses it if it is a
            // supported key.
            Gui.Properties.Settings.Default.Save();

            return true;
        }

        /// <summary>
        /// Returns null until a switch has succeeded.
        /// </summary>
        public CultureInfo GetCurrentLocale() {
            return locale;
        }
    }
}
