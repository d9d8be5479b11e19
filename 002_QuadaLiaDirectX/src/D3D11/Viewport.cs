/*
 * Describes a viewport rectangle and its depth range as six floats. Both constructors place the
 * top-left corner at 0, 0; X and Y can be moved afterwards through their setters. A
 * default(Viewport) has every field at zero, including MaxDepth, unlike the two-argument
 * constructor.
 */
namespace QuadaLia.DirectX.D3D11
{
    public struct Viewport
    {
        private float m_x;
        private float m_y;
        private float m_width;
        private float m_height;
        private float m_minDepth;
        private float m_maxDepth;

        /// <summary>
        /// The depth bounds are stored as given, with no check that minDepth is not above maxDepth.
        /// </summary>
        public Viewport(float width, float height, float minDepth, float maxDepth)
        {
            m_x = 0.0f;
            m_y = 0.0f;
            m_width = width;
            m_height = height;
            m_minDepth = minDepth;
            m_maxDepth = maxDepth;
        }

        /// <summary>
        /// Fills in the depth range 0 to 1; new Viewport(800, 600) covers 800 by 600 from the
        /// origin, with MinDepth 0 and MaxDepth 1.
        /// </summary>
        public Viewport(float width, float height)
        {
            m_x = 0.0f;
            m_y = 0.0f;
            m_width = width;
            m_height = height;
            m_minDepth = 0.0f;
            m_maxDepth = 1.0f;
        }

        public float X
        {
            get
            {
                return m_x;
            }

            set
            {
                m_x = value;
            }
        }

        public float Y
        {
            get
            {
                return m_y;
            }

            set
            {
                m_y = value;
            }
        }

        public float Width
        {
            get
            {
                return m_width;
            }

            set
            {
                m_width = value;
            }
        }

        public float Height
        {
            get
            {
                return m_height;
            }

            set
            {
                m_height = value;
            }
        }

        public float MinDepth
        {
            get
            {
                return m_minDepth;
            }

            set
            {
                m_minDepth = value;
            }
        }

        public float MaxDepth
        {
            get
            {
                return m_maxDepth;
            }

            set
            {
                m_maxDepth = value;
            }
        }
    }
}
