// Stand-in for Steema TeeChart (WinForms): series holding their X and Y values. A stand-in written
// for this project; series are not drawn.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Steema.TeeChart.Drawing;

namespace Steema.TeeChart.Styles
{
    public enum PointerStyles { Rectangle, Circle, Triangle, DownTriangle, Cross, DiagCross, Star, Diamond, SmallDot, Nothing, LeftTriangle, RightTriangle, Sphere, PolishedSphere, Hexagon }

    /// <summary>
    /// A growable list of values; Value is the backing array, valid up to Count.
    /// </summary>
    public class ValueList
    {
        public double[] Value = new double[16];
        public int Count { get; private set; }

        public double this[int index]
        {
            get => Value[index];
            set => Value[index] = value;
        }

        internal void Add(double v)
        {
            if (Count == Value.Length) Array.Resize(ref Value, Value.Length * 2);
            Value[Count++] = v;
        }

        internal void Clear() => Count = 0;

        public double Minimum => Count == 0 ? 0 : Value.Take(Count).Min();
        public double Maximum => Count == 0 ? 0 : Value.Take(Count).Max();
    }

    public class Series
    {
        public Color Color = Color.Red;
        public bool Visible = true;
        public string Title = "";
        public readonly ValueList XValues = new ValueList();
        public readonly ValueList YValues = new ValueList();
        /// <summary>
        /// The vertical axis the series is scaled on; null means the left axis.
        /// </summary>
        public Axis CustomVertAxis;
        internal Chart Chart;

        public Series()
        {
        }

        public Series(Chart chart)
        {
            chart?.Series.Add(this);
        }

        public int Count => XValues.Count;

        public int Add(double x, double y)
        {
            XValues.Add(x);
            YValues.Add(y);
            return Count - 1;
        }

        public void Clear()
        {
            XValues.Clear();
            YValues.Clear();
        }

        /// <summary>
        /// The series is not drawn, so there is no repaint to hold back.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() { }

        public double MinYValue() => YValues.Minimum;
        public double MaxYValue() => YValues.Maximum;

        internal Axis HorizAxisOf => Chart?.Axes.Bottom;
        internal Axis VertAxisOf => CustomVertAxis ?? Chart?.Axes.Left;

        /// <summary>
        /// Index of the point within three pixels of (x, y), or -1.
        /// </summary>
        public virtual int Clicked(int x, int y)
        {
            Axis h = HorizAxisOf, v = VertAxisOf;
            if (h == null || v == null) return -1;
            for (int i = 0; i < Count; i++)
                if (Math.Abs(h.CalcXPosValue(XValues[i]) - x) <= 3 && Math.Abs(v.CalcYPosValue(YValues[i]) - y) <= 3)
                    return i;
            return -1;
        }
    }

    public class FastLine : Series
    {
        public bool Stairs;
        public bool DrawAllPoints = true;
        public readonly ChartPen LinePen = new ChartPen();
    }

    public class SeriesPointer
    {
        public PointerStyles Style = PointerStyles.Rectangle;
        public int HorizSize = 4;
        public int VertSize = 4;
        public readonly ChartPen Pen = new ChartPen();
    }

    public class Points : Series
    {
        public readonly SeriesPointer Pointer = new SeriesPointer();

        public Points(Chart chart) : base(chart)
        {
        }
    }
}
