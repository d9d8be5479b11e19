namespace QuadaLia.Math
{
    /// <summary>
    /// A fraction of two integers, such as a display refresh rate of 60000/1001.
    /// </summary>
    public struct Rational
    {
        private int m_numerator;
        private int m_denominator;

        public Rational(int numerator, int denominator)
        {
            m_numerator = numerator;
            m_denominator = denominator;
        }

        public int Numerator
        {
            get
            {
                return m_numerator;
            }
        }

        public int Denominator
        {
            get
            {
                return m_denominator;
            }
        }
    }
}
