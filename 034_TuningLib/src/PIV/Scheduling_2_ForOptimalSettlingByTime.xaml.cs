/*
 * Parameter panel for mode 2 (settling by time). It binds its time box to the ScheduleTime
 * mnemonic for the Scheduling page to upload and download when this mode is selected.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using GeneralComms;

namespace TuningLib.PIV
{
    /// <summary>
    /// Interaction logic for scheduling_2_foroptimalsettlingbytime.xaml
    /// </summary>
    public partial class Shceduling_ForOptimalSettlingByTime : UserControl, IScheduling
    {
        public List<MsgToControlArgs> Commands { get; }

        public Shceduling_ForOptimalSettlingByTime()
        {
            InitializeComponent();
            // A single entry, so this mode transfers one parameter.
            Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("ScheduleTime", SITB_SettlingTimeToUseControlSet2),
            };
        }
    }
}
