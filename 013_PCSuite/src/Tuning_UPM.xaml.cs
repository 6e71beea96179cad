/*
 * Hosts three tuning pages (ConstSpeed, DistReject, RepeatedMotion) alongside one shared General
 * panel, switching between them with a tab strip that remembers the last chosen tab in settings.
 * The three pages are built around the same General instance. Connect, disconnect, axis change,
 * apply, refresh and snapshot calls from the host are passed on to each page in turn. Chart data
 * raised by any page is written to a recording file and then loaded into the graphic viewer that
 * the host supplies through SetGraphicControl.
 */
using Charter;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteControls;
using System;
using System.Windows;
using System.Windows.Controls;
using DataRecLib;
using TuningLib.UPMode;
using System.Windows.Threading;
using PCSuiteCommons;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Tuning_UPM.xaml
    /// </summary>
    public partial class Tuning_UPM : UserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
    {
        /// <summary>
        /// One instance is created here and handed to all three tuning pages, so they share it; it
        /// is also the content shown on the General tab.
        /// </summary>
        private readonly General _General = new General();
        public ConstSpeed ConstSpeed { get; }
        public DistReject DistReject { get; }
        public RepeatedMotion RepMotion { get; }

        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
        private GraphicViewerControl _GraphicViewerControl;

        private const string TabGeneral = "General";
        private const string TabConstSpeed = "Constant Velocity";
        private const string TabDistReject = "Disturbance Rejection";
        private const string TabRepMot = "Repeated Motion";
        private const string TabLast = "UPM_LastTab";

        public Tuning_UPM()
        {
            InitializeComponent();
            DataContext = this;

            ConstSpeed = new ConstSpeed(_General);
            DistReject = new DistReject(_General);
            RepMotion = new RepeatedMotion(_General);

            // All three pages feed the same handler, so charts from any of them end up in the one
            // viewer.
            ConstSpeed.OnSaveAndShowChart += OnSaveAndShowChart;
            DistReject.OnSaveAndShowChart += OnSaveAndShowChart;
            RepMotion.OnSaveAndShowChart += OnSaveAndShowChart;

            BTN_ApplyAll.Click += (s, e) => ApplyAll();
            BTN_RefreshAll.Click += (s, e) => RefreshAll();

            TAB_Ctrl.AddButton(TabGeneral);
            TAB_Ctrl.AddButton(TabDistReject);
            TAB_Ctrl.AddButton(TabConstSpeed);
            TAB_Ctrl.AddButton(TabRepMot);
            TAB_Ctrl.ButtonClickedEvent += TAB_Ctrl_Clicked;
            // The handler is attached above before this call, so the restored tab can go through
            // TAB_Ctrl_Clicked; the General tab is the fallback when no tab name is stored.
            TAB_Ctrl.ClickButton(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(TabLast, TabGeneral));

            // The control stays disabled until Connect is called.
            IsEnabled = false;
        }


        /// <summary>
        /// Enables the control first, then connects General before the axis-specific pages.
        /// </summary>
        public void Connect(string axis)
        {
            IsEnabled = true;
            _General.Connect();
            DistReject.Connect(axis);
            ConstSpeed.Connect(axis);
            RepMotion.Connect(axis);
        }

        public void Disconnect()
        {
            IsEnabled = false;
            _General.Disconnect();
            DistReject.Disconnect();
            ConstSpeed.Disconnect();
            RepMotion.Disconnect();
        }

        /// <summary>
        /// Only the first page found in motion is asked about, in the order ConstSpeed, DistReject,
        /// RepMotion; confirming stops that page's profiler and returns true. The unsaved-changes
        /// prompt appears only when no page is in motion; with no motion and no changes, the page
        /// may be left without asking.
        /// </summary>
        public bool IsCanExitPage()
        {
            if (ConstSpeed.InMotion)
            {
                bool ans = ModalDialogHandler.Instance.Show(General.ToolNameL, "Motion is in progress.\nCancel and loose all data?");
                if (ans)
                    ConstSpeed.StopProfiler();
                return ans;
            }
            else if (DistReject.InMotion)
            {
                bool ans = ModalDialogHandler.Instance.Show(General.ToolNameL, "Motion is in progress.\nCancel and loose all data?");
                if (ans)
                    DistReject.StopProfiler();
                return ans;
            }
            else if (RepMotion.InMotion)
            {
                bool ans = ModalDialogHandler.Instance.Show(General.ToolNameL, "Motion is in progress.\nCancel and loose all data?");
                if (ans)
                    RepMotion.StopProfiler();

                return ans;
            }
            else if (IsDataChanged())
                return ModalDialogHandler.Instance.Show(General.ToolNameL, "Are you sure you wish to lose your changes?");
            else
                return true;
        }

        /// <summary>
        /// True if any of the three pages reports changed data.
        /// </summary>
        public bool IsDataChanged()
        {
            return DistReject.DataChanged || ConstSpeed.DataChanged || RepMotion.DataChanged;
        }


        #region IMainTool

        public bool IsAllowedConnected() => true;
        public bool DoShowCommunicationCombo() => true;
        public bool DoShowGeneralButtons() => true;
        public bool DoShowAxisCombo() => true;
        public void AxisChanged(string axis)
        {
            DistReject.AxisChanged(axis);
            ConstSpeed.AxisChanged(axis);
            RepMotion.AxisChanged(axis);
        }
        #endregion

        #region IRecordingTool
        /// <summary>
        /// View changes are ignored by this page.
        /// </summary>
        public void ViewChanged(string newView)
        { }
        public void SetGraphicControl(object graphicViewerControl)
        {
            // The cast throws if the object passed in is not a GraphicViewerControl.
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }
        public bool IsGraphicControlEnabledInCurrentView() => true;
        /// <summary>
        /// While forfeited, a placeholder text takes the viewer's place; un-forfeiting puts back
        /// whatever SetGraphicControl stored, which is null if it was never called.
        /// </summary>
        public void ForfeitGraphicControl(bool doForfeit)
        {
            if (doForfeit)
                CC_DataRec.Content = _FloatingDataRecUsed;
            else
                CC_DataRec.Content = _GraphicViewerControl;
        }
        #endregion

        #region IApplyOrRefreshData

        /// <summary>
        /// Each page applies its own values; the General panel has no apply step here.
        /// </summary>
        public void ApplyAll()
        {
            DistReject.ApplyAll();
            ConstSpeed.ApplyAll();
            RepMotion.ApplyAll();
        }

        public void RefreshAll()
        {
            DistReject.RefreshAll();
            ConstSpeed.RefreshAll();
            RepMotion.RefreshAll();
        }

        #endregion

        #region IPageWithStatus

        public void SetStatusControl(object statusControl)
        {
            StatusContainer.Content = statusControl;
        }

        #endregion

        #region ISnapshotPage

        /// <summary>
        /// Each page adds its parameters to the same SnapshotParams object, in the order
        /// DistReject, ConstSpeed, RepMotion.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
        {
            DistReject.AppendSnapshotParams(p);
            ConstSpeed.AppendSnapshotParams(p);
            RepMotion.AppendSnapshotParams(p);
        }
        #endregion

        #region Callbacks
        private void OnSaveAndShowChart(GraphData gd)
        {
            // The file name uses ConstSpeed's axis whichever page raised the chart; a null path
            // skips saving, and a failed write skips loading.
            var filePath = GraphicViewerControl.GetRecFilePath(DateTime.Now, ConstSpeed.Axis, false);
            if (filePath != null)
                if (new GraphFileHandler().WriteFile(filePath, gd))
                {
                    // Invoke runs the load on the control's dispatcher thread and waits for it to
                    // finish.
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
                        _GraphicViewerControl.LoadChartFromFile(filePath);
                    }));
                }
        }

        private void TAB_Ctrl_Clicked(object sender, SimpleEvent_EventArgs e)
        {
            // The clicked tab name is saved before the switch, so it is kept even if it matches no
            // case below.
            SettingsHandler.Instance.SetSettingsData(TabLast, e.Message);

            // A name that matches no case leaves the current content unchanged.
            switch (e.Message)
            {
                case TabGeneral:
                    CC_Main.Content = _General;
                    break;

                case TabConstSpeed:
                    CC_Main.Content = ConstSpeed;
                    break;

                case TabDistReject:
                    CC_Main.Content = DistReject;
                    break;

                case TabRepMot:
                    CC_Main.Content = RepMotion;
                    break;
            }
        }

        #endregion
    }
}
