using System;

namespace QuadaLia.DirectX.DXGI
{
    /// <summary>
    /// Options for presenting frames to the output.
    /// </summary>
    [Flags]
    public enum PresentationFlags : int
    {
        /// <summary>
        /// Test Presentation, without presenting a frame, to determine if the full
        /// screen mode switch could be successful. If successful, the method returns
        /// DXGI_STATUS_OCCLUDED; otherwise, it returns a failure code.
        /// </summary>
        Test = 1,

        /// <summary>
        /// Discard outstanding queued presents.
        /// </summary>
        Restart = 4,

        /// <summary>
        /// Present a frame without sequencing it in the presentation queue.
        /// </summary>
        DoNotSequence = 2,

        /// <summary>
        /// None is 0, so an unset value presents normally.
        /// </summary>
        None = 0,
    }
}
