/*
 * Represents one motor database: either a label-only placeholder or an XML file whose MotorData
 * entries are loaded into ConfigMotorM objects. The file constructor reads the file once and sets
 * IsValid. Save checks IsValid, then rewrites the same path with a MotorsDatabase root that holds
 * every motor in list order.
 */
using SyvaZo.Services;
using System;
using System.Collections.Generic;
using System.Xml;

namespace PCSuite.Wizards.Config
{
    public class MotorDBFileHandler
    {
        public string DBFilePath { get; private set; }

        public string DisplayName { get; private set; }

        public bool IsBuiltIn { get; private set; }

        public List<ConfigMotorM> Motors { get; private set; }

        public bool IsValid { get; private set; }

        private const string MotorDBXmlNode = "MotorsDatabase";

        /// <summary>
        /// Label-only entry with no path, no motors and IsValid false, so Save on it returns at
        /// once.
        /// </summary>
        public MotorDBFileHandler(string labelName)
        {
            DisplayName = labelName;
            IsValid = false;
            IsBuiltIn = true;
            Motors = null;
        }

        public MotorDBFileHandler(string fileName, bool isBuiltIn)
        {
            DBFilePath = fileName;
            DisplayName = System.IO.Path.GetFileNameWithoutExtension(fileName);
            IsBuiltIn = isBuiltIn;
            ReadDbFile(fileName);
        }

        public void Save()
        {
            // Guards both placeholder entries and files that failed to parse, so Motors is never
            // null in the loop below.
            if (!IsValid) return;
            XmlTextWriter theWriter;
            try
            {
                theWriter = new XmlTextWriter(DBFilePath, null);
            }
            catch (Exception)
            {
                // If the path cannot be opened for writing, nothing is written and the exception
                // is passed on to the caller.
                throw;
            }
            theWriter.WriteStartDocument();
            theWriter.WriteWhitespace("\r\n");
            theWriter.WriteStartElement(MotorDBXmlNode);
            foreach (ConfigMotorM theMotor in Motors)
            {
                theMotor.WriteToXML(theWriter);
            }
            theWriter.WriteWhitespace("\r\n");
            theWriter.WriteEndElement();
            theWriter.WriteEndDocument();
            theWriter.Close();
        }

        private void ReadDbFile(String dbFile)
        {
            try
            {
                Motors = new List<ConfigMotorM>();
                XmlHandler theReader = new XmlHandler(dbFile);
                foreach (XmlNode node in theReader.GetXmlNodeByName("MotorsDatabase/MotorData"))
                {
                    ConfigMotorM m = new ConfigMotorM();
                    m.ReadFromXML(node);
                    Motors.Add(m);
                }
                IsValid = true;
            }
            catch (Exception)
            {
                // Any read failure marks the entry invalid and renames it; motors added before the
                // failure stay in the list.
                DisplayName = "Invalid DB file";
                IsValid = false;
                return;
            }
        }
    }
}
