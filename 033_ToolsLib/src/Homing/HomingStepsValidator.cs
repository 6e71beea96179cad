/*
 * Validates an axis's homing steps and reports the outcome through OnDone: an empty string means
 * success, and anything else is the error message. Start first checks each step's own parameters.
 * If discrete-input checking is requested and a step jogs into a limit or toward the home switch,
 * Start queues DInMode reads for every axis and returns. GotValidationStuff then finishes the
 * check when the bulk read completes. Start stores the axis and steps in fields that the callback
 * reads, so calling Start again before completion replaces them.
 */
using GeneralComms;
using GeneralServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using System.Threading.Tasks;
using QualaTix;
using SyvaZo.Services;
using static SyvaZo.CommAPIWrapper;

namespace ToolsLib.Homing
{
    internal class HomingStepsValidator
    {
        private readonly BulkSender _GetValidStuff = new BulkSender(true);
        public Action<string> OnDone { get; set; }

        public HomingStepsValidator()
        {
            // The handler is subscribed once, here, so every Send made by Start completes in
            // GotValidationStuff.
            _GetValidStuff.OnDone += GotValidationStuff;
        }

        public void Start(string axis, List<HomingStep> homingSteps, bool validateDInMode)
        {
            // These must be set before any read is sent, because the completion callback uses
            // them.
            this._Axis = axis;
            this._HomingSteps = homingSteps;
            try
            {
                // Go over the steps
                string err = "";
                // Failures from all steps are collected rather than stopping at the first. Each is
                // prefixed with its 1-based step number, so a failing third step gives "3:
                // message".
                for (int i = 0; i < homingSteps.Count; i++)
                {
                    try
                    {
                        if (!homingSteps[i].IsStepValid())
                            throw new Exception(homingSteps[i].StepTypeStr);
                    } catch(Exception ex)
                    {
                        err += $"{i + 1}: {ex.Message}\n";
                    }
                }

                if (!string.IsNullOrEmpty(err))
                {
                    // The trailing newline is trimmed so the combined message does not end with an
                    // empty line.
                    throw new Exception(Local.Format(Local.Error_InvalidParametersAtSteps, err.TrimEnd(new char[] { '\n' })));
                }
                if (validateDInMode && (homingSteps.Any(d => d.CBOX_StepType.SelectedIndex == (int)HomingType.JogIntoLimit) || 
                                        homingSteps.Any(d => d.CBOX_StepType.SelectedIndex == (int)HomingType.JogToHomeSwitchChange)))
                {
                    // Get all DInMode values
                    List<string> toSend = new List<string>();
                    for (int axisIdx = 0; axisIdx < IdentityContainer.NumberOfAxes; axisIdx++)
                    {
                        // The loop stops before MaxArrayIndex, so a MaxArrayIndex of 5 queries
                        // indices 1 to 4.
                        for (int index = 1; index < MessagesContainer.GetDataFromMnemonic("DInMode").MaxArrayIndex; index++) // We start from 1 so the hardware won't get confused with a query of 0 which is illegal
                        {
                            // Every axis's DInMode table is read, and GotValidationStuff keeps
                            // only entries whose axis mask includes this axis.
                            toSend.Add($"{SyvaZoAxisHelper.ToAxis(axisIdx)}{"DInMode"}[{index}]");
                        }
                    }
                    _GetValidStuff.Send(toSend);
                }
                else
                {
                    // Done
                    Task.Run(() => { OnDone?.Invoke(""); });
                }
            }
            catch (Exception err)
            {
                Task.Run(() => { OnDone?.Invoke(err.Message); });
            }
        }

        private void GotValidationStuff(List<SyvaZoEventArgs> results, string state)
        {
            try
            {
                // A non-empty state is treated as a failed read, whatever the results hold.
                if (!string.IsNullOrEmpty(state))
                {
                    throw new Exception(Local.Format(Local.FailedReadingDInMode, "DInMode"));
                }
                ushort InputNum = 0, AxisBit = 0;
                bool hasReverseIlsSet = false, hasForwardIlsSet = false, hasHomeSwitchSet = false;
                foreach (SyvaZoEventArgs res in results)
                {
                    // Each reply is parsed into an input number and an axis bitmask. For axis
                    // index 2, an entry counts only if its mask has bit value 4 set.
                    CommonStrings.ParseADInMode(int.Parse(res.MsgReceived), ref InputNum, ref AxisBit);
                    if ((AxisBit & (1 << SyvaZoAxisHelper.ToAxisIdx(_Axis))) != 0)
                    {
                        // Need to check
                        if (InputNum == 9) // RLS
                        {
                            hasReverseIlsSet = true;
                        }
                        else if (InputNum == 10) // FLS
                        {
                            hasForwardIlsSet = true;
                        }
                        else if (InputNum == 21) // HomeSw
                        {
                            hasHomeSwitchSet = true;
                        }
                    }
                }
                foreach (HomingStep step in _HomingSteps)
                {
                    int stepType = 0, speed = 0;
                    // StepType and the speed parameter are read on the control's dispatcher
                    // thread, because this callback is not guaranteed to run on it.
                    step.SITB_Param_1.Dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() =>
                    {
                        stepType = step.CBOX_StepType.SelectedIndex;
                        speed = step.SITB_Param_1.Value;
                    }));

                    if (stepType == (int)HomingType.JogIntoLimit)
                    {
                        // The speed's sign picks the limit: negative speed needs RLS and positive
                        // needs FLS, while zero checks neither.
                        if (speed < 0 && !hasReverseIlsSet)
                        {
                            throw new Exception(Local.Format(Local.ReverseJogIntoLimitNotSet, Local.HomingStep_JogIntoLimit, Local.RLS, Local.DiscreteInputs));
                        }
                        if (speed > 0 && !hasForwardIlsSet)
                        {
                            throw new Exception(Local.Format(Local.ForwardJogIntoLimitNotSet, Local.HomingStep_JogIntoLimit, Local.FLS, Local.DiscreteInputs));
                        }
                    }
                    if (stepType == (int)HomingType.JogToHomeSwitchChange && !hasHomeSwitchSet)
                    {
                        throw new Exception(Local.Format(Local.JogToHomeSwitchNotSet, Local.HomingStep_JogToHomeSwitchChange, Local.HomeSwitch, Local.DiscreteInputs));
                    }
                }
                // Unlike Start, this path raises OnDone directly on the callback's own thread.
                OnDone?.Invoke("");
            }
            catch (Exception err)
            {
                OnDone?.Invoke(err.Message);
            }
        }

        private string _Axis;
        private List<HomingStep> _HomingSteps;
    }
}
