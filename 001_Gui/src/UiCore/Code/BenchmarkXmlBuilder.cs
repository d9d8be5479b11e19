using System;
using System.Globalization;
using System.IO.IsolatedStorage;
using System.Xml;

namespace UiCore.Code
{
    /// <summary>
    /// Builds the XmlDocument describing a benchmark run: a Benchmark root holding a Settings
    /// element of name/value settings from a Settings object, and a Tests element with one Test per
    /// selected test. Each Test holds one workload, whose settings carry the bin, set name,
    /// workload name, config path and window message id. Values are written as invariant-culture
    /// text, booleans as the XmlNames true/false strings, and the frame output file name as CDATA.
    /// Every helper goes through CreateElement, which appends the new element to its parent at
    /// once, so document order is call order.
    /// </summary>
    public sealed class BenchmarkXmlBuilder
    {
        public BenchmarkXmlBuilder()
        {
        }

        public XmlDocument BuildBenchmarkXml(Settings settings, TestSelection selection)
        {
            XmlDocument doc = new XmlDocument();
            // The declaration is appended before the root, as XML requires.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));

            // XmlDocument allows only one root element, so a second CreateElement call on the same
            // document would throw.
            XmlElement element = CreateElement(doc, "Benchmark");
            // AppendSettings accepts a null selection, but CreateTestElements reads selection
            // directly, so BuildBenchmarkXml needs a non-null one.
            AppendSettings(element, settings, selection);
            CreateTestElements(element, selection, settings);

            return doc;
        }

        public XmlElement AppendSettings(XmlElement parent, Settings settings, TestSelection selection)
        {
            XmlElement appElement = CreateElement(parent, "Settings");

            WriteSetting(appElement, Id.Edition, settings.Edition);
            // Width and Height use the ISetting overload, which takes the name and text from the
            // setting object itself.
            WriteSetting(appElement, settings.Resolution.Width);
            WriteSetting(appElement, settings.Resolution.Height);

            WriteSetting(appElement, Id.ScalingMode, settings.ScalingMode);
            WriteSetting(appElement, Id.MsaaSampleCount, settings.MsaaSampleCount);
            WriteSetting(appElement, Id.TextureFilteringMode, settings.TextureFilteringMode);
            WriteSetting(appElement, Id.MaxAFAnisotropy, settings.MaxAFAnisotropy);
            WriteSetting(appElement, Id.GlobalTessellationFactor, settings.GlobalTessellationFactor);
            WriteSetting(appElement, Id.MaxTessellationFactor, settings.MaxTessellationFactor);
            WriteSetting(appElement, Id.MaxShadowMapSize, settings.MaxShadowMapSize);
            WriteSetting(appElement, Id.ShadowCascadeCount, settings.ShadowCascadeCount);
            WriteSetting(appElement, Id.SurfaceShadowSampleCount, settings.SurfaceShadowSampleCount);
            WriteSetting(appElement, Id.VolumetricSampleCount, settings.VolumetricSampleCount);
            WriteSetting(appElement, Id.AmbientOcclusionDirectionCount, settings.AmbientOcclusionDirectionCount);
            WriteSetting(appElement, Id.AmbientOcclusionStepCount, settings.AmbientOcclusionStepCount);
            WriteSetting(appElement, Id.DepthOfFieldQuality, settings.DofQuality);

            WriteSetting(appElement, Id.EnableFrameOutput, settings.EnableFrameOutput);
            WriteSetting(appElement, Id.FrameOutputFileName, settings.FrameOutputFileName, true);
            WriteSetting(appElement, Id.FrameOutputSequenceBegin, settings.FrameOutputSequenceBegin);
            WriteSetting(appElement, Id.FrameOutputSequenceEnd, settings.FrameOutputSequenceEnd);
            WriteSetting(appElement, Id.FrameOutputFixedFps, settings.FixedFps);

            WriteSetting(appElement, Id.UseRefrast, settings.UseRefrast);

            // LoopCount is written only when exactly one test is selected, as decided by
            // IsSingleTest.
            if (selection != null && selection.IsSingleTest())
            {
                WriteSetting(appElement, Id.LoopCount, settings.LoopCount);
            }

            WriteSetting(appElement, Id.EnableWindowMode, settings.EnableWindowMode);
            WriteSetting(appElement, Id.DebugD3D, settings.DebugD3D);
            WriteSetting(appElement, Id.UseOnlyImmediateContext, settings.UseOnlyImmediateContext);
            WriteSetting(appElement, Id.EnableDebugLog, settings.EnableDebugLog);
            WriteSetting(appElement, Id.GpuCount, settings.GpuCount);
            WriteSetting(appElement, Id.DisableCPUPhysics, settings.DisableCPUPhysics);

            WriteSetting(appElement, Id.EnableVerticalSync, settings.EnableVerticalSync);
            WriteSetting(appElement, Id.EnableTripleBuffering, settings.EnableTripleBuffering);
            WriteSetting(appElement, Id.EnableWireframe, settings.EnableWireframe);
            WriteSetting(appElement, Id.ColorSaturation, settings.ColorSaturation);

            // A new GUID on every call, so two documents built from the same settings differ here.
            WriteSetting(appElement, Id.ResultId, Guid.NewGuid().ToString());

            // IpcTimeout and EnableOnlineMessaging are fixed values here, not read from settings.
            int ipcTimeout = -1;
            WriteSetting(appElement, Id.IpcTimeout, ipcTimeout);
            WriteSetting(appElement, Id.EnableOnlineMessaging, 0);
            return appElement;
        }

        private XmlElement CreateTestElements(XmlElement parent, TestSelection selection, Settings settings)
        {
            XmlElement testsElement = parent.OwnerDocument.CreateElement("Tests");
            parent.AppendChild(testsElement);

            const string hrStr = "hr";
            const string perfStr = "perf";
            const string extremeStr = "extreme";

            // Tests are added in a fixed order, Demo then GameTest1 to GameTest6, each only if
            // selected. Demo uses the hr bin and carries the audio setting; GameTest1 to 4 use
            // perf, and GameTest5 and 6 use extreme.
            if (selection.Demo)
            {
                // AppendTest returns the workload's Settings element, so the settings below go
                // into the workload, not the Test element.
                XmlElement demoElement = AppendTest(testsElement, Id.Demo, hrStr);
                WriteSetting(demoElement, Id.ConfigPath, Resources.BenchmarkXmlBuilder_CreateTestElements_config_demo_xml, false);
                WriteSetting(demoElement, Id.EnableAudio, settings.EnableDemoAudio);

                // The enum member is written as its integer value.
                int windowMessageId = (int)WindowMessageTestIndex.dt1_demo;
                WriteSetting(demoElement, Id.WindowMessageId, windowMessageId);
            }

            if (selection.GameTest1)
            {
                XmlElement gt1Element = AppendTest(testsElement, Id.GameTest1, perfStr);
                WriteSetting(gt1Element, Id.ConfigPath, Resources.BenchmarkXmlBuilder_CreateTestElements_config_gt1_perf_xml, false);
                int windowMessageId = (int)WindowMessageTestIndex.dt1_gt1;
                WriteSetting(gt1Element, Id.WindowMessageId, windowMessageId);
            }

            if (selection.GameTest2)
            {
                XmlElement gt2Element = AppendTest(testsElement, Id.GameTest2, perfStr);
                WriteSetting(gt2Element, Id.ConfigPath, Resources.BenchmarkXmlBuilder_CreateTestElements_config_gt2_perf_xml, false);
                int windowMessageId = (int)WindowMessageTestIndex.dt1_gt2;
                WriteSetting(gt2Element, Id.WindowMessageId, windowMessageId);
            }

            if (selection.GameTest3)
            {
                XmlElement gt3Element = AppendTest(testsElement, Id.GameTest3, perfStr);
                WriteSetting(gt3Element, Id.ConfigPath, Resources.BenchmarkXmlBuilder_CreateTestElements_config_gt3_perf_xml, false);
                int windowMessageId = (int)WindowMessageTestIndex.dt1_gt3;
                WriteSetting(gt3Element, Id.WindowMessageId, windowMessageId);
            }

            if (selection.GameTest4)
            {
                XmlElement gt4Element = AppendTest(testsElement, Id.GameTest4, perfStr);
                WriteSetting(gt4Element, Id.ConfigPath, Resources.BenchmarkXmlBuilder_CreateTestElements_config_gt4_perf_xml, false);
                int windowMessageId = (int)WindowMessageTestIndex.dt1_gt4;
                WriteSetting(gt4Element, Id.WindowMessageId, windowMessageId);
            }

            if (selection.GameTest5)
            {
                XmlElement gt5Element = AppendTest(testsElement, Id.GameTest5, extremeStr);
                WriteSetting(gt5Element, Id.ConfigPath, Resources.BenchmarkXmlBuilder_CreateTestElements_config_gt1_extreme_xml, false);
                int windowMessageId = (int)WindowMessageTestIndex.dt1_gt5;
                WriteSetting(gt5Element, Id.WindowMessageId, windowMessageId);
            }

            if (selection.GameTest6)
            {
                XmlElement gt6Element = AppendTest(testsElement, Id.GameTest6, extremeStr);
                WriteSetting(gt6Element, Id.ConfigPath, Resources.BenchmarkXmlBuilder_CreateTestElements_config_gt2_extreme_xml, false);
                int windowMessageId = (int)WindowMessageTestIndex.dt1_gt6;
                WriteSetting(gt6Element, Id.WindowMessageId, windowMessageId);
            }

            return testsElement;
        }

        /// <summary>
        /// Appends the new element directly to the document, making it the root.
        /// </summary>
        private XmlElement CreateElement(XmlDocument document, string name)
        {
            var element = document.CreateElement(name);
            document.AppendChild(element);
            return element;
        }

        private XmlElement CreateElement(XmlElement parent, string name)
        {
            var element = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(element);
            return element;
        }

        /// <summary>
        /// Clearing first leaves the CDATA section as the element's only content.
        /// </summary>
        private void WriteCDataSection(XmlElement parent, string value)
        {
            // First remove all leftover nodes (so that it is empty)
            ClearChildNodes(parent);
            parent.AppendChild(parent.OwnerDocument.CreateCDataSection(value));
        }

        private void WriteTextNode(XmlElement parent, string value)
        {
            // First remove all leftover nodes (so that it is empty)
            ClearChildNodes(parent);
            parent.AppendChild(parent.OwnerDocument.CreateTextNode(value));
        }

        private void ClearChildNodes(XmlNode node)
        {
            // Removes the last child each time until none remain.
            XmlNode curChild = node.LastChild;
            while (curChild != null)
            {
                node.RemoveChild(curChild);
                curChild = node.LastChild;
            }
        }

        /// <summary>
        /// Every overload writes the same shape: a Setting element with a Name child and a Value
        /// child, appended to parent.
        /// </summary>
        private void WriteSetting(XmlElement parent, string setting, string value)
        {
            var element = CreateElement(parent, XmlNames.Setting);
            var nameElement = CreateElement(element, XmlNames.SettingName);
            WriteTextNode(nameElement, setting);
            var valueElement = CreateElement(element, XmlNames.SettingValue);
            WriteTextNode(valueElement, value);
        }

        private void WriteSetting(XmlElement parent, string setting, int value)
        {
            var element = CreateElement(parent, XmlNames.Setting);
            var nameElement = CreateElement(element, XmlNames.SettingName);
            WriteTextNode(nameElement, setting);
            var valueElement = CreateElement(element, XmlNames.SettingValue);
            // Invariant formatting keeps the text the same on every machine, for example -1 as
            // "-1".
            string valueStr = value.ToString(NumberFormatInfo.InvariantInfo);
            WriteTextNode(valueElement, valueStr);
        }

        private void WriteSetting(XmlElement parent, string setting, float value)
        {
            var element = CreateElement(parent, XmlNames.Setting);
            var nameElement = CreateElement(element, XmlNames.SettingName);
            WriteTextNode(nameElement, setting);
            var valueElement = CreateElement(element, XmlNames.SettingValue);
            // Invariant formatting writes 0.5 as "0.5", never "0,5", on cultures with a comma
            // decimal separator.
            string valueStr = value.ToString(NumberFormatInfo.InvariantInfo);
            WriteTextNode(valueElement, valueStr);
        }
        private void WriteSetting(XmlElement parent, string setting, double value)
        {
            var element = CreateElement(parent, XmlNames.Setting);
            var nameElement = CreateElement(element, XmlNames.SettingName);
            WriteTextNode(nameElement, setting);
            var valueElement = CreateElement(element, XmlNames.SettingValue);
            string valueStr = value.ToString(NumberFormatInfo.InvariantInfo);
            WriteTextNode(valueElement, valueStr);
        }

        private void WriteSetting(XmlElement parent, string setting, bool value)
        {
            var element = CreateElement(parent, XmlNames.Setting);
            var nameElement = CreateElement(element, XmlNames.SettingName);
            WriteTextNode(nameElement, setting);
            var valueElement = CreateElement(element, XmlNames.SettingValue);
            // Booleans are written as the XmlNames true/false strings, not as bool.ToString.
            string valueStr = value ? XmlNames.TrueValue : XmlNames.FalseValue;
            WriteTextNode(valueElement, valueStr);
        }

        private void WriteSetting(XmlElement parent, string setting, string value, bool cdata)
        {
            var element = CreateElement(parent, XmlNames.Setting);
            var nameElement = CreateElement(element, XmlNames.SettingName);
            WriteTextNode(nameElement, setting);
            var valueElement = CreateElement(element, XmlNames.SettingValue);
            if (cdata)
            {
                // CDATA keeps characters such as & and < in the value without escaping them.
                WriteCDataSection(valueElement, value);
            }
            else
            {
                WriteTextNode(valueElement, value);
            }
        }

        private void WriteSetting(XmlElement parent, ISetting setting)
        {
            var settingElem = CreateElement(parent, XmlNames.Setting);
            var nameElem = CreateElement(settingElem, XmlNames.SettingName);
            WriteTextNode(nameElem, setting.Name());
            var valueElem = CreateElement(settingElem, XmlNames.SettingValue);
            WriteTextNode(valueElem, setting.TextValue());
        }

        /// <summary>
        /// Builds Test/Name, then Workloads/Workload with its own Name and Settings. The test name
        /// is also the workload name, SetName and WorkloadName, and workload goes into the Bin
        /// setting.
        /// </summary>
        private XmlElement AppendTest(XmlElement parent, string test, string workload)
        {

            var testElem = CreateElement(parent, XmlNames.Test);
            var nameElem = CreateElement(testElem, XmlNames.TestName);
            WriteTextNode(nameElem, test);
            var workloadsElem = CreateElement(testElem, XmlNames.Workloads);
            var workloadElem = CreateElement(workloadsElem, XmlNames.Workload);
            var nameElement = CreateElement(workloadElem, XmlNames.WorkloadName);
            WriteTextNode(nameElement, test);

            var settingsElem = CreateElement(workloadElem, XmlNames.Settings);
            WriteSetting(settingsElem, Id.Bin, workload, false);
            WriteSetting(settingsElem, Id.SetName, test);
            WriteSetting(settingsElem, Id.WorkloadName, test);
            // Returns the workload's Settings element so callers can add further workload
            // settings.
            return settingsElem;
        }
    }
}
