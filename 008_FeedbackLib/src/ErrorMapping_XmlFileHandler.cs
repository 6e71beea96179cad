/*
 * Saves and restores an error-mapping setup as XML under an ErrorMapping root. The root holds the
 * mapping type, the start index, one Encoder_N element per encoder, the flat map text and the
 * easy-filling settings. Reading pushes values straight into the given controls and encoder
 * objects and returns the map text for the caller to apply. Encoder and easy-filling elements are
 * written and read by their own classes.
 */
using SyvaZo.Services;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml;

namespace FeedbackLib
{
    public static class ErrorMapping_XmlFileHandler
    {
        /// <summary>
        /// The whitespace calls only lay the file out with line breaks and tabs. Elements are
        /// written in a fixed order, and encoders are numbered from 1.
        /// </summary>
        public static void SaveToFile(string filePath, string startIndexInMapTable, string mappingType, List<ErrorMapping_EncoderData> encodersData, string mapTableStr, ErrorMapping_EasyTableFilling easyTableFilling)
        {
            using XmlTextWriter xmlWriter = new XmlTextWriter(filePath, null);

            xmlWriter.WriteStartDocument();
            xmlWriter.WriteWhitespace("\r\n");
            xmlWriter.WriteStartElement("ErrorMapping");
            xmlWriter.WriteWhitespace("\r\n\t");

            xmlWriter.WriteStartElement("MappingType");
            xmlWriter.WriteString(mappingType);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteWhitespace("\r\n\t");

            xmlWriter.WriteStartElement("StartIndexInMapTable");
            xmlWriter.WriteString(startIndexInMapTable);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteWhitespace("\r\n\t");

            for (int i = 0; i < encodersData.Count; i++)
            {
                xmlWriter.WriteStartElement($"Encoder_{i + 1}");
                encodersData[i].WriteEncoderData(xmlWriter);
                xmlWriter.WriteWhitespace("\r\n\t");
                xmlWriter.WriteEndElement();
                xmlWriter.WriteWhitespace("\r\n\t");
            }

            xmlWriter.WriteStartElement("MapTable");
            xmlWriter.WriteString(mapTableStr);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteWhitespace("\r\n\t");

            xmlWriter.WriteStartElement("EasyTableFilling");
            easyTableFilling.WriteEasyFillingData(xmlWriter);
            xmlWriter.WriteWhitespace("\r\n\t");
            xmlWriter.WriteEndElement();
            xmlWriter.WriteWhitespace("\r\n\t");

            xmlWriter.WriteEndElement();
            xmlWriter.WriteWhitespace("\r\n");
            xmlWriter.WriteEndDocument();
            xmlWriter.Close();
        }
        /// <summary>
        /// A file that cannot be opened, or one without an ErrorMapping element, returns an empty
        /// string and changes nothing. Children are matched by name in any order; unknown names are
        /// ignored, and missing ones leave their targets as they were. encodersData must hold an
        /// entry for each Encoder_N present, up to three.
        /// </summary>
        public static string ReadFromFile(string filePath, List<ErrorMapping_EncoderData> encodersData, ComboBox mappingType, ErrorMapping_EasyTableFilling easyTableFilling, SmartIntTextBox startIndexInMapTable)
        {
            string mapTable = "";
            XmlHandler XmlFile;
            try
            {
                XmlFile = new XmlHandler(filePath);
            }
            catch (Exception)
            {
                return mapTable;
            }

            XmlNodeList nodeList = XmlFile.GetXmlNodeByName("ErrorMapping");
            if (nodeList.Count == 0) return mapTable;

            foreach (XmlNode node in nodeList[0].ChildNodes)
                if (node.Name == "MappingType")
                    SetComboIndexByText(node.InnerText, mappingType);
                else if (node.Name == "StartIndexInMapTable")
                {
                    // Text that doesn't parse sets the start index to 0.
                    int.TryParse(node.InnerText, out int parsedValue);
                    startIndexInMapTable.Value = parsedValue;
                }
                else if (node.Name == "Encoder_1")
                    encodersData[0].ReadEncoderData(node);
                else if (node.Name == "Encoder_2")
                    encodersData[1].ReadEncoderData(node);
                else if (node.Name == "Encoder_3")
                    encodersData[2].ReadEncoderData(node);
                else if (node.Name == "MapTable")
                    mapTable = node.InnerText;
                else if (node.Name == "EasyTableFilling")
                    easyTableFilling.ReadEasyFillingData(node);

            return mapTable;
        }
        /// <summary>
        /// Selects the first enabled item whose text equals the given text; items that aren't
        /// ComboBoxItem are skipped. With no match, the user is told the mapping is unsupported and
        /// the first item is selected.
        /// </summary>
        public static void SetComboIndexByText(string text, ComboBox combo)
        {
            for (int i = 0; i < combo.Items.Count; i++)
            {
                ComboBoxItem item = combo.Items[i] as ComboBoxItem;
                if (item != null && (string)item.Content == text && item.IsEnabled)
                {
                    combo.SelectedIndex = i;
                    return;
                }
            }
            ModalDialogHandler.Instance.Show(ErrorMapping_Table.ToolNameL, "Specified error mapping is not supported for connected controller");
            combo.SelectedIndex = 0;
        }
    }
}
