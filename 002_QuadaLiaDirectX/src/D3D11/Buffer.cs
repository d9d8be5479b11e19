using System.Runtime.ExceptionServices;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// A GPU buffer; its byte size is kept in m_byteWidth.
    /// </summary>
    public unsafe class Buffer : Resource
    {
        private int m_byteWidth;

        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D11Buffer* Native
        {
            get
            {
                return (ID3D11Buffer*) ((ComObject) this).Native;
            }
        }

        internal Buffer(ID3D11Buffer* native)
            : base((ID3D11Resource*) native)
        {
        }
    }
}
