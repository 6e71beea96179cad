/*
 * Edits a state-machine transition on working copies (structure data, action data, a copied link
 * for parameters, two expression models and a priority) and writes them back to the real link only
 * after every check passes, so Cancel discards everything. The window follows the mode manager for
 * its scheme axis. In tune mode the structural fields are locked, parameters are uploaded from the
 * device, and Apply downloads them. The download callback closes the window when CloseAfterDL is
 * set. Finishing an edit of either expression re-validates it and resizes the parameter grid.
 * Closing is blocked while an expression is being edited.
 */
using DrawControl.BlockDialogWindows.SpecialAreas;
using DrawControl.Blocks;
using DrawControl.Blocks.StateMachine;
using DrawControl.Enums;
using DrawControl.Links;
using DrawControl.Models.Diagrams;
using GeneralServices;
using MindFusion.Diagramming.Wpf;
using MindFusion.Diagramming.Wpf.Commands;
using QualaTix;
using PCSuiteCommons;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using DrawControl.Modes.General;

namespace DrawControl.BlockDialogWindows
{
    /// <summary>
    /// Interaction logic for StateMachineLinkDialogWnd.xaml
    /// </summary>
    public partial class StateMachineLinkDialogWnd : StyledWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Copies bound to the window; the link's own SData is changed only in UpdateOriginalData,
        /// so leaving without applying keeps the link as it was.
        /// </summary>
        public StructureData TempSData { get; }
        public ActionData TempAData { get; }

        public BaseDiagramM DiagramM { get; }
        public StateMachineLink Link { get; }

        /// <summary>
        /// Separate models for action code and condition; their EditStateChanged events drive
        /// button enabling, validation and the parameter grid refresh.
        /// </summary>
        public EditFuncModel EditCodeM { get; } = new EditFuncModel();
        public EditFuncModel EditConditionM { get; } = new EditFuncModel();

        /// <summary>
        /// Built over the link's AData and the copied link; its TempItem is that copy, which the
        /// range check and SetNewNumOfParams act on.
        /// </summary>
        private ParamsControl _ParamsCtrl { get; }
        private ParamsCommunicationMngr _ParamsCommMngr { get; }   

        /// <summary>
        /// Queried from the mode manager on every read rather than cached, so it reflects mode
        /// changes made while the dialog is open.
        /// </summary>
        public bool IsTuneMode
        {
            get
            {
                return DCModeManager.Instance.IsTuneMode(SchemeAxis);
            }
        }
        /// <summary>
        /// Set only by Apply and Exit; the download-finished handler reads it to decide whether to
        /// close after a successful download.
        /// </summary>
        public bool CloseAfterDL { get; set; }
        public string SchemeAxis
        {
            get { return DiagramM.SchemeAxis; }
        }

        private int _TempPriority;
        /// <summary>
        /// Raises PropertyChanged because the window is its own DataContext.
        /// </summary>
        public int TempPriority
        {
            get { return _TempPriority; }
            set
            {
                _TempPriority = value;
                OnPropertyChanged("TempPriority");
            }
        }

        /// <summary>
        /// False while either expression is being edited; both OnClosing and the Cancel button
        /// honour it.
        /// </summary>
        public bool CanCloseWnd { get; set; } = true;


        /// <summary>
        /// The communication manager must exist before UpdateControlsByMode runs at the end,
        /// because tune mode immediately calls StartUploadingParams on it.
        /// </summary>
        public StateMachineLinkDialogWnd(StateMachineLink link, BaseDiagramM diagramM)
        {
            // temporary link for parameters update in case the user exits without applying
            var tempLink = new StateMachineLink(link);

            this.InitializeComponent();

            Link = link;
            DiagramM = diagramM;

            // for editing specialized functions
            EditCodeM.Expression = link.Code;
            EditConditionM.Expression = link.Condition;

            EditCodeM.EditStateChanged += CodeEditStateChanged;
            EditConditionM.EditStateChanged += ConditionEditStateChanged;

            // onwindow data
            TempSData = new StructureData(link.SData);
            TempAData = new ActionData(link.AData);
            DataContext = this;

            _ParamsCtrl = new ParamsControl(link.AData, tempLink, diagramM.SchemeAxis);
            CC_ParamsArea.Content = _ParamsCtrl;

            // meta id manager
            CBOX_ID.ItemsSource = IDManager.Instance.GetSchemeIDManager(SchemeAxis)
                .GetAvailableIDs(true, link);

            TempPriority = link.Priority;

            // params communication manager
            _ParamsCommMngr = new ParamsCommunicationMngr(tempLink.AData,
                Link.AData, DiagramM);

            // After an upload the grid is rebuilt so it shows the values read from the device.
            _ParamsCommMngr.ParamsUploadFinished += () => _ParamsCtrl.InitializeParamsGrid();
            // The handler marshals onto the application dispatcher before touching TBLOCK_Error or
            // calling Close.
            _ParamsCommMngr.ParamsDownloadFinished += (string state) =>
            {
                Application.Current.Dispatcher.Invoke(
                DispatcherPriority.Normal, new Action(() =>
                {
                    // A non-empty state is an error text: the window stays open and shows it. An
                    // empty state closes the window only if Apply and Exit requested it.
                    if (!String.IsNullOrEmpty(state))
                    {
                        TBLOCK_Error.Text = Local.Format(Local.DesignMain_ErrorDownloadingParameters, state);
                    }
                    else
                    {
                        if (CloseAfterDL)
                        {
                            Close();
                        }
                    }
                }));
            };

            // Applies the current mode once, then follows later changes; the subscription is
            // removed in OnClosing.
            UpdateControlsByMode(DCModeManager.Instance.GetMode(SchemeAxis), SchemeAxis);
            DCModeManager.Instance.DCModeChanged += UpdateControlsByMode;

            Closing += OnClosing;

            // fix the code editors' maximum size to their initial size
            CEDITOR_ConditionCode.Editor.Loaded += (s, e) =>
            {
                // The window sizes to its content, so capping the editors at their first laid-out
                // size stops long code from widening or lengthening the whole window.
                CEDITOR_ConditionCode.Editor.MaxWidth = CEDITOR_ConditionCode.Editor.ActualWidth;
                CEDITOR_ConditionCode.Editor.MaxHeight = CEDITOR_ConditionCode.Editor.ActualHeight;
            };
            CEDITOR_ActionCode.Editor.Loaded += (s, e) =>
            {
                CEDITOR_ActionCode.Editor.MaxWidth = CEDITOR_ActionCode.Editor.ActualWidth;
                CEDITOR_ActionCode.Editor.MaxHeight = CEDITOR_ActionCode.Editor.ActualHeight;
            };
        }

        /// <summary>
        /// The arguments are not used; IsTuneMode is re-read for this dialog's own axis. Tune mode
        /// locks name, ID, priority and both expressions, then fetches parameters from the device.
        /// Otherwise the grid is rebuilt from local data and the fields are unlocked.
        /// </summary>
        private void UpdateControlsByMode(DCModes mode, string schemeAxis)
        {
            if (IsTuneMode)
            {
                EditCodeM.EditEnabled = false;
                EditConditionM.EditEnabled = false;
                TBOX_Name.IsEnabled = false;
                CBOX_ID.IsEnabled = false;
                SITB_Priority.IsEnabled = false;

                _ParamsCommMngr.StartUploadingParams();
            }
            else
            {
                _ParamsCtrl.InitializeParamsGrid();

                EditCodeM.EditEnabled = true;
                EditConditionM.EditEnabled = true;
                TBOX_Name.IsEnabled = true;
                CBOX_ID.IsEnabled = true;
                SITB_Priority.IsEnabled = true;
            }
        }

        /// <summary>
        /// Text is set from the new name so the diagram shows it. The link takes the copied link's
        /// parameter count and the values InputsValid has checked. UpdateCCode runs after Code and
        /// Condition are assigned so it uses the new expressions, and the labels are refreshed
        /// last.
        /// </summary>
        private void UpdateOriginalData()
        {
            Link.SData.Name = TempSData.Name;
            Link.SData.UserComments = TempSData.UserComments;
            Link.SData.Color = TempSData.Color;
            Link.Priority = TempPriority;
            ((DiagramItem)Link).Text = Link.SData.Name;

            var tempParams = _ParamsCtrl.TempItem.AData.ParamsData.Parameters;
            Link.SetNewNumOfParams(tempParams.Count);
            for (int i = 0; i < tempParams.Count; i++)
            {
                Link.AData.ParamsData.Parameters[i].Value = tempParams[i].Value;
            }

            Link.Code = EditCodeM.Expression;
            Link.Condition = EditConditionM.Expression;

            Link.UpdateCCode();

            Link.LabelsManager.RefreshLabels();
        }

        /// <summary>
        /// The check excludes this link itself, so keeping the current name passes.
        /// </summary>
        private bool IsNameValid()
        {
            string name = TempSData.Name;
            if (!ItemsNameManager.DoesItemNameExist(name, DiagramM, Link))
            {
                return true;
            }
            TBLOCK_Error.Text = Local.Format(Local.DesignMain_NameAlreadyUsed, name);
            return false;
        }

        private bool IsCodeValid()
        {
            // ValidateCode returns an error text, or null/empty when the code is acceptable.
            string errorMsg = StateMachineExpressionAnalyzer.ValidateCode(EditCodeM.Expression);
            if (!String.IsNullOrEmpty(errorMsg))
            {
                TBLOCK_Error.Text = errorMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rejects a priority already used by another transition leaving the same origin state.
        /// Example: siblings use 1 and 2, so TempPriority 2 fails and 3 passes.
        /// </summary>
        private bool IsPriorityValid()
        {
            var parentState = Link.Origin as StateBlock;
            var otherPriorities = parentState.GetUsedPriorities(Link);

            if (otherPriorities.Contains(TempPriority))
            {
                TBLOCK_Error.Text = "Priority value is already assigned. Please select an unused priority.";
                return false;
            }
            return true;
        }

        private bool IsConditionValid()
        {
            // Always true, so finishing a condition edit always goes on to the parameter update.
            return true;
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, so TBLOCK_Error holds exactly one
        /// message; it is cleared only when all pass.
        /// </summary>
        private bool InputsValid()
        {
            // name
            if (!IsNameValid())
                return false;

            // code
            if (!IsCodeValid())
                return false;

            // priority check
            if (!IsPriorityValid())
                return false;

            // parameters
            int numParams = _ParamsCtrl.TempItem.AData.ParamsData.Parameters.Count;
            // Checks every parameter of the copied link, from index 0 through its full count.
            var errorMsg = ParamsControl.CheckParamsRanges(_ParamsCtrl.TempItem.AData, 0, numParams);
            if (!String.IsNullOrEmpty(errorMsg))
            {
                TBLOCK_Error.Text = errorMsg;
                return false;
            }
            TBLOCK_Error.Text = "";
            return true;
        }

        private void UpdateParamsControl()
        {
            // The count comes from analysing the action code only, even when a condition edit
            // triggered the update. The copied link is resized and the grid is rebuilt from it.
            int numParams = StateMachineExpressionAnalyzer.AnalyzeCode(EditCodeM.Expression);
            (_ParamsCtrl.TempItem as StateMachineLink).SetNewNumOfParams(numParams);
            _ParamsCtrl.InitializeParamsGrid();
        }

        /// <summary>
        /// Runs when editing starts and when it ends. While editing, Apply, Cancel and closing are
        /// blocked and the condition area is disabled, so only one expression is edited at a time.
        /// When editing ends with invalid code, the error stays and the grid is left unchanged.
        /// </summary>
        private void CodeEditStateChanged()
        {
            // disabling control if in expression edit
            bool isInEdit = EditCodeM.IsEditingExpression;
            BTN_Apply.IsEnabled = !isInEdit;
            BTN_ApplyAndExit.IsEnabled = !isInEdit;
            BTN_Cancel.IsEnabled = !isInEdit;
            CanCloseWnd = !isInEdit;

            if (isInEdit)
            {
                SP_ConditionArea.IsEnabled = false;
            }
            else
            {
                SP_ConditionArea.IsEnabled = true;
            }
            if (isInEdit)
            {
                return;
            }

            // validate inputs
            if (!IsCodeValid())
            {
                return;
            }
            TBLOCK_Error.Text = "";

            // once finishing editing, update the parameters
            UpdateParamsControl();
        }

        /// <summary>
        /// Mirrors CodeEditStateChanged for the condition, disabling the code area instead.
        /// </summary>
        private void ConditionEditStateChanged()
        {
            // disabling control if in expression edit
            bool isInEdit = EditConditionM.IsEditingExpression;
            BTN_Apply.IsEnabled = !isInEdit;
            BTN_ApplyAndExit.IsEnabled = !isInEdit;
            BTN_Cancel.IsEnabled = !isInEdit;
            CanCloseWnd = !isInEdit;

            if (isInEdit)
            {
                SP_CodeArea.IsEnabled = false;
            }
            else
            {
                SP_CodeArea.IsEnabled = true;
            }
            if (isInEdit)
            {
                return;
            }

            // validate input
            if (!IsConditionValid())
            {
                return;
            }
            TBLOCK_Error.Text = "";

            // once finishing editing, update the parameters
            UpdateParamsControl();
        }

        /// <summary>
        /// Returns false and changes nothing when any input is invalid. In tune mode the parameters
        /// are then sent to the device; the outcome arrives through ParamsDownloadFinished.
        /// </summary>
        private bool Apply()
        {
            if (!InputsValid())
                return false;

            UpdateOriginalData();
            TBLOCK_Error.Text = "";

            // if tune mode, download parameters
            if (IsTuneMode)
            {
                StartDownloadingParams();
            }
            return true;
        }

        protected void StartDownloadingParams()
        {
            _ParamsCommMngr.StartDownloadingParams();
        }

        /// <summary>
        /// Outside tune mode the window closes here. In tune mode closing is left to the download
        /// callback, which checks CloseAfterDL.
        /// </summary>
        private void ApplyAndExist()
        {
            if (!Apply())
            {
                return;
            }
            // Apply has already started the download in tune mode
            if (!IsTuneMode)
            {
                Close();
            }
        }

        /// <summary>
        /// Does not check inputs itself; callers validate first.
        /// </summary>
        public void CloseIfInputsValid()
        {            
            if (IsTuneMode)
            {
                StartDownloadingParams();
            }
            else
            {
                Close();
            }
        }

        private void RefreshAll()
        {
            // Re-reads parameters from the device; ParamsUploadFinished then rebuilds the grid.
            _ParamsCommMngr.StartUploadingParams();           
        }

        /// <summary>
        /// Vetoes closing while an expression edit is in progress.
        /// </summary>
        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!CanCloseWnd)
            {
                e.Cancel = true;
                return;
            }
            DCModeManager.Instance.DCModeChanged -= UpdateControlsByMode;
        }

        private void BTN_CancelClicked(object sender, RoutedEventArgs e)
        {
            if (CanCloseWnd)
            {
                Close();
            }
        }

        private void BTN_ApplyClicked(object sender, RoutedEventArgs e)
        {
            CloseAfterDL = false;
            Apply();
        }

        private void BTN_ApplyAndExitClicked(object sender, RoutedEventArgs e)
        {
            // Set before applying so the download-finished handler knows to close the window.
            CloseAfterDL = true;
            ApplyAndExist();
        }

        private void BTN_RefreshAll_Click(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

    }
}
