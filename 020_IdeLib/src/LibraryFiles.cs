/*
 * Backs the picker control. At construction it scans the built-in folder, and then the user folder
 * from settings if that folder exists. It sorts '.puh2' headers into definition items by DefPrefix
 * and library items by LibPrefix, where library items also need a matching '.pup2' script. The
 * control is its own data context, so the XAML lists and error text bind to these properties.
 * Loading problems are appended to LoadingError instead of being thrown. CopyFilesToProjectDir
 * later gathers the checked items' files and copies them flat into the project directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PCSuiteCommons;

namespace IdeLib
{
    public partial class LibraryFiles
    {
        internal const string DefPrefix = "uph";
        internal const string LibPrefix = "upl";
        public string LoadingError { get; private set; } = "";
        public List<LibraryItem> DefItems { get; } = new List<LibraryItem>();
        public List<LibraryItem> LibItems { get; } = new List<LibraryItem>();

        public LibraryFiles()
        {
            InitializeComponent();
            DataContext = this;

            // This relative path is resolved against the current working directory.
            ReadFolder("PCSuiteData\\IDE_LibraryFiles", false);
            // An empty or missing setting yields an empty string, which fails Directory.Exists, so
            // the user folder is then skipped.
            var userFolder = GeneralServices.SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("IDE_UPL_UserLibFolder", "");
            if (Directory.Exists(userFolder))
            {
                ReadFolder(userFolder, true);
            }
        }

        internal List<string> CopyFilesToProjectDir(ProjectData projectData, bool overwrite)
        {
            var sourceFiles = new List<string>();
            LibItems.ForEach(f => sourceFiles.AddRange(f.GetSelectedFiles()));
            DefItems.ForEach(f => sourceFiles.AddRange(f.GetSelectedFiles()));

            // Each target is the project directory plus the source's file name alone, and its
            // index matches its source's index.
            var tartgetFiles = sourceFiles.Select(f => projectData.Directory + "\\" + Path.GetFileName(f)).ToList();
            var clashingFiles = tartgetFiles.GroupBy(f => f, StringComparer.OrdinalIgnoreCase)
                .Where(g => g.Count() > 1).Select(g => g.Key).ToList();
            if (clashingFiles.Count > 0)
            {
                throw new Exception("Selected files share a target name:\n" +
                                  string.Join(",\n", clashingFiles));
            }
            // Without overwrite, every target is checked first and one exception lists all
            // existing files, so nothing is copied when any target already exists.
            if (!overwrite)
            {
                var problematicFiles = tartgetFiles.Where(f => File.Exists(f)).ToList();
                if (problematicFiles.Count > 0)
                {
                    throw new Exception("File(s) already exist:\n" +
                                      string.Join(",\n", problematicFiles));
                }
            }

            for (var i = 0; i < sourceFiles.Count; i++)
            {
                // Overwrite is always passed as true here, because clashes were either refused
                // above or allowed by the caller.
                File.Copy(sourceFiles[i], tartgetFiles[i], true);
            }
            return tartgetFiles;
        }

        private void ReadFolder(string folder, bool isUser)
        {
            string logName = isUser ? "User" : "Built-in";
            try
            {
                var allFiles = Directory.GetFiles(folder);
                // Only files with a '.puh2' extension are considered, compared with EqualsOIC; the
                // header name prefix then decides the list.
                foreach (var puhFile in allFiles.Where(d => GeneralServices.MnemonicHelper.EqualsOIC(Path.GetExtension(d), ".puh2")))
                {
                    var fileName = Path.GetFileName(puhFile);
                    if (GeneralServices.MnemonicHelper.StartsWithOIC(fileName, DefPrefix))
                    {
                        DefItems.Add(new LibraryItem(puhFile, isUser));
                    }
                    else if (GeneralServices.MnemonicHelper.StartsWithOIC(fileName, LibPrefix))
                    {
                        // The script partner is the same path with its extension changed to '.pup2'. A
                        // header without one is not listed, and an error line is recorded instead.
                        var pupFile = allFiles.FirstOrDefault(f => GeneralServices.MnemonicHelper.EqualsOIC(f, Path.ChangeExtension(puhFile, ".pup2")));
                        if (pupFile != null)
                        {
                            LibItems.Add(new LibraryItem(puhFile, pupFile, isUser));
                        }
                        else
                        {
                            LoadingError += $"{logName}: Missing script file for header '{fileName}'\n";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception stops the scan of this folder, and the message is appended without
                // a trailing newline.
                LoadingError += $"{logName}: Ex.: {e.Message}";
            }
        }
    }
}
