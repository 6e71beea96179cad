/*
 * Drives two draggable vertical markers on the time axis and one value box per signal in the
 * chart. A run goes through OnStart and then OnStop. OnStart saves the current marker state into
 * PrevState, places the markers inside the trigger window and rebuilds the per-signal managers.
 * OnStop restores the saved state or resets positions, depending on the Keep settings. Every
 * marker move ends in OnVMarkerDragged, which rewrites the "t = ...; dt = ..." box and each
 * signal's value at marker 1, and box positions are recomputed before each series draw and after
 * DPI changes.
 */
using PCSuiteCommons;
using Steema.TeeChart.Styles;
using Steema.TeeChart.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DataRecLib.Scope.Models
{
    public class ChartMarkersManager
    {
        /// <summary>
        /// Fractions of the axis span used whenever the markers are reset: marker 1 at one third
        /// and marker 2 at two thirds.
        /// </summary>
        public const double Marker1RelativePos = 1d / 3; //1 / 3
        public const double Marker2RelativePos = 2d / 3; //2 / 3

        private readonly Steema.TeeChart.TChart _TChart;
        private readonly ScopeContainer _ScopeContainer;
        //This dictionary holds the measurement markers / annotations for each signal. 
        private readonly Dictionary<string, SignalMarkersManager> _SignalToMarkersManager = new Dictionary<string, SignalMarkersManager>();

        /// <summary>
        /// These three properties build a new list on every access, so callers get a snapshot of
        /// the dictionary, not a live view.
        /// </summary>
        private List<SignalMarkersManager> SignalMarkersManagers => _SignalToMarkersManager.Values.ToList();
        private List<Annotation> SignalsVAnnotations => _SignalToMarkersManager.Values.Select(m => m.VMarkerAnnotation).ToList();
        private List<Annotation> VisibleSignalsVAnnotations => SignalsVAnnotations.Where(sa => sa.Active).ToList();

        private readonly ColorLine _VMarker1;
        private readonly ColorLine _VMarker2;
        private readonly Annotation _VMarkersAnnotation;

        /// <summary>
        /// Absolute value, so dt stays positive whichever marker lies further right.
        /// </summary>
        public double VMarkersDistance => Math.Abs(_VMarker1.Value - _VMarker2.Value);
        public double VMarker1Pos => _VMarker1.Value;
        public double VMarker2Pos => _VMarker2.Value;
        public bool ShowingVMarkers => _VMarker1.Active;
        /// <summary>
        /// The Keep flags are read from the shared settings on every access, so a change takes
        /// effect at the next OnStop.
        /// </summary>
        public bool KeepVMarkersOn => _ScopeContainer.Common.KeepVMarkersOn;
        public bool KeepVMarkersLocation => _ScopeContainer.Common.KeepVMarkersLocation;
        public bool KeepHMarkersOn => _ScopeContainer.Common.KeepHMarkersOn;
        public bool KeepHMarkersLocation => _ScopeContainer.Common.KeepHMarkersLocation;


        /// <summary>
        /// True until the first OnStop finishes; while it is true there is no finished run to
        /// restore from, so OnStop resets instead of restoring.
        /// </summary>
        private bool _FirstRun = true;
        public PrevMarkersState PrevState { get; set; }

        internal ChartMarkersManager(Steema.TeeChart.TChart chart, ScopeContainer scopeContainer)
        {
            _TChart = chart;
            _ScopeContainer = scopeContainer;

            _VMarker1 = ChartElementsFactory.CreateMarker(chart, _TChart.Axes.Bottom, 2);
            _VMarker2 = ChartElementsFactory.CreateMarker(chart, _TChart.Axes.Bottom, 1);
            // Both markers share one handler, so the readouts follow whichever marker is dragged.
            _VMarker1.DragLine += (s, e) => OnVMarkerDragged();
            _VMarker2.DragLine += (s, e) => OnVMarkerDragged();

            _VMarkersAnnotation = ChartElementsFactory.CreateAnnotation(chart, Color.Black, borderVisible: false, active: true, textAlign: StringAlignment.Center);

            // Annotation positions depend on the current margins and sizes, so they are recomputed
            // right before every series draw.
            _TChart.BeforeDrawSeries += (s, e) => UpdateAnnotationsPosition();
            DPIManager.Instance.DpiScaleChanged += OnDpiScaleChanged;
            // The DPI subscription is released together with the chart it serves.
            _TChart.Disposed += (s, e) => DPIManager.Instance.DpiScaleChanged -= OnDpiScaleChanged;
        }

        internal void OnStart(Dictionary<string, SignalChartData> signalToChartData, Color textColor, Color bgColor, Color gridColor)
        {
            // Must run before SetSignals, which clears the per-signal managers whose state is
            // saved here under each signal's name.
            SavePrevMarkersState();

            // Time window around the trigger, with TrgrsPosition as a percentage of DurationSec:
            // for 10 s at 20, the window runs from -2 to 8 s, so the markers land near 1.33 and
            // 4.67 s.
            double timeDistTrigUnder = -_ScopeContainer.Common.DurationSec * _ScopeContainer.Triggers.Triggers.TrgrsPosition / 100d;
            double timeDistTrigOver = _ScopeContainer.Common.DurationSec * (100 - _ScopeContainer.Triggers.Triggers.TrgrsPosition) / 100d;


            _VMarker1.Pen.Color = textColor;
            _VMarker2.Pen.Color = textColor;
            _VMarkersAnnotation.Shape.Font.Color = textColor;
            _VMarkersAnnotation.Shape.Color = bgColor;
            _VMarkersAnnotation.Shape.Pen.Color = gridColor;

            ResetVMarkersPos(timeDistTrigUnder, timeDistTrigOver);
            SetSignals(signalToChartData);
            SignalMarkersManagers.ForEach(manager => manager.ResetHMarkersPos());
        }

        private void SavePrevMarkersState()
        {
            PrevState = new PrevMarkersState
            {
                VMarkersState = new PrevMarkersState.MarkersSetState(ShowingVMarkers, VMarker1Pos, VMarker2Pos)
            };

            // Each signal's horizontal marker visibility and positions are stored under its name,
            // so OnStop can match them to the rebuilt managers.
            foreach (string signal in _SignalToMarkersManager.Keys)
            {
                //Here we register the prev state.
                //When we create the first marker, we refer to this saved state.
                SignalMarkersManager manager = _SignalToMarkersManager[signal];
                var prevState = new PrevMarkersState.MarkersSetState(manager.ShowingHMarkers, manager.HMarker1Pos, manager.HMarker2Pos);
                PrevState.HMarkersState.Add(signal, prevState);
            }
        }

        private void LoadPrevVMarkersPos()
        {
            _VMarker1.Value = PrevState.VMarkersState.Marker1Pos;
            _VMarker2.Value = PrevState.VMarkersState.Marker2Pos;
        }

        private void LoadPrevHMarkersPos()
        {
            foreach (string signal in _SignalToMarkersManager.Keys)
            {
                // Signals absent from the previous run have no saved entry and keep the positions
                // set by ResetHMarkersPos in OnStart.
                if (PrevState.HMarkersState.ContainsKey(signal))
                {
                    PrevMarkersState.MarkersSetState prevPos = PrevState.HMarkersState[signal];
                    _SignalToMarkersManager[signal].SetHMarkersPos(prevPos.Marker1Pos, prevPos.Marker2Pos);
                }
            }
        }

        private void LoadPrevVMarkersOn()
        {
            ToggleVMarkers(PrevState.VMarkersState.WasOn);
        }

        private void LoadPrevHMarkersOn()
        {
            foreach (string signal in _SignalToMarkersManager.Keys)
            {
                // Signals new to this run keep their current horizontal marker visibility.
                if (PrevState.HMarkersState.ContainsKey(signal))
                {
                    PrevMarkersState.MarkersSetState prevState = PrevState.HMarkersState[signal];
                    _SignalToMarkersManager[signal].ToggleHorizontalMarkers(prevState.WasOn);
                }
            }
        }

        /// <summary>
        /// Visibility is restored only when its Keep flag is set and a previous run exists;
        /// otherwise it is left as it is. Vertical positions fall back to thirds of the bottom
        /// axis's current range whenever they are not restored, while horizontal positions then
        /// keep the OnStart reset.
        /// </summary>
        internal void OnStop()
        {
            if (KeepVMarkersOn && !_FirstRun)
            {
                LoadPrevVMarkersOn();
            }
            if (KeepHMarkersOn && !_FirstRun)
            {
                LoadPrevHMarkersOn();
            }
            if (KeepVMarkersLocation)
            {
                if (!_FirstRun)
                {
                    LoadPrevVMarkersPos();
                }
                else
                {
                    ResetVMarkersPos(_TChart.Axes.Bottom.Minimum, _TChart.Axes.Bottom.Maximum);
                }
            }
            else
            {
                ResetVMarkersPos(_TChart.Axes.Bottom.Minimum, _TChart.Axes.Bottom.Maximum);
            }

            if (KeepHMarkersLocation && !_FirstRun)
            {
                LoadPrevHMarkersPos();
            }

            // LoadPrevVMarkersPos does not refresh the readouts itself, so they are recomputed
            // here against this run's data.
            OnVMarkerDragged();
            // Cleared last so every check above still sees the first-run state.
            _FirstRun = false;
        }

        public void ResetVMarkersPos(double xAxisMin, double xAxisMax)
        {
            // Example: an axis from 0 to 9 gives markers at 3 and 6.
            double xAxisLength = Math.Abs(xAxisMin - xAxisMax);
            _VMarker1.Value = xAxisMin + (xAxisLength * Marker1RelativePos);
            _VMarker2.Value = xAxisMin + (xAxisLength * Marker2RelativePos);
            OnVMarkerDragged();
        }

        private void SetSignals(Dictionary<string, SignalChartData> signalToChartData)
        {
            // Old annotations are removed from the chart before the dictionary is cleared;
            // otherwise they would stay drawn with no manager referring to them.
            SignalsVAnnotations.ForEach(sa => _TChart.Tools.Remove(sa));
            SignalMarkersManagers.ForEach(m => m.RemoveToolsFromChart());
            _SignalToMarkersManager.Clear();

            foreach (string signal in signalToChartData.Keys)
            {
                SignalChartData chartData = signalToChartData[signal];

                Color signalColor = chartData.FastLine.Color;
                // Each value box takes its signal's line colour so it can be matched to its trace.
                Annotation vAnnotation = ChartElementsFactory.CreateAnnotation(_TChart, signalColor, borderVisible: false, active: false, textAlign: StringAlignment.Center);
                var signalMarkersManager = new SignalMarkersManager(_TChart, vAnnotation, chartData);

                _SignalToMarkersManager.Add(signal, signalMarkersManager);
            }
        }

        private void OnVMarkerDragged()
        {
            _VMarkersAnnotation.Text = "t = " + _VMarker1.Value.ToHumanDisplay_4_NC()
                + "; dt = " + VMarkersDistance.ToHumanDisplay_4_NC() + " sec";

            // Only marker 1 is sampled; marker 2 affects nothing but dt.
            double markerX = VMarker1Pos;

            foreach (string signal in _SignalToMarkersManager.Keys)
            {
                FastLine fastLine = _SignalToMarkersManager[signal].ChartData.FastLine;
                Annotation vMarkerAnnotation = _SignalToMarkersManager[signal].VMarkerAnnotation;

                // With fewer than two points there is nothing to search or interpolate between, so
                // the box shows NA.
                if (fastLine.Count < 2)
                {
                    vMarkerAnnotation.Text = "NA";
                    continue;
                }

                // Stepped lines hold the previous sample's value until the next sample; other
                // lines are linearly interpolated.
                double yVal = (fastLine.Stairs) ?
                    GetStairsYValue(fastLine, markerX) :
                    GetInterpolatedYValue(fastLine, markerX);

                vMarkerAnnotation.Text = yVal.ToHumanDisplay_4_NC();
            }
        }

        /// <summary>
        /// Returns the Y of the last sample at or before targetX. With X = [0, 1, 2] and Y = [5, 7,
        /// 9], targetX 1.5 gives indices (1, 2) and so 7. A target before the first sample or after
        /// the last gives NaN.
        /// </summary>
        private double GetStairsYValue(FastLine fastLine, double targetX)
        {
            (var index1, var index2) = FindNearestIndices(fastLine, targetX);
            if (index1 == index2)
            {
                return fastLine.YValues[index1];
            }
            if (index1 < 0 || index2 >= fastLine.Count)
            {
                return double.NaN; // Edge case: targetX is out of range
            }

            return fastLine.YValues[index1];
        }

        /// <summary>
        /// Interpolates linearly between the samples on either side of targetX: with X = [0, 1, 2]
        /// and Y = [5, 7, 9], targetX 1.5 gives 7 + 0.5 × 2 / 1 = 8. Outside the sampled range it
        /// gives NaN.
        /// </summary>
        private double GetInterpolatedYValue(FastLine fastLine, double targetX)
        {
            (var index1, var index2) = FindNearestIndices(fastLine, targetX);

            // If either point is out of range, return NaN
            if (index1 < 0 || index2 >= fastLine.Count)
            {
                return double.NaN;
            }

            double x1 = fastLine.XValues[index1];
            double x2 = fastLine.XValues[index2];
            double y1 = fastLine.YValues[index1];
            double y2 = fastLine.YValues[index2];

            // if exact point exist in list
            if (x1 == x2)
            {
                // Equal X arises only from an exact match, since otherwise x1 < targetX < x2, so
                // the division below never divides by zero.
                return y1;
            }

            // Calculate interpolated value using linear interpolation formula
            return y1 + ((targetX - x1) * (y2 - y1) / (x2 - x1));
        }

        /// <summary>
        /// Binary search that needs XValues sorted ascending. It returns (i, i) on an exact match.
        /// Otherwise it returns (right, left) with left = right + 1, the samples just below and
        /// just above targetX. Right is -1 when targetX precedes every sample, and left equals
        /// Count when targetX follows them all.
        /// </summary>
        private (int, int) FindNearestIndices(FastLine fastLine, double targetX)
        {
            int left = 0;
            int right = fastLine.Count - 1;

            // Binary search to locate insertion point
            while (left <= right)
            {
                // Trace for X = [0, 1, 2] and targetX 1.5: mid 1 moves left to 2, then mid 2 moves
                // right to 1, and the loop ends returning (1, 2).
                int mid = (left + right) / 2;
                double midXValue = fastLine.XValues[mid];

                if (midXValue == targetX)
                {
                    return (mid, mid); // Exact match
                }
                else if (midXValue < targetX)
                {
                    left = mid + 1;
                }
                else
                {
                    right = mid - 1;
                }
            }

            // At this point, left is the insert position
            return (right, left);
        }

        /// <summary>
        /// Signal value boxes are switched together with the markers, whatever the line visibility;
        /// RefreshFromVisualProperties then hides the boxes of hidden lines.
        /// </summary>
        public void ToggleVMarkers(bool show)
        {
            _VMarker1.Active = show;
            _VMarker2.Active = show;
            _VMarkersAnnotation.Active = show;
            SignalsVAnnotations.ForEach(sa => sa.Active = show);

            // Hidden boxes are not refreshed, so showing them brings their text up to date with
            // the current marker position.
            if (show)
            {
                OnVMarkerDragged();
            }
        }

        internal void ToggleHMarkers(SignalConfigM signalConfigM, bool show)
        {
            // The Dictionary indexer throws KeyNotFoundException for a signal that has no manager.
            _SignalToMarkersManager[signalConfigM.Data.Signal].ToggleHorizontalMarkers(show);
        }

        private void UpdateAnnotationsPosition()
        {
            UpdateMarkersAnnotationPosition();
            UpdateSignalsAnnotationPosition();
        }

        private void UpdateMarkersAnnotationPosition()
        {
            // Places the t/dt box at the plot's left edge, 2 pixels above the bottom axis labels.
            _VMarkersAnnotation.Left = (int)_TChart.Panel.MarginLeft;
            _VMarkersAnnotation.Top = _TChart.Height - (int)_TChart.Panel.MarginBottom - _TChart.Axes.Bottom.Labels.Height - _VMarkersAnnotation.Height - 2;

            SignalMarkersManagers.ForEach(manager => manager.UpdateAnnotationPos());
        }

        private void UpdateSignalsAnnotationPosition()
        {
            // Visible boxes are laid in a row from left to right, each bottom-aligned to the
            // plot's top edge and starting where the previous box ends, so hidden boxes take no
            // space.
            for (int i = 0; i < VisibleSignalsVAnnotations.Count; i++)
            {
                Annotation currAnnotation = VisibleSignalsVAnnotations[i];
                currAnnotation.Top = (int)(_TChart.Panel.MarginTop - currAnnotation.Height);
                currAnnotation.Left = i == 0 ? (int)_TChart.Panel.MarginLeft : VisibleSignalsVAnnotations[i - 1].Left + VisibleSignalsVAnnotations[i - 1].Width;
            }
        }

        internal void RefreshFromVisualProperties(bool showingMarkers)
        {
            foreach (string signal in _SignalToMarkersManager.Keys)
            {
                SignalMarkersManager manager = _SignalToMarkersManager[signal];

                FastLine signalLine = manager.ChartData.FastLine;
                Annotation signalAnnotation = manager.VMarkerAnnotation;

                signalAnnotation.Shape.Font.Color = signalLine.Color;
                // A hidden line loses its box, and every box stays hidden while the markers are
                // off; the layout that follows closes the gaps.
                signalAnnotation.Active = signalLine.Visible && showingMarkers;

            }

            UpdateSignalsAnnotationPosition();
        }

        private void OnDpiScaleChanged()
        {
            // A new font size changes the box sizes, so the layout is recomputed at once.
            int fontSize = DPIManager.Instance.ScaledFontSize;
            _VMarkersAnnotation.Shape.Font.Size = fontSize;
            SignalsVAnnotations.ForEach(sa => sa.Shape.Font.Size = fontSize);
            UpdateAnnotationsPosition();
        }
    }
}
