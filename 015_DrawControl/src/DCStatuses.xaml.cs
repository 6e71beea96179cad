/*
 * Shows drawing-scheme statuses for up to 12 axes and lets the user drive the selected scheme
 * axis. Connect builds 12 status LEDs and, per axis, a set of text boxes that it registers with a
 * StatusHandler. At the end of every refresh cycle, OnCommandsCycleEnded parses those texts on the
 * UI thread to set LED states, the active/idle state, the DrawMode description, CPU load,
 * execution time and Run Scheme visibility. The selected axis (SchemeAxis) keys the per-axis
 * setting, the commands sent and which LED is marked selected. Mode changes go through the shared
 * DCModeManager, while callbacks such as TryGoTune and TrySetSchemeAxis hand decisions back to the
 * owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Services.ParamInfo;
using DrawControl.Commands;
using DrawControl.Enums;
using GeneralComms;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib;
using DrawControl.Modes.General;

namespace DrawControl
{
    /// =========================================================
    /// <summary>
    /// Interaction logic for DCStatuses.xaml.
    /// </summary>
    public partial class DCStatuses : StyledUserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Invoked when the output-statuses checkbox changes while in Tune mode, so the owner can
        /// react to the new setting.
        /// </summary>
        public Action ShowOutputChangedOnTune { get; set; }

        /// <summary>
        /// SetEditOrTune never sets Tune itself; it relies on this callback for that direction.
        /// </summary>
        public Action TryGoTune { get; set; }

        /// <summary>
        /// Raised only when the DCMode setter actually changes the mode stored in DCModeManager for
        /// the current axis.
        /// </summary>
        public Action DCModeChanged { get; set; }

        public Action UserTypeChanged { get; set; }

        /// <summary>
        /// Called with the axis of a clicked LED; the selection changes only if the receiver goes
        /// on to call SetSchemeAxis.
        /// </summary>
        public Action<string> TrySetSchemeAxis { get; set; }

        public ICommand CommandEditOrTune { get; }

        /// <summary>
        /// Builds a fresh list of every UserTypes value on each read.
        /// </summary>
        public List<UserTypes> UserTypes =>
            Enum.GetValues(typeof(UserTypes)).Cast<UserTypes>().ToList();

        public bool InEdit => DCMode == DCModes.Edit;

        /// <summary>
        /// True only when changes are pending and the mode is Edit; because it is derived, both the
        /// DataChanged and DCMode setters raise its change notification.
        /// </summary>
        public bool DataChangedUi => DataChanged && InEdit;

        private string _SchemeAxis;
        public string SchemeAxis
        {
            get => _SchemeAxis;
            set
            {
                // Returning on an unchanged axis avoids reloading the checkbox setting and raising
                // a needless notification.
                if (_SchemeAxis == value)
                    return;

                _SchemeAxis = value;

                // The checkbox state is stored per axis, under the axis text followed by a fixed
                // suffix; when this changes IsChecked, the Checked/Unchecked handler runs and
                // writes the same value back under the new axis key.
                CBOX_DisableOutputStatuses.IsChecked =
                    SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail(value + "" + "DrawControl_DisableOutputValueStatuses", false);

                // The tooltip starts with the axis text joined directly to the command name,
                // followed by the localized description.
                BTN_RunScheme.ToolTip = value + "DrawRunBack" + "; " + Local.DCStatuses_RunSchemeToolTip;

                OnPropertyChanged(nameof(SchemeAxis));
            }
        }

        private DCModes _DCMode;

        /// <summary>
        /// The mode is written into DCModeManager only when it differs, so re-assigning the stored
        /// mode, as SetSchemeAxis does, does not raise DCModeChanged.
        /// </summary>
        public DCModes DCMode
        {
            get => _DCMode;

            set
            {
                _DCMode = value;

                if (DCModeManager.Instance.GetMode(SchemeAxis) != value)
                {
                    DCModeManager.Instance.SetMode(SchemeAxis, value);
                    DCModeChanged?.Invoke();
                }

                // InEdit and DataChangedUi are derived from DCMode, so their notifications are
                // raised as well.
                OnPropertyChanged(nameof(DCMode));
                OnPropertyChanged(nameof(InEdit));
                OnPropertyChanged(nameof(DataChangedUi));
            }
        }

        private bool _DataChanged;
        public bool DataChanged
        {
            get => _DataChanged;

            set
            {
                _DataChanged = value;
                OnPropertyChanged(nameof(DataChanged));
                OnPropertyChanged(nameof(DataChangedUi));
            }
        }

        private bool _TasksRunning;
        public bool TasksRunning
        {
            get => _TasksRunning;

            set
            {
                _TasksRunning = value;
                OnPropertyChanged(nameof(TasksRunning));
            }
        }

        /// <summary>
        /// Guards BTN_RunScheme_Click against a second send before the first one ends; only its
        /// Cleanup resets it.
        /// </summary>
        private bool _RunSchemeInProgress;

        /// <summary>
        /// Fills the registered text boxes on each refresh cycle and reports when refreshing is
        /// switched on or off.
        /// </summary>
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");

        /// Send commands for turning on and off.
        private readonly APISendWrapper _SetMotorOn = new APISendWrapper(true);
        /// <summary>
        /// A separate sender for DrawRunBack; its ServiceEndedEvent and ErrorEvent are subscribed
        /// anew on each click.
        /// </summary>
        private readonly APISendWrapper _RunSchemeSender = new APISendWrapper(true);

        /// <summary>
        /// Static, so every instance shares it; each Connect clears it and refills it with 12 LEDs
        /// whose list index is the axis index.
        /// </summary>
        public static readonly List<DCStatusLed> StatusLeds = new List<DCStatusLed>();

        /// <summary>
        /// Controller-wide values, registered without an axis. These boxes are never placed in the
        /// layout; they only hold text that the update methods parse.
        /// </summary>
        private readonly TextBox _DrawStat1TB = new TextBox();
        private readonly TextBox _DrawStat2TB = new TextBox();
        private readonly TextBox _DrawStat4TB = new TextBox();
        private readonly TextBox _DebugData151TB = new TextBox();

        /// <summary>
        /// One box per axis, with list index equal to axis index, filled in Connect; entries are
        /// looked up by the loop index or by SyvaZoAxisHelper.ToAxisIdx(SchemeAxis).
        /// </summary>
        private readonly List<TextBox> _DrawIdleTB = new List<TextBox>();
        private readonly List<TextBox> _DrawModeTB = new List<TextBox>();
        private readonly List<TextBox> _DrawSignalsTB = new List<TextBox>();
        private readonly List<TextBox> _DrawExecTimeTB = new List<TextBox>();
        private readonly List<TextBox> _MotorTypeTB = new List<TextBox>();
        private readonly List<TextBox> _StatRegTB = new List<TextBox>();
        private readonly List<TextBox> _AmpTypeTB = new List<TextBox>();
        public DCStatuses()
        {
            InitializeComponent();
            // Makes the control its own binding source, which the XAML binding to SchemeAxis
            // relies on.
            DataContext = this;

            // Mirrors the manager's pending-change flag into DataChanged, which in turn updates
            // DataChangedUi.
            DCModeManager.Instance.OnDataChanged += isChanged => DataChanged = isChanged;

            // The disabled notice stays hidden until the handler reports that refreshing is off.
            BORDER_StatusesDisabled.Visibility = System.Windows.Visibility.Collapsed;

            // Dispatcher.Invoke runs the border swap on the control's UI thread, whichever thread
            // raises the event; exactly one of the two borders is visible afterwards.
            _StatusHandler.StatusRefreshEnableChanged += isEnabled =>
                Dispatcher.Invoke(() =>
                {
                    BORDER_Statuses.Visibility = isEnabled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    BORDER_StatusesDisabled.Visibility = isEnabled ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                });

            CommandEditOrTune = new EditOrTuneCommand(this);

            // Both buttons send through one sender to the SchemeAxis current at click time, so
            // they follow later axis changes.
            BTN_MotorOn.Click += (s, e) => _SetMotorOn.SendMessage(SchemeAxis, "MotorOn=1");
            BTN_MotorOff.Click += (s, e) => _SetMotorOn.SendMessage(SchemeAxis, "MotorOn=0");
        }

        /// <summary>
        /// Builds the LEDs and per-axis boxes first, and only then subscribes to cycle ends and
        /// connects the handler, so a handled cycle never finds empty lists.
        /// </summary>
        internal void Connect(string axis)
        {
            // Fill the list with 12 leds, one per axis.
            FillLedsGrid();

            // Runs after FillLedsGrid so the new LEDs receive the selection; on the first Connect
            // the box lists are still empty, and the Run Scheme check returns early.
            SetSchemeAxis(axis);

            _StatusHandler.CommandsCycleEnded -= OnCommandsCycleEnded;
            _StatusHandler.CommandsCycleEnded += OnCommandsCycleEnded;

            // The three DrawStat values and DebugData[151] are controller-wide, so they get a null
            // axis.
            var msgsToControlArgs = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("DrawStat[1]", _DrawStat1TB, null),
                new MsgToControlArgs("DrawStat[2]", _DrawStat2TB, null),
                new MsgToControlArgs("DrawStat[4]", _DrawStat4TB, null),
                new MsgToControlArgs("DebugData[151]", _DebugData151TB, null)
            };
            // Clearing before refilling keeps each list at exactly 12 boxes, with index equal to
            // axis index, across repeated Connect calls.
            _DrawIdleTB.Clear();
            _DrawModeTB.Clear();
            _DrawSignalsTB.Clear();
            _DrawExecTimeTB.Clear();
            _MotorTypeTB.Clear();
            _StatRegTB.Clear();
            _AmpTypeTB.Clear();
            for (int i = 0; i < 12; ++i)
            {
                var drawIdleTB = new TextBox();
                var drawModeTB = new TextBox();
                var drawSignalsTB = new TextBox();
                var drawExecTimeTB = new TextBox();
                var motorTypeTB = new TextBox();
                var statRegTB = new TextBox();
                var ampTypeTB = new TextBox();
                // Seven parameters are registered per axis, giving 4 + 12 × 7 = 88 entries in all.
                msgsToControlArgs.Add(new MsgToControlArgs("DrawIdle", drawIdleTB, SyvaZoAxisHelper.ToAxisStr(i)));
                msgsToControlArgs.Add(new MsgToControlArgs("DrawMode", drawModeTB, SyvaZoAxisHelper.ToAxisStr(i)));
                msgsToControlArgs.Add(new MsgToControlArgs("DrawSignals[1]", drawSignalsTB, SyvaZoAxisHelper.ToAxisStr(i)));
                msgsToControlArgs.Add(new MsgToControlArgs("DrawExecTime", drawExecTimeTB, SyvaZoAxisHelper.ToAxisStr(i)));
                msgsToControlArgs.Add(new MsgToControlArgs("MotorType", motorTypeTB, SyvaZoAxisHelper.ToAxisStr(i)));
                msgsToControlArgs.Add(new MsgToControlArgs("StatReg", statRegTB, SyvaZoAxisHelper.ToAxisStr(i)));
                msgsToControlArgs.Add(new MsgToControlArgs("AmpType", ampTypeTB, SyvaZoAxisHelper.ToAxisStr(i)));
                _DrawIdleTB.Add(drawIdleTB);
                _DrawModeTB.Add(drawModeTB);
                _DrawSignalsTB.Add(drawSignalsTB);
                _DrawExecTimeTB.Add(drawExecTimeTB);
                _MotorTypeTB.Add(motorTypeTB);
                _StatRegTB.Add(statRegTB);
                _AmpTypeTB.Add(ampTypeTB);
            }
            // Hands every box to the handler for the selected axis; from here on each cycle fills
            // them and raises CommandsCycleEnded.
            _StatusHandler.Connect(SchemeAxis, msgsToControlArgs);
        }

        /// <summary>
        /// Moves all axis-dependent state to the new axis: the checkbox setting, the handler's
        /// axis, the mode read back from DCModeManager, the LED selection and the Run Scheme
        /// visibility.
        /// </summary>
        internal void SetSchemeAxis(string schemeAxis)
        {
            SchemeAxis = schemeAxis;

            _SchemeAxis = schemeAxis;
            _StatusHandler.Axis = schemeAxis;

            // The mode comes from the manager itself, so the DCMode setter finds it equal and does
            // not raise DCModeChanged.
            var mode = DCModeManager.Instance.GetMode(schemeAxis);
            DCMode = mode;

            // Exactly one LED, the one whose index equals the axis index, is marked selected; all
            // the others are cleared.
            for (int i = 0; i < StatusLeds.Count; i++)
            {
                StatusLeds[i].SetIsSelected(i == SyvaZoAxisHelper.ToAxisIdx(schemeAxis));
            }

            UpdateRunSchemeButtonVisibility();
        }

        /// <summary>
        /// Tune goes straight to Edit; any other mode only asks the owner through TryGoTune.
        /// </summary>
        internal void SetEditOrTune()
        {
            if (DCMode == DCModes.Tune)
            {
                DCMode = DCModes.Edit;
            }
            else
            {
                TryGoTune?.Invoke();
            }

            // Runs in both branches because Run Scheme can be visible only in Tune mode.
            UpdateRunSchemeButtonVisibility();
        }

        /// <summary>
        /// Stops the status handler and clears the timing histories held by TPerformance.
        /// </summary>
        internal void Disconnect()
        {
            _StatusHandler.Disconnect(true);
            TPerformance.TimingPerM.ClearHistories();
        }

        /// <summary>
        /// The callback event invoked at the end of each refresh cycle for the leds control.
        /// Statuses were refreshed from the control and all fields are valid.
        /// </summary>
        private void OnCommandsCycleEnded()
        {
            // The order matters: UpdateStatusLeds sets SchemeCurrentState, which
            // GetActiveIdleState and UpdateDisplayTimingPerformance read later in the same cycle.
            Dispatcher.Invoke(() =>
            {
                UpdateStatusLeds();
                UpdateActiveIdleLeds();
                UpdateDrawModeStatus();
                UpdateDisplayTimingPerformance();
                UpdateRunSchemeButtonVisibility();
            });
        }

        /// <summary>
        /// Only the first DrawNumOfSchemes LEDs are updated; the rest keep their last state.
        /// </summary>
        private void UpdateActiveIdleLeds()
        {
            int numOfSchemes = CommAPIWrapper.IdentityContainer.DrawNumOfSchemes;
            for (int i = 0; i < numOfSchemes; i++)
            {
                StatusLeds[i].ActiveIdleState = GetActiveIdleState(i);
            }
        }

        /// <summary>
        /// Any unparsable text gives Error. A DrawMode of zero or less counts as idle with a DCC
        /// present, and an LED already marked NoDCC gives NoValidDCC. Otherwise DrawSignals[1]
        /// decides: nonzero is active, while zero gives ForcedOnIdle when DrawIdle is 1 and plain
        /// idle otherwise. Example: DrawMode 2, DrawSignals 0.0 and DrawIdle 1 give ForcedOnIdle.
        /// </summary>
        private SchemeActiveIdleState GetActiveIdleState(int schemeAxisIdx)
        {
            if (!NumbersHelper.TryParseDisplayInt(_DrawModeTB[schemeAxisIdx].Text, out var drawMode))
                return SchemeActiveIdleState.Error;
            if (!NumbersHelper.TryParseDisplayInt(_DrawIdleTB[schemeAxisIdx].Text, out var drawIdle))
                return SchemeActiveIdleState.Error;
            if (drawMode <= 0)
                return SchemeActiveIdleState.DCCExistOnIdle;
            if (StatusLeds[schemeAxisIdx].SchemeCurrentState == SchemeState.NoDCC)
                return SchemeActiveIdleState.NoValidDCC;
            if (!NumbersHelper.TryParseDisplayDouble(_DrawSignalsTB[schemeAxisIdx].Text, out var drawSignals))
                return SchemeActiveIdleState.Error;
            // The cast truncates, so a reading of 0.9 counts as zero.
            if ((int)drawSignals == 0)
            {
                if (drawIdle == 1)
                {
                    return SchemeActiveIdleState.ForcedOnIdle;
                }
                return SchemeActiveIdleState.DCCExistOnIdle;
            }
            return SchemeActiveIdleState.DCCExistNotIdle;
        }

        /// <summary>
        /// Combines the controller-wide DrawStat[1], [2] and [4] with each axis's StatReg,
        /// DrawMode, MotorType and AmpType; DrawStat[4] goes to every LED as its timing value.
        /// </summary>
        private void UpdateStatusLeds()
        {
            var statResult = NumbersHelper.TryParseDisplayInt(_DrawStat1TB.Text, out var drawStat1);
            statResult &= NumbersHelper.TryParseDisplayInt(_DrawStat2TB.Text, out var drawStat2);
            statResult &= NumbersHelper.TryParseDisplayInt(_DrawStat4TB.Text, out var drawStat4);
            // If any controller-wide value fails to parse, every scheme LED shows Error with no
            // timing.
            if (!statResult)
            {
                for (int i = 0; i < CommAPIWrapper.IdentityContainer.DrawNumOfSchemes; ++i)
                {
                    StatusLeds[i].SetStatusLed(SchemeState.Error, 0 /*no timing*/);
                }
                return;
            }
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.DrawNumOfSchemes; ++i)
            {
                // A StatReg text of "###" is treated as a wrong configuration before any parsing
                // is tried.
                if (_StatRegTB[i].Text == "###")
                {
                    StatusLeds[i].SetStatusLed(SchemeState.WrongConfigForDCC, drawStat4);
                    continue;
                }
                var result = NumbersHelper.TryParseDisplayInt(_DrawModeTB[i].Text, out var drawMode);
                result &= NumbersHelper.TryParseDisplayInt(_StatRegTB[i].Text, out var statReg);
                result &= NumbersHelper.TryParseDisplayInt(_MotorTypeTB[i].Text, out var motorType);
                result &= NumbersHelper.TryParseDisplayInt(_AmpTypeTB[i].Text, out var ampType);
                if (!result)
                {
                    StatusLeds[i].SetStatusLed(SchemeState.Error, 0 /*no timing*/);
                    continue;
                }
                // DrawStat[1] values other than 0 or 1, and DrawMode values below -1, leave the
                // LED unchanged.
                if (drawStat1 == 0)
                {
                    StatusLeds[i].SetStatusLed(SchemeState.NoDCC, drawStat4);
                    continue;
                }
                if (drawStat1 == 1)
                {
                    // Bit i of DrawStat[2] belongs to axis i. Example: DrawStat[2] = 10 (binary
                    // 1010) and i = 3 give (10 >> 3) & 1 = 1, so axis 3 takes the with-function
                    // branch.
                    var drawBits = (drawStat2 >> i) & 0x01;
                    if (drawBits == 0)
                    {
                        StatusLeds[i].SetStatusLed(SchemeState.DCCExistEmptyFunc, drawStat4 /* timing data*/);
                    }
                    else if (drawBits == 1)
                    {
                        if (drawMode == 0)
                        {
                            StatusLeds[i].SetStatusLed(SchemeState.DCCExistWithFunc, drawStat4 /* timing data*/);
                        }
                        else if (drawMode > 0)
                        {
                            // Any one of three conditions marks the axis as wrongly configured:
                            // StatReg bit 0 clear, MotorType equal to CommonStrings.Motor_Sim, or
                            // AmpType 3.
                            if (((statReg & 1) == 0) || (motorType == CommonStrings.Motor_Sim) || (ampType == 3))
                            {
                                // If simulation is ON then DCC is not used
                                StatusLeds[i].SetStatusLed(SchemeState.WrongConfigForDCC, drawStat4 /* timing data*/);
                            }
                            else
                            {
                                StatusLeds[i].SetStatusLed(SchemeState.UsingDCC, drawStat4 /* timing data*/);
                            }
                        }
                        else if (drawMode == -1)
                        {
                            StatusLeds[i].SetStatusLed(SchemeState.UsingNone, drawStat4 /* timing data*/);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// CPU load is always shown, while execution time is shown only when the selected axis's
        /// LED is UsingDCC.
        /// </summary>
        private void UpdateDisplayTimingPerformance()
        {
            // 'DebugData[151]' returns 'int' value per current axis (that is, 'update frequency' dependent).
            if (NumbersHelper.TryParseDisplayInt(_DebugData151TB.Text, out var debugData151))
            {
                // The load works out to (max − value) / max × 100. Example: a sample rate of 10000
                // gives max = 1e-4 × 1e8 = 10000 and perc = -0.01; a reading of 7500 then gives
                // (7500 − 10000) × -0.01 = 25.0.
                var eppChickMax = 1d / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate * 1e8D;
                var perc = -100 / eppChickMax;
                var cpuLoad = (debugData151 - eppChickMax) * perc;
                TPerformance.TimingPerM.IntCPULoad = cpuLoad.ToString("0.0");
            }
            else
            {
                TPerformance.TimingPerM.IntCPULoad = $@"ERR: {_DebugData151TB.Text}";
            }

            // Reads the state that UpdateStatusLeds set earlier in the same cycle.
            var schemeCurrentState = StatusLeds[SyvaZoAxisHelper.ToAxisIdx(SchemeAxis)].SchemeCurrentState;
            if (schemeCurrentState != SchemeState.UsingDCC)
            {
                TPerformance.TimingPerM.SchemeExecTime = "N/A";
                TPerformance.TimingPerM.SchemeExecTimeTooltip = Local.Format(Local.DCControl_SchemeExecTimeNotExecuted, SchemeAxis, "DrawExecTime");
            }
            else if (NumbersHelper.TryParseDisplayDouble(_DrawExecTimeTB[SyvaZoAxisHelper.ToAxisIdx(SchemeAxis)].Text, out var schemeExecTime))
            {
                TPerformance.TimingPerM.SchemeExecTime = schemeExecTime.ToString("0.000");
                TPerformance.TimingPerM.SchemeExecTimeTooltip = Local.Format(Local.DCControl_SchemeExecTimeTooltip, SchemeAxis, "DrawExecTime");
            }
            else
            {
                var schemeExecTimeText = _DrawExecTimeTB[SyvaZoAxisHelper.ToAxisIdx(SchemeAxis)].Text;
                TPerformance.TimingPerM.SchemeExecTime =
                    Local.Format(Local.DCControl_SchemeExecTimeError, schemeExecTimeText);
                TPerformance.TimingPerM.SchemeExecTimeTooltip =
                    Local.Format(Local.DCControl_ErrorReadingExecTime, "DrawExecTime", schemeExecTimeText);
            }
        }

        /// <summary>
        /// Shows the description of the selected axis's DrawMode value, taken from the parameter
        /// database.
        /// </summary>
        private void UpdateDrawModeStatus()
        {
            // DrawMode
            string drawModeTBText = _DrawModeTB[SyvaZoAxisHelper.ToAxisIdx(SchemeAxis)].Text;
            if (NumbersHelper.TryParseDisplayInt(drawModeTBText, out var drawMode))
            {
                // The parsed number is used directly as the position in the value list of
                // DrawMode's first index.
                TBLOCK_UsageMode.Text = ParametersInfoDB.Instance.TryGetParamInfo("DrawMode").Indexes[0].Values[drawMode].Desc;
            }
            else
            {
                TBLOCK_UsageMode.Text = @"Error: " + drawModeTBText;
            }
            // The tooltip uses the 1-based axis number, so axis index 0 gives "DrawMode[1];".
            TBLOCK_UsageMode.ToolTip = $@"{"DrawMode"}[{SyvaZoAxisHelper.ToAxisIdx(SchemeAxis) + 1}];";
        }

        /// <summary>
        /// Rebuilds the shared list and the grid together, so LED i sits at grid position i and at
        /// list index i.
        /// </summary>
        private void FillLedsGrid()
        {
            StatusLeds.Clear();
            UGRID_Leds.Children.Clear();

            for (int i = 0; i < 12; ++i)
            {
                var axisStr = SyvaZoAxisHelper.ToAxisStr(i);
                DCStatusLed led = new DCStatusLed(axisStr);
                led.TargetAxisSelectedEvent += TargetAxisSelectedEventHandler;
                UGRID_Leds.Children.Add(led);
                StatusLeds.Add(led);
            }
        }

        /// <summary>
        /// Forwards an LED click as a request only; nothing here changes the selection.
        /// </summary>
        private void TargetAxisSelectedEventHandler(string targetAxis)
        {
            TrySetSchemeAxis?.Invoke(targetAxis);
        }

        /// <summary>
        /// Send DrawRunBack command through APISendWrapper, which is patient and can wait for the completion of a command-stream.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BTN_RunScheme_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A click while a send is still pending is ignored.
            if (_RunSchemeInProgress)
                return;

            _RunSchemeInProgress = true;
            Dispatcher.Invoke(() => BTN_RunScheme.IsEnabled = false);

            // Re-enables the button, clears the flag and removes both handlers, so a click leaves
            // no subscriptions behind; the UI part runs through the Dispatcher, whichever thread
            // ends the service.
            void Cleanup()
            {
                Dispatcher.Invoke(() =>
                {
                    BTN_RunScheme.IsEnabled = true;
                    _RunSchemeInProgress = false;
                });

                _RunSchemeSender.ServiceEndedEvent -= OnServiceEnded;
                _RunSchemeSender.ErrorEvent -= OnError;
            }

            void OnServiceEnded(object s, SyvaZo.Services.SyvaZoEventArgs args)
            {
                Cleanup();
            }
            void OnError(object s, System.EventArgs ea)
            {
                Cleanup();
            }

            // The handlers are attached before sending, so a completion or error raised during the
            // send still reaches Cleanup.
            _RunSchemeSender.ServiceEndedEvent += OnServiceEnded;
            _RunSchemeSender.ErrorEvent += OnError;

            // A send that throws raises neither event, so Cleanup is called here and the user is
            // shown a message.
            try
            {
                _RunSchemeSender.SendMessage(SchemeAxis, "DrawRunBack");
            }
            catch
            {
                Cleanup();
                ModalDialogHandler.Instance.Show("Draw Control", "Failed sending DrawRunBack");
            }
}

        /// <summary>
        /// Stores the new state under the current axis's key; in Tune mode the owner is also
        /// notified.
        /// </summary>
        private void CBOX_DisableOutputStatuses_CheckedUnchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.CheckBox cb)
            {
                // A null (indeterminate) state counts as unchecked.
                var value = cb.IsChecked == true;
                SettingsHandler.Instance.SetSettingsData(SchemeAxis + "" + "DrawControl_DisableOutputValueStatuses", value.ToString());
                if (DCMode == DCModes.Tune)
                {
                    // Update select OUTPUT_VALUE_STAT Receives update
                    ShowOutputChangedOnTune?.Invoke();
                }
            }
        }

        /// <summary>
        /// Run Scheme is shown only when the selected axis's DrawMode is 8, the mode is Tune, and a
        /// connected controller lists DrawRunBack; an unparsable DrawMode hides it.
        /// </summary>
        private void UpdateRunSchemeButtonVisibility()
        {
            Dispatcher.Invoke(() =>
            {
                // Before Connect fills the box lists there is nothing to read, so the visibility
                // is left as it is.
                if (_DrawModeTB.Count == 0)
                    return;

                var axis = SyvaZoAxisHelper.ToAxisIdx(SchemeAxis);
                if (!NumbersHelper.TryParseDisplayInt(_DrawModeTB[axis].Text, out var drawMode))
                {
                    BTN_RunScheme.Visibility = System.Windows.Visibility.Collapsed;
                    return;
                }
                bool is_streamer_available = drawMode == 8;
                bool in_tune = DCMode == DCModes.Tune;
                bool has_draw_backup_command = CommAPIWrapper.Instance.IsConnected && CommAPIWrapper.MessagesContainer.Contains("DrawRunBack");
                BTN_RunScheme.Visibility = is_streamer_available && in_tune && has_draw_backup_command
                    ? System.Windows.Visibility.Visible
                    : System.Windows.Visibility.Collapsed;
            });
        }

        /// <summary>
        /// Raised for SchemeAxis, DCMode, InEdit, DataChanged, DataChangedUi and TasksRunning.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
