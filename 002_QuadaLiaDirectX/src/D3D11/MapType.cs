namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Tells the GPU what to do with the buffer when it is mapped.
    /// </summary>
    public enum MapType : int
    {
        /// <summary>
        /// Resource is mapped for both reading and writing.
        /// </summary>
        ReadWrite = 3,

        /// <summary>
        /// Resource is mapped for writing.
        /// </summary>
        Write = 2,

        /// <summary>
        /// Resource is mapped for reading.
        /// </summary>
        Read = 1,

        /// <summary>
        /// Resource is mapped for writing; the existing contents of the resource
        /// that are in use must not be overwritten.
        /// </summary>
        WriteNoOverwrite = 5,

        /// <summary>
        /// Resource is mapped for writing; the previous contents of the resource
        /// will be undefined.
        /// </summary>
        WriteDiscard = 4,
    }
}
