/*
 * Hosts a PulseDirection tool inside a shared container control and passes each page-level request
 * straight to it: connect, disconnect, axis change, apply/refresh, change tracking and snapshot
 * parameters. The recording viewer and status control are supplied from outside and placed into
 * the container. The viewer can be swapped for the _FloatingDataRecUsed control and back. Nothing
 * in this class enables or disables the tool on connect or disconnect.
 */
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib;
using PCSuiteControls;
using System.Windows;
using System.Windows.Controls;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Motion_PulseDirection.xaml
    /// </summary>
    public partial class Motion_PulseDirection : UserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
	{
		private readonly PulseDirection _PulseDirection = new();
		private GraphicViewerControl _GraphicViewerControl;
		private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new();

		public Motion_PulseDirection()
		{
			InitializeComponent();

			// The container displays the tool; the viewer and status control are added to it later
			// through the setters below.
			CTRL_Container.Tool = _PulseDirection;
		}

		public void Connect(string axis)
		{
			_PulseDirection.Connect(axis);
		}

		public void Disconnect()
		{
			_PulseDirection.Disconnect();
		}

		public bool IsCanExitPage()
		{
			// With no unsaved changes the page may close without a dialog; otherwise the dialog's
			// result, titled "Pulse/Direction", decides.
			return !IsDataChanged() || ModalDialogHandler.Instance.Show("Pulse/Direction", "Are you sure you wish to lose your changes?", EDialogTheme.BLUE, "Yes", "No");
		}

		public bool IsDataChanged()
		{
			return _PulseDirection.IsDataChanged;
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
			// Only updates the tool's axis; it does not reconnect.
			_PulseDirection.Axis = axis;
		}

		public void ViewChanged(string newView)
		{
		}

		public void SetGraphicControl(object graphicViewerControl)
		{
			// The cast throws InvalidCastException if any other type is passed.
			_GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
			CTRL_Container.GraphicViewerControl = _GraphicViewerControl;
		}

		public bool IsGraphicControlEnabledInCurrentView()
		{
			return true;
		}

		public void ForfeitGraphicControl(bool doForfeit)
		{
			// Passing false restores the stored viewer, which is null if SetGraphicControl has not
			// run yet.
			CTRL_Container.GraphicViewerControl = doForfeit ? _FloatingDataRecUsed : _GraphicViewerControl;
		}

		public void ApplyAll()
		{
			_PulseDirection.ApplyAll();
		}

		public void RefreshAll()
		{
			_PulseDirection.RefreshAll();
		}

		public void SetStatusControl(object statusControl)
		{
			// The cast to UserControl throws if the status object is of a different type.
			this.CTRL_Container.Status = (UserControl)statusControl;
		}

		public void AppendSnapshotParams(SnapshotParams p)
		{
			// The PulseDirection tool decides which parameters go into the snapshot.
			_PulseDirection.AppendSnapshotParams(p);
		}
	}
}
