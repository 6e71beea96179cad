// ReSharper disable RedundantExtendsListEntry
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using static SyvaZo.CommAPIWrapper;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib.MultiAxes;
using PCSuiteCommons;
using StatusesLib;
using Button = System.Windows.Controls.Button;
using CheckBox = System.Windows.Controls.CheckBox;
using RadioButton = System.Windows.Controls.RadioButton;

namespace PCSuite.FloatingTools
{
    public partial class FloatingStatuses : IFloatingWindow
    {
	    #region --- members ---

        /// <summary>
        /// Shows controller statuses in a floating WPF window, either as a multi-axis view or as a
        /// detailed status control for one axis, and swaps which of the two sits in CC_Statuses and
        /// is connected. Connect and Disconnect, guarded by _IsConnected, attach or detach the
        /// views, while the more-statuses click handler does the swap and the axis radio buttons
        /// retarget the detailed control. The on-top flag, detailed mode and last detailed axis are
        /// saved through SettingsHandler under keys prefixed with WindowStr and restored on later
        /// construction or Connect. Closing only hides the window unless ForceClose set _RealClose
        /// first.
        /// </summary>
        public const string WindowStr = "FloatingStatuses";
        public string WindowTitle => WindowStr;
        public bool NotForSingleAxis => false;

        private string _Axis;

	    /// <summary>
	    /// Setting Axis also forwards the value to the multi-axis view via AxisChanged; Connect
	    /// writes _Axis directly, so it does not raise that call.
	    /// </summary>
	    public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                _MultiAxes.AxisChanged(value);
            }
        }

        private readonly Motion_MultiAxes _MultiAxes;
        private readonly CustomStatusControl _StatusControl = new CustomStatusControl();
        /// <summary>
        /// Radio buttons for axes A to L, where list index i is axis index i; Connect shows only
        /// the first NumberOfAxes of them.
        /// </summary>
        private readonly List<RadioButton> _StatusAxisRBs;

        private bool _IsConnected;
	    /// <summary>
	    /// Set only by ForceClose, so the closing handler lets the window really close instead of
	    /// hiding it.
	    /// </summary>
	    private bool _RealClose;

        #endregion

        public FloatingStatuses()
        {
            InitializeComponent();

            BORDER_StatusAxis.Visibility = Visibility.Collapsed;
            _StatusAxisRBs = new List<RadioButton> {RB_Axis_A, RB_Axis_B, RB_Axis_C, RB_Axis_D, RB_Axis_E, RB_Axis_F, RB_Axis_G, RB_Axis_H, RB_Axis_I, RB_Axis_J, RB_Axis_K, RB_Axis_L};

            _MultiAxes = new Motion_MultiAxes { IsStatusView = true };
            // The detailed view needs exactly one selected axis, so the checkbox is enabled only
            // when one is selected.
            _MultiAxes.ShowAxisChanged += () => { CHECKB_MoreStatuses.IsEnabled = _MultiAxes.SelectedAxes.Count == 1; };
            CC_Statuses.Content = _MultiAxes;
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowStr + "_IsOnTop", false);
            // Restores the position once loaded; ForceClose saves it under the same key, since
            // WindowTitle equals WindowStr.
            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));
        }

        ///////////////////////////////////////////////////////////////
        // External commands (called by others) related:
        ///////////////////////////////////////////////////////////////
        #region --- External commands (called by others) related ---

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible=false)
	    {
		    // Enabling and retitling happen even when Connect returns early below; Disconnect sets
		    // IsEnabled back to false.
		    IsEnabled = true;
            Title = "Floating Window - Statuses" + connectionName;

            if (connectOnlyIfVisible && (Visibility != Visibility.Visible))
			    return;

            if (_IsConnected)
                return;

            _IsConnected = true;

		    HandleSingleAxisController();

            // axisIdx starts from the argument, may be replaced by a saved in-range last axis, and
            // is finally replaced by any checked in-range radio button.
            var axisIdx = axis.ToAxisIdx();

            // first try and see if there are any saved settings of previous forced stat match (and if save flag set)
            if (SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowStr + "_MoreStatusesChecked", false) &&
                CHECKB_MoreStatuses.IsChecked != true)
            {
                // With no saved value, the passed axis is the default, so the result matches the
                // argument.
                var forcedIdx = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(WindowStr + "_MoreStatusesLastAxis", axis).ToAxisIdx();
                if (forcedIdx < IdentityContainer.NumberOfAxes)
                    axisIdx = forcedIdx;

                ForceDetailedStatuses(axisIdx);
            }

            // handle overrides of forced stats match (if asked for)
            for (var i = 0; i < _StatusAxisRBs.Count; i++)
            {
                // With NumberOfAxes 3, buttons 0 to 2 are visible and 3 to 11 collapsed, and a
                // checked button beyond 2 is ignored.
                _StatusAxisRBs[i].Visibility = i < IdentityContainer.NumberOfAxes ? Visibility.Visible : Visibility.Collapsed;
                if ((_StatusAxisRBs[i].IsChecked == true) && i < IdentityContainer.NumberOfAxes)
                    axisIdx = i;
            }

		    _Axis = axis;

            // Only one of the two views is connected, matching whichever one CC_Statuses holds.
            if (CHECKB_MoreStatuses.IsChecked == true)
            {
                var axisStr = axisIdx.ToAxisStr();
                _StatusControl.Connect(axisStr);
            }
            else
                _MultiAxes.Connect(axis);

            CHECKB_MoreStatuses.IsEnabled = _MultiAxes.SelectedAxes.Count == 1;
	    }

	    public void Disconnect()
        {
            if (!_IsConnected)
                return;
            _IsConnected = false;

            // Both views are disconnected, so the caller does not need to know which one is
            // active.
            _MultiAxes.Disconnect();
            _StatusControl.Disconnect();
            IsEnabled = false;
        }

	    public void ForceClose()
	    {
		    WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            // Stored as the string "True" or "False" and read back as a bool in the constructor.
            SettingsHandler.Instance.SetSettingsData(WindowStr + "_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());
		    _RealClose = true;
		    Close();
	    }

        #endregion

        ///////////////////////////////////////////////////////////////
        // GUI event related:
        ///////////////////////////////////////////////////////////////
        #region --- GUI event related ---

        private void HandleSingleAxisController()
        {
            // With a single axis, the detailed view is forced on index 0 and the toggle is hidden,
            // so the user cannot leave it.
            if (IdentityContainer.NumberOfAxes == 1)
            {
                ForceDetailedStatuses(0);
                CHECKB_MoreStatuses.Visibility = Visibility.Hidden;
                BORDER_StatusAxis.Visibility = Visibility.Collapsed;
            }
            else
            {
                CHECKB_MoreStatuses.Visibility = Visibility.Visible;
                if (CHECKB_MoreStatuses.IsChecked == true)
                    BORDER_StatusAxis.Visibility = Visibility.Visible;
            }
        }

        private void ForceDetailedStatuses(int axisIdx)
        {
            // Setting IsChecked in code does not raise Click in WPF, so the click handler is
            // called directly afterwards to perform the swap.
            _MultiAxes.CTRL_AxisSelectors.SelectorsList[axisIdx].ForceShow(false);
            _StatusAxisRBs[axisIdx].IsChecked = true;
            CHECKB_MoreStatuses.IsChecked = true;
            CHECKB_MoreStatuses_OnClick(null, null);
        }

        private void FloatingWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // Every close disconnects, even one that only hides the window, so a hidden window
            // holds no connection.
            if (_IsConnected)
                Disconnect();

            if (_RealClose)
                return;

            // Cancelling keeps the instance alive so it can be shown again; it is closed for real
            // only after ForceClose.
            e.Cancel = true;
            Hide();
        }

        private void CHECKB_MoreStatuses_OnClick(object sender, RoutedEventArgs e)
        {
            if (CHECKB_MoreStatuses.IsChecked != true)
            {
                _StatusControl.Disconnect();
                BORDER_StatusAxis.Visibility = Visibility.Collapsed;
                CC_Statuses.Content = _MultiAxes;
                _MultiAxes.Connect(Axis);

                // When leaving detailed mode with a radio button checked, the first checked index
                // is found, and only that axis's selector is forced shown, so the same axis stays
                // in view.
                if (_StatusAxisRBs.All(d => d.IsChecked != true))
                    return;

                int i;
                for (i = 0; i < _StatusAxisRBs.Count; i++)
                {
                    if (_StatusAxisRBs[i].IsChecked == true)
                        break;
                }

                foreach (var selector in _MultiAxes.CTRL_AxisSelectors.SelectorsList)
                {
                    selector.ForceNotShow();
                }

                _MultiAxes.CTRL_AxisSelectors.SelectorsList[i].ForceShow(true);

                return;
            }

            var selectedAxes = _MultiAxes.SelectedAxes;
            // Detailed mode is refused by unchecking the box unless exactly one axis is selected.
            if (selectedAxes.Count != 1)
            {
                CHECKB_MoreStatuses.IsChecked = false;
                return;
            }

            _MultiAxes.Disconnect();
            BORDER_StatusAxis.Visibility = Visibility.Visible;
            CC_Statuses.Content = _StatusControl;
            _StatusControl.Connect(selectedAxes[0]);
            // Checking the radio button raises its Checked event, which points _StatusControl at
            // that axis and saves it as the last axis.
            _StatusAxisRBs[selectedAxes[0].ToAxisIdx()].IsChecked = true;
        }

        private void RB_AxisAny_OnChecked(object sender, RoutedEventArgs e)
        {
            // The sender's position in the list gives the axis index, e.g. RB_Axis_C at index 2.
            var axis = (_StatusAxisRBs.IndexOf(sender as RadioButton)).ToAxisStr();
            _StatusControl.Axis = axis;
            SettingsHandler.Instance.SetSettingsData(WindowStr + "_MoreStatusesLastAxis", axis);
        }

        private void CHECKB_MoreStatuses_OnChecked(object sender, RoutedEventArgs e)
        {
            // Saves the checkbox state as a string, which Connect reads to decide whether to
            // restore detailed mode.
            SettingsHandler.Instance.SetSettingsData(WindowStr + "_MoreStatusesChecked", (CHECKB_MoreStatuses.IsChecked == true).ToString());
        }


        #endregion

    }
}
// ReSharper restore RedundantExtendsListEntry
