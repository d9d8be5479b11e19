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
            }
        }

        /// <summary>
        /// Builds a multipart/form-data body: a byte array value becomes a file part named after
        /// its key, any other value a text field.
        /// </summary>
        public static byte[] BuildFormData(Dictionary<string, object> postParameters, string boundary)
        {
            MemoryStream formData = new MemoryStream();
            foreach (KeyValuePair<string, object> parameter in postParameters)
            {
                string header = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + parameter.Key + "\"";
                byte[] file = parameter.Value as byte[];
                if (file != null)
                {
                    header += "; filename=\"" + parameter.Key + "\"\r\nContent-Type: application/octet-stream";
                }
                byte[] headerBytes = m_Encoding.GetBytes(header + "\r\n\r\n");
                formData.Write(headerBytes, 0, headerBytes.Length);

                byte[] value = file ?? m_Encoding.GetBytes(parameter.Value == null ? "" : parameter.Value.ToString());
                formData.Write(value, 0, value.Length);
                formData.Write(m_Encoding.GetBytes("\r\n"), 0, 2);
            }
            byte[] footer = m_Encoding.GetBytes("--" + boundary + "--\r\n");
            formData.Write(footer, 0, footer.Length);
            return formData.ToArray();
        }
    }
}
