/*
 * Checks which motors are enabled and, with the user's consent, disables them, in two asynchronous
 * BulkSender round trips. Start reads "{axis}MotorOn" for the chosen axes; GotMotorsState collects
 * the enabled axes, asks for confirmation and sends "{axis}MotorOn=0"; OnMotorsOff reports the
 * outcome. TaskEndedMotorsOff fires when no motor was enabled or all were switched off, and
 * TaskEndedMotorsOn fires on a communication error or a cancel. _Caller and _ConfirmMsg are stored
 * by Start for the later dialog.
 */
using System;
using SyvaZo;
using SyvaZo.Services;
using PCSuiteCommons;
using PCSuiteControls;
using System.Collections.Generic;
using System.Linq;

namespace GeneralComms
{
    public class TurnOffActiveMotors
    {
        private string _Caller, _ConfirmMsg;

        private readonly BulkSender _GetMotorsState = new BulkSender(true);

        private readonly BulkSender _TurnMotorsOff = new BulkSender(true);

        // overwrite if needed:
        public Action TaskEndedMotorsOff { get; set; }

        public Action TaskEndedMotorsOn { get; set; }

        public TurnOffActiveMotors()
        {
            // Handlers are wired once here; each Start leads to one GotMotorsState call and, if
            // the user confirms, one OnMotorsOff call.
            _GetMotorsState.OnDone += GotMotorsState;
            _TurnMotorsOff.OnDone += OnMotorsOff;
        }

        public void Start(string caller, List<char> axes, string confirmMsg = "Would you like to turn them off?")
        {
            _Caller = caller;
            _ConfirmMsg = confirmMsg;

            // Null axes means every motor axis counted by IdentityContainer, with each index
            // turned into its axis letter.
            if (axes == null)
            {
                axes = new List<char>();
                for (int i = 0; i < CommAPIWrapper.IdentityContainer.NumOfMotorAxes; i++)
                    axes.Add(NumbersHelper.ToAxis(i));
            }

            var msgs = axes.Select(d => $"{d}MotorOn").ToList();

            _GetMotorsState.Send(msgs);
        }

        private void GotMotorsState(List<SyvaZoEventArgs> args, string state)
        {
            if (!string.IsNullOrEmpty(state)) // error occured
            {
                TaskEndedMotorsOn?.Invoke();
                return;
            }

            // A reply other than "0" counts as enabled, and the first character of the sent
            // message is the axis letter, e.g. "BMotorOn" gives 'B'.
            var activeAxes = args.Where(d => d.MsgReceived != "0").Select(d => d.MsgSent[0]).ToList();

            // no active motors, continue
            if (activeAxes.Count == 0)
            {
                TaskEndedMotorsOff?.Invoke();
                return;
            }

            // For example, with A and C enabled the text is "The following motors are enabled:
            // A,C." followed by a new line and the confirm text.
            var msg = activeAxes.Aggregate("The following motors are enabled: ",
                (c, n) => c += $"{n},").TrimEnd(',') + ".\n" + _ConfirmMsg;

            // A false result from the dialog counts as a cancel and leaves the motors on.
            if (!ModalDialogHandler.Instance.Show(_Caller, msg, EDialogTheme.Default, "Yes", "Cancel"))
            {
                TaskEndedMotorsOn?.Invoke();
                return;
            }

            var allMsgs = activeAxes.Select(d => $"{d}MotorOn=0").ToList();

            _TurnMotorsOff.Send(allMsgs);
        }

        private void OnMotorsOff(List<SyvaZoEventArgs> args, string state)
        {
            // when error occured perform the TaskEndedMotorsOn delegate, but don't ask the user
            if (!string.IsNullOrEmpty(state)) // error occured
            {
                TaskEndedMotorsOn?.Invoke();
                return;
            }

            TaskEndedMotorsOff?.Invoke();
        }
    }
}
