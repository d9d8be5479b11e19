/*
 * Wraps a DXGI adapter and, during construction, wraps every output the adapter reports. The
 * adapter owns those outputs: disposing it disposes each output before the adapter's own reference
 * is released.
 */
using System.Collections.Generic;

namespace QuadaLia.DirectX.DXGI
{
    public unsafe class Adapter : ComObject
    {
        private string m_description;
        private List<Output> m_Outputs;

        /// <summary>
        /// Gets a pointer to the native COM interface.
        /// </summary>
        internal new IDXGIAdapter* Native
        {
            get
            {
                return (IDXGIAdapter*) base.Native;
            }
        }

        /// <summary>
        /// Takes the adapter's reference and the outputs attached to it.
        /// </summary>
        internal Adapter(IDXGIAdapter* native)
            : base((IUnknown*) native)
        {
            // The list is created before enumeration, so OutputCount returns 0 rather than failing
            // when the adapter has no outputs.
            m_Outputs = new List<Output>();
            IDXGIOutput* output = null;
            // Enumeration stops at the first negative HRESULT; with two outputs, indices 0 and 1
            // succeed and index 2 ends the loop. Each successful call hands its reference to a new
            // Output.
            for (uint i = 0; native->EnumOutputs(i, &output) >= 0; ++i)
                m_Outputs.Add(new Output(output));
        }

        protected override void Dispose(bool disposing)
        {
            // On the finalizer path the outputs are left untouched, and only this object's
            // reference is released.
            if (disposing && m_Outputs != null)
            {
                foreach (Output output in m_Outputs)
                    output.Dispose();
            }
            base.Dispose(disposing);
        }

        public string Description
        {
            get
            {
                return m_description;
            }
        }

        public int OutputCount
        {
            get
            {
                return m_Outputs.Count;
            }
        }

        /// <summary>
        /// Returns the live list, so changes made to it also change what OutputCount reports and
        /// what Dispose disposes.
        /// </summary>
        public List<Output> Outputs
        {
            get
            {
                return m_Outputs;
            }
        }
    }
}
