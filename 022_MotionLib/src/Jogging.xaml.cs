/*
 * Drives the jogging page: it reads and writes the page's parameters for one axis and starts a jog
 * through a chain of asynchronous callbacks. A jog runs in this order: the prelim request, then a
 * jerk check, then the parameter download, then the jog start, and each step is launched by the
 * previous step's completion event. Apply uses the same jerk check and download but ends after the
 * download. The page stays disabled from the start of an operation until Finish re-enables it, and
 * IsDataChanged is cleared only when the operation succeeds.
 */
using System.Collections.Generic;
using System.Windows;

using GeneralComms;
using GeneralServices;
using PCSuiteCommons.CustomControls;
using SyvaZo.Services;
using PCSuiteControls;
using System.Windows.Controls;
using System;

namespace MotionLib
{
    public partial class Jogging : ISnapshotPage
    {
        /// <summary>
        /// Set by the sync object's change callback when a bound control is edited, and cleared by
        /// a successful Finish or by Disconnect.
        /// </summary>
        public bool IsDataChanged { get; private set; }

        #region Constructor
        public Jogging()
        {
            InitializeComponent();

            _DataControlsSync = new DataControlsSync(JogStr, () => IsDataChanged = true);
            _DataControlsSync.UploadEndedEvent += (sender, args) => { Finish(true); };
            _DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
            _DataControlsSync.ErrorEvent += (sender, args) => { Finish(false); };

            // The prelim completion passes into StartDownloading the flag that later tells
            // DownloadEndedEventHandler whether to start the jog.
            _JogMotionHandler.OnPrelimFinished += StartDownloading;
            _JogMotionHandler.OnBeginSent      += () => Finish(true);
            _JogMotionHandler.OnError          += OnJogMotionError;

            _JerkState.ServiceEndedEvent += ContinueDownloading;
            _JerkState.ErrorEvent        += (sender, args) => { Finish(false); };

            CTRL_Buttons.BTN_RefreshAll.Click += (sender, args) => RefreshAll();
            CTRL_Buttons.BTN_ApplyAll.Click   += (sender, args) => ApplyAll();

            CTRL_MotionsCommon.AddToCommandsList(_Commands);

            // Stays disabled until an axis is set and the upload that setting starts has finished.
            IsEnabled = false;
        }

        #endregion

        #region Public ISnapshotPage
        public const string JogStr = "Jogging";
        private string _Axis;
        /// <summary>
        /// Setting the axis starts a full upload, so anything the upload needs must be prepared
        /// first; Connect sets it last for this reason.
        /// </summary>
        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                CTRL_Buttons.Axis = value;
                RefreshAll();
            }
        }

        public void Connect(string axis)
        {
            CTRL_MotionsCommon.RefreshSmoothData();
            _DataControlsSync.InitCommands(_Commands);
            Axis = axis;
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_Commands);
        }

        public void Disconnect()
        {
            _DataControlsSync.ClearControls();
            IsDataChanged = false;
            IsEnabled = false;
        }

        public void RefreshAll()
        {
            IsEnabled = false;
            _DataControlsSync.StartUploading(Axis);
        }

        public void ApplyAll()
        {
            IsEnabled = false;
            StartDownloading(false);
        }

        #endregion

        #region Events

        private void BTN_MoveForward_Click(object sender, RoutedEventArgs e)
        {
            StartJog(CTRL_MotionsCommon.SITB_Speed.Value < 0);
        }

        private void BTN_MoveBackward_Click(object sender, RoutedEventArgs e)
        {
            StartJog(CTRL_MotionsCommon.SITB_Speed.Value > 0);
        }

        /// <summary>
        /// Forward forces a positive speed and backward a negative one, flipping the sign only when
        /// needed: a speed of -300 with forward gives isInvertSpeed true and becomes 300, while 300
        /// with forward stays 300. Zero speed shows a dialog and returns before the page is
        /// disabled.
        /// </summary>
        private void StartJog(bool isInvertSpeed)
        {
            if (CTRL_MotionsCommon.SITB_Speed.Value == 0)
            {
                ModalDialogHandler.Instance.Show(JogStr, "Can’t perform motion at zero speed.", EDialogTheme.WindowsDefault);
                return;
            }
            IsEnabled = false;
            if (isInvertSpeed)
                CTRL_MotionsCommon.SITB_Speed.Value *= -1;

            _JogMotionHandler.GetJogMotionPrelim(Axis);
        }

        private void OnJogMotionError(string err)
        {
            ModalDialogHandler.Instance.Show(JogStr, err , EDialogTheme.WindowsDefault);
            Finish(false);
        }

        /// <summary>
        /// Stores whether a jog follows, then requests the jerk check; the download continues in
        /// ContinueDownloading when that service ends.
        /// </summary>
        private void StartDownloading(bool isBeginJog)
        {
            _IsBeginJog = isBeginJog;
            _JerkState.IsCanDownloadJerk(Axis);
        }

        private void ContinueDownloading(object sender, SyvaZoEventArgs e)
        {
            // Smooth data is downloaded only when the reply is exactly JerkOK.
            CTRL_MotionsCommon.IsDownloadSmooth = e.MsgReceived == "JerkOK";
            _DataControlsSync.StartDownloading(Axis);
        }

        private void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // Apply ends here, while a jog sends the start command and waits for OnBeginSent to
            // call Finish.
            if (_IsBeginJog)
                _JogMotionHandler.StartJogMotion(Axis);
            else
                Finish(true);
        }

        #endregion

        #region Private Properties
        private readonly List<MsgToControlArgs> _Commands            = new List<MsgToControlArgs>();
        private readonly DataControlsSync       _DataControlsSync;
        private readonly JogMotionHandler       _JogMotionHandler    = new JogMotionHandler();
        private readonly MotionGeneralServices  _JerkState           = new MotionGeneralServices();
        /// <summary>
        /// Written by StartDownloading and read when the download ends.
        /// </summary>
        private          bool                   _IsBeginJog;
        #endregion

        /// <summary>
        /// Re-enables the page on its dispatcher thread whichever thread raised the callback; after
        /// a failure IsDataChanged stays set, so unapplied edits remain flagged.
        /// </summary>
        private void Finish(bool isAllGood)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => IsEnabled = true));
            if (isAllGood)
                IsDataChanged = false;
        }
    }
}
