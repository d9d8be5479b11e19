/*
 * Holds every render and run option as public fields, with defaults set in the constructor.
 * forcePreset records a preset and, for Entry, Performance and Extreme, overwrites one group of
 * quality fields with fixed values. Custom changes only the Preset field and keeps the current
 * values. Fields outside that group, such as Edition, ScalingMode, TextureSize, frame output,
 * FixedFps, LoopCount, GpuCount and the debug flags, are never changed by forcePreset.
 */
#region Using Directives

using System;

using App.Conversion;

#endregion

namespace UiCore.Code
{
    public class Settings
    {
        #region Construction

        /// <summary>
        /// These defaults equal the Performance preset values except for EnableWindowMode (true
        /// here, false in the preset) and MaxAFAnisotropy (16 here, 1 in the preset).
        /// DxgiAdapterLuid stays 0 and FrameOutputFileName stays null.
        /// </summary>
        public Settings()
        {
            Preset = new Preset(Preset.Enum.Custom);
            Edition = StringTable.ReadTextAt6912Len10();
            Resolution = new Resolution(1280, 720);
            ScalingMode = StringTable.ReadTextAt1194Len16();
            MsaaSampleCount        = 1;
            EnableVerticalSync     = false;
            EnableTripleBuffering  = false;
            EnableWireframe        = false;
            TextureFilteringMode = StringTable.ReadTextAt2564Len18();
            MaxAFAnisotropy  = 16;
            TextureSize      = 2;
            GlobalTessellationFactor = 1.0f;
            MaxTessellationFactor    = 10.0f;
            MaxShadowMapSize = 2048;
            ShadowCascadeCount = 1;
            SurfaceShadowSampleCount  = 16;
            // A float, so presets can scale it fractionally, as Entry does with 0.75.
            VolumetricSampleCount     = 1.0f;
            AmbientOcclusionDirectionCount = 5;
            AmbientOcclusionStepCount      = 4;
            DofQuality = 1;
            EnableFrameOutput = false;
            FrameOutputSequenceBegin = 0;
            FrameOutputSequenceEnd = 0;
            FixedFps = 30.0;
            UseRefrast = false;
            EnableDemoAudio = true;
            LoopCount = 1;
            ColorSaturation = 1.0f;
            EnableWindowMode = true;

            DebugD3D = false;
            UseOnlyImmediateContext = false;
            EnableDebugLog = false;
            DisableCPUPhysics = false;

            GpuCount = 1;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Preset is assigned before the value checks, so a Custom preset still replaces the stored
        /// Preset even though no other field changes.
        /// </summary>
        public void forcePreset(Preset p)
        {
            Preset = p;

            if (p.Enumeration() == Preset.Enum.Entry)
            {
                setEntryPresetSettings();
            }
            else if (p.Enumeration() == Preset.Enum.Performance)
            {
                setPerformancePresetSettings();
            }
            else if (p.Enumeration() == Preset.Enum.Extreme)
            {
                setExtremePresetSettings();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The lowest-cost set: 1024×600, anisotropy 16 with the default filtering mode,
        /// tessellation capped at 6, 1024 shadow maps with cascade count 0, fewer AO directions and
        /// steps, and depth of field quality 0.
        /// </summary>
        private void setEntryPresetSettings()
        {
            var caps = GraphicsDeviceCaps.Instance;

            Resolution = new Resolution(1024, 600);
            // Each preset turns window mode off, so forcePreset overrides a windowed choice made
            // earlier.
            EnableWindowMode = false;
            ColorSaturation = 1f;
            MsaaSampleCount = 1;
            TextureFilteringMode = StringTable.ReadTextAt2564Len18();
            MaxAFAnisotropy = 16;
            EnableVerticalSync = false;
            EnableTripleBuffering = false;
            EnableWireframe = false;
            GlobalTessellationFactor = 1.0f;
            MaxTessellationFactor = 6.0f;
            MaxShadowMapSize = 1024;
            ShadowCascadeCount = 0;
            SurfaceShadowSampleCount = 8;
            VolumetricSampleCount = 0.75f;
            AmbientOcclusionDirectionCount = 4;
            AmbientOcclusionStepCount = 3;
            DofQuality = 0;
        }

        /// <summary>
        /// Matches the constructor defaults except that window mode is off and MaxAFAnisotropy
        /// drops to 1.
        /// </summary>
        private void setPerformancePresetSettings()
        {
            var caps = GraphicsDeviceCaps.Instance;

            Resolution = new Resolution(1280, 720);
            EnableWindowMode = false;
            ColorSaturation = 1f;
            MsaaSampleCount = 1;
            TextureFilteringMode = StringTable.ReadTextAt2564Len18();
            MaxAFAnisotropy = 1;
            EnableVerticalSync = false;
            EnableTripleBuffering = false;
            EnableWireframe = false;
            GlobalTessellationFactor = 1.0f;
            MaxTessellationFactor = 10.0f;
            MaxShadowMapSize = 2048;
            ShadowCascadeCount = 1;
            SurfaceShadowSampleCount = 16;
            VolumetricSampleCount = 1f;
            AmbientOcclusionDirectionCount = 5;
            AmbientOcclusionStepCount = 4;
            DofQuality = 1;
        }

        /// <summary>
        /// The highest set: 1920×1080, 4× MSAA, a texture filtering mode different from the other
        /// presets, tessellation up to 15, 4096 shadow maps with 2 cascades, and the top AO and
        /// depth of field values.
        /// </summary>
        private void setExtremePresetSettings()
        {
            var caps = GraphicsDeviceCaps.Instance;

            Resolution = new Resolution(1920, 1080);
            EnableWindowMode = false;
            ColorSaturation = 1f;
            MsaaSampleCount = 4;
            TextureFilteringMode = StringTable.ReadTextAt17254Len22();
            MaxAFAnisotropy = 16;
            EnableVerticalSync = false;
            EnableTripleBuffering = false;
            EnableWireframe = false;
            GlobalTessellationFactor = 1.0f;
            MaxTessellationFactor = 15.0f;
            MaxShadowMapSize = 4096;
            ShadowCascadeCount = 2;
            SurfaceShadowSampleCount = 16;
            VolumetricSampleCount = 1f;
            AmbientOcclusionDirectionCount = 6;
            AmbientOcclusionStepCount = 5;
            DofQuality = 2;
        }

        #endregion

        #region Public Fields

        public String           Edition;
        public Preset           Preset;
        public Resolution       Resolution;
        public String           ScalingMode;
        public int              MsaaSampleCount;
        public bool             EnableVerticalSync;
        public bool             EnableTripleBuffering;
        public bool             EnableWireframe;
        public String           TextureFilteringMode;
        public int              MaxAFAnisotropy;
        public int              TextureSize;
        public float            GlobalTessellationFactor;
        public float            MaxTessellationFactor;
        public int              MaxShadowMapSize;
        public int              ShadowCascadeCount;
        public int              SurfaceShadowSampleCount;
        public float            VolumetricSampleCount;
        public int              AmbientOcclusionDirectionCount;
        public int              AmbientOcclusionStepCount;
        public int              DofQuality;

        public bool             EnableFrameOutput;
        public String           FrameOutputFileName;
        public int              FrameOutputSequenceBegin;
        public int              FrameOutputSequenceEnd;

        public double           FixedFps;
        public bool             UseRefrast;
        public bool             EnableDemoAudio;
        public int              LoopCount;
        public float            ColorSaturation;
        public bool             EnableWindowMode;

        public bool             DebugD3D;
        public bool             UseOnlyImmediateContext;
        public bool             EnableDebugLog;
        public bool             DisableCPUPhysics;

        public int              GpuCount;
        public long             DxgiAdapterLuid;

        #endregion
    }
}
