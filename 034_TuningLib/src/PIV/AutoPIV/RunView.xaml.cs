/*
 * Builds and shows the timing charts for an automatic tuning run in one chart container.
 * LoadTuneResultsChart registers a full graph dataset from one recording under AutoPIV_GraphParent
 * and then initiates the charts on the UI thread. LoadTuneResultsCompareChart overlays an initial
 * recording and a best recording, chart by chart. ClearCharts sets the layout for the next run and
 * unfreezes the axes. The container and the registered dataset share the same parent name.
 */
using MotionLib;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace TuningLib.PIV.AutoPIV
{
    public partial class RunView : StyledUserControl
    {
        private const string AutoPIV_GraphParent = "Tuning_Auto_PIV";

        public RunView()
        {
            InitializeComponent();

            CTRL_Chart.Order = Charter.ChartsOrder.Timing_Attitude;
            CTRL_Chart.GraphParent = AutoPIV_GraphParent;
        }

        /// <summary>
        /// Lines collects every chart's lines plus the X axis of the first chart, so Charts must
        /// hold at least one chart or Charts[0] throws.
        /// </summary>
        internal void LoadTuneResultsChart(string axis, bool minJitterTuning, DataRecLib.RecUploadResult recRes)
        {
            var graphData = new Charter.GraphData
            {
                Charts = MotionHelper.CreateChartsData(axis, minJitterTuning, recRes, ""),
                Lines = new List<Charter.ChartLine> { },
                RecHeader = recRes.RecHeader,
                About = new Charter.GraphAboutData()
            };
            graphData.About.SetDefaultIfEmpty(AutoTuneWindow.ToolNameL);

            foreach (Charter.ChartData chart in graphData.Charts)
            {
                graphData.Lines.AddRange(chart.ChartLines);
            }
            graphData.Lines.Add(graphData.Charts[0].ChartXAxis);
            MotionHelper.SetChartsColors(graphData.Charts);
            Charter.GraphsHandler.Instance.AddOrUpdate(AutoPIV_GraphParent, graphData);

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                CTRL_Chart.InitiateCharts();
            }
            ));

            // ClearCharts is the only method here that unfreezes the axes again.
            CTRL_Chart.IsFreezeAxes = true;
        }

        internal void LoadTuneResultsCompareChart(string axis, bool minJitterTuning, DataRecLib.RecUploadResult rro, DataRecLib.RecUploadResult rrb)
        {
            List<Charter.ChartData> chartsO = MotionHelper.CreateChartsData(axis, minJitterTuning, rro, "initial_");
            for (int i = 0; i < chartsO.Count; i++)
            {
                // dPosRef is removed before PosRef because a title containing dPosRef also
                // contains PosRef. Searching for PosRef first would match two lines, and
                // SingleOrDefault would throw.
                Charter.ChartLine line = chartsO[i].ChartLines.SingleOrDefault(d => d.Title.Contains("dPosRef"));
                if (line != null)
                {
                    chartsO[i].ChartLines.Remove(line);
                }

                line = chartsO[i].ChartLines.SingleOrDefault(d => d.Title.Contains("PosRef"));
                if (line != null)
                {
                    chartsO[i].ChartLines.Remove(line);
                }
            }
            List<Charter.ChartData> chartsB = MotionHelper.CreateChartsData(axis, minJitterTuning, rrb, "best_");
            // Charts are paired by position, so the best recording must yield at least as many
            // charts as the initial one. Its Recording Time lines are skipped, which leaves only
            // the initial recording's.
            for (int i = 0; i < chartsO.Count; i++)
            {
                chartsO[i].ChartLines.AddRange(chartsB[i].ChartLines.Where(l => l.Title != "Recording Time"));
            }
            MotionHelper.SetChartsColors(chartsO);

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                chartsO.ForEach(c => CTRL_Chart.SetChartDataByIndex(c));
            }));
        }

        internal void ClearCharts(int nCharts)
        {
            // A count of two selects the two-chart layout; any other count falls back to the
            // timing/attitude order.
            CTRL_Chart.Order = nCharts == 2 ? Charter.ChartsOrder.Just_2_charts : Charter.ChartsOrder.Timing_Attitude;
            CTRL_Chart.ClearAllCharts(nCharts);
            CTRL_Chart.IsFreezeAxes = false;
        }
    }
}
