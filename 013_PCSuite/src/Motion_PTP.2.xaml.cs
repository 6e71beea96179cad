/*
 * Hosts a point-to-point motion tool inside a common container and passes the host's page calls
 * through to it. Connecting, axis changes, apply and refresh, snapshot parameters and the
 * unsaved-change check all act on the one PointToPoint instance created with the page. The
 * container gets the tool in the constructor, and later gets the status control and graphic viewer
 * when the host supplies them.
 */
namespace PCSuite
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using GeneralServices.Interfaces;
    using DataRecLib;
    using MotionLib;
    using GeneralComms;
    using PCSuiteControls;
    using MotionLib.PTP;

    /// <summary>
    /// Interaction logic for Motion_PTP.xaml
    /// </summary>
    public partial class Motion_PTP : UserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
    {
        /// <summary>
        /// Created with its apply and cancel buttons visible, this single instance holds the state
        /// that every forwarded call reads or changes.
        /// </summary>
        private readonly PointToPoint _PTP = new PointToPoint { ApplyCancelButtonsVisibility = Visibility.Visible };

        public Motion_PTP()
        {
            this.InitializeComponent();
            // This must come after InitializeComponent, because CTRL_Container exists only once
            // the XAML has loaded.
            this.CTRL_Container.Tool = this._PTP;
        }

        public void Connect(string axis)
        {
            this._PTP.Connect(axis);
        }

        public void Disconnect()
        {
            this._PTP.Disconnect();
        }

        public Boolean IsCanExitPage()
        {
            // Because of the short-circuit, the warning dialog appears only when data has changed,
            // and leaving is then allowed only if the dialog returns true.
            return !this.IsDataChanged() || ModalDialogHandler.Instance.Show("Point to Point", "Are you sure you wish to lose your changes?", EDialogTheme.Warning, "Yes", "No");
        }

        public Boolean IsDataChanged()
        {
            return this._PTP.IsDataChanged;
        }

        public Boolean IsAllowedConnected()
        {
            return true;
        }

        public Boolean DoShowCommunicationCombo()
        {
            return true;
        }

        public Boolean DoShowGeneralButtons()
        {
            return true;
        }

        public bool DoShowAxisCombo()
        {
            return true;
        }

        public void AxisChanged(String axis)
        {
            this._PTP.Axis = axis;
        }

        public void ViewChanged(String newView) { }

        #region GraphicViewerControl
        private GraphicViewerControl _GraphicViewerControl;

        public void SetGraphicControl(Object graphicViewerControl)
        {
            // The cast throws InvalidCastException if the host passes any other type.
            this._GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            this.CTRL_Container.GraphicViewerControl = this._GraphicViewerControl;
        }

        public Boolean IsGraphicControlEnabledInCurrentView()
        {
            return true;
        }

        public void ForfeitGraphicControl(bool doForfeit)
        {
            // When forfeited, the floating text takes the viewer's place; when reclaimed, the
            // viewer from SetGraphicControl returns, or null if none was set.
            this.CTRL_Container.GraphicViewerControl = !doForfeit ? (UIElement)this._GraphicViewerControl : this._FloatingDataRecUsed;
        }

        readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
        #endregion

        public void ApplyAll()
        {
            this._PTP.ApplyAll();
        }

        public void RefreshAll()
        {
            this._PTP.RefreshAll();
        }

        public void SetStatusControl(Object statusControl)
        {
            this.CTRL_Container.Status = (UserControl)statusControl;
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            this._PTP.AppendSnapshotParams(p) ;
        }
    }
}
