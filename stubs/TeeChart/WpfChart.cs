// Stand-in for Steema TeeChart for WPF: a WPF chart control with axes, fast-line series and the
// AfterDraw event. A stand-in written for this project: it holds the series and lays out the plot
// area; it draws no series itself, only what the AfterDraw handlers draw.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Steema.TeeChart.WPF.Drawing;
using Steema.TeeChart.WPF.Styles;

namespace Steema.TeeChart.WPF.Drawing
{
    public class ChartPen
    {
        public Color Color = Colors.Black;
        public bool Visible = true;
        public double Width = 1;
        public DashStyle Style = DashStyles.Solid;
    }

    public class ChartFont
    {
        public double Size = 8;
    }

    public class Graphics3D
    {
        public readonly ChartPen Pen = new ChartPen();
        private readonly DrawingContext _Dc;

        public Graphics3D(DrawingContext dc)
        {
            _Dc = dc;
        }

        private Pen WpfPen => new Pen(new SolidColorBrush(Pen.Color), Pen.Width) { DashStyle = Pen.Style };

        public void HorizontalLine(double left, double right, double y) => _Dc?.DrawLine(WpfPen, new Point(left, y), new Point(right, y));

        public void VerticalLine(double x, double top, double bottom) => _Dc?.DrawLine(WpfPen, new Point(x, top), new Point(x, bottom));
    }
}

namespace Steema.TeeChart.WPF.Styles
{
    public enum HorizontalAxis { Top, Bottom, Both }

    public class Series
    {
        public Color Color = Colors.Red;
        public string Title = "";
        public HorizontalAxis HorizAxis = HorizontalAxis.Bottom;
        public readonly List<double> XValues = new List<double>();
        public readonly List<double> YValues = new List<double>();

        /// <summary>
        /// Adds a value at the next X index.
        /// </summary>
        public int Add(double y)
        {
            XValues.Add(XValues.Count);
            YValues.Add(y);
            return YValues.Count - 1;
        }

        public void Add(Array values)
        {
            foreach (object v in values) Add(Convert.ToDouble(v));
        }

        public void Clear()
        {
            XValues.Clear();
            YValues.Clear();
        }
    }

    public class FastLine : Series
    {
        public bool Stairs;
        public bool DrawAllPoints = true;
        public readonly ChartPen LinePen = new ChartPen();
    }
}

namespace Steema.TeeChart.WPF
{
    public delegate void PaintChartEventHandler(object sender, Graphics3D g);

    public class AxisLabelsItems : List<KeyValuePair<double, string>>
    {
        public void Add(double value, string text) => Add(new KeyValuePair<double, string>(value, text));
    }

    public class AxisLabels
    {
        public bool Visible = true;
        public readonly AxisLabelsItems Items = new AxisLabelsItems();
    }

    public class AxisTitle
    {
        public string Text = "";
        public bool Visible = true;
        public readonly ChartFont Font = new ChartFont();
    }

    public class Axis
    {
        public readonly ChartPen AxisPen = new ChartPen();
        public readonly ChartPen Grid = new ChartPen();
        public readonly AxisLabels Labels = new AxisLabels();
        public readonly AxisTitle Title = new AxisTitle();
        public double Increment;
        /// <summary>
        /// Minimum and Maximum change only through SetMinMax in this stub, and the series values
        /// never rescale the axis, unlike TeeChart, whose axes are automatic by default and take
        /// their range from the series.
        /// </summary>
        public double Minimum { get; private set; }
        public double Maximum { get; private set; } = 1;

        public void SetMinMax(double min, double max)
        {
            Minimum = Math.Min(min, max);
            Maximum = Math.Max(min, max);
        }
    }

    public class Axes
    {
        public readonly Axis Left = new Axis(), Right = new Axis(), Top = new Axis(), Bottom = new Axis();
    }

    public class TeePanel
    {
        /// <summary>
        /// Margins in percent of the control's size.
        /// </summary>
        public double MarginLeft = 3, MarginTop = 4, MarginRight = 3, MarginBottom = 4;
    }

    public class Legend
    {
        public bool Visible = true;
    }

    public class Header
    {
        public bool Visible = true;
    }

    public class Chart
    {
        public readonly Axes Axes = new Axes();
        public readonly List<Series> Series = new List<Series>();
        public readonly TeePanel Panel = new TeePanel();
        public readonly Legend Legend = new Legend();
        public readonly Header Header = new Header();
        internal Size Size;

        /// <summary>
        /// The plot area: the control less the panel margins.
        /// </summary>
        public Rect ChartRect
        {
            get
            {
                // Only the panel margins are taken off; the legend, header, axis labels and titles
                // take no space here, whereas in TeeChart they shrink the chart rectangle, so
                // positions worked out from it can differ.
                double l = Size.Width * Panel.MarginLeft / 100, r = Size.Width * (1 - Panel.MarginRight / 100);
                double t = Size.Height * Panel.MarginTop / 100, b = Size.Height * (1 - Panel.MarginBottom / 100);
                return r > l && b > t ? new Rect(l, t, r - l, b - t) : Rect.Empty;
            }
        }
    }

    public class TChart : System.Windows.Controls.Control
    {
        public readonly Chart Chart = new Chart();

        public event PaintChartEventHandler AfterDraw;

        public Axes Axes => Chart.Axes;
        public List<Series> Series => Chart.Series;
        public TeePanel Panel => Chart.Panel;
        public Legend Legend => Chart.Legend;
        public Header Header => Chart.Header;

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            Chart.Size = RenderSize;
            AfterDraw?.Invoke(this, new Graphics3D(dc));
        }
    }
}
