/*
 * Builds a parameter from a saved XML element. BlockType is set first so the Value setter can
 * resolve the format; a BlockType child in the XML then replaces it.
 */
using System.Xml;
using MindFusion.Diagramming.Wpf;
using QualaTix;

namespace DrawControl.BlocksLibrary
{
    public partial class ParamData
    {
        /// <summary>
        /// This C'tor is called from ParamsDataContainer when loading a block's parameters from Xml
        /// </summary>
        public ParamData(XmlElement xmlElement, string blockType)
        {
            this.BlockType = blockType;
            LoadFromXml(xmlElement);
        }
    }
}
