namespace QuadaLia.DirectX.DXGI
{
    /// <summary>
    /// Extends Factory; the same native pointer is reinterpreted as IDXGIFactory1.
    /// </summary>
    public unsafe class Factory1 : Factory
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new IDXGIFactory1* Native
        {
            get
            {
                return (IDXGIFactory1*) ((ComObject) this).Native;
            }
        }
    }
}
