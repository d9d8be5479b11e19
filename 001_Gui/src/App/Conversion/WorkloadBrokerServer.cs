/*
 * Runs the command loop on the engine side: it reads text commands line by line, hands each one to
 * an IWorkload, and writes numbered response lines back. The workload's StateChanged events can
 * fire on other threads while the loop waits for input. WorkloadStateChanged turns them into begin
 * and finish responses, so a step started by one command reports its end asynchronously. The loop
 * stops on an exit command, closed input or the end of the watchdog process, and then calls the
 * workload's CleanUp. Start does not return until then.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;
using Minotec.BenchmarkUtility;

namespace App.Conversion
{
    partial class WorkloadBrokerServer: IWorkloadBrokerServer
    {
        private IWorkload m_workload;
        private WorkloadState m_state;
        // Read input/output from here
        private TextReader m_input;
        private TextWriter m_output;

        private bool m_abortWaitInput;
        private bool m_exited;

        public WorkloadBrokerServer()
        {
        }

        public void Start(IWorkloadContent workloadContent, TextReader input, TextWriter output)
        {
            // Content objects are wrapped in ContentWorkload so that they run their steps on the
            // thread pool and report through StateChanged.
            IWorkload workload = new ContentWorkload(workloadContent);
            Start(workload, input, output);
        }

        public void Start(IWorkload workload, TextReader input, TextWriter output)
        {
            m_workload = workload;
            // m_state starts as the workload's current state and follows every change in
            // WorkloadStateChanged.
            m_state = m_workload.State;
            // Subscribed before Ready is written, so no state change caused by the first command
            // can be missed.
            m_workload.StateChanged += WorkloadStateChanged;

            // Input/output streams
            m_input = input;
            m_output = output;

			// Indicate ready
			WriteResponseLine(WorkloadResponseCode.Ready, Constants.WORK_READY);
            
            // Commands are matched by prefix in the order below, and a line that begins with
            // several command names takes the first matching branch. m_exited is checked only
            // between reads, so after the watchdog process ends the loop stops once the next line
            // arrives or input closes.
            while (!m_abortWaitInput && !m_exited)
            {
                // read input
                string line = ReadCommandLine();
                // We may get null if input stream is closed
                if (line == null || line.StartsWith(Constants.Exit))
                {
                    // Both closed input and an Exit line end the loop; the workload itself gets
                    // only CleanUp after the loop.
                    m_abortWaitInput = true;
                }
                else if (line.StartsWith(Constants.SingleInit))
                {
                    // Start initializing
                    m_workload.SingleInit();
                }
                else if (line.StartsWith(Constants.Init))
                {
                    // Start initializing
                    m_workload.Init();
                }
                else if (line.StartsWith(Constants.Work))
                {
                    // Start work
                    m_workload.Work();
                }
                else if(line.StartsWith(Constants.Deinit))
                {
                    // Start deinit
                    m_workload.Deinit();
                }
                else if(line.StartsWith(Constants.GetStatus))
                {
                    // Send status
                    WriteResponseLine(WorkloadResponseCode.Status, Constants.BRKS_WORK_STATUS);
                }
                else if (line.StartsWith(Constants.Cancel))
                {
                    // Cancel current command
                    m_workload.Cancel();
                }
                else if (line.StartsWith(Constants.Finish))
                {
                    // Do the final flush/conversions on the results
                    m_workload.Finish();
                }
                else if (line.StartsWith(Constants.GetResults))
                {
                    // Get results
                    string results = m_workload.Results;
                    // Split here, since true separator is
                    // /r/n no /n
                    char[] splitter = { '\r', '\n' };
                    // Results are sent as one ResultBegin line, a ResultLine for each non-empty
                    // line, and then ResultEnd. Blank lines are dropped, so two result lines
                    // separated by an empty one give four responses.
                    string[] lines = results.Split(splitter, StringSplitOptions.RemoveEmptyEntries);

                    // Change for multipart
                    WriteResponseLine(WorkloadResponseCode.ResultBegin, Constants.WORK_RESULTS_FOLLOW);
                    foreach (string resultLine in lines)
                    {
                        WriteResponseLine(WorkloadResponseCode.ResultLine, resultLine);
                    }
                    WriteResponseLine(WorkloadResponseCode.ResultEnd, Constants.WORK_ALL_RESULTS_LOADED);
                }
                else if (line.StartsWith(Constants.Settings))
                {
                    // hackish since one line may have multiple settings that are newline separated
                    StringBuilder settings = new StringBuilder();
                    // Reads the settings block: every following line that starts with
                    // Constants.Line contributes its remainder, and the first line that does not
                    // ends the block.
                    string xmlLine;
                    while (true) {
                        xmlLine = ReadCommandLine();
                        if (xmlLine != null && xmlLine.StartsWith(Constants.Line)) {
                            settings.AppendLine(xmlLine.Substring(Constants.Line.Length));
                        } else {
                            break;
                        }
                    }

                    // Now datalines should have settins objects
                    if (xmlLine != null && xmlLine.StartsWith(Constants.End))
                    {
                        // Apply the settings
                        WriteResponseLine(WorkloadResponseCode.SettingsOK, Constants.WORK_SETTINGS_READ);
                        // The response is written before the settings are applied to the workload.
                        m_workload.Settings = settings.ToString();
                    }
                    else
                    {
                        // If input closes or any other line ends the block, SettingsError is
                        // written. That terminating line is consumed here and is not dispatched as
                        // a command.
                        WriteResponseLine(WorkloadResponseCode.SettingsError, Constants.WORK_SETTINGS_INCOMPLETE);
                    }
                }
                else if (line.StartsWith(Constants.Watchdog))
                {
                    // A non-numeric PID, or a PID with no running process, throws, and the catch
                    // reports WatchdogFailed instead.
                    try
                    {
                        // Get watchdog parameters
                        int watchdogPid = Int32.Parse(line.Substring(Constants.Watchdog.Length));
                        // Set up a watchdog process
                        Process proc = Process.GetProcessById(watchdogPid);
                        // On exit exit
                        if (proc != null)
                        {
                            // Exited is raised only when EnableRaisingEvents is set; the handler
                            // then sets m_exited.
                            proc.EnableRaisingEvents = true;
                            proc.Exited += WatchdogProcessExited;
                            WriteResponseLine(WorkloadResponseCode.WatchdogOK, Constants.WORK_WATCHDOG_SET);
                        }
                        else
                        {
                            // Indicate WE CANNOT EXIT BY OURSELVES!
                            WriteResponseLine(WorkloadResponseCode.WatchdogFailed, Constants.WORK_WATCHDOG_FAILED);
                        }
                    }
                    catch (Exception)
                    {
                        // Some error, indicate we cannot attach to watchdog process
                        WriteResponseLine(WorkloadResponseCode.WatchdogFailed, Constants.WORK_WATCHDOG_FAILED);
                    }
                }
                else
                {
                    // unknown command
                    WriteResponseLine(WorkloadResponseCode.Unknown, Constants.WORK_UNKNOWN_CMD_WARNING);
                }
            }           

            // Try cleanup if there is data
            m_workload.CleanUp();
        }

        /// <summary>
        /// Called on the thread that reports the process exit, not on the loop's thread; it only
        /// sets the flag the loop checks.
        /// </summary>
        public void WatchdogProcessExited(object sender, EventArgs e)
        {
            // basically exit
            m_exited = true;
        }

        public void WorkloadStateChanged(object sender, WorkloadStateChangedArgs args)
        {
            // Forward this information to the client
            WorkloadState newState = args.State;
            // Each state change becomes a response line: entering a step writes its begin code,
            // and returning to Idle writes the finish code stored as the workload's last error.
            switch (newState)
            {
                // The last error is read here, so the workload must store it before setting Idle,
                // as EndStep in ContentWorkload does.
                case WorkloadState.Idle:
                    // error code
                    WorkloadResponseCode lastError = m_workload.GetLastError();
                    // I assume latest command came with idle
                    switch (lastError)
                    {
                        // Settings idle messages, need apply 
                        case WorkloadResponseCode.SettingsOK:
                        case WorkloadResponseCode.SettingsError:
                        case WorkloadResponseCode.SettingsCancel:
                            // Settings codes write nothing here, because the Settings branch of
                            // Start already wrote SettingsOK or SettingsError.
                            break;
                        // Single Init messages
                        case WorkloadResponseCode.SingleInitOK:
                            WriteResponseLine(WorkloadResponseCode.SingleInitOK, Constants.WORK_SINGLEINIT_FINISH); break;
                        case WorkloadResponseCode.SingleInitCancel:
                            WriteResponseLine(WorkloadResponseCode.SingleInitCancel, Constants.WORK_SINGLEINIT_CANCEL); break;
                        case WorkloadResponseCode.SingleInitError:
                            WriteResponseLine(WorkloadResponseCode.SingleInitError, Constants.WORK_SINGLEINIT_ERROR); break;
                        // Init messages
                        case WorkloadResponseCode.InitOK:
                            WriteResponseLine(WorkloadResponseCode.InitOK, Constants.WORK_INIT_FINISH); break;
                        case WorkloadResponseCode.InitCancel:
                            WriteResponseLine(WorkloadResponseCode.InitCancel, Constants.WORK_INIT_CANCEL); break;
                        case WorkloadResponseCode.InitError:
                            WriteResponseLine(WorkloadResponseCode.InitError, Constants.WORK_INIT_ERROR); break;
                        // Work messages
                        case WorkloadResponseCode.WorkOK:
                            WriteResponseLine(WorkloadResponseCode.WorkOK, Constants.WORK_FINISH); break;
                        case WorkloadResponseCode.WorkCancel:
                            WriteResponseLine(WorkloadResponseCode.WorkCancel, Constants.WORK_CANCEL); break;
                        case WorkloadResponseCode.WorkError:
                            WriteResponseLine(WorkloadResponseCode.WorkError, Constants.WORK_ERROR); break;
                        case WorkloadResponseCode.WorkExtra:
                            WriteResponseLine(WorkloadResponseCode.WorkExtra, Constants.WORK_EXTRA); break;
                        // Deinit mesaages 
                        case WorkloadResponseCode.DeinitOK:
                            WriteResponseLine(WorkloadResponseCode.DeinitOK, Constants.WORK_DEINIT_FINISH); break;
                        case WorkloadResponseCode.DeinitError:
                            WriteResponseLine(WorkloadResponseCode.DeinitError, Constants.WORK_DEINIT_ERROR); break;
                        // Codes with no finish message, such as ProcessExited from a process
                        // workload, write nothing.
                        default:
                            // Some unknown error!!!?
                            break;
                    }
                    break;
                // Writing ExitOK does not end the read loop by itself; that happens on an exit
                // command, closed input or watchdog exit.
                case WorkloadState.Exit:
                    // We are exiting, we can stop listening input
                    WriteResponseLine(WorkloadResponseCode.ExitOK, Constants.WORK_EXIT);
                    break;
                // Begin codes are written from the thread that set State. For ContentWorkload that
                // is the loop itself, before the step is queued.
                case WorkloadState.SingleInit:
                    // We are starting single initialization sequence...
                    WriteResponseLine(WorkloadResponseCode.SingleInitBegin, Constants.WORK_SINGLEINIT_BEGIN);
                    break;
                case WorkloadState.Init:
                    // We are starting initialization sequence...
                    WriteResponseLine(WorkloadResponseCode.InitBegin, Constants.WORK_INIT_BEGIN);
                    break;
                case WorkloadState.Work:
                    // We are starting work sequence...
                    WriteResponseLine(WorkloadResponseCode.WorkBegin, Constants.WORK_BEGIN);
                    break;
                // WorkExtra is written both on entering the WorkExtra state and when WorkExtra is
                // the last error seen at Idle.
                case WorkloadState.WorkExtra:
                    // We are starting extra work, slideshows etc, client may not need to 
                    // know this, but others may, so forward the message
                    WriteResponseLine(WorkloadResponseCode.WorkExtra, Constants.WORK_EXTRA);
                    break;
                case WorkloadState.Deinit:
                    // We are starting deinit sequence...
                    WriteResponseLine(WorkloadResponseCode.DeinitBegin, Constants.WORK_DEINIT_BEGIN);
                    break;
            }
            m_state = args.State;
        }

        /// <summary>
        /// Reads the next command line; null once the input is closed.
        /// </summary>
        private string ReadCommandLine()
        {
            return m_input.ReadLine();
        }

        /// <summary>
        /// Writes a response as its numeric code and text on one line.
        /// </summary>
        private void WriteResponseLine(WorkloadResponseCode code, string text)
        {
            // Locked because the read loop and StateChanged handlers on thread-pool threads write
            // at the same time; each response stays on one line.
            lock (m_output)
            {
                m_output.WriteLine(((long)code).ToString() + " " + text);
                // Flushing inside the lock sends each line at once, so the reader gets it without
                // waiting for more output.
                m_output.Flush();
            }
        }
    }
}
