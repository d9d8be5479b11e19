/*
 * Holds the blend settings for one render target, and Fill copies them into the native
 * D3D11_RENDER_TARGET_BLEND_DESC structure. The properties only store what they are given. Fill
 * converts each value but does not validate it. A default instance has blending off and every enum
 * field at zero.
 */
using System.Runtime.InteropServices;

namespace QuadaLia.DirectX.D3D11
{
    public struct RenderTargetBlendDescription
    {
        /// <summary>
        /// Stored here as a bool; Fill turns it into the integer 1 or 0 that the native structure
        /// holds.
        /// </summary>
        private bool m_BlendEnable;
        private Blend m_SourceBlend;
        private Blend m_DestinationBlend;
        private BlendOp m_BlendOp;
        private Blend m_SourceBlendAlpha;
        private Blend m_DestinationBlendAlpha;
        private BlendOp m_BlendOpAlpha;
        private ColorWriteEnable m_RenderTargetWriteMask;

        public bool BlendEnable
        {
            // The U1 attribute marshals the bool as a single byte.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_BlendEnable;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                m_BlendEnable = value;
            }
        }

        public Blend SourceBlend
        {
            get
            {
                return m_SourceBlend;
            }

            set
            {
                m_SourceBlend = value;
            }
        }

        public Blend DestinationBlend
        {
            get
            {
                return m_DestinationBlend;
            }

            set
            {
                m_DestinationBlend = value;
            }
        }

        public BlendOp BlendOp
        {
            get
            {
                return m_BlendOp;
            }

            set
            {
                m_BlendOp = value;
            }
        }

        public Blend SourceBlendAlpha
        {
            get
            {
                return m_SourceBlendAlpha;
            }

            set
            {
                m_SourceBlendAlpha = value;
            }
        }

        public Blend DestinationBlendAlpha
        {
            get
            {
                return m_DestinationBlendAlpha;
            }

            set
            {
                m_DestinationBlendAlpha = value;
            }
        }

        public BlendOp BlendOpAlpha
        {
            get
            {
                return m_BlendOpAlpha;
            }

            set
            {
                m_BlendOpAlpha = value;
            }
        }

        public ColorWriteEnable RenderTargetWriteMask
        {
            get
            {
                return m_RenderTargetWriteMask;
            }

            set
            {
                m_RenderTargetWriteMask = value;
            }
        }

        /// <summary>
        /// Overwrites every field of the structure the pointer addresses, so the pointer must be
        /// non-null and point at writable memory the size of that structure. Each Blend and BlendOp
        /// value is written as its underlying integer, and the enum casts do not check whether a
        /// value is defined.
        /// </summary>
        internal unsafe void Fill(D3D11_RENDER_TARGET_BLEND_DESC* native)
        {
            // For example, BlendEnable true writes 1 and false writes 0.
            native->BlendEnable = m_BlendEnable ? 1 : 0;
            native->SrcBlend = (int) m_SourceBlend;
            native->DestBlend = (int) m_DestinationBlend;
            native->BlendOp = (int) m_BlendOp;
            native->SrcBlendAlpha = (int) m_SourceBlendAlpha;
            native->DestBlendAlpha = (int) m_DestinationBlendAlpha;
            native->BlendOpAlpha = (int) m_BlendOpAlpha;
            // The cast to byte keeps only the low eight bits of the mask, so a value of 0x10F
            // would be written as 0x0F.
            native->RenderTargetWriteMask = (byte) m_RenderTargetWriteMask;
        }
    }
}
