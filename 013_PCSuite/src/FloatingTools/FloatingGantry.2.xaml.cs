/*
 * A floating WPF window for tuning a gantry. A PIV handler built for gantry control supplies the
 * main tuning view and the position and velocity filter views, and a status handler pushes live
 * gantry-on and feedback values into controls. Connect rebuilds the axis list, binds the PIV
 * handler to the selected axis and subscribes those status messages. Until then, axis changes and
 * the Enter/Escape shortcuts do nothing. The window is disabled while the handler works and
 * re-enabled when it reports an end or an error; closing only hides it unless ForceClose is used.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using StatusesLib;
using System.Windows.Threading;
using TuningLib.PIV;
using static System.Windows.Visibility;
using static TuningLib.PIV.GantryAxes;
using static TuningLib.PIV.MainToolType;

namespace PCSuite.FloatingTools
{
    public partial class FloatingGantry :IFloatingWindow
    {
        public const string WindowStr = "FloatingGantry";

        private readonly StatusHandler _StatusHandler;
        /// <summary>
        /// Built for the gantry control type, so its MainTool is cast to Gantry in Connect and
        /// UpdateGantryOnState.
        /// </summary>
        private readonly PIV_Handler _PIV_Handler = new PIV_Handler(Types.GantryControl);

        /// <summary>
        /// Created in code as a target for the status handler's "GantryOn" value; its TextChanged
        /// turns that raw value into the ON/OFF text shown on the tool.
        /// </summary>
        private readonly TextBox _GantryOn;

        private bool _IsConnected;
        private bool _RealClose;
        /// <summary>
        /// Set while the axis combo items are rebuilt so that AxisChanged ignores the resulting
        /// selection events.
        /// </summary>
        private bool _IgnoreAxis;

        public string WindowTitle => WindowStr;
        public bool NotForSingleAxis => true;
        public Action<string> OnApplied { get; set; }
        public string Axis { get; set; }

        private string LTuningStr { get; }
        private string YTuningStr { get; }

        private string GAxis => NumbersHelper.ToAxisStr(CBOX_Axis.SelectedIndex);

        public FloatingGantry()
        {
            InitializeComponent();

            var tool = Types.GantryControl;
            var toolName = ToolNameByType(tool);

            CTRL_Disabled.DisabledText = toolName + "\nClick to activate";
            // Starts disabled; the PIV handler's end or error events re-enable it.
            EnableThis(false);

            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingGantry_IsOnTop", false);

            // ----- AXIS
            CBOX_Axis.SelectionChanged += AxisChanged;

            // ----- PIV
            _PIV_Handler.MainTool.ButtonsVisibility = Collapsed;

            _PIV_Handler.DownloadEndedEvent += OnDownloadEndedEvent;
            // Uploads and errors only re-enable the window, while a finished download also reports
            // the applied axis through OnApplied.
            _PIV_Handler.UploadEndedEvent += (sender, args) => EnableThis(true);
            _PIV_Handler.ErrorEvent += (sender, args) => EnableThis(true);
            _PIV_Handler.ApplyCommandStarted += () => EnableThis(false);
            _PIV_Handler.ApplyCommandEnded += () => EnableThis(true);

            // ----- Status handler
            _StatusHandler = new StatusHandler("AlwaysUpdate");

            _GantryOn = new TextBox();
            _GantryOn.TextChanged += UpdateGantryOnState;

            // ----- sub tools
            LTuningStr = toolName + " Linear Tune";
            YTuningStr = toolName + " Yaw Tune";

            TAB_PIV.AddButton(LTuningStr);
            TAB_PIV.AddButton("Pos Filters");
            TAB_PIV.AddButton("Vel Filters");
            TAB_PIV.ButtonClickedEvent += TAB_PIV_Clicked;
            TAB_PIV.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("FloatingGantry_SubTool", LTuningStr));

            // ----- window position
            Loaded += (s,e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));

            // ----- window focus
            Deactivated += (s, e) =>
            {
                // Losing focus shows the "Click to activate" overlay. Activation runs RefreshAll,
                // and the handler's end event then hides the overlay again through
                // EnableThis(true).
                CTRL_Disabled.Visibility = Visible;
                SP_CTRL.Visibility = Hidden;
                EnableThis(false);
            };
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // Runs before the early returns, so the title is updated even when nothing is
            // connected.
            Title = "Floating Window - Gantry" + connectionName;

            if (connectOnlyIfVisible && Visibility != Visible)
                return;

            if (_IsConnected)
                return;

            EnableThis(false);

            // Keeps the user's selection across reconnects and uses the axis argument only while
            // the combo is still empty. For example, if index 2 was selected, it stays 2 unless
            // MaxAxisIdx is below 2, in which case it falls back to 0.
            var currAxis = CBOX_Axis.Items.Count > 0? CBOX_Axis.SelectedIndex : NumbersHelper.ToAxisIdx(axis);

            _IgnoreAxis = true;
            CBOX_Axis.Items.Clear();
            for (int i = 0; i <= MaxAxisIdx; i++)
                CBOX_Axis.Items.Add($"{NumbersHelper.ToAxis(i)} - {AxisType(NumbersHelper.ToAxisStr(i))} Control");
            _IgnoreAxis = false;

            // This raises AxisChanged, but _IsConnected is still false here, so the PIV axis is
            // set by the Connect call below instead.
            CBOX_Axis.SelectedIndex = currAxis <= MaxAxisIdx ? currAxis : 0;

            _PIV_Handler.Connect(GAxis);
            var tool = (Gantry)_PIV_Handler.MainTool;

            // Both feedback entries read the "GantryFdbk" message: field A goes to linear position
            // and field B to yaw.
            _StatusHandler.Connect(axis, new List<MsgToControlArgs>
                                          {
                                              new MsgToControlArgs("GantryOn", _GantryOn, "A"),
                                              new MsgToControlArgs("GantryFdbk", tool.LinearPos, "A"),
                                              new MsgToControlArgs("GantryFdbk", tool.Yaw, "B")
                                          });
            _IsConnected = true;
        }

        public void Disconnect()
        {
            if (!_IsConnected)
                return;

            _PIV_Handler.Disconnect();

            _IsConnected = false;
            EnableThis(false);
        }

        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingGantry_IsOnTop", (CHECKB_OnTop.IsChecked == true).ToString());
            _RealClose = true;
            Close();
        }

        #region ----- Private Methods -----

        private void AxisChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IgnoreAxis || !_IsConnected)
                return;

            // Stays disabled until the PIV handler raises an end or error event for the new axis.
            EnableThis(false);
            _PIV_Handler.Axis = GAxis;

            // The first sub-tool button is labelled for linear or yaw tuning to match the axis
            // type. TAB_PIV_Clicked treats either label as the main tool.
            if (IsLinear(GAxis))
                TAB_PIV.RenameButton(YTuningStr, LTuningStr);
            else
                TAB_PIV.RenameButton(LTuningStr, YTuningStr);
        }

        #endregion

        #region ----- Events -----

        private void FloatingMotionsWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (_RealClose)
                return;

            // Cancelling keeps the window object alive so that it can be shown again. Only
            // ForceClose sets _RealClose and lets it really close.
            e.Cancel = true;
            Hide();
        }

        private void FloatingMotionsWindow_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter applies every value and Escape reloads them from the device, but only while
            // connected.
            if (_IsConnected && e.Key == Key.Return)
                ApplyAll();
            else if (_IsConnected && e.Key == Key.Escape)
                RefreshAll();
        }

        private void FloatingMotionsWindow_OnActivated(object sender, EventArgs e)
        {
            if (_IsConnected)
                RefreshAll();
        }

        private void BTN_RefreshAll_OnClick(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }

        private void BTN_ApplyAll_OnClick(object sender, RoutedEventArgs e)
        {
            ApplyAll();
        }

        private void TAB_PIV_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            if (e.Message == LTuningStr || e.Message == YTuningStr)
                CC_PIV.Content = _PIV_Handler.MainTool;
            else if (e.Message == "Pos Filters")
                CC_PIV.Content = _PIV_Handler.PosFilters;
            else if (e.Message == "Vel Filters")
                CC_PIV.Content = _PIV_Handler.VelFilters;
            CC_PIV.Focus();

            // Remembers the chosen sub-tool so that the constructor can reopen it.
            SettingsHandler.Instance.SetSettingsData("FloatingGantry_SubTool", e.Message);
        }

        private void ApplyAll()
        {
            EnableThis(false);
            _PIV_Handler.ApplyAll();
        }

        private void RefreshAll()
        {
            EnableThis(false);
            _PIV_Handler.RefreshAll();
        }

        private void OnDownloadEndedEvent(object o, SimpleEvent_EventArgs simpleEventEventArgs)
        {
            // OnApplied runs synchronously on the UI thread because the download end event may be
            // raised on another thread.
            if (OnApplied != null)
                Dispatcher.Invoke(DispatcherPriority.Normal,
                                  new Action(() => OnApplied(GAxis)));
            EnableThis(true);
        }

        private void EnableThis(bool isEnabled)
        {
            // Marshals onto the UI thread. Disabling only clears IsEnabled, while enabling also
            // hides the overlay and shows the controls.
            Dispatcher.Invoke(DispatcherPriority.Normal,
                              new Action(() =>
                              {
                                  IsEnabled = isEnabled;
                                  if (isEnabled)
                                  {
                                      CTRL_Disabled.Visibility = Hidden;
                                      SP_CTRL.Visibility = Visible;
                                      CC_PIV.Focus();
                                  }
                              }));
        }

        private void UpdateGantryOnState(object o, TextChangedEventArgs args)
        {
            ((Gantry)_PIV_Handler.MainTool).GantryOn.Text = _GantryOn.Text == "0" ? "OFF" : "ON";
        }

        #endregion
    }
}
