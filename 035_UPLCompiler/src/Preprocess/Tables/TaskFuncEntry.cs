using UPLCompiler.Preprocess.ProjectHierarchy;

namespace UPLCompiler.Preprocess.Tables
{
    /// <summary>
    /// A task or function with its allocation number; Line is the first line of its body.
    /// </summary>
    class TaskFuncEntry
    {
        public string Name { get; }
        public int AllocatedPlace { get; }
        public int EventNum { get; }
        public FileLine Line { get; }
        public string FileName => Line.SourceFileName;
        public int LineNumber => Line.LineNumber;

        public TaskFuncEntry(PreprocEntity entryType, string name, FileLine line, int allocatedPlace, bool isStatic, int eventNum)
        {
            Name = name;
            Line = line;
            AllocatedPlace = allocatedPlace;
            EventNum = eventNum;
        }
    }
}
