/*
 * Keeps the linking table of a compilation: slots for tasks, functions and definevars, plus text
 * replacements for defines and macros. Static entries take a slot chosen by the caller, which must
 * lie outside the dynamic range. Dynamic entries take the next number inside the range set by
 * SetDynamicBounds. Allocation faults are raised inside as AllocationException and turned into
 * UPLException by the adding method. A global name may be added again; a repeat that matches its
 * first definition is skipped, and any mismatch is an error.
 */
namespace UPLCompiler.Preprocess.Tables
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Antlr4.Runtime;

    using ProjectHierarchy;


    /// <summary>
    /// Builds the error text from a negative code: -1 is a static slot in the dynamic range, -2 a
    /// repeated name, -3 a full dynamic range, -4 a static slot already taken, and -5 task slot 1
    /// used by a name other than 'main'.
    /// </summary>
    internal class AllocationException : Exception
    {
        public string FileName { get; protected set; }

        public int Line { get; protected set; }

        public string Description { get;
            protected set; }


        public CodeLinkingTable.EntryType AssignmentType { get; }

        public AllocationException(string fileName, int line, CodeLinkingTable.EntryType assignmentType, int errorCase)
        {
            AssignmentType = assignmentType;
            FileName = fileName;
            Line = line;
            Description = $"{assignmentType}: ";
            // Scope word for the -2 message; types other than these four leave it empty.
            var s = "";
            switch (assignmentType)
            {
                case CodeLinkingTable.EntryType.Task:
                case CodeLinkingTable.EntryType.Function:
                    s = "project";
                    break;
                case CodeLinkingTable.EntryType.DefineVar:
                case CodeLinkingTable.EntryType.Define:
                    s = "file";
                    break;
            }

            switch (errorCase)
            {
                case -1:
                    Description += "static allocation inside dynamic allocation space";
                    break;
                case -2:
                    Description += "name repeated in " + s;
                    break;
                case -3:
                    // Types other than tasks, functions and definevars report a limit of 0 and an
                    // empty name.
                    var max = 0;
                    var name = "";
                    switch (assignmentType)
                    {
                        case CodeLinkingTable.EntryType.Task:
                            max = UplRunner.MaxProgTaskValue;
                            name = "Tasks";
                            break;
                        case CodeLinkingTable.EntryType.Function:
                            max = UplRunner.MaxProgFuncCallVal;
                            name = "Functions";
                            break;
                        case CodeLinkingTable.EntryType.DefineVar:
                            max = UplRunner.GetMaxArrayIndexSetDefaultOnFail("GenData", 1000);
                            name = "Definevar";
                            break;
                    }

                    Description +=
                        $"dynamic allocation space exceeded\nThe relevant [x,y] range can be extended at the 'main()' line.\nNote that the number of {name} supported by this FW version is {max}";
                    break;
                case -4:
                    Description += "static allocation place collision";
                    break;
                case -5:
                    Description += "task #1 is reserved for 'main'";
                    break;
            }
        }
    }

    internal class CodeLinkingTable
    {
        /// <summary>
        /// The dynamic range is inclusive at both ends.
        /// </summary>
        private int _LowerDynamicBound;
        private int _UpperDynamicBound;

        /// <summary>
        /// Grows by one for each dynamic entry and is reset to the lower bound by SetDynamicBounds.
        /// </summary>
        private int _NextDynAllocation;

        public List<LinkingTableEntry> EntryList { get; } = new List<LinkingTableEntry>();

        public void AddStaticEntry(CodeLinkingTable.EntryType entryType, string name, FileLine line, int staticAlloc, bool isWatch, int eventNum = 0, bool isGlobal = false)
        {
            // A matching repeat of a global is dropped here, before any slot checks.
            if (isGlobal && IgnoreDuplicateGlobal(name, line, isWatch, staticAlloc))
                return;
            var checkAlloc = staticAlloc;
            try
            {
                // Checked before the range test, so this code wins even when 1 lies in the dynamic
                // range.
                if (entryType == CodeLinkingTable.EntryType.Task && staticAlloc == 1 && name != "main")
                {
                    throw new AllocationException(line.SourceFileName, line.LineNumber, entryType, -5);
                }
                else if (checkAlloc >= _LowerDynamicBound && checkAlloc <= _UpperDynamicBound)
                {
                    throw new AllocationException(line.SourceFileName, line.LineNumber, entryType, -1);
                }
                else
                {
                    // Each existing entry is checked for a slot clash and then for name and event
                    // uniqueness, so the first offending entry decides which error is reported.
                    foreach (var e in EntryList)
                    {
                        if (e.AllocatedPlace == checkAlloc)
                        {
                            throw new AllocationException(line.SourceFileName, line.LineNumber, entryType, -4);
                        }

                        ValidateEntryUniqueness(name, line, entryType, eventNum, e);
                    }

                    EntryList.Add(new LinkingTableEntry(entryType, name, line, staticAlloc, true, eventNum, isWatch, isGlobal));
                }
            }
            catch (AllocationException e)
            {
                // Definevar errors keep the line number as given; errors for other types report
                // the line number minus one.
                var line2 = e.AssignmentType == CodeLinkingTable.EntryType.DefineVar ? e.Line : e.Line - 1;
                throw new UPLException(e.FileName, line2, e.Description);
            }
        }

        /// <summary>
        /// Returns the allocated slot, or -1 when a matching global repeat is skipped. For example,
        /// bounds 10 to 12 give 10, 11 and 12; a fourth call finds 13 above 12 and fails with code
        /// -3.
        /// </summary>
        public int AddDynamicEntry(CodeLinkingTable.EntryType entryType, string name, FileLine line, bool isWatch, int eventNum = 0, bool isGlobal = false)
        {
            if (isGlobal && IgnoreDuplicateGlobal(name, line, isWatch))
                return -1;
            
            try
            {
                // Before SetDynamicBounds runs, all three values are 0, so one entry gets slot 0
                // and the next one fails.
                if (_NextDynAllocation > _UpperDynamicBound)
                {
                    throw new AllocationException(line.SourceFileName, line.LineNumber, entryType, -3);
                }

                foreach (LinkingTableEntry e in EntryList)
                {
                    ValidateEntryUniqueness(name, line, entryType, eventNum, e);
                }

                EntryList.Add(new LinkingTableEntry(entryType, name, line, _NextDynAllocation, false, eventNum, isWatch, isGlobal));
                _NextDynAllocation++;
                return _NextDynAllocation - 1;
            }
            catch (AllocationException e)
            {
                var line2 = e.AssignmentType == CodeLinkingTable.EntryType.DefineVar ? e.Line : e.Line - 1;
                throw new UPLException(e.FileName, line2, e.Description);
            }
        }

        /// <summary>
        /// Definevars with their own replacement text take no slot. The global check passes that
        /// text as the target, so a repeat with different text is an error.
        /// </summary>
        public void AddDefineVarEntry(CodeLinkingTable.EntryType entryType, string name, FileLine line, string replace, bool isWatch, bool isGlobal)
        {
            if (isGlobal && IgnoreDuplicateGlobal(name, line, isWatch, -1, replace))
                return;
            
            // Only name and scope are checked here, not event numbers.
            ValidateName(name, isGlobal, line);
            EntryList.Add(new LinkingTableEntry(entryType, name, line, replace, isWatch, isGlobal));
        }


        public void AddDefineEntry(EntryType entryType, string name, FileLine line, string replace)
        {
            ValidateName(name, false, line);
            EntryList.Add(new LinkingTableEntry(entryType, name, line, replace, false, false));
        }

        public void AddMultiLineDefineEntry(string name, FileLine line, List<string> replace)
        {
            ValidateName(name, false, line);
            EntryList.Add(new LinkingTableEntry(name, line, replace));
        }

        /// <summary>
        /// Lower must be at least 1 and strictly below upper. Because the next slot is reset to the
        /// lower bound, a second call starts allocation over without looking at entries already in
        /// the table.
        /// </summary>
        public void SetDynamicBounds(int lowerDynamicBound, int upperDynamicBound, bool isTask = false)
        {
            if (lowerDynamicBound < 1 || lowerDynamicBound >= upperDynamicBound)
            {
                throw new UPLException("'main': Illegal dynamic bounds range");
            }

            if (isTask && lowerDynamicBound == 1)
            {
                throw new UPLException("'main': Tasks dynamic bounds cannot start from '1' (reserved for 'main')");
            }
            _LowerDynamicBound = lowerDynamicBound;
            _UpperDynamicBound = upperDynamicBound;
            _NextDynAllocation = lowerDynamicBound;
        }

        /// <summary>
        /// Orders entries by descending name length; List.Sort is not stable, so entries of equal
        /// length may change order.
        /// </summary>
        public void SortTable()
        {
            EntryList.Sort(SortByLengthOfName);
        }

        /// <summary>
        /// Returns false when no global of this name exists yet. Otherwise it throws unless the
        /// target text, the static slot, the static or dynamic kind and the watch flag all match
        /// the first definition, and then returns true so the caller skips the repeat. For example,
        /// a global first placed at slot 5 passes again at 5 but fails at 6.
        /// </summary>
        private bool IgnoreDuplicateGlobal(string name, FileLine line, bool isWatch, int staticAlloc = -1, string target = null)
        {
            var match = EntryList.FirstOrDefault(d => d.IsGlobal && d.DefName == name);
            if (match == null)
                return false; // Not a duplicate - first time
            if (!string.IsNullOrEmpty(target) && match.ReplaceTo != target)
            {
                throw new UPLException(line.SourceFileName, line.LineNumber, $"'{name}' redefinition. Already defined in {match.FileName}, line: {match.LineNumber + 1}");
            }

            if (match.IsStaticAlloc)
            {
                // A static original needs the same slot; a dynamic or text repeat arrives with -1
                // and fails.
                if (staticAlloc == -1 || staticAlloc != match.AllocatedPlace)
                {
                    throw new UPLException(line.SourceFileName, line.LineNumber, $"'{name}' static allocation redefinition in {match.FileName}, line: {match.LineNumber + 1}");
                }
            }

            if (!match.IsStaticAlloc && staticAlloc != -1)
            {
                throw new UPLException(line.SourceFileName, line.LineNumber, $"'{name}' dynamic allocation redefinition in {match.FileName}, line: {match.LineNumber + 1}");
            }

            if (match.IsWatch != isWatch)
            {
                throw new UPLException(line.SourceFileName, line.LineNumber, $"'{name}' 'watch' redefinition in {match.FileName}, line: {match.LineNumber + 1}");
            }

            return true;
        }
        
        /// <summary>
        /// Rejects a repeated name when either definition is global or both share a scope file; the
        /// same name in different scope files is allowed.
        /// </summary>
        private void ValidateName(string name, bool isGlobal, FileLine line)
        {
            foreach (var e in EntryList)
            {
                if (e.DefName == name)
                {
                    if (isGlobal || e.IsGlobal || e.ScopePupFile == line.ScopePupFile)
                    {
                        throw new UPLException(line.SourceFileName, line.LineNumber, $"'{name}' already defined in {e.FileName}, line: {e.LineNumber + 1}");
                    }
                }
            }
        }
        
        /// <summary>
        /// Compares one existing entry with the new one; the caller loops over the table.
        /// </summary>
        private static void ValidateEntryUniqueness(string newEntryName, FileLine line, CodeLinkingTable.EntryType entryType, 
            int eventNum, LinkingTableEntry existingEntry)
        {
            // Check if the provided event number is already used
            if (eventNum != 0 && existingEntry.EventNum == eventNum)
            {
                throw new UPLException(line.SourceFileName,  line.LineNumber, $"Event #{eventNum} already referenced in {existingEntry.FileName}, line: {existingEntry.LineNumber}");
            }
            
            // In case the new entry has the same name as some entry in the table, raise an error (except for Labels)
            if (existingEntry.DefName == newEntryName)
            {
                // Define kinds clash only within the same scope file. Tasks and functions clash
                // across the whole table through code -2, which the calling Add method converts.
                // Labels and GlobalVar never clash here.
                switch (entryType)
                {
                    case EntryType.DefineVar:
                    case EntryType.Define:
                    case EntryType.DefineUserParam:
                        if (existingEntry.ScopePupFile == line.ScopePupFile)
                        {
                            throw new UPLException(line.SourceFileName,  
                                line.LineNumber, $"{entryType} '{newEntryName}' already defined in {existingEntry.FileName}, line: {existingEntry.LineNumber + 1}");
                        }
                        break;
                    case EntryType.Task:
                    case EntryType.Function:
                        throw new AllocationException(line.SourceFileName, line.LineNumber, entryType, -2);
                }
            }
        }

        /// <summary>
        /// Comparison for SortTable: a longer name sorts first, and equal lengths compare equal.
        /// </summary>
        private static int SortByLengthOfName(LinkingTableEntry x, LinkingTableEntry y)
        {
            if (x.DefName.Length < y.DefName.Length)
            {
                return 1;
            }

            if (x.DefName.Length > y.DefName.Length)
            {
                return -1;
            }

            return 0;
        }

        public enum EntryType
        {
            Task,
            Function,
            DefineVar,
            Define,
            Label,
            DefineUserParam,
            GlobalVar
        }
    }

    /// <summary>
    /// One table row: a slot for tasks, functions and definevars, or replacement text for defines.
    /// </summary>
    internal class LinkingTableEntry
    {
        public CodeLinkingTable.EntryType Type { get; }

        public string DefName { get; }

        /// <summary>
        /// Stays 0 for text-replacement rows, which take no slot.
        /// </summary>
        public int AllocatedPlace { get; }

        public bool IsStaticAlloc { get; }

        public FileLine Line { get; }


        public string ReplaceTo { get; }

        public List<string> Macro { get; }

        public bool IsWatch { get; }
        public bool IsGlobal { get; }
        public int EventNum { get; }

        public string FileName => Line.SourceFileName;

        public string ScopePupFile => Line.ScopePupFile;
        public int LineNumber => Line.LineNumber;

        public LinkingTableEntry(CodeLinkingTable.EntryType type, string defName, FileLine line, int allocatedPlace, bool isStatic, int eventNum, bool isWatch, bool isGlobal)
        {
            Type = type;
            DefName = defName;
            AllocatedPlace = allocatedPlace;
            IsStaticAlloc = isStatic;
            Line = line;
            // Definevars get the replacement 'AGenData[slot]' plus their watch and global flags.
            // Other types keep only the event number, so their IsWatch and IsGlobal stay false.
            if (type == CodeLinkingTable.EntryType.DefineVar)
            {
                ReplaceTo = $"AGenData[{AllocatedPlace}]";
                IsWatch = isWatch;
                IsGlobal = isGlobal;
            }
            else
            {
                EventNum = eventNum;
            }
        }

        /// <summary>
        /// Text-replacement row: with no slot, AllocatedPlace is 0 and IsStaticAlloc is false.
        /// </summary>
        public LinkingTableEntry(CodeLinkingTable.EntryType type, string defName, FileLine line, string replaceTo, bool isWatch, bool isGlobal)
        {
            Type = type;
            DefName = defName;
            ReplaceTo = replaceTo;
            Line = line;
            IsWatch = isWatch;
            IsGlobal = isGlobal;
        }

        //defmlin
        public LinkingTableEntry(string defName, FileLine line, List<string> macro)
        {
            // Multi-line defines keep their lines in Macro and leave ReplaceTo null.
            Type = CodeLinkingTable.EntryType.Define;
            DefName = defName;
            Macro = macro;
            Line = line;
        }
    }
}
