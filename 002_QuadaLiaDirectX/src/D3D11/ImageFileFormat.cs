namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Image file format.
    /// </summary>
    public enum ImageFileFormat : int
    {
        /// <summary>
        /// Windows Media Player Photo format (Use for HD photo).
        /// </summary>
        Wmp = 12,

        /// <summary>
        /// GIF image file format.
        /// </summary>
        Gif = 11,

        /// <summary>
        /// TIFF image file format.
        /// </summary>
        Tiff = 10,

        /// <summary>
        /// DDS image file format.
        /// </summary>
        Dds = 4,

        /// <summary>
        /// PNG image file format.
        /// </summary>
        Png = 3,

        /// <summary>
        /// JPG image file format.
        /// </summary>
        Jpg = 1,

        /// <summary>
        /// BMP image file format.
        /// </summary>
        Bmp = 0,
    }
}
