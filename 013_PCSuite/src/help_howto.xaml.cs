/*
 * Placeholder how-to page with an empty layout. It satisfies IMainTool with no-op connection, axis
 * and view handlers, never reports changes and always allows leaving. It still asks the host to
 * show the communication, general and axis controls.
 */
using PCSuiteCommons;
using GeneralServices.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for help_howto.xaml
    /// </summary>
    public partial class HowTo : StyledUserControl, IMainTool
    {
        public HowTo() => InitializeComponent();

        #region IMainTool
        public void Connect(string axis) { }
        public void Disconnect() { }
        public bool IsCanExitPage() => true;
        public bool IsDataChanged() => false;
        public bool IsAllowedConnected() => true;
        public bool DoShowCommunicationCombo() => true;
        public bool DoShowGeneralButtons() => true;
        public bool DoShowAxisCombo() => true;
        public void AxisChanged(string axis) { }
        public void ViewChanged(string newView) { }
        #endregion
    }
}
