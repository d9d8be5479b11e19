namespace QuadaLia.DirectX.DXGI
{
    /// <summary>
    /// Scan line ordering.
    /// </summary>
    public enum ModeScanlineOrder : int
    {
        /// <summary>
        /// The field order only matters for interlaced modes.
        /// </summary>
        LowerFieldFirst = 3, // Lower field drawn first.
        UpperFieldFirst = 2, // Upper field drawn first.
        Progressive = 1, // Progressive scan.
        Unspecified = 0, // Unspecified scan-line ordering.
    }
}
