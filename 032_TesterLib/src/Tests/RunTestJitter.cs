/*
 * Measures position jitter on the test axes by recording their positions at every loop sample for
 * TimeToCheckMs, split into recordings of at most 8192 points. For each chunk it sends recorder
 * settings and starts recording, waits for the recording to end under a 15 s timeout, and uploads
 * the data. It then folds each axis's minimum and maximum counts into running extremes. Once all
 * points are recorded, each axis's jitter is its overall maximum minus minimum, reported with its
 * uploads and its MaxJitter limit. A pause takes effect before the next chunk, and a recorder,
 * upload or timeout error stops all three services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo.Services;
using CharterLib;
using DataRecLib;
using GeneralComms;
using TesterLib.Models;
using static SyvaZo.CommAPIWrapper;

namespace TesterLib.Tests
{
    internal class RunTestJitter : RunTestBase
    {
        public const string RecParam = "Pos";
        /// <summary>
        /// Largest number of points taken in one recording chunk.
        /// </summary>
        private const int MaxPoints = 8192;
        private TestJitterModel _Test;
        private List<string> _TestAxes;
        /// <summary>
        /// Running per-axis extremes over all chunks, seeded with int.MaxValue and int.MinValue so
        /// the first chunk's values replace them.
        /// </summary>
        private Dictionary<string, int> _AxesMin;
        private Dictionary<string, int> _AxesMax;
        private Dictionary<string, List<RecUploadResult>> _Recs;
        private int _PointsToRec;
        private int _PointsRecorded;
        private readonly BulkSender _SendRecParams = new BulkSender(true);
        /// <summary>
        /// One-shot guard that runs from recording start until RecordingEnded.
        /// </summary>
        private readonly System.Timers.Timer _RecTimeout = new System.Timers.Timer(15000) { AutoReset = false };
        private readonly WaitForRecordingToEnd _WaitForRecToEnd = new WaitForRecordingToEnd(1);
        private readonly DataUploading _DataUploading = new DataUploading(1);


        public RunTestJitter()
        {
            _SendRecParams.OnDone += SentRecParams;
            _RecTimeout.Elapsed += OnRecTimeout;
            _WaitForRecToEnd.ErrorEvent += StopOnError;
            _WaitForRecToEnd.StateReceivedEvent += RecStateReceived;
            _WaitForRecToEnd.RecordingEndedEvent += RecordingEnded;
            _DataUploading.ErrorEvent += StopOnError;
            _DataUploading.UploadingEndedEvent += UploadingEnded;

        }



        public override void StartTest(TestBaseModel test)
        {
            base.StartTest(test);
            _Test = (TestJitterModel)test;

            _TestAxes = _Test.GetTestAxes();
            _AxesMin = new Dictionary<string, int>();
            _AxesMax = new Dictionary<string, int>();
            _Recs = new Dictionary<string, List<RecUploadResult>>();
            foreach (var axis in _TestAxes)
            {
                _AxesMin.Add(axis, int.MaxValue);
                _AxesMax.Add(axis, int.MinValue);
                _Recs.Add(axis, new List<RecUploadResult>());
            }

            SendInitialParams(test, new List<string>());
        }
        public override void Resume()
        {
            base.Resume();
            RecordNextDuration();
        }



        public override void Abort() //user abort
        {
            base.Abort();
            Stop();
        }

        protected override void OnSentInitParams()
        {
            var loopSampleRateSec = 1d / IdentityContainer.CurrentLoopSampleRate;
            // One point per loop sample, e.g. 16384 Hz and 1250 ms give 1.25 / (1/16384) = 20480
            // points, recorded as chunks of 8192, 8192 and 4096.
            _PointsToRec = (int)Math.Ceiling(_Test.TimeToCheckMs / 1000d / loopSampleRateSec);
            _PointsRecorded = 0;
            RecordNextDuration();
        }


        private void RecordNextDuration()
        {
            if (IsAborted)
                return;

            if (IsPaused)
            {
                // _PointsRecorded / MaxPoints + 1 numbers the next chunk, e.g. after 16384 of
                // 20480 points it shows 3 of 3.
                OnPaused?.Invoke($"Paused (recording {_PointsRecorded / MaxPoints + 1} of {_PointsToRec / MaxPoints + 1})");
                return;
            }
            var pointsToRecNow = Math.Min(_PointsToRec - _PointsRecorded, MaxPoints);
            // Counted before recording, so the progress texts and the completion check in
            // UploadingEnded already include this chunk.
            _PointsRecorded += pointsToRecNow;




            //prepare and send recording parameters
            var recParams = new RecParamsResolver(1);
            var cmds = new List<string>() { $"A{recParams.RecLength}={pointsToRecNow}", $"A{recParams.RecGap}=1" };
            var posMes = MessagesContainer.MnemonicToData[RecParam.ToUpper()];
            for (int i = 0; i < IdentityContainer.MaxNumOfRecVectors; i++)
                cmds.Add($"A{recParams.RecParam}[{i + 1}]={(i < _TestAxes.Count ? posMes.GetCanMessage(_TestAxes[i]) : 0)}");
            var trg = new TriggerParamsValues(0, "APos", 0, -1, 0);
            cmds.AddRange(TriggerParams.GetSingleTrigDownloadCommands("A", trg, 0));
            cmds.Add("A" + recParams.RecStop);
            cmds.Add("A" + recParams.RecStart);
            _SendRecParams.Send(cmds);

        }

        private void SentRecParams(List<SyvaZoEventArgs> results, string error)
        {
            if (IsAborted)
                return;
            if (!string.IsNullOrEmpty(error))
            {
                OnError(error);
                return;
            }
            _RecTimeout.Start();
            _WaitForRecToEnd.Start();
        }


        private void RecStateReceived(string state)
        {
            OnStatus(
                $"Recording ({_PointsRecorded / MaxPoints} / {_PointsToRec / MaxPoints}): {state}");
        }


        private void RecordingEnded(string state)
        {
            // Stopped before the abort check, so the timeout cannot fire after the recording has
            // ended.
            _RecTimeout.Stop();
            if (IsAborted)
                return;
            OnStatus($"Uploading data ({_PointsRecorded / MaxPoints} / {_PointsToRec / MaxPoints})");
            _DataUploading.Start();
        }



        private void UploadingEnded(RecUploadResult e)
        {
            if (IsAborted)
                return;

            // Drops the time line so that only position lines remain, one expected per test axis.
            var lines = e.Lines.Where(d => d.Title != "Recording Time").ToList();
            if (lines.Count != _TestAxes.Count)
            {
                OnError($"Recorded {lines.Count} axes, expecting {_TestAxes.Count}");
                return;
            }

            foreach (var line in lines)
            {
                var minCounts = (int)line.Data.Min();
                var maxCounts = (int)line.Data.Max();
                // The first character of a line title is the axis key; a title not starting with a
                // test axis throws KeyNotFoundException.
                var axis = line.Title.Substring(0, 1);
                _AxesMin[axis] = Math.Min(_AxesMin[axis], minCounts);
                _AxesMax[axis] = Math.Max(_AxesMax[axis], maxCounts);
                // The whole upload is added once for each axis line, so each axis list holds every
                // chunk's upload.
                _Recs[axis].Add(e);
            }

            // More points remain, so the next chunk starts without reporting a result.
            if (_PointsRecorded < _PointsToRec)
            {
                RecordNextDuration();
                return;
            }
            var res = new TestResultJitter();
            foreach (var kvp in _AxesMin)
            {
                // First throws InvalidOperationException when no JitterAxes entry matches the axis
                // key.
                var ax = _Test.JitterAxes.First(d => d.Axis.ToString() == kvp.Key);
                res.AxesJitter.Add(kvp.Key, new JitterResult(_Recs[kvp.Key], _AxesMax[kvp.Key] - kvp.Value, ax.MaxJitter));
            }
            OnTestEnded(res);

        }


        private void OnRecTimeout(object sender, System.Timers.ElapsedEventArgs e)
        {
            _RecTimeout?.Stop();
            StopOnError("Failed recording Position data");
        }
        private void StopOnError(string err)
        {
            Stop();
            OnError(err);
        }

        /// <summary>
        /// Shared by user abort, timeout and service errors, so all three services end together.
        /// </summary>
        private void Stop()
        {
            _RecTimeout.Stop();
            _WaitForRecToEnd.Stop();
            _DataUploading.Stop();
        }
    }
}
