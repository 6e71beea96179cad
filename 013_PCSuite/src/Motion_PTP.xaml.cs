/*
 * Hosts a single-axis point-to-point tool inside a common container and forwards the page
 * interface to it. Connect, disconnect, axis changes, apply, refresh, unsaved-data checks and
 * snapshots all go to the one PointToPoint instance. The container also receives the recording
 * chart and the status control handed in by the host. The chart slot is swapped for a notice while
 * the chart is used elsewhere.
 */
using System.Windows;
using System.Windows.Controls;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib;
using MotionLib.PTP;
using PCSuiteControls;
using QualaTix;

namespace PCSuite
{
	public partial class Motion_PTP : IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
    {
        /// <summary>
        /// Built with its apply and cancel buttons visible; one instance serves the page for its
        /// whole lifetime.
        /// </summary>
        private readonly PointToPoint _PTP  = new PointToPoint {ApplyCancelButtonsVisibility = Visibility.Visible};
        private          GraphicViewerControl _GraphicViewerControl;
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        public Motion_PTP()
        {
            InitializeComponent();
            // The tool is placed in the container once, before any Connect.
            CTRL_Container.Tool = _PTP;
        }

        public void Connect(string axis)
        {
            _PTP.Connect(axis);
        }
        public void Disconnect()
        {
            _PTP.Disconnect();
        }
        
        #region Implementation of IMainTool
        /// <summary>
        /// Leaving is allowed when the tool reports no unsaved data; otherwise the result of the
        /// modal dialog decides.
        /// </summary>
        public bool IsCanExitPage()
        {
            const string LABEL_HEADER = "Point to Point";
            return !IsDataChanged() || ModalDialogHandler.Instance.Show( LABEL_HEADER,
                                                                         CommonStrings.LooseChanges,
                                                                         EDialogTheme.Icon,
                                                                         Local.Yes ,
                                                                         Local.No);
        }

        public bool IsDataChanged()
        {
            return _PTP.IsDataChanged;
        }

        public bool IsAllowedConnected()
        {
            const bool IS_CONNECTED = true;
            return IS_CONNECTED;
        }

        public bool DoShowCommunicationCombo()
        {
            const bool DO_NOT_HIDE_COMMUNICATION_COMBO = true;
            return DO_NOT_HIDE_COMMUNICATION_COMBO;
        }

        public bool DoShowGeneralButtons()
        {
            const bool DO_NOT_HIDE_GENERAL_BUTTONS = true;
            return DO_NOT_HIDE_GENERAL_BUTTONS;
        }

        public bool DoShowAxisCombo()
        {
            const bool DO_NOT_HIDE_AXIS_COMBO = true;
            return DO_NOT_HIDE_AXIS_COMBO ;
        }

        /// <summary>
        /// Only the tool's Axis property is set; this page neither disconnects nor reconnects.
        /// </summary>
        public void AxisChanged(string axis)
        {
            _PTP.Axis = axis;
        }

        public void ViewChanged(string newView)
        {
        }

        /// <summary>
        /// The cast throws InvalidCastException for anything other than a GraphicViewerControl. The
        /// chart is kept so ForfeitGraphicControl can restore it.
        /// </summary>
        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CTRL_Container.GraphicViewerControl = _GraphicViewerControl;
        }

        public bool IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }

        /// <summary>
        /// The cast to UIElement gives both branches of the conditional one type.
        /// </summary>
        public void ForfeitGraphicControl(bool doForfeit)
        {
            CTRL_Container.GraphicViewerControl = doForfeit 
                                                  ? (UIElement) _FloatingDataRecUsed
                                                  : _GraphicViewerControl;
        }
        #endregion

        #region Implementation of IApplyOrRefreshData
        public void ApplyAll()
        {
            _PTP.ApplyAll();
        }

        public void RefreshAll()
        {
            _PTP.RefreshAll();
        }
        #endregion

        #region Implementation of IPageWithStatus
        /// <summary>
        /// The status control must be a UserControl or the cast throws.
        /// </summary>
        public void SetStatusControl(object statusControl)
        {
            CTRL_Container.Status   = (UserControl) statusControl;
        }
        #endregion

        #region Implementation of ISnapshotPage
        /// <summary>
        /// Snapshot parameters come entirely from the tool.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
	    {
	         _PTP.AppendSnapshotParams(p);
	    }
		#endregion
	}
}
