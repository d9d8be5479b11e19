using System;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Flags for binding texture as resource targets to a pipeline stages.
    /// </summary>
    [Flags]
    public enum BindFlags : int
    {
        /// <summary>
        /// These are bit flags that can be combined, for example ShaderResource | RenderTarget
        /// equals 40.
        /// </summary>
        UnorderedAccess = 128, // Bind the buffer or texture as an unordered-access-view.
        /// <summary>
        /// DepthStencil cannot be combined with RenderTarget on the same resource.
        /// </summary>
        DepthStencil = 64, // Bind the as a depth-stencil target for the output-merger stage.
        RenderTarget = 32, // Bind the buffer or texture as a render target for the output-merger stage.
        StreamOutput = 16, // Bind the resource to the stream-output stage.
        ShaderResource = 8, // Bind the buffer to a shader stage; or bind the texture to a shader stage
        ConstantBuffer = 4, // Bind the buffer to the constant-buffer slot in a shader stage.
        IndexBuffer = 2, // Bind the buffer to the index-buffer slot in the input-assembler stage.
        VertexBuffer = 1, // Bind the buffer to the vertex-buffer slot in the input-assembler stage.
        /// <summary>
        /// None is 0, which is also the default value for a field of this type.
        /// </summary>
        None = 0, // Nothing flags set.
    }
}
