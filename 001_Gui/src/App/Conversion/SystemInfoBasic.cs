/*
 * Wraps a COM object created from a ProgID and answers the system information calls through it,
 * using fixed or runtime values where the object has no answer. Init creates the object, and
 * Collect runs its scan synchronously and then sets a flag. The getters for collected data check
 * both the object and the flag before reading. Deinit drops the object, so a later Init creates a
 * new one.
 */
using System;
using Minotec.BenchmarkUtility;

namespace App.Conversion
{
    /// <summary>
    /// System information through the older compatible component (fmsicompat_interop), called
    /// directly on the caller's thread. That component reports the XML, the CPU and the graphics
    /// card; the operating system comes from the runtime and the memory is not reported.
    /// </summary>
    internal class SystemInfoBasic : ISystemInfo
    {
        private fmsicompat_interop.IMinotecSystemInfo m_fmsi = null;
        private bool m_collectingDone = false;

        public void Init()
        {
            Init(false);
        }

        public void Init(bool tryElevate)
        {
            // Init does nothing once an object exists, so calling it again keeps the data already
            // collected.
            if (m_fmsi != null)
            {
                return;
            }
            try
            {
                Type type = Type.GetTypeFromProgID(Constants.SystemInfoCompatProgId, true);
                m_fmsi = (fmsicompat_interop.IMinotecSystemInfo)Activator.CreateInstance(type);
            }
            catch (Exception)
            {
                // Every failure becomes a SystemInfoException with the resource message. That
                // includes an unregistered ProgID, which GetTypeFromProgID reports by throwing
                // because throwOnError is true.
                throw new SystemInfoException(Resources.InitError);
            }
        }

        public void Deinit()
        {
            m_fmsi = null;
            m_collectingDone = false;
        }

        public void Collect()
        {
            CheckInitialized();
            // Cleared before the scan, so if collect throws the flag stays false and the getters
            // refuse to read partial data.
            m_collectingDone = false;
            m_fmsi.collect("");
            m_collectingDone = true;
        }

        public bool Collecting
        {
            // Collect finishes on the caller's thread before it returns, so no scan is ever in
            // progress to report.
            get { return false; }
        }

        public string GetXML()
        {
            // Unlike the other getters, these two return the resource message as their text
            // instead of throwing.
            if (m_fmsi == null || !m_collectingDone)
            {
                return Resources.CallCollectFirst;
            }
            string xml;
            m_fmsi.getXML(out xml);
            return xml;
        }

        public string GetStyledXML(string style)
        {
            if (m_fmsi == null || !m_collectingDone)
            {
                return Resources.CallCollectFirst;
            }
            string xml;
            m_fmsi.getXMLStyled(out xml, style);
            return xml;
        }

        public int GetMultiGPUCount()
        {
            CheckInitialized();
            // The count is fixed at one; only initialization is checked.
            return 1;
        }

        public string GetCPUName()
        {
            CheckCollected();
            string name;
            m_fmsi.getCPUName(out name);
            return name;
        }

        public string GetGPUName()
        {
            CheckCollected();
            string card = "";
            m_fmsi.getGraphicsCard(ref card);
            return card;
        }

        public string GetOperatingSystem()
        {
            CheckCollected();
            return Environment.OSVersion.VersionString;
        }

        public ulong GetMemory()
        {
            CheckCollected();
            return 0;
        }

        public string GetXMLVersion()
        {
            return Resources.CannotGetVersionNumbers;
        }

        public string GetBinaryVersion()
        {
            return Resources.CannotGetVersionNumbers;
        }

        private void CheckInitialized()
        {
            if (m_fmsi == null)
            {
                throw new SystemInfoException(Resources.NotInitialized);
            }
        }

        private void CheckCollected()
        {
            CheckInitialized();
            if (!m_collectingDone)
            {
                throw new SystemInfoException(Resources.CallCollectFirst2);
            }
        }
    }
}
