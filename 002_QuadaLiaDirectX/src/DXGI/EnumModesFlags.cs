using System;

namespace QuadaLia.DirectX.DXGI
{
    /// <summary>
    /// Options for enumerating display modes.
    /// </summary>
    [Flags]
    public enum EnumModesFlags : uint
    {
        /// <summary>
        /// The bits can be combined, so Scaling | Interlaced equals 3.
        /// </summary>
        Scaling = 0x2,  // When stretching an image, apply filtering as appropriate.
        Interlaced = 0x1, // Include interlaced modes.
        None = 0x0,   // None.
    }
}
