using System.Security;

namespace QuadaLia.DirectX
{
    /// <summary>
    /// Describes an error or unexpected situation during the usage of Direct3D.
    /// </summary>
    public partial class Exception : System.Exception
    {
        /// <summary>
        /// Initializes a new instance of the exceptions.
        /// </summary>
        /// <param name="message">Message describing the exception.</param>
        public Exception(string message) : base(message)
        {
        }

        /// <summary>
        /// Any negative HRESULT counts as failure; zero and positive success codes pass silently.
        /// </summary>
        public static void Check(int result, string function, string message)
        {
            if (result < 0)
                throw new Exception(string.Format("{0} failed: {1}", function, message));
        }

        /// <summary>
        /// Builds the message from the HRESULT's DirectX error description instead of a
        /// caller-supplied text.
        /// </summary>
        public static void Check(int result, string function)
        {
            if (result < 0)
                throw new Exception(string.Format("{0} failed: {1}", function, GetMessageForHResult(result)));
        }

        public static unsafe string GetMessageForHResult(int result)
        {
            return new string(DXGetErrorDescriptionW(result));
        }
    }
}
