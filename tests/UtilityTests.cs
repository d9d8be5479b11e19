/*
 * Tests for the benchmark utility services, each created through BenchmarkUtilityFactory and
 * checked only through its interface: settings parsing, a masked archive format, result builders
 * and the exporter, application info, result packages posted to a local result service, file
 * checksums, a timer and system info. Fixtures are built in memory or in a fresh temporary
 * directory. Helpers here (TempDir, Archive, ExportableResult, FixedSystemInfo) supply inputs.
 * Settings XML comes from WorkloadTests.SettingsXml, so both test classes share that helper.
 */
using System;
using System.Collections.Generic;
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
    public class UtilityTests
    {
        /// <summary>
        /// Creates a directory named with a new GUID under the system temp path, so repeated or
        /// parallel test runs do not write into each other's files.
        /// </summary>
        private static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "bench-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void SettingsParserReadsValuesByNameAndPlatform()
        {
            ISettingsParser parser = BenchmarkUtilityFactory.CreateSettingsParser();
            // The settings hold both a plain "Bin" and a "Bin:x64" or "Bin:x86" entry. The test
            // expects the entry tagged with the running process's bitness to win, so "Bin" reads
            // as "tagged".
            string platform = Environment.Is64BitProcess ? "x64" : "x86";
            parser.SetXml(WorkloadTests.SettingsXml("Bin", "plain", "Bin:" + platform, "tagged", "Count", "12", "Ratio", "1,234.5",
                "Flag", "TRUE", "Old", "0", "Bad", "maybe", "Data", "a.dat", "DataPath", "/data", "BinPath", "/bin", "TempDataPath", "/tmp/t"));

            Assert.Equal("tagged", parser.GetValue("Bin"));
            // A missing name yields the supplied default, or an empty string when no default is
            // given.
            Assert.Equal("none", parser.GetValue("Missing", "none"));
            Assert.Equal("", parser.GetValue("Missing"));
            Assert.Equal(12, parser.GetLongValue("Count"));
            Assert.Equal(5, parser.GetLongValue("Missing", 5));
            // Ratio is "1,234.5": the long reader rejects it with FormatException, while the
            // double reader accepts the group separator and returns 1234.5.
            Assert.Throws<FormatException>(() => parser.GetLongValue("Ratio"));
            Assert.Equal(1234.5, parser.GetDoubleValue("Ratio"));
            // Flag holds "TRUE", which is not a number, so the double reader falls back to the
            // default 2.5 instead of throwing.
            Assert.Equal(2.5, parser.GetDoubleValue("Flag", 2.5));
            // Booleans: "TRUE" reads as true, "0" reads as false despite the default true, and
            // "maybe" throws exactly Exception, since Assert.Throws matches the exact type.
            Assert.True(parser.GetBoolValue("Flag"));
            Assert.False(parser.GetBoolValue("Old", true));
            Assert.Throws<Exception>(() => parser.GetBoolValue("Bad"));

            // File getters join a configured directory with the setting's value: "a.dat" under
            // DataPath "/data". With no ArchiveFile setting, the archive path equals that data
            // path.
            Assert.Equal(Path.Combine("/data", "a.dat"), parser.GetDataFilePath("Data"));
            Assert.Equal(Path.Combine("/data", "a.dat"), parser.GetArchiveFilePath("Data"));
            // The bin path combines BinPath with the platform-tagged Bin value, giving
            // "/bin/tagged".
            Assert.Equal("/bin/plain".Replace("plain", "tagged"), parser.GetBinFilePath("Bin"));
            Assert.Equal(Path.Combine("/tmp/t", "a.dat"), parser.GetTempFilePath("Data"));
            // With an ArchiveFile setting present, the archive path is the bare "a.dat" rather
            // than a path under a data directory.
            parser.SetXml(WorkloadTests.SettingsXml("Data", "a.dat", "ArchiveFile", "data.pak", "TempDataPath", Path.GetTempPath()));
            Assert.Equal("a.dat", parser.GetArchiveFilePath("Data"));
            // Unique temp paths must have an existing parent directory and must differ on each
            // call.
            string unique = parser.GetUniqueTempFilePath("Data");
            Assert.True(Directory.Exists(Path.GetDirectoryName(unique)));
            Assert.NotEqual(unique, parser.GetUniqueTempFilePath("Data"));
        }

        /// <summary>
        /// Writes an entry name as a uint byte count followed by its UTF-8 bytes, each XORed with a
        /// fixed mask byte; the reader tests pass only if the reader undoes this mask.
        /// </summary>
        private static void Write(BinaryWriter writer, string name)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(name).Select(b => (byte)(b ^ 0xDA)).ToArray();
            writer.Write((uint)bytes.Length);
            writer.Write(bytes);
        }

        /// <summary>
        /// Writes "data.pak" into dir: magic, version and entry count, then a directory of masked
        /// names with body lengths, then all bodies. Arguments alternate name, text; for example
        /// ("a", "xy") gives count 1, name "a", length 2, then the bytes of "xy".
        /// </summary>
        internal static string Archive(string dir, uint magic, uint version, params string[] namesAndTexts)
        {
            string path = Path.Combine(dir, "data.pak");
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(magic);
                writer.Write(version);
                writer.Write((uint)(namesAndTexts.Length / 2));
                for (int i = 0; i < namesAndTexts.Length; i += 2)
                {
                    Write(writer, namesAndTexts[i]);
                    writer.Write((uint)Encoding.UTF8.GetByteCount(namesAndTexts[i + 1]));
                }
                // Bodies follow the whole directory in entry order, so each body starts at the end
                // of the directory plus the lengths of the entries before it.
                for (int i = 1; i < namesAndTexts.Length; i += 2)
                    writer.Write(Encoding.UTF8.GetBytes(namesAndTexts[i]));
            }
            return path;
        }

        [Fact]
        public void ArchiveReaderReadsAndExtractsFiles()
        {
            string dir = TempDir();
            IArchiveReader reader = BenchmarkUtilityFactory.CreateArchiveReader();
            reader.AddArchiveFile(Archive(dir, 0x45415243, 0x2A, "first.txt", "one", "Second.xml", "<two/>"));

            // Lookup ignores case: "second.XML" finds the entry stored as "Second.xml".
            Assert.Equal("<two/>", Encoding.UTF8.GetString(reader.ReadFileBytes("second.XML")));
            // An unknown name throws exactly Exception, with a fixed message.
            Exception missing = Assert.Throws<Exception>(() => reader.ReadFileBytes("third"));
            Assert.Equal("The file was not found in the archive.", missing.Message);

            string target = Path.Combine(dir, "out");
            // Extract returns the path of the file it wrote under target.
            string extracted = reader.Extract("first.txt", target);
            Assert.Equal("one", File.ReadAllText(extracted));
            // ExtractAll keeps each stored name's case on disk.
            reader.ExtractAll(Path.Combine(dir, "all"));
            Assert.Equal("<two/>", File.ReadAllText(Path.Combine(dir, "all", "Second.xml")));
            // DeleteExtractedFiles must remove both the file written by Extract and the target
            // directory it created.
            reader.DeleteExtractedFiles();
            Assert.False(File.Exists(extracted));
            Assert.False(Directory.Exists(target));
        }

        [Fact]
        public void ArchiveReaderRefusesBadArchivesAndEntriesOutsideTheDestination()
        {
            string dir = TempDir();
            IArchiveReader reader = BenchmarkUtilityFactory.CreateArchiveReader();
            // A wrong magic number and version 0x2B are each rejected when the archive is added.
            // Each call uses its own temp directory so neither overwrites the other's data.pak.
            Assert.Equal("The file is not an archive: bad magic number.",
                Assert.Throws<Exception>(() => reader.AddArchiveFile(Archive(TempDir(), 0x12345678, 0x2A))).Message);
            Assert.Equal("The archive version is not supported.",
                Assert.Throws<Exception>(() => reader.AddArchiveFile(Archive(TempDir(), 0x45415243, 0x2B))).Message);

            // An entry named ".." resolves outside the destination. Adding the archive succeeds,
            // but ExtractAll throws InvalidDataException.
            reader.AddArchiveFile(Archive(dir, 0x45415243, 0x2A, "..", "escape"));
            Assert.Throws<InvalidDataException>(() => reader.ExtractAll(Path.Combine(dir, "out")));
        }

        [Fact]
        public void ResultBuildersWriteWhatTheQueriesRead()
        {
            IWorkloadResultBuilder workload = BenchmarkUtilityFactory.CreateWorkloadResultBuilder();
            workload.AddQuantity("fps", "Frames per second");
            workload.AddPrimaryResult("fps", 59.5);
            workload.AddSecondaryResultValue("frames", "count", 1200);
            workload.Log("fps", "fps", 10, 60.25);
            workload.Log(20, "message");
            // The builder's XML string is parsed back, and its elements are looked up by the names
            // StringTable returns.
            XElement result = XElement.Parse(workload.GetXMLString());
            // The primary result element holds 59.5 and carries the quantity name "fps" as an
            // attribute.
            Assert.Equal("59.5", result.Element(StringTable.δ()).Value);
            Assert.Equal("fps", result.Element(StringTable.δ()).Attribute(StringTable.β()).Value);
            Assert.Equal("1200", result.Element(StringTable.κ()).Element(StringTable.α()).Value);
            // Log entries appear in call order, whether numeric (60.25) or a message.
            Assert.Equal(new[] { "60.25", "message" }, result.Element(StringTable.λ()).Elements(StringTable.ε()).Select(e => e.Value).ToArray());

            // Wraps the workload result in a benchmark document whose set and workload are both
            // named "GT1", which is the shape QueryWorkloadResults navigates.
            XElement document = new XElement("Result", new XElement(StringTable.Я(), new XElement(StringTable.а(),
                new XElement(StringTable.ReadTextAt474Len8(), "GT1"), new XElement(StringTable.ѓ(), new XElement(StringTable.б(),
                    new XElement(StringTable.ReadTextAt474Len8(), "GT1"), new XElement(StringTable.Њ(), result))))));
            IResultBuilder builder = BenchmarkUtilityFactory.CreateResultBuilder();
            builder.SetBenchmarkXml(document);
            // Matching names return the primary value; changing the first name to "GT2" matches
            // nothing and gives an empty result.
            Assert.Equal(new[] { "59.5" }, builder.QueryWorkloadResults("GT1", "GT1"));
            Assert.Empty(builder.QueryWorkloadResults("GT2", "GT1"));

            // The double overload round-trips status, value, unit and residual as strings.
            builder.AddResult("Score", "OK", 1234.5, "points", 0.25);
            builder.AddResult("Count", "OK", 7L, "items");
            string status, value, unit, residual;
            builder.QueryResult("Score", out status, out value, out unit, out residual);
            Assert.Equal(new[] { "OK", "1234.5", "points", "0.25" }, new[] { status, value, unit, residual });
            builder.QueryResult("Count", out status, out value, out unit, out residual);
            // For the long overload, the query yields status and value only; unit and residual
            // come back null.
            Assert.Equal(new[] { "OK", "7", null, null }, new[] { status, value, unit, residual });
            builder.QueryResult("None", out status, out value, out unit, out residual);
            // An unknown result name leaves value null.
            Assert.Null(value);
        }

        /// <summary>
        /// Builds a minimal benchmark result for export: a score container with "Overall score"
        /// 4321 and a 0.5 entry, one SystemCPU application info, and a set named setName holding
        /// workload "Work load" with the given results.
        /// </summary>
        internal static XElement ExportableResult(string setName, params XElement[] results)
        {
            return new XElement("Result",
                new XElement(StringTable.Њ(), new XElement(StringTable.Э(),
                    new XElement(StringTable.ReadTextAt474Len8(), "Overall score"), new XElement(StringTable.ReadTextAt514Len10(), "4321"),
                    new XElement(StringTable.Ю(), "0.5"))),
                new XElement(XmlNames.ApplicationInfos, new XElement(XmlNames.ApplicationInfo,
                    new XElement(XmlNames.ApplicationInfoName, ApplicationInfoName.SystemCPU), new XElement(XmlNames.ApplicationInfoValue, "Cpu"))),
                new XElement(StringTable.Я(), new XElement(StringTable.а(), new XElement(StringTable.ReadTextAt474Len8(), setName),
                    new XElement(StringTable.ѓ(), new XElement(StringTable.б(), new XElement(StringTable.ReadTextAt474Len8(), "Work load"),
                        new XElement(StringTable.Њ(), results))))));
        }

        [Fact]
        public void ExporterFlattensResultsAtEachDetailLevel()
        {
            IWorkloadResultBuilder workload = BenchmarkUtilityFactory.CreateWorkloadResultBuilder();
            workload.AddPrimaryResult("fps", "fps", 59.5);
            workload.AddSecondaryResultValue("frames", "n", 12);
            workload.Log("t", "ms", 1, 16.5);
            XElement result = workload.GetResults();
            // Sets a StringTable-named attribute on the result to 1 before the result is exported.
            result.SetAttributeValue(StringTable.ReadTextAt3096Len12(), 1);
            IResultExporter exporter = BenchmarkUtilityFactory.CreateResultExporter();

            // At the Scores level, only the score container is kept. Names lose their spaces
            // ("Overall score" becomes "Overallscore"), and the top element holds exactly 2
            // children.
            XElement scores = exporter.Export(ExportableResult("Set 1", result), ResultExporterDetailLevel.Scores);
            XElement container = scores.Element(StringTable.Њ()).Elements(StringTable.Э()).First();
            Assert.Equal(new[] { "Overallscore:4321", "Overallscoreџ:0.5" }, container.Elements().Select(e => e.Name + ":" + e.Value).ToArray());
            Assert.Equal(2, scores.Element(StringTable.Њ()).Elements().Count());

            // Every level except Scores: names join set, workload and entry parts with separators,
            // with spaces removed ("Set 1" becomes "Set1", "Work load" becomes "Workload"), and
            // end in unit_name, such as "ms_t". The four system entries follow and stay empty when
            // not supplied.
            XElement all = exporter.Export(ExportableResult("Set 1", result), ResultExporterDetailLevel.All & ~ResultExporterDetailLevel.Scores);
            string[] names = all.Element(StringTable.Њ()).Elements().First().Elements().Select(e => e.Name + ":" + e.Value).ToArray();
            Assert.Equal(new[] { "Set1њWorkloadњ1ґ1њms_t:16.5", "Set1њWorkloadњ1Ґ1њn_frames:12", "Set1њWorkloadњ1њfps_fps:ΰ",
                "SystemCPU:Cpu", "SystemGPU:", "SystemOS:", "SystemMemory:" }, names);

            // A copy of the same result in the same workload would produce a duplicate name, so
            // the second one gets a "_1" suffix.
            XElement repeated = exporter.Export(ExportableResult("Set 1", result, new XElement(result)), ResultExporterDetailLevel.PrimaryResults);
            Assert.Equal(new[] { "Set1њWorkloadњњfps_fps", "Set1њWorkloadњњfps_fps_1" },
                repeated.Element(StringTable.Њ()).Elements().First().Elements().Select(e => e.Name.LocalName).ToArray());

            XElement first = ExportableResult("A"), second = ExportableResult("B");
            // With several documents and a tag map, only the middle of the three exported
            // elements, the one for mapped document B, carries the "mine" tag.
            XElement tagged = exporter.Export(new[] { first, second }, new Dictionary<XElement, string> { { second, "mine" } }, ResultExporterDetailLevel.None);
            Assert.Equal(new[] { "", "mine", "" }, tagged.Element(StringTable.Њ()).Elements().Select(e => (string)e.Element(StringTable.ў()) ?? "").ToArray());
        }

        /// <summary>
        /// ISystemInfo stub with fixed answers. Lifecycle calls do nothing and Collecting is false,
        /// so callers get predictable values such as memory 4096 and XML version "1.2".
        /// </summary>
        internal class FixedSystemInfo : ISystemInfo
        {
            public void Init() { }
            public void Init(bool tryElevate) { }
            public void Deinit() { }
            public void Collect() { }
            public bool Collecting { get { return false; } }
            public string GetXML() { return "<SystemInfo/>"; }
            public string GetStyledXML(string style) { return ""; }
            public int GetMultiGPUCount() { return 1; }
            public string GetCPUName() { return "Cpu"; }
            public string GetGPUName() { return "Gpu"; }
            public string GetOperatingSystem() { return "Os"; }
            public ulong GetMemory() { return 4096; }
            public string GetXMLVersion() { return "1.2"; }
            public string GetBinaryVersion() { return "3.4"; }
        }

        [Fact]
        public void ApplicationInfoBuilderAddsInfosSettingsAndIdentifiers()
        {
            IApplicationInfoBuilder builder = BenchmarkUtilityFactory.CreateApplicationInfoBuilder();
            // The Settings block sits inside the benchmark document, where the builder finds the
            // user settings.
            XElement document = new XElement("Benchmark", XElement.Parse(WorkloadTests.SettingsXml("Width", "1280", "Height", "720")));
            builder.SetBenchmarkXml(document);
            builder.AddInfo(ApplicationInfoName.ApplicationName, "Bench");
            builder.AddTimeInfo(ApplicationInfoName.BenchmarkFinishTime, new DateTime(2011, 3, 4, 5, 6, 7));
            // System values are copied into the infos; memory comes back as the string "4096".
            builder.AddSystemInfo(new FixedSystemInfo());
            builder.AddFile("UiCore\\report.html", "/base");

            Assert.Equal("Bench", builder.GetInfo(ApplicationInfoName.ApplicationName));
            Assert.Equal(new DateTime(2011, 3, 4, 5, 6, 7), builder.GetTimeInfo(ApplicationInfoName.BenchmarkFinishTime));
            // A missing time info is null, while a missing text info is an empty string.
            Assert.Null(builder.GetTimeInfo("Missing"));
            Assert.Equal("4096", builder.GetInfo(ApplicationInfoName.SystemMemory));
            Assert.Equal("", builder.GetInfo("Missing"));

            // A second GetBenchmarkXml call must not add another copy of the user settings to the
            // first result. The input document itself is expected to stay without an
            // ApplicationInfos element.
            XElement built = builder.GetBenchmarkXml();
            builder.GetBenchmarkXml();
            Assert.Equal("1280", builder.GetUserSetting("Width"));
            Assert.Single(built.Element(XmlNames.ApplicationInfos).Elements().Where(e => e.Element("Name").Value == "UserSetting_Height"));
            Assert.Equal(Identifier.InstallId, builder.GetInfo(ApplicationInfoName.InstallId));
            Assert.Null(document.Element(XmlNames.ApplicationInfos));
        }

        [Fact]
        public void ResultPackageSavesLoadsAndPostsToTheResultService()
        {
            IResultPackage package = BenchmarkUtilityFactory.CreateResultPackage();
            package.Result = "<Result>1</Result>";
            package.ProductId = "bench";
            package.ReadSystemInfo(new FixedSystemInfo());
            // Save, Clear and Load must round-trip the result, product id and the system info
            // taken from the stub.
            string file = Path.Combine(TempDir(), "result.pkg");
            package.Save(file);
            package.Clear();
            Assert.Equal("", package.Result);
            package.Load(file);
            Assert.Equal(new[] { "<Result>1</Result>", "bench", "<SystemInfo/>", "1.2" },
                new[] { package.Result, package.ProductId, package.SystemInfo, package.SystemInfoVersion });

            // Starts a local result service; its BaseUrl is the address the package posts to.
            using (ResultService.ResultService service = new ResultService.ResultService(0))
            {
                package.SetUrl(ServerChoice.Localhost, service.BaseUrl + "result");
                package.Server = ServerChoice.Localhost;
                package.Post(file);
                // Posting runs in the background. The test polls IsPosting every 10 ms and reads
                // the outcome only after it clears.
                while (package.IsPosting)
                    Thread.Sleep(10);
                Assert.True(package.GetPostSuccess(), package.GetPostError());
                // The service answers with the URL of the stored package, numbered 1, and records
                // the posted Result field.
                Assert.Equal(service.BaseUrl + "result/1", package.GetPostResponseUrl());
                Assert.Equal("<Result>1</Result>", service.Packages.Single()["Result"]);

                package.Server = ServerChoice.Development;
                package.Post();
                while (package.IsPosting)
                    Thread.Sleep(10);
                Assert.False(package.GetPostSuccess());
                Assert.NotEqual("", package.GetPostError());

                package.SetUrl(ServerChoice.Development, service.BaseUrl + "missing");
                package.Post();
                while (package.IsPosting)
                    Thread.Sleep(10);
                Assert.False(package.GetPostSuccess());
                Assert.Contains("404", package.GetPostError());
            }
        }

        [Fact]
        public void FileChecksumsAreKeyedByNameAndRecalculated()
        {
            string dir = TempDir();
            string first = Path.Combine(dir, "a.txt"), second = Path.Combine(dir, "b.txt");
            File.WriteAllText(first, "abc");
            IFileChecksumCalculator calculator = BenchmarkUtilityFactory.CreateFileChecksumCalculator();
            // Both files are registered, though only the first exists yet; the missing one maps to
            // an empty string.
            calculator.AddFiles(new[] { first, second });
            Dictionary<string, string> checksums = calculator.GetChecksums();
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", checksums[first]);
            Assert.Equal("", checksums[second]);

            // GetChecksums fills in the entry that was empty, now the digest of the empty file,
            // but keeps the first file's stored digest of "abc". Only CalculateChecksums
            // recomputes it for "abcd".
            File.WriteAllText(second, "");
            File.WriteAllText(first, "abcd");
            Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", calculator.GetChecksums()[second]);
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", calculator.GetChecksums()[first]);
            calculator.CalculateChecksums();
            Assert.Equal("e2fc714c4727ee9395f324cd2e7f331f", calculator.GetChecksums()[first]);
        }

        [Fact]
        public void TimerMeasuresElapsedMilliseconds()
        {
            ITimer timer = BenchmarkUtilityFactory.CreateTimer();
            timer.Start();
            Thread.Sleep(120);
            timer.Stop();
            // After a 120 ms sleep, Elapsed must be in milliseconds between 100 and 1000, and
            // GetDeviation must fall between 5000 and 20000.
            Assert.InRange(timer.Elapsed(), 100, 1000);
            Assert.InRange(timer.GetDeviation(), 5000, 20000);

            // A run shorter than a millisecond: its deviation is asked for without throwing.
            timer.Start();
            timer.Stop();
            timer.GetDeviation();
        }

        [Fact]
        public void SystemInfoReportsItsStateBeforeInitAndCollect()
        {
            // Both factory variants must behave the same before Init. Text getters return
            // explanatory messages instead of throwing, and the styled XML and binary version
            // mirror the plain ones. Collect and the value getters throw SystemInfoException.
            foreach (ISystemInfo info in new[] { BenchmarkUtilityFactory.CreateSystemInfo(), BenchmarkUtilityFactory.CreateSystemInfo1() })
            {
                Assert.Equal("No system information has been collected; call Collect first.", info.GetXML());
                Assert.Equal(info.GetXML(), info.GetStyledXML("style"));
                Assert.Equal("The version numbers cannot be read before Init.", info.GetXMLVersion());
                Assert.Equal(info.GetXMLVersion(), info.GetBinaryVersion());
                Assert.Equal("The system information is not initialized; call Init first.",
                    Assert.Throws<SystemInfoException>(() => info.Collect()).Message);
                Assert.Throws<SystemInfoException>(() => info.GetCPUName());
                Assert.Throws<SystemInfoException>(() => info.GetMemory());
                Assert.False(info.Collecting);
            }
        }
    }
}
