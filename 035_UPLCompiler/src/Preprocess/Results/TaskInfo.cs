/*
 * Describes a task or function for display. A TaskFunc supplies the identity fields and the text
 * forms. Settable function details are added on top: declaration text, line numbers, argument
 * lists, the parameter-to-argument map and the source file. FromFile stays "NA" until it is set.
 */
using System.Collections.Generic;
using UPLCompiler.Header;

namespace UPLCompiler.Preprocess.Results
{
    public class TaskInfo
    {
        private readonly TaskFunc _TaskFunc;
        public bool IsTask => _TaskFunc.IsTask;
        public string Name => _TaskFunc.Name;
        public int Number => _TaskFunc.Number;
        public int Event => _TaskFunc.Event;
        public string FuncDecl { get; set; }
        public List<int> FuncLines { get; set; }
        public List<string> FuncInArgs { get; set; }
        public List<string> FuncOutArgs { get; set; }
        public List<string> FuncLocalArgs { get; set; }
        public Dictionary<string, string> FuncParamToArg { get; set; }
        public string FromFile { get; set; } = "NA";
        public TaskInfo(bool isTask, string name, int number, int eventNum) => _TaskFunc = new TaskFunc(isTask, name, number, eventNum);

        public string ToInfoString() => _TaskFunc.ToInfoString();

        public override string ToString() => _TaskFunc.ToString();
    }
}
