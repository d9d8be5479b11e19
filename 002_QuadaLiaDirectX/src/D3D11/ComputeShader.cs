namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Wraps an ID3D11ComputeShader.
    /// </summary>
    public unsafe class ComputeShader : DeviceChild
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11ComputeShader* Native
        {
            get
            {
                return (ID3D11ComputeShader*) ((ComObject) this).Native;
            }
        }
    }
}
