namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Base for buffers and textures; the native pointer is held as an ID3D11Resource.
    /// </summary>
    public unsafe class Resource : DeviceChild
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11Resource* Native
        {
            get
            {
                return (ID3D11Resource*) ((ComObject) this).Native;
            }
        }

        /// <summary>
        /// For derived types that set the native pointer later.
        /// </summary>
        protected Resource()
        {
        }

        internal Resource(ID3D11Resource* native)
            : base((ID3D11DeviceChild*) native)
        {
        }
    }
}
