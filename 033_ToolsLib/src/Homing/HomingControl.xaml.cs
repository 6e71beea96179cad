/*
 * Code-behind that swaps the start and cancel buttons and locks the apply-all and refresh-all
 * buttons while an operation is in progress.
 */
using System.Windows;
using System.Windows.Controls;
using QualaTix;

namespace ToolsLib.Homing
{
    /// <summary>
    /// Interaction logic for HomingControl.xaml
    /// </summary>
    public partial class HomingControl : UserControl
    {
        /// <summary>
        /// Static, so the name can be read without creating the control.
        /// </summary>
        public static string ToolNameL
        {
            get { return MenuIcons.S_ToolsHoming; }
        }

        public HomingControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hidden keeps each button's layout space, so the layout does not shift. A later call with
        /// false is needed to re-enable the bulk buttons.
        /// </summary>
        public void SetIsInProgress(bool isInProgress)
        {
            if (isInProgress)
            {
                BTN_StartHoming.Visibility = Visibility.Hidden;
                BTN_CancelHoming.Visibility = Visibility.Visible;
                BTN_ApplyAll.IsEnabled = false;
                BTN_RefreshAll.IsEnabled = false;
            }
            else
            {
                BTN_StartHoming.Visibility = Visibility.Visible;
                BTN_CancelHoming.Visibility = Visibility.Hidden;
                BTN_ApplyAll.IsEnabled = true;
                BTN_RefreshAll.IsEnabled = true;
            }
        }
    }
}
