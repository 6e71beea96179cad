/*
 * Parameter panel for mode 3 (settling by in-target). It binds the in-target tolerance and time
 * boxes to their mnemonics, which the Scheduling page transfers while this mode is selected.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using GeneralComms;

namespace TuningLib.PIV
{
    /// <summary>
    /// Interaction logic for scheduling_3_foroptimalsettlingbyintarget.xaml
    /// </summary>
    public partial class Scheduling_ForOptimalSettlingByInTarget : UserControl, IScheduling
    {
        public List<MsgToControlArgs> Commands { get; }

        public Scheduling_ForOptimalSettlingByInTarget()
        {
            InitializeComponent();
            Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("InTargetTol", SITB_InTargetTolerance),
                new MsgToControlArgs("InTargetTime", SITB_InTargetTime),
            };
        }
    }
}
