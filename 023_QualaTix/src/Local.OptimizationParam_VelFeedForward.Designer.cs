namespace QualaTix {
    
    
    public partial class Local {
        
        public static string OptimizationParam_VelFeedForward {
            get {
                return GetString("OptimizationParam_VelFeedForward");
            }
        }
        
        public static string AutoTuneWindow_OptimizationCompleteParametersApplied {
            get {
                return GetString("AutoTuneWindow_OptimizationCompleteParametersApplied");
            }
        }
        
        public static string ECAM_Graph_Text {
            get {
                return GetString("ECAM_Graph_Text");
            }
        }
        
        public static string Left {
            get {
                return GetString("Left");
            }
        }
        
        public static string HallsAdjust_MotionToStartPosition {
            get {
                return GetString("HallsAdjust_MotionToStartPosition");
            }
        }
        
        public static string Language_RestartFailed {
            get {
                return GetString("Language_RestartFailed");
            }
        }
        
        public static string SpeedToolTip {
            get {
                return GetString("SpeedToolTip");
            }
        }
        
        public static string RunningExperiment {
            get {
                return GetString("RunningExperiment");
            }
        }
        
        public static string IdentQuickRunView_ForceInjectInitial {
            get {
                return GetString("IdentQuickRunView_ForceInjectInitial");
            }
        }
        
        public static string SignalGainToolTip {
            get {
                return GetString("SignalGainToolTip");
            }
        }
        
        public static string FormatInf_NegativeInfinity {
            get {
                return GetString("FormatInf_NegativeInfinity");
            }
        }
        
        public static string UpdateSelected {
            get {
                return GetString("UpdateSelected");
            }
        }
        
        public static string DesignMain_HideCode {
            get {
                return GetString("DesignMain_HideCode");
            }
        }
        
        public static string MainEncoderResolution {
            get {
                return GetString("MainEncoderResolution");
            }
        }
        
        public static string RemoteFPGA_ErrorDownloadingRemoteFPGA {
            get {
                return GetString("RemoteFPGA_ErrorDownloadingRemoteFPGA");
            }
        }
        
        public static string Configuration_QualityThreshold {
            get {
                return GetString("Configuration_QualityThreshold");
            }
        }
        
        public static string InvalidValueMessage {
            get {
                return GetString("InvalidValueMessage");
            }
        }
        
        public static string Seg_SetMaxVelJump {
            get {
                return GetString("Seg_SetMaxVelJump");
            }
        }
        
        public static string MotorDB_Encoder_ResolutionLabel {
            get {
                return GetString("MotorDB_Encoder_ResolutionLabel");
            }
        }
        
        public static string CtrlPlus {
            get {
                return GetString("CtrlPlus");
            }
        }
        
        public static string MeasureForce {
            get {
                return GetString("MeasureForce");
            }
        }
        
        public static string PortBlockDialogWnd_Color {
            get {
                return GetString("PortBlockDialogWnd_Color");
            }
        }
        
        public static string PtpMotionView_MaxDesiredMotionTime {
            get {
                return GetString("PtpMotionView_MaxDesiredMotionTime");
            }
        }
        
        public static string IDEStatuses_ResetAll {
            get {
                return GetString("IDEStatuses_ResetAll");
            }
        }
        
        public static string FloatingGraphicStatus_ShowConfig {
            get {
                return GetString("FloatingGraphicStatus_ShowConfig");
            }
        }
        
        public static string LockControl_LockSourceTT {
            get {
                return GetString("LockControl_LockSourceTT");
            }
        }
        
        public static string SegDOutPort_DOutPortValue {
            get {
                return GetString("SegDOutPort_DOutPortValue");
            }
        }
        
        public static string ErrAlsBadMinMaxPG {
            get {
                return GetString("ErrAlsBadMinMaxPG");
            }
        }
        
        public static string CommandNotAssigned {
            get {
                return GetString("CommandNotAssigned");
            }
        }
        
        public static string GantrySchedParams_CopyFromFirstToAll {
            get {
                return GetString("GantrySchedParams_CopyFromFirstToAll");
            }
        }
        
        public static string ManageArrays_Error_Uploading {
            get {
                return GetString("ManageArrays_Error_Uploading");
            }
        }
        
        public static string AutoTuneWindow_NumberOfSearchIterations {
            get {
                return GetString("AutoTuneWindow_NumberOfSearchIterations");
            }
        }
        
        public static string IntoConFltSnapVal5 {
            get {
                return GetString("IntoConFltSnapVal5");
            }
        }
        
        public static string ExtAmpHint {
            get {
                return GetString("ExtAmpHint");
            }
        }
        
        public static string ParamAboutData_FailedParsing {
            get {
                return GetString("ParamAboutData_FailedParsing");
            }
        }
        
        public static string SegSetPositions_PositionLabel {
            get {
                return GetString("SegSetPositions_PositionLabel");
            }
        }
        
        public static string InSettling {
            get {
                return GetString("InSettling");
            }
        }
        
        public static string Tools_User_ActiveAxisToolTip {
            get {
                return GetString("Tools_User_ActiveAxisToolTip");
            }
        }
        
        public static string HomingStep_JogToLock {
            get {
                return GetString("HomingStep_JogToLock");
            }
        }
        
        public static string ConfigCommunication_MAC {
            get {
                return GetString("ConfigCommunication_MAC");
            }
        }
        
        public static string Configuration_Points {
            get {
                return GetString("Configuration_Points");
            }
        }
        
        public static string Tester_UnsavedChanges {
            get {
                return GetString("Tester_UnsavedChanges");
            }
        }
        
        public static string DOutTypeItem_Sink {
            get {
                return GetString("DOutTypeItem_Sink");
            }
        }
        
        public static string PanelConfig_AuxAbsEncFactor {
            get {
                return GetString("PanelConfig_AuxAbsEncFactor");
            }
        }
        
        public static string GantryParams_VelPiGain {
            get {
                return GetString("GantryParams_VelPiGain");
            }
        }
        
        public static string Tooltip_DrawControlFault {
            get {
                return GetString("Tooltip_DrawControlFault");
            }
        }
        
        public static string PageNameMotor {
            get {
                return GetString("PageNameMotor");
            }
        }
        
        public static string CurrSat {
            get {
                return GetString("CurrSat");
            }
        }
        
        public static string CncView_MotorOnTip {
            get {
                return GetString("CncView_MotorOnTip");
            }
        }
        
        public static string RegenerationOn {
            get {
                return GetString("RegenerationOn");
            }
        }
        
        public static string EasyDataRecView_AutoRecTime {
            get {
                return GetString("EasyDataRecView_AutoRecTime");
            }
        }
        
        public static string DefineVarExample2 {
            get {
                return GetString("DefineVarExample2");
            }
        }
        
        public static string FloatingIOsFuncs_InputNumber {
            get {
                return GetString("FloatingIOsFuncs_InputNumber");
            }
        }
        
        public static string OptionsDialog_DisplayExtendedInfo {
            get {
                return GetString("OptionsDialog_DisplayExtendedInfo");
            }
        }
        
        public static string Factor {
            get {
                return GetString("Factor");
            }
        }
        
        public static string Error_CorruptFileSaved {
            get {
                return GetString("Error_CorruptFileSaved");
            }
        }
        
        public static string NoControlACPowerToolTip {
            get {
                return GetString("NoControlACPowerToolTip");
            }
        }
        
        public static string WriteToController {
            get {
                return GetString("WriteToController");
            }
        }
        
        public static string NormalBlockBaseWnd_Final {
            get {
                return GetString("NormalBlockBaseWnd_Final");
            }
        }
        
        public static string SplineBufferView_BufferMotionTip {
            get {
                return GetString("SplineBufferView_BufferMotionTip");
            }
        }
        
        public static string SnapshotTaken {
            get {
                return GetString("SnapshotTaken");
            }
        }
        
        public static string DCControl_SchemeInfo {
            get {
                return GetString("DCControl_SchemeInfo");
            }
        }
        
        public static string BackingUpCurrentParameters12 {
            get {
                return GetString("BackingUpCurrentParameters12");
            }
        }
        
        public static string SystemStructure {
            get {
                return GetString("SystemStructure");
            }
        }
        
        public static string ConstVelView_RecordingLength {
            get {
                return GetString("ConstVelView_RecordingLength");
            }
        }
        
        public static string AbsoluteMaximalBusVoltage {
            get {
                return GetString("AbsoluteMaximalBusVoltage");
            }
        }
        
        public static string FloatingSupport_Support1 {
            get {
                return GetString("FloatingSupport_Support1");
            }
        }
        
        public static string Scope_Connected {
            get {
                return GetString("Scope_Connected");
            }
        }
        
        public static string MinFreqFormat {
            get {
                return GetString("MinFreqFormat");
            }
        }
        
        public static string CommandSource_ForceCommandSource {
            get {
                return GetString("CommandSource_ForceCommandSource");
            }
        }
        
        public static string Arrays_DefineFixedTolerances {
            get {
                return GetString("Arrays_DefineFixedTolerances");
            }
        }
        
        public static string ConfiguredAsTacho {
            get {
                return GetString("ConfiguredAsTacho");
            }
        }
        
        public static string PulseDirection_FilterFactor {
            get {
                return GetString("PulseDirection_FilterFactor");
            }
        }
        
        public static string GantryParams_AccFfw {
            get {
                return GetString("GantryParams_AccFfw");
            }
        }
        
        public static string TriggerDataV_RecordingSetup {
            get {
                return GetString("TriggerDataV_RecordingSetup");
            }
        }
        
        public static string HeaderLabel_VelTh4 {
            get {
                return GetString("HeaderLabel_VelTh4");
            }
        }
        
        public static string AmpErrToolTip {
            get {
                return GetString("AmpErrToolTip");
            }
        }
        
        public static string TryingAgainForBetterPerformance {
            get {
                return GetString("TryingAgainForBetterPerformance");
            }
        }
        
        public static string InitialCurrent {
            get {
                return GetString("InitialCurrent");
            }
        }
        
        public static string AuxEncAbsOffToolTip {
            get {
                return GetString("AuxEncAbsOffToolTip");
            }
        }
        
        public static string IdeStatuses_StackToolTip {
            get {
                return GetString("IdeStatuses_StackToolTip");
            }
        }
        
        public static string Mode_CNCB_CornersGain {
            get {
                return GetString("Mode_CNCB_CornersGain");
            }
        }
        
        public static string ALS_ExpertView_RunAutoTune {
            get {
                return GetString("ALS_ExpertView_RunAutoTune");
            }
        }
        
        public static string DCDiagramControlM_CantAddBlocksToScheme {
            get {
                return GetString("DCDiagramControlM_CantAddBlocksToScheme");
            }
        }
        
        public static string IdentAutomations_LoadSetupAndExcitationTable {
            get {
                return GetString("IdentAutomations_LoadSetupAndExcitationTable");
            }
        }
        
        public static string DrawWatchWnd_BlockID {
            get {
                return GetString("DrawWatchWnd_BlockID");
            }
        }
        
        public static string Status_Pausing {
            get {
                return GetString("Status_Pausing");
            }
        }
        
        public static string ErrSimulationTooLong {
            get {
                return GetString("ErrSimulationTooLong");
            }
        }
        
        public static string ConvertG_ToXML_InvalidNumberOfGCodeLines {
            get {
                return GetString("ConvertG_ToXML_InvalidNumberOfGCodeLines");
            }
        }
        
        public static string Jerk {
            get {
                return GetString("Jerk");
            }
        }
        
        public static string Shortcut_KeyInUse {
            get {
                return GetString("Shortcut_KeyInUse");
            }
        }
        
        public static string ResetParametersToDefault {
            get {
                return GetString("ResetParametersToDefault");
            }
        }
        
        public static string ModeSwitching_OnCurrRefLessThanThreshold {
            get {
                return GetString("ModeSwitching_OnCurrRefLessThanThreshold");
            }
        }
        
        public static string TimeFromStartToLastPacket {
            get {
                return GetString("TimeFromStartToLastPacket");
            }
        }
        
        public static string ALS_PM_GM_CLPG_StabilityOscillations {
            get {
                return GetString("ALS_PM_GM_CLPG_StabilityOscillations");
            }
        }
        
        public static string Seg_Wait_InvalidMask {
            get {
                return GetString("Seg_Wait_InvalidMask");
            }
        }
        
        public static string ParametersWizard {
            get {
                return GetString("ParametersWizard");
            }
        }
        
        public static string OfGivenPort {
            get {
                return GetString("OfGivenPort");
            }
        }
        
        public static string CurrentTuning_DesiredBW {
            get {
                return GetString("CurrentTuning_DesiredBW");
            }
        }
        
        public static string ShowAdvancedConfig {
            get {
                return GetString("ShowAdvancedConfig");
            }
        }
        
        public static string MaxChartPointsExceeded {
            get {
                return GetString("MaxChartPointsExceeded");
            }
        }
        
        public static string ThreeDBFrequency {
            get {
                return GetString("ThreeDBFrequency");
            }
        }
        
        public static string FloatingDataRecordingSnapshot_NoSupportUpdatedFW {
            get {
                return GetString("FloatingDataRecordingSnapshot_NoSupportUpdatedFW");
            }
        }
        
        public static string ParametersFileReader_InvalidParameter {
            get {
                return GetString("ParametersFileReader_InvalidParameter");
            }
        }
        
        public static string StallSensitivity {
            get {
                return GetString("StallSensitivity");
            }
        }
        
        public static string PropertiesBlockDialogWindow_SubsystemName {
            get {
                return GetString("PropertiesBlockDialogWindow_SubsystemName");
            }
        }
        
        public static string Update {
            get {
                return GetString("Update");
            }
        }
        
        public static string TriggerTypeRisingEdge {
            get {
                return GetString("TriggerTypeRisingEdge");
            }
        }
        
        public static string HeaderLabel_PosEqTh3 {
            get {
                return GetString("HeaderLabel_PosEqTh3");
            }
        }
        
        public static string EventControl_ZeroButton {
            get {
                return GetString("EventControl_ZeroButton");
            }
        }
        
        public static string SFilterSpecialArea_Bode {
            get {
                return GetString("SFilterSpecialArea_Bode");
            }
        }
        
        public static string DynamicBrakeReferenceTT {
            get {
                return GetString("DynamicBrakeReferenceTT");
            }
        }
        
        public static string ActiveThreadsDescription {
            get {
                return GetString("ActiveThreadsDescription");
            }
        }
        
        public static string PlantParamsView_DesiredGainMargin {
            get {
                return GetString("PlantParamsView_DesiredGainMargin");
            }
        }
        
        public static string GantryParams_GantryOn {
            get {
                return GetString("GantryParams_GantryOn");
            }
        }
        
        public static string HardCodedBlocksHelpTexts_SFilterBlockTooltip {
            get {
                return GetString("HardCodedBlocksHelpTexts_SFilterBlockTooltip");
            }
        }
        
        public static string TerminalButtons_EnableDrive {
            get {
                return GetString("TerminalButtons_EnableDrive");
            }
        }
        
        public static string TimeResponsePrefV_ConsiderEPP {
            get {
                return GetString("TimeResponsePrefV_ConsiderEPP");
            }
        }
        
        public static string PhasingCurrent_mA {
            get {
                return GetString("PhasingCurrent_mA");
            }
        }
        
        public static string SensitivityFunction {
            get {
                return GetString("SensitivityFunction");
            }
        }
        
        public static string Create {
            get {
                return GetString("Create");
            }
        }
        
        public static string ToFrom_ExperimentMotion {
            get {
                return GetString("ToFrom_ExperimentMotion");
            }
        }
        
        public static string ParamsValid_StartIndexError {
            get {
                return GetString("ParamsValid_StartIndexError");
            }
        }
        
        public static string RequestedVectorAddedToChart {
            get {
                return GetString("RequestedVectorAddedToChart");
            }
        }
        
        public static string ALS_AdvancedView_IncreasedMotorStiffness_Help {
            get {
                return GetString("ALS_AdvancedView_IncreasedMotorStiffness_Help");
            }
        }
        
        public static string GantryMain_GantryMode {
            get {
                return GetString("GantryMain_GantryMode");
            }
        }
        
        public static string ErrorLoggedByDrawControlBlockDisableAndLog {
            get {
                return GetString("ErrorLoggedByDrawControlBlockDisableAndLog");
            }
        }
        
        public static string HelpWnd_ExampleMotorOn {
            get {
                return GetString("HelpWnd_ExampleMotorOn");
            }
        }
        
        public static string DCControl_PreventDownload {
            get {
                return GetString("DCControl_PreventDownload");
            }
        }
        
        public static string IdeStatuses_ResetToolTip {
            get {
                return GetString("IdeStatuses_ResetToolTip");
            }
        }
        
        public static string LoadInertia {
            get {
                return GetString("LoadInertia");
            }
        }
        
        public static string VoltageSquarePerSpeedSquare {
            get {
                return GetString("VoltageSquarePerSpeedSquare");
            }
        }
        
        public static string MotorOff {
            get {
                return GetString("MotorOff");
            }
        }
        
        public static string PlantParamsModel_DesiredPhaseMarginError {
            get {
                return GetString("PlantParamsModel_DesiredPhaseMarginError");
            }
        }
        
        public static string EncodersRangeView_UpdateVisibleTable {
            get {
                return GetString("EncodersRangeView_UpdateVisibleTable");
            }
        }
        
        public static string HeaderLabel_VelEqTh1 {
            get {
                return GetString("HeaderLabel_VelEqTh1");
            }
        }
        
        public static string PerformAutoPhasing_AutoPhasingNotRequired {
            get {
                return GetString("PerformAutoPhasing_AutoPhasingNotRequired");
            }
        }
        
        public static string NewChartNameTT {
            get {
                return GetString("NewChartNameTT");
            }
        }
        
        public static string RunFrequencyWithQualityAutomation_QualityWithinThreshold {
            get {
                return GetString("RunFrequencyWithQualityAutomation_QualityWithinThreshold");
            }
        }
        
        public static string PropertiesBlockDialogWindow_PageGapTooltip {
            get {
                return GetString("PropertiesBlockDialogWindow_PageGapTooltip");
            }
        }
        
        public static string DirectCommand {
            get {
                return GetString("DirectCommand");
            }
        }
        
        public static string Configuration_FreqForPosFilter {
            get {
                return GetString("Configuration_FreqForPosFilter");
            }
        }
        
        public static string MaxVelocityError {
            get {
                return GetString("MaxVelocityError");
            }
        }
        
        public static string PulseDirectionEncoder {
            get {
                return GetString("PulseDirectionEncoder");
            }
        }
        
        public static string CBOX_DUUType_Degree {
            get {
                return GetString("CBOX_DUUType_Degree");
            }
        }
        
        public static string EncAbsMBToolTip {
            get {
                return GetString("EncAbsMBToolTip");
            }
        }
        
        public static string Learn_EmergencyDecel {
            get {
                return GetString("Learn_EmergencyDecel");
            }
        }
        
        public static string ClosedLoop3dBBandwidth {
            get {
                return GetString("ClosedLoop3dBBandwidth");
            }
        }
        
        public static string MotorOnValueLabel {
            get {
                return GetString("MotorOnValueLabel");
            }
        }
        
        public static string FloatingAlgsStats_PCSuiteTool {
            get {
                return GetString("FloatingAlgsStats_PCSuiteTool");
            }
        }
        
        public static string Feedback_Event_InvalidTableIndexes {
            get {
                return GetString("Feedback_Event_InvalidTableIndexes");
            }
        }
        
        public static string BatchConvertToCSVTT {
            get {
                return GetString("BatchConvertToCSVTT");
            }
        }
        
        public static string TooltipFormat {
            get {
                return GetString("TooltipFormat");
            }
        }
        
        public static string BodeButtonContent {
            get {
                return GetString("BodeButtonContent");
            }
        }
        
        public static string DInMode_VelCurrModeSwitch {
            get {
                return GetString("DInMode_VelCurrModeSwitch");
            }
        }
        
        public static string SegCornerParams_ContinuousAccel {
            get {
                return GetString("SegCornerParams_ContinuousAccel");
            }
        }
        
        public static string ErrMapOnStep_UseValueZero {
            get {
                return GetString("ErrMapOnStep_UseValueZero");
            }
        }
        
        public static string TimeResponsePrefV_Amplitude {
            get {
                return GetString("TimeResponsePrefV_Amplitude");
            }
        }
        
        public static string UnresolvedClassError {
            get {
                return GetString("UnresolvedClassError");
            }
        }
        
        public static string Direction_Inverted {
            get {
                return GetString("Direction_Inverted");
            }
        }
        
        public static string InvalidOperationSelected {
            get {
                return GetString("InvalidOperationSelected");
            }
        }
        
        public static string ManageFPGA_Error_FPGAUnsupported {
            get {
                return GetString("ManageFPGA_Error_FPGAUnsupported");
            }
        }
        
        public static string LearnAnomalyTT {
            get {
                return GetString("LearnAnomalyTT");
            }
        }
        
        public static string CalcShowSplinedECAMGraph {
            get {
                return GetString("CalcShowSplinedECAMGraph");
            }
        }
        
        public static string ParametersDownload_FileNotExist {
            get {
                return GetString("ParametersDownload_FileNotExist");
            }
        }
        
        public static string Scope_SaveAsAgfFile_TT {
            get {
                return GetString("Scope_SaveAsAgfFile_TT");
            }
        }
        
        public static string DCStatuses_GoToTuneModeTooltip {
            get {
                return GetString("DCStatuses_GoToTuneModeTooltip");
            }
        }
        
        public static string OutputABZToolTip {
            get {
                return GetString("OutputABZToolTip");
            }
        }
        
        public static string Tab_Notations {
            get {
                return GetString("Tab_Notations");
            }
        }
        
        public static string FreqOfMaxHarmonicQuality {
            get {
                return GetString("FreqOfMaxHarmonicQuality");
            }
        }
        
        public static string Operation_AutoGainOff {
            get {
                return GetString("Operation_AutoGainOff");
            }
        }
        
        public static string Spring_MinMotionRange {
            get {
                return GetString("Spring_MinMotionRange");
            }
        }
        
        public static string Tooltip_SuggestedAdjustedValue {
            get {
                return GetString("Tooltip_SuggestedAdjustedValue");
            }
        }
        
        public static string PolaritySelectionRequired {
            get {
                return GetString("PolaritySelectionRequired");
            }
        }
        
        public static string DCControl_SchemeExecTimeError {
            get {
                return GetString("DCControl_SchemeExecTimeError");
            }
        }
        
        public static string Text_ShortcutsTable {
            get {
                return GetString("Text_ShortcutsTable");
            }
        }
        
        public static string NoMainDefinitionInProjectError {
            get {
                return GetString("NoMainDefinitionInProjectError");
            }
        }
        
        public static string WaitBetweenAutoRec {
            get {
                return GetString("WaitBetweenAutoRec");
            }
        }
        
        public static string BrakeToolTip {
            get {
                return GetString("BrakeToolTip");
            }
        }
        
        public static string OpenCynevexWebsite {
            get {
                return GetString("OpenCynevexWebsite");
            }
        }
        
        public static string Tools_User_MaxToolTip {
            get {
                return GetString("Tools_User_MaxToolTip");
            }
        }
        
        public static string NumberOfLoggedPackets {
            get {
                return GetString("NumberOfLoggedPackets");
            }
        }
        
        public static string Tools_User_ActionInstructions1 {
            get {
                return GetString("Tools_User_ActionInstructions1");
            }
        }
        
        public static string Seg_VectorParams_InvalidTriggerValue {
            get {
                return GetString("Seg_VectorParams_InvalidTriggerValue");
            }
        }
        
        public static string CommandSource {
            get {
                return GetString("CommandSource");
            }
        }
        
        public static string AmpThresholdsToolTip {
            get {
                return GetString("AmpThresholdsToolTip");
            }
        }
        
        public static string IdentSetup_LoadIdentificationSetup {
            get {
                return GetString("IdentSetup_LoadIdentificationSetup");
            }
        }
        
        public static string ContinuousLimitation {
            get {
                return GetString("ContinuousLimitation");
            }
        }
        
        public static string CommandShowHelp_BWQualityEstimation {
            get {
                return GetString("CommandShowHelp_BWQualityEstimation");
            }
        }
        
        public static string MaxAllowedSpeed {
            get {
                return GetString("MaxAllowedSpeed");
            }
        }
        
        public static string Incremental {
            get {
                return GetString("Incremental");
            }
        }
        
        public static string ShowPrevious {
            get {
                return GetString("ShowPrevious");
            }
        }
        
        public static string AutoPhasing_PerformLearnAndAutoPhasingToolTip {
            get {
                return GetString("AutoPhasing_PerformLearnAndAutoPhasingToolTip");
            }
        }
        
        public static string MiddleAngle {
            get {
                return GetString("MiddleAngle");
            }
        }
        
        public static string TimeValuesAscending {
            get {
                return GetString("TimeValuesAscending");
            }
        }
        
        public static string Failed_Saving {
            get {
                return GetString("Failed_Saving");
            }
        }
        
        public static string MotionHelper_MotorCurrent {
            get {
                return GetString("MotionHelper_MotorCurrent");
            }
        }
        
        public static string Statuses_VelKi {
            get {
                return GetString("Statuses_VelKi");
            }
        }
        
        public static string SelectAxis {
            get {
                return GetString("SelectAxis");
            }
        }
        
        public static string UserParamBit_SettingBits {
            get {
                return GetString("UserParamBit_SettingBits");
            }
        }
        
        public static string Normal {
            get {
                return GetString("Normal");
            }
        }
        
        public static string Category1 {
            get {
                return GetString("Category1");
            }
        }
        
        public static string DCDiagramControlM_SchemesWarning {
            get {
                return GetString("DCDiagramControlM_SchemesWarning");
            }
        }
        
        public static string ForceTuning_ForceStatuses {
            get {
                return GetString("ForceTuning_ForceStatuses");
            }
        }
        
        public static string PointToPoint_RepModeTT {
            get {
                return GetString("PointToPoint_RepModeTT");
            }
        }
        
        public static string TerminalHelpDesc {
            get {
                return GetString("TerminalHelpDesc");
            }
        }
        
        public static string GetExcitationTableData_EmptyTable {
            get {
                return GetString("GetExcitationTableData_EmptyTable");
            }
        }
        
        public static string DCCtoC_Result_SchemeNotFoundInParameters {
            get {
                return GetString("DCCtoC_Result_SchemeNotFoundInParameters");
            }
        }
        
        public static string WaitTimeTT {
            get {
                return GetString("WaitTimeTT");
            }
        }
        
        public static string ToBlockDialogWnd_LinkName {
            get {
                return GetString("ToBlockDialogWnd_LinkName");
            }
        }
        
        public static string DCStatuses_ActiveIdle {
            get {
                return GetString("DCStatuses_ActiveIdle");
            }
        }
        
        public static string Status_DynBrakeMismatch_Long {
            get {
                return GetString("Status_DynBrakeMismatch_Long");
            }
        }
        
        public static string UPStatusToolTip {
            get {
                return GetString("UPStatusToolTip");
            }
        }
        
        public static string InProcess_CancelConfirmation {
            get {
                return GetString("InProcess_CancelConfirmation");
            }
        }
        
        public static string GraphicViewerControl_CalculatedUsingVectorsWithError {
            get {
                return GetString("GraphicViewerControl_CalculatedUsingVectorsWithError");
            }
        }
        
        public static string IdentExcitationTable_NumOfPoints {
            get {
                return GetString("IdentExcitationTable_NumOfPoints");
            }
        }
        
        public static string Status_PerformingWithFeature {
            get {
                return GetString("Status_PerformingWithFeature");
            }
        }
        
        public static string UserDefinedDelayToolTip {
            get {
                return GetString("UserDefinedDelayToolTip");
            }
        }
        
        public static string Test_Off {
            get {
                return GetString("Test_Off");
            }
        }
        
        public static string SplineBufferView_BufferMotion {
            get {
                return GetString("SplineBufferView_BufferMotion");
            }
        }
        
        public static string Seg_DOutPort {
            get {
                return GetString("Seg_DOutPort");
            }
        }
        
        public static string Error_RemoteUnitDisconnectedCalculatePI {
            get {
                return GetString("Error_RemoteUnitDisconnectedCalculatePI");
            }
        }
        
        public static string IdeControl_ComparisonResultIdentical {
            get {
                return GetString("IdeControl_ComparisonResultIdentical");
            }
        }
        
        public static string HomingFlexible_Timeout {
            get {
                return GetString("HomingFlexible_Timeout");
            }
        }
        
        public static string FW_GetVersionFailed {
            get {
                return GetString("FW_GetVersionFailed");
            }
        }
        
        public static string ExtensiveStatusesV_NonActive {
            get {
                return GetString("ExtensiveStatusesV_NonActive");
            }
        }
        
        public static string PWMLimitationValueTT {
            get {
                return GetString("PWMLimitationValueTT");
            }
        }
        
        public static string AxisMap_AxisH {
            get {
                return GetString("AxisMap_AxisH");
            }
        }
        
        public static string OffsetTT {
            get {
                return GetString("OffsetTT");
            }
        }
        
        public static string CanTCalc {
            get {
                return GetString("CanTCalc");
            }
        }
        
        public static string GantryParams_Axes {
            get {
                return GetString("GantryParams_Axes");
            }
        }
        
        public static string PulseConfig_Enable {
            get {
                return GetString("PulseConfig_Enable");
            }
        }
        
        public static string Feedback_ErrMap_AllChangesLost {
            get {
                return GetString("Feedback_ErrMap_AllChangesLost");
            }
        }
        
        public static string Status_WaitingBetweenReps {
            get {
                return GetString("Status_WaitingBetweenReps");
            }
        }
        
        public static string CurrentOpenLoop_OpenLoopReference {
            get {
                return GetString("CurrentOpenLoop_OpenLoopReference");
            }
        }
        
        public static string OpenFileOverwriteWarning {
            get {
                return GetString("OpenFileOverwriteWarning");
            }
        }
        
        public static string BTN_SaveToFlash_SaveToFlashTip {
            get {
                return GetString("BTN_SaveToFlash_SaveToFlashTip");
            }
        }
        
        public static string GlobalSetup_Deceleration {
            get {
                return GetString("GlobalSetup_Deceleration");
            }
        }
        
        public static string ForceTuning_ForceReferenceFilter {
            get {
                return GetString("ForceTuning_ForceReferenceFilter");
            }
        }
        
        public static string Menu_ClearErrorLog {
            get {
                return GetString("Menu_ClearErrorLog");
            }
        }
        
        public static string PerformAutoDataRecShort {
            get {
                return GetString("PerformAutoDataRecShort");
            }
        }
        
        public static string TuneSetup_PeakCurrentLimitNotValidError {
            get {
                return GetString("TuneSetup_PeakCurrentLimitNotValidError");
            }
        }
        
        public static string InvalidDefineDirectiveError {
            get {
                return GetString("InvalidDefineDirectiveError");
            }
        }
        
        public static string Dismiss {
            get {
                return GetString("Dismiss");
            }
        }
        
        public static string ContextMenuHandler_ZoomToMarkers {
            get {
                return GetString("ContextMenuHandler_ZoomToMarkers");
            }
        }
        
        public static string PanelConfig_CurrentThreshold {
            get {
                return GetString("PanelConfig_CurrentThreshold");
            }
        }
        
        public static string BadEncType {
            get {
                return GetString("BadEncType");
            }
        }
        
        public static string InputConnectedToOtherUnit {
            get {
                return GetString("InputConnectedToOtherUnit");
            }
        }
        
        public static string MaximalPositionTT {
            get {
                return GetString("MaximalPositionTT");
            }
        }
        
        public static string DCControl_Open {
            get {
                return GetString("DCControl_Open");
            }
        }
        
        public static string HallsAdjust_ClosingBracket {
            get {
                return GetString("HallsAdjust_ClosingBracket");
            }
        }
        
        public static string CurrentTuning_UseManualPICalculator {
            get {
                return GetString("CurrentTuning_UseManualPICalculator");
            }
        }
        
        public static string Tab_StepCommand {
            get {
                return GetString("Tab_StepCommand");
            }
        }
        
        public static string ModelUseVM_ZeroComponents {
            get {
                return GetString("ModelUseVM_ZeroComponents");
            }
        }
        
        public static string PanelConfig_FinalDirection {
            get {
                return GetString("PanelConfig_FinalDirection");
            }
        }
        
        public static string PanelsListView_TextBoxToolTip {
            get {
                return GetString("PanelsListView_TextBoxToolTip");
            }
        }
        
        public static string MotorLearn_Status {
            get {
                return GetString("MotorLearn_Status");
            }
        }
        
        public static string DCStatusLed_DCCExistWithFunc_Tooltip {
            get {
                return GetString("DCStatusLed_DCCExistWithFunc_Tooltip");
            }
        }
        
        public static string LockControl_UseVencNote {
            get {
                return GetString("LockControl_UseVencNote");
            }
        }
        
        public static string ParametersUpload_UploadToNewFile {
            get {
                return GetString("ParametersUpload_UploadToNewFile");
            }
        }
        
        public static string TrajectoryView_StandardErrorMode {
            get {
                return GetString("TrajectoryView_StandardErrorMode");
            }
        }
        
        public static string PanelConfig_StepperCurrInPosition {
            get {
                return GetString("PanelConfig_StepperCurrInPosition");
            }
        }
        
        public static string ToolTip_MainEncoderResolution {
            get {
                return GetString("ToolTip_MainEncoderResolution");
            }
        }
        
        public static string ModeSwitching_GoToPositionMode {
            get {
                return GetString("ModeSwitching_GoToPositionMode");
            }
        }
    }
}
