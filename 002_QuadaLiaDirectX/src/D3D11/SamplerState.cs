namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Wraps an ID3D11SamplerState.
    /// </summary>
    public unsafe class SamplerState : DeviceChild
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11SamplerState* Native
        {
            get
            {
                return (ID3D11SamplerState*) ((ComObject) this).Native;
            }
        }
    }
}
