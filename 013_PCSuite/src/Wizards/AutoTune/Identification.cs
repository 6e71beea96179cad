/*
 * Runs fast frequency identification in three stages chained by events. First the prerequisites
 * are fetched for the axis, then a fast-ident setup is built from TuneParams and run, and finally
 * the results are written to a response file whose path is reported. Status text from the runner
 * is forwarded through OnState. Every failure, whether from the prerequisite service, the runner
 * or the file write, goes through OnError, which reports an IdentResults holding only the error.
 */
using SyvaZo.Services;
using IdentificationLib;
using IdentificationLib.FastIdent;
using QualaTix;
using StatusesLib;
using System;
using System.Collections.Generic;

namespace PCSuite.Wizards.AutoTune
{
    class IdentResults : TuneResultsBase
    {
        public IdentificationLib.IdentResults IdentRes { get; set; }
        public string IdentFile { get; set; }
    }

    class Identification
    {
        public Action<string> OnState { get; set; }
        public Action<IdentResults> OnDone { get; set; }

        readonly GetIdentPrereqs _GetIdentPrereqs = new GetIdentPrereqs(true);

        readonly TuneParams _TP;

        public Identification(TuneParams tp)
        {
            _TP = tp;

            _GetIdentPrereqs.ServiceEndedEvent += GotIdentPrereqs;
            _GetIdentPrereqs.ErrorEvent += OnError;

            _RunFastIdent = new FastIdentRunner(_GetIdentPrereqs);

            _RunFastIdent.OnError += (err) =>
            {
                OnError(err);
            };

            _RunFastIdent.OnStatus += (st) =>
            {
                OnState?.Invoke(st);
            };

            _RunFastIdent.OnDone += OnIdentDone;
        }

        public void Start()
        {
            _GetIdentPrereqs.GetIdentPrerequisites(_TP.Axis, _TP.IsAdditive, _TP.IsForce);
        }


        private void GotIdentPrereqs()
        {
            string theErrorMessage;
            // Stops before any setup is built when the prerequisites rule out identification, and
            // passes their explanation on.
            if (!_GetIdentPrereqs.IsCanRunIdent(out theErrorMessage))
            {
                OnError(theErrorMessage);
                return;
            }

            // IdentSetup is created on the UI thread; Invoke blocks until it exists, so _Setup is
            // set before the model wraps it.
            System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)delegate
            {
                _Setup = new IdentSetup(new IdentificationLib.TransferFunction.IdentState(new List<GeneralLed>()));
            });
            


            _IdentSetupM = new FastIdentSetupM(_Setup);
            // The slider maximum is the peak current limit rounded to a whole number, so 12.6
            // becomes 13; the slider position is the configured percentage.
            _IdentSetupM.SliderCurM.MaxVal = (long)Math.Round(_TP.PeakCL);
            _IdentSetupM.SliderCurM.ValuePercent = _TP.PeakCL_per;
            _IdentSetupM.FreqRangeFrom = 20;
            _IdentSetupM.FreqRangeToIdx = 0;
            _IdentSetupM.CommonM.MaxOutputAmp = _TP.MaxMotion;
            _IdentSetupM.CommonM.MaxVelErr = _TP.MaxVelErrOL;
            _RunFastIdent.Start(_TP.Axis, _IdentSetupM);
        }

        readonly FastIdentRunner _RunFastIdent;
        private IdentSetup _Setup;
        private FastIdentSetupM _IdentSetupM;

        void OnIdentDone(IdentificationLib.IdentResults ir)
        {
            
            try
            {
                // Uses the _Setup built in GotIdentPrereqs, so this handler depends on that stage
                // having run first.
                string theFreqRespType = _Setup.TFuncModel.FreqRespTypeExt(_GetIdentPrereqs, _TP.Axis, out bool isUnsupported);
                // The returned path becomes IdentFile; a write failure is caught below and
                // reported as an error.
                string idFile = WriteAfrFile.WriteOrAppend(
                  ir,
                  null,
                  1,
                  0,
                  DateTime.Now,
                  _TP.Axis,
                  theFreqRespType,
                  _IdentSetupM.CommonM.PostProcessAmount);

                OnDone?.Invoke(new IdentResults()
                {
                    IdentRes = ir,
                    IdentFile = idFile
                });
            }
            catch (System.Exception ex)
            {
                OnError(Local.Format(Local.Current_FailedWritingIdentificationResultsError, ex.Message));
            }
            
        }

        private void OnError(string err)
        {
            OnDone?.Invoke(new IdentResults()
            {
                Error = err
            });
            return;
        }

    }
}
