/*
 * Runs one relative point-to-point move on the first axis of the wait parameters. It bulk-sends a
 * relative target and a begin command, and only after a successful send does it wait for the
 * motion to end and pass the resulting state to OnPtpEnded. A failed send reports the formatted
 * error of the last result instead. Abort sets a flag so that a send completing afterwards starts
 * no wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GeneralComms;

using MotionLib.PTP;

using static SyvaZo.CommAPIWrapper;



namespace TesterLib.Tests
{
    internal class RunSinglePtp
    {
        /// <summary>
        /// Stored by Start so the send-completion handler, which runs later, knows which axes and
        /// status to wait on.
        /// </summary>
        private MotionWaitParams _WaitParams;
        public Action<string> OnError { get; set; }
        public Action<MotionsEndedState> OnPtpEnded { get; set; }
        private readonly BulkSender _BulkSender = new BulkSender(true) { SuppressErrorMessage = true };
        private readonly WaitForMotionsToEnd _WaitForMotionToEnd = new WaitForMotionsToEnd();

        private bool _Aborted;
        public RunSinglePtp()
        {
            _WaitForMotionToEnd.OnMotionsEnded += mes => OnPtpEnded?.Invoke(mes);
            _BulkSender.OnDone += (r, e) =>
            {
                if (_Aborted) return;
                if (!string.IsNullOrEmpty(e))
                {
                    OnError?.Invoke(GetFormattedErrorText(r.Last()));
                    return;
                }
                _WaitForMotionToEnd.Start(_WaitParams);
            };
        }

        public void Start(MotionWaitParams wp, int relTrgt)
        {
            _WaitParams = wp;
            _Aborted = false;
            // Only wp.Axes[0] is used, e.g. axis X with relTrgt 500 sends "XRelTrgt=500" and then
            // "XBegin".
            var cmdsAndParams = new List<string>()
            {
                $"{wp.Axes[0]}RelTrgt={relTrgt}",
                $"{wp.Axes[0]}{"Begin"}"
            };
            _BulkSender.Send(cmdsAndParams);
        }

        public void Abort()
        {
            _Aborted=true;
            _BulkSender.Stop();
            _WaitForMotionToEnd.Abort();

        }
    }
}
