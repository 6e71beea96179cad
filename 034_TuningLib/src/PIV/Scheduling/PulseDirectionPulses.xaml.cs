/*
 * Edits one integer, the wait after the last pulse. Commands ties it to the drive parameter
 * ScheduleTime once InitializeComponent has created the box.
 */
using System.Collections.Generic;

using GeneralComms;

namespace TuningLib.PIV.Scheduling
{
  /// <summary>
  /// Interaction logic for PulseDirectionPulses.xaml
  /// </summary>
  public partial class PulseDirectionPulses : IScheduling
  {
    public List<MsgToControlArgs> Commands { get; }

    public PulseDirectionPulses()
    {
      InitializeComponent();

      Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("ScheduleTime", SITB_TimeToWaitAfterLastPulse)
            };
    }
  }
}
