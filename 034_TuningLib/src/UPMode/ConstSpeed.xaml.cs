/*
 * Runs a two-cycle measurement on a brushless axis, computes a 360-entry compensation table from
 * the recorded position error, then runs a with/without comparison and reports the gain. Each step
 * is an asynchronous controller request whose completion event starts the next one, so the order
 * is set by the handlers wired in the constructor. Each cycle moves to the start and reads the
 * commutation angle. It then records a triggered run at full speed and a second run at 40% speed.
 * A background task then turns both recordings into a table increment that is added to the table
 * and downloaded. Shared fields hold the cycle number, the two run results, the first triggered
 * angle and the flags that mark a comparison run.
 */
using SyvaZo;
using SyvaZo.Services;
using AlgorithmsWrapper;
using Charter;
using CharterLib;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using IdentificationLib;
using MotionLib.PTP;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib.Messages;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Controls;
using TuningLib.PIV;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Diagnostics;
using static PCSuiteCommons.Commons;
using TesterLib;
using DeviceCommunicationNs.Devices.AlvaDor_NS;

namespace TuningLib.UPMode
{
    /// <summary>
    /// Interaction logic for ConstSpeed.xaml
    /// </summary>
    public partial class ConstSpeed : UserControl, INotifyPropertyChanged, IApplyOrRefreshData, ISnapshotPage
    {
        #region VARIABLES =============================================================================
        /// <summary>
        /// Mnemonic for the controller's on/off switch for the compensation feature. It is read and
        /// written by ApplyAll and RefreshAll and is one of the snapshot parameters.
        /// </summary>
        public const string UPMVelOn = "UPMVelOn";
        private const double SettlingTimeSec = 0.1; // Assumed dwell time between Accel phase and constant speed phase
        /// <summary>
        /// Number of measure-and-correct cycles before the automatic comparison. MaxProgress is
        /// five steps per cycle, so 2 gives 10.
        /// </summary>
        private const int NumOfCycles = 2;
        /// <summary>
        /// Also used by OnDoneProfile as the minimum peak-to-peak improvement ratio that counts as
        /// success.
        /// </summary>
        private const double SafetyMargin = 1.2; // Multiply by ElecCycleCounts and this to check that motion range is enough

        // We want at least this amount of constant speed profile, after removing Accel decel parts and dwelling time:
        private const double MinProfileTimeSec = 0.5;

        // Log Strings
        private const string UPM = "UP Mode";

        // Setup strings
        private const string PosFromSetup = "UPM_ConstSppedPosFrom";
        /// <summary>
        /// Settings keys under which Disconnect stores the range and Connect restores it, with
        /// defaults of 0 and 1000.
        /// </summary>
        private const string PosToSetup = "UPM_ConstSppedPosTo";

        // COMMUNICATION STRINGS: ======================================================================
        #region Communication strings:

        private const string UPMVelTable = "UPMVelTable";
        #endregion

        // ============================================================================================
        private int _Speed;
        /// <summary>
        /// The motion range edited in the page. Every change re-runs UpdateStats.
        /// </summary>
        private int _PosFrom;
        private int _PosTo;
        /// <summary>
        /// True while a request chain or run is active. AxisChanged sets it, and the end of the
        /// prerequisite chain or FinalizeRun clears it.
        /// </summary>
        private bool _InMotion;
        private int _ProfileProgress;
        private int _MaxProgress;
        /// <summary>
        /// Backing value for the feature combo box: 0 is disabled and 1 is enabled.
        /// </summary>
        private int _UPMVelOnIdx;

        //Status
        private string _Status;
        private string _FaultText;
        private SolidColorBrush _FaultColor;

        //Results
        private RecUploadResult _P1_Result;
        /// <summary>
        /// Recordings of the first and second run of the current cycle or comparison, filled by
        /// DoneProfile_1 and DoneProfile_2.
        /// </summary>
        private RecUploadResult _P2_Result;

        // Internal
        private int _PrereqIdx;
        /// <summary>
        /// Set by MoveToPosFrom because both start moves share the single GotPosRef handler.
        /// </summary>
        private MoveOnly _Mover;
        private readonly General _General;
        /// <summary>
        /// True during a comparison run. It changes the second run's speed, the recorded signals
        /// and the end handling.
        /// </summary>
        private bool _InCompareRun;
        /// <summary>
        /// True when the comparison was started automatically after the last profiling cycle.
        /// Compare then skips ReadRevertParams, and DoneProfile_2 ends with OnDoneProfile.
        /// </summary>
        private bool _InCompareRunP;
        /// <summary>
        /// Feature state captured when a run starts. FinalizeRun restores the page value to it.
        /// </summary>
        private int _UPMVelOnState;
        private int _Cycle;
        private int _PolePrs;
        private int _EncRes;
        private int _Jerk;
        private int _AccelFact;
        /// <summary>
        /// Commutation angle, in encoder counts, used as the trigger in the first profile of a
        /// cycle. It is cleared per cycle and passed to the algorithm as ComtAng.
        /// </summary>
        private int? _AdjustedComtAngle;
        /// <summary>
        /// True when the controller knows the table mnemonic. When false, AxisChanged, ApplyAll and
        /// RefreshAll send nothing.
        /// </summary>
        private bool _Supported;

        /// <summary>
        /// Each request object has one completion handler, so separate instances are kept per step.
        /// The _1 and _2 pairs separate the first and second run of a cycle.
        /// </summary>
        private readonly APISendWrapper _SetUPMVelOn = new APISendWrapper();
        private readonly APISendWrapper _SendMotorOff = new APISendWrapper();
        private readonly APISendWrapper _GetPosRef = new APISendWrapper();
        private readonly APISendWrapper _GetPrereqs = new APISendWrapper();
        private readonly RevertParams _RevertParams = new RevertParams();
        private readonly APISendWrapper _GetComtAng_1 = new APISendWrapper();
        private readonly APISendWrapper _GetComtAng_2 = new APISendWrapper();
        private readonly MoveOnly _MoveToStart_1 = new MoveOnly();
        private readonly MoveOnly _MoveToStart_2 = new MoveOnly();
        private readonly MoveRecAndUpload _RunProfile_1 = new MoveRecAndUpload();
        private readonly MoveRecAndUpload _RunProfile_2 = new MoveRecAndUpload();
        private readonly BulkSender _SendTable = new BulkSender();
        private readonly ControlParamsHandler _GetCtrlParams = new ControlParamsHandler();
        private readonly APISendWrapper _GetAccelFact = new APISendWrapper();
        private readonly APISendWrapper _GetJerk = new APISendWrapper();
        private readonly APISendWrapper _MotorOnOff = new APISendWrapper();
        /// <summary>
        /// Read in this order by GotParam, one reply at a time. The first entry must stay the motor
        /// type, because a non-brushless reply ends the chain early.
        /// </summary>
        private readonly List<string> _Prereqs = new List<string> { 
            MessageHandler.MotorTypeConstName, 
            MessageHandler.PolePrsConstName,
            MessageHandler.EncRes,
            UPMVelOn,
            MessageHandler.Jerk,
            MessageHandler.AccelFact,
        };
        /// <summary>
        /// Accumulated compensation table. RunProfiler resets it to 360 zeros, each cycle adds the
        /// algorithm's increment, and SendTable downloads it.
        /// </summary>
        private readonly List<double> _UPMVelTable = new List<double>();

        #endregion

        #region PROPERTIES ============================================================================
        /// <summary>
        /// Set by the host page. It receives every chart built here.
        /// </summary>
        public Action<GraphData> OnSaveAndShowChart { get; set; }

        public string Axis { get; private set; }

        public bool DataChanged { get; set; }

        /// <summary>
        /// Has no change notification. The setter writes the read-only Speed and Accel boxes
        /// directly and re-checks the range.
        /// </summary>
        public int Speed
        {
            get => _Speed;
            set
            {
                _Speed = value;
                TBOX_Speed.Text = NumbersHelper.ToDisplayIntStr(value);
                TBOX_Accel.Text = NumbersHelper.ToDisplayIntStr(Accel(value));
                UpdateStats();
            }
        }

        /// <summary>
        /// Acceleration is always 12 times the speed, so reaching speed takes 1/12 s. For example,
        /// speed 1000 gives 12000.
        /// </summary>
        private int Accel(double speed) => (int)Math.Round(speed * 12);
        /// <summary>
        /// Divides by the controller's acceleration factor read from the axis. Accel 12000 with
        /// AccelFact 4 gives 3000.
        /// </summary>
        private int AccelToCtrlr(double speed) => (int)Math.Round((double)Accel(speed) / _AccelFact);

        public int PosFrom
        {
            get => _PosFrom;
            set
            {
                _PosFrom = value;
                OnPropertyChanged(nameof(PosFrom));
                UpdateStats();
            }
        }

        public int PosTo
        {
            get => _PosTo;
            set
            {
                _PosTo = value;
                OnPropertyChanged(nameof(PosTo));
                UpdateStats();
            }
        }

        public bool InMotion
        {
            get => _InMotion;
            set
            {
                _InMotion = value;
                OnPropertyChanged(nameof(InMotion));
            }
        }

        public int ProfileProgress
        {
            get => _ProfileProgress;
            set
            {
                _ProfileProgress = value;
                OnPropertyChanged(nameof(ProfileProgress));
            }
        }

        public int MaxProgress
        {
            get => _MaxProgress;
            set
            {
                _MaxProgress = value;
                OnPropertyChanged(nameof(MaxProgress));
            }
        }

        /// <summary>
        /// Any assignment marks the page changed and turns the combo box blue. Code that loads the
        /// value from the controller resets both afterwards.
        /// </summary>
        public int UPMVelOnIdx
        {
            get => _UPMVelOnIdx;
            set
            {
                _UPMVelOnIdx = value;
                OnPropertyChanged(nameof(UPMVelOnIdx));
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => CBOX_UPMVelOn.Foreground = Commons.CLR_Blue));
                DataChanged = true;
            }
        }

        public string Status
        {
            get => _Status;
            set
            {
                _Status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        public string FaultText
        {
            get => _FaultText; 
            set
            {
                _FaultText = value;
                OnPropertyChanged(nameof(FaultText));
            }
        }

        public SolidColorBrush FaultColor
        {
            get => _FaultColor;
            set
            {
                _FaultColor = value;
                OnPropertyChanged(nameof(FaultColor));
            }
        }

        // Returns the number of electrical encoder counts per electrical cycle
        private int ElecCycleCounts => (int)Math.Floor((double)_EncRes / _PolePrs);

        // Write prefix for logs at the beginning of run
        private string Pre => !_InCompareRun ? $"Cycle {_Cycle}/{NumOfCycles} " : "";

        /// <summary>
        /// Equal positions give -1. ValidateData rejects that case before a run.
        /// </summary>
        private int Direction => PosTo > PosFrom ? 1 : -1;

        /// <summary>
        /// Example: 4000 counts and 4 pole pairs give ElecCycleCounts 1000, so the range must be at
        /// least 1200 counts.
        /// </summary>
        private bool IsPosRangeEnough => Math.Abs(PosTo - PosFrom) >= SafetyMargin * ElecCycleCounts;

        private static string ToolNameL => General.ToolNameL;

        #endregion

        #region INITIALIZATION, CONNECTION, RESET ===================================================== 
        /// <summary>
        /// Wires every request's error event to OnError and its completion event to the next step.
        /// The run sequence is therefore fixed here rather than in a single method.
        /// </summary>
        public ConstSpeed(General general)
        {
            _General = general;

            InitializeComponent();
            DataContext = this;

            #region Init user inputs events:
            BTN_RunProfiler.Click += (s, e) => RunProfiler();
            BTN_StopProfiler.Click += (s, e) => StopProfiler();
            BTN_Compare.Click += (s, e) => Compare();
            #endregion

            #region Initialize variables:

            _SetUPMVelOn.ErrorEvent += (s, e) => OnError(e.Message);
            _SetUPMVelOn.ServiceEndedEvent += SentUPMVelOn;

            _GetPosRef.ErrorEvent += (s, e) => OnError(e.Message);
            _GetPosRef.ServiceEndedEvent += GotPosRef;

            _GetPrereqs.ErrorEvent += (s, e) => OnError(e.Message);
            _GetPrereqs.ServiceEndedEvent += GotParam;

            // Calls FinalizeRun without reverting, so a failed revert does not start another
            // revert.
            _RevertParams.OnError += _ => FinalizeRun(false);

            _GetComtAng_1.ErrorEvent += (s, e) => OnError(e.Message);
            _GetComtAng_1.ServiceEndedEvent += StartProfile_1;

            _GetComtAng_2.ErrorEvent += (s, e) => OnError(e.Message);
            _GetComtAng_2.ServiceEndedEvent += StartProfile_2;

            _GetCtrlParams.OnError += OnError;
            _GetCtrlParams.OnDone += RunNextProfileCycle;

            _GetAccelFact.ErrorEvent += (s, e) => OnError(e.Message);
            _GetAccelFact.ServiceEndedEvent += GotAccelFact;

            _GetJerk.ErrorEvent += (s, e) => OnError(e.Message);
            _GetJerk.ServiceEndedEvent += GotJerk;

            // A non-empty error string aborts the run. Otherwise the downloaded table ends the
            // cycle and the next one starts.
            _SendTable.OnDone += (r, e) =>
            {
                if (!string.IsNullOrEmpty(e))
                {
                    OnError(e);
                    return;
                }

                RunNextProfileCycle();
            };

            _MoveToStart_1.OnError += OnError;
            // After reaching the start position, read the commutation angle that StartProfile_1
            // bases its trigger on.
            _MoveToStart_1.OnDone += () => _GetComtAng_1.SendMessage(Axis, MessageHandler.CTRL_ComtAng);

            _RunProfile_1.OnError += OnError;
            _RunProfile_1.OnDone += DoneProfile_1;

            _MoveToStart_2.OnError += OnError;
            _MoveToStart_2.OnDone += () => _GetComtAng_2.SendMessage(Axis, MessageHandler.CTRL_ComtAng);

            _RunProfile_2.OnError += OnError;
            _RunProfile_2.OnDone += DoneProfile_2;
            #endregion

            #region Test features
            // Test buttons send MotorOn directly, outside any run sequence.
            BTN_MotorOn.Click += (s, e) => _MotorOnOff.SendMessage(Axis, MessageHandler.CTRL_MotorOn + "=1");
            BTN_MotorOff.Click += (s, e) => _MotorOnOff.SendMessage(Axis, MessageHandler.CTRL_MotorOn + "=0");
            #endregion
        }

        public void Connect(string axis)
        {
            Axis = axis;

            //Update position for (latest) current axis:
            SITB_PosFrom.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(PosFromSetup, 0);
            SITB_PosTo.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(PosToSetup, 1000);

            // The feature is treated as supported only if the controller's message table contains
            // the table mnemonic. The motor type is assumed brushless until GotParam reads it.
            _Supported = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(UPMVelTable) != null;
            SetIsSupported(true, _Supported);
            AxisChanged(axis);
        }

        public void Disconnect()
        {
            SettingsHandler.Instance.SetSettingsData(PosFromSetup, $"{SITB_PosFrom.Value}");
            SettingsHandler.Instance.SetSettingsData(PosToSetup, $"{SITB_PosTo.Value}");

            SITB_PosFrom.ClearSTB();
            SITB_PosTo.ClearSTB();
            TBOX_Speed.Text = "";
            TBOX_Accel.Text = "";

            FaultText = "";
            Status = "";

            DataChanged = false;
        }

        /// <summary>
        /// Starts the prerequisite read chain at index 0. InMotion stays true until GotParam has
        /// read the last entry.
        /// </summary>
        public void AxisChanged(string axis)
        {
            Axis = axis;
            if (!_Supported) return;

            InMotion = true;
            _PrereqIdx = 0;
            _GetPrereqs.SendMessage(Axis, _Prereqs[_PrereqIdx]);
        }

        /// <summary>
        /// Abort goes through the same path as a failure: it stops the movers, turns the motor off
        /// and reverts the parameters.
        /// </summary>
        public void StopProfiler() => OnError("Operation aborted");

        public void ApplyAll()
        {
            if (_Supported)
            {
                // Writes the current combo selection. SentUPMVelOn then marks the data as applied.
                _SetUPMVelOn.SendMessage(Axis, $"{UPMVelOn}={UPMVelOnIdx}");
            }
        }
        public void RefreshAll()
        {
            if (_Supported)
            {
                // A bare mnemonic is a read. SentUPMVelOn parses the reply into UPMVelOnIdx.
                _SetUPMVelOn.SendMessage(Axis, UPMVelOn);
            }
        }

        public void AppendSnapshotParams(SnapshotParams p) => p.AppendParams(new List<string> { UPMVelOn });
        #endregion
        #region COMMUNICATION ========================================================================= 
        private void SentUPMVelOn(object sender, SyvaZoEventArgs e)
        {
            // Only a read carries a value back. A write, which contains '=', just clears the
            // changed state.
            if (!e.MsgSent.Contains("="))
            {
                UPMVelOnIdx = int.Parse(e.MsgReceived);
            }

            // Data has been applied
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => CBOX_UPMVelOn.Foreground = Commons.CLR_TextBlack));
            DataChanged = false;
        }
        #endregion
        #region RUN PROFILER ==================================================================== 
        private void RunProfiler()
        {
            if(!ValidateData())
            {
                return;
            }

            // Saved so FinalizeRun can put the combo box back to the user's choice after the run
            // toggles the feature.
            _UPMVelOnState = UPMVelOnIdx;
            InMotion = true;
            ProfileProgress = 0;
            // Each cycle advances progress five times: two start moves, two profile runs and one
            // table calculation.
            MaxProgress = NumOfCycles * 5;
            _Cycle = 0;
            // The first cycle measures the axis with compensation off. The controller is updated
            // immediately through ApplyAll.
            SetUseTable(false);

            _UPMVelTable.Clear();
            for (var i = 0; i < 360; ++i)
            {
                _UPMVelTable.Add(0);
            }

            Status = "Reading Control Parameters...";
            // Captures motion mode, speed, acceleration, deceleration and emergency deceleration
            // before the moves overwrite them. FinalizeRun restores them.
            ReadRevertParams();
            // Starts the chain AccelFact, then Jerk, then control parameters, and finally
            // RunNextProfileCycle.
            _GetAccelFact.SendMessage(Axis, MessageHandler.AccelFact);
        }

        /// <summary>
        /// Runs one pair of recordings at the same speed: the first with the table off and the
        /// second with it on. Progress counts four steps.
        /// </summary>
        private void Compare()
        {
            _InCompareRun = true;
            if (!_InCompareRunP) _UPMVelOnState = UPMVelOnIdx;
            InMotion = true;
            SetUseTable(false);
            ProfileProgress = 0;
            MaxProgress = 4;

            // After an automatic hand-over the parameters were already captured before profiling.
            // Reading them again would capture the values the profile moves had downloaded.
            if (!_InCompareRunP)
            {
                ReadRevertParams();
            }

            MoveToPosFrom(_MoveToStart_1);
        }

        private void ReadRevertParams() => _RevertParams.Read(Axis, new List<string> { 
	        MessageHandler.CTRL_MotionMode,
	        MessageHandler.CTRL_Speed,
	        MessageHandler.CTRL_Accel,
	        MessageHandler.CTRL_Decel,
	        MessageHandler.CTRL_EmrgDec,
        });
        private void GotAccelFact(object sender, SyvaZoEventArgs e)
        {
            // A reply that does not parse leaves the factor at 0.
            int.TryParse(e.MsgReceived, out _AccelFact);
            _GetJerk.SendMessage(Axis, MessageHandler.Jerk);
        }

        private void GotJerk(object sender, SyvaZoEventArgs e)
        {
   	        int.TryParse(e.MsgReceived, out _Jerk);
   	        _GetCtrlParams.ReadData(Axis);
        }

        /// <summary>
        /// Advances to the next cycle, or hands over to the comparison once NumOfCycles cycles have
        /// finished.
        /// </summary>
        private void RunNextProfileCycle()
        {
	        // Cleared so the first profile of the new cycle captures its own trigger angle.
	        _AdjustedComtAngle = null;
	        _Cycle++;
	
	        if (_Cycle <= NumOfCycles)
	        {
		        MoveToPosFrom(_MoveToStart_1);
		        return;
	        }

            _InCompareRunP = true;
	        Compare();
        }

        /// <summary>
        /// Both runs of a cycle start with this move. The chosen mover decides which completion
        /// path follows.
        /// </summary>
        private void MoveToPosFrom(MoveOnly mover)
        {
            ProfileProgress++;
	        _Mover = mover;
	        _GetPosRef.SendMessage(Axis, MessageHandler.PosRef);
        }

        private void GotPosRef(object sender, SyvaZoEventArgs e)
        {
            // A reply that does not parse is taken as position 0.
            int.TryParse(e.MsgReceived, out int posRef);

	        // Calculate max time based on distance
	        double maxTime = MaxMotionTimeMsec(PosFrom - posRef, Speed, 1.5f);
            Status = $"{Pre}PTP motion from: '{posRef}' to: '{PosFrom}'; Max motion time: {maxTime / 1000:F1} s";

            // Unlike the profile move, this move also sets the emergency deceleration to the same
            // controller acceleration.
            var accel = AccelToCtrlr(Speed);
	        var downloadCommands = new List<string>
            {
		        $"{Axis}Speed={Speed}",
		        $"{Axis}Accel={accel}",
		        $"{Axis}Decel={accel}",
		        $"{Axis}EmrgDec={accel}",
		        $"{Axis}{MessageHandler.CTRL_RelTrgt}=0",
		        $"{Axis}{MessageHandler.CTRL_AbsTrgt}={PosFrom}",
		        $"{Axis}{MessageHandler.CTRL_MotionMode}={(int)MotionLib.EMotionMode.PTP}",
	        };

	        _Mover.PerformMoveOnly(Axis, downloadCommands, maxTime);
        }

        private void StartProfile_1(object sender, SyvaZoEventArgs e)
        {
            StartProfileMotion(_RunProfile_1, Speed, int.Parse(e.MsgReceived));
        }

        /// <summary>
        /// In profiling mode the second run uses 40% of the speed, for example 4000 becomes 1600.
        /// In comparison mode both runs use the full speed.
        /// </summary>
        private void StartProfile_2(object sender, SyvaZoEventArgs e)
        {
            StartProfileMotion(_RunProfile_2, _InCompareRun ? Speed : (int)Math.Round(Speed * 0.4), int.Parse(e.MsgReceived));
        }

        /// <summary>
        /// Converts counts within an electrical cycle to a 0..36000 scale. With 1000 counts per
        /// cycle, 250 counts gives 9000.
        /// </summary>
        private static int ComtAngOldToNew(int comtAngOld, int polePrs, int encRes) => 
            (int)Math.Round(comtAngOld / ((double)encRes / polePrs) * 360 * 100);

        /// <summary>
        /// Inverse of ComtAngOldToNew. With 1000 counts per cycle, 9000 gives 250 counts.
        /// </summary>
        private static int ComtAngNewToOld(int comtAngNew, int polePrs, int encRes) => 
            (int)Math.Round(comtAngNew / 100.0 / 360 * ((double)encRes / polePrs));

        /// <summary>
        /// Builds and starts one recorded PTP move from PosFrom to PosTo. The recording is
        /// triggered when the commutation angle reaches the value the axis will have after covering
        /// the trimmed acceleration and settling distance.
        /// </summary>
        private void StartProfileMotion(MoveRecAndUpload mover, int speed, int comtAng)
        {
            // Calculate recording params

	        double maxTime = MaxMotionTimeMsec(PosTo - PosFrom, speed, 1.5f);

            ProfileProgress++;
            List<int> recSignalsIDs;
            double recFreq;
            // Comparison runs record position and velocity error. Profiling runs record position
            // error only.
            if (_InCompareRun)
            {
                recSignalsIDs = new List<int>
	            {
		            CommAPIWrapper.MessagesContainer.MnemonicToData["POSERR"].GetCanMessage(Axis, 0),
		            CommAPIWrapper.MessagesContainer.MnemonicToData["VELERR"].GetCanMessage(Axis, 0),
	            };

                Status = $"Running experiment with feature " + (UPMVelOnIdx == 0 ? "disabled" : "enabled");
            }
            else
            {
                recSignalsIDs = new List<int>
	            {
		            CommAPIWrapper.MessagesContainer.MnemonicToData["POSERR"].GetCanMessage(Axis, 0),
	            };

                Status = $"{Pre}Profile motion from: '{PosFrom}' to: '{PosTo}'; Max motion time: {maxTime / 1000:F1} s";
            }

            // The recording covers the constant-speed part, capped at 15 s. The gap and length
            // depend on how many signals share the recorder.
            ChartData.CalcGapAndRecLen(Math.Min(MotionTimeAfterTrimmingSec(PosTo - PosFrom, speed), 15.0f), recSignalsIDs.Count,
	            out var recGap, out var recLen);

            // Example: speed 1000 trims about 50 counts. From angle 250 counts in a 1000-count
            // cycle, moving forward gives a trigger at 300 and moving backward gives 200.
            var removed = TrimmedMotionDistance(speed);
            int trigComtAng;
            int trigType;
            // With the newer angle scale, the reply is converted to counts, shifted, wrapped and
            // converted back. The stored angle stays in counts in both branches.
            if (MessageHandler.NewComtAng)
            {
                var newComtAng = ((ComtAngNewToOld(comtAng, _PolePrs, _EncRes) + Direction * removed) % ElecCycleCounts + ElecCycleCounts) % ElecCycleCounts;
                trigComtAng = ComtAngOldToNew(newComtAng, _PolePrs, _EncRes);
                trigType = (Direction > 0) ? 5 : 6; // ComtAng === or <<= trigComtAng
	            // Only the first profile of a cycle sets the angle, because ??= keeps it until
	            // RunNextProfileCycle clears it.
	            _AdjustedComtAngle ??= newComtAng;
            }
            else
            {
	            trigComtAng = ((comtAng + Direction * removed) % ElecCycleCounts + ElecCycleCounts) % ElecCycleCounts;

                if (Direction > 0)
                {
		            // At the cycle boundary the trigger type flips, so the comparison direction
		            // matches the angle's wrap.
		            trigType = (trigComtAng == ElecCycleCounts) ? 6 : 5; // ComtAng === or <<= trigComtAng
                }
                else
                {
                    trigType = (trigComtAng == 0) ? 5 : 6;
	            }

                _AdjustedComtAngle ??= trigComtAng;
            }

	        RecParamsResolver resolver = new RecParamsResolver();

	        var accel = AccelToCtrlr(speed);

            var downloadCommands = new List<string>
	        {
                $"{Axis}Speed={speed}",
                $"{Axis}Accel={accel}",
                $"{Axis}Decel={accel}",
                $"{Axis}{MessageHandler.CTRL_RelTrgt}=0",
                $"{Axis}{MessageHandler.CTRL_AbsTrgt}={PosTo}",
		        $"{Axis}{MessageHandler.CTRL_MotionMode}={(int)MotionLib.EMotionMode.PTP}",

		        // Recording params
		        $"{Axis}{resolver.RecGap}={recGap}",
		        $"{Axis}{resolver.RecLength}={recLen}",
	        };

	        // Triggers
	        TriggerParamsValues trigParams = new TriggerParamsValues(trigType, $"{Axis}{MessageHandler.CTRL_ComtAng}", trigComtAng, -1, 0);
	        downloadCommands.AddRange(TriggerParams.GetSingleTrigDownloadCommands(Axis, trigParams, 0));

            // Every recorder slot is written. Slots beyond the requested signals are set to 0.
            for (var i = 0; i < CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors; ++i)
            {
                downloadCommands.Add($"{Axis}{resolver.RecParam}[{i + 1}]={(i < recSignalsIDs.Count ? recSignalsIDs[i] : 0)}");
            }

            mover.PerformMoveRecAndUpload(Axis, downloadCommands, maxTime, 0, 0, 1000);
        }

        /// <summary>
        /// In a comparison, the second run is made with the table enabled, so the two recordings
        /// differ only in compensation.
        /// </summary>
        private void DoneProfile_1(RecUploadResult data)
        {
            _P1_Result = data;
            if (_InCompareRun)
            {
                SetUseTable(true);
            }

            MoveToPosFrom(_MoveToStart_2);
        }

        /// <summary>
        /// In profiling mode the two recordings feed the table calculation. In comparison mode they
        /// are charted and reported.
        /// </summary>
        private void DoneProfile_2(RecUploadResult data)
        {
            _P2_Result = data;

            if (_InCompareRun)
            {
                try
                {
                    ShowCompareChart();
                }
                catch (Exception e)
                {
                    ModalDialogHandler.Instance.Show(ToolNameL, "Failed creating chart: " + e.Message);
                }

                // An automatic comparison ends with the improvement report. A manual Compare only
                // shows the chart.
                if (_InCompareRunP)
                {
                    OnDoneProfile();
                }
                else
                {
                    FinalizeRun();
                    // Set after FinalizeRun, because FinalizeRun clears the status.
                    Status = "Comparison run completed";
                }
            }
            else
            {
                // Only the full-speed recording is charted. Any failure here aborts the run
                // through OnError, which stops, turns the motor off and reverts.
                try
                {
                    ShowProfileChart(_P1_Result);
                    CalculateTable();
                }
                catch (Exception e)
                {
                    OnError("Process aborted: Failed creating Profile chart: " + e.Message);
                }
            }
        }

        private void ShowProfileChart(RecUploadResult result)
        {
            var timeDS = result.Lines.Find(d => d.Title == MessageHandler.TimeSignal);
            var posErrDS = GetDataSource(result, MessageHandler.PosErr, System.Windows.Media.Colors.Blue);
            var posErrChart = CreateChart("Position Error", new List<ChartLine> { posErrDS }, timeDS);
            var graphData = new GraphData
            {
                RecHeader = result.RecHeader,
                Charts = new List<ChartData> { posErrChart },
                Lines = new List<ChartLine> { timeDS, posErrDS },
                About = new GraphAboutData()
            };

            SaveFileAndShowChart(graphData);
        }

        private void ShowCompareChart()
        {
            // All exxperiments must capture the same time vector:
            var timeDS1 = _P1_Result.Lines.Find(d => d.Title == MessageHandler.TimeSignal);
            // Both runs must use the same time vector. The shorter one becomes the shared axis, so
            // neither line extends past the other's samples.
            var timeDS2 = _P2_Result.Lines.Find(d => d.Title == MessageHandler.TimeSignal);

            // Find the minimal recoring time vector:
            var leastTimeDS = timeDS1.Data.Count < timeDS2.Data.Count ? timeDS1 : timeDS2;

            // Get all data sources: 
            var posErrDS1 = GetDataSource(_P1_Result, MessageHandler.PosErr, Colors.Blue);
            var posErrDS2 = GetDataSource(_P2_Result, MessageHandler.PosErr, Colors.Red);

            var velErrDS1 = GetDataSource(_P1_Result, MessageHandler.VelErr, Colors.Blue);
            var velErrDS2 = GetDataSource(_P2_Result, MessageHandler.VelErr, Colors.Red);

            // Specific line titles:
            posErrDS1.Title = "Original " + MessageHandler.PosErr;
            posErrDS2.Title = "Improved " + MessageHandler.PosErr;

            velErrDS1.Title = "Original " + MessageHandler.VelErr;
            velErrDS2.Title = "Improved " + MessageHandler.VelErr;

            var posErrChart = CreateChart("Original vs. Improved Position Error", new List<ChartLine> { posErrDS1, posErrDS2 }, leastTimeDS);
            var velErrChart = CreateChart("Original vs. Improved Velocity Error", new List<ChartLine> { velErrDS1, velErrDS2 }, leastTimeDS);

            var graphData = new GraphData
            {
                RecHeader = _P1_Result.RecHeader,
                Charts = new List<ChartData> {
	                posErrChart,
	                velErrChart,
                },
                Lines = new List<ChartLine> {
                    leastTimeDS,

                    // Pos
	                posErrDS1,
	                posErrDS2,

					// Vel
	                velErrDS1,
	                velErrDS2,
                },

                About = new GraphAboutData()
            };

            SaveFileAndShowChart(graphData);
        }

        private void SaveFileAndShowChart(GraphData gd)
        {
            OnSaveAndShowChart?.Invoke(gd);
        }

        private ChartLine GetDataSource(RecUploadResult res, string param, Color color)
        {
            // Find returns null when no line has that title, so the next line throws. The colour
            // is set on the line object stored in the result.
            var DS = res.Lines.Find(d => d.Title == $"{Axis}{param}");
            DS.Color = color;

            return DS;
        }

        /// <summary>
        /// The title shows the current Speed, which equals the recorded speed for every chart shown
        /// here.
        /// </summary>
        private ChartData CreateChart(string title, List<ChartLine> lines, ChartLine timeDS) => new(
            $"{title} @ Speed = {Speed}", 1, lines, timeDS);

        /// <summary>
        /// Handles one prerequisite reply, stores it according to _PrereqIdx, then requests the
        /// next. After the last reply it sets the default speed.
        /// </summary>
        private void GotParam(object sender, SyvaZoEventArgs e)
        {
            switch (_PrereqIdx)
            {
                case 0: // Check if it's a brushless motor:
                    bool brushless = e.MsgReceived == ((int)MotorType.BrushlessUnAligned).ToString() || e.MsgReceived == ((int)MotorType.BrushlessAligned).ToString();
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => SetIsSupported(brushless, true)));
                    if (!brushless)
                    {
                        // Setting the index to the list length makes the increment below end the
                        // chain.
                        _PrereqIdx = _Prereqs.Count; // Quit after this one
                    }
                    break;
                case 1:
                    int.TryParse(e.MsgReceived, out _PolePrs);
                    break;
                case 2:
                    int.TryParse(e.MsgReceived, out _EncRes);
                    break;
                case 3:
                    UPMVelOnIdx = int.Parse(e.MsgReceived);
                    // The value came from the controller, so the changed marking from the setter
                    // is undone.
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => CBOX_UPMVelOn.Foreground = Commons.CLR_TextBlack));
                    DataChanged = false;
                    break;
                case 4:
                    int.TryParse(e.MsgReceived, out _Jerk);
                    break;
                case 5:
                    int.TryParse(e.MsgReceived, out _AccelFact);
                    break;

            }

            _PrereqIdx++;

            if (_PrereqIdx < _Prereqs.Count)
                _GetPrereqs.SendMessage(Axis, _Prereqs[_PrereqIdx]);
            else
            {
                InMotion = false;
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // The default is four electrical cycles' worth of counts, for example 4000
                    // counts and 4 pole pairs give 4000. The Speed setter also updates the Accel
                    // box.
                    Speed = (int)Math.Round(4.0 * _EncRes / _PolePrs);
                    UpdateStats();
                }));
            }
        }

        /// <summary>
        /// Checks run in order and the first red fault ends the check. The orange message is a
        /// warning only and leaves the run allowed.
        /// </summary>
        private void UpdateStats()
        {
            FaultText = "";
            if(Speed == 0 || !SITB_PosFrom.IsValid || !SITB_PosTo.IsValid)
            {
                FaultText = "Invalid motion parameters";
                FaultColor = CLR_RedDark;
                return;
            }

            if (MotionTimeAfterTrimmingSec(PosTo - PosFrom, Speed) < MinProfileTimeSec)
            {
                FaultText = "Try raising the position range";
                FaultColor = CLR_RedDark;
                return;
            }

            // Until GotParam has read the pole pairs, ElecCycleCounts cannot be computed, so the
            // cycle checks are skipped.
            if (_PolePrs == 0) return; // No data yet. Skip the rest

            // Example: a 5000-count range with ElecCycleCounts 1000 gives 5 cycles, which passes
            // the red checks but shows the orange warning.
            int totalCycles = (int)Math.Floor((double)Math.Abs(PosTo - PosFrom) / ElecCycleCounts);

            if(totalCycles < 1 || !IsPosRangeEnough)
            {
                FaultText = "Try raising the position range";
                FaultColor = CLR_RedDark;
                return;  
            }

            if(totalCycles < 10)
            {
                FaultText = "Position range should be increased";
                FaultColor = CLR_Orange;
            }
        }

        /// <summary>
        /// Each failed check throws an ArgumentException, which is turned into one "Invalid data"
        /// dialog. The AFR file is required because the table calculation reads plant data from it
        /// and the log is written next to it.
        /// </summary>
        private bool ValidateData()
        {
            try
            {
                if(string.IsNullOrEmpty(_General.RefPlant.AFRFile))
                {
                    throw new ArgumentException("Please select AFR file");
                }

                if (Speed == 0)
                {
                    throw new ArgumentException("Speed");
                }

                if (!SITB_PosFrom.IsValid)
                {
                    throw new ArgumentException("Start position");
                }

                if(!SITB_PosTo.IsValid)
                {
                    throw new ArgumentException("End position");
                }

                if (PosFrom == PosTo)
                {
                    throw new ArgumentException("Start and End positions must differ");
                }

                if(!IsPosRangeEnough)
                {
                    throw new ArgumentException($"Motion range must be at least {(int)Math.Round(SafetyMargin * ElecCycleCounts)} user-units");
                }

                if (MotionTimeAfterTrimmingSec(PosTo - PosFrom, Speed) < MinProfileTimeSec)
                {
                    throw new ArgumentException($"Profile constant motion duration must be at least {MinProfileTimeSec:F1} seconds");
                }
            }
            catch (ArgumentException exc)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, $"Invalid data: {exc.Message}");
                return false;
            }

            return true;
        }

        // Calculates the time the motion would take to finish the selected distance with the selected speed
        private double MaxMotionTimeMsec(double distance, double speed, double margin) =>
            (2 * AccelTimeSec(speed) + 2 * SettlingTimeSec + MotionTimeAfterTrimmingSec(distance, speed)) * 1000 * margin;

        // Calculates how much constant speed profile time would be left after trimming the motion edges 
        // (the deceleration period, and some settling time)
        private double MotionTimeAfterTrimmingSec(double distance, double speed)
        {
	        // Example: speed 1000 trims about 50 counts at each end, so a 10000-count move leaves
	        // (10000 - 100) / 1000 = 9.9 s.
	        var trimDistance = TrimmedMotionDistance(speed);

	        return (Math.Abs(distance) - 2 * trimDistance) / speed;
        }

	    /// <summary>
	    /// Distance covered while accelerating plus a settling allowance, rounded up. At speed 1000
	    /// with a negligible jerk term, this is about 41.7 + 8.3 = 50 counts.
	    /// </summary>
	    private int TrimmedMotionDistance(double speed)
	    {
			var accelSec = AccelTimeSec(speed);
			var accelDistance = 0.5 * Accel(speed) * accelSec * accelSec;
			var settleDistance = speed * accelSec * SettlingTimeSec;
			return (int)Math.Ceiling(accelDistance + settleDistance);
	    }

        // For calculation, I assume the same amount of time for deceleration
        private double AccelTimeSec(double speed)
        {
	        // Duration of one control-loop sample. Jerk adds 2^Jerk such samples to the ramp time.
	        var dtSeconds = 1 / (double)CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;

	        // speed / Accel(speed) is always 1/12 s, so only the jerk term depends on the axis.
	        return speed / Accel(speed) + Math.Pow(2, _Jerk) * dtSeconds;
        }
        #endregion

        #region CALCULATE TABLE ========================================================================= 
        /// <summary>
        /// Runs on a background task. The plant response is computed first, then the
        /// disturbance-compensation increment, which is added to the table and downloaded. Every
        /// error path re-enables Stop and ends through OnError.
        /// </summary>
        private void CalculateTable()
        {
            new Task(() =>
            {
                Status = $"{Pre}Calculating 'Input Disturbance' signal...";
                // Stop is disabled while the calculation runs and re-enabled on every exit path.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { BTN_StopProfiler.IsEnabled = false; }));
                ProfileProgress++;

                //Prepare input for ALGORITHM WRAPPER:
                var plantRes = new CAFR_ReturnParams();
                var plantcafrParams = new CAFR_InParams();
                plantcafrParams.FunctionType = 4;

                try
                {
                    // Fills the controller parameters read by _GetCtrlParams, then the selected
                    // identified plant's frequency, gain and phase lists.
                    _GetCtrlParams.FillCAFR(plantcafrParams);

                    IdentResults Xidents = _General.RefPlant.GetPlantData(_General.RefPlant.PlantIdx);
                    plantcafrParams.FreqList = Xidents.Frequency;
                    plantcafrParams.GainList = Xidents.Gain;
                    plantcafrParams.PhaseList = Xidents.Phase;

                    // A false result is rethrown with the library's error code, so it shares the
                    // catch below.
                    if (!Algorithms.Instance.CalculateAnyFrequencyResponse(plantcafrParams, plantRes))
                    {
                        throw new Exception(plantRes.ErrorCode.ToString());
                    }
                }
                catch (Exception exc)
                {
                    ModalDialogHandler.Instance.Show(ToolNameL, $"Failed calculating 'Input Disturbance' data: {exc.Message}");
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { BTN_StopProfiler.IsEnabled = true; }));

                    OnError("Failed calculating 'Input Disturbance' data");
                    return;
                }

                Status = $"{Pre}Calculating parameters for improved performance (may take some time)...";
                // PosErr1 comes from the full-speed run and PosErr2 from the 40% run. Each sample
                // time is taken from the spacing of the first two time samples.
                var posErrDS1 = GetDataSource(_P1_Result, MessageHandler.PosErr, System.Windows.Media.Colors.Blue);
                var posErrDS2 = GetDataSource(_P2_Result, MessageHandler.PosErr, System.Windows.Media.Colors.Blue);
                var timeDS1 = _P1_Result.Lines.Find(d => d.Title == MessageHandler.TimeSignal);
                var timeDS2 = _P2_Result.Lines.Find(d => d.Title == MessageHandler.TimeSignal);

                // Get all input variables
                var dcParams = new DistComp_InOutParams
                {
                    EncRes = _EncRes,
                    PolePrNum = _PolePrs,
                    Vel1 = Speed,
                    PosErr1 = posErrDS1.Data,
                    PosErr2 = posErrDS2.Data,
                    Ts1 = timeDS1.Data[1] - timeDS1.Data[0],
                    Ts2 = timeDS2.Data[1] - timeDS2.Data[0],
                    FreqList = plantcafrParams.FreqList,
                    GainList = plantRes.GainList,
                    PhaseList = plantRes.PhaseList,
                    MotionDir = (PosTo >= PosFrom) ? 1 : 0,
                    ComtAng = _AdjustedComtAngle.Value,
                    AbsPos = 0
                };
                var success = Algorithms.Instance.CalculateDisturbanceComp(dcParams);

                // The log is written before the success check, so failed calculations are logged
                // with their error code.
                LogIfNeed(dcParams, plantcafrParams.GainList, plantcafrParams.PhaseList);

                if (!success)
                {
                    var error = "Unknown";
                    switch (dcParams.ErrCode)
                    {
                        case (int)ErrorCode.INPUT_LENGTH_EXCEEDS_MEMORY_SIZE_LIMIT:
                            error = "Input data length exceeds 30000 points";
                            break;
                        case (int)ErrorCode.NON_VALID_INPUT_PARAMETRS:
                            error = "Bad input parameters";
                            break;
                        case (int)ErrorCode.UNABLE_TO_IDENTIFY_PARAMETERS_BASED_ON_THE_INPUT:
                            error = "Unable to identify PosErr data";
                            break;
                    }

                    var msg = $"Failed calculating improvements: {dcParams.ErrCode}: {error}";

                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { BTN_StopProfiler.IsEnabled = true; }));
                    ModalDialogHandler.Instance.Show(ToolNameL, msg);
                    OnError(msg);
                    return;
                }

                // From cycle 2 on the table is already on. That cycle therefore measures the error
                // left after cycle 1's table, and its increment is added to the table.
                if (_Cycle == 1)
                {
                    SetUseTable(true); // Only after we're PositiveOK the table is good, and only if this is the first loop
                }

                // Element-wise accumulation over the 360 entries. Cycle 2's result refines cycle
                // 1's table rather than replacing it.
                for (var i = 0; i < _UPMVelTable.Count; ++i)
                {
                    _UPMVelTable[i] += dcParams.ElecSineTable[i];
                }

                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { BTN_StopProfiler.IsEnabled = true; }));
                // The download's completion handler then calls RunNextProfileCycle.
                SendTable(Pre);

            }).Start();
        }

        /// <summary>
        /// Downloads each entry with a 1-based index, rounded to an integer. Math.Round rounds
        /// halves to even, so 2.5 is sent as 2.
        /// </summary>
        private void SendTable(string pre)
        {
            Status = $"{pre}Downloading parameters...";
            var downloadCommands = new List<string>();

            for (var i = 0; i < _UPMVelTable.Count; ++i)
            {
                downloadCommands.Add($"{Axis}{UPMVelTable}[{i + 1}]={(int)Math.Round(_UPMVelTable[i])}");
            }

            _SendTable.Send(downloadCommands);
        }
        #endregion

        #region General ============================================================================
        /// <summary>
        /// Stops every mover, turns the motor off and reverts the parameters. The dialog is shown
        /// from a new task, so the handler that failed returns without waiting.
        /// </summary>
        private void OnError(string err)
        {
            _MoveToStart_1.Stop();
            _MoveToStart_2.Stop();
            _RunProfile_1.Stop();
            _RunProfile_2.Stop(Axis);
            FinalizeRun();

            new Task(() => ModalDialogHandler.Instance.Force(ToolNameL, $"Error: {err}\nControl parameters were not modified.")).Start();
        }

        /// <summary>
        /// Ends the automatic comparison and reports improvement as original divided by improved,
        /// for RMS and peak-to-peak of position and velocity error.
        /// </summary>
        private void OnDoneProfile()
        {
 	        FinalizeRun();

            // Find relevant signals:
            var posErrDS1 = _P1_Result.Lines.Find(d => d.Title.Contains(MessageHandler.PosErr));
            var velErrDS1 = _P1_Result.Lines.Find(d => d.Title.Contains(MessageHandler.VelErr));
            var posErrDS2 = _P2_Result.Lines.Find(d => d.Title.Contains(MessageHandler.PosErr));
            var velErrDS2 = _P2_Result.Lines.Find(d => d.Title.Contains(MessageHandler.VelErr));

            CalcRmsAndP2P(posErrDS1.Data, out var posRmsOriginal, out var posP2POriginal);
            CalcRmsAndP2P(posErrDS2.Data, out var posRmsImproved, out var posP2PImproved);
            CalcRmsAndP2P(velErrDS1.Data, out var velRmsOriginal, out var velP2POriginal);
            CalcRmsAndP2P(velErrDS2.Data, out var velRmsImproved, out var velP2PImproved);
            // Example: original peak-to-peak 60 and improved 20 give a ratio of 3.0, a green
            // success report. A ratio below 1.2 gives the red report.
            var posP2PRatio = posP2POriginal / posP2PImproved;

            string res = (posP2PRatio < SafetyMargin) ?
                "The feature wasn’t able to find any significant periodic disturbances" :
                "Constant speed UP Mode has finished successfully.\n" +
                "If you wish to use this feature, make sure to enable it via the combo box.\n" +
                "We recommend to save to flash after running this feature.\n\n" +
                "Before & after:\n" +
                $"PosErr Peak to peak:\t{posP2PRatio:F1} times better\n" +
                $"PosErr RMS:\t\t{posRmsOriginal / posRmsImproved:F1} times better\n" +
                $"VelErr Peak to peak:\t{velP2POriginal / velP2PImproved:F1} times better\n" +
                $"VelErr RMS:\t\t{velRmsOriginal / velRmsImproved:F1} times better";

            var theme = (posP2PRatio < SafetyMargin) ? EDialogTheme.Red : EDialogTheme.Green;
            ModalDialogHandler.Instance.Force(ToolNameL, res, theme);
        }

        /// <summary>
        /// Clears the run flags, turns the motor off and puts the combo value back. Reverting is
        /// skipped when called from the revert's own error.
        /// </summary>
        private void FinalizeRun(bool isRevert = true)
        {
            InMotion = false;
            _InCompareRun = false;
            _InCompareRunP = false;

            _SendMotorOff.SendMessage(Axis, $"{MessageHandler.CTRL_MotorOn}=0");

            // The setter only changes the page value and marks it as changed.
            if (UPMVelOnIdx != _UPMVelOnState)
            {
                UPMVelOnIdx = _UPMVelOnState;
            }

            Status = "";

            if (isRevert)
                _RevertParams.Revert();
        }

        /// <summary>
        /// Changes the feature on the controller at once through ApplyAll, which sends only when
        /// the feature is supported.
        /// </summary>
        private void SetUseTable(bool isUse)
        {
	        UPMVelOnIdx = isUse ? 1 : 0;
            ApplyAll();
        }

        /// <summary>
        /// Writes the inputs, plant data and result only when logging is enabled. A write failure
        /// shows a dialog and does not stop the run.
        /// </summary>
        private void LogIfNeed(DistComp_InOutParams dcParams, List<double> gain, List<double> phase)
        {
            if (!_General.EnableLogFile)
            {
                return;
            }

            try
            {
                // The log goes in the AFR file's folder, named with the UP Mode prefix and the
                // current time.
                using (var sw = new StreamWriter(Path.GetDirectoryName(_General.RefPlant.AFRFile) + @"\" + UPM + @"_Log_" + $"{DateTime.Now.ToFileNameDT()}.log"))
                {
                    sw.WriteLine("UP Mode input data:");
                    sw.WriteLine($"EncRes       = {dcParams.EncRes}");
                    sw.WriteLine($"PolePrNum    = {dcParams.PolePrNum}");
                    sw.WriteLine($"Vel1         = {dcParams.Vel1}");
                    sw.WriteLine($"Accel        = {Accel(Speed)}");
                    sw.WriteLine($"MotionDir    = {dcParams.MotionDir}");
                    sw.WriteLine($"ComtAng      = {dcParams.ComtAng}");
                    sw.WriteLine($"AbsPos       = {dcParams.AbsPos}");
                    sw.WriteLine($"AccelFact    = {_AccelFact}");
                    sw.WriteLine($"Jerk         = {_Jerk}");

                    sw.WriteLine();
                    sw.WriteLine("PosErr1      = " + Agg(dcParams.PosErr1));
                    sw.WriteLine("PosErr2      = " + Agg(dcParams.PosErr2));
                    sw.WriteLine($"Ts1          = {dcParams.Ts1}");
                    sw.WriteLine($"Ts2          = {dcParams.Ts2}");

                    sw.WriteLine();
                    sw.WriteLine("Plant data:");
                    sw.WriteLine("FreqList     = " + Agg(dcParams.FreqList));

                    sw.WriteLine();
                    sw.WriteLine("Selected plant Gain/Phase:");
                    sw.WriteLine("GainList     = " + Agg(gain));
                    sw.WriteLine("PhaseList    = " + Agg(phase));

                    sw.WriteLine();
                    sw.WriteLine("Input Disturbance result Gain/Phase:");
                    sw.WriteLine("GainList     = " + Agg(dcParams.GainList));
                    sw.WriteLine("PhaseList    = " + Agg(dcParams.PhaseList));

                    sw.WriteLine();
                    sw.WriteLine("UP Mode result:");
                    if (dcParams.ErrCode != 0)
                    {
                        sw.WriteLine($"Error    = {dcParams.ErrCode}");
                    }
                    else
                    {
                        sw.WriteLine($"RMS      = {dcParams.RMS}");
                        sw.WriteLine("Table    = " + Agg(dcParams.ElecSineTable));
                    }
                }
            }
            catch (Exception e)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, "Failed saving log file: " + e.Message);
            }
        }

        /// <summary>
        /// Formats the values with four decimals, separated by commas. With a '.' separator, {1.5,
        /// -2} gives "1.5000,-2.0000", and an empty list gives "".
        /// </summary>
        private string Agg(List<double> data)
        {
            var sb = new StringBuilder();
            foreach (var d in data)
            {
                sb.Append(d.ToString("F4")).Append(',');
            }

            return sb.ToString().TrimEnd(',');
        }

        /// <summary>
        /// RMS is the square root of the mean square, and peak-to-peak is max minus min. {1, -1, 3}
        /// gives RMS 1.91 and peak-to-peak 4. An empty list gives NaN RMS and negative infinity.
        /// </summary>
        private void CalcRmsAndP2P(List<double> data, out double rms, out double p2p)
        {
            var sum = 0.0;
            var min = double.PositiveInfinity;
            var max = double.NegativeInfinity;

            foreach (var d in data)
            {
                min = Math.Min(min, d);
                max = Math.Max(max, d);
                sum += d * d;
            }

            rms = Math.Sqrt(sum / data.Count);
            p2p = max - min;
        }

        /// <summary>
        /// The main panel shows only when the motor is brushless and the feature is supported.
        /// Otherwise the matching notice is shown.
        /// </summary>
        private void SetIsSupported(bool brushless, bool supported)
        {
	        CTRL_WrongMotor.Visibility = brushless ? Visibility.Collapsed : Visibility.Visible;
	        CTRL_Unsupported.Visibility = supported ? Visibility.Collapsed : Visibility.Visible;
	        SP_Main.Visibility = brushless && supported ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region INotifyPropertyChanged ==================================================================
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion   
    }
}
