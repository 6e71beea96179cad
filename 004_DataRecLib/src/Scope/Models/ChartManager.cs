/*
 * Turns each recorded signal into a TeeChart line, a matching symbol series and its own custom
 * Y-axis, and keeps them in one dictionary keyed by signal name that the measurements manager also
 * reads. A session runs OnStart to rebuild series and axes, then UpdateWithScaledData for each
 * batch of samples, then OnStop to snapshot axis ranges for later resets and spectrum requests.
 * Scroll, zoom and reset all lead to one routine that relabels the grid, refreshes the cell-length
 * status and stacks the visible Y-axes. Marker, zoom, drawing and measurement work is handed to
 * helper managers built around the same chart.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media;
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using Charter;
using Charter.ZGraphWrapper;
using QualaTix;
using PCSuiteCommons;
using Steema.TeeChart;
using Steema.TeeChart.Drawing;
using Steema.TeeChart.Functions;
using Steema.TeeChart.Styles;
using Color = System.Drawing.Color;

namespace DataRecLib.Scope.Models
{
    /// <summary>
    /// Manages the TeeChart visualization for the oscilloscope display.
    /// This class serves as the primary coordinator for chart-related operations, 
    /// delegating specific tasks to specialized managers for markers, zooming, and drawing.
    /// It handles the lifecycle of the chart, including initialization, data updates, 
    /// and responding to user interactions (via ContextMenu and UI events).
    /// Also manages signal visualization properties such as Y-axes, line styles, 
    /// and measurements.
    /// </summary>
    internal class ChartManager
    {
        /// <summary>
        /// Number of grid intervals per axis; SetAxisLabelsToGridTicks writes one more label than
        /// this, because the maximum is labelled separately.
        /// </summary>
        public const int OscilNumOfGridLines = 10;
        private readonly TChart _TChart;
        private readonly ScopeContainer _ScopeContainer;
        private readonly ChartDrawManager _DrawManager;
        private readonly ChartMarkersManager _MarkersManager;
        private readonly ChartMeasurementsManager _MeasurementsManager;
        private readonly ChartContextMenuManager _ContextMenuManager;
        private readonly ChartZoomManager _ZoomManager;
        /// <summary>
        /// Unscaled pixel margin, multiplied by the current DPI scale wherever it is applied; also
        /// the left margin used when no Y-axis is visible.
        /// </summary>
        private const double LeftMargin = 40;

        // Maps signal names to their corresponding chart data components (series and axis)
        private readonly Dictionary<string, SignalChartData> _SignalToChartData = new Dictionary<string, SignalChartData>();

        // Callback for notifying when chart proportions change
        public Action<Dictionary<string, double>> ProportionChanged { get; set; }

        // Maps signal names to their Y-axes
        public Dictionary<string, Axis> SignalToYAxis => _SignalToChartData.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.YAxis);

        /// <summary>
        /// Both lists are rebuilt on every access and follow the dictionary's enumeration order, so
        /// index i means the i-th signal added in OnStart.
        /// </summary>
        private List<FastLine> FastLines => _SignalToChartData.Values.Select(sd => sd.FastLine).ToList();
        private List<Axis> YAxes => _SignalToChartData.Values.Select(sd => sd.YAxis).ToList();
        private double CurrentDpiScale => DPIManager.Instance.CurrentDpiScale;
        private int ScaledFontSize => DPIManager.Instance.ScaledFontSize;

        /// <summary>
        /// Holds the X and per-signal Y ranges captured in OnStop, which ResetChart restores and
        /// PerformFrequency uses when no zoom is requested.
        /// </summary>
        private readonly InitAxesRanges _InitAxisRange = new InitAxesRanges();
        /// <summary>
        /// One tooltip shared by every symbol series; OnMouseMove rewrites or empties its text on
        /// each mouse move.
        /// </summary>
        private ToolTip _PointTooltip = new ToolTip { BackColor = Color.White };

        /// <summary>
        /// Initializes a new instance of the ChartManager class.
        /// </summary>
        /// <param name="chart">The TeeChart instance to be managed.</param>
        /// <param name="scopeContainer">The container holding scope configuration and data.</param>
        /// <param name="contextMenuManager">The manager responsible for the chart's context menu.</param>
        public ChartManager(TChart chart, ScopeContainer scopeContainer, ChartContextMenuManager contextMenuManager)
        {
            _TChart = chart;
            _ScopeContainer = scopeContainer;
            
            // The markers manager is created first because the draw and zoom managers take it as a
            // dependency.
            _MarkersManager = new ChartMarkersManager(chart, scopeContainer);
            _DrawManager = new ChartDrawManager(chart, scopeContainer, _MarkersManager);
            // The measurements manager gets the same dictionary instance, so it sees the signals
            // that OnStart adds later without being told again.
            _MeasurementsManager = new ChartMeasurementsManager(chart, _SignalToChartData);
            _ContextMenuManager = contextMenuManager;
            _ZoomManager = new ChartZoomManager(chart, scopeContainer, _MarkersManager);
            // Zoom changes go through the same relabel and axis-stacking routine as scrolling and
            // resets.
            _ZoomManager.ChartProportionChanged += OnChartProportionChanged;
            
            InitChart();
            contextMenuManager.AssignContextMenu(_TChart);
            DPIManager.Instance.DpiScaleChanged += OnDpiScaleChanged;
            _TChart.Disposed += (s, e) => DPIManager.Instance.DpiScaleChanged -= OnDpiScaleChanged;
            _ScopeContainer.ConfigFileLoaded += () =>
            {
                // After a configuration file loads, only the plot background is updated from the
                // first chart setup; series and axes stay as they are until the next OnStart.
                _TChart.Walls.Back.Color = ChartDataToZData.MColorToDColor(_ScopeContainer.Charts.GetChartsSetup().First().BGColor);
            };
        }

        /// <summary>
        /// Toggles the visibility of horizontal markers associated with a signal config
        /// </summary>
        /// <param name="signalConfig">The signal config</param>
        /// <param name="show">True to show, false to hide</param>
        internal void ToggleHMarkers(object signalConfig, bool show)
        {
            _MarkersManager.ToggleHMarkers((SignalConfigM)signalConfig, show);
        }

        /// <summary>
        /// Toggles the visibility of vertical markers.
        /// </summary>
        /// <param name="show">True to show, false to hide.</param>
        public void ToggleVMarkers(bool show)
        {
            _MarkersManager.ToggleVMarkers(show);
            // Keeps the context menu's marker state in step with what is drawn.
            _ContextMenuManager.ShowingVerticalMarkers = show;

            if (show)
            {
                // A redraw is forced only when showing, so markers appear without waiting for the
                // next paint.
                _TChart.Draw();
            }
        }

        /// <summary>
        /// Reset the vertical markers to the initial position.
        /// </summary>
        public void ResetMarkersPosition()
        {
            // Markers go back to the current visible X span, not the span saved at stop time.
            _MarkersManager.ResetVMarkersPos(_TChart.Axes.Bottom.Minimum, _TChart.Axes.Bottom.Maximum);
        }        

        /// <summary>
        /// Automatically zooms the Y-axes of all visible signals to fit the data.
        /// </summary>
        public void AutoZoomYAxis()
        {
            _ZoomManager.AutoZoomYAxis(_SignalToChartData);
        }

        /// <summary>
        /// Zooms the chart to the range defined by the two active markers.
        /// </summary>
        public void ZoomToMarkers()
        {
            _ZoomManager.ZoomToMarkers();
        }

        /// <summary>
        /// Computes and displays the frequency analysis (FFT) of the currently visible signals.
        /// </summary>
        /// <param name="args">Analysis arguments including the type of analysis (PSD, CPS, CPSsqrt).</param>
        public void PerformFrequency(AnalyzeEventArgs args)
        {
            List<ChartLine> lines = new List<ChartLine>();
            List<ChartLine> cltable = new List<ChartLine>();
            ChartLine cl_x = null;

            // With zoom the visible X window is analysed, otherwise the range saved by OnStop; for
            // example, after zooming to 0.2–0.4 s only samples inside that window go into the
            // transform.
            double sig_min = args.IsZoom ? _TChart.Axes.Bottom.Minimum : _InitAxisRange.XAxisRange.Item1;
            double sig_max = args.IsZoom ? _TChart.Axes.Bottom.Maximum : _InitAxisRange.XAxisRange.Item2;
            // The loop sample rate both scales the power spectrum and gives the bin width used for
            // integration.
            double sigFreq = CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            List<double> magnitude = null;
            List<double> frequency = null;

            foreach (var sig in _SignalToChartData.Keys)
            {
                var fline = _SignalToChartData[sig].FastLine;
                if (fline.Visible)
                {
                    FastLine cf1 = fline;
                    List<double> x = ValueListToList(cf1.XValues);
                    List<double> y = ValueListToList(cf1.YValues);
                    // The magnitude and frequency lists are filled by reference; a non-empty error
                    // string makes this signal drop out of the result without any message.
                    string err = MathCalculations.ForwardFFT(x, y, sig_min, sig_max, double.NaN, double.NaN, out magnitude, out frequency);

                    if (string.IsNullOrEmpty(err))
                    {
                        // The three steps build on each other: PSD stops after the power
                        // spectrum, CPS adds the integral, and CPSsqrt adds the integral and then its
                        // square root.
                        if (args.Type == AnalyzeTypes.PSD || args.Type == AnalyzeTypes.CPS || args.Type == AnalyzeTypes.CPSsqrt)
                        {
                            magnitude = MathCalculations.GetPowerSpectrum(magnitude, sigFreq);
                        }

                        if (args.Type == AnalyzeTypes.CPS || args.Type == AnalyzeTypes.CPSsqrt)
                        {
                            // The integration step is the sample rate divided by the number of
                            // samples in the analysed window; for example, 1000 Hz with 500 points
                            // gives a step of 2.
                            magnitude = MathCalculations.GetPowerSpectrumIntegral(magnitude, sigFreq / x.Count(v => v >= sig_min && v <= sig_max));
                        }

                        if (args.Type == AnalyzeTypes.CPSsqrt)
                        {
                            magnitude = MathCalculations.GetPowerSpectrumIntegralSqrt(magnitude);
                        }

                        // The frequency column is taken from the first signal that transforms
                        // without error and is shared by every other column in the table.
                        if (cl_x == null)
                        {
                            cl_x = new ChartLine(Local.FrequencyTitle) { Data = frequency };
                            cltable.Add(cl_x);
                        }

                        var c = cf1.Color;
                        // The spectrum line keeps its signal's colour, converted from a
                        // System.Drawing colour to a WPF colour.
                        ChartLine cl = new ChartLine(args.ShortType(sig)) { Data = magnitude, Color = System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B) };
                        lines.Add(cl);
                        cltable.Add(cl);
                    }
                }
            }

            string rangeText = args.IsZoom ? "Zoomed range" : "Full range";
            // The title is left with an open parenthesis so that it can be closed in two ways:
            // plainly for the chart, and with a DC-removed note for the second caption.
            string title = $"{args.LongType()} {args.Units()} ({rangeText}";
            ChartsContainer.ShowChart(args.GraphParentType() + "Graph", title + ")", title + ", DC removed)", lines, cltable, cl_x, null, true);
        }

        /// <summary>
        /// Copies only the first Count entries of the value array into a new list, so later changes
        /// to the series do not alter the copy.
        /// </summary>
        private List<double> ValueListToList(ValueList list)
        {
            List<double> ret = new List<double>();
            for (int i = 0; i < list.Count; i++)
            {
                ret.Add(list.Value[i]);
            }
            return ret;
        }

        private void InitChart()
        {
            // Most built-in axis lines and grids are hidden; the bottom axis and the custom Y-axes
            // get their labels from SetAxisLabelsToGridTicks instead.
            _TChart.Legend.Visible = false;
            _TChart.Header.Visible = false;
            _TChart.Axes.Left.AxisPen.Visible = false;
            _TChart.Axes.Left.Grid.Visible = false;
            _TChart.Axes.Top.AxisPen.Visible = false;
            _TChart.Axes.Right.AxisPen.Visible = false;
            _TChart.Axes.Bottom.AxisPen.Visible = false;
            _TChart.Axes.Bottom.Grid.Visible = false;
            _TChart.Walls.Back.Gradient.Visible = false;
            _TChart.Walls.Back.Transparent = false;
            _TChart.Walls.Back.Visible = true;
            _TChart.Walls.Back.Pen.Visible = false;
            _TChart.Walls.Back.Color = Color.White;
            // Margins are given in pixels and scaled by DPI, so that RefreshYAxesVisibility can
            // later set the left margin in the same units.
            _TChart.Panel.MarginLeft = LeftMargin * CurrentDpiScale;
            _TChart.Panel.MarginTop = 30 * CurrentDpiScale;
            _TChart.Panel.MarginRight = LeftMargin * CurrentDpiScale;
            _TChart.Panel.MarginUnits = PanelMarginUnits.Pixels;
            // Panning uses the middle button; whether it is allowed at all is switched by OnStart
            // and OnStop.
            _TChart.Panning.MouseButton = MouseButtons.Middle;
            _TChart.Scroll += (s, e) => OnChartProportionChanged();
            // The draw manager's AfterDraw handler runs on every paint, just before the series are
            // drawn.
            _TChart.BeforeDrawSeries += (s, e) => _DrawManager.AfterDraw();
            _TChart.MouseMove += OnMouseMove;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Only visible symbol series are tested, and the first one hit under the cursor wins.
            foreach (var series in _TChart.Series.OfType<Points>().Where(ps => ps.Visible))
            {
                int pointIndex = series.Clicked(e.X, e.Y);
                if (pointIndex != -1)
                {
                    var xValue = series.XValues[pointIndex];
                    var yValue = series.YValues[pointIndex];
                    var xValueString = xValue.ToString("0.####", CultureInfo.InvariantCulture);
                    // X is shown with up to four invariant-culture decimals to match the
                    // bottom-axis labels, while Y uses the same human-readable format as the
                    // Y-axis labels.
                    var yValueString = yValue.ToHumanDisplay_4_NC();
                    var tooltipString = $"({xValueString}, {yValueString})";

                    _PointTooltip.SetToolTip(_TChart, tooltipString);
                    // The text colour follows the symbol pen, which UpdateLineColor sets to the
                    // signal colour.
                    _PointTooltip.ForeColor = series.Pointer.Pen.Color;
                    return;
                }
            }
            // With no point under the cursor the text is emptied, which hides any tooltip still
            // showing.
            _PointTooltip.SetToolTip(_TChart, string.Empty);
        }

        /// <summary>
        /// Fills each signal's symbol series with the points of its line.
        /// </summary>
        public void DrawLinesSymbols()
        {
            // Each signal's symbol series is rebuilt in full from its line, one symbol per plotted
            // sample, so symbols match the latest data exactly.
            foreach (var key in _SignalToChartData.Keys)
            {
                FastLine fline = _SignalToChartData[key].FastLine;
                Points points = _SignalToChartData[key].Points;

                points.Clear();
                for (int q = 0; q < fline.Count; q++)
                {
                    points.Add(fline.XValues[q], fline.YValues[q]);
                }
            }
        }
        
        /// <summary>
        /// Updates the chart with the latest scaled data points.
        /// </summary>
        /// <param name="res">The processed data collection result.</param>
        /// <param name="setXAxisRange">True to reset the X-axis to the full data range.</param>
        public void UpdateWithScaledData(DataCollectResult res, bool setXAxisRange)
        {
            if (setXAxisRange)
            {
                // The X range is reset and relabelled only when it really differs, so repeated
                // batches with the same span do not rebuild the labels.
                if (_TChart.Axes.Bottom.Minimum != res.ScopeX_Min || _TChart.Axes.Bottom.Maximum != res.ScopeX_Max)
                {
                    _TChart.Axes.Bottom.SetMinMax(res.ScopeX_Min, res.ScopeX_Max);
                    SetAxisLabelsToGridTicks(_TChart.Axes.Bottom, true);
                }
            }

            // This relies on res.DataY listing the signals in the same order as they were added in
            // OnStart, because row i is written into the i-th line.
            for (int i = 0; i < res.DataY.Count; i++)
            {
                // BeginUpdate and EndUpdate wrap the clear-and-refill, so the line is redrawn once
                // per batch rather than once per point.
                FastLines[i].BeginUpdate();
                FastLines[i].Clear();
                var dataY = res.DataY[i];
                // NaN samples are skipped, so a line holds only real values and can have fewer
                // points than DataX.
                for (int j = 0; j < res.DataX.Length; j++)
                {
                    if (!double.IsNaN(dataY[j]))
                    {
                        FastLines[i].Add(res.DataX[j], dataY[j]);
                    }
                }
                FastLines[i].EndUpdate();
            }

            bool signalCapturedOnTrigger = _ScopeContainer.Status.ScopeState == ScopeStates.StoppedOnTrigger;
            bool dataComesFromTrigger = _ScopeContainer.Common.ScopeRunMode == ScopeRunModes.CollectToTrigger;
            // Symbols are drawn only for a capture that both ran in collect-to-trigger mode and
            // stopped on the trigger; other runs show lines alone.
            if (signalCapturedOnTrigger && dataComesFromTrigger)
            {
                DrawLinesSymbols();
            }
        }

        /// <summary>
        /// Resets the chart for a new data collection session.
        /// </summary>
        /// <param name="dataCollect">The configuration of signals to be collected.</param>
        public void OnStart(DataCollectM dataCollect)
        {
            // Removing all series, custom axes and dictionary entries first makes the key add
            // below safe for a fresh session; one signal name repeated within the same list would
            // still throw.
            Clear();
            ChartSetup chartSetup = _ScopeContainer.Charts.GetChartsSetup().First();
            Color bgColor = ChartDataToZData.MColorToDColor(chartSetup.BGColor);
            Color textColor = ChartDataToZData.MColorToDColor(chartSetup.TextColor);
            Color gridColor = ChartDataToZData.MColorToDColor(chartSetup.GridColor);

            foreach (var signalVectorPair in dataCollect.VisibleSignals)
            {
                FastLine fline = ChartElementsFactory.CreateFastLine(signalVectorPair.VectorM);
                Axis yAxis = ChartElementsFactory.CreateCustomYAxis(signalVectorPair);
                Points points = ChartElementsFactory.CreatePointsLine(_TChart.Chart, signalVectorPair.VectorM, bgColor);
                // The line and its symbol series share one custom Y-axis, so both scale together
                // when that axis is zoomed or set.
                fline.CustomVertAxis = yAxis;
                points.CustomVertAxis = yAxis;
                _TChart.Series.Add(fline);
                _TChart.Series.Add(points);
                _TChart.Axes.Custom.Add(yAxis);
                _SignalToChartData.Add(signalVectorPair.Signal, new SignalChartData(yAxis, fline, points));
            }
            _TChart.Walls.Back.Color = bgColor;
            // Panning stays off while data is collected; OnStop turns it back on in both
            // directions.
            _TChart.Panning.Allow = ScrollModes.None;
            _DrawManager.DisplayingDataAfterStop = false;
            _DrawManager.GeneralTextColor = textColor;
            // Labels can be built only now, once every custom axis is in the chart.
            UpdateCustomAxesLabels();

            // Before any zoom, the cell length comes from the configured duration rather than from
            // the axis span.
            RefreshCellLengthDisplay(_ScopeContainer.Common.DurationSec);
            _MarkersManager.OnStart(_SignalToChartData, textColor, bgColor, gridColor);
            // Called after the markers manager is set up, so markers start hidden and the context
            // menu flag is cleared.
            ToggleVMarkers(false);
            _MeasurementsManager.OnStart(dataCollect, bgColor);
            _ZoomManager.DisableZoom();
        }

        /// <summary>
        /// Updates the chart state after worker stops.
        /// </summary>
        public void OnStop()
        {
            _TChart.Panning.Allow = ScrollModes.Both;
            // A forced stop does not switch the draw manager into after-stop display mode.
            if (_ScopeContainer.Status.ScopeState != ScopeStates.StoppedForce)
            {
                _DrawManager.DisplayingDataAfterStop = true;
            }
            // The ranges captured here are what ResetChart restores and what an unzoomed spectrum
            // analyses.
            _InitAxisRange.XAxisRange = new Tuple<double, double>(_TChart.Axes.Bottom.Minimum, _TChart.Axes.Bottom.Maximum);
            // The snapshot is rebuilt each stop, so signals from an earlier session leave no stale
            // ranges.
            _InitAxisRange.SignalToYAxisRange.Clear();
            foreach (var key in SignalToYAxis.Keys)
            {
                Axis yAxis = SignalToYAxis[key];
                Tuple<double, double> oldAxisRange = new Tuple<double, double>(yAxis.Minimum, yAxis.Maximum);
                _InitAxisRange.SignalToYAxisRange.Add(key, oldAxisRange);
            }
            
            _MarkersManager.OnStop();
            _ContextMenuManager.ShowingVerticalMarkers = _MarkersManager.ShowingVMarkers;
            // The refresh runs synchronously on the WPF application dispatcher, so OnStop does not
            // return until the chart has refreshed.
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                 new Action(() =>
                 {
                     _TChart.Refresh();
                 }));
            // Zoom is turned on only once collection has stopped; OnStart turns it off again.
            _ZoomManager.ActivateZoom();
        }

        /// <summary>
        /// Updates the saved initial axis ranges from the current chart state.
        /// </summary>
        public void UpdateInitAxisRanges()
        {
            // Hands each signal's current Y range to the saved ranges, so a later ResetChart
            // returns to it rather than to the stop-time snapshot.
            foreach (var signal in SignalToYAxis.Keys)
            {
                var min = SignalToYAxis[signal].Minimum;
                var max = SignalToYAxis[signal].Maximum;
                Tuple<double, double> oldAxisRange = new Tuple<double, double>(min, max);
                _InitAxisRange.UpdateRange(signal, oldAxisRange);
            }
        }

        private void Clear()
        {
            // Series, dictionary and custom axes are cleared together so that no axis or series
            // outlives its dictionary entry.
            _TChart.Series.Clear();
            _SignalToChartData.Clear();
            _TChart.Axes.Custom.Clear();
        }
        
        private void RefreshCellLengthDisplay(double xAxisLength)
        {
            _ScopeContainer.Status.ShowCellLengthDisplay = true;
            // The span is split into ten cells, the same count as OscilNumOfGridLines; for
            // example, 0.5 s gives 0.05, shown as 50 ms, and 5 s gives 0.5, shown in sec.
            double cellLength = xAxisLength / OscilNumOfGridLines;
            _ScopeContainer.Status.CellLength = (cellLength < 0.1 ? cellLength * 1000 : cellLength).ToHumanDisplay_4();
            _ScopeContainer.Status.CellLengthUnits = cellLength < 0.1 ? "ms" : "sec";
        }

        /// <summary>
        /// Runs after a scroll, a zoom-manager change or ResetChart, and rebuilds Y and X labels,
        /// the status cell length and the axis layout from the new ranges.
        /// </summary>
        private void OnChartProportionChanged()
        {
            UpdateCustomAxesLabels();
            RefreshCellLengthDisplay(_TChart.Axes.Bottom.Maximum - _TChart.Axes.Bottom.Minimum);
            SetAxisLabelsToGridTicks(_TChart.Axes.Bottom, true);
            // Each signal maps to the absolute span of its Y-axis; for example, -5 to 5 gives 10.
            Dictionary<string, double> signalToYProportion = _SignalToChartData.ToDictionary(kvp => kvp.Key, kvp =>
            {
                Axis axis = kvp.Value.YAxis;
                return Math.Abs((axis.Maximum - axis.Minimum));
            });
            ProportionChanged?.Invoke(signalToYProportion);
            RefreshYAxesVisibility();
        }

        private void UpdateSignalYAxisVisibility(SignalConfigData data)
        {
            // Throws KeyNotFoundException for a signal not set up by the last OnStart, as do the
            // other per-signal update methods.
            _SignalToChartData[data.Signal].YAxis.Visible = data.ShowYAxis;
            // Relabelling and restacking follow because axis positions and the left margin depend
            // on which axes are visible.
            UpdateCustomAxesLabels();
            RefreshYAxesVisibility();
        }

        private void UpdateLineVisibility(SignalConfigData data)
        {
            _SignalToChartData[data.Signal].FastLine.Visible = data.ShowInScope;
            // The line and its symbols are shown or hidden together.
            _SignalToChartData[data.Signal].Points.Visible = data.ShowInScope;
        }

        private void UpdateLineColor(SignalConfigData data)
        {
            Color color = ChartDataToZData.MColorToDColor(data.Color);
            _SignalToChartData[data.Signal].FastLine.Color = color;
            // The symbol pen takes the line colour too, which the tooltip and the cross symbol
            // fill then read.
            _SignalToChartData[data.Signal].Points.Pointer.Pen.Color = color;
        }

        private void UpdateYAxisColor(SignalConfigData data)
        {
            Color color = ChartDataToZData.MColorToDColor(data.Color);
            Axis yAxis = _SignalToChartData[data.Signal].YAxis;
            yAxis.AxisPen.Color = color;
            yAxis.Labels.Font.Color = color;
            yAxis.Ticks.Color = color;
            yAxis.Title.Font.Color = color;
            // Label items carry their own font, so they are recoloured separately from the
            // axis-level label font.
            RefreshAxisLabelsColor(yAxis);
        }

        private void UpdateSymbolStyle(SignalConfigData data)
        {
            Points points = _SignalToChartData[data.Signal].Points;
            points.Pointer.Style = data.SymbolStyle;
            // A cross symbol is filled with the signal colour; any other style is filled with the
            // plot background colour.
            points.Color = data.SymbolStyle == PointerStyles.Cross ? points.Pointer.Pen.Color : _TChart.Walls.Back.Color;
            // While the scope runs, symbols are refilled by UpdateWithScaledData, so they are
            // redrawn here only when it is off.
            if (!_ScopeContainer.Status.ScopeOn)
            {
                DrawLinesSymbols();
            }
        }

        /// <summary>
        /// Updates the chart and related components after a signal configuration has changed.
        /// </summary>
        /// <param name="data">The new signal configuration data.</param>
        /// <param name="oldYAxisRange">The previous Y-axis range for comparison.</param>
        public void UpdateSignal(SignalConfigData data, (double, double) oldYAxisRange)
        {
            (double min, double max) = (data.Min, data.Max);
            // The range is applied only when an end actually changed; comparing against
            // double.Epsilon means any nonzero difference counts.
            if (AreDifferent(min, oldYAxisRange.Item1) || AreDifferent(max, oldYAxisRange.Item2))
            {
                _SignalToChartData[data.Signal].YAxis.SetMinMax(min, max);
            }
            _MeasurementsManager.UpdateSignalMeasurements(data);
            UpdateCustomAxesLabels();
            _TChart.Refresh();

            // Local helper used by the range check above.
            bool AreDifferent(double a, double b) => Math.Abs(a - b) > double.Epsilon;
        }

        /// <summary>
        /// Refreshes visual properties of the chart and related components from the current signal configuration data.
        /// </summary>
        public void UpdateSignalVisualProperties(SignalConfigData data)
        {
            // Order matters: UpdateSymbolStyle reads the symbol pen colour that UpdateLineColor
            // has just set.
            UpdateSignalYAxisVisibility(data);
            UpdateLineVisibility(data);
            UpdateLineColor(data);
            UpdateYAxisColor(data);
            UpdateSymbolStyle(data);
            // Markers and measurements are refreshed last so they see the visibility and colours
            // already applied.
            _MarkersManager.RefreshFromVisualProperties(_ContextMenuManager.ShowingVerticalMarkers);
            _MeasurementsManager.RefreshFromVisualProperties();
        }

        /// <summary>
        /// Re-position all visible custom Y-axes.
        /// </summary>
        public void RefreshYAxesVisibility()
        {
            List<Axis> visibleYAxes = YAxes.Where(yAxis => yAxis.Visible).ToList();
            // Axes are stacked leftwards from a start offset, each moved by its widest label plus
            // a fixed gap; for example, widths 30 and 40 place the axes at -20 and -85, and the
            // offset ends at -160.
            double yAxePosX = -20;
            for (int i = 0; i < visibleYAxes.Count; i++)
            {
                Axis yAxis = visibleYAxes[i];
                double maxLabelsWidth = -(visibleYAxes[i].MaxLabelsWidth()) - 35;
                // Offsets build up unscaled and are multiplied by the DPI scale only when applied.
                yAxis.RelativePosition = yAxePosX * CurrentDpiScale;
                yAxePosX += maxLabelsWidth;
            }
            
            // The left margin becomes the total stacked width, 160 times the scale in the example
            // above, so every axis fits inside the panel.
            _TChart.Panel.MarginLeft = visibleYAxes.Count == 0 ? LeftMargin * CurrentDpiScale : -yAxePosX * CurrentDpiScale;
        }

        /// <summary>
        /// Resets the chart zoom and pan to the initial measurement ranges.
        /// </summary>
        public void ResetChart()
        {
            _TChart.Axes.Bottom.SetMinMax(_InitAxisRange.XAxisRange.Item1, _InitAxisRange.XAxisRange.Item2);
            foreach (var signal in SignalToYAxis.Keys)
            {
                // Signals with no saved range keep their current axis range.
                if (_InitAxisRange.SignalToYAxisRange.TryGetValue(signal, out Tuple<double, double> oldRange) && SignalToYAxis.TryGetValue(signal, out var yAxis))
                {
                    yAxis.SetMinMax(oldRange.Item1, oldRange.Item2);
                }
            }
            // Called after all ranges are set, so labels, status and axis layout match the
            // restored view.
            OnChartProportionChanged();
        }

        /// <summary>
        /// Updates the labels of all custom axes to match the grid.
        /// </summary>
        private void UpdateCustomAxesLabels()
        {
            foreach (Axis axis in _TChart.Axes.Custom)
            {
                SetAxisLabelsToGridTicks(axis, false);
            }
        }

        private void SetAxisLabelsToGridTicks(Axis axis, bool xAxis)
        {
            // For example, a range of 0 to 1 gives steps of 0.1 and labels 0, 0.1 … 0.9 from the
            // loop.
            double gridLength = (axis.Maximum - axis.Minimum) / OscilNumOfGridLines;
            axis.Labels.Items.Clear();
            for (int i = 0; i < OscilNumOfGridLines; i++)
            {
                double grid = axis.Minimum + gridLength * i;
                // X labels use up to four invariant-culture decimals, while Y labels use the
                // human-readable format that the tooltip also uses.
                var gridString = xAxis ? grid.ToString("0.####", CultureInfo.InvariantCulture) : grid.ToHumanDisplay_4_NC();
                axis.Labels.Items.Add(grid, gridString);
            }
            // The maximum is labelled on its own instead of as minimum plus ten steps, so the last
            // label sits exactly on the axis end whatever the rounding.
            var lastGridString = xAxis ? axis.Maximum.ToString("0.####", CultureInfo.InvariantCulture) : axis.Maximum.ToHumanDisplay_4_NC();
            axis.Labels.Items.Add(axis.Maximum, lastGridString);
            // Each call makes new label items, so colour and font size have to be applied again
            // every time.
            RefreshAxisLabelsColor(axis);
            RefreshAxisLabelsFontSize(axis);
        }

        /// <summary>
        /// Refreshes the axis labels' color to match the color of the axis, as it's exposing a shadow with no color if they mismatch
        /// </summary>
        private void RefreshAxisLabelsColor(Axis axis)
        {
            foreach (AxisLabelItem axisLabelItem in axis.Labels.Items)
            {
                axisLabelItem.Font.Color = axis.AxisPen.Color;
            }
        }

        /// <summary>
        /// Refreshes the axis labels' font size to match the app, as it doesnt update automatically with windows scaling DPI policy
        /// </summary>
        private void RefreshAxisLabelsFontSize(Axis axis)
        {
            // The axis title is sized together with the labels so both follow the scaled font.
            axis.Title.Font.Size = ScaledFontSize;
            foreach (AxisLabelItem axisLabelItem in axis.Labels.Items)
            {
                axisLabelItem.Font.Size = ScaledFontSize;
            }
        }

        /// <summary>
        /// Updates the chart when the application DPI policy factor changes
        /// </summary>
        public void OnDpiScaleChanged()
        {
            // The bottom axis and every custom Y-axis get new font sizes before restacking,
            // because label widths set the axis positions.
            RefreshAxisLabelsFontSize(_TChart.Axes.Bottom);
            YAxes.ForEach(axis => RefreshAxisLabelsFontSize(axis));
            RefreshYAxesVisibility();
            _TChart.Refresh();
        }
    }
}
