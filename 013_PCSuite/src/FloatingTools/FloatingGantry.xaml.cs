/*
 * Hosts the gantry PIV tuning tool in a floating window that only hides when closed, until
 * ForceClose runs. Connect fills the axis combo, points the PIV handler at the chosen axis and
 * refreshes the gantry statuses. AxisChanged then moves the handler to a new axis and switches the
 * tab label between linear and yaw. Apply, refresh, axis change and losing focus all disable the
 * window first. The handler's upload, download, error and apply-ended events enable it again
 * through EnableThis. The chosen sub-tool tab and the on-top flag are stored in settings under
 * keys that start with WindowStr.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PCSuiteCommons;
using PCSuiteControls;
using GeneralServices;
using GeneralServices.Interfaces;
using StatusesLib;
using QualaTix;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using TuningLib.PIV;
using SyvaZo.Services;

namespace PCSuite.FloatingTools
{
    #region FloatingGantry

    public partial class FloatingGantry : StyledWindow, IFloatingWindow
    {
        public const string WindowStr = "FloatingGantry";

        /// <summary>
        /// Bound to the Gantry tool type; it owns the main tuning view and the filter views that
        /// TAB_PIV_Clicked places into CC_PIV.
        /// </summary>
        private readonly PIV_Handler _PIV_Handler = new PIV_Handler(MainToolType.Types.Gantry);

        private readonly StatusHandler _StatusHandler;
        /// <summary>
        /// Never added to the window. It is handed to RefreshGantryStatuses, and each change to its
        /// text is passed on to SetGantryOnText.
        /// </summary>
        private readonly TextBox _TBOX_GantryOn;
        private bool _IsConnected = false;
        private bool _RealClose = false;

        /// <summary>
        /// Set while Connect rebuilds the combo, because Clear and Add can raise SelectionChanged
        /// while the item list is half built.
        /// </summary>
        private bool _IgnoreAxis = false;

        public FloatingGantry()
        {
            InitializeComponent();

            var gantryStr = MainToolType.ToolNameByType(MainToolType.Types.Gantry);
            CTRL_Disabled.DisabledText = Local.Format(Local.FloatingMotions_DisabledText, gantryStr);

            // The window starts disabled; only a handler event (upload ended, download ended,
            // error or apply ended) turns it back on.
            EnableThis(false);
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(WindowStr + "_IsOnTop", false);
            CBOX_Axis.SelectionChanged += AxisChanged;

            _PIV_Handler.MainTool.ButtonsVisible = false;
            _PIV_Handler.DownloadEndedEvent += OnDownloadEndedEvent;
            _PIV_Handler.UploadEndedEvent += (s, e) => EnableThis(true);
            _PIV_Handler.ErrorEvent += (s, e) => EnableThis(true);
            _PIV_Handler.ApplyCommandStarted += () => EnableThis(false);
            _PIV_Handler.ApplyCommandEnded += () => EnableThis(true);

            _StatusHandler = new StatusHandler("AlwaysUpdate");
            _TBOX_GantryOn = new TextBox();
            _TBOX_GantryOn.TextChanged += (s, e) => Tuning_PIVControl.SetGantryOnText(_TBOX_GantryOn.Text, _PIV_Handler);

            // Both labels must be set before the tab button is added and the stored sub-tool is
            // clicked, because TAB_PIV_Clicked compares tab messages against them.
            LTuningStr = gantryStr + " Linear Tune";
            YTuningStr = gantryStr + " Yaw Tune";
            TAB_PIV.AddButton(LTuningStr, Local.Format(Local.Tab_LTuningStr, gantryStr));
            Tuning_PIVControl.AddFiltersTabs(TAB_PIV);
            TAB_PIV.ButtonClickedEvent += TAB_PIV_Clicked;
            TAB_PIV.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(WindowStr + "_SubTool",
                   LTuningStr));

            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));
            // Losing focus shows the disabled overlay and disables the window. On activation a
            // connected window calls RefreshAll, and the completion events that follow hide the
            // overlay again.
            Deactivated += (s, e) =>
            {
                CTRL_Disabled.Visibility = Visibility.Visible;
                SP_CTRL.Visibility = Visibility.Hidden;
                EnableThis(false);
            };
        }

        #region IFloatingWindow

        public string WindowTitle { get { return WindowStr; } }

        public bool NotForSingleAxis { get { return true; } }

        public Action<string> OnApplied { get; set; } = null;

        public string Axis { get; set; }

        private string LTuningStr { get; }

        private string YTuningStr { get; }

        /// <summary>
        /// Converts the combo's selected index into an axis string, so the result always follows
        /// the current selection.
        /// </summary>
        private string GAxis { get { return SyvaZoAxisHelper.ToAxisStr(CBOX_Axis.SelectedIndex); } }

        /// <summary>
        /// The title is updated even when the method returns early. A second Connect while already
        /// connected changes nothing else.
        /// </summary>
        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = Local.Format(Local.FloatingWindow_GantryTitle, connectionName);

            if (connectOnlyIfVisible && Visibility != System.Windows.Visibility.Visible) return;
            if (_IsConnected) return;

            EnableThis(false);
            // Keeps the user's choice on a reconnect because Disconnect leaves the items in place;
            // on the first connect the combo is empty, so the index comes from the axis argument.
            var idx = (CBOX_Axis.Items.Count > 0) ? CBOX_Axis.SelectedIndex : SyvaZoAxisHelper.ToAxisIdx(axis);
            _IgnoreAxis = true;
            //  Init the combobox
            CBOX_Axis.Items.Clear();
            for (var axisIdx = 0; axisIdx <= GantryAxes.MaxAxisIdx; axisIdx++)
                CBOX_Axis.Items.Add($"{SyvaZoAxisHelper.ToAxis(axisIdx)} - {GantryAxes.AxisType(SyvaZoAxisHelper.ToAxisStr(axisIdx))} Control");
            _IgnoreAxis = false;
            // An index beyond MaxAxisIdx falls back to 0. AxisChanged returns early here because
            // _IsConnected is still false, so Connect passes the axis to the handler itself.
            CBOX_Axis.SelectedIndex = ((idx <= GantryAxes.MaxAxisIdx) ? idx : 0);

            _PIV_Handler.Connect(GAxis);
            Tuning_PIVControl.RefreshGantryStatuses(_PIV_Handler, _StatusHandler, _TBOX_GantryOn, GAxis);

            _IsConnected = true;
        }

        /// <summary>
        /// Does nothing when not connected. The combo items are kept so that the next Connect
        /// reselects the same axis.
        /// </summary>
        public void Disconnect()
        {
            if (!_IsConnected) return;
            _PIV_Handler.Disconnect();
            _IsConnected = false;
            EnableThis(false);
        }

        /// <summary>
        /// Saves the position and the on-top flag, then sets _RealClose so that the closing handler
        /// lets the window really close.
        /// </summary>
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData(WindowStr + "_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());

            _RealClose = true;
            Close();
        }
        #endregion

        #region Handlers

        /// <summary>
        /// Ignored during a combo rebuild or while disconnected. Otherwise the window is disabled
        /// and depends on the handler's events to enable it again; a linear axis shows the linear
        /// tab label, any other axis the yaw label.
        /// </summary>
        private void AxisChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IgnoreAxis || !_IsConnected) return;

            EnableThis(false);
            _PIV_Handler.Axis = GAxis;
            Tuning_PIVControl.RefreshGantryStatuses(_PIV_Handler, _StatusHandler, _TBOX_GantryOn, GAxis);

            if (GantryAxes.IsLinear(GAxis))
                TAB_PIV.RenameButton(YTuningStr, LTuningStr, Local.Format(Local.Tab_LTuningStr, MainToolType.ToolNameByType(MainToolType.Types.Gantry)));
            else
                TAB_PIV.RenameButton(LTuningStr, YTuningStr, Local.Format(Local.Tab_YTuningStr, MainToolType.ToolNameByType(MainToolType.Types.Gantry)));
        }

        /// <summary>
        /// Any close that does not come through ForceClose is cancelled and the window is hidden,
        /// so the connection and tuning state are kept.
        /// </summary>
        private void FloatingMotionsWindow_OnClosing(object sender, CancelEventArgs e)
        {
            if (_RealClose) return;

            e.Cancel = true;
            Hide();
        }

        /// <summary>
        /// Handled in the preview stage so that Return applies and Escape refreshes before the
        /// focused control can consume the key; both only work when connected.
        /// </summary>
        private void FloatingMotionsWindow_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_IsConnected && e.Key == Key.Return)
                ApplyAll();

            else if (_IsConnected && e.Key == Key.Escape)
                RefreshAll();
        }

        private void FloatingMotionsWindow_OnActivated(object sender, EventArgs e)
        {
            if (_IsConnected) RefreshAll();
        }

        private void BTN_RefreshAll_OnClick(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }

        private void BTN_ApplyAll_OnClick(object sender, RoutedEventArgs e)
        {
            ApplyAll();
        }

        /// <summary>
        /// A message that matches no known tab leaves the current content in place, but it is still
        /// stored as the sub-tool to restore.
        /// </summary>
        private void TAB_PIV_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            if (e.Message == LTuningStr || e.Message == YTuningStr)
                CC_PIV.Content = _PIV_Handler.MainTool;

            else if (e.Message == "Pos Filters")
                CC_PIV.Content = _PIV_Handler.PosFilters;

            else if (e.Message == "Vel Filters")
                CC_PIV.Content = _PIV_Handler.VelFilters;

            else if (e.Message == "FF Filters")
                CC_PIV.Content = _PIV_Handler.FFFiltersAct;

            CC_PIV.Focus();
            SettingsHandler.Instance.SetSettingsData(WindowStr + "_SubTool", e.Message);
        }
        #endregion

        #region Actions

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
        #endregion

        #region Helpers

        /// <summary>
        /// OnApplied receives the current axis on the UI thread, and only after that is the window
        /// enabled again.
        /// </summary>
        private void OnDownloadEndedEvent(object o, SimpleEvent_EventArgs simpleEventEventArgs)
        {
            if (OnApplied != null)
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => OnApplied(GAxis)));
            EnableThis(true);
        }

        /// <summary>
        /// The synchronous Invoke lets this run from any thread. Disabling only clears IsEnabled,
        /// while enabling also hides the overlay, shows SP_CTRL and puts focus on the tool.
        /// </summary>
        private void EnableThis(bool isEnabled)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                IsEnabled = isEnabled;
                
                if (isEnabled)
                {
                    CTRL_Disabled.Visibility = Visibility.Hidden;
                    SP_CTRL.Visibility = Visibility.Visible;
                    CC_PIV.Focus();
                }
            })); 
        }
        #endregion
    }
    #endregion
}
