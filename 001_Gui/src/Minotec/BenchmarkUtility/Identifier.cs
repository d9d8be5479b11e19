/*
 * Supplies identifier strings. InstallId creates the stored file with a new GUID on first use and
 * returns its content afterwards. Key returns that same content, or an empty string when reading
 * fails, and its setter replaces it, so setting Key also changes what InstallId returns. RandomId
 * is a new GUID on every read and is never stored.
 */
using System;
using System.Text;
using System.IO;
using System.IO.IsolatedStorage;

namespace Minotec.BenchmarkUtility
{
	/// <summary>
	/// Keeps one identifier file, m_keyFileName, in per-user, per-assembly isolated storage.
	/// InstallId and Key read and write that same file.
	/// </summary>
	public class Identifier
	{
		private const string KeyFileName = "key.dat";

		static string m_keyFileName = Resources.Identifier_KeyFileName;

		public static string InstallId
		{
			get
			{
                string key = "";
                IsolatedStorageFile isolatedStore = IsolatedStorageFile.GetUserStoreForAssembly();
                // The file name is passed as the search pattern, and the exact comparison below
                // confirms that a returned name really matches.
                string[] files = isolatedStore.GetFileNames(m_keyFileName);
                bool fileExists = false;
                foreach (string file in files)
                {
                    if (file == m_keyFileName)
                    {
                        fileExists = true;
                        break;
                    }
                }

                if (fileExists)
                {
                    IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(m_keyFileName, FileMode.Open, isolatedStore);
                    Byte[] data = new Byte[128];
                    // A single Read of at most 128 bytes, decoded as ASCII; a GUID string from
                    // this class is 36 characters.
                    int length = isoStream.Read(data, 0, data.Length);
                    isoStream.Close();
                    key = Encoding.ASCII.GetString(data, 0, length);
                }
                else
                {
                    Guid guid = Guid.NewGuid();
                    key = guid.ToString();
                    // CreateNew throws if the file already exists.
                    IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(m_keyFileName, FileMode.CreateNew, isolatedStore);
                    Byte[] data = Encoding.ASCII.GetBytes(key);
                    isoStream.Write(data, 0, data.Length);
                    isoStream.Close();
                }
                isolatedStore.Close();
                return key;
            }
		}

		public static string Key
		{
			get
			{
				try
				{
					using (IsolatedStorageFile isolatedStore = IsolatedStorageFile.GetUserStoreForAssembly())
					using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(m_keyFileName, FileMode.Open, isolatedStore))
					{
						Byte[] data = new Byte[128];
						int length = isoStream.Read(data, 0, data.Length);
						return Encoding.ASCII.GetString(data, 0, length);
					}
				}
				catch (Exception)
				{
					// A missing file or any other I/O failure gives an empty string.
					return "";
				}
			}

			set
			{
				IsolatedStorageFile isolatedStore = IsolatedStorageFile.GetUserStoreForAssembly();
				IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(m_keyFileName, FileMode.OpenOrCreate, isolatedStore);
				// Truncates first, so a shorter value leaves no bytes of the old one. Writing 10
				// characters over a 36-character GUID would otherwise leave 26 old bytes behind.
				isoStream.SetLength(0);

				Byte[] data = Encoding.ASCII.GetBytes(value);
				isoStream.Write(data, 0, data.Length);
				isoStream.Close();
				isolatedStore.Close();
			}
		}

		public static string RandomId
		{
			get
			{
				return Guid.NewGuid().ToString();
			}
		}
	}
}
