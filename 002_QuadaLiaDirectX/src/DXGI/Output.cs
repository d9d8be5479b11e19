/*
 * Wraps a DXGI output. At construction it caches whether the output is attached to the desktop and
 * whether it counts as primary. GetDisplayModeList lists the modes the output supports by calling
 * the native method twice, once for the count and once for the data.
 */
using System.Runtime.InteropServices;

namespace QuadaLia.DirectX.DXGI
{
    public unsafe class Output : ComObject
    {
        private bool m_IsAttachedToDesktop;
        private bool m_IsPrimary;

        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new IDXGIOutput* Native
        {
            get
            {
                return (IDXGIOutput*) base.Native;
            }
        }

        internal Output(IDXGIOutput* native)
            : base((IUnknown*) native)
        {
            DXGI_OUTPUT_DESC description;
            // A failed GetDesc throws before any field is set, so the flags are never computed
            // from an unfilled structure.
            Exception.Check(native->GetDesc(&description), "IDXGIOutput::GetDesc");
            m_IsAttachedToDesktop = description.AttachedToDesktop != 0;
            // Primary here means attached to the desktop with the top-left corner at 0, 0; an
            // attached output at Left 1920, Top 0 is not primary.
            m_IsPrimary = description.AttachedToDesktop != 0 && description.Left == 0 && description.Top == 0;
        }

        /// <summary>
        /// The display modes of the given format that the output supports.
        /// </summary>
        public ModeDescription[] GetDisplayModeList(Format format, EnumModesFlags flags)
        {
            uint count = 0;
            // The first call passes a null array, so it only reports how many modes match the
            // format and flags.
            Exception.Check(Native->GetDisplayModeList(format, (uint) flags, &count, null), "IDXGIOutput::GetDisplayModeList");

            DXGI_MODE_DESC[] modes = new DXGI_MODE_DESC[count];
            // With no modes the second call is skipped, and both arrays are empty.
            if (count > 0)
            {
                // The array is pinned so the native call can write the modes into it; count is
                // passed again and may be updated by this call.
                fixed (DXGI_MODE_DESC* first = modes)
                    Exception.Check(Native->GetDisplayModeList(format, (uint) flags, &count, first), "IDXGIOutput::GetDisplayModeList");
            }

            ModeDescription[] result = new ModeDescription[count];
            // Each native mode becomes a ModeDescription, with its refresh numerator and
            // denominator turned into a Rational.
            for (int i = 0; i < count; i++)
                result[i] = new ModeDescription((int) modes[i].Width, (int) modes[i].Height,
                    new QuadaLia.Math.Rational((int) modes[i].RefreshNumerator, (int) modes[i].RefreshDenominator),
                    modes[i].Format, modes[i].ScanlineOrdering, modes[i].Scaling);
            return result;
        }

        public bool IsAttachedToDesktop
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_IsAttachedToDesktop;
            }
        }

        public bool IsPrimary
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return m_IsPrimary;
            }
        }
    }
}
