/*
 * Holds the ordered parameter list of one block. It fills the list from a library file, where the
 * count comes first and then one definition per 1-based index. It also saves the list to XML as
 * numbered elements and loads it back. Loading checks the saved count against the block's
 * definition in BlocksDB and builds the matching ParamData subclass for each element.
 */
using SyvaZo;
using SyvaZo.Services;
using DrawControl.Blocks;
using DrawControl.BlocksLibrary;
using MindFusion.Diagramming.Wpf;
using QualaTix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace DrawControl.BlocksLibrary
{
    public class ParamsDataContainer
    {
        #region Markers

        private const string BlockNumOfParamsTag   = "#NumOfParam:";

        #endregion

        #region Xml Tags
        public const string XmlParamsTag = "Parameters";
        #endregion
        public string BlockType { get; set; }

        /// <summary>
        /// Derived from the list, so it always matches Parameters.
        /// </summary>
        public int NumOfParams => Parameters.Count;

        public List<ParamData> Parameters { get; set; } = [];

        #region Item Creation
        public ParamsDataContainer()
        {
        }

        /// <summary>
        /// Deep copy: each parameter is cloned through its virtual Clone, so later edits to the
        /// copy leave the source untouched.
        /// </summary>
        public ParamsDataContainer(ParamsDataContainer other)
        {
            BlockType = other.BlockType;
            Parameters = [];
            foreach (ParamData paramData in other.Parameters)
            {
                this.Parameters.Add((ParamData)paramData.Clone());
            }
        }

        /// <summary>
        /// Maps each parameter name to a positional alias: the third parameter maps to "_" +
        /// ParamStr + "3". Duplicate names make Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, string> GetParamNamesToRealNames()
        {
            Dictionary<string, string> paramNamesDict = [];
            for (int t = 1; t <= this.Parameters.Count; t++)
            {
                paramNamesDict.Add(this.Parameters[t - 1].Name, string.Format("_{0}{1}", ExpressionAnalysisHelper.ParamStr, t));
            }
            return paramNamesDict;
        }

        public List<string> GetParametersNames()
        {
            return Parameters.Select(param => param.Name).ToList();
        }
        #endregion

        #region Blocks Library File Utilities
        public void ReadFromBlocksLibrary(StreamReader reader, BlockDataRO blockDataRO, ref int lineNum, string blockType)
        {
            BlockType = blockType;

            // The limit comes from the connected device only when it is connected, supports the
            // "DrawMode" message and reports the Draw product type; otherwise it is 50.
            int MaxNumOfBlockParams = (
                CommAPIWrapper.Instance.IsConnected
                && CommAPIWrapper.Instance.MessagesContainer.Contains("DrawMode")
                && CommAPIWrapper.IdentityContainer.ProductType == (byte)ProductType.Draw) ?
                CommAPIWrapper.IdentityContainer.DrawMaxBlocksPerScheme :
                50;

            int numOfParams = StructureAndActionData.ReadIntAttributeValue(reader, BlockNumOfParamsTag, ref lineNum);

            // For example, a block declaring 60 parameters under a limit of 50 throws. A count of
            // zero or less passes and leaves the list empty.
            if (numOfParams > MaxNumOfBlockParams)
            {
                throw new InvalidDataException(Local.Format(Local.ParamsDataContainer_ExceedsMaxParams, BlockType, numOfParams, MaxNumOfBlockParams));
            }

            // Read parameters
            Parameters.Clear();
            // The index is 1-based because the file's markers are, for example "#Par1Name:".
            for (int i = 1; i <= numOfParams; i++)
            {
                var param = new ParamData();
                param.BlockType = blockType;

                param.ReadFromBlocksLibrary(reader, blockDataRO, i, ref lineNum);
                Parameters.Add(param);
            }
        }
        #endregion

        #region Xml Serialization

        /// <summary>
        /// The parameters go under a new "Parameters" child of xmlElement, as Parameter1,
        /// Parameter2 and so on, in list order.
        /// </summary>
        public void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            // save the parameters into a new element
            XmlElement parameters = context.XmlDocument.CreateElement(XmlParamsTag);
            for (int i = 0; i < this.Parameters.Count; i++)
            {
                XmlElement paramValueXMLElement = context.XmlDocument.CreateElement(string.Format("Parameter{0}", i + 1));
                this.Parameters[i].SaveToXml(paramValueXMLElement, context);

                parameters.AppendChild(paramValueXMLElement);
            }

            xmlElement.AppendChild(parameters); // append our new element
        }

        /// <summary>
        /// The element passed must be the one holding the ParameterN children, that is the
        /// "Parameters" element SaveToXml creates, not its parent. Loaded parameters are appended
        /// to whatever the list already holds.
        /// </summary>
        public void LoadFromXml(XmlElement xmlElement, string blockType)
        {
            BlockType = blockType;
            //Validate if Parameters are legal for this BlockType
            int expectedNumOfParams = BlocksDB.Instance.Blocks[blockType].Params.Count;

            // Reading stops at the first missing number, so a gap ignores every later element, and
            // more elements than BlocksDB expects are all loaded.
            for (int i = 0; ; i++)
            {
                XmlNode paramValue = xmlElement.SelectSingleNode(string.Format("Parameter{0}", i + 1));
                if (paramValue == null)
                {
                    // For example, if BlocksDB expects 3 and only Parameter1 and Parameter2 exist,
                    // the loop stops at i = 2 and throws with 3 and 2. CFunctions and CExpression
                    // blocks may have fewer.
                    if (i < expectedNumOfParams && blockType != "CFunctions" && blockType != "CExpression")
                        throw new Exception(Local.Format(Local.ParamsDataContainer_ExpectedParamsMismatch, blockType, expectedNumOfParams, i));
                    return;
                }
                Parameters.Add(ParamsDataContainer.LoadRelevantParamData(paramValue as XmlElement, BlockType));
            }
        }

        /// <summary>
        /// The block type decides the class: expression blocks get ExpressionBlockParamData, all
        /// others get ParamData.
        /// </summary>
        public static ParamData LoadRelevantParamData(XmlElement xmlElement, string itemType)
        {
            if (BlocksDB.Instance.Blocks[itemType].ParametersIsOfTypeExpression)
            {
                return new ExpressionBlockParamData(xmlElement);
            }

            return new ParamData(xmlElement, itemType);
        }
        #endregion
    }
}
