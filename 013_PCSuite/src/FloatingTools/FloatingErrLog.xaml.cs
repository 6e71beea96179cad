/*
 * Shows the controller error log with a coloured indicator. The log is refreshed by button, after
 * a clear, or on a timer. Refresh starts the reader only while connected and when no read is
 * pending, and it disables the window until the reader's ready or error event re-enables it and
 * sets the colour and text. The timer fires on a thread-pool thread, so all UI updates go through
 * Dispatcher.Invoke. As with the outputs window, closing only hides it unless ForceClose ran
 * first.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using GeneralServices.Interfaces;
using PCSuiteCommons;
using PCSuiteControls;
using Local = QualaTix.Local;
using System.Timers;

namespace PCSuite.FloatingTools
{
	public partial class FloatingErrLog : StyledWindow, IFloatingWindow
	{
		public const string WindowStr = "FloatingErrorLog";
		public string WindowTitle { get { return WindowStr; } }
		public bool NotForSingleAxis { get { return false; } }

		public string Axis { get; set; }

		private readonly ErrorLogReader _ErrorLogReader = new ErrorLogReader("\r\n");
		private readonly APISendWrapper _ClearLog_SOM = new APISendWrapper(true);
		/// <summary>
		/// Repeats until stopped. The interval is set by the auto-refresh combo handler.
		/// </summary>
		private readonly Timer _AutoRefreshTimer = new Timer { AutoReset = true };

		private bool _IsConnected;
		/// <summary>
		/// Guards against overlapping reads. Set under _RefreshLock when a read starts, and
		/// otherwise set and cleared through SetInProcess.
		/// </summary>
		private bool _IsInProcess;
		private readonly object _RefreshLock = new object();
		private bool _RealClose;

		public FloatingErrLog()
		{
			InitializeComponent();
			_ErrorLogReader.ErrorLogReadyEvent += ErrorLogReady;
			_ErrorLogReader.ErrorEvent += ErrorLogErrorEvent;
			// After a clear, the log is reread so the display shows the emptied log.
			_ClearLog_SOM.ServiceEndedEvent += (s, e) => Refresh();
			_ClearLog_SOM.ErrorEvent += (s, e) =>
			{
				SetLogColor(true);
				SetLogText(Local.FailedClearingLog);
			};
			_AutoRefreshTimer.Elapsed += (s, e) => Refresh();
			CHECKB_OnTop.IsChecked = SettingsHandler.Instance.GetBoolSettingsDataSetDefaultOnFail("FloatingErrorLog_IsOnTop", false);
			// Restoring the saved index can raise SelectionChanged and start the timer. Its
			// refreshes do nothing until Connect runs.
			CBOX_AutoRefresh.SelectedIndex = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail("FloatingErrorLog_AutoRefreshIdx", 0);
			Loaded += (s, e) => WindowPositionHelper.RestoreWindowPosition(this, WindowTitle, GetVisualChild(0));
		}

		public void Connect(string axis, string connectionName, bool connectOnlyIfVisible = false)
		{
			Title = Local.Format(Local.FloatingWindowErrorLog, connectionName);
			if (connectOnlyIfVisible && Visibility != Visibility.Visible) return;
			Axis = axis;
			if (_IsConnected) return;
			// The flag is set before Refresh, because Refresh returns early while not connected.
			_IsConnected = true;
			Refresh();
		}

		public void Disconnect()
		{
			if (!_IsConnected) return;
			// Only the flag is cleared. The timer keeps running, but its refreshes do nothing
			// until the next Connect.
			_IsConnected = false;
		}

		public void ForceClose() //Called by Main Window to close the FloatingTools Management
		{
			//Save the Window Location
			WindowPositionHelper.SaveWindowPosition(this, WindowStr);
			SettingsHandler.Instance.SetSettingsData("FloatingErrorLog_IsOnTop", CHECKB_OnTop.IsChecked.GetValueOrDefault().ToString());
			_RealClose = true;
			_AutoRefreshTimer.Stop();
			_AutoRefreshTimer.Dispose();
			Close();
		}

		private void BTN_Refresh_OnClick(object sender, RoutedEventArgs e)
		{
			Refresh();
		}

		private void BTN_Clear_OnClick(object sender, RoutedEventArgs e)
		{
			_ClearLog_SOM.SendMessage("A", "ClearErr");
		}

		private void CBOX_AutoRefresh_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			SettingsHandler.Instance.SetSettingsData("FloatingErrorLog_AutoRefreshIdx", CBOX_AutoRefresh.SelectedIndex.ToString());
			// Index 0 turns auto-refresh off, and 1, 2 and 3 mean 10, 30 and 60 seconds. One
			// refresh runs at once instead of waiting for the first tick.
			_AutoRefreshTimer.Stop();
			if (CBOX_AutoRefresh.SelectedIndex == 0) return;
			Refresh();
			_AutoRefreshTimer.Interval = 1000 * (CBOX_AutoRefresh.SelectedIndex == 1 ? 10 :
												 CBOX_AutoRefresh.SelectedIndex == 2 ? 30 :
																					   60);
			_AutoRefreshTimer.Start();
		}

		#region On Ready Refresh

		private void Refresh()
		{
			lock (_RefreshLock)
			{
				if (!_IsConnected || _IsInProcess) return;
				_IsInProcess = true;
			}
			SetInProcess(true);
			_ErrorLogReader.Start();
		}

		private void ErrorLogReady(object sender, SimpleEvent_EventArgs args)
		{
			SetInProcess(false);
			SetLogColor(false);
			SetLogText(args.Message + "\r\n");
		}

		private void ErrorLogErrorEvent(object sender, SimpleEvent_EventArgs args)
		{
			SetInProcess(false);
			SetLogColor(true);
			SetLogText(Local.Format(Local.ControllerErrorLogFailed, args.Message));
		}

		private void SetLogText(string text)
		{
			Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => TBLOCK_Log.Text = text));
		}

		private void SetLogColor(bool isError)
		{
			SolidColorBrush clr;

			// Error forces red. With no entries it is green. Otherwise, if the latest entry is
			// under 1 minute old it is red, and under 5 minutes orange. Older logs are yellow up
			// to 5 entries, orange up to 10, and red beyond that.
			var timeDiff = DateTime.Now - _ErrorLogReader.LatestErrorTime;
			if (isError) clr = Commons.CLR_RedDark;
			else if (_ErrorLogReader.NumOfLogEntries == 0) clr = Commons.CLR_GreenDark;
			else if (timeDiff.TotalMinutes < 1) clr = Commons.CLR_RedDark;
			else if (timeDiff.TotalMinutes < 5) clr = Commons.CLR_Orange;
			else if (_ErrorLogReader.NumOfLogEntries <= 5) clr = Commons.CLR_Yellow;
			else if (_ErrorLogReader.NumOfLogEntries <= 10) clr = Commons.CLR_Orange;
			else clr = Commons.CLR_RedDark;
			Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => BRDR_Led.Background = clr));
		}

		private void SetInProcess(bool isInProcess)
		{
			// Disabling the window blocks the buttons and combo while a read is in progress.
			Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => IsEnabled = !isInProcess));
			_IsInProcess = isInProcess;
		}
		#endregion

		[SuppressMessage("AsyncUsage.CSharp.Warning", "AsyncUsage.CSharp.Warning")]
		private void FloatingErrLogWindow_OnClosing(object sender, CancelEventArgs e)
		{
			if (_IsConnected) Disconnect();
			if (_RealClose) return;
			e.Cancel = true;
			Hide();
		}
	}
}
