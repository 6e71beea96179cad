/*
 * Parameter panel for velocity-range scheduling, used by modes 4 and 9 as separate instances. It
 * binds four threshold boxes to ScheduleVel[1] to ScheduleVel[4].
 */
using System.Collections.Generic;
using System.Windows.Controls;
using GeneralComms;

namespace TuningLib.PIV
{
    /// <summary>
    /// Interaction logic for scheduling_4_byvelocityrange.xaml
    /// </summary>
    public partial class Scheduling_ByVelocityRange : UserControl, IScheduling
    {
        public List<MsgToControlArgs> Commands { get; }

        public Scheduling_ByVelocityRange()
        {
            InitializeComponent();
            Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("ScheduleVel[1]", SITB_ScheduleVelocity_1),
                new MsgToControlArgs("ScheduleVel[2]", SITB_ScheduleVelocity_2),
                new MsgToControlArgs("ScheduleVel[3]", SITB_ScheduleVelocity_3),
                new MsgToControlArgs("ScheduleVel[4]", SITB_ScheduleVelocity_4),
            };
        }

        /// <summary>
        /// The index is concatenated between the two strings. For example, "Velocity threshold ("
        /// and ") for the interpolated velocity range scheduling" give "Velocity threshold (2) for
        /// the interpolated velocity range scheduling" for the second box. Scheduling calls this
        /// only for its mode 9 instance.
        /// </summary>
        public void SetInstructionAndTooltips(string tt1, string tt2)
        {
            SITB_ScheduleVelocity_1.ToolTip = tt1 + 1 + tt2;
            SITB_ScheduleVelocity_2.ToolTip = tt1 + 2 + tt2;
            SITB_ScheduleVelocity_3.ToolTip = tt1 + 3 + tt2;
            SITB_ScheduleVelocity_4.ToolTip = tt1 + 4 + tt2;
        }
    }
}
