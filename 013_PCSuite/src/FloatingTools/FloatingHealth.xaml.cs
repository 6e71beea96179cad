/*
 * Shows the last settling time of the selected axis in milliseconds, in a floating window that
 * hides instead of closing unless ForceClose is called. Connect checks that the controller's
 * MotionSamples array reaches index 4. If it does, the status handler is subscribed to that
 * element and writes raw values into an integer text box created in code, whose change event
 * formats the displayed text. The handler's refresh-enable event swaps the main panel for a
 * disabled notice. _IsConnected makes Connect and Disconnect each act once per session.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using SyvaZo;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using StatusesLib;

namespace PCSuite.FloatingTools
{
    public partial class FloatingHealth : StyledWindow, IFloatingWindow
    {
        public const string WindowStr = "FloatingHealthStatuses";
        private string _Axis;
        private readonly StatusHandler _StatusHandler;
        private readonly List<MsgToControlArgs> _StatusCommands;
        /// <summary>
        /// Receives the raw MotionSamples[4] value from the status handler; the text shown to the
        /// user is written to TBOX_LastSettlingTime after conversion.
        /// </summary>
        private readonly SmartIntTextBox _SITB_LastSettlingTime;
        private readonly FloatingAxis _FloatingAxis;
        private bool _IsConnected = false;
        /// <summary>
        /// Set only by ForceClose; while it is false, closing the window is cancelled and the
        /// window is hidden.
        /// </summary>
        private bool _RealClose = false;

        public string WindowTitle
        {
            get { return WindowStr; }
        }

        public bool NotForSingleAxis
        {
            get { return false; }
        }

        public string Axis
        {
            get { return _Axis; }
            set 
            { 
                _Axis = value;
                _FloatingAxis.PCSuiteAxisChanged(value);
            }
        }

        public FloatingHealth()
        {
            _StatusHandler = new StatusHandler("UpdateRate_StatusTools");
            _SITB_LastSettlingTime = new SmartIntTextBox()
            {
                IsPosOnly = false
            };
            InitializeComponent();
            // SetAxisToControls is the callback FloatingAxis gets, so an axis change from the
            // combo box retargets the status handler.
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);
            _StatusCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("MotionSamples[4]", _SITB_LastSettlingTime, null)
            };
            _StatusHandler.StatusRefreshEnableChanged += StatusRefreshEnableChanged;
            _SITB_LastSettlingTime.DataChangedEvent += LastSettlingTimeChangedEvent;
            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = Local.Format(Local.FloatingHealth_Title, connectionName);

            // The title is set before this return, so a hidden window still carries the current
            // connection name.
            if (connectOnlyIfVisible && Visibility != Visibility.Visible)
            {
                return;
            }

            // A second Connect does nothing, so the status handler is not subscribed twice.
            if (_IsConnected)
            {
                return;
            }

            _FloatingAxis.Connect(axis);

            var mData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("MotionSamples");
            // Without index 4 the status handler is never connected and the box shows the
            // unsupported text; _IsConnected is still set so Disconnect clears it.
            if (mData == null || mData.MaxArrayIndex < 4)
            {
                TBOX_LastSettlingTime.Text = Local.FloatingHealth_Unsupported;
            }
            else
            {
                _StatusHandler.Connect(axis, _StatusCommands);
            }

            _IsConnected = true;
        }

        public void Disconnect()
        {
            if (!_IsConnected)
            {
                return;
            }

            _IsConnected = false;

            _StatusHandler.Disconnect(true);
            _FloatingAxis.Clear();
            TBOX_LastSettlingTime.Text = "";
        }

        public void ForceClose()
        {
            // Position and on-top state are saved only here; hiding the window does not persist
            // them.
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData(WindowStr + "_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
            _RealClose = true;
            Close();
        }

        private void SetAxisToControls(string axis)
        {
            _StatusHandler.Axis = axis;
        }

        private void StatusRefreshEnableChanged(bool isEnabled)
        {
            // Dispatcher.Invoke lets this handler run from any thread while the visibility changes
            // happen on the UI thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SP_Main.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
                SP_Disabled.Visibility = isEnabled ? Visibility.Collapsed : Visibility.Visible;
            }));
        }

        private void LastSettlingTimeChangedEvent(SmartTextBoxBase textBox)
        {
            // A value of -1 is shown as N/A instead of being converted.
            if (_SITB_LastSettlingTime.Value == -1)
            {
                TBOX_LastSettlingTime.Text = Local.NA;
                return;
            }

            // Sample count divided by the loop sample rate gives seconds, and times 1000 gives
            // milliseconds: 250 samples at a rate of 16000 give 15.625, shown with three decimals.
            TBOX_LastSettlingTime.Text = (1000 * ((double)_SITB_LastSettlingTime.Value / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate)).ToString("F3");
        }

        private void FloatingWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Every close, including one that only hides, drops the status subscription.
            if (_IsConnected)
            {
                Disconnect();
            }
            if (_RealClose)
            {
                return;
            }
            // Cancelling keeps the window object alive so it can be shown again later.
            e.Cancel = true;
            Hide();
        }

        void IFloatingWindow.Close()
        {
            Close();
        }
    }
}
