/*
 * Keeps one MD5 checksum per added file name and hands out a copy of the table. AddFile and
 * CalculateChecksums read each file through Calculate, which turns a read failure into a null
 * entry. GetChecksums reads those null entries once more and reports any that still fail as an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Minotec.BenchmarkUtility;

namespace App.Conversion
{
    /// <summary>
    /// MD5 checksums of files as lower-case hex, keyed by the file name as it was added. A file
    /// that cannot be read has no checksum until a later calculation can read it.
    /// </summary>
    internal class FileChecksumCalculator : IFileChecksumCalculator
    {
        private Dictionary<string, string> m_checksums = new Dictionary<string, string>();

        public void AddFile(string fileName)
        {
            // Adding a name that is already present reads the file again and replaces its
            // checksum.
            m_checksums[fileName] = Calculate(fileName);
        }

        public void AddFiles(IEnumerable<string> fileNames)
        {
            foreach (string fileName in fileNames)
            {
                AddFile(fileName);
            }
        }

        public void CalculateChecksums()
        {
            // The keys are copied first, because assigning through the indexer while enumerating
            // Keys would invalidate the enumerator.
            foreach (string fileName in new List<string>(m_checksums.Keys))
            {
                m_checksums[fileName] = Calculate(fileName);
            }
        }

        public Dictionary<string, string> GetChecksums()
        {
            Dictionary<string, string> checksums = new Dictionary<string, string>();
            foreach (string fileName in new List<string>(m_checksums.Keys))
            {
                if (m_checksums[fileName] == null)
                {
                    m_checksums[fileName] = Calculate(fileName);
                }
                checksums[fileName] = m_checksums[fileName] ?? "";
            }
            return checksums;
        }

        private static string Calculate(string fileName)
        {
            try
            {
                using (MD5 md5 = MD5.Create())
                using (FileStream stream = File.OpenRead(fileName))
                {
                    // BitConverter gives hyphenated upper-case pairs such as "AB-CD-EF". Replace
                    // and ToLowerInvariant turn that into "abcdef", so a 16-byte digest becomes 32
                    // characters.
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
                }
            }
            catch (IOException)
            {
                // A missing file also ends up here, because FileNotFoundException and
                // DirectoryNotFoundException derive from IOException.
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }
    }
}
