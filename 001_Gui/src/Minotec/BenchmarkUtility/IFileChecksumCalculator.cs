using System.Collections.Generic;

namespace Minotec.BenchmarkUtility
{
    /// <summary>
    /// Checksums come back keyed by file name, so each name appears at most once in GetChecksums.
    /// </summary>
    public interface IFileChecksumCalculator
    {
        // add file - calculate checksum

        void AddFile(string fileName);

        // add files

        void AddFiles(IEnumerable<string> fileNames);

        // forces a recalculation

        void CalculateChecksums();

        // Recalculates any checksums that are not filled
        // Returns all file names with given checksums
       
        Dictionary<string, string> GetChecksums();
    }
}
