/*
 * Checks whether a jog may start on one axis and then starts it. GetJogMotionPrelim requests the
 * motion status; a reply of "0" reports true through OnPrelimFinished, otherwise the motion mode
 * is requested, and a jog mode reply reports false while any other mode reports an error.
 * StartJogMotion starts a jog move, and OnBeginSent fires when the motion has started. Errors from
 * all three service objects are passed to OnError.
 */
using SyvaZo.Services;
using GeneralServices;

namespace MotionLib
{
    public class JogMotionHandler
    {
        public System.Action<string> OnError;
        public System.Action<bool> OnPrelimFinished;
        public System.Action OnBeginSent;
        //----------
        private readonly MotionGeneralServices _GetMotionStat = new MotionGeneralServices();
        private readonly MotionGeneralServices _GetMotionMode = new MotionGeneralServices();
        private readonly MoveHandling _MoveHandler = new MoveHandling();

        public JogMotionHandler()
        {
            _GetMotionStat.ServiceEndedEvent += GotMotionStat;
            _GetMotionStat.ErrorEvent += OnErrorEvent;
            _GetMotionMode.ServiceEndedEvent += GotMotionMode;
            _GetMotionMode.ErrorEvent += OnErrorEvent;
            _MoveHandler.MotionStartedEvent += (sender, args) => OnBeginSent?.Invoke();
            _MoveHandler.ErrorEvent += OnErrorEvent;
        }

        public void GetJogMotionPrelim(string axis) { _GetMotionStat.GetMotionStat(axis); }
        public void StartJogMotion(string axis)     { _MoveHandler.Start(axis, EMotionMode.Jog); }
        //----------
        private void GotMotionStat(object sender, SyvaZoEventArgs e)
        {
            // OnPrelimFinished and OnError are invoked here without a null check, so both must be
            // set before GetJogMotionPrelim is called; the mode request reuses the first element
            // of the sent status request as its argument.
            if (e.MsgReceived == "0") OnPrelimFinished.Invoke(true);
            else _GetMotionMode.GetMotionMode(e.MsgSent[0].ToString());
        }
        private void GotMotionMode(object sender, SyvaZoEventArgs e)
        {
            // Reaching here means the axis is moving; jog mode lets the jog go ahead with
            // false, any other mode is reported as a jogging error.
            if (e.MsgReceived == ((int)EMotionMode.Jog).ToString()) OnPrelimFinished.Invoke(false);
            else OnError.Invoke(MoveHandling.GetErrStr("Jogging"));
        }
        private void OnErrorEvent(object sender, SimpleEvent_EventArgs e) { OnError?.Invoke(e.Message); }
    }
}
