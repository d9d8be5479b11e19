namespace QuadaLia.DirectX.DXGI
{
    /// <summary>
    /// Display-mode scaling.
    /// </summary>
    public enum ModeScaling : int
    {
        /// <summary>
        /// Unspecified is 0, so a field of this type that is left unset leaves the choice of
        /// scaling open.
        /// </summary>
        Stretched = 2, // Stretched image.
        Centered = 1, // Centered image.
        Unspecified = 0, // Unspecified.
    }
}
