using System;
using System.Collections.Generic;
using Minotec.BenchmarkUtility;

namespace App.Conversion
{
	/// <summary>
	/// Wraps one archive at a time; AddArchiveFile replaces any archive opened earlier. Name
	/// lookups ignore case, and the first match wins.
	/// </summary>
	internal class ArchiveReader : IArchiveReader
	{
		public void AddArchiveFile(string archiveName)
		{
			m_archive = new PakArchive(archiveName);
		}

		/// <summary>
		/// Entry names are stored with backslashes, so fileName must use them too. Throws when no
		/// entry matches.
		/// </summary>
		public byte[] ReadFileBytes(string fileName)
		{
			var infos = m_archive.EnumFileInfos();
			foreach (ArchiveFileInfo fi in infos)
			{
				if (string.Equals(fileName, fi.m_Filename, StringComparison.InvariantCultureIgnoreCase))
				{
					return m_archive.ReadFileBytes(fi);
				}
			}
			throw new Exception(Resources.MelvinexArchive_ReadFileBytes_FileNotFound);
		}

		public string Extract(string fileName, string destinationPath)
		{
			var infos = m_archive.EnumFileInfos();
			foreach (ArchiveFileInfo fi in infos)
			{
				if (string.Equals(fileName, fi.m_Filename, StringComparison.InvariantCultureIgnoreCase))
				{
					string extractedPath = m_archive.ExtractFile(fi, destinationPath);
					m_extractedFiles.Add(extractedPath);
					return extractedPath;
				}
			}
			throw new Exception(Resources.MelvinexArchive_ReadFileBytes_FileNotFound);
		}

		public void ExtractAll(string destinationPath)
		{
			var infos = m_archive.EnumFileInfos();
			foreach (ArchiveFileInfo fi in infos)
			{
				string extractedPath = m_archive.ExtractFile(fi, destinationPath);
				m_extractedFiles.Add(extractedPath);
			}
		}

		/// <summary>
		/// Only the directory that directly contains each file is removed, and only when it is
		/// empty. Parent directories are left alone. The list is not cleared, so a second call
		/// tries the same paths again.
		/// </summary>
		public void DeleteExtractedFiles()
		{
			foreach (string f in m_extractedFiles)
			{
				// Try to remove all possibly created directories also. This is ok now,
				// since the report folder shouldn't contain nothing else but the
				// html file. If that changes, this needs to be changed also!
				try
				{
					System.IO.File.Delete(f);

					string directory = System.IO.Path.GetDirectoryName(f);
					string[] subDirs = System.IO.Directory.GetDirectories(directory);
					if (subDirs.Length > 0)
						continue;

					string[] files = System.IO.Directory.GetFiles(directory);
					if (files.Length > 0)
						continue;

					System.IO.Directory.Delete(directory, false);
				}
				catch (Exception)
				{
					// If something goes wrong with deleting, well, something
					// goes wrong with deleting. This is relatively unimportant
					// since the next run of benchmark will overwrite
					// the directories anyway.
				}
			}
		}

		private PakArchive m_archive;
		private List<string> m_extractedFiles = new List<string>();
	}
}
