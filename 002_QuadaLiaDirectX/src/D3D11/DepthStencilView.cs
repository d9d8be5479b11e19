namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Wraps an ID3D11DepthStencilView.
    /// </summary>
    public unsafe class DepthStencilView : View
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11DepthStencilView* Native
        {
            get
            {
                return (ID3D11DepthStencilView*) ((ComObject) this).Native;
            }
        }
    }
}
