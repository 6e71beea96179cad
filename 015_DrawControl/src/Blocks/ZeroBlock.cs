/*
 * Registers the Zero connection block under the catalogue key "0.0": one unnamed output, no inputs
 * and one parameter entry. It is drawn as its base shape with its single anchor on top. Instances
 * built from data or copied by Clone rebuild their ports and clear the anchor tag. Copies are
 * limited to moving.
 */
using System.Windows;
using MindFusion.Diagramming.Wpf;
using RenderOptions = MindFusion.Diagramming.Wpf.RenderOptions;
using System.Windows.Media;
using DrawControl.Interfaces;
using DrawControl.Blocks.Ports.Data;
using DrawControl.BlocksLibrary;

namespace DrawControl.Blocks
{
    public class ZeroBlock : NormalBlock
    {
        public const string Type = "0.0";
        public const string Name = "Zero";
        public const string ParamName = "ZeroParam";

        /// <summary>
        /// Runs once per type, before the first instance, so the catalogue entry under Type is
        /// present for every later construction.
        /// </summary>
        static ZeroBlock()
        {
            BlockDataRO blockData = new BlockDataRO()
            {
                Category = "Connections",
                OutputPortsNum = 1,
                ShapeID = 1,
                Width = 3,
                Height = 2,
                IsDummyBlock = true,
                Tooltip = HardCodedBlocksHelpTexts.ZeroBlockTooltip,
                OutputsPortsData = new System.Collections.Generic.List<OutputPortDataRO>
                { new OutputPortDataRO(){Name = ""} },
                SupportSmartNaming = false
            };

            // One parameter entry with default ParamDataRO values is kept under ParamName.
            blockData.Params.Add(ParamName, new ParamDataRO());
            BlocksDB.Instance.Blocks.Add(Type, blockData);
        }

        /// <summary>
        /// The important thing is that you mustn’t perform any operation that requires items of a Diagram object here. 
        /// This is because you don’t yet know the Diagram object the constructed item will be added to.
        /// </summary>
        public ZeroBlock()
        {
        }

        public ZeroBlock(ActionData normalData, StructureData commonData) : base(new Diagram(),normalData, commonData)
        {
            DrawPorts();
        }

        public ZeroBlock(ZeroBlock other) : base(other)
        {
            DrawPorts();
            // Only copies made here are restricted to moving. Blocks built from data keep the base
            // handles.
            EnabledHandles = AdjustmentHandles.Move;
        }

        #region Other methods
        public override void DrawPorts()
        {
            base.DrawPorts();
            // The tag is set after base.DrawPorts has rebuilt AnchorPattern. The output is
            // unlabelled, so the tag is empty.
            AttachTagToAnchorPoint("");
        }

        private void AttachTagToAnchorPoint(string tag)
        {
            AnchorPattern.Points[0].Tag = tag;
        }
        #endregion

        #region MindFusion Overrides
        public override DiagramItem Clone(bool clipboard)
        {
            return new ZeroBlock(this);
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
            // Only anchor 0 is painted, because the catalogue declares exactly one output.
            AnchorPointPainter.DrawAnchorPoint(new DrawAnchorPointEventArgs(graphics, new Point(0, 0), this, this.AnchorPattern, 0), this);
        }
        #endregion
   }


}
