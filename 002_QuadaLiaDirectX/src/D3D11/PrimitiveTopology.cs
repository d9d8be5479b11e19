namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Describes primitive type and ordering of primitive data.   
    /// </summary>
    public enum PrimitiveTopology : int
    {
        /// <summary>
        /// The adjacency topologies start at 10, and the values 6 to 9 are not used.
        /// </summary>
        TriangleStripWithAdjacency = 13, // Triangle-strip (with adjacency)-topology (type).
        TriangleListWithAdjacency = 12, // Triangle-list (with adjacency)-topology (type).
        LineStripWithAdjacency = 11, // Line-strip (with adjacency)-topology (type).
        LineListWithAdjacency = 10, // Line-list (with adjacency)-topology (type).
        TriangleStrip = 5, // Triangle-strip-topology (type).
        TriangleList = 4, // Triangle-list-topology (type).
        LineStrip = 3, // Line-strip-topology (type).
        LineList = 2, // Line-list-topology (type).
        /// <summary>
        /// Undefined is 0, which is also the default value for a field of this type.
        /// </summary>
        PointList = 1, // Point-list-topology (type).
        Undefined = 0, // Indicates the primitive topology is undefined (type).
    }
}
