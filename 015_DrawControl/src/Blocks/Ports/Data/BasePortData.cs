/*
 * Holds one port's name and position index, and writes or reads them as a PortData XML element
 * with Name and RealPortIndex children. BasePortsData keeps lists of these objects and sets
 * PortIndex. The XML constructor reads the same PortData element that SaveToXml writes. Concrete
 * subclasses supply Clone so that a copy keeps its runtime type.
 */
using MindFusion.Diagramming.Wpf;
using QualaTix;
using System;
using System.Xml;

namespace DrawControl.Blocks.Ports.Data
{
    /// <summary>
    /// class to manager the port setting (name, index)
    /// </summary>
    public abstract class BasePortData
    {
        public const string XmlPortDataTag = "PortData";
        public const string XmlNameTag = "Name";
        public const string XmlRealPortIndexTag = "RealPortIndex";

        public string Name { get; set; }
        /// <summary>
        /// Position across all of a block's ports: inputs come first, then outputs, as set by
        /// BasePortsData.RefreshPortsIndex.
        /// </summary>
        public int PortIndex { get; set; }

        public abstract BasePortData Clone();

        public BasePortData(string name, int portIndex)
        {
            this.Name = name;
            this.PortIndex = portIndex;
        }

        /// <summary>
        /// PortIndex stays 0 until an owning BasePortsData renumbers the port.
        /// </summary>
        public BasePortData(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Copies both fields; Clone in each subclass uses this constructor.
        /// </summary>
        public BasePortData(BasePortData other)
        {
            this.Name = other.Name;
            this.PortIndex = other.PortIndex;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Expects the PortData element itself, whose children are Name and RealPortIndex. The
        /// loader is private, so subclass loaders run afterwards in their own constructors.
        /// </summary>
        public BasePortData(XmlElement xmlElement)
        {
            LoadFromXml(xmlElement);
        }

        public virtual void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            XmlElement portDataNode = xmlElement.OwnerDocument.CreateElement(XmlPortDataTag);

            context.WriteString(Name, XmlNameTag, portDataNode);
            context.WriteInt(PortIndex, XmlRealPortIndexTag, portDataNode);

            xmlElement.AppendChild(portDataNode);
        }

        /// <summary>
        /// Child tags that are not recognised are ignored, and a missing tag leaves its field at
        /// the default (null name, index 0).
        /// </summary>
        private void LoadFromXml(XmlElement xmlElement)
        {
            // no need to read the version tag

            foreach (var childNode in xmlElement.ChildNodes)
            {
                XmlElement childElement = childNode as XmlElement;
                if (childElement != null)
                {
                    switch (childElement.Name)
                    {
                        case XmlNameTag:
                            Name = childElement.InnerText;
                            break;

                        case XmlRealPortIndexTag:
                            {
                                int tmpPortIndex;
                                // Text that is not an integer stops the whole load with a
                                // localized exception rather than leaving a default index.
                                if (int.TryParse(childElement.InnerText, out tmpPortIndex))
                                {
                                    PortIndex = tmpPortIndex;
                                }
                                else
                                {
                                    throw new Exception(Local.DesignMain_ErrorReadingRealPortIndex);
                                }

                                break;
                            }
                    }
                }
            }
        }
    }
}
