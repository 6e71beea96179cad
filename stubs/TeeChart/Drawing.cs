// Stand-in for Steema TeeChart (WinForms): pens, fonts and the drawing surface handed to the
// draw events. A stand-in written for this project: Graphics3D draws through System.Drawing.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Steema.TeeChart.Drawing
{
    public class ChartPen
    {
        public Color Color = Color.Black;
        public bool Visible = true;
        public int Width = 1;
        public DashStyle Style = DashStyle.Solid;
        public DashCap DashCap = DashCap.Flat;
        /// <summary>
        /// 0 opaque to 100 invisible.
        /// </summary>
        public int Transparency;

        internal Pen ToPen()
        {
            // Transparency 25 gives alpha 255 × 75 / 100 = 191.
            var c = Color.FromArgb(255 * (100 - Transparency) / 100, Color);
            return new Pen(c, Width) { DashStyle = Style, DashCap = DashCap };
        }
    }

    public class ChartFont
    {
        public Color Color = Color.Black;
        public float Size = 8;
        public string Name = "Segoe UI";

        internal Font ToFont() => new Font(Name, Size);
    }

    public class Shadow
    {
        public bool Visible;
    }

    public class Gradient
    {
        public bool Visible;
    }

    public class Graphics3D
    {
        public readonly ChartPen Pen = new ChartPen();
        public readonly ChartFont Font = new ChartFont();
        private readonly Graphics _G;

        public Graphics3D(Graphics g)
        {
            _G = g;
        }

        public void HorizontalLine(int left, int right, int y)
        {
            // With a null Graphics, as the TChart's first surface, each draw call does nothing.
            using (var p = Pen.ToPen()) _G?.DrawLine(p, left, y, right, y);
        }

        public void VerticalLine(int x, int top, int bottom)
        {
            using (var p = Pen.ToPen()) _G?.DrawLine(p, x, top, x, bottom);
        }

        public void TextOut(int x, int y, string text)
        {
            using (var f = Font.ToFont())
            using (var b = new SolidBrush(Font.Color))
                _G?.DrawString(text, f, b, x, y);
        }
    }
}
