/*
 * Reads and writes the XML project file and produces the starter text for new header and program
 * files. It also writes a C header from a compilation result. ReadProjectData and WriteProjectData
 * share the element-name constants below, so a project that is written can be read back into the
 * same ProjectData fields. Source files are stored as bare names and resolved against the project
 * file's folder on read. The open-file list is joined and split on the shared separator. Optional
 * settings that are absent from the file are left at ProjectData's own defaults.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteControls;
using UPLCompiler;
using UPLCompiler.Preprocess.Results;
using XmlHandler = SyvaZo.Services.XmlHandler;

namespace IdeLib
{
    /// <summary>
    /// Class to handle the file management for this project - pup2/puh2 and puj.
    /// </summary>
    public static class ProjectFileHandler
    {

        #region Constants and Fields

        /// <summary>
        /// String of main function
        /// </summary>
        public const string DefaultMain = "main([10,30],[5,20],[800,1000])";

        // puj Strings
        private const string _ProjDataStr = "ProjectData";
        /// <summary>
        /// Element names under the ProjectData root; reading and writing both build their paths
        /// from these, so renaming one changes the file format in both directions.
        /// </summary>
        private const string _ProjNameStr = "Name";
        private const string _FilesStr = "Files";
        private const string _FileStr = "File";
        private const string _OpenFiles = "OpenFiles";
        private const string _ActiveFile = "ActiveFile";
        private const string _TextZoom = "TextZoom";

        /// <summary>
        /// WatchRegion holds one WatchWindow element per floating watch window, and each holds that
        /// window's WatchItem entries in order.
        /// </summary>
        private const string _WatchRegStr = "WatchRegion";
        private const string _WatchWndStr = "WatchWindow";
        private const string _WatchItemStr = "WatchItem";

        private const string _EnableAc = "AutocompleteEnabled";
        private const string _ExtAcInfo = "ExtendedAutocompleteInfo";
        private const string _AllocGDUse = "WarnOnAllocatedGenDataUse";
        private const string _AllowRedef = "AllowRedefinition";
        private const string _AllowLowLevel = "AllowLowLevel";

        /// <summary>
        /// Joins the open-file names into one element; a file name containing this character would
        /// be split apart on the next read.
        /// </summary>
        private const char _Sep = ';';

        private static readonly MnemonicHelper _MH = new MnemonicHelper();

        #endregion // Constants and Fields

        #region Functions

        /// <summary>Read the Gen8i project file - puj </summary>
        /// <param name="pujFile"> The Gen8i project file</param>
        /// <returns>The read project data</returns>
        public static ProjectData ReadProjectData(string pujFile)
        {
            // Throws rather than returning partial data when the file has no project name, an
            // entry has a foreign extension, or a listed file does not exist on disk.
            XmlHandler xmlHandler = new XmlHandler(pujFile);

            // The project name is the one required element; its absence is treated as "not a
            // project file" before anything else is read.
            var projName = xmlHandler.GetXmlNodeByName(_ProjDataStr + "/" + _ProjNameStr);
            if (projName.Count == 0)
            {
                throw new Exception("invalid project file");
            }
            var projectData = new ProjectData(projName[0].InnerText, pujFile);

            var directory = Path.GetDirectoryName(pujFile);
            foreach (var fileNode in xmlHandler.GetXmlNodeByName(
                _ProjDataStr + "/" + _FilesStr + "/" + _FileStr))
            {
                // Entries are names relative to the project folder, e.g. "prog.pup2" in a project
                // at C:\P resolves to C:\P\prog.pup2.
                var file = ((System.Xml.XmlElement)fileNode).InnerText;
                // Only options here are .puh2/.pup2
                var ext = Path.GetExtension(file).ToLower();
                // The extension check is case-insensitive because of ToLower, so "Prog.PUP2" is
                // accepted.
                if (ext != ".puh2" && ext != ".pup2")
                {
                    throw new Exception("unrecognized file type in project: " + file);
                }
                var filepath = directory + "\\" + file;
                if (!File.Exists(filepath))
                {
                    throw new Exception(filepath + " is missing from disk");
                }
                // Files are loaded with both flags false; which of them are open comes from the
                // separate OpenFiles element.
                projectData.FilesList.Add(new FileData(filepath, false, false));
            }

            // Open files - optional
            var ofNode = xmlHandler.GetXmlNodeByName(_ProjDataStr + "/" + _OpenFiles);
            // OpenFiles, ActiveFile, TextZoom and the option flags are optional, so older or
            // hand-written files without them still load.
            if (ofNode != null && ofNode.Count > 0)
                projectData.OpenFiles = ofNode[0].InnerText.Split(_Sep).ToList();

            var afNode = xmlHandler.GetXmlNodeByName(_ProjDataStr + "/" + _ActiveFile);
            if (afNode != null && afNode.Count > 0)
                projectData.ActiveFile = afNode[0].InnerText;

            var tzNode = xmlHandler.GetXmlNodeByName(_ProjDataStr + "/" + _TextZoom);
            if (tzNode != null && tzNode.Count > 0)
                projectData.TextZoom = int.Parse(tzNode[0].InnerText);

            // Each WatchWindow element becomes one inner list whose strings are the InnerText of
            // its child elements, in document order; a window with no items gives an empty list,
            // so window positions are preserved.
            foreach (var windowsNode in xmlHandler.GetXmlNodeByName(
                _ProjDataStr + "/" + _WatchRegStr + "/" + _WatchWndStr))
            {
                var window = (System.Xml.XmlElement)windowsNode;
                List<string> userParams = new List<string>();
                foreach (var item in window.ChildNodes)
                {
                    var itemNode = (System.Xml.XmlNode)item;
                    userParams.Add(itemNode.InnerText);
                }
                projectData.UserWatchIDs.Add(userParams);
            }

            var enableAcNode = xmlHandler.GetXmlNodeByName(_ProjDataStr + "/" + _EnableAc);
            if (enableAcNode != null && enableAcNode.Count > 0)
                projectData.AutocompleteEnabled = bool.Parse(enableAcNode[0].InnerText);

            var extAcNode = xmlHandler.GetXmlNodeByName(_ProjDataStr + "/" + _ExtAcInfo);
            if (extAcNode != null && extAcNode.Count > 0)
                projectData.ExtendedAutocompleteInfo = bool.Parse(extAcNode[0].InnerText);

            var warnAllocNode = xmlHandler.GetXmlNodeByName(_ProjDataStr + "/" + _AllocGDUse);
            if (warnAllocNode != null && warnAllocNode.Count > 0)
                projectData.WarnOnAllocatedDefinevarUse = bool.Parse(warnAllocNode[0].InnerText);

            var allowRedefNode = xmlHandler.GetXmlNodeByName(_ProjDataStr + "/" + _AllowRedef);
            if (allowRedefNode != null && allowRedefNode.Count > 0)
                projectData.AllowRedefinition = bool.Parse(allowRedefNode[0].InnerText);

            var allowLowLvlNode = xmlHandler.GetXmlNodeByName(_ProjDataStr + "/" + _AllowLowLevel);
            if (allowLowLvlNode != null && allowLowLvlNode.Count > 0)
                projectData.AllowLowLevel = bool.Parse(allowLowLvlNode[0].InnerText);

            return projectData;
        }

        /// <summary>Write the Gen8i project file - puj </summary>
        /// <param name="projectData"> The project data to write</param>
        public static void WriteProjectData(ProjectData projectData)
        {
            // Declared outside the try so the finally block can end the document even when an
            // exception is thrown partway through writing.
            XmlTextWriterExt writer = null;
            try
            {
                writer = new XmlTextWriterExt(projectData.FilePath, _ProjDataStr);

                // The numeric argument matches each element's depth under the root: Files and
                // WatchRegion at 1, File and WatchWindow at 2, WatchItem at 3.
                writer.WriteNode(_ProjNameStr, projectData.Name, 1, false);
                writer.StartSection(_FilesStr, 1);
                foreach (var fileData in projectData.FilesList)
                {
                    // Only the name with extension is stored, which keeps the project folder
                    // relocatable; ReadProjectData prefixes the folder again.
                    writer.WriteNode(_FileStr, fileData.NameWithExt, 2, false);
                }
                writer.EndSection(1);

                writer.StartSection(_WatchRegStr, 1);
                // Outer list order is window order, so the first inner list is written as the
                // first WatchWindow and is read back first.
                for (int i = 0; i < projectData.UserWatchIDs.Count; i++)
                {
                    writer.StartSection(_WatchWndStr, 2);
                    foreach (var userParam in projectData.UserWatchIDs[i])
                    {
                        writer.WriteNode(_WatchItemStr, userParam, 3, false);
                    }
                    writer.EndSection(2);
                }
                writer.EndSection(1);

                if (projectData.OpenFiles != null)
                {
                    // Example: ["a.pup2", "b.puh2"] accumulates to "a.pup2;b.puh2;" and the
                    // trailing separator is trimmed to "a.pup2;b.puh2"; an empty list writes an
                    // empty value.
                    var openFilesVal = projectData.OpenFiles.Aggregate("", (current, of) =>
                        current + string.Format("{0}{1}", of, _Sep)).TrimEnd(_Sep);
                    writer.WriteNode(_OpenFiles, openFilesVal, 1, false);
                    // ActiveFile is written only together with OpenFiles, so a null OpenFiles list
                    // drops the active file from the saved project as well.
                    writer.WriteNode(_ActiveFile, projectData.ActiveFile, 1, false);
                }

                writer.WriteNode(_TextZoom, projectData.TextZoom.ToString(), 1, false);
                writer.WriteNode(_EnableAc, projectData.AutocompleteEnabled.ToString(), 1, false);
                writer.WriteNode(_ExtAcInfo, projectData.ExtendedAutocompleteInfo.ToString(), 1, false);
                writer.WriteNode(_AllocGDUse, projectData.WarnOnAllocatedDefinevarUse.ToString(), 1, false);
                writer.WriteNode(_AllowRedef, projectData.AllowRedefinition.ToString(), 1, false);
                writer.WriteNode(_AllowLowLevel, projectData.AllowLowLevel.ToString(), 1, false);
            }
            catch (Exception ex)
            {
                // Errors are reported to the user and not rethrown, so callers cannot detect a
                // failed save from this method.
                ModalDialogHandler.Instance.Show("IDE+", "Failed saving project file:\n" + projectData.FilePath + "\n" + ex.Message);
            }
            finally
            {
                // Runs on success and failure alike so the document is always closed, though after
                // a failure the file may hold only part of the data.
                writer?.EndDocument();
            }
        }

        /// <summary> Get default string of the puh2 file </summary>
        /// <param name="fileName"> Name of file</param>
        /// <param name="template"> Template type</param>
        /// <returns> Default string</returns>
        public static string GetDefaultPuhFileText(string fileName, CreateProjectItem.Templates template)
        {
            // Lines end with CRLF and the last line has no line break; the timestamp uses the
            // invariant culture, so its format does not depend on the user's locale.
            return
                    "// " + "\r\n" +
                    "// " + Path.GetFileName(fileName) + "\r\n" +
                    "// -------------------------------------" + "\r\n" +
                    "// " + "\r\n" +
                    "// Main header file. Includes definitions for the program." + "\r\n" +
                    "// " + "\r\n" +
                    "// Created at: " + DateTime.Now.ToString(CultureInfo.InvariantCulture) + "\r\n" +
                    "// " + "\r\n" +
                    "// Place here your constant and variables definitions.\r\n" +
                    "// \r\n" +
                    "#define MY_EXAMPLE1 10000" + "\r\n" +
                    "// " + "\r\n" +
                    "#definevar\tMyExampleVar1";
        }

        /// <summary> Get default string of the pup2 file </summary>
        /// <param name="puhFileName"> Name of the header file, may be empty</param>
        /// <param name="pupFileName"> Name of the program file</param>
        /// <param name="template"> Template type</param>
        /// <returns> Default string</returns>
        public static string GetDefaultPupFileText(string puhFileName, string pupFileName, CreateProjectItem.Templates template)
        {
            // With no header name, the include line is emitted commented out as a placeholder;
            // otherwise only the header's file name, without its folder, is included.
            var puhIncludeLine = string.IsNullOrEmpty(puhFileName) ?
                    "// #include headerFile.puh2\r\n" :
                    $"#include {Path.GetFileName(puhFileName)}\r\n";
            // DefaultMain is placed as the main line, between the explanatory comments and the
            // closing endofmain.
            return
                    "// " + "\r\n" +
                    "// " + Path.GetFileName(pupFileName) + "\r\n" +
                    "// -------------------------------------" + "\r\n" +
                    "// " + "\r\n" +
                    "// Main program file. Includes the program itself." + "\r\n" +
                    "// " + "\r\n" +
                    "// Created at: " + DateTime.Now.ToString(CultureInfo.InvariantCulture) + "\r\n" +
                    "// " + "\r\n" +
                    puhIncludeLine +
                    "// " + "\r\n" +
                    "#information   Replace this with information about your program" + "\r\n" +
                    "#information   Multiple info lines can be placed" + "\r\n" +
                    "// " + "\r\n" +
                    "// Main task (Task 1)" + "\r\n" +
                    "// ------------------" + "\r\n" +
                    "// " + "\r\n" +
                    "// This is the start point of the program as it is the first line of the code" + "\r\n" +
                    "// " + "\r\n" +
                    "// Dynamic allocation ranges: [Tasks],[Functions],[DefineVars]" + "\r\n" +
                    "// " + "\r\n" +
                    DefaultMain + "\r\n" +
                    "// " + "\r\n" +
                    "// Place here the main code of your program" + "\r\n" +
                    "// " + "\r\n" +
                    "endofmain";
        }

        /// <summary>
        /// Generate a C header file for the project for the units to use
        /// </summary>
        /// <param name="projectDirectory">The project folder</param>
        /// <param name="projName">The project name</param>
        /// <param name="compilationResult">The compilation results</param>
        /// <returns>Error message, empty for success</returns>
        public static string GenerateC_Header(string projectDirectory, string projName, CompilationResult compilationResult)
        {
            // The output name is derived from the project name, e.g. project "Demo" writes
            // Demo_DefineVars.h in the project folder, replacing any existing file of that name.
            string path = projectDirectory + "\\" + projName + "_DefineVars.h";
            try
            {
                // The using block flushes and closes the file before the success result is
                // returned, including when a write throws.
                using (StreamWriter writer = new StreamWriter(path))
                {
                    writer.WriteLine("#pragma once");
                    writer.WriteLine("");
                    writer.WriteLine("//Definitions for User Program project: " + projName);
                    writer.WriteLine("//Located at: " + projectDirectory);
                    writer.WriteLine("//Note: array defines are transcribed to 'underscore', i.e. SomeVar[1] => SomeVar_1");
                    writer.WriteLine("");

                    writer.WriteLine("//DefineVar directives");
                    writer.WriteLine(compilationResult.GetDefinevarsC_Header());

                    writer.WriteLine("");
                    writer.WriteLine("//Define directives");
                    foreach (var define in compilationResult.Defines)
                    {
                        // Defines that have no target carry no value to export, so they are left
                        // out of the C header.
                        if (define.Target != null) // #define PUBLIC_DEF	// #define definition without a target
                            writer.WriteLine("#define " + define.Name + " \"" + define.Target + "\"\t//From file: " + define.FileNameLow);
                    }

                    writer.WriteLine("");
                    writer.WriteLine("//Tasks definitions");
                    foreach (var taskInfo in compilationResult.Tasks)
                    {
                        // Each task becomes a numeric define of its number, e.g. a task named
                        // Blink with number 2 gives "#define Blink 2"; functions below use the
                        // same form.
                        writer.WriteLine($"#define {taskInfo.Name} {taskInfo.Number}");
                    }

                    writer.WriteLine("");
                    writer.WriteLine("//Functions definitions");
                    foreach (var taskInfo in compilationResult.Functions)
                    {
                        writer.WriteLine($"#define {taskInfo.Name} {taskInfo.Number}");
                    }
                }

                // An empty string means success; any exception's message is returned instead of
                // being thrown, so callers must check the result.
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        #endregion // Functions
    }
}
