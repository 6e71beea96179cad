// Stand-in for Steema TeeChart (WinForms): the chart model (panel, walls, axes, series, tools) and
// the TChart control. A stand-in written for this project: it holds the series, computes axis
// ranges and pixel positions from them and raises the draw events; it draws no series itself.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Steema.TeeChart.Drawing;
using Steema.TeeChart.Styles;
using Steema.TeeChart.Tools;

namespace Steema.TeeChart
{
    public enum PanelMarginUnits { Percent, Pixels }
    public enum PositionUnits { Percent, Pixels }
    public enum ZoomDirections { Horizontal, Vertical, Both, None }

    public delegate void PaintChartEventHandler(object sender, Graphics3D g);

    public class TeePanel
    {
        public PanelMarginUnits MarginUnits = PanelMarginUnits.Percent;
        public double MarginLeft = 3, MarginTop = 4, MarginRight = 3, MarginBottom = 4;
        /// <summary>
        /// The panel fills the control, so its left edge is 0.
        /// </summary>
        public int Left => 0;
    }

    public class Wall
    {
        public Color Color = Color.White;
        public bool Visible = true;
        public bool Transparent;
        public readonly ChartPen Pen = new ChartPen();
        public readonly Gradient Gradient = new Gradient();
    }

    public class Walls
    {
        public readonly Wall Back = new Wall();
    }

    public class Legend
    {
        public bool Visible = true;
    }

    public class Header
    {
        public bool Visible = true;
        public string Text = "";
    }

    public class Zoom
    {
        public ZoomDirections Direction = ZoomDirections.Both;
        /// <summary>
        /// Pixel corners of the last zoom rectangle.
        /// </summary>
        public int x0, y0, x1, y1;
    }

    public class Scroll
    {
        public ScrollModes Allow = ScrollModes.Both;
        public MouseButtons MouseButton = MouseButtons.Right;
    }

    public enum ScrollModes { None, Horizontal, Vertical, Both }

    /// <summary>
    /// The series of a chart, in drawing order.
    /// </summary>
    public class SeriesCollection : List<Series>
    {
        private readonly Chart _Chart;

        internal SeriesCollection(Chart chart)
        {
            _Chart = chart;
        }

        public new Series Add(Series s)
        {
            s.Chart = _Chart;
            if (!Contains(s)) base.Add(s);
            return s;
        }
    }

    public class ToolsCollection : List<Tool>
    {
    }

    public class Chart
    {
        public readonly Axes Axes;
        public readonly SeriesCollection Series;
        public readonly ToolsCollection Tools = new ToolsCollection();
        public readonly TeePanel Panel = new TeePanel();
        public readonly Walls Walls = new Walls();
        public readonly Legend Legend = new Legend();
        public readonly Header Header = new Header();
        public readonly Zoom Zoom = new Zoom();
        public readonly Scroll Panning = new Scroll();
        /// <summary>
        /// Control size the plot area is laid out in.
        /// </summary>
        public Size Bounds = new Size(600, 400);

        public Chart()
        {
            Axes = new Axes(this);
            Series = new SeriesCollection(this);
        }

        /// <summary>
        /// The plot area: the control less the panel margins.
        /// </summary>
        public Rectangle ChartRect
        {
            get
            {
                bool px = Panel.MarginUnits == PanelMarginUnits.Pixels;
                int l = (int)(px ? Panel.MarginLeft : Bounds.Width * Panel.MarginLeft / 100);
                int r = (int)(px ? Panel.MarginRight : Bounds.Width * Panel.MarginRight / 100);
                int t = (int)(px ? Panel.MarginTop : Bounds.Height * Panel.MarginTop / 100);
                int b = (int)(px ? Panel.MarginBottom : Bounds.Height * Panel.MarginBottom / 100);
                return Rectangle.FromLTRB(l, t, Math.Max(l + 1, Bounds.Width - r), Math.Max(t + 1, Bounds.Height - b));
            }
        }

        /// <summary>
        /// Sets every automatic axis to the range of the series drawn on it.
        /// </summary>
        internal void AdjustAxes()
        {
            foreach (Axis axis in Axes.All)
            {
                if (!axis.Automatic) continue;
                var values = Series.Where(s => s.Visible && s.Count > 0)
                    .Where(s => axis.Horizontal ? s.HorizAxisOf == axis : s.VertAxisOf == axis)
                    .SelectMany(s => axis.Horizontal ? s.XValues.Value.Take(s.Count) : s.YValues.Value.Take(s.Count)).ToList();
                if (values.Count > 0) axis.SetAutoMinMax(values.Min(), values.Max());
            }
        }
    }

    /// <summary>
    /// A WinForms chart control. The plot is drawn by the AfterDraw handlers the caller adds.
    /// </summary>
    public class TChart : Control
    {
        public readonly Chart Chart = new Chart();

        public event EventHandler Scroll;
        public event EventHandler Zoomed;
        public event EventHandler UndoneZoom;
        public event PaintChartEventHandler BeforeDraw;
        public event PaintChartEventHandler BeforeDrawSeries;
        public event PaintChartEventHandler AfterDraw;

        public TChart()
        {
            DoubleBuffered = true;
        }

        public Axes Axes => Chart.Axes;
        public SeriesCollection Series => Chart.Series;
        public ToolsCollection Tools => Chart.Tools;
        public TeePanel Panel => Chart.Panel;
        public Walls Walls => Chart.Walls;
        public Legend Legend => Chart.Legend;
        public Header Header => Chart.Header;
        public Zoom Zoom => Chart.Zoom;
        public Scroll Panning => Chart.Panning;
        /// <summary>
        /// The surface of the last draw.
        /// </summary>
        public Graphics3D Graphics3D { get; private set; } = new Graphics3D(null);

        /// <summary>
        /// Lays out the axes and raises the draw events on the control's surface.
        /// </summary>
        public void Draw()
        {
            using (var g = CreateGraphics()) Draw(g);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Chart.Bounds = ClientSize;
            Invalidate();
        }

        private void Draw(Graphics g)
        {
            Chart.Bounds = ClientSize;
            Chart.AdjustAxes();
            Graphics3D = new Graphics3D(g);
            if (Chart.Walls.Back.Visible && !Chart.Walls.Back.Transparent)
                using (var b = new SolidBrush(Chart.Walls.Back.Color)) g.FillRectangle(b, Chart.ChartRect);
            BeforeDraw?.Invoke(this, Graphics3D);
            BeforeDrawSeries?.Invoke(this, Graphics3D);
            AfterDraw?.Invoke(this, Graphics3D);
        }

        private Point _Down;
        private MouseButtons _DownButton;
        private ColorLine _Dragged;

        /// <summary>
        /// Left button: drags a ColorLine under the pointer, or draws a zoom rectangle. The panning
        /// button moves the axes.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _Down = e.Location;
            _DownButton = e.Button;
            _Dragged = e.Button != MouseButtons.Left ? null : Tools.OfType<ColorLine>().FirstOrDefault(c => c.Active && c.AllowDrag && c.Axis != null
                && Math.Abs((c.Axis.Horizontal ? e.X : e.Y) - c.Axis.CalcPosValue(c.Value)) <= 3);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_Dragged != null)
            {
                _Dragged.Value = _Dragged.Axis.CalcPosPoint(_Dragged.Axis.Horizontal ? e.X : e.Y);
                _Dragged.OnDragLine();
                if (_Dragged.DragRepaint) Invalidate();
            }
            else if (_DownButton != MouseButtons.None && _DownButton == Panning.MouseButton && Panning.Allow != ScrollModes.None)
            {
                foreach (Axis axis in Axes.All)
                {
                    if (axis.Horizontal ? Panning.Allow == ScrollModes.Vertical : Panning.Allow == ScrollModes.Horizontal) continue;
                    double delta = axis.CalcPosPoint(axis.Horizontal ? _Down.X : _Down.Y) - axis.CalcPosPoint(axis.Horizontal ? e.X : e.Y);
                    axis.SetMinMax(axis.Minimum + delta, axis.Maximum + delta);
                }
                _Down = e.Location;
                Scroll?.Invoke(this, EventArgs.Empty);
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            bool zoomDrag = _Dragged == null && _DownButton == MouseButtons.Left && Zoom.Direction != ZoomDirections.None;
            _Dragged = null;
            _DownButton = MouseButtons.None;
            if (!zoomDrag || (Math.Abs(e.X - _Down.X) < 4 && Math.Abs(e.Y - _Down.Y) < 4)) return;
            if (e.X < _Down.X || e.Y < _Down.Y)
            {
                // Dragging up or to the left undoes the zoom.
                foreach (Axis axis in Axes.All) axis.Automatic = true;
                Invalidate();
                UndoneZoom?.Invoke(this, EventArgs.Empty);
                return;
            }
            Zoom.x0 = _Down.X; Zoom.y0 = _Down.Y; Zoom.x1 = e.X; Zoom.y1 = e.Y;
            if (Zoom.Direction != ZoomDirections.Vertical)
                Axes.Bottom.SetMinMax(Axes.Bottom.CalcPosPoint(Zoom.x0), Axes.Bottom.CalcPosPoint(Zoom.x1));
            if (Zoom.Direction != ZoomDirections.Horizontal)
                Axes.Left.SetMinMax(Axes.Left.CalcPosPoint(Zoom.y0), Axes.Left.CalcPosPoint(Zoom.y1));
            Invalidate();
            Zoomed?.Invoke(this, EventArgs.Empty);
        }
    }
}
