/*
 * Scans a measured frequency response for neighbouring points whose gain or phase jumps more than
 * the automation limits allow, and builds a new excitation point midway between each such pair.
 * Calculate walks the excitation table and the identification outputs in parallel by index. Each
 * new point gets a settling time and an amplitude, either estimated by CalculateAmplitude from the
 * lower point's measurement and then validated, or copied from the lower point. Any failure is
 * shown in a modal dialog and rethrown. A comparer orders excitation entries by frequency.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace IdentificationLib
{
    public class CalculateAdditionalFrequencies_Exception : System.Exception
    {
        public CalculateAdditionalFrequencies_Exception(string message) : base(message)
        {

        }
    }
    public class CalculateAdditionalFrequencies
    {
        /// <summary>
        /// Returns only the inserted midpoint entries, in the order of the gaps they fill. With
        /// fewer than two entries in either list the result is empty.
        /// </summary>
        public List<ExcitationTableData> Calculate(List<ExcitationTableData> excitationTableDataList, GeneralSetupData generalSetupData, AutomationData automationData, List<IdentOutputData> identificationOutputDataList)
        {
            List<ExcitationTableData> res = new List<ExcitationTableData>();

            try
            {
                AmplitudeValidation amplitudeValidation = new AmplitudeValidation();
                // Each pass compares entry i with entry i-1, and the loop stops at the shorter
                // list, so extra entries in the longer list are ignored.
                for (int i = 1; i < identificationOutputDataList.Count && i < excitationTableDataList.Count; i++)
                {
                    // A pair is skipped when either output is null, so a gap next to a missing
                    // measurement gets no midpoint.
                    if (identificationOutputDataList[i] != null && identificationOutputDataList[i - 1] != null)
                    {
                        try
                        {
                            double gainDelta = Math.Abs(identificationOutputDataList[i].Gain - identificationOutputDataList[i - 1].Gain);
                            double phaseDelta = Math.Abs(identificationOutputDataList[i].Phase - identificationOutputDataList[i - 1].Phase);
                            double freqDelta = Math.Abs(excitationTableDataList[i].Frequency - excitationTableDataList[i - 1].Frequency);
                            // The 0.05 minimum frequency spacing guards only the phase test; a
                            // gain jump above the limit adds a point however close the two
                            // frequencies are.
                            if (gainDelta > automationData.MaximalGainChange || (phaseDelta > automationData.MaximalPhaseChange && freqDelta > 0.05))
                            {

                                // The new point sits at the mean frequency, e.g. 10 and 20 Hz give
                                // 15 Hz, and its settling time is ten periods rounded to
                                // milliseconds with a 300 ms floor: 15 Hz gives 667 ms, while 50
                                // Hz gives 200 ms, raised to 300.
                                ExcitationTableData ind = new ExcitationTableData();
                                // average between both frequencies
                                ind.Frequency = (excitationTableDataList[i].Frequency + excitationTableDataList[i - 1].Frequency) / 2.0;

                                // time to achieve till steady state (in ms)
                                // 10 periods of the current frequency
                                ind.SettingTime = Math.Max((int)Math.Round(1000.0 / ind.Frequency * 10), 300);

                                // The estimate uses the lower point of the pair: its frequency,
                                // its excitation amplitude and its measured position amplitude.
                                if (automationData.AutomaticExcitationAmplitude)
                                {
                                    // estimating the needed amplitude acording to results
                                    double amplitude = CalculateAmplitude(automationData.LowFrequency, automationData.HighFrequency, automationData.LowRequiredOutputAmplitude, automationData.HighRequiredOutputAmplitude,
                                                                          ind.Frequency, excitationTableDataList[i - 1].Frequency, identificationOutputDataList[i - 1].PositionAmplitude, excitationTableDataList[i - 1].Amplitude);

                                    // Amplitude must be valid
                                    amplitude = amplitudeValidation.GetValidAmplitude(amplitude, excitationTableDataList[i - 1], generalSetupData, automationData);

                                    ind.Amplitude = amplitude;
                                }
                                else
                                {
                                    ind.Amplitude = excitationTableDataList[i - 1].Amplitude;
                                }

                                res.Add(ind);
                            }
                        }

                        catch (Exception ex)
                        {
                            // Any failure for this pair, including the zero-position-amplitude
                            // exception from CalculateAmplitude, is rewrapped with the index i,
                            // and the outer handler shows that message as is.
                            throw new CalculateAdditionalFrequencies_Exception("Exception occurred while calculating the new frequencies\nAt index " + i + "\n" + ex.Message + "\nPlease contact Cynevex for support");
                        }
                    }
                }
            }
            catch (CalculateAdditionalFrequencies_Exception ex)
            {
                PCSuiteControls.ModalDialogHandler.Instance.Show("Identification", ex.Message, PCSuiteControls.EDialogTheme.CORNFLOWERBLUE);
                throw;
            }
            catch (Exception ex)
            {
                PCSuiteControls.ModalDialogHandler.Instance.Show("Identification", "Exception occurred while calculating the new frequencies\n" + ex.Message + "\nPlease contact Cynevex for support", PCSuiteControls.EDialogTheme.CORNFLOWERBLUE);
                throw;
            }

            return res;
        }

        // Linear regression based on Frequencies to Required Amplitude
        // y=ax+b
        //
        // Output Signal is linear and therefore the ratio requried/current amplitude should be kept.
        public static double CalculateAmplitude(double lowFrequency, double highFrequency, double lowRequiredOutputAmplitude, double highRequiredOutputAmplitude,
                                                double currentFrequency, double previouseFrequency, double currentPositionAmplitude, double previouseAmplitude)
        {
            // if currentPositionAmplitude==0, then we have ConFLt or amplitude is too high
            if (currentPositionAmplitude == 0)
                throw new CalculateAdditionalFrequencies_Exception("Automatic frequency grid: Position amplitude is 0\nMotor didn't move. Identification is aborted.\nRecommended to increase maximal current (or avoid too high frequencies).");

            // Despite its name, slope holds the frequency span; a is the amplitude span divided by
            // it, and stays 0 when both frequencies are equal, which makes the required amplitude
            // constant at lowRequiredOutputAmplitude.
            double slope = highFrequency - lowFrequency;
            double diff = highRequiredOutputAmplitude - lowRequiredOutputAmplitude;
            double a = 0;
            if (slope != 0)
            {
                a = diff / slope;
            }

            double requiredOutputAmplitude = a * (currentFrequency - lowFrequency) + lowRequiredOutputAmplitude;

            double predictedPositionAmplitude = 1;

            // Scales the previous excitation by required over measured output. Example: 10 Hz/2
            // and 110 Hz/12 give a = 0.1, so at 60 Hz the required amplitude is 7; a previous
            // excitation of 100 with measured position amplitude 14 gives 100 * 7 / 14 = 50.
            // predictedPositionAmplitude is 1 and leaves the result unchanged.
            return previouseAmplitude * (requiredOutputAmplitude / currentPositionAmplitude) * predictedPositionAmplitude;
        }
    }

    public class ExitationTableDataComparer : IComparer<ExcitationTableData>
    {
        /// <summary>
        /// Orders entries by ascending Frequency.
        /// </summary>
        public int Compare(ExcitationTableData x, ExcitationTableData y)
        {
            return x.Frequency.CompareTo(y.Frequency);
        }
    }
}
