/*
 * Edits four scheduling positions. Commands ties SchedulePos[1] to SchedulePos[4] to boxes 1 to 4
 * by reference, so each parameter stays with its box whatever order the layout stacks them in.
 */
using System.Collections.Generic;
using PCSuiteCommons;
using GeneralComms;

namespace TuningLib.PIV.Scheduling
{
  /// <summary>
  /// Interaction logic for PositionRange.xaml
  /// </summary>
  public partial class PositionRange : IScheduling
  {
    public List<MsgToControlArgs> Commands { get; }

    public PositionRange()
    {
      InitializeComponent();

      Commands = new List<MsgToControlArgs>
      {
        new MsgToControlArgs("SchedulePos[1]", SFTB_SchedulePosition_1),
        new MsgToControlArgs("SchedulePos[2]", SFTB_SchedulePosition_2),
        new MsgToControlArgs("SchedulePos[3]", SFTB_SchedulePosition_3),
        new MsgToControlArgs("SchedulePos[4]", SFTB_SchedulePosition_4),
      };
    }

    public void SetInstructionAndTooltips(string tt1, string tt2)
    {
      // Each tooltip is tt1, then the box number, then tt2; for example, tt1 "Position " and tt2 "
      // limit" give "Position 3 limit" on box 3.
      SFTB_SchedulePosition_1.ToolTip = tt1 + (1).ToString() + tt2;
      SFTB_SchedulePosition_2.ToolTip = tt1 + (2).ToString() + tt2;
      SFTB_SchedulePosition_3.ToolTip = tt1 + (3).ToString() + tt2;
      SFTB_SchedulePosition_4.ToolTip = tt1 + (4).ToString() + tt2;
    }
  }
}
