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

        /// <summary>
        /// Counts the adapters by enumerating until DXGI reports that none is left.
        /// </summary>
        public int GetAdapterCount1()
        {
            int count = 0;
            IDXGIAdapter1* adapter = null;
            while (Native->EnumAdapters1((uint) count, &adapter) >= 0)
            {
                ((IUnknown*) adapter)->Release();
                ++count;
            }
            return count;
        }

        public Adapter1 GetAdapter1(int index)
        {
            IDXGIAdapter1* adapter = null;
            Exception.Check(Native->EnumAdapters1((uint) index, &adapter), "IDXGIFactory1::EnumAdapters1");
            return new Adapter1(adapter);
        }
    }
}
