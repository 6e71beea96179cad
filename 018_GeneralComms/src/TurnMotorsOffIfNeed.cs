/*
 * Checks each axis's motor state and, when any motor reports on, can ask the user before turning
 * every axis's motor off. Run first asks the controller for the axis count. Every reply then comes
 * back through ServiceEndedEvent into MessageReceived, which sends the per-axis commands one at a
 * time, each only after the previous reply. The task ends by invoking TaskEndedMotorsOff or
 * TaskEndedMotorsOn.
 */
namespace GeneralComms
{
    using SyvaZo.Services;
    using PCSuiteControls;
    using System;
    using System.Collections.Generic;

    public class TurnMotorsOffIfNeed
    {
        private readonly APISendWrapper _SOM = new APISendWrapper(false);

        // List of all commands 
        private readonly List<string> _MessagesList = new List<string>();

        // Index to progress over all messages 
        private int _MessagesIndex;

        // Number of axes to check 
        private int _NumOfAxes;

        // Used for callback function that we want to invoke at the end
        public Action TaskEndedMotorsOff;

        public Action TaskEndedMotorsOn;

        private string _Caller;

        private bool _IsAskUserConfirmation;

        const string _DefaultMessage = "Some of the motors are enabled.\nWould you like to turn ALL of them off?";

        private string _Message;

        public TurnMotorsOffIfNeed()
        {
            // attach msg received event
            _SOM.ServiceEndedEvent += (sender, args) => { MessageReceived(args); };
        }

        /// <summary>
        /// Stores the options that MessageReceived reads later; the reply to the axis-count query
        /// starts the query pass.
        /// </summary>
        public void Run(string caller
            , bool isAskUserConfirmation
            , string message = _DefaultMessage)
        {
            _Caller = caller;
            _IsAskUserConfirmation = isAskUserConfirmation;
            _Message = message;
            //  Read the number of axes
            _SOM.SendMessage("A", "Identity[16]");
        }

        /// <summary>
        /// Builds one command per axis, lettered upward from 'A', e.g. 3 axes with isTurnOff true
        /// gives "AMotorOn=0", "BMotorOn=0", "CMotorOn=0"; with false each entry is a read query.
        /// </summary>
        private void InitCommandsListAndRun(bool isTurnOff)
        {
            _MessagesList.Clear();
            char axis = 'A';

            for (int i = 0; i < _NumOfAxes; i++)
            {
                _MessagesList.Add($"{axis}" + (isTurnOff ? "MotorOn=0" : "MotorOn"));
                axis++;
            }

            _MessagesIndex = 0;
            SendNexMessage();
        }

        // Helper Method
        private void SendNexMessage()
        {
            // Ends both the query pass with no motor on and the turn-off pass the same way, by
            // invoking TaskEndedMotorsOff.
            if (_MessagesIndex >= _MessagesList.Count)
            {
                TaskEndedMotorsOff?.Invoke();
            }
            else
            {
                _SOM.SendMessageAsIs(_MessagesList[_MessagesIndex]);
            }
        }

        // Command Received
        private void MessageReceived(SyvaZoEventArgs e)
        {
            // Error received
            if (e.IsError)
            {
                // A reply containing "13" ends the task as motors off instead of being reported as
                // an error.
                if (e.MsgReceived.Contains("13"))
                {
                    TaskEndedMotorsOff?.Invoke();
                }
                else
                {
                    Services.HandlerErrorFromController(e, null, false);
                    TaskEndedMotorsOn?.Invoke();
                }
            }
            else if (e.MsgSent == "AIdentity[16]")
            {
                // If parsing fails, _NumOfAxes becomes 0, the list is empty and TaskEndedMotorsOff
                // fires at once.
                _ = int.TryParse(e.MsgReceived, out _NumOfAxes);
                InitCommandsListAndRun(false);
            }
            else if (!e.MsgSent.Contains("=") && (e.MsgReceived == "1"))
            {
                // A motor is on - ask whether to turn all of them off
                if (_IsAskUserConfirmation && !ModalDialogHandler.Instance.Show(_Caller, _Message, EDialogTheme.CustomSecondary, "Yes", "Cancel"))
                {
                    TaskEndedMotorsOn?.Invoke();
                }
                else
                {
                    // The first query reply of "1" stops the query pass, and off commands then go
                    // to every axis.
                    InitCommandsListAndRun(true);
                }
            }
            else
            {
                // Advances past query replies other than "1" and past each off-command reply.
                _MessagesIndex++;
                SendNexMessage();
            }
        }
    }
}
