/*
 * A WPF configuration page that builds one status panel and one "show" checkbox for each axis port
 * the device identity reports, and drives those panels through connect, cancel, apply and
 * disconnect. Connect builds panels only when the identity reports a Central-i master; otherwise a
 * notice replaces the main grid. Checkbox states are restored from settings on Connect and saved
 * on Disconnect, and each checkbox shows or hides its panel and connects or disconnects it. Apply
 * and Connect All first run a device-type validation and then continue in callbacks that act on
 * the panels only if validation passed; Disconnect All runs a motors-off task whose completion
 * sends a disconnect command to every panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using StatusesLib;

namespace ConfigurationLib.Centrali
{
    /// <summary>
    /// Interaction logic for CentraliMain.xaml
    /// </summary>
    public partial class CentraliMain : IConfiguration, ISnapshotPage
    {
        #region Members

        public event SimpleEvent ErrorEvent
        {
            add { }
            remove { }
        }
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;

        public Action<string> RequestAxisChange;

        public const string CiStr = "Central-i";

        /// <summary>
        /// The two lists are index-aligned: checkbox i belongs to status panel i. InitControls
        /// fills both in the same loop, and ShowCBOnClick maps a checkbox to its panel through that
        /// shared index.
        /// </summary>
        private readonly List<CheckBox> _ShowCheckBoxes = new List<CheckBox>();
        private readonly List<CentraliStatuses> _CentraliStatuses = new List<CentraliStatuses>();

        private readonly Thickness _ShowCBMargin = new Thickness(5, 5, 0, 10);
        private readonly Thickness _SatusMargin = new Thickness(10, 0, 0, 0);
        private readonly TurnOffActiveMotors _MotorsOff = new TurnOffActiveMotors();
        private readonly ValidateDeviceAndAmpTypes _GetDeviceTypes = new ValidateDeviceAndAmpTypes();

        private string _Axis;
        /// <summary>
        /// Watches whether status refresh is enabled; its change event drives SetDisabledText,
        /// which swaps between the notice and the main grid.
        /// </summary>
        private readonly StatusHandler _Dummy = new StatusHandler("UpdateRate_Centrali");

        #endregion Members

        #region Constructors

        public CentraliMain()
        {
            InitializeComponent();
            // Subscribed once, here in the constructor. The handler walks the panel list at the
            // moment the task ends, so it also reaches panels that InitControls built later.
            _MotorsOff.TaskEndedMotorsOff += () =>
            {
                foreach (var statuse in _CentraliStatuses)
                    statuse.SendDisconnectCommand();
            };
            _Dummy.StatusRefreshEnableChanged += SetDisabledText;
        }

        #endregion Constructors

        #region IConfiguration

        public void Connect(string axis)
        {
            // The setter marks the matching status panel active, but it runs before InitControls
            // rebuilds the panels, so it is set again once the panels exist.
            Axis = axis;
            SetDisabledText(true);
            // For a non-master the notice is already showing, so the method stops before enabling
            // the buttons or building any panels.
            if (!CommAPIWrapper.IdentityContainer.IsCiMaster)
                return;
            BTN_ConnectAll.IsEnabled = true;
            BTN_DisconnectAll.IsEnabled = true;
            _Dummy.Connect(axis, new List<MsgToControlArgs>());

            var unitStat = CommAPIWrapper.IdentityContainer.UnitStat;

            var getData = CommAPIWrapper.Instance.MessagesContainer.GetDataFromMnemonic("CiIdentity");
            LBL_Comm.Visibility = LBL_Varnt.Visibility = getData.MaxArrayIndex >= 22 ? Visibility.Visible : Visibility.Collapsed;
            InitControls(CommAPIWrapper.IdentityContainer.NumberOfAxes);
            Axis = axis;
            // Shows the first active error from the unit status as a warning, or clears the text
            // when there is none.
            var stat2 = UnitStatHandler.ResolveFirstActiveError(unitStat);
            TBLOCK_UnitStat.Text = stat2 != null ? "Warning! " + stat2.ShortErr : "";
            // This must follow InitControls because it indexes the new checkboxes. A port with no
            // stored setting defaults to false, which overrides the IsChecked = true set in
            // InitControls and leaves that port hidden and disconnected.
            LoadCheckedPorts();
        }

        public void Disconnect()
        {
            foreach (var statuse in _CentraliStatuses)
                statuse.Disconnect();
            // Saving must come before InitControls(0) clears the checkboxes; in the reverse order
            // nothing would be saved.
            SaveCheckedPorts();
            InitControls(0);
            _Dummy.Disconnect(true);
        }

        public bool IsDataChanged()
        {
            // True when any panel reports that it cannot exit the tool, i.e. it still holds
            // unapplied changes.
            return _CentraliStatuses.Any(d => !d.IsCanExitTool);
        }

        public void RefreshAll()
        {
            foreach (var statuse in _CentraliStatuses)
            {
                statuse.CancelChanges();
            }
            if (UploadEndedEvent != null)
                UploadEndedEvent(this, new SimpleEvent_EventArgs());
        }

        public void ApplyAll()
        {
            // Validation runs with the flag set to false, and ContinueApplyAll receives its
            // result.
            _GetDeviceTypes.StartWork(ContinueApplyAll, _CentraliStatuses, false);
        }

        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                // Exactly one panel becomes active: the one whose list index equals the axis
                // index. For example, index 1 activates panel 1 and deactivates all the others; an
                // index matching no panel leaves every panel inactive.
                var axisIdx = _Axis.ToAxisIdx();

                for (int i = 0; i < _CentraliStatuses.Count; i++)
                    _CentraliStatuses[i].SetIsActive(i == axisIdx);
            }
        }

        #endregion IConfiguration

        #region ISnapshotPage

        public void AppendSnapshotParams(SnapshotParams p)
        {
        }

        #endregion ISnapshotPage

        #region Private Methods

        private void ContinueApplyAll(bool allGood)
        {
            if (allGood)
            {
                foreach (var statuse in _CentraliStatuses)
                {
                    statuse.ApplyChanges();
                }
            }
            // Raised whether or not validation passed, so a listener cannot tell from this event
            // alone that changes were applied.
            if (DownloadEndedEvent != null)
                DownloadEndedEvent(this, new SimpleEvent_EventArgs());
        }

        private void ContinueConnectAll(bool allGood)
        {
            // Re-enables the page that BTN_ConnectAll_OnClick disabled, whatever the validation
            // result. The call goes through the dispatcher so the change runs on the UI thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { IsEnabled = true; }));

            if (allGood)
            {
                foreach (var statuse in _CentraliStatuses)
                {
                    statuse.SendConnectCommand();
                }
            }
        }

        private void SetDisabledText(bool isStatusEnabled)
        {
            string text = CommAPIWrapper.IdentityContainer.IsCiMaster ? "Status display is disabled.\nRefer to the Manage/Preferences tool" : "This window is applicable only for\nCentral-i Master products";
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                // The notice replaces the grid when the product is not a master or when status
                // refresh is turned off; the text chosen above explains which case applies.
                if (!CommAPIWrapper.IdentityContainer.IsCiMaster || !isStatusEnabled)
                {
                    CTRL_Notice.DisabledText = text;
                    CTRL_Notice.Visibility = Visibility.Visible;
                    GRID_Main.Visibility = Visibility.Collapsed;
                }
                else
                {
                    CTRL_Notice.Visibility = Visibility.Collapsed;
                    GRID_Main.Visibility = Visibility.Visible;
                }
            }));
        }

        /// <summary>
        /// Rebuilds everything from scratch, so a count of 0 simply empties the page. Panels start
        /// collapsed while their checkboxes start checked; the two stay out of step until
        /// LoadCheckedPorts replays each checkbox state.
        /// </summary>
        private void InitControls(int numOfPorts)
        {
            _ShowCheckBoxes.Clear();
            SPANEL_Show.Children.Clear();

            _CentraliStatuses.Clear();
            DP_Statuses.Children.Clear();

            for (int i = 0; i < numOfPorts; i++)
            {
                var portStr = i.ToAxisStr();

                CheckBox checkBox = new CheckBox()
                {
                    Content = portStr,
                    Margin = _ShowCBMargin,
                    IsChecked = true
                };
                checkBox.Click += ShowCBOnClick;
                _ShowCheckBoxes.Add(checkBox);
                SPANEL_Show.Children.Add(checkBox);

                var statuse = new CentraliStatuses
                {
                    Visibility = Visibility.Collapsed,
                    Margin = _SatusMargin,
                    Port = portStr,
                    IsPortMain = i < CommAPIWrapper.IdentityContainer.NumOfServoAxes,
                };

                // Forwards a panel's axis-change request to the page's RequestAxisChange, if
                // anyone has set it.
                statuse.RequestAxisChange += (requestedPort) =>
                {
                    if (RequestAxisChange != null)
                        RequestAxisChange(requestedPort);
                };

                _CentraliStatuses.Add(statuse);
                DP_Statuses.Children.Add(statuse);
            }
        }

        private void SaveCheckedPorts()
        {
            // Stores one setting per port as "True" or "False"; a null IsChecked is saved as
            // False.
            for (int i = 0; i < _ShowCheckBoxes.Count; i++)
                SettingsHandler.Instance.SetSettingsData(String.Format("Centrali_ShowPort_{0}", i.ToAxis()), (_ShowCheckBoxes[i].IsChecked == true).ToString());
        }

        private void LoadCheckedPorts()
        {
            for (int i = 0; i < _ShowCheckBoxes.Count; i++)
            {
                _ShowCheckBoxes[i].IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(String.Format("Centrali_ShowPort_{0}", i.ToAxis()), false);
                // Calling the click handler directly applies the restored state, setting both
                // visibility and the panel's connection. The handler never reads its event args,
                // so passing null is fine here.
                ShowCBOnClick(_ShowCheckBoxes[i], null);
            }
        }

        private void ShowCBOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            var sourceCheckBox = ((CheckBox)sender);
            var sourceIndex = _ShowCheckBoxes.IndexOf(sourceCheckBox);

            if (sourceCheckBox.IsChecked == true)
            {
                _CentraliStatuses[sourceIndex].Visibility = Visibility.Visible;
                _CentraliStatuses[sourceIndex].Connect();
            }
            else
            {
                _CentraliStatuses[sourceIndex].Visibility = Visibility.Collapsed;
                _CentraliStatuses[sourceIndex].Disconnect();
            }
        }

        #endregion Private Methods

        #region Event Handlers

        private void BTN_ConnectAll_OnClick(object sender, RoutedEventArgs e)
        {
            // The page stays disabled until ContinueConnectAll re-enables it.
            IsEnabled = false;
            _GetDeviceTypes.StartWork(ContinueConnectAll, _CentraliStatuses, true);
        }

        private void BTN_DisconnectAll_OnClick(object sender, RoutedEventArgs e)
        {
            // After the user confirms and the motors are off, the TaskEndedMotorsOff handler set
            // up in the constructor sends the disconnect commands.
            _MotorsOff.Start(CiStr, null, "Disconnecting will set the motors to Disabled.\nContinue?");
        }

        #endregion Event Handlers
    }
}
