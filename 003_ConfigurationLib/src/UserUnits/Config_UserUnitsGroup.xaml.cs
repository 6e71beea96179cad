/*
 * Builds one user-units group panel. The constructor picks the base-units text for the group, then
 * creates one axis editor per motor axis and fills it from the stored units and factor. Each
 * editor is kept in AxesUnits, keyed by axis letter, and also shown in the items list. DataChanged
 * and IsValid are worked out from the axis editors, and callers call ClearDataChanged after
 * saving.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using System;
using System.Collections.Generic;

using PCSuiteCommons;
using PCSuiteControls;

using SyvaZo.Services;
using SyvaZo.Services.UserUnits;
using static SyvaZo.CommAPIWrapper;

using Local = QualaTix.Local;
using static QualaTix.Local;
using static PCSuiteCommons.Commons;

namespace ConfigurationLib.UserUnits
{
	public partial class Config_UserUnitsGroup : StyledUserControl
	{
        /// <summary>
        /// True once any single axis editor reports an edit, and false when there are no axes.
        /// </summary>
        internal bool DataChanged => AxesUnits.Any(a => a.Value.DataChanged);

        internal UUGroups Group { get; }
        internal Dictionary<char, Config_UserUnitsGroupAxis> AxesUnits { get; } = [];

        public Config_UserUnitsGroup(UserUnitGroup group)
        {
            InitializeComponent();

            string unitsName;
            switch (group.Group)
            {
                case UUGroups.Counts: unitsName = "counts"; break;
                case UUGroups.CountsPerSec: unitsName = "counts/sec"; break;
                case UUGroups.CountsPerSecSquare: unitsName = "counts/sec²"; break;
                case UUGroups.ForceUnits: unitsName = "force-units"; break;
                // Any group other than these four stops construction with an exception.
                default: throw new Exception(Local.Format(UnresolvedUserUnitsGroup, group.Group));
            }
            int maxNameLen = MessagesContainer.MaxUserUnitNameLen(group.Group);

            Group = group.Group;
            LBL_GroupName.Content = Local.Format(Local.UnitsLabel, group.Name, unitsName);
            TBLOCK_Members.Text = string.Join("\n", group.GroupMnemonics);

            for (int i = 0; i < IdentityContainer.NumOfMotorAxes; i++)
            {
                char axis = i.ToAxis();
                Config_UserUnitsGroupAxis userUnitsAxis = new(axis, maxNameLen);

                // An axis with no stored units keeps the editor's default values.
                UserUnitAxis? uuAxis = group.AxisUnits(axis);
                if (uuAxis is not null)
                {
                    userUnitsAxis.TBOX_Units.Text = uuAxis.Units;
                    userUnitsAxis.SFTB_Factor.SetDoubleValue(uuAxis.Factor);
                }

                AxesUnits.Add(axis, userUnitsAxis);
                IC_Axes.Items.Add(userUnitsAxis);
                // Filling the fields above fires the editors' change handlers, so the flag and the
                // blue text are cleared afterwards to show the loaded values as unchanged.
                userUnitsAxis.ClearDataChanged();
            }

            BTN_ResetAll.Click += (s, e) =>
            {
                // Only an explicit true result goes ahead. False or null leaves every value as it
                // is.
                if (ModalDialogHandler.Instance.Show(Config_UserUnits.ToolNameL,
                                                     Local.Format(ResetAllConfirmation, Name),
                                                     EDialogTheme.Generic, Local.Yes, Cancel) is not true)
                    return;

                // The reset goes through the editors, so an axis whose text actually changes is
                // flagged as changed and still has to be saved.
                foreach (var axis in AxesUnits)
                {
                    axis.Value.TBOX_Units.Text = "";
                    axis.Value.SFTB_Factor.SetDoubleValue(1);
                }
            };
        }

        /// <summary>
        /// An empty set of axes counts as valid, because All returns true.
        /// </summary>
        public bool IsValid => AxesUnits.All(p => p.Value.IsValid);

        public void ClearDataChanged()
        {
            foreach (var keyValue in AxesUnits)
                keyValue.Value.ClearDataChanged();
        }
    }
}
