/*
 * Plain data for a value condition: its ConditionType and two numeric operands.
 */
namespace DrawControl.Models
{
    using static ToolsLib.UserPanels.EntryData;
    public class ValueConfigM
    {
        public ConditionType ValueCondition { get; set; }
        public double ValueConditionOne { get; set; }
        public double ValueConditionTwo { get; set; }

    }
}
