/*
 * Edits a controller axis's stall-detection settings and runs a recorded test move from which the
 * two stall constants are computed. Refresh and Apply go through DataControlsSync, which moves the
 * values in _Commands between the controller and the controls and re-enables the UI when it ends
 * or fails. Start saves the current motion parameters, sends a profile and recording setup through
 * MoveRecAndUpload, and fits a quadratic to the uploaded data in DoneProfile. Success and failure
 * both end in FinalizeCalibration, which turns the motor off, restores the saved parameters and
 * shows the result.
 */
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using Charter;
using Charter.DataRec;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MathNet.Numerics;
using MathNet.Numerics.LinearRegression;
using MotionLib.PTP;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using StatusesLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PCSuite
{
    public partial class Tuning_Stall : StyledUserControl, IMainTool, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
    {
        /// <summary>
        /// Hidden controls that hold controller values with no visible editor; MotorType gates the
        /// page in SetSupportedState, StepBits sets the data shift in DoneProfile, and StallThPcnt
        /// is kept in step with the slider.
        /// </summary>
        private readonly SmartIntTextBox _SITB_MotorType = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_StepBits = new SmartIntTextBox();
        private readonly SmartIntTextBox _SITB_StallThPcnt = new SmartIntTextBox();

        /// <summary>
        /// Runs the move and recording; it ends with either OnDone (DoneProfile) or OnError
        /// (FinalizeCalibration).
        /// </summary>
        private readonly MoveRecAndUpload _RunProfile = new MoveRecAndUpload();
        private readonly RevertParams _RevertParams = new RevertParams(false);
        /// <summary>
        /// Sends both MotorOn=1 and MotorOn=0 for the current axis without waiting for a reply.
        /// </summary>
        private readonly APISendWrapper _SendMotorOff = new APISendWrapper(fireAndForget: true);

        public const string StallCfg = "StallCfg";

        private readonly List<MsgToControlArgs> _Commands;
        private readonly List<MsgToControlArgs> _UiOnlyCommands;
        private readonly DataControlsSync _DataControlsSync;

        private GraphicViewerControl _GraphicViewerControl;
        private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();
        private bool _DataChanged;
        private string _Axis;
        private bool _Supported;

        private const string StallThKey = "Tune_StallThreshold";
        private const string StallSpKey = "Tune_StallVelocityToUse";
        private static string ToolNameL => MenuIcons.S_TuneStall;

        /// <summary>
        /// Derived from speed, e.g. a speed of 50000 gives accel 25000 and decel 1000000; they are
        /// shown read-only and sent by StartCalibration.
        /// </summary>
        private double Accel => SFTB_Speed.Value / 2;
        private double Decel => SFTB_Speed.Value * 20;

        public Tuning_Stall()
        {
            InitializeComponent();
            CTRL_Disabled.Visibility = Visibility.Collapsed;

            BTN_Refresh.Click += (s, e) => RefreshAll();
            BTN_Apply.Click += (s, e) => ApplyAll();

            BTN_Start.Click += (s, e) => StartCalibration();
            BTN_MotorOn.Click += (s, e) => _SendMotorOff.SendMessage(_Axis, "MotorOn=1");
            BTN_MotorOff.Click += (s, e) => _SendMotorOff.SendMessage(_Axis, "MotorOn=0");
            // Start is enabled only for the two stall modes, never for index 0 (Disabled).
            CBOX_StallCfg.SelectionChanged += (s, e) => BTN_Start.IsEnabled = CBOX_StallCfg.SelectedIndex == 1 || CBOX_StallCfg.SelectedIndex == 2;

            SFTB_Speed.DataChangedEvent += _ =>
            {
                bool aSupportDoublePhase = CommAPIWrapper.Features_01.DoublePhase_1_Supported;
                TBOX_Accel.Text = NumberFormatter.ValToString(Accel, aSupportDoublePhase);
                TBOX_Decel.Text = NumberFormatter.ValToString(Decel, aSupportDoublePhase);
            };

            SLIDER_StallThPcnt.ValueChanged += (s, e) =>
            {
                var aSliderValue = (int)Math.Round(SLIDER_StallThPcnt.Value);
                _SITB_StallThPcnt.Value = aSliderValue;
                LBL_StallThPcnt.Content = $"{aSliderValue}%";
            };

            // Any edit in a synced control sets _DataChanged, which IsCanExitPage checks before
            // leaving.
            _DataControlsSync = new DataControlsSync(ToolNameL, () => _DataChanged = true);
            _DataControlsSync.UploadEndedEvent += OnUploadEnded;
            _DataControlsSync.DownloadEndedEvent += OnDownloadEnded;
            _DataControlsSync.ErrorEvent += (s, e) => Enable(true);
            // Only this list goes into snapshots (AppendSnapshotParams), so the motion settings
            // below are never part of one.
            _Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs(StallCfg, CBOX_StallCfg),
                new MsgToControlArgs("StallThPcnt", _SITB_StallThPcnt),
                new MsgToControlArgs("StallCnst[1]", SITB_StallCnst_1),
                new MsgToControlArgs("StallCnst[2]", SITB_StallCnst_2),

                // The following commands are marked as DontDownload, because we don't wish to change them manually.
                // We do query their values from the server, hence we need to keep them updated in the UI.
                // That's why we don't use them as UiOnlyCommands.
                new MsgToControlArgs("MotorType", _SITB_MotorType) { DontDownload = true },
                new MsgToControlArgs("StepBits", _SITB_StepBits) { DontDownload = true }
            };
            _UiOnlyCommands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("Speed", SFTB_Speed),
                new MsgToControlArgs("Accel", TBOX_Accel),
                new MsgToControlArgs("Decel", TBOX_Decel),
                new MsgToControlArgs("bubub", SFTB_MotionRange)
            };

            // FinalizeCalibration also serves as the error handler, so the motor is turned off and
            // parameters are reverted on failure too.
            _RunProfile.OnError += FinalizeCalibration;
            _RunProfile.OnDone += DoneProfile;

            Enable(false);
        }

        public void Connect(string axis)
        {
            // The page counts as supported only when the connected product knows the StallCfg
            // message; Apply and Refresh do nothing otherwise.
            _Supported = CommAPIWrapper.MessagesContainer.Contains(StallCfg);
            SetSupportedState();

            // Restores the speed and threshold saved by Disconnect, falling back to 50000 and 50
            // when no setting can be read.
            SFTB_Speed.SetDoubleValue((double)SettingsHandler.Instance.GetLongSettingsDataSetDefaultOnFail(StallSpKey, 50000));
            SLIDER_StallThPcnt.Value = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(StallThKey, 50);
            // Commands must be registered before AxisChanged, because it starts an upload that
            // uses them.
            _DataControlsSync.InitCommands(_Commands, _UiOnlyCommands);
            AxisChanged(axis);
        }

        public void Disconnect()
        {
            SettingsHandler.Instance.SetSettingsData(StallSpKey, SFTB_Speed.LongValue.ToString());
            SettingsHandler.Instance.SetSettingsData(StallThKey, ((int)SLIDER_StallThPcnt.Value).ToString());

            _DataControlsSync.ClearControls();
            _DataChanged = false;

            Enable(false);
        }

        public bool IsCanExitPage()
        {
            // Leaving is allowed when nothing changed, or when the user confirms losing the
            // changes.
            return !IsDataChanged() || ModalDialogHandler.Instance.Show(ToolNameL, CommonStrings.LooseChanges, EDialogTheme.Attention, Local.Yes, Local.No);
        }

        public bool IsDataChanged() => _DataChanged;
        public bool IsAllowedConnected() => true;
        public bool DoShowCommunicationCombo() => true;
        public bool DoShowGeneralButtons() => true;
        public bool DoShowAxisCombo() => true;

        public void AxisChanged(string axis)
        {
            _Axis = axis;
            RefreshAll();
        }
        public void ViewChanged(string newView) { }
        public void SetGraphicControl(object graphicViewerControl)
        {
            _GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
            CC_DataRec.Content = _GraphicViewerControl;
        }
        public bool IsGraphicControlEnabledInCurrentView() => true;
        /// <summary>
        /// While the graphic viewer is used elsewhere, a placeholder text takes its place in the
        /// recording area.
        /// </summary>
        public void ForfeitGraphicControl(bool doForfeit)
        {
            if (doForfeit)
            {
                CC_DataRec.Content = _FloatingDataRecUsed;
            }
            else
            {
                CC_DataRec.Content = _GraphicViewerControl;
            }
        }
        public void ApplyAll()
        {
            if (!_Supported)
            {
                return;
            }
            // The UI stays disabled until DataControlsSync raises its end or error event, whose
            // handlers re-enable it.
            Enable(false);
            _DataControlsSync.StartDownloading(_Axis, false);
        }
        public void RefreshAll()
        {
            if (!_Supported)
            {
                return;
            }
            Enable(false);
            _DataControlsSync.StartUploading(_Axis);
        }

        public void SetStatusControl(object statusControl) => StatusContainer.Content = statusControl;

        public void AppendSnapshotParams(SnapshotParams p) => p.AppendParams(_Commands);

        private void StartCalibration()
        {
            // The recorded signals; their count also feeds the recording gap and length
            // calculation.
            var aTriggerNames = new List<string> { _Axis + "StallVal", _Axis + "dPosRef" };
            
            try
            {
                if (CommAPIWrapper.IdentityContainer.IsCiMaster && !CiInfoHandler.Instance.IsPortConnected(SyvaZoAxisHelper.ToAxisChar(_Axis)))
                {
                    throw new Exception(Local.RemoteUnitDisconnected);
                }
                // The move must last at least 2 seconds at 90% of speed, e.g. range 100000 at
                // speed 50000 gives 100000 / 45000 = 2.22 and passes, while 80000 gives 1.78 and
                // is rejected.
                if (Math.Abs(SFTB_MotionRange.Value) / (SFTB_Speed.Value * 0.9) < 2)
                {
                    throw new Exception(Local.ProfileMotionTimeError);
                }
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(ToolNameL, Local.Format(Local.Stall_CantStartCalibration, ex.Message));
                return;
            }

            Enable(false);

            // Saves these parameters before the commands below overwrite them, so
            // FinalizeCalibration can restore them.
            _RevertParams.Read(
                _Axis,
                new List<string> { "Speed", "Accel", "Decel", "Jerk", "MotionMode" });


            double MotionTimeSec = Math.Abs(SFTB_MotionRange.Value) / SFTB_Speed.Value;
            ChartData.CalcGapAndRecLen(MotionTimeSec, aTriggerNames.Count, out int aGap, out int aRecLen);
            var trgParams = new RecParamsResolver(1);

            bool aSupportDoublePhase = CommAPIWrapper.Features_01.DoublePhase_1_Supported;

            // A relative move of the set range from position 0 with zero jerk, using the chosen
            // mode and threshold; without double-phase support accel and decel are truncated to
            // whole numbers.
            var aCommands = new List<string>
            {
                $"{_Axis}{StallCfg}={CBOX_StallCfg.SelectedIndex}",
                $"{_Axis}StallThPcnt={_SITB_StallThPcnt.Value}",

                $"{_Axis}Speed={SFTB_Speed.LongValue}",
                $"{_Axis}Accel={(aSupportDoublePhase?Accel:(int)Accel)}",
                $"{_Axis}Decel={(aSupportDoublePhase?Decel:(int)Decel)}",
                $"{_Axis}Jerk=0",
                $"{_Axis}MotionMode=0",
                $"{_Axis}AbsTrgt=0",
                $"{_Axis}RelTrgt={SFTB_MotionRange.LongValue}",

                $"{_Axis}{trgParams.RecGap}={aGap}",
                $"{_Axis}{trgParams.RecLength}={aRecLen}"
            };
            TriggerParamsValues aTriggerParams = new TriggerParamsValues(5, _Axis + "MotionStat");
            aCommands.AddRange(TriggerParams.GetSingleTrigDownloadCommands(_Axis, aTriggerParams, 10));

            aCommands.AddRange(DataRecParams.ParamsToRecParamArray(aTriggerNames, CommAPIWrapper.Instance));

            // Pretrigger is 11% of the motion time in thousandths, rounded up; a 2-second move
            // gives 220. The next argument is 1.5 times the motion time in the same units, 3000
            // for that move.
            int DataRecPretrigTime = (int)Math.Ceiling(0.11 * MotionTimeSec * 1000);
            _RunProfile.PerformMoveRecAndUpload(_Axis, aCommands, MotionTimeSec * 1500, 0, DataRecPretrigTime, 0);
            CBOX_StallCfg.Foreground = Brushes.Black;
        }

        private void OnUploadEnded(object s, SimpleEvent_EventArgs e)
        {
            SetSupportedState();
            Dispatcher.Invoke(() =>
            {
                // Setting the slider also writes the value back into _SITB_StallThPcnt and
                // refreshes the percent label.
                SLIDER_StallThPcnt.Value = _SITB_StallThPcnt.Value;
                // Handle zero motion range in SFTB_MotionRange.
                if (!SFTB_MotionRange.IsValid)
                {
                    // The default of twice the speed, e.g. 100000 for 50000, passes the 2-second
                    // check in StartCalibration.
                    SFTB_MotionRange.SetDoubleValue(SFTB_Speed.Value * 2);
                }
            });
            _DataChanged = false;
            Enable(true);
        }
        private void OnDownloadEnded(object s, SimpleEvent_EventArgs e)
        {
            _DataChanged = false;
            Enable(true);
        }
        
        /// <summary>
        /// Fits recorded Lines[1] (Y) against the absolute value of Lines[2] (X), shifted right by
        /// StepBits − 2.
        /// </summary>
        private void DoneProfile(RecUploadResult res)
        {
            int iShift = 0;
            // StepBits lives in a UI control, so it is read on the UI thread; e.g. StepBits 6
            // gives a shift of 4, turning -1000 into 1000 >> 4 = 62.
            Dispatcher.Invoke(() => iShift = _SITB_StepBits.Value -2);
            double[] dataY = res.Lines[1].Data.ToArray();
            double[] dataX = res.Lines[2].Data.Select(d => (double)((int)Math.Abs(d) >> iShift)).ToArray();

            // MathNet returns coefficients lowest order first: p[0] constant, p[1] linear, p[2]
            // quadratic.
            var p = Fit.Polynomial(dataX, dataY, 2, DirectRegressionMethod.QR);
            var msg = "";
            if (p.Length >= 3 && !double.IsNaN(p[1]) && !double.IsNaN(p[2]))
            {
                Dispatcher.Invoke(() =>
                {
                    // Constant 1 takes the quadratic term and constant 2 the linear term, both
                    // scaled by 1000 and rounded, e.g. 0.0123 becomes 12.
                    SITB_StallCnst_1.Value = (int)Math.Round(p[2] * 1000);
                    SITB_StallCnst_2.Value = (int)Math.Round(p[1] * 1000);
                });
            }
            else
            {
                msg = Local.Stall_AnalysisFailed;
            }
            // An empty message means success in FinalizeCalibration.
            FinalizeCalibration(msg);
        }
        /// <summary>
        /// An empty or null err reports success; any other text is shown as the failure reason.
        /// </summary>
        private void FinalizeCalibration(string err)
        {
            _SendMotorOff.SendMessage(_Axis, "MotorOn=0");
            _RevertParams.Revert();

            Enable(true);

            // The result dialog is shown from a background task, so the caller is not held up
            // waiting for the user.
            Task.Run(() =>
            {
                if (!string.IsNullOrEmpty(err))
                {
                    ModalDialogHandler.Instance.Force(ToolNameL, Local.Format(Local.CalibrationFailed, err));
                }
                else
                {
                    ModalDialogHandler.Instance.Force(ToolNameL, Local.StallCalibrationSuccess, EDialogTheme.Positive);
                }
            });
        }

        private void SetSupportedState()
        {
            Dispatcher.Invoke(() =>
            {
                if (!_Supported)
                {
                    BRDR_Main.Visibility = Visibility.Collapsed;
                    CTRL_Disabled.Visibility = Visibility.Visible;
                    CTRL_Disabled.DisabledText = Local.ConnectedProductNotSupported;
                    return;
                }
                // Any motor type other than 6 hides the editor and shows the stall-detection
                // notice instead.
                if (_SITB_MotorType.Value != 6)
                {
                    BRDR_Main.Visibility = Visibility.Collapsed;
                    CTRL_Disabled.Visibility = Visibility.Visible;
                    CTRL_Disabled.DisabledText = Local.StallDetectionNotSupported;
                    return;
                }
                BRDR_Main.Visibility = Visibility.Visible;
                CTRL_Disabled.Visibility = Visibility.Collapsed;
            });
        }
        /// <summary>
        /// Enables or disables the settings panel and the Refresh/Apply buttons together, from any
        /// thread.
        /// </summary>
        private void Enable(bool isEnabled) => Dispatcher.Invoke(() => BRDR_Main.IsEnabled = SP_Btns.IsEnabled = isEnabled);
    }
}
