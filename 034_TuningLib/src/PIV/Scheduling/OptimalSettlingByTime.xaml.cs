/*
 * Edits one integer, the settling time for using control set 2. Commands ties it to the drive
 * parameter ScheduleTime after the box exists.
 */
using System.Collections.Generic;

using GeneralComms;

namespace TuningLib.PIV.Scheduling
{
  /// <summary>
  /// Interaction logic for OptimalSettlingByTime.xaml
  /// </summary>
  public partial class OptimalSettlingByTime : IScheduling
  {
    public List<MsgToControlArgs> Commands { get; }

    public OptimalSettlingByTime()
    {
      InitializeComponent();

      Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("ScheduleTime", SITB_SettlingTimeToUseControlSet2)
            };
    }
  }
}
