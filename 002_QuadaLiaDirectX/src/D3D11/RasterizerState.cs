namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Wraps an ID3D11RasterizerState, an immutable rasterizer configuration.
    /// </summary>
    public unsafe class RasterizerState : DeviceChild
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11RasterizerState* Native
        {
            get
            {
                return (ID3D11RasterizerState*) ((ComObject) this).Native;
            }
        }

        /// <summary>
        /// The pointer passed in is stored without an added reference.
        /// </summary>
        internal RasterizerState(ID3D11RasterizerState* native)
            : base((ID3D11DeviceChild*) native)
        {
        }
    }
}
