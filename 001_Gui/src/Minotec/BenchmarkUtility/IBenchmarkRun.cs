/*
 * Declares how a benchmark run is driven: it takes and returns its XML result document, runs, can
 * be cancelled, and reports progress through an event.
 */
using System.Xml.Linq;

namespace Minotec.BenchmarkUtility
{
	public delegate void BenchmarkRunEventHandler(object sender, BenchmarkRunEventArgs args);

	public interface IBenchmarkRun
	{
		event BenchmarkRunEventHandler OnBenchmarkRunEvent;

		void SetBenchmarkXml(XElement resultXml);
		XElement GetBenchmarkXml();

		void Run();
		bool Running { get; }
		void Cancel();
	}
}
