/*
 * Declares embedded COM interfaces for a system-information component, covering version queries,
 * collection with XML output, single hardware and OS queries, and a multi-GPU count. Each
 * interface is bound to its COM type by its Guid. Calls are dispatched by the DispId on each
 * method. TypeIdentifier marks these as local type-equivalent copies of the interop types. Strings
 * come back as BSTR out parameters.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace fmsi_interop
{
    [Guid("9A0ED57E-D4F6-4EE7-9B82-35140CD4B2A4")]
    [TypeIdentifier]
    [ComImport]
    public interface IMinotecSystemInfoVersion
    {
        [DispId(1)]
        void getXMLVersion([MarshalAs(UnmanagedType.BStr)] out string versionstr);

        [DispId(2)]
        void getBinVersion([MarshalAs(UnmanagedType.BStr)] out string versionstr);
    }

    [Guid("93382A45-8441-4A42-BE09-95C7D0550B94")]
    [TypeIdentifier]
    [ComImport]
    public interface IMinotecSystemInfo2
    {
        [DispId(1)]
        void collect([MarshalAs(UnmanagedType.BStr), In] string key);

        [DispId(2)]
        void getXML([MarshalAs(UnmanagedType.BStr)] out string xml);

        [DispId(3)]
        void getXMLStyled([MarshalAs(UnmanagedType.BStr)] out string xml, [In, MarshalAs(UnmanagedType.BStr)] string style);
    }

   [TypeIdentifier]
   [Guid("5722DB8F-81CD-4B90-88F3-C21B90654226")]
   [ComImport]
   public interface IMinotecSystemInfoQuery
   {
     [DispId(1)]
     void getCPUName([MarshalAs(UnmanagedType.BStr)] out string name);

     /// <summary>
     /// DispId 2 is not used, so the dispatch numbers in this interface are 1, 3, 4 and 5.
     /// </summary>
     [DispId(3)]
     void getGPUName([MarshalAs(UnmanagedType.BStr)] out string card);

     [DispId(4)]
     void getOS([MarshalAs(UnmanagedType.BStr)] out string os);

     [DispId(5)]
     void getMemory(out ulong memory);
   }

    [Guid("529EEE5B-86C5-4DB1-A27E-BC2633BEC7D2")]
    [TypeIdentifier]
    [ComImport]
    public interface IMinotecSystemInfoMultiGPU
    {
        [DispId(1)]
        void getMultiGPUCount(out uint count);
    }
}
