namespace QuadaLia.DirectX.DXGI
{
    /// <summary>
    /// Wraps an IDXGISwapChain.
    /// </summary>
    public unsafe class SwapChain : ComObject
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new IDXGISwapChain* Native
        {
            get
            {
                return (IDXGISwapChain*) base.Native;
            }
        }
    }
}
