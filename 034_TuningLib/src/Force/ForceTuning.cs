/*
 * Builds the force tuning panel, or the current tuning panel when there is no force sensor. It
 * binds controller mnemonics to on-screen controls for tuning parameters and live statuses, and
 * hosts the force filter and compensation table tabs. Connect checks which optional mnemonics the
 * controller defines. Initialize then builds the parameter and status lists for the chosen sensor
 * case, reading the ForcePIVOn probe result, so Connect must run before it. Connect, Disconnect
 * and ChangeAxis pass the axis on to the status handler and the force filters. The command buttons
 * only raise events, while motor on/off messages are sent straight to the handler's axis.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using GeneralComms;
using QualaTix;
using PCSuiteCommons.CustomControls;
using StatusesLib;
using TuningLib.PIV;
using TuningLib.Spring;

namespace TuningLib.Force
{
    public partial class ForceTuning
    {
        /// <summary>
        /// Mnemonic-to-control bindings for the tuning parameters; null until Initialize runs, then
        /// rebuilt on every call for the chosen sensor case.
        /// </summary>
        public List<MsgToControlArgs> Parameters { get; private set; }
        /// <summary>
        /// Mnemonic names for snapshots; unlike Parameters it always names both the current and
        /// force gains, plus MaxForceErrOL and ForcePIVOn when they are supported.
        /// </summary>
        public List<string> ParametersS { get; private set; }
        /// <summary>
        /// Raised with no arguments by the Apply command button; the command injection itself is
        /// left to whoever subscribes.
        /// </summary>
        public Action ApplyForceCommandEvent;
        public Action DisableForceCommandEvent;

        /// <summary>
        /// Feeds live statuses into the controls chosen in Initialize; its Axis is also the target
        /// of the motor on/off messages.
        /// </summary>
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        private readonly APISendWrapper _MotorOnSOM = new APISendWrapper();
        private readonly ModeSwitching _ModeSwitching;
        /// <summary>
        /// Never shown; it receives OperationMode as a number, and its change event writes the
        /// readable mode text into TBOX_OperationMode.
        /// </summary>
        private readonly SmartIntTextBox _SITB_OperationMode = new SmartIntTextBox();
        /// <summary>
        /// Set in Connect when the controller defines ForcePIVOn; Initialize reads it to add that
        /// parameter.
        /// </summary>
        private bool _ForcePIVOnSup;

        public MeasureControlVM MeasureVM { get; }
        /// <summary>
        /// The compensation table's measurement inputs (positions, speed, wait), on the
        /// Compensation Table tab.
        /// </summary>
        public MeasurementInputs CompFiltMeasInputs { get; } = new MeasurementInputs();
        /// <summary>
        /// Set on Connect: the controller has the force compensation table (CompFiltTble).
        /// </summary>
        public bool CompFiltSupported { get; private set; }
        /// <summary>
        /// Raised on every tab change: true when the Compensation Table tab is shown.
        /// </summary>
        public event Action<bool> CompFiltTabSelectedEvent;
        /// <summary>
        /// True while the force filter tab holds edits that have not been applied, as reported by
        /// the filters control.
        /// </summary>
        public bool ForceFltDataChanged => _ForceFilters.IsDataChanged;

        private readonly Filters _ForceFilters = new Filters(FilterTypes.Frc);
        /// <summary>
        /// Tab keys: the same strings are the button captions and the values compared in ShowTab.
        /// </summary>
        private const string TuningTab = "Tuning";
        private const string ForceFltTab = "Force Filter";
        private const string CompFiltTab = "Compensation Table";

        /// <summary>
        /// Adds the force feedback filter and the compensation table measurement (driven through
        /// measureVM by the page) as tabs beside the tuning parameters.
        /// </summary>
        public ForceTuning(ModeSwitching ms, MeasureControlVM measureVM) : this(ms)
        {
            MeasureVM = measureVM;
            SP_CompFilt.DataContext = measureVM;
            CC_CompFiltMeasInputs.Content = CompFiltMeasInputs;
            CC_ForceFlt.Content = _ForceFilters;

            TAB_Force.AddButton(TuningTab);
            TAB_Force.AddButton(ForceFltTab);
            TAB_Force.AddButton(CompFiltTab);
            // The clicked button's key arrives as e.Message, and ShowTab matches it against the
            // three tab constants.
            TAB_Force.ButtonClickedEvent += (s, e) => ShowTab(e.Message);
            TAB_Force.ClickButton(TuningTab);
        }

        private void ShowTab(string tab)
        {
            // The tuning view is every child of SP_Root except the tab strip, so all of it shows
            // only on the Tuning tab. The filter and table hosts are set after this loop, so their
            // own tab wins even if they sit inside SP_Root.
            foreach (UIElement child in SP_Root.Children)
            {
                if (child != TAB_Force)
                    child.Visibility = tab == TuningTab ? Visibility.Visible : Visibility.Collapsed;
            }
            CC_ForceFlt.Visibility = tab == ForceFltTab ? Visibility.Visible : Visibility.Collapsed;
            SP_CompFilt.Visibility = tab == CompFiltTab ? Visibility.Visible : Visibility.Collapsed;
            // Subscribers get true only on the Compensation Table tab. An unknown key hides
            // everything but the tab strip and reports false.
            CompFiltTabSelectedEvent?.Invoke(tab == CompFiltTab);
        }

        /// <summary>
        /// Raises CompFiltTabSelectedEvent again for the tab shown now.
        /// </summary>
        public void RefreshTabState() => ShowTab(TAB_Force.SelectedTabKey ?? TuningTab);

        public void RefreshForceFlt() => _ForceFilters.RefreshAll();

        public void ApplyForceFlt() => _ForceFilters.ApplyAll();

        /// <summary>
        /// ParametersS is set only by Initialize, so call this after it; the tuning names go in
        /// before the filter's own entries.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(ParametersS);
            _ForceFilters.AppendSnapshotParams(p);
        }

        //================================================================================================================
        public ForceTuning(ModeSwitching ms)
        {
            InitializeComponent();
            _ModeSwitching = ms;

            // Turns the numeric OperationMode status into text each time its value changes.
            _SITB_OperationMode.DataChangedEvent += sitb =>
                TBOX_OperationMode.Text = StatusTexts.GetOperationModeText(sitb.Value);

            TBLOCK_UnitsInfo.Visibility = Visibility.Hidden;
        }

        public void Connect(string axis)
        {
            // Feature check: a non-null lookup means the controller defines ForcePIVOn, and the
            // checkbox is collapsed otherwise.
            _ForcePIVOnSup = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ForcePIVOn") != null;
            CHECKB_ForcePIVOn.Visibility = _ForcePIVOnSup ? Visibility.Visible : Visibility.Collapsed;

            // Starts the handler on the axis with no status bindings; Initialize later disconnects
            // it and reconnects it with the sensor-specific list.
            _StatusHandler.Connect(axis, new List<MsgToControlArgs>{ });

            CompFiltSupported = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("CompFiltTble") != null;
            _ForceFilters.Connect(axis);
        }

        public void Disconnect()
        {
            _StatusHandler.Disconnect();
            _ForceFilters.Disconnect();
            // Clears the last shown mode text so that no stale value stays on screen after
            // disconnecting.
            TBOX_OperationMode.Text = "";
        }

        public void ChangeAxis(string axis)
        {
            // Only retargets the two handlers; the parameter and status lists stay as the last
            // Initialize built them.
            _StatusHandler.Axis = axis;
            _ForceFilters.Axis = axis;
        }

        public void Initialize(string axis, bool noForceSensor)
        {
            BTN_UnitsInfo.ForceHideInfo();

            // Caption word for labels, buttons and tooltips: "Current" when noForceSensor is set,
            // otherwise "Force".
            var modeType = noForceSensor ? "Current" : "Force";
            LBL_Status.Content = modeType + " Statuses";
            BTN_Apply.Content = "Apply " + modeType + " Command";
            BTN_Apply.ToolTip = "Enables the motor and applies the above defined " + modeType + " command injection";
            BTN_Disable.Content = "Disable " + modeType + " Command";
            BTN_Disable.ToolTip = "Disables the injection of " + modeType + " commands, also turn off the motor";

            // Rebuilt from scratch on every call, so repeated Initialize calls never duplicate the
            // optional entries added below.
            ParametersS = new List<string>
            {
                "CurrGain",
                "CurrKi",
                "ForceGain",
                "ForceKi",
                "ForceKd",
                "ForceFFW",
                "ForceVelFFW",
                "ForceRefFOn",
                "ForceRefFilt",
                "MaxForceErr",
            };

            // Stops the handler before rebinding, so the new status list replaces the one from
            // Connect or from an earlier Initialize.
            _StatusHandler.Disconnect();

            // Statuses shared by both cases: operation mode plus the two mode-switch positions,
            // shown in the ModeSwitching panel's text boxes.
            var statusControls = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("OperationMode",     _SITB_OperationMode),
                new MsgToControlArgs("ModeSwitchPos[1]",  _ModeSwitching.TBOX_ModeSwitchPos1),
                new MsgToControlArgs("ModeSwitchPos[2]",  _ModeSwitching.TBOX_ModeSwitchPos2),
            };

            // Without a force sensor only the current loop gains are tuned, only current reference
            // and feedback are shown, and the open-loop error row is hidden.
            if (noForceSensor)
            {
                SP_MaxErrOL.Visibility = Visibility.Hidden;

                Parameters = new List<MsgToControlArgs>
                {
                    new MsgToControlArgs("CurrGain",      SITB_CurrentPIGain),
                    new MsgToControlArgs("CurrKi",        SITB_CurrentPIIntegral),
                };

                statusControls.Add(new MsgToControlArgs("CurrRef",           TBOX_CurrRef));
                statusControls.Add(new MsgToControlArgs("MotorCurr",         TBOX_MotorCurr));
            }
            else
            {
                // The name is lowered before the lookup in AllMnemonicsHashLow, unlike the
                // GetDataFromMnemonic null checks used elsewhere in this class.
                bool supOpenLoopErr = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("MaxForceErrOL".ToLower());
                SP_MaxErrOL.Visibility = supOpenLoopErr ? Visibility.Visible : Visibility.Collapsed;

                // ForceRefFOn is bound with IgnoreError set, and ForceRefFilt through
                // ScalingFactor(100, "F2"), where "F2" is two decimal places; both settings are
                // interpreted by MsgToControlArgs.
                Parameters = new List<MsgToControlArgs>
                {
                    new MsgToControlArgs("ForceGain",     SITB_Gain),
                    new MsgToControlArgs("ForceKi",       SITB_Integral),
                    new MsgToControlArgs("ForceKd",       SITB_Derivative),
                    new MsgToControlArgs("ForceFFW",      SITB_ForceFFW),
                    new MsgToControlArgs("ForceVelFFW",   SITB_VelFFW),
                    new MsgToControlArgs("ForceRefFOn",   CHECKB_ForceFiltUse) { IgnoreError = true },
                    new MsgToControlArgs("ForceRefFilt",  SDTB_FilterFreq) { Factor = new MsgToControlArgs.ScalingFactor(100, "F2") },
                    new MsgToControlArgs("MaxForceErr",   SITB_MaxForceErr),
                };

                if (supOpenLoopErr)
                {
                    // Added to both lists, so the open-loop limit is tuned and also saved in
                    // snapshots.
                    Parameters.Add(new MsgToControlArgs("MaxForceErrOL", SITB_MaxForceErrOL));
                    ParametersS.Add("MaxForceErrOL");
                }

                statusControls.Add(new MsgToControlArgs("ForceRef",   TBOX_ForceRef));
                statusControls.Add(new MsgToControlArgs("Force",      TBOX_Force));
                statusControls.Add(new MsgToControlArgs("ForceErr",   TBOX_ForceErr));
            }

            // Applies to both sensor cases and relies on _ForcePIVOnSup from an earlier Connect.
            if (_ForcePIVOnSup)
            {
                ParametersS.Add("ForcePIVOn");
                Parameters.Add(new MsgToControlArgs("ForcePIVOn", CHECKB_ForcePIVOn));
            }

            // Reconnects the status handler with the final list, which is shared plus
            // sensor-specific statuses.
            _StatusHandler.Connect(axis, statusControls);
        }

        //------------------------------------------------------------------------------
        private void BTN_ApplyForceCommand_OnClick(object sender, RoutedEventArgs e)
        {
            ApplyForceCommandEvent?.Invoke();
        }

        //------------------------------------------------------------------------------
        private void BTN_DisableForceCommand_OnClick(object sender, RoutedEventArgs e)
        {
            DisableForceCommandEvent?.Invoke();
        }

        //------------------------------------------------------------------------------
        private void BTN_MotorOn_OnClick(object sender, RoutedEventArgs e)
        {
            // Sent directly to the status handler's current axis, so it follows ChangeAxis.
            _MotorOnSOM.SendMessage(_StatusHandler.Axis, "MotorOn=1");
        }

        //------------------------------------------------------------------------------
        private void BTN_MotorOff_OnClick(object sender, RoutedEventArgs e)
        {
            _MotorOnSOM.SendMessage(_StatusHandler.Axis, "MotorOn=0");
        }
    }
}
