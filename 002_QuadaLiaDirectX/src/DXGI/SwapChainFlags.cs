using System;

namespace QuadaLia.DirectX.DXGI
{
    /// <summary>
    /// Options for swap-chain behavior.
    /// </summary>
    [Flags]
    public enum SwapChainFlags : int
    {
        /// <summary>
        /// The bits can be combined, so AllowModeSwitch | NonPrerotated equals 3.
        /// </summary>
        AllowModeSwitch = 2, // Set this flag to enable an application to switch modes. When switching from windowed to full screen, the display mode (or monitor resolution) will be changed to match the dimensions of the application window.
        NonPrerotated = 1, // Set this flag to indicate that the swap chain back buffers should not be automatically pre-rotated to compensate for the orientation of the monitor when the swap chain is in full screen mode. By default, back buffers are rotated, if necessary, so that they are displayed without further modification when the monitor is in its "native" orientation.
        None = 0, // No flags set.
    }
}
