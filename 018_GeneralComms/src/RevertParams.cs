/*
 * Saves a set of parameter values and later writes them back. Read sends each parameter, prefixed
 * with the axis, as a query through the BulkSender, and the first successful completion stores the
 * replies. Revert then sends each stored query as "sent=received": a query "AP1" answered "5" is
 * written back as "AP1=5". DoneSending tells the two phases apart by whether results are already
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo.Services;

namespace GeneralComms
{
	public class RevertParams
	{
		private List<SyvaZoEventArgs> _Results;

		private readonly BulkSender _Sender;

		public Action OnDoneRead { get; set; }
		public Action OnDoneWrite { get; set; }
		public Action<string> OnError { get; set;}

		public RevertParams() : this(true) { }

		/// <summary>
		/// isNotifyOnFault false leaves a failed read or write to the caller's OnError, without the
		/// sender's own error dialog.
		/// </summary>
		public RevertParams(bool isNotifyOnFault)
		{
			_Sender = new BulkSender(true, isNotifyOnFault);
			_Sender.OnDone += DoneSending;
		}

		public void Read(string axis, List<string> parameters)
		{
			// Clearing the stored results makes the next successful completion count as a read
			// rather than a write.
			_Results = null;
			_Sender.Send(parameters.Select(d => axis + d).ToList());
		}

		public void Revert()
		{
			// With nothing stored, for example after a failed read, Revert reports completion
			// without sending anything.
			if (_Results != null)
			{
				_Sender.Send(_Results.Select(d => d.MsgSent + "=" + d.MsgReceived).ToList());
			}
			else
				OnDoneWrite?.Invoke();
		}

		private void DoneSending(List<SyvaZoEventArgs> results, string state)
		{
			// A non-empty state is a failure; the results are dropped, so a failed read leaves
			// _Results null.
			if (!string.IsNullOrEmpty(state))
			{
				OnError?.Invoke(state);
				return;
			}

			if (_Results == null)
			{
				_Results = results;

				OnDoneRead?.Invoke();

				return;
			}

			OnDoneWrite?.Invoke();
		}
	}
}
