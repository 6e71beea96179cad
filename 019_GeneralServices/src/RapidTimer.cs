/*
 * Periodic timer built on the Windows multimedia timer, which calls back on its own thread with 1
 * ms resolution rather than through a message loop. Start and Stop pair timeSetEvent with
 * timeKillEvent, and each tick is forwarded to the handler given to the constructor.
 */
using System;
using System.Runtime.InteropServices;

namespace GeneralServices
{
    public class RapidTimer : IDisposable
    {
        [DllImport("winmm.dll")]
        private static extern uint timeSetEvent(uint uDelay, uint uResolution, TimerEventHandler lpTimeProc, ref int dwUser, uint fuEvent);

        [DllImport("winmm.dll")]
        private static extern uint timeKillEvent(uint uTimerID);

        private uint _TimerId;
        private bool _Disposed;
        private volatile bool _IsRunning;
        private volatile bool _IsCallbackRunning;
        private readonly EventHandler _OnElapsed;
        /// <summary>
        /// Keeps the delegate handed to native code reachable for the object's lifetime, so the
        /// garbage collector cannot collect it while the timer may still call it.
        /// </summary>
        private readonly TimerEventHandler _TimerCallback;

        public RapidTimer(EventHandler onElapsed)
        {
            _OnElapsed = onElapsed;
            _TimerCallback = TimerCallback;
        }

        public void Start(uint intervalMs)
        {
            if (_IsRunning)
            {
                return;
            }
            int dwUser = 0;
            // The final argument 1 requests a periodic event that fires every intervalMs until it
            // is killed. Start is ignored while the timer runs, so changing the interval needs
            // Stop first.
            _TimerId = timeSetEvent(intervalMs, 1, _TimerCallback, ref dwUser, 1);
            _IsRunning = true;
        }

        public void Stop()
        {
            if (!_IsRunning)
            {
                return;
            }
            timeKillEvent(_TimerId);
            _IsRunning = false;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_Disposed)
            {
                return;
            }
            if (_IsRunning)
            {
                timeKillEvent(_TimerId);
                _IsRunning = false;
            }
            _Disposed = true;
        }

        ~RapidTimer()
        {
            Dispose(false);
        }

        private void TimerCallback(uint id, uint msg, ref int userCtx, int rsv1, int rsv2)
        {
            // A tick that arrives while the handler is still running is dropped, not queued.
            if (_IsCallbackRunning)
            {
                return;
            }
            _IsCallbackRunning = true;
            _OnElapsed(this, EventArgs.Empty);
            _IsCallbackRunning = false;
        }

        private delegate void TimerEventHandler(uint id, uint msg, ref int userCtx, int rsv1, int rsv2);
    }
}
