namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Wraps an ID3D11ClassLinkage, used to share class instances between shaders.
    /// </summary>
    public unsafe class ClassLinkage : DeviceChild
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11ClassLinkage* Native
        {
            get
            {
                return (ID3D11ClassLinkage*) ((ComObject) this).Native;
            }
        }

        /// <summary>
        /// The pointer passed in is stored without an added reference.
        /// </summary>
        internal ClassLinkage(ID3D11ClassLinkage* native)
            : base((ID3D11DeviceChild*) native)
        {
        }
    }
}
