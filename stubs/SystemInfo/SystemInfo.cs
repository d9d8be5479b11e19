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
    /// What collect read, shared by both components.
    /// </summary>
    internal class Machine
    {
        internal string Cpu = "";
        internal string[] Gpus = new string[0];
        internal string OperatingSystem = "";
        internal ulong Memory = 0;

        internal static string Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        internal void Collect()
        {
            Cpu = Read("Win32_Processor", "Name").FirstOrDefault() ?? "";
            Gpus = Read("Win32_VideoController", "Name").ToArray();
            OperatingSystem = Read("Win32_OperatingSystem", "Caption").FirstOrDefault() ?? "";
            Memory = Convert.ToUInt64(Read("Win32_ComputerSystem", "TotalPhysicalMemory").FirstOrDefault() ?? "0");
        }

        internal string GpuNames
        {
            get { return string.Join(", ", Gpus); }
        }

        internal string Xml()
        {
            return new XDocument(new XElement("SystemInfo",
                new XElement("Cpu", Cpu),
                Gpus.Select(gpu => new XElement("Gpu", gpu)),
                new XElement("OperatingSystem", OperatingSystem),
                new XElement("Memory", Memory))).ToString();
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
    public class SystemInfoComponent : fmsi_interop.IMinotecSystemInfo2, fmsi_interop.IMinotecSystemInfoVersion,
        fmsi_interop.IMinotecSystemInfoQuery, fmsi_interop.IMinotecSystemInfoMultiGPU
    {
        private Machine m_machine = new Machine();

        public void collect(string key)
        {
            m_machine.Collect();
        }

        public void getXML(out string xml)
        {
            xml = m_machine.Xml();
        }

        /// <summary>
        /// The style is not applied: the document is the one getXML returns.
        /// </summary>
        public void getXMLStyled(out string xml, string style)
        {
            xml = m_machine.Xml();
        }

        public void getXMLVersion(out string versionstr)
        {
            versionstr = Machine.Version;
        }

        public void getBinVersion(out string versionstr)
        {
            versionstr = Machine.Version;
        }

        public void getCPUName(out string name)
        {
            name = m_machine.Cpu;
        }

        public void getGPUName(out string card)
        {
            card = m_machine.GpuNames;
        }

        public void getOS(out string os)
        {
            os = m_machine.OperatingSystem;
        }

        public void getMemory(out ulong memory)
        {
            memory = m_machine.Memory;
        }

        public void getMultiGPUCount(out uint count)
        {
            count = (uint)m_machine.Gpus.Length;
        }
    }

    [ComVisible(true)]
    [Guid("2BC0287C-14E0-4E14-A74B-56C8A68505AE")]
    [ProgId("Minotec.SystemInfoCompat")]
    [ClassInterface(ClassInterfaceType.None)]
    public class SystemInfoCompatComponent : fmsicompat_interop.IMinotecSystemInfo
    {
        private Machine m_machine = new Machine();

        public void collect(string key)
        {
            m_machine.Collect();
        }

        public void getXML(out string xml)
        {
            xml = m_machine.Xml();
        }

        public void getXMLStyled(out string xml, string style)
        {
            xml = m_machine.Xml();
        }

        public void getCPUName(out string name)
        {
            name = m_machine.Cpu;
        }

        public void getGraphicsCard(ref string card)
        {
            card = m_machine.GpuNames;
        }
    }
}
