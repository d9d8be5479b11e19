/*
 * Tests for the workload broker, both as a server driven over in-memory line pipes with a scripted
 * content and as a process workload driving the TestEngine binary. LinePipe carries lines between
 * the test thread and the server thread. ScriptedContent returns preset per-step results and can
 * hold Work open until released. The server answers each command with numbered status lines, which
 * tests read in order with a timeout.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using App.Conversion;
using Minotec.BenchmarkUtility;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Lines passed between a test and a broker server: read as input, written as output.
    /// </summary>
    internal class LinePipe : TextWriter
    {
        /// <summary>
        /// Completed lines wait here for the reading side; the blocking queue lets the server
        /// thread wait for input while the test writes.
        /// </summary>
        private readonly BlockingCollection<string> m_lines = new BlockingCollection<string>();
        /// <summary>
        /// Characters since the last newline; readers cannot see them until a '\n' arrives.
        /// </summary>
        private readonly StringBuilder m_partial = new StringBuilder();

        public override Encoding Encoding { get { return Encoding.UTF8; } }

        /// <summary>
        /// TextWriter's base Write and WriteLine overloads reach this override one character at a
        /// time. A '\n' completes a line, and a trailing '\r' is trimmed, so "\r\n" and "\n"
        /// newlines give the same lines.
        /// </summary>
        public override void Write(char value)
        {
            if (value == '\n')
            {
                m_lines.Add(m_partial.ToString().TrimEnd('\r'));
                m_partial.Length = 0;
            }
            else
                m_partial.Append(value);
        }

        /// <summary>
        /// Once the queue is drained after this call, the reader's ReadLine returns null, which
        /// ends the server's input.
        /// </summary>
        public void CloseInput() { m_lines.CompleteAdding(); }

        /// <summary>
        /// Fails the test if no line arrives within 10 seconds, instead of hanging.
        /// </summary>
        public string Next()
        {
            string line;
            Assert.True(m_lines.TryTake(out line, 10000), "no line in time");
            return line;
        }

        /// <summary>
        /// Only ReadLine is overridden; other reads use TextReader's defaults.
        /// </summary>
        public TextReader Reader() { return new PipeReader(this); }

        private class PipeReader : TextReader
        {
            private readonly LinePipe m_pipe;
            public PipeReader(LinePipe pipe) { m_pipe = pipe; }
            public override string ReadLine()
            {
                string line;
                // Blocks until a line arrives. It returns null only after CloseInput, once the
                // queue is empty.
                return m_pipe.m_lines.TryTake(out line, Timeout.Infinite) ? line : null;
            }
        }
    }

    /// <summary>
    /// Content whose step results come from the Results map, defaulting to OK. Work can raise
    /// EnterWorkExtra and then blocks on WorkGate, which lets a test observe the running state or
    /// cancel it.
    /// </summary>
    internal class ScriptedContent : IWorkloadContent
    {
        public Dictionary<string, WorkloadContentResult> Results = new Dictionary<string, WorkloadContentResult>();
        /// <summary>
        /// Starts open, so Work returns at once unless a test resets the gate.
        /// </summary>
        public ManualResetEventSlim WorkGate = new ManualResetEventSlim(true);
        public bool Extra, DeinitOk = true, CleanedUp;
        public ISettingsParser Parser;
        public event EventHandler EnterWorkExtra;

        private WorkloadContentResult Get(string step)
        {
            return Results.ContainsKey(step) ? Results[step] : WorkloadContentResult.OK;
        }

        public void Settings(ISettingsParser settings) { Parser = settings; }
        public WorkloadContentResult SingleInit() { return Get("SingleInit"); }
        public WorkloadContentResult Init() { return Get("Init"); }
        public WorkloadContentResult Work()
        {
            // With Extra set, the event fires before the gate wait; the broker test expects "304
            // WORK EXTRA" from it.
            if (Extra)
                EnterWorkExtra(this, EventArgs.Empty);
            WorkGate.Wait();
            return Get("Work");
        }
        public void Finish() { }
        public bool Deinit() { return DeinitOk; }
        /// <summary>
        /// Replaces the pending Work result with Cancel and opens the gate, so a blocked Work call
        /// returns Cancel.
        /// </summary>
        public void Cancel() { Results["Work"] = WorkloadContentResult.Cancel; WorkGate.Set(); }
        /// <summary>
        /// The "\r\n" breaks split the results into three lines, which the server sends as separate
        /// "701" lines.
        /// </summary>
        string IWorkloadContent.Results() { return "<r>\r\n<v>1</v>\r\n</r>"; }
        public void Cleanup() { CleanedUp = true; }
    }

    public class WorkloadTests
    {
        /// <summary>
        /// The test assembly's directory, passed as BinPath so the TestEngine binary is found
        /// beside the tests.
        /// </summary>
        internal static string Dir { get { return Path.GetDirectoryName(typeof(WorkloadTests).Assembly.Location); } }

        /// <summary>
        /// Builds a Settings element with one Setting per name/value pair; ("A", "5") gives Name A
        /// and Value 5. An odd count throws on the missing value.
        /// </summary>
        internal static string SettingsXml(params string[] nameValues)
        {
            XElement settings = new XElement("Settings");
            for (int i = 0; i < nameValues.Length; i += 2)
                settings.Add(new XElement("Setting", new XElement("Name", nameValues[i]), new XElement("Value", nameValues[i + 1])));
            return settings.ToString();
        }

        /// <summary>
        /// Runs the broker server on its own thread, reading input and writing to a new output
        /// pipe. It waits for "1 READY" before returning, so every test starts from a ready server.
        /// </summary>
        private static LinePipe StartServer(IWorkloadContent content, LinePipe input, out Thread server)
        {
            LinePipe output = new LinePipe();
            TextReader reader = input.Reader();
            server = new Thread(() => BenchmarkUtilityFactory.CreateWorkloadBrokerServer().Start(content, reader, output));
            server.Start();
            Assert.Equal("1 READY", output.Next());
            return output;
        }

        [Fact]
        public void BrokerServerAnswersTheProtocolForAContent()
        {
            ScriptedContent content = new ScriptedContent { Extra = true };
            // Closing the gate keeps Work running until the test opens it.
            content.WorkGate.Reset();
            LinePipe input = new LinePipe();
            Thread server;
            LinePipe output = StartServer(content, input, out server);

            input.WriteLine(Constants.Settings);
            input.WriteLine(Constants.Line + "<Settings><Setting><Name>A</Name>");
            input.WriteLine(Constants.Line + "<Value>5</Value></Setting></Settings>");
            input.WriteLine(Constants.End);
            Assert.Equal("900 SETTINGS READ", output.Next());
            input.WriteLine(Constants.SingleInit);
            Assert.Equal("100 SINGLEINIT BEGIN", output.Next());
            Assert.Equal("101 SINGLEINIT FINISH", output.Next());
            Assert.Equal(5, content.Parser.GetLongValue("A"));
            input.WriteLine(Constants.Init);
            Assert.Equal("200 INIT BEGIN", output.Next());
            Assert.Equal("201 INIT FINISH", output.Next());
            input.WriteLine(Constants.Work);
            Assert.Equal("300 WORK BEGIN", output.Next());
            Assert.Equal("304 WORK EXTRA", output.Next());
            // While Work waits on the gate, GETSTATUS answers 500 RUNNING; opening the gate lets
            // Work finish with 301.
            input.WriteLine(Constants.GetStatus);
            Assert.Equal("500 RUNNING", output.Next());
            content.WorkGate.Set();
            Assert.Equal("301 WORK FINISH", output.Next());
            input.WriteLine(Constants.GetResults);
            Assert.Equal(new[] { "700 RESULTS FOLLOW", "701 <r>", "701 <v>1</v>", "701 </r>", "702 ALL RESULTS LOADED" },
                Enumerable.Range(0, 5).Select(i => output.Next()).ToArray());
            input.WriteLine(Constants.Deinit);
            Assert.Equal("400 DEINIT BEGIN", output.Next());
            Assert.Equal("401 DEINIT FINISH", output.Next());
            // A watchdog on the current process id is accepted; a non-numeric id fails with 801.
            input.WriteLine(Constants.Watchdog + Process.GetCurrentProcess().Id);
            Assert.Equal("800 WATCHDOG SET", output.Next());
            input.WriteLine(Constants.Watchdog + "none");
            Assert.Equal("801 WATCHDOG FAILED", output.Next());
            input.WriteLine("HELLO");
            Assert.Equal("0 UNKNOWN COMMAND", output.Next());
            // EXIT must end the server thread within 5 seconds and call the content's Cleanup.
            input.WriteLine(Constants.Exit);
            Assert.True(server.Join(5000));
            Assert.True(content.CleanedUp);
        }

        [Fact]
        public void BrokerServerReportsErrorsCancelsAndIncompleteSettings()
        {
            ScriptedContent content = new ScriptedContent { DeinitOk = false };
            content.Results["SingleInit"] = WorkloadContentResult.Cancel;
            content.Results["Init"] = WorkloadContentResult.Error;
            content.WorkGate.Reset();
            LinePipe input = new LinePipe();
            Thread server;
            LinePipe output = StartServer(content, input, out server);

            // A settings block interrupted by another command before END is answered with 901. The
            // interrupting WORK is not run, since the next reply belongs to SINGLEINIT.
            input.WriteLine(Constants.Settings);
            input.WriteLine(Constants.Line + "<Settings/>");
            input.WriteLine(Constants.Work);
            Assert.Equal("901 SETTINGS INCOMPLETE", output.Next());
            input.WriteLine(Constants.SingleInit);
            Assert.Equal("100 SINGLEINIT BEGIN", output.Next());
            // Content results map to distinct codes: Cancel gives 102, Error gives 203, and a
            // false Deinit gives 402.
            Assert.Equal("102 SINGLEINIT CANCEL", output.Next());
            input.WriteLine(Constants.Init);
            Assert.Equal("200 INIT BEGIN", output.Next());
            Assert.Equal("203 INIT ERROR", output.Next());
            input.WriteLine(Constants.Work);
            Assert.Equal("300 WORK BEGIN", output.Next());
            // CANCEL calls the content's Cancel, which releases the blocked Work with 302.
            input.WriteLine(Constants.Cancel);
            Assert.Equal("302 WORK CANCEL", output.Next());
            input.WriteLine(Constants.Deinit);
            Assert.Equal("400 DEINIT BEGIN", output.Next());
            Assert.Equal("402 DEINIT ERROR", output.Next());
            // Closing the input instead of sending EXIT also ends the server, which still calls
            // Cleanup.
            input.CloseInput();
            Assert.True(server.Join(5000));
            Assert.True(content.CleanedUp);
        }

        /// <summary>
        /// Creates a process workload for TestEngine, applies the settings and runs SingleInit,
        /// waiting up to 20 s for idle. StateChanged states are recorded under a lock because the
        /// test later reads the list on its own thread.
        /// </summary>
        private static IWorkload StartEngine(List<WorkloadState> states, params string[] settings)
        {
            IWorkload workload = BenchmarkUtilityFactory.CreateWorkload();
            if (states != null)
                workload.StateChanged += (sender, args) => { lock (states) states.Add(args.State); };
            workload.Settings = SettingsXml(new[] { "Bin", "TestEngine", "BinPath", Dir }.Concat(settings).ToArray());
            workload.SingleInit();
            Assert.True(workload.WaitForIdle(20000));
            return workload;
        }

        [Fact]
        public void ProcessWorkloadDrivesTheEngineThroughItsSteps()
        {
            List<WorkloadState> states = new List<WorkloadState>();
            // FrameCount 3 yields exactly 3 log entries in the results.
            IWorkload workload = StartEngine(states, "FrameCount", "3", "WorkExtraFrames", "100");
            Assert.Equal(WorkloadResponseCode.SingleInitOK, workload.GetLastError());
            workload.Init();
            Assert.True(workload.WaitForIdle(20000));
            Assert.Equal(WorkloadResponseCode.InitOK, workload.GetLastError());
            workload.Work();
            Assert.True(workload.WaitForWorkExtra(20000));
            Assert.True(workload.WaitForIdle(20000));
            string message;
            Assert.Equal(WorkloadResponseCode.WorkOK, workload.GetLastError(out message));
            Assert.Equal("WORK FINISH", message);

            XElement results = XElement.Parse(workload.Results);
            // The primary result is parsed with the invariant culture so the check does not depend
            // on the machine's decimal separator.
            Assert.True(double.Parse(results.Element(StringTable.δ()).Value, System.Globalization.CultureInfo.InvariantCulture) > 0);
            Assert.Equal(3, results.Element(StringTable.λ()).Elements(StringTable.ε()).Count());

            workload.Deinit();
            Assert.True(workload.WaitForIdle(20000));
            Assert.Equal(WorkloadResponseCode.DeinitOK, workload.GetLastError());
            workload.CleanUp();
            // Polls for the Exit state for up to 200 × 50 ms = 10 s after CleanUp.
            for (int i = 0; i < 200 && workload.State != WorkloadState.Exit; ++i)
                Thread.Sleep(50);
            // Idle entries are dropped and repeats collapsed, leaving the order in which each
            // state was first entered.
            lock (states)
                Assert.Equal(new[] { WorkloadState.Settings, WorkloadState.SingleInit, WorkloadState.Init, WorkloadState.Work,
                    WorkloadState.WorkExtra, WorkloadState.Deinit, WorkloadState.Exit },
                    states.Where(state => state != WorkloadState.Idle).Distinct().ToArray());
        }

        [Fact]
        public void ProcessWorkloadReportsErrorsAndCancels()
        {
            // FailStep "Init" makes the engine fail Init, reported as InitError with the message
            // "INIT ERROR".
            IWorkload failing = StartEngine(null, "FailStep", "Init");
            failing.Init();
            Assert.True(failing.WaitForIdle(20000));
            string message;
            Assert.Equal(WorkloadResponseCode.InitError, failing.GetLastError(out message));
            Assert.Equal("INIT ERROR", message);
            failing.CleanUp();

            // A million frames keep Work busy, so it is not idle after 300 ms; Cancel must bring
            // it back to idle with WorkCancel.
            IWorkload endless = StartEngine(null, "FrameCount", "1000000");
            endless.Init();
            Assert.True(endless.WaitForIdle(20000));
            endless.Work();
            Assert.False(endless.WaitForIdle(300));
            endless.Cancel();
            Assert.True(endless.WaitForIdle(20000));
            Assert.Equal(WorkloadResponseCode.WorkCancel, endless.GetLastError());
            endless.CleanUp();
        }

        [Fact]
        public void CleanUpKillsAnEngineThatWillNotExit()
        {
            // A shell script that answers only "SETTINGS END" and never exits by itself; this test
            // needs /bin/sh and chmod.
            string script = Path.Combine(Path.GetTempPath(), "stubborn-engine.sh");
            File.WriteAllText(script, "#!/bin/sh\nwhile read line; do\n  case \"$line\" in \"SETTINGS END\") echo \"900 SETTINGS READ\";; esac\ndone\n");
            Process.Start("chmod", "+x " + script).WaitForExit();
            IWorkload workload = BenchmarkUtilityFactory.CreateWorkload();
            workload.Settings = SettingsXml("Bin", script);
            workload.SingleInit();
            workload.Init();
            Stopwatch clock = Stopwatch.StartNew();
            // CleanUp must take at least 900 ms before giving up on the engine, after which the
            // workload reaches Exit.
            workload.CleanUp();
            Assert.True(clock.ElapsedMilliseconds >= 900);
            Assert.True(workload.WaitForIdle(5000));
            Assert.Equal(WorkloadState.Exit, workload.State);
        }
    }
}
