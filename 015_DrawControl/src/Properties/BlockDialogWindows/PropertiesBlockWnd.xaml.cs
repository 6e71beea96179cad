/*
 * Lets the user edit one subsystem or state machine page. The window binds to itself, and every
 * property setter raises PropertyChanged. The constructor copies values from a BasePropertiesBlock
 * and its ParentH into those properties. It then builds the draw-mode and ID lists, the ports
 * control and, for root pages, the idle-run selector. Apply writes the properties back only after
 * the name and the gap/offset pass validation. It then asks ParentH to refresh its children and
 * stores the hidden flag and the port order. Until Apply runs, edits live only in this window.
 */
namespace DrawControl.Properties.BlockDialogWindows {
using DrawControl.Blocks;
using DrawControl.Blocks.Ports.Data;
using DrawControl.Blocks.Properties;
using DrawControl.Blocks.StateMachine;
using DrawControl.Blocks.Subsystem;
using DrawControl.DiagramSettings;
using DrawControl.Enums;
using DrawControl.Interfaces;
using DrawControl.Modes;
using DrawControl.Utilities;

using GeneralServices;
using PCSuiteCommons;


using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SyvaZo;
using SyvaZo.Services;
using QualaTix;
using SyvaZo.Services.ParamInfo;
using PCSuiteControls.ParameterSelection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Windows.Input;
using DrawControl.Modes.General;

/// <summary>
/// Properties window of a subsystem or state machine page
/// </summary>
public partial class PropertiesBlockWnd : StyledWindow, INotifyPropertyChanged {
    #region Private Fields

    private string _ParentName;

    private int _PageEnableSelectedIndex;

    private int _DisabledInputSelectedIndex;

    private string _UserComments;

    /// <summary>
    /// The page's own gap as typed; the ActualPageGap field below holds the gap after combining it
    /// with the implied (parent) gap.
    /// </summary>
    private long _PageGap;

    private long _PageOffset;

    private long _ActualPageGap;

    private long _ActualPageOffset;

    private bool _IsRoot;

    /// <summary>
    /// When true, ApplyRootProperties stores the scheme axis plus "MotorOn" as the idle-run
    /// parameter and 0 as its value, ignoring the selector.
    /// </summary>
    private bool _UseDefaultIdleRunMode;

    private Color _ParentColor;

    private int _UsageModeIndex;

    private int _IdleRunParamVal;

    private bool _HidePage;
    /// <summary>
    /// True only for an Admin user while the page's axis is in edit mode; the editors' IsEnabled is
    /// bound to it.
    /// </summary>
    private bool _EnableControls;
    private string _ControlUnits;


    private bool _IsSubsystem;
    private string _HelpText;
    /// <summary>
    /// ID chosen in CBOX_ID; Apply copies it to the state machine's AData.ID but never touches a
    /// subsystem's ID.
    /// </summary>
    private int _TempID;
    /// <summary>
    /// Fixed at construction; when false, the DrawRunBackground draw-mode entry is disabled and
    /// Apply returns false if that mode is chosen.
    /// </summary>
    private readonly bool _SupportsDrawRunBack;


    #endregion

    #region Public Properties

    public string ParentName {
        get {
            return this._ParentName;
        }
        set {
            this._ParentName = value;
            this.OnPropertyChanged("ParentName");
        }
    }

    /// <summary>
    /// Apply casts this combo index straight to PageEnableStates, so the combo's order must match
    /// the enum's numeric values.
    /// </summary>
    public int PageEnableSelectedIndex {
        get {
            return this._PageEnableSelectedIndex;
        }
        set {
            this._PageEnableSelectedIndex = value;
            this.OnPropertyChanged("PageEnableSelectedIndex");
        }
    }

    public int DisabledInputSelectedIndex {
        get {
            return this._DisabledInputSelectedIndex;
        }
        set {
            this._DisabledInputSelectedIndex = value;
            this.OnPropertyChanged("DisabledInputSelectedIndex");
        }
    }

    public string HelpText {
        get {
            return this._HelpText;
        }
        set {
            this._HelpText = value;
            this.OnPropertyChanged("HelpText");
        }
    }

    public string UserComments {
        get {
            return this._UserComments;
        }
        set {
            this._UserComments = value;
            this.OnPropertyChanged("UserComments");
        }
    }

    public long PageGap {
        get {
            return this._PageGap;
        }
        set {
            this._PageGap = value;
            this.OnPropertyChanged("PageGap");
        }
    }

    public long PageOffset {
        get {
            return this._PageOffset;
        }
        set {
            this._PageOffset = value;
            this.OnPropertyChanged("PageOffset");
        }
    }

    public long ActualPageGap {
        get {
            return this._ActualPageGap;
        }
        set {
            this._ActualPageGap = value;
            this.OnPropertyChanged("ActualPageGap");
        }
    }

    public long ActualPageOffset {
        get {
            return this._ActualPageOffset;
        }
        set {
            this._ActualPageOffset = value;
            this.OnPropertyChanged("ActualPageOffset");
        }
    }

    public bool IsRoot {
        get {
            return this._IsRoot;
        }
        set {
            this._IsRoot = value;
            this.OnPropertyChanged("IsRoot");
        }
    }

    public bool UseDefaultIdleRunMode {
        get {
            return this._UseDefaultIdleRunMode;
        }
        set {
            this._UseDefaultIdleRunMode = value;
            this.OnPropertyChanged("UseDefaultIdleRunMode");
        }
    }

    public Color ParentColor {
        get {
            return this._ParentColor;
        }
        set {
            this._ParentColor = value;
            this.OnPropertyChanged("ParentColor");
        }
    }

    /// <summary>
    /// Bound to CBOX_DrawMode.SelectedIndex; each item's position equals its draw-mode index, so
    /// the index doubles as the UsageModes value.
    /// </summary>
    public int UsageModeIndex {
        get {
            return this._UsageModeIndex;
        }
        set {
            this._UsageModeIndex = value;
            this.OnPropertyChanged("UsageModeIndex");
        }
    }

    public int IdleRunParamVal {
        get {
            return this._IdleRunParamVal;
        }
        set {
            this._IdleRunParamVal = value;
            this.OnPropertyChanged("IdleRunParamVal");
        }
    }

    public IHierarchical ParentH {
        get;
        private set;
    }

    public bool HidePage {
        get {
            return this._HidePage;
        }
        set {
            this._HidePage = value;
            this.OnPropertyChanged("HidePage");
        }
    }

    public ParameterSelectionM ParamSelectionM {
        get;
        private set;
    }
    public ParameterSelectionVM ParamSelectionVM {
        get;
        private set;
    }

    public bool EnableControls {
        get {
            return this._EnableControls;
        }
        set {
            this._EnableControls = value;
            this.OnPropertyChanged("EnableControls");
        }
    }

    public string ControlUnits {
        get {
            return this._ControlUnits;
        }
        set {
            this._ControlUnits = value;
            this.OnPropertyChanged("ControlUnits");
        }
    }

    public PropertiesBlockPortsControl PortsControl {
        get;
        private set;
    }

    public BasePropertiesBlock PropertiesBlock {
        get;
        private set;
    }
    public int TempID {
        get {
            return this._TempID;
        }
        set {
            this._TempID = value;
            this.OnPropertyChanged("TempID");
        }
    }
    public bool IsSubsystem {
        get {
            return this._IsSubsystem;
        }
        set {
            this._IsSubsystem = value;
            this.OnPropertyChanged("IsSubsystem");
        }
    }
    #endregion

    #region Construction & Initialization
    /// <summary>
    /// Constructor
    /// </summary>
    public PropertiesBlockWnd(BasePropertiesBlock propertiesBlock, bool isSubsystem) {
        // Must be known before PopulateDrawModeComboBox runs, which decides from it whether to
        // disable the background entry.
        _SupportsDrawRunBack = DCModeManager.Instance.Messages.Contains("DrawRunBack");
        this.InitializeComponent();
        // Items are added before the DataContext is set and before HandleRoot assigns
        // UsageModeIndex.
        PopulateDrawModeComboBox(_SupportsDrawRunBack);
        this.DataContext = this;
        this.InitializeProperties(propertiesBlock);
        this.InitPortsControl();

        // HandleRoot depends on IsRoot and ParentH, which InitializeProperties has just set.
        if (this.IsRoot) {
            this.HandleRoot(propertiesBlock);
        }

        this.SetupWindow();
        // Each edit of gap or offset recomputes the final values shown in TBLOCK_FinalGap and
        // TBLOCK_FinalOffset; the event argument is discarded.
        this.SITB_Gap.DataChangedEvent += (_) => this.UpdateFinalDownSampling();
        this.SITB_Offset.DataChangedEvent += (_) => this.UpdateFinalDownSampling();

        // State machine pages only: the ID list comes from the scheme's ID manager for this axis,
        // and the current ID is preselected; ParentH is assumed to be an IActionDataHolder.
        if (!isSubsystem) {
            this.CBOX_ID.ItemsSource = IDManager.Instance.GetSchemeIDManager(propertiesBlock.ParentH.SchemeAxis).GetAvailableIDs(true, (propertiesBlock.ParentH as StateMachineBlock));
            this.TempID = ((propertiesBlock.ParentH as IActionDataHolder).AData.ID);
        }

        // The message appears only when an enclosing page forces all children on or off; otherwise
        // TBLOCK_EnableMsg stays empty.
        var pageEnableState = propertiesBlock.ImpliedProperties.ImpliedPageEnableState;
        if (pageEnableState == PageEnableStates.ForceEnableAll) {
            this.TBLOCK_EnableMsg.Text = Local.DesignMain_PageForcedEnabled;
        }
        else if (pageEnableState == PageEnableStates.ForceDisableAll) {
            this.TBLOCK_EnableMsg.Text = Local.DesignMain_PageForcedDisabled;
        }
        this.TBLOCK_Name.Text = isSubsystem ? Local.PropertiesBlockDialogWindow_SubsystemName : Local.PropertiesBlockDialogWindow_StateMachineName;
        this.TBLOCK_Color.Text = isSubsystem ? Local.PropertiesBlockDialogWindow_SubsystemBlockColor : Local.PropertiesBlockDialogWindow_StateMachineColor;
        this.SetDescription(this.ParentH.IsRoot, isSubsystem);
        this.UpdateUsageModeHint();
    }

    private void PopulateDrawModeComboBox(bool supportsDrawRunBack) {
        // The null-conditional chain yields null when the DrawMode parameter or its first index is
        // missing, and the combo is then left empty.
        Dictionary<int, ParameterDescription> drawModeValues = ParametersInfoDB.Instance.TryGetParamInfo("DrawMode")?.Indexes?[0]?.Values;
        this.CBOX_DrawMode.Items.Clear();

        if (drawModeValues == null || drawModeValues.Count == 0) {
            return;
        }

        // Adds Count-1 items with indices 0 to Count-2; for example, 10 described values give
        // items 0 to 8. Each index must exist as a dictionary key, or the lookup throws.
        for (int i = 1; i < drawModeValues.Count; i++) {
            int drawModeIndex = i - 1;
            ComboBoxItem drawModeItem = CreateDrawModeItem(drawModeIndex, drawModeValues[drawModeIndex].Get(false));

            // For i from 5 to 8, entries with indices 4 to 7 stay listed but cannot be selected.
            if (i > 4 && i < 9) {
                drawModeItem.IsEnabled = false;
            }

            // The error label is set here, at load, so the user sees why background mode is
            // unavailable before choosing anything.
            if (drawModeIndex == (int)UsageModes.Background && !supportsDrawRunBack) {
                drawModeItem.IsEnabled = false;
                drawModeItem.ToolTip = Local.Format(Local.PropertiesBlockDialogWindow_DrawRunBackNotSupported, "DrawRunBack");
                this.L_Error.Content = Local.PropertiesBlockDialogWindow_BackgroundNotSupported;
            }

            this.CBOX_DrawMode.Items.Add(drawModeItem);
        }
    }
    /// <summary>
    /// Builds labels of the form "index - name", e.g. "3 - " followed by the localized text.
    /// </summary>
    private static ComboBoxItem CreateDrawModeItem(int index, string localizedName) {
        return new ComboBoxItem {
            Content = $"{index} - {localizedName}"
        };
    }
    private void CBOX_DrawMode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
        this.UpdateUsageModeHint();
    }

    /// <summary>
    /// Background mode gets a red warning hint. FindResource throws when the key is absent, hence
    /// the plain red fallback. Any other mode gets the normal hint, and ClearValue drops the local
    /// brush so the style's colour returns.
    /// </summary>
    private void UpdateUsageModeHint() {
        if (this.UsageModeIndex == (int)UsageModes.Background) {
            this.TBLOCK_UsageModeHint.Text = Local.PropertiesBlockDialogWindow_DownSamplingOne;
            try { this.TBLOCK_UsageModeHint.Foreground = (Brush)this.FindResource("CLR_RedDark"); }
            catch (ResourceReferenceKeyNotFoundException) { this.TBLOCK_UsageModeHint.Foreground = new SolidColorBrush(Colors.Red); }
        }
        else {
            this.TBLOCK_UsageModeHint.Text = Local.PropertiesBlockDialogWindow_UsageModeHint;
            this.TBLOCK_UsageModeHint.ClearValue(System.Windows.Controls.TextBlock.ForegroundProperty);
        }
    }


    /// <summary>
    /// The non-short-circuit &amp; is harmless on bools; the four branches cover every combination,
    /// so exactly one text is picked.
    /// </summary>
    private void SetDescription(bool isRoot, bool isSubsystem) {
        if (isRoot & isSubsystem) {
            this.HelpText = Local.PropertiesBlockDialogWindow_RootDescription;
        }

        else if (!isRoot & isSubsystem) {
            this.HelpText = Local.PropertiesBlockDialogWindow_PageDescription;
        }

        else if (isRoot & !isSubsystem) {
            this.HelpText = Local.PropertiesBlockDialogWindow_RootStateMachineDescription;
        }

        else if (!isRoot & !isSubsystem) {
            this.HelpText = Local.PropertiesBlockDialogWindow_NotRootStateMachineDescription;
        }
    }

    private void UpdateFinalDownSampling() {
        Common.UpdateFinalDownSampling(this.SITB_Gap, this.SITB_Offset, this.PropertiesBlock.ImpliedProperties, this.TBLOCK_FinalGap, this.TBLOCK_FinalOffset);
    }

    /// <summary>
    /// ApplyPortsOrder later reads the in and out list managers of this control to get the order
    /// the user arranged.
    /// </summary>
    private void InitPortsControl() {
        this.PortsControl = new PropertiesBlockPortsControl(this.ParentH);
        this.CC_PortsControlContainer.Content = this.PortsControl;
    }

    private void InitializeProperties(BasePropertiesBlock propertiesBlock) {
        this.PropertiesBlock = propertiesBlock;

        this.ParentH = propertiesBlock.ParentH;
        this.ParentName = propertiesBlock.ParentH.SData.Name;

        // Enum values are cast to ints because the combos bind SelectedIndex, not SelectedItem.
        this.PageEnableSelectedIndex = (int)propertiesBlock.PageEnableState;
        this.DisabledInputSelectedIndex = (int)propertiesBlock.SeeDisabledInputAs;
        this.UserComments = propertiesBlock.UserComments;

        this.PageGap = propertiesBlock.ImpliedProperties.Gap;
        this.PageOffset = propertiesBlock.ImpliedProperties.Offset;
        this.ActualPageGap = propertiesBlock.ImpliedProperties.ActualGap;
        this.ActualPageOffset = propertiesBlock.ImpliedProperties.ActualOffset;

        this.IsRoot = ParentH.IsRoot;
        // ParentH is assumed to be a BaseBlock, since only SData on BaseBlock carries the colour.
        this.ParentColor = (this.ParentH as BaseBlock).SData.Color;
        this.HidePage = ParentH.IsPageHidden;
        this.EnableControls = DiagramSettingsManager.Instance.UserType == UserTypes.Admin && DCModeManager.Instance.IsEditMode(ParentH.SchemeAxis);
        this.IsSubsystem = propertiesBlock.ParentH is SubsystemBlock;

    }

    /// <summary>
    /// The idle-run parameter counts as default only when it equals exactly the scheme axis plus
    /// "MotorOn". Any other mnemonic is split into axis, group and index and preselected in the
    /// parameter selector, together with its stored value.
    /// </summary>
    private void HandleRoot(BasePropertiesBlock propertiesBlock) {
        this.InitParamSelection();
        this.UsageModeIndex = (int)propertiesBlock.UsageMode;

        if (propertiesBlock.IdleRunParam == this.ParentH.SchemeAxis + "MotorOn") {
            this.UseDefaultIdleRunMode = true;
        }
        else {
            this.UseDefaultIdleRunMode = false;
            this.IdleRunParamVal = propertiesBlock.IdleRunParamVal;
            MnemonicHelper.SplitMessage(propertiesBlock.IdleRunParam, out string stringAxis, out string group, out int index);
            this.ParamSelectionM.SetSelection(stringAxis, group, index);
        }

        // Assigning IsEnabled locally replaces the XAML binding to EnableControls, so a root
        // page's name box stays disabled even for an admin.
        this.TBOX_Name.IsEnabled = false;
    }

    private void InitParamSelection() {
        this.ParamSelectionM = new ParameterSelectionM("Use:", false) { IsSetModifiedFG = false };
        this.ParamSelectionVM = new ParameterSelectionVM(this.ParamSelectionM);
        this.PS_ParamSelector.DataContext = this.ParamSelectionVM;

        // Must run after the selector's DataContext is set; the mode manager fills the model with
        // the choices for this axis.
        DCModeManager.Instance.InitParameterSelectionM(this.ParamSelectionM, this.ParentH.SchemeAxis);
        if (!EnableControls) {
            this.PS_ParamSelector.IsEnabled = false;
        }
    }

    #endregion

    #region Event Handling
    /// <summary>
    /// Closes without writing anything to PropertiesBlock; Apply is the only path that stores
    /// edits.
    /// </summary>
    private void BTN_CancelClick(object sender, RoutedEventArgs e) {
        this.Close();
    }

    private void BTN_ApplyAndExitClick(object sender, RoutedEventArgs e) {
        this.ApplyAndExist();
    }

    /// <summary>
    /// Applies but keeps the window open, so later edits can be applied again.
    /// </summary>
    private void BTN_ApplyClick(object sender, RoutedEventArgs e) {
        this.Apply();
    }
    #endregion

    private bool IsInputsValid() {
        // The && short-circuits, so when both checks fail only the name error appears in L_Error.
        return this.CheckIfValidName() && this.CheckIfValidDownSamplingAndOffset();
    }

    private bool CheckIfValidName() {
        // Root pages have no ParentH.ParentH and skip the check; otherwise the name must be unique
        // in the parent diagram, excluding this block itself.
        if (ParentH.ParentH != null && ItemsNameManager.DoesItemNameExist(ParentName, ParentH.ParentH.DiagramM, this.ParentH as BaseBlock)) {
            this.L_Error.Content = Local.Format(Local.DesignMain_NameAlreadyTaken, ParentName);
            return false;
        }
        return true;
    }

    private bool CheckIfValidDownSamplingAndOffset() {
        long newGap = this.PageGap;
        long newOffset = this.PageOffset;
        long parentsGap = this.PropertiesBlock.ImpliedProperties.ImpliedGap;
        long parentsOffset = this.PropertiesBlock.ImpliedProperties.ImpliedOffset;

        // An empty or null error string means valid; any other text is shown as the reason and
        // blocks Apply.
        var error = Common.IsGapOffsetValid(parentsGap, parentsOffset, newGap, newOffset);
        if (String.IsNullOrEmpty(error)) {
            return true;
        }

        this.L_Error.Content = error;
        return false;
    }

    /// <summary>
    /// Closes only when Apply returns true, so a validation error keeps the window open with the
    /// message visible.
    /// </summary>
    private void ApplyAndExist() {
        if (this.Apply()) {
            this.Close();
        }
    }

    private bool Apply() {
        // Validation runs before any write, so a rejected name or gap/offset leaves the page
        // untouched.
        if (!IsInputsValid()) {
            return false;
        }

        PageEnableStates pageEnableState = (PageEnableStates)this.PageEnableSelectedIndex;
        this.PropertiesBlock.SeeDisabledInputAs = (DisabledInputActions)this.DisabledInputSelectedIndex;

        this.PropertiesBlock.UserComments = this.UserComments;
        this.PropertiesBlock.ImpliedProperties.Gap = this.PageGap;
        this.PropertiesBlock.ImpliedProperties.Offset = this.PageOffset;
        // Example: an implied gap of 2 and a page gap of 3 give an actual gap of 6.
        this.PropertiesBlock.ImpliedProperties.ActualGap = this.PropertiesBlock.ImpliedProperties.ImpliedGap * this.PageGap;
        this.PropertiesBlock.ImpliedProperties.ActualOffset = this.CalculateNewActualPageOffset();
        this.PropertiesBlock.PageEnableState = pageEnableState;
        // The page is disabled only under ForceDisableAll; every other state leaves it enabled.
        this.PropertiesBlock.IsEnabled = this.PropertiesBlock.PageEnableState != PageEnableStates.ForceDisableAll;

        (this.ParentH as BaseBlock).SData.Name = this.ParentName;
        (this.ParentH as BaseBlock).SData.Color = this.ParentColor;
        // Runs after gap, offset and enable state are stored, so children recompute from the new
        // values.
        this.ParentH.RefreshChildsDownSamplingProperties();
        this.ParentH.RefreshChildsImpliedEnableState();

        if (this.ParentH.IsRoot) {
            this.ApplyRootProperties();
        }

        if (!this.IsSubsystem) {
            (ParentH as IActionDataHolder).AData.ID = this.TempID;
        }
        this.ApplyHidePage();
        ApplyPortsOrder();

        // Checked after every value is already stored, so the page is updated even though false
        // keeps Apply-and-exit from closing.
        if (this.UsageModeIndex == (int)UsageModes.Background && !_SupportsDrawRunBack) {
            this.L_Error.Content = Local.PropertiesBlockDialogWindow_BackgroundNotSupported;
            return false;
        }

        // Clears any earlier error once a full apply succeeds.
        this.L_Error.Content = "";
        return true;
    }

    private void ApplyHidePage() {
        this.ParentH.SetIsPageHidden(this.HidePage);

        if (this.HidePage) {
            this.PropertiesBlock.AddPageHiddenLabel();
        }
        else {
            this.PropertiesBlock.RemovePageHiddenLabel();
        }

        // The callback runs only when one is attached, and it receives the new hidden state.
        PropertiesBlock.IsPageHiddenChanged?.Invoke(this.HidePage);
    }

    private void ApplyPortsOrder() {
        List<BasePortData> inPortsListCasted = this.PortsControl._InPortsListMngr.GetCastedItemsList<BasePortData>();
        List<BasePortData> outPortsListCasted = this.PortsControl._OutPortsListMngr.GetCastedItemsList<BasePortData>();
        // Reorders the page's ports to match the order shown in the two lists, then redraws the
        // block's inside text.
        ParentH.PortsData.RefreshPortsOrder(inPortsListCasted, outPortsListCasted);
        this.PropertiesBlock.SetTextInside();
    }

    private void ApplyRootProperties() {
        this.PropertiesBlock.IdleRunParam = UseDefaultIdleRunMode ? this.ParentH.SchemeAxis + "MotorOn" : ParamSelectionM.GetMessage();
        this.PropertiesBlock.IdleRunParamVal = UseDefaultIdleRunMode ? 0 : IdleRunParamVal;
        // Enum.Parse on the numeric string returns that number as UsageModes; for example, index 2
        // becomes "2" and then the value 2.
        this.PropertiesBlock.UsageMode = (UsageModes)Enum.Parse(typeof(UsageModes), UsageModeIndex.ToString());
    }

    /// <summary>
    /// A root page's offset is absolute. Otherwise the offset is scaled by the implied gap and
    /// shifted by the implied offset. Example: implied offset 1, implied gap 2 and page offset 3
    /// give 1 + 3 × 2 = 7.
    /// </summary>
    private long CalculateNewActualPageOffset() {
        if (this.IsRoot) {
            return this.PageOffset;
        }

        return (this.PropertiesBlock.ImpliedProperties.ImpliedOffset + (this.PageOffset * this.PropertiesBlock.ImpliedProperties.ImpliedGap));

    }

    private void SetupWindow() {
        this.SetWindowPosition();
        this.PreviewKeyDown += this.PropertiesBlockDialogWindow_PreviewKeyDown;
    }

    /// <summary>
    /// PreviewKeyDown tunnels to the window first, so Escape closes it even while a child control
    /// has focus.
    /// </summary>
    private void PropertiesBlockDialogWindow_PreviewKeyDown(object sender, KeyEventArgs e) {
        if (e.Key == Key.Escape) {
            this.Close();
        }
    }

    /// <summary>
    /// Centring waits for Loaded, when SizeToContent has given the window its final size.
    /// </summary>
    private void SetWindowPosition() {
        this.Owner = Application.Current.MainWindow;
        this.Loaded += (object sender, RoutedEventArgs args) => {
            WindowPositionHelper.MoveToScreenCenter(this, null);
        };
    }

    public event PropertyChangedEventHandler PropertyChanged;

    private void OnPropertyChanged(string propertyName) {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
}
