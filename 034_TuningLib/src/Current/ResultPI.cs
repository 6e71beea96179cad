/*
 * Output of CalculateCurrentPI: PI phase in degrees and rounded integer gains.
 */
namespace TuningLib.Current
{
    public class ResultPI
    {
        public double PHzero { get; set; }

        public int CurrGain { get; set; }

        public int CurrKi { get; set; }
    }
}
