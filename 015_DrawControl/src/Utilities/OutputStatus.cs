/*
 * Pairs a watched output's identifiers with a text box that shows its value. When the box shows a
 * value for a state-variable port inside a state machine, the pulse animation moves to the state
 * whose value matches. AnyVariable builds a request string from the address.
 */
using DrawControl.Blocks;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.StateMachine;
using DrawControl.Interfaces;
using PCSuiteCommons;
using System.Windows.Controls;

namespace DrawControl.Utilities
{
    public class OutputStatus
    {
        public string? Name { get; set; }
        public string? Address { get; set; }
        public int SchemeIdx { get; set; }
        public int OutputIdx { get; set; }
        public string? OutputName { get; set; }
        public bool IsPortBlock { get; set; }
        public NormalBlock? Block { get; set; }
        public BasePortBlock? PortBlock { get; set; }
        public IHierarchical? ParentH { get; set; }
        public TextBox ValTextBox { get; set; } = new();
        public string AnyVariable { get => "AnyVariable[3]," + Address; }

        public OutputStatus()
        {
            // Subscribed once in the constructor, so every text change, typed or set in code, runs
            // the state lookup.
            ValTextBox.TextChanged += ValTextBox_TextChanged;
        }

        private void ValTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (PortBlock == null || PortBlock is not StateVariablePortBlock svPortBlock || ParentH == null)
                return;

            if (!NumbersHelper.TryParseDisplayLong(ValTextBox.Text, out var lVal))
                return;

            // The text is parsed as a display long, converted through LongToDouble and then
            // truncated to int, so it is compared with StateValue as a whole number.
            int val = (int)NumbersHelper.LongToDouble(lVal);

            var statesList = (ParentH as StateMachineBlock).StatesRelationManager.GetRelatedStateBlocks(svPortBlock);

            StateBlock? stateForValue = null;
            foreach (var state in statesList)
            {
                if (state.StateData.StateValue == val)
                {
                    stateForValue = state;
                    break;
                }
            }

            // If no state matches, the current animation is left as it is.
            if (stateForValue == null)
                return;

            // Stopping every related state first leaves only the matching one pulsing.
            foreach (var state in statesList)
                BlockPulseAnimator.Stop(state);

            BlockPulseAnimator.Start(stateForValue);
        }
    }
}
