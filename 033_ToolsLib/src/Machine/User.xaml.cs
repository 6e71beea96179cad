/*
 * Machine tool page that shows, for each axis, a selector, a status panel and a motion panel, all
 * taken from three child controls whose lists are indexed by axis number. Connect loads the
 * selectors from settings and connects the panels of shown axes; AxisChanged moves the motion
 * buttons to the new current axis; Disconnect releases everything and saves the selectors.
 * Selector events switch single panels on or off and set PTP or Jog mode, and the motion tab label
 * is rebuilt from the shown selectors. The bit, output, value and action controls follow the same
 * axis. An admin password checked against a stored MD5 hash gates the OnAdminRequest callback.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SyvaZo;
using MotionLib.MultiAxes;
using PCSuiteCommons;
using PCSuiteControls;
using GeneralServices;
using GeneralServices.MUI_Units;
using SyvaZo.Services;
using QualaTix;
using System.Windows.Input;
using System.Security.Cryptography;
using System.Text;

namespace ToolsLib.Machine
{
	public partial class User : UserControl
	{
		public const string MachineStr = "Machine";
		public System.Action OnAdminRequest { get; set; }
		public System.Action<string> RequestAxisChange { get; set; }

		public static string ToolNameL => MenuIcons.S_ToolsMachine;

		public bool IsDataChanged => _MotionsList.Any(d => d.IsDataChanged);

		#region PassWord

		/// <summary>
		/// Set when settings supply an automatic password; that text is put in the box, and
		/// ClearPassword then leaves it there.
		/// </summary>
		private bool _AutoPass;
		private readonly byte[] PassMD5 = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

		#endregion

		private readonly List<AxisSelector> _SelectorsList;
		private readonly List<AxisMotion> _MotionsList;
		private readonly List<AxisStatus> _StatusesList;
		private int _AxisIdx;

		private bool IsShowMotionButtons => true;

		public User()
		{
			InitializeComponent();
			CTRL_AxesToShow.IsEnabled = false;

			_SelectorsList = CTRL_AxesToShow.SelectorsList;
			_StatusesList = CTRL_Statuses.Statuses;
			_MotionsList = CTRL_Motions.Motions;

			#region Init Controls

			foreach (var status in _StatusesList)
			{
				status.Visibility = Visibility.Collapsed;
				status.RequestAxisChange += axis =>
				{
					RequestAxisChange?.Invoke(axis);
				};
			}

			foreach (var motion in _MotionsList)
			{
				motion.Visibility = Visibility.Collapsed;
			}

			foreach (var selector in _SelectorsList)
			{
				selector.IsShowChangedEvent += IsShowChangedEvent;
				selector.MotionTypeChangedEvent += (axisIdx, motionType) =>
				{
					// SetPtpOrJog gets true only for motion type 0, and the tab label is refreshed
					// to match.
					_MotionsList[axisIdx].SetPtpOrJog(motionType == 0);
					SetLabelsAccordingToPtpOrJog();
				};
			}
			#endregion

			#region Password

			var pass = SettingsHandler.Instance.TryGetAutoPassword();

			_AutoPass = !string.IsNullOrEmpty(pass);
			if (_AutoPass)
			{
				TBOX_AdminPass.Text = pass;
			}
			#endregion
		}

		public void ClearPassword()
		{
			if (!_AutoPass)
			{
				TBOX_AdminPass.Text = "";
			}
		}

		public void Connect(string axis)
		{
			_AxisIdx = NumbersHelper.ToAxisIdx(axis);

			var axisNum = CommAPIWrapper.IdentityContainer.NumberOfAxes;
			foreach (var selector in _SelectorsList)
			{
				selector.LoadFromSettings(axisNum, MachineStr);
			}
			// The current axis is made visible even if its saved setting hid it; ForceShow gets
			// false here and true in AxisChanged.
			if (!_SelectorsList[_AxisIdx].IsShow)
			{
				_SelectorsList[_AxisIdx].ForceShow(false);
			}

			for (var i = 0; i < _SelectorsList.Count; i++)
			{
				// Selectors beyond the device's axis count are Hidden rather than Collapsed, so
				// they keep their place. For example, with 2 axes, indexes 2 and up are hidden.
				_SelectorsList[i].Visibility = i < axisNum ? Visibility.Visible : Visibility.Hidden;

				_MotionsList[i].SetPtpOrJog(_SelectorsList[i].MotionType == 0);

				// Only shown axes get their status and motion panels made visible and connected.
				if (!_SelectorsList[i].IsShow) continue;

				_StatusesList[i].Visibility = Visibility.Visible;
				_StatusesList[i].Connect();

				_MotionsList[i].Visibility = Visibility.Visible;
				_MotionsList[i].Connect();
			}

			_MotionsList[_AxisIdx].IsShowMotionButtons = IsShowMotionButtons;

			SetLabelsAccordingToPtpOrJog();

			CTRL_AxesToShow.IsEnabled = true;

			CTRL_BitStatuses.Connect(axis);
			CTRL_Outputs.Connect(axis);
			CTRL_ValueStatuses.Connect(axis);
			CTRL_Actions.Connect(axis);
		}

		public void Disconnect()
		{
			CTRL_AxesToShow.IsEnabled = false;

			foreach (var status in _StatusesList)
			{
				status.Disconnect();
			}

			foreach (var motion in _MotionsList)
			{
				motion.Disconnect();
				motion.IsShowMotionButtons = false;
			}

			// Selector choices are written to settings only while the communication link is still
			// connected.
			if (CommAPIWrapper.Instance.IsConnected)
			{
				foreach (var selector in _SelectorsList)
				{
					selector.SaveToSettings(MachineStr);
				}
			}

			CTRL_BitStatuses.Disconnect();
			CTRL_Outputs.Disconnect();
			CTRL_ValueStatuses.Disconnect();
			CTRL_Actions.Disconnect();
		}

		public void AxisChanged(string axis)
		{
			// Motion buttons appear on one axis at a time: they are hidden on the old index before
			// it is replaced.
			_MotionsList[_AxisIdx].IsShowMotionButtons = false;

			_AxisIdx = NumbersHelper.ToAxisIdx(axis);

			_MotionsList[_AxisIdx].IsShowMotionButtons = IsShowMotionButtons;

			if (!_SelectorsList[_AxisIdx].IsShow)
			{
				_SelectorsList[_AxisIdx].ForceShow(true);
			}

			CTRL_BitStatuses.Axis = axis;
			CTRL_Outputs.Axis = axis;
			CTRL_ValueStatuses.Axis = axis;
			CTRL_Actions.Axis = axis;
		}

		public void SetSetupData(List<MUI_AxisSetup> axesData, List<Admin.BitStatSetupData> bitStatData, List<Admin.OutputStatSetupData> outputStatData, List<Admin.ValueStatSetupData> valueStatData, List<Admin.ActionSetupData> actionsData)
		{
			// Index i of axesData feeds the same index of all three lists, so axesData must not be
			// longer than they are.
			for (var i = 0; i < axesData.Count; i++)
			{
				_SelectorsList[i].Alias = axesData[i].Alias;
				_StatusesList[i].SetupData = axesData[i];
				_MotionsList[i].SetupData = axesData[i];
			}

			CTRL_BitStatuses.SetData(bitStatData);
			CTRL_Outputs.SetData(outputStatData);
			CTRL_ValueStatuses.SetData(valueStatData);
			CTRL_Actions.SetData(actionsData);
		}

		private void IsShowChangedEvent(int axisIdx, bool isShow)
		{
			if (isShow)
			{
				_StatusesList[axisIdx].Visibility = Visibility.Visible;
				_StatusesList[axisIdx].Connect();
				_MotionsList[axisIdx].Visibility = Visibility.Visible;
				_MotionsList[axisIdx].Connect();
			}
			else
			{
				_StatusesList[axisIdx].Visibility = Visibility.Collapsed;
				_StatusesList[axisIdx].Disconnect();
				_MotionsList[axisIdx].Visibility = Visibility.Collapsed;
				_MotionsList[axisIdx].Disconnect();
			}
		}

		/// <summary>
		/// Scans only shown selectors: type 0 counts as point to point and type 1 as jogging. If
		/// both are present, the combined label is used; if neither is, the label falls back to
		/// "Jogging motions". The tab is cleared, given this single button, and then the button is
		/// clicked.
		/// </summary>
		private void SetLabelsAccordingToPtpOrJog()
		{
			var isP2P = false;
			var isJog = false;
			foreach (var selector in _SelectorsList.Where(d => d.IsShow))
			{
				if (selector.MotionType == 0)
				{
					isP2P = true;
				}
				else if (selector.MotionType == 1)
				{
					isJog = true;
				}
			}
			var str = isP2P && isJog ? "Point to Point and Jogging motions"
				: isP2P ? "Point to Point motions"
				: "Jogging motions";

			TAB_Motions.ClearButtons();
			TAB_Motions.AddButton(str);
			TAB_Motions.ClickButton(str);
		}


		#region Password

		private void BTN_Edit_OnClick(object sender, RoutedEventArgs e)
		{
			// Step 1, create MD5 hash
			var originalBytes = Encoding.ASCII.GetBytes(TBOX_AdminPass.Text);
			var MD5 = new MD5CryptoServiceProvider();
			MD5.Initialize();
			// The hash is taken over the ASCII bytes of the text, where any non-ASCII character
			// has already become '?'.
			byte[] result = MD5.ComputeHash(originalBytes);

			// Step 2, validate the MD5 hash with the stored one
			var bytesToValidate = System.Math.Min(PassMD5.Length, result.Length);
			for (var i = 0; i < bytesToValidate; i++)
			{
				if (result[i] != PassMD5[i])
				{
					ModalDialogHandler.Instance.Show(ToolNameL, "Incorrect password!");
					return;
				}
			}

			OnAdminRequest?.Invoke();
		}

		private void TBOX_AdminPass_OnKeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// Enter in the password box runs the same check as the Edit button; the handler
				// ignores its sender and arguments, so nulls are passed.
				BTN_Edit_OnClick(null, null);
			}
		}
		#endregion

	}
}
