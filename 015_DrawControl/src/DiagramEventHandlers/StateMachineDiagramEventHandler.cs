/*
 * Applies state machine rules on top of the base handlers. Only blocks of the State Machine
 * category may be created, and state machine blocks themselves are removed. New state machine
 * links get a priority from their origin state and are then routed. Removal of states and state
 * variables is forwarded to the model's callbacks, and double clicking a link hands it to the
 * link's own handler.
 */
using DrawControl.Blocks;
using DrawControl.Blocks.Ports.Blocks;
using DrawControl.Blocks.StateMachine;
using DrawControl.Interfaces;
using DrawControl.Links;
using DrawControl.Models.Diagrams;
using DrawControl.Views.Diagrams;
using MindFusion.Diagramming.Wpf;

namespace DrawControl.DiagramEventHandlers
{
	public class StateMachineDiagramEventHandler : BaseDiagramEventsHandler
	{
		public StateMachineDiagramEventHandler(StateMachineDiagramV diagramV) : base(diagramV)
		{
			this.DiagramM.LinkDoubleClicked += this.OnLinkDoubleClicked;

			this.DiagramM.LinkCreated += this.DiagramM_LinkCreated;
		}

		protected override void OnItemRemoved(object sender, ItemEventArgs e)
		{
			base.OnItemRemoved(sender, e);

			//DrawPorts is called on SubsystemMask set, but if state is removed and then added, ports are duplicated
			//so handle that by linking state and stateVariable removing to diagram eventhandler
			if (e.Item is StateBlock stateBlock)
			{
				(this.DiagramM as StateMachineDiagramM).StateBlockRemoved?.Invoke(stateBlock);
			}
			else if (e.Item is StateVariablePortBlock stateVariableBlock)
			{
				(this.DiagramM as StateMachineDiagramM).StateVariableBlockRemoved?.Invoke(stateVariableBlock);
			}
		}

		private void DiagramM_LinkCreated(object sender, LinkEventArgs e)
		{
			// While a file is read, loaded links keep their stored priority and route.
			if (DCControl.IsReadingFile)
			{
				return;
			}

			if (e.Link is StateMachineLink smLink)
			{
				if (smLink.Origin is StateBlock originState)
				{
					// Takes the lowest priority still free on the origin state, passing the new
					// link to GetLowestAvailablePriority.
					smLink.Priority = originState.GetLowestAvailablePriority(smLink);
				}

				smLink.Route();
			}
		}

		protected void OnLinkDoubleClicked(object sender, LinkEventArgs e) => (e.Link as IDoubleClickableItem).OnDoubleClick(this.DiagramV);

		protected override void OnNodeCreated(object sender, NodeEventArgs e)
		{
			var block = e.Node as BaseBlock;
			// Nodes that are not a BaseBlock, such as text blocks, skip the category check.
			if (block != null && block.SData.Category != "State Machine")
			{
				this.DiagramM.Nodes.Remove(e.Node);

				//Canceling the action here is not enough because our added blocks will be recreated whenever
				//OpenSaveBlocksDCControl is loaded, so we need to manually remove the item
				return;
			}

			// Even after passing the category check, a state machine block is removed, so no state
			// machine is created inside this diagram.
			if (e.Node is StateMachineBlock)
			{
				this.DiagramM.Nodes.Remove(e.Node);

				return;
			}

			base.OnNodeCreated(sender, e);
		}
	}
}
