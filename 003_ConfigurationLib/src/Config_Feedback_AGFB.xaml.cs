/*
 * Combines a main and an auxiliary encoder panel into one page whose drive parameters are uploaded
 * and downloaded through a single DataControlsSync built from both panels' command lists. Applying
 * validates both panels first and downloads only if neither reports an error. A recorder button on
 * either panel sets one of two flags and runs the same apply path. When the download ends, that
 * flag starts a sine/cosine recording on that panel instead of raising DownloadEndedEvent.
 * Connect, failed validation and errors clear both flags, so a later ordinary download is not
 * mistaken for a recorder start.
 */
using DataRecLib;
using GeneralComms;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;
using Services = GeneralComms.Services;

namespace ConfigurationLib
{
    public partial class Config_Feedback_AGFB : StyledUserControl, IConfiguration, ISnapshotPage
    {
        /// <summary>
        /// Set by the callback handed to DataControlsSync, and cleared after every upload, every
        /// download and Disconnect.
        /// </summary>
        private bool _DataChanged = false;
        /// <summary>
        /// At most one of these two flags is true, and the next DownloadEndedEventHandler call
        /// consumes it.
        /// </summary>
        private bool _ApplyingSinCosMain = false;
        private bool _ApplyingSinCosAux = false;

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;

        public string Axis { get; set; }

        private static string ToolNameL
        {
            get { return MenuIcons.S_Config_Feedbacks; }
        }

        private readonly List<MsgToControlArgs> _Commands;
        private readonly DataControlsSync _DataControlsSync;

        public Config_Feedback_AGFB()
        {
            InitializeComponent();
            // Built after InitializeComponent because MainEnc, AuxEnc and the IsMain values that
            // choose their parameter names all come from the XAML.
            _Commands = new List<MsgToControlArgs>(MainEnc.GetCommands());
            _Commands.AddRange(AuxEnc.GetCommands());
            // The recorder callbacks do not record directly; they go through ApplyAll so the
            // panel's current values reach the drive before recording starts.
            MainEnc.CTRL_Rec.Initialize("AGFB_Main", () => ApplySinCosDisplayAndStart(true));
            AuxEnc.CTRL_Rec.Initialize("AGFB_Aux", () => ApplySinCosDisplayAndStart(false));
            _DataControlsSync = new DataControlsSync(ToolNameL, () => _DataChanged = true);
            _DataControlsSync.UploadEndedEvent += this.UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent += this.DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += this.ErrorEventHandler;
        }

        public void Connect(string axis)
        {
            Axis = axis;
            _ApplyingSinCosMain = _ApplyingSinCosAux = false;
            List<int> exclude = new List<int> {2, 3, 4, 5, 6, 7};
            Services.PopulateComboBoxFromDB("EncType", true, MainEnc.CBOX_EncType, exclude);

            
            Services.PopulateComboBoxFromDB("AuxEncType", true, AuxEnc.CBOX_EncType, exclude);

            // Must follow the population above, since SetEncType indexes items 1 and 4 and would
            // throw if a list had fewer than five entries.
            SetEncType(MainEnc.CBOX_EncType);
            SetEncType(AuxEnc.CBOX_EncType);
            _DataControlsSync.InitCommands(_Commands);
        }

        private static void SetEncType(ComboBox encType)
        {
            var it = (ComboBoxItem)encType.Items[1];
            it.Content = "1 - Incremental SINCOS";
            var it4 = (ComboBoxItem)encType.Items[4];
            it4.Content = "4 - reserved";
        }


        public void Disconnect()
        {
            MainEnc.CTRL_Rec.SaveSettings();
            AuxEnc.CTRL_Rec.SaveSettings();
            _DataControlsSync.ClearControls();
            _DataChanged = false;
        }

        public bool IsDataChanged()
        {
            return _DataChanged;
        }

        public void RefreshAll()
        {
            _DataControlsSync.StartUploading(this.Axis);
        }

        public void ApplyAll()
        {
            // Both panels are always checked, even when only one recorder was started, so an
            // invalid value on the other encoder also blocks the recording; the messages are
            // concatenated and an empty string means no errors.
            var errStr = MainEnc.Invalidate() + AuxEnc.Invalidate();
            if (errStr != "")
            {
                ModalDialogHandler.Instance.Force(ToolNameL, errStr);
                _ApplyingSinCosMain = _ApplyingSinCosAux = false; //abort start recorder
                // Listeners still get DownloadEndedEvent, carrying the error text, although
                // nothing was downloaded.
                DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs(errStr));
                return;
            }
            _DataControlsSync.StartDownloading(this.Axis);
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_Commands);
        }

  

        public void SetDataRecorder(GraphicViewerControl gvc)
        {
            MainEnc.CTRL_Rec.SetDataRecorder(gvc);
            AuxEnc.CTRL_Rec.SetDataRecorder(gvc);
            // Assigning replaces any earlier handler; both panels' buttons are locked together
            // because they share the one viewer.
            gvc.IsInProgressChanged = delegate (bool inProgress)
            {
                MainEnc.CTRL_Rec.SP_Buttons.IsEnabled = !inProgress;
                AuxEnc.CTRL_Rec.SP_Buttons.IsEnabled = !inProgress;
            };
        }

        private void ApplySinCosDisplayAndStart(bool isMain)
        {
            // Exactly one flag is set, so the download end below starts only this panel's
            // recording.
            _ApplyingSinCosMain = isMain;
            _ApplyingSinCosAux = !isMain;
            ApplyAll();
        }
        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _DataChanged = false;
            MainEnc.UploadEnded();
            AuxEnc.UploadEnded();
            UploadEndedEvent?.Invoke(sender, e);
        }

        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            _DataChanged = false;
            // The checks run in this order and return early, so a recorder-triggered download
            // never also raises DownloadEndedEvent.
            if (_ApplyingSinCosMain)
            {
                _ApplyingSinCosMain = false;
                // StartRec runs through the dispatcher so it touches the recorder control on that
                // control's thread; Invoke blocks this handler until StartRec returns.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => MainEnc.CTRL_Rec.StartRec(Axis, "SinCosSignals")));    
                return;
            }
            if (_ApplyingSinCosAux)
            {
                _ApplyingSinCosAux = false;
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => AuxEnc.CTRL_Rec.StartRec(Axis, "AuxSinCosSig")));
                return;
            }
            DownloadEndedEvent?.Invoke(sender, e);
        }
        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // Clearing both flags keeps a failed download from leaving a recording pending for the
            // next successful one.
            _ApplyingSinCosMain = _ApplyingSinCosAux = false;
            ErrorEvent?.Invoke(sender, e);
        }

    }
}
