/*
 * Turns one or more benchmark result XML documents into a single exported document, and lets the
 * user view, save or combine results. Each Format overload converts its inputs to XElement and
 * hands them to an exporter from BenchmarkUtilityFactory at a fixed detail level. It then stores
 * the converted output in Xml. View and Save read that shared Xml, so a Format call must come
 * first; until then Xml is null. Files are opened by passing their path to the shell, which starts
 * the program associated with them.
 */
#region Using Directives

using System;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Linq;

using System.Xml.Linq;
using System.Collections.Generic;

using Microsoft.Win32;

using Minotec.BenchmarkUtility;

using App.Conversion;

#endregion

namespace UiCore.Code
{
    public class ResultFormatter
    {
        public ResultFormatter()
        {
        }

        /// <summary>
        /// Set only by the Format overloads; each call replaces the previous export.
        /// </summary>
        public XmlDocument Xml { get; private set; }

        public void Format(XmlDocument result)
        {
            var resultXml = result.ToXElement();
            var exporter = BenchmarkUtilityFactory.CreateResultExporter();
            var exportedResult = exporter.Export(resultXml, ResultExporterDetailLevel.ScreenshotInformationAndPerformanceTest);
            Xml = exportedResult.ToXmlDocument();
        }

        /// <summary>
        /// Passes null in place of a file map, unlike the overload below; results are read by
        /// position with Count and ElementAt.
        /// </summary>
        public void Format(IEnumerable<XmlDocument> results)
        {
            var resultList = new List<XElement>();
            for (int i = 0; i < results.Count(); i++)
                resultList.Add(results.ElementAt(i).ToXElement());

            var exporter = BenchmarkUtilityFactory.CreateResultExporter();
            var exportedResult = exporter.Export(resultList, null, ResultExporterDetailLevel.ScreenshotInformationAndPerformanceTest);
            Xml = exportedResult.ToXmlDocument();
        }

        /// <summary>
        /// filenames is matched to results by index, so it needs at least as many entries as
        /// results, or filenames[i] throws IndexOutOfRangeException. The map is keyed by the same
        /// converted element that goes into resultList, which pairs each exported entry with its
        /// source file.
        /// </summary>
        public void Format(IEnumerable<XmlDocument> results, string[] filenames)
        {
            var resultList = new List<XElement>();
            var filemap = new Dictionary<XElement, String>();
            for (int i = 0; i < results.Count(); i++) {
                var res = results.ElementAt(i).ToXElement(); 
                resultList.Add(res);
                filemap.Add(res, filenames[i]);
            }

            var exporter = BenchmarkUtilityFactory.CreateResultExporter();
            var exportedResult = exporter.Export(resultList, filemap, ResultExporterDetailLevel.ScreenshotInformationAndPerformanceTest);
            Xml = exportedResult.ToXmlDocument();
        }

        public void View()
        {
            // create file to the current temp directory
            var outputFile = Path.Combine(Path.GetTempPath(), StringTable.ReadTextAt282Len18() + Path.GetRandomFileName() + StringTable.ReadTextAt144Len8());
            Xml.Save(outputFile);
            StartProcess(outputFile);
        }

        public void Save()
        {
            var dialog = new SaveFileDialog { Title = StringTable.ReadTextAt17346Len40(), Filter = StringTable.ReadTextAt16456Len46(), FileName = StringTable.ReadTextAt15522Len38() };
            // ShowDialog returns a nullable bool here, so comparing with true treats both cancel
            // (false) and null as no choice.
            if (dialog.ShowDialog() == true)
                Xml.Save(dialog.FileName);
        }

        /// <summary>
        /// Opens a previously saved file with its associated program; Xml is neither read nor
        /// changed.
        /// </summary>
        public void ViewSaved()
        {
            var dialog = new OpenFileDialog { Title = StringTable.ReadTextAt14616Len40(), Filter = StringTable.ReadTextAt16456Len46() };
            if (dialog.ShowDialog() == true)
                StartProcess(dialog.FileName);
        }

        /// <summary>
        /// Loads every selected file and merges them through the Format overload without file
        /// names, which replaces Xml, then prompts for where to save the merged result. If any file
        /// fails to load, the exception leaves Xml unchanged and nothing is saved.
        /// </summary>
        public void CombineSaved() 
        {
            var dialog = new OpenFileDialog { Title = StringTable.ReadTextAt14616Len40(), Filter = StringTable.ReadTextAt16456Len46(),  Multiselect = true };
            if (dialog.ShowDialog() == true)
            {
                var results = new List<XmlDocument>(dialog.FileNames.Length);
                foreach(var filename in dialog.FileNames)
                {
                    var result = new XmlDocument();
                    // A null resolver stops the loader from fetching external resources, such as
                    // DTDs, that the file refers to.
                    result.XmlResolver = null;
                    result.Load(filename);
                    results.Add(result);
                }
                Format(results);
                Save();
            }
        }

        /// <summary>
        /// Appends one child to resultDocument, built from whichever form the source takes: an
        /// element node, an attribute, or, when it is neither, the given name and inner XML string.
        /// </summary>
        void ExportResult(XmlElement resultDocument, XmlNode subResultNode, String subResultNameString, String subResultElementString)
        {
            XmlElement subResult = subResultNode as XmlElement;
            XmlAttribute attribute = subResultNode as XmlAttribute;

            if (subResult != null)
            {
                // deep copy the node and remove all attributes
                subResult = resultDocument.OwnerDocument.ImportNode(subResult, true) as XmlElement;
                subResult.RemoveAllAttributes();
            }
            else if (attribute != null)
            {
                subResult = resultDocument.OwnerDocument.CreateElement(attribute.Name);
                // InnerXml parses the value as markup, so text containing tags becomes child nodes
                // rather than escaped text.
                subResult.InnerXml = attribute.Value;
            }
            else
            {
                subResult = resultDocument.OwnerDocument.CreateElement(subResultNameString);
                subResult.InnerXml = subResultElementString;
            }
            resultDocument.AppendChild(subResult);
        }

        /// <summary>
        /// Wraps resultString, parsed as markup, in a new element with a fixed name and appends it.
        /// </summary>
        private void ExportResult(XmlElement resultDocument, String resultString)
        {
            var subResult = resultDocument.OwnerDocument.CreateElement(StringTable.ReadTextAt166Len12());
            
            subResult.InnerXml = resultString;

            resultDocument.AppendChild(subResult);
        }

        private void StartProcess(String filename)
        {
            var process = new System.Diagnostics.Process();
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.FileName = filename;
            process.Start();
            // Dispose releases only this object's handle; the started program keeps running.
            process.Dispose();
        }

        /// <summary>
        /// Pairs one result element with the file it came from.
        /// </summary>
        class ResultFile
        {
            /// <summary>
            /// Singular XML-element
            /// </summary>
            public XmlElement Result;
            /// <summary>
            /// A corresponding file for this result element
            /// </summary>
            public string File;

            public ResultFile(XmlElement result, String file)
            {
                Result = result;
                File = file;
            }
        }
    }
}
