/*
 * Hosts motion-axis tuning for either a generic axis or a dual-drive gantry, routing tab clicks to
 * the PIV handler's sub-views, a point-to-point panel, gantry notations and a shared graphic
 * viewer. A ResponsiveLayoutManager picks WideTall, WideShort or Compact from the window size;
 * each mode change clears every content presenter and a layout setter refills them from saved tab
 * choices. Connect, AxisChanged and Disconnect drive the PIV handler, the PTP panel and, for
 * gantries, a status subscription whose GantryOn value can disable PTP and Step. Apply, refresh
 * and axis changes disable the whole control, and the handler's ended, error and apply events
 * re-enable it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SyvaZo.Services;
using DataRecLib;
using DataRecLib.Models;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using MotionLib.PTP;
using QualaTix;
using PCSuiteCommons;
using PCSuiteCommons.Behaviors;
using PCSuiteControls;
using StatusesLib;
using TuningLib.PIV;
using TuningLib.PIV.Gantry;
using static System.Windows.Visibility;
using Control = System.Windows.Controls.Control;

namespace PCSuite
{
	public partial class Tuning_PIVControl : StyledUserControl, IMainTool, ITuningPage, IRecordingTool, IApplyOrRefreshData, IPageWithStatus, ISnapshotPage
	{
		/// <summary>
		/// Settings key that remembers which graph ("PTP" or "PIV") the viewer last showed.
		/// </summary>
		private const string PIV_GraphStr = "PIV_Graph";
		public const string PosFiltersStr = "Pos Filters";
		public const string VelFiltersStr = "Vel Filters";
		public const string FFFiltersStr = "FF Filters";
		public const string SchedulingStr = "Scheduling";
		public const string NotationsStr = "Notations";
		/// <summary>
		/// Compact-bar label for the step command; the large view uses StepFullStr instead, so the
		/// two tab bars are kept in sync by translating between them.
		/// </summary>
		private const string StepStr = "Step...";
		private const string StepFullStr = "Step Command for PIV Tuning";

		private readonly PIV_Handler _PIV_Handler;

		/// <summary>
		/// The PTP panel relies on this page's Apply All button, so its own apply and cancel
		/// buttons stay hidden.
		/// </summary>
		private readonly PointToPoint _PTP = new PointToPoint { ApplyCancelButtonsVisibility = Visibility.Hidden };

		private GraphicViewerControl _CurrentGraphicViewer;
		/// <summary>
		/// Starts as the saved graph, defaulting to "PTP", and is passed as the old graph on every
		/// later navigation.
		/// </summary>
		private string _CurrentGV_Str = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(PIV_GraphStr, "PTP");

		private string _Axis;

		// To avoid using the FloatingDataRec object as a child elsewhere in the same window,
		// we need to have a DataRec that shows 'In use' only on non-PIV tabs.
		private bool _IsGVC_Forfeited;
		/// <summary>
		/// Placeholder shown in CC_DataRec while the graphic viewer is forfeited to a floating
		/// window.
		/// </summary>
		private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new FloatingDataRecUsedText();

		// Yaw should not show the Ptp, nor Step
		private bool _HidePtpStep;

		// Used for gantry only
		private readonly TextBox _TBOX_GantryOn = new TextBox();

		/// <summary>
		/// True while the gantry reports GantryOn as "0"; PTP and Step panels are then swapped for
		/// _PtpAndStepDisabledNotice.
		/// </summary>
		private bool _PtpAndStepDisabled;
		private readonly ToolDisabledNotice _PtpAndStepDisabledNotice = new ToolDisabledNotice
		{ DisabledSmlText = Local.MotionToolsDisabledNotice };

		/// <summary>
		/// Decides the layout mode from the control's size and raises ModeChanged, which rebuilds
		/// all content presenters.
		/// </summary>
		private readonly ResponsiveLayoutManager _layout;
		/// <summary>
		/// Created only for gantry tools; for generic tools it stays null, so callers use the
		/// null-conditional or gantry-only paths.
		/// </summary>
		private readonly StatusHandler _StatusHandler;

		private GantryNotation _GantryNotation;

		public event SimpleEvent InternalToolChangedEvent;

		public Action RequestSnapshot { get; set; }
		public Action<string, string> RequestGraphicViewerControl { get; set; }

		// ReSharper disable once InconsistentNaming
		private GantryNotation GantryNotationLz => _GantryNotation ?? (_GantryNotation = new GantryNotation());


		// Use this to include it in the settings per type
		public string ToolStr { get; }

		public MainToolType.Types ToolType { get; }

		private string ATuningStr { get; }
		private string BTuningStr { get; }

		/// <summary>
		/// The Y variants are set only for gantries and stay null on generic tools, so PTPFull and
		/// PTPTab then match just the linear strings.
		/// </summary>
		private string PTPFullStr { get; }
		private string PTPTabStr { get; }

		private string PTPFullStrY { get; }
		private string PTPTabStrY { get; }


		/// <summary>
		/// Matches either the linear or the yaw full-PTP label, because SimpleYaw gantries rename
		/// the button between them per axis.
		/// </summary>
		private bool PTPFull(string str)
		{
			return str == PTPFullStr || str == PTPFullStrY;
		}


		private bool PTPTab(string str)
		{
			return str == PTPTabStr || str == PTPTabStrY;
		}


		/// <summary>
		/// Shared by the compact, tune-and-filters and large-view filter bars so all three use the
		/// same filter keys the click handlers compare against.
		/// </summary>
		public static void AddFiltersTabs(TabLikeButtonsBar tlbb)
		{
			tlbb.AddButton(PosFiltersStr, Local.Tab_PosFilters);
			tlbb.AddButton(VelFiltersStr, Local.Tab_VelFilters);
			tlbb.AddButton(FFFiltersStr, Local.Tab_FFFilters);
		}


		/// <summary>
		/// Builds every tab bar from the tool type; any type other than Generic or Gantry throws
		/// before the PIV handler exists.
		/// </summary>
		public Tuning_PIVControl(MainToolType.Types toolType)
		{
			InitializeComponent();
			ToolType = toolType;
			ToolStr = MainToolType.ToolNameByType(toolType);

			switch (toolType)
			{
				case MainToolType.Types.Generic:
					LBL_Title.Content = ToolStr + " Control";
					ATuningStr = ToolStr + " Tuning";
					BTuningStr = ToolStr + " Tuning";
					PTPTabStr = "PTP";
					PTPFullStr = "Point to Point";

					TAB_Scheduling.AddButton(SchedulingStr, Local.Tab_Scheduling);
					TAB_Scheduling.ClickButton(SchedulingStr);
					break;

				case MainToolType.Types.Gantry:
					LBL_Title.Content = ToolStr;

					ATuningStr = "Linear Tune";
					BTuningStr = "Yaw Tune";
					PTPTabStr = "Linear PTP";
					PTPFullStr = "Linear Point to Point";
					PTPTabStrY = "Yaw PTP";
					PTPFullStrY = "Yaw Point to Point";

					BTN_Prev.Visibility = Collapsed;
					BTN_Next.Visibility = Collapsed;

					TAB_Scheduling.AddButton(NotationsStr, Local.Tab_Notations);
					TAB_Scheduling.ClickButton(NotationsStr);

					// Status updates for the gantry land in hidden _TBOX_GantryOn, and its
					// TextChanged event is how the GantryOn state reaches this page.
					_StatusHandler = new StatusHandler("AlwaysUpdate");
					_TBOX_GantryOn.TextChanged += UpdateGantryOnState;
					break;

				default:
					throw new ArgumentException(Local.Format(Local.MainTool_NotImplemented, toolType));
			}

			_PIV_Handler = new PIV_Handler(toolType);
			_PIV_Handler.Command.ApplyCancelButtonsVisibility = Collapsed;

			// Recording requests from the handler go to whichever GraphicViewerControl was last
			// given by SetGraphicControl.
			_PIV_Handler.SetRecordingDataEvent += data =>
			{
				_CurrentGraphicViewer.SetRecordingData(data);
			};

			_PIV_Handler.StartAutoRecordingEvent += () =>
			{
				_CurrentGraphicViewer.StartExtAutoRecording();
			};

			_PIV_Handler.StopRecordingEvent += () =>
			{
				_CurrentGraphicViewer.StopExtAutoRecording();
			};

			// Upload, download, error and apply-end events are what re-enable the control after
			// ApplyAll, RefreshAll or AxisChanged disable it.
			_PIV_Handler.DownloadEndedEvent += (_, __) => { EnableConnectedControl(true); };
			_PIV_Handler.UploadEndedEvent += (_, __) => { EnableConnectedControl(true); };
			_PIV_Handler.ErrorEvent += (_, __) => { EnableConnectedControl(true); };

			_PIV_Handler.ApplyCommandStarted += () => { EnableConnectedControl(false); };
			_PIV_Handler.ApplyCommandEnded += () => { EnableConnectedControl(true); };

			_PIV_Handler.RequestSnapshot += () => { RequestSnapshot?.Invoke(); };

			switch (toolType)
			{
				case MainToolType.Types.Generic:
					TAB_CompactView.AddButton(ATuningStr, Local.Format(Local.Tab_TATuningStr, ToolStr));
					break;

				case MainToolType.Types.Gantry:
					TAB_CompactView.AddButton(ATuningStr, Local.Tab_GantryATuningStrLinearTuning);
					break;
			}

			AddFiltersTabs(TAB_CompactView);

			if (ToolType == MainToolType.Types.Gantry)
			{
				TAB_CompactView.AddButton(NotationsStr, Local.Tab_Notations);
			}
			else
			{
				TAB_CompactView.AddButton(SchedulingStr, Local.Tab_Scheduling);
			}

			TAB_CompactView.AddButton(PTPTabStr, Local.Tab_PtpFull);
			TAB_CompactView.AddButton(StepStr, Local.Tab_StepStr);
			TAB_CompactView.ButtonClickedEvent += TAB_CompactView_Clicked;

			switch (toolType)
			{
				case MainToolType.Types.Generic:
					TAB_TuneAndFilters.AddButton(ATuningStr, Local.Format(Local.Tab_TATuningStr, ToolStr));
					break;

				case MainToolType.Types.Gantry:
					TAB_TuneAndFilters.AddButton(ATuningStr, Local.Tab_GantryATuningStrLinearTuning);
					break;
			}

			AddFiltersTabs(TAB_TuneAndFilters);
			TAB_TuneAndFilters.ButtonClickedEvent += TAB_TuneAndFilters_Clicked;

			switch (toolType)
			{
				case MainToolType.Types.Generic:
					TAB_Tune_PIV.AddButton(ATuningStr, Local.Format(Local.Tab_TATuningStr, ToolStr));
					break;

				case MainToolType.Types.Gantry:
					TAB_Tune_PIV.AddButton(ATuningStr, Local.Tab_GantryATuningStrLinearTuning);
					break;
			}

			TAB_Tune_PIV.ClickButton(ATuningStr);

			AddFiltersTabs(TAB_LargeViewFilters);
			TAB_LargeViewFilters.ButtonClickedEvent += TAB_LargeViewFilters_Clicked;

			TAB_LargeViewPIV_PTP.AddButton(PTPFullStr, Local.Tab_PtpFull);
			TAB_LargeViewPIV_PTP.AddButton(StepFullStr, Local.Tab_StepCommandStr);
			TAB_LargeViewPIV_PTP.ButtonClickedEvent += TAB_LargeViewPIV_PTP_Clicked;


			// Example: a 1600x750 window fails the 860 height test but meets WideShort; a 1400x900
			// window fails both width tests and falls to Compact.
			_layout = new ResponsiveLayoutManager()
				.AddMode("WideTall", (w, h) => w >= 1515 && h >= 860)
				.AddMode("WideShort", (w, h) => w >= 1515 && h >= 700)
				.SetDefault("Compact");

			_layout.ModeChanged += OnLayoutModeChanged;
			_layout.Attach(this);

			// The page stays disabled until a connection's upload or download reports completion.
			EnableConnectedControl(false);
		}

		public void SetPrevNextButtonsState(bool prevEnabled, bool nextEnabled)
		{
			BTN_Prev.IsEnabled = prevEnabled;
			BTN_Next.IsEnabled = nextEnabled;
		}


		private void RefreshGantryStatuses(string axis)
		{
			RefreshGantryStatuses(_PIV_Handler, _StatusHandler, _TBOX_GantryOn, axis);
		}


		/// <summary>
		/// Drops any earlier subscriptions, then subscribes the GantryOn flag and loop status on
		/// the linear axis and feedback on both the linear and yaw axes of the pair.
		/// </summary>
		public static void RefreshGantryStatuses(PIV_Handler pivHandler, StatusHandler statusHandler, TextBox tb_GantryOn, string axis)
		{
			var gantryMain = pivHandler.MainTool as GantryMain;
			var axes = GantryAxes.Axes(axis);

			statusHandler.Disconnect(true);

			statusHandler.Connect(axis, new List<MsgToControlArgs>
			{
				new MsgToControlArgs("GantryOn", tb_GantryOn, axes.Linear),
				new MsgToControlArgs("DualLoopStat", gantryMain.DualLoopStat, axes.Linear),
				new MsgToControlArgs("GantryFdbk", gantryMain.LinearPos, axes.Linear),
				new MsgToControlArgs("GantryFdbk", gantryMain.Yaw, axes.Yaw)
			});
		}


		/// <summary>
		/// Maps the raw GantryOn reply: null or empty gives an empty text, "0" gives "OFF", and any
		/// other value, such as "1", gives "ON".
		/// </summary>
		public static void SetGantryOnText(string rx, PIV_Handler pivHandler)
		{
			(pivHandler.MainTool as GantryMain).GantryOn.Text = string.IsNullOrEmpty(rx)
				? ""
				: rx == "0"
					? "OFF"
					: "ON";
		}


		/// <summary>
		/// For gantries, statuses are subscribed first and the handlers are connected only if the
		/// axis is within the gantry range; otherwise the page stays showing the disabled notice.
		/// </summary>
		public void Connect(string axis)
		{
			_Axis = axis;

			if (ToolType == MainToolType.Types.Gantry)
			{
				RefreshGantryStatuses(axis);

				if (!HandleGantryViewByAxis(axis))
				{
					// PIV/PTP tool is disabled
					return;
				}
			}

			_PIV_Handler.Connect(axis);
			_PTP.Connect(axis);

			// Gantries that support scheduling turn the Notations tab into a Scheduling tab on
			// both bars after connecting.
			if (ToolType == MainToolType.Types.Gantry && GantryMain.SupportsScheduling)
			{
				TAB_CompactView.RenameButton(NotationsStr, SchedulingStr, Local.Tab_Scheduling);
				TAB_Scheduling.RenameButton(NotationsStr, SchedulingStr, Local.Tab_Scheduling);
			}
		}


		public void Disconnect()
		{
			_StatusHandler?.Disconnect(true);

			_PIV_Handler.Disconnect();
			_PTP.Disconnect();

			EnableConnectedControl(false);
		}


		public bool IsCanExitPage()
		{
			var stringQuestion = Local.Format(Local.PTPControlsMessage, ToolStr);

			// Returns true at once when nothing changed; otherwise the result comes from the
			// lose-changes dialog.
			return !IsDataChanged() ||
				   ModalDialogHandler.Instance.Show(stringQuestion,
						CommonStrings.LooseChanges,
						EDialogTheme.Cancel,
					   Local.Yes,
					   Local.No);
		}


		public bool IsDataChanged()
		{
			return _PIV_Handler.IsDataChanged || _PTP.IsDataChanged;
		}


		public bool IsAllowedConnected()
		{
			return true;
		}


		public bool DoShowCommunicationCombo()
		{
			return true;
		}


		public bool DoShowGeneralButtons()
		{
			return true;
		}


		public bool DoShowAxisCombo()
		{
			return true;
		}


		/// <summary>
		/// Gantry axes can move into or out of the supported range, so this either disconnects,
		/// performs a full Connect, or just retargets the handlers.
		/// </summary>
		public void AxisChanged(string axis)
		{
			if (ToolType == MainToolType.Types.Gantry)
			{
				RefreshGantryStatuses(axis);

				var isViewEnabled = HandleGantryViewByAxis(axis);

				if (!isViewEnabled)
				{
					// PIV tool is disabled

					_Axis = axis;

					// _Axis is stored before disconnecting so a later change back to a supported
					// axis is seen as leaving an unsupported one and triggers Connect.
					Disconnect();

					return;
				}
				else
				{
					// PIV tool is enabled
					// Resume PIV tool (calling Connect()) if the previous axis was not supported


					if ((IsAxisSupportedByGantry(axis)) && (!IsAxisSupportedByGantry(_Axis)))
					{
						Connect(axis);

						return;
					}
				}
			}

			// Disabled here and re-enabled by the handler's ended or error events once the new
			// axis has been handled.
			EnableConnectedControl(false);

			_Axis = axis;

			_PIV_Handler.Axis = axis;
			_PTP.Axis = axis;
		}


		public void ViewChanged(string newView)
		{
		}


		public void SetGraphicControl(object graphicViewerControl)
		{
			// The viewer's bandwidth estimates are fed back into the PIV handler.
			_CurrentGraphicViewer = (GraphicViewerControl)graphicViewerControl;
			_CurrentGraphicViewer.UpdateEstimateBW = (result, tooltip) => _PIV_Handler.SetEstimatedBW(result, tooltip);

			// While forfeited, the placeholder keeps the slot, so the viewer is not placed in this
			// window a second time.
			if (!_IsGVC_Forfeited)
			{
				CC_DataRec.Content = _CurrentGraphicViewer;
			}
		}


		public bool IsGraphicControlEnabledInCurrentView()
		{
			return true;
		}


		/// <summary>
		/// Forfeiting tells the PIV handler that graphics are shown externally; reclaiming puts the
		/// viewer back in CC_DataRec.
		/// </summary>
		public void ForfeitGraphicControl(bool doForfeit)
		{
			_IsGVC_Forfeited = doForfeit;

			if (doForfeit)
			{
				CC_DataRec.Content = _FloatingDataRecUsed;
				_PIV_Handler.ExternalGraphicsEnabled = true;
			}
			else
			{
				CC_DataRec.Content = _CurrentGraphicViewer;
				_PIV_Handler.ExternalGraphicsEnabled = false;
			}
		}


		public void ApplyAll()
		{
			// GRID_Main is collapsed when the gantry axis is unsupported, so apply is skipped
			// entirely in that case.
			if (GRID_Main.Visibility != Visible) return;

			EnableConnectedControl(false);
			
			_PIV_Handler.ApplyAll();

			// PTP values are applied only when the PTP panel is active for this axis; on gantries
			// that needs GantryOn not "0" and the current axis being the linear one.
			if (IsPtpActive(_Axis)) _PTP.ApplyAll();
		}


		public void RefreshAll()
		{
			if (GRID_Main.Visibility != Visible) return;

			EnableConnectedControl(false);

			_PIV_Handler.RefreshAll();

			if (IsPtpActive(_Axis)) _PTP.RefreshAll();
		}


		public void SetStatusControl(object statusControl)
		{
			StatusContainer.Content = statusControl;
		}


		public void AppendSnapshotParams(SnapshotParams p)
		{
			_PTP.AppendSnapshotParams(p);
			_PIV_Handler.AppendSnapshotParams(p);
		}


		/// <summary>
		/// GantryOn "0" disables PTP and Step; ForceEvaluate rebuilds the layout so the open panels
		/// switch between the PTP tools and the disabled notice.
		/// </summary>
		private void UpdateGantryOnState(object o, TextChangedEventArgs args)
		{
			SetGantryOnText(_TBOX_GantryOn.Text, _PIV_Handler);
			_PtpAndStepDisabled = _TBOX_GantryOn.Text == "0";
			_layout.ForceEvaluate();
		}


		/// <summary>
		/// Supported means the axis index is no higher than GantryAxes.MaxAxisIdx.
		/// </summary>
		private static bool IsAxisSupportedByGantry(string axis) => SyvaZoAxisHelper.ToAxisIdx(axis) <= GantryAxes.MaxAxisIdx;


		/// <summary>
		/// Generic tools always return true; gantry tools need PTP enabled and the given axis equal
		/// to the linear axis of the current axis pair.
		/// </summary>
		private bool IsPtpActive( string axis)
		{
			return ToolType != MainToolType.Types.Gantry ||
				 (!_PtpAndStepDisabled &&
				   axis == GantryAxes.LinearAxis(_Axis));
		}


		#region Event Handlers

		private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
		{
			RefreshAll();
		}


		private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
		{
			ApplyAll();
		}

		private void BTN_Prev_Click(object sender, RoutedEventArgs e)
		{
			InternalToolChangedEvent?.Invoke(this, new SimpleEvent_EventArgs("Prev"));
		}

		private void BTN_Next_Click(object sender, RoutedEventArgs e)
		{
			InternalToolChangedEvent?.Invoke(this, new SimpleEvent_EventArgs("Next"));
		}

		#endregion


		/// <summary>
		/// Enable/Disable and shows notification about it
		/// </summary>
		/// <returns>Is the axis supported by the gantry?</returns>
		private bool HandleGantryViewByAxis(string axis)
		{
			// PTP and Step are hidden on the yaw axis unless the gantry uses SimpleYaw, where yaw
			// gets its own renamed PTP tab.
			_HidePtpStep = !GantryMain.SimpleYaw && !GantryAxes.IsLinear(axis);
		
			if (!IsAxisSupportedByGantry(axis))
			{
				// Unsupported axes hide the whole tool grid and show a notice naming the supported
				// range.
				GRID_Main.Visibility = Collapsed;
				var supported = GantryAxes.IsMultiGantrySupported ? $"Servo ({'A'} to " +
																								$"'{SyvaZoAxisHelper.ToAxis(GantryAxes.MaxAxisIdx)}')"
                                                                    : "A and B";
                var supportedBy = GantryAxes.IsMultiGantrySupported ? "a Servo axis" : "A or B";
				CTRL_DisabledNotice.DisabledText = Local.Format(Local.Gantry_AxisNotSupported, supported, supportedBy);
				CTRL_DisabledNotice.Visibility = Visible;
				return false;
			}

			CTRL_DisabledNotice.Visibility = Collapsed;
			GRID_Main.Visibility = Visible;

			var axes = GantryAxes.Axes(axis);

			if (axis == axes.Linear)
			{
				// Tuning buttons on all three bars are renamed back to the linear label; only one
				// of the two names exists on a bar at any time.
				TAB_CompactView.RenameButton(BTuningStr, ATuningStr, Local.Tab_GantryATuningStrLinearTuning);
				TAB_TuneAndFilters.RenameButton(BTuningStr, ATuningStr, Local.Tab_GantryATuningStrLinearTuning);
				TAB_Tune_PIV.RenameButton(BTuningStr, ATuningStr, Local.Tab_GantryATuningStrLinearTuning);

				if (GantryMain.SimpleYaw)
				{
					TAB_CompactView.RenameButton(PTPTabStrY, PTPTabStr, Local.Tab_PTPTabStr);
				}
				else
				{
					// Without SimpleYaw these two buttons were removed for yaw, so returning to
					// the linear axis adds them back.
					TAB_CompactView.AddButton(PTPTabStr, Local.Tab_PTPTabStr);
					TAB_CompactView.AddButton(StepStr, Local.Tab_StepStr);
				}
			}
			else if (axis == axes.Yaw)
			{
				TAB_CompactView.RenameButton(ATuningStr, BTuningStr, Local.Tab_BTuningStrYawTuning);
				TAB_TuneAndFilters.RenameButton(ATuningStr, BTuningStr, Local.Tab_BTuningStrYawTuning);
				TAB_Tune_PIV.RenameButton(ATuningStr, BTuningStr, Local.Tab_BTuningStrYawTuning);

				if (GantryMain.SimpleYaw)
				{
					TAB_CompactView.RenameButton(PTPTabStr, PTPTabStrY, Local.Tab_PTPTabStrY);
				}
				else
				{
					TAB_CompactView.RemoveButton(PTPTabStr);
					TAB_CompactView.RemoveButton(StepStr);
				}
			}

			// Re-runs the layout so the presenters are refilled with the renamed tabs and the new
			// _HidePtpStep value.
			_layout.ForceEvaluate();

			return true;
		}




		#region Navigation

		#region Buttons operation

		/// <summary>
		/// Main navigation operation. It switches between graphic tools
		/// </summary>
		private void NavigateGraphControl(string requiredGraph)
		{
			// The host receives the old and new graph keys so it can swap the viewer; the choice
			// is saved as the next default.
			RequestGraphicViewerControl(_CurrentGV_Str, requiredGraph);

			_CurrentGV_Str = requiredGraph;

			// Set setting so next time this tool is used, will come defaulted to this graph
			SettingsHandler.Instance.SetSettingsData(PIV_GraphStr, _CurrentGV_Str);
		}


		private void TAB_CompactView_Clicked(object sender, SimpleEvent_EventArgs e)
		{
			var atSetStr = e.Message;

			if (e.Message == ATuningStr || e.Message == BTuningStr)
			{
				// The yaw tuning label is saved as the linear one so the remembered tab stays
				// valid after switching between linear and yaw.
				atSetStr = ATuningStr;
				CC_0_1.Content = _PIV_Handler.MainTool;
			}
			else if (e.Message == PosFiltersStr)
			{
				CC_0_1.Content = _PIV_Handler.PosFilters;
			}
			else if (e.Message == VelFiltersStr)
			{
				CC_0_1.Content = _PIV_Handler.VelFilters;
			}
			else if (e.Message == FFFiltersStr)
			{
				CC_0_1.Content = _PIV_Handler.FFFiltersAct;
			}
			else if (e.Message == SchedulingStr)
			{
				CC_0_1.Content = _PIV_Handler.Scheduling;
			}
			else if (e.Message == NotationsStr)
			{
				CC_0_1.Content = GantryNotationLz;
			}
			else if (PTPTab(e.Message))
			{
				// These Sets are handled in Large View so in this tool we need to set it explicitly here
				SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_PTPorPIV", PTPFullStr);

				// The disabled notice takes the slot when GantryOn is "0"; the graph still
				// switches to "PTP".
				CC_0_1.Content = _PtpAndStepDisabled ? _PtpAndStepDisabledNotice : (object)_PTP;
				NavigateGraphControl("PTP");
			}
			else if (e.Message == StepStr)
			{
				// These Sets are handled in Large View so in this tool we need to set it explicitly here
				SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_PTPorPIV", StepFullStr);

				CC_0_1.Content = _PtpAndStepDisabled ? _PtpAndStepDisabledNotice : (object)_PIV_Handler.Command;
				NavigateGraphControl("PIV");
			}

			// Remembered so SetLayout_Compact can reselect this tab after the next layout change.
			SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_Compact", atSetStr);
		}


		private void TAB_TuneAndFilters_Clicked(object sender, SimpleEvent_EventArgs e)
		{
			var atSetStr = e.Message;

			if (e.Message == ATuningStr || e.Message == BTuningStr)
			{
				atSetStr = ATuningStr;
				CC_0_1.Content = _PIV_Handler.MainTool;
			}
			else if (e.Message == PosFiltersStr)
			{
				CC_0_1.Content = _PIV_Handler.PosFilters;
			}
			else if (e.Message == VelFiltersStr)
			{
				CC_0_1.Content = _PIV_Handler.VelFilters;
			}
			else if (e.Message == FFFiltersStr)
			{
				CC_0_1.Content = _PIV_Handler.FFFiltersAct;
			}

			SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_TuneAndFilters", atSetStr);
		}


		private void TAB_LargeViewFilters_Clicked(object sender, SimpleEvent_EventArgs e)
		{
			switch (e.Message)
			{
				case PosFiltersStr:
					CC_LV_Filters.Content = _PIV_Handler.PosFilters;
					break;

				case VelFiltersStr:
					CC_LV_Filters.Content = _PIV_Handler.VelFilters;
					break;

				case FFFiltersStr:
					CC_LV_Filters.Content = _PIV_Handler.FFFiltersAct;
					break;
			}

			SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_Filter", e.Message);
		}


		private void TAB_LargeViewPIV_PTP_Clicked(object sender, SimpleEvent_EventArgs e)
		{
			// Read so that a compact-view choice of PTP or Step can be switched to match the
			// large-view selection.
			var atSetStr = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(ToolStr + "_SubTool_Compact", ATuningStr);

			if (PTPFull(e.Message))
			{
				// 'Step...' has special string
				if (atSetStr == StepStr)
				{
					// Example: compact was left on "Step..."; choosing PTP here saves PTPTabStr,
					// so compact reopens on PTP. Other compact tabs are left alone.
					SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_Compact", PTPTabStr);
				}

				CC_LV_PTP_PIV.Content = _PtpAndStepDisabled ? _PtpAndStepDisabledNotice : (object)_PTP;
				NavigateGraphControl("PTP");
			}
			else if (e.Message == StepFullStr)
			{
				// 'PTP...' has special string
				if (PTPTab(atSetStr))
				{
					SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_Compact", StepStr);
				}

				CC_LV_PTP_PIV.Content = _PtpAndStepDisabled ? _PtpAndStepDisabledNotice : (object)_PIV_Handler.Command;
				NavigateGraphControl("PIV");
			}

			SettingsHandler.Instance.SetSettingsData(ToolStr + "_SubTool_PTPorPIV", e.Message);
		}

		#endregion


		#region Layout modes

		private void EnableConnectedControl(bool isEnabled)
		{
			// Invoke marshals to the UI thread and waits, so handler events raised off the UI
			// thread can safely set IsEnabled.
			Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
				(Action)(() =>
				{
					IsEnabled = isEnabled;
				}));
		}


		private void OnLayoutModeChanged(string oldMode, string newMode)
		{
			// Never show Ptp and Step for Yaw mode
			// Bypass saved sets
			if (_HidePtpStep)
			{
				DP_LV_PTP_PIV.Visibility = Collapsed;
			}

			NavigateGraphControl(SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(PIV_GraphStr, "PTP"));

			// Clear all as default
			CC_0_1.Content = null;
			CC_LV_Filters.Content = null;
			CC_Scheduling.Content = null;
			CC_LV_PTP_PIV.Content = null;

			switch (newMode)
			{
				case "WideTall":
					SetLayout_WideTall();
					break;

				case "WideShort":
					SetLayout_WideShort();
					break;

				case "Compact":
					SetLayout_Compact();
					break;
			}
		}

		#region Layout setters

		private void SetLayout_WideTall()
		{
			TAB_CompactView.Visibility = Collapsed;
			TAB_TuneAndFilters.Visibility = Collapsed;

			// Row span 1 leaves row 2 of column 0 free for the large-view filters panel.
			Grid.SetRowSpan(DP_0_1, 1);
			TAB_Tune_PIV.Visibility = Visible;

			CC_0_1.Content = _PIV_Handler.MainTool;

			DP_LV_Filters.Visibility = Visible;
			TAB_LargeViewFilters.ClickButton(
				SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(ToolStr + "_SubTool_Filter",
					PosFiltersStr));

			SetDynamicColumns();
		}


		private void SetLayout_WideShort()
		{
			TAB_CompactView.Visibility = Collapsed;
			TAB_Tune_PIV.Visibility = Collapsed;
			DP_LV_Filters.Visibility = Collapsed;

			// Filters are reached through TAB_TuneAndFilters here, so the tuning column takes both
			// rows.
			Grid.SetRowSpan(DP_0_1, 2);
			TAB_TuneAndFilters.Visibility = Visible;
			TAB_TuneAndFilters.ClickButton(
				SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(ToolStr + "_SubTool_TuneAndFilters",
					PosFiltersStr));

			SetDynamicColumns();
		}


		private void SetLayout_Compact()
		{
			TAB_Tune_PIV.Visibility = Collapsed;
			TAB_TuneAndFilters.Visibility = Collapsed;
			DP_LV_Filters.Visibility = Collapsed;
			DP_Scheduling.Visibility = Collapsed;
			DP_LV_PTP_PIV.Visibility = Collapsed;
			_PIV_Handler.MainTool.ButtonsVisible = true;

			TAB_CompactView.Visibility = Visible;

			// Set navigating button + graphic according last selected button
			var toSet = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(ToolStr + "_SubTool_Compact", ATuningStr);

			// A saved PTP or Step choice is replaced by the tuning tab when those tools are hidden
			// for yaw.
			if (_HidePtpStep && (PTPTab(toSet) || toSet == StepStr))
			{
				toSet = ATuningStr;
			}

			// ReSharper disable once IdentifierTypo
			if (ToolType == MainToolType.Types.Gantry)
			{
				// Both names are clicked because the button carries either the linear or the yaw
				// label depending on the axis, and only one of them is on the bar.
				if (toSet == ATuningStr || toSet == BTuningStr)
				{
					TAB_CompactView.ClickButton(ATuningStr);
					TAB_CompactView.ClickButton(BTuningStr);
				}
				else if (toSet == PTPTabStr || toSet == PTPTabStrY)
				{
					TAB_CompactView.ClickButton(PTPTabStr);
					TAB_CompactView.ClickButton(PTPTabStrY);
				}
				else
				{
					TAB_CompactView.ClickButton(toSet);
				}
			}
			else
			{
				TAB_CompactView.ClickButton(toSet);
			}

			_PIV_Handler.Command.SetView(false);
			_PTP.SetView(false);

			// Set DataRec column
			Grid.SetColumn(CC_DataRec, 1);
			Grid.SetColumnSpan(CC_DataRec, 2);


			Grid.SetRowSpan(DP_0_1, 2);
		}


		private void SetDynamicColumns()
		{
			// Set DataRec column

			// Never show Ptp and Step for Yaw mode
			if (_HidePtpStep)
			{
				// Column 1 is free when the PTP and Step panel is hidden, so the recorder takes
				// both columns; otherwise it shares the row with that panel.
				Grid.SetColumn(CC_DataRec, 1);
				Grid.SetColumnSpan(CC_DataRec, 2);
			}
			else
			{
				Grid.SetColumn(CC_DataRec, 2);
				Grid.SetColumnSpan(CC_DataRec, 1);
			}

			_PIV_Handler.Command.SetView(true);
			_PTP.SetView(true);
			// Wide layouts use the page-level Apply and Refresh buttons, so the main tool's own
			// buttons are hidden; Compact turns them back on.
			_PIV_Handler.MainTool.ButtonsVisible = false;

			DP_Scheduling.Visibility = Visible;

			// ReSharper disable once IdentifierTypo
			if (ToolType == MainToolType.Types.Gantry && !GantryMain.SupportsScheduling)
			{
				CC_Scheduling.Content = GantryNotationLz;
			}
			else
			{
				CC_Scheduling.Content = _PIV_Handler.Scheduling;
			}

			// Never show Ptp and Step for Yaw mode
			if (!_HidePtpStep)
			{
				DP_LV_PTP_PIV.Visibility = Visible;
				TAB_LargeViewPIV_PTP.ClickButton(
					SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(ToolStr + "_SubTool_PTPorPIV", PTPFullStr));
			}
		}

		#endregion

		#endregion

		#region Lifecycle

		private void Tuning_PIVControl_OnLoaded(object sender, RoutedEventArgs e)
		{
			// No graph is shown yet, so the old graph key is null and the saved graph is
			// requested.
			RequestGraphicViewerControl(null, _CurrentGV_Str);
		}

		private void Tuning_PIVControl_OnUnloaded(object sender, RoutedEventArgs e)
		{
			// Releases the viewer from this presenter on unload so it can be placed elsewhere.
			CC_DataRec.Content = null;
		}

		#endregion

		#endregion
	}
}
