/*
 * Defines the state-machine Globals block, a BaseBlock rather than a NormalBlock, holding a
 * free-text GlobalsCode string that starts empty. Double-clicking opens a modeless
 * GlobalsBlockDialogWnd given the block and the current model. Copies take the text along, and XML
 * persistence stores it under GlobalsCode.
 */
using System;
using System.Xml;
using DrawControl.Blocks.Ports.Data;
using DrawControl.BlockDialogWindows;
using DrawControl.BlocksLibrary;
using DrawControl.Interfaces;
using DrawControl.Views.Diagrams;
using MindFusion.Diagramming.Wpf;

namespace DrawControl.Blocks.StateMachine
{
    public class GlobalsBlock : BaseBlock, IDoubleClickableItem
    {
        public const string Type = "Globals";
        public const string Name = "Globals";
        public const string XmlGlobalsCodeTag = "GlobalsCode";

        /// <summary>
        /// Registers the Globals entry under the State Machine category as a dummy block with no
        /// tooltip or help text.
        /// </summary>
        static GlobalsBlock()
        {
            BlockDataRO blockData = new BlockDataRO()
            {
                Category = "State Machine",
                IsPopular = true,
                Width = 8,
                Height = 4,
                Tooltip = "",
                HelpText = "",
                IsDummyBlock = true
            };
            BlocksDB.Instance.Blocks.Add(Type, blockData);
        }

        public override int PortsFontSize => 7;
        /// <summary>
        /// Starts empty rather than null, so a freshly created block always has text to save.
        /// </summary>
        public string GlobalsCode { get; set; } = "";

        /// <summary>
        /// The important thing is that you mustn’t perform any operation that requires items of a Diagram object here. 
        /// This is because you don’t yet know the Diagram object the constructed item will be added to.
        /// </summary>
        public GlobalsBlock()
        {
        }

        public GlobalsBlock(Diagram parent, StructureData commonData) : base(new Diagram(), commonData)
        {
        }

        public GlobalsBlock(GlobalsBlock other) : base(other)
        {
            // Copies the text, which is immutable, so the two blocks do not affect each other.
            GlobalsCode = other.GlobalsCode;
        }

        public void OnDoubleClick(BaseDiagramV diagramV)
        {
            GlobalsBlockDialogWnd dlg = new GlobalsBlockDialogWnd(this, diagramV.DiagramM);
            // Show returns immediately, so the diagram stays usable while the editor window is
            // open.
            dlg.Show();
        }

        #region Persistence
        /// <summary>
        /// Store block-specific data in the xml element that represents the persisted form of the diagram item.
        /// </summary>
        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            // The code is written after the base data, as its own value under XmlGlobalsCodeTag.
            context.WriteString(GlobalsCode, XmlGlobalsCodeTag, xmlElement);
        }

        /// <summary>
        /// Loads block-specific data from the diagram item's XML representation.
        /// </summary>
        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            // Loading replaces whatever text the block held.
            GlobalsCode = context.ReadString(XmlGlobalsCodeTag, xmlElement);
        }
        #endregion
    }
}
