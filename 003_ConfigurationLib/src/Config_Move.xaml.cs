using System.Collections.Generic;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using GeneralComms;
using GeneralServices;
using QualaTix;

namespace ConfigurationLib
{
    /// <summary>
    /// Control for InTargetTime and InTargetTol parameters
    /// </summary>
    public partial class Config_Move : System.Windows.Controls.UserControl, IConfiguration, ISnapshotPage
    {
        /// <summary>
        /// Occurs when End Upload button was pressed
        /// </summary>
        public event SimpleEvent UploadEndedEvent;

        /// <summary>
        /// Occurs when End Download button was pressed
        /// </summary>
        public event SimpleEvent DownloadEndedEvent;

        /// <summary>
        /// Occurs when error was detected
        /// </summary>
        public event SimpleEvent ErrorEvent;

        private readonly List<MsgToControlArgs> _Commands;
        private readonly DataControlsSync _DataControlsSync;
        private bool _IsCanExitTool = true;

        public Config_Move()
        {
            InitializeComponent();

            _DataControlsSync = new DataControlsSync(Name: MenuIcons.S_Config_Move, DataChangedAction: () => { _IsCanExitTool = false; });
            _DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += ErrorEventHandler;

            _Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("InTargetTol", SITB_InTargetTol), //Don't localize!
                new MsgToControlArgs("InTargetTime", SITB_InTargetTime), //Don't localize!
            };
        }

        /// <summary>
        /// Get/Set Axis of actual controller
        /// </summary>
        public string Axis { get; set; }

        /// <summary>
        /// Sample data from controller and show on screen when Entire Axis is connected
        /// </summary>
        /// <param name="axis">The controller axis is connected</param>
        public void Connect(string axis)
        {
            Axis = axis;
            // The only commands here are tolerance and time. The base sync handles uploading,
            // downloading, and change tracking.
            _DataControlsSync.InitCommands(_Commands);
        }

        /// <summary>
        /// Disconnect from axis
        /// </summary>
        public void Disconnect()
        {
            // Clear Status icons and release busy flags
            _DataControlsSync.ClearControls();
            // Disconnecting drops pending edits, so leaving the tab afterwards does not ask to
            // apply them.
            _IsCanExitTool = true;
        }

        /// <summary>
        /// Check if data on controls was changed by user (e.g. to ask apply-all when leaving tab)
        /// </summary>
        /// <returns>True if data was changed</returns>
        public bool IsDataChanged()
        {
            return !_IsCanExitTool;
        }

        /// <summary>
        /// Request to update controls contents with controller params
        /// </summary>
        public void RefreshAll()
        {
            _DataControlsSync.StartUploading(Axis);
        }

        /// <summary>
        /// Request to apply controls contents with controller params
        /// </summary>
        public void ApplyAll()
        {
            // This page has no cross-field rules. Every command is downloaded as it is entered.
            _DataControlsSync.StartDownloading(Axis, true);
        }

        /// <summary>
        /// Append this page current snapshot params to the given snapshot
        /// </summary>
        /// <param name="p">the given snapshot</param>
        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_Commands);
        }

        /// <summary>
        /// Read data ended after Upload button was clicked or after connecting to axis
        /// </summary>
        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // Uploaded values replace the user's edits, so the page counts as unchanged again.
            _IsCanExitTool = true;
            UploadEndedEvent?.Invoke(sender, new SimpleEvent_EventArgs());
        }

        /// <summary>
        /// Write data ended after Download button was clicked
        /// </summary>
        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _IsCanExitTool = true;
            DownloadEndedEvent?.Invoke(sender, new SimpleEvent_EventArgs());
        }

        /// <summary>
        /// Error detected reading or writing data from/to controller
        /// </summary>
        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            ErrorEvent?.Invoke(sender, e);
        }
    }
}
