/*
 * Declares an embedded COM interface for an older system-information component, with collection,
 * XML output, and CPU name and graphics card queries.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace fmsicompat_interop
{
    [TypeIdentifier]
    [Guid("96B9667D-889A-4C0c-B2DE-ADA9312E2FCC")]
    [ComImport]
    public interface IMinotecSystemInfo
    {
        [DispId(11)]
        void getXML([MarshalAs(UnmanagedType.BStr)] out string xml);

        [DispId(14)]
        void getXMLStyled([MarshalAs(UnmanagedType.BStr)] out string xml, [In, MarshalAs(UnmanagedType.BStr)] string style);

        [DispId(2)]
        void getCPUName([MarshalAs(UnmanagedType.BStr)] out string name);

        /// <summary>
        /// Unlike the other getters, the card name is passed by reference in both directions, so
        /// the caller supplies a starting string.
        /// </summary>
        [DispId(4)]
        void getGraphicsCard([In, Out, MarshalAs(UnmanagedType.BStr)] ref string card);

        [DispId(1)]
        void collect([MarshalAs(UnmanagedType.BStr), In] string key);
    }
}
