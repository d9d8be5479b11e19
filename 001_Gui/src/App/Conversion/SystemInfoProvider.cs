/*
 * Wraps a COM system-information component, created from a ProgID, and makes every call to it on
 * one dedicated thread that runs a WPF Dispatcher. Init starts that thread, waits until it
 * publishes its dispatcher, then creates the component there synchronously. Collect queues the
 * collection asynchronously, and volatile flags report its progress to other threads. The getters
 * marshal through Dispatcher.Invoke and map null results to empty or resource text. The order
 * required is Init, Collect, wait until Collecting is false, then query; Deinit stops the
 * dispatcher and ends the thread.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Microsoft.Win32;
using Minotec.BenchmarkUtility;

namespace App.Conversion
{
    internal partial class SystemInfoProvider : ISystemInfo
    {
        /// <summary>
        /// Set by Collect on the caller's thread and cleared by CollectProcess on the dispatcher
        /// thread; volatile so each thread sees the other's write.
        /// </summary>
        private volatile bool m_collecting = false;
        #region "Delegate definitions"
        /// <summary>
        /// These delegate types let Dispatcher.Invoke and BeginInvoke call the private methods with
        /// matching signatures.
        /// </summary>
        public delegate void CollectDelegate();
        public delegate string StringQuery();
        public delegate int IntQuery();
        public delegate ulong ULongQuery();
        public delegate string StyledXmlQuery(string par);
        public delegate void ElevateDelegate(bool par);
        #endregion

        internal SystemInfoProvider()
        {
        }

        public void Init()
        {
            Init(false);
        }

        public void Init(bool tryElevate)
        {
            // Once a thread or dispatcher exists, Init returns at once. This includes after a
            // failed Init, and m_initialized keeps its value.
            if (m_dispatcherThread != null || m_dispatcher != null)
            {
                return;
            }
            // make all the calls from here using the dispatcher. otherwise they are ran in the same thread as the benchmark
            m_dispatcherThread = new Thread(DispatcherThread);
			m_dispatcherThread.Name = "MinotecSystemInfo";
            m_dispatcherThread.Start();

            // Polls every 10 ms. DispatcherThread sets m_dispatcher before this flag, so
            // m_dispatcher is non-null when the loop ends.
            while (m_dispatcherWaitingInit == false)
            {
                Thread.Sleep(10);
            }
            // Invoke is synchronous, so m_initialized is final by the time it is checked below.
            m_dispatcher.Invoke(DispatcherPriority.Normal, new ElevateDelegate(InitProcess), tryElevate);
            if (m_initialized == false)
            {
                // The dispatcher thread keeps running after this failure until Deinit is called.
                throw new SystemInfoException(Resources.InitError);
            }
        }

        public void Deinit()
        {
            if (m_dispatcher != null)
            {
                // InvokeShutdown makes Dispatcher.Run return, which lets the dispatcher thread
                // finish.
                m_dispatcher.InvokeShutdown();
                m_dispatcher = null;
            }
            if (m_dispatcherThread != null)
            {
                // Waits up to 500 ms for the thread to end, then aborts it.
                m_dispatcherThread.Join(500);
                if (m_dispatcherThread.IsAlive)
                {
                    m_dispatcherThread.Abort();
                }
                // With both fields cleared, a later Init starts a new thread.
                m_dispatcherThread = null;
            }
        }

        public void Collect()
        {
            if (m_initialized == false)
            {
                throw new SystemInfoException(Resources.NotInitialized);
            }
            if (m_collecting)
            {
                throw new SystemInfoException(Resources.AlreadyCollecting); 
            }
            // Cleared before the work is queued, so until the new collection succeeds the
            // collected-data getters throw, or return the CallCollectFirst text.
            m_collectingDone = false;
            m_collecting = true;
            // BeginInvoke returns at once; callers poll Collecting to learn when the work is done.
            m_dispatcher.BeginInvoke(DispatcherPriority.Normal, new CollectDelegate(CollectProcess));
        }
        public bool Collecting
        {
            get { return m_collecting; }
        }
        public string GetXML()
        {
            // Returns message text instead of throwing, and a null from the component maps to the
            // same text.
            if (m_initialized == false || m_collectingDone == false)
            {
                return Resources.CallCollectFirst;
            }
            string result = (string)m_dispatcher.Invoke(DispatcherPriority.Normal, new StringQuery(GetXMLProcess));
            if (result == null)
            {
                result = Resources.CallCollectFirst;
            }
            return result;
        }

        public string GetStyledXML(string style)
        {
            if (m_initialized == false || m_collectingDone == false)
            {
                return Resources.CallCollectFirst;
            }
            string result = (string)m_dispatcher.Invoke(DispatcherPriority.Normal, new StyledXmlQuery(GetStyledXMLProcess), style);
            if (result == null)
            {
                result = Resources.CallCollectFirst;
            }
            return result;
        }

        public int GetMultiGPUCount()
        {
            if (m_initialized == false)
            {
                throw new SystemInfoException(Resources.NotInitialized);
            }
            // Needs only Init, not Collect. The result is 1 when the component lacks the multi-GPU
            // interface.
            return (int)m_dispatcher.Invoke(DispatcherPriority.Normal, new IntQuery(GetMultiGPUCountProcess));
        }

        public string GetCPUName()
        {
            if (m_initialized == false)
            {
                throw new SystemInfoException(Resources.NotInitialized);
            }
            // The CPU, GPU, OS and memory getters need a finished, successful collection as well
            // as Init.
            if (m_collectingDone == false)
            {
                throw new SystemInfoException(Resources.CallCollectFirst2);
            }
            // A null result, which also happens when the query interface is missing, becomes an
            // empty string.
            string result = (string)m_dispatcher.Invoke(DispatcherPriority.Normal, new StringQuery(GetCPUNameProcess));
            if (result == null)
            {
                result = "";
            }
            return result;
        }
        public string GetGPUName()
        {
            if (m_initialized == false)
            {
                throw new SystemInfoException(Resources.NotInitialized);
            }
            if (m_collectingDone == false)
            {
                throw new SystemInfoException(Resources.CallCollectFirst2);
            }

            string result = (string)m_dispatcher.Invoke(DispatcherPriority.Normal, new StringQuery(GetGPUNameProcess));
            if (result == null)
            {
                result = "";
            }
            return result;
        }

        public string GetOperatingSystem()
        {
            if (m_initialized == false)
            {
                throw new SystemInfoException(Resources.NotInitialized);
            }
            if (m_collectingDone == false)
            {
                throw new SystemInfoException(Resources.CallCollectFirst2);
            }
            string result = (string)m_dispatcher.Invoke(DispatcherPriority.Normal, new StringQuery(GetOperatingSystemProcess));
            if (result == null)
            {
                result = "";
            }
            return result;
        }

        public ulong GetMemory()
        {
            if (m_initialized == false)
            {
                throw new SystemInfoException(Resources.NotInitialized);
            }
            if (m_collectingDone == false)
            {
                throw new SystemInfoException(Resources.CallCollectFirst2);
            }
            // Returns 0 when the query interface is missing.
            return (ulong)m_dispatcher.Invoke(DispatcherPriority.Normal, new ULongQuery(GetMemoryProcess));
        }

        public string GetXMLVersion()
        {
            if (m_initialized == false)
            {
                // The version getters need only Init, and return resource text instead of throwing
                // when it hasn't run.
                return Resources.CannotGetVersionNumbers;
            }
            string result = (string)m_dispatcher.Invoke(DispatcherPriority.Normal, new StringQuery(GetXMLVersionProcess));
            if (result == null)
            {
                result = "";
            }
            return result;
        }

        public string GetBinaryVersion()
        {
            if (m_initialized == false)
            {
                return Resources.CannotGetVersionNumbers;
            }
            string result = (string)m_dispatcher.Invoke(DispatcherPriority.Normal, new StringQuery(GetBinaryVersionProcess));
            if (result == null)
            {
                result = "";
            }
            return result;
        }

        private object m_interopObject = null;
        /// <summary>
        /// Optional interfaces obtained from m_interopObject in InitProcess; those cast with as
        /// stay null if unsupported.
        /// </summary>
        private fmsi_interop.IMinotecSystemInfo2 m_fmsi2 = null;
        private fmsi_interop.IMinotecSystemInfoVersion m_fmsi_version = null;
        private fmsi_interop.IMinotecSystemInfoMultiGPU m_fmsi_multigpu = null;
        private fmsi_interop.IMinotecSystemInfoQuery m_fmsi_query = null;

        private Thread m_dispatcherThread = null;
        /// <summary>
        /// Written on the dispatcher thread and read on callers' threads, hence volatile.
        /// </summary>
        private volatile Dispatcher m_dispatcher = null;
        private volatile bool m_dispatcherWaitingInit = false;
        private volatile bool m_initialized = false;
        private volatile bool m_collectingDone = false;

        /// <summary>
        /// The thread that owns the component: it publishes its dispatcher and runs it until
        /// Deinit shuts it down.
        /// </summary>
        private void DispatcherThread()
        {
            // CurrentDispatcher creates a dispatcher bound to this thread, and Run then blocks
            // here, processing queued calls until shutdown.
            m_dispatcher = Dispatcher.CurrentDispatcher;
            m_dispatcherWaitingInit = true;
            Dispatcher.Run();
        }

        /// <summary>
        /// Creates the component on the dispatcher thread and takes its interfaces; the version,
        /// multi-GPU and query interfaces are optional.
        /// </summary>
        private void InitProcess(bool tryElevate)
        {
            try
            {
                // With throwOnError true, an unregistered ProgID throws, and the catch below
                // handles it. The cast to IMinotecSystemInfo2 is required, so its failure also
                // counts as an init failure, while the other three interfaces may be null.
                Type type = Type.GetTypeFromProgID(Constants.SystemInfoProgId, true);
                m_interopObject = Activator.CreateInstance(type);
                m_fmsi2 = (fmsi_interop.IMinotecSystemInfo2)m_interopObject;
                m_fmsi_version = m_interopObject as fmsi_interop.IMinotecSystemInfoVersion;
                m_fmsi_multigpu = m_interopObject as fmsi_interop.IMinotecSystemInfoMultiGPU;
                m_fmsi_query = m_interopObject as fmsi_interop.IMinotecSystemInfoQuery;
                m_initialized = true;
            }
            catch (Exception)
            {
                // Any exception leaves m_initialized false, which Init turns into a
                // SystemInfoException.
                m_initialized = false;
            }
        }

        private void CollectProcess()
        {
            try
            {
                // m_collectingDone is set only when collect returns normally. The finally clears
                // Collecting even when collect throws, so the getters keep failing after
                // Collecting turns false.
                m_fmsi2.collect("");
                m_collectingDone = true;
            }
            finally
            {
                m_collecting = false;
            }
        }

        private string GetXMLProcess()
        {
            string xml;
            m_fmsi2.getXML(out xml);
            return xml;
        }

        private string GetStyledXMLProcess(string style)
        {
            string xml;
            m_fmsi2.getXMLStyled(out xml, style);
            return xml;
        }

        private int GetMultiGPUCountProcess()
        {
            // A component without the multi-GPU interface reports one GPU.
            if (m_fmsi_multigpu == null)
            {
                return 1;
            }
            uint count;
            m_fmsi_multigpu.getMultiGPUCount(out count);
            return (int)count;
        }

        private string GetCPUNameProcess()
        {
            string name = null;
            if (m_fmsi_query != null)
            {
                m_fmsi_query.getCPUName(out name);
            }
            return name;
        }

        private string GetGPUNameProcess()
        {
            string name = null;
            if (m_fmsi_query != null)
            {
                m_fmsi_query.getGPUName(out name);
            }
            return name;
        }

        private string GetOperatingSystemProcess()
        {
            string os = null;
            if (m_fmsi_query != null)
            {
                m_fmsi_query.getOS(out os);
            }
            return os;
        }

        private ulong GetMemoryProcess()
        {
            ulong memory = 0;
            if (m_fmsi_query != null)
            {
                m_fmsi_query.getMemory(out memory);
            }
            return memory;
        }

        private string GetXMLVersionProcess()
        {
            string version = null;
            if (m_fmsi_version != null)
            {
                m_fmsi_version.getXMLVersion(out version);
            }
            return version;
        }

        private string GetBinaryVersionProcess()
        {
            string version = null;
            if (m_fmsi_version != null)
            {
                m_fmsi_version.getBinVersion(out version);
            }
            return version;
        }
    }
}
