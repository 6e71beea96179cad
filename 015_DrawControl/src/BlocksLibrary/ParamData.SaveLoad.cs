/*
 * Saves a parameter as three child elements and restores it from them.
 */
using MindFusion.Diagramming.Wpf;
using QualaTix;
using System.Xml;

namespace DrawControl.BlocksLibrary
{
    public partial class ParamData
    {
        #region Xml Serialization

        public virtual void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            // trivial, but custom item can save specialised stuff here
            context.WriteString(BlockType, XmlBlockType, xmlElement);
            context.WriteString(Name, XmlNameTag, xmlElement);
            context.WriteDouble(Value, XmlValueTag, xmlElement);
        }

        /// <summary>
        /// Children are handled in document order. Unknown tags are ignored, and a missing tag
        /// leaves its property as it was.
        /// </summary>
        public virtual void LoadFromXml(XmlElement xmlElement)
        {
            // the standard class members are easiest
            // to restore here
            foreach (object o in xmlElement.ChildNodes)
            {
                if (o is XmlElement child)
                {
                    switch (child.Name)
                    {
                        case XmlBlockType:
                            BlockType = child.InnerText;
                            break;
                        case XmlNameTag:
                            Name = child.InnerText;
                            break;
                        case XmlValueTag:
                            // The Value setter needs BlockType and Name to resolve the format.
                            // SaveToXml writes both before Value, so in saved XML they are already
                            // set here. A value that fails to parse throws XmlException.
                            if (double.TryParse(child.InnerText, out double value))
                            {
                                Value = value;
                            }
                            else
                            {
                                throw new XmlException(Local.ParamData_ErrorParsingXmlNodeValue);
                            }
                            break;
                    }
                }
            }
        }
    }

    #endregion
}
