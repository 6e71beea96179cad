/*
 * Names a schedule. Its set count is the number of header labels.
 */
namespace TuningLib.PIV.Scheduling
{
  internal struct SchedulingDisplayData
  {
    public string    Name         { get; set; }
    public string[]  HeaderLabels { get; set; }

    public int NumOfSets => HeaderLabels.Length;
  }
}
