/*
 * Specializes the base diagram view for subsystems. Both constructors attach subsystem event and
 * context-menu handlers, and panning is made the default mouse behavior.
 */
using DrawControl.DiagramContextMenu;
using DrawControl.DiagramEventHandlers;
using DrawControl.Models.Diagrams;
using MindFusion.Diagramming.Wpf;

namespace DrawControl.Views.Diagrams
{
    public class SubsystemDiagramV: BaseDiagramV
    {
        public SubsystemDiagramV() : base()
        {
            EventsHandler = new SubsystemDiagramEventsHandler(this);
            ContextMenuManager = new SubsystemContextMenuManager(this);
        }

        public SubsystemDiagramV(SubsystemDiagramM diagramM) : base(diagramM)
        {
            EventsHandler = new SubsystemDiagramEventsHandler(this);
            ContextMenuManager = new SubsystemContextMenuManager(this);
        }

        protected override void SetGeneralProperties()
        {
            base.SetGeneralProperties();
            // Set during base construction, so mouse drags pan the view instead of creating items.
            Behavior = Behavior.Pan;
        }
    }
}
