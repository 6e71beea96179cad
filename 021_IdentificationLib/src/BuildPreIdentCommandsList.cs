/*
 * Builds the commands sent before one frequency of a sine-sweep identification: the run's limits,
 * the recorder (reference current and the measured signal, over the settling time plus the
 * periods to analyze at the requested points per period), the excitation amplitude and frequency,
 * and the motor-on and inject-type commands. With the automatic excitation amplitude, the
 * amplitude is first estimated from the previous frequency's result and kept within the limits.
 */
using System;
using System.Collections.Generic;
using SyvaZo;
using SyvaZo.Shared;
using CharterLib;
using GeneralComms;

namespace IdentificationLib
{
    public class BuildPreIdentCommandsList
    {
        /// <summary>
        /// InjectFreq is given in thousandths of a hertz.
        /// </summary>
        public const int InjectFreqFactor = 1000;

        public List<string> GetPreIdentificationCommandsList(string axis, string msgWithAxis, ExcitationTableData currentExcitationTableItem,
            ExcitationTableData previouseExcitationTableItem, IdentOutputData previouseOutputData, GeneralSetupData generalSetupData,
            ProtectionsData protectionsData, AutomationData automationData, bool isAmplitudeCalculationNotNeeded, int injectType)
        {
            if (!isAmplitudeCalculationNotNeeded && automationData.AutomaticExcitationAmplitude &&
                previouseExcitationTableItem != null && previouseOutputData != null)
            {
                double amplitude = CalculateAdditionalFrequencies.CalculateAmplitude(automationData.LowFrequency, automationData.HighFrequency,
                    automationData.LowRequiredOutputAmplitude, automationData.HighRequiredOutputAmplitude, currentExcitationTableItem.Frequency,
                    previouseExcitationTableItem.Frequency, previouseOutputData.PositionAmplitude, previouseExcitationTableItem.Amplitude);
                currentExcitationTableItem.Amplitude = new AmplitudeValidation().GetValidAmplitude(amplitude, previouseExcitationTableItem, generalSetupData, automationData);
            }
            if (currentExcitationTableItem.Frequency <= 0)
                throw new ArgumentException($"Invalid frequency {currentExcitationTableItem.Frequency}");

            TuningCommons.InjectTypes it = (TuningCommons.InjectTypes)injectType;
            bool closedLoop = TuningCommons.InjectTypeAdditive(it);
            var cmds = new List<string>
            {
                $"{axis}{IdentSetup.GetMaxPosErr(closedLoop)}={(int)Math.Round(protectionsData.MaximalPositionError)}",
                $"{axis}{IdentSetup.GetMaxVelErr(closedLoop)}={(int)Math.Round(protectionsData.MaximalVelocityError)}",
            };

            // recorder: settling time and the analyzed periods, NumberOfPoitsPerPeriod samples a period
            var p = new RecParamsResolver(1);
            cmds.AddRange(new List<string> { axis + "CurrRef", msgWithAxis }.ParamsToRecParamArray(CommAPIWrapper.Instance));
            double sampleRate = CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            int pointsPerPeriod = Math.Max(generalSetupData.NumberOfPoitsPerPeriod, 1);
            int gap = Math.Max(1, (int)(sampleRate / (currentExcitationTableItem.Frequency * pointsPerPeriod)));
            double recTime = currentExcitationTableItem.SettingTime / 1000.0 + generalSetupData.NumberOfPeriodsToAnalyze / currentExcitationTableItem.Frequency;
            cmds.Add($"A{p.RecGap}={gap}");
            cmds.Add($"A{p.RecLength}={(int)Math.Ceiling(recTime * sampleRate / gap)}");

            cmds.Add($"{axis}InjectCurrAmp={(int)Math.Round(currentExcitationTableItem.Amplitude)}");
            cmds.Add($"{axis}InjectFreq={(int)Math.Round(currentExcitationTableItem.Frequency * InjectFreqFactor)}");
            cmds.AddRange(TuningCommons.GetStartInjectCommands(axis, it));
            return cmds;
        }
    }
}
