// Stand-in for Steema TeeChart (WinForms): chart tools (text annotations, draggable lines).
// A stand-in written for this project; tools hold their settings and are not drawn.
using System;
using System.Drawing;
using Steema.TeeChart.Drawing;

namespace Steema.TeeChart.Tools
{
    public class Tool
    {
        public bool Active = true;

        public Tool(Chart chart)
        {
            chart?.Tools.Add(this);
        }
    }

    public class TextShape
    {
        public readonly ChartFont Font = new ChartFont();
        public readonly ChartPen Pen = new ChartPen();
        public readonly Shadow Shadow = new Shadow();
        public bool Transparent;
        public Color Color = Color.White;
    }

    public class Annotation : Tool
    {
        public readonly TextShape Shape = new TextShape();
        public string Text = "";
        public int Left, Top;
        public PositionUnits PositionUnits = PositionUnits.Pixels;
        public StringAlignment TextAlign = StringAlignment.Near;
        public bool AutoSize = true;

        public Annotation(Chart chart) : base(chart)
        {
        }

        private int? _Width, _Height;

        /// <summary>
        /// Size of the text box: as set, or (with AutoSize) measured from the text and font.
        /// </summary>
        public int Width
        {
            get => AutoSize || _Width == null ? Measure().Width : _Width.Value;
            set { _Width = value; AutoSize = false; }
        }

        public int Height
        {
            get => AutoSize || _Height == null ? Measure().Height : _Height.Value;
            set { _Height = value; AutoSize = false; }
        }

        private Size Measure()
        {
            using (var f = Shape.Font.ToFont())
                return System.Windows.Forms.TextRenderer.MeasureText(Text ?? "", f) + new Size(4, 4);
        }
    }

    public class ColorLine : Tool
    {
        public Axis Axis;
        public double Value;
        public bool AllowDrag = true;
        public bool DragRepaint;
        public readonly ChartPen Pen = new ChartPen();

        /// <summary>
        /// Raised while the line is moved to a new Value by dragging.
        /// </summary>
        public event EventHandler DragLine;

        public ColorLine(Chart chart) : base(chart)
        {
        }

        internal void OnDragLine() => DragLine?.Invoke(this, EventArgs.Empty);
    }
}
