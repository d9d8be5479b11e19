/*
 * Builds the settings and the test selection for the benchmark core from the saved GUI settings,
 * the launch type and, for image quality runs, text typed into the main window. ConvertSettings
 * fills the fields shared by every launch. It then either forces a fixed preset for full,
 * benchmark and demo runs, or copies each detailed option through ConvertAdvancedSettings, whose
 * Evaluate methods turn small slider indexes into concrete values. ConvertTestSelection separately
 * chooses which game tests and whether the demo run for the same launch type. Adapter and
 * resolution data come from the shared GraphicsDeviceCaps instance, so its resolution list must be
 * filled before an advanced or image quality conversion.
 */
using System;
using System.Linq;
using System.Globalization;
using Minotec.BenchmarkUtility;

namespace Gui.Code
{
    /// <summary>
    /// Converts GUI settings to uicore settings.
    /// </summary>
    internal sealed class UiCoreConverter
    {
        // Settings
        public UiCore.Code.Settings ConvertSettings(Gui.Properties.Settings settings, LaunchType launchType, PresetType presetType, Window1 window, ISystemInfo systemInfo)
        {
            // Starts from a fresh core settings object, so any field that a branch below does not
            // assign keeps whatever value that object starts with.
            UiCore.Code.Settings coreSettings = new UiCore.Code.Settings();

            // Parsing with the invariant culture makes text such as "2.5" read the same way
            // whatever the user's regional settings are.
            NumberFormatInfo numberFormat = CultureInfo.InvariantCulture.NumberFormat;
            const NumberStyles intStyles = NumberStyles.Integer;
            // Allows a decimal point and surrounding spaces but no sign, exponent or thousands
            // separator, so "-1" or "1,000" makes double.Parse throw FormatException.
            const NumberStyles doubleStyles = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowDecimalPoint;

            // Indexes 0 to 3 map to edition names; any other index matches no case and leaves
            // Edition unassigned.
            switch (settings.Edition)
            {
                case 0: coreSettings.Edition = "basic"; break;
                case 1: coreSettings.Edition = "advanced"; break;
                case 2: coreSettings.Edition = "professional"; break;
                case 3: coreSettings.Edition = "developer"; break;
            }

            // The adapter identity is taken from the device caps instance, not from the saved
            // settings.
            coreSettings.DxgiAdapterLuid = UiCore.Code.GraphicsDeviceCaps.Instance.AdapterLuid;
            coreSettings.DebugD3D = settings.DebugD3D;
            coreSettings.UseOnlyImmediateContext = settings.UseOnlyImmediateContext;
            coreSettings.EnableDebugLog = settings.EnableDebugLog;
            coreSettings.DisableCPUPhysics = settings.DisableCPUPhysics;

            // Only indexes 0 and 1 are mapped; any other value leaves ScalingMode unassigned.
            switch (settings.ScalingModeSelectedIndex)
            {
                case 0: coreSettings.ScalingMode = "centered"; break;
                case 1: coreSettings.ScalingMode = "stretched"; break;
            }

            // Get default GPU count, and use that if forced parameter wasn't given
            coreSettings.GpuCount = systemInfo.GetMultiGPUCount();
            // A forced count above zero replaces the detected count; zero or a negative value
            // keeps what GetMultiGPUCount returned.
            if (settings.GpuCount > 0)
                coreSettings.GpuCount = settings.GpuCount;
                        
            // Launch type specific settings
            if (launchType == LaunchType.Full || launchType == LaunchType.Benchmark || launchType == LaunchType.Demo)
            {
                // Any preset other than Entry or Performance gets Extreme.
                if (presetType == PresetType.Entry)
                    coreSettings.forcePreset(new UiCore.Code.Preset(UiCore.Code.Preset.Enum.Entry));
                else if (presetType == PresetType.Performance)
                    coreSettings.forcePreset(new UiCore.Code.Preset(UiCore.Code.Preset.Enum.Performance));
                else
                    coreSettings.forcePreset(new UiCore.Code.Preset(UiCore.Code.Preset.Enum.Extreme));
            } 
            else if (launchType == LaunchType.Advanced)
            {
                // Advanced launches take every detailed option from the saved settings and force
                // no preset.
                ConvertAdvancedSettings(settings, coreSettings, window);
            }
            else if (launchType == LaunchType.ImageQuality)
            {
                // Image quality runs reuse the advanced mapping, then add frame output fields on
                // top of it.
                ConvertAdvancedSettings(settings, coreSettings, window);

                // Image quality mode specific settings
                coreSettings.EnableFrameOutput = true;
                // The output path is read straight from the text box, not from the saved settings.
                coreSettings.FrameOutputFileName = window.OutputPathTextBox.Text;
                // Reading Value on the nullable IsChecked throws InvalidOperationException if the
                // radio button is in the indeterminate (null) state.
                if (window.RenderScaleRadio.IsChecked.Value == true)
                {
                    // In render scale mode a single frame is written: begin and end both come from
                    // the first box, so typing 120 gives begin 120 and end 120. Non-numeric text
                    // makes int.Parse throw FormatException.
                    coreSettings.FrameOutputSequenceBegin = int.Parse(window.FirstValueTextBox.Text, intStyles, numberFormat);
                    coreSettings.FrameOutputSequenceEnd = coreSettings.FrameOutputSequenceBegin;
                }
                else
                {
                    // In range mode the second and third boxes give the sequence bounds, each
                    // parsed as an invariant-culture integer.
                    coreSettings.FrameOutputSequenceBegin = int.Parse(window.SecondValueTextBox.Text, intStyles, numberFormat);
                    coreSettings.FrameOutputSequenceEnd = int.Parse(window.ThirdValueTextBox.Text, intStyles, numberFormat);
                    // Ensure the end isn't smaller than begin
                    coreSettings.FrameOutputSequenceEnd = Math.Max(coreSettings.FrameOutputSequenceEnd,
                                                                   coreSettings.FrameOutputSequenceBegin);
                }
                // The fixed frame rate is parsed from the render scale box for both modes, so that
                // box must hold a valid unsigned decimal number in either mode.
                coreSettings.FixedFps = double.Parse(window.RenderScaleTextBox.Text, doubleStyles, numberFormat);
                // Only image quality launches copy UseRefrast; every other launch type leaves it
                // at its starting value.
                coreSettings.UseRefrast = settings.UseRefrast;
            }

            // Full, benchmark and demo results carry only the common fields plus the forced
            // preset.
            return coreSettings;
        }

        /// <summary>
        /// Fills the detailed core fields from the saved settings; each Evaluate call turns a
        /// slider index into the value the core expects.
        /// </summary>
        private void ConvertAdvancedSettings(Gui.Properties.Settings settings, UiCore.Code.Settings coreSettings, Window1 window)
        {
            // The window argument is passed through to MakeResolution, which reads only the saved
            // index and the device caps.
            coreSettings.Resolution = MakeResolution(settings, window);

            // Graphics
            coreSettings.MsaaSampleCount = EvaluateMsaaSampleCount(settings.MsaaSampleCount);
            // Indexes 0 to 2 choose the filter name; other values leave TextureFilteringMode
            // unassigned.
            switch (settings.TextureFilteringMode)
            {
                case 0: coreSettings.TextureFilteringMode = "bilinear"; break;
                case 1: coreSettings.TextureFilteringMode = "trilinear"; break;
                case 2: coreSettings.TextureFilteringMode = "anisotropic"; break;
            }
            // Anisotropy indexes 1 to 4 give 2, 4, 8 and 16, and any other index also yields 16.
            coreSettings.MaxAFAnisotropy = EvaluateMaxAFAnisotropy(settings.MaxAFAnisotropy);

            // Level of Detail
            coreSettings.TextureSize = EvaluateTextureSize(settings.TextureSize);
            // The global and maximum tessellation factors are mapped from two separate saved
            // settings.
            coreSettings.GlobalTessellationFactor = EvaluateGlobalTessellationFactor(settings.GlobalTessellationFactor);
            coreSettings.MaxTessellationFactor = EvaluateMaxTessellationFactor(settings.MaxTessellationFactor);

            // Shadow Quality
            coreSettings.MaxShadowMapSize = EvaluateMaxShadowMapSize(settings.MaxShadowMapSize);
            // Cascade count is one less than the index for 1 to 3, and 3 for any other index.
            coreSettings.ShadowCascadeCount = EvaluateShadowCascadeCount(settings.ShadowCascadeCount);
            coreSettings.SurfaceShadowSampleCount = EvaluateSurfaceShadowSampleCount(settings.SurfaceShadowSampleCount);

            // Illumination Quality
            coreSettings.VolumetricSampleCount = EvaluateVolumetricSampleCount(settings.VolumetricIlluminationQuality);
            // The direction count and the step count both come from the single ambient occlusion
            // quality setting; index 2, for example, gives 5 directions and 4 steps.
            coreSettings.AmbientOcclusionDirectionCount = EvaluateAmbientOcclusionDirectionCount(settings.AmbientOcclusionQuality);
            coreSettings.AmbientOcclusionStepCount = EvaluateAmbientOcclusionStepCount(settings.AmbientOcclusionQuality);
            // The depth of field index is shifted down by one for 1 to 3, and any other value
            // gives the top level 3.
            coreSettings.DofQuality = EvaluateDepthOfFieldQuality(settings.DofQuality);

            // Gameplay
            coreSettings.EnableWindowMode = settings.EnableWindowMode;
            // Window mode, vertical sync, triple buffering and wireframe are plain on/off values
            // copied without change.
            coreSettings.EnableVerticalSync = settings.EnableVerticalSync;
            
            coreSettings.EnableTripleBuffering = settings.EnableTripleBuffering;
            coreSettings.EnableWireframe = settings.EnableWireframe;

            // Audio
            coreSettings.EnableDemoAudio = settings.EnableDemoAudio;
            // Negate because "loop forever" actually have to pass in 0
            coreSettings.LoopCount = settings.Loop ? 0 : 1;

            // Image Quality
            coreSettings.ColorSaturation = EvaluateColorSaturation(settings.ColorSaturation);
        }

        // Testselection
        public UiCore.Code.TestSelection ConvertTestSelection(Gui.Properties.Settings settings, LaunchType launchType)
        {
            // Flags that a branch below does not set keep the values the new selection object
            // starts with.
            UiCore.Code.TestSelection selection = new UiCore.Code.TestSelection();

            // Full runs every game test and the demo; Benchmark below runs every game test without
            // the demo.
            if (launchType == LaunchType.Full)
            {
                // Run everything
                selection.GameTest1 = true;
                selection.GameTest2 = true;
                selection.GameTest3 = true;
                selection.GameTest4 = true;
                selection.GameTest5 = true;
                selection.GameTest6 = true;
                selection.Demo = true;
            }
            else if (launchType == LaunchType.Benchmark)
            {
                // Run everything but demo
                selection.GameTest1 = true;
                selection.GameTest2 = true;
                selection.GameTest3 = true;
                selection.GameTest4 = true;
                selection.GameTest5 = true;
                selection.GameTest6 = true;
                selection.Demo = false;
            }
            else if (launchType == LaunchType.Demo)
            {
                // Run the demo
                selection.GameTest1 = false;
                selection.GameTest2 = false;
                selection.GameTest3 = false;
                selection.GameTest4 = false;
                selection.GameTest5 = false;
                selection.GameTest6 = false;
                selection.Demo = true;
            }
            else if (launchType == LaunchType.ImageQuality)
            {
                // Image quality mode specific settings
                switch (settings.SelectedFrameOutputTimeline)
                {
                    // Only timelines 0 to 3 choose a test, and only that one flag is set true; any
                    // other index sets no flag at all.
                    case 0: selection.GameTest1 = true; break;
                    case 1: selection.GameTest2 = true; break;
                    case 2: selection.GameTest3 = true; break;
                    case 3: selection.GameTest4 = true; break;
                }
            }
            else if (launchType == LaunchType.Advanced)
            {
                // Advanced mode options
                selection.GameTest1 = settings.IsGameTest1Checked;
                // Advanced launches copy each checkbox exactly, so an all-unchecked setup produces
                // a selection with nothing to run.
                selection.GameTest2 = settings.IsGameTest2Checked;
                selection.GameTest3 = settings.IsGameTest3Checked;
                selection.GameTest4 = settings.IsGameTest4Checked;
                selection.GameTest5 = settings.IsGameTest5Checked;
                selection.GameTest6 = settings.IsGameTest6Checked;
                selection.Demo = settings.IsDemoChecked;
            }
            else
            {
                // Run everything but demo as default. should never happen.
                // This is just a guard against accidental bugs
                selection.GameTest1 = true;
                selection.GameTest2 = true;
                selection.GameTest3 = true;
                selection.GameTest4 = true;
                selection.GameTest5 = true;
                selection.GameTest6 = true;
                selection.Demo = false;
            }

            return selection;
        }

        // Graphics caps
        private UiCore.Code.Resolution MakeResolution(Gui.Properties.Settings settings, Window1 window)
        {
            // This is the index of the saved resolution within the device's current resolution
            // list.
            int selectedResolutionIndex = settings.ResolutionSelectedIndex;
            // There can be states where the resolution changes
            // (e.g. changing this setting in basic mode settings
            // while there are more resolutions available in the
            // other device)
            UiCore.Code.GraphicsDeviceCaps caps = UiCore.Code.GraphicsDeviceCaps.Instance;
            // Clamping keeps a saved index inside the list when the list has shrunk, for example
            // index 7 with only 5 entries becomes 4.
            selectedResolutionIndex = Math.Min(selectedResolutionIndex, caps.Resolutions.Count - 1);
            return caps.Resolutions[selectedResolutionIndex];
        }

        private UiCore.Code.DxFeatureLevel MakeDxFeatureLevel(Window1 window)
        {
            // Reads the feature level from the device caps instance alone; the window argument is
            // not used.
            return UiCore.Code.GraphicsDeviceCaps.Instance.DxFeatureLevel;
        }

        /// <summary>
        /// Computes 2 raised to power by shifting left once for each step; power 3 shifts three
        /// times to give 8, and zero or a negative power gives 1.
        /// </summary>
        private int Exp2(int power)
        {
            int result = 1;

            while (--power >= 0)
            {
                result <<= 1;
            }
            return result;
        }

        public int EvaluateMsaaSampleCount(int setting)
        {
            // Indexes 1 to 4 map to 1, 2, 4 and 8 samples, and any other index, including 0, falls
            // through to 16.
            switch (setting)
            {
                case 1: return 1;
                case 2: return 2;
                case 3: return 4;
                case 4: return 8;
            }
            return 16;
        }

        public int EvaluateMaxAFAnisotropy(int setting)
        {
            switch (setting)
            {
                case 1: return 2;
                case 2: return 4;
                case 3: return 8;
                case 4: return 16;
            }
            return 16;
        }

        public int EvaluateTextureSize(int setting)
        {
            // Every index, listed or not, yields 2.
            switch (setting)
            {
                case 1: return 2;
                case 2: return 2;
                case 3: return 2;
            }
            return 2;
        }

        public float EvaluateGlobalTessellationFactor(int setting)
        {
            // Indexes 1 to 10 step from 0.6 to 1.5 in tenths, and any other value jumps to 2.0, so
            // index 11 gives 2.0.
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
            }
            return 2.0f;
        }

        public float EvaluateMaxTessellationFactor(int setting)
        {
            // Each index from 1 to 10 maps to the index plus 5, so 4 gives 9.0; any other value
            // gives 20.0.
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
            }
            return 20.0f;
        }

        public int EvaluateMaxShadowMapSize(int setting)
        {
            // Indexes 1 to 3 double from 1024 up to 4096, and every other index gives 8192.
            switch (setting)
            {
                case 1: return 1024;
                case 2: return 2048;
                case 3: return 4096;
            }
            return 8192;
        }

        public int EvaluateShadowCascadeCount(int setting)
        {
            switch (setting)
            {
                case 1: return 0;
                case 2: return 1;
                case 3: return 2;
            }
            return 3;
        }

        public int EvaluateSurfaceShadowSampleCount(int setting)
        {
            // Indexes 1 to 5 give 2 to the power of the index minus one, so 1 to 16, and any other
            // index gives 32.
            switch (setting)
            {
                case 1: return 1;
                case 2: return 2;
                case 3: return 4;
                case 4: return 8;
                case 5: return 16;
            }
            return 32;
        }

        public float EvaluateVolumetricSampleCount(int setting)
        {
            // Indexes 1 to 10 rise from 0.75 to 1.5 in uneven steps, and any other index gives
            // 2.0.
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
            }
            return 2.0f;
        }

        public int EvaluateAmbientOcclusionDirectionCount(int setting)
        {
            // Indexes 1 to 3 give the index plus 3, so 4 to 6 directions, and any other index
            // gives 7.
            switch (setting)
            {
                case 1: return 4;
                case 2: return 5;
                case 3: return 6;
            }
            return 7;
        }

        public int EvaluateAmbientOcclusionStepCount(int setting)
        {
            // Indexes 1 to 3 give the index plus 2, so 3 to 5 steps, and any other index gives 6.
            switch (setting)
            {
                case 1: return 3;
                case 2: return 4;
                case 3: return 5;
            }
            return 6;
        }

        public int EvaluateDepthOfFieldQuality(int setting)
        {
            // Indexes 1 to 3 give 0 to 2, and any other value gives 3.
            switch (setting)
            {
                case 1: return 0;
                case 2: return 1;
                case 3: return 2;
            }
            return 3;
        }

        public float EvaluateColorSaturation(int setting)
        {
            // The float divisor makes the division fractional; integer division would turn 15 into 1.
            return setting / 10f;
        }
    }
}
