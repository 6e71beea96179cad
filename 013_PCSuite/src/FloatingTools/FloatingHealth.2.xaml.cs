/*
 * Shows one health value, the last settling time, for a selected axis. A StatusHandler polls the
 * "MotionSamples[4]" channel into a SmartIntTextBox created in code, whose change event converts
 * the sample count to milliseconds with the current loop sample rate and writes it to the visible
 * text box. A FloatingAxis helper drives the axis controls and pushes the chosen axis to the
 * status handler through SetAxisToControls. Connect first checks that the channel exists with at
 * least five elements and otherwise shows "Unsupported" without polling. Closing hides the window
 * unless ForceClose was called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using StatusesLib;
using PCSuiteCommons.CustomControls;

using PCSuiteCommons;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingHealth.xaml
    /// </summary>
    public partial class FloatingHealth : Window, IFloatingWindow
    {
        #region Ctor,Init

        public const string WindowStr = "FloatingHealthStatuses";
        public string WindowTitle { get { return WindowStr; } }
        public bool NotForSingleAxis { get { return false; } }
        public string Axis
        {
            get { return _Axis; }
            set 
            { 
                _Axis = value;
                // Also tells FloatingAxis, so its controls follow the axis set from outside.
                _FloatingAxis.PCSuiteAxisChanged(value);
            }
        }
        private string _Axis;

        private readonly StatusHandler _StatusHandler;
        private readonly List<MsgToControlArgs> _StatusCommands;
        /// <summary>
        /// Value sink the status handler writes into; IsPosOnly false lets it hold negative values
        /// such as the -1 handled in LastSettlingTimeChangedEvent.
        /// </summary>
        private readonly SmartIntTextBox _SITB_LastSettlingTime = new SmartIntTextBox() { IsPosOnly = false };
        private readonly FloatingAxis _FloatingAxis;

        private bool _IsConnected = false;

        public FloatingHealth()
        {
            _StatusHandler = new StatusHandler("UpdateRate_StatusTools");
            InitializeComponent();
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis, SetAxisToControls);
            _StatusCommands = new List<MsgToControlArgs>()
                {
                    new MsgToControlArgs("MotionSamples[4]",_SITB_LastSettlingTime),
                };

            // Combining the delegate keeps any handlers already assigned to
            // StatusRefreshEnableChanged.
            _StatusHandler.StatusRefreshEnableChanged = _StatusHandler.StatusRefreshEnableChanged + StatusRefreshEnableChanged;
            _SITB_LastSettlingTime.DataChangedEvent += LastSettlingTimeChangedEvent;

            Loaded += (s, e) =>
            {
                WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, this.GetVisualChild(0));
            };
        }
        #endregion

        #region PUBLIC - Connect/Disconnect

        /// <summary>
        /// Later calls while connected only update the title. If the channel is missing, polling
        /// never starts but the window still counts as connected, so Disconnect still clears the
        /// controls.
        /// </summary>
        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = "Floating Window - Health Statuses" + connectionName;
            if (connectOnlyIfVisible && Visibility != Visibility.Visible) { return; }
            if (_IsConnected) { return; }

            _FloatingAxis.Connect(axis);
            // Not supported in olt controllers
            string lastSettlingTimeStr = "MotionSamples".ToUpper();
            // The lookup key is upper-cased before searching MnemonicToData. MaxArrayIndex must be
            // at least 4 because element [4] is the one polled.
            if (!SyvaZo.CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(lastSettlingTimeStr) || //doesn't have the Last Settling Time channel
                SyvaZo.CommAPIWrapper.MessagesContainer.MnemonicToData[lastSettlingTimeStr].MaxArrayIndex < 4) //doesn't have enough channels in that data ([4] is 'Last Settling Time')
            {
                TBOX_LastSettlingTime.Text = "Unsupported";
            }
            else
            {
                _StatusHandler.Connect(axis, _StatusCommands);
            }
            _IsConnected = true;
        }

        public void Disconnect()
        {
            if (!_IsConnected) { return; }
            _IsConnected = false;
            // Polling stops before the axis controls and text are cleared, so no late update
            // refills them.
            _StatusHandler.Disconnect(true);
            _FloatingAxis.Clear();

            TBOX_LastSettlingTime.Text = "";
        }

        #endregion

        #region PUBLIC - FORCE close due to app closing, also note that general Closing event is set to this same function

        /// <summary>
        /// Unlike the error log window, there is no timer to stop; _RealClose lets the Closing
        /// handler proceed instead of hiding.
        /// </summary>
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingHealthStatuses_IsOnTop", (CHECKB_OnTop.IsChecked == true) + "");

            _RealClose = true;
            Close();
        }
        private bool _RealClose = false;

        #endregion


        #region PRIVATE - Window events

        private void SetAxisToControls(string axis)
        {
            _StatusHandler.Axis = axis;
        }

        private void StatusRefreshEnableChanged(bool isEnabled)
        {
            // Swaps the main panel for the disabled notice through the Dispatcher, so it works
            // whatever thread raises the callback.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
            {
                SP_Main.Visibility = isEnabled ? Visibility.Visible : Visibility.Collapsed;
                SP_Disabled.Visibility = isEnabled ? Visibility.Collapsed : Visibility.Visible;
            }));
        }

        private void LastSettlingTimeChangedEvent(SmartIntTextBox sitb)
        {
            //the TBOX we got is already in samples because the status handler floor
            if (_SITB_LastSettlingTime.Value == -1)
            {
                TBOX_LastSettlingTime.Text = "NA";
                return;
            }
            // Example: 2500 samples at a 5000 Hz loop rate gives 1000 * (2500 / 5000.0) = 500.000
            // ms. The double cast keeps counts smaller than the rate from truncating to 0.
            double timeMs = 1000 * (_SITB_LastSettlingTime.Value / (double)SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate);
            TBOX_LastSettlingTime.Text = timeMs.ToString("F3");
        }

        /// <summary>
        /// Always disconnects, then cancels and hides unless ForceClose set _RealClose, keeping the
        /// instance for reuse.
        /// </summary>
        private void FloatingWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (_IsConnected) { Disconnect(); }
            if (_RealClose) { return; }  //Actual app close has been noted, close the window by hiding it
            e.Cancel = true;
            Hide();
        }


        #endregion

        void IFloatingWindow.Close()
        {
            Close();
        }
    }
}
