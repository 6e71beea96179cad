/*
 * Connects the move buttons to absolute and relative point-to-point motions on Axis. Speed,
 * acceleration and smoothing come from CommonCommands; targets, distance and repeat wait come from
 * MoveParams. A button press checks the inputs, disables the parent control and starts
 * MoveAbsolute or MoveRelative. When that reports the motion has started, the parent is re-enabled
 * on its UI thread and the input fields return to normal foreground. If the controller has a
 * TARGETS mnemonic, the target commands are downloaded before OnMotionStarted is raised. Errors
 * re-enable the parent and are passed on through ErrorEvent.
 */
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;
using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MotionLib.PTP
{
    public class PtpMotionHandler
    {
        #region Props
        public Action OnMotionStarted { get; set; }
        public event SimpleEvent ErrorEvent;
        /// <summary>
        /// Must be set before a button is pressed, since it is passed both to the motion and to the
        /// targets download.
        /// </summary>
        public string Axis { get; set; }
        #endregion

        #region Private
        private readonly UserControl _Parent;
        private readonly CommonCommands _CommonCommands;
        private readonly MoveParams _MoveParams;
        
        private readonly MoveAbsolute _MoveAbsolute = new MoveAbsolute();
        private readonly MoveRelative _MoveRelative = new MoveRelative();
        private readonly DataControlsDL _TargetsDownloader = new DataControlsDL();
        #endregion
        #region Constructor
        public PtpMotionHandler(CommonCommands commonCommands, MoveButtonsView moveButtons, MoveParams moveParams, UserControl parent)
        {
            _Parent = parent;
            _CommonCommands = commonCommands;
            _MoveParams = moveParams;

            _MoveAbsolute.OnMotionStarted += MotionStartEndedHandler;
            _MoveAbsolute.ErrorEvent += ErrorEventHandler;

            _MoveRelative.OnMotionStarted += MotionStartEndedHandler;
            _MoveRelative.ErrorEvent += ErrorEventHandler;

            // Reached only when targets are downloaded after motion start. A download failure is
            // reported like any other error.
            _TargetsDownloader.OnDone += (string err) =>
            {
                if (!string.IsNullOrEmpty(err))
                {
                    ErrorEventHandler(this, new SimpleEvent_EventArgs(err));
                }
                else
                {
                    OnMotionStarted?.Invoke();
                }
            };

            moveButtons.OnAbsolute += MoveAbsolute;
            moveButtons.OnRelative += MoveRelative;
        }
        #endregion

        #region UIEvents
        private void MoveAbsolute(int targetNumber, bool isRepetitive)
        {
            // The input is rejected before the parent is disabled, so the panel stays usable after
            // the warning.
            if (_CommonCommands.SITB_Speed.Value == 0)
            {
                ModalDialogHandler.Instance.Show("Point to Point", $"Can’t perform motion at zero speed.", EDialogTheme.ColorYellow);
                return;
            }
            _Parent.IsEnabled = false;
            // Target number 1 selects the first target field, and any other number selects the
            // second.
            _MoveAbsolute.Start(Axis, targetNumber == 1 ? _MoveParams.SITB_Target1.Value : _MoveParams.SITB_Target2.Value, isRepetitive ? EMotionMode.PTP_Rep : EMotionMode.PTP, _CommonCommands.SITB_Accel.Value, _CommonCommands.SITB_Decel.Value, 
                _CommonCommands.SITB_AccelFact.Value, _CommonCommands.SITB_EmrgDec.Value, _CommonCommands.SITB_Speed.Value, _CommonCommands.SmoothValue, _MoveParams.SITB_WaitBetweenRep.Value);
        }
        private void MoveRelative(bool isForward, bool isRepetitive)
        {
            if (_MoveParams.SITB_RelDistance.Value == 0)
            {
                ModalDialogHandler.Instance.Show("Point to Point", $"Can’t perform relative motion of zero distance.", EDialogTheme.ColorYellow);
                return;
            }
            if (_CommonCommands.SITB_Speed.Value == 0)
            {
                ModalDialogHandler.Instance.Show("Point to Point", $"Can’t perform motion at zero speed.", EDialogTheme.ColorYellow);
                return;
            }
            // Because && binds before ||, the sign flips whenever it disagrees with the direction.
            // For example, a distance of 5 with the back button becomes -5, and the flipped value
            // is written back to the input field.
            if (isForward && _MoveParams.SITB_RelDistance.Value < 0 || !isForward && _MoveParams.SITB_RelDistance.Value > 0)
            {
                _MoveParams.SITB_RelDistance.Value *= -1;
            }
                
            _Parent.IsEnabled = false;
            _MoveRelative.Start(Axis, _MoveParams.SITB_RelDistance.Value,
                isRepetitive ? EMotionMode.PTP_Rep : EMotionMode.PTP,
                _CommonCommands.SITB_Accel.Value,
                _CommonCommands.SITB_Decel.Value,
                _CommonCommands.SITB_AccelFact.Value,
                _CommonCommands.SITB_EmrgDec.Value,
                _CommonCommands.SITB_Speed.Value,
                _CommonCommands.SmoothValue,
                _MoveParams.SITB_WaitBetweenRep.Value);
        }
        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            // Dispatcher.Invoke runs the re-enable synchronously on the parent's UI thread,
            // whichever thread raised the error.
            _Parent.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { _Parent.IsEnabled = true; }));
            ErrorEvent?.Invoke(sender, e);
        }

        #endregion

        #region Helpers            
        private void MotionStartEndedHandler(bool isWithJerk)
        {
            _Parent.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                _Parent.IsEnabled = true;
                _CommonCommands.SITB_Accel.SetNormalForeground();
                _CommonCommands.SITB_Decel.SetNormalForeground();
                _CommonCommands.SITB_Speed.SetNormalForeground();
                _CommonCommands.SITB_EmrgDec.SetNormalForeground();
                _CommonCommands.SITB_AccelFact.SetNormalForeground();
                // The smooth field's foreground is reset only when the motion used jerk.
                if (isWithJerk)
                    _CommonCommands.SetSmoothFG(false);

                _MoveParams.SITB_RelDistance.SetNormalForeground();
                _MoveParams.SITB_WaitBetweenRep.SetNormalForeground();
            }));
            // The lookup uses the upper-case mnemonic. When the controller has no such entry, the
            // download is skipped and OnMotionStarted fires at once.
            if (SyvaZo.CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey("Targets".ToUpper()))
                _TargetsDownloader.StartDownloading(_MoveParams.TargetsCommands, Axis);
            else
                OnMotionStarted?.Invoke();
        }
        #endregion
    }
}
