/*
 * Turns phase margin, positive and negative gain margin and closed-loop peak gain into one design
 * cost, using weights read once from an XML resource embedded in the assembly. The constructor of
 * the lazily created singleton copies that resource to the temp folder and reads it through
 * XmlHandler. It stores Desired, Bad and BadCost per metric and derives each metric's exponential
 * weight. CalculateCost then averages the per-metric costs of whichever values are not NaN, and
 * WriteReportToXML writes the loaded settings out. If reading fails, IsParsedOK is false and every
 * cost is NaN.
 */
using System;
using System.IO;
using System.Globalization;
using SyvaZo.Services;
using System.Xml;

namespace DesignLib
{
    public class DesignCostCalculator
    {
        /// <summary>
        /// Sets how results over several plants are reduced before costing; the value is read from
        /// the XML, and an unknown value falls back to Worst.
        /// </summary>
        public enum ControlParamsFmMethods
        {
            Worst, Mean, MeanSTD
        }

        public ControlParamsFmMethods ControlParamsFmMethod { get; private set; }

        private static DesignCostCalculator _DesignCostCalc;
        /// <summary>
        /// Created on first access, which also reads the XML; later accesses reuse the same
        /// instance and its settings.
        /// </summary>
        public static DesignCostCalculator Instance
        { get { return _DesignCostCalc ?? (_DesignCostCalc = new DesignCostCalculator()); } }

        private DesignCostCalculator()
        {
            // Set before reading so that Worst holds when the XML has no ControlParamsFmMethod
            // node.
            ControlParamsFmMethod = ControlParamsFmMethods.Worst;
            ReadCostWeightsFromXML();
        }

        public bool IsParsedOK { get; private set; }

        /// <summary>
        /// Returns the mean of the per-metric costs: the closed-loop peak gain is always counted,
        /// and each other argument only when it is not NaN. With all four at their desired values
        /// each term is 1, so the result is 4 / 4 = 1; with pm and gmPos NaN the divisor is 2.
        /// </summary>
        public double CalculateCost(double pm, double gmPos, double gmNeg, double clpg)
        {
            if (!IsParsedOK)
                return double.NaN;

            // A negative peak gain is costed as 0.
            if (clpg < 0)
                clpg = 0;

            double cost = CLPG_Params.CalculateCost(clpg);
            int count = 1;

            if (!double.IsNaN(pm))
            {
                cost += PM_Params.CalculateCost(pm);
                count++;
            }
            if (!double.IsNaN(gmPos))
            {
                cost += GM_ParamsPos.CalculateCost(gmPos);
                count++;
            }
            if (!double.IsNaN(gmNeg))
            {
                // The negative gain margin is costed by its magnitude, so it is compared against
                // GM_DesiredNeg as a positive number.
                cost += GM_ParamsNeg.CalculateCost(Math.Abs(gmNeg));
                count++;
            }

            return cost / count;
        }

        public double PM_Desired { get { return PM_Params.Desired; } }
        public double GM_DesiredPos { get { return GM_ParamsPos.Desired; } }
        public double GM_DesiredNeg { get { return GM_ParamsNeg.Desired; } }
        public double CLPG_Desired { get { return CLPG_Params.Desired; } }

        /// <summary>
        /// Any exception, including a missing node or a number that fails to parse, lands in the
        /// catch below, which clears the weights and leaves IsParsedOK false; node names not listed
        /// below are ignored.
        /// </summary>
        private void ReadCostWeightsFromXML()
        {
            // the XMl file is stored as resource, an embedded file within the dll. Using XMlHandler class
            // requries an XML file in the PC's drive.
            // We'll copy the resource as string to the TEMP folder for this usage
            string temp = Path.GetTempPath() + DesignMethodsParamsXMLFileNameAndRootName + ".xml";

            try
            {
                // The temp file is overwritten on each run and closed by the using block before
                // XmlHandler opens it.
                using (var sw = new StreamWriter(temp))
                {
                    sw.Write(Properties.Resource.DesignMethodsParameters);
                }

                XmlHandler xmlHndl = new XmlHandler(temp);

                // The path is the root element name followed by DesignCostParameters; only the
                // children of the first matching node are read.
                XmlNodeList nodes = xmlHndl.GetXmlNodeByName(DesignMethodsParamsXMLFileNameAndRootName + '/' + DesignCostParametersXML);
                if ((nodes == null) || (nodes.Count == 0))
                {
                    throw new Exception();
                }

                foreach (XmlNode node in nodes[0].ChildNodes)
                {
                    if (node.Name == "PM_Desired")
                        PM_Params.Desired = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                    else if (node.Name == "PM_Bad")
                        PM_Params.Bad = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                    else if (node.Name == "PM_BadCost")
                        PM_Params.BadCost = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                    // GM pos
                    else if (node.Name == "GM_DesiredPos")
                        GM_ParamsPos.Desired = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                    else if (node.Name == "GM_BadPos")
                        GM_ParamsPos.Bad = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                    else if (node.Name == "GM_BadCostPos")
                        GM_ParamsPos.BadCost = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                    // GM neg
                    else if (node.Name == "GM_DesiredNeg")
                        GM_ParamsNeg.Desired = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                    else if (node.Name == "GM_BadNeg")
                        GM_ParamsNeg.Bad = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                    else if (node.Name == "GM_BadCostNeg")
                        GM_ParamsNeg.BadCost = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                    // CLPG
                    else if (node.Name == "CLPG_Desired")
                        CLPG_Params.Desired = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                    else if (node.Name == "CLPG_Bad")
                        CLPG_Params.Bad = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                    else if (node.Name == "CLPG_BadCost")
                        CLPG_Params.BadCost = double.Parse(node.InnerText, CultureInfo.InvariantCulture);
                    else if (node.Name == ControlParamsFmMethodXML)
                    {
                        // Compared case-sensitively against Worst, Mean and MeanSTD.
                        switch (node.InnerText)
                        {
                            case WorstXML:
                                ControlParamsFmMethod = ControlParamsFmMethods.Worst;
                                break;
                            case MeanXML:
                                ControlParamsFmMethod = ControlParamsFmMethods.Mean;
                                break;
                            case MeanStdXML:
                                ControlParamsFmMethod = ControlParamsFmMethods.MeanSTD;
                                break;
                            default:
                                ControlParamsFmMethod = ControlParamsFmMethods.Worst;
                                break;
                        }
                    }
                }

                // Weights are derived only after every node is read, since each weight needs that
                // metric's Desired, Bad and BadCost together.
                PM_Params.CalculateWeight();
                GM_ParamsPos.CalculateWeight();
                GM_ParamsNeg.CalculateWeight();
                CLPG_Params.CalculateWeight();

                // A zero or absent Desired, Bad or BadCost in any metric marks the whole table as
                // not parsed, so CalculateCost returns NaN.
                IsParsedOK = (PM_Params.IsValid() && GM_ParamsPos.IsValid() && GM_ParamsNeg.IsValid() && CLPG_Params.IsValid());
            }
            catch (Exception)
            {
                // Desired, Bad and BadCost keep whatever was parsed before the failure; only the
                // weights are cleared.
                PM_Params.Weight = double.NaN;
                GM_ParamsPos.Weight = double.NaN;
                GM_ParamsNeg.Weight = double.NaN;
                CLPG_Params.Weight = double.NaN;
                ControlParamsFmMethod = ControlParamsFmMethods.Worst;
                IsParsedOK = false;
            }
        }

        /// <summary>
        /// Write cost settings report to given XML writer (as CostSettings element)
        /// </summary>
        public void WriteReportToXML(XmlTextWriter writer)
        {
            //methods parameters
            writer.WriteWhitespace("\r\n\t");
            // The settings are written even after a failed read, in which case entries that were
            // never read print as zero.
            writer.WriteStartElement("CostSettings");

            WriteElement(writer, "CostMethod", ControlParamsFmMethod.ToString());
            // The .0000 format gives four decimals with no leading zero, so 0.5 prints as .5000;
            // the separator follows the current culture.
            WriteElement(writer, "PM_Desired", PM_Params.Desired.ToString(float_format));
            WriteElement(writer, "PM_Bad", PM_Params.Bad.ToString(float_format));
            WriteElement(writer, "PM_Cost", PM_Params.BadCost.ToString(float_format));

            WriteElement(writer, "GM_DesiredPos", GM_ParamsPos.Desired.ToString(float_format));
            WriteElement(writer, "GM_BadPos", GM_ParamsPos.Bad.ToString(float_format));
            WriteElement(writer, "GM_CostPos", GM_ParamsPos.BadCost.ToString(float_format));

            WriteElement(writer, "GM_DesiredNeg", GM_ParamsNeg.Desired.ToString(float_format));
            WriteElement(writer, "GM_BadNeg", GM_ParamsNeg.Bad.ToString(float_format));
            WriteElement(writer, "GM_CostNeg", GM_ParamsNeg.BadCost.ToString(float_format));

            WriteElement(writer, "CLPG_Desired", CLPG_Params.Desired.ToString(float_format));
            WriteElement(writer, "CLPG_Bad", CLPG_Params.Bad.ToString(float_format));
            WriteElement(writer, "CLPG_Cost", CLPG_Params.BadCost.ToString(float_format));
         
            writer.WriteWhitespace("\r\n\t");

            //end method parameters
            writer.WriteEndElement();
        }

        private static void WriteElement(XmlTextWriter writer, string name, string value)
        {
            // A newline plus two tabs indents each child one level under its parent element.
            writer.WriteWhitespace("\r\n\t\t");
            writer.WriteStartElement(name);
            writer.WriteString(value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Per-metric cost curve cost = exp(Weight * (Desired - actual)), scaled so that the cost
        /// is 1 at Desired and BadCost at Bad.
        /// </summary>
        private struct WeightParams
        {
            public double Desired, Bad, BadCost, Weight;

            public bool IsValid()
            {
                // Zero counts as unset, since the struct fields stay 0 when a node is missing.
                return ((Desired != 0) && (Bad != 0) && (BadCost != 0));
            }

            public void CalculateWeight()
            {
                // Weight = ln(BadCost) / (Desired - Bad); with Desired 45, Bad 30 and BadCost 10,
                // Weight is ln 10 / 15, about 0.1535. A BadCost of 1 gives a weight of 0 and a
                // cost of 1 for any value.
                Weight = Math.Log(BadCost, Math.E) / (Desired - Bad);
            }

            public double CalculateCost(double actual)
            {
                // Continuing that example, an actual of 30 costs 10, 45 costs 1 and 60 costs 0.1.
                // When Bad is above Desired, the sign of Weight flips, so larger values cost more.
                return Math.Exp(Weight * (Desired - actual));
            }
        }

        private const string DesignCostParametersXML = "DesignCostParameters", ControlParamsFmMethodXML = "ControlParamsFmMethod", WorstXML = "Worst",
            MeanXML = "Mean", MeanStdXML = "MeanSTD";

        /// <summary>
        /// These are value-type fields, so the parse assignments and CalculateWeight change these
        /// fields directly.
        /// </summary>
        private WeightParams PM_Params, GM_ParamsPos, GM_ParamsNeg, CLPG_Params;
        /// <summary>
        /// Serves as both the temp file name and the XML root element name.
        /// </summary>
        public const string DesignMethodsParamsXMLFileNameAndRootName = "DesignMethodsParameters";
        private const string float_format = ".0000";
    }
}
