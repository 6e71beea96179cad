/*
 * A WPF control for one recorded signal that turns right-click menus and a bits panel into
 * callbacks for its owner. The axis and parameter menus are built once in the constructor, and the
 * axis menu can be rebuilt later. Menu clicks do not change any data here: they raise the public
 * Action properties, which the owner must assign, and an unassigned action makes the click do
 * nothing. The bits panel is the only part that edits data, adding and removing marked bits in the
 * DataRecVectorM found in DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Charter;
using Charter.BitsSelection;
using DataRecLib.Models;
using GeneralServices;

namespace DataRecLib.Views
{
	/// <summary>
	/// Interaction logic for DataRecVectorView.xaml
	/// </summary>
	public partial class DataRecVectorView : UserControl
	{
		/// <summary>
		/// Raised by the Remove item of both the axis menu and the parameter menu.
		/// </summary>
		public Action RemoveMeEvent { get; set; }
		/// <summary>
		/// Gets the chosen axis text, or "?" for the active-axis item.
		/// </summary>
		public Action<string> SetMeToAxisEvent { get; set; }
		/// <summary>
		/// Gets the name and index outputs of SeparateArrayIndex for the clicked parameter header.
		/// </summary>
		public Action<string, int> UpdateMeParamEvent { get; set; }
		/// <summary>
		/// Gets null for the "active" item, or the axis text currently shown in TBLOCK_Axis for the
		/// "this" item.
		/// </summary>
		public Action<string> SetChartToAxis { get; set; }
		public Action<string> SetAllChartsToAxis { get; set; }

		private readonly MnemonicHelper _MH = new MnemonicHelper();

		/// <summary>
		/// Two separate images are needed because a WPF element can have only one visual parent, so
		/// one Image cannot be the icon of both menus.
		/// </summary>
		private readonly Image _RemoveIcon1;
		private readonly Image _RemoveIcon2;

		public DataRecVectorView()
		{
			InitializeComponent();

			_RemoveIcon1 = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/DataRecLib;component/DeleteRed.png")), Width = 16, Height = 16 };
			_RemoveIcon2 = new Image { Source = new BitmapImage(new Uri("pack://application:,,,/DataRecLib;component/DeleteRed.png")), Width = 16, Height = 16 };
			CreateAxisContextMenu();
			CreateParamContextMenu();
		}

		public void CreateAxisContextMenu()
		{
			// The menu object is created only once and then reused, so calling this method again
			// refills the same menu.
			if (TBLOCK_Axis.ContextMenu == null)
			{
				TBLOCK_Axis.ContextMenu = new ContextMenu();
			}

			// Clearing first lets this public method be called again to rebuild the axis list
			// without duplicating items.
			TBLOCK_Axis.ContextMenu.Items.Clear();
			TBLOCK_Axis.ToolTip = "Use right-click to access" + AxisHelper.AxisPostfix + " menu";

			var removeMi = new MenuItem { Header = "Remove", Icon = _RemoveIcon1 };
			removeMi.Click += MenuItem_RemoveOnClick;

			// Add remove plot context menu item
			TBLOCK_Axis.ContextMenu.Items.Add(removeMi);
			TBLOCK_Axis.ContextMenu.Items.Add(new Separator());

			var setChartActiveAxis = new MenuItem { Header = "Set all to active" + AxisHelper.AxisPostfix + " (THIS chart)" };
			setChartActiveAxis.Click += (sender, args) => SetChartToAxis?.Invoke(null);
			TBLOCK_Axis.ContextMenu.Items.Add(setChartActiveAxis);

			var setChartToSpecificAxis = new MenuItem { Header = "Set all to this" + AxisHelper.AxisPostfix + " (THIS chart)" };
			setChartToSpecificAxis.Click += (sender, args) => SetChartToAxis?.Invoke(TBLOCK_Axis.Text);
			TBLOCK_Axis.ContextMenu.Items.Add(setChartToSpecificAxis);

			TBLOCK_Axis.ContextMenu.Items.Add(new Separator());


			var setAllChartsActiveAxis = new MenuItem { Header = "Set all to active" + AxisHelper.AxisPostfix + " (ALL charts)" };
			setAllChartsActiveAxis.Click += (sender, args) => SetAllChartsToAxis?.Invoke(null);
			TBLOCK_Axis.ContextMenu.Items.Add(setAllChartsActiveAxis);

			var setAllChartsToSpecificAxis = new MenuItem { Header = "Set all to this" + AxisHelper.AxisPostfix + " (ALL charts)" };
			setAllChartsToSpecificAxis.Click += (sender, args) => SetAllChartsToAxis?.Invoke(TBLOCK_Axis.Text);
			TBLOCK_Axis.ContextMenu.Items.Add(setAllChartsToSpecificAxis);

			TBLOCK_Axis.ContextMenu.Items.Add(new Separator());


			// Add active axis context menu item
			var mi = new MenuItem { Header = "?Active" + AxisHelper.AxisPostfix };
			mi.Click += (sender, args) => SetMeToAxisEvent?.Invoke("?");
			TBLOCK_Axis.ContextMenu.Items.Add(mi);

			// Add all other axes context menu items
			for (int i = 0; i < SyvaZo.CommAPIWrapper.IdentityContainer.NumberOfAxes; i++)
			{
				// Copying into a local inside the loop gives each click handler its own axis value
				// instead of one shared loop variable.
				string axis = PCSuiteCommons.NumbersHelper.ToAxisStr(i);
				mi = new MenuItem { Header = axis + AxisHelper.AxisPostfix };
				mi.Click += (sender, args) => SetMeToAxisEvent?.Invoke(axis);
				TBLOCK_Axis.ContextMenu.Items.Add(mi);
			}
		}

		private void CreateParamContextMenu()
		{
			TBLOCK_Param.ContextMenu = new ContextMenu();
			var removeMi = new MenuItem { Header = "Remove", Icon = _RemoveIcon2 };
			removeMi.Click += MenuItem_RemoveOnClick;
			TBLOCK_Param.ContextMenu.Items.Add(removeMi);
			TBLOCK_Param.ContextMenu.Items.Add(new Separator());

			AddParamToContextMenu("PosRef");
			AddParamToContextMenu("Pos");
			AddParamToContextMenu("PosErr");

			TBLOCK_Param.ContextMenu.Items.Add(new Separator());
			AddParamToContextMenu("dPosRef");
			AddParamToContextMenu("Vel[3]");

			TBLOCK_Param.ContextMenu.Items.Add(new Separator());
			AddParamToContextMenu("ForceRef");
			AddParamToContextMenu("Force");

			TBLOCK_Param.ContextMenu.Items.Add(new Separator());
			AddParamToContextMenu("CurrRef");
			AddParamToContextMenu("MotorCurr");

			TBLOCK_Param.ContextMenu.Items.Add(new Separator());
			AddParamToContextMenu("DInPort");

			TBLOCK_Param.ContextMenu.Items.Add(new Separator());
			AddParamToContextMenu("MotionStat");
			AddParamToContextMenu("InTargetStat");
			AddParamToContextMenu("StatReg");
		}


		/// <summary>
		/// Every parameter item shares one click handler, which reads the clicked item's header to
		/// know which parameter was chosen.
		/// </summary>
		private void AddParamToContextMenu(string paramName)
		{
			var mi = new MenuItem { Header = paramName };
			mi.Click += ParamMenuItemOnClick;

			TBLOCK_Param.ContextMenu.Items.Add(mi);
		}


		private void MenuItem_RemoveOnClick(object sender, RoutedEventArgs e)
		{
			RemoveMeEvent?.Invoke();
		}

		private void ParamMenuItemOnClick(object sender, RoutedEventArgs routedEventArgs)
		{
			var mi = (MenuItem)sender;
			// The header text, for example "Vel[3]", is handed to SeparateArrayIndex as it stands.
			var paramStr = mi.Header.ToString();

			// The event is raised only when SeparateArrayIndex returns true; when it returns
			// false, the click does nothing.
			if (_MH.SeparateArrayIndex(paramStr, out var paramName, out var paramIndex))
			{
				UpdateMeParamEvent?.Invoke(paramName, paramIndex);
			}
		}

		/// <summary>
		/// Shows or hides the signal's 32 bits, a byte a row. A checked bit is marked in the line
		/// colour of its index and, with Bits checked, charted as its own ON/OFF row.
		/// </summary>
		private void ShowMoreButton_Click(object sender, RoutedEventArgs e)
		{
			TBTN_ShowMore.Content = TBTN_ShowMore.IsChecked == true ? "5": "6";
			UGRID_Bits.Visibility = TBTN_ShowMore.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
			// Check boxes are built only on the first opening that finds a DataRecVectorM in
			// DataContext; later openings just toggle visibility.
			if (UGRID_Bits.Children.Count > 0 || !(DataContext is DataRecVectorM vector))
				return;
			for (int i = 0; i < 32; i++)
			{
				var bit = i;
				// IsChecked is set in the initializer before the Checked handler is attached, so
				// restoring an already marked bit does not add it to MarkedBits a second time.
				var box = new CheckBox { Content = bit, IsChecked = vector.BitsSelectM.MarkedBits.Exists(b => b.BitIndex == bit), Foreground = new SolidColorBrush(ChartLine.GetColor(bit)) };
				box.Checked += (s, a) => vector.BitsSelectM.MarkedBits.Add(new BitM(bit, ChartLine.GetColor(bit)));
				// Unchecking removes every entry with this bit index, including any duplicates.
				box.Unchecked += (s, a) => vector.BitsSelectM.MarkedBits.RemoveAll(b => b.BitIndex == bit);
				UGRID_Bits.Children.Add(box);
			}
		}
	}
}
