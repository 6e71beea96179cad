namespace QualaTix {
    public partial class Local {
        
        public static string FrequencyTooltip {
            get {
                return GetString("FrequencyTooltip");
            }
        }
        
        public static string IDEStatuses_Animate {
            get {
                return GetString("IDEStatuses_Animate");
            }
        }
        
        public static string OfflineAbout_Error_NoOfflineData {
            get {
                return GetString("OfflineAbout_Error_NoOfflineData");
            }
        }
        
        public static string ReadOnlyParameterError {
            get {
                return GetString("ReadOnlyParameterError");
            }
        }
        
        public static string DisplayMeasurementsOnChart {
            get {
                return GetString("DisplayMeasurementsOnChart");
            }
        }
        
        public static string Label_Ref1 {
            get {
                return GetString("Label_Ref1");
            }
        }
        
        public static string FastIdentSetupV_FreqRangeFromTT {
            get {
                return GetString("FastIdentSetupV_FreqRangeFromTT");
            }
        }
        
        public static string TimeResponsePrefV_ConsiderEPPTooltip {
            get {
                return GetString("TimeResponsePrefV_ConsiderEPPTooltip");
            }
        }
        
        public static string MaxSinCos {
            get {
                return GetString("MaxSinCos");
            }
        }
        
        public static string ExpressionAnalyzer_MissingOrOutOfSequence {
            get {
                return GetString("ExpressionAnalyzer_MissingOrOutOfSequence");
            }
        }
        
        public static string TestModeToolTip {
            get {
                return GetString("TestModeToolTip");
            }
        }
        
        public static string MaximalAllowedMotorTempValueTT {
            get {
                return GetString("MaximalAllowedMotorTempValueTT");
            }
        }
        
        public static string FloatingUPConsole_StatusStopped {
            get {
                return GetString("FloatingUPConsole_StatusStopped");
            }
        }
        
        public static string AAmpFullScaleToolTip {
            get {
                return GetString("AAmpFullScaleToolTip");
            }
        }
        
        public static string Error_Generic {
            get {
                return GetString("Error_Generic");
            }
        }
        
        public static string SpecifyAddressRange {
            get {
                return GetString("SpecifyAddressRange");
            }
        }
        
        public static string HWProtectBits {
            get {
                return GetString("HWProtectBits");
            }
        }
        
        public static string FloatingDataRecordingSnapshot_NoSupport {
            get {
                return GetString("FloatingDataRecordingSnapshot_NoSupport");
            }
        }
        
        public static string ErrMapOnStep_RampToolTip {
            get {
                return GetString("ErrMapOnStep_RampToolTip");
            }
        }
        
        public static string DesignMain_ScalingErr2 {
            get {
                return GetString("DesignMain_ScalingErr2");
            }
        }
        
        public static string Phasing_Starting {
            get {
                return GetString("Phasing_Starting");
            }
        }
        
        public static string Gearing_IndirectModeDescription {
            get {
                return GetString("Gearing_IndirectModeDescription");
            }
        }
        
        public static string SinOffsetToolTip {
            get {
                return GetString("SinOffsetToolTip");
            }
        }
        
        public static string SinCosUnknownError {
            get {
                return GetString("SinCosUnknownError");
            }
        }
        
        public static string AutoRecFilesSaved {
            get {
                return GetString("AutoRecFilesSaved");
            }
        }
        
        public static string AuxIndexPosToolTip {
            get {
                return GetString("AuxIndexPosToolTip");
            }
        }
        
        public static string ParametersAxisRelated_NonAxisRelatedTip {
            get {
                return GetString("ParametersAxisRelated_NonAxisRelatedTip");
            }
        }
        
        public static string Statuses_EstimatedGain {
            get {
                return GetString("Statuses_EstimatedGain");
            }
        }
        
        public static string LongTrajectoryView_SegmentsDownload {
            get {
                return GetString("LongTrajectoryView_SegmentsDownload");
            }
        }
        
        public static string FposView_StatusesDisabledText {
            get {
                return GetString("FposView_StatusesDisabledText");
            }
        }
        
        public static string CNC_DataInvalid {
            get {
                return GetString("CNC_DataInvalid");
            }
        }
        
        public static string Ident_InversedPhaseError {
            get {
                return GetString("Ident_InversedPhaseError");
            }
        }
        
        public static string Operation_Min {
            get {
                return GetString("Operation_Min");
            }
        }
        
        public static string ParametersDownload_SelectValidFile {
            get {
                return GetString("ParametersDownload_SelectValidFile");
            }
        }
        
        public static string TuneSetup_FailedReadingControllerDataError {
            get {
                return GetString("TuneSetup_FailedReadingControllerDataError");
            }
        }
        
        public static string HardCodedBlocksHelpTexts_ZFilterBlockTooltip {
            get {
                return GetString("HardCodedBlocksHelpTexts_ZFilterBlockTooltip");
            }
        }
        
        public static string ESIVersion {
            get {
                return GetString("ESIVersion");
            }
        }
        
        public static string MaxValueError {
            get {
                return GetString("MaxValueError");
            }
        }
        
        public static string ConvertFromG_NonZeroParameters {
            get {
                return GetString("ConvertFromG_NonZeroParameters");
            }
        }
        
        public static string UsePredefDataRecSettingShort {
            get {
                return GetString("UsePredefDataRecSettingShort");
            }
        }
        
        public static string PlantParamsView_UsePlant {
            get {
                return GetString("PlantParamsView_UsePlant");
            }
        }
        
        public static string Direction2 {
            get {
                return GetString("Direction2");
            }
        }
        
        public static string CountsPerSec {
            get {
                return GetString("CountsPerSec");
            }
        }
        
        public static string NewVectorName {
            get {
                return GetString("NewVectorName");
            }
        }
        
        public static string SelectMotorFromDB {
            get {
                return GetString("SelectMotorFromDB");
            }
        }
        
        public static string Chart_CurrentsIb {
            get {
                return GetString("Chart_CurrentsIb");
            }
        }
        
        public static string Amplifier {
            get {
                return GetString("Amplifier");
            }
        }
        
        public static string DefineUseWarning {
            get {
                return GetString("DefineUseWarning");
            }
        }
        
        public static string PanelConfig_AuxAbsEncFactorTooltip {
            get {
                return GetString("PanelConfig_AuxAbsEncFactorTooltip");
            }
        }
        
        public static string ALS_AdvancedView_FasterResponse_Help {
            get {
                return GetString("ALS_AdvancedView_FasterResponse_Help");
            }
        }
        
        public static string Status_ErrorLogNotEmpty {
            get {
                return GetString("Status_ErrorLogNotEmpty");
            }
        }
        
        public static string ALS_AdvancedView_FasterResponse {
            get {
                return GetString("ALS_AdvancedView_FasterResponse");
            }
        }
        
        public static string CurrentCommand_TypeToolTip {
            get {
                return GetString("CurrentCommand_TypeToolTip");
            }
        }
        
        public static string DualLoopRange {
            get {
                return GetString("DualLoopRange");
            }
        }
        
        public static string ECAM_Main_RefreshAll {
            get {
                return GetString("ECAM_Main_RefreshAll");
            }
        }
        
        public static string ShowConnectedRiders {
            get {
                return GetString("ShowConnectedRiders");
            }
        }
        
        public static string JitterView_PositionJitterChecked {
            get {
                return GetString("JitterView_PositionJitterChecked");
            }
        }
        
        public static string Encoder_Second {
            get {
                return GetString("Encoder_Second");
            }
        }
        
        public static string VectorMotion_InvalidSpeedValue {
            get {
                return GetString("VectorMotion_InvalidSpeedValue");
            }
        }
        
        public static string ParametersCopy_OverwriteWarning {
            get {
                return GetString("ParametersCopy_OverwriteWarning");
            }
        }
        
        public static string EncoderUsageInfo {
            get {
                return GetString("EncoderUsageInfo");
            }
        }
        
        public static string ComboBoxItem_CiRemoteSignal {
            get {
                return GetString("ComboBoxItem_CiRemoteSignal");
            }
        }
        
        public static string Tools_User_ActionInstructions3 {
            get {
                return GetString("Tools_User_ActionInstructions3");
            }
        }
        
        public static string DCControl_ClearLog {
            get {
                return GetString("DCControl_ClearLog");
            }
        }
        
        public static string IdeStatuses_StepLowToolTip {
            get {
                return GetString("IdeStatuses_StepLowToolTip");
            }
        }
        
        public static string SP_Frc_Derivative {
            get {
                return GetString("SP_Frc_Derivative");
            }
        }
        
        public static string ALS_ViewModel_ClosedLoopPeakGainTooSmall {
            get {
                return GetString("ALS_ViewModel_ClosedLoopPeakGainTooSmall");
            }
        }
        
        public static string GraphicViewerControl_UnexpectedError {
            get {
                return GetString("GraphicViewerControl_UnexpectedError");
            }
        }
        
        public static string ALS_ContainerView_Mode {
            get {
                return GetString("ALS_ContainerView_Mode");
            }
        }
        
        public static string SatWarnToolTip {
            get {
                return GetString("SatWarnToolTip");
            }
        }
        
        public static string AutoTuneWindow_PerformanceRequirementsNotMet {
            get {
                return GetString("AutoTuneWindow_PerformanceRequirementsNotMet");
            }
        }
        
        public static string CycleLength {
            get {
                return GetString("CycleLength");
            }
        }
        
        public static string NonFirstPositionSegmentError {
            get {
                return GetString("NonFirstPositionSegmentError");
            }
        }
        
        public static string MoveHandling_CantStartMotionWhileAxisIsStillInMotion {
            get {
                return GetString("MoveHandling_CantStartMotionWhileAxisIsStillInMotion");
            }
        }
        
        public static string AddLowPole {
            get {
                return GetString("AddLowPole");
            }
        }
        
        public static string PropertiesBlockDialogWindow_UseBlocksEnable {
            get {
                return GetString("PropertiesBlockDialogWindow_UseBlocksEnable");
            }
        }
        
        public static string StallDetectionNotSupported {
            get {
                return GetString("StallDetectionNotSupported");
            }
        }
        
        public static string Error_TestInvalid {
            get {
                return GetString("Error_TestInvalid");
            }
        }
        
        public static string Vector {
            get {
                return GetString("Vector");
            }
        }
        
        public static string SegWaitMulti_ArrayIndex {
            get {
                return GetString("SegWaitMulti_ArrayIndex");
            }
        }
        
        public static string PulseDirectionPulses_TimeToWaitAfterLastPulse {
            get {
                return GetString("PulseDirectionPulses_TimeToWaitAfterLastPulse");
            }
        }
        
        public static string HomingFlexible_AccelDecel {
            get {
                return GetString("HomingFlexible_AccelDecel");
            }
        }
        
        public static string Ident_CantAppendData {
            get {
                return GetString("Ident_CantAppendData");
            }
        }
        
        public static string InvalidChirpFrequencies {
            get {
                return GetString("InvalidChirpFrequencies");
            }
        }
        
        public static string Value {
            get {
                return GetString("Value");
            }
        }
        
        public static string DCStatuses_DataChanged {
            get {
                return GetString("DCStatuses_DataChanged");
            }
        }
        
        public static string AutoTuneWindow_CommunicationsDisconnected {
            get {
                return GetString("AutoTuneWindow_CommunicationsDisconnected");
            }
        }
        
        public static string FilterCommon_LPF1 {
            get {
                return GetString("FilterCommon_LPF1");
            }
        }
        
        public static string InvalidMenuDataParameter {
            get {
                return GetString("InvalidMenuDataParameter");
            }
        }
        
        public static string Error_IllegalHallsValue {
            get {
                return GetString("Error_IllegalHallsValue");
            }
        }
        
        public static string CommandSource_MasterAxis {
            get {
                return GetString("CommandSource_MasterAxis");
            }
        }
        
        public static string ErrorMap1D {
            get {
                return GetString("ErrorMap1D");
            }
        }
        
        public static string DualPlant {
            get {
                return GetString("DualPlant");
            }
        }
        
        public static string Black {
            get {
                return GetString("Black");
            }
        }
        
        public static string PanelConfig_AxisIsActiveTooltip {
            get {
                return GetString("PanelConfig_AxisIsActiveTooltip");
            }
        }
        
        public static string Seg_AutoCornerMotion {
            get {
                return GetString("Seg_AutoCornerMotion");
            }
        }
        
        public static string Error_ProcessStartFailed {
            get {
                return GetString("Error_ProcessStartFailed");
            }
        }
        
        public static string SafetyLimits {
            get {
                return GetString("SafetyLimits");
            }
        }
        
        public static string NoGearLabel {
            get {
                return GetString("NoGearLabel");
            }
        }
        
        public static string InvalidArrayUsageError {
            get {
                return GetString("InvalidArrayUsageError");
            }
        }
        
        public static string DesignIdentHelper_InputDistToolTip {
            get {
                return GetString("DesignIdentHelper_InputDistToolTip");
            }
        }
        
        public static string HomeSwitchToolTip {
            get {
                return GetString("HomeSwitchToolTip");
            }
        }
        
        public static string CalibrationFailed {
            get {
                return GetString("CalibrationFailed");
            }
        }
        
        public static string Error_AnalogInputsMismatch {
            get {
                return GetString("Error_AnalogInputsMismatch");
            }
        }
        
        public static string MoveToLockPositionDescription {
            get {
                return GetString("MoveToLockPositionDescription");
            }
        }
        
        public static string Encoder_First {
            get {
                return GetString("Encoder_First");
            }
        }
        
        public static string Tooltip_SimulationMode {
            get {
                return GetString("Tooltip_SimulationMode");
            }
        }
        
        public static string HelpWnd_QueryAssignIndexesRange {
            get {
                return GetString("HelpWnd_QueryAssignIndexesRange");
            }
        }
        
        public static string ProjectExplorer_FileExists {
            get {
                return GetString("ProjectExplorer_FileExists");
            }
        }
        
        public static string PanelWindow_StatusesDisabled {
            get {
                return GetString("PanelWindow_StatusesDisabled");
            }
        }
        
        public static string MissingBrandingIcons {
            get {
                return GetString("MissingBrandingIcons");
            }
        }
        
        public static string Statuses {
            get {
                return GetString("Statuses");
            }
        }
        
        public static string CANAddress {
            get {
                return GetString("CANAddress");
            }
        }
        
        public static string ConvertFromG_VectorAccel {
            get {
                return GetString("ConvertFromG_VectorAccel");
            }
        }
        
        public static string FloatingToolsShortcutsList {
            get {
                return GetString("FloatingToolsShortcutsList");
            }
        }
        
        public static string NoPerformance {
            get {
                return GetString("NoPerformance");
            }
        }
        
        public static string VoltSatToolTip {
            get {
                return GetString("VoltSatToolTip");
            }
        }
        
        public static string CalculateCloseLoopForActiveDesign_BadControlParameters {
            get {
                return GetString("CalculateCloseLoopForActiveDesign_BadControlParameters");
            }
        }
        
        public static string SinkOnlyIsolated {
            get {
                return GetString("SinkOnlyIsolated");
            }
        }
        
        public static string FW_CantProceedWithDownload {
            get {
                return GetString("FW_CantProceedWithDownload");
            }
        }
        
        public static string Test_CycleLength {
            get {
                return GetString("Test_CycleLength");
            }
        }
        
        public static string Error_InvalidMachineName {
            get {
                return GetString("Error_InvalidMachineName");
            }
        }
        
        public static string MaxInputFrequencyToolTip {
            get {
                return GetString("MaxInputFrequencyToolTip");
            }
        }
        
        public static string TuneSetup_ConfirmTuneProcess {
            get {
                return GetString("TuneSetup_ConfirmTuneProcess");
            }
        }
        
        public static string SaveAsAndUploadParameters {
            get {
                return GetString("SaveAsAndUploadParameters");
            }
        }
        
        public static string EasyDataRecView_Display2DPosRef {
            get {
                return GetString("EasyDataRecView_Display2DPosRef");
            }
        }
        
        public static string UPConfigView_IntoProgSnapSrc1 {
            get {
                return GetString("UPConfigView_IntoProgSnapSrc1");
            }
        }
        
        public static string SplineBuffer {
            get {
                return GetString("SplineBuffer");
            }
        }
        
        public static string Freeze {
            get {
                return GetString("Freeze");
            }
        }
        
        public static string EventControl_MainEncoderType {
            get {
                return GetString("EventControl_MainEncoderType");
            }
        }
        
        public static string CiFaults_7 {
            get {
                return GetString("CiFaults_7");
            }
        }
        
        public static string CiInfo_Error_ReadState {
            get {
                return GetString("CiInfo_Error_ReadState");
            }
        }
        
        public static string IdentDataTemplates_SaveAsIdentification {
            get {
                return GetString("IdentDataTemplates_SaveAsIdentification");
            }
        }
        
        public static string TimeFrameLargerThanSamplingRate {
            get {
                return GetString("TimeFrameLargerThanSamplingRate");
            }
        }
        
        public static string RemoteSupportViewer_Title {
            get {
                return GetString("RemoteSupportViewer_Title");
            }
        }
        
        public static string Seg_CornerParams_ControllerNotSupportAxis {
            get {
                return GetString("Seg_CornerParams_ControllerNotSupportAxis");
            }
        }
        
        public static string TriggerTypeUponChange {
            get {
                return GetString("TriggerTypeUponChange");
            }
        }
        
        public static string Discard {
            get {
                return GetString("Discard");
            }
        }
        
        public static string FailedParsingParametersList {
            get {
                return GetString("FailedParsingParametersList");
            }
        }
        
        public static string GantryModeNotSupported {
            get {
                return GetString("GantryModeNotSupported");
            }
        }
        
        public static string Ident_DifferentDualLoop {
            get {
                return GetString("Ident_DifferentDualLoop");
            }
        }
        
        public static string FloatingUPConsole_SaveFailed {
            get {
                return GetString("FloatingUPConsole_SaveFailed");
            }
        }
        
        public static string Error_FailedConnecting {
            get {
                return GetString("Error_FailedConnecting");
            }
        }
        
        public static string MotorDB_Param_InvalidDBParameter {
            get {
                return GetString("MotorDB_Param_InvalidDBParameter");
            }
        }
        
        public static string Error_AutoTuneAborted {
            get {
                return GetString("Error_AutoTuneAborted");
            }
        }
        
        public static string Arrays_TimeShiftTolerance {
            get {
                return GetString("Arrays_TimeShiftTolerance");
            }
        }
        
        public static string Force_WrongOperationMode {
            get {
                return GetString("Force_WrongOperationMode");
            }
        }
        
        public static string BulkMsgExt_CannotSetBitOnFloat {
            get {
                return GetString("BulkMsgExt_CannotSetBitOnFloat");
            }
        }
        
        public static string Spring_InvalidNumPositions {
            get {
                return GetString("Spring_InvalidNumPositions");
            }
        }
        
        public static string FunctionNotSupportedError {
            get {
                return GetString("FunctionNotSupportedError");
            }
        }
        
        public static string ForceTuning_Reference {
            get {
                return GetString("ForceTuning_Reference");
            }
        }
        
        public static string RestoreDefaultsToolTip {
            get {
                return GetString("RestoreDefaultsToolTip");
            }
        }
        
        public static string ALS_ContainerView_AdvancedTune {
            get {
                return GetString("ALS_ContainerView_AdvancedTune");
            }
        }
        
        public static string Statuses_ECATStats11 {
            get {
                return GetString("Statuses_ECATStats11");
            }
        }
        
        public static string NetworkAdapter_SettingIP {
            get {
                return GetString("NetworkAdapter_SettingIP");
            }
        }
        
        public static string SegRelAbs_Absolute {
            get {
                return GetString("SegRelAbs_Absolute");
            }
        }
        
        public static string Tooltip_ActionCommand {
            get {
                return GetString("Tooltip_ActionCommand");
            }
        }
        
        public static string UserProgram {
            get {
                return GetString("UserProgram");
            }
        }
        
        public static string ToolTip_ComtAng {
            get {
                return GetString("ToolTip_ComtAng");
            }
        }
        
        public static string Halt {
            get {
                return GetString("Halt");
            }
        }
        
        public static string ConvertFromG_M2M30Handling {
            get {
                return GetString("ConvertFromG_M2M30Handling");
            }
        }
        
        public static string AnalysisCalculus_OnlyTimeDomainSupported {
            get {
                return GetString("AnalysisCalculus_OnlyTimeDomainSupported");
            }
        }
        
        public static string Error_InvalidValueStatusLabel {
            get {
                return GetString("Error_InvalidValueStatusLabel");
            }
        }
        
        public static string UseActiveAxis {
            get {
                return GetString("UseActiveAxis");
            }
        }
        
        public static string Tester_SaveBeforeRun {
            get {
                return GetString("Tester_SaveBeforeRun");
            }
        }
        
        public static string SortByNameAsc {
            get {
                return GetString("SortByNameAsc");
            }
        }
        
        public static string Seg_PosFilter {
            get {
                return GetString("Seg_PosFilter");
            }
        }
        
        public static string Gantry_ToolTip {
            get {
                return GetString("Gantry_ToolTip");
            }
        }
        
        public static string MotorParametersUpdatedSuccessfully {
            get {
                return GetString("MotorParametersUpdatedSuccessfully");
            }
        }
        
        public static string WarnMaster {
            get {
                return GetString("WarnMaster");
            }
        }
        
        public static string Status_FWFPGAMismatch_Long {
            get {
                return GetString("Status_FWFPGAMismatch_Long");
            }
        }
        
        public static string ProcessCanceledByUser {
            get {
                return GetString("ProcessCanceledByUser");
            }
        }
        
        public static string IndexOutOfRangeMessage {
            get {
                return GetString("IndexOutOfRangeMessage");
            }
        }
        
        public static string EventControl_EventTypeTT {
            get {
                return GetString("EventControl_EventTypeTT");
            }
        }
        
        public static string CynevexGrammarVisitor_AddressMustBeLongType {
            get {
                return GetString("CynevexGrammarVisitor_AddressMustBeLongType");
            }
        }
        
        public static string ALS_ViewModel_BadInputParams {
            get {
                return GetString("ALS_ViewModel_BadInputParams");
            }
        }
        
        public static string AutoTuneWindow_StopProcessOnPerformancesMet {
            get {
                return GetString("AutoTuneWindow_StopProcessOnPerformancesMet");
            }
        }
        
        public static string AutoPhasing_MotorPolesPairs {
            get {
                return GetString("AutoPhasing_MotorPolesPairs");
            }
        }
        
        public static string BoardTemperature {
            get {
                return GetString("BoardTemperature");
            }
        }
        
        public static string Error_BulkError {
            get {
                return GetString("Error_BulkError");
            }
        }
        
        public static string ModelSuggestVM_FailedCalculatingModel {
            get {
                return GetString("ModelSuggestVM_FailedCalculatingModel");
            }
        }
        
        public static string OfflineAbout_Error_InvalidProductsList {
            get {
                return GetString("OfflineAbout_Error_InvalidProductsList");
            }
        }
        
        public static string SchedulingMain_SchedulingRulesInfo {
            get {
                return GetString("SchedulingMain_SchedulingRulesInfo");
            }
        }
        
        public static string FastIdentSetupV_1000SlowHighRes {
            get {
                return GetString("FastIdentSetupV_1000SlowHighRes");
            }
        }
        
        public static string TuneSetup_MotorTypeNotSelectedError {
            get {
                return GetString("TuneSetup_MotorTypeNotSelectedError");
            }
        }
        
        public static string SegCornerParams_CornerAxisAccel {
            get {
                return GetString("SegCornerParams_CornerAxisAccel");
            }
        }
        
        public static string VelocityControl {
            get {
                return GetString("VelocityControl");
            }
        }
        
        public static string OutputLabel {
            get {
                return GetString("OutputLabel");
            }
        }
        
        public static string PtpMotionView_TargetTolerance {
            get {
                return GetString("PtpMotionView_TargetTolerance");
            }
        }
        
        public static string Error_InvalidSamplingRate {
            get {
                return GetString("Error_InvalidSamplingRate");
            }
        }
        
        public static string RequiredBW {
            get {
                return GetString("RequiredBW");
            }
        }
        
        public static string Test_On {
            get {
                return GetString("Test_On");
            }
        }
        
        public static string BuffTimeLengthMismatch {
            get {
                return GetString("BuffTimeLengthMismatch");
            }
        }
        
        public static string AnalysisCalculus_FilterFrequencyOutOfRange {
            get {
                return GetString("AnalysisCalculus_FilterFrequencyOutOfRange");
            }
        }
        
        public static string UnknownCommandSource {
            get {
                return GetString("UnknownCommandSource");
            }
        }
        
        public static string PulseDirection_IndirectModeTip {
            get {
                return GetString("PulseDirection_IndirectModeTip");
            }
        }
        
        public static string MasterSlaveFileHandler_InvalidTableEntry {
            get {
                return GetString("MasterSlaveFileHandler_InvalidTableEntry");
            }
        }
        
        public static string DistReject_NoiseFiltering {
            get {
                return GetString("DistReject_NoiseFiltering");
            }
        }
        
        public static string EstimateStepVoltWnd_CancelAndClose {
            get {
                return GetString("EstimateStepVoltWnd_CancelAndClose");
            }
        }
        
        public static string Watch_Tooltip_UnrecognizedKeyword {
            get {
                return GetString("Watch_Tooltip_UnrecognizedKeyword");
            }
        }
        
        public static string NewVector {
            get {
                return GetString("NewVector");
            }
        }
        
        public static string SegSetMaxVelJump_InvolvedAxesTip {
            get {
                return GetString("SegSetMaxVelJump_InvolvedAxesTip");
            }
        }
        
        public static string OperationNotBelongToChart {
            get {
                return GetString("OperationNotBelongToChart");
            }
        }
        
        public static string ContextMenuHandler_DontShowRiders {
            get {
                return GetString("ContextMenuHandler_DontShowRiders");
            }
        }
        
        public static string PosErrorThresholdToolTip {
            get {
                return GetString("PosErrorThresholdToolTip");
            }
        }
        
        public static string HardCodedBlocksHelpTexts_SumBlockTooltip {
            get {
                return GetString("HardCodedBlocksHelpTexts_SumBlockTooltip");
            }
        }
        
        public static string VectorOperation {
            get {
                return GetString("VectorOperation");
            }
        }
        
        public static string OptionsDialog_ImplicitCasting {
            get {
                return GetString("OptionsDialog_ImplicitCasting");
            }
        }
        
        public static string DrawCFault {
            get {
                return GetString("DrawCFault");
            }
        }
        
        public static string PanelWindow_ApplyAllToolTip {
            get {
                return GetString("PanelWindow_ApplyAllToolTip");
            }
        }
        
        public static string Tab_ECAM {
            get {
                return GetString("Tab_ECAM");
            }
        }
        
        public static string Status_ControllerErrorLog {
            get {
                return GetString("Status_ControllerErrorLog");
            }
        }
        
        public static string LoggingStartTimeTT {
            get {
                return GetString("LoggingStartTimeTT");
            }
        }
        
        public static string PulseDirection_DirectModeTip {
            get {
                return GetString("PulseDirection_DirectModeTip");
            }
        }
        
        public static string InputDisturbance {
            get {
                return GetString("InputDisturbance");
            }
        }
        
        public static string FloatingWatch_PleaseRefer {
            get {
                return GetString("FloatingWatch_PleaseRefer");
            }
        }
        
        public static string Position_Null {
            get {
                return GetString("Position_Null");
            }
        }
        
        public static string PositionRange_Position1ToolTip {
            get {
                return GetString("PositionRange_Position1ToolTip");
            }
        }
        
        public static string UnitTemp {
            get {
                return GetString("UnitTemp");
            }
        }
        
        public static string AllIndexes {
            get {
                return GetString("AllIndexes");
            }
        }
        
        public static string SampleRate {
            get {
                return GetString("SampleRate");
            }
        }
        
        public static string CommandSource_UsedSeg {
            get {
                return GetString("CommandSource_UsedSeg");
            }
        }
        
        public static string CopyParametersBetweenAxes {
            get {
                return GetString("CopyParametersBetweenAxes");
            }
        }
        
        public static string Status_Forever {
            get {
                return GetString("Status_Forever");
            }
        }
        
        public static string PositionGapTT {
            get {
                return GetString("PositionGapTT");
            }
        }
        
        public static string DCControl_BuildAndDownload {
            get {
                return GetString("DCControl_BuildAndDownload");
            }
        }
        
        public static string Detailed {
            get {
                return GetString("Detailed");
            }
        }
        
        public static string ParametersDownload_IncludeNonAxisRelated {
            get {
                return GetString("ParametersDownload_IncludeNonAxisRelated");
            }
        }
        
        public static string StopAllTip {
            get {
                return GetString("StopAllTip");
            }
        }
        
        public static string MeasureSpringTT {
            get {
                return GetString("MeasureSpringTT");
            }
        }
        
        public static string AreInvolvedAxesValid_NotParticipating {
            get {
                return GetString("AreInvolvedAxesValid_NotParticipating");
            }
        }
        
        public static string Menu_DecreaseFontSize {
            get {
                return GetString("Menu_DecreaseFontSize");
            }
        }
        
        public static string Sec {
            get {
                return GetString("Sec");
            }
        }
        
        public static string ApplyAllWarning {
            get {
                return GetString("ApplyAllWarning");
            }
        }
        
        public static string White {
            get {
                return GetString("White");
            }
        }
        
        public static string FloatingGraphicStatus_MinimalValue {
            get {
                return GetString("FloatingGraphicStatus_MinimalValue");
            }
        }
        
        public static string Info_ConnectedController {
            get {
                return GetString("Info_ConnectedController");
            }
        }
        
        public static string ParamsCtrl_MustBeInteger {
            get {
                return GetString("ParamsCtrl_MustBeInteger");
            }
        }
        
        public static string MotionRange1 {
            get {
                return GetString("MotionRange1");
            }
        }
        
        public static string PropertiesBlockDialogWindow_EnableAllPageBlocks {
            get {
                return GetString("PropertiesBlockDialogWindow_EnableAllPageBlocks");
            }
        }
        
        public static string ToolTip_EncDir {
            get {
                return GetString("ToolTip_EncDir");
            }
        }
        
        public static string DCCtoC_Block_InvalidAllocationValue {
            get {
                return GetString("DCCtoC_Block_InvalidAllocationValue");
            }
        }
        
        public static string SchedulingMain_ActivateScheduling {
            get {
                return GetString("SchedulingMain_ActivateScheduling");
            }
        }
        
        public static string Info_NumberOfAxes {
            get {
                return GetString("Info_NumberOfAxes");
            }
        }
        
        public static string Info_Functions {
            get {
                return GetString("Info_Functions");
            }
        }
        
        public static string SaveToFileTT {
            get {
                return GetString("SaveToFileTT");
            }
        }
        
        public static string StepCommand_Offset {
            get {
                return GetString("StepCommand_Offset");
            }
        }
        
        public static string Seg_CornerParams_MethodInvalid {
            get {
                return GetString("Seg_CornerParams_MethodInvalid");
            }
        }
        
        public static string LowPos {
            get {
                return GetString("LowPos");
            }
        }
        
        public static string Info_RJ45RS232RS485Actual {
            get {
                return GetString("Info_RJ45RS232RS485Actual");
            }
        }
        
        public static string ManageFPGA_Error_FailedTurningMotorsOff {
            get {
                return GetString("ManageFPGA_Error_FailedTurningMotorsOff");
            }
        }
        
        public static string MessageHandler_Enabled {
            get {
                return GetString("MessageHandler_Enabled");
            }
        }
        
        public static string AlgName_EnhancedSpeedRange {
            get {
                return GetString("AlgName_EnhancedSpeedRange");
            }
        }
        
        public static string ReportWriter_AnalyzedControlParametersSets {
            get {
                return GetString("ReportWriter_AnalyzedControlParametersSets");
            }
        }
        
        public static string MaxNumOfSignalsError {
            get {
                return GetString("MaxNumOfSignalsError");
            }
        }
        
        public static string DiagramSettingsWindow_General {
            get {
                return GetString("DiagramSettingsWindow_General");
            }
        }
        
        public static string TimingPerformanceV_SchemeExecTimeTooltip {
            get {
                return GetString("TimingPerformanceV_SchemeExecTimeTooltip");
            }
        }
        
        public static string AxisSetup_UnitsCountsTT {
            get {
                return GetString("AxisSetup_UnitsCountsTT");
            }
        }
        
        public static string AutoTune_ExitWarning {
            get {
                return GetString("AutoTune_ExitWarning");
            }
        }
        
        public static string UPDataView_ProgPointer {
            get {
                return GetString("UPDataView_ProgPointer");
            }
        }
        
        public static string MotorDB_Encoder_NonIntegerResolution {
            get {
                return GetString("MotorDB_Encoder_NonIntegerResolution");
            }
        }
        
        public static string NonGantry_ActivateGainScheduling {
            get {
                return GetString("NonGantry_ActivateGainScheduling");
            }
        }
        
        public static string ConvertG_ToXML_ArcSegmentMissingXY {
            get {
                return GetString("ConvertG_ToXML_ArcSegmentMissingXY");
            }
        }
        
        public static string GantrySchedParams_Axes {
            get {
                return GetString("GantrySchedParams_Axes");
            }
        }
        
        public static string PulseResolution {
            get {
                return GetString("PulseResolution");
            }
        }
        
        public static string AutoPhasing_Method3 {
            get {
                return GetString("AutoPhasing_Method3");
            }
        }
        
        public static string FloatingAlgsStats_ErrorReadingAlgorithmState {
            get {
                return GetString("FloatingAlgsStats_ErrorReadingAlgorithmState");
            }
        }
    }
}
