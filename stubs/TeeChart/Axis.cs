// Stand-in for Steema TeeChart (WinForms): axes, their labels and their value <-> pixel maths.
// A stand-in written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using Steema.TeeChart.Drawing;

namespace Steema.TeeChart
{
    public class AxisLabelItem
    {
        public double Value;
        public string Text;
        public readonly ChartFont Font = new ChartFont();
    }

    public class AxisLabelsItems : List<AxisLabelItem>
    {
        public AxisLabelItem Add(double value, string text)
        {
            var item = new AxisLabelItem { Value = value, Text = text };
            Add(item);
            return item;
        }
    }

    public class AxisLabels
    {
        public readonly ChartFont Font = new ChartFont();
        public readonly AxisLabelsItems Items = new AxisLabelsItems();
        /// <summary>
        /// Height of the label row in pixels.
        /// </summary>
        public int Height => (int)Math.Ceiling(Font.Size * 96 / 72 * 1.2);
    }

    public class AxisTitle
    {
        public string Text = "";
        public int Angle;
        public readonly ChartFont Font = new ChartFont();
    }

    public class Axis
    {
        public bool Visible = true;
        public bool Horizontal;
        public bool Automatic = true;
        public double Increment;
        public PositionUnits PositionUnits = PositionUnits.Percent;
        /// <summary>
        /// Offset of a custom axis from the left of the plot area, in PositionUnits.
        /// </summary>
        public double RelativePosition;
        public readonly ChartPen AxisPen = new ChartPen();
        public readonly ChartPen Grid = new ChartPen();
        public readonly ChartPen Ticks = new ChartPen();
        public readonly AxisLabels Labels = new AxisLabels();
        public readonly AxisTitle Title = new AxisTitle();
        internal Chart Chart;
        private double _Minimum, _Maximum = 1;

        public Axis()
        {
        }

        internal Axis(Chart chart, bool horizontal)
        {
            Chart = chart;
            Horizontal = horizontal;
        }

        public double Minimum
        {
            get => _Minimum;
            set { _Minimum = value; Automatic = false; }
        }

        public double Maximum
        {
            get => _Maximum;
            set { _Maximum = value; Automatic = false; }
        }

        /// <summary>
        /// Fixes the range; the axis no longer follows its series.
        /// </summary>
        public void SetMinMax(double min, double max)
        {
            _Minimum = Math.Min(min, max);
            _Maximum = Math.Max(min, max);
            Automatic = false;
        }

        internal void SetAutoMinMax(double min, double max)
        {
            if (min == max) { min -= 1; max += 1; }
            _Minimum = min;
            _Maximum = max;
        }

        /// <summary>
        /// Widest label text in pixels: the custom label items, else the minimum and maximum.
        /// </summary>
        public int MaxLabelsWidth()
        {
            var texts = Labels.Items.Count > 0 ? Labels.Items.Select(i => i.Text) : new[] { _Minimum.ToString(), _Maximum.ToString() };
            using (var f = Labels.Font.ToFont())
                return texts.Max(t => System.Windows.Forms.TextRenderer.MeasureText(t ?? "", f).Width);
        }

        private int StartPos => Horizontal ? Rect.Left : Rect.Top;
        private int EndPos => Horizontal ? Rect.Right : Rect.Bottom;
        private System.Drawing.Rectangle Rect => Chart?.ChartRect ?? new System.Drawing.Rectangle(0, 0, 600, 400);

        /// <summary>
        /// Pixel of a value: left to right on a horizontal axis, bottom to top on a vertical one.
        /// </summary>
        public int CalcPosValue(double value)
        {
            double t = _Maximum == _Minimum ? 0 : (value - _Minimum) / (_Maximum - _Minimum);
            return (int)Math.Round(Horizontal ? StartPos + t * (EndPos - StartPos) : EndPos - t * (EndPos - StartPos));
        }

        public int CalcXPosValue(double value) => CalcPosValue(value);
        public int CalcYPosValue(double value) => CalcPosValue(value);

        /// <summary>
        /// Value at a pixel; the inverse of CalcPosValue.
        /// </summary>
        public double CalcPosPoint(int pixel)
        {
            double len = EndPos - StartPos;
            double t = len == 0 ? 0 : (Horizontal ? pixel - StartPos : EndPos - pixel) / len;
            return _Minimum + t * (_Maximum - _Minimum);
        }
    }

    public class CustomAxes : List<Axis>
    {
        private readonly Chart _Chart;

        internal CustomAxes(Chart chart)
        {
            _Chart = chart;
        }

        public new void Add(Axis axis)
        {
            axis.Chart = _Chart;
            base.Add(axis);
        }
    }

    public class Axes
    {
        public readonly Axis Left, Right, Top, Bottom;
        public readonly CustomAxes Custom;

        internal Axes(Chart chart)
        {
            Left = new Axis(chart, false);
            Right = new Axis(chart, false);
            Top = new Axis(chart, true);
            Bottom = new Axis(chart, true);
            Custom = new CustomAxes(chart);
        }

        internal IEnumerable<Axis> All => new[] { Left, Right, Top, Bottom }.Concat(Custom);
    }
}
