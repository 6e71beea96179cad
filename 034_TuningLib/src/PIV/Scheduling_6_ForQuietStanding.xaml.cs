/*
 * Parameter panel for mode 6 (quiet standing). It binds its wait-time box to ScheduleTime, the
 * same mnemonic that mode 2's panel uses.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using GeneralComms;

namespace TuningLib.PIV
{
    /// <summary>
    /// Interaction logic for scheduling_6_forquietstanding.xaml
    /// </summary>
    public partial class Scheduling_ForQuietStanding : UserControl, IScheduling
    {
        public List<MsgToControlArgs> Commands { get; }

        public Scheduling_ForQuietStanding()
        {
            InitializeComponent();
            // One entry, so selecting this mode transfers only the time after motion.
            Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("ScheduleTime", SITB_TimeToWaitAfterNoMotion),
            };
        }
    }
}
