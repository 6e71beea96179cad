/*
 * Keeps undo and redo snapshots of the active control set of the graph registered as "Design" and
 * applies a popped snapshot through the parameters tab. Recording a new state clears redo. Each
 * undo or redo first moves a copy of the current active set onto the opposite stack and into
 * PreviousSetData. Button enablement follows the stack counts after every change.
 */
using System.Collections.Generic;
using Charter;


namespace DesignLib
{
    internal class UndoRedoHandler
    {
        private readonly Design_ControlParams _CtrlParams;
        private readonly Stack<DesignControlSet> _UndoStack = new Stack<DesignControlSet>();
        private readonly Stack<DesignControlSet> _RedoStack = new Stack<DesignControlSet>();

        public UndoRedoHandler(Design_ControlParams ctrlParams)
        {
            _CtrlParams = ctrlParams;
        }

        /// <summary>
        /// A new DesignControlSet filled by copying is pushed, not the active set object itself.
        /// </summary>
        public void AddActiveDesignToHistory()
        {
            DesignControlSets sets = GraphsHandler.Instance["Design"].ControlSets;

            sets.PreviousSetData.CopyFromOtherNoNameAndDescription(sets.ActiveSetData);

            DesignControlSet currSet = new DesignControlSet();

            currSet.CopyFromOtherNoNameAndDescription(sets.ActiveSetData);

            _UndoStack.Push(currSet);

            _RedoStack.Clear();

            SetButtonsState();
        }

        public void Undo()
        {
            DesignControlSets sets = GraphsHandler.Instance["Design"].ControlSets;

            DesignControlSet currSet = new DesignControlSet();

            currSet.CopyFromOtherNoNameAndDescription(sets.ActiveSetData);

            sets.PreviousSetData.CopyFromOtherNoNameAndDescription(currSet);

            _RedoStack.Push(currSet);

            // Stack.Pop throws on an empty stack, so Undo expects UndoEnabled to be true; Redo
            // likewise expects RedoEnabled.
            DesignControlSet popSet = _UndoStack.Pop();

            _CtrlParams.FillUIFromParameters(popSet);

            SetButtonsState();
        }

        public void Redo()
        {
            DesignControlSets sets = GraphsHandler.Instance["Design"].ControlSets;

            DesignControlSet currSet = new DesignControlSet();

            currSet.CopyFromOtherNoNameAndDescription(sets.ActiveSetData);

            sets.PreviousSetData.CopyFromOtherNoNameAndDescription(currSet);

            _UndoStack.Push(currSet);

            DesignControlSet popSet = _RedoStack.Pop();

            _CtrlParams.FillUIFromParameters(popSet);

            SetButtonsState();
        }

        public void Clear()
        {
            _UndoStack.Clear();
            _RedoStack.Clear();
            SetButtonsState();
        }

        private void SetButtonsState()
        {
            _CtrlParams.UndoEnabled = _UndoStack.Count > 0;
            _CtrlParams.RedoEnabled = _RedoStack.Count > 0;
        }
    }
}
