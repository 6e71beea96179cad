namespace QualaTix {
    public partial class Local {
        public static string Error_MaxRepetitionsAllowed {
            get {
                return GetString("Error_MaxRepetitionsAllowed");
            }
        }
        public static string LeadScrew {
            get {
                return GetString("LeadScrew");
            }
        }
        public static string ConfigurationWizardSummary {
            get {
                return GetString("ConfigurationWizardSummary");
            }
        }
        public static string EventControl_UseTypedEventTable {
            get {
                return GetString("EventControl_UseTypedEventTable");
            }
        }
        public static string AxisSelectorsView_Show {
            get {
                return GetString("AxisSelectorsView_Show");
            }
        }
        public static string Status_ExecutingRepetition {
            get {
                return GetString("Status_ExecutingRepetition");
            }
        }
        public static string PlantParamsView_DesiredPhaseMargin {
            get {
                return GetString("PlantParamsView_DesiredPhaseMargin");
            }
        }
        public static string Keyword {
            get {
                return GetString("Keyword");
            }
        }
        public static string CountRev {
            get {
                return GetString("CountRev");
            }
        }
        public static string SP_Frc_ForceFFWP {
            get {
                return GetString("SP_Frc_ForceFFWP");
            }
        }
        public static string ConstVelView_RelativeDistance {
            get {
                return GetString("ConstVelView_RelativeDistance");
            }
        }
        public static string NotAvailableOldFW {
            get {
                return GetString("NotAvailableOldFW");
            }
        }
        public static string State_AnomalyDetected {
            get {
                return GetString("State_AnomalyDetected");
            }
        }
        public static string ForceCommandFrequency {
            get {
                return GetString("ForceCommandFrequency");
            }
        }
        public static string DInMode_PosForceModeSwitch {
            get {
                return GetString("DInMode_PosForceModeSwitch");
            }
        }
        public static string StaticBrakeMode4 {
            get {
                return GetString("StaticBrakeMode4");
            }
        }
        public static string DiscoverConnectionsTip {
            get {
                return GetString("DiscoverConnectionsTip");
            }
        }
        public static string AutoTuneWindow_RequiredPerformance {
            get {
                return GetString("AutoTuneWindow_RequiredPerformance");
            }
        }
        public static string CncView_SpeedFactor {
            get {
                return GetString("CncView_SpeedFactor");
            }
        }
        public static string FFT {
            get {
                return GetString("FFT");
            }
        }
        public static string JoystickNotAssigned {
            get {
                return GetString("JoystickNotAssigned");
            }
        }
        public static string Error_Accel {
            get {
                return GetString("Error_Accel");
            }
        }
        public static string MotorLearn_StepVoltage {
            get {
                return GetString("MotorLearn_StepVoltage");
            }
        }
        public static string ParametersReset_NoAxesSelected {
            get {
                return GetString("ParametersReset_NoAxesSelected");
            }
        }
        public static string OptionsDialog_EnableAutoComplete {
            get {
                return GetString("OptionsDialog_EnableAutoComplete");
            }
        }
        public static string LoadTypicalRadius {
            get {
                return GetString("LoadTypicalRadius");
            }
        }
        public static string ModeSwitching_RetractTargetToolTip {
            get {
                return GetString("ModeSwitching_RetractTargetToolTip");
            }
        }
        public static string HistoryWindowView_NotificationDescription {
            get {
                return GetString("HistoryWindowView_NotificationDescription");
            }
        }
        public static string RS232AndUSB {
            get {
                return GetString("RS232AndUSB");
            }
        }
        public static string TT_Smooth2 {
            get {
                return GetString("TT_Smooth2");
            }
        }
        public static string RefreshTableTip {
            get {
                return GetString("RefreshTableTip");
            }
        }
        public static string CBOX_HUnits_DisplayUserUnits {
            get {
                return GetString("CBOX_HUnits_DisplayUserUnits");
            }
        }
        public static string SplineBufferView_Prime {
            get {
                return GetString("SplineBufferView_Prime");
            }
        }
        public static string ModelUseV_ModelRangeFreqTooltip {
            get {
                return GetString("ModelUseV_ModelRangeFreqTooltip");
            }
        }
        public static string FreezeAxes {
            get {
                return GetString("FreezeAxes");
            }
        }
        public static string PointToPoint_RepetitionsTT {
            get {
                return GetString("PointToPoint_RepetitionsTT");
            }
        }
        public static string NumberOfLostPackets {
            get {
                return GetString("NumberOfLostPackets");
            }
        }
        public static string Exit {
            get {
                return GetString("Exit");
            }
        }
        public static string CalculateFiltersTip {
            get {
                return GetString("CalculateFiltersTip");
            }
        }
        public static string ManageFPGA_Error_VersionMismatch {
            get {
                return GetString("ManageFPGA_Error_VersionMismatch");
            }
        }
        public static string NoMuxDisabledText {
            get {
                return GetString("NoMuxDisabledText");
            }
        }
        public static string Error_FailedApplyingParams {
            get {
                return GetString("Error_FailedApplyingParams");
            }
        }
        public static string DCControl_SchemeNotSupported {
            get {
                return GetString("DCControl_SchemeNotSupported");
            }
        }
        public static string AlgName_TorqueLimitation {
            get {
                return GetString("AlgName_TorqueLimitation");
            }
        }
        public static string EventControl_LockSrcStatTT {
            get {
                return GetString("EventControl_LockSrcStatTT");
            }
        }
        public static string SetupView_Explorative {
            get {
                return GetString("SetupView_Explorative");
            }
        }
        public static string ConstVelView_Percent {
            get {
                return GetString("ConstVelView_Percent");
            }
        }
        public static string EncoderResolution_SpecifyCountsPerRevolution {
            get {
                return GetString("EncoderResolution_SpecifyCountsPerRevolution");
            }
        }
        public static string Status_UPFault {
            get {
                return GetString("Status_UPFault");
            }
        }
        public static string BlocksLibraryHeader_InvalidFormatForLibraryVersion {
            get {
                return GetString("BlocksLibraryHeader_InvalidFormatForLibraryVersion");
            }
        }
        public static string StopProfilerToolTip {
            get {
                return GetString("StopProfilerToolTip");
            }
        }
        public static string HardCodedBlocksHelpTexts_FilterBlockDenominatorOrderTooltip {
            get {
                return GetString("HardCodedBlocksHelpTexts_FilterBlockDenominatorOrderTooltip");
            }
        }
        public static string RemoteFPGA_FailedReconnecting {
            get {
                return GetString("RemoteFPGA_FailedReconnecting");
            }
        }
        public static string Error_FailedWritingReport {
            get {
                return GetString("Error_FailedWritingReport");
            }
        }
        public static string DisconnectAll {
            get {
                return GetString("DisconnectAll");
            }
        }
        public static string MaxCurrent {
            get {
                return GetString("MaxCurrent");
            }
        }
        public static string ClearModelCommand_AllComponents {
            get {
                return GetString("ClearModelCommand_AllComponents");
            }
        }
        public static string InPosition {
            get {
                return GetString("InPosition");
            }
        }
        public static string UPConfigView_ParametersToSnap {
            get {
                return GetString("UPConfigView_ParametersToSnap");
            }
        }
        public static string MaxFunctionDynamicAllocationValueError {
            get {
                return GetString("MaxFunctionDynamicAllocationValueError");
            }
        }
        public static string VectorAxis_Prime {
            get {
                return GetString("VectorAxis_Prime");
            }
        }
        public static string Error_InvalidParameters1 {
            get {
                return GetString("Error_InvalidParameters1");
            }
        }
        public static string IsDefinedDataRecValid_InvalidRecordingTime {
            get {
                return GetString("IsDefinedDataRecValid_InvalidRecordingTime");
            }
        }
        public static string ReferToConfigTool {
            get {
                return GetString("ReferToConfigTool");
            }
        }
        public static string NonBlockingUpload {
            get {
                return GetString("NonBlockingUpload");
            }
        }
        public static string AxisMotion_BackRep {
            get {
                return GetString("AxisMotion_BackRep");
            }
        }
        public static string GlobalSetup_Acceleration {
            get {
                return GetString("GlobalSetup_Acceleration");
            }
        }
        public static string PosAmpIsZero {
            get {
                return GetString("PosAmpIsZero");
            }
        }
        public static string CNC {
            get {
                return GetString("CNC");
            }
        }
        public static string AutoPhasing_CommutationAngle {
            get {
                return GetString("AutoPhasing_CommutationAngle");
            }
        }
        public static string ForceTuning_Note {
            get {
                return GetString("ForceTuning_Note");
            }
        }
        public static string NegativeGainMargin {
            get {
                return GetString("NegativeGainMargin");
            }
        }
        public static string DesignMain_ErrorParsingActualInputPortsNum {
            get {
                return GetString("DesignMain_ErrorParsingActualInputPortsNum");
            }
        }
        public static string IsolatedDisOutputsCount {
            get {
                return GetString("IsolatedDisOutputsCount");
            }
        }
        public static string EventControl_ByFixedGap {
            get {
                return GetString("EventControl_ByFixedGap");
            }
        }
        public static string EventControl_TblEndIdxTT {
            get {
                return GetString("EventControl_TblEndIdxTT");
            }
        }
        public static string FW_SelectTargetCore {
            get {
                return GetString("FW_SelectTargetCore");
            }
        }
        public static string DataRecVectorView_SelectedBits {
            get {
                return GetString("DataRecVectorView_SelectedBits");
            }
        }
        public static string FloatingWindow_PTPJoggingMotionTitle {
            get {
                return GetString("FloatingWindow_PTPJoggingMotionTitle");
            }
        }
        public static string Tools_User_Min {
            get {
                return GetString("Tools_User_Min");
            }
        }
        public static string OnWithRangeProtection {
            get {
                return GetString("OnWithRangeProtection");
            }
        }
        public static string Tab_Statuses {
            get {
                return GetString("Tab_Statuses");
            }
        }
        public static string Button_OpenFiles {
            get {
                return GetString("Button_OpenFiles");
            }
        }
        public static string Status_TestsCompletedSuccessfully {
            get {
                return GetString("Status_TestsCompletedSuccessfully");
            }
        }
        public static string DesignMain_SamplingRateMismatch {
            get {
                return GetString("DesignMain_SamplingRateMismatch");
            }
        }
        public static string DCControl_CompileTooltip {
            get {
                return GetString("DCControl_CompileTooltip");
            }
        }
        public static string ProjectExplorer_FailedDeletingFile {
            get {
                return GetString("ProjectExplorer_FailedDeletingFile");
            }
        }
        public static string ItemsToRecordForSplineBuffer {
            get {
                return GetString("ItemsToRecordForSplineBuffer");
            }
        }
        public static string SegSetMaxVelJump_UnitsLabel {
            get {
                return GetString("SegSetMaxVelJump_UnitsLabel");
            }
        }
        public static string SlowApproach_Direction {
            get {
                return GetString("SlowApproach_Direction");
            }
        }
        public static string ALS_ViewModel_ShowLearnErr_F1 {
            get {
                return GetString("ALS_ViewModel_ShowLearnErr_F1");
            }
        }
        public static string EventControl_NextEventPosTooltip {
            get {
                return GetString("EventControl_NextEventPosTooltip");
            }
        }
        public static string Analysis_MathOperations {
            get {
                return GetString("Analysis_MathOperations");
            }
        }
        public static string Tools_User_Condition {
            get {
                return GetString("Tools_User_Condition");
            }
        }
        public static string HelpWnd_QueryAssignMemory {
            get {
                return GetString("HelpWnd_QueryAssignMemory");
            }
        }
        public static string FloatingTacho_FilterHz {
            get {
                return GetString("FloatingTacho_FilterHz");
            }
        }
        public static string CalculatedParameters {
            get {
                return GetString("CalculatedParameters");
            }
        }
        public static string Joystick_Pos_AnalogInput {
            get {
                return GetString("Joystick_Pos_AnalogInput");
            }
        }
        public static string AutoPhasing_Method4 {
            get {
                return GetString("AutoPhasing_Method4");
            }
        }
        public static string AutoTuneWindow_QualityUltraToolTip {
            get {
                return GetString("AutoTuneWindow_QualityUltraToolTip");
            }
        }
        public static string Tools_User_Max {
            get {
                return GetString("Tools_User_Max");
            }
        }
        public static string SqrtCPS {
            get {
                return GetString("SqrtCPS");
            }
        }
        public static string UseFixedValue4 {
            get {
                return GetString("UseFixedValue4");
            }
        }
        public static string Average {
            get {
                return GetString("Average");
            }
        }
        public static string Status_PTPMotion12 {
            get {
                return GetString("Status_PTPMotion12");
            }
        }
        public static string FloatingWatch_AffectsOnlyEntries {
            get {
                return GetString("FloatingWatch_AffectsOnlyEntries");
            }
        }
        public static string Seg_19 {
            get {
                return GetString("Seg_19");
            }
        }
        public static string CounterCfg0 {
            get {
                return GetString("CounterCfg0");
            }
        }
        public static string DefineVarExample6 {
            get {
                return GetString("DefineVarExample6");
            }
        }
        public static string ControlParameters_Ki {
            get {
                return GetString("ControlParameters_Ki");
            }
        }
        public static string IdentExcitationTable_LoadSetupAndExcitationTable {
            get {
                return GetString("IdentExcitationTable_LoadSetupAndExcitationTable");
            }
        }
        public static string GearRR {
            get {
                return GetString("GearRR");
            }
        }
        public static string Change {
            get {
                return GetString("Change");
            }
        }
        public static string HomingFlexible_SaveAsTT {
            get {
                return GetString("HomingFlexible_SaveAsTT");
            }
        }
        public static string Error_VelocityCommandFrequencyZero {
            get {
                return GetString("Error_VelocityCommandFrequencyZero");
            }
        }
        public static string ModelUploadDownload_ZeroComponents {
            get {
                return GetString("ModelUploadDownload_ZeroComponents");
            }
        }
        public static string RemoteFPGAVersions_RemoteVariant {
            get {
                return GetString("RemoteFPGAVersions_RemoteVariant");
            }
        }
        public static string HallsValues {
            get {
                return GetString("HallsValues");
            }
        }
        public static string AutoTuneWindow_NumberOfSearchIterationsToolTip {
            get {
                return GetString("AutoTuneWindow_NumberOfSearchIterationsToolTip");
            }
        }
        public static string Error_FailedRecordingData {
            get {
                return GetString("Error_FailedRecordingData");
            }
        }
        public static string Frequency {
            get {
                return GetString("Frequency");
            }
        }
        public static string InvalidMotionParameters {
            get {
                return GetString("InvalidMotionParameters");
            }
        }
        public static string Seg_24 {
            get {
                return GetString("Seg_24");
            }
        }
        public static string UnresolvedType {
            get {
                return GetString("UnresolvedType");
            }
        }
        public static string Error_FromToPosition {
            get {
                return GetString("Error_FromToPosition");
            }
        }
        public static string JitterView_JitterToTest {
            get {
                return GetString("JitterView_JitterToTest");
            }
        }
        public static string SetActual {
            get {
                return GetString("SetActual");
            }
        }
        public static string Statuses_ErrorCode {
            get {
                return GetString("Statuses_ErrorCode");
            }
        }
        public static string OptimalSettlingByInTarget_InTargetTime {
            get {
                return GetString("OptimalSettlingByInTarget_InTargetTime");
            }
        }
        public static string Error_AutoRecNotPossible {
            get {
                return GetString("Error_AutoRecNotPossible");
            }
        }
        public static string Ide_MaxBreakPointsSet {
            get {
                return GetString("Ide_MaxBreakPointsSet");
            }
        }
        public static string IDEStatuses_SaveToFlash {
            get {
                return GetString("IDEStatuses_SaveToFlash");
            }
        }
        public static string TerminalButtons_DisableDrive {
            get {
                return GetString("TerminalButtons_DisableDrive");
            }
        }
        public static string Ignore {
            get {
                return GetString("Ignore");
            }
        }
        public static string LowPosToolTip {
            get {
                return GetString("LowPosToolTip");
            }
        }
        public static string CBOX_HIndexDir_FwdCW {
            get {
                return GetString("CBOX_HIndexDir_FwdCW");
            }
        }
        public static string Tools_User_UserAxis {
            get {
                return GetString("Tools_User_UserAxis");
            }
        }
        public static string EndMotion {
            get {
                return GetString("EndMotion");
            }
        }
        public static string FilterName_NONE {
            get {
                return GetString("FilterName_NONE");
            }
        }
        public static string TrigTypeInfoText_InsideRange {
            get {
                return GetString("TrigTypeInfoText_InsideRange");
            }
        }
        public static string SFilterSpecialArea_a0 {
            get {
                return GetString("SFilterSpecialArea_a0");
            }
        }
        public static string ALS_RestrainTemplate_IsRelativeToolTip {
            get {
                return GetString("ALS_RestrainTemplate_IsRelativeToolTip");
            }
        }
        public static string ModeSwitching_RetractTo {
            get {
                return GetString("ModeSwitching_RetractTo");
            }
        }
        public static string EasyDataRecView_Display2DPos {
            get {
                return GetString("EasyDataRecView_Display2DPos");
            }
        }
        public static string FailedCompilation {
            get {
                return GetString("FailedCompilation");
            }
        }
        public static string ParametersOutOfRange {
            get {
                return GetString("ParametersOutOfRange");
            }
        }
        public static string ControllerCalculator_FailedReadingXML {
            get {
                return GetString("ControllerCalculator_FailedReadingXML");
            }
        }
        public static string PanelWindow_ApplyAllButton {
            get {
                return GetString("PanelWindow_ApplyAllButton");
            }
        }
        public static string MaxInFreqUnknown {
            get {
                return GetString("MaxInFreqUnknown");
            }
        }
        public static string IdentSetup_MotionRangeMinimum {
            get {
                return GetString("IdentSetup_MotionRangeMinimum");
            }
        }
        public static string CalculateCloseLoopForActiveDesign_InvalidCloseLoopData {
            get {
                return GetString("CalculateCloseLoopForActiveDesign_InvalidCloseLoopData");
            }
        }
        public static string Error_PositionCommandOperationMode {
            get {
                return GetString("Error_PositionCommandOperationMode");
            }
        }
        public static string InAccelDecel {
            get {
                return GetString("InAccelDecel");
            }
        }
        public static string ClearPage {
            get {
                return GetString("ClearPage");
            }
        }
        public static string VEncSrc {
            get {
                return GetString("VEncSrc");
            }
        }
        public static string AuxEncAbsValToolTip {
            get {
                return GetString("AuxEncAbsValToolTip");
            }
        }
        public static string InvalidVectorSelected {
            get {
                return GetString("InvalidVectorSelected");
            }
        }
        public static string LoadMaximalSpeed {
            get {
                return GetString("LoadMaximalSpeed");
            }
        }
        public static string DCStoDCC_LinkMustHaveDestination {
            get {
                return GetString("DCStoDCC_LinkMustHaveDestination");
            }
        }
        public static string DataRecMainClearAllChartsCommand_ConfirmClearAll {
            get {
                return GetString("DataRecMainClearAllChartsCommand_ConfirmClearAll");
            }
        }
        public static string DefineVarDefaultType {
            get {
                return GetString("DefineVarDefaultType");
            }
        }
        public static string ALS_ExpertView_Ultra {
            get {
                return GetString("ALS_ExpertView_Ultra");
            }
        }
        public static string FailedWritingToFile {
            get {
                return GetString("FailedWritingToFile");
            }
        }
        public static string IdentExcitationTable_SettlingTime {
            get {
                return GetString("IdentExcitationTable_SettlingTime");
            }
        }
        public static string ComboBoxItem_Software {
            get {
                return GetString("ComboBoxItem_Software");
            }
        }
        public static string MaximalAllowedPositionError {
            get {
                return GetString("MaximalAllowedPositionError");
            }
        }
        public static string EventControl_AdditionalLockSourceOptions {
            get {
                return GetString("EventControl_AdditionalLockSourceOptions");
            }
        }
        public static string CANBaudMismatch {
            get {
                return GetString("CANBaudMismatch");
            }
        }
        public static string InvalidStepCurrentValue {
            get {
                return GetString("InvalidStepCurrentValue");
            }
        }
        public static string ShapingInput_SecondFrequencyToolTip {
            get {
                return GetString("ShapingInput_SecondFrequencyToolTip");
            }
        }
        public static string ExistingResourceFiles {
            get {
                return GetString("ExistingResourceFiles");
            }
        }
        public static string IdentRunView_AddInjectTT {
            get {
                return GetString("IdentRunView_AddInjectTT");
            }
        }
        public static string AddChart {
            get {
                return GetString("AddChart");
            }
        }
        public static string GraphicViewerControl_NoData {
            get {
                return GetString("GraphicViewerControl_NoData");
            }
        }
        public static string MaskProtections {
            get {
                return GetString("MaskProtections");
            }
        }
        public static string PulseDirectionPulses_TimeToWaitAfterLastPulseToolTip {
            get {
                return GetString("PulseDirectionPulses_TimeToWaitAfterLastPulseToolTip");
            }
        }
        public static string IdentQuickRunView_LessAccurateTT {
            get {
                return GetString("IdentQuickRunView_LessAccurateTT");
            }
        }
        public static string Menu_AddStepAfter {
            get {
                return GetString("Menu_AddStepAfter");
            }
        }
        public static string IdeStatuses_ThreadNotRunningToolTip {
            get {
                return GetString("IdeStatuses_ThreadNotRunningToolTip");
            }
        }
        public static string PanelConfig_MoveAbsAfterHomeTooltip {
            get {
                return GetString("PanelConfig_MoveAbsAfterHomeTooltip");
            }
        }
        public static string CosOffsetToolTip {
            get {
                return GetString("CosOffsetToolTip");
            }
        }
        public static string HeaderLabel_InMotion {
            get {
                return GetString("HeaderLabel_InMotion");
            }
        }
        public static string NewVectorColor {
            get {
                return GetString("NewVectorColor");
            }
        }
        public static string OldFWNotSupported {
            get {
                return GetString("OldFWNotSupported");
            }
        }
        public static string CurrentTuning_MotorInductance {
            get {
                return GetString("CurrentTuning_MotorInductance");
            }
        }
        public static string ALS_FilterGroupView_KeepFreq {
            get {
                return GetString("ALS_FilterGroupView_KeepFreq");
            }
        }
        public static string AtanDesc {
            get {
                return GetString("AtanDesc");
            }
        }
        public static string SwitchGraphType {
            get {
                return GetString("SwitchGraphType");
            }
        }
        public static string GlobalSetup_ParticipatingAxesPorts {
            get {
                return GetString("GlobalSetup_ParticipatingAxesPorts");
            }
        }
        public static string DesignMain_ErrorParsingIsEnabled {
            get {
                return GetString("DesignMain_ErrorParsingIsEnabled");
            }
        }
        public static string LibraryFiles_Definitions {
            get {
                return GetString("LibraryFiles_Definitions");
            }
        }
        public static string GlobalSetup_TurnMotorsOff {
            get {
                return GetString("GlobalSetup_TurnMotorsOff");
            }
        }
        public static string StallStatToolTip {
            get {
                return GetString("StallStatToolTip");
            }
        }
        public static string Spring_InvalidParams {
            get {
                return GetString("Spring_InvalidParams");
            }
        }
        public static string Color {
            get {
                return GetString("Color");
            }
        }
        public static string IntoConFltSnapVal6 {
            get {
                return GetString("IntoConFltSnapVal6");
            }
        }
        public static string DCControl_BuildAndDownloadTooltip {
            get {
                return GetString("DCControl_BuildAndDownloadTooltip");
            }
        }
        public static string ReportWriter_EndReason {
            get {
                return GetString("ReportWriter_EndReason");
            }
        }
        public static string CiAutoConnectTT {
            get {
                return GetString("CiAutoConnectTT");
            }
        }
        public static string CloseSyvaZoServerOnExit {
            get {
                return GetString("CloseSyvaZoServerOnExit");
            }
        }
        public static string StartAutoTune {
            get {
                return GetString("StartAutoTune");
            }
        }
        public static string Feedback_ErrMap_InMotionError {
            get {
                return GetString("Feedback_ErrMap_InMotionError");
            }
        }
        public static string Tools_User_UnitsToolTip {
            get {
                return GetString("Tools_User_UnitsToolTip");
            }
        }
        public static string Step {
            get {
                return GetString("Step");
            }
        }
        public static string TimeResponsePrefV_VelocityInTarget {
            get {
                return GetString("TimeResponsePrefV_VelocityInTarget");
            }
        }
        public static string InitialCurrentSliderTooltip {
            get {
                return GetString("InitialCurrentSliderTooltip");
            }
        }
        public static string HWP_1_3 {
            get {
                return GetString("HWP_1_3");
            }
        }
        public static string UseDevCalc {
            get {
                return GetString("UseDevCalc");
            }
        }
        public static string Info_NotSupportedByController {
            get {
                return GetString("Info_NotSupportedByController");
            }
        }
        public static string ForceInTargetToolTip {
            get {
                return GetString("ForceInTargetToolTip");
            }
        }
        public static string ChartTimeFrame {
            get {
                return GetString("ChartTimeFrame");
            }
        }
        public static string EventControl_MainPositionEvent {
            get {
                return GetString("EventControl_MainPositionEvent");
            }
        }
        public static string MotorOn {
            get {
                return GetString("MotorOn");
            }
        }
        public static string MotorsOnToolTip {
            get {
                return GetString("MotorsOnToolTip");
            }
        }
        public static string KeepAutoRecFiles {
            get {
                return GetString("KeepAutoRecFiles");
            }
        }
        public static string HelpWnd_QueryComplexCAN {
            get {
                return GetString("HelpWnd_QueryComplexCAN");
            }
        }
        public static string Configuration_KgM2 {
            get {
                return GetString("Configuration_KgM2");
            }
        }
        public static string ForceTuning_OperationMode {
            get {
                return GetString("ForceTuning_OperationMode");
            }
        }
        public static string NewVectorChart {
            get {
                return GetString("NewVectorChart");
            }
        }
        public static string DOutMode_WarningsFound {
            get {
                return GetString("DOutMode_WarningsFound");
            }
        }
        public static string CreateProjectItem_PUP {
            get {
                return GetString("CreateProjectItem_PUP");
            }
        }
        public static string ModelUseVM_OverwriteModel {
            get {
                return GetString("ModelUseVM_OverwriteModel");
            }
        }
        public static string DInMode_HomingOn {
            get {
                return GetString("DInMode_HomingOn");
            }
        }
        public static string MotorStuck {
            get {
                return GetString("MotorStuck");
            }
        }
        public static string ErrMapOnStep_RampTime {
            get {
                return GetString("ErrMapOnStep_RampTime");
            }
        }
        public static string RemoteFPGAVersions_AmplifierVersion {
            get {
                return GetString("RemoteFPGAVersions_AmplifierVersion");
            }
        }
        public static string Operation_AutoTuneOff {
            get {
                return GetString("Operation_AutoTuneOff");
            }
        }
        public static string ErrorSavingToFlash {
            get {
                return GetString("ErrorSavingToFlash");
            }
        }
        public static string GraphicViewerControl_ResponseTooSlow {
            get {
                return GetString("GraphicViewerControl_ResponseTooSlow");
            }
        }
        public static string NoMotion {
            get {
                return GetString("NoMotion");
            }
        }
        public static string TimeoutError {
            get {
                return GetString("TimeoutError");
            }
        }
        public static string Vector_NotSupported {
            get {
                return GetString("Vector_NotSupported");
            }
        }
        public static string DataRecVectorView_Factor {
            get {
                return GetString("DataRecVectorView_Factor");
            }
        }
        public static string General_SaveLogFileToolTip {
            get {
                return GetString("General_SaveLogFileToolTip");
            }
        }
        public static string Seg_CoordOffset {
            get {
                return GetString("Seg_CoordOffset");
            }
        }
        public static string PageNameGearLoad {
            get {
                return GetString("PageNameGearLoad");
            }
        }
        public static string InvalidDataCommandSource {
            get {
                return GetString("InvalidDataCommandSource");
            }
        }
        public static string TerminalMessageInstructions {
            get {
                return GetString("TerminalMessageInstructions");
            }
        }
        public static string CurrentTuning_PhaseData {
            get {
                return GetString("CurrentTuning_PhaseData");
            }
        }
        public static string FW_ValidationReconnectFailed {
            get {
                return GetString("FW_ValidationReconnectFailed");
            }
        }
        public static string DesignMain_FailedCreatingNicholsGraphData {
            get {
                return GetString("DesignMain_FailedCreatingNicholsGraphData");
            }
        }
        public static string HomingFlexible_OfflineMode {
            get {
                return GetString("HomingFlexible_OfflineMode");
            }
        }
        public static string CiAmpTypes_0 {
            get {
                return GetString("CiAmpTypes_0");
            }
        }
        public static string HistoryWindowView_Type {
            get {
                return GetString("HistoryWindowView_Type");
            }
        }
        public static string SortByNameDesc {
            get {
                return GetString("SortByNameDesc");
            }
        }
        public static string Tab_AccDecStr {
            get {
                return GetString("Tab_AccDecStr");
            }
        }
        public static string ParametersHandlingStatus_ContinueAndSkipSimilar {
            get {
                return GetString("ParametersHandlingStatus_ContinueAndSkipSimilar");
            }
        }
        public static string ALS_BW_SliderTemplate_SystemBandwidth {
            get {
                return GetString("ALS_BW_SliderTemplate_SystemBandwidth");
            }
        }
        public static string JogToHomeSwitchNotSet {
            get {
                return GetString("JogToHomeSwitchNotSet");
            }
        }
        public static string Seg_3dArc_PitchInvalid {
            get {
                return GetString("Seg_3dArc_PitchInvalid");
            }
        }
        public static string HeaderLabel_PastCorners {
            get {
                return GetString("HeaderLabel_PastCorners");
            }
        }
        public static string Direction_SinCosEncoderDirection {
            get {
                return GetString("Direction_SinCosEncoderDirection");
            }
        }
        public static string SettlingToleranceValueTT {
            get {
                return GetString("SettlingToleranceValueTT");
            }
        }
        public static string SimulationMode {
            get {
                return GetString("SimulationMode");
            }
        }
        public static string OpenXmlHandler_IdentificationDataNotFound {
            get {
                return GetString("OpenXmlHandler_IdentificationDataNotFound");
            }
        }
        public static string EcamTableProcessingError {
            get {
                return GetString("EcamTableProcessingError");
            }
        }
        public static string ParametersCopy_SourceAxisError {
            get {
                return GetString("ParametersCopy_SourceAxisError");
            }
        }
        public static string Error_WithDetails {
            get {
                return GetString("Error_WithDetails");
            }
        }
        public static string ConFlt_DrawControl_Tooltip {
            get {
                return GetString("ConFlt_DrawControl_Tooltip");
            }
        }
        public static string FailedReadingNumberOfAxes {
            get {
                return GetString("FailedReadingNumberOfAxes");
            }
        }
        public static string Info_SimulatorMode {
            get {
                return GetString("Info_SimulatorMode");
            }
        }
        public static string DCControl_MotorIs {
            get {
                return GetString("DCControl_MotorIs");
            }
        }
        public static string EmergencyDecelToolTip {
            get {
                return GetString("EmergencyDecelToolTip");
            }
        }
        public static string IndexPosToolTip {
            get {
                return GetString("IndexPosToolTip");
            }
        }
        public static string ControllerBlockSpecialArea_ComplexCANCode {
            get {
                return GetString("ControllerBlockSpecialArea_ComplexCANCode");
            }
        }
        public static string Tester_ReadRefFileFailed {
            get {
                return GetString("Tester_ReadRefFileFailed");
            }
        }
        public static string BrakeReleaseRequest {
            get {
                return GetString("BrakeReleaseRequest");
            }
        }
        public static string MessageHandler_Semi {
            get {
                return GetString("MessageHandler_Semi");
            }
        }
        public static string MotorTempWarnToolTip {
            get {
                return GetString("MotorTempWarnToolTip");
            }
        }
        public static string IdentSetup_MotionRangeMaximum {
            get {
                return GetString("IdentSetup_MotionRangeMaximum");
            }
        }
        public static string Error_AttemptingToConnect {
            get {
                return GetString("Error_AttemptingToConnect");
            }
        }
    }
}
