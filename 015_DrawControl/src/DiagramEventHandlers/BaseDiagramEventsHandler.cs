/*
 * Wires a diagram view and its model to handlers for canvas input and for items that enter or
 * leave the diagram. The constructor subscribes each handler once, so subclasses change behaviour
 * by overriding the virtual methods and usually calling the base. Two flags carry state between
 * events. The drag flag is set on DragEnter and read in OnItemAdded. The paste flag is set in
 * OnNodePasted and then read and cleared in OnNodeCreated, which also runs for pastes. Names,
 * scheme IDs, To/From link names and port data are assigned when items are added or created, and
 * released when they are removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrawControl.Blocks;
using DrawControl.Interfaces;
using DrawControl.Models.Diagrams;
using DrawControl.Views.Diagrams;
using GeneralServices;
using MindFusion.Diagramming.Wpf;
using DrawControl.Modes.General;
using DrawControl.Services;

namespace DrawControl.DiagramEventHandlers
{
	public abstract class BaseDiagramEventsHandler
	{
		protected readonly BaseDiagramV DiagramV;

		/// <summary>
		/// Set when a drag enters the view. It is cleared on DragLeave or at the end of OnItemAdded
		/// when no file is being read. A subsystem block added while it is true is passed to
		/// OnCreatedSavedSubsystem.
		/// </summary>
		protected bool _NodeCreatedIsFromDrag = false;
		/// <summary>
		/// Set by OnNodePasted and cleared by OnNodeCreated for the same pasted node, so a paste
		/// keeps the existing selection instead of clearing it.
		/// </summary>
		protected bool _NodeCreatedIsFromPaste = false;

		protected BaseDiagramM DiagramM => this.DiagramV.DiagramM;

		protected IHierarchical ParentH => this.DiagramM.ParentH;

		protected string SchemeAxis => this.DiagramM.SchemeAxis;

		/// <summary>
		/// Tune mode is looked up for this scheme axis on every read. While it holds, node creation
		/// is cancelled and created nodes are removed.
		/// </summary>
		protected bool InTuneMode => DCModeManager.Instance.IsTuneMode(this.SchemeAxis);

		public BaseDiagramEventsHandler(BaseDiagramV diagramV)
		{
			this.DiagramV = diagramV;

			this.AttachEvents();
		}

		private void AttachEvents()
		{
			this.DiagramV.PreviewMouseWheel += this.OnMouseWheel;

			this.DiagramV.PreviewKeyDown += this.OnPreviewKeyDown;

			this.DiagramM.NodeDeleting += this.OnNodeDeleting;

			this.DiagramM.EnterInplaceEditMode += this.OnEnterInplaceEditMode;
			this.DiagramM.LeaveInplaceEditMode += this.OnLeaveInplaceEditMode;

			this.DiagramM.NodeClicked += this.OnNodeClicked;
			this.DiagramM.LinkClicked += this.OnLinkClicked;

			this.DiagramM.NodePasted += this.OnNodePasted;
			// Subscribed after OnNodePasted, and handlers run in subscription order, so the paste
			// flag is already set when OnNodeCreated handles the pasted node.
			this.DiagramM.NodePasted += this.OnNodeCreated;

			this.DiagramM.NodeDoubleClicked += this.OnNodeDoubleClicked;
			this.DiagramM.NodeCreated += this.OnNodeCreated;

			this.DiagramM.NodeCreating += this.OnNodeCreating;

			this.DiagramM.NodeModified += this.OnNodeModified;

			this.DiagramM.DoubleClicked += this.OnDoubleClicked;

			this.DiagramM.Clicked += this.OnClicked;

			this.DiagramM.ValidateAnchorPoint += this.OnValidateAnchorPoint;

			this.DiagramM.ItemAdded += this.OnItemAdded;
			this.DiagramM.ItemRemoved += this.OnItemRemoved;

			this.DiagramM.NodeModifying += this.OnNodeModifying;

			this.DiagramV.PreviewMouseRightButtonDown += this.OnPreviewMouseRightButtonDown;

			this.DiagramM.DrawAnchorPoint += this.OnDrawAnchorPoint;

			this.DiagramV.DragLeave += this.OnDragLeave;
			this.DiagramV.DragEnter += this.OnDragEnter;
		}

		/// <summary>
		/// Pairs with OnEnterInplaceEditMode, which blanks the node text. A node whose edit ends
		/// with an empty text box is removed, so a text block made by double clicking and left
		/// blank does not stay.
		/// </summary>
		protected virtual void OnLeaveInplaceEditMode(object sender, InPlaceEditEventArgs e)
		{
			this.DiagramM.IsEditingInplace = false;

			if (e.Node != null)
			{
				var textBox = e.EditControl as TextBox;

				if (textBox != null && string.IsNullOrEmpty(textBox.Text))
				{
					this.DiagramM.Nodes.Remove(e.Node);
				}
			}
		}

		protected virtual void OnDragEnter(object sender, DragEventArgs e)
		{
			this._NodeCreatedIsFromDrag = true;
		}

		protected virtual void OnDragLeave(object sender, DragEventArgs e)
		{
			this._NodeCreatedIsFromDrag = false;
		}

		protected virtual void OnDrawAnchorPoint(object sender, DrawAnchorPointEventArgs e)
		{
			AnchorPointPainter.DrawAnchorPoint(e, e.Node as BaseBlock);
		}

		protected virtual void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Stored in view coordinates, taken when the button goes down and before the model
			// raises its click events.
			this.DiagramM.LastRightClickPosition = Mouse.GetPosition(this.DiagramV);
		}

		protected virtual void OnNodeModifying(object sender, NodeValidationEventArgs e)
		{
			// Raised repeatedly while a node is being moved or resized, so the foreground is
			// redrawn during the interaction and not only at its end.
			this.DiagramM.InvalidateForeground();
		}

		protected virtual void OnItemRemoved(object sender, ItemEventArgs e)
		{
			// Releases the IDs and link bookkeeping held by the removed item and by everything
			// nested inside it. Dummy blocks are skipped because their IDs come from
			// GetIDForDummyBlock, not from the scheme manager.
			SchemeIDManager schemeIDManager = IDManager.Instance.GetSchemeIDManager(this.SchemeAxis);

			//if removed item is composite, check that there aren't any action blocks inside and
			//check that there aren't any actionDataHolders in its content;
			//it works for both actionDataHolders and non actionDataHolders because GetAllDescendantItemsOfType will
			//also find the content of a holder block
			if (e.Item is IHierarchical hItem)
			{
				foreach (IActionDataHolder actionDataHolder in hItem.GetAllDescendantItemsOfType<IActionDataHolder>())
				{
					if (!actionDataHolder.AData.IsDummyBlock)
					{
						schemeIDManager.ReleaseID(actionDataHolder.AData.ID);
					}
				}

				// Nested To and From blocks are unregistered directly here. A To or From block
				// removed on its own goes through OnToBlockDeleted or OnFromBlockDeleted below.
				ToFromSchemeData toFromSchemeData = ToFromMngr.Instance.GetSchemeData(this.SchemeAxis);

				foreach (ToBlock toBlock in hItem.GetAllDescendantItemsOfType<ToBlock>())
				{
					toFromSchemeData.RemoveToBlock(toBlock);
				}

				foreach (FromBlock fromBlock in hItem.GetAllDescendantItemsOfType<FromBlock>())
				{
					toFromSchemeData.RemoveFromBlock(fromBlock);
				}
			}

			IActionDataHolder actionDataHolder1 = e.Item as IActionDataHolder;

			if (actionDataHolder1 != null)
			{
				var toBlock = e.Item as ToBlock;
				if (toBlock != null)
				{
					ToFromMngr.Instance.OnToBlockDeleted(toBlock, this.SchemeAxis);
				}

				var fromBlock = e.Item as FromBlock;
				if (fromBlock != null)
				{
					ToFromMngr.Instance.OnFromBlockDeleted(fromBlock, this.SchemeAxis);
				}

				if (!actionDataHolder1.AData.IsDummyBlock)
				{
					schemeIDManager.ReleaseID(actionDataHolder1.AData.ID);
				}
			}

			// Keeps the ParentH port list in step with the port blocks on the diagram;
			// OnNodeCreated adds the matching entry.
			var portBlock = e.Item as Blocks.Ports.Blocks.BasePortBlock;

			if (portBlock != null)
			{
				this.ParentH.RemovePortData(portBlock.PortData);
			}
		}

		protected virtual void OnItemAdded(object sender, ItemEventArgs e)
		{
			// Runs for every added item, including while a file is being read. In that case names,
			// IDs and link names stay as loaded; only the hierarchy refresh and the subsystem port
			// fix-up run.
			bool readingFile = DCControl.IsReadingFile; //caching for more speed
			FrameworkElement element = e.Item as FrameworkElement;

			if (e.Item is IStructureDataHolder dataHolderS && !readingFile)
			{
				dataHolderS.SData.Name = ItemsNameManager.FindUniqueName(dataHolderS, this.DiagramM);
			}

			if (e.Item is IActionDataHolder dataHolderA && !readingFile)
			{
				if (dataHolderA.AData.IsDummyBlock)
				{
					dataHolderA.AData.ID = IDManager.Instance.GetIDForDummyBlock(); //here ID refresh must not be blocked
				}
				else
				{
					// Non-dummy action blocks get an ID from the model, while dummy blocks above
					// always take a fresh dummy ID.
					this.DiagramM.FindUniqueIDForNewItem(dataHolderA);
				}
			}

			// Re-derives the children's down-sampling and implied enable state after every add, so
			// a new item picks up its parent's settings at once.
			this.ParentH.RefreshChildsDownSamplingProperties();
			this.ParentH.RefreshChildsImpliedEnableState();

			// For an added subsystem, each port block at any depth gets the ParentH of the diagram
			// that directly contains it, not the ParentH of this diagram.
			if ((element as Blocks.Subsystem.SubsystemBlock) is Blocks.Subsystem.SubsystemBlock subsystemBlock)
			{
				if (this._NodeCreatedIsFromDrag)
				{
					(DiagramM as Models.Diagrams.SubsystemDiagramM).OnCreatedSavedSubsystem(subsystemBlock);
				}

				//refresh all nested ParentH
				foreach ((Blocks.Ports.Blocks.BasePortBlock portBlock, BaseDiagramM parentDiagram) in subsystemBlock.GetAllDescendantItemsOfTypeWithParent<Blocks.Ports.Blocks.BasePortBlock>())
				{
					portBlock.ParentH = parentDiagram.ParentH;
				}
			}

			if (readingFile)
			{
				// The early return also leaves the drag flag unchanged while a file is read.
				return;
			}

			if (e.Item is ToBlock toBlock)
			{
				// A To block always receives a new unique link name, while a From block attaches
				// to the first existing link name the manager finds for it.
				toBlock.LinkName = ToFromMngr.Instance.FindNewUniqueLinkName(this.SchemeAxis, toBlock);
			}

			if (e.Item is FromBlock fromBlock)
			{
				fromBlock.LinkName = ToFromMngr.Instance.FindFirstLinkForFromBlock(this.SchemeAxis, fromBlock);
			}

			// Cleared after the first add that is not from a file, so only the first item added
			// after a drag enters counts as dragged in.
			this._NodeCreatedIsFromDrag = false;
		}

		protected virtual void OnNodePasted(object sender, NodeEventArgs e)
		{
			this._NodeCreatedIsFromPaste = true;

			//this.DiagramM.AddNode is triggered AFTER OnNodePasted event so the previous custom code must delete the clone node
			if (e.Node is Blocks.Properties.BasePropertiesBlock)
			{
				// The node is not yet in the diagram here. Removing it stops a properties block
				// clone from ever being added.
				this.DiagramM.Nodes.Remove(e.Node);
			}

			//in and out blocks are registered in their own port infos, but copies aren't, so delete the holder
			if (e.Node is Blocks.Ports.Blocks.BasePortBlock clonePortBlock && this.ParentH.IsRoot)
			{
				// Only at the root. In a nested diagram the pasted port block stays and goes
				// through OnNodeCreated like a created node.
				this.DiagramM.Nodes.Remove(e.Node);
				this.ParentH.RemovePortData(clonePortBlock.PortData);
			}
		}

		protected virtual void OnLinkClicked(object sender, LinkEventArgs e)
		{
			// A right click opens the node menu only when the link is already selected; a right
			// click on an unselected link shows nothing here.
			if (e.MouseButton == MindFusion.Diagramming.Wpf.MouseButton.Right)
			{
				if (this.DiagramM.Selection.Links.Contains(e.Link))
				{
					this.DiagramV.ContextMenuManager.ShowContextMenu(isNode: true);
				}
			}
		}

		protected virtual void OnClicked(object sender, DiagramEventArgs e)
		{
			if (e.MouseButton == MindFusion.Diagramming.Wpf.MouseButton.Right)
			{
				this.DiagramV.ContextMenuManager.ShowContextMenu(isNode: false);
			}
		}

		protected virtual void OnNodeClicked(object sender, NodeEventArgs e)
		{
			if (e.MouseButton == MindFusion.Diagramming.Wpf.MouseButton.Right)
			{
				if (this.DiagramM.Selection.Nodes.Contains(e.Node))
				{
					// Remembered only for a selected node, so the context menu acts on the node
					// that was right clicked.
					this.DiagramM.LastNodeRightClicked = e.Node;

					this.DiagramV.ContextMenuManager.ShowContextMenu(isNode: true);
				}
			}
		}

		protected virtual void OnNodeCreating(object sender, NodeValidationEventArgs e)
		{
			if (InTuneMode)
			{
				// Cancelling covers interactive creation. Nodes that still arrive through
				// NodeCreated or NodePasted are removed in OnNodeCreated.
				e.Cancel = true;
			}
		}

		protected virtual void OnEnterInplaceEditMode(object sender, InPlaceEditEventArgs e)
		{
			this.DiagramM.IsEditingInplace = true;

			if (e.Node != null)
			{
				// Text is cleared before editing, so confirming an empty box makes
				// OnLeaveInplaceEditMode remove the node.
				e.Node.Text = "";

				var textBox = e.EditControl as TextBox;

				if (textBox != null)
				{
					textBox.TextAlignment = TextAlignment.Center;
				}
			}
			else
			{
				// An edit without a node, such as a link edit started by BeginEdit, gets a fixed
				// 80 by 30 editor.
				e.EditControl.Height = 30;
				e.EditControl.Width = 80;
			}
		}

		protected virtual void OnMouseWheel(object sender, MouseWheelEventArgs e)
		{
			// Matches Ctrl alone; Ctrl+Shift falls through to normal scrolling. Each notch
			// multiplies or divides by 1.1, so 100 becomes 110 and then 121, and zooming out
			// divides back through 110 to 100. The event is marked handled even when Delta is
			// zero.
			if (Keyboard.Modifiers == ModifierKeys.Control)
			{
				double zoomFactor = 1.1;

				if (e.Delta > 0)
				{
					this.DiagramV.ZoomFactor *= zoomFactor;
				}
				else if (e.Delta < 0)
				{
					this.DiagramV.ZoomFactor /= zoomFactor;
				}

				e.Handled = true;
			}
		}

		protected virtual void OnNodeDoubleClicked(object sender, NodeEventArgs e)
		{
			this.DiagramV.CloseToolTip();

			if (e.Node is IDoubleClickableItem dItem)
			{
				dItem.OnDoubleClick(this.DiagramV);
			}
		}

		protected virtual void OnNodeCreated(object sender, NodeEventArgs e)
		{
			if (this.InTuneMode)
			{
				this._NodeCreatedIsFromPaste = false;
				this.DiagramM.Nodes.Remove(e.Node);

				return;
			}

			// A paste keeps the selection so that all pasted nodes stay selected together. Any
			// other creation clears it, leaving only the new node selected.
			if (this._NodeCreatedIsFromPaste)
			{
				this._NodeCreatedIsFromPaste = false;
			}
			else
			{
				this.DiagramM.Selection.Clear();
			}

			e.Node.Selected = true;
			var block = e.Node as BaseBlock;

			if (block == null)
			{
				return;
			}

			//those must be called only after item is in the diagram.Items list which doesn't happen on NodeCreating event
			block.SData.Name = ItemsNameManager.FindUniqueName(block, this.DiagramM);

			// ItemCreated receives the diagram the block was created in, and nested items below
			// receive their own containing diagram.
			this.ParentH.ItemCreated?.Invoke(block, this.DiagramM);

			//set all nested subdiagram's parentH properties and invoke ItemCreated on them.
			//if it is a stateMachine's subdiagram, it contains local properties, so it will get them too
			if (block is IHierarchical parent)
			{
				// ToList captures every nested item with its parent diagram before any ItemCreated
				// call runs.
				foreach ((IHierarchical item, BaseDiagramM parentDiagram) in parent.GetAllDescendantItemsOfTypeWithParent<IHierarchical>().ToList())
				{
					this.ParentH.ItemCreated?.Invoke(item as DiagramItem, parentDiagram);
				}

				foreach (IHierarchical localBlock in parent.GetAllLocalItemsOfType<IHierarchical>(false)) //ItemCreated was invoked above
				{
					localBlock.ParentH = parent;
				}
			}

			if (block is Blocks.Ports.Blocks.BasePortBlock portBlock)
			{
				portBlock.ParentH = this.ParentH;
				// InPortBlock gets input port data and every other port block gets output port
				// data. Both are named after the unique name assigned just above.
				var portData = portBlock is Blocks.Ports.Blocks.InPortBlock ? this.ParentH.CreateInputPortData(portBlock.SData.Name) : this.ParentH.CreateOutputPortData(portBlock.SData.Name);
				this.ParentH.AddPortData(portData);
			}

			if (block is Blocks.StateMachine.StateMachineBlock stateMachineBlock)
			{
				// A created state machine brings nested action blocks whose IDs are not refreshed
				// elsewhere in this handler, so each one gets a fresh dummy ID or a unique scheme
				// ID.
				List<IActionDataHolder> actionDataHolders = stateMachineBlock.GetAllDescendantItemsOfType<IActionDataHolder>().ToList();
				SchemeIDManager schemeIDManager = IDManager.Instance.GetSchemeIDManager(this.SchemeAxis);

				foreach (IActionDataHolder actionDataHolder in actionDataHolders)
				{
					if (actionDataHolder.AData.IsDummyBlock)
					{
						actionDataHolder.AData.ID = IDManager.Instance.GetIDForDummyBlock(); //here ID refresh must not be blocked
					}
					else
					{
						this.DiagramM.FindUniqueIDForNewItem(actionDataHolder);
					}
				}
			}
		}

		protected virtual void OnNodeModified(object sender, NodeEventArgs e)
		{
			//properties block must not respond to this event
			if (e.Node is Blocks.Properties.BasePropertiesBlock)
			{
				return;
			}

			if (e.Node is BaseBlock baseBlock)
			{
				baseBlock.DrawPorts();
			}

			// Runs once a move or resize ends. RefreshLinksAnchorPoints is called even when the
			// node is not a BaseBlock, in which case it receives null.
			this.DiagramM.RefreshLinksAnchorPoints(e.Node as BaseBlock);
		}

		protected virtual void OnDoubleClicked(object sender, DiagramEventArgs e)
		{
			if (this.InTuneMode)
			{
				return;
			}

			// Places the new text block so the click lands 65 units in and 20 units down: a click
			// at (300, 200) gives a top-left corner at (235, 180).
			double x = e.MousePosition.X - 100 * 0.65;
			double y = e.MousePosition.Y - 40 * 0.5;

			var item = new DCTextBlock(this.DiagramM, new Point(x, y));

			this.DiagramM.Nodes.Add(item);

			// Starting the edit raises EnterInplaceEditMode. That clears the text, so leaving the
			// box empty removes the block again.
			this.DiagramV.BeginEdit(item);
		}

		protected virtual void OnValidateAnchorPoint(object sender, LinkValidationEventArgs e)
		{
			foreach (DiagramLink incomingLink in e.Node.IncomingLinks)
			{
				// An anchor that is already the destination of an incoming link is rejected, so
				// each anchor takes at most one incoming link. Outgoing links are not checked.
				if (incomingLink.DestinationAnchor == e.AnchorIndex)
				{
					e.Cancel = true;

					return;
				}
			}
		}

		protected virtual void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Only left Ctrl is checked, and Z, Y and D are read from the current keyboard state
			// rather than from e.Key. These shortcuts do not mark the event handled.
			if (Keyboard.IsKeyDown(Key.LeftCtrl))
			{
				if (Keyboard.IsKeyDown(Key.Z))
				{
					this.DiagramM.Undo();
				}
				else if (Keyboard.IsKeyDown(Key.Y))
				{
					this.DiagramM.Redo();
				}
				else if (Keyboard.IsKeyDown(Key.D))
				{
					this.DiagramM.FlipSelected();
				}
			}

			double dx = 0;
			double dy = 0;

			//bounds change is already undoable, there is no need to call the SaveState method
			switch (e.Key)
			{
				// Each arrow key moves the selected nodes by 10 units; Left moves a node at X 120
				// to X 110.
				case Key.Left:
					dx = -10;
					break;
				case Key.Right:
					dx = 10;
					break;
				case Key.Up:
					dy = -10;
					break;
				case Key.Down:
					dy = 10;
					break;
			}

			if (dx != 0 || dy != 0)
			{
				foreach (DiagramNode node in this.DiagramM.Selection.Nodes)
				{
					if (node is Blocks.Properties.BasePropertiesBlock)
					{
						continue;
					}

					node.Bounds = new Rect(node.Bounds.X + dx, node.Bounds.Y + dy, node.Bounds.Width, node.Bounds.Height);
				}

				this.DiagramM.RefreshDiagram();

				// Marked handled only for arrow moves, so the arrow keys do not also reach the
				// view's own key handling.
				e.Handled = true;
			}
		}

		protected virtual void OnNodeDeleting(object sender, NodeValidationEventArgs e)
		{
			//properties block must not respond to this event
			if (e.Node is Blocks.Properties.BasePropertiesBlock)
			{
				// Cancelling keeps a properties block on the diagram whenever a delete of it is
				// attempted.
				e.Cancel = true;

				return;
			}
		}
	}
}
