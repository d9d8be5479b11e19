using System;
using System.Globalization;
using System.IO;

using QuadaLia;

namespace QuadaLia.DirectX
{
	/// <summary>
	/// This is a static helper class, and its private constructor prevents it from being
	/// instantiated.
	/// </summary>
	internal sealed class Utilities
	{
		#region Static methods

		/// <summary>
		/// Reads a chunk of data from a stream.
		/// </summary>
		/// <param name="stream">
		/// A <see cref="System.IO.Stream" />.
		/// </param>
		/// <param name="length">
		/// The expected length of the data to read, or 0 if the stream should
		/// be read until its end.
		/// </param>
		/// <returns>
		/// The read data as a byte array.
		/// </returns>
		public static byte[] ReadStream(Stream stream, int length)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			if (!stream.CanRead)
				throw new NotSupportedException();

			// A length of 0 means reading everything from the current position to the end, for
			// example Length 100 and Position 40 gives 60 bytes.
			if (length == 0)
				length = unchecked((int)(stream.Length - stream.Position));

			if (length < 0)
				throw new ArgumentOutOfRangeException("length");

			// When the stream is already at its end, an empty array is returned instead of an
			// error.
			if (length == 0)
				return new byte[0];

			byte[] buffer = new byte[length];

			// A single Read call may return fewer bytes than requested, so Read is called again
			// until the buffer is full; the method throws when the stream ends first.
			int read = 0;
			while (read < length)
			{
				int count = stream.Read(buffer, read, length - read);
				if (count <= 0)
					throw new Exception(string.Format(CultureInfo.InvariantCulture,
						"Failed to read {0} bytes from stream.", length));
				read += count;
			}

			return buffer;
		}

		#endregion

		#region Constructors

		private Utilities()
		{
		}

		#endregion
	}
}
