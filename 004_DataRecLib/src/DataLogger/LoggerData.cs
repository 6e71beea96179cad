/*
 * Stores data logger packets in memory and moves them between the controller stream, CSV files and
 * graph files. Initialize fixes the parameter list, gives each parameter a group from its slot
 * (five slots per group) and derives the packet cap; AppendData then parses comma-separated packet
 * batches into LogEntries on the UI dispatcher, dropping the oldest entry once the cap is reached.
 * SaveCSV and SaveAGF write the stored entries, the latter optionally thinning them through a
 * SaveAgfParams dialog. LoadCSV rebuilds the slot layout from a CSV header and feeds each row back
 * through AppendData, so Initialize must run before data arrives. The gap and parameter names are
 * static, so they are shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using SyvaZo;
using Charter;
using GeneralServices;
using CommonStrings = GeneralServices.CommonStrings;

namespace DataRecLib.DataLogger
{
    public class LoggerData
    {
        internal const string LoggerStartTime = "Logging start time:\t";
        internal const string LoggerVersion = "Logger Version";
        internal const int LoggerVerByTime = 1;
        internal const int HeaderStart = 4;

        private static readonly char[] _CommaSeparator = { ',' };

        /// <summary>
        /// Changed only on the UI thread through _ForDispatcher, so bound views can observe it.
        /// </summary>
        public ObservableCollection<LogEntry> LogEntries { get; } = new ObservableCollection<LogEntry>();

        public Action<string> OnError { get; set; }

        public uint LastPacketId { get; private set; }

        public int NumOfLoggedPackets => LogEntries.Count;

        public int MaxPacketsToLog { get; private set; } = 1000;

        internal static double LogGapMs { get; private set; }

        /// <summary>
        /// Null until Initialize and again after Clear; AppendData ignores input while it is null.
        /// </summary>
        internal static List<string> LogParams { get; private set; }

        private int _SamplingRate;

        private int _CtrlrType;

        private string _CtrlrFwVersion;

        /// <summary>
        /// One-based group number for each entry of LogParams, at the same index.
        /// </summary>
        private List<int> _ParamsGroup;

        /// <summary>
        /// Created on the constructing thread only to reach that thread's dispatcher from packet
        /// callbacks.
        /// </summary>
        private readonly TextBox _ForDispatcher = new TextBox();

        #region Save data

        public void Initialize(string[] allParams, double logGapMs)
        {
            LogGapMs = logGapMs;
            LogParams = new List<string>();
            _ParamsGroup = new List<int>();
            _SamplingRate = CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            _CtrlrType = CommAPIWrapper.IdentityContainer.ProductType;
            _CtrlrFwVersion = CommAPIWrapper.IdentityContainer.FirmwareVersionStr;
            // Empty slots are skipped but still count toward the group, so slot 7 lands in group 2
            // even when slots 5 and 6 are empty.
            for (var i = 0; i < allParams.Length; i++)
            {
                if (!string.IsNullOrEmpty(allParams[i]))
                {
                    var group = i / 5;
                    LogParams.Add(allParams[i]);
                    _ParamsGroup.Add(group + 1);
                }
            }
            // The cap shrinks as parameters grow: with 8 parameters it is 10000 * 4000 / 8 =
            // 5,000,000 packets; with none it is 0.
            MaxPacketsToLog = LogParams.Count > 0 ? 10000 * 4000 / LogParams.Count : 0;
        }

        public void AppendData(string rawData)
        {
            if (LogParams == null)
            {
                return;
            }
            // The input is a count, then each packet as an ID followed by its values, then one
            // trailing field; e.g. "2,10,5,6,11,7,8,0" has 8 fields, so each packet takes (8 - 2)
            // / 2 = 3 fields: ID 10 with 5,6 and ID 11 with 7,8.
            var values = rawData.Split(',');
            var n = int.Parse(values[0]);
            if (0 == n)
            {
                // A batch with no packets changes nothing.
                return;
            }
            var divider = (values.Length - 2) / n;
            for (int i = 0; i < n; i++)
            {
                // Decided before the add, so once the count has reached the cap each new entry
                // pushes out the oldest one.
                var removeFirst = NumOfLoggedPackets >= MaxPacketsToLog;
                int start = 1 + i * divider, end = start + divider;

                uint id = 0;
                var data = new List<int>();
                for (var j = start; j < end; j++)
                {
                    if (j == start)
                    {
                        id = (uint)int.Parse(values[j]);
                        // Only the last packet of the batch updates LastPacketId.
                        if (i == n - 1)
                        {
                            LastPacketId = id;
                        }
                    }
                    else
                    {
                        data.Add(int.Parse(values[j]));
                    }
                }

                var logEntry = new LogEntry(id, data);
                // Invoke is synchronous, so the count read by the next packet already includes
                // this entry.
                _ForDispatcher.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    LogEntries.Add(logEntry);
                    // Remove entries over the limit
                    if (removeFirst)
                    {
                        LogEntries.RemoveAt(0);
                    }
                }));
            }
        }

        public void Clear()
        {
            LastPacketId = 0;
            LogParams = null;
            LogEntries.Clear();
        }

        /// <summary>
        /// Writes a text header, then a column row, then one row per entry: ID, elapsed time in
        /// seconds with invariant formatting, then each value, every field followed by a comma.
        /// </summary>
        public void SaveCSV(string fileName, double loggerGapMs, string fifoFullMode, string logStartTime)
        {
            using (StreamWriter writer = new StreamWriter(fileName))
            {
                writer.WriteLine($"Data Logger file");
                writer.WriteLine($"");
                writer.WriteLine($"Created at:\t\t\t" + CommonStrings.ToDisplayDT(DateTime.Now));
                writer.WriteLine($"Controller type:\t" + ProductsContainer.Instance.GetNameByID(_CtrlrType));
                writer.WriteLine($"PCSuite version:\t" + AssemblyVersionContainer.Version);
                writer.WriteLine($"");
                if (CommAPIWrapper.IdentityContainer.DataLoggerByTime)
                {
                    // This version line is written only when the controller logs by time, where
                    // IDs are sample counts.
                    writer.WriteLine($"{LoggerVersion}:{LoggerVerByTime}:(ID in Samples)");
                }
                writer.WriteLine($"Logger gap:\t\t\t{loggerGapMs:F3}");
                writer.WriteLine($"'FIFO full' mode:\t{fifoFullMode}");
                // LoggerStartTime is reused by the reader of the file to find this line.
                writer.WriteLine(LoggerStartTime + logStartTime);
                writer.WriteLine($"");
                var line = new StringBuilder($"Package IDs,Time (sec),");
                for (var i = 0; i < _ParamsGroup.Count; i++)
                {
                    // Column names take the form G<group>:<name>, which LoadCSV splits back into
                    // group and name.
                    line.Append($"G{_ParamsGroup[i]}:{LogParams[i]},");
                }
                writer.WriteLine(line);
                for (var p = 0; p < LogEntries.Count; p++)
                {
                    line.Clear();
                    line.Append(LogEntries[p].ID).Append(',');
                    line.Append((LogEntries[p].ElapsedMsec / 1000.0).ToString(CultureInfo.InvariantCulture)).Append(',');
                    foreach (var val in LogEntries[p].Values)
                    {
                        line.Append(val).Append(',');
                    }
                    writer.WriteLine(line);
                }
            }
        }

        public void SaveAGF(string fileName, double left, double top)
        {
            List<int> selected;
            // Up to 4000 entries are all written; above that the user picks a range and density,
            // and closing the dialog without confirming leaves SelectedIndexes null and cancels
            // the save.
            if (LogEntries.Count > 4000)
            {
                var param = new SaveAgfParams(LogEntries.Select(d => d.ElapsedMsec).ToList())
                {
                    Left = left, 
                    Top = top
                };
                param.OnError += OnError;
                param.ShowDialog();
                if (param.SelectedIndexes == null)
                {
                    return;
                }
                selected = param.SelectedIndexes;
            }
            else
            {
                selected = new List<int>();
                for (var i = 0; i < LogEntries.Count; i++)
                {
                    selected.Add(i);
                }
            }
            var graph = new GraphData
            {
                About = new GraphAboutData
                {
                    ControllerType = ProductsContainer.Instance.GetNameByID(_CtrlrType),
                    ControllerFwVersion = _CtrlrFwVersion,
                    UserName = "Maxwell's demon"
                },
                RecHeader = new DataRecHeader(1)
                {
                    ActualLengthOfRecordedData = selected.Count,
                    RequestedLengthOfRecordedData = NumOfLoggedPackets,
                    RecordingGap = 0,
                    ControllerSampleRate = _SamplingRate
                }
            };
            graph.About.SetDefaultIfEmpty($"Recording from {LoggerControl.ToolStr}; Gap={LogGapMs:F3} msec");
            // Pick chronological indexes and build X data (reference line)
            var xRef = new List<double>();
            foreach (var idx in selected)
            {
                // The X reference line is the elapsed time in seconds of each selected entry.
                xRef.Add(LogEntries[idx].ElapsedMsec / 1000);
            }
            var lineX = new ChartLine
            {
                Title = "Recording Time",
                Data = xRef,
                Color = System.Windows.Media.Colors.Black
            };
            graph.Lines = new List<ChartLine> { lineX };
            graph.Charts = new List<ChartData>();
            // Split dictionary
            var groupedIndexes = new Dictionary<int, List<int>>();
            // Parameters are bucketed by group so each group becomes one chart.
            for (var idx = 0; idx < _ParamsGroup.Count; idx++)
            {
                var group = _ParamsGroup[idx];
                if (!groupedIndexes.ContainsKey(group))
                {
                    groupedIndexes[group] = new List<int> { idx };
                }
                else
                {
                    groupedIndexes[group].Add(idx);
                }
            }
            // Graph chart index should iterate between 1..NumberOfCharts
            var chartNum = 1;
            foreach (var p in groupedIndexes)
            {
                var groupChart = new List<ChartLine>();
                for (var k = 0; k < p.Value.Count; k++)
                {
                    var realIdx = p.Value[k];
                    var data = new List<double>();
                    foreach (var loggerIdx in selected)
                    {
                        // realIdx is the parameter's position in LogParams, which is also its
                        // position in each entry's value list.
                        data.Add(LogEntries[loggerIdx].Values[realIdx]);
                    }
                    var line = new ChartLine
                    {
                        Title = LogParams[realIdx],
                        Color = GraphicViewerControl.ColorsList[realIdx % GraphicViewerControl.ColorsList.Count],
                        Data = data,
                        XAxis = lineX
                    };
                    groupChart.Add(line);
                    graph.Lines.Add(line);
                }
                graph.Charts.Add(new ChartData($"Logged Group {p.Key}", chartNum++, groupChart, lineX));
            }
            var handler = new GraphFileHandler();
            handler.WriteFile(fileName, graph, false);
        }

        #endregion

        #region Load data

        /// <summary>
        /// Expects data[dataStartIdx] to be the column row written by SaveCSV and every later line
        /// to be a data row; returns the number of parameters restored.
        /// </summary>
        public int LoadCSV(string[] data, int dataStartIdx, double logGap)
        {
            Clear();
            // Empty entries are dropped so the trailing comma does not add a column.
            var columns = data[dataStartIdx].Split(_CommaSeparator, StringSplitOptions.RemoveEmptyEntries).ToList();
            var groups = new List<int>();
            var names = new List<string>();
            // The first two columns are the ID and time; each later one is parsed from "G2:Pos"
            // into group index 1 and name "Pos".
            for (var i = 2; i < columns.Count; i++)
            {
                var b = columns[i].Split(':');
                groups.Add(int.Parse(b[0].Substring(1)) - 1);
                names.Add(b[1]);
            }
            // Forty slots, five per group, matching the layout Initialize expects.
            var paramsNames = new string[40];
            for (var i = 0; i < paramsNames.Length; i++)
            {
                paramsNames[i] = "";
            }
            int localIdx = 0;
            for (var i = 0; i < names.Count; i++)
            {
                // Consecutive columns of the same group fill consecutive slots; e.g. G2:A, G2:B go
                // to slots 5 and 6.
                if (i > 0 && groups[i - 1] == groups[i])
                {
                    localIdx++;
                }
                else
                {
                    localIdx = 0;
                }
                var idx = groups[i] * 5;
                paramsNames[idx + localIdx] = names[i];
            }
            Initialize(paramsNames, logGap);
            var sb = new StringBuilder();
            for (var i = dataStartIdx + 1; i < data.Length; i++)
            {
                sb.Clear();
                var line = data[i].Split(_CommaSeparator, StringSplitOptions.RemoveEmptyEntries).ToList();
                // Each row is rewritten as a one-packet batch: count 1, the ID, the values with
                // the time column skipped, and a trailing 0 to fill the extra field AppendData
                // expects.
                sb.Append("1,").Append(line[0]).Append(',');
                for (var c = 2; c < line.Count; c++)
                {
                    sb.Append(line[c]).Append(',');
                }
                sb.Append("0");
                AppendData(sb.ToString());
            }

            return LogParams.Count;
        }

        #endregion
    }
}
