/*
 * Holds a ControllerMessageListM for binding; the readonly field is set only by the one-argument
 * constructor, so the parameterless one leaves ControllerMessagesList null.
 */
using System.Windows.Controls;

namespace PCSuiteControls.ControllerMessageList
{
    public class ControllerMessageListVM
    {
        private readonly ControllerMessageListM _ControllerMessagesList;

        public ControllerMessageListM ControllerMessagesList { get { return _ControllerMessagesList; } }

        public ControllerMessageListVM()
        {
        }

        public ControllerMessageListVM(ControllerMessageListM controllerMessagesList)
        {
            _ControllerMessagesList = controllerMessagesList;
        }
    }
}
