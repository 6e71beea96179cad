/*
 * Loads the trigger panel's markup; nothing else is set up here.
 */
using DataRecLib.Scope.ViewModels;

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
