/*
 * Pairs a width and a height, each its own ISetting named "Width" or "Height" whose text is the
 * number in invariant culture. ResolutionEqualityComparer treats two resolutions as equal when
 * both numbers match, which lets GraphicsDeviceCaps use Distinct to drop display modes of the same
 * size.
 */
using System.Collections.Generic;
using System.Globalization;

namespace UiCore.Code
{
    /// <summary>
    /// A display resolution; its width and height are settings of their own.
    /// </summary>
    public class Resolution
    {
        public Resolution(int width, int height)
        {
            Width = new Dimension("Width", width);
            Height = new Dimension("Height", height);
        }

        public Dimension Width { get; private set; }
        public Dimension Height { get; private set; }

        public override string ToString()
        {
            return Width.Value + " x " + Height.Value;
        }

        public class Dimension : ISetting
        {
            private string m_name;

            public Dimension(string name, int value)
            {
                m_name = name;
                Value = value;
            }

            public int Value { get; private set; }

            public string Name()
            {
                return m_name;
            }

            public string TextValue()
            {
                return Value.ToString(NumberFormatInfo.InvariantInfo);
            }
        }
    }

    public class ResolutionEqualityComparer : IEqualityComparer<Resolution>
    {
        public bool Equals(Resolution x, Resolution y)
        {
            if (x == null || y == null)
                return x == y;
            return x.Width.Value == y.Width.Value && x.Height.Value == y.Height.Value;
        }

        public int GetHashCode(Resolution resolution)
        {
            // Width goes in the high 16 bits and height in the low: 1920 x 1080 gives
            // 1920*65536+1080 = 125830200, so sizes under 65536 never collide; a null argument
            // throws.
            return resolution.Width.Value * 65536 + resolution.Height.Value;
        }
    }
}
