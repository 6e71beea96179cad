/*
 * Describes one filter parameter by label and units, and derives its display rules from the units
 * text.
 */
namespace GeneralComms
{
    public class FilterParam
    {
        private static readonly MsgToControlArgs.ScalingFactor HzFactor = new MsgToControlArgs.ScalingFactor(100, "F02");

        public string Label { get; }
        public string Units { get; }
        public bool IsPosOnly { get; }
        public MsgToControlArgs.ScalingFactor Factor { get; }

        public FilterParam(string label, string units)
        {
            Label = label;
            Units = units;
            // Only "[db]" allows negative values. "[Hz]" shares the one static ScalingFactor, and
            // other units get none.
            IsPosOnly = units != "[db]";
            Factor = units == "[Hz]" ? HzFactor : null;
        }
    }
}
