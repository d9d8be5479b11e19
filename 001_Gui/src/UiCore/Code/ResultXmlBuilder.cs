/*
 * Builds the result XML for one benchmark run in a single XmlDocument, through a fixed order of
 * calls. The constructor leaves only an XML declaration, and AddBenchmarkRunResults must then
 * supply the root content. Calculate3DMarkScore reads per-test frame rates from that content and
 * appends a scores element. AddApplicationInfo round-trips the whole document through an
 * application info builder to add product, system, time and file details, and ResultXmlAsString or
 * Save then write it out. Xml always returns the same XmlDocument instance, whose content these
 * steps change.
 */
#region Using Directives

using System;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using System.Globalization;

using Minotec.BenchmarkUtility;

using App.Conversion;

#endregion

namespace UiCore.Code
{
    // ResultXmlBuilder
    //
    // This class is responsible for constructing the benchmark result xml document.

    public class ResultXmlBuilder
    {
        #region Construction

        public ResultXmlBuilder()
        {
            Preset = new Preset(Preset.Enum.Custom);
            m_xmlDocument = new XmlDocument();
            m_xmlDocument.AppendChild(m_xmlDocument.CreateXmlDeclaration(StringTable.ReadTextAt7528Len6(), StringTable.ReadTextAt10166Len10(), null));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts as Custom; the score and info methods take their preset as a parameter rather
        /// than reading this property.
        /// </summary>
        public Preset Preset { get; set; }
        
        public XmlDocument Xml { get { return m_xmlDocument; } }

        /// <summary>
        /// The fragment's nodes go straight under the document, and an XmlDocument holds only one
        /// root element, so a second call that adds another root element throws.
        /// </summary>
        public void AddBenchmarkRunResults(String results)
        {
            var xmlDocumentFragment = m_xmlDocument.CreateDocumentFragment();
            xmlDocumentFragment.InnerXml = results;
            m_xmlDocument.AppendChild(xmlDocumentFragment);
        }

        /// <summary>
        /// Computes three component scores and a preset-weighted overall score, then writes them as
        /// four fragments of one new element attached under a node of the existing result.
        /// AddBenchmarkRunResults must therefore run first, or the final lookup finds nothing. Uses
        /// the preset parameter, not the Preset property.
        /// </summary>
        public void Calculate3DMarkScore(Preset preset)
        {
            var numberFormatInfo = NumberFormatInfo.InvariantInfo;
            
            var fpsGt1 = GetGameTestFramesPerSecond(Id.GameTest1);
            var fpsGt2 = GetGameTestFramesPerSecond(Id.GameTest2);
            var fpsGt3 = GetGameTestFramesPerSecond(Id.GameTest3);
            var fpsGt4 = GetGameTestFramesPerSecond(Id.GameTest4);
            var fpsPt1 = GetGameTestFramesPerSecond(Id.GameTest5);
            var fpsPt2 = GetGameTestFramesPerSecond(Id.GameTest6);

            var scoreNode = m_xmlDocument.CreateElement(StringTable.ReadScoresElementName());

            // graphics score calculations
            float referenceScoreGfx = 920.0f;
            // Harmonic combination of the four graphics tests, truncated to int: at 40 fps each,
            // the sum of 1/fps is 0.1 and the score is 920 / 0.1 = 9200. A missing test reads as 0
            // fps, and since 1/0 is infinity in float the score drops to 0.
            int resultScoreGfx = (int) (referenceScoreGfx/(1.0f / fpsGt1 + 1.0f / fpsGt2 + 1.0f / fpsGt3 + 1.0f / fpsGt4));

            // physics score calculations
            float referenceScorePhy = 315.0f;
            // Scales linearly with test 5's rate: 20 fps gives 315 × 20 = 6300. The combined score
            // below works the same way with 215 and test 6, so 10 fps gives 2150.
            int resultScorePhy = (int) (referenceScorePhy * fpsPt1);

            // combine test score calculations
            float referenceScoreCmb = 215.0f;
            int resultScoreCmb = (int) (referenceScoreCmb * fpsPt2);

            // combine scores
            int overallScore = 0;
            string weightNameString = "";
            float weightsGfx = 0.0f;
            float weightsPhy = 0.0f;
            float weightsCmb = 0.0f;
            string overallScoreNameString = StringTable.ReadTextAt6788Len18();

            // Each of the three weight sets adds up to 1.0. Custom keeps zero weights, an empty
            // weight name and the default overall score name, and its overall score stays 0.
            switch (preset.Enumeration())
            {
                case Preset.Enum.Entry:
                    weightNameString = StringTable.ReadTextAt1120Len2();
                    weightsGfx = 0.70f;
                    weightsPhy = 0.20f;
                    weightsCmb = 0.10f;
                    overallScoreNameString = StringTable.ReadOverallScoreName();
                    break;
                case Preset.Enum.Performance:
                    weightNameString = StringTable.ReadPerformanceWeightsName();
                    weightsGfx = 0.75f;
                    weightsPhy = 0.15f;
                    weightsCmb = 0.10f;
                    overallScoreNameString = StringTable.ReadOverallScoreName();
                    break;
                case Preset.Enum.Extreme:
                    weightNameString = StringTable.ReadTextAt1222Len2();
                    weightsGfx = 0.80f;
                    weightsPhy = 0.10f;
                    weightsCmb = 0.10f;
                    overallScoreNameString = StringTable.ReadOverallScoreName();
                    break;
                case Preset.Enum.Custom:
                    break;
            }
            if (preset.Enumeration() != Preset.Enum.Custom)
            {
                // Weighted harmonic mean of the three scores. With Performance weights and scores
                // 9200, 6300 and 2150, this is 1.0 / (0.75/9200 + 0.15/6300 + 0.10/2150) ≈ 1.0 /
                // 0.00015184 ≈ 6585.8, truncated to 6585. A component score of 0 makes its term
                // infinite and the overall score 0.
                overallScore =
                    (int) ((weightsGfx + weightsPhy + weightsCmb)/(weightsGfx/resultScoreGfx + weightsPhy/resultScorePhy + weightsCmb/resultScoreCmb));
            }

            // Each score fragment is markup assembled from string-table pieces around the number,
            // written with the invariant culture so the text does not depend on the user's locale.
            // Setting InnerXml parses it, so pieces that leave the markup unbalanced throw
            // XmlException.
            String overallScoreNodeValue = "";
            overallScoreNodeValue += StringTable.ReadTextAt6018Len18();
            overallScoreNodeValue += StringTable.ReadTextAt8338Len58();
            overallScoreNodeValue += StringTable.ReadTextAt4620Len38() + weightNameString + overallScore.ToString(numberFormatInfo) + StringTable.ReadTextAt3770Len18();
            overallScoreNodeValue += StringTable.ReadTextAt712Len24() + overallScoreNameString + StringTable.ReadTextAt740Len20();
            overallScoreNodeValue += StringTable.ReadTextAt5182Len20();
            var overallScoreNodeInnerXml = m_xmlDocument.CreateDocumentFragment();
            overallScoreNodeInnerXml.InnerXml = overallScoreNodeValue;
            scoreNode.AppendChild(overallScoreNodeInnerXml);

            // graphics score
            String graphicsScoreNodeValue = "";
            graphicsScoreNodeValue += StringTable.ReadTextAt6018Len18();
            graphicsScoreNodeValue += StringTable.ReadTextAt4770Len62();
            graphicsScoreNodeValue += StringTable.ReadTextAt4620Len38() + resultScoreGfx.ToString(numberFormatInfo) + StringTable.ReadTextAt3770Len18();
            graphicsScoreNodeValue += StringTable.ReadTextAt712Len48();
            graphicsScoreNodeValue += StringTable.ReadTextAt5182Len20();
            var graphicsScoreNodeInnerXml = m_xmlDocument.CreateDocumentFragment();
            graphicsScoreNodeInnerXml.InnerXml = graphicsScoreNodeValue;
            scoreNode.AppendChild(graphicsScoreNodeInnerXml);

            // physics score
            String physicsScoreNodeValue = "";
            physicsScoreNodeValue += StringTable.ReadTextAt6018Len18();
            physicsScoreNodeValue += StringTable.ReadTextAt17386Len60();
            physicsScoreNodeValue += StringTable.ReadTextAt4620Len38() + resultScorePhy.ToString(numberFormatInfo) + StringTable.ReadTextAt3770Len18();
            physicsScoreNodeValue += StringTable.ReadTextAt712Len48();
            physicsScoreNodeValue += StringTable.ReadTextAt5182Len20();
            var physicsScoreNodeInnerXml = m_xmlDocument.CreateDocumentFragment();
            physicsScoreNodeInnerXml.InnerXml = physicsScoreNodeValue;
            scoreNode.AppendChild(physicsScoreNodeInnerXml);

            // combined score 
            String combinedScoreNodeValue = "";
            combinedScoreNodeValue += StringTable.ReadTextAt6018Len18();
            combinedScoreNodeValue += StringTable.ReadTextAt15992Len62();
            combinedScoreNodeValue += StringTable.ReadTextAt4620Len38() + resultScoreCmb.ToString(numberFormatInfo) + StringTable.ReadTextAt3770Len18();
            combinedScoreNodeValue += StringTable.ReadTextAt712Len48();
            combinedScoreNodeValue += StringTable.ReadTextAt5182Len20();
            var combinedScoreNodeInnerXml = m_xmlDocument.CreateDocumentFragment();
            combinedScoreNodeInnerXml.InnerXml = combinedScoreNodeValue;
            scoreNode.AppendChild(combinedScoreNodeInnerXml);

            // If no node matches this path, SelectSingleNode returns null and AppendChild throws
            // NullReferenceException.
            m_xmlDocument.SelectSingleNode(StringTable.ReadTextAt13732Len20()).AppendChild(scoreNode);
        }

        /// <summary>
        /// The document is serialized to text and parsed into an XElement for the builder. After
        /// the additions, its output is loaded back with LoadXml, which replaces the whole content
        /// of the same XmlDocument. The same binaryPath is passed for all six file entries, and the
        /// finish time is the local DateTime.Now at the moment of this call.
        /// </summary>
        public void AddApplicationInfo(String applicationVersion, String binaryPath, String productKey, Preset preset, ISystemInfo systemInfo, String locale, String ui)
        {
            var infoBuilder = BenchmarkUtilityFactory.CreateApplicationInfoBuilder();
            System.IO.StringWriter writer = new System.IO.StringWriter();
            m_xmlDocument.WriteTo(new XmlTextWriter(writer));
            infoBuilder.SetBenchmarkXml(XElement.Parse(writer.ToString()));
            infoBuilder.AddInfo(ApplicationInfoName.ApplicationName, StringTable.ReadTextAt1522Len18());
            infoBuilder.AddInfo(ApplicationInfoName.ApplicationVersion, applicationVersion);
            infoBuilder.AddInfo(ApplicationInfoName.UpgradeKey, productKey);
            infoBuilder.AddSystemInfo(systemInfo);
            infoBuilder.AddTimeInfo(ApplicationInfoName.BenchmarkFinishTime, DateTime.Now);
            infoBuilder.AddFile(StringTable.ReadTextAt14314Len24(), binaryPath);
            infoBuilder.AddFile(StringTable.ReadTextAt16426Len30(), binaryPath);
            infoBuilder.AddFile(StringTable.ReadTextAt13250Len42(), binaryPath);
            infoBuilder.AddFile(StringTable.ReadTextAt12306Len26(), binaryPath);
            infoBuilder.AddFile(StringTable.ReadTextAt11792Len42(), binaryPath);
            infoBuilder.AddFile(StringTable.ReadTextAt11032Len42(), binaryPath);
            infoBuilder.AddInfo(StringTable.ReadTextAt6794Len12(), preset.TextValue());
            infoBuilder.AddInfo(StringTable.ReadTextAt7360Len12(), locale);
            infoBuilder.AddInfo(StringTable.ReadTextAt7180Len4(), ui);
            m_xmlDocument.LoadXml(infoBuilder.GetBenchmarkXml().ToString());
        }

        public String ResultXmlAsString()
        {
            System.IO.StringWriter sw = new System.IO.StringWriter();
            m_xmlDocument.Save(sw);
            // Puts the U+FEFF byte order mark character in front of the serialized text.
            return '\uFEFF' + sw.ToString();
        }

        public void Save(String filename)
        {
            m_xmlDocument.Save(filename);
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Returns 0 when no node matches the path built from gameTest. A node whose content is not
        /// a number makes float.Parse throw, and the exception propagates out of
        /// Calculate3DMarkScore; the invariant culture means '.' is the decimal separator.
        /// </summary>
        private float GetGameTestFramesPerSecond(String gameTest)
        {
            IFormatProvider formatProvider = CultureInfo.InvariantCulture.NumberFormat;
            var singleResultNode = m_xmlDocument.SelectSingleNode(StringTable.ReadTextAt10142Len24() + gameTest  + StringTable.ReadTextAt9574Len102()) as XmlElement;
            if (singleResultNode == null)
                return 0.0f;
            var innerXml = singleResultNode.InnerXml;
            float fps = float.Parse(innerXml, formatProvider);
            return fps;
        }
        
        #endregion

        #region Private Data Members

        private XmlDocument m_xmlDocument;

        #endregion

    }
}
