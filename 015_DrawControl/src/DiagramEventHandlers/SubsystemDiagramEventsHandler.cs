/*
 * Adds link handling for subsystem diagrams to the base handlers. Each newly drawn link loses its
 * default arrow head and has its points recalculated by the model. Double clicking a link starts
 * in-place editing on it through the view.
 */
using DrawControl.Links;
using DrawControl.Views.Diagrams;
using MindFusion.Diagramming.Wpf;

namespace DrawControl.DiagramEventHandlers
{
	public class SubsystemDiagramEventsHandler : BaseDiagramEventsHandler
	{
		public SubsystemDiagramEventsHandler(SubsystemDiagramV diagramV) : base(diagramV)
		{
			this.DiagramM.LinkCreated += this.OnLinkCreated;

			this.DiagramM.LinkDoubleClicked += this.OnLinkDoubleClicked;
		}

		protected virtual void OnLinkCreated(object sender, LinkEventArgs e)
		{
			//only LinkDefault links can be created manually in a subsystem diagram; all other links are set in SubsystemBlock
			//overriden CreateLinkPoints and SubsystemLink.Route

			//by default mindfusion creates links with arrow on the end;
			//SubsystemLinks have no arrow on any end so arrow is not created on drag but only after setting kind to e.g. Signal
			e.Link.HeadShape = null;

			// Points are recalculated after the head shape is cleared, so they are computed for
			// the link without an arrow.
			this.DiagramM.RefreshLinkPoints(e.Link);
		}

		/// <summary>
		/// Starts the edit through the view instead of the model's events; the existing comment
		/// explains the dialog problem this avoids.
		/// </summary>
		protected virtual void OnLinkDoubleClicked(object sender, LinkEventArgs e)
		{
			//inplace edit mode will still be open when clicking on the 'OK'(save) button
			//on SubsystemSaveDialog and the ApplyChanges method will be called from 'Save' button which will throw
			//NotSupportedException because Inplace edit mode is already opened

			//to cancel the inplace edit mode, mouse must be moved to be released so it can be pressed again for the
			//viable click on the Save button on the diagram

			//but instead of requiring the user to do this, just create the InPlaceEditControl externally so it doesn't raise
			//events when openning or closing

			//inplace edit mode/control is still required because it disables the signal links behaviour while editing was opened,
			//and this also doesn't close the edit control without applying changes

			this.DiagramV.BeginEdit(e.Link);
		}
	}
}
