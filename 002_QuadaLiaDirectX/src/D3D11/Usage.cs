namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Identifies expected resource use during rendering. The usage directly reflects
    /// whether a resource is accessible by the CPU and/or the GPU.
    /// </summary>
    public enum Usage : int
    {
        /// <summary>
        /// Staging resources are used for copies between the CPU and the GPU and cannot be bound to
        /// the pipeline.
        /// </summary>
        Staging = 3, // A resource that supports data transfer (copy) from the GPU to the CPU.
        Immutable = 1, // A resource that can only be read by the GPU. It cannot be written to by the GPU, and cannot be read or written to by the CPU.
        /// <summary>
        /// Dynamic resources allow CPU writes through Map, usually with WriteDiscard.
        /// </summary>
        Dynamic = 2, // A resource that is accessible by both the GPU (read only) and the CPU (write only). A dynamic resource is a good choice for a resource that will be updated by the CPU at least once per frame.
        /// <summary>
        /// Default is 0, so a description where this field is left unset is created with GPU-only
        /// access.
        /// </summary>
        Default = 0, // A resource that requires read and write access by the GPU. This is likely to be the most common usage choice.
    }
}
