/*
 * Maps keyword mnemonics to short descriptions, read once from an XML file the first time Instance
 * is read. Each Entry element gives its first child's text as the mnemonic and its second child's
 * text as the description. If the file is missing or fails to load, the map stays empty and every
 * lookup yields an empty string.
 */
using SyvaZo.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace TerminalControls
{
    internal class BriefDescriptionHandler
    {
        private static BriefDescriptionHandler _Instance;

        public static BriefDescriptionHandler Instance => _Instance ?? (_Instance = new BriefDescriptionHandler());

        public string GetDescription(string mnemonic)
        {
            try
            {
                // A mnemonic missing from the map throws KeyNotFoundException, which is caught
                // below so the caller gets an empty string instead.
                return _MnemonicToDescription[mnemonic];
            }
            catch (Exception)
            {
                return "";
            }
        }

        private readonly Dictionary<string, string> _MnemonicToDescription = new Dictionary<string, string>();

        private BriefDescriptionHandler()
        {
            var xmlFilePath = "PCSuiteData\\BriefKeywordsDescriptions.xml";
            if (!File.Exists(xmlFilePath))
                return;
            XmlHandler xml;
            try
            {
                xml = new XmlHandler(xmlFilePath);
            }
            catch (Exception)
            {
                return;
            }
            foreach (XmlElement element in xml.GetXmlNodeByName("BriefDescriptions/Entry"))
            {
                var mnemonic = element.ChildNodes[0].InnerText;
                var desc = element.ChildNodes[1].InnerText;

                _MnemonicToDescription.Add(mnemonic, desc);
            }
        }
    }
}
