/*
 * Edits one integer, the wait after motion stops. Commands ties it to the drive parameter
 * ScheduleTime after InitializeComponent creates the box.
 */
using System.Collections.Generic;

using GeneralComms;

namespace TuningLib.PIV.Scheduling
{
  /// <summary>
  /// Interaction logic for QuietStanding.xaml
  /// </summary>
  public partial class QuietStanding : IScheduling
  {
    public List<MsgToControlArgs> Commands { get; }

    public QuietStanding()
    {
      InitializeComponent();
      
      Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("ScheduleTime", SITB_TimeToWaitAfterNoMotion)
            };
    }
  }
}
