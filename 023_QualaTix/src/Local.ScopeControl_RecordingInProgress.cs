/*
 * Exposes each interface text as a read-only static property whose getter hands one fixed key to
 * GetString and returns that call's result unchanged. Every key literal equals the name of its
 * property, and the class keeps no field, so each read repeats the lookup and returns the text for
 * whatever language is in effect at that moment. The properties share no state and depend on no
 * order of calls, and because they are static a caller never needs an instance.
 */
namespace QualaTix {
    public partial class Local {
        /// <summary>
        /// No backing field stores the result, so every read calls GetString again. A caller that
        /// saves the returned string keeps the old language after a switch; a caller that reads the
        /// property again gets the new one.
        /// </summary>
        public static string ScopeControl_RecordingInProgress {
            get {
                return GetString("ScopeControl_RecordingInProgress");
            }
        }
        
        /// <summary>
        /// The properties are independent, so their order in the class has no effect on any lookup.
        /// A new entry can go anywhere as long as it has the same shape: one getter and one literal
        /// key equal to the property name.
        /// </summary>
        public static string ClearHistory {
            get {
                return GetString("ClearHistory");
            }
        }
        
        /// <summary>
        /// The key is written as a literal rather than with nameof. Renaming the property with a
        /// refactoring tool therefore leaves the lookup on the old key, and editing only the
        /// literal points the property at a different entry.
        /// </summary>
        public static string FloatingIOsFuncs_DiscreteIOs {
            get {
                return GetString("FloatingIOsFuncs_DiscreteIOs");
            }
        }
        
        public static string CommonLabels_EmergencyDecel {
            get {
                return GetString("CommonLabels_EmergencyDecel");
            }
        }
        
        public static string MaxNoiseQuality {
            get {
                return GetString("MaxNoiseQuality");
            }
        }
        
        public static string SendingDrawControlData {
            get {
                return GetString("SendingDrawControlData");
            }
        }
        
        /// <summary>
        /// Name and key must change together. If the literal drifts from the property name, the
        /// pattern that every key equals its property name breaks, and searching for a key no
        /// longer leads to the property that reads it.
        /// </summary>
        public static string UnableToIdentifyPosErrData {
            get {
                return GetString("UnableToIdentifyPosErrData");
            }
        }
        
        public static string SingleDominantFlexibleJoint {
            get {
                return GetString("SingleDominantFlexibleJoint");
            }
        }
        
        public static string Error_ErrorRecording {
            get {
                return GetString("Error_ErrorRecording");
            }
        }
        
        public static string PtpSettlingTime {
            get {
                return GetString("PtpSettlingTime");
            }
        }
        
        public static string ProjectExplorer_ConfirmDelete {
            get {
                return GetString("ProjectExplorer_ConfirmDelete");
            }
        }
        
        public static string FloatingUPConsole_SaveDialogTitle {
            get {
                return GetString("FloatingUPConsole_SaveDialogTitle");
            }
        }
        
        public static string UsePDInputs {
            get {
                return GetString("UsePDInputs");
            }
        }
        
        /// <summary>
        /// Underscores and long compound words are plain characters in the literal. Nothing splits
        /// the key or handles its prefix separately; the whole string goes to GetString as written.
        /// </summary>
        public static string CurrCmdSrc_ScheduledValuesInterpolated {
            get {
                return GetString("CurrCmdSrc_ScheduledValuesInterpolated");
            }
        }
        
        public static string FW_MissingFile {
            get {
                return GetString("FW_MissingFile");
            }
        }
        
        public static string ConvertFromG_SourceGFile {
            get {
                return GetString("ConvertFromG_SourceGFile");
            }
        }
        
        public static string SinCosStatusOK {
            get {
                return GetString("SinCosStatusOK");
            }
        }
        
        public static string Ident_ForceMotorOff {
            get {
                return GetString("Ident_ForceMotorOff");
            }
        }
        
        public static string AppendReferenceData_TimeDataMismatch {
            get {
                return GetString("AppendReferenceData_TimeDataMismatch");
            }
        }
        
        public static string OptimizationParams_ParametersSelectedForOptimization {
            get {
                return GetString("OptimizationParams_ParametersSelectedForOptimization");
            }
        }
        
        public static string ChartM_Currents {
            get {
                return GetString("ChartM_Currents");
            }
        }
        
        public static string HeaderLabel_VelEqTh3 {
            get {
                return GetString("HeaderLabel_VelEqTh3");
            }
        }
        
        public static string InvolvedAxes_LabelInvolvedAxes {
            get {
                return GetString("InvolvedAxes_LabelInvolvedAxes");
            }
        }
        
        public static string FeedbackType_OnLoadRotary {
            get {
                return GetString("FeedbackType_OnLoadRotary");
            }
        }
        
        public static string PulseConfig_PolarityOffState {
            get {
                return GetString("PulseConfig_PolarityOffState");
            }
        }
        
        public static string ErrorWhileWaitingForRecording {
            get {
                return GetString("ErrorWhileWaitingForRecording");
            }
        }
        
        /// <summary>
        /// The TT suffix here and the ToolTip suffix on keys such as VelPiGainToolTip are different
        /// character sequences. Each key keeps the suffix spelling it has, and the two forms cannot
        /// stand in for each other.
        /// </summary>
        public static string EventControl_EventTableSrcTT {
            get {
                return GetString("EventControl_EventTableSrcTT");
            }
        }
        
        public static string UPAutoExec {
            get {
                return GetString("UPAutoExec");
            }
        }
        
        public static string DCCtoC_Result_UnresolvedInReferencedByOut {
            get {
                return GetString("DCCtoC_Result_UnresolvedInReferencedByOut");
            }
        }
        
        public static string BadInputParameters {
            get {
                return GetString("BadInputParameters");
            }
        }
        
        public static string RunIdentification_ErrorConcludingCycle {
            get {
                return GetString("RunIdentification_ErrorConcludingCycle");
            }
        }
        
        public static string YellowLedTT {
            get {
                return GetString("YellowLedTT");
            }
        }
        
        public static string IdeControl_FixIndentationCurrentFile {
            get {
                return GetString("IdeControl_FixIndentationCurrentFile");
            }
        }
        
        public static string BusVoltage {
            get {
                return GetString("BusVoltage");
            }
        }
        
        public static string ControlParameters {
            get {
                return GetString("ControlParameters");
            }
        }
        
        public static string FastIdent_FailedInsertingNewFrequencies {
            get {
                return GetString("FastIdent_FailedInsertingNewFrequencies");
            }
        }
        
        public static string PulseConfig_PulseWidth {
            get {
                return GetString("PulseConfig_PulseWidth");
            }
        }
        
        public static string DiscoverConnections {
            get {
                return GetString("DiscoverConnections");
            }
        }
        
        public static string HomingStep_MoveToLockPosition {
            get {
                return GetString("HomingStep_MoveToLockPosition");
            }
        }
        
        public static string FindWnd_Title {
            get {
                return GetString("FindWnd_Title");
            }
        }
        
        public static string HorizontalGridLines {
            get {
                return GetString("HorizontalGridLines");
            }
        }
        
        public static string Tab_GeneralTriggers {
            get {
                return GetString("Tab_GeneralTriggers");
            }
        }
        
        public static string GraphicViewerControl_InputDataLengthExceeds {
            get {
                return GetString("GraphicViewerControl_InputDataLengthExceeds");
            }
        }
        
        public static string PanelConfig_NavigateToTuneAutoPhasing {
            get {
                return GetString("PanelConfig_NavigateToTuneAutoPhasing");
            }
        }
        
        public static string FailedGeneratingMatlabScript {
            get {
                return GetString("FailedGeneratingMatlabScript");
            }
        }
        
        public static string JerkHandler_MotorInMotion {
            get {
                return GetString("JerkHandler_MotorInMotion");
            }
        }
        
        public static string Communication {
            get {
                return GetString("Communication");
            }
        }
        
        public static string VirtualEncoderSource {
            get {
                return GetString("VirtualEncoderSource");
            }
        }
        
        public static string FPOS_EmptyTargets {
            get {
                return GetString("FPOS_EmptyTargets");
            }
        }
        
        public static string ConvertFromG_Adaptive {
            get {
                return GetString("ConvertFromG_Adaptive");
            }
        }
        
        public static string PointToPoint_RepMode {
            get {
                return GetString("PointToPoint_RepMode");
            }
        }
        
        public static string RepeatedMotion_StepToolTip {
            get {
                return GetString("RepeatedMotion_StepToolTip");
            }
        }
        
        public static string Finish {
            get {
                return GetString("Finish");
            }
        }
        
        public static string TimeoutLabel {
            get {
                return GetString("TimeoutLabel");
            }
        }
        
        public static string ManageConnection_CAN {
            get {
                return GetString("ManageConnection_CAN");
            }
        }
        
        /// <summary>
        /// The getter returns the looked-up string without passing it to string.Format or any other
        /// processing. Any substitution that the text may need is left to the caller.
        /// </summary>
        public static string ContextMenuHandler_SeeAllX {
            get {
                return GetString("ContextMenuHandler_SeeAllX");
            }
        }
        
        /// <summary>
        /// The digit is part of a fixed literal. No key in this class is built at run time from an
        /// index, so a caller cannot reach another numbered text by arithmetic and has to read the
        /// property for that text.
        /// </summary>
        public static string AutoPhasing_Mode3 {
            get {
                return GetString("AutoPhasing_Mode3");
            }
        }
        
        public static string AnalysisBase_InvalidNewVectorName {
            get {
                return GetString("AnalysisBase_InvalidNewVectorName");
            }
        }
        
        public static string RemoteCANAccess {
            get {
                return GetString("RemoteCANAccess");
            }
        }
        
        public static string RemoteFPGA_DownloadEndedSuccessfully {
            get {
                return GetString("RemoteFPGA_DownloadEndedSuccessfully");
            }
        }
        
        public static string VelPiGainToolTip {
            get {
                return GetString("VelPiGainToolTip");
            }
        }
        
        public static string Feedback_Event_FailedProcessingFile {
            get {
                return GetString("Feedback_Event_FailedProcessingFile");
            }
        }
        
        public static string TachoError {
            get {
                return GetString("TachoError");
            }
        }
        
        public static string ConfigView_WarningOldFormat {
            get {
                return GetString("ConfigView_WarningOldFormat");
            }
        }
        
        public static string PhasingDomain_Current {
            get {
                return GetString("PhasingDomain_Current");
            }
        }
        
        public static string UPM_MotionInProgress {
            get {
                return GetString("UPM_MotionInProgress");
            }
        }
        
        public static string IdeControl_EraseUserProgram {
            get {
                return GetString("IdeControl_EraseUserProgram");
            }
        }
        
        public static string Learn_AccelerationToolTip {
            get {
                return GetString("Learn_AccelerationToolTip");
            }
        }
        
        public static string FindWnd_LookIn {
            get {
                return GetString("FindWnd_LookIn");
            }
        }
        
        public static string ConstVelView_RecordingLengthTextBoxTT {
            get {
                return GetString("ConstVelView_RecordingLengthTextBoxTT");
            }
        }
        
        public static string ExtendedStatuses {
            get {
                return GetString("ExtendedStatuses");
            }
        }
        
        public static string DCStatuses_GoToEditModeTooltip {
            get {
                return GetString("DCStatuses_GoToEditModeTooltip");
            }
        }
        
        public static string RawDataPointsForSpline {
            get {
                return GetString("RawDataPointsForSpline");
            }
        }
        
        public static string ALS_AdvancedView_BetterCoggingRejection {
            get {
                return GetString("ALS_AdvancedView_BetterCoggingRejection");
            }
        }
        
        public static string FilterCommon_LDLG2FP {
            get {
                return GetString("FilterCommon_LDLG2FP");
            }
        }
        
        public static string AuxUserUnitsPerSec {
            get {
                return GetString("AuxUserUnitsPerSec");
            }
        }
        
        public static string CurrentOpenLoop_DisableCurrentCommand {
            get {
                return GetString("CurrentOpenLoop_DisableCurrentCommand");
            }
        }
        
        public static string ConfigView_OlderCSVNotSupported {
            get {
                return GetString("ConfigView_OlderCSVNotSupported");
            }
        }
        
        public static string EncoderCountsPerLoadRotation {
            get {
                return GetString("EncoderCountsPerLoadRotation");
            }
        }
        
        public static string DesignManagement_SampleFrequencyToolTip {
            get {
                return GetString("DesignManagement_SampleFrequencyToolTip");
            }
        }
        
        public static string ECAM_Master_Gap {
            get {
                return GetString("ECAM_Master_Gap");
            }
        }
        
        public static string HistoryWindowNotificationAreaView_ToolTip {
            get {
                return GetString("HistoryWindowNotificationAreaView_ToolTip");
            }
        }
        
        public static string ALS_ExpertView_TuningQualityEstimation {
            get {
                return GetString("ALS_ExpertView_TuningQualityEstimation");
            }
        }
        
        public static string EnableToolTip {
            get {
                return GetString("EnableToolTip");
            }
        }
        
        public static string SlowApproach_Positive {
            get {
                return GetString("SlowApproach_Positive");
            }
        }
        
        public static string CommandShowHelp_ClosedLoopShapeQualityEstimation {
            get {
                return GetString("CommandShowHelp_ClosedLoopShapeQualityEstimation");
            }
        }
        
        public static string OscilloscopeVectorColorTT {
            get {
                return GetString("OscilloscopeVectorColorTT");
            }
        }
        
        public static string UnsupportedOtherGearType {
            get {
                return GetString("UnsupportedOtherGearType");
            }
        }
        
        public static string LockControl_LockValTable {
            get {
                return GetString("LockControl_LockValTable");
            }
        }
        
        /// <summary>
        /// CiFaults_4 is one complete key, just like Trigger2, Note22 and IdeControl_WatchWindow2.
        /// The number is never parsed, and it does not imply that neighbouring numbers appear among
        /// these properties.
        /// </summary>
        public static string CiFaults_4 {
            get {
                return GetString("CiFaults_4");
            }
        }
        
        public static string BrakeReleaseTimeToolTip {
            get {
                return GetString("BrakeReleaseTimeToolTip");
            }
        }
        
        public static string AutoPhasing_ShowConfig {
            get {
                return GetString("AutoPhasing_ShowConfig");
            }
        }
        
        public static string InputFromPort {
            get {
                return GetString("InputFromPort");
            }
        }
        
        public static string RemoveAllSegments {
            get {
                return GetString("RemoveAllSegments");
            }
        }
        
        public static string Force_InvalidCommandSource {
            get {
                return GetString("Force_InvalidCommandSource");
            }
        }
        
        public static string IdeControl_WatchWindow2 {
            get {
                return GetString("IdeControl_WatchWindow2");
            }
        }
        
        public static string ParametersUpload_DirectoryNotExist {
            get {
                return GetString("ParametersUpload_DirectoryNotExist");
            }
        }
        
        public static string ConfigCommunication_RS232BaudrateTT {
            get {
                return GetString("ConfigCommunication_RS232BaudrateTT");
            }
        }
        
        public static string ShowEnabledPanels {
            get {
                return GetString("ShowEnabledPanels");
            }
        }
        
        public static string RotaryStepperOpenLoop {
            get {
                return GetString("RotaryStepperOpenLoop");
            }
        }
        
        public static string AppNotes_FailedToOpenDocument {
            get {
                return GetString("AppNotes_FailedToOpenDocument");
            }
        }
        
        public static string Confirm_OverwriteWizardData {
            get {
                return GetString("Confirm_OverwriteWizardData");
            }
        }
        
        public static string HomingStep_FallingEdge {
            get {
                return GetString("HomingStep_FallingEdge");
            }
        }
        
        public static string CreateProjectItem_ShowLib_ToolTip {
            get {
                return GetString("CreateProjectItem_ShowLib_ToolTip");
            }
        }
        
        public static string MasterSlaveValuesSource {
            get {
                return GetString("MasterSlaveValuesSource");
            }
        }
        
        /// <summary>
        /// Even for a very short key such as Note22, the getter behaves exactly like every other
        /// one: it makes a single GetString call with the literal and does no checking of its own.
        /// </summary>
        public static string Note22 {
            get {
                return GetString("Note22");
            }
        }
        
        public static string AliasAxis_AtLeastOneAxis {
            get {
                return GetString("AliasAxis_AtLeastOneAxis");
            }
        }
        
        public static string DefineTimeInControlMode {
            get {
                return GetString("DefineTimeInControlMode");
            }
        }
        
        public static string AlgName_UPMDisturbanceRejection {
            get {
                return GetString("AlgName_UPMDisturbanceRejection");
            }
        }
        
        public static string ParametersCopy_ContinueCopyProcess {
            get {
                return GetString("ParametersCopy_ContinueCopyProcess");
            }
        }
        
        public static string DesignMain_InvalidColorFormat {
            get {
                return GetString("DesignMain_InvalidColorFormat");
            }
        }
        
        public static string SegCornerParams_CornerType {
            get {
                return GetString("SegCornerParams_CornerType");
            }
        }
        
        public static string AutoPhasingRequired {
            get {
                return GetString("AutoPhasingRequired");
            }
        }
        
        public static string UnsupportedProduct {
            get {
                return GetString("UnsupportedProduct");
            }
        }
        
        public static string HeaderLabel_PosTh3 {
            get {
                return GetString("HeaderLabel_PosTh3");
            }
        }
        
        public static string IdentAutomations_AutomaticExcitationAmplitudeByPreviousResults {
            get {
                return GetString("IdentAutomations_AutomaticExcitationAmplitudeByPreviousResults");
            }
        }
        
        public static string Trigger2 {
            get {
                return GetString("Trigger2");
            }
        }
        
        public static string DisableProgEventDesc {
            get {
                return GetString("DisableProgEventDesc");
            }
        }
        
        public static string HomingBuiltIn_Type1 {
            get {
                return GetString("HomingBuiltIn_Type1");
            }
        }
        
        public static string HardCodedBlocksHelpTexts_TerminatorBlockTooltip {
            get {
                return GetString("HardCodedBlocksHelpTexts_TerminatorBlockTooltip");
            }
        }
        
        public static string SystemInformation {
            get {
                return GetString("SystemInformation");
            }
        }
        
        /// <summary>
        /// Error and confirmation texts go through the same getter path as labels. The property
        /// does nothing to signal an error itself; it only supplies the text, and the caller
        /// decides how to show it.
        /// </summary>
        public static string CommunicationConnection_Error_DuplicateConnectionName {
            get {
                return GetString("CommunicationConnection_Error_DuplicateConnectionName");
            }
        }
        
        public static string PositionGap_Label {
            get {
                return GetString("PositionGap_Label");
            }
        }
        
        public static string CNC_SetInitialPosDescription {
            get {
                return GetString("CNC_SetInitialPosDescription");
            }
        }
        
        public static string CBOX_MotorType_DCBrush {
            get {
                return GetString("CBOX_MotorType_DCBrush");
            }
        }
        
        public static string StuckCurrThresholdToolTip {
            get {
                return GetString("StuckCurrThresholdToolTip");
            }
        }
        
        public static string PropertiesBlockDialogWindow_PageDescription {
            get {
                return GetString("PropertiesBlockDialogWindow_PageDescription");
            }
        }
        
        public static string TriggerType_SmallerThan {
            get {
                return GetString("TriggerType_SmallerThan");
            }
        }
        
        public static string MainMenu_Error_ReadingMenuData {
            get {
                return GetString("MainMenu_Error_ReadingMenuData");
            }
        }
        
        public static string Error_TargetPositionNotFound {
            get {
                return GetString("Error_TargetPositionNotFound");
            }
        }
        
        public static string ExtensiveStatusesV_Active {
            get {
                return GetString("ExtensiveStatusesV_Active");
            }
        }
        
        public static string NoMotor {
            get {
                return GetString("NoMotor");
            }
        }
        
        public static string MotionAxesMustMatchCornerAxes {
            get {
                return GetString("MotionAxesMustMatchCornerAxes");
            }
        }
        
        public static string AreInvolvedAxesValid_DuplicateSelection {
            get {
                return GetString("AreInvolvedAxesValid_DuplicateSelection");
            }
        }
        
        /// <summary>
        /// Abbreviated keys such as HWInfo are passed through exactly as written, with no expansion
        /// and no case change.
        /// </summary>
        public static string HWInfo {
            get {
                return GetString("HWInfo");
            }
        }
        
        public static string RequiredPerformances_RequiredPerformances {
            get {
                return GetString("RequiredPerformances_RequiredPerformances");
            }
        }
        
        /// <summary>
        /// The property returns whatever GetString yields for this key, with no default value,
        /// trimming or caching added. A caller that needs a fallback has to provide it at the point
        /// where it reads the property.
        /// </summary>
        public static string ElapsedTimeMessage {
            get {
                return GetString("ElapsedTimeMessage");
            }
        }
        
        public static string Info_LearnProcessStart {
            get {
                return GetString("Info_LearnProcessStart");
            }
        }
        
        public static string AutoTuneWindow_ReadFromControllerToolTip {
            get {
                return GetString("AutoTuneWindow_ReadFromControllerToolTip");
            }
        }
        
        public static string RequestedVectorAddedToFreqChart {
            get {
                return GetString("RequestedVectorAddedToFreqChart");
            }
        }
        
        public static string FloatingAux_Vel3 {
            get {
                return GetString("FloatingAux_Vel3");
            }
        }
        
        public static string Info_MiniUSBBaudRate {
            get {
                return GetString("Info_MiniUSBBaudRate");
            }
        }
        
        /// <summary>
        /// This is the last entry and follows the same rule as the rest: a fixed key equal to the
        /// property name, and a fresh lookup on every read.
        /// </summary>
        public static string ToolUnderDev {
            get {
                return GetString("ToolUnderDev");
            }
        }
    }
}
