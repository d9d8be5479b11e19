using System;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Comparison options.
    /// </summary>
    public enum ComparisonFunction : int
    {
        /// <summary>
        /// Always pass the test.
        /// </summary>
        Always = 8,

        /// <summary>
        /// Pass the test if source is greater than or equal to the destination.
        /// </summary>
        GreaterEqual = 7,

        /// <summary>
        /// Pass the test if source data is not equal to the destination data.
        /// </summary>
        NotEqual = 6,

        /// <summary>
        /// Pass the test if source is greater than the destination.
        /// </summary>
        Greater = 5,

        /// <summary>
        /// Pass the test if source is less than or equal to the destination.
        /// </summary>
        LessEqual = 4,

        /// <summary>
        /// Pass the test if source equals the destination.
        /// </summary>
        Equal = 3,

        /// <summary>
        /// Pass the test if source is less than the destination.
        /// </summary>
        Less = 2,

        /// <summary>
        /// Always fail the test.
        /// </summary>
        Never = 1,
    }
}
