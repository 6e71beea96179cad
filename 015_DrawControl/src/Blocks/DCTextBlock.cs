/*
 * A free-standing text label on the diagram. It is a transparent rectangle node with no border
 * that shows wrapped, centred text. Links cannot connect to it, and routed links do not avoid it.
 * Double-clicking it hands the node to the diagram view for in-place text editing.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Media;
using DrawControl.Interfaces;
using DrawControl.Views.Diagrams;
using MindFusion.Diagramming.Wpf;

namespace DrawControl.Blocks
{
    public class DCTextBlock : ShapeNode, IDoubleClickableItem
    {
        #region Constants

        public const double TextBlockWidth = 130;
        public const double TextBlockHeight = 40;

        #endregion

        #region Constructors
        
        public DCTextBlock()
        {
        }

        /// <summary>
        /// Creates a text block at the given position.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="position"></param>
        public DCTextBlock(Diagram parent, System.Windows.Point position)
            : base(parent)
        {
            // The label always starts at a fixed 130 by 40 size, with position as its top-left
            // corner.
            Bounds = new System.Windows.Rect(position.X, position.Y, TextBlockWidth, TextBlockHeight);
            Shape = MindFusion.Diagramming.Wpf.Shapes.Rectangle;
            Brush = new SolidColorBrush(Colors.Transparent);
            Stroke = new SolidColorBrush(Colors.Transparent);
            FontSize = 11;
            // Turning off both link directions keeps the label out of the block wiring.
            AllowIncomingLinks = false;
            AllowOutgoingLinks = false;
            TextWrapping = System.Windows.TextWrapping.Wrap;
            TextAlignment = System.Windows.TextAlignment.Center;
            HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            // Because the label is not an obstacle, routed links may pass across it.
            Obstacle = false;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="other"></param>
        public DCTextBlock(DCTextBlock other)
            : base(other)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Performs cloning.
        /// </summary>
        /// <param name="clipboard"></param>
        /// <returns></returns>
        public override DiagramItem Clone(Boolean clipboard)
        {
            // Builds the copy through the copy constructor so it stays a text block. The copy
            // constructor also copies only base-class state.
            return new DCTextBlock(this);
        }

        public void OnDoubleClick(BaseDiagramV diagramV)
        {
            // Starts editing this node's text through the view that received the double-click.
            diagramV.BeginEdit(this);
        }

        #endregion
    }
}
