using System;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// The two flags can be combined, so Depth | Stencil equals 3 and clears both buffers.
    /// </summary>
    [Flags]
    public enum ClearFlags : int
    {
        /// <summary>
        /// Clear the depth buffer.
        /// </summary>
        Depth = 0x01, 

        /// <summary>
        /// Clear the stencil buffer.
        /// </summary>
        Stencil = 0x02, 
    }
}
