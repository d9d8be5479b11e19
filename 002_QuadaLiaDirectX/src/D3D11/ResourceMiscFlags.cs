using System;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Flags that identify other, less common, resource options.
    /// </summary>
    [Flags]
    public enum ResourceMiscFlags : int
    {
        /// <summary>
        /// These are bit flags that can be combined, for example TextureCube | GenerateMips equals
        /// 5.
        /// </summary>
        TextureCube = 0x4, // Enables a texture resource to be used as a cube texture.
        GenerateMips = 0x1, // Generate mipmaps for this resource.
        None = 0, // No miscellaneous flags set.
        Shared = 0x2, // Share resource across processes.
        GdiCompatible = 0x200, // Allows the buffer to be used with the device context that are created from an IDXGISurface1 interface.
        /// <summary>
        /// SharedKeyedMutex is a separate sharing mode from Shared, and the two bits are not the
        /// same.
        /// </summary>
        SharedKeyedMutex = 0x100, // Share resource across processes, synchronized with a keyed mutex.
        ResourceClamp = 0x80, // Enables a resource with mipmap clamping.
        /// <summary>
        /// Only the structured-buffer flag makes the StructureByteStride value meaningful when a
        /// buffer is created.
        /// </summary>
        BufferStructured = 0x40, // Enables creating a shader-resource-view for a buffer that supports structured buffer.
        BufferAllowRawViews = 0x20, // Enables creating raw views of a buffer resource.
        DrawIndirectArguments = 0x10, // Allows a resource to be used as an argument in the indirect drawing methods.
    }
}
