namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Arithmetic blend operations.
    /// </summary>
    public enum BlendOp : int
    {
        /// <summary>
        /// Max and Min compare source and destination directly, and the blend factors are ignored.
        /// </summary>
        Maximum = 5,        // max(source,dest)
        Minimum = 4,        // min(source,dest)
        /// <summary>
        /// For example, a source of 0.2 and a destination of 0.5 give 0.3.
        /// </summary>
        ReverseSubtract = 3, // dest - source
        Subtract = 2,       // source - dest
        Add = 1,            // source + dest
    }
}
