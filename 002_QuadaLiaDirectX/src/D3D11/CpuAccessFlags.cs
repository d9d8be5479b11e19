using System;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Specifies how the CPU should access a resource during resource creation.
    /// </summary>
    [Flags]
    public enum CpuAccessFlags : int
    {
        /// <summary>
        /// The two values can be combined into 0x30000 to allow both reading and writing.
        /// </summary>
        Read = 0x20000, // The resource is to be mapped for reading using ID3D11DeviceContext::Map.
        Write = 0x10000, // The resource is to be mapped for writing using ID3D11DeviceContext::Map.
        None = 0, // No access.
    }
}
