/*
 * Starts a motion on an axis by sending three messages in turn through one send wrapper: the
 * motion mode, then motor on, then Begin. Each completion goes to MessageReceived, which checks
 * what was just sent to choose the next message, and raises MotionStartedEvent after the last one;
 * send errors are forwarded as ErrorEvent.
 */
using GeneralComms;
using GeneralServices;
using System;

namespace MotionLib
{
    public class MoveHandling
    {
        #region Constructor

        public MoveHandling()
        {
            _StartMotion.ServiceEndedEvent += (sender, args) => MessageReceived(args);
            _StartMotion.ErrorEvent += (sender, args) => ErrorEvent?.Invoke(sender, args);
        }

        #endregion

        #region Public

        public event GeneralServices.SimpleEvent ErrorEvent;
        public event GeneralServices.SimpleEvent MotionStartedEvent;

        public void Start(string axis, EMotionMode motionMode)  // assumption - axis is legal
        {
            _StartMotion.SendMessage(axis, $"{nameof(CommonStrings.MotionMode)}={(int)motionMode}");
        }

        /// <summary>
        /// Builds the dialog text shown when a motion is requested while the axis is still moving;
        /// mode names the motion in the text.
        /// </summary>
        public static string GetErrStr(string mode)
        {
            return $"Can’t start {mode} motion while the axis is still in motion." + "\nStop previous motion before starting this motion.";
        }

        #endregion

        #region Private

        private readonly APISendWrapper _StartMotion = new APISendWrapper(true);

        private void MessageReceived(SyvaZo.Services.SyvaZoEventArgs e)
        {
            var axis   = e.MsgSent[0].ToString(); 
            var commandsSent = e.MsgSent;

            if (commandsSent.Contains($"{nameof(CommonStrings.MotionMode)}="))
                _StartMotion.SendMessage(axis, $"{nameof(CommonStrings.MotorOn)}=1");

            else if (commandsSent.Contains($"{nameof(CommonStrings.MotorOn)}="))
                _StartMotion.SendMessage(axis, "Begin");

            else
                MotionStartedEvent?.Invoke(this, new GeneralServices.SimpleEvent_EventArgs());
        }

        #endregion
    }
}
