/*
 * Runs one frequency as a chain of controller exchanges. Start builds and bulk-sends the setup
 * commands, then sends the recorder start command. ServiceEndedEventHandler receives each
 * acknowledged message and picks the next step from its text: wait for recording to end, switch
 * the motor off (skipped with AdditiveInject), query ConFlt, send CalcIden, then read the output.
 * Completion of that read raises OnDoneFreq. A failure at any stage raises ErrorEvent, and a fault
 * code that is not absorbed goes to OnConFlt and ends the chain.
 */
using System;
using System.Collections.Generic;
using SyvaZo.Services;
using Charter.DataRec;
using DataRecLib;
using DesignIdentCommon;
using GeneralComms;
using GeneralServices;
using QualaTix;
using PCSuiteControls;

namespace IdentificationLib
{
    internal class RunIdentificationFrequency
    {
        public event SimpleEvent ErrorEvent;

        public event SingleFrequencyRunEndEvent OnDoneFreq;

        public Action<string> OnConFlt { get; set; }

        public Action<double, int> OnStartFreq { get; set; }

        /// <summary>
        /// Reset on every ConFlt reply; true only when the reply held one of the listed codes while
        /// the quality automation was on.
        /// </summary>
        public bool AutomationFixableConFltError { get; private set; }

        private RunSinusIdentParams _Params;
        private BulkSender _SendPreIdentification;
        private APISendWrapper _IdentGeneralServices;
        private WaitForRecordingToEnd _WaitForRecordingToEnd;
        private ReadIdentificationOutput _ReadIdentificationOutput;
        private RecParamsResolver _RecResolver;
        private bool _IsStopped;

        public void Start(RunSinusIdentParams p)
        {
            _Params = p;
            _IsStopped = false;


            // Its RecStart text is both sent and later matched against acknowledgements to
            // recognise that recording has started.
            _RecResolver = new RecParamsResolver(1);

            _SendPreIdentification = new BulkSender(true);

            _SendPreIdentification.OnDone += (s, e) =>
            {
                // A non-empty string from the bulk sender means failure; the chain stops there and
                // the recorder is never started.
                if (!string.IsNullOrEmpty(e))
                {
                    // There was an error, stop
                    ErrorEventHandler(this, new SimpleEvent_EventArgs(e));
                    return;
                }

                SendPreIdentificationEndedEventHandler();
            };

            _IdentGeneralServices = new APISendWrapper(true);
            _IdentGeneralServices.ErrorEvent += ErrorEventHandler;
            _IdentGeneralServices.ServiceEndedEvent += ServiceEndedEventHandler;

            _ReadIdentificationOutput = new ReadIdentificationOutput();
            _ReadIdentificationOutput.ErrorEvent += ErrorEventHandler;
            _ReadIdentificationOutput.OutputReceivedEndedEvent += OutputReceivedEndedEventHandler;

            try
            {
                List<string> preidenmsgs = BuildPreIdentCommandsList.Generate(p);

                // Raised only after the commands were built. The amplitude is rounded up, so 2.1
                // is reported as 3 and 3.0 stays 3.
                OnStartFreq?.Invoke(_Params.CurrTableItem.Frequency, (int)Math.Ceiling(_Params.CurrTableItem.Amplitude));

                _SendPreIdentification.Send(preidenmsgs);
            }

            catch (Exception e)
            {
                string errMsg = Local.Format(Local.RunIdentificationCycle_ErrorInitiatingData, e.Message);

                ModalDialogHandler.Instance.Show(DI_Str.IdentStrL, Local.Format(Local.RunIdentificationCycle_ContactSupport, errMsg, CommonStrings.ContactForSupport), EDialogTheme.Accent);

                ErrorEventHandler(this, new SimpleEvent_EventArgs(Local.Format(Local.RunIdentificationCycle_FailedPreIdentification, errMsg)));
            }
        }

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            ErrorEvent?.Invoke(this, e);
        }

        private void SendPreIdentificationEndedEventHandler()
        {
            if (!_IsStopped)
            {
                _IdentGeneralServices.SendMessage("A", _RecResolver.RecStart);
            }
        }

        private void ServiceEndedEventHandler(object sender, SyvaZoEventArgs e)
        {
            // After Stop only the motor-off acknowledgement matters: it still raises OnDoneFreq so
            // the caller learns the frequency ended. All other replies are ignored.
            if (_IsStopped)
            {
                if (e.MsgSent.Contains("MotorOn=0"))
                {
                    OnDoneFreq?.Invoke(this, new SingleFrequencyRunEndEvent_Args(_Params.CurrTableItem, _ReadIdentificationOutput));
                }

                return;
            }

            // Branches are tested in this order with substring matches, so the first text the sent
            // message contains wins. A new waiter is made per recording; its errors are shown to
            // the operator and raised as ErrorEvent.
            if (e.MsgSent.Contains(_RecResolver.RecStart))
            {
                _WaitForRecordingToEnd = new WaitForRecordingToEnd(1);

                _WaitForRecordingToEnd.ErrorEvent += err =>
                {
                    ModalDialogHandler.Instance.Show(DI_Str.IdentStrL, err + "\n" + CommonStrings.ContactForSupport, EDialogTheme.Accent);
                    ErrorEventHandler(this, new SimpleEvent_EventArgs(err));
                };

                _WaitForRecordingToEnd.RecordingEndedEvent += RecordingEndedEventHandler;

                _WaitForRecordingToEnd.Start();
            }

            else if (e.MsgSent.Contains("MotorOn=0"))
            {
                GetConFlt();
            }

            else if (e.MsgSent.Contains("ConFlt"))
            {
                // A real fault stops the chain here without CalcIden; a zero or automation-fixable
                // code lets it continue.
                if (IsConFltFault(e.MsgReceived))
                {
                    return;
                }

                _IdentGeneralServices.SendMessage(_Params.Axis, "CalcIden");
            }

            else if (e.MsgSent.Contains("CalcIden"))
            {
                _ReadIdentificationOutput.Start(_Params);
            }
        }

        private void GetConFlt()
        {
            _IdentGeneralServices.SendMessage(_Params.Axis, "ConFlt");
        }

        /// <summary>
        /// Stops and drops the waiter so it reports nothing more. With AdditiveInject the motor is
        /// left on and the fault is queried at once; otherwise the motor-off acknowledgement
        /// triggers that query.
        /// </summary>
        private void RecordingEndedEventHandler(string state)
        {
            if (_IsStopped)
            {
                return;
            }

            if (_WaitForRecordingToEnd != null)
            {
                _WaitForRecordingToEnd.Stop();
                _WaitForRecordingToEnd = null;
            }

            if (_Params.AdditiveInject)
            {
                GetConFlt();
                return;
            }

            _IdentGeneralServices.SendMessage(_Params.Axis, "MotorOn=0");
        }

        private bool IsConFltFault(string message)
        {
            AutomationFixableConFltError = false;

            // Text that does not parse leaves conFlt at 0, so it counts as no fault.
            int.TryParse(message, out int conFlt);

            if (conFlt == 0)
            {
                // No error

                return false;
            }

            var log = _Params.DebugLog;

            log?.WriteLine($"!!!ConFlt error = {conFlt}");

            // These codes are absorbed only while AutomaticExcitationAmplitudeByResultsQuality is
            // on. Any other nonzero code, or any code when that setting is off, is described and
            // sent to OnConFlt.
            if (_Params.Automations.AutomaticExcitationAmplitudeByResultsQuality)
            {
                if (conFlt == 1019 || conFlt == 1020 || conFlt == 1021 || conFlt == 1013 || conFlt == 1014 || conFlt == 1015 || conFlt == 1016)
                {
                    AutomationFixableConFltError = true;
                    return false;
                }
            }

            string errDesc = ControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(conFlt);

            OnConFlt?.Invoke(errDesc);

            return true;
        }

        private void OutputReceivedEndedEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            if (!_IsStopped)
            {
                // The reader itself is passed as the output data, and FrequencyDiscarded is left
                // false.
                OnDoneFreq?.Invoke(this, new SingleFrequencyRunEndEvent_Args(_Params.CurrTableItem, _ReadIdentificationOutput));
            }
        }

        /// <summary>
        /// Requires Start to have run. The flag is set first so callbacks raised while the helpers
        /// stop are ignored; the motor-off sent last is the one whose acknowledgement reports the
        /// end.
        /// </summary>
        public void Stop()
        {
            _IsStopped = true;

            if (_WaitForRecordingToEnd != null)
            {
                _WaitForRecordingToEnd.Stop();
                _WaitForRecordingToEnd = null;
            }

            _SendPreIdentification.Stop();
            _ReadIdentificationOutput.Stop();

            _IdentGeneralServices.SendMessage(_Params.Axis, "MotorOn=0");
        }
    }
}
