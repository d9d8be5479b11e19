/*
 * Runs whole benchmarks through BenchmarkUtilityFactory's run object on run documents built by
 * Document and Test, with TestEngine as every workload's binary. Run subscribes to the run's
 * events, records each as a short string, starts the run and blocks until EndBenchmark. The tests
 * then check that event list, side effects of set commands, and the entries the run writes back
 * into the document. Together they cover repeats, stay-alive workloads, disabled sets, failing
 * workloads and cancelling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using App.Conversion;
using Minotec.BenchmarkUtility;
using Xunit;

namespace Tests
{
    public class BenchmarkRunTests
    {
        /// <summary>
        /// nameValues alternate names and values, as in Settings("BinPath", dir, "RepeatCount",
        /// "2").
        /// </summary>
        private static XElement Settings(params string[] nameValues)
        {
            return XElement.Parse(WorkloadTests.SettingsXml(nameValues));
        }

        /// <summary>
        /// A run document shaped as UiCore's BenchmarkXmlBuilder writes it: a test per set, one
        /// workload per test.
        /// </summary>
        internal static XElement Document(XElement settings, params XElement[] tests)
        {
            return new XElement("Benchmark", settings, new XElement("Tests", tests));
        }

        internal static XElement Test(string name, params string[] workloadSettings)
        {
            // FrameCount 2 keeps each work step of TestEngine to two frames, so a plain set
            // finishes quickly.
            XElement settings = Settings(workloadSettings
                .Concat(new[] { "Bin", "TestEngine", "SetName", name, "WorkloadName", name, "FrameCount", "2" }).ToArray());
            // The set name is written both on the set and on its single workload, and Results
            // finds the set again by it.
            return new XElement(StringTable.а(), new XElement(StringTable.ReadTextAt474Len8(), name),
                new XElement(StringTable.ѓ(), new XElement(StringTable.б(), new XElement(StringTable.ReadTextAt474Len8(), name), settings)));
        }

        private static List<string> Run(IBenchmarkRun run, XElement document, Action<BenchmarkRunEventArgs> onEvent = null)
        {
            List<string> events = new List<string>();
            ManualResetEvent done = new ManualResetEvent(false);
            run.OnBenchmarkRunEvent += (sender, args) =>
            {
                // Workload name wins over set name, and BeginSet also gets repeat index and total,
                // e.g. "BeginSet GT1 0/2" or "EndWorkloadWork GT1".
                events.Add(args.m_Type + (!string.IsNullOrEmpty(args.m_Workload) ? " " + args.m_Workload : !string.IsNullOrEmpty(args.m_Set) ? " " + args.m_Set : "")
                    + (args.m_Type == BenchmarkRunEventArgs.Type.BeginSet ? " " + args.m_RepeatIndex + "/" + args.m_TotalRepeats : ""));
                if (onEvent != null)
                    onEvent(args);
                if (args.m_Type == BenchmarkRunEventArgs.Type.EndBenchmark)
                    done.Set();
            };
            // The document must be set before Run.
            run.SetBenchmarkXml(document);
            run.Run();
            // Run must return while the benchmark is still going, so the events arrive on another
            // thread and the wait below is needed.
            Assert.True(run.Running);
            // WaitOne returns false after 60 seconds without EndBenchmark, which fails the test
            // instead of hanging it.
            Assert.True(done.WaitOne(60000));
            return events;
        }

        private static XElement[] Results(XElement document, string test)
        {
            // Single throws unless exactly one set carries that name and exactly one workload lies
            // under it.
            return document.Element("Tests").Elements(StringTable.а())
                .Single(set => set.Element(StringTable.ReadTextAt474Len8()).Value == test)
                .Descendants(StringTable.б()).Single().Element(StringTable.Њ()).Elements(StringTable.Э()).ToArray();
        }

        [Fact]
        public void RunsTheSetsInOrderWithRepeatsCommandsAndResults()
        {
            // A unique temp file: the pre-work command appends one line to it each time it runs.
            // It needs /bin/sh.
            string marker = Path.Combine(Path.GetTempPath(), "prework-" + Guid.NewGuid());
            XElement gt1 = Test("GT1");
            // Adds a second settings element to the set itself, beside its workload.
            gt1.Add(Settings("PreWorkCommand", "/bin/sh", "PreWorkCommandArguments", "-c \"echo x >> " + marker + "\""));
            XElement document = Document(Settings("BinPath", WorkloadTests.Dir, "RepeatCount", "2"), gt1, Test("GT2"));
            IBenchmarkRun run = BenchmarkUtilityFactory.CreateBenchmarkRun();

            List<string> events = Run(run, document);

            string[] set = { "BeginSetInit", "BeginWorkloadSingleInit", "EndWorkloadSingleInit", "BeginWorkloadInit", "EndWorkloadInit",
                "EndSetInit", "BeginSetWork", "BeginWorkloadWork", "EndWorkloadWork", "EndSetWork", "WorkloadResult", "BeginSetDeinit",
                "BeginWorkloadDeinit", "EndWorkloadDeinit", "EndSetDeinit", "EndSet" };
            // Builds one set's expected events: BeginSet with "repeat/2", then each step suffixed
            // with the name.
            Func<string, int, IEnumerable<string>> setEvents = (name, repeat) => new[] { "BeginSet " + name + " " + repeat + "/2" }
                .Concat(set.Select(e => e + " " + name));
            // All sets run for repeat 0, then all again for repeat 1: repeats wrap the whole set
            // list, not each set.
            Assert.Equal(new[] { "BeginBenchmark" }.Concat(setEvents("GT1", 0)).Concat(setEvents("GT2", 0))
                .Concat(setEvents("GT1", 1)).Concat(setEvents("GT2", 1)).Concat(new[] { "EndBenchmark" }).ToArray(), events.ToArray());
            Assert.False(run.Running);
            // Two lines mean the command ran once per repeat of GT1.
            Assert.Equal(2, File.ReadAllLines(marker).Length);

            XElement[] results = Results(run.GetBenchmarkXml(), "GT1");
            // One entry per repeat, whose attribute holds 0 and 1 in order.
            Assert.Equal(new[] { "0", "1" }, results.Select(r => r.Attribute(StringTable.ReadTextAt3096Len12()).Value).ToArray());
            Assert.All(results, r => Assert.Equal(StringTable.Ї(), r.Element(StringTable.Τ()).Value));
            Assert.All(results, r => Assert.NotNull(r.Attribute("WorkEnd")));
            IResultBuilder builder = BenchmarkUtilityFactory.CreateResultBuilder();
            // The run's set elements are wrapped in two levels before the result builder can query
            // them; GT2 then gives one result per repeat.
            builder.SetBenchmarkXml(new XElement("Result", new XElement(StringTable.Я(), run.GetBenchmarkXml().Element("Tests").Elements())));
            Assert.Equal(2, builder.QueryWorkloadResults("GT2", "GT2").Length);
        }

        [Fact]
        public void StayAliveWorkloadsAreInitializedOnceAndSkippedSetsDoNotRun()
        {
            // Both GT1 and GT3 carry the same StayAliveTag.
            string[] alive = { "StayAlive", "1", "StayAliveTag", "engine" };
            XElement document = Document(Settings("BinPath", WorkloadTests.Dir),
                Test("GT1", alive), Test("GT2", "Enabled", "false"), Test("GT3", alive));
            List<string> events = Run(BenchmarkUtilityFactory.CreateBenchmarkRun(), document);

            // Only GT1 goes through SingleInit: GT3 reuses the engine kept alive under the shared
            // tag.
            Assert.Equal(new[] { "BeginWorkloadSingleInit GT1" }, events.Where(e => e.StartsWith("BeginWorkloadSingleInit")).ToArray());
            // GT2 is disabled, so its work never begins, while GT3 still runs after it.
            Assert.Equal(new[] { "BeginWorkloadWork GT1", "BeginWorkloadWork GT3" }, events.Where(e => e.StartsWith("BeginWorkloadWork")).ToArray());
            // The run writes into the very document it was given, so results can be read from it
            // directly.
            Assert.Single(Results(document, "GT3"));
        }

        [Fact]
        public void AFailingWorkloadStopsTheRunUnlessItMayFail()
        {
            // GT1 fails in Work but may fail and has a default result; GT2 fails in Init and may
            // not; GT3 would succeed.
            XElement document = Document(Settings("BinPath", WorkloadTests.Dir),
                Test("GT1", "FailStep", "Work", "AllowFail", "1", "DefaultFailResult", "7.5"), Test("GT2", "FailStep", "Init"), Test("GT3"));
            List<string> messages = new List<string>();
            List<string> events = Run(BenchmarkUtilityFactory.CreateBenchmarkRun(), document, args =>
            {
                if (args.m_Type == BenchmarkRunEventArgs.Type.Error)
                    messages.Add(args.m_Workload + ": " + args.m_Message);
            });

            XElement gt1 = Results(document, "GT1").Single();
            // The failed but allowed workload gets the default result 7.5.
            Assert.Equal("7.5", gt1.Element(StringTable.δ()).Value);
            Assert.Equal(StringTable.д(), gt1.Element(StringTable.Τ()).Value);
            // Only GT2 raises an Error event: GT1's allowed failure raises none.
            Assert.Equal(new[] { "GT2: InitError INIT ERROR" }, messages.ToArray());
            // ElementAt(1) is GT2's set element.
            Assert.Equal(StringTable.г(), document.Element("Tests").Elements().ElementAt(1).Element(StringTable.Τ()).Value);
            // GT2's failure ends the run before GT3's set begins, yet EndBenchmark still comes
            // last.
            Assert.DoesNotContain("BeginSet GT3 0/1", events);
            Assert.Equal("EndBenchmark", events.Last());
        }

        [Fact]
        public void CancelStopsTheRunningWorkload()
        {
            // A million frames keep GT1 working long after the cancel arrives.
            XElement document = Document(Settings("BinPath", WorkloadTests.Dir), Test("GT1", "FrameCount", "1000000"), Test("GT2"));
            IBenchmarkRun run = BenchmarkUtilityFactory.CreateBenchmarkRun();
            List<string> events = Run(run, document, args =>
            {
                // Cancel is queued on a pool thread after 200 ms so the work has started and the
                // event handler returns first.
                if (args.m_Type == BenchmarkRunEventArgs.Type.BeginWorkloadWork)
                    ThreadPool.QueueUserWorkItem(state => { Thread.Sleep(200); run.Cancel(); });
            });

            // A second Cancel would appear if GT2 had started and queued one too.
            Assert.Equal(1, events.Count(e => e == "Cancel"));
            Assert.Equal(StringTable.е(), document.Element("Tests").Elements().First().Element(StringTable.Τ()).Value);
            Assert.DoesNotContain("BeginSet GT2 0/1", events);
            // A cancelled workload leaves no result entries.
            Assert.Null(document.Element("Tests").Elements().First().Descendants(StringTable.Њ()).FirstOrDefault());
        }
    }
}
