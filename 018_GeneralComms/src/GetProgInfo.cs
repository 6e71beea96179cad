/*
 * Reads the program info text from axis A in two steps: first ProgStat[1], then ProgInfo unless
 * the status reply is -1. An error reply at either step ends the chain through OnError with a
 * readable description. Otherwise OnDone receives the ProgInfo reply, or an empty string when no
 * program is loaded.
 */
using System;
using SyvaZo.Services;

namespace GeneralComms
{
	public class GetProgInfo
	{
		private readonly APISendWrapper _GetProgStat = new APISendWrapper(false);
		private readonly APISendWrapper _GetProgInfo = new APISendWrapper(false);

		public Action<string> OnError { get; set; }
		public Action<string> OnDone { get; set; }

		public GetProgInfo()
		{
			_GetProgStat.ServiceEndedEvent += GotProgStat;
			_GetProgInfo.ServiceEndedEvent += GotProgInfo;
		}

		public void Get()
		{
			_GetProgStat.SendMessage("A", "ProgStat[1]");
		}

		private void GotProgStat(object sender, SyvaZoEventArgs e)
		{
			if (e.IsError)
			{
				OnError?.Invoke(ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e));
				return;
			}

			if (e.MsgReceived == "-1")
			{
				//program not loaded; return empty string
				OnDone?.Invoke("");
				return;
			}

			// The second request goes out only after the status check passes; its reply arrives in
			// GotProgInfo.
			_GetProgInfo.SendMessage("A", "ProgInfo");
		}

		private void GotProgInfo(object sender, SyvaZoEventArgs e)
		{
			if (e.IsError)
			{
				OnError?.Invoke(ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e));
				return;
			}

			OnDone?.Invoke(e.MsgReceived);
		}
	}
}
