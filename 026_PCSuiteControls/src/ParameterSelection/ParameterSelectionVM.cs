/*
 * View model holding a ParameterSelectionM and a ControllerMessageListVM built from that model's
 * MessageListM.
 */
using PCSuiteControls.ControllerMessageList;

namespace PCSuiteControls.ParameterSelection
{
    public class ParameterSelectionVM
    {
        public ControllerMessageListVM ControllerMessageListVM { get;}
        public ParameterSelectionM ParameterSelectionM { get; }

        public ParameterSelectionVM(ParameterSelectionM parameterSelection)
        {
            this.ParameterSelectionM = parameterSelection;
            // Built once here; the property has no setter, so this view model keeps the message
            // list it was given at construction.
            this.ControllerMessageListVM = new ControllerMessageListVM(this.ParameterSelectionM.MessageListM);
        }
    }
}
