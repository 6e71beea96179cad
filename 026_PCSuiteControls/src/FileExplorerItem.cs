/*
 * Wraps one path and lists the files in that folder whose names end with the shared static Filter.
 * Files is rebuilt from disk on every read. Any failure shows an error dialog and gives back an
 * empty list. SubFolders starts empty and is only assigned, never filled, here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GeneralServices;

namespace PCSuiteControls
{
  public class FileExplorerItem
  {
    #region PROPERTIES

    /// <summary>
    /// Static, so one value applies to every item, and it must be set before Files is read; for
    /// example ".txt" gives the pattern "*.txt", and null gives "*".
    /// </summary>
    internal static string Filter { get; set; }

    public string FilePath { get; set; }

    public string FileNameWithoutExtension => Path.GetFileNameWithoutExtension(FilePath);

    public List<FileExplorerItem> Files => GetFiles(FilePath);

    public List<FileExplorerItem> SubFolders { get; set; }

    #endregion PROPERTIES

    public FileExplorerItem(string filePath)
    {
      FilePath = filePath;
      SubFolders = new List<FileExplorerItem>();
    }

    #region PRIVATE

    internal static List<FileExplorerItem> GetFiles(string filePath)
    {
      List<FileExplorerItem> tlResult = new();

      try
      {
        string[] array = Directory.GetFiles(filePath, "*" + Filter);

        foreach (string path in array)
        {
          tlResult.Add(new FileExplorerItem(path));
        }
      }
      catch (Exception ex)
      {
        // Directory.GetFiles returns all names at once, so when it throws nothing has been added
        // and the caller gets an empty list.
        ModalDialogHandler.Instance.Show("File selection dialog",
          "Access denied: " + ex.Message,
          EDialogTheme.ERROR, "", "");
      }

      return tlResult;
    }

    #endregion PRIVATE
  }
}
