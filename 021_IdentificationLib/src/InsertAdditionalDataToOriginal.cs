/*
 * Merges one cycle's new excitation points and their results into the master lists. The master
 * excitation list keeps the comparer's sorted order, and the master output list keeps matching
 * indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IdentificationLib
{
    public class InsertAdditionalDataToOriginal
    {
        public void InsertExcitationTableData(List<ExcitationTableData> cycleExcitationTableDataList, List<IdentOutputData> cycleIdentificationOutputDataList,
        ref List<ExcitationTableData> masterExcitationTableDataList, ref List<IdentOutputData> masterIdentificationOutputDataList)
        {
            try
            {
                ExitationTableDataComparer comperer = new ExitationTableDataComparer();
                for (int i = 0; i < cycleExcitationTableDataList.Count; i++)
                {
                    ExcitationTableData cycleExcitationTableData = cycleExcitationTableDataList[i];
                    // BinarySearch needs the master list already sorted by this same comparer. A
                    // negative result is the bitwise complement of the insertion point: if the new
                    // entry belongs between master entries 0 and 1, it returns -2, and ~(-2) is 1.
                    // A non-negative result means an equal entry exists, and the cycle entry is
                    // skipped.
                    int excitationTableDataIndex = masterExcitationTableDataList.BinarySearch(cycleExcitationTableData, comperer);
                    IdentOutputData cycleIdentificationOutputData = null;
                    // The cycle output list may be shorter than the excitation list; entries
                    // without output are not inserted, so both master lists stay aligned.
                    if (i < cycleIdentificationOutputDataList.Count)
                        cycleIdentificationOutputData = cycleIdentificationOutputDataList[i];
                    if (excitationTableDataIndex < 0 && cycleIdentificationOutputData != null)//If new table data inserted into table, insert also the output data to same location
                    {
                        masterExcitationTableDataList.Insert(~excitationTableDataIndex, cycleExcitationTableData);
                        // Inserting at the same index keeps each master output entry paired with
                        // the excitation entry at that index.
                        masterIdentificationOutputDataList.Insert(~excitationTableDataIndex, cycleIdentificationOutputData);
                    }
                }
            }
            catch (Exception ex)
            {
                PCSuiteControls.ModalDialogHandler.Instance.Show("Identification", "Exception occurred while inserting the new frequencies to the frequencies list\n" + ex.Message + "\nPlease contact Cynevex for support");
                // The dialog is shown and the exception rethrown, so the caller still sees the
                // failure; insertions made before it stay in the master lists.
                throw;
            }
        }
    }
}
