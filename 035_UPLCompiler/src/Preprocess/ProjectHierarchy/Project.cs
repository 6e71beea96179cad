/*
 * Holds every source file of one project and drives them through the preprocessing stages. Each
 * stage runs over all files before the next begins. HandleBasicPreprocessing inlines the .puh2
 * headers and then drops them, so the stages called after it, and Merge, see only .pup2 files. All
 * files share one TableManager, so defines, tasks, labels and includes recorded while handling one
 * file are visible when later files are handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UPLCompiler.Preprocess.Tables;

namespace UPLCompiler.Preprocess.ProjectHierarchy
{
    internal class Project
    {
        #region Private Fields

        private readonly TableManager _TableManager;
        private readonly List<ProjectFile> _FileList = new List<ProjectFile>();

        #endregion

        #region Constructors

        /// <summary>
        /// Any exception while loading a file is rethrown as a UPLException naming the project
        /// path, and files after the failing one are not loaded.
        /// </summary>
        public Project(string projectpath, List<string> projectFiles, TableManager tableManager)
        {
            _TableManager = tableManager;
            try
            {
                foreach (var file in projectFiles)
                {
                    _FileList.Add(new ProjectFile(file, projectpath, tableManager));
                }
            }
            catch (Exception e)
            {
                throw new UPLException("Error reading from " + projectpath + ": " + e.Message);
            }
        }

        #endregion

        /// <summary>
        /// The order is fixed. Comment and whitespace cleanup come first because header validation
        /// and include handling match directive text by exact prefix. Headers are validated before
        /// they are inlined, and they are dropped only after every file's includes are resolved.
        /// </summary>
        public void HandleBasicPreprocessing()
        {
            foreach (var file in _FileList)
            {
                // FileName was lowercased on load, so a name such as 'X.PUP2' also passes this
                // check.
                if (!file.FileName.EndsWith(".puh2") && !file.FileName.EndsWith(".pup2"))
                {
                    throw new UPLException("Unrecognized file: " + file.FileName + ". All files must be of type .puh2 or .pup2");
                }
            }
            foreach (var file in _FileList)
            {
                file.HandleComments();
            }
            foreach (var file in _FileList)
            {
                file.HandleWhiteSpaces();
            }
            foreach (var file in _FileList.Where(d => d.FileName.EndsWith(".puh2")))
            {
                file.ValidatePuhFiles();
            }
            foreach (var file in _FileList)
            {
                // The full list, headers included, is passed so that include lookups can find
                // .puh2 files.
                file.HandleIncludeDirectives(_FileList);
            }
            _FileList.RemoveAll(d => d.FileName.EndsWith(".puh2"));
            foreach (var file in _FileList)
            {
                file.HandleGoto();
            }
            foreach (var file in _FileList)
            {
                file.ReplaceProgEventAndRemoteCANDirectives();
            }
        }

        /// <summary>
        /// Main declarations are gathered across files, and the count is checked before each file
        /// and again after the loop. Example: one main in a.pup2 and one in b.pup2 give a count of
        /// 2, which throws after the loop.
        /// </summary>
        public void HandleMainTask()
        {
            List<FileLine> mainDefintions = new List<FileLine>();
            foreach (var file in _FileList)
            {
                if (mainDefintions.Count > 1)
                {
                    throw new UPLException("Only one 'main' definition is allowed");
                }
                mainDefintions.AddRange(file.HandleMainTask());
            }
            if (mainDefintions.Count > 1)
            {
                throw new UPLException("Only one 'main' definition is allowed");
            }
            if (mainDefintions.Count == 0)
            {
                throw new UPLException("No 'main' definition in project");
            }
        }

        public void ReadDirectives()
        {
            foreach (var file in _FileList)
            {
                file.ReadDirectives();
            }
        }

        public List<Results.WarningData> ValidateKeywords()
        {
            var warnings = new List<Results.WarningData>();
            foreach (var file in _FileList)
            {
                warnings.AddRange(file.ValidateKeywords());
            }
            return warnings;
        }

        public void ReadTasksAndFuncs()
        {
            foreach (var file in _FileList)
            {
                file.ReadTasksAndFuncs();
            }
        }

        /// <summary>
        /// Every file's task invocations are replaced before any define expansion. Macros and
        /// defines apply only to the file named in their ScopePupFile, and within a file multi-line
        /// macros are expanded before single-line defines.
        /// </summary>
        public void ReplaceCodeDirectives()
        {
            // invocations
            foreach (var file in _FileList)
            {
                file.ReplaceTaskInvocations(_TableManager.TasksTable.Entries);
            }
            // specific
            foreach (var file in _FileList)
            {
                foreach (var macro in _TableManager.Macros)
                {
                    if (macro.ScopePupFile == file.FileName)
                    {
                        file.ReplaceMultiLineDefine(macro.Name, macro.Macro);
                    }
                }
                foreach (var def in _TableManager.Defines)
                {
                    if (def.ScopePupFile == file.FileName)
                    {
                        file.ReplaceDefineUses(def.Name, def.Target);
                    }
                }
                file.ReplaceDefinevarArraysUses(_TableManager.Definevars.DefGenData);
            }
        }

        /// <summary>
        /// Concatenates the lines in file order without renumbering; each FileLine keeps its own
        /// source name and line number.
        /// </summary>
        public List<FileLine> Merge()
        {
            List<FileLine> allLines = new List<FileLine>();
            foreach (var file in _FileList)
            {
                allLines.AddRange(file.Lines);
            }
            return allLines;
        }
    }
}
