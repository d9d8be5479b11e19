/*
 * Looks up named settings held as XML, returning them as text, integers, floating-point numbers or
 * flags, with or without a caller default, and resolves names to data, archive, binary and
 * temporary file paths.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Minotec.BenchmarkUtility
{
	public interface ISettingsParser
	{
		string GetValue(string name);
		string GetValue(string name, string defaultvalue);
		IEnumerable<string> GetValues(string name);

		long GetLongValue(string name);
		long GetLongValue(string name, long defaultvalue);

		double GetDoubleValue(string name);
		double GetDoubleValue(string name, double defaultvalue);

		bool GetBoolValue(string name);
		bool GetBoolValue(string name, bool defaultvalue);

		string GetDataFilePath(string name);
		string GetArchiveFilePath(string name);
		string GetBinFilePath(string name);
		string GetTempFilePath(string name);
        string GetUniqueTempFilePath(string name);

		XElement Settings {get; set;}

		void SetXml(string xml);
		/// <summary>
		/// Any implementing class already satisfies this through its inherited object.ToString.
		/// </summary>
		string ToString();
	}
}
