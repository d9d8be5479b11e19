/*
 * Wraps an ID3D11ShaderResourceView pointer as a View, reading it through the pointer it inherits
 * from ComObject; Format returns the m_format field and does not query the native view.
 */
using QuadaLia.DirectX.DXGI;

namespace QuadaLia.DirectX.D3D11
{
    public unsafe class ShaderResourceView : View
    {
        private Format m_format;

        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11ShaderResourceView* Native
        {
            get
            {
                return (ID3D11ShaderResourceView*) ((ComObject) this).Native;
            }
        }

        public Format Format
        {
            get
            {
                return m_format;
            }
        }
    }
}
