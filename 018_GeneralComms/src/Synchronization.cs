/*
 * Ties a set of UI controls to device parameters: upload reads values into the controls, and
 * download writes their values to the device. DataControlsDL drops commands marked DontDownload
 * and passes the rest to a bulk download. DataControlsSync checks each command's control in
 * InitCommands and hooks its change events to mark edits and raise the owner's callback. It also
 * splits supported from unsupported mnemonics and runs one upload, download or clear at a time
 * under _InProgress. Both transfer kinds finish in HandleDone, which clears the busy flag and
 * raises the matching ended or error event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteCommons.CustomControls;
using PCSuiteControls;

namespace GeneralComms
{
  public class DataControlsDL
  {
    private readonly BulkDownloadExt _BulkDownload = new BulkDownloadExt();
    private List<MsgToControlArgs> _BulkCommands;

    public Action<string> OnDone { get; set; }

    public DataControlsDL()
      {
        _BulkDownload.OnDone += err => OnDone?.Invoke(err);
      }

    public void StartDownloading(List<MsgToControlArgs> commands, string axis, bool dlOnlyIfDiff = false)
    {
      // A null or empty list reports success at once with an empty error string.
      if (commands == null || commands.Count == 0)
      {
        OnDone?.Invoke("");
        return;
      }
      try
      {
        _BulkCommands = commands.Where(d => !d.DontDownload).ToList();

        _BulkDownload.StartDownload(_BulkCommands.Select(d => new BulkMsgExt(axis, d, dlOnlyIfDiff)).ToList());
      }
      catch (Exception e)
      {
        // An exception while building the messages is reported through OnDone the same way as a
        // failed download.
        OnDone?.Invoke(e.Message);
      }
    }
  }

  public class DataControlsSync
	{
		private readonly BulkUploadExt _BulkUpload = new BulkUploadExt();
		private readonly DataControlsDL _BulkDownload = new DataControlsDL();
		/// <summary>
		/// Only supported commands take part in upload, download and validation; unsupported ones
		/// are kept only so ClearControls can reset them.
		/// </summary>
		private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();
		private readonly List<MsgToControlArgs> _UnsupportedCommands = new List<MsgToControlArgs>();
		/// <summary>
		/// Extra controls reset by ClearControls but never transferred.
		/// </summary>
		private readonly List<MsgToControlArgs> _ControlsForClear = new List<MsgToControlArgs>();

		private readonly Action _DataChangedEvent;

		private readonly string _Owner;

		/// <summary>
		/// Set for the length of an upload, download or clear; while it is set, every public action
		/// returns without doing anything.
		/// </summary>
		private bool _InProgress;

		public static string UnknownStr { get; } = "Unknown";

		public event SimpleEvent UploadEndedEvent;
		public event SimpleEvent DownloadEndedEvent;
		public event SimpleEvent ErrorEvent;

		/// <summary>
		/// When false, edited controls are not marked blue.
		/// </summary>
		public bool SetModifiedFG { get; set; } = true;

		/// <summary>
		/// Name is the owner shown with the invalid-data dialog; DataChangedAction is raised on
		/// every user edit of a hooked control.
		/// </summary>
		public DataControlsSync(string Name, Action DataChangedAction = null)
		{
			_Owner = Name;
			_DataChangedEvent = DataChangedAction;

			_BulkUpload.OnDone += err => HandleDone(err, true);
			_BulkDownload.OnDone += err => HandleDone(err, false);
		}

		/// <summary>
		/// Can be called again to rebind. Each handler is removed before it is added, so repeated
		/// calls never attach a handler twice.
		/// </summary>
		public void InitCommands(List<MsgToControlArgs> commands, List<MsgToControlArgs> controlsForClear = null)
		{
			if (_InProgress)
				return;

			_Commands.Clear();
			_UnsupportedCommands.Clear();
			_ControlsForClear.Clear();
			if (controlsForClear != null)
				_ControlsForClear.AddRange(controlsForClear);

			foreach (var command in commands)
			{
				var ctrlNeedTooltip = command.UiControl;

				var isRange = false;

				switch (command.Type)
				{
					case MsgToControlArgs.ControlType.TBOX:
						var tb = (System.Windows.Controls.TextBox)ctrlNeedTooltip;
						tb.KeyUp -= InvokeTBOX_OnKeyUp;
						tb.KeyUp += InvokeTBOX_OnKeyUp;
						isRange = true;
						break;
					case MsgToControlArgs.ControlType.STB:
						{
							// SmartTextBox is cast unconditionally before checking for the integer
							// kind.
							if (!SetModifiedFG)
								((SmartTextBox)ctrlNeedTooltip).IsSetModifiedFG = false;
							var sitb = ctrlNeedTooltip as SmartIntTextBox;
							if (sitb != null)
							{
								sitb.DataChangedEvent -= InvokeSITB_DataChangedEvent;
								if (!command.IgnoreDataChanged)
									sitb.DataChangedEvent += InvokeSITB_DataChangedEvent;
							}
							else
							{
								var Sdtb = (SmartDoubleTextBox)ctrlNeedTooltip;
								Sdtb.DataChangedEvent -= InvokeSDTB_DataChangedEvent;
								if (!command.IgnoreDataChanged)
									Sdtb.DataChangedEvent += InvokeSDTB_DataChangedEvent;
							}
							isRange = true;
						}
						break;
					case MsgToControlArgs.ControlType.CBOX:
						var cbox = (System.Windows.Controls.ComboBox)ctrlNeedTooltip;

						var nKeepUnknown = 0;
						foreach (var item in cbox.Items)
						{
							if (!(item is System.Windows.Controls.ComboBoxItem ci))
								continue;
							if (!(ci.Content is string s) || s != UnknownStr)
								continue;
							// Unknown items are forced disabled, so a value with no match can be
							// displayed but not picked.
							ci.IsEnabled = false;
							nKeepUnknown++;
						}
						
						cbox.SelectionChanged -= InvokeCBOX_DataChanged;
						if (!command.IgnoreDataChanged)
							cbox.SelectionChanged += InvokeCBOX_DataChanged;
						break;
					case MsgToControlArgs.ControlType.CHECKB:
						var ckb = (System.Windows.Controls.CheckBox)ctrlNeedTooltip;

						ckb.Checked -= InvokeCHECKB_DataChanged;
						ckb.Unchecked -= InvokeCHECKB_DataChanged;
						if (!command.IgnoreDataChanged)
						{
							ckb.Checked += InvokeCHECKB_DataChanged;
							ckb.Unchecked += InvokeCHECKB_DataChanged;
						}

						break;
				}

				// A control with a scaling factor, or one that asks to skip it, gets no range tooltip.
				isRange &= command.Factor == null && !command.SkipTooltipRange;
				// A scaled or opted-out control gets no range text. A false return marks the
				// mnemonic unsupported, and a command that was unsupported before but passes now
				// is re-enabled.
				if (Services.HandleControlTooltip(command.Message, command.UiControl, isRange, command.Axis, command.DontTouchTooltip))
				{
					// valid control
					if (command.Unsupported)
					{
						// go back to writable
						command.UiControl.IsEnabled = true;
						command.Unsupported = false;
					}
					_Commands.Add(command);
				}
				else
				{
					// unsupported mnemonic
					command.Unsupported = true;
					_UnsupportedCommands.Add(command);

					// Unsupported commands stay out of _Commands, so transfers skip them.
					command.SetControlUnsupported();
				}
			}
		}

		public void StartUploading(string axis)
		{
			if (_InProgress)
				return;
			_InProgress = true;
			// Removing before adding keeps one subscription even when transfers run back to back.
			Services.OnClearConnectionState -= ClearConnectionState;
			Services.OnClearConnectionState += ClearConnectionState;

			_BulkUpload.StartUpload(axis, _Commands);
		}

		public void StartDownloading(string axis, bool queryAllBeforeDl = false)
		{
			if (_InProgress)
				return;
			_InProgress = true;
			Services.OnClearConnectionState -= ClearConnectionState;
			Services.OnClearConnectionState += ClearConnectionState;

			// All invalid strings are joined. If any exist, nothing is written, the dialog shows
			// them, and ErrorEvent carries the same text.
			var invData = GetInvalidDataControls(_Commands);
			if (!string.IsNullOrEmpty(invData))
			{
				ModalDialogHandler.Instance.Show(_Owner, $"Invalid parameters: {invData}");
				HandleDone(invData, false);
				return;
			}

			_BulkDownload.StartDownloading(_Commands, axis, queryAllBeforeDl);
		}

		/// <summary>
		/// Concatenates with no separator; the result is empty when every control holds valid data.
		/// </summary>
		public string GetInvalidDataControls(List<MsgToControlArgs> commands) => commands.Aggregate("", (current, command) => current + command.GetInvalidDataString(true));

	    public void ClearControls()
		{
			if (_InProgress)
				return;
			// The flag is raised during the clearing so that control events fired while clearing
			// cannot start another action.
			_InProgress = true;

			foreach (var command in _Commands)
				command.ClearControl();

			foreach (var command in _UnsupportedCommands)
				command.ClearControl();

			foreach (var command in _ControlsForClear)
				command.ClearControl();

			_InProgress = false;
		}

		// Resetting the connection clears the busy flag, so a transfer cut off by a disconnect
		// does not block later ones. Subscribed only during a transfer, so the static event does
		// not keep this instance alive.
		private void ClearConnectionState()
		{
			_InProgress = false;
			Services.OnClearConnectionState -= ClearConnectionState;
		}

		private void HandleDone(string err, bool uploading)
		{
			_InProgress = false;
			Services.OnClearConnectionState -= ClearConnectionState;
			// After a disconnect the busy flag is still cleared, but neither ended nor error
			// events are raised.
			if (!CommAPIWrapper.Instance.IsConnected)
				return;
			if (!string.IsNullOrEmpty(err))
				ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs(err));
			else
			{
				if (uploading)
					UploadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
				else
					DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs());
			}
		}

		private void InvokeTBOX_OnKeyUp(object sender, System.Windows.Input.KeyEventArgs keyEventArgs)
		{
			// Any key release marks the text box as edited, even a key that changes nothing.
			if (SetModifiedFG) ((System.Windows.Controls.Control)sender).Foreground = PCSuiteCommons.Commons.CLR_Blue;
			_DataChangedEvent?.Invoke();
		}

		private void InvokeSITB_DataChangedEvent(SmartIntTextBox smartIntTextBox)
		{
			_DataChangedEvent?.Invoke();
		}

		private void InvokeSDTB_DataChangedEvent(SmartDoubleTextBox smartIntTextBox)
		{
			_DataChangedEvent?.Invoke();
		}

		private void InvokeCBOX_DataChanged(object sender, System.Windows.RoutedEventArgs routedEventArgs)
		{
			if (SetModifiedFG) ((System.Windows.Controls.Control)sender).Foreground = PCSuiteCommons.Commons.CLR_Blue;
			_DataChangedEvent?.Invoke();
		}

		private void InvokeCHECKB_DataChanged(object sender, System.Windows.RoutedEventArgs routedEventArgs)
		{
			// Check boxes are marked on their background rather than their foreground.
			if (SetModifiedFG) ((System.Windows.Controls.Control)sender).Background = PCSuiteCommons.Commons.CLR_Blue;
			_DataChangedEvent?.Invoke();
		}
	}
}
