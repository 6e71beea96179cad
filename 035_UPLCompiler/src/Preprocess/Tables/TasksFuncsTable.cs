/*
 * Keeps the task and function entries, each with an allocation number and an optional event
 * number, and rejects conflicts as entries are added. Static entries choose their own number,
 * which must lie outside the dynamic range set by SetDynamicBounds. Dynamic entries take the next
 * number from that range in order. Each add also checks its event number against every existing
 * entry, while duplicate names are checked separately through TryValidateName. SetDynamicBounds
 * must run before any add so that the range and counter are set.
 */
using System.Collections.Generic;

using UPLCompiler.Preprocess.ProjectHierarchy;


namespace UPLCompiler.Preprocess.Tables
{
    class TasksFuncsTable
    {
        private int _LowerDynamicBound;
        private int _UpperDynamicBound;

        /// <summary>
        /// Next number AddDynamicEntry hands out; it starts at the lower bound and only grows.
        /// </summary>
        private int _NextDynAllocation;


        public List<TaskFuncEntry> Entries { get; } = new List<TaskFuncEntry>();


        public void SetDynamicBounds(int lowerDynamicBound, int upperDynamicBound)
        {
            // Bounds must satisfy 1 <= lower < upper; for example [0,5] and [4,4] both throw.
            if (lowerDynamicBound < 1 || lowerDynamicBound >= upperDynamicBound)
            {
                string errorString = string.Format("'{0}': Illegal dynamic bounds range: [{1}, {2}]", "main", lowerDynamicBound, upperDynamicBound);
                throw new UPLException(errorString);
            }

            _LowerDynamicBound = lowerDynamicBound;
            _UpperDynamicBound = upperDynamicBound;

            // Calling this again restarts dynamic numbering at the new lower bound.
            _NextDynAllocation = lowerDynamicBound;
        }


        public void AddStaticEntry(PreprocEntity entryType, string name, FileLine line, int alloc, int eventNum)
        {
            // Allocation 1 is rejected for any task not named "main"; functions are not limited
            // here.
            if (entryType == PreprocEntity.Task && alloc == 1 && name != "main")
            { throw new UPLException(line.SourceFileName, line.LineNumber - 1, "Task #1 is reserved for 'main'"); }

            string textRepr = entryType == PreprocEntity.Function ? "function" : "task";

            // With bounds [10,20], static allocation 15 throws here, while 21 passes on to the
            // duplicate check.
            if (alloc >= _LowerDynamicBound && alloc <= _UpperDynamicBound)
            {
                string errorString = string.Format("Static {0} allocation ({1}) is within dynamic allocation range [{2},{3}]", textRepr, alloc, _LowerDynamicBound, _UpperDynamicBound);
                throw new UPLException(line.SourceFileName, line.LineNumber - 1, errorString);
            }

            // The first conflict throws before Entries changes, so a rejected entry leaves the
            // table as it was.
            foreach (var entry in Entries)
            {
                if (entry.AllocatedPlace == alloc)
                {
                    string errorString = string.Format("The static {0} allocation #{1} is already in use by '{2}' at {3}", textRepr, alloc, entry.Name, entry.FileName);
                    throw new UPLException(line.SourceFileName, line.LineNumber - 1, errorString);
                }

                TryValidateEvent(line, eventNum, entry);
            }

            Entries.Add(new TaskFuncEntry(entryType, name, line, alloc, true, eventNum));
        }


        public int AddDynamicEntry(PreprocEntity entryType, string name, FileLine line, int eventNum)
        {
            string textRepr;
            int maxValue;

            // With bounds [10,12], three dynamic entries get 10, 11 and 12; a fourth finds the
            // counter at 13 and throws.
            if (_NextDynAllocation > _UpperDynamicBound)
            {
                textRepr = entryType == PreprocEntity.Function ? "function" : "task";
                maxValue = entryType == PreprocEntity.Function ? UplRunner.MaxProgFuncCallVal : UplRunner.MaxProgTaskValue;

                string errorString = "Dynamic " + textRepr + " allocation space exceeded.\n" + 
                                     string.Format("The [{0},{1}] range can be extended at the 'main()' line.\n", _LowerDynamicBound, _UpperDynamicBound) +
                                     string.Format("Note that up to {0} {1}s are supported by this FW version", maxValue, textRepr);
                throw new UPLException(line.SourceFileName, line.LineNumber - 1, errorString);
            }

            foreach (var entry in Entries)
                TryValidateEvent(line, eventNum, entry);

            int dynAlloc = _NextDynAllocation;
            Entries.Add(new TaskFuncEntry(entryType, name, line, dynAlloc, false, eventNum));

            // The counter advances only after the entry is stored, so a failed event check does
            // not use up a number.
            _NextDynAllocation++;
            return dynAlloc;
        }


        public void TryValidateName(string name, FileLine line)
        {
            for (int i = 0; i < Entries.Count; i++)
            {
                // Names are compared exactly with string equality, so case matters.
                if (Entries[i].Name == name)
                {
                    string errMsg = string.Format("'{0}' already defined in {1}, line: {2}", name, Entries[i].FileName, Entries[i].LineNumber + 1);
                    throw new UPLException(line.SourceFileName, line.LineNumber, errMsg);
                }
            }
        }


        private void TryValidateEvent(FileLine line, int eventNum, TaskFuncEntry existingEntry)
        {
            // Event number 0 means no event, so any number of entries may share it.
            if (eventNum != 0 && existingEntry.EventNum == eventNum)
            {
                string errorString = string.Format("Event #{0} already referenced by '{1}' at {2}, line: {3}",
                    eventNum, existingEntry.Name, existingEntry.FileName, existingEntry.LineNumber);
                throw new UPLException(line.SourceFileName, line.LineNumber - 1, errorString);
            }
        }
    }
}
