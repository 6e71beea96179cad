/*
 * A WPF page that ties twelve auto-gain setup mnemonics on the controller to their on-screen
 * controls. A DataControlsSync object does the reading and writing. It reports edits back through
 * a callback that marks the page as changed, and it reports finished transfers through events that
 * the page clears and re-raises. Connect sets the axis and registers the command list. After that,
 * RefreshAll reads every value from that axis and ApplyAll writes every value to it. The same list
 * is used when saving snapshots.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GeneralComms;
using GeneralServices;
using QualaTix;

namespace TuningLib.Inertia
{
    /// <summary>
    /// Interaction logic for Configuration.xaml
    /// </summary>
    public partial class Configuration : ISnapshotPage
    {
        private readonly DataControlsSync         _DataControlsSync;
        private readonly List<MsgToControlArgs>   _Commands;

        public static string ToolNameL => MenuIcons.S_TuneInertia;

        public event GeneralServices.SimpleEvent UploadEndedEvent;
        public event GeneralServices.SimpleEvent DownloadEndedEvent;
        public event GeneralServices.SimpleEvent ErrorEvent;

        public string Axis { get; set; }

        public bool IsDataChanged { get; private set; }

        public Configuration()
        {
            InitializeComponent();

            // The lambda is the only place here that sets IsDataChanged to true. The flag stays
            // set until an upload, a download or Disconnect clears it.
            _DataControlsSync = new DataControlsSync(ToolNameL, () => {IsDataChanged = true;});
            _DataControlsSync.UploadEndedEvent   += new SimpleEvent(UploadEndedEventHandler);
            _DataControlsSync.DownloadEndedEvent += new SimpleEvent(DownloadEndedEventHandler);
            // Errors are passed straight on with the sender and arguments that DataControlsSync
            // supplied.
            _DataControlsSync.ErrorEvent         += (sender, args) => ErrorEvent?.Invoke(sender, args);

            // Each entry pairs a mnemonic with its control, and this list is used for both
            // InitCommands and snapshots. Kt and Jm carry scaling factors of 2^16 (65536) and 2^24
            // (16777216), with the format strings F4 and F10. How the factor is applied is decided
            // inside MsgToControlArgs.
            _Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("AutoGPosFilt", SITB_FreqForPosFilter),

                new MsgToControlArgs("AutoGDownSm", CBOX_DownSampling),

                new MsgToControlArgs("AutoGVelTh", SITB_VelocityTH),

                new MsgToControlArgs("AutoGAccTh", SITB_AccelerationTH),

                new MsgToControlArgs("AutoGMinLen", SITB_MinNumOfPoints),

                new MsgToControlArgs("AutoGMaxLen", SITB_MaxNumOfPoints),

                new MsgToControlArgs("AutoGBW", SITB_DesiredBandwidth),

                new MsgToControlArgs("AutoGKt", SDTB_Kt)
                    { Factor = new MsgToControlArgs.ScalingFactor(Math.Pow(2, 16), "F4") },

                new MsgToControlArgs("AutoGJm", SDTB_Jm)
                    { Factor = new MsgToControlArgs.ScalingFactor(Math.Pow(2, 24), "F10") },

                new MsgToControlArgs("AutoGMinRat", SITB_MinJRAT),

                new MsgToControlArgs("AutoGMaxRat", SITB_MaxJRAT),

                new MsgToControlArgs("AutoGQualTh", SITB_EstimationQualityThreshold),
            };
        }

        public void Connect(string axis)
        {
            Axis = axis;
            // Axis is stored first, so RefreshAll and ApplyAll use the axis that was just
            // connected.
            _DataControlsSync.InitCommands(_Commands);
        }

        public void Disconnect()
        {
            _DataControlsSync.ClearControls();
            // The controls were just cleared, so no pending edits remain to flag.
            IsDataChanged = false;
        }

        public void RefreshAll()
        {
            _DataControlsSync.StartUploading(Axis);
        }

        public void ApplyAll()
        {
            _DataControlsSync.StartDownloading(Axis, false);
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            // The snapshot receives the same mnemonic-to-control pairs that DataControlsSync uses.
            p.AppendParams(_Commands);
        }

        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // After a read the controls match the controller again, so the dirty flag is cleared
            // before listeners are told.
            IsDataChanged = false;

            UploadEndedEvent?.Invoke(sender, e);
        }

        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            IsDataChanged = false;

            DownloadEndedEvent?.Invoke(sender, e);
        }
    }
}
