/*
 * Base dialog for normal blocks: it copies the block's structure and action data, and for blocks
 * with status its extended-status view model, into temporary objects bound to the controls, and
 * copies them back only when Apply validates. Derived dialogs supply parameter handling through
 * RefreshAll, StartDownloadingParams and CloseIfInputsValid, and may extend UpdateControlsByMode,
 * InputsValid and UpdateOriginalBlockData. Apply checks name, then ID, then Gap/Offset, writes
 * back, and in Tune mode starts a parameter download; Apply and Exit then asks the derived class
 * to close. The window tracks the shared mode manager to lock editing controls in Tune mode, and
 * CanCloseWnd can refuse every way of closing.
 */
using DrawControl.Blocks;
using DrawControl.Enums;
using DrawControl.Utilities;
using DrawControl.ViewModels;
using DrawControl.Models.Diagrams;
using GeneralServices;
using QualaTix;
using PCSuiteCommons;
using System.Windows;
using System.Windows.Input;
using System;
using System.ComponentModel;
using System.Windows.Threading;
using PCSuiteCommons.CustomControls;
using System.Windows.Controls;
using DrawControl.Modes.General;

namespace DrawControl.BlockDialogWindows
{
    public abstract partial class NormalBlockBaseWnd : StyledWindow
    {
        public NormalBlock Block { get; }
        public StructureAndActionData TempBlockData { get; }
        public BaseDiagramM DiagramM { get; }
        public ExtensiveStatusesVM TempExtStatusesVM { get; }

        /// <summary>
        /// While false, Cancel, Escape and Enter do nothing and OnClosing cancels any other close,
        /// such as the title-bar button.
        /// </summary>
        protected bool CanCloseWnd { get; set; } = true;
        protected bool CanShowCode { get; set; } = true;
        /// <summary>
        /// Read by derived windows when a parameter download finishes to decide whether to close;
        /// Apply clears it and Apply and Exit sets it before applying.
        /// </summary>
        public bool CloseAfterDL { get; set; } = false;
        protected bool IsTuneMode => DCModeManager.Instance.IsTuneMode(SchemeAxis);       
        protected ImpliedPropertiesManager TempImpliedProperties => TempBlockData.SData.ImpliedProperties;
        protected string SchemeAxis => DiagramM.SchemeAxis;

        /// <summary>
        /// Set once from the constructor arguments; they hide unsupported areas and make the
        /// matching validation and write-back steps skip those areas.
        /// </summary>
        private readonly bool _SupportsEnable;
        private readonly bool _SupportsDownSampling;
        private readonly bool _SupportsShowOutputValues;
        private readonly bool _SupportsCCodeSection;
        /// <summary>
        /// True while the code editor is shown in place of the user-comments area.
        /// </summary>
        protected bool ShowingCode = false;
        /// <summary>
        /// Becomes true on the first ContentRendered so the width is fixed only once.
        /// </summary>
        private bool _Locked = false;

        public NormalBlockBaseWnd(NormalBlock block, BaseDiagramM diagramM, bool supportsEnable = true, 
            bool supportsDownSampling = true, bool supportsShowOutputValues = true, bool supportsCCodeSection = true)
        {
            _SupportsEnable = supportsEnable;
            _SupportsDownSampling = supportsDownSampling;
            _SupportsShowOutputValues = supportsShowOutputValues;
            _SupportsCCodeSection = supportsCCodeSection;

            InitializeComponent();

            SP_EnableArea.Visibility = _SupportsEnable ? Visibility.Visible : Visibility.Collapsed;
            GRP_DownSampling.Visibility = _SupportsDownSampling ? Visibility.Visible : Visibility.Collapsed;
            CBOX_ShowOutputValues.Visibility = _SupportsShowOutputValues ? Visibility.Visible : Visibility.Collapsed;
            BTN_ShowCode.Visibility = _SupportsCCodeSection ? Visibility.Visible : Visibility.Collapsed;

            if (block.IsBlockWithStatus == true)
            {
                // Status edits go to this copy; UpdateOriginalBlockData copies them back with
                // CopyFrom, so Cancel discards them.
                TempExtStatusesVM = new ExtensiveStatusesVM(block.ExtStatusesVM);
                ESV_ExtensiveStatuses.DataContext = TempExtStatusesVM;
            }
            else
            {
                ESV_ExtensiveStatuses.Visibility = Visibility.Collapsed;
            }

            DiagramM = diagramM;
            // SchemeAxis reads DiagramM, so DiagramM must be assigned before this line.
            CBOX_ID.ItemsSource = IDManager.Instance.GetSchemeIDManager(SchemeAxis).GetAvailableIDs(true, block);
            Block = block;
            // Controls bind to this copy, so typing never changes the block until Apply succeeds.
            TempBlockData = new StructureAndActionData(block.SData, block.AData);
            DataContext = TempBlockData;
            CEDITOR_CodeEditor.Text = TempBlockData.AData.CCode;
            // The editor only displays the block's C code here; it cannot be edited from this
            // dialog.
            CEDITOR_CodeEditor.IsEditorEnabled = false;
            CEDITOR_CodeEditor.Refresh(TempBlockData.AData.CCode, true);

            // This runs the virtual override before any derived constructor body, so overrides
            // must tolerate their own fields still being null.
            UpdateControlsByMode(DCModeManager.Instance.GetMode(SchemeAxis), SchemeAxis);
            DCModeManager.Instance.DCModeChanged += UpdateControlsByMode;

            SetupWindow();

            if (_SupportsDownSampling)
            {
                SITB_Gap.DataChangedEvent += (_) => UpdateFinalDownSampling();
                SITB_Offset.DataChangedEvent += (_) => UpdateFinalDownSampling();
            }

            // Only the two forced states produce a note; any other state leaves the message empty.
            PageEnableStates pageEnableState = block.SData.ImpliedProperties.ImpliedPageEnableState;
            if (pageEnableState == PageEnableStates.ForceEnableAll)
                TBLOCK_EnableMsg.Text = "block is forced to Enabled by page (or higher pages) properties setting";
            else if (pageEnableState == PageEnableStates.ForceDisableAll)
                TBLOCK_EnableMsg.Text = "block is forced to Disabled by page (or higher pages) properties setting";

            Closing += OnClosing;
        }

        protected virtual void UpdateControlsByMode(DCModes mode, string schemeAxis)
        {
            // IsTuneMode asks the manager for this window's own scheme axis, so the lock state
            // follows this diagram's mode.
            if (IsTuneMode)
            {
                CBOX_Enable.IsEnabled = false;
                TBOX_Name.IsEnabled = false;
                SITB_Gap.IsEnabled = false;
                SITB_Offset.IsEnabled = false;
                CP_Color.IsEnabled = false;
                UCCntrl_UserComments.IsEnabled = false;
                CBOX_ID.IsEnabled = false;
                // Refresh All is offered only in Tune mode and calls the derived RefreshAll.
                BTN_RefreshAll.Visibility = Visibility.Visible;
            }
            else
            { // Edit/Draw modes
                CBOX_Enable.IsEnabled = true;
                TBOX_Name.IsEnabled = true;
                SITB_Gap.IsEnabled = true;
                SITB_Offset.IsEnabled = true;
                CP_Color.IsEnabled = true;
                UCCntrl_UserComments.IsEnabled = true;
                CBOX_ID.IsEnabled = true;
                BTN_RefreshAll.Visibility = Visibility.Collapsed;
            }
        }

        private void OnClosing(object s, CancelEventArgs e)
        {
            if (CanCloseWnd == false)
            {
                e.Cancel = true;
                return;
            }

            // Because this runs only when closing is allowed, a cancelled close keeps the window
            // tracking mode changes.
            DCModeManager.Instance.DCModeChanged -= UpdateControlsByMode;
        }

        protected abstract void RefreshAll();
        protected abstract void StartDownloadingParams();

        #region Event Handling
        private void BTN_CancelClicked(object sender, RoutedEventArgs e)
        {
            if (CanCloseWnd == true)
                Close();
        }

        private void BTN_ApplyClicked(object sender, RoutedEventArgs e)
        {
            CloseAfterDL = false;
            Apply();
        }

        private void BTN_ApplyAndExitClicked(object sender, RoutedEventArgs e)
        {
            CloseAfterDL = true;
            ApplyAndExit();
        }

        private void ApplyAndExit()
        {
            // When validation fails the error is already shown and the window stays open.
            if (Apply() == false)
                return;

            CloseIfInputsValid();
        }

        public abstract void CloseIfInputsValid();

        private bool Apply()
        {
            // Stops at the first failing check, whose message is left in TBLOCK_Error.
            if (InputsValid() == false)
                return false;

            UpdateOriginalBlockData();
            // Clears the message left by an earlier failed attempt.
            TBLOCK_Error.Text = "";
            // In Tune mode the values also go to the running target; in other modes writing to the
            // block is all Apply does.
            if (IsTuneMode)
                StartDownloadingParams();

            return true;
        }

        private void BTN_ShowCodeClicked(object sender, RoutedEventArgs e)
        {
            // Hiding the code is always allowed, while showing it also needs CanShowCode.
            if (ShowingCode == false && CanShowCode == false)
                return;

            // Everything is set from the state before it flips: while code is shown, a click
            // restores the Show Code label, shows the comments again and hides the editor.
            BTN_ShowCode.Content = ShowingCode ? Local.DesignMain_ShowCode : Local.DesignMain_HideCode;
            UCCntrl_UserComments.Visibility = ShowingCode ? Visibility.Visible : Visibility.Collapsed;
            CEDITOR_CodeEditor.Visibility = ShowingCode ? Visibility.Collapsed : Visibility.Visible;
            ShowingCode = !ShowingCode;
        }
        #endregion

        private bool GapAndOffsetValid()
        {
            if (_SupportsDownSampling == false)
                return true;

            long Gap = TempImpliedProperties.Gap;
            long Offset = TempImpliedProperties.Offset;
            long impliedGap = TempImpliedProperties.ImpliedGap;
            long impliedOffset = TempImpliedProperties.ImpliedOffset;
            // A null or empty result means valid; any other string is the message to show.
            string gapAndOffsetValid = Common.IsGapOffsetValid(impliedGap, impliedOffset, Gap, Offset);
            if (string.IsNullOrEmpty(gapAndOffsetValid))
                return true;

            TBLOCK_Error.Text = gapAndOffsetValid;
            return false;
        }

        private bool IsNameValid()
        {
            string name = TempBlockData.SData.Name;
            bool nameAlreadyUsed = ItemsNameManager.DoesItemNameExist(name, DiagramM, Block);
            if (nameAlreadyUsed == false)
                return true;

            TBLOCK_Error.Text = Local.Format(Local.DesignMain_NameAlreadyUsed, name);
            return false;
        }

        private bool IsIDValid()
        {
            int ID = TempBlockData.AData.ID;
            bool IDAlreadyUsed = IDManager.Instance.GetSchemeIDManager(SchemeAxis).IsIDUsed(ID, Block);
            if (IDAlreadyUsed == false)
                return true;

            TBLOCK_Error.Text = Local.Format(Local.DesignMain_IDAlreadyUsed, TempBlockData.AData.ID);
            return false;
        }

        public virtual void UpdateOriginalBlockData()
        {
            // Enable state is copied only where the enable area was shown; otherwise the block
            // keeps its own value.
            if (_SupportsEnable)
                Block.SData.IsEnabled = TempBlockData.SData.IsEnabled;

            Block.SData.Name = TempBlockData.SData.Name;
            Block.AData.ID = TempBlockData.AData.ID;
            Block.SData.UserComments = TempBlockData.SData.UserComments;
            Block.SData.Color = TempBlockData.SData.Color;

            bool prevShowValue = Block.SData.ShowOutputValues;
            bool currentShowValue = TempBlockData.SData.ShowOutputValues;
            Block.SData.ShowOutputValues = currentShowValue;
            bool valuesChanged = prevShowValue != currentShowValue;
            // A change of Show output values while tuning also notifies the parent hierarchical
            // block through ShowOutputValuesChanged; in other modes the flag is only stored.
            if (IsTuneMode && valuesChanged)
                (DiagramM.ParentH as HierarchicalBlock)?.ShowOutputValuesChanged?.Invoke();

            if (_SupportsDownSampling)
            {
                long Gap = TempImpliedProperties.Gap;
                long Offset = TempImpliedProperties.Offset;
                // The block's down-sampling is recomputed from the entered Gap and Offset rather
                // than having the copy's implied properties assigned.
                Block.SData.ImpliedProperties.RefreshActualDownSampling(Gap, Offset);
            }

            if (Block.IsBlockWithStatus == true)
                Block.ExtStatusesVM.CopyFrom(TempExtStatusesVM);
        }

        public virtual bool InputsValid()
        {
            // Short-circuits in this order, so only the first failure's message is shown;
            // overrides call this first and then add their own checks.
            return IsNameValid() && IsIDValid() && GapAndOffsetValid();
        }

        #region Refresh All

        private void BTN_RefreshAllClicked(object sender, RoutedEventArgs e)
        {
            RefreshAll();
        }
        #endregion
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            if (_Locked == true)
                return;

            _Locked = true;
            // After the first render the window keeps its measured width, with MinWidth and
            // MaxWidth pinned to it, and from then on only the height follows the content, so
            // later content changes such as showing the code cannot widen it.
            Width = ActualWidth;
            MinWidth = Width;
            MaxWidth = Width;
            SizeToContent = SizeToContent.Height;
        }

        private void UpdateFinalDownSampling()
        { // The final Gap/Offset may be different from the user's (and GUI's) input due to already recorded blocks in the size logger BUC 
            Common.UpdateFinalDownSampling(SITB_Gap, SITB_Offset, 
                TempBlockData.SData.ImpliedProperties, TBLOCK_FinalGap, TBLOCK_FinalOffset);
        }

        private void SetupWindow()
        {
            SetWindowPosition();
            PreviewKeyDown += NormalBlockBaseWindow_PreviewKeyDown;
        }

        private void NormalBlockBaseWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Both keys are ignored while CanCloseWnd is false.
            if (e.Key == Key.Escape && CanCloseWnd == true)
            {
                Close();
                return;
            }

            if (e.Key == Key.Enter && CanCloseWnd == true)
            {
                CloseAfterDL = true;
                ApplyAndExit();
                e.Handled = true; // Prevent further propagation
                return;
            }
        }

        private void SetWindowPosition()
        { // Dialog windows of block like Scope can be opened not by the user but by other means. In such cases, Owner == null
            Owner = Application.Current.MainWindow;
            Loaded += (sender, args) =>
            { // Moving to center must be done on the Loaded event. On ContentRendered, new controls can still be loaded like Gain's ParamsControl
                WindowPositionHelper.MoveToScreenCenter(this);
            };
        }
    }
}
