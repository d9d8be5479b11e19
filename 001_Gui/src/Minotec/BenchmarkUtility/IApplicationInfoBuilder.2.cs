using System;
using System.Xml.Linq;

namespace Minotec.BenchmarkUtility
{
	public interface IApplicationInfoBuilder
	{
		//SetBenchmarkXml is responsible to create proper skeleton
		//	for what is to follow. Would only data reset

		void SetBenchmarkXml(XElement resultXml);
		XElement GetBenchmarkXml();

		// global info

		void AddInfo(string name, string value);
		void AddTimeInfo(string name, DateTime time);
		void AddUserSetting(string name, string value);
		void AddFile(string fileName, string basePath);
		/// <summary>
		/// This is the same as the two-argument form, plus a separate displayName for the file.
		/// </summary>
		void AddFile(string fileName, string basePath, string displayName);
		void AddSystemInfo(ISystemInfo systemInfo);

		string GetInfo(string name);
		/// <summary>
		/// The nullable return leaves room for a time name that was never added.
		/// </summary>
		DateTime? GetTimeInfo(string name);
		string GetUserSetting(string name);
	}
}
