/*
 * Runs a commutation step-voltage estimate on the controller and returns it as a percentage. The
 * constructor reads the axis peak and continuous currents. Run writes the step current into
 * ComtMode, and the write's completion fires StartEstimate and begins polling ComtStatus[3] every
 * TickMs. A change from 1 to 2 reads the result parameters, computes StepVoltagePercent and closes
 * with Success true. Each sender reports through its own handler, so control moves from callback
 * to callback. The window closes only through ForceClose or a successful result, and both set
 * _RealClose.
 */
using SyvaZo;
using SyvaZo.Services;
using ParamInfo = SyvaZo.Services.ParamInfo;
using GeneralComms;
using GeneralServices;
using MathNet.Numerics;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using QualaTix;

namespace TuningLib.Phasing
{
    public partial class EstimateStepVoltWnd : StyledWindow
    {
        public const string StatusRate = "UpdateRate_EmbeddedStatuses";

        public Action StartEstimate { get; set; }

        /// <summary>
        /// Success becomes true only in GotResults; ForceClose sets it false.
        /// </summary>
        public bool Success { get; private set; }
        public double StepVoltagePercent { get; private set; }

        #region Private Members
        private readonly BulkSender _GetCurrents = new BulkSender(true);
        private readonly BulkSender _SetComtMode_25_26 = new BulkSender(true);
        private readonly APISendWrapper _GetComtStatus_3 = new APISendWrapper(false);
        private readonly BulkSender _GetResults = new BulkSender(true);

        /// <summary>
        /// Set before every programmatic close. The Closing handler cancels every other close,
        /// including the title-bar button, and pending polls stop once it is set.
        /// </summary>
        private bool _RealClose;
        private double _PeakCl;
        private int _PrevComtStat_3;
        private readonly string _Axis;

        /// <summary>
        /// At 50 ms per tick, the 20000 ms limit allows about 400 polls before timing out.
        /// </summary>
        const int TimeoutMs = 20000;
        const int TickMs = 50;
        private int _ElapsedMs;
        #endregion Private Members

        public EstimateStepVoltWnd(string axis)
        {
            _Axis = axis;
            InitializeComponent();

            BTN_Run.Click += BTN_Run_Click;
            BTN_Close.Click += (s, e) => ForceClose();
            Closing += (s, e) => { if (!_RealClose) { e.Cancel = true; } };

            _GetCurrents.OnDone += GotCurrents;
            _SetComtMode_25_26.OnDone += SentComtMode_25_26;
            _GetComtStatus_3.ServiceEndedEvent += GotComtStatus_3;
            _GetResults.OnDone += GotResults;

            _GetCurrents.Send(new List<string> { axis + "PeakCL", axis + "ContCL" });
        }

        public void ForceClose()
        {
            Success = false;
            _RealClose = true;
            Close();
        }

        private void GotCurrents(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                SetError(state);
                return;
            }
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                _PeakCl = double.Parse(results[0].MsgReceived);
                TBLOCK_Range.Text = $"[{1} - {results[0].MsgReceived}]";
                // ContCL is divided as an integer, so a value of 7 starts the box at 3.
                SITB_StepCurrent.Value = int.Parse(results[1].MsgReceived) / 2; // start in the middle
            }));
        }


        private void BTN_Run_Click(object sender, RoutedEventArgs e)
        {
            // The step current must not exceed the peak current read in the constructor.
            if (SITB_StepCurrent.Value <= _PeakCl)
            {
                SetError("");
                BTN_Run.IsEnabled = false;
                _SetComtMode_25_26.Send(new List<string>
                {
                    $"{_Axis}ComtMode[25]=1",
                    $"{_Axis + "ComtMode"}[26]={SITB_StepCurrent.Value}"
                });
            }
            else
            {
                SetError(Local.InvalidStepCurrentValue);
            }
        }

        private void SentComtMode_25_26(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                SetError(state);
                return;
            }
            StartEstimate?.Invoke();
            // Timer and previous status are reset for every run. A status of 2 left from an
            // earlier run therefore cannot count as completion until 1 has been seen first.
            _ElapsedMs = 0;
            _PrevComtStat_3 = 0;
            QueryComtStatus_3();
        }

        private void QueryComtStatus_3()
        {
            _GetComtStatus_3.SendMessage(_Axis, "ComtStatus[3]");
        }

        private void GotComtStatus_3(object s, SyvaZoEventArgs e)
        {
            // Stops the polling loop once the window has closed.
            if (_RealClose)
            {
                return;
            }
            if (e.IsError)
            {
                SetError(ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e));
                return;
            }
            // The timeout is reported in whole seconds: 20000 / 1000 = 20.
            if (_ElapsedMs >= TimeoutMs)
            {
                SetError(Local.Format(Local.EstimationProcessTimeout, TimeoutMs / 1000));
                return;
            }

            int comtStat_3 = int.Parse(e.MsgReceived);
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (comtStat_3 != 2) // no need to show 'completed'
                {
                    TBOX_ComtStatus_3.Text = ParamInfo.ParametersInfoDB.Instance.TryResolveValue("ComtStatus", 3, comtStat_3).Get(false);
                    TBOX_ComtStatus_3.Foreground = comtStat_3 < 0 ? Commons.CLR_RedDark : Commons.CLR_TextBlue;
                }
            }));

            // A run counts as failed or finished only when it moves out of status 1. A negative
            // status clears the error line, leaves the failure shown in the status box and enables
            // Run again.
            if (_PrevComtStat_3 == 1 && comtStat_3 < 0)
            {
                SetError("");
                return;
            }
            if (_PrevComtStat_3 == 1 && comtStat_3 == 2)
            {
                _GetResults.Send(new List<string>
                    {
                        $"{_Axis + "ComtStatus"}[4]",
                        $"{_Axis + "ComtMode"}[3]",
                        $"{_Axis + "CiIdentity"}[14]"
                    });
                return;
            }
            // Each non-final reply stores the status and advances the elapsed count by one tick.
            // The next poll waits TickMs on a pool thread, so the UI thread is not blocked.
            _PrevComtStat_3 = comtStat_3;
            _ElapsedMs += TickMs;

            Task.Run(() =>
            {
                Thread.Sleep(TickMs);
                QueryComtStatus_3();
            });
        }

        private void GotResults(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                SetError(state);
                return;
            }
            // Results arrive in request order: ComtStatus[4], ComtMode[3], then CiIdentity[14].
            int status = int.Parse(results[0].MsgReceived);
            int mode = int.Parse(results[1].MsgReceived);
            int count = int.Parse(results[2].MsgReceived);
            StepVoltagePercent = AutoPhasing.StepVoltagePercent(status, mode, count);
            Success = true;
            // _RealClose is set before Close so the Closing handler lets this close through.
            _RealClose = true;

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                Close();
            }));
        }

        private void SetError(string error)
        {
            // Any error, even an empty one that only clears the message, enables Run again so
            // another attempt can start.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                BTN_Run.IsEnabled = true;
                TBLOCK_Err.Text = error;
            }));
        }
    }
}
