/*
 * Builds the ApplicationInfos section of a benchmark result XML, working on a private copy of the
 * caller's element. SetBenchmarkXml must run first, because every other member reads or writes
 * m_resultXml. The Add methods append name/value ApplicationInfo entries. GetBenchmarkXml adds
 * identifier entries and the Settings element's values before it returns the copy. GetInfo and its
 * wrappers read entries back by name, taking the first match, while AddFile fills a separate
 * display-name-to-path map that never goes into the XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Minotec.BenchmarkUtility;

namespace App.Conversion
{
	internal partial class ApplicationInfoBuilder : IApplicationInfoBuilder
	{
		public void SetBenchmarkXml(XElement resultXml)
		{
			// XElement's copy constructor makes a deep copy, so later additions never change the
			// element the caller passed in.
			m_resultXml = new XElement(resultXml);
		}

		public XElement GetBenchmarkXml()
		{
			// Each call appends new entries, and ResultId is a fresh GUID on every read of
			// Identifier.RandomId. These two calls also create ApplicationInfos if it is missing,
			// so the query below always has a parent to search.
			AddInfo(ApplicationInfoName.InstallId, Identifier.InstallId);
			AddInfo(ApplicationInfoName.ResultId, Identifier.RandomId);

			// If <UpgradeKey> doesn't exist already, add it.
			var upgradeInfos = from info in m_resultXml.Element(XmlNames.ApplicationInfos).Elements(XmlNames.ApplicationInfo)
							   where (info.Element(XmlNames.ApplicationInfoName).Value
									  == ApplicationInfoName.UpgradeKey)
							   select info;
			// UpgradeKey is added from the stored key only when no entry already has that name;
			// Identifier.Key yields an empty string when its file can't be read.
			if (upgradeInfos.FirstOrDefault() == null)
			{
				AddInfo(ApplicationInfoName.UpgradeKey, Identifier.Key);
			}

			// Runs after the identifier entries are added; InsertUserSettings skips settings that
			// already have a user-setting entry.
			InsertUserSettings();
			return m_resultXml;
		}

		public void AddInfo(string name, string value)
		{
			var appInfos = m_resultXml.Element(XmlNames.ApplicationInfos);
			if (appInfos == null)
			{
				// We need to create the element.
				appInfos = new XElement(XmlNames.ApplicationInfos);
				// AddFirst puts the new ApplicationInfos element before any existing children of
				// the root.
				m_resultXml.AddFirst(appInfos);
			}

			// Each entry is an ApplicationInfo element holding a Name child and a Value child.
			// Nothing checks for duplicates, so adding a name twice gives two entries, and GetInfo
			// returns the first.
			var info = new XElement(XmlNames.ApplicationInfo);
			appInfos.Add(info);

			var nameElem = new XElement(XmlNames.ApplicationInfoName, name);
			info.Add(nameElem);

			var valueElem = new XElement(XmlNames.ApplicationInfoValue, value);
			info.Add(valueElem);
		}

		public void AddTimeInfo(string name, DateTime time)
		{
			// The date is written with a resource format string; GetTimeInfo parses it back with
			// DateTime.TryParse under the current culture.
			AddInfo(name, time.ToString(Resources.ApplicationInfoBuilder_DateTimeFormat));
		}

		public void AddUserSetting(string name, string value)
		{
			// The stored name is the user-setting resource prefix followed by name; GetUserSetting
			// and InsertUserSettings build the same prefixed name.
			AddInfo(Resources.ApplicationInfoBuilder_UserSetting + name, value);
		}

		public void AddFile(string fileName, string basePath)
		{
			AddFile(fileName, basePath, null);
		}

		public void AddFile(string fileName, string basePath, string displayName)
		{
			// A null or empty display name falls back to fileName.
			if (displayName == null || displayName == "")
			{
				displayName = fileName;
			}

			// Make the name relative to the parent directory that
			// contains both UiCore and BenchmarkUtility. Backslashes
			// might appear if we are extracting the html report from
			// diagnostics.dat archive within completion window.
			displayName = displayName.Replace(Resources.ApplicationInfoBuilder_UiCore, "");
			// Turns each BackSlash resource string into the Slash string, so later lookups see one
			// separator style.
			displayName = displayName.Replace(Resources.ApplicationInfoBuilder_BackSlash, Resources.ApplicationInfoBuilder_Slash);
			// Replace works on non-overlapping pairs, so two Slash strings in a row become one,
			// while three become two.
			displayName = displayName.Replace(Resources.ApplicationInfoBuilder_Slash + Resources.ApplicationInfoBuilder_Slash, Resources.ApplicationInfoBuilder_Slash);
			
			// Normalize the case for displayNames.
			displayName = displayName.ToLowerInvariant();

			// Keys are lower-cased, so display names that differ only in case share one entry, and
			// the later call's combined path wins.
			m_addedFiles[displayName] = Path.Combine(basePath, fileName);
		}


		public void AddSystemInfo(ISystemInfo systemInfo)
		{
			// A null systemInfo still adds all four entries, each with an empty value. The
			// provider's getters can throw SystemInfoException if Init or a finished Collect has
			// not happened.
			AddInfo(ApplicationInfoName.SystemCPU, systemInfo != null ? systemInfo.GetCPUName() : "");
			AddInfo(ApplicationInfoName.SystemGPU, systemInfo != null ? systemInfo.GetGPUName() : "");
			AddInfo(ApplicationInfoName.SystemOS, systemInfo != null ? systemInfo.GetOperatingSystem() : "");
			// GetMemory returns a ulong, formatted with the resource number format.
			AddInfo(ApplicationInfoName.SystemMemory, systemInfo != null ? systemInfo.GetMemory().ToString(Resources.ApplicationInfoBuilder_MemoryInfoNumberFormat) : "");
		}

		public string GetInfo(string name)
		{
			// Entries without a Name or a Value child are skipped. This throws if ApplicationInfos
			// is absent, which cannot happen once any AddInfo has run.
			var appInfos = from info in m_resultXml.Element(XmlNames.ApplicationInfos).Elements(XmlNames.ApplicationInfo)
						   where info.Element(XmlNames.ApplicationInfoValue) != null 
						   && info.Element(XmlNames.ApplicationInfoName) != null
						   && info.Element(XmlNames.ApplicationInfoName).Value == name
						   select info.Element(XmlNames.ApplicationInfoValue).Value;
			// A missing name yields an empty string, never null.
			if (appInfos.FirstOrDefault() == null)
			{
				return "";
			}
			return appInfos.FirstOrDefault();
		}

		public string GetUserSetting(string name)
		{
			return GetInfo(Resources.ApplicationInfoBuilder_UserSetting + name);
		}

		public DateTime? GetTimeInfo(string name)
		{
			string timeString = GetInfo(name);
			// GetInfo returns an empty string for a missing name, and TryParse rejects it, so a
			// missing entry and an unparsable one both give null.
			if (timeString != null)
			{
				DateTime time;
				bool result = DateTime.TryParse(timeString, out time);
				if (result)
				{
					return time;
				}
			}
			return null;
		}

		private XElement m_resultXml;
		/// <summary>
		/// Maps a normalised display name to the file's full path, as built by AddFile.
		/// </summary>
		Dictionary<string, string> m_addedFiles = new Dictionary<string, string>();

		/// <summary>
		/// Adds each setting of the benchmark's Settings element as a user setting, once.
		/// </summary>
		private void InsertUserSettings()
		{
			// Without a Settings element the XML is left unchanged.
			XElement settings = m_resultXml.Element(XmlNames.Settings);
			if (settings == null)
			{
				return;
			}
			foreach (XElement setting in settings.Elements(XmlNames.Setting))
			{
				// A setting with no Name child casts to null and is skipped by the check below.
				string name = (string)setting.Element(Constants.Name);
				string infoName = Resources.ApplicationInfoBuilder_UserSetting + name;
				// The check runs against the current entries for each setting, so a name repeated
				// in Settings is added only once, and an entry added earlier through
				// AddUserSetting is kept.
				bool present = m_resultXml.Element(XmlNames.ApplicationInfos).Elements(XmlNames.ApplicationInfo)
					.Any(info => (string)info.Element(XmlNames.ApplicationInfoName) == infoName);
				if (name != null && !present)
				{
					// A setting with no Value child is stored with an empty value.
					AddUserSetting(name, (string)setting.Element(Constants.Value) ?? "");
				}
			}
		}
	}
}
