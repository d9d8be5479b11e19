/*
 * Groups a Buffer with a stride and an offset, both byte counts in Direct3D, for binding as a
 * vertex buffer. Nothing is checked: a null buffer or negative numbers are stored as given. The
 * binding holds a reference to the Buffer object rather than a copy of it.
 */
namespace QuadaLia.DirectX.D3D11
{
    public struct VertexBufferBinding
    {
        private Buffer m_buffer;
        private int m_stride;
        private int m_offset;

        /// <summary>
        /// Values are stored in the order given; new VertexBufferBinding(buffer, 32, 0) means 32
        /// bytes per vertex, starting at the first byte.
        /// </summary>
        public VertexBufferBinding(Buffer buffer, int stride, int offset)
        {
            m_buffer = buffer;
            m_stride = stride;
            m_offset = offset;
        }

        public Buffer Buffer
        {
            get
            {
                return m_buffer;
            }

            set
            {
                m_buffer = value;
            }
        }

        public int Stride
        {
            get
            {
                return m_stride;
            }

            set
            {
                m_stride = value;
            }
        }

        public int Offset
        {
            get
            {
                return m_offset;
            }

            set
            {
                m_offset = value;
            }
        }
    }
}
