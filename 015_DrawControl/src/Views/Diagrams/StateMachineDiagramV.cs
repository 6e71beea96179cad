/*
 * Specializes the base diagram view for state machines. Both constructors attach state-machine
 * event and context-menu handlers, and the general setup adds a custom link-drawing behavior.
 */
using DrawControl.DiagramContextMenu;
using DrawControl.DiagramEventHandlers;
using DrawControl.Links;
using DrawControl.Models.Diagrams;
using MindFusion.Diagramming.Wpf;
using MindFusion.Diagramming.Wpf.Behaviors;

namespace DrawControl.Views.Diagrams
{
    public class StateMachineDiagramV : BaseDiagramV
    {
        public StateMachineDiagramV() : base()
        {
            EventsHandler = new StateMachineDiagramEventHandler(this);
            ContextMenuManager = new StateMachineContextMenuManager(this);
        }

        public StateMachineDiagramV(StateMachineDiagramM diagramM) : base(diagramM)
        {
            EventsHandler = new StateMachineDiagramEventHandler(this);
            ContextMenuManager = new StateMachineContextMenuManager(this);
        }

        protected override void SetGeneralProperties()
        {
            base.SetGeneralProperties();
            // Runs during base construction, so the custom behavior is in place before either
            // constructor here assigns its handlers.
            CustomBehavior = new StateMachineDrawLinksBehavior(this);
        }
    }
}
