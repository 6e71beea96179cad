/*
 * Loads one project source file as a list of FileLine objects and rewrites that list in place
 * through passes invoked by Project. The passes cover comment and whitespace cleanup, header
 * checks, include inlining, goto resolution, expansion of built-in directive calls, main-task
 * marking, directive reading, task and function extraction, and define substitution. Lines is the
 * shared state every pass mutates, inserting or removing entries while indexing into it.
 * TableManager collects what the passes extract, so later passes and other files can use it.
 * Errors are raised as UPLException with this file's name and the offending line number.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UPLCompiler.Preprocess.Results;
using UPLCompiler.Preprocess.Tables;

namespace UPLCompiler.Preprocess.ProjectHierarchy
{
    internal class ProjectFile
    {

        #region Handlers
        /// <summary>
        /// ReplaceDirectives matches each key as a line prefix followed by '(', so
        /// 'disableprogevent(' never matches 'disableprogeventglobal()' and the order of entries
        /// does not matter.
        /// </summary>
        private static readonly Dictionary<string, Func<FileLine, List<string>>> _ProgEventHandlers =
            new Dictionary<string, Func<FileLine, List<string>>>
            {
                { "disableprogevent", HandleDisablePE },
                { "configprogevent", HandleConfigPE },
                { "enableprogevent", HandleEnablePE },
                { "disableprogeventglobal", HandleDisableGPE },
                { "enableprogeventglobal", HandleEnableGPE },
            };

        /// <summary>
        /// These keys are matched case-sensitively against the line text as written, mixed case
        /// included.
        /// </summary>
        private static readonly Dictionary<string, Func<FileLine, List<string>>> _RemoteCANHandlers =
            new Dictionary<string, Func<FileLine, List<string>>>
            {
                { "remoteCANassign", HandleRCAssign },
                { "remoteCANcommand", HandleRCCommand },
            };
        #endregion

        public string FileName { get; }
        private readonly string _ProjectPath;
        private readonly TableManager _TableManager;

        public List<FileLine> Lines { get; } = new List<FileLine>();

        /// <summary>
        /// Both the project path and the file name are lowercased, and FileName is the bare name
        /// without directories; include lookups compare against it. Line numbers are the zero-based
        /// index within the file, and each line starts out scoped to its own file.
        /// </summary>
        public ProjectFile(string filepath, string projectPath, TableManager tableManager)
        {
            _ProjectPath = projectPath.ToLower();
            _TableManager = tableManager;
            try
            {
                FileName = Path.GetFileName(filepath.ToLower());
                string[] lines = File.ReadAllLines(filepath);
                for (int i = 0; i < lines.Length; i++)
                {
                    Lines.Add(new FileLine(FileName, i, lines[i], _ProjectPath, FileName));
                }
            }
            catch (Exception e)
            {
                throw new UPLException("Error reading project file: " + e.Message);
            }
        }

        public void HandleComments()
        {
            bool next = false;
            foreach (var line in Lines)
            {
                if (next)
                {
                    line.LineText = "/*" + line.LineText;
                    next = false;
                }
                line.HandleLineComments();
                if (line.LineText.IndexOf("/*", StringComparison.InvariantCulture) != -1)
                {
                    line.LineText = line.LineText + "*/";
                    line.HandleLineComments();
                    next = true;
                }
            }
        }

        public void HandleWhiteSpaces()
        {
            foreach (var line in Lines)
            {
                line.LineText = Regex.Replace(line.LineText, @"\s+", " "); // turn all white spaces into a regular space.
                line.LineText = line.LineText.Trim(); // remove empty spaces and tabs from both sides.
            }

            for (int i = 0; i < Lines.Count; i++)
            {
                var line = Lines[i];
                // Removal decrements i, so the line that shifts into slot i is checked too.
                if (string.IsNullOrEmpty(line.LineText) || line.LineText == " ") // remove empty lines.
                {
                    Lines.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// Runs after whitespace normalisation, so '#define&lt;tab&gt;X 1' has already become
        /// '#define X 1' and passes. IndexOf(...) != 0 means the line does not start with that
        /// directive.
        /// </summary>
        public void ValidatePuhFiles()
        {
            foreach (var line in Lines)
            {
                var lt = line.LineText;
                if (lt.IndexOf("#definevar ", StringComparison.InvariantCulture) != 0 &&
                    lt.IndexOf("#globalvar ", StringComparison.InvariantCulture) != 0 &&
                    lt.IndexOf("#defineptr ", StringComparison.InvariantCulture) != 0 &&
                    lt.IndexOf("#define ", StringComparison.InvariantCulture) != 0)
                {
                    throw new UPLException(FileName, line.LineNumber, "Header (.puh2) files can only include #define , #defineptr , #definevar , #globalvar directives");
                }
            }
        }

        /// <summary>
        /// Replaces each include line with fresh copies of the included file's current lines. The
        /// copies keep the header's file name and line numbers for error reports, but they are
        /// scoped to this file.
        /// </summary>
        public void HandleIncludeDirectives(List<ProjectFile> filesList)
        {
            for (int i = 0; i < Lines.Count; i++)
            {
                var line = Lines[i];
                string indcludeFile = line.HandleIncludeDirective();
                if (indcludeFile != null)
                {
                    // The lookup is an exact, case-sensitive comparison against the lowercased
                    // FileName values.
                    ProjectFile includFile = filesList.FirstOrDefault(d => d.FileName.Equals(indcludeFile));
                    if (includFile == null)
                    {
                        throw new UPLException(FileName, line.LineNumber, "Could not find file: " + indcludeFile + " in project");
                    }
                    _TableManager.IncludesTable.AddIncludeEntryValue(this, includFile, line.LineNumber);
                    Lines.RemoveAt(i);
                    var includFilesLines = new List<FileLine>();
                    foreach (var l in includFile.Lines)
                    {
                        includFilesLines.Add(new FileLine(includFile.FileName, l.LineNumber, l.LineText, _ProjectPath, FileName));
                    }
                    Lines.InsertRange(i, includFilesLines);
                    // Skipping the inserted lines means includes inside them are not expanded
                    // here. Example: an include at i=3 of a 4-line header leaves i at 6, and the
                    // loop's i++ resumes at 7. An empty header gives i=2, so slot 3 is rescanned.
                    i += includFile.Lines.Count - 1;
                }
            }
        }

        /// <summary>
        /// Label lines are removed and registered with the line that follows them as their target.
        /// Then each 'goto:' line is rewritten to that label's JumpToReplace text.
        /// </summary>
        public void HandleGoto()
        {
            for (int i = 0; i < Lines.Count; i++)
            {
                var current = Lines[i];
                string label = current.GetLabelName();
                if (string.IsNullOrEmpty(label))
                {
                    continue;
                }
                // A label needs a following line to attach to.
                if (i == Lines.Count - 1)
                {
                    throw new UPLException(FileName, current.LineNumber, "goto label can't be last line");
                }
                var next = Lines[i + 1];
                if (!string.IsNullOrEmpty(next.GetLabelName()))
                {
                    throw new UPLException(FileName, next.LineNumber, "consecutive goto labels aren't allowed");
                }
                _TableManager.AddGoToLabel(label, current.SourceFileName, current.LineNumber, next);
                Lines.RemoveAt(i);
                // Re-examines the line that moved into slot i after the removal.
                i--;
            }
            foreach (var line in Lines)
            {
                if (line.LineText.StartsWith("goto:"))
                {
                    string label = line.LineText.Remove(0, "goto:".Length).TrimStart();
                    // Project runs this pass file by file, so the shared table holds labels from
                    // this file and from the files handled earlier.
                    GotoLabel gotoLbl = _TableManager.GotoLabels.Find(d => d.Label == label);
                    if (gotoLbl == null)
                    {
                        throw new UPLException(FileName, line.LineNumber, "Undefined label: " + label);
                    }
                    line.LineText = gotoLbl.JumpToReplace;
                }
            }
        }

        #region Replaced Keywords

        public void ReplaceProgEventAndRemoteCANDirectives()
        {
            ReplaceDirectives(_ProgEventHandlers);
            ReplaceDirectives(_RemoteCANHandlers);
        }

        /// <summary>
        /// The first matching handler replaces the line with its generated lines, each carrying the
        /// original line number and scope, and i then skips past them. Example:
        /// configprogevent(...) yields 4 lines, i grows by 3, and the loop's i++ lands after them.
        /// The break stops the remaining handlers from testing a line that has already been
        /// removed.
        /// </summary>
        private void ReplaceDirectives(Dictionary<string, Func<FileLine, List<string>>> handlers)
        {
            for (int i = 0; i < Lines.Count; i++)
            {
                foreach (var handler in handlers)
                {
                    var line = Lines[i];
                    if (line.LineText.StartsWith(handler.Key + "("))
                    {
                        var newlines = handler.Value(line);
                        Lines.RemoveAt(i);
                        for (int j = 0; j < newlines.Count; j++)
                        {
                            var newline = new FileLine(FileName, line.LineNumber, newlines[j], _ProjectPath, line.ScopePupFile);
                            Lines.Insert(i + j, newline);
                        }
                        i += newlines.Count - 1;
                        break;
                    }
                }
            }
        }

        private static List<string> HandleDisablePE(FileLine line)
        {
            return HandleEnableDisablePE(line, "Invalid usage. Expecting: disableprogevent(<event#>)", 0);
        }

        private static List<string> HandleEnablePE(FileLine line)
        {
            return HandleEnableDisablePE(line, "Invalid usage. Expecting: enableprogevent(<event#>)", 1);
        }

        /// <summary>
        /// The argument must be a plain integer and is then range-checked; enableprogevent(3)
        /// becomes 'AProgEventEn[3] = 1'.
        /// </summary>
        private static List<string> HandleEnableDisablePE(FileLine line, string err, int val)
        {
            if (!int.TryParse(GetParantheseContent(line, err), out int evt))
            {
                throw new UPLException(line.SourceFileName, line.LineNumber, err);
            }
            FileLine.ValidateProgEventEn(evt, line.SourceFileName, line.LineNumber);
            return new List<string>
            {
                $"AProgEventEn[{evt}] = {val}"
            };
        }

        private static List<string> HandleDisableGPE(FileLine line)
        {
            return HandleEnableDisableGPE(line, "Invalid usage. Expecting: disableprogeventglobal()", 0);
        }

        private static List<string> HandleEnableGPE(FileLine line)
        {
            return HandleEnableDisableGPE(line, "Invalid usage. Expecting: enableprogeventglobal()", 1);
        }

        /// <summary>
        /// Only empty parentheses are accepted, and the global switch and the on flag are both set
        /// to the same value.
        /// </summary>
        private static List<string> HandleEnableDisableGPE(FileLine line, string err, int val)
        {
            if (!string.IsNullOrEmpty (GetParantheseContent(line, err)))
            {
                throw new UPLException(line.SourceFileName, line.LineNumber, err);
            }
            return new List<string>
            {
                $"AProgEventGEn = {val}",
                $"AProgEventOn = {val}"
            };
        }

        /// <summary>
        /// Needs exactly five comma-separated, trimmed arguments, and all but the parameter name
        /// must be integers. Example: configprogevent(2, P, 1, 5, 7) gives AProgEventPar[2] =
        /// &amp;P, AProgEventType[2] = 1, AProgEventVal[2] = 5 and AProgEventMask[2] = 7.
        /// </summary>
        private static List<string> HandleConfigPE(FileLine line)
        {
            var parms = GetParantheseContent(line, "Invalid usage. Expecting: configprogevent(<event#>, " +
                "<parameter name>, <event type>, <event value>, <event mask>)").Split(',').Select(d => d.Trim()).ToArray();
            if (parms.Length != 5)
            {
                throw new UPLException(line.SourceFileName, line.LineNumber, "Invalid usage. Expecting: configprogevent(<event#>, " +
                "<parameter name>, <event type>, <event value>, <event mask>)");
            }
            if (!int.TryParse(parms[0], out int evt))
            {
                throw new UPLException(line.SourceFileName, line.LineNumber, "Invalid usage. Expecting: configprogevent(<event#>, " +
                "<parameter name>, <event type>, <event value>, <event mask>)");
            }
            // The event number is range-checked before the type is parsed, so a bad event is the
            // error reported first.
            FileLine.ValidateProgEventEn(evt, line.SourceFileName, line.LineNumber);
            if (!int.TryParse(parms[2], out int type))
            {
                throw new UPLException(line.SourceFileName, line.LineNumber, "Invalid usage. Expecting: configprogevent(<event#>, " +
                "<parameter name>, <event type>, <event value>, <event mask>)");
            }
            FileLine.ValidateProgEventType(type, line.SourceFileName, line.LineNumber);
            if (!int.TryParse(parms[3], out int val))
            {
                throw new UPLException(line.SourceFileName, line.LineNumber, "Invalid usage. Expecting: configprogevent(<event#>, " +
                "<parameter name>, <event type>, <event value>, <event mask>)");
            }
            if (!int.TryParse(parms[4], out int mask))
            {
                throw new UPLException(line.SourceFileName, line.LineNumber, "Invalid usage. Expecting: configprogevent(<event#>, " +
                "<parameter name>, <event type>, <event value>, <event mask>)");
            }
            return new List<string>
            {
                $"AProgEventPar[{evt}] = &{parms[1]}",
                $"AProgEventType[{evt}] = {type}",
                $"AProgEventVal[{evt}] = {val}",
                $"AProgEventMask[{evt}] = {mask}"
            };
        }
        /// <summary>
        /// Needs exactly two arguments, both copied into the output as written, followed by a send
        /// command with code 1.
        /// </summary>
        private static List<string> HandleRCAssign(FileLine line)
        {
            var parms = GetParantheseContent(line, "Invalid usage. Expecting: remoteCANassign(<ComplexCANCode(or '&keyword')>, " +
                "<assign value or parameter>)").Split(',').Select(d => d.Trim()).ToArray();
            if (parms.Length != 2)
            {
                throw new UPLException(line.SourceFileName, line.LineNumber, "Invalid usage. Expecting: remoteCANassign(<ComplexCANCode(or '&keyword')>, " +
                "<assign value or parameter>)");
            }
            return new List<string>
            {
                $"ARemoteCANCCC = {parms[0]}",
                $"ARemoteCANVal = {parms[1]}",
                "ARemoteCANSend, 1",
            };
        }

        /// <summary>
        /// The whole trimmed text inside the parentheses is used as the code without splitting, and
        /// the send code here is 3.
        /// </summary>
        private static List<string> HandleRCCommand(FileLine line)
        {
            var parm = GetParantheseContent(line, "Invalid usage. Expecting: remoteCANcommand(<ComplexCANCode(or '&keyword')>)");

            return new List<string>
            {
                $"ARemoteCANCCC = {parm}",
                "ARemoteCANSend, 3",
            };
        }

        /// <summary>
        /// Returns the trimmed text between the first '(' and the last ')', and that ')' must be
        /// the line's final character; 'enableprogevent( 4 )' returns '4'. Callers get here only
        /// after matching 'key(', so a '(' is always present.
        /// </summary>
        private static string GetParantheseContent(FileLine line, string err)
        {
            string lt = line.LineText;
            int open = lt.IndexOf('(');
            int close = lt.LastIndexOf(')');
            if (close != lt.Length - 1)
            {
                throw new UPLException(line.SourceFileName, line.LineNumber, err);
            }
            return lt.Substring(open + 1, close - open - 1).Trim();
        }
        #endregion

        /// <summary>
        /// Uses two passes: every define-type line is read into the tables and removed before any
        /// other directive line is read. A line is removed only when the reader reports it
        /// consumed, and i-- rechecks the slot it vacated.
        /// </summary>
        public void ReadDirectives()
        {
            for (int i = 0; i < Lines.Count; i++)
            {
                if (Lines[i].ReadDefineDirectives(_TableManager))
                {
                    Lines.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < Lines.Count; i++)
            {
                if (Lines[i].ReadNonDefineDirectives(_TableManager))
                {
                    Lines.RemoveAt(i);
                    i--;
                }
            }
        }

        /// <summary>
        /// For each line, each axis letter from 'A' onward, NumOfAxes of them, is prefixed to the
        /// keyword lists; with 2 axes, 'A' and 'B' are tried. Forbidden keywords throw unless the
        /// line contains 'AJump[0]'. Conditionally allowed keywords throw only when the low-level
        /// option is off. The allocated-definevar scans only add warnings.
        /// </summary>
        public List<WarningData> ValidateKeywords()
        {
            var warnings = new List<WarningData>();
            foreach (var line in Lines)
            {
                for (int a = 0; a < UplRunner.NumOfAxes; a++)
                {
                    char axis = (char)('A' + a);
                    foreach (var kw in Consts.NotAllowedSetAsIs)
                    {
                        if (line.LineContains(string.Format("{0}{1}", axis, kw)) && !line.LineContains("AJump[0]"))
                        {
                            throw new UPLException(FileName, line.LineNumber, "Using this low level keyword (" + kw +
                            ") is not allowed.\nConsider using high-level block structure (if, while, for, switch-case..).\n" +
                            "Consult PCSuite provider if using this keyword is essential for your application.");
                        }
                    }
                    if (!UplRunner.AllowLowLevelControlKeywords)
                    {
                        foreach (var kw in Consts.CondAllowedSetAsIs)
                        {
                            if (line.LineContains(string.Format("{0}{1}", axis, kw)))
                            {
                                throw new UPLException(FileName, line.LineNumber, "Using this low level keyword (" + kw + ") is not allowed,\nunless " +
                                    "the relevant Project/Options is enabled.\nConsider using high-level block structure (if, while, for, switch-case..).");
                            }
                        }
                    }
                    if (UplRunner.WarnOnAllocatedDefinevarUse)
                    {
                        _TableManager.Definevars.ScanAllocatedGenDataExplicitUsage(axis, line, warnings);
                    }
                }
                // The user-param scan does not depend on the axis, so it runs once per line.
                if (UplRunner.WarnOnAllocatedDefinevarUse)
                {
                    _TableManager.Definevars.ScanAllocatedUserParamExplicitUsage(line, warnings);
                }
            }
            return warnings;
        }

        /// <summary>
        /// Returns this file's main declaration lines. The closing line is rewritten to 'endoftask'
        /// so that task parsing later closes main like any other task.
        /// </summary>
        public List<FileLine> HandleMainTask()
        {
            var mainLines = new List<FileLine>();
            bool closed = false;
            foreach (var line in Lines)
            {
                // This check runs before each line, so a second declaration on the final line is
                // returned rather than thrown; Project's count check then catches it.
                if (mainLines.Count >= 2)
                {
                    throw new UPLException(FileName, "Only one 'main' definition is allowed");
                }
                // For any one line, the end test runs before the declaration test.
                if (line.IsMainEndLine())
                {
                    if (mainLines.Count == 0)
                    {
                        throw new UPLException(FileName, line.LineNumber, "'main' closed before opening");
                    }
                    closed = true;
                    line.LineText = "endoftask";
                }
                if (line.HandleMainTaskDeclaration(_TableManager))
                {
                    mainLines.Add(line);
                }
            }
            // An end without a declaration has already thrown above; this check covers a
            // declaration that is never closed.
            if (!closed && mainLines.Count != 0)
            {
                throw new UPLException(FileName, "'main' not closed");
            }
            return mainLines;
        }

        /// <summary>
        /// Extraction must come first, because it removes declaration lines and rewrites end
        /// markers, leaving only bodies for the control-flow check.
        /// </summary>
        public void ReadTasksAndFuncs()
        {
            ProcessTasksAndFunctions();
            ValidateControlFlow();
        }

        /// <summary>
        /// When a line yields an extra line, that line is inserted before the current one. The i++
        /// then skips the current line, now at i+1, so it is not processed twice.
        /// </summary>
        public void ReplaceTaskInvocations(List<TaskFuncEntry> tasks)
        {
            for (int i = 0; i < Lines.Count; i++)
            {
                var line = Lines[i].ReplaceTaskInvocation(tasks);
                if (line != null)
                {
                    Lines.Insert(i, line);
                    i++;
                }
            }
        }

        /// <summary>
        /// Each line containing the macro name must consist of that name alone, and it is replaced
        /// by the macro's lines with the original line number and scope. The final i-- plus the
        /// loop's i++ resumes after the inserted lines: a 3-line macro at i=4 fills slots 4..6 and
        /// scanning resumes at 7, while an empty macro rescans slot 4.
        /// </summary>
        public void ReplaceMultiLineDefine(string defName, List<string> macro)
        {
            for (int i = 0; i < Lines.Count; i++)
            {
                // Contains is a substring test, so the name appearing inside a longer word also
                // counts as a use.
                if (Lines[i].LineText.Contains(defName))
                {
                    if (Lines[i].LineText != defName)
                    {
                        throw new UPLException(FileName, Lines[i].LineNumber, "'Multi-line' #define  must be single in line");
                    }
                    FileLine line = Lines[i];
                    Lines.RemoveAt(i);
                    foreach (var cmd in macro) // Loop on each line of the multi-line define and add to existing lines.
                    {
                        var dfline = new FileLine(FileName, line.LineNumber, cmd, _ProjectPath, line.ScopePupFile);
                        Lines.Insert(i++, dfline);
                    }
                    i--;
                }
            }
        }

        public void ReplaceDefineUses(string source, string target)
        {
            foreach (var line in Lines)
            {
                line.ReplaceAllInLine(source, target);
            }
        }

        public void ReplaceDefinevarArraysUses(List<DefinevarData> definevars)
        {
            foreach (var line in Lines)
            {
                line.ReplaceDefinevarArraysUses(definevars);
            }
        }

        /// <summary>
        /// Every top-level line must open a task or a function; the declaration line is removed and
        /// the index jumps past the body. Example: 'task:' at 0 with two body lines and endoftask
        /// at 3 gives linesRead 2, so after the removal i becomes 2 (the rewritten end) and the
        /// loop moves on to 3. A function's count includes its end line, hence the -1.
        /// </summary>
        private void ProcessTasksAndFunctions()
        {
            for (int i = 0; i < Lines.Count; i++)
            {
                var line = Lines[i];
                if (line.LineText.StartsWith("task:"))
                {
                    int linesRead = ParseTaskDeclaration(i);
                    Lines.RemoveAt(i);
                    i += linesRead;
                }
                else if (line.LineText.StartsWith("function:"))
                {
                    int linesRead = ParseFuncDeclaration(i);
                    Lines.RemoveAt(i);
                    i += linesRead - 1;
                }
                else
                {
                    string err = "Line not inside task or function";
                    // A line that mentions 'task ' or 'function ' is reported as a malformed
                    // declaration rather than as a stray line.
                    if (line.LineText.Contains("task ") || line.LineText.Contains("function "))
                    {
                        err = "Task/Function declaration syntax error";
                    }
                    throw new UPLException(FileName, line.LineNumber, err);
                }
            }
        }

        /// <summary>
        /// Returns the number of body lines before endoftask, not counting endoftask itself. The
        /// line after the declaration is passed to AddTask, and for an empty task that is the
        /// endoftask line.
        /// </summary>
        private int ParseTaskDeclaration(int lineIdx)
        {
            var parameters = Lines[lineIdx].GetTaskParameters(_TableManager);
            int linesRead = 0;
            for (int i = lineIdx + 1; i < Lines.Count; i++)
            {
                var line = Lines[i];
                ValidateTaskFuncIntegrity(line, true);
                if (line.LineText == "endoftask")
                {
                    try
                    {
                        _TableManager.AddTask(parameters, Lines[lineIdx + 1]);
                    }
                    catch (UPLException e)
                    {
                        // Table errors are rethrown with this file's name and the declaration's
                        // line number.
                        throw new UPLException(FileName, Lines[lineIdx].LineNumber, e.Description);
                    }
                    // The end marker is rewritten only after the task has been registered.
                    line.LineText = "AProgHaltThis";
                    return linesRead;
                }
                linesRead++;
            }
            throw new UPLException(FileName, Lines[lineIdx].LineNumber, "endoftask not found");
        }

        /// <summary>
        /// Unlike a task, the end line is added to FuncLines and counted. It is rewritten to
        /// 'AReturn' before arguments and returns are replaced, so that step sees the final text.
        /// </summary>
        private int ParseFuncDeclaration(int lineIdx)
        {
            var parameters = Lines[lineIdx].GetFunctionParameters(_TableManager);
            int linesCount = 0;
            for (int i = lineIdx + 1; i < Lines.Count; i++)
            {
                var line = Lines[i];
                ValidateTaskFuncIntegrity(line, false);
                parameters.FuncLines.Add(line);
                linesCount++;
                if (line.LineText == "endoffunc")
                {
                    line.LineText = "AReturn";
                    parameters.ReplaceFunctionArgsAndReturns();
                    try
                    {
                        _TableManager.AddFunction(parameters, Lines[lineIdx + 1]);
                    }
                    catch (UPLException e)
                    {
                        throw new UPLException(FileName, Lines[lineIdx].LineNumber, e.Description);
                    }
                    return linesCount;
                }
            }
            throw new UPLException(FileName, Lines[lineIdx].LineNumber, "endoffunc not found");
        }

        /// <summary>
        /// Rejects a nested declaration and an end marker of the other kind; for example, a task
        /// closed with 'endoffunc' is told to use 'endoftask'.
        /// </summary>
        private void ValidateTaskFuncIntegrity(FileLine line, bool isTask)
        {
            string decType = isTask ? "task" : "function";
            if (line.LineText.StartsWith("task:") || line.LineText.StartsWith("function:"))
            {
                throw new UPLException(FileName, line.LineNumber,
                    "Previous " + decType + " end not found (nesting is not allowed)");
            }
            if (line.LineText == (isTask ? "endoffunc" : "endoftask"))
            {
                throw new UPLException(FileName, line.LineNumber,
                    decType + " is closed with " + (isTask ? "endoffunc" : "endoftask") +
                    " (did you mean " + (isTask ? "endoftask" : "endoffunc") + "?)");
            }
        }

        /// <summary>
        /// A stack of block-start line numbers pairs each 'end' with the most recent open block,
        /// and the word boundary keeps 'endx' from counting as 'end'. If blocks remain open, the
        /// innermost one is reported; for example, 'if', 'while', 'end' leaves the 'if' line.
        /// </summary>
        private void ValidateControlFlow()
        {
            var jumpStarts = new Stack<int>();
            foreach (var line in Lines)
            {
                if (Consts.FlowStartKeywords.Any(d => Regex.IsMatch(line.LineText, "^" + d + @"\b")))
                {
                    jumpStarts.Push(line.LineNumber);
                }
                else if (Regex.IsMatch(line.LineText, @"^end\b"))
                {
                    if (jumpStarts.Count == 0)
                    {
                        throw new UPLException(FileName, line.LineNumber,
                            "Control flow 'end' without matching start statement (i.e. 'if', 'while', etc.)");
                    }
                    jumpStarts.Pop();
                }
            }
            if (jumpStarts.Count != 0)
            {
                throw new UPLException(FileName, jumpStarts.Pop(),
                    "Control flow block must be closed with an 'end' statement");
            }
        }
    }
}
