/*
 * Lists the parameters of a ControllerMessageListVM's model and keeps the selected one in view.
 */
using System.Windows.Controls;

namespace PCSuiteControls.ControllerMessageList
{
    public partial class ControllerMessageListV : UserControl
    {
        public ControllerMessageListV()
        {
            InitializeComponent();
        }

        private void LBOX_Messages_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LBOX_Messages.SelectedItem != null)
                LBOX_Messages.ScrollIntoView(LBOX_Messages.SelectedItem);
        }
    }
}
