namespace QuadaLia.DirectX.DXGI
{
    public unsafe class Factory : ComObject
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new IDXGIFactory* Native
        {
            get
            {
                return (IDXGIFactory*) base.Native;
            }
        }

        /// <summary>
        /// A marker type that lets derived factories run a constructor that stores no native
        /// pointer.
        /// </summary>
        protected enum Uninitialized { Value };
        protected Factory(Uninitialized _)
        {
        }
    }
}
