namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Filtering options during texture sampling.
    /// </summary>
    public enum Filter : int
    {
        /// <summary>
        /// Use anisotropic interpolation for magnification, minification, and mip-level sampling.
        /// </summary>
        ComparisonAnisotropic = 0xd5,

        /// <summary>
        /// Use linear interpolation for magnification, minification, and mip-level sampling.
        /// </summary>
        ComparisonMinMagMipLinear = 0x95,

        /// <summary>
        /// Use linear interpolation for magnification and minification; use point sampling
        /// for mip-level sampling.
        /// </summary>
        ComparisonMinMagLinearMipPoint = 0x94,

        /// <summary>
        /// Use linear interpolation for minification; use point sampling for magnification;
        /// and use linear interpolation for mip-level sampling.
        /// </summary>
        ComparisonMinLinearMagPointMipLinear = 0x91,

        /// <summary>
        /// Use linear interpolation for minification; use point sampling for mip-level sampling;
        /// and point sampling for magnification.
        /// </summary>
        ComparisonMinLinearMagMipPoint = 0x90,

        /// <summary>
        /// Use linear interpolation for magnification; use point sampling for minification and
        /// use linear interpolation for mip-level sampling.
        /// </summary>
        ComparisonMinPointMagMipLinear = 0x85,

        /// <summary>
        /// Use linear interpolation for magnification; use point sampling for mip-level sampling;
        /// and point sampling for minification
        /// </summary>
        ComparisonMinPointMagLinearMipPoint = 0x84,

        /// <summary>
        /// Use linear interpolation for mip-level sampling; use point sampling for minification and
        /// magnification.
        /// </summary>
        ComparisonMinMagPointMipLinear = 0x81,

        /// <summary>
        /// Use point sampling for minification, magnification, and mip-level sampling.
        /// </summary>
        ComparisonMinMagMipPoint = 0x80,

        /// <summary>
        /// Use anisotropic interpolation for minification, magnification, and mip-level sampling.
        /// </summary>
        Anisotropic = 0x55,

        /// <summary>
        /// Use linear interpolation for magnification, minification, and mip-level sampling.
        /// </summary>
        MinMagMipLinear = 0x15,

        /// <summary>
        /// Use linear interpolation for magnification and minification; use point sampling
        /// for mip-level sampling.
        /// </summary>
        MinMagLinearMipPoint = 0x14,

        /// <summary>
        /// Use linear interpolation for minification; use point sampling for magnification;
        /// and use linear interpolation for mip-level sampling.
        /// </summary>
        MinLinearMagPointMipLinear = 0x11,

        /// <summary>
        /// Use linear interpolation for minification; use point sampling for mip-level sampling;
        /// and point sampling for magnification.
        /// </summary>
        MinLinearMagMipPoint = 0x10,

        /// <summary>
        /// Use linear interpolation for magnification; use point sampling for minification and
        /// use linear interpolation for mip-level sampling.
        /// </summary>
        MinPointMagMipLinear = 0x05,

        /// <summary>
        /// Use linear interpolation for magnification; use point sampling for mip-level sampling;
        /// and point sampling for minification
        /// </summary>
        MinPointMagLinearMipPoint = 0x04,

        /// <summary>
        /// Use linear interpolation for mip-level sampling; use point sampling for minification and
        /// magnification.
        /// </summary>
        MinMagPointMipLinear = 0x01,

        /// <summary>
        /// Use point sampling for minification, magnification, and mip-level sampling.
        /// </summary>
        MinMagMipPoint = 0x00,
    }
}
