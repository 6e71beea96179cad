/*
 * Hosts a data-recording graph viewer in a floating window that hides instead of closing. The
 * constructor builds the viewer, restores the stay-on-top checkbox from settings and restores the
 * window position once the window has loaded. Connect either binds the viewer to an axis or shows
 * a notice when recording upload is unsupported. Every close attempt disconnects. Only ForceClose,
 * which first saves the position and the checkbox, lets the window really close.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Services;
using Charter.DataRec;
using DataRecLib;
using GeneralServices;
using GeneralServices.Interfaces;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;

namespace PCSuite.FloatingTools
{
    public partial class FloatingDataRecordingSnapshot : StyledWindow, IFloatingWindow
    {
        public const string WindowStr = "FloatingDRSnapshot";

        public string WindowTitle => WindowStr;
        public bool NotForSingleAxis => false;

        private string _Axis;

        public string Axis
        {
            get { return _Axis; }
            // Setting the axis always forwards it straight to the viewer, whether or not the
            // window is connected.
            set
            {
                _Axis = value;
                _GraphicViewer.AxisChanged(value);
            }
        }

        private readonly GraphicViewerControl _GraphicViewer;

        /// <summary>
        /// Shown in place of the viewer when Connect finds recording upload unsupported; Connect
        /// sets its text to match the reason.
        /// </summary>
        private readonly ToolDisabledNotice _ToolDisabled = new ToolDisabledNotice()
                                                            {
                                                                DisableBorder = true,
                                                                VerticalAlignment = VerticalAlignment.Top,
                                                                HorizontalAlignment = HorizontalAlignment.Left
                                                            };

        public object Display
        {
            get { return CC_Main.Content; }
            set { CC_Main.Content = value; }
        }

        public bool IsConnected
        {
            get;
            set;
        }

        /// <summary>
        /// Set only by ForceClose. While it is false, the Closing handler cancels the close and
        /// hides the window instead.
        /// </summary>
        private bool _RealClose;

        public FloatingDataRecordingSnapshot()
        {
            InitializeComponent();

            _GraphicViewer = new GraphicViewerControl(2)
                             {
                                 GraphParent = "StandaloneGV_Snapshot",
                                 FatherPageNameForDefaultDataRecSettingsFile = "StandaloneGV_Snapshot"
                             };
            CC_Main.Content = _GraphicViewer;

            CHECKB_StayOnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail($"{WindowStr}_IsOnTop", false);

            Loaded += (s, e) =>
                      {
                          WindowPositionHelper.RestoreWindowPosition(this, WindowStr, null);
                      };

            // Each activation lets the viewer refresh through SetNBUploadUsedVis.
            Activated += (s, e) => { _GraphicViewer.SetNBUploadUsedVis(); };
        }

        public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
        {
            // A second Connect while connected is ignored and leaves the title unchanged.
            if (IsConnected)
            {
                return;
            }

            Title = Local.Format(Local.FloatingDataRecordingSnapshot_Title, connectionName);

            // Both unsupported cases return without setting IsConnected, so a later Connect checks
            // support again.
            if (RecParamsResolver.NoAdvancedRec)
            {
                Display = _ToolDisabled;
                _ToolDisabled.DisabledText = Local.FloatingDataRecordingSnapshot_NoSupportUpdatedFW;
                return;
            }

            // A RecUpload message whose MaxArrayIndex is 1 counts as unsupported. A missing
            // message does not block the viewer.
            MessageData rupMsg = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("RecUpload");
            if (rupMsg != null && rupMsg.MaxArrayIndex == 1)
            {
                Display = _ToolDisabled;
                _ToolDisabled.DisabledText = Local.FloatingDataRecordingSnapshot_NoSupport;
                return;
            }

            Display = _GraphicViewer;
            _GraphicViewer.Connect(axis);
            IsConnected = true;
        }

        public void RefreshMUI()
        {
            _GraphicViewer.RefreshMUI();
        }

        public void Disconnect()
        {
            _GraphicViewer.Disconnect();
            IsConnected = false;
        }

        private void FloatingDataRecordingSnapshot_OnClosing(object sender, CancelEventArgs e)
        {
            // Disconnecting on every close attempt, including one that only hides the window,
            // means a hidden window holds no connection.
            if (IsConnected)
            {
                Disconnect();
            }

            if (_RealClose)
            {
                return;
            }

            e.Cancel = true;
            Hide();
        }

        public void ForceClose()
        {
            WindowPositionHelper.SaveWindowPosition(this, WindowStr);
            SettingsHandler.Instance.SetSettingsData($"{WindowStr}_IsOnTop", CHECKB_StayOnTop.IsChecked.GetValueOrDefault().ToString());
            // The flag must be set before Close so the Closing handler lets the close through
            // instead of hiding the window.
            _RealClose = true;
            Close();
        }
    }
}
