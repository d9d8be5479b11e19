namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Wraps an ID3D11PixelShader.
    /// </summary>
    public unsafe class PixelShader : DeviceChild
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11PixelShader* Native
        {
            get
            {
                return (ID3D11PixelShader*) ((ComObject) this).Native;
            }
        }
    }
}
