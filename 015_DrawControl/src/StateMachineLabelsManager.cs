/*
 * Creates and shows the ID label and the execution-order label of a state-machine block. Both
 * labels are styled once in the constructor; SetIDLabel and SetExecutionOrderLabel fill in their
 * text and attach them to the block when the matching diagram setting is on. Either way, the block
 * is redrawn.
 */
using DrawControl.Blocks.StateMachine;
using MindFusion.Diagramming.Wpf;
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using DrawControl.DiagramSettings;

namespace DrawControl
{
    public class StateMachineLabelsManager
    {
        private readonly StateMachineBlock _Block;
        /// <summary>
        /// The same label instances are kept for the block's lifetime, which lets the set methods
        /// find them among the block's labels.
        /// </summary>
        public NodeLabel ExecutionOrderLabel { get; } = new NodeLabel();

        public NodeLabel IDLabel { get; } = new NodeLabel();

        public StateMachineLabelsManager(StateMachineBlock block)
        {
            _Block = block;

            InitIDLabel();
            InitExecutionOrderLabel();
        }

        public void SetIDLabel()
        {
            // When the setting is off, an attached label is neither cleared nor removed; only the
            // redraw happens.
            if (DiagramSettingsManager.Instance.ShowBlocksID)
            {
                IDLabel.Text = $"ID: {_Block.AData.ID}";
                // Checking first means repeated calls attach the label only once; a null label
                // collection also leads to adding.
                if (_Block.Labels?.Contains(IDLabel) != true)
                    _Block.AddLabel(IDLabel);
            }
            _Block.ForceRedraw();
        }

        public void SetExecutionOrderLabel(int order)
        {
            if (DiagramSettingsManager.Instance.ShowExecutionOrder)
            {
                ExecutionOrderLabel.Text = order.ToString();
                if (_Block.Labels?.Contains(ExecutionOrderLabel) != true)
                    _Block.AddLabel(ExecutionOrderLabel);
            }
            _Block.ForceRedraw();
        }

        private void InitIDLabel()
        {
            IDLabel.TextVerticalAlignment = AlignmentY.Bottom;
            IDLabel.TextAlignment = TextAlignment.Center;
            IDLabel.FontSize = 10;
            // Puts the ID label at the block's first corner, with its text aligned to the bottom.
            IDLabel.SetCornerPosition(0, 0, 0);
        }

        private void InitExecutionOrderLabel()
        {
            ExecutionOrderLabel.TextVerticalAlignment = AlignmentY.Top;
            ExecutionOrderLabel.TextAlignment = TextAlignment.Left;
            ExecutionOrderLabel.FontSize = 15;
            ExecutionOrderLabel.FontWeight = FontWeights.Bold;
            ExecutionOrderLabel.TextBrush = new SolidColorBrush(Colors.DarkRed);
            // Puts the order number at corner 2, in bold dark red, so it stands apart from the ID
            // label.
            ExecutionOrderLabel.SetCornerPosition(2, 0, 0);
        }
    }
}
