/*
 * Shows one of two recording screens inside the CC_DataRec content control and connects both
 * screens to one shared data model. The constructor builds GeneralDataM for the given recording
 * system, then builds the trigger screen around that model and hooks the model's events. Model
 * errors appear in a modal dialog and are then re-raised, and download-ended events pass straight
 * through. NavigateToRequiredTool chooses the visible screen by tab string.
 */
using System.Windows.Controls;
using DataRecLib.Models;
using DataRecLib.ViewModels;
using DataRecLib.Views;
using GeneralServices;
using PCSuiteControls;

namespace DataRecLib
{
    public partial class DataRecording : UserControl
    {
        #region members

        // screens
        private readonly ChartsDataV _ChartsDataV = new ChartsDataV();
        /// <summary>
        /// Assigned in the constructor rather than inline, because it needs GeneralDataM, which
        /// only exists once the recording system ID is known.
        /// </summary>
        private readonly TriggerDataV _TriggerDataV;

        // main data model
        public GeneralDataM GeneralDataM { get; }

        // events
        public event SimpleEvent ErrorEvent;
        public event SimpleEvent DataDownloadEndedEvent;
        #endregion

        #region IControl

        /// <summary>
        /// NavigateToRequiredTool compares against these exact strings, so callers must pass them
        /// unchanged.
        /// </summary>
        public const string GeneralTabStr = "General, Trigger";
        public const string ChartsTabStr = "Charts Setup";

        #endregion

        public DataRecording(int recSysID)
        {
            InitializeComponent();

            GeneralDataM = new GeneralDataM(recSysID);
            _TriggerDataV = new TriggerDataV(GeneralDataM);

            GeneralDataM.ErrorEvent += ErrorEventHandler;
            GeneralDataM.DataDownloadEndedEvent += (s, e) => { DataDownloadEndedEvent?.Invoke(s, e); };
            // Keeps the trigger screen's trigger count in step with the model's advanced-trigger
            // settings.
            GeneralDataM.AdvancedTriggersModel.OnNumOfTrigChanged += _TriggerDataV.UpdateNumOfTriggers;

            //viewmodel for all pages
            var generalDataVM = new GeneralDataVM(GeneralDataM);
            // Both screens share one view model instance built over the same GeneralDataM.
            _ChartsDataV.DataContext = generalDataVM;
            _TriggerDataV.DataContext = generalDataVM;
        }

        public void NavigateToRequiredTool(string toolStr)
        {
            // Any other string leaves the current content as it is.
            switch (toolStr)
            {
                case GeneralTabStr:
                    CC_DataRec.Content = _TriggerDataV;
                    break;
                case ChartsTabStr:
                    CC_DataRec.Content = _ChartsDataV;
                    break;
            }
        }

        #region private

        private void ErrorEventHandler(object sender, SimpleEvent_EventArgs e)
        {
            ModalDialogHandler.Instance.Show("Data Recording", e.Message,EDialogTheme.Cynevex);
            ErrorEvent?.Invoke(sender, e);
        }

        #endregion
    }
}
