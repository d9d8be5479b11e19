/*
 * A multisampling count and quality pair. None gives count 1 and quality 0, whereas
 * default(SampleDescription) has count 0, so the two compare unequal.
 */
using System.Runtime.InteropServices;

namespace QuadaLia.DirectX.DXGI
{
    public struct SampleDescription
    {
        private int m_count;
        private int m_quality;

        public SampleDescription(int count, int quality)
        {
            m_count = count;
            m_quality = quality;
        }

        public int Count
        {
            get
            {
                return m_count;
            }

            set
            {
                m_count = value;
            }
        }

        public int Quality
        {
            get
            {
                return m_quality;
            }

            set
            {
                m_quality = value;
            }
        }

        public static SampleDescription None
        {
            get
            {
                // A new value is built on every call, so changing the returned copy has no effect
                // on later reads of None.
                return new SampleDescription(1, 0);
            }
        }

        /// <summary>
        /// Two values are equal when both the count and the quality match; != is the exact
        /// negation, true when either field differs.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator ==(SampleDescription a, SampleDescription b)
        {
            return a.m_count == b.m_count && a.m_quality == b.m_quality;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool operator !=(SampleDescription a, SampleDescription b)
        {
            return a.m_count != b.m_count || a.m_quality != b.m_quality;
        }
    }
}
