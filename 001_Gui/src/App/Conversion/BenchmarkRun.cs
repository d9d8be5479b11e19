/*
 * Drives a benchmark described by an XML document. PrepareRun reads its sets and their workloads
 * into BenchmarkSet and WorkloadEntry objects. Run then queues RunThread on the thread pool, which
 * passes each enabled set through RunSet once per repeat. RunSet takes every workload through
 * pre-command, single-init, init, work, results, deinit and post-command, and Step waits on each
 * engine call and records any failure. Status, times and results are written back into the same
 * XML nodes that were read, so GetBenchmarkXml returns the filled document afterwards. Progress
 * reaches callers only through OnBenchmarkRunEvent, and Cancel sets a flag that the worker polls.
 */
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
        /// 60000 ms, one minute.
        /// </summary>
        private const int TimeoutMilliseconds = 60000;

        /// <summary>
        /// Holds the same element as m_BenchmarkXml once SetBenchmarkXml has run. RunSet writes
        /// into the nodes of that element, so GetBenchmarkXml returns it with the results after a
        /// run.
        /// </summary>
        private XElement m_ResultXml = null;          
        /// <summary>
        /// Source read by PrepareRun; without an XmlNames.Tests child, Run does nothing.
        /// </summary>
        private XElement m_BenchmarkXml = null;
        
        /// <summary>
        /// Written by Cancel on the caller's thread and polled by the worker in RunThread and Step,
        /// hence volatile; only Run clears it again.
        /// </summary>
        private volatile bool m_CancelRequested = false;
        /// <summary>
        /// True from just before the work item is queued until RunThread's finally block clears it;
        /// PrepareRun refuses to start while it is set.
        /// </summary>
        private volatile bool m_Running = false;

        private XElement m_CurrentNode = null;

        /// <summary>
        /// Raised on the pool thread for every phase except the Cancel event, which is raised on
        /// the thread that calls Cancel.
        /// </summary>
        public event BenchmarkRunEventHandler OnBenchmarkRunEvent;

        /// <summary>
        /// Rebuilt by each PrepareRun; a set's position in this list is the setIndex passed with
        /// its events and the total sent as m_TotalSets.
        /// </summary>
        private List<BenchmarkSet> m_Sets = new List<BenchmarkSet>();
        /// <summary>
        /// Number of passes over all sets, read from the benchmark-level settings with a default of
        /// 1.
        /// </summary>
        private int m_RepeatCount = 1;
        /// <summary>
        /// A single instance reused by Raise for every event, so a handler sees its fields change
        /// with the next event and must copy any value it keeps. Step also reads the current repeat
        /// back from it.
        /// </summary>
        private BenchmarkRunEventArgs m_EventArgs = new BenchmarkRunEventArgs();

        /// <summary>
        /// Internal, so outside code gets an instance through
        /// BenchmarkUtilityFactory.CreateBenchmarkRun.
        /// </summary>
        internal BenchmarkRun()
        {
        }

        /// <summary>
        /// Points the source and the result at one element, so a run changes that element in place.
        /// </summary>
        public void SetBenchmarkXml(XElement resultXml)
        {
            m_BenchmarkXml = resultXml;
            m_ResultXml = m_BenchmarkXml;
        }

        public XElement GetBenchmarkXml()
        {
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
            // Returns without any event when PrepareRun finds nothing to run or a run is already
            // going.
            if (PrepareRun() == false) return;
            // Cleared before the work item is queued, so a Cancel left over from an earlier run
            // does not stop this one.
            m_CancelRequested = false;
            m_Running = true;
            // RunThread runs on a pool thread, so Run returns at once.
            ThreadPool.QueueUserWorkItem
            (
                new WaitCallback(RunThread)
            );
        }

        /// <summary>
        /// Text written into set and result nodes for a status. It has a key for every status this
        /// class assigns: OK, plus Cancel and the three failure codes that Step records. The
        /// lookups in RunSet and WriteResults therefore find an entry.
        /// </summary>
        public static Dictionary<StatusCode, string> StatusCodeNames = new Dictionary<StatusCode, string>()
        {
            { StatusCode.OK,              StringTable.Ї()},
            { StatusCode.SingleInitFail,  StringTable.в()},
            { StatusCode.InitFail,        StringTable.г()},
            { StatusCode.WorkFail,        StringTable.д()},
            { StatusCode.Cancel,          StringTable.е()},
        };

        /// <summary>
        /// Only the first call after Run acts. It sets the flag and raises a Cancel event on the
        /// calling thread. A fresh args object is used so the call does not overwrite m_EventArgs
        /// while the worker may be filling it. The worker then tells the busy engine to cancel,
        /// finishes the current set's remaining phases and stops before the next set.
        /// </summary>
        public void Cancel()
        {
            if (m_CancelRequested == false)
            {
                m_CancelRequested = true;

                BenchmarkRunEventArgs eventArgs = new BenchmarkRunEventArgs();
                eventArgs.m_Type = BenchmarkRunEventArgs.Type.Cancel;
                if (OnBenchmarkRunEvent != null)
                {
                    OnBenchmarkRunEvent(this, eventArgs);
                }
            }
        }

        /// <summary>
        /// Per-set state: the configuration read by PrepareRun plus times and status that
        /// ResetRuntimeData clears before every pass. m_AllWorkloads holds every workload of the
        /// set; m_CurrentWorkloads holds only the enabled ones for the pass in progress.
        /// </summary>
        private class BenchmarkSet
        {
            public XElement m_Node = null;
            public string m_Name;
            public XElement m_XName = null;
            /// <summary>
            /// The set's own settings element, which may be null; each workload's parser places it
            /// between the workload's settings and the benchmark's.
            /// </summary>
            public XElement m_Settings = null;
            public bool m_Enabled = false;
            /// <summary>
            /// Milliseconds RunSet sleeps after the pre-work command and before init; 0 only yields
            /// the thread.
            /// </summary>
            public int m_PreWorkSleep = 0;
            public string m_PreWorkCommandBinary;
            public string m_PreWorkCommandArguments;
            /// <summary>
            /// Milliseconds RunCommand waits before killing the command; defaults to
            /// TimeoutMilliseconds, as does the post-work timeout.
            /// </summary>
            public int m_PreWorkCommandTimeout = 0;
            public string m_PostWorkCommandBinary;
            public string m_PostWorkCommandArguments;
            public int m_PostWorkCommandTimeout = 0;
            /// <summary>
            /// Working directory for both commands; when empty, the process inherits the current
            /// directory.
            /// </summary>
            public string m_CommandDir;
            public List<WorkloadEntry> m_AllWorkloads = new List<WorkloadEntry>();
            public List<WorkloadEntry> m_CurrentWorkloads = new List<WorkloadEntry>();

            /// <summary>
            /// Phase times stay null for phases not reached in the current pass, and WriteTimes
            /// then writes no attribute for them.
            /// </summary>
            public Nullable<System.DateTime> m_TimeInitBegin = null;
            public Nullable<System.DateTime> m_TimeInitEnd = null;
            public Nullable<System.DateTime> m_TimeWorkBegin = null;
            public Nullable<System.DateTime> m_TimeWorkEnd = null;
            public Nullable<System.DateTime> m_TimeDeinitBegin = null;
            public Nullable<System.DateTime> m_TimeDeinitEnd = null;

            /// <summary>
            /// First failure of the pass. Step sets it only for a workload that may not fail, or
            /// for a cancel.
            /// </summary>
            public StatusCode m_Status = StatusCode.OK;

            /// <summary>
            /// Called at the start of each RunSet, so status, times and the current workload list
            /// describe only the current repeat.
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

        /// <summary>
        /// One workload of a set: its node, merged settings and flags from PrepareRun, the engine
        /// (IWorkload) assigned during init, and per-pass times and status. m_StayAliveTag is the
        /// key under which a kept-alive engine is shared across sets and repeats.
        /// </summary>
        private class WorkloadEntry
        {
            public XElement m_Node = null;
            public string m_Name;
            public XElement m_XName = null;
            /// <summary>
            /// Merged settings element built by CreateParser from the workload, set and benchmark
            /// settings. Its text is handed to the engine as Settings before each init.
            /// </summary>
            public XElement m_Settings = null;
            public IWorkload m_Workload = null;
            public bool m_Enabled = false;
            public bool m_StayAlive = false;
            public string m_StayAliveTag;
            /// <summary>
            /// When true, a failure marks only this entry: the set goes on, no Error event is
            /// raised, and WriteResults stores m_DefaultFailResult instead.
            /// </summary>
            public bool m_AllowFail = false;
            public double m_DefaultFailResult = 0.0;

            public Nullable<System.DateTime> m_TimeSingleInitBegin = null;
            public Nullable<System.DateTime> m_TimeSingleInitEnd = null;
            public Nullable<System.DateTime> m_TimeInitBegin = null;
            public Nullable<System.DateTime> m_TimeInitEnd = null;
            public Nullable<System.DateTime> m_TimeWorkBegin = null;
            /// <summary>
            /// Set by Step the first time it sees the engine in WorkloadState.WorkExtra during
            /// Work. It stays null if that state is never seen while polling.
            /// </summary>
            public Nullable<System.DateTime> m_TimeWorkExtra = null;
            public Nullable<System.DateTime> m_TimeWorkEnd = null;
            public Nullable<System.DateTime> m_TimeDeinitBegin = null;
            public Nullable<System.DateTime> m_TimeDeinitEnd = null;

            /// <summary>
            /// Status of this pass; a cancel is recorded here as StatusCode.Cancel.
            /// </summary>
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

            public void SetStatus(StatusCode statusCode)
            {
                // Only keep the first error.
                if (m_Status == StatusCode.OK)
                {
                    m_Status = statusCode;
                }
            }
        }

        /// <summary>
        /// Reads the sets of the run document: each Test is a set and each of its Workloads a
        /// workload. A workload's settings are its own, then its set's, then the benchmark's, so
        /// the nearest value wins. Returns false when there is nothing to run.
        /// </summary>
        private bool PrepareRun()
        {
            // Refuses while a run is going, because the worker is still using m_Sets. Also refuses
            // when there is no document or no Tests element.
            if (m_Running || m_BenchmarkXml == null || m_BenchmarkXml.Element(XmlNames.Tests) == null)
                return false;

            XElement globalSettings = m_BenchmarkXml.Element(XmlNames.Settings);
            // Read from the benchmark-level settings only; a long outside int's range wraps in the
            // unchecked cast.
            m_RepeatCount = (int)CreateParser(globalSettings).GetLongValue(Constants.RepeatCount, 1);
            m_Sets.Clear();

            foreach (XElement setNode in m_BenchmarkXml.Element(XmlNames.Tests).Elements(StringTable.а()))
            {
                BenchmarkSet set = new BenchmarkSet();
                set.m_Node = setNode;
                set.m_XName = setNode.Element(StringTable.ReadTextAt474Len8());
                // Explicit string conversion of a missing element yields null, so a set without
                // that child gets an empty name.
                set.m_Name = (string)set.m_XName ?? "";
                set.m_Settings = setNode.Element(XmlNames.Settings);
                // Set-level values come from the set's settings first, then the benchmark's.
                SettingsParser setParser = CreateParser(set.m_Settings, globalSettings);
                set.m_Enabled = setParser.GetBoolValue(Constants.Enabled, true);
                set.m_PreWorkSleep = (int)setParser.GetLongValue(Constants.PreWorkSleep, 0);
                set.m_PreWorkCommandBinary = setParser.GetValue(Constants.PreWorkCommand);
                set.m_PreWorkCommandArguments = setParser.GetValue(Constants.PreWorkCommandArguments);
                set.m_PreWorkCommandTimeout = (int)setParser.GetLongValue(Constants.PreWorkCommandTimeout, TimeoutMilliseconds);
                set.m_PostWorkCommandBinary = setParser.GetValue(Constants.PostWorkCommand);
                set.m_PostWorkCommandArguments = setParser.GetValue(Constants.PostWorkCommandArguments);
                set.m_PostWorkCommandTimeout = (int)setParser.GetLongValue(Constants.PostWorkCommandTimeout, TimeoutMilliseconds);
                set.m_CommandDir = setParser.GetValue(Constants.CommandDir);

                // A set without this child is kept with no workloads and still counts toward the
                // return value.
                XElement workloadsNode = setNode.Element(StringTable.ѓ());
                if (workloadsNode != null)
                {
                    foreach (XElement workloadNode in workloadsNode.Elements(StringTable.б()))
                    {
                        WorkloadEntry workload = new WorkloadEntry();
                        workload.m_Node = workloadNode;
                        workload.m_XName = workloadNode.Element(StringTable.ReadTextAt474Len8());
                        workload.m_Name = (string)workload.m_XName ?? "";
                        // A null level at any position adds nothing, so each of the three Settings
                        // elements may be missing.
                        SettingsParser parser = CreateParser(workloadNode.Element(XmlNames.Settings), set.m_Settings, globalSettings);
                        workload.m_Settings = parser.Settings;
                        workload.m_Enabled = parser.GetBoolValue(Constants.Enabled, true);
                        workload.m_StayAlive = parser.GetBoolValue(Constants.StayAlive, false);
                        // The default tag is the workload's name, so two stay-alive workloads with
                        // the same name share one engine unless a tag tells them apart.
                        workload.m_StayAliveTag = parser.GetValue(Constants.StayAliveTag, workload.m_Name);
                        workload.m_AllowFail = parser.GetBoolValue(Constants.AllowFail, false);
                        workload.m_DefaultFailResult = parser.GetDoubleValue(Constants.DefaultFailResult, 0.0);
                        set.m_AllWorkloads.Add(workload);
                    }
                }
                m_Sets.Add(set);
            }
            // False when Tests has no set children.
            return m_Sets.Count > 0;
        }

        /// <summary>
        /// Child elements of a settings node, or an empty sequence for null, so CreateParser can
        /// take missing levels.
        /// </summary>
        private static IEnumerable<XElement> Settings(XElement settings)
        {
            return settings == null ? new XElement[0] : settings.Elements();
        }

        /// <summary>
        /// Builds a new Settings element holding the children of each given node in argument order.
        /// For example, CreateParser(workloadSettings, null, global) holds the workload's children
        /// followed by the global ones.
        /// </summary>
        private static SettingsParser CreateParser(params XElement[] settings)
        {
            SettingsParser parser = new SettingsParser();
            parser.Settings = new XElement(XmlNames.Settings);
            foreach (XElement part in settings)
                parser.Settings.Add(Settings(part));
            return parser;
        }

        /// <summary>
        /// Runs every enabled set once per repeat. A workload that fails stops the run unless it
        /// may fail, in which case it gets its default result.
        /// </summary>
        private void RunThread(object state)
        {
            // Engines kept alive for the whole run, by stay-alive tag; each one is cleaned up in
            // finally, after the last set.
            Dictionary<string, IWorkload> aliveWorkloads = new Dictionary<string, IWorkload>();
            bool failed = false;
            try
            {
                Raise(BenchmarkRunEventArgs.Type.BeginBenchmark, null, 0, 0, null, null);
                // Both loops stop as soon as a set reports failure or a cancel is requested, so a
                // failure ends the whole run, not just the repeat.
                for (int repeat = 0; repeat < m_RepeatCount && !failed && !m_CancelRequested; ++repeat)
                {
                    for (int i = 0; i < m_Sets.Count && !failed && !m_CancelRequested; ++i)
                    {
                        // Disabled sets are passed over without events and without status or times
                        // written.
                        if (m_Sets[i].m_Enabled)
                            failed = !RunSet(m_Sets[i], i, repeat, aliveWorkloads);
                    }
                }
            }
            catch (Exception e)
            {
                // An exception from a set ends the run with an Error event carrying its message;
                // the finally block still runs.
                Raise(BenchmarkRunEventArgs.Type.Error, null, 0, 0, null, e.Message);
            }
            finally
            {
                foreach (IWorkload workload in aliveWorkloads.Values)
                    workload.CleanUp();
                // Cleared before EndBenchmark, so a handler of that event already sees Running as
                // false.
                m_Running = false;
                Raise(BenchmarkRunEventArgs.Type.EndBenchmark, null, 0, 0, null, null);
            }
        }

        /// <summary>
        /// Runs one pass of a set and returns false only for a failure that is not a cancel. The
        /// order is fixed: pre-command, sleep, init of all workloads, work of all workloads,
        /// results, deinit, post-command, and finally the set's status and times. Results and
        /// deinit also run after a failure.
        /// </summary>
        private bool RunSet(BenchmarkSet set, int setIndex, int repeat, Dictionary<string, IWorkload> aliveWorkloads)
        {
            m_CurrentNode = set.m_Node;
            set.ResetRuntimeData();
            // Disabled workloads are left out of the pass entirely: no engine, no events, no
            // results.
            set.m_CurrentWorkloads.AddRange(set.m_AllWorkloads.FindAll(w => w.m_Enabled));
            Raise(BenchmarkRunEventArgs.Type.BeginSet, set, setIndex, repeat, null, null);

            // RunCommand reports a failing command as an Error event; it does not change the set's
            // status.
            RunCommand(set, setIndex, repeat, set.m_PreWorkCommandBinary, set.m_PreWorkCommandArguments, set.m_PreWorkCommandTimeout);
            Thread.Sleep(set.m_PreWorkSleep);

            // Init: start each workload, single-init it unless it stayed alive, then init it.
            set.m_TimeInitBegin = DateTime.Now;
            Raise(BenchmarkRunEventArgs.Type.BeginSetInit, set, setIndex, repeat, null, null);
            foreach (WorkloadEntry entry in set.m_CurrentWorkloads)
            {
                // Once a failure has marked the set, the remaining workloads are not initialized.
                if (!set.StatusOK())
                    break;
                // A stay-alive engine created earlier in the run is reused with the new settings
                // and skips SingleInit.
                if (entry.m_StayAlive && aliveWorkloads.ContainsKey(entry.m_StayAliveTag))
                {
                    entry.m_Workload = aliveWorkloads[entry.m_StayAliveTag];
                    entry.m_Workload.Settings = entry.m_Settings.ToString();
                }
                else
                {
                    entry.m_Workload = BenchmarkUtilityFactory.CreateWorkload();
                    entry.m_Workload.Settings = entry.m_Settings.ToString();
                    if (entry.m_StayAlive)
                        aliveWorkloads[entry.m_StayAliveTag] = entry.m_Workload;
                    entry.m_TimeSingleInitBegin = DateTime.Now;
                    Raise(BenchmarkRunEventArgs.Type.BeginWorkloadSingleInit, set, setIndex, repeat, entry, null);
                    entry.m_Workload.SingleInit();
                    Step(set, entry, WorkloadResponseCode.SingleInitOK, StatusCode.SingleInitFail, false);
                    entry.m_TimeSingleInitEnd = DateTime.Now;
                    Raise(BenchmarkRunEventArgs.Type.EndWorkloadSingleInit, set, setIndex, repeat, entry, null);
                }
                // Init runs for a reused engine or after a successful SingleInit. If SingleInit
                // fails for a workload that may fail, its Init is skipped while the set goes on.
                if (entry.m_Status == StatusCode.OK)
                {
                    entry.m_TimeInitBegin = DateTime.Now;
                    Raise(BenchmarkRunEventArgs.Type.BeginWorkloadInit, set, setIndex, repeat, entry, null);
                    entry.m_Workload.Init();
                    Step(set, entry, WorkloadResponseCode.InitOK, StatusCode.InitFail, false);
                    entry.m_TimeInitEnd = DateTime.Now;
                    Raise(BenchmarkRunEventArgs.Type.EndWorkloadInit, set, setIndex, repeat, entry, null);
                }
            }
            set.m_TimeInitEnd = DateTime.Now;
            Raise(BenchmarkRunEventArgs.Type.EndSetInit, set, setIndex, repeat, null, null);

            // Work.
            if (set.StatusOK())
            {
                // Reached only when init left the set OK; otherwise the set goes straight to
                // results and deinit.
                set.m_TimeWorkBegin = DateTime.Now;
                Raise(BenchmarkRunEventArgs.Type.BeginSetWork, set, setIndex, repeat, null, null);
                foreach (WorkloadEntry entry in set.m_CurrentWorkloads)
                {
                    // Skips workloads whose own init failed and, once a work step has failed the
                    // set, every later workload.
                    if (entry.m_Status != StatusCode.OK || !set.StatusOK())
                        continue;
                    entry.m_TimeWorkBegin = DateTime.Now;
                    Raise(BenchmarkRunEventArgs.Type.BeginWorkloadWork, set, setIndex, repeat, entry, null);
                    entry.m_Workload.Work();
                    // Work is the only step in which Step watches for the WorkExtra state.
                    Step(set, entry, WorkloadResponseCode.WorkOK, StatusCode.WorkFail, true);
                    entry.m_TimeWorkEnd = DateTime.Now;
                    Raise(BenchmarkRunEventArgs.Type.EndWorkloadWork, set, setIndex, repeat, entry, null);
                }
                set.m_TimeWorkEnd = DateTime.Now;
                Raise(BenchmarkRunEventArgs.Type.EndSetWork, set, setIndex, repeat, null, null);
            }

            // Results, then deinit; a workload that did not stay alive is closed.
            foreach (WorkloadEntry entry in set.m_CurrentWorkloads)
            {
                // Entries whose m_Workload is null are skipped here and in deinit.
                if (entry.m_Workload == null)
                    continue;
                // Results of all workloads are collected before any of them is deinitialized.
                WriteResults(set, entry, repeat);
                Raise(BenchmarkRunEventArgs.Type.WorkloadResult, set, setIndex, repeat, entry, null);
            }
            set.m_TimeDeinitBegin = DateTime.Now;
            Raise(BenchmarkRunEventArgs.Type.BeginSetDeinit, set, setIndex, repeat, null, null);
            foreach (WorkloadEntry entry in set.m_CurrentWorkloads)
            {
                if (entry.m_Workload == null)
                    continue;
                entry.m_TimeDeinitBegin = DateTime.Now;
                Raise(BenchmarkRunEventArgs.Type.BeginWorkloadDeinit, set, setIndex, repeat, entry, null);
                // An engine already in WorkloadState.Exit is not asked to deinit. Otherwise Deinit
                // is waited on for up to TimeoutMilliseconds, and a longer wait does not change
                // any status.
                if (entry.m_Workload.State != WorkloadState.Exit)
                {
                    entry.m_Workload.Deinit();
                    entry.m_Workload.WaitForIdle(TimeoutMilliseconds);
                }
                // Stay-alive engines stay open for later sets and repeats; RunThread cleans them
                // up.
                if (!entry.m_StayAlive)
                    entry.m_Workload.CleanUp();
                entry.m_TimeDeinitEnd = DateTime.Now;
                Raise(BenchmarkRunEventArgs.Type.EndWorkloadDeinit, set, setIndex, repeat, entry, null);
            }
            set.m_TimeDeinitEnd = DateTime.Now;
            Raise(BenchmarkRunEventArgs.Type.EndSetDeinit, set, setIndex, repeat, null, null);

            RunCommand(set, setIndex, repeat, set.m_PostWorkCommandBinary, set.m_PostWorkCommandArguments, set.m_PostWorkCommandTimeout);

            // Overwritten on each repeat, so the set node ends with the status of the last pass,
            // while WriteResults adds workload results per repeat.
            set.m_Node.SetElementValue(StringTable.Τ(), StatusCodeNames[set.m_Status]);
            WriteTimes(set.m_Node, SetTimeNames, set.m_TimeInitBegin, set.m_TimeInitEnd, set.m_TimeWorkBegin, set.m_TimeWorkEnd,
                set.m_TimeDeinitBegin, set.m_TimeDeinitEnd);
            Raise(BenchmarkRunEventArgs.Type.EndSet, set, setIndex, repeat, null, null);

            // A cancelled set returns true; RunThread stops anyway because it checks
            // m_CancelRequested.
            return set.StatusOK() || m_CancelRequested;
        }

        /// <summary>
        /// Waits until the workload's step ends, passing on a cancel, and records a failure: for a
        /// workload that may fail only on the workload, else on the set too with an Error event.
        /// </summary>
        private void Step(BenchmarkSet set, WorkloadEntry entry, WorkloadResponseCode success, StatusCode failure, bool work)
        {
            bool cancelSent = false;
            // Polls in 20 ms slices so that a cancel and the WorkExtra state are noticed while the
            // engine is busy; the loop has no time limit of its own.
            while (!entry.m_Workload.WaitForIdle(20))
            {
                if (work && entry.m_TimeWorkExtra == null && entry.m_Workload.State == WorkloadState.WorkExtra)
                {
                    entry.m_TimeWorkExtra = DateTime.Now;
                    // Step has no repeat parameter, so it reads the repeat index back from the
                    // last event Raise filled in.
                    Raise(BenchmarkRunEventArgs.Type.BeginWorkloadWorkExtra, set, m_Sets.IndexOf(set), m_EventArgs.m_RepeatIndex, entry, null);
                }
                if (m_CancelRequested && !cancelSent)
                {
                    // The engine is told to cancel once; the loop then keeps waiting until the
                    // engine is idle.
                    entry.m_Workload.Cancel();
                    cancelSent = true;
                }
            }

            string message;
            WorkloadResponseCode result = entry.m_Workload.GetLastError(out message);
            if (result == success)
                return;

            // Any failure after a cancel was requested counts as Cancel, whichever step failed.
            StatusCode status = m_CancelRequested ? StatusCode.Cancel : failure;
            entry.SetStatus(status);
            // For example, a workload with m_AllowFail true that fails Work gets WorkFail on its
            // entry only. The same failure after a cancel marks both entry and set as Cancel,
            // without an Error event.
            if (!entry.m_AllowFail || status == StatusCode.Cancel)
            {
                set.SetStatus(status);
                if (status != StatusCode.Cancel)
                    Raise(BenchmarkRunEventArgs.Type.Error, set, m_Sets.IndexOf(set), m_EventArgs.m_RepeatIndex, entry,
                        result.ToString() + " " + message);
            }
        }

        /// <summary>
        /// Adds the workload's result for this repeat to its node: the engine's results, or for a
        /// failed workload that may fail its default result.
        /// </summary>
        private void WriteResults(BenchmarkSet set, WorkloadEntry entry, int repeat)
        {
            XElement result;
            if (entry.m_Status == StatusCode.OK)
            {
                // Finish is called only for a workload whose status is OK, and it runs before
                // Results is read.
                entry.m_Workload.Finish();
                string results = entry.m_Workload.Results;
                // With no results text, nothing is added for this repeat, not even status or
                // times.
                if (string.IsNullOrEmpty(results))
                    return;
                result = XElement.Parse(results);
            }
            else if (entry.m_AllowFail && entry.m_Status != StatusCode.Cancel)
            {
                IWorkloadResultBuilder builder = BenchmarkUtilityFactory.CreateWorkloadResultBuilder();
                // A single primary result with an empty name. For example, a workload that may
                // fail and failed SingleInit is stored with value 0.0 (the default) and status
                // SingleInitFail.
                builder.AddPrimaryResult("", entry.m_DefaultFailResult);
                result = builder.GetResults();
            }
            else
            {
                return;
            }

            // Tags the result with the zero-based repeat, which ResultExporter reads back for
            // repeat indices.
            result.SetAttributeValue(StringTable.ReadTextAt3096Len12(), repeat);
            result.SetElementValue(StringTable.Τ(), StatusCodeNames[entry.m_Status]);
            WriteTimes(result, WorkloadTimeNames, entry.m_TimeSingleInitBegin, entry.m_TimeSingleInitEnd, entry.m_TimeInitBegin, entry.m_TimeInitEnd,
                entry.m_TimeWorkBegin, entry.m_TimeWorkExtra, entry.m_TimeWorkEnd);

            // One result per repeat is added under the workload node; the container is created on
            // first use.
            XElement resultsNode = entry.m_Node.Element(StringTable.Њ());
            if (resultsNode == null)
            {
                resultsNode = new XElement(StringTable.Њ());
                entry.m_Node.Add(resultsNode);
            }
            resultsNode.Add(result);
        }

        /// <summary>
        /// Attribute names matched by position with the times passed to WriteTimes. Each array has
        /// exactly as many names as its caller passes times, six for a set and seven for a
        /// workload.
        /// </summary>
        private static readonly string[] SetTimeNames =
            { "InitBegin", "InitEnd", "WorkBegin", "WorkEnd", "DeinitBegin", "DeinitEnd" };
        private static readonly string[] WorkloadTimeNames =
            { "SingleInitBegin", "SingleInitEnd", "InitBegin", "InitEnd", "WorkBegin", "WorkExtra", "WorkEnd" };

        /// <summary>
        /// Writes the phase times that were reached as attributes under the given names.
        /// </summary>
        private static void WriteTimes(XElement node, string[] names, params DateTime?[] times)
        {
            for (int i = 0; i < times.Length; ++i)
            {
                if (times[i] != null)
                    node.SetAttributeValue(names[i], times[i].Value.ToString("o"));
            }
        }

        /// <summary>
        /// Runs a pre-work or post-work command and waits for it; an empty binary means no command.
        /// </summary>
        private void RunCommand(BenchmarkSet set, int setIndex, int repeat, string binary, string arguments, int timeout)
        {
            if (string.IsNullOrEmpty(binary))
                return;
            try
            {
                System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo(binary, arguments);
                // Starts the binary directly rather than through the shell, with the arguments
                // passed as given.
                info.UseShellExecute = false;
                if (!string.IsNullOrEmpty(set.m_CommandDir))
                    info.WorkingDirectory = set.m_CommandDir;
                using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(info))
                {
                    // A command still running after timeout milliseconds is killed; its exit code
                    // is not checked.
                    if (!process.WaitForExit(timeout))
                        process.Kill();
                }
            }
            catch (Exception e)
            {
                // Any failure to start, wait or kill becomes an Error event, and the set carries
                // on.
                Raise(BenchmarkRunEventArgs.Type.Error, set, setIndex, repeat, null, e.Message);
            }
        }

        /// <summary>
        /// Fills the shared m_EventArgs and calls the handlers synchronously. A null set or
        /// workload gives an empty name, and the totals always come from m_Sets and m_RepeatCount.
        /// </summary>
        private void Raise(BenchmarkRunEventArgs.Type type, BenchmarkSet set, int setIndex, int repeat, WorkloadEntry workload, string message)
        {
            // Clear leaves m_Type, which is set on the next line.
            m_EventArgs.Clear();
            m_EventArgs.m_Type = type;
            m_EventArgs.m_Set = set != null ? set.m_Name : "";
            m_EventArgs.m_Workload = workload != null ? workload.m_Name : "";
            m_EventArgs.m_SetIndex = setIndex;
            m_EventArgs.m_TotalSets = m_Sets.Count;
            m_EventArgs.m_RepeatIndex = repeat;
            m_EventArgs.m_TotalRepeats = m_RepeatCount;
            m_EventArgs.m_Message = message ?? "";
            if (OnBenchmarkRunEvent != null)
                OnBenchmarkRunEvent(this, m_EventArgs);
        }
    }
}
