// Part of the modified ZedGraph that the charts were built on: one draggable marker line, written
// here on top of the served ZedGraph package (which lacks it).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZedGraph
{
    /// <summary>
    /// A vertical (at X) or horizontal (at Y) line across the chart that the user drags with the
    /// left button. The major marker is solid, the minor one dashed.
    /// </summary>
    public class LineMarker
    {
        private const float HitPixels = 4;
        private readonly GraphPane _Pane;
        private readonly bool _IsMajor;
        private LineObj _Line;
        private bool _IsDragging;
        private double _X;
        private double _Y;

        public bool IsVertical { get; }

        public double X
        {
            get => _X;
            set { _X = value; Redraw(); }
        }

        public double Y
        {
            get => _Y;
            set { _Y = value; Redraw(); }
        }

        public Location Location => new Location(_X, _Y, CoordType.AxisXYScale);

        public LineMarker(bool isMajor, bool isVertical, GraphPane pane)
        {
            _IsMajor = isMajor;
            IsVertical = isVertical;
            _Pane = pane;
            ResetPosition();
        }

        public LineMarker(bool isMajor, bool isVertical, GraphPane pane, double x, double y)
        {
            _IsMajor = isMajor;
            IsVertical = isVertical;
            _Pane = pane;
            ResetPosition(x, y);
        }

        /// <summary>
        /// Major at one third and minor at two thirds of the visible range.
        /// </summary>
        public void ResetPosition()
        {
            var frac = _IsMajor ? 1.0 / 3 : 2.0 / 3;
            var xs = _Pane.XAxis.Scale;
            var ys = _Pane.YAxis.Scale;
            ResetPosition(xs.Min + (xs.Max - xs.Min) * frac, ys.Min + (ys.Max - ys.Min) * frac);
        }

        public void ResetPosition(double x, double y)
        {
            _X = x;
            _Y = y;
            Redraw();
        }

        public void Redraw()
        {
            ClearLine();
            _Line = IsVertical ? new LineObj(Color.Black, _X, 0, _X, 1) : new LineObj(Color.Black, 0, _Y, 1, _Y);
            _Line.Location.CoordinateFrame = IsVertical ? CoordType.XScaleYChartFraction : CoordType.XChartFractionYScale;
            _Line.Line.Style = _IsMajor ? DashStyle.Solid : DashStyle.Dash;
            _Line.IsClippedToChartRect = true;
            _Line.ZOrder = ZOrder.A_InFront;
            _Pane.GraphObjList.Add(_Line);
        }

        public void ClearLine()
        {
            if (_Line != null)
                _Pane.GraphObjList.Remove(_Line);
            _Line = null;
        }

        /// <summary>
        /// A marker that a zoom left outside the visible range comes back to its default place.
        /// </summary>
        public void ZoomEventHandler()
        {
            var scale = IsVertical ? _Pane.XAxis.Scale : _Pane.YAxis.Scale;
            var v = IsVertical ? _X : _Y;
            if (v < scale.Min || v > scale.Max)
                ResetPosition();
        }

        public bool IsPointOnMarker(int x, int y)
        {
            if (!_Pane.Chart.Rect.Contains(x, y))
                return false;
            var pt = _Pane.GeneralTransform(_X, _Y, CoordType.AxisXYScale);
            return IsVertical ? Math.Abs(pt.X - x) <= HitPixels : Math.Abs(pt.Y - y) <= HitPixels;
        }

        public bool Marker_MouseDownEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            _IsDragging = e.Button == MouseButtons.Left && IsPointOnMarker(e.X, e.Y);
            return _IsDragging;
        }

        public bool Marker_MouseUpEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            var wasDragging = _IsDragging;
            _IsDragging = false;
            return wasDragging;
        }

        public bool Marker_MouseMoveEvent(ZedGraphControl sender, MouseEventArgs e, out bool isMouseOver)
        {
            if (!_IsDragging)
            {
                isMouseOver = IsPointOnMarker(e.X, e.Y);
                return false;
            }
            isMouseOver = true;
            _Pane.ReverseTransform(new PointF(e.X, e.Y), out var x, out var y);
            var xs = _Pane.XAxis.Scale;
            var ys = _Pane.YAxis.Scale;
            ResetPosition(Math.Min(Math.Max(x, xs.Min), xs.Max), Math.Min(Math.Max(y, ys.Min), ys.Max));
            return true;
        }

        /// <summary>
        /// For a vertical marker the Y of each curve at the marker's X; for a horizontal one the X
        /// where each curve first crosses the marker's Y. NaN where a curve does not reach it.
        /// </summary>
        public List<double> GetCurvsCrossPoints()
        {
            var result = new List<double>();
            foreach (var curve in _Pane.CurveList)
                result.Add(IsVertical ? ValueAt(curve.Points, _X) : CrossingAt(curve.Points, _Y));
            return result;
        }

        /// <summary>
        /// Linear interpolation of Y at x between the two neighbouring points; NaN outside the data.
        /// </summary>
        public static double ValueAt(IPointList points, double x)
        {
            for (var i = 0; i < points.Count; i++)
            {
                if (points[i].X == x)
                    return points[i].Y;
                if (i == 0)
                    continue;
                var a = points[i - 1];
                var b = points[i];
                if ((a.X < x && x < b.X) || (b.X < x && x < a.X))
                    return a.Y + (b.Y - a.Y) * (x - a.X) / (b.X - a.X);
            }
            return double.NaN;
        }

        private static double CrossingAt(IPointList points, double y)
        {
            for (var i = 0; i < points.Count; i++)
            {
                if (points[i].Y == y)
                    return points[i].X;
                if (i == 0)
                    continue;
                var a = points[i - 1];
                var b = points[i];
                if ((a.Y < y && y < b.Y) || (b.Y < y && y < a.Y))
                    return a.X + (b.X - a.X) * (y - a.Y) / (b.Y - a.Y);
            }
            return double.NaN;
        }
    }
}
