/*
 * Undoable command that mirrors a group of blocks. The constructor records each block's IsFlipped
 * and FlipX and works out their inverted values. Execute and Redo apply the inverted values, Undo
 * restores the recorded ones, and every block is redrawn each time.
 */
using DrawControl.Blocks;
using MindFusion.Diagramming.Wpf.Commands;
using System.Collections.Generic;

namespace DrawControl.MindfusionCommands
{
    public class IsFlippedChangeCmd : Command
    {
        /// <summary>
        /// Kept by reference, and index i here matches index i in the four value lists, so the list
        /// must not change after construction.
        /// </summary>
        private List<BaseBlock> _Nodes;
        readonly List<bool> _OldIsFlipped = new List<bool>();
        readonly List<bool> _NewIsFlipped = new List<bool>();
        readonly List<bool> _OldFlipX = new List<bool>();
        readonly List<bool> _NewFlipX = new List<bool>();

        /// <summary>
        /// Values are captured now, so the command must be built before the blocks are flipped.
        /// Redo sets the same inverted values again instead of toggling once more.
        /// </summary>
        public IsFlippedChangeCmd(List<BaseBlock> nodes) : base("IsFlippedChange")
        {
            _Nodes = nodes;
            foreach (BaseBlock node in _Nodes)
            {
                _OldIsFlipped.Add(node.IsFlipped);
                _NewIsFlipped.Add(!node.IsFlipped);
                _OldFlipX.Add(node.FlipX);
                _NewFlipX.Add(!node.FlipX);
            }
        }
        protected override void Execute(bool undoEnabled)
        {
            for (int i = 0; i < _Nodes.Count; i++)
            {
                _Nodes[i].IsFlipped = _NewIsFlipped[i];
                _Nodes[i].FlipX = _NewFlipX[i];
                _Nodes[i].InvalidateVisual();
            }
        }

        protected override void Undo()
        {
            for (int i = 0; i < _Nodes.Count; i++)
            {
                _Nodes[i].IsFlipped = _OldIsFlipped[i];
                _Nodes[i].FlipX = _OldFlipX[i];
                _Nodes[i].InvalidateVisual();
            }
        }

        protected override void Redo()
        {
            Execute(true);
        }
    }
}
