/*
 * Mirrors the state of every controller program thread into per-thread LEDs, and turns button
 * clicks into controller messages for one selected target thread. Connect builds the priority list
 * and one LED per thread. It binds each thread's status messages, plus AutoExec, to text boxes
 * through the main status handler. It then selects thread 1 and loads the task list. Two more
 * status handlers follow only the target thread's program pointer and priority, and they are
 * rebound whenever the target changes. LEDs are reached as _StatusLeds[TargetThreadNum - 1], so
 * Connect must run before any thread-dependent handler fires.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using UPLCompiler.Header;
using GeneralComms;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib;

namespace IdeLib {
    public partial class IDEStatuses : UserControl {
        // ---------------------------- CTOR -----------------------------------------------------------------------------
        public IDEStatuses() {
            InitializeComponent();
            // Only the live status border shows until the main handler reports that refresh is
            // disabled.
            BORDER_StatusesDisabled.Visibility = Visibility.Collapsed;

            // Swaps the two borders so that exactly one of them is visible, and goes through the
            // dispatcher before touching them.
            _StatusHandler.StatusRefreshEnableChanged += isEnabled => {
                                                             Dispatcher.Invoke(DispatcherPriority.Normal,
                                                                 (Action) (() =>
                                                                         {
                                                                             if (isEnabled) {
                                                                                 BORDER_Statuses.Visibility = Visibility.Visible;
                                                                                 BORDER_StatusesDisabled.Visibility = Visibility.Collapsed;
                                                                             } else {
                                                                                 BORDER_Statuses.Visibility = Visibility.Collapsed;
                                                                                 BORDER_StatusesDisabled.Visibility = Visibility.Visible;
                                                                             }
                                                                         }));
                                                         };

            // _AutoExecTB is filled by the AutoExec binding made in Connect, and any nonzero value
            // ticks the box: "3" checks it, "0" clears it.
            _AutoExecTB.TextChanged += (sender, args) => {
                                           int autoExec;
                                           NumbersHelper.TryParseDisplayInt(_AutoExecTB.Text, out autoExec);
                                           CHECKB_AutoExec.IsChecked = autoExec != 0;
                                       };

            // The pointer is forwarded only while Animate is ticked or the target thread has no
            // program; false marks a non-error update, while the error path passes true.
            _ProgPtrTB.TextChanged += (sender, args) => {
                                          if (CHECKB_Animate.IsChecked == true ||
                                              _StatusLeds[TargetThreadNum - 1].ProgStat ==
                                              IDEStatusLed.ThreadState.NoUProg) {
                                              ProgPtrTextChanged?.Invoke(_ProgPtrTB.Text, false);
                                          }
                                      };

            // The hidden priority box is the sink for the ProgPriority binding, and its handler
            // copies the value into the combo without sending it back.
            _ProgPriorityTB.TextChanged += ProgPriorityTbOnTextChanged;

            // The program info read is asynchronous; on failure the user is told and the default
            // task list is built on the UI thread.
            _GetProgInfo.OnDone += GotProgInfo;
            _GetProgInfo.OnError += err => {
                                        ModalDialogHandler.Instance.Show("IDE+", "Failed reading ProgInfo: " + err);
                                        Dispatcher.Invoke(DispatcherPriority.Normal, new Action(PopulateDefaultTasksCombo));
                                    };

            // Re-evaluating the target's state at once connects or drops the pointer subscription
            // to match the new Animate value.
            CHECKB_Animate.Click += (s, e) => { ProgStatChangedEventHandler(TargetThreadNum); };
        }

        // ---------------------------- PUBLIC ---------------------------------------------------------------------------
        public Action<string, bool> ProgPtrTextChanged { get; set; }
        /// <summary>
        /// The Single Step button only raises this callback; no controller message is sent from
        /// this control for it.
        /// </summary>
        public Action RequestSingleHighLevelStep { get; set; }
        /// <summary>
        /// Raised on every assignment to TargetThreadNum, including the first selection made by
        /// each Connect.
        /// </summary>
        public Action<int> ThreadChanged { get; set; }
        public Action ShowSnapshotBtnPressed { get; set; }

        /// <summary>
        /// Only true changes the layout; Connect also reads the flag for the LED grid width, the
        /// LED mode and whether call depth is bound, so it must be set before Connect.
        /// </summary>
        public bool IsStatusView {
            set {
                _IsStatusView = value;
                if (!value)
                    return;

                CHECKB_Animate.Visibility = Visibility.Hidden;
                BTN_SingleStep.Visibility = Visibility.Collapsed;
                BTN_StepOver.Visibility = Visibility.Collapsed;
                BTN_StepLow.Visibility = Visibility.Collapsed;
                BORDER_StatusesDisabled.BorderThickness = new Thickness(0, 0, 0, 0);
                // Docking to the top stacks the statuses above the buttons instead of beside them.
                DockPanel.SetDock(BORDER_StatusesDisabled, Dock.Top);
                BORDER_Statuses.BorderThickness = new Thickness(0, 0, 0, 0);
                DockPanel.SetDock(BORDER_Statuses, Dock.Top);

                BORDER_UnderStatus.Visibility = Visibility.Visible;
                BORDER_Buttons.BorderThickness = new Thickness(0, 0, 0, 0);
                BORDER_Buttons.Margin = new Thickness(0, 20, 0, 0);
                BTN_Run.Content = "Run / Restart";
                BTN_Halt.Content = "Halt";
                BTN_Continue.Content = "Continue";

                TBLOCK_Stacks.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Every handler gets the same axis, so later Connect calls on any of them address that
        /// axis.
        /// </summary>
        public string Axis {
            get => _Axis;
            set {
                _Axis = value;

                _StatusHandler.Axis = value;
                _ProgPtrStatusHandler.Axis = value;
                _ProgPriorityStatusHandler.Axis = value;
            }
        }

        /// <summary>
        /// Setting true enables the debug buttons whatever the target's state, until the next state
        /// evaluation; false disables them, because EnableDebugButtons also requires this flag.
        /// </summary>
        public bool InDebugSession {
            get => _InDebugSession;
            set {
                _InDebugSession = value;
                EnableDebugButtons(value);
            }
        }

        /// <summary>
        /// The setter is private so that target changes go through SetTargetThread, which also
        /// marks the LED and rebinds the handlers.
        /// </summary>
        public int TargetThreadNum {
            get => _TargetThreadNum;

            private set {
                _TargetThreadNum = value;
                ThreadChanged?.Invoke(value);
            }
        }

        public void Connect(string axis) {
            Axis = axis;
            // Mnemonics are compared in lower case; support for ProgHeap decides whether tasks are
            // read from the controller and whether the first task is "main" (1) or "From start"
            // (-1).
            _ProgHeapSupported = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("ProgHeap".ToLower());

            CBOX_ThreadPriority.Items.Clear();
            var msgData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ProgPriority");

            // Combo index equals priority minus one; with MaxValue 5 the items are "1 - Fastest",
            // "2", "3", "4" and "5 - Slowest", and with MaxValue 1 only "1 - Fastest" appears.
            for (var i = 1; i <= msgData.MaxValue; ++i) {
                if (i == 1) {
                    CBOX_ThreadPriority.Items.Add($"{i} - Fastest");
                } else if (i == msgData.MaxValue) {
                    CBOX_ThreadPriority.Items.Add($"{i} - Slowest");
                } else {
                    CBOX_ThreadPriority.Items.Add($"{i}");
                }
            }

            UGRID_Leds.Width = _IsStatusView ? 400 : 267;
            // Both collections are cleared so that reconnecting does not duplicate LEDs or leave
            // stale event subscriptions in the grid.
            _StatusLeds.Clear();
            UGRID_Leds.Children.Clear();

            // LEDs are numbered from 1, so list index i holds thread i + 1.
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.UP_NumOfThreads; i++) {
                var led = new IDEStatusLed {ThreadNum = i + 1};
                led.TargetThreadSelectedEvent += TargetThreadSelectedEventHandler;
                led.ProgStatChangedEvent += ProgStatChangedEventHandler;
                UGRID_Leds.Children.Add(led);
                _StatusLeds.Add(led);
            }

            // Each binding pairs an indexed controller mnemonic with the text box that receives
            // its value, for example ProgStat[2] into the second LED's ProgStatTB.
            var msgParams = new List<MsgToControlArgs> {
                                                           new MsgToControlArgs("AutoExec", _AutoExecTB)
                                                       };
            for (int i = 0; i < _StatusLeds.Count; i++) {
                _StatusLeds[i].IsStatusView = _IsStatusView;
                _StatusLeds[i].ToolTip = $"ProgStat[{i + 1}];";
                msgParams.Add(new MsgToControlArgs($"ProgError[{i + 1}]", _StatusLeds[i].ProgErrTB));
                msgParams.Add(new MsgToControlArgs($"ProgStat[{i + 1}]", _StatusLeds[i].ProgStatTB));
                msgParams.Add(
                    new MsgToControlArgs($"ProgExpDepth[{i + 1}]", _StatusLeds[i].ExpStackTB));

                if (!_IsStatusView) {
                    msgParams.Add(new MsgToControlArgs($"ProgCallDepth[{i + 1}]",
                        _StatusLeds[i].CallStackTB));
                }
            }

            // One handler carries all threads' statuses, so a single connection keeps every LED
            // current.
            _StatusHandler.Connect(axis, msgParams);

            // Selecting thread 1 also binds the pointer and priority handlers and applies its
            // state to the buttons.
            SetTargetThread(1);

            RefreshTasksCombo();
        }

        public void Disconnect() {
            // Only the target marks are cleared; TargetThreadNum keeps its value until the next
            // Connect.
            foreach (var led in _StatusLeds) led.SetIsTarget(false);

            _ProgPriorityStatusHandler.Disconnect(true);
            _ProgPtrStatusHandler.Disconnect(true);
            _StatusHandler.Disconnect(false);
        }

        internal void ClickContinueButton() {
            // External callers get the same gating as a click, so a disabled button cannot be
            // triggered by keyboard or menu routes.
            if (BTN_Continue.IsEnabled) Continue();
        }

        internal void ClickRunRestartButton() {
            if (BTN_Run.IsEnabled) BTN_Run_OnClick();
        }
        // ---------------------------- PRIVATE --------------------------------------------------------------------------

        // ---------------------------- Handlers -------------------------------------------------------------------------
        private readonly StatusHandler _StatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        /// <summary>
        /// Separate handlers let the per-target pointer and priority bindings be dropped and
        /// rebuilt without disturbing the all-thread statuses.
        /// </summary>
        private readonly StatusHandler _ProgPtrStatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");
        private readonly StatusHandler _ProgPriorityStatusHandler = new StatusHandler("UpdateRate_EmbeddedStatuses");

        /// <summary>
        /// Index n holds thread n + 1, matching the ThreadNum set in Connect.
        /// </summary>
        private readonly List<IDEStatusLed> _StatusLeds = new List<IDEStatusLed>();

        /// <summary>
        /// These boxes are never shown; they only receive status values, and their TextChanged
        /// handlers pass the values on.
        /// </summary>
        private readonly TextBox _AutoExecTB = new TextBox();
        private readonly TextBox _ProgPtrTB = new TextBox();
        private readonly TextBox _ProgPriorityTB = new TextBox();

        readonly APISendWrapper _SendOneMessage = new APISendWrapper(true);
        private readonly GetProgInfo _GetProgInfo = new GetProgInfo();

        private bool _IsStatusView;
        private string _Axis;
        private bool _InDebugSession;
        private int _TargetThreadNum;
        /// <summary>
        /// Set while the combo is updated from the controller, so that the selection handler does
        /// not send the same priority back.
        /// </summary>
        private bool _IgnorePriorityChange;
        private bool _ProgHeapSupported;

        private void RefreshTasksCombo() {
            // With ProgHeap the list arrives later through GotProgInfo or the error handler;
            // without it the defaults are built at once.
            if (_ProgHeapSupported) _GetProgInfo.Get();
            else PopulateDefaultTasksCombo();
        }

        private void PopulateDefaultTasksCombo() {
            CBOX_Tasks.Items.Clear();
            int startTask;
            // With ProgHeap the list is "main" (1) and then Task 2 to 10; without it, "From start"
            // (-1) and then Task 1 to 10; the number becomes the ProgRun value.
            if (_ProgHeapSupported) {
                CBOX_Tasks.Items.Add(new TaskFunc(true, "main", 1));
                startTask = 2;
            } else {
                CBOX_Tasks.Items.Add(new TaskFunc(true, "From start", -1));
                startTask = 1;
            }

            for (int i = startTask; i <= 10; ++i) CBOX_Tasks.Items.Add(new TaskFunc(true, $"Task {i}", i));
            CBOX_Tasks.SelectedIndex = 0;
        }

        private void GotProgInfo(string progInfo) {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                                                    {
                                                                        // An empty reply falls back to the defaults;
                                                                        // otherwise the parsed tasks replace the list and
                                                                        // the first one is selected.
                                                                        if (string.IsNullOrEmpty(progInfo)) {
                                                                            PopulateDefaultTasksCombo();
                                                                            return;
                                                                        }
                                                                        var headerParser = new HeaderParser(progInfo);

                                                                        CBOX_Tasks.Items.Clear();

                                                                        foreach (var task in headerParser.Tasks) {
                                                                            CBOX_Tasks.Items.Add(task);
                                                                        }

                                                                        CBOX_Tasks.SelectedIndex = 0;
                                                                    }));
        }

        private void ProgStatChangedEventHandler(int threadNum) {
            // Every LED raises this, but only the target thread drives the buttons and the pointer
            // view.
            if (threadNum != TargetThreadNum) return;

            var led = _StatusLeds[threadNum - 1];

            // In error the snapshot button appears and the pointer is forwarded flagged true,
            // while the enabled state of the buttons is left as it was.
            if (led.IsError) {
                BTN_ShowSnapshot.Visibility = Visibility.Visible;
                ProgPtrTextChanged?.Invoke(_ProgPtrTB.Text, true);
            } else {
                BTN_ShowSnapshot.Visibility = Visibility.Hidden;

                // NoUProg turns everything off and shows "NA"; Halted enables everything; Running
                // keeps the controls on but the buttons off, and follows the pointer only while
                // animating.
                switch (led.ProgStat) {
                    case IDEStatusLed.ThreadState.NoUProg:
                        SetStuffEnabled(false, false, false);
                        break;
                    case IDEStatusLed.ThreadState.Halted:
                        SetStuffEnabled(true, true, true);
                        break;
                    case IDEStatusLed.ThreadState.Running:
                        var isAnimate = false;
                        // The Animate state is read through the dispatcher before it decides
                        // whether the pointer subscription is kept.
                        Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() => { isAnimate = CHECKB_Animate.IsChecked == true; }));
                        SetStuffEnabled(false, isAnimate, true);
                        break;
                }
            }
        }

        private void SetStuffEnabled(bool buttonsEnabled, bool progPrtEnabled, bool controlsEnabled) {
            EnableDebugButtons(buttonsEnabled);
            DP_Controls.IsEnabled = controlsEnabled;

            // The pointer binding is always dropped first, so at most one ProgPointer subscription
            // exists and it always names the current target.
            _ProgPtrStatusHandler.Disconnect(true);
            if (progPrtEnabled && InDebugSession) {
                var msgParams = new List<MsgToControlArgs> {
                                                               new MsgToControlArgs(
                                                                   $"ProgPointer[{TargetThreadNum}]",
                                                                   _ProgPtrTB)
                                                           };
                _ProgPtrStatusHandler.Connect(Axis, msgParams);
            } else {
                ProgPtrTextChanged?.Invoke("NA", false);
            }
        }

        private void EnableDebugButtons(bool buttonsEnabled) {
            // Outside a debug session every listed control stays disabled; Halt, Halt All and
            // Reset All are not listed, so they stay usable.
            var setEnabled = buttonsEnabled && InDebugSession;
            BTN_Run.IsEnabled = setEnabled;
            CBOX_Tasks.IsEnabled = setEnabled;
            BTN_SingleStep.IsEnabled = setEnabled;
            CHECKB_Animate.IsEnabled = setEnabled;
            BTN_Reset.IsEnabled = setEnabled;
            BTN_Continue.IsEnabled = setEnabled;
            BTN_StepOver.IsEnabled = setEnabled;
            BTN_StepLow.IsEnabled = setEnabled;
        }

        private void TargetThreadSelectedEventHandler(int targetThreadNum) {
            // Reselecting the current target does nothing; otherwise the old LED is unmarked
            // before the new one is marked.
            if (TargetThreadNum == targetThreadNum) return;
            _StatusLeds[TargetThreadNum - 1].SetIsTarget(false);
            SetTargetThread(targetThreadNum);
        }

        private void SetTargetThread(int targetThreadIdx) {
            // Assigning here raises ThreadChanged before the LED and tooltips reflect the new
            // target.
            TargetThreadNum = targetThreadIdx;

            _StatusLeds[TargetThreadNum - 1].SetIsTarget(true);
            TBLOCK_TargetThreadIdx.Text = TargetThreadNum.ToString();

            BTN_Run.ToolTip = $"ProgRun[{TargetThreadNum}]; " +
                              $"Run using this thread according to the combo selection to the left";
            BTN_Halt.ToolTip = $"ProgHalt[{TargetThreadNum}]; Halt the execution of this thread";
            BTN_Reset.ToolTip = $"ProgReset[{TargetThreadNum}]; Reset this thread";
            BTN_Continue.ToolTip =
                $"ProgRun[{TargetThreadNum}],0; Resume the execution of this thread from its current location";
            BTN_StepLow.ToolTip =
                $"ProgSingle[{TargetThreadNum}],0; Resume the execution of this thread " +
                $"from its current location and performs only a single low level command (no skip over Wait)";
            BTN_StepOver.ToolTip =
                $"ProgSingle[{TargetThreadNum}],1; Resume the execution of this thread " +
                $"from its current location and performs only a single low level command (run till Wait is over)";

            // DP_Controls reflects the previous target's state at this point; the state evaluation
            // at the end rebinds the pointer again if that state differs.
            if (DP_Controls.IsEnabled) {
                _ProgPtrStatusHandler.Disconnect(true);
                var msgParams = new List<MsgToControlArgs> {
                                                               new MsgToControlArgs(
                                                                   $"ProgPointer[{TargetThreadNum}]",
                                                                   _ProgPtrTB)
                                                           };

                _ProgPtrStatusHandler.Connect(Axis, msgParams);
            }

            // Rebinding sends the new thread's priority into _ProgPriorityTB, so the combo follows
            // the target without sending a message.
            _ProgPriorityStatusHandler.Disconnect(true);
            _ProgPriorityStatusHandler.Connect(Axis,
                new List<MsgToControlArgs>
                    {new MsgToControlArgs($"ProgPriority[{TargetThreadNum}]", _ProgPriorityTB)});

            // Runs last so that buttons and the pointer view match the new target's state.
            ProgStatChangedEventHandler(targetThreadIdx);
        }

        private bool IsCanRunAndNoError() {
            // Only a dark red LED counts as a run-time error; any other color passes without a
            // prompt, and otherwise the dialog's Yes or Cancel decides.
            if (!_StatusLeds[TargetThreadNum - 1].LED_Status.LedColor.Equals(Commons.CLR_RedDark)) return true;
            return ModalDialogHandler.Instance.Show("IDE+",
                "This thread was halted due to run-time error.\n" +
                "It is recommended to perform one of the following:\n" +
                "-Download new program\n" +
                "-Reset this thread\n" +
                "-Reset all threads\n\n" +
                "Are you sure you would like to continue running?", default(EDialogTheme), "Yes", "Cancel");
        }

        private void BTN_Run_OnClick(object sender = null, RoutedEventArgs e = null) {
            if (!IsCanRunAndNoError()) return;

            // CBOX_Tasks can be empty, for example when the parser returns no tasks, so a missing
            // selection is reported instead of sent.
            if (CBOX_Tasks.SelectedItem == null) {
                ModalDialogHandler.Instance.Show("IDE+", "No 'task to run' is selected.\nRequest ignored.");
                return;
            }

            var taskNum = ((TaskFunc) CBOX_Tasks.SelectedItem).Number;
            // Thread 2 with "Task 3" selected sends "ProgRun[2]=3"; "From start" sends
            // "ProgRun[2]=-1".
            _SendOneMessage.SendMessage(Axis, $"ProgRun[{TargetThreadNum}]={taskNum}");
        }

        private void BTN_Continue_OnClick(object sender = null, RoutedEventArgs e = null) {
            Continue();
        }

        private void Continue() {
            // The ",0" form resumes from the current location and ignores the task combo.
            if (IsCanRunAndNoError()) _SendOneMessage.SendMessage(Axis, $"ProgRun[{TargetThreadNum}],0");
        }

        private void BTN_SingleStep_OnClick(object sender = null, RoutedEventArgs e = null) {
            RequestSingleHighLevelStep?.Invoke();
        }

        private void BTN_StepLow_OnClick(object sender = null, RoutedEventArgs e = null) {
            // 0 stops after one low-level command even inside a Wait, while StepOver's 1 runs
            // until the Wait is over.
            if (IsCanRunAndNoError()) _SendOneMessage.SendMessage(Axis, $"ProgSingle[{TargetThreadNum}],0");
        }

        private void BTN_StepOver_OnClick(object sender = null, RoutedEventArgs e = null) {
            if (IsCanRunAndNoError()) _SendOneMessage.SendMessage(Axis, $"ProgSingle[{TargetThreadNum}],1");
        }

        private void BTN_Halt_OnClick(object sender = null, RoutedEventArgs e = null) {
            Halt();
        }

        private void Halt() {
            // Halting needs no error confirmation, so it is always sent for the target thread.
            _SendOneMessage.SendMessage(Axis, $"ProgHalt[{TargetThreadNum}]");
        }

        private void BTN_HaltAll_OnClick(object sender, RoutedEventArgs e) {
            _SendOneMessage.SendMessage(Axis, "ProgHaltAll");
        }

        private void BTN_Reset_OnClick(object sender, RoutedEventArgs e) {
            _SendOneMessage.SendMessage(Axis, $"ProgReset[{TargetThreadNum}]");
        }

        private void BTN_ResetAll_OnClick(object sender, RoutedEventArgs e) {
            _SendOneMessage.SendMessage(Axis, "ProgResetAll");
        }

        private void BTN_ShowSnapshot_OnClick(object sender, RoutedEventArgs e) {
            ShowSnapshotBtnPressed?.Invoke();
        }

        private void CHECKB_AutoExec_OnClick(object sender, RoutedEventArgs e) {
            // The controller's AutoExec value then returns through _AutoExecTB, which keeps the
            // box in step with the controller.
            _SendOneMessage.SendMessage(Axis,
                $"AutoExec={(CHECKB_AutoExec.IsChecked == true ? 1 : 0)}");
        }

        private void CBOX_ThreadPriority_OnSelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Zero means no thread has been selected yet, and -1 means the selection was cleared
            // by an unreadable priority.
            if (TargetThreadNum == 0 || CBOX_ThreadPriority.SelectedIndex == -1) return;

            CBOX_ThreadPriority.ToolTip = $"ProgPriority[{TargetThreadNum}]; " +
                                          $"Defines the priority (execution speed) of this thread. " +
                                          $"The effect is relative to the priority values of the other threads " +
                                          $"(not absolute effect)";

            // Priority is index plus one, so the third item sends "ProgPriority[n]=3".
            if (!_IgnorePriorityChange)
                _SendOneMessage.SendMessage(Axis,
                    $"ProgPriority[{TargetThreadNum}]={CBOX_ThreadPriority.SelectedIndex + 1}");
        }

        private void ProgPriorityTbOnTextChanged(object o, TextChangedEventArgs textChangedEventArgs) {
            // "4" selects index 3; text that fails to parse leaves 0, giving index -1, which
            // clears the selection and is skipped by the selection handler.
            int.TryParse(_ProgPriorityTB.Text, out var priority);
            // Dispatcher.Invoke runs synchronously, so the flag covers the whole selection change
            // that it triggers.
            _IgnorePriorityChange = true;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { CBOX_ThreadPriority.SelectedIndex = priority - 1; }));
            _IgnorePriorityChange = false;
        }
    }
}
