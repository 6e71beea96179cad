using PCSuiteCommons;
using PCSuiteControls;

namespace StatusesLib
{

    public class UnitStatBit
    {
        public int Mask { get; }

        public string ShortErr { get; }
        public string ShortDesc { get; }
        public string LongDesc { get; }
        public string Suggestion { get; }

        public bool IsMatch(int unitStat) => (Mask & unitStat) > 0;

        /// <param name="shortDesc">eg. 'Common failure occurred'</param>
        /// <param name="longDesc">eg. 'Hover over the faulted axis LEDs to get more details'</param>
        /// <param name="suggestion">eg. 'The failure is normal and does not require corrective action'</param>
        public UnitStatBit(int bit, string shortErr, string shortDesc, string longDesc, string suggestion)
        {
            Mask = 1 << bit;
            ShortErr = shortErr;
            ShortDesc = $"{shortDesc} (UnitStat, bit {bit}, is '1')";
            LongDesc = ShortDesc + "\n" + longDesc + "\n\n" + suggestion;
            Suggestion = suggestion;
        }
    }
}
