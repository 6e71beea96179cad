/*
 * Edits one drive axis's feedback (encoder) configuration and shows its live readings in a WPF
 * page. Each setting or reading is bound to a control through a MsgToControlArgs. The binding
 * lists are handed to DataControlsSync for upload and download, and to StatusHandler for status
 * polling. Connect must run before RefreshAll or ApplyAll, because it probes which mnemonics the
 * device knows, sets visibility and builds those lists. ApplyAll checks the inputs, leaves out
 * hidden settings and starts a download, and the upload and download handlers then rebuild the
 * derived controls. The Sin/Cos start button runs that same apply, and when the download ends it
 * starts a recording on the shared GraphicViewerControl.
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
using CharterLib;
using ConfigurationLib.Analog;
using DataRecLib;
using DataRecLib.Models;
using GeneralComms;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using PCSuiteControls.ParameterSelection;
using StatusesLib;

namespace ConfigurationLib
{
    public partial class Config_Feedback : UserControl, IConfiguration, ISnapshotPage
    {
        /// <summary>
        /// Status element of the SinCosSetup array, polled into the hidden _SinCosSetup_21 box and
        /// decoded by OnSinCosStatus; the same string opens several of its tooltips.
        /// </summary>
        private const string SinCosStat = "SinCosSetup[21]";
        /// <summary>
        /// Mnemonic probed in Connect to decide whether the signal-adjust panel may show, and used
        /// by GetSinCosCanCode to find the CAN codes of the recorded signals.
        /// </summary>
        private const string SinCosSignals = "SinCosSignals";

        #region Variables

        /// <summary>
        /// Backing field of GVC; it stays null until the host calls SetDataRecorder or sets GVC,
        /// and StartSinCosDataRec dereferences it without a check.
        /// </summary>
        private GraphicViewerControl _GVC;
        /// <summary>
        /// Created in the constructor; its callback clears _IsCanExitTool whenever a synced control
        /// is edited, and its three events are routed to the handlers below.
        /// </summary>
        private readonly DataControlsSync _DataControlsSync;
        private string _Axis;
        /// <summary>
        /// A single instance that CBOX_DualLoopOn_OnSelectionChanged moves between CC_EncRes_0 and
        /// CC_EncRes_1; a WPF element can have only one parent, so the other host is always emptied
        /// first.
        /// </summary>
        private readonly Config_Feedback_EncRes _EncResCtrl = new Config_Feedback_EncRes();
        /// <summary>
        /// Hidden box for SinCosSetup[8]. ApplyAll writes the raw table value of the chosen
        /// CBOX_MaxInFreq index into it, and UploadEndedEventHandler maps the uploaded value back
        /// to an index.
        /// </summary>
        private readonly TextBox _SinCosSetup_8 = new TextBox();
        /// <summary>
        /// Hidden box that receives the SinCosSetup[21] status; its TextChanged handler runs
        /// OnSinCosStatus, so every poll refreshes the OK/ERR display.
        /// </summary>
        private readonly TextBox _SinCosSetup_21 = new TextBox();
        /// <summary>
        /// Hidden box holding the signed EmulRat value, which is the one actually synced. The user
        /// edits it split into a magnitude (SITB_EmulRatVal) and a direction (CBOX_EmulRatDir); an
        /// uploaded -4 shows as 4 with direction index 1.
        /// </summary>
        private readonly SmartIntTextBox _SITB_EmulRat = new SmartIntTextBox();
        /// <summary>
        /// Configuration bindings, rebuilt on each Connect by InitCommandsList and passed to
        /// DataControlsSync and to snapshots.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        /// <summary>
        /// Sin/Cos setup bindings for elements 1..20, built once by InitSinCosStuff. They join
        /// _Commands only when the device knows SinCosSetup.
        /// </summary>
        private readonly List<MsgToControlArgs> _SinCosCommands = new List<MsgToControlArgs>();
        /// <summary>
        /// Polls _StatusCommands; Connect hands it the list only after InitCommandsList has filled
        /// it.
        /// </summary>
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        private readonly List<MsgToControlArgs> _StatusCommands = new List<MsgToControlArgs>();
        /// <summary>
        /// Scans for the tacho input asynchronously; its result arrives through OnDone in
        /// GotTachoState, which marshals every UI change through the dispatcher.
        /// </summary>
        private readonly TachoFinder _GetTacho = new TachoFinder();
        private readonly MnemonicHelper _MH = new MnemonicHelper();
        /// <summary>
        /// True while nothing is pending. Edits clear it; ClearStuffChanged sets it again after an
        /// upload, a download or a Disconnect, and IsDataChanged reports its inverse.
        /// </summary>
        private bool _IsCanExitTool = true;
        /// <summary>
        /// Hidden box fed by the MapType status; its TextChanged handler turns the value into the
        /// TBLOCK_MapType label.
        /// </summary>
        private readonly SmartIntTextBox _MapTypeSITB = new SmartIntTextBox();
        /// <summary>
        /// One entry per raw EncFilt index on a CI master (indexes 0..7). GetCiEncFiltItems
        /// multiplies each by 4·10^6 for display, so entry 0 shows 25,000,000.
        /// </summary>
        private readonly double[] _CiEncFiltVals = {6.25, 3.125, 1.5625, 0.78125, 0.39062, 0.19531, 0.09765, 0.04883};

        //Dual loop support
        private bool _EncSubTypeSupported;
        /// <summary>
        /// These support flags are all recomputed in Connect from the device's mnemonic set. They
        /// gate which bindings InitCommandsList adds and which panels the selection handlers may
        /// show.
        /// </summary>
        private bool _AuxEncSubTypeSupported;
        private bool _SinCosSupported;
        private bool _SinCosSignalsSupported;
        private bool _EncAbsBitsSupported;
        private bool _EncAbsMBSupported;
        private bool _AuxEncAbsValSupported;
        private bool _AuxAsPDPosOnSupported;
        private bool _GantryDLoopOnSupported;

        /// <summary>
        /// Bindings kept as fields so ApplyAll and the selection handlers can switch DontDownload
        /// or DontUpload on them; only those added in InitCommandsList are actually synced.
        /// </summary>
        private readonly MsgToControlArgs _DualLoopFact;
        private readonly MsgToControlArgs _DualStuckVel;
        private readonly MsgToControlArgs _DualStuckTime;
        private readonly MsgToControlArgs _GantryDLoopOn;
        private readonly MsgToControlArgs _GantryFdbkSrc;
        private readonly MsgToControlArgs _EncSubTypeArgs;
        private readonly MsgToControlArgs _IndexPosArgs;
        private readonly MsgToControlArgs _SinCosSetup_21Args;
        private readonly MsgToControlArgs _EncAbsValArgs;
        private readonly MsgToControlArgs _EncAbsBitsArgs;
        private readonly MsgToControlArgs _EncAbsMBArgs;
        private readonly MsgToControlArgs _EncAbsOffArgs;
        private readonly MsgToControlArgs _EncDirArgs;
        private readonly MsgToControlArgs _AuxPosArgs;
        private readonly MsgToControlArgs _AuxVelArgs;
        /// <summary>
        /// Not readonly because InitCommandsList recreates it on every Connect, binding it to the
        /// filter combo that matches the CI-master state.
        /// </summary>
        private MsgToControlArgs _EncFiltArgs;
        private readonly MsgToControlArgs _AuxEncAbsValArgs;
        private readonly MsgToControlArgs _AuxEncType;
        private readonly MsgToControlArgs _AuxEncSubType;
        private readonly MsgToControlArgs _AuxEncDir;
        private readonly MsgToControlArgs _AuxUsrUnits;
        /// <summary>
        /// Recreated in InitCommandsList like _EncFiltArgs; it binds to the CI or the plain aux
        /// filter combo.
        /// </summary>
        private MsgToControlArgs _AuxEncFilt;
        private readonly MsgToControlArgs _AuxEncAbsBits;
        private readonly MsgToControlArgs _AuxEncAbsMB;
        private readonly MsgToControlArgs _AuxEncAbsOff;
        private readonly MsgToControlArgs _AuxPosStatusArgs;
        private readonly MsgToControlArgs _AuxIndexPosArgs;
        /// <summary>
        /// Retargeted by GotTachoState to the driver and index the tacho scan found; it uploads
        /// only while a valid tacho exists and DualLoopOn is 2.
        /// </summary>
        private readonly MsgToControlArgs _AInPort;

        //Max speed
        private readonly List<int> _MaxInFreqVals = new List<int> {4, 16642,16898,17154,18178,19202,20226,21250,22274,23298,24322,25346};

        /// <summary>
        /// Model behind CTRL_ParamSelectV for choosing the gantry feedback source; its
        /// MessageChangedEvent converts the choice into the number stored in _SITB_GantryFdbkSrc.
        /// </summary>
        private readonly ParameterSelectionM _ParamSelectM = new ParameterSelectionM("GantryFdbk src.:", false);
        /// <summary>
        /// Hidden box holding the CAN description synced as GantryFdbkSrc; it is 0 whenever the
        /// selection is invalid.
        /// </summary>
        private readonly SmartIntTextBox _SITB_GantryFdbkSrc = new SmartIntTextBox();
        #endregion

        /// <summary>
        /// Raised after DataControlsSync finishes or fails. DownloadEndedEvent is held back when
        /// the download was started for a Sin/Cos recording.
        /// </summary>
        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        /// <summary>
        /// Builds the EncAbsVal tooltip; the note about bit masking and direction is appended only
        /// when EncAbsMB is supported, as CBOX_EncType_OnSelectionChanged passes in.
        /// </summary>
        public static string EncAbsValTT(bool encAbsMBSupported) =>
            "EncAbsVal; The raw absolute value as read from the absolute encoder"
            + (encAbsMBSupported ? ",\nafter (!) masking some bits (EncAbsMB) and handling direction control (EncDir)" : "");

        /// <summary>
        /// Same tooltip builder for the auxiliary encoder's absolute value, keyed on AuxEncAbsMB
        /// support.
        /// </summary>
        public static string AuxEncAbsValTT(bool auxEncAbsMBSupported) =>
            "AuxEncAbsVal; The raw absolute value as read from the auxiliary absolute encoder"
            + (auxEncAbsMBSupported ? ",\nafter (!) masking some bits (AuxEncAbsMB) and handling direction control (AuxEncDir)" : "");

        // The host hands the page its shared data recorder; the page records through it.
        public void SetDataRecorder(GraphicViewerControl gvc)
        {
            // A null recorder is ignored so the current one stays; this matters because the GVC
            // setter dereferences its value.
            if (gvc != null)
                GVC = gvc;
        }

        /// <summary>
        /// The setter needs a non-null value and replaces the recorder's progress callback, so only
        /// this page's buttons follow that recorder's progress.
        /// </summary>
        public GraphicViewerControl GVC
        {
            get { return _GVC; }
            set
            {
                _GVC = value;
                _GVC.IsInProgressChanged = (inProgress) =>
                                              {
                                                  // Disables the Sin/Cos start buttons while a
                                                  // recording runs, so a second one cannot be started
                                                  // over it.
                                                  SP_AS_Buttons.IsEnabled = !inProgress;
                                              };
            }
        }

        /// <summary>
        /// Title used for error dialogs and as the DataControlsSync tool name.
        /// </summary>
        private static string ToolNameL { get { return MenuIcons.S_Config_Feedbacks; } }

        // C'tor & msgs
        public Config_Feedback()
        {
            // Must come first: every following line touches controls that InitializeComponent
            // creates.
            InitializeComponent();

            //Set up the combos headers and lines
            CBOX_CiEncFilt.ItemsSource = GetCiEncFiltItems();
            // Each filter combo gets its own fresh list, because a ComboBoxItem can belong to only
            // one ItemsControl at a time.
            CBOX_CiAuxEncFilt.ItemsSource = GetCiEncFiltItems();
            CBOX_EncFilt.ItemsSource = GetEncFiltItems();
            CBOX_AuxEncFilt.ItemsSource = GetEncFiltItems();

            //Hide most of sin/cos
            SP_TachoReading.Visibility = SP_ValidTacho.Visibility = SP_EncAbsBits.Visibility = Visibility.Collapsed;
            // Most status and sub-type panels start collapsed; the selection handlers reveal them
            // once a type is selected, after the first upload.
            SP_SinCosStatus.Visibility = SP_IndexPosStatus.Visibility = SP_EncAbsValStatus.Visibility = SP_EncSubType.Visibility = Visibility.Collapsed;
            TBLOCK_EncDirNoEffect.Visibility = TBLOCK_EncFiltHelp.Visibility = Visibility.Collapsed;
            SP_AuxEncReading.Visibility = SP_AuxIndexPosStatus.Visibility = SP_AuxEncAbsValStatus.Visibility = SP_AuxEncSubType.Visibility = Visibility.Collapsed;
            TBLOCK_AuxEncDirNoEffect.Visibility = TBLOCK_AuxEncFiltHelp.Visibility = Visibility.Collapsed;
            TBLOCK_TypeNote.Visibility = Visibility.Collapsed;
            CHECKB_ShowSinCosAdv.IsChecked = false;
            // Shows the plain start button; it switches to the 'changed' variant when a display
            // setting is edited.
            SetAS_ApplyButton(false);

            //Set encoder filter div visibility
            SetEncFiltDivVisibility(false);

            //Compile the aux enc comms
            CHECKB_AuxEnc.IsChecked = GeneralServices.SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("ConfigFeedback_ShowAuxEnc",false);

            //Dual loop stuff
            _DualLoopFact = new MsgToControlArgs("DualLoopFact", SITB_DualLoopFact);
            // Dual-loop bindings are built here rather than in InitCommandsList so that ApplyAll
            // can set DontDownload on these exact instances.
            _DualStuckVel = new MsgToControlArgs("DualStuckVel", SITB_DualStuckVel);
            _DualStuckTime = new MsgToControlArgs("DualStuckTime", SDTB_DualStuckTime);
            _GantryDLoopOn = new MsgToControlArgs("GantryDLoopOn", CHECKB_GantryDLoopOn);
            _GantryFdbkSrc = new MsgToControlArgs("GantryFdbkSrc", _SITB_GantryFdbkSrc);

            //Use enc sub type if supported
            _EncSubTypeArgs = new MsgToControlArgs("EncSubType", CBOX_EncSubType);

            //Abs. enc. bits if supported
            _EncAbsBitsArgs = new MsgToControlArgs("EncAbsBits", SITB_EncAbsBits);

            //Regular buffered commands compilation
            _EncDirArgs = new MsgToControlArgs("EncDir", CBOX_EncDir);

            //Abs encoder stuff
            _EncAbsMBArgs = new MsgToControlArgs("EncAbsMB", CBOX_EncAbsMB);
            // The absolute-encoder bindings are only added to _Commands when Connect finds
            // EncAbsMB supported.
            _EncAbsOffArgs = new MsgToControlArgs("EncAbsOff", SITB_EncAbsOff);

            // Uses the same default and unknown index settings as the EncType binding built in
            // InitCommandsList.
            _AuxEncType = new MsgToControlArgs("AuxEncType", CBOX_AuxEncType) {ComboBoxDefaultIndex = 1, ComboBoxUnknownIndex = 0};
            _AuxEncSubType = new MsgToControlArgs("AuxEncSubType", CBOX_AuxEncSubType);
            _AuxEncDir = new MsgToControlArgs("AuxEncDir", CBOX_AuxEncDir);
            _AuxUsrUnits = new MsgToControlArgs("AuxUsrUnits", TBOX_AuxUsrUnits);

            //Aux Abs enc. stuff
            _AuxEncAbsBits = new MsgToControlArgs("AuxEncAbsBits", SITB_AuxEncAbsBits);
            _AuxEncAbsMB = new MsgToControlArgs("AuxEncAbsMB", CBOX_AuxEncAbsMB);
            _AuxEncAbsOff = new MsgToControlArgs("AuxEncAbsOff", SITB_AuxEncAbsOff);

            //Statuses
            _IndexPosArgs = new MsgToControlArgs("IndexPos", TBOX_IndexPos);
            // Status bindings whose DontUpload flag CBOX_EncType_OnSelectionChanged switches, so
            // only the reading that fits the encoder kind is polled.
            _EncAbsValArgs = new MsgToControlArgs("EncAbsVal", TBOX_EncAbsVal);
            _SinCosSetup_21Args = new MsgToControlArgs(SinCosStat, _SinCosSetup_21);
            // Start with uploads off; CBOX_DualLoopOn_OnSelectionChanged turns AuxPos and AuxVel
            // on when DualLoopOn is 1, and GotTachoState turns AInPort on after a valid scan.
            _AuxPosArgs = new MsgToControlArgs("AuxPos", TBOX_AuxPos) {DontUpload = true};
            _AuxVelArgs = new MsgToControlArgs("AuxVel", TBOX_AuxVel) {DontUpload = true};
            _AInPort = new MsgToControlArgs("AInPort", TBOX_AInPort) {DontUpload = true};

            // A second AuxPos binding for the aux status box; Connect turns its upload off where
            // the aux section is not allowed.
            _AuxPosStatusArgs = new MsgToControlArgs("AuxPos", TBOX_AuxPosStatus) { DontUpload = true };
            _AuxIndexPosArgs = new MsgToControlArgs("AuxIndexPos", TBOX_AuxIndexPos);
            _AuxEncAbsValArgs = new MsgToControlArgs("AuxEncAbsVal", TBOX_AuxEncAbsVal);

            // A MapType of 0 clears the label; any other value, such as 2, shows "(2D map.)".
            _MapTypeSITB.TextChanged += (s, e) =>
                                          {
                                              TBLOCK_MapType.Text = _MapTypeSITB.Value == 0 ? "" : String.Format("({0}D map.)",_MapTypeSITB.Value);
                                          };

            //Sin/Cos setup and such
            InitSinCosStuff();

            //Create the syncer
            _DataControlsSync = new DataControlsSync(ToolNameL, () => { _IsCanExitTool = false; });
            // The syncer's events go to private handlers, which reset the change markers before
            // forwarding to this page's own events.
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;

            // Dual-loop mode drives the aux and tacho panels, which encoder-resolution host is
            // used and the gantry visibility.
            CBOX_DualLoopOn.SelectionChanged += CBOX_DualLoopOn_OnSelectionChanged;
            // A manual rescan; ScanTacho disables the page until GotTachoState re-enables it.
            BTN_RefreshTaco.Click += (s, e) => ScanTacho();
            _GetTacho.OnDone += GotTachoState;

            // EmulRat's display controls are not synced directly, so their edits must mark the
            // page changed by hand.
            SITB_EmulRatVal.DataChangedEvent += _ =>
            {
                // Use DataChangedEvent instead of TextChanged - this reduces a lot of assurance code for set op-s
                SITB_EmulRatVal.SetModifiedForeground();
                _IsCanExitTool = false;
            };
            // A direction change is shown in blue and marks the page changed, like other edited
            // values.
            CBOX_EmulRatDir.SelectionChanged += (s, e) =>
            {
                CBOX_EmulRatDir.Foreground = Commons.CLR_Blue;
                _IsCanExitTool = false;
            };

            // Associate the param selection and the address
            CTRL_ParamSelectV.DataContext = new ParameterSelectionVM(_ParamSelectM);
            // Each change of the chosen source rewrites the hidden GantryFdbkSrc value.
            _ParamSelectM.MessageChangedEvent += GantryFdbkSrcChanged;
        }

        /// <summary>
        /// Assigns the field rather than the Axis property, so the setter's status-axis update,
        /// gantry visibility and tacho scan do not run here. Support flags must be set before
        /// InitCombos and InitCommandsList, and the status handler is connected last so it gets the
        /// finished list.
        /// </summary>
        public void Connect(string axis)
        {
            _Axis = axis;

            // The device's known mnemonics are held in lowercase, so each probe lowercases its
            // name.
            _EncSubTypeSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("EncSubType".ToLower());
            _AuxEncSubTypeSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("AuxEncSubType".ToLower());
            _SinCosSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("SinCosSetup".ToLower());
            _SinCosSignalsSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains(SinCosSignals.ToLower());
            _EncAbsBitsSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("EncAbsBits".ToLower());
            _AuxEncAbsValSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("AuxEncAbsVal".ToLower());
            _EncAbsMBSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("EncAbsMB".ToLower());
            // AuxAsPDPosOn needs both the mnemonic and one of the two product types listed; these
            // are the same two types for which Connect hides the aux-encoder section.
            _AuxAsPDPosOnSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("AuxAsPDPosOn".ToLower()) && 
                (CommAPIWrapper.IdentityContainer.ProductType == ProductType.CD4_16E1 ||
                CommAPIWrapper.IdentityContainer.ProductType == ProductType.CDI_E1);
            // GantryDLoopOn also needs multi-gantry support to be on.
            _GantryDLoopOnSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("GantryDLoopOn".ToLower()) && CommonStrings.IsMultiGantrySupported;

            SP_EncAbsMB.Visibility = _EncAbsMBSupported ? Visibility.Visible : Visibility.Collapsed;
            CHECKB_AuxAsPDPosOn.Visibility = _AuxAsPDPosOnSupported ? Visibility.Visible : Visibility.Collapsed;

            // Fills the type and mask combos before InitCommandsList binds them.
            InitCombos();

            var auxAllowed = CommAPIWrapper.IdentityContainer.ProductType != ProductType.CD4_16E1 &&
                             CommAPIWrapper.IdentityContainer.ProductType != ProductType.CDI_E1;
            //Show/hide aux encoder stuff
            SP_AuxEnc.Visibility = auxAllowed ? Visibility.Visible : Visibility.Collapsed;
            // Where the aux section is hidden, the aux position status is not polled either.
            _AuxPosStatusArgs.DontUpload = !auxAllowed;

            // Rebuilt on every Connect. Unknown is always last, so it is index 2 without tacho
            // support and index 3 with it.
            CBOX_DualLoopOn.Items.Clear();
            CBOX_DualLoopOn.Items.Add(new ComboBoxItem { Content = "0 - No dual loop"});
            CBOX_DualLoopOn.Items.Add(new ComboBoxItem { Content = "1 - Aux. encoder" });
            var m = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("DualLoopOn");
            var txt = "Sets the 'Dual Loop' feature mode:\n" +
                "0: Normal mode, no dual loop.\n" +
                "1: Auxiliary encoder is used for the velocity feedback.";
            // Offers the tacho mode only when the device's DualLoopOn maximum is at least 2.
            if (m != null && m.MaxValue >= 2)
            {
                CBOX_DualLoopOn.Items.Add(new ComboBoxItem { Content = "2 - Tacho analog input" });
                txt += "\n2: Tacho analog input is used as the velocity feedback.";
            }
            CBOX_DualLoopOn.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });
            CBOX_DualLoopOn.ToolTip = txt;

            // Checking or unchecking GantryDLoopOn re-evaluates which dual-loop panels show.
            CHECKB_GantryDLoopOn.Checked += (s,args) => SetDualLoopVis();
            CHECKB_GantryDLoopOn.Unchecked += (s, args) => SetDualLoopVis();

            // Converts the loop sample rate from Hz to kHz; 16000 Hz gives 16.0. That factor
            // scales DualStuckTime, shown with two decimals.
            double factor = CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate / 1000.0;    // [Hz -> kHz]
            _DualStuckTime.Factor = new MsgToControlArgs.ScalingFactor(factor, "F02");

            // On a CI master only the CI filter combos are shown; otherwise only the plain ones.
            SetEncFiltDivVisibility(CommAPIWrapper.IdentityContainer.IsCiMaster);

            // EncAbsBits, AuxEncAbsOff, AuxEncAbsMB
            SP_AuxEncAbsBits.Visibility = _AuxEncAbsValSupported ? Visibility.Visible : Visibility.Collapsed;
            // The aux absolute offset and the no-effect note depend only on AuxEncAbsVal support
            // at this point; CBOX_AuxEncType_OnSelectionChanged later narrows the note to absolute
            // types.
            SP_AuxEncAbsOff.Visibility = _AuxEncAbsValSupported ? Visibility.Visible : Visibility.Collapsed;
            TBLOCK_AuxEncDirNoEffect.Visibility = _AuxEncAbsValSupported ? Visibility.Visible : Visibility.Collapsed;

            // Rebuilds both lists for the newly set support flags; InitCommandsList also recreates
            // the filter bindings that ApplyAll uses.
            InitCommandsList();
            _StatusHandler.Connect(Axis, _StatusCommands);
            _ParamSelectM.Connect(axis);
        }

        /// <summary>
        /// Persists the Sin/Cos display choices, which InitSinCosStuff restores on the next
        /// construction. Both slider values are stored with three decimals.
        /// </summary>
        public void Disconnect()
        {
            //Save the settings before we disconnect
            GeneralServices.SettingsHandler.Instance.SetSettingsData("Feedback_SinCos_DisplayMode", CBOX_AS_DisplayMode.SelectedIndex.ToString());
            GeneralServices.SettingsHandler.Instance.SetSettingsData("Feedback_SinCos_DisplayTime", SLIDER_AS_RecTime.Value.ToString("F3"));
            GeneralServices.SettingsHandler.Instance.SetSettingsData("Feedback_SinCos_DisplayGap", SLIDER_AS_RecGap.Value.ToString("F3"));

            // Stops polling, clears the synced controls and resets the EmulRat display, which
            // DataControlsSync does not clear.
            _StatusHandler.Disconnect(true);
            _DataControlsSync.ClearControls();
            _ParamSelectM.Disconnect();
            SITB_EmulRatVal.Text = "";
            CBOX_EmulRatDir.SelectedIndex = -1;
            ClearStuffChanged();
        }
        /// <summary>
        /// True while an edit has not been applied or refreshed.
        /// </summary>
        public bool IsDataChanged()
        {
            return !_IsCanExitTool;
        }

        /// <summary>
        /// Only starts the upload; the controls derived from it are filled in
        /// UploadEndedEventHandler.
        /// </summary>
        public void RefreshAll() { _DataControlsSync.StartUploading(Axis); }

        /// <summary>
        /// Validates in order and stops at the first failure, raising ErrorEvent through
        /// FinishWithError. Next it marks every hidden setting DontDownload, folds the EmulRat sign
        /// back in and starts the download.
        /// </summary>
        public void ApplyAll()
        {
            if (SITB_EmulRatVal.IsValid == false)
            {
                FinishWithError("Invalid 'EmulRat' value");
                return;
            }

            //Check the max input freq
            if (_SinCosSupported && CBOX_EncType.SelectedIndex == (int) EEncType.SinCos)
            {
                // The last MaxInFreq item is Unknown, which cannot be sent.
                if (CBOX_MaxInFreq.SelectedIndex == CBOX_MaxInFreq.Items.Count - 1)
                {
                    FinishWithError("Maximum input frequency can not be set to Unknown");
                    return;
                }
                
                // Tag holds the frequency computed by CBOX_Multiplier_OnSelectionChanged. With
                // multiplier 8, index 1 is 250 and passes, while index 2 is 500 and is refused.
                if (((ComboBoxItem)CBOX_MaxInFreq.SelectedItem).Tag is double maxIn && maxIn > 250)
                {
                    FinishWithError("Maximum input frequency can not exceed 250");
                    return;
                }

                // The N/A multiplier entries and Unknown carry a null Tag, so a missing Tag means
                // no usable resolution.
                if ((CBOX_Multiplier.SelectedItem as ComboBoxItem)?.Tag == null)
                {
                    FinishWithError("Please make sure Resolution is set correctly");
                    return;
                }

                //Amplitude monitoring type check
                var type = ((ComboBoxItem)CBOX_AmpMonType.SelectedItem).Content.ToString();
                // Monitoring type 0, or the last item (Unknown), allows threshold indexes 0..3,
                // and type 1 allows 4..7; for example, type 1 with threshold 2 is refused.
                if ((CBOX_AmpMonType.SelectedIndex == 0 || CBOX_AmpMonType.SelectedIndex == CBOX_AmpMonType.Items.Count - 1)
                    && CBOX_AmpThresholds.SelectedIndex > 3)
                {
                    FinishWithError(type + " monitoring type supports 0 to 3 'Amplitude threshold' values");
                    return;
                }
                if (CBOX_AmpMonType.SelectedIndex == 1 && CBOX_AmpThresholds.SelectedIndex < 4)
                {
                    FinishWithError(type + " monitoring type supports 4 to 7 'Amplitude threshold' values");
                    return;
                }

                // Translates the chosen index into the raw table value in _SinCosSetup_8, the box
                // actually bound for download.
                _SinCosSetup_8.Text = _MaxInFreqVals[CBOX_MaxInFreq.SelectedIndex].ToString();
            }

            // Check if the feedback source is valid
            if (_GantryDLoopOnSupported && CHECKB_GantryDLoopOn.IsChecked == true && !_ParamSelectM.IsValid)
            {
                // The gantry source is checked only when the option exists and is turned on.
                FinishWithError("Please set GantryFdbkSrc to a valid Source");
                return;
            }

            //Update the enable on each control
            _DualLoopFact.DontDownload = SP_DualLoopFact.Visibility != Visibility.Visible;
            _DualStuckVel.DontDownload = SP_DualStuck.Visibility != Visibility.Visible;
            _DualStuckTime.DontDownload = SP_DualStuck.Visibility != Visibility.Visible;
            _GantryDLoopOn.DontDownload= SP_GantryDLoopOn.Visibility != Visibility.Visible;
            _GantryFdbkSrc.DontDownload = SP_GantryDLoopOn.Visibility != Visibility.Visible;
            _EncSubTypeArgs.DontDownload = SP_EncSubType.Visibility != Visibility.Visible;
            _EncAbsBitsArgs.DontDownload = SP_EncAbsBits.Visibility != Visibility.Visible;
            _EncAbsMBArgs.DontDownload = SP_EncAbsMB.Visibility != Visibility.Visible;
            _EncAbsOffArgs.DontDownload = SP_EncAbsOff.Visibility != Visibility.Visible;
            _EncDirArgs.DontDownload = SP_InvertDirection.Visibility != Visibility.Visible;
            // The encoder filter follows the same panel as direction, which is collapsed while the
            // encoder type is Sin/Cos.
            _EncFiltArgs.DontDownload = SP_InvertDirection.Visibility != Visibility.Visible;
            // All Sin/Cos setup elements follow the main Sin/Cos panel, which shows only for the
            // Sin/Cos type.
            foreach (var cmd in _SinCosCommands)
                cmd.DontDownload = SP_SinCosMain.Visibility != Visibility.Visible;

            // All aux settings are skipped when the aux section is hidden, for example on the
            // product types Connect excludes.
            var auxHide = SP_AuxEnc.Visibility != Visibility.Visible;
            _AuxEncType.DontDownload = auxHide;
            _AuxEncSubType.DontDownload = auxHide;
            _AuxEncDir.DontDownload = auxHide;
            _AuxUsrUnits.DontDownload = auxHide;
            _AuxEncFilt.DontDownload = auxHide;
            _AuxEncAbsBits.DontDownload = auxHide;
            _AuxEncAbsMB.DontDownload = auxHide;
            _AuxEncAbsOff.DontDownload = auxHide;

            // EmulRat special
            var val = SITB_EmulRatVal.Value;
            // Direction index 0 keeps the sign and any other index negates it; magnitude 4 with
            // direction 1 stores -4.
            _SITB_EmulRat.Value = CBOX_EmulRatDir.SelectedIndex == 0 ? val : -val;

            // DownloadEndedEventHandler or ErrorEventHandler runs when this completes.
            _DataControlsSync.StartDownloading(Axis, true);
        }

        /// <summary>
        /// Shows the message in a modal error dialog, then goes through ErrorEventHandler, which
        /// also cancels a pending Sin/Cos recording.
        /// </summary>
        private void FinishWithError(string err)
        {
            ModalDialogHandler.Instance.Show(ToolNameL, err, EDialogTheme.ErrorTheme, "", "");
            ErrorEventHandler(this, new SimpleEvent_EventArgs(err));
        }

        /// <summary>
        /// The driver axis the control should relate to.
        /// </summary>
        public String Axis
        {
            // Setting the axis retargets status polling, re-evaluates gantry visibility (which
            // depends on the axis letter) and starts a tacho scan that disables the page until it
            // answers.
            get { return _Axis; }
            set
            {
                _Axis = value;
                _StatusHandler.Axis = _Axis;
                SetGantryDLoopOnVis();

                ScanTacho();
            }
        }

        /// <summary>
        /// Appends the Sin/Cos bindings whether or not the device supports them.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_Commands);
            p.AppendParams(_SinCosCommands);
        }

        private void InitCombos()
        {
            // Mask combos get numeric items with Unknown appended last.
            Services.PopulateNumericComboBoxUnknownLast("EncAbsMB", CBOX_EncAbsMB);
            Services.PopulateNumericComboBoxUnknownLast("AuxEncAbsMB", CBOX_AuxEncAbsMB);

            //Limit the sub types
            var filter = CommAPIWrapper.IdentityContainer.IsCiMaster ? null : new List<int> {1, 2, 3};
            // Encoder sub-types are limited to 1..3 unless the device is a CI master, where the
            // filter is null.
            Services.PopulateComboBoxFromDB("EncType", true, CBOX_EncType, new List<int> { 2, 5 });
            Services.PopulateComboBoxFromDB("AuxEncType", true, CBOX_AuxEncType, new List<int> { 2, 4, 5 });
            Services.PopulateComboBoxFromDB("EncSubType", false, CBOX_EncSubType, filter);
            Services.PopulateComboBoxFromDB("AuxEncSubType", false, CBOX_AuxEncSubType, filter);
        }

        /// <summary>
        /// Exactly one filter pair is visible at a time, matching the combo InitCommandsList binds.
        /// </summary>
        private void SetEncFiltDivVisibility(bool isMaster)
        {
            if (isMaster)
            {
                CBOX_EncFilt.Visibility = Visibility.Collapsed;
                CBOX_AuxEncFilt.Visibility = Visibility.Collapsed;
                CBOX_CiEncFilt.Visibility = CBOX_CiAuxEncFilt.Visibility = Visibility.Visible;
            }
            else
            {
                CBOX_CiEncFilt.Visibility = CBOX_CiAuxEncFilt.Visibility = Visibility.Collapsed;
                CBOX_EncFilt.Visibility = CBOX_AuxEncFilt.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Initilizes the commands list that is buffered.
        /// </summary>
        private void InitCommandsList()
        {
            //Status commands
            _StatusCommands.Clear();
            // Both lists are cleared first because Connect can run again, for example after
            // Disconnect, and would otherwise add duplicate bindings.
            _StatusCommands.Add(new MsgToControlArgs("Pos", TBOX_PosStatus));
            _StatusCommands.Add(new MsgToControlArgs("MapType", _MapTypeSITB));
            _StatusCommands.Add(_IndexPosArgs);
            _StatusCommands.Add(_AuxPosArgs);
            _StatusCommands.Add(_AuxVelArgs);
            _StatusCommands.Add(_AInPort);
            // The Sin/Cos status is polled only when SinCosSetup exists;
            // CBOX_EncType_OnSelectionChanged also stops its upload unless the type is Sin/Cos.
            if (_SinCosSupported) _StatusCommands.Add(_SinCosSetup_21Args);

            //Cfg commands
            _Commands.Clear();
            // DualLoopOn is not kept as a field since no code changes its flags.
            _Commands.Add(new MsgToControlArgs("DualLoopOn", CBOX_DualLoopOn));
            _Commands.Add(_DualLoopFact);
            _Commands.Add(_DualStuckVel);
            _Commands.Add(_DualStuckTime);
            // EncType uses the same default and unknown index settings as AuxEncType.
            _Commands.Add(new MsgToControlArgs("EncType", CBOX_EncType){ComboBoxDefaultIndex = 1, ComboBoxUnknownIndex = 0});
            // EncAbsBits support also adds the EncAbsVal status reading.
            if (_EncAbsBitsSupported)
            {
                _Commands.Add(_EncAbsBitsArgs);
                _StatusCommands.Add(_EncAbsValArgs);
            }
            if (_EncAbsMBSupported)
            {
                _Commands.Add(_EncAbsMBArgs);
                _Commands.Add(_EncAbsOffArgs);
            }
            if (_AuxAsPDPosOnSupported)
            {
                _Commands.Add(new MsgToControlArgs("AuxAsPDPosOn", CHECKB_AuxAsPDPosOn));
            }

            //If this is not a CIMaster, we don't have filter divider, replace the filter combos this way
            _EncFiltArgs = new MsgToControlArgs("EncFilt", CommAPIWrapper.IdentityContainer.IsCiMaster ? CBOX_CiEncFilt : CBOX_EncFilt);
            // Chooses the CI or the plain combo for each filter binding; both are recreated, so
            // ApplyAll always sees the current instances.
            _AuxEncFilt = new MsgToControlArgs("AuxEncFilt", CommAPIWrapper.IdentityContainer.IsCiMaster ? CBOX_CiAuxEncFilt : CBOX_AuxEncFilt);

            // Always added, even when the sub-type is unsupported; ApplyAll still skips it while
            // its panel is hidden.
            _Commands.Add(_EncSubTypeArgs);
            _Commands.Add(new MsgToControlArgs("EncRes", _EncResCtrl.TBOX_EncRes));
            _Commands.Add(_EncDirArgs);
            _Commands.Add(new MsgToControlArgs("ModRev", TBOX_ModRev));
            // Binds EmulRat to the hidden signed box rather than the visible pair.
            _Commands.Add(new MsgToControlArgs("EmulRat", _SITB_EmulRat));
            _Commands.Add(new MsgToControlArgs("UsrUnits", TBOX_UsrUnits));
            _Commands.Add(_EncFiltArgs);


            _Commands.Add(_AuxEncType);
            _Commands.Add(_AuxEncSubType);
            _Commands.Add(_AuxEncDir);
            _Commands.Add(_AuxUsrUnits);
            _Commands.Add(_AuxEncFilt);
            // Aux absolute settings, and the aux position, index and absolute statuses, depend on
            // AuxEncAbsVal support.
            if (_AuxEncAbsValSupported)
            {
                _Commands.Add(_AuxEncAbsBits);
                _Commands.Add(_AuxEncAbsMB);
                _Commands.Add(_AuxEncAbsOff);

                _StatusCommands.Add(_AuxPosStatusArgs);
                _StatusCommands.Add(_AuxIndexPosArgs);
                _StatusCommands.Add(_AuxEncAbsValArgs);
            }

            if (_SinCosSupported)
            {
                //Accept the commanded value from SinCosSetup[8] to show as selected index
                _Commands.Add(new MsgToControlArgs("SinCosSetup[8]", CBOX_MaxInFreq) { DontTouchTooltip = true, DontDownload = true, DontUpload = true });

                // The SinCosSetup[8] binding to CBOX_MaxInFreq above neither uploads nor
                // downloads. The raw value actually moves through _SinCosSetup_8 inside these
                // Sin/Cos bindings.
                _Commands.AddRange(_SinCosCommands);
            }

            if (_GantryDLoopOnSupported)
            {
                // Gantry dual-loop settings are synced only where the gantry option is supported.
                _Commands.Add(_GantryDLoopOn);
                _Commands.Add(_GantryFdbkSrc);
            }

            // Hands the finished list to the syncer; later RefreshAll and ApplyAll calls use it.
            _DataControlsSync.InitCommands(_Commands);
        }

        /// <summary>
        /// May run off the UI thread, so each control update is marshaled with Dispatcher.Invoke
        /// before the event is forwarded.
        /// </summary>
        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            if (_SinCosSupported)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        //Update the Sin/Cos setup screen
                        int v;
                        // A parse failure leaves 0, which is not in _MaxInFreqVals, so IndexOf
                        // returns -1 and the combo falls back to Unknown; so does any raw value
                        // not in the table.
                        int.TryParse(_SinCosSetup_8.Text, out v);
                        var i = _MaxInFreqVals.IndexOf(v);
                        CBOX_MaxInFreq.SelectedIndex = i >= 0 ? i : CBOX_MaxInFreq.Items.Count - 1;
                    }));
            }

            // Update EmulRat fields/controls
            this.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() =>
                {
                    // Splits the signed value for display: -4 becomes 4 with direction index 1,
                    // and 0 or a positive value uses index 0.
                    SITB_EmulRatVal.Value = Math.Abs(_SITB_EmulRat.Value);
                    CBOX_EmulRatDir.SelectedIndex = _SITB_EmulRat.Value < 0 ? 1 : 0;

                    // Turns the uploaded GantryFdbkSrc number back into a parameter selection.
                    SetMasterText();

                    // Setting these controls from code marks them as edited, so the change state
                    // is cleared afterwards.
                    ClearStuffChanged();
                }));

            //Forward the event
            if (UploadEndedEvent != null) UploadEndedEvent(sender, e);
        }
        /// <summary>
        /// When the download was started for a Sin/Cos recording, the recording starts on the UI
        /// thread and DownloadEndedEvent is not raised; otherwise the event is forwarded.
        /// </summary>
        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                _ParamSelectM.SetNotModified();
                ClearStuffChanged();
            }));

            if (_ApplyingSinCos) // Apply & start the sin/cos recording
            {
                _ApplyingSinCos = false;
                this.Dispatcher.Invoke(DispatcherPriority.Normal,new Action(StartSinCosDataRec));
            }
            else
            {
                if (DownloadEndedEvent != null) DownloadEndedEvent(sender, e);
            }
        }
        /// <summary>
        /// Any sync error cancels a pending Sin/Cos recording before ErrorEvent is raised.
        /// </summary>
        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _ApplyingSinCos = false;
            if (ErrorEvent != null) ErrorEvent(sender, e);
        }

        /// <summary>
        /// Gantry dual loop shows only with support, DualLoopOn at 0 (no dual loop), and an axis of
        /// A, C, E or G.
        /// </summary>
        private bool ShowGantryDLoopOn
        {
            get { return _GantryDLoopOnSupported && CBOX_DualLoopOn.SelectedIndex == 0 && (Axis == "A" || Axis == "C" || Axis == "E" || Axis == "G"); } 
        }

        /// <summary>
        /// DualLoopOn index 1 selects the aux encoder.
        /// </summary>
        private bool Aux => CBOX_DualLoopOn.SelectedIndex == 1;

        /// <summary>
        /// Index 2 selects the tacho; it exists only when Connect added it.
        /// </summary>
        private bool Tacho => CBOX_DualLoopOn.SelectedIndex == 2;

        /// <summary>
        /// Gantry visibility feeds SetDualLoopVis, so it is set first.
        /// </summary>
        private void SetGantryDLoopOnVis()
        {
            SP_GantryDLoopOn.Visibility = ShowGantryDLoopOn ? Visibility.Visible : Visibility.Collapsed;
            SetDualLoopVis();
        }

        /// <summary>
        /// Visibility of controls that need gantry axes dual loop active. <br/>
        /// Called from here-: GantryDLoopOn VisChanged, GantryDLoopOn Checked/Unchanged.<br/>
        /// DualLoopOn must be '0' for ALL the controls and <br/>
        /// GantryDLoopOn must be checked, for the list below:<br/>
        /// `DualLoopFact` and (`DualStuckVel` or `DualStuckTime`)
        /// </summary>
        private void SetDualLoopVis()
        {
            // The gantry loop counts only while its panel is shown and its box is checked.
            var gantryOn = ShowGantryDLoopOn && CHECKB_GantryDLoopOn.IsChecked == true;
            // DualLoopFact shows for aux or gantry, and the stuck settings also show for tacho.
            // Selecting tacho therefore hides Fact and shows Stuck.
            SP_DualLoopFact.Visibility = Aux || gantryOn ? Visibility.Visible : Visibility.Collapsed;
            SP_DualStuck.Visibility = Aux || gantryOn || Tacho ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Runs on every selection change, including those made by an upload. It sets panel
        /// visibility, the aux upload flags, tacho scanning and where _EncResCtrl is hosted.
        /// </summary>
        private void CBOX_DualLoopOn_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SP_AuxEncReading.Visibility = Aux ? Visibility.Visible : Visibility.Collapsed;
            SP_AuxAsPDPosOn.Visibility = Aux ? Visibility.Visible : Visibility.Collapsed;
            SP_TachoReading.Visibility = Tacho ? Visibility.Visible : Visibility.Collapsed;
            // AuxPos and AuxVel are polled only in aux mode.
            _AuxPosArgs.DontUpload = !Aux;
            _AuxVelArgs.DontUpload = !Aux;

            SetGantryDLoopOnVis();

            // Tacho mode rescans the tacho, which decides whether AInPort uploads; any other mode
            // stops its upload at once.
            if (Tacho) ScanTacho();
            else _AInPort.DontUpload = true;



            if(Aux)
            {
                // Aux mode moves the resolution control to host 1, tacho mode hosts it nowhere,
                // and every other mode moves it to host 0. Each branch clears the other host so
                // the single control never has two parents.
                CC_EncRes_0.Content = null;
                CC_EncRes_1.Content = _EncResCtrl;
                TBLOCK_DualLoopInfo.Text = "Main Encoder usage:\n" +
                "Used as feedback for position control.\n" +
                "To be connected to the Load encoder.\n\n" +
                "Auxiliary encoder usage:\n" +
                "Used as feedback for velocity control and for commutation.\n" +
                "To be connected to the motor encoder.";
            }
            else if (Tacho)
            {
                CC_EncRes_0.Content = null;
                CC_EncRes_1.Content = null;
                TBLOCK_DualLoopInfo.Text = "Main Encoder usage:\n" +
                    "Used as feedback for position control.\n" +
                    "To be connected to the Load encoder.\n" +
                    "The velocity feedback is taken from the Tacho analog input.\n\n" +
                    "Auxiliary encoder usage:\n" +
                    "Used as an auxiliary position reading, no dedicated purpose.\n" +
                    "Can be used as Master for Gearing.";
            }
            else
            {
                CC_EncRes_1.Content = null;
                CC_EncRes_0.Content = _EncResCtrl;
                TBLOCK_DualLoopInfo.Text = "Main Encoder usage:\n" +
                "Used as feedback for position/velocity control and commutation.\n" +
                "Typically connected to the motor encoder.\n\n" +
                "Auxiliary encoder usage:\n" +
                "Used as an auxiliary position reading, no dedicated purpose.\n" +
                "Can be used as Master for Gearing.";
            }
        }

        /// <summary>
        /// The page stays disabled until GotTachoState re-enables it, so no edit can cross the
        /// scan.
        /// </summary>
        private void ScanTacho()
        {
            this.IsEnabled = false;
            _GetTacho.Scan(Axis);
        }

        /// <summary>
        /// Re-enables the page first, so it comes back even on failure. Any error, no tacho or more
        /// than one tacho is raised as an exception and shown in TBLOCK_TacoErr by the catch block.
        /// </summary>
        private void GotTachoState(List<SyvaZoEventArgs> tacho, string state)
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { IsEnabled = true; }));
            try
            {
                if (String.IsNullOrEmpty(state) == false) throw new Exception("Tacho Err: " + state);
                if (tacho.Count == 0) throw new Exception("No Tacho input selected. Select at Analog I/O page");
                if (tacho.Count > 1) throw new Exception("Duplicate Tacho configurations, please fix at Analog I/O page");
                var aInMode = tacho[0].MsgSent;
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    LBL_AInMode.Content = aInMode;
                    TBLOCK_TacoErr.Visibility = Visibility.Collapsed;
                    SP_ValidTacho.Visibility = Visibility.Visible;

                    string driver, msg;
                    int index;
                    // Splits the found message into driver, mnemonic and index. A driver B with
                    // index 2 gives the tooltip "BAInPort[2]" and retargets _AInPort to axis B,
                    // message "AInPort[2]".
                    _MH.SplitMessage(aInMode, out driver, out msg, out index);
                    TBOX_AInPort.ToolTip = string.Format("{0}AInPort[{1}]", driver, index);
                    _AInPort.SetAxis(driver);
                    _AInPort.SetMessage(string.Format("AInPort[{0}]", index));
                    // Uploads only if DualLoopOn is still tacho when the result arrives.
                    _AInPort.DontUpload = !Tacho;
                }));
            }
            catch (Exception e)
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    SP_ValidTacho.Visibility = Visibility.Collapsed;
                    TBLOCK_TacoErr.Text = e.Message;
                    TBLOCK_TacoErr.Visibility = Visibility.Visible;
                }));
                // A failed scan stops AInPort polling, so no stale port is read.
                _AInPort.DontUpload = true;
            }
        }

        /// <summary>
        /// Derives all main-encoder panels from the type index. Sub-type shows only for Quad,
        /// absolute panels only for absolute types, Sin/Cos panels only for Sin/Cos, and max speed
        /// is hidden for the Dummy type.
        /// </summary>
        private void CBOX_EncType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var sel = CBOX_EncType.SelectedIndex;
            SP_EncSubType.Visibility =
                _EncSubTypeSupported && sel == (int) EEncType.Quad ? Visibility.Visible : Visibility.Collapsed;

            var isAbsEnc = CommonStrings.IsAbsEnc(sel);
            TBLOCK_EncDirNoEffect.Visibility = isAbsEnc ? Visibility.Visible : Visibility.Collapsed;
            // The short text is placed at a wide left margin when the mask option is shown;
            // otherwise the longer sentence follows the combo closely.
            TBLOCK_EncDirNoEffect.Text =  _EncAbsMBSupported ? "No effect (abs. encoder)" : "Direction control and maximal speed have no effect with absolute encoders";
            TBLOCK_EncDirNoEffect.Margin = _EncAbsMBSupported ? new Thickness(350,0,0,0) : new Thickness(5, 0, 0, 0);

            TBOX_EncAbsVal.ToolTip = EncAbsValTT(_EncAbsMBSupported);

            var showAbs = _EncAbsBitsSupported && isAbsEnc;
            SP_IndexPosStatus.Visibility = !isAbsEnc ? Visibility.Visible : Visibility.Collapsed;
            SP_EncAbsValStatus.Visibility = showAbs ? Visibility.Visible : Visibility.Collapsed;
            SP_EncAbsBits.Visibility = showAbs ? Visibility.Visible : Visibility.Collapsed;
            SP_EncAbsOff.Visibility = showAbs && _EncAbsMBSupported ? Visibility.Visible : Visibility.Collapsed;

            var showSinCos = _SinCosSupported && sel == (int)EEncType.SinCos;
            SP_SinCosMain.Visibility = showSinCos ? Visibility.Visible : Visibility.Collapsed;
            SP_SinCosMore.Visibility = showSinCos ? Visibility.Visible : Visibility.Collapsed;             
            TBLOCK_SinCosNote.Visibility = showSinCos ? Visibility.Visible : Visibility.Collapsed; 
            SP_SinCosStatus.Visibility = showSinCos ? Visibility.Visible : Visibility.Collapsed;
            // Direction, and with it the filter binding in ApplyAll, is hidden for Sin/Cos.
            SP_InvertDirection.Visibility = showSinCos ? Visibility.Collapsed : Visibility.Visible;

            var isVirtual = sel == (int)EEncType.Dummy;
            SP_MainMaxSpeed.Visibility = isVirtual ? Visibility.Collapsed : Visibility.Visible;
            if(isVirtual)
                IB_Main.ForceHideInfo();

            TBLOCK_TypeNote.Text = showSinCos ? "See configuration items below" : "Please properly configure max. speed limitation at Config/Pos window";
            // The note shows for any real selection (index 0 or more) that is not Dummy.
            TBLOCK_TypeNote.Visibility = sel >= 0 && !isVirtual ? Visibility.Visible : Visibility.Collapsed;

            // Index position is polled only for non-absolute types, the absolute value only when
            // it is shown, and the Sin/Cos status only for Sin/Cos.
            _IndexPosArgs.DontUpload = isAbsEnc;
            _EncAbsValArgs.DontUpload = !showAbs;
            _SinCosSetup_21Args.DontUpload = !showSinCos;
        }

        /// <summary>
        /// The aux counterpart of the main type handler. Its absolute panels also need AuxEncAbsVal
        /// support, but the upload flags for index position and absolute value follow the type
        /// alone.
        /// </summary>
        private void CBOX_AuxEncType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var sel = CBOX_AuxEncType.SelectedIndex;
            SP_AuxEncSubType.Visibility =
                _AuxEncSubTypeSupported && sel == (int) EEncType.Quad ? Visibility.Visible : Visibility.Collapsed;

            //Abs. encoder specific stuff
            var isAbsEnc = CommonStrings.IsAbsEnc(sel);
            SP_AuxEncAbsBits.Visibility = _AuxEncAbsValSupported & isAbsEnc ? Visibility.Visible : Visibility.Collapsed;
            SP_AuxIndexPosStatus.Visibility = _AuxEncAbsValSupported & !isAbsEnc ? Visibility.Visible : Visibility.Collapsed;
            SP_AuxEncAbsValStatus.Visibility = _AuxEncAbsValSupported & isAbsEnc ? Visibility.Visible : Visibility.Collapsed;
            _AuxIndexPosArgs.DontUpload = isAbsEnc;
            _AuxEncAbsValArgs.DontUpload = !isAbsEnc;

            //Abs./virtual - show their max speed limitation
            var isVirtual = sel == (int)EEncType.Dummy;
            SP_AuxMaxSpeed.Visibility = isVirtual ? Visibility.Collapsed : Visibility.Visible;
            if (isVirtual) IB_Aux.ForceHideInfo();

            //Many stuff doesn't have effect with abs. encoders. So warn the user
            TBLOCK_AuxEncDirNoEffect.Visibility = isAbsEnc ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Saves whether the aux section is expanded; the constructor reads this setting back.
        /// </summary>
        private void CHECKB_AuxEnc_OnClick(object sender, RoutedEventArgs e)
        {
            var val = CHECKB_AuxEnc.IsChecked == true;
            SettingsHandler.Instance.SetSettingsData("ConfigFeedback_ShowAuxEnc", val.ToString());
        }

        /// <summary>
        /// Index 0 has a fixed label. Indexes 1..255 show 12.5/i·4·10^6 truncated, so 2 shows
        /// 25,000,000 and 255 shows 196,078. With Unknown last there are 257 items.
        /// </summary>
        private List<ComboBoxItem> GetEncFiltItems()
        {
            var res = new List<ComboBoxItem>();
            res.Add(new ComboBoxItem { Content = "0 - 100,000,000" });
            for (var i = 1; i < 256; i++)
            {
                // value = (12.5 [MHz] / filter) * 4 * pow(10,6)
                var val = (12.5/i)*4*Math.Pow(10, 3)*Math.Pow(10, 3);

                res.Add(new ComboBoxItem { Content = String.Format("{0} - {1}", i, NumbersHelper.ToDisplayIntStr((int)val)) });
            }

            res.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });
            return res;
        }

        /// <summary>
        /// Eight entries from _CiEncFiltVals plus Unknown; index 7 shows 0.04883·4·10^6 = 195,320.
        /// </summary>
        private List<ComboBoxItem> GetCiEncFiltItems()
        {
            var res = new List<ComboBoxItem>();
            for (var i = 0; i < _CiEncFiltVals.Length; i++)
            {
                // value = (filter [MHz]) * 4 * pow(10,6)
                var val = _CiEncFiltVals[i] * 4 * Math.Pow(10, 3) * Math.Pow(10, 3);
                res.Add(new ComboBoxItem { Content = String.Format("{0} - {1}", i, NumbersHelper.ToDisplayIntStr((int)val)) });
            }

            res.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });
            return res;
        }

        /// <summary>
        /// Resets the hand-tracked change colors and marks nothing pending. Called after upload,
        /// download and Disconnect.
        /// </summary>
        private void ClearStuffChanged()
        {
            CBOX_MaxInFreq.Foreground = Brushes.Black;

            SITB_EmulRatVal.SetNormalForeground(); // Same behavior as CBOX_MaxInFreq & otherds
            CBOX_EmulRatDir.Foreground = Brushes.Black;
            _IsCanExitTool = true;
        }

        #region Sin/Cos stuff
        /// <summary>
        /// Restores the saved display mode, time and gap, with defaults 2, 5 and 5. Change handlers
        /// are attached only afterwards, so the restore does not switch to the 'changed' start
        /// button.
        /// </summary>
        private void InitSinCosStuff()
        {
            //Restore Sin/Cos AS display mode from the settings
            CBOX_AS_DisplayMode.SelectedIndex = GeneralServices.SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("Feedback_SinCos_DisplayMode", 2);
            SLIDER_AS_RecTime.Value = GeneralServices.SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("Feedback_SinCos_DisplayTime", 5);
            SLIDER_AS_RecGap.Value = GeneralServices.SettingsHandler.Instance.GetDoubleSettingsDataSetDefaultOnFail("Feedback_SinCos_DisplayGap", 5);
            CBOX_AS_DisplayMode.SelectionChanged += (sender, args) => { SetAS_ApplyButton(true); };
            SLIDER_AS_RecTime.ValueChanged += (sender, args) => { SetAS_ApplyButton(true); };
            SLIDER_AS_RecGap.ValueChanged += (sender, args) => { SetAS_ApplyButton(true); };

            //Commands to support
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[1]", CBOX_SignalGain));
            // Binds elements 1..20 in order; element 21 is the status handled through
            // _SinCosSetup_21. ApplyAll writes element 8's raw value from the MaxInFreq table.
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[2]", CBOX_SinOffset));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[3]", CBOX_CosOffset));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[4]", CBOX_CosSinRatio));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[5]", CBOX_PhaseCalibration));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[6]", CBOX_Multiplier));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[7]", CBOX_Hysteresis));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[8]", _SinCosSetup_8));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[9]", CBOX_OutputABZ));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[10]", CBOX_Direction));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[11]", CBOX_CounterCfg));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[12]", CBOX_ZeroSignalPos));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[13]", CBOX_ZeroSignalLength));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[14]", CBOX_ZeroSignalLogic));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[15]", CBOX_AmpMonType));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[16]", CBOX_AmpThresholds));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[17]", CBOX_AmpErr));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[18]", CBOX_FreqErr));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[19]", CBOX_TestMode));
            _SinCosCommands.Add(new MsgToControlArgs("SinCosSetup[20]", CBOX_AnalogTestMode));

            //Hide main setup controls
            SP_SinCosMain.Visibility = SP_SinCosMore.Visibility = TBLOCK_SinCosNote.Visibility = SP_SinCosStatus.Visibility = TBLOCK_SinCosInfo.Visibility = Visibility.Collapsed;

            //Uncheck some checkboxes
            CHECKB_ShowIncSig.IsChecked = false;
            // Both display options start unchecked.
            CHECKB_ShowSignalMon.IsChecked = false;

            //Automatically update Sine/Cosine converter chip init. result
            _SinCosSetup_21.TextChanged += (sender, args) => OnSinCosStatus();

            #region Fill-in values to the combo boxes
            //Sine and cosine offset
            for (var i = 0; i <= 127; i++)
            {
                // Indexes 0..127 are labeled -i·7.8125 and indexes 128..255 are labeled
                // +(i-128)·7.8125. Index 5 shows -39.0625 and index 130 shows 15.6250; Unknown is
                // 256.
                CBOX_SinOffset.Items.Add(new ComboBoxItem { Content = String.Format("{0}: {1:F4}", i, -i * 7.8125) });
                CBOX_CosOffset.Items.Add(new ComboBoxItem { Content = String.Format("{0}: {1:F4}", i, -i * 7.8125) });
            }
            // The second half continues the index at 128 with positive values.
            for (var i = 0; i <= 127; i++)
            {
                CBOX_SinOffset.Items.Add(new ComboBoxItem { Content = String.Format("{0}: {1:F4}", (128 + i), i * 7.8125) });
                CBOX_CosOffset.Items.Add(new ComboBoxItem { Content = String.Format("{0}: {1:F4}", (128 + i), i * 7.8125) });
            }
            CBOX_SinOffset.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });
            CBOX_CosOffset.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });


            //Cosine/Sine ratio
            for (var i = 0; i <= 15; i++)
                CBOX_CosSinRatio.Items.Add(new ComboBoxItem { Content = String.Format("{0}: {1:F6}", i, 1.0 + i * 0.006667) });
            // Indexes 0..15 are labeled 1+i·0.006667 and 16..31 are labeled 1-(i-16)·0.006667, so
            // 17 shows 0.993333.
            for (var i = 0; i <= 15; i++)
                CBOX_CosSinRatio.Items.Add(new ComboBoxItem { Content = String.Format("{0}: {1:F6}", 16 + i, 1.0 - i * 0.006667) });
            CBOX_CosSinRatio.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });

            //Phase Calibration
            var ctr = 0;
            // ctr numbers all 64 entries in sequence. 0..17 rise by 0.703125 from 90, 18..31 hold
            // 102.65625, 32..49 fall from 90, and 50..63 hold 77.34375. Unknown sits at 64.
            for (var i = 0; i < 18; i++, ctr++)
                CBOX_PhaseCalibration.Items.Add(new ComboBoxItem { Content = String.Format("{0} - {1:F6}", ctr, 90 + i * 0.703125) });
            for (var i = 18; i <= 31; i++, ctr++)
                CBOX_PhaseCalibration.Items.Add(new ComboBoxItem { Content = String.Format("{0} - {1:F6}", ctr, 90 + 18 * 0.703125) });
            for (var i = 0; i < 18; i++, ctr++)
                CBOX_PhaseCalibration.Items.Add(new ComboBoxItem { Content = String.Format("{0} - {1:F6}", ctr, 90 - i * 0.703125) });
            for (var i = 18; i <= 31; i++, ctr++)
                CBOX_PhaseCalibration.Items.Add(new ComboBoxItem { Content = String.Format("{0} - {1:F6}", ctr, 90 - 18 * 0.703125) });
            CBOX_PhaseCalibration.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });

            //Interpolation factor - Add the unsupported entries at the beginning
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "0 - N/A", Tag = null });
            // Indexes 0..2 and 14..31 are collapsed and disabled, so the user cannot pick them
            // from the list. Indexes 16..31 still carry Tags, so an uploaded value there still
            // gives usable MaxInFreq values. Unknown is last, with a null Tag.
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "1 - N/A", Tag = null });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "2 - N/A", Tag = null });
            for (var i = 13; i >= 3; i--)
            {
                // i=13 gives index 3 and 8192, and i=3 gives index 13 and 8.
                var val = (int)Math.Pow(2, i);
                CBOX_Multiplier.Items.Add(new ComboBoxItem { Content = String.Format("{0} - {1}", 16 - i, val), Tag = val });
            }
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "14 - N/A", Tag = null });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "15 - N/A", Tag = null });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "16 - 2000", Tag = 2000 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "17 - 1600", Tag = 1600 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "18 - 1000", Tag = 1000 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "19 - 800", Tag = 800 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "20 - 500", Tag = 500 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "21 - 400", Tag = 400 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "22 - 250", Tag = 250 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "23 - 125", Tag = 125 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "24 - 320", Tag = 320 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "25 - 160", Tag = 160 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "26 - 80", Tag = 80 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "27 - 40", Tag = 40 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "28 - 200", Tag = 200 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "29 - 100", Tag = 100 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "30 - 50", Tag = 50 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { IsEnabled = false, Visibility = Visibility.Collapsed, Content = "31 - 25", Tag = 25 });
            CBOX_Multiplier.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr, Tag = null });

            //Maximum input frequency - texts are filled when the interpolation factor is selected
            for (var i = 0; i < _MaxInFreqVals.Count; i++)
                CBOX_MaxInFreq.Items.Add(new ComboBoxItem());
            // Twelve blank items, one per _MaxInFreqVals entry, are labeled by
            // CBOX_Multiplier_OnSelectionChanged; Unknown is index 12. The zero-position combo
            // then gets 32 items at 11.25 each, plus Unknown.
            CBOX_MaxInFreq.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });

            //Zero signal position - upper bits
            for (var i = 0; i <= 31; i++)
                CBOX_ZeroSignalPos.Items.Add(new ComboBoxItem { Content = String.Format("{0} - {1:F2}", i, 11.25 * i) });

            //Zero signal position - default value
            CBOX_ZeroSignalPos.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr });
            #endregion
        }

        /// <summary>
        /// "0" means OK. Any other text is split into four bytes: result code, error code, array
        /// index and address. For example, 458753 (0x00070001) gives result 1 and index 7, which
        /// reads "SinCosSetup[7] is out of range". Text that fails to parse counts as 0 and reports
        /// unknown error code 0.
        /// </summary>
        private void OnSinCosStatus()
        {
            if (_SinCosSetup_21.Text == "0")
            {
                TBOX_SinCosStat.Text = "OK";
                TBOX_SinCosStat.Foreground = Commons.CLR_Blue;
                TBOX_SinCosStat.ToolTip = "SinCosSetup[21]; Sine/Cosine setup valid";
            }
            else
            {
                TBOX_SinCosStat.Text = "ERR";
                TBOX_SinCosStat.Foreground = Commons.CLR_RedDark;


                uint val;
                uint.TryParse(_SinCosSetup_21.Text, out val);
                var res = val & 0xFF;
                var cde = (val & 0xFF00) >> 8;
                var inx = (val & 0xFF0000) >> 16;
                var adr = (val & 0xFF000000) >> 24;

                if (res == 1)
                    TBOX_SinCosStat.ToolTip = String.Format("{0}; SinCosSetup[{1}] is out of range", SinCosStat, inx);
                else if (res == 2)
                    TBOX_SinCosStat.ToolTip = "SinCosSetup[21]; Failed writing to the converter chip\n"
                    + String.Format("Error code:\t{0}\n", cde)
                    + String.Format("Address:\t{0}\n", adr)
                    + String.Format("Data:\t{0}\n", inx)
                    + "Please report/consult Cynevex";
                else if (res == 3)
                    TBOX_SinCosStat.ToolTip = "SinCosSetup[21]; AG300 controller does not support Sin/Cos encoder for encoder port C";
                else
                    TBOX_SinCosStat.ToolTip = String.Format("{0}; Unknown error code: {1}", SinCosStat, res);
            }
        }

        //Interpolation selected, fix the required frequency factor combo box
        private void CBOX_Multiplier_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //The factors from the manual table
            var maxInVals = new double[_MaxInFreqVals.Count];

            // A null Tag, from an N/A entry, Unknown or no selection, disables the frequency combo
            // and leaves its labels unchanged.
            var m = (CBOX_Multiplier.SelectedItem as ComboBoxItem)?.Tag;
            if (m == null)
            {
                CBOX_MaxInFreq.IsEnabled = false;
                return;
            }

            CBOX_MaxInFreq.IsEnabled = true;
            var multFact = (int)m;
            // Each limit is a fixed base divided by the interpolation factor. Multiplier 1000
            // gives 1.2, 2, 4 and so on up to 2048; multiplier 25 gives 48 up to 81920.
            maxInVals[0] = 1200.0 / multFact;
            maxInVals[1] = 2000.0 / multFact;
            maxInVals[2] = 4000.0 / multFact;
            maxInVals[3] = 8000.0 / multFact;
            maxInVals[4] = 16000.0 / multFact;
            maxInVals[5] = 32000.0 / multFact;
            maxInVals[6] = 64000.0 / multFact;
            maxInVals[7] = 128000.0 / multFact;
            maxInVals[8] = 256000.0 / multFact;
            maxInVals[9] = 512000.0 / multFact;
            maxInVals[10] = 1024000.0 / multFact;
            maxInVals[11] = 2048000.0 / multFact;

            //Enter the values into the combo box
            for (var i = 0; i < maxInVals.Length; i++)
            {
                // Only items 0..11 are relabeled; Unknown keeps its text and has no Tag.
                var item = (ComboBoxItem) CBOX_MaxInFreq.Items[i];
                item.Content = String.Format("{0} - {1:F2}", i, maxInVals[i]);
                item.Tag = maxInVals[i];
            }
        }

        private void CBOX_MaxInFreq_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        { 
            // Shows the raw table value in hex, so index 0 shows "(raw: 0x4)". Unknown or no
            // selection leaves the previous text.
            if (CBOX_MaxInFreq.SelectedIndex >= 0 && CBOX_MaxInFreq.SelectedIndex < _MaxInFreqVals.Count)
                TBOX_FCTR_Stat.Text = String.Format("(raw: 0x{0:X})", _MaxInFreqVals[CBOX_MaxInFreq.SelectedIndex]);
        }

        /// <summary>
        /// The adjust panel shows in analog test mode 1, and its hint shows in any other mode;
        /// neither shows without SinCosSignals support.
        /// </summary>
        private void CBOX_AnalogTestMode_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SP_SinCosAdjust.Visibility = _SinCosSignalsSupported && CBOX_AnalogTestMode.SelectedIndex == 1 ? Visibility.Visible : Visibility.Collapsed;
            TBLOCK_SinCosAdjust.Visibility = _SinCosSignalsSupported && CBOX_AnalogTestMode.SelectedIndex != 1 ? Visibility.Visible : Visibility.Collapsed;
        }


        /// <summary>
        /// Set by the start button, consumed by DownloadEndedEventHandler and cleared by any error,
        /// so a recording starts only after a successful apply.
        /// </summary>
        private bool _ApplyingSinCos;
        /// <summary>
        /// Applies all settings first; the recording begins once the download ends.
        /// </summary>
        private void BTN_ApplySinCosDisplayAndStart(object sender, RoutedEventArgs e)
        {
            _ApplyingSinCos = true;
            ApplyAll();
        }
        /// <summary>
        /// Builds one chart from the display mode. Modes 0 and 1 plot a signal pair with a trigger
        /// value of 2500, mode 2 plots sine and cosine with 0, mode 3 plots cosine against sine,
        /// and any other mode does nothing.
        /// </summary>
        private void StartSinCosDataRec()
        {
            RecDataSetup.Chart Chart;
            var Verts = new List<RecDataSetup.Vector>();
            const string MIN = "Mean";
            const string MAX = "Peak To Peak";
            var angle = 0;


            switch (CBOX_AS_DisplayMode.SelectedIndex)
            {
                case 0 :
                    angle = 2500;
                    Verts.Add(new RecDataSetup.Vector(GetSinCosCanCode(1), Colors.Red, MIN, MAX, false));
                    Verts.Add(new RecDataSetup.Vector(GetSinCosCanCode(2), Colors.Blue, MIN, MAX, false));
                    Chart = new RecDataSetup.Chart("Positive Sine Signal (SinCosSignals[1]) and Negative Sine Signal (SinCosSignals[2]), [mV]", Verts, 0){ IsShowMeasurements = true };
                    break;

                case 1 :
                    angle = 2500;
                    Verts.Add(new RecDataSetup.Vector(GetSinCosCanCode(4), Colors.Red, MIN, MAX, false));
                    Verts.Add(new RecDataSetup.Vector(GetSinCosCanCode(5), Colors.Blue, MIN, MAX, false));
                    Chart = new RecDataSetup.Chart("Positive Cosine Signal (SinCosSignals[4]) and Negative Cosine Signal (SinCosSignals[5]), [mV]", Verts, 0) { IsShowMeasurements = true };
                    break;

                case 2 :
                    Verts.Add(new RecDataSetup.Vector(GetSinCosCanCode(3), Colors.Red, MIN, MAX, false));
                    Verts.Add(new RecDataSetup.Vector(GetSinCosCanCode(6), Colors.Blue, MIN, MAX, false));
                    Chart = new RecDataSetup.Chart("Sine Signal (SinCosSignals[3]) and Cosine Signal (SinCosSignals[6]), [mV]", Verts, 0) { IsShowMeasurements = true };
                    break;

                case 3 :
                    // X-Y mode passes the sine CAN code to the chart as its x source, with equal
                    // axis scales and no measurements.
                    const string Nothing = "None"; 
                    Verts.Add(new RecDataSetup.Vector(GetSinCosCanCode(6), Colors.Red, Nothing, Nothing, true));
                    var sin = GetSinCosCanCode(3);
                    Chart = new RecDataSetup.Chart("Cosine = f(Sine), both [mV]", Verts, sin){IsEqualScale = true};
                    break;

                default:
                    return;
            }

            // Period comes from the time slider and Resolution from the gap slider; Gap is fixed
            // at -1.
            var rec = new RecDataSetup { Period = SLIDER_AS_RecTime.Value, Gap = -1, Resolution = SLIDER_AS_RecGap.Value };

            // The trigger is 'greater than' on the first plotted signal, with 2500 or 0 from the
            // mode, and it sits at position 10.
            var triggersParams = new TriggerParamsValues((int)TriggerType.GreaterThan, Verts[0].CanCode, angle, -1, 0);
            rec.TriggersParamsMgr.TriggersParams[0] = new TriggerParams(triggersParams, 1, 1);
            rec.TriggersParamsMgr.TriggersPosition = 10;

            rec.ChartsData.Add(Chart);

            // Needs GVC to be set; the recorder's progress callback then disables the start
            // buttons until the recording ends.
            GVC.SetRecordingData(rec);
            GVC.StartExtAutoRecording();

            // The settings now in use are applied, so the plain start button returns.
            SetAS_ApplyButton(false);
        }

        /// <summary>
        /// Looks up SinCosSignals by its uppercase mnemonic and returns the CAN message for this
        /// axis and array index.
        /// </summary>
        private int GetSinCosCanCode(int index)
        {
            return CommAPIWrapper.MessagesContainer.MnemonicToData[SinCosSignals.ToUpper()].GetCanMessage(Axis, index);
        }

        /// <summary>
        /// Exactly one of the two start buttons is visible; the 'changed' one shows after any
        /// display setting is edited.
        /// </summary>
        private void SetAS_ApplyButton(bool isChanged)
        {
            BTN_AS_Start.Visibility = isChanged ? Visibility.Collapsed : Visibility.Visible;
            BTN_AS_StartChanged.Visibility = !isChanged ? Visibility.Collapsed : Visibility.Visible;
        }
        #endregion

        /// <summary>
        /// Decodes the uploaded GantryFdbkSrc number into axis, mnemonic and index for the
        /// selector, and marks it unmodified. A number that does not decode marks the selector
        /// invalid.
        /// </summary>
        private void SetMasterText()
        {
            var parameterData = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(_SITB_GantryFdbkSrc.Value);
            if (parameterData != null)
            {
                _ParamSelectM.SetSelection(parameterData.ParameterAxis, parameterData.ParameterFullData.Mnemonic,
                    parameterData.ParameterIndex);
                _ParamSelectM.SetNotModified();
            }
            else
            {
                _ParamSelectM.SetToInvalid();
            }
            _ParamSelectM.SourceTooltip = _SITB_GantryFdbkSrc.ToolTip?.ToString();
        }

        /// <summary>
        /// Resets the value to 0 first, so an invalid selection leaves 0 and ApplyAll refuses it
        /// while gantry dual loop is checked.
        /// </summary>
        private void GantryFdbkSrcChanged()
        {
            _SITB_GantryFdbkSrc.Value = 0;

            if (_ParamSelectM.IsValid == false)
            {
                return;
            }

            var parData = new ParameterData {
                ParameterFullData = _ParamSelectM.ParameterData,
                ParameterAxis = _ParamSelectM.SelectedAxis,
                ParameterIndex = _ParamSelectM.ArrayIndex
            };

            _SITB_GantryFdbkSrc.Value = ParameterCanDescriptionHandler.CanDescriptionFromParameterData(parData);
        }
    }
}
