using QuadaLia.DirectX.DXGI;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Base for views; it keeps the viewed resource so a view can hand it back.
    /// </summary>
    public unsafe class View : DeviceChild
    {
        private Resource m_resource;

        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11View* Native
        {
            get
            {
                return (ID3D11View*) ((ComObject) this).Native;
            }
        }

        public Resource Resource
        {
            get
            {
                return m_resource;
            }
        }

        /// <summary>
        /// Throws InvalidCastException if the resource is not a Texture2D.
        /// </summary>
        public Texture2D Texture2D
        {
            get
            {
                return (Texture2D) m_resource;
            }
        }

        /// <summary>
        /// Throws InvalidCastException if the resource is not a Texture3D.
        /// </summary>
        public Texture3D Texture3D
        {
            get
            {
                return (Texture3D) m_resource;
            }
        }

        protected View()
        {
        }

        protected View(Resource resource)
        {
            m_resource = resource;
        }
    }
}
