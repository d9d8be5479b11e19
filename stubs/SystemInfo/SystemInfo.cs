// Stand-in for the native system information component that the program creates by ProgID
// (Constants.SystemInfoProgId and Constants.SystemInfoCompatProgId). A COM-visible class library:
// collect reads this machine's processor, graphics adapters, operating system and physical memory
// through WMI, and the getters return what it read. Register it on Windows with
// `regasm /codebase SystemInfo.dll`.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace SystemInfo
{
    /// <summary>
    /// What collect read, and the members both components offer: each component names its own
    /// interfaces, and these public members implement the ones they share.
    /// </summary>
    [ComVisible(false)]
    public abstract class Machine
    {
        protected string m_cpu = "";
        protected string[] m_gpus = new string[0];
        protected string m_operatingSystem = "";
        protected ulong m_memory = 0;

        protected static string Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        protected string GpuNames
        {
            get { return string.Join(", ", m_gpus); }
        }

        public void collect(string key)
        {
            m_cpu = Read("Win32_Processor", "Name").FirstOrDefault() ?? "";
            m_gpus = Read("Win32_VideoController", "Name").ToArray();
            m_operatingSystem = Read("Win32_OperatingSystem", "Caption").FirstOrDefault() ?? "";
            m_memory = Convert.ToUInt64(Read("Win32_ComputerSystem", "TotalPhysicalMemory").FirstOrDefault() ?? "0");
        }

        public void getXML(out string xml)
        {
            xml = new XDocument(new XElement("SystemInfo",
                new XElement("Cpu", m_cpu),
                m_gpus.Select(gpu => new XElement("Gpu", gpu)),
                new XElement("OperatingSystem", m_operatingSystem),
                new XElement("Memory", m_memory))).ToString();
        }

        /// <summary>
        /// The style is not applied: the document is the one getXML returns.
        /// </summary>
        public void getXMLStyled(out string xml, string style)
        {
            getXML(out xml);
        }

        public void getCPUName(out string name)
        {
            name = m_cpu;
        }

        private static IEnumerable<string> Read(string wmiClass, string property)
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
            {
                return searcher.Get().Cast<ManagementBaseObject>()
                    .Select(item => Convert.ToString(item[property]).Trim()).ToList();
            }
        }
    }

    [ComVisible(true)]
    [Guid("650ED7E6-C210-4476-A628-33AD4B58282F")]
    [ProgId("Minotec.SystemInfo")]
    [ClassInterface(ClassInterfaceType.None)]
    public class SystemInfoComponent : Machine, fmsi_interop.IMinotecSystemInfo2, fmsi_interop.IMinotecSystemInfoVersion,
        fmsi_interop.IMinotecSystemInfoQuery, fmsi_interop.IMinotecSystemInfoMultiGPU
    {
        public void getXMLVersion(out string versionstr)
        {
            versionstr = Version;
        }

        public void getBinVersion(out string versionstr)
        {
            versionstr = Version;
        }

        public void getGPUName(out string card)
        {
            card = GpuNames;
        }

        public void getOS(out string os)
        {
            os = m_operatingSystem;
        }

        public void getMemory(out ulong memory)
        {
            memory = m_memory;
        }

        public void getMultiGPUCount(out uint count)
        {
            count = (uint)m_gpus.Length;
        }
    }

    [ComVisible(true)]
    [Guid("2BC0287C-14E0-4E14-A74B-56C8A68505AE")]
    [ProgId("Minotec.SystemInfoCompat")]
    [ClassInterface(ClassInterfaceType.None)]
    public class SystemInfoCompatComponent : Machine, fmsicompat_interop.IMinotecSystemInfo
    {
        public void getGraphicsCard(ref string card)
        {
            card = GpuNames;
        }
    }
}
