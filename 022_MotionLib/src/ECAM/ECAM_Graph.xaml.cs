/*
 * Plots an ECAM table. DrawGraph turns the start-to-end index range into AGenData[i] requests and
 * sends them together through one BulkSender. GotTableData is hooked to the sender's OnDone in the
 * constructor and builds the chart once the replies arrive. The range and gap passed to DrawGraph
 * are kept in a field so the reply handler can rebuild the time axis, and ReadingTable marks the
 * time between the two.
 */
using SyvaZo.Services;
using Charter;
using GeneralComms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;


namespace MotionLib.ECAM
{
    public partial class ECAM_Graph : UserControl
    {
        #region Private members

        private readonly BulkSender _BulkSender = new BulkSender(true);
        private ECAM_TableDataEvent_Args _TableDataEvent_Args;

        /// <summary>
        /// True from the table request until its replies arrive.
        /// </summary>
        public bool ReadingTable { get; private set; }

        #endregion

        #region Ctor

        public ECAM_Graph()
        {
            InitializeComponent();
            _BulkSender.OnDone += GotTableData;
        }
        #endregion


        #region Methods
        public void DrawGraph(ECAM_TableDataEvent_Args tableDataEvent_Args)
        {
            // A null argument means no usable table, so the chart is hidden, no request is sent
            // and ReadingTable is left unchanged.
            if (tableDataEvent_Args == null)
            { 
                ZED_Wrapper.Visibility = Visibility.Hidden;
                TBLOCK_ECAM.Text = "ECAM table's graph can't be displayed." +
                                   "\nNo table is available (at least one of table indexes is 0)";
                return;
            }

            TBLOCK_ECAM.Text = "ECAM Graph for the Selected Table";
            ZED_Wrapper.Visibility = Visibility.Visible;
            _TableDataEvent_Args = tableDataEvent_Args;

            var strList = new List<string>();
            // Both ends are inclusive: StartIndex 3 and EndIndex 5 request AGenData[3],
            // AGenData[4] and AGenData[5].
            for (int i = tableDataEvent_Args.StartIndex; i <= tableDataEvent_Args.EndIndex; i++)
            {
                strList.Add($"AGenData[{i}]");
            }
            ReadingTable = true;
            _BulkSender.Send(strList);
        }

        private void GotTableData(List<SyvaZoEventArgs> results, string error)
        {
            ReadingTable = false;
            // On error nothing is drawn, and whatever chart was last set stays in place.
            if (!string.IsNullOrEmpty(error))
            {
                return;
            }

            List<double> xData = new List<double>();
            int time = 0;
            // The x axis has one point per requested index, stepping by Gap from 0: with indexes 3
            // to 5 and Gap 10 it is 0, 10, 20.
            for (int i = _TableDataEvent_Args.StartIndex; i <= _TableDataEvent_Args.EndIndex; i++)
            {
                xData.Add(time);
                time += _TableDataEvent_Args.Gap;
            }
            ChartLine xLine = new ChartLine { Title = "Recording Time", Color = Colors.Black, Data = xData };
            // Each reply is parsed with the invariant culture, so a dot decimal separator is
            // expected whatever the PC locale.
            List<double> yData = results.Select(d => double.Parse(d.MsgReceived, System.Globalization.CultureInfo.InvariantCulture)).ToList();
            ChartLine yLine = new ChartLine { Title = "ECAM table", Color = Colors.Blue, Data = yData };
            ChartData chartData = new ChartData("ECAM table", 1, new List<ChartLine> { yLine }, xLine)
            {
                IsPropertiesEnabled = false,
                IsConnectedX_Enabled = false
            };

            // Invoke moves the chart update onto the UI thread that owns the chart control.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                ZED_Wrapper.SetChartData(chartData, true, true);
            }));
        }
        #endregion
    }

    public class ECAM_TableDataEvent_Args
    {
        public int StartIndex;
        public int EndIndex;
        public int Gap;
    }
}
