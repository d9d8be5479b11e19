/*
 * Collects the string names used by the code that builds and reads the run document. Id holds
 * setting and test names, XmlNames holds element names and the literal true and false values, and
 * Resources holds the engine configuration file of each test. WindowMessageTestIndex numbers the
 * tests, and XmlExtensions converts between XmlDocument and XElement by serializing one and
 * parsing the text into the other.
 */
using App.Conversion;

namespace UiCore.Code
{
    /// <summary>
    /// Setting and test names of the run document.
    /// </summary>
    public static class Id
    {
        /// <summary>
        /// Each of these names equals its own identifier and, being const, can serve as a switch
        /// case or attribute argument; changing a value changes the text every user of the constant
        /// sees.
        /// </summary>
        public const string AmbientOcclusionDirectionCount = "AmbientOcclusionDirectionCount";
        public const string AmbientOcclusionStepCount = "AmbientOcclusionStepCount";
        /// <summary>
        /// The only Id taken from elsewhere: as a const bound to Constants.Bin, it requires
        /// Constants.Bin to be a constant too, and its value is fixed at compile time.
        /// </summary>
        public const string Bin = Constants.Bin;
        public const string ColorSaturation = "ColorSaturation";
        public const string ConfigPath = "ConfigPath";
        public const string DebugD3D = "DebugD3D";
        public const string Demo = "Demo";
        public const string DepthOfFieldQuality = "DepthOfFieldQuality";
        public const string DisableCPUPhysics = "DisableCPUPhysics";
        public const string Edition = "Edition";
        public const string EnableAudio = "EnableAudio";
        public const string EnableDebugLog = "EnableDebugLog";
        public const string EnableFrameOutput = "EnableFrameOutput";
        public const string EnableOnlineMessaging = "EnableOnlineMessaging";
        public const string EnableTripleBuffering = "EnableTripleBuffering";
        public const string EnableVerticalSync = "EnableVerticalSync";
        public const string EnableWindowMode = "EnableWindowMode";
        public const string EnableWireframe = "EnableWireframe";
        public const string FrameOutputFileName = "FrameOutputFileName";
        public const string FrameOutputFixedFps = "FrameOutputFixedFps";
        public const string FrameOutputSequenceBegin = "FrameOutputSequenceBegin";
        public const string FrameOutputSequenceEnd = "FrameOutputSequenceEnd";
        public const string GameTest1 = "GameTest1";
        public const string GameTest2 = "GameTest2";
        public const string GameTest3 = "GameTest3";
        public const string GameTest4 = "GameTest4";
        public const string GameTest5 = "GameTest5";
        public const string GameTest6 = "GameTest6";
        public const string GlobalTessellationFactor = "GlobalTessellationFactor";
        public const string GpuCount = "GpuCount";
        public const string IpcTimeout = "IpcTimeout";
        public const string LoopCount = "LoopCount";
        public const string MaxAFAnisotropy = "MaxAFAnisotropy";
        public const string MaxShadowMapSize = "MaxShadowMapSize";
        public const string MaxTessellationFactor = "MaxTessellationFactor";
        public const string MsaaSampleCount = "MsaaSampleCount";
        public const string ResultId = "ResultId";
        public const string ScalingMode = "ScalingMode";
        public const string SetName = "SetName";
        public const string ShadowCascadeCount = "ShadowCascadeCount";
        public const string SurfaceShadowSampleCount = "SurfaceShadowSampleCount";
        public const string TextureFilteringMode = "TextureFilteringMode";
        public const string UseOnlyImmediateContext = "UseOnlyImmediateContext";
        public const string UseRefrast = "UseRefrast";
        public const string VolumetricSampleCount = "VolumetricSampleCount";
        public const string WindowMessageId = "WindowMessageId";
        public const string WorkloadName = "WorkloadName";
    }

    /// <summary>
    /// The test a window message belongs to.
    /// </summary>
    public enum WindowMessageTestIndex
    {
        /// <summary>
        /// Values follow declaration order from 0, so dt1_demo is 0 and dt1_gtN is N, up to dt1_gt6
        /// at 6; inserting or reordering members renumbers every later test.
        /// </summary>
        dt1_demo,
        dt1_gt1,
        dt1_gt2,
        dt1_gt3,
        dt1_gt4,
        dt1_gt5,
        dt1_gt6
    }

    /// <summary>
    /// Element names of the run document, the same names that BenchmarkRun, ResultBuilder and
    /// ResultExporter read.
    /// </summary>
    internal static class XmlNames
    {
        /// <summary>
        /// Unlike the Id constants, these are static readonly, filled when XmlNames is first used,
        /// so they can't appear in switch cases; Settings and Setting mirror
        /// App.Conversion.XmlNames, and the rest come from Constants and StringTable.
        /// </summary>
        public static readonly string Settings = App.Conversion.XmlNames.Settings;
        public static readonly string Setting = App.Conversion.XmlNames.Setting;
        public static readonly string SettingName = Constants.Name;
        public static readonly string SettingValue = Constants.Value;
        public static readonly string Test = StringTable.а();
        /// <summary>
        /// TestName and WorkloadName come from the same StringTable call.
        /// </summary>
        public static readonly string TestName = StringTable.ReadTextAt474Len8();
        public static readonly string Workloads = StringTable.ѓ();
        public static readonly string Workload = StringTable.б();
        public static readonly string WorkloadName = StringTable.ReadTextAt474Len8();
        /// <summary>
        /// Lowercase, unlike bool.ToString(), which gives "True" and "False", so text written from
        /// a bool that way would not equal these.
        /// </summary>
        public const string TrueValue = "true";
        public const string FalseValue = "false";
    }

    /// <summary>
    /// The engine configuration file of each test.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Relative paths with forward slashes: performance files for the demo and gt1 to gt4,
        /// extreme files for gt1 and gt2.
        /// </summary>
        public const string BenchmarkXmlBuilder_CreateTestElements_config_demo_xml = "config/demo.xml";
        public const string BenchmarkXmlBuilder_CreateTestElements_config_gt1_perf_xml = "config/gt1_perf.xml";
        public const string BenchmarkXmlBuilder_CreateTestElements_config_gt2_perf_xml = "config/gt2_perf.xml";
        public const string BenchmarkXmlBuilder_CreateTestElements_config_gt3_perf_xml = "config/gt3_perf.xml";
        public const string BenchmarkXmlBuilder_CreateTestElements_config_gt4_perf_xml = "config/gt4_perf.xml";
        public const string BenchmarkXmlBuilder_CreateTestElements_config_gt1_extreme_xml = "config/gt1_extreme.xml";
        public const string BenchmarkXmlBuilder_CreateTestElements_config_gt2_extreme_xml = "config/gt2_extreme.xml";
    }

    public static class XmlExtensions
    {
        /// <summary>
        /// Converts by writing OuterXml and parsing it again, so the XElement is a separate copy
        /// that later edits don't reach; a document with no root element makes Parse throw an
        /// XmlException.
        /// </summary>
        public static System.Xml.Linq.XElement ToXElement(this System.Xml.XmlDocument document)
        {
            return System.Xml.Linq.XElement.Parse(document.OuterXml);
        }

        /// <summary>
        /// Also a text round trip: the result is a new document unlinked from the element, and
        /// because ToString emits no XML declaration, the document has none.
        /// </summary>
        public static System.Xml.XmlDocument ToXmlDocument(this System.Xml.Linq.XElement element)
        {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.LoadXml(element.ToString());
            return document;
        }
    }
}
