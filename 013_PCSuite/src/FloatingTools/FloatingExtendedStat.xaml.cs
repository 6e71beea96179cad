/*
 * Shows the extended status of one drive axis in a floating window that hides on close instead of
 * being destroyed; only ForceClose really closes it. Connect and Disconnect are guarded by
 * _IsConnected, so repeated calls do nothing until the opposite call is made. FloatingAxis owns
 * the axis letter, label and combo box, and passes a chosen axis back through SetAxisToControls to
 * the status control. The on-top state and window position are read at startup and saved only in
 * ForceClose.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using DataRecLib.FaultSnapshot;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingExtendedStat.xaml
    /// </summary>
    public partial class FloatingExtendedStat : StyledWindow, IFloatingWindow
    {
        #region Members

        /// <summary>
        /// Key prefix for the stored on-top setting and window position, also returned as
        /// WindowTitle.
        /// </summary>
        public const string WindowStr = "FloatingExtStat";

        private string _Axis;
        private bool _IsConnected;
        /// <summary>
        /// Set only by ForceClose; it tells the Closing handler to let the window really close.
        /// </summary>
        private bool _RealClose;

        private readonly FloatingAxis _FloatingAxis;

        #endregion

        #region Properties

        public string WindowTitle { get { return WindowStr; } }

        public bool NotForSingleAxis { get { return false; } }

        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                // Forwards the new axis to FloatingAxis so the axis display follows it.
                _FloatingAxis.PCSuiteAxisChanged(value);
            }
        }

        #endregion

        #region C`Tor

        public FloatingExtendedStat()
        {
            InitializeComponent();

            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);

            // Reads the stored on-top state, falling back to false when it is missing.
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowStr + "_IsOnTop", false);

            // Deferred to Loaded so the visual tree exists for GetVisualChild(0).
            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));
        }

        #endregion

        #region Public Methods

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // The title is updated even when the connect below is skipped.
            Title = Local.Format(Local.FloatingExtendedStat_Title, connectionName);

            // Lets callers skip a hidden window; a later call made while it is visible will
            // connect.
            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
                return;

            // Repeated Connect calls are ignored until Disconnect clears the flag.
            if (_IsConnected)
                return;

            _FloatingAxis.Connect(axis);
            CTRL_ExtStat.Connect(axis);

            _IsConnected = true;
        }

        public void Disconnect()
        {
            if (!_IsConnected)
                return;

            _FloatingAxis.Clear();
            CTRL_ExtStat.Disconnect();

            _IsConnected = false;
        }

        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);

            SettingsHandler.Instance.SetSettingsData(WindowStr + "_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());

            // Must be set before Close so the Closing handler does not cancel it.
            _RealClose = true;
            Close();
        }

        #endregion

        #region Private Methods

        private void SetAxisToControls(string axis)
        {
            CTRL_ExtStat.Axis = axis;
        }

        private void FloatingExtStatWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (_IsConnected)
                Disconnect();

            if (_RealClose) return;//forceClose

            // Cancelling turns a user close into Hide, so the same instance can be shown and
            // connected again.
            e.Cancel = true;
            Hide();
        }

        #endregion
    }
}
