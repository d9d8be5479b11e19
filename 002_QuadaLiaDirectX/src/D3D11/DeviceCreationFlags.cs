/*
 * Power-of-two bit flags that can be combined with bitwise OR; None, being zero, sets no option.
 */
using System;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Device creation flags.
    /// </summary>
    [Flags]
    public enum DeviceCreationFlags : int
    {
        PreventThreadingOptimizations = 0x8,
        SwitchToRef = 0x4,
        SingleThreaded = 0x1,
        None = 0x0,
        Debug = 0x2,
    }
}
