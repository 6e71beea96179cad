/*
 * Checks an axis's motor type and then starts auto-phasing on it. SendAutoPhasingRequest asks for
 * MotorType. GotPrereq tells the two replies apart by the text that was sent: it stops with
 * OnDone(false) when the motor type needs no phasing, and otherwise sends the ComtMode start
 * command, whose reply gives OnDone(true). Controller errors go to OnError. The static helpers
 * build the start command and show the dialogs, and they can be used without an instance.
 */
using System;
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;

namespace GeneralComms
{
    /// ##############################################################################
    /// <summary>
    /// Essentially a public class of Auto-Phasing stuff
    /// </summary>
    public class PerformAutoPhasing
    {
        /// ##############################################################################
        public static string AutoPhasing = "Auto-Phasing";
        /// ##############################################################################
        private string _Axis;
        /// ##############################################################################
        public Action<bool> OnDone { get; set; }
        public Action<string> OnError { get; set; }
        /// ##############################################################################
        public static string GetStartPhasingMessage(bool isLearn)
        {
            // & binds tighter than ?:, so both flags must be true to get 202. GotPrereq passes
            // false, so its command carries 1282.
            int cOffnLfn = CommAPIWrapper.IdentityContainer.LearnProcess_Supported & isLearn ? 202 : 1282;
            return $"ComtMode[5]={cOffnLfn}";
        }
        /// ##############################################################################
        public static bool DoesMotorNeedAutoPhasingShowMessageIfNot(string valStr)
        {
            // A value that fails to parse becomes 0, which counts as needing phasing.
            int.TryParse(valStr, out int val);

            // Types 1, 2 and 5 need no phasing; for them a dialog explains why and false is
            // returned.
            bool ret = !(val == 1 || val == 2 || val == 5);
            if (!ret)
            {
                string typeMsg = val == 5 ? "simulation mode" : "motor of type Brush (or similar)";
                string msg = "This axis is configured for " + typeMsg + ".\n" +
                    $"{AutoPhasing} is not required for these types of motors.";

                ModalDialogHandler.Instance.Show(AutoPhasing, msg);
            }
            return ret;
        }
        /// ##############################################################################
        /// <summary>
        /// Told when ModRev reads non-zero: the phasing runs only with the modulo reversal off.
        /// </summary>
        public static void ShowModRevMsg()
        {
            ModalDialogHandler.Instance.Show(AutoPhasing, $"ModRev is not 0.\n{AutoPhasing} can be performed only when ModRev is 0.");
        }
        /// ##############################################################################
        private readonly APISendWrapper _GetPrereq = new APISendWrapper(true);
        /// ##############################################################################
        public PerformAutoPhasing()
        {
            _GetPrereq.ServiceEndedEvent += GotPrereq;
            _GetPrereq.ErrorEvent += (s, e) =>
            {
                // Only the error text reaches OnError; OnDone is not raised.
                OnError?.Invoke(e.Message);
            };
        }
        /// ##############################################################################
        public void SendAutoPhasingRequest(string axis)
        {
            // The axis is kept for the follow-up command sent from GotPrereq.
            _Axis = axis;
            _GetPrereq.SendMessage(_Axis, "MotorType");
        }
        /// ##############################################################################
        private void GotPrereq(object sender, SyvaZoEventArgs e)
        {
            // Replies are told apart by the command text that was sent; a reply to any other
            // command is ignored.
            if (e.MsgSent.Contains("MotorType"))
            {
                if (!DoesMotorNeedAutoPhasingShowMessageIfNot(e.MsgReceived))
                {
                    OnDone?.Invoke(false);
                    return;
                }
                _GetPrereq.SendMessage(_Axis, GetStartPhasingMessage(false));
            }
            else if(e.MsgSent.Contains("ComtMode"))
            {
                OnDone?.Invoke(true);
            }
        }
        /// ##############################################################################
    }
}
