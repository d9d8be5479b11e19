namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Wraps an ID3D11VertexShader.
    /// </summary>
    public unsafe class VertexShader : DeviceChild
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11VertexShader* Native
        {
            get
            {
                return (ID3D11VertexShader*) ((ComObject) this).Native;
            }
        }
    }
}
