/*
 * Pairs a DataStream with a row pitch and a depth pitch that describe the layout of one
 * subresource's data. The shorter constructors set the missing pitches to zero. Because this is a
 * struct, copies share the same DataStream reference rather than the bytes.
 */
namespace QuadaLia.DirectX.D3D11
{
    public struct SubresourceData
    {
        private DataStream m_data;
        private int m_rowPitch;
        private int m_depthPitch;

        public SubresourceData(DataStream data, int rowPitch, int depthPitch)
        {
            m_data = data;
            m_rowPitch = rowPitch;
            m_depthPitch = depthPitch;
        }

        /// <summary>
        /// Sets DepthPitch to 0; new SubresourceData(stream, 256) keeps a 256-byte row pitch and a
        /// depth pitch of 0.
        /// </summary>
        public SubresourceData(DataStream data, int rowPitch)
        {
            m_data = data;
            m_rowPitch = rowPitch;
            m_depthPitch = 0;
        }

        /// <summary>
        /// Sets both pitches to 0, so only the stream is carried.
        /// </summary>
        public SubresourceData(DataStream data)
        {
            m_data = data;
            m_rowPitch = 0;
            m_depthPitch = 0;
        }

        public DataStream Data
        {
            get
            {
                return m_data;
            }

            set
            {
                m_data = value;
            }
        }

        public int RowPitch
        {
            get
            {
                return m_rowPitch;
            }

            set
            {
                m_rowPitch = value;
            }
        }

        public int DepthPitch
        {
            get
            {
                return m_depthPitch;
            }

            set
            {
                m_depthPitch = value;
            }
        }
    }
}
