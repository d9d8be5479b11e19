// Stand-in for the DirectX runtime and driver (DXGI, Direct3D 11, DXGetErrorDescriptionW) that
// the wrapper points at. It is not a renderer: a plain software adapter with one output, a few
// display modes and feature level 11_0. Objects live in unmanaged memory, start with a reference
// count of one and are freed when Release brings the count to zero.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using QuadaLia.DirectX.D3D11;
using QuadaLia.DirectX.DXGI;

namespace QuadaLia.DirectX
{
    public unsafe struct IUnknown
    {
        internal int RefCount;

        public uint AddRef()
        {
            return (uint) ++RefCount;
        }

        public uint Release()
        {
            int count = --RefCount;
            if (count == 0)
                fixed (IUnknown* self = &this)
                    Marshal.FreeHGlobal((IntPtr) self);
            return (uint) count;
        }
    }

    internal struct ID3D11DeviceChild { internal IUnknown Unknown; }
    internal struct ID3D11Resource { internal IUnknown Unknown; }
    internal struct ID3D11Buffer { internal IUnknown Unknown; }
    internal struct ID3D11View { internal IUnknown Unknown; }
    internal struct ID3D11DepthStencilView { internal IUnknown Unknown; }
    internal struct ID3D11RenderTargetView { internal IUnknown Unknown; }
    internal struct ID3D11ShaderResourceView { internal IUnknown Unknown; }
    internal struct ID3D11UnorderedAccessView { internal IUnknown Unknown; }
    internal struct ID3D11VertexShader { internal IUnknown Unknown; }
    internal struct ID3D11PixelShader { internal IUnknown Unknown; }
    internal struct ID3D11ComputeShader { internal IUnknown Unknown; }
    internal struct ID3D11InputLayout { internal IUnknown Unknown; }
    internal struct ID3D11BlendState { internal IUnknown Unknown; }
    internal struct ID3D11DepthStencilState { internal IUnknown Unknown; }
    internal struct ID3D11RasterizerState { internal IUnknown Unknown; }
    internal struct ID3D11SamplerState { internal IUnknown Unknown; }
    internal struct ID3D11ClassLinkage { internal IUnknown Unknown; }
    internal struct ID3D11ClassInstance { internal IUnknown Unknown; }
    internal struct ID3D11DeviceContext { internal IUnknown Unknown; }
    internal struct ID3D10Blob { internal IUnknown Unknown; }
    internal struct IDXGISwapChain { internal IUnknown Unknown; }
    internal struct IDXGIFactory { internal IUnknown Unknown; }

    internal struct D3D11_RENDER_TARGET_BLEND_DESC
    {
        internal int BlendEnable, SrcBlend, DestBlend, BlendOp, SrcBlendAlpha, DestBlendAlpha, BlendOpAlpha;
        internal byte RenderTargetWriteMask;
    }

    internal struct D3D11_TEXTURE2D_DESC
    {
        internal uint Width, Height, MipLevels, ArraySize;
        internal Format Format;
        internal uint SampleCount, SampleQuality;
        internal Usage Usage;
        internal uint BindFlags, CPUAccessFlags, MiscFlags;
    }

    internal struct D3D11_TEXTURE3D_DESC
    {
        internal uint Width, Height, Depth, MipLevels;
        internal Format Format;
        internal Usage Usage;
        internal uint BindFlags, CPUAccessFlags, MiscFlags;
    }

    internal unsafe struct ID3D11Texture2D
    {
        internal IUnknown Unknown;
        internal D3D11_TEXTURE2D_DESC Desc;

        public void GetDesc(D3D11_TEXTURE2D_DESC* desc)
        {
            *desc = Desc;
        }
    }

    internal unsafe struct ID3D11Texture3D
    {
        internal IUnknown Unknown;
        internal D3D11_TEXTURE3D_DESC Desc;

        public void GetDesc(D3D11_TEXTURE3D_DESC* desc)
        {
            *desc = Desc;
        }
    }

    internal unsafe struct ID3D11Device
    {
        internal IUnknown Unknown;
        internal FeatureLevel FeatureLevel;

        public FeatureLevel GetFeatureLevel()
        {
            return FeatureLevel;
        }
    }

    internal struct DXGI_MODE_DESC
    {
        internal uint Width, Height, RefreshNumerator, RefreshDenominator;
        internal Format Format;
        internal ModeScanlineOrder ScanlineOrdering;
        internal ModeScaling Scaling;
    }

    internal unsafe struct DXGI_ADAPTER_DESC1
    {
        internal fixed char Description[128];
        internal uint VendorId, DeviceId, SubSysId, Revision;
        internal UIntPtr DedicatedVideoMemory, DedicatedSystemMemory, SharedSystemMemory;
        internal long AdapterLuid;
        internal uint Flags;
    }

    internal unsafe struct DXGI_OUTPUT_DESC
    {
        internal int Left, Top;
        internal int AttachedToDesktop;
        internal int Rotation;
        internal IntPtr Monitor;
    }

    internal unsafe struct IDXGIOutput
    {
        internal IUnknown Unknown;

        public int GetDesc(DXGI_OUTPUT_DESC* desc)
        {
            *desc = default(DXGI_OUTPUT_DESC);
            desc->AttachedToDesktop = 1;
            return 0;
        }

        /// <summary>
        /// With modes null, writes only the count; else writes up to *count modes of the format.
        /// </summary>
        public int GetDisplayModeList(Format format, uint flags, uint* count, DXGI_MODE_DESC* modes)
        {
            if (count == null)
                return Native.E_INVALIDARG;

            List<DXGI_MODE_DESC> list = new List<DXGI_MODE_DESC>();
            // Flags are ignored and each size is listed at exactly 60 and 75 Hz in this stub,
            // whereas DXGI honours the interlaced and scaling flags and reports the modes the
            // attached monitor offers.
            bool supported = format == Format.R8G8B8A8_UNorm || format == Format.B8G8R8A8_UNorm;
            foreach (int[] size in supported ? Native.DisplaySizes : new int[0][])
            {
                foreach (uint hertz in new uint[] { 60, 75 })
                {
                    DXGI_MODE_DESC mode = new DXGI_MODE_DESC();
                    mode.Width = (uint) size[0];
                    mode.Height = (uint) size[1];
                    mode.RefreshNumerator = hertz;
                    mode.RefreshDenominator = 1;
                    mode.Format = format;
                    list.Add(mode);
                }
            }

            if (modes == null)
            {
                *count = (uint) list.Count;
                return 0;
            }

            uint written = System.Math.Min(*count, (uint) list.Count);
            for (int i = 0; i < written; i++)
                modes[i] = list[i];
            *count = written;
            return written < list.Count ? Native.DXGI_ERROR_MORE_DATA : 0;
        }
    }

    internal unsafe struct IDXGIAdapter
    {
        internal IUnknown Unknown;

        public int EnumOutputs(uint index, IDXGIOutput** output)
        {
            if (output == null)
                return Native.E_INVALIDARG;
            // Every adapter here has one output, whereas DXGI lists each output attached to the
            // adapter and returns not-found at index 0 when there is none.
            if (index > 0)
                return Native.DXGI_ERROR_NOT_FOUND;
            *output = Native.New<IDXGIOutput>();
            return 0;
        }
    }

    internal unsafe struct IDXGIAdapter1
    {
        internal IUnknown Unknown;

        public int GetDesc1(DXGI_ADAPTER_DESC1* desc)
        {
            *desc = default(DXGI_ADAPTER_DESC1);
            Native.CopyString("Software Adapter", desc->Description, 128);
            desc->VendorId = 0x1414;
            desc->DeviceId = 0x8c;
            desc->DedicatedVideoMemory = new UIntPtr(256u << 20);
            desc->SharedSystemMemory = new UIntPtr(1024u << 20);
            // All values here are fixed, the LUID included; DXGI fills in the adapter's own
            // values, and a real LUID is not guaranteed to stay the same across restarts.
            desc->AdapterLuid = 0x1234;
            return 0;
        }
    }

    internal unsafe struct IDXGIFactory1
    {
        internal IUnknown Unknown;

        public int EnumAdapters1(uint index, IDXGIAdapter1** adapter)
        {
            if (adapter == null)
                return Native.E_INVALIDARG;
            // This stub has only one adapter, at index 0, whereas DXGI enumerates every adapter in
            // the system.
            if (index > 0)
                return Native.DXGI_ERROR_NOT_FOUND;
            *adapter = Native.New<IDXGIAdapter1>();
            return 0;
        }
    }

    internal static unsafe class Native
    {
        internal const int E_INVALIDARG = unchecked((int) 0x80070057);
        internal const int E_NOINTERFACE = unchecked((int) 0x80004002);
        internal const int DXGI_ERROR_NOT_FOUND = unchecked((int) 0x887A0002);
        internal const int DXGI_ERROR_MORE_DATA = unchecked((int) 0x887A0003);
        internal const int DXGI_ERROR_UNSUPPORTED = unchecked((int) 0x887A0004);

        internal static readonly int[][] DisplaySizes =
        {
            new[] { 800, 600 }, new[] { 1024, 600 }, new[] { 1024, 768 }, new[] { 1280, 720 }, new[] { 1680, 1050 }, new[] { 1920, 1080 }
        };

        /// <summary>
        /// Allocates a zeroed object of type T holding one reference.
        /// </summary>
        internal static T* New<T>() where T : unmanaged
        {
            T* native = (T*) Marshal.AllocHGlobal(sizeof(T));
            *native = default(T);
            ((IUnknown*) native)->RefCount = 1;
            return native;
        }

        internal static void CopyString(string text, char* target, int capacity)
        {
            int length = System.Math.Min(text.Length, capacity - 1);
            for (int i = 0; i < length; i++)
                target[i] = text[i];
            target[length] = '\0';
        }

        internal static int CreateDXGIFactory1(IDXGIFactory1** factory)
        {
            if (factory == null)
                return E_INVALIDARG;
            *factory = New<IDXGIFactory1>();
            return 0;
        }

        /// <summary>
        /// Creates a device on the software adapter at feature level 11_0.
        /// </summary>
        internal static int D3D11CreateDevice(IDXGIAdapter* adapter, DriverType driverType, IntPtr software, uint flags,
            FeatureLevel* featureLevels, uint featureLevelCount, uint sdkVersion, ID3D11Device** device,
            FeatureLevel* featureLevel, ID3D11DeviceContext** immediateContext)
        {
            // Reports feature level 11_0 whatever the adapter, driver type, flags or requested
            // featureLevels list, and never fails; the Direct3D runtime picks the first listed
            // level the hardware supports, fails when none is, and rejects a non-null adapter
            // paired with a driver type other than unknown.
            FeatureLevel level = FeatureLevel._11_0;

            if (featureLevel != null)
                *featureLevel = level;
            if (device != null)
            {
                *device = New<ID3D11Device>();
                (*device)->FeatureLevel = level;
            }
            if (immediateContext != null)
                *immediateContext = New<ID3D11DeviceContext>();
            return 0;
        }
    }

    public partial class Exception
    {
        private static readonly Dictionary<int, IntPtr> m_descriptions = new Dictionary<int, IntPtr>();

        /// <summary>
        /// The description of an HRESULT as a string that stays valid for the process.
        /// </summary>
        private static unsafe char* DXGetErrorDescriptionW(int result)
        {
            string text;
            switch (result)
            {
                case 0: text = "The function completed successfully."; break;
                case 1: text = "The function completed successfully but returned false."; break;
                case unchecked((int) 0x80004001): text = "The function is not implemented."; break;
                case Native.E_NOINTERFACE: text = "The interface is not supported."; break;
                case unchecked((int) 0x80004005): text = "An undetermined error occurred."; break;
                case unchecked((int) 0x8007000E): text = "Ran out of memory."; break;
                case Native.E_INVALIDARG: text = "An invalid parameter was passed to the returning function."; break;
                case Native.DXGI_ERROR_NOT_FOUND: text = "The object was not found."; break;
                case Native.DXGI_ERROR_MORE_DATA: text = "The buffer supplied is too small for the data."; break;
                case Native.DXGI_ERROR_UNSUPPORTED: text = "The requested functionality is not supported by the device or the driver."; break;
                // Only the codes above get their own text; any other code gives "Unknown error.",
                // where the real function describes a much wider range.
                default: text = "Unknown error."; break;
            }

            lock (m_descriptions)
            {
                IntPtr description;
                if (!m_descriptions.TryGetValue(result, out description))
                    m_descriptions[result] = description = Marshal.StringToHGlobalUni(text);
                return (char*) description;
            }
        }
    }
}
