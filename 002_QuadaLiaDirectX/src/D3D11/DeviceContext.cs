namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Wraps an ID3D11DeviceContext, which issues rendering commands.
    /// </summary>
    public unsafe class DeviceContext : DeviceChild
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11DeviceContext* Native
        {
            get
            {
                return (ID3D11DeviceContext*) ((ComObject) this).Native;
            }
        }

        /// <summary>
        /// The pointer passed in is stored without an added reference.
        /// </summary>
        internal DeviceContext(ID3D11DeviceContext* native)
            : base((ID3D11DeviceChild*) native)
        {
        }
    }
}
