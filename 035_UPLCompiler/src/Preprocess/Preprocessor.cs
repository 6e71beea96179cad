using System.Collections.Generic;
using System.Linq;
using UPLCompiler.Preprocess.ProjectHierarchy;
using UPLCompiler.Preprocess.Tables;
using UPLCompiler.Preprocess.Tables.FinalTable;
using UPLCompiler.Preprocess.Results;

namespace UPLCompiler.Preprocess
{
    class Preprocessor
    {
        private readonly TableManager _TableManager;
        private readonly Project       _Project;

        // Some testing purposes...
        public List<string> PlainLines { get; private set; }
        public List<FileLine> MergedLineList { get; private set; }
        public FinalLinkingTable FinalTasksTable { get; private set; }
        public FinalLinkingTable FinalFuncsTable { get; private set; }


        // Output...
        public List<WarningData> Warnings { get; private set; }
        public List<string> InformationEntries { get { return _TableManager.InfoEntries; } }
        public List<GotoLabel> GotoLabels { get { return _TableManager.GotoLabels; } }
        public List<FunctionParameters> FuncParameters { get { return _TableManager.FuncParameters; } }
        public List<DefinevarData> DefGenData { get { return _TableManager.Definevars.DefGenData; } }
        public List<DefinevarData> DefUserParam { get { return _TableManager.Definevars.DefUserParam; } }



        public Preprocessor(string projectPath, List<string> projectFiles)
        {
            _TableManager = new TableManager();
            _Project = new Project(projectPath, projectFiles, _TableManager);
        }


        /// <summary>
        /// Anything pre-checked the Compiler frontend can run.
        /// </summary>
        public void Preprocess()
        {
            ReadDirectives(true);

            _Project.ReplaceCodeDirectives();
            MergedLineList = _Project.Merge();

            // Resolve the 'jumpTo' statements after each funcs & tasks addresses has been defined and the Final file lines have been constructed.
            // This means: Any illegal address in a 'jumpTo' statement is checked after everything else has been taken care of.
            FinalTasksTable = new FinalLinkingTable(_TableManager.TasksTable, MergedLineList);
            FinalFuncsTable = new FinalLinkingTable(_TableManager.FuncsTable, MergedLineList);

            // For testing.
            PlainLines = new List<string>();
            foreach (var line in MergedLineList)
                PlainLines.Add(line.LineText);
        }


        /// <summary>
        /// A read-only lock-in-time preprocess of the specified software project. No file will be altered.
        /// </summary>
        public void ReadDirectives()
        {
            ReadDirectives(false);
        }


        /// <summary>
        /// Gets a list of all defines that are in play - #define and #macro.
        /// Assumes ReadDirectives was called.
        /// </summary>
        public List<DefineData> GetDefines()
        {
            List<DefineData> aggregation = new List<DefineData>(_TableManager.Defines);
            aggregation.AddRange(_TableManager.Macros);
            return aggregation;
        }


        /// <summary>
        /// Gets a list of all definevars that are in play - #definevar and #userparam.
        /// Assumes ReadDirectives was called.
        /// </summary>
        public List<DefinevarData> GetDefinevars()
        {
            List<DefinevarData> aggregation = new List<DefinevarData>(DefGenData);
            aggregation.AddRange(DefUserParam);
            return aggregation;
        }


        /// <summary>
        /// Gets a list of tasks and functions that are in play.
        /// Assumes ReadDirectives was called.
        /// </summary>
        public List<TaskInfo> GetTasksAndFuncs()
        {
            List<TaskInfo> tasksToReturn = new List<TaskInfo>();

            foreach (var task in _TableManager.TasksTable.Entries)
            {
                tasksToReturn.Add(new TaskInfo(true, task.Name, task.AllocatedPlace, 0)
                {
                    FuncDecl = "No parameters...",
                    FromFile = task.FileName
                });
            }

            foreach (var funcOp in _TableManager.FuncParameters)
            {
                tasksToReturn.Add(new TaskInfo(false, funcOp.Name, funcOp.AllocNum, funcOp.EventNum)
                {
                    FromFile = funcOp.FileName,
                    FuncDecl = funcOp.GetDeclarationString(),
                    FuncInArgs = new List<string>(funcOp.InArgs),
                    FuncOutArgs = new List<string>(funcOp.OutArgs),
                    FuncLocalArgs = new List<string>(funcOp.LocalArgs),
                    FuncLines = funcOp.FuncLines.Select(d => d.LineNumber).ToList(),
                    FuncParamToArg = new Dictionary<string, string>(funcOp.ParamToArg),
                });
            }

            return tasksToReturn;
        }


        private void ReadDirectives(bool generateWarnings)
        {
            _Project.HandleBasicPreprocessing();
            _Project.HandleMainTask();
            _Project.ReadDirectives();
            if (generateWarnings) { Warnings = _Project.ValidateKeywords(); }
            _Project.ReadTasksAndFuncs();
        }
    }
}
