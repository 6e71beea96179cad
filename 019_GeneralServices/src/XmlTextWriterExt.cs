/*
 * XML writer for the program's data and setup files: the constructor opens the file and its root
 * element, sections and value nodes are indented by the tab count the caller gives, and
 * EndDocument closes the root and the file. The static readers turn a node list back into
 * name-keyed dictionaries.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace GeneralServices
{
    public class XmlTextWriterExt : XmlTextWriter
    {
        /// <summary>
        /// A null encoding writes UTF-8 without a byte order mark.
        /// </summary>
        public XmlTextWriterExt(string fileName, string rootName, Encoding encoding = null) : base(fileName, encoding)
        {
            WriteStartDocument();
            WriteWhitespace("\n");
            WriteStartElement(rootName);
        }

        public void StartSection(string name, int tabs = 1)
        {
            WriteWhitespace("\n" + new string('\t', tabs));
            WriteStartElement(name);
        }

        public void EndSection(int tabs = 1)
        {
            WriteWhitespace("\n" + new string('\t', tabs));
            WriteEndElement();
        }

        /// <summary>
        /// isCData keeps free text such as notes exactly as typed.
        /// </summary>
        public void WriteNode(string name, string value, int tabs = 1, bool isCData = false)
        {
            WriteWhitespace("\n" + new string('\t', tabs));
            WriteStartElement(name);
            if (isCData)
                WriteCData(value ?? "");
            else
                WriteString(value ?? "");
            WriteEndElement();
        }

        public void EndDocument()
        {
            WriteWhitespace("\n");
            WriteEndElement();
            WriteEndDocument();
            Close();
        }

        /// <summary>
        /// Element children only; a repeated name keeps its last value.
        /// </summary>
        public static Dictionary<string, string> GetAllNamesToInnerTextDict(XmlNodeList nodes)
        {
            var dict = new Dictionary<string, string>();
            foreach (XmlNode node in nodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                    dict[node.Name] = node.InnerText;
            }
            return dict;
        }

        public static Dictionary<string, XmlNode> GetAllNamesToXmlNode(XmlNodeList nodes)
        {
            var dict = new Dictionary<string, XmlNode>();
            foreach (XmlNode node in nodes)
            {
                if (node.NodeType == XmlNodeType.Element)
                    dict[node.Name] = node;
            }
            return dict;
        }
    }
}
