// Stand-in for the MindFusion WPF diagramming library: DiagramLink, written for this project from
// its callers. A link joins an origin and a destination node at anchor indices and keeps its
// control points; routing draws a straight or one-bend path between the anchors.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace MindFusion.Diagramming.Wpf
{
    public class DiagramLink : DiagramItem
    {
        public DiagramLink() { }
        public DiagramLink(Diagram parent) : base(parent) { }
        public DiagramLink(Diagram parent, DiagramNode origin, DiagramNode destination) : base(parent)
        {
            Origin = origin; Destination = destination;
            UpdateEnds();
        }
        public DiagramLink(DiagramLink prototype) : base(prototype) { CopyLinkFrom(prototype); }
        public DiagramLink(DiagramLink prototype, DiagramNode origin, DiagramNode destination) : base(prototype)
        {
            CopyLinkFrom(prototype);
            Origin = origin; Destination = destination;
        }

        private void CopyLinkFrom(DiagramLink p)
        {
            _OriginAnchor = p._OriginAnchor; _DestinationAnchor = p._DestinationAnchor;
            ControlPoints.AddRange(p.ControlPoints);
            HeadShape = p.HeadShape; HeadShapeSize = p.HeadShapeSize; HeadBrush = p.HeadBrush; HeadStroke = p.HeadStroke;
            Shape = p.Shape; AutoRoute = p.AutoRoute;
        }

        private DiagramNode _Origin, _Destination;
        private int _OriginAnchor = -1, _DestinationAnchor = -1;

        public DiagramNode Origin
        {
            get => _Origin;
            set { _Origin?.OutgoingLinks.Remove(this); _Origin = value; if (value != null && !value.OutgoingLinks.Contains(this)) value.OutgoingLinks.Add(this); }
        }

        public DiagramNode Destination
        {
            get => _Destination;
            set { _Destination?.IncomingLinks.Remove(this); _Destination = value; if (value != null && !value.IncomingLinks.Contains(this)) value.IncomingLinks.Add(this); }
        }

        public int OriginAnchor { get => _OriginAnchor; set { _OriginAnchor = value; UpdateEnds(); } }
        public int DestinationAnchor { get => _DestinationAnchor; set { _DestinationAnchor = value; UpdateEnds(); } }

        public List<Point> ControlPoints { get; } = new List<Point>();
        public Shape HeadShape { get; set; }
        public double HeadShapeSize { get; set; } = 5;
        public Brush HeadBrush { get; set; }
        public Brush HeadStroke { get; set; }
        public LinkShape Shape { get; set; } = LinkShape.Polyline;
        public bool AutoRoute { get; set; }
        public List<LinkLabel> Labels { get; } = new List<LinkLabel>();

        public LinkLabel AddLabel(LinkLabel label)
        {
            label.Link = this;
            if (!Labels.Contains(label)) Labels.Add(label);
            return label;
        }


        /// <summary>Moves the first and last control points onto the end anchors.</summary>
        internal void UpdateEnds()
        {
            if (_Origin == null || _Destination == null) return;
            var start = _Origin.GetAnchorPosition(_OriginAnchor);
            var end = _Destination.GetAnchorPosition(_DestinationAnchor);
            if (ControlPoints.Count < 2) { ControlPoints.Clear(); ControlPoints.Add(start); ControlPoints.Add(end); }
            else { ControlPoints[0] = start; ControlPoints[ControlPoints.Count - 1] = end; }
        }

        /// <summary>Re-routes the link: straight when the ends line up, otherwise with one horizontal-vertical-horizontal bend.</summary>
        public void Route()
        {
            if (_Origin == null || _Destination == null) return;
            var start = _Origin.GetAnchorPosition(_OriginAnchor);
            var end = _Destination.GetAnchorPosition(_DestinationAnchor);
            ControlPoints.Clear();
            ControlPoints.Add(start);
            if (start.X != end.X && start.Y != end.Y)
            {
                double midX = (start.X + end.X) / 2;
                ControlPoints.Add(new Point(midX, start.Y));
                ControlPoints.Add(new Point(midX, end.Y));
            }
            ControlPoints.Add(end);
        }

        /// <summary>
        /// In this stub it only asks WPF to redraw the link, while MindFusion also rebuilds the
        /// link's geometry from ControlPoints.
        /// </summary>
        public void UpdateFromPoints() => InvalidateVisual();

        public override DiagramItem Clone(bool clipboard) => new DiagramLink(this, Origin, Destination);

        protected internal override void SaveToXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.SaveToXml(xmlElement, context);
            context.WriteInt(OriginAnchor, "OriginAnchor", xmlElement);
            context.WriteInt(DestinationAnchor, "DestinationAnchor", xmlElement);
            context.WriteString(string.Join(";", ControlPoints.Select(p => p.ToString(System.Globalization.CultureInfo.InvariantCulture))), "ControlPoints", xmlElement);
        }

        protected internal override void LoadFromXml(XmlElement xmlElement, XmlPersistContext context)
        {
            base.LoadFromXml(xmlElement, context);
            _OriginAnchor = context.ReadInt("OriginAnchor", xmlElement);
            _DestinationAnchor = context.ReadInt("DestinationAnchor", xmlElement);
            ControlPoints.Clear();
            string pts = context.ReadString("ControlPoints", xmlElement);
            if (!string.IsNullOrEmpty(pts))
                ControlPoints.AddRange(pts.Split(';').Select(p => Point.Parse(p)));
        }
    }
}
