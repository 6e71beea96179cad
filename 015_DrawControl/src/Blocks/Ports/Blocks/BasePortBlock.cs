/*
 * Diagram block that stands for one port of a parent hierarchical block. It finds its port data in
 * the parent's PortsData by the block's SData.Name. When drawn, it tags its first anchor point
 * with that name and paints the anchor through AnchorPointPainter. A double-click opens the port
 * dialog for that data within the current diagram model.
 */
using DrawControl.BlockDialogWindows;
using DrawControl.Blocks.Ports.Data;
using DrawControl.Interfaces;
using DrawControl.Views.Diagrams;
using MindFusion.Diagramming.Wpf;
using System.Windows;
using System.Windows.Media;
using WpfDiagram = MindFusion.Diagramming.Wpf.Diagram;

namespace DrawControl.Blocks.Ports.Blocks
{
    public abstract class BasePortBlock : BaseBlock, IDoubleClickableItem
    {
        /// <summary>
        /// The block whose PortsData holds this port; copies share the same parent.
        /// </summary>
        public IHierarchical ParentH { get; set; }
        public string ConnectedBlockVarName { get; set; }

        public PortBlockLabelsManager LabelsManager { get; }

        public override int PortsFontSize => 7;

        /// <summary>
        /// Found by name each time it is read, so renaming the port data or the block changes the
        /// result. Gives null when there is no parent or no match.
        /// </summary>
        public BasePortData PortData => ParentH?.PortsData.GetPortData(SData.Name);

        /// <summary>
        /// This constructor sets no parent and does not draw ports.
        /// </summary>
        public BasePortBlock()
        {
            LabelsManager = new PortBlockLabelsManager(this);
        }

        /// <summary>
        /// Each port block gets a new, separate WpfDiagram; ports are drawn once the parent is set.
        /// </summary>
        public BasePortBlock(IHierarchical parent, StructureData commonData) : base(new WpfDiagram(), commonData)
        {
            ParentH = parent;
            LabelsManager = new PortBlockLabelsManager(this);

            this.DrawPorts();
        }

        public BasePortBlock(BasePortBlock other) : base(other)
        {
            ParentH = other.ParentH;
            LabelsManager = new PortBlockLabelsManager(this);

            this.DrawPorts();
        }

        public override void DrawPorts()
        {
            base.DrawPorts();
            // Tags after base drawing, so the anchor pattern already exists.
            AttachTagToAnchorPoint(SData.Name);
        }

        /// <summary>
        /// Only the first anchor point gets the tag; an empty pattern is left untagged.
        /// </summary>
        protected virtual void AttachTagToAnchorPoint(string tag)
        {
            if (AnchorPattern.Points.Count > 0)
            {
                AnchorPattern.Points[0].Tag = tag;
            }
        }

        public override void Draw(DrawingContext graphics, MindFusion.Diagramming.Wpf.RenderOptions options)
        {
            base.Draw(graphics, options);
            DrawAnchorPoints(graphics);
        }

        public override void DrawAnchorPoints(DrawingContext graphics)
        {
            if (AnchorPattern == null)
            {
                return;
            }

            // Paints starting at anchor index 0, at origin (0, 0) relative to this block.
            var arg = new DrawAnchorPointEventArgs(graphics, new Point(0, 0), this, AnchorPattern, 0);
            AnchorPointPainter.DrawAnchorPoint(arg, this);
        }

        /// <summary>
        /// Opens a modal dialog; PortData may be null when the block has no parent or its name has
        /// no matching port.
        /// </summary>
        public virtual void OnDoubleClick(BaseDiagramV diagramV)
        {
            PortBlockDialogWindow doubleClick = new PortBlockDialogWindow(this, PortData, diagramV.DiagramM);
            doubleClick.ShowDialog();
        }
    }
}
