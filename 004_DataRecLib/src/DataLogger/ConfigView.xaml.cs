/*
 * Edits a data logger setup of a gap value, a FIFO-full mode and eight groups of five parameter
 * slots each. Connect stores the sampling rate, sets tooltips, binds the selection model and
 * groups to the axis, and then reads current values by sending the command names in _Commands and
 * parsing each reply as an integer. Apply builds name=value commands in that same order from the
 * controls. Save and load move the setup through an XML file, turning numeric codes into parameter
 * text and back. DataChanged is raised by any edit and cleared after a successful read or write.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using PCSuiteControls.ParameterSelection;

namespace DataRecLib.DataLogger
{
	public partial class ConfigView
	{
		/// <summary>
		/// Receives error and warning text from the groups, the write-back and the file save and
		/// load.
		/// </summary>
		public Action<string> OnError { get; set; }
		/// <summary>
		/// Called with false when a transfer starts; the read completion calls it with true on
		/// success and on failure.
		/// </summary>
		public Action<bool> SetEnabled { get; set; }
		public Action<bool> DownloadEnded { get; set; }

		/// <summary>
		/// Set by a mode selection change or any group edit; reset only by ClearDataChanged.
		/// </summary>
		public bool DataChanged { get; private set; }

		private string _Axis;
		/// <summary>
		/// The setter pushes the axis to the selection model and to every group, so all of them
		/// build parameters for the same axis.
		/// </summary>
		public string Axis
		{
			get { return _Axis; }
			set
			{
				_Axis = value;
				_ParamSelectM.CurrentAxis = value;
				foreach(var g in _Groups)
				{
					g.Axis = value;
				}
			}
		}
		public ParameterSelectionVM ParamsSelectionVM { get; }

		/// <summary>
		/// Kept as double so the division in SamplesToMsec is not integer division; at a rate of
		/// 16000 it gives 16 / 16000 * 1000 = 1.0 msec.
		/// </summary>
		private const double CountsPerGroup = 16;
		/// <summary>
		/// Static, so it is shared by every view and set in Connect; while it is still zero the
		/// double division yields infinity rather than throwing.
		/// </summary>
		private static int _SamplingRate;

		private readonly ParameterSelectionM _ParamSelectM = new ParameterSelectionM("Selection:", false){IsSetModifiedFG = false};
		private readonly MnemonicHelper _MH = new MnemonicHelper();
		private readonly BulkSender _Uploader = new BulkSender(true){SuppressErrorMessage = true};
		private readonly BulkSender _Downloader = new BulkSender(true){SuppressErrorMessage = true};
		private readonly SyvaZo.Services.CanDescriptionBuilder _CDB = new SyvaZo.Services.CanDescriptionBuilder();

		/// <summary>
		/// Index 0..7 matches the Add buttons and the blocks of five replies.
		/// </summary>
		private readonly Group[] _Groups;
		/// <summary>
		/// Order is fixed: gap, mode, then ALoggerParams[1] to [40]; reply parsing and the
		/// write-back both rely on this order.
		/// </summary>
		private readonly List<string> _Commands;

		private readonly SmartIntTextBox SITB_LoggerGap;
		internal static double SamplesToMsec => CountsPerGroup / _SamplingRate * 1000;

		/// <summary>
		/// -1 means no group has focus yet, and the Update and Remove buttons then do nothing.
		/// </summary>
		private int _ActiveGroup = -1;
		private int ActiveGroup
		{
			get { return _ActiveGroup; }
			set
			{
				// Restores the old group's border before the new one is highlighted; value must be
				// a valid group index.
				if(_ActiveGroup != -1)
				{
					_Groups[_ActiveGroup].BorderClr = System.Windows.Media.Brushes.Black;
				}
				_Groups[value].BorderClr = Commons.CLR_Blue;
				_ActiveGroup = value;
			}
		}

		public ConfigView(SmartIntTextBox loggerGapSITB)
		{
			InitializeComponent();
			// Lets the XAML bindings resolve against this view's properties, such as
			// ParamsSelectionVM.
			DataContext = this;

			SITB_LoggerGap = loggerGapSITB;

			ParamsSelectionVM = new ParameterSelectionVM(_ParamSelectM);

			CBOX_LoggerFullMod.SelectionChanged += (sender, args) =>
			{
				CBOX_LoggerFullMod.Foreground = Commons.CLR_Blue;
				DataChanged = true;
			};

			_Uploader.OnDone += DoneUploading;
			_Downloader.OnDone += DoneDownloading;

			BTN_Add_1.Click += (sender, args) => AddToGroup(0);
			BTN_Add_2.Click += (sender, args) => AddToGroup(1);
			BTN_Add_3.Click += (sender, args) => AddToGroup(2);
			BTN_Add_4.Click += (sender, args) => AddToGroup(3);
			BTN_Add_5.Click += (sender, args) => AddToGroup(4);
			BTN_Add_6.Click += (sender, args) => AddToGroup(5);
			BTN_Add_7.Click += (sender, args) => AddToGroup(6);
			BTN_Add_8.Click += (sender, args) => AddToGroup(7);

			_Groups = new []{Group_1, Group_2, Group_3, Group_4, Group_5, Group_6, Group_7, Group_8};
			foreach(var g in _Groups)
			{
				g.OnError += err => OnError?.Invoke(err);
				g.DataChanged += () => DataChanged = true;
				g.SelectedParamChanged += SelectedParamChanged;
				g.GroupFocused += (idx, param) =>
				{
					ActiveGroup = idx;
					SelectedParamChanged(param);
				};
			}

			_Commands = new List<string>{"ALoggerGap", "ALoggerFullMod"};
			// With 8 groups this adds 40 entries, giving 42 commands in all.
			for(var i = 1; i <= (_Groups.Length * 5); i++)
			{
				_Commands.Add(string.Format("ALoggerParams[{0}]", i));
			}

			TBLOCK_InProgress.Visibility = Visibility.Hidden;
		}

		public void SetFocus()
		{
			CBOX_LoggerFullMod.Focus();
		}

		public void Connect(string axis)
		{
			_SamplingRate = SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;

			// Example: at 4000 samples per second each gap unit is 16 / 4000 * 1000 = 4.0 msec.
			SITB_LoggerGap.ToolTip = $"Logger sampling time, in groups of 16 samples. (Each group is ~{CountsPerGroup / _SamplingRate * 1000:F1} msec)";
			GeneralComms.Services.HandleControlTooltip("LoggerGap", SITB_LoggerGap, true, "A", false);
			GeneralComms.Services.HandleControlTooltip("LoggerFullMod", CBOX_LoggerFullMod, true, "A", false);

			_ParamSelectM.Connect(axis);
			foreach(var g in _Groups)
			{
				g.Axis = axis;
			}

			// Connect ends by reading, so the controls show the stored values.
			StartUploading();
		}

		public void ApplyAll()
		{
			StartDownloading();
		}

		public void RefreshAll()
		{
			StartUploading();
		}

		public void Disconnect()
		{
			_ParamSelectM.Disconnect();
		}

		private void AddToGroup(int groupIdx)
		{
			_Groups[groupIdx].AddParam(GetParameter());
		}

		private string GetParameter()
		{
			// The first character of the selection's source text is replaced by the display axis.
			return $"{_ParamSelectM.DisplayAxis}{_ParamSelectM.SourceText.Substring(1)}";
		}

		private void SelectedParamChanged(string param)
		{
			// A null selection from a group is ignored and leaves the selection model as it was.
			if(param == null)
				return;
			string deviceType, deviceIdx;
			int deviceNum;
			_MH.SplitMessage(param, out deviceType, out deviceIdx, out deviceNum);
			_ParamSelectM.SetSelection(deviceType, deviceIdx, deviceNum);
		}

		private void StartUploading()
		{
			SetEnabled?.Invoke(false);

			foreach(var g in _Groups)
			{
				// Groups are emptied before sending, so on failure they stay empty instead of
				// showing old values.
				g.ClearAll();
			}

			_Uploader.Send(_Commands);
		}

		private void DoneUploading(List<SyvaZo.Services.SyvaZoEventArgs> results, string state)
		{
			// A non-empty state means failure; the controls are only re-enabled, and gap and mode
			// keep their old values.
			if(!String.IsNullOrEmpty(state))
			{
				Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
				{
					SetEnabled?.Invoke(true);
				}));
				return;
			}

			// Replies are parsed in command order; the control updates run through the Dispatcher
			// on the UI thread.
			var data = results.Select(d => int.Parse(d.MsgReceived)).ToList();
			Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
			{
				SITB_LoggerGap.Value = data[0];
				CBOX_LoggerFullMod.SelectedIndex = data[1];

				// Block offsets start at 2, so i / 5 gives the group: i=2 is group 0, i=7 is group
				// 1, up to i=37 as group 7.
				for(var i = 2; i < data.Count; i += 5)
				{
					var group = new List<int>{ data[i], data[i + 1], data[i + 2], data[i + 3], data[i + 4] };
					_Groups[i / 5].SetParameters(group);
				}

				ClearDataChanged();
				SetEnabled?.Invoke(true);
			}));
		}

		public void StartDownloading()
		{
			SetEnabled?.Invoke(false);

			// Values are gathered in the same order as _Commands; each group must return five
			// values for the pairs to line up, and any extras past the command count are never
			// sent.
			var inputs = new List<int> { SITB_LoggerGap.Value, CBOX_LoggerFullMod.SelectedIndex };
			foreach(var g in _Groups)
			{
				foreach(var param in g.GetParameters())
				{
					inputs.Add(param);
				}
			}

			var commands = new List<string>();
			for(var i = 0; i < _Commands.Count; i++)
			{
				// Example: a gap of 3 becomes "ALoggerGap=3".
				commands.Add($"{_Commands[i]}={inputs[i]}");
			}

			_Downloader.Send(commands);
		}

		private void DoneDownloading(List<SyvaZo.Services.SyvaZoEventArgs> results, string state)
		{
			// An empty state is success; DownloadEnded always runs on the UI thread with this
			// flag.
			var success = String.IsNullOrEmpty(state);
			if(success)
			{
				ClearDataChanged();
			}
			else
			{
				OnError?.Invoke($"Error downloading logger parameters: {state}");
			}

			Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
			{
				DownloadEnded?.Invoke(success);
			}));
		}

		private void BTN_ApplyAll_OnClick(object sender, RoutedEventArgs e)
		{
			StartDownloading();
		}

		private void BTN_RefreshAll_OnClick(object sender, RoutedEventArgs e)
		{
			StartUploading();
		}

		private void BTN_UpdateSelected_OnClick(object sender, RoutedEventArgs e)
		{
			if(ActiveGroup >= 0)
			{
				_Groups[ActiveGroup].UpdateSelected(GetParameter());
			}
		}

		private void BTN_RemoveSelected_OnClick(object sender, RoutedEventArgs e)
		{
			if(ActiveGroup >= 0)
			{
				_Groups[ActiveGroup].RemoveSelected();
			}
		}

		private void BTN_ClearAll_OnClick(object sender, RoutedEventArgs e)
		{
			// Only the groups are cleared; gap and mode keep their values.
			if(MessageBox.Show("Please confirm clearing all logging parameters", "Data Logger", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
			{
				ClearAll();
			}
		}

		private void ClearAll()
		{
			foreach(var g in _Groups)
			{
				g.ClearAll();
			}
		}

		/// <summary>
		/// Dialog folder keys, the file filter, and the XML element names used by save and load.
		/// </summary>
		private const string _BrowseLoadDir = "SLowLogger_BrowseConfigLoad";
		private const string _BrowseSaveDir = "SLowLogger_BrowseConfigSave";
		private const string _Filter = "Logger config files|*.alogc";
		private const string _ConfigStr = "LoggerConfiguration";
		private const string _GapStr = "LoggingGap";
		private const string _FifoStr = "FifoFullMode";
		private const string _GroupStr = "Group";
		private const string _ParamStr = "Parameter";
		private const string _ParamCanStr = "ParamCanCode";

		private void BTN_SaveConfig_OnClick(object sender, RoutedEventArgs e)
		{
			// An empty name means the dialog was cancelled.
			var filename = BrowseDlgHelper.GetFileSave(_Filter, _BrowseSaveDir);
			if(String.IsNullOrEmpty(filename))
				return;

			XmlTextWriterExt writer = null;
			try
			{
				writer = new XmlTextWriterExt(filename, _ConfigStr, null);
				writer.WriteNode(_GapStr, SITB_LoggerGap.Value.ToString(), 1, false);
				writer.WriteNode(_FifoStr, CBOX_LoggerFullMod.SelectedIndex.ToString(), 1, false);

				foreach(var g in _Groups)
				{
					var cans = g.GetParameters();
					writer.StartSection(_GroupStr, 1);

					// Zero codes mark empty slots and are not saved; each other code is written as
					// its parameter text.
					foreach(var can in cans.Where(d => d != 0))
					{
						var param = _CDB.GetParameterFromCanDescription(can, SyvaZo.CommAPIWrapper.Instance.MessagesContainer);
						writer.WriteNode(_ParamStr, param, 2, false);
					}

					writer.EndSection(1);
				}
			}
			catch(Exception ex)
			{
				OnError?.Invoke($"Failed writing to file: {filename}\n{ex.Message}");
			}
			finally
			{
				// EndDocument runs even after a failed write, so a partly written file is still
				// closed.
				if(writer != null)
				{
					writer.EndDocument();
				}
			}
		}

		private void BTN_LoadConfig_OnClick(object sender, RoutedEventArgs e)
		{
			var filename = BrowseDlgHelper.GetFileOpen(_Filter, _BrowseLoadDir);
			if(String.IsNullOrEmpty(filename))
				return;

			// Groups are cleared first, so a failed load leaves them empty or partly filled.
			ClearAll();

			try
			{
				bool isOldConfigFile = false;

				var xmlReader = new XmlHandler(filename);
				var configNode = xmlReader.GetXmlNodeByName("LoggerConfiguration/LoggingGap");
				// A non-integer gap marks the old format and is rounded: 2.6 becomes 3, with a
				// warning.
				var gapDouble = double.Parse(configNode[0].InnerText);
				var gap = (int)Math.Round(gapDouble);
				if(gapDouble != gap)
				{
					// If it's not an integer, it's an old config file.
					OnError?.Invoke("Warning: The loaded file is of old, deprecated format.\n" +
									"Please make sure the 'Logging Gap' is as expected.\n\n" +
									"Please save the file anew, to make sure it's saved in the proper format.");
				}
				SITB_LoggerGap.Value = gap;

				configNode = xmlReader.GetXmlNodeByName("LoggerConfiguration/FifoFullMode");
				// A missing mode node is turned into an error that the catch below reports.
				if(configNode.Count < 1)
					throw new Exception("Invalid Config file format");
				CBOX_LoggerFullMod.SelectedIndex = int.Parse(configNode[0].InnerText);

				configNode = xmlReader.GetXmlNodeByName("LoggerConfiguration/Group");
				// Each Group element fills the group of the same index; a ninth element raises an
				// index error, which the catch reports.
				for(var gpIdx = 0; gpIdx < configNode.Count; gpIdx++)
				{
					var params1 = new List<int>();
					foreach(System.Xml.XmlElement param in configNode[gpIdx].ChildNodes)
					{
						int can = 0;
						// ParamCanCode children hold raw numeric codes; any other child holds
						// parameter text, converted to a code using the axis count.
						if(param.Name == _ParamCanStr)
						{
							// read parameters
							isOldConfigFile = true;
							can = int.Parse(param.InnerText);
						}
						else
						{
							can = _CDB.GetCanDescriptionFromParameter(param.InnerText,
																	  SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes,
																	  SyvaZo.CommAPIWrapper.MessagesContainer);
						}
						params1.Add(can);
					}
					_Groups[gpIdx].SetParameters(params1);
				}

				if(isOldConfigFile)
				{
					OnError?.Invoke("Warning: The loaded file is of old, deprecated format.\n" +
									"Please make sure the logging parameters are as expected.\n\n" +
									"Please save the file anew, to make sure it's saved in the proper format.");
				}
			}
			catch(Exception ex)
			{
				OnError?.Invoke($"Failed reading from file: {filename}\n{ex.Message}");
			}
		}

		/// <summary>
		/// The flag is reset at once; the colours are restored on the UI thread because this can be
		/// called from transfer completion handlers.
		/// </summary>
		private void ClearDataChanged()
		{
			DataChanged = false;

			Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
			{
				SITB_LoggerGap.SetNormalForeground();
				CBOX_LoggerFullMod.Foreground = Brushes.Black;
				foreach(var g in _Groups)
				{
					g.ClearDataChanged();
				}
			}));
		}
	}
}
