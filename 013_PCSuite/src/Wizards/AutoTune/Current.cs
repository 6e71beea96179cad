/*
 * Tunes the current loop through a chain of callbacks. A MeasureHandler estimates winding R and L,
 * those values are written to the axis, a PI pair is computed from them and the shared TuneParams,
 * and the gains are written too. Each stage starts from the previous stage's completion event, and
 * one CurrentResults instance collects values along the way. Every failure reports a fresh
 * CurrentResults that carries only the error through OnDone; on success the collected instance is
 * reported after the gains are sent.
 */
using System;
using System.Collections.Generic;
using SyvaZo.Services;
using AlgorithmsWrapper;
using GeneralComms;
using GeneralServices;
using QualaTix;
using TuningLib.Current;

namespace PCSuite.Wizards.AutoTune
{
    class CurrentResults : TuneResultsBase
    {
        public double Rm { get; set; }
        public double Lm { get; set; }
        public double CurrGain { get; set; }
        public double CurrKi { get; set; }
    }

    class Current
    {
        public Action<string> OnState { get; set; }
        public Action<CurrentResults> OnDone { get; set; }


        /// <summary>
        /// Two separate senders, so each completion goes to its own stage handler.
        /// </summary>
        readonly BulkSender _SendRmLm = new BulkSender(isNotifyOnFault: true);
        readonly BulkSender _SendPI = new BulkSender(isNotifyOnFault: true);
        /// <summary>
        /// Filled step by step: Rm and Lm in UpdateRmLm, the gains in SentRmLm, and an error in
        /// SentPI if the gain write fails.
        /// </summary>
        readonly CurrentResults _CR = new CurrentResults();

        readonly TuneParams _TP;

        public Current(TuneParams tp)
        {
            _TP = tp;
            _SendRmLm.OnDone += SentRmLm;
            _SendPI.OnDone += SentPI;
        }

        public void Start()
        {
            MeasureHandler mh = null;

            // Dispatcher.Invoke is synchronous, so mh is created on the UI thread and fully wired
            // before Measure runs below.
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate 
            {
                mh = new MeasureHandler();
                mh.RequestVBusMv += delegate
                {
                    return _TP.VBus_mV;
                };
                mh.UpdateRmLm += UpdateRmLm;
                mh.OnMeasureComplete += OnMeasureComplete;
                mh.Connect(_TP.Axis);
            });
            
            try
            {
                mh.Measure();
                OnState?.Invoke(Local.Current_CurrentTuningMeasure);
            }
            catch (Exception e)
            {
                OnDone?.Invoke(new CurrentResults()
                {
                    Error = e.Message
                });
            }
        }

        public static double GetRmLmVal(double val)
        {
            // Scales by 1000 before formatting; for example, 0.5 becomes 500, which is passed to
            // FloatCurrVal.
            return CommonStrings.FloatCurrVal(val * 1000d);
        }

        void OnMeasureComplete(string result)
        {
            if (!string.IsNullOrEmpty(result))
                OnDone?.Invoke(new CurrentResults()
                {
                    Error = result
                });
        }
        
        void UpdateRmLm(EstimateRLInOutParams p)
        {
            if (p.ErrorCode > 0)
            {
                OnDone?.Invoke(new CurrentResults()
                {
                    Error = Local.Format(Local.Current_FailedMeasurementError, p.ErrorCode, CommonStrings.ContactForSupport)
                });
                return;
            }

            _CR.Rm = p.R;
            // Lm is stored scaled by 1000 and is scaled again when sent, so L = 0.002 stores 2 and
            // sends the formatted 2000. Rm is stored unscaled and sent multiplied by 1000.
            _CR.Lm = p.L * 1000d;
            _SendRmLm.Send(new List<string>()
            {
                string.Format("{0}{1}{2}", _TP.Axis, "Rm", "=" + GetRmLmVal(_CR.Rm).ToString(System.Globalization.CultureInfo.InvariantCulture)),
                string.Format("{0}{1}{2}", _TP.Axis, "Lm", "=" + GetRmLmVal(_CR.Lm).ToString(System.Globalization.CultureInfo.InvariantCulture)),
                _TP.Axis + "RLType=1"
            });
            
        }

        private void SentRmLm(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
            {
                OnDone?.Invoke(new CurrentResults()
                {
                    Error = Local.Format(Local.Current_FailedSendingTuningParamsError, state)
                });
                return;
            }

            // VBus is VBus_mV divided by 1000, so 48000 gives 48; the other inputs come straight
            // from TuneParams.
            ParamsPI prms = new ParamsPI()
            {
                Axis = _TP.Axis,
                Rm = _CR.Rm,
                Lm = _CR.Lm,
                VBus = _TP.VBus_mV / 1000d,
                DesiredBWhz = _TP.DesiredBwHz,
                LineToLine = _TP.LineToLine,
                PWMMax = _TP.PWMMax,
                MotorType = _TP.MotorType,
            };
            ResultPI rs;
            try
            {
                rs = CalculatePI.CalculateSafe(prms);
                _CR.CurrGain = rs.CurrGain;
                _CR.CurrKi = rs.CurrKi;
                _SendPI.Send(new List<string>()
                {
                    _TP.Axis + "CurrGain="+rs.CurrGain.ToString(),
                    _TP.Axis + "CurrKi="+rs.CurrKi.ToString()
                    
                });
            }
            catch (Exception e)
            {
                OnDone?.Invoke(new CurrentResults()
                {
                    Error = Local.Format(Local.Current_FailedCalculatingPIParamsError, e.Message)
                });
            }
        }


        void SentPI(List<SyvaZoEventArgs> results, string state)
        {
            if (!string.IsNullOrEmpty(state))
                _CR.Error = Local.Format(Local.Current_FailedWritingPIParams, state);

            // Reached only after the gain write. The collected results are reported even when the
            // write failed, with the error attached.
            OnDone?.Invoke(_CR);
        }

        
    }
}
