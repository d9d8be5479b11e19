/*
 * A plain RGBA value of four floats with no clamping or validation, so values outside 0 to 1 are
 * stored exactly as given.
 */
namespace QuadaLia.DirectX.D3D11
{
    public struct Color
    {
        private float m_red;
        private float m_green;
        private float m_blue;
        private float m_alpha;

        /// <summary>
        /// Arguments are stored in the order red, green, blue, alpha; new Color(1, 0, 0, 1) sets
        /// Red and Alpha to 1 and the other two channels to 0.
        /// </summary>
        public Color(float red, float green, float blue, float alpha)
        {
            m_red = red;
            m_green = green;
            m_blue = blue;
            m_alpha = alpha;
        }

        public float Red
        {
            get
            {
                return m_red;
            }

            set
            {
                m_red = value;
            }
        }

        public float Green
        {
            get
            {
                return m_green;
            }

            set
            {
                m_green = value;
            }
        }

        public float Blue
        {
            get
            {
                return m_blue;
            }

            set
            {
                m_blue = value;
            }
        }

        public float Alpha
        {
            get
            {
                return m_alpha;
            }

            set
            {
                m_alpha = value;
            }
        }

        /// <summary>
        /// Builds a new value on each call with every channel, alpha included, at zero, which makes
        /// it equal to default(Color).
        /// </summary>
        public static Color Zero
        {
            get
            {
                return new Color(0.0f, 0.0f, 0.0f, 0.0f);
            }
        }
    }
}
