/*
 * Queries the controller axis by axis to explain how each motion ended, then reports one text per
 * axis through OnGotStates. Start seeds a dictionary with a null entry per axis, and
 * HandleNextAxis sends a query for the first axis that is still null. On each reply, GotState
 * either records a final text or sends the next query in the chain MotionReason, MotorOn, ConFlt
 * for the same axis. An empty text means the motion ended normally and the motor is on. Stop only
 * halts the chain at its next step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo.Services;
using StatusesLib;

namespace MotionLib.PTP
{
    public class GetMotionsEndedState
    {
        #region Props
        public Action<Dictionary<char, string>> OnGotStates { get; set; }
        #endregion

        #region Private
        /// <summary>
        /// A null value marks an axis that is not yet resolved, and HandleNextAxis relies on this
        /// to pick the next one.
        /// </summary>
        private Dictionary<char, string> _State; //axis, error text
        private readonly GeneralComms.APISendWrapper _GetState = new GeneralComms.APISendWrapper(false);
        private bool _IsStoped;
        #endregion

        #region Constructor
        public GetMotionsEndedState()
        {
            _GetState.ServiceEndedEvent += GotState;
        }
        #endregion

        #region Public
        public void Start(List<char> axes)
        {
            _IsStoped = false;
            _State = new Dictionary<char, string>();
            // Dictionary.Add throws if the list repeats an axis.
            foreach (char ax in axes)
                _State.Add(ax, null);

            HandleNextAxis();
        }

        public void Stop()
        {
            _IsStoped = true;
        }
        #endregion

        #region Helpers
        private void HandleNextAxis()
        {
            // Once stopped, no further queries are sent and OnGotStates is never raised until
            // Start clears the flag.
            if (_IsStoped) return;
            var axesLeft = _State.Where(d => d.Value == null).ToList();
            
            if (axesLeft.Count > 0)
            {
                // Only one query is in flight at a time, and the reply handler drives the next
                // step.
                _GetState.SendMessage(axesLeft[0].Key.ToString(), "MotionReason");
            }

            else
            {
                OnGotStates?.Invoke(_State);
            }
        }

        private void GotState(object sender, SyvaZoEventArgs e)
        {
            // The reply's MsgSent starts with the axis letter followed by the query name, which
            // the switch below reads with Substring(1).
            char axis = e.MsgSent[0];
            if (e.IsError)
            {
                _State[axis] = "Failed getting Axis state: " +
                           SyvaZo.CommAPIWrapper.GetFormattedErrorText(e);
                HandleNextAxis();
                return;
            }

            int val;
            // If the reply does not parse, val stays 0, so a MotionReason reply then counts as a
            // normal end.
            int.TryParse(e.MsgReceived, out val);
            switch (e.MsgSent.Substring(1))
            {
                case "MotionReason":
                    // A non-zero reason ends the chain for this axis. Zero moves on to check that
                    // the motor is still on.
                    if (val != 0)
                    {
                        _State[axis] = "Motion did not end normally:\n" +
                                        MotionReasonTexts.GetText(val, MotionReasonTexts.MotionEndedType.Usual);
                        HandleNextAxis();
                        return;
                    }
                    else
                    {
                        _GetState.SendMessage(axis.ToString(), "MotorOn");
                        break;
                    }

                case "MotorOn":
                    // A value of 1 means the motor is still on, which is recorded as a normal end
                    // with empty text. Any other value leads to reading the controller fault code,
                    // which explains why the motor went off.
                    if (val == 1)
                    {
                        _State[axis] = "";
                        HandleNextAxis();
                        return;
                    }
                    else
                    {
                        _GetState.SendMessage(axis.ToString(), "ConFlt");
                        break;
                    }

                case "ConFlt":
                    string err = ControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(val);
                    _State[axis] = "ConFlt is set to an error:\n" + err;
                    HandleNextAxis();
                    return;
            }
        }
        #endregion
    }
}
