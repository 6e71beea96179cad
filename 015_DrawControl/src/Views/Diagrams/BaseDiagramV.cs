/*
 * Forms the common base of the MindFusion diagram views. It exposes the attached diagram as a
 * BaseDiagramM, sends Copy and Paste commands to that model, and applies shared drop and panning
 * settings. Subclasses assign EventsHandler and ContextMenuManager in their own constructors after
 * the base constructor has run, and they may extend SetGeneralProperties. Two zoom helpers reset
 * the zoom to 100, either around the visible centre or at scroll position zero.
 */
using MindFusion.Diagramming.Wpf;
using DrawControl.Links;
using DrawControl.Models.Diagrams;
using QualaTix;
using PCSuiteCommons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using MindFusion.Diagramming.Wpf.Behaviors;
using DrawControl.DiagramContextMenu;
using DrawControl.DiagramEventHandlers;
using DrawControl.Models;

namespace DrawControl.Views.Diagrams
{
    public abstract class BaseDiagramV : DiagramView
    {
        public BaseDiagramM? DiagramM
        {
            get
            {
                // Null when the attached diagram is not a BaseDiagramM.
                return Diagram as BaseDiagramM;
            }
        }

        public string SchemeAxis
        {
            get
            {
                // Falls back to an empty string when there is no BaseDiagramM model.
                return DiagramM?.SchemeAxis ?? string.Empty;
            }
        }


        public BaseDiagramEventsHandler EventsHandler { get; protected set; }
        public BaseContextMenuManager ContextMenuManager { get; protected set; }


        public BaseDiagramV() : base()
        {
            SetGeneralProperties();
        }

        public BaseDiagramV(BaseDiagramM diagramM) : base()
        {
            Diagram = diagramM;

            // Copy and Paste commands routed to this view, such as Ctrl+C and Ctrl+V, are handled
            // by the model rather than by the view.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, (sender, args) =>
            {
                DiagramM.Copy();
            }));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, (sender, args) =>
            {
                DiagramM.TryPaste();
            }));

            // SetGeneralProperties is virtual, so a subclass override runs here, before the
            // subclass constructor body sets its handlers.
            SetGeneralProperties();
        }


        protected virtual void SetGeneralProperties()
        {
            HorizontalDropAlignment = HorizontalAlignment.Center;
            VerticalDropAlignment = VerticalAlignment.Center;
            MiddleButtonActions = MouseButtonActions.Pan;
        }

        #region Methods
        public void ZoomTo100()
        {
            // Keeps the visible centre fixed: a viewport 800 wide scrolled to 200 gives middleX =
            // 400 + 200 = 600.
            double middleX = Viewport.Width / 2 + ScrollX;
            double middleY = Viewport.Height / 2 + ScrollY;

            SetZoomFactor(100, new Point(middleX, middleY));
        }
        public void ZoomTo100Origin()
        {
            // Unlike ZoomTo100, this also sets both scroll offsets to zero, so the previous view
            // position is lost.
            ZoomFactor = 100d;
            ScrollX = 0;
            ScrollY = 0;
        }
        #endregion Methods
    }
}
