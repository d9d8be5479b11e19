using System.Collections.Generic;
using System.Linq;
using QuadaLia.DirectX.D3D11;
using QuadaLia.DirectX.DXGI;

namespace UiCore.Code
{
    /// <summary>
    /// A Direct3D feature level as its major and minor version.
    /// </summary>
    public class DxFeatureLevel
    {
        public DxFeatureLevel(FeatureLevel level)
        {
            Level = level;
        }

        public FeatureLevel Level { get; private set; }

        public int MajorVersion
        {
            get { return ((int)Level >> 12) & 0xF; }
        }

        public int MinorVersion
        {
            get { return ((int)Level >> 8) & 0xF; }
        }

        public override string ToString()
        {
            return MajorVersion + "." + MinorVersion;
        }
    }

    /// <summary>
    /// What each graphics adapter can do: its feature level and the display resolutions of its
    /// outputs, read once through DXGI and Direct3D 11.
    /// </summary>
    public class GraphicsDeviceCaps
    {
        private static List<GraphicsDeviceCaps> m_adapters;

        public long AdapterLuid { get; private set; }
        public DxFeatureLevel DxFeatureLevel { get; private set; }
        public List<Resolution> Resolutions { get; private set; }

        /// <summary>
        /// Reads the capabilities of every adapter; resolutions are listed once each, smallest
        /// first.
        /// </summary>
        public static void Initialize()
        {
            List<GraphicsDeviceCaps> adapters = new List<GraphicsDeviceCaps>();
            using (Factory1 factory = new Factory1())
            {
                int count = factory.GetAdapterCount1();
                for (int i = 0; i < count; i++)
                {
                    using (Adapter1 adapter = factory.GetAdapter1(i))
                    using (Device device = new Device(adapter, DeviceCreationFlags.None))
                    {
                        GraphicsDeviceCaps caps = new GraphicsDeviceCaps();
                        caps.AdapterLuid = adapter.AdapterLuid;
                        caps.DxFeatureLevel = new DxFeatureLevel(device.FeatureLevel);
                        caps.Resolutions = adapter.Outputs
                            .SelectMany(output => output.GetDisplayModeList(Format.R8G8B8A8_UNorm, EnumModesFlags.None))
                            .Select(mode => new Resolution(mode.Width, mode.Height))
                            .Distinct(new ResolutionEqualityComparer())
                            .OrderBy(resolution => resolution.Width.Value).ThenBy(resolution => resolution.Height.Value)
                            .ToList();
                        adapters.Add(caps);
                    }
                }
            }
            m_adapters = adapters;
        }

        /// <summary>
        /// The first adapter, the one the system uses by default.
        /// </summary>
        public static GraphicsDeviceCaps Instance
        {
            get
            {
                if (m_adapters == null)
                    Initialize();
                return m_adapters.First();
            }
        }

        /// <summary>
        /// The adapter with the highest feature level; the first of equals.
        /// </summary>
        public static GraphicsDeviceCaps BestInstance
        {
            get
            {
                if (m_adapters == null)
                    Initialize();
                return m_adapters.OrderByDescending(caps => (int)caps.DxFeatureLevel.Level).First();
            }
        }
    }
}
