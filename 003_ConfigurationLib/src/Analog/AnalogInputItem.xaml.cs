using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using StatusesLib;
using System;
using PCSuiteCommons;
using PCSuiteCommons.CustomControls;
using GeneralComms;
using GeneralServices;

namespace ConfigurationLib.Analog
{
	/// <summary>
	/// Interaction logic for AnalogInputItem.xaml
	/// </summary>
	public partial class AnalogInputItem
	{
		/// <summary>
		/// Public so a parent can reach it; it is not part of the XAML layout and is never added to
		/// the visual tree here.
		/// </summary>
		public readonly TextBox AInModeTB = new TextBox();

		public AnalogInputItem(bool aInMuteRangeSupported)
		{
			InitializeComponent();

			// The smart boxes must start with no value, so the first value read from the
			// controller is treated as fresh data rather than an edit.
			System.Diagnostics.Debug.Assert(SmartDoubleTextBoxUtils.IsValueInitialized(SDTB_AInGain) == false);
			System.Diagnostics.Debug.Assert(SmartIntTextBoxUtils.IsValueInitialized(SITB_Offset) == false);
			System.Diagnostics.Debug.Assert(SmartIntTextBoxUtils.IsValueInitialized(SITB_Deadband) == false);
			System.Diagnostics.Debug.Assert(SmartDoubleTextBoxUtils.IsValueInitialized(SDTB_FirstOrderFilter) == false);

			// Hidden, not Collapsed, so the columns after the mute range stay aligned with the
			// other rows.
			SITB_AInMuteRange.Visibility = aInMuteRangeSupported ? Visibility.Visible : Visibility.Hidden;
			TBLOCK_AInMuteRangeUnits.Visibility = aInMuteRangeSupported ? Visibility.Visible : Visibility.Hidden;

			TBLOCK_Joystick.Visibility = Visibility.Hidden;

			SDTB_AInGain.DataChangedEvent += SdtbAInGainOnDataChangedEvent;

			List<string> choices = AInPortStatus.GetAInModeItems();
			for (int i = 0; i < choices.Count; i++)
			{
				CBOX_AInMode.Items.Add(new ComboBoxItem()
				{
					Content = choices[i],
				});
			}
			// A disabled last entry lets an unrecognised controller mode be shown without letting
			// the user pick it.
			CBOX_AInMode.Items.Add(new ComboBoxItem(){ Content = DataControlsSync.UnknownStr, IsEnabled = false});
		}

		// When the mode is changed by the user, or new information from the dsp arrived, update teh visibility of items
		private void CBOX_AInMode_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Index 5 is the mode that shows the joystick text; this depends on the order returned
			// by GetAInModeItems.
			TBLOCK_Joystick.Visibility = CBOX_AInMode.SelectedIndex == 5 ? Visibility.Visible : Visibility.Collapsed;
			SetUnits();
		}

		private void SdtbAInGainOnDataChangedEvent(SmartDoubleTextBox sdtb)
		{
			SetUnits();
		}

		// Sets the displayed unit based on the selected mode and gain factor.
		private void SetUnits()
		{
			// Units depend on both mode and gain, so this runs when either one changes; a gain of
			// exactly 1 picks the unity units.
			AInPortStatus.GetUnits(CBOX_AInMode.SelectedIndex, SDTB_AInGain.Value == 1,
								   out var strGainUnits, out var strIOUnits);

			LBL_GainUnits.Content = strGainUnits;

			TBLOCK_AInUnits.Text = strIOUnits;
		}
	}

	// Class to find states that analog inputs are set to use Tacho.
	/// <summary>
	/// The caller should create a new instance, assign it the OnDone function and call the Scan function.
	/// The OnDone could be called with an empty list if no analog input is set to Tacho, or with a list of commands in
	/// case one or more commands are set to Tacho. The commands can then (if more than one) be sorted to find the
	/// lowest port number.
	///
	/// When using multiple axes (the higher layer can do that), it is advised to keep only one instance.
	/// </summary>
	public class TachoFinder
	{
		private string _Axis;

		/// <summary>
		/// One sender is reused for every scan, so one instance should serve all axes.
		/// </summary>
		private readonly BulkSender _GetTacho = new BulkSender(sendImmediately : true);

		// Called when scanning is done, or in an error occurred.
		public Action<List<SyvaZo.Services.SyvaZoEventArgs>, string> OnDone { get; set; }

		public TachoFinder()
		{
			_GetTacho.OnDone += GotTachoState;
		}

		public void Scan(string axis)
		{
			_Axis = axis;
			List<string> mnemonics = new List<string>();
			// This must stay first in the list, because GotTachoState reads the user-units reply
			// at index 0 and the AInMode replies from index 1 on.
			mnemonics.Add(axis + "UsrUnits"); // Using this value, we would know if user units is used.

			SyvaZo.Services.MessageData dataAInPin = SyvaZo.CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("AInMode");
			if (SyvaZo.CommAPIWrapper.IdentityContainer.IsCiMaster)
			{
				// CI-Master, need to go over all axes.
				for (int ax = 0; ax < SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes; ax++)
				{
					char axName = NumbersHelper.ToAxis(ax);
					mnemonics.AddRange(AInModeForAxis(axName, dataAInPin.MaxArrayIndex));
				}
			}
			else
			{
				// Not CI-Master, only need to do this for the currently selected axis.
				mnemonics.AddRange(AInModeForAxis(axis[0], dataAInPin.MaxArrayIndex));
			}

			_GetTacho.Send(mnemonics);
		}

		public static void ParseAInMode(string rx, out int mode, out int axes)
		{
			int both = int.Parse(rx);
			// Low 16 bits hold the mode and the high bits hold an axis bitmask. For example,
			// 0x30002 gives mode 2 on axes 0 and 1.
			mode = both & 0xffff;
			axes = both >> 16; // Only set bits are relevant
		}

		private void GotTachoState(List<SyvaZo.Services.SyvaZoEventArgs> results, string state)
		{
			try
			{
				if (!string.IsNullOrEmpty(state))
				{
					throw new Exception("Failed reading Tacho state:\n" + state);
				}

				// 65536 is the only accepted value; any other value is taken to mean user units
				// are active, and the scan is rejected.
				if (int.Parse(results[0].MsgReceived) != 65536)
				{
					throw new Exception("This feature can’t be used when user units are used.\nConsult Cynevex.");
				}

				List<SyvaZo.Services.SyvaZoEventArgs> retList = new List<SyvaZo.Services.SyvaZoEventArgs>();
				// The axis bit is taken from the scanned axis, so in the CI-Master case inputs on
				// other axes still count if their mask includes this axis.
				int maskBit = 1 << NumbersHelper.ToAxisIdx(_Axis);
				for (int i = 1; i < results.Count; i++)
				{
					ParseAInMode(results[i].MsgReceived, out int njObj, out int njAxes);
					if (njObj == (int)AInMode.AInTacho && (njAxes & maskBit) > 0)
					{
						retList.Add(results[i]);
					}
				}

				OnDone?.Invoke(retList, "");
			}
			catch (Exception ex)
			{
				// On failure the list is null, not empty, and the message is non-empty; callers
				// must check the string first.
				OnDone?.Invoke(null, ex.Message);
			}
		}

		private static List<string> AInModeForAxis(char axis, int nModes)
		{
			List<string> retVal = new List<string>();
			// Array indexes are 1-based and run up to MaxArrayIndex inclusive.
			for (int i = 1; i <= nModes; i++)
			{
				retVal.Add($"{axis}AInMode[{i}]");
			}

			return retVal;
		}
	}
}
