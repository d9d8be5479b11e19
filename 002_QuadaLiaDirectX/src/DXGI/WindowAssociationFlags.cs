using System;

namespace QuadaLia.DirectX.DXGI
{
    /// <summary>
    /// Adapter enumeration and window monitoring options.
    /// </summary>
    [Flags]
    public enum WindowAssociationFlags : uint
    {
        /// <summary>
        /// The bits can be combined, for example NoAltEnter | NoPrintScreen equals 6.
        /// </summary>
        NoPrintScreen = 0x4,  // Prevent DXGI from capturing print-screen key presses.
        NoAltEnter = 0x2,   // Prevent DXGI from responding to an alt-enter sequence.
        /// <summary>
        /// NoWindowChanges stops all monitoring of the window's messages, so it also stops the
        /// alt-enter handling.
        /// </summary>
        NoWindowChanges = 0x1,   // Prevent DXGI from monitoring the window's message queue.
        None = 0x0,   // No options.
    }
}
