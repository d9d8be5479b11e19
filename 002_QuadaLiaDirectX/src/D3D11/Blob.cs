/*
 * Wraps an ID3D10Blob pointer and takes over the caller's reference to it; disposing the object
 * through ComObject releases that reference once.
 */
namespace QuadaLia.DirectX.D3D11
{
    public unsafe class Blob : ComObject
    {
        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new ID3D10Blob* Native
        {
            get
            {
                return (ID3D10Blob*) base.Native;
            }
        }

        internal Blob(ID3D10Blob* native)
        {
            // Stays false unless Initialize returns, so any failure inside the try disposes the
            // object instead of leaving it half built.
            bool success = false;

            try
            {
                Initialize((IUnknown*) native);
                success = true;
            }
            finally
            {
                if (!success)
                    Dispose(true);
            }
        }
    }
}
