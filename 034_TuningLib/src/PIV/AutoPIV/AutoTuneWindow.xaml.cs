/*
 * Runs an automatic gain search for one axis against live hardware. A start validates the setup,
 * reads the motion state, saves the current controller values and moves to the start position. It
 * then runs a Nelder-Mead search from the initial gains, which ends the run if those gains already
 * meet the requirements. Otherwise a cost calculator scores a grid of candidates, and the best
 * candidates are each searched in turn on a background task. Each objective evaluation waits on
 * one shared ManualResetEvent, which the send, move-record-upload, fault-read and move-back
 * callbacks set after storing their result or error in shared fields. Every path ends by writing
 * back the saved values; the lowest-cost run is then judged, shown and can be downloaded, and
 * leaving the run view writes a report.
 */
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using Charter;
using Charter.DataRec;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Optimization;
using MotionLib;
using MotionLib.PTP;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TuningLib.Current;

namespace TuningLib.PIV.AutoPIV
{
    public partial class AutoTuneWindow : StyledWindow, IModalDlgOwnerWnd
    {
        public Thickness ModalDialogMargin => WindowPositionHelper.MarginScope(WindowState);

        public OptimizationParams OptParams { get; }
        public RequiredPerformances ReqPerf { get; }
        public ProcessParamsModel ProcParamsM { get; }
        public PlantParamsModel PlantParamsM { get; } = new PlantParamsModel();
        public StateModel StateM { get; } = new StateModel();

        public ICommand ReadFromControllerCommand { get; }
        public ICommand CloseWindowCommand { get; }
        public ICommand StartOptimizationCommand { get; }
        public ICommand CancelOptimizationCommand { get; }
        public ICommand HaltOptimizationCommand { get; }
        public ICommand SingleStepCommand { get; }
        public ICommand ApplyParamsCommand { get; }
        public ICommand CloseRunViewCommand { get; }

        /// <summary>
        /// Used as the title of every dialog and as the name given to the DataControlsSync.
        /// </summary>
        internal static string ToolNameL => "Time-domain Optimize PIV";
        
        /// <summary>
        /// Passed both when the setup view connects and when the motion view disconnects on close,
        /// so the two must name the same key.
        /// </summary>
        private const string MotionsKey = "PIV_Optimize";
        /// <summary>
        /// Each model is saved and loaded under this prefix plus its type name. S1 and S2 are
        /// passed to both Save and Load as separators, so those calls stay matched.
        /// </summary>
        private const string SettingsKey = "AutoPIV_";
        private const char S1 = ',';
        private const char S2 = ':';

        /// <summary>
        /// Reply order follows request order: GotPreliminaries reads MotionStat at index 0 and
        /// PeakCL at index 1.
        /// </summary>
        private readonly BulkSender _GetPreliminaries = new BulkSender(true);
        /// <summary>
        /// Used twice per run: Read stores the original values, which raises OnDoneRead, and Revert
        /// writes them back, which raises OnDoneWrite or OnError.
        /// </summary>
        private readonly RevertParams _RevertParams = new RevertParams(false);
        private readonly APISendWrapper _SetPIVNoiseDtct = new APISendWrapper(true);
        
        /// <summary>
        /// Uploads the motion view's commands and the actual values of the tuned parameters into
        /// the UI.
        /// </summary>
        private readonly DataControlsSync _DTS = new DataControlsSync(ToolNameL) { SetModifiedFG = false };
        private ParamsGrid _TuneGrid;
        private MoveToStartPosition _MoveToStart;
        private CostCalculator _CostCalc;
        
        /// <summary>
        /// These four helpers serve a single objective evaluation. Each of their callbacks sets
        /// _NM_MRE so the blocked search thread can go on.
        /// </summary>
        private readonly MoveOnly _MO = new MoveOnly();
        private readonly BulkSender _SendCtrlParams = new BulkSender(true);
        private readonly MoveRecAndUpload _MRU = new MoveRecAndUpload();
        private readonly APISendWrapper _GetConFlt = new APISendWrapper(false);

        /// <summary>
        /// Starts unsignaled. The search thread resets it before each request and waits on it.
        /// Every helper callback sets it, and so does SingleStep to release a paused evaluation.
        /// </summary>
        private readonly System.Threading.ManualResetEvent _NM_MRE = new System.Threading.ManualResetEvent(false);

        private readonly BulkSender _SendBest = new BulkSender(true);

        private readonly ReportWriter _ReportWriter = new ReportWriter();

        /// <summary>
        /// _RecParams names the recorded signals. _MoveRecParams holds the target, record gap,
        /// record length, trigger and record settings sent before each recorded move, and is built
        /// once per start in MovedToTuningStart.
        /// </summary>
        private List<string> _RecParams, _MoveRecParams;
        /// <summary>
        /// Candidates rejected before reaching the controller, because a gain was not positive or
        /// the plant margins failed; both lists are only passed to the report.
        /// </summary>
        private List<Vector<double>> _NegativeResults;
        private List<Vector<double>> _OutOfMarginResults;
        /// <summary>
        /// While this is set, CancelOrHalt leaves the revert to the search: a canceled evaluation
        /// throws, and the catch in PerformNelderMeadSearch calls the revert with the error text.
        /// </summary>
        private bool _In_NM_Search;
        /// <summary>
        /// Counts objective calls in the current search and is reset at the start of each search;
        /// RevertError treats zero as no evaluation having run.
        /// </summary>
        private int _NM_Cycle = 0;
        /// <summary>
        /// Error text from the last helper; empty means success, and WaitAndCheck throws any other
        /// value.
        /// </summary>
        private string _NM_CycleError;
        private RecUploadResult _NM_RecRes;
        private SyvaZoEventArgs _ConFltRes;
        /// <summary>
        /// The point being searched. During the first search it is _TuneGrid.InitialParams, which
        /// InitialParametersRun detects with ==.
        /// </summary>
        private ParamsGridPoint _CurrentGridPoint;
        /// <summary>
        /// Stays null until grid costing picks the best points; _PointToRunIdx selects the point
        /// whose search is running.
        /// </summary>
        private List<ParamsGridPoint> _PointsToRun;
        private int _PointToRunIdx;
        /// <summary>
        /// A non-empty value makes DoneRevert end the run as an error instead of judging the
        /// results.
        /// </summary>
        private string _RevertReason;
        private bool InitialParametersRun => _CurrentGridPoint == _TuneGrid.InitialParams;
        private MotionView CTRL_Motion => CTRL_Setup.CTRL_Motion;

        private readonly string _Axis;

        public AutoTuneWindow(string axis)
        {
            _Axis = axis;

            InitializeComponent();
            DataContext = this;

            Closing += OnClosing;

            // ReqPerf and ProcParamsM both receive OptParams, so it must be built first.
            OptParams = new OptimizationParams();
            ReqPerf = new RequiredPerformances(OptParams);
            ProcParamsM = new ProcessParamsModel(OptParams);

            ReadFromControllerCommand = new CommandReadFromController(this);
            StartOptimizationCommand = new CommandStartOptimization(this);
            CancelOptimizationCommand = new CommandCancelOptimization(this);
            HaltOptimizationCommand = new CommandHaltOptimization(this);
            SingleStepCommand = new CommandSingleStep(this);
            ApplyParamsCommand = new CommandApplyParams(this);
            CloseRunViewCommand = new CommandCloseRunView(this);
            CloseWindowCommand = new CommandCloseWindow(this);

            // The preliminary read leads to GotPreliminaries, the saved-values read to
            // ContinueStartTune, and the write-back to DoneRevert(true).
            _GetPreliminaries.OnDone += GotPreliminaries;
            _RevertParams.OnDoneRead += ContinueStartTune;
            _RevertParams.OnError += RevertError;
            _RevertParams.OnDoneWrite += () => DoneRevert(true);

            CTRL_Setup.Connect(_Axis, MotionsKey);
            StateM.OnSingleStep += SingleStep;

            // The upload list is the motion commands plus one actual-value binding per
            // optimization parameter.
            var cmds = CTRL_Motion.GetCommands();
            OptParams.Parameters.ForEach(p => cmds.Add(new MsgToControlArgs(p.Param, p.SITB_Actual)));
            _DTS.InitCommands(cmds);
            _DTS.UploadEndedEvent += DoneParamsUpload;

            // Each callback stores its result or error before calling Set, so the waiting thread
            // sees the value once WaitOne returns. For _SendCtrlParams the state string serves as
            // the error, and an empty state means success.
            _MO.OnDone += () => _NM_MRE.Set();
            _MO.OnError += err => { _NM_CycleError = err; _NM_MRE.Set(); };
            _SendCtrlParams.OnDone += (_, state) => { _NM_CycleError = state; _NM_MRE.Set(); };
            _MRU.OnDone += result => { _NM_RecRes = result; _NM_MRE.Set(); };
            _MRU.OnError += err => { _NM_CycleError = err; _NM_MRE.Set(); };
            _GetConFlt.ServiceEndedEvent += (s, e) =>
            {
                if (e.IsError) _NM_CycleError = _NM_CycleError = ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e);
                _ConFltRes = e;
                _NM_MRE.Set();
            };

            _SendBest.OnDone += SentBestParams;

            // Saved settings are loaded before RefreshAll so the first upload runs on restored
            // models.
            Load();

            RefreshAll();
        }

        internal void RefreshAll()
        {
            // The UI stays disabled until DoneParamsUpload enables it again.
            StateM.UiEnabled = false;
            _DTS.StartUploading(_Axis);
        }

        internal void StartOptimization()
        {
            // Motion starts only after the user confirms. Any TryValidate that throws stops the
            // start and shows its message.
            if (!ModalDialogHandler.Instance.Show(ToolNameL, "This operation will start multiple motor motions according to defined motion parameters.\nContinue?", default(EDialogTheme), Local.Yes, Local.Cancel)) return;

            try
            {
                OptParams.TryValidate();
                CTRL_Motion.TryValidate(ReqPerf.MinJitterTuning);
                ReqPerf.TryValidate();
                ProcParamsM.TryValidate(ReqPerf.MinJitterTuning);
                PlantParamsM.TryValidate();

                // MotionStat is requested first and PeakCL second, because GotPreliminaries reads
                // them by index. The MotorOn=0 write is added last, so the PeakCL index does not
                // shift.
                var toRead = new List<string> { _Axis + "MotionStat" };
                if (ReqPerf.MinJitterTuning) toRead.Add(_Axis + "PeakCL");
                if (ProcParamsM.AutoMotorOff) toRead.Add(_Axis + "MotorOn=0");
                _GetPreliminaries.Send(toRead);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Force(ToolNameL, Local.Format(Local.Error_InvalidSetup, ex.Message));
            }
        }

        internal void CancelOrHalt(string state)
        {
            // Without a connection nothing can be sent, so the run ends in error with no revert.
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                DoneWithError(Local.AutoTuneWindow_CommunicationsDisconnected);
                return;
            }

            // Stops whichever stage is active. Releasing a paused single step lets a blocked
            // search thread reach its cancel check.
            if (_MoveToStart?.IsRunning ?? false) _MoveToStart.Stop();
            if (_CostCalc?.IsRunning ?? false) _CostCalc.Stop();
            if (!_In_NM_Search) RevertControlParams(state);
            if (StateM.InSingleStep) SingleStep();
        }

        internal void SingleStep()
        {
            // Clears the paused flag and sets the event that the single-step pause in the
            // objective is waiting on.
            StateM.SetInSingleStep(false);
            _NM_MRE.Set();
        }

        /// <summary>
        /// Runs on the UI thread through the Dispatcher, then copies the uploaded actual values
        /// into each parameter.
        /// </summary>
        private void DoneParamsUpload(object sender, SimpleEvent_EventArgs e) => Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
        {
            StateM.UiEnabled = true;
            OptParams.Parameters.ForEach(p => p.UpdateFromActual());
        }));

        private void GotPreliminaries(List<SyvaZoEventArgs> results, string state)
        {
            // A non-empty state means the read failed. A MotionStat reply other than "0" means the
            // axis is moving, and the start is refused.
            if (!string.IsNullOrEmpty(state))
            {
                ModalDialogHandler.Instance.Force(ToolNameL, "Error reading MotionStat state: " + state);
                return;
            }

            if (results[0].MsgReceived != "0")
            {
                ModalDialogHandler.Instance.Force(ToolNameL, "PIV optimization isn't allowed while motor is in motion");
                return;
            }

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CTRL_Run.ClearCharts(ReqPerf.NumOfCharts);
                StateM.InOptimization = true;
                SetPerformanceValues(null, true);
            }));

            // PIVNoiseDtct is saved with the tuned parameters when the controller knows it, so the
            // revert restores the value that ContinueStartTune sets to 1.
            var names = OptParams.UsedParameters.Select(d => d.Param).ToList();
            if (CommAPIWrapper.MessagesContainer.Contains("PIVNoiseDtct")) names.Add("PIVNoiseDtct");

            // The Count check keeps the PeakCL parse off a reply that was never requested.
            if (ReqPerf.MinJitterTuning && results.Count > 1)
            {
                ReqPerf.PeakCL = double.Parse(results[1].MsgReceived);
            }

            // All search state from any earlier run is reset here, before the original values are
            // read.
            _TuneGrid = new ParamsGrid(OptParams);
            _NegativeResults = new List<Vector<double>>();
            _OutOfMarginResults = new List<Vector<double>>();
            _PointsToRun = null;
            _PointToRunIdx = 0;
            _RevertReason = null;
            _RevertParams.Read(_Axis, names);
        }

        private void ContinueStartTune()
        {
            if (CommAPIWrapper.MessagesContainer.Contains("PIVNoiseDtct")) _SetPIVNoiseDtct.SendMessage(_Axis, "PIVNoiseDtct=1");

            _MoveToStart = new MoveToStartPosition(_Axis, CTRL_Motion, ProcParamsM.DwellAtFromMs);
            _MoveToStart.OnError += RevertControlParams;
            _MoveToStart.OnDone += MovedToTuningStart;
            _MoveToStart.Start();
            // One progress step covers the move to the start position, plus one per evaluation of
            // the initial search.
            StateM.SetPBarMax(1 + ProcParamsM.NumberOfCycles);
            StateM.SetState(Local.AutoTuneWindow_StartingOptimization, Local.AutoTuneWindow_MovingToInitialPosition, StateColors.Process);
        }

        private void MovedToTuningStart()
        {
            StateM.PBarValue++;

            _RecParams = ReqPerf.GetRecParams(_Axis);
            // Jitter tuning records for the fixed TimeToRecJitterMs; otherwise the record time
            // comes from the motion and the settling time. Milliseconds are turned into seconds,
            // and the gap and length are computed for the number of recorded signals.
            Charter.ChartData.CalcGapAndRecLen((ReqPerf.MinJitterTuning ? ReqPerf.TimeToRecJitterMs : MotionHelper.GetRecTimeMs(CTRL_Motion, ReqPerf.UserSettlingTimeMs)) / 1000d, _RecParams.Count, out int recGap, out int recLength);
            var recTypeParams = new RecParamsResolver(1);
            _MoveRecParams = new List<string>
            {
                $"{_Axis}{"AbsTrgt"}={CTRL_Motion.PosTo}",
                $"{_Axis}{recTypeParams.RecGap}={recGap}",
                $"{_Axis}{recTypeParams.RecLength}={recLength}",
            };
            var toAdd = ReqPerf.MinJitterTuning ? CTRL_Setup.GetTriggerParamsForMinJitter(_Axis) : CTRL_Setup.GetTriggerParams(_Axis);
            _MoveRecParams.AddRange(toAdd);
            _MoveRecParams.AddRange(_RecParams.ParamsToRecParamArray(CommAPIWrapper.Instance));

            // The first search always starts from the gains read from the controller.
            RunNM_OnGridPoint(_TuneGrid.InitialParams);
            StateM.SetState(Local.AutoTuneWindow_Prerequisites, Local.AutoTuneWindow_AnalyzingInitialControlParameters, StateColors.Process);
        }

        private void DoneInitialPointCheck()
        {
            // Called on the search thread once the initial search ends. If its best run already
            // meets the requirements, the values are reverted with no reason, so DoneRevert judges
            // only the initial point.
            StateM.PBarValue = 0;
            var run = _CurrentGridPoint.GetMinCostRun();
            if (run.Costs.PerformanceMet)
            {
                RevertControlParams();
                SetPerformanceValues(run.Costs, false);
                OptParams.SetParams(run);
                return;
            }

            // The grid is generated around the best initial run. Each point is then measured by
            // the cost calculator, whose errors revert with the error text.
            _TuneGrid.GenerateGridByBestInitialRun();
            _CostCalc = new CostCalculator(_TuneGrid, ReqPerf, PlantParamsM, _Axis, CTRL_Motion, ProcParamsM.DwellAtFromMs);
            _CostCalc.OnError += RevertControlParams;
            _CostCalc.OnDone += DoneCalculatingCosts;
            _CostCalc.OnPre += (gridPoint, idx) =>
            {
                StateM.PBarValue++;
                StateM.SetState(Local.AutoTuneWindow_Optimization, Local.Format(Local.AutoTuneWindow_MeasuringPerformanceAtGridPoint, idx + 1, _TuneGrid.Count), StateColors.Process);
                OptParams.SetParams(gridPoint.Seed);
            };
            _CostCalc.OnPost += (gridPoint, recRes) =>
            {
                SetPerformanceValues(gridPoint.Seed.Costs, false);
                CTRL_Run.LoadTuneResultsChart(_Axis, ReqPerf.MinJitterTuning, recRes);
            };
            // A repeated move adds one to both the maximum and the value, so the bar stays
            // proportional.
            _CostCalc.OnRepeat += (time) =>
            {
                StateM.PBarMax++;
                StateM.PBarValue++;
                StateM.SetState(Local.AutoTuneWindow_Optimization, Local.Format(Local.AutoTuneWindow_RepeatingMotionWithIncreasedRecTime, time), StateColors.Warning);
            };
            StateM.SetPBarMax(_TuneGrid.Count);
            _CostCalc.Start(_MoveRecParams, _RecParams.Count);
        }

        private void DoneCalculatingCosts()
        {
            // _PointToRunIdx is still 0 from GotPreliminaries, so the first chosen point is
            // searched first.
            _PointsToRun = _TuneGrid.GetBestPointsByCost(ProcParamsM.SelectedQuality);

            StateM.SetPBarMax(ProcParamsM.NumberOfCycles);
            RunNM_OnGridPoint(_PointsToRun[_PointToRunIdx]);
        }

        private void RunNM_OnGridPoint(ParamsGridPoint gridPoint)
        {
            // _CurrentGridPoint is set before the task starts, so InitialParametersRun describes
            // the new search. The search runs on the thread pool because every evaluation blocks
            // on _NM_MRE.
            if (StateM.Canceled) return;
            _CurrentGridPoint = gridPoint;
            _In_NM_Search = true;
            Task.Run(() =>
            {
                PerformNelderMeadSearch(gridPoint);
                if (_CurrentGridPoint == gridPoint) _In_NM_Search = false;
            });
        }

        private void PerformNelderMeadSearch(ParamsGridPoint gridPoint)
        {
            // Each gain's first simplex step is NM_Perturb percent of its starting value. For
            // example, a gain of 200 with NM_Perturb 10 gets a step of 20.
            var initialGuess = gridPoint.Seed.ToDenseVector();
            var initialPerturb = new double[initialGuess.Count];
            for (int i = 0; i < initialGuess.Count; i++) initialPerturb[i] = initialGuess[i] * (ProcParamsM.NM_Perturb / 100d);

            StateM.PBarValue = 0;
            _NM_Cycle = 0;
            _NM_CycleError = "";

            try
            {
                // Tolerance is 1e-6 and the iteration limit is NumberOfCycles. The objective also
                // throws both caught exception types to stop early, so these count as a normal
                // end; any other exception reverts with the error text.
                var objective = ObjectiveFunction.Value(BlockingRecUploadAndCalcCost);
                var solver = new NelderMeadSimplex(1e-6, ProcParamsM.NumberOfCycles);
                solver.FindMinimum(objective, initialGuess, new MathNet.Numerics.LinearAlgebra.Double.DenseVector(initialPerturb));
            }
            catch (NelderMeadConvergeReachedException) { }
            catch (MaximumIterationsException) { }
            catch (Exception ex)
            {
                RevertControlParams(Local.Format(Local.Error_FailedOptimizationIteration, ex.Message));
                return;
            }

            // After a normal end, the initial search moves on to grid costing, each later search
            // chains to the next chosen point, and after the last point a revert with no reason
            // leads to judging the results.
            if (InitialParametersRun)
            {
                DoneInitialPointCheck();
                return;
            }

            _PointToRunIdx++;
            if (_PointToRunIdx < _PointsToRun.Count)
            {
                RunNM_OnGridPoint(_PointsToRun[_PointToRunIdx]);
                return;
            }

            RevertControlParams();
        }

        private double BlockingRecUploadAndCalcCost(Vector<double> optRes)
        {
            // Called by the solver on the search thread. One call writes the candidate gains, runs
            // a recorded move, reads ConFlt, computes the cost and moves back.
            if (StateM.Canceled) throw new Exception(Local.Error_OperationCanceled);

            StateM.PBarValue++;
            _NM_Cycle++;
            // With NumberOfCycles 30, the 31st call throws and ends the search. Rejected
            // candidates below also count as cycles, because the counter goes up first.
            if (_NM_Cycle > ProcParamsM.NumberOfCycles) throw new MaximumIterationsException(Local.Error_MaximalIterationsReached);

            // Non-positive gains are never sent. Infinity makes the solver move away from them.
            if (optRes.Any(d => d <= 0))
            {
                _NegativeResults.Add(optRes);
                return double.PositiveInfinity;
            }

            if (StateM.SingleStepChecked)
            {
                StateM.SetInSingleStep(true);
                // Reset before the wait, so only a later SingleStep releases it.
                _NM_MRE.Reset();
                _NM_MRE.WaitOne();
            }

            var currRun = new ParamsRun(optRes.ToList());
            OptParams.SetParams(currRun);
            // Margins are computed from OptParams, so the candidate must be set into it first.
            if (!PlantParamsM.CalcMargins(OptParams))
            {
                _OutOfMarginResults.Add(optRes);
                return double.PositiveInfinity;
            }

            // Each stage resets the event before its request, so a Set from an earlier callback
            // cannot pass for this stage's completion.
            _NM_MRE.Reset();
            var toSend = OptParams.ToDownloadParams(_Axis, currRun);
            _SendCtrlParams.Send(toSend);
            WaitAndCheck();

            _NM_MRE.Reset();
            // The record-time factor comes from the cost calculator and is 1 while no calculator
            // exists yet.
            MotionHelper.MoveRecUpload(ReqPerf, CTRL_Motion, _MoveRecParams, _CostCalc?.RecTimeFactor ?? 1, _Axis, _MRU);
            WaitAndCheck();

            _NM_MRE.Reset();
            _GetConFlt.SendMessage(_Axis, "ConFlt");
            WaitAndCheck();

            var cost = ReqPerf.CalculateCost(_NM_RecRes, CTRL_Motion, PlantParamsM, int.Parse(_ConFltRes.MsgReceived));
            currRun.SetCost(cost);
            _CurrentGridPoint.Add_NM_Run(currRun);
            // The first cost of the initial point becomes its seed's cost. That is the baseline
            // for the 0.8 test in DoneRevert and for the comparison chart.
            if (InitialParametersRun && _NM_Cycle == 1) _CurrentGridPoint.Seed.SetCost(cost);

            var label = InitialParametersRun ? Local.AutoTuneWindow_InitialParametersRun : Local.Format(Local.AutoTuneWindow_AnalyzingCandidateControlParameters, _PointToRunIdx + 1, _PointsToRun.Count);
            StateM.SetState(label, Local.Format(Local.AutoTuneWindow_Iteration, _NM_Cycle, ProcParamsM.NumberOfCycles, NumbersHelper.ToHumanDisplay(cost.TotalCost)), StateColors.Process);

            // Only the very first evaluation of a start fills in the initial performance values.
            var setInitial = InitialParametersRun && _PointToRunIdx == 0 && _NM_Cycle == 1;
            SetPerformanceValues(cost, setInitial);
            CTRL_Run.LoadTuneResultsChart(_Axis, ReqPerf.MinJitterTuning, _NM_RecRes);

            _NM_MRE.Reset();
            // Moves back to PosFrom, passing 1.5 times the motion time and the dwell, so every
            // evaluation starts from the same position.
            var moveBackPositionParams = new List<string>() { $"{_Axis}{"AbsTrgt"}={CTRL_Motion.PosFrom}" };
            _MO.PerformMoveOnly(_Axis, moveBackPositionParams, CTRL_Motion.MotionTimeMs() * 1.5, ProcParamsM.DwellAtFromMs);
            WaitAndCheck();

            // Stop conditions are thrown as solver-ending exceptions so the search treats them as
            // a normal end. They cover a ConFlt error, convergence within ConsecIterDelta over
            // NConsecIter iterations, a halt, or a met requirement when StopAtOrBelow is set.
            if (cost.ConFltErr) throw new MaximumIterationsException(Local.Format(Local.Error_ConFlt, cost.ConFlt));
            if (_CurrentGridPoint.CheckAndSetConvergence(ProcParamsM.NConsecIter, ProcParamsM.ConsecIterDelta))
                throw new MaximumIterationsException(Local.Format(Local.AutoTuneWindow_ThresholdMet, ProcParamsM.NConsecIter, ProcParamsM.ConsecIterDelta));

            if (StateM.Halted || ProcParamsM.StopAtOrBelow && cost.PerformanceMet) throw new NelderMeadConvergeReachedException();

            // Halt becomes possible after the first complete evaluation. Requery runs on the UI
            // thread so the command states refresh.
            if (_PointToRunIdx == 0 && _NM_Cycle == 1)
            {
                StateM.CanHalt = true;
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => CommandManager.InvalidateRequerySuggested()));
            }

            return cost.TotalCost;
        }

        private void WaitAndCheck()
        {
            // Cancel is checked before the stored error, so a canceled run reports the cancel
            // message.
            _NM_MRE.WaitOne();
            if (StateM.Canceled) throw new Exception(Local.Error_OperationCanceled);
            if (!string.IsNullOrEmpty(_NM_CycleError)) throw new Exception(_NM_CycleError);
        }

        private void RevertControlParams(string revertReason = null)
        {
            // The reason is stored before the write starts, because DoneRevert or RevertError
            // reads it when the write completes.
            _RevertReason = revertReason;
            _RevertParams.Revert();
        }

        private void RevertError(string state)
        {
            // If no evaluation has been counted, the run ends as aborted. Otherwise the user is
            // warned and the results are still judged, without reloading the initial values into
            // the view.
            if (_NM_Cycle == 0)
            {
                DoneWithError(Local.Format(Local.Error_AutoTuneAborted, state));
                return;
            }

            ModalDialogHandler.Instance.Force(ToolNameL, Local.Format(Local.Error_AutoTuneCompleteFailedRevert, state));
            DoneRevert(false);
        }

        private void DoneRevert(bool success)
        {
            // After a successful write, the view shows the initial values again.
            if (success) OptParams.SetParams(_TuneGrid.InitialParams.Seed);

            if (!string.IsNullOrEmpty(_RevertReason))
            {
                DoneWithError(_RevertReason);
                return;
            }

            // Candidates are the initial point alone, or the initial point placed ahead of the
            // searched points. Sorting by each point's lowest-cost run with ParamsRun.CompareTo
            // leaves the chosen run first, which ApplyParams relies on.
            if (InitialParametersRun) _PointsToRun = new List<ParamsGridPoint>() { _CurrentGridPoint };
            else _PointsToRun.Insert(0, _TuneGrid.InitialParams);
            _PointsToRun.Sort((a, b) => a.GetMinCostRun().CompareTo(b.GetMinCostRun()));
            var minCostRun = _PointsToRun.First().GetMinCostRun();

            if (minCostRun.Costs.PerformanceMet)
            {
                // The "no optimization required" text is shown only when the initial search alone
                // ran and it had a single evaluation.
                var state = InitialParametersRun && _TuneGrid.InitialParams.NM_Runs.Count == 1 ? Local.AutoTuneWindow_NoOptimizationRequired : Local.AutoTuneWindow_RequiredPerformanceMet;
                DoneSuccess(minCostRun, state, StateColors.Success);
                return;
            }

            // Without meeting the requirements, a result is still offered if it cuts the cost by
            // more than 20%. For example, an initial cost of 10 needs a best cost below 8.
            if (minCostRun.Costs.TotalCost < 0.8 * _TuneGrid.InitialParams.Seed.Costs.TotalCost)
            {
                var state = Local.Format(Local.AutoTuneWindow_PerformanceRequirementsNotMet, minCostRun.Costs.TotalCost.ToHumanDisplay_5(), _TuneGrid.InitialParams.Seed.Costs.TotalCost.ToHumanDisplay_5());
                DoneSuccess(minCostRun, state, StateColors.Warning);
                return;
            }
            DoneWithError(Local.AutoTuneWindow_ParametersOptimizationCompleteNotMet);
        }

        private void DoneWithError(string state)
        {
            StateM.SetState(Local.AutoTuneWindow_Error, state, StateColors.Error);
            StateM.InOptimization = false;
            StateM.CanApply = false;
            // Only a canceled run leaves the run view and writes the report here; otherwise the
            // error stays shown.
            if (StateM.Canceled) GoToSetupView(true, state);
        }

        private void DoneSuccess(ParamsRun minCostRun, string state, StateColors clr)
        {
            var label = StateM.Halted ? "Halted" : "Complete";
            StateM.SetState(label, state, clr);
            // The chart compares the initial recording with the recording of the best run.
            CTRL_Run.LoadTuneResultsCompareChart(_Axis, ReqPerf.MinJitterTuning, _TuneGrid.InitialParams.Seed.Costs.RecRes, minCostRun.Costs.RecRes);
            OptParams.SetCalculated(minCostRun);
            SetPerformanceValues(minCostRun.Costs, false);
            StateM.InOptimization = false;
            StateM.CanApply = true;
        }

        internal void ApplyParams()
        {
            // Uses the order left by DoneRevert; the first point holds the best run.
            var minCostRun = _PointsToRun.First().GetMinCostRun();
            OptParams.SetParams(minCostRun);
            var toSend = OptParams.ToDownloadParams(_Axis, minCostRun);
            _SendBest.Send(toSend);
        }

        private void SentBestParams(List<SyvaZoEventArgs> results, string state)
        {
            // A non-empty state means the download failed. Both outcomes return to setup and write
            // the report.
            if (!string.IsNullOrEmpty(state))
            {
                GoToSetupView(true, Local.Format(Local.Error_FailedApplyingParams, state));
                return;
            }

            GoToSetupView(false, Local.AutoTuneWindow_OptimizationCompleteParametersApplied);
        }

        private void SetPerformanceValues(Cost cost, bool setInitial)
        {
            // A null cost is allowed only with setInitial true, because the cost is read only in
            // the other branch.
            bool alertGood = false;
            if (!setInitial)
            {
                // During grid costing _CurrentGridPoint is still the initial point, so the first
                // branch runs while _PointsToRun is still null. The alert is good when the cost is
                // at or below the best so far.
                var run = (InitialParametersRun ? _CurrentGridPoint : _PointsToRun.First()).GetMinCostRun();
                if (cost.TotalCost <= run.Costs.TotalCost) alertGood = true;
            }

            ReqPerf.SetValues(cost, setInitial, alertGood);
            PlantParamsM.SetValues(cost, setInitial);
        }

        internal void GoToSetupView(bool isError, string state)
        {
            // A failed report only shows a message; the view still resets below.
            try
            {
                var report = new ReportData()
                {
                    EndError = isError,
                    EndReason = state,
                    StateM = StateM,
                    OptParams = OptParams,
                    ReqPerf = ReqPerf,
                    RecParams = _RecParams,
                    PointsToRun = _PointsToRun,
                    CurrentGridPoint = _CurrentGridPoint,
                    NegativeResults = _NegativeResults,
                    OutOfMarginResults = _OutOfMarginResults,
                };
                _ReportWriter.Write(report);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Force(ToolNameL, Local.Format(Local.Error_FailedWritingReport, ex.Message));
            }

            StateM.RunView = false;
            StateM.InOptimization = false;
            SetPerformanceValues(null, true);
            OptParams.ClearCalculated();
        }

        private void Save()
        {
            OptParams.Save(SettingsKey + nameof(OptimizationParams), S1, S2);
            ReqPerf.Save(SettingsKey + nameof(RequiredPerformances), S1, S2);
            ProcParamsM.Save(SettingsKey + nameof(ProcessParamsModel), S1, S2);
            PlantParamsM.Save(SettingsKey + nameof(PlantParamsModel), S1, S2);
        }

        private void Load()
        {
            OptParams.Load(SettingsKey + nameof(OptimizationParams), S1, S2);
            ReqPerf.Load(SettingsKey + nameof(RequiredPerformances), S1, S2);
            ProcParamsM.Load(SettingsKey + nameof(ProcessParamsModel), S1, S2);
            PlantParamsM.Load(SettingsKey + nameof(PlantParamsModel), S1, S2);
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // During an optimization the close is always canceled. Confirming cancels the run, so
            // a second close is needed. Otherwise settings are saved and the motion view
            // is disconnected.
            if (StateM.InOptimization)
            {
                if (ModalDialogHandler.Instance.Show(ToolNameL, Local.AutoTuneWindow_OptimizationInProgressCancel) && CancelOptimizationCommand.CanExecute(null))
                {
                    CancelOptimizationCommand.Execute(null);
                }
                e.Cancel = true;
                return;
            }

            Save();
            CTRL_Motion.Disconnect(MotionsKey);
        }
    }
}
