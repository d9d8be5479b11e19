namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Device creation driver types.
    /// </summary>
    public enum DriverType : int
    {
        /// <summary>
        /// The members are not listed in numeric order, and the numeric values are the ones that
        /// are passed on.
        /// </summary>
        Warp = 5, // WARP driver, a high performance software rasterizer.
        Reference = 2,
        Hardware = 1, // Hardware driver, which implements Direct3D features in hardware.
        Unknown = 0,
        Software = 4, // Software driver type.
        Null = 3,
    }
}
