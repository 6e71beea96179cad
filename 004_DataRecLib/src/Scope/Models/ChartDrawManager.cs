/*
 * Paints overlay graphics on a TeeChart chart through AfterDraw: a 10-by-10 dashed grid, labels
 * for two vertical markers, and dashed vertical lines for the trigger, past and future boundaries.
 * Marker positions come from ChartMarkersManager, and states and settings come from
 * ScopeContainer. In live view only the trigger line can appear. Once DisplayingDataAfterStop is
 * set, the past and future lines are placed from a snapshot of the record settings taken at that
 * moment, so later edits to those settings do not move them.
 */
using System;
using System.Drawing;
using System.Linq;
using Steema.TeeChart;
using Steema.TeeChart.Drawing;
using Charter;
using System.Drawing.Drawing2D;


namespace DataRecLib.Scope.Models {
    internal class ChartDrawManager {
        private const string TriggerLineStr = "T";
        private const string PastLineStr = "P";
        private const string FutureLineStr = "F";
        private const string Marker1Str = "M1";
        private const string Marker2Str = "M2";

        private readonly TChart _TChart;
        private readonly ScopeContainer _ScopeContainer;
        private readonly ChartMarkersManager _MarkersManager;

        /// <summary>
        /// Snapshot filled by the DisplayingDataAfterStop setter and read by GetPastXValue and
        /// GetFutureXValue.
        /// </summary>
        private bool _DisplayingDataAfterStop;
        private bool _LastShowPast;
        private bool _LastShowFuture;
        private double _LastDuration;
        private int _LastTriggerPosition;

        private Graphics3D Graphics => _TChart.Graphics3D;
        private Rectangle ChartRect => _TChart.Chart.ChartRect;

        public bool DisplayingDataAfterStop {
            get {
                return _DisplayingDataAfterStop;
            }
            // Only setting true takes a snapshot; setting false keeps the old values, which go
            // unused because AfterDraw then returns early.
            set {
                _DisplayingDataAfterStop = value;
                if (value) {
                    _LastShowPast = _ScopeContainer.Common.RecPast;
                    _LastShowFuture = _ScopeContainer.Common.RecFuture;
                    _LastDuration = _ScopeContainer.Common.DurationSec;
                    _LastTriggerPosition = _ScopeContainer.Triggers.Triggers.TrgrsPosition;
                }
            }
        }

        public Color GeneralTextColor { get; internal set; }

        public ChartDrawManager(TChart chart, ScopeContainer scopeContainer, ChartMarkersManager markersManager) {
            _TChart = chart;
            _ScopeContainer = scopeContainer;
            _MarkersManager = markersManager;
        }

        /// <summary>
        /// Draws in a fixed order: the grid first so lines and labels sit on top of it, then the
        /// marker labels, then the boundary lines.
        /// </summary>
        public void AfterDraw() {
            if (_ScopeContainer.Common.ScopeMode == ScopeModes.Oscilloscope) {
                DrawOscilloscopeGridLines();
            } else {
                throw new NotImplementedException("Only 'Oscilloscope' mode is currently supported");
            }
            DrawVMarkersLabelsIfNeeded();

            // In live view only the trigger line at x = 0 is drawn, and only in a trigger state;
            // the snapshot may be stale here.
            if (!DisplayingDataAfterStop) {
                if (IsTriggerState()) {
                    DrawTriggerLine();
                }
                return;
            }

            double pastXValue = GetPastXValue();
            double futureXValue = GetFutureXValue();
            double zeroDouble = 0;
            // Compares against double.Epsilon, so only an exact zero counts, including -0 from a
            // trigger position of 0. For example, position 0 gives past -0 and position 100 gives
            // future 0.
            bool pastEqualsZero = Math.Abs(pastXValue - zeroDouble) < double.Epsilon;
            bool futureEqualsZero = Math.Abs(futureXValue - zeroDouble) < double.Epsilon;

            // In real-time, the buffer has always been from [-past, future]
            // In Post Stop mode - the buffer has either been ([0, futureMS]) or ([-pastMS, 0]).
            // This code is to handle that special case
            if (_LastShowPast && pastEqualsZero) {
                // The past boundary coincides with the trigger at 0, so one line carries both
                // labels instead of two overlapping lines.
                DrawVerticalLine(pastXValue, "P + T");
                if (_LastShowFuture) DrawFutureLine();
            } else if (_LastShowFuture && futureEqualsZero) {
                DrawVerticalLine(futureXValue, "T + F");
                if (_LastShowPast) DrawPastLine();
            } else {
                if (IsTriggerState()) {
                    DrawTriggerLine();
                }
                if (_LastShowPast) DrawPastLine();
                if (_LastShowFuture) DrawFutureLine();
            }
        }

        private void DrawVMarkersLabelsIfNeeded() {
            if (_MarkersManager.ShowingVMarkers) {
                DrawLabel(_MarkersManager.VMarker1Pos, Marker1Str);
                DrawLabel(_MarkersManager.VMarker2Pos, Marker2Str);
            }
        }

        /// <summary>
        /// StoppedForce is excluded, so a forced stop shows no trigger line.
        /// </summary>
        private bool IsTriggerState() {
            return _ScopeContainer.Status.ScopeState == ScopeStates.Triggered ||
                   _ScopeContainer.Status.ScopeState == ScopeStates.GatherFuture ||
                   _ScopeContainer.Status.ScopeState == ScopeStates.StoppedOnTrigger ||
                   _ScopeContainer.Status.ScopeState == ScopeStates.StoppedOnRequest;
        }

        private void DrawPastLine() {
            DrawVerticalLine(GetPastXValue(), PastLineStr);
        }

        private void DrawFutureLine() {
            DrawVerticalLine(GetFutureXValue(), FutureLineStr);
        }

        private void DrawTriggerLine() {
            DrawVerticalLine(0, TriggerLineStr);
        }

        /// <summary>
        /// Splits the plot rectangle into 10 equal parts each way and draws 11 lines per direction,
        /// borders included; for example, a 500-pixel-wide rect gives verticals every 50 pixels,
        /// rounded to whole pixels.
        /// </summary>
        private void DrawOscilloscopeGridLines() {
            double chartRectLeft = ChartRect.Left,
                   chartRectTop = ChartRect.Top,
                   chartRectWidth = ChartRect.Right - ChartRect.Left,
                   chartRectHeight = ChartRect.Bottom - ChartRect.Top,
                   dx = chartRectWidth / 10.0,
                   dy = chartRectHeight / 10.0;

            // The pen is shared with all other drawing, so every routine here sets each pen
            // property it relies on before it draws.
            Graphics.Pen.Transparency = 60;
            Graphics.Pen.Width = 1;
            Graphics.Pen.Style = DashStyle.Dash;
            Graphics.Pen.DashCap = DashCap.Flat;
            // Takes the grid color of the first chart setup; First throws if the setup list is
            // empty.
            Graphics.Pen.Color = _ScopeContainer.Charts.GetChartsSetup().First().GridColor.MColorToDColor();

            for (int i = 0; i <= 10; i++) {
                double x = chartRectLeft + i * dx;
                double y = chartRectTop + i * dy;
                Graphics.HorizontalLine(ChartRect.Left, ChartRect.Right, (int)Math.Round(y));
                Graphics.VerticalLine((int)Math.Round(x), ChartRect.Top, ChartRect.Bottom);
            }
        }

        private void DrawVerticalLine(double xValue, string label) {
            // Values outside the bottom axis's current minimum and maximum are skipped, so zooming
            // can hide boundary lines together with their labels.
            if (!InRange(xValue)) return;

            Graphics.Pen.Transparency = 20;
            Graphics.Pen.Width = 2;
            Graphics.Pen.Style = DashStyle.Dash;
            Graphics.Pen.DashCap = DashCap.Triangle;
            Graphics.Pen.Color = GeneralTextColor;
            int x1Position = _TChart.Axes.Bottom.CalcXPosValue(xValue);

            Graphics.VerticalLine(x1Position, ChartRect.Top, ChartRect.Bottom);

            DrawLabel(xValue, label);
        }

        private void DrawLabel(double xValue, string label) {
            if (!InRange(xValue)) return;

            int x1Position = _TChart.Axes.Bottom.CalcXPosValue(xValue);
            if (!string.IsNullOrEmpty(label)) {
                Graphics.Font.Size = DPIManager.Instance.ScaledFontSize;
                Graphics.Font.Color = GeneralTextColor;
                Graphics.TextOut(x1Position + 5, ChartRect.Top, label);
            }
        }

        /// <summary>
        /// Future end as a share of the recorded duration: trigger position 25 and duration 2 give
        /// (75/100)*2 = 1.5.
        /// </summary>
        private double GetFutureXValue() {
            return ((100 - _LastTriggerPosition) / 100.0) * _LastDuration;
        }

        /// <summary>
        /// Past start is negative because it lies before the trigger at 0: position 25 and duration
        /// 2 give -0.5.
        /// </summary>
        private double GetPastXValue() {
            return -((_LastTriggerPosition / 100.0) * _LastDuration);
        }

        private bool InRange(double xValue) {
            var axis = _TChart.Axes.Bottom;
            return xValue >= axis.Minimum && xValue <= axis.Maximum;
        }
    }
}
