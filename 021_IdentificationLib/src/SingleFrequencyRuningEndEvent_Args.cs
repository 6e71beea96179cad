/*
 * Event payload that pairs one excitation table entry with the output measured for it;
 * FrequencyDiscarded is its only value that can change after construction.
 */
namespace IdentificationLib
{
    public class SingleFrequencyRuningEndEvent_Args
    {
        public readonly ExcitationTableData CurrentExcitationTableItem;
        public readonly IdentOutputData CurrentOutputData;

        public bool FrequencyDiscarded { get; set; }

        public SingleFrequencyRuningEndEvent_Args(ExcitationTableData currentExcitationTableItem, IdentOutputData currentOutputData)
        {
            CurrentExcitationTableItem = currentExcitationTableItem;
            CurrentOutputData = currentOutputData;
        }

    }
}
