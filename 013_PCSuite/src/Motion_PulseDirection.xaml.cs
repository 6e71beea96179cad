/*
 * Hosts a single-axis pulse/direction tool inside a common container and passes the page interface
 * through to it. Connect, disconnect, axis changes, apply, refresh, unsaved-data checks and
 * snapshots all reach the one PulseDirection instance. The host's recording chart and status
 * control are placed in the container. While the chart is used elsewhere, a floating notice takes
 * its slot.
 */
using System.Windows;
using System.Windows.Controls;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib;
using PCSuiteControls;
using QualaTix;

namespace PCSuite
{
    public partial class Motion_PulseDirection : IMainTool , IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
    {
        /// <summary>
        /// Created with its default settings; unlike the point-to-point page, no apply/cancel
        /// visibility is set here.
        /// </summary>
        private readonly PulseDirection _PulseDirection = new PulseDirection();
        private GraphicViewerControl _GraphicViewerControl;
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

        public Motion_PulseDirection()
        {
            InitializeComponent();
            // The tool is placed in the container once, before any Connect.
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

        #region Implementation of IMainTool
        /// <summary>
        /// Reads the tool's flag directly, the same value IsDataChanged returns. Without changes
        /// the page may be left; otherwise the modal dialog's result decides.
        /// </summary>
        public bool IsCanExitPage()
        {
            const string LABEL_HEADER = "Pulse/Direction";
            return !_PulseDirection.IsDataChanged || ModalDialogHandler.Instance.Show( LABEL_HEADER,
                                                                                       CommonStrings.LooseChanges,
                                                                                       EDialogTheme.Icon,
                                                                                       Local.Yes,
                                                                                       Local.No);
        }
        

        public bool IsDataChanged()
        {
            return _PulseDirection.IsDataChanged;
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
        /// Only the tool's Axis property changes; no reconnect happens on this page.
        /// </summary>
        public void AxisChanged(string axis)
        {
            _PulseDirection.Axis = axis;
        }

        public void ViewChanged(string newView)
        {
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other type. The chart is kept so
        /// ForfeitGraphicControl(false) can put it back.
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
        /// True shows the floating notice and false restores the stored chart; the UIElement cast
        /// gives both branches one type.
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
            _PulseDirection.ApplyAll();
        }

        public void RefreshAll()
        {
            _PulseDirection.RefreshAll();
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
        /// Snapshot parameters are supplied entirely by the tool.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
        {
             _PulseDirection.AppendSnapshotParams(p);
        }
        #endregion
    }
}
