/*
 * Static builders that turn vector and signal settings into styled TeeChart objects: fast lines
 * and point series for data, hidden custom Y axes, annotations and draggable marker lines.
 * FastLine and the Y axis are created without a chart, so they appear only once the caller
 * attaches them, while the others are built on the chart passed in.
 */
using Steema.TeeChart;
using Steema.TeeChart.Styles;
using System.Windows.Forms;
using System.Drawing;
using Charter;
using DataRecLib;
using DataRecLib.Models;
using Steema.TeeChart.Drawing;

namespace DataRecLib.Scope.Models
{
    static class ChartElementsFactory
    {
        public static Steema.TeeChart.Styles.FastLine CreateFastLine(DataRecVectorM vectorM)
        {
            // Stairs is on when the mnemonic reports IsStep or the vector is a recording bit;
            // otherwise points are joined directly.
            var result = new FastLine
            {
                Color = vectorM.Color.MColorToDColor(),
                Stairs = vectorM.Mnemonic.IsStep() || vectorM.OscilRecordingBit
            };
            result.LinePen.Width = 2;
            return result;
        }

        public static Steema.TeeChart.Axis CreateCustomYAxis(SignalVectorPair svPair)
        {
            Color signalColor = svPair.VectorM.Color.MColorToDColor();
            // Starts hidden and without a grid; pen, ticks, labels and title share the signal
            // color so the axis matches its line.
            var result = new Axis
            {
                Visible = false, Horizontal = false
            };
            result.Grid.Visible = false;
            result.Labels.Font.Color = signalColor;
            result.AxisPen.Color = signalColor;
            result.AxisPen.Visible = true;
            result.AxisPen.Width = 2;
            result.Ticks.Color = signalColor;
            result.Ticks.Visible = true;
            // With pixel units, position and size values later set for this axis are read as
            // pixels.
            result.PositionUnits = PositionUnits.Pixels;

            // Empty or null units leave the title unset; otherwise, for example, units V give the
            // title [V], rotated 90 degrees and sized like the labels.
            if (!string.IsNullOrEmpty(svPair.VectorM.Units))
            {
                result.Title.Text = $"[{svPair.VectorM.Units}]";
                result.Title.Angle = 90;
                result.Title.Font.Color = signalColor;
                result.Title.Font.Size = result.Labels.Font.Size;
            }

            // The initial range takes MinOrFactor as its minimum and MaxOrOffset as its maximum.
            result.SetMinMax(svPair.SignalM.MinOrFactor, svPair.SignalM.MaxOrOffset);
            return result;
        }

        public static Steema.TeeChart.Styles.Points CreatePointsLine(Chart chart, DataRecVectorM vectorM, Color chartBGColor)
        {
            Color lineColor = vectorM.Color.MColorToDColor();
            // A Cross pointer is colored with the line color. Every other style takes the chart
            // background color while its pen stays the line color, so only its outline shows in
            // the line color.
            var result = new Points(chart)
            {
                Color = vectorM.SelectedSymbolStyle == Steema.TeeChart.Styles.PointerStyles.Cross ? lineColor : chartBGColor,
            };
            result.Pointer.Style = vectorM.SelectedSymbolStyle;
            result.Pointer.HorizSize = 5;
            result.Pointer.VertSize = 5;
            result.Pointer.Pen.Color = lineColor;
            return result;
        }

        public static Steema.TeeChart.Tools.Annotation CreateAnnotation(TChart chart, Color textColor, bool borderVisible, bool active,
                                                                        StringAlignment textAlign, bool autoSize = true, bool transparentBG = true,
                                                                        Color bgColor = default)
        {
            var result = new Steema.TeeChart.Tools.Annotation(chart.Chart);
            result.Shape.Font.Color = textColor;
            // Font size follows the DPI-scaled size at creation and is not updated here if scaling
            // later changes.
            result.Shape.Font.Size = DPIManager.Instance.ScaledFontSize;
            result.Shape.Shadow.Visible = false;
            result.Shape.Pen.Width = 1;
            result.Shape.Pen.Visible = borderVisible;
            result.Shape.Transparent = transparentBG;
            result.Shape.Color = bgColor;
            result.PositionUnits = PositionUnits.Pixels;
            result.Active = active;
            result.TextAlign = textAlign;
            result.AutoSize = autoSize;
            return result;
        }

        public static Steema.TeeChart.Tools.ColorLine CreateMarker(TChart chart, Steema.TeeChart.Axis axis, int penWidth, bool active = false)
        {
            // Draggable line bound to the given axis, in that axis's pen color; DragRepaint
            // redraws the chart while it is dragged.
            var result = new Steema.TeeChart.Tools.ColorLine(chart.Chart) { AllowDrag = true };
            result.Axis = axis;
            result.Pen.Width = penWidth;
            result.Pen.Color = axis.AxisPen.Color;
            result.Active = active;
            result.DragRepaint = true;
            return result;
        }
    }
}
