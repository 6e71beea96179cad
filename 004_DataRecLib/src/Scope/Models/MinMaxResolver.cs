/*
 * Suggests Y-axis ranges and trigger levels from a short test recording on one axis. Start first
 * sends MotionStat. A "0" reply fills every signal with -1000..1000 and trigger 0. Any other reply
 * builds the recording and trigger parameters and sends them in bulk. RecStop is then sent, and
 * its reply is answered with RecStart. _WaitForRecordingToEnd watches for the end of the
 * recording, and _DataUploading then fetches the data. The uploaded lines are reduced to rounded
 * min/max values and a midpoint trigger, and these are reported through ResolveDone. Errors go to
 * OnError and stop the timers, and ProgressChanged reports elapsed time against the requested
 * duration.
 */
using SyvaZo;
using SyvaZo.Services;
using Charter.DataRec;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Charter;
using DataRecLib.Models;
using QualaTix;

namespace DataRecLib.Scope.Models
{
    public class MinMaxResolver
    {
        private readonly WaitForRecordingToEnd _WaitForRecordingToEnd = new WaitForRecordingToEnd(1);
        private readonly DataUploading _DataUploading = new DataUploading(1);
        private List<DataRecVectorM> _SuggestedSignals;
        private readonly GeneralComms.BulkSender _SendParams = new GeneralComms.BulkSender(true) { SuppressErrorMessage = true };
        /// <summary>
        /// Marks the next _SOM reply as the reply to the RecStop sent before recording.
        /// HandleReceivedMessage then answers it with RecStart instead of ending the process.
        /// </summary>
        private bool _IsSendingPreRecStop;
        private double _DurationSec;
        private string _SelectedAxis;
        private readonly GeneralComms.APISendWrapper _SOM = new GeneralComms.APISendWrapper(false);
        /// <summary>
        /// Ticks every 100 ms while the recording runs, to feed ProgressChanged.
        /// </summary>
        private readonly Timer _ProgressBarTimer = new Timer
        {
            AutoReset = true,
            Interval = 100
        };

        private double _TotalDurationMs;
        private DateTime _StartTime;

        public Action ResolveStart { get; set; }
        public Action<MinMaxResolveResult> ResolveDone { get; set; }
        public Action<double> ProgressChanged { get; set; }
        public Action<string> OnError { get; set; }

        public MinMaxResolver()
        {
            _SendParams.OnDone += OnSentParams;
            _WaitForRecordingToEnd.ErrorEvent += InvokeErrorAndEnd;
            _WaitForRecordingToEnd.RecordingEndedEvent += OnRecordingEnded;
            _SOM.ServiceEndedEvent += (sender, args) => HandleReceivedMessage(args);
            _DataUploading.ErrorEvent += InvokeErrorAndEnd;
            _DataUploading.UploadingEndedEvent += OnUploadingEnded;

        }

        /// <summary>
        /// Only stores the inputs and asks for the motion status. The rest of the sequence
        /// continues in HandleMotionStatusResponse.
        /// </summary>
        public void Start(List<DataRecVectorM> suggestedSignals, double durationSec, string selectedAxis)
        {
            _SuggestedSignals = suggestedSignals;
            _DurationSec = durationSec;
            _SelectedAxis = selectedAxis;
            
            ResolveStart?.Invoke();
            _SOM.SendMessage(selectedAxis, "MotionStat");
        }

        private void SendBeginRecording()
        {
            // The recording length and gap depend on both the duration and the number of signals,
            // so adding signals changes both values.
            ChartData.CalcGapAndRecLen(_DurationSec, _SuggestedSignals.Count, out var recGap, out var recLength);

            List<string> cmds = new List<string>()
            {
                $"{_SelectedAxis}RecLength[1]={recLength}",
                $"{_SelectedAxis}RecGap[1]={recGap}"
            };
            List<string> trigCmds = TriggerParams.GetSingleTrigDownloadCommands(_SelectedAxis, new TriggerParamsValues(0, ""), 0, 1);
            cmds.AddRange(trigCmds);
            List<string> signals = _SuggestedSignals.Select(s => s.FullMessage).ToList();
            // ParamsToRecParamArray runs before the progress timer starts, so a failure while
            // building the parameters leaves no timer running.
            try
            {
                cmds.AddRange(SyvaZo.Shared.DataRecParams.ParamsToRecParamArray(signals, CommAPIWrapper.Instance));
                StartProgressTimer();
                _SendParams.Send(cmds);
            }
            catch (Exception ex)
            {
                InvokeErrorAndEnd("Failed to build recording parameters. Details: " + ex.Message);
                return;
            }
        }

        private void OnSentParams(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                InvokeErrorAndEnd("Error on sending parameters: " + state);
                return;
            }

           _IsSendingPreRecStop = true;
            // Setting the flag before sending lets the reply routing tell this RecStop apart from
            // any later one.
            _SOM.SendMessage("A", "RecStop[1]");
        }

        private void HandleReceivedMessage(SyvaZoEventArgs e)
        {
            if (_IsSendingPreRecStop)
            {
                // The flag is cleared before RecStart is sent, so the RecStart reply falls through
                // to the checks below.
                _IsSendingPreRecStop = false;
                _SOM.SendMessage("A", "RecStart[1]");
                return;
            }

            if (e.IsError)
            {
                HandleAPIError(e);
                return;
            }

            // Replies are told apart by the text of the sent command. All three commands go
            // through the single _SOM wrapper.
            if (e.MsgSent.Contains("RecStart"))
            {
                _WaitForRecordingToEnd.Start();
                return;
            }

            if (e.MsgSent.Contains("RecStop"))
            {
                // Only a RecStop reply that arrives while the flag is clear reaches this point,
                // and it ends the process.
                EndProcess();
                return;
            }

            if (e.MsgSent.Contains("MotionStat"))
            {
                HandleMotionStatusResponse(e.MsgReceived);
                return;
            }
        }

        private void HandleMotionStatusResponse(string motionStatus)
        {
            // The skip path records nothing, but it still calls ResolveDone, with one -1000..1000
            // entry and trigger 0 for every suggested signal.
            if (motionStatus == "0")
            {
                ModalDialogHandler.Instance.Show(
                    Local.Scope,
                    "Axis is not in motion. Min/Max analysis skipped — default signal range (-1000, 1000) and default trigger value are applied.",
                    EDialogTheme.Details
                );

                var skipResult = new MinMaxResolveResult();
                foreach (var signal in _SuggestedSignals)
                {
                    skipResult.Results.Add(new SignalMinMaxResult(signal.FullMessage, -1000, 1000, 0));
                }
                ResolveDone?.Invoke(skipResult);
                return;
            }

            SendBeginRecording();
        }

        private void OnRecordingEnded(string state)
        {
            // Polling for the end of the recording stops before the upload begins.
            _WaitForRecordingToEnd.Stop();
            _DataUploading.Start();
        }

        private void OnUploadingEnded(RecUploadResult result)
        {
            // The timers are stopped before the analysis, so no progress update arrives after the
            // results.
            EndProcess();

            var dataAnalysisResult = new MinMaxResolveResult();
            // Index 0 is always skipped; signal lines start at index 1.
            for (int i = 1; i < result.Lines.Count; i++)
            {
                ChartLine signalLine = result.Lines[i];
                var signalName = result.Lines[i].Title;

                // Companion signals are skipped on their own turn, because they get their values
                // from their primary line. A companion whose primary line is missing gets no
                // result.
                if (IsIgnoredSignal(signalName)) continue;

                var companionName = GetCompanionSignal(signalName);

                List<double> series = signalLine.Data;

                if (!string.IsNullOrEmpty(companionName))
                {
                    var companionLine = result.Lines.FirstOrDefault(l => l.Title == companionName);
                    // If the companion line is missing from the upload, the primary is skipped as
                    // well and neither signal gets a result.
                    if (companionLine == null) continue;

                    // The two series are merged so that the pair shares one range and one trigger
                    // level.
                    series = series.Concat(companionLine.Data).ToList();
                }

                double min = series.Min();
                double max = series.Max();
                double range = Math.Abs(max - min);

                // Example: min -37 and max 142 give a range of 179 and a base of 100. That gives
                // minRounded -100, maxRounded 200 and a trigger of 52.5.
                double roundBase = GetRoundingBase(range);

                double minRounded, maxRounded, suggestedTriggerVal;

                // The base is 0 for a flat signal, and also for any range below 1. For a range of
                // 0.5, 10^-1 = 0.1, which the int cast turns into 0. Both cases use a window of
                // ±1000 around min, with min as the trigger.
                if (roundBase == 0)
                {
                    minRounded = min - 1000;
                    maxRounded = min + 1000;
                    suggestedTriggerVal = min;
                }
                else
                {
                    minRounded = RoundNicely(min, false, roundBase);
                    maxRounded = RoundNicely(max, true, roundBase);
                    suggestedTriggerVal = (max + min) / 2;

                    if (minRounded == maxRounded)
                    {
                        minRounded -= 1000;
                        maxRounded += 1000;
                    }
                }

                dataAnalysisResult.Results.Add(
                    new SignalMinMaxResult(signalName, minRounded, maxRounded, suggestedTriggerVal)
                );

                // The companion gets exactly the same range and trigger as its primary.
                if (!string.IsNullOrEmpty(companionName))
                {
                    dataAnalysisResult.Results.Add(
                        new SignalMinMaxResult(companionName, minRounded, maxRounded, suggestedTriggerVal)
                    );
                }
            }

            ResolveDone?.Invoke(dataAnalysisResult);
        }

        private double GetRoundingBase(double val)
        {
            // Returns the largest power of ten not above |val|, cast to int. For example, 179
            // gives 100 and 5 gives 1.
            return val == 0 ? 0 : (int)Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(val))));
        }

        /// <summary>
        /// Snaps to a multiple of roundBase, rounding down for a minimum and up for a maximum. For
        /// example, -37 with base 100 goes down to -100, and 142 goes up to 200.
        /// </summary>
        private double RoundNicely(double val, bool up, double roundBase)
        {
            if (!up)
                return Math.Floor(val / roundBase) * roundBase;
            return Math.Ceiling(val / roundBase) * roundBase;
        }

        /// <summary>
        /// Maps each primary signal to the signal that shares its range, or returns an empty string
        /// if it has none. IsIgnoredSignal must list exactly these companions, or signals will be
        /// counted twice or lost.
        /// </summary>
        private string GetCompanionSignal(string signalName)
        {
            if (signalName == _SelectedAxis + "Pos")
                return _SelectedAxis + "PosRef";

            if (signalName == _SelectedAxis + "dPosRef")
                return _SelectedAxis + "Vel[3]";

            if (signalName == _SelectedAxis + "ForceRef")
                return _SelectedAxis + "Force";

            if (signalName == _SelectedAxis + "CurrRef")
                return _SelectedAxis + "MotorCurr";

            if (signalName == _SelectedAxis + "Va")
                return _SelectedAxis + "Vb";

            return "";
        }

        private bool IsIgnoredSignal(string signalName)
        {
            return signalName == _SelectedAxis + "PosRef" ||
                   signalName == _SelectedAxis + "Vel[3]" ||
                   signalName == _SelectedAxis + "Force" ||
                   signalName == _SelectedAxis + "MotorCurr" ||
                   signalName == _SelectedAxis + "Vb";
        }

        private void HandleAPIError(SyvaZoEventArgs e)
        {
            string msg = "";
            // RecStart and RecStop failures get a prefixed message. For any other command, such as
            // MotionStat, the message is only the formatted error text.
            if (e.MsgSent.Contains("RecStart"))
                msg = Local.Format(Local.GraphicViewerControl_StartRecordingCommandFailed, CommAPIWrapper.GetFormattedErrorText(e));

            else if (e.MsgSent.Contains("RecStop"))
                msg = Local.Format(Local.GraphicViewerControl_StopRecordingCommandFailed, CommAPIWrapper.GetFormattedErrorText(e));

            else
                msg = CommAPIWrapper.GetFormattedErrorText(e);

            InvokeErrorAndEnd(msg);
        }

        /// <summary>
        /// The error path never calls ResolveDone, so callers learn of the end only through
        /// OnError.
        /// </summary>
        private void InvokeErrorAndEnd(string msg)
        {
            OnError?.Invoke(msg);
            EndProcess();
        }

        /// <summary>
        /// Stops the wait for the end of the recording and the progress timer. _DataUploading is
        /// not stopped here.
        /// </summary>
        private void EndProcess()
        {
            _WaitForRecordingToEnd.Stop();
            _ProgressBarTimer.Stop();
        }

        private void StartProgressTimer()
        {
            _StartTime = DateTime.Now;
            // The total is the requested duration plus 100 ms. For 2 s that is 2100 ms, so 1050 ms
            // elapsed reports 50%.
            _TotalDurationMs = _DurationSec * 1000 + 100;
            _ProgressBarTimer.Elapsed -= ProgressBarTimer_Elapsed;
            _ProgressBarTimer.Elapsed += ProgressBarTimer_Elapsed;
            _ProgressBarTimer.Start();
        }

        private void ProgressBarTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            double elapsedMs = (DateTime.Now - _StartTime).TotalMilliseconds;
            // Capped at 100 even if the recording runs past the expected time.
            double progressPercent = Math.Min((elapsedMs / _TotalDurationMs) * 100, 100);
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so ProgressChanged
            // handlers run off the UI thread.
            ProgressChanged?.Invoke(progressPercent);
        }

    }
    /// <summary>
    /// Holds one entry per analysed signal, with companions listed right after their primaries.
    /// </summary>
    public class MinMaxResolveResult
    {
        public List<SignalMinMaxResult> Results { get; } = new List<SignalMinMaxResult>();
    }
}
