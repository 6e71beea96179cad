/*
 * Runs a configured motion-test sequence as a state machine bound to this panel's UI. Start checks
 * the operator and machine fields and the parameter files, and may back up controller parameters
 * first. ContinueStart then takes each test through GoToNextStartLocation, SentGoToStartParams,
 * ArrivedAtTestLocation and StartTest, where each step's completion callback calls the next one,
 * and TestEnded moves the index on until every test is done. A pause outside a running test only
 * sets a flag that each step checks before it works, and _PausedAt records that step so Resume can
 * re-enter there. Every end, whether normal, error, stop or abort, goes through FinalizeRun and
 * then ContinueFinalizeRun, which post-process the results and write the spreadsheet report.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using SyvaZo.Services;
using Charter;
using GeneralComms;
using GeneralServices;
using MotionLib.PTP;
using PCSuiteControls;
using TesterLib.Commands;
using TesterLib.Models;
using TesterLib.Tests;

namespace TesterLib
{
    public partial class RunSequence : UserControl, INotifyPropertyChanged
    {
        #region Public properties

        /// <summary>
        /// Set only by the TestNotes setter; nothing in this class clears it.
        /// </summary>
        public bool DataChanged { get; set; }

        string _MachineName;
        public string MachineName
        {
            get { return _MachineName; }
            set { _MachineName = value; OnPropertyChanged("MachineName"); }
        }

        string _MachineSN;
        public string MachineSN
        {
            get { return _MachineSN; }
            set { _MachineSN = value; OnPropertyChanged("MachineSN"); }
        }

        string _OperatorName;
        public string OperatorName
        {
            get { return _OperatorName; }
            set { _OperatorName = value; OnPropertyChanged("OperatorName"); }
        }

        string _TestNotes = "";
        public string TestNotes
        {
            get { return _TestNotes; }
            set { DataChanged = true; _TestNotes = value; OnPropertyChanged("TestNotes"); }
        }

        string _StatusText;
        public string StatusText
        {
            get { return _StatusText; }
            set { _StatusText = value; OnPropertyChanged("StatusText"); }
        }

        int _NumOfTests;
        public int NumOfTests
        {
            get { return _NumOfTests; }
            set { _NumOfTests = value; OnPropertyChanged("NumOfTests"); }
        }

        /// <summary>
        /// One-based test number for display. After the last test ends, CurrentTestIdx equals the
        /// test count, so the value stays at the count instead of going one past it. With 3 tests:
        /// index 0 shows 1, index 2 shows 3, and index 3 also shows 3.
        /// </summary>
        public int CurrentTestNum
        { get { return (CurrentTestIdx == TestsS.NumOfTests) ? CurrentTestIdx : CurrentTestIdx + 1; } }

        int _CurrentTestIdx;
        public int CurrentTestIdx
        {
            get { return _CurrentTestIdx; }
            // CurrentTestNum is derived from this index, so its change is raised here too.
            set { _CurrentTestIdx = value; OnPropertyChanged("CurrentTestIdx"); OnPropertyChanged("CurrentTestNum"); }
        }

        TestBaseModel _CurrentTest;
        public TestBaseModel CurrentTest
        {
            get { return _CurrentTest; }
            set { _CurrentTest = value; OnPropertyChanged("CurrentTest"); }
        }

        bool _StatusVisible;
        public bool StatusVisible
        {
            get { return _StatusVisible; }
            set { _StatusVisible = value; OnPropertyChanged("StatusVisible"); }
        }

        string _ReportPath;
        public string ReportPath
        {
            get { return _ReportPath; }
            set { _ReportPath = value; OnPropertyChanged("ReportPath"); }
        }

        bool _AutoParams;
        public bool AutoParams
        {
            get { return _AutoParams; }
            set { _AutoParams = value; OnPropertyChanged("AutoParams"); }
        }

        string _BackupParamsFile;
        public string BackupParamsFile
        {
            get { return _BackupParamsFile; }
            set { _BackupParamsFile = value; OnPropertyChanged("BackupParamsFile"); }
        }

        /// <summary>
        /// Source of the remembered machine, operator and AutoParams values that are loaded in the
        /// constructor and saved in ContinueStart.
        /// </summary>
        SettingsHandler SH = SettingsHandler.Instance;

        #endregion

        #region Internal constants

        /// <summary>
        /// Ready means idle. The *Requested values are passed to SetState to ask for an action, and
        /// Stop/Abort requests are never stored in State. Paused is entered only through
        /// SetPausedState.
        /// </summary>
        internal enum TestState
        {
            Ready,
            BackingUpParams,
            RestoringParams,
            DownloadingParams,
            MovingToStartLocation,
            WaitingAfterMotion,
            RunningTest,
            PauseRequested, Paused,
            StopRequested, AbortRequested
        }

        /// <summary>
        /// A wait after motion of this many msec or less does not change the status text, so the
        /// previous status stays shown.
        /// </summary>
        internal const int MinWaitForStatus = 500; // [msec]

        #endregion

        #region Internal properties

        /// <summary>
        /// Written only inside SetStateForUI on the UI dispatcher. HandleStopAbortRequest reads it
        /// to decide what to cancel.
        /// </summary>
        internal TestState State { get; private set; }

        internal GlobalSetup GlobalS { get; }
        internal TestsSetup TestsS { get; }

        #endregion

        #region Private constants

        MnemonicHelper _MH = new MnemonicHelper();

        #endregion

        #region Private members

        /// <summary>
        /// Backup and Restore report completion through OnDoneBackup and OnDoneRestore, which the
        /// constructor wires to the next step of the start and end flows.
        /// </summary>
        public ParamsBackupRestore PBR { get; } = new ParamsBackupRestore();

        /// <summary>
        /// Set by a pause request made while no test is running. Each sequence step checks it on
        /// entry and parks there instead of doing its work.
        /// </summary>
        bool _IsPaused = false;
        /// <summary>
        /// The step where the sequence parked. Resume uses it to re-enter that step.
        /// </summary>
        TestState _PausedAt;

        APISendWrapper _StopAbortAxes = new APISendWrapper(false);
        /// <summary>
        /// Sends the whole go-to-start batch at once. Its OnDone event continues the run in
        /// SentGoToStartParams.
        /// </summary>
        BulkSender _GoToStartParams = new BulkSender(true) { SuppressErrorMessage = true };
        WaitForMotionsToEnd _Wait4Motion2End = new WaitForMotionsToEnd();
        /// <summary>
        /// One-shot timer (AutoReset false): each Start fires Elapsed once, after the per-run wait
        /// following a PTP motion.
        /// </summary>
        Timer _WaitAfterPTPTimer = new Timer() { AutoReset = false };
        /// <summary>
        /// Created per run in ContinueStart, so it is null until the first start. Disconnect
        /// therefore uses a null-conditional call.
        /// </summary>
        RunTestBase _RunTest;

        /// <summary>
        /// Taken once per run and used for both the post-processing path and the report path, so
        /// both get the same time-stamped name.
        /// </summary>
        DateTime _StartTime;

        /// <summary>
        /// Characters not allowed in file names. The machine name and S/N become part of the report
        /// file path, so Start rejects both when they contain any of these.
        /// </summary>
        readonly char[] _InvalidChars;
        readonly string _InvalidCharsStr;
        /// <summary>
        /// Error text from the last restore; empty means the restore succeeded. Start resets it at
        /// the beginning of each run.
        /// </summary>
        string _RestoreState;
        /// <summary>
        /// Holds the end reason across the asynchronous restore, until ContinueFinalizeRun reads
        /// it.
        /// </summary>
        string _EndReason;

        APISendWrapper _SendMotorsOff = new APISendWrapper(true);

        #endregion

        /// <summary>
        /// Starts disabled until Connect. Wires the completion events so each asynchronous step
        /// calls the next, and loads the last-used machine and operator fields from settings,
        /// defaulting to empty, with AutoParams defaulting to true.
        /// </summary>
        public RunSequence(GlobalSetup gs, TestsSetup ts)
        {
            GlobalS = gs;
            TestsS = ts;
            InitializeComponent();
            DataContext = this;
            IsEnabled = false;

            StartCommand = new CommandStart(this);
            PauseCommand = new CommandPause(this);
            ResumeCommand = new CommandResume(this);
            StopCommand = new CommandStop(this);
            AbortCommand = new CommandAbort(this);

            // https://social.msdn.microsoft.com/Forums/sqlserver/en-US/bb7cc0ea-c8cf-4185-9dab-e44cc2fd8fc2/asynchronously-modifying-the-ui-from-a-background-thread-in-wpf?forum=wpf

            _GoToStartParams.OnDone += SentGoToStartParams;
            _Wait4Motion2End.OnMotionsEnded += ArrivedAtTestLocation;
            _WaitAfterPTPTimer.Elapsed += WaitAfterPTPTimer_Elapsed;

            _InvalidChars = System.IO.Path.GetInvalidFileNameChars();
            // Builds the list for error messages from the printable invalid characters, skipping
            // control characters. For example, '<' and '>' aggregate to "<,>," and TrimEnd drops
            // the final comma.
            _InvalidCharsStr = _InvalidChars.Where(d => !char.IsControl(d)).Aggregate("", (c, n) => c += $"{n},").TrimEnd(',');

            MachineName = SH.GetSettingsDataSetDefaultOnFail("Tester_MachineName", "");
            MachineSN = SH.GetSettingsDataSetDefaultOnFail("Tester_MachineSN", "");
            OperatorName = SH.GetSettingsDataSetDefaultOnFail("Tester_OperatorName", "");
            AutoParams = SH.GetBoolSettingsDataSetDefaultOnFail("Tester_AutoParams", true);
            BackupParamsFile = SH.AppDataDir + "TesterAutoParametersBackup.par";

            // A failed backup returns to Ready without running any test or restoring anything.
            // Success continues the start.
            PBR.OnDoneBackup += (string err) =>
            {
                if (!string.IsNullOrEmpty(err))
                {
                    ModalDialogHandler.Instance.Force(GlobalSetup.ToolNameL, $"Failed parameters back-up: {err}");
                    SetState(TestState.Ready);
                }
                else
                    ContinueStart();
            };
            // Stores the restore outcome, error or not, then always finishes the run so the report
            // is still produced.
            PBR.OnDoneRestore += (string err) =>
            {
                _RestoreState = err;
                ContinueFinalizeRun();
            };
        }

        #region Public functions (ComponentsPanel overrides)

        /// <summary>
        /// Enables the panel and refreshes every test's values from the controller.
        /// </summary>
        public void Connect()
        {
            IsEnabled = true;
            SetState(TestState.Ready);
            foreach (var t in TestsS.Tests)
                t.RefreshFromController();
        }

        /// <summary>
        /// Cancels the pending wait timer, the motion wait and the runner so no late callback moves
        /// the sequence on. It goes straight to Ready without FinalizeRun, so no restore and no
        /// report happen.
        /// </summary>
        public void Disconnect()
        {
            IsEnabled = false;
            _WaitAfterPTPTimer.Stop();
            _Wait4Motion2End.Abort();
            _RunTest?.Abort();
            SetState(TestState.Ready);
        }

        /// <summary>
        /// Used to block leaving the page while any state other than Ready is active.
        /// </summary>
        public bool IsCanExitPage()
        {
            if (State != TestState.Ready)
            {
                ModalDialogHandler.Instance.Force(GlobalSetup.ToolNameL, "Test sequence is in progress.\nPlease finish (or Stop/Abort) before leaving the tool.");
                return false;
            }
            return true;
        }

        #endregion

        #region Button ICommands

        public ICommand StartCommand { get; }
        public ICommand PauseCommand { get; }
        public ICommand ResumeCommand { get; }
        public ICommand StopCommand { get; }
        public ICommand AbortCommand { get; }

        #endregion

        #region Start | Pause | Resume | Stop | Abort

        /// <summary>
        /// Each check throws, and the catch at the end shows the message, so nothing is sent to the
        /// controller for invalid input. context names the failing group of parameters in that
        /// message.
        /// </summary>
        internal void Start()
        {
            _RestoreState = "";
            string context = "Perform";

            try
            {
                // Verify machine info

                if (string.IsNullOrEmpty(MachineName))
                    throw new ArgumentException("'Machine Name' can't be empty");
                if (string.IsNullOrEmpty(MachineSN))
                    throw new ArgumentException("'Machine S/N' can't be empty");
                if (string.IsNullOrEmpty(OperatorName))
                    throw new ArgumentException("'Operator Name' can't be empty");
                if (MachineName.IndexOfAny(_InvalidChars) != -1)
                    throw new ArgumentException($"Invalid characters in 'Machine Name'\n(must not include {_InvalidCharsStr})");
                if (MachineSN.IndexOfAny(_InvalidChars) != -1)
                    throw new ArgumentException($"Invalid characters in 'Machine S/N'\n(must not include {_InvalidCharsStr})");

                // Verify sequence params

                context = "Global";
                // Global parameters are validated against the selected test description before the
                // test sequence's own parameters.
                GlobalS.ValidateAndReadParamsFile(TestsS.TestDesc);
                context = "Tests Sequence";
                TestsS.ValidateAndReadParamsFile();

                // Backup or continue start

                if (AutoParams)
                {
                    SetState(TestState.BackingUpParams);
                    // Collects the global and test parameters to back up. Each entry is cut at the
                    // index IndexOfAssignment returns, or kept whole when that index is negative,
                    // then lower-cased. The HashSet keeps each name once, so two entries whose
                    // names differ only in case are backed up once.
                    var prs = new List<string>(GlobalS.BrowseFileM.Parameters);
                    prs.AddRange(TestsS.GetParametersForBackup());
                    var prsHS = new HashSet<string>();
                    foreach (var pr in prs)
                    {
                        int idx = _MH.IndexOfAssignment(pr);
                        string p = (idx < 0 ? pr : pr.Substring(0, idx)).ToLower();
                        if (!prsHS.Contains(p))
                            prsHS.Add(p);
                    }
                    // Runs asynchronously; the start continues in the OnDoneBackup handler.
                    PBR.Backup(BackupParamsFile, prsHS.ToList());
                }
                else
                    ContinueStart();
            }
            catch (Exception ex) { ModalDialogHandler.Instance.Show(GlobalSetup.ToolNameL, $"Invalid '{context}' parameters:\n{ex.Message}"); }
        }

        /// <summary>
        /// Reached only after validation and, when enabled, a successful backup, so the fields are
        /// saved to settings only for runs that really start.
        /// </summary>
        void ContinueStart()
        {
            SH.SetSettingsData("Tester_MachineName", MachineName);
            SH.SetSettingsData("Tester_MachineSN", MachineSN);
            SH.SetSettingsData("Tester_OperatorName", OperatorName);
            SH.SetSettingsData("Tester_AutoParams", AutoParams.ToString());

            _IsPaused = false;
            CurrentTestIdx = 0;
            NumOfTests = TestsS.NumOfTests;
            _StartTime = DateTime.Now;

            _RunTest = TestsS.TestDesc.CreateRunner();
            // A pause raised by the runner mid-test records RunningTest as the pause point. Resume
            // then sees the runner itself paused.
            _RunTest.OnPaused = (string s) => SetPausedState(s, TestState.RunningTest);
            _RunTest.OnTestEnded = TestEnded;
            _RunTest.OnStatus = (string s) => StatusText = s;
            _RunTest.OnError = OnError;

            // Clears results from an earlier run so the summary counts only this run.
            foreach (TestBaseModel t in TestsS.Tests)
                t.Result = null; // Reset

            GoToNextStartLocation();
        }

        /// <summary>
        /// What this does depends on the current state; see the PauseRequested case in SetState.
        /// </summary>
        internal void Pause()
        {
            SetState(TestState.PauseRequested);
        }

        /// <summary>
        /// A runner paused mid-test resumes itself. Otherwise the recorded step is entered again.
        /// The null arguments mean there is no result to check, so SentGoToStartParams skips its
        /// error check and ArrivedAtTestLocation skips its motion status check.
        /// </summary>
        internal void Resume()
        {
            if (_RunTest.IsPaused)
            {
                SetState(TestState.RunningTest);
                _RunTest.Resume();
                return;
            }

            // Cleared before re-entering, otherwise the step would see the flag and park again at
            // once.
            _IsPaused = false;

            switch (_PausedAt)
            {
                case TestState.DownloadingParams:
                    GoToNextStartLocation();
                    break;
                case TestState.MovingToStartLocation:
                    SentGoToStartParams(null, null);
                    break;
                case TestState.WaitingAfterMotion:
                    ArrivedAtTestLocation(null);
                    break;
                case TestState.RunningTest:
                    StartTest();
                    break;
            }
        }

        internal void Stop()
        {
            SetState(TestState.StopRequested);
        }

        internal void Abort()
        {
            SetState(TestState.AbortRequested);
        }

        #endregion

        #region SetState

        /// <summary>
        /// Goes around SetState so StatusText keeps the specific pause message and StatusVisible
        /// stays unchanged.
        /// </summary>
        void SetPausedState(string pausedText, TestState pausedAt)
        {
            StatusText = pausedText;
            _PausedAt = pausedAt;
            SetStateForUI(TestState.Paused);
        }

        /// <summary>
        /// The status line shows only in sequence states. Stop and Abort return before
        /// SetStateForUI, so State still holds the step being interrupted when
        /// HandleStopAbortRequest reads it.
        /// </summary>
        void SetState(TestState state)
        {
            StatusVisible =
                (state != TestState.Ready && state != TestState.BackingUpParams && state != TestState.RestoringParams);
            switch (state)
            {
                case TestState.Ready:
                    StatusText = "Ready";
                    break;

                case TestState.BackingUpParams:
                    StatusText = "Backing up Controller parameters";
                    break;

                case TestState.RestoringParams:
                    StatusText = "Restoring Controller parameters";
                    break;

                case TestState.DownloadingParams:
                    StatusText = "Downloading global parameters";
                    break;

                case TestState.MovingToStartLocation:
                    StatusText = "Performing PTP motion to Test Start Location";
                    break;

                case TestState.WaitingAfterMotion:
                    if (GlobalS.WaitAfterPTPMsec > MinWaitForStatus)
                        StatusText = $"Waiting after motion ({GlobalS.WaitAfterPTPMsec} msec)";
                    break;

                case TestState.Paused:
                    StatusText = "Paused";
                    break;

                case TestState.PauseRequested:
                    StatusText = "Pausing...";
                    // During a test the runner is asked to pause and reports back through
                    // OnPaused. In any other state only the flag is set, and the sequence parks at
                    // the entry of the next step.
                    if (State == TestState.RunningTest)
                        _RunTest.Pause();
                    else
                        _IsPaused = true;
                    break;

                case TestState.StopRequested:
                case TestState.AbortRequested:
                    HandleStopAbortRequest(state);
                    return;
            }
            SetStateForUI(state);
        }

        /// <summary>
        /// Done through the dispatcher because some callers run on System.Timers threads, not the
        /// UI thread.
        /// </summary>
        void SetStateForUI(TestState state)
        {
            Dispatcher.Invoke(() =>
            {
                State = state;
                // Force WPF commands refresh since state changes
                CommandManager.InvalidateRequerySuggested();
            });
        }

        /// <summary>
        /// Cancels whatever the current State is doing. In PTP motion it sends the command to every
        /// checked axis. During a test it aborts the runner and sends the command only to the
        /// current test's axes. States not listed here ignore the request.
        /// </summary>
        void HandleStopAbortRequest(TestState toDo)
        {
            string finMsg = ((toDo == TestState.StopRequested) ? "Stopped" : "Aborted") + " by user";
            string motorCmd = (toDo == TestState.StopRequested) ? "Stop" : "Abort";

            switch (State)
            {
                case TestState.DownloadingParams:
                    _GoToStartParams.Stop();
                    FinalizeRun(finMsg);
                    break;
                case TestState.MovingToStartLocation:
                    _Wait4Motion2End.Abort();
                    SendMessageToAllTestedAxes(motorCmd);
                    WaitForMotionsToEndOnStopAbort(toDo, finMsg);
                    break;
                case TestState.WaitingAfterMotion:
                    _WaitAfterPTPTimer.Stop();
                    FinalizeRun(finMsg);
                    break;
                case TestState.RunningTest:
                    _RunTest.Abort();
                    foreach (var a in CurrentTest.GetTestAxes())
                        _StopAbortAxes.SendMessage(a, motorCmd);
                    WaitForMotionsToEndOnStopAbort(toDo, finMsg);
                    break;
                case TestState.Paused: // && toDo == AbortRequested
                    FinalizeRun(finMsg);
                    break;
            }
        }

        /// <summary>
        /// Abort finishes the run at once. Stop waits 2000 ms so stopping axes can come to rest
        /// before the end steps, such as turning motors off, run.
        /// </summary>
        void WaitForMotionsToEndOnStopAbort(TestState toDo, string finMsg)
        {
            if (toDo == TestState.AbortRequested)
                FinalizeRun(finMsg);
            else
            {
                StatusText = "Waiting for motions to end...";
                FinalizeRunWithDelay(2000, finMsg);
            }
        }

        #endregion

        #region Run sequence

        /// <summary>
        /// Builds one batch per test: the global parameters, then for each checked axis the
        /// motor-on parameter set to 0, the axis parameters, a relative target of 0 and the motion
        /// mode set to 1, and last the current test's location parameters. SentGoToStartParams
        /// receives the result.
        /// </summary>
        void GoToNextStartLocation()
        {
            if (_IsPaused)
            {
                SetPausedState("Paused before downloading global parameters", TestState.DownloadingParams);
                return;
            }

            SetState(TestState.DownloadingParams);
            var prs = new List<string>(GlobalS.BrowseFileM.Parameters);
            foreach (AxisModel a in GlobalS.CheckedAxes)
            {
                prs.Add($"{a.Axis}{GlobalSetup.MotorOnParAssignment}=0");
                prs.AddRange(a.GetParams());    // i.e. "J2a1=0" and "J2out1=0" for J2 default
                prs.Add($"{a.Axis}RelTrgt=0");  // .. as to 1059 firmware
                prs.Add($"{a.Axis}{GlobalSetup.MotionModeParAssignment}=1"); // Set PTP for all, make sure command Gen is using ABS
            }
            // CurrentTest is set here and is used by every later step of this test and by stop
            // handling.
            CurrentTest = TestsS.GetTestAt(CurrentTestIdx);
            prs.AddRange(CurrentTest.GetGoToLocationParams());
            _GoToStartParams.Send(prs);
        }

        /// <summary>
        /// A send error ends the run through OnError. Otherwise it waits only on the location axes
        /// marked available, with the PTP timeout.
        /// </summary>
        void SentGoToStartParams(List<SyvaZoEventArgs> results, string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                OnError(error);
                return;
            }
            if (_IsPaused)
            {
                SetPausedState("Paused before PTP to Start Location", TestState.MovingToStartLocation);
                return;
            }

            SetState(TestState.MovingToStartLocation);
            var motors = CurrentTest.LocationAxes.Where(d => d.IsAvailable).Select(d => d.Axis).ToList();
            _Wait4Motion2End.Start(new MotionWaitParams(motors, GlobalS.PTPTimeoutMsec));
        }

        /// <summary>
        /// mes is null only when Resume calls this. A wait of 0 msec starts the test directly
        /// without the timer.
        /// </summary>
        void ArrivedAtTestLocation(MotionsEndedState mes)
        {
            if (mes != null)
            {
                string err = mes.GetStatus();
                if (!string.IsNullOrEmpty(err))
                {
                    OnError(err);
                    return;
                }
            }
            if (_IsPaused)
            {
                SetPausedState("Paused before starting Test", TestState.WaitingAfterMotion);
                return;
            }
            if (GlobalS.WaitAfterPTPMsec == 0)
                StartTest();
            else
            {
                SetState(TestState.WaitingAfterMotion);
                // Set on every arrival, so the timer always uses the current wait value.
                _WaitAfterPTPTimer.Interval = GlobalS.WaitAfterPTPMsec;
                _WaitAfterPTPTimer.Start();
            }
        }

        /// <summary>
        /// Runs on a timer thread, so StartTest and its state changes also run there.
        /// </summary>
        private void WaitAfterPTPTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _WaitAfterPTPTimer?.Stop();
            StartTest();
        }

        void StartTest()
        {
            if (_IsPaused)
            {
                SetPausedState("Paused before starting Test", TestState.RunningTest);
                return;
            }

            SetState(TestState.RunningTest);
            _RunTest.StartTest(CurrentTest);
        }

        /// <summary>
        /// The result is stored before the index moves on, while CurrentTest still points at the
        /// finished test. With 3 tests, the third result moves the index from 2 to 3, which equals
        /// the count, so the run ends after 300 ms.
        /// </summary>
        void TestEnded(TestResultBase result)
        {
            CurrentTest.Result = result;
            ++CurrentTestIdx;
            if (CurrentTestIdx == TestsS.NumOfTests)  // idx == - number of tests - number indexing starts from 1 rather than 0
                FinalizeRunWithDelay(300);
            else
                GoToNextStartLocation();
        }

        /// <summary>
        /// One-shot timer that is closed after it fires. An empty endReason marks a normal
        /// completion.
        /// </summary>
        void FinalizeRunWithDelay(int delayMs, string endReason = "")
        {
            var t = new Timer(delayMs) { AutoReset = false };
            t.Elapsed += (object s, ElapsedEventArgs e) => { t?.Stop(); t?.Close(); FinalizeRun(endReason); };
            t.Start();
        }

        void OnError(string err)
        {
            FinalizeRun($"Error: {err}");
        }

        /// <summary>
        /// The end reason is stored in a field because the restore path continues in a callback
        /// that does not carry it. Motors are turned off before the restore starts.
        /// </summary>
        void FinalizeRun(string endReason)
        {
            _EndReason = endReason;

            if (GlobalS.TurnMotorsOffAtEnd)
                SendMessageToAllTestedAxes($"{GlobalSetup.MotorOnParAssignment}=0");

            if (AutoParams)
            {
                SetState(TestState.RestoringParams);
                PBR.Restore(BackupParamsFile);
            }
            else
                ContinueFinalizeRun();
        }

        /// <summary>
        /// Goes to Ready first, before the dialogs, so the commands are available again.
        /// </summary>
        void ContinueFinalizeRun()
        {
            string endReason = _EndReason;

            SetState(TestState.Ready);
            bool restoreFailed = AutoParams && !string.IsNullOrEmpty(_RestoreState);
            if (restoreFailed)
                ModalDialogHandler.Instance.Force(GlobalSetup.ToolNameL, $"Failed Parameters restore: {_RestoreState}");

            // Handle results

            string res = null;
            try
            {
                // Post-processing returns a path that is passed to an external viewer when it is
                // not empty. If it fails, the error is shown and the report is still created.
                res = TestsS.TestDesc.PostProcess(this, ReportXLSX.GetReportFilePathNoExt(_StartTime, TestsS.TestDesc.ReportFolderName, MachineName, MachineSN));
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Force(GlobalSetup.ToolNameL, $"Failed {TestsS.TestDesc.TestName} results handling: {ex.Message}");
            }

            // Define end reason

            bool normalEnd = string.IsNullOrEmpty(endReason);
            // endReason is empty only when TestEnded finished every test. "NOT restored" appears
            // when AutoParams is off or the restore failed. For example, with 5 tests, 5 performed
            // and 4 passed, the overall result is fail because 4 differs from 5.
            if (normalEnd)
            {
                var ts = TestsS.Tests;
                TestBaseModel.GetNumPerformedPassed(ts, out int numPerformed, out int numPassed);
                endReason =
                    "Tests sequence completed successfully.\n" +
                    $"Parameters {((!AutoParams | restoreFailed) ? "NOT " : "")}restored." +
                    $"\n\nPerformed:\t {numPerformed} / {ts.Count} tests" +
                    $"\nPassed:\t\t {numPassed} / {ts.Count} tests" +
                    $"\nOverall tests result: {TestResultBase.PassFailStr(ts.Count == numPassed)}";
            }

            // Open files

            try
            {
                string p = $"{endReason}.\nOpen report?";
                string ok = "Open files";
                // Adds extra files to the prompt by test type. Types not listed get a single-file
                // wording.
                switch (TestsS.TestDesc.XmlTag)
                {
                    case "Ident":
                        p += GlobalS.GoldenUsed ? ", Reference (golden system) response chart and AFR file?" : " and AFR file?";
                        break;
                    case "Jitter":
                    case "ConstVelRipple":
                        p += "\n(AGF files saved at output directory)";
                        break;
                    default:
                        ok = "Open file";
                        break;
                }

                bool open = ModalDialogHandler.Instance.Show(GlobalSetup.ToolNameL, p, normalEnd ? EDialogTheme.Success : EDialogTheme.Warning, ok, "Continue");

                // Create report

                string reportFilePath = ReportXLSX.GetReportFilePathNoExt(_StartTime, TestsS.TestDesc.ReportFolderName, MachineName, MachineSN) + ".xlsx";
                // The report is written whatever the user answers; the answer only decides whether
                // files are opened.
                ReportXLSX.CreateReport(reportFilePath, this, normalEnd ? "Tests sequence completed successfully" : endReason);

                if (!open)
                    return;

                // Opens the report with the default program for its file type.
                Process.Start(new ProcessStartInfo(reportFilePath) { UseShellExecute = true });
                if (!string.IsNullOrEmpty(res))
                    Process.Start("PCSuiteViewer.exe", res);
                // The reference chart is shown on the UI thread.
                if (GlobalS.GoldenUsed)
                    Dispatcher.Invoke(() => { ModalChart.Show("TesterIdentGolden", "Reference response"); });
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(GlobalSetup.ToolNameL, $"Post handling error: {ex.Message}");
            }
        }

        #endregion

        #region Internal helpers

        /// <summary>
        /// Reaches every checked axis, not only the current test's axes. It is used both for
        /// motor-off at the end and for stop/abort during PTP motion.
        /// </summary>
        void SendMessageToAllTestedAxes(string message)
        {
            foreach (AxisModel a in GlobalS.CheckedAxes)
                _SendMotorsOff.SendMessage(a.Axis.ToString(), message);
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
