namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Specifies blend factors, which modulate values for the pixel shader and
    /// render target.
    /// </summary>
    public enum Blend : int
    {
        /// <summary>
        /// The Source1 factors take their input from a second pixel shader output, which is
        /// dual-source blending.
        /// </summary>
        InverseSource1Alpha = 19,   // 1 - src1.a
        Source1Alpha = 18,          // (src1.a, src1.a, src1.a, src1.a) - Source 1 (second source) alpha.
        InverseSource1Color = 17,   // 1 - src1.rgb
        Source1Color = 16,          // (src1.r, src1.g, src1.b, src1.a) - Source 1 (second source) color.
        InverseBlendFactor = 15,    // 1 - blend_factor
        /// <summary>
        /// For example, src.a of 0.7 and dst.a of 0.6 give f = min(0.7, 0.4) = 0.4.
        /// </summary>
        SourceAlphaSaturated = 11,  // (f, f, f, 1) where: f = min(src.a, 1 - dst.a)
        InverseDestinationColor = 10, //  (1 - dst.r, 1 - dst.g, 1 - dst.b, 1 - dst.a)
        DestinationColor = 9,       // (dst.r, dst.g, dst.b, dst.a)
        InverseDestinationAlpha = 8, // 1 - dst.a
        DestinationAlpha = 7,       // dst.a, dst.a, dst.a, dst.a
        InverseSourceAlpha = 6,     // 1 - src.a
        SourceAlpha = 5,            // (src.a, src.a, src.a, src.a)
        InverseSourceColor = 4,     // (1 - src.r, 1 - src.g, 1 - src.b, 1 - src.a)
        SourceColor = 3,            // (src.r, src.g, src.b, src.a)
        One = 2,                    // (1, 1, 1, 1)
        Zero = 1,                   // (0, 0, 0, 0)
        /// <summary>
        /// The values 12 and 13 are not defined here, and the enum is not listed in numeric order.
        /// </summary>
        BlendFactor = 14,           // (blend_r, blend_g, blend_b, blend_a) where blend_factor was provided in the call to ID3D11DeviceContext::OMSetBlendState.
    }
}
