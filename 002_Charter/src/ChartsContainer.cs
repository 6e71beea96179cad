/*
 * Lays out a set of ZedGraphWrapper charts in the UniformGrid UGRID_Main. It keeps
 * _ChartContainers in the same order as the grid's children. InitiateCharts reads the charts
 * stored under GraphParent in GraphsHandler.Instance, grows or trims the wrappers to match, and
 * loads each chart into the wrapper at its position. AddEmptyContainer wires each wrapper's
 * events: some go out through this control's callbacks, and mouse, zoom and marker events are
 * replayed through PerformOnOther on sibling wrappers with the same X-axis title. Analysis
 * requests build new lines from the visible lines of one chart, register them as a new GraphData,
 * and open that in a modal chart window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using Charter.ZGraphWrapper;
using GeneralServices;
using MathNet.Numerics;
using PCSuiteControls;
using ZedGraph;
using UserControl = System.Windows.Controls.UserControl;

namespace Charter
{
    /// <summary>
    /// Interaction logic for ChartsContainer.xaml
    /// </summary>
    public partial class ChartsContainer : UserControl
    {
        /// <summary>
        /// Raised whenever any wrapper raises MarkersSetEvent, with that wrapper's sender and
        /// arguments passed on unchanged.
        /// </summary>
        public event MarkersDeltaChangedEvent CurrentMarkerDataEvent;
        /// <summary>
        /// Called with the GraphData of the wrapper whose properties request fired, read at the
        /// moment of the request.
        /// </summary>
        public Action<ChartData> GoToChartContainerPropertyEvent { get; set; }
        public Action<string, double> AddModelFactorAtFreq { get; set; }
        public Action<double> AddNotchFilterAtFreq { get; set; }

        /// <summary>
        /// Read only by OrderChartsGrid, so a new value takes effect at the next layout pass.
        /// PopOutAllCharts also copies it to the duplicate window.
        /// </summary>
        public ChartsOrder Order
        {
            get; set; }

        /// <summary>
        /// Key into GraphsHandler.Instance. InitiateCharts, PopOutAllCharts and ShowOnlyThisChart
        /// return early when it is absent, but the analysis windows index it directly to read the
        /// sample rate.
        /// </summary>
        public string GraphParent { get; set; }
        /// <summary>
        /// When true, InitiateCharts gives each reloaded chart the zoom its wrapper had before and
        /// skips equalizing the Y-axis space.
        /// </summary>
        public bool IsFreezeAxes { get; set; }

        /// <summary>
        /// Wrapper i shows chart i. InitiateCharts removes grid children by the same indices, so
        /// the grid must hold these wrappers in this order whenever that runs.
        /// </summary>
        private readonly List<ZedGraphWrapper> _ChartContainers = new List<ZedGraphWrapper>();
        /// <summary>
        /// Zoom snapshots taken in InitiateCharts, one per surviving wrapper, and filled only when
        /// IsFreezeAxes is set.
        /// </summary>
        private readonly List<ChartZoomRect> _PreviouseChartZoomRect = new List<ChartZoomRect>();

        public ChartsContainer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only. It reaches only the wrappers that exist now, so wrappers added later keep
        /// their own setting.
        /// </summary>
        public bool AddModelFactorEnabled
        {
            set
            {
                foreach (ZedGraphWrapper c in _ChartContainers)
                {
                    c.AddModelFactorEnabled = value;
                }
            }
        }

        public bool AddNotchFilterEnabled
        {
            set
            {
                foreach (ZedGraphWrapper c in _ChartContainers)
                {
                    c.AddNotchFilterEnabled = value;
                }
            }
        }

        /// <summary>
        /// Appends wrappers to any that already exist and then relays the grid. For example, 2
        /// existing wrappers plus SetEmptyCharts(3) gives 5.
        /// </summary>
        public void SetEmptyCharts(int numOfCharts)
        {
            for (int i = 0; i < numOfCharts; i++)
            {
                AddEmptyContainer();
            }

            OrderChartsGrid();
        }

        public void SetChartData(ChartData chartData)
        {
            // If every wrapper already holds a chart with another index, the data is not shown
            // anywhere.
            foreach (ZedGraphWrapper graph in _ChartContainers)
            {
                // Fills the first wrapper that has no data yet or replaces the chart with the same
                // index. The last argument is true only when the panel holds one chart.
                if (graph.GraphData == null || graph.GraphData.ChartIndex == chartData.ChartIndex)
                {
                    graph.SetChartData(chartData, true, _ChartContainers.Count == 1);
                    break;
                }
            }
        }

        /// <summary>
        /// Replaces the chart in the wrapper at the chart's own index (counted from 1).
        /// </summary>
        public void SetChartDataByIndex(ChartData chartData)
        {
            // An index outside 1..Count is ignored. For example, ChartIndex 3 with two wrappers
            // does nothing.
            if (chartData.ChartIndex >= 1 && chartData.ChartIndex <= _ChartContainers.Count)
                _ChartContainers[chartData.ChartIndex - 1].SetChartData(chartData, true, _ChartContainers.Count == 1);
        }

        /// <summary>
        /// Syncs the wrappers with the charts stored under GraphParent, then loads every chart and
        /// applies the connected-X settings.
        /// </summary>
        public void InitiateCharts()
        {
            if (!GraphsHandler.Instance.Contains(GraphParent))
            {
                return;
            }

            // A single chart shown alone leaves the grid with one child. Restoring all wrappers
            // first keeps the grid's indices aligned with the list before RemoveRange.
            if (BTN_Back.Visibility != Visibility.Collapsed)
            {
                BackToAllCharts();
            }

            int numOfCharts = GraphsHandler.Instance[GraphParent].Charts.Count;
            // Surplus wrappers are disposed from the end and removed from both the list and the
            // grid. For example, 5 wrappers and 3 charts gives numOfRemove 2, so wrappers 3 and 4
            // are dropped.
            if (_ChartContainers.Count > numOfCharts)
            {
                int numOfRemove = _ChartContainers.Count - numOfCharts;
                for (int i = 0; i < numOfRemove; i++)
                {
                    _ChartContainers[numOfCharts + i].Dispose();
                }

                _ChartContainers.RemoveRange(numOfCharts, numOfRemove);
                UGRID_Main.Children.RemoveRange(numOfCharts, numOfRemove);
            }
            // Taken after trimming and before new wrappers are added, so only surviving wrappers
            // have a snapshot. Charts at higher positions keep their own ZoomRect because of the i
            // < Count check below.
            _PreviouseChartZoomRect.Clear();
            if (IsFreezeAxes)
            {
                foreach (ZedGraphWrapper oldContainer in _ChartContainers)
                {
                    _PreviouseChartZoomRect.Add(oldContainer.GetZoom());
                }
            }

            for (int i = _ChartContainers.Count; i < numOfCharts; i++)
            {
                AddEmptyContainer();
            }

            OrderChartsGrid();
            for (int i = 0; i < numOfCharts; i++)
            {
                ChartData chartData = GraphsHandler.Instance[GraphParent].Charts[i];
                // The saved zoom goes to the chart now at the same position, so a frozen zoom
                // follows the position and not the chart.
                if (IsFreezeAxes && i < _PreviouseChartZoomRect.Count)
                {
                    chartData.ZoomRect = _PreviouseChartZoomRect[i];
                }

                // The last argument is true only when exactly one chart is shown.
                _ChartContainers[i].SetChartData(chartData, false, numOfCharts == 1);
            }

            // Every wrapper has just been given data, so GraphData is read here without a null
            // check. Only the first wrapper is told to connect.
            var isSetConnectX = _ChartContainers.Any(d => d.GraphData.IsConnectedX_Enabled && d.GraphData.IsConnectedX);
            if (isSetConnectX)
            {
                _ChartContainers[0].SetConncetedX(true);
            }

            // Gives every wrapper the largest YAxisSpace among them. For example, 40, 55 and 48
            // all become 55.
            if ((!IsFreezeAxes) & isSetConnectX && numOfCharts > 1)
            {
                float maxSpace =
                    _ChartContainers.Select(container => container.YAxisSpace).ToList().Max();
                foreach (ZedGraphWrapper w in _ChartContainers)
                {
                    w.YAxisSpace = maxSpace;
                }
            }
        }

        public void ResetAllCharts()
        {
            foreach (ZedGraphWrapper graphWrapper in _ChartContainers)
            {
                graphWrapper.ResetChart();
            }
        }

        /// <summary>
        /// Disposes every wrapper, empties the grid and the list, then starts again with nInit
        /// empty wrappers.
        /// </summary>
        public void ClearAllCharts(int nInit)
        {
            foreach (ZedGraphWrapper graphWrapper in _ChartContainers)
            {
                graphWrapper.Dispose();
            }

            UGRID_Main.Children.Clear();
            _ChartContainers.Clear();

            SetEmptyCharts(nInit);
        }

        /// <summary>
        /// Each lambda captures its own wrapper, so a properties request reports that wrapper's
        /// current GraphData. The list and the grid get the wrapper together, which keeps their
        /// indices aligned.
        /// </summary>
        private void AddEmptyContainer()
        {
            var wrapper = new ZedGraphWrapper();
            wrapper.PropertiesEvent += () =>
            {
                GoToChartContainerPropertyEvent?.Invoke(wrapper.GraphData);
            };
            wrapper.MarkersSetEvent += (sender, args) => CurrentMarkerDataEvent?.Invoke(sender, args);
            wrapper.AddModelFactorAtFreq += (type, atFreq) => AddModelFactorAtFreq?.Invoke(type, atFreq);
            wrapper.AddNotchFilterAtFreq += (atFreq) => AddNotchFilterAtFreq?.Invoke(atFreq);
            wrapper.Analyze += ShowAnalyzeChart;
            wrapper.PopOutAllCharts += () => PopOutAllCharts();
            wrapper.ShowOnlyThisChart += (chart) => ShowOnlyThisChart(chart);

            // Mouse and connected-X events from one wrapper are replayed on its siblings by the
            // handlers below.
            wrapper.ZedGraphMouseMoveEvent += FromZedGraph_MouseMoveEvent;
            wrapper.ZedGraphMouseUpEvent += FromZedGraph_MouseUpEvent;
            wrapper.ZedGraphMouseDownEvent += FromZedGraph_MouseDownEvent;
            wrapper.SetConnectedXEvent += FromZedGraph_SetConnectedXEvent;
            wrapper.ZoomEventForConnectedX += FromZedGraph_ZoomEventForConnectedX;
            wrapper.MarkersSetForConnectedXEvent += FromZedGraph_MarkersSetForConnectedX;
            wrapper.MarkersMoveForConnectedXEvent += FromZedGraph_MarkersMoveForConnectedX;
            _ChartContainers.Add(wrapper);
            UGRID_Main.Children.Add(wrapper);
        }

        /// <summary>
        /// A UniformGrid dimension of 0 is computed from the child count. So Vertical and LeftRight
        /// put all charts in one row, and Horizontal puts them in one column.
        /// </summary>
        private void OrderChartsGrid()
        {
            switch (Order)
            {
                case ChartsOrder.Vertical:
                case ChartsOrder.LeftRight:
                    UGRID_Main.Columns = _ChartContainers.Count;
                    UGRID_Main.Rows = 0;
                    break;

                case ChartsOrder.Horizontal:
                    UGRID_Main.Columns = 0;
                    UGRID_Main.Rows = _ChartContainers.Count;
                    break;

                case ChartsOrder.Matrix:
                case ChartsOrder.TabsInOneChart:
                case ChartsOrder.Timing_Attitude:
                case ChartsOrder.Just_2_charts:
                    // One or two charts are stacked in a single column. Larger counts get a
                    // near-square grid.
                    if (_ChartContainers.Count <= 2)
                    {
                        UGRID_Main.Columns = 0;
                        UGRID_Main.Rows = _ChartContainers.Count;
                        break;
                    }

                    // Rows and columns are the floor and ceiling of the square root, with one row
                    // added if that is too small. For 5 charts that is 2 rows by 3 columns; for 7
                    // it is 2×3 = 6 < 7, so 3×3; for 3 it is 1×2 < 3, so 2×2; for 9 it is 3×3.
                    double sqrt = Math.Sqrt(_ChartContainers.Count);
                    double floor = Math.Floor(sqrt);
                    double mod = sqrt - floor;
                    int i1 = (int) floor;
                    int i2 = (int) floor + (mod > 0 ? 1 : 0);
                    if (i2 * i1 < _ChartContainers.Count)
                    {
                        i1++;
                    }

                    UGRID_Main.Columns = i2;
                    UGRID_Main.Rows = i1;
                    break;
            }
        }

        /// <summary>
        /// The mouse event is replayed on every other wrapper with the same X-axis title.
        /// </summary>
        private void FromZedGraph_MouseUpEvent(ChartData caller, MouseEventArgs e)
        {
            PerformOnOther(caller, other => other.MouseUpEventSimulation(e));
        }

        private void FromZedGraph_MouseDownEvent(ChartData caller, MouseEventArgs e)
        {
            PerformOnOther(caller, other => other.MouseDownEventSimulation(e));
        }

        private void FromZedGraph_MouseMoveEvent(ChartData caller, MouseEventArgs e)
        {
            PerformOnOther(caller, other => other.MouseMoveEventSimulation(e));
        }

        /// <summary>
        /// After the siblings get the new state, connecting while any wrapper has vertical markers
        /// sets vertical markers on every wrapper, the caller included.
        /// </summary>
        private void FromZedGraph_SetConnectedXEvent(ChartData caller, bool isConnectedX)
        {
            PerformOnOther(caller, other => other.SetConntedXEventHandler(isConnectedX));
            if (isConnectedX && _ChartContainers.Any(d => d.VerticalMarkersSet))
            {
                foreach (ZedGraphWrapper other in _ChartContainers)
                {
                    other.SetMarkerForConnectedX(MarkersTypes.Vertical);
                }
            }
        }

        private void FromZedGraph_ZoomEventForConnectedX(ChartData caller, ChartZoomRect zoomRect)
        {
            PerformOnOther(caller, other => other.ZoomSimulation(zoomRect));
        }

        private void FromZedGraph_MarkersSetForConnectedX(ChartData caller, MarkersTypes type)
        {
            PerformOnOther(caller, other => other.SetMarkerForConnectedX(type));
        }

        private void FromZedGraph_MarkersMoveForConnectedX(ChartData caller, MarkerData data)
        {
            PerformOnOther(caller, other => other.SetVerticalMarkerSimulation(data));
        }

        /// <summary>
        /// Skips wrappers without data, the wrapper whose GraphData equals the caller, and wrappers
        /// whose X-axis title differs. A wrapper whose ChartXAxis is null is still acted on. The
        /// caller's ChartXAxis is read whenever another wrapper has one.
        /// </summary>
        private void PerformOnOther(ChartData caller, Action<ZedGraphWrapper> action)
        {
            foreach (ZedGraphWrapper other in _ChartContainers)
            {
                if (other.GraphData == null || other.GraphData == caller)
                {
                    continue;
                }

                if (other.GraphData.ChartXAxis != null && other.GraphData.ChartXAxis.Title != caller.ChartXAxis.Title)
                {
                    continue;
                }

                action(other);
            }
        }

        /// <summary>
        /// Exceptions from the calculus path are logged to the dialog history. The frequency path
        /// has no catch here.
        /// </summary>
        private void ShowAnalyzeChart(AnalyzeEventArgs args)
        {
            switch (args.Type)
            {
                case AnalyzeTypes.PSD:
                case AnalyzeTypes.FFT:
                case AnalyzeTypes.CPS:
                    ShowFrequencyWindow(args);
                    break;
                case AnalyzeTypes.Integral1:
                case AnalyzeTypes.Integral2:
                case AnalyzeTypes.Derivative1:
                case AnalyzeTypes.Derivative2:
                    try
                    {
                        ShowCalculusWindow(args);
                    }
                    catch (Exception e)
                    {
                        ModalDialogHandler.Instance.AddToHistory("Data Recording", $"Failed Calculus operation: {e.Message}");
                    }
                    break;
            }
        }

        /// <summary>
        /// Each visible line is transformed over [xMin, xMax], and lines whose FFT returns an error
        /// message are left out. PSD and CPS are converted to a power spectrum, and CPS is then
        /// integrated. The frequency axis comes from the first line that succeeds.
        /// </summary>
        private void ShowFrequencyWindow(AnalyzeEventArgs args)
        {
            ChartData data = args.GraphData;
            int sampleRate = GraphsHandler.Instance[GraphParent].RecHeader.ControllerSampleRate;

            List<ChartLine> lines = new List<ChartLine>();
            List<ChartLine> dsList = new List<ChartLine>();
            ChartLine xLine = null;

            List<double> allX = data.ChartXAxis.Data;
            bool isZoom = args.IsZoom;
            // Without a zoom, the range is the first to last X sample. An empty X list makes First
            // throw.
            double xMin = isZoom ? args.ZoomXMin : allX.First();
            double xMax = isZoom ? args.ZoomXMax : allX.Last();

            foreach (ChartLine line in data.ChartLines.Where(d => d.IsVisibleOnGraph))
            {
                List<double> allY = line.GetData();

                string errMsg = MathCalculations.ForwardFFT(allX, allY, xMin, xMax, Double.NaN, Double.NaN, out var psd,
                    out var freq);
                if (String.IsNullOrEmpty(errMsg))
                {
                    if (args.Type == AnalyzeTypes.PSD || args.Type == AnalyzeTypes.CPS)
                    {
                        psd = MathCalculations.GetPowerSpectrum(psd, sampleRate);
                    }

                    if (args.Type == AnalyzeTypes.CPS)
                    {
                        // The step is the sample rate divided by the number of X samples in range.
                        // For example, 1000 Hz over 2000 samples gives 0.5.
                        psd = MathCalculations.GetPowerSpectrumIntegral(psd, (double)sampleRate / allX.Count(v => v >= xMin && v <= xMax));
                    }

                    if (xLine == null)
                    {
                        xLine = new ChartLine()
                        {
                            Data = freq,
                            Title = "Frequency [Hz]"
                        };
                        dsList.Add(xLine);
                    }

                    ChartLine lData = new ChartLine()
                    {
                        Data = psd,
                        Color = line.Color,
                        Title = args.ShortType(line.Title)
                    };

                    lines.Add(lData);
                    dsList.Add(lData);
                }
            }

            // The window title closes the bracket right away, and the chart title adds ", DC
            // removed" before closing it.
            string zoomStr = " " + args.Units() + " (" + (isZoom ? "Zoomed range" : "Full range");
            string title = args.LongType() + zoomStr;
            // The key depends only on the parent type, so a later analysis replaces the earlier
            // result through AddOrUpdate. The X axis is logarithmic and no zoom rectangle is
            // given.
            ShowChart(args.GraphParentType() + "Graph", title + ")", title + ", DC removed)", lines, dsList, xLine, null,
                true);
        }

        /// <summary>
        /// Always works on the full X data. IsZoom changes only the title. The result's Y range is
        /// the minimum and maximum over all result lines, written into the source chart's ZoomRect
        /// object.
        /// </summary>
        private void ShowCalculusWindow(AnalyzeEventArgs args)
        {
            ChartData data = args.GraphData;

            List<ChartLine> lines = new List<ChartLine>();
            List<ChartLine> dsList = new List<ChartLine>();
            ChartLine xLine = null;

            List<double> allX = data.ChartXAxis.Data;
            double tolerance = Double.NaN;
            double sampleRate = GraphsHandler.Instance[GraphParent].RecHeader.ControllerSampleRate;

            // If no line produces a result, these stay infinite, but ShowChart then returns early
            // because the list is empty.
            double min = Double.PositiveInfinity;
            double max = Double.NegativeInfinity;
            foreach (ChartLine line in data.ChartLines.Where(d => d.IsVisibleOnGraph))
            {
                List<double> allY = line.GetData();

                List<double> derivatives;
                switch (args.Type)
                {
                    case AnalyzeTypes.Derivative1:
                        derivatives = MathCalculations.Derivate(data.ChartXAxis.Data, allY, 1, tolerance, sampleRate);
                        break;
                    case AnalyzeTypes.Derivative2:
                        derivatives = MathCalculations.Derivate(data.ChartXAxis.Data, allY, 2, tolerance, sampleRate);
                        break;
                    case AnalyzeTypes.Integral1:
                        derivatives = MathCalculations.Integral(data.ChartXAxis.Data, allY, 1);
                        break;
                    case AnalyzeTypes.Integral2:
                        derivatives = MathCalculations.Integral(data.ChartXAxis.Data, allY, 2);
                        break;
                    default:
                        continue;
                }

                if (xLine == null)
                {
                    // Copies the X data into a new list, so the result chart does not hold the
                    // source's list object.
                    xLine = new ChartLine()
                    {
                        Data = new List<double>(data.ChartXAxis.Data),
                        Title = data.ChartXAxis.Title
                    };

                    dsList.Add(xLine);
                }

                ChartLine lData = new ChartLine()
                {
                    Data = derivatives,
                    Color = line.Color,
                    Title = args.ShortType(line.Title)
                };

                lines.Add(lData);
                dsList.Add(lData);

                // An empty result list makes Min throw, which ShowAnalyzeChart catches and logs.
                min = Math.Min(min, lData.Data.Min());
                max = Math.Max(max, lData.Data.Max());
            }

            string zoomStr = " (" + (args.IsZoom ? "Zoomed range" : "Full range") + ")";
            string title = args.LongType() + zoomStr;

            ChartZoomRect zoomRect = args.GraphData.ZoomRect;
            zoomRect.Bottom = min;
            zoomRect.Top = max;

            ShowChart(args.GraphParentType() + "Graph", title, title, lines, dsList, xLine, zoomRect, false);
        }

        /// <summary>
        /// With no lines, logs a failure and shows nothing. Otherwise it stores a one-chart
        /// GraphData stamped with the current time under gp and opens it. The last argument of
        /// ModalChart.Show is true only when no zoom rectangle is given, as on the frequency path.
        /// </summary>
        internal static void ShowChart(string gp, string wndTitle, string chartTitle, List<ChartLine> chartLines,
            List<ChartLine> dsList, ChartLine x, ChartZoomRect zoomRect, bool isLog)
        {
            if (chartLines.Count == 0)
            {
                ModalDialogHandler.Instance.AddToHistory("Data Recording", "Failed processing input signal");
                return;
            }

            ChartData fftRes = new ChartData(chartTitle, 1, chartLines, x)
            {
                IsPropertiesEnabled = false,
                IsXLogarithmic = isLog,
                ZoomRect = zoomRect,
            };

            GraphData gd = new GraphData
            {
                Charts = new List<ChartData>() {fftRes},
                Lines = dsList,
                RecHeader = new DataRecHeader(1),
                About = new GraphAboutData()
                {
                    RecordingTime = CommonStrings.ToDisplayDT(DateTime.Now)
                }
            };

            GraphsHandler.Instance.AddOrUpdate(gp, gd);

            ModalChart.Show(gp, wndTitle, zoomRect == null);
        }

        private void BTN_BackToAllCharts_Click(object sender, RoutedEventArgs e)
        {
            BackToAllCharts();
        }

        /// <summary>
        /// Puts all wrappers back into the grid in list order, hides the back button and relays the
        /// grid by Order.
        /// </summary>
        private void BackToAllCharts()
        {
            BTN_Back.Visibility = Visibility.Collapsed;
            UGRID_Main.Children.Clear();

            foreach (ZedGraphWrapper graph in _ChartContainers)
            {
                UGRID_Main.Children.Add(graph);
            }

            OrderChartsGrid();
        }

        /// <summary>
        /// Copies the current GraphData under a fixed derived key, replacing any earlier duplicate,
        /// and shows it in a new ChartWindow. ShowDialog blocks until that window closes.
        /// </summary>
        internal void PopOutAllCharts()
        {
            if (!GraphsHandler.Instance.Contains(GraphParent))
            {
                return;
            }

            GraphData newGraphData = new GraphData(GraphsHandler.Instance[GraphParent]);
            string description = GraphParent + "_DuplicateWindow";
            GraphsHandler.Instance.AddOrUpdate(description, newGraphData);

            ChartWindow newWindow = new ChartWindow
            {
                CHART_Handler =
                {
                    GraphFile = "Temp graph file",
                    GraphParent = description,
                    Order = Order
                }
            };

            newWindow.CHART_Handler.LoadChartNotFromFile();
            newWindow.CHART_Handler.ClickTabExternal("Graphs");

            newWindow.ShowDialog();
        }

        private void ShowOnlyThisChart(ChartData chart)
        {
            if (!GraphsHandler.Instance.Contains(GraphParent))
            {
                return;
            }

            // Matches by GraphData equality. Charts not found are ignored.
            var zedGraph = _ChartContainers.FirstOrDefault(d => d.GraphData == chart);
            if (zedGraph == null)
            {
                return;
            }

            // The other wrappers leave the grid but stay in the list and are not disposed.
            // BackToAllCharts or InitiateCharts puts them back.
            UGRID_Main.Children.Clear();
            UGRID_Main.Children.Add(zedGraph);
            UGRID_Main.Columns = 1;
            UGRID_Main.Rows = 1;
            BTN_Back.Visibility = Visibility.Visible;
        }
    }
}
