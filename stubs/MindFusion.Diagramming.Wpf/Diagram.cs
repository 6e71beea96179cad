// Stand-in for the MindFusion WPF diagramming library: Diagram, its item collections, selection,
// undo history, events and XML persistence, written for this project from its callers. Items added
// or removed through the collections raise ItemAdded/ItemRemoved; commands run through
// ExecuteCommand are kept for Undo/Redo; SaveToXml/LoadFromXml write and read the stand-in's own
// XML layout (each item's class and the values its SaveToXml writes). A node dropped from a
// NodeListView is cloned and added as a created node.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml;
using MindFusion.Diagramming.Wpf.Commands;

namespace MindFusion.Diagramming.Wpf
{
    public enum ShowAnchors { Always, Auto, Mouseover, Never, Selected }
    public enum AutoResize { None, RightAndDown, AllDirections, ToHide }
    public enum LinkTextStyle { Center, Follow, Rotated, OverLongestSegment, MiddleSegment }
    public enum GridStyle { Points, Lines, Crosses }
    public enum SnapToAnchor { OnCreate, OnCreateOrModify }

    /// <summary>Nodes or links of one diagram; adding and removing goes through the diagram.</summary>
    public class DiagramItemCollection<T> : Collection<T> where T : DiagramItem
    {
        private readonly Diagram _Diagram;
        internal DiagramItemCollection(Diagram diagram) { _Diagram = diagram; }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            _Diagram?.OnItemAddedInternal(item);
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            _Diagram?.OnItemRemovedInternal(item);
        }

        protected override void ClearItems()
        {
            while (Count > 0) RemoveItem(Count - 1);
        }

        protected override void SetItem(int index, T item)
        {
            RemoveItem(index);
            InsertItem(index, item);
        }
    }

    /// <summary>All items of a diagram, nodes first; Remove removes from the nodes or links.</summary>
    public class DiagramItemsView : IEnumerable<DiagramItem>
    {
        private readonly Diagram _Diagram;
        internal DiagramItemsView(Diagram diagram) { _Diagram = diagram; }
        private IEnumerable<DiagramItem> All => _Diagram.Nodes.Cast<DiagramItem>().Concat(_Diagram.Links);
        public int Count => _Diagram.Nodes.Count + _Diagram.Links.Count;
        public DiagramItem this[int index] => All.ElementAt(index);
        public bool Contains(DiagramItem item) => All.Contains(item);
        public void Add(DiagramItem item)
        {
            if (item is DiagramNode n) _Diagram.Nodes.Add(n);
            else if (item is DiagramLink l) _Diagram.Links.Add(l);
        }
        public bool Remove(DiagramItem item) =>
            item is DiagramNode n ? _Diagram.Nodes.Remove(n) : item is DiagramLink l && _Diagram.Links.Remove(l);
        public IEnumerator<DiagramItem> GetEnumerator() => All.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Selection
    {
        public List<DiagramItem> Items { get; } = new List<DiagramItem>();
        public List<DiagramNode> Nodes => Items.OfType<DiagramNode>().ToList();
        public List<DiagramLink> Links => Items.OfType<DiagramLink>().ToList();
        public void AddItem(DiagramItem item) { if (!Items.Contains(item)) Items.Add(item); }
        public void RemoveItem(DiagramItem item) => Items.Remove(item);
        public void Clear() => Items.Clear();
    }

    public class CommandHistory
    {
        public List<Command> Commands { get; } = new List<Command>();
        /// <summary>Index of the next command to redo; the ones before it can be undone.</summary>
        public int CurrentIndex { get; internal set; }
    }

    public class UndoManager
    {
        public bool UndoEnabled { get; set; }
        public CommandHistory History { get; } = new CommandHistory();
        public event EventHandler<UndoEventArgs> ActionRecorded;

        internal void Record(Command cmd)
        {
            if (!UndoEnabled) return;
            var h = History;
            h.Commands.RemoveRange(h.CurrentIndex, h.Commands.Count - h.CurrentIndex);
            h.Commands.Add(cmd);
            h.CurrentIndex = h.Commands.Count;
            ActionRecorded?.Invoke(this, new UndoEventArgs(cmd));
        }

        public bool Undo()
        {
            if (History.CurrentIndex == 0) return false;
            History.Commands[--History.CurrentIndex].UndoInternal();
            return true;
        }

        public bool Redo()
        {
            if (History.CurrentIndex >= History.Commands.Count) return false;
            History.Commands[History.CurrentIndex++].RedoInternal();
            return true;
        }
    }

    public class Theme
    {
        public Dictionary<Type, Style> Styles { get; } = new Dictionary<Type, Style>();
        public void RegisterStyle(Type itemType, Style style) => Styles[itemType] = style;
    }

    /// <summary>
    /// No template or drawing code is supplied, so the control shows none of its items or grid,
    /// unlike MindFusion's Diagram, which draws nodes, links and the grid itself.
    /// </summary>
    public class Diagram : Control
    {
        private static List<DiagramItem> _Clipboard = new List<DiagramItem>();

        public Diagram()
        {
            Nodes = new DiagramItemCollection<DiagramNode>(this);
            Links = new DiagramItemCollection<DiagramLink>(this);
            Items = new DiagramItemsView(this);
            Selection = new Selection();
        }

        public DiagramItemCollection<DiagramNode> Nodes { get; }
        public DiagramItemCollection<DiagramLink> Links { get; }
        public DiagramItemsView Items { get; }
        public Selection Selection { get; }
        public UndoManager UndoManager { get; } = new UndoManager();
        public event EventHandler<UndoEventArgs> ActionRecorded
        {
            add => UndoManager.ActionRecorded += value;
            remove => UndoManager.ActionRecorded -= value;
        }

        /// <summary>The point moved to the nearest grid point when AlignToGrid is on.</summary>
        public Point AlignPointToGrid(Point point) => !AlignToGrid ? point :
            new Point(Math.Round(point.X / GridSizeX) * GridSizeX, Math.Round(point.Y / GridSizeY) * GridSizeY);

        public void InvalidateForeground() => InvalidateVisual();

        // Behaviour flags, kept as plain values.
        public string LicenseKey { get; set; }
        public Rect Bounds { get; set; } = new Rect(0, 0, 2100, 2970);
        public bool ShowGrid { get; set; }
        public GridStyle GridStyle { get; set; }
        public double GridSizeX { get; set; } = 4;
        public double GridSizeY { get; set; } = 4;
        public bool AlignToGrid { get; set; }
        public bool AutoSnapLinks { get; set; }
        public double AutoSnapDistance { get; set; }
        public ShowAnchors ShowAnchors { get; set; }
        public AutoResize AutoResize { get; set; }
        public bool ShowDisabledHandles { get; set; } = true;
        public bool AllowMultipleResize { get; set; }
        public bool AutoAlignNodes { get; set; }
        public bool RouteLinks { get; set; }
        public bool RoundedLinks { get; set; }
        public double RoundedLinksRadius { get; set; }
        public LinkTextStyle LinkTextStyle { get; set; }
        public Shape LinkHeadShape { get; set; }
        public LinkShape LinkShape { get; set; }
        public bool AllowSelfLoops { get; set; } = true;
        public bool AllowSplitLinks { get; set; }
        public bool AllowUnconnectedLinks { get; set; }
        public bool AllowLinksRepeat { get; set; } = true;
        public SnapToAnchor SnapToAnchor { get; set; }
        public bool AllowUnanchoredLinks { get; set; } = true;
        public Type CustomLinkType { get; set; }
        public Theme Theme { get; set; }

        public event EventHandler<ItemEventArgs> ItemAdded;
        public event EventHandler<ItemEventArgs> ItemRemoved;
        public event EventHandler<NodeEventArgs> NodeCreated;
        public event EventHandler<NodeValidationEventArgs> NodeCreating;
        /// <summary>
        /// Of the events declared here, only ItemAdded, ItemRemoved, NodeCreating, NodeCreated and
        /// NodePasted are raised by this stub, which has no mouse handling; the modify, delete,
        /// click, double-click, link-creation, anchor and in-place-edit events stay silent, whereas
        /// MindFusion raises them from user interaction with the drawn diagram.
        /// </summary>
        public event EventHandler<NodeEventArgs> NodeModified;
        public event EventHandler<NodeValidationEventArgs> NodeModifying;
        public event EventHandler<NodeValidationEventArgs> NodeDeleting;
        public event EventHandler<NodeEventArgs> NodeClicked;
        public event EventHandler<NodeEventArgs> NodeDoubleClicked;
        public event EventHandler<NodeEventArgs> NodePasted;
        public event EventHandler<LinkEventArgs> LinkCreated;
        public event EventHandler<LinkEventArgs> LinkClicked;
        public event EventHandler<LinkEventArgs> LinkDoubleClicked;
        public event EventHandler<DiagramEventArgs> Clicked;
        public event EventHandler<DiagramEventArgs> DoubleClicked;
        public event EventHandler<LinkValidationEventArgs> ValidateAnchorPoint;
        public event EventHandler<DrawAnchorPointEventArgs> DrawAnchorPoint;
        public event EventHandler<InPlaceEditEventArgs> EnterInplaceEditMode;
        public event EventHandler<InPlaceEditEventArgs> LeaveInplaceEditMode;
        internal void OnItemAddedInternal(DiagramItem item)
        {
            item.Parent = this;
            if (item is DiagramLink link)
            {
                if (link.Origin != null && !link.Origin.OutgoingLinks.Contains(link)) link.Origin.OutgoingLinks.Add(link);
                if (link.Destination != null && !link.Destination.IncomingLinks.Contains(link)) link.Destination.IncomingLinks.Add(link);
                if (link.HeadShape == null && LinkHeadShape != null) link.HeadShape = LinkHeadShape;
                link.UpdateEnds();
            }
            ItemAdded?.Invoke(this, new ItemEventArgs(item));
        }

        internal void OnItemRemovedInternal(DiagramItem item)
        {
            Selection.RemoveItem(item);
            if (item is DiagramLink link)
            {
                link.Origin?.OutgoingLinks.Remove(link);
                link.Destination?.IncomingLinks.Remove(link);
            }
            else if (item is DiagramNode node)
            {
                foreach (var l in node.GetAllLinks())
                    Links.Remove(l);
            }
            ItemRemoved?.Invoke(this, new ItemEventArgs(item));
        }

        /// <summary>
        /// A node dragged from a NodeListView: a clone of it, centred on the drop point, is offered
        /// to NodeCreating and, unless cancelled, added and reported through NodeCreated.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            if (!(e.Data.GetData(typeof(DiagramNode)) is DiagramNode prototype)) return;
            var node = (DiagramNode)prototype.Clone(false);
            var p = AlignPointToGrid(e.GetPosition(this));
            node.Bounds = new Rect(p.X - node.Bounds.Width / 2, p.Y - node.Bounds.Height / 2, node.Bounds.Width, node.Bounds.Height);
            var creating = new NodeValidationEventArgs(node);
            NodeCreating?.Invoke(this, creating);
            if (creating.Cancel) return;
            Nodes.Add(node);
            NodeCreated?.Invoke(this, new NodeEventArgs(node));
            e.Handled = true;
        }

        public void ExecuteCommand(Command command)
        {
            command.ExecuteInternal(UndoManager.UndoEnabled);
            UndoManager.Record(command);
        }

        /// <summary>Keeps clones of the selected nodes and of the links between them for PasteFromClipboard.</summary>
        public bool CopyToClipboard(bool persistent)
        {
            // The persistent argument is ignored, and the copy goes to a static list shared by
            // every Diagram in the process, not to the Windows clipboard that MindFusion uses.
            var nodes = Selection.Nodes;
            if (nodes.Count == 0) return false;
            var map = new Dictionary<DiagramNode, DiagramNode>();
            var copy = new List<DiagramItem>();
            foreach (var n in nodes)
            {
                var c = (DiagramNode)n.Clone(true);
                map[n] = c;
                copy.Add(c);
            }
            foreach (var l in Selection.Items.OfType<DiagramLink>().Concat(Links).Distinct())
                if (l.Origin != null && l.Destination != null && map.ContainsKey(l.Origin) && map.ContainsKey(l.Destination))
                {
                    var c = (DiagramLink)l.Clone(true);
                    c.Origin = map[l.Origin]; c.Destination = map[l.Destination];
                    copy.Add(c);
                }
            _Clipboard = copy;
            return true;
        }

        public bool PasteFromClipboard(Vector offset) => PasteFromClipboard(offset, true);

        /// <summary>Adds fresh clones of the copied items, moved by <paramref name="offset"/>, and selects them.</summary>
        public bool PasteFromClipboard(Vector offset, bool select)
        {
            if (_Clipboard.Count == 0) return false;
            var map = new Dictionary<DiagramNode, DiagramNode>();
            if (select) Selection.Clear();
            foreach (var n in _Clipboard.OfType<DiagramNode>())
            {
                var c = (DiagramNode)n.Clone(true);
                c.Bounds = new Rect(n.Bounds.X + offset.X, n.Bounds.Y + offset.Y, n.Bounds.Width, n.Bounds.Height);
                map[n] = c;
                Nodes.Add(c);
                if (select) Selection.AddItem(c);
                NodePasted?.Invoke(this, new NodeEventArgs(c));
            }
            foreach (var l in _Clipboard.OfType<DiagramLink>())
            {
                var c = (DiagramLink)l.Clone(true);
                c.Origin = map[l.Origin]; c.Destination = map[l.Destination];
                c.ControlPoints.Clear();
                c.ControlPoints.AddRange(l.ControlPoints.Select(p => p + offset));
                Links.Add(c);
                if (select) Selection.AddItem(c);
            }
            return true;
        }

        /// <summary>Prints the diagram control with the system print dialog.</summary>
        public void Print()
        {
            var dlg = new PrintDialog();
            if (dlg.ShowDialog() == true)
                dlg.PrintVisual(this, "Diagram");
        }

        public virtual void SaveToXml(XmlDocument document)
        {
            document.RemoveAll();
            var root = document.CreateElement("Diagram");
            document.AppendChild(root);
            var context = new XmlPersistContext(this, document, 1);
            var nodesEl = document.CreateElement("Nodes");
            var linksEl = document.CreateElement("Links");
            root.AppendChild(nodesEl);
            root.AppendChild(linksEl);
            var nodes = Nodes.ToList();
            foreach (var n in nodes)
                nodesEl.AppendChild(WriteItem(n, "Node", context));
            foreach (var l in Links)
            {
                var el = WriteItem(l, "Link", context);
                el.SetAttribute("Origin", nodes.IndexOf(l.Origin).ToString());
                el.SetAttribute("Destination", nodes.IndexOf(l.Destination).ToString());
                linksEl.AppendChild(el);
            }
        }

        private static XmlElement WriteItem(DiagramItem item, string tag, XmlPersistContext context)
        {
            var el = context.XmlDocument.CreateElement(tag);
            el.SetAttribute("Class", item.GetType().AssemblyQualifiedName);
            item.SaveToXml(el, context);
            return el;
        }

        public virtual void LoadFromXml(XmlDocument document)
        {
            var root = document.DocumentElement ?? throw new XmlException("No diagram element");
            Links.Clear();
            Nodes.Clear();
            var context = new XmlPersistContext(this, document, 1);
            var nodes = new List<DiagramNode>();
            foreach (XmlElement el in root.SelectNodes("Nodes/Node"))
            {
                var node = (DiagramNode)ReadItem(el, context);
                nodes.Add(node);
                Nodes.Add(node);
            }
            foreach (XmlElement el in root.SelectNodes("Links/Link"))
            {
                var link = (DiagramLink)ReadItem(el, context);
                link.Origin = nodes[int.Parse(el.GetAttribute("Origin"))];
                link.Destination = nodes[int.Parse(el.GetAttribute("Destination"))];
                Links.Add(link);
            }
        }

        private DiagramItem ReadItem(XmlElement el, XmlPersistContext context)
        {
            var type = Type.GetType(el.GetAttribute("Class"), throwOnError: true);
            var item = (DiagramItem)Activator.CreateInstance(type, nonPublic: true);
            item.Parent = this;
            item.LoadFromXml(el, context);
            return item;
        }
    }

    /// <summary>Writes and reads item values as child elements of an item's XML element.</summary>
    public class XmlPersistContext
    {
        private static readonly System.Globalization.CultureInfo Inv = System.Globalization.CultureInfo.InvariantCulture;

        public XmlPersistContext(Diagram diagram, XmlDocument document) : this(diagram, document, 1) { }

        public XmlPersistContext(Diagram diagram, XmlDocument document, int fileVersion)
        {
            Diagram = diagram; XmlDocument = document; FileVersion = fileVersion;
        }

        public Diagram Diagram { get; }
        public XmlDocument XmlDocument { get; }
        public int FileVersion { get; }

        public XmlElement WriteString(string value, string name, XmlElement parent)
        {
            var el = XmlDocument.CreateElement(name);
            if (value != null) el.InnerText = value;
            else el.SetAttribute("null", "1");
            parent.AppendChild(el);
            return el;
        }

        public XmlElement WriteInt(int value, string name, XmlElement parent) => WriteString(value.ToString(Inv), name, parent);
        public XmlElement WriteLong(long value, string name, XmlElement parent) => WriteString(value.ToString(Inv), name, parent);
        public XmlElement WriteDouble(double value, string name, XmlElement parent) => WriteString(value.ToString("R", Inv), name, parent);
        public XmlElement WriteBool(bool value, string name, XmlElement parent) => WriteString(value ? "true" : "false", name, parent);
        public XmlElement WriteEnum(object value, string name, XmlElement parent) => WriteString(Convert.ToInt32(value).ToString(Inv), name, parent);
        public XmlElement WriteRect(Rect value, string name, XmlElement parent) => WriteString(value.ToString(Inv), name, parent);

        private static XmlElement Child(string name, XmlElement parent) => parent.SelectSingleNode(name) as XmlElement;

        public string ReadString(string name, XmlElement parent)
        {
            var el = Child(name, parent);
            return el == null || el.GetAttribute("null") == "1" ? null : el.InnerText;
        }

        public int ReadInt(string name, XmlElement parent) => int.TryParse(ReadString(name, parent), System.Globalization.NumberStyles.Integer, Inv, out int v) ? v : 0;
        public long ReadLong(string name, XmlElement parent) => long.TryParse(ReadString(name, parent), System.Globalization.NumberStyles.Integer, Inv, out long v) ? v : 0;
        public double ReadDouble(string name, XmlElement parent) => double.TryParse(ReadString(name, parent), System.Globalization.NumberStyles.Float, Inv, out double v) ? v : 0;
        public bool ReadBool(string name, XmlElement parent) => ReadString(name, parent) == "true";
        public Rect ReadRect(string name, XmlElement parent) { string s = ReadString(name, parent); return string.IsNullOrEmpty(s) ? Rect.Empty : Rect.Parse(s); }

        /// <summary>Reads an enum written by WriteEnum; the caller casts the result to its enum type.</summary>
        public int ReadEnum(string name, XmlElement parent)
        {
            return ReadInt(name, parent);
        }
    }
}
