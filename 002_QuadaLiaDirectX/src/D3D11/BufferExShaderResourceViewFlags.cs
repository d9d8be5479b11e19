using System;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Additional shader-resource-view flags. Identifies options for a raw buffer
    /// shader-resource view.
    /// </summary>
    [Flags]
    public enum BufferExShaderResourceViewFlags : uint
    {
        /// <summary>
        /// Raw views also need the buffer to be created with BufferAllowRawViews.
        /// </summary>
        Raw = 0X00000001, // Allow the data in the buffer resource to be accessed as raw data.
        None = 0, // No flags set.
    }
}
