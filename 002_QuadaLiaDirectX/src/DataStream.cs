/*
 * A seekable Stream over a fixed block of unmanaged memory, either supplied by the caller or
 * allocated with AllocHGlobal. Reads and writes copy bytes at m_Position and advance it. The size
 * never changes, so a write that would pass the end throws instead of growing the buffer.
 * m_OwnsBuffer decides whether disposal frees the memory, and both dispose paths clear the
 * pointer. After that, Read and Write throw ObjectDisposedException. WriteRange copies arrays of
 * structs straight into the buffer by pinning them.
 */
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace QuadaLia.DirectX
{
    public unsafe partial class DataStream : Stream
    {
        /// <summary>
        /// Null after disposal; Read and WriteBytes test it to detect use after Dispose.
        /// </summary>
        private sbyte* m_Buffer;
        /// <summary>
        /// Kept between 0 and m_Size: Seek rejects anything outside that range, Read copies at most
        /// the bytes that are left, and WriteBytes rejects writes that would pass the end.
        /// </summary>
        private long m_Position;
        private long m_Size;
        /// <summary>
        /// True only when this stream must free the memory. The allocating constructors and
        /// TakeOwnership set it, and freeing clears it, so a second dispose does not free the
        /// memory again.
        /// </summary>
        private bool m_OwnsBuffer;
        private readonly bool m_CanRead;
        private readonly bool m_CanWrite;

        /// <summary>
        /// Initializes a new instance of a DataStream with a fixed internal buffer.
        /// </summary>
        /// <param name="userBuffer">User-supplied buffer to use as an internal buffer.</param>
        /// <param name="sizeInBytes">Size of the user-supplied buffer.</param>
        /// <param name="canRead">Whether the stream is readable.</param>
        /// <param name="canWrite">Whether the stream is writable.</param>
        public DataStream(IntPtr userBuffer, long sizeInBytes, [MarshalAs(UnmanagedType.U1)] bool canRead,
            [MarshalAs(UnmanagedType.U1)] bool canWrite)
        {
            bool success = false;

            try
            {
                // The caller's memory is wrapped, not copied, and is not freed on dispose; it must
                // stay valid for at least sizeInBytes bytes for as long as the stream is used.
                if (userBuffer == IntPtr.Zero)
                    throw new ArgumentNullException("userBuffer");

                // Zero and negative sizes are rejected, so every stream has at least one byte.
                if (sizeInBytes < 1L)
                    throw new ArgumentOutOfRangeException("sizeInBytes");

                m_Buffer = (sbyte*) userBuffer.ToPointer();
                m_Size = sizeInBytes;
                m_OwnsBuffer = false;
                m_CanRead = canRead;
                m_CanWrite = canWrite;
                success = true;
            }
            finally
            {
                // When a check throws, disposal finds m_OwnsBuffer false and only clears the
                // pointer, leaving the caller's memory alone.
                if (!success)
                    Dispose(true);
            }
        }

        /// <summary>
        /// Initializes a new instance of a DataStream with a freshly allocated internal buffer.
        /// </summary>
        /// <param name="sizeInBytes">Size of the buffer, in bytes, needed to contain the DataStream.</param>
        /// <param name="canRead">Whether the stream is readable.</param>
        /// <param name="canWrite">Whether the stream is writable.</param>
        public DataStream(long sizeInBytes, [MarshalAs(UnmanagedType.U1)] bool canRead, [MarshalAs(UnmanagedType.U1)] bool canWrite)
        {
            bool success = false;

            try
            {
                if (sizeInBytes < 1L)
                    throw new ArgumentOutOfRangeException("sizeInBytes");

                // If AllocHGlobal throws, m_OwnsBuffer is still false, so the disposal in the
                // finally block frees nothing.
                m_Buffer = (sbyte*) Marshal.AllocHGlobal(new IntPtr(sizeInBytes)).ToPointer();
                m_Size = sizeInBytes;
                m_OwnsBuffer = true;
                m_CanRead = canRead;
                m_CanWrite = canWrite;
                success = true;
            }
            finally
            {
                if (!success)
                    Dispose(true);
            }
        }

        /// <summary>
        /// Initializes a new instance of a readable and writable DataStream with a freshly allocated internal buffer.
        /// </summary>
        /// <param name="sizeInBytes">Size of the buffer, in bytes, needed to contain the DataStream.</param>
        public DataStream(long sizeInBytes)
        {
            bool success = false;

            try
            {
                if (sizeInBytes < 1L)
                    throw new ArgumentOutOfRangeException("sizeInBytes");

                m_Buffer = (sbyte*) Marshal.AllocHGlobal(new IntPtr(sizeInBytes)).ToPointer();
                m_Size = sizeInBytes;
                m_OwnsBuffer = true;
                m_CanRead = true;
                m_CanWrite = true;
                success = true;
            }
            finally
            {
                if (!success)
                    Dispose(true);
            }
        }

        /// <summary>
        /// Nothing managed is held, so both dispose paths end in the same unmanaged cleanup.
        /// </summary>
        private void DisposeManaged()
        {
            DisposeUnmanaged();
        }

        private void DisposeUnmanaged()
        {
            // Freeing only owned memory leaves caller-supplied buffers intact, and clearing the
            // flag makes a repeated dispose skip FreeHGlobal.
            if (m_OwnsBuffer)
            {
                Marshal.FreeHGlobal(new IntPtr(m_Buffer));
                m_OwnsBuffer = false;
            }

            m_Buffer = null;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            long result;

            switch (origin)
            {
                case SeekOrigin.Begin:
                    result = offset;
                    break;

                case SeekOrigin.Current:
                    // For example, position 40 with offset -50 gives -10, which the first check
                    // below rejects.
                    result = m_Position + offset;
                    break;

                // The offset is added to the end: with size 100 and offset -10 the position is 90,
                // and a positive offset throws.
                case SeekOrigin.End:
                    result = m_Size + offset;
                    break;

                default:
                    // An origin outside the three known values seeks to 0.
                    result = 0L;
                    break;
            }

            // Both checks run before m_Position is assigned, so a rejected seek leaves the
            // position unchanged.
            if (result < 0L)
                throw new InvalidOperationException("Cannot seek beyond the beginning of the stream.");

            // A position equal to the size is allowed; it lies just past the last byte, and a Read
            // there returns 0.
            if (result > m_Size)
                throw new InvalidOperationException("Cannot seek beyond the end of the stream.");

            m_Position = result;

            return result;
        }

        public void WriteRange<T>(T[] data) where T : struct
        {
            // Passes a count of 0, which the overload turns into the rest of the array, so the
            // whole array is written.
            WriteRange(data, 0, 0);
        }

        /// <summary>
        /// Writes count elements of data from offset on; a count of zero writes the rest of the
        /// array.
        /// </summary>
        public void WriteRange<T>(T[] data, int offset, int count) where T : struct
        {
            if (data == null)
                throw new ArgumentNullException("data");

            // An offset equal to data.Length is allowed; with a count of 0 the count stays 0 and
            // nothing is written.
            if (offset < 0 || offset > data.Length)
                throw new ArgumentOutOfRangeException("offset");

            if (count == 0)
                count = data.Length - offset;

            if (count < 0 || offset + count > data.Length)
                throw new ArgumentOutOfRangeException("count");

            // Marshal.SizeOf gives the unmanaged size of T, and the byte count is count times
            // that; 10 elements of a 12-byte struct write 120 bytes. Casting to long before
            // multiplying keeps the product from overflowing int.
            int elementSize = Marshal.SizeOf(typeof(T));
            // Pinning stops the garbage collector from moving the array while its address is in
            // use; the finally block frees the handle even if the write throws.
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);

            try
            {
                WriteBytes((byte*) Marshal.UnsafeAddrOfPinnedArrayElement(data, offset), (long) count * elementSize);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Reads up to count bytes from the current position; returns fewer at the end.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (m_Buffer == null)
                throw new ObjectDisposedException("DataStream");

            CheckBuffer(buffer, offset, count);

            if (!m_CanRead)
                throw new NotSupportedException("The DataStream does not support reading.");

            // Reading stops at the end of the buffer: with size 100, position 90 and count 20, 10
            // bytes are copied, and at position 100 the result is 0.
            int read = (int) System.Math.Min(count, m_Size - m_Position);
            Marshal.Copy(new IntPtr(m_Buffer + m_Position), buffer, offset, read);
            m_Position += read;

            return read;
        }

        /// <summary>
        /// Writes count bytes at the current position; throws when they do not fit.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            CheckBuffer(buffer, offset, count);

            // fixed pins the managed array, and offset is added to its start so only the requested
            // range is copied.
            fixed (byte* source = buffer)
                WriteBytes(source + offset, count);
        }

        private void CheckBuffer(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            // offset plus count must stay within the array; offset 8 with count 4 needs at least
            // 12 elements.
            if (offset < 0 || count < 0 || offset + count > buffer.Length)
                throw new ArgumentOutOfRangeException("count");
        }

        private void WriteBytes(byte* source, long count)
        {
            if (m_Buffer == null)
                throw new ObjectDisposedException("DataStream");

            if (!m_CanWrite)
                throw new NotSupportedException("The DataStream does not support writing.");

            // The whole write is rejected before anything is copied: writing 10 bytes at position
            // 95 of a 100-byte stream throws and leaves the position at 95.
            if (m_Position + count > m_Size)
                throw new EndOfStreamException("The data does not fit into the DataStream.");

            // The destination bound passed to MemoryCopy is the space left after the current
            // position, which the check above has already shown is enough.
            Buffer.MemoryCopy(source, m_Buffer + m_Position, m_Size - m_Position, count);
            m_Position += count;
        }

        public override void Flush()
        {
            // Data goes straight into the buffer, so there is nothing to flush; any caller that
            // flushes the stream gets this exception.
            throw new NotSupportedException("DataStream objects cannot be flushed.");
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException("DataStream objects cannot be resized.");
        }

        public override bool CanRead
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_CanRead;
            }
        }

        public override bool CanSeek
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Seek accepts any position from 0 to Length, so seeking is always reported as
                // supported.
                return true;
            }
        }

        public override bool CanWrite
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_CanWrite;
            }
        }

        public override long Length
        {
            get
            {
                return m_Size;
            }
        }

        public override long Position
        {
            get
            {
                return m_Position;
            }

            set
            {
                // Assigning the position goes through Seek from the beginning, so a value below 0
                // or above Length throws InvalidOperationException.
                Seek(value, SeekOrigin.Begin);
            }
        }

        public IntPtr DataPointer
        {
            get
            {
                // Returns IntPtr.Zero once the stream has been disposed, because disposal clears
                // the pointer.
                return new IntPtr(m_Buffer);
            }
        }

        internal sbyte* RawPointer
        {
            get
            {
                return m_Buffer;
            }
        }

        internal void TakeOwnership()
        {
            // After this call, disposal frees the buffer with FreeHGlobal, so the memory must come
            // from an allocation that FreeHGlobal can release.
            m_OwnsBuffer = true;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both paths reach DisposeUnmanaged, and base.Dispose runs in a finally block so
            // Stream's own cleanup still happens if freeing throws.
            if (disposing)
            {
                try
                {
                    DisposeManaged();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    DisposeUnmanaged();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
