/*
 * Polls one controller axis for the state of each control algorithm and for every discrete-input
 * function, and shows the results as rows that can also switch an algorithm off or on. Connect
 * builds the row list and starts a one-shot 100 ms timer. The timer runs Refresh, which sends one
 * bulk read for all algorithm mnemonics and one for every DInMode entry. OnGotStatuses maps the
 * first batch onto the rows by index, and OnDioStatus folds the second batch into the last row and
 * restarts the timer, so polling runs until Disconnect. A row's button sends a write through
 * SendDisableCommand, and the window stays disabled until that write reports back.
 */
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Services.ParamInfo;
using ConfigurationLib.Discrete;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib.Messages;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Local = QualaTix.Local;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// Interaction logic for FloatingAlgsStats.xaml
    /// </summary>
    public partial class FloatingAlgsStats : StyledWindow, IFloatingWindow
    {
        /// <summary>
        /// Describes how a row's button changes the controller. With no DisableBit the whole
        /// parameter is written to DisableVal; with a DisableBit the current value is read first
        /// and only that bit is changed.
        /// </summary>
        internal class DisableInst
        {
            public string Mnemonic { get; }
            /// <summary>
            /// True makes the button a "disable" action shown while the row reads enabled; false
            /// makes it an "enable" action shown while the row reads disabled.
            /// </summary>
            public bool ClickToDisable { get; }
            public int? DisableBit { get; set; }
            /// <summary>
            /// Written as-is, for example "GantryOn=0", whenever DisableBit is null.
            /// </summary>
            public int? DisableVal { get; set; } = 0;

            public DisableInst(string mnemonic, bool clickToDisable = true)
            {
                Mnemonic = mnemonic;
                ClickToDisable = clickToDisable;
            }
        }
        
        /// <summary>
        /// Binds a row's button to SendDisableCommand on the owning window, carrying that row's
        /// DisableInst.
        /// </summary>
        class DisableCommand : ICommand
        {
            private readonly FloatingAlgsStats _FAS;
            /// <summary>
            /// Also the only source of a row's mnemonic (AlgStat.AlgMnemonic) and of its tooltip
            /// text.
            /// </summary>
            public DisableInst Instructions { get; }

            public DisableCommand(FloatingAlgsStats fas, DisableInst instructions)
            {
                _FAS = fas;
                Instructions = instructions;
            }

            /// <summary>
            /// Hooked to CommandManager.RequerySuggested; CanExecute never changes, so WPF
            /// requerying has no effect on the button.
            /// </summary>
            public event EventHandler CanExecuteChanged { add { CommandManager.RequerySuggested += value; } remove { CommandManager.RequerySuggested -= value; } }
            public bool CanExecute(object parameter) { return true; }
            public void Execute(object parameter) { _FAS.SendDisableCommand(Instructions); }
        }
        #region Private members
        public const string WindowStr = "FloatingAlgorithmsStatuses";
        public string WindowTitle => WindowStr; 
        public bool NotForSingleAxis => false;
        public Action<string> RequestToolNavigation { get; set; }
        /// <summary>
        /// Besides storing the value, passes it to _FloatingAxis so the axis selector follows the
        /// axis chosen elsewhere in the application.
        /// </summary>
        public string Axis  { get => _Axis; set { _Axis = value; _FloatingAxis.PCSuiteAxisChanged(value); } }

        private string _Axis;
        private readonly FloatingAxis _FloatingAxis;

        /// <summary>
        /// Reads all algorithm parameters in one batch; its per-row results must come back in the
        /// same order as _AlgStats.
        /// </summary>
        private readonly BulkSender _GetStatuses = new BulkSender(false) { SuppressErrorMessage = true };
        /// <summary>
        /// Reads every DInMode array entry; when it finishes it restarts the poll timer.
        /// </summary>
        private readonly BulkSender _GetDioStatus = new BulkSender(false) { SuppressErrorMessage = true };
        private List<AlgStat> _AlgStats;
        private AlgStat _DioStatus;

        /// <summary>
        /// One-shot, so a new poll begins only after OnDioStatus restarts it and reads cannot pile
        /// up when the controller answers slowly.
        /// </summary>
        private readonly System.Timers.Timer _Timer = new(100) { AutoReset = false };
        /// <summary>
        /// Writes the new parameter value; its completion re-enables the window.
        /// </summary>
        private readonly APISendWrapper _Disable = new(false);
        /// <summary>
        /// Reads the current value before a single-bit change.
        /// </summary>
        private readonly APISendWrapper _GetValue = new(false);

        private bool _IsConnected;
        /// <summary>
        /// Set only by ForceClose; without it, closing hides the window instead of destroying it.
        /// </summary>
        private bool _RealClose;
        /// <summary>
        /// Holds the pending bit instruction between the read sent in SendDisableCommand and its
        /// reply in GetValue_ServiceEndedEvent.
        /// </summary>
        private DisableInst _Instructions;
        #endregion
        public FloatingAlgsStats()
        {
            InitializeComponent();

            // Stays disabled until Connect has built the rows and started polling.
            IsEnabled = false;
            _FloatingAxis = new FloatingAxis(TB_AxisLetter, LBL_Axis, CBOX_Axis);

            // Restores the saved "always on top" choice; ForceClose saves it under the same key.
            CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingAlgorithmsStatuses_IsOnTop");
            Loaded += (s, e) =>
            {
                WindowPositionHelper.RestoreWindowPosition(this, WindowStr);
            };

            // The handler both hides the window and calls Disconnect, so after a close the rows
            // are cleared and Connect must run again.
            Closing += FloatingWindow_OnClosing;
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so Refresh only sends
            // requests and touches no controls.
            _Timer.Elapsed += (s, e) => { Refresh(); };
            _GetStatuses.OnDone += OnGotStatuses;
            _GetDioStatus.OnDone += OnDioStatus;
            _Disable.ServiceEndedEvent += Disable_ServiceEndedEvent;
            _GetValue.ServiceEndedEvent += GetValue_ServiceEndedEvent;
        }
        /// <summary>
        /// Maps 1 to the enabled text and 0 to the disabled text; any other value shows the unknown
        /// text with the number, for example 5 gives "UN (5)".
        /// </summary>
        private static string Dz_Eo(int val) => val switch { 1 => AlgStat.EB, 0 => AlgStat.DB, _ => $"{AlgStat.UN} ({val})" };
        /// <summary>
        /// Treats every value other than disabledVal as enabled; with disabledVal -1, as for
        /// TorqCompMode, 0 counts as enabled.
        /// </summary>
        private static string Dz_Enz(int val, int disabledVal = 0) => val != disabledVal ? AlgStat.EB : AlgStat.DB;
        /// <summary>
        /// For example val 5 with bit 2 gives 5 &amp; 4 = 4, so the bit is on.
        /// </summary>
        private static bool IsBitOn(int val, int bit) => (val & (1 << bit)) != 0;

        /// <summary>
        /// Shows a value away from the disabled one in dark red and the disabled value in blue, so
        /// active algorithms stand out.
        /// </summary>
        private static SolidColorBrush Bz_Rnz(int val, int disabledVal = 0)
            => val != disabledVal ? Commons.CLR_RedDark : Commons.CLR_TextBlue;

        /// <summary>
        /// Looks the DrawMode value up in the parameter database and falls back to the unknown text
        /// with the number when no description exists.
        /// </summary>
        private static string HandleDrawMode(int val)
        {
            ParameterDescription pd = ParametersInfoDB.Instance.TryResolveValue("DrawMode", val);
            return pd != null ? pd.Get() : $"{AlgStat.UN} ({val})";
        }

        #region Public methods

        /// <summary>
        /// Rebuilds every row on each call, so rows from an earlier connection never carry over to
        /// a new one.
        /// </summary>
        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = Local.Format(Local.FloatingWindow_Title, connectionName);

            // Row order must match the order of replies in OnGotStatuses, because each reply is
            // matched to a row by its index.
            _AlgStats =
            [
                new AlgStat(Local.AlgName_OperationMode, "Config/CFG", "Basic Configuration",
                    new DisableCommand(this, new DisableInst("OperationMode")),
                    val => CommonStrings.OperationModeToString(val), val => Commons.CLR_TextBlue)
            ];

            // The commutation-overwrite row exists only when MessageHandler.NewComtAng is true,
            // which also shifts the indexes of the rows after it.
            if (MessageHandler.NewComtAng)
            {
                _AlgStats.Add(new AlgStat(Local.AlgName_CommutationOverwrite, "Terminal", "Terminal",
                    new DisableCommand(this, new DisableInst("HomeComtAngOn")),
                    val => Dz_Eo(val), val => Bz_Rnz(val, 0)));
            }

            // Each row couples a mnemonic with its value-to-text and value-to-colour functions;
            // for example MapType 2 reads "EB (2D)", and ScheduleMode 4 reads "EB - 4".
            _AlgStats.AddRange(
            [
                new AlgStat(Local.AlgName_UserProgram, "Program/IDE+", "IDE+", new DisableCommand(this, new DisableInst("ProgStatAll")), val => val switch
                {
                    -1 => "None", 0 => "Not running", 1 => "Running", 2 => "Halted (ERR)", _ => $"{AlgStat.UN} ({val})"
                }, val => Commons.CLR_TextBlue),
                new AlgStat(Local.AlgName_ErrorMapping, "Feedback/ERR", "Feedback Error Mapping", new DisableCommand(this, new DisableInst("MapType")),
                    val => val switch { 3 => $"{AlgStat.EB} (3D)", 2 => $"{AlgStat.EB} (2D)", 1 => $"{AlgStat.EB} (1D)", 0 => AlgStat.DB, _ => $"{AlgStat.UN} ({val})"},
                    val => Commons.CLR_TextBlue),
                new AlgStat(Local.AlgName_DrawControl, "Tune/DRAW", "Draw Control", new DisableCommand(this, new DisableInst("DrawMode")),
                    val => HandleDrawMode(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_GainScheduling, "Tune/PIV", "PIV", new DisableCommand(this, new DisableInst("ScheduleMode")),
                    val => val == 0 ? "None" : $"{AlgStat.EB} - {val}", val => Commons.CLR_TextBlue),
                new AlgStat(Local.AlgName_Gantry, "Tune/GNTR", "Gantry", new DisableCommand(this, new DisableInst("GantryOn")),
                    val => Dz_Eo(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_GantryDualLoop, "Tune/GNTR", "Gantry", new DisableCommand(this, new DisableInst("GantryDLoopOn")),
                    val => Dz_Eo(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_UPMDisturbanceRejection, "Tune/UPM", "Melletra Ultra Precision Mode",
                    new DisableCommand(this, new DisableInst("UPMDistOn")),
                    val => Dz_Eo(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_UPMConstantVelocity, "Tune/UPM", "Melletra Ultra Precision Mode",
                    new DisableCommand(this, new DisableInst("UPMVelOn")),
                    val => Dz_Eo(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_UPMRepeatedMotion, "Tune/UPM", "Melletra Ultra Precision Mode",
                    new DisableCommand(this, new DisableInst("UPMRptOn")),
                    val => Dz_Eo(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_StallDetection, "Tune/STAL", "Stepper Open Loop Stall Detection",
                    new DisableCommand(this, new DisableInst("StallCfg")),
                    val => val switch  { 2 => $"{AlgStat.EB} - Alarm + Mot. Off", 1 => $"{AlgStat.EB} - On Alarm", 0 => AlgStat.DB, _ => $"{AlgStat.UN} ({val})" },
                    val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_AnomalyDetection, "Tune/ANOM", "Anomaly Detection", new DisableCommand(this, new DisableInst("AnomDtctOn")),
                    val => Dz_Eo(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_InputShaping, "Tune/SHAP", "Trajectory Shaping", new DisableCommand(this, new DisableInst("ShapingOn")),
                    val => Dz_Eo(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_AccelDecelShaping, "Tune/SHAP", "Trajectory Shaping", new DisableCommand(this, new DisableInst("AccShapeOn")),
                    val => Dz_Eo(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_ProfilerPositionFilter, "Tune/PIV", "PIV", new DisableCommand(this, new DisableInst("PosFiltOn[1]")),
                    val => Dz_Eo(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_SpringCompensation, "Tune/SPNG", "Spring Compensation",
                    new DisableCommand(this, new DisableInst("SpringOn")), val => Dz_Eo(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_AutomaticGain, "Tune/INER", "Automatic Gain", new DisableCommand(this, new DisableInst("AutoGOn")),
                    val => Dz_Enz(val), val => Bz_Rnz(val)),
                new AlgStat(Local.CurrentInstabilityDetection, "Terminal", "Terminal",
                    new DisableCommand(this, new DisableInst("CurrStbleDtct")),
                    val => Dz_Enz(val), val => Bz_Rnz(val)),
                new AlgStat(Local.PIVNoiseDetection, "Terminal", "Terminal",
                    new DisableCommand(this, new DisableInst("PIVNoiseDtct")), val => Dz_Enz(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_FrictionCompensation, "Config/MORE", "Additional configurations", new DisableCommand(this, new DisableInst("FrictionComp")),
                    val => Dz_Enz(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_UserMode, "Config/MORE", "Additional configurations", new DisableCommand(this, new DisableInst("UserMode")),
                    val => Dz_Enz(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_DualLoop, "Config/MORE", "Additional configurations", new DisableCommand(this, new DisableInst("DualLoopOn")),
                    val => Dz_Eo(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_DualEncoderSwap, "Config/FDBK", "Feedbacks", new DisableCommand(this, new DisableInst("DualEncSwapOn")),
                    val => Dz_Eo(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_StaticBrake, "Config/CFG", "Basic Configuration", new DisableCommand(this, new DisableInst("BrakeUsed")),
                    val => Dz_Eo(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_DynamicBrake, "Config/CFG", "Basic Configuration", new DisableCommand(this, new DisableInst("DynBrakeOn")),
                    val => Dz_Eo(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_Regeneration, "Config/CFG", "Basic Configuration", new DisableCommand(this, new DisableInst("RegenUsed")),
                    val => Dz_Eo(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_TorqueLimitation, "Config/MORE", "Additional configurations", new DisableCommand(this, new DisableInst("CurrLimMode")),
                    val => Dz_Enz(val), val => Bz_Rnz(val)),
                new AlgStat(Local.AlgName_TorqueCompensation, "Config/MORE", "Additional configurations", new DisableCommand(this, new DisableInst("TorqCompMode")),
                    val => Dz_Enz(val, -1), val => Bz_Rnz(val, -1)),
                new AlgStat(Local.AlgName_EnhancedSpeedRange, "Config/MORE", "Additional configurations",
                    new DisableCommand(this, new DisableInst("ControlMode", false) { DisableBit = 0 }), val => IsBitOn(val, 0) ? AlgStat.EB : AlgStat.DB,
                    val => IsBitOn(val, 0) ? Commons.CLR_TextBlue : Commons.CLR_RedDark, "[bit_0]"),
                new AlgStat(Local.AlgName_AvoidVectorControl, "Config/MORE", "Additional configurations",
                    new DisableCommand(this, new DisableInst("ControlMode") { DisableBit = 1 }), val => IsBitOn(val, 1) ? AlgStat.EB : AlgStat.DB,
                    val => IsBitOn(val, 1) ? Commons.CLR_RedDark : Commons.CLR_TextBlue, "[bit_1]"),
                new AlgStat(Local.AlgName_AvoidCurrentControl, "Config/MORE", "Additional configurations",
                    new DisableCommand(this, new DisableInst("ControlMode") { DisableBit = 2 }), val => IsBitOn(val, 2) ? AlgStat.EB : AlgStat.DB,
                    val => IsBitOn(val, 2) ? Commons.CLR_RedDark : Commons.CLR_TextBlue, "[bit_2]"),
            ]);
            // The discrete-input row has no command, so it stays out of _AlgStats: Refresh never
            // reads it through AlgMnemonic and Update is never called on it.
            _DioStatus = new AlgStat(Local.AlgName_DiscreteInputsFunc, "Config/DIG", "Discrete I/Os Configuration", "DInMode (All axes)");

            // The list that is shown puts the discrete-input row last, after all algorithm rows.
            List<AlgStat> mgr = new(_AlgStats) { _DioStatus};
            IC_Statuses.ItemsSource = new BindingList<AlgStat>(mgr);

            // Must be set before the timer starts, because Refresh and both result handlers return
            // early while it is false.
            _IsConnected = true;
            _FloatingAxis.Connect(axis);
            _Timer.Start();
            IsEnabled = true;
        }

        public void Disconnect()
        {
            // Stopping the timer alone cannot halt a read already in progress; the _IsConnected
            // flag makes its results be ignored and keeps the timer from restarting.
            _Timer.Stop();
            _IsConnected = false;
            _FloatingAxis.Clear();
            // Clearing hides every button, so a stale state cannot be acted on while disconnected.
            foreach (AlgStat stat in _AlgStats ?? new List<AlgStat>()) { stat.Clear(); }
            _DioStatus?.Clear();
            IsEnabled = false;
        }

        /// <summary>
        /// The only path that really closes the window; it saves the position and the on-top choice
        /// first.
        /// </summary>
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingAlgorithmsStatuses_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
            _RealClose = true;
            Close();
        }
        #endregion Public methods

        #region Private methods
        /// <summary>
        /// Disables the window so a second click cannot start another write before this one
        /// finishes.
        /// </summary>
        internal void SendDisableCommand(DisableInst instructions)
        {
            IsEnabled = false;
            // A bit-level change needs the current value, so it reads first and writes later in
            // GetValue_ServiceEndedEvent.
            if (instructions.DisableBit.HasValue)
            {
                _Instructions = instructions;
                // The reply arrives in GetValue_ServiceEndedEvent, which uses _Instructions, so
                // one bit change must finish before another begins.
                _GetValue.SendMessage(_FloatingAxis.WindowAxis, instructions.Mnemonic);
            }
            else
            {
                _Disable.SendMessage(_FloatingAxis.WindowAxis, $"{instructions.Mnemonic}={instructions.DisableVal}");
            }
        }

        /// <summary>
        /// Runs when a parameter write finishes, with or without an error.
        /// </summary>
        private void Disable_ServiceEndedEvent(object sender, SyvaZoEventArgs e)
        {
            // Runs through the dispatcher so the change happens on the window's UI thread,
            // whatever thread raised the event.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { IsEnabled = true; }));
            if (e.IsError)
            {
                ModalDialogHandler.Instance.Show(WindowStr,
                    Local.Format(Local.FloatingAlgsStats_ErrorDisablingAlgorithm, ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e)));
            }
        }

        /// <summary>
        /// Second step of a single-bit change: turns the value just read into the value to write.
        /// </summary>
        private void GetValue_ServiceEndedEvent(object sender, SyvaZoEventArgs e)
        {
            if (e.IsError)
            {
                // On a failed read no write follows, so the window must be re-enabled here.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { IsEnabled = true; }));
                ModalDialogHandler.Instance.Show(WindowStr,
                    Local.Format(Local.FloatingAlgsStats_ErrorReadingAlgorithmState, ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e)));
                return;
            }
            // Expects the reply to be a plain integer string.
            int res = int.Parse(e.MsgReceived);
            int bitVal = 1 << _Instructions.DisableBit!.Value;
            // For example res 6 with DisableBit 1: bitVal is 2, so disabling writes 6 & ~2 = 4 and
            // enabling writes 6 | 2 = 6.
            int newVal = _Instructions.ClickToDisable ? res & ~bitVal : res | bitVal;
            _Disable.SendMessage(_FloatingAxis.WindowAxis, $"{_Instructions.Mnemonic}={newVal}");
        }

        /// <summary>
        /// Runs on the timer thread; it only sends requests, and the result handlers do the rest.
        /// </summary>
        private void Refresh()
        {
            // Stops the timer explicitly so that only OnDioStatus decides when the next poll
            // starts.
            _Timer?.Stop();
            if (!_IsConnected) { return; }

            // Each request is the window's axis prefix followed by the row's mnemonic, in row
            // order.
            List<string> cmdsToSend = _AlgStats.Select(d => _FloatingAxis.WindowAxis + d.AlgMnemonic).ToList();
            _GetStatuses.Send(cmdsToSend);

            MessageData addMsg = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("DInMode");
            List<string> cmdsToSend2 = new();
            // Requests every DInMode index from 1 to MaxArrayIndex for each axis. For example, 2
            // axes and a MaxArrayIndex of 3 give 6 requests when the parameter is axis-related,
            // and 3 when it is not.
            for (int axisIdx = 0; axisIdx < CommAPIWrapper.IdentityContainer.NumberOfAxes; axisIdx++)
            {
                for (int idx = 1; idx <= addMsg.MaxArrayIndex; idx++)
                {
                    cmdsToSend2.Add($"{SyvaZoAxisHelper.ToAxis(axisIdx)}DInMode[{idx}]");
                }
                // A parameter that is not axis-related is read only once, with the first axis's
                // prefix.
                if (!addMsg.IsAxisRelated) { break; }
            }
            _GetDioStatus.Send(cmdsToSend2);
        }

        /// <summary>
        /// Fills the algorithm rows from the first bulk read; it does not restart the timer.
        /// </summary>
        private void OnGotStatuses(List<SyvaZoEventArgs> results, string status)
        {
            if (!_IsConnected) { return; }

            // A count mismatch means replies can no longer be matched to rows by index, so an
            // error dialog is shown and the rows keep their previous values.
            if (results.Count != _AlgStats.Count)
            {
                ModalDialogHandler.Instance.Show(WindowStr, Local.Format(Local.FloatingAlgsStats_ErrorReadingControllerData, status));
                return;
            }

            for (int i = 0; i < results.Count; i++)
            {
                _AlgStats[i].Update(results[i].MsgReceived);
            }
        }
        /// <summary>
        /// An empty status means the bulk read succeeded.
        /// </summary>
        private void OnDioStatus(List<SyvaZoEventArgs> results, string status)
        {
            if (!_IsConnected) { return; }

            if (string.IsNullOrEmpty(status)) { UpdateDIO(results); }
            else
            {
                ModalDialogHandler.Instance.Show(WindowStr, Local.Format(Local.FloatingAlgsStats_ErrorReadingControllerData, status));
            }

            // Restarts the poll on both success and error, but not after a disconnect, because the
            // early return above skips this line.
            _Timer.Start();
        }

        /// <summary>
        /// Collects one line for each DInMode entry that has a function assigned to the window's
        /// axis, plus a line for each reply that is not a number.
        /// </summary>
        private void UpdateDIO(List<SyvaZoEventArgs> results)
        {
            List<string> stat = new();
            ushort mode = 0, axisMask = 0;
            for (var idx = 0; idx < results.Count; idx++)
            {
                if (!int.TryParse(results[idx].MsgReceived, out int word))
                {
                    stat.Add($"Failed reading {results[idx].MsgSent} : {results[idx].MsgReceived};");
                    continue;
                }
                // Fills mode and axisMask from the raw word.
                CommonStrings.ParseADInMode(word, ref mode, ref axisMask);
                int windowAxisVal = 1 << SyvaZoAxisHelper.ToAxisIdx(_FloatingAxis.WindowAxis);
                // Skips entries whose axis mask excludes the window's axis; for example, when the
                // window's axis index is 2, the mask must have bit 2 (value 4) set.
                if ((windowAxisVal & axisMask) == 0) { continue; }
                // Mode 0 means no function is assigned, so the entry is not listed.
                if (mode == 0) { continue; }
                // The mode is used as an index into InputItem.AllDInModes.
                stat.Add($"{results[idx].MsgSent} : {InputItem.AllDInModes[mode]};");
            }
            // An empty list makes the row read "None"; otherwise the lines become its tooltip.
            _DioStatus.UpdateDIO(stat);
        }
        

        #region ToolNaviagtion
        private void AnyToolNavigate_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The clicked text's Tag holds the row's tool name, such as "PIV", which is passed to
            // whoever handles navigation.
            if (sender is TextBlock tb && tb.Tag != null)
            { RequestToolNavigation?.Invoke(tb.Tag as string); }
        }

        #endregion

        /// <summary>
        /// Closing from the title bar is cancelled and the window is hidden instead; only a close
        /// started by ForceClose goes through.
        /// </summary>
        private void FloatingWindow_OnClosing(object sender, CancelEventArgs e)
        {
            Disconnect();
            if (_RealClose) { return; }
            e.Cancel = true;
            Hide();
        }
        #endregion Private methods

        #region Fields
        /// <summary>
        /// View model for one row. Algorithm rows recompute their text, colour and button
        /// visibility from a raw value; the discrete-input row is filled only through UpdateDIO.
        /// </summary>
        private class AlgStat : INotifyPropertyChanged
        {
            public static readonly string EB = Local.EB;
            public static readonly string DB = Local.DB;
            /// <summary>
            /// These three texts are shared by all rows; the button logic in Update recognises a
            /// state by searching for EB or DB inside the state text.
            /// </summary>
            public static readonly string UN = Local.UN;

            /// <summary>
            /// Throws for the discrete-input row, because that row's DisableCmd is null.
            /// </summary>
            public string AlgMnemonic => DisableCmd.Instructions.Mnemonic;
            public string AlgName { get; }
            /// <summary>
            /// The setter raises no change notice, so UpdateDIO raises one itself after changing
            /// the tooltip.
            /// </summary>
            public string Tooltip { get; private set; }

            public string RefTool { get; }
            public string RefToolName { get; }
            public DisableCommand DisableCmd { get; }
            public string DisEnbText { get; }

            public string AlgState
            {
                get { return _AlgState; }
                private set { _AlgState = value; OnPropertyChanged(nameof(AlgState)); }
            }

            public SolidColorBrush AlgStateColor
            {
                get => _AlgStateColor;
                private set { _AlgStateColor = value; OnPropertyChanged(nameof(AlgStateColor)); }
            }
            private SolidColorBrush _AlgStateColor;
            private string _AlgState;

            public Visibility BtnVis
            {
                get => _BtnVis;
                private set { _BtnVis = value; OnPropertyChanged(nameof(BtnVis)); }
            }
            /// <summary>
            /// Starts hidden, so no button appears until a successful Update shows one.
            /// </summary>
            private Visibility _BtnVis = Visibility.Hidden;

            /// <summary>
            /// Turns a parsed integer into the state text; set only by the algorithm-row
            /// constructor.
            /// </summary>
            private readonly Func<int, string> UpdateState;
            private readonly Func<int, SolidColorBrush> UpdateColor;

            /// <summary>
            /// Used for the discrete-input row: it leaves the command, button text and update
            /// functions unset.
            /// </summary>
            public AlgStat(string algName, string refTool, string refToolName, string tooltip)
            {
                AlgName = algName + ":";
                RefTool = refTool;
                RefToolName = refToolName;
                Tooltip = tooltip;
            }

            /// <summary>
            /// ttPost adds a suffix to the mnemonic in the tooltip, for example
            /// "ControlMode[bit_1]".
            /// </summary>
            public AlgStat(string algName, string refTool, string refToolName, DisableCommand disableCmd,
                           Func<int, string> updateState, Func<int, SolidColorBrush> updateColor, string ttPost = "")
            {
                AlgName = algName + ":";
                RefTool = refTool;
                RefToolName = refToolName;
                DisableCmd = disableCmd;
                // A disable-type row is labelled with the disable text and an enable-type row with
                // the enable text.
                DisEnbText = disableCmd.Instructions.ClickToDisable ? Local.Disable_Null : Local.Enable_Null;
                Tooltip = disableCmd.Instructions.Mnemonic + ttPost;
                UpdateState = updateState;
                UpdateColor = updateColor;
            }

            /// <summary>
            /// Integer replies go through the row's functions; any other reply is shown as-is in
            /// dark red, except that a reply containing "ERR 13" is shown as the not-supported
            /// text.
            /// </summary>
            public void Update(string valStr)
            {
                if (int.TryParse(valStr, out int val))
                {
                    AlgState = UpdateState(val);
                    AlgStateColor = UpdateColor(val);
                }
                else
                {
                    AlgState = valStr.Contains("ERR 13") ? Local.NotSupported : valStr;
                    AlgStateColor = Commons.CLR_RedDark;
                }
                // The button is shown only when it would change something: a disable button while
                // the state text contains EB, and an enable button while it contains DB.
                BtnVis = ((DisableCmd.Instructions.ClickToDisable && AlgState.Contains(EB)) ||
                          (!DisableCmd.Instructions.ClickToDisable && AlgState.Contains(DB)))
                          ? Visibility.Visible : Visibility.Hidden;
            }

            /// <summary>
            /// Turns the lines from UpdateDIO into the row: blue "None" when the list is empty,
            /// otherwise dark red with every line in the tooltip.
            /// </summary>
            public void UpdateDIO(List<string> state)
            {
                Tooltip = Local.ParametersUpload_DInModeAllAxes;

                AlgStateColor = state.Count == 0 ? Commons.CLR_TextBlue : Commons.CLR_RedDark;
                if (state.Count == 0) { AlgState = Local.ParametersUpload_None; }
                else
                {
                    AlgState = Local.ParametersUpload_EnabledSeeTooltip;
                    // Joins the lines with newlines and trims the last one.
                    Tooltip = state.Aggregate("", (c, n) => c += $"{n}\n").TrimEnd('\n');
                }
                OnPropertyChanged(nameof(Tooltip));
            }

            /// <summary>
            /// Keeps the last colour and clears only the text, so the row shows blank until the
            /// next poll updates it.
            /// </summary>
            public void Clear()
            {
                AlgState = "";
                BtnVis = Visibility.Hidden;
            }

            public event PropertyChangedEventHandler PropertyChanged;
            private void OnPropertyChanged(string propertyName) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }
        }
        #endregion
    }
}
