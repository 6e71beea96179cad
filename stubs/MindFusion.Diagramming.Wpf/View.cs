// Stand-in for the MindFusion WPF diagramming library: DiagramView, behaviours, commands and event
// arguments, written for this project from its callers. The view is a content control that shows
// its Diagram and keeps zoom and scroll values; behaviours and commands hold what their callers set.
// NodeListView is a list box whose selected node can be dragged onto a Diagram.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MindFusion.Diagramming.Wpf.Behaviors;
using MindFusion.Diagramming.Wpf.Commands;

namespace MindFusion.Diagramming.Wpf
{
    public enum Behavior { Modify, DrawShapes, DrawLinks, LinkShapes, Pan, Selection, DoNothing, Handler, Custom }
    public enum MouseButtonActions { None, Select, Pan, Zoom, Cancel }
    public enum MouseButton { Left, Middle, Right }

    /// <summary>The control that behaviours act on.</summary>
    public abstract class InteractionTarget : ContentControl { }

    public class DiagramView : InteractionTarget
    {
        private Diagram _Diagram;
        private double _ZoomFactor = 100;

        public Diagram Diagram
        {
            get => _Diagram;
            set { _Diagram = value; Content = value; }
        }

        public double ZoomFactor
        {
            get => _ZoomFactor;
            set
            {
                if (value <= 0 || value == _ZoomFactor) return;
                _ZoomFactor = value;
                LayoutTransform = new ScaleTransform(value / 100, value / 100);
                ZoomFactorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler ZoomFactorChanged;

        /// <summary>Zooms so that <paramref name="pivot"/> (diagram units) stays where it is in the viewport.</summary>
        public void SetZoomFactor(double zoomFactor, Point pivot)
        {
            double old = ZoomFactor;
            ZoomFactor = zoomFactor;
            ScrollX = Math.Max(0, pivot.X - (pivot.X - ScrollX) * old / zoomFactor);
            ScrollY = Math.Max(0, pivot.Y - (pivot.Y - ScrollY) * old / zoomFactor);
        }

        public double ScrollX { get; set; }
        public double ScrollY { get; set; }

        /// <summary>The visible part of the diagram, in diagram units.</summary>
        public Rect Viewport => new Rect(ScrollX, ScrollY, ActualWidth * 100 / ZoomFactor, ActualHeight * 100 / ZoomFactor);

        public Behavior Behavior { get; set; } = Behavior.Modify;
        public BehaviorBase CustomBehavior { get; set; }
        public HorizontalAlignment HorizontalDropAlignment { get; set; }
        public VerticalAlignment VerticalDropAlignment { get; set; }
        public MouseButtonActions MiddleButtonActions { get; set; }

        /// <summary>The item whose text is being edited in place, or null.</summary>
        public DiagramItem EditedItem { get; private set; }

        public void BeginEdit(DiagramItem item) => EditedItem = item;

        public void CloseToolTip() => ToolTip = null;
    }

    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(DiagramItem item) { Item = item; }
        public DiagramItem Item { get; }
    }

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(DiagramNode node) { Node = node; }
        public NodeEventArgs(DiagramNode node, Point mousePosition, MouseButton mouseButton) : this(node) { MousePosition = mousePosition; MouseButton = mouseButton; }
        public DiagramNode Node { get; }
        public Point MousePosition { get; }
        public MouseButton MouseButton { get; }
    }

    public class NodeValidationEventArgs : EventArgs
    {
        public NodeValidationEventArgs(DiagramNode node) { Node = node; }
        public DiagramNode Node { get; }
        public bool Cancel { get; set; }
    }

    public class LinkEventArgs : EventArgs
    {
        public LinkEventArgs(DiagramLink link) { Link = link; }
        public LinkEventArgs(DiagramLink link, Point mousePosition, MouseButton mouseButton) : this(link) { MousePosition = mousePosition; MouseButton = mouseButton; }
        public DiagramLink Link { get; }
        public Point MousePosition { get; }
        public MouseButton MouseButton { get; }
    }

    public class LinkValidationEventArgs : EventArgs
    {
        public LinkValidationEventArgs(DiagramNode node, int anchorIndex, DiagramLink link) { Node = node; AnchorIndex = anchorIndex; Link = link; }
        public DiagramNode Node { get; }
        public int AnchorIndex { get; }
        public DiagramLink Link { get; }
        public bool Cancel { get; set; }
    }

    public class DiagramEventArgs : EventArgs
    {
        public DiagramEventArgs(Point mousePosition, MouseButton mouseButton) { MousePosition = mousePosition; MouseButton = mouseButton; }
        public Point MousePosition { get; }
        public MouseButton MouseButton { get; }
    }

    public class InPlaceEditEventArgs : EventArgs
    {
        public InPlaceEditEventArgs(DiagramItem item, FrameworkElement editControl) { Item = item; EditControl = editControl; }
        public DiagramItem Item { get; }
        public FrameworkElement EditControl { get; }
        public DiagramNode Node => Item as DiagramNode;
        public DiagramLink Link => Item as DiagramLink;
    }

    public class DrawAnchorPointEventArgs : EventArgs
    {
        public DrawAnchorPointEventArgs(DrawingContext graphics, Point location, DiagramNode node, AnchorPattern pattern, int index)
        {
            Graphics = graphics; Location = location; Node = node; AnchorPattern = pattern; AnchorIndex = index;
        }
        public DrawingContext Graphics { get; }
        public Point Location { get; }
        public DiagramNode Node { get; }
        public AnchorPattern AnchorPattern { get; }
        public int AnchorIndex { get; }
        public AnchorPoint AnchorPoint => AnchorPattern?.Points[AnchorIndex];
    }

    public class UndoEventArgs : EventArgs
    {
        public UndoEventArgs(Command command) { Command = command; }
        public Command Command { get; }
    }
}

namespace MindFusion.Diagramming.Wpf.Behaviors
{
    public abstract class BehaviorBase
    {
        protected BehaviorBase(InteractionTarget target) { Target = target; }
        public InteractionTarget Target { get; }
    }

    /// <summary>Draws links between nodes; CreateLink makes the link object for a new drag.</summary>
    public class DrawLinksBehavior : BehaviorBase
    {
        protected internal DrawLinksBehavior(InteractionTarget target) : base(target) { }
        protected virtual DiagramLink CreateLink() => new DiagramLink((Target as DiagramView)?.Diagram);
    }
}

namespace MindFusion.Diagramming.Wpf.Commands
{
    /// <summary>An undoable action run through Diagram.ExecuteCommand.</summary>
    public abstract class Command
    {
        protected Command(string title) { Title = title; }
        public string Title { get; }
        protected abstract void Execute(bool undoEnabled);
        protected abstract void Undo();
        protected abstract void Redo();
        internal void ExecuteInternal(bool undoEnabled) => Execute(undoEnabled);
        internal void UndoInternal() => Undo();
        internal void RedoInternal() => Redo();
    }
}

namespace MindFusion.Diagramming.Wpf
{
    /// <summary>A palette of nodes; each node's caption is an attached Label value.</summary>
    public class NodeListView : ListBox
    {
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.RegisterAttached("Label", typeof(string), typeof(NodeListView), new PropertyMetadata(null));

        public static void SetLabel(DependencyObject node, string label) => node.SetValue(LabelProperty, label);
        public static string GetLabel(DependencyObject node) => (string)node.GetValue(LabelProperty);

        /// <summary>Moving the mouse with the left button down drags the selected node; a Diagram it is dropped on adds a clone of it.</summary>
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && SelectedItem is DiagramNode node)
                DragDrop.DoDragDrop(this, new DataObject(typeof(DiagramNode), node), DragDropEffects.Copy);
        }
    }
}
