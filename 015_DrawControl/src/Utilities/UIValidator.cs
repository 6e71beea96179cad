/*
 * Checks in three asynchronous steps that the connected controller runs the scheme built here.
 * VerifyUI builds the scheme and asks for the controller's hash, GotCRC compares that hash and
 * requests the current values of the drawn parameters, and DoneDrawParamsUpload compares those
 * values on the UI thread. _ResPPForVerifyUI and _TryingTune carry state between the steps, so
 * VerifyUI must run before the callbacks. TasksRunning stays set from the start until any ending,
 * success or error. When tuning, messages go to dialogs and a match switches to Tune mode;
 * otherwise they go to the info log.
 */
using SyvaZo;
using SyvaZo.Services;
using SyvaZo.Shared;
using DrawControl.Enums;
using DrawControl.Utilities;
using GeneralComms;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using PCSuiteControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using static DrawControl.DCControl;

namespace DrawControl.Utilities
{
    internal class UIValidator
    {
        private ProcessParams? _ResPPForVerifyUI;
        private readonly DCControl _DCControl;
        private readonly APISendWrapper _GetCRC = new(true);
        private readonly BulkSender _DrawParamsUploader = new(true) { SuppressErrorMessage = true };
        private bool _TryingTune;

        public UIValidator(DCControl dcControl)
        {
            _DCControl = dcControl;

            _GetCRC.ServiceEndedEvent += GotCRC;
            _DrawParamsUploader.OnDone += DoneDrawParamsUpload;
        }

        public void VerifyUI(bool tryingTune = false)
        {
            // Only DoneDrawParamsUpload or HandleError clear this flag, so it stays set while
            // replies are pending.
            _DCControl.TasksRunning = true;
            _TryingTune = tryingTune;

            try
            {
                if (CommAPIWrapper.Instance.CurrentConnectionData.CommChannelType == ChannelType.Simulator)
                    throw new Exception(Local.UIValidator_TuneNotSupportedOverSimulator);

                // Kept for the callbacks, which compare the controller against this result.
                _ResPPForVerifyUI = _DCControl.ProcessDCC(true);

                // The reply comes back through ServiceEndedEvent to GotCRC.
                _GetCRC.SendMessageAsIs("AIdentity[61]");
            }
            catch (Exception ex)
            {
                HandleError(ex.Message);
            }
        }

        private void GotCRC(object? sender, SyvaZoEventArgs e)
        {
            try
            {
                if (!int.TryParse(e.MsgReceived, out int recvCRC))
                    throw new Exception(Local.Format(Local.UIValidator_FailedParseCRC, CommonStrings.ContactForSupport));

                // A zero hash is reported as an invalid scheme on the controller, not as a
                // mismatch.
                if (recvCRC == 0)
                    throw new Exception(Local.UIValidator_InvalidDCC);

                if (recvCRC != (int?)_ResPPForVerifyUI?.DCCtoC_result.CHash)
                    throw new Exception(Local.UIValidator_CRCMismatch);

                // Entries have the form name=value and only the names are sent, so "Gain=2.5"
                // sends "Gain"; the replies carry the controller's values.
                var vals = _ResPPForVerifyUI.DCCtoC_result.DrawParamsToDL.Select(s => s.Split('=')[0]).ToList();

                _DrawParamsUploader.Send(vals);
            }
            catch (Exception ex)
            {
                HandleError(ex.Message);
            }
        }

        private void DoneDrawParamsUpload(List<SyvaZoEventArgs> results, string state)
        {
            // Runs on the UI dispatcher because it updates the info region, the mode and dialogs.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, () =>
            {
                try
                {
                    if (!string.IsNullOrEmpty(state))
                        throw new Exception(Local.Format(Local.UIValidator_FailedReadingControllerData, state));

                    var expectedDrawData = _ResPPForVerifyUI.DCCtoC_result.DrawParamsToDL.Select(s => s.Split('=')[1]).ToList();

                    var errFound = false;
                    // Replies are matched to entries by position and compared as parsed doubles
                    // with exact equality, not as text; the first difference stops the loop.
                    for (int i = 0; i < results.Count; i++)
                    {
                        if (!NumbersHelper.TryParseDisplayDouble(expectedDrawData[i], out var expected) ||
                            !NumbersHelper.TryParseDisplayDouble(results[i].MsgReceived, out var actual) ||
                            expected != actual)
                        {
                            errFound = true;
                            break;
                        }
                    }

                    if (errFound)
                    {
                        var msg = Local.UIValidator_ParamsMismatch;

                        if (!_TryingTune)
                            _DCControl.CTRL_InfoRegion.AddItem(msg, DCInfoRegion.LogItemType.Warning);
                        else
                        {
                            // The user can still choose to tune despite the mismatch; Cancel
                            // leaves the mode unchanged.
                            if (ModalDialogHandler.Instance.Show(ToolNameL, msg + Local.UIValidator_TuneWarning, EDialogTheme.modern, Local.Tune, Local.Cancel))
                                _DCControl.CTRL_Status.DCMode = DCModes.Tune;
                        }
                    }
                    else
                    {
                        if (!_TryingTune)
                            _DCControl.CTRL_InfoRegion.AddItem(Local.UIValidator_SchemeMatches, DCInfoRegion.LogItemType.Status);
                        else
                            _DCControl.CTRL_Status.DCMode = DCModes.Tune;
                    }

                    _DCControl.TasksRunning = false;
                }
                catch (Exception ex)
                {
                    HandleError(ex.Message);
                }
            });
        }

        /// <summary>
        /// Every step's failure ends here, so the dialog or log line replaces the normal result and
        /// the busy flag is released.
        /// </summary>
        private void HandleError(string errMsg)
        {
            if (_TryingTune)
                ModalDialogHandler.Instance.Force(ToolNameL, errMsg, EDialogTheme.modern);
            else
                _DCControl.CTRL_InfoRegion.AddItem(errMsg, DCInfoRegion.LogItemType.Info);

            _DCControl.TasksRunning = false;
        }
    }
}
