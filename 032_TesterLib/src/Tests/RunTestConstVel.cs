/*
 * Repeats a recorded constant-velocity move on one axis a configured number of times, starting
 * once the initial parameters have been sent. Each repetition sets up the recorder (one velocity
 * signal, gap, length and a position trigger), then moves, records and uploads. It stores the
 * upload and drives the axis back by the negated relative distance. When the return ends without
 * error, the repetition count grows and a one-shot timer spaces out the next repetition. A pause
 * takes effect only between repetitions, and reaching NumberOfRep ends the test with a
 * TestResultConstVel holding every upload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataRecLib;
using MotionLib.PTP;
using TesterLib.Models;

namespace TesterLib.Tests
{
    class RunTestConstVel:RunTestBase
    {

        private TestConstVelModel _Test;
        private int _RepCnt;
        private readonly MoveRecAndUpload _MoveAndRec = new MoveRecAndUpload(1);
        private List<RecUploadResult> _Recs;
        private readonly RunSinglePtp _Return = new RunSinglePtp();
        /// <summary>
        /// One-shot timer for the wait between repetitions; with AutoReset false, each Start fires
        /// Elapsed once.
        /// </summary>
        private readonly System.Timers.Timer _Settle = new System.Timers.Timer() { AutoReset = false};

        public RunTestConstVel()
        {
            _MoveAndRec.OnError += s => OnError?.Invoke(s);
            _MoveAndRec.OnDone += RecMotionDone;
            _Return.OnError += s => OnError?.Invoke(s);
            _Return.OnPtpEnded += OnReturned;
            _Settle.Elapsed += Settle_Elapsed;
        }



        public override void StartTest(TestBaseModel test)
        {
            base.StartTest(test);
            _Test = (TestConstVelModel)test;
            _RepCnt = 0;
            _Recs = new List<RecUploadResult>();

            var init = new List<string>(_Test.TestAxisM.GetParams());
            SendInitialParams(test, init);
        }


        public override void Resume()
        {
            base.Resume();
            MoveAndRec();
        }




        public override void Abort()
        {
            base.Abort();
            _Settle.Stop();
            _Return.Abort();
            _MoveAndRec.Stop();
        }

        protected override void OnSentInitParams()
        {
            MoveAndRec();
        }

        private void MoveAndRec()
        {
            if (IsAborted)
                return;
            // Reached through Resume when the test was paused right after the last repetition was
            // counted, so the test ends instead of moving again.
            if (_RepCnt == _Test.NumberOfRep)
            {
                OnTestEnded?.Invoke(new TestResultConstVel(_Test.MethodIdx, _Recs));
                return;
            }

            string axis = _Test.AxisToTest;
            // A single recorded signal, so the loop below puts it in vector 1 and 0 in every other
            // vector.
            var saveTrg = new List<int> { SyvaZo.CommAPIWrapper.MessagesContainer.MnemonicToData["VEL"].GetCanMessage(axis, 3) };

            // Recording start delay in seconds, e.g. an acceleration time of 0.2 s and RecDelayMs
            // of 300 give 0.5 s, passed below as 500 ms.
            var motionTime = _Test.AccelTimeSec(_Test.TestAxisM.Accel) + _Test.RecDelayMs / 1000d; //postpone the recording to capture the second half of the motion
            var recParams = new CharterLib.RecParamsResolver(1);
            // Gap and length come from RecLengthMs in seconds and the one-signal count, and are
            // sent as the recorder's gap and length parameters.
            Charter.ChartData.CalcGapAndRecLen(_Test.RecLengthMs / 1000d, saveTrg.Count, out var gap, out var recLen);
            List<string> motParams = new List<string>(_Test.GetMotionParameters())
            {
                    $"A{recParams.RecGap}={gap}",
                    $"A{recParams.RecLength}={recLen}"
            };

            var trgPos = new CharterLib.TriggerParamsValues(0, axis + "Pos", 0, -1, 0);
            motParams.AddRange(CharterLib.TriggerParams.GetSingleTrigDownloadCommands("A", trgPos, 0, 1));

            for (int i = 0; i < SyvaZo.CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors; i++)
                motParams.Add($"A{recParams.RecParam}[{i + 1}]={(i < saveTrg.Count ? saveTrg[i] : 0)}");
            OnStatus?.Invoke($"Executing repetition {_RepCnt + 1} of {_Test.NumberOfRep}");
            _MoveAndRec.PerformMoveRecAndUpload(axis, motParams, _Test.MaxTimeToWait, motionTime * 1000d, 0, 0);
        }

        private void RecMotionDone(RecUploadResult rec)
        {
            if (IsAborted)
                return;
            _Recs.Add(rec);
            OnStatus?.Invoke($"Returning to test start position, {_RepCnt + 1} of {_Test.NumberOfRep}");
            var wP = new MotionWaitParams(new List<char> { _Test.AxisToTest[0] }, _Test.MaxTimeToWait, "MotionStat", 0);
            // Moving back by the negated RelativeDistance makes every repetition start from the
            // same position; the end is judged on "MotionStat".
            _Return.Start(wP, -_Test.RelativeDistance);
        }


        private void OnReturned(MotionsEndedState mes)
        {
            if (IsAborted)
                return;

            var errTxt = mes.GetStatus();
            if (!string.IsNullOrEmpty(errTxt))
            {
                OnError(errTxt);
                return;
            }
            _RepCnt++;

            // Checked after counting, so the paused text shows finished repetitions and Resume
            // continues with MoveAndRec, which also handles the case where all repetitions are
            // done.
            if (IsPaused)
            {
                OnPaused?.Invoke($"Paused (repetition {_RepCnt} of {_Test.NumberOfRep})");
                return;
            }

            if (_RepCnt == _Test.NumberOfRep)
            {
                OnTestEnded?.Invoke(new TestResultConstVel(_Test.MethodIdx, _Recs));
                return;
            }

            if(_Test.WaitBetweenRepMsec>RunSequence.MinWaitForStatus)
                OnStatus?.Invoke($"Waiting {_Test.WaitBetweenRepMsec} msec between repetitions");

            _Settle.Interval = Math.Max(1, _Test.WaitBetweenRepMsec); // a timer refuses 0
            _Settle.Start();
        }

        private void Settle_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _Settle?.Stop();
            // Elapsed runs on a thread-pool thread, so an Abort that happened during the wait must
            // stop the next repetition here.
            if (!IsAborted)
                MoveAndRec();
        }
    }
}
