using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Minotec.BenchmarkUtility
{
    /// <summary>
    /// Detail levels are bit masks. They can be placed together to create a combined value. e.g.
    /// ResultExporterDetailLevel.PrimaryResults | ResultExporterDetailLevel.SecondaryResults
    /// </summary>
    [Flags]
	public enum ResultExporterDetailLevel
	{
		None = 0,
		Scores = 1,
		PrimaryResults = 2,
		SecondaryResults = 4,
		Log = 8,
        SystemInfo = 16,
        RepeatIndices = 32,
        /// <summary>
        /// Combined masks: 3 is Scores | PrimaryResults (1+2), and 7 also adds SecondaryResults
        /// (1+2+4).
        /// </summary>
        ScoresPrimaryResults = 3,
        ScoresPrimarySecondaryResults = 7,
        // The scores, the primary results and the system they were measured on.
        ScreenshotInformationAndPerformanceTest = 19,
        /// <summary>
        /// All is 63, the sum 1+2+4+8+16+32. A new flag of 64 would fall outside All unless All is
        /// raised too.
        /// </summary>
        All = 63
	}

	public interface IResultExporter
	{
        XElement Export(IEnumerable<XElement> results, Dictionary<XElement, string> resultTags, ResultExporterDetailLevel details);
        XElement Export(XElement result, ResultExporterDetailLevel details);
	}
}
