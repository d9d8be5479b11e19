using System.Xml.Linq;
using Minotec.BenchmarkUtility;

namespace App.Conversion
{
    // Creates XML list with time and the value
    partial class WorkloadResultBuilder : IWorkloadResultBuilder
    {
        /// <summary>
        /// Null until SetResults is called, and again after Clear.
        /// </summary>
        private XElement m_results;
        internal WorkloadResultBuilder()
        {
        }

        public void Clear()
        {
            // After this, GetXMLString throws a NullReferenceException until SetResults supplies
            // an element.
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
            return m_results.ToString();
        }

        // To show when printing results NOTE: call should be done before any log entries.
        public void AddQuantity(string shortName, string description) 
        {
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
            // Doubles go through the invariant formatter, so the decimal separator does not follow
            // the machine locale.
            Log(quantity, unit, time, GetInvariantString(value));
        }

        public void Log(string quantity, string unit, long time, long value)
        {
            Log(quantity, unit, time, value.ToString());
        }

        // To show when printing results, No quantity.
        public void Log(string unit, long time, string value)
        {
            // A null quantity produces an entry without a quantity.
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
            // Primary results carry no time, unlike log entries.
            XElement primaryElement =  CreateLogEntry (quantity, unit, GetInvariantString(value));
            AddPrimaryResultElement(primaryElement);
        }

        public void AddSecondaryResultValue(string quantity, string unit, double value)
        {
            // Secondary values are built as items and not as log entries.
            XElement secondaryElement = CreateItem(quantity, unit, GetInvariantString(value));
            AddSecondaryResultsValue(secondaryElement);
        }

        public void Log(long time, string message)
        {
            // A plain message: both quantity and unit are null.
            Log(null, null, time, message);
        }
    }
}
