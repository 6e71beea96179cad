/*
 * Holds startup and pre-connection helpers for the main window. One makes sure the communication
 * server runs, offering to start it. Another builds the displayed application version and build
 * date. The third checks the recording and identification folders, trims their old files and warns
 * about low disk space.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyvaZo;
using SyvaZo.Shared;
using GeneralServices;
using QualaTix;
using PCSuiteControls;

namespace PCSuite.HelperClasses
{
    internal static class MainWindowHelper
    {
        /// <summary>
        /// Returns true if the server is already running, or if the user agrees to start it and the
        /// start succeeds; a refusal or failed start returns false.
        /// </summary>
        public static bool CheckSyvaZoServerProposeRun(string header)
        {
            if (CommAPI.IsSyvaZoServerRunning) return true;

            if (!ModalDialogHandler.Instance.Show(header, Local.SyvaZoServerNotRunning, EDialogTheme.Warning,
                Local.Yes, Local.No))
                return false;

            // An empty result is success; any other text is the reason the start failed.
            string startErr = CommAPI.StartSyvaZoServer("");
            if (string.IsNullOrEmpty(startErr)) return true;

            ModalDialogHandler.Instance.Force(
                header, Local.Format(Local.FailedRunningSyvaZoServer, startErr, CommonStrings.ContactForSupport),
                EDialogTheme.Warning);

            return false;
        }

        public static void InitVersionContainer()
        {
            var asm = System.Reflection.Assembly.GetEntryAssembly();
            var ver = asm.GetName().Version;
            string verStr = $"{ver.Major}.{ver.Minor}.{ver.Build}";
            var isOfficial = PCSuite.Properties.OwnerVersion.IsOfficial;
            if (!isOfficial)
                verStr += $"-{PCSuite.Properties.OwnerVersion.OwnerId}.{PCSuite.Properties.OwnerVersion.OwnerSubVersion}";
            // The build date shown is the entry assembly file's last write time.
            string builtDT = CommonStrings.ToDisplayDT(File.GetLastWriteTime(asm.Location));

            AssemblyVersionContainer.InitContainer(verStr, builtDT);
        }

        public static void ValidateRecFolders()
        {
            // A set of drive roots, so each drive is checked once even when both folders are on
            // it.
            HashSet<string> drives = new HashSet<string>();

            string path = ValidateOrInitRecFolder("RecordingData_FileDirectory", "RecordingOutput",
                "RecordingData_NumberOfFiles", 1000);
            AddToDrives(drives, path);

            path = ValidateOrInitRecFolder("IdentificationData_FileDirectory", "IdentificationOutput",
                "Identification_NumberOfFiles", 1000);
            AddToDrives(drives, path);

            foreach (string drive in drives)
            {
                DriveInfo di = new DriveInfo(drive);
                // The limit is 100,000,000 bytes, shown to the user as 100 MB.
                const long limitSpaceAvailable = 100000000;
                const long limitSpaceAvailableInMB = limitSpaceAvailable / 1000000;
                if (di.AvailableFreeSpace < limitSpaceAvailable)
                    ModalDialogHandler.Instance.ShowWithCheckboxIfNeed(PCSuite.MainWindow.PcSuiteStr,
                        Local.Format(Local.DriveRunningLowOnSpace, drive, limitSpaceAvailableInMB),
                        EDialogTheme.Warning,
                        "MainWindow_ShowAgainLowDiskSpace");
            }
        }

        /// <summary>
        ///     Checks the directory stored under the given settings key. If it doesn't exist, overrides it with the default
        ///     directory and creates it if needed. Offers to delete older files when the directory holds too many.
        /// </summary>
        /// <param name="dirKey">Settings key to get file directory</param>
        private static string ValidateOrInitRecFolder(string dirKey, string defaultDir, string numOfFilesKey,
            int defaultNumOfFiles)
        {
            // If the saved directory is missing or doesn't exist, the default under PCSuiteDir
            // (joined directly to defaultDir) replaces it and is saved.
            string dir = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(dirKey, "");
            if (!Directory.Exists(dir))
            {
                dir = SettingsHandler.Instance.PCSuiteDir + defaultDir;
                SettingsHandler.Instance.SetSettingsData(dirKey, dir);
            }

            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            FileInfo[] files = new DirectoryInfo(dir).GetFiles();
            int numOfFiles = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(numOfFilesKey,
                defaultNumOfFiles);
            if (files.Length > numOfFiles)
            {
                // Half the limit, rounded up, is kept; e.g. a limit of 1000 with 1250 files keeps
                // 500 and offers to delete 750.
                int numOfFilesRemain = (int)Math.Ceiling(numOfFiles * 0.5);
                bool delLegacyFiles = ModalDialogHandler.Instance.Show(PCSuite.MainWindow.PcSuiteStr,
                    Local.Format(Local.RecordingDirectoryContainsFiles, dir, files.Length, numOfFilesRemain),
                    EDialogTheme.Warning, Local.Confirm, Local.Decline);
                if (delLegacyFiles)
                {
                    List<FileInfo> filesList = files.ToList();
                    // Sorted newest first by creation time, so removing the first numOfFilesRemain
                    // entries leaves only the older files to delete.
                    filesList.Sort((fi1, fi2) => fi2.CreationTime.CompareTo(fi1.CreationTime));
                    filesList.RemoveRange(0, numOfFilesRemain);
                    foreach (FileInfo file in filesList)
                        file.Delete();
                }
            }

            return dir;
        }

        private static void AddToDrives(HashSet<string> drives, string dir)
        {
            // Only the root of each folder's drive is stored, so each drive's free space is
            // checked once.
            string root = Directory.GetDirectoryRoot(dir);
            if (!drives.Contains(root))
                drives.Add(root);
        }
    }
}
