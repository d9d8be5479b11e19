using System;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Identifies depth-stencil-view options.
    /// </summary>
    [Flags]
    public enum DepthStencilViewFlags : int
    {
        /// <summary>
        /// Indicates that stencil data inc depth-stencil behaves as read only.
        /// </summary>
        ReadOnlyStencil = 0x00000002,

        /// <summary>
        /// Indicates that depth values inc depth-stencil behaves as read only.
        /// </summary>
        ReadOnlyDepth = 0x00000001,

        /// <summary>
        /// No flags set.
        /// </summary>
        None = 0,
    }
}
