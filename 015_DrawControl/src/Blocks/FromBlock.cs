/*
 * Defines a pentagon-shaped connection block with a single output port that stands for a named
 * signal link. Its description is registered once in BlocksDB, and each instance stores a link
 * name that also becomes the block's displayed text. Double-clicking the block opens a modal
 * dialog for it, and the link name is written to and read from XML after the base block data.
 */
using DrawControl.BlockDialogWindows;
using DrawControl.Interfaces;
using DrawControl.Views.Diagrams;
using MindFusion.Diagramming.Wpf;
using RenderOptions = MindFusion.Diagramming.Wpf.RenderOptions;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace DrawControl.Blocks
{
    public class FromBlock : NormalBlock, IDoubleClickableItem
    {
        #region fields
		private string _LinkName;
        #endregion

        #region Consts

        public const string Type = "From";
        public const string Name = "From";
        private const string XmlLinkNameTag = "LinkName";
        public override int PortsFontSize => 7;
        #endregion

        #region public properties

        /// <summary>
        /// The setter also assigns Text, so the block's label always shows the current link name,
        /// including after loading from XML.
        /// </summary>
        public string LinkName
        {
            get { return _LinkName; }
            set
            {
                _LinkName = value;
                Text = value;
            }
        }

        #endregion

        #region static block data constructor

        /// <summary>
        /// Registers one output descriptor named "From" and no parameters, and marks the block as a
        /// dummy block with no output value display.
        /// </summary>
        static FromBlock()
        {
            BlockDataRO blockData = new BlockDataRO
            {
                Category = "Connections",
                HelpText = HardCodedBlocksHelpTexts.FromBlockHelpText,
                OutputPortsNum = 1,
                ShapeID = 2,
                Width = 6,
                Height = 4,
                IsDummyBlock = true,
                Tooltip = HardCodedBlocksHelpTexts.FromBlockTooltip,
                OutputsPortsData = new List<OutputPortDataRO> { new OutputPortDataRO { Name = "From" } },
                SupportSmartNaming = false,
                SupportOutputValuesDisplay = false,
            };

            BlocksDB.Instance.Blocks.Add(Type, blockData);
        }

        #endregion

        #region constructors

        public FromBlock()
        {
        }

        /// <summary>
        /// Draws the single port straight away so that its anchor point exists and carries its tag.
        /// </summary>
        public FromBlock(ActionData normalData, StructureData commonData)
            : base(new Diagram(), normalData, commonData)
        {
            DrawPorts();
        }

        public FromBlock(FromBlock other)
            : base(other)
        {
            LinkName = other.LinkName;
            DrawPorts();
        }
        #endregion

        #region base overrides

        public override void DrawPorts()
        {
            base.DrawPorts();
            // The only anchor point is tagged with SData.Name, not with LinkName.
            AttachTagToAnchorPoint(SData.Name);
        }

        private void AttachTagToAnchorPoint(string tag)
        {
            AnchorPattern.Points[0].Tag = tag;
        }

        public override DiagramItem Clone(bool clipboard)
        {
            return new FromBlock(this);
        }

        public override void Draw(DrawingContext graphics, RenderOptions options)
        {
            base.Draw(graphics, options);
            DrawAnchorPoints(graphics);
        }

        #endregion

        #region rendering


        /// <summary>
        /// Draws only anchor point 0, the block's one output.
        /// </summary>
        public override void DrawAnchorPoints(DrawingContext graphics)
        {
            AnchorPointPainter.DrawAnchorPoint(new DrawAnchorPointEventArgs(graphics, new Point(0, 0), this,
                AnchorPattern, 0), this);
        }

        #endregion

        #region property windows

        public void OnDoubleClick(BaseDiagramV diagramV)
        {
            FromBlockDialogWnd wnd = new FromBlockDialogWnd(this, diagramV.DiagramM);
            // ShowDialog blocks until the dialog is closed.
            wnd.ShowDialog();
        }

        #endregion

        #region serialization


        protected override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);

            context.WriteString(LinkName, XmlLinkNameTag, xmlElement);
        }

        protected override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);

            // Assigning through the property also refreshes Text from the loaded name.
            LinkName = context.ReadString(XmlLinkNameTag, xmlElement);
        }
		#endregion Serialization


	}
}
