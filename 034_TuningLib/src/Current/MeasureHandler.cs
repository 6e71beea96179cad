/*
 * Measures the motor winding resistance and inductance. The current loop is given a direct square
 * wave on the current command (half the continuous current limit), and one period of the phase
 * voltage Va and current Ia is recorded from the rising edge of the command. After the upload the
 * two lines go to the analysis engine's line-to-line R/L estimate. Each step starts from the
 * previous step's completion; every path ends in Finish, which switches the injection and the motor
 * off and clears MeasureInProgress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AlgorithmsWrapper;
using CharterLib;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using PCSuiteControls;
using QualaTix;
using SyvaZo;
using SyvaZo.Services;

namespace TuningLib.Current
{
    public class MeasureHandler
    {
        /// <summary>
        /// Asked for the bus voltage in mV when the measurement starts; without it the current
        /// page's DC bus voltage is used.
        /// </summary>
        public event Func<double> RequestVBusMv;
        /// <summary>
        /// The estimate, with R in ohms and L in henries; ErrorCode is positive when it failed.
        /// </summary>
        public event Action<EstimateRLInOutParams> UpdateRmLm;
        /// <summary>
        /// Raised at the end of every measurement: empty on success, otherwise the reason.
        /// </summary>
        public event Action<string> OnMeasureComplete;
        /// <summary>
        /// Raised before anything is sent, so that a running current command is stopped first.
        /// </summary>
        public event Action RequestDisableCommand;
        /// <summary>
        /// The measurement's recording, once uploaded.
        /// </summary>
        public event Action<RecUploadResult> RecordingUploaded;

        public string Axis { get; set; }
        public bool MeasureInProgress { get; private set; }
        /// <summary>
        /// Checked between the steps; the measurement then stops with the injection off.
        /// </summary>
        public bool CancelMeasure { get; set; }

        /// <summary>
        /// Recorded points: one period of the square wave.
        /// </summary>
        internal const int RecPoints = 1000;
        internal const int StepCurrPercent = 50;
        private const int RecTimeoutMs = 15000;

        private readonly CurrentTuning _Tuning;
        private readonly BulkSender _GetPrereq = new BulkSender(true);
        private readonly BulkSender _SendStart = new BulkSender(true);
        private readonly BulkSender _SendStop = new BulkSender(false);
        private readonly WaitForRecordingToEnd _WaitRec = new WaitForRecordingToEnd(1);
        private readonly DataUploading _Upload = new DataUploading(1);
        private readonly System.Timers.Timer _RecTimeout = new System.Timers.Timer(RecTimeoutMs) { AutoReset = false };
        private double _VBusMv;
        private int _MotorType;
        private string _Error;
        private bool _Finishing;

        public MeasureHandler()
        {
            _GetPrereq.OnDone += GotPrereq;
            _SendStart.OnDone += SentStart;
            _SendStop.OnDone += (r, s) => Completed();
            _WaitRec.ErrorEvent += e => Finish(e);
            _WaitRec.RecordingEndedEvent += RecordingEnded;
            _Upload.ErrorEvent += e => Finish(e);
            _Upload.UploadingEndedEvent += Uploaded;
            _RecTimeout.Elapsed += (s, e) => { _WaitRec.Stop(); Finish(Local.Error_FailedMeasurement); };
        }

        /// <summary>
        /// The current page's measurement: its Measure button starts it, and the estimate goes to
        /// its resistance and inductance boxes as line-to-line data.
        /// </summary>
        public MeasureHandler(CurrentTuning tuning) : this()
        {
            _Tuning = tuning;
            tuning.BTN_Measure.Click += (s, e) =>
            {
                try
                {
                    tuning.BTN_Measure.IsEnabled = false;
                    Measure();
                }
                catch (Exception ex)
                {
                    tuning.BTN_Measure.IsEnabled = true;
                    ModalDialogHandler.Instance.Show(CurrentTuning.ToolNameL, ex.Message);
                }
            };
            UpdateRmLm += p => tuning.Dispatcher.Invoke(() =>
            {
                if (p.ErrorCode > 0)
                {
                    ModalDialogHandler.Instance.Show(CurrentTuning.ToolNameL,
                        Local.Format(Local.Current_FailedMeasurementError, p.ErrorCode, CommonStrings.ContactForSupport));
                    return;
                }
                tuning.SDTB_Rm.Value = p.R;
                tuning.SDTB_Lm.Value = p.L * 1000d;
                tuning.RADIO_LineToLineData.IsChecked = true;
            });
            OnMeasureComplete += res => tuning.Dispatcher.Invoke(() =>
            {
                tuning.BTN_Measure.IsEnabled = true;
                if (!string.IsNullOrEmpty(res)) ModalDialogHandler.Instance.Show(CurrentTuning.ToolNameL, res);
            });
        }

        public void Connect(string axis)
        {
            Axis = axis;
            if (_Tuning != null) _Tuning.BTN_Measure.IsEnabled = true;
        }

        /// <summary>
        /// Without a connection no reply can come, so a running measurement ends here.
        /// </summary>
        public void Disconnect()
        {
            if (MeasureInProgress)
            {
                _RecTimeout.Stop();
                _WaitRec.Stop();
                _Upload.Stop();
                _GetPrereq.Stop();
                _SendStart.Stop();
                _SendStop.Stop();
                _Error = Local.Error_MeasureCanceled;
                Completed();
            }
            if (_Tuning != null) _Tuning.BTN_Measure.IsEnabled = false;
        }

        /// <summary>
        /// Starts the measurement; throws when one is already running or there is no axis.
        /// </summary>
        public void Measure()
        {
            if (MeasureInProgress) throw new InvalidOperationException(Local.Current_MeasureInProgress);
            if (string.IsNullOrEmpty(Axis) || !CommAPIWrapper.Instance.IsConnected) throw new InvalidOperationException(Local.Error_MeasureNotPossible);

            _VBusMv = RequestVBusMv != null ? RequestVBusMv() : (_Tuning?.DCBusVoltage ?? 0) * 1000d;
            if (_VBusMv <= 0) throw new InvalidOperationException(Local.Error_InvalidDCBusVoltage);

            MeasureInProgress = true;
            CancelMeasure = false;
            _Error = "";
            _Finishing = false;
            RequestDisableCommand?.Invoke();
            _GetPrereq.Send(new List<string> { Axis + "MotorType", Axis + "ContCl", Axis + "OpenLoopOn" });
        }

        /// <summary>
        /// The square-wave frequency that makes one period fill the recording.
        /// </summary>
        internal static double GetInjectFreq(double sampleRate) => sampleRate / RecPoints;

        private void GotPrereq(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state)) { Finish(state); return; }
            if (CancelMeasure) { Finish(Local.Error_MeasureCanceled); return; }

            int.TryParse(results[0].MsgReceived, out _MotorType);
            int.TryParse(results[1].MsgReceived, out var contCl);
            var stepCurr = contCl * StepCurrPercent / 100;
            if (stepCurr <= 0 || results[2].MsgReceived != "0")
            {
                Finish(Local.Error_MeasureNotPossible);
                return;
            }

            var rp = new RecParamsResolver(1);
            var sampleRate = CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            var mc = CommAPIWrapper.MessagesContainer;
            var cmds = new List<string>
            {
                Axis + rp.RecStop,
                Axis + rp.RecGap + "=1",
                Axis + rp.RecLength + "=" + RecPoints,
                Axis + rp.RecParam + "[1]=" + mc.GetDataFromMnemonic("Va").GetCanMessage(Axis, 0),
                Axis + rp.RecParam + "[2]=" + mc.GetDataFromMnemonic("Ia").GetCanMessage(Axis, 0),
            };
            for (var i = 3; i <= CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors; i++)
                cmds.Add($"{Axis}{rp.RecParam}[{i}]=0");
            // Triggers half way up the first rising edge of the command.
            cmds.AddRange(TriggerParams.GetSingleTrigDownloadCommands(Axis, new TriggerParamsValues(5, Axis + "CurrRef", stepCurr / 2, -1, 0), 0, 1));
            cmds.Add(Axis + "InjectPoint=" + (int)TuningCommons.InjectPoints.Current);
            cmds.Add(Axis + "InjectFreq=" + (int)Math.Round(GetInjectFreq(sampleRate)));
            cmds.Add(Axis + "InjectCurrAmp=" + stepCurr);
            cmds.Add(Axis + "InjectCurrDC=0");
            cmds.Add(Axis + rp.RecStart);
            cmds.AddRange(TuningCommons.GetStartInjectCommands(Axis, TuningCommons.InjectTypes.SquareWaveDirect));
            _SendStart.Send(cmds);
        }

        private void SentStart(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state)) { Finish(state); return; }
            if (CancelMeasure) { Finish(Local.Error_MeasureCanceled); return; }
            _RecTimeout.Start();
            _WaitRec.Start();
        }

        private void RecordingEnded(string state)
        {
            _RecTimeout.Stop();
            if (CancelMeasure) { Finish(Local.Error_MeasureCanceled); return; }
            _Upload.Start();
        }

        /// <summary>
        /// Lines are titled axis + mnemonic, beside the "Recording Time" line.
        /// </summary>
        private void Uploaded(RecUploadResult res)
        {
            if (CancelMeasure) { Finish(Local.Error_MeasureCanceled); return; }
            RecordingUploaded?.Invoke(res);
            var time = res.Lines.FirstOrDefault(l => l.Title == "Recording Time");
            var va = res.Lines.FirstOrDefault(l => l.Title == Axis + "Va");
            var ia = res.Lines.FirstOrDefault(l => l.Title == Axis + "Ia");
            if (time == null || va == null || ia == null)
            {
                Finish(Local.Error_FailedMeasurement);
                return;
            }

            var sampleRate = CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            var p = new EstimateRLInOutParams
            {
                TimeList = time.Data.ToList(),
                VaList = va.Data.ToList(),
                IaList = ia.Data.ToList(),
                MotorType = _MotorType,
                VBus = _VBusMv / 1000d,
                Td = 1d / sampleRate,
                Fs = sampleRate,
                Factor = 1,
                FilterHz = 0,
            };
            Algorithms.Instance.EstimateRL_LineToLine(p);
            UpdateRmLm?.Invoke(p);
            Finish("");
        }

        /// <summary>
        /// Switches the injection and the motor off; the measurement ends when that is sent. An
        /// empty error means the estimate was handed on through UpdateRmLm. Only the first call of
        /// a measurement counts.
        /// </summary>
        private void Finish(string error)
        {
            if (_Finishing) return;
            _Finishing = true;
            _RecTimeout.Stop();
            _WaitRec.Stop();
            _Upload.Stop();
            _Error = error;
            if (!CommAPIWrapper.Instance.IsConnected)
            {
                Completed();
                return;
            }
            _SendStop.Send(new List<string> { Axis + "InjectType=0", Axis + "MotorOn=0" });
        }

        private void Completed()
        {
            MeasureInProgress = false;
            CancelMeasure = false;
            OnMeasureComplete?.Invoke(_Error);
        }
    }
}
