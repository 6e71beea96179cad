/*
 * Holds the localized tooltip and help strings for the built-in block kinds and for filter block
 * parameters, each in a public static string field. Every field is read from QualaTix.Local
 * once, when the class is first initialized, so later reads return that captured string and do not
 * query the resource again.
 */
namespace DrawControl.Blocks
{
    /// <summary>
    /// Nothing here is computed; each field is a plain read of one resource entry. Because these
    /// are assignable fields rather than properties, a value set at run time replaces the localized
    /// one for every later reader.
    /// </summary>
    public static class HardCodedBlocksHelpTexts
    {
        /// <summary>
        /// There are tooltips for more block kinds than there are help texts: subsystem, terminator
        /// and zero blocks have a tooltip here but no help text. The subsystem port fields read the
        /// InPort and OutPort resource entries.
        /// </summary>
        public static string SubsystemBlockTooltip = QualaTix.Local.HardCodedBlocksHelpTexts_SubsystemBlockTooltip;
        public static string SubsystemInPortBlockTooltip = QualaTix.Local.HardCodedBlocksHelpTexts_InPortBlockTooltip;
        public static string SubsystemOutPortBlockTooltip = QualaTix.Local.HardCodedBlocksHelpTexts_OutPortBlockTooltip;
        public static string SumBlockTooltip = QualaTix.Local.HardCodedBlocksHelpTexts_SumBlockTooltip;
        public static string TerminatorBlockTooltip = QualaTix.Local.HardCodedBlocksHelpTexts_TerminatorBlockTooltip;
        public static string ZeroBlockTooltip = QualaTix.Local.HardCodedBlocksHelpTexts_ZeroBlockTooltip;
        public static string ExpressionBlockTooltip = QualaTix.Local.HardCodedBlocksHelpTexts_ExpressionBlockTooltip;
        public static string FunctionsBlockTooltip = QualaTix.Local.HardCodedBlocksHelpTexts_FunctionsBlockTooltip;
        public static string ZFilterBlockTooltip = QualaTix.Local.HardCodedBlocksHelpTexts_ZFilterBlockTooltip;
        public static string SFilterBlockTooltip = QualaTix.Local.HardCodedBlocksHelpTexts_SFilterBlockTooltip;
        public static string ToBlockTooltip = QualaTix.Local.HardCodedBlocksHelpTexts_ToBlockTooltip;
        public static string FromBlockTooltip = QualaTix.Local.HardCodedBlocksHelpTexts_FromBlockTooltip;

        /// <summary>
        /// Help texts follow the tooltips above for the kinds that have one. A kind without a field
        /// in this group gets no help text from this class.
        /// </summary>
        public static string SubsystemInPortBlockHelpText = QualaTix.Local.HardCodedBlocksHelpTexts_InPortBlockHelpText;
        public static string SubsystemOutPortBlockHelpText = QualaTix.Local.HardCodedBlocksHelpTexts_OutPortBlockHelpText;
        public static string SumBlockHelpText = QualaTix.Local.HardCodedBlocksHelpTexts_SumBlockHelpText;
        public static string ExpressionBlockHelpText = QualaTix.Local.HardCodedBlocksHelpTexts_ExpressionBlockHelpText;
        public static string FunctionsBlockHelpText = QualaTix.Local.HardCodedBlocksHelpTexts_FunctionsBlockHelpText;
        public static string ZFilterBlockHelpText = QualaTix.Local.HardCodedBlocksHelpTexts_ZFilterBlockHelpText;
        public static string SFilterBlockHelpText = QualaTix.Local.HardCodedBlocksHelpTexts_SFilterBlockHelpText;
        public static string ToBlockHelpText = QualaTix.Local.HardCodedBlocksHelpTexts_ToBlockHelpText;
        public static string FromBlockHelpText = QualaTix.Local.HardCodedBlocksHelpTexts_FromBlockHelpText;

        /// <summary>
        /// Parameter labels and tooltips for filter blocks. It is one shared set, not split into Z
        /// and S filter variants, and covers the efficient-code switch and the numerator and
        /// denominator orders.
        /// </summary>
        public static string FilterBlockEfficientCodeParamTooltip = QualaTix.Local.HardCodedBlocksHelpTexts_FilterBlockEfficientCodeParamTooltip;
        public static string FilterBlockNumeratorOrderTooltip = QualaTix.Local.HardCodedBlocksHelpTexts_FilterBlockNumeratorOrderTooltip;
        public static string FilterBlockDenominatorOrderTooltip = QualaTix.Local.HardCodedBlocksHelpTexts_FilterBlockDenominatorOrderTooltip;
        public static string FilterBlockEfficientCodeParamName = QualaTix.Local.HardCodedBlocksHelpTexts_FilterBlockEfficientCodeParamName;
        public static string FilterBlockNumeratorOrderParamName = QualaTix.Local.HardCodedBlocksHelpTexts_FilterBlockNumeratorOrderParamName;
        public static string FilterBlockDenominatorOrderParamName = QualaTix.Local.HardCodedBlocksHelpTexts_FilterBlockDenominatorOrderParamName;

    }
}
