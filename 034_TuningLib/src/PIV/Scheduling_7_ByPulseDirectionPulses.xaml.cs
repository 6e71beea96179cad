/*
 * Scheduling panel for the pulse-direction pulses mode, with a single command that binds the
 * ScheduleTime message to the wait-after-last-pulse box; the list is built once in the constructor
 * and the property is never reassigned.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using GeneralComms;

namespace TuningLib.PIV
{
    /// <summary>
    /// Interaction logic for Scheduling_7_ByPulseDirectionPulses.xaml
    /// </summary>
    public partial class Scheduling_ByPulseDirectionPulses : UserControl, IScheduling
    {
        #region Constructors

        public Scheduling_ByPulseDirectionPulses()
        {
            InitializeComponent();
            Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("ScheduleTime", SITB_TimeToWaitAfterLastPulse)
            };
        }

        #endregion

        #region IScheduling Implementation

        public List<MsgToControlArgs> Commands { get; }

        #endregion
    }
}
