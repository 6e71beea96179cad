/*
 * Brings the axis to the start position of an automatic PIV tuning run: reads where the axis is,
 * sends the motion view's parameters with the start position as target, moves there and dwells.
 * The motion parameters stay in the controller for the run's later moves.
 */
using GeneralComms;
using MotionLib.PTP;
using SyvaZo.Services;
using System;

namespace TuningLib.PIV.AutoPIV
{
    public class MoveToStartPosition
    {
        public Action OnDone { get; set; }
        public Action<string> OnError { get; set; }
        public bool IsRunning { get; private set; }

        private readonly string _Axis;
        private readonly MotionView _Motion;
        private readonly int _DwellMs;
        private readonly APISendWrapper _GetPos = new APISendWrapper(false);
        private readonly MoveOnly _MO = new MoveOnly();

        public MoveToStartPosition(string axis, MotionView motion, int dwellMs)
        {
            _Axis = axis;
            _Motion = motion;
            _DwellMs = dwellMs;

            _GetPos.ServiceEndedEvent += GotPosition;
            _MO.OnDone += () => { if (!IsRunning) return; IsRunning = false; OnDone?.Invoke(); };
            _MO.OnError += Fail;
        }

        public void Start()
        {
            IsRunning = true;
            _GetPos.SendMessage(_Axis, "Pos");
        }

        public void Stop()
        {
            IsRunning = false;
            _MO.Stop(_Axis);
        }

        private void GotPosition(object sender, SyvaZoEventArgs e)
        {
            if (!IsRunning) return;
            if (e.IsError || !long.TryParse(e.MsgReceived, out long pos))
            {
                Fail(ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e));
                return;
            }

            // The move may start anywhere, so its time limit is taken from the actual distance.
            var cmds = _Motion.GetApplyCommands(_Axis);
            cmds.Add($"{_Axis}AbsTrgt={_Motion.PosFrom}");
            _MO.PerformMoveOnly(_Axis, cmds, _Motion.MotionTimeMsec(pos, _Motion.PosFrom) * 1.5 + 1000, _DwellMs);
        }

        private void Fail(string err)
        {
            if (!IsRunning) return;
            IsRunning = false;
            OnError?.Invoke(err);
        }
    }
}
