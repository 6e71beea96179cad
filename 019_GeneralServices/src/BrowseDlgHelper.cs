/*
 * File and folder dialogs that start in the folder last used for the same purpose; each purpose
 * keeps that folder under its own settings key.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace GeneralServices
{
    public static class BrowseDlgHelper
    {
        /// <summary>
        /// Returns the chosen file, or null when the dialog is cancelled.
        /// </summary>
        public static string GetFileOpen(string filter, string settingsKey)
        {
            var dlg = new OpenFileDialog { Filter = filter, InitialDirectory = GetStartDir(settingsKey) };
            if (dlg.ShowDialog() != true)
                return null;
            SettingsHandler.Instance.SetSettingsData(settingsKey, Path.GetDirectoryName(dlg.FileName));
            return dlg.FileName;
        }

        public static string[] GetMultiFileOpen(string title, string filter, string settingsKey)
        {
            var dlg = new OpenFileDialog { Title = title, Filter = filter, Multiselect = true, InitialDirectory = GetStartDir(settingsKey) };
            if (dlg.ShowDialog() != true)
                return null;
            SettingsHandler.Instance.SetSettingsData(settingsKey, Path.GetDirectoryName(dlg.FileNames[0]));
            return dlg.FileNames;
        }

        public static string GetFileSave(string filter, string settingsKey)
        {
            var dlg = new SaveFileDialog { Filter = filter, InitialDirectory = GetStartDir(settingsKey) };
            if (dlg.ShowDialog() != true)
                return null;
            SettingsHandler.Instance.SetSettingsData(settingsKey, Path.GetDirectoryName(dlg.FileName));
            return dlg.FileName;
        }

        /// <summary>
        /// makeRelative returns a folder inside the working folder relative to it; the stored
        /// folder is always the full path. Null when the dialog is cancelled.
        /// </summary>
        public static string BrowseForFolder(string settingsKey, bool makeRelative = false)
        {
            var dlg = new OpenFolderDialog { InitialDirectory = GetStartDir(settingsKey) };
            if (dlg.ShowDialog() != true)
                return null;
            string folder = dlg.FolderName;
            SettingsHandler.Instance.SetSettingsData(settingsKey, folder);
            if (makeRelative)
            {
                string relative = Path.GetRelativePath(Environment.CurrentDirectory, folder);
                if (!relative.StartsWith("..") && !Path.IsPathRooted(relative))
                    return relative;
            }
            return folder;
        }

        private static string GetStartDir(string settingsKey)
        {
            return SettingsHandler.Instance.GetLastDirectorySetMyDocsOnFail(settingsKey);
        }
    }
}
