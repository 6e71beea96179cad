// Stand-in for the MindFusion WPF diagramming library (assembly MindFusion.Diagramming.Wpf), written
// for this project from its callers: diagram items (nodes, links, labels, anchor patterns, shapes)
// as plain data on WPF elements. It does no drawing of its own beyond what WPF does for an element.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml;

namespace MindFusion.Diagramming.Wpf
{
    /// <summary>
    /// Keeps diagram items as plain data on WPF elements, with brushes and fonts held in dependency
    /// properties and the rest in ordinary properties. Each Shape built with an id is registered in
    /// a static dictionary, which FromId reads back when a ShapeNode is loaded from XML. Setting a
    /// node's Bounds makes each attached link move its end points onto the node's anchors, through
    /// GetAnchorPosition. Items save and load their fields through an XmlPersistContext, each
    /// subclass first calling its base.
    /// </summary>
    public enum UnitType { Pixel, Ratio }
    public enum MarkStyle { None, Cross, X, Rectangle, Circle, Custom }
    public enum AdjustmentHandles { None = 0, ResizeTopLeft = 1, ResizeTopRight = 2, ResizeBottomRight = 4, ResizeBottomLeft = 8, ResizeTopCenter = 16, ResizeMiddleRight = 32, ResizeBottomCenter = 64, ResizeMiddleLeft = 128, Move = 256, Rotate = 512, All = 1023 }
    public enum LinkShape { Bezier, Polyline, Cascading, Spline }

    public class RenderOptions
    {
        public bool EnableAntiAliasing { get; set; } = true;
        public bool Repaint { get; set; }
    }

    /// <summary>Size limits a node keeps while it is resized.</summary>
    public class NodeConstraints
    {
        public double MinWidth { get; set; }
        public double MinHeight { get; set; }
        public double MaxWidth { get; set; }
        public double MaxHeight { get; set; }
    }

    public abstract class DiagramItem : FrameworkElement
    {
        public static readonly DependencyProperty BrushProperty = DependencyProperty.Register(nameof(Brush), typeof(Brush), typeof(DiagramItem), new PropertyMetadata(Brushes.White));
        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(nameof(Stroke), typeof(Brush), typeof(DiagramItem), new PropertyMetadata(Brushes.Black));
        public static readonly DependencyProperty StrokeThicknessProperty = DependencyProperty.Register(nameof(StrokeThickness), typeof(double), typeof(DiagramItem), new PropertyMetadata(1d));
        public static readonly DependencyProperty FontSizeProperty = TextElement.FontSizeProperty.AddOwner(typeof(DiagramItem));
        public static readonly DependencyProperty FontWeightProperty = TextElement.FontWeightProperty.AddOwner(typeof(DiagramItem));
        public static readonly DependencyProperty FontFamilyProperty = TextElement.FontFamilyProperty.AddOwner(typeof(DiagramItem));
        public static readonly DependencyProperty TextBrushProperty = DependencyProperty.Register(nameof(TextBrush), typeof(Brush), typeof(DiagramItem), new PropertyMetadata(Brushes.Black));

        protected DiagramItem() { }
        protected DiagramItem(Diagram parent) { Parent = parent; }
        protected DiagramItem(DiagramItem prototype)
        {
            Parent = prototype.Parent;
            Brush = prototype.Brush; Stroke = prototype.Stroke; StrokeThickness = prototype.StrokeThickness;
            FontSize = prototype.FontSize; FontWeight = prototype.FontWeight; FontFamily = prototype.FontFamily; TextBrush = prototype.TextBrush;
            Text = prototype.Text; Visible = prototype.Visible; Locked = prototype.Locked; Id = prototype.Id;
            Tag = prototype.Tag;
        }

        /// <summary>The diagram holding the item (the stand-in's name for its owner).</summary>
        public new Diagram Parent { get; internal set; }
        public Brush Brush { get => (Brush)GetValue(BrushProperty); set => SetValue(BrushProperty, value); }
        public Brush Stroke { get => (Brush)GetValue(StrokeProperty); set => SetValue(StrokeProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontWeight FontWeight { get => (FontWeight)GetValue(FontWeightProperty); set => SetValue(FontWeightProperty, value); }
        public FontFamily FontFamily { get => (FontFamily)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public Brush TextBrush { get => (Brush)GetValue(TextBrushProperty); set => SetValue(TextBrushProperty, value); }
        public string Text { get; set; } = string.Empty;
        public TextAlignment TextAlignment { get; set; } = TextAlignment.Center;
        public VerticalAlignment TextVerticalAlignment { get; set; } = VerticalAlignment.Center;
        public bool Visible { get; set; } = true;
        public bool Locked { get; set; }
        public object Id { get; set; }

        public bool Selected
        {
            get => Parent != null && Parent.Selection.Items.Contains(this);
            set
            {
                if (Parent == null || value == Selected) return;
                if (value) Parent.Selection.AddItem(this); else Parent.Selection.RemoveItem(this);
            }
        }

        public virtual DiagramItem Clone(bool clipboard) => (DiagramItem)MemberwiseClone();
        /// <summary>
        /// Draws nothing in this stub, unlike MindFusion, where each item type renders its own
        /// outline, fill and text here.
        /// </summary>
        public virtual void Draw(DrawingContext graphics, RenderOptions options) { }
        public void Repaint() => InvalidateVisual();
        /// <summary>
        /// includeConnected is ignored, so only this item is invalidated, whereas MindFusion also
        /// repaints the connected items when it is true.
        /// </summary>
        public void Repaint(bool includeConnected) => InvalidateVisual();

        protected internal virtual void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            context.WriteString(Text, "Text", xmlElement);
            context.WriteBool(Visible, "Visible", xmlElement);
            context.WriteBool(Locked, "Locked", xmlElement);
            context.WriteDouble(FontSize, "FontSize", xmlElement);
            context.WriteDouble(StrokeThickness, "StrokeThickness", xmlElement);
        }

        protected internal virtual void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            Text = context.ReadString("Text", xmlElement);
            Visible = context.ReadBool("Visible", xmlElement);
            Locked = context.ReadBool("Locked", xmlElement);
            FontSize = context.ReadDouble("FontSize", xmlElement);
            StrokeThickness = context.ReadDouble("StrokeThickness", xmlElement);
        }
    }

    public class AnchorPoint
    {
        public AnchorPoint(double x, double y) : this(x, y, true, true) { }
        public AnchorPoint(double x, double y, bool allowIncoming, bool allowOutgoing)
        {
            X = x; Y = y; AllowIncoming = allowIncoming; AllowOutgoing = allowOutgoing;
        }
        public AnchorPoint(double x, double y, bool allowIncoming, bool allowOutgoing, MarkStyle markStyle) : this(x, y, allowIncoming, allowOutgoing) { MarkStyle = markStyle; }
        public AnchorPoint(AnchorPoint prototype) : this(prototype.X, prototype.Y, prototype.AllowIncoming, prototype.AllowOutgoing)
        {
            MarkStyle = prototype.MarkStyle; Brush = prototype.Brush; Tag = prototype.Tag; YUnit = prototype.YUnit;
        }
        public double X { get; set; }
        public double Y { get; set; }
        public bool AllowIncoming { get; set; }
        public bool AllowOutgoing { get; set; }
        public MarkStyle MarkStyle { get; set; }
        public Brush Brush { get; set; } = Brushes.Black;
        public object Tag { get; set; }
        /// <summary>X is a percentage of the node's width; Y is in pixels, or a percentage of its height with Ratio.</summary>
        public UnitType YUnit { get; set; }
    }

    public class AnchorPattern
    {
        public AnchorPattern() { }
        public AnchorPattern(AnchorPoint[] points) { Points.AddRange(points.Where(p => p != null)); }
        public List<AnchorPoint> Points { get; } = new List<AnchorPoint>();
        public AnchorPattern Clone() => new AnchorPattern(Points.Select(p => new AnchorPoint(p)).ToArray());
    }

    public abstract class ElementTemplate { }

    public class LineTemplate : ElementTemplate
    {
        public LineTemplate(double x1, double y1, double x2, double y2) { X1 = x1; Y1 = y1; X2 = x2; Y2 = y2; }
        public double X1 { get; }
        public double Y1 { get; }
        public double X2 { get; }
        public double Y2 { get; }
    }

    /// <summary>A node or arrow-head outline: a named list of elements in a 0..100 box.</summary>
    public class Shape
    {
        private static readonly Dictionary<string, Shape> Library = new Dictionary<string, Shape>();

        public Shape(ElementTemplate[] elements, FillRule fillRule, string id)
        {
            Outline = elements; FillRule = fillRule; Id = id;
            if (id != null) Library[id] = this;
        }
        public ElementTemplate[] Outline { get; }
        public FillRule FillRule { get; }
        public string Id { get; }
        public static Shape FromId(string id) => id != null && Library.TryGetValue(id, out var s) ? s : null;
        public override string ToString() => Id;
    }

    /// <summary>Shapes read from a shape library file: each Shape element's Id.</summary>
    public class ShapeLibrary
    {
        public List<Shape> Shapes { get; } = new List<Shape>();

        public void LoadFromXml(string fileName)
        {
            var doc = new XmlDocument();
            doc.Load(fileName);
            // Only each Shape element's Id attribute is read here, giving shapes with an empty
            // outline and a fixed EvenOdd fill, unlike MindFusion's ShapeLibrary, which loads each
            // shape's geometry from the file.
            foreach (XmlElement el in doc.GetElementsByTagName("Shape"))
                Shapes.Add(new Shape(new ElementTemplate[0], FillRule.EvenOdd, el.GetAttribute("Id")));
        }
    }

    public class DiagramLinkCollection : List<DiagramLink> { }

    public abstract class NodeEffect { }
    public class GlassEffect : NodeEffect { }

    public static class Shapes
    {
        private static Shape Rect(string id) => new Shape(new ElementTemplate[] { new LineTemplate(0, 0, 100, 0), new LineTemplate(100, 0, 100, 100), new LineTemplate(100, 100, 0, 100), new LineTemplate(0, 100, 0, 0) }, FillRule.EvenOdd, id);
        public static readonly Shape Rectangle = Rect("Rectangle");
        /// <summary>
        /// Every named shape here is the same four-line square, so Ellipse and the rest draw as
        /// rectangles, unlike MindFusion, where each predefined shape has its own outline.
        /// </summary>
        public static readonly Shape Ellipse = Rect("Ellipse");
        public static readonly Shape Delay = Rect("Delay");
        public static readonly Shape MessageToUser = Rect("MessageToUser");
        public static readonly Shape ExternalOrganization = Rect("ExternalOrganization");
        public static readonly Shape Arrow3 = Rect("Arrow3");
        public static readonly Shape CreateRequest = Rect("CreateRequest");
    }

    public class NodeLabel
    {
        public NodeLabel() { }
        public NodeLabel(DiagramNode node) { Node = node; }
        public NodeLabel(DiagramNode node, string text) { Node = node; Text = text; }
        public DiagramNode Node { get; internal set; }
        public string Text { get; set; } = string.Empty;
        public Brush TextBrush { get; set; } = Brushes.Black;
        public Brush Brush { get; set; }
        public double FontSize { get; set; } = 10;
        public FontWeight FontWeight { get; set; } = FontWeights.Normal;
        public FontFamily FontFamily { get; set; }
        public TextAlignment TextAlignment { get; set; } = TextAlignment.Center;
        public AlignmentY TextVerticalAlignment { get; set; } = AlignmentY.Center;
        public TextTrimming TextTrimming { get; set; }
        public TextWrapping TextWrapping { get; set; }
        public bool EnableWrap { get; set; }
        public double Width { get; set; } = double.NaN;
        public Thickness Margin { get; set; }
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }
        /// <summary>The corner or edge index the label is placed at, and its offset from there.</summary>
        public int Position { get; private set; }
        public Point Offset { get; private set; }

        public void SetCornerPosition(int corner, double dx, double dy) { Position = corner; Offset = new Point(dx, dy); }
        public void SetEdgePosition(int edge, double dx, double dy) { Position = 4 + edge; Offset = new Point(dx, dy); }
    }

    public class LinkLabel
    {
        public LinkLabel() { }
        public LinkLabel(DiagramLink link) { Link = link; }
        public DiagramLink Link { get; internal set; }
        public string Text { get; set; } = string.Empty;
        public Brush TextBrush { get; set; } = Brushes.Black;
        public Brush Brush { get; set; }
        public double FontSize { get; set; } = 10;
        public Thickness Margin { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }
        /// <summary>Where along the link the label sits, as a fraction of its length.</summary>
        public double LengthPosition { get; private set; }
        public void SetLinkLengthPosition(double lengthFactor) => LengthPosition = lengthFactor;
    }

    public class DiagramNode : DiagramItem
    {
        public DiagramNode() { }
        public DiagramNode(Diagram parent) : base(parent) { }
        public DiagramNode(DiagramNode prototype) : base(prototype)
        {
            Bounds = prototype.Bounds;
            AnchorPattern = prototype.AnchorPattern?.Clone();
            Constraints = new NodeConstraints { MinWidth = prototype.Constraints.MinWidth, MinHeight = prototype.Constraints.MinHeight, MaxWidth = prototype.Constraints.MaxWidth, MaxHeight = prototype.Constraints.MaxHeight };
            EnabledHandles = prototype.EnabledHandles; Obstacle = prototype.Obstacle;
            AllowIncomingLinks = prototype.AllowIncomingLinks; AllowOutgoingLinks = prototype.AllowOutgoingLinks;
        }

        private Rect _Bounds = new Rect(0, 0, 40, 40);
        public Rect Bounds
        {
            get => _Bounds;
            set
            {
                if (_Bounds == value) return;
                _Bounds = value;
                foreach (var link in IncomingLinks.Concat(OutgoingLinks).ToList()) link.UpdateEnds();
                InvalidateVisual();
            }
        }

        public AnchorPattern AnchorPattern { get; set; }
        public NodeConstraints Constraints { get; private set; } = new NodeConstraints();
        public AdjustmentHandles EnabledHandles { get; set; } = AdjustmentHandles.All;
        public bool Obstacle { get; set; } = true;
        public bool AllowIncomingLinks { get; set; } = true;
        public bool AllowOutgoingLinks { get; set; } = true;
        public DiagramLinkCollection IncomingLinks { get; } = new DiagramLinkCollection();
        public DiagramLinkCollection OutgoingLinks { get; } = new DiagramLinkCollection();
        public List<NodeEffect> Effects { get; } = new List<NodeEffect>();
        public DiagramLinkCollection GetAllIncomingLinks() { var c = new DiagramLinkCollection(); c.AddRange(IncomingLinks); return c; }
        public DiagramLinkCollection GetAllOutgoingLinks() { var c = new DiagramLinkCollection(); c.AddRange(OutgoingLinks); return c; }
        public List<DiagramLink> GetAllLinks() => IncomingLinks.Concat(OutgoingLinks).Distinct().ToList();

        public void Move(double x, double y) => Bounds = new Rect(x, y, Bounds.Width, Bounds.Height);

        /// <summary>The diagram position of anchor point <paramref name="index"/>, or the centre when there is none.</summary>
        public Point GetAnchorPosition(int index)
        {
            if (AnchorPattern == null || index < 0 || index >= AnchorPattern.Points.Count)
                return new Point(Bounds.X + Bounds.Width / 2, Bounds.Y + Bounds.Height / 2);
            var ap = AnchorPattern.Points[index];
            return new Point(Bounds.X + Bounds.Width * ap.X / 100,
                             Bounds.Y + (ap.YUnit == UnitType.Ratio ? Bounds.Height * ap.Y / 100 : ap.Y));
        }

        /// <summary>
        /// Draws no anchor marks in this stub, unlike MindFusion, which draws the marks of the
        /// node's anchor pattern.
        /// </summary>
        public virtual void DrawAnchorPoints(DrawingContext graphics) { }

        protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            context.WriteRect(Bounds, "Bounds", xmlElement);
            context.WriteBool(Obstacle, "Obstacle", xmlElement);
            context.WriteInt((int)EnabledHandles, "EnabledHandles", xmlElement);
            context.WriteDouble(Constraints.MinWidth, "MinWidth", xmlElement);
            context.WriteDouble(Constraints.MinHeight, "MinHeight", xmlElement);
        }

        protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            Bounds = context.ReadRect("Bounds", xmlElement);
            Obstacle = context.ReadBool("Obstacle", xmlElement);
            EnabledHandles = (AdjustmentHandles)context.ReadInt("EnabledHandles", xmlElement);
            Constraints.MinWidth = context.ReadDouble("MinWidth", xmlElement);
            Constraints.MinHeight = context.ReadDouble("MinHeight", xmlElement);
        }
    }

    public class ShapeNode : DiagramNode
    {
        public ShapeNode() { }
        public ShapeNode(Diagram parent) : base(parent) { }
        public ShapeNode(ShapeNode prototype) : base(prototype)
        {
            Shape = prototype.Shape; FlipX = prototype.FlipX; TextWrapping = prototype.TextWrapping;
            foreach (var l in prototype.Labels) AddLabel(new NodeLabel(this) { Text = l.Text, TextBrush = l.TextBrush, Brush = l.Brush, FontSize = l.FontSize, FontWeight = l.FontWeight, Visible = l.Visible, Tag = l.Tag });
        }

        public Shape Shape { get; set; } = Shapes.Rectangle;
        public TextWrapping TextWrapping { get; set; } = TextWrapping.Wrap;
        public bool FlipX { get; set; }
        public List<NodeLabel> Labels { get; } = new List<NodeLabel>();

        public NodeLabel AddLabel(NodeLabel label)
        {
            label.Node = this;
            if (!Labels.Contains(label)) Labels.Add(label);
            InvalidateVisual();
            return label;
        }

        public void RemoveLabel(NodeLabel label)
        {
            if (label != null && Labels.Remove(label)) label.Node = null;
            InvalidateVisual();
        }

        protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            context.WriteString(Shape?.Id, "Shape", xmlElement);
            context.WriteBool(FlipX, "FlipX", xmlElement);
        }

        protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            Shape = Shape.FromId(context.ReadString("Shape", xmlElement)) ?? Shapes.Rectangle;
            FlipX = context.ReadBool("FlipX", xmlElement);
        }
    }
}

namespace MindFusion.Diagramming.Wpf
{
    /// <summary>SVG drawing content of a node: the parsed document is kept for the node to show.</summary>
    public class SvgContent
    {
        public XmlDocument Document { get; private set; }
        public void Parse(XmlDocument svgDocument) => Document = svgDocument;
        public void Parse(string svgText) { var d = new XmlDocument(); d.LoadXml(svgText); Document = d; }
    }

    public class SvgNode : ShapeNode
    {
        public SvgNode() { }
        public SvgNode(Diagram parent) : base(parent) { }
        public SvgNode(SvgNode prototype) : base(prototype) { Content = prototype.Content; }
        public SvgContent Content { get; set; }
    }
}
