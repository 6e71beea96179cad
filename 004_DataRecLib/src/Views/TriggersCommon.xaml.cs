/*
 * Lets the user choose trigger settings and a cascade of built-in recording selections. The
 * trigger area holds either a single-trigger view bound to the first trigger or a summary view,
 * and UpdateNumOfTriggers swaps between them. In the built-in section, each choice fills the next
 * combo box: main, then up to three additional picks. Each list leaves out the items already
 * chosen higher up, and devices with fewer than eight recording vectors stop after the first
 * additional pick.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DataRecLib.Models;
using DataRecLib.ViewModels;

namespace DataRecLib.Views
{
	public partial class TriggerDataV
	{
		/// <summary>
		/// Both views are created once and then swapped into CC_TrigContainer, so their bindings
		/// and state stay the same between swaps.
		/// </summary>
		private readonly TriggerV _SingleTriggerView = new TriggerV();
		private readonly TriggersSummary _MultiTrigSummary = new TriggersSummary();

		/// <summary>
		/// "Positions" is missing from this list, so it can only be picked as the main item.
		/// </summary>
		private readonly List<String> _AddItems = new List<String> {"Velocities", "Forces", "Currents", "Voltages", "Pos. Error", "Fault Status", "Motion Status"};
		private readonly List<String> _NoneList = new List<String> {"None"};

		public TriggerDataV(GeneralDataM generalDataM)
		{
			InitializeComponent();

			_SingleTriggerView.DataContext = generalDataM.AdvancedTriggersModel.Triggers[0];
			_MultiTrigSummary.DataContext  = generalDataM;
			// Shows the single trigger or the summary that fits the number of triggers.
			Loaded += (s, e) => (DataContext as GeneralDataVM)?.TriggerDataViewLoaded.Execute(null);

			// init builtin
			TBLOCK_AboutBuiltIn.Visibility = Visibility.Collapsed;
			CBOX_Main.ItemsSource = new List<String>
									{
										"Positions", "Velocities", "Forces", "Currents", "Voltages", "Pos. Error"
									};
		}


		public void UpdateNumOfTriggers(String summary, Int32 numOfTrigs)
		{
			// Invoke runs synchronously on the UI thread, so this method can be called from a
			// background thread and returns after the swap.
			this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, () =>
			{
				// Any count other than 1, including 0, shows the summary with the given text.
				if (numOfTrigs == 1)
				{
					CC_TrigContainer.Content = _SingleTriggerView;
				}
				else
				{
					CC_TrigContainer.Content = _MultiTrigSummary;
					_MultiTrigSummary.TB_Summary.Text = summary;
				}

			});
		}


		private void BTN_ShowHideAbout_OnClick(object sender, RoutedEventArgs e)
		{
			if (TBLOCK_AboutBuiltIn.Visibility == Visibility.Collapsed)
			{
				// show
				SP_BuiltInParams.Visibility = Visibility.Collapsed;
				TBLOCK_AboutBuiltIn.Visibility = Visibility.Visible;
				BTN_ShowHideAbout.Content = "Close";
			}
			else
			{
				// hide
				TBLOCK_AboutBuiltIn.Visibility = Visibility.Collapsed;
				SP_BuiltInParams.Visibility = Visibility.Visible;
				BTN_ShowHideAbout.Content = "About";
			}
		}



		#region builtin_select_contents

		private void CBOX_Main_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Index 0 is "Positions", the first item of the main list.
			BTN_ApplyBuiltIn.ToolTip = CBOX_Main.SelectedIndex == 0 ? "Click while the axis is in motion" : null;

			// SelectedIndex is -1 when nothing is selected; the later lists are emptied and no
			// cascade follows.
			if (CBOX_Main.SelectedIndex == -1)
			{
				// not found. clear?
				CBOX_Additional_1.ItemsSource = null;
				CBOX_Additional_2.ItemsSource = null;
				CBOX_Additional_3.ItemsSource = null;
				return;
			}

			// With fewer than eight recording vectors, the second and third pickers are disabled,
			// and their handlers below force them to "None".
			if (SyvaZo.CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors < 8)
			{
				SP_Also_2.IsEnabled = false;
				SP_Also_3.IsEnabled = false;
			}
			else
			{
				SP_Also_2.IsEnabled = true;
				SP_Also_3.IsEnabled = true;
			}

			CBOX_Additional_1.ItemsSource = BuildAdditionalItems(new List<String> { (String)CBOX_Main.SelectedItem });
			// Setting index 0 raises CBOX_Additional_1's SelectionChanged, which cascades down to
			// the third picker.
			CBOX_Additional_1.SelectedIndex = 0;
		}

		private void CBOX_Additional_1_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Index 0 is always "None", so "None" or a small device resets both later pickers.
			if (CBOX_Additional_1.SelectedIndex == 0 
				|| SyvaZo.CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors < 8)
			{
				CBOX_Additional_2.ItemsSource = _NoneList;
				CBOX_Additional_2.SelectedIndex = 0;

				CBOX_Additional_3.ItemsSource = _NoneList;
				CBOX_Additional_3.SelectedIndex = 0;
				return;
			}

			CBOX_Additional_2.ItemsSource = BuildAdditionalItems(new List<String> {(String)CBOX_Main.SelectedItem, (String)CBOX_Additional_1.SelectedItem});
			CBOX_Additional_2.SelectedIndex = 0;
		}

		private void CBOX_Additional_2_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (CBOX_Additional_2.SelectedIndex == 0 
				|| SyvaZo.CommAPIWrapper.IdentityContainer.MaxNumOfRecVectors < 8)
			{
				CBOX_Additional_3.ItemsSource = _NoneList;
				CBOX_Additional_3.SelectedIndex = 0;
				return;
			}

			CBOX_Additional_3.ItemsSource = BuildAdditionalItems(new List<String>
																 {
																	 (String)CBOX_Main.SelectedItem,
																	 (String)CBOX_Additional_1.SelectedItem,
																	 (String)CBOX_Additional_2.SelectedItem
																 });
			CBOX_Additional_3.SelectedIndex = 0;
		}


		/// <summary>
		/// Example: with "Velocities" taken, the result is None, Forces, Currents, Voltages, Pos.
		/// Error, Fault Status, Motion Status, in the same order as _AddItems.
		/// </summary>
		private List<String> BuildAdditionalItems(List<String> takenItems)
		{
			var retVal = new List<String>
						 {
							 _NoneList[0]  // First item is always "None"
						 };

			// Add remaining items
			retVal.AddRange(_AddItems.Where(addItem => !takenItems.Contains(addItem)));
			return retVal;
		}
		#endregion
	}
}
