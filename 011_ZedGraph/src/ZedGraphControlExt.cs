// Part of the modified ZedGraph that the charts were built on: the control's connected-X,
// measuring, cursor, panning and simulated-mouse members and the legend's and axis' extra
// properties, written here on top of the served ZedGraph package (which lacks them).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ZedGraph
{
    public class ZedGraphControlExt : ZedGraphControl
    {
        private Point _DragStart;
        private Point _DragEnd;
        private bool _IsDragging;
        private bool _IsPanDrag;
        private bool _IsMeasuring;

        /// <summary>
        /// The chart's X axis follows the other connected charts.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsConnectedX { get; set; }

        /// <summary>
        /// While on, a left drag measures the distance (GetDragRectDelta) instead of zooming or panning.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsMeasuring
        {
            get => _IsMeasuring;
            set
            {
                _IsMeasuring = value;
                Invalidate();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsSizeWECursor { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsSizeNSCursor { get; set; }

        /// <summary>
        /// Raised on every move of a pan drag.
        /// </summary>
        public event Action<ZedGraphControlExt> OnPanning;

        private bool IsPanStart(MouseEventArgs e)
        {
            if (!IsEnableHPan && !IsEnableVPan)
                return false;
            return (e.Button == PanButtons && ModifierKeys == PanModifierKeys) ||
                   (e.Button == PanButtons2 && ModifierKeys == PanModifierKeys2);
        }

        /// <summary>
        /// Runs a mouse action with zoom and pan off while measuring, so ZedGraph only raises its events.
        /// </summary>
        private void RunMeasuring(Action action)
        {
            if (!_IsMeasuring)
            {
                action();
                return;
            }
            bool h = IsEnableHZoom, v = IsEnableVZoom, hp = IsEnableHPan, vp = IsEnableVPan;
            IsEnableHZoom = IsEnableVZoom = IsEnableHPan = IsEnableVPan = false;
            action();
            IsEnableHZoom = h;
            IsEnableVZoom = v;
            IsEnableHPan = hp;
            IsEnableVPan = vp;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            _DragStart = _DragEnd = e.Location;
            _IsPanDrag = !_IsMeasuring && IsPanStart(e);
            _IsDragging = !_IsPanDrag && e.Button == MouseButtons.Left;
            RunMeasuring(() => base.OnMouseDown(e));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (_IsDragging || _IsPanDrag)
                _DragEnd = e.Location;
            RunMeasuring(() => base.OnMouseMove(e));
            if (_IsPanDrag && e.Button != MouseButtons.None)
                OnPanning?.Invoke(this);
            if (_IsMeasuring && _IsDragging)
                Invalidate();
            if (IsSizeWECursor)
                Cursor = Cursors.SizeWE;
            else if (IsSizeNSCursor)
                Cursor = Cursors.SizeNS;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            RunMeasuring(() => base.OnMouseUp(e));
            _IsDragging = false;
            _IsPanDrag = false;
            if (_IsMeasuring)
                Invalidate();
        }

        public void MouseDownEventSimulation(object sender, MouseEventArgs e) => OnMouseDown(e);

        public void MouseMoveEventSimulation(object sender, MouseEventArgs e) => OnMouseMove(e);

        public void MouseUpEventSimulation(object sender, MouseEventArgs e) => OnMouseUp(e);

        /// <summary>
        /// The X and Y span, in scale units, of the left drag under way; false when there is none.
        /// </summary>
        public bool GetDragRectDelta(out double x, out double y)
        {
            x = y = 0;
            if (!_IsDragging || _DragStart == _DragEnd)
                return false;
            GraphPane.ReverseTransform(_DragStart, out var x1, out var y1);
            GraphPane.ReverseTransform(_DragEnd, out var x2, out var y2);
            x = x2 - x1;
            y = y2 - y1;
            return true;
        }

        public void CopyToClip(GraphPane pane)
        {
            using (var image = pane.GetImage())
                Clipboard.SetImage(image);
        }

        /// <summary>
        /// Restores the full scale; without keepZoomHistory the zoom history is dropped too.
        /// </summary>
        public void RestoreScale(GraphPane pane, bool keepZoomHistory)
        {
            RestoreScale(pane);
            if (!keepZoomHistory)
                pane.ZoomStack.Clear();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The legend shows each curve's value at the vertical markers beside its name.
            var values = GraphPane.Legend.CurvsPositionForMarkers;
            var labels = new List<string>();
            foreach (var curve in GraphPane.CurveList)
                labels.Add(curve.Label.Text);
            if (values != null)
                for (var i = 0; i < GraphPane.CurveList.Count && i < values.Count; i++)
                    GraphPane.CurveList[i].Label.Text += " [" + values[i] + "]";
            try
            {
                base.OnPaint(e);
            }
            finally
            {
                for (var i = 0; i < GraphPane.CurveList.Count && i < labels.Count; i++)
                    GraphPane.CurveList[i].Label.Text = labels[i];
            }

            if (_IsMeasuring && _IsDragging)
                using (var pen = new Pen(Color.DimGray) { DashStyle = DashStyle.Dash })
                    e.Graphics.DrawLine(pen, _DragStart, _DragEnd);
        }
    }

    public static class ZedGraphExtensions
    {
        private class LegendExtra
        {
            public List<string> CurvsPositionForMarkers;
            public int RectOffset;
        }

        private static readonly ConditionalWeakTable<Legend, LegendExtra> _Legends = new ConditionalWeakTable<Legend, LegendExtra>();

        private static readonly FieldInfo _TmpSpace = typeof(Axis).GetField("_tmpSpace", BindingFlags.Instance | BindingFlags.NonPublic);

        extension(Legend legend)
        {
            /// <summary>
            /// Values of the curves at the vertical markers, in curve order, shown in the legend.
            /// </summary>
            public List<string> CurvsPositionForMarkers
            {
                get => _Legends.GetOrCreateValue(legend).CurvsPositionForMarkers;
                set => _Legends.GetOrCreateValue(legend).CurvsPositionForMarkers = value;
            }

            /// <summary>
            /// The spacing of the legend in pixels, kept as ZedGraph's Gap in font heights.
            /// </summary>
            public int RectOffset
            {
                get => _Legends.GetOrCreateValue(legend).RectOffset;
                set
                {
                    _Legends.GetOrCreateValue(legend).RectOffset = value;
                    legend.Gap = value / legend.FontSpec.Size;
                }
            }
        }

        extension(Axis axis)
        {
            /// <summary>
            /// The space ZedGraph last computed for the axis when it drew.
            /// </summary>
            public float TempSpace => (float)_TmpSpace.GetValue(axis);
        }
    }
}
