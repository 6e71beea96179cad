/*
 * Replaces MindFusion's link creation while the user draws. Every drawn link becomes a
 * StateMachineLink with its own black StructureData, named and typed after StateMachineLink, and
 * an ActionData of the same type.
 */
using DrawControl.Blocks;
using MindFusion.Diagramming.Wpf;
using MindFusion.Diagramming.Wpf.Behaviors;
using System.Windows.Media;

namespace DrawControl.Links
{
    public class StateMachineDrawLinksBehavior : DrawLinksBehavior
    {
        protected internal StateMachineDrawLinksBehavior(InteractionTarget interactionTarget) : base(interactionTarget) { }

        protected override DiagramLink CreateLink()
        {
            StructureData sData = new StructureData()//initialize new s data for the drawn link
            {
                Type = StateMachineLink.Type,
                DefaultName = StateMachineLink.Name,
                Name = StateMachineLink.Name,
                Color = Colors.Black
            };
            // Passing both data objects runs the full constructor, so the drawn link gets its
            // label and style at once.
            return new StateMachineLink(new ActionData()
                { Type = StateMachineLink.Type }, sData);
        }
    }
}
