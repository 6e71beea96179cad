/*
 * Hosts a Jogging tool inside a shared container control and passes page-level requests straight
 * to it: connect, disconnect, axis change, apply/refresh, change tracking and snapshot parameters.
 * Connect also connects the supplied recording viewer to the same axis, so SetGraphicControl must
 * be called before Connect. The viewer and status control come from outside and are placed into
 * the container. The viewer can be swapped for the _FloatingDataRecUsed control and back.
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
    /// Interaction logic for Motion_Jogging.xaml
    /// </summary>
    public partial class Motion_Jogging : UserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
	{
		private readonly Jogging _Jogging = new();
		private GraphicViewerControl _GraphicViewerControl;
		private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new();

		public Motion_Jogging()
		{
			InitializeComponent();

			// The container displays the tool; the viewer and status control are added to it later
			// through the setters below.
			CTRL_Container.Tool = _Jogging;
		}

		public void Connect(string axis)
		{
			_Jogging.Connect(axis);
			// Throws NullReferenceException when SetGraphicControl has not yet provided the
			// viewer.
			_GraphicViewerControl.Connect(axis);
		}

		public void Disconnect()
		{
			_Jogging.Disconnect();
		}

		public bool IsCanExitPage()
		{
			// With no unsaved changes the page may close without a dialog; otherwise the dialog's
			// result decides.
			return !IsDataChanged() || ModalDialogHandler.Instance.Show("Jogging", "Are you sure you wish to lose your changes?", EDialogTheme.BLUE, "Yes", "No");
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
			// Only updates the tool's axis; the viewer keeps the axis it was given in Connect.
			_Jogging.Axis = axis;
		}

		public void ViewChanged(string newView)
		{
		}

		public void SetGraphicControl(object graphicViewerControl)
		{
			// The cast throws InvalidCastException if any other type is passed; Connect depends on
			// this field being set.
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
			_Jogging.ApplyAll();
		}

		public void RefreshAll()
		{
			_Jogging.RefreshAll();
		}

		public void SetStatusControl(object statusControl)
		{
			// The cast to UserControl throws if the status object is of a different type.
			this.CTRL_Container.Status = (UserControl)statusControl;
		}

		public void AppendSnapshotParams(SnapshotParams p)
		{
			// The Jogging tool decides which parameters go into the snapshot.
			_Jogging.AppendSnapshotParams(p);
		}
	}
}
