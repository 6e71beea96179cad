/*
 * Runs one frequency point and repeats it with a new excitation amplitude until result quality is
 * acceptable or the retry rules end it. Start resets the per-frequency state and starts a fresh
 * RunIdentificationFrequency. Each completed run returns through OnDoneOneFreq, which logs the
 * attempt and asks IsAutomationFinished whether to stop. If not, it stores the attempt, writes a
 * new amplitude into the shared CurrTableItem and reruns. The outcome goes out through OnDoneFreq,
 * or through ErrorEvent when the run must abort; Stop and ContinueUponConFlt end the sequence from
 * outside.
 */
using GeneralServices;
using PCSuiteControls;
using QualaTix;
using System;
using DesignIdentCommon;

namespace IdentificationLib
{
    class RunFrequencyWithQualityAutomation
    {
        /// <summary>
        /// Direction for the next amplitude change; NoNeed ends the retries.
        /// </summary>
        private enum IncDecAmp { NoNeed, Increase, Decrease }

        public event SimpleEvent ErrorEvent;
        public event SingleFrequencyRunEndEvent OnDoneFreq;
        public Action<string> OnConFlt { get; set; }
        public Action<double, int> OnStartFreq { get; set; }

        private RunSinusIdentParams _Params;
        private int _FrequencyIndex;
        private RunIdentificationFrequency _RunFrequency;

        private ReadIdentificationOutput _PrevFreqOutputData;
        private ExcitationTableData _PrevFreqTableItem;
        /// <summary>
        /// Number of reruns made for the current frequency, compared with NumberOfAdditionalTrials.
        /// </summary>
        private int _QualityAutomationCounter;
        /// <summary>
        /// Set once the single extra rerun at the trial limit has been granted while
        /// AutomationFixableConFltError was set.
        /// </summary>
        private bool _IsLastRunAndConFlt;
        private bool _IsStopped;

        public void Start(RunSinusIdentParams p, int freqIndex)
        {
            _Params = p;
            _FrequencyIndex = freqIndex;
            _PrevFreqOutputData = null;
            _PrevFreqTableItem = null;
            _QualityAutomationCounter = 0;
            _IsStopped = false;
            _IsLastRunAndConFlt = false;

            _RunFrequency = new RunIdentificationFrequency();
            _RunFrequency.ErrorEvent += ErrorEventHandler;
            // These lambdas read OnStartFreq and OnConFlt when they are called, so handlers
            // assigned after Start are still reached.
            _RunFrequency.OnStartFreq += (f, a) => OnStartFreq?.Invoke(f, a);
            _RunFrequency.OnDoneFreq += OnDoneOneFreq;
            _RunFrequency.OnConFlt += err => OnConFlt?.Invoke(err); 

            RunFrequency();
        }

        private void RunFrequency()
        {
            _RunFrequency.Start(_Params);
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            ErrorEvent?.Invoke(this, e);
        }

        private void OnDoneOneFreq(object sender, SingleFrequencyRunEndEvent_Args e)
        {
            // After Stop, a completed run is reported with null arguments, and logging and retry
            // decisions are skipped.
            if (_IsStopped)
            {
                OnDoneFreq?.Invoke(this, null);
                return;
            }

            var freqOutputData = e.CurrentOutputData;
            _Params.DebugLog?.LogSingleFrequency(_FrequencyIndex, _Params.CurrTableItem, freqOutputData);
            
            var isAutomationFinished = IsAutomationFinished(freqOutputData, out var incDecAmp, out var isDiscardFrequency, out var isError);
            
            _Params.DebugLog?.WriteLine("");
            _Params.DebugLog?.WriteLine("");

            // On error, ErrorEvent has already been raised, so OnDoneFreq is not.
            if (isError)
            {
                return;
            }
            
            if (isAutomationFinished)
            {
                OnDoneFreq?.Invoke(this, new SingleFrequencyRunEndEvent_Args(_Params.CurrTableItem, freqOutputData) {FrequencyDiscarded = isDiscardFrequency});
                return;
            }

            // The table item is captured before its amplitude changes, so _PrevFreqTableItem keeps
            // the amplitude that produced _PrevFreqOutputData.
            _QualityAutomationCounter++;
            _PrevFreqOutputData = freqOutputData;
            _PrevFreqTableItem = new ExcitationTableData(_Params.CurrTableItem);
            _Params.CurrTableItem.Amplitude = GetAmplitudeForQualityRerun(incDecAmp);
            RunFrequency();
        }

        private bool IsAutomationFinished(ReadIdentificationOutput freqOutputData, out IncDecAmp incDecAmp, out bool isDiscardFrequency, out bool isError)
        {
            isDiscardFrequency = false;
            isError = false;
            incDecAmp = IsQualityAutomationRequired(freqOutputData);
            if (incDecAmp == IncDecAmp.NoNeed)
            {
                return true;
            }

            // At the trial limit, AutomationFixableConFltError earns one more rerun. With 3
            // trials: at counter 3 the flag is set and the counter drops to 2, the rerun brings it
            // back to 3, and a second such error aborts with a dialog and ErrorEvent.
            if (_QualityAutomationCounter == _Params.Automations.NumberOfAdditionalTrials && _RunFrequency.AutomationFixableConFltError)
            {
                if (_IsLastRunAndConFlt)
                {
                    ModalDialogHandler.Instance.Show(DI_Str.IdentStrL, Local.Format(Local.RunFrequencyWithQualityAutomation_UnableToRecover, "ConFlt"), EDialogTheme.Warning);
                    ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs(Local.Format(Local.RunFrequencyWithQualityAutomation_StopAutomation, "ConFlt")));
                    isError = true;
                    return true;
                }
                
                _IsLastRunAndConFlt = true;
                _QualityAutomationCounter--;
                return false;
            }

            // Retries end when the trials are used up, or when the amplitude already equals the
            // limit it would move past. These checks compare doubles for exact equality.
            if (_QualityAutomationCounter >= _Params.Automations.NumberOfAdditionalTrials ||
                (_Params.CurrTableItem.Amplitude == _Params.GeneralSetup.MaximalExcitationAmplitude && incDecAmp == IncDecAmp.Increase) ||
                (_Params.CurrTableItem.Amplitude == _Params.GeneralSetup.MinimalExcitationAmplitude && incDecAmp == IncDecAmp.Decrease))
            {
                // A zero position amplitude at this point discards the frequency instead of
                // recording it.
                if (freqOutputData.PositionAmplitudeZero)
                {
                    _Params.DebugLog?.WriteLine(Local.Format(Local.RunFrequencyWithQualityAutomation_FrequencyDiscarded, "Position"));
                    isDiscardFrequency = true;
                    return true;
                }

                if (_Params.Automations.IsRecordTheLastResultEvenIfItsStillBad)
                {
                    _Params.DebugLog?.WriteLine(Local.RunFrequencyWithQualityAutomation_StopAutomationRecording);
                    return true;
                }

                if (_Params.Automations.IsStopIdentificationAndAlarmAboutFailure)
                {
                    var errStr = Local.RunFrequencyWithQualityAutomation_IdentificationFailed;
                    ModalDialogHandler.Instance.Show(DI_Str.IdentStrL, errStr, EDialogTheme.Warning);
                    ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs(Local.Format(Local.RunFrequencyWithQualityAutomation_StopAutomation, errStr)));
                    isError = true;
                    return true;
                }
            }

            // If neither recording nor stopping is configured, false is returned and the frequency
            // runs again.
            return false;
        }

        /// <summary>
        /// The checks run in this order: automation off, AutomationFixableConFltError, zero
        /// position, quality within both thresholds, output below the minimum, output above the
        /// maximum. Good quality therefore ends retries even when the output amplitude is outside
        /// the protection limits.
        /// </summary>
        private IncDecAmp IsQualityAutomationRequired(ReadIdentificationOutput freqOutputData)
        {
            if (!_Params.Automations.AutomaticExcitationAmplitudeByResultsQuality)
            {
                return IncDecAmp.NoNeed;
            }

            if (_RunFrequency.AutomationFixableConFltError)
            {
                _Params.DebugLog?.WriteLine(Local.RunFrequencyWithQualityAutomation_RecoveryFromError);
                return IncDecAmp.Decrease;
            }

            if (freqOutputData.PositionAmplitudeZero)
            {
                return IncDecAmp.Increase;
            }

            if (freqOutputData.HigherHarmQ <= _Params.Automations.HarmonicQualityUpperThreshold
                && freqOutputData.HigherNoiseQ <= _Params.Automations.NoiseQualityUpperThreshold)
            {
                _Params.DebugLog?.WriteLine(Local.RunFrequencyWithQualityAutomation_QualityWithinThreshold);
                return IncDecAmp.NoNeed;
            }

            if (freqOutputData.LowerPositionAmplitude < _Params.Protections.MinimalOutputAmplitude)
            {
                _Params.DebugLog?.WriteLine(Local.RunFrequencyWithQualityAutomation_IncreaseAmplitude);
                return IncDecAmp.Increase;
            }

            if (freqOutputData.HigherPositionAmplitude > _Params.Protections.MaximalOutputAmplitude)
            {
                _Params.DebugLog?.WriteLine(Local.RunFrequencyWithQualityAutomation_DecreaseAmplitude);
                return IncDecAmp.Decrease;
            }

            // Both remaining branches ask for an increase and differ only in the logged text.
            if (_PrevFreqOutputData == null)
            {
                _Params.DebugLog?.WriteLine(Local.RunFrequencyWithQualityAutomation_FirstFrequencyRun);
                return IncDecAmp.Increase;
            }

            _Params.DebugLog?.WriteLine(Local.RunFrequencyWithQualityAutomation_QualityAutomation);
            return IncDecAmp.Increase;
        }

        /// <summary>
        /// Increase adds AmplitudeAdditionInEachTrial percent, so 200 mA with 25 becomes 250 mA.
        /// Decrease halves the value, so 200 becomes 100.
        /// </summary>
        private double GetAmplitudeForQualityRerun(IncDecAmp incDecAmp)
        {
            double amplitude = _Params.CurrTableItem.Amplitude;
            switch (incDecAmp)
            {
                case IncDecAmp.Increase:
                    amplitude += _Params.CurrTableItem.Amplitude * _Params.Automations.AmplitudeAdditionInEachTrial / 100;
                    break;
                case IncDecAmp.Decrease:
                    amplitude = amplitude * 0.5;
                    break;
                case IncDecAmp.NoNeed:
                    // Do nothing...
                    break;
            }

            // in any case
            AmplitudeValidation aev = new AmplitudeValidation();
            // The new amplitude passes through the minimum check and then the maximum check, and
            // whatever those return is used.
            amplitude = aev.CheckMinimalExcitationAmplitude(amplitude, _Params);
            amplitude = aev.CheckMaximalExcitationAmplitude(amplitude, _Params);

            return amplitude;
        }

        /// <summary>
        /// Reports the frequency as done after a ConFlt. If a rerun had happened, the previous
        /// attempt's table item and output are sent; otherwise the current item is sent with null
        /// output.
        /// </summary>
        public void ContinueUponConFlt()
        {
            ExcitationTableData freqTableItem = _Params.CurrTableItem;
            ReadIdentificationOutput freqOutputData = null;
            if (_PrevFreqTableItem != null)
            {
                freqTableItem = _PrevFreqTableItem;
            }
            if (_PrevFreqOutputData != null)
            {
                freqOutputData = _PrevFreqOutputData;
            }

            OnDoneFreq?.Invoke(this, new SingleFrequencyRunEndEvent_Args(freqTableItem, freqOutputData));
        }

        public void Stop()
        {
            // The flag is set before stopping the runner, so a completion raised during or after
            // Stop is reported with null arguments.
            _IsStopped = true;
            _RunFrequency.Stop();
        }
    }
}
