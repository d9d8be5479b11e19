using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace QuadaLia.DirectX.D3D11
{
    public partial class MappedResource : IDisposable
    {
        /// <summary>
        /// The device context that created this MappedResource.
        /// </summary>
        private DeviceContext m_context;

        /// <summary>
        /// The resource mapped.
        /// </summary>
        private Resource m_resource;

        /// <summary>
        /// Subresource index which has been mapped.
        /// </summary>
        private int m_subresource;

        /// <summary>
        /// The size of one row of the resource in bytes.
        /// </summary>
        private int m_rowPitch;

        /// <summary>
        /// Byte size of one depth slice; it is meaningful only for 3D resources.
        /// </summary>
        private int m_depthPitch;

        /// <summary>
        /// The resource data.
        /// </summary>
        private DataStream m_data;

        public DeviceContext Context
        {
            get
            {
                return m_context;
            }
        }

        public Resource Resource
        {
            get
            {
                return m_resource;
            }
        }

        public int Subresource
        {
            get
            {
                return m_subresource;
            }
        }

        public int RowPitch
        {
            get
            {
                return m_rowPitch;
            }
        }

        public int DepthPitch
        {
            get
            {
                return m_depthPitch;
            }
        }

        public DataStream Data
        {
            get
            {
                return m_data;
            }
        }

        /// <summary>
        /// Stores the mapping details; creating a mapping here does not map anything.
        /// </summary>
        internal MappedResource(DeviceContext context, Resource resource, int subresource, int rowPitch, int depthPitch, DataStream data)
        {
            m_context = context;
            m_resource = resource;
            m_subresource = subresource;
            m_rowPitch = rowPitch;
            m_depthPitch = depthPitch;
            m_data = data;
        }

        /// <summary>
        /// Disposes the stream over the mapped memory; the memory itself belongs to the resource.
        /// </summary>
        private void DisposeManaged()
        {
            if (m_data != null)
                m_data.Dispose();

            DisposeUnmanaged();
        }

        private void DisposeUnmanaged()
        {
            m_data = null;
        }

        /// <summary>
        /// Disposal runs either the managed or the unmanaged cleanup path.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                DisposeManaged();
            else
                DisposeUnmanaged();
        }

        /// <summary>
        /// Suppresses finalization so cleanup is not repeated.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
