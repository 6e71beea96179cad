/*
 * Runs one pass over the excitation table, one frequency at a time. RunCycle resets the per-cycle
 * state, builds a new per-frequency runner and calls RunNextFrequency. RunNextFrequency loads the
 * current and previous rows into the shared parameters and starts that runner. Each finished
 * frequency returns through OnDoneOneFreq, which stores or drops the result and loops back until
 * the table is used up. Stop and PauseContinue only set flags that this loop checks between
 * frequencies, and controller faults become operator dialogs in OnConFlt.
 */
using System;
using System.Collections.Generic;
using DesignIdentCommon;
using QualaTix;
using PCSuiteControls;

namespace IdentificationLib
{
    internal class RunIdentificationCycle
    {
        public event SimpleEvent ErrorEvent;

        public event SimpleEvent OnDoneFreq;

        public event SimpleEvent OnCycleEnded;

        public Action<double, int> OnStartFreq { get; set; }

        public Action<bool> OnStopConFlt { get; set; }

        public event SimpleEvent OnIntermediateResults;

        public Action OnReadyNextFreq { get; set; }

        public int NumOfDiscardedFreqs { get; private set; }

        /// <summary>
        /// Holds the caller's own list, so rows dropped at discarded frequencies also disappear
        /// from the caller's list.
        /// </summary>
        public List<ExcitationTableData> ExcitationTable { get; private set; }

        /// <summary>
        /// Gets one entry per accepted frequency in table order, so after removals entry i still
        /// belongs to ExcitationTable[i].
        /// </summary>
        public List<ReadIdentificationOutput> IdentificationOutputDataList { get; private set; }

        private RunFrequencyWithQualityAutomation _RunFrequencyWithQualityAutomation;
        private int _CycleIndex;
        private int _FrequencyIndex;
        private int _TotalFrequenciesCompleted;
        private bool _IsStopped;
        private bool _IsPaused;
        private bool _IsFrequencyRunning;
        private RunSinusIdentParams _Params;

        public void RunCycle(RunSinusIdentParams p, List<ExcitationTableData> excitationTableDataList, int cycleIndex)
        {
            _Params = p;

            ExcitationTable = excitationTableDataList;
            _CycleIndex = cycleIndex;
            _IsStopped = false;
            _IsPaused = false;
            _IsFrequencyRunning = false;
            _FrequencyIndex = 0;
            NumOfDiscardedFreqs = 0;

            if (_CycleIndex == 0)
            {
                _TotalFrequenciesCompleted = 0;
            }

            IdentificationOutputDataList = new List<ReadIdentificationOutput>();

            _RunFrequencyWithQualityAutomation = new RunFrequencyWithQualityAutomation();
            _RunFrequencyWithQualityAutomation.ErrorEvent += ErrorEventHandler;
            _RunFrequencyWithQualityAutomation.OnDoneFreq += OnDoneOneFreq;
            _RunFrequencyWithQualityAutomation.OnConFlt += OnConFlt;
            // The lambda reads OnStartFreq when the runner fires, so a handler assigned after
            // RunCycle still receives the call.
            _RunFrequencyWithQualityAutomation.OnStartFreq += (f, a) => OnStartFreq?.Invoke(f, a);

            RunNextFrequency();
        }

        /// <summary>
        /// Requires RunCycle to have run, since the runner is created there. The flag is set first
        /// so the runner's completion ends the cycle instead of starting another frequency.
        /// </summary>
        public void Stop()
        {
            _IsStopped = true;
            _RunFrequencyWithQualityAutomation.Stop();
        }

        /// <summary>
        /// Pausing lets the running frequency finish and only blocks the next start; resuming
        /// starts again at the current index, unless that frequency is still running.
        /// </summary>
        public void PauseContinue()
        {
            if (_IsPaused)
            {
                _IsPaused = false;
                if (!_IsFrequencyRunning)
                {
                    RunNextFrequency();
                }
            }

            else
            {
                _IsPaused = true;
            }
        }

        private void RunNextFrequency()
        {
            OnReadyNextFreq?.Invoke();

            if (_IsStopped || _IsPaused)
            {
                return;
            }

            // An empty table, or one emptied by discards, ends the cycle here at once.
            if (_FrequencyIndex >= ExcitationTable.Count)
            {
                OnCycleEnded?.Invoke(this, new SimpleEvent_EventArgs());

                return;
            }

            _Params.CurrTableItem = ExcitationTable[_FrequencyIndex];

            _Params.PrevTableItem = null;
            _Params.PreviousOutputData = null;

            if (_FrequencyIndex > 0)
            {
                _Params.PrevTableItem = ExcitationTable[_FrequencyIndex - 1];

                if (IdentificationOutputDataList.Count > 0 && IdentificationOutputDataList.Count > _FrequencyIndex - 1)
                {
                    _Params.PreviousOutputData = IdentificationOutputDataList[_FrequencyIndex - 1];
                }
            }

            // True only past the first row of a cycle after the first: cycle 0 row 3 gives false,
            // cycle 2 row 0 gives false, and cycle 1 row 3 gives true.
            _Params.DontCalculateAmplitude = _FrequencyIndex != 0 && _CycleIndex != 0;

            _IsFrequencyRunning = true;
            _RunFrequencyWithQualityAutomation.Start(_Params, _FrequencyIndex);
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            ErrorEvent?.Invoke(this, e);
        }

        private void OnDoneOneFreq(object sender, SingleFrequencyRunEndEvent_Args e)
        {
            _IsFrequencyRunning = false;
            // Once stopped, the result is neither stored nor reported through OnDoneFreq; the
            // cycle just ends.
            if (_IsStopped)
            {
                OnCycleEnded?.Invoke(this, new SimpleEvent_EventArgs());
                return;
            }

            OnDoneFreq?.Invoke(this, new SimpleEvent_EventArgs());

            if (e.FrequencyDiscarded)
            {
                NumOfDiscardedFreqs++;

                ExcitationTable.RemoveAt(_FrequencyIndex);
                
                // No need to increment _FrequencyIndex, as the item removed is the current item
            }

            else
            {
                IdentificationOutputDataList.Add(e.CurrentOutputData);

                _FrequencyIndex++;

                _TotalFrequenciesCompleted++;

                // The running total is zeroed only when cycle 0 starts, so counting carries on
                // across cycles: if cycle 0 accepted 7 frequencies, the third accepted in cycle 1
                // makes 10 and raises the event.
                if (_TotalFrequenciesCompleted % 5 == 0)
                {
                    OnIntermediateResults?.Invoke(this, new SimpleEvent_EventArgs());
                }
            }

            RunNextFrequency();
        }

        private void OnConFlt(string conFlt)
        {
            // The position is shown 1-based, so index 2 in an 8-row table reads as 3 of 8.
            string message = Local.Format(Local.RunIdentificationCycle_ConFltError, "ConFlt", conFlt, _FrequencyIndex + 1, ExcitationTable.Count);

            if (ModalDialogHandler.Instance.Show(DI_Str.IdentStrL, message, EDialogTheme.Accent, Local.Yes, Local.No))
            {
                _RunFrequencyWithQualityAutomation.ContinueUponConFlt();
                return;
            }

            // If the operator declines, cycle 0 skips the second dialog and passes false. Later
            // cycles ask whether to keep the data gathered so far and pass that answer on.
            bool queryUseExisting = _CycleIndex > 0 && ModalDialogHandler.Instance.Show(DI_Str.IdentStrL,  Local.Format(Local.RunIdentificationCycle_KeepPartialData, _CycleIndex), EDialogTheme.Accent, Local.Yes, Local.Discard);
            OnStopConFlt?.Invoke(queryUseExisting);
        }
    }
}
