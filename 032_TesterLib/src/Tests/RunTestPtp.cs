/*
 * Measures point-to-point move times on one axis over a set number of repetitions. Each repetition
 * is a forward relative move, waited on "InTargetStat", followed by a backward move of the same
 * distance, waited on "MotionStat". After a forward move, the time comes from a motion sample
 * count converted to milliseconds, or is infinity on an in-target timeout with no error. Times
 * above MaxMotionTimeMsec count as failures, and the backward move follows. After the backward
 * move, the counter grows and a one-shot timer spaces out the next forward move; the final result
 * holds all times and the failure count.
 */
#region Using Directives

using System.Collections.Generic;
using System.Timers;

using SyvaZo.Services;

using Charter;

using GeneralServices;

using MotionLib;
using MotionLib.PTP;
using TesterLib.Models;

#endregion

namespace TesterLib.Tests
{
    class RunTestPtp : RunTestBase
    {
        private TestPtpModel _Test;
        /// <summary>
        /// Direction of the move in progress; OnSinglePtpEnded reads it, and a pause saves it so
        /// Resume repeats the pending direction.
        /// </summary>
        private bool _InvertDir;
        private int _RepetitionCounter;
        private int _FailedMotionsCounter;
        private List<double> _MotionsTimeList;
        private readonly MotionGeneralServices _GetMotionSamples = new MotionGeneralServices();
        private readonly RunSinglePtp _RunSinglePtp = new RunSinglePtp();
        private readonly Timer _WaitAfterPTPTimer = new Timer { AutoReset = false };


        public RunTestPtp()
        {
            _GetMotionSamples.ErrorEvent += (object s, SimpleEvent_EventArgs e) => OnError?.Invoke(e.Message);
            _RunSinglePtp.OnError += s => OnError?.Invoke(s);

            _GetMotionSamples.ServiceEndedEvent += GotMotionSamples;
            _RunSinglePtp.OnPtpEnded += OnSinglePtpEnded;
            _WaitAfterPTPTimer.Elapsed += WaitAfterPTPTimer_Elapsed;
        }
        public override void StartTest(TestBaseModel test)
        {
            base.StartTest(test);
            _Test = (TestPtpModel)test;
            _InvertDir = false;
            _RepetitionCounter = 0;
            _FailedMotionsCounter = 0;
            _MotionsTimeList = new List<double>();
            var initParams = _Test.GetInitialParameters();
            // Turns the motor on after the model's own initial parameters.
            initParams.Add(_Test.AxisToTest + "MotorOn=1");
            SendInitialParams(_Test, initParams);
        }
        public override void Resume()
        {
            base.Resume();
            ExecuteNextSinglePtp(_InvertDir);
        }
        public override void Abort()
        {
            base.Abort();
            _WaitAfterPTPTimer.Stop();
            _RunSinglePtp.Abort();
        }


        protected override void OnSentInitParams()
        {
            ExecuteNextSinglePtp(false);
        }
        private void ExecuteNextSinglePtp(bool invertDir)
        {
            if (IsAborted)
                return;

            if (IsPaused)
            {
                _InvertDir = invertDir;
                // The counter grows only after backward moves, so a pause before a backward move
                // shows completed forward-backward pairs.
                OnPaused?.Invoke($"Paused (repetition {_RepetitionCounter} of {_Test.NumberOfRep})");
                return;
            }

            if (_RepetitionCounter == _Test.NumberOfRep)
            {
                OnTestEnded?.Invoke(new TestResultPtp(_MotionsTimeList, _FailedMotionsCounter, _Test.MaxMotionTimeMsec));
                return;
            }

            _InvertDir = invertDir;
            OnStatus?.Invoke($"Executing repetition {_RepetitionCounter + 1} of {_Test.NumberOfRep} ({(invertDir ? "backward" : "forward")})");

            // E.g. a RelativeDistance of 1000 moves +1000 forward and -1000 backward.
            var motInt = invertDir ? _Test.RelativeDistance * -1 : _Test.RelativeDistance;
            var ptpWaitParams = invertDir
                ? new MotionWaitParams(new List<char> { _Test.AxisToTest[0] }, _Test.MaxTimeToWait, "MotionStat",0)
                : new MotionWaitParams(new List<char> { _Test.AxisToTest[0] }, _Test.MaxTimeToWait, "InTargetStat", 4);

            _RunSinglePtp.Start(ptpWaitParams, motInt);
        }
        private void OnSinglePtpEnded(MotionsEndedState mes)
        {
            if (IsAborted)
                return;

            var errTxt = mes.GetStatus(!_InvertDir);


            if (!_InvertDir)
            {
                // An in-target timeout with no error text counts as an infinite time, which
                // exceeds any finite MaxMotionTimeMsec and so counts as a failure.
                if (mes.IsInTargetTimeout)
                {
                    if (!string.IsNullOrEmpty(errTxt))
                    {
                        OnError(errTxt);
                        return;
                    }
                    AddTimeToListAndContinue(double.PositiveInfinity);
                }
                else //get all motion samples to calculate motion time even on error
                    _GetMotionSamples.GetMotionSamples_2(_Test.AxisToTest);
            }
            else
            {
                if (!string.IsNullOrEmpty(errTxt))
                {
                    OnError(errTxt);
                    return;
                }

                if (_Test.WaitBetweenRepMsec > RunSequence.MinWaitForStatus)
                    OnStatus?.Invoke($"Waiting {_Test.WaitBetweenRepMsec} msec between repetitions");

                // Counted only here, so one repetition is a forward plus backward pair.
                _RepetitionCounter++;

                _WaitAfterPTPTimer.Interval = System.Math.Max(1, _Test.WaitBetweenRepMsec); // a timer refuses 0
                _WaitAfterPTPTimer.Start();

            }
        }

        private void WaitAfterPTPTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            _WaitAfterPTPTimer?.Stop();
            // Each wait is followed by a forward move.
            if (!IsAborted)
                ExecuteNextSinglePtp(false);
        }

        private void GotMotionSamples(object sender, SyvaZoEventArgs e)
        {
            if (IsAborted)
                return;
            // If parsing fails, numberOfSamples stays 0 and the time recorded is 0.
            int.TryParse(e.MsgReceived, out int numberOfSamples);
            // Sample count times the loop period in ms, e.g. 4000 samples at 8000 Hz give about
            // 1/8000 * 1000 * 4000 = 500 ms.
            var timeOfMotion = 1d / SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate * 1000d * numberOfSamples;
            AddTimeToListAndContinue(timeOfMotion);

        }


        private void AddTimeToListAndContinue(double timeOfMotion)
        {
            _MotionsTimeList.Add(timeOfMotion);
            if (timeOfMotion > _Test.MaxMotionTimeMsec)
                _FailedMotionsCounter++;

            // Both forward outcomes lead here, so the backward move runs whether or not the
            // forward move failed its time limit.
            ExecuteNextSinglePtp(true);
        }
    }
}
