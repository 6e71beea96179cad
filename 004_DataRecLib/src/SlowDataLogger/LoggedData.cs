/*
 * Keeps a rolling, capped log of sampled parameter values and can export it as CSV or as a graph
 * file. Parameters are arranged as up to eight groups of five slots. Initialize must run first: it
 * places each named slot in its group and builds one flat value list per parameter, sharing
 * storage with that group's slot. AppendData parses comma-separated packet records into those
 * lists, drops the oldest entry once the cap is reached, and adds a text entry to DisplayEntries
 * on the constructing thread's dispatcher. SaveCSV and SaveAGF read the same lists, and LoadCSV
 * rebuilds the state from a saved CSV by replaying it through Initialize and AppendData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using Charter;
using GeneralServices;

namespace DataRecLib.SlowDataLogger
{
    public class LoggedData
    {
        public const int   MaxAgfPackets = 100000;
        
        /// <summary>
        /// One group of five parameter slots; a used slot gets its name and value list together,
        /// while an unused slot keeps null in both arrays.
        /// </summary>
        private class LogGroup
        {
            public const string GroupStr = "Logged Group ";
            
            /// <summary>
            /// One-based (group index plus one); it is the number shown in "G{ID}:" CSV headers and
            /// chart titles, and LoadCSV subtracts 1 when reading such a header back.
            /// </summary>
            public int ID { get; }
            public string[] Params { get; } = new string[5];

            public List<string>[] Data { get; } = new List<string>[5];

            #region Public methods /////////////////////////////////////////////////////////////////////
            public LogGroup(int groupIndex)
            {
                ID = groupIndex + 1;
            }
            #endregion //////////////////////////////////////////////////////////////////////////////////
        }

        /// <summary>
        /// Eight groups, indexed by slot position divided by 5; a null entry is a group with no
        /// named parameter.
        /// </summary>
        private LogGroup[]       _Db;
        /// <summary>
        /// Non-empty names in slot order; index k matches _Data[k] and the order of values inside
        /// each packet. Clear sets it to null, which makes AppendData return at once.
        /// </summary>
        private string[]         _RealParams;
        /// <summary>
        /// Packet IDs as text, one per stored packet. It is added to and trimmed together with
        /// every _Data list, so all stay the same length, which SaveCSV relies on when it indexes
        /// rows.
        /// </summary>
        private List<string>     _IDs;
        /// <summary>
        /// Holds the same list objects as the groups' Data arrays, so appending through this flat
        /// array fills the groups the save methods read.
        /// </summary>
        private List<string>[]   _Data;
        /// <summary>
        /// Milliseconds per packet ID; the save methods turn an ID into seconds as ID * gap / 1000.
        /// </summary>
        private int              _LogGap;
        private int              _SamplingRate;
        private int              _CtrlrType;
        private string           _CtrlrFwVersion;
        
        private readonly int     _MaxPacketsToLog;

        #region Properties ////////////////////////////////////////////////////////////////////
        public int LastPacketId { get; private set; }

        /// <summary>
        /// Incremented on the dispatcher thread and frozen once it reaches the cap, after which
        /// each new packet displaces the oldest one.
        /// </summary>
        public int NumOfLoggedPackets { get; private set; }

        public ObservableCollection<string> DisplayEntries { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Used only for its Dispatcher, which belongs to the thread that created this object, so
        /// DisplayEntries is changed on that thread.
        /// </summary>
        private readonly TextBox _ForDispatcher = new TextBox();
        #endregion ///////////////////////////////////////////////////////////////////////////////


        #region Public methods /////////////////////////////////////////////////////////////////////
        public LoggedData(int maxPacketsToLog)
        {
            _MaxPacketsToLog = maxPacketsToLog;
        }

        public void Initialize(string[] allParams, int logGap)
        {
            _RealParams = allParams.Where(d => !string.IsNullOrEmpty(d)).ToArray();

            _IDs = new List<string>();
            _Data = new List<string>[_RealParams.Length];

            _LogGap = logGap;
            // Controller rate, type and firmware are captured here and later written into the file
            // headers.
            _SamplingRate = CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            _CtrlrType = CommAPIWrapper.IdentityContainer.ProductType;
            _CtrlrFwVersion = CommAPIWrapper.IdentityContainer.FirmwareVersionStr;

            _Db = new LogGroup[8];

            var param = 0;
            for (var i = 0; i < allParams.Length; i += 1)
            {
                if (string.IsNullOrEmpty(allParams[i]))
                {
                    continue;
                }

                // Example: position 7 gives group 1, slot 2; positions 0 to 39 fit the eight
                // groups.
                var groupIdx = i / 5;
                if (_Db[groupIdx] == null)
                {
                    _Db[groupIdx] = new LogGroup(groupIdx);
                }

                var paramIdx = i % 5;
                _Db[groupIdx].Params[paramIdx] = allParams[i];
                _Db[groupIdx].Data     [paramIdx] = new List<string>();

                // param counts only non-empty slots, so _Data keeps the same order as _RealParams.
                _Data[param] = _Db[groupIdx].Data[paramIdx];

                param++;
            }
        }

        /// <summary>
        /// rawData is "count,ID,v1..vn,ID,v1..vn,...,extra": parsed[0] is the number of packets,
        /// and the final field is not read.
        /// </summary>
        public void AppendData(string rawData, int gapMs)
        {
            if (_RealParams == null)
            {
                return;
            }

            var parsed = rawData.Split(',');

            var numberOfParams = int.Parse(parsed[0]);

            if (numberOfParams == 0)
            {
                return;
            }

            // Example: "2,10,a,b,11,c,d,0" has 8 fields, so (8 - 2) / 2 = 3 fields per packet: an
            // ID and two values.
            var lenPerParam = (parsed.Length - 2) / numberOfParams;

            for (var j = 0; j < numberOfParams; j += 1)
            {
                // Evaluated before adding, so once the count reaches the cap each append is paired
                // with removing the oldest entry and the lists stay at cap length.
                var removeFirst = NumOfLoggedPackets >= _MaxPacketsToLog;

                var start = 1 + j * lenPerParam;
                var end = start + lenPerParam;

                var param = 0;
                var groupStr = "";
                for (var i = start; i < end; i++, param += 1)
                {
                    // Note the last packet's ID
                    if ((j == numberOfParams - 1) && (i == start))
                    {
                        // Ends up as the ID of the last packet in the record.
                        LastPacketId = int.Parse(parsed[i]);
                    }

                    if (i == start)
                    {
                        _IDs.Add(parsed[i]);

                        if (removeFirst)
                        {
                            _IDs.RemoveAt(0);
                        }

                        var packetId = int.Parse(parsed[i]);
                        // Display time uses the gapMs argument, not _LogGap.
                        var timeSpan = TimeSpan.FromMilliseconds(packetId * gapMs);
                        groupStr += $"ID {packetId,-10}; {timeSpan.Hours:D2}h:{timeSpan.Minutes:D2}m:{timeSpan.Seconds:D2}s:{timeSpan.Milliseconds:D3}ms:\n";
                    }
                    else
                    {
                        // param is 0 on the ID field, so the first value has param 1 and maps to
                        // index 0.
                        var paramIdx = param - 1;
                        _Data[paramIdx].Add(parsed[i]);

                        if (removeFirst)
                        {
                            _Data[paramIdx].RemoveAt(0);
                        }

                        groupStr += $"{_RealParams[paramIdx],-22}: {parsed[i],-15}";
                        // Breaks after indices 3, 6, 9 and so on, so the first line holds four
                        // values and later lines three.
                        if (paramIdx > 0 && paramIdx % 3 == 0)
                        {
                            groupStr += "\n";
                        }
                    }
                }

                // Invoke waits for the update to run, so NumOfLoggedPackets is current before the
                // next packet's removeFirst check.
                _ForDispatcher.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    DisplayEntries.Add(groupStr + "\n");

                    if (removeFirst)
                    {
                        DisplayEntries.RemoveAt(0);
                    }
                    else
                    {
                        NumOfLoggedPackets += 1;
                    }
                }));
            }
        }

        /// <summary>
        /// _IDs and _Db stay null until Initialize runs again, so the save methods need Initialize
        /// or LoadCSV first.
        /// </summary>
        public void Clear()
        {
            _RealParams = null;
            _IDs = null;
            _Db = null;
            _Data = null;

            NumOfLoggedPackets = 0;
            LastPacketId = 0;

            DisplayEntries.Clear();
        }

        public void SaveCSV(string fileName, int loggerGap, string fifoFullMode, string logStartTime)
        {
            using (var fp = new StreamWriter(fileName))
            {
                fp.WriteLine("Slow Data Logger file");
                fp.WriteLine("");
                fp.WriteLine("Created at:\t\t\t" + DateTime.Now.ToString("g", CultureInfo.InvariantCulture));
                fp.WriteLine("Controller type:\t" + ProductsContainer.Instance.GetNameByID(_CtrlrType));
                fp.WriteLine("PCSuite version:\t" + AssemblyVersionContainer.Version);
                fp.WriteLine("");
                fp.WriteLine($"Logger gap:\t\t\t{loggerGap}");
                fp.WriteLine("'FIFO full' mode:\t" + fifoFullMode);
                fp.WriteLine("Logging start time:\t" + logStartTime);
                fp.WriteLine("");

                var sb = new StringBuilder();

                // Two fixed columns, then "G{group}:{name}" for each used slot in group-then-slot
                // order, the same order each row's values follow.
                sb.Append("Package IDs,");
                sb.Append("Time (sec),");

                var groups = _Db.Where(d => d != null).ToList(); // not gaps, and to prevent modifying _Db when reading it
                foreach (var group in groups)
                {
                    foreach (var param in group.Params)
                    {
                        // Empty slots in a group are skipped.
                        if (param == null)
                        {
                            continue;
                        }
                        sb.Append($"G{group.ID}:{param},");
                    }
                }

                fp.WriteLine(sb);

                for (var i = 0; i < _IDs.Count; i+= 1)
                {
                    sb.Clear();
                    sb.Append(_IDs[i]);
                    sb.Append(',');
                    // Integer product, then divided: ID 250 with a gap of 4 gives 1000 / 1000.0 =
                    // 1.000.
                    var time = (int.Parse(_IDs[i]) * _LogGap) / 1000.0;
                    sb.Append(time.ToString("F3", CultureInfo.InvariantCulture));
                    sb.Append(',');
                    foreach (var group in groups)
                    {
                        for (var j = 0; j < group.Params.Length; j++)
                        {
                            if (group.Params[j] == null)
                            {
                                continue;
                            }
                            // Row i is the same position in every list, because all lists grow and
                            // trim together.
                            sb.Append(group.Data[j][i]);
                            sb.Append(',');
                        }
                    }

                    fp.WriteLine(sb);
                }
            }
        }

        public void SaveAGF(string fileName, double left, double top)
        {
            var ids = _IDs.ConvertAll(int.Parse).ToArray();

            List<int> indexes;
            // Above 4000 packets the user picks a subset in a dialog; a null selection means
            // cancel, and no file is written.
            if (ids.Length > 4000)
            {
                var args = new SaveAgfParams(_LogGap, ids) { Left = left, Top = top };
                args.ShowDialog();
                if (args.SelectedIndexes == null)
                {
                    return;
                }

                indexes = args.SelectedIndexes;
            }
            else
            {
                indexes = new List<int>();
                for (var i = 0; i < ids.Length; i++)
                {
                    indexes.Add(i);
                }
            }

            var gd = new GraphData();

            gd.About = new GraphAboutData
            {
                ControllerType = ProductsContainer.Instance.GetNameByID(_CtrlrType),
                ControllerFwVersion = _CtrlrFwVersion,
                UserName = "Maxwell's demon"
            };
            gd.About.SetDefaultIfEmpty("Slow Data Logger");

            gd.RecHeader = new DataRecHeader
            {
                ActualLengthOfRecordedData = indexes.Count,
                RequestedLengthOfRecordedData = NumOfLoggedPackets,
                RecordingGap = _LogGap,
                ControllerSampleRate = _SamplingRate
            };

            var xValues = new List<double>();
            foreach (var index in indexes)
            {
                xValues.Add(ids[index] * _LogGap / 1000.0);
            }

            // Shared x axis: the time in seconds of each selected packet; every parameter line
            // refers to it.
            var xAxis = new ChartLine // X axis
            {
                Title = "Recording Time",
                Data = xValues,
                Color = System.Windows.Media.Colors.Black,
            };

            // gd.Lines holds the axis first, then each parameter line in group-then-slot order;
            // each line is also added to its group's chart.
            gd.Lines = new List<ChartLine> {xAxis};
            gd.Charts = new List<ChartData>();

            for (var i = 0; i < _Db.Length; i += 1)
            {
                var values = _Db[i];
                if (values == null)
                {
                    continue;
                }

                var chart = new ChartData
                {
                    ChartTitle = $"{LogGroup.GroupStr}{values.ID}",
                    ChartIndex = i + 1,
                    ChartLines = new List<ChartLine>(),
                    ChartXAxis =  xAxis
                };

                gd.Charts.Add(chart);

                for (var j = 0; j < values.Params.Length; j += 1)
                {
                    if (values.Params[j] == null)
                    {
                        continue;
                    }

                    var y = values.Data[j];
                    var yValues = new double[y.Count];

                    for (var k = 0; k < y.Count; k++)
                    {
                        // Every stored value must parse as a double under the invariant culture, or
                        // the save throws.
                        yValues[k] = double.Parse(y[k], CultureInfo.InvariantCulture);
                    }

                    // Keeps only the selected indices, aligned with xValues.
                    var chartY = new List<double>();
                    foreach(var index in indexes)
                    {
                        chartY.Add(yValues[index]);
                    }

                    // Colour is picked by slot position, wrapping around ColorsList.
                    var param = new ChartLine
                    {
                        Title = values.Params[j],
                        Color = GraphicViewerControl.ColorsList[j % GraphicViewerControl.ColorsList.Count],
                        Data = chartY,
                        XAxis = xAxis
                    };

                    chart.ChartLines.Add(param);
                    gd.Lines.Add(param);
                }
            }

            var fh = new GraphFileHandler(false);
            fh.WriteFile(fileName, gd, null);
        }

        /// <summary>
        /// Expects data[dataStartIdx] to be the header row SaveCSV writes, with data rows after it;
        /// returns the number of parameters loaded.
        /// </summary>
        public int LoadCSV(string[] data, int dataStartIdx, int logGap)
        {
            Clear();

            var dataIds = new List<int>();
            var dataListStr = new List<string>();

            // Columns 0 and 1 are the ID and time; the rest are "G<n>:<name>".
            var header = data[dataStartIdx].Split(_S, StringSplitOptions.RemoveEmptyEntries).ToList();
            for (var i = 2; i < header.Count; i += 1)
            {
                var item = header[i].Split(':');
                // "G3" becomes group index 2.
                dataIds.Add(int.Parse(item[0].Substring(1)) - 1);
                dataListStr.Add(item[1]);
            }

            // All 40 positions start empty, so Initialize skips any the header does not name.
            var loggedParams = new string[8 * 5];
            for (var i = 0; i < loggedParams.Length; i++)
            {
                loggedParams[i] = "";
            }

            // Consecutive columns of one group fill slots 0, 1, 2, and so on, restarting at 0 when
            // the group changes. Example: G1:A,G1:B,G2:C gives positions 0, 1 and 5, so a group's
            // parameters always occupy its first slots.
            var prevId = 0;
            for (var i = 0; i < dataListStr.Count; i += 1)
            {
                if (i > 0 && (dataIds[i - 1] == dataIds[i]))
                {
                    prevId += 1;
                }
                else
                {
                    prevId = 0;
                }

                var id = dataIds[i] * 5;
                loggedParams[id + prevId] = dataListStr[i];
            }

            Initialize(loggedParams, logGap);

            var dataStr = new StringBuilder();
            for (var i = dataStartIdx + 1; i < data.Length; i +=1)
            {
                dataStr.Clear();
                var splitted = data[i].Split(_S, StringSplitOptions.RemoveEmptyEntries).ToList();

                // Each row becomes a one-packet record "1,ID,values...,0": the time column is
                // dropped, and the trailing 0 supplies the extra field that AppendData's (Length -
                // 2) leaves out. Example: "250,1.000,3.5,7," becomes "1,250,3.5,7,0", five fields,
                // so three per packet.
                dataStr.Append("1,");
                dataStr.Append(splitted[0]);
                dataStr.Append(',');

                for (var j = 2; j < splitted.Count; j += 1)
                {
                    dataStr.Append(splitted[j]);
                    dataStr.Append(',');
                }

                dataStr.Append(0);

                AppendData(dataStr.ToString(), logGap);
            }

            return _RealParams.Length;
        }
        #endregion ///////////////////////////////////////////////////////////////////////////////
        
        /// <summary>
        /// Comma separator for LoadCSV's splits, which drop empty entries.
        /// </summary>
        private static readonly char[] _S = new []{ ',' };
    }
}
