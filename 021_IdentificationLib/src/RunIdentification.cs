/*
 * Runs a full identification on one axis. Start stores the setup and sends the preparation
 * messages, and the reply to the DC bias message starts the first cycle through a
 * RunIdentification_Cycle. Each finished cycle is merged into the accumulated table and outputs;
 * with the automatic frequency grid on, it may lead to further cycles over newly calculated
 * frequencies. End then recalculates the phases, optionally smooths them, and raises
 * OnIdentificationEnded with the results, while every error path raises it with null. The Action
 * properties report progress to the caller, and Stop and PauseContinue are passed on to the
 * current cycle runner.
 */
using System;
using System.Collections.Generic;
using SyvaZo.Services;
using GeneralServices;
using CharterLib;
using PCSuiteControls;
using AlgorithmsWrapper;
using GeneralComms;
using SyvaZo;
using Charter;
using StatusesLib;

namespace IdentificationLib
{
    public class RunIdentification
    {
        public Action<int> OnStartNewCycle { get; set; }
        public Action<double, int> OnStartOneFrequencyHandling { get; set; }
        public Action OnOneFrequencyHandled { get; set; }
        public Action OnReadyForNextFreq { get; set; }
        public Action OnCycleHandled { get; set; }
        public Action OnIdentificationStopped { get; set; }
        public Action<IdentResults> OnIdentificationEnded { get; set; }
        /// <summary>
        /// Set by EndOnError; End skips smoothing when it is true.
        /// </summary>
        public bool IsEndedWithError { get; private set; }
        public bool IsLooseChangesOnConFltError { get; private set; }
        /// <summary>
        /// Sum of the cycle runner's discarded-frequency counts, added whenever a cycle ends or
        /// reports an error; reset by Start.
        /// </summary>
        public int NumOfDiscardedFreqs { get; private set; }

        private GeneralSetupData _GeneralSetup;
        private ProtectionsData _Protections;
        private AutomationData _Automations;
        private List<ExcitationTableData> _ExcitationTable;
        private List<IdentOutputData> _IdentOutput;
        private string _Axis;
        private string _MsgWithAxis;

        /// <summary>
        /// Frequencies and outputs of the cycle in progress, aligned by index. The first cycle runs
        /// over the setup table itself, and later ones over frequencies from
        /// CalculateAdditionalFrequencies.
        /// </summary>
        private List<ExcitationTableData> _CycleExcitationTable;
        private List<IdentOutputData> _CycleIdentOutput;
        private int _CycleCounter;
        /// <summary>
        /// Both its completion and its error start a cycle, so Start sends the bias message last,
        /// after all fields and the cycle runner are in place.
        /// </summary>
        private readonly APISendWrapper _SetInjectCurrDC = new APISendWrapper(async: true);
        private readonly APISendWrapper _Sender = new APISendWrapper(async: true);

        private RunIdentification_Cycle _RunIdentCycle;
        /// <summary>
        /// Set by Stop and cleared by Start; a cycle that ends while it is set leads to
        /// OnIdentificationStopped instead of results.
        /// </summary>
        private bool _Stopped;
        private int _PostProcessAmount;
        private int _InjectType;
        private LogIdentificationForDebug _LogIdentForDebug;


        public RunIdentification()
        {
            _SetInjectCurrDC.ServiceEndedEvent += (sender, args) => { StartCycle(); };
            _SetInjectCurrDC.ErrorEvent += (sender, args) => { StartCycle(); };
        }

        public void Start(string axis, IdentSetup setup, bool isRecordLog, int postProcessAmount)
        {
            setup.TFuncModel.GetAxisAndMessage(axis, out string axisPart, out string msgPart);
            _Axis = axis;
            _MsgWithAxis = axisPart + msgPart;
            _GeneralSetup = setup.General;
            _Protections = setup.Protections;
            _ExcitationTable = setup.Table;
            _Automations = setup.Automations;
            _InjectType = setup.SinusInjectType;
            _PostProcessAmount = postProcessAmount;
            IsEndedWithError = false;
            IsLooseChangesOnConFltError = false;
            _CycleExcitationTable = _ExcitationTable;
            NumOfDiscardedFreqs = 0;
            _CycleCounter = 0;
            _Stopped = false;
            // Cleared so that End can tell when no cycle delivered any data.
            _IdentOutput = null;
            // A new cycle runner is created for every run, so handlers attached in an earlier run
            // stay on the old instance.
            _RunIdentCycle = new RunIdentification_Cycle();
            _RunIdentCycle.ErrorEvent += ErrorEventHandler;
            _RunIdentCycle.OneFrequencyHandledEvent += OneFrequencyHandledEventHandler;
            _RunIdentCycle.StartOneFrequencyHandlingEvent += (f, a) => { OnStartOneFrequencyHandling?.Invoke(f, a); };
            _RunIdentCycle.StopUponConFltEvent += StopUponConFltEventHandler;
            _RunIdentCycle.CycleEndedEvent += CycleEndedEventHandler;
            _RunIdentCycle.ReadyForNextFreq += OnReadyForNextFreq;
            _LogIdentForDebug = null;
            // A failure while creating the debug log only disables logging; the run continues.
            if (isRecordLog)
            {
                try
                {
                    _LogIdentForDebug = new LogIdentificationForDebug(CommAPIWrapper.IdentityContainer.FirmwareVersionStr, CommAPIWrapper.IdentityContainer.HardwareVersion.ToString(),
                                                                          _Axis, DateTime.Now, 
                                                                           _GeneralSetup, _Protections, _Automations);
                }
                catch { _LogIdentForDebug = null; }
            }
            // All three messages are sent asynchronously, and only the bias message has handlers
            // that react to its reply.
            if (setup.NeedMotorOff) { _Sender.SendMessage(_Axis, "MotorOn=0"); }
            if (setup.NeedOpenLoopOff) { _Sender.SendMessage(_Axis, "OpenLoopOn=0"); }
            _SetInjectCurrDC.SendMessage(_Axis, $"InjectCurrDC={_GeneralSetup.BiasToAddToExcitation}");
        }

        public void Stop()
        {
            _Stopped = true;
            _RunIdentCycle?.Stop();
        }
        public void PauseContinue()
        {
            _RunIdentCycle?.PauseContinue();
        }

        /// <summary>
        /// Three outcomes: a stopped run reports OnIdentificationStopped with no results, and
        /// missing or empty data ends on error. Otherwise the phases are recalculated by
        /// BuildPhaseVector, written back into the outputs by index, and optionally smoothed before
        /// OnIdentificationEnded is raised.
        /// </summary>
        private void End()
        {
            if (_Stopped)
            {
                _LogIdentForDebug?.Close("No Error");
                OnIdentificationStopped?.Invoke();
                return;
            }

            if (_IdentOutput == null || _IdentOutput.Count == 0)
                { EndOnError("No data received"); return; }
            // Null entries are skipped when building the phase list, and the recalculated values
            // are written back by position.
            List<double> phasesVec = GetPhasesVector();
            if (phasesVec == null) { EndOnError("Bad phase data received"); return; }

            BuildPhaseVector bpv = new BuildPhaseVector();
            phasesVec = bpv.RecalculatePhase(phasesVec);
            for (int i = 0; i < phasesVec.Count; i++) 
                { _IdentOutput[i].Phase = phasesVec[i]; }
            IdentResults res = new IdentResults(_ExcitationTable, _IdentOutput); 
            if (_PostProcessAmount > 0 && !this.IsEndedWithError) { ApplySmooth(res); }
            _LogIdentForDebug?.Close("No Error");
            OnIdentificationEnded?.Invoke(res);
        }

        /// <summary>
        /// SmoothSineSwept receives the result's own frequency, gain and phase lists, so smoothing
        /// edits the results in place. The cutoff falls linearly with the post-processing amount: 0
        /// gives about 50.45, 10 gives about 45.91 and 100 gives 5.
        /// </summary>
        private void ApplySmooth(IdentResults ir)
        {
            _LogIdentForDebug?.LogResults($"Applying Smooth. Original data:", ir);
            // Changes made to the data are reflected in the identification results!!!
            SmoothSineSweptInOutParams input = new SmoothSineSweptInOutParams
            {
                FreqList = ir.Frequency,
                GainList = ir.Gain,
                PhaseList = ir.Phase,
                CutOffFreq = -0.45454545454545453 * _PostProcessAmount + 45.45454545454545 + 5d
            };
            // A failed call or a nonzero error code only shows a dialog and writes to the log;
            // ending then continues with the lists as they are.
            if (!Algorithms.Instance.SmoothSineSwept(input) || input.ErrorCode != 0)
            {
                string txt = $"Failed post processing. Error code: {input.ErrorCode}\nContinuing process.";
                ModalDialogHandler.Instance.Show("Identification", txt, EDialogTheme.FixedError);
                _LogIdentForDebug?.WriteLine($"\n{txt}");
            }
            else
                _LogIdentForDebug?.LogResults($"Smoothed data:", ir);
        }

        /// <summary>
        /// Ends on error: closes the log with the reason, sends a recording-stop message, sets
        /// IsEndedWithError and raises OnIdentificationEnded with null, so subscribers must handle
        /// a null result.
        /// </summary>
        private void EndOnError(string errorText)
        {
            _LogIdentForDebug?.Close(errorText);
            _Sender.SendMessage("A", new RecParamsResolver(1).RecStop);
            IsEndedWithError = true;
            OnIdentificationEnded?.Invoke(null);
        }


        #region Cycle Comm Handling

        /// <summary>
        /// Runs one cycle over _CycleExcitationTable and reports its frequency count first; the
        /// runner reports back through the events wired in Start.
        /// </summary>
        private void StartCycle()
        {
            _LogIdentForDebug?.StartCycle(_CycleCounter);
            OnStartNewCycle?.Invoke(_CycleExcitationTable.Count);
            _RunIdentCycle.RunCycle(_Axis, _MsgWithAxis, _CycleExcitationTable, _GeneralSetup, _Protections, _Automations, 
                                    _CycleCounter, _InjectType, _LogIdentForDebug);
        }

        /// <summary>
        /// Called after each finished cycle. Without the automatic grid, the cycle output is final.
        /// Otherwise the first cycle's output becomes the base, and later outputs are merged into
        /// _ExcitationTable and _IdentOutput. A new cycle runs while extra frequencies are found
        /// and _CycleCounter is below AdditionalCycle.
        /// </summary>
        private void EndCycle()
        {
            try
            {
                RemoveNullOutputs();
                _LogIdentForDebug?.Log(_CycleCounter, this._ExcitationTable, _CycleExcitationTable, _IdentOutput, _CycleIdentOutput);
                OnCycleHandled?.Invoke();
                if (!_Automations.AutomaticFrequencyGrid) { _IdentOutput = _CycleIdentOutput; End(); return; }
                if (_CycleCounter > 0)      // adding previous data 
                {
                    InsertAdditionalDataToOriginal insertData = new InsertAdditionalDataToOriginal();
                    insertData.InsertExcitationTableData(
                        _CycleExcitationTable, _CycleIdentOutput,
                        ref _ExcitationTable, ref _IdentOutput);
                }
                else
                    _IdentOutput = _CycleIdentOutput;
                CalculateAdditionalFrequencies calcAddFreq = new CalculateAdditionalFrequencies();
                List<ExcitationTableData> addData = calcAddFreq.Calculate(_ExcitationTable, _GeneralSetup, _Automations, _IdentOutput);
                // Example: AdditionalCycle 2 allows cycles 0, 1 and 2; after cycle 2 the counter
                // equals 2, and End runs even if more frequencies were found.
                if (addData.Count == 0 || (_CycleCounter >= _Automations.AdditionalCycle))
                    { End(); return; }
                _CycleExcitationTable = addData;
                _CycleCounter++;
                StartCycle();            
            }
            catch (CalculateAdditionalFrequencies_Exception ex)
            {
                EndOnError($"Failed calculating additional frequencies. Ex: {ex.Message}");
            }
            catch (Exception ex)
            {
                // Any unexpected exception also shows a dialog before the run ends on error with
                // the same text.
                string txt = "Exception occurred while concluding cycle\n" + ex.Message + "\nPlease contact Cynevex for support";
                ModalDialogHandler.Instance.Show("Identification", txt, EDialogTheme.FixedError);
                EndOnError(txt);
            }
        }

        // Called from RunIdentCycle ErrorEvent
        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // Counts the cycle's discarded frequencies and logs the partial data before ending on
            // error with the cycle's message.
            NumOfDiscardedFreqs += _RunIdentCycle.NumOfDiscardedFreqs;
            _LogIdentForDebug?.Log(_CycleCounter, this._ExcitationTable, _CycleExcitationTable, _IdentOutput, _CycleIdentOutput);
            EndOnError(e.Message);
        }

        private List<double> GetPhasesVector()
        {
            if (_IdentOutput == null) { return null; }
            List<double> phaseVector = new List<double>();
            for (int i = 0; i < _IdentOutput.Count; i++)
            {
                IdentOutputData tmp = _IdentOutput[i];
                if (tmp == null) { continue; }
                phaseVector.Add(_IdentOutput[i].Phase);
            }
            return phaseVector;
        }

        /// <summary>
        /// Notifies listeners, then blocks the raising thread for 100 ms.
        /// </summary>
        private void OneFrequencyHandledEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            OnOneFrequencyHandled?.Invoke();
            System.Threading.Thread.Sleep(100);
        }

        /// <summary>
        /// A ConFlt stop either discards everything when the message is ErrorLooseData, or ends
        /// normally with the data gathered so far.
        /// </summary>
        private void StopUponConFltEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _LogIdentForDebug?.Log(_CycleCounter, this._ExcitationTable, _CycleExcitationTable, _IdentOutput, _CycleIdentOutput);
            if (e.Message == "ErrorLooseData")
            {
                IsLooseChangesOnConFltError = true;
                EndOnError("ConFlt error, Loose Data chosen by user");
                return;
            }
            IsLooseChangesOnConFltError = false;
            End();
        }

        /// <summary>
        /// Takes the cycle runner's lists only when the run was not stopped; a stopped run goes
        /// straight to End, which reports the stop.
        /// </summary>
        private void CycleEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            NumOfDiscardedFreqs += _RunIdentCycle.NumOfDiscardedFreqs;
            if (_Stopped) { End(); return; }
            _CycleExcitationTable = _RunIdentCycle.ExcitationTableDataList;
            _CycleIdentOutput = _RunIdentCycle.IdentificationOutputDataList;            
            EndCycle();
        }

        /// <summary>
        /// Removes null output slots together with the excitation entry at the same index. Entries
        /// are collected before any removal so that the indices stay aligned; e.g. outputs [a,
        /// null, c] with frequencies [f1, f2, f3] become [a, c] and [f1, f3].
        /// </summary>
        private void RemoveNullOutputs()
        {
            List<ExcitationTableData> freqToRemove = new List<ExcitationTableData>();
            for (int i = 0; i < _CycleIdentOutput.Count; i++)
            {
                if (_CycleIdentOutput[i] == null) { freqToRemove.Add(_CycleExcitationTable[i]); }
            }
            foreach (var f in freqToRemove) { _CycleExcitationTable.Remove(f); }
            int j = _CycleIdentOutput.IndexOf(null);
            while (j >= 0)
            {
                _CycleIdentOutput.RemoveAt(j);
                j = _CycleIdentOutput.IndexOf(null);
            }
        }

        #endregion
    }
}
