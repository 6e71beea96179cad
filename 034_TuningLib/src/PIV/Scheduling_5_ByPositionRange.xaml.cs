/*
 * Parameter panel for position-range scheduling, used by modes 5 and 10 as separate instances. It
 * binds four threshold boxes to SchedulePos[1] to SchedulePos[4].
 */
using System.Collections.Generic;
using System.Windows.Controls;
using GeneralComms;

namespace TuningLib.PIV
{
    /// <summary>
    /// Interaction logic for scheduling_5_bypositionrange.xaml
    /// </summary>
    public partial class Scheduling_ByPositionRange : UserControl, IScheduling
    {
        public List<MsgToControlArgs> Commands { get; }

        public Scheduling_ByPositionRange()
        {
            InitializeComponent();
            Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("SchedulePos[1]", SITB_SchedulePosition_1),
                new MsgToControlArgs("SchedulePos[2]", SITB_SchedulePosition_2),
                new MsgToControlArgs("SchedulePos[3]", SITB_SchedulePosition_3),
                new MsgToControlArgs("SchedulePos[4]", SITB_SchedulePosition_4),
            };
        }

        /// <summary>
        /// Builds each tooltip as tt1, the box number, then tt2. For example, box 4 gets "Position
        /// threshold (4) for the interpolated position range scheduling". Scheduling calls this
        /// only for mode 10.
        /// </summary>
        public void SetInstructionAndTooltips(string tt1, string tt2)
        {
            SITB_SchedulePosition_1.ToolTip = tt1 + 1 + tt2;
            SITB_SchedulePosition_2.ToolTip = tt1 + 2 + tt2;
            SITB_SchedulePosition_3.ToolTip = tt1 + 3 + tt2;
            SITB_SchedulePosition_4.ToolTip = tt1 + 4 + tt2;
        }
    }
}
