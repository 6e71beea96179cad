/*
 * Queries the ParamAbout limits of one or more parameter mnemonics on an axis, one request at a
 * time, and hands back one ParamAboutData per mnemonic through OnDone. Get resolves every mnemonic
 * up front; GetNext and QueryNext then walk _Idx through the list. Unknown or non-dynamic entries
 * are recorded without a request, and each reply lands in GotParamAbout, which advances the walk.
 * When IsCiMaster is false or no ParamAbout message exists, every entry is answered at once with
 * that state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo.Services;

namespace GeneralComms
{
	public class GetParamAboutData
	{
		private readonly APISendWrapper _GetParamAbout = new APISendWrapper(false);
		private string _Axis;
		private int _Idx;
		private List<MessageData> _PDatas;
		private List<ParamAboutData> _PAboutDatas;

		private const string ParamAbout = "ParamAbout";

		public Action<List<ParamAboutData>> OnDone { get; set; }

		public GetParamAboutData()
		{
			_GetParamAbout.ServiceEndedEvent += GotParamAbout;
		}

		public void Get(string axis, string parameter)
		{
			Get(axis, new List<string> {parameter});
		}

		public void Get(string axis, List<string> parameters)
		{
			// An unknown mnemonic leaves null in the list; GetNext records it as InvalidMnemonic.
			_PDatas = parameters.Select(d => SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(d)).ToList();
			if (!SyvaZo.CommAPIWrapper.IdentityContainer.IsCiMaster || SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(ParamAbout) == null)
			{
				var state = !SyvaZo.CommAPIWrapper.IdentityContainer.IsCiMaster ? ParamAboutData.QueryState.NotMaster : ParamAboutData.QueryState.NotSupported;
				var datas = _PDatas.Select(d => new ParamAboutData(d, state)).ToList();
				
				OnDone?.Invoke(datas);
				return;
			}
			_Axis = axis;
			_Idx = 0;

			_PAboutDatas = new List<ParamAboutData>();
			GetNext();
		}

		private void GetNext()
		{
			if (_PDatas[_Idx] == null)
			{
				_PAboutDatas.Add(new ParamAboutData(null, ParamAboutData.QueryState.InvalidMnemonic));
				QueryNext();
				return;
			}

			if (!_PDatas[_Idx].IsDynamicPtr)
			{
				_PAboutDatas.Add(new ParamAboutData(_PDatas[_Idx], ParamAboutData.QueryState.NotDynamic));
				QueryNext();
				return;
			}

			// Sends the parameter's CAN code as the argument; for example, code 123 gives
			// "ParamAbout,123".
			var cmd = _PDatas[_Idx]?.CANCode ?? -1;
			_GetParamAbout.SendMessage(_Axis, $"{ParamAbout},{cmd}");
		}

		private void GotParamAbout(object sender, SyvaZoEventArgs e)
		{
			_PAboutDatas.Add(new ParamAboutData(_PDatas[_Idx], e));
			QueryNext();
		}

		private void QueryNext()
		{
			// The callback fires only after the last entry, with results in the same order as the
			// requested mnemonics.
			if (++_Idx == _PDatas.Count)
			{
				OnDone?.Invoke(_PAboutDatas);
			}
			else
				GetNext();
		}
	}
}
