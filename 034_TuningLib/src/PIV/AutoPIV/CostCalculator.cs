/*
 * Measures the cost of every grid point's seed, one recorded move each: sets the point's gains
 * (points whose plant margins fail are skipped), records a move from the start position to the
 * target, reads ConFlt, computes the cost and moves back with the dwell. When the step response
 * has not settled by the end of the recording the same move is repeated with a longer record, up
 * to RequiredPerformances.MaxRecTimeFactor times the first; the longer record then stays for the
 * rest of the run.
 */
using DataRecLib;
using GeneralComms;
using MotionLib.PTP;
using SyvaZo.Services;
using System;
using System.Collections.Generic;

namespace TuningLib.PIV.AutoPIV
{
    public class CostCalculator
    {
        public Action OnDone { get; set; }
        public Action<string> OnError { get; set; }
        /// <summary>Before a point is measured, with its index in the grid.</summary>
        public Action<ParamsGridPoint, int> OnPre { get; set; }
        /// <summary>After a point's seed got its cost, with the recording it came from.</summary>
        public Action<ParamsGridPoint, RecUploadResult> OnPost { get; set; }
        /// <summary>Before a repeated move, with its new record time in ms.</summary>
        public Action<double> OnRepeat { get; set; }

        public bool IsRunning { get; private set; }
        public int RecTimeFactor { get; private set; } = 1;

        private readonly ParamsGrid _Grid;
        private readonly RequiredPerformances _ReqPerf;
        private readonly PlantParamsModel _PlantParams;
        private readonly string _Axis;
        private readonly MotionView _Motion;
        private readonly int _DwellMs;

        private readonly BulkSender _SendParams = new BulkSender(true);
        private readonly MoveRecAndUpload _MRU = new MoveRecAndUpload();
        private readonly APISendWrapper _GetConFlt = new APISendWrapper(false);
        private readonly MoveOnly _MO = new MoveOnly();

        private List<string> _MoveRecParams;
        private int _RecParamsCount;
        private int _Idx;
        private RecUploadResult _RecRes;
        private bool _Repeat;

        public CostCalculator(ParamsGrid grid, RequiredPerformances reqPerf, PlantParamsModel plantParams, string axis, MotionView motion, int dwellMs)
        {
            _Grid = grid;
            _ReqPerf = reqPerf;
            _PlantParams = plantParams;
            _Axis = axis;
            _Motion = motion;
            _DwellMs = dwellMs;

            _SendParams.OnDone += (_, state) =>
            {
                if (!IsRunning) return;
                if (!string.IsNullOrEmpty(state)) { Fail(state); return; }
                MoveRecUpload();
            };
            _MRU.OnDone += GotRecording;
            _MRU.OnError += Fail;
            _GetConFlt.ServiceEndedEvent += GotConFlt;
            _MO.OnDone += () =>
            {
                if (!IsRunning) return;
                if (_Repeat) MoveRecUpload();
                else NextPoint();
            };
            _MO.OnError += Fail;
        }

        /// <summary>moveRecParams is the target, record and trigger setup of each move; recParamsCount the number of recorded signals.</summary>
        public void Start(List<string> moveRecParams, int recParamsCount)
        {
            _MoveRecParams = moveRecParams;
            _RecParamsCount = recParamsCount;
            _Idx = -1;
            IsRunning = true;
            NextPoint();
        }

        public void Stop()
        {
            IsRunning = false;
            _SendParams.Stop();
            _MRU.Stop(_Axis);
            _MO.Stop(_Axis);
        }

        private void NextPoint()
        {
            while (IsRunning)
            {
                _Idx++;
                if (_Idx >= _Grid.Count)
                {
                    IsRunning = false;
                    OnDone?.Invoke();
                    return;
                }

                // OnPre sets the point's values into the grid's parameters, which the margins read.
                var point = _Grid.Points[_Idx];
                OnPre?.Invoke(point, _Idx);
                bool inMargins;
                try
                {
                    inMargins = _PlantParams.CalcMargins(_Grid.OptParams);
                }
                catch (Exception ex)
                {
                    Fail(ex.Message);
                    return;
                }
                if (!inMargins) continue;

                _Repeat = false;
                _SendParams.Send(_Grid.OptParams.ToDownloadParams(_Axis, point.Seed));
                return;
            }
        }

        private void MoveRecUpload() => MotionHelper.MoveRecUpload(_ReqPerf, _Motion, _MoveRecParams, RecTimeFactor, _Axis, _MRU);

        private void GotRecording(RecUploadResult result)
        {
            if (!IsRunning) return;
            // The first line is the time.
            if (result.Lines.Count - 1 != _RecParamsCount)
            {
                Fail($"Recorded {result.Lines.Count - 1} signals, expecting {_RecParamsCount}");
                return;
            }
            _RecRes = result;
            _GetConFlt.SendMessage(_Axis, "ConFlt");
        }

        private void GotConFlt(object sender, SyvaZoEventArgs e)
        {
            if (!IsRunning) return;
            if (e.IsError || !int.TryParse(e.MsgReceived, out int conFlt))
            {
                Fail(ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e));
                return;
            }

            var point = _Grid.Points[_Idx];
            var cost = _ReqPerf.CalculateCost(_RecRes, _Motion, _PlantParams, conFlt);
            _Repeat = cost.RecTooShort && !cost.ConFltErr && RecTimeFactor < RequiredPerformances.MaxRecTimeFactor;
            if (_Repeat)
            {
                RecTimeFactor++;
                OnRepeat?.Invoke(MotionHelper.GetRecTimeMs(_Motion, _ReqPerf.UserSettlingTimeMs) * RecTimeFactor);
            }
            else
            {
                point.Seed.SetCost(cost);
                OnPost?.Invoke(point, _RecRes);
            }

            // Every move, repeated or not, starts again from the start position after the dwell.
            var moveBack = new List<string> { $"{_Axis}AbsTrgt={_Motion.PosFrom}" };
            _MO.PerformMoveOnly(_Axis, moveBack, _Motion.MotionTimeMs() * 1.5, _DwellMs);
        }

        private void Fail(string err)
        {
            if (!IsRunning) return;
            IsRunning = false;
            OnError?.Invoke(err);
        }
    }
}
