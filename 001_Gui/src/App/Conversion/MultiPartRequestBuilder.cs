using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using Minotec.BenchmarkUtility;


namespace App.Conversion
{
    /// <summary>
    /// HTTP Utility class for posting data via
    /// a Multipart form-based HTTP POST request (enctype="multipart/form-data").
    /// </summary>
    partial class MultiPartRequestBuilder
    {
        /// <summary>
        /// Shared by every request built here.
        /// </summary>
        public static Encoding m_Encoding = System.Text.Encoding.UTF8;

        public MultiPartRequestBuilder()
        {
        }

        /// <summary>
        /// Creates a Multipart/Form-Data HTTP POST Request
        /// </summary>
        public static void BuildRequestMultiPart(HttpWebRequest request, Dictionary<string, object> postParameters)
        {
            request.Method = "POST";
            // The header boundary must equal the one passed to BuildFormData, or the parts cannot
            // be separated.
            request.ContentType = "multipart/form-data; boundary=" + Constants.MelvinexDownloaderFormBoundary;

            // The whole body is built in memory first so that its exact length can be set before
            // the request stream is opened.
            byte[] formData = BuildFormData(postParameters, Constants.MelvinexDownloaderFormBoundary);
            request.ContentLength = formData.Length;

            //Request stream
            using(Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(formData, 0, formData.Length);
                requestStream.Close();
            } //End Using
        }
    }
}
