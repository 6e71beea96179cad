/*
 * Hosts the IDE workspace: it compiles the loaded project on a background task, downloads the
 * result to the controller, and drives debug sessions with breakpoints, single-stepping and watch
 * windows. Compile sets three intent flags (compare, download, debug); RunCompilingTask then
 * either downloads through RunDownloadPrerequisites and StartUserProgramDownload, compares
 * checksums through GotProgInfo, or just re-enables the UI. The static CompRes holds the last
 * successful compilation. Debug mapping, breakpoints, locals watch and autocomplete all read it,
 * and setting ProjectCompiled to false clears it and ends any debug session. Controller replies
 * arrive on background threads, so UI changes are routed through Dispatcher.Invoke, mostly via
 * SetEnabledAndIDE_Focus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SyvaZo;
using SyvaZo.Extensions;
using SyvaZo.Services;
using FileData = IdeLib.FileData;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;
using StatusesLib;
using StatusesLib.Watch;
using UPLCompiler;
using static UPLCompiler.DebugInfo;
using UPLCompiler.Header;
using UPLCompiler.Preprocess.Results;
using DefinevarData = UPLCompiler.Preprocess.Results.DefinevarData;

namespace IdeLib
{
    public partial class IdeControl : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every consumer of compiler output; null before the first successful build,
        /// after any failed build, and whenever ProjectCompiled is set to false, so readers in
        /// debug paths rely on a debug session implying a successful build.
        /// </summary>
        internal static CompilationResult CompRes;

        readonly CanDescriptionBuilder _CANDesc = new CanDescriptionBuilder();
        readonly TurnOffActiveMotors _TurnOffActiveMotors = new TurnOffActiveMotors();

        /// <summary>
        /// The compare, download and debug flags are reset and set by Compile and then read by
        /// RunCompilingTask and OnDownloadEnded to decide what follows a successful build.
        /// </summary>
        private bool _CompilationRunning, _FirstProjectDebug, _IsCompare, _IsDownload, _IsDebug, _CtrlEnabled = true;
        /// <summary>
        /// Set by RunDownloadPrerequisites and read later by StartUserProgramDownload, after the
        /// motor check has finished.
        /// </summary>
        private string _LowLevelFileToDownload;
        private DateTime _StartDL;

        public const int NumOfWatchWnds = 3;

        public const string IdeStr = "IDE+",
                             ExtLowLevel = ".cup2",
                             ExtLowLevelBinary = ".cupb2";

        public Action UserProgramDlStarted { get; set; }
        public Action UserProgramDlEnded { get; set; }

        /// <summary>
        /// Wires the two outcomes of the motor check: motors turned off continues into the
        /// download, while motors left on cancels it, re-enables the UI and logs why.
        /// </summary>
        void SetMotorsOffEvents()
        {
            _TurnOffActiveMotors.TaskEndedMotorsOff += StartUserProgramDownload;
            _TurnOffActiveMotors.TaskEndedMotorsOn += () =>
            {
                SetEnabledAndIDE_Focus(true);
                CTRL_InfoRegion.AddItem("User Program download canceled - motors are ON", InfoRegion.ListItemType.Info, "", 0);
            };
        }


        private void Menu_StartStopDebug_Click(object sender, RoutedEventArgs e)
        {
            ToggleDebug();
        }


        private void Menu_Compile_Click(object sender, RoutedEventArgs e)
        {
            Compile(false, false, false);
        }

        /// <summary>
        /// Entry point for plain compile, compile-and-compare and compile-and-download (optionally
        /// followed by debug). A second call while a build is running is ignored. Assigning
        /// ProjectCompiled = false also nulls CompRes and ends any debug session through its
        /// setter.
        /// </summary>
        private void Compile(bool isCompare, bool isDownload, bool isDebug)
        {
            if (_CompilationRunning)
                return;

            ProjectCompiled = _IsCompare = _IsDownload = _IsDebug = false;
            if (!ProjectLoaded)
            {
                CTRL_InfoRegion.AddItem("No project is open...", InfoRegion.ListItemType.Info, "", 0);
                return;
            }

            _IsCompare = isCompare;
            _IsDownload = isDownload;
            _IsDebug = isDebug;
            // The UI stays disabled until the chosen follow-up (download, compare, or nothing)
            // finishes and calls SetEnabledAndIDE_Focus(true).
            SetEnabledAndIDE_Focus(false);
            CTRL_InfoRegion.AddItem("Processing project: " + CTRL_Explorer.LoadedProject.Name, InfoRegion.ListItemType.Info, "", 0);
            CTRL_InfoRegion.Clear();
            CTRL_Editor.ClearAllLineMarks();
            // Saves every editor buffer first because the compiler reads the project files from
            // disk, not from the editor.
            CTRL_Editor.SaveAllFiles();

            // Must be true before both tasks start, or the status task's loop would exit at once.
            _CompilationRunning = true;
            new Task(RunCompilingTask).Start();
            new Task(RunCompilationStatusTask).Start();
        }

        /// <summary>
        /// Animates progress while a build runs: every 200 ms it appends ".." to the last info
        /// item, and on every hundredth tick (about every 20 s) it starts a fresh empty item so one
        /// line does not grow without bound. It stops when RunCompilingTask clears
        /// _CompilationRunning.
        /// </summary>
        private void RunCompilationStatusTask()
        {
            int dotCount = 0;
            while (_CompilationRunning)
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // With no item to append to, this tick does nothing, but the loop still sleeps
                    // and retries.
                    if (CTRL_InfoRegion.ListItems.Count == 0)
                        return;

                    if (++dotCount % 100 == 0)
                        CTRL_InfoRegion.AddItem("", InfoRegion.ListItemType.Info, "", 0);
                    CTRL_InfoRegion.ListItems[CTRL_InfoRegion.ListItems.Count - 1].Content += "..";
                }));
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Runs on a worker task. It deletes old outputs, configures the compiler from the
        /// controller identity, compiles, writes the low-level text and binary files plus a C
        /// header, logs a summary and warnings, and then hands control to download, compare or UI
        /// re-enable.
        /// </summary>
        private void RunCompilingTask()
        {
            DateTime start = DateTime.Now;
            string projDir = CTRL_Explorer.LoadedProject.Directory;
            string projName = CTRL_Explorer.LoadedProject.Name;
            string cupFile = CTRL_Explorer.CupFile;
            string cupBinFile = CTRL_Explorer.CupBinFile;
            // The generated low-level file is about to be deleted and rewritten, so any editor tab
            // showing it is closed first.
            CTRL_Editor.CloseFileIfOpen(cupFile);

            try
            {
                // Deleting old outputs first means a failed build cannot leave a stale binary that
                // a later download would pick up.
                DeleteOutputFile(cupFile);
                DeleteOutputFile(cupBinFile);

                // When offline there is no identity to check, so indirect array indexing is
                // allowed; when online it follows the controller's DynamicArrayIndexing
                // capability.
                UplRunner.AllowIndirectArrayIndex = !CommAPIWrapper.Instance.IsConnected || CommAPIWrapper.IdentityContainer.DynamicArrayIndexing;
                UplRunner.GlobalVarsSupported = CommAPIWrapper.IdentityContainer.UserProgVarNames_Supported;
                UplRunner.NumOfAxes = CommAPIWrapper.Instance.NumberOfAxes;
                CompRes = UplRunner.PreprocessAndCompile(projDir, CTRL_Explorer.GetProjectFiles(), projName + ExtLowLevel, projName + ExtLowLevelBinary);

                // The firmware version stamped into the output files comes from the loaded 'About'
                // data when offline and from the controller identity when online.
                string fwVersion = OfflineMode ? CTRL_OfflineAboutManager.GetFwVersion() : CommAPIWrapper.IdentityContainer.FirmwareVersionStr;
                CompRes.WriteLowLevelFiles(cupFile, cupBinFile, fwVersion);
                GenerateC_Header(projDir, projName);

                // Autocomplete refresh touches editor objects, so it runs on the UI thread; it now
                // picks up the fresh CompRes instead of preprocessing again.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(RefreshAutocompleData));
                LogCompilationFinish(start);

                if (CompRes.Warnings != null && CompRes.Warnings.Count > 0)
                {
                    CTRL_InfoRegion.AddItem("The following GenData/UserParam are allocated as #definevar ", InfoRegion.ListItemType.Warning, "", 0);
                    foreach (WarningData warning in CompRes.Warnings)
                    {
                        int lineNum = warning.LineNumber + 1;
                        string text = string.Format("In {0}; line {1}: {2} is '{3}'", Path.GetFileName(warning.FileName), lineNum, warning.DefTarget, warning.DefName);
                        CTRL_InfoRegion.AddItem(text, InfoRegion.ListItemType.Warning, warning.FileName, lineNum);
                    }
                }

                // Supported defines must be given to the watch windows before the debug session
                // starts after download.
                if (_IsDebug)
                    HandleWatchForDebug();

                ProjectCompiled = true;
            }
            catch (UPLException ex)
            {
                CompRes = null;
                int lineNum = ex.FileLine + 1;
                string location = string.IsNullOrEmpty(ex.FileName) ? "Project error" : "Error in " + Path.GetFileName(ex.FileName);
                string lineText = ex.FileLine < 0 ? "" : string.Format("; line {0}", lineNum);
                CTRL_InfoRegion.AddItem(location + lineText + ": " + ex.Description, InfoRegion.ListItemType.Error, ex.FileName, lineNum);
                // Simulates a click on the newly added error so the editor jumps to the offending
                // file and line at once.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => OnListItemClicked(CTRL_InfoRegion.ListItems.Last())));
            }
            catch (Exception ex)
            {
                CompRes = null;
                CTRL_InfoRegion.AddItem("Failed compilation: " + ex.Message, InfoRegion.ListItemType.Error, "", 0);
            }

            // Only a successful build continues. Download and compare keep the UI disabled and
            // re-enable it from their own completion callbacks; every other path re-enables it
            // here.
            if (ProjectCompiled && _IsDownload)
                RunDownloadPrerequisites(CTRL_Explorer.CupBinFile);
            else if (ProjectCompiled && _IsCompare)
                _GetProgInfo.Get();
            else
                SetEnabledAndIDE_Focus(true);

            // Cleared last, which also ends RunCompilationStatusTask's loop.
            _CompilationRunning = false;
        }

        /// <summary>
        /// Prepares watch windows for a debug session on the UI thread. Every window receives the
        /// compiled definevars. Only on the first debug after a project is opened are the saved
        /// watch IDs re-added, with window i taking the i-th saved list; windows with no saved list
        /// are skipped. Clearing _FirstProjectDebug makes the restore happen once per project open.
        /// </summary>
        private void HandleWatchForDebug()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                for (int i = 0; i < _WatchWnds.Count; ++i)
                {
                    _WatchWnds[i].SetSupportedDefines(CompRes.Definevars);
                    if (!_FirstProjectDebug || i >= CTRL_Explorer.LoadedProject.UserWatchIDs.Count)
                        continue;
                    foreach (string watchID in CTRL_Explorer.LoadedProject.UserWatchIDs[i])
                        _WatchWnds[i].AddIDE_Watch(watchID, false);
                }
                _FirstProjectDebug = false;
            }));
        }

        /// <summary>
        /// A header-generation failure is reported as an error item but does not fail the build.
        /// </summary>
        private void GenerateC_Header(string projectDirectory, string projName)
        {
            string err = ProjectFileHandler.GenerateC_Header(projectDirectory, projName, CompRes);
            if (!string.IsNullOrEmpty(err))
                CTRL_InfoRegion.AddItem("Failed creating DefineVar header file: " + err, InfoRegion.ListItemType.Error, "", 0);
        }

        /// <summary>
        /// Logs checksum, output size and elapsed time. Sizes use a decimal threshold: 2500 bytes
        /// shows as "2.5 KB", while 999 stays "999 bytes".
        /// </summary>
        private void LogCompilationFinish(DateTime start)
        {
            double size = CompRes.BinOutputSize;
            string units = "bytes";
            if (size >= 1000)
            {
                size /= 1000;
                units = "KB";
            }

            string summary = "Processing completed successfully\nChecksum:\t" + CompRes.BinChecksum.ToString(Consts.F) + ";" +
                             string.Format("\nOutput size:\t{0} {1};", size, units) +
                             "\n" + ElapsedTime(start);
            CTRL_InfoRegion.AddItem(summary, InfoRegion.ListItemType.Info, "", 0);
        }

        /// <summary>
        /// Rethrows any delete failure as a plain Exception with the file name, so RunCompilingTask
        /// reports it as "Failed compilation".
        /// </summary>
        private static void DeleteOutputFile(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                    File.Delete(fileName);
            }
            catch (Exception ex)
            {
                throw new Exception("Error deleting output file " + fileName + ":\nEx:" + ex.Message);
            }
        }

        /// <summary>
        /// Callback given to the compiler in the constructor; resolves CAN descriptions against
        /// whichever message container is current, online or offline.
        /// </summary>
        private int GetComplexCanDescription(string parameter)
        {
            return _CANDesc.GetCanDescriptionFromParameterIDE(parameter, CommAPIWrapper.Instance, MessagesContainer);
        }

        /// <summary>
        /// Packs the bytes and length produced by the CAN builder into the compiler's MsgCAN
        /// structure.
        /// </summary>
        private UplRunner.MsgCAN GetCanMsgFromMnemonic(string parameter)
        {
            byte[] msg;
            int len;
            _CANDesc.GetCanMessageFromMessageIDE(parameter, CommAPIWrapper.Instance, MessagesContainer, out msg, out len);
            return new UplRunner.MsgCAN { Msg = msg, Len = len };
        }

        /// <summary>
        /// Mnemonic lookups share one pattern: the key is upper-cased to match MnemonicToData, and
        /// null tells the compiler the mnemonic is unknown. Dynamic-pointer mnemonics also return
        /// null because they have no fixed range.
        /// </summary>
        private static int? GetMinMnemonicValue(string parameter)
        {
            var messageContainer = MessagesContainer;
            parameter = parameter.ToUpper();
            if (!messageContainer.MnemonicToData.ContainsKey(parameter))
                return null;
            MessageData data = messageContainer.MnemonicToData[parameter];
            if (data.IsDynamicPtr)
                return null;
            return data.MinValue;
        }

        /// <summary>
        /// Same lookup as GetMinMnemonicValue, returning the upper limit instead.
        /// </summary>
        private static int? GetMaxMnemonicValue(string parameter)
        {
            var messageContainer = MessagesContainer;
            parameter = parameter.ToUpper();
            if (!messageContainer.MnemonicToData.ContainsKey(parameter))
                return null;
            MessageData data = messageContainer.MnemonicToData[parameter];
            if (data.IsDynamicPtr)
                return null;
            return data.MaxValue;
        }

        /// <summary>
        /// Returns null for unknown mnemonics and for non-array mnemonics, so the compiler can tell
        /// "not indexable" apart from a real maximum index.
        /// </summary>
        private static int? GetMaxMnemonicArrayIndex(string parameter)
        {
            var messageContainer = MessagesContainer;
            parameter = parameter.ToUpper();
            if (!messageContainer.MnemonicToData.ContainsKey(parameter))
                return null;
            MessageData data = messageContainer.MnemonicToData[parameter];
            if (!data.IsArray)
                return null;
            return data.MaxArrayIndex;
        }

        /// <summary>
        /// Nullable so that "unknown mnemonic" differs from "writable".
        /// </summary>
        private static bool? GetIsMnemonicReadOnly(string parameter)
        {
            var messageContainer = MessagesContainer;
            parameter = parameter.ToUpper();
            if (!messageContainer.MnemonicToData.ContainsKey(parameter))
                return null;
            return messageContainer.MnemonicToData[parameter].ReadOnly;
        }

        private static bool? GetIsMnemonicFunction(string parameter)
        {
            var messageContainer = MessagesContainer;
            parameter = parameter.ToUpper();
            if (!messageContainer.MnemonicToData.ContainsKey(parameter))
                return null;
            return messageContainer.MnemonicToData[parameter].IsCommand;
        }

        /// <summary>
        /// True only for commands that also take a parameter; non-command mnemonics return false
        /// rather than null.
        /// </summary>
        private static bool? GetIsMnemonicFuncWithParam(string parameter)
        {
            var messageContainer = MessagesContainer;
            parameter = parameter.ToUpper();
            if (!messageContainer.MnemonicToData.ContainsKey(parameter))
                return null;
            MessageData data = messageContainer.MnemonicToData[parameter];
            return data.ParamWithFunc && data.IsCommand;
        }

        /// <summary>
        /// A define name is illegal if, in lower case, it equals a mnemonic, or if its first letter
        /// is an axis prefix and the rest is a mnemonic. With 4 axes, the prefixes are 'a' through
        /// 'e', because indices 0 to numOfAxes inclusive pass the range test. Any other first
        /// character falls outside that range and only the whole-name check applies.
        /// </summary>
        private static bool GetIsDefineNameLegal(string name)
        {
            name = name.ToLower();
            var messageContainer = MessagesContainer;
            if (messageContainer.AllMnemonicsHashLow.Contains(name))
                return false;

            int numOfAxes = CommAPIWrapper.Instance.NumberOfAxes;
            int axisIdx = name[0] - 'a';
            return axisIdx < 0 || axisIdx > numOfAxes || !messageContainer.AllMnemonicsHashLow.Contains(name.Substring(1));
        }

        private void Menu_CompileAndDownload_Click(object sender, RoutedEventArgs e)
        {
            CompileAndDownload(false);
        }

        /// <summary>
        /// Downloads a ready binary without compiling; _IsDebug is cleared so a successful download
        /// never starts a debug session.
        /// </summary>
        private void Menu_DownloadBinary_Click(object sender, RoutedEventArgs e)
        {
            var fileToDownload = BrowseDlgHelper.GetFileOpen("Compiled BIN code | *.cupb2", "IDE_UPL_OpenBinaryForDownload_StartDirectory");
            if (string.IsNullOrEmpty(fileToDownload)) return;
            _IsDebug = false;
            SetEnabledAndIDE_Focus(false);
            RunDownloadPrerequisites(fileToDownload);
        }

        private void CompileAndDownload(bool requestDebug)
        {
            Compile(false, true, requestDebug);
        }

        /// <summary>
        /// Stopping a session asks for confirmation, which the user can suppress through the named
        /// setting. Starting one always recompiles and downloads, because a debug session needs a
        /// fresh CompRes matching the controller.
        /// </summary>
        private void ToggleDebug()
        {
            if (InDebugSession)
            {
                if (!ModalDialogHandler.Instance.ShowWithCheckboxIfNeed(IdeStr, StopDebugConfirmation, EDialogTheme.Warning, "IDE_UPL_ShowStopDebugConfirmationMessage", "Yes", "Cancel"))
                    return;

                InDebugSession = false;
            }
            else
                CompileAndDownload(true);
        }


        /// <summary>
        /// When the file exists, the download waits for the motor check; its outcome arrives
        /// through the events wired in SetMotorsOffEvents. A missing file re-enables the UI
        /// straight away, because no callback will follow.
        /// </summary>
        private void RunDownloadPrerequisites(string fileToDownload)
        {
            if (File.Exists(fileToDownload))
            {
                _LowLevelFileToDownload = fileToDownload;
                _TurnOffActiveMotors.Start(IdeStr, null, "Would you like to turn them off?");
                return;
            }
            
            SetEnabledAndIDE_Focus(true);
            CTRL_InfoRegion.AddItem("User Program download failed: file missing from disk", InfoRegion.ListItemType.Error, "", 0);
            ModalDialogHandler.Instance.Force(IdeStr, "The complied user program file \n" +fileToDownload+ "\nis missing from disk");
        }


        /// <summary>
        /// The status panel and all watch windows are disconnected for the duration, and
        /// UserProgramDlStarted notifies the host. All UI work goes through the dispatcher because
        /// this runs from the motor-check callback.
        /// </summary>
        private void StartUserProgramDownload()
        {
            CTRL_InfoRegion.AddItem("Downloading...", InfoRegion.ListItemType.Info, "", 0);
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CTRL_Status.Disconnect();
                DisconnectAllWatchWindows();
                UserProgramDlStarted?.Invoke();
            }));
            _StartDL = DateTime.Now;
            IsDownloadingUP = true;
            DlProgressVal = 0;
            // Progress percentages feed DlProgressVal, which drives the progress bar;
            // OnDownloadEnded finishes the sequence.
            var dl = new SyvaZoDownloadUP();
            dl.OnProgress += (int percent) =>
            {
                DlProgressVal = percent;
            };
            dl.OnProcessEnded += OnDownloadEnded;
            dl.DownloadUserProgram(CommAPIWrapper.Instance, _LowLevelFileToDownload);
        }

        private static string ElapsedTime(DateTime start)
        {
            return string.Format("Elapsed time:\t{0:F2} sec", (DateTime.Now - start).TotalSeconds);
        }

        /// <summary>
        /// An empty result means success, and a debug session starts only if this download was
        /// requested as part of debug. For results containing "ERR", a non-zero decoded error code
        /// gets its description appended in parentheses.
        /// </summary>
        private void OnDownloadEnded(string result)
        {
            IsDownloadingUP = false;
            if (string.IsNullOrEmpty(result))
            {
                CTRL_InfoRegion.AddItem("User Program downloaded successfully\n" + ElapsedTime(_StartDL), InfoRegion.ListItemType.Info, "", 0);
                InDebugSession = _IsDebug;
            }
            else
            {
                if (result.Contains("ERR"))
                {
                    int errCode = ControllerErrorInterpreter.Instance.GetErrorCodeFromErrorString(result);
                    if (errCode != 0)
                    {
                        string errDescr = ControllerErrorInterpreter.Instance.GetErrorDescriptionByCode(errCode);
                        result = result + " (" + errDescr + ")";
                    }
                }
                CTRL_InfoRegion.AddItem(result, InfoRegion.ListItemType.Error, "", 0);
                ModalDialogHandler.Instance.Force(IdeStr, "Error downloading User Program:\n" + result);
            }

            // After the download the status panel is reconnected, and breakpoints are sent again
            // through BP_ModifiedEvent, since the controller's breakpoint slots must match the
            // editor.
            if (CommAPIWrapper.Instance.IsConnected)
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CTRL_Status.Connect(Axis);
                    BP_ModifiedEvent();
                }));

            SetEnabledAndIDE_Focus(true);
            UserProgramDlEnded?.Invoke();
        }
        
        public Action ShowSnapshotBtnPressed { get; set; }
        public Action KillAllRequested { get; set; }

        public static bool DisableAutocomplete { get; set; }

        private string _Axis;

        /// <summary>
        /// Setter pushes the axis to the terminal, status panel and every watch window, including
        /// the locals window.
        /// </summary>
        public string Axis
        {
            get { return _Axis;}
            set
            {
                _Axis = value;
                CTRL_Terminal.Axis = value;
                CTRL_Status.Axis = value;
                foreach (WatchWindow wnd in _WatchWnds)
                    wnd.Axis = value;
                _LocalWatchWnd.Axis = value;
            }
        }

        private bool _ProjectLoaded;
        /// <summary>
        /// Loading or unloading a project always invalidates the last build. Autocomplete is
        /// rebuilt on load, by preprocessing only, since CompRes has just been cleared.
        /// </summary>
        public bool ProjectLoaded
        {
            get { return _ProjectLoaded; }
            set
            {
                _ProjectLoaded = value;
                OnPropertyChanged("ProjectLoaded");
                ProjectCompiled = false;
                if (value)
                    RefreshAutocompleData();
            }
        }


        private bool _ProjectCompiled;
        /// <summary>
        /// False also clears CompRes and ends debugging. Because editor modifications call
        /// UpdateStateToNotCompiled, any edit during a session ends that session.
        /// </summary>
        public bool ProjectCompiled
        {
            get { return _ProjectCompiled; }
            set
            {
                _ProjectCompiled = value;
                OnPropertyChanged("ProjectCompiled");
                if (!value)
                {
                    CompRes = null;
                    InDebugSession = false;
                }
            }
        }

        private bool _InDebugSession;
        /// <summary>
        /// Can be set from worker threads (for example OnDownloadEnded), so the UI changes run
        /// through Dispatcher.Invoke. Autocomplete is disabled globally while debugging.
        /// </summary>
        public bool InDebugSession {
            get { return _InDebugSession; }
            set
            {
                _InDebugSession = value;
                OnPropertyChanged("InDebugSession");

                DisableAutocomplete = value;
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CTRL_Status.InDebugSession = value;
                    CTRL_Editor.InDebugSession = value;
                    // Entering debug reconnects only the watch windows already open. Leaving
                    // disconnects them and clears line marks and breakpoints, so no stale state
                    // carries into the next session.
                    if (value)
                        foreach (var wnd in _WatchWnds.Where((WatchWindow d) => d.IsOpen))
                            wnd.Connect(Axis, "", false);
                    else
                    {
                        DisconnectAllWatchWindows();
                        CTRL_Editor.ClearAllLineMarks();
                        CTRL_Editor.ClearAllBreakPoints();
                    }
                }));
                DebugButtonText = value ? "Stop debug (F12)" : "Compile and Debug (F12)";
            }
        }


        private bool _OfflineMode;
        public bool OfflineMode
        {
            get { return _OfflineMode; }
            set
            {
                _OfflineMode = value;
                OnPropertyChanged("OfflineMode");
            }
        }

        private string _DebugButtonText;
        public string DebugButtonText
        {
            get { return _DebugButtonText; }
            set
            {
                _DebugButtonText = value;
                OnPropertyChanged("DebugButtonText");
            }
        }

        private int _DlProgressVal;
        /// <summary>
        /// Bound to the 0–100 progress bar in the layout.
        /// </summary>
        public int DlProgressVal
        {
            get { return _DlProgressVal; }
            set
            {
                _DlProgressVal = value;
                OnPropertyChanged("DlProgressVal");
            }
        }

        /// <summary>
        /// Bound to IsEnabled of the explorer and the editor area; it is changed only through
        /// SetEnabledAndIDE_Focus.
        /// </summary>
        public bool CtrlEnabled
        {
            get { return _CtrlEnabled; }
            set
            {
                _CtrlEnabled = value;
                OnPropertyChanged("CtrlEnabled");
            }
        }

        public bool ProgArgNotSupported { get; private set; }

        /// <summary>
        /// Online it uses the connected controller's container; offline it uses the one loaded from
        /// 'About' data, which stays null until OfflineAboutEvent runs.
        /// </summary>
        internal static ControllerMessagesContainer MessagesContainer
        {
            get { return CommAPIWrapper.Instance.IsConnected ? CommAPIWrapper.MessagesContainer : _OfflineMessages; }
        }

        /// <summary>
        /// Progress is reset to zero both when a download starts and when it ends.
        /// </summary>
        private bool IsDownloadingUP
        {
            get { return _IsDownloadingUP; }
            set
            {
                _IsDownloadingUP = value;
                DlProgressVal = 0;
            }
        }

        private const string CancelDebug = "Debug session is in progress.\nResuming the debug session requires re-compiling and downloading to controller.\n" +
                                           "Are you sure you wish to stop?\n\n(Consider using the floating tools, if additional functionality is required during debug)";

        private const string StopDebugConfirmation = "Resuming the debug session requires re-compiling and downloading to controller.\nAre you sure you wish to stop?\n\n" +
                                                     "(If additional functionality is required during debug, consider using the 'Floating Tools')";

        /// <summary>
        /// High-level line (zero-based) where the program pointer currently sits, or -1 when no
        /// line is known; it is read by OnOpenFileRequest and UpdateLocalsWatch.
        /// </summary>
        private int _CurrHL_LineIndex = -1;

        /// <summary>
        /// These wrappers form the single-step chain; each reply handler sends the next request.
        /// </summary>
        readonly APISendWrapper _SendProgPtr = new APISendWrapper(true), 
                                _SendSingleStep = new APISendWrapper(true), 
                                _GetProgStat = new APISendWrapper(true), 
                                _GetProgErr = new APISendWrapper(true),
                                _SendProgErase = new APISendWrapper(true);
        
        /// <summary>
        /// Reads the controller's program header for compile-and-compare; completion arrives
        /// through GotProgInfo.
        /// </summary>
        readonly GetProgInfo _GetProgInfo = new GetProgInfo();
        readonly APISendWrapper _SendProgRun = new APISendWrapper(true);
        readonly BulkSender _BP_Sender = new BulkSender(true);

        readonly List<WatchWindow> _WatchWnds = new List<WatchWindow>();
        readonly LocalsWatchWindow _LocalWatchWnd = new LocalsWatchWindow();
        private List<MenuItem> _RecentMenuItems, _ExtRecentMenuItems;
        private List<TextBlock> _RecentMenuItemsTB, _ExtRecentMenuItemsTB;

        /// <summary>
        /// Caps the low-level steps taken for one high-level step, and also serves as the pause in
        /// milliseconds after each single step.
        /// </summary>
        private const int _MaxNumOfLL_Steps = 50;
        private bool _IsRunError;
        /// <summary>
        /// _SingleStep_StartFromHL_Line is the high-level line where the current step began;
        /// _SingleStep_Conter counts low-level steps taken; _MaxNumOfBPs is the controller's
        /// breakpoint slot count, 0 when unsupported.
        /// </summary>
        private int _SingleStep_StartFromHL_Line, _SingleStep_Conter, _MaxNumOfBPs;
        private bool _IsDownloadingUP;

        /// <summary>
        /// The recent-project menu items and their text blocks are kept in index-aligned lists, so
        /// slot i of one always matches slot i of the other.
        /// </summary>
        public IdeControl()
        {
            InitializeComponent();
            _RecentMenuItems = new List<MenuItem> { Menu_Project_Recent_1, Menu_Project_Recent_2, Menu_Project_Recent_3, Menu_Project_Recent_4, Menu_Project_Recent_5 };
            _RecentMenuItemsTB = new List<TextBlock> {TBLOCK_Recent_1, TBLOCK_Recent_2, TBLOCK_Recent_3, TBLOCK_Recent_4, TBLOCK_Recent_5 };

            _ExtRecentMenuItems = new List<MenuItem> { Menu_Project_RecentExt_1, Menu_Project_RecentExt_2, Menu_Project_RecentExt_3, Menu_Project_RecentExt_4, Menu_Project_RecentExt_5 };
            _ExtRecentMenuItemsTB = new List<TextBlock> { TBLOCK_RecentExt_1, TBLOCK_RecentExt_2, TBLOCK_RecentExt_3, TBLOCK_RecentExt_4, TBLOCK_RecentExt_5 };

            // Binds the XAML bindings (CtrlEnabled, ProjectLoaded, DebugButtonText, DlProgressVal)
            // to this control's properties.
            DataContext = this;

            // A controller reset invalidates the running program, so marks and breakpoints are
            // cleared and debugging ends; the end of a reset is ignored.
            CommAPIWrapper.Instance.OnResetProgress += resetStarted =>
            {
                if (!resetStarted) return;
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CTRL_Editor.ClearAllLineMarks();
                    CTRL_Editor.ClearAllBreakPoints();
                    InDebugSession = false;
                }));
            };

            // The compiler gets its progress output and all mnemonic queries through these static
            // callbacks, so it needs no direct link to the controller.
            UplRunner.OnProgress = (string s) => CTRL_InfoRegion.AddItem(s, InfoRegion.ListItemType.Info, "", 0);
            UplRunner.GetComplexCanDescription = GetComplexCanDescription;
            UplRunner.GetCanMsgFromMnemonic = GetCanMsgFromMnemonic;
            UplRunner.GetMinMnemonicValue = GetMinMnemonicValue;
            UplRunner.GetMaxMnemonicValue = GetMaxMnemonicValue;
            UplRunner.GetMaxMnemonicArrayIndex = GetMaxMnemonicArrayIndex;
            UplRunner.GetIsMnemonicReadOnly = GetIsMnemonicReadOnly;
            UplRunner.GetIsMnemonicFunction = GetIsMnemonicFunction;
            UplRunner.GetIsMnemonicFuncWithParam = GetIsMnemonicFuncWithParam;
            UplRunner.GetIsDefineNameLegal = GetIsDefineNameLegal;

            for (int i = 0; i < NumOfWatchWnds; ++i)
                _WatchWnds.Add(new WatchWindow(i));

            // Any communication error anywhere in the single-step chain re-enables the status
            // panel through FinalizeSingleStep.
            _SendProgPtr.ErrorEvent += (object sender, SimpleEvent_EventArgs args) => FinalizeSingleStep();
            _SendSingleStep.ErrorEvent += (object sender, SimpleEvent_EventArgs args) => FinalizeSingleStep();
            _GetProgStat.ErrorEvent += (object sender, SimpleEvent_EventArgs args) => FinalizeSingleStep();
            _GetProgErr.ErrorEvent += (object sender, SimpleEvent_EventArgs args) => FinalizeSingleStep();

            _SendProgPtr.ServiceEndedEvent += SendProgPtrOnServiceEndedEvent;
            _SendSingleStep.ServiceEndedEvent += SendSingleStepOnServiceEndedEvent;
            _GetProgStat.ServiceEndedEvent += GetProgStatOnServiceEndedEvent;
            _GetProgErr.ServiceEndedEvent += GetProgErrOnServiceEndedEvent;

            _GetProgInfo.OnDone += GotProgInfo;
            _GetProgInfo.OnError += err =>
            {
                SetEnabledAndIDE_Focus(true);
                ModalDialogHandler.Instance.Show(IdeStr, "Error reading ProgInfo: " + err);
            };

            _SendProgRun.ErrorEvent += (object sender, SimpleEvent_EventArgs args) => FinalizeSingleStep();
            _SendProgRun.ServiceEndedEvent += (object sender, SyvaZoEventArgs args) => FinalizeSingleStep();

            // Re-enables the UI once all breakpoint writes started by BP_ModifiedEvent have
            // completed.
            _BP_Sender.OnDone += (List<SyvaZoEventArgs> r, string e) => SetEnabledAndIDE_Focus(true);

            CTRL_Explorer.OnRequestFileOpen += OnOpenFileRequest;
            CTRL_Explorer.OnProjectModified += OnProjectModified;
            CTRL_Explorer.RequestFillWatchData += FillWatchData;
            CTRL_Editor.FileModifiedEvent += UpdateStateToNotCompiled;
            CTRL_Editor.IsCanSetBP_AtLine += IsCanSetBP_AtLine;
            CTRL_Editor.BP_ModifiedEvent += BP_ModifiedEvent;
            CTRL_Editor.ShortcutPressedEvent += ShortcutPressedEvent;

            CTRL_Editor.RequestAddToWatch += (string watchID, int index) => _WatchWnds[index].AddIDE_Watch(watchID, true);
            CTRL_Editor.GetActiveThreadNum += () => CTRL_Status.TargetThreadNum;
            CTRL_Editor.RequestOpenLowLevel += () => Menu_OpenLowLevelCode_Click(null, null);
            CTRL_Editor.RequestRefreshAutocomplete += () => { if (!InDebugSession) RefreshAutocompleData(); };

            CTRL_OfflineAboutManager.OfflineAboutEvent += OfflineAboutEvent;

            CTRL_InfoRegion.OnListItemClicked += OnListItemClicked;

            CTRL_Status.ProgPtrTextChanged += ProgPtrTextChangedHandler;
            CTRL_Status.RequestSingleHighLevelStep += PerformSingleHighLevelStep;
            CTRL_Status.ShowSnapshotBtnPressed += () => ShowSnapshotBtnPressed?.Invoke();

            // Event wiring must be complete before this point, because opening the startup project
            // triggers explorer and editor events.
            SetMotorsOffEvents();

            LoadRecentProjectsList();
            SetWorkOffline();

            OpenStartupProject();
        }

        /// <summary>
        /// Controllers lacking the required mnemonic get the disabled notice and no connection.
        /// Otherwise the breakpoint slot count is read from the ProgBreaks array size, so 0 when
        /// that mnemonic is missing, which makes IsCanSetBP_AtLine refuse every breakpoint.
        /// </summary>
        public void Connect(string axis)
        {
            if (!ValidateCompatibility(true, "Connected controller isn't compatible with IDE+ compiler.\nPlease use IDE."))
                return;

            Axis = axis;
            var breaksData = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic("ProgBreaks".ToUpper());
            _MaxNumOfBPs = breaksData == null ? 0 : breaksData.MaxArrayIndex;
            ProgArgNotSupported = !CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("ProgArg".ToLower());
            OnPropertyChanged("ProgArgNotSupported");
            CTRL_Terminal.Connect(axis);
            CTRL_Status.Connect(axis);
            RefreshAutocompleData();
            OfflineMode = false;
            InDebugSession = false;
            GRID_Workspace.IsEnabled = true;
            SetEnabledAndIDE_Focus(true);
        }

        /// <summary>
        /// Clearing ProjectCompiled drops CompRes and ends debugging; the control then returns to
        /// offline mode, waiting for 'About' data.
        /// </summary>
        public void Disconnect()
        {
            CTRL_Terminal.Disconnect();
            CTRL_Status.Disconnect();
            ProjectCompiled = false;
            IsDownloadingUP = false;
            SetWorkOffline();
        }

        /// <summary>
        /// Exit is blocked during a download, when the editor has unsaved changes the user keeps,
        /// or when the user declines to abandon a debug session.
        /// </summary>
        public bool IsCanExitApp()
        {
            if (IsDownloadingUP || !CTRL_Editor.IsCanDiscardChanges())
                return false;

            if (InDebugSession)
            {
                if (!ModalDialogHandler.Instance.Show(IdeStr, CancelDebug, EDialogTheme.Warning, "Yes", "Cancel"))
                    return false;
            }
            return true;
        }

        public void Cleanup()
        {
            List<string> files;
            string active;
            GetOpenFiles(out files, out active);
            CTRL_Explorer.SaveOnToolClose(files, active, CTRL_Editor.TextZoom);
            foreach (var wnd in _WatchWnds)
                wnd.ForceClose();
            _LocalWatchWnd.ForceClose();
        }

        public bool IsCanNavigateAway()
        {
            // Short-circuit evaluation means the warning dialog appears only when a debug session
            // is active.
            return !IsDownloadingUP && (!InDebugSession || ModalDialogHandler.Instance.Show(IdeStr, CancelDebug, EDialogTheme.Warning, "Yes", "Cancel"));
        }

        /// <summary>
        /// F7, F11 and F12 build or toggle debug and need no session; download and debug are
        /// unavailable offline. The second switch handles keys valid only while debugging.
        /// </summary>
        public void HandleDebugShortcuts(Key key)
        {
            if (!ProjectLoaded)
                return;

            switch (key)
            {
                case Key.F7:
                    if (!InDebugSession) Compile(false, false, false); break;
                case Key.F11:
                    if (!InDebugSession && !OfflineMode) CompileAndDownload(false); break;
                case Key.F12:
                    if (!OfflineMode) ToggleDebug(); break;
            }

            if (!InDebugSession)   // debug only shortcuts
                return;

            switch (key)
            {
                case Key.F5: CTRL_Status.ClickContinueButton(); break;
                case Key.F8: CTRL_Status.ClickRunRestartButton(); break;
                case Key.F10: PerformSingleHighLevelStep(); break;
            }
        }
        
        /// <summary>
        /// Called whenever the program pointer text changes. Marks are cleared on every change. The
        /// pointer is mapped to a high-level line, and opening that file lets OnOpenFileRequest
        /// place the mark using the index and error flag stored here.
        /// </summary>
        private void ProgPtrTextChangedHandler(string progPtrStr, bool isError)
        {
            CTRL_Editor.ClearAllLineMarks();
            _CurrHL_LineIndex = -1;
            _IsRunError = false;

            if (!InDebugSession) return;
            int progPtr;
            if (!NumbersHelper.TryParseDisplayInt(progPtrStr, out progPtr)) return;

            DebugLine line = CompRes.Debug.GetHighLevelLineByProgPtr(progPtr);
            if (line == null) return;
            _CurrHL_LineIndex = line.Line;
            _IsRunError = isError;

            CTRL_Explorer.TryOpenFileByName(line.FileName);
            UpdateLocalsWatch();
        }
        
        /// <summary>
        /// Only script (.pup2) files get the debug mark, and only when the pointer maps to a known
        /// line.
        /// </summary>
        private void OnOpenFileRequest(FileData fileData)
        {
            CTRL_Editor.LoadFile(fileData);
            if (_CurrHL_LineIndex >= 0 && fileData.Ext == ".pup2")
                CTRL_Editor.MarkLineInOpenFile(_CurrHL_LineIndex, _IsRunError ? FileData.LineMarkTypes.RunErr : FileData.LineMarkTypes.Step);
        }
        
        /// <summary>
        /// Any project change invalidates the build; a named file, if given, is closed in the
        /// editor.
        /// </summary>
        private void OnProjectModified(string fileName)
        {
            UpdateStateToNotCompiled();
            if (!string.IsNullOrEmpty(fileName))
                CTRL_Editor.CloseFileIfOpen(fileName);
        }

        /// <summary>
        /// Rebuilds the saved watch lists from scratch, one list per window in window order,
        /// skipping empty entries, so HandleWatchForDebug can restore them by index.
        /// </summary>
        private void FillWatchData()
        {
            CTRL_Explorer.LoadedProject.UserWatchIDs.Clear();
            foreach (var wnd in _WatchWnds)
            {
                List<string> watches = new List<string>();
                foreach (var wch in wnd.CTRL_Entries.Entries)
                    if (!wch.IsEmpty)
                        watches.Add(wch.WatchID);
                CTRL_Explorer.LoadedProject.UserWatchIDs.Add(watches);
            }
        }
        private void DisconnectAllWatchWindows()
        {
            _LocalWatchWnd.Disconnect();
            foreach (var wnd in _WatchWnds)
                wnd.Disconnect();
        }

        private void UpdateStateToNotCompiled()
        {
            ProjectCompiled = false;
            CTRL_InfoRegion.AddItemIfTextNotLast("File modified, need compilation...");
        }

        private void OnListItemClicked(InfoRegion.ListItem listItem)
        {
            if (listItem.Type == InfoRegion.ListItemType.Info || string.IsNullOrEmpty(listItem.FileName))
            {
                CTRL_Editor.ClearAllLineMarks();
                return;
            }
            
            if (CTRL_Explorer.TryOpenFileByName(listItem.FileName))
                if (listItem.LineNumber > 0)
                    CTRL_Editor.MarkLineInOpenFile(listItem.LineNumber - 1, FileData.LineMarkTypes.CompileErr);
        }
        
        /// <summary>
        /// External (non-project) files are excluded because the project stores only its own files;
        /// the active file becomes "" when none is open or it is external.
        /// </summary>
        private void GetOpenFiles(out List<string> openFiles, out string activeFile)
        {
            openFiles = CTRL_Editor.OpenFiles.Where(d => !d.IsExternal).Select(d => d.NameWithExt).ToList();
            activeFile = CTRL_Editor.OpenFile == null || CTRL_Editor.OpenFile.IsExternal ? "" : CTRL_Editor.OpenFile.NameWithExt;
        }

        private void PerformSingleHighLevelStep()
        {
            CTRL_Status.IsEnabled = false;
            _SingleStep_StartFromHL_Line = 0;
            _SingleStep_Conter = 0;
            _SendProgPtr.SendMessage(Axis, string.Format("{0}[{1}]", "ProgPointer", CTRL_Status.TargetThreadNum));
        }
        /// <summary>
        /// The first reply records the starting line. Each later reply compares the new line with
        /// it, either stopping or sending another ProgSingle, at most _MaxNumOfLL_Steps times.
        /// </summary>
        private void SendProgPtrOnServiceEndedEvent(object s, SyvaZoEventArgs e)
        {
            try
            {
                int progPtr;
                if (!int.TryParse(e.MsgReceived, out progPtr))
                    throw new Exception("Error reading ProgPointer (" + e.MsgReceived + ").\nStep aborted.");

                DebugLine line = CompRes.Debug.GetHighLevelLineByProgPtr(progPtr);
                // An unmapped pointer below the last low-level caret is invalid. At or beyond it,
                // the end of the program is reported only if no step was taken yet; otherwise the
                // message stays empty and the step ends without a dialog.
                if (line == null)
                {
                    int lastLowLevelLine = CompRes.Debug.GetLastLowLevelCodeCaret();
                    string err = "";
                    if (progPtr < lastLowLevelLine) err = "Invalid ProgPointer (" + e.MsgReceived + ").\nStep aborted";
                    else if (_SingleStep_Conter == 0) err = "Can't perform step - end of user program has been reached";
                    throw new Exception(err);
                }

                if (_SingleStep_Conter == _MaxNumOfLL_Steps)
                    throw new Exception("Maximal number (" + _MaxNumOfLL_Steps + ") of low level steps exceeded.\nThis may happen, when end of task has been reached");

                if (_SingleStep_Conter == 0)
                {
                    _SingleStep_StartFromHL_Line = line.Line;
                    _SendSingleStep.SendMessage(Axis, string.Format("{0}[{1}],1", "ProgSingle", CTRL_Status.TargetThreadNum));
                }
                else if (line.Line != _SingleStep_StartFromHL_Line)
                    FinalizeSingleStep();
                else
                    _SendSingleStep.SendMessage(Axis, string.Format("{0}[{1}],1", "ProgSingle", CTRL_Status.TargetThreadNum));
            }
            catch(Exception ex)
            {
                // Empty messages are suppressed so that reaching the end after at least one step
                // stays silent.
                if (!string.IsNullOrEmpty(ex.Message))
                    ModalDialogHandler.Instance.Show(IdeStr, ex.Message);
                FinalizeSingleStep();
            }
        }
        private void SendSingleStepOnServiceEndedEvent(object s, SyvaZoEventArgs e)
        {
            Thread.Sleep(_MaxNumOfLL_Steps);   // controller takes some time to perform single step
            _GetProgStat.SendMessage(Axis, string.Format("{0}[{1}]", "ProgStat", CTRL_Status.TargetThreadNum));
        }
        /// <summary>
        /// A non-zero or unreadable status ends the step instead of stepping further.
        /// </summary>
        private void GetProgStatOnServiceEndedEvent(object s, SyvaZoEventArgs e)
        {
            int stat;
            if (!int.TryParse(e.MsgReceived, out stat) || stat != 0)
            {
                FinalizeSingleStep();
                return;
            }
            _GetProgErr.SendMessage(Axis, string.Format("{0}[{1}]", "ProgError", CTRL_Status.TargetThreadNum));
        }
        /// <summary>
        /// Only a clean error code advances the counter and loops back to reading the program
        /// pointer.
        /// </summary>
        private void GetProgErrOnServiceEndedEvent(object s, SyvaZoEventArgs e)
        {
            int err;
            if (!int.TryParse(e.MsgReceived, out err) || err != 0)
            {
                FinalizeSingleStep();
                return;
            }
            _SingleStep_Conter++;
            _SendProgPtr.SendMessage(Axis, string.Format("{0}[{1}]", "ProgPointer", CTRL_Status.TargetThreadNum));
        }
        /// <summary>
        /// Single exit point for every stepping path, success or failure; it re-enables the status
        /// panel that PerformSingleHighLevelStep disabled.
        /// </summary>
        private void FinalizeSingleStep()
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CTRL_Status.IsEnabled = true;
                CTRL_Editor.SetFocus();
            }));
        }


        /// <summary>
        /// Checks in order: connection and breakpoint support, slot limit, active debug session,
        /// script file type, and finally whether the line maps to low-level code (-1 means no code
        /// on that line).
        /// </summary>
        private bool IsCanSetBP_AtLine(int lineIdx)
        {
            if (!CommAPIWrapper.Instance.IsConnected || _MaxNumOfBPs==0)
                return false;

            if (CTRL_Editor.NumOfBPs == _MaxNumOfBPs)
            {
                ModalDialogHandler.Instance.Show(IdeStr, string.Format("Maximal number of break points has been set ({0})", _MaxNumOfBPs));
                return false;
            }
            if (!InDebugSession)
            {
                ModalDialogHandler.Instance.Show(IdeStr, "Break points can be set only during Debug session");
                return false;
            }
            if (CTRL_Editor.OpenFile.Ext != ".pup2")
            {
                ModalDialogHandler.Instance.Show(IdeStr, "Break points can be set only in script (.pup2) files");
                return false;
            }

            return CompRes.Debug.GetLowLevelCaretByHighLevelLine(CTRL_Editor.OpenFile.NameWithExt, lineIdx) != -1;
        }
        /// <summary>
        /// Rewrites every controller breakpoint slot from the breakpoints in open files, in file
        /// order. Slots are numbered from 1 and unused ones get -1; with 4 slots and 2 breakpoints,
        /// slots 3 and 4 receive -1. Breakpoints beyond the slot count are not sent.
        /// </summary>
        private void BP_ModifiedEvent()
        {
            if (!CommAPIWrapper.Instance.IsConnected)
                return;

            SetEnabledAndIDE_Focus(false);

            List<string> sends = new List<string>();

            List<KeyValuePair<string, int>> bpHL_Lines = new List<KeyValuePair<string, int>>();
            foreach (FileData d in CTRL_Editor.OpenFiles)
                foreach (int bpLine in d.BP_HighLevelLines_List)
                    bpHL_Lines.Add(new KeyValuePair<string, int>(d.NameWithExt, bpLine));

            for (int i=0; i < _MaxNumOfBPs; ++i)
            {
                int llBP_caret = i < bpHL_Lines.Count ? CompRes.Debug.GetLowLevelCaretByHighLevelLine(bpHL_Lines[i].Key, bpHL_Lines[i].Value) : -1;
                sends.Add(string.Format("{0}{1}[{2}]={3}", Axis, "ProgBreaks", i + 1, llBP_caret));
            }

            _BP_Sender.Send(sends);
        }

        /// <summary>
        /// Safe to call from any thread because it marshals to the dispatcher; focus returns to the
        /// editor only when enabling.
        /// </summary>
        private void SetEnabledAndIDE_Focus(bool isEnabled)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
            {
                CtrlEnabled = isEnabled;
                if (isEnabled)
                    CTRL_Editor.SetFocus();
            }));
        }

        private static ControllerMessagesContainer _OfflineMessages;
        /// <summary>
        /// Fires after 'About' data is loaded for offline work. On success it checks compiler
        /// compatibility before enabling the workspace and building autocomplete; on failure the
        /// workspace stays disabled and the error is shown.
        /// </summary>
        private void OfflineAboutEvent(bool isSuccess, string err)
        {
            _OfflineMessages = CTRL_OfflineAboutManager.OfflineMessagesContainer;
            if (isSuccess)
            {
                TBLOCK_OfflineText.Text = "Off-line mode. It's highly recommended to connect,\nto ensure controller compatibility and proper compilation";
                TBLOCK_OfflineText.Foreground = Commons.CLR_TextBlue;

                if (!ValidateCompatibility(false, "Loaded 'About' data isn't compatible with IDE+ compiler.\nPlease use IDE, or select compatible 'About' data."))
                    return;
                GRID_Workspace.IsEnabled = true;

                RefreshAutocompleData();
            }
            else
            {
                TBLOCK_OfflineText.Text = err;
                TBLOCK_OfflineText.Foreground = Commons.CLR_RedDark;
                GRID_Workspace.IsEnabled = false;
            }
        }

        private void SetWorkOffline()
        {
            SP_Offline.Visibility = Visibility.Visible;
            OfflineMode = true;
            CTRL_OfflineAboutManager.InitProductsList();
        }

        /// <summary>
        /// Compatibility rests on the presence of the ProgHeap mnemonic. When it is missing, the
        /// workspace is hidden behind the disabled notice with the given message.
        /// </summary>
        private bool ValidateCompatibility(bool isOnline, string message)
        {
            SP_Offline.Visibility = isOnline ? Visibility.Collapsed : Visibility.Visible;
            var mcontainer = isOnline ? CommAPIWrapper.MessagesContainer : CTRL_OfflineAboutManager.OfflineMessagesContainer;
            if (!mcontainer.AllMnemonicsHashLow.Contains("ProgHeap".ToLower()))
            {
                GRID_Workspace.Visibility = Visibility.Hidden;
                CTRL_ToolDisabled.DisabledText = message;
                CTRL_ToolDisabled.Visibility = Visibility.Visible;
                return false;
            } 
            
            CTRL_ToolDisabled.Visibility = Visibility.Hidden;
            GRID_Workspace.Visibility = Visibility.Visible;
            return true;
        }


        #region /* Auto-Complete */
        /// <summary>
        /// Static so the editor and autocomplete items share one list; it is cleared and rebuilt by
        /// RefreshAutocompleData.
        /// </summary>
        internal static readonly List<IdeAutocompleteItem> AutoCompleteItems = new List<IdeAutocompleteItem>();

        /// <summary>
        /// Fills in keywords, then tasks, functions, defines and labels (from CompRes when a build
        /// exists, otherwise from a preprocess-only pass), then every mnemonic prefixed by each
        /// axis letter and by 'P'. With 2 axes, a mnemonic yields entries "A…", "B…" and "P…". The
        /// list is sorted and the open files refresh their autocomplete.
        /// </summary>
        private void RefreshAutocompleData()
        {
            AutoCompleteItems.Clear();
            if (!ProjectLoaded)
                return;

            foreach (string s in Consts.DirectivesKeywords)
                AutoCompleteItems.Add(new IdeAutocompleteItem(s));
            foreach (string s in Consts.FlowStartKeywords)
                AutoCompleteItems.Add(new IdeAutocompleteItem(s));
            foreach (string s in Consts.FlowKeywords)
                AutoCompleteItems.Add(new IdeAutocompleteItem(s));
            foreach (string s in Consts.FuncKeywords)
                AutoCompleteItems.Add(new IdeAutocompleteItem(s));
            foreach (string s in Consts.ProgEventKeywords)
                AutoCompleteItems.Add(new IdeAutocompleteItem(s));
            foreach (string s in Consts.RemoteCANKeywords)
                AutoCompleteItems.Add(new IdeAutocompleteItem(s));
            
            List<DefinevarData> definevars;
            List<DefineData> defines;
            List<TaskInfo> tasksFuncs;
            List<GotoLabel> goToLabels;

            if (CompRes != null)
            {
                definevars = CompRes.Definevars;
                defines = CompRes.Defines;
                tasksFuncs = new List<TaskInfo>(CompRes.Tasks);
                tasksFuncs.AddRange(CompRes.Functions);
                goToLabels = CompRes.GoToLabels;
            }
            else
                UplRunner.PreprocessDirectivesOnly(CTRL_Explorer.LoadedProject.Directory, CTRL_Explorer.GetProjectFiles(), out definevars, out defines, out tasksFuncs, out goToLabels);

            AddTasksFuncsAutocompleteData(tasksFuncs);
            AddDefinesAutocompleteData(definevars, defines, goToLabels);

            var messageContainer = MessagesContainer;
            int numOfAxes = CommAPIWrapper.Instance.NumberOfAxes;
            foreach (var d in messageContainer.MnemonicAsIsToData)
                if (!Consts.NoAutocompleteSetAsIs.Contains(d.Key))
                {
                    for (char c = 'A'; c < 'A' + numOfAxes; ++c)
                        AutoCompleteItems.Add(new IdeAutocompleteItem(c + d.Key, d.Value));
                    AutoCompleteItems.Add(new IdeAutocompleteItem('P' + d.Key, d.Value));
                }

            AutoCompleteItems.Sort();

            foreach (FileData d in CTRL_Editor.OpenFiles)
                d.RefreshAutocomplete();
        }

        /// <summary>
        /// The "main" entry is skipped. Only functions contribute argument and local variable
        /// entries, each labelled with its function name.
        /// </summary>
        private static void AddTasksFuncsAutocompleteData(List<TaskInfo> tasksFuncs)
        {
            foreach (TaskInfo data in tasksFuncs)
            {
                if (data.Name == "main")
                    continue;

                AutoCompleteItems.Add(new IdeAutocompleteItem(data));
                if (!data.IsTask)
                {
                    foreach (string inArg in data.FuncInArgs)
                        AutoCompleteItems.Add(new IdeAutocompleteItem(inArg, data.Name, "IN argument"));
                    foreach (string outArg in data.FuncOutArgs)
                        AutoCompleteItems.Add(new IdeAutocompleteItem(outArg, data.Name, "OUT parameter"));
                    foreach (string localArg in data.FuncLocalArgs)
                        AutoCompleteItems.Add(new IdeAutocompleteItem(localArg, data.Name, "local variable"));
                }
            }
        }


        /// <summary>
        /// Duplicate names are dropped separately within definevars and within defines, since the
        /// sets are cleared between them; labels are added without deduplication.
        /// </summary>
        private static void AddDefinesAutocompleteData(List<DefinevarData> defineVars, List<DefineData> defines, List<GotoLabel> goToLabels)
        {
            HashSet<string> added = new HashSet<string>();
            foreach (DefinevarData data in defineVars)
                if (!added.Contains(data.Name))
                {
                    AutoCompleteItems.Add(new IdeAutocompleteItem(data));
                    added.Add(data.Name);
                }

            added.Clear();
            foreach (DefineData data in defines)
                if (!added.Contains(data.Name))
                {
                    AutoCompleteItems.Add(new IdeAutocompleteItem(data));
                    added.Add(data.Name);
                }

            foreach (GotoLabel label in goToLabels)
                AutoCompleteItems.Add(new IdeAutocompleteItem(label));
        }
        #endregion


        #region /* Recent Projects */
        /// <summary>
        /// The recent list is stored as one semicolon-separated setting. A list longer than five
        /// entries is ignored entirely, and entry i fills menu slot i.
        /// </summary>
        private void LoadRecentProjectsList()
        {
            string recentsStr = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("IDE_UPL_RecentProjects", "");
            if (string.IsNullOrEmpty(recentsStr))
                return;
            var files = recentsStr.Split(';');
            if (files.Length == 0 || files.Length > 5)
                return;

            for (int i = 0; i < files.Length; ++i)
                SetRecent(files[i], i);
        }
        /// <summary>
        /// Missing files and non-.puj2 paths are skipped, leaving that menu slot as it was.
        /// </summary>
        private void SetRecent(string filePath, int idx)
        {
            if (!File.Exists(filePath) || !filePath.EndsWith(".puj2", StringComparison.InvariantCultureIgnoreCase))
                return;

            _RecentMenuItemsTB[idx].Text = Path.GetFileName(filePath);
            _RecentMenuItems[idx].Tag = filePath;
            _RecentMenuItems[idx].Visibility = Visibility.Visible;
        }


        /// <summary>
        /// A path already listed keeps its current position. A new path goes first; when five are
        /// already stored the oldest is dropped. Example: [a,b,c,d,e] plus f becomes [f,a,b,c,d].
        /// The setting is then written and the menus reloaded.
        /// </summary>
        private void AddRecent(string filePath)
        {
            if (_RecentMenuItems.Any(d => (d.Tag as string) == filePath))
                return;

            var currFiles = _RecentMenuItems.Where(d => d.Tag != null).Select(d => d.Tag as string).ToList();
            if (currFiles.Count == 5)
                currFiles.RemoveAt(currFiles.Count - 1);

            currFiles.Insert(0, filePath);
            string fileStr = currFiles.Aggregate("", (current, recent) => current + (recent + ";"));
            fileStr = fileStr.TrimEnd(';');
            SettingsHandler.Instance.SetSettingsData("IDE_UPL_RecentProjects", fileStr);
            
            LoadRecentProjectsList();
        }

        /// <summary>
        /// The clicked item's Tag holds the project path; unsaved-change confirmation comes before
        /// anything closes.
        /// </summary>
        private void Menu_Project_Recent_Click(object sender, RoutedEventArgs e)
        {
            if (!CTRL_Editor.IsCanDiscardChanges())
                return;

            var item = sender as MenuItem;
            var projectPath = item?.Tag as string;
            if (projectPath != null)
                CloseAndTryOpenProject(projectPath);
        }

        /// <summary>
        /// The external IDE's recent list is re-read each time the Project menu opens. Each of the
        /// five slots shows an existing .puj2 file or is hidden with its Tag cleared, so a click
        /// cannot open a stale path.
        /// </summary>
        private void Project_OnSubmenuOpened(object sender, RoutedEventArgs e)
        {
            var recentsExt = ExternalIDE_RecentHandler.Instance.ExternalRecentList;
            for (int i = 0; i < _ExtRecentMenuItems.Count; ++i)
                if (i < recentsExt.Count && recentsExt[i].ToLower().EndsWith(".puj2") && File.Exists(recentsExt[i]))
                {
                    _ExtRecentMenuItemsTB[i].Text = Path.GetFileName(recentsExt[i]);
                    _ExtRecentMenuItems[i].Tag = recentsExt[i];
                    _ExtRecentMenuItems[i].Visibility = Visibility.Visible;
                }
                else
                {
                    _ExtRecentMenuItems[i].Tag = null;
                    _ExtRecentMenuItems[i].Visibility = Visibility.Hidden;
                }
        }

        private void Menu_NewFile_Click(object sender, RoutedEventArgs e)
        {
            CTRL_Explorer.CreateAndAddFileToProject();
        }
        private void Menu_AddExistingFile_Click(object sender, RoutedEventArgs e)
        {
            CTRL_Explorer.AddExistingFileToProject();
        }
        private void Menu_OpenExternal_Click(object sender, RoutedEventArgs e)
        {
            var selected = BrowseDlgHelper.GetFileOpen("Script File (*.pup2)|*.pup2|Header File (*.puh2)|*.puh2|All Files|*.*", "IDE_UPL_OpenFile_StartDirectory");
            if (!string.IsNullOrEmpty(selected))
                CTRL_Editor.LoadNonProjectFile(selected);
        }
        private void Menu_SaveFile_Click(object sender, RoutedEventArgs e)
        {
            CTRL_Editor.SaveOpenedFile();
        }
        private void Menu_SaveAll_Click(object sender, RoutedEventArgs e)
        {
            CTRL_Editor.SaveAllFiles();
        }
        private void Menu_SaveAs_Click(object sender, RoutedEventArgs e)
        {
            CTRL_Editor.SaveAsFile();
        }
        private void Menu_Edit_Cut_Click(object sender, RoutedEventArgs e)
        {
            CTRL_Editor.Menu_Edit_Cut_Click();
        }
        private void Menu_Edit_Copy_Click(object sender, RoutedEventArgs e)
        {
            CTRL_Editor.Menu_Edit_Copy_Click();
        }
        private void Menu_Edit_Paste_Click(object sender, RoutedEventArgs e)
        {
            CTRL_Editor.Menu_Edit_Past_Click();
        }
        private void Menu_Edit_Select_All_Click(object sender, RoutedEventArgs e)
        {
            CTRL_Editor.Menu_Edit_Select_All_Click();
        }
        private void Menu_Edit_Undo_Click(object sender, RoutedEventArgs e)
        {
            CTRL_Editor.Menu_Edit_Undo_Click();
        }
        private void Menu_Edit_Redo_Click(object sender, RoutedEventArgs e)
        {
            CTRL_Editor.Menu_Edit_Redo_Click();
        }
        private void Menu_Edit_Find_Click(object sender, RoutedEventArgs e)
        {
            CTRL_Editor.Menu_Edit_Find_Click();
        }
        /// <summary>
        /// Opens the generated low-level file read from disk; if a build has not produced it, the
        /// user is asked to recompile.
        /// </summary>
        private void Menu_OpenLowLevelCode_Click(object sender, RoutedEventArgs e)
        {
            if (!ProjectLoaded)
                return;
            var lowLvlFile = CTRL_Explorer.CupFile;
            if (File.Exists(lowLvlFile))
                CTRL_Editor.LoadNonProjectFile(lowLvlFile);
            else
                ModalDialogHandler.Instance.Show(IdeStr, "Low level code file\n" + lowLvlFile + "\nis missing from disk.\nPlease recompile the project.");
        }
        #endregion


        #region /* Watch */
        /// <summary>
        /// The menu item's Tag holds the zero-based window index as a string ("0" to "2").
        /// </summary>
        private void Menu_OpenWatch_Click(object sender, RoutedEventArgs e)
        {
            int index = int.Parse(((MenuItem)sender).Tag.ToString());
            _WatchWnds[index].Connect(Axis, "", false);
            _WatchWnds[index].Show();
            _WatchWnds[index].IsOpen = true;
        }

        private void Menu_OpenLocalsWatch_Click(object sender, RoutedEventArgs e)
        {
            _LocalWatchWnd.Connect(Axis, "", false);
            _LocalWatchWnd.Show();
            _LocalWatchWnd.IsOpen = true;
            UpdateLocalsWatch();
        }

        /// <summary>
        /// Finds the function containing the current line of the open file and shows its arguments
        /// for the selected thread; it does nothing while the locals window is closed.
        /// </summary>
        private void UpdateLocalsWatch()
        {
            if (!_LocalWatchWnd.IsOpen)
                return;

            TaskInfo funcInfo = CompRes.GetFuncByFileAndLine(CTRL_Editor.OpenFile.NameWithExt, _CurrHL_LineIndex);
            _LocalWatchWnd.UpdateFunctionArgs(funcInfo, CTRL_Status.TargetThreadNum);
        }
        #endregion


        #region /* Options */
        /// <summary>
        /// Settings are copied from the project into the dialog and written back only when the user
        /// saves; UpdateIdeOptions then pushes them into the static autocomplete and compiler
        /// flags.
        /// </summary>
        private void Menu_Options_Click(object sender, RoutedEventArgs e)
        {
            var options = new OptionsDialog
            {
                AutocompleteEnabled = CTRL_Explorer.LoadedProject.AutocompleteEnabled,
                ExtendedAutocompleteInfo = CTRL_Explorer.LoadedProject.ExtendedAutocompleteInfo,
                WarnOnAllocatedDefinevarUse = CTRL_Explorer.LoadedProject.WarnOnAllocatedDefinevarUse,
                AllowRedefinition = CTRL_Explorer.LoadedProject.AllowRedefinition,
                AllowLowLevel = CTRL_Explorer.LoadedProject.AllowLowLevel
            };
            options.ShowDialog();

            if (!options.IsSaved)
                return;

            CTRL_Explorer.LoadedProject.AutocompleteEnabled = options.AutocompleteEnabled;
            CTRL_Explorer.LoadedProject.ExtendedAutocompleteInfo = options.ExtendedAutocompleteInfo;
            CTRL_Explorer.LoadedProject.WarnOnAllocatedDefinevarUse = options.WarnOnAllocatedDefinevarUse;
            CTRL_Explorer.LoadedProject.AllowRedefinition = options.AllowRedefinition;
            CTRL_Explorer.LoadedProject.AllowLowLevel = options.AllowLowLevel;

            UpdateIdeOptions();
        }

        /// <summary>
        /// Compiler and autocomplete options are static, so they must be re-applied whenever a
        /// project opens or options change.
        /// </summary>
        private void UpdateIdeOptions()
        {
            if (CTRL_Explorer.LoadedProject == null)
                return;
            IdeAutocompleteItem.AutocompleteEnabled = CTRL_Explorer.LoadedProject.AutocompleteEnabled;
            IdeAutocompleteItem.InfoTooltipEnabled = CTRL_Explorer.LoadedProject.ExtendedAutocompleteInfo;
            UplRunner.WarnOnAllocatedDefinevarUse = CTRL_Explorer.LoadedProject.WarnOnAllocatedDefinevarUse;
            UplRunner.AllowRedefinition = CTRL_Explorer.LoadedProject.AllowRedefinition;
            UplRunner.AllowLowLevelControlKeywords = CTRL_Explorer.LoadedProject.AllowLowLevel;
        }
        #endregion


        private void Menu_RebuildAutocomplete_Click(object sender, RoutedEventArgs e)
        {
            if (InDebugSession)
                return;
            CTRL_Editor.SaveAllFiles();
            RefreshAutocompleData();
            CTRL_InfoRegion.AddItem("Auto-complete data rebuilt", InfoRegion.ListItemType.Info, "", 0);
        }
        private void Menu_ClearAllBreakpoints_Click(object sender, RoutedEventArgs e)
        {
            CTRL_Editor.ClearAllBreakPoints();
        }
        /// <summary>
        /// Erase is offered only when the controller knows the ProgErase mnemonic, and only after
        /// explicit confirmation.
        /// </summary>
        private void Menu_EraseUserProg_Click(object sender, RoutedEventArgs e)
        {
            if (!CommAPIWrapper.MessagesContainer.AllMnemonicsHashLow.Contains("ProgErase".ToLower()))
            {
                ModalDialogHandler.Instance.Force(IdeStr, "Not supported by connected controller.\nPlease contact Cynevex for newer FW version.");
                return;
            }
            if (!ModalDialogHandler.Instance.Show(IdeStr, "Are you sure you wish to erase the User Program at the controller?", EDialogTheme.Warning, "Yes", "Cancel"))
                return;
            _SendProgErase.SendMessage(Axis, "ProgErase");
        }
        private void Menu_CompileAndCompare_Click(object sender, RoutedEventArgs e)
        {
            Compile(true, false, false);
        }

        /// <summary>
        /// Compare callback: the UI is re-enabled first. An empty header means no program is
        /// stored; otherwise the date-free checksum parsed from the controller header is compared
        /// with CompRes.BinChecksumNoD.
        /// </summary>
        private void GotProgInfo(string progInfo)
        {
            SetEnabledAndIDE_Focus(true);
            if (string.IsNullOrEmpty(progInfo))
            {
                ModalDialogHandler.Instance.Force(IdeStr, "Can't compare: No user program at the controller flash");
                return;
            }

            int ctrlChecksumNoDate = new HeaderParser(progInfo).GetChecksumNoDate();
            if (ctrlChecksumNoDate == CompRes.BinChecksumNoD)
                ModalDialogHandler.Instance.Force(IdeStr, "Comparison result: Identical.\nThe user program stored in the connected controller is identical (checksum comparison) to the project opened in the IDE.", EDialogTheme.Success);
            else
                ModalDialogHandler.Instance.Force(IdeStr, "Comparison result: Not identical.\nThe user program stored in the connected controller is different (checksum comparison) from the project opened in the IDE.");
        }


        #region /* Project Handling */

        /// <summary>
        /// Any open project must close first; a cancelled close aborts creating the new one.
        /// </summary>
        private void Menu_NewProject_Click(object sender, RoutedEventArgs e)
        {
            if (CTRL_Explorer.LoadedProject != null && !CloseProject())
                return;

            var proj = new CreateProjectItem(true);
            proj.ShowDialog();
            if (!string.IsNullOrEmpty(proj.SelectedPath))
                OpenProject(proj.SelectedPath, proj.TemplateScheme);
        }
        private void Menu_OpenProject_Click(object sender, RoutedEventArgs e)
        {
            if (!CTRL_Editor.IsCanDiscardChanges())
                return;
            var selected = BrowseDlgHelper.GetFileOpen("Project file|*.puj2", "IDE_UPL_Project_StartDirectory");
            if (!string.IsNullOrEmpty(selected))
                CloseAndTryOpenProject(selected);
        }

        private void Menu_CloseProject_Click(object sender, RoutedEventArgs e)
        {
            CloseProject();
        }
        /// <summary>
        /// Used by both Open and Recent; the new project opens only if the current one closed.
        /// </summary>
        private void CloseAndTryOpenProject(string projectPath)
        {
            if (CTRL_Explorer.LoadedProject == null || CloseProject())
                OpenProject(projectPath, CreateProjectItem.Templates.None);
        }

        /// <summary>
        /// Reopens the project named in settings, if its file still exists.
        /// </summary>
        private void OpenStartupProject()
        {
            var lastOpenedProject = SettingsHandler.Instance.GetSettingsDataSetDefaultOnFail("IDE_UPL_StartupProject", "");
            if (File.Exists(lastOpenedProject))
                OpenProject(lastOpenedProject, CreateProjectItem.Templates.None);
        }
        /// <summary>
        /// Only a successful explorer open proceeds. Options are applied before ProjectLoaded =
        /// true so the autocomplete rebuild triggered by that setter sees them, and
        /// _FirstProjectDebug arms the one-time watch restore.
        /// </summary>
        private void OpenProject(string projectPath, CreateProjectItem.Templates template)
        {
            if (!CTRL_Explorer.OpenProject(projectPath, template))
                return;
            AddRecent(projectPath);
            CTRL_Editor.TextZoom = CTRL_Explorer.LoadedProject.TextZoom;
            CTRL_Explorer.ReopenLastProjectFiles();
            UpdateIdeOptions();
            CTRL_InfoRegion.AddItemIfTextNotLast("New project opened, need compilation...");
            ProjectLoaded = true;
            _FirstProjectDebug = true;
        }
        /// <summary>
        /// The open-file list is captured before the tabs close, so the explorer can save it with
        /// the project. A cancelled close returns false and leaves everything loaded.
        /// </summary>
        private bool CloseProject()
        {
            List<string> files;
            string active;
            GetOpenFiles(out files, out active);
            if (!CTRL_Editor.CloseAllFiles())
                return false;
            InDebugSession = false;
            CTRL_InfoRegion.Clear();
            CTRL_Explorer.CloseProject(files, active, CTRL_Editor.TextZoom);
            foreach (var wnd in _WatchWnds)
                wnd.Clear();
            ProjectLoaded = false;

            return true;
        }
        #endregion


        /// <summary>
        /// Function keys arrive from the editor as Windows Forms keys and are mapped to WPF keys
        /// for HandleDebugShortcuts. F1–F4 all raise KillAllRequested, F6 rebuilds autocomplete,
        /// and F9 is ignored.
        /// </summary>
        private void ShortcutPressedEvent(System.Windows.Forms.Keys key)
        {
            switch (key)
            {
                case System.Windows.Forms.Keys.F1:
                case System.Windows.Forms.Keys.F2:
                case System.Windows.Forms.Keys.F3:
                case System.Windows.Forms.Keys.F4:
                    KillAllRequested?.Invoke(); break;
                case System.Windows.Forms.Keys.F5:
                    HandleDebugShortcuts(Key.F5); break;
                case System.Windows.Forms.Keys.F6:
                    Menu_RebuildAutocomplete_Click(null, null); break;
                case System.Windows.Forms.Keys.F7:
                    HandleDebugShortcuts(Key.F7); break;
                case System.Windows.Forms.Keys.F8:
                    HandleDebugShortcuts(Key.F8); break;
                case System.Windows.Forms.Keys.F9:
                    break;
                case System.Windows.Forms.Keys.F10:
                    HandleDebugShortcuts(Key.F10); break;
                case System.Windows.Forms.Keys.F11:
                    HandleDebugShortcuts(Key.F11); break;
                case System.Windows.Forms.Keys.F12:
                    HandleDebugShortcuts(Key.F12); break;
            }
        }
    }

    public partial class IdeControl : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised for every bindable property so the XAML bindings update.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
