namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Wraps an ID3D11DepthStencilState, an immutable set of depth and stencil test settings.
    /// </summary>
    public unsafe class DepthStencilState : DeviceChild
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11DepthStencilState* Native
        {
            get
            {
                return (ID3D11DepthStencilState*) ((ComObject) this).Native;
            }
        }

        /// <summary>
        /// The pointer passed in is stored without an added reference.
        /// </summary>
        internal DepthStencilState(ID3D11DepthStencilState* native)
            : base((ID3D11DeviceChild*) native)
        {
        }
    }
}
