/*
 * Extends Adapter with the DXGI 1.1 adapter description. The constructor reads it once through
 * GetDesc1 and keeps it in fields that the properties return unchanged. The base constructor runs
 * first, so the outputs are enumerated before the description is read. A failing GetDesc1 makes
 * Check throw the library's Exception.
 */
using System;

namespace QuadaLia.DirectX.DXGI
{
    public unsafe class Adapter1 : Adapter
    {
        /// <summary>
        /// A separate field from the one in Adapter, and the Description property here hides the
        /// base property. The value read therefore depends on whether the reference is typed as
        /// Adapter or Adapter1.
        /// </summary>
        private string m_description;
        private uint m_vendorId;
        private uint m_deviceId;
        private uint m_subSysId;
        private uint m_revision;
        private uint m_dedicatedVideoMemory;
        private uint m_dedicatedSystemMemory;
        private uint m_sharedSystemMemory;
        private long m_adapterLuid;
        private uint m_flags;

        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new IDXGIAdapter1* Native
        {
            get
            {
                return (IDXGIAdapter1*) ((ComObject) this).Native;
            }
        }

        internal Adapter1(IDXGIAdapter1* native)
            : base((IDXGIAdapter*) native)
        {
            DXGI_ADAPTER_DESC1 description;
            // The structure is read only after Check accepts the HRESULT, so a failed call never
            // copies uninitialised data into the fields.
            Exception.Check(native->GetDesc1(&description), "IDXGIAdapter1::GetDesc1");

            // Copies the native description characters into a managed string, stopping at the
            // first null character.
            m_description = new string(description.Description);
            m_vendorId = description.VendorId;
            m_deviceId = description.DeviceId;
            m_subSysId = description.SubSysId;
            m_revision = description.Revision;
            // The three memory sizes are each converted to uint before being stored.
            m_dedicatedVideoMemory = (uint) description.DedicatedVideoMemory;
            m_dedicatedSystemMemory = (uint) description.DedicatedSystemMemory;
            m_sharedSystemMemory = (uint) description.SharedSystemMemory;
            // The locally unique identifier is kept as a single 64-bit value.
            m_adapterLuid = description.AdapterLuid;
            m_flags = description.Flags;
        }

        public string Description
        {
            get
            {
                return m_description;
            }
        }

        public uint VendorId
        {
            get
            {
                return m_vendorId;
            }
        }

        public uint DeviceId
        {
            get
            {
                return m_deviceId;
            }
        }

        public uint SubSysId
        {
            get
            {
                return m_subSysId;
            }
        }

        public uint Revision
        {
            get
            {
                return m_revision;
            }
        }

        public uint DedicatedVideoMemory
        {
            get
            {
                return m_dedicatedVideoMemory;
            }
        }

        public uint DedicatedSystemMemory
        {
            get
            {
                return m_dedicatedSystemMemory;
            }
        }

        public uint SharedSystemMemory
        {
            get
            {
                return m_sharedSystemMemory;
            }
        }

        public long AdapterLuid
        {
            get
            {
                return m_adapterLuid;
            }
        }

        /// <summary>
        /// Returned as the raw native flag bits rather than a managed enum.
        /// </summary>
        public uint Flags
        {
            get
            {
                return m_flags;
            }
        }
    }
}
