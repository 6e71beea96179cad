/*
 * Defines the To connection block: one input, no outputs, and a displayed label that follows a
 * link name edited in a modal dialog opened by double-click. Setting LinkName also sets Text, so
 * the name appears inside the node. The link name is written to the node's XML under its own tag.
 * On load it is read back through the setter, so the label is restored along with the value.
 * Construction and cloning rebuild the ports and tag the single anchor with the block's structure
 * name.
 */
using System.Windows;
using MindFusion.Diagramming.Wpf;
using RenderOptions = MindFusion.Diagramming.Wpf.RenderOptions;
using System.Windows.Media;
using DrawControl.Blocks.Ports.Data;
using System.Xml;
using DrawControl.Interfaces;
using DrawControl.Views.Diagrams;
using DrawControl.BlockDialogWindows;
using DrawControl.BlocksLibrary;

namespace DrawControl.Blocks
{
    public class ToBlock : NormalBlock, IDoubleClickableItem
    {
        public const string Type = "To";
        public const string Name = "To";

        /// <summary>
        /// Written only through LinkName, which keeps Text in step with it.
        /// </summary>
        private string _LinkName;
        public string LinkName
        {
            get
            {
                return _LinkName;
            }
            set
            {
                _LinkName = value;
                // Mirroring into Text is what shows the link name on the block. Assigning the
                // field directly would leave the label stale.
                Text = value;
            }
        }

        /// <summary>
        /// Port text is drawn at size 7 instead of the base value.
        /// </summary>
        public override int PortsFontSize => 7;

        private const string XmlLinkNameTag = "LinkName";

        static ToBlock()
        {
            BlockDataRO blockData = new BlockDataRO()
            {
                Category = "Connections",
                HelpText = HardCodedBlocksHelpTexts.ToBlockHelpText,
                InputPortsNum = 1,
                ShapeID = 7,
                Width = 6,
                Height = 4,
                IsDummyBlock = true, 
                Tooltip = HardCodedBlocksHelpTexts.ToBlockTooltip,
                InputsPortsData = new System.Collections.Generic.List<InputPortDataRO>
                {
                    new InputPortDataRO(){Name = "To"},
                },
                SupportSmartNaming = false,
                SupportOutputValuesDisplay = false
            };

            BlocksDB.Instance.Blocks.Add(Type, blockData);
        }

        /// <summary>
        /// The important thing is that you mustn’t perform any operation that requires items of a Diagram object here. 
        /// This is because you don’t yet know the Diagram object the constructed item will be added to.
        /// </summary>
        public ToBlock()
        {
        }

        public ToBlock(ActionData normalData, StructureData commonData) : base(new Diagram(), normalData, commonData)
        {
            DrawPorts();
            // A minimum height of 4 matches the catalogue Height of 4, so resizing cannot make the
            // node shorter than it was created.
            MinHeight = 4;
        }

        public ToBlock(ToBlock other) : base(other)
        {
            LinkName = other.LinkName;
            DrawPorts();
        }

        #region Other methods
        public override void DrawPorts()
        {
            base.DrawPorts();
            // The anchor tag comes from SData.Name rather than a fixed string, so each later
            // DrawPorts call re-applies the current name.
            AttachTagToAnchorPoint(SData.Name);
        }

        private void AttachTagToAnchorPoint(string tag)
        {
            AnchorPattern.Points[0].Tag = tag;
        }
        #endregion

        #region MindFusion Overrides
        public override DiagramItem Clone(bool clipboard)
        {
            return new ToBlock(this);
        }

        /// <summary>
        /// Called to draw the shape represented by the node.
        /// </summary>
        public override void Draw(DrawingContext graphics, RenderOptions options)
        {
            base.Draw(graphics, options);
            DrawAnchorPoints(graphics);
        }

        /// <summary>
        /// Draw all anchor points
        /// </summary>
        public override void DrawAnchorPoints(DrawingContext graphics)
        {
            AnchorPointPainter.DrawAnchorPoint(new DrawAnchorPointEventArgs(graphics, new Point(0, 0), this, this.AnchorPattern, 0), this);
        }
        #endregion

        public void OnDoubleClick(BaseDiagramV diagramV)
        {
            ToBlockDialogWnd dlg = new ToBlockDialogWnd(this, diagramV.DiagramM);
            // ShowDialog blocks until the window closes. The state-machine blocks instead use the
            // modeless Show.
            dlg.ShowDialog();
        }

        #region Persistence
        /// <summary>
        /// Store block-specific data in the xml element that represents the persisted form of the node.
        /// 
        /// Some MindFusion very-specific stuff - if you have specific block properties and you want to store 
        /// them in the Diagram - you need to write them to the XML document in overridden methods. 
        /// </summary>
        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            // The base data is written first, and the link name is then added as a separate value
            // under XmlLinkNameTag in the same element.
            context.WriteString(LinkName, XmlLinkNameTag, xmlElement);
        }

        /// <summary>
        /// Loads block-specific data from the diagram item's XML representation.
        /// </summary>
        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            // Assigning through the property restores Text as well as the link name.
            LinkName = context.ReadString(XmlLinkNameTag, xmlElement);
        }
        #endregion
    }
}
