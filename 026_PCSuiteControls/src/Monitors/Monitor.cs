/*
 * Names of the motion monitors (point-to-point and PIV) whose graphic viewers the tools navigator
 * creates; the value is the viewer's id and the name its graph parent.
 */
namespace PCSuiteControls.Monitors
{
    public static class Monitor
    {
        public enum MonitorNames
        {
            PTP,
            PIV,
        }
    }
}
