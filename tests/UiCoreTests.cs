/*
 * Tests the UiCore layer against the engine and helpers shared with the other test classes:
 * Settings presets and TestSelection rules, a run document from BenchmarkXmlBuilder run on
 * TestEngine, ResultManager's build, save, load and clear, ResultFormatter's export of one or
 * several results, GraphicsDeviceCaps, and FeatureManager's license checks against a local
 * ResultService that refuses every license request.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using App.Conversion;
using Minotec.BenchmarkUtility;
using UiCore.Code;
using Xunit;

namespace Tests
{
    public class UiCoreTests
    {
        [Fact]
        public void SettingsPresetsAndTestSelection()
        {
            // A new Settings starts as Custom at 1280 x 720 in a window.
            Settings settings = new Settings();
            Assert.Equal(Preset.Enum.Custom, settings.Preset.Enumeration());
            Assert.Equal("1280 x 720", settings.Resolution.ToString());
            Assert.True(settings.EnableWindowMode);

            // Forcing a preset overwrites the quality settings, e.g. Entry gives 1024 x 600, one
            // sample, tessellation 6, no shadow cascades and full screen.
            settings.forcePreset(new Preset(Preset.Enum.Entry));
            Assert.Equal(new object[] { "1024 x 600", 1, 6.0f, 0, false }, new object[] { settings.Resolution.ToString(),
                settings.MsaaSampleCount, settings.MaxTessellationFactor, settings.ShadowCascadeCount, settings.EnableWindowMode });
            settings.forcePreset(new Preset(Preset.Enum.Performance));
            Assert.Equal(new object[] { "1280 x 720", 1, 10.0f, 1, 1 }, new object[] { settings.Resolution.ToString(),
                settings.MsaaSampleCount, settings.MaxTessellationFactor, settings.ShadowCascadeCount, settings.MaxAFAnisotropy });
            settings.forcePreset(new Preset(Preset.Enum.Extreme));
            Assert.Equal(new object[] { "1920 x 1080", 4, 15.0f, 2, 4096 }, new object[] { settings.Resolution.ToString(),
                settings.MsaaSampleCount, settings.MaxTessellationFactor, settings.ShadowCascadeCount, settings.MaxShadowMapSize });
            // Forcing Custom keeps the Extreme values, 1920 x 1080, rather than resetting them.
            settings.forcePreset(new Preset(Preset.Enum.Custom));
            Assert.Equal("1920 x 1080", settings.Resolution.ToString());
            Assert.Equal("Custom", settings.Preset.TextValue());

            TestSelection selection = new TestSelection { Demo = true };
            Assert.True(selection.IsSomeSelected());
            Assert.False(selection.IsSingleTest());
            // Demo alone is selected but not a single test, so it does not count toward
            // IsSingleTest; one game test does, and a second makes it false again.
            selection.GameTest3 = true;
            Assert.True(selection.IsSingleTest());
            selection.GameTest6 = true;
            Assert.False(selection.IsSingleTest());
            Assert.False(new TestSelection().IsSomeSelected());
        }

        [Fact]
        public void RunDocumentRunsOnTheEngineAndGetsBothResults()
        {
            TestSelection selection = new TestSelection { GameTest1 = true, GameTest5 = true };
            // Built from default settings, so Width is 1280 and no LoopCount setting is present.
            XmlDocument built = new BenchmarkXmlBuilder().BuildBenchmarkXml(new Settings(), selection);
            XElement document = built.ToXElement();
            XElement settings = document.Element("Settings");
            Assert.Equal("1280", settings.Elements("Setting").Single(s => s.Element("Name").Value == "Width").Element("Value").Value);
            Assert.Null(settings.Elements("Setting").FirstOrDefault(s => s.Element("Name").Value == Id.LoopCount));
            // Points BinPath at the test directory and keeps each work step to three frames.
            settings.Add(XElement.Parse(WorkloadTests.SettingsXml("BinPath", WorkloadTests.Dir, "FrameCount", "3")).Elements());

            IBenchmarkRun run = BenchmarkUtilityFactory.CreateBenchmarkRun();
            ManualResetEvent done = new ManualResetEvent(false);
            // Only EndBenchmark matters here; WaitOne returns false after 60 seconds without it.
            run.OnBenchmarkRunEvent += (sender, args) => { if (args.m_Type == BenchmarkRunEventArgs.Type.EndBenchmark) done.Set(); };
            run.SetBenchmarkXml(document);
            run.Run();
            Assert.True(done.WaitOne(60000));

            IResultBuilder results = BenchmarkUtilityFactory.CreateResultBuilder();
            // The run's set elements are wrapped as the result builder expects before querying.
            results.SetBenchmarkXml(new XElement("Result", new XElement(StringTable.Я(), run.GetBenchmarkXml().Element("Tests").Elements())));
            // Each selected game test gives one result and an unselected one gives none.
            Assert.Single(results.QueryWorkloadResults(Id.GameTest1, Id.GameTest1));
            Assert.Single(results.QueryWorkloadResults(Id.GameTest5, Id.GameTest5));
            Assert.Empty(results.QueryWorkloadResults(Id.GameTest2, Id.GameTest2));
        }

        [Fact]
        public void ResultManagerBuildsSavesLoadsAndClearsResults()
        {
            ResultManager manager = new ResultManager("1.0", "2.0");
            XmlDocument result = new XmlDocument();
            result.LoadXml("<Benchmark><Tests/></Benchmark>");
            // The fixed system info yields "<SystemInfo/>", and no offline time is set.
            manager.BuildResult(result, new UtilityTests.FixedSystemInfo());
            Assert.True(manager.HasResult);
            Assert.Equal("<SystemInfo/>", manager.SystemInfo);
            Assert.Equal("", manager.OffLineTime);

            // A unique temp file; Clear then empties Result to "" and Load restores exactly the
            // built XML.
            string file = Path.Combine(Path.GetTempPath(), "result-" + Guid.NewGuid() + ".xml");
            manager.Save(file);
            manager.Clear();
            Assert.False(manager.HasResult);
            Assert.Equal("", manager.Result);
            manager.Load(file);
            Assert.True(manager.HasResult);
            Assert.Equal(result.OuterXml, manager.Result);

            // PostLocalHost throws a plain Exception whose message starts with the text the
            // assertion reads from StringTable.
            Exception posted = Assert.Throws<Exception>(() => manager.PostLocalHost());
            Assert.StartsWith(StringTable.ReadTextAt13564Len74(), posted.Message);
        }

        [Fact]
        public void ResultFormatterExportsOneOrSeveralResults()
        {
            XElement result = UtilityTests.ExportableResult("Set");
            ResultFormatter formatter = new ResultFormatter();
            formatter.Format(result.ToXmlDocument());
            XElement single = formatter.Xml.ToXElement();
            Assert.Equal(StringTable.ќ(), single.Name.LocalName);
            XElement first = single.Element(StringTable.Њ()).Elements().First();
            // The score and CPU come from the exportable result and are copied into the first
            // exported entry.
            Assert.Equal("4321", first.Element("Overallscore").Value);
            Assert.Equal("Cpu", first.Element(ApplicationInfoName.SystemCPU).Value);

            formatter.Format(new[] { result.ToXmlDocument(), result.ToXmlDocument() });
            // Two documents export as three entries; with file names the first two carry a.xml and
            // b.xml and the third carries none.
            Assert.Equal(3, formatter.Xml.ToXElement().Element(StringTable.Њ()).Elements().Count());
            formatter.Format(new[] { result.ToXmlDocument(), result.ToXmlDocument() }, new[] { "a.xml", "b.xml" });
            Assert.Equal(new[] { "a.xml", "b.xml", null }, formatter.Xml.ToXElement().Element(StringTable.Њ()).Elements()
                .Select(e => (string)e.Element(StringTable.ў())).ToArray());
            // Names are indexed per document, so fewer names than documents throws.
            Assert.Throws<IndexOutOfRangeException>(() => formatter.Format(new[] { result.ToXmlDocument() }, new string[0]));
        }

        [Fact]
        public void GraphicsCapsReportFeatureLevelAndResolutions()
        {
            // Initialize must run before Instance is read; here BestInstance is the same object.
            GraphicsDeviceCaps.Initialize();
            GraphicsDeviceCaps caps = GraphicsDeviceCaps.Instance;
            Assert.Same(caps, GraphicsDeviceCaps.BestInstance);
            Assert.Equal(11, caps.DxFeatureLevel.MajorVersion);
            Assert.Equal("11.0", caps.DxFeatureLevel.ToString());
            // Each mode is listed once, smallest first, though the output reports each at two refresh rates.
            for (int i = 1; i < caps.Resolutions.Count; i++)
            {
                Resolution previous = caps.Resolutions[i - 1], next = caps.Resolutions[i];
                // Strictly increasing width, then height: any duplicate pair would fail.
                Assert.True(previous.Width.Value < next.Width.Value || previous.Width.Value == next.Width.Value && previous.Height.Value < next.Height.Value);
            }
        }

        [Fact]
        public void LicenseStaysBasicWhenTheServiceRefuses()
        {
            FeatureManager features = new FeatureManager();
            // The current key is kept so the finally block can restore it.
            string saved = features.LoadKey();
            string failCode, failReason;
            // Port 0 makes the service pick a free loopback port.
            using (ResultService.ResultService service = new ResultService.ResultService(0))
            {
                UiCore.Properties.Settings.Default.LicenseServiceUrl = service.BaseUrl + "license";
                features.SetInstallationId("install");
                // A refusal gives false with invalid_upgrade_key, the service's answer as the
                // reason, and the edition stays Basic.
                Assert.False(features.ValidateKeyOnline("AAAA-BBBB", "1.0", "2.0", "en-US", out failCode, out failReason));
                Assert.Equal("invalid_upgrade_key", failCode);
                Assert.Equal(ResultService.ResultService.LicenseRefusal, failReason);
                Assert.Equal("Basic", features.GetFeatureValue("Edition"));
            }
            // The service is disposed here, so the same call now reports service_unreachable.
            Assert.False(features.ValidateKeyOnline("AAAA-BBBB", "1.0", "2.0", "en-US", out failCode, out failReason));
            Assert.Equal("service_unreachable", failCode);
            // An empty key fails with an empty code.
            Assert.False(features.ValidateKeyOnline("", "1.0", "2.0", "en-US", out failCode, out failReason));
            Assert.Equal("", failCode);
            Assert.False(features.ValidateKeyOffline("AAAA-BBBB"));
            Assert.Equal("Basic", features.GetFeatureValue("Edition"));
            Assert.Null(features.GetFeatureValue("Unknown"));

            // Captured to check that SaveKey leaves the installation id unchanged.
            string installId = Identifier.InstallId;
            try
            {
                features.SaveKey("AAAA-BBBB");
                Assert.Equal("AAAA-BBBB", features.LoadKey());
                Assert.Equal(installId, Identifier.InstallId);
            }
            finally
            {
                // Restores the key saved at the start even when an assertion fails.
                features.SaveKey(saved);
            }
        }
    }
}
