namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Texture addressing modes for coordinates outside the "normal" range (typically
    /// <c>[0.0f, 1.0f]</c>).
    /// </summary>
    public enum TextureAddressMode : int
    {
        /// <summary>
        /// For example, a coordinate of -0.3 becomes 0.3, and a coordinate of 1.4 is clamped to
        /// 1.0.
        /// </summary>
        MirrorOnce = 5, // Takes the absolute value of the texture coordinate (thus, mirroring around 0), and then clamps the texture coordinate.
        Border = 4, // Colors outside <c>[0.0f, 1.0f]</c> are set to the border color specified in the e.g. <see cref="QuadaLia.DirectX.D3D11.SamplerState" />.
        Clamp = 3, // Clamp the texture coordinate at the <c>[0.0f, 1.0f]</c> range.
        /// <summary>
        /// For example, a coordinate of 1.25 samples at 0.75, and a coordinate of 2.25 samples at
        /// 0.25.
        /// </summary>
        Mirror = 2, // Flip the texture coordinate about 0.5 - ie, the coordinate is mirrored for every integer change.
        Wrap = 1, // Tile the texture coordinate at every integer junction.
    }
}
