/*
 * Adds named results to a benchmark document and reads them back. Each AddResult builds an element
 * with CreateResultNode, adds a value and, when given, a residual, then appends it to the
 * document's StringTable.Њ() list through AppendResultNode. QueryResult reads the first such entry
 * by name. QueryWorkloadResults instead searches the per-workload results that a run writes under
 * the sets. SetBenchmarkXml must come before any other call, since they all use that element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

namespace App.Conversion
{
    partial class ResultBuilder : Minotec.BenchmarkUtility.IResultBuilder
    {
        private XElement m_BenchmarkXml = null;

        public void SetBenchmarkXml(XElement results)
        {
            m_BenchmarkXml = results;
        }

        public XElement GetBenchmarkXml()
        {
            return m_BenchmarkXml;
        }

        public void AddResult(string name, string status, double value, string unit)
        {
            // Passes -1, which fails the residual test, so no residual element is written.
            AddResult(name, status, value, unit, -1);
        }

        public void AddResult(string name, string status, double value, string unit, double residual)
        {
            XElement setNode = CreateResultNode(name, status);

            // Value.
            XElement valueNode = new XElement(StringTable.ReadTextAt514Len10());
            // The unit is stored as attribute StringTable.γ() of the value element.
            valueNode.Add(new XAttribute(StringTable.γ(), unit));
            valueNode.Value = FormatValue(value);
            setNode.Add(valueNode);

            // The -0.5 threshold separates the -1 marker from real residuals: 0 and 0.25 are
            // written, -1 is not.
            if (residual >= -0.5)
            {
                // Residual.
                XElement valueNode2 = new XElement(StringTable.Ю());
                valueNode2.Value = FormatValue(residual);
                setNode.Add(valueNode2);
            }

            AppendResultNode(setNode);
        }

        public void AddResult(string name, string status, long value, string unit)
        {
            AddResult(name, status, value, unit, -1);
        }

        public void AddResult(string name, string status, long value, string unit, double residual)
        {
            XElement setNode = CreateResultNode(name, status);

            // Value.
            XElement valueNode = new XElement(StringTable.ReadTextAt514Len10());
            // The long value is written as integer text through ToString, without FormatValue.
            valueNode.Value = value.ToString();
            setNode.Add(valueNode);

            if (residual >= -0.5)
            {
                // Residual.
                XElement valueNode2 = new XElement(StringTable.Ю());
                valueNode2.Value = FormatValue(residual);
                setNode.Add(valueNode2);
            }

            AppendResultNode(setNode);
        }

        /// <summary>
        /// Collects the text of every StringTable.δ() element below the matching workloads, inside
        /// sets whose name element equals set. With several repeats there is one value per repeat,
        /// in document order; no match gives an empty array.
        /// </summary>
        public string[] QueryWorkloadResults(string set, string workload)
        {
            IEnumerable<XElement> setNodes = from s in m_BenchmarkXml.Element(StringTable.Я()).Elements(StringTable.а())
                where s.Element(StringTable.ReadTextAt474Len8()).Value == set
                select s;

            IEnumerable<XElement> workloadNodes = from w in setNodes.Descendants(StringTable.б())
                where w.Element(StringTable.ReadTextAt474Len8()).Value == workload
                select w;

            IEnumerable<string> resultValues = from r in workloadNodes.Descendants(StringTable.δ())
                select r.Value;

            return resultValues.ToArray();
        }

        /// <summary>
        /// Outputs stay null for anything missing: no list, no entry with that name, or no matching
        /// child. Only the first entry with the name is read.
        /// </summary>
        public void QueryResult(string name,
            out string status,
            out string value,
            out string unit,
            out string residual)
        {
            status = null;
            value = null;
            unit = null;
            residual = null;

            if (m_BenchmarkXml.Element(StringTable.Њ()) != null &&
                m_BenchmarkXml.Element(StringTable.Њ()).Elements(StringTable.Э()) != null)
            {
                var results =
                    from s in m_BenchmarkXml.Element(StringTable.Њ()).Elements(StringTable.Э())
                    where (s.Element(StringTable.ReadTextAt474Len8()) != null && s.Element(StringTable.ReadTextAt474Len8()).Value == name)
                    select s;

                XElement result = results.FirstOrDefault();
                if (result != null)
                {
                    if (result.Element(StringTable.Τ()) != null)
                    {
                        status = result.Element(StringTable.Τ()).Value;
                    }
                    if (result.Element(StringTable.ReadTextAt514Len10()) != null)
                    {
                        value = result.Element(StringTable.ReadTextAt514Len10()).Value;
                    }
                    if (result.Element(StringTable.ReadTextAt514Len10()) != null && result.Element(StringTable.ReadTextAt514Len10()).Attribute(StringTable.γ()) != null)
                    {
                        unit = result.Element(StringTable.ReadTextAt514Len10()).Attribute(StringTable.γ()).Value;
                    }
                    if (result.Element(StringTable.Ю()) != null)
                    {
                        residual = result.Element(StringTable.Ю()).Value;
                    }
                }
            }
        }

        private XElement CreateResultNode(string name, string status)
        {
            XElement resultNode = new XElement(StringTable.Э());
            resultNode.Add(new XElement(StringTable.ReadTextAt474Len8(), name));
            resultNode.Add(new XElement(StringTable.Τ(), status));
            return resultNode;
        }

        /// <summary>
        /// Round-trip "R" with the invariant culture, so the text parses back to the same double
        /// and uses a period; for example, 0.1 gives "0.1".
        /// </summary>
        private string FormatValue(double value)
        {
            return value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Appends the result to the document's result list, creating the list when missing.
        /// </summary>
        private void AppendResultNode(XElement resultNode)
        {
            XElement resultsNode = m_BenchmarkXml.Element(StringTable.Њ());
            if (resultsNode == null)
            {
                resultsNode = new XElement(StringTable.Њ());
                m_BenchmarkXml.Add(resultsNode);
            }
            resultsNode.Add(resultNode);
        }
    }
}
