/*
 * Builds and drives a WPF panel for the discrete inputs of one axis or remote port. It lays out
 * rows of labels, LEDs and combo boxes sized to the input counts, shows the live input status and
 * logic bitmasks as LEDs, and uploads or downloads the settings. Connect, or the Axis setter on a
 * Central-i master, sets the input counts. On a master this goes through an asynchronous chain,
 * GetNumOfInputs → GotNumOfInputs → GotDeviceType, before ContinueConnect rebuilds the UI and
 * registers mnemonic/control pairs with DataControlsSync. When each DInMode entry also packs an
 * axis selection, DInMode moves over its own message loop beside DataControlsSync. Handlers touch
 * controls only through Dispatcher.Invoke, so they can be raised from a non-UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using ConfigurationLib.Centrali;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;
using static ConfigurationLib.Digital.Config_IO_Common;

namespace ConfigurationLib.Digital
{
    /// <summary>
    /// Interaction logic for DigitalInput.xaml
    /// </summary>
    public partial class DigitalInput : UserControl
    {
        /// <summary>
        /// Raised with the new BiDirConfig bitmask whenever SITB_BiDirConfig changes, after the
        /// direction combos have been resynced to that value.
        /// </summary>
        public Action<int> BiDirConfigChanged;

        /// <summary>
        /// Invoked in place of UploadEndedEvent when the upload was started with ignoreUploadEnded
        /// set, which is the reload done after a remote connection-state change.
        /// </summary>
        public Action Refresh;

        #region Fields

        #region DownloadString

        /// <summary>
        /// Name handed to DataControlsSync and used as the title of the apply-all dialogs.
        /// </summary>
        public const string DInStr = "Discrete Inputs";

        #endregion

        /// <summary>
        /// One LED per input bit. SetColor(list, value) and the Set*LogicLedsAcordingToValue
        /// methods drive entry i from bit i (weight 2^i) of the matching bitmask, so list order
        /// must follow bit order.
        /// </summary>
        private readonly List<Led> _LogicLedsLow = new List<Led>();
        private readonly List<Led> _LogicLedsHigh = new List<Led>();
        private readonly List<Led> _InputLedsLow = new List<Led>();
        private readonly List<Led> _InputLedsHigh = new List<Led>();

        /// <summary>
        /// Holds only the bidirectional positions, low-group combos first and then high-group
        /// combos. Their combined selections form the BiDirConfig bitmask.
        /// </summary>
        private readonly List<ComboBox> _BiDirCBoxes = new List<ComboBox>();

        /// <summary>
        /// Set by Connect or GetNumOfInputs before the count query and read by ContinueConnect. It
        /// decides whether SetAxisEnded, ConnectEnded or a reload follows the UI rebuild.
        /// </summary>
        private RefreshReason _RefreshReason;

        #region Variables

        private string _Axis;
        private readonly DataControlsSync _DataControlsSync;
        private int _CurrentCommandIndex;
        /// <summary>
        /// On a master, gathers DInMode values across ports before an apply. When done,
        /// ContinueApplyAllForMaster runs the duplicate and non-zero checks.
        /// </summary>
        private readonly AllModeAllAxesGetter _AllModeAllAxesGetter = new AllModeAllAxesGetter();
        /// <summary>
        /// Sends the per-port DInMode commands built in ContinueApplyAllForMaster. SentNonZeroModes
        /// then continues with the normal download.
        /// </summary>
        private readonly BulkSender _NonZeroModeSetter = new BulkSender(true);
        private readonly StatusesLib.StatusHandler _StatusHandler = new StatusesLib.StatusHandler("UpdateRate_EmbeddedStatuses");
        private readonly MnemonicHelper _MH = new MnemonicHelper();


        /// <summary>
        /// When true, UploadEndedEventHandler calls Refresh instead of raising UploadEndedEvent.
        /// </summary>
        private bool _IgnoreUploadEnded;
        /// <summary>
        /// Raised while uploaded DInMode values are written into the combos, so
        /// ComboBox_SelectionChanged does not treat them as user edits (blue text, IsDataChanged).
        /// </summary>
        private bool _IgnoreCBoxSelectionChanged;
        /// <summary>
        /// True from Connect until the first upload ends. While set, the remote connection-state
        /// handler does not start a second count query on top of the one the connect flow already
        /// runs.
        /// </summary>
        private bool _IsConnecting;
        private bool _DInPortSupported;
        private bool _DInHighSupported;
        /// <summary>
        /// True when DInMode's maximum value exceeds 16000. Each DInMode entry then carries the
        /// mode in bits 0-15 and an axis selection above bit 15, and is moved by
        /// UploadDInMode/DownloadDInMode rather than DataControlsSync.
        /// </summary>
        private bool _DInModePerAxis;
        /// <summary>
        /// On a non-master this is DInMode's MaxArrayIndex. On a master it is the CiIdentity[5]
        /// reply, or a value derived from the remote unit type when the port is disconnected.
        /// </summary>
        private int _NumOfLowInputs;
        private int _NumOfHighInputs;
        /// <summary>
        /// Vertical pitch between rows of eight inputs: 150 when high inputs are supported,
        /// otherwise 125. Every layout method uses it, so changing it moves all canvases together.
        /// </summary>
        private int _DistanceBetweenRows;
        public bool IsDataChanged { get; set; }

        /// <summary>
        /// Polled by _StatusHandler for the live port bitmasks (DInPort, plus DInPortHigh when
        /// supported).
        /// </summary>
        private readonly List<MsgToControlArgs> _StatusCommands = new List<MsgToControlArgs>();
        /// <summary>
        /// Registered with DataControlsSync by ContinueConnect. InitModeCombos appends DInMode[n]
        /// entries here when modes are not per-axis, so the list must be cleared before InitUI
        /// runs.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();

        #endregion

        #region Events

        public event SimpleEvent ConnectEnded, SetAxisEnded, UploadEndedEvent, DownloadEndedEvent, ErrorEvent;

        #endregion

        #region Communication

        /// <summary>
        /// Queries CiIdentity[5] on the current axis. GotNumOfInputs reads the reply as the
        /// low-input count.
        /// </summary>
        private readonly APISendWrapper _GetNumOfInputs = new APISendWrapper(true);
        private readonly StatusesLib.RemoteUnitID _RemoteUnitID = new StatusesLib.RemoteUnitID(false);
        /// <summary>
        /// Carries both the per-index DInMode queries and the one-by-one DInMode downloads.
        /// DInModeCommunicatorEvent tells the two apart by the sent text.
        /// </summary>
        private readonly APISendWrapper _DInModeSOM = new APISendWrapper(true);

        /// <summary>
        /// Download commands for per-axis DInMode. They are sent strictly one at a time, each reply
        /// advancing _CurrentCommandIndex.
        /// </summary>
        private readonly List<string> _DownloadCommandsList = new List<string>();

        #endregion

        #region Defines

        private const string DInMode = "DInMode";

        private const string DInPort = "DInPort";

        private const string DInPortHigh = "DInPortHigh";

        private const string DInLog = "DInLog";

        private const string DInLogHigh = "DInLogHigh";

        private const string CiNumOfInputs = "CiIdentity[5]";

        #endregion

        #region UI Fields

        /// <summary>
        /// Entry i edits DInMode[i + 1]. _AxisCBoxes stays empty unless modes are per-axis, and
        /// then it runs parallel to _ModeCBoxes.
        /// </summary>
        private readonly List<ComboBox> _ModeCBoxes = new List<ComboBox>();
        private readonly List<ComboBox> _AxisCBoxes = new List<ComboBox>();

        /// <summary>
        /// Red duplicate borders and orange Hall borders, one per low input and in the same
        /// positions as _AxisCBoxes. Created collapsed and shown only by the validity checks.
        /// </summary>
        private readonly List<Border> _DupBorders = new List<Border>();
        private readonly List<Border> _HallsBorders = new List<Border>();

        #endregion

        #endregion

        #region c-tor

        public DigitalInput()
        {
            InitializeComponent();

            // Any control edit reported by DataControlsSync marks the panel as modified.
            _DataControlsSync = new DataControlsSync(DInStr, () => { IsDataChanged = true; });
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += (sender, args) => { ErrorEvent?.Invoke(this, args); };

            _GetNumOfInputs.ServiceEndedEvent += GotNumOfInputs;
            _GetNumOfInputs.ErrorEvent += OnError;
            _RemoteUnitID.OnDone += GotDeviceType;
            _DInModeSOM.ServiceEndedEvent += DInModeCommunicatorEvent;
            _DInModeSOM.ErrorEvent += (sender, args) => { ErrorEvent?.Invoke(this, args); };
            _AllModeAllAxesGetter.JobsDoneEvent += ContinueApplyAllForMaster;
            _AllModeAllAxesGetter.ErrorEvent += (sender, args) => { ErrorEvent?.Invoke(this, args); };
            _NonZeroModeSetter.OnDone += SentNonZeroModes;

            // Status changes relight the input LEDs. Logic changes relight the logic LEDs with
            // setModifiedColor true, so values typed by the user show as edited.
            SITB_DInPort.DataChangedEvent += box => SetInputLeds();
            SITB_DInPortHigh.DataChangedEvent += box => SetInputLeds();
            SITB_DInLog.DataChangedEvent += box => SetLowLogicLedsAcordingToValue(box.Value, true);
            SITB_DInLogHigh.DataChangedEvent += box => SetHighLogicLedsAcordingToValue(box.Value, true);

            // Typing a BiDirConfig value marks the panel modified, moves the direction combos to
            // match the bitmask, and notifies listeners.
            SITB_BiDirConfig.DataChangedEvent += box =>
            {
                IsDataChanged = true;
                SetBiDirCombosAcordingToNumber(box.Value, false);
                BiDirConfigChanged?.Invoke(box.Value);
            };

            // Remote connection changes matter only for the current axis port. The panel updates
            // the disconnect banner and requeries the counts, and the resulting RemoteStateChanged
            // reason ends in a data reload.
            StatusesLib.CiInfoHandler.Instance.RemoteUnitConnectionStateChanged += (port, isConnected) =>
            {
                if (port != Axis) return;
                SetCiState();
                if (!_IsConnecting)
                    GetNumOfInputs(RefreshReason.RemoteStateChanged);
            };

            // Starts with empty canvases and zero-height group boxes until Connect supplies
            // counts.
            Clear();
        }

        #endregion

        #region Public functions

        /// <summary>
        /// On a Central-i master, changing the axis clears the panel and requeries the input
        /// counts; SetAxisEnded then comes later from ContinueConnect. Otherwise it is raised at
        /// once, since the counts do not depend on the axis.
        /// </summary>
        public string Axis
        {
            get { return _Axis; }
            set
            {
                _Axis = value;
                _StatusHandler.Axis = value;
                if (CommAPIWrapper.IdentityContainer.IsCiMaster)
                {
                    Clear();
                    SetCiState();
                    GetNumOfInputs(RefreshReason.AxisChanged);
                    return;
                }
                SetAxisEnded?.Invoke(this, new SimpleEvent_EventArgs());
            }
        }

        /// <summary>
        /// Set in Connect and, on a master, replaced in GotDeviceType by the remote unit's
        /// bidirectional count.
        /// </summary>
        public int NumOfBidirIOs { get; private set; }

        /// <summary>
        /// Entry point for a fresh connection. It reads mnemonic support flags, prepares status
        /// polling, then either queries the remote unit (master) or rebuilds the UI at once from
        /// DInMode's metadata.
        /// </summary>
        public void Connect(string axis)
        {
            _IsConnecting = true;
            _Axis = axis;
            // Support is tested by the lowercased mnemonic being in AllMnemonicsHashLow.
            _DInPortSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains(DInPort.ToLower());
            _DInHighSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains(DInLogHigh.ToLower());
            _NumOfHighInputs = GetNumByMaxValue(DInLogHigh);
            NumOfBidirIOs = NumOfBiDirIOs();
            // Row pitch grows when the high-input row set is shown.
            _DistanceBetweenRows = _DInHighSupported ? 150 : 125;
            MessageData messageData = CommAPIWrapper.MessagesContainer.MnemonicToData[DInMode.ToUpper()];
            _DInModePerAxis = messageData.MaxValue > 16000;

            TBLOCK_RemoteDis.Visibility = Visibility.Collapsed;
            SP_High.Visibility = _DInHighSupported ? Visibility.Visible : Visibility.Collapsed;
            SP_BiDir.Visibility = NumOfBidirIOs > 0 ? Visibility.Visible : Visibility.Collapsed;

            // Status commands are rebuilt on every connect, so a previous connection's DInPortHigh
            // entry does not carry over.
            _StatusCommands.Clear();
            _StatusCommands.Add(new MsgToControlArgs(DInPort, SITB_DInPort));
            if (_DInHighSupported)
                _StatusCommands.Add(new MsgToControlArgs(DInPortHigh, SITB_DInPortHigh));
            _StatusHandler.Connect(axis, _StatusCommands);

            // The master path completes asynchronously, ending in ContinueConnect with reason
            // Connecting. The non-master path completes within this call.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                SetCiState();
                GetNumOfInputs(RefreshReason.Connecting);
            }
            else
            {
                _NumOfLowInputs = messageData.MaxArrayIndex;
                _RefreshReason = RefreshReason.Connecting;
                ContinueConnect();
            }
        }

        /// <summary>
        /// Stops polling, detaches controls from DataControlsSync, and resets the canvas to a
        /// height of 365.
        /// </summary>
        public void Disconnect()
        {
            _StatusHandler.Disconnect(true);
            _DataControlsSync.ClearControls();
            Clear();
            IsDataChanged = false;
            CANVAS_Inputs.Height = 365;
        }

        /// <summary>
        /// User-requested upload: UploadEndedEvent is raised when it ends, not Refresh.
        /// </summary>
        public void RefreshAll() { StartUploadingData(false); }

        /// <summary>
        /// On a master, ApplyAll first collects DInMode across all ports to check for conflicts,
        /// and the download happens later from ContinueApplyAllForMaster. Elsewhere it downloads
        /// directly.
        /// </summary>
        public void ApplyAll()
        {
			if (CommAPIWrapper.IdentityContainer.IsCiMaster)
			{
				var modes = new List<uint>();
				for (var i = 0; i < _NumOfLowInputs; i++)
				{
					// Per-axis packs the mode and axis combos into one value. Otherwise the mode
					// index is used, with -1 (nothing selected) clamped to 0.
					modes.Add(_DInModePerAxis ? GetModeValByCombos(_ModeCBoxes[i], _AxisCBoxes[i]) : (uint)Math.Max(0, _ModeCBoxes[i].SelectedIndex));
				}
				// The port is passed as the first character of Axis.
				_AllModeAllAxesGetter.BeginProcess(DInMode, CiNumOfInputs, Axis[0], modes);
			}
			else StartDownloading();
        }

        #endregion

        #region Axis unit get num of inputs

        private void GetNumOfInputs(RefreshReason refreshReason)
        {
            // The reason is stored before sending because the reply is handled in a separate
            // callback.
            _RefreshReason = refreshReason;
            _GetNumOfInputs.SendMessage(Axis, CiNumOfInputs);
        }

        /// <summary>
        /// Only a connected port's reply is trusted as the low count, and an unparsable reply
        /// leaves 0. High inputs exist only above 31 low inputs: a reply of 32 takes the high count
        /// from DInLogHigh, while 16 gives 0. The chain always continues with the remote unit ID
        /// query.
        /// </summary>
        private void GotNumOfInputs(object o, SyvaZoEventArgs args)
        {
            if (StatusesLib.CiInfoHandler.Instance.IsPortConnected(Axis[0]))
            {
                int.TryParse(args.MsgReceived, out _NumOfLowInputs);
                _NumOfHighInputs = _NumOfLowInputs > 31 ? GetNumByMaxValue(DInLogHigh) : 0;
            }

            _RemoteUnitID.Refresh(Axis);
        }

        /// <summary>
        /// With the port disconnected, the input count comes from the unit type, with no high
        /// inputs. The bidirectional count always comes from the unit.
        /// </summary>
        private void GotDeviceType()
        {
            if (!StatusesLib.CiInfoHandler.Instance.IsPortConnected(Axis[0]))
            {
                _NumOfLowInputs = StatusesLib.CiCommons.NumOfDiscreteInputs(_RemoteUnitID);
                _NumOfHighInputs = 0;
            }

            NumOfBidirIOs = StatusesLib.CiCommons.NumOfBiDirDiscreteIOs(_RemoteUnitID);
            ContinueConnect();
        }
        #endregion

        private void ContinueConnect()
        {
            // All UI rebuilding runs on the dispatcher. DInLog, DInLogHigh and DInFilt are
            // appended after InitUI, which may already have added DInMode entries to _Commands,
            // and InitCommands runs only once the list is complete.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                _Commands.Clear();
                InitUI();
                _Commands.Add(new MsgToControlArgs(DInLog, SITB_DInLog));
                if (_DInHighSupported)
                    _Commands.Add(new MsgToControlArgs(DInLogHigh, SITB_DInLogHigh));
                _Commands.Add(new MsgToControlArgs("DInFilt", SITB_DInFilt));
                _DataControlsSync.InitCommands(_Commands);
                switch (_RefreshReason)
                {
                    case RefreshReason.AxisChanged:
                        SetAxisEnded?.Invoke(this, new SimpleEvent_EventArgs());
                        break;
                    case RefreshReason.Connecting:
                        ConnectEnded?.Invoke(this, new SimpleEvent_EventArgs());
                        break;
                    case RefreshReason.RemoteStateChanged:
                        // A remote reconnect reloads the data with ignoreUploadEnded set, so the
                        // end is reported through Refresh.
                        StartUploadingData(true);
                        break;
                }
            }));
        }

        /// <summary>
        /// Rows hold eight inputs, rounded up: 20 inputs give ceil(2.5) = 3 rows, and 0 inputs give
        /// 0 rows.
        /// </summary>
        private int NumOfLowRows => (int) Math.Ceiling(_NumOfLowInputs/8.0);
        private int NumOfHighRows => (int) Math.Ceiling(_NumOfHighInputs/8.0);

        #region UI Init

        private int NumOfInputs => _NumOfLowInputs + _NumOfHighInputs;

        /// <summary>
        /// Shows either the controls or a no-inputs message, then sizes the canvases. Example: 32
        /// low and 16 high inputs, pitch 150, with bidirectional IOs: lowHeight = 4·150 = 600,
        /// highHeight = 2·(67 + 25) = 184, GBOX_High placed at 603, canvas 788. With no high rows,
        /// GBOX_Low gets height 0.
        /// </summary>
        private void InitUI()
        {
            if (NumOfInputs == 0)
            {
                SV_Controls.Visibility = Visibility.Collapsed;
                string devStr = "Connected " + (CommAPIWrapper.IdentityContainer.IsCiMaster ? "remote unit" : "controller");
                TBLOCK_NoInputs.Text = devStr + " does not include discrete inputs";
            }
            else
            {
                SV_Controls.Visibility = Visibility.Visible;
                TBLOCK_NoInputs.Text = "";
            }

            int ioFromString = NumOfBidirIOs > 0 ? 25 : 0;
            int lowHeight = NumOfLowRows*_DistanceBetweenRows;
            GBOX_Low.Height = NumOfHighRows > 0 ? lowHeight : 0;
            int highHeight = NumOfHighRows*(67 + ioFromString);
            GBOX_High.Height = highHeight;
            Canvas.SetTop(GBOX_High, lowHeight + 3);
            CANVAS_Inputs.Height = lowHeight + highHeight + 4;

            // Each Init method clears and refills its own canvas and lists. InitAxisCombos must
            // run before any validity check, because those index _AxisCBoxes and the border lists.
            InitLabels();
            InitInputLeds();
            InitLogicLeds();
            InitModeCombos();
            InitAxisCombos();
            InitBiDirCombos();
        }

        /// <summary>
        /// The high group starts one extra row pitch below the low rows. InitLedsGroup advances top
        /// by reference as it wraps rows. Clicks on these LEDs edit the logic values.
        /// </summary>
        private void InitLogicLeds()
        {
            CANVAS_LogicLeds.Children.Clear();
            double top = 5.0;
            InitLedsGroup(_LogicLedsLow, CANVAS_LogicLeds, _NumOfLowInputs, ref top, _DistanceBetweenRows, "Logic:", $"{DInLog}[bit_#]; Logic for this discrete input, check for inverted logic", LED_LogicLow_MouseLeftButtonUp);
            top += _DistanceBetweenRows;
            InitLedsGroup(_LogicLedsHigh, CANVAS_LogicLeds, _NumOfHighInputs, ref top, _DistanceBetweenRows, "Logic:", $"{DInLogHigh}[bit_#]; Logic for this high discrete input, check for inverted logic", LED_LogicHigh_MouseLeftButtonUp);
        }

        /// <summary>
        /// Bit i of number lights LED i. With per-axis modes the Hall check is repeated, because it
        /// compares these LEDs' colors.
        /// </summary>
        private void SetLowLogicLedsAcordingToValue(int number, bool setModifiedColor)
        {
            for (int i = 0; i < _LogicLedsLow.Count; i++)
            {
                SetLedColorAcordingToNumber(_LogicLedsLow[i], number, (int)Math.Pow(2, i), setModifiedColor);
            }

            if (_DInModePerAxis)
                CheckHallsValidity();
        }

        private void SetHighLogicLedsAcordingToValue(int number, bool setModifiedColor)
        {
            for (int i = 0; i < _LogicLedsHigh.Count; i++)
            {
                SetLedColorAcordingToNumber(_LogicLedsHigh[i], number, (int)Math.Pow(2, i), setModifiedColor);
            }
        }

        private void LED_LogicLow_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) { OnLedClick(SITB_DInLog, sender, _LogicLedsLow); }
        private void LED_LogicHigh_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) { OnLedClick(SITB_DInLogHigh, sender, _LogicLedsHigh); }

        /// <summary>
        /// A click toggles one LED and writes the sum of the group back into the textbox, so the
        /// textbox stays the single source of the value.
        /// </summary>
        private static void OnLedClick(PCSuiteCommons.CustomControls.SmartIntTextBox sitb, object sender, List<Led> leds)
        {
            var led = sender as Led;
            if (led == null) return;
            SetColor(led);
            sitb.Value = SumLedsValues(leds);
        }

        /// <summary>
        /// Toggle rule: a dark-green (lit) or blue (edited) LED turns transparent, and any other
        /// LED turns blue.
        /// </summary>
        private static void SetColor(Led led)
        {
            if (Equals(led.LedColor, Commons.CLR_GreenDark) || Equals(led.LedColor, Commons.CLR_Blue))
                led.LedColor = Brushes.Transparent;
            else
                led.LedColor = Commons.CLR_Blue;
        }

        /// <summary>
        /// Input LEDs have no click handler, since they only show status. Without DInPort support,
        /// every input LED is greyed.
        /// </summary>
        private void InitInputLeds()
        {
            CANVAS_InputLeds.Children.Clear();
            double top = 5.0;
            InitLedsGroup(_InputLedsLow, CANVAS_InputLeds, _NumOfLowInputs, ref top, _DistanceBetweenRows, "Inputs:", $"{DInPort}[bit_#]; Status of this discrete input, checked when activated", null);
            top += _DistanceBetweenRows;
            InitLedsGroup(_InputLedsHigh, CANVAS_InputLeds, _NumOfHighInputs, ref top, _DistanceBetweenRows, "Inputs:", $"{DInPortHigh}[bit_#]; Status of this high discrete input, checked when activated", null);
            if (!_DInPortSupported)
            {
                // mark all as invalid
                foreach (var led in _InputLedsLow)
                {
                    led.LedColor = Commons.CLR_DarkGray;
                }
                foreach (var led in _InputLedsHigh)
                {
                    led.LedColor = Commons.CLR_DarkGray;
                }
            }
        }

        /// <summary>
        /// On a master with the port disconnected, all input LEDs are shown disabled. Otherwise
        /// each group updates only when its textbox holds a valid value.
        /// </summary>
        private void SetInputLedsAcordingToStatus()
        {
            if (CommAPIWrapper.IdentityContainer.IsCiMaster && !StatusesLib.CiInfoHandler.Instance.IsPortConnected(Axis[0]))
            {
                SetDisabled(_InputLedsLow);
                SetDisabled(_InputLedsHigh);
            }
            else
            {
                if (SITB_DInPort.IsValid)
                    SetColor(_InputLedsLow, SITB_DInPort.Value);
                if (_DInHighSupported && SITB_DInPortHigh.IsValid)
                    SetColor(_InputLedsHigh, SITB_DInPortHigh.Value);
            }
        }

        /// <summary>
        /// Restores the tooltip that SetDisabled saved in Tag, then clears Tag so the next disable
        /// saves the tooltip again.
        /// </summary>
        private void SetColor(List<Led> leds, int refVal)
        {
            for (var i = 0; i < leds.Count; i++)
            {
                Led led = leds[i];
                SetLedColorAcordingToNumber(led, refVal, (int)Math.Pow(2, i), false);
                if (led.Tag != null)
                {
                    led.ToolTip = led.Tag.ToString();
                    led.Tag = null;
                }
            }
        }

        /// <summary>
        /// Tag keeps the original tooltip only on the first disable. Repeated calls would otherwise
        /// store the disconnect message as the original.
        /// </summary>
        private void SetDisabled(List<Led> leds)
        {
            foreach (Led led in leds)
            {
                led.LedColor = StatusesLib.GeneralLed.DisabledLedColor;
                if (led.Tag == null)
                    led.Tag = led.ToolTip?.ToString();
                led.ToolTip = "Remote Central-i unit disconnected. Data is invalid.";
            }
        }

        private void InitLabels()
        {
            CANVAS_Labels.Children.Clear();
            double top = 0.0;
            InitLabelsGroup(_NumOfLowInputs, ref top);
            top += _DistanceBetweenRows;
            InitLabelsGroup(_NumOfHighInputs, ref top);
        }

        /// <summary>
        /// Numbers start at 1 in each group, so the high group is numbered 1..n again.
        /// AccountForLongLabel receives the number so multi-digit labels can be placed differently.
        /// </summary>
        private void InitLabelsGroup(int count, ref double top)
        {
            double left = BitNumLeftStart;
            for (int i = 0; i < count; i++)
            {
                if (IsNextRow(i))
                {
                    top += _DistanceBetweenRows;
                    left = BitNumLeftStart;
                }
                int num = i + 1;
                var lbl = new Label { Content = num };
                AddExistingLabelToCanvas(CANVAS_Labels, lbl, top, AccountForLongLabel(num, left, 0));
                left += LeftStep;
            }
        }

        /// <summary>
        /// Capability flags are read once and decide how many mode items exist. GetFunctionsStrings
        /// is called per combo so each combo gets its own ComboBoxItem instances, since a WPF
        /// element can have only one parent.
        /// </summary>
        private void InitModeCombos()
        {
            CANVAS_Mode.Children.Clear();
            _ModeCBoxes.Clear();
            double top = 0.0;
            double left = LeftStart;
            bool isWithHomeStat = CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey("HomeStat".ToUpper());
            bool isWithForce = CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey("ForceCmdSrc".ToUpper());
            bool isWithFault = CommAPIWrapper.IdentityContainer.DInFault_Supported;
            for (int i = 0; i < _NumOfLowInputs; i++)
            {
                if (IsNextRow(i))
                {
                    top += _DistanceBetweenRows;
                    left = LeftStart;
                }
                if (i % ItemsInRow == 0) AddLabelToCanvas(CANVAS_Mode, "Mode:", top, 0);

                ComboBox cb = AddComboBoxToCanvas(CANVAS_Mode, 100, top, left, $"Defines an optional special software functionality for this input");
                cb.ItemsSource = GetFunctionsStrings(isWithHomeStat, isWithForce, isWithFault);
                cb.SelectionChanged += ComboBox_SelectionChanged;
                cb.MaxDropDownHeight = 530;
                // Per-axis mode combos are not registered with DataControlsSync; UploadDInMode and
                // DownloadDInMode move them instead. Otherwise each combo is bound to DInMode[i +
                // 1].
                if (_DInModePerAxis)
                    cb.ToolTip = $"{DInMode}[{i + 1}], bits 0-15; {cb.ToolTip}";
                else
                    _Commands.Add(new MsgToControlArgs($"{DInMode}[{i + 1}]", cb));
                _ModeCBoxes.Add(cb);
                left += LeftStep;
            }
        }

        private void InitAxisCombos()
        {
            CANVAS_Axis.Children.Clear();
            CANVAS_DupBorders.Children.Clear();
            CANVAS_HallsBorders.Children.Clear();
            _AxisCBoxes.Clear();
            _DupBorders.Clear();
            _HallsBorders.Clear();
            // Axis combos and both border sets exist only with per-axis modes.
            if (!_DInModePerAxis) return;

            double top = 0.0;
            double left = LeftStart;
            for (int i = 0; i < _NumOfLowInputs; i++)
            {
                if (IsNextRow(i))
                {
                    top += _DistanceBetweenRows;
                    left = LeftStart;
                }

				if (i % ItemsInRow == 0) AddLabelToCanvas(CANVAS_Axis, $"Applied on {GeneralServices.AxisHelper.AxisPostfixUpper}:", top, 0);

                ComboBox cb = AddComboBoxToCanvas(CANVAS_Axis, 100, top, left, $"{DInMode}[{i + 1}], bits 16-32; Defines the axis/axes to which the optional special software functionality relates to");
                InitAxisCombo(cb);
                cb.SelectionChanged += ComboBox_SelectionChanged;
                _AxisCBoxes.Add(cb);
                AddBorder(CANVAS_DupBorders, _DupBorders, Commons.CLR_RedDark, top, left);
                AddBorder(CANVAS_HallsBorders, _HallsBorders, Commons.CLR_Orange, top, left);
                left += LeftStep;
            }
        }

        /// <summary>
        /// Border drawn around a combo at the same position, collapsed until a validity check shows
        /// it.
        /// </summary>
        private static void AddBorder(Canvas canvas, List<Border> list, Brush brush, double top, double left)
        {
            var border = new Border
            {
                BorderBrush = brush,
                Width = 100,
                BorderThickness = new Thickness(1),
                Visibility = Visibility.Collapsed
            };
            canvas.Children.Add(border);
            Canvas.SetTop(border, top);
            Canvas.SetLeft(border, left);
            list.Add(border);
        }

        /// <summary>
        /// Bidirectional IOs occupy the last positions of a group. With 16 low inputs and 4
        /// bidirectional IOs, positions 12-15 get combos for bits 0-3. With 32 low, 16 high and 8
        /// bidirectional, halfSize is 4: low positions 28-31 carry bits 0-3 and high positions
        /// 12-15 carry bits 4-7.
        /// </summary>
        private void InitBiDirCombos()
        {
            _BiDirCBoxes.Clear();
            CANVAS_BiDirLow.Children.Clear();
            CANVAS_BiDirHigh.Children.Clear();
            if (NumOfInputs <= 31)
            {
                InitBiDirGroup(CANVAS_BiDirLow, _NumOfLowInputs - NumOfBidirIOs, 0, _NumOfLowInputs, 0);
            }
            else
            {
                int halfSize = NumOfBidirIOs/2;
                InitBiDirGroup(CANVAS_BiDirLow, _NumOfLowInputs - halfSize, 0, _NumOfLowInputs, 0);
                InitBiDirGroup(CANVAS_BiDirHigh, _NumOfHighInputs - halfSize, halfSize, _NumOfHighInputs, NumOfLowRows * _DistanceBetweenRows);
            }
        }

        /// <summary>
        /// Walks every position so row wrapping and left offsets stay aligned with the other
        /// canvases, but creates combos only from bitOffset onward. The Direction label is placed
        /// at the first one.
        /// </summary>
        private void InitBiDirGroup(Canvas canvas, int bitOffset, int halfOffset, int groupSize, double top)
        {
            double left = LeftStart;
            for (int i = 0; i < groupSize; i++)
            {
                if (IsNextRow(i))
                {
                    top += _DistanceBetweenRows;
                    left = LeftStart;
                }
                if (i >= bitOffset)
                {
                    ComboBox cb;
                    if (i == bitOffset)
                    {
                        var lbl = new Label {Content = $"Direction:"};
                        Canvas.SetTop(lbl, top);
                        Canvas.SetLeft(lbl, 0);
                        canvas.Children.Add(lbl);
                    }
                    cb = AddComboBoxToCanvas(canvas, 100, top, left, $"BiDirConfig[bit_{halfOffset + i - bitOffset}]; Select, per each output independently, between Input and Output modes");
                    cb.ItemsSource = BiDirItems;
                    cb.SelectedIndex = 0;
                    cb.SelectionChanged += BiDir_SelectionChanged;
                    _BiDirCBoxes.Add(cb);
                }
                left += LeftStep;
            }
        }

        public void SetBiDirCombosAcordingToNumber(int number, bool setNotModified)
        {
            SetCombosAcordingToNumber(_BiDirCBoxes, number, setNotModified);
        }

        /// <summary>
        /// Rebuilds the bitmask from all direction combos, writes and focuses the textbox, realigns
        /// the combos to the stored value, and then marks the change like any other combo edit.
        /// </summary>
        private void BiDir_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SITB_BiDirConfig.Value = SumCombos(_BiDirCBoxes);
            SITB_BiDirConfig.Focus();
            SetBiDirCombosAcordingToNumber(SITB_BiDirConfig.Value, false);
            ComboBox_SelectionChanged(sender, e);
        }

        #endregion
        #region Uploads & Downloads

        /// <summary>
        /// Status updates are marshalled to the dispatcher before touching LEDs.
        /// </summary>
        private void SetInputLeds()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(SetInputLedsAcordingToStatus));
        }

        /// <summary>
        /// Per-axis DInMode entries are queried separately because they are not among the
        /// DataControlsSync commands.
        /// </summary>
        private void StartUploadingData(bool ignoreUploadEnded)
        {
            _IgnoreUploadEnded = ignoreUploadEnded;
            if (_DInModePerAxis)
                UploadDInMode();
            _DataControlsSync.StartUploading(Axis);
        }

        /// <summary>
        /// Mode combos still showing the Unknown item are reset on the UI thread before any DInMode
        /// values are built from them.
        /// </summary>
        private void StartDownloading()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                foreach (var cb in _ModeCBoxes)
                    GeneralComms.Services.SetCboxDefaultIfUnknown(cb, -1, 0);
            }));
            if (_DInModePerAxis)
                DownloadDInMode();
            _DataControlsSync.StartDownloading(Axis, false);
        }

        /// <summary>
        /// The duplicate check runs across all ports. If the user declines to continue, the apply
        /// ends with "Apply all canceled". Non-zero DInMode entries on other ports then lead to a
        /// three-way choice: Yes sends the listed values first, No downloads without them, and
        /// Cancel ends the apply.
        /// </summary>
        private void ContinueApplyAllForMaster()
        {
			string dups = _AllModeAllAxesGetter.GetDuplicatesStr(new List<int>{0, 1}, "input");
            if (!string.IsNullOrEmpty(dups))
            {
                const string baseMessage = "Duplicate inputs detected:\n(Desired inputs can be accessed by changing the active Port)\n\n";
                if (!ModalDialogHandler.Instance.Show(DInStr, baseMessage + dups + "\nContinue anyway?", EDialogTheme.BlueButtons_CyanHeaderBackground, "Yes", "Cancel"))
                {
                    DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs("Apply all canceled"));
                    return;
                }
            }

            var nonZeroData = _AllModeAllAxesGetter.GetUnusedNonZeroData();
            if (nonZeroData.Count > 0)
            {
                var dataStr = AllModeAllAxesGetter.PortNonZeroVals.GetNonZeroMsg(nonZeroData, DInMode);
                var result = ModalDialogHandler.Instance.ShowYesNoCancel(DInStr, dataStr, EDialogTheme.BlueButtons_CyanHeaderBackground, "Yes", "No", "Cancel");
                switch (result)
                {
                    case EButtons.One:
                        var cmds = new List<string>();
                        foreach (var data in nonZeroData)
                        {
                            for (int i = 0; i < data.NonZeroIndex.Count; i++)
                            {
                                // Example: port "B", index 3, value 0 builds "BDInMode[3]=0".
                                cmds.Add($"{data.Port}{DInMode}[{data.NonZeroIndex[i]}]={data.ValueToSet[i]}");
                            }
                        }
                        _NonZeroModeSetter.Send(cmds);
                        break;
                    case EButtons.Two:
                        StartDownloading();
                        break;
                    default:
                        DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs("Apply all canceled"));
                        break;
                }
            }
            else StartDownloading();
        }

        /// <summary>
        /// Any error text from the bulk send aborts the apply, and the normal download is not
        /// started.
        /// </summary>
        private void SentNonZeroModes(List<SyvaZoEventArgs> results, string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs($"Failed setting hidden {DInMode} to '0'"));
                return;
            }
            StartDownloading();
        }

        /// <summary>
        /// After an upload, the LEDs are redrawn without edit coloring and the combos return to
        /// black. With per-axis modes, duplicates and Hall wiring are rechecked. Clearing
        /// _IsConnecting lets later remote-state changes trigger count queries.
        /// </summary>
        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                SetLowLogicLedsAcordingToValue(SITB_DInLog.Value, false);
                SetHighLogicLedsAcordingToValue(SITB_DInLogHigh.Value, false);
                SetModeAndAxisCombosToBlack();
            }));
            if (_DInPortSupported)
            {
                SetInputLeds();
            }
            if (_DInModePerAxis)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(CheckForDuplicatesAndHallsValidity));
            }

            _IsConnecting = false;
            IsDataChanged = false;
            if (_IgnoreUploadEnded)
            {
                Refresh?.Invoke();
            }
            else
                UploadEndedEvent?.Invoke(this, e);
        }

        /// <summary>
        /// LEDs are redrawn without edit coloring before listeners learn that the download
        /// finished.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                SetLowLogicLedsAcordingToValue(SITB_DInLog.Value, false);
                SetHighLogicLedsAcordingToValue(SITB_DInLogHigh.Value, false);
            }));

            IsDataChanged = false;
            DownloadEndedEvent?.Invoke(this, e);
        }

        /// <summary>
        /// One query per input. Replies are matched by the array index parsed from the sent text,
        /// so their order does not matter.
        /// </summary>
        private void UploadDInMode()
        {
            for (int i = 0; i < _NumOfLowInputs; i++)
            {
                _DInModeSOM.SendMessage(Axis, $"{DInMode}[{i + 1}]");
            }
        }

        /// <summary>
        /// Combo values are read on the UI thread into the command list, then only the first
        /// command is sent. DInModeCommunicatorEvent sends each later one after the previous reply.
        /// </summary>
        private void DownloadDInMode()
        {
            _CurrentCommandIndex = 0;
            _DownloadCommandsList.Clear();
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                SetModeAndAxisCombosToBlack();
                for (int i = 0; i < _NumOfLowInputs; i++)
                {
                    uint val = GetModeValByCombos(_ModeCBoxes[i], _AxisCBoxes[i]);
                    _DownloadCommandsList.Add($"{Axis}{DInMode}[{i + 1}]={val}");
                }
            }));
            SendDInModeToController();
        }

        /// <summary>
        /// _AxisCBoxes can be empty when modes are not per-axis, hence the bounds check.
        /// </summary>
        private void SetModeAndAxisCombosToBlack()
        {
            for (int i = 0; i < _NumOfLowInputs; i++)
            {
                _ModeCBoxes[i].Foreground = Brushes.Black;
                if (i < _AxisCBoxes.Count)
                    _AxisCBoxes[i].Foreground = Brushes.Black;
            }
        }

        /// <summary>
        /// Sending stops once the index passes the list. An empty list sends nothing.
        /// </summary>
        private void SendDInModeToController()
        {
            if (_CurrentCommandIndex < _DownloadCommandsList.Count)
                _DInModeSOM.SendMessageAsIs(_DownloadCommandsList[_CurrentCommandIndex]);
        }

        /// <summary>
        /// A sent text containing "=" means a download reply, which advances the chain. Anything
        /// else is an uploaded value.
        /// </summary>
        private void DInModeCommunicatorEvent(object sender, SyvaZoEventArgs e)
        {
            if (e.MsgSent.Contains("="))// if we sent a download message
            {
                _CurrentCommandIndex++;
                SendDInModeToController();
            }
            else HandleDInModeUploadMessage(e);
        }

        /// <summary>
        /// An unparsable reply gives 0, and an index below 1 is ignored. Example: val 196611 =
        /// 3·65536 + 3 gives mode 3 and axis value 3. A mode at or past the last item (Unknown)
        /// selects that item. Dispatcher.Invoke is synchronous, so the ignore flag covers both
        /// selection changes.
        /// </summary>
        private void HandleDInModeUploadMessage(SyvaZoEventArgs e)
        {
            uint.TryParse(e.MsgReceived, out uint val);
            int idx = _MH.GetArrayIndex(e.MsgSent);
            if (idx < 1) return;
            ComboBox fcb = _ModeCBoxes[idx - 1];
            _IgnoreCBoxSelectionChanged = true;
            int funcVal = (int)val & 65535;
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { fcb.SelectedIndex = funcVal >= fcb.Items.Count - 1 ? fcb.Items.Count - 1 : funcVal; }));
            var axisVal = (ushort)(val >> 16);
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { SetAxisComboSelection(_AxisCBoxes[idx - 1], axisVal); }));
            _IgnoreCBoxSelectionChanged = false;
        }

        /// <summary>
        /// User edits turn the combo blue and mark the panel modified. Duplicates are rechecked on
        /// each change.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_IgnoreCBoxSelectionChanged) return;
            ((ComboBox)sender).Foreground = Commons.CLR_Blue;
            IsDataChanged = true;
            if (_DInModePerAxis) CheckForDuplicatesAndHallsValidity();
        }

        #endregion
        #region State

        /// <summary>
        /// Only empties canvases and hides the indicators. The control lists are reset by the Init
        /// methods.
        /// </summary>
        private void Clear()
        {
            CANVAS_Labels.Children.Clear();
            CANVAS_InputLeds.Children.Clear();
            CANVAS_LogicLeds.Children.Clear();
            CANVAS_Mode.Children.Clear();
            CANVAS_BiDirHigh.Children.Clear();
            CANVAS_Axis.Children.Clear();
            CANVAS_BiDirLow.Children.Clear();
            CANVAS_DupBorders.Children.Clear();
            CANVAS_HallsBorders.Children.Clear();
            SP_DupDef.Visibility = Visibility.Collapsed;
            SP_BadHalls.Visibility = Visibility.Collapsed;
            TBLOCK_RemoteDis.Visibility = Visibility.Collapsed;
            TBLOCK_NoInputs.Visibility = Visibility.Collapsed;
            GBOX_Low.Height = 0;
            GBOX_High.Height = 0;
        }

        /// <summary>
        /// Without an axis there is nothing to check. A disconnected port shows the disconnect
        /// banner in place of the no-inputs text.
        /// </summary>
        private void SetCiState()
        {
            if (Axis == null) return;
            bool isDisconnected = !StatusesLib.CiInfoHandler.Instance.IsPortConnected(Axis[0]);
            TBLOCK_RemoteDis.Visibility = isDisconnected ? Visibility.Visible : Visibility.Collapsed;
            TBLOCK_NoInputs.Visibility = isDisconnected ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// A failed count query is treated as zero inputs, so the connect flow still completes and
        /// shows the no-inputs message.
        /// </summary>
        private void OnError(object o, SimpleEvent_EventArgs args)
        {
            _NumOfLowInputs = 0;
            _NumOfHighInputs = 0;
            ContinueConnect();
        }

        #endregion
        #region Find Errors

        /// <summary>
        /// Mode indexes 0 and 1 are skipped. Two inputs with the same mode and at least one shared
        /// axis letter both get red borders. Example: inputs 2 and 5 both on mode 4 with axis sets
        /// containing 'A' are flagged together.
        /// </summary>
        private void CheckForDuplicatesAndHallsValidity()
        {
            SP_DupDef.Visibility = Visibility.Collapsed;
            foreach (Border border in _DupBorders)
            {
                border.Visibility = Visibility.Collapsed;
            }
            var axesPerInput = new List<char[]>();
            for (int i = 0; i < _NumOfLowInputs; i++)
            {
                axesPerInput.Add(ParseAxisComboBox((string)_AxisCBoxes[i].SelectedItem));
            }

            for (int i = 0; i < _NumOfLowInputs - 1; i++)
            {
                int mode1 = _ModeCBoxes[i].SelectedIndex;
                if (mode1 < 2) continue;
                char[] axes1 = axesPerInput[i];
                for (int j = i + 1; j < _NumOfLowInputs; j++)
                {
                    int mode2 = _ModeCBoxes[j].SelectedIndex;
                    if (mode2 < 2) continue;
                    if (mode1 != mode2) continue;
                    if (axesPerInput[j].Any(d => axes1.Contains(d)))
                    {
                        SP_DupDef.Visibility = Visibility.Visible;
                        _DupBorders[i].Visibility = Visibility.Visible;
                        _DupBorders[j].Visibility = Visibility.Visible;
                    }
                }
            }
            CheckHallsValidity();
        }

        /// <summary>
        /// Mode index 23 is Hall A, which needs the next two inputs on mode 0 and with the same
        /// logic setting. Example: with 8 inputs, Hall A on input 7 has no room and is flagged
        /// itself. Hall A on input 1 with input 2 set to mode 4 flags input 2. Logic is compared by
        /// whether each LED shows InitialLedColor.
        /// </summary>
        private void CheckHallsValidity()
        {
            SP_BadHalls.Visibility = Visibility.Collapsed;
            foreach (Border border in _HallsBorders)
            {
                border.Visibility = Visibility.Collapsed;
            }
            for (int i = 0; i < _NumOfLowInputs; i++)
            {
                if (_ModeCBoxes[i].SelectedIndex != 23) continue;
                if (i >= _NumOfLowInputs - 2)  // handling close to the end of ports
                {
                    SP_BadHalls.Visibility = Visibility.Visible;
                    _HallsBorders[i].Visibility = Visibility.Visible;
                    continue;
                }
                if (_ModeCBoxes[i + 1].SelectedIndex != 0)
                {
                    SP_BadHalls.Visibility = Visibility.Visible;
                    _HallsBorders[i + 1].Visibility = Visibility.Visible;
                }
                if (_ModeCBoxes[i + 2].SelectedIndex != 0)
                {
                    SP_BadHalls.Visibility = Visibility.Visible;
                    _HallsBorders[i + 2].Visibility = Visibility.Visible;
                }
                bool a = Equals(_LogicLedsLow[i].LedColor, StatusesLib.GeneralLed.InitialLedColor);
                bool b = Equals(_LogicLedsLow[i + 1].LedColor, StatusesLib.GeneralLed.InitialLedColor);
                bool c = Equals(_LogicLedsLow[i + 2].LedColor, StatusesLib.GeneralLed.InitialLedColor);
                if (a != b)
                {
                    SP_BadHalls.Visibility = Visibility.Visible;
                    _HallsBorders[i + 1].Visibility = Visibility.Visible;
                }
                if (a != c)
                {
                    SP_BadHalls.Visibility = Visibility.Visible;
                    _HallsBorders[i + 2].Visibility = Visibility.Visible;
                }
            }
        }

        #endregion

        #region Functions strings

        /// <summary>
        /// The flags are nested so that each item's index equals its leading number: item 21 needs
        /// HomeStat, items 22-23 also need ForceCmdSrc, and item 24 needs all three.
        /// </summary>
        private static List<ComboBoxItem> GetFunctionsStrings(bool isWithHomeStat, bool isWithForce, bool isWithFault)
        {
            List<ComboBoxItem> items = new List<ComboBoxItem>
            {
                new ComboBoxItem {Content = "0 - General input"},
                new ComboBoxItem {Content = "1 - Reserved"},
                new ComboBoxItem {Content = "2 - Motor On + Begin (only for PD Mode)"},
                new ComboBoxItem {Content = "3 - Begin motion"},
                new ComboBoxItem {Content = "4 - Stop motion"},
                new ComboBoxItem {Content = "5 - Clear input pulses"},
                new ComboBoxItem {Content = "6 - Abort and resume motion"},
                new ComboBoxItem {Content = "7 - Reset/Clear Fault/Alarm"},
                new ComboBoxItem {Content = "8 - Abort motion"},
                new ComboBoxItem {Content = "9 - RLS"},
                new ComboBoxItem {Content = "10 - FLS"},
                new ComboBoxItem {Content = "11 - Torque limit on"},
                new ComboBoxItem {Content = "12 - Activate dynamic brake"},
                new ComboBoxItem {Content = "13 - Lock static brake"},
                new ComboBoxItem {Content = "14 - Change control filter set"},
                new ComboBoxItem {Content = "15 - Add velocity filter"},
                new ComboBoxItem {Content = "16 - Vel./Pos. mode switch"},
                new ComboBoxItem {Content = "17 - Vel./Curr. mode switch"},
                new ComboBoxItem {Content = "18 - Pos./Curr. mode switch"},
                new ComboBoxItem {Content = "19 - Clear absolute encoder"},
                new ComboBoxItem {Content = "20 - Change Speed to Change Speed New"}
            };

            if (isWithHomeStat)
            {
                items.Add(new ComboBoxItem { Content = "21 - Home Switch" });

                if (isWithForce)
                {
                    items.Add(new ComboBoxItem { Content = "22 - Pos./Force mode switch" });
                    items.Add(new ComboBoxItem { Content = "23 - Hall A (assuming B and C are next inputs)" });

                    if (isWithFault)
                    {
                        items.Add(new ComboBoxItem { Content = "24 - Fault (ext. drive)" });
                    }
                }
            }

            // The disabled Unknown entry is always last. HandleDInModeUploadMessage selects it for
            // out-of-range modes, and StartDownloading resets it before values are built.
            items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr, IsEnabled = false});

            return items;
        }

        #endregion
    }
}
