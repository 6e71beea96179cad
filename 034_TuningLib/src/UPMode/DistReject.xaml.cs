/*
 * Drives a two-pass test of the disturbance-rejection feature on one axis and keeps its settings
 * in sync with the drive. Settings move through DataControlsSync: RefreshAll uploads them and
 * ApplyAll downloads them. A run reuses the same download chain, with _State recording which step
 * comes next. Each pass is a chain of asynchronous replies: jerk check, MotorOn query, download,
 * CalcFilters, PosRef query, a move to PosFrom, then a recorded move to PosTo. The first pass runs
 * with the feature Off and the second with it On, and both recordings are charted together; any
 * error or Stop goes through OnError, which halts every mover and switches the motor and the
 * feature off.
 */
using SyvaZo;
using SyvaZo.Services;
using AlgorithmsWrapper;
using Charter;
using CharterLib;
using DataRecLib;
using DesignIdentCommon;
using GeneralComms;
using GeneralServices;
using MotionLib;
using MotionLib.PTP;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Task = System.Threading.Tasks.Task;

namespace TuningLib.UPMode
{
    public partial class DistReject : UserControl, INotifyPropertyChanged, GeneralServices.Interfaces.IApplyOrRefreshData, ISnapshotPage
    {
        /// <summary>
        /// Mnemonic of the feature's on/off parameter. Its presence in the message table decides
        /// whether the page is supported at all, and it is also downloaded and included in
        /// snapshots.
        /// </summary>
        public const string UPMDistOn = "UPMDistOn";
        /// <summary>
        /// Receives the combined chart once both passes finish; when unset, the graph is built but
        /// not shown.
        /// </summary>
        public Action<GraphData> OnSaveAndShowChart { get; set; }
        public string Axis { get; private set; }
        /// <summary>
        /// Set by DataControlsSync whenever a bound control is edited, and cleared after every
        /// upload, plain apply and finished run.
        /// </summary>
        public bool DataChanged { get; set; }

        #region Properties

        /// <summary>
        /// Bound two-way to SITB_PosFrom, so when Connect reloads the box this value is set too;
        /// every move to start and the trigger read the start position from here.
        /// </summary>
        private int _PosFrom;

        /// <summary>
        /// Position from
        /// </summary>
        public int PosFrom
        {
            get { return _PosFrom; }
            set
            {
                _PosFrom = value;
                OnPropertyChanged("PosFrom");
            }
        }

        /// <summary>
        /// Bound two-way to SITB_PosTo; the recorded pass moves to this position.
        /// </summary>
        private int _PosTo;

        /// <summary>
        /// Position to
        /// </summary>
        public int PosTo
        {
            get { return _PosTo; }
            set
            {
                _PosTo = value;
                OnPropertyChanged("PosTo");
            }
        }

        private string _Status;

        /// <summary>
        /// Status
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set
            {
                _Status = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Counts completed steps of a run: two moves to start, two recorded passes and the final
        /// result. That is five in all, matching the progress bar's maximum, and RunProfiler resets
        /// it to zero.
        /// </summary>
        private int _ProfileProgress;

        /// <summary>
        /// Profile progress
        /// </summary>
        public int ProfileProgress
        {
            get { return _ProfileProgress; }
            set
            {
                _ProfileProgress = value;
                OnPropertyChanged("ProfileProgress");
            }
        }

        /// <summary>
        /// True from the first move to start until FinalizeRun; it enables the Stop button.
        /// </summary>
        private bool _InMotion;

        /// <summary>
        /// Motion flag
        /// </summary>
        public bool InMotion
        {
            get { return _InMotion; }
            set
            {
                _InMotion = value;
                OnPropertyChanged("InMotion");
            }
        }

        /// <summary>
        /// False while an upload, download or run is in progress; the upload and download handlers
        /// and FinalizeRun set it back to true.
        /// </summary>
        private bool _UIEnabled;

        /// <summary>
        /// Indicates whether the user interface is enabled or not.
        /// </summary>
        public bool UIEnabled
        {
            get { return _UIEnabled; }
            set
            {
                _UIEnabled = value;
                OnPropertyChanged("UIEnabled");
            }
        }

        #endregion

        /// <summary>
        /// Supplies the selected identification plant that CalcPlantGain fits.
        /// </summary>
        private readonly General _General;
        /// <summary>
        /// Moves the bound parameters between the controls and the drive; its events drive both the
        /// refresh chain and the apply/run chain.
        /// </summary>
        private readonly DataControlsSync _DCS;
        /// <summary>
        /// Hidden boxes that only receive MotorType and ControlMode on upload and are never
        /// downloaded, so SetIsSupported can check them.
        /// </summary>
        private readonly SmartIntTextBox _MotorType = new SmartIntTextBox();
        private readonly SmartIntTextBox _ControlMode = new SmartIntTextBox();

        /// <summary>
        /// Mover that is started after CalcFilters finishes; null ends the chain there, as in a
        /// plain apply.
        /// </summary>
        private MoveOnly _ContinueWith;

        /// <summary>
        /// Kept as fields so that the jerk and motor-on replies can toggle DontDownload on these
        /// entries before each download.
        /// </summary>
        private MsgToControlArgs _SmoothArgs;
        private MsgToControlArgs _UPMDistSystemArgs;
        private MsgToControlArgs _UPMDistFilterArgs;

        /// <summary>
        /// One mover per pass for the move to PosFrom, so each OnDone leads into its own pass.
        /// </summary>
        private readonly MoveOnly _MoveToStart_1 = new MoveOnly();
        private readonly MoveOnly _MoveToStart_2 = new MoveOnly();

        /// <summary>
        /// Tells DCS_DownloadEndedEvent what to do after a download: stop, or continue into pass 1
        /// or pass 2.
        /// </summary>
        private enum State
        {
            JustApplyAll,
            MoveToStart_1,
            MoveToStart_2,
        }
        private State _State;

        /// <summary>
        /// Recording movers for the Off and On passes; their OnDone handlers store the uploaded
        /// recordings.
        /// </summary>
        private readonly MoveRepWaitForRec _RunProfile_1 = new MoveRepWaitForRec(1);
        private readonly MoveRepWaitForRec _RunProfile_2 = new MoveRepWaitForRec(1);
        /// <summary>
        /// The mover that GotPosRef will command; MoveToPosFrom sets it just before the PosRef
        /// query.
        /// </summary>
        private MoveOnly _Mover;
        /// <summary>
        /// Recordings of the Off and On passes; the chart takes the reference lines and the time
        /// axis from the first one only.
        /// </summary>
        private RecUploadResult _P1_Result;
        private RecUploadResult _P2_Result;

        /// <summary>
        /// Each request has its own wrapper, so each reply event goes to its own handler in the
        /// chain.
        /// </summary>
        private readonly APISendWrapper _GetPosRef = new APISendWrapper(true);
        private readonly MotionGeneralServices _GetJerk = new MotionGeneralServices();
        private readonly APISendWrapper _GetMotorOn = new APISendWrapper(true);
        private readonly APISendWrapper _SetStuff = new APISendWrapper(true);
        private readonly APISendWrapper _MotorOnOff = new APISendWrapper(true);
        private readonly APISendWrapper _SendCalcFilt = new APISendWrapper(true);

        /// <summary>
        /// _Supported is fixed in Connect from the mnemonic table. _WithUPMDistFilter marks drives
        /// that also expose UPMDistFilter, which changes the slider range, the download list, the
        /// snapshot and the defaults.
        /// </summary>
        private bool _Supported;
        private bool _WithUPMDistFilter;

        /// <summary>
        /// Settings keys under which Disconnect saves and Connect restores the two positions.
        /// </summary>
        private const string PosFromSetup = "UPM_DistRegectPosFrom";
        private const string PosToSetup = "UPM_DistRegectPosTo";
        private const string UPMDistReject = "UPMDistReject";
        private const string UPMDistFilter = "UPMDistFilter";
        private const string UPMDistSystem = "UPMDistSystem";

        /// <summary>
        /// Wires every asynchronous reply to the next step of its chain, and sends all failures to
        /// OnError except those of _SetStuff.
        /// </summary>
        public DistReject(General general)
        {
            this._General = general;

            this.InitializeComponent();
            this.DataContext = this;

            // Any edit in a bound control marks the page as changed.
            this._DCS = new DataControlsSync(General.ToolNameL, delegate
            {
                DataChanged = true;
            });
            this._DCS.ErrorEvent += delegate(object s, SimpleEvent_EventArgs e)
            {
                OnError(e.Message);
            };
            this._DCS.UploadEndedEvent += DCS_UploadEndedEvent;
            this._DCS.DownloadEndedEvent += DCS_DownloadEndedEvent;

            this._MoveToStart_1.OnError += OnError;
            this._MoveToStart_1.OnDone += GotToStartMotion_1;
            this._MoveToStart_2.OnError += OnError;
            this._MoveToStart_2.OnDone += GotToStartMotion_2;

            this._RunProfile_1.OnError += OnError;
            this._RunProfile_1.OnDone += DoneProfile_1;
            this._RunProfile_2.OnError += OnError;
            this._RunProfile_2.OnDone += DoneProfile_2;

            this._GetPosRef.ErrorEvent += delegate(object s, SimpleEvent_EventArgs e)
            {
                OnError(e.Message);
            };
            this._GetPosRef.ServiceEndedEvent += GotPosRef;

            this._GetJerk.ServiceEndedEvent += GotJerk;
            this._GetJerk.ErrorEvent += delegate(object s, SimpleEvent_EventArgs e)
            {
                OnError(e.Message);
            };

            this._GetMotorOn.ErrorEvent += delegate(object s, SimpleEvent_EventArgs e)
            {
                OnError(e.Message);
            };
            this._GetMotorOn.ServiceEndedEvent += GotMotorOn;

            // _SetStuff failures only show a dialog instead of calling OnError. OnError itself
            // sends through _SetStuff via FinalizeRun, so this keeps a failing send from
            // re-entering OnError.
            this._SetStuff.ErrorEvent += delegate(object s, SimpleEvent_EventArgs e)
            {
                ModalDialogHandler.Instance.Show(General.ToolNameL, "Error: " + e.Message, EDialogTheme.Action);
            };

            this._SendCalcFilt.ErrorEvent += delegate(object s, SimpleEvent_EventArgs e)
            {
                OnError(e.Message);
            };
            // CalcFilters is the last step before motion; MoveToPosFrom does nothing when
            // _ContinueWith is null.
            this._SendCalcFilt.ServiceEndedEvent += delegate
            {
                MoveToPosFrom(_ContinueWith);
            };

            BTN_RunProfiler.Click += delegate
            {
                RunProfiler(runCompare: false);
            };
            BTN_Compare.Click += delegate
            {
                RunProfiler(runCompare: true);
            };
            // Stop takes the same path as any failure, so it halts all movers and turns the motor
            // and the feature off.
            BTN_StopProfiler.Click += delegate
            {
                OnError("Operation stopped by user");
            };

            this.BTN_MotorOn.Click += delegate
            {
                _MotorOnOff.SendMessage(Axis, "MotorOn=1");
            };
            this.BTN_MotorOff.Click += delegate
            {
                _MotorOnOff.SendMessage(Axis, "MotorOn=0");
            };
        }

        /// <summary>
        /// Checks support, binds the parameter list and then uploads it through AxisChanged. When
        /// the feature's mnemonic is missing, it only shows the unsupported notice, and ApplyAll
        /// and RefreshAll then return early.
        /// </summary>
        public void Connect(string axis)
        {
            Axis = axis;

            _Supported = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(UPMDistOn) != null;
            // Motor type and control mode are passed as 0 here, so only support decides visibility
            // until the upload reports the real values.
            SetIsSupported(_Supported, 0, 0);
            if (!_Supported)
                return;

            JerkHandler.InitSmoothCombo(CBOX_Smooth, true);
            this._SmoothArgs = new MsgToControlArgs(JerkHandler.GetSmoothMessage(), CBOX_Smooth);

            this._UPMDistSystemArgs = new MsgToControlArgs(UPMDistSystem, SITB_UPMDistSystem);
            this._UPMDistFilterArgs = new MsgToControlArgs(UPMDistFilter, SDTB_UPMDistFilter);

            // Writing the boxes also updates PosFrom and PosTo through the two-way bindings; when
            // the settings are missing, the positions start at 0 and 1000.
            SITB_PosFrom.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(PosFromSetup, 0);
            SITB_PosTo.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(PosToSetup, 1000);

            // MotorType and ControlMode are upload-only. The Smooth, System and Filter entries may
            // also be skipped on a given download, as decided by GotJerk and GotMotorOn.
            var setUpDown = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("Accel", SITB_Accel),
                new MsgToControlArgs("Decel", SITB_Decel),
                _SmoothArgs,
                new MsgToControlArgs("AccelFact", SITB_AccelFactor),
                new MsgToControlArgs("Speed", SITB_Speed),
                new MsgToControlArgs("RptWait", SITB_RptWait),

                new MsgToControlArgs(UPMDistOn, CBOX_UPMDistOn),
                new MsgToControlArgs(UPMDistReject, SDTB_UPMDistReject),
                _UPMDistSystemArgs,

                new MsgToControlArgs("MotorType", _MotorType) { DontDownload = true },
                new MsgToControlArgs("ControlMode", _ControlMode) { DontDownload = true },
            };

            _WithUPMDistFilter = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(UPMDistFilter) != null;
            // With the filter parameter, the rejection slider gets a fixed 100 to 2000 range and a
            // default marker. Without it, the range comes from the drive's limits for
            // UPMDistReject.
            if (_WithUPMDistFilter)
            {
                setUpDown.Add(_UPMDistFilterArgs);
                SP_UPMDistFilter.Visibility = Visibility.Visible;

                RECT_UPMDistRejectDef.Visibility = Visibility.Visible;
                SLDR_UPMDistReject.Minimum = 100;
                SLDR_UPMDistReject.Maximum = 2000;
            }
            else
            {
                SP_UPMDistFilter.Visibility = Visibility.Collapsed;

                RECT_UPMDistRejectDef.Visibility = Visibility.Collapsed;
                MessageData msg = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(UPMDistReject);
                SLDR_UPMDistReject.Minimum = msg.MinValue;
                SLDR_UPMDistReject.Maximum = msg.MaxValue;
            }

            _DCS.InitCommands(setUpDown, null);
            AxisChanged(axis);
        }

        /// <summary>
        /// Saves the positions as strings before clearing the controls, so the next Connect can
        /// restore them.
        /// </summary>
        public void Disconnect()
        {
            SettingsHandler.Instance.SetSettingsData(PosFromSetup, string.Format("{0}", SITB_PosFrom.Value));
            SettingsHandler.Instance.SetSettingsData(PosToSetup, string.Format("{0}", SITB_PosTo.Value));

            _DCS.ClearControls();
            SITB_PosFrom.ClearSTB();
            SITB_PosTo.ClearSTB();

            DataChanged = false;
        }

        public void AxisChanged(string axis)
        {
            Axis = axis;
            RefreshAll();
        }

        /// <summary>
        /// Public abort used by the host; it follows the same path as the Stop button.
        /// </summary>
        public void StopProfiler()
        {
            OnError("Operation aborted");
        }

        // IApplyOrRefreshData - ENTRY POINT
        public void ApplyAll()
        {
            // Does nothing on unsupported drives; otherwise it locks the UI until
            // DCS_DownloadEndedEvent re-enables it.
            if (!_Supported)
                return;

            UIEnabled = false;
            ApplyAllInternal(State.JustApplyAll);
        }

        /// <summary>
        /// First link of the download chain. For a run the motor is switched off first, while a
        /// plain apply leaves the motor state as it is; the jerk-check reply continues in GotJerk.
        /// </summary>
        private void ApplyAllInternal(State state)
        {
            _State = state;
            if (state != State.JustApplyAll)
                _SetStuff.SendMessage(Axis, "MotorOn=0");

            _GetJerk.IsCanDownloadJerk(Axis);
        }

        private void GotJerk(object sender, SyvaZoEventArgs e)
        {
            // Smooth is left out of the download when the drive answers JerkNotOK.
            _SmoothArgs.DontDownload = (e.MsgReceived == "JerkNotOK");

            _GetMotorOn.SendMessage(Axis, "MotorOn");
        }

        private void GotMotorOn(object sender, SyvaZoEventArgs e)
        {
            // Any reply other than 1 counts as motor off.
            bool motorOn = (e.MsgReceived == "1");

            // With the motor on, System and Filter are not downloaded, and DCS_DownloadEndedEvent
            // then also skips CalcFilters on a plain apply.
            _UPMDistSystemArgs.DontDownload = motorOn;
            _UPMDistFilterArgs.DontDownload = motorOn;

            _DCS.StartDownloading(Axis, true);
        }

        // IApplyOrRefreshData - ENTRY POINT
        public void RefreshAll()
        {
            // Does nothing on unsupported drives; otherwise it locks the UI until
            // DCS_UploadEndedEvent re-enables it.
            if (!_Supported)
                return;

            UIEnabled = false;
            _DCS.StartUploading(Axis);
        }

        // ISnapshotPage
        public void AppendSnapshotParams(SnapshotParams p)
        {
            // Only the feature's own parameters go into the snapshot; the motion parameters are
            // left out.
            List<string> mnemos = new List<string>
            {
                UPMDistOn,
                UPMDistReject,
                UPMDistSystem,
            };
            if (_WithUPMDistFilter)
                mnemos.Add(UPMDistFilter);

            p.AppendParams(mnemos);
        }

        /// <summary>
        /// Run computes the plant gain into System and later restores the rejection defaults before
        /// the On pass. Compare skips both, uses the values as entered, and so needs no selected
        /// plant.
        /// </summary>
        private void RunProfiler(bool runCompare)
        {
            if (!ValidateAndCalcPlantGain(!runCompare))
                return;

            _RunCompare = runCompare;
            UIEnabled = false;

            ProfileProgress = 0;
            // The first pass always runs with the feature Off; the combo is set before the
            // download, so Off is the value that gets sent.
            CBOX_UPMDistOn.SelectedIndex = 0;
            ApplyAllInternal(State.MoveToStart_1);
        }

        // This event sets up the controls - it never sets any data (the command are already downloaded)
        void DCS_UploadEndedEvent(object sender, SimpleEvent_EventArgs e)
        {
            // Switches to the UI thread to update the notice panels, using the motor type and
            // control mode that were just uploaded.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate()
                {
                    SetIsSupported(true, _MotorType.Value, _ControlMode.Value);     // Check motor type (linear?)
                }));

            UIEnabled = true;
            DataChanged = false;
        }

        // After the data just has been downloaded this event is called - it then begins to upload all
        void DCS_DownloadEndedEvent(object sender, SimpleEvent_EventArgs e)
        {
            // During a run, the state picks which start move follows CalcFilters. A plain apply
            // recalculates filters only when System was downloaded, and then stops because
            // _ContinueWith is null.
            if (_State == State.JustApplyAll)
            {
                UIEnabled = true;
                DataChanged = false;
                if (!_UPMDistSystemArgs.DontDownload)
                {
                    _ContinueWith = null;
                    _SendCalcFilt.SendMessage(Axis, "CalcFilters");
                }
            }
            else if (_State == State.MoveToStart_1)
            {
                _ContinueWith = _MoveToStart_1;
                _SendCalcFilt.SendMessage(Axis, "CalcFilters");
            }
            else if (_State == State.MoveToStart_2)
            {
                _ContinueWith = _MoveToStart_2;
                _SendCalcFilt.SendMessage(Axis, "CalcFilters");
            }
        }

        /// <summary>
        /// Adds one progress step per pass. The actual move is issued from GotPosRef once the
        /// current reference position is known.
        /// </summary>
        private void MoveToPosFrom(MoveOnly mover)
        {
            if (mover == null)
                return;

            InMotion = true;
            ProfileProgress++;

            _Mover = mover;
            _GetPosRef.SendMessage(Axis, "PosRef");
        }

        // This is the key point - now driver knows where it is and we can continue - prepare the smooth motion call
        private void GotPosRef(object sender, SyvaZo.Services.SyvaZoEventArgs e)
        {
            int posRef;
            Int32.TryParse(e.MsgReceived, out posRef);     // Just to show message

            // The estimate gets a 10% margin (for example, 1100 ms becomes 1210 ms) and is passed
            // to the mover with the move command. An unparsable reply leaves posRef at 0, and that
            // 0 is used in the estimate.
            double motionDuration = MotionTimeMsec(posRef, PosFrom) * 1.1;
            Status = String.Format("PTP motion from: '{0}' to: '{1}'; Max motion time: {2:F1} s", posRef, PosFrom, motionDuration / 1000);

            // RelTrgt is cleared and AbsTrgt is set to PosFrom with MotionMode 1; the recorded
            // pass uses MotionMode 2 instead.
            List<string> motionCommandPrms = new List<string>
            {
                Axis + "RelTrgt=0",
                String.Format("{0}{1}={2}", Axis, "AbsTrgt", PosFrom),
                String.Format("{0}{1}={2}", Axis, "MotionMode", 1),
            };
            _Mover.PerformMoveOnly(Axis, motionCommandPrms, motionDuration, 1000);
        }

        #region After target position is reached begin profile 

        /// <summary>
        /// Set in RunProfiler and read by the pass handlers, both for the status text and to decide
        /// whether defaults are restored.
        /// </summary>
        private bool _RunCompare;

        private void GotToStartMotion_1()
        {
            Status = "Performing " + (_RunCompare ? "comparison" : "experiment") + " with feature OFF";
            PerformProfile(_RunProfile_1);
        }

        /// <summary>
        /// Stores the Off recording, then switches the combo to On (and, on Run, restores the
        /// rejection defaults). Dispatcher.Invoke waits for these UI changes, so they are in place
        /// before the download chain repeats for pass 2.
        /// </summary>
        private void DoneProfile_1(RecUploadResult recRes)
        {
            _P1_Result = recRes;

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate()
                {
                    CBOX_UPMDistOn.SelectedIndex = 1;
                    if (!_RunCompare)
                        BTN_RestoreDefaults_Click(null, null);
                }));

            ApplyAllInternal(State.MoveToStart_2);
        }

        private void GotToStartMotion_2()
        {
            Status = "Performing " + (_RunCompare ? "comparison" : "experiment") + " with feature ON";
            PerformProfile(_RunProfile_2);
        }

        /// <summary>
        /// Builds one command list that sets the target, the recorder and its trigger, then hands
        /// it to the recording mover.
        /// </summary>
        private void PerformProfile(MoveRepWaitForRec mover)
        {
            ProfileProgress++;

            // Seven signals are recorded; Vel is taken at index 3, matching the Vel[3] title that
            // ShowProfileChart looks up.
            var dataToCapture = new List<int>
            {
                CommAPIWrapper.MessagesContainer.MnemonicToData["POSREF"].GetCanMessage(Axis),
                CommAPIWrapper.MessagesContainer.MnemonicToData["POS"].GetCanMessage(Axis),
                CommAPIWrapper.MessagesContainer.MnemonicToData["DPOSREF"].GetCanMessage(Axis),
                CommAPIWrapper.MessagesContainer.MnemonicToData["VEL"].GetCanMessage(Axis, 3),
                CommAPIWrapper.MessagesContainer.MnemonicToData["CURRREF"].GetCanMessage(Axis),
                CommAPIWrapper.MessagesContainer.MnemonicToData["MOTORCURR"].GetCanMessage(Axis),
                CommAPIWrapper.MessagesContainer.MnemonicToData["POSERR"].GetCanMessage(Axis),
            };

            // RptWait is read on the UI thread; Dispatcher.Invoke blocks until the value has been
            // copied.
            int rptWait = 0;
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate()
                {
                    rptWait = SITB_RptWait.Value;
                }));

            // The recording length is twice the sum of the move time and RptWait. For example, a
            // 1100 ms move with RptWait 500 gives 3200 ms, and the mover gets 6400 ms.
            double recDurationMsec = 2 * (MotionTimeMsec(PosFrom, PosTo) + rptWait);
            // Derives the recorder gap and length from the duration in seconds and the number of
            // recorded signals.
            Charter.ChartData.CalcGapAndRecLen(recDurationMsec / 1000, dataToCapture.Count, out int recIntervalMS, out int recLength);

            RecParamsResolver recPrms = new RecParamsResolver(1);
            List<string> profileCommandPrms = new List<string>
            {
                // Moto params
                Axis + "RelTrgt=0",
                String.Format("{0}{1}={2}", Axis, "AbsTrgt", PosTo),
                String.Format("{0}{1}={2}", Axis, "MotionMode", 2),
                String.Format("{0}{1}={2}", Axis, recPrms.RecGap, recIntervalMS),
                String.Format("{0}{1}={2}", Axis, recPrms.RecLength, recLength),
            };

            int trigType;
            int trigValue;
            // Triggers on PosRef with trigType 5 and trigValue = PosFrom + 10 when PosTo is above PosFrom,
            // otherwise trigType 6 and PosFrom - 10. For example, a move from 0 to 1000 gives trigType 5
            // and trigValue 10.
            if (PosFrom < PosTo)
            {
                trigType = 5;
                trigValue = PosFrom + 10;
            }
            else
            {
                trigType = 6;
                trigValue = PosFrom - 10;
            };
            var triggerParamsValue = new TriggerParamsValues(trigType, Axis + "PosRef", trigValue, -1, 0);
            profileCommandPrms.AddRange(TriggerParams.GetSingleTrigDownloadCommands("A", triggerParamsValue, 5, 1));

            // All stuff
            for (int i = 0; i < CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors; i++)
                profileCommandPrms.Add(String.Format("{0}{1}[{2}]={3}", Axis, recPrms.RecParam, i + 1, (i < dataToCapture.Count) ? dataToCapture[i] : 0));

            mover.MoveRepRecAndWait(Axis, profileCommandPrms, recDurationMsec * 2);
        }

        /// <summary>
        /// Last progress step; FinalizeRun turns the motor and the feature off before the chart is
        /// built.
        /// </summary>
        private void DoneProfile_2(RecUploadResult recRes)
        {
            ProfileProgress++;

            _P2_Result = recRes;
            FinalizeRun();

            ShowProfileChart();
        }

        /// <summary>
        /// Common end of any failure, Stop or abort: it stops all four movers, resets the page
        /// through FinalizeRun and shows the message. It also runs when no run is active, so the
        /// motor is switched off in that case too.
        /// </summary>
        private void OnError(string err)
        {
            _MoveToStart_1.Stop(null);
            _MoveToStart_2.Stop(null);
            _RunProfile_1.Stop(null);
            _RunProfile_2.Stop(Axis);

            FinalizeRun();
            new Task(new Action(delegate()                                             // In order to press DoTask we use Task that has default csae assosiated
            {
                ModalDialogHandler.Instance.Force(General.ToolNameL, "Error: " + err, EDialogTheme.Action);         // Show error from Invoker
            })).Start();
        }

        /// <summary>
        /// Used on both success and failure. It leaves the drive with the motor off and
        /// UPMDistOn=0, and puts the combo back to Off without marking the page as changed, so the
        /// page matches the drive.
        /// </summary>
        private void FinalizeRun()
        {
            InMotion = false;
            UIEnabled = true;
            Status = "";

            _SetStuff.SendMessage(Axis, "MotorOn=0");
            _SetStuff.SendMessage(Axis, "UPMDistOn=0");                             // Disable function

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate()
                {
                    CBOX_UPMDistOn.SelectedIndex = 0;
                    CBOX_UPMDistOn.Foreground = Commons.CLR_TextBlack;
                }));
            DataChanged = false;                                                    // Reset changed here
        }
        #endregion

        #region Checkers

        /// <summary>
        /// Returns false after showing the first problem as Invalid parameter; for example, a zero
        /// Speed shows that message with 'Speed'. The zero checks also guard the divisions in
        /// MotionTimeMsec. With calcPlantGain, the fitted gain is written into System and goes out
        /// with the next download, unless the drive then reports the motor on.
        /// </summary>
        private bool ValidateAndCalcPlantGain(bool calcPlantGain)
        {
            try
            {
                if (calcPlantGain)
                {
                    if (String.IsNullOrEmpty(_General.RefPlant.AFRFile) || _General.RefPlant.PlantIdx < 0)  // Have no model is there is no Plant
                        throw new ArgumentException("Please select Plant at 'General' tab");
                }

                if (SITB_Accel.Value == 0)
                    throw new ArgumentException("'Accel'");

                if (SITB_Decel.Value == 0)
                    throw new ArgumentException("'Decel'");

                if (SITB_AccelFactor.Value == 0)
                    throw new ArgumentException("'Accel. fact.'");

                if (SITB_Speed.Value == 0)
                    throw new ArgumentException("'Speed'");

                if (!SITB_RptWait.IsValid)
                    throw new ArgumentException("'Rept. wait'");

                if (!SITB_PosFrom.IsValid)
                    throw new ArgumentException("'From position'");

                if (!SITB_PosTo.IsValid)
                    throw new ArgumentException("'To position'");

                if (SITB_PosFrom.Value == SITB_PosTo.Value)
                    throw new ArgumentException("'From position' must not equal to 'To position'");

                if (calcPlantGain)
                    SITB_UPMDistSystem.Value = CalcPlantGain();
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(General.ToolNameL, "Invalid parameter: " + e.Message, EDialogTheme.Action);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fits a first simple model to the selected identification plant and returns its gain. The
        /// starting pole, damping and tolerance are fixed, and the delay is one current-loop
        /// sample. Any failure throws, and ValidateAndCalcPlantGain turns the exception into the
        /// error dialog.
        /// </summary>
        private int CalcPlantGain()
        {
            int plantIdx = _General.RefPlant.GetPlantRealIdx(_General.RefPlant.PlantIdx);

            // Getting plant and corect it if the plant was stable
            MultiPlant_InParams_Base inPrmsBase = new MultiPlant_InParams_Base();
            int ret = DesignIdentHelper.FillMultiPlant_InParams_Base_LinesData_NoModel(_General.RefPlant.GraphParent, inPrmsBase, plantIdx);
            if (ret != 0)
                throw new Exception(String.Format("Failed preparing Plant data: {0}", ret));

            // Fit first model for gain
            AutoMdl_Step01InParams inPrms = new AutoMdl_Step01InParams
            {
                PlantParams = inPrmsBase,
                SecondOrderPole = 1500,
                SecondOrderDamping = 0.6,
                DelaySec = 1.0 / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate,
                OptimizationArg_tolerance = 0.01
            };
            AutoMdl_Step01OutParams outPrms = new AutoMdl_Step01OutParams();

            bool res = Algorithms.Instance.AutoMdl_Step01(inPrms, outPrms);
            if (!res)
                throw new Exception(String.Format("{0}: {1}", "Failed calculating Simple basic model (s_1)", outPrms.ErrCode));

            // A gain of zero or less, or a low pole above 10000 Hz, counts as a failed fit even
            // when the call itself succeeds.
            if (outPrms.PlantGain <= 0 || outPrms.PlantLowPoleHz > 10000)
                throw new Exception("Auto Model failed to suggest even the simplest model for this plant." +
                    "\nIt can happen if the identification data is not suitable for a motor with reasonable friction." +
                    "\n\nPlease consider manual fitting of a model or repeating the identification process with higher command current and without mechanical disturbances, like hard stops and very high friction.");

            return outPrms.PlantGain;
        }

        /// <summary>
        /// Estimates the move time from the UI values. Each ramp lasts Speed over Accel (or Decel)
        /// times AccelFactor, plus 2 to the power of the Smooth index samples, and the flat part
        /// covers the remaining distance at Speed. Example: Speed 1000, Accel and Decel 10000,
        /// factor 1, index 0, ts 0.0001 s, distance 1000 gives ramps of 0.1001 s and 50.1 counts
        /// each, a flat part of 899.8 counts in 0.8998 s, and a total of 1100 ms.
        /// </summary>
        private double MotionTimeMsec(int posFrom, int posTo)
        {
            double ts = 1.0 / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            double mmt = 0;

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(
                delegate()
                {
                    double tAccel = (double)SITB_Speed.Value / (SITB_Accel.Value * SITB_AccelFactor.Value) + Math.Pow(2, (double)CBOX_Smooth.SelectedIndex) * ts;
                    double tDecel = (double)SITB_Speed.Value / (SITB_Decel.Value * SITB_AccelFactor.Value) + Math.Pow(2, (double)CBOX_Smooth.SelectedIndex) * ts;

                    // Calculate motion time
                    double distAccel = 0.5 * SITB_Accel.Value * tAccel * tAccel;
                    double distDecel = 0.5 * SITB_Decel.Value * tDecel * tDecel;
                    // Short moves that never reach Speed get a flat part of 0, so the result is
                    // just the two ramp times.
                    double distConst = Math.Max(0, Math.Abs(posFrom - posTo) - distAccel - distDecel);

                    double tConst = distConst / SITB_Speed.Value;
                    mmt = (tAccel + tConst + tDecel) * 1000;
                }));
            return mmt;
        }

        #endregion

        #region Show profile

        /// <summary>
        /// Builds four charts that overlay the Off pass (blue) and the On pass (green); the
        /// references and the time axis come from the Off pass only. OFF or ON is appended to each
        /// axis-prefixed title, so on axis A the Off position becomes APosOFF.
        /// </summary>
        private void ShowProfileChart()
        {
            // The recorded time line is the shared x axis of all four charts.
            ChartLine timeInMotionsLine = _P1_Result.Lines.Find(d => d.Title == "Recording Time");

            ChartLine posRefLine = GetDataSource(_P1_Result, "PosRef", Colors.Red);
            ChartLine posLineOff = GetDataSource(_P1_Result, "Pos", Colors.Blue);
            ChartLine posLineOn = GetDataSource(_P2_Result, "Pos", Colors.Green);
            posLineOff.Title += "OFF";
            posLineOn.Title += "ON";

            ChartLine dposRefLine = GetDataSource(_P1_Result, "dPosRef", Colors.Red);
            ChartLine velLineOff = GetDataSource(_P1_Result, "Vel[3]", Colors.Blue);
            ChartLine velLineOn = GetDataSource(_P2_Result, "Vel[3]", Colors.Green);
            velLineOff.Title += "OFF";
            velLineOn.Title += "ON";

            ChartLine currRefLineOff = GetDataSource(_P1_Result, "CurrRef", Colors.Blue);
            ChartLine currMotLineOff = GetDataSource(_P1_Result, "MotorCurr", Colors.Orange);
            ChartLine currRefLineLineOn = GetDataSource(_P2_Result, "CurrRef", Colors.Green);
            ChartLine currMotLineLineOn = GetDataSource(_P2_Result, "MotorCurr", Colors.Purple);
            currRefLineOff.Title += "OFF";
            currMotLineOff.Title += "OFF";
            currRefLineLineOn.Title += "ON";
            currMotLineLineOn.Title += "ON";

            ChartLine posErrorLineOff = GetDataSource(_P1_Result, "PosErr", Colors.Blue);
            ChartLine posErrorLineOn = GetDataSource(_P2_Result, "PosErr", Colors.Green);
            posErrorLineOff.Title += "OFF";
            posErrorLineOn.Title += "ON";

            ChartData chartPos = new ChartData("Positions", 1, new List<ChartLine>() { posRefLine, posLineOff, posLineOn }, timeInMotionsLine);
            ChartData chartVel = new ChartData("Velocities", 2, new List<ChartLine>() { dposRefLine, velLineOff, velLineOn }, timeInMotionsLine);
            ChartData chartCurr = new ChartData("Currents", 3, new List<ChartLine>() { currRefLineOff, currRefLineLineOn, currMotLineOff, currMotLineLineOn }, timeInMotionsLine);
            ChartData chartPosError = new ChartData("Position Error", 4, new List<ChartLine>() { posErrorLineOff, posErrorLineOn }, timeInMotionsLine);

            GraphData graphData = new GraphData
            {
                RecHeader = _P1_Result.RecHeader,
                Charts = new List<ChartData>() { chartPos, chartVel, chartCurr, chartPosError },
                Lines = new List<ChartLine>() { timeInMotionsLine },
                About = new GraphAboutData()
            };

            // Lines holds the time line followed by every chart line, in chart order.
            foreach (ChartData chart in graphData.Charts)
                graphData.Lines.AddRange(chart.ChartLines);     // Add all lines

            OnSaveAndShowChart?.Invoke(graphData);
        }

        /// <summary>
        /// Looks up a recorded line by axis prefix plus name and recolors that line object in
        /// place.
        /// </summary>
        ChartLine GetDataSource(RecUploadResult res, string param, System.Windows.Media.Color color)
        {
            ChartLine line = res.Lines.Find(d => d.Title == Axis + param);
            line.Color = color;
            return line;
        }

        #endregion

        /// <summary>
        /// The main panel shows only when the feature is supported, motorType is below 5 and bit
        /// value 2 of controlMode is clear. Each failing condition shows its own notice instead.
        /// </summary>
        private void SetIsSupported(bool supported, int motorType, int controlMode)
        {
            bool notLinear = motorType < 5;
            bool notCM2 = (controlMode & 2) == 0;

            CTRL_Unsupported.Visibility = supported ? Visibility.Collapsed : Visibility.Visible;
            CTRL_WrongMotor.Visibility = notLinear ? Visibility.Collapsed : Visibility.Visible;
            CTRL_WrongCM.Visibility = notCM2 ? Visibility.Collapsed : Visibility.Visible;

            SP_Main.Visibility = (supported && notLinear && notCM2) ? Visibility.Visible : Visibility.Collapsed;
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Take a copy to prevent thread issues
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// With the filter, rejection defaults to 1000; without it, to the drive's default for
        /// UPMDistReject. Filter is always set to 1000, even when its row is hidden, and
        /// DoneProfile_1 also calls this directly before the On pass of a Run.
        /// </summary>
        private void BTN_RestoreDefaults_Click(object sender, RoutedEventArgs e)
        {
            SDTB_UPMDistReject.Value = _WithUPMDistFilter ? 1000 : CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(UPMDistReject).DefaultValue;
            SDTB_UPMDistFilter.Value = 1000;
        }
    }
}
