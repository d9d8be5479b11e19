using System;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Identifies unordered-access-view options for a buffer resource.
    /// </summary>
    [Flags]
    public enum BufferUnorderedAccessViewFlags : uint
    {
        /// <summary>
        /// The bit values can be combined, so Append | Raw equals 3.
        /// </summary>
        Append = 0X00000002, // Allow data to be appended to the end of the buffer.
        Raw = 0X00000001, // Allow the data in the buffer resource to be accessed as raw data.
        None = 0, // No flags set.
    }
}
