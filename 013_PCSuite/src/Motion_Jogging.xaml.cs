/*
 * Hosts a Jogging tool inside a CommonContainer and passes the host's page calls on to it:
 * connecting, axis changes, apply and refresh, and snapshot parameters. Connecting also connects
 * the recording chart to the same axis. The container shows both the chart and the status panel
 * that the host hands in. Leaving the page asks for confirmation only when the tool reports
 * unsaved changes, and ForfeitGraphicControl switches between the chart and a placeholder text.
 */
using System.Windows;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib;
using QualaTix;
using PCSuiteControls;
using PCSuiteCommons;
using UserControl = System.Windows.Controls.UserControl;

namespace PCSuite
{
	/// <summary>
	/// Interaction logic for Motion_Jogging.xaml
	/// </summary>
	public partial class Motion_Jogging : StyledUserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
	{
		#region Members
		private readonly Jogging _Jogging = new Jogging();
		private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
		private GraphicViewerControl _GraphicViewerControl;
		#endregion Members

		#region OVERRIDES
		public Motion_Jogging()
		{
			InitializeComponent();
			// This must follow InitializeComponent, because CTRL_Container is created inside that
			// call.
			CTRL_Container.Tool = _Jogging;
		}
		#endregion OVERRIDES

		#region IMainTool Server
		public void Connect(string axis)
		{
			_Jogging.Connect(axis);
			// The chart is connected to the axis as well. This needs SetGraphicControl to have
			// been called first; otherwise the field is null and this line throws
			// NullReferenceException.
			_GraphicViewerControl.Connect(axis);
		}

		public void Disconnect()
		{
			_Jogging.Disconnect();
		}


		#endregion IMainTool Server


		#region IMasterPanelController Server

		public bool IsCanExitPage()
		{
			// With no unsaved changes the page exits without a dialog, and otherwise the dialog's
			// answer decides.
			return !IsDataChanged() || ModalDialogHandler.Instance.Show("Jogging", CommonStrings.LooseChanges, EDialogTheme.Default, Local.Yes, Local.No);
		}

		public bool IsDataChanged()
		{
			return _Jogging.IsDataChanged;
		}

		public bool IsAllowedConnected()
		{
			return true;
		}

		public bool DoShowCommunicationCombo()
		{
			return true;
		}

		public bool DoShowGeneralButtons()
		{
			return true;
		}

		public bool DoShowAxisCombo()
		{
			return true;
		}

		public void AxisChanged(string axis)
		{
			_Jogging.Axis = axis;
		}

		public void ViewChanged(string newView)
		{
		}
		#endregion IMasterPanelController Server

		#region IRecordingTool Server
		public void SetGraphicControl(object graphicViewerControl)
		{
			// The chart is stored so it can be restored after ForfeitGraphicControl(true) and
			// connected in Connect.
			_GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
			CTRL_Container.GraphicViewerControl = _GraphicViewerControl;
		}

		public bool IsGraphicControlEnabledInCurrentView()
		{
			return true;
		}

		public void ForfeitGraphicControl(bool doForfeit)
		{
			// If no chart has been set yet, passing false leaves the container with null.
			CTRL_Container.GraphicViewerControl = doForfeit ? _FloatingDataRecUsed : _GraphicViewerControl as UIElement;
		}
		#endregion IRecordingTool Server

		#region IApplyOrRefreshData Server

		public void ApplyAll()
		{
			_Jogging.ApplyAll();
		}

		public void RefreshAll()
		{
			_Jogging.RefreshAll();
		}
		#endregion IApplyOrRefreshData Server

		#region IPageWithStatus Server
		public void SetStatusControl(object statusControl)
		{
			CTRL_Container.Status = (UserControl)statusControl;
		}

		public void AppendSnapshotParams(SnapshotParams p)
		{
			_Jogging.AppendSnapshotParams(p);
		}
		#endregion IPageWithStatus Server
	}
}
