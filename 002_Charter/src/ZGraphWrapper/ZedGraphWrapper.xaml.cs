/*
 * Hosts a ZedGraph WinForms chart inside a WPF user control and turns a ChartData into curves,
 * overlay labels, markers, riders and a zoom rectangle. SetChartData is the entry point: it clears
 * the overlay objects this class tracks, rebuilds the curve list, then restores zoom, markers and
 * riders from the ChartData, and later user changes are written back into GraphData. Mouse, zoom
 * and context-menu events from the hosted control are routed through the handlers here. While X is
 * connected, zoom, mouse and marker changes are raised as events so sibling charts can replay them
 * through the *Simulation methods. Flags set around those replays keep a replayed change from
 * being raised again, and overlay text positions are in axis units, so they are recomputed after
 * every zoom or pan.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using PCSuiteCommons;
using ZedGraph;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace Charter.ZGraphWrapper
{
  public partial class ZedGraphWrapper : UserControl
  {
    /// <summary>
    /// The hosted WinForms chart; every drawing, scale and mouse operation in this class goes
    /// through it and its GraphPane.
    /// </summary>
    private readonly ZedGraphControlExt _ZedGraphControl = new ZedGraphControlExt { BorderStyle = System.Windows.Forms.BorderStyle.None };
    /// <summary>
    /// Builds the right-click menu and also holds menu state (marker type, rider type, zoom mode,
    /// toggles) that this class reads back, for example through MType.
    /// </summary>
    private readonly ContextMenuHandler _ContextMenu = new ContextMenuHandler();
    /// <summary>
    /// Measurement text boxes currently on the pane, kept so ClearMathematicsTexts can remove
    /// exactly these objects from GraphObjList.
    /// </summary>
    private readonly List<TextObj> _MathBoxes = new List<TextObj>();
    /// <summary>
    /// Frequency lines with their labels from SetExtendedData; IsTop decides whether a label is
    /// re-pinned to the top or the bottom of the Y scale after a zoom.
    /// </summary>
    private readonly List<MarkLabel> _ExtendedMarks = new List<MarkLabel>();
    /// <summary>
    /// Bit ON/OFF labels, each with its base Y offset, so UpdateTextObjectsLocation can place them
    /// at offset plus one line height.
    /// </summary>
    private readonly List<ResonanceLabel> _ResonanceMarks = new List<ResonanceLabel>();
    private Riders _Riders;
    /// <summary>
    /// When mouse events are not forwarded to connected charts they are appended here, with their
    /// kind (Down, Up, Wheel) appended to _MouseEventsTypeList at the same index; both lists are
    /// created on first use.
    /// </summary>
    private List<MouseEventArgs> _MouseEventsList;
    private List<string> _MouseEventsTypeList;
    /// <summary>
    /// Y pixel of the last simulated middle-button press, reused for simulated middle-button moves
    /// so a pan replayed from a connected chart changes X only.
    /// </summary>
    private int _YForConnectedPane;
    /// <summary>
    /// Set only inside ZoomSimulation; stops HandleZoomChanged from raising ZoomEventForConnectedX
    /// for a zoom that came from another chart.
    /// </summary>
    private bool _IsSimulatingZoom;
    /// <summary>
    /// Set only while a mouse simulation method runs; like _IsSimulatingZoom, it keeps
    /// HandleZoomChanged from raising ZoomEventForConnectedX.
    /// </summary>
    private bool _IsSimulatingMouseEvent;
    /// <summary>
    /// Font family for every label created here, including measurement boxes.
    /// </summary>
    private const string DefaultFF = "Courier New";
    /// <summary>
    /// One BW label per marked Nichols curve, tracked so ClearGraphObjects can remove them.
    /// </summary>
    private readonly List<TextObj> _NicholsBwLabels = new List<TextObj>();
    /// <summary>
    /// The hidden-lines warning label; null means it is not on the pane.
    /// </summary>
    private TextObj _HiddenLinesObj;
    /// <summary>
    /// Marker pair along X; non-null only for the Vertical and VerticalAndHorizontal types.
    /// </summary>
    private Markers _MarkerV;
    /// <summary>
    /// Marker pair along Y; non-null only for the Horizontal and VerticalAndHorizontal types.
    /// </summary>
    private Markers _MarkerH;

    public event ZedGraphWrapperMouseEventHandler ZedGraphMouseMoveEvent;

    public event ZedGraphWrapperMouseEventHandler ZedGraphMouseDownEvent;

    public event ZedGraphWrapperMouseEventHandler ZedGraphMouseUpEvent;

    /// <summary>
    /// Raised with the current zoom rectangle when this chart zooms while X is connected, and from
    /// InitConnectedX when the connection is toggled.
    /// </summary>
    public event ZedGraphWrapperZoomEventHandler ZoomEventForConnectedX;

    public event ZedGraphWrapperSetConnectedXEvent SetConnectedXEvent;

    public event MarkersDeltaChangedEvent MarkersSetEvent;

    public Action PropertiesEvent { get; set; }

    public Action<ChartData, MarkersTypes> MarkersSetForConnectedXEvent { get; set; }

    public Action<ChartData, MarkerData> MarkersMoveForConnectedXEvent { get; set; }

    public Action<string, double> AddModelFactorAtFreq { get; set; }
    
    public Action<double> AddNotchFilterAtFreq { get; set; }

    public Action<AnalyzeEventArgs> Analyze { get; set; }

    public Action PopOutAllCharts { get; set; }

    public Action<ChartData> ShowOnlyThisChart { get; set; }

    public ChartData GraphData { get; private set; }

    /// <summary>
    /// The getter returns the Y axis TempSpace; the setter sets the minimum space reserved for the
    /// Y axis, switches the X scale bounds back to automatic and recalculates the axes, so
    /// SetChartData's assignment of 0 removes any reserved width.
    /// </summary>
    public float YAxisSpace
    {
      get
      {
        return _ZedGraphControl.GraphPane.YAxis.TempSpace;
      }
      set
      {
        _ZedGraphControl.GraphPane.YAxis.MinSpace = value;
        _ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = true;
        _ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = true;
        _ZedGraphControl.AxisChange();
        _ZedGraphControl.Refresh();
      }
    }

    /// <summary>
    /// True only while a vertical marker exists, that is for Vertical or VerticalAndHorizontal.
    /// </summary>
    public bool VerticalMarkersSet => _MarkerV != null;

    /// <summary>
    /// Snapshot of marker positions: the vertical marker fills MajorX to MinorY and the horizontal
    /// one fills the H_ fields, while fields for an absent marker keep their defaults. It is stored
    /// into GraphData after marker changes so positions survive a rebuild.
    /// </summary>
    public MarkerData GraphMarkerData
    {
      get
      {
        var result = new MarkerData { Type = MType };
        if (_MarkerV != null)
        {
          result.MajorX = _MarkerV.MajorX;
          result.MajorY = _MarkerV.MajorY;
          result.MinorX = _MarkerV.MinorX;
          result.MinorY = _MarkerV.MinorY;
        }
        if (_MarkerH != null)
        {
          result.H_MajorX = _MarkerH.MajorX;
          result.H_MajorY = _MarkerH.MajorY;
          result.H_MinorX = _MarkerH.MinorX;
          result.H_MinorY = _MarkerH.MinorY;
        }
        return result;
      }
    }


    /// <summary>
    /// Write-only; passed straight to the context menu to enable or disable its add-model-factor
    /// item.
    /// </summary>
    public bool AddModelFactorEnabled
    {
      set
      {
        _ContextMenu.AddModelFactorEnabled = value;
      }
    }

    public bool AddNotchFilterEnabled
    {
      set
      {
        _ContextMenu.AddNotchFilterEnabled = value;
      }
    }


    /// <summary>
    /// Wires control and context-menu events to handlers and fixes the pane margins and legend
    /// position; axis and legend fonts wait for Loaded, where the ChartLegendFontSize setting is
    /// read with 10 as the fallback.
    /// </summary>
    public ZedGraphWrapper()
    {
      InitializeComponent();

      _ZedGraphControl.MouseMoveEvent += ZedGraphControl_MouseMoveEvent;
      _ZedGraphControl.MouseLeave += (s, e) => { TBLOCK_XYLocation.Text = ""; };
      _ZedGraphControl.MouseDownEvent += ZedGraphControl_MouseDownEvent;
      _ZedGraphControl.MouseUpEvent += ZedGraphControl_MouseUpEvent;
      _ZedGraphControl.MouseWheel += ZedGraphControl_MouseWheel;
      _ZedGraphControl.ZoomEvent += ZedGraphControl_ZoomEventHandler;
      _ZedGraphControl.ContextMenuBuilder += ZedGraphControl_ContextMenuBuilder;
      _ZedGraphControl.OnPanning += _ => UpdateZoomDependentObjects();

      // Places the WinForms chart inside the WPF WindowsFormsHost declared in the XAML.
      GraphWinFormsHost.Child = _ZedGraphControl;

      // Each Measure click flips measuring mode; while measuring, mouse down and up are recorded
      // instead of being raised for connected charts.
      _ContextMenu.MeasureEvent += () => { _ZedGraphControl.IsMeasuring = !_ZedGraphControl.IsMeasuring; };
      _ContextMenu.PropertiesEvent += () => PropertiesEvent?.Invoke();
      _ContextMenu.UndoZoomEvent += () => _ZedGraphControl.ZoomOut(_ZedGraphControl.GraphPane);
      _ContextMenu.CopyChartImageEvent += () => _ZedGraphControl.CopyToClip(_ZedGraphControl.GraphPane);
      _ContextMenu.SetRidersEvent += SetRidersEventHandler;
      _ContextMenu.SetMarkerEvent += SetMarkerEventHandler;
      _ContextMenu.ResetMarkersPositionEvent += ResetMarkersPositionEventHandler;
      _ContextMenu.ResetRidersPositionEvent += ResetRidersPositionEventHandler;
      _ContextMenu.ConnectedXEvent += ConnectedXEventHandler;
      _ContextMenu.ZommModeChangedEvent += ZoomModeChangedEventHandler;
      _ContextMenu.ResetGraphEvent += ResetGraphEventHandler;
      _ContextMenu.SeeAllAxisEvent += SeeAllAxisEventHandler;
      _ContextMenu.ZoomToMarkersEvent += ZoomToMarkersEventHandler;

      // Riders are built with the data-point setting, so after the toggle they are rebuilt with
      // the same type to pick up the new value.
      _ContextMenu.RidersOnDatapointsChanged += ridersType =>
      {
        _ContextMenu.IsRidersOnDataPoints = !_ContextMenu.IsRidersOnDataPoints; //toggle on/off
        SetRidersEventHandler(ridersType);
      };

      // The frequency is the X value of the last right-button release, which the mouse-up handler
      // stores, converted from pixels by ReverseTransform; the Y value is discarded.
      _ContextMenu.AddModelFactorAtFreq += type =>
      {
        var target = new PointF(_LastMouseDownEvent.X, _LastMouseDownEvent.Y);
        _ZedGraphControl.GraphPane.ReverseTransform(target, out var freq, out var _);
        AddModelFactorAtFreq?.Invoke(type, freq);
      };

      _ContextMenu.AddNotchFilterAtFreq += () =>
      {
        var target = new PointF(_LastMouseDownEvent.X, _LastMouseDownEvent.Y);
        _ZedGraphControl.GraphPane.ReverseTransform(target, out var freq, out var _);
        AddNotchFilterAtFreq?.Invoke(freq);
      };

      // Fills the args with this chart's data and its visible X range before passing them on.
      _ContextMenu.Analyze += args =>
      {
        args.GraphData = GraphData;
        args.ZoomXMin = _ZedGraphControl.GraphPane.XAxis.Scale.Min;
        args.ZoomXMax = _ZedGraphControl.GraphPane.XAxis.Scale.Max;
        Analyze?.Invoke(args);
      };

      _ContextMenu.PopOutAllCharts += () => PopOutAllCharts?.Invoke();

      _ContextMenu.ShowOnlyThisChart += () => ShowOnlyThisChart?.Invoke(GraphData);

      // SetChartData always clears IsConnectedX, so the flag is saved before the rebuild and put
      // back after it.
      _ContextMenu.ShowHideLine += () =>
      {
        var isConnectedX = _ZedGraphControl.IsConnectedX;
        SetChartData(GraphData, false, _ContextMenu.IsSingleChart);
        _ZedGraphControl.IsConnectedX = isConnectedX;
      };


      _ZedGraphControl.IsShowCursorValues = false;
      _ZedGraphControl.IsZoomOnMouseCenter = true;

      var myPane = _ZedGraphControl.GraphPane;
      myPane.Margin.Left = 5;
      myPane.Margin.Top = 5;
      myPane.Margin.Right = 0;
      myPane.Margin.Bottom = 8;
      myPane.Title.IsVisible = false;
      myPane.IsFontsScaled = false;
      myPane.Legend.Position = LegendPos.BottomFlushLeft;

      // For size 10 the legend offset is Math.Round(10 * 0.66) = Math.Round(6.6) = 7.
      Loaded += (s, e) =>
      {
        var fontSize = GeneralServices.SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("ChartLegendFontSize", 10);

        InitAxis(myPane.YAxis, fontSize);
        InitAxis(myPane.XAxis, fontSize);
        myPane.Legend.FontSpec.Size = fontSize;
        myPane.Legend.RectOffset = (int)Math.Round(fontSize * 0.66);
      };

      // Equal-scale charts must re-square their chart rectangle on every resize.
      _ZedGraphControl.Resize += (s, e) => RefreshRectEqualScale();
    }

    /// <summary>
    /// Removes the curves and the overlay objects this class tracks; GraphData keeps its value.
    /// </summary>
    public void ClearChartData()
    {
      _ZedGraphControl.GraphPane.CurveList.Clear();
      ClearGraphObjects();
      _ZedGraphControl.Refresh();
    }

    /// <summary>
    /// Order matters here: overlays are cleared before new ones are added, curves are assigned
    /// before SetExtendedData because the Nichols path reads CurveList, and the zoom is applied
    /// before markers and riders are built against the new scales. Connected X is always switched
    /// off by this method.
    /// </summary>
    public void SetChartData(ChartData chartData, bool isResetY_axisSpace, bool isSingleChart)
    {
      GraphData = chartData;
      var zChartData = chartData.GetZChartData();

      ClearGraphObjects();

      _ZedGraphControl.IsConnectedX = false;
      TBLOCK_XAxisTitle.Text = zChartData.XAxisUnits;
      TBLOCK_IsConnected.Text = "";
      TBLOCK_ChartTitle.Text = chartData.ChartTitle;

      _ContextMenu.IsPropertiesEnabled = chartData.IsPropertiesEnabled;
      _ContextMenu.IsRidersOnDataPoints = false;
      _ContextMenu.IsSingleChart = isSingleChart;

      // Start and end colors are the same, so the plot area gets a plain background.
      _ZedGraphControl.GraphPane.Chart.Fill = new Fill(zChartData.FrameBgColor, zChartData.FrameBgColor, 0f);
      _ZedGraphControl.GraphPane.XAxis.MajorGrid.Color = zChartData.GridLinesColor;
      _ZedGraphControl.GraphPane.YAxis.MajorGrid.Color = zChartData.GridLinesColor;

      _ZedGraphControl.GraphPane.XAxis.MajorGrid.IsVisible = chartData.GridLinesVisible;
      _ZedGraphControl.GraphPane.YAxis.MajorGrid.IsVisible = chartData.GridLinesVisible;

      _ZedGraphControl.GraphPane.XAxis.Type = chartData.IsXLogarithmic ? AxisType.Log : AxisType.Linear;

      // The warning label appears when at least one chart line is marked as not visible on the
      // graph.
      SetHiddentLinesLabel(chartData.ChartLines.Any(d => !d.IsVisibleOnGraph));

      var isNichols = chartData.IsNichols;
      var curveList = new CurveList();
      for (var i = 0; i < zChartData.YAxisArraysList.Count; i++)
      {
        // One curve per Y array, paired with the X list at the same index; every per-line list in
        // zChartData is read with the same i.
        var list = new PointPairList(zChartData.XAxisList[i].ToArray(), zChartData.YAxisArraysList[i]);
        // Scatter lines draw circle symbols with the connecting line hidden.
        var symbolType = zChartData.LineIsScatter[i] ? SymbolType.Circle : zChartData.LineSymbolTypes[i];
        var line = new LineItem(zChartData.LineNames[i], list, zChartData.LineColors[i], symbolType)
        {
          Line =
          {
            Style = zChartData.LineStyles[i],
            IsVisible = !zChartData.LineIsScatter[i]
          }
        };

        // When the X and Y counts differ, each point index from the smaller count up to the larger
        // one has X, Y and Z set to zero.
        if (zChartData.XAxisList[i].Count != zChartData.YAxisArraysList[i].Length)
        {
          var idx = Math.Min(zChartData.XAxisList[i].Count, zChartData.YAxisArraysList[i].Length);
          var max = Math.Max(zChartData.XAxisList[i].Count, zChartData.YAxisArraysList[i].Length);
          for (var j = idx; j < max; j++)
          {
            line.Points[j].X = 0;
            line.Points[j].Y = 0;
            line.Points[j].Z = 0;
          }
        }

        //gap plotting 
        if (chartData.RecordingGap == 1)
        {
          // Step types are applied only when RecordingGap is 1, and a ForwardStep line switches
          // riders to snap to data points.
          line.Line.StepType = zChartData.LineStepTypes[i];
          if (zChartData.LineStepTypes[i] == StepType.ForwardStep)
            _ContextMenu.IsRidersOnDataPoints = true;
        }
        // On Nichols charts, lines whose label contains "grid" stay plotted but are left out of
        // the legend.
        if (isNichols && line.Label.Text.Contains("grid")) line.Label.IsVisible = false;

        curveList.Add(line);
      }
      _ZedGraphControl.GraphPane.CurveList = curveList;

      if (chartData.ExtChartData != null)
        SetExtendedData(chartData.ExtChartData, isNichols);

      //bits
      foreach (var chartLine in chartData.ChartLines.Where(d => d.BitsM.IsUse))
        for (var i = 0; i < chartLine.BitsM.MarkedBits.Count; i++)
        {
          // Each marked bit takes two consecutive Y offsets: bit i gets OFF at 2i and ON at 2i+1,
          // so the third bit (i = 2) uses 4 and 5.
          var pos = i * 2;
          AddBitLabel(chartLine.BitsM.MarkedBits[i], "OFF", pos);
          AddBitLabel(chartLine.BitsM.MarkedBits[i], "ON", pos + 1);
        }
      
      SetZoomModeAndRect(chartData);

      // An empty marker record means no stored positions, so markers start at their default
      // placement; the type is still taken from the record.
      var markerData = chartData.GraphMarkerData.IsEmpty ? null : chartData.GraphMarkerData;

      SetMarkers(chartData.GraphMarkerData.Type, markerData);
      
      // Riders are never shown on Nichols charts, and the None type is written back into the chart
      // data as well.
      if (isNichols)
        chartData.GraphRidersData.RiderType = RidersTypes.None;

      _ContextMenu.RidersType = chartData.GraphRidersData.RiderType;
      SetRiders(chartData.GraphRidersData.RiderType, chartData.GraphRidersData.RidersXPosition);

      if (isResetY_axisSpace)
      {
        YAxisSpace = 0;
      }

      // Runs last so the squared rectangle uses the final layout.
      RefreshRectEqualScale();
    }

    /// <summary>
    /// Removes the tracked overlays, all remaining pane objects and the curves before disposing the
    /// hosted control.
    /// </summary>
    internal void Dispose()
    {
      ClearGraphObjects();
      _ZedGraphControl.GraphPane.GraphObjList.Clear();
      _ZedGraphControl.GraphPane.CurveList.Clear();
      _ZedGraphControl.Dispose();
    }

    internal void ResetChart()
    {
      ResetGraphEventHandler();
    }

    /// <summary>
    /// Reads the visible X and Y scale bounds into a ChartZoomRect.
    /// </summary>
    internal ChartZoomRect GetZoom()
    {
      return new ChartZoomRect
      {
        Left = _ZedGraphControl.GraphPane.XAxis.Scale.Min,
        Top = _ZedGraphControl.GraphPane.YAxis.Scale.Max,
        Bottom = _ZedGraphControl.GraphPane.YAxis.Scale.Min,
        Right = _ZedGraphControl.GraphPane.XAxis.Scale.Max
      };
    }

    /// <summary>
    /// Sets connected X and announces it through InitConnectedX, then rebuilds the markers with the
    /// current type through SetMarkerEventHandler, which also sends that type to the other charts
    /// when connected.
    /// </summary>
    internal void SetConncetedX(bool isConnectedX)
    {
      _ZedGraphControl.IsConnectedX = isConnectedX;
      InitConnectedX();
      SetMarkerEventHandler(MType);
    }

    /// <summary>
    /// Only records the flag in GraphData and the control and updates the "(C)" label; unlike
    /// SetConncetedX it raises no events.
    /// </summary>
    internal void SetConntedXEventHandler(bool isConnectedX)
    {
      GraphData.IsConnectedX = isConnectedX;
      _ZedGraphControl.IsConnectedX = isConnectedX;
      TBLOCK_IsConnected.Text = _ZedGraphControl.IsConnectedX ? "(C)" : "";
    }

    /// <summary>
    /// Adds the label only when none is shown and removes it only when one is shown, so repeated
    /// calls with the same value change nothing.
    /// </summary>
    private void SetHiddentLinesLabel(bool linesHidden)
    {
      if (linesHidden && _HiddenLinesObj == null)
      {
        _HiddenLinesObj = GetTextObj("Some chart lines are hidden!", Color.IndianRed);
        SetHiddenLinesLabelLocation();
        _ZedGraphControl.GraphPane.GraphObjList.Add(_HiddenLinesObj);
      }
      else if (!linesHidden && _HiddenLinesObj != null)
      {
        _ZedGraphControl.GraphPane.GraphObjList.Remove(_HiddenLinesObj);
        _HiddenLinesObj = null;
      }
    }

    /// <summary>
    /// Frequencies that are NaN or infinite are skipped. Only the COF/PM label sits at the top of
    /// the Y scale; the other labels sit near the bottom.
    /// </summary>
    private void SetExtendedData(ChartDataExt chartDataExt, bool isNichols)
    {
      if (!chartDataExt.IsShowMarks)
        return;

      if (isNichols)
      {
        SetExtendedDataForNichols(chartDataExt);
        return;
      }

      if (!double.IsNaN(chartDataExt.BwFreq) && !double.IsInfinity(chartDataExt.BwFreq))
        AddVerticalLineAndLabel(chartDataExt.BwFreq, Color.SteelBlue, "BW", false);

      if (!double.IsNaN(chartDataExt.CrossOverFreq) && !double.IsInfinity(chartDataExt.CrossOverFreq))
        AddVerticalLineAndLabel(chartDataExt.CrossOverFreq, Color.DarkGreen, "COF/PM", true);

      if (!double.IsNaN(chartDataExt.GmPosFreq) && !double.IsInfinity(chartDataExt.GmPosFreq))
        AddVerticalLineAndLabel(chartDataExt.GmPosFreq, Color.DarkOrange, "GM+", false);

      if (!double.IsNaN(chartDataExt.GmNegFreq) && !double.IsInfinity(chartDataExt.GmNegFreq))
        AddVerticalLineAndLabel(chartDataExt.GmNegFreq, Color.DarkOrange, "GM-", false);
    }

    /// <summary>
    /// On a Nichols plot, BW is a point on each design curve found by interpolating phase and gain
    /// at BwFreq. A curve is skipped if its Frequency, Gain and Phase lines, titled as the curve with
    /// the axis type for "Nichols", are not all found.
    /// </summary>
    private void SetExtendedDataForNichols(ChartDataExt chartDataExt)
    {
      // Without a finite BwFreq there is no point to mark.
      if (double.IsNaN(chartDataExt.BwFreq) || double.IsInfinity(chartDataExt.BwFreq))
        return;

      var lines = new List<LineItem>();
      foreach (var curve in _ZedGraphControl.GraphPane.CurveList)
      {
        // Hidden curves and grid curves get no BW mark.
        if (!curve.IsVisible || curve.Label.Text.Contains("grid"))
          continue;
        ChartData.GetDesignNameAndLineIndexFromLineTitle(curve.Label.Text, out var dName, out var lIdx);

        if (string.IsNullOrEmpty(dName) || lIdx == -1)
          continue;

        // The frequency, gain and phase series come from the Design_Nichols graph, matched by the
        // design name and line index parsed from the curve title; SingleOrDefault throws if two
        // lines share one of these titles.
        var designData = GraphsHandler.Instance["Design_Nichols"];
        var freqLine = designData.Lines.SingleOrDefault(d => d.Title == $"{dName}_{ChartLine.AxisTypes.Frequency}_{lIdx}");

        var gainLine = designData.Lines.SingleOrDefault(d => d.Title == $"{dName}_{ChartLine.AxisTypes.Gain}_{lIdx}");

        var phaseLine = designData.Lines.SingleOrDefault(d => d.Title == $"{dName}_{ChartLine.AxisTypes.Phase}_{lIdx}");

        if (freqLine == null || gainLine == null || phaseLine == null)
          continue;

        // Phase becomes X and gain becomes Y, so the mark lands on the curve at BwFreq.
        var x = GetInterpByFreq(chartDataExt.BwFreq, freqLine.Data, phaseLine.Data);
        var y = GetInterpByFreq(chartDataExt.BwFreq, freqLine.Data, gainLine.Data);
        if (double.IsNaN(y) || double.IsNaN(x))
          continue;

        // The "grid" in the title makes the range scans and a later Nichols pass skip this mark;
        // it is a hollow circle of size 20 with no legend entry.
        lines.Add(new LineItem("grid_Nichols_BW_Mark", new[] { x }, new[] { y }, Color.SteelBlue, SymbolType.Circle)
        {
          Symbol = { Size = 20, Fill = new Fill(Color.Transparent) },
          Label = { IsVisible = false }
        });

        // Every curve's label is kept in _NicholsBwLabels, so ClearGraphObjects removes them all.
        var bwLabel = GetTextObj("BW", Color.SteelBlue);
        bwLabel.Location = new Location(x, y, CoordType.AxisXYScale);
        _ZedGraphControl.GraphPane.GraphObjList.Add(bwLabel);
        _NicholsBwLabels.Add(bwLabel);
      }

      // The marks are added after the loop because CurveList is being enumerated inside it.
      _ZedGraphControl.GraphPane.CurveList.AddRange(lines);
    }

    /// <summary>
    /// Finds the first segment i with freqData[i] &lt;= freq &lt;= freqData[i + 1] and interpolates
    /// otherData over it, stopping at the shorter list. For example, freqData {1, 10, 100} with
    /// freq 50 picks i = 1, the 10 to 100 segment. The search only matches ascending frequencies
    /// and returns NaN when no segment holds freq, including lists with fewer than two values.
    /// </summary>
    private static double GetInterpByFreq(double freq, List<double> freqData, List<double> otherData)
    {
      for (var i = 0; i < freqData.Count - 1 && i < otherData.Count - 1; i++)
      {
        if (freqData[i] <= freq && freq <= freqData[i + 1])
          return ChartData.LinearInterp(freq, freqData[i], freqData[i + 1], otherData[i], otherData[i + 1]);
      }

      return double.NaN;
    }

    private void AddVerticalLineAndLabel(double xHz, Color color, string text, bool isTop)
    {
      // A dashed LineObj at xHz whose coordinates are read in axis units.
      var line = new LineObj(color, xHz, 0, xHz, 1);
      line.Location.CoordinateFrame = CoordType.AxisXYScale;
      line.Line.Style = DashStyle.Dash;
      _ZedGraphControl.GraphPane.GraphObjList.Add(line);

      // Bottom labels sit one line height plus one axis unit above the Y minimum.
      var height = GetLineHeight() + 1;// +1 to adjust for text height.
      var txt = GetTextObj(text, color);
      var yPos = isTop ? _ZedGraphControl.GraphPane.YAxis.Scale.Max : (_ZedGraphControl.GraphPane.YAxis.Scale.Min + height);
      txt.Location = new Location(xHz, yPos, CoordType.AxisXYScale);
      _ZedGraphControl.GraphPane.GraphObjList.Add(txt);

      // The pair is remembered so zooms can move the label and ClearGraphObjects can remove both
      // objects.
      _ExtendedMarks.Add(new MarkLabel(txt, line, isTop));
    }

    /// <summary>
    /// Places the label at the left edge of the current X scale with Y equal to the offset in axis
    /// units, clipped to the chart rectangle. UpdateTextObjectsLocation later lifts it by one line
    /// height.
    /// </summary>
    private void AddBitLabel(Charter.BitsSelection.BitM bit, string onOff, int offset)
    {
      var txt = GetTextObj($"BIT {bit.BitIndex} {onOff}", ChartDataToZData.MColorToDColor(bit.BitColor));
      txt.IsClippedToChartRect = true;
      txt.Location = new Location(_ZedGraphControl.GraphPane.XAxis.Scale.Min, offset, CoordType.AxisXYScale);
      _ZedGraphControl.GraphPane.GraphObjList.Add(txt);

      _ResonanceMarks.Add(new ResonanceLabel(txt, offset));
    }

    /// <summary>
    /// Shared style for overlay labels: bold, left-aligned, drawn in front, with no border or fill.
    /// </summary>
    private static TextObj GetTextObj(string text, Color color)
    {
      var txt = new TextObj
      {
        Text = text,
        ZOrder = ZOrder.A_InFront,
      };

      txt.FontSpec.FontColor = color;
      txt.FontSpec.Family = DefaultFF;
      txt.FontSpec.StringAlignment = StringAlignment.Near;
      txt.FontSpec.Border.IsVisible = false;
      txt.FontSpec.Fill.IsVisible = false;
      txt.FontSpec.IsBold = true;

      return txt;
    }

    /// <summary>
    /// Re-pins labels after the Y scale changes. For example, with Y from -20 to 80 and a control
    /// 400 pixels high, one line is 5 units, so bottom mark labels move to -15 and a bit label with
    /// offset 3 moves to 8.
    /// </summary>
    private void UpdateTextObjectsLocation()
    {
      var height = GetLineHeight();

      foreach (var markLabel in _ExtendedMarks)
      {
        var yPos = markLabel.IsTop ? _ZedGraphControl.GraphPane.YAxis.Scale.Max : (_ZedGraphControl.GraphPane.YAxis.Scale.Min + height);
        markLabel.Label.Location.Y = yPos;
      }

      foreach (var resonanceLabel in _ResonanceMarks)
        resonanceLabel.Label.Location.Y = resonanceLabel.Y + height;

      if (_HiddenLinesObj != null)
        SetHiddenLinesLabelLocation();
    }

    /// <summary>
    /// Puts the warning at the left of the X scale, one line height above the Y minimum.
    /// </summary>
    private void SetHiddenLinesLabelLocation()
    {
      var height = GetLineHeight();
      var xPos = _ZedGraphControl.GraphPane.XAxis.Scale.Min;
      var yPos = _ZedGraphControl.GraphPane.YAxis.Scale.Min + height;
      _HiddenLinesObj.Location = new Location(xPos, yPos, CoordType.AxisXYScale);
    }

    /// <summary>
    /// A fixed format with up to six decimals and magnitude 0 keeps tick labels free of scale
    /// factors, and zero grace lets automatic scaling end exactly at the data.
    /// </summary>
    internal static void InitAxis(Axis axis, float fontSize)
    {
      axis.Title.IsVisible = false;
      axis.Scale.FontSpec.Size = fontSize;
      axis.Scale.FormatAuto = false;
      axis.Scale.Format = "#,##0.######";
      axis.Scale.MagAuto = false;
      axis.Scale.Mag = 0;
      axis.MajorGrid.IsZeroLine = true;
      axis.Scale.MaxGrace = 0;
      axis.Scale.MinGrace = 0;
    }

    /// <summary>
    /// The zoom mode is applied first. A stored rectangle is used only when it has positive height
    /// and width; any other rectangle falls back to ResetGraphEventHandler.
    /// </summary>
    private void SetZoomModeAndRect(ChartData chartData)
    {
      ZoomModeChangedEventHandler(chartData.ZoomType);

      var zoomRect = chartData.ZoomRect;
      //new chart data will have 0 values, choose default zoom mode
      if (zoomRect != null && zoomRect.Top > zoomRect.Bottom && zoomRect.Right > zoomRect.Left)
      {
        SetZoom(zoomRect);
      }
      else
      {
        ResetGraphEventHandler();
      }
    }

    /// <summary>
    /// Rebuilds the measurement boxes for the visible window, but only while
    /// GraphData.IsShowMeasurements is true. Each visible, non-empty line not used for bits gets up
    /// to two results in one box. Boxes start at the top-left corner, and each one moves the next
    /// down one line height, or two when it holds two results.
    /// </summary>
    private void UpdateMathematicsTexts()
    {
      ClearMathematicsTexts();
      if (GraphData?.IsShowMeasurements != true)
        return;

      var left = _ZedGraphControl.GraphPane.XAxis.Scale.Min;
      var right = _ZedGraphControl.GraphPane.XAxis.Scale.Max;
      var bottom = _ZedGraphControl.GraphPane.YAxis.Scale.Min;
      var top = _ZedGraphControl.GraphPane.YAxis.Scale.Max;
      var height = GetLineHeight();
      var heightOffset = 0d;

      foreach (var chartLine in GraphData.ChartLines.Where(d => d.IsVisibleOnGraph && d.Data.Count > 0 && !d.BitsM.IsUse))
      {
        var xAxisData = chartLine.GetXAxisData(GraphData);
        // Both data series are read fresh for every call, so results follow the visible window
        // after each zoom or pan.
        var yAxisData = chartLine.GetData(GraphData);// make sure the options values are updated in case they were changed in the calc dialog
        var str1 = MathCalculations.GetCalculationString(chartLine.Measurement1Idx, xAxisData, yAxisData, left, right, bottom, top);
        var str2 = MathCalculations.GetCalculationString(chartLine.Measurement2Idx, xAxisData, yAxisData, left, right, bottom, top);

        var isStr1Empty = string.IsNullOrEmpty(str1);
        var isStr2Empty = string.IsNullOrEmpty(str2);
        if (isStr1Empty && isStr2Empty)
          continue;

        var txtToShow = isStr2Empty ? str1 : (isStr1Empty ? str2 : (str1 + "\n" + str2));

        var txtObj = new TextObj
        {
          FontSpec =
          {
            FontColor = ChartDataToZData.MColorToDColor(chartLine.Color),
            Family = DefaultFF,
            StringAlignment = StringAlignment.Near,
          },
          Text = txtToShow,
          Location = new Location(left, top - heightOffset, CoordType.AxisXYScale)
        };
        heightOffset += txtToShow.Contains("\n") ? height * 2 : height;

        _MathBoxes.Add(txtObj);
        _ZedGraphControl.GraphPane.GraphObjList.Add(txtObj);
      }
    }

    /// <summary>
    /// The marker type is stored in the context menu, so the menu and this class share one value.
    /// </summary>
    private ZedGraph.MarkersTypes MType
    {
      get => _ContextMenu.MarkersType;
      set => _ContextMenu.MarkersType = value;
    }

    /// <summary>
    /// Creates markers of the given type at default positions with _IgnoreMarkerDelta set, so
    /// InitMarker skips UpdateDeltaChanged during a replay from another chart; MarkersSetEvent is
    /// then raised once with null args.
    /// </summary>
    internal void SetMarkerForConnectedX(MarkersTypes selectedMarker)
    {
      _IgnoreMarkerDelta = true;
      SetMarkers(selectedMarker, null);
      _IgnoreMarkerDelta = false;
      MarkersSetEvent?.Invoke(this, null);
    }

    /// <summary>
    /// Replaces both marker objects: old ones are cleared, then new ones are made for MType, using
    /// markerData positions when given. A non-null markerData's Type wins over type. The XY delta
    /// text shows only when there are no markers, and each marker readout shows only when its
    /// marker exists.
    /// </summary>
    private void SetMarkers(ZedGraph.MarkersTypes type, MarkerData markerData)
    {
      MType = markerData?.Type ?? type;

      _MarkerV?.Clear();
      _MarkerV = null;
      _MarkerH?.Clear();
      _MarkerH = null;
      _ZedGraphControl.GraphPane.Legend.CurvsPositionForMarkers = null;
      TBLOCK_XYDelta.Visibility = MType == MarkersTypes.None ? Visibility.Visible : Visibility.Collapsed;
      TBLOCK_Marker_V.Visibility = MType == MarkersTypes.Vertical || MType == MarkersTypes.VerticalAndHorizontal ? Visibility.Visible : Visibility.Collapsed;
      TBLOCK_Marker_H.Visibility = MType == MarkersTypes.Horizontal || MType == MarkersTypes.VerticalAndHorizontal ? Visibility.Visible : Visibility.Collapsed;

      if (MType == MarkersTypes.Vertical)
      {
        _MarkerV = InitMarker(true, markerData, MarkersV_DeltaChangedHandler);
      }
      else if (MType == MarkersTypes.Horizontal)
      {
        _MarkerH = InitMarker(false, markerData, MarkersH_DeltaChangedHandler);
      }
      else if (MType == MarkersTypes.VerticalAndHorizontal)
      {
        _MarkerV = InitMarker(true, markerData, MarkersV_DeltaChangedHandler);
        _MarkerH = InitMarker(false, markerData, MarkersH_DeltaChangedHandler);
      }

      _ZedGraphControl.Refresh();
    }

    /// <summary>
    /// True only inside SetMarkerForConnectedX.
    /// </summary>
    bool _IgnoreMarkerDelta;

    /// <summary>
    /// Builds a vertical or horizontal marker pair, taking the plain or the H_ positions from
    /// markerData when present, and hooks its delta handler before calling UpdateDeltaChanged.
    /// </summary>
    private Markers InitMarker(bool isVertical, MarkerData markerData, MarkersDeltaChangedEvent onDeltaChanged)
    {
      Markers result;
      if (isVertical)
      {
        result = markerData == null ? new Markers(_ZedGraphControl.GraphPane, MarkersTypes.Vertical) :
          new Markers(_ZedGraphControl.GraphPane, MarkersTypes.Vertical, markerData.MajorX, markerData.MajorY, markerData.MinorX, markerData.MinorY);
      }
      else
      {
        result = markerData == null ? new Markers(_ZedGraphControl.GraphPane, MarkersTypes.Horizontal) :
          new Markers(_ZedGraphControl.GraphPane, MarkersTypes.Horizontal, markerData.H_MajorX, markerData.H_MajorY, markerData.H_MinorX, markerData.H_MinorY);
      }
      result.MarkersDeltaChanged += onDeltaChanged;
      if (!_IgnoreMarkerDelta)
        result.UpdateDeltaChanged();

      return result;
    }

    /// <summary>
    /// Shows the major X and the spacing between markers, shows in the legend where the major
    /// marker crosses the curves (null clears that), and forwards positions to connected charts
    /// unless the move is a replay from SetVerticalMarkerSimulation.
    /// </summary>
    private void MarkersV_DeltaChangedHandler(object sender, MarkersDeltaChanged_EventArgs e)
    {
      TBLOCK_Marker_V.Text = "X=" + e.MajorLocation.X.ToHumanDisplay() + "  DX=" + e.DeltaBetweenMarkers.ToHumanDisplay();
      List<string> markersAtPtList = null;
      if (e.MajorMarkerCurvsCrossPoints != null)
      {
        markersAtPtList = e.MajorMarkerCurvsCrossPoints.Select(point=> point.ToHumanDisplay()).ToList();
      }
      _ZedGraphControl.GraphPane.Legend.CurvsPositionForMarkers = markersAtPtList;
      MarkersSetEvent?.Invoke(this, e);

      if (GraphData.IsConnectedX && !_SimulatingMarker)
        MarkersMoveForConnectedXEvent?.Invoke(GraphData, GraphMarkerData);
    }

    /// <summary>
    /// The horizontal marker only updates its readout; it is never forwarded to connected charts.
    /// </summary>
    private void MarkersH_DeltaChangedHandler(object sender, MarkersDeltaChanged_EventArgs e)
    {
      TBLOCK_Marker_H.Text = "Y=" + e.MajorLocation.Y.ToHumanDisplay() + "  DY=" + e.DeltaBetweenMarkers.ToHumanDisplay();
    }

    /// <summary>
    /// Writes rider state back into GraphData: None when no riders exist, otherwise the menu's
    /// rider type and a copy of the positions.
    /// </summary>
    private void ApplyRidersDataChange()
    {
      if (_Riders == null)
      {
        GraphData.GraphRidersData.RiderType = RidersTypes.None;
      }
      else
      {
        GraphData.GraphRidersData.RiderType = _ContextMenu.RidersType;
        GraphData.GraphRidersData.RidersXPosition = new List<double>(_Riders.RidersPositions);
      }
    }

    /// <summary>
    /// Discards the current riders and, unless the type is None, builds new ones with the legend
    /// font size and the current data-point snapping; null positions keep the riders' own default
    /// placement.
    /// </summary>
    private void SetRiders(ZedGraph.RidersTypes type, List<double> positions)
    {
      if (_Riders != null)
      {
        _Riders.Clear();
        _Riders = null;
      }

      if (type != RidersTypes.None)
      {
        var fontSize = GeneralServices.SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("ChartLegendFontSize", 10);
        _Riders = new Riders(_ZedGraphControl.GraphPane, fontSize, type, _ContextMenu.IsRidersOnDataPoints);
        if (positions != null)
          _Riders.RidersPositions = positions;
      }

      _ZedGraphControl.Refresh();
    }

    /// <summary>
    /// Turns off all four automatic bounds so the rectangle stays fixed, applies it, then runs
    /// HandleZoomChanged as a user zoom would.
    /// </summary>
    private void SetZoom(ChartZoomRect zoomRect)
    {
      _ZedGraphControl.GraphPane.XAxis.Scale.MaxAuto = false;
      _ZedGraphControl.GraphPane.XAxis.Scale.MinAuto = false;
      _ZedGraphControl.GraphPane.YAxis.Scale.MaxAuto = false;
      _ZedGraphControl.GraphPane.YAxis.Scale.MinAuto = false;

      _ZedGraphControl.GraphPane.XAxis.Scale.Min = zoomRect.Left;
      _ZedGraphControl.GraphPane.XAxis.Scale.Max = zoomRect.Right;

      _ZedGraphControl.GraphPane.YAxis.Scale.Min = zoomRect.Bottom;
      _ZedGraphControl.GraphPane.YAxis.Scale.Max = zoomRect.Top;
      _ZedGraphControl.AxisChange();

      HandleZoomChanged();
    }

    /// <summary>
    /// Every zoom path ends here: markers and riders adapt to the new scales, GraphData.ZoomRect
    /// records the view, connected charts are told unless this zoom is a replay, and overlay text
    /// is rebuilt.
    /// </summary>
    private void HandleZoomChanged()
    {
      _MarkerV?.ZoomEventHandler();
      _MarkerH?.ZoomEventHandler();
      _Riders?.ZoomEventHandler();

      var zoomRect = new ChartZoomRect
      {
        Left = _ZedGraphControl.GraphPane.XAxis.Scale.Min,
        Top = _ZedGraphControl.GraphPane.YAxis.Scale.Max,
        Right = _ZedGraphControl.GraphPane.XAxis.Scale.Max,
        Bottom = _ZedGraphControl.GraphPane.YAxis.Scale.Min
      };
      GraphData.ZoomRect = zoomRect;

      if (_ZedGraphControl.IsConnectedX && !_IsSimulatingZoom && !_IsSimulatingMouseEvent)
        ZoomEventForConnectedX?.Invoke(GraphData, new ChartZoomRect(zoomRect));

      UpdateZoomDependentObjects();
      _ZedGraphControl.Refresh();
    }

    /// <summary>
    /// Equal scale makes the chart rectangle square at the smaller side, so a 600 by 400 rectangle
    /// becomes 400 by 400. Without equal scale the rectangle is left to automatic layout.
    /// </summary>
    private void RefreshRectEqualScale()
    {
      //Force size change
      _ZedGraphControl.GraphPane.Chart.IsRectAuto = true;

      if (GraphData?.IsEqualScale != true)
        return;

      RectangleF r;
      // A screen Graphics is used only to measure the layout.
      using (var g = Graphics.FromHwnd(IntPtr.Zero))
      {
        r = _ZedGraphControl.GraphPane.CalcChartRect(g);
      }

      var sel = Math.Min(r.Height, r.Width);
      r.Width = sel;
      r.Height = sel;

      _ZedGraphControl.GraphPane.Chart.Rect = r;
    }

    /// <summary>
    /// Stores the connection state in GraphData, announces it, and sends the current view so
    /// connected charts can align to it.
    /// </summary>
    private void InitConnectedX()
    {
      GraphData.IsConnectedX = _ZedGraphControl.IsConnectedX;
      SetConnectedXEvent?.Invoke(GraphData, _ZedGraphControl.IsConnectedX);
      var zoomRect = new ChartZoomRect
      {
        Left = _ZedGraphControl.GraphPane.XAxis.Scale.Min,
        Top = _ZedGraphControl.GraphPane.YAxis.Scale.Max,
        Right = _ZedGraphControl.GraphPane.XAxis.Scale.Max,
        Bottom = _ZedGraphControl.GraphPane.YAxis.Scale.Min
      };
      ZoomEventForConnectedX?.Invoke(GraphData, zoomRect);
      TBLOCK_IsConnected.Text = _ZedGraphControl.IsConnectedX ? "(C)" : "";
    }

    /// <summary>
    /// Runs only when some line title contains "grid". Fits the view to lines whose titles contain
    /// "Nichols" but not "grid", padded by 5 units on every side; for example, X data from -180 to
    /// -90 and Y data from -20 to 10 give X -185 to -85 and Y -25 to 15. The zoom is left unchanged
    /// when no such line has data.
    /// </summary>
    private void SetNicholsZoom()
    {
      if (!GraphData.ChartLines.Any(line => line.Title.Contains("grid")))
        return;

      var yMins = new List<double>();
      var yMaxs = new List<double>();
      var xMins = new List<double>();
      var xMaxs = new List<double>();

      foreach (var chartLine in GraphData.ChartLines.Where(line => !line.Title.Contains("grid") && line.Title.Contains("Nichols") && line.Data.Count > 0))
      {
        yMins.Add(chartLine.Data.Min());
        yMaxs.Add(chartLine.Data.Max());
        xMins.Add(chartLine.XAxis.Data.Min());
        xMaxs.Add(chartLine.XAxis.Data.Max());
      }

      if (yMins.Count == 0 || yMaxs.Count == 0 || xMins.Count == 0 || xMaxs.Count == 0)
        return;

      var minY = yMins.Min() - 5;
      var maxY = yMaxs.Max() + 5;
      var minX = xMins.Min() - 5;
      var maxX = xMaxs.Max() + 5;
      SetZoom(new ChartZoomRect { Left = minX, Bottom = minY, Right = maxX, Top = maxY });
    }

    /// <summary>
    /// Scans the points of every non-grid curve whose X lies inside the given range and returns a Y
    /// range with a margin added.
    /// </summary>
    private void GetY_RangeWithinGivenX(out double yMin, out double yMax, double minX, double maxX)
    {
      yMin = double.MaxValue;
      yMax = double.MinValue;
      var valuesFound = false;

      // The cast requires each curve's Points to be a PointPairList; any other list type throws
      // InvalidCastException.
      foreach (var curve in _ZedGraphControl.GraphPane.CurveList.Where(d => !d.Label.Text.Contains("grid")).ToList())
        foreach (var points in (List<PointPair>)(PointPairList)curve.Points)
        {
          if (points.X < minX || points.X > maxX)
            continue;

          yMin = Math.Min(yMin, points.Y);
          yMax = Math.Max(yMax, points.Y);
          valuesFound = true;
        }

      // No points in range, or a range that is exactly zero at both ends, gives a fixed -10 to 10.
      if (!valuesFound || yMin == 0 && yMax == 0)
      {
        yMin = -10;
        yMax = 10;
      }
      else if (Math.Abs(yMin - yMax) < 1)
      {
        // Spans under one unit are widened by scaling: 2 to 2.5 becomes 1 to 3.75, and -0.5 to 0.3
        // becomes -0.75 to 0.45.
        yMin = (yMin < 0) ? yMin * 1.5 : yMin / 2;
        yMax = (yMax < 0) ? yMax / 2 : yMax * 1.5;
      }
      else
      {
        // Otherwise a 5% margin is added at each end, so 0 to 100 becomes -5 to 105.
        var yGrace = (yMax - yMin) / 20;
        yMin = yMin - yGrace;
        yMax = yMax + yGrace;
      }
    }

    /// <summary>
    /// The same scan with the axes swapped but with no margin; only the empty or all-zero case
    /// falls back to -10 to 10.
    /// </summary>
    private void GetX_RangeWithinGivenY(out double xMin, out double xMax, double minY, double maxY)
    {
      xMin = double.MaxValue;
      xMax = double.MinValue;
      var valuesFound = false;

      foreach (var curve in _ZedGraphControl.GraphPane.CurveList.Where(d => !d.Label.Text.Contains("grid")).ToList())
        foreach (var points in (List<PointPair>)(PointPairList)curve.Points)
        {
          if (points.Y < minY || points.Y > maxY)
            continue;

          xMin = Math.Min(xMin, points.X);
          xMax = Math.Max(xMax, points.X);
          valuesFound = true;
        }

      if (!valuesFound || xMin == 0 && xMax == 0)
      {
        xMin = -10;
        xMax = 10;
      }
    }

    /// <summary>
    /// Resizing changes the line height, so the measurement boxes and labels are placed again once
    /// data exists.
    /// </summary>
    private void ZedGraphWrapper_OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
      if (GraphData != null)
        UpdateZoomDependentObjects();
    }

    /// <summary>
    /// Removes every overlay object this class tracks and empties the lists; curves stay in place.
    /// </summary>
    private void ClearGraphObjects()
    {
      ClearMathematicsTexts();

      foreach (var bwLabel in _NicholsBwLabels)
        _ZedGraphControl.GraphPane.GraphObjList.Remove(bwLabel);

      _NicholsBwLabels.Clear();

      if (_HiddenLinesObj != null)
        SetHiddentLinesLabel(false);

      foreach (var markLabel in _ExtendedMarks)
      {
        _ZedGraphControl.GraphPane.GraphObjList.Remove(markLabel.Label);
        _ZedGraphControl.GraphPane.GraphObjList.Remove(markLabel.Line);
      }

      _ExtendedMarks.Clear();

      foreach(var resonanceMark in _ResonanceMarks)
        _ZedGraphControl.GraphPane.GraphObjList.Remove(resonanceMark.Label);

      _ResonanceMarks.Clear();
    }

    private void ClearMathematicsTexts()
    {
      foreach (var mathBox in _MathBoxes)
        _ZedGraphControl.GraphPane.GraphObjList.Remove(mathBox);

      _MathBoxes.Clear();
    }

    /// <summary>
    /// Called after zooms, pans and resizes, since overlay positions depend on the scale bounds.
    /// </summary>
    private void UpdateZoomDependentObjects()
    {
      UpdateMathematicsTexts();
      UpdateTextObjectsLocation();
    }

    /// <summary>
    /// Returns the Y axis units covered by 20 pixels: span * 20 / Height. A span of 100 on a
    /// 400-pixel control gives 5.
    /// </summary>
    private double GetLineHeight()
    {
      var miny = _ZedGraphControl.GraphPane.YAxis.Scale.Min;
      var maxy = _ZedGraphControl.GraphPane.YAxis.Scale.Max;
      var charHeightForGraph = _ZedGraphControl.Height / 20d;
      return Math.Abs(maxy - miny) / charHeightForGraph;
    }

    /// <summary>
    /// Markers and riders see the move first and set the resize cursors. With connected X the move
    /// is raised for other charts. The status text shows the cursor's axis values, or the Nichols
    /// text when that provider exists. While a drag rectangle is open, its DX and DY replace the
    /// marker readouts until mouse up. Returning false leaves default handling to the control.
    /// </summary>
    private bool ZedGraphControl_MouseMoveEvent(ZedGraphControl sender, MouseEventArgs e)
    {
      var isXDelta = RefreshMarker(_MarkerV, sender, e);
      var isYDelta = RefreshMarker(_MarkerH, sender, e);
      var isRiderXDelta = false;
      if (_Riders != null &&_Riders.Marker_MouseMoveEvent(sender, e, ref isRiderXDelta))
      {
        ApplyRidersDataChange();
        _ZedGraphControl.Refresh();
      }
      _ZedGraphControl.IsSizeWECursor = isXDelta | isRiderXDelta;
      _ZedGraphControl.IsSizeNSCursor = isYDelta;

      if (_ZedGraphControl.IsConnectedX)
        ZedGraphMouseMoveEvent?.Invoke(GraphData, e);

      var point = new PointF(e.X, e.Y);
      // Find the pane containing the mouse point
      var chartPane = sender.MasterPane.FindChartRect(point);

      if (chartPane != null)
      {
        // Now that we've got the correct pane, use it to find X,Y.
        chartPane.ReverseTransform(point, out var x, out var y);
        if (chartPane.Title.Text?.Contains("Nichols") == true && DesignRidersBridge.FrequencyGetter.GetNicholsStatusText != null)
        {
          TBLOCK_XYLocation.Text = DesignRidersBridge.FrequencyGetter.GetNicholsStatusText(x, y);
        }
        else
        {
          TBLOCK_XYLocation.Text = "X=" + x.ToHumanDisplay() + ", Y=" + y.ToHumanDisplay();
        }

        if (_ZedGraphControl.GetDragRectDelta(out x, out y))
        {
          TBLOCK_Marker_V.Visibility = Visibility.Collapsed;
          TBLOCK_Marker_H.Visibility = Visibility.Collapsed;
          TBLOCK_XYDelta.Visibility = Visibility.Visible;
          TBLOCK_XYDelta.Text = "DX=" + x.ToHumanDisplay() + ", DY=" + y.ToHumanDisplay();
        }
      }
      else
      {
        TBLOCK_XYLocation.Text = "";
        TBLOCK_XYDelta.Text = "";
      }
      return false;
    }

    /// <summary>
    /// Passes the move to one marker; when it moved, the new positions are saved into GraphData and
    /// the chart is redrawn. Returns whether the mouse is over the marker, which the caller uses to
    /// choose the resize cursor.
    /// </summary>
    private bool RefreshMarker(Markers marker, ZedGraphControl sender, MouseEventArgs e)
    {
      if (marker == null)
        return false;

      var isXDelta = marker.Marker_MouseMoveEvent(sender, e, out var isMouseAtMarker);
      _ZedGraphControl.IsSizeWECursor = isMouseAtMarker;
      if (isXDelta)
      {
        GraphData.GraphMarkerData = GraphMarkerData;
        _ZedGraphControl.Refresh();
      }

      return isMouseAtMarker;
    }

    /// <summary>
    /// Vertical markers, horizontal markers, then riders get the first chance, and a true result
    /// ends the method there. Otherwise, with connected X, horizontal zoom on and no measuring, the
    /// press is raised for connected charts; in every other case it is appended to the event lists.
    /// </summary>
    private bool ZedGraphControl_MouseDownEvent(ZedGraphControl sender, MouseEventArgs e)
    {
      if (_MarkerV?.Marker_MouseDownEvent(sender, e) == true)
        return true;

      if (_MarkerH?.Marker_MouseDownEvent(sender, e) == true)
        return true;

      if (_Riders?.Marker_MouseDownEvent(sender, e) == true)
        return true;

      if (_ZedGraphControl.IsConnectedX && _ZedGraphControl.IsEnableHZoom && !_ZedGraphControl.IsMeasuring)
      {
        ZedGraphMouseDownEvent?.Invoke(GraphData, e);
      }
      else
      {
        if (_MouseEventsList == null)
          _MouseEventsList = new List<MouseEventArgs>();

        if (_MouseEventsTypeList == null)
          _MouseEventsTypeList = new List<string>();

        _MouseEventsList.Add(e);
        _MouseEventsTypeList.Add("Down");
      }
      return false;
    }

    /// <summary>
    /// Holds the last right-button mouse-up; its position is turned into an X value by the
    /// add-at-frequency menu items.
    /// </summary>
    private MouseEventArgs _LastMouseDownEvent;

    /// <summary>
    /// True only inside SetVerticalMarkerSimulation, so replayed marker moves are not sent back to
    /// connected charts.
    /// </summary>
    bool _SimulatingMarker;

    /// <summary>
    /// Restores the marker readouts that a drag rectangle hid, then gives markers and riders the
    /// release in the same order as mouse down, and forwards or records it under the same rule.
    /// </summary>
    private bool ZedGraphControl_MouseUpEvent(ZedGraphControl sender, MouseEventArgs e)
    {
      if (e.Button == System.Windows.Forms.MouseButtons.Right)
        _LastMouseDownEvent = e;

      TBLOCK_XYDelta.Text = "";

      if (_MarkerV != null)
      {
        TBLOCK_Marker_V.Visibility = Visibility.Visible;
        TBLOCK_XYDelta.Visibility = Visibility.Collapsed;
        if (_MarkerV.Marker_MouseUpEvent(sender, e))
          return true;
      }

      if (_MarkerH != null)
      {
        TBLOCK_Marker_H.Visibility = Visibility.Visible;
        TBLOCK_XYDelta.Visibility = Visibility.Collapsed;
        if (_MarkerH.Marker_MouseUpEvent(sender, e))
          return true;
      }

      if (_Riders?.Marker_MouseUpEvent(sender, e) == true)
        return true;

      if (_ZedGraphControl.IsConnectedX && _ZedGraphControl.IsEnableHZoom && !_ZedGraphControl.IsMeasuring)
      {
        ZedGraphMouseUpEvent?.Invoke(GraphData, e);
      }
      else
      {
        if (_MouseEventsList == null)
          _MouseEventsList = new List<MouseEventArgs>();

        if (_MouseEventsTypeList == null)
          _MouseEventsTypeList = new List<string>();

        _MouseEventsList.Add(e);
        _MouseEventsTypeList.Add("Up");
      }
      return false;
    }

    /// <summary>
    /// Wheel events are only recorded, and only when X is not connected.
    /// </summary>
    private void ZedGraphControl_MouseWheel(object sender, MouseEventArgs e)
    {
      if (_ZedGraphControl.IsConnectedX == false)
      {
        if (_MouseEventsList == null)
          _MouseEventsList = new List<MouseEventArgs>();

        if (_MouseEventsTypeList == null)
          _MouseEventsTypeList = new List<string>();

        _MouseEventsList.Add(e);
        _MouseEventsTypeList.Add("Wheel");
      }
    }

    /// <summary>
    /// Zoom events can arrive before any data is set, so they are ignored until GraphData exists.
    /// </summary>
    private void ZedGraphControl_ZoomEventHandler(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
    {
      if (GraphData != null)
        HandleZoomChanged();
    }

    /// <summary>
    /// Without data the menu holds one disabled "No Data..." item; otherwise the context menu
    /// handler fills it.
    /// </summary>
    private void ZedGraphControl_ContextMenuBuilder(ZedGraphControl sender, System.Windows.Forms.ContextMenuStrip strip, System.Drawing.Point pt, ZedGraphControl.ContextMenuObjectState state)
    {
      if (GraphData == null)
      {
        strip.Items.Clear();
        strip.Items.Add(new System.Windows.Forms.ToolStripMenuItem() { Text = "No Data...", Enabled = false });
        return;
      }
      _ContextMenu.Build(_ZedGraphControl, strip, GraphData);
    }

    /// <summary>
    /// The simulation flag is held only for the duration of the replayed call.
    /// </summary>
    public void MouseUpEventSimulation(MouseEventArgs e)
    {
      _IsSimulatingMouseEvent = true;
      _ZedGraphControl.MouseUpEventSimulation(_ZedGraphControl, e);
      _IsSimulatingMouseEvent = false;
    }

    /// <summary>
    /// A middle press records its Y so that later simulated moves can keep it.
    /// </summary>
    public void MouseDownEventSimulation(MouseEventArgs e)
    {
      if (e.Button == System.Windows.Forms.MouseButtons.Middle)
        _YForConnectedPane = e.Y;

      _IsSimulatingMouseEvent = true;
      _ZedGraphControl.MouseDownEventSimulation(_ZedGraphControl, e);
      _IsSimulatingMouseEvent = false;
    }

    /// <summary>
    /// Middle-button moves reuse the Y from the simulated press, so a replayed pan follows X only;
    /// vertical zoom is turned off for the replay and then restored.
    /// </summary>
    public void MouseMoveEventSimulation(MouseEventArgs e)
    {
      if (e.Button == System.Windows.Forms.MouseButtons.Middle)
        e = new MouseEventArgs(e.Button, e.Clicks, e.X, _YForConnectedPane, e.Delta);

      _IsSimulatingMouseEvent = true;

      var isVZoom = _ZedGraphControl.IsEnableVZoom;
      _ZedGraphControl.IsEnableVZoom = false;
      _ZedGraphControl.MouseMoveEventSimulation(_ZedGraphControl, e);
      _ZedGraphControl.IsEnableVZoom = isVZoom;

      _IsSimulatingMouseEvent = false;
    }

    /// <summary>
    /// Takes the X bounds from another chart and fits Y to this chart's own data in that X range,
    /// with the margins of GetY_RangeWithinGivenX; the passed rectangle is changed in place.
    /// </summary>
    public void ZoomSimulation(ChartZoomRect zoomRect)
    {
      GetY_RangeWithinGivenX(out var yMin, out var yMax, zoomRect.Left, zoomRect.Right);
      zoomRect.Bottom = yMin;
      zoomRect.Top = yMax;
      _IsSimulatingZoom = true;
      SetZoom(zoomRect);
      _IsSimulatingZoom = false;
    }

    /// <summary>
    /// Has no effect unless this chart has a vertical marker.
    /// </summary>
    public void SetVerticalMarkerSimulation(MarkerData data)
    {
      if (_MarkerV == null)
        return;

      _SimulatingMarker = true;
      _MarkerV.SetMajorAndMinorPositions(data.MajorX, data.MajorY, data.MinorX, data.MinorY);
      _ZedGraphControl.Refresh();
      _SimulatingMarker = false;
    }

    /// <summary>
    /// X enables horizontal zoom only, Y enables vertical zoom only, and any other value enables
    /// both. It writes into GraphData, so GraphData must already be set.
    /// </summary>
    private void ZoomModeChangedEventHandler(ChartZoomTypes zoomType)
    {
      _ZedGraphControl.IsEnableHZoom = zoomType != ChartZoomTypes.Y;
      _ZedGraphControl.IsEnableVZoom = zoomType != ChartZoomTypes.X;
      TBLOCK_ZoomType.Text = string.Format("Zoom {0}", zoomType);
      _ContextMenu.ZoomMode = zoomType;
      GraphData.ZoomType = zoomType;
    }

    /// <summary>
    /// Flips connected X and announces the new state to the other charts.
    /// </summary>
    private void ConnectedXEventHandler()
    {
      _ZedGraphControl.IsConnectedX = !_ZedGraphControl.IsConnectedX;
      InitConnectedX();
    }

    /// <summary>
    /// Nichols charts get SetNicholsZoom; others restore the full scale, apply axis formats again
    /// and fit both axes to all data. Markers, riders and zoom mode (XY) are then reset to match.
    /// </summary>
    private void ResetGraphEventHandler()
    {
      if (GraphData.ChartTitle.Contains("Nichols"))
        SetNicholsZoom();
      else
      {
        _ZedGraphControl.RestoreScale(_ZedGraphControl.GraphPane, false);
        var fontSize = GeneralServices.SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("ChartLegendFontSize", 10);

        InitAxis(_ZedGraphControl.GraphPane.XAxis, fontSize);
        InitAxis(_ZedGraphControl.GraphPane.YAxis, fontSize);

        SeeAllAxisEventHandler(ChartZoomTypes.XY);
      }

      _MarkerV?.Redraw();
      _MarkerH?.Redraw();
      _Riders?.ZoomEventHandler();
      ZoomModeChangedEventHandler(ChartZoomTypes.XY);
      _ZedGraphControl.Refresh();
    }

    /// <summary>
    /// X fits the X range to points inside the visible Y range; Y does the reverse. Either one
    /// keeps the view when the new span is under 1e-8.
    /// </summary>
    private void SeeAllAxisEventHandler(ChartZoomTypes axis)
    {
      if (axis == ChartZoomTypes.X)
      {
        var minY = _ZedGraphControl.GraphPane.YAxis.Scale.Min;
        var maxY = _ZedGraphControl.GraphPane.YAxis.Scale.Max;
        GetX_RangeWithinGivenY(out var xMin, out var xMax, minY, maxY);
        if (Math.Abs(xMax - xMin) < 1e-8)
          return;
        SetZoom(new ChartZoomRect { Left = xMin, Top = maxY, Right = xMax, Bottom = minY });
        return;
      }
      if (axis == ChartZoomTypes.Y)
      {
        var minX = _ZedGraphControl.GraphPane.XAxis.Scale.Min;
        var maxX = _ZedGraphControl.GraphPane.XAxis.Scale.Max;
        GetY_RangeWithinGivenX(out var yMin, out var yMax, minX, maxX);
        if (Math.Abs(yMax - yMin) < 1e-8)
          return;
        SetZoom(new ChartZoomRect { Left = minX, Top = yMax, Right = maxX, Bottom = yMin });
        return;
      }

      // The full data range: X with no margin, Y with the margins of GetY_RangeWithinGivenX.
      GetX_RangeWithinGivenY(out var xMinInner, out var xMaxInner, double.MinValue, double.MaxValue);
      GetY_RangeWithinGivenX(out var yMinInner, out var yMaxInner, double.MinValue, double.MaxValue);
      SetZoom(new ChartZoomRect { Left = xMinInner, Top = yMaxInner, Right = xMaxInner, Bottom = yMinInner });
    }
    
    /// <summary>
    /// Rebuilds riders at default positions and saves the result into GraphData.
    /// </summary>
    private void SetRidersEventHandler(ZedGraph.RidersTypes type)
    {
      SetRiders(type, null);
      ApplyRidersDataChange();
    }

    /// <summary>
    /// Connected charts receive a reduced type: VerticalAndHorizontal becomes Vertical, Horizontal
    /// becomes None, and every other type is passed unchanged.
    /// </summary>
    private void SetMarkerEventHandler(ZedGraph.MarkersTypes type)
    {
      SetMarkers(type, null);
      GraphData.GraphMarkerData = GraphMarkerData;
      MarkersSetEvent?.Invoke(this, null);

      if (GraphData.IsConnectedX)
        MarkersSetForConnectedXEvent?.Invoke(GraphData,
          type == MarkersTypes.VerticalAndHorizontal ? MarkersTypes.Vertical :
          (type == MarkersTypes.Horizontal ? MarkersTypes.None : type));
    }

    /// <summary>
    /// Moves existing markers back to their default positions and saves them into GraphData.
    /// </summary>
    private void ResetMarkersPositionEventHandler()
    {
      _MarkerV?.ResetPosition();
      _MarkerH?.ResetPosition();
      GraphData.GraphMarkerData = GraphMarkerData;
      _ZedGraphControl.Refresh();
    }

    /// <summary>
    /// Puts the riders back in their default positions and saves that state into GraphData.
    /// </summary>
    private void ResetRidersPositionEventHandler()
    {
      _Riders.ResetRidersPosition();
      ApplyRidersDataChange();
      _ZedGraphControl.Refresh();
    }

    /// <summary>
    /// Zooms to the span between each marker pair, in either order; an axis without a marker keeps
    /// its current bounds. For example, a major X of 30 and a minor X of 10 give left 10 and right
    /// 30.
    /// </summary>
    private void ZoomToMarkersEventHandler()
    {
      var left = _ZedGraphControl.GraphPane.XAxis.Scale.Min;
      var right = _ZedGraphControl.GraphPane.XAxis.Scale.Max;
      var bottom = _ZedGraphControl.GraphPane.YAxis.Scale.Min;
      var top = _ZedGraphControl.GraphPane.YAxis.Scale.Max;
      if (_MarkerV != null)
      {
        if (_MarkerV.MajorX < _MarkerV.MinorX)
        {
          left = _MarkerV.MajorX;
          right = _MarkerV.MinorX;
        }
        else
        {
          left = _MarkerV.MinorX;
          right = _MarkerV.MajorX;
        }
      }

      if (_MarkerH != null)
      {
        if (_MarkerH.MajorY < _MarkerH.MinorY)
        {
          bottom = _MarkerH.MajorY;
          top = _MarkerH.MinorY;
        }
        else
        {
          bottom = _MarkerH.MinorY;
          top = _MarkerH.MajorY;
        }
      }

      SetZoom(new ChartZoomRect { Left = left, Top = top, Right = right, Bottom = bottom });
    }

    /// <summary>
    /// Pairs a frequency label with its line, plus where the label is pinned.
    /// </summary>
    private class MarkLabel
    {
      public TextObj Label { get; }
      public LineObj Line { get; }
      public bool IsTop { get; }

      public MarkLabel(TextObj textObj, LineObj line, bool isTop)
      {
        Label = textObj;
        Line = line;
        IsTop = isTop;
      }
    }

    /// <summary>
    /// A bit label with the base Y offset it was created at.
    /// </summary>
    private class ResonanceLabel
    {
      public TextObj Label { get; }
      public double Y { get; }

      public ResonanceLabel(TextObj textObj, double y)
      {
        Label = textObj;
        Y = y;
      }
    }
  }
}
