/*
 * Saves and loads an error-mapping setup as XML: the mapping type, the start index, one section
 * per encoder and the map table as CSV text. SaveToFile writes these under an ErrorMapping root.
 * ReadFromFile reads them back into the encoders and the start-index and mapping-type controls,
 * and returns the table text. SetComboIndexByText selects the mapping type by its displayed text.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using SyvaZo.Services;
using GeneralServices;
using QualaTix;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;

namespace FeedbackLib.ErrorMapping
{
    public static class XmlFileHandler
    {
        public static void SaveToFile(string filePath, string startIndex, string mappingType, List<Encoder> encoders, string mapTableCSV)
        {
            var xml = new XmlTextWriterExt(filePath, "ErrorMapping");
            xml.WriteNode("MappingType", mappingType);
            xml.WriteNode("StartIndexInMapTable", startIndex);
            for (var i = 0; i < encoders.Count; i++)
            {
                // Sections are numbered from 1, matching the Encoder_1 to Encoder_3 names that
                // ReadFromFile looks up.
                xml.StartSection($"Encoder_{i + 1}");
                encoders[i].WriteEncoderData(xml);
                xml.EndSection();
            }
            xml.WriteNode("MapTable", mapTableCSV);
            xml.EndDocument();
        }

        public static string ReadFromFile(string filePath, List<Encoder> encoders, ComboBox mapTypeCbox, SmartIntTextBox startIndex)
        {
            var xmlHandler = new XmlHandler(filePath);
            var mainNodes = xmlHandler.GetXmlNodeByName("ErrorMapping");
            if (mainNodes.Count == 0) { throw new System.Exception("The loaded file is empty"); }
            var names = XmlTextWriterExt.GetAllNamesToXmlNode(mainNodes[0].ChildNodes);
            startIndex.Value = int.Parse(names["StartIndexInMapTable"].InnerText);
            // Exactly three sections are read, so encoders must hold at least three entries, and
            // any further saved sections are ignored.
            encoders[0].ReadEncoderData(names["Encoder_1"]);
            encoders[1].ReadEncoderData(names["Encoder_2"]);
            encoders[2].ReadEncoderData(names["Encoder_3"]);
            var mapTable = names["MapTable"].InnerText;
            SetComboIndexByText(mapTypeCbox, names["MappingType"].InnerText);
            // This check runs after the start index, the encoders and the combo box have been
            // updated, so those keep the loaded values even when the exception is thrown.
            if (string.IsNullOrEmpty(mapTable)) { throw new System.Exception("The loaded file contains no table data"); }
            return mapTable;
        }

        public static void SetComboIndexByText(ComboBox combo, string text)
        {
            for (var i = 0; i < combo.Items.Count; i++)
            {
                //// Compare the presented text to the text that the ComboBox item contains
                if ((combo.Items[i] as ComboBoxItem)?.Content as string == text)
                {
                    //// Select the ComboBox to the found text that it contains:
                    combo.SelectedIndex = i;
                    return;
                }
            }
            //// In case the text wasn't found in the ComboBox list, set it to default one
            ModalDialogHandler.Instance.Show(MenuIcons.S_FdbkError, $"'{text}' error mapping is not supported by connected controller");
            // Without a match the user is told, and the first item is selected as a fallback.
            combo.SelectedIndex = 0;
        }
    }
}
