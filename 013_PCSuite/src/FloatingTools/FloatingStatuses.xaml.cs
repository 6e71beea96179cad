/*
 * Shows motion-controller axis statuses in a floating window that swaps one content presenter
 * between two views: an overview of the selected axes (_MultiAxes) and a detailed view of one axis
 * (_StatusControl). The More statuses checkbox drives the swap through
 * CHECKB_MoreStatuses_OnClick, and the row of axis radio buttons picks the axis the detailed view
 * follows. Connect restores the last detailed-view choice from settings, and Disconnect detaches
 * whichever view is live. Closing only hides the window unless ForceClose ran first. The on-top
 * state, the detailed-view flag and its last axis are saved to settings as they change or on
 * ForceClose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SyvaZo.Services;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib.MultiAxes;
using QualaTix;
using PCSuiteCommons;
using StatusesLib;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingStatuses.xaml
    /// </summary>
    public partial class FloatingStatuses : IFloatingWindow
    {
        #region Constants

        public const string WindowStr = "FloatingStatuses";

        private string _Axis;

        public string WindowTitle => WindowStr;

        public bool NotForSingleAxis => false;

        /// <summary>
        /// Only the overview is told of the new axis; the detailed view keeps following the checked
        /// radio button.
        /// </summary>
        public string Axis { get { return _Axis; } set { _Axis = value; _MultiAxes.AxisChanged(value); } }



        #endregion  Constants

        #region Vars

        private readonly CustomStatusControl _StatusControl = new CustomStatusControl();
        private readonly Motion_MultiAxes _MultiAxes;
        /// <summary>
        /// Ordered A to L so that a list index equals the axis index used by SyvaZoAxisHelper, e.g.
        /// index 2 is RB_Axis_C.
        /// </summary>
        private readonly List<RadioButton> _StatusAxisRBs;

        #endregion  Vars

        #region Ctor

        public FloatingStatuses()
        {
            InitializeComponent();
            BORDER_StatusAxis.Visibility = Visibility.Collapsed;

            //make list for easier use
            _StatusAxisRBs = new List<RadioButton>
            {
                RB_Axis_A,
                RB_Axis_B,
                RB_Axis_C,
                RB_Axis_D,
                RB_Axis_E,
                RB_Axis_F,
                RB_Axis_G,
                RB_Axis_H,
                RB_Axis_I,
                RB_Axis_J,
                RB_Axis_K,
                RB_Axis_L
            };

            //use multiaxes for simple statuses w/o multiple axes
            _MultiAxes = new Motion_MultiAxes { IsStatusView = true };
            // The detailed view shows exactly one axis, so the checkbox is usable only while the
            // overview has one selected axis.
            _MultiAxes.ShowAxisChanged += () => { CHECKB_MoreStatuses.IsEnabled = _MultiAxes.SelectedAxes.Count == 1; };
            CC_Statuses.Content = _MultiAxes;
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingStatuses_IsOnTop", false);
            // Position is restored after load under the same key that ForceClose saves with, since
            // WindowTitle returns WindowStr.
            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));
        }

        #endregion Ctor

        #region Interaction

        private bool _IsConnected;
        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // Title and enabled state are refreshed on every call, even when the call returns
            // early because the window is hidden or already connected.
            IsEnabled = true;
            Title = Local.Format(Local.FloatingWindow_StatusesTitle, connectionName);

            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
                return;

            // Repeated calls while connected do nothing; Disconnect must run first for a new axis
            // or connection to take effect.
            if (_IsConnected)
                return;

            _IsConnected = true;
            // On a one-axis controller this switches to the detailed view of axis 0 before the
            // saved setting is read.
            HandleSingleAxisController();

            int tgAxisIdx = SyvaZoAxisHelper.ToAxisIdx(axis);
            // When the detailed view was on last time, it is reopened on the saved axis, falling
            // back to the passed axis if the saved one is beyond this controller's axis count.
            if (SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingStatuses_MoreStatusesChecked", false))
            {
                if (!CHECKB_MoreStatuses.IsChecked.GetValueOrDefault())
                {
                    //observe setting on connection
                    int idxFromSettings = SyvaZoAxisHelper.ToAxisIdx(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("FloatingStatuses_MoreStatusesLastAxis", axis));
                    if (idxFromSettings < SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes)
                        tgAxisIdx = idxFromSettings;

                    ForceDetailedStatuses(tgAxisIdx);
                }
            }

            //hide axis emergency buttons uneeded for connected axes
            //also pick axis selected at different axes
            for (int i = 0; i < _StatusAxisRBs.Count; i++)
            {
                // Radio buttons beyond the controller's axis count are collapsed, e.g. with 4 axes
                // E to L are hidden; a checked button within range overrides the target axis.
                _StatusAxisRBs[i].Visibility = i < SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                if (_StatusAxisRBs[i].IsChecked.GetValueOrDefault() && i < SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes)
                {
                    tgAxisIdx = i;
                }
            }

            // Set through the field, so _MultiAxes.AxisChanged is not called here.
            _Axis = axis;
            // Only the view currently shown is connected.
            if (CHECKB_MoreStatuses.IsChecked.GetValueOrDefault())
            {
                _StatusControl.Connect(SyvaZoAxisHelper.ToAxisStr(tgAxisIdx));
            }
            else
            {
                _MultiAxes.Connect(axis);
            }

            CHECKB_MoreStatuses.IsEnabled = _MultiAxes.SelectedAxes.Count == 1;
        }

        public void Disconnect()
        {
            if (!_IsConnected)
                return;

            _IsConnected = false;
            _MultiAxes.Disconnect(); //we don't know what is connected
            _StatusControl.Disconnect(); //we don't know what is connected
            IsEnabled = false;
        }

        private bool _RealClose;
        /// <summary>
        /// Saves position and on-top state, then sets _RealClose so FloatingWindow_OnClosing lets
        /// this close through instead of hiding.
        /// </summary>
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingStatuses_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
            _RealClose = true;
            Close();
        }

        private void HandleSingleAxisController()
        {
            // A single-axis controller has nothing to choose, so the detailed view is forced and
            // its checkbox and axis selector are hidden.
            if (SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes == 1)
            {
                ForceDetailedStatuses(0);
                CHECKB_MoreStatuses.Visibility = Visibility.Hidden;
                BORDER_StatusAxis.Visibility = Visibility.Collapsed;
            }
            else
            {
                CHECKB_MoreStatuses.Visibility = Visibility.Visible;
                //show statuses axis selector for P&P if detailed statuses were already selected
                if (CHECKB_MoreStatuses.IsChecked.GetValueOrDefault())
                    BORDER_StatusAxis.Visibility = Visibility.Visible;
            }
        }

        #endregion Interaction

        #region Events

        /// <summary>
        /// Setting IsChecked in code raises Checked, which saves the axis and the flag, but not
        /// Click. The click handler is therefore called directly to swap the view, and it unchecks
        /// the box again unless the overview then reports exactly one selected axis.
        /// </summary>
        private void ForceDetailedStatuses(int axisIdx)
        {
            //force detailed statuses on the given axis
            _MultiAxes.CTRL_AxisSelectors.SelectorsList[axisIdx].ForceShow(false);
            _StatusAxisRBs[axisIdx].IsChecked = true;
            CHECKB_MoreStatuses.IsChecked = true;
            CHECKB_MoreStatuses_OnClick(null, null);
        }

        private void FloatingWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close disconnects, so a hidden window holds no connection; a cancelled close
            // keeps the instance for a later Connect.
            if (_IsConnected)
                Disconnect();

            if (_RealClose)
                return;

            e.Cancel = true;
            Hide();
        }

        private void CHECKB_MoreStatuses_OnClick(object sender, RoutedEventArgs e)
        {
            // Back to the overview: the detailed view is detached and the overview reconnected to
            // Axis.
            if (!CHECKB_MoreStatuses.IsChecked.GetValueOrDefault())
            {
                _StatusControl.Disconnect();
                BORDER_StatusAxis.Visibility = Visibility.Collapsed;

                CC_Statuses.Content = _MultiAxes;
                _MultiAxes.Connect(Axis);

                //nothing to show if no axis is checked
                if (_StatusAxisRBs.All(d => !d.IsChecked.GetValueOrDefault()))
                    return;

                //show only the checked axis status
                int idx = 0;
                for (; idx < _StatusAxisRBs.Count; idx++)
                {
                    if (_StatusAxisRBs[idx].IsChecked.GetValueOrDefault())
                        break;
                }
                // All selectors are hidden and only the axis last shown in detail is forced
                // visible, so the overview stays on that axis; e.g. with RB_Axis_B checked, only
                // selector 1 stays shown.
                foreach (AxisSelector selector in _MultiAxes.CTRL_AxisSelectors.SelectorsList)
                {
                    selector.ForceNotShow();
                }
                _MultiAxes.CTRL_AxisSelectors.SelectorsList[idx].ForceShow(true);
            }
            else
            {
                var toConnect = _MultiAxes.SelectedAxes;

                // The detailed view needs one axis. With none or several selected the box is
                // unchecked again, which also saves the flag as false.
                if(toConnect.Count != 1)
                {
                    CHECKB_MoreStatuses.IsChecked = false;
                    return;
                }

                _MultiAxes.Disconnect();

                BORDER_StatusAxis.Visibility = Visibility.Visible;

                CC_Statuses.Content = _StatusControl;
                _StatusControl.Connect(toConnect[0]);

                // Checking the matching radio button runs RB_AxisAny_OnChecked, which sets the
                // detailed axis again and saves it.
                _StatusAxisRBs[SyvaZoAxisHelper.ToAxisIdx(toConnect[0])].IsChecked = true;
            }
        }

        private void RB_AxisAny_OnChecked(object sender, RoutedEventArgs e)
        {
            // The sender's position in the list gives the axis index, e.g. RB_Axis_D is 3. Only a
            // button becoming checked raises this, so the saved last axis follows the current
            // choice.
            string axis = SyvaZoAxisHelper.ToAxisStr(_StatusAxisRBs.IndexOf(sender as RadioButton));
            _StatusControl.Axis = axis;
            SettingsHandler.Instance.SetSettingsData("FloatingStatuses_MoreStatusesLastAxis", axis);
        }

        private void CHECKB_MoreStatuses_OnChecked(object sender, RoutedEventArgs e)
        {
            // Wired to both Checked and Unchecked, so the saved flag follows every change,
            // including those made in code.
            SettingsHandler.Instance.SetSettingsData("FloatingStatuses_MoreStatusesChecked", CHECKB_MoreStatuses.IsChecked.GetValueOrDefault().ToString());
        }

        #endregion Events
    }
}
