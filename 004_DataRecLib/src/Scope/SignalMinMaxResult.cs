/*
 * Holds one signal's name with the minimum, maximum and average of its values, all set through the
 * constructor and still writable afterwards.
 */
namespace DataRecLib.Scope
{
    public class SignalMinMaxResult
    {
        public string SignalName { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public double Average { get; set; }

        public SignalMinMaxResult(string signalName, double min , double max, double average)
        {
            SignalName = signalName;
            Min = min;
            Max = max;
            Average = average;
        }
    }
}
