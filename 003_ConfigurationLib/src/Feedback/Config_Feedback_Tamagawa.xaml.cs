/*
 * Reads or writes an absolute-encoder register on one axis by sending command strings that begin
 * with Axis. Reads and writes use two separate bulk senders. A write is sent only when both inputs
 * are valid, and a successful write sets their colours back to normal.
 */
using GeneralComms;

using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using System;

using PCSuiteCommons;
using PCSuiteControls;

using QualaTix;
using SyvaZo.Services;

namespace ConfigurationLib.Feedback
{
    public partial class Config_Feedback_Tamagawa
	{
		public string Axis { get; set; } 

		private readonly BulkSender _SendRead = new(true);
        private readonly BulkSender _SendWrite = new(true);

        public Config_Feedback_Tamagawa()
		{
			InitializeComponent();

			BTN_Write.Click += SendWrite;
			BTN_Read.Click += SendRead;

			// A null or empty state counts as success. Control colours can only be changed on the
			// UI thread, so the update goes through the Dispatcher.
			_SendWrite.OnDone += (_, state) =>
			{
				Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
				{
					if (string.IsNullOrEmpty(state))
					{
						SITB_EncAbsAddr.SetNormalForeground();
						SITB_EncAbsWData.SetNormalForeground();
					}
				}));
			};
		}

		private void SendWrite(object sender, RoutedEventArgs e)
		{
			if (!SITB_EncAbsAddr.IsValid || !SITB_EncAbsWData.IsValid)
			{
				ModalDialogHandler.Instance.Show(MenuIcons.S_Config_Feedbacks, "Invalid 'address'/'write' value", EDialogTheme.Generic, "", "");
				return;
			}

			// Address and data are set before the type, and the send command comes last. For
			// example, Axis "X" with address 5 gives "XEncAbsAddr=5". A write uses type 1 and a
			// read uses type 0.
			_SendWrite.Send(
			[
					$"{Axis}EncAbsAddr={SITB_EncAbsAddr.Value}",
					$"{Axis}EncAbsWData={SITB_EncAbsWData.Value}",
					$"{Axis}EncAbsWRType=1",
					$"{Axis}EncAbsSendCmd",
			]);
		}

		private void SendRead(object sender, RoutedEventArgs e)
		{
			_SendRead.Send(
			[
					$"{Axis}EncAbsWRType=0",
					$"{Axis}EncAbsSendCmd",
			]);
		}
	}
}
