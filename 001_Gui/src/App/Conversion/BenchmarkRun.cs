using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Threading;
using Minotec.BenchmarkUtility;
using System.Runtime.CompilerServices;

namespace App.Conversion
{
    partial class BenchmarkRun : IBenchmarkRun
    {
        /// <summary>
        /// 0xEA60 is 60000 ms, one minute.
        /// </summary>
        private const int TimeoutMilliseconds = 0xEA60;

        private XElement m_ResultXml = null;          
        private XElement m_BenchmarkXml = null;
        
        /// <summary>
        /// Volatile because the caller's thread and the thread-pool worker both read and write
        /// these flags.
        /// </summary>
        private volatile bool m_CancelRequested = false;
        private volatile bool m_Running = false;

        private XElement m_CurrentNode = null;

        public event BenchmarkRunEventHandler OnBenchmarkRunEvent;

        private List<BenchmarkSet> m_Sets = new List<BenchmarkSet>();
        private int m_RepeatCount = 1;
        private BenchmarkRunEventArgs m_EventArgs = new BenchmarkRunEventArgs();

        internal BenchmarkRun()
        {
        }

        public void SetBenchmarkXml(XElement resultXml)
        {
            m_BenchmarkXml = resultXml;
            // Both fields refer to the caller's element, so GetBenchmarkXml returns that same
            // instance and not a copy.
            m_ResultXml = m_BenchmarkXml;
        }

        public XElement GetBenchmarkXml()
        {
            if (m_ResultXml == null) return null;
            return m_ResultXml;
        }

        public bool Running
        {
            get
            {
                return m_Running;
            }
        }

        public void Run()
        {
            // If preparation fails nothing is queued, and neither the cancel flag nor Running is
            // touched.
            if (PrepareRun() == false) return;
            m_CancelRequested = false;
            m_Running = true;
            // Run returns at once. The work runs on a thread-pool thread, with Running already
            // true before it is queued.
            ThreadPool.QueueUserWorkItem
            (
                new WaitCallback(RunThread)
            );
        }

        public static Dictionary<StatusCode, string> StatusCodeNames = new Dictionary<StatusCode, string>()
        {
            { StatusCode.OK,              StringTable.Ї()},
            { StatusCode.SingleInitFail,  StringTable.в()},
            { StatusCode.InitFail,        StringTable.г()},
            { StatusCode.WorkFail,        StringTable.д()},
            { StatusCode.Cancel,          StringTable.е()},
        };

        /// <summary>
        /// Only the first call raises the Cancel event. Later calls do nothing until Run clears the
        /// flag, and the event fires on the caller's thread.
        /// </summary>
        public void Cancel()
        {
            if (m_CancelRequested == false)
            {
                m_CancelRequested = true;

                // A fresh args object is used here, not the shared m_EventArgs.
                BenchmarkRunEventArgs eventArgs = new BenchmarkRunEventArgs();
                eventArgs.m_Type = BenchmarkRunEventArgs.Type.Cancel;
                if (OnBenchmarkRunEvent != null)
                {
                    OnBenchmarkRunEvent(this, eventArgs);
                }
            }
        }

        private class BenchmarkSet
        {
            public XElement m_Node = null;
            public string m_Name;
            public XElement m_XName = null;
            public XElement m_Settings = null;
            public bool m_Enabled = false;
            public int m_PreWorkSleep = 0;
            public string m_PreWorkCommandBinary;
            public string m_PreWorkCommandArguments;
            public int m_PreWorkCommandTimeout = 0;
            public string m_PostWorkCommandBinary;
            public string m_PostWorkCommandArguments;
            public int m_PostWorkCommandTimeout = 0;
            public string m_CommandDir;
            public List<WorkloadEntry> m_AllWorkloads = new List<WorkloadEntry>();
            public List<WorkloadEntry> m_CurrentWorkloads = new List<WorkloadEntry>();

            public Nullable<System.DateTime> m_TimeInitBegin = null;
            public Nullable<System.DateTime> m_TimeInitEnd = null;
            public Nullable<System.DateTime> m_TimeWorkBegin = null;
            public Nullable<System.DateTime> m_TimeWorkEnd = null;
            public Nullable<System.DateTime> m_TimeDeinitBegin = null;
            public Nullable<System.DateTime> m_TimeDeinitEnd = null;

            public StatusCode m_Status = StatusCode.OK;

            /// <summary>
            /// Clears the current workload list but keeps m_AllWorkloads, resetting each workload's
            /// own timing and status.
            /// </summary>
            public void ResetRuntimeData()
            {
                m_TimeInitBegin = null;
                m_TimeInitEnd = null;
                m_TimeWorkBegin = null;
                m_TimeWorkEnd = null;
                m_TimeDeinitBegin = null;
                m_TimeDeinitEnd = null;
                m_Status = StatusCode.OK;
                m_CurrentWorkloads.Clear();
                foreach (WorkloadEntry workload in m_AllWorkloads)
                {
                    workload.ResetRuntimeData();
                }
            }

            /// <summary>
            /// The first non-OK status sticks: InitFail followed by WorkFail stays InitFail until
            /// ResetRuntimeData.
            /// </summary>
            public void SetStatus(StatusCode statusCode)
            {
                // Only keep the first error.
                if (m_Status == StatusCode.OK)
                {
                    m_Status = statusCode;
                }
            }

            public bool StatusOK()
            {
                return m_Status == StatusCode.OK;
            }
        }

        private class WorkloadEntry
        {
            public XElement m_Node = null;
            public string m_Name;
            public XElement m_XName = null;
            public XElement m_Settings = null;
            public IWorkload m_Workload = null;
            public bool m_Enabled = false;
            public bool m_StayAlive = false;
            public string m_StayAliveTag;
            public bool m_AllowFail = false;
            public double m_DefaultFailResult = 0.0;

            public Nullable<System.DateTime> m_TimeSingleInitBegin = null;
            public Nullable<System.DateTime> m_TimeSingleInitEnd = null;
            public Nullable<System.DateTime> m_TimeInitBegin = null;
            public Nullable<System.DateTime> m_TimeInitEnd = null;
            public Nullable<System.DateTime> m_TimeWorkBegin = null;
            public Nullable<System.DateTime> m_TimeWorkExtra = null;
            public Nullable<System.DateTime> m_TimeWorkEnd = null;
            public Nullable<System.DateTime> m_TimeDeinitBegin = null;
            public Nullable<System.DateTime> m_TimeDeinitEnd = null;

            public StatusCode m_Status = StatusCode.OK;

            public void ResetRuntimeData()
            {
                m_TimeSingleInitBegin = null;
                m_TimeSingleInitEnd = null;
                m_TimeInitBegin = null;
                m_TimeInitEnd = null;
                m_TimeWorkBegin = null;
                m_TimeWorkExtra = null;
                m_TimeWorkEnd = null;
                m_TimeDeinitBegin = null;
                m_TimeDeinitEnd = null;
                m_Status = StatusCode.OK;
            }

            /// <summary>
            /// Same first-error rule as the set status; only ResetRuntimeData returns it to OK.
            /// </summary>
            public void SetStatus(StatusCode statusCode)
            {
                // Only keep the first error.
                if (m_Status == StatusCode.OK)
                {
                    m_Status = statusCode;
                }
            }
        }
    }
}
