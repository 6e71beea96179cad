/*
 * Hosts the DigitalIO control and greys out the whole page while a transfer or a flash save is
 * running. Each action (apply, refresh, save, axis change, disconnect) first disables the page.
 * The page is enabled again only when DigitalIO or the save wrapper raises an ended or error
 * event. Leaving the page and saving both ask the user first when DigitalIO reports unsent
 * changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using GeneralServices;
using PCSuiteControls;
using GeneralServices.Interfaces;
using SyvaZo.Services;
using GeneralComms;

namespace PCSuite
{
	/// <summary>
	/// Interaction logic for IO_Digital.xaml
	/// </summary>
	public partial class IO_Digital : UserControl, IMainTool, IApplyOrRefreshData
	{
		/// <summary>
		/// Sends the flash save command; its ended and error events are the only way the page is
		/// re-enabled after a save.
		/// </summary>
		readonly APISendWrapper _SaveSOM = new APISendWrapper(true);

		public IO_Digital()
		{
			InitializeComponent();
			// Both the ended and the error events re-enable the page, so a failed transfer does
			// not leave it locked.
			this.DigitalIO.DownloadEndedEvent += (sender, args) => this.EnableConnectedControl(true);
			this.DigitalIO.UploadEndedEvent += (sender, args) => this.EnableConnectedControl(true);

			this.DigitalIO.ErrorEvent += (sender, args) => this.EnableConnectedControl(true);

			this._SaveSOM.ErrorEvent += (sender, args) => this.EnableConnectedControl(true);

			this._SaveSOM.ServiceEndedEvent += (object sender, SyvaZoEventArgs args) => this.EnableConnectedControl(true);

			// The page starts disabled and stays that way until a first transfer or save finishes.
			this.EnableConnectedControl(false);

		}

		public void SetDigitalSubTool(string subTool)
		{
			DigitalIO.SetSubTool(subTool);
		}

		#region IMainTool Members
		public void Connect(string axis)
		{
			this.DigitalIO.Connect(axis);
		}

		public void Disconnect()
		{
			this.DigitalIO.Disconnect();
			this.EnableConnectedControl(false);
		}

		public bool IsCanExitPage()
		{
			// A No answer in the dialog returns false and keeps the user on the page.
			return !this.IsDataChanged() || ModalDialogHandler.Instance.Show("Discrete IOs", "Are you sure you wish to lose your changes?", EDialogTheme.DualButton, "Yes", "No");
		}

		public bool IsDataChanged()
		{
			return this.DigitalIO.IsDataChanged();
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
			// Disables the page before handing over the new axis. It is enabled again only by a
			// later ended or error event.
			this.EnableConnectedControl(false);
			this.DigitalIO.Axis = axis;
		}

		public void ViewChanged(string newView)
		{
			//do nothing
		}

		#endregion

		#region IApplyOrRefreshData Members

		public void ApplyAll()
		{
			this.EnableConnectedControl(false);
			this.DigitalIO.ApplyAll();
		}

		public void RefreshAll()
		{
			this.EnableConnectedControl(false);
			this.DigitalIO.RefreshAll();
		}

		#endregion

		#region evtHandlers
		private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
		{
			this.RefreshAll();
		}

		private void BTN_ApplyAll_Click(object sender, RoutedEventArgs e)
		{
			this.ApplyAll();
		}

		private void BTN_SaveToFlash_Click(object sender, RoutedEventArgs e)
		{
			// With pending changes, Cancel stops the save before the page is disabled, so nothing
			// is left greyed out.
			if (this.IsDataChanged() && !ModalDialogHandler.Instance.Show("Discrete IOs", "Some changes were not downloaded to the controller.\nTo save anyway, press OK\nTo cancel press Cancel", EDialogTheme.DualButton, "OK", "Cancel"))
			{
				return;
			}

			this.EnableConnectedControl(false);
			// Sends the Save command with the A argument. The page stays disabled until _SaveSOM
			// raises ServiceEndedEvent or ErrorEvent.
			this._SaveSOM.SendMessage("A", "Save");
		}
		#endregion

		#region helpers

		private void EnableConnectedControl(bool isEnabled)
		{
			// The ended and error events may fire off the UI thread, so the change to IsEnabled is
			// marshalled through the Dispatcher.
			this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
			delegate()
			{
				this.IsEnabled = isEnabled;
			}));
		}

		#endregion

	}
}
