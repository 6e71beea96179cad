/*
 * Edits a homing sequence held as a list of HomingStep objects that always ends with a trailing
 * step of type 0, and mirrors that list into LBOX_Steps as rebuilt ListBoxItems with context
 * menus. Each step maps to a block of ten HomingDef indexes: HomingDef[idx*10+1] holds its type
 * and the following indexes hold its parameters. RefreshAll reads the steps back one at a time
 * through a chain of asynchronous callbacks that share _CurrUL_StepIdx and _CurrUL_StepType.
 * ApplyAll and Save As write the list out as "name=value" commands, and Load rebuilds the list
 * from a parameters file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SyvaZo.Services;
using GeneralComms;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls;

namespace ToolsLib.Homing
{
    public partial class HomingFlexible : UserControl, INotifyPropertyChanged
    {
        public Action UploadEndedEvent { get; set; }
        public Action DownloadEndedEvent { get; set; }
        public Action<string> ErrorEvent { get; set; }
        /// <summary>
        /// True when a list edit has set the control's own flag or any step reports its own unsaved
        /// change; a download or a finished upload clears the control's flag.
        /// </summary>
        public bool IsDataChanged => _IsDataChanged || HomingSteps.Any(d => d.IsDataChanged);
        private bool _IsDataChanged;

        public string Axis { get; set; }

        /// <summary>
        /// Index into HomingSteps of the step shown for editing; -1 means none. Setting it swaps
        /// the step into CC_SelectedStep and relabels it one-based, so 2 shows "Step 3
        /// Definitions".
        /// </summary>
        public int SelectedStepIdx
        {
            get { return _SelectedStepIdx; }
            set
            {
                _SelectedStepIdx = value;
                OnPropertyChanged("SelectedStepIdx");
                if (value < 0)
                {
                    CC_SelectedStep.Content = null;
                    LBL_SelectedStep.Content = "no step selected...";
                }
                else
                {
                    CC_SelectedStep.Content = HomingSteps[value];
                    LBL_SelectedStep.Content = $"Step {value + 1} Definitions";
                }
            }
        }
        private int _SelectedStepIdx;

        public bool CtrlsEnabled { get { return _CtrlsEnabled; } set { _CtrlsEnabled = value; OnPropertyChanged("CtrlsEnabled"); } }
        public bool IsOfflineMode { get { return _IsOfflineMode; } set { _IsOfflineMode = value; OnPropertyChanged("IsOfflineMode"); } }
        private bool _CtrlsEnabled;
        private bool _IsOfflineMode;

        /// <summary>
        /// Caps the number of entries, the trailing type-0 step included, for inserts from the
        /// menu; it also caps how many step blocks Refresh and Load read.
        /// </summary>
        public int MaxNumOfSteps { get; set; } = 15;
        private List<HomingStep> HomingSteps { get; } = new List<HomingStep>();

        public TextBox TBOX_HomingStep => CTRL_HomingCtrl.TBOX_HomingStep;
        public Button BTN_ApplyAll => CTRL_HomingCtrl.BTN_ApplyAll;
        public Button BTN_RefreshAll => CTRL_HomingCtrl.BTN_RefreshAll;
        public Button BTN_StartHoming => CTRL_HomingCtrl.BTN_StartHoming;
        public Button BTN_CancelHoming => CTRL_HomingCtrl.BTN_CancelHoming;
        public Button BTN_QuickPerformHome => CTRL_HomingCtrl.BTN_QuickPerformHome;

        /// <summary>
        /// Each sender has its own completion handler, wired in the constructor: download,
        /// step-parameter upload, step-type query and the master identity query for lock sources.
        /// </summary>
        private readonly BulkSender _Downloader = new BulkSender(true);
        private readonly BulkSender _StepUploader = new BulkSender(true);
        private readonly APISendWrapper _GetStepType = new APISendWrapper(true);
        private readonly BulkSender _GetMasterStuff = new BulkSender(true);


        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public HomingFlexible()
        {
            InitializeComponent();
            DataContext = this;

            _GetStepType.ErrorEvent += (sender, args) => ErrorEvent?.Invoke(args.Message);
            _GetStepType.ServiceEndedEvent += GotStepType;
            _StepUploader.OnDone += GotStepParams;
            _Downloader.OnDone += OnDownloaded;
            _GetMasterStuff.OnDone += GotMasterStuff;

            // Seeds the list with the trailing type-0 step. Every insert goes before it, and the
            // menus never remove or move it.
            HomingStep idleStep = new HomingStep();
            idleStep.SetStepType(0);
            HomingSteps.Add(idleStep);
            LBOX_Steps.ItemsSource = BuildHomingStepsStrs();
            SelectedStepIdx = 0;
        }

        /// <summary>
        /// Enables the controls in both modes; in offline mode the sampling rate is taken from
        /// SITB_SamplingRate instead of from the controller.
        /// </summary>
        public void SetOfflineMode(bool isOffline)
        {
            IsOfflineMode = isOffline;
            CtrlsEnabled = true;
        }


        /// <summary>
        /// Takes the raw controller strings. Any homingOnStr other than "0" counts as homing in
        /// progress, which locks the editing controls.
        /// </summary>
        public void SetHomingStatus(string homingOnStr, string homingStatStr, string homingStepStr)
        {
            bool isHomingInProgress = homingOnStr != "0";
            CTRL_HomingCtrl.SetIsInProgress(isHomingInProgress);
            CtrlsEnabled = !isHomingInProgress;

            TBOX_HomingStep.Foreground = Commons.CLR_Blue;
            TBOX_HomingStep.Text = homingStepStr;
            NumbersHelper.TryParseDisplayInt(homingStepStr, out int userStep);
            NumbersHelper.TryParseDisplayInt(homingStatStr, out int stepStatus);
            // The running step's highlight is green at status 100, the action color when negative,
            // and light blue otherwise.
            SolidColorBrush fg = stepStatus == 100 ? Brushes.LightGreen : stepStatus < 0 ? Commons.CLR_ActionBtn : Brushes.LightBlue;  // used for current step highlight

            // The casts hold because BuildHomingStepsStrs always fills ItemsSource with
            // ListBoxItems. homingStepStr is one-based: "3" highlights the item at index 2, and 0
            // clears every highlight.
            for (int idx = 0; idx < LBOX_Steps.Items.Count; idx++)
            {
                ((ListBoxItem)LBOX_Steps.Items[idx]).Background = userStep == 0 || idx + 1 != userStep ? Brushes.Transparent : fg;
            }

            // A status that cannot be parsed is shown with the locale's Unresolved prefix in dark
            // red.
            if (!NumbersHelper.TryParseDisplayInt(homingStatStr, out int iStat))
            {
                HomingStatus = LocaleProvider.Instance.Unresolved + ": " + homingStatStr;
                HomingStatusFg = Commons.CLR_RedDark;
            }
            else
            {
                string strStatus = SyvaZo.Services.ParamInfo.ParametersInfoDB.Instance.TryResolveValue("HomingStat", iStat).Get(false);
                // 0 and 100 show the resolved HomingStat name in green. A positive value puts its
                // number into the localized in-process text at "###". A negative value shows "ERR"
                // with the code and name, and also turns the step box red.
                if (iStat == 0 || iStat == 100)
                {
                    HomingStatus = strStatus;
                    HomingStatusFg = Commons.CLR_GreenDark;
                }
                else if (iStat > 0)
                {
                    string strInProcess = LocaleProvider.Instance.GetString("HomingStat_InProcess");
                    HomingStatus = strInProcess.Replace("###", iStat.ToString());
                    HomingStatusFg = Commons.CLR_Blue;  // in progress
                }
                else if (iStat < 0)
                {
                    TBOX_HomingStep.Foreground = Commons.CLR_RedDark;
                    HomingStatusFg = Commons.CLR_RedDark;
                    HomingStatus = "ERR" + " " + iStat + ": " + strStatus;
                }
            }
        }
        private SolidColorBrush HomingStatusFg { set { CTRL_HomingCtrl.TBOX_HomingStatus.Foreground = value; } }
        private string HomingStatus { set { CTRL_HomingCtrl.TBOX_HomingStatus.Text = value; } }

        /// <summary>
        /// Clears the list down to its trailing step and starts the upload chain at step 0. The
        /// chain ends in UploadEnded when a step of type 0 is read or MaxNumOfSteps steps have been
        /// read.
        /// </summary>
        public void RefreshAll()
        {
            RemoveAllSteps();

            _CurrUL_StepIdx = 0;
            SendNextStepTypeQuery();
        }

        /// <summary>
        /// Validation and command-building failures still raise DownloadEndedEvent, so callers
        /// waiting on it are released. A failed send reports through ErrorEvent instead.
        /// </summary>
        public void ApplyAll(bool isHomingOn)
        {
            if (!AreStepsValid())
            {
                DownloadEndedEvent?.Invoke();
                return;
            }

            List<string> paramsCmds;
            try
            {
                // Commands come back without an axis, so each one is prefixed here. With
                // throwOnUnsupported set, a step that cannot produce its commands throws, and the
                // message is shown.
                paramsCmds = GetAllStepsParams(true).Select(d => Axis + d).ToList();
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(HomingControl.ToolNameL, ex.Message, EDialogTheme.Standard);
                DownloadEndedEvent?.Invoke();
                return;
            }

            // Appending HomingOn=1 as the last command starts homing only after every step
            // definition has been sent.
            if (isHomingOn)
                paramsCmds.Add(Axis + "HomingOn=1");
            _Downloader.Send(paramsCmds);
        }

        private void OnDownloaded(List<SyvaZoEventArgs> results, string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                ErrorEvent?.Invoke(error);
                return;
            }

            // Dispatcher.Invoke runs the per-step flag reset on the control's UI thread, which
            // owns the step objects.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                foreach (var step in HomingSteps)
                    step.ClearChangedStatus();
            }));

            _IsDataChanged = false;
            DownloadEndedEvent?.Invoke();
        }


        #region Refresh

        /// <summary>
        /// Shared state for the upload chain: the step block being read and the type its query
        /// returned, which GotStepParams later uses to build the step.
        /// </summary>
        private int _CurrUL_StepIdx;
        private int _CurrUL_StepType;

        private void SendNextStepTypeQuery()
        {
            // Step 0 reads HomingDef[1], step 2 reads HomingDef[21].
            _GetStepType.SendMessage(Axis, $"HomingDef[{_CurrUL_StepIdx * 10 + 1}]");
        }

        private void GotStepType(object s, SyvaZoEventArgs e)
        {
            // Rejects replies that are not integers or fall outside HomingStep.StepTypes, which
            // stops the chain.
            if (!int.TryParse(e.MsgReceived, out _CurrUL_StepType) || _CurrUL_StepType < 0 || _CurrUL_StepType >= HomingStep.StepTypes.Count)
            {
                ErrorEvent?.Invoke("Failed parsing controller reply: " + e.MsgReceived);
                return;
            }

            // The first unassigned step ends the upload, so steps placed after an empty block are
            // never read.
            if (_CurrUL_StepType == 0)    // unassigned step
            {
                UploadEnded();
                return;
            }

            List<string> paramsToQuery = new List<string>();
            int numOfParams = HomingStep.GetNumOfStepParamsNoTimeout(_CurrUL_StepType);
            // -1 from GetNumOfStepParamsNoTimeout leaves the query list empty. Otherwise one extra
            // index is read for the reserved parameter. For example, a type with 3 parameters at
            // step 1 queries HomingDef[12] through HomingDef[15].
            if (numOfParams != -1)
            {
                numOfParams++;    // always query also the reserved parameter
                for (int idx = 0; idx < numOfParams; idx++)
                    paramsToQuery.Add($"{Axis}HomingDef[{_CurrUL_StepIdx * 10 + 2 + idx}]");
            }

            _StepUploader.Send(paramsToQuery);
        }

        private void GotStepParams(List<SyvaZoEventArgs> results, string error)
        {
            if (!string.IsNullOrEmpty(error))
            {
                ErrorEvent?.Invoke(error);
                return;
            }

            // Replies are padded with zeros up to eight values, the same count ReadStep collects
            // from a file, so SetStepByParams always receives at least eight.
            List<int> stepParams = results.Select(d => int.Parse(d.MsgReceived)).ToList();
            // always add 8 params
            for (int idx = stepParams.Count; idx < 8; idx++)
                stepParams.Add(0);

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                InsertNewStep(_CurrUL_StepType, stepParams, true);
            }));

            // The index moves forward only after the step has been inserted. Each insert lands
            // before the trailing step, so steps keep the controller's order.
            _CurrUL_StepIdx++;
            if (_CurrUL_StepIdx == MaxNumOfSteps)   // all steps have been uploaded
            {
                UploadEnded();
                return;
            }

            // get step type for next step
            SendNextStepTypeQuery();
        }

        /// <summary>
        /// _IsDataChanged is cleared because the list now matches the controller. Selecting index 0
        /// runs on the UI thread, since the setter touches controls.
        /// </summary>
        private void UploadEnded()
        {
            UploadEndedEvent?.Invoke();
            _IsDataChanged = false;

            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                SelectedStepIdx = 0;
            }));
        }
        #endregion

        #region Load/Save
        /// <summary>
        /// Reads the sampling rate once so every step converts its values with the same rate. Each
        /// step gets its list position so it writes into its own HomingDef block.
        /// </summary>
        private List<string> GetAllStepsParams(bool throwOnUnsupported)
        {
            int samplingRate = SamplingRate;
            var commands = new List<string>();
            for (int idx = 0; idx < HomingSteps.Count; idx++)
            {
                var stepCmds = HomingSteps[idx].GetCommandsList(idx, samplingRate, throwOnUnsupported);
                commands.AddRange(stepCmds);
            }
            return commands;
        }



        /// <summary>
        /// A list holding only the trailing step has nothing to overwrite, so no confirmation is
        /// asked.
        /// </summary>
        private bool ApproveChangeAll()
        {
            if (HomingSteps.Count < 2)
                return true;

            return ModalDialogHandler.Instance.Show(HomingControl.ToolNameL, "This action will overwrite all Homing sequence and parameters definitions.\nContinue?", EDialogTheme.Standard, "Yes", "No");
        }

        private void BTN_LoadPredefined_OnClick(object sender, RoutedEventArgs e)
        {
            // The rate check comes first because loaded steps are converted with SamplingRate as
            // they are inserted.
            if (!IsSamplingRateValid() || !ApproveChangeAll())
                return;

            SelectFileDialog dlg = new SelectFileDialog()
            {
                Title = "Predefined Homing Sequences",
                Owner = Application.Current.MainWindow,
                Top = Application.Current.MainWindow.Top + 392,
                Left = Application.Current.MainWindow.Left + 258
            };
            dlg.InitSourceFolder(@"PCSuiteData\PredefinedHomingSequences", ".hpre");
            dlg.ShowDialog();
            if (dlg.SelectedFile != null)
                LoadFile(dlg.SelectedFile.FilePath);
        }

        private void BTN_Load_OnClick(object sender, RoutedEventArgs e)
        {
            if (!IsSamplingRateValid() || !ApproveChangeAll())
                return;

            string fileName = BrowseDlgHelper.GetFileOpen("Homing file|*.hseq", "Homing_Browse_StartDirectory");
            if (!string.IsNullOrEmpty(fileName))
                LoadFile(fileName);
        }

        private bool IsSamplingRateValid()
        {
            // Only offline mode needs a typed rate; online the rate comes from the controller
            // identity.
            if (_IsOfflineMode && (!SITB_SamplingRate.IsValid || SITB_SamplingRate.Value == 0))
            {
                ModalDialogHandler.Instance.Force(HomingControl.ToolNameL, "Please enter a valid Sampling Rate value.", EDialogTheme.Standard);
                return false;
            }
            return true;
        }

        private void LoadFile(string fileName)
        {
            List<string> allParams;
            ParametersFileReader reader = new ParametersFileReader();
            try
            {
                // Offline files are read under axis "A", online under the control's Axis.
                string axisToRead = IsOfflineMode ? "A" : Axis;
                allParams = reader.ReadAllParameters(fileName, axisToRead, true, null);
            }
            catch (Exception ex)
            {
                ModalDialogHandler.Instance.Show(HomingControl.ToolNameL, ex.Message, EDialogTheme.Standard);
                return;
            }

            List<string> homingParams = allParams.Where(d => d.Contains("HomingDef")).ToList();
            if (homingParams.Count == 0)
            {
                ModalDialogHandler.Instance.Show(HomingControl.ToolNameL, "No Homing parameters in the parameters file", EDialogTheme.Standard);
                return;
            }
            // The old steps are removed only once the file is known to contain HomingDef lines, so
            // a failed or empty read leaves the list as it was.
            RemoveAllSteps();

            // Reading stops at the first step whose type line or any of whose parameter lines is
            // missing. Steps read before that point stay in the list.
            for (int stepIdx = 0; stepIdx < MaxNumOfSteps; stepIdx++)
            {
                if (!ReadStep(homingParams, stepIdx))
                    return;
            }
        }

        private bool ReadStep(List<string> homingParams, int stepIdx)
        {
            int stepTypeIdx = 10 * stepIdx + 1;
            // The closing bracket in the prefix keeps HomingDef[1] from matching HomingDef[11].
            // Step 2 reads its type from HomingDef[21] and its parameters from HomingDef[22] to
            // HomingDef[29].
            string line = homingParams.FirstOrDefault(d => d.StartsWith($"HomingDef[{stepTypeIdx}]"));
            if (line == null)
                return false;

            int stepType = GetValueFromParameter(line);
            // Unlike the controller upload, a type-0 block is skipped and reading goes on with the
            // next block.
            if (stepType == 0)    // step is not defined
                return true;

            List<int> stepParams = new List<int>();
            for (int parIdx = 1; parIdx <= 8; parIdx++)
            {
                line = homingParams.FirstOrDefault(d => d.StartsWith($"HomingDef[{stepTypeIdx + parIdx}]"));
                if (line == null)
                    return false;
                stepParams.Add(GetValueFromParameter(line));
            }

            InsertNewStep(stepType, stepParams, false);
            return true;
        }

        /// <summary>
        /// Returns the integer after the first '=': "HomingDef[21]=5" gives 5. Text that does not
        /// parse gives 0, which ReadStep treats as an undefined step.
        /// </summary>
        private int GetValueFromParameter(string parameter)
        {
            int idx = parameter.IndexOf('=');
            int.TryParse(parameter.Substring(idx + 1), out idx);
            return idx;
        }

        private void BTN_SaveAs_OnClick(object sender, RoutedEventArgs e)
        {
            // Steps that cannot produce their commands are tolerated here (throwOnUnsupported
            // false), unlike in ApplyAll. Each command is split into its name and integer value
            // for the writer.
            if (!IsSamplingRateValid() || !AreStepsValid())
                return;

            string fileName = BrowseDlgHelper.GetFileSave("Homing file|*.hseq", "Homing_Browse_StartDirectory");
            if (string.IsNullOrEmpty(fileName))
                return;

            ParametersFileWriter writer = new ParametersFileWriter("Homing Parameters", fileName);
            foreach (string command in GetAllStepsParams(false))
            {
                string[] commandAndValue = command.Split('=');
                writer.AddParameter(commandAndValue[0], int.Parse(commandAndValue[1]));
            }

            string errText = writer.WriteFile();
            if (!string.IsNullOrEmpty(errText))
                ModalDialogHandler.Instance.Show(HomingControl.ToolNameL, errText, EDialogTheme.Standard);
        }
        #endregion

        #region Steps List

        /// <summary>
        /// Inserts just before the trailing step, so uploaded and loaded steps are appended in
        /// order. isClearChangedStatus marks steps read from the controller as unchanged.
        /// </summary>
        private void InsertNewStep(int stepType, List<int> paramsList, bool isClearChangedStatus)
        {
            HomingStep newStep = new HomingStep();
            newStep.SetStepByParams(stepType, paramsList, isClearChangedStatus, SamplingRate);
            InitAndInsert(newStep, HomingSteps.Count - 1);
        }


        /// <summary>
        /// The count check includes the trailing step. New steps start as type 1, and the edit
        /// marks the list as changed.
        /// </summary>
        private void InsertNewDefaultStep(int insertIndex)
        {
            if (HomingSteps.Count == MaxNumOfSteps)
                return;

            HomingStep newStep = new HomingStep();
            newStep.SetStepType(1);
            InitAndInsert(newStep, insertIndex);
            _IsDataChanged = true;
        }

        /// <summary>
        /// Subscribes before insertion so a type change refreshes the list text and the step's
        /// lock-source request reaches ShowLockSources.
        /// </summary>
        private void InitAndInsert(HomingStep newStep, int idx)
        {
            newStep.StepTypeChangedEvent += RefreshStepsStrings;
            newStep.OnShowLockSources += ShowLockSources;
            InsertStepAndUpdate(idx, newStep);
        }


        private void RemoveSelected()
        {
            if (SelectedStepIdx < 0)
                return;

            // After removal the selection stays at the same index, which now holds the following
            // step. For example, removing index 2 of 5 entries selects the former fourth entry. It
            // falls back to the new last index, or to -1 when the list is empty.
            int replacementIdx = SelectedStepIdx;
            HomingSteps.RemoveAt(replacementIdx);
            LBOX_Steps.ItemsSource = BuildHomingStepsStrs();

            if (HomingSteps.Count == 0)
                SelectedStepIdx = -1;
            else
                if (replacementIdx == 0)
                SelectedStepIdx = 0;
            else
                    if (replacementIdx == HomingSteps.Count)
                SelectedStepIdx = HomingSteps.Count - 1;
            else
                SelectedStepIdx = replacementIdx;

            _IsDataChanged = true;
        }

        private void MoveUpSelected()
        {
            // The first entry cannot move up. The step is reinserted one place earlier and stays
            // selected.
            if (SelectedStepIdx <= 0)
                return;

            int oldIdx = SelectedStepIdx;
            int newIdx = oldIdx - 1;

            HomingStep hmStep = HomingSteps[SelectedStepIdx];

            HomingSteps.RemoveAt(oldIdx);
            InsertStepAndUpdate(newIdx, hmStep);

            _IsDataChanged = true;
        }

        private void MoveDownSelected()
        {
            // Blocks the last real step and the trailing step, so nothing moves past the trailing
            // step. With 5 entries, index 2 is the lowest that can move down.
            if (SelectedStepIdx < 0 || SelectedStepIdx >= HomingSteps.Count - 2)
                return;

            int oldIdx = SelectedStepIdx;
            int newIdx = oldIdx + 1;

            HomingStep hmStep = HomingSteps[SelectedStepIdx];

            HomingSteps.RemoveAt(oldIdx);
            InsertStepAndUpdate(newIdx, hmStep);

            _IsDataChanged = true;
        }


        private void RefreshStepsStrings()
        {
            // Rebuilding the items can change a step's text. Assigning the saved index again
            // re-runs the setter so the label and the presenter are refreshed.
            int iTemp = SelectedStepIdx;
            LBOX_Steps.ItemsSource = BuildHomingStepsStrs();
            SelectedStepIdx = iTemp;
        }


        private void ShowLockSources()
        {
            if (!SyvaZo.CommAPIWrapper.Instance.IsConnected)
            {
                ModalDialogHandler.Instance.Force(HomingControl.ToolNameL, "Disconnected: Can't display Lock Sources information!", EDialogTheme.Standard);
                return;
            }

            // A controller that is not the master lists its sources locally and synchronously.
            // Through the master, the remote unit's identity must be queried first.
            if (!SyvaZo.CommAPIWrapper.IdentityContainer.IsCiMaster)   // connected to CI controller
            {
                var items = GetLockSource.GetControllerItemsNoUnknown(out _);
                string msg = GetLockSource.GetFormattedItems(items);
                ModalDialogHandler.Instance.Force(HomingControl.ToolNameL, "Available Sources for connected Controller:\n\n" + msg, EDialogTheme.Default);
                return;
            }
            // else, connected to master
            if (!StatusesLib.CiInfoHandler.Instance.IsPortConnected(Axis[0]))
            {
                ModalDialogHandler.Instance.Force(HomingControl.ToolNameL, "Remote Unit disconnected: Can't display Lock Sources information!", EDialogTheme.Standard);
                return;
            }

            // The control stays disabled until GotMasterStuff re-enables it, whether or not the
            // query succeeded.
            IsEnabled = false;
            _GetMasterStuff.Send(new List<string> { Axis + "CiDeviceType", Axis + "CiIdentity[15]", Axis + "CiIdentity[16]", Axis + "CiIdentity[17]" });
        }

        private void GotMasterStuff(List<SyvaZoEventArgs> results, string state)
        {
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => { IsEnabled = true; }));

            // A failed query returns quietly after re-enabling the control.
            if (!string.IsNullOrEmpty(state))
                return;

            StatusesLib.CiCommons.GetTypeSubType(int.Parse(results[0].MsgReceived), out int type, out int subType);
            Version iden = null;
            // A version is built from the three CiIdentity values only for device type 1 with
            // subtype 336. Every other device passes null to GetMasterItemsNoUnknown.
            if (type == 1 && subType == 336)
                iden = new Version(results[1].MsgReceived + "." + results[2].MsgReceived + "." + results[3].MsgReceived);

            string fullMsg = "";
            // The item list is built through the dispatcher, and the dialog is shown after it
            // returns.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                var items = GetLockSource.GetMasterItemsNoUnknown(iden, out _);
                fullMsg = GetLockSource.GetFormattedItems(items);
            }));
            ModalDialogHandler.Instance.Force(HomingControl.ToolNameL, "Available Sources for connected Master:\n\n" + fullMsg, EDialogTheme.Default);
        }

        /// <summary>
        /// Every list change ends here or rebuilds ItemsSource itself, so the ListBox always
        /// matches HomingSteps and the inserted step becomes the selected one.
        /// </summary>
        private void InsertStepAndUpdate(int index, HomingStep step)
        {
            HomingSteps.Insert(index, step);
            LBOX_Steps.ItemsSource = BuildHomingStepsStrs();
            SelectedStepIdx = index;
        }

        /// <summary>
        /// Builds new ListBoxItems on every call, so highlights set by SetHomingStatus are lost
        /// until the next status update. The menu handlers act on SelectedStepIdx at click time,
        /// not on the index of the item that was clicked.
        /// </summary>
        private List<ListBoxItem> BuildHomingStepsStrs()
        {
            List<ListBoxItem> lb_items = new List<ListBoxItem>();

            for (int idx = 0; idx < HomingSteps.Count; idx++)
            {
                ContextMenu cm = new ContextMenu();
                // The trailing step's menu offers only inserting before it and clearing the list.
                // This is what keeps it from being removed or moved.
                if (idx == HomingSteps.Count - 1)
                {
                    MenuItem item = new MenuItem { Header = "Add new step Before this" };
                    item.Click += (sender, args) => InsertNewDefaultStep(SelectedStepIdx);
                    cm.Items.Add(item);

                    cm.Items.Add(new Separator());

                    item = new MenuItem { Header = "Remove all steps" };
                    item.Click += (sender, args) => { if (ApproveChangeAll()) RemoveAllSteps(); };
                    cm.Items.Add(item);
                }
                else
                {
                    MenuItem item = new MenuItem { Header = "Add new step Before this" };
                    item.Click += (sender, args) => InsertNewDefaultStep(SelectedStepIdx);
                    cm.Items.Add(item);

                    item = new MenuItem { Header = "Add new step After this" };
                    item.Click += (sender, args) => InsertNewDefaultStep(SelectedStepIdx + 1);
                    cm.Items.Add(item);

                    cm.Items.Add(new Separator());

                    item = new MenuItem { Header = "Remove step" };
                    item.Click += (sender, args) => RemoveSelected();
                    cm.Items.Add(item);

                    item = new MenuItem { Header = "Remove all steps" };
                    item.Click += (sender, args) => { if (ApproveChangeAll()) RemoveAllSteps(); };
                    cm.Items.Add(item);

                    cm.Items.Add(new Separator());

                    item = new MenuItem { Header = "Move step Up" };
                    item.Click += (sender, args) => MoveUpSelected();
                    cm.Items.Add(item);

                    item = new MenuItem { Header = "Move step Down" };
                    item.Click += (sender, args) => MoveDownSelected();
                    cm.Items.Add(item);
                }

                TextBlock tb = new TextBlock { Text = $"{idx + 1} - {HomingSteps[idx].StepTypeStr}", ToolTip = "Use right click mouse button to edit this list" };
                lb_items.Add(new ListBoxItem { Content = tb, ContextMenu = cm });
            }
            return lb_items;
        }

        /// <summary>
        /// Keeps removing index 0 until only the trailing entry is left; the count is captured once
        /// before the loop. With 4 entries, three removals run, and each one marks the list as
        /// changed.
        /// </summary>
        private void RemoveAllSteps()
        {
            SelectedStepIdx = 0;
            for (int iCount = HomingSteps.Count - 1, iRemoved = 0; iRemoved < iCount; iRemoved++)
            {
                RemoveSelected();
            }
        }

        /// <summary>
        /// Collects the type names of the steps that fail IsStepValid into a comma-separated list,
        /// trims the final ", ", and shows them in one dialog.
        /// </summary>
        private bool AreStepsValid()
        {
            string strInvalid = "";
            foreach (HomingStep step in HomingSteps.Where(d => !d.IsStepValid()))
            {
                strInvalid = strInvalid + step.StepTypeStr + ", ";
            }
            strInvalid = strInvalid.TrimEnd(' ').TrimEnd(',');

            if (string.IsNullOrEmpty(strInvalid))
                return true;

            ModalDialogHandler.Instance.Show(HomingControl.ToolNameL, "Invalid parameters at steps:\n" + strInvalid, EDialogTheme.Standard);
            return false;
        }
        #endregion

        /// <summary>
        /// Offline, the rate typed in SITB_SamplingRate; online, the controller's current loop
        /// sample rate.
        /// </summary>
        private int SamplingRate => (IsOfflineMode) ? SITB_SamplingRate.Value : SyvaZo.CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
    }
}
