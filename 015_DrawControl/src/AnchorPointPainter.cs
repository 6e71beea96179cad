/*
 * Draws each port of a diagram block as a small two-stroke arrowhead and, for some shapes, a text
 * label beside it. DrawAnchorPoint handles one anchor point: it computes the arrow tip in the
 * node's local coordinates, draws both strokes and then calls DrawText. IsFlipped mirrors both the
 * tip position and the arrow direction. Ellipse nodes get no marker.
 */
using System.Windows.Media;
using System.Windows;
using MindFusion.Diagramming.Wpf;

namespace DrawControl
{
    public static class AnchorPointPainter
    {
        /// <summary>
        /// AnchorPointWidth is the arrow's half-height and its horizontal reach. BonusLength is how
        /// far the upper stroke runs past the tip.
        /// </summary>
        private const double AnchorPointWidth = 5;
        private const double BonusLength = 0.5;
        private const double LineThickness = 1.5;

        public static void DrawAnchorPoint(DrawAnchorPointEventArgs e, DrawControl.Blocks.BaseBlock node)
        {
            if (node.Shape == Shapes.Ellipse)
            {
                return;
            }

            double x = CalculateXPosition(e.Node.Bounds, e.AnchorPoint, node.IsFlipped);
            double y = CalculateYPosition(e.Node.Bounds, e.AnchorPoint);

            var pen = new Pen(e.AnchorPoint.Brush, LineThickness);

            // Unflipped, both strokes start 5 to the left of the tip and meet at it, which draws a
            // right-pointing arrow. Flipped, they start 5 to the right. For a right port on a
            // 40-wide node the tip is at (45, y) and the strokes start at (40, y−5) and (40, y+5).
            var firstLineStart = new Point(CalculateFirstLineStartX(x, node.IsFlipped), y - AnchorPointWidth);
            var firstLineEnd = new Point(CalculateFirstLineEndX(x, node.IsFlipped), y + BonusLength);
            DrawLine(e.Graphics, pen, firstLineStart, firstLineEnd);

            var secondLineStart = new Point(CalculateSecondLineStartX(x, node.IsFlipped), y + AnchorPointWidth);
            var secondLineEnd = new Point(x, y);
            DrawLine(e.Graphics, pen, secondLineStart, secondLineEnd);

            DrawText(e.Graphics, e.AnchorPoint, new Point(x, y), node);
        }

        private static void DrawText(DrawingContext graphics, AnchorPoint ap, Point centerPoint, DrawControl.Blocks.BaseBlock node)
        {
            // Only these three shapes get labels, taken from the anchor point's Tag. A Tag that is
            // not a string, or is empty, draws nothing. Pixels-per-dip is read from
            // Application.Current.MainWindow, so that window must exist.
            if (node.Shape == Shapes.Rectangle || node.Shape == Shapes.ExternalOrganization || node.Shape == Shapes.CreateRequest)
            {
                var tag = ap.Tag as string;

                if (string.IsNullOrEmpty(tag))
                {
                    return;
                }

                var typeface = new Typeface("Arial");
                var fontSize = node.PortsFontSize;

                var portName = new FormattedText(
                    tag,
                    System.Globalization.CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    typeface,
                    fontSize,
                    Brushes.Black,
                    VisualTreeHelper.GetDpi(System.Windows.Application.Current.MainWindow).PixelsPerDip
                );

                double Dist = 3;
                // Labels sit inside the block. A left port (X of 0) starts its label 3 past the
                // tip, and a right-port label ends 3 before the arrow's base. With a tip at 45 and
                // a 20-wide label: 45−5−20−3 = 17.
                double portNameX = (ap.X == 0) ? centerPoint.X + Dist : centerPoint.X - AnchorPointWidth - portName.Width - Dist; 

                double portNameY = centerPoint.Y - AnchorPointWidth;

                if (node.IsFlipped)
                {
                    portNameX += AnchorPointWidth;
                }

                graphics.DrawText(portName, new Point(portNameX, portNameY));
            }
        }

        private static void DrawLine(DrawingContext graphics, Pen pen, Point start, Point end)
        {
            graphics.DrawLine(pen, start, end);
        }

        private static double CalculateXPosition(Rect nodeRect, AnchorPoint ap, bool isFlipped)
        {
            if (isFlipped)
            {
                // Right ports (X not 0) go past the right edge and left ports just left of 0.
                // Flipped, the tips move so that the reversed arrow still spans the edge: the
                // right tip is at Width+0.5 and the left tip at −5.
                return ap.X != 0 ? nodeRect.Width + BonusLength : (-1) * AnchorPointWidth;
            }

            return ap.X != 0 ? nodeRect.Width + AnchorPointWidth : (-1) * BonusLength;
        }

        private static double CalculateYPosition(Rect nodeRect, AnchorPoint ap)
        {
            // Ratio units read Y as a percentage of the height: Y 50 on a 60-high node gives 30.
            // Any other unit uses Y unchanged.
            return ap.YUnit != UnitType.Ratio ? ap.Y : nodeRect.Height * ap.Y / 100.0;
        }

        private static double CalculateFirstLineStartX(double centerX, bool isFlipped)
        {
            return isFlipped ? centerX + AnchorPointWidth : centerX - AnchorPointWidth;
        }

        private static double CalculateFirstLineEndX(double centerX, bool isFlipped)
        {
            return isFlipped ? centerX - BonusLength : centerX + BonusLength;
        }

        private static double CalculateSecondLineStartX(double centerX, bool isFlipped)
        {
            return isFlipped ? centerX + AnchorPointWidth : centerX - AnchorPointWidth;
        }
    }
}
