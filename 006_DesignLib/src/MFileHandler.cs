/*
 * Builds a MATLAB script from the "Design" graph data and the model view model, then writes it to
 * disk together with example resource files. SaveAsMFile appends sections in a fixed order to one
 * StringBuilder: header, plant frequency/gain/phase matrices, the model curve, the model
 * components, and the control parameters with their filters. If the plant lines are inconsistent,
 * an error dialog is shown and nothing is written. WriteToMFile rejects a reserved target name,
 * asks whether resource files already in the target folder should be kept or overwritten, writes
 * the script, copies the resources from PCSuiteData\DesignResources, and reports success or any
 * exception through modal dialogs. Chart lines titled Frequency_0, Gain_0 and Phase_0 are treated
 * as the model curve, and every other line with those prefixes is a plant source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;

using Charter;
using DesignIdentCommon.ModelComponents;
using DesignIdentCommon.ViewModels;
using PCSuiteControls;
using GeneralServices;

namespace DesignLib
{
    /// <summary>
    /// A class in charge of generating a matlab file from a design file
    /// </summary>
    internal static class MFileHandler
    {
        /// <summary>
        /// Title used for every dialog raised by this class.
        /// </summary>
        private const string MsgStr = "M File Handler";
        /// <summary>
        /// WriteToMFile refuses a target whose file name equals this one, compared without regard
        /// to case or folder.
        /// </summary>
        private const string ResMFile = "PostProcessDesignFile.m";
        /// <summary>
        /// Characters stripped from the end of the quoted cell-array lists. For example, "'A', 'B',
        /// " becomes "'A', 'B'", so the closing brace follows the last element directly.
        /// </summary>
        private static readonly char[] _T = { ' ', ',' };

        /// <summary>
        /// Saves design data in a MATLAB file
        /// </summary>
        public static void SaveAsMFile(string mFile, string originalFileName, ModelTabVM modelVM)
        {
            var sb = new StringBuilder();
            // Every section below reads from this single graph data set, so the plant lines, the
            // model curve and the control sets all come from the same object.
            GraphData data = GraphsHandler.Instance["Design"];

            // add header
            sb.AppendLine(@"%");
            sb.AppendLine(@"% Design File Data, M File Format");
            sb.AppendLine(@"%");
            // The "g" format with invariant culture gives a short date plus short time, so the
            // header looks the same on any machine locale.
            sb.AppendLine(@"% Created at: " + DateTime.Now.ToString("g", System.Globalization.CultureInfo.InvariantCulture));
            sb.AppendLine(@"% PCSuite version: " + AssemblyVersionContainer.Version);
            sb.AppendLine(@"% Original AFR file: " + (string.IsNullOrEmpty(originalFileName) ? "none" : originalFileName));
            sb.AppendLine(@"%");

            // add data sources
            sb.AppendLine(@"% Plant data:");
            sb.AppendLine(@"%");
            sb.AppendLine(@"% Frequency in Hz");
            sb.AppendLine(@"% Gain in dB");
            sb.AppendLine(@"% Phase in Degrees");
            sb.AppendLine(@"%");

            // AddDataSources has already shown the error dialog by this point. Returning here
            // means no file is created at all, not even a partial script.
            if (!AddDataSources(sb, data, modelVM.ModelSuggest.AvailablePlants))
            {
                return;   // issue while retrieving values, exit
            }

            // add model graph data
            sb.AppendLine(@"%");
            sb.AppendLine(@"% Model data:");
            sb.AppendLine(@"%");
            // Emits only the legend comments when any of the three model-curve lines is absent.
            AddModelData(sb, data);

            // add factors
            sb.AppendLine(@"%");
            sb.AppendLine(@"% Model components:");
            sb.AppendLine(@"%");
            // Each model component becomes one row of the MATLAB Model matrix, in list order.
            AddFactors(sb, modelVM.MotorFactors);

            // add all control parameters including filters
            sb.AppendLine(@"%");
            sb.AppendLine(@"% Control parameters:");
            sb.AppendLine(@"%");
            AddControlParameters(sb, data);

            // write data to file 'm'
            WriteToMFile(mFile, sb);
        }

        /// <summary>
        /// Adds all predefined data sources - Frequencies, Gains and Phases
        /// </summary>
        /// <returns>True if valid data, False otherwise</returns>
        private static bool AddDataSources(StringBuilder sb, GraphData data, List<int> selectedPlants)
        {
            // the sequence is Frequency1, Gain1, Phase1, Frequency2, Gain2, ... GainN, PhaseN
            var chartData = data.Lines;

            // The _0 lines are excluded because AddModelData emits them as the model curve. The
            // three arrays keep the order of data.Lines, so the i-th frequency, gain and phase
            // line are paired by position, not by their title suffix.
            ChartLine[] freqSources = chartData.Where(d => (d.Title != "Frequency_0") && d.Title.StartsWith("Frequency")).ToArray();
            ChartLine[] gainSources = chartData.Where(d => (d.Title != "Gain_0") && d.Title.StartsWith("Gain")).ToArray();
            ChartLine[] phaseSources = chartData.Where(d => (d.Title != "Phase_0") && d.Title.StartsWith("Phase")).ToArray();

            // A zero count or any mismatch between the three counts is rejected here, before any
            // plant text is appended.
            if ((freqSources.Length == 0) || (freqSources.Length != gainSources.Length)
                || (freqSources.Length != phaseSources.Length))
            {
                ModalDialogHandler.Instance.Show(MsgStr, @"The file is corrupted: number of data sources don't match", EDialogTheme.ERROR_THEME, @"", @"");
                return false;
            }

            // Point counts are taken from the frequency lines only. AddDataSourceRange still uses
            // each gain or phase line's own count when padding.
            List<int> numOfPoints = freqSources.Select(chartDataSource => chartDataSource.Data.Count).ToList();
            sb.AppendLine(string.Format(@"NumberOfPlants = {0}; % total number of plants", freqSources.Length));
            // The joined text ends in a space, and TrimEnd with an empty array removes trailing
            // white space. For example, plants {1, 3} give "1 3 ", which becomes "SelectedPlants =
            // [1 3];". An empty selection gives "SelectedPlants = [];".
            sb.AppendLine(@"SelectedPlants = [" + selectedPlants.Aggregate("", new Func<string, int, string>((s, d) => s + string.Format("{0} ", d))).TrimEnd(new char[] { }) + @"]; % plants that were selected at 'Manage' tab");
            // For example, two plants with 120 and 80 points give "PlantNumOfPoints = [120 80];",
            // which lets MATLAB code ignore the zero padding added below.
            sb.AppendLine(@"PlantNumOfPoints = [" + numOfPoints.Aggregate("", new Func<string, int, string>((s, d) => s + string.Format("{0} ", d))).TrimEnd(new char[] { }) + @"];");

            // add data per source
            int maxLength = numOfPoints.Max();
            // All rows are padded to the longest plant, because every row of a MATLAB matrix must
            // have the same width.
            AddDataSourceRange(sb, freqSources, @"Frequencies", maxLength);
            AddDataSourceRange(sb, gainSources, @"Gains", maxLength);
            AddDataSourceRange(sb, phaseSources, @"Phases", maxLength);

            return true;
        }

        /// <summary>
        /// Writes all points on a single data source
        /// When a data source has less points than the maximum (for some data source) 0 is inserted instead
        /// </summary>
        private static void AddDataSourceRange(StringBuilder sb, ChartLine[] sources, string name, int maxLength)
        {
            sb.AppendLine(@"%");
            // Clearing first prevents a leftover workspace variable of another size from clashing
            // with the row assignments that follow.
            sb.AppendLine("clear " + name + ";");

            for (int i = 0; i < sources.Length; i++)
            {
                int length = sources[i].Data.Count;
                var strParams = new StringBuilder();
                // MATLAB indexing is 1-based, so source i is written as row i + 1.
                strParams.Append(string.Format(@"{0}({1}, 1:{2}) = [", name, i + 1, maxLength));

                for (int j = 0; j < maxLength; j++)
                {
                    // Points past this source's own count are written as 0. For example, with
                    // maxLength 4 and the points [10, 20], the line is "Frequencies(2, 1:4) = [10
                    // 20 0 0];". Invariant culture keeps '.' as the decimal separator.
                    strParams.Append(((j < length) ? sources[i].Data[j] : 0).ToString(System.Globalization.CultureInfo.InvariantCulture));
                    // A separator is written only between values, so no trailing space comes
                    // before "]".
                    if (j < (maxLength - 1))
                    {
                        strParams.Append(@" ");
                    }
                }

                strParams.Append(@"];");
                sb.AppendLine(strParams.ToString());
            }
        }

        /// <summary>
        /// Adds model graph data
        /// </summary>
        private static void AddModelData(StringBuilder sb, GraphData data)
        {
            sb.AppendLine(@"% ModelType:");
            // Legend for the type codes written in the Model rows by AddFactors.
            sb.AppendLine(@"% 1  Gain           1 parameter: PlantGain");
            sb.AppendLine(@"% 2  Integral       1 parameter: Number of Integral");
            sb.AppendLine(@"% 3  Low Pole       1 parameter: low pole frequency in Hz");
            sb.AppendLine(@"% 4  AntiRes        2 parameters: AntiResonance Frequency in Hz , AntiResonance damping in %");
            sb.AppendLine(@"% 5  Resonance      2 parameters: Resonance Frequency in Hz , Resonance damping in %");
            sb.AppendLine(@"% 6  AntiRes + Res  4 parameters: Resonance Frequency in Hz , Resonance damping in %,AntiResonance Frequency in Hz , AntiResonance damping in %");
            sb.AppendLine(@"% 7  LowPass(2nd order filter) 2 parameters: cutoff frequency in Hz, damping in %");
            sb.AppendLine(@"% 8  High Pole      1 parameter: High Pole frequency in Hz");
            sb.AppendLine(@"% 9  Delay          1 parameter: % delay caused by sampling, in seconds");
            sb.AppendLine(@"%");

            var chartData = data.Lines;
            // All three model-curve lines must exist. If any of them is missing, no Model*
            // variables are written.
            var freqData = chartData.FirstOrDefault(d => d.Title == @"Frequency_0");
            var gainData = chartData.FirstOrDefault(d => d.Title == @"Gain_0");
            var phaseData = chartData.FirstOrDefault(d => d.Title == @"Phase_0");

            if ((freqData != null) && (gainData != null) && (phaseData != null))
            {
                // Values are joined with spaces using invariant culture, and the trailing space is
                // removed by TrimEnd with an empty array (white space).
                sb.AppendLine(@"ModelFrequencies = [" + freqData.Data.Aggregate("", new Func<string, double, string>((s, d) => s + string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ", d))).TrimEnd(new char[] { }) + @"];");
                sb.AppendLine(@"ModelGains = [" + gainData.Data.Aggregate("", new Func<string, double, string>((s, d) => s + string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ", d))).TrimEnd(new char[] { }) + @"];");
                sb.AppendLine(@"ModelPhases = [" + phaseData.Data.Aggregate("", new Func<string, double, string>((s, d) => s + string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ", d))).TrimEnd(new char[] { }) + @"];");
            }
        }

        /// <summary>
        /// Adds all model components
        /// </summary>
        private static void AddFactors(StringBuilder sb, List<FactorBase> modelFactors)
        {
            // MATLAB code can use this count to walk the rows of Model.
            sb.AppendLine(string.Format(@"ModelNumberOfComponents = {0};", modelFactors.Count));
            var strModel = new StringBuilder();
            sb.AppendLine(@"clear Model;");
            for (int i = 0; i < modelFactors.Count; i++)
            {
                // One builder is reused for all rows and cleared at the start of each row.
                strModel.Clear();
                // Serialize supplies the numeric row, and its length sets the column range.
                // Components with different parameter counts share one matrix, and MATLAB
                // zero-fills the columns a shorter row does not assign.
                List<double> parameters = modelFactors[i].Serialize();
                strModel.Append(string.Format("Model({0}, 1:{1}) = [", i + 1, parameters.Count));

                for (int j = 0; j < parameters.Count; j++)
                {
                    strModel.Append(parameters[j].ToString(System.Globalization.CultureInfo.InvariantCulture));
                    if (j < (parameters.Count - 1))
                    {
                        strModel.Append(" ");
                    }
                }

                // The tab and '%' turn the component's type and parameter text into a trailing
                // MATLAB comment on the same line.
                strModel.Append("];\t% " + modelFactors[i].TypeStr + ": " + modelFactors[i].ParamsStr);
                sb.AppendLine(strModel.ToString());
            }
        }

        /// <summary>
        /// Adds all control parameters including filters
        /// </summary>
        private static void AddControlParameters(StringBuilder sb, GraphData data)
        {
            // add target design data
            var designs = data.ControlSets.ControlSets;
            // ActiveSet is zero-based here. It is written as designIdx + 1 so it matches MATLAB's
            // 1-based indexing.
            int designIdx = data.ControlSets.ActiveSet;
            sb.AppendLine(string.Format(@"NumOfDesigns = {0};", designs.Count));
            sb.AppendLine(string.Format(@"ActiveDesign = {0};	% '{1}'", designIdx + 1, designs[designIdx].Name));
            // The per-design set count is written as the constant 5, not read from the data.
            sb.AppendLine(string.Format(@"NumOfControlSetsPerDesign = {0}; % PosGain, AccFFW, VelFFW, VelGain, VelKi all have 5 sets;", 5));
            sb.AppendLine(string.Format(@"ActiveControlSet = {0};", designs[designIdx].ActiveSet));

            // print design data
            sb.AppendLine(@"%");
            sb.AppendLine(@"% Designs data:");
            sb.AppendLine(@"%");
            // Names are wrapped in single quotes inside a cell array, and _T strips the final ",
            // ".
            sb.AppendLine(@"DesignNames = {" + designs.Aggregate("", new Func<string, DesignControlSet, string>((s, d) => s + @"'" + d.Name + @"', ")).TrimEnd(_T) + @"};");
            sb.AppendLine(@"DesignDescriptions = {" + designs.Aggregate("", new Func<string, DesignControlSet, string>((s, d) => s + @"'" + d.Description + @"', ")).TrimEnd(_T) + @"};");
            // Sampling rates are formatted with the current culture, unlike most numeric values in
            // this file.
            sb.AppendLine(@"DesignSamplingFreqs = [" + designs.Aggregate("", new Func<string, DesignControlSet, string>((s, d) => s + string.Format("{0} ", d.SamplingRate))).TrimEnd(new char[] { }) + @"];");

            // print all positional gains
            sb.AppendLine(@"%");
            sb.AppendLine(@"clear DesignPosGains");
            for (int i = 0; i < designs.Count; i++)
            {
                // Each design is one row. AggregateParams supplies the space-separated values, and
                // the declared width is the constant 5.
                sb.AppendLine(string.Format(@"DesignPosGains({0}, 1:{1}) = [{2}];", i + 1, 5, AggregateParams(designs[i].PosGainList)));
            }

            // print all acceleration feed forwards
            sb.AppendLine(@"%");
            sb.AppendLine(@"clear DesignAccFFWs");
            for (int i = 0; i < designs.Count; i++)
            {
                sb.AppendLine(string.Format(@"DesignAccFFWs({0}, 1:{1}) = [{2}];", i + 1, 5, AggregateParams(designs[i].AccFFWList)));
            }

            // print all velocity feed forwards
            sb.AppendLine(@"%");
            sb.AppendLine(@"clear DesignVelFFWs");
            for (int i = 0; i < designs.Count; i++)
            {
                sb.AppendLine(string.Format(@"DesignVelFFWs({0}, 1:{1}) = [{2}];", i + 1, 5, AggregateParams(designs[i].VelFFWList)));
            }

            // print all velocity gains
            sb.AppendLine(@"%");
            sb.AppendLine(@"clear DesignVelGains");
            for (int i = 0; i < designs.Count; i++)
            {
                sb.AppendLine(string.Format(@"DesignVelGains({0}, 1:{1}) = [{2}];", i + 1, 5, AggregateParams(designs[i].VelGainList)));
            }

            // print velocity integral gains (KiV's)
            sb.AppendLine(@"%");
            sb.AppendLine(@"clear DesignVelKis");
            for (int i = 0; i < designs.Count; i++)
            {
                sb.AppendLine(string.Format(@"DesignVelKis({0}, 1:{1}) = [{2}];", i + 1, 5, AggregateParams(designs[i].VelKiList)));
            }

            // print all filters
            sb.AppendLine(@"%");
            // Legend for the layout of each filter row written by AddFilters.
            AppendFiltersComment(sb);

            sb.AppendLine(@"%");
            sb.AppendLine(@"clear DesignPosFilters");
            for (int i = 0; i < designs.Count; i++)
            {
                // The design index is passed 1-based. isPos tells TuningLib.PIV.Filter whether the
                // lists hold position or velocity filters.
                AddFilters(sb, @"DesignPosFilters", i + 1, designs[i].PosFiltList, true);
            }

            sb.AppendLine(@"%");
            sb.AppendLine(@"clear DesignVelFilters");
            for (int i = 0; i < designs.Count; i++)
            {
                AddFilters(sb, @"DesignVelFilters", i + 1, designs[i].VelFiltList, false);
            }
        }

        /// <summary>
        /// Aggregates control parameters adding commas where necessary
        /// Also checks that data not nulls (if isn't changes to '0')
        /// </summary>
        private static string AggregateParams(List<string> data)
        {
            // An empty list still yields a single value, so the generated "[...]" is never empty.
            if (data.Count == 0)
            {
                return @"0";
            }

            var strParams = new StringBuilder();
            for (int j = 0; j < data.Count; j++)
            {
                string param = data[j];
                // Null or empty entries become 0, and commas are removed so that a grouped value
                // is not split into several MATLAB elements. For example, ["1,500", "", "2.5"]
                // gives "1500 0 2.5".
                strParams.Append(string.IsNullOrEmpty(param) ? @"0" : param.Replace(@",", @""));
                if (j < (data.Count - 1))
                {
                    strParams.Append(@" ");
                }
            }

            return strParams.ToString();
        }

        /// <summary>
        /// Adds filters
        /// </summary>
        private static void AddFilters(StringBuilder sb, string name, int designIdx, List<List<string>> fl, bool isPos)
        {
            // A design with no filters writes no line, so its slice of the matrix is only filled
            // in if another design has filters.
            if (fl.Count == 0)
            {
                return;
            }

            for (int j = 0; j < fl.Count; j++)
            {
                // A fresh filter object is built for each position j and loaded from its
                // serialized strings before being read.
                var pivFlt = new TuningLib.PIV.Filter(isPos, j);
                pivFlt.Deserialize(fl[j]);

                string isUsedStr = pivFlt.IsUsed ? @"1" : @"0";
                // The returned values follow the IsUsed flag in the row, so the row width is their
                // count plus one.
                List<double> filtParams = pivFlt.GetFiltDefParams(true);  // GridId, RowId, BlockId, FilterType
                string strFiltParams = filtParams.Aggregate("", new Func<string, double, string>((s, d) => s + string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ", d))).TrimEnd(new char[] { });
                // Example: design 2, filter 1, in use, with three values gives
                // "DesignPosFilters(2, 1, 1:4) = [1 a b c];". The filter's own parameter text
                // follows the tab as a MATLAB comment.
                sb.AppendLine(string.Format("{0}({1}, {2}, 1:{3}) = [{4} {5}];\t% {6}", name, designIdx, j + 1, filtParams.Count + 1, isUsedStr, strFiltParams, pivFlt.GetParamsString()));
            }
        }

        /// <summary>
        /// Appends filter comment as is
        /// </summary>
        private static void AppendFiltersComment(StringBuilder sb)
        {
            // Static text only, describing the row layout and the meaning of each parameter for
            // every filter type.
            sb.AppendLine(@"% Note: Filters parameter #1 is 'IsUsed', parameter #2 is filter Type. All parameters are according to the PCSuite");
            sb.AppendLine(@"% [IsUsed - or - Not, FilterType, FilterParameter, FilterParameter, Reserved, Reserved]");
            sb.AppendLine(@"% FilterType each parameter meaning:");
            sb.AppendLine(@"% LPF1 - 1st order Low Pass Filter the par1 is the pole frequency in");
            sb.AppendLine(@"% Hz, par2,3, and 4 aren't applicable.");
            sb.AppendLine(@"%");

            sb.AppendLine(@"% LPF2 - 2nd order Low Pass Filter, par1 is the pole frequency in");
            sb.AppendLine(@"% Hz, par2 is the pole damping ratio.par3, and 4 aren't applicable.");
            sb.AppendLine(@"%");

            sb.AppendLine(@"% LPF3 - 2nd order Low Pass Filter with zero,");
            sb.AppendLine(@"% par1 is the pole frequency in");
            sb.AppendLine(@"% Hz, par2 is the pole damping ratio and par3 is the zero frequency");
            sb.AppendLine(@"%              in Hz.par4 isn't applicable.");
            sb.AppendLine(@"%");

            sb.AppendLine(@"% LDLG1 - 1st order Lead / Lag filter");
            sb.AppendLine(@"% par1 is the lead zero and par2 is the leg pole and");
            sb.AppendLine(@"% all the frequency values are in Hz");
            sb.AppendLine(@"%");

            sb.AppendLine(@"% LDLG2 - 2nd order Lead / Lag filter");
            sb.AppendLine(@"% par1 is the lead first zero , par2");
            sb.AppendLine(@"%              is the lead second zero, par3 is the leg first pole and");
            sb.AppendLine(@"% par4 is the leg second pole all the frequency values are in Hz");
            sb.AppendLine(@"%");

            sb.AppendLine(@"% LDLG1FP - 1st order Lead / Lag filter defined by the frequency at the");
            sb.AppendLine(@"% phase peak / min and the phase level.");
            sb.AppendLine(@"% par1 is the frequency at the phase's peak/min in Hz,");
            sb.AppendLine(@"% par2 in the required phase peak in deg.");
            sb.AppendLine(@"%");

            sb.AppendLine(@"% LDLG2FP - 2nd order Lead / Lag filter defined by the frequencies at");
            sb.AppendLine(@"% the phases peak/ min and the phases level (Approximately)");
            sb.AppendLine(@"% par1 is the 1st frequency at the phase peak / min in Hz,");
            sb.AppendLine(@"% par2 in the required phase peak in deg at the 1st frequency.");
            sb.AppendLine(@"% par3 is the 2nd frequency at the phase peak / min in Hz,");
            sb.AppendLine(@"% par4 in the required phase in deg at the 2nd frequency.");
            sb.AppendLine(@"%");

            sb.AppendLine(@"%");
            sb.AppendLine(@"% NOTCH - Notch filter");
            sb.AppendLine(@"% par1 is the notch frequency in Hz, par2 is");
            sb.AppendLine(@"% the notch depth in dB and par 3 is the Notch width in Hz par4 isn't applicable.");
            sb.AppendLine(@"%");

            sb.AppendLine(@"% CLDLG - Complex Lead / Leg filter.");
            sb.AppendLine(@"% par1 - frequency of the complex zero in Hz, par2 damping");
            sb.AppendLine(@"% ratio of the complex zero, par3 is the frequency of the");
            sb.AppendLine(@"% pole in Hz and par4 is the damping ratio of pole.");
        }

        /// <summary>
        /// Writes designs list data to text
        /// </summary>
        private static void WriteToMFile(string mFile, StringBuilder sb)
        {
            // Only the file name is compared, so the reserved name is rejected in any folder and
            // in any letter case.
            if (ResMFile.Equals(Path.GetFileName(mFile), StringComparison.InvariantCultureIgnoreCase))
            {
                ModalDialogHandler.Instance.Force(MsgStr, @"M file name must bu other than 'PostProcessDesignFile.m'", EDialogTheme.ERROR_THEME);
                return;
            }

            try
            {
                // get all files in resource folder, prepare array
                List<string> files = Directory.GetFiles(@"PCSuiteData\DesignResources", "*.*").ToList();
                var filesToOverwrite = new List<string>();

                // prepare list of existing files
                string resourceFolder = Path.GetDirectoryName(mFile);
                foreach (var file in files)
                {
                    // The target path is built by joining the script's folder and the resource's
                    // file name with a backslash.
                    string fileToOverwrite = resourceFolder + @"\" + Path.GetFileName(file);
                    if (File.Exists(fileToOverwrite))
                    {
                        filesToOverwrite.Add(fileToOverwrite);
                    }
                }

                // overwrite?
                bool overwrite = false;
                // The prompt appears only when at least one resource already exists in the target
                // folder. Otherwise overwrite stays false, which does not matter because every
                // copy target is missing.
                if (filesToOverwrite.Count > 0)
                {
                    // The message lists the file names only, one per line after the heading.
                    string message = filesToOverwrite.Aggregate("The following resource files exist:\n", (curr, next) => curr + ("\n" + Path.GetFileName(next)));

                    var sel = ModalDialogHandler.Instance.ShowYesNoCancel(MsgStr, message, EDialogTheme.ERROR_THEME, @"Skip", @"Overwrite", @"Cancel");
                    if (sel == EButtons.CANCEL)
                    {
                        return;
                    }

                    // The code treats EButtons.NO as the Overwrite choice. Any other non-cancel
                    // answer keeps the existing files and copies only the missing ones.
                    overwrite = sel == EButtons.NO;
                }

                // write to the main file
                using (var sw = new StreamWriter(mFile, false))
                {
                    sw.Write(sb);
                }

                // copy resource files
                string resStr = @"";
                foreach (var file in files)
                {
                    string fileName = Path.GetFileName(file);
                    // Every resource name is listed in the notice, including those skipped because
                    // they already existed.
                    resStr += fileName + @", ";
                    string fileToOverwrite = resourceFolder + @"\" + fileName;
                    // Existing files are replaced only when the user chose Overwrite. Missing
                    // files are always copied.
                    if (overwrite || !File.Exists(fileToOverwrite))
                    {
                        File.Copy(file, fileToOverwrite, true);
                    }
                }

                // notify the user
                string notifyStr = @"The PC Suite created additional files as example for the analysis of a design file in Matlab: " + resStr.TrimEnd(',', ' ') + "\n";
                string additionalInfo = @"The files were placed together with your saved design M file. Please use these files to learn how to use our Matlab Design files.";
                ModalDialogHandler.Instance.Force(MsgStr, notifyStr + "\n" + additionalInfo, EDialogTheme.SUCCESS_THEME);
            }
            catch (Exception ex)
            {
                // Any exception, from listing, writing or copying, is shown with its full text. If
                // copying fails, the script may already have been written.
                ModalDialogHandler.Instance.Show(MsgStr, string.Format("Failed generating Matlab script\n{0}", ex), EDialogTheme.ERROR_THEME, @"", @"");
            }
        }
    }
}
