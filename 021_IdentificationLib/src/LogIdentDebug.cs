/*
 * Writes a plain-text trace of one identification run. The constructor opens the file and writes
 * the run parameters. During the run, StartCycle, LogSingleFrequency for each attempt, Log at each
 * cycle end, and LogResults or WriteLine add text, and Close writes the trailer. Every write goes
 * through the one StreamWriter. Each public method first checks that its stream can still be
 * written, so calls made after Close write nothing instead of throwing.
 */
using GeneralServices;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.IO;
using Charter;
using DesignIdentCommon;
using QualaTix;

namespace IdentificationLib
{
    public class LogIdentDebug
    {
        /// <summary>
        /// Owned by this log and opened in the constructor; Close writes the trailer and closes it.
        /// </summary>
        private readonly StreamWriter _FileWriter;
        /// <summary>
        /// Index of the frequency whose header was last written. It starts at -1, so the first
        /// call always writes the header.
        /// </summary>
        private int _PrevFreq = -1;

        /// <summary>
        /// Log constructor
        /// </summary>
        /// <param name="p">Run params</param>
        /// <param name="fwVersion">FW version from Target</param>
        /// <param name="hwVersion">HW version from Target</param>
        public LogIdentDebug(RunSinusIdentParams p, String fwVersion, String hwVersion, DateTime startTime, string axis)
        {
	        GeneralSetupData generalSetup = p.GeneralSetup;
	        ProtectionsData protections = p.Protections;
	        AutomationData automation = p.Automations;

            try
            {
                // The name is the identification file name for this start time and axis with
                // _LOG.txt appended. StreamWriter replaces any existing file of that name.
                string fileName = WriteAfrFile.IdentFileName(startTime, axis) + "_LOG.txt";
                _FileWriter = new StreamWriter(fileName);
                _FileWriter.WriteLine("Identification parameters:");
                _FileWriter.WriteLine("===================================================================\n");
                _FileWriter.WriteLine("PCSuite version:\t{0}", AssemblyVersionContainer.Version);
                _FileWriter.WriteLine("DSP FW version:\t\t{0}", fwVersion);
                _FileWriter.WriteLine("HW version:\t\t\t{0}", hwVersion);
                _FileWriter.WriteLine("Axis:\t\t\t\t{0}", p.Axis);
                // The header records the current time at creation, not startTime.
                _FileWriter.WriteLine("Date and Time:\t\t{0}\n", DateTime.Now);

		        _FileWriter.WriteLine("GeneralData:");
		        _FileWriter.WriteLine("\tBiasToAddToExcitation = {0}, NumberOfPeriodsToAnalyze = {1}, NumberOfPoitsPerPeriod = {2}",
			        generalSetup.BiasToAddToExcitation, generalSetup.NumberOfPeriodsToAnalyze, generalSetup.NumberOfPoitsPerPeriod);
		        _FileWriter.WriteLine("\tMinimalExcitationAmplitude = {0}, MaximalExcitationAmplitude = {1}",
			        generalSetup.MinimalExcitationAmplitude, generalSetup.MaximalExcitationAmplitude);

                _FileWriter.WriteLine("\nProtectionsData:");
                _FileWriter.WriteLine("\tMinimalOutputAmplitude = {0}, MaximalOutputAmplitude = {1}",
                    protections.MinimalOutputAmplitude, protections.MaximalOutputAmplitude);
                _FileWriter.WriteLine("\tMaximalPositionError = {0}, MaximalVelocityError = {1}",
                    protections.MaximalPositionError, protections.MaximalVelocityError);
		
		        _FileWriter.WriteLine("\nAutomationData:");
                // Each automation block lists its settings only when enabled. A disabled block
                // writes one line instead, without the leading tab.
                if (automation.AutomaticExcitationAmplitudeByResultsQuality)
                {
                    _FileWriter.WriteLine("\tAutomaticExcitationAmplitudeByResultsQuality:");
                    _FileWriter.WriteLine("\tNoiseQualityUpperThreshold = {0}", automation.NoiseQualityUpperThreshold);
                    _FileWriter.WriteLine("\tHarmonicQualityUpperThreshold = {0}", automation.HarmonicQualityUpperThreshold);
                    _FileWriter.WriteLine("\tAmplitudeAdditionInEachTrial = {0}", automation.AmplitudeAdditionInEachTrial);
                    _FileWriter.WriteLine("\tNumberOfAdditionalTrials = {0}", automation.NumberOfAdditionalTrials);
                    _FileWriter.WriteLine("\tIsRecordTheLastResultEvenIfItsStillBad = {0}", automation.IsRecordTheLastResultEvenIfItsStillBad);
                    _FileWriter.WriteLine("\tIsStopIdentificationAndAlarmAboutFailure = {0}", automation.IsStopIdentificationAndAlarmAboutFailure);
                }
                else
                {
                    _FileWriter.WriteLine("AutomaticExcitationAmplitudeByResultsQuality is disabled");
                }

                if (automation.AutomaticExcitationAmplitude)
                {
                    _FileWriter.WriteLine("\tAutomaticExcitationAmplitude:");
                    _FileWriter.WriteLine("\tLowFrequency = {0}", automation.LowFrequency);
                    _FileWriter.WriteLine("\tLowRequiredOutputAmplitude = {0}", automation.LowRequiredOutputAmplitude);
                    _FileWriter.WriteLine("\tHighFrequency = {0}", automation.HighFrequency);
                    _FileWriter.WriteLine("\tHighRequiredOutputAmplitude = {0}", automation.HighRequiredOutputAmplitude);
                    _FileWriter.WriteLine("\tMaximalAllowedAmplitudeChange = {0}", automation.MaximalAllowedAmplitudeChange);
                }
                else
                {
                    _FileWriter.WriteLine("AutomaticExcitationAmplitude is disabled");
                }
                
                if (automation.AutomaticFrequencyGrid)
                {
                    _FileWriter.WriteLine("\tAutomaticFrequencyGrid:");
                    _FileWriter.WriteLine("\tAdditionalCycle = {0}", automation.AdditionalCycle);
                    _FileWriter.WriteLine("\tMaximalGainChange = {0}", automation.MaximalGainChange);
                    _FileWriter.WriteLine("\tMaximalPhaseChange = {0}", automation.MaximalPhaseChange);
                }
                else
                {
                    _FileWriter.WriteLine("AutomaticFrequencyGrid is disabled");
                }

                _FileWriter.WriteLine("===================================================================\n");
            }
            catch (Exception ex)
            {
                // Any failure, from opening the file or from a write, is shown to the user as a
                // warning and then rethrown, so the constructor never returns a half-built log.
                string message = "Error writing output data to file:\n" + ex.Message + "\n" + CommonStrings.ContactForSupport; 
                ModalDialogHandler.Instance.Show(DI_Str.IdentStrL, message, EDialogTheme.Warning, "", "");
                throw;
            }
            
        }

        /// <summary>
        /// Writes the end time and status text, then closes the writer. A second call finds the
        /// stream closed and returns.
        /// </summary>
        public void Close(string errorText = "No Error")
        {
            if (_FileWriter == null || _FileWriter.BaseStream == null || !_FileWriter.BaseStream.CanWrite)
                return;

            _FileWriter.WriteLine("Identification ended.");
	        _FileWriter.WriteLine("Time: {0}", DateTime.Now);
            _FileWriter.WriteLine("Status: {0}", errorText);
	        _FileWriter.WriteLine("===================================================================\n");
            _FileWriter.Close();
        }

        public void StartCycle(int cycleNumber)
        {
            if (_FileWriter == null || _FileWriter.BaseStream == null || !_FileWriter.BaseStream.CanWrite)
                return;

            // cycleNumber is zero-based and shown one-based, so cycle 0 prints as "Starting cycle
            // 1".
            _FileWriter.WriteLine("Starting cycle {0}", cycleNumber + 1);
            _FileWriter.WriteLine("Time: {0}", DateTime.Now);
            // The column order announced here is the order WriteOutput prints.
            _FileWriter.WriteLine("(Output Data order: Gain, Phase, PositionAmplitude, HarmonicsQuality, NoiseQuality)");
            _FileWriter.WriteLine("===================================================================\n");
        }

        /// <summary>
        /// Writes the end-of-cycle summary: first the table as it stood on entering the cycle,
        /// then, for later cycles, the points this cycle added.
        /// </summary>
        public void Log(int cycleNumber, List<ExcitationTableData> masterExcitationTableDataList, List<ExcitationTableData> cycleExcitationTableDataList, 
                        List<ReadIdentificationOutput> masterIdentificationOutputDataList, List<ReadIdentificationOutput> cycleIdentificationOutputDataList)

        {
            if (_FileWriter == null || _FileWriter.BaseStream == null || !_FileWriter.BaseStream.CanWrite)
                return;

            _FileWriter.WriteLine("===================================================================");
            _FileWriter.WriteLine("End of Cycle {0}, Summary of results:\n", cycleNumber + 1);

            _FileWriter.WriteLine("Table points when entering this cycle:");
            if (cycleNumber == 0)
            {
                // For the first cycle the entry table is paired with the outputs just measured.
                // The reassignment changes only the local parameter.
                masterIdentificationOutputDataList = cycleIdentificationOutputDataList;
            }
            WriteFreqListReport(masterExcitationTableDataList, masterIdentificationOutputDataList);

            // The first cycle has no separate added points, so its summary ends after the entry
            // table.
            if (cycleNumber == 0)
            {
                _FileWriter.WriteLine("===================================================================\n\n");
               return;
            }
            // A null list means no points were added. An empty list instead prints the heading
            // with no rows.
            if (cycleExcitationTableDataList == null)
            {
                _FileWriter.WriteLine("\n\nNo Excitation table points added in this cycle!!!");
            }
            else
            {
                _FileWriter.WriteLine("\n\nTable points added in this cycle:");
                WriteFreqListReport(cycleExcitationTableDataList, cycleIdentificationOutputDataList);
            }
            _FileWriter.WriteLine("===================================================================\n\n");
        }

        /// <summary>
        /// Writes one attempt at a frequency. A header line is written when the frequency changes,
        /// then the amplitude and settling time, followed by the results on the same line.
        /// </summary>
        public void LogSingleFrequency(int frequencyIndex, ExcitationTableData excitationTableData, ReadIdentificationOutput identificationOutputData)
        {
            if (_FileWriter == null || _FileWriter.BaseStream == null || !_FileWriter.BaseStream.CanWrite)
                return;

            // A header is written only when the index changes: calls with indices 0, 0, 1, 1
            // print headers for 0 and 1.
            if (_PrevFreq != frequencyIndex)
            {
                _PrevFreq = frequencyIndex;
                _FileWriter.WriteLine($"Frequency {frequencyIndex + 1}: {excitationTableData.Frequency:F3}Hz ");
            }
            
            // Written without a newline; the line is completed either by the missing-data message
            // or by WriteOutput.
            _FileWriter.Write($"{excitationTableData.Amplitude:F3} mA, \t{excitationTableData.SettingTime} ms\t=>\t");
            if (identificationOutputData == null)
            {
                _FileWriter.WriteLine("No output data!!!");
                return;
            }
            WriteOutput(identificationOutputData, "");
        }

        public void WriteLine(string line)
        {
            if (_FileWriter != null && _FileWriter.BaseStream != null && _FileWriter.BaseStream.CanWrite)
            {
                _FileWriter.WriteLine(line);
            }
        }

        /// <summary>
        /// Writes the frequencies, then motor gains and phases, then load gains and phases when a
        /// load exists. The motor label prefix is added only when a load exists, so single-source
        /// results carry no prefix.
        /// </summary>
        public void LogResults(string header, IdentResults ir)
        {
            WriteLine("\n" + header);

            string dse = ir.HasLoad ? IdentHelper.Motor + ": " : "";

            var freq = $"Frequencies: " + String.Join(", ", ir.Frequency);
            var gain = $"{dse} Gains: " + String.Join(", ", ir.Motor.Gain);
            var phase = $"{dse} Phases: " + String.Join(", ", ir.Motor.Phase);

            WriteLine(freq);
            WriteLine(gain);
            WriteLine(phase);

            if (ir.HasLoad)
            {
                gain = $"{IdentHelper.Load} Gains: " + String.Join(", ", ir.Load.Gain);
                phase = $"{IdentHelper.Load} Phases: " + String.Join(", ", ir.Load.Phase);
                WriteLine(gain);
                WriteLine(phase);
            }
        }

        /// <summary>
        /// Writes one input row per table point and pairs it with the output at the same index.
        /// </summary>
        private void WriteFreqListReport(List<ExcitationTableData> inData, List<ReadIdentificationOutput> outData)
        {
            for (int i = 0; i < inData.Count; i++)
            {
                var excitationTableItem = inData[i];
                _FileWriter.Write($"Input:\t{excitationTableItem.Frequency:F3} Hz\t{excitationTableItem.Amplitude:F3} mA");
                // Missing or empty outputs mark every row. An output list shorter than the table
                // marks only the rows past its end: with 5 points and 3 outputs, rows 4 and 5 get
                // the logger error text.
                if (outData == null || outData.Count == 0)
                {
                    _FileWriter.WriteLine("\t=>\tNo Output values!!!");
                    continue;
                }
                if (i >= outData.Count)
                {
                    _FileWriter.WriteLine("\tLogger ERROR!!!");
                    continue;
                }
                var identificationOutputData = outData[i];
                if (identificationOutputData == null)
                {
                    // Five None columns keep the row aligned with the five-column output order.
                    _FileWriter.WriteLine("\t=>\tNone\tNone\tNone\tNone\tNone");
                    continue;
                }
                WriteOutput(identificationOutputData, "\t=>\t");
            }
        }

        /// <summary>
        /// Prints the motor results on one line and, when a load exists, the load results on the
        /// next, both prefixed by pre. Output values use default formatting, unlike the
        /// three-decimal inputs.
        /// </summary>
        private void WriteOutput(ReadIdentificationOutput identificationOutputData, string pre)
        {
            var outputData = identificationOutputData.CycleOutputMotor;
            var lse = identificationOutputData.HasLoad ? IdentHelper.Motor + ": " : "";
            _FileWriter.WriteLine(
                $"{pre}{lse}{outputData.Gain} db \t{outputData.Phase} deg\t{outputData.PositionAmplitude} counts\t{outputData.HarmonicsQuality}%\t{outputData.NoiseQuality}%");
            if (identificationOutputData.HasLoad)
            {
                outputData = identificationOutputData.CycleOutputLoad;
                _FileWriter.WriteLine($"{pre}{IdentHelper.Load}: {outputData.Gain} db \t{outputData.Phase} deg\t{outputData.PositionAmplitude} counts\t{outputData.HarmonicsQuality}%\t{outputData.NoiseQuality}%");
            }
        }
    }
}
