/*
 * Drives a separate engine process from the other side of its pipes: it writes text commands to
 * the engine's standard input and reads numbered responses from its standard output. Commands are
 * queued on the thread pool and pass through SendCommand, which drops those that no longer fit the
 * current State. Responses arrive on the process output thread in ResponseReceived, which updates
 * State, the last error and the collected results. Settings must be assigned before SingleInit,
 * because SingleInit starts the process from the Bin setting and sends the stored settings first.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using Minotec.BenchmarkUtility;

namespace App.Conversion
{
    partial class ProcessWorkload : IWorkload
    {
        /// <summary>
        /// In milliseconds. The Settings setter replaces it with the CleanupTimeout setting when
        /// that setting is present.
        /// </summary>
        private int m_cleanupTimeout = 60000;

        public EventWaitHandle IdleEvent = new EventWaitHandle(true, EventResetMode.ManualReset); // Set on enter idle and exit
        public EventWaitHandle WorkExtraEvent = new EventWaitHandle(false, EventResetMode.ManualReset); // Set on enter work extra
        /// <summary>
        /// AutoReset: each Set releases one waiting Results call, and the next wait blocks again
        /// until another result block ends or the process exits.
        /// </summary>
        public EventWaitHandle ResultEvent = new EventWaitHandle(false, EventResetMode.AutoReset); // Set when we have a result
        /// <summary>
        /// Set by SetLastError whenever a step outcome is recorded, and reset by either
        /// GetLastError overload.
        /// </summary>
        private EventWaitHandle m_errorEvent = new EventWaitHandle(false, EventResetMode.AutoReset); // Set once last error have been acknowledged

        // The worker process.
        private Process m_process = new Process();

        private volatile WorkloadState m_state;
        private bool m_processStarted;
        private WorkloadStateChangedHandler m_stateChanged;
        private WorkloadResponseCode m_lastError;
        private volatile string m_lastErrorMessage;

        private SettingsParser m_settingsParser = new SettingsParser();

        /// <summary>
        /// Empty means not loaded yet; the Results getter takes that as the cue to request results
        /// from the engine.
        /// </summary>
        private string m_results = "";

        internal ProcessWorkload()
        {
        }

        ~ProcessWorkload()
        {
            CleanUp();
        }

        // Exit orphan processes in desctructor
        public void CleanUp()
        {
            // Only a launched process that is still running is asked to exit. The request goes
            // through SendCommand with the Exit state, which is always permitted unless State is
            // already Exit.
            if (m_processStarted && !m_process.HasExited)
            {
                // Send exit command if there is orphan running and wait for signal
                ThreadPool.QueueUserWorkItem(SendCommand, new CommandRequest(WorkloadState.Exit, Constants.Exit));
                
                // Waits up to one second for IdleEvent, which the Exit state also sets. If it
                // stays unset, the process is killed under the lock that WriteCommand holds, so a
                // kill and a write never overlap.
                if (WaitForIdle(1000) == false)
                {
                    // Bye!
                    lock (m_process)
                    {
                        m_process.Kill();
                    }
                }
            }
        }

        public WorkloadState State
        { 
            set 
            {
                bool callHandler = false;
                
                // Exit is final: after it, assignments change nothing and raise no StateChanged.
                // The events are still recomputed from Exit, so IdleEvent stays set and waiters
                // are released.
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
                    // Lock-free add: the combined delegate replaces the field only if no other
                    // thread changed it in between; otherwise the loop retries.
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
            m_errorEvent.Reset();
            return m_lastError;
        }

        public WorkloadResponseCode GetLastError(out string errorMessage) 
        {
            m_errorEvent.Reset();
            errorMessage = m_lastErrorMessage;
            return m_lastError;
        }

        public string Settings
        {
            set
            {
                m_settingsParser.SetXml(value);

                // When CleanupTimeout is missing, the current value is kept as the default.
                m_cleanupTimeout = (int)m_settingsParser.GetLongValue(Constants.CleanupTimeout, m_cleanupTimeout);
                
                // Clear all previously loaded results
                m_results = "";
            }
        }

        public string Results
        {
            get
            {
                // On the first read after a settings change or SingleInit, this asks the engine
                // for results. It then waits up to five seconds for ResultEnd or process exit to
                // set ResultEvent; if neither comes, the empty string is returned.
                if (m_results == "")
                {
                    // Results not loader load
                    SendCommandThreaded(WorkloadState.Idle, Constants.GetResults);
                    // We should only need to wait a short while
                    ResultEvent.WaitOne(5000);
                }
                return m_results;
            }
        }

        public void SendCommandThreaded(WorkloadState state, string command)
        {
            ThreadPool.QueueUserWorkItem(SendCommand, new CommandRequest(state, command));
        }

        // Function thread for sending commands
        public void SendCommand(Object state)
        {
            // State Command Response
            // Idle SetSettings->
            // Settings ->SettingsOK, SettingsError
            // Idle Init->
            // Init ->InitOK, InitCancel, InitError
            // Idle Work->
            // Work ->Status, WorkOK, WorkCancel WorkError,
            // Idle GetResults
            // Idle Cancel->
            // Idle Exit->
            // *Report-> <-Idle
            // Settings -> Cancel->Idle
            // Init -> Cancel-> Idle
            // Work -> Cancel-> Idle

            CommandRequest request = (CommandRequest) state;
            // After Exit nothing more is written, including a second Exit.
            if (State == WorkloadState.Exit)
                return;
            // The switch uses the state the command was queued for. Idle and Exit commands are
            // written in any state. Step commands are written only while State still equals that
            // step, so one is dropped if State has moved, for example back to Idle, before the
            // queued write runs.
            switch (request.m_state)
            {
                // Always allowed commands
                case WorkloadState.Idle:
                case WorkloadState.Exit:
                    // Command permitted
                    WriteCommand(request.m_command);
                    break;
                // Only in correct state commands
                case WorkloadState.SingleInit:
                case WorkloadState.Init:
                case WorkloadState.Work:
                case WorkloadState.Deinit:
                    if (State == request.m_state)
                    {
                        // Command permitted
                        WriteCommand(request.m_command);
                    }
                    break;
                // Need to send additional data
                case WorkloadState.Settings:
                    if (State == request.m_state)
                    {
                        // Command permitted
                        WriteCommand(request.m_command + Constants.BeginBlock);
                        // Split here, since true separator is
                        // /r/n no /n
                        char[] splitter = { '\r', '\n' };
                        // Splitting on both carriage return and line feed, with empty entries
                        // removed, turns each line break pair into one break and drops blank
                        // lines.
                        string[] lines = m_settingsParser.ToString().Split(splitter, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string line in lines)
                        {
                            WriteCommand(request.m_command + Constants.BlockLine + line);
                        }
                        WriteCommand(request.m_command + Constants.EndBlock);
                    }
                    break;
            }
        }

        // Note: This function will block, and is intended for use
        // in a queued thread to send command to worker object.
        public void SingleInit()
        {
            // Do single init
            m_results = "";

            // Launches the engine on first use only; later SingleInit calls reuse the running
            // process.
            Start();

            // Wait
            State = WorkloadState.Settings;
            SendCommandThreaded(WorkloadState.Settings, Constants.SettingsCommand);
            // Polls every 100 ms until SettingsOK, SettingsError or process exit makes
            // ResponseReceived set Idle or Exit.
            while (WaitForIdle(100) == false)
                ;

            // Check for errors
            WorkloadResponseCode lastError = GetLastError();
            // Any code other than SettingsOK, including ProcessExited, stops here without sending
            // SingleInit, leaving State at Idle or Exit.
            if (WorkloadResponseCode.SettingsOK != lastError)
            {
                return;
            }

            State = WorkloadState.SingleInit;
            SendCommandThreaded(WorkloadState.SingleInit, Constants.SingleInit);
        }

        public void Init()
        {
            State = WorkloadState.Init;
            SendCommandThreaded(WorkloadState.Init, Constants.Init);
        }

        public void Work()
        {
            State = WorkloadState.Work;
            SendCommandThreaded(WorkloadState.Work, Constants.Work);
        }

        public void Deinit()
        {
            State = WorkloadState.Deinit;
            SendCommandThreaded(WorkloadState.Deinit, Constants.Deinit);
        }

        /// <summary>
        /// Sent with the Idle state so it is written whatever step is running; the engine's cancel
        /// reply then returns State to Idle.
        /// </summary>
        public void Cancel()
        {
            SendCommandThreaded(WorkloadState.Idle, Constants.Cancel);
        }

        public void Finish()
        {
            SendCommandThreaded(WorkloadState.Idle, Constants.Finish);
        }

        public void Exit()
        {
            SendCommandThreaded(WorkloadState.Exit, Constants.Exit);
        }

        // A class to pass parameters to Thread pool function
        private class CommandRequest
        {
            /// <summary>
            /// The state the command belongs to; SendCommand compares it with State to decide
            /// whether to write the command.
            /// </summary>
            public WorkloadState m_state;
            public string m_command;

            public CommandRequest(WorkloadState state, string command)
            {
                this.m_state = state;
                this.m_command = command;
            }
        }

        /// <summary>
        /// Collects ResultLine texts between ResultBegin and ResultEnd; only ResponseReceived
        /// touches it.
        /// </summary>
        private System.Text.StringBuilder m_resultLines = new System.Text.StringBuilder();

        /// <summary>
        /// Starts the engine binary that the Bin setting names (under BinPath) with its standard
        /// input and output redirected; the output is read as responses.
        /// </summary>
        private void Start()
        {
            if (m_processStarted)
                return;

            string binary = m_settingsParser.GetBinFilePath(Constants.Bin);
            // A name without an extension gets .exe, so a Bin value of tool becomes tool.exe. A
            // relative value was already resolved against BinPath.
            if (!System.IO.Path.HasExtension(binary))
                binary += ".exe";

            m_process.StartInfo.FileName = binary;
            // The engine's working directory is the folder holding the binary, so relative paths
            // used by the engine resolve from there.
            m_process.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(binary));
            m_process.StartInfo.UseShellExecute = false;
            m_process.StartInfo.RedirectStandardInput = true;
            m_process.StartInfo.RedirectStandardOutput = true;
            m_process.StartInfo.CreateNoWindow = true;
            m_process.OutputDataReceived += ResponseReceived;
            m_process.Start();
            m_processStarted = true;
            // BeginOutputReadLine must follow Start; from here on, each output line raises
            // ResponseReceived on a separate thread.
            m_process.BeginOutputReadLine();
        }

        private void WriteCommand(string command)
        {
            // Shares its lock with the Kill in CleanUp. A command for a process that was never
            // started or has already exited is dropped silently.
            lock (m_process)
            {
                if (!m_processStarted || m_process.HasExited)
                    return;
                m_process.StandardInput.WriteLine(command);
                m_process.StandardInput.Flush();
            }
        }

        /// <summary>
        /// Reads one response line, "code text", into the state, the last error and the results.
        /// </summary>
        private void ResponseReceived(object sender, DataReceivedEventArgs args)
        {
            if (args.Data == null)
            {
                // The engine closed its output: it has exited.
                SetLastError(WorkloadResponseCode.ProcessExited, "");
                State = WorkloadState.Exit;
                // Also released so that a Results call waiting for data returns at once instead of
                // after its five seconds.
                ResultEvent.Set();
                return;
            }

            int space = args.Data.IndexOf(' ');
            long code;
            // A line such as 42 done gives code 42 and text done, and 42 alone gives empty text. A
            // line whose first word is not a number is ignored.
            if (!long.TryParse(space < 0 ? args.Data : args.Data.Substring(0, space), out code))
                return;
            string text = space < 0 ? "" : args.Data.Substring(space + 1);

            // Codes not listed here, such as status or begin notices, are ignored; State changes
            // only on the codes below.
            switch ((WorkloadResponseCode)code)
            {
                case WorkloadResponseCode.ResultBegin:
                    m_resultLines.Length = 0;
                    break;
                case WorkloadResponseCode.ResultLine:
                    m_resultLines.AppendLine(text);
                    break;
                case WorkloadResponseCode.ResultEnd:
                    // Results become visible only once the whole block has arrived.
                    m_results = m_resultLines.ToString();
                    ResultEvent.Set();
                    break;
                case WorkloadResponseCode.WorkExtra:
                    State = WorkloadState.WorkExtra;
                    break;
                case WorkloadResponseCode.ExitOK:
                    State = WorkloadState.Exit;
                    break;
                case WorkloadResponseCode.SettingsOK:
                case WorkloadResponseCode.SettingsError:
                case WorkloadResponseCode.SingleInitOK:
                case WorkloadResponseCode.SingleInitCancel:
                case WorkloadResponseCode.SingleInitError:
                case WorkloadResponseCode.InitOK:
                case WorkloadResponseCode.InitCancel:
                case WorkloadResponseCode.InitError:
                case WorkloadResponseCode.WorkOK:
                case WorkloadResponseCode.WorkCancel:
                case WorkloadResponseCode.WorkError:
                case WorkloadResponseCode.DeinitOK:
                case WorkloadResponseCode.DeinitError:
                    // A step has ended: record how, then return to idle.
                    SetLastError((WorkloadResponseCode)code, text);
                    State = WorkloadState.Idle;
                    break;
            }
        }

        private void SetLastError(WorkloadResponseCode code, string message)
        {
            m_lastError = code;
            m_lastErrorMessage = message;
            m_errorEvent.Set();
        }
    }
}
