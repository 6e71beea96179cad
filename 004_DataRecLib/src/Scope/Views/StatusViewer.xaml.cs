/*
 * Loads the status panel's markup, then collapses SP_DEBUG so it starts hidden.
 */
using System.Windows;

namespace DataRecLib.Scope.Views
{
    public partial class StatusV : PCSuiteCommons.StyledUserControl
    {
        public StatusV()
        {
            InitializeComponent();
            SP_DEBUG.Visibility = Visibility.Collapsed;
        }
    }
}
