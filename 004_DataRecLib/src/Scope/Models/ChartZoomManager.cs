/*
 * Controls zooming of a TeeChart plot with a bottom axis, a left axis and any custom Y axes, and
 * raises ChartProportionChanged after every change. Turning the mouse wheel scales all axes around
 * the pointer. A rectangle zoom carries over to the custom Y axes, and undoing a zoom also raises
 * the event. ZoomToMarkers fits the bottom axis between the two vertical markers, and
 * AutoZoomYAxis fits each signal's axis to its data. DisableZoom and ActivateZoom turn rectangle
 * zoom off and on.
 */
using Steema.TeeChart;
using Steema.TeeChart.Styles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DataRecLib.Scope.Models
{
    class ChartZoomManager
    {
        public Action ChartProportionChanged { get; set; }

        readonly TChart _TChart;
        readonly ScopeContainer _ScopeContainer;
        readonly ChartMarkersManager _MarkersManager;

        /// <summary>
        /// Each wheel step moves both ends of an axis by this fraction of their distance from the
        /// pointer.
        /// </summary>
        const double ZoomFactor = 0.1;

        // Get all Custom YAxes of the chart
        List<Axis> YAxes => _TChart.Axes.Custom.Cast<Axis>().ToList();

        public ChartZoomManager(TChart chart, ScopeContainer scopeContainer, ChartMarkersManager markersManager)
        {
            _TChart = chart;
            _ScopeContainer = scopeContainer;
            _MarkersManager = markersManager;

            ((Control)_TChart).MouseWheel += OnMouseWheel;
            _TChart.Zoomed += OnZoomed;
            _TChart.UndoneZoom += (s, e) => ChartProportionChanged?.Invoke();
        }

        public void ZoomToMarkers()
        {
            // Does nothing unless the vertical markers are shown. The markers may be in either
            // order; positions 8 and 3 give the range 3 to 8, and only the bottom axis changes.
            if (!_MarkersManager.ShowingVMarkers) return;

            var minValue = Math.Min(_MarkersManager.VMarker1Pos, _MarkersManager.VMarker2Pos);
            var maxValue = Math.Max(_MarkersManager.VMarker1Pos, _MarkersManager.VMarker2Pos);
            _TChart.Axes.Bottom.SetMinMax(minValue, maxValue);

            ChartProportionChanged?.Invoke();
        }

        void OnZoomed(object sender, EventArgs e)
        {
            // Adjust YAxes when graph is zoomed

            foreach (Axis yAxis in YAxes)
            {
                // The zoom rectangle's pixel edges are turned into each custom axis's own values,
                // so the custom axes follow the rectangle.
                var y0 = yAxis.CalcPosPoint(_TChart.Zoom.y0);
                var y1 = yAxis.CalcPosPoint(_TChart.Zoom.y1);
                yAxis.SetMinMax(y0, y1);
            }
            ChartProportionChanged?.Invoke();
        }

        public void AutoZoomYAxis(Dictionary<string, SignalChartData> signalToChartData)
        {
            foreach (var axisKey in signalToChartData.Keys)
            {
                var fastLine = signalToChartData[axisKey].FastLine;
                var yAxis = signalToChartData[axisKey].YAxis;

                var min = fastLine.MinYValue();
                var max = fastLine.MaxYValue();
                // A flat line has no range to fit; all values at 5 gives an axis from 4 to 6.
                if (min == max)
                {
                    min--;
                    max++;
                }
                yAxis.SetMinMax(min, max);
            }
            ChartProportionChanged?.Invoke();
        }

        void OnMouseWheel(object sender, MouseEventArgs e)
        {
            // While the scope is running the wheel leaves every axis unchanged and the event is
            // not marked handled.
            if (_ScopeContainer.Status.ScopeOn) return;  // No need to adjust the chart when ScopeOn

            // Zoom in / out when user scrolls the mouse
            bool isZoomIn = e.Delta > 0;
            // A positive factor pulls both ends toward the pointer and a negative one pushes them
            // away.
            double factor = isZoomIn ? ZoomFactor : -ZoomFactor;

            void AdjustAxis(Axis axis, double mousePos)
            {
                // Slightly move the minimum and the maximum in the requested direction (in / out) according to the factor
                double newMin = axis.Minimum + ((mousePos - axis.Minimum) * factor);
                // Example: axis 0 to 100, pointer at 50, zooming in gives 5 to 95 and zooming out
                // gives -5 to 105. Both distances to the pointer scale by 1 - factor, so the value
                // under the pointer stays in place.
                double newMax = axis.Maximum - ((axis.Maximum - mousePos) * factor);
                axis.SetMinMax(newMin, newMax);
            }

            // Ordinary X, Y axes
            double xMousePos = _TChart.Axes.Bottom.CalcPosPoint(e.X);
            double yMousePos = _TChart.Axes.Left.CalcPosPoint(e.Y);
            AdjustAxis(_TChart.Axes.Bottom, xMousePos);
            AdjustAxis(_TChart.Axes.Left, yMousePos);

            // Custom YAxes
            foreach (var yAxis in YAxes)
            {
                // The same pixel row is converted for each custom axis, because each one has its
                // own scale.
                var mousePos = yAxis.CalcPosPoint(e.Y);
                AdjustAxis(yAxis, mousePos);
            }
            ChartProportionChanged?.Invoke();

            // Prevent the chart from auto-scrolling when mouse wheel is used
            if (e is HandledMouseEventArgs handledMouseEventArgs)
            {
                handledMouseEventArgs.Handled = true;
            }
        }

        /// <summary>
        /// ZoomDirections.None stops rectangle zooming, while the wheel handler stays subscribed.
        /// </summary>
        public void DisableZoom() => _TChart.Zoom.Direction = ZoomDirections.None;

        public void ActivateZoom() => _TChart.Zoom.Direction = ZoomDirections.Both;
    }
}
