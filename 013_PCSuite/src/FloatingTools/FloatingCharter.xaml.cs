/*
 * Hosts a one-channel data recorder chart viewer in a floating window and passes connection, axis
 * and drawing-tool requests to it. The window can be disabled while the recorder is used
 * elsewhere. Override asks the owner through RequestOverrideDataRec to take the recorder back, and
 * the second button loads a recording from a path supplied by RequestRecordingDataFilePath.
 * IsOverriding is set after a granted override and cleared when the window is minimized or closed.
 * Closing disconnects the viewer and hides the window unless ForceClose was called.
 */
using System;
using System.ComponentModel;
using System.Windows;
using DataRecLib;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using SettingsHandler = GeneralServices.SettingsHandler;

namespace PCSuite.FloatingTools
{
    public partial class FloatingCharter : StyledWindow, IFloatingWindow
    {
        public const string WindowStr = "FloatingDataRec";

        public string WindowTitle => WindowStr;

        public bool NotForSingleAxis => false;

        private string _Axis;

        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                GraphicViewer.AxisChanged(value);
            }
        }

        public GraphicViewerControl GraphicViewer { get; }

        public FloatingCharter()
        {
            InitializeComponent();

            // The same name, StandaloneGV, is given as the graph parent and as the page name for
            // the default data recorder settings file.
            GraphicViewer = new GraphicViewerControl(recSysID: 1)
            {
                GraphParent = "StandaloneGV",
                FatherPageNameForDefaultDataRecSettingsFile = "StandaloneGV"
            };

            CC_Graph.Content = GraphicViewer;
            CHECKB_StayOnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingDataRec_IsOnTop");

            // The position is restored once the window is loaded, under the same key that
            // ForceClose saves it with.
            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowStr, null);
            Activated += (s, e) => GraphicViewer.SetNBUploadUsedVis();
        }

        public void AddToChartFromDraw(int chartIdx, int ccc) => GraphicViewer.AddVectorFromDraw(chartIdx, ccc);
        public void SetTriggerFromDraw(int ccc) => GraphicViewer.SetTriggerFromDraw(ccc);

        /// <summary>
        /// connectOnlyIfVisible is not used here, so the viewer always connects.
        /// </summary>
        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            Title = QualaTix.Local.Format(QualaTix.Local.DataRecorderViewerTitle, connectionName);
            GraphicViewer.Connect(axis);
        }

        public void RefreshMUI() => GraphicViewer.RefreshMUI();

        public void Disconnect() => GraphicViewer.Disconnect();

        /// <summary>
        /// Enabling leaves BTN_TakeFromBuiltInTool as it is, and the override path enables it
        /// separately. Disabling stops any running recording before the chart is hidden.
        /// </summary>
        public void SetIsEnabled(bool isEnabled)
        {
            if (isEnabled)
            {
                CC_Graph.Visibility = Visibility.Visible;
                TBLOCK_Disabled.Visibility = Visibility.Hidden;
                BTN_Override.IsEnabled = false;
            }
            else
            {
                if (GraphicViewer.IsInProgress)
                    GraphicViewer.StopRecording();

                TBLOCK_Disabled.Visibility = Visibility.Visible;
                CC_Graph.Visibility = Visibility.Hidden;

                BTN_Override.IsEnabled = true;
                BTN_TakeFromBuiltInTool.IsEnabled = false;
            }
        }

        private bool _RealClose;
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingDataRec_IsOnTop", CHECKB_StayOnTop.IsChecked.GetValueOrDefault().ToString());
            _RealClose = true;
            Close();
        }

        /// <summary>
        /// Closing event is for Red cross button and for application close event
        /// </summary>
        private void FloatingCharterWindow_OnClosing(object sender, CancelEventArgs e)
        {
            IsOverriding = false; // For a case where minimized window is closed

            if (GraphicViewer.IsConnected)
                Disconnect();

            if (_RealClose)
                return;

            e.Cancel = true;
            Hide();
        }

        /// <summary>
        /// StateChanged event is only for minimize button - meant to detect if user on minimized mode
        /// </summary>
        private void FloatingCharterWindow_OnStateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
                IsOverriding = false;
        }

        /// <summary>
        /// Set only after a granted override. It is cleared on minimize and on close.
        /// </summary>
        public bool IsOverriding { get; private set; }
        public Func<bool> RequestOverrideDataRec;
        public Func<string> RequestRecordingDataFilePath;
        private void BTN_Override_OnClick(object sender, RoutedEventArgs e)
        {
            if (RequestOverrideDataRec == null)
                return;

            // A false answer leaves the window disabled and IsOverriding unchanged.
            if (RequestOverrideDataRec())
            {
                SetIsEnabled(true);
                BTN_TakeFromBuiltInTool.IsEnabled = true;

                GraphicViewer.ReloadChart(false);

                IsOverriding = true;
            }
        }

        private void BTN_TakeFromBuiltInTool_OnClick(object sender, RoutedEventArgs e)
        {
            // A null path, which includes the case where no callback is set, cancels the load. Any
            // running recording is stopped before the file is read.
            var filePath = RequestRecordingDataFilePath?.Invoke();

            if (filePath == null)
                return;

            if (GraphicViewer.IsInProgress)
                GraphicViewer.StopRecording();

            GraphicViewer.LoadFromXMLFile(filePath);
        }
    }
}
