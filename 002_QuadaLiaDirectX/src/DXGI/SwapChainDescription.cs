/*
 * Holds the settings for a swap chain: the buffer mode, multisampling, surface usage, buffer
 * count, window handle, windowed flag, swap effect and flags. It has no constructor, so a new
 * instance has every field at its default: BufferCount 0, OutputHandle IntPtr.Zero, IsWindowed
 * false and a SampleDescription with count 0 rather than SampleDescription.None. No setter checks
 * its value.
 */
using System;
using System.Runtime.InteropServices;

namespace QuadaLia.DirectX.DXGI
{
    public struct SwapChainDescription
    {
        /// <summary>
        /// This is a struct field, so BufferDescription returns a copy; changing a property on that
        /// copy does not change this field until the copy is assigned back.
        /// </summary>
        private ModeDescription m_bufferDescription;
        private SampleDescription m_sampleDescription;
        private SurfaceUsage m_usage;
        private int m_bufferCount;
        /// <summary>
        /// Stored as a raw IntPtr; the struct does not own the handle or check it.
        /// </summary>
        private IntPtr m_outputHandle;
        private bool m_isWindowed;
        private SwapEffect m_swapEffect;
        private SwapChainFlags m_flags;

        public ModeDescription BufferDescription
        {
            get
            {
                return m_bufferDescription;
            }

            set
            {
                m_bufferDescription = value;
            }
        }

        public SampleDescription SampleDescription
        {
            get
            {
                return m_sampleDescription;
            }

            set
            {
                m_sampleDescription = value;
            }
        }

        public SurfaceUsage Usage
        {
            get
            {
                return m_usage;
            }

            set
            {
                m_usage = value;
            }
        }

        public int BufferCount
        {
            get
            {
                return m_bufferCount;
            }

            set
            {
                m_bufferCount = value;
            }
        }

        public IntPtr OutputHandle
        {
            get
            {
                return m_outputHandle;
            }

            set
            {
                m_outputHandle = value;
            }
        }

        /// <summary>
        /// The U1 attributes marshal the flag as a single byte in both directions.
        /// </summary>
        public bool IsWindowed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_isWindowed;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_isWindowed = value;
            }
        }

        public SwapEffect SwapEffect
        {
            get
            {
                return m_swapEffect;
            }

            set
            {
                m_swapEffect = value;
            }
        }

        public SwapChainFlags Flags
        {
            get
            {
                return m_flags;
            }

            set
            {
                m_flags = value;
            }
        }
    }
}
