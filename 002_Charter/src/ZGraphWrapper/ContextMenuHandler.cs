/*
 * Builds a chart's right-click menu from scratch each time Build is called, reading this handler's
 * mode properties and flags, the control's measuring and connected-X state, and the chart data's
 * time-domain flag to decide which items appear and which are checked or enabled. Each item's
 * Click raises one of the public Action properties, so the owner assigns those actions and does
 * the actual chart work. Zoom, marker and rider choices go through private helpers that store the
 * new mode and raise their action only when the mode changes, so the next Build shows the new
 * check mark. Items from the previous build are disposed at the start of the next one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZedGraph;

namespace Charter.ZGraphWrapper
{
    internal class ContextMenuHandler
    {
        public const string FullRange = "Full range";

        /// <summary>
        /// Raised by InvokeZoomEvent only when the picked zoom differs from ZoomMode, and after
        /// ZoomMode already holds the new value.
        /// </summary>
        public Action<ChartZoomTypes> ZommModeChangedEvent { get; set; }
        public Action MeasureEvent { get; set; }
        public Action UndoZoomEvent { get; set; }
        public Action ResetGraphEvent { get; set; }
        public Action ConnectedXEvent { get; set; }
        /// <summary>
        /// Receives only X or Y, from the two "See All" items.
        /// </summary>
        public Action<ChartZoomTypes> SeeAllAxisEvent { get; set; }
        public Action PropertiesEvent { get; set; }
        /// <summary>
        /// Raised by InvokeMarkersEvent only on a change of MarkersType.
        /// </summary>
        public Action<MarkersTypes> SetMarkerEvent { get; set; }
        public Action ZoomToMarkersEvent { get; set; }
        public Action<RidersTypes> SetRidersEvent { get; set; }
        public Action CopyChartImageEvent { get; set; }
        public Action ResetMarkersPositionEvent { get; set; }
        public Action ResetRidersPositionEvent { get; set; }
        /// <summary>
        /// Receives the current RidersType. This class never changes IsRidersOnDataPoints, so the
        /// check mark on the next Build stays the same unless the owner updates that flag.
        /// </summary>
        public Action<RidersTypes> RidersOnDatapointsChanged { get; set; }
        /// <summary>
        /// Receives the type code "R", "AR" or "ARR" captured by CreateAddFactorItem.
        /// </summary>
        public Action<string> AddModelFactorAtFreq { get; set; }
        public Action AddNotchFilterAtFreq { get; set; }
        /// <summary>
        /// Receives the analysis type and a flag that is true only for the three "zoomed region"
        /// items; Derivative and Integral always pass false.
        /// </summary>
        public Action<AnalyzeEventArgs> Analyze { get; set; }
        public Action PopOutAllCharts { get; set; }
        public Action ShowOnlyThisChart { get; set; }
        /// <summary>
        /// Raised after a line's IsVisibleOnGraph has already been flipped.
        /// </summary>
        public Action ShowHideLine { get; set; }

        /// <summary>
        /// Build reads these three modes for check marks and enabled states; the Invoke helpers
        /// write them when the user picks a different option.
        /// </summary>
        public MarkersTypes MarkersType { get; set; }
        public RidersTypes RidersType { get; set; }
        public ChartZoomTypes ZoomMode { get; set; }

        /// <summary>
        /// The items of the last build. The control empties the strip itself before it calls
        /// Build, so they are disposed from here, with their drop-down menus.
        /// </summary>
        private readonly List<ToolStripItem> _BuiltItems = new List<ToolStripItem>();

        /// <summary>
        /// Gates both the Measurement item and the Properties item.
        /// </summary>
        public bool IsPropertiesEnabled { get; set; }
        public bool IsRidersOnDataPoints { get; set; }
        
        public bool AddModelFactorEnabled { get; set; }
        public bool AddNotchFilterEnabled { get; set; }

        /// <summary>
        /// Defaults to true, so Connected X is enabled unless the owner clears it.
        /// </summary>
        public bool IsConnectedX_Enabled { get; set; } = true;
        /// <summary>
        /// When true, the "Show This chart only" item is left out.
        /// </summary>
        public bool IsSingleChart { get; set; }

        /// <summary>
        /// zgc, menuStrip and chartData are all dereferenced, so none may be null. Old items are
        /// disposed before the strip is emptied and refilled, and the new top-level items are
        /// recorded last.
        /// </summary>
        public void Build(ZedGraphControlExt zgc, ContextMenuStrip menuStrip, ChartData chartData)
        {
            // Only top-level items are tracked, so the nested Analyze entries are released through
            // their parent item.
            foreach (ToolStripItem item in _BuiltItems)
                item.Dispose();
            _BuiltItems.Clear();
            menuStrip.Items.Clear();

            // The three zoom items act as a radio group: each is checked only when it equals
            // ZoomMode. Clicking the one that is already checked does nothing because
            // InvokeZoomEvent returns early.
            var tsmi = new ToolStripMenuItem { Text = "Zoom XY", Checked = this.ZoomMode == ChartZoomTypes.XY };
            tsmi.Click += (s, e) => this.InvokeZoomEvent(ChartZoomTypes.XY);
            menuStrip.Items.Add(tsmi);

            tsmi = new ToolStripMenuItem { Text = "Zoom X", Checked = this.ZoomMode == ChartZoomTypes.X };
            tsmi.Click += (s, e) => this.InvokeZoomEvent(ChartZoomTypes.X);
            menuStrip.Items.Add(tsmi);

            tsmi = new ToolStripMenuItem { Text = "Zoom Y", Checked = this.ZoomMode == ChartZoomTypes.Y };
            tsmi.Click += (s, e) => this.InvokeZoomEvent(ChartZoomTypes.Y);
            menuStrip.Items.Add(tsmi);

            menuStrip.Items.Add(new ToolStripSeparator());

            // The three resonance items share one factory and differ only in the type code passed
            // to AddModelFactorAtFreq.
            if(AddModelFactorEnabled)
            {
                menuStrip.Items.Add(CreateAddFactorItem("Add Resonance @freq.", "R"));
                menuStrip.Items.Add(CreateAddFactorItem("Add Anti-Resonance @freq.", "AR"));
                menuStrip.Items.Add(CreateAddFactorItem("Add Anti-Res + Res @freq.", "ARR"));

                menuStrip.Items.Add(new ToolStripSeparator());
            }


            // The check mark shows zgc.IsMeasuring at build time. The click only raises
            // MeasureEvent and does not toggle the mark itself.
            tsmi = new ToolStripMenuItem { Text = "Measurement", Checked = zgc.IsMeasuring, Enabled = IsPropertiesEnabled };
            tsmi.Click += (sender, args) => this.MeasureEvent?.Invoke();
            menuStrip.Items.Add(tsmi);

            // analyze
            var tsmiAnalyze = new ToolStripMenuItem { Text = "Analyze", Enabled = chartData.IsTimeDomain };
            // The parent is disabled unless the data is time-domain, so none of the analysis
            // choices below can be reached for other data.
            menuStrip.Items.Add(tsmiAnalyze);

            // This variable is reused for three submenus (Frequency, Derivative, Integral). Each
            // one is attached to tsmiAnalyze before its own children are added.
            var _tsmiAnalyze = new ToolStripMenuItem { Text = "Frequency"};
            tsmiAnalyze.DropDownItems.Add(_tsmiAnalyze);

            // Full-range items pass false and zoomed-region items pass true. For example, "Perform
            // PSD (zoomed region)" raises AnalyzeEventArgs(AnalyzeTypes.PSD, true).
            var tsmiAnalyzeFFT = new ToolStripMenuItem { Text = "Perform FFT (Full range)" };
            tsmiAnalyzeFFT.Click += (sender, args) => 
            {
                this.Analyze?.Invoke(new AnalyzeEventArgs(AnalyzeTypes.FFT, false));
            };
            _tsmiAnalyze.DropDownItems.Add(tsmiAnalyzeFFT);

            tsmiAnalyzeFFT = new ToolStripMenuItem { Text = "Perform FFT (zoomed region)" };
            tsmiAnalyzeFFT.Click += (sender, args) => 
            {
                Analyze?.Invoke(new AnalyzeEventArgs(AnalyzeTypes.FFT, true));
            };
            _tsmiAnalyze.DropDownItems.Add(tsmiAnalyzeFFT);

            var tsmiAnalyzePSD = new ToolStripMenuItem { Text = "Perform PSD (Full range)" };
            tsmiAnalyzePSD.Click += (sender, args) => 
            {
                Analyze?.Invoke(new AnalyzeEventArgs(AnalyzeTypes.PSD, false));
            };
            _tsmiAnalyze.DropDownItems.Add(tsmiAnalyzePSD);

            tsmiAnalyzePSD = new ToolStripMenuItem { Text = "Perform PSD (zoomed region)" };
            tsmiAnalyzePSD.Click += (sender, args) => 
            {
                Analyze?.Invoke(new AnalyzeEventArgs(AnalyzeTypes.PSD, true));
            };
            _tsmiAnalyze.DropDownItems.Add(tsmiAnalyzePSD);

            var tsmiAnalyzeCPS = new ToolStripMenuItem { Text = "Perform CPS (Full range)" };
            tsmiAnalyzeCPS.Click += (sender, args) => 
            {
                Analyze?.Invoke(new AnalyzeEventArgs(AnalyzeTypes.CPS, false));
            };
            _tsmiAnalyze.DropDownItems.Add(tsmiAnalyzeCPS);

            tsmiAnalyzeCPS = new ToolStripMenuItem { Text = "Perform CPS (zoomed region)" };
            tsmiAnalyzeCPS.Click += (sender, args) => 
            {
                Analyze?.Invoke(new AnalyzeEventArgs(AnalyzeTypes.CPS, true));
            };
            _tsmiAnalyze.DropDownItems.Add(tsmiAnalyzeCPS);

            // Derivative and Integral offer only first and second order over the full range, so
            // their flag is always false.
            _tsmiAnalyze = new ToolStripMenuItem { Text = "Derivative" };
            tsmiAnalyze.DropDownItems.Add(_tsmiAnalyze);

            var tsmiAnalyze_Derivative1 = new ToolStripMenuItem { Text = "First order" };
            tsmiAnalyze_Derivative1.Click += (sender, args) => 
            { 
                Analyze?.Invoke(new AnalyzeEventArgs(AnalyzeTypes.Derivative1, false)); 
            };
            _tsmiAnalyze.DropDownItems.Add(tsmiAnalyze_Derivative1);

            var tsmiAnalyze_Derivative2 = new ToolStripMenuItem { Text = "Second order" };
            tsmiAnalyze_Derivative2.Click += (sender, args) => 
            {
                Analyze?.Invoke(new AnalyzeEventArgs(AnalyzeTypes.Derivative2, false));
            };
            _tsmiAnalyze.DropDownItems.Add(tsmiAnalyze_Derivative2);

            _tsmiAnalyze = new ToolStripMenuItem { Text = "Integral" };
            tsmiAnalyze.DropDownItems.Add(_tsmiAnalyze);

            var tsmiAnalyze_Integral1 = new ToolStripMenuItem { Text = "First order" };
            tsmiAnalyze_Integral1.Click += (sender, args) => 
            {
                Analyze?.Invoke(new AnalyzeEventArgs(AnalyzeTypes.Integral1, false));
            };
            _tsmiAnalyze.DropDownItems.Add(tsmiAnalyze_Integral1);

            var tsmiAnalyze_Integral2 = new ToolStripMenuItem { Text = "Second order" };
            tsmiAnalyze_Integral2.Click += (sender, args) => Analyze?.Invoke(new AnalyzeEventArgs(AnalyzeTypes.Integral2, false));
            _tsmiAnalyze.DropDownItems.Add(tsmiAnalyze_Integral2);

            // end analyze 

            if (AddNotchFilterEnabled)
            {
                // Shown only when AddNotchFilterEnabled is true. The action gets no arguments, so
                // the subscriber must find the frequency itself.
                tsmi = new ToolStripMenuItem { Text = "Auto-calculate and add Notch filter @ freq." };
                tsmi.Click += (s, e) => this.AddNotchFilterAtFreq?.Invoke();
                menuStrip.Items.Add(tsmi);
            }

            menuStrip.Items.Add(new ToolStripSeparator());

            // Checked follows zgc.IsConnectedX, while Enabled follows this handler's own
            // IsConnectedX_Enabled flag.
            tsmi = new ToolStripMenuItem { Text = "Connected X", Checked = (zgc.IsConnectedX), Enabled = IsConnectedX_Enabled };
            tsmi.Click += (sender, args) => ConnectedXEvent?.Invoke();
            menuStrip.Items.Add(tsmi);

            menuStrip.Items.Add(new ToolStripSeparator());

            tsmi = new ToolStripMenuItem { Text = "Undo Zoom" };
            tsmi.Click += (sender, args) => UndoZoomEvent?.Invoke();
            menuStrip.Items.Add(tsmi);

            tsmi = new ToolStripMenuItem { Text = "Reset Graph" };
            tsmi.Click += (sender, args) => ResetGraphEvent?.Invoke();
            menuStrip.Items.Add(tsmi);

            tsmi = new ToolStripMenuItem { Text = "See All - X" };
            tsmi.Click += (sender, args) => SeeAllAxisEvent?.Invoke(ChartZoomTypes.X);
            menuStrip.Items.Add(tsmi);

            tsmi = new ToolStripMenuItem { Text = "See All - Y" };
            tsmi.Click += (sender, args) => SeeAllAxisEvent?.Invoke(ChartZoomTypes.Y);
            menuStrip.Items.Add(tsmi);

            menuStrip.Items.Add(new ToolStripSeparator());

            // Marker items form a radio group over MarkersType in the same way as the zoom items,
            // so re-picking the current choice raises nothing.
            tsmi = new ToolStripMenuItem {Text = "Don’t show markers", Checked = (MarkersType == MarkersTypes.None)};
            tsmi.Click += (s, e) => InvokeMarkersEvent(MarkersTypes.None);
            menuStrip.Items.Add(tsmi);

            tsmi = new ToolStripMenuItem { Text = "Show vertical markers", Checked = (MarkersType == MarkersTypes.Vertical) };
            tsmi.Click += (s, e) => InvokeMarkersEvent(MarkersTypes.Vertical);
            menuStrip.Items.Add(tsmi);

            tsmi = new ToolStripMenuItem { Text = "Show horizontal markers", Checked = (MarkersType == MarkersTypes.Horizontal) };
            tsmi.Click += (s, e) => InvokeMarkersEvent(MarkersTypes.Horizontal);
            menuStrip.Items.Add(tsmi);

            tsmi = new ToolStripMenuItem { Text = "Show vertical and horizontal markers", Checked = (MarkersType == MarkersTypes.VerticalAndHorizontal) };
            tsmi.Click += (s, e) => InvokeMarkersEvent(MarkersTypes.VerticalAndHorizontal);
            menuStrip.Items.Add(tsmi);

            menuStrip.Items.Add(new ToolStripSeparator());

            // This item and "Zoom to markers" are disabled while MarkersType is None.
            tsmi = new ToolStripMenuItem { Text = "Reset markers position", Enabled = (MarkersType != MarkersTypes.None) };
            tsmi.Click += (sender, args) => this.ResetMarkersPositionEvent?.Invoke();
            menuStrip.Items.Add(tsmi);

            tsmi = new ToolStripMenuItem { Text = "Zoom to markers", Enabled = (MarkersType != MarkersTypes.None) };
            tsmi.Click += (sender, args) => this.ZoomToMarkersEvent?.Invoke();
            menuStrip.Items.Add(tsmi);

            menuStrip.Items.Add(new ToolStripSeparator());

            // Rider items form a radio group over RidersType, handled by InvokeRidersEvent.
            tsmi = new ToolStripMenuItem { Text = "Don't show riders", Checked = (RidersType == RidersTypes.None) };
            tsmi.Click += (s, e) => InvokeRidersEvent(RidersTypes.None);
            menuStrip.Items.Add(tsmi);

            tsmi = new ToolStripMenuItem { Text = "Show independent riders", Checked = (RidersType == RidersTypes.Independent) };
            tsmi.Click += (s, e) => InvokeRidersEvent(RidersTypes.Independent);
            menuStrip.Items.Add(tsmi);

            tsmi = new ToolStripMenuItem { Text = "Show connected riders", Checked = (RidersType == RidersTypes.Connected) };
            tsmi.Click += (s, e) => InvokeRidersEvent(RidersTypes.Connected);
            menuStrip.Items.Add(tsmi);

            menuStrip.Items.Add(new ToolStripSeparator());

            // Enabled only while riders are shown, like "Reset riders position" below.
            tsmi = new ToolStripMenuItem { Text = "Riders on data points only", Checked = this.IsRidersOnDataPoints, Enabled = (RidersType != RidersTypes.None) };
            tsmi.Click += (sender, args) => RidersOnDatapointsChanged?.Invoke(RidersType);
            menuStrip.Items.Add(tsmi);

            tsmi = new ToolStripMenuItem{ Text = "Reset riders position", Enabled = (RidersType != RidersTypes.None) };
            tsmi.Click += (sender, args) => this.ResetRidersPositionEvent?.Invoke();
            menuStrip.Items.Add(tsmi);

            menuStrip.Items.Add(new ToolStripSeparator());

            tsmi = new ToolStripMenuItem { Text = "Copy chart image"};
            tsmi.Click += (sender, args) => this.CopyChartImageEvent?.Invoke();
            menuStrip.Items.Add(tsmi);

            tsmi = new ToolStripMenuItem { Text = "Pop-out charts window" };
            tsmi.Click += (sender, args) => PopOutAllCharts?.Invoke();
            menuStrip.Items.Add(tsmi);

            // Both pop-out and show-only actions carry no arguments; the owner knows which chart
            // this handler belongs to.
            if(!IsSingleChart)
            {
                tsmi = new ToolStripMenuItem { Text = "Show This chart only" };
                tsmi.Click += (sender, args) => this.ShowOnlyThisChart?.Invoke();
                menuStrip.Items.Add(tsmi);
            }


            // Per-line Hide items are added only for time-domain data, one for each entry in
            // chartData.ChartLines.
            if(chartData.IsTimeDomain)
            { 
                menuStrip.Items.Add(new ToolStripSeparator());  

                // Hide / Unhide

                foreach (ChartLine l in chartData.ChartLines)
                {
                    // The text comes from the line's ToString. The item is checked when the line
                    // is currently hidden.
                    tsmi = new ToolStripMenuItem { Text = $"Hide {l}", Checked = !l.IsVisibleOnGraph};
                    tsmi.Click += (sender, args) => 
                    {
                        // Each lambda captures its own foreach variable, so the item toggles only
                        // its line. The sender's check mark is updated in place so the open menu
                        // is right without a rebuild, and then ShowHideLine lets the owner redraw.
                        l.IsVisibleOnGraph = !l.IsVisibleOnGraph;
                        ((ToolStripMenuItem)sender).Checked = !l.IsVisibleOnGraph;
                        ShowHideLine?.Invoke();
                    };
                    menuStrip.Items.Add(tsmi);
                }
            }

            menuStrip.Items.Add(new ToolStripSeparator());

            // Properties stays last and shares IsPropertiesEnabled with Measurement.
            tsmi = new ToolStripMenuItem { Text = "Properties", Enabled = IsPropertiesEnabled };
            tsmi.Click += (sender, args) => this.PropertiesEvent?.Invoke();
            menuStrip.Items.Add(tsmi);

            // Copies the top-level items so the next Build can dispose them, including items added
            // in the conditional blocks.
            foreach (ToolStripItem item in menuStrip.Items)
                _BuiltItems.Add(item);
        }

        /// <summary>
        /// Each item's closure captures its own type string. For example, the item built with "AR"
        /// always raises AddModelFactorAtFreq("AR").
        /// </summary>
        private ToolStripMenuItem CreateAddFactorItem(string name, string type)
        {
            var tsmi = new ToolStripMenuItem { Text = name };
            tsmi.Click += (sender, args) => this.AddModelFactorAtFreq?.Invoke(type);

            return tsmi;
        }
        /// <summary>
        /// Example: with ZoomMode X, picking X returns at once, while picking Y sets ZoomMode to Y
        /// and then raises the action with Y. Storing the mode first means a subscriber reading
        /// ZoomMode already sees the new value.
        /// </summary>
        private void InvokeZoomEvent(ChartZoomTypes type)
        {
            if (this.ZoomMode == type)
                return;

            this.ZoomMode = type;
            this.ZommModeChangedEvent?.Invoke(type);
        }

        /// <summary>
        /// Same pattern for markers: no change means no event. Otherwise MarkersType is stored
        /// before SetMarkerEvent fires, which also changes which reset and zoom items the next
        /// Build enables.
        /// </summary>
        private void InvokeMarkersEvent(MarkersTypes type)
        {
            if (this.MarkersType == type)
                return;

            this.MarkersType = type;

            this.SetMarkerEvent?.Invoke(type);
        }

        /// <summary>
        /// Same pattern for riders. RidersType is updated first, so RidersOnDatapointsChanged and
        /// the enabled rider items follow the new value from the next Build onward.
        /// </summary>
        private void InvokeRidersEvent(RidersTypes type)
        {
            if (this.RidersType == type)
                return;

            this.RidersType = type;

            this.SetRidersEvent?.Invoke(type);
        }
    }
}
