/*
 * Edits one axis's unit name and scale factor. An edit to either field sets DataChanged, and a
 * live character count turns dark red once the name is longer than the group's limit.
 */
using PCSuiteCommons;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

using static PCSuiteCommons.Commons;

namespace ConfigurationLib.UserUnits
{
	public partial class Config_UserUnitsGroupAxis : StyledUserControl
	{
		public bool DataChanged { get; set; }  

		readonly int _MaxNameLen;

		public Config_UserUnitsGroupAxis(char axis, int maxNameLen)
		{
			InitializeComponent();

			LBL_Axis.Content = axis;
			_MaxNameLen = maxNameLen;

			SFTB_Factor.DataChangedEvent += _ => DataChanged = true;
			TBOX_Units.TextChanged += (s, e) =>
			{
				DataChanged = true;
				TBOX_Units.Foreground = CLR_TextBlue;

				TBLOCK_NameCharsCnt.Text = TBOX_Units.Text.Length.ToString();
				TBLOCK_NameCharsCnt.Foreground = TBOX_Units.Text.Length <= _MaxNameLen ? CLR_Blue : CLR_RedDark;
			};
		}

		/// <summary>
		/// With a limit of 8, for example, a 9-character name makes the axis invalid even when the
		/// factor is valid.
		/// </summary>
		public bool IsValid => SFTB_Factor.IsValid && TBOX_Units.Text.Length <= _MaxNameLen;

        public void ClearDataChanged()
		{
            DataChanged = false;
            // Dispatcher.Invoke runs the colour reset on the UI thread and waits for it to finish.
            Dispatcher.Invoke(DispatcherPriority.Normal, () =>
            {
                SFTB_Factor.SetNormalForeground();
                TBOX_Units.Foreground = CLR_TextBlack;
            });
        }
    }
}
