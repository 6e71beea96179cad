/*
 * Hosts the current-loop tuning page, where tabs switch the main area among three views owned by
 * one CurrentHandler: tuning, step command and open loop. The handler drives the page's enabled
 * state through its operation started/ended events, and Apply/Refresh disable the page before
 * handing off, so it stays disabled until OnOperationEnded fires. Once a recording viewer is
 * supplied, the handler's recording events are wired straight to it, and forfeiting the viewer
 * switches the handler to external graphics. Prev/Next buttons raise InternalToolChangedEvent, and
 * the chosen tab is saved under "Current_SubTool".
 */
using DataRecLib;
using DataRecLib.Models;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteControls;
using PCSuiteControls.ColorBuilders;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using TuningLib.Current;

namespace PCSuite
{
    /// <summary>
    /// Interaction logic for Tuning_CurrentControl.xaml
    /// </summary>
    public partial class Tuning_CurrentControl : UserControl, IMainTool, ITuningPage, IRecordingTool, IPageWithStatus, IApplyOrRefreshData, ISnapshotPage
	{
		/// <summary>
		/// Raised with the message "Prev" or "Next" from the two navigation buttons.
		/// </summary>
		public event SimpleEvent InternalToolChangedEvent;
		/// <summary>
		/// Set by the host and called when the handler raises its own RequestSnapshot.
		/// </summary>
		public Action RequestSnapshot { get; set; }

		private const string CurrTuneStr = "Current Tuning";
		private const string CurrStepStr = "Current Step Command";
		private const string CurrOLStr = "Current Open Loop";

		private readonly CurrentHandler _CurrentHandler = new();
		private GraphicViewerControl _GraphicViewerControl;
		private readonly FloatingDataRecUsedText _FloatingDataRecUsed = new();


		public Tuning_CurrentControl()
        {
            InitializeComponent();

            // These toggle the whole page, so the tabs and Prev/Next buttons are also disabled
            // while an operation runs.
            _CurrentHandler.OnOperationStarted += () => { EnableConnectedControl(false); };
            _CurrentHandler.OnOperationEnded += () => { EnableConnectedControl(true); };
            // The property is read at call time, so the host may assign it after construction; if
            // it is unset, nothing happens.
            _CurrentHandler.RequestSnapshot += () => { RequestSnapshot?.Invoke(); };

            TAB_Buttons.AddButton(CurrTuneStr);
			TAB_Buttons.AddButton(CurrStepStr);
			TAB_Buttons.AddButton(CurrOLStr);
			TAB_Buttons.ButtonClickedEvent += TAB_Buttons_Clicked;

			// When no tab was saved, "Current Tuning" is used as the default selection.
			string SelectedButton = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("Current_SubTool", CurrTuneStr);
			TAB_Buttons.ClickButton(SelectedButton);
			// In this class only the handler's OnOperationEnded re-enables the page; Connect does
			// not enable it directly.
			EnableConnectedControl(false);
		}

		public void SetEstimatedBW(string result, string tooltip)
		{
			// Forwards to the bandwidth-measurement model held by the handler.
			_CurrentHandler.MeasureBW_M.SetEstimatedBW(result, tooltip);
		}

		public void SetPrevNextButtonsState(bool prevEnabled, bool nextEnabled)
		{
			BTN_Prev.IsEnabled = prevEnabled;
			BTN_Next.IsEnabled = nextEnabled;
		}

		public void Connect(string axis)
		{
			_CurrentHandler.Connect(axis);
			// Also sets the handler's Axis property to the connected axis.
			AxisChanged(axis);
		}

		public void Disconnect()
		{
			_CurrentHandler.Disconnect();
			EnableConnectedControl(false);
		}

		public bool IsCanExitPage()
		{
			// cancel measure before exit page
			if (_CurrentHandler.MeasureModel.MeasureInProgress)
			{
				// Declining here refuses the exit before unsaved changes are checked. On Yes,
				// CancelMeasure is only set as a flag, and the method goes on without waiting for
				// the measurement to stop.
				if (!ModalDialogHandler.Instance.Show(TuningLib.Current.CurrentTuning.ToolNameL, "Measure in progress.\nAre you sure you wish to cancel?", EDialogTheme.BLUE, "Yes", "No"))
				{
					return false;
				}

				_CurrentHandler.MeasureModel.CancelMeasure = true;
			}

			// With no unsaved changes the page may close; otherwise the dialog's result decides.
			return !IsDataChanged() || ModalDialogHandler.Instance.Show(TuningLib.Current.CurrentTuning.ToolNameL, "Are you sure you wish to lose your changes?", EDialogTheme.BLUE, "Yes", "No");
		}

		public bool IsDataChanged()
		{
			return _CurrentHandler.IsDataChanged;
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

		public void AxisChanged(string axis)
		{
			_CurrentHandler.Axis = axis;
		}

		public void ViewChanged(string newView)
		{
		}

		public void SetGraphicControl(object graphicViewerControl)
		{
			// The cast throws InvalidCastException if any other type is passed.
			_GraphicViewerControl = (GraphicViewerControl)graphicViewerControl;
			CC_DataRec.Content = _GraphicViewerControl;

			// Subscriptions are added on each call and none are removed here.
			_CurrentHandler.SetRecordingDataEvent += new(_GraphicViewerControl.SetRecordingData);
			_CurrentHandler.StartAutoRecordingEvent += new(_GraphicViewerControl.StartExtAutoRecording);
			// Wrapped in a lambda so StartRecording always receives true.
			_CurrentHandler.StartRecordingEvent += new(()=>_GraphicViewerControl.StartRecording(true));
			_CurrentHandler.StopRecordingEvent += new(_GraphicViewerControl.StopExtAutoRecording);
		}

		public bool IsGraphicControlEnabledInCurrentView()
		{
			return true;
		}

		public void ForfeitGraphicControl(bool doForfeit)
		{
			// While another page holds the viewer, the handler is told to use external graphics;
			// restoring the viewer clears that flag.
			if (doForfeit)
			{
				CC_DataRec.Content = _FloatingDataRecUsed;
				_CurrentHandler.ExternalGraphicsEnabled = true;
			}
			else
			{
				CC_DataRec.Content = _GraphicViewerControl;
				_CurrentHandler.ExternalGraphicsEnabled = false;
			}
		}

		public void ApplyAll()
		{
			// Reuses the click handler with null arguments, so both paths disable the page before
			// delegating.
			BTN_ApplyAll_Click(null, null);
		}

		public void RefreshAll()
		{
			BTN_RefreshAll_Click(null, null);
		}

		public void SetStatusControl(object statusControl)
		{
			this.StatusContainer.Content = statusControl;
		}

		public void AppendSnapshotParams(SnapshotParams p)
		{
			_CurrentHandler.AppendSnapshotParams(p);
		}

		#region UI events
		private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
			// The page is re-enabled only when the handler raises OnOperationEnded.
			EnableConnectedControl(false);
			_CurrentHandler.RefreshAll();
		}

		private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
		{
			EnableConnectedControl(false);
			_CurrentHandler.ApplyAll();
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

		private void EnableConnectedControl(bool isEnabled)
		{
			// Runs on the page's Dispatcher so handler events from other threads can toggle
			// IsEnabled; Invoke blocks until the change is made.
			Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
			{
				IsEnabled = isEnabled;
			}));
		}

		private void TAB_Buttons_Clicked(object sender, SimpleEvent_EventArgs e)
		{

			// Any other message leaves the content unchanged, but it is still saved as the
			// selected tab.
			if (e.Message == CurrTuneStr)
				CC_Main.Content = _CurrentHandler.CurrentTuning;
			else if (e.Message == CurrStepStr)
				CC_Main.Content = _CurrentHandler.CurrentCommand;
			else if (e.Message == CurrOLStr)
				CC_Main.Content = _CurrentHandler.CurrentOL;

			SettingsHandler.Instance.SetSettingsData("Current_SubTool", e.Message);
		}
	}
}
