/*
 * Saves an identification setup to an XML file and loads it back. Write emits an
 * IdentificationSetup root holding RunInClosedLoop and one child element per section, indenting by
 * hand with CR-LF and tabs. Read looks up each section by its path, so the order of sections in
 * the file does not matter. Each read helper starts from a new default object, fills only the
 * child elements whose names it recognises, and returns the defaults when the section is absent,
 * so partial files still load. Tag names in the read and write helpers must stay identical for a
 * value to round-trip.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using SyvaZo.Services;
using IdentificationLib.TransferFunction;

namespace IdentificationLib
{
    public static class WriteReadAisFile
    {
        /// <summary>
        /// Fills the given setup in place. General, Protections, Table, Automations and Quick are
        /// replaced with new objects, while TFuncModel is updated through the existing instance, so
        /// setup.TFuncModel must already be set. A section missing from the file yields that
        /// reader's defaults rather than an error.
        /// </summary>
        public static void Read(string filePath, IdentSetup setup)
        {
            XmlHandler xmlHandler = new XmlHandler(filePath);
            // The result is checked for null and for being empty before its first node is read.
            var commonM = xmlHandler.GetXmlNodeByName("IdentificationSetup/RunInClosedLoop");
            // Only the exact text "True", which is what bool.ToString writes, counts as true. A
            // missing element, "False", "true" or any other text gives false.
            setup.CommonM.RunInClosedLoop = commonM != null && commonM.Count > 0 && commonM[0].InnerText == bool.TrueString;
            setup.General = ReadGeneralSetup(xmlHandler.GetXmlNodeByName("IdentificationSetup/GeneralSetup"));
            setup.Protections = ReadProtections(xmlHandler.GetXmlNodeByName("IdentificationSetup/Protections"));
            // This path selects every ExcitationData entry under ExcitationTable, one node per
            // table row.
            setup.Table = ReadExcitationTable(xmlHandler.GetXmlNodeByName("IdentificationSetup/ExcitationTable/ExcitationData"));
            setup.Automations = ReadAutomation(xmlHandler.GetXmlNodeByName("IdentificationSetup/AutomationData"));
            setup.Quick = ReadBasicData(xmlHandler.GetXmlNodeByName("IdentificationSetup/QuickData"));
            ReadTFuncModel(xmlHandler.GetXmlNodeByName("IdentificationSetup/TransferFuncModel"), setup.TFuncModel);
        }
        /// <summary>
        /// Writes the whole setup, replacing any file already at filePath. Sections go out in a
        /// fixed order. The General, TFuncModel, Table and Quick writers skip a null section
        /// entirely, and Read later turns a missing section into defaults.
        /// </summary>
        public static void Write(string filePath, IdentSetup setup)
        {
            using XmlTextWriter textWriter = new XmlTextWriter(filePath, null);
            textWriter.WriteStartDocument();
            // Line breaks and tabs are written explicitly because the writer's own indentation is
            // not used. Each tab is one nesting level.
            textWriter.WriteWhitespace("\r\n");
            textWriter.WriteStartElement("IdentificationSetup");
            textWriter.WriteWhitespace("\r\n\t");
            textWriter.WriteStartElement("RunInClosedLoop");
            // bool.ToString gives "True" or "False", the form Read compares against.
            textWriter.WriteString(setup.CommonM.RunInClosedLoop.ToString());
            textWriter.WriteEndElement();

            WriteGeneralSetup(textWriter, setup.General);
            WriteTFuncModel(textWriter, setup.TFuncModel);
            WriteExcitationTableDataList(textWriter, setup.Table);
            WriteProtections(textWriter, setup.Protections);
            WriteAutomation(textWriter, setup.Automations);
            WriteQuickData(textWriter, setup.Quick);

            textWriter.WriteWhitespace("\r\n");
            // Closes the root element. WriteEndDocument then closes anything still open.
            textWriter.WriteEndElement();
            textWriter.WriteEndDocument();
            textWriter.Close();
        }

        /// <summary>
        /// Builds the excitation table row by row. Inside each ExcitationData node, a Frequency
        /// element starts a new row, Amplitude fills it, and SettingTime completes it and adds it
        /// to the list. A row is therefore kept only once its SettingTime is seen, and the three
        /// elements are expected in that order, as ExcitationTableData writes them.
        /// </summary>
        private static List<ExcitationTableData> ReadExcitationTable(XmlNodeList xmlNodeList)
        {
            List<ExcitationTableData> excitationTable = new List<ExcitationTableData>();
            // Any exception while walking the entries ends the loop silently, and the rows
            // completed before it are still returned. For example, an Amplitude or SettingTime
            // arriving before a Frequency leaves the row null and throws.
            try
            {
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    // Reset for each ExcitationData node, so a row never carries values over from
                    // the previous entry.
                    ExcitationTableData tableData = null;
                    foreach (XmlElement xmlElement in xmlNode.ChildNodes)
                    {
                        if (xmlElement.Name == "Frequency")
                            tableData = new ExcitationTableData() { Frequency = GeneralComms.Services.GetDoubleNumber(xmlElement.InnerText, "Frequency", true) };
                        else if (xmlElement.Name == "Amplitude")
                            tableData.Amplitude = GeneralComms.Services.GetIntNumber(xmlElement.InnerText, "Excitation amplitude", true, false);
                        // This is a separate if rather than part of the chain above, but it tests
                        // a different name, so at most one branch runs per element.
                        if (xmlElement.Name == "SettingTime")
                        {
                            tableData.SettingTime = GeneralComms.Services.GetIntNumber(xmlElement.InnerText, "Setting time", true, false);
                            excitationTable.Add(tableData);
                        }
                    }
                }
            }
            catch
            {
            }
            // Rows are returned in file order.
            return excitationTable;
        }
        /// <summary>
        /// Reads the four protection limits from the first Protections node. Absent elements keep
        /// their defaults from the new ProtectionsData, and text that does not parse sets that
        /// limit to 0.
        /// </summary>
        private static ProtectionsData ReadProtections(XmlNodeList xmlNodeList)
        {
            ProtectionsData protections = new ProtectionsData();
            if (xmlNodeList.Count == 0)
                return protections;
            // Only the first matching node is read; any further Protections sections are ignored.
            foreach (XmlNode xmlNode in xmlNodeList[0].ChildNodes)
            {
                if (xmlNode.Name == "MinimalOutputAmplitude")
                {
                    double d;
                    double.TryParse(xmlNode.InnerText, out d);
                    protections.MinimalOutputAmplitude = d;
                }
                else if (xmlNode.Name == "MaximalOutputAmplitude")
                {
                    double d;
                    double.TryParse(xmlNode.InnerText, out d);
                    protections.MaximalOutputAmplitude = d;
                }
                else if (xmlNode.Name == "MaximalPositionError")
                {
                    double d;
                    double.TryParse(xmlNode.InnerText, out d);
                    protections.MaximalPositionError = d;
                }
                else if (xmlNode.Name == "MaximalVelocityError")
                {
                    double d;
                    double.TryParse(xmlNode.InnerText, out d);
                    protections.MaximalVelocityError = d;
                }
            }
            return protections;
        }
        /// <summary>
        /// Reads the automation settings from the first AutomationData node by matching each
        /// child's name. Unknown names are ignored and missing ones keep the AutomationData
        /// defaults. A value that does not parse becomes false for flags and 0 for numbers.
        /// </summary>
        private static AutomationData ReadAutomation(XmlNodeList xmlNodeList)
        {
            AutomationData automation = new AutomationData();
            if (xmlNodeList.Count == 0)
                return automation;
            foreach (XmlNode xmlNode in xmlNodeList[0].ChildNodes)
            {
                if (xmlNode.Name == "AutomaticExcitationAmplitudeByResultsQuality")
                {
                    bool b;
                    // bool.TryParse accepts "True" or "False" in any letter case, so hand-edited
                    // values such as "true" are read too.
                    bool.TryParse(xmlNode.InnerText, out b);
                    automation.AutomaticExcitationAmplitudeByResultsQuality = b;
                }
                else if (xmlNode.Name == "NoiseQualityUpperThreshold")
                {
                    double d;
                    double.TryParse(xmlNode.InnerText, out d);
                    automation.NoiseQualityUpperThreshold = d;
                }
                else if (xmlNode.Name == "HarmonicQualityUpperThreshold")
                {
                    double d;
                    double.TryParse(xmlNode.InnerText, out d);
                    automation.HarmonicQualityUpperThreshold = d;
                }
                else if (xmlNode.Name == "AmplitudeAdditionInEachTrial")
                {
                    double d;
                    double.TryParse(xmlNode.InnerText, out d);
                    automation.AmplitudeAdditionInEachTrial = d;
                }
                else if (xmlNode.Name == "NumberOfAdditionalTrials")
                {
                    // The trial count is parsed as an integer, so a value such as "2.5" fails and
                    // becomes 0.
                    int i;
                    int.TryParse(xmlNode.InnerText, out i);
                    automation.NumberOfAdditionalTrials = i;
                }
                else if (xmlNode.Name == "IsRecordTheLastResultEvenIfItsStillBad")
                {
                    bool b;
                    bool.TryParse(xmlNode.InnerText, out b);
                    automation.IsRecordTheLastResultEvenIfItsStillBad = b;
                }
                else if (xmlNode.Name == "IsStopIdentificationAndAlarmAboutFailure")
                {
                    bool b;
                    bool.TryParse(xmlNode.InnerText, out b);
                    automation.IsStopIdentificationAndAlarmAboutFailure = b;
                }
                else if (xmlNode.Name == "AutomaticExcitationAmplitude")
                {
                    bool b;
                    bool.TryParse(xmlNode.InnerText, out b);
                    automation.AutomaticExcitationAmplitude = b;
                }
                else if (xmlNode.Name == "LowFrequency")
                {
                    double d;
                    double.TryParse(xmlNode.InnerText, out d);
                    automation.LowFrequency = d;
                }
                else if (xmlNode.Name == "LowRequiredOutputAmplitude")
                {
                    double d;
                    double.TryParse(xmlNode.InnerText, out d);
                    automation.LowRequiredOutputAmplitude = d;
                }
                else if (xmlNode.Name == "HighFrequency")
                {
                    double d;
                    double.TryParse(xmlNode.InnerText, out d);
                    automation.HighFrequency = d;
                }
                else if (xmlNode.Name == "HighRequiredOutputAmplitude")
                {
                    double d;
                    double.TryParse(xmlNode.InnerText, out d);
                    automation.HighRequiredOutputAmplitude = d;
                }
                else if (xmlNode.Name == "MaximalAllowedAmplitudeChange")
                {
                    double d;
                    double.TryParse(xmlNode.InnerText, out d);
                    automation.MaximalAllowedAmplitudeChange = d;
                }
                else if (xmlNode.Name == "AutomaticFrequencyGrid")
                {
                    bool b;
                    bool.TryParse(xmlNode.InnerText, out b);
                    automation.AutomaticFrequencyGrid = b;
                }
                else if (xmlNode.Name == "AdditionalCycle")
                {
                    int i;
                    int.TryParse(xmlNode.InnerText, out i);
                    automation.AdditionalCycle = i;
                }
                else if (xmlNode.Name == "MaximalGainChange")
                {
                    double d;
                    double.TryParse(xmlNode.InnerText, out d);
                    automation.MaximalGainChange = d;
                }
                else if (xmlNode.Name == "MaximalPhaseChange")
                {
                    double d;
                    double.TryParse(xmlNode.InnerText, out d);
                    automation.MaximalPhaseChange = d;
                }
            }
            return automation;
        }
        /// <summary>
        /// Reads the general setup from the first GeneralSetup node. Every field is parsed as an
        /// int, so a decimal value in the file fails and stores 0. Absent elements keep the
        /// GeneralSetupData defaults.
        /// </summary>
        private static GeneralSetupData ReadGeneralSetup(XmlNodeList xmlNodeList)
        {
            GeneralSetupData generalSetup = new GeneralSetupData();
            if (xmlNodeList.Count == 0)
                return generalSetup;
            foreach (XmlNode xmlNode in xmlNodeList[0].ChildNodes)
            {
                if (xmlNode.Name == "BiasToAddToExcitation")
                {
                    int i;
                    int.TryParse(xmlNode.InnerText, out i);
                    generalSetup.BiasToAddToExcitation = i;
                }
                else if (xmlNode.Name == "NumberOfPeriodsToAnalyze")
                {
                    int i;
                    int.TryParse(xmlNode.InnerText, out i);
                    generalSetup.NumberOfPeriodsToAnalyze = i;
                }
                else if (xmlNode.Name == "NumberOfPoitsPerPeriod")
                {
                    // This tag name must match the one WriteGeneralSetup uses exactly, or the
                    // value will not round-trip.
                    int i;
                    int.TryParse(xmlNode.InnerText, out i);
                    generalSetup.NumberOfPoitsPerPeriod = i;
                }
                else if (xmlNode.Name == "EstimationType")
                {
                    int i;
                    int.TryParse(xmlNode.InnerText, out i);
                    generalSetup.EstimationType = i;
                }
                else if (xmlNode.Name == "OpenLoopExtractingType")
                {
                    int i;
                    int.TryParse(xmlNode.InnerText, out i);
                    generalSetup.OpenLoopExtractingType = i;
                }
                else if (xmlNode.Name == "MaximalExcitationAmplitude")
                {
                    int i;
                    int.TryParse(xmlNode.InnerText, out i);
                    generalSetup.MaximalExcitationAmplitude = i;
                }
                else if (xmlNode.Name == "MinimalExcitationAmplitude")
                {
                    int i;
                    int.TryParse(xmlNode.InnerText, out i);
                    generalSetup.MinimalExcitationAmplitude = i;
                }
            }
            return generalSetup;
        }
        /// <summary>
        /// When the QuickData section is absent, MaxExcitValPercent is set to -1 and the other
        /// fields keep their defaults. A file that has QuickData but no MaxExcitValPercent element
        /// leaves that field at its default instead.
        /// </summary>
        private static QuickIdentData ReadBasicData(XmlNodeList xmlNodeList)
        {
            QuickIdentData basicData = new QuickIdentData();
            if (xmlNodeList.Count == 0)
            {
                basicData.MaxExcitValPercent = -1;
                return basicData;
            }
            foreach (XmlNode xmlNode in xmlNodeList[0].ChildNodes)
            {
                switch (xmlNode.Name)
                {
                    case "MaxExcitValPercent":
                        // fff, declared here, is in scope for the whole switch block, so the later
                        // cases reuse it. A value that fails to parse stores 0.
                        double.TryParse(xmlNode.InnerText, out double fff);
                        basicData.MaxExcitValPercent = fff;
                        break;

                    case "InitExcitValPercent":
                        double.TryParse(xmlNode.InnerText, out fff);
                        basicData.InitExcitValPercent = fff;
                        break;

                    case "StartFreq":
                        double.TryParse(xmlNode.InnerText, out fff);
                        basicData.StartFreq = fff;
                        break;

                    case "EndFreq":
                        double.TryParse(xmlNode.InnerText, out fff);
                        basicData.EndFreq = fff;
                        break;

                    case "MaxOutputAmp":
                        // MaxOutputAmp is the only integer here, so a decimal such as "1.5" fails
                        // to parse and stores 0.
                        int.TryParse(xmlNode.InnerText, out int tmp);
                        basicData.MaxOutputAmp = tmp;
                        break;
                }
            }
            return basicData;
        }
        /// <summary>
        /// Updates the passed model in place. Without a TransferFuncModel section, only the index
        /// is reset to 0 and the axis is left as it was.
        /// </summary>
        private static void ReadTFuncModel(XmlNodeList xmlNodeList, TransferFuncModel tFuncModel)
        {
            if (xmlNodeList.Count == 0)
            {
                tFuncModel.TransferFuncIdx = 0;
                return;
            }

            // Enumerating the node walks its child nodes, the same as iterating ChildNodes in the
            // other readers.
            foreach (XmlNode node in xmlNodeList[0])
            {
                switch (node.Name)
                {
                    case "TransferFuncIdx":
                        int.TryParse(node.InnerText, out int num);
                        tFuncModel.TransferFuncIdx = num;
                        break;

                    case "TransferFuncAxis":
                        // Empty text maps to null. WriteTFuncModel writes a null axis as an
                        // element with no text, so a null axis reads back as null.
                        tFuncModel.TransferFuncAxis = string.IsNullOrEmpty(node.InnerText) ? null : node.InnerText;
                        break;
                }
            }
        }

        /// <summary>
        /// Writes one excitation table row as an ExcitationData element at section-child depth,
        /// with Frequency, Amplitude and SettingTime children one tab deeper, in the order
        /// ReadExcitationTable needs. Numbers use the invariant culture, so a decimal frequency is
        /// written with a point whatever the machine's regional settings.
        /// </summary>
        private static void ExcitationTableData(XmlTextWriter textWriter, ExcitationTableData excitationTableData)
        {
            textWriter.WriteWhitespace("\r\n\t\t");
            textWriter.WriteStartElement("ExcitationData");
            textWriter.WriteWhitespace("\r\n\t\t\t");
            textWriter.WriteStartElement("Frequency");
            textWriter.WriteString(excitationTableData.Frequency.ToString(System.Globalization.CultureInfo.InvariantCulture));
            textWriter.WriteEndElement();
            textWriter.WriteWhitespace("\r\n\t\t\t");
            textWriter.WriteStartElement("Amplitude");
            textWriter.WriteString(excitationTableData.Amplitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
            textWriter.WriteEndElement();
            textWriter.WriteWhitespace("\r\n\t\t\t");
            textWriter.WriteStartElement("SettingTime");
            textWriter.WriteString(excitationTableData.SettingTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
            textWriter.WriteEndElement();
            textWriter.WriteWhitespace("\r\n\t\t");
            textWriter.WriteEndElement();
        }
        /// <summary>
        /// A null list writes no ExcitationTable element at all, while an empty list writes an
        /// empty one. Either way the file holds no ExcitationData rows.
        /// </summary>
        private static void WriteExcitationTableDataList(XmlTextWriter textWriter, List<ExcitationTableData> excitationTableDataList)
        {
            if (excitationTableDataList == null)
                return;
            textWriter.WriteWhitespace("\r\n\t");
            textWriter.WriteStartElement("ExcitationTable");
            foreach (ExcitationTableData tableData in excitationTableDataList)
                ExcitationTableData(textWriter, tableData);
            textWriter.WriteWhitespace("\r\n\t");
            textWriter.WriteEndElement();
        }
        /// <summary>
        /// Writes the four protection limits with the invariant culture, under the same tag names
        /// ReadProtections matches.
        /// </summary>
        private static void WriteProtections(XmlTextWriter textWriter, ProtectionsData protectionsData)
        {
            textWriter.WriteWhitespace("\r\n\t");
            textWriter.WriteStartElement("Protections");
            WriteElement(textWriter, "MinimalOutputAmplitude", protectionsData.MinimalOutputAmplitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "MaximalOutputAmplitude", protectionsData.MaximalOutputAmplitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "MaximalPositionError", protectionsData.MaximalPositionError.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "MaximalVelocityError", protectionsData.MaximalVelocityError.ToString(System.Globalization.CultureInfo.InvariantCulture));
            textWriter.WriteWhitespace("\r\n\t");
            textWriter.WriteEndElement();
        }
        /// <summary>
        /// Flags and the two counts are written with plain ToString, and doubles with the invariant
        /// culture. Every tag here must match a case in ReadAutomation, or the value is dropped on
        /// load.
        /// </summary>
        private static void WriteAutomation(XmlTextWriter textWriter, AutomationData automationData)
        {
            textWriter.WriteWhitespace("\r\n\t");
            textWriter.WriteStartElement("AutomationData");
            WriteElement(textWriter, "AutomaticExcitationAmplitudeByResultsQuality", automationData.AutomaticExcitationAmplitudeByResultsQuality.ToString());
            WriteElement(textWriter, "NoiseQualityUpperThreshold", automationData.NoiseQualityUpperThreshold.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "HarmonicQualityUpperThreshold", automationData.HarmonicQualityUpperThreshold.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "AmplitudeAdditionInEachTrial", automationData.AmplitudeAdditionInEachTrial.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "NumberOfAdditionalTrials", automationData.NumberOfAdditionalTrials.ToString());
            WriteElement(textWriter, "IsRecordTheLastResultEvenIfItsStillBad", automationData.IsRecordTheLastResultEvenIfItsStillBad.ToString());
            WriteElement(textWriter, "IsStopIdentificationAndAlarmAboutFailure", automationData.IsStopIdentificationAndAlarmAboutFailure.ToString());
            WriteElement(textWriter, "AutomaticExcitationAmplitude", automationData.AutomaticExcitationAmplitude.ToString());
            WriteElement(textWriter, "LowFrequency", automationData.LowFrequency.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "LowRequiredOutputAmplitude", automationData.LowRequiredOutputAmplitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "HighFrequency", automationData.HighFrequency.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "HighRequiredOutputAmplitude", automationData.HighRequiredOutputAmplitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "MaximalAllowedAmplitudeChange", automationData.MaximalAllowedAmplitudeChange.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "AutomaticFrequencyGrid", automationData.AutomaticFrequencyGrid.ToString());
            WriteElement(textWriter, "AdditionalCycle", automationData.AdditionalCycle.ToString());
            WriteElement(textWriter, "MaximalGainChange", automationData.MaximalGainChange.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "MaximalPhaseChange", automationData.MaximalPhaseChange.ToString(System.Globalization.CultureInfo.InvariantCulture));
            textWriter.WriteWhitespace("\r\n\t");
            textWriter.WriteEndElement();
        }
        /// <summary>
        /// A null section is skipped, and ReadGeneralSetup then returns a default GeneralSetupData.
        /// All values are written with plain ToString, matching the int parsing on read.
        /// </summary>
        private static void WriteGeneralSetup(XmlTextWriter textWriter, GeneralSetupData general)
        {
            if (general == null)
                return;
            textWriter.WriteWhitespace("\r\n\t");
            textWriter.WriteStartElement("GeneralSetup");
            WriteElement(textWriter, "BiasToAddToExcitation", general.BiasToAddToExcitation.ToString());
            WriteElement(textWriter, "NumberOfPeriodsToAnalyze", general.NumberOfPeriodsToAnalyze.ToString());
            WriteElement(textWriter, "NumberOfPoitsPerPeriod", general.NumberOfPoitsPerPeriod.ToString());
            WriteElement(textWriter, "EstimationType", general.EstimationType.ToString());
            WriteElement(textWriter, "OpenLoopExtractingType", general.OpenLoopExtractingType.ToString());
            WriteElement(textWriter, "MaximalExcitationAmplitude", general.MaximalExcitationAmplitude.ToString());
            WriteElement(textWriter, "MinimalExcitationAmplitude", general.MinimalExcitationAmplitude.ToString());
            textWriter.WriteWhitespace("\r\n\t");
            textWriter.WriteEndElement();
        }
        /// <summary>
        /// A null section is skipped, which on reading sets MaxExcitValPercent to -1.
        /// </summary>
        private static void WriteQuickData(XmlTextWriter textWriter, QuickIdentData quick)
        {
            if (quick == null)
                return;
            textWriter.WriteWhitespace("\r\n\t");
            textWriter.WriteStartElement("QuickData");
            WriteElement(textWriter, "MaxExcitValPercent", quick.MaxExcitValPercent.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "InitExcitValPercent", quick.InitExcitValPercent.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "StartFreq", quick.StartFreq.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "EndFreq", quick.EndFreq.ToString(System.Globalization.CultureInfo.InvariantCulture));
            WriteElement(textWriter, "MaxOutputAmp", quick.MaxOutputAmp.ToString());
            textWriter.WriteWhitespace("\r\n\t");
            textWriter.WriteEndElement();
        }
        /// <summary>
        /// A null model writes nothing, and Read then resets only TransferFuncIdx to 0.
        /// </summary>
        private static void WriteTFuncModel(XmlTextWriter textWriter, TransferFuncModel tFuncModel)
        {
            if (tFuncModel == null)
                return;
            textWriter.WriteWhitespace("\r\n\t");
            textWriter.WriteStartElement("TransferFuncModel");
            WriteElement(textWriter, "TransferFuncIdx", tFuncModel.TransferFuncIdx.ToString());
            WriteElement(textWriter, "TransferFuncAxis", tFuncModel.TransferFuncAxis);
            textWriter.WriteWhitespace("\r\n\t");
            textWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes one leaf element on its own line, indented two tabs as a child of a section
        /// element. The value is written as text, so characters such as &lt; or &amp; are escaped.
        /// </summary>
        private static void WriteElement(XmlTextWriter textWriter, string name, string value)
        {
            textWriter.WriteWhitespace("\r\n\t\t");
            textWriter.WriteStartElement(name);
            textWriter.WriteString(value);
            textWriter.WriteEndElement();
        }
    }
}
