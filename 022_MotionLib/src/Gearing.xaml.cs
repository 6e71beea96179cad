/*
 * Hosts the gearing page of a motion panel: it reads the gearing setup from an axis into its
 * controls, writes it back, and can then start a gearing motion. Every operation is a chain of
 * asynchronous callbacks. A refresh asks for MotionMode, sets the direct or indirect radio from
 * the reply, then uploads the bound values. Apply and Begin Motion also ask for MotionMode first,
 * then download through one of two paths. The direct path writes _DirectCommands. The indirect
 * path runs a jerk check and then downloads through _DataControlsSync. The page stays disabled
 * until a chain ends, fails, or motion starts.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaZo;
using static SyvaZo.CommAPIWrapper;
using DataRecLib;
using DataRecLib.Models;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using PCSuiteControls.ParameterSelection;

namespace MotionLib
{
    /// <summary>
    /// Interaction logic for Gearing.xaml
    /// </summary>
    public partial class Gearing : UserControl, ISnapshotPage
    {
        public const string GearingStr = "Gearing";

        /// <summary>
        /// Bindings used for refresh and for the indirect download; MasterFilt is marked
        /// DontDownload here, so the filter factor is uploaded with this list but written only
        /// through _DirectCommands.
        /// </summary>
        private readonly List<MsgToControlArgs> _Commands;
        /// <summary>
        /// Bindings written in direct mode; it shares the GearMaster, MasterModRev, MotionMode and
        /// MasterFact instances with _Commands, so any flag set on them applies to both lists.
        /// </summary>
        private readonly List<MsgToControlArgs> _DirectCommands;
        private readonly DataControlsDL _DirectDownloader;
        private readonly DataControlsSync _DataControlsSync;
        /// <summary>
        /// Each service instance handles one kind of request, so its single ServiceEndedEvent can
        /// be wired to the one handler that expects that reply.
        /// </summary>
        private readonly MotionGeneralServices _GetJerk;
        private readonly MotionGeneralServices _GetMotionMode;
        private readonly MotionGeneralServices _GetMotionStat;
        private readonly MoveHandling _MoveHandling;
        private readonly MsgToControlArgs _MotionModeArgs;
        /// <summary>
        /// Built in code and bound to the MotionMode command; its value is set from the radio
        /// buttons just before a download, and it is never uploaded.
        /// </summary>
        private readonly SmartIntTextBox _SITB_MotionMode;
        private readonly ParameterSelectionM _ParamSelectM;
        /// <summary>
        /// Holds the GearMaster value, which encodes the master parameter selection; it is
        /// converted to and from _ParamSelectM in UploadEnded and MessageChangedEventHandler.
        /// </summary>
        private readonly SmartIntTextBox _SITB_GearMaster;
        private readonly MsgToControlArgs _GearMasterArgs;
        private readonly MsgToControlArgs _MasterModRevArgs;

        /// <summary>
        /// True only when the drive reports a gear master profiler and knows the GearMaster
        /// mnemonic; it gates the master UI, the GearMaster transfer and the master validation.
        /// </summary>
        private bool _GearMasterSup;
        /// <summary>
        /// Sets what follows a successful download: None means apply only, while GearDirect or
        /// GearIndirect means start that motion afterwards.
        /// </summary>
        private EMotionMode _BeginMotionMode;
        /// <summary>
        /// Tells GotMotionModeEventHandler whether the MotionMode reply belongs to a refresh or to
        /// a download.
        /// </summary>
        private bool _IsUploading;

        /// <summary>
        /// Set through the DataControlsSync callback when a bound value changes; cleared when
        /// controls are re-enabled after a refresh, apply or motion start, and on disconnect.
        /// </summary>
        public bool IsDataChanged { get; private set; }

        private string _Axis;
        
        public string Axis
        {
            get => _Axis;
            // Assigning an axis immediately starts a full refresh, so the commands must already be
            // initialised (see Connect).
            set
            {
                _Axis = value;
                CTRL_Buttons.Axis = value;
                
                RefreshAll();
            }
        }

        public Gearing()
        {
            _Commands = new List<MsgToControlArgs>();
            _DirectCommands = new List<MsgToControlArgs>();

            _DirectDownloader = new DataControlsDL();
            _GetJerk = new MotionGeneralServices();
            _GetMotionMode = new MotionGeneralServices();
            _GetMotionStat = new MotionGeneralServices();
            _MoveHandling = new MoveHandling();
            _SITB_MotionMode = new SmartIntTextBox { IsSuppressDataChangedEvent = true };
            _ParamSelectM = new ParameterSelectionM("Master:", false);
            _SITB_GearMaster = new SmartIntTextBox();

            // Both components are created before InitializeComponent so that the handlers wired
            // below can reach them.
            InitializeComponent();
            CTRL_ParamSelectV.DataContext = new ParameterSelectionVM(_ParamSelectM);

            _ParamSelectM.MessageChangedEvent += MessageChangedEventHandler;

            TBLOCK_Profiler.Visibility = Visibility.Collapsed;

            _DataControlsSync = new DataControlsSync(GearingStr, () =>
            {
                IsDataChanged = true;
            });
            _DataControlsSync.UploadEndedEvent += UploadEnded;
            _DataControlsSync.DownloadEndedEvent += (s, e) => DownloadEndedEventHandler("");
            _DataControlsSync.ErrorEvent += ErrorEventHandler;

            _DirectDownloader.OnDone += DownloadEndedEventHandler;

            _GetJerk.ServiceEndedEvent += ContinueDownloadingForIndirect;
            _GetJerk.ErrorEvent += ErrorEventHandler;

            _GetMotionMode.ServiceEndedEvent += GotMotionModeEventHandler;
            _GetMotionMode.ErrorEvent += ErrorEventHandler;

            _GetMotionStat.ServiceEndedEvent += GotMotionStat;
            _GetMotionStat.ErrorEvent += ErrorEventHandler;

            _MoveHandling.MotionStartedEvent += (object sender, SimpleEvent_EventArgs args) =>
            {
                EnableControls();
            };
            _MoveHandling.ErrorEvent += ErrorEventHandler;

            CTRL_Buttons.BTN_RefreshAll.Click += (object sender, RoutedEventArgs args) => RefreshAll();
            CTRL_Buttons.BTN_ApplyAll.Click += (object sender, RoutedEventArgs args) => ApplyAll();

            // This instance goes into both lists, so the DontUpload and DontDownload values set in
            // Connect cover both paths.
            _GearMasterArgs = new MsgToControlArgs(
                "GearMaster",
                _SITB_GearMaster);

            _MasterModRevArgs = new MsgToControlArgs(
                "MasterModRev",
                SITB_MasterModRev);

            _MotionModeArgs = new MsgToControlArgs(
                "MotionMode",
                _SITB_MotionMode) { DontUpload = true };

            MsgToControlArgs masterFact = new MsgToControlArgs(
                "MasterFact",
                SITB_MasterFact);

            // The two MasterFilt bindings use the same scaling object, so the filter factor is
            // scaled the same way whether it is uploaded or written directly.
            MsgToControlArgs.ScalingFactor factor = new MsgToControlArgs.ScalingFactor(64, "F2");

            _Commands.Add(_GearMasterArgs);
            _Commands.Add(_MasterModRevArgs);
            _Commands.Add(_MotionModeArgs);
            _Commands.Add(masterFact);

            _Commands.Add(new MsgToControlArgs(
                "MasterFilt",
                SDTB_FilterFactor)
            {
                DontDownload = true,
                Factor = factor
            });

            CTRL_MotionsCommon.AddToCommandsList(_Commands);

            _DirectCommands.Add(_GearMasterArgs);
            _DirectCommands.Add(_MasterModRevArgs);
            _DirectCommands.Add(_MotionModeArgs);
            _DirectCommands.Add(masterFact);

            _DirectCommands.Add(new MsgToControlArgs(
                "MasterFilt",
                SDTB_FilterFactor)
            {
                Factor = factor
            });

            // Any change to the four values that BTN_UseMaster_Click sets re-evaluates whether to
            // show the button or the text.
            SITB_MasterFact.DataChangedEvent += (_) => SetMasterProfiler();
            SDTB_FilterFactor.DataChangedEvent += (_) => SetMasterProfiler();

            RADIO_DirectMode.Checked += (s, e) => SetMasterProfiler();
            RADIO_DirectMode.Unchecked += (s, e) => SetMasterProfiler();

            RADIO_IndirectMode.Checked += (s, e) => SetMasterProfiler();
            RADIO_IndirectMode.Unchecked += (s, e) => SetMasterProfiler();

            // The page stays disabled until Connect triggers the first upload and UploadEnded
            // re-enables it.
            IsEnabled = false;
        }

        public void Connect(string axis)
        {
            // Support is decided per connection. For example, a drive with the profiler flag set
            // but no GearMaster mnemonic gets false, so the master row and selector are hidden and
            // GearMaster is neither read nor written.
            _GearMasterSup =
                CommAPIWrapper.IdentityContainer.GearMasterProfiler &&
                CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("GearMaster") != null;

            _GearMasterArgs.DontUpload = _GearMasterArgs.DontDownload = !_GearMasterSup;
            SP_Master.Visibility = _GearMasterSup ? Visibility.Visible : Visibility.Collapsed;
            CTRL_ParamSelectV.Visibility = _GearMasterSup ? Visibility.Visible : Visibility.Collapsed;

            bool modRevSup =
                CommAPIWrapper.IdentityContainer.GearMasterProfiler &&
                CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("MasterModRev") != null;

            SP_MasterModRev.Visibility = modRevSup ? Visibility.Visible : Visibility.Collapsed;
            _MasterModRevArgs.DontUpload = _MasterModRevArgs.DontDownload = !modRevSup;

            _ParamSelectM.Connect(axis);
            CTRL_MotionsCommon.RefreshSmoothData();
            _DataControlsSync.InitCommands(_Commands);
            // Must come after InitCommands, because setting Axis starts the refresh and upload.
            Axis = axis;
        }

        public void AppendSnapshotParams(SnapshotParams p)
        {
            // Shared instances appear in both lists, so the snapshot can receive them twice.
            p.AppendParams(_Commands);
            p.AppendParams(_DirectCommands);
        }

        public void Disconnect()
        {
            _ParamSelectM.Disconnect();
            _DataControlsSync.ClearControls();
            IsDataChanged = false;
            IsEnabled = false;
        }

        public void RefreshAll()
        {
            IsEnabled = false;
            // The flag is set before the request goes out, so the reply is routed to the upload
            // branch.
            _IsUploading = true;
            _GetMotionMode.GetMotionMode(_Axis);
        }

        public void ApplyAll()
        {
            // Validation runs before the page is disabled, so a rejected apply leaves the controls
            // usable.
            if (!IsDataValid())
            {
                return;
            }

            IsEnabled = false;
            // None here means the chain ends after the download and no motion is started.
            StartDownloading(EMotionMode.None);
        }

        private bool IsDataValid()
        {
            if (CTRL_MotionsCommon.SITB_Speed.Value == 0)
            {
                ModalDialogHandler.Instance.Show(
                    GearingStr,
                    "Can’t perform motion at zero speed.",
                    EDialogTheme.Light,
                    "",
                    "");

                return false;
            }

            // The accepted range is 1/64 (0.015625, shown rounded in the message) through 1,
            // inclusive at both ends.
            if (SDTB_FilterFactor.Value < 1d / 64 || SDTB_FilterFactor.Value > 1)
            {
                ModalDialogHandler.Instance.Show(
                    GearingStr,
                    "'Gearing filter factor' must be between '0.0156' and '1'",
                    EDialogTheme.Light,
                    "",
                    "");

                return false;
            }

            // The master selection is only checked when the drive supports a gear master;
            // otherwise an invalid selection is ignored.
            if (_GearMasterSup && !_ParamSelectM.IsValid)
            {
                ModalDialogHandler.Instance.Show(
                    GearingStr,
                    "Invalid Master array index",
                    EDialogTheme.Light,
                    "",
                    "");

                return false;
            }

            return true;
        }

        private void UploadEnded(object sender, SimpleEvent_EventArgs e)
        {
            // Invoke is synchronous, so the parameter selector is updated before EnableControls
            // runs.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                // GearMaster holds an encoded parameter reference. When it cannot be decoded, the
                // selector is marked invalid instead of keeping a stale choice.
                var selParam = ParameterCanDescriptionHandler.ParameterDataFromCanDescription(_SITB_GearMaster.Value);

                if (selParam == null)
                {
                    _ParamSelectM.SetToInvalid();
                }
                else
                {
                    _ParamSelectM.SetSelection(
                        selParam.ParameterAxis,
                        selParam.ParameterFullData.Mnemonic,
                        selParam.ParameterIndex);

                    // The selection was just loaded from the drive, so it is not counted as a user
                    // edit.
                    _ParamSelectM.SetNotModified();
                }

                _ParamSelectM.SourceTooltip = _SITB_GearMaster.ToolTip.ToString();
            }));

            EnableControls();
        }

        private void StartDownloading(EMotionMode afterDownloadMotionMode)
        {
            // This must be stored before the MotionMode query, because the reply handler reads it
            // to choose the download path and the follow-up action.
            _BeginMotionMode = afterDownloadMotionMode;
            _IsUploading = false;
            _GetMotionMode.GetMotionMode(_Axis);
        }

        private void GotMotionModeEventHandler(object sender, SyvaZo.Services.SyvaZoEventArgs e)
        {
            // If the reply doesn't parse, the value becomes 0, which the upload branch then treats
            // as indirect mode.
            int.TryParse(e.MsgReceived, out int currDtbMode);

            // On refresh, the drive's current mode sets the radio: only GearDirect selects direct,
            // and every other mode selects indirect. Values are uploaded only after this.
            if (_IsUploading)
            {
                if (currDtbMode == (int)EMotionMode.GearDirect)
                {
                    Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        RADIO_DirectMode.IsChecked = true;
                    }));
                }
                else
                {
                    Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        RADIO_IndirectMode.IsChecked = true;
                    }));
                }

                _DataControlsSync.StartUploading(Axis);
                return;
            }

            EMotionMode currMode = EMotionMode.None;

            // The radio state is read on the UI thread. Because Invoke blocks, currMode is already
            // set when it is used below.
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                currMode = RADIO_DirectMode.IsChecked == true ?
                    EMotionMode.GearDirect : EMotionMode.GearIndirect;

                _SITB_MotionMode.Value = (int)currMode;
            }));
            

            if (_BeginMotionMode == EMotionMode.None)
            {
                // For apply only, MotionMode is written only if it differs. For example, if the
                // drive already reports GearIndirect and indirect is selected, MotionMode is
                // skipped.
                _MotionModeArgs.DontDownload = currDtbMode == (int)currMode;

                if (currMode == EMotionMode.GearDirect)
                {
                    _DirectDownloader.StartDownloading(_DirectCommands, Axis, false);
                }
                else if (currMode == EMotionMode.GearIndirect)
                {
                    // Indirect mode first checks whether jerk smoothing may be written;
                    // ContinueDownloadingForIndirect then performs the download.
                    _GetJerk.IsCanDownloadJerk(Axis);
                }
            }
            else
            {
                // When a motion follows, MotionMode is never downloaded here; the requested mode
                // is passed to _MoveHandling.Start after the download instead.
                if (_BeginMotionMode == EMotionMode.GearDirect)
                {
                    _MotionModeArgs.DontDownload = true;
                    _DirectDownloader.StartDownloading(_DirectCommands, Axis, false);
                }
                else if (_BeginMotionMode == EMotionMode.GearIndirect)
                {
                    _MotionModeArgs.DontDownload = true;
                    _GetJerk.IsCanDownloadJerk(Axis);
                }
            }
        }

        private void ContinueDownloadingForIndirect(object sender, SyvaZo.Services.SyvaZoEventArgs e)
        {
            // The smoothing value is included only when the jerk check replied JerkOK.
            CTRL_MotionsCommon.IsDownloadSmooth = e.MsgReceived == MotionGeneralServices.JerkOkStr;
            _DataControlsSync.StartDownloading(Axis, false);
        }

        /// <summary>
        /// Receives the direct downloader's result string and an empty string from the
        /// DataControlsSync download; a non-empty string is treated as an error.
        /// </summary>
        private void DownloadEndedEventHandler(string err)
        {
            if (!string.IsNullOrEmpty(err))
            {
                ErrorEventHandler(this, new SimpleEvent_EventArgs(err));
                return;
            }

            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                _ParamSelectM.SetNotModified();
            }));

            // With no motion requested, the chain ends here. Otherwise the controls are re-enabled
            // later through MotionStartedEvent.
            if (_BeginMotionMode == EMotionMode.None)
            {
                EnableControls();
                return;
            }

            _MoveHandling.Start(Axis, _BeginMotionMode);
        }

        /// <summary>
        /// This ends any chain on failure: the page is re-enabled but IsDataChanged is left as it
        /// was.
        /// </summary>
        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                IsEnabled = true;
            }));
        }

        private void BTN_BeginMotion_Click(object sender, RoutedEventArgs e)
        {
            if (!IsDataValid())
            {
                return;
            }

            IsEnabled = false;
            // Motion status is checked before anything is downloaded; GotMotionStat continues the
            // chain.
            _GetMotionStat.GetMotionStat(Axis);
        }

        private void BTN_UseMaster_Click(object sender, RoutedEventArgs e)
        {
            // Keeps the current axis and selects PosRef index 0. Setting these values fires the
            // change handlers, which then switch the button to the text.
            _ParamSelectM.SetSelection(_ParamSelectM.SelectedAxis, "PosRef", 0);
            SITB_MasterFact.Value = 65536;
            RADIO_DirectMode.IsChecked = true;
            SDTB_FilterFactor.Value = 1;
        }

        private void SetMasterProfiler()
        {
            // The text replaces the button only when all four values match exactly what
            // BTN_UseMaster_Click sets; any other combination shows the button again.
            if (_ParamSelectM.ParameterData?.Mnemonic == "PosRef" &&
                SITB_MasterFact.Value == 65536 &&
                RADIO_DirectMode.IsChecked == true &&
                SDTB_FilterFactor.Value == 1)
            {
                BTN_UseMaster.Visibility = Visibility.Collapsed;
                TBLOCK_UseMaster.Visibility = Visibility.Visible;
                return;
            }

            BTN_UseMaster.Visibility = Visibility.Visible;
            TBLOCK_UseMaster.Visibility = Visibility.Collapsed;
        }

        private void GotMotionStat(object sender, SyvaZo.Services.SyvaZoEventArgs e)
        {
            // Only a reply of exactly "0" lets the motion proceed; any other status shows the move
            // error and re-enables the page.
            if (e.MsgReceived != "0")
            {
                ModalDialogHandler.Instance.Show(
                    GearingStr,
                    MoveHandling.GetErrStr(GearingStr),
                    EDialogTheme.Light,
                    "",
                    "");

                ErrorEventHandler(this, new SimpleEvent_EventArgs());
                return;
            }

            bool directChecked = false;

            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                directChecked = RADIO_DirectMode.IsChecked == true;
            }));

            // The radio state at this moment decides both the download path and the motion that is
            // started.
            StartDownloading(directChecked ? EMotionMode.GearDirect : EMotionMode.GearIndirect);
        }

        private void MessageChangedEventHandler()
        {
            // GearMaster is cleared first, so an invalid selection leaves it at 0 instead of the
            // previous encoding.
            _SITB_GearMaster.Value = 0;

            if (!_ParamSelectM.IsValid)
            {
                return;
            }

            ParameterData selectedParam = new ParameterData
            {
                ParameterFullData = _ParamSelectM.ParameterData,
                ParameterAxis = _ParamSelectM.SelectedAxis,
                ParameterIndex = _ParamSelectM.ArrayIndex
            };

            // The selected axis, parameter and array index are encoded into one integer that is
            // downloaded as GearMaster.
            _SITB_GearMaster.Value = ParameterCanDescriptionHandler.CanDescriptionFromParameterData(selectedParam);

            SetMasterProfiler();
        }

        private void EnableControls()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
            {
                IsEnabled = true;
            }));

            // Cleared after the re-enable request, because the values on screen now match the
            // drive.
            IsDataChanged = false;
        }
    }
}
