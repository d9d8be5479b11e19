using System;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Additional mapping options.
    /// </summary>
    [Flags]
    public enum MapFlags : int
    {
        /// <summary>
        /// DoNotWait makes a map call fail instead of blocking while the GPU is still using the
        /// resource.
        /// </summary>
        None = 0, // No option.
        DoNotWait = 0x100000, // Do not wait for the resource as being used by the GPU.
    }
}
