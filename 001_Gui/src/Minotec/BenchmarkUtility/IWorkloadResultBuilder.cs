/*
 * Builds a workload's result XML from primary and secondary values with units, named quantities
 * and a time-stamped log.
 */
using System.Xml.Linq;

namespace Minotec.BenchmarkUtility
{
	public interface IWorkloadResultBuilder
	{
		void Clear();
		void SetResults(XElement results);
		XElement GetResults();
		string GetXMLString();

		void AddPrimaryResult(string unit, double value);
		void AddPrimaryResult(string quantity, string unit, double value);
		void AddSecondaryResultValue(string quantity, string unit, double value);
		void AddQuantity(string shortName, string description);

		/// <summary>
		/// The Log overloads differ by whether a quantity or a unit is given, and by whether the
		/// value is text, floating point or integer.
		/// </summary>
		void Log(string quantity, string unit, long time, string value);
		void Log(string quantity, string unit, long time, double value);
		void Log(string quantity, string unit, long time, long value);
		void Log(string unit, long time, string value);
		void Log(string unit, long time, double value);
		void Log(string unit, long time, long value);
		void Log(long time, string message);
	}
}
