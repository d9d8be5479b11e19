/*
 * An exception that carries the compiler's error text apart from its message; CompilationErrors
 * returns that text as it was passed, even when it is null.
 */
using System;
using System.Security;

namespace QuadaLia.DirectX.D3D11
{
    public class CompilationException : Exception
    {
        private string m_compilationErrors;

        internal CompilationException(string message, string compilationErrors)
            : base(message)
        {
            m_compilationErrors = compilationErrors;
        }

        public string CompilationErrors
        {
            get
            {
                return m_compilationErrors;
            }
        }
    }
}
