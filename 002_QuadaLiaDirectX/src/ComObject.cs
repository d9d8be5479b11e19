using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;

namespace QuadaLia.DirectX
{
    /// <summary>
    /// Represents the base of all Direct3D/DXGI COM objects.
    /// </summary>
    public unsafe partial class ComObject : IDisposable
    {
        private IUnknown* m_native;

        /// <summary>
        /// Gets the IUnknown* of this object.
        /// </summary>
        internal IUnknown* Native
        {
            get
            {
                return m_native;
            }
        }

        /// <summary>
        /// Gets the GUID of the specified COM object type.
        /// </summary>
        /// <param name="type">Type to get the GUID for.</param>
        /// <returns>GUID of the specified type.</returns>
        internal static Guid GetGuidForType(Type type)
        {
            if (type == null)
                throw new ArgumentNullException("type");

            return (Guid)type.GetProperty("StaticGuid", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null, null);
        }

        /// <summary>
        /// Initializes a new instance of the Direct3D/DXGI COM object.
        /// </summary>
        /// <param name="native">IUnknown* pointing to the native COM object instance.</param>
        protected ComObject(IUnknown* native)
        {
            m_native = native;
        }

        /// <summary>
        /// Initializes a new instance of the Direct3D/DXGI COM object.
        /// </summary>
        protected ComObject()
        {
            m_native = null;
        }

        /// <summary>
        /// Initializes this object with the given native pointer.
        /// </summary>
        /// <param name="native">Native object to encapsulate.</param>
        protected void Initialize(IUnknown* native)
        {
            #if DEBUG
            Debug.Assert(m_native == null);
            #endif

            m_native = native;
        }

        /// <summary>
        /// Releases the native reference once; later calls find the pointer cleared.
        /// </summary>
        protected void Release()
        {
            IUnknown* native = m_native;
            m_native = null;

            if (native != null)
                native->Release();
        }

        /// <summary>
        /// The finalizer path: releases the reference without letting an error escape.
        /// </summary>
        protected void UnsafeRelease()
        {
            try
            {
                Release();
            }
            catch (System.Exception)
            {
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                Release();
            else
                UnsafeRelease();
        }

        /// <summary>
        /// Releases unmanaged aswell as managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
