/*
 * Checks a plant model against the controller's rules, then moves it to or from the controller one
 * text message at a time. Download turns each factor into integer groups, pads them to a fixed
 * table, and queues assignments followed by a report level and a filter recalculation. Upload
 * queues one read per table slot plus the report level. Each reply triggers the next send, until
 * the queue is exhausted and the done callback fires. Both directions share one queue, counter and
 * axis, so starting one run replaces the queue of any run still in progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DesignIdentCommon.ModelComponents;

namespace DesignIdentCommon.Models
{
	internal class ModelUploadDownload
	{
		public Action<string> OnError { get; set; }
		public Action OnDownloadDone { get; set; }
		public Action<List<int>> OnUploadDone { get; set; }

		/// <summary>
		/// The table sent to the controller always has 20 × 4 = 80 integer slots.
		/// </summary>
		public const int MaxComponents = 20;
		public const int GroupSize = 4;
		public const int NAFactor = -1;

		readonly GeneralComms.APISendWrapper _DowloadModel = new GeneralComms.APISendWrapper(true);
		readonly GeneralComms.APISendWrapper _UploadModel = new GeneralComms.APISendWrapper(true);
		readonly List<int> _UlModelData = new List<int>();
		int _MsgCounter;
		readonly List<string> _MsgList = new List<string>();
		string _Axis;

		public ModelUploadDownload()
		{
			_DowloadModel.ServiceEndedEvent += DownloadModelReplyReceived;
			_DowloadModel.ErrorEvent += (s, e) => OnError?.Invoke("Failed downloading: " + e.Message);

			_UploadModel.ServiceEndedEvent += UploadModelReplyReceived;
			_UploadModel.ErrorEvent += (s, e) => OnError?.Invoke("Failed uploading: " + e.Message);
		}

		#region Model Upload/Download To/From Controller

		/// <summary>
		/// Throws ArgumentException on the first broken rule. Each message is a fragment beginning
		/// with "with". Only the first Gain, Integrals and Delay factor is examined.
		/// </summary>
		public static void IsModelValid(List<FactorBase> facts)
		{
			#region Checks

			if (facts.Count > MaxComponents)
				throw new ArgumentException($"with more than {MaxComponents} components");

			var gain = facts.FirstOrDefault(d => d.Type == FactorType.Gain) as FactorGain;
			if (gain == null || gain.Gain == 0)
				throw new ArgumentException("without a non-zero 'Gain' component");

			var integrals = facts.FirstOrDefault(d => d.Type == FactorType.Integrals) as FactorIntegrals;
			if (integrals == null || integrals.Power < 1 || integrals.Power > 2)
				throw new ArgumentException("without 1 or 2 integrals");

			var fdelay = facts.FirstOrDefault(d => d.Type == FactorType.Delay) as FactorDelay;
			if (fdelay == null || fdelay.Delay == 0)
				throw new ArgumentException("without a non-zero 'Delay' component");

			var lowPoles = facts.Where(d => d.Type == FactorType.LowPole).ToList();
			// One integrator needs exactly one low pole in (0, 500] Hz. Two integrators allow
			// none.
			if (integrals.Power == 1)
			{
				if (lowPoles.Count != 1)
					throw new ArgumentException($"with 1 integral and {lowPoles.Count} low poles. (Must have exactly 1 low pole)");
				var lowPole = (FactorLowPole)lowPoles[0];
				if (lowPole.Frequency == 0 || lowPole.Frequency > 500)
					throw new ArgumentException(string.Format("with '{0}' frequency == 0 or > {1} Hz", "Low Pole", 500));
			}
			else if (integrals.Power == 2 && lowPoles.Count > 0)
				throw new ArgumentException("with 2 integrals and a 'Low Pole'. (Must have no low poles)");

			var highPoles = facts.Where(d => d.Type == FactorType.HighPole).ToList();
			if (highPoles.Count > 0)
				throw new ArgumentException("with 'High Pole' components");

			foreach (var fonres in facts.Where(d => d.Type == FactorType.LowPass2OrderFilter).ToList())
				CheckFreqAndDamp("Low Pass", ((FactorLowPass2OrderFilter)fonres).Frequency, ((FactorLowPass2OrderFilter)fonres).Damping);

			foreach (var fonres in facts.Where(d => d.Type == FactorType.Res).ToList())
				CheckFreqAndDamp("Resonance", ((FactorRes)fonres).Frequency, ((FactorRes)fonres).Damping);

			foreach (var fanti in facts.Where(d => d.Type == FactorType.AntiRes).ToList())
				CheckFreqAndDamp("Anti-Resonance", ((FactorAntiRes)fanti).Frequency, ((FactorAntiRes)fanti).Damping);

			#endregion
		}

		/// <summary>
		/// Accepts a frequency up to 5000 Hz and a damping up to 0.98, rejecting exact zeros.
		/// </summary>
		static void CheckFreqAndDamp(string name, double freq, double damp)
		{
			if (freq == 0 || freq > 5000)
				throw new ArgumentException($"with '{name}' frequency == 0 or > {5000} Hz");
			if (damp == 0 || damp > 0.98)
				throw new ArgumentException($"with '{name}' damping == 0 or > {0.98}");
		}


		/// <summary>
		/// Example: 3 factors give 12 integers, and padding adds 68 more NAFactor values. That
		/// yields 80 "PlantModel[n]=v" lines plus two trailing commands, 82 messages in all.
		/// </summary>
		public void DownloadToController(string axis, List<FactorBase> facts, double modelRangeFreq)
		{
			_Axis = axis;
			_MsgList.Clear();

			var lsIntArr = new List<int>();
			foreach (var fact in facts)
				lsIntArr.AddRange(ModelHelper.FactorToCtrlr(fact));
			// Starting at Count+1 and running to 80 inclusive adds exactly 80 - Count entries.
			for (var i = lsIntArr.Count + 1; i <= MaxComponents * GroupSize; i++)
				lsIntArr.Add(NAFactor);

			for (var i = 0; i < lsIntArr.Count; i++)
				_MsgList.Add($"{"PlantModel"}[{i + 1}]={lsIntArr[i]}");

			// Math.Round uses banker's rounding by default, so 2.5 becomes 2.
			_MsgList.Add($"{"UpmRptLevel"}={(int)(Math.Round(modelRangeFreq))}");
			_MsgList.Add("CalcFilters");

			// Only the first message is sent here. DownloadModelReplyReceived sends the rest one
			// per reply.
			_MsgCounter = 0;
			SendNextDlMessage();
		}

		/// <summary>
		/// The finished list passed to OnUploadDone holds 81 values: 80 table slots, then the
		/// report level.
		/// </summary>
		public void UploadFromController(string axis)
		{
			_Axis = axis;
			_UlModelData.Clear();
			_MsgList.Clear();

			for (var i = 0; i < MaxComponents * GroupSize; i++)
				_MsgList.Add($"{"PlantModel"}[{i + 1}]");

			_MsgList.Add("UpmRptLevel");

			_MsgCounter = 0;
			SendNextUlMessage();
		}

		void SendNextDlMessage()
		{
			_DowloadModel.SendMessage(_Axis, _MsgList[_MsgCounter]);
		}

		/// <summary>
		/// Called once per acknowledged message. It advances the shared counter and either sends
		/// the next queued line or reports completion.
		/// </summary>
		void DownloadModelReplyReceived(object sender, SyvaZo.Services.SyvaZoEventArgs e)
		{
			_MsgCounter++;
			if (_MsgCounter < _MsgList.Count)
				SendNextDlMessage();
			else
				OnDownloadDone?.Invoke();
		}

		void SendNextUlMessage()
		{
			_UploadModel.SendMessage(_Axis, _MsgList[_MsgCounter]);
		}

		void UploadModelReplyReceived(object sender, SyvaZo.Services.SyvaZoEventArgs e)
		{
			// Each reply must be an integer. Otherwise Int32.Parse throws inside this handler, and
			// the sequence stops without calling OnUploadDone.
			_UlModelData.Add(Int32.Parse(e.MsgReceived));
			_MsgCounter++;
			if (_MsgCounter < _MsgList.Count)
				SendNextUlMessage();
			else
				OnUploadDone?.Invoke(_UlModelData);
		}

		#endregion
	}
}
