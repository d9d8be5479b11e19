using System;
using System.Xml.Linq;

namespace Minotec.BenchmarkUtility
{
	/// <summary>
	/// Helper class for building the common application Info.
	/// </summary>
	public interface IApplicationInfoBuilder
	{
		/// <summary>
		/// Define the benchmark xml that will contain all the added information.
		/// </summary>
		void SetBenchmarkXml(XElement resultXml);
	
		/// <summary>
		/// Common way to get the finished benchmark xml and release the internal memory.
		/// </summary>
		XElement GetBenchmarkXml();

		/// <summary>
		/// Add new application info to the xml. Look at the ApplicationInfoName class
		/// for the general application info names. Any new names should be also added there.
		/// </summary>
		/// <param name="name">Name of the setting.</param>
		/// <param name="value">Value of the settings</param>
		void AddInfo(string name, string value);

		/// <summary>
		/// Add DateTime formated string to Application Info.
		/// </summary>
		/// <param name="name">Name of the info.</param>
		/// <param name="time">Time that is added.</param>
		void AddTimeInfo(string name, DateTime time);

		/// <summary>
		/// Add any user setting that was defined on the Settings window into the built xml.
		/// </summary>
		/// <param name="name">Name of the settings (could be created from ISetting.Name)</param>
		/// <param name="value">Value of the setting (could be created from ISetting.TextValue).</param>
		void AddUserSetting(string name, string value);

		/// <summary>
		/// Add a file to the list of the files that are added into the completion window.
		/// NOTE: Current file display name format is diagnostics.dat relative name. For example reportlog.html
		/// is in /Diagnostics/ folder. In that case fileName is "UiCore\reportlog.html" and relativePath is
		/// "Diagnostics" folder where the diagnostics.dat archive was extracted.
		/// </summary>
		/// <param name="fileName">Name of the added file.</param>
		/// <param name="basePath">Where is the file located (absolute path).</param>
		void AddFile(string fileName, string basePath);

		/// <summary>
		/// Add a file to the list of the files that are added into the completion window.
		/// </summary>
		/// <param name="fileName">Name of the added file.</param>
		/// <param name="fileBasePath">Where is the file located (absolute path).</param>
		/// <param name="displayName">Name of the file that is displayed on the completion window.</param>
		void AddFile(string fileName, string fileBasePath, string displayName);

		/// <summary>
		/// Add system info to the built benchmark xml using FS.SI only.
		/// </summary>
		/// <param name="systemInfo">Object that contains all the system infos.
		/// All the values are optional.</param>
		void AddSystemInfo(ISystemInfo systemInfo);

		/// <summary>
		/// Get a stored application info by name.
		/// </summary>
		/// <param name="name">Name of application info to get.</param>
		/// <returns>Value or empty string if the named application info was not added</returns>
		string GetInfo(string name);

		/// <summary>
		/// Get a user setting by name.
		/// </summary>
		/// <param name="name">Name of user setting</param>
		/// <returns>Value or empty string if the named user setting was not added.</returns>
		string GetUserSetting(string name);

		/// <summary>
		/// Get a user setting as DateTime.
		/// </summary>
		/// <param name="name">Name of the DateTime setting</param>
		/// <returns>Value or null if cannot convert the value string to DateTime.</returns>
		DateTime? GetTimeInfo(string name);


	}
}
