/*
 * Flattens one or more benchmark documents into a single export tree for reporting. For each input
 * it adds a container under the root's StringTable.Њ() element. The container is filled with the
 * document's overall scores, then with per-workload primary, secondary and log entries, and
 * finally with system information. Detail entry names are built from set, workload, repeat, unit
 * and result name. The ResultExporterDetailLevel flags choose which parts appear. FixName turns
 * every built string into a valid element name, and counter suffixes keep detail names unique
 * within one container.
 */
using System.Xml.Linq;
using Minotec.BenchmarkUtility;
using System.Collections.Generic;
using System;
using System.Globalization;

namespace App.Conversion
{
    partial class ResultExporter : IResultExporter
    {
        #region Construction


        public ResultExporter()
        {
        }

        #endregion

        #region IResultExporter Members

        // Export.
        public XElement Export(XElement result, ResultExporterDetailLevel details)
        {
            // A single document with no tag gives the same output as the list form with one entry.
            List<XElement> results = new List<XElement>();
            results.Add(result);
            return Export(results, null, details);
        }

        // Exports multiple results as one XML tree, each under the names defined by resultTags. 
        // The result of this function can be converted to a string by calling
        // ToString() on the returned XElement.
        // Details are the same as for the other Export() function.
        public XElement Export(IEnumerable<XElement> results, Dictionary<XElement, String> resultTags, ResultExporterDetailLevel details)
        {
            // The root holds one list element, which receives every container plus a closing empty
            // entry.
            XElement exportRoot = new XElement(StringTable.ќ());
            XElement topResults = new XElement(StringTable.Њ());
            exportRoot.Add(topResults);

            // One info builder serves all inputs; it is pointed at each document in turn.
            IApplicationInfoBuilder infoBuilder = BenchmarkUtilityFactory.CreateApplicationInfoBuilder();

            foreach (XElement xmlResult in results)
            {
                // One container per input document, in input order.
                XElement resultsContainer = new XElement(StringTable.Э());
                topResults.Add(resultsContainer);

                // If the result data contains a tag for this specific result, use that.
                if (resultTags != null && resultTags.ContainsKey(xmlResult))
                {
                    // Dictionary<XElement, String> compares keys by reference, so the tag is found
                    // only for the same XElement object that appears in results.
                    resultsContainer.Add(new XElement(StringTable.ў(), resultTags[xmlResult]));
                }

                // Export the final score.
                if ((details & ResultExporterDetailLevel.Scores) != 0
                    && xmlResult.Element(StringTable.Њ()) != null
                    && xmlResult.Element(StringTable.Њ()).Elements(StringTable.Э()) != null)
                {
                    // Scores come from the document's own result list, as ResultBuilder writes it.
                    IEnumerable<XElement> resultNodes = xmlResult.Element(StringTable.Њ()).Elements(StringTable.Э());
                    foreach (XElement resultNode in resultNodes)
                    {
                        // Double.
                        string doubleValue = resultNode.Element(StringTable.ReadTextAt514Len10()) != null ? resultNode.Element(StringTable.ReadTextAt514Len10()).Value : "";

                        // Only results with a value are added to the final export.
                        if (doubleValue != "")
                        {
                            string name = resultNode.Element(StringTable.ReadTextAt474Len8()) != null ? resultNode.Element(StringTable.ReadTextAt474Len8()).Value : "";
                            name = FixName(name);

                            // Score names are not made unique, so two entries with the same name
                            // give two elements with that name.
                            XElement nameNode = new XElement(name);
                            resultsContainer.Add(nameNode);
                            // The value text is copied as it is, without parsing.
                            nameNode.Value = doubleValue;

                            // Export also the residual, if it's not (close to) zero.
                            string residualValue = resultNode.Element(StringTable.Ю()) != null ? resultNode.Element(StringTable.Ю()).Value : "";

                            double residual = 0.0;
                            // The residual is exported only if it parses and its magnitude is at
                            // least 0.0001; 0.00005 is dropped, -0.3 is exported. A missing
                            // residual gives an empty string, which does not parse.
                            if (double.TryParse(residualValue,
                                    System.Globalization.NumberStyles.AllowLeadingWhite |
                                    System.Globalization.NumberStyles.AllowTrailingWhite |
                                    System.Globalization.NumberStyles.AllowLeadingSign |
                                    System.Globalization.NumberStyles.AllowDecimalPoint |
                                    System.Globalization.NumberStyles.AllowThousands |
                                    System.Globalization.NumberStyles.AllowExponent,
                                    System.Globalization.CultureInfo.InvariantCulture,
                                    out residual)
                                &&
                                !(Math.Abs(residual) < 0.0001))
                            {
                                // Named after the entry plus the StringTable.џ() suffix, then
                                // fixed.
                                string residualName = resultNode.Element(StringTable.ReadTextAt474Len8()) != null ? resultNode.Element(StringTable.ReadTextAt474Len8()).Value : "";
                                residualName += StringTable.џ();
                                residualName = FixName(residualName);
                                XElement residualNode = new XElement(residualName);
                                resultsContainer.Add(residualNode);
                                residualNode.Value = residualValue;
                            }
                        }
                    }
                }

                // Export the specific details, these are only exported if their respective export
                // level flag is set.
                {
                    // Detail entries for this document only. The sorted dictionary adds them in
                    // key order rather than document order, with each key unique within this
                    // container.
                    IDictionary<string, string> export = new SortedDictionary<string, string>();

                    // The detail entries and the system information below are added only when the
                    // document has a StringTable.Я() element.
                    if (xmlResult.Element(StringTable.Я()) != null &&
                        xmlResult.Element(StringTable.Я()).Elements(StringTable.а()) != null)
                    {
                        IEnumerable<XElement> sets = xmlResult.Element(StringTable.Я()).Elements(StringTable.а());
                        foreach (XElement setNode in sets)
                        {

                            // Resource set name
                            string setName = setNode.Element(StringTable.ReadTextAt474Len8()) != null ? setNode.Element(StringTable.ReadTextAt474Len8()).Value : "";
                            // Fixed before comparing with the workload name, so the comparison is
                            // between the cleaned names.
                            setName = FixName(setName);

                            // Sets without a StringTable.ѓ() child add no detail entries.
                            if
                            (
                                setNode.Element(StringTable.ѓ()) != null &&
                                setNode.Element(StringTable.ѓ()).Elements(StringTable.б()) != null
                            )
                            {
                                IEnumerable<XElement> workloads = setNode.Element(StringTable.ѓ()).Elements(StringTable.б());

                                foreach (XElement workload in workloads)
                                {
                                    // If this workload is not enabled, there is no data for it. Continue.
                                    if (workload.Element(StringTable.Њ()) != null &&
                                        workload.Element(StringTable.Њ()).Elements(StringTable.Э()) != null)
                                    {
                                        // Resource name
                                        string workloadName = workload.Element(StringTable.ReadTextAt474Len8()) != null ? workload.Element(StringTable.ReadTextAt474Len8()).Value : "";

                                        // Remove spaces and such.
                                        workloadName = FixName(workloadName);

                                        // One result element per repeat, as
                                        // BenchmarkRun.WriteResults adds them.
                                        IEnumerable<XElement> workloadResults = workload.Element(StringTable.Њ()).Elements(StringTable.Э());
                                        // Result.
                                        foreach (XElement result in workloadResults)
                                        {
                                            // Index
                                            string repeatIndex = "";
                                            // Without the RepeatIndices flag the index stays
                                            // empty, so all repeats of a workload share one prefix
                                            // and are told apart only by the counter suffixes
                                            // below.
                                            if ((details & ResultExporterDetailLevel.RepeatIndices) != 0)
                                            {
                                                repeatIndex = result.Attribute(StringTable.ReadTextAt3096Len12()).Value;
                                            }

                                            // Store results without explicit workload name when it equals the set name.
                                            string preName = setName == workloadName
                                                ?
                                                FixName(setName + StringTable.њ() + repeatIndex)
                                                :
                                                FixName(setName + StringTable.њ() + workloadName + StringTable.њ() + repeatIndex);

                                            // Value.
                                            XElement valueNode = result.Element(StringTable.δ());
                                            if (valueNode != null)
                                            {
                                                // For the primary value the name comes from
                                                // attribute StringTable.γ() and the unit from
                                                // StringTable.β(); a missing attribute leaves that
                                                // part empty.
                                                string name = valueNode.Attribute(StringTable.γ()) != null ? valueNode.Attribute(StringTable.γ()).Value : "";
                                                string unit = valueNode.Attribute(StringTable.β()) != null ? valueNode.Attribute(StringTable.β()).Value : "";
                                                string valueStr = "";

                                                // Double.
                                                double value = 0.0;
                                                // A value that does not parse is exported as an
                                                // empty string; a parsed value is reformatted with
                                                // the StringTable.ΰ() format in the invariant
                                                // culture.
                                                if (double.TryParse(valueNode.Value,
                                                    System.Globalization.NumberStyles.AllowLeadingWhite |
                                                    System.Globalization.NumberStyles.AllowTrailingWhite |
                                                    System.Globalization.NumberStyles.AllowLeadingSign |
                                                    System.Globalization.NumberStyles.AllowDecimalPoint |
                                                    System.Globalization.NumberStyles.AllowThousands |
                                                    System.Globalization.NumberStyles.AllowExponent,
                                                    System.Globalization.CultureInfo.InvariantCulture,
                                                    out value))
                                                {
                                                    valueStr = value.ToString(StringTable.ΰ(), System.Globalization.CultureInfo.InvariantCulture);
                                                }

                                                // Export.
                                                string uniqueName = FixName(preName + StringTable.њ() + unit + '_' + name);
                                                // The first entry is preName + StringTable.њ() +
                                                // unit_name. For example, with unit ms and name t,
                                                // later collisions get "_1", then "_2" appended to
                                                // ms_t.
                                                int n = 0;
                                                while (export.ContainsKey(uniqueName))
                                                {
                                                    ++n;
                                                    uniqueName = FixName(preName + StringTable.њ() + unit + '_' + name + '_' + n);
                                                }

                                                // Only export primary results if wanted.
                                                if ((details & ResultExporterDetailLevel.PrimaryResults) != 0)
                                                {
                                                    export[uniqueName] = valueStr;
                                                }
                                            }

                                            // Export ancillary results.
                                            if ((details & ResultExporterDetailLevel.SecondaryResults) != 0
                                                && result.Element(StringTable.κ()) != null
                                                && result.Element(StringTable.κ()).Elements(StringTable.α()) != null)
                                            {
                                                IEnumerable<XElement> secondaryResults = result.Element(StringTable.κ()).Elements(StringTable.α());
                                                foreach (XElement secondaryResult in secondaryResults)
                                                {
                                                    string name = secondaryResult.Attribute(StringTable.γ()) != null ? secondaryResult.Attribute(StringTable.γ()).Value : "";
                                                    string unit = secondaryResult.Attribute(StringTable.β()) != null ? secondaryResult.Attribute(StringTable.β()).Value : "";
                                                    // The counter restarts at 1 for each secondary
                                                    // result, and the first free name is used. Two
                                                    // results with the same unit and name get 1 and 2;
                                                    // different ones both get 1.
                                                    int i = 0;
                                                    string uniqueName;
                                                    do
                                                    {
                                                        ++i;
                                                        uniqueName = FixName(preName + StringTable.Ґ() + i + StringTable.њ() + unit + '_' + name);
                                                    } while (export.ContainsKey(uniqueName));
                                                    // The raw element text is stored without parsing.
                                                    export[uniqueName] = secondaryResult.Value;
                                                }
                                            }

                                            // Export logs.
                                            if ((details & ResultExporterDetailLevel.Log) != 0
                                                && result.Element(StringTable.λ()) != null
                                                && result.Element(StringTable.λ()).Elements(StringTable.ε()) != null)
                                            {
                                                IEnumerable<XElement> logResults = result.Element(StringTable.λ()).Elements(StringTable.ε());
                                                foreach (XElement logResult in logResults)
                                                {
                                                    string name = logResult.Attribute(StringTable.θ()) != null ? logResult.Attribute(StringTable.θ()).Value : "";
                                                    string unit = logResult.Attribute(StringTable.η()) != null ? logResult.Attribute(StringTable.η()).Value : "";
                                                    // Named the same way as secondary results, but with
                                                    // the StringTable.ґ() marker and the log entry's
                                                    // StringTable.θ() and StringTable.η() attributes.
                                                    int i = 0;
                                                    string uniqueName;
                                                    do
                                                    {
                                                        ++i;
                                                        uniqueName = FixName(preName + StringTable.ґ() + i + StringTable.њ() + unit + '_' + name);
                                                    } while (export.ContainsKey(uniqueName));
                                                    export[uniqueName] = logResult.Value;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Add collected results.
                        foreach (string key in export.Keys)
                        {
                            // Keys are already valid and unique element names, so each key becomes
                            // one child of the container.
                            XElement item = new XElement(key);
                            resultsContainer.Add(item);
                            item.Value = export[key];
                        }

                        // More info about the system.
                        if ((details & ResultExporterDetailLevel.SystemInfo) != 0)
                        {
                            // The builder reads its four values from this document.
                            infoBuilder.SetBenchmarkXml(xmlResult);
                            resultsContainer.Add(new XElement(ApplicationInfoName.SystemCPU, infoBuilder.GetInfo(ApplicationInfoName.SystemCPU)));
                            resultsContainer.Add(new XElement(ApplicationInfoName.SystemGPU, infoBuilder.GetInfo(ApplicationInfoName.SystemGPU)));
                            resultsContainer.Add(new XElement(ApplicationInfoName.SystemOS, infoBuilder.GetInfo(ApplicationInfoName.SystemOS)));
                            resultsContainer.Add(new XElement(ApplicationInfoName.SystemMemory, infoBuilder.GetInfo(ApplicationInfoName.SystemMemory)));
                        }

                    }
                }
            }

            // Add dummy entry at the end to simplify array token counting.
            topResults.Add(new XElement(StringTable.Э()));

            return exportRoot;
        }

        #endregion

        /// <summary>
        /// Makes a valid element name: drops spaces and other characters a name cannot hold, and
        /// puts an underscore in front of a name that cannot start as it is.
        /// </summary>
        private static string FixName(string name)
        {
            System.Text.StringBuilder fixedName = new System.Text.StringBuilder();
            foreach (char c in name)
            {
                // Colons are dropped as well, since they are not NCName characters; letters,
                // digits, '.', '-' and '_' are kept.
                if (System.Xml.XmlConvert.IsNCNameChar(c))
                    fixedName.Append(c);
            }
            // For example, "2 pass score" becomes 2passscore and then _2passscore, because a digit
            // may not start a name; an empty or fully dropped name becomes "_".
            if (fixedName.Length == 0 || !System.Xml.XmlConvert.IsStartNCNameChar(fixedName[0]))
                fixedName.Insert(0, '_');
            return fixedName.ToString();
        }
    }
}
