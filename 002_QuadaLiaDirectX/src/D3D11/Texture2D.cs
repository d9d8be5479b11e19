/*
 * Wraps an ID3D11Texture2D and caches its description at construction. The constructor reads the
 * native descriptor once through GetDesc into fields, and every public property returns that
 * snapshot without calling the native texture again. If the read fails, the partly built object
 * disposes itself so the reference passed to the base constructor is released.
 */
using System.Runtime.ExceptionServices;
using QuadaLia.DirectX.DXGI;

namespace QuadaLia.DirectX.D3D11
{
    public unsafe partial class Texture2D : Texture
    {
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
            // Set to true only after UpdateMembers returns; otherwise the finally block disposes
            // the object and releases the reference the base constructor took.
            bool success = false;

            try
            {
                UpdateMembers();
                success = true;
            }
            finally
            {
                if (!success)
                    Dispose(true);
            }
        }

        /// <summary>
        /// Reads the native description into the cached fields.
        /// </summary>
        private void UpdateMembers()
        {
            // Left uninitialised here because GetDesc writes the whole structure before any field
            // is read.
            D3D11_TEXTURE2D_DESC description;
            Native->GetDesc(&description);

            // The native unsigned sizes are stored as int, so callers see ordinary signed counts.
            m_width = (int) description.Width;
            m_height = (int) description.Height;
            m_mipLevels = (int) description.MipLevels;
            m_arraySize = (int) description.ArraySize;
            m_format = description.Format;
            // The native sample count and quality fields are combined into one SampleDescription;
            // a texture with count 1 and quality 0 compares equal to SampleDescription.None.
            m_sampleDescription = new SampleDescription((int) description.SampleCount, (int) description.SampleQuality);
            m_usage = description.Usage;
            // The flag fields are cast bit for bit to the managed enum types, so combined flags
            // keep every bit as reported.
            m_bindFlags = (BindFlags) description.BindFlags;
            m_cpuAccessFlags = (CpuAccessFlags) description.CPUAccessFlags;
            m_miscFlags = (ResourceMiscFlags) description.MiscFlags;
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
