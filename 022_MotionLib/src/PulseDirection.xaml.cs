/*
 * Manages the pulse/direction page for one axis: reading and writing its parameters and starting a
 * direct or indirect pulse/direction motion. Refresh, apply and begin-motion all first query the
 * drive's motion mode, and GotMotionModeEventHandler then either sets the mode radio buttons and
 * uploads, or chooses a download path from the selected mode. Direct mode writes a short command
 * list through its own downloader, while indirect mode runs a jerk check and then the full sync
 * download. After a begin request the download is followed by MoveHandling's start sequence. The
 * page stays disabled until FinishAction or an error re-enables it.
 */
#region Usings

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using GeneralComms;
using GeneralServices;
using PCSuiteCommons.CustomControls;
using SyvaZo.Services;
using PCSuiteControls;

#endregion

namespace MotionLib
{
    public partial class PulseDirection : ISnapshotPage
    {
        public bool IsDataChanged { get; private set; }

        #region Constructor

        public PulseDirection()
        {
            InitializeComponent();

            _DataControlsSync = new DataControlsSync(PulseDirStr, () => IsDataChanged = true);
            _DataControlsSync.UploadEndedEvent   += (s, e) => FinishAction();
            _DataControlsSync.DownloadEndedEvent += (s, e) => DownloadEndedEventHandler("");
            _DataControlsSync.ErrorEvent         += ErrorEventHandler;
            
            _DirectMoveDownloader.OnDone += DownloadEndedEventHandler;

            _GetJerk.ServiceEndedEvent       += ContinueDownloadingForIndirect;
            _GetJerk.ErrorEvent              += ErrorEventHandler;

            _GetMotionMode.ServiceEndedEvent += GotMotionModeEventHandler;
            _GetMotionMode.ErrorEvent        += ErrorEventHandler;

            _GetMotionStat.ServiceEndedEvent += GotMotionStat;
            _GetMotionStat.ErrorEvent        += ErrorEventHandler;

            _MoveHandling.MotionStartedEvent += (sender, args) => FinishAction();
            _MoveHandling.ErrorEvent         += ErrorEventHandler;

            CTRL_Buttons.BTN_RefreshAll.Click += (sender, args) => RefreshAll();
            CTRL_Buttons.BTN_ApplyAll.Click   += (sender, args) => ApplyAll();

            // The mode is never uploaded as a value: refresh reads it separately to set the radio
            // buttons, and _SITB_MotionMode carries the value for download.
            _MotionModeArgs = new MsgToControlArgs(CommonStrings.MotionMode, _SITB_MotionMode) { DontUpload = true };

            // Stays collapsed until an axis is set; the Axis setter shows it when IsPD_Warning
            // holds for that axis.
            TBLOCK_AviodPD.Visibility = Visibility.Collapsed;
            IsEnabled = false;
        }

        #endregion

        #region Public ISnapshotPage
        public const string PulseDirStr = "Pulse/Direction";
        private string _Axis;
        public string Axis
        {
            get => _Axis;
            set
            {
                _Axis = value;
                CTRL_Buttons.Axis = value;
                TBLOCK_AviodPD.Visibility = CommonStrings.IsPD_Warning(value) ? Visibility.Visible : Visibility.Collapsed;
                RefreshAll();
            }
        }

        public void Connect(string axis)
        {
            // fact
            var factorOrNum = new MsgToControlArgs("PDFact", SITB_InputFactor_Num);
            var factorOrDen = new MsgToControlArgs("PDFactDen", SITB_InputFactor_Den);

            // Whether the PDPosFilt mnemonic is known decides the filter mnemonic, the scaling
            // factor (100 rather than 64), the tooltip and whether the units label shows.
            var isAccurate100 = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("PDPosFilt") != null;
            var factor = new MsgToControlArgs.ScalingFactor(isAccurate100 ? 100 : 64, "F2");
            var filtFact = isAccurate100 ? "PDPosFilt" : "PDFiltFact";
            SDTB_FilterFactor.ToolTip = isAccurate100 ? "Defines a first-order filter frequency that is applied to the Pulse and Direction input" :
                                                                                           "Pulse/Direction input filter factor. Range of 1/64 to 1, with resolution of 1/64. Smaller values are slower filter";
            LBL_PdFiltUnits.Visibility = isAccurate100 ? Visibility.Visible : Visibility.Collapsed;

            // Before the list is built: it decides whether the jerk entries join the common ones.
            CTRL_MotionsCommon.RefreshSmoothData();
            // Cleared first so that a repeated Connect rebuilds the lists instead of adding
            // duplicate entries.
            _Commands.Clear();
            _Commands.Add(_MotionModeArgs);
            _Commands.Add(factorOrNum);
            _Commands.Add(factorOrDen);
            // Excluded from the general download, so in indirect mode the filter value is only
            // uploaded; the direct list's entry for the same mnemonic has no such flag and is
            // written.
            _Commands.Add(new MsgToControlArgs(filtFact, SDTB_FilterFactor)
            {
                DontDownload = true,
                Factor = factor
            });

            CTRL_MotionsCommon.AddToCommandsList(_Commands);

            // The direct list reuses the same mode and factor entry objects, so a DontDownload
            // change on _MotionModeArgs affects both lists.
            _DirectMoveCommands.Clear();
            _DirectMoveCommands.Add(_MotionModeArgs);
            _DirectMoveCommands.Add(factorOrNum);
            _DirectMoveCommands.Add(factorOrDen);
            _DirectMoveCommands.Add(new MsgToControlArgs(filtFact, SDTB_FilterFactor)
            {
                Factor = factor
            });

            // InitCommands must come before Axis is set, because the Axis setter starts a refresh
            // that uploads these commands.
            _DataControlsSync.InitCommands(_Commands);
            Axis = axis;
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(_Commands);
            // Entries held by both lists, such as the mode and the factor pair, are appended
            // twice.
            p.AppendParams(_DirectMoveCommands);
        }

        public void Disconnect()
        {
            _DataControlsSync.ClearControls();
            TBLOCK_AviodPD.Visibility = Visibility.Collapsed;
            IsDataChanged = false;
            IsEnabled = false;
        }

        public void RefreshAll()
        {
            IsEnabled = false;
            // Tells the mode reply handler to set the radio buttons and upload rather than
            // download.
            _IsUploading = true;
            _GetMotionMode.GetMotionMode(_Axis);
        }

        public void ApplyAll()
        {
            StartDownloading(EMotionMode.None);
        }

        #endregion

        #region Private
        /// <summary>
        /// afterDownloadMotionMode None means a plain apply; PD_Direct or PD_Indirect means that
        /// motion is started after the download.
        /// </summary>
        private void StartDownloading(EMotionMode afterDownloadMotionMode)
        {
            IsEnabled = false;
            _BeginMotionMode = afterDownloadMotionMode;
            _IsUploading = false;
            _GetMotionMode.GetMotionMode(_Axis);
        }

        private void GotMotionModeEventHandler(object sender, SyvaZoEventArgs e)
        {
            // A reply that isn't an integer parses as 0.
            int.TryParse(e.MsgReceived, out int uploadedMode);

            if (_IsUploading)
            {
                // Any mode other than PD_Direct checks the indirect radio button.
                if (uploadedMode == (int)EMotionMode.PD_Direct)
                {
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                        RADIO_DirectMode.IsChecked = true));
                }
                else
                {
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                        RADIO_IndirectMode.IsChecked = true
                    ));
                }

                _DataControlsSync.StartUploading(Axis);
            }
            else
            {
                var currMode = EMotionMode.None;

                // Invoke runs synchronously, so currMode and the mode text box are set before the
                // checks below read them.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() =>
                {
                   currMode = RADIO_DirectMode.IsChecked == true ? EMotionMode.PD_Direct : EMotionMode.PD_Indirect;

                   _SITB_MotionMode.Value = (int) currMode; 
                }));

                if (_BeginMotionMode == EMotionMode.None)
                {
                    // On a plain apply the mode is sent only if it differs from the drive's: with
                    // the drive in PD_Direct and Direct selected, DontDownload is true and the
                    // mode is skipped.
                    _MotionModeArgs.DontDownload = uploadedMode == (int) currMode;
                    if (currMode == EMotionMode.PD_Direct)
                    {
                        _DirectMoveDownloader.StartDownloading(_DirectMoveCommands, Axis);
                    }
                    else if (currMode == EMotionMode.PD_Indirect)
                    {
                        _GetJerk.IsCanDownloadJerk(Axis);
                    }
                }
                else
                {
                    if (_BeginMotionMode == EMotionMode.PD_Direct)
                    {
                        // Before a motion the mode is skipped here because MoveHandling.Start
                        // sends it as its first message.
                        _MotionModeArgs.DontDownload = true;
                        _DirectMoveDownloader.StartDownloading(_DirectMoveCommands, Axis);
                    }
                    else if (_BeginMotionMode == EMotionMode.PD_Indirect)
                    {
                        _MotionModeArgs.DontDownload = true;
                        _GetJerk.IsCanDownloadJerk(Axis);
                    }
                    
                }
            }
        }

        private void ContinueDownloadingForIndirect(object sender, SyvaZoEventArgs e)
        {
            CTRL_MotionsCommon.IsDownloadSmooth = e.MsgReceived == "JerkOK";
            _DataControlsSync.StartDownloading(Axis);
        }

        /// <summary>
        /// Shared end point of both download paths: the sync download passes an empty string, and
        /// the direct downloader passes its own text.
        /// </summary>
        private void DownloadEndedEventHandler(string err)
        {
            if (!string.IsNullOrEmpty(err))
            {
                ErrorEventHandler(this, new SimpleEvent_EventArgs(err));
            }
            else
            {
                if (_BeginMotionMode == EMotionMode.None)
                    FinishAction();
                else
                    _MoveHandling.Start(Axis, _BeginMotionMode);
            }
        }

        /// <summary>
        /// Only re-enables the page; IsDataChanged keeps its value.
        /// </summary>
        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => IsEnabled = true));
        }

        private void BTN_BeginMotion_Click(object sender, RoutedEventArgs e)
        {
            if (CTRL_MotionsCommon.SITB_Speed.Value == 0)
            {
                ModalDialogHandler.Instance.Show(PulseDirStr, "Can’t perform motion at zero speed.", EDialogTheme.WindowsDefault);
            }
            else
            {
                // GotMotionStat uses the motion state reply to decide whether a new motion may
                // start.
                _GetMotionStat.GetMotionStat(Axis);
            }
        }

        private void GotMotionStat(object sender, SyvaZoEventArgs e)
        {
            // Any reply other than 0 blocks the motion, shows the dialog and re-enables the page.
            if (e.MsgReceived != "0") // not finished
            {
                ModalDialogHandler.Instance.Show(PulseDirStr, MoveHandling.GetErrStr(PulseDirStr), EDialogTheme.WindowsDefault);
                ErrorEventHandler(this, new SimpleEvent_EventArgs());
            }
            else
            {
                // The radio button is read on the UI thread, so StartDownloading runs inside
                // Invoke.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => StartDownloading(RADIO_DirectMode.IsChecked == true ? EMotionMode.PD_Direct : EMotionMode.PD_Indirect)));
            }
        }

        /// <summary>
        /// Reached after an upload, after a plain apply, or once a motion has started.
        /// </summary>
        private void FinishAction()
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => IsEnabled = true));
            IsDataChanged = false;
        }

        private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
        private readonly List<MsgToControlArgs> _DirectMoveCommands = new List<MsgToControlArgs>();
        private readonly DataControlsSync _DataControlsSync;

        private readonly DataControlsDL _DirectMoveDownloader = new DataControlsDL();
        private readonly MotionGeneralServices _GetJerk = new MotionGeneralServices();
        private readonly MotionGeneralServices _GetMotionMode = new MotionGeneralServices();
        private readonly MotionGeneralServices _GetMotionStat = new MotionGeneralServices();
        private readonly MoveHandling _MoveHandling = new MoveHandling();
        private readonly MsgToControlArgs _MotionModeArgs;
        /// <summary>
        /// Off-screen box holding the mode value that _MotionModeArgs downloads; it is filled from
        /// the radio buttons just before each download.
        /// </summary>
        private readonly SmartIntTextBox _SITB_MotionMode = new SmartIntTextBox { IsSuppressDataChangedEvent = true };
        private bool _IsUploading;
        /// <summary>
        /// Holds None for refresh and plain apply; otherwise it holds the mode to start once the
        /// download ends.
        /// </summary>
        private EMotionMode _BeginMotionMode;

        #endregion
    }
}
