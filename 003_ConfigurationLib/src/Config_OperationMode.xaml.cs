/*
 * Operation-mode configuration page for one axis: it binds controller mnemonics (operation mode,
 * amplifier type, power supply, brakes, regeneration, current-follower settings) to WPF controls
 * and shows hints that depend on the current selections. Connect checks which mnemonics the
 * connected controller defines, fills the combo boxes and builds the command list that
 * DataControlsSync uploads and downloads. RefreshAll starts an upload, and ApplyAll sets
 * per-command DontDownload flags from the current selections before starting a download. The
 * _IsCanExitTool flag is shared by these parts: the callback given to DataControlsSync clears it,
 * while the end of an upload or download and Disconnect set it again. Connect must run before
 * RefreshAll, ApplyAll or a snapshot, because it builds _Commands.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;
using CommAPIWrapper = SyvaZo.CommAPIWrapper;

namespace ConfigurationLib
{
    public partial class Config_OperationMode : IConfiguration, ISnapshotPage
    {
        /// <summary>
        /// Set in Connect when the OperationMode mnemonic's MaxValue is at least 4; it decides
        /// whether the "4 - Force control" item is added and whether RefreshHint shows the force
        /// panel.
        /// </summary>
        bool _ForceCtrlSupported;
        /// <summary>
        /// True when the controller defines BrakeMode; only used to show or hide the static brake
        /// panel.
        /// </summary>
        bool _BrakeModeSupported;
        /// <summary>
        /// True when the controller defines CurrRefOffset; Connect then adds both offset commands,
        /// and it also gates the offset panel and the offset downloads.
        /// </summary>
        bool _CurrRefOffsetSupported;

        /// <summary>
        /// Rebuilt on each Connect and handed to DataControlsSync and to snapshots, so both see the
        /// same set of optional commands.
        /// </summary>
        List<MsgToControlArgs> _Commands;
        readonly DataControlsSync _DataControlsSync;

        /// <summary>
        /// These entries are kept in fields, unlike the inline ones in Connect, so ApplyAll can
        /// switch their DontDownload flags on the live selection before each download.
        /// </summary>
        readonly MsgToControlArgs _CurrCmdSrc;
        readonly MsgToControlArgs _ForceCmdSrc;
        readonly MsgToControlArgs _AAmpFullScale;
        readonly MsgToControlArgs _LinearAmpFullScale;
        readonly MsgToControlArgs _CurrRefMaster;
        /// <summary>
        /// Both offset entries use the same CurrRefOffset mnemonic: the follower entry reads and
        /// writes this page's axis, while the master entry is redirected to the chosen master axis
        /// in ApplyAll.
        /// </summary>
        readonly MsgToControlArgs _CurrRefOffsetFollower;
        readonly MsgToControlArgs _CurrRefOffsetMaster;

        string _Axis;

        /// <summary>
        /// These constants are mnemonic names shown inside hint text; CurrRefOffset is also the
        /// mnemonic for both offset entries and the master query.
        /// </summary>
        const string CurrCmdVal = "CurrCmdVal";
        const string CurrRefOffset = "CurrRefOffset";

        const string ForceCmdTime = "ForceCmdTime";
        const string ForceCmdVal = "ForceCmdVal";

        public event GeneralServices.SimpleEvent UploadEndedEvent;
        public event GeneralServices.SimpleEvent DownloadEndedEvent;
        public event GeneralServices.SimpleEvent ErrorEvent;

        /// <summary>
        /// Starts true, which means no unsaved edits; IsDataChanged returns its negation.
        /// </summary>
        bool _IsCanExitTool = true;
        /// <summary>
        /// Queries CurrRefOffset on the selected master axis whenever the master selection changes,
        /// because the master entry itself is never uploaded.
        /// </summary>
        readonly APISendWrapper _GetCurrRefOffsetMaster = new APISendWrapper(true);
        
        /// <summary>
        /// The hidden panels stay collapsed until Connect or a selection handler decides to show
        /// them.
        /// </summary>
        public Config_OperationMode()
        {
            InitializeComponent();

            SPANEL_CurrCmdSrc.Visibility = Visibility.Collapsed;
            SPANEL_ForceCtrl.Visibility = Visibility.Collapsed;
            TBLOCK_Hint.Visibility = Visibility.Collapsed;
            TBLOCK_ExtAmpHint.Visibility = Visibility.Collapsed;
            TBLOCK_GoToCurrMode.Visibility = Visibility.Collapsed;
            SP_StaticBrake.Visibility = Visibility.Collapsed;
            TBLOCK_CurrRefMaster.Visibility = Visibility.Collapsed;

            // The callback marks the page as changed, and the upload-end handler, the download-end
            // handler and Disconnect clear that mark again.
            _DataControlsSync = new DataControlsSync("Operation Mode", () => { _IsCanExitTool = false; });
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;

            _CurrCmdSrc = new MsgToControlArgs("CurrCmdSrc", CBOX_CurrCmdSrc);
            _ForceCmdSrc = new MsgToControlArgs("ForceCmdSrc", CBOX_ForceCtrl);
            _AAmpFullScale = new MsgToControlArgs("AAmpFullScale", SITB_AAmpFullScale) {DontTouchTooltip = true};
            _LinearAmpFullScale = new MsgToControlArgs("LAmpFullScale", CBOX_LinearAmpFullScale);
            _CurrRefMaster = new MsgToControlArgs("CurrRefMaster", CBOX_CurrRefMaster);
            _CurrRefOffsetFollower = new MsgToControlArgs(CurrRefOffset, SITB_CurrRefOffsetFollower);
            // DontUpload keeps an upload of this page's axis from filling the master offset box;
            // its value comes from _GetCurrRefOffsetMaster instead.
            _CurrRefOffsetMaster = new MsgToControlArgs(CurrRefOffset, SITB_CurrRefOffsetMaster) { DontUpload = true };

            CBOX_StaticBrakeMode.SelectionChanged += (s, e) =>
            {
                // Only static brake mode index 3 shows the brake note.
                TBLOCK_BrkNote.Visibility = CBOX_StaticBrakeMode.SelectedIndex == 3 ? Visibility.Visible : Visibility.Collapsed;
            };


            // The reply comes off the UI thread, so it is marshalled back through the Dispatcher.
            // A non-numeric reply becomes 0, as in an upload.
            _GetCurrRefOffsetMaster.ServiceEndedEvent += (_, e) =>
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    int.TryParse(e.MsgReceived, out int offset);
                    SITB_CurrRefOffsetMaster.Value = offset;
                    SITB_CurrRefOffsetMaster.SetNormalForeground();
                }));
            };
        }

        /// <summary>
        /// Axis is assigned first, and its setter already re-evaluates the master-axis hint; the
        /// capability checks that follow query the connected controller's message container.
        /// </summary>
        public void Connect(string axis)
        {
            Axis = axis;

            _ForceCtrlSupported = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("OperationMode").MaxValue >= 4; // This is a new feature, so a check is needed   
            TBLOCK_GoToCurrMode.Visibility = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("GoToCurrMode") != null ? Visibility.Visible : Visibility.Collapsed;
            _BrakeModeSupported = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("BrakeMode") != null; // This is a new feature, so a check is needed   
            var ampType = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("AmpType");
            // When AmpType is missing, ampTypeMax is 0, so every amplifier item gated on a value
            // of 2 to 6 is disabled.
            var ampTypeMax = ampType?.MaxValue ?? 0;

            SP_StaticBrake.Visibility = _BrakeModeSupported ? Visibility.Visible : Visibility.Collapsed; // SP_DynBrakeSpeed and SP_DynBrkRef are already defined as collapsed in XAML.

            var dynBrkRef = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("DynBrkRef"); // This is a new feature, so a check is needed   
            // Exactly one of the two dynamic brake panels is visible: DynBrkRef replaces
            // DynBrakeSpeed when the controller defines it, and the matching command is added
            // below.
            SP_DynBrakeSpeed.Visibility = dynBrkRef != null ? Visibility.Collapsed : Visibility.Visible;
            SP_DynBrkRef.Visibility = dynBrkRef != null ? Visibility.Visible : Visibility.Collapsed;

            _CurrRefOffsetSupported = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(CurrRefOffset) != null; // This is a new feature, so a check is needed   
            
            Services.InitCurrCmdSrcAndCurrRefMaster(CBOX_CurrCmdSrc, CBOX_CurrRefMaster, true);

            // Commands every controller is expected to support; optional ones are appended after
            // the capability checks.
            _Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("OperationMode", CBOX_OperationMode) { ComboBoxDefaultIndex = 3, ComboBoxUnknownIndex = 0 },
                _CurrCmdSrc,
                _ForceCmdSrc,
                new MsgToControlArgs("AmpType", CBOX_AmplifierType),
                _AAmpFullScale,
                _LinearAmpFullScale,
                new MsgToControlArgs("PowerSupply", CBOX_PowerSupply) { ComboBoxDefaultIndex = 1, ComboBoxUnknownIndex = 0 },
                new MsgToControlArgs("DynBrakeOn", CHECK_DynamicBrakeOn),
                new MsgToControlArgs("RegenOn", SITB_RegenOn), 
                new MsgToControlArgs("RegenOff", SITB_RegenOff), 
                new MsgToControlArgs("BrakeMode", CBOX_StaticBrakeMode),
                new MsgToControlArgs("BrakeLockTime", SITB_BrakeLockTime), 
                new MsgToControlArgs("BrakeRelTime", SITB_BrakeReleaseTime), 
                new MsgToControlArgs("BrakeUsed", CHECKB_StaticBrakeOn),
                new MsgToControlArgs("RegenUsed", CHECKB_RegenerationOn),
            };

            // CurrRefMaster is added only when defined; _CurrRefMaster stays a field so ApplyAll
            // can still set its flags either way.
            if (CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("CurrRefMaster") != null) // This is a new feature, so a check is needed   
            {
                _Commands.Add(_CurrRefMaster);
            }

            if(_CurrRefOffsetSupported)
            {
                _Commands.Add(_CurrRefOffsetFollower);
                _Commands.Add(_CurrRefOffsetMaster);
            }

            if(dynBrkRef != null)
            {
                // The factor is one hundredth of the mnemonic's range, e.g. MinValue 0 and
                // MaxValue 2000 give 20; it is passed with the "F02" format to the scaling for
                // SDTB_DynBrkRef.
                double factor = (dynBrkRef.MaxValue - dynBrkRef.MinValue) / 100d;
                _Commands.Add(new MsgToControlArgs("DynBrkRef", SDTB_DynBrkRef) { Factor = new MsgToControlArgs.ScalingFactor(factor, "F02")});
            }
            else
            {
                _Commands.Add(new MsgToControlArgs("DynBrakeSpeed", SITB_DynBrakeSpeed));
            }

            // The mnemonic dictionary is looked up with upper-case keys, hence ToUpper.
            if (CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey("BrakeUsed".ToUpper()))
                CHECKB_StaticBrakeOn.Visibility = Visibility.Visible;
            else
            {
                CHECKB_StaticBrakeOn.IsChecked = false; // When Brake Used checkbox is hidden, it has to be unchecked.
                CHECKB_StaticBrakeOn.Visibility = Visibility.Collapsed;
            }

            if (CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey("RegenUsed".ToUpper()))
                CHECKB_RegenerationOn.Visibility = Visibility.Visible;
            else
            {
                CHECKB_RegenerationOn.IsChecked = false; // When Regen Used checkbox is hidden, it has to be unchecked.
                CHECKB_RegenerationOn.Visibility = Visibility.Collapsed;
            }

            // The amplifier list is cleared and rebuilt on every Connect so that reconnecting does
            // not duplicate items.
            CBOX_AmplifierType.Items.Clear();
            CBOX_AmplifierType.ToolTip = $"Defines the topology of the control system for current{AxisHelper.AxisPostfix}";

            // In both lists each item's index equals the number in its label, so SelectedIndex
            // values such as 2, 4 and 5 used elsewhere in this class are amplifier type values.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster)
            {
                // CI mode of products
                CBOX_AmplifierType.Items.Add(new ComboBoxItem {Content = "0 - Remote PWM amplifier"});
                CBOX_AmplifierType.Items.Add(new ComboBoxItem { Content = "1 - Reserved. Do not use", IsEnabled = false });
                CBOX_AmplifierType.Items.Add(new ComboBoxItem { Content = "2 - Remote Analog (Current) command to 3rd party drive" } );
                CBOX_AmplifierType.Items.Add(new ComboBoxItem { Content = "3 - Remote P/D command to 3rd party drive" });

                // In the CI list, types 1 and 4 are never selectable, and 5 and 6 depend on the
                // AmpType maximum.
                CBOX_AmplifierType.Items.Add(new ComboBoxItem { Content = "4 - Remote Linear amplifier", IsEnabled = false });
                CBOX_AmplifierType.Items.Add(new ComboBoxItem { Content = "5 - Remote Analog (Velocity) command to 3rd party drive", IsEnabled = ampTypeMax >= 5 });
                CBOX_AmplifierType.Items.Add(new ComboBoxItem { Content = "6 - Remote P/D command with feedback to 3rd party drive", IsEnabled = ampTypeMax >= 6 });
            }
            else
            {
                // Standalone DRV mode of products. The naming is different. Value are same except 4
                CBOX_AmplifierType.Items.Add(new ComboBoxItem { Content = "0 - Built In PWM amplifier (DRV product)" });
                CBOX_AmplifierType.Items.Add(new ComboBoxItem { Content = "1 - Reserved. Do not use", IsEnabled = false });
                CBOX_AmplifierType.Items.Add(new ComboBoxItem { Content = "2 - Analog (Current) command to amplifier" , IsEnabled = ampTypeMax >= 2 });
                CBOX_AmplifierType.Items.Add(new ComboBoxItem { Content = "3 - Pulse/Direction command to amplifier", IsEnabled = ampTypeMax >= 3 });

                // In the standalone list, types 2 to 6 are enabled only up to the AmpType maximum,
                // e.g. a maximum of 4 leaves 5 and 6 disabled.
                CBOX_AmplifierType.Items.Add(new ComboBoxItem { Content = "4 - Built In Linear amplifier", IsEnabled = ampTypeMax >= 4 });
                CBOX_AmplifierType.Items.Add(new ComboBoxItem { Content = "5 - Analog (Velocity) command to amplifier", IsEnabled = ampTypeMax >= 5 });
                CBOX_AmplifierType.Items.Add(new ComboBoxItem { Content = "6 - Remote P/D command with feedback to amplifier", IsEnabled = ampTypeMax >= 6 });
            }
            
            // The Unknown entry goes last, at index 7, after the seven numbered types.
            CBOX_AmplifierType.Items.Add(new ComboBoxItem {Content = DataControlsSync.UnknownStr});

            CBOX_OperationMode.Items.Clear();
            // Unknown sits at index 0, matching ComboBoxUnknownIndex = 0 on the OperationMode
            // command, so indexes 1 to 4 line up with the mode numbers.
            CBOX_OperationMode.Items.Add(new ComboBoxItem {Content = DataControlsSync.UnknownStr});
            CBOX_OperationMode.Items.Add(new ComboBoxItem { Content = "1 - Current (Torque) control" });
            CBOX_OperationMode.Items.Add(new ComboBoxItem { Content = "2 - Velocity control (analog command only)" });
            CBOX_OperationMode.Items.Add(new ComboBoxItem { Content = "3 - Position control" });

            if (_ForceCtrlSupported)
            {
                CBOX_OperationMode.Items.Add(new ComboBoxItem { Content = "4 - Force control" });
            }
            // The commands are registered only after every combo box is filled, so their item
            // indexes already exist.
            _DataControlsSync.InitCommands(_Commands);
        }

        public void Disconnect()
        {
            // Resetting the flag lets the tool exit right after a disconnect.
            _DataControlsSync.ClearControls();
            _IsCanExitTool = true;
        }

        public bool IsDataChanged()
        {
            return !_IsCanExitTool;
        }

        public void RefreshAll()
        {
            // This only starts the upload; UploadEndedEventHandler later refreshes the hints and
            // clears the changed flag.
            _DataControlsSync.StartUploading(Axis);
        }

        public void ApplyAll()
        {
            // The current command source is written only in mode 1 (current) and the force source
            // only in mode 4.
            _CurrCmdSrc.DontDownload = CBOX_OperationMode.SelectedIndex != 1;
            _ForceCmdSrc.DontDownload = CBOX_OperationMode.SelectedIndex != 4;
            // AAmpFullScale is written only for amplifier types 2 and 5, the types that show its
            // panel; LAmpFullScale is written only for type 4.
            _AAmpFullScale.DontDownload = CBOX_AmplifierType.SelectedIndex != 2 && CBOX_AmplifierType.SelectedIndex != 5;
            _LinearAmpFullScale.DontDownload = CBOX_AmplifierType.SelectedIndex != 4;

            // The master-axis settings are written only when current control follows another axis,
            // and the offsets also need controller support.
            _CurrRefMaster.DontDownload = !CurrRefMaster;
            _CurrRefOffsetFollower.DontDownload = !CurrRefMaster || !_CurrRefOffsetSupported;
            _CurrRefOffsetMaster.DontDownload = !CurrRefMaster || !_CurrRefOffsetSupported;
            // The master offset is sent to the axis selected as master, whose index NumbersHelper
            // turns into an axis string.
            _CurrRefOffsetMaster.SetAxis(NumbersHelper.ToAxisStr(CBOX_CurrRefMaster.SelectedIndex));

            _DataControlsSync.StartDownloading(Axis, true);
        }

        public string Axis
        {
            // Setting Axis re-checks the follower hint, since that rule compares this axis with
            // the chosen master.
            get => _Axis;
            set
            {
                _Axis = value;
                RefreshFollowMasterAxis();
            }
        }

        #region ISnapshot
        public void AppendSnapshotParams(SnapshotParams p)
        {
            // Snapshots take the same command list Connect built, optional commands included.
            p.AppendParams(_Commands);
        }
        #endregion

        #region Events

        /// <summary>
        /// Only the hint refresh is marshalled to the UI thread; the flag and the outer event run
        /// on the thread that raised the upload end.
        /// </summary>
        void UploadEndedEventHandler(object sender, GeneralServices.SimpleEvent_EventArgs e)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                RefreshHint();
            }));
            _IsCanExitTool = true;
            UploadEndedEvent?.Invoke(sender, new GeneralServices.SimpleEvent_EventArgs());
        }

        /// <summary>
        /// Clears the changed state once a download finishes and passes the event on.
        /// </summary>
        void DownloadEndedEventHandler(object sender, GeneralServices.SimpleEvent_EventArgs e)
        {
            _IsCanExitTool = true;
            DownloadEndedEvent?.Invoke(sender, new GeneralServices.SimpleEvent_EventArgs());
        }

        void ErrorEventHandler(object sender, GeneralServices.SimpleEvent_EventArgs e)
        {
            // Errors are forwarded unchanged to the page's own subscribers.
            ErrorEvent?.Invoke(sender, e);
        }

        /// <summary>
        /// Changing the mode can show or hide both the master-axis panels and the hint panels.
        /// </summary>
        private void CBOX_OperationMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetMasterAxisVisibility();
            RefreshHint();
        }

        private void CBOX_CurrCmdSrc_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The source index picks the hint text, which names CurrCmdHTime or CurrCmdTime
            // depending on which one the controller defines.
            SetHint(CBOX_CurrCmdSrc.SelectedIndex, GetCurrCmdTime(), CurrCmdVal);
            SetMasterAxisVisibility();
        }

        private void CBOX_CurrRefMaster_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetMasterAxisVisibility();
            RefreshFollowMasterAxis();

            // SelectedIndex is -1 when nothing is selected, and no query is sent then.
            if(CBOX_CurrRefMaster.SelectedIndex >= 0)
            {
                _GetCurrRefOffsetMaster.SendMessage(NumbersHelper.ToAxisStr(CBOX_CurrRefMaster.SelectedIndex), CurrRefOffset);
            }
        }

        /// <summary>
        /// Compares this axis's index with the master's, e.g. with this axis at index 1, master 1
        /// gives "can't follow itself", master 2 gives the lower-axis warning, and master 0 gives
        /// no hint, so the text block is hidden.
        /// </summary>
        void RefreshFollowMasterAxis()
        {
            int currAxisIdx = NumbersHelper.ToAxisIdx(Axis);
            int currRefMasterIdx = CBOX_CurrRefMaster.SelectedIndex;

            string hint = "";

            if (currAxisIdx == currRefMasterIdx)
            {
                hint = "An axis can’t follow itself";
            } 
            else if (currRefMasterIdx > currAxisIdx)
            {
                hint = "For proper operation of current follower and anti-backlash, the master axis should be a lower than '" + Axis + "'";
            }

            TBLOCK_CurrRefMaster.Text = hint;
            TBLOCK_CurrRefMaster.Visibility = string.IsNullOrEmpty(hint) ? Visibility.Collapsed : Visibility.Visible;
        }
        
        /// <summary>
        /// True only in current control (mode 1) with command source index 3; this is the condition
        /// for the master-axis settings.
        /// </summary>
        bool CurrRefMaster => (CBOX_OperationMode.SelectedIndex == 1) && (CBOX_CurrCmdSrc.SelectedIndex == 3);
        void SetMasterAxisVisibility()
        {
            SP_CurrRefMaster.Visibility = CurrRefMaster ? Visibility.Visible : Visibility.Collapsed;
            // The offset panel stays hidden when the last item of the master list is selected,
            // e.g. index 4 in a five-item list.
            SP_CurrRefOffset.Visibility = _CurrRefOffsetSupported && CurrRefMaster && (CBOX_CurrRefMaster.SelectedIndex != CBOX_CurrRefMaster.Items.Count -1) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void CBOX_ForceCtrl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetHint(CBOX_ForceCtrl.SelectedIndex, ForceCmdTime, ForceCmdVal);
        }

        #endregion

        void CBOX_AmplifierType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Types 2 (analog current) and 5 (analog velocity) share one full-scale box, so only
            // its unit label and tooltip change between them.
            switch (CBOX_AmplifierType.SelectedIndex)
            {
                case 2:
                    // Analog (Current) command to amplifier
                    LBL_AnalogAmpUnits.Content = "mA/10v";
                    SITB_AAmpFullScale.ToolTip = "AAmpFullScale; The full scale of the external analog amplifier in [mA] for 10v analog command";
                    SPANEL_AnalogAmp.Visibility = Visibility.Visible;
                    break;
                case 5:
                    // Analog (Velocity) command to amplifier
                    LBL_AnalogAmpUnits.Content = "(counts/sec)/10V";
                    SITB_AAmpFullScale.ToolTip = "AAmpFullScale; The full scale of the external analog amplifier in [counts/sec] for 10v analog command";
                    SPANEL_AnalogAmp.Visibility = Visibility.Visible;
                    break;
                default:
                    SPANEL_AnalogAmp.Visibility = Visibility.Collapsed;
                    break;
            }

            // The external amplifier hint is only shown outside CI master mode; the output number
            // is the axis index plus one, e.g. axis index 0 gives analog output 1.
            if (CommAPIWrapper.IdentityContainer.IsCiMaster == false)
            {
                if (CBOX_AmplifierType.SelectedIndex == 2 || CBOX_AmplifierType.SelectedIndex == 5)
                {
                    TBLOCK_ExtAmpHint.Text = $"For axis '{Axis}', analog output '{NumbersHelper.ToAxisIdx(Axis) + 1}' should be used to connect to the external amplifier";
                    TBLOCK_ExtAmpHint.Visibility = Visibility.Visible;
                }
                else
                {
                    TBLOCK_ExtAmpHint.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                TBLOCK_ExtAmpHint.Visibility = Visibility.Collapsed;
            }

            // The linear amplifier panel belongs to type 4 only, matching the LAmpFullScale
            // download rule in ApplyAll.
            SPANEL_LinearAmp.Visibility = CBOX_AmplifierType.SelectedIndex == 4 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Everything is hidden first, so a mode without a hint (2, 3, Unknown) leaves no stale
        /// panel visible.
        /// </summary>
        void RefreshHint()
        {
            // Hide all
            SPANEL_CurrCmdSrc.Visibility = Visibility.Collapsed;
            SPANEL_ForceCtrl.Visibility = Visibility.Collapsed;
            TBLOCK_Hint.Visibility = Visibility.Collapsed;
            
            if (CBOX_OperationMode.SelectedIndex == 1)
            {
                SPANEL_CurrCmdSrc.Visibility = Visibility.Visible;
                SetHint(CBOX_CurrCmdSrc.SelectedIndex, GetCurrCmdTime(), CurrCmdVal);
                TBLOCK_Hint.Visibility = Visibility.Visible;
            }
            else if (_ForceCtrlSupported && CBOX_OperationMode.SelectedIndex == 4) // This is a new feature, so a check is needed
            {
                SPANEL_ForceCtrl.Visibility = Visibility.Visible;
                SetHint(CBOX_ForceCtrl.SelectedIndex, ForceCmdTime, ForceCmdVal);
                TBLOCK_Hint.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Prefers CurrCmdHTime when the controller defines it, otherwise names CurrCmdTime.
        /// </summary>
        string GetCurrCmdTime()
        {
            return CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("CurrCmdHTime") == null ? "CurrCmdTime" : "CurrCmdHTime";
        }

        /// <summary>
        /// Builds the hint from the source index and the mnemonic names, e.g. index 1 with
        /// "CurrCmdTime" and "CurrCmdVal" gives "CurrCmdTime[..] and CurrCmdVal[..] must be
        /// properly set"; any other index, such as -1, leaves the text empty.
        /// </summary>
        void SetHint(int currCmdSrcIdx, string currCmdTime, string currCmdVal)
        {
            var str = "";

            switch (currCmdSrcIdx)
            {
                case 0:
                case 3:
                    str = currCmdTime + "[1] must be properly set";
                    break;
                case 1:
                    str = currCmdTime + "[..] and " + currCmdVal + "[..] must be properly set";
                    break;
                case 2:
                    str = "Mode is not fully supported at the moment, please do not use";
                    break;
            }

            TBLOCK_Hint.Text = str;
        }

        private void BTN_RegenInfo_OnClick(object sender, RoutedEventArgs e)
        {
            // The notes say "remote amplifier" in CI master mode and "controller" otherwise.
            string controllerOrAmplifier = CommAPIWrapper.IdentityContainer.IsCiMaster ? "remote amplifier" : "controller";
            ModalDialogHandler.Instance.Force("Regeneration", "Important notes regarding usage of an external regeneration resistor:\n\nThe regeneration feature, once enabled, is active at all times, independently of the motor status(enabled / disabled).\nCurrent will flow in the regeneration resistor depending on the values of RegenOn and RegenOff as set above, and the power supply voltage.\nWith the current firmware version, there are no current and / or power protections to protect the regeneration resistor or the internal MOSFET!\nTake care to set the regeneration parameters as suitable for the supply voltage and the external regeneration resistor.\nPlug in the regeneration resistor only after all parameters are set properly and always when the "+ controllerOrAmplifier +" power is off.\nLet the regeneration resistor cool down before touching it.Unplug it only when the "+ controllerOrAmplifier +" power is off.\nDuring development, if the supply voltage is to be modified, first disconnect the regeneration resistor and remember to adjust the regeneration parameters as suitable for the new supply voltage, before connecting again the regeneration resistor.\n\nWe recommend considering external protections(such as PTC) to protect the regeneration resistor.\nFuture firmware versions will include built in protection of the regeneration resistor's power.");
        }
    }
}
