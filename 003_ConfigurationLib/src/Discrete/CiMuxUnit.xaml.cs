/*
 * A WPF control for one port's multiplexer choice, whose combo box holds, in order, "Used as
 * Source", constant "0", constant "1", one entry per axis port and a disabled unknown entry. The
 * stored selection value is the combo index minus one. User changes mark the unit as changed and
 * call the refresh callback. The setters select an entry and then clear that mark, because setting
 * the index also raises the change handler.
 */
using SyvaZo;
using GeneralComms;
using PCSuiteCommons;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PCSuiteControls;
using StatusesLib;

namespace ConfigurationLib.Discrete
{
	public partial class CiMuxUnit : UserControl
	{
		private readonly Action OnRefreshSetup;

		internal char		Port		{ get; }
		internal bool		DataChanged	{ get; private set; }

		/// <summary>
		/// True for "Used as Source" (index 0) and for no selection (-1).
		/// </summary>
		internal bool		IsGrey		=> CBOX_What.SelectedIndex < 1;
		/// <summary>
		/// Port entries span index 3 to Count-2, so index 4 gives 1, the second axis port. Every
		/// other entry gives -1.
		/// </summary>
		internal int		TakePort	=> CBOX_What.SelectedIndex > 2 && CBOX_What.SelectedIndex < CBOX_What.Items.Count - 1
													? CBOX_What.SelectedIndex - 3 : -1; //zero based for comparison

		internal CiMuxUnit(char port, Action onRefreshSetup)
		{
			InitializeComponent();

			Port = port;
			OnRefreshSetup = onRefreshSetup;
			TBLOCK_Port.Text						= $"Port {port}:";
			CC_Arrow.Visibility = TBLOCK_Const.Visibility = Visibility.Hidden;
			SetNote(EnableOp.Disabled);

			CBOX_What.Items.Add("Used as Source");
			CBOX_What.Items.Add("Constant \"0\"");
			CBOX_What.Items.Add("Constant \"1\"");
			for (int axis = 0; axis < CommAPIWrapper.IdentityContainer.NumberOfAxes; ++axis)
				CBOX_What.Items.Add($"Port {NumbersHelper.ToAxis(axis)}");
			// Disabled, so the user cannot pick it and only SetCiMuxSel reaches it.
			CBOX_What.Items.Add(new ComboBoxItem { Content = DataControlsSync.UnknownStr, IsEnabled = false });

			CBOX_What.SelectionChanged += (s, e) =>
			{
				SetValid();
				CBOX_What.Foreground = Commons.CLR_Blue;
				// Index 1 maps to 0 and index 2 maps to 1.
				int constIndex = CBOX_What.SelectedIndex - 1;
				if (constIndex == 0 || constIndex == 1)
				{
					TBLOCK_Const.Text = $"\"{constIndex}\"";
					TBLOCK_Const.Visibility = Visibility.Visible;
				}
				else
					TBLOCK_Const.Visibility = Visibility.Hidden;

				DataChanged = true;
				OnRefreshSetup?.Invoke();
			};
		}

		internal void SetCiMuxDir()
		{
			CBOX_What.SelectedIndex = 0;
			ClearChanged();
		}

		internal void SetCiMuxSel(int ciMuxSel)
		{
			// Shifts the value to an index, and out-of-range values land on unknown: with two axes
			// Count is 6, so 7 becomes 8, capped to 5.
			++ciMuxSel;
			CBOX_What.SelectedIndex = ciMuxSel >= CBOX_What.Items.Count
												? CBOX_What.Items.Count - 1 : ciMuxSel;
			ClearChanged();
		}

		internal void SetInvalid()
		{
			BRDR_Round.Background = Brushes.IndianRed;
			CC_Arrow.Visibility = Visibility.Hidden;
		}

		internal void SetValid()
		{
			BRDR_Round.Background = IsGrey ? Brushes.LightGray : Commons.CLR_MainBG;
			CC_Arrow.Visibility = IsGrey ? Visibility.Hidden : Visibility.Visible;
		}

		// For "Save CiMux", sets wht the user did not specifiy
		internal int GetCiMuxSelSetDefaultIfUnknown()
		{
			if (CBOX_What.SelectedIndex == CBOX_What.Items.Count - 1)
				CBOX_What.SelectedIndex = 1; // default "0"
			return CBOX_What.SelectedIndex - 1;
		}

		internal void SetNote(EnableOp state)
		{
			TBLOCK_NoteB.Visibility = state == EnableOp.Valid ? Visibility.Visible : Visibility.Collapsed;
			TBLOCK_NoteR.Visibility = state == EnableOp.InValid ? Visibility.Visible : Visibility.Collapsed;
		}

		internal void ClearChanged()
		{
			CBOX_What.Foreground = Brushes.Black;
			DataChanged = false;
		}
	}
}

namespace ConfigurationLib.Discrete
{
	/// <summary>
	/// The note a multiplexer unit shows: none, blue (takes an active port) or red (its port is
	/// not active).
	/// </summary>
	internal enum EnableOp { Disabled, Valid, InValid }
}
