/*
 * Runs identification at a single frequency through an inner RunIdentification_Frequency. It
 * repeats the run with a changed excitation amplitude until the result's quality is acceptable or
 * the automation limits are reached. Start stores the inputs, resets the rerun state, subscribes
 * to the inner runner's events and launches the first run. Each time an inner run ends,
 * IsAutomationFinished with IsQualityAutomationRequired decides whether to report the result,
 * rerun with an amplitude from GetAmplitudeForQualityRerun, or stop with an error. Errors and
 * ConFlt notices from the inner runner are re-raised with this object as sender.
 */
using System;
using System.Linq;
using System.Windows;
using AlgorithmsWrapper;
using GeneralServices;
using GeneralComms;
using PCSuiteControls;
using System.IO;

namespace IdentificationLib
{
    public class RunIdentification_FrequencyWithQualityAutomation
    {
        public event SimpleEvent ErrorEvent;
        public event SingleFrequencyRuningEndEvent RunSingleFrequencyHandlingEndedEvent;
        public event SimpleEvent ShowConFltMessageEvent;
        public Action<double, int> StartOneFrequencyHandlingEvent;

        /// <summary>
        /// m_CurrentExcitationTableItem is the caller's object, and its Amplitude is overwritten in
        /// place before every rerun.
        /// </summary>
        ExcitationTableData m_CurrentExcitationTableItem;
        ExcitationTableData m_PreviouseExcitationTableItem;
        IdentOutputData m_PreviouseOutputData;

        GeneralSetupData m_GeneralSetupData;
        ProtectionsData m_ProtectionsData;
        AutomationData m_AutomationData;

        string m_Axis;
        string m_MsgWithAxis;
        bool m_IsAmplitudeCalculationNotNeeded;
        /// <summary>
        /// m_FrequencyIndex is used only to label debug log entries.
        /// </summary>
        int m_FrequencyIndex;
        int m_InjectType;

        LogIdentificationForDebug m_LogIdentificationForDebug;

        RunIdentification_Frequency m_RunIdentification_Frequency;

        /// <summary>
        /// m_ReceivedIdentificationOutputData holds the latest run's output; the two m_PrevFreqRun
        /// fields hold the run before it and stay null until the first rerun.
        /// </summary>
        IdentOutputData m_ReceivedIdentificationOutputData;
        IdentOutputData m_PrevFreqRunIdentificationOutputData;
        ExcitationTableData m_PrevFreqRunExcitationTableItem;
        /// <summary>
        /// m_QualityAutomationRerunCounter counts reruns since Start and is compared with
        /// NumberOfAdditionalTrials; m_isLastRunAndConFlt marks that the single extra ConFlt trial
        /// has already been granted.
        /// </summary>
        int m_QualityAutomationRerunCounter;
        bool m_isLastRunAndConFlt;
        
        bool m_IsStopped;

        /// <summary>
        /// Each call builds a new inner runner and clears all rerun state, so it begins a fresh
        /// cycle for one frequency.
        /// </summary>
        public void Start(string axis, string msgWithAxis, ExcitationTableData currentExcitationTableItem, ExcitationTableData previouseExcitationTableItem,
            IdentOutputData   previouseOutputData,
            GeneralSetupData generalSetupData, ProtectionsData protectionsData, AutomationData automationData,
            bool          isAmplitudeCalculationNotNeeded,
            int           frequencyIndex,
            int           injectType, 
            LogIdentificationForDebug logIdentificationForDebug)
        {
            m_CurrentExcitationTableItem    = currentExcitationTableItem;
            m_PreviouseExcitationTableItem  = previouseExcitationTableItem;
            m_PreviouseOutputData           = previouseOutputData;


            m_GeneralSetupData              = generalSetupData;
            m_ProtectionsData               = protectionsData;
            m_AutomationData                = automationData;

            m_Axis                          = axis;
            m_MsgWithAxis                   = msgWithAxis;
            m_IsAmplitudeCalculationNotNeeded = isAmplitudeCalculationNotNeeded;
            m_FrequencyIndex                = frequencyIndex;
            m_InjectType                    = injectType;

            m_LogIdentificationForDebug     = logIdentificationForDebug;

            m_PrevFreqRunIdentificationOutputData = null;
            m_PrevFreqRunExcitationTableItem      = null;
            m_ReceivedIdentificationOutputData    = null;
            m_QualityAutomationRerunCounter       = 0;
            m_IsStopped                           = false;
            m_isLastRunAndConFlt                  = false;

            m_RunIdentification_Frequency                                   = new RunIdentification_Frequency();
            m_RunIdentification_Frequency.ErrorEvent                        += ErrorEventHandler;
            m_RunIdentification_Frequency.RunSingleFrequencyHandlingEndedEvent += RunSingleFrequencyHandlingEndedEventHandler;
            m_RunIdentification_Frequency.StartOneFrequencyHandlingEvent    += (double f, int a) => { StartOneFrequencyHandlingEvent?.Invoke(f, a); };
            m_RunIdentification_Frequency.ShowConFltMessageEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                ShowConFltMessageEvent?.Invoke(this, args);
            };


            RunFrequency();
        }
        /// <summary>
        /// Passes the stored state to the inner runner; on reruns the current item already carries
        /// the adjusted amplitude and the calculation flag is true.
        /// </summary>
        private void RunFrequency()
        {
            m_RunIdentification_Frequency.Start(m_Axis, m_MsgWithAxis, m_CurrentExcitationTableItem, m_PreviouseExcitationTableItem,
                m_PreviouseOutputData,
                m_GeneralSetupData,
                m_ProtectionsData,
                m_AutomationData,
                m_IsAmplitudeCalculationNotNeeded,
                m_InjectType,
                m_LogIdentificationForDebug);
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            ErrorEvent?.Invoke(this, e);
        }

        /// <summary>
        /// Called when one inner run ends, and drives the rerun loop: each rerun started here ends
        /// in another call to this handler.
        /// </summary>
        private void RunSingleFrequencyHandlingEndedEventHandler(object sender, SingleFrequencyRuningEndEvent_Args e)
        {
            // After Stop, the end is reported at once with the output stored from an earlier run
            // rather than e's, which is null if no run had finished before.
            if (m_IsStopped)
            {
                RunSingleFrequencyHandlingEndedEvent?.Invoke(this, new SingleFrequencyRuningEndEvent_Args(m_CurrentExcitationTableItem, m_ReceivedIdentificationOutputData));
                return;
            }

            m_ReceivedIdentificationOutputData = e.CurrentOutputData;
            m_LogIdentificationForDebug?.LogSingleFrequency(m_FrequencyIndex, m_CurrentExcitationTableItem, m_ReceivedIdentificationOutputData);


            IncDecAmp incDecAmpNeededForCurrentAmplitude;
            bool isFrequencyDiscarded;
            bool isError;
            bool isFinished = IsAutomationFinished(out incDecAmpNeededForCurrentAmplitude, out isFrequencyDiscarded, out isError);
            m_LogIdentificationForDebug?.WriteLine("");
            m_LogIdentificationForDebug?.WriteLine("");

            // On error, IsAutomationFinished has already raised ErrorEvent, so no end event is
            // raised.
            if (isError)
                return;

            if (isFinished)
            {
                // FrequencyDiscarded is set when the last output had a zero position amplitude at
                // the trial or amplitude limit.
                RunSingleFrequencyHandlingEndedEvent?.Invoke(this, new SingleFrequencyRuningEndEvent_Args(m_CurrentExcitationTableItem, m_ReceivedIdentificationOutputData)
                {
                    FrequencyDiscarded = isFrequencyDiscarded
                });
                return;
            }

            // The current output and a copy of the current item are saved before the amplitude is
            // overwritten; the flag set to true stays true for the rest of this cycle.
            m_QualityAutomationRerunCounter++;
            m_IsAmplitudeCalculationNotNeeded = true;
            m_PrevFreqRunIdentificationOutputData = m_ReceivedIdentificationOutputData;
            m_PrevFreqRunExcitationTableItem = new ExcitationTableData(m_CurrentExcitationTableItem);
            m_CurrentExcitationTableItem.Amplitude = GetAmplitudeForQualityRerun(incDecAmpNeededForCurrentAmplitude);
            RunFrequency();
        }


        /// <summary>
        /// Returns true when no further rerun should happen. The order matters: quality is checked
        /// first, then the one extra trial for a fixable ConFlt at the trial limit, then the
        /// general limits, whose handling depends on the automation options.
        /// </summary>
        private bool IsAutomationFinished(out IncDecAmp incDecAmp, out bool isDiscardFrequency, out bool isError)
        {
            isDiscardFrequency = false;
            isError = false;

            incDecAmp = IsQualityAutomationRequired();
            if (incDecAmp == IncDecAmp.NoNeed)
                return true;


            // At the trial limit with a fixable ConFlt, one more rerun is allowed by decrementing
            // the counter, which the caller's increment restores. Example with
            // NumberOfAdditionalTrials 3: counter 3 becomes 2, the rerun makes it 3 again, and a
            // second ConFlt at that point fails the identification.
            if (m_QualityAutomationRerunCounter == m_AutomationData.NumberOfAdditionalTrials && m_RunIdentification_Frequency.AutomationFixableConFltError == true)
            {
                if (m_isLastRunAndConFlt == true)
                {
                    ModalDialogHandler.Instance.Show("Identification", "Identification failed: Unable to recover from ConFlt.\nYou may try again with smaller 'Max. Motion'.", EDialogTheme.CORNFLOWERBLUE);

                    ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs("Stop Automation: Unable to recover from ConFlt"));
                    isError = true;
                    return true;
                }

                m_isLastRunAndConFlt = true;
                m_QualityAutomationRerunCounter--;
                return false;
            }



            // for fixable ConFlt the m_QualityAutomationRerunCounter == m_AutomationData.NumberOfAdditionalTrials is checked before
            if (m_QualityAutomationRerunCounter >= m_AutomationData.NumberOfAdditionalTrials || 
                (m_CurrentExcitationTableItem.Amplitude == m_GeneralSetupData.MaximalExcitationAmplitude && incDecAmp == IncDecAmp.Increase) ||
                (m_CurrentExcitationTableItem.Amplitude == m_GeneralSetupData.MinimalExcitationAmplitude && incDecAmp == IncDecAmp.Decrease))
            {
                // Reached when the trial limit is hit or the amplitude already sits at the limit
                // in the needed direction; a zero position amplitude discards the frequency
                // whatever the options are.
                if (m_ReceivedIdentificationOutputData.PositionAmplitude == 0)
                {
                    m_LogIdentificationForDebug.WriteLine("Frequency discarded due to bad Position Amplitude!!!");
                    isDiscardFrequency = true;
                    return true;
                }

                if (m_AutomationData.IsRecordTheLastResultEvenIfItsStillBad == true)
                {
                    m_LogIdentificationForDebug.WriteLine("Stop Automation: Recording last (bad) result");
                    return true;
                }

                // Takes effect only when recording the bad result is off, since that check comes
                // first.
                if (m_AutomationData.IsStopIdentificationAndAlarmAboutFailure == true)
                {
                    string msg = "Identification failed due to bad quality";
                    ModalDialogHandler.Instance.Show("Identification", msg, EDialogTheme.CORNFLOWERBLUE);

                    ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs($"Stop Automation: {msg}"));
                    isError = true;
                    return true;
                }
            }

            // Also reached at the limits when neither IsRecordTheLastResultEvenIfItsStillBad nor
            // IsStopIdentificationAndAlarmAboutFailure is set, so another rerun follows.
            return false;
        }


        /// <summary>
        /// Direction of amplitude change for the next rerun; NoNeed means the result is accepted.
        /// </summary>
        private enum IncDecAmp
        {
            NoNeed,
            Increase,
            Decrease
        }

        /// <summary>
        /// Checks in a fixed order and returns at the first match: automation disabled, fixable
        /// ConFlt (decrease), zero position amplitude (increase), both quality values within
        /// thresholds (accept), output below or above the protection limits, otherwise increase.
        /// Good quality is accepted even when the position amplitude lies outside the protection
        /// limits.
        /// </summary>
        private IncDecAmp IsQualityAutomationRequired()
        {
            //quality check
            if (m_AutomationData.AutomaticExcitationAmplitudeByResultsQuality == false)
                return IncDecAmp.NoNeed;

            // ConFlt without constantly repeated code => only few more trials
            if (m_RunIdentification_Frequency.AutomationFixableConFltError == true)
            {
                m_LogIdentificationForDebug.WriteLine($"Recovery from AutomationFixableConFltError => decreasing Amplitude");
                return IncDecAmp.Decrease;
            }

                //Quality Automation needed if 0 Position Amplitude
                if (m_ReceivedIdentificationOutputData.PositionAmplitude == 0)
            {
                // No idea for the amplitude change needded due to Poistion amplitude == 0 => increase amplitude
                return IncDecAmp.Increase;
            }

            if (m_ReceivedIdentificationOutputData.HarmonicsQuality <= m_AutomationData.HarmonicQualityUpperThreshold &&
                m_ReceivedIdentificationOutputData.NoiseQuality     <= m_AutomationData.NoiseQualityUpperThreshold)
            {
                m_LogIdentificationForDebug.WriteLine($"Quality within threshold => no need to continue automation");
                return IncDecAmp.NoNeed;
            }

            if (m_ReceivedIdentificationOutputData.PositionAmplitude < m_ProtectionsData.MinimalOutputAmplitude)
            {
                m_LogIdentificationForDebug.WriteLine($"PositionAmplitude < MinimalOutputAmplitude => increasing Amplitude");
                return IncDecAmp.Increase;
            }

            if (m_ReceivedIdentificationOutputData.PositionAmplitude > m_ProtectionsData.MaximalOutputAmplitude)
            {
                m_LogIdentificationForDebug.WriteLine($"PositionAmplitude > MaximalOutputAmplitude => decreasing Amplitude");
                return IncDecAmp.Decrease;
            }

            // Both remaining branches return Increase and differ only in the log message.
            if(m_PrevFreqRunIdentificationOutputData == null)
            {
                m_LogIdentificationForDebug.WriteLine($"First frequency run => increasing Amplitude");
                return IncDecAmp.Increase;
            }

            m_LogIdentificationForDebug.WriteLine($"Quality Automation => increasing Amplitude");
            return IncDecAmp.Increase;
        }


        /// <summary>
        /// Example: amplitude 200 with AmplitudeAdditionInEachTrial 25 becomes 200 + 200 * 25 / 100
        /// = 250 on Increase, or 100 on Decrease. The value then passes through the minimal and
        /// then the maximal excitation amplitude checks.
        /// </summary>
        private double GetAmplitudeForQualityRerun(IncDecAmp incDecAmp)
        {
            double res = m_CurrentExcitationTableItem.Amplitude;

            switch (incDecAmp)
            {
                case IncDecAmp.Increase:
                    res += m_CurrentExcitationTableItem.Amplitude * m_AutomationData.AmplitudeAdditionInEachTrial / 100;
                    break;
                case IncDecAmp.Decrease:
                    res *= 0.5;
                    break;
                case IncDecAmp.NoNeed:
                    break;
            }

            AmplitudeValidation amplitudeValidation = new AmplitudeValidation();
            res = amplitudeValidation.CheckMinimalExcitationAmplitude(res, m_GeneralSetupData, m_AutomationData);
            res = amplitudeValidation.CheckMaximalExcitationAmplitude(res, m_GeneralSetupData, m_AutomationData);

            return res;
        }

        /// <summary>
        /// Ends the cycle after a ConFlt by reporting the run before the latest one: the saved copy
        /// of the item and its output once a rerun has happened, otherwise the current item with a
        /// null output.
        /// </summary>
        public void ContinueUponConFlt()
        {
            ExcitationTableData exTableData = m_CurrentExcitationTableItem;
            IdentOutputData outputData = null;
            if (m_PrevFreqRunExcitationTableItem != null)
            {
                exTableData = m_PrevFreqRunExcitationTableItem;
            }
            if(m_PrevFreqRunIdentificationOutputData != null)
            {
                outputData = m_PrevFreqRunIdentificationOutputData;
            }
            
            RunSingleFrequencyHandlingEndedEvent?.Invoke(this, new SingleFrequencyRuningEndEvent_Args(exTableData, outputData));
        }

        /// <summary>
        /// The flag is set first, so any end event arriving afterwards is forwarded at once without
        /// a rerun.
        /// </summary>
        public void Stop()
        {
            m_IsStopped = true;
            m_RunIdentification_Frequency.Stop();
        }
    }
}
