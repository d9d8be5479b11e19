namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Base class for D3D11 objects that belong to a device; it holds the owning Device.
    /// </summary>
    public unsafe class DeviceChild : ComObject
    {
        private Device m_device;

        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11DeviceChild* Native
        {
            get
            {
                return (ID3D11DeviceChild*) base.Native;
            }
        }

        /// <summary>
        /// Initializes a new instance of the DeviceChild class.
        /// </summary>
        /// <param name="native">Native COM object to use.</param>
        internal DeviceChild(ID3D11DeviceChild* native)
            : base((IUnknown*) native)
        {
        }

        /// <summary>
        /// Leaves the native pointer null, so a derived class must set it through Initialize.
        /// </summary>
        protected DeviceChild()
        {
        }
    }
}
