/*
 * Describes a display mode: its size, a refresh rate kept as a Rational, a pixel format, a
 * scanline order and a scaling mode. Output.GetDisplayModeList builds one from each native mode it
 * receives, turning the native numerator and denominator into the Rational. The properties only
 * store values and validate nothing. A default instance has a width and height of 0.
 */
using QuadaLia.Math;

namespace QuadaLia.DirectX.DXGI
{
    public struct ModeDescription
    {
        private int m_width;
        private int m_height;
        /// <summary>
        /// Kept as a fraction rather than a float, so a rate such as 60000 over 1001 stays exact.
        /// </summary>
        private Rational m_refreshRate;
        private Format m_format;
        private ModeScanlineOrder m_scanlineOrdering;
        private ModeScaling m_scaling;

        public ModeDescription(int width, int height, Rational refreshRate, Format format,
            ModeScanlineOrder scanlineOrdering, ModeScaling scaling)
        {
            m_width = width;
            m_height = height;
            m_refreshRate = refreshRate;
            m_format = format;
            m_scanlineOrdering = scanlineOrdering;
            m_scaling = scaling;
        }

        /// <summary>
        /// Sets scanline ordering and scaling to Unspecified, so new ModeDescription(1920, 1080,
        /// rate, format) gives the same value as passing Unspecified for both to the longer
        /// constructor.
        /// </summary>
        public ModeDescription(int width, int height, Rational refreshRate, Format format)
        {
            m_width = width;
            m_height = height;
            m_refreshRate = refreshRate;
            m_format = format;
            m_scanlineOrdering = ModeScanlineOrder.Unspecified;
            m_scaling = ModeScaling.Unspecified;
        }

        public int Width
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

        public int Height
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

        public Rational RefreshRate
        {
            get
            {
                return m_refreshRate;
            }

            set
            {
                m_refreshRate = value;
            }
        }

        public Format Format
        {
            get
            {
                return m_format;
            }

            set
            {
                m_format = value;
            }
        }

        public ModeScanlineOrder ScanlineOrdering
        {
            get
            {
                return m_scanlineOrdering;
            }

            set
            {
                m_scanlineOrdering = value;
            }
        }

        public ModeScaling Scaling
        {
            get
            {
                return m_scaling;
            }

            set
            {
                m_scaling = value;
            }
        }
    }
}
