/*
 * Start-up helpers for the main window. The first checks that SyvaZoServer is running and, with
 * the user's consent, tries to start it. The second makes sure a recording folder exists and
 * offers to trim old files once their count reaches a limit. The third builds the version text and
 * the build date from the entry assembly and passes them to AssemblyVersionContainer. Folder paths
 * and file limits are read from and written to SettingsHandler.
 */
using PCSuiteCommons.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GeneralServices;
using PCSuiteControls;
using System.IO;
using System.Windows.Threading;
using System.Reflection;
using PCSuite.Properties;
using SyvaZo;
using GeneralServices.Interfaces;
using GeneralComms;

namespace PCSuite
{
	internal static class MainWindowHelper
	{
		public static bool CheckSyvaZoServerProposeRun(string header)
		{
			// Returns true at once without a dialog when the server is already up.
			if (CommAPI.IsSyvaZoServerRunning)
			{
				return true;
			}

			if (!ModalDialogHandler.Instance.Show(header, "SyvaZoServer isn't running. Try run?", EDialogTheme.DualButton, "Yes", "No"))
			{
				return false;
			}

			// An empty result from StartSyvaZoServer counts as success; any text counts as
			// failure.
			if (string.IsNullOrEmpty(CommAPI.StartSyvaZoServer("")))
			{
				return true;
			}

			// After a failed start the user is told and false is returned, the same result as
			// declining.
			ModalDialogHandler.Instance.Force(header, "Failed running SyvaZoServer!\nPlease contact Cynevex for support.", EDialogTheme.DualButton);
			return false;
		}

		public static void ReadRecFolderAndClear(string folderKey, string defaultDir, string numOfFilesKey, int defaultNumOfFiles)
		{
			//check if recFolder, folderKey, exists:
			//get saved path
			string recPath = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail(folderKey, "");
			// The warning appears only when a path was saved but no longer exists. A missing
			// setting falls back to the default silently.
			if (!String.IsNullOrEmpty(recPath) && !Directory.Exists(recPath))
			{
				ModalDialogHandler.Instance.Force(MainWindow.PcSuiteStr, folderKey + " not found, setting to default.\n(Please refer to Manage/Pref)", EDialogTheme.DualButton);
			}

			if (String.IsNullOrEmpty(recPath) || !Directory.Exists(recPath))
			{
				//set default to path
				recPath = SettingsHandler.Instance.PCSuiteDir + defaultDir;
				// Saves the default back, so the next run finds a valid setting.
				SettingsHandler.Instance.SetSettingsData(folderKey, recPath);
			}

			if (!Directory.Exists(recPath))
			{
				//create rec dir if not exist
				Directory.CreateDirectory(recPath);
				// A newly created folder is empty, so there is nothing to trim.
				return;
			}

			//read num of rec files
			int numOfFilesInFolder = SettingsHandler.Instance.GetIntSettingsDataSetDefaultOnFail(numOfFilesKey, defaultNumOfFiles);

			//count existing rec files
			DirectoryInfo recDi = new DirectoryInfo(recPath);
			// Every file in the folder is counted, not only recording files.
			FileInfo[] recFis = recDi.GetFiles();
			int existNumOfFiles = recFis.Length;
			// Trimming is offered only once the count reaches the limit, for example 100 files
			// against a limit of 100.
			if (existNumOfFiles >= numOfFilesInFolder)
			{
				// Keeps 20 percent of the limit, with integer division: a limit of 100 keeps 20,
				// and a limit of 4 keeps 0, so every file is deleted.
				int numOfFilesToLeave = numOfFilesInFolder * 20 / 100;

				string msg = String.Format("The recording directory {0} contains {1} files.\nClear old files, leaving {2} newest?", recPath, existNumOfFiles, numOfFilesToLeave);
				if (!ModalDialogHandler.Instance.Show(MainWindow.PcSuiteStr, msg, EDialogTheme.DualButton, "Confirm", "Decline"))
				{
					//user selects not to delete the files
					return;
				}

				List<FileInfo> filesList = recFis.ToList();
				// Sorts newest first by creation time.
				filesList.Sort((fi1, fi2) => fi2.CreationTime.CompareTo(fi1.CreationTime));

				//delete all but leave numOfFilesToLeave newest files
				filesList.RemoveRange(0, numOfFilesToLeave);
				// The first numOfFilesToLeave entries, the newest, were removed from the list, so
				// only older files are deleted. With 120 files and a limit of 100, 20 are kept and
				// 100 are deleted.
				foreach (FileInfo fileInfo in filesList)
				{
					fileInfo.Delete();
				}
			}
		}

		public static void InitVersionContainer()
		{
			Assembly main = Assembly.GetEntryAssembly();
			Version ver = main.GetName().Version;
			string verStr = String.Format("{0}.{1}.{2}", ver.Major, ver.Minor, ver.Build);
			// Builds or unofficial builds get an owner id and sub-version suffix, giving text such
			// as 2.1.5-7.3.
			if (!OwnerVersion.IsOfficial)
			{
				//append non-default info
				verStr += String.Format("-{0}.{1}", OwnerVersion.OwnerId, OwnerVersion.OwnerSubVersion);
			}
			// The build date shown is the last write time of the entry assembly's file on disk.
			string buildDate = CommonStrings.ToDisplayDT(File.GetLastWriteTime(main.Location));
			AssemblyVersionContainer.InitContainer(verStr, buildDate);

		}
	} //MainWindowHelper class
} //PCSuite namespace
