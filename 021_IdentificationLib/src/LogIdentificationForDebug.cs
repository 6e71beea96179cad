/*
 * Writes a plain-text log of one identification run. The constructor creates the file in the
 * identification output directory, names it from the start time, and writes the setup, protection
 * and automation parameters. StartCycle, LogSingleFrequency, Log, LogResults and WriteLine append
 * to it during the run, and Close writes the end status and closes it. Every write from a public
 * method passes a check that the writer exists and its stream can still be written, so calls made
 * after Close write nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IdentificationLib
{
    public class LogIdentificationForDebug
    {
        /// <summary>
        /// Opened in the constructor and closed only by Close; every other method only appends.
        /// </summary>
        readonly StreamWriter _FileWriter;

        #region cTor +  Setup
        public LogIdentificationForDebug(string fwVersion, string hwVersion, string axis, DateTime startTime, GeneralSetupData genData, ProtectionsData protData, AutomationData autoData)
        {
            try
            {
                // The file name uses startTime, while the Date and Time line below uses the
                // current time at the moment the constructor runs.
                string path = WriteAfrFile.GetIdentOutputDir() + "IdentificationData_" + GeneralServices.CommonStrings.ToFileNameDT(startTime) + "_LOG.txt";
                // StreamWriter(path) creates the file, or overwrites an existing file with the
                // same name.
                _FileWriter = new StreamWriter(path);

                _FileWriter.WriteLine("Identification parameters:");
                _FileWriter.WriteLine("===================================================================\n");
                _FileWriter.WriteLine("PCSuite version:\t{0}", GeneralServices.AssemblyVersionContainer.Version);
                _FileWriter.WriteLine("DSP FW version:\t\t{0}", fwVersion);
                _FileWriter.WriteLine("HW version:\t\t\t{0}", hwVersion);
                _FileWriter.WriteLine("Axis:\t\t\t\t{0}", axis);
                _FileWriter.WriteLine("Date and Time:\t\t{0}\n", DateTime.Now);

                _FileWriter.WriteLine("GeneralData:");
                _FileWriter.WriteLine("\tBiasToAddToExcitation = {0}, NumberOfPeriodsToAnalyze = {1}, NumberOfPoitsPerPeriod = {2}", genData.BiasToAddToExcitation, genData.NumberOfPeriodsToAnalyze, genData.NumberOfPoitsPerPeriod);
                _FileWriter.WriteLine("\tMinimalExcitationAmplitude = {0}, MaximalExcitationAmplitude = {1}", genData.MinimalExcitationAmplitude, genData.MaximalExcitationAmplitude);
                _FileWriter.WriteLine("\tEstimationType = {0}, OpenLoopExtractingType = {1}", genData.EstimationType, genData.OpenLoopExtractingType);

                _FileWriter.WriteLine("\nProtectionsData:");
                _FileWriter.WriteLine("\tMinimalOutputAmplitude = {0}, MaximalOutputAmplitude = {1}", protData.MinimalOutputAmplitude, protData.MaximalOutputAmplitude);
                _FileWriter.WriteLine("\tMaximalPositionError = {0}, MaximalVelocityError = {1}", protData.MaximalPositionError, protData.MaximalVelocityError);

                _FileWriter.WriteLine("\nAutomationData:");
                // Each of the three automation options is logged on its own: an enabled one writes
                // a tab-indented block of its settings, and a disabled one writes a single
                // unindented line.
                if (autoData.AutomaticExcitationAmplitudeByResultsQuality)
                {
                    _FileWriter.WriteLine("\tAutomaticExcitationAmplitudeByResultsQuality:");
                    _FileWriter.WriteLine("\tNoiseQualityUpperThreshold = {0}", autoData.NoiseQualityUpperThreshold);
                    _FileWriter.WriteLine("\tHarmonicQualityUpperThreshold = {0}", autoData.HarmonicQualityUpperThreshold);
                    _FileWriter.WriteLine("\tAmplitudeAdditionInEachTrial = {0}", autoData.AmplitudeAdditionInEachTrial);
                    _FileWriter.WriteLine("\tNumberOfAdditionalTrials = {0}", autoData.NumberOfAdditionalTrials);
                    _FileWriter.WriteLine("\tIsRecordTheLastResultEvenIfItsStillBad = {0}", autoData.IsRecordTheLastResultEvenIfItsStillBad);
                    _FileWriter.WriteLine("\tIsStopIdentificationAndAlarmAboutFailure = {0}", autoData.IsStopIdentificationAndAlarmAboutFailure);
                }
                else
                {
                    _FileWriter.WriteLine("AutomaticExcitationAmplitudeByResultsQuality is disabled");
                }

                if (autoData.AutomaticExcitationAmplitude)
                {
                    _FileWriter.WriteLine("\tAutomaticExcitationAmplitude:");
                    _FileWriter.WriteLine("\tLowFrequency = {0}", autoData.LowFrequency);
                    _FileWriter.WriteLine("\tLowRequiredOutputAmplitude = {0}", autoData.LowRequiredOutputAmplitude);
                    _FileWriter.WriteLine("\tHighFrequency = {0}", autoData.HighFrequency);
                    _FileWriter.WriteLine("\tHighRequiredOutputAmplitude = {0}", autoData.HighRequiredOutputAmplitude);
                    _FileWriter.WriteLine("\tMaximalAllowedAmplitudeChange = {0}", autoData.MaximalAllowedAmplitudeChange);
                }
                else
                {
                    _FileWriter.WriteLine("AutomaticExcitationAmplitude is disabled");
                }

                if (autoData.AutomaticFrequencyGrid)
                {
                    _FileWriter.WriteLine("\tAutomaticFrequencyGrid:");
                    _FileWriter.WriteLine("\tAdditionalCycle = {0}", autoData.AdditionalCycle);
                    _FileWriter.WriteLine("\tMaximalGainChange = {0}", autoData.MaximalGainChange);
                    _FileWriter.WriteLine("\tMaximalPhaseChange = {0}", autoData.MaximalPhaseChange);
                }
                else
                {
                    _FileWriter.WriteLine("AutomaticFrequencyGrid is disabled");
                }
                _FileWriter.WriteLine("===================================================================\n");
            }
            catch (Exception ex)
            {
                // A failure while opening the file or writing the header shows a dialog and
                // rethrows, so the constructor fails and no logger reaches the caller.
                PCSuiteControls.ModalDialogHandler.Instance.Show("Identification", "Exception occurred while writing output data to file\n" + ex.Message + "\nPlease contact Cynevex for support");
                throw;
            }
        }

        public void Close(string errorText = "No Error")
        {
            // The status line gets "No Error" when the caller passes no text. After the first call
            // the stream is closed, so this check makes later calls do nothing.
            if (_FileWriter != null && _FileWriter.BaseStream != null && _FileWriter.BaseStream.CanWrite)
            {
                _FileWriter.WriteLine("Identification ended.");
                _FileWriter.WriteLine("Time: {0}", DateTime.Now);
                _FileWriter.WriteLine("Status: {0}", errorText);
                _FileWriter.WriteLine("===================================================================\n");
                _FileWriter.Close();
            }
        }

        public void StartCycle(int cycleNumber)
        {
            if (_FileWriter == null || _FileWriter.BaseStream == null || !_FileWriter.BaseStream.CanWrite)
                return;
            // cycleNumber is zero-based, so StartCycle(0) writes "Starting cycle 1"; Log shows
            // cycle numbers the same way.
            _FileWriter.WriteLine("Starting cycle {0}", cycleNumber + 1);
            _FileWriter.WriteLine("Time: {0}", DateTime.Now);
            _FileWriter.WriteLine("(Output Data order: Gain, Phase, PositionAmplitude, HarmonicsQuality, NoiseQuality)");
            _FileWriter.WriteLine("===================================================================\n");
        }
        #endregion

        /// <summary>
        /// Index of the last frequency whose header LogSingleFrequency wrote. Consecutive calls
        /// with the same index, such as repeated amplitude trials, are grouped under one header.
        /// </summary>
        int _PrevFreq = -1;

        public void Log(int cycleNumber, List<ExcitationTableData> masterExcitationTableDataList, List<ExcitationTableData> cycleExcitationTableDataList, List<IdentOutputData> masterIdentificationOutputDataList, List<IdentOutputData> cycleIdentificationOutputDataList)
        {
            if (_FileWriter == null || _FileWriter.BaseStream == null || !_FileWriter.BaseStream.CanWrite)
                return;
            _FileWriter.WriteLine("===================================================================");
            _FileWriter.WriteLine("End of Cycle {0}, Summary of results:\n", cycleNumber + 1);
            _FileWriter.WriteLine("Table points when entering this cycle:");
            // In cycle 0 the master output list is replaced by the cycle's outputs, only inside
            // this method. The first report therefore pairs the master points with the results
            // just measured.
            if (cycleNumber == 0)
                masterIdentificationOutputDataList = cycleIdentificationOutputDataList;

            WriteFreqListReport(masterExcitationTableDataList, masterIdentificationOutputDataList);

            // Cycle 0 ends after that single report. Later cycles also list what the cycle added,
            // or write a notice when the cycle excitation list is null.
            if (cycleNumber == 0)
            {
                _FileWriter.WriteLine("===================================================================\n\n");
                return;
            }
            if (cycleExcitationTableDataList == null)
                _FileWriter.WriteLine("\n\nNo Excitation table points added in this cycle!!!");
            else
            {
                _FileWriter.WriteLine("\n\nTable points added in this cycle:");
                WriteFreqListReport(cycleExcitationTableDataList, cycleIdentificationOutputDataList);
            }
            _FileWriter.WriteLine("===================================================================\n\n");
        }

        public void LogSingleFrequency(int frequencyIndex, ExcitationTableData excitationTableData, IdentOutputData identificationOutputData)
        {
            if (_FileWriter == null || _FileWriter.BaseStream == null || !_FileWriter.BaseStream.CanWrite)
                return;
            // The initial value is -1, so the first call always writes the header.
            if (_PrevFreq != frequencyIndex)
            {
                _PrevFreq = frequencyIndex;
                // The number shown is frequencyIndex + 1, and the frequency is written with three
                // decimals.
                _FileWriter.WriteLine("Frequency {0}: {1:F3}Hz ", (frequencyIndex + 1), excitationTableData.Frequency);
            }
            // Written without a line break; the output values or the no-output notice that follow
            // complete the line with their own newline.
            _FileWriter.Write("{0:F3} mA, \t{1} ms\t=>\t", excitationTableData.Amplitude, excitationTableData.SettingTime);
            if (identificationOutputData == null)
            {
                _FileWriter.Write("No output data!!!\n");
                return;
            }
            _FileWriter.Write("{0}db\t{1}deg\t{2}counts\t{3}%\t{4}%\n",
                identificationOutputData.Gain,
                identificationOutputData.Phase,
                identificationOutputData.PositionAmplitude,
                identificationOutputData.HarmonicsQuality,
                identificationOutputData.NoiseQuality);
        }

        public void WriteLine(string line)
        {
            if (_FileWriter == null || _FileWriter.BaseStream == null || !_FileWriter.BaseStream.CanWrite)
                return;
            _FileWriter.WriteLine(line);
        }

        /// <summary>
        /// Aggregate starts from the label and appends each value at three decimals followed by a
        /// comma. For example, Frequency values 1 and 2.5 give "Frequencies: 1.000, 2.500, " with
        /// the trailing separator kept. The strings are built even when WriteLine then writes
        /// nothing.
        /// </summary>
        public void LogResults(string header, IdentResults ir)
        {
            WriteLine("\n" + header);
            string fOut = ir.Frequency.Aggregate("Frequencies: ", (c, f) => string.Format("{0}{1:F3}, ", c, f));
            string gOut = ir.Gain.Aggregate("Gains: ", (c, g) => string.Format("{0}{1:F3}, ", c, g));
            string pOut = ir.Phase.Aggregate("Phases: ", (c, p) => string.Format("{0}{1:F3}, ", c, p));
            WriteLine(fOut);
            WriteLine(gOut);
            WriteLine(pOut);
        }

        /// <summary>
        /// Pairs inData[i] with outData[i] by index. A null or empty outData marks every row as
        /// having no output, and a row past the end of outData is flagged as a logger error. A null
        /// entry prints None for all five values. Only Log calls this method, after its own stream
        /// check, so it has no check of its own.
        /// </summary>
        void WriteFreqListReport(List<ExcitationTableData> inData, List<IdentOutputData> outData)
        {   
            for (int i = 0; i < inData.Count; i++)
            {
                ExcitationTableData ed = inData[i];
                _FileWriter.Write("Input:\t{0:F3} Hz\t{1:F3} mA", ed.Frequency, ed.Amplitude);
                if (outData == null || outData.Count == 0)
                    _FileWriter.Write("\t=>\tNo Output values!!!");
                else
                {
                    if (i >= outData.Count)
                        _FileWriter.Write("\tLogger ERROR!!!");
                    else
                    {
                        IdentOutputData od = outData[i];
                        if (od == null)
                        {
                            _FileWriter.Write("\t=>\tNone\tNone\tNone\tNone\tNone");
                            // The continue skips the line break at the end of the loop, so it is
                            // written here.
                            _FileWriter.WriteLine("");
                            continue;
                        }
                        else
                            _FileWriter.Write("\t=>\t{0} db \t{1} deg\t{2} counts\t{3}%\t{4}%\n",
                            od.Gain,
                            od.Phase,
                            od.PositionAmplitude,
                            od.HarmonicsQuality,
                            od.NoiseQuality);
                    }
                }
                _FileWriter.WriteLine("");
            }
        }
    }
}
