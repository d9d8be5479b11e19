/*
 * Translates the GUI's saved user settings and launch choice into the core engine's settings and
 * test-selection objects. ConvertSettings fills edition, debug flags and GPU count, then branches
 * on the launch type. Full, Benchmark and Demo get a forced preset, while Advanced and
 * ImageQuality go through ConvertAdvancedSettings; ImageQuality also reads frame-output fields
 * straight from the window. ConvertTestSelection separately picks which game tests and demo run
 * for the same launch type. The Evaluate methods map small 1-based slider or combo indices onto
 * engine values, and most of them send any unlisted index to their top value.
 */
using System;
using System.Linq;

namespace Gui.Code
{
    /// <summary>
    /// Launch mode chosen in the GUI; both converters branch on it to decide between a fixed
    /// preset, user-tuned settings or frame capture, and which tests to run.
    /// </summary>
    enum LaunchType
    {
        Full,
        Benchmark,
        Demo,
        Advanced,
        ImageQuality
    }

    /// <summary>
    /// Preset picked for preset-driven launches; ConvertSettings has no branch for Custom, so
    /// Custom ends up with the Extreme preset.
    /// </summary>
    enum PresetType
    {
        Entry,
        Performance,
        Extreme,
        Custom
    }

    /// <summary>
    /// Stateless converter; each call builds and returns a new core object and does not keep the
    /// settings or the window.
    /// </summary>
    internal sealed class UiCoreConverter
    {
        /// <summary>
        /// The window is read only on the ImageQuality path, and systemInfo only when GpuCount is
        /// not positive and ScanSystemInfo is set.
        /// </summary>
        public UiCore.Code.Settings ConvertSettings(Properties.Settings settings, LaunchType launchType, PresetType presetType, Window1 window, Minotec.BenchmarkUtility.ISystemInfo systemInfo)
        {
            UiCore.Code.Settings coreSettings = new UiCore.Code.Settings();
            // Edition values outside 0 to 3 match no case, so this method leaves Edition
            // unassigned.
            switch (settings.Edition)
            {
            case 0:
                coreSettings.Edition = "basic";
                break;

            case 1:
                coreSettings.Edition = "advanced";
                break;

            case 2:
                coreSettings.Edition = "professional";
                break;

            case 3:
                coreSettings.Edition = "developer";
                break;
            }

            coreSettings.DebugD3D = settings.DebugD3D;
            coreSettings.UseOnlyImmediateContext = settings.ImmediateContext;
            coreSettings.EnableDebugLog = settings.EnableDebugLog;
            coreSettings.DisableCPUPhysics = settings.DisableCPUPhysics;

            // A positive stored count wins over detection; a zero or negative count falls back to
            // scanning the system, and to 1 when scanning is off.
            if (settings.GpuCount > 0)
            {
                coreSettings.GpuCount = settings.GpuCount;
            }
            else if (settings.ScanSystemInfo)
            {
                coreSettings.GpuCount = systemInfo.GetMultiGPUCount();
            }
            else
            {
                coreSettings.GpuCount = 1;
            }

            // Preset-driven launches ignore the individual quality settings that the Advanced path
            // copies.
            if (launchType == LaunchType.Full || launchType == LaunchType.Benchmark || launchType == LaunchType.Demo)
            {
                if (presetType == PresetType.Entry)
                {
                    coreSettings.forcePreset(new UiCore.Code.Preset(UiCore.Code.Preset.Enum.Entry));
                }
                else if (presetType == PresetType.Performance)
                {
                    coreSettings.forcePreset(new UiCore.Code.Preset(UiCore.Code.Preset.Enum.Performance));
                }
                else
                {
                    // Reached for Extreme and also for Custom.
                    coreSettings.forcePreset(new UiCore.Code.Preset(UiCore.Code.Preset.Enum.Extreme));
                }
            }
            else if (launchType == LaunchType.Advanced)
            {
                ConvertAdvancedSettings(settings, coreSettings);
            }
            else if (launchType == LaunchType.ImageQuality)
            {
                // Image-quality capture starts from the same advanced settings and then adds frame
                // output on top.
                ConvertAdvancedSettings(settings, coreSettings);
                coreSettings.EnableFrameOutput = true;
                coreSettings.FrameOutputFileName = window.OutputFile.Text;

                // IsChecked is a nullable bool, and Value throws if the checkbox reports no state.
                if (window.SingleFrameMode.IsChecked.Value)
                {
                    // int.Parse throws on text that is not an integer, so a bad frame field aborts
                    // the whole conversion.
                    coreSettings.FrameOutputSequenceBegin = int.Parse(window.FrameNumber.Text);
                    // Single-frame mode is a sequence whose begin and end are the same frame, e.g.
                    // frame 120 gives the range 120 to 120.
                    coreSettings.FrameOutputSequenceEnd = coreSettings.FrameOutputSequenceBegin;
                }
                else
                {
                    coreSettings.FrameOutputSequenceBegin = int.Parse(window.FrameSequenceBegin.Text);
                    coreSettings.FrameOutputSequenceEnd = int.Parse(window.FrameSequenceEnd.Text);
                }


                // double.Parse follows the current culture, so the decimal separator typed in the
                // field must match it.
                coreSettings.FixedFps = double.Parse(window.FixedFps.Text);

                coreSettings.UseRefrast = settings.UseRefrast;
            }

            return coreSettings;
        }

        /// <summary>
        /// Copies each user-tuned quality field into coreSettings, turning stored slider indices
        /// into engine values through the Evaluate methods below.
        /// </summary>
        private void ConvertAdvancedSettings(Properties.Settings settings, UiCore.Code.Settings coreSettings)
        {
            coreSettings.Resolution = MakeResolution(settings);
            coreSettings.MsaaSampleCount = EvaluateMsaaSampleCount(settings.MsaaSampleCount);

            // A filtering index outside 0 to 2 leaves TextureFilteringMode as this method found
            // it.
            switch (settings.TextureFilteringMode)
            {
            case 0:
                coreSettings.TextureFilteringMode = "bilinear";
                break;

            case 1:
                coreSettings.TextureFilteringMode = "trilinear";
                break;

            case 2:
                coreSettings.TextureFilteringMode = "anisotropic";
                break;
            }

            coreSettings.MaxAFAnisotropy = EvaluateMaxAFAnisotropy(settings.MaxAFAnisotropy);

            coreSettings.TextureSize = EvaluateTextureSize(settings.TextureSize);
            coreSettings.GlobalTessellationFactor = EvaluateGlobalTessellationFactor(settings.GlobalTessellationFactor);
            coreSettings.MaxTessellationFactor = EvaluateMaxTessellationFactor(settings.MaxTessellationFactor);
            coreSettings.MaxShadowMapSize = EvaluateMaxShadowMapSize(settings.MaxShadowMapSize);
            coreSettings.ShadowCascadeCount = EvaluateShadowCascadeCount(settings.ShadowCascadeCount);
            coreSettings.SurfaceShadowSampleCount = EvaluateSurfaceShadowSampleCount(settings.SurfaceShadowSampleCount);
            coreSettings.VolumetricSampleCount = EvaluateVolumetricSampleCount(settings.VolumetricIlluminationQuality);
            // Direction count and step count both come from the single AmbientOcclusionQuality
            // setting; quality 2, for example, gives 5 directions and 4 steps.
            coreSettings.AmbientOcclusionDirectionCount = EvaluateAmbientOcclusionDirectionCount(settings.AmbientOcclusionQuality);
            coreSettings.AmbientOcclusionStepCount = EvaluateAmbientOcclusionStepCount(settings.AmbientOcclusionQuality);
            coreSettings.DofQuality = EvaluateDepthOfFieldQuality(settings.DofQuality);

            coreSettings.EnableWindowMode = settings.EnableWindowMode;
            coreSettings.EnableVerticalSync = settings.EnableVerticalSync;
            coreSettings.EnableTripleBuffering = settings.EnableTripleBuffering;
            coreSettings.EnableWireframe = settings.EnableWireframe;
            coreSettings.EnableDemoAudio = settings.EnableDemoAudio;
            coreSettings.Loop = settings.Loop;
            // Color saturation is stored as tenths in an int.
            coreSettings.ColorSaturation = EvaluateColorSaturation(settings.ColorSaturation);
        }

        /// <summary>
        /// Builds which game tests and the demo run; it must be called with the same launch type as
        /// ConvertSettings so the tests match the settings produced.
        /// </summary>
        public UiCore.Code.TestSelection ConvertTestSelection(Properties.Settings settings, LaunchType launchType)
        {
            UiCore.Code.TestSelection testSelection = new UiCore.Code.TestSelection();
            if (launchType == LaunchType.Full)
            {
                testSelection.GameTest1 = true;
                testSelection.GameTest2 = true;
                testSelection.GameTest3 = true;
                testSelection.GameTest4 = true;
                testSelection.GameTest5 = true;
                testSelection.GameTest6 = true;
                testSelection.Demo = true;
            }
            else if (launchType == LaunchType.Benchmark)
            {
                testSelection.GameTest1 = true;
                testSelection.GameTest2 = true;
                testSelection.GameTest3 = true;
                testSelection.GameTest4 = true;
                testSelection.GameTest5 = true;
                testSelection.GameTest6 = true;
                testSelection.Demo = false;
            }
            else if (launchType == LaunchType.Demo)
            {
                testSelection.GameTest1 = false;
                testSelection.GameTest2 = false;
                testSelection.GameTest3 = false;
                testSelection.GameTest4 = false;
                testSelection.GameTest5 = false;
                testSelection.GameTest6 = false;
                testSelection.Demo = true;
            }
            else if (launchType == LaunchType.ImageQuality)
            {
                // Only one timeline runs for frame capture, so at most one of game tests 1 to 4 is
                // set; other indices set none, and the remaining flags, Demo included, keep what
                // the new TestSelection holds.
                switch (settings.SelectedFrameOutputTimeline)
                {
                case 0:
                    testSelection.GameTest1 = true;
                    break;

                case 1:
                    testSelection.GameTest2 = true;
                    break;

                case 2:
                    testSelection.GameTest3 = true;
                    break;

                case 3:
                    testSelection.GameTest4 = true;
                    break;
                }
            }
            else if (launchType == LaunchType.Advanced)
            {
                // Advanced mode follows the user's own checkboxes exactly.
                testSelection.GameTest1 = settings.IsGameTest1Checked;
                testSelection.GameTest2 = settings.IsGameTest2Checked;
                testSelection.GameTest3 = settings.IsGameTest3Checked;
                testSelection.GameTest4 = settings.IsGameTest4Checked;
                testSelection.GameTest5 = settings.IsGameTest5Checked;
                testSelection.GameTest6 = settings.IsGameTest6Checked;
                testSelection.Demo = settings.IsDemoChecked;
            }
            else
            {
                // Every named LaunchType is handled above, so this branch only catches values
                // outside the enum, such as a cast integer, and treats them like Benchmark.
                testSelection.GameTest1 = true;
                testSelection.GameTest2 = true;
                testSelection.GameTest3 = true;
                testSelection.GameTest4 = true;
                testSelection.GameTest5 = true;
                testSelection.GameTest6 = true;
                testSelection.Demo = false;
            }

            return testSelection;
        }

        /// <summary>
        /// An index at or past the end of the device's resolution list is clamped to the last
        /// entry; with 5 resolutions, a stored index of 7 becomes 4.
        /// </summary>
        private UiCore.Code.Resolution MakeResolution(Properties.Settings settings)
        {
            int selectedResolutionIndex = settings.ResolutionSelectedIndex;
            if (selectedResolutionIndex >= UiCore.Code.GraphicsDeviceCaps.Instance.Resolutions.Count)
            {
                selectedResolutionIndex = UiCore.Code.GraphicsDeviceCaps.Instance.Resolutions.Count - 1;
            }
            return UiCore.Code.GraphicsDeviceCaps.Instance.Resolutions[selectedResolutionIndex];
        }

        /// <summary>
        /// Returns the feature level reported by the shared device caps instance; the settings
        /// argument is not read.
        /// </summary>
        private UiCore.Code.DxFeatureLevel MakeDxFeatureLevel(Properties.Settings settings)
        {
            return UiCore.Code.GraphicsDeviceCaps.Instance.DxFeatureLevel;
        }

        /// <summary>
        /// Computes 2 raised to power by shifting left once per loop pass; power 3 gives 8, and
        /// zero or negative powers give 1.
        /// </summary>
        private int Exp2(int power)
        {
            int result = 1;
            while (--power >= 0)
                result <<= 1;

            return result;
        }

        /// <summary>
        /// Index n for 1 to 4 gives 2 to the power n minus 1 samples (3 gives 4); any other value,
        /// including 0, gives 16.
        /// </summary>
        public int EvaluateMsaaSampleCount(int setting)
        {
            switch (setting)
            {
                case 1: return 1;
                case 2: return 2;
                case 3: return 4;
                case 4: return 8;
                default: return 16;
            }
        }

        /// <summary>
        /// Indices 1 to 4 give 2, 4, 8 and 16; anything else also gives 16.
        /// </summary>
        public int EvaluateMaxAFAnisotropy(int setting)
        {
            switch (setting)
            {
                case 1: return 2;
                case 2: return 4;
                case 3: return 8;
                case 4: return 16;
                default: return 16;
            }
        }

        /// <summary>
        /// Every input, listed or not, returns 2.
        /// </summary>
        public int EvaluateTextureSize(int setting)
        {
            switch (setting)
            {
                case 1: return 2;
                case 2: return 2;
                case 3: return 2;
                default: return 2;
            }
        }

        /// <summary>
        /// Indices 1 to 10 step by 0.1 from 0.6 to 1.5 (index 4 gives 0.9); any other value jumps
        /// to 2.0.
        /// </summary>
        public float EvaluateGlobalTessellationFactor(int setting)
        {
            switch (setting)
            {
                case 1: return 0.6f;
                case 2: return 0.7f;
                case 3: return 0.8f;
                case 4: return 0.9f;
                case 5: return 1.0f;
                case 6: return 1.1f;
                case 7: return 1.2f;
                case 8: return 1.3f;
                case 9: return 1.4f;
                case 10: return 1.5f;
                default: return 2.0f;
            }
        }

        /// <summary>
        /// Indices 1 to 10 give index plus 5 (index 3 gives 8); any other value gives 20.
        /// </summary>
        public float EvaluateMaxTessellationFactor(int setting)
        {
            switch (setting)
            {
                case 1: return 6.0f;
                case 2: return 7.0f;
                case 3: return 8.0f;
                case 4: return 9.0f;
                case 5: return 10.0f;
                case 6: return 11.0f;
                case 7: return 12.0f;
                case 8: return 13.0f;
                case 9: return 14.0f;
                case 10: return 15.0f;
                default: return 20.0f;
            }
        }

        /// <summary>
        /// Indices 1 to 3 give 1024 doubled once per step above 1 (index 2 gives 2048); any other
        /// value gives 8192.
        /// </summary>
        public int EvaluateMaxShadowMapSize(int setting)
        {
            switch (setting)
            {
                case 1: return 1024;
                case 2: return 2048;
                case 3: return 4096;
                default: return 8192;
            }
        }

        /// <summary>
        /// Indices 1 to 3 give index minus 1 cascades, so index 1 gives none; any other value gives
        /// 3.
        /// </summary>
        public int EvaluateShadowCascadeCount(int setting)
        {
            switch (setting)
            {
                case 1: return 0;
                case 2: return 1;
                case 3: return 2;
                default: return 3;
            }
        }

        /// <summary>
        /// Indices 1 to 5 give 2 to the power index minus 1 (index 4 gives 8); any other value
        /// gives 32.
        /// </summary>
        public int EvaluateSurfaceShadowSampleCount(int setting)
        {
            switch (setting)
            {
                case 1: return 1;
                case 2: return 2;
                case 3: return 4;
                case 4: return 8;
                case 5: return 16;
                default: return 32;
            }
        }

        /// <summary>
        /// Despite the name, this returns a fractional multiplier: 0.75 at index 1, uneven steps up
        /// to 1.0 at index 5, then 0.1 steps to 1.5 at index 10, and 2.0 otherwise.
        /// </summary>
        public float EvaluateVolumetricSampleCount(int setting)
        {
            switch (setting)
            {
                case 1: return 0.75f;
                case 2: return 0.8f;
                case 3: return 0.9f;
                case 4: return 0.95f;
                case 5: return 1.0f;
                case 6: return 1.1f;
                case 7: return 1.2f;
                case 8: return 1.3f;
                case 9: return 1.4f;
                case 10: return 1.5f;
                default: return 2.0f;
            }
        }

        /// <summary>
        /// Indices 1 to 3 give index plus 3 directions; any other value gives 7.
        /// </summary>
        public int EvaluateAmbientOcclusionDirectionCount(int setting)
        {
            switch (setting)
            {
                case 1: return 4;
                case 2: return 5;
                case 3: return 6;
                default: return 7;
            }
        }

        /// <summary>
        /// Indices 1 to 3 give index plus 2 steps; any other value gives 6.
        /// </summary>
        public int EvaluateAmbientOcclusionStepCount(int setting)
        {
            switch (setting)
            {
                case 1: return 3;
                case 2: return 4;
                case 3: return 5;
                default: return 6;
            }
        }

        /// <summary>
        /// Indices 1 to 3 give levels 0 to 2; any other value gives 3.
        /// </summary>
        public int EvaluateDepthOfFieldQuality(int setting)
        {
            switch (setting)
            {
                case 1: return 0;
                case 2: return 1;
                case 3: return 2;
                default: return 3;
            }
        }

        public float EvaluateColorSaturation(int setting)
        {
            // Dividing by a float literal keeps the fraction, so 12 gives 1.2 rather than the
            // integer result 1.
            return setting / 10.0f;
        }
    }
}
