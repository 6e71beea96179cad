/*
 * Builds the two-chart time-response graph registered as "Design_TimeResponse" and refills it from
 * simulation results. The first chart always shows the position reference and responses. The
 * second chart stays in the graph only while a second data type is chosen; ResetCharts removes it,
 * re-adds it and sets its title. Each update clears all lines first, so the graph shows only the
 * latest results. One update path takes several simulations that share a single time base. The
 * other takes one result per design slot, each with its own time base.
 */
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using AlgorithmsWrapper;
using Charter;


namespace DesignLib
{
    public class TimeResponseChartHandler
    {
        /// <summary>
        /// _Chart_2 stays referenced here while it is out of the graph's chart list, so the same
        /// object can be re-added.
        /// </summary>
        private readonly ChartData _Chart_1;
        private readonly ChartData _Chart_2;
        private readonly GraphData _TimeResponseGraphData = new GraphData();

        public TimeResponseChartHandler()
        {
            _Chart_1 = new ChartData("Positions [counts]", 1, new List<ChartLine>(), new ChartLine { Title = "Simulation Time" });
            _Chart_1.IsPropertiesEnabled = false;
            _Chart_2 = new ChartData("chart_2", 1, new List<ChartLine>(), new ChartLine { Title = "Simulation Time" });
            _Chart_2.IsPropertiesEnabled = false;

            _TimeResponseGraphData.Charts = new List<ChartData>{_Chart_1, _Chart_2};
            _TimeResponseGraphData.RecHeader = new DataRecHeader(1);
            _TimeResponseGraphData.About = new GraphAboutData();
            _TimeResponseGraphData.Lines = new List<ChartLine>();
            GraphsHandler.Instance.AddOrUpdate("Design_TimeResponse", _TimeResponseGraphData);
        }

        /// <summary>
        /// Takes the time base and position reference from element 0 for every result, so the list
        /// must be non-empty and all results share that time grid. chart2_dataType: 0 means none, 1
        /// position error, 2 velocity, any other value current command.
        /// </summary>
        public void UpdateEPPTimeSimChart(List<TimeSim_ReturnParams> eppTimeSimData, int chart2_dataType)
        {
            string chartTitle = ResetCharts(chart2_dataType);

            ChartLine time = new ChartLine
            {
                Color = System.Windows.Media.Colors.White, Data = eppTimeSimData[0].fProfilerTime, Title = "Time"
            };

            // The time line is its own x-axis; it goes into Lines but onto no chart.
            time.XAxis = time;

            ChartLine profilerPosRef = new ChartLine
            {
                Color = System.Windows.Media.Colors.Red, Data = eppTimeSimData[0].fProfilerPosRefOut, Title = "PosRef", XAxis = time
            };

            _Chart_1.ChartLines.Add(profilerPosRef);

            for (int i = 0; i < eppTimeSimData.Count; i++)
            {
                ChartLine pos = new ChartLine
                {
                    Color = System.Windows.Media.Colors.Blue, Data = eppTimeSimData[i].fPosResp, Title = "Pos_" + (i + 1), XAxis = time
                };

                _Chart_1.ChartLines.Add(pos);
                _TimeResponseGraphData.Lines.Add(pos);

                // Chart 2 line titles are the chart title plus a 1-based number: type 2 with i = 0
                // gives "Velocity [counts/sec]1".
                if (chart2_dataType != 0)
                {
                    ChartLine line = new ChartLine
                    {
                        Color = System.Windows.Media.Colors.Blue, Data = chart2_dataType == 1 ? eppTimeSimData[i].fPosErr : chart2_dataType == 2 ? eppTimeSimData[i].fVelRespSim : eppTimeSimData[i].sCurrent_fCurrentRefSim,
                        Title = chartTitle + (i + 1), XAxis = time
                    };

                    _Chart_2.ChartLines.Add(line);
                    _TimeResponseGraphData.Lines.Add(line);
                }
            }

            _TimeResponseGraphData.Lines.Add(time);
            _TimeResponseGraphData.Lines.Add(profilerPosRef);
        }

        /// <summary>
        /// Index i of timeResponseData is a design slot, and null slots are skipped. Each slot gets
        /// its own Time line; the active design is solid and the others are dashed. Titles carry no
        /// number, so lines from different slots share names.
        /// </summary>
        public void UpdateTimeResponseChart(TimeSim_ReturnParams[] timeResponseData, int chart2_dataType, int activeDesign)
        {
            string chartTitle = ResetCharts(chart2_dataType);

            for (int i = 0; i < timeResponseData.Length; i++)
            {
                if (timeResponseData[i] != null)
                {
                    ChartLine time = new ChartLine
                    {
                        Color = System.Windows.Media.Colors.White, Data = timeResponseData[i].fProfilerTime, LineStyle = activeDesign == i ? DashStyle.Solid : DashStyle.Dash, Title = "Time"
                    };

                    time.XAxis = time;

                    ChartLine profilerPosRef = new ChartLine
                    {
                        Color = System.Windows.Media.Colors.Red, Data = timeResponseData[i].fProfilerPosRefOut, LineStyle = activeDesign == i ? DashStyle.Solid : DashStyle.Dash,
                        Title = "PosRef", XAxis = time
                    };

                    ChartLine pos = new ChartLine
                    {
                        Color = System.Windows.Media.Colors.Blue, Data = timeResponseData[i].fPosResp, LineStyle = activeDesign == i ? DashStyle.Solid : DashStyle.Dash, Title = "Pos", XAxis = time
                    };

                    _Chart_1.ChartLines.Add(profilerPosRef);
                    _Chart_1.ChartLines.Add(pos);
                    _TimeResponseGraphData.Lines.Add(time);
                    _TimeResponseGraphData.Lines.Add(profilerPosRef);
                    _TimeResponseGraphData.Lines.Add(pos);

                    if (chart2_dataType != 0)
                    {
                        ChartLine line = new ChartLine
                        {
                            Color = System.Windows.Media.Colors.Blue,
                            Data = chart2_dataType == 1 ?
                                       timeResponseData[i].fPosErr :
                                       chart2_dataType == 2 ? timeResponseData[i].fVelRespSim : timeResponseData[i].sCurrent_fCurrentRefSim,
                            LineStyle = activeDesign == i ? DashStyle.Solid : DashStyle.Dash, Title = chartTitle, XAxis = time
                        };

                        _Chart_2.ChartLines.Add(line);
                        _TimeResponseGraphData.Lines.Add(line);
                    }
                }
            }
        }

        /// <summary>
        /// Clears every line and drops the second chart from the list. It then re-adds that chart
        /// with the new title unless the type is 0, in which case it returns "" and chart 2 stays
        /// out. Removal is by position 1, which relies on the constructor's chart order.
        /// </summary>
        private string ResetCharts(int chart2_dataType)
        {
            _TimeResponseGraphData.Lines.Clear();

            foreach (ChartData chart in _TimeResponseGraphData.Charts)
            {
                chart.ChartLines.Clear();
            }

            if (_TimeResponseGraphData.Charts.Count > 1)
            {
                _TimeResponseGraphData.Charts.RemoveAt(1);
            }

            string chartTitle = "";

            switch (chart2_dataType)
            {
                case 1:
                    chartTitle = "Position Error [counts]";
                    break;

                case 2:
                    chartTitle = "Velocity [counts/sec]";
                    break;

                case 0: return chartTitle;

                default:
                    chartTitle = "Current Command [mA]";
                    break;
            }

            _Chart_2.ChartTitle = chartTitle;
            _TimeResponseGraphData.Charts.Add(_Chart_2);

            return chartTitle;
        }
    }
}
