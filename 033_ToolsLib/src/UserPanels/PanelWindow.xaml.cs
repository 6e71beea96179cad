/*
 * Builds a panel of controls from the entries of a PanelData, links the status-reading ones to a
 * status handler, and runs action commands as a chain of messages. RefreshContent disconnects,
 * optionally refills the user-axis combo, clears every per-render list, creates one control per
 * enabled entry placed in the grid by entry position, then reconnects. An action command string is
 * split into parallel axis and message lists that are sent one at a time, each completion event or
 * delay task advancing a shared counter while the window stays disabled. Apply All walks the
 * parameter controls in order, each ApplyEndedEvent triggering the next, and can be followed by a
 * pending action command.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;

using SimpleEvent = GeneralServices.SimpleEvent;

// ReSharper disable once CheckNamespace
namespace ToolsLib.UserPanels
{
	/// <summary>
	/// Interaction logic for PanelWindow.xaml
	/// </summary>
	public partial class PanelWindow
	{
		/// <summary>
		/// Write-only. Before any PanelData is loaded it only stores the axis and passes it to the
		/// status handler; afterwards it also retargets active-axis entries and rebuilds the panel
		/// without refilling the combo.
		/// </summary>
		public string Axis
		{
			set
			{
				_Axis = value;
				_StatusHandler.Axis = _Axis;

				if (_PanelData == null)
				{
					return;
				}

				// Update custom axis
				foreach (var entry in _PanelData.Entries)
				{
					if (entry.IsActiveAxis)
					{
						entry.CustomAxis = _Axis;
					}
				}

				RefreshContent(_PanelData, false);
			}
		}

		/// <summary>
		/// The send wrapper's end and error events drive the message chain started by
		/// ApplyActionCommand.
		/// </summary>
		public PanelWindow()
		{
			InitializeComponent();

			_StatusHandler = new StatusesLib.StatusHandler("UpdateRate_UserPanels");
			_StatusHandler.StatusRefreshEnableChanged += StatusRefreshEnableChanged;

			_SendOneMsg.ServiceEndedEvent += SendOneMsgOnServiceEndedEvent;
			_SendOneMsg.ErrorEvent += SendOneMsgOnErrorEvent;
		}

		/// <summary>
		/// Hands the status handler the bindings collected by the last RefreshContent, so it must
		/// run after the controls are built.
		/// </summary>
		public void Connect()
		{
			_StatusHandler.Connect(_Axis, _StatusCommands);

			foreach (var graphStatus in _GraphStatuses)
			{
				graphStatus.Start();
			}
		}

		public void Disconnect()
		{
			_StatusHandler.Disconnect(true);

			foreach (var graphStatus in _GraphStatuses)
			{
				graphStatus.Stop();
			}
		}

		/// <summary>
		/// An unchecked panel only replaces the stored data and returns early, leaving the previous
		/// controls and connection in place.
		/// </summary>
		public void RefreshContent(PanelData data, bool updateAxisCombo)
		{
			_PanelData = data;

			if (!_PanelData.IsPanelChecked)
			{
				return;
			}

			DataContext = _PanelData;

			// Disconnect comes before the lists are cleared so the handler and graphs stop using
			// controls that are about to be removed.
			Disconnect();

			if (updateAxisCombo)
			{
				// Suppresses CBOX_Axis_OnSelectionChanged, which would otherwise call
				// RefreshContent again while items are cleared and re-added.
				_IgnoreUserAxisSelection = true;
				var selectedIdx = CBOX_UserAxis.SelectedIndex;

				CBOX_UserAxis.Items.Clear();

				for (var i = 0; i < CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
				{
					CBOX_UserAxis.Items.Add(NumbersHelper.ToAxisStr(i));
				}

				// -1 means the combo had no selection, as on the first fill, so the current axis
				// is selected; otherwise the earlier index is kept.
				if (selectedIdx == -1)
				{
					CBOX_UserAxis.SelectedIndex = NumbersHelper.ToAxisIdx(_Axis);
				}
				else
				{
					CBOX_UserAxis.SelectedIndex = selectedIdx;
				}

				_IgnoreUserAxisSelection = false;
			}

			_StatusCommands.Clear();
			GRID_Controls.Children.Clear();
			_ApplyAllGroup.Clear();
			_GraphStatuses.Clear();

			var hasUserAxis = false;
			var actionCommands = new List<UserActionCommand>();

			// i counts disabled entries too and becomes the grid position, so a disabled entry
			// leaves its cell empty.
			for (var i = 0; i < _PanelData.Entries.Count; i++)
			{
				var entryData = _PanelData.Entries[i];

				if (!entryData.IsEnabled)
				{
					continue;
				}

				if (entryData.IsUserAxis)
				{
					hasUserAxis = true;

					if (CBOX_UserAxis.SelectedItem != null)
					{
						entryData.CustomAxis = CBOX_UserAxis.SelectedItem.ToString();
					}
				}

				// Checked after the user-axis case, so an entry with both flags ends up on the
				// active axis.
				if (entryData.IsActiveAxis)
				{
					entryData.CustomAxis = _Axis;
				}

				switch (entryData.EntryDataType)
				{
					case EntryData.EntryType.Status:
						AddStatusChild(i);
						break;

					case EntryData.EntryType.Parameter:
						AddParameterChild(i);
						break;

					case EntryData.EntryType.LedBitCondition:
						AddLedBitOrValueConditionChild(i, true);
						break;

					case EntryData.EntryType.LedValueCondition:
						AddLedBitOrValueConditionChild(i, false);
						break;

					case EntryData.EntryType.ActionCommand:
						actionCommands.Add(AddActionCommandChild(i));

						// A '!' anywhere in the command asks for the user-selected axis, so the
						// axis selector must be shown.
						if (entryData.ActionCommand.Contains("!"))
						{
							hasUserAxis = true;
						}

						break;

					case EntryData.EntryType.ParameterSlider:
						AddParameterSliderChild(i);
						break;

					case EntryData.EntryType.ParameterBit:
						AddParameterBitChild(i);
						break;

					case EntryData.EntryType.GraphicStatus:
						AddGraphicStatusChild(i);
						break;
				}
			}

			// If there is at least 1 ApplyAll we want to display all the ApplyAll's
			foreach (var actionCommand in actionCommands)
			{
				// _ApplyAllGroup is filled only by parameter, slider and bit entries.
				actionCommand.CHECKB_ApplyAll.Visibility = _ApplyAllGroup.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
			}

			TBLOCK_Axis.Text = '*' + AxisHelper.AxisPostfixUpper + ':';

			SP_UserAxis.Visibility = hasUserAxis ? Visibility.Visible : Visibility.Collapsed;
			BTN_ApplyAll.Visibility = _ApplyAllGroup.Count > 0 ? Visibility.Visible : Visibility.Collapsed;

			// Reconnects with the bindings and graphs just collected.
			Connect();
		}

		private readonly APISendWrapper _SendOneMsg = new APISendWrapper(true);

		/// <summary>
		/// Parallel to _MsgList: the same index gives the axis and message of one step.
		/// </summary>
		private readonly List<string> _AxisList = new List<string>();
		private readonly List<string> _MsgList = new List<string>();
		/// <summary>
		/// Index of the step in flight, shared by SendNextMessage and the completion handler.
		/// </summary>
		private int _MsgCounter;
		
		private string _Axis = "A";

		private bool _IgnoreUserAxisSelection;

		private PanelData _PanelData;

		/// <summary>
		/// Controls applied one after another by Apply All, in entry order.
		/// </summary>
		private readonly List<IMemberOfApplyAllGroup> _ApplyAllGroup = new List<IMemberOfApplyAllGroup>();
		private readonly StatusesLib.StatusHandler _StatusHandler;
		private readonly List<UserGraph> _GraphStatuses = new List<UserGraph>();
		
		private readonly List<MsgToControlArgs> _StatusCommands = new List<MsgToControlArgs>();

		private static readonly char[] _Splitter = {';'};
		/// <summary>
		/// Action command held back until Apply All succeeds; null when none is pending.
		/// </summary>
		private EntryData _ActionEntryData;
		private int _CurrApplyAllIdx;

		/// <summary>
		/// Example: "?GO; #100; !ST" loses its spaces and splits on ';' into "?GO", "#100", "!ST",
		/// giving axes [current axis, "#", combo axis] and messages ["GO", "100", "ST"]. The first
		/// character picks the axis: '?' the current axis, '!' the combo selection, anything else,
		/// including the '#' delay marker, is kept as written; the rest is the message. An empty
		/// command returns and leaves the window enabled.
		/// </summary>
		private void ApplyActionCommand(EntryData entryData)
		{
			var splitStr = entryData.ActionCommand.Replace(" ", "").Split(_Splitter, StringSplitOptions.RemoveEmptyEntries);

			if (splitStr.Length == 0)
			{
				return;
			}

			_AxisList.Clear();
			_MsgList.Clear();

			foreach (var str in splitStr)
			{
				var axisStr = str.Substring(0, 1);

				if (axisStr == "?")
				{
					_AxisList.Add(_Axis);
				}
				else if (axisStr == "!")
				{
					_AxisList.Add(NumbersHelper.ToAxisStr(CBOX_UserAxis.SelectedIndex));
				}
				else
				{
					_AxisList.Add(axisStr);
				}

				var msg = str.Substring(1, str.Length - 1);
				_MsgList.Add(msg);
			}

			// The window stays disabled until the last step ends or an error arrives.
			Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => IsEnabled = false));

			_MsgCounter = 0;

			SendNextMessage();
		}

		/// <summary>
		/// A '#' step waits its message as milliseconds on a background task, then calls the
		/// completion handler directly with null arguments to advance the chain. A non-numeric or
		/// non-positive delay shows a dialog, re-enables the window and drops the remaining steps.
		/// Any other step is sent and waits for ServiceEndedEvent.
		/// </summary>
		private void SendNextMessage()
		{
			if (_AxisList[_MsgCounter] == "#")
			{
				int delay;

				if (!int.TryParse(_MsgList[_MsgCounter], out delay) || delay <= 0)
				{
					ModalDialogHandler.Instance.Show(Tools_User.ToolNameL, "Invalid 'Delay' value: " + _MsgList[_MsgCounter]);
					Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => IsEnabled = true));
					return;
				}

				var task = new System.Threading.Tasks.Task(() =>
				{
					System.Threading.Thread.Sleep(delay);
					SendOneMsgOnServiceEndedEvent(null, null);
				});

				task.Start();
			}
			else
			{
				_SendOneMsg.SendMessage(_AxisList[_MsgCounter], _MsgList[_MsgCounter]);
			}
		}

		/// <summary>
		/// Called both by the send wrapper and by the delay task's thread, so UI changes go through
		/// the dispatcher.
		/// </summary>
		private void SendOneMsgOnServiceEndedEvent(object sender, SyvaZoEventArgs syvaZoEventArgs)
		{
			_MsgCounter++;

			if (_MsgCounter < _MsgList.Count)
			{
				SendNextMessage();
			}
			else
			{
				Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => IsEnabled = true));
			}
		}

		/// <summary>
		/// The counter is not advanced here, so the remaining steps are abandoned.
		/// </summary>
		private void SendOneMsgOnErrorEvent(object sender, SimpleEvent_EventArgs simpleEventEventArgs)
		{
			Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => IsEnabled = true));
		}

		/// <summary>
		/// Runs through the dispatcher so the visibility changes happen on the UI thread; disabling
		/// swaps the controls for a notice.
		/// </summary>
		private void StatusRefreshEnableChanged(bool isEnabled)
		{
			Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
																						   {
																							   if (isEnabled)
																							   {
																								   GRID_Controls.Visibility = Visibility.Visible;
																								   DP_BottomControls.Visibility = Visibility.Visible;
																								   TBLOCK_StatusesDisabled.Visibility = Visibility.Collapsed;
																							   }
																							   else
																							   {
																								   GRID_Controls.Visibility = Visibility.Collapsed;
																								   DP_BottomControls.Visibility = Visibility.Collapsed;
																								   TBLOCK_StatusesDisabled.Visibility = Visibility.Visible;
																							   }
																						   }));
		}

		private void AddStatusChild(int idx)
		{
			var entryData = _PanelData.Entries[idx];
			var mnemonic = GetMnemonic(entryData);

			// The tooltip shows the scaling as mnemonic x gain + offset.
			var statusControl = new UserStatus
								{
									OriginalTooltip = $"{FormatAxisForTooltip(entryData)}{mnemonic} x {entryData.Gain} + {entryData.Offset}",
									TBLOCK_Axis = { Text = FormatAxis(entryData) },
									TBLOCK_Label = { Text = entryData.Label },
									TBLOCK_Units = { Text = entryData.Units }
								};

			// 14 when the large font is off, 23 when it is on with hex format; a large non-hex
			// value keeps the control's default size.
			if (!entryData.UseLargeStatusFont)
			{
				statusControl.TBOX_Status.FontSize = 14;
			}
			else if (entryData.HexFormat)
			{
                statusControl.TBOX_Status.FontSize = 23;
            }

			// X8 shows the value as eight hex digits; otherwise the helper's double format with 3
			// is used.
			var doubleFormat = entryData.HexFormat ? "X8" : NumbersHelper.GetDoubleFormat(3);

			AddToStatusHandler(entryData, mnemonic, statusControl.TBOX_Status, new MsgToControlArgs.UserStatusInstructions(entryData.Gain, entryData.Offset, doubleFormat));
			AddUiToGrid(idx, statusControl);
		}

		/// <summary>
		/// Param "XY" with Index 2 gives "XY[2]"; an index of 0 or less is left out.
		/// </summary>
		internal static string GetMnemonic(EntryData entryData)
		{
			var param = entryData.Param;

			if (entryData.Index > 0)
			{
				param += $"[{entryData.Index}]";
			}

			return param;
		}

		/// <summary>
		/// CustomAxis "B" gives "*(B)" for a user-axis entry and "(B)" otherwise; the star matches
		/// the "*" label beside the axis combo.
		/// </summary>
		internal static string FormatAxis(EntryData entryData)
		{
			return (entryData.IsUserAxis ? "*(" : "(") + entryData.CustomAxis + ")";
		}

		/// <summary>
		/// The active-axis flag takes precedence over the user-axis flag.
		/// </summary>
		internal static string FormatAxisForTooltip(EntryData entryData)
		{
			if (entryData.IsActiveAxis)
			{
				return "Active axis; ";
			}

			if (entryData.IsUserAxis)
			{
				return "User axis; ";
			}

			return "" + entryData.CustomAxis + " Axis; ";
		}

		/// <summary>
		/// The control joins the Apply All group, and CancelParam is called on its text box once it
		/// is in the grid and the group.
		/// </summary>
		private void AddParameterChild(int idx)
		{
			var entryData = _PanelData.Entries[idx];
			var mnemonic = GetMnemonic(entryData);

			var paramControl = new UserParam
							   {
								   TBLOCK_Axis = { Text = FormatAxis(entryData) },
								   TBLOCK_Label = { Text = entryData.Label },
								   TBLOCK_Units = { Text = entryData.Units },
								   SITB_UserParam = { ParamName = mnemonic },
								   ToolTip = $"{FormatAxisForTooltip(entryData)}{mnemonic} = round(Value x {entryData.Gain} + {entryData.Offset})",
								   ParamData = entryData
							   };

			AddUiToGrid(idx, paramControl);

			_ApplyAllGroup.Add(paramControl);
			paramControl.CancelParam(paramControl.SITB_UserParam);
		}

		/// <summary>
		/// The slider range is taken from ValueConditionOne as minimum and ValueConditionTwo as
		/// maximum.
		/// </summary>
		private void AddParameterSliderChild(int idx)
		{
			var entryData = _PanelData.Entries[idx];
			var mnemonic = GetMnemonic(entryData);

			var paramControl = new UserParamSlider
							   {
								   TBLOCK_Axis = { Text = FormatAxis(entryData) },
								   TBLOCK_Label = { Text = entryData.Label },
								   TBLOCK_Units = { Text = entryData.Units },
								   SITB_Param = { ParamName = mnemonic },
								   ToolTip = FormatAxisForTooltip(entryData) + $"{mnemonic} = round(Value x {entryData.Gain} + {entryData.Offset})",
								   SliderParamData = entryData,
								   SLIDER_Param =
								   {
									   Minimum = entryData.ValueConditionOne,
									   Maximum = entryData.ValueConditionTwo
								   }
							   };

			AddUiToGrid(idx, paramControl);

			_ApplyAllGroup.Add(paramControl);
			paramControl.CancelParam();
		}

		private void AddParameterBitChild(int idx)
		{
			var entryData = _PanelData.Entries[idx];
			var mnemonic = GetMnemonic(entryData);

			var paramControl = new UserParamBit
							   {
								   TBLOCK_Axis = { Text = FormatAxis(entryData) },
								   TBLOCK_Label = { Text = entryData.Label },
								   ToolTip = FormatAxisForTooltip(entryData) + $"{mnemonic}(bit {entryData.SelectedBit}), marked checkbox means 1 at the bit",
								   ParamBitData = entryData
							   };

			AddUiToGrid(idx, paramControl);

			_ApplyAllGroup.Add(paramControl);
			paramControl.Init();
		}
		
		/// <summary>
		/// One control type serves both LED kinds, with isBit selecting bit or value conditions; no
		/// scaling instructions are passed.
		/// </summary>
		private void AddLedBitOrValueConditionChild(int idx, bool isBit)
		{
			var entryData = _PanelData.Entries[idx];

			var mnemonic = GetMnemonic(entryData);
			var conditionControl = new UserLedBitCondition(entryData, mnemonic, isBit);

			AddToStatusHandler(entryData, mnemonic, conditionControl.TBOX_Status, null);
			AddUiToGrid(idx, conditionControl);
		}

		/// <summary>
		/// The button's DataContext holds the entry so the click handler can recover it, and the
		/// tooltip is rebuilt on each opening so it reflects the current Apply All checkbox.
		/// </summary>
		private UserActionCommand AddActionCommandChild(int idx)
		{
			var entryData = _PanelData.Entries[idx];

			var actionTB = new System.Windows.Controls.TextBlock
						  {
							  TextWrapping = TextWrapping.Wrap,
							  Text = entryData.Label
						  };

			var userActionCommand = new UserActionCommand
									{
										BTN_Action =
										{
											Content = actionTB,
											DataContext = entryData,
											ToolTip = ""
										}
									};

			userActionCommand.Clicked += ActionCommandClicked;

			userActionCommand.BTN_Action.ToolTipOpening += (sender, args) => { userActionCommand.BTN_Action.ToolTip = (userActionCommand.CHECKB_ApplyAll.Visibility == Visibility.Visible && userActionCommand.CHECKB_ApplyAll.IsChecked == true ? "Apply All and " : "") + entryData.ActionCommand; };

			AddUiToGrid(idx, userActionCommand);

			return userActionCommand;
		}
		
		/// <summary>
		/// With Apply All visible and checked, the command is stored and runs only after every
		/// group member applies successfully; otherwise it is sent at once.
		/// </summary>
		private void ActionCommandClicked(UserActionCommand userActionCommand)
		{
			var entryData = userActionCommand.BTN_Action.DataContext as EntryData;

			if (userActionCommand.CHECKB_ApplyAll.Visibility == Visibility.Visible && userActionCommand.CHECKB_ApplyAll.IsChecked == true)
			{
				_ActionEntryData = entryData;
				StartApplyAll();
			}
			else
			{
				ApplyActionCommand(entryData);
			}
		}

		private void AddGraphicStatusChild(int idx)
		{
			var entryData = _PanelData.Entries[idx];
			var chart = new UserGraph(entryData);

			_GraphStatuses.Add(chart);

			AddUiToGrid(idx, chart);
		}

		/// <summary>
		/// Positions follow the column count; with 3 columns, idx 7 gives row 2 and column 1.
		/// </summary>
		private void AddUiToGrid(int idx, UIElement element)
		{
			var row = idx / GRID_Controls.ColumnDefinitions.Count;
			var column = idx % GRID_Controls.ColumnDefinitions.Count;

			Grid.SetRow(element, row);
			Grid.SetColumn(element, column);

			GRID_Controls.Children.Add(element);
		}
		
		/// <summary>
		/// Writes an error into the text box and adds no binding when Param is empty, unknown to
		/// the message container, or indexed past MaxArrayIndex. The lookup uses the upper-cased
		/// Param without its index, while the binding uses the full mnemonic.
		/// </summary>
		private void AddToStatusHandler(EntryData entryData, string mnemonic, System.Windows.Controls.TextBox statusTB, MsgToControlArgs.UserStatusInstructions scaling)
		{
			if (string.IsNullOrEmpty(entryData.Param))
			{
				statusTB.Text = "Invalid status!";
				statusTB.Foreground = Commons.CLR_RedDark;
				return;
			}

			var mnemonicUpr = entryData.Param.ToUpper();

			if (!CommAPIWrapper.MessagesContainer.MnemonicToData.ContainsKey(mnemonicUpr))
			{
				statusTB.Text = "Not supported";
				statusTB.Foreground = Commons.CLR_RedDark;
				return;
			}

			var messageData = CommAPIWrapper.MessagesContainer.MnemonicToData[mnemonicUpr];

			if (messageData == null || entryData.Index > messageData.MaxArrayIndex)
			{
				statusTB.Text = "Invalid arr idx!";
				statusTB.Foreground = Commons.CLR_RedDark;
				return;
			}

			var args = new MsgToControlArgs(mnemonic, statusTB, entryData.CustomAxis)
					   {
						   UserStatInst = scaling,
						   DontTouchTooltip = true
					   };

			_StatusCommands.Add(args);
		}

		/// <summary>
		/// Shows the instructions in place of the controls until BTN_CloseHelp_OnClick swaps them
		/// back.
		/// </summary>
		private void BTN_Help_OnClick(object sender, RoutedEventArgs e)
		{
			GRID_Controls.Visibility = Visibility.Collapsed;
			BTN_Help.Visibility = Visibility.Collapsed;

			TBLOCK_Instructions.Visibility = Visibility.Visible;
			BTN_CloseHelp.Visibility = Visibility.Visible;
		}

		private void BTN_CloseHelp_OnClick(object sender, RoutedEventArgs e)
		{
			TBLOCK_Instructions.Visibility = Visibility.Collapsed;
			BTN_CloseHelp.Visibility = Visibility.Collapsed;

			GRID_Controls.Visibility = Visibility.Visible;
			BTN_Help.Visibility = Visibility.Visible;

		}

		/// <summary>
		/// Ignored while RefreshContent refills the combo or when nothing is selected; otherwise
		/// retargets user-axis entries and rebuilds without refilling the combo.
		/// </summary>
		private void CBOX_Axis_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (CBOX_UserAxis.SelectedIndex == -1 || _IgnoreUserAxisSelection)
			{
				return;
			}

			var selectedAxis = (string)CBOX_UserAxis.SelectedItem;

			foreach (var entryData in _PanelData.Entries)
			{
				if (entryData.IsUserAxis)
				{
					entryData.CustomAxis = selectedAxis;
				}
			}

			RefreshContent(_PanelData, false);
		}

		private void BTN_ApplyAll_OnClick(object sender, RoutedEventArgs e)
		{
			StartApplyAll();
		}

		/// <summary>
		/// Resets the position to the first group member and disables the window before the chain
		/// starts.
		/// </summary>
		private void StartApplyAll()
		{
			if (_ApplyAllGroup.Count == 0)
			{
				return;
			}

			_CurrApplyAllIdx = 0;
			IsEnabled = false;

			ApplyNext();
		}

		/// <summary>
		/// Past the last member the window is re-enabled and any pending action command is started
		/// and cleared. The handler is removed before being added so each control holds exactly one
		/// subscription however often Apply All runs.
		/// </summary>
		private void ApplyNext()
		{
			if (_CurrApplyAllIdx >= _ApplyAllGroup.Count)
			{
				Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => IsEnabled = true));

				if (_ActionEntryData != null)
				{
					ApplyActionCommand(_ActionEntryData);
					_ActionEntryData = null;
				}

				return;
			}

			var cmd = _ApplyAllGroup[_CurrApplyAllIdx];
			cmd.ApplyEndedEvent -= CmdOnApplyEndedEvent;
			cmd.ApplyEndedEvent += CmdOnApplyEndedEvent;

			Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => cmd.Apply()));
		}

		/// <summary>
		/// A failure stops the chain at the current control, drops the pending action command and
		/// re-enables the window; a success moves to the next member.
		/// </summary>
		private void CmdOnApplyEndedEvent(bool isSuccess)
		{
			if (!isSuccess)
			{
				_ActionEntryData = null;
				ModalDialogHandler.Instance.Show(Tools_User.ToolNameL, "Failed Apply All");
				Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() => IsEnabled = true));
				return;
			}

			_CurrApplyAllIdx++;

			ApplyNext();
		}
	}
}
