/*
 * Startup checks for the main window. One method makes sure the communication server is running,
 * offering to start it; another publishes the application's version string and build time. The
 * folder check handles the recording and identification output folders in turn: it reads each
 * folder's path and file-count threshold from settings, repairs a missing path to a default under
 * the application directory, and offers to prune old files past the threshold. It collects each
 * folder's drive root so every distinct drive is checked once for low free space. All prompts go
 * through the shared modal dialog handler.
 */
namespace PCSuite.HelperClasses
{
    using System;
    using System.Linq;
    using System.Windows;
    using SyvaZo;
    using GeneralServices;
    using PCSuiteControls;
    using Properties;

    internal static class MainWindowHelper
    {
        /// <summary>
        /// Checks if SyvaZoServer is running, and prompts to run otherwise
        /// Returns true only if SyvaZoServer is running, false otherwise
        /// </summary>
        public static bool CheckSyvaZoServerProposeRun(string header)
        {
            if (CommAPI.IsSyvaZoServerRunning)
            {
                return true;
            }

            // Declining the prompt returns false without any attempt to start the server.
            if (!ModalDialogHandler.Instance.Show(header,
                "SyvaZoServer isn't running. Try run?",
                PCSuiteControls.EDialogTheme.DefaultBlue, "Yes", "No"))
            {
                return false;
            }

            // StartSyvaZoServer reports success with a null or empty string; any other text counts
            // as a failure.
            if (string.IsNullOrEmpty(CommAPI.StartSyvaZoServer("")))
            {
                return true;
            }

            ModalDialogHandler.Instance.Force(header,
                "Failed running SyvaZoServer!\nPlease contact Cynevex for support.",
                PCSuiteControls.EDialogTheme.DefaultBlue);
            // A failed start also returns false after the notice, so callers handle it like a
            // declined prompt.
            return false;
        }

        public static void InitVersionContainer()
        {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
            Version ver = assembly.GetName().Version;
            string verStr = $"{ver.Major}.{ver.Minor}.{ver.Build}";
            if (!OwnerVersion.IsOfficial)
            {
                // Non-official builds get the owner id and sub-version appended, for example
                // "3.2.15-4.1".
                verStr += $"-{OwnerVersion.OwnerId}.{OwnerVersion.OwnerSubVersion}";
            }

            // The build time is the entry assembly file's last write time on disk, not a value
            // stored inside the assembly.
            string buildDt = CommonStrings.ToDisplayDT(System.IO.File.GetLastWriteTime(assembly.Location));

            AssemblyVersionContainer.InitContainer(verStr, buildDt);
        }

        public static void ValidateRecFolders()
        {
            // A single drive (by name, for example: "C:/" is a drive names), may store all the recording files.
            // this will be a set of all their names.
            var drives = new System.Collections.Generic.HashSet<string>();

            // RecordingData_FileDirectory
            const string recordingFileDirKey = "RecordingData_FileDirectory";
            const string recordingFileDefaultDir = "RecordingOutput";
            const string numOfDrFilesKey = "RecordingData_NumberOfFiles";
            const int numOfDrFilesDefault = 1000;
            // This call may rewrite the folder setting, create the folder and delete files before
            // it returns the path in use.
            string filesDir = ValidateOrInitRecFolder(recordingFileDirKey, recordingFileDefaultDir,
                numOfDrFilesKey, numOfDrFilesDefault);
            AddToDrives(drives, filesDir);
            

            // IdentificationData_FileDirectory
            const string identificationFileDirKey = "IdentificationData_FileDirectory";
            const string identificationFileDefaultDir = "IdentificationOutput";
            const string numOfIdentFilesKey = "Identification_NumberOfFiles";
            const int numOfIdentFilesDefault = 1000;
            filesDir = ValidateOrInitRecFolder(identificationFileDirKey, identificationFileDefaultDir,
                numOfIdentFilesKey, numOfIdentFilesDefault);
            AddToDrives(drives, filesDir);

            // Report low disk space
            const long minDiskSpace = 100000000; // = 100 [MB]

            // Drives are checked only after both folders have been pruned, so the free space
            // already reflects any deletions.
            foreach (string drive in drives)
            {
                var di = new System.IO.DriveInfo(drive);
                // AvailableFreeSpace counts the space available to the current user, which can be
                // less than the drive's total free space.
                if (di.AvailableFreeSpace < minDiskSpace)
                {
                    // The message shows 100000000 / 1000000, formatted as "100".
                    ModalDialogHandler.Instance.ShowWithCheckboxIfNeed(MainWindow.PcSuiteStr,
                        $"The drive '{drive}' is running low on space (less than {minDiskSpace / 1000000:N0}MB left)\n" +
                        "This may prevent PCSuite from saving Data Rec. and/or Identification files.",
                        EDialogTheme.DefaultBlue, "MainWindow_ShowAgainLowDiskSpace", "", "");
                }
            }
        }

        /// <summary>
        /// Returns the folder to use for one output type. That is the stored path if it exists on
        /// disk; otherwise it is the default path, which is saved back to settings and created. It
        /// then offers to prune the folder when its file count passes the stored threshold.
        /// </summary>
        static string ValidateOrInitRecFolder(string dirKey, string defaultDir, string numOfFilesKey, int defaultNumOfFiles)
        {
            string filesDir = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(dirKey, "");

            // A sanity check - in case there was a formatting issue, or someone shut off the computer before the file was written into.
            if (!System.IO.Directory.Exists(filesDir))
            {
                // The path is built by plain concatenation, so PCSuiteDir must end with a
                // separator for the default folder to sit inside it.
                filesDir = SettingsHandler.Instance.PCSuiteDir + defaultDir;
                SettingsHandler.Instance.SetSettingsData(dirKey, filesDir);
            }

            // Check directory exists with valid name
            if (!System.IO.Directory.Exists(filesDir))
            {
                // CreateDirectory also creates any missing parent folders.
                System.IO.Directory.CreateDirectory(filesDir);
            }

            // Check the number of files, prompt to delete
            System.IO.FileInfo[] files = new System.IO.DirectoryInfo(filesDir).GetFiles();
            // GetFiles counts only files directly in the folder; files in subfolders never count
            // toward the threshold.
            int numFilesThreshold = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(numOfFilesKey, defaultNumOfFiles);
            if (files.Length > numFilesThreshold)
            {
                // Reduce to half.
                int numFilesAfterDeletion = (int)Math.Ceiling(numFilesThreshold * 0.5);

                // Ceiling keeps half the threshold, rounded up: 1000 keeps 500 and 999 keeps 500.
                // Declining leaves every file in place until the next check.
                if (ModalDialogHandler.Instance.Show(MainWindow.PcSuiteStr,
                    $"The recording directory {filesDir} contains {files.Length} files.\n" +
                    $"Delete old files, leaving {numFilesAfterDeletion} newest?\n\n(See Manage/PREF for # files threshold)",
                    EDialogTheme.DefaultBlue, "Confirm", "Decline"))
                {

                    // Delete recordings to reach the threshold
                    var filesToClean = files.ToList();
                    // Comparing fi2 to fi1 sorts by creation time newest first, so the files to
                    // keep are at the front of the list.
                    filesToClean.Sort(delegate (System.IO.FileInfo fi1, System.IO.FileInfo fi2)
                    {
                        return fi2.CreationTime.CompareTo(fi1.CreationTime);
                    });
                    // Removing the newest entries leaves only the ones to delete; for example,
                    // 1200 files with a threshold of 1000 keep 500 and delete 700.
                    filesToClean.RemoveRange(0, numFilesAfterDeletion);
                    foreach (System.IO.FileInfo fileInfo in filesToClean)
                    {
                        // Delete errors are not caught here, so they propagate to the caller and
                        // end the loop.
                        fileInfo.Delete();
                    }
                }
            }

            return filesDir;
        }

        static void AddToDrives(System.Collections.Generic.HashSet<string> drives, string dir)
        {
            // GetDirectoryRoot yields the root such as "C:\", so two folders on the same drive add
            // a single entry.
            string drive = System.IO.Directory.GetDirectoryRoot(dir);
            if (!drives.Contains(drive))
            {
                drives.Add(drive);
            }
        }

    }
}
