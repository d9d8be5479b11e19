using System.Runtime.InteropServices;

namespace QuadaLia.DirectX.DXGI
{
    /// <summary>
    /// Wraps an IDXGIOutput, that is, one display attached to an adapter.
    /// </summary>
    public unsafe class Output : ComObject
    {
        private bool m_IsAttachedToDesktop;
        private bool m_IsPrimary;

        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new IDXGIOutput* Native
        {
            get
            {
                return (IDXGIOutput*) base.Native;
            }
        }

        public bool IsAttachedToDesktop
        {
            // Marshals as a one-byte boolean so native callers see 0 or 1 rather than a four-byte
            // BOOL.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_IsAttachedToDesktop;
            }
        }

        public bool IsPrimary
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_IsPrimary;
            }
        }
    }
}
