using System.Windows;
using System.Windows.Controls;
using static SyvaZo.CommAPIWrapper;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using System;
using System.Windows.Threading;

namespace ConfigurationLib.Analog
{
	/// <summary>
	/// Interaction logic for AnalogIOs.xaml
	/// </summary>
	public partial class AnalogIOs: UserControl, IConfiguration, ISnapshotPage
	{
		// Event forwarded from what's currently open
		public event SimpleEvent UploadEndedEvent;

		// Event forwarded from what's currently open
		public event SimpleEvent DownloadEndedEvent;

		// Event forwarded from what's currently open
		public event SimpleEvent ErrorEvent;
		// Executed when the summary button is clicked.
		public Action OpenFloatingFuncs { get; set; }

		public AnalogIOs()
		{
			InitializeComponent();

			// Connect is chained, output first and then input, because the output connect can
			// change the axis the input must use.
			CONF_AnalogOutput.ConnectEnded += (sender, args) =>
			{
				// Completion events may arrive off the UI thread, so the input panel is touched
				// through the Dispatcher.
				Dispatcher.Invoke(DispatcherPriority.Normal,
					              new Action(() => { CONF_AnalogInput.Connect(Axis); }));
			};
			CONF_AnalogInput.ConnectEnded += (sender, args) => { RefreshAll(); };

			// An axis change follows the same output-then-input order as connecting.
			CONF_AnalogOutput.SetAxisEnded += (sender, args) =>
			{
				Dispatcher.Invoke(DispatcherPriority.Normal,
					              new Action(() => { CONF_AnalogInput.Axis = Axis; }));
			};
			CONF_AnalogInput.SetAxisEnded += (sender, args) => { RefreshAll(); };

			CONF_AnalogOutput.UploadEndedEvent += (sender, args) =>
			{
				// Refresh because the axis might have changed on the controller
				Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
				{
					CONF_AnalogInput.RefreshAll();
				}));
			};

			// Only the input's completion is forwarded outward, because it always runs last in the
			// chain.
			CONF_AnalogInput.UploadEndedEvent += (sender, args) => { UploadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs()); };

			CONF_AnalogOutput.DownloadEndedEvent += (sender, args) =>
			{
				Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
				{
					// The input is not affected by gains, need only to apply everything on the second part
					CONF_AnalogInput.ApplyAll();
				}));
			};

			CONF_AnalogInput.DownloadEndedEvent += (sender, args) =>	{ DownloadEndedEvent?.Invoke(this, new SimpleEvent_EventArgs()); };
			CONF_AnalogOutput.ErrorEvent += (sender, args) => { ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs()); };
			CONF_AnalogInput.ErrorEvent += (sender, args) => { ErrorEvent?.Invoke(this, new SimpleEvent_EventArgs()); };

			BTN_OpenFuncsSummary.Visibility = Visibility.Hidden;

			BTN_OpenFuncsSummary.Click += (s, e) => { OpenFloatingFuncs?.Invoke(); };
		}

		public void Connect(string axis)
		{
			_Axis = axis;
			// The summary button is shown only when connected to a CI-Master.
			BTN_OpenFuncsSummary.Visibility = IdentityContainer.IsCiMaster ? Visibility.Visible : Visibility.Collapsed;

			// Refresh for output which can change the axis, then input
			CONF_AnalogOutput.Connect(axis);
		}

		public void Disconnect()
		{
			CONF_AnalogOutput.Disconnect();
			CONF_AnalogInput.Disconnect();
		}

		public bool IsDataChanged()
		{
			return CONF_AnalogOutput.IsDataChanged || CONF_AnalogInput.IsDataChanged;
		}

		public void RefreshAll()
		{
			// Refreshing starts at the output; the input refreshes when the output's upload ends.
			CONF_AnalogOutput.RefreshAll();
		}

		public void ApplyAll()
		{
			// Applying starts at the output; the input applies when the output's download ends.
			CONF_AnalogOutput.ApplyAll();
		}

		private string _Axis;
		public string Axis
		{
			get { return _Axis; }
			set
			{
				_Axis = value;

				// In and out are controlled from this class
				CONF_AnalogOutput.Axis = _Axis;
			}
		}

		public void AppendSnapshotParams(SnapshotParams p)
		{
			CONF_AnalogInput.AppendSnapshotParams(p);
			CONF_AnalogOutput.AppendSnapshotParams(p);
		}
	}
}
