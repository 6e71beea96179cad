/*
 * Keeps an excitation amplitude inside the setup limits: between the minimal and maximal
 * excitation amplitude, and, for an amplitude estimated from the previous frequency, within the
 * automation's maximal allowed change (in percent) of the previous amplitude.
 */
using System;

namespace IdentificationLib
{
    public class AmplitudeValidation
    {
        public double GetValidAmplitude(double amplitude, ExcitationTableData previous, GeneralSetupData generalSetupData, AutomationData automationData)
        {
            if (previous != null && automationData.MaximalAllowedAmplitudeChange > 0)
            {
                double maxChange = previous.Amplitude * automationData.MaximalAllowedAmplitudeChange / 100;
                amplitude = Math.Max(previous.Amplitude - maxChange, Math.Min(previous.Amplitude + maxChange, amplitude));
            }
            amplitude = CheckMinimalExcitationAmplitude(amplitude, generalSetupData, automationData);
            return CheckMaximalExcitationAmplitude(amplitude, generalSetupData, automationData);
        }

        public double CheckMinimalExcitationAmplitude(double amplitude, GeneralSetupData generalSetupData, AutomationData automationData)
        {
            return Math.Max(amplitude, generalSetupData.MinimalExcitationAmplitude);
        }

        public double CheckMaximalExcitationAmplitude(double amplitude, GeneralSetupData generalSetupData, AutomationData automationData)
        {
            return Math.Min(amplitude, generalSetupData.MaximalExcitationAmplitude);
        }
    }
}
