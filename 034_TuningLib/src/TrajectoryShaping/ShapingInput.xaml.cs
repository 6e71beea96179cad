/*
 * Edits the input shaping settings of one axis: an on/off flag plus two frequency and damping
 * pairs, each bound to an entry in a controller array. The command list is built once in the
 * constructor and passed to a DataControlsSync on Connect. RefreshAll uploads and ApplyAll
 * downloads through that sync, and its end events clear IsDataChanged before they are raised
 * again. The suggest buttons open a table of damping factors in a modal window, and the motor
 * buttons switch the connected axis on or off.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PCSuiteCommons.CustomControls;
using GeneralComms;
using GeneralServices;
using MotionLib;

namespace TuningLib.TrajectoryShaping
{
    public partial class ShapingInput : ISnapshotPage
    {
        private readonly List<MsgToControlArgs> _Commands;
        private readonly DataControlsSync _DataControlsSync;

        public event SimpleEvent UploadEndedEvent;
        public event SimpleEvent DownloadEndedEvent;
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// This name is shared with ShapingAccDec, which passes it to its own DataControlsSync.
        /// </summary>
        public static string ToolNameL => QualaTix.MenuIcons.S_TuneShape;
        public string Axis { get; set; }
        public bool IsDataChanged { get; private set; }

        private readonly MotionGeneralServices _MotionGeneralServices = new MotionGeneralServices();

        public ShapingInput()
        {
            InitializeComponent();
            _DataControlsSync = new DataControlsSync(ToolNameL, () =>
            {
                IsDataChanged = true;
            });

            _DataControlsSync.UploadEndedEvent         += UploadEndedEventHandler;
            _DataControlsSync.DownloadEndedEvent       += DownloadEndedEventHandler;
            // Errors from both the sync and the motion service go through one handler to the
            // page's ErrorEvent.
            _DataControlsSync.ErrorEvent               += ErrorEventHandler;
            _MotionGeneralServices.ErrorEvent          += ErrorEventHandler;

            BTN_FirstDF.Click   += (sender, args) => SuggestDampingFactor(SDTB_FirstDampingFactor);
            BTN_SecondDF.Click  += (sender, args) => SuggestDampingFactor(SDTB_SecondDampingFactor);

            // One scaling instance is shared by all four numeric entries, and F07 formats values
            // with seven decimal digits.
            MsgToControlArgs.ScalingFactor freqDampingFactor = new MsgToControlArgs.ScalingFactor(65536, "F07");

            // Unlike in ShapingAccDec, this list is fixed and built only once, so repeated Connect
            // calls reuse the same entries.
            _Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs($"ShapingOn", CBOX_InputShaping),

                new MsgToControlArgs($"ShapingFreq[1]", SDTB_FirstFrequency)
                {
                    Factor = freqDampingFactor
                },

                new MsgToControlArgs($"ShapingDamp[1]", SDTB_FirstDampingFactor)
                {
                    Factor = freqDampingFactor
                },

                new MsgToControlArgs($"ShapingFreq[2]", SDTB_SecondFrequency)
                {
                    Factor = freqDampingFactor
                },

                new MsgToControlArgs($"ShapingDamp[2]", SDTB_SecondDampingFactor)
                {
                    Factor = freqDampingFactor
                },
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
            // The flag is reset after the controls are cleared, so the page no longer reports
            // unsaved edits.
            IsDataChanged = false;
        }

        public void RefreshAll()
        {
            _DataControlsSync.StartUploading(Axis);
        }

        public void ApplyAll()
        {
            _DataControlsSync.StartDownloading(Axis);
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_Commands);
        }

        private void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            IsDataChanged = false;
            UploadEndedEvent?.Invoke(sender, e);
        }

        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            IsDataChanged = false;
            DownloadEndedEvent?.Invoke(sender, e);
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            ErrorEvent?.Invoke(sender, e);
        }

        private void BTN_MotorOn_Click(object sender, RoutedEventArgs e)
        {
            _MotionGeneralServices.MotorOn(Axis);
        }

        private void BTN_MotorOff_Click(object sender, RoutedEventArgs e)
        {
            _MotionGeneralServices.MotorOff(Axis);
        }

        private void SuggestDampingFactor(SmartDoubleTextBox sdtb)
        {
            // Each click creates a new window, and ShowDialog blocks the caller until that window
            // is closed.
            SuggestDampingWindow sdw = new SuggestDampingWindow();
            sdw.ShowDialog();
        }
    }
}
