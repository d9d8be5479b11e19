namespace QuadaLia.DirectX.DXGI
{
    /// <summary>
    /// Back buffer discard behavior.
    /// </summary>
    public enum SwapEffect : int
    {
        /// <summary>
        /// Discard is 0, so a field of this type that is left unset discards the back buffer
        /// contents.
        /// </summary>
        Discard = 0, // Discard the back buffer contents after QuadaLia.DirectX.DXGI.SwapChain.Present has been called. QuadaLia.DirectX.DXGI.SwapChain.Present's behavior will always discard the current back buffer.
        /// <summary>
        /// Sequential keeps the back buffer contents, which lets a frame build on the previous
        /// frame.
        /// </summary>
        Sequential = 1, // Keep the back buffer contents after QuadaLia.DirectX.DXGI.SwapChain.Present has been called. QuadaLia.DirectX.DXGI.SwapChain.Present's behavior will copy the current back buffer to the front buffer, leaving the current back buffer contents intact.
    }
}
