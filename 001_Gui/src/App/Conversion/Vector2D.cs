/*
 * A mutable 2D float vector with negation, addition and subtraction operators that each return a
 * new instance, plus normalization in place.
 */
namespace App.Conversion
{
    partial class Vector2D
    {
        public Vector2D()
        {
            X = 0;
            Y = 0;
        }

        public Vector2D(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }

        public static Vector2D operator-(Vector2D v) {
            return new Vector2D(-v.X, -v.Y);
        }

        public static Vector2D operator-(Vector2D lhs, Vector2D rhs) {
            return new Vector2D(lhs.X - rhs.X, lhs.Y - rhs.Y);
        }

        public static Vector2D operator+(Vector2D lhs, Vector2D rhs) {
            return new Vector2D(lhs.X + rhs.X, lhs.Y + rhs.Y);
        }

        /// <summary>
        /// Divides both components by the current length, so (3,4) becomes (0.6,0.8); for (0,0) the
        /// length is 0 and both components become NaN.
        /// </summary>
        public void normalize()
        {
            float len = length();
            X /= len;
            Y /= len;
        }

        public float X;
        public float Y;

        public float length()
        {
            return (float) System.Math.Sqrt(X * X + Y * Y);
        }
    }
}
