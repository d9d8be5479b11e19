/*
 * Keeps one benchmark result package, fills it from a finished run or from a file, and saves or
 * posts it. The package comes from BenchmarkUtilityFactory, and InitializePackage gives it product
 * identity, versions and server URLs at construction and again after Clear. BuildResult and Load
 * put content into the package and then call ParseResults, which reads fixed paths out of the
 * stored result XML into the OffLine display properties. Posting picks a server, waits for the
 * upload to end and opens the response page. The static dialog helpers move the process's current
 * directory to the folder last chosen, so the next dialog opens there.
 */
#region Using Directives

using System;
using System.Xml;
using System.Diagnostics;
using System.Globalization;
using System.IO;

using Minotec.BenchmarkUtility;

using Microsoft.Win32;

using App.Conversion;

#endregion

namespace UiCore.Code
{
    public class ResultManager
    {
        private IResultPackage m_resultPackage;
        private String m_programVersion;
        private String m_systeminfoVersion;
        /// <summary>
        /// Set by BuildResult and Load, cleared only by Clear; Reparse leaves it alone.
        /// </summary>
        private bool m_hasResult = false;

        public String Result
        {
            get { return m_resultPackage.Result; }
        }

        public String SystemInfo
        {
            get { return m_resultPackage.SystemInfo; }
        }

        public bool HasResult
        {
            get { return m_hasResult; }
        }

        /// <summary>
        /// These display strings are filled only by ParseResults and are not reset by Clear, so
        /// they keep the last parsed values.
        /// </summary>
        public String OffLineResult    { get; private set; }
        public String OffLinePreset     { get; private set; }
        public String OffLineGraphicsScore { get; private set; }
        public String OffLinePhysicsScore { get; private set; }
        public String OffLineCombinedScore { get; private set; }
        public String OffLineGT1Result     { get; private set; }
        public String OffLineGT2Result     { get; private set; }
        public String OffLineGT3Result     { get; private set; }
        public String OffLineGT4Result     { get; private set; }
        public String OffLinePTResult     { get; private set; }
        public String OffLineCTResult     { get; private set; }
        public String OffLineGpuInfo       { get; private set; }
        public String OffLineCpuInfo       { get; private set; }
        public String OffLineTime        { get; private set; }

        public ResultManager(String productVersion, String systeminfoVersion)
        {
            m_programVersion = productVersion;
            m_systeminfoVersion = systeminfoVersion;

            m_resultPackage = BenchmarkUtilityFactory.CreateResultPackage();
            InitializePackage();
        }
        /// <summary>
        /// The flag is set before parsing, so if ParseResults throws, HasResult is already true;
        /// Load sets it only after a successful parse.
        /// </summary>
        public void BuildResult(XmlDocument resultXml, ISystemInfo systemInfo)
        {
            m_hasResult = true;
            m_resultPackage.Result = resultXml.OuterXml;
            m_resultPackage.SystemInfo = systemInfo.GetXML();
            ParseResults();
        }

        /// <summary>
        /// Re-running InitializePackage after the package is cleared gives it the same identity and
        /// URLs it had after construction.
        /// </summary>
        public void Clear()
        {
            m_resultPackage.Clear();
            InitializePackage();
            m_hasResult = false;
        }

        public void Load(String filename)
        {
            m_resultPackage.Load(filename);
            ParseResults();
            m_hasResult = true;
        }

        /// <summary>
        /// Re-derives the OffLine properties from whatever result the package holds now, without
        /// touching HasResult.
        /// </summary>
        public void Reparse()
        {
            ParseResults();
        }

        public void Save(String filename)
        {
            m_resultPackage.Save(filename);
        }

        public void Post()
        {
            Post(ServerChoice.Official, null);
        }

        public void Post(String filename)
        {
            Post(ServerChoice.Official, filename);
        }

        public void PostLocalHost()
        {
            Post(ServerChoice.Localhost, null);
        }

        public void PostLocalHost(String filename)
        {
            Post(ServerChoice.Localhost, filename);
        }

        /// <summary>
        /// Every public Post and PostLocalHost variant ends here; a null filename selects the
        /// package's Post overload that takes no file.
        /// </summary>
        private void Post(ServerChoice server, String filename)
        {
            m_resultPackage.Server = server;
            if (filename != null)
                m_resultPackage.Post(filename);
            else
                m_resultPackage.Post();

            // Polls every 10 ms and blocks the calling thread until the package reports that it
            // has stopped posting.
            while (m_resultPackage.IsPosting == true)
            {
                System.Threading.Thread.Sleep(10);
            }

            // On success the response URL is opened through the shell, normally in the default
            // browser; on failure an Exception carries a fixed prefix followed by the package's
            // error text.
            if (m_resultPackage.GetPostSuccess())
            {
                var process = new System.Diagnostics.Process();
                process.StartInfo.UseShellExecute = true;
                process.StartInfo.FileName = m_resultPackage.GetPostResponseUrl();
                process.Start();
            }
            else
                throw new Exception(StringTable.ReadTextAt13564Len74() + m_resultPackage.GetPostError());
        }

        /// <summary>
        /// Returns an empty string on cancel. On OK, the current directory moves to the chosen
        /// file's folder, which the next dialog uses as its InitialDirectory.
        /// </summary>
        public static String OpenFileDialog()
        {
            var dialog = new OpenFileDialog { Title = StringTable.ReadTextAt11938Len46(), Filter = StringTable.ReadTextAt11152Len118(), InitialDirectory = Directory.GetCurrentDirectory() };
            if (dialog.ShowDialog() == true)
            {
                Directory.SetCurrentDirectory(Path.GetDirectoryName(dialog.FileName));
                return dialog.FileName;
            }
            return "";
        }
        /// <summary>
        /// On cancel the dialog's FileNames is an empty array and is returned as is; on OK the
        /// directory is taken from the first selected file.
        /// </summary>
        public static String[] OpenFilesDialog()
        {
            var dialog = new OpenFileDialog { Title = StringTable.ReadTextAt11938Len46(), Filter = StringTable.ReadTextAt11152Len118(), Multiselect = true , InitialDirectory = Directory.GetCurrentDirectory() };
            if (dialog.ShowDialog() == true)
                Directory.SetCurrentDirectory(Path.GetDirectoryName(dialog.FileNames[0]));
            return dialog.FileNames;
        }

        /// <summary>
        /// Same directory handling as OpenFileDialog, with a default file name filled into the
        /// dialog.
        /// </summary>
        public static String SaveFileDialog()
        {
            var dialog = new SaveFileDialog { Title = StringTable.ReadTextAt9216Len46(), Filter = StringTable.ReadTextAt11152Len118(), FileName = StringTable.ReadTextAt8148Len48(), InitialDirectory = Directory.GetCurrentDirectory() };
            if (dialog.ShowDialog() == true)
            {
                Directory.SetCurrentDirectory(Path.GetDirectoryName(dialog.FileName));
                return dialog.FileName;
            }
            return "";
        }

        /// <summary>
        /// Sets the fixed product id, the result and custom versions from the string table, the two
        /// versions passed to the constructor, and a URL for each of the three servers.
        /// </summary>
        void InitializePackage()
        {
            m_resultPackage.ProductId = StringTable.ReadTextAt1522Len18();
            m_resultPackage.ProductVersion = m_programVersion;
            m_resultPackage.ResultVersion = StringTable.ReadTextAt598Len2();
            m_resultPackage.CustomVersion = StringTable.ReadTextAt600Len2();
            m_resultPackage.SystemInfoVersion = m_systeminfoVersion;

            m_resultPackage.SetUrl(ServerChoice.Localhost, StringTable.ReadTextAt6726Len62());
            m_resultPackage.SetUrl(ServerChoice.Development, StringTable.ReadTextAt8806Len82());
            m_resultPackage.SetUrl(ServerChoice.Official, StringTable.ReadTextAt3962Len64());
        }

        /// <summary>
        /// elementName is an XPath evaluated against resultNode. A missing node gives "" instead of
        /// null; a found node gives its inner markup, not only its text.
        /// </summary>
        static String GetInnerXmlValue(XmlNode resultNode, String elementName)
        {
            XmlNode offLineNode = resultNode.SelectSingleNode(elementName);
            if (offLineNode == null)
            {
                return "";
            }
            return offLineNode.InnerXml;
        }

        /// <summary>
        /// The XPath is a fixed prefix, the game test id and a fixed suffix. A missing node yields
        /// "", which float.Parse rejects with FormatException, so missing and non-numeric values
        /// both end in the fixed fallback string.
        /// </summary>
        static String GetGameTestFPS(XmlNode resultNode, String gameTest)
        {
            string attributeValue = GetInnerXmlValue(resultNode, StringTable.ReadTextAt2702Len34() + gameTest + StringTable.ReadTextAt1976Len64());
            try
            {
                // The invariant culture makes "12.5" parse the same way whatever decimal separator
                // the system locale uses.
                float frames = float.Parse(attributeValue, NumberFormatInfo.InvariantInfo);
                return frames.ToString(StringTable.ReadTextAt606Len4());
            }
            catch (FormatException) { }
            catch (OverflowException) { }

            return StringTable.ReadTextAt3336Len2();
        }

        /// <summary>
        /// Throws if Result is not well-formed XML; on a successful call every OffLine property is
        /// reassigned.
        /// </summary>
        void ParseResults()
        {
            var resultXmlDocument = new XmlDocument();
            // A null resolver keeps LoadXml from fetching external resources that the result text
            // refers to.
            resultXmlDocument.XmlResolver = null;
            resultXmlDocument.LoadXml(Result);
            OffLineResult = GetInnerXmlValue(resultXmlDocument, StringTable.ReadTextAt456Len68());
            OffLineGraphicsScore = GetInnerXmlValue(resultXmlDocument, StringTable.ReadTextAt2416Len72());
            OffLinePhysicsScore = GetInnerXmlValue(resultXmlDocument, StringTable.ReadTextAt15382Len70());
            OffLineCombinedScore = GetInnerXmlValue(resultXmlDocument, StringTable.ReadTextAt13818Len72());
            OffLineGT1Result =  GetGameTestFPS(resultXmlDocument, Id.GameTest1);
            OffLineGT2Result =  GetGameTestFPS(resultXmlDocument, Id.GameTest2);
            OffLineGT3Result =  GetGameTestFPS(resultXmlDocument, Id.GameTest3);
            OffLineGT4Result =  GetGameTestFPS(resultXmlDocument, Id.GameTest4);
            // GameTest5 and GameTest6 fill the PT and CT properties rather than GT5 and GT6 ones.
            OffLinePTResult = GetGameTestFPS(resultXmlDocument, Id.GameTest5);
            OffLineCTResult = GetGameTestFPS(resultXmlDocument, Id.GameTest6);
            OffLinePreset =  GetInnerXmlValue(resultXmlDocument, StringTable.ReadTextAt12252Len54());
            OffLineGpuInfo =  GetInnerXmlValue(resultXmlDocument, StringTable.ReadTextAt11396Len62());
            OffLineCpuInfo = GetInnerXmlValue(resultXmlDocument, StringTable.ReadTextAt10222Len62());
            String timeString = GetInnerXmlValue(resultXmlDocument, StringTable.ReadTextAt9114Len84());
            
            if (timeString.Length > 0)
            {
                // RoundtripKind keeps a trailing Z or offset in the stored time, so ToLocalTime
                // converts it to the user's zone before the text is formatted in the current
                // culture. A non-empty string that is not a valid date throws FormatException out
                // of this method.
                DateTime time = DateTime.Parse(timeString, DateTimeFormatInfo.InvariantInfo,
                                       DateTimeStyles.RoundtripKind);
                OffLineTime = time.ToLocalTime().ToString();
            }
            else
            {
                OffLineTime = "";
            }
        }
    }
}
