/*
 * Holds a result, its system information and its product details as string properties, and moves
 * them as one set of named fields: to and from an XML file, or as a multipart form posted to the
 * address registered for Server. Fields is the single list of names that Save, Load and Post
 * share. Post returns at once; a background thread makes the request and leaves the outcome in
 * three fields, which the caller reads once IsPosting turns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml.Linq;
using Minotec.BenchmarkUtility;

namespace App.Conversion
{
    /// <summary>
    /// A result with its system information and product details, saved to and loaded from an
    /// XML file, and posted as a multipart form to the result service of the chosen server. A
    /// post runs on its own thread; the service answers with the address it made for the result.
    /// </summary>
    internal class ResultPackage : IResultPackage
    {
        private Dictionary<ServerChoice, string> m_urls = new Dictionary<ServerChoice, string>();
        /// <summary>
        /// Volatile because the post thread clears it while the caller polls IsPosting from another
        /// thread.
        /// </summary>
        private volatile bool m_isPosting = false;
        private bool m_postSuccess = false;
        private string m_postError = "";
        private string m_postResponseUrl = "";

        public ResultPackage()
        {
            // Starts every property as an empty string, so a fresh package never gives Save or
            // Post a null.
            Clear();
        }

        public ServerChoice Server { get; set; }

        public string Result { get; set; }
        public string ResultVersion { get; set; }
        public string SystemInfo { get; set; }
        public string SystemInfoVersion { get; set; }
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
        public string CustomVersion { get; set; }

        public void SetUrl(ServerChoice server, string url)
        {
            m_urls[server] = url;
        }

        public void Clear()
        {
            Result = "";
            ResultVersion = "";
            SystemInfo = "";
            SystemInfoVersion = "";
            ProductId = "";
            ProductName = "";
            ProductVersion = "";
            CustomVersion = "";
        }

        public void ReadSystemInfo(ISystemInfo systemInfo)
        {
            // With SystemInfoBasic, calling this before its Collect stores the resource message
            // text instead of XML.
            SystemInfo = systemInfo.GetXML();
            SystemInfoVersion = systemInfo.GetXMLVersion();
        }

        /// <summary>
        /// Each key must be the name of a public string property, because Load sets the properties
        /// by reflection. A key without a matching property makes GetProperty return null, and Load
        /// then fails.
        /// </summary>
        private Dictionary<string, object> Fields()
        {
            Dictionary<string, object> fields = new Dictionary<string, object>();
            fields["ProductId"] = ProductId;
            fields["ProductName"] = ProductName;
            fields["ProductVersion"] = ProductVersion;
            fields["CustomVersion"] = CustomVersion;
            fields["ResultVersion"] = ResultVersion;
            fields["SystemInfoVersion"] = SystemInfoVersion;
            fields["Result"] = Result;
            fields["SystemInfo"] = SystemInfo;
            return fields;
        }

        public void Save(string filename)
        {
            XElement package = new XElement("ResultPackage");
            foreach (KeyValuePair<string, object> field in Fields())
            {
                package.Add(new XElement(field.Key, field.Value));
            }
            package.Save(filename);
        }

        public void Load(string filename)
        {
            XElement package = XElement.Load(filename);
            // Each field is the property of the same name; a field missing from the file is empty.
            foreach (string name in Fields().Keys)
            {
                GetType().GetProperty(name).SetValue(this, (string)package.Element(name) ?? "");
            }
        }

        public void Post()
        {
            StartPost(Fields());
        }

        /// <summary>
        /// Posts a saved package file.
        /// </summary>
        public void Post(string filename)
        {
            Load(filename);
            Post();
        }

        public bool IsPosting
        {
            get { return m_isPosting; }
        }

        public bool GetPostSuccess()
        {
            return m_postSuccess;
        }

        public string GetPostError()
        {
            return m_postError;
        }

        public string GetPostResponseUrl()
        {
            return m_postResponseUrl;
        }

        private void StartPost(Dictionary<string, object> fields)
        {
            // These are set before the thread starts, so IsPosting is already true when Post
            // returns and the previous outcome is already gone, and a poll made right away cannot
            // mistake the post for finished.
            m_isPosting = true;
            m_postSuccess = false;
            m_postError = "";
            m_postResponseUrl = "";
            Thread thread = new Thread(PostThread);
            thread.IsBackground = true;
            // The field dictionary is built when Post is called, so property changes made during
            // the post do not reach the request.
            thread.Start(fields);
        }

        private void PostThread(object fields)
        {
            try
            {
                string url;
                if (!m_urls.TryGetValue(Server, out url) || string.IsNullOrEmpty(url))
                {
                    throw new InvalidOperationException("No address is set for the server " + Server + ".");
                }
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                MultiPartRequestBuilder.BuildRequestMultiPart(request, (Dictionary<string, object>)fields);
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    // The reply body, trimmed of whitespace, is taken as the address the service
                    // made for the result.
                    m_postResponseUrl = reader.ReadToEnd().Trim();
                }
                m_postSuccess = true;
            }
            catch (Exception e)
            {
                // Every failure ends here and keeps only its message: a missing address, or an
                // error status that GetResponse raises as a WebException.
                m_postError = e.Message;
            }
            finally
            {
                // Cleared last, after the outcome fields are written, so a caller that sees false
                // reads the final outcome.
                m_isPosting = false;
            }
        }
    }
}
