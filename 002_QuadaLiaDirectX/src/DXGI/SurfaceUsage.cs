namespace QuadaLia.DirectX.DXGI
{
    /// <summary>
    /// Surface or resource usage options.
    /// </summary>
    public enum SurfaceUsage : int
    {
        /// <summary>
        /// These values start at 16 and can be combined even though the enum has no Flags
        /// attribute.
        /// </summary>
        Shared = 128, // Share resource.
        ReadOnly = 256, // Read only resource.
        BackBuffer = 64, // Use the surface or resource as a back buffer.
        RenderTargetOutput = 32, // Use the surface or resource as an output render target.
        ShaderInput = 16, // Use the surface or resource as an input to a shader.
    }
}
