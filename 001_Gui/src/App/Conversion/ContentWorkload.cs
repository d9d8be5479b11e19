/*
 * Runs an IWorkloadContent inside the broker process and reports its progress as state changes.
 * SingleInit, Init, Work and Deinit each set State, which raises StateChanged at once, then queue
 * the content's blocking call on the thread pool. When that call returns, the outcome is stored as
 * the last error and State goes back to Idle, which raises StateChanged again. Listeners read
 * GetLastError from that Idle notification, and waiters use IdleEvent or WorkExtraEvent. Finish,
 * Cancel and CleanUp call the content directly on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Minotec.BenchmarkUtility;

namespace App.Conversion
{
    // This is a wrapper class for IWorkloadContent
    // that can exitsts in a own process and is killed
    // by the parent process.
    // All calls are "buffered", so SendCommand(<command>)
    // will return before the executing of command is finished
    partial class ContentWorkload : IWorkload
    {
        /// <summary>
        /// Starts signaled, so WaitForIdle returns at once before any step has been started.
        /// </summary>
        public EventWaitHandle IdleEvent = new EventWaitHandle(true, EventResetMode.ManualReset); // Set on enter idle and exit
        public EventWaitHandle WorkExtraEvent = new EventWaitHandle(false, EventResetMode.ManualReset); // Set on enter work extra

        private IWorkloadContent m_workloadContent;

        /// <summary>
        /// volatile because the setter runs on thread-pool threads while callers read State from
        /// other threads.
        /// </summary>
        private volatile WorkloadState m_state;
        private WorkloadStateChangedHandler m_stateChanged;
        private WorkloadResponseCode m_lastError;
        private volatile string m_lastErrorMessage;

        public ContentWorkload(IWorkloadContent workloadContent)
        {
            m_workloadContent = workloadContent;
            // The content raises EnterWorkExtra while it works; the handler moves State to
            // WorkExtra so that listeners and WaitForWorkExtra see it.
            m_workloadContent.EnterWorkExtra += OnEnterWorkExtra;
        }

        public WorkloadState State
        {
            set
            {
                bool callHandler = false;

                // Exit is final: once it is reached, later assignments are ignored and no
                // StateChanged is raised. The events below are still recomputed from the Exit
                // state, which leaves IdleEvent set.
                if (m_state != WorkloadState.Exit)
                {
                    m_state = value;
                    callHandler = true;
                }

                if (m_state == WorkloadState.Idle || m_state == WorkloadState.Exit)
                    IdleEvent.Set();    // signaling other objects(waiters) that work has been ended
                else
                    IdleEvent.Reset();  // blocking other objects(waiters)

                if (m_state == WorkloadState.WorkExtra)
                    WorkExtraEvent.Set();
                else
                    WorkExtraEvent.Reset();

                // The handler runs synchronously on the thread that set State. When a step ends,
                // that is a thread-pool thread.
                if (callHandler && (m_stateChanged != null))
                {
                    m_stateChanged(this, new WorkloadStateChangedArgs(m_state));
                }
            }
            get { return m_state; }
        }

        public event WorkloadStateChangedHandler StateChanged
        {
            add
            {
                WorkloadStateChangedHandler oldHandler, newHandler;
                do
                {
                    // Lock-free subscribe: the combined delegate is stored only if no other thread
                    // replaced the field since it was read. Otherwise the loop retries with the
                    // new value.
                    oldHandler = m_stateChanged;
                    newHandler = (WorkloadStateChangedHandler)Delegate.Combine(oldHandler, value);
                }
                while (Interlocked.CompareExchange<WorkloadStateChangedHandler>(ref m_stateChanged, newHandler, oldHandler) != oldHandler);
            }
            remove
            {
                WorkloadStateChangedHandler oldHandler, newHandler;
                do
                {
                    oldHandler = m_stateChanged;
                    newHandler = (WorkloadStateChangedHandler)Delegate.Remove(oldHandler, value);
                }
                while (Interlocked.CompareExchange<WorkloadStateChangedHandler>(ref m_stateChanged, newHandler, oldHandler) != oldHandler);
            }
        }

        public bool WaitForIdle(int timeout)
        {
            return IdleEvent.WaitOne(timeout);
        }

        public bool WaitForWorkExtra(int timeout)
        {
            return WorkExtraEvent.WaitOne(timeout);
        }

        public WorkloadResponseCode GetLastError()
        {
            return m_lastError;
        }

        public WorkloadResponseCode GetLastError(out string errorMessage)
        {
            // Hands out the message once and clears it, so a second call returns an empty string.
            errorMessage = m_lastErrorMessage;
            m_lastErrorMessage = "";
            return m_lastError;
        }

        public string Settings
        {
            set
            {
                // The XML is parsed here by a factory-made parser, so the content receives
                // settings it can query rather than raw text.
                ISettingsParser settingsParser = BenchmarkUtilityFactory.CreateSettingsParser();
                settingsParser.SetXml(value);
                
                m_workloadContent.Settings(settingsParser);
            }
        }

        public string Results
        {
            get
            {
                return m_workloadContent.Results();
            }
        }

        public void SingleInit()
        {
            // State is set before queueing, so the begin notification from StateChanged is raised
            // before the step can finish and raise Idle.
            State = WorkloadState.SingleInit;
            ThreadPool.QueueUserWorkItem(SingleInitThread);
        }

        public void Init()
        {
            State = WorkloadState.Init;
            ThreadPool.QueueUserWorkItem(InitThread);
        }

        public void Work()
        {
            State = WorkloadState.Work;
            ThreadPool.QueueUserWorkItem(WorkThread);
        }

        public void Finish()
        {
            //No state
            m_workloadContent.Finish();
        }

        public void Deinit()
        {
            State = WorkloadState.Deinit;
            ThreadPool.QueueUserWorkItem(DeinitThread);
        }

        public void Cancel()
        {
            m_workloadContent.Cancel();
        }

        public void CleanUp()
        {
            m_workloadContent.Cleanup();
        }


        public void OnEnterWorkExtra(object sender, EventArgs args)
        {
            State = WorkloadState.WorkExtra;
        }

        private void SingleInitThread(object state)
        {
            EndStep(m_workloadContent.SingleInit(), WorkloadResponseCode.SingleInitOK,
                WorkloadResponseCode.SingleInitCancel, WorkloadResponseCode.SingleInitError);
        }

        private void InitThread(object state)
        {
            EndStep(m_workloadContent.Init(), WorkloadResponseCode.InitOK,
                WorkloadResponseCode.InitCancel, WorkloadResponseCode.InitError);
        }

        private void WorkThread(object state)
        {
            EndStep(m_workloadContent.Work(), WorkloadResponseCode.WorkOK,
                WorkloadResponseCode.WorkCancel, WorkloadResponseCode.WorkError);
        }

        private void DeinitThread(object state)
        {
            // Deinit reports only OK or error; there is no cancel code for it.
            m_lastError = m_workloadContent.Deinit() ? WorkloadResponseCode.DeinitOK : WorkloadResponseCode.DeinitError;
            State = WorkloadState.Idle;
        }

        /// <summary>
        /// Records how the step ended, then returns to Idle, which reports it.
        /// </summary>
        private void EndStep(WorkloadContentResult result, WorkloadResponseCode ok, WorkloadResponseCode cancel, WorkloadResponseCode error)
        {
            // Chained conditional: OK maps to ok, Cancel to cancel, and any other result to error.
            // The last error is stored before State becomes Idle because Idle listeners read it
            // during that assignment.
            m_lastError = result == WorkloadContentResult.OK ? ok : result == WorkloadContentResult.Cancel ? cancel : error;
            State = WorkloadState.Idle;
        }
    }
}
