/*
 * Runs an identification test on one axis in either fast or sinusoidal mode. The prerequisites are
 * fetched first. Only if motor and amplifier are compatible is the fast-mode current slider capped
 * at the peak current and an empty initial parameter list sent, after which OnSentInitParams
 * starts the chosen runner. Sinusoidal runs report progress into the shared status view model and
 * can be paused and continued through the runner. Either runner delivers IdentResults, which are
 * reported at once, or held and reported by Resume when the test is paused.
 */
using IdentificationLib;
using IdentificationLib.BasicIdent;
using IdentificationLib.FastIdent;
using System.Collections.Generic;
using TesterLib.Models;

namespace TesterLib.Tests
{
    class RunTestIdent : RunTestBase
    {
        private TestIdentModel _Test;
        private readonly IdentStatusesViewModel _SinusStatus;
        private readonly GetIdentPrereqs _GetIdentPrereqs = new GetIdentPrereqs(true);
        private readonly FastIdentRunner _RunFastIdent = new FastIdentRunner();
        private readonly RunIdentification _RunSinusIdent = new RunIdentification();
        private IdentResults _Result;


        /// <summary>
        /// statusVM must be an IdentStatusesViewModel, or the cast throws InvalidCastException.
        /// </summary>
        public RunTestIdent(object statusVM)
        {
            _SinusStatus = (IdentStatusesViewModel)statusVM;
            _RunFastIdent.OnError += err => OnError.Invoke(err);
            _RunFastIdent.OnStatus += st => OnStatus.Invoke(st);
            _RunFastIdent.OnDone += OnIdentDone;
            _GetIdentPrereqs.ServiceEndedEvent += GotIdentPrereqs;
            _GetIdentPrereqs.ErrorEvent += err => OnError?.Invoke(err);
            _RunSinusIdent.OnStartNewCycle += nFreq => _SinusStatus.StartNewCycle(nFreq);
            _RunSinusIdent.OnStartOneFrequencyHandling += (f, a) => _SinusStatus.StartOneFrequency(f, a);
            _RunSinusIdent.OnOneFrequencyHandled += () => _SinusStatus.IncrementProgress();
            _RunSinusIdent.OnReadyForNextFreq += ReadyForNextFreq;
            _RunSinusIdent.OnCycleHandled += () => _SinusStatus.ProgressBarPos = 0;
            _RunSinusIdent.OnIdentificationStopped += () => _SinusStatus.IdentRunning = false;
            _RunSinusIdent.OnIdentificationEnded += OnIdentDone;
        }




        public override void StartTest(TestBaseModel test)
        {
            _Test = (TestIdentModel)test;
            // Cleared so that Resume does not report a result from an earlier run.
            _Result = null;
            base.StartTest(test);
            _GetIdentPrereqs.GetIdentPrerequisites(_Test.AxisToTest, _Test.IsRunInClosedLoop());
        }




        public override void Pause()
        {
            base.Pause();
            // Only the sinusoidal runner is told to pause; a fast run keeps going, and its result
            // is held in OnIdentDone while paused.
            if (_Test.IdentType == Identification.Sinusoid)
            {
                _SinusStatus.Paused = true;
                _RunSinusIdent.PauseContinue();
            }
        }


        public override void Resume()
        {
            // A result arrived while paused, so resuming only reports it.
            if (_Result != null)
            {
                base.Resume();
                InvokeTestDone();
                return;
            }
            // With no result yet, only a sinusoidal run resumes; PauseContinue toggles the runner
            // back on after the toggle in Pause.
            if (_Test.IdentType == Identification.Sinusoid)
            {
                base.Resume();
                OnStatus?.Invoke("Identification resumed");
                _SinusStatus.Paused = false;
                _RunSinusIdent.PauseContinue();
            }
        }


        public override void Abort()
        {
            base.Abort();
            // Abort can come before any test has started, while _Test is still null.
            if (_Test == null)
                return;
            if (_Test.IdentType == Identification.Fast)
                _RunFastIdent.Abort();
            else
            {
                _RunSinusIdent.Stop();
                _SinusStatus.IdentRunning = false;
            }
        }

        protected override void OnSentInitParams()
        {
            if (_Test.IdentType == Identification.Fast)
                _RunFastIdent.Start(_Test.AxisToTest, _Test.FastIdentSetup);
            else
            {
                OnStatus?.Invoke("Performing Identification");
                _SinusStatus.SetStartData(_Test.Setup);
                _SinusStatus.IdentRunning = true;
                _RunSinusIdent.Start(_Test.AxisToTest, _Test.Setup, true, 78);
            }
        }


        private void GotIdentPrereqs()
        {
            if (!_GetIdentPrereqs.IsCompatibleMotorAndAmplifier(out string err))
            {
                OnError?.Invoke(err);
                return;
            }
            // Limits the fast-identification current slider to the peak current read with the
            // prerequisites.
            _Test.FastIdentSetup.SliderCurM.MaxVal = _GetIdentPrereqs.PeakCL;
            SendInitialParams(_Test, new List<string>());
        }
        private void ReadyForNextFreq()
        {
            // The runner is between frequencies here, which is where a requested pause is
            // reported.
            if (IsPaused)
                OnPaused("Paused");
            _SinusStatus.WaitForFreqToEnd = false;
        }

        private void OnIdentDone(IdentResults res)
        {
            if (_Test.IdentType == Identification.Sinusoid)
                _SinusStatus.IdentRunning = false;
            _Result = res;
            // The result is kept in _Result first, so a later Resume can report it through
            // InvokeTestDone.
            if (IsPaused)
            {
                OnPaused.Invoke("Paused");
                return;
            }

            InvokeTestDone();
        }
        private void InvokeTestDone()
        {
            var test = new TestResultIdent(_Result);
            OnTestEnded?.Invoke(test);

        }

    }
}
