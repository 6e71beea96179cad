/*
 * View model for the counter source used by position lock and event triggers. The constructor
 * takes a LockEventCommons, binds its source combo box, and subscribes to the end of each
 * StatusHandler cycle. Connect reads the firmware's message list to decide whether source
 * selection and LockEventMode are supported, then registers status reads into private controls.
 * After each status cycle, OnCommandCycleEnded runs on the UI thread and turns those controls'
 * text into the shown source, source value, encoder type and LockEventMode status. AddCommands and
 * GetSnapshotParams give the caller the writable parameters; both depend on flags that Connect
 * sets, so Connect must run first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Services.ParamInfo;
using GeneralComms;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using StatusesLib;

namespace FeedbackLib
{
    public class LockEventSrc : ViewModelBase
    {
        /// <summary>
        /// EncSinCosHWEn bits 1:0 select the source (0 to 3); every comparison in this code masks
        /// the higher bits away.
        /// </summary>
        public const int EncSinCosHWEn_mask = 3;

        private bool _LockSrcSup;
        private string _LockPosText;
        private string _LockPosTT;
        private string _EncTypeStat;
        private string _LockSrcStat;
        private string _LockSrcVal;
        private string _LockSrcValTT;
        private bool _LockEventModeSup;
        private bool _InitLockEnabled;
        private string _LockEventStatText;
        private string _LockEventStatTT;

        /// <summary>
        /// One handler serves the status reads, the cycle-end callback, SetAxis and the
        /// LockEventInit command, which sends to its current Axis.
        /// </summary>
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");

        /// <summary>
        /// Static so that ApplyAllHelper can use it without an instance. It is re-evaluated on each
        /// read, and all three conditions must hold; if EncSinCosHWEn is not known, the null
        /// comparison with 7 is false.
        /// </summary>
        public static bool LockSrcSupported =>
            CommAPIWrapper.Instance.IdentityContainer.IsCiMaster &&
            // check if this fw specifies bits 2:1 of EncSinCosHWEn, not only bit 0
            CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("EncSinCosHWEn")?.MaxValue >= 7 &&
            // then this is how we identify we have that HW (Vencoder => FastFB)
            CommAPIWrapper.MessagesContainer.Contains("VEncValue");


        /// <summary>
        /// Bindable copy of LockSrcSupported, taken once in Connect and reused by AddCommands,
        /// GetSnapshotParams and OnCommandCycleEnded.
        /// </summary>
        public bool LockSrcSup { get => _LockSrcSup; set => SetProperty(ref _LockSrcSup, value); }

        public string LockPosText { get => _LockPosText; set => SetProperty(ref _LockPosText, value); }
        public string LockPosTT { get => _LockPosTT; set => SetProperty(ref _LockPosTT, value); }
        public string EncTypeStat { get => _EncTypeStat; set => SetProperty(ref _EncTypeStat, value); }
        public string LockSrcStat { get => _LockSrcStat; set => SetProperty(ref _LockSrcStat, value); }
        public string LockSrcVal { get => _LockSrcVal; set => SetProperty(ref _LockSrcVal, value); }
        public string LockSrcValTT { get => _LockSrcValTT; set => SetProperty(ref _LockSrcValTT, value); }

        public bool LockEventModeSup { get => _LockEventModeSup; set => SetProperty(ref _LockEventModeSup, value); }
        public bool InitLockEnabled { get => _InitLockEnabled; set => SetProperty(ref _InitLockEnabled, value); }
        public string LockEventStatText { get => _LockEventStatText; set => SetProperty(ref _LockEventStatText, value); }
        public string LockEventStatTT { get => _LockEventStatTT; set => SetProperty(ref _LockEventStatTT, value); }
        public string LockEventModeTT => "If the selected source of the counter for Lock/Event is not moving\n" +
                                "when enabling Lock and/or Event, use a value of '0'.\n" +
                                "When this value is used, the Lock/Event operation remains as it was before.\n" +
                                "However, if the selected source of the counter for Lock/Event\n" +
                                "may be moving when enabling Lock and/or Event, you must use the value of '1'.\n\n" +
                                "In such case, you will need to manually perform 'LockEventInit'\n" +
                                "to properly initialize the Lock/Event mechanism.\n" +
                                "Such initialization must be done when the selected source of the Lock/Event\n" +
                                "is not moving and once all configurations regarding\n" +
                                "the selected source and the Lock/Event were done";

        public string LockEventInitTT => "Perform the one-time initialization that is required for proper operation of Lock/Event.\n" +
                                         "Must be done only after selecting the source of the Lock/Event,\n" +
                                         "and after configuring everything that is related to the Source and to the Lock/Event.\n" +
                                         "Must be done while the selected source of the Lock/Event is not moving.\n" +
                                         "Initialization may and must be repeated in case any such configuration was modified";
        
        public ICommand InitLockEventCmd { get; }

        /// <summary>
        /// Binds EncSinCosHWEn to the shared combo box, so a write sends the selected index as the
        /// source value.
        /// </summary>
        public MsgToControlArgs EncSinCosHWEn_Args { get; }
        
        /// <summary>
        /// The StatusHandler writes read values into these controls, and the cycle-end code parses
        /// their text. They are never shown.
        /// </summary>
        private readonly SmartIntTextBox _SITB_EncSinCosHWEn = new SmartIntTextBox();
        private readonly ComboBox _CBOX_EncSinCosHWEn;
        private readonly TextBlock _TBLOCK_EncSinCosHWEn;
        private readonly TextBox _TBOX_EncType = new TextBox();
        private readonly TextBox _TBOX_AuxEncType = new TextBox();
        private readonly TextBox _TBOX_LockSrcVal = new TextBox();
        private readonly TextBox _TBOX_LockEventMode = new TextBox();
        private readonly TextBox _TBOX_LockEventStat = new TextBox();
        private readonly LockEventCommons _LockEventCommons;
        /// <summary>
        /// Starts on "Pos" and is retargeted each cycle to the mnemonic of the current source.
        /// </summary>
        private readonly MsgToControlArgs _LockSrcVal_Args;
        private readonly APISendWrapper _SendLockEventInit = new APISendWrapper( true );

        /// <summary>
        /// Leaves the controls, EncSinCosHWEn_Args and InitLockEventCmd unset; members that use
        /// them need the other constructor.
        /// </summary>
        public LockEventSrc()
        {
        }

        public LockEventSrc(LockEventCommons lockEventCommons)
        {
            _LockEventCommons = lockEventCommons;
            _CBOX_EncSinCosHWEn = lockEventCommons.CBOX_EncSinCosHWEn;
            _TBLOCK_EncSinCosHWEn = lockEventCommons.TBLOCK_EncSinCosHWEn;

            EncSinCosHWEn_Args = new MsgToControlArgs("EncSinCosHWEn", lockEventCommons.CBOX_EncSinCosHWEn);

            _LockSrcVal_Args = new MsgToControlArgs("Pos", _TBOX_LockSrcVal) {DontTouchTooltip = true} ;

            _StatusHandler.CommandsCycleEnded += OnCommandCycleEnded;

            // The command goes to whatever axis the StatusHandler holds, so SetAxis or Connect
            // must already have set it.
            InitLockEventCmd = new RelayCommand(
                _ => _SendLockEventInit.SendMessage(_StatusHandler.Axis, "LockEventInit")
                );

        }

        public void Connect(string axis)
        {
            LockSrcSup = LockSrcSupported;

            // LockEventMode support depends only on whether the firmware lists that mnemonic.
            LockEventModeSup = CommAPIWrapper.MessagesContainer.Contains("LockEventMode");

            // Without source selection no statuses are registered, so nothing feeds the hidden
            // controls and only the lock position label and tooltip change.
            if (LockSrcSup)
            {
                List<MsgToControlArgs> statusCmds = new List<MsgToControlArgs>
                {
                    new MsgToControlArgs("EncType", _TBOX_EncType),
                    new MsgToControlArgs("AuxEncType", _TBOX_AuxEncType),
                    new MsgToControlArgs("EncSinCosHWEn", _SITB_EncSinCosHWEn),
                    _LockSrcVal_Args
                };

                // The mode and status reads are added only inside the source-supported branch, so
                // LockEventMode alone gets no status readout.
                if(LockEventModeSup)
                {
                    statusCmds.Add(new MsgToControlArgs("LockEventMode", _TBOX_LockEventMode));
                    statusCmds.Add(new MsgToControlArgs("LockEventStat", _TBOX_LockEventStat));
                }


                _StatusHandler.Connect(axis, statusCmds);

                LockPosText = Local.LockControl_Lockvalue;
                LockPosTT = Local.LockControl_LockPositionTT2;
            }
            else
            {
                LockPosText = Local.LockControl_LockPosition;
                LockPosTT = Local.LockControl_LockPositionTT;
            }
        }

        public void SetAxis(string axis) => _StatusHandler.Axis = axis;

        /// <summary>
        /// Appends to the caller's command list. EncSinCosHWEn goes through the source combo box,
        /// and LockEventMode through the mode combo box, whose indexes equal the values 0 and 1.
        /// </summary>
        public void AddCommands(List<MsgToControlArgs> commands)
        {
            if (LockSrcSup) commands.Add(EncSinCosHWEn_Args);

            if(LockEventModeSup)
                commands.Add(new MsgToControlArgs("LockEventMode", _LockEventCommons.CBOX_LockEventMode));
        }

        /// <summary>
        /// Names the same parameters that AddCommands writes, so a snapshot covers exactly what
        /// this control can change.
        /// </summary>
        public List<string> GetSnapshotParams()
        {
            List<string> ret = new List<string>();

            if (LockSrcSup) ret.Add("EncSinCosHWEn");
            if (LockEventModeSup) ret.Add("LockEventMode");
            return ret;
        }

        /// <summary>
        /// Clears the shown statuses and deselects the source combo box (index -1), so no stale
        /// source is shown after disconnecting.
        /// </summary>
        public void Disconnect()
        {
            _StatusHandler.Disconnect(true);
            _CBOX_EncSinCosHWEn.SelectedIndex = -1;
            LockPosText = "";
            EncTypeStat = "";
            LockSrcStat = "";
            LockSrcVal = "";
            LockEventStatText = "";
        }

        /// <summary>
        /// Called by the StatusHandler when a read cycle ends. Invoke runs handle() on the UI
        /// thread of the hidden controls and waits for it, because it touches WPF controls and
        /// bound properties.
        /// </summary>
        private void OnCommandCycleEnded()
        {
            
            void handle() {
                SetEncSinCosHWEnNote();

                // E.g. a read value of 6 gives 6 & 3 = 2, which is VEncValue.
                int curr = _SITB_EncSinCosHWEn.Value & EncSinCosHWEn_mask;

                string currsrcstr;
                switch(curr) {
                    case 0:
                    case 1: currsrcstr = "Pos"; break;
                    case 2: currsrcstr = "VEncValue"; break;
                    case 3: currsrcstr = "AuxPos"; break;
                    // After masking, curr is 0 to 3, so this branch is not reached.
                    default: currsrcstr = "Pos"; break;
                }

                LockSrcStat = $"{curr} - {currsrcstr}";

                // The value shown was read during the cycle that just ended, using the mnemonic
                // set on the cycle before.
                LockSrcVal = _TBOX_LockSrcVal.Text;
                LockSrcValTT = currsrcstr + ";The value of the Lock/Event source parameter";
                // Switches the next reads to the active source's parameter, so after a source
                // change the shown value follows one cycle later.
                _LockSrcVal_Args.SetMessage( currsrcstr );

                try
                {
                    // Looks up the read EncType number in the first index's description table. A
                    // missing table, non-numeric text or unknown key throws and shows N/A instead.
                    Dictionary<int, ParameterDescription> descs = (CommAPIWrapper.MessagesContainer).GetDataFromMnemonic("EncType").ExtendedInfo.Indexes[0].Values;
                    int enctype = int.Parse(_TBOX_EncType.Text);
                    EncTypeStat = $"{enctype} - {descs[enctype].Desc}";
                }
                catch
                {
                    EncTypeStat = Local.LockControl_NA;
                }



                if(LockEventModeSup)
                {
                    // The init button is enabled only when the device reports mode 1 and the combo
                    // box also selects 1 (index equals value), so no unwritten mode change is
                    // pending.
                    InitLockEnabled = int.TryParse(_TBOX_LockEventMode.Text, out int lockEvMode) && 
                        lockEvMode == 1 &&
                        lockEvMode == _LockEventCommons.CBOX_LockEventMode.SelectedIndex;

                    // if we are in lockEvMode = 1, but we didn't do LockEventInit since lockEvMode was changed to 1...
                    switch(_TBOX_LockEventStat.Text)
                    {
                        case "-1":
                            LockEventStatText = "Need LockEventInit";
                            LockEventStatTT = "LockEventMode is '1'. Initialization is required and was not done yet";
                            break;
                        case "0":
                            LockEventStatText = "Not using LockEventInit";
                            LockEventStatTT = "LockEventMode is '0'. No need for manual initialization";
                            break;
                        case "1":
                            LockEventStatText = "Ready for Lock/Event";
                            LockEventStatTT = "LockEventMode is '1', initialization done";
                            break;
                        default:
                            LockEventStatText = "Unresolved status: " + _TBOX_LockEventStat.Text;
                            LockEventStatTT = "";
                            break;
                    }
                }

            }
#pragma warning disable CA1416 // Validate platform compatibility
            _TBOX_EncType.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(handle));
#pragma warning restore CA1416 // Validate platform compatibility
        }

        /// <summary>
        /// Shows a note under the source combo box based on the selected index, not the device
        /// value. Index 0 warns unless EncType is "1", index 1 warns unless EncType is "4", and
        /// index 3 warns unless AuxEncType is "1", all in dark red; index 2 always gives a blue
        /// note.
        /// </summary>
        private void SetEncSinCosHWEnNote()
        {
            int idx = _CBOX_EncSinCosHWEn.SelectedIndex;

            if (idx == 0 && _TBOX_EncType.Text != "1")
            {
                _TBLOCK_EncSinCosHWEn.Text = Local.LockControl_ResolutionNote;
                _TBLOCK_EncSinCosHWEn.Foreground = Commons.CLR_RedDark;
                _TBLOCK_EncSinCosHWEn.Visibility = Visibility.Visible;
            }
            else if (idx == 1 && _TBOX_EncType.Text != "4")
            {
                _TBLOCK_EncSinCosHWEn.Text = Local.Format(Local.LockControl_NotIncSinCos, "EncType");
                _TBLOCK_EncSinCosHWEn.Foreground = Commons.CLR_RedDark;
                _TBLOCK_EncSinCosHWEn.Visibility = Visibility.Visible;
            }
            else if (idx == 2)
            {
                _TBLOCK_EncSinCosHWEn.Text = Local.LockControl_UseVencNote;
                _TBLOCK_EncSinCosHWEn.Foreground = Commons.CLR_TextBlue;
                _TBLOCK_EncSinCosHWEn.Visibility = Visibility.Visible;
            }
            else if (idx == 3 && _TBOX_AuxEncType.Text != "1")
            {
                _TBLOCK_EncSinCosHWEn.Text = Local.Format(Local.LockControl_NotIncTTL, "AuxEncType");
                _TBLOCK_EncSinCosHWEn.Foreground = Commons.CLR_RedDark;
                _TBLOCK_EncSinCosHWEn.Visibility = Visibility.Visible;
            }
            else
            {
                _TBLOCK_EncSinCosHWEn.Text = "";
                _TBLOCK_EncSinCosHWEn.Visibility = Visibility.Hidden;
            }
        }
    }
}
