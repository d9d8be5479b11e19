using System.Runtime.ExceptionServices;
using QuadaLia.DirectX.DXGI;

namespace QuadaLia.DirectX.D3D11
{
    public unsafe partial class Texture2D : Texture
    {
        /// <summary>
        /// Values cached from the native description, so the getters never call into the native
        /// texture.
        /// </summary>
        private int m_width;
        private int m_height;
        private int m_mipLevels;
        private int m_arraySize;
        private Format m_format;
        private SampleDescription m_sampleDescription;
        private Usage m_usage;
        private BindFlags m_bindFlags;
        private CpuAccessFlags m_cpuAccessFlags;
        private ResourceMiscFlags m_miscFlags;

        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11Texture2D* Native
        {
            get
            {
                return (ID3D11Texture2D*) ((ComObject) this).Native;
            }
        }

        internal Texture2D(ID3D11Texture2D* native)
            : base((ID3D11Resource*) native)
        {
            bool success = false;

            try
            {
                UpdateMembers();
                success = true;
            }
            finally
            {
                // If reading the description fails, the native texture is released and the
                // constructor rethrows.
                if (!success)
                    Dispose(true);
            }
        }

        public int Width
        {
            get
            {
                return m_width;
            }
        }

        public int Height
        {
            get
            {
                return m_height;
            }
        }

        public int MipLevels
        {
            get
            {
                return m_mipLevels;
            }
        }

        public int ArraySize
        {
            get
            {
                return m_arraySize;
            }
        }

        public Format Format
        {
            get
            {
                return m_format;
            }
        }

        public SampleDescription SampleDescription
        {
            get
            {
                return m_sampleDescription;
            }
        }

        public Usage Usage
        {
            get
            {
                return m_usage;
            }
        }

        public BindFlags BindFlags
        {
            get
            {
                return m_bindFlags;
            }
        }

        public CpuAccessFlags CpuAccessFlags
        {
            get
            {
                return m_cpuAccessFlags;
            }
        }

        public ResourceMiscFlags MiscFlags
        {
            get
            {
                return m_miscFlags;
            }
        }
    }
}
