/*
 * Reads an XML file (or node) by XPath: node lists, the inner text of one node, and the text
 * children of repeated nodes.
 */
using System.Collections.Generic;
using System.Xml;

namespace SyvaZo.Services
{
    public class XmlHandler
    {
        public class TextNodeData
        {
            public string NodeName { get; set; }
            public string NodeText { get; set; }
        }

        private readonly XmlNode _Root;

        public XmlHandler(string fileName)
        {
            var doc = new XmlDocument();
            doc.Load(fileName);
            _Root = doc;
        }

        public XmlHandler(XmlNode node)
        {
            _Root = node;
        }

        public XmlNodeList GetXmlNodeByName(string xPath) => _Root.SelectNodes(xPath);

        /// <summary>The inner text of the first node on the path; null when there is none.</summary>
        public string ReadTextNode(string xPath) => _Root.SelectSingleNode(xPath)?.InnerText;

        /// <summary>The document element (or the node's first child).</summary>
        public XmlNode GetFirstChild() => (_Root as XmlDocument)?.DocumentElement ?? _Root.FirstChild;

        /// <summary>
        /// For each node on the path, the names and texts of its element children.
        /// </summary>
        public List<List<TextNodeData>> ReadSubNodesTextNodes(string xPath)
        {
            var ret = new List<List<TextNodeData>>();
            foreach (XmlNode n in _Root.SelectNodes(xPath))
            {
                var list = new List<TextNodeData>();
                foreach (XmlNode c in n.ChildNodes)
                    if (c.NodeType == XmlNodeType.Element)
                        list.Add(new TextNodeData { NodeName = c.Name, NodeText = c.InnerText });
                ret.Add(list);
            }
            return ret;
        }
    }
}
