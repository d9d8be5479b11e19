/*
 * Declares how named results are read from and written to a benchmark XML document, where each
 * result carries a status, a value, a unit and an optional residual.
 */
using System.Xml.Linq;

namespace Minotec.BenchmarkUtility
{
	public interface IResultBuilder
	{
		void SetBenchmarkXml(XElement resultXml);
		XElement GetBenchmarkXml();

		string[] QueryWorkloadResults (string set, string workload);

		void AddResult(string name, string status, long value, string unit);
		void AddResult(string name, string status, long value, string unit, double residual);
		void AddResult(string name, string status, double value, string unit);
		void AddResult(string name, string status, double value, string unit, double residual);

		/// <summary>
		/// Hands back all four fields as strings, including the value and residual that were added
		/// as numbers.
		/// </summary>
		void QueryResult(string name, out string status, out string value, out string unit, out string residual);
	}
}
