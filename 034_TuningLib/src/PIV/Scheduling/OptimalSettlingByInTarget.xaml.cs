/*
 * Edits the in-target tolerance and time. Commands ties the drive parameters InTargetTol and
 * InTargetTime to the two integer boxes.
 */
using System.Collections.Generic;

using GeneralComms;

namespace TuningLib.PIV.Scheduling
{
  /// <summary>
  /// Interaction logic for OptimalSettlingByInTarget.xaml
  /// </summary>
  public partial class OptimalSettlingByInTarget : IScheduling
  {
    public List<MsgToControlArgs> Commands { get; }

    public OptimalSettlingByInTarget()
    {
      InitializeComponent();

      // This runs after InitializeComponent, because the named boxes exist only from then on.
      Commands = new List<MsgToControlArgs>
            {
                new MsgToControlArgs("InTargetTol", SITB_InTargetTolerance),
                new MsgToControlArgs("InTargetTime", SITB_InTargetTime)
            };
    }
  }
}
