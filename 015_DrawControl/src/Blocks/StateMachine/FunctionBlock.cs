/*
 * Defines the state-machine Function block: a block without ports that holds C function source
 * text, starting from a stub that returns 0. SetNewNumOfParams resizes the parameter list, keeping
 * existing parameters by position and appending new named ones. Editing goes through the dialog
 * returned by CreateDialogWnd. The function text is carried into copies and is stored in and read
 * back from the node's XML under FunctionCode.
 */
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using DrawControl.Blocks.Ports.Data;
using DrawControl.BlockDialogWindows;
using DrawControl.BlocksLibrary;
using DrawControl.Interfaces;
using DrawControl.Views.Diagrams;
using MindFusion.Diagramming.Wpf;

namespace DrawControl.Blocks.StateMachine
{
    public class FunctionBlock : NormalBlock
    {
        public const string Type = "Function";
        public const string Name = "Function";
        public const string XmlFunctionCodeTag = "FunctionCode";

        static FunctionBlock()
        {
            // Both the tooltip and the help text are empty, so the palette entry shows no
            // description.
            BlockDataRO blockData = new BlockDataRO()
            {
                Category = "State Machine",
                IsPopular = true,
                Width = 8,
                Height = 4,
                Tooltip = "",
                HelpText = ""
            };
            BlocksDB.Instance.Blocks.Add(Type, blockData);
        }

        /// <summary>
        /// The code that is there when the block is dragged from the palett
        /// </summary>
        public string FunctionCode { get; set; } = "short Func() \r\n{ \r\n    return 0;\r\n}";

        /// <summary>
        /// The important thing is that you mustn’t perform any operation that requires items of a Diagram object here. 
        /// This is because you don’t yet know the Diagram object the constructed item will be added to.
        /// </summary>
        public FunctionBlock()
        {
        }

        public FunctionBlock(ActionData normalData, StructureData commonData) : base(new Diagram(), normalData, commonData)
        {
        }

        public FunctionBlock(FunctionBlock other) : base(other)
        {
            // Strings are immutable, so sharing the reference gives the copy independent text.
            FunctionCode = other.FunctionCode;
        }

        #region Other methods
        /// <summary>
        /// The empty override skips base port drawing, so the block shows no anchors.
        /// </summary>
        public override void DrawPorts()
        {
        }
        #endregion

        #region MindFusion Overrides
        public override DiagramItem Clone(bool clipboard)
        {
            return new FunctionBlock(this);
        }
        #endregion

        /// <summary>
        /// Rebuilds the parameter list to exactly newNumOfParams entries. For example, with 2
        /// current parameters and a new count of 4, the list holds clones of the first two plus new
        /// entries Parameter3 and Parameter4. A smaller count drops the trailing parameters, and a
        /// count of 0 empties the list.
        /// </summary>
        public void SetNewNumOfParams(int newNumOfParams)
        {
            var currNumOfParams = this.AData.ParamsData.NumOfParams;
            var parametersList = new List<ParamData>();
            for (int i = 0; i < newNumOfParams; i++)
            {
                if (i < currNumOfParams)
                    parametersList.Add((ParamData)this.AData.ParamsData.Parameters[i].Clone());
                else
                    parametersList.Add(new ExpressionBlockParamData() { BlockType = FunctionBlock.Type, Name = $"Parameter{i+1}" });
            }
            // The whole list is replaced in one assignment rather than being edited in place.
            this.AData.ParamsData.Parameters = parametersList;
        }

        protected override NormalBlockBaseWnd CreateDialogWnd(BaseDiagramV diagramV)
        {
            return new SMFunctionBlockDialogWnd(this, diagramV.DiagramM);
        }

        #region Persistence
        /// <summary>
        /// Store block-specific data in the xml element that represents the persisted form of the diagram item.
        /// </summary>
        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            context.WriteString(FunctionCode, XmlFunctionCodeTag, xmlElement);
        }

        /// <summary>
        /// Loads block-specific data from the diagram item's XML representation.
        /// </summary>
        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            // The loaded text replaces the default stub.
            FunctionCode = context.ReadString(XmlFunctionCodeTag, xmlElement);
        }
        #endregion
    }


}
