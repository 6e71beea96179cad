/*
 * Loads the trigger panel's markup; nothing else is set up here.
 */

namespace DataRecLib.Scope.Views
{
    public partial class TriggersV : PCSuiteCommons.StyledUserControl
    {
        public TriggersV()
        {
            InitializeComponent();
        }
    }
}
