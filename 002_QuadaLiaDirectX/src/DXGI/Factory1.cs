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

        /// <summary>
        /// Creates a new DXGI 1.1 factory.
        /// </summary>
        public Factory1()
            : base(Uninitialized.Value)
        {
            IDXGIFactory1* native = null;
            Exception.Check(QuadaLia.DirectX.Native.CreateDXGIFactory1(&native), "CreateDXGIFactory1");
            Initialize((IUnknown*) native);
        }
    }
}
