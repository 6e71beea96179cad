/*
 * Shows and edits an axis's power and current protection limits, keeping the page's controls in
 * step with drive messages through a DataControlsSync. Connect checks which optional messages the
 * drive knows and hides their rows. RefreshAll then reads values into the controls, and ApplyAll
 * writes them back, skipping unsupported messages. When the ControlMode bit 3 checkbox is shown,
 * ApplyAll first reads ControlMode, merges the checkbox into bit 3 of a hidden textbox, and only
 * then starts the write. A flag tracks unsaved edits and is reset whenever a transfer ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using GeneralComms;
using GeneralServices;
using SyvaZo;
using SyvaZo.Services;

namespace ConfigurationLib
{
	/// <summary>
	/// Interaction logic for Config_Safe_PowerCurrent.xaml
	/// </summary>
	public partial class Config_Safe_PowerCurrent : UserControl, IConfiguration, ISnapshotPage
	{
		public Config_Safe_PowerCurrent()
		{
			InitializeComponent();

			// The warnings stay hidden until CurrentChanged compares real values.
			TBLOCK_UnitsInfo.Visibility = Visibility.Hidden;
			TBLOCK_CurrWarn.Visibility = Visibility.Hidden;
			TBLOCK_CurrProt.Visibility = Visibility.Hidden;


#region must appear before Init...

			// The callback clears _IsCanExitTool, so IsDataChanged reports true until the next
			// upload or download ends.
			_DataControlsSync = new DataControlsSync(
				"Power/Current protections",
				() => _IsCanExitTool = false);

			_DataControlsSync.UploadEndedEvent += UploadEndedEventHandler;
			_DataControlsSync.DownloadEndedEvent += DownloadEndedEventHandler;
			_DataControlsSync.ErrorEvent += ErrorEventHandler;

			_GetControlMode.ErrorEvent += ErrorEventHandler;
			_GetControlMode.ServiceEndedEvent += GotControlMode;
#endregion must appear before Init...

			_MaxMotorTempArgs = new MsgToControlArgs("MaxMotorTemp", SITB_MaxMotorTemp);
			_MotorTempUsedArgs = new MsgToControlArgs("MotorTempUsed", CHECKB_MotorTempUsed);
			// ControlMode is bound to a textbox created in code and never displayed, so its value
			// can be read and edited bit by bit through the checkbox.
			_ControlModeArgs = new MsgToControlArgs("ControlMode", _ControlModeSITB);

			_Commands = new List<MsgToControlArgs> {
				new MsgToControlArgs("ContCL", SITB_ContCL),
				new MsgToControlArgs("PeakCL", SITB_PeakCL),
				new MsgToControlArgs("PeakTime", SITB_PeakTime),
				new MsgToControlArgs("MaxPhaseCurr", SITB_MaxPhaseCurr),
				new MsgToControlArgs("MaxMotorCurr", SITB_MaxMotorCurr),
				new MsgToControlArgs("MinVBus", SITB_MinVBus),
				new MsgToControlArgs("MaxPwrTemp", SITB_MaxPwrTemp),
				new MsgToControlArgs("MaxVBus", SITB_MaxVBus),
				new MsgToControlArgs("MaxVBusTime", SITB_MaxVBusTime),
				new MsgToControlArgs("MaxVBusAbs", SITB_MaxVBusAbs),
				new MsgToControlArgs("MaxPWM", SDTB_MaxPWM) { Factor = new MsgToControlArgs.ScalingFactor(10.0, "F01") },
				_MaxMotorTempArgs,
				_MotorTempUsedArgs,
				_ControlModeArgs
			};

			// The checkbox has no message of its own. It is listed only so the sync clears it and
			// resets its colour after each transfer.
			_CommandsToClear = new List<MsgToControlArgs>
			{
				new MsgToControlArgs("", CHECKB_ControlMode_bit3),
			};

			SITB_ContCL.DataChangedEvent += CurrentChanged;
			SITB_PeakCL.DataChangedEvent += CurrentChanged;
			// void for SITB_PeakTime
			SITB_MaxPhaseCurr.DataChangedEvent += CurrentChanged;
			SITB_MaxMotorCurr.DataChangedEvent += CurrentChanged;

			CHECKB_MotorTempUsed.Checked += (object sender, RoutedEventArgs args) => SP_MaxMotorTemp.Visibility = Visibility.Visible;
			CHECKB_MotorTempUsed.Unchecked += (object sender, RoutedEventArgs args) => SP_MaxMotorTemp.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// The protection test uses &lt;=, so equal values also warn. For example, ContCL 10 and
		/// PeakCL 8 show the first warning. MaxMotorCurr 8 with PeakCL 8 shows the second.
		/// </summary>
		void CurrentChanged(SmartIntTextBox sitb)
		{
			TBLOCK_CurrWarn.Visibility = SITB_PeakCL.Value < SITB_ContCL.Value ? Visibility.Visible : Visibility.Collapsed;
			TBLOCK_CurrProt.Visibility = (SITB_MaxPhaseCurr.Value <= SITB_PeakCL.Value
				|| SITB_MaxMotorCurr.Value <= SITB_PeakCL.Value) ? Visibility.Visible : Visibility.Collapsed;
		}

		public void Connect(string axis)
		{
			Axis = axis;

			var hash = CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow;
			_MaxMotorTempSupported = hash.Contains(_MaxMotorTempArgs.Message.ToLower());
			_MotorTempUsedSupported = hash.Contains(_MotorTempUsedArgs.Message.ToLower());
			// Bit 3 has the value 8, so a ControlMode maximum below 8 cannot hold that bit.
			_ControlMode_bit3Supported = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ControlMode").MaxValue >= 8;

			SP_MaxMotorTemp.Visibility = _MaxMotorTempSupported ? Visibility.Visible : Visibility.Collapsed;
			SP_MotorTempUsed.Visibility = _MotorTempUsedSupported ? Visibility.Visible : Visibility.Collapsed;
			SP_ControlMode_bit3.Visibility = _ControlMode_bit3Supported ? Visibility.Visible : Visibility.Collapsed;

			// Runs last so the support flags and row visibility are already set.
			_DataControlsSync.InitCommands(_Commands, _CommandsToClear);
		}

		public void Disconnect()
		{
			_DataControlsSync.ClearControls();
			TBLOCK_CurrWarn.Visibility = Visibility.Hidden;
			TBLOCK_CurrProt.Visibility = Visibility.Hidden;
			_IsCanExitTool = true;
		}

		public bool IsDataChanged() => ! _IsCanExitTool;

		public void RefreshAll()
		{
			// Unsupported messages are left out of the read so the drive is never asked for them.
			_MaxMotorTempArgs.DontUpload = ! _MaxMotorTempSupported;
			_MotorTempUsedArgs.DontUpload = ! _MotorTempUsedSupported;
			_ControlModeArgs.DontUpload = ! _ControlMode_bit3Supported;
			_DataControlsSync.StartUploading(Axis);
		}

		public void ApplyAll()
		{
			// MaxMotorTemp is not written when the drive lacks it, or when MotorTempUsed exists
			// and is unchecked. A null IsChecked is not treated as unchecked.
			_MaxMotorTempArgs.DontDownload = ! _MaxMotorTempSupported || (_MotorTempUsedSupported && CHECKB_MotorTempUsed.IsChecked == false);
			_MotorTempUsedArgs.DontDownload = ! _MotorTempUsedSupported;
			_ControlModeArgs.DontDownload = ! _ControlMode_bit3Supported;
			// Reading ControlMode first keeps its other bits. GotControlMode continues the write
			// once the reply arrives.
			if(_ControlMode_bit3Supported)
				_GetControlMode.SendMessage(Axis, "ControlMode");
			else
				_DataControlsSync.StartDownloading(Axis, true);
		}

		public string Axis { get; set; }

		public void AppendSnapshotParams(SnapshotParams p) => p.AppendParams(_Commands);

		void UploadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
		{
			// The handler's Dispatcher.Invoke marshals the checkbox update onto the UI thread.
			if(_ControlMode_bit3Supported)
				this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action( ()
					=> CHECKB_ControlMode_bit3.IsChecked = _ControlModeSITB.Value.IsBitSet(3)
					));

			// Resets the colour of the checkbox after a read.
			foreach(var m in _CommandsToClear)
				m.SetControlColorNotModified();

			_IsCanExitTool = true;
			UploadEndedEvent?.Invoke(sender, new SimpleEvent_EventArgs());
		}

		readonly SmartIntTextBox _ControlModeSITB = new SmartIntTextBox();
		readonly APISendWrapper _GetControlMode = new APISendWrapper(true);

		void GotControlMode(object sender, SyvaZoEventArgs e)
		{
			// If parsing fails, controlMode is 0, so only bit 3 may end up set.
			int.TryParse(e.MsgReceived, out int controlMode);
			this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action( ()
				=> _ControlModeSITB.Value = controlMode.SetBit(3, CHECKB_ControlMode_bit3.IsChecked == true)
				));
			// Dispatcher.Invoke is synchronous, so the merged value is in place before the write
			// starts.
			_DataControlsSync.StartDownloading(Axis, true);
		}

		void DownloadEndedEventHandler(object sender, SimpleEvent_EventArgs e)
		{
			foreach(var m in _CommandsToClear)
				m.SetControlColorNotModified();

			// A finished write counts as saved, so IsDataChanged returns false again.
			_IsCanExitTool = true;
			DownloadEndedEvent?.Invoke(sender, new SimpleEvent_EventArgs());
		}

		/// <summary>
		/// Errors from both the sync and the ControlMode read are forwarded unchanged.
		/// </summary>
		void ErrorEventHandler(object sender, SimpleEvent_EventArgs e) => ErrorEvent?.Invoke(sender, e);

		/// <remarks>Required by <see cref="IConfiguration"/></remarks>
		bool _IsCanExitTool = true;
		readonly List<MsgToControlArgs> _Commands, _CommandsToClear;
		readonly DataControlsSync _DataControlsSync;
		/// <summary>
		/// Set by Connect and read by RefreshAll, ApplyAll and the handlers, so Connect must run
		/// first.
		/// </summary>
		bool _MaxMotorTempSupported, _MotorTempUsedSupported, _ControlMode_bit3Supported;
		readonly MsgToControlArgs _MaxMotorTempArgs, _MotorTempUsedArgs, _ControlModeArgs;

		public event SimpleEvent UploadEndedEvent, DownloadEndedEvent, ErrorEvent;
	}
}
