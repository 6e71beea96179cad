/*
 * Loads a motor database XML file into a list of ConfigMotorM entries and writes it back. Any
 * failure while reading marks the handler invalid instead of throwing. Save does nothing for an
 * invalid handler or one built from a label alone.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml;
using SyvaZo.Services;

namespace PCSuite.Wizards.Config
{
    [SuppressMessage("ReSharper", "LocalizableElement")]
    public class MotorDBFileHandler
    {
        /// <summary>
        /// Root element name, used both for reading and for writing.
        /// </summary>
        private const string MotorDBXmlNode = "MotorsDatabase";

        public string DBFilePath { get; private set; }
        public string DisplayName { get; private set; }
        public bool IsBuiltIn { get; private set; }
        public List<ConfigMotorM> Motors { get; private set; }
        public bool IsValid { get; private set; }

        /// <summary>
        /// Creates a non-file entry that has only a display name. IsValid is false, so Save returns
        /// at once and never reaches the null Motors list.
        /// </summary>
        public MotorDBFileHandler(string labelName)
        {
            DisplayName = labelName;
            IsValid = false;
            IsBuiltIn = true;
            Motors = null;
        }

        /// <summary>
        /// The display name is the file name without folder or extension, for example "MyMotors"
        /// for "C:\db\MyMotors.xml". Reading happens right away, inside the constructor.
        /// </summary>
        public MotorDBFileHandler(string fileName, bool isBuiltIn)
        {
            DBFilePath = fileName;
            DisplayName = Path.GetFileNameWithoutExtension(fileName);
            IsBuiltIn = isBuiltIn;
            ReadDbFile(fileName);
        }

        /// <summary>
        /// An invalid handler, or a file that cannot be opened for writing, makes Save return
        /// quietly without an error.
        /// </summary>
        public void Save()
        {
            if (!IsValid) return;
            XmlTextWriter writer;

            try
            {
                writer = new XmlTextWriter(DBFilePath, null);
            }
            catch (System.Exception)
            {
                return;
            }

            writer.WriteStartDocument();
            writer.WriteWhitespace("\r\n");
            writer.WriteStartElement(MotorDBXmlNode); // Start Wizard Element

            foreach (var motor in Motors)
                motor.WriteToXML(writer);

            writer.WriteWhitespace("\r\n");
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Close();
        }

        private void ReadDbFile(string dbFile)
        {
            try
            {
                Motors = new List<ConfigMotorM>();
                XmlHandler reader = new XmlHandler(dbFile);
                // Every "MotorData" element under "MotorsDatabase" becomes one motor, kept in file
                // order.
                XmlNodeList nodes = reader.GetXmlNodeByName(MotorDBXmlNode + "/MotorData");
                foreach (XmlNode node in nodes)
                {
                    ConfigMotorM motor = new ConfigMotorM();
                    motor.ReadFromXML(node);
                    Motors.Add(motor);
                }

                IsValid = true;
            }
            catch (System.Exception)
            {
                // On any exception the entry is labelled "Invalid DB file" and marked invalid.
                // Motors keeps any entries added before the failure.
                DisplayName = "Invalid DB file";
                IsValid = false;
            }
        }
    }
}
