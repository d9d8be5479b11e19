/*
 * Reads a package file whose header holds a magic tag, a version, a file count, then an encoded
 * name and a 32-bit size for each entry. Entry data follows the header back to back, in header
 * order. The constructor checks the header and computes each entry's absolute offset. The file
 * stream stays open for the object's lifetime; ExtractFile and ReadFileBytes seek to an entry's
 * offset and copy its bytes to disk or to memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Minotec.BenchmarkUtility;

namespace App.Conversion
{
	/// <summary>
	/// m_Position holds an offset relative to the end of the header until the constructor's second
	/// pass makes it absolute.
	/// </summary>
	internal class ArchiveFileInfo
	{
		public string m_Filename;
		public uint m_Size;
		public long m_Position; // absolute position in archive
	}

	internal partial class PakArchive
	{
		public PakArchive(string archiveName)
		{
			// The stream is closed here only when the header is rejected; otherwise it stays open
			// for later reads.
			m_fileStream = File.OpenRead(archiveName);
			uint tag = ReadUInt32();
			if (tag != m_PackageMagic)
			{
				m_fileStream.Close();
				throw new Exception(Resources.MelvinexArchive_MelvinexArchive_ArchiveBadMagic);
			}

			uint version = ReadUInt32();
			if (version != m_PackageVersion)
			{
				m_fileStream.Close();
				throw new Exception(Resources.MelvinexArchive_MelvinexArchive_ArchiveUnsupportedVersion);
			}

			m_fileCount = ReadFileCount();
			m_fileInfos = new List<ArchiveFileInfo>();
			long currentPosition = 0L;
			for (int i = 0; i < m_fileCount; ++i)
			{
				ArchiveFileInfo finfo = new ArchiveFileInfo();
				finfo.m_Filename = ReadString();
				// Store the slashes in the filepath in windows style.
				finfo.m_Filename = finfo.m_Filename.Replace('/', '\\');
				finfo.m_Size = ReadUInt32();
				// Example: with sizes 10 and 20, the relative positions are 0 and 10.
				finfo.m_Position = currentPosition;
				currentPosition += finfo.m_Size;
				m_fileInfos.Add(finfo);
			}

			// positions are relative to the beginning of the file
			long headerEndPosition = m_fileStream.Position;
			// The header's length is known only after every name has been read, so offsets are
			// shifted in a second pass. With a header ending at 100, the positions 0 and 10 become
			// 100 and 110.
			foreach (ArchiveFileInfo f in m_fileInfos)
			{
				f.m_Position += headerEndPosition;
			}
		}

		public IEnumerable<ArchiveFileInfo> EnumFileInfos()
		{
			return m_fileInfos;
		}

		public string ExtractFile(ArchiveFileInfo fileInfo, string destinationPath)
		{
			string fullPath = Path.Combine(destinationPath, fileInfo.m_Filename);
			// GetFullPath resolves ".." segments, so the check below tests where the entry would
			// really be written.
			fullPath = Path.GetFullPath(fullPath);

			// An empty destination means the current directory. The trailing separator stops a
			// sibling folder whose name starts with the base name from passing the prefix test.
			string basePath = Path.GetFullPath(string.IsNullOrEmpty(destinationPath) ? "." : destinationPath);
			if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
			{
				basePath += Path.DirectorySeparatorChar;
			}
			// The comparison ignores case. An entry that resolves outside the destination throws
			// before any directory or file is created.
			if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
			{
				throw new InvalidDataException("Archive entry path is outside the destination folder.");
			}

			Directory.CreateDirectory(Path.GetDirectoryName(fullPath));

			using (FileStream fstream = File.Create(fullPath))
			{
				m_fileStream.Position = fileInfo.m_Position;
				long remainingcount = fileInfo.m_Size;
				// Copies in chunks of 512000 bytes; an entry of 1,200,000 bytes is written as
				// 512000, 512000 and 176000.
				byte[] data = new byte[512000];
				while (remainingcount > 0)
				{
					int count = remainingcount > 512000 ? 512000 : (int)remainingcount;
					CheckedRead(data, count);
					fstream.Write(data, 0, count);
					remainingcount -= count;
				}
			}
			return fullPath;
		}

		public byte[] ReadFileBytes(ArchiveFileInfo fileInfo)
		{
			m_fileStream.Position = fileInfo.m_Position;
			long remainingcount = fileInfo.m_Size;
			// Loads the whole entry into one array.
			byte[] data = new byte[remainingcount];
			CheckedRead(data, (int)remainingcount);
			return data;
		}

		private uint m_PackageMagic = 0x45415243;

		private uint m_PackageVersion = 0x2A;

		private FileStream m_fileStream;
		private uint m_fileCount;
		private List<ArchiveFileInfo> m_fileInfos;
		private byte m_nameXorKey = 0xDA;

		/// <summary>
		/// BitConverter decodes the four bytes in the machine's byte order.
		/// </summary>
		private uint ReadUInt32()
		{
			byte[] data = new byte[4];
			CheckedRead(data, 4);
			return BitConverter.ToUInt32(data, 0);
		}

		private uint ReadFileCount()
		{
			return ReadUInt32();
		}

		/// <summary>
		/// A name is stored as its byte length and its UTF-8 bytes, each XORed with m_nameXorKey.
		/// </summary>
		private string ReadString()
		{
			// The length counts the encoded bytes, not characters; each byte is XORed back before
			// UTF-8 decoding.
			uint length = ReadUInt32();
			byte[] data = new byte[length];
			CheckedRead(data, (int)length);
			for (int i = 0; i < data.Length; ++i)
			{
				data[i] ^= m_nameXorKey;
			}
			return System.Text.Encoding.UTF8.GetString(data);
		}

		/// <summary>
		/// Reads exactly count bytes, or throws when the archive ends first.
		/// </summary>
		private void CheckedRead(byte[] data, int count)
		{
			int read = 0;
			while (read < count)
			{
				int n = m_fileStream.Read(data, read, count - read);
				if (n <= 0)
				{
					throw new EndOfStreamException();
				}
				read += n;
			}
		}
	}
}
