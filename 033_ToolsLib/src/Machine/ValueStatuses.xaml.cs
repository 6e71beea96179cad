/*
 * Builds one value status row per setup entry in SP_Statuses, with a matching command for each
 * row. It then hands the command list to a StatusHandler, which connects and disconnects them for
 * the given axis. The Axis setter retargets that handler.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using StatusesLib;
using GeneralComms;
using GeneralServices;

namespace ToolsLib.Machine
{
	/// <summary>
	/// Interaction logic for ValueStatuses.xaml
	/// </summary>
	public partial class ValueStatuses : UserControl
	{
		public string Axis { set { _StatusHandler.Axis = value; } }

		private readonly StatusHandler _StatusHandler = new StatusHandler(nameof(SettingsHandler.UpdateRate_StatusTools));
		private readonly List<MsgToControlArgs> _Commands = new List<MsgToControlArgs>();

		public ValueStatuses()
		{
			InitializeComponent();
		}

		public void SetData(List<Admin.ValueStatSetupData> valueStatData)
		{
			// Both lists are cleared together so that rows and commands stay index-aligned.
			_Commands.Clear();
			SP_Statuses.Children.Clear();

			foreach (var item in valueStatData)
			{
				var userStatus = new ValueStatus { TBLOCK_Label = { Text = item.Label + ":" }, TBLOCK_Units = { Text = item.Units }, SDTB_Status = { DecPlaces = item.DecPlaces } };
				userStatus.SDTB_Status.ToolTip = item.Parameter + ";";
				var frmw = userStatus.SDTB_Status;
				// The first character of Parameter is split off as a sign, and "?" becomes no
				// sign. For "?ABC", the command gets "ABC" and a null sign.
				var sign = item.Parameter[0].ToString();
				var param = item.Parameter.Remove(0, 1);
				var cmdArgs = new MsgToControlArgs(param, frmw, sign == "?" ? null : sign)
				{
					UserStatInst = new MsgToControlArgs.UserStatusInstructions(item.Factor, 0, item.DecPlacesStr),
					DontTouchTooltip = true
				};
				_Commands.Add(cmdArgs);
				SP_Statuses.Children.Add(userStatus);
			}
		}

		public void Connect(string axis)
		{
			_StatusHandler.Connect(axis, _Commands);
		}
		public void Disconnect()
		{
			_StatusHandler.Disconnect(true);
		}
	}
}
