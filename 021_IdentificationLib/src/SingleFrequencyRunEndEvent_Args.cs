/*
 * Carries the table row and output read for one finished frequency, plus a FrequencyDiscarded
 * flag, false unless set, that makes the cycle drop the row instead of storing the output.
 */
namespace IdentificationLib
{
    public class SingleFrequencyRunEndEvent_Args
    {
        public bool FrequencyDiscarded { get; set; }

        public readonly ExcitationTableData CurrentExcitationTableItem;

        public readonly ReadIdentificationOutput CurrentOutputData;

        public SingleFrequencyRunEndEvent_Args(ExcitationTableData currentExcitationTableItem, ReadIdentificationOutput currentOutputData)
        {
            CurrentExcitationTableItem = currentExcitationTableItem;

            CurrentOutputData = currentOutputData;
        }
    }
}
