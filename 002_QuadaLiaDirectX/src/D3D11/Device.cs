/*
 * Creates a Direct3D 11 device on a given DXGI adapter, wraps the returned device and immediate
 * context pointers, and records the feature level that the creation call reports. The device owns
 * the context wrapper. When the device is disposed, the context is disposed first and then the
 * device's own reference is released.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace QuadaLia.DirectX.D3D11
{
    public unsafe class Device : ComObject
    {
        private DeviceContext m_immediateContext;
        private FeatureLevel m_featureLevel;

        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11Device* Native
        {
            get
            {
                return (ID3D11Device*) base.Native;
            }
        }

        /// <summary>
        /// Creates a device on the adapter at the highest feature level it supports.
        /// </summary>
        public Device(DXGI.Adapter adapter, DeviceCreationFlags flags)
        {
            // Both pointers start null and feed the creation call. Check throws on a negative
            // HRESULT before Initialize runs, so a failed creation builds no context wrapper.
            ID3D11Device* device = null;
            ID3D11DeviceContext* context = null;
            FeatureLevel featureLevel;
            Exception.Check(QuadaLia.DirectX.Native.D3D11CreateDevice(adapter.Native, DriverType.Unknown, System.IntPtr.Zero, (uint) flags,
                null, 0, 7, &device, &featureLevel, &context), "D3D11CreateDevice");

            Initialize((IUnknown*) device);
            m_featureLevel = featureLevel;
            // The context wrapper takes the reference returned by the creation call and is
            // released when the device is disposed.
            m_immediateContext = new DeviceContext(context);
        }

        private void DisposeContext()
        {
            if (m_immediateContext != null)
                m_immediateContext.Dispose();
        }

        public DeviceContext ImmediateContext
        {
            get
            {
                return m_immediateContext;
            }
        }

        public FeatureLevel FeatureLevel
        {
            get
            {
                return m_featureLevel;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The context is disposed inside the try block, so the finally block still releases
            // the device reference if that call throws.
            if (disposing)
            {
                try
                {
                    DisposeContext();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // On the finalizer path the context wrapper is left untouched, and only this
                // object's reference is released.
                base.Dispose(false);
            }
        }
    }
}
