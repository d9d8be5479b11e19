// Stand-in for the online result service and the license service. A small HTTP listener on
// 127.0.0.1: a POST to /result stores the posted package (its multipart form fields) and answers
// with the address it made for it, /result/<n>, where a GET returns the stored result; any
// request to /license is refused, always. Run it with a port argument, or start it in-process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace ResultService
{
    public class ResultService : IDisposable
    {
        public const string LicenseRefusal = "REFUSED";

        private readonly HttpListener m_listener = new HttpListener();
        private readonly List<Dictionary<string, string>> m_packages = new List<Dictionary<string, string>>();

        public string BaseUrl { get; private set; }

        public ResultService(int port)
        {
            if (port == 0)
            {
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
            }
            BaseUrl = "http://127.0.0.1:" + port + "/";
            m_listener.Prefixes.Add(BaseUrl);
            m_listener.Start();
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public List<Dictionary<string, string>> Packages
        {
            get { lock (m_packages) return new List<Dictionary<string, string>>(m_packages); }
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = m_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string answer;
                int status = 200;
                string path = context.Request.Url.AbsolutePath.TrimEnd('/');
                if (path.StartsWith("/license"))
                {
                    answer = LicenseRefusal;
                }
                else if (path == "/result" && context.Request.HttpMethod == "POST")
                {
                    Dictionary<string, string> fields = ReadForm(context.Request);
                    lock (m_packages)
                    {
                        m_packages.Add(fields);
                        answer = BaseUrl + "result/" + m_packages.Count;
                    }
                }
                else if (path.StartsWith("/result/"))
                {
                    int index;
                    lock (m_packages)
                    {
                        if (int.TryParse(path.Substring(8), out index) && index >= 1 && index <= m_packages.Count)
                            answer = m_packages[index - 1].ContainsKey("Result") ? m_packages[index - 1]["Result"] : "";
                        else
                        {
                            answer = "Not found";
                            status = 404;
                        }
                    }
                }
                else
                {
                    answer = "Not found";
                    status = 404;
                }
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Splits a multipart/form-data body into its named fields.
        /// </summary>
        private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            Match boundary = Regex.Match(request.ContentType ?? "", "boundary=(.+)$");
            if (!boundary.Success)
                return fields;
            foreach (string part in body.Split(new[] { "--" + boundary.Groups[1].Value }, StringSplitOptions.None))
            {
                int headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                Match name = Regex.Match(part, "name=\"([^\"]*)\"");
                if (headerEnd < 0 || !name.Success)
                    continue;
                string value = part.Substring(headerEnd + 4);
                fields[name.Groups[1].Value] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
            }
            return fields;
        }

        public void Dispose()
        {
            m_listener.Close();
        }

        private static void Main(string[] args)
        {
            using (ResultService service = new ResultService(args.Length > 0 ? int.Parse(args[0]) : 0))
            {
                Console.WriteLine(service.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
