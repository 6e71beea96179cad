/*
 * Hosts a graph viewer control in a floating window and passes connect, disconnect, axis and
 * refresh calls straight through to it. The owner supplies two callbacks. RequestOverrideDataRec
 * decides whether the window may take over data recording, and RequestRecordingDataFilePath gives
 * the path of a recording to load. The user closing the window only hides it. Only ForceClose lets
 * it really close, after saving its position and stay-on-top setting.
 */
using DataRecLib;
using System;
using SyvaZo;
using SyvaZo.Services;
using PCSuiteControls;
using GeneralServices;
using System.Windows;
using GeneralServices.Interfaces;

namespace PCSuite.FloatingTools
{
    /// <summary>
    /// A floating window that holds a Graphic Viewer for a selected axis.
    /// </summary>
    public partial class FloatingCharter : GeneralServices.Interfaces.IFloatingWindow
    {
        /// <summary>
        /// Used both as the window title and as the key under which the window position is saved
        /// and restored.
        /// </summary>
        public const         string      WindowStr = "FloatingDataRec";
        
        public string WindowTitle => WindowStr;
        
        public bool NotForSingleAxis => false;
        
        /// <summary>
        /// The owner returns true to allow the override; when it is null the override button does
        /// nothing.
        /// </summary>
        public Func<bool>   RequestOverrideDataRec;
        /// <summary>
        /// A null path means there is nothing to load, and the button click is ignored.
        /// </summary>
        public Func<string> RequestRecordingDataFilePath;
        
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
        public bool IsOverriding { get; private set; }
        
        /// <summary>
        /// Set only by ForceClose; while false, every close is cancelled and turned into Hide.
        /// </summary>
        private bool _RealClose;

        public FloatingCharter()
        {
            InitializeComponent();
            GraphicViewer = new GraphicViewerControl(1)
            {
                GraphParent                       = "StandaloneGV",
                FatherPageNameForDefaultDataRecSettingsFile = "StandaloneGV"
            };
            CC_Graph.Content           = GraphicViewer;
            // The stay-on-top choice defaults to false and is written back only in ForceClose.
            CHECKB_StayOnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingDataRec_IsOnTop", false);
            Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowStr, null);
            Activated += (s, h) =>
            {
                GraphicViewer.SetNBUploadUsedVis();
            };
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            this.Title  = "Floating Window - Data Recorder and Viewer" + connectionName;
            GraphicViewer.Connect(axis);
        }

        public void RefreshMUI()
        {
            GraphicViewer.RefreshMUI();
        }

        public void Disconnect()
        {
            GraphicViewer.Disconnect();
        }

        /// <summary>
        /// When disabled, any recording in progress is stopped before the graph is hidden. The
        /// take-from-tool button is switched off here and is turned back on only by a successful
        /// override.
        /// </summary>
        public void SetIsEnabled(bool isEnabled)
        {
            if (isEnabled)
            {
                CC_Graph.Visibility         = Visibility.Visible;
                TBLOCK_Disabled.Visibility  = Visibility.Hidden;
                BTN_Override.IsEnabled      = false;
            }
            else
            {
                if (GraphicViewer.IsInProgress)
                    GraphicViewer.StopRecording();
                
                TBLOCK_Disabled.Visibility       = Visibility.Visible;
                CC_Graph.Visibility              = Visibility.Hidden;
                BTN_Override.IsEnabled           = true;
                BTN_TakeFromBuiltInTool.IsEnabled = false;
            }
        }
        
        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData("FloatingDataRec_IsOnTop", (CHECKB_StayOnTop.IsChecked == true).ToString());
            _RealClose = true;
            Close();
        }

        /// <summary>
        /// Every close attempt clears the override flag and disconnects a connected viewer, even
        /// when the close is then cancelled and the window only hidden.
        /// </summary>
        private void FloatingCharterWindow_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            IsOverriding = false;
            if (GraphicViewer.IsConnected)
                Disconnect();
            
            if (_RealClose)
                return;
            
            e.Cancel = true;
            Hide();
        }

        /// <summary>
        /// Minimizing counts as leaving override mode.
        /// </summary>
        private void FloatingCharterWindow_OnStateChanged(object sender, EventArgs e)
        {
            if (this.WindowState == WindowState.Minimized)
                IsOverriding = false;
        }

        private void BTN_Override_OnClick(object sender, RoutedEventArgs e)
        {
            if (RequestOverrideDataRec == null)
                return;
            
            // On success the graph is reloaded without keeping its previous states before
            // IsOverriding is set.
            if (RequestOverrideDataRec())
            {
                SetIsEnabled(true);
                this.BTN_TakeFromBuiltInTool.IsEnabled = true;
                GraphicViewer.ReloadChart(keepStates: false);
                IsOverriding = true;
            }
        }

        private void BTN_TakeFromBuiltInTool_OnClick(object sender, RoutedEventArgs e)
        {
            string xml = RequestRecordingDataFilePath?.Invoke();
            if (xml == null)
                return;
            
            // A running recording is stopped first so the loaded file replaces it.
            if (GraphicViewer.IsInProgress)
                GraphicViewer.StopRecording();
            
            GraphicViewer.LoadFromXMLFile(xml);
        }

        /// <summary>
        /// Goes through the Closing handler, so this hides the window unless ForceClose ran.
        /// </summary>
        void IFloatingWindow.Close() => Close();
    }
}
