/*
 * Runs a repeated point-to-point test on one axis. It syncs motion and repetitive-mode parameters
 * between its controls and the controller, checks the axis plant model, and then runs a chain of
 * asynchronous commands in which each completion event starts the next step. A run goes: model
 * read, parameter download, CalcFilters, PosRef read, move to PosFrom, set UPMRptOn, recorded move
 * to PosTo, then after a settling pause UPMRptCalc and back to the PosRef read, until CurrentIter
 * reaches NumOfIter. Each recording is kept in _ProfileResults and merged into four charts that
 * are handed to OnSaveAndShowChart. Any failure or Stop goes through OnError, which stops both
 * movers and turns the motor off, while UIEnabled and InMotion drive the bindings that lock the
 * controls.
 */
using SyvaZo;
using SyvaZo.Services;
using Charter;
using CharterLib;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib;
using MotionLib.PTP;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DeviceCommunicationNs.Devices.AlvaDor_NS;

namespace TuningLib.UPMode
{
    public partial class RepeatedMotion : UserControl, INotifyPropertyChanged, IApplyOrRefreshData, ISnapshotPage
    {
        /// <summary>
        /// Receives the merged charts after the last cycle; if it is left null, the charts are
        /// built but not passed anywhere.
        /// </summary>
        public Action<GraphData> OnSaveAndShowChart { get; set; }
        public string Axis { get; private set; }

        /// <summary>
        /// Set by the sync helper's callback whenever a synced control changes, and cleared after
        /// every upload, download, finished run and Disconnect.
        /// </summary>
        public bool DataChanged { get; set; }

        /// <summary>
        /// Bound to IsEnabled of both parameter grids and the start buttons; it is false while an
        /// upload, download or model check is pending.
        /// </summary>
        public bool UIEnabled
        {
            get
            {
                return _UIEnabled;
            }
            set
            {
                _UIEnabled = value;
                OnPropertyChanged("UIEnabled");
            }
        }

        /// <summary>
        /// True from the end of a run's download until FinalizeRun; the style trigger disables both
        /// start buttons while it is set, and it enables Stop.
        /// </summary>
        public bool InMotion
        {
            get
            {
                return _InMotion;
            }
            set
            {
                _InMotion = value;
                OnPropertyChanged("InMotion");
            }
        }

        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                _Status = value;
                OnPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Compared with CurrentIter in DoneProfile. With 3, the recorded move runs with
        /// CurrentIter at 0, 1, 2 and 3, so four recordings reach the charts.
        /// </summary>
        public int NumOfIter
        {
            get
            {
                return _NumOfIter;
            }
            set
            {
                _NumOfIter = value;
                OnPropertyChanged("NumOfIter");
            }
        }

        /// <summary>
        /// Counts the learning steps sent so far. It is 0 on the first recorded move, which makes
        /// UpmRptStep pick ON_NOLRN.
        /// </summary>
        public int CurrentIter
        {
            get
            {
                return _CurrentIter;
            }
            set
            {
                _CurrentIter = value;
                OnPropertyChanged("CurrentIter");
            }
        }

        public int PosFrom
        {
            get
            {
                return _PosFrom;
            }
            set
            {
                _PosFrom = value;
                OnPropertyChanged("PosFrom");
            }
        }

        public int PosTo
        {
            get
            {
                return _PosTo;
            }
            set
            {
                _PosTo = value;
                OnPropertyChanged("PosTo");
            }
        }

        /// <summary>
        /// Index into the state combo, whose items are Off, On no learning and On learning at 0, 1
        /// and 2; the same combo is synced to UPMRptOn.
        /// </summary>
        public int RptOnState
        {
            get
            {
                return _RptOnState;
            }
            set
            {
                _RptOnState = value;
                OnPropertyChanged("RptOnState");
            }
        }

        /// <summary>
        /// Each asynchronous helper's completion event is wired to the next step of the run, so
        /// these subscriptions define the run order. Errors from the sync helper and from
        /// UPMRptCalc end the run without a dialog; the other helpers' errors also show one.
        /// </summary>
        public RepeatedMotion(General general)
        {
            InitializeComponent();
            DataContext = this;
            _DCS = new DataControlsSync(General.ToolNameL, () => { DataChanged = true; });
            _DCS.ErrorEvent += delegate (object s, SimpleEvent_EventArgs e) { OnError(e.Message, false); };
            _DCS.UploadEndedEvent += DCS_UploadEndedEvent;
            _DCS.DownloadEndedEvent += DCS_DownloadEndedEvent;
            _GetModel.OnDone += GotModel;

            _GetPosRef.ErrorEvent += delegate (object s, SimpleEvent_EventArgs e) { OnError(e.Message); };
            _GetPosRef.ServiceEndedEvent += GotPosRef;
            _SendCalcFilt.ErrorEvent += delegate (object s, SimpleEvent_EventArgs e) { OnError(e.Message); };
            // Completion of CalcFilters starts the first move back to PosFrom.
            _SendCalcFilt.ServiceEndedEvent += delegate (object s, SyvaZoEventArgs e) { MoveToPosFrom(); };
            _MoveToStart.OnError += delegate (string err) { OnError(err); };
            _MoveToStart.OnDone += GotToStartPos;
            _RunProfile.OnError += delegate (string err) { OnError(err); };
            _RunProfile.OnDone += DoneProfile;
            _SetUpmRptOn.ErrorEvent += delegate (object s, SimpleEvent_EventArgs e) { OnError(e.Message); };
            _SetUpmRptOn.ServiceEndedEvent += UpmRptOnSet;
            _SetUpmRptCalc.ErrorEvent += delegate (object s, SimpleEvent_EventArgs e) { OnError(e.Message, false); };
            _SetUpmRptCalc.ServiceEndedEvent += UpmRptCalcSet;

            BTN_StartDefaultRun.Click += delegate { RunProfiler(true); };
            BTN_StartRun.Click += delegate { RunProfiler(false); };
            // Stop reuses the error path, so a user stop also turns the motor off and shows a
            // dialog.
            BTN_StopRun.Click += delegate { OnError("Operation stopped by user"); };

            BTN_MotorOn.Click += delegate { _MotorOnOff.SendMessage(Axis, "MotorOn=1"); };
            BTN_MotorOff.Click += delegate { _MotorOnOff.SendMessage(Axis, "MotorOn=0"); };
        }

        /// <summary>
        /// Support depends on whether the message table knows UpmRptLevel; that entry's default,
        /// minimum and maximum set the learning default and the slider range. The saved positions
        /// and cycle count are reloaded, falling back to 0, 1000 and 3, before the controls are
        /// bound and the first upload starts.
        /// </summary>
        public void Connect(string axis)
        {
            Axis = axis;
            MessageData md = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("UpmRptLevel");
            _Supported = (md != null);
            // Unknown motor type and Normal mode both pass the motor and mode checks, so until the
            // upload supplies real values only the unsupported notice can show.
            SetIsSupported(_Supported, (int)EMotorTypes.Unknown, (int)EOM.Normal);
            if (!_Supported)
                return;

            _DefaultLrnVal = md.DefaultValue;
            SLIDER_Level.Minimum = md.MinValue;
            SLIDER_Level.Maximum = md.MaxValue;
            SITB_PosFrom.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(PosFromSetup, 0);
            SITB_PosTo.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(PosToSetup, 1000);
            NumOfIter = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(NumOfIterSetup, 3);

            JerkHandler.InitSmoothCombo(CBOX_Smooth, true);
            _SmoothArgs = new MsgToControlArgs(JerkHandler.GetSmoothMessage(), CBOX_Smooth);

            // Each entry binds one controller mnemonic to a control. MotorType and OperationMode
            // go into hidden boxes marked DontDownload, so they are only read, and they feed
            // SetIsSupported after the upload.
            List<MsgToControlArgs> args = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("Accel", SITB_Accel),
                new MsgToControlArgs("Decel", SITB_Decel),
                _SmoothArgs,
                new MsgToControlArgs("AccelFact", SITB_AccelFactor),
                new MsgToControlArgs("Speed", SITB_Speed),

                new MsgToControlArgs(UpmRptOn, CBOX_UPMRptOn),
                new MsgToControlArgs(UpmRptTime, SITB_RptTime),
                new MsgToControlArgs("UpmRptLevel", SITB_UPMRptLevel),

                //non changable commands
                new MsgToControlArgs("MotorType", _MotorType) { DontDownload = true },
                new MsgToControlArgs("OperationMode", _OperationMode) { DontDownload = true }
            };
            _DCS.InitCommands(args);
            AxisChanged(axis);
        }

        /// <summary>
        /// Saves the positions and cycle count for the next Connect, then unbinds the synced
        /// controls.
        /// </summary>
        public void Disconnect()
        {
            SettingsHandler.Instance.SetSettingsData(PosFromSetup, SITB_PosFrom.Value.ToString());
            SettingsHandler.Instance.SetSettingsData(PosToSetup, SITB_PosTo.Value.ToString());
            SettingsHandler.Instance.SetSettingsData(NumOfIterSetup, NumOfIter.ToString());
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
        /// Aborts through OnError, so a dialog is shown and the motor is turned off.
        /// </summary>
        public void StopProfiler()
        {
            OnError("Operation aborted", true);
        }

        /// <summary>
        /// A plain apply passes false, so the download-ended handler only re-enables the UI instead
        /// of starting a run.
        /// </summary>
        public void ApplyAll()
        {
            if (!_Supported)
                return;
            UIEnabled = false;
            StartDownloading(false);
        }

        /// <summary>
        /// The UI stays disabled until DCS_UploadEndedEvent re-enables it.
        /// </summary>
        public void RefreshAll()
        {
            if (!_Supported)
                return;
            UIEnabled = false;
            _DCS.StartUploading(Axis);
        }

        /// <summary>
        /// Only the three repetitive-mode parameters go into snapshots.
        /// </summary>
        public void AppendSnapshotParams(SnapshotParams p)
        {
            p.AppendParams(new List<string>
            {
                UpmRptOn, UpmRptTime, "UpmRptLevel"
            });
        }

        /// <summary>
        /// Re-evaluates the notices with the uploaded motor type and operation mode; this runs on
        /// the UI thread because it changes control visibility.
        /// </summary>
        private void DCS_UploadEndedEvent(object sender, SimpleEvent_EventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { SetIsSupported(true, _MotorType.Value, _OperationMode.Value); }));
            UIEnabled = true;
            DataChanged = false;
        }

        /// <summary>
        /// _SetDefaults is kept for StartDownloading, which runs only after the model check passes.
        /// PlantModel[1] to PlantModel[12] are read in one bulk request, and GotModel receives the
        /// replies in that order, so r[0] is PlantModel[1].
        /// </summary>
        private void RunProfiler(bool setDefaults)
        {
            _SetDefaults = setDefaults;
            //validation of operator's input
            if (!ValidateParameters())
                return;
            UIEnabled = false;
            _ModelQuery.Clear();
            for (int i = 1; i <= 12; i++)
                _ModelQuery.Add(String.Format("{0}{1}[{2}]", Axis, "PlantModel", i));
            _GetModel.Send(_ModelQuery);
        }

        /// <summary>
        /// A non-empty state or a failed pattern check shows a dialog and re-enables the UI, so no
        /// download or motion starts.
        /// </summary>
        private void GotModel(List<SyvaZoEventArgs> r, string state)
        {
            try
            {
                if (!String.IsNullOrEmpty(state))
                    throw new Exception("Error reading PlantModel[1-12]: " + state);

                // Entries 1, 2, 4, 5 and 6 must read 0, 1, -1, 1 and 1, and entry 3 must be
                // neither -1 nor 0.
                bool mechTest = (r[0].MsgReceived == "0") && (r[1].MsgReceived == "1") &&
                    ((r[2].MsgReceived != "-1") && (r[2].MsgReceived != "0")) && (r[3].MsgReceived == "-1") &&
                    (r[4].MsgReceived == "1") && (r[5].MsgReceived == "1");

                // Entries 7 to 12 must then match one of two patterns: 2 and -1 in entries 7 and 8
                // here, or in the next test 1, -1, 2, 1, a value other than -1 or 0, and -1.
                bool spdModeTest = ((r[6].MsgReceived == "2") && (r[7].MsgReceived == "-1"));

                bool posModeTest = ((r[6].MsgReceived == "1") && (r[7].MsgReceived == "-1") &&
                    (r[8].MsgReceived == "2") && (r[9].MsgReceived == "1") &&
                    ((r[10].MsgReceived != "-1") && (r[10].MsgReceived != "0")) && (r[11].MsgReceived == "-1"));

                if (!mechTest || !(spdModeTest || posModeTest))
                    throw new Exception("Invalid PlantModel.\nPlease refer to Tune/Ident (or Design)/Model.\nPlease contact Cynevex for support");

                StartDownloading(true);
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(General.ToolNameL, e.Message, EDialogTheme.ExclamationButtonsTheme);
                UIEnabled = true;
            }
        }

        /// <summary>
        /// For a run started by the default-run button, the repetitive settings are reset before
        /// the download, so the controller receives those defaults.
        /// </summary>
        private void StartDownloading(bool dlProfile)
        {
            _DownloadingProfile = dlProfile;
            if (dlProfile && _SetDefaults)
                SetRptDefaults();
            _DCS.StartDownloading(Axis, true);
        }

        /// <summary>
        /// Fires after both plain applies and run downloads. Only a run download clears earlier
        /// results, resets the cycle count and starts the chain with CalcFilters.
        /// </summary>
        private void DCS_DownloadEndedEvent(object sender, SimpleEvent_EventArgs e)
        {
            UIEnabled = true;
            DataChanged = false;
            if (!_DownloadingProfile)
                return;
            CurrentIter = 0;
            _ProfileResults.Clear();
            InMotion = true;
            _SendCalcFilt.SendMessage(Axis, "CalcFilters");
        }

        private void MoveToPosFrom()
        {
            _GetPosRef.SendMessage(Axis, "PosRef");
        }

        /// <summary>
        /// A reply that fails to parse leaves curPos at 0, so the estimate is then made from
        /// position 0. The timeout is ten times the estimate; for example, an estimate of 1250 ms
        /// allows 12.5 s.
        /// </summary>
        private void GotPosRef(object sender, SyvaZoEventArgs e)
        {
            Int32.TryParse(e.MsgReceived, out int curPos);
            double maxTimeMs = RecordingTimeMsec(curPos, PosFrom) * 10;
            Status = String.Format("PTP motion from: '{0}' to: '{1}'; Max motion time: {2:F1} s", curPos, PosFrom, maxTimeMs / 1000);
            List<string> setupCmds = new List<string>
            {
                Axis + "RelTrgt=0",
                String.Format("{0}{1}={2}", Axis, "AbsTrgt", PosFrom),
                String.Format("{0}{1}={2}", Axis, "MotionMode", 1),
            };
            // This move to the start is not recorded, and its completion calls GotToStartPos.
            _MoveToStart.PerformMoveOnly(Axis, setupCmds, maxTimeMs, SettlingTimeMs);
        }

        /// <summary>
        /// Before each recorded move, sets the repetitive state chosen by UpmRptStep.
        /// </summary>
        private void GotToStartPos()
        {
            _SetUpmRptOn.SendMessage(Axis, String.Format("{0}={1}", UpmRptOn, UpmRptStep));
        }

        /// <summary>
        /// The recording covers the estimated move, the move timeout is ten times that, and the
        /// recorder setup targets PosTo. For example, 1250 ms gives a 12.5 s timeout and
        /// Math.Ceiling(0.06 * 1250) = 75 as recOffsetSamples.
        /// </summary>
        private void UpmRptOnSet(object sender, SyvaZoEventArgs e)
        {
            double recTimeMs = RecordingTimeMsec(PosFrom, PosTo);
            double moveTimeMs = recTimeMs * 10;
            Status = String.Format("Cycle {0}/{1}; Profile motion from: '{2}' to: '{3}'; Max motion time: {4:F1} s",
                                    CurrentIter + 1, NumOfIter + 1, PosFrom, PosTo, moveTimeMs / 1000);
            List<string> setupCmds = GetRecParams(recTimeMs / 1000, 5);
            int recOffsetSamples = (int)Math.Ceiling(0.06 * recTimeMs);
            _RunProfile.PerformMoveRecAndUpload(Axis, setupCmds, moveTimeMs, 0, recOffsetSamples, 0);
        }

        /// <summary>
        /// Results are kept in arrival order, which sets the _1, _2 suffixes and the colors in the
        /// charts. While cycles remain, a background task waits SettlingTimeMs, requests UPMRptCalc
        /// at the current step and then counts the cycle; that request's completion starts the next
        /// PosRef read. Otherwise the motor is turned off and the charts are built.
        /// </summary>
        private void DoneProfile(RecUploadResult res)
        {
            _ProfileResults.Add(res);
            if (CurrentIter < NumOfIter)
            {
                int run = _RunCount;
                new Task(() =>
                {
                    Thread.Sleep(SettlingTimeMs);
                    if (run != _RunCount)
                        return;
                    _SetUpmRptCalc.SendMessage(Axis, UpmRptCalc + "[" + UpmRptStep + "]");
                    CurrentIter++;
                }).Start();
            }
            else
            {
                FinalizeRun();
                ShowProfileChart();
            }
        }

        private void UpmRptCalcSet(object sender, SyvaZoEventArgs e)
        {
            if (!InMotion)
                return;
            MoveToPosFrom();
        }

        /// <summary>
        /// Stops both movers and runs FinalizeRun whatever step is active. The dialog is raised on
        /// a separate task, so OnError returns without waiting for it.
        /// </summary>
        private void OnError(string err, bool showError = true)
        {
            _MoveToStart.Stop();
            _RunProfile.Stop(Axis);
            FinalizeRun();
            if (showError)
                new Task(() =>
                {
                    ModalDialogHandler.Instance.Force(General.ToolNameL, "Error: " + err, EDialogTheme.ExclamationButtonsTheme);
                }).Start();
        }

        /// <summary>
        /// Zero Accel, Decel, Accel. fact. and Speed are rejected because MotionTimeMsec divides by
        /// them; the first field that fails is named in the dialog.
        /// </summary>
        private bool ValidateParameters()
        {
            try
            {
                if (SITB_Accel.Value == 0)
                    throw new ArgumentException("'Accel'");
                if (SITB_Decel.Value == 0)
                    throw new ArgumentException("'Decel'");
                if (SITB_AccelFactor.Value == 0)
                    throw new ArgumentException("'Accel. fact.'");
                if (SITB_Speed.Value == 0)
                    throw new ArgumentException("'Speed'");
                if (!SITB_PosFrom.IsValid)
                    throw new ArgumentException("'From position'");
                if (!SITB_PosTo.IsValid)
                    throw new ArgumentException("'To position'");
                if (SITB_PosFrom.Value == SITB_PosTo.Value)
                    throw new ArgumentException("'From position' must not equal to 'To position'");
            }
            catch (ArgumentException ae)
            {
                ModalDialogHandler.Instance.Show(General.ToolNameL, "Invalid parameter: " + ae.Message, EDialogTheme.ExclamationButtonsTheme);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the estimated move time plus 1.5 times the repetition time, read on the UI
        /// thread because service handlers call it. For example, a 1100 ms move with a repetition
        /// time of 100 gives 1250 ms.
        /// </summary>
        private double RecordingTimeMsec(int posFrom, int posTo)
        {
            double rtMs = 0;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                rtMs = MotionTimeMsec(posFrom, posTo, SITB_Speed.Value, SITB_Accel.Value,
                                        SITB_Decel.Value, SITB_AccelFactor.Value, CBOX_Smooth.SelectedIndex);
                rtMs += SITB_RptTime.Value * 1.5;
            }));
            return rtMs;
        }

        /// <summary>
        /// Trapezoid estimate: each ramp lasts speed over accel times accFact, plus 2^smooth loop
        /// samples, and the cruise covers whatever distance the ramps leave. For example, with a
        /// loop rate of 10000/s, speed 1000, accel and decel 10000, accFact 1, smooth 0 and a
        /// 1000-count move, each ramp takes 0.1001 s and covers about 50.1 counts, the cruise takes
        /// 0.8998 s, and the total is about 1100 ms.
        /// </summary>
        internal static double MotionTimeMsec(int posFrom, int posTo, int speed, int accel, int decel, int accFact, int smooth)
        {
            double ts = 1 / SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            double tAccel = ((double)speed / (accel * accFact)) + (Math.Pow(2, smooth) * ts);
            double tDecel = ((double)speed / (decel * accFact)) + (Math.Pow(2, smooth) * ts);
            double accDist = 0.5 * accel * tAccel * tAccel;
            double decDist = 0.5 * decel * tDecel * tDecel;
            // Math.Max keeps moves too short for full ramps from giving a negative cruise time.
            double travelTime = Math.Max(0, Math.Abs(posFrom - posTo) - accDist - decDist) / speed;
            return (tAccel + travelTime + tDecel) * 1000;
        }

        /// <summary>
        /// Records POSREF, POS, POSERR, CURRREF and VEL (index 3) for the move to PosTo;
        /// CalcGapAndRecLen fits the sample gap and the length to recTimeSec for those five
        /// signals.
        /// </summary>
        private List<string> GetRecParams(double recTimeSec, int trgPos)
        {
            List<int> rv = new List<int>
            {
                CommAPIWrapper.MessagesContainer.MnemonicToData["POSREF"].GetCanMessage(Axis, 0),
                CommAPIWrapper.MessagesContainer.MnemonicToData["POS"].GetCanMessage(Axis, 0),
                CommAPIWrapper.MessagesContainer.MnemonicToData["POSERR"].GetCanMessage(Axis, 0),
                CommAPIWrapper.MessagesContainer.MnemonicToData["CURRREF"].GetCanMessage(Axis, 0),
                CommAPIWrapper.MessagesContainer.MnemonicToData["VEL"].GetCanMessage(Axis, 3)
            };

            ChartData.CalcGapAndRecLen(recTimeSec, rv.Count, out int newGap, out int recLen);
            RecParamsResolver resolver = new RecParamsResolver(1);
            List<string> setupCmds = new List<string>
            {
                Axis + "RelTrgt=0",
                String.Format("{0}{1}={2}", Axis, "AbsTrgt", PosTo),
                String.Format("{0}{1}={2}", Axis, "MotionMode", 1),
                String.Format("{0}{1}={2}", Axis, resolver.RecGap, newGap),
                String.Format("{0}{1}={2}", Axis, resolver.RecLength, recLen)
            };

            //triggers
            int trgSrc = (PosFrom < PosTo) ? 5 : 6;
            // The trigger source depends on direction, and the level sits 10 counts past PosFrom
            // toward PosTo, on PosRef. For example, 0 to 1000 gives 10, and 1000 to 0 gives 990.
            int trgLvl = (PosFrom < PosTo) ? PosFrom + 10 : PosFrom - 10;
            TriggerParamsValues values = new TriggerParamsValues
                (trgSrc, Axis + "PosRef", trgLvl, -1, 0);
            setupCmds.AddRange(TriggerParams.GetSingleTrigDownloadCommands
                                ("A", values, trgPos, 1));

            //data params
            int recPrms = SyvaZo.CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors;
            // Every recorder slot the controller reports is written, with the five signals first
            // and zeros after; for example, with 8 slots, slots 6 to 8 are set to 0.
            for (int idx = 0; idx < recPrms; idx++)
                setupCmds.Add(String.Format("{0}{1}[{2}]={3}", Axis, resolver.RecParam, idx + 1, (idx < rv.Count) ? rv[idx] : 0));
            return setupCmds;
        }

        /// <summary>
        /// Common end of every run, normal or failed: it turns the motor off, clears the motion
        /// flags and status, and re-enables the UI.
        /// </summary>
        private void FinalizeRun()
        {
            _MotorOnOff.SendMessage(Axis, "MotorOn=0");
            _RunCount++;
            InMotion = false;
            UIEnabled = true;
            Status = string.Empty;
            DataChanged = false;
        }

        /// <summary>
        /// A Piezo motor and any operation mode other than Normal each show their own notice; the
        /// main panel shows only when all three checks pass.
        /// </summary>
        private void SetIsSupported(bool supported, int motorType, int operationMode)
        {
            bool motSup = motorType != (int)EMotorTypes.Piezo;
            bool omSup = operationMode == (int)EOM.Normal;

            CTRL_Unsupported.Visibility = supported ? Visibility.Collapsed : Visibility.Visible;
            CTRL_WrongMotor.Visibility = motSup ? Visibility.Collapsed : Visibility.Visible;
            CTRL_WrongOM.Visibility = omSup ? Visibility.Collapsed : Visibility.Visible;
            SP_Main.Visibility = supported && motSup && omSup ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// RptOnState 0 selects Off. The repetition time of 100 and the level default read in
        /// Connect are written on the UI thread because this method is also reached from the
        /// model-read callback.
        /// </summary>
        private void SetRptDefaults()
        {
            RptOnState = 0;
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                SITB_RptTime.Value = 100;
                SITB_UPMRptLevel.Value = _DefaultLrnVal;
            }));
        }

        /// <summary>
        /// The time axis comes only from the first recording, and every cycle is plotted against
        /// it. PosRef is taken once with color offset 0, while Pos, PosErr, CurrRef and Vel[3] each
        /// add one line per cycle.
        /// </summary>
        private void ShowProfileChart()
        {
            ChartLine timeCl = _ProfileResults[0].Lines.Find(cl => { return cl.Title == "Recording Time"; });

            List<ChartLine> posSources = GetDataSources("PosRef", 0);
            posSources.AddRange(GetDataSources("Pos", 1));
            List<ChartLine> posErrSources = GetDataSources("PosErr");
            List<ChartLine> currRefSources = GetDataSources("CurrRef");
            List<ChartLine> veldbkOutSources = GetDataSources("Vel[3]");

            ChartData posCD = new ChartData("Positions", 1, posSources, timeCl);
            ChartData posErrCD = new ChartData("Position Error", 2, posErrSources, timeCl);
            ChartData currRefCD = new ChartData("Currents", 3, currRefSources, timeCl);
            ChartData veldbkOutSD = new ChartData("Velocities", 4, veldbkOutSources, timeCl);

            GraphData data = new GraphData
            {
                RecHeader = _ProfileResults[0].RecHeader,
                Charts = new List<ChartData> { posCD, posErrCD, currRefCD, veldbkOutSD },
                Lines = new List<ChartLine> { timeCl },
                About = new GraphAboutData()
            };
            // Lines holds the time line first, then every chart's lines in chart order.
            foreach (ChartData cd in data.Charts)
                data.Lines.AddRange(cd.ChartLines);

            OnSaveAndShowChart?.Invoke(data);
        }

        /// <summary>
        /// Recorded titles are the axis name followed by param. Each match has its cycle number
        /// appended and gets the color at (i + clrOffset) modulo the palette size, and the line
        /// inside _ProfileResults is itself renamed and recolored. An offset of 0 stops at the
        /// first match, giving a single line.
        /// </summary>
        private List<ChartLine> GetDataSources(string param, int clrOffset = 1)
        {
            List<ChartLine> rv = new List<ChartLine>();
            for (int i = 0; i < _ProfileResults.Count; i++)
            {
                ChartLine cl = _ProfileResults[i].Lines.Find(c => { return c.Title == (Axis + param); });
                if (cl != null)
                {
                    cl.Title += String.Format("_{0}", i + 1);
                    cl.Color = GraphicViewerControl.ColorsList[(i + clrOffset) % GraphicViewerControl.ColorsList.Count];
                    rv.Add(cl);
                    if (clrOffset == 0)
                        break;
                }
            }
            return rv;
        }

        /// <summary>
        /// Resets the test setup to the values Connect uses when nothing is saved, plus the
        /// repetitive defaults.
        /// </summary>
        private void BTN_RestoreDefaults_Click(object sender, RoutedEventArgs e)
        {
            PosFrom = 0;
            PosTo = 1000;
            NumOfIter = 3;
            SetRptDefaults();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Starts true so the controls can be used before the first upload.
        /// </summary>
        private bool _UIEnabled = true;
        private bool _InMotion;
        private string _Status;
        private int _NumOfIter;
        private int _CurrentIter;
        private int _PosFrom;
        private int _PosTo;
        private int _RptOnState;
        private MsgToControlArgs _SmoothArgs;
        /// <summary>
        /// Hidden boxes that only receive the uploaded MotorType and OperationMode.
        /// </summary>
        private readonly SmartIntTextBox _MotorType = new SmartIntTextBox();
        private readonly SmartIntTextBox _OperationMode = new SmartIntTextBox();
        private readonly APISendWrapper _MotorOnOff = new APISendWrapper(true);
        private readonly BulkSender _GetModel = new BulkSender(true) { SuppressErrorMessage = true };
        private readonly List<string> _ModelQuery = new List<string>();
        private readonly List<RecUploadResult> _ProfileResults = new List<RecUploadResult>();
        private readonly APISendWrapper _GetPosRef = new APISendWrapper(true);
        private readonly APISendWrapper _SendCalcFilt = new APISendWrapper(true);
        private readonly MoveOnly _MoveToStart = new MoveOnly();
        private readonly MoveRecAndUpload _RunProfile = new MoveRecAndUpload(1);
        public const string UpmRptOn = "UPMRptOn";
        private readonly APISendWrapper _SetUpmRptOn = new APISendWrapper(true);
        private const string UpmRptCalc = "UPMRptCalc";
        private readonly APISendWrapper _SetUpmRptCalc = new APISendWrapper(true);
        private const string UpmRptTime = "UPMRptTime";
        private readonly DataControlsSync _DCS;

        private const string PosFromSetup = "UPM_RepMotPosFrom";
        private const string PosToSetup = "UPM_RepMotPosTo";
        private const string NumOfIterSetup = "UPM_RepMotNumOfIter";
        /// <summary>
        /// The first cycle (CurrentIter 0) uses ON_NOLRN and every later cycle uses ON_NOLRN_LRN,
        /// both for UPMRptOn and for the UPMRptCalc index.
        /// </summary>
        private int UpmRptStep => (CurrentIter == 0) ? (int)EUpmRptOnState.ON_NOLRN : (int)EUpmRptOnState.ON_NOLRN_LRN;
        private bool _DownloadingProfile;
        private volatile int _RunCount;
        private bool _SetDefaults = false;
        private bool _Supported = false;
        private int _DefaultLrnVal;
        /// <summary>
        /// Used as the pause after each recorded move before learning, and as the settle time for
        /// the move to PosFrom.
        /// </summary>
        private const int SettlingTimeMs = 2000;
    }
}
