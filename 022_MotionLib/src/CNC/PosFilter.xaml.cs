/*
 * Edits one position filter definition, either the vector filter or the filter of the CNC group in
 * CNCGroup, and the mnemonic names follow that choice. Uploading takes two steps. StartUploading
 * asks for the filter type, and ContinueUploading applies the reply to the type combo, which
 * rebuilds the parameter boxes, and then reads the enable flag and those parameters through the
 * uploader. _IsUploading, cleared when the uploader finishes or the type query fails, keeps
 * uploaded values from being marked as user edits. Download, snapshot and Bode-plot code all use
 * element 1 for the type and elements 2 up to MaxArrayIndex for parameters.
 */
using GeneralComms;
using MotionLib.CNC;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;
using static PCSuiteCommons.Commons;
using SyvaZo;
using static PCSuiteCommons.CustomControls.SmartTextBox;
using static PCSuiteCommons.CustomControls.SmartDoubleTextBox;
using PCSuiteCommons.CustomControls;
using SyvaZo.Services;
using System.Linq;
using Charter;
using System.Windows;
using static PCSuiteCommons.CustomControls.SmartIntTextBox;
using System.Windows.Media;
using static GeneralComms.FilterCommon;


namespace MotionLib.CNC
{
	/// <summary>
	/// Interaction logic for PosFilter.xaml
	/// </summary>
	public partial class PosFilter : UserControl, GeneralComms.ISnapshotPage
	{
		public const string VecPosFDef = "VecPosFDef";

		/// <summary>
		/// AddParameter indexes these four labels by parameter position, so a filter definition can
		/// label up to four parameters.
		/// </summary>
		private readonly List<TextBlock> _ParamLabels;
		/// <summary>
		/// Supplies a zero-valued control for the padding entries built in GetParamsToDownload.
		/// </summary>
		private readonly MsgToControlArgs _DummyArgs;
		private readonly bool _IsForVector;
		private bool _IsUploading;
		private string _Axis;
		private char _CNCGroup = 'A';


		public bool DataChanged { get; set; }
		internal char CNCGroup
		{
			get => _CNCGroup;
			set
			{
				_CNCGroup = value;
				CBOX_Type.ToolTip = string.Format("CNC{0}PosFDef[1];", value);
			}
		}
		private string PosFDef
		{
			get
			{
				if (_IsForVector)
				{
					return VecPosFDef;
				}
				return string.Format("CNC{0}PosFDef", CNCGroup);
			}
		}
		private string PosFOn
		{
			get
			{
				if (_IsForVector)
				{
					return "VecPosFOn";
				}
				return string.Format("CNC{0}PosFOn", CNCGroup);
			}
		}

		private string PosFDefTT(int offset)
		{
			return string.Format("{0}[{1}];", PosFDef, offset);
		}
		public PosFilter(bool isForVector)
		{
			InitializeComponent();
			_IsForVector = isForVector;

			if (_IsForVector)
			{
				TBLOCK_Label.Text = "Vector Position Filter:";
			}
			_DummyArgs = new MsgToControlArgs("", new SmartIntTextBox() { Value = 0 });
			_ParamLabels = new() { TBLOCK_Param_1_Label, TBLOCK_Param_2_Label, TBLOCK_Param_3_Label, TBLOCK_Param_4_Label };



			// The type reply drives the rest of the upload; either the uploader finishing or the
			// type query failing ends the upload state.
			_TypeSOM.ServiceEndedEvent += ContinueUploading;
			_TypeSOM.ErrorEvent += (s, e) =>
			{
				_IsUploading = false;
			};
			_Uploader.OnDone += (_) =>
			{
				_IsUploading = false;
			};
			CHECKB_UseAndIdx.Checked += (s, e) =>
			{
				OnDataChanged(CHECKB_UseAndIdx);
			};
			CHECKB_UseAndIdx.Unchecked += (s, e) =>
			{
				OnDataChanged(CHECKB_UseAndIdx);
			};
			InitTypeCombo(CBOX_Type);
			CBOX_Type.ToolTip = PosFDefTT(1);
			CBOX_Type.SelectionChanged += CBOX_Type_OnSelectionChanged;
		}

		private readonly List<SmartTextBox> _Parameters = new();
		private readonly List<MsgToControlArgs> _ParamsArgs = new();

		private readonly APISendWrapper _TypeSOM = new(true);
		private readonly DataControlsUL _Uploader = new();

		private readonly Thickness _ParamMargin = new(5, 0, 0, 0);

        public void StartUploading(string axis)
		{
			_Axis = axis;
			_IsUploading = true;
			_TypeSOM.SendMessage(axis, PosFDef + "[1]");
		}


		public List<MsgToControlArgs> GetParamsToDownload()
		{
			var ls = new List<MsgToControlArgs>();
			ls.Add(new MsgToControlArgs(PosFOn, CHECKB_UseAndIdx));
			ls.Add(new MsgToControlArgs(PosFDef + "[1]", CBOX_Type));
			var md = CommAPIWrapper.Instance.MessagesContainer.GetDataFromMnemonic(PosFDef);
			// Elements 2 through MaxArrayIndex are always sent. Example: MaxArrayIndex 6 with a
			// three-parameter filter sends indices 2 to 4 from the boxes and 5 to 6 as zeros.
			for (int i = 0; i < md.MaxArrayIndex - 1; i++)
			{
				// Each padded entry gets its own argument on the dummy box, so each keeps its own
				// index.
				var arg = i < _Parameters.Count ? _ParamsArgs[i] : new MsgToControlArgs("", _DummyArgs.UiControl);
				arg.SetMessage(string.Format("{0}[{1}]", PosFDef, 2 + i));
				ls.Add(arg);
			}
			// Building the download list counts as applying the edits, so the change marks are
			// cleared here.
			ClearChangedStatus();
			return ls;
		}



		public void AppendSnapshotParams(SnapshotParams p)
		{
			var mns = new List<string>() { PosFOn };
			var md = CommAPIWrapper.Instance.MessagesContainer.GetDataFromMnemonic(PosFDef);
			// Snapshots take every element from 1 through MaxArrayIndex, whatever the filter type.
			for (int i = 1; i <= md.MaxArrayIndex; i++)
			{
				mns.Add(string.Format("{0}[{1}]", PosFDef, i));
			}
			p.AppendParams(mns);
		}


		private List<double> GetFiltDefParams(bool isScalePercents)
		{
			var ls = new List<double>();
			var md = CommAPIWrapper.Instance.MessagesContainer.GetDataFromMnemonic(PosFDef);
			// The combo index is the filter type, matching element 1 of the definition.
			ls.Add(CBOX_Type.SelectedIndex);
			for (int i = 0; i < md.MaxArrayIndex - 1; i++)
			{
				if (i < _Parameters.Count)
				{
					var p = _Parameters[i].GetDoubleValue();
					// Percent parameters are entered as whole percents, so 50 becomes 0.5 when
					// scaling is requested; the "percents" tag is the Name set in AddParameter.
					if (isScalePercents && _Parameters[i].Name == "percents")
					{
						p /= 100;
					}
					ls.Add(p);
				}
				else
				{
					ls.Add(0);
				}
			}
			return ls;
		}





		// ***** UI Events *****
		private void CBOX_Type_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The boxes, their message arguments and the labels are rebuilt from scratch, so
			// _Parameters, _ParamsArgs and _ParamLabels stay aligned by index.
			SP_Parameters.Children.Clear();
			_Parameters.Clear();
			_ParamsArgs.Clear();
			foreach(var tb in _ParamLabels)
			{
				tb.Text = "";
			}

			// A type index with no definition leaves the filter with no parameter boxes.
			if (FiltersDefs.ContainsKey(CBOX_Type.SelectedIndex))
			{
				var fd = FiltersDefs[CBOX_Type.SelectedIndex];

				for (int i = 0; i < fd.Params.Count; i++)
				{
					AddParameter(i, fd.Params[i]);
				}
			}
			OnDataChanged(CBOX_Type);
		}

		private void AddParameter(int idx, FilterParam fp)
		{
			_ParamLabels[idx].Text = fp.Label + " " + fp.Units;
			SmartTextBox tb;
			// A null Factor means integer input; otherwise the box takes doubles and the Factor
			// travels with the message argument.
			if (fp.Factor == null)
			{
				var si = new SmartIntTextBox()
				{
					IsPosOnly = fp.IsPosOnly,
					Width = 70,
					Margin = _ParamMargin,
				};
				si.DataChangedEvent += (SmartIntTextBox _) => { OnDataChanged(null); };
				tb = si;
			}
			else
			{
				var sd = new SmartDoubleTextBox()
				{
					IsPosOnly = fp.IsPosOnly,
					Width = 70,
					Margin = _ParamMargin,
				};
				sd.DataChangedEvent += (SmartDoubleTextBox _) => { OnDataChanged(null); };
				tb = sd;
			}
			tb.ToolTip = PosFDefTT(2 + idx);

			if (fp.Units == "[%]")
			{
				tb.Name = "percents";
			}

			SP_Parameters.Children.Add(tb);
			_Parameters.Add(tb);
			_ParamsArgs.Add(new MsgToControlArgs("", tb) { Factor = fp.Factor });
		}



		// ***** Communication *****
		private void ContinueUploading(object sender, SyvaZoEventArgs args)
		{
			// A reply that does not parse gives 0, which selects the first type.
			_ = int.TryParse(args.MsgReceived, out int filterType);
			// Dispatcher.Invoke runs synchronously, so the selection change has already rebuilt
			// _Parameters before the loop below reads it.
			this.Dispatcher.Invoke(DispatcherPriority.Normal,
				(Action)(() =>
				{
					CBOX_Type.SelectedIndex = filterType;
					CBOX_Type.Foreground = CLR_TextBlack;
				}));

			
			var ls = new List<MsgToControlArgs>();
			ls.Add(new MsgToControlArgs(PosFOn, CHECKB_UseAndIdx));
			for (int i = 0; i < _Parameters.Count; i++)
			{
				_ParamsArgs[i].SetMessage(string.Format("{0}[{1}]", PosFDef, 2 + i));
				ls.Add(_ParamsArgs[i]);
			}
			_Uploader.StartUploading(ls, _Axis);
		}



		// ***** UI *****
		private void OnDataChanged(Control control)
		{
			// Changes caused by uploading are not user edits, so they neither colour controls nor
			// set DataChanged.
			if (_IsUploading)
			{
				return;
			}
			if (control is CheckBox)
			{
				control.Background = CLR_Blue;
			}
			else if (control is ComboBox)
			{
				control.Foreground = CLR_Blue;
			}
			DataChanged = true;
		}
		private void ClearChangedStatus()
		{
			CHECKB_UseAndIdx.Background = Brushes.White;
			CBOX_Type.Foreground = Brushes.Black;
			
			foreach(var pr in _Parameters)
			{
				pr.SetNormalForeground();
			}
			DataChanged = false;
		}




		// Bode plot

		private void BTN_Bode_Click(object sender, RoutedEventArgs e)
		{
			// The chart uses the values currently entered, with percents scaled to fractions.
			var ls = GetFiltDefParams(true);
			ModalFilterChart.ShowFilterChartNoScale((_IsForVector ? "Vector" : string.Format("CNC{0}",CNCGroup)) + " Position Filter", ls);
		}

	}
}
