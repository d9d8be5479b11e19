using System;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Defines the write per-pixel operations.
    /// </summary>
    [Flags]
    public enum ColorWriteEnable : byte
    {
        /// <summary>
        /// Do not write to any element.
        /// </summary>
        None = 0,

        /// <summary>
        /// Write to all elements.
        /// </summary>
        All = Red | Green | Blue | Alpha,

        /// <summary>
        /// Write to alpha component.
        /// </summary>
        Alpha = 0x08,

        /// <summary>
        /// Write to blue component.
        /// </summary>
        Blue = 0x04,

        /// <summary>
        /// Write to green component.
        /// </summary>
        Green = 0x02,

        /// <summary>
        /// Write to red component.
        /// </summary>
        Red = 0x01,
    }
}
