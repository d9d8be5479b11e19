namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Wraps an ID3D11RenderTargetView.
    /// </summary>
    public unsafe class RenderTargetView : View
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11RenderTargetView* Native
        {
            get
            {
                return (ID3D11RenderTargetView*) ((ComObject) this).Native;
            }
        }
    }
}
