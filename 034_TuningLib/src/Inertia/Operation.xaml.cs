/*
 * A WPF page for running auto-gain on one axis. It binds eight mnemonics (mode, manual JRAT, save
 * period, number of sets and four mask checkboxes) through DataControlsSync, and it adds buttons
 * for motor on/off and auto-gain on/off. Auto-gain on is a two-step sequence.
 * StartDownloading(true) records the request and writes the parameters, and only when
 * DownloadEndedEvent arrives does the handler call GainOn(Axis, 1). ApplyAll writes with the flag
 * false, so a plain apply never switches gain on. Errors from the sync object and both service
 * objects all pass through one handler.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using GeneralComms;

namespace TuningLib.Inertia
{
    /// <summary>
    /// Interaction logic for Operation.xaml
    /// </summary>
    public partial class Operation : ISnapshotPage
    {
        private readonly List<MsgToControlArgs> _Commands;
        private readonly DataControlsSync       _DataControlsSync;
        /// <summary>
        /// Services for motor and gain commands. Their ErrorEvent is subscribed in the constructor,
        /// so failures reach this page's ErrorEvent.
        /// </summary>
        private readonly MotionLib.MotionGeneralServices _MotionGeneralServices = new MotionLib.MotionGeneralServices();
        private readonly TuningGeneralServices  _TuningGeneralServices = new TuningGeneralServices();
        /// <summary>
        /// Set by StartDownloading before each write and read when that write ends. It keeps its
        /// value until the next StartDownloading call.
        /// </summary>
        private bool _IsGainOn;

        public event GeneralServices.SimpleEvent UploadEndedEvent;
        public event GeneralServices.SimpleEvent DownloadEndedEvent;
        public event GeneralServices.SimpleEvent ErrorEvent;

        public string Axis { get; set; }

        public bool IsDataChanged { get; private set; }

        public Operation()
        {
            InitializeComponent();

            // Uses the Inertia Configuration page's tool name.
            _DataControlsSync = new DataControlsSync(Configuration.ToolNameL, () => { IsDataChanged = true; });
            _DataControlsSync.UploadEndedEvent   += new GeneralServices.SimpleEvent(UploadEndedEventHandler);
            _DataControlsSync.DownloadEndedEvent += new GeneralServices.SimpleEvent(DownloadEndedEventHandler);
            _DataControlsSync.ErrorEvent         += new GeneralServices.SimpleEvent(ErrorEventHandler);
            _MotionGeneralServices.ErrorEvent    += new GeneralServices.SimpleEvent(ErrorEventHandler);
            _TuningGeneralServices.ErrorEvent    += new GeneralServices.SimpleEvent(ErrorEventHandler);

            // The AutoGMask[1] to [4] entries each bind one array element to one checkbox.
            // ComboBoxDefaultIndex = 1 applies only to the number-of-sets combo box.
            _Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("AutoGMode", CBOX_AutoTunningMode),

                new MsgToControlArgs("AutoGJratUs", SITB_EnterJRATManually),

                new MsgToControlArgs("AutoGSavPer", SITB_TimPeriodSavingParameters),

                new MsgToControlArgs("AutoGNumSet", CBOX_EnterNumOfSetToSaveParameters)
                    { ComboBoxDefaultIndex = 1 },

                new MsgToControlArgs("AutoGMask[1]", CHECK_PosGain),

                new MsgToControlArgs("AutoGMask[2]", CHECK_VelGain),

                new MsgToControlArgs("AutoGMask[3]", CHECK_VelKi),

                new MsgToControlArgs("AutoGMask[4]", CHECK_AccFFGain),
            };
        }

        public void Connect(string axis)
        {
            Axis = axis;
            _DataControlsSync.InitCommands(_Commands);
        }

        public void Disconnect()
        {
            _DataControlsSync.ClearControls();
            IsDataChanged = false;
        }

        public void RefreshAll()
        {
            _DataControlsSync.StartUploading(Axis);
        }

        public void ApplyAll()
        {
            StartDownloading(false);
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_Commands);
        }

        private void StartDownloading(bool isGainOn)
        {
            // The write finishes asynchronously through an event, so the request is kept in a
            // field for DownloadEndedEventHandler to read.
            _IsGainOn = isGainOn;
            _DataControlsSync.StartDownloading(Axis, false);
        }

        private void UploadEndedEventHandler(object sender, GeneralServices.SimpleEvent_EventArgs e)
        {
            IsDataChanged = false;

            // Unlike errors, completion events are raised with this page as the sender rather than
            // the sync object.
            UploadEndedEvent?.Invoke(this, e);
        }

        private void DownloadEndedEventHandler(object sender, GeneralServices.SimpleEvent_EventArgs e)
        {
            IsDataChanged = false;

            DownloadEndedEvent?.Invoke(this, e);

            // Gain is switched on only after the parameters have been written, so auto-gain starts
            // with the values shown on the page.
            if (_IsGainOn)
            {
                _TuningGeneralServices.GainOn(Axis, 1);
            }
        }

        private void ErrorEventHandler(object sender, GeneralServices.SimpleEvent_EventArgs e)
        {
            ErrorEvent?.Invoke(sender, e);
        }

        private void CBOX_AutoTunningMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Manual JRAT entry is allowed only for mode index 3 or above. For example, index 2
            // disables the box and index 3 enables it.
            SITB_EnterJRATManually.IsEnabled = CBOX_AutoTunningMode.SelectedIndex >= 3;
        }

        private void BTN_MotorOn_Click(object sender, RoutedEventArgs e)
        {
            _MotionGeneralServices.MotorOn(Axis);
        }

        private void BTN_MotorOff_Click(object sender, RoutedEventArgs e)
        {
            _MotionGeneralServices.MotorOff(Axis);
        }

        private void BTN_AutoGainOn_Click(object sender, RoutedEventArgs e)
        {
            StartDownloading(true);
        }

        private void BTN_AutoGainOff_Click(object sender, RoutedEventArgs e)
        {
            // Switching off is sent immediately, with no parameter write first.
            _TuningGeneralServices.GainOn(Axis, 0);
        }
    }
}
