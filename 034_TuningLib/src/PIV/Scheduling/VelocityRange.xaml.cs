/*
 * Binds four velocity-threshold boxes to the controller variables ScheduleVel[1] through
 * ScheduleVel[4] through the Commands list, which a sync component can use to read or write them.
 * It also gives each box a tooltip that carries its number.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using GeneralComms;
using PCSuiteCommons;

namespace TuningLib.PIV.Scheduling
{
    /// <summary>
    /// Interaction logic for VelocityRange.xaml
    /// </summary>
    public partial class VelocityRange : StyledUserControl, IScheduling
    {
        public List<MsgToControlArgs> Commands { get; }

        public VelocityRange()
        {
            InitializeComponent();
            // Built after InitializeComponent because that call creates the SFTB boxes, which are
            // null before it.
            Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("ScheduleVel[1]", SFTB_ScheduleVelocity_1),
                new MsgToControlArgs("ScheduleVel[2]", SFTB_ScheduleVelocity_2),
                new MsgToControlArgs("ScheduleVel[3]", SFTB_ScheduleVelocity_3),
                new MsgToControlArgs("ScheduleVel[4]", SFTB_ScheduleVelocity_4)
            };
        }

        public void SetInstructionAndTooltips(string tt1, string tt2)
        {
            // The number goes between the two parts, so tt1 "Speed " and tt2 " limit" give "Speed
            // 1 limit".
            SFTB_ScheduleVelocity_1.ToolTip = tt1 + 1 + tt2;
            SFTB_ScheduleVelocity_2.ToolTip = tt1 + 2 + tt2;
            SFTB_ScheduleVelocity_3.ToolTip = tt1 + 3 + tt2;
            SFTB_ScheduleVelocity_4.ToolTip = tt1 + 4 + tt2;
        }
    }
}
