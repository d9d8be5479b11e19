namespace QuadaLia.DirectX.D3D11
{
    public unsafe class BlendState : DeviceChild
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11BlendState* Native
        {
            get
            {
                return (ID3D11BlendState*) ((ComObject) this).Native;
            }
        }

        /// <summary>
        /// The pointer passed in is stored as is; no reference count is added here.
        /// </summary>
        internal BlendState(ID3D11BlendState* native)
            : base((ID3D11DeviceChild*) native)
        {
        }
    }
}
