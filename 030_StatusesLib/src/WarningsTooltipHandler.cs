/*
 * Builds the tooltip text and status colour for the axis indicators (faults, limits, i2t,
 * warnings, saturations) from status-register bits, and ranks colours to pick the most severe one.
 * Each Get…TooltipAndColor method starts from a prefix and passes each tested bit to
 * AddDesriptionAndSetColorIfNeed, which appends a label and sets the colour when that bit is 1.
 * Afterwards the method puts in a "none" message if nothing was appended, or turns the trailing
 * comma into a period. GetStrongestColor merges colours using the ranking in GetColorInt.
 */
using System.Windows.Media;
using PCSuiteCommons;

namespace StatusesLib
{
    public static class WarningsTooltipHandler
    {
        #region Strongest Brush

        /// <summary>
        /// Ranks each brush with GetColorInt (unknown 0, yellow 1, orange 2, dark red 3) and
        /// returns the Commons brush of the highest rank, so [Yellow, RedDark, Transparent] gives 3
        /// and CLR_RedDark. An empty array, or one with no known colour, gives Brushes.Transparent.
        /// Elements must not be null, since GetColorInt calls Equals on them.
        /// </summary>
        public static Brush GetStrongestColor( Brush[] colors )
        {
            int iStrongestColor = 0;
            foreach (Brush color in colors)
            {
                int current = GetColorInt( color );
                if (iStrongestColor < current)
                {
                    iStrongestColor = current;
                }
            }
            switch (iStrongestColor)
            {
                case 1: return Commons.CLR_Yellow;
                case 2: return Commons.CLR_Orange;
                case 3: return Commons.CLR_RedDark;
                default: return Brushes.Transparent;
            }
        }

        #endregion Strongest Brush

        #region Faults

        public static string GetFaultsTooltipAndColor( int statRegVal, int conFltVal, out Brush clr )
        {
            // StatusTexts reports a ConFlt colour through clr; the next line tests that colour and
            // then replaces it.
            string warningsTooltip = "ConFlt: " + StatusTexts.GetConFltTextAndColor( conFltVal, out clr ) + "; Other: ";
            // A blue ConFlt colour counts as no fault (transparent); any other colour becomes dark
            // red, and the status bits below can only set dark red.
            clr = Equals( clr, Commons.CLR_Blue ) ? Brushes.Transparent : Commons.CLR_RedDark;

            AddDesriptionAndSetColorIfNeed( statRegVal, 16, "Abort, ", Commons.CLR_RedDark, ref warningsTooltip, ref clr );
            AddDesriptionAndSetColorIfNeed( statRegVal,  4, "MinVBus, ", Commons.CLR_RedDark, ref warningsTooltip, ref clr );
            AddDesriptionAndSetColorIfNeed( statRegVal,  3, "MaxVBus, ", Commons.CLR_RedDark, ref warningsTooltip, ref clr );
            AddDesriptionAndSetColorIfNeed( statRegVal,  6, "MaxVBusAbs, ", Commons.CLR_RedDark, ref warningsTooltip, ref clr );

            // Nothing was appended after the ConFlt part, so the text still ends with the "Other"
            // prefix and gets "none." instead of a list.
            if (warningsTooltip.EndsWith( " Other: " )) { warningsTooltip += "none."; }
            else {                 
                ReplaceEndCommaWithPeriod( ref warningsTooltip );
            }

            return "Indicates the status of various axis faults; now: " + warningsTooltip;
        }

        #endregion Faults

        #region Limits

        public static string GetLimitsTooltipAndColor( int statRegVal, out Brush clr )
        {
            clr = Brushes.Transparent;
            string warningsTooltip = "activated now: ";

            // Example: with bits 17 and 19 set the text is "activated now: RLS, Low pos, ", later
            // trimmed to end in "Low pos.", and the colour is dark red.
            AddDesriptionAndSetColorIfNeed( statRegVal, 17, "RLS, ", Commons.CLR_RedDark, ref warningsTooltip, ref clr );
            AddDesriptionAndSetColorIfNeed( statRegVal, 18, "FLS, ", Commons.CLR_RedDark, ref warningsTooltip, ref clr );
            AddDesriptionAndSetColorIfNeed( statRegVal, 19, "Low pos, ", Commons.CLR_RedDark, ref warningsTooltip, ref clr );
            AddDesriptionAndSetColorIfNeed( statRegVal, 20, "High pos, ", Commons.CLR_RedDark, ref warningsTooltip, ref clr );

            if (warningsTooltip == "activated now: ") { warningsTooltip = "now: no limit is activated."; }
            else {
                ReplaceEndCommaWithPeriod( ref warningsTooltip );
            }

            return "Indicates the status of various axis motion limits; " + warningsTooltip;
        }

        #endregion Limits

        #region I2t

        public static string Geti2tTooltipAndColor( int statRegVal, out Brush clr )
        {
            // Limit only gives yellow, error only gives orange, both give dark red, neither gives
            // transparent; only the colour depends on the bits, the returned text is fixed.
            bool limitActive = ((1 << 24 & statRegVal) != 0);
            bool errorActive = ((1 << 25 & statRegVal) != 0);
            if (!limitActive && !errorActive)
            {
                clr = Brushes.Transparent;
            }
            else if (limitActive && !errorActive)
            {
                clr = Commons.CLR_Yellow;
            }
            else if (!limitActive)
            {
                clr = Commons.CLR_Orange;
            }
            else
            {
                clr = Commons.CLR_RedDark;
            }

            return "Indicates the status of i2t limits;";
        }

        #endregion I2t

        #region Warnings

        public static string GetWarningsTooltipAndColor( int statRegVal, int errLogVal, out Brush clr )
        {
            string warningsTooltip = "activated now: ";
            clr = Brushes.Transparent;

            // A non-zero error-log value adds a yellow entry before any register bit is tested.
            if (errLogVal != 0)
            {
                warningsTooltip += "Error Log not empty, ";
                clr = Commons.CLR_Yellow; 
            }

            // AddDesriptionAndSetColorIfNeed overwrites clr instead of keeping the stronger
            // colour, so the checks run from yellow through orange to dark red and the last set
            // bit in that order decides the colour.
            AddDesriptionAndSetColorIfNeed( statRegVal,  9, "Current warning, ", Commons.CLR_Orange, ref warningsTooltip, ref clr );
            AddDesriptionAndSetColorIfNeed( statRegVal,  7, "Vbus warning, ", Commons.CLR_Orange, ref warningsTooltip, ref clr );
            AddDesriptionAndSetColorIfNeed( statRegVal, 11, "Temperature warning, ", Commons.CLR_Orange, ref warningsTooltip, ref clr );

            // Bit 0 is tested inverted: the entry is added when the bit is 0.
            if (((1 << 0) & statRegVal) == 0) {
                warningsTooltip += "No " + GeneralComms.PerformAutoPhasing.AutoPhasing + ", ";
                clr = Commons.CLR_RedDark;
            }

            AddDesriptionAndSetColorIfNeed( statRegVal, 26, "Calc Filters is required, ", Commons.CLR_RedDark, ref warningsTooltip, ref clr );
            AddDesriptionAndSetColorIfNeed( statRegVal, 27, "Calc Filters has failed, ", Commons.CLR_RedDark, ref warningsTooltip, ref clr );

            if (warningsTooltip == "activated now: " ) { warningsTooltip = "now: no warning is activated."; }
            else {
                ReplaceEndCommaWithPeriod( ref warningsTooltip );
            }

            return "Indicates the status of various axis warnings; " + warningsTooltip;
        }

        #endregion Warnings

        #region Saturations

        public static string GetSaturationsTooltipAndColor( int statRegVal, out Brush clr )
        {
            clr = Brushes.Transparent;
            string warningsTooltip = "activated now: ";

            AddDesriptionAndSetColorIfNeed( statRegVal, 23, "Velocity saturation, ", Commons.CLR_RedDark, ref warningsTooltip, ref clr );
            AddDesriptionAndSetColorIfNeed( statRegVal, 21, "Current saturation, ", Commons.CLR_RedDark, ref warningsTooltip, ref clr );
            AddDesriptionAndSetColorIfNeed( statRegVal, 22, "Voltage saturation, ", Commons.CLR_RedDark, ref warningsTooltip, ref clr );
            AddDesriptionAndSetColorIfNeed( statRegVal, 13, "General saturation indication, ", Commons.CLR_RedDark, ref warningsTooltip, ref clr );

            if (warningsTooltip == "activated now: ") { warningsTooltip = "now: no saturation."; } 
            else {
                ReplaceEndCommaWithPeriod( ref warningsTooltip );
            }

            return "Indicates the status of various saturations at the axis control loop; " + warningsTooltip;
        }

        #endregion Saturations

        #region Common

        /// <summary>
        /// Tests bit number "bit" of statRegVal through the mask 1 &lt;&lt; bit. When that bit is
        /// 1, appends "add" to the text and replaces clr with "color". C# masks an int shift count
        /// to five bits, so bit numbers must stay within 0–31.
        /// </summary>
        private static void AddDesriptionAndSetColorIfNeed( int statRegVal, int bit, string add, Brush color, ref string tooltipAdd, ref Brush clr )
        {
            if ((1 << bit & statRegVal) == 0) { return; }

            tooltipAdd += add;
            clr = color;
        }

        /// <summary>
        /// Turns a trailing ", " into ".", e.g. "RLS, FLS, " becomes "RLS, FLS."; text without that
        /// ending is left unchanged.
        /// </summary>
        private static void ReplaceEndCommaWithPeriod( ref string tooltipAdd )
        {
            if (tooltipAdd.EndsWith( ", " )) { tooltipAdd = tooltipAdd.Substring( 0, tooltipAdd.Length - 2 ) + "."; }
        }

        private static int GetColorInt( Brush color )
        {
            if (color.Equals( Commons.CLR_Yellow ))   { return 1; }
            if (color.Equals( Commons.CLR_Orange ))   { return 2; }
            if (color.Equals( Commons.CLR_RedDark ))  { return 3; }
            return 0;
        }

        #endregion Common

    }
}
