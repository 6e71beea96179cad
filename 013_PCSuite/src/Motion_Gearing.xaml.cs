/*
 * Hosts a Gearing tool inside a CommonContainer and passes the host's page calls on to it:
 * connecting, axis changes, apply and refresh, and snapshot parameters. The host also hands in the
 * shared recording chart and the status panel, and the container displays both. Leaving the page
 * asks for confirmation only when the tool reports unsaved changes. ForfeitGraphicControl swaps
 * the chart for a placeholder text when asked and puts the stored chart back otherwise.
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
	/// Interaction logic for Motion_Gearing.xaml
	/// </summary>
	public partial class Motion_Gearing : StyledUserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
	{
		#region Members
		private readonly Gearing _Gearing = new Gearing();
		private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
		private GraphicViewerControl _GraphicViewerControl;
		#endregion Members

		#region OVERRIDES
		public Motion_Gearing()
		{
			InitializeComponent();
			// The tool is set after InitializeComponent because that call is what creates
			// CTRL_Container from the XAML.
			CTRL_Container.Tool = _Gearing;
		}
		#endregion OVERRIDES

		#region IMainTool Server
		public void Connect(string axis)
		{
			_Gearing.Connect(axis);
		}

		public void Disconnect()
		{
			_Gearing.Disconnect();
		}


		#endregion IMainTool Server


		#region IMasterPanelController Server

		public bool IsCanExitPage()
		{
			// Short-circuits: with no unsaved changes the page exits without a dialog, and
			// otherwise the dialog's answer becomes the exit decision.
			return !IsDataChanged() || ModalDialogHandler.Instance.Show("Gearing", CommonStrings.LooseChanges, EDialogTheme.Default, Local.Yes, Local.No);
		}

		public bool IsDataChanged()
		{
			return _Gearing.IsDataChanged;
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
			_Gearing.Axis = axis;
		}

		public void ViewChanged(string newView)
		{
		}
		#endregion IMasterPanelController Server

		#region IRecordingTool Server
		public void SetGraphicControl(object graphicViewerControl)
		{
			// The chart is kept in a field so ForfeitGraphicControl can restore it. The cast
			// throws InvalidCastException if the host passes another type.
			_GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
			CTRL_Container.GraphicViewerControl = _GraphicViewerControl;
		}

		public bool IsGraphicControlEnabledInCurrentView()
		{
			return true;
		}

		public void ForfeitGraphicControl(bool doForfeit)
		{
			// The as-cast only gives both branches the common type UIElement. If SetGraphicControl
			// has not run yet, the stored chart is null and the container receives null.
			CTRL_Container.GraphicViewerControl = doForfeit ? _FloatingDataRecUsed : _GraphicViewerControl as UIElement;
		}
		#endregion IRecordingTool Server

		#region IApplyOrRefreshData Server

		public void ApplyAll()
		{
			_Gearing.ApplyAll();
		}

		public void RefreshAll()
		{
			_Gearing.RefreshAll();
		}
		#endregion IApplyOrRefreshData Server

		#region IPageWithStatus Server
		public void SetStatusControl(object statusControl)
		{
			// The cast throws if the host passes anything that is not a WPF UserControl.
			CTRL_Container.Status = (UserControl)statusControl;
		}

		public void AppendSnapshotParams(SnapshotParams p)
		{
			_Gearing.AppendSnapshotParams(p);
		}
		#endregion IPageWithStatus Server
	}
}
