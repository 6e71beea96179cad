/*
 * Manages the one output-value label on a port block. InitOutputLabel adds a placeholder label
 * when the block shows output values, and UpdateOutputLabelText later replaces its text with the
 * polled value. That value is parsed as a long, converted and formatted for display, or shown as
 * "N/A" when passed that text.
 */
using DrawControl.Blocks.Ports.Blocks;
using MindFusion.Diagramming.Wpf;
using PCSuiteCommons;
using System.Windows;
using System.Windows.Media;

namespace DrawControl
{
    public class PortBlockLabelsManager
    {
        private readonly BasePortBlock _Block;
        /// <summary>
        /// Starts as an empty label not attached to the block, so removing or updating it before
        /// initialisation does not touch a null.
        /// </summary>
        private NodeLabel _OutputLabel = new NodeLabel();

        public PortBlockLabelsManager(BasePortBlock block)
        {
            _Block = block;
        }
        public void InitOutputLabel()
        {
            if (!_Block.SData.ShowOutputValues)
                return;
            _OutputLabel = new NodeLabel
            {
                TextVerticalAlignment = AlignmentY.Bottom,
                FontSize = 10,
                TextBrush = new SolidColorBrush(Colors.RoyalBlue),
                TextTrimming = TextTrimming.None,
                EnableWrap = false,
                TextWrapping = TextWrapping.NoWrap,
                Width = 20,
                Text = "####"
            };
            // Pins the label to the block's edge, at offset zero.
            _OutputLabel.SetEdgePosition(0, 0, 0);
            _Block.AddLabel(_OutputLabel);
        }

        public void UpdateOutputLabelText(string valStr)
        {
            // The "N/A" text is shown as it is, without parsing.
            if (!_Block.SData.ShowOutputValues)
                return; if (valStr == "N/A") { _OutputLabel.Text = "N/A"; _Block.ForceRedraw(); return; }
            // Text that does not parse leaves the previous label text in place.
            if (!NumbersHelper.TryParseDisplayLong(valStr, out var longVal)) return;
            _OutputLabel.Text = NumbersHelper.ToHumanDisplay(NumbersHelper.LongToDouble(longVal));
            _Block.ForceRedraw();
        }
        public void RemoveOutputLabel() => _Block.RemoveLabel(_OutputLabel);
    }
}
