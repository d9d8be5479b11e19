/*
 * Reads named settings from an XML element whose children each hold a Name and a Value element.
 * Every typed getter goes through GetValues, which prefers entries tagged for the current platform
 * and falls back to an exact name match. The getter then converts the first match or returns the
 * given default. The path getters join relative values with folders named by other settings.
 * SetXml or the Settings setter must run before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Globalization;
using System.Windows;
using Minotec.BenchmarkUtility;

namespace App.Conversion
{
    class SettingsParser : ISettingsParser
    {
        // For the settings
        private XElement m_settings;

        public SettingsParser()
        {
        }

        public XElement Settings 
        { 
            get { return m_settings; }
            set { m_settings = value; }
        }

        public override string ToString() 
        {
            return m_settings.ToString();
        }

        public void SetXml(string xml) 
        {
            m_settings =  XElement.Parse(xml);
        }

        public string GetValue(string name, string defaultvalue) {
            IEnumerable<string> values = GetValues(name);
            // FirstOrDefault gives null both when nothing matches and when the match has no Value
            // element, so either case returns the default.
            string result = values.FirstOrDefault();
            if (result != null)
                return result;

            return defaultvalue;
        }

        public string GetValue(string name) {
            return GetValue(name, "");
        }

        public IEnumerable<string> GetValues(string name) {
            IEnumerable<string> result;

            char[] separators = { ':' };

            string platform = InternalUtilityFactory.PlatformHelper.GetPlatformName();
            // A Name of Foo:P1:P2 matches the name Foo on platform P1 or P2: the part before the
            // first colon must equal the name, and any later part must equal the platform. Every
            // child element must have a Name child, because its Value is read unguarded.
            result = m_settings.Elements()
                .Where(setting => setting.Element(Constants.Name).Value.Split(separators).First() == name &&
                        setting.Element(Constants.Name).Value.Split(separators).Skip(1).Contains(platform))
                .Select(setting => (string)setting.Element(Constants.Value));
            // try without platform
            if (result.Count() == 0)
                result = m_settings.Elements()
                    .Where(setting => setting.Element(Constants.Name).Value.Equals(name))
                    .Select(setting => (string)setting.Element(Constants.Value));
            return result;
        }

        public long GetLongValue(string name) {
            return GetLongValue(name, 0);
        }

        public long GetLongValue(string name, long defaultvalue) {
            string temp = GetValue(name, null);
            if (temp != null)
                return Int64.Parse(temp);
            else
                return defaultvalue;
        }

        public double GetDoubleValue(string name) {
            // Problem with ',' and '.' decimal symbols
            return GetDoubleValue(name, 0.0);
        }

        public double GetDoubleValue(string name, double defaultvalue) {
            string temp = GetValue(name, null);
            if (temp != null)
            {
                double result = defaultvalue;
                // New implementation does not know how to handle ',' as part separator, hence passed NumberFormatInfo tells about symbols
                // Also mind the fact that number formats used in settings are from US English
                if(!Double.TryParse(temp, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, CultureInfo.InvariantCulture, out result))
                    return defaultvalue;
                return result;
            }
            else
                return defaultvalue;
        }

        public bool GetBoolValue(string name)
        {
            return GetBoolValue(name, false);
        }

        public bool GetBoolValue(string name, bool defaultvalue)
        {
            string temp = GetValue(name, null);
            if (temp != null)
            {
                long x = 0;

                // old way of setting bools
                if (Int64.TryParse(temp, out x))
                    return x != 0;

                // new way
                if (temp.Equals("true", StringComparison.InvariantCultureIgnoreCase))
                    return true;

                if (temp.Equals("false", StringComparison.InvariantCultureIgnoreCase))
                    return false;

                throw new Exception("SettingsParser got unparseable bool value " + temp + " for bool expecting key");
            }
            else
                return defaultvalue;
        }

        public string GetDataFilePath(string name)
        {
            string result = GetValue(name);
            // An empty value stays empty and a rooted path is kept; a relative path is joined to
            // the DataPath setting.
            if (result != "" && !Path.IsPathRooted(result))
                result = Path.Combine(GetValue(Constants.DataPathValue), result);
            return result;
        }

        public string GetArchiveFilePath(string name)
        {
            string archiveName = GetValue(Constants.ArchiveFileTag);
            string filePath = GetValue(name);
            // When an archive is set, the raw value is returned unchanged; otherwise it resolves
            // like a data file.
            if (archiveName != "")
                return filePath;
            else
                return GetDataFilePath(name);
        }

        public string GetBinFilePath(string name)
        {
            string result = GetValue(name);
            if (result != "" && !Path.IsPathRooted(result))
                result = Path.Combine(GetValue(Constants.BinPathValue), result);
            return result;
        }

        public string GetTempFilePath(string name)
        {
            string result = GetValue(name);
            // There is no empty check here: an empty value is not rooted, so the temp folder
            // itself is returned.
            if (!Path.IsPathRooted(result))
                result = Path.Combine(GetValue(Constants.TempDataPathValue), result);
            return result;
        }


        public string GetUniqueTempFilePath(string name)
        {
            string result = GetValue(name);
            if (!Path.IsPathRooted(result))
            {
                // Each call creates a new randomly named folder under the temp folder, so two
                // calls for the same setting give different paths. Rooted values skip this step.
                string dir = Path.Combine(GetValue(Constants.TempDataPathValue), Path.GetRandomFileName());
                Directory.CreateDirectory(dir);
                result = Path.Combine(dir, result);
            }
            return result;
        }
    }
}
