/*
 * Registers a one-input Terminator block in the shared block catalogue and draws each instance as
 * its base shape crossed by an X, with a single input anchor. The static constructor adds the
 * palette entry once, with one unnamed input and one parameter entry. The data constructor and the
 * copy constructor both rebuild the ports and blank the anchor tag. Clone goes through the copy
 * constructor, so duplicated terminators can only be moved, not resized.
 */
using System;
using System.Windows;
using System.Windows.Media;
using MindFusion.Diagramming.Wpf;
using RenderOptions = MindFusion.Diagramming.Wpf.RenderOptions;
using DrawControl.Blocks.Ports.Data;
using DrawControl.BlocksLibrary;

namespace DrawControl.Blocks
{
    public class TerminatorBlock : NormalBlock
    {
        public const string Type = "Terminator";
        public const string Name = "Term.";
        public const string ParamName = "TerminatorParam";

        /// <summary>
        /// Runs once, before the first instance is built, so the catalogue entry under Type exists
        /// before any terminator is drawn or opened.
        /// </summary>
        static TerminatorBlock()
        {
            BlockDataRO blockData = new BlockDataRO()
            {
                Category = "Connections",
                InputPortsNum = 1,
                ShapeID = 1,
                Width = 2,
                Height = 2,
                Tooltip = HardCodedBlocksHelpTexts.TerminatorBlockTooltip,
                InputsPortsData = new System.Collections.Generic.List<InputPortDataRO>
                {
                    new InputPortDataRO(){Name = ""},
                },
                TextInsideIfNoIcon = false,
                IsDummyBlock = true,
                SupportSmartNaming = false
            };

            // A single parameter entry with default ParamDataRO values is stored under ParamName.
            blockData.Params.Add(ParamName, new ParamDataRO());
            BlocksDB.Instance.Blocks.Add(Type, blockData);
        }

        /// <summary>
        /// The important thing is that you mustn’t perform any operation that requires items of a Diagram object here. 
        /// This is because you don’t yet know the Diagram object the constructed item will be added to.
        /// </summary>
        public TerminatorBlock()
        {
        }

        public TerminatorBlock(ActionData normalData, StructureData commonData) : base(new Diagram(),normalData, commonData)
        {
            DrawPorts();
        }

        public TerminatorBlock(TerminatorBlock other) : base(other)
        {
            DrawPorts();
            // Only the copy constructor limits handles to Move. Instances made by Clone can be
            // dragged but not resized, while those built from data keep the base handles.
            EnabledHandles = AdjustmentHandles.Move;
        }

        #region Other methods
        public override void DrawPorts()
        {
            base.DrawPorts();
            // base.DrawPorts rebuilds AnchorPattern first, so the tag must be set after it or it
            // would be lost. The input has no label, so its tag is an empty string.
            AttachTagToAnchorPoint("");
        }

        private void AttachTagToAnchorPoint(string tag)
        {
            // Index 0 is the only anchor, because the catalogue entry declares exactly one input
            // port.
            AnchorPattern.Points[0].Tag = tag;
        }
        #endregion

        #region MindFusion Overrides
        public override DiagramItem Clone(bool clipboard)
        {
            return new TerminatorBlock(this);
        }

        /// <summary>
        /// Called to draw the shape represented by the node.
        /// </summary>
        public override void Draw(DrawingContext graphics, RenderOptions options)
        {
            base.Draw(graphics, options);

            DrawAnchorPoints(graphics);
            DrawTerminator(graphics);
        }

        private void DrawTerminator(DrawingContext graphics)
        {
            // The rectangle starts at the origin because drawing happens in the node's local
            // coordinates, so the X runs corner to corner of the node.
            Rect bounds = new Rect(0, 0, Bounds.Width, Bounds.Height);

            DrawX(graphics, bounds);
        }

        private void DrawX(DrawingContext graphics, Rect bounds)
        {
            var pen = new Pen(Brushes.Black, 1);
            graphics.DrawLine(pen, new Point(0, 0), new Point(bounds.Width, bounds.Height));
            graphics.DrawLine(pen, new Point(bounds.Width, 0), new Point(0, bounds.Height));
        }

        /// <summary>
        /// Draw all anchor points
        /// </summary>
        public override void DrawAnchorPoints(DrawingContext graphics)
        {
            // Only anchor index 0 is painted, since the block has a single port.
            AnchorPointPainter.DrawAnchorPoint(new DrawAnchorPointEventArgs(graphics, new Point(0, 0), this, this.AnchorPattern, 0), this);
        }
        #endregion
    }


}
