/*
 * Sends a list of raw commands one after another, each only after the previous reply. Each command
 * is reported before it is sent and each reply after it arrives. Send is ignored while a run is
 * active. Stop clears the flag, so the reply in flight is dropped and no further command goes out.
 * An error reply ends the run through OnError, and reaching the end raises OnSendEnded.
 */
using System;
using System.Collections.Generic;
using SyvaZo;
using SyvaZo.Services;

namespace GeneralComms
{
	public class SequentialSender
	{
		private readonly APISendWrapper _SendCommand = new APISendWrapper(false);
		private List<string> _Commands;
		private bool _InProgress;

		/// <summary>
		/// Index of the command awaiting its reply; after an error it still points at the failed
		/// command.
		/// </summary>
		public int CurrentIdx { get; private set; }

		public Action<string> OnError { get; set; }
		public Action<string> OnBeforeSendNextCommand { get; set; }
		public Action<SyvaZoEventArgs> OnReplyReceived { get; set; }
		public Action OnSendEnded { get; set; }

		public SequentialSender()
		{
			_SendCommand.ServiceEndedEvent += (sender, args) => MessageReceived(args);
		}

		public void Send(List<string> commandsList)
		{
			if (_InProgress)
				return;
			_InProgress = true;
			_Commands = commandsList;
			CurrentIdx = 0;

			SendNextCommand();
		}
		
		public void Stop()
		{
			_InProgress = false;
		}

		private void SendNextCommand()
		{
			if (!_InProgress)
				return;

			// An empty list ends at once, with OnSendEnded and no commands sent.
			if (CurrentIdx >= _Commands.Count)
			{
				_InProgress = false;
				OnSendEnded?.Invoke();
				return;
			}

			var command = _Commands[CurrentIdx];

			OnBeforeSendNextCommand?.Invoke(command);
			_SendCommand.SendMessageAsIs(command);
		}

		private void MessageReceived(SyvaZoEventArgs e)
		{
			if (!_InProgress)
				return;

			if (e.IsError)
			{
				_InProgress = false;
				OnError?.Invoke(CommAPIWrapper.GetFormattedErrorText(e));
				
				return;
			}

			OnReplyReceived?.Invoke(e);

			// Advances only after a good reply, so the callbacks see commands strictly in list
			// order.
			CurrentIdx++;
			SendNextCommand();
		}
	}
}
