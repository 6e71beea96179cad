/*
 * Exposes a fixed set of read-only static string properties, each of which passes one hard-coded
 * key to GetString and returns whatever that call yields. This part of Local keeps no fields and
 * no cache: every read makes a fresh GetString call with the same literal, so the properties can
 * be read in any order, any number of times, with no setup call first. Callers bind to the
 * property name at compile time, while the lookup itself goes only by the string literal inside
 * each getter. Adding a text means adding one more getter in the same shape.
 */
namespace QualaTix {
    public partial class Local {
        /// <summary>
        /// The literal in each getter spells its own property name exactly. The lookup depends only
        /// on that literal, so renaming the property with a refactoring tool leaves the key, and
        /// the entry it finds, unchanged. Editing the literal alone silently points the property at
        /// a different entry.
        /// </summary>
        public static string RequiredPerformance_Overshoot {
            get {
                // No null or empty check is made on the result. Whatever GetString returns for
                // this key is handed straight to the caller, so any handling of a missing entry is
                // decided inside GetString, not here.
                return GetString("RequiredPerformance_Overshoot");
            }
        }

        /// <summary>
        /// With no setter, callers can only read this value. Changing the displayed text means
        /// changing the entry stored under "Menu_RemoveStep", not assigning to the property.
        /// </summary>
        public static string Menu_RemoveStep {
            get {
                return GetString("Menu_RemoveStep");
            }
        }

        public static string SelectReferenceFile {
            get {
                return GetString("SelectReferenceFile");
            }
        }

        /// <summary>
        /// Nothing is cached. Two reads of SlowApproach_Description make two GetString calls with
        /// the same key, so each read reflects whatever GetString returns at that moment.
        /// </summary>
        public static string SlowApproach_Description {
            get {
                return GetString("SlowApproach_Description");
            }
        }

        /// <summary>
        /// The key keeps the exact spelling of the property name, including the mixed case in
        /// "SetStepByParams". Copy literals character for character when adding similar properties,
        /// because a near-miss key names a different entry.
        /// </summary>
        public static string Error_InvalidSetStepByParamsUsage {
            get {
                return GetString("Error_InvalidSetStepByParamsUsage");
            }
        }

        public static string FwIdentityView_Variant {
            get {
                return GetString("FwIdentityView_Variant");
            }
        }

        public static string RefreshRateValidation {
            get {
                return GetString("RefreshRateValidation");
            }
        }

        /// <summary>
        /// The property is static, so callers read it as Local.MaxOutArgsAllowedError without
        /// creating an instance. The getter touches no instance state, and nothing here needs to be
        /// initialised first.
        /// </summary>
        public static string MaxOutArgsAllowedError {
            get {
                return GetString("MaxOutArgsAllowedError");
            }
        }

        public static string Tooltip_Select {
            get {
                return GetString("Tooltip_Select");
            }
        }

        public static string DCStatuses_GoToEditMode {
            get {
                return GetString("DCStatuses_GoToEditMode");
            }
        }

        /// <summary>
        /// Short, generic keys such as "Examples", "High", "Max", "Save" and "Index" are separate
        /// entries from prefixed keys like "Menu_SaveAs". Every literal in this class is distinct,
        /// so no two properties read the same entry.
        /// </summary>
        public static string Examples {
            get {
                return GetString("Examples");
            }
        }

        public static string LockControl_LockSignalPolarity {
            get {
                return GetString("LockControl_LockSignalPolarity");
            }
        }

        public static string TrajectoryView_SetPositionsError {
            get {
                return GetString("TrajectoryView_SetPositionsError");
            }
        }

        public static string MinimumSamplingRate {
            get {
                return GetString("MinimumSamplingRate");
            }
        }

        /// <summary>
        /// "High" is its own key. Changing the entry behind it affects only callers of this
        /// property, not any prefixed key that contains the same word.
        /// </summary>
        public static string High {
            get {
                return GetString("High");
            }
        }

        public static string DesignMain_AllowChangeSamplingRate {
            get {
                return GetString("DesignMain_AllowChangeSamplingRate");
            }
        }

        public static string Rotary {
            get {
                return GetString("Rotary");
            }
        }

        public static string AutoTuneWindow_AnalyzingInitialControlParameters {
            get {
                return GetString("AutoTuneWindow_AnalyzingInitialControlParameters");
            }
        }

        /// <summary>
        /// The literal contains two underscore-free words joined to a prefix by one underscore. As
        /// with every getter here, the whole string, underscores included, is the key handed to
        /// GetString.
        /// </summary>
        public static string OptimalSettlingByInTarget_InTargetTolerance {
            get {
                return GetString("OptimalSettlingByInTarget_InTargetTolerance");
            }
        }

        /// <summary>
        /// The trailing digit is part of the key, so "HomingBuiltIn_Type4" is looked up as written.
        /// A sibling with a different digit would need its own property and entry.
        /// </summary>
        public static string HomingBuiltIn_Type4 {
            get {
                return GetString("HomingBuiltIn_Type4");
            }
        }

        public static string EventGap {
            get {
                return GetString("EventGap");
            }
        }

        public static string TriggerTypeReserved {
            get {
                return GetString("TriggerTypeReserved");
            }
        }

        public static string SnapshotWnd_SnapshotsManagerTitle {
            get {
                return GetString("SnapshotWnd_SnapshotsManagerTitle");
            }
        }

        public static string LocalsWatchWindow_ModifyingFunctionParametersNotSupported {
            get {
                return GetString("LocalsWatchWindow_ModifyingFunctionParametersNotSupported");
            }
        }

        public static string IdentSetup_MaxMotion {
            get {
                return GetString("IdentSetup_MaxMotion");
            }
        }

        public static string PanelConfig_StartHoming {
            get {
                return GetString("PanelConfig_StartHoming");
            }
        }

        public static string RackAndPinion {
            get {
                return GetString("RackAndPinion");
            }
        }

        public static string FastIdentSetupV_OutputLength {
            get {
                return GetString("FastIdentSetupV_OutputLength");
            }
        }

        public static string IdeControl_Tools {
            get {
                return GetString("IdeControl_Tools");
            }
        }

        /// <summary>
        /// Only this key is read here. Any related messages for the same screen need their own
        /// properties, because one getter never combines several entries.
        /// </summary>
        public static string RequiredPerformances_CannotBeOnlySelected {
            get {
                return GetString("RequiredPerformances_CannotBeOnlySelected");
            }
        }

        /// <summary>
        /// "PanelConfig_LimitDeceleration", "Deceleration", "PanelConfig_Deceleration", "TT_Decel"
        /// and "VectorMotion_EmergDecel" are all separate keys. Editing one entry leaves the other
        /// four texts as they were.
        /// </summary>
        public static string PanelConfig_LimitDeceleration {
            get {
                return GetString("PanelConfig_LimitDeceleration");
            }
        }

        public static string AutoSaveOnLoad {
            get {
                return GetString("AutoSaveOnLoad");
            }
        }

        public static string DisplayLastResults {
            get {
                return GetString("DisplayLastResults");
            }
        }

        public static string Tab_ConstSpeed {
            get {
                return GetString("Tab_ConstSpeed");
            }
        }

        public static string NoForceSensor {
            get {
                return GetString("NoForceSensor");
            }
        }

        public static string DCControl_DownSampling {
            get {
                return GetString("DCControl_DownSampling");
            }
        }

        public static string HomingStep_HardStopByMotorStuck {
            get {
                return GetString("HomingStep_HardStopByMotorStuck");
            }
        }

        /// <summary>
        /// This getter returns only the stored text. It doesn't add exception details or other
        /// runtime data; any such composition has to happen at the call site.
        /// </summary>
        public static string GraphicViewerControl_FailedProcessingRecordedData {
            get {
                return GetString("GraphicViewerControl_FailedProcessingRecordedData");
            }
        }

        /// <summary>
        /// "Deceleration" is the unprefixed member of the deceleration family. Because the literal
        /// has no prefix, it can't clash with "PanelConfig_Deceleration", which is a different
        /// string.
        /// </summary>
        public static string Deceleration {
            get {
                return GetString("Deceleration");
            }
        }

        public static string CBOX_HFinalDir_RevCCW {
            get {
                return GetString("CBOX_HFinalDir_RevCCW");
            }
        }

        public static string Scheduling_None {
            get {
                return GetString("Scheduling_None");
            }
        }

        /// <summary>
        /// The literal is taken exactly as the property name, including the "TT" suffix. The suffix
        /// is part of the key and carries no meaning in this code beyond that.
        /// </summary>
        public static string GetMaxPosErrTT {
            get {
                return GetString("GetMaxPosErrTT");
            }
        }

        public static string ParametersUpload_ToolTip {
            get {
                return GetString("ParametersUpload_ToolTip");
            }
        }

        /// <summary>
        /// Long keys are handled the same as short ones. The full literal, prefix and all, goes to
        /// GetString in one call, with nothing split or trimmed.
        /// </summary>
        public static string HardCodedBlocksHelpTexts_FilterBlockEfficientCodeParamTooltip {
            get {
                return GetString("HardCodedBlocksHelpTexts_FilterBlockEfficientCodeParamTooltip");
            }
        }

        /// <summary>
        /// The getter returns the stored text unchanged. It doesn't insert sizes or limits into the
        /// string; a caller that needs runtime values must add them after reading.
        /// </summary>
        public static string ProcessParams_BINSizeExceeded {
            get {
                return GetString("ProcessParams_BINSizeExceeded");
            }
        }

        public static string HWProtections {
            get {
                return GetString("HWProtections");
            }
        }

        public static string SegRelAbs_RelativeTip {
            get {
                return GetString("SegRelAbs_RelativeTip");
            }
        }

        public static string InvalidSignalConfiguration {
            get {
                return GetString("InvalidSignalConfiguration");
            }
        }

        public static string OverwriteOldest {
            get {
                return GetString("OverwriteOldest");
            }
        }

        /// <summary>
        /// Nothing in this property has side effects. Reading it performs only the GetString lookup
        /// for "Info_ValuesCopiedToClipboard".
        /// </summary>
        public static string Info_ValuesCopiedToClipboard {
            get {
                return GetString("Info_ValuesCopiedToClipboard");
            }
        }

        public static string AuxEncAbsMBToolTip {
            get {
                return GetString("AuxEncAbsMBToolTip");
            }
        }

        /// <summary>
        /// The getter never compares or validates anything. It only yields the stored text for
        /// "DiagramSettingsWindow_IncorrectPassword".
        /// </summary>
        public static string DiagramSettingsWindow_IncorrectPassword {
            get {
                return GetString("DiagramSettingsWindow_IncorrectPassword");
            }
        }

        public static string Configuration_Samples {
            get {
                return GetString("Configuration_Samples");
            }
        }

        public static string RecordingTime {
            get {
                return GetString("RecordingTime");
            }
        }

        public static string ContextMenuHandler_PerformCPS_FullRange {
            get {
                return GetString("ContextMenuHandler_PerformCPS_FullRange");
            }
        }

        public static string PanelConfig_AxisName {
            get {
                return GetString("PanelConfig_AxisName");
            }
        }

        public static string Seg_SpatEventsGap {
            get {
                return GetString("Seg_SpatEventsGap");
            }
        }

        /// <summary>
        /// Like every property here, this one just forwards its literal. It takes no input and
        /// touches no controller or connection state.
        /// </summary>
        public static string FW_EnterPassword {
            get {
                return GetString("FW_EnterPassword");
            }
        }

        public static string IdeControl_MaxLowLevelStepsExceeded {
            get {
                return GetString("IdeControl_MaxLowLevelStepsExceeded");
            }
        }

        public static string Gearing_DenominatorTip {
            get {
                return GetString("Gearing_DenominatorTip");
            }
        }

        public static string Error_UsingPDCommand {
            get {
                return GetString("Error_UsingPDCommand");
            }
        }

        public static string PanelConfig_AxisHomingConfig {
            get {
                return GetString("PanelConfig_AxisHomingConfig");
            }
        }

        public static string InitialVelocitySliderTooltip {
            get {
                return GetString("InitialVelocitySliderTooltip");
            }
        }

        public static string VelSatToolTip {
            get {
                return GetString("VelSatToolTip");
            }
        }

        /// <summary>
        /// The digits and letter case in "ScaledBy1E3" are part of the key and must stay exactly as
        /// written for the lookup to name the same entry.
        /// </summary>
        public static string ControlParameters_ScaledBy1E3 {
            get {
                return GetString("ControlParameters_ScaledBy1E3");
            }
        }

        public static string Mnemonic {
            get {
                return GetString("Mnemonic");
            }
        }

        /// <summary>
        /// "IdentAutomations_AmplitudeAdditionInEachTrial" and
        /// "GetAutomationData_AmplitudeAdditionInEachTrial" share a suffix but are two different
        /// keys. Updating the wording of one leaves the other untouched.
        /// </summary>
        public static string IdentAutomations_AmplitudeAdditionInEachTrial {
            get {
                return GetString("IdentAutomations_AmplitudeAdditionInEachTrial");
            }
        }

        public static string CNC_MaxAxesAccelDescription {
            get {
                return GetString("CNC_MaxAxesAccelDescription");
            }
        }

        public static string IdentificationResults {
            get {
                return GetString("IdentificationResults");
            }
        }

        /// <summary>
        /// "PanelConfig_Deceleration" is distinct from the unprefixed "Deceleration". Callers that
        /// want the prefixed entry must use this property, not the shorter one.
        /// </summary>
        public static string PanelConfig_Deceleration {
            get {
                return GetString("PanelConfig_Deceleration");
            }
        }

        /// <summary>
        /// "Index" is a bare key. Because lookups are by exact literal, it never matches a longer
        /// key that only contains the word.
        /// </summary>
        public static string Index {
            get {
                return GetString("Index");
            }
        }

        public static string FrequencyRangeClearedPrompt {
            get {
                return GetString("FrequencyRangeClearedPrompt");
            }
        }

        public static string OpenCollectorNonIsolated {
            get {
                return GetString("OpenCollectorNonIsolated");
            }
        }

        public static string MotionBlockingSegment {
            get {
                return GetString("MotionBlockingSegment");
            }
        }

        public static string ParametersCopy_CopyParameters {
            get {
                return GetString("ParametersCopy_CopyParameters");
            }
        }

        public static string TrajectoryView_ValidStatus {
            get {
                return GetString("TrajectoryView_ValidStatus");
            }
        }

        public static string DInMode_GeneralInput {
            get {
                return GetString("DInMode_GeneralInput");
            }
        }

        public static string ManageHelper_UseTuneDesignTool {
            get {
                return GetString("ManageHelper_UseTuneDesignTool");
            }
        }

        public static string ContextMenuHandler_ResetGraph {
            get {
                return GetString("ContextMenuHandler_ResetGraph");
            }
        }

        public static string DontShowMarkers {
            get {
                return GetString("DontShowMarkers");
            }
        }

        public static string DCControl_FailedErasingDrawControl {
            get {
                return GetString("DCControl_FailedErasingDrawControl");
            }
        }

        /// <summary>
        /// The trailing "2" belongs to the key, so "ComboBoxItem_MainEvent2" is its own entry,
        /// independent of any entry without the digit.
        /// </summary>
        public static string ComboBoxItem_MainEvent2 {
            get {
                return GetString("ComboBoxItem_MainEvent2");
            }
        }

        public static string LowLevelKeywordNotAllowedUnlessEnabledError {
            get {
                return GetString("LowLevelKeywordNotAllowedUnlessEnabledError");
            }
        }

        public static string Gearing_MasterModulusTip {
            get {
                return GetString("Gearing_MasterModulusTip");
            }
        }

        public static string LoggerWasRunning {
            get {
                return GetString("LoggerWasRunning");
            }
        }

        public static string Counts {
            get {
                return GetString("Counts");
            }
        }

        public static string IdeStatuses_ThreadRunningToolTip {
            get {
                return GetString("IdeStatuses_ThreadRunningToolTip");
            }
        }

        /// <summary>
        /// Reading Save twice means two GetString("Save") calls. No result is stored between reads,
        /// so a change in what GetString returns shows up on the next read.
        /// </summary>
        public static string Save {
            get {
                return GetString("Save");
            }
        }

        public static string FilterTooltipFrequency {
            get {
                return GetString("FilterTooltipFrequency");
            }
        }

        public static string FposView_MotionLimitsStatusTip {
            get {
                return GetString("FposView_MotionLimitsStatusTip");
            }
        }

        public static string PanelConfig_FinalDirectionTooltip {
            get {
                return GetString("PanelConfig_FinalDirectionTooltip");
            }
        }

        public static string MaximalVelocityToDefineStuck {
            get {
                return GetString("MaximalVelocityToDefineStuck");
            }
        }

        public static string MotorDB_Entry_DBKeyNotFound {
            get {
                return GetString("MotorDB_Entry_DBKeyNotFound");
            }
        }

        public static string HallsAdjust_UseToolTip {
            get {
                return GetString("HallsAdjust_UseToolTip");
            }
        }

        public static string LettersOnlyExcluding {
            get {
                return GetString("LettersOnlyExcluding");
            }
        }

        public static string FastIdentHandler_StopAndMotorOff {
            get {
                return GetString("FastIdentHandler_StopAndMotorOff");
            }
        }

        /// <summary>
        /// "OptionsDialog_AllowImplicitCastingWithLoss" and
        /// "OptionsDialog_AllowLosslessImplicitCastingToolTip" are separate keys. One is not
        /// derived from the other.
        /// </summary>
        public static string OptionsDialog_AllowImplicitCastingWithLoss {
            get {
                return GetString("OptionsDialog_AllowImplicitCastingWithLoss");
            }
        }

        public static string MotorName {
            get {
                return GetString("MotorName");
            }
        }

        public static string Measurements {
            get {
                return GetString("Measurements");
            }
        }

        public static string CiVariantAndSizeTT {
            get {
                return GetString("CiVariantAndSizeTT");
            }
        }

        public static string AnalysisBase_MaxChartsReached {
            get {
                return GetString("AnalysisBase_MaxChartsReached");
            }
        }

        public static string MaximalTimedBusVoltage {
            get {
                return GetString("MaximalTimedBusVoltage");
            }
        }

        public static string TorqueCompensationAndLimitations {
            get {
                return GetString("TorqueCompensationAndLimitations");
            }
        }

        public static string FilterConfig_NumeratorOrder {
            get {
                return GetString("FilterConfig_NumeratorOrder");
            }
        }

        /// <summary>
        /// Digits that end keys, as in "Encoder_TableLength1", "Encoder_PositionGap2" and
        /// "Encoder_StartPosition2", are part of the literal. Dropping or changing a digit makes
        /// the getter look up another entry.
        /// </summary>
        public static string Encoder_TableLength1 {
            get {
                return GetString("Encoder_TableLength1");
            }
        }

        public static string HomingStep_SetMotionMode {
            get {
                return GetString("HomingStep_SetMotionMode");
            }
        }

        public static string Direction_Backward {
            get {
                return GetString("Direction_Backward");
            }
        }

        public static string DCControl_ImportSubsystem {
            get {
                return GetString("DCControl_ImportSubsystem");
            }
        }

        /// <summary>
        /// "EventControl_Using2" and "EventControl_Using2And3" are unrelated as far as this code
        /// goes. The longer key isn't built from the shorter one, and each has its own entry.
        /// </summary>
        public static string EventControl_Using2 {
            get {
                return GetString("EventControl_Using2");
            }
        }

        /// <summary>
        /// "Ethernet" is a plain key with no prefix, looked up as written, like the other one-word
        /// keys in this class.
        /// </summary>
        public static string Ethernet {
            get {
                return GetString("Ethernet");
            }
        }

        public static string CommandSource_AnalogInput {
            get {
                return GetString("CommandSource_AnalogInput");
            }
        }

        public static string TemperatureRange_ScheduleTemp3ToolTip {
            get {
                return GetString("TemperatureRange_ScheduleTemp3ToolTip");
            }
        }

        public static string Good {
            get {
                return GetString("Good");
            }
        }

        /// <summary>
        /// This property returns only the stored text for "FwIdentityView_HexDataStatus". It reads
        /// no firmware data itself.
        /// </summary>
        public static string FwIdentityView_HexDataStatus {
            get {
                return GetString("FwIdentityView_HexDataStatus");
            }
        }

        public static string Encoder_PositionGap2 {
            get {
                return GetString("Encoder_PositionGap2");
            }
        }

        public static string SinCosNote {
            get {
                return GetString("SinCosNote");
            }
        }

        public static string AddLibraryFilesDialog_Title {
            get {
                return GetString("AddLibraryFilesDialog_Title");
            }
        }

        public static string Tab_Vector {
            get {
                return GetString("Tab_Vector");
            }
        }

        public static string UserModeToolTip {
            get {
                return GetString("UserModeToolTip");
            }
        }

        public static string ESIMismatchDescription {
            get {
                return GetString("ESIMismatchDescription");
            }
        }

        public static string ShapingInput_SecondFrequency {
            get {
                return GetString("ShapingInput_SecondFrequency");
            }
        }

        /// <summary>
        /// Only the text is returned. Whether simulation applies is decided elsewhere, not by
        /// reading this property.
        /// </summary>
        public static string PerformAutoPhasing_SimulationMode {
            get {
                return GetString("PerformAutoPhasing_SimulationMode");
            }
        }

        public static string Seg_MaxAxesAccel {
            get {
                return GetString("Seg_MaxAxesAccel");
            }
        }

        public static string AuxPosition {
            get {
                return GetString("AuxPosition");
            }
        }

        public static string ChooseAction {
            get {
                return GetString("ChooseAction");
            }
        }

        public static string LinearInterpolation {
            get {
                return GetString("LinearInterpolation");
            }
        }

        /// <summary>
        /// The uppercase run "JRAT" is kept verbatim in the literal. Any change in spelling or case
        /// makes the literal differ from the existing key.
        /// </summary>
        public static string MessageHandler_FullAutoTuneUserJRAT {
            get {
                return GetString("MessageHandler_FullAutoTuneUserJRAT");
            }
        }

        public static string ToolTip_AutoPhasingMethod {
            get {
                return GetString("ToolTip_AutoPhasingMethod");
            }
        }

        public static string Reading {
            get {
                return GetString("Reading");
            }
        }

        public static string RemoteSupportTitle {
            get {
                return GetString("RemoteSupportTitle");
            }
        }

        public static string ModelUploadDownload_InvalidLowPoleFrequency {
            get {
                return GetString("ModelUploadDownload_InvalidLowPoleFrequency");
            }
        }

        public static string ManageArrays_Error_ParameterUnsupported {
            get {
                return GetString("ManageArrays_Error_ParameterUnsupported");
            }
        }

        public static string Parameter {
            get {
                return GetString("Parameter");
            }
        }

        /// <summary>
        /// This getter reads its own key, not "EventControl_Using2" followed by extra text. The two
        /// properties make independent lookups.
        /// </summary>
        public static string EventControl_Using2And3 {
            get {
                return GetString("EventControl_Using2And3");
            }
        }

        public static string IDoNotKnow {
            get {
                return GetString("IDoNotKnow");
            }
        }

        public static string Shortcut_AxisDefined {
            get {
                return GetString("Shortcut_AxisDefined");
            }
        }

        public static string TriggerTypeNotEqualTo {
            get {
                return GetString("TriggerTypeNotEqualTo");
            }
        }

        /// <summary>
        /// "InvalidFile" returns a stored text only. It doesn't examine any file; the caller
        /// decides when the text applies.
        /// </summary>
        public static string InvalidFile {
            get {
                return GetString("InvalidFile");
            }
        }

        public static string ConfigurePositionLockDescription {
            get {
                return GetString("ConfigurePositionLockDescription");
            }
        }

        public static string FW_DownloadInProgress {
            get {
                return GetString("FW_DownloadInProgress");
            }
        }

        public static string TanDesc {
            get {
                return GetString("TanDesc");
            }
        }

        public static string ParameterInputFieldsSupport {
            get {
                return GetString("ParameterInputFieldsSupport");
            }
        }

        public static string ShapingAccDec_AccDecShapingToolTip {
            get {
                return GetString("ShapingAccDec_AccDecShapingToolTip");
            }
        }

        /// <summary>
        /// The "TT_" prefix is part of the key string. Like "TT_Decel" below, it is looked up
        /// exactly as written.
        /// </summary>
        public static string TT_JerkMode {
            get {
                return GetString("TT_JerkMode");
            }
        }

        public static string TriggerDataV_ActualGap {
            get {
                return GetString("TriggerDataV_ActualGap");
            }
        }

        public static string SafetyLimitsClosedLoop {
            get {
                return GetString("SafetyLimitsClosedLoop");
            }
        }

        public static string CompFiltCutoffFreqTT {
            get {
                return GetString("CompFiltCutoffFreqTT");
            }
        }

        public static string Characteristic {
            get {
                return GetString("Characteristic");
            }
        }

        public static string VelFFW {
            get {
                return GetString("VelFFW");
            }
        }

        public static string AxisSelectionRequired {
            get {
                return GetString("AxisSelectionRequired");
            }
        }

        public static string IdentExcitationTable_Start {
            get {
                return GetString("IdentExcitationTable_Start");
            }
        }

        public static string Tab_Flt {
            get {
                return GetString("Tab_Flt");
            }
        }

        public static string PhasingCurrent {
            get {
                return GetString("PhasingCurrent");
            }
        }

        public static string FeedbackLocation {
            get {
                return GetString("FeedbackLocation");
            }
        }

        public static string RequiredPerformance_JitterDescription {
            get {
                return GetString("RequiredPerformance_JitterDescription");
            }
        }

        public static string OptionsDialog_AllowLosslessImplicitCastingToolTip {
            get {
                return GetString("OptionsDialog_AllowLosslessImplicitCastingToolTip");
            }
        }

        public static string Error_InvalidAxisSetup {
            get {
                return GetString("Error_InvalidAxisSetup");
            }
        }

        public static string PanelConfig_MotorOffAtEnd {
            get {
                return GetString("PanelConfig_MotorOffAtEnd");
            }
        }

        public static string Tools_User_PasteToolTip {
            get {
                return GetString("Tools_User_PasteToolTip");
            }
        }

        public static string MinFreq {
            get {
                return GetString("MinFreq");
            }
        }

        public static string TextBlocksSettingsWnd_Title {
            get {
                return GetString("TextBlocksSettingsWnd_Title");
            }
        }

        public static string DesignManagement_ScalingToolTip {
            get {
                return GetString("DesignManagement_ScalingToolTip");
            }
        }

        public static string BitwiseAND {
            get {
                return GetString("BitwiseAND");
            }
        }

        /// <summary>
        /// The getter returns the same key on every read and adds no unit information. Any
        /// unit-specific wording must be in the stored entry or added by the caller.
        /// </summary>
        public static string MinMaxDefaultDependOnUnit {
            get {
                return GetString("MinMaxDefaultDependOnUnit");
            }
        }

        /// <summary>
        /// "ParametersUpload_SkipEthernetIP", "ParametersUpload_ToolTip" and
        /// "ParametersDownload_ErrorReadingFile" are separate keys. The shared prefix only groups
        /// them by name.
        /// </summary>
        public static string ParametersUpload_SkipEthernetIP {
            get {
                return GetString("ParametersUpload_SkipEthernetIP");
            }
        }

        public static string Error_FailedMotionToStart {
            get {
                return GetString("Error_FailedMotionToStart");
            }
        }

        public static string HomeSwitchEdgeTypeSelectionRequired {
            get {
                return GetString("HomeSwitchEdgeTypeSelectionRequired");
            }
        }

        public static string FposTable_InsertRowBefore {
            get {
                return GetString("FposTable_InsertRowBefore");
            }
        }

        public static string IdeControl_AddFromLibrary {
            get {
                return GetString("IdeControl_AddFromLibrary");
            }
        }

        public static string ChartM_Positions {
            get {
                return GetString("ChartM_Positions");
            }
        }

        public static string AdminView_WindowTitle {
            get {
                return GetString("AdminView_WindowTitle");
            }
        }

        /// <summary>
        /// The key is spelled "COMPort" with this casing. Keep it identical when moving or copying
        /// the property, because the literal is the only link to the entry.
        /// </summary>
        public static string COMPort {
            get {
                return GetString("COMPort");
            }
        }

        public static string BatchConvertToCSV {
            get {
                return GetString("BatchConvertToCSV");
            }
        }

        public static string NoMatchingParameters {
            get {
                return GetString("NoMatchingParameters");
            }
        }

        public static string CorrectEventTable {
            get {
                return GetString("CorrectEventTable");
            }
        }

        /// <summary>
        /// "FrequencyTitle" and "FrequencyHeader" are two keys, so a screen can show different
        /// texts for each. Changing one entry doesn't change the other.
        /// </summary>
        public static string FrequencyTitle {
            get {
                return GetString("FrequencyTitle");
            }
        }

        public static string EventControl_ErrorReadingRemoteUnitState {
            get {
                return GetString("EventControl_ErrorReadingRemoteUnitState");
            }
        }

        public static string SuggestDampingWindow_PeakRatio {
            get {
                return GetString("SuggestDampingWindow_PeakRatio");
            }
        }

        public static string EventControl_MicroSec {
            get {
                return GetString("EventControl_MicroSec");
            }
        }

        public static string Menu_Paste {
            get {
                return GetString("Menu_Paste");
            }
        }

        public static string Tab_AutoIdent {
            get {
                return GetString("Tab_AutoIdent");
            }
        }

        public static string Seg_GenData {
            get {
                return GetString("Seg_GenData");
            }
        }

        public static string HallsAdjust_Now {
            get {
                return GetString("HallsAdjust_Now");
            }
        }

        public static string Feedback_Event_TableModifiedIgnored {
            get {
                return GetString("Feedback_Event_TableModifiedIgnored");
            }
        }

        public static string LoggerFIFOModeTT {
            get {
                return GetString("LoggerFIFOModeTT");
            }
        }

        public static string UIValidator_FailedReadingControllerData {
            get {
                return GetString("UIValidator_FailedReadingControllerData");
            }
        }

        public static string FrequencyHeader {
            get {
                return GetString("FrequencyHeader");
            }
        }

        /// <summary>
        /// "RLS" is used exactly as the three-letter literal. Nothing here expands or interprets
        /// it; GetString receives those three characters.
        /// </summary>
        public static string RLS {
            get {
                return GetString("RLS");
            }
        }

        public static string DCStatusLed_NoDCC_Tooltip {
            get {
                return GetString("DCStatusLed_NoDCC_Tooltip");
            }
        }

        public static string Error_InvalidValueStatusFactor {
            get {
                return GetString("Error_InvalidValueStatusFactor");
            }
        }

        public static string CurrentPIGain {
            get {
                return GetString("CurrentPIGain");
            }
        }

        public static string IdentSetup_NumberOfPointsPerPeriod {
            get {
                return GetString("IdentSetup_NumberOfPointsPerPeriod");
            }
        }

        public static string VirtualEncoderValueToolTip {
            get {
                return GetString("VirtualEncoderValueToolTip");
            }
        }

        public static string RemoteFPGA_FailedTurningMotorsOff {
            get {
                return GetString("RemoteFPGA_FailedTurningMotorsOff");
            }
        }

        /// <summary>
        /// This key differs from "IdentAutomations_AmplitudeAdditionInEachTrial" only in its
        /// prefix. The two lookups are independent, so keep both entries if both properties are
        /// used.
        /// </summary>
        public static string GetAutomationData_AmplitudeAdditionInEachTrial {
            get {
                return GetString("GetAutomationData_AmplitudeAdditionInEachTrial");
            }
        }

        public static string AliasAxis_UnsupportedAxis {
            get {
                return GetString("AliasAxis_UnsupportedAxis");
            }
        }

        public static string FloorDesc {
            get {
                return GetString("FloorDesc");
            }
        }

        public static string RemoteSupportDiscussion {
            get {
                return GetString("RemoteSupportDiscussion");
            }
        }

        /// <summary>
        /// The trailing digit in "StaticBrakeMode2" is part of the key. As with "Disable2" and
        /// "StallRecalibrationNote2", the entry without the digit would be a different one.
        /// </summary>
        public static string StaticBrakeMode2 {
            get {
                return GetString("StaticBrakeMode2");
            }
        }

        public static string Seg_Helix {
            get {
                return GetString("Seg_Helix");
            }
        }

        public static string FloatingWindow_IOsFunctionalitiesTitle {
            get {
                return GetString("FloatingWindow_IOsFunctionalitiesTitle");
            }
        }

        public static string Status_NonAxisKeyword {
            get {
                return GetString("Status_NonAxisKeyword");
            }
        }

        public static string LoadedFromFlash {
            get {
                return GetString("LoadedFromFlash");
            }
        }

        public static string NominalVoltage {
            get {
                return GetString("NominalVoltage");
            }
        }

        public static string RequiredPerformance_SettlingTimeDescription {
            get {
                return GetString("RequiredPerformance_SettlingTimeDescription");
            }
        }

        /// <summary>
        /// "FPGA_AGD1XX_ECFileName" and "FPGA_AGD1XX_DownloadTT" share a prefix but are separate
        /// lookups. The literal, including the "XX", must match the stored entry exactly.
        /// </summary>
        public static string FPGA_AGD1XX_ECFileName {
            get {
                return GetString("FPGA_AGD1XX_ECFileName");
            }
        }

        public static string SaveChangesToFlash {
            get {
                return GetString("SaveChangesToFlash");
            }
        }

        /// <summary>
        /// The getter returns the stored text as-is and doesn't call string.Format. Any placeholder
        /// filling must happen at the call site after the read.
        /// </summary>
        public static string MapTypeFormat {
            get {
                return GetString("MapTypeFormat");
            }
        }

        public static string Joystick_Vel_AnalogInput {
            get {
                return GetString("Joystick_Vel_AnalogInput");
            }
        }

        public static string ConfigView_FailedLoadingFile {
            get {
                return GetString("ConfigView_FailedLoadingFile");
            }
        }

        public static string ManageArrays_Error_FileVersionNewer {
            get {
                return GetString("ManageArrays_Error_FileVersionNewer");
            }
        }

        public static string CNC_CreateDirFailed {
            get {
                return GetString("CNC_CreateDirFailed");
            }
        }

        public static string ApplyOnMarkersRange {
            get {
                return GetString("ApplyOnMarkersRange");
            }
        }

        public static string Max {
            get {
                return GetString("Max");
            }
        }

        public static string Text_AxesGroupsTable {
            get {
                return GetString("Text_AxesGroupsTable");
            }
        }

        /// <summary>
        /// The trailing "1" is part of the key, and "CommandSource_TextInCodeBehind1" is unrelated
        /// in this code to "CommandSource_AnalogInput" beyond the shared prefix.
        /// </summary>
        public static string CommandSource_TextInCodeBehind1 {
            get {
                return GetString("CommandSource_TextInCodeBehind1");
            }
        }

        public static string ALS_MoreLessButtonControl_LessTooltip {
            get {
                return GetString("ALS_MoreLessButtonControl_LessTooltip");
            }
        }

        public static string MaximalAllowedMotorCurrentValueTT {
            get {
                return GetString("MaximalAllowedMotorCurrentValueTT");
            }
        }

        public static string VirtualEncoderModRev {
            get {
                return GetString("VirtualEncoderModRev");
            }
        }

        public static string FloatingDOut_NoteText {
            get {
                return GetString("FloatingDOut_NoteText");
            }
        }

        public static string ALS_AdvancedView_IncreasedMotorStiffness {
            get {
                return GetString("ALS_AdvancedView_IncreasedMotorStiffness");
            }
        }

        public static string Printf_ArgumentTypeMismatch {
            get {
                return GetString("Printf_ArgumentTypeMismatch");
            }
        }

        public static string HomingStep_EnableLock {
            get {
                return GetString("HomingStep_EnableLock");
            }
        }

        /// <summary>
        /// The "2" suffix is part of the key. The property names one entry and never falls back to
        /// a similarly named key without the digit.
        /// </summary>
        public static string StallRecalibrationNote2 {
            get {
                return GetString("StallRecalibrationNote2");
            }
        }

        public static string StaticAllocationIntersectsError {
            get {
                return GetString("StaticAllocationIntersectsError");
            }
        }

        public static string FPOS_CantStartMotion {
            get {
                return GetString("FPOS_CantStartMotion");
            }
        }

        public static string Menu_SaveAs {
            get {
                return GetString("Menu_SaveAs");
            }
        }

        public static string DesignMain_ErrorParsingActualOutputPortsNum {
            get {
                return GetString("DesignMain_ErrorParsingActualOutputPortsNum");
            }
        }

        public static string TableHeader_PulseWidth {
            get {
                return GetString("TableHeader_PulseWidth");
            }
        }

        public static string DesignMain_SamplingRateZero {
            get {
                return GetString("DesignMain_SamplingRateZero");
            }
        }

        public static string StandardDeviation {
            get {
                return GetString("StandardDeviation");
            }
        }

        public static string FloatingUPConsole_Buffer {
            get {
                return GetString("FloatingUPConsole_Buffer");
            }
        }

        public static string UseRightClickToAccessMenu {
            get {
                return GetString("UseRightClickToAccessMenu");
            }
        }

        public static string IDEStatuses_StatusesEmbeddedInTools {
            get {
                return GetString("IDEStatuses_StatusesEmbeddedInTools");
            }
        }

        /// <summary>
        /// "SnapshotWnd_TakeAutoSnapshot" and "AutoTakeSnapshot" are two different keys. Each is
        /// looked up on its own, and editing one leaves the other unchanged.
        /// </summary>
        public static string SnapshotWnd_TakeAutoSnapshot {
            get {
                return GetString("SnapshotWnd_TakeAutoSnapshot");
            }
        }

        /// <summary>
        /// "TT_Decel" is one of several deceleration-related keys in this class and is looked up
        /// independently of "Deceleration" and "PanelConfig_Deceleration".
        /// </summary>
        public static string TT_Decel {
            get {
                return GetString("TT_Decel");
            }
        }

        public static string FailedCreatingGraphData {
            get {
                return GetString("FailedCreatingGraphData");
            }
        }

        public static string Error_SelectSetupFile {
            get {
                return GetString("Error_SelectSetupFile");
            }
        }

        public static string LongTrajectoryView_DownloadedSegments {
            get {
                return GetString("LongTrajectoryView_DownloadedSegments");
            }
        }

        public static string FPGA_AGD1XX_DownloadTT {
            get {
                return GetString("FPGA_AGD1XX_DownloadTT");
            }
        }

        public static string TimeoutToolTip {
            get {
                return GetString("TimeoutToolTip");
            }
        }

        public static string ALS_ViewModel_NoActualsToImprove {
            get {
                return GetString("ALS_ViewModel_NoActualsToImprove");
            }
        }

        public static string ParametersDownload_ErrorReadingFile {
            get {
                return GetString("ParametersDownload_ErrorReadingFile");
            }
        }

        public static string SamplingFrequency {
            get {
                return GetString("SamplingFrequency");
            }
        }

        public static string ConfigureTableTip {
            get {
                return GetString("ConfigureTableTip");
            }
        }

        public static string SnapshotWnd_RestoreSnapshot {
            get {
                return GetString("SnapshotWnd_RestoreSnapshot");
            }
        }

        public static string TrajectoryView_OverwriteWarning {
            get {
                return GetString("TrajectoryView_OverwriteWarning");
            }
        }

        public static string HallsAdjust_MotionSpeed {
            get {
                return GetString("HallsAdjust_MotionSpeed");
            }
        }

        public static string IdeControl_DownloadSuccess {
            get {
                return GetString("IdeControl_DownloadSuccess");
            }
        }

        public static string NumberTypes_UnresolvedParamType {
            get {
                return GetString("NumberTypes_UnresolvedParamType");
            }
        }

        public static string ModeSwitching_AutoSwitchOnPositionThresholdToolTip {
            get {
                return GetString("ModeSwitching_AutoSwitchOnPositionThresholdToolTip");
            }
        }

        public static string ToolTip_InitVoltRiseTime {
            get {
                return GetString("ToolTip_InitVoltRiseTime");
            }
        }

        /// <summary>
        /// The getter makes one GetString call with this literal and returns its result. No other
        /// deceleration key is consulted as a fallback.
        /// </summary>
        public static string VectorMotion_EmergDecel {
            get {
                return GetString("VectorMotion_EmergDecel");
            }
        }

        public static string PtpMotionView_JerkButtonTT {
            get {
                return GetString("PtpMotionView_JerkButtonTT");
            }
        }

        public static string HomingControl_HomingStepTT {
            get {
                return GetString("HomingControl_HomingStepTT");
            }
        }

        public static string PreFilterOnPositionReference {
            get {
                return GetString("PreFilterOnPositionReference");
            }
        }

        public static string TerminalControl_TrimLongMessages {
            get {
                return GetString("TerminalControl_TrimLongMessages");
            }
        }

        public static string RisingTime {
            get {
                return GetString("RisingTime");
            }
        }

        public static string ToolTip_EndSearchAt {
            get {
                return GetString("ToolTip_EndSearchAt");
            }
        }

        public static string FullScale {
            get {
                return GetString("FullScale");
            }
        }

        /// <summary>
        /// The key contains two underscores and two digits exactly as written, and all of them are
        /// passed unchanged to GetString.
        /// </summary>
        public static string HWP_2_2 {
            get {
                return GetString("HWP_2_2");
            }
        }

        /// <summary>
        /// "Disable2" is its own entry. The digit keeps it apart from any key spelled without it,
        /// so both can hold different texts.
        /// </summary>
        public static string Disable2 {
            get {
                return GetString("Disable2");
            }
        }

        public static string Error_AutoTuningInjectionOn {
            get {
                return GetString("Error_AutoTuningInjectionOn");
            }
        }

        public static string Joystick_Pos_DirectMode {
            get {
                return GetString("Joystick_Pos_DirectMode");
            }
        }

        /// <summary>
        /// This key has no "SnapshotWnd_" prefix, so it names a different entry from
        /// "SnapshotWnd_TakeAutoSnapshot" even though the words overlap.
        /// </summary>
        public static string AutoTakeSnapshot {
            get {
                return GetString("AutoTakeSnapshot");
            }
        }

        public static string Encoder_StartPosition2 {
            get {
                return GetString("Encoder_StartPosition2");
            }
        }

        public static string NoteControlParams {
            get {
                return GetString("NoteControlParams");
            }
        }

        /// <summary>
        /// Only the stored text is returned. How many values were written, if shown at all, has to
        /// be added by the caller.
        /// </summary>
        public static string ConvertFromG_ValuesWritten {
            get {
                return GetString("ConvertFromG_ValuesWritten");
            }
        }

        /// <summary>
        /// This last property follows the same pattern as all the others: it takes no input, keeps
        /// no state and forwards one distinct literal to GetString on every read.
        /// </summary>
        public static string TorqueCompMode {
            get {
                return GetString("TorqueCompMode");
            }
        }
    }
}
