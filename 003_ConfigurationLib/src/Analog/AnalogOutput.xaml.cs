/*
 * A WPF user control that edits one analog output at a time (mode, shifts, port and offset) for
 * the current axis and moves those values to and from the device through DataControlsSync. Connect
 * works out how many outputs exist. On a CI master it asks the remote unit through RemoteUnitID
 * and continues in GotCiData; otherwise it reads the size of the AOutPort message. Both paths end
 * in ContinueConnect, which fills the output combo box and raises a follow-up chosen by
 * _RefreshReason. The mode value is either 0 (direct command) or the CAN description of a
 * parameter picked in the parameter selector.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using SyvaZo.Services;
using SyvaZo;
using ConfigurationLib.Centrali;
using DataRecLib;
using DataRecLib.Models;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using PCSuiteControls.ParameterSelection;
using StatusesLib;


namespace ConfigurationLib.Analog
{
    /// <summary>
    /// Interaction logic for AnalogOutput.xaml
    /// </summary>
	public partial class AnalogOutput : UserControl, ISnapshotPage
	{
	    public event SimpleEvent ConnectEnded;
	    public event SimpleEvent SetAxisEnded;
	    public event SimpleEvent UploadEndedEvent;
	    public event SimpleEvent DownloadEndedEvent;
	    public event SimpleEvent ErrorEvent;

	    /// <summary>
	    /// Set to true by the DataControlsSync change callback or by choosing direct command.
	    /// Cleared after every upload, download or disconnect.
	    /// </summary>
	    public bool IsDataChanged { get; private set; }

	    public string Axis
	    {
	        // On a CI master, SetAxisEnded is not raised here; it comes later from
	        // ContinueConnect, once the remote unit data has been fetched.
	        set
	        {
	            _Axis = value;
                
                if (CommAPIWrapper.IdentityContainer.IsCiMaster)
	            {
	                SetCiState();
	                GetCiData(RefreshReason.AxisChanged);
	            }
	            else
	                SetAxisEnded?.Invoke(this, new SimpleEvent_EventArgs());
	        }
	        get => _Axis;
	    }

	    private readonly ParameterSelectionM _ParamSelectM = new("Source:", false);
	    private readonly List<MsgToControlArgs> _Commands = new();
	    /// <summary>
	    /// Not part of the XAML layout; it holds the AOutMode value that the radio buttons and
	    /// parameter selector write, and DataControlsSync syncs it like a visible control.
	    /// </summary>
	    private readonly SmartIntTextBox _SITB_AOutMode = new();

	    private readonly RemoteUnitID _RemoteUnitID = new(false);
	    private readonly AllModeAllAxesGetter _AllModeAllAxesGetter = new();
	    /// <summary>
	    /// Writes the per-port mode values that the user accepts in ContinueApplyAllForMaster, then
	    /// continues in SentNonZeroModes.
	    /// </summary>
	    private readonly BulkSender _NonZeroModeSetter = new(true);

	    public const string AOutMode = "AOutMode";

        private const string AOutStr = "Analog Outputs";

	    /// <summary>
	    /// Stored before an asynchronous refresh so that ContinueConnect knows whether to raise
	    /// SetAxisEnded, raise ConnectEnded or upload silently.
	    /// </summary>
	    private RefreshReason _RefreshReason;
	    private string _Axis;

	    private readonly DataControlsSync _DataControlsSync;

        private int _NumberOfOutputs;
	    private int _AnalogOutputNumber;
	    /// <summary>
	    /// Suppresses the selection and radio-button handlers while the code itself changes the
	    /// controls.
	    /// </summary>
	    private bool _IsInitializing;
	    /// <summary>
	    /// When true, the next finished upload updates the UI but does not raise UploadEndedEvent.
	    /// </summary>
	    private bool _IgnoreUploadEnded;
	    /// <summary>
	    /// Becomes true only after an upload completes, so remote connection changes refetch data
	    /// only once values have been shown.
	    /// </summary>
	    private bool _Connected;

	    /// <summary>
	    /// Null when the hardware database fails its integrity check, in which case no hardware
	    /// info is shown.
	    /// </summary>
	    private Dictionary<int, IOInfo> _HwInfo;

        public AnalogOutput()
		{
			InitializeComponent();

            CTRL_ParamSelectV.DataContext = new ParameterSelectionVM(_ParamSelectM);
		    _ParamSelectM.MessageChangedEvent += MessageChangedEventHandler;
		    _DataControlsSync = new DataControlsSync(AOutStr, () => { IsDataChanged = true; });
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += (sender, args) => ErrorEvent?.Invoke(this, args);
            _RemoteUnitID.OnDone += GotCiData;
            _AllModeAllAxesGetter.ErrorEvent += (sender, args) => ErrorEvent?.Invoke(this, args);
            _AllModeAllAxesGetter.JobsDoneEvent += ContinueApplyAllForMaster;
            _NonZeroModeSetter.OnDone += SentNonZeroModes;

            TBLOCK_RemoteDis.Visibility = Visibility.Collapsed;
		    // Events for other ports are ignored; data is refetched only after a successful
		    // upload.
		    CiInfoHandler.Instance.RemoteUnitConnectionStateChanged += (port, status) =>
		    {
		        if (port != Axis)
		            return;

		        SetCiState();
				if (_Connected)
		        {
					GetCiData(RefreshReason.RemoteStateChanged);
				}
			};
		}

        public void Connect(string axis)
        {
            // Writes the field directly rather than through the Axis setter, so no CI refresh or
            // SetAxisEnded is triggered here.
            _Axis = axis;
            SITB_AOutPort.IsEnabled = true;
            _ParamSelectM.Connect(Axis);


		    if (CommAPIWrapper.IdentityContainer.IsCiMaster)
		    {
		        SetCiState();
		        GetCiData(RefreshReason.Connecting);
                return;
		    }

		    _RemoteUnitID.SetForController(CommAPIWrapper.IdentityContainer.ProductType,
		        CommAPIWrapper.IdentityContainer.ProductVariant);

		    var msgData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("AOutPort");
		    // For example, an array message with MaxArrayIndex 4 gives 4 outputs, a non-array
		    // message gives 1, and a missing message gives 0.
		    _NumberOfOutputs = msgData != null ? msgData.IsArray ? msgData.MaxArrayIndex : 1 : 0;
		    _RefreshReason = RefreshReason.Connecting;
		    // On this path ContinueConnect runs synchronously, so ConnectEnded is raised before
		    // Connect returns.
		    ContinueConnect();
		}

		public void Disconnect()
		{
		    _Connected = false;
            _ParamSelectM.Disconnect();
            _DataControlsSync.ClearControls();
            ClearUI();
            IsDataChanged = false;
        }

        public void RefreshAll()
		{
            // Passing false means UploadEndedEvent is raised when the upload finishes.
            StartUploading(false);
		}

        public void ApplyAll()
		{
            if (!_ParamSelectM.IsValid)
            {
                ModalDialogHandler.Instance.Show(AOutStr, "The selected index is out of the range for the parameter");
                ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs());
                return;
            }

            // On a master, the modes of all axes are collected first, and
            // ContinueApplyAllForMaster continues when the getter's JobsDoneEvent fires; Axis[0]
            // is the first character of the axis string.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
                _AllModeAllAxesGetter.BeginProcess(AOutMode, "CiIdentity[9]", Axis[0], null);
            else
                StartDownloading();
        }

        /// <summary>
        /// Only the array form adds parameters; MaxArrayIndex 2 yields eight names, AOutMode[1],
        /// AOutShifts[1], AOutPort[1], AOutOffset[1], and then the same four with index 2.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
        {
            var msgData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("AOutPort");
            if (msgData != null)
            {
                if (msgData.IsArray)
                {
                    var outputs = new List<string>();
                    for (var i = 1; i <= msgData.MaxArrayIndex; i++)
                    {
                        outputs.Add($"{AOutMode}[{i}]");
                        outputs.Add($"AOutShifts[{i}]");
                        outputs.Add($"AOutPort[{i}]");
                        outputs.Add($"AOutOffset[{i}]");
                    }
                    p.AppendParams(outputs);
                }
            }
        }

        private void ContinueApplyAllForMaster()
        {
            var nonZeroModeList = _AllModeAllAxesGetter.GetUnusedNonZeroData();
            if (nonZeroModeList.Count > 0)
            {
                var msg = AllModeAllAxesGetter.PortNonZeroVals.GetNonZeroMsg(nonZeroModeList, AOutMode);
                // Left writes the listed values and downloads only after they succeed; Right
                // downloads without writing them; any other answer ends the apply with a cancel
                // message.
                switch (ModalDialogHandler.Instance.ShowYesNoCancel(AOutStr, msg))
                {
                    case EButtons.Left:
                        var values = new List<string>();
                        foreach (var nonZeroList in nonZeroModeList)
                        {
                            for (int i = 0; i < nonZeroList.NonZeroIndex.Count; i++)
                            {
                                // For example, Port X with NonZeroIndex [3] and ValueToSet [0]
                                // produces "XAOutMode[3]=0".
                                values.Add($"{nonZeroList.Port}{AOutMode}[{nonZeroList.NonZeroIndex[i]}]={nonZeroList.ValueToSet[i]}");
                            }
                        }
                        _NonZeroModeSetter.Send(values);
                        break;

                    case EButtons.Right:
                        StartDownloading();
                        break;
                    default:
                        DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs("Apply all canceled"));
                        break;
                }
            }
            else
                StartDownloading();
        }

        private void SentNonZeroModes(List<SyvaZoEventArgs> results, string error)
        {
            // Any non-empty error stops the apply before the download and is reported through
            // DownloadEndedEvent, not ErrorEvent.
            if (!string.IsNullOrEmpty(error))
            {
                DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs("Failed setting hidden AOutMode to '0'"));
                return;
            }

            StartDownloading();
        }

        private void GetCiData(RefreshReason refreshReason)
        {
            // The reason must be stored before Refresh, because GotCiData passes control to
            // ContinueConnect, which reads it.
            _RefreshReason = refreshReason;
            _RemoteUnitID.Refresh(Axis);
        }

        private void GotCiData()
        {
            // A failed remote query counts as zero outputs, so ContinueConnect hides the controls.
            if (_RemoteUnitID.IsError)
                _NumberOfOutputs = 0;
            else
            {
                _NumberOfOutputs = CiCommons.NumOfAnalogOutputs(_RemoteUnitID);
                // A mismatch is only written to the history; the table count is still used.
                if (CiCommons.ValidateTables(_RemoteUnitID.RemoteConnected) &&
                    _NumberOfOutputs != _RemoteUnitID.NumOfAOut)
                    ModalDialogHandler.Instance.AddToHistory(AOutStr,
                        $"Outputs Table ({_NumberOfOutputs}) and Actual ({"CiIdentity[9]"}={_RemoteUnitID.NumOfAOut}) mismatch!");
            }

            // ContinueConnect changes controls, so it is run on the control's dispatcher thread.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action) (() => ContinueConnect()));
        }

        private void ContinueConnect()
        {
            var productHwInfo = HWInfoHandler.GetProductHWInfo(_RemoteUnitID);
            _HwInfo = productHwInfo?.AOutputs;
            if (!HWInfoHandler.VerifyDbIntegrity(_NumberOfOutputs, _HwInfo))
            {
                HWInfoHandler.ShowIntegrityError("#Analog Outputs");
                _HwInfo = null;

            }

            // Setting SelectedIndex below fires SelectionChanged, which builds the commands but,
            // because of this flag, skips the upload.
            _IsInitializing = true;

            CBOX_OutputNumber.Items.Clear();
            for (int i = 1; i <= _NumberOfOutputs; i++)
            {
                CBOX_OutputNumber.Items.Add(i.ToString());
            }
            CBOX_OutputNumber.SelectedIndex = 0;
            _IsInitializing = false;

            if (_NumberOfOutputs == 0)
            {
                SP_Controls.Visibility = Visibility.Collapsed;
                TBLOCK_Note.Text = $"Connected {(CommAPIWrapper.IdentityContainer.IsCiMaster ? "remote unit" : "controller")} does not include analog outputs";
            }
            else
            {
                SP_Controls.Visibility = Visibility.Visible;
                TBLOCK_Note.Text = $"(When an analog output is used to connect to an external {(CommAPIWrapper.IdentityContainer.IsCiMaster ? "3rd party" : "")} analog amplifier, the settings here have no effect.)";
            }

            // Any other reason raises nothing.
            switch (_RefreshReason)
            {
                case RefreshReason.AxisChanged:
                    SetAxisEnded?.Invoke(this, new SimpleEvent_EventArgs());
                    break;

                case RefreshReason.Connecting:
                    ConnectEnded?.Invoke(this, new SimpleEvent_EventArgs());
                    break;

                case RefreshReason.RemoteStateChanged:
                    StartUploading(true);
                    break;
            }
        }

        private void SetCiState()
        {
            if (Axis == null)
                return;

            // The connection check uses only the first character of the axis; when disconnected,
            // the note is hidden, the remote-disconnected text is shown and the port cannot be
            // edited.
            var isMasterConnected = CiInfoHandler.Instance.IsPortConnected(Axis[0]);
            TBLOCK_Note.Visibility = isMasterConnected ? Visibility.Visible : Visibility.Collapsed;
            TBLOCK_RemoteDis.Visibility = isMasterConnected ? Visibility.Collapsed : Visibility.Visible;
            SITB_AOutPort.IsEnabled = isMasterConnected;
        }

        private void StartUploading(bool ignoreUploadEnded)
        {
            _IgnoreUploadEnded = ignoreUploadEnded;
            _DataControlsSync.StartUploading(Axis);
        }

        private void StartDownloading()
        {
            // Index 1 is AOutShifts and index 2 is AOutPort, in the order built in
            // CBOX_OutputNumber_SelectionChanged. Direct command skips downloading shifts, and
            // monitoring skips downloading the port.
            if (_Commands.Count > 0)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, (Action) (() =>
                {
                    _Commands[1].DontDownload = RBTN_DirectCommand.IsChecked == true;
                    _Commands[2].DontDownload = RBTN_UseForMonitoring.IsChecked == true;
                }));
            }
            _DataControlsSync.StartDownloading(Axis, false);
        }

        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                // A mode that does not decode to a parameter, such as 0, is shown as direct
                // command.
                var def = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(_SITB_AOutMode.Value);
                if (def == null)
                {
                    RBTN_DirectCommand.IsChecked = true;
                }
                else
                {
                    _ParamSelectM.SetSelection(def.ParameterAxis, def.ParameterFullData.Mnemonic, def.ParameterIndex);
                    _ParamSelectM.SetNotModified();
                    // The flag keeps the monitoring handler from marking the selection as modified
                    // and keeps MessageChangedEventHandler from overwriting the uploaded mode.
                    _IsInitializing = true;
                    RBTN_UseForMonitoring.IsChecked = true;
                    _IsInitializing = false;
                }

                _ParamSelectM.SourceTooltip = _SITB_AOutMode.ToolTip?.ToString();
                RBTN_DirectCommand.Background = Brushes.White;

            }));

            // Runs after the synchronous Invoke has updated the UI.
            _Connected = true;
            IsDataChanged = false;

            if (_IgnoreUploadEnded)
                return;

            UploadEndedEvent?.Invoke(this, e);
        }

        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action) (() =>
            {
                _ParamSelectM.SetNotModified();
                RBTN_DirectCommand.Background = Brushes.White;
            }));

            IsDataChanged = false;
            DownloadEndedEvent?.Invoke(this, e);
        }

        /// <summary>
        /// The mode is reset to 0 first, so an invalid selection leaves direct-command mode in
        /// place of a stale parameter.
        /// </summary>
        private void MessageChangedEventHandler()
        {
            if (_IsInitializing)
                return;

            _SITB_AOutMode.Value = 0;
            if (!_ParamSelectM.IsValid)
                return;

            var def = new ParameterData()
            {
                ParameterFullData = _ParamSelectM.ParameterData,
                ParameterAxis = _ParamSelectM.SelectedAxis,
                ParameterIndex = _ParamSelectM.ArrayIndex
            };

            _SITB_AOutMode.Value = ParameterCanDescriptionHandler.CanDescriptionFromParameterData(def);
        }

        private void ClearUI()
        {
            TBLOCK_Note.Text = "";
            TBLOCK_RemoteDis.Visibility = Visibility.Collapsed;
            TBLOCK_HWInfo_2.Text = "";
            _IsInitializing = true;
            CBOX_OutputNumber.SelectedIndex = -1;
            _IsInitializing = false;
        }

        private void CBOX_OutputNumber_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection (-1) becomes 0 and stops here, so nothing is rebuilt or
            // uploaded.
            _AnalogOutputNumber = CBOX_OutputNumber.SelectedIndex + 1;
            if (_AnalogOutputNumber < 1)
                return;

            // The order of these four entries is relied on by the index use in StartDownloading.
            _Commands.Clear();
            _Commands.Add(new MsgToControlArgs($"{AOutMode}[{_AnalogOutputNumber}]", _SITB_AOutMode));
            _Commands.Add(new MsgToControlArgs($"AOutShifts[{_AnalogOutputNumber}]", SITB_AOutShifts));
            _Commands.Add(new MsgToControlArgs($"AOutPort[{_AnalogOutputNumber}]", SITB_AOutPort));
            _Commands.Add(new MsgToControlArgs($"AOutOffset[{_AnalogOutputNumber}]", SITB_AOutOffset));
            _DataControlsSync.InitCommands(_Commands);

            HWInfoHandler.SetHwInfo(_HwInfo, CBOX_OutputNumber.SelectedIndex, TBLOCK_HWInfo_1, TBLOCK_HWInfo_2);

            // A selection made by the user reloads the values of the newly chosen output from the
            // device.
            if (!_IsInitializing)
                RefreshAll();
        }

        private void RBTN_DirectCommand_OnChecked(object sender, RoutedEventArgs e)
        {
            // Direct command is stored as mode 0, and the blue background marks it as unsaved
            // until the next upload or download.
            _SITB_AOutMode.Value = 0;
            RBTN_DirectCommand.Background = Commons.CLR_Blue;
            IsDataChanged = true;
        }

        private void RBTN_UseForMonitoring_OnChecked(object sender, RoutedEventArgs e)
        {
            // Skipped during upload, so a selection that comes from the device is not marked as
            // modified.
            if (!_IsInitializing)
            {
                _ParamSelectM.SetNotModified();
                RBTN_DirectCommand.Background = Commons.CLR_Blue;
            }

            // Recomputes the mode from the current parameter selection; during upload this returns
            // at once and the uploaded value is kept.
            MessageChangedEventHandler();
        }

    }
}
