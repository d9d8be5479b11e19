using QuadaLia;
using QuadaLia.DirectX.DXGI;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Accesses 3D texture data, which is a structured collection of texels that are
    /// all of the same data type.
    /// </summary>
    public partial class Texture3D : Texture
    {
        private int m_width;
        private int m_height;
        private int m_depth;
        private int m_mipLevels;
        private Format m_format;
        private Usage m_usage;
        private BindFlags m_bindFlags;
        private CpuAccessFlags m_cpuAccessFlags;
        private ResourceMiscFlags m_miscFlags;

        /// <summary>
        /// The native texture is passed to the base class first, and only then are its fields
        /// filled in.
        /// </summary>
        internal unsafe Texture3D(ID3D11Texture3D* native)
            : base((ID3D11Resource*)native)
        {
            // The flag stays false until UpdateMembers has finished, so any exception causes the
            // object to be disposed.
            bool success = false;

            try
            {
                UpdateMembers();

                success = true;
            }
            finally
            {
                // When construction fails, the native reference taken by the base class is
                // released here, because the caller never receives the object and so could not
                // dispose it.
                if (!success)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Reads the native description into the cached fields.
        /// </summary>
        private unsafe void UpdateMembers()
        {
            D3D11_TEXTURE3D_DESC description;
            Native->GetDesc(&description);

            m_width = (int) description.Width;
            m_height = (int) description.Height;
            m_depth = (int) description.Depth;
            m_mipLevels = (int) description.MipLevels;
            m_format = description.Format;
            m_usage = description.Usage;
            m_bindFlags = (BindFlags) description.BindFlags;
            m_cpuAccessFlags = (CpuAccessFlags) description.CPUAccessFlags;
            m_miscFlags = (ResourceMiscFlags) description.MiscFlags;
        }

        internal new unsafe ID3D11Texture3D* Native
        {
            // This cast is valid only because the constructor was given an ID3D11Texture3D.
            get { return (ID3D11Texture3D*)((ComObject)this).Native; }
        }

        /// <summary>
        /// Gets the texture width (in texels).
        /// </summary>
        public int Width
        {
            // These properties return values that UpdateMembers cached during construction; they
            // do not query the native texture.
            get { return m_width; }
        }

        /// <summary>
        /// Gets the texture height (in texels).
        /// </summary>
        public int Height
        {
            get { return m_height; }
        }

        /// <summary>
        /// Gets the texture depth (in texels).
        /// </summary>
        public int Depth
        {
            get { return m_depth; }
        }

        /// <summary>
        /// Gets the maximum number of mipmap levels in the texture.
        /// </summary>
        public int MipLevels
        {
            get { return m_mipLevels; }
        }

        /// <summary>
        /// Gets the texture format.
        /// </summary>
        public Format Format
        {
            get { return m_format; }
        }

        /// <summary>
        /// Gets a value that identifies how the texture is to be read and written
        /// during resource creation.
        /// </summary>
        public Usage Usage
        {
            get { return m_usage; }
        }

        /// <summary>
        /// Gets flags (see <see cref="BindFlags" />) for binding texture as resource
        /// targets to a pipeline stages.
        /// </summary>
        public BindFlags BindFlags
        {
            get { return m_bindFlags; }
        }

        /// <summary>
        /// Gets flags that specify how the CPU accesses a resource during creation.
        /// </summary>
        public CpuAccessFlags CpuAccessFlags
        {
            get { return m_cpuAccessFlags; }
        }

        /// <summary>
        /// Gets flags that identify other, less common, resource options.
        /// </summary>
        public ResourceMiscFlags MiscFlags
        {
            get { return m_miscFlags; }
        }
    }
}
