/*
 * Gathers what the preprocessor reads from a project into per-kind tables. Every new name is
 * validated against all tables filled so far before it is stored, so the order of declarations
 * decides which of two clashing names is the one checked. Tasks and functions each draw numbers
 * from their own TasksFuncsTable, and GenData definevars draw from DefinevarsTable, which advances
 * a cursor through its dynamic range. SetDynamicBounds has to run before any dynamic definevar
 * allocation, because until then the bounds and cursor stay at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UPLCompiler.Preprocess.ProjectHierarchy;
using UPLCompiler.Preprocess.Results;

namespace UPLCompiler.Preprocess.Tables
{
    /// <summary>
    /// What the preprocessor reads from a project: tasks, functions, defines, definevars, labels and
    /// information lines. Names are checked against every table with the validators of the entries, and
    /// tasks, functions and GenData definevars get their allocation here (static, or the next free one
    /// of the dynamic ranges given at the 'main' line).
    /// </summary>
    class TableManager
    {
        /// <summary>
        /// Tasks and functions use separate tables, so each has its own dynamic range and
        /// numbering.
        /// </summary>
        public TasksFuncsTable TasksTable { get; } = new TasksFuncsTable();
        public TasksFuncsTable FuncsTable { get; } = new TasksFuncsTable();
        public List<DefineData> Defines { get; } = new List<DefineData>();
        public List<DefineData> Macros { get; } = new List<DefineData>();
        public List<string> InfoEntries { get; } = new List<string>();
        public List<GotoLabel> GotoLabels { get; } = new List<GotoLabel>();
        /// <summary>
        /// Holds the parameters of each function in declaration order, including the allocation
        /// number that AddFunction writes back.
        /// </summary>
        public List<FunctionParameters> FuncParameters { get; } = new List<FunctionParameters>();
        public IncludesTable IncludesTable { get; } = new IncludesTable();
        public DefinevarsTable Definevars { get; } = new DefinevarsTable();

        /// <param name="bounds">main([a,b],[c,d],[e,f]): tasks [a,b], functions [c,d], GenData [e,f]</param>
        public void SetDynamicBounds(int[] bounds)
        {
            // bounds needs at least six values, read in pairs as lower and upper bounds.
            TasksTable.SetDynamicBounds(bounds[0], bounds[1]);
            FuncsTable.SetDynamicBounds(bounds[2], bounds[3]);
            Definevars.SetDynamicBounds(bounds[4], bounds[5]);
        }

        public void AddTask(TaskParameters parameters, FileLine firstLine)
        {
            TryValidateName(PreprocEntity.Task, parameters.Name, false, firstLine);
            // AllocNum -1 requests a dynamic slot, and the returned number is written back into
            // parameters. Tasks always pass event number 0.
            if (parameters.AllocNum == -1)
                parameters.AllocNum = TasksTable.AddDynamicEntry(PreprocEntity.Task, parameters.Name, firstLine, 0);
            else
                TasksTable.AddStaticEntry(PreprocEntity.Task, parameters.Name, firstLine, parameters.AllocNum, 0);
        }

        public void AddFunction(FunctionParameters parameters, FileLine firstLine)
        {
            TryValidateName(PreprocEntity.Function, parameters.Name, false, firstLine);
            if (parameters.AllocNum == -1)
                parameters.AllocNum = FuncsTable.AddDynamicEntry(PreprocEntity.Function, parameters.Name, firstLine, parameters.EventNum);
            else
                FuncsTable.AddStaticEntry(PreprocEntity.Function, parameters.Name, firstLine, parameters.AllocNum, parameters.EventNum);
            // This is added after allocation, so the stored parameters carry the final AllocNum.
            FuncParameters.Add(parameters);
        }

        public void AddGoToLabel(string label, string fileName, int lineNumber, FileLine jumpTargetLine)
        {
            // Labels must be unique across the whole project, whatever file they are in. They are
            // not checked against the other tables.
            var existing = GotoLabels.Find(d => d.Label == label);
            if (existing != null)
                throw new UPLException(fileName, lineNumber, $"'{label}' already defined in {existing.FileName}, line: {existing.JumpTargetLine.LineNumber}");
            // Numbers start at 1 in insertion order, so the third label gets 3.
            GotoLabels.Add(new GotoLabel(label, fileName, jumpTargetLine, GotoLabels.Count + 1));
        }

        public void AddDefineEntry(string name, FileLine line, string target)
        {
            TryValidateName(PreprocEntity.Define, name, false, line);
            // A single-line define keeps its target text and no body, while a macro keeps a body
            // and a null target.
            Defines.Add(new DefineData(line, name, target, null));
        }

        public void AddMultiLineDefineEntry(string name, FileLine line, List<string> macro)
        {
            TryValidateName(PreprocEntity.Define, name, false, line);
            Macros.Add(new DefineData(line, name, null, macro));
        }

        /// <param name="arrDims">null for a single value</param>
        /// <param name="alloc">-1 for dynamic allocation</param>
        public void AddGenDataEntry(string name, List<int> arrDims, bool isGlobal, bool isWatch, FileLine line, int alloc)
        {
            // Only definevars pass their real global flag to validation. Tasks, functions and
            // defines pass false.
            TryValidateName(PreprocEntity.Definevar, name, isGlobal, line);
            // A repeated name is allocated again, so each scope gets its own allocation.
            var allocs = Definevars.Allocate(name, arrDims, alloc, line);
            Definevars.Add(Definevars.DefGenData, name, isGlobal, new DefinevarScope(line, allocs, isWatch));
        }

        public void AddUserParamEntry(string name, FileLine line, string axis, int arrIdx, bool isWatch, bool isGlobal)
        {
            TryValidateName(PreprocEntity.DefineUserParam, name, isGlobal, line);
            // UserParam entries hold an axis and array index instead of a GenData range, so they
            // bypass Allocate and the dynamic range.
            var allocs = new DefinevarAlloc(name, axis, arrIdx);
            Definevars.Add(Definevars.DefUserParam, name, isGlobal, new DefinevarScope(line, allocs, isWatch));
        }

        private void TryValidateName(PreprocEntity type, string name, bool isGlobal, FileLine line)
        {
            // The checks run in a fixed order: tasks, functions, defines and then macros, then
            // GenData and then UserParam definevars.
            TasksTable.TryValidateName(name, line);
            FuncsTable.TryValidateName(name, line);
            foreach (var define in Defines.Concat(Macros))
                define.TryValidateName(type, name, line);
            foreach (var definevar in Definevars.DefGenData.Concat(Definevars.DefUserParam))
                definevar.TryValidateName(type, name, isGlobal, line);
        }
    }

    /// <summary>
    /// Which file includes which header, and at which line.
    /// </summary>
    class IncludesTable
    {
        /// <summary>
        /// Entries are kept in call order and are only recorded here.
        /// </summary>
        private readonly List<(ProjectFile File, ProjectFile Included, int LineNumber)> _Entries = new List<(ProjectFile, ProjectFile, int)>();

        public void AddIncludeEntryValue(ProjectFile file, ProjectFile included, int lineNumber)
        {
            _Entries.Add((file, included, lineNumber));
        }
    }

    /// <summary>
    /// The #definevar / #globalvar entries: GenData ones (static or dynamic allocation) and UserParam ones.
    /// A name declared again in another file gets another scope of the same entry.
    /// </summary>
    class DefinevarsTable
    {
        private int _LowerDynamicBound;
        private int _UpperDynamicBound;
        /// <summary>
        /// The next free dynamic start. It stays 0 until SetDynamicBounds runs.
        /// </summary>
        private int _NextDynAllocation;

        public List<DefinevarData> DefGenData { get; } = new List<DefinevarData>();
        public List<DefinevarData> DefUserParam { get; } = new List<DefinevarData>();

        public void SetDynamicBounds(int lowerDynamicBound, int upperDynamicBound)
        {
            // [10,20] is accepted, while [0,5] and [7,7] throw.
            if (lowerDynamicBound < 1 || lowerDynamicBound >= upperDynamicBound)
                throw new UPLException($"'main': Illegal dynamic bounds range: [{lowerDynamicBound}, {upperDynamicBound}]");

            _LowerDynamicBound = lowerDynamicBound;
            _UpperDynamicBound = upperDynamicBound;
            _NextDynAllocation = lowerDynamicBound;
        }

        public DefinevarAlloc Allocate(string name, List<int> arrDims, int alloc, FileLine line)
        {
            if (alloc == -1)
            {
                // Dynamic space is handed out in order and never reclaimed: an allocation ending
                // at 13 moves the cursor to 14.
                var dynAllocs = new DefinevarAlloc(name, _NextDynAllocation, false, arrDims);
                // An allocation that ends exactly at the upper bound is accepted.
                if (dynAllocs.AllocEnd > _UpperDynamicBound)
                    throw new UPLException(line.SourceFileName, line.LineNumber, "Dynamic definevar allocation space exceeded.\n" +
                        $"The [{_LowerDynamicBound},{_UpperDynamicBound}] range can be extended at the 'main()' line.");
                _NextDynAllocation = dynAllocs.AllocEnd + 1;
                return dynAllocs;
            }

            var allocs = new DefinevarAlloc(name, alloc, true, arrDims);
            // This is an overlap test on closed ranges. With dynamic [10,20], a static [5,9]
            // passes (9 < 10) and [18,25] throws.
            if (allocs.AllocStart <= _UpperDynamicBound && allocs.AllocEnd >= _LowerDynamicBound)
                throw new UPLException(line.SourceFileName, line.LineNumber,
                    $"Static definevar allocation {allocs.AllocRange} is within dynamic allocation range [{_LowerDynamicBound},{_UpperDynamicBound}]");
            // Same-named entries are skipped, so a name redeclared in another file can reuse its
            // own location.
            foreach (var definevar in DefGenData.Where(d => d.Name != name))
                definevar.TryValidateAlloc(allocs, name, line.SourceFileName);
            return allocs;
        }

        public void Add(List<DefinevarData> table, string name, bool isGlobal, DefinevarScope scope)
        {
            // The first declaration's isGlobal is the one kept. A later scope of the same name
            // does not change it.
            var existing = table.Find(d => d.Name == name);
            if (existing == null)
                table.Add(new DefinevarData(name, isGlobal, scope));
            else
                existing.AddScope(scope);
        }

        /// <summary>
        /// Warns where a line names a GenData element (of the given axis) that a definevar holds.
        /// </summary>
        public void ScanAllocatedGenDataExplicitUsage(char axis, FileLine line, List<WarningData> warnings)
        {
            // The first character of each stored target is replaced with the axis letter, so axis
            // 'B' with target "A123" is matched as "B123".
            ScanExplicitUsage(DefGenData, target => axis + target.Substring(1), line, warnings);
        }

        /// <summary>
        /// Warns where a line names a UserParam element that a definevar holds.
        /// </summary>
        public void ScanAllocatedUserParamExplicitUsage(FileLine line, List<WarningData> warnings)
        {
            // UserParam targets are matched exactly as stored.
            ScanExplicitUsage(DefUserParam, target => target, line, warnings);
        }

        private static void ScanExplicitUsage(List<DefinevarData> table, Func<string, string> asUsed, FileLine line, List<WarningData> warnings)
        {
            // One warning is added per matching element in each scope, so a single line can
            // produce several warnings.
            foreach (var definevar in table)
                foreach (var scope in definevar.Scopes)
                    foreach (var pair in scope.Allocs.NameToTrgt)
                        if (line.LineContains(asUsed(pair.Value)))
                            warnings.Add(new WarningData(pair.Key, pair.Value, line.SourceFileName, line.LineNumber));
        }
    }
}
