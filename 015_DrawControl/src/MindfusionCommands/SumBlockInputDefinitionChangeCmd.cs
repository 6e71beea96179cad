/*
 * Undoable command that changes a SumBlock's input definition string. Execute and Redo apply the
 * new definition and Undo applies the old one, both through UpdateBlockInputDefinition. When the
 * number of inputs differs, that method rebuilds the block's links; it then always forces the
 * block's bounds to refresh.
 */
using DrawControl.Blocks;
using DrawControl.Models.Diagrams;
using MindFusion.Diagramming.Wpf;
using MindFusion.Diagramming.Wpf.Commands;
using System.Windows;

namespace DrawControl.MindfusionCommands
{
    public class SumBlockInputDefinitionChangeCmd : Command
    {
        private SumBlock _Block;
        private string _OldInputDefinition;
        private string _NewInputDefinition;
        private BaseDiagramM _DiagramM;

        /// <summary>
        /// The input count is taken as the length of the definition string: going from a length of
        /// 2 to a length of 3 counts as a change, while two different strings of equal length do
        /// not.
        /// </summary>
        private bool NumOfInputsChanged => _NewInputDefinition.Length != _OldInputDefinition.Length;

        public SumBlockInputDefinitionChangeCmd(BaseDiagramM diagramM, SumBlock block, string oldInputDefinition, string newInputDefinition) : base("SumBlockInputDefinitionChange")
        {
            _Block = block;
            _OldInputDefinition = oldInputDefinition;
            _NewInputDefinition = newInputDefinition;
            _DiagramM = diagramM;
        }

        protected override void Execute(bool undoEnabled)
        {
            UpdateBlockInputDefinition(_NewInputDefinition);
        }

        protected override void Undo()
        {
            UpdateBlockInputDefinition(_OldInputDefinition);
        }

        private void UpdateBlockInputDefinition(string inputDefinition)
        {
            // remove old links if num of inputs changed
            if (NumOfInputsChanged)
            {
                // Links are removed first, then the origin anchors of outgoing links are moved for
                // the new input count, then anchor points are refreshed, and only after that is
                // the definition itself set.
                _DiagramM.RemoveLinksOfBlock(_Block, true);
                _Block.UpdateOutgoingLinksOriginAnchor(inputDefinition.Length, inputDefinition.Length == _NewInputDefinition.Length ? _OldInputDefinition.Length : _NewInputDefinition.Length);
                _DiagramM.RefreshLinksAnchorPoints(_Block);
            }
            _Block.SetNewInputDefinition(inputDefinition);

            //refresh block - to update the bounds
            Rect bounds = _Block.Bounds;
            // Setting an empty Rect first makes the restore a real change, so the Bounds setter
            // runs again for the new definition.
            _Block.Bounds = new Rect();
            _Block.Bounds = bounds;
        }

        protected override void Redo()
        {
            Execute(true);
        }
    }
}
