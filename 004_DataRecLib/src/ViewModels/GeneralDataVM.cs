/*
 * View model for the data-recording setup: it builds six chart view models over GeneralDataM's
 * chart models and keeps track of which chart has focus. It also creates command objects that call
 * back into its own methods. Add, update and remove use the shared ChartsParameterSelectionM
 * selection: add targets a chart index, while update and remove act on the focused chart. Settings
 * load and save, and reference-file browsing, show a file dialog and then hand the result to
 * GeneralDataM. Each chart reports focus through ChartGotFocus, which highlights that chart's
 * border and makes it the target for later updates.
 */
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using DataRecLib.Commands;
using DataRecLib.Models;
using GeneralServices;
using PCSuiteCommons;
using PCSuiteControls.ParameterSelection;

namespace DataRecLib.ViewModels
{
    internal class GeneralDataVM
    {
        /// <summary>
        /// The constructor indexes GeneralDataM.DataRecChartMs and AdvancedTriggersModel.Triggers
        /// directly, so those collections must hold at least these many items.
        /// </summary>
        private const int NumOfCharts = 6;
        private const int NumOfTriggers = 3;

        /// <summary>
        /// Starts at chart 0, so CanUpdate, CanRemove, Update and Remove have a target before any
        /// chart has reported focus.
        /// </summary>
        private DataRecVectorsChartViewModel _FocusedChartVM;
        private const string SettingsFileFilter = "Settings file|*.ars";

        #region Public Properties

        public GeneralDataM GeneralDataM { get; }

        public List<DataRecVectorsChartViewModel> DataRecChartVMs { get; } = new List<DataRecVectorsChartViewModel>();

        public ParameterSelectionVM ChartsParameterSelectionVM { get; }


        public ICommand AddToChartCommand { get; }

        public ICommand UpdateCommand { get; }

        public ICommand RemoveCommand { get; }

        public ICommand SetToCurrAxisCommand { get; }

        public ICommand BrowseForReferenceCommand { get; }

        public ICommand LoadFromXMLCommand { get; }

        public ICommand LoadDefaultsCommand { get; }

        public ICommand SaveAsToXMLCommand { get; }

        public ICommand ReadFromControllerCommand { get; }

        public ICommand TriggerDataViewLoaded { get; }

        public ICommand ApplyBuiltInCommand { get; }

        public ICommand SetReferenceToCurrentCommand { get; }

        public ICommand AdvancedTriggersBtnCommand { get; }


        #endregion //Public Properties

        #region [c]-tor

        public GeneralDataVM(GeneralDataM generalDataM)
        {
            GeneralDataM = generalDataM;

            for (int i = 0; i < NumOfCharts; i++)
            {
                // Each handler captures its own copy of the index. The shared loop variable ends
                // at 6, so capturing it directly would make every chart call ChartGotFocus(6).
                int tmp = i;
                DataRecChartVMs.Add(new DataRecVectorsChartViewModel(GeneralDataM.DataRecChartMs[i]));
                DataRecChartVMs[i].ChartGotFocus += () => ChartGotFocus(tmp);
            }

            _FocusedChartVM = DataRecChartVMs[0];

            ChartsParameterSelectionVM = new ParameterSelectionVM(GeneralDataM.ChartsParameterSelectionM);

            AddToChartCommand = new DataRecMainAddCommand(this);
            UpdateCommand = new DataRecMainUpdateCommand(this);
            RemoveCommand = new DataRecMainRemoveCommand(this);
            SetToCurrAxisCommand = new DataRecMainSetToCurrAxisCommand(this);
            LoadFromXMLCommand = new DataRecMainLoadCommand(this);
            LoadDefaultsCommand = new DataRecMainLoadDefaultsCommand(this);
            SaveAsToXMLCommand = new DataRecMainSaveAsCommand(this);
            ReadFromControllerCommand = new DataRecMainReadFromControllerCommand(this);
            TriggerDataViewLoaded = new TriggerDataViewLoadedCommand(this);
            ApplyBuiltInCommand = new TriggerApplyBuiltInCommand(this);
            BrowseForReferenceCommand = new DataRecMainBrowseReferenceCommand(this);
            SetReferenceToCurrentCommand = new ReferenceSetToCurrentCommand(this);

            // Triggers are numbered from 1 for the suggest commands, so indexes 0 to 2 become
            // trigger numbers 1 to 3.
            for (int i = 0; i < NumOfTriggers; i++)
                GeneralDataM.AdvancedTriggersModel.Triggers[i].SuggestTriggerCommand = new TriggerSuggestCommand(this, i + 1);

            AdvancedTriggersBtnCommand = new AdvancedTriggersBtnCommand(generalDataM);
        }

        #endregion //[c]-tor

        private void ChartGotFocus(int idx)
        {
            for (int i = 0; i < NumOfCharts; i++)
            {
                // Only the focused chart gets the CLR_MainTop brush; all the others become
                // transparent.
                DataRecChartVMs[i].DataRecVectorChartM.ControlBrushColor = i == idx ? Commons.CLR_MainTop : Colors.Transparent;
            }

            _FocusedChartVM = DataRecChartVMs[idx];
            _FocusedChartVM.DataRecVectorChartM.SelectedVectorIdx = _FocusedChartVM.DataRecVectorChartM.SelectedVectorIdx;    // Forces a re-selection.
        }

        /// <summary>
        /// Builds a vector from the selection's display axis, mnemonic and array index. Focus moves
        /// to the target chart only when that chart's AddVector returns true.
        /// </summary>
        public void AddVector(int chartIdx)
        {
            var parameterSelectionM = GeneralDataM.ChartsParameterSelectionM;
            var dataRecVectorM = new DataRecVectorM(
                parameterSelectionM.DisplayAxis, parameterSelectionM.ParameterData.Mnemonic, parameterSelectionM.ArrayIndex);
            if (DataRecChartVMs[chartIdx].DataRecVectorChartM.AddVector(dataRecVectorM, true))
                ChartGotFocus(chartIdx);
        }
        public bool CanAddVector()
        {
            return GeneralDataM.ChartsParameterSelectionM.IsValid;
        }

        public bool CanUpdate()
        {
            // A SelectedVectorIdx below zero means the focused chart has no selected vector, so
            // update needs both a selected vector and a valid parameter selection.
            return (_FocusedChartVM.DataRecVectorChartM.SelectedVectorIdx >= 0) && CanAddVector();
        }

        public bool CanRemove()
        {
            return (_FocusedChartVM.DataRecVectorChartM.SelectedVectorIdx >= 0);
        }

        /// <summary>
        /// Replaces the focused chart's selected vector with the current axis, array index and
        /// parameter from the selection.
        /// </summary>
        public void Update()
        {
            var parameterData = new ParameterData
            {
                ParameterAxis = GeneralDataM.ChartsParameterSelectionM.DisplayAxis,
                ParameterIndex = GeneralDataM.ChartsParameterSelectionM.ArrayIndex,
                ParameterFullData = GeneralDataM.ChartsParameterSelectionM.ParameterData
            };

            _FocusedChartVM.DataRecVectorChartM.UpdateSelectedVector(parameterData);
        }

        public void Remove()
        {
            _FocusedChartVM.DataRecVectorChartM.RemoveSelectedVector();
        }

        public void SetToCurrAxis()
        {
            GeneralDataM.SetAllChartsToAxis(GeneralDataM.Axis);
        }

        public void BrowseForReferenceFile()
        {
            string filePath = BrowseDlgHelper.GetFileOpen("Graph file|*.agf", "DataRecording_BrowseReferenceFile_StartDirectory");
            // An empty path leaves the reference settings unchanged. Otherwise the chosen file
            // becomes the reference, reference use is turned on and the use-last-as-reference
            // option is turned off.
            if (filePath == "")
                return;

            GeneralDataM.ReferenceFilePath = filePath;
            GeneralDataM.IsUseReference = true;
            GeneralDataM.UseLastAsReference = false;
        }

        public void LoadFromXML()
        {
            string filePath = BrowseDlgHelper.GetFileOpen(SettingsFileFilter, "DataRecording_BrowseSettingsFile_StartDirectory");
            if (!string.IsNullOrEmpty(filePath))
            {
                GeneralDataM.LoadFromXML(filePath);
            }
        }

        public void LoadDefaults()
        {
            // Defaults go through the same LoadFromXML entry point, passing an empty path instead
            // of a file.
            GeneralDataM.LoadFromXML("");
        }

        public void SaveAsToXML()
        {
            // Saving is skipped when the dialog returns no path.
            string filePath = BrowseDlgHelper.GetFileSave(SettingsFileFilter, "DataRecording_BrowseSaveAsXml_StartDirectory");
            if (!string.IsNullOrEmpty(filePath))
            {
                GeneralDataM.SaveToXML(filePath);
            }
        }
    }
}
