/*
 * Builds a results XML tree in memory for a workload. Quantities, log entries, primary results and
 * secondary values are each made by a Create method and attached by an Add method. Root makes the
 * root element on first write, and Child makes each grouping element on first use, so element
 * order follows the order of first calls. Clear drops the tree, SetResults replaces it, and
 * GetResults or GetXMLString read it back.
 */
using System.Xml.Linq;
using Minotec.BenchmarkUtility;

namespace App.Conversion
{
    // Creates XML list with time and the value
    partial class WorkloadResultBuilder : IWorkloadResultBuilder
    {
        /// <summary>
        /// Null until the first write, after Clear, or when SetResults is given null.
        /// </summary>
        private XElement m_results;
        internal WorkloadResultBuilder()
        {
        }

        public void Clear()
        {
            m_results = null;
        }

        public void SetResults(XElement results) 
        {
            m_results = results;
        }

        public XElement GetResults() {
            return m_results;
        }

        public string GetXMLString()
        {
            // Needs a tree: after Clear, and before any write or SetResults, m_results is null.
            return m_results.ToString();
        }

        // To show when printing results NOTE: call should be done before any log entries.
        public void AddQuantity(string shortName, string description) 
        {
            // The Quantities child is appended where it is first created, so calling this before
            // any log entry puts it ahead of the log element.
            XElement quantityElement = CreateQuantity(shortName, description);
            AddQuantityElement(quantityElement);
        }

        // To show when printing results
        public void Log(string quantity, string unit, long time, string value)
        {
            XElement logElement = CreateLogEntry(time, quantity, unit, value);
            AddLogEntry(logElement);
        }

        // Auto translate to string 
        public void Log(string quantity, string unit, long time, double value)
        {
            // Formatted with the invariant culture, so 1.5 is written as 1.5 under any system
            // culture.
            Log(quantity, unit, time, GetInvariantString(value));
        }

        public void Log(string quantity, string unit, long time, long value)
        {
            Log(quantity, unit, time, value.ToString());
        }

        // To show when printing results, No quantity.
        public void Log(string unit, long time, string value)
        {
            // A null quantity leaves the quantity attribute out of the entry.
            Log(null, unit, time, value);
        }

        // Auto translate to string, no quantity
        public void Log(string unit, long time, double value)
        {
            Log(null, unit, time, GetInvariantString(value));
        }

        public void Log(string unit, long time, long value)
        {
            Log(null, unit, time, value.ToString());
        }

        public void AddPrimaryResult(string unit, double value)
        {
            AddPrimaryResult(null, unit, value);
        }

        public void AddPrimaryResult(string quantity, string unit, double value)
        {
            XElement primaryElement =  CreatePrimaryResult(quantity, unit, GetInvariantString(value));
            AddPrimaryResultElement(primaryElement);
        }

        public void AddSecondaryResultValue(string quantity, string unit, double value)
        {
            XElement secondaryElement = CreateItem(quantity, unit, GetInvariantString(value));
            AddSecondaryResultsValue(secondaryElement);
        }

        public void Log(long time, string message)
        {
            // Quantity and unit are both null, so the entry carries only its Time attribute and
            // the message text.
            Log(null, null, time, message);
        }

        // The results form one result node: the primary values, the secondary values (κ/α), the
        // log (λ/ε) and the quantities, as ResultExporter and ResultBuilder read them.
        private XElement Root
        {
            get
            {
                // Created lazily so that writes after Clear start a new tree; the element name
                // comes from StringTable.
                if (m_results == null)
                    m_results = new XElement(StringTable.Э());
                return m_results;
            }
        }

        private XElement Child(string name)
        {
            // Returns the first child with that name or appends a new one, so repeated calls reuse
            // the same grouping element.
            XElement child = Root.Element(name);
            if (child == null)
            {
                child = new XElement(name);
                Root.Add(child);
            }
            return child;
        }

        private static XElement CreateEntry(string elementName, string quantityName, string quantity, string unitName, string unit, string value)
        {
            // The value becomes the element text, and each attribute is added only when its value
            // is not null. For example, a null unit gives an element with just the quantity
            // attribute.
            XElement entry = new XElement(elementName, value);
            if (quantity != null)
                entry.Add(new XAttribute(quantityName, quantity));
            if (unit != null)
                entry.Add(new XAttribute(unitName, unit));
            return entry;
        }

        private XElement CreateQuantity(string shortName, string description)
        {
            return CreateEntry("Quantity", StringTable.θ(), shortName, StringTable.η(), null, description);
        }

        private void AddQuantityElement(XElement quantity)
        {
            Child("Quantities").Add(quantity);
        }

        private XElement CreateLogEntry(long time, string quantity, string unit, string value)
        {
            XElement entry = CreateEntry(StringTable.ε(), StringTable.θ(), quantity, StringTable.η(), unit, value);
            // The Time attribute holds the caller's time value as given; no unit or conversion is
            // applied here.
            entry.Add(new XAttribute("Time", time));
            return entry;
        }

        private XElement CreatePrimaryResult(string quantity, string unit, string value)
        {
            return CreateEntry(StringTable.δ(), StringTable.γ(), quantity, StringTable.β(), unit, value);
        }

        private void AddLogEntry(XElement entry)
        {
            Child(StringTable.λ()).Add(entry);
        }

        private string GetInvariantString(double value)
        {
            return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private void AddPrimaryResultElement(XElement primary)
        {
            // Primary results go directly under the root, not into a grouping child, and each call
            // adds another element.
            Root.Add(primary);
        }

        private XElement CreateItem(string quantity, string unit, string value)
        {
            return CreateEntry(StringTable.α(), StringTable.γ(), quantity, StringTable.β(), unit, value);
        }

        private void AddSecondaryResultsValue(XElement item)
        {
            Child(StringTable.κ()).Add(item);
        }
    }
}
