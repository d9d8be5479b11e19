namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Identifies the input data class for a single input slot.
    /// </summary>
    public enum InputClassification : int
    {
        /// <summary>
        /// Input data is per-instance data.
        /// </summary>
        PerInstanceData = 1,

        /// <summary>
        /// Input data is per-vertex data.
        /// </summary>
        PerVertexData = 0,
    }
}
