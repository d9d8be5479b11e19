using System;

namespace QuadaLia.DirectX.D3D11
{
    /// <summary>
    /// Holds a compiled shader signature.
    /// </summary>
    public class ShaderSignature
    {
        /// <summary>
        /// This class keeps a raw pointer and does not copy the bytes, so the memory must stay
        /// alive for as long as the signature is in use.
        /// </summary>
        private unsafe void* m_buffer;
        private uint m_length;

        /// <summary>
        /// Initializes a new instance of <see cref="ShaderSignature" />.
        /// </summary>
        /// <param name="buffer">
        /// Pointer to a byte array that contains compiled shader information.
        /// </param>
        /// <param name="length">
        /// Length of <paramref name="buffer" />.
        /// </param>
        internal unsafe ShaderSignature(void* buffer, uint length)
        {
            // The length is stored as given and is never checked against the real buffer size.
            m_buffer = buffer;
            m_length = length;
        }

        /// <summary>
        /// Gets the pointer to a byte array that contains compiled shader information.
        /// </summary>
        internal unsafe void* Buffer
        {
            get { return m_buffer; }
        }

        /// <summary>
        /// Gets the length of <see cref="QuadaLia.DirectX.D3D11.ShaderSignature.Buffer" />.
        /// </summary>
        internal uint Length
        {
            get { return m_length; }
        }
    }
}
