// Part of the modified ZedGraph that the charts were built on: value riders on the curves, written
// here on top of the served ZedGraph package (which lacks them).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ZedGraph
{
    /// <summary>
    /// A label on each curve that shows the curve's value at an X the user drags. Connected riders
    /// share one X; independent riders keep one X per curve. On data points, a rider snaps to the
    /// nearest point of its curve.
    /// </summary>
    public class Riders
    {
        private readonly GraphPane _Pane;
        private readonly float _FontSize;
        private readonly RidersTypes _Type;
        private readonly bool _IsOnDataPoints;
        private readonly List<TextObj> _Labels = new List<TextObj>();
        private List<double> _Positions = new List<double>();
        private int _DraggedIndex = -1;

        public Riders(GraphPane pane, float fontSize, RidersTypes type, bool isOnDataPoints)
        {
            _Pane = pane;
            _FontSize = fontSize;
            _Type = type;
            _IsOnDataPoints = isOnDataPoints;
            ResetRidersPosition();
        }

        private IList<CurveItem> Curves => _Pane.CurveList.Where(c => c.IsVisible && c.Points.Count > 0).ToList();

        /// <summary>
        /// One X for connected riders, one per curve for independent ones.
        /// </summary>
        public List<double> RidersPositions
        {
            get => new List<double>(_Positions);
            set
            {
                var count = _Type == RidersTypes.Connected ? 1 : Curves.Count;
                if (value == null || value.Count != count)
                    return;
                _Positions = new List<double>(value);
                Redraw();
            }
        }

        /// <summary>
        /// Connected riders start in the middle; independent ones spread over the visible range.
        /// </summary>
        public void ResetRidersPosition()
        {
            var scale = _Pane.XAxis.Scale;
            var count = _Type == RidersTypes.Connected ? 1 : Curves.Count;
            _Positions = Enumerable.Range(1, count).Select(i => scale.Min + (scale.Max - scale.Min) * i / (count + 1)).ToList();
            Redraw();
        }

        public void ZoomEventHandler()
        {
            Redraw();
        }

        public void Clear()
        {
            foreach (var label in _Labels)
                _Pane.GraphObjList.Remove(label);
            _Labels.Clear();
        }

        private void Redraw()
        {
            Clear();
            var curves = Curves;
            for (var i = 0; i < curves.Count; i++)
            {
                var x = Snap(curves[i], _Positions.Count == 1 ? _Positions[0] : (i < _Positions.Count ? _Positions[i] : double.NaN));
                var y = LineMarker.ValueAt(curves[i].Points, x);
                if (double.IsNaN(y))
                    y = _Pane.YAxis.Scale.Min;
                var label = new TextObj(y.ToString("G5"), x, y, CoordType.AxisXYScale, AlignH.Center, AlignV.Bottom)
                {
                    Tag = i,
                    IsClippedToChartRect = true,
                    ZOrder = ZOrder.A_InFront
                };
                label.FontSpec.Size = _FontSize;
                label.FontSpec.Fill = new Fill(Color.White);
                label.FontSpec.Border.Color = curves[i].Color;
                label.FontSpec.FontColor = curves[i].Color;
                _Labels.Add(label);
                _Pane.GraphObjList.Add(label);
            }
        }

        private double Snap(CurveItem curve, double x)
        {
            if (!_IsOnDataPoints || double.IsNaN(x))
                return x;
            var best = x;
            var bestDist = double.MaxValue;
            for (var i = 0; i < curve.Points.Count; i++)
            {
                var d = Math.Abs(curve.Points[i].X - x);
                if (d < bestDist)
                {
                    bestDist = d;
                    best = curve.Points[i].X;
                }
            }
            return best;
        }

        private int HitIndex(MouseEventArgs e)
        {
            for (var i = 0; i < _Labels.Count; i++)
            {
                var pt = _Pane.GeneralTransform(_Labels[i].Location.X, _Labels[i].Location.Y, CoordType.AxisXYScale);
                if (Math.Abs(pt.X - e.X) <= _FontSize * 2 && e.Y <= pt.Y + 2 && e.Y >= pt.Y - _FontSize * 2)
                    return i;
            }
            return -1;
        }

        public bool Marker_MouseDownEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            _DraggedIndex = e.Button == MouseButtons.Left ? HitIndex(e) : -1;
            return _DraggedIndex >= 0;
        }

        public bool Marker_MouseUpEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            var wasDragging = _DraggedIndex >= 0;
            _DraggedIndex = -1;
            return wasDragging;
        }

        /// <summary>
        /// Moves the dragged rider to the pointer's X; isXDelta tells whether the pointer is over or
        /// dragging a rider.
        /// </summary>
        public bool Marker_MouseMoveEvent(ZedGraphControl sender, MouseEventArgs e, ref bool isXDelta)
        {
            if (_DraggedIndex < 0)
            {
                isXDelta = HitIndex(e) >= 0;
                return false;
            }
            isXDelta = true;
            _Pane.ReverseTransform(new PointF(e.X, e.Y), out var x, out var _);
            var scale = _Pane.XAxis.Scale;
            x = Math.Min(Math.Max(x, scale.Min), scale.Max);
            if (_Positions.Count == 1)
                _Positions[0] = x;
            else if (_DraggedIndex < _Positions.Count)
                _Positions[_DraggedIndex] = Snap(Curves[_DraggedIndex], x);
            Redraw();
            return true;
        }
    }
}
