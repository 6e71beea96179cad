namespace QualaTix {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Local {
        
        public static string NoiseSensitivityNewTextBoxTT {
            get {
                return GetString("NoiseSensitivityNewTextBoxTT");
            }
        }
        
        public static string StallConstantA {
            get {
                return GetString("StallConstantA");
            }
        }
        
        public static string GraphicViewerControl_InputTimeSeriesWrong {
            get {
                return GetString("GraphicViewerControl_InputTimeSeriesWrong");
            }
        }
        
        public static string ValueStatSetup_FactorToolTip {
            get {
                return GetString("ValueStatSetup_FactorToolTip");
            }
        }
        
        public static string LoadFromFile {
            get {
                return GetString("LoadFromFile");
            }
        }
        
        public static string FastIdentSetupV_ForceUnits {
            get {
                return GetString("FastIdentSetupV_ForceUnits");
            }
        }
        
        public static string Arrays_PreviewDownsampledBounds {
            get {
                return GetString("Arrays_PreviewDownsampledBounds");
            }
        }
        
        public static string CalculateCloseLoopForActiveDesign_FailedCAFR {
            get {
                return GetString("CalculateCloseLoopForActiveDesign_FailedCAFR");
            }
        }
        
        public static string TimeResponsePrefV_RecalculateGraph {
            get {
                return GetString("TimeResponsePrefV_RecalculateGraph");
            }
        }
        
        public static string WrongMotor {
            get {
                return GetString("WrongMotor");
            }
        }
        
        public static string CiInfo_Error_UnknownType {
            get {
                return GetString("CiInfo_Error_UnknownType");
            }
        }
        
        public static string Tab_InputStr {
            get {
                return GetString("Tab_InputStr");
            }
        }
        
        public static string NormalBlockBaseWnd_ID {
            get {
                return GetString("NormalBlockBaseWnd_ID");
            }
        }
        
        public static string Draw_LoadFileFailed {
            get {
                return GetString("Draw_LoadFileFailed");
            }
        }
        
        public static string GantryMode {
            get {
                return GetString("GantryMode");
            }
        }
        
        public static string Port {
            get {
                return GetString("Port");
            }
        }
        
        public static string VerticalLinesCount {
            get {
                return GetString("VerticalLinesCount");
            }
        }
        
        public static string EncodersRangeView_Enc3Name {
            get {
                return GetString("EncodersRangeView_Enc3Name");
            }
        }
        
        public static string Spline_SaveFailed {
            get {
                return GetString("Spline_SaveFailed");
            }
        }
        
        public static string Gearing_InvalidMasterArrayIndex {
            get {
                return GetString("Gearing_InvalidMasterArrayIndex");
            }
        }
        
        public static string Status_InjectionOn_Tooltip {
            get {
                return GetString("Status_InjectionOn_Tooltip");
            }
        }
        
        public static string FixedValues {
            get {
                return GetString("FixedValues");
            }
        }
        
        public static string RegenerationTT {
            get {
                return GetString("RegenerationTT");
            }
        }
        
        public static string ALS_AdvancedView_SmallerPositionError {
            get {
                return GetString("ALS_AdvancedView_SmallerPositionError");
            }
        }
        
        public static string ToolDisabled {
            get {
                return GetString("ToolDisabled");
            }
        }
        
        public static string Spring_NumPositionsTooltip {
            get {
                return GetString("Spring_NumPositionsTooltip");
            }
        }
        
        public static string HelpWnd_UserProgramCase {
            get {
                return GetString("HelpWnd_UserProgramCase");
            }
        }
        
        public static string PanelConfig_DigitsAfterDecimal {
            get {
                return GetString("PanelConfig_DigitsAfterDecimal");
            }
        }
        
        public static string Watch_Error_PAxisNotAllowed {
            get {
                return GetString("Watch_Error_PAxisNotAllowed");
            }
        }
        
        public static string RelativePTPDescription {
            get {
                return GetString("RelativePTPDescription");
            }
        }
        
        public static string BiQuadBlockSpecialArea_InvalidZ {
            get {
                return GetString("BiQuadBlockSpecialArea_InvalidZ");
            }
        }
        
        public static string PanelConfig_IndexDirectionTooltip {
            get {
                return GetString("PanelConfig_IndexDirectionTooltip");
            }
        }
        
        public static string CiAuxEncFiltToolTip {
            get {
                return GetString("CiAuxEncFiltToolTip");
            }
        }
        
        public static string ParametersUpload_AllParameters {
            get {
                return GetString("ParametersUpload_AllParameters");
            }
        }
        
        public static string IdeControl_InvalidProgPointer {
            get {
                return GetString("IdeControl_InvalidProgPointer");
            }
        }
        
        public static string SplineBufferView_MotorOnTip {
            get {
                return GetString("SplineBufferView_MotorOnTip");
            }
        }
        
        public static string Error_NoAxesSelected {
            get {
                return GetString("Error_NoAxesSelected");
            }
        }
        
        public static string ConvertG_ToXML_SecondLineMustBeG0_EF {
            get {
                return GetString("ConvertG_ToXML_SecondLineMustBeG0_EF");
            }
        }
        
        public static string TimeResponsePrefV_PositionReference {
            get {
                return GetString("TimeResponsePrefV_PositionReference");
            }
        }
        
        public static string ParamAboutData_FailedQuerying {
            get {
                return GetString("ParamAboutData_FailedQuerying");
            }
        }
        
        public static string VectorMotion_MotionStatus {
            get {
                return GetString("VectorMotion_MotionStatus");
            }
        }
        
        public static string RS232ManualConnectionTT {
            get {
                return GetString("RS232ManualConnectionTT");
            }
        }
        
        public static string OperMode_InterpolationMode {
            get {
                return GetString("OperMode_InterpolationMode");
            }
        }
        
        public static string ZeroSignalLogicToolTip {
            get {
                return GetString("ZeroSignalLogicToolTip");
            }
        }
        
        public static string AutoTuneTotalIterations {
            get {
                return GetString("AutoTuneTotalIterations");
            }
        }
        
        public static string Date {
            get {
                return GetString("Date");
            }
        }
        
        public static string WindowApplicableOnlyForMaster {
            get {
                return GetString("WindowApplicableOnlyForMaster");
            }
        }
        
        public static string FW_LocatingFileFailed {
            get {
                return GetString("FW_LocatingFileFailed");
            }
        }
        
        public static string PreprocessingDone {
            get {
                return GetString("PreprocessingDone");
            }
        }
        
        public static string DesignMain_RevertingToManualGain {
            get {
                return GetString("DesignMain_RevertingToManualGain");
            }
        }
        
        public static string TuneSetup_OnlyAmplifierSupportedError {
            get {
                return GetString("TuneSetup_OnlyAmplifierSupportedError");
            }
        }
        
        public static string TimeResponsePrefV_VelInTargetTime {
            get {
                return GetString("TimeResponsePrefV_VelInTargetTime");
            }
        }
        
        public static string ChartVectors_Empty {
            get {
                return GetString("ChartVectors_Empty");
            }
        }
        
        public static string TestsSequence {
            get {
                return GetString("TestsSequence");
            }
        }
        
        public static string Menu_MoveStepUp {
            get {
                return GetString("Menu_MoveStepUp");
            }
        }
        
        public static string Encoder_Label {
            get {
                return GetString("Encoder_Label");
            }
        }
        
        public static string LockEnableLabel {
            get {
                return GetString("LockEnableLabel");
            }
        }
        
        public static string FloatingUPConsole_CopyMessagesOnly {
            get {
                return GetString("FloatingUPConsole_CopyMessagesOnly");
            }
        }
        
        public static string AxisStatusesView_ErrorMapping {
            get {
                return GetString("AxisStatusesView_ErrorMapping");
            }
        }
        
        public static string Gearing_FilterFactor {
            get {
                return GetString("Gearing_FilterFactor");
            }
        }
        
        public static string AuxPosToolTip {
            get {
                return GetString("AuxPosToolTip");
            }
        }
        
        public static string EstimatedCLBandwidth {
            get {
                return GetString("EstimatedCLBandwidth");
            }
        }
        
        public static string ParametersDownload_ContinueDownloadProcess {
            get {
                return GetString("ParametersDownload_ContinueDownloadProcess");
            }
        }
        
        public static string TimeResponsePrefV_ElectricalCycle {
            get {
                return GetString("TimeResponsePrefV_ElectricalCycle");
            }
        }
        
        public static string IDEStatuses_AutoExecTip {
            get {
                return GetString("IDEStatuses_AutoExecTip");
            }
        }
        
        public static string MotorDB_MissingDBImageFile {
            get {
                return GetString("MotorDB_MissingDBImageFile");
            }
        }
        
        public static string Status_Home {
            get {
                return GetString("Status_Home");
            }
        }
        
        public static string CiDeviceTypeTT {
            get {
                return GetString("CiDeviceTypeTT");
            }
        }
        
        public static string ALS_AdvancedView_BetterHighFrequencies {
            get {
                return GetString("ALS_AdvancedView_BetterHighFrequencies");
            }
        }
        
        public static string Error_FailedToReachMotorCurrent {
            get {
                return GetString("Error_FailedToReachMotorCurrent");
            }
        }
        
        public static string ModelFitCost {
            get {
                return GetString("ModelFitCost");
            }
        }
        
        public static string VariantFPGASize {
            get {
                return GetString("VariantFPGASize");
            }
        }
        
        public static string LoadCSVFile {
            get {
                return GetString("LoadCSVFile");
            }
        }
        
        public static string ConfigCommunication_Baudrate {
            get {
                return GetString("ConfigCommunication_Baudrate");
            }
        }
        
        public static string DCControl_AreYouSureYouWishToEraseDrawControlFromController {
            get {
                return GetString("DCControl_AreYouSureYouWishToEraseDrawControlFromController");
            }
        }
        
        public static string ModelUploadDownload_TooManyComponents {
            get {
                return GetString("ModelUploadDownload_TooManyComponents");
            }
        }
        
        public static string TachoEncoderUsageInfo {
            get {
                return GetString("TachoEncoderUsageInfo");
            }
        }
        
        public static string ContextMenuHandler_Analyze {
            get {
                return GetString("ContextMenuHandler_Analyze");
            }
        }
        
        public static string ManageArrays_Error_SelectAxis {
            get {
                return GetString("ManageArrays_Error_SelectAxis");
            }
        }
        
        public static string EstimateStepVoltWnd_RunEstimation {
            get {
                return GetString("EstimateStepVoltWnd_RunEstimation");
            }
        }
        
        public static string ErrorSendingDrawParameters {
            get {
                return GetString("ErrorSendingDrawParameters");
            }
        }
        
        public static string UPMRepetitive {
            get {
                return GetString("UPMRepetitive");
            }
        }
        
        public static string DesignIdentHelper_InputDistVToolTip {
            get {
                return GetString("DesignIdentHelper_InputDistVToolTip");
            }
        }
        
        public static string SplineType_BuffEdgeModeTip {
            get {
                return GetString("SplineType_BuffEdgeModeTip");
            }
        }
        
        public static string ALS_ViewModel_HighFrequencyGainRequirement {
            get {
                return GetString("ALS_ViewModel_HighFrequencyGainRequirement");
            }
        }
        
        public static string Param3 {
            get {
                return GetString("Param3");
            }
        }
        
        public static string SetupView_TimeToWaitAfterMotionEndedToolTip {
            get {
                return GetString("SetupView_TimeToWaitAfterMotionEndedToolTip");
            }
        }
        
        public static string IdentSetup_BiasToAddToExcitation {
            get {
                return GetString("IdentSetup_BiasToAddToExcitation");
            }
        }
        
        public static string Seg_JerkInvalid {
            get {
                return GetString("Seg_JerkInvalid");
            }
        }
        
        public static string MotorOnToolTip {
            get {
                return GetString("MotorOnToolTip");
            }
        }
        
        public static string TaskNotRecognizedError {
            get {
                return GetString("TaskNotRecognizedError");
            }
        }
        
        public static string EditorContainer_FileModifiedPrompt {
            get {
                return GetString("EditorContainer_FileModifiedPrompt");
            }
        }
        
        public static string Description_ByPositionRangeInterpolated {
            get {
                return GetString("Description_ByPositionRangeInterpolated");
            }
        }
        
        public static string Menu_ShowErrorLog {
            get {
                return GetString("Menu_ShowErrorLog");
            }
        }
        
        public static string EncoderResolution_SpecifyCountsPerPitch_AqB {
            get {
                return GetString("EncoderResolution_SpecifyCountsPerPitch_AqB");
            }
        }
        
        public static string UnrecognizedTriggerType {
            get {
                return GetString("UnrecognizedTriggerType");
            }
        }
        
        public static string TimeResponsePrefV_ForArbitraryCommand {
            get {
                return GetString("TimeResponsePrefV_ForArbitraryCommand");
            }
        }
        
        public static string ModeSwitching_AutoBeginMotionToolTip {
            get {
                return GetString("ModeSwitching_AutoBeginMotionToolTip");
            }
        }
        
        public static string SegVectorParams_JerkInputTip {
            get {
                return GetString("SegVectorParams_JerkInputTip");
            }
        }
        
        public static string ConfigFeedbackTamagawa_EEPROMAccess {
            get {
                return GetString("ConfigFeedbackTamagawa_EEPROMAccess");
            }
        }
        
        public static string ParametersDownload_DownloadOnlyParameters {
            get {
                return GetString("ParametersDownload_DownloadOnlyParameters");
            }
        }
        
        public static string DesignHeaderActiveSetFormat {
            get {
                return GetString("DesignHeaderActiveSetFormat");
            }
        }
        
        public static string JerkSetup_JerkDuringDeceleration {
            get {
                return GetString("JerkSetup_JerkDuringDeceleration");
            }
        }
        
        public static string VectorRange {
            get {
                return GetString("VectorRange");
            }
        }
        
        public static string HardCodedBlocksHelpTexts_ZFilterBlockHelpText {
            get {
                return GetString("HardCodedBlocksHelpTexts_ZFilterBlockHelpText");
            }
        }
        
        public static string UndoRemove {
            get {
                return GetString("UndoRemove");
            }
        }
        
        public static string Error_UnsupportedAxis {
            get {
                return GetString("Error_UnsupportedAxis");
            }
        }
        
        public static string PanelConfig_SpecialOverlapABSPosition {
            get {
                return GetString("PanelConfig_SpecialOverlapABSPosition");
            }
        }
        
        public static string InProgress {
            get {
                return GetString("InProgress");
            }
        }
        
        public static string Main_AlgorithmsStatuses {
            get {
                return GetString("Main_AlgorithmsStatuses");
            }
        }
        
        public static string IdeStatuses_ThreadHaltedError {
            get {
                return GetString("IdeStatuses_ThreadHaltedError");
            }
        }
        
        public static string Seg_15 {
            get {
                return GetString("Seg_15");
            }
        }
        
        public static string ExternalPulseDirectionCommandDrive {
            get {
                return GetString("ExternalPulseDirectionCommandDrive");
            }
        }
        
        public static string ProjectExplorer_FileNotPartOfProject {
            get {
                return GetString("ProjectExplorer_FileNotPartOfProject");
            }
        }
        
        public static string FposView_StopCommand {
            get {
                return GetString("FposView_StopCommand");
            }
        }
        
        public static string ForwardLimitationTT {
            get {
                return GetString("ForwardLimitationTT");
            }
        }
        
        public static string DefineVarUsage {
            get {
                return GetString("DefineVarUsage");
            }
        }
        
        public static string Seg_25 {
            get {
                return GetString("Seg_25");
            }
        }
        
        public static string HallsAdjust_ElectricalCyclesToMove {
            get {
                return GetString("HallsAdjust_ElectricalCyclesToMove");
            }
        }
        
        public static string NotificationsWindowShortcutsList {
            get {
                return GetString("NotificationsWindowShortcutsList");
            }
        }
        
        public static string ManageFPGA_Error_FailedGettingMotorsStatus {
            get {
                return GetString("ManageFPGA_Error_FailedGettingMotorsStatus");
            }
        }
        
        public static string AddToWatch {
            get {
                return GetString("AddToWatch");
            }
        }
        
        public static string ALS_ViewModel_ShowLearnErr_F2 {
            get {
                return GetString("ALS_ViewModel_ShowLearnErr_F2");
            }
        }
        
        public static string SortByDateCreatedAsc {
            get {
                return GetString("SortByDateCreatedAsc");
            }
        }
        
        public static string Error_EmergencyDecelerationZero {
            get {
                return GetString("Error_EmergencyDecelerationZero");
            }
        }
        
        public static string FailedReadingRemoteUnit {
            get {
                return GetString("FailedReadingRemoteUnit");
            }
        }
        
        public static string DefineVarExample5 {
            get {
                return GetString("DefineVarExample5");
            }
        }
        
        public static string AutoTune_MaxIterationsReached {
            get {
                return GetString("AutoTune_MaxIterationsReached");
            }
        }
        
        public static string SplineBufferView_ZeroPositionTip {
            get {
                return GetString("SplineBufferView_ZeroPositionTip");
            }
        }
        
        public static string GetAutomationData_MaximalPhaseChange {
            get {
                return GetString("GetAutomationData_MaximalPhaseChange");
            }
        }
        
        public static string MaximalPhaseCurrent {
            get {
                return GetString("MaximalPhaseCurrent");
            }
        }
        
        public static string AutoTuneWindow_ThresholdMet {
            get {
                return GetString("AutoTuneWindow_ThresholdMet");
            }
        }
        
        public static string ParametersDownload_Downloading {
            get {
                return GetString("ParametersDownload_Downloading");
            }
        }
        
        public static string FilterName_LPF1 {
            get {
                return GetString("FilterName_LPF1");
            }
        }
        
        public static string Ide_RunRestart {
            get {
                return GetString("Ide_RunRestart");
            }
        }
        
        public static string MaxAllowedSpeedZero {
            get {
                return GetString("MaxAllowedSpeedZero");
            }
        }
        
        public static string FloatingFaultSnapshot_ApplyAllTT {
            get {
                return GetString("FloatingFaultSnapshot_ApplyAllTT");
            }
        }
        
        public static string FloatingUPConsole_HeaderMessage {
            get {
                return GetString("FloatingUPConsole_HeaderMessage");
            }
        }
        
        public static string SetPositionValueLabel {
            get {
                return GetString("SetPositionValueLabel");
            }
        }
        
        public static string VelocityRange_Velocity4ToolTip {
            get {
                return GetString("VelocityRange_Velocity4ToolTip");
            }
        }
        
        public static string ParametersDownload_ChecksumMismatch {
            get {
                return GetString("ParametersDownload_ChecksumMismatch");
            }
        }
        
        public static string User_Units {
            get {
                return GetString("User_Units");
            }
        }
        
        public static string Error_ReadingPeakCL {
            get {
                return GetString("Error_ReadingPeakCL");
            }
        }
        
        public static string ALS_ExpertView_Initial {
            get {
                return GetString("ALS_ExpertView_Initial");
            }
        }
        
        public static string TestsSetup_Remove {
            get {
                return GetString("TestsSetup_Remove");
            }
        }
        
        public static string MaximalPhaseCurrentValueTT {
            get {
                return GetString("MaximalPhaseCurrentValueTT");
            }
        }
        
        public static string AQuadBEncoder {
            get {
                return GetString("AQuadBEncoder");
            }
        }
        
        public static string Language_RestartRequired {
            get {
                return GetString("Language_RestartRequired");
            }
        }
        
        public static string StartingProcess {
            get {
                return GetString("StartingProcess");
            }
        }
        
        public static string DesignMain_InvalidChartData {
            get {
                return GetString("DesignMain_InvalidChartData");
            }
        }
        
        public static string Info_Address {
            get {
                return GetString("Info_Address");
            }
        }
        
        public static string ArbitraryProfiler {
            get {
                return GetString("ArbitraryProfiler");
            }
        }
        
        public static string FunctionDoesNotRequireParameterError {
            get {
                return GetString("FunctionDoesNotRequireParameterError");
            }
        }
        
        public static string CPS {
            get {
                return GetString("CPS");
            }
        }
        
        public static string ModeSwitching_Tolerance {
            get {
                return GetString("ModeSwitching_Tolerance");
            }
        }
        
        public static string OutOfRange {
            get {
                return GetString("OutOfRange");
            }
        }
        
        public static string SideBarMenu_Recent {
            get {
                return GetString("SideBarMenu_Recent");
            }
        }
        
        public static string Resolution {
            get {
                return GetString("Resolution");
            }
        }
        
        public static string ContextMenuHandler_PopOutCharts {
            get {
                return GetString("ContextMenuHandler_PopOutCharts");
            }
        }
        
        public static string DInMode_PosCurrModeSwitch {
            get {
                return GetString("DInMode_PosCurrModeSwitch");
            }
        }
        
        public static string Unknown {
            get {
                return GetString("Unknown");
            }
        }
        
        public static string CncView_Step {
            get {
                return GetString("CncView_Step");
            }
        }
        
        public static string PanelConfig_VelocityThreshold {
            get {
                return GetString("PanelConfig_VelocityThreshold");
            }
        }
        
        public static string GlobalSetup_MotionTimeout {
            get {
                return GetString("GlobalSetup_MotionTimeout");
            }
        }
        
        public static string ControlParameters_AccFFW {
            get {
                return GetString("ControlParameters_AccFFW");
            }
        }
        
        public static string FposTable_UseTableRepeatedly {
            get {
                return GetString("FposTable_UseTableRepeatedly");
            }
        }
        
        public static string DInMode_ChangeControlFilterSet {
            get {
                return GetString("DInMode_ChangeControlFilterSet");
            }
        }
        
        public static string IpAddress {
            get {
                return GetString("IpAddress");
            }
        }
        
        public static string UserUnitsFactorTT {
            get {
                return GetString("UserUnitsFactorTT");
            }
        }
        
        public static string RemoteFPGA_MotorsOrThreadsOn {
            get {
                return GetString("RemoteFPGA_MotorsOrThreadsOn");
            }
        }
        
        public static string FposView_InCycleInterpolation {
            get {
                return GetString("FposView_InCycleInterpolation");
            }
        }
        
        public static string AlgName_SpringCompensation {
            get {
                return GetString("AlgName_SpringCompensation");
            }
        }
        
        public static string ShowSelectedBode {
            get {
                return GetString("ShowSelectedBode");
            }
        }
        
        public static string AnalogTestMode0 {
            get {
                return GetString("AnalogTestMode0");
            }
        }
        
        public static string PanelConfig_SWForwardLimit {
            get {
                return GetString("PanelConfig_SWForwardLimit");
            }
        }
        
        public static string TurnMotorsOffDeclined {
            get {
                return GetString("TurnMotorsOffDeclined");
            }
        }
        
        public static string CommsSetupWarning {
            get {
                return GetString("CommsSetupWarning");
            }
        }
        
        public static string StatusToolsUpdateRate {
            get {
                return GetString("StatusToolsUpdateRate");
            }
        }
        
        public static string GraphicViewerControl_InputInvReferenceNotSquarewave {
            get {
                return GetString("GraphicViewerControl_InputInvReferenceNotSquarewave");
            }
        }
        
        public static string ConnectedProductNotSupported {
            get {
                return GetString("ConnectedProductNotSupported");
            }
        }
        
        public static string Uploading {
            get {
                return GetString("Uploading");
            }
        }
        
        public static string PosIntegral {
            get {
                return GetString("PosIntegral");
            }
        }
        
        public static string TriggerType_NotEqualTo {
            get {
                return GetString("TriggerType_NotEqualTo");
            }
        }
        
        public static string CyclicModeToolTip {
            get {
                return GetString("CyclicModeToolTip");
            }
        }
        
        public static string CommunicationConnection_Error_EmptyConnectionsFile {
            get {
                return GetString("CommunicationConnection_Error_EmptyConnectionsFile");
            }
        }
        
        public static string SquareWaveCommand {
            get {
                return GetString("SquareWaveCommand");
            }
        }
        
        public static string Status_NoGolden_Suggestion {
            get {
                return GetString("Status_NoGolden_Suggestion");
            }
        }
        
        public static string InvalidEmergencyDecel {
            get {
                return GetString("InvalidEmergencyDecel");
            }
        }
        
        public static string FlipLeftToolTip {
            get {
                return GetString("FlipLeftToolTip");
            }
        }
        
        public static string UnitsNone {
            get {
                return GetString("UnitsNone");
            }
        }
        
        public static string Time0_5Sec {
            get {
                return GetString("Time0_5Sec");
            }
        }
        
        public static string MaskMainEncDisconnectedToolTip {
            get {
                return GetString("MaskMainEncDisconnectedToolTip");
            }
        }
        
        public static string ModelUseV_ModelRange {
            get {
                return GetString("ModelUseV_ModelRange");
            }
        }
        
        public static string SegPosFilter_FilterType {
            get {
                return GetString("SegPosFilter_FilterType");
            }
        }
        
        public static string ControllerPowerOn_ActualValue {
            get {
                return GetString("ControllerPowerOn_ActualValue");
            }
        }
        
        public static string CNC_OverwriteConfirm {
            get {
                return GetString("CNC_OverwriteConfirm");
            }
        }
        
        public static string Info_SupportedFromFW {
            get {
                return GetString("Info_SupportedFromFW");
            }
        }
        
        public static string FloatingUPConsole_Bytes {
            get {
                return GetString("FloatingUPConsole_Bytes");
            }
        }
        
        public static string UPConfigView_IntoProgSnapSrc2 {
            get {
                return GetString("UPConfigView_IntoProgSnapSrc2");
            }
        }
        
        public static string Chart_Velocities {
            get {
                return GetString("Chart_Velocities");
            }
        }
        
        public static string DefineVarDescription {
            get {
                return GetString("DefineVarDescription");
            }
        }
        
        public static string ArrayRange {
            get {
                return GetString("ArrayRange");
            }
        }
        
        public static string LockControl_NotIncSinCos {
            get {
                return GetString("LockControl_NotIncSinCos");
            }
        }
        
        public static string DesignMain_ErrorReadingRealPortIndex {
            get {
                return GetString("DesignMain_ErrorReadingRealPortIndex");
            }
        }
        
        public static string RunFrequencyWithQualityAutomation_StopAutomationRecording {
            get {
                return GetString("RunFrequencyWithQualityAutomation_StopAutomationRecording");
            }
        }
        
        public static string TBLOCK_NoteText {
            get {
                return GetString("TBLOCK_NoteText");
            }
        }
        
        public static string PanelConfig_PeakCurrent {
            get {
                return GetString("PanelConfig_PeakCurrent");
            }
        }
        
        public static string TimeResponsePrefV_DefineReference {
            get {
                return GetString("TimeResponsePrefV_DefineReference");
            }
        }
        
        public static string IdentRunView_StopIdentText {
            get {
                return GetString("IdentRunView_StopIdentText");
            }
        }
        
        public static string SplineType_SlopeTooltip {
            get {
                return GetString("SplineType_SlopeTooltip");
            }
        }
        
        public static string InvalidParameters {
            get {
                return GetString("InvalidParameters");
            }
        }
        
        public static string Text_NoWarningActivated {
            get {
                return GetString("Text_NoWarningActivated");
            }
        }
        
        public static string PointToPoint_Counter {
            get {
                return GetString("PointToPoint_Counter");
            }
        }
        
        public static string FwIdentityView_SpecialFeatures {
            get {
                return GetString("FwIdentityView_SpecialFeatures");
            }
        }
        
        public static string LockControl_EventOnTT {
            get {
                return GetString("LockControl_EventOnTT");
            }
        }
        
        public static string PanelConfig_AxisDisplayConfig {
            get {
                return GetString("PanelConfig_AxisDisplayConfig");
            }
        }
        
        public static string FloatingDOut_PleaseReferToManagePreferences {
            get {
                return GetString("FloatingDOut_PleaseReferToManagePreferences");
            }
        }
        
        public static string DesignMain_InvalidIntegerFormat {
            get {
                return GetString("DesignMain_InvalidIntegerFormat");
            }
        }
        
        public static string Description_Unknown {
            get {
                return GetString("Description_Unknown");
            }
        }
        
        public static string MaximalAllowedOpenLoopPositionError {
            get {
                return GetString("MaximalAllowedOpenLoopPositionError");
            }
        }
        
        public static string ConstVelView_DesiredPerformance {
            get {
                return GetString("ConstVelView_DesiredPerformance");
            }
        }
        
        public static string GreaterThanOrEqual {
            get {
                return GetString("GreaterThanOrEqual");
            }
        }
        
        public static string ReportWriter_ProcessHalted {
            get {
                return GetString("ReportWriter_ProcessHalted");
            }
        }
        
        public static string PhaseCalibration {
            get {
                return GetString("PhaseCalibration");
            }
        }
        
        public static string AppendReferenceData_DuplicateDataVector {
            get {
                return GetString("AppendReferenceData_DuplicateDataVector");
            }
        }
        
        public static string ALS_ExpertView_Use {
            get {
                return GetString("ALS_ExpertView_Use");
            }
        }
        
        public static string CncView_IsDataValid_InvalidEncoderFactors {
            get {
                return GetString("CncView_IsDataValid_InvalidEncoderFactors");
            }
        }
        
        public static string PreviousDesignParameters {
            get {
                return GetString("PreviousDesignParameters");
            }
        }
        
        public static string MassDamper {
            get {
                return GetString("MassDamper");
            }
        }
        
        public static string InvalidSpeedAccelDecel {
            get {
                return GetString("InvalidSpeedAccelDecel");
            }
        }
        
        public static string AbsoluteEnDAT {
            get {
                return GetString("AbsoluteEnDAT");
            }
        }
        
        public static string IdeControl_Undo {
            get {
                return GetString("IdeControl_Undo");
            }
        }
        
        public static string EnableEndlessEventsToolTip {
            get {
                return GetString("EnableEndlessEventsToolTip");
            }
        }
        
        public static string UseUserSelectedAxis {
            get {
                return GetString("UseUserSelectedAxis");
            }
        }
        
        public static string OutputTypeToolTip {
            get {
                return GetString("OutputTypeToolTip");
            }
        }
        
        public static string Ide_Continue {
            get {
                return GetString("Ide_Continue");
            }
        }
        
        public static string AccelDecelLabel {
            get {
                return GetString("AccelDecelLabel");
            }
        }
        
        public static string Gearing_FilterFactorTip {
            get {
                return GetString("Gearing_FilterFactorTip");
            }
        }
        
        public static string Status_OldFPGA_Long {
            get {
                return GetString("Status_OldFPGA_Long");
            }
        }
        
        public static string Test_PulseWidth {
            get {
                return GetString("Test_PulseWidth");
            }
        }
        
        public static string Go2 {
            get {
                return GetString("Go2");
            }
        }
        
        public static string CBOX_AuxEncType_AbsoluteEnDat {
            get {
                return GetString("CBOX_AuxEncType_AbsoluteEnDat");
            }
        }
        
        public static string DataRecVectorsChartM_64BitNotSupportedCAN {
            get {
                return GetString("DataRecVectorsChartM_64BitNotSupportedCAN");
            }
        }
        
        public static string CurrentTuning_RunAutoTune {
            get {
                return GetString("CurrentTuning_RunAutoTune");
            }
        }
        
        public static string AdminView_SaveAsRecommendation {
            get {
                return GetString("AdminView_SaveAsRecommendation");
            }
        }
        
        public static string FloatingTacho_AInPort3 {
            get {
                return GetString("FloatingTacho_AInPort3");
            }
        }
        
        public static string SavedToFlash {
            get {
                return GetString("SavedToFlash");
            }
        }
        
        public static string RemoteSupportDescription1 {
            get {
                return GetString("RemoteSupportDescription1");
            }
        }
        
        public static string FileCorrupt_DataSourceNotFound {
            get {
                return GetString("FileCorrupt_DataSourceNotFound");
            }
        }
        
        public static string DrawWatchWnd_Title {
            get {
                return GetString("DrawWatchWnd_Title");
            }
        }
        
        public static string RunningProfile {
            get {
                return GetString("RunningProfile");
            }
        }
        
        public static string SP_Frc_PID {
            get {
                return GetString("SP_Frc_PID");
            }
        }
        
        public static string AddZero {
            get {
                return GetString("AddZero");
            }
        }
        
        public static string AuxEncDirToolTip {
            get {
                return GetString("AuxEncDirToolTip");
            }
        }
        
        public static string BeginVector {
            get {
                return GetString("BeginVector");
            }
        }
        
        public static string FastIdent_FailedCalculatingResults {
            get {
                return GetString("FastIdent_FailedCalculatingResults");
            }
        }
        
        public static string Status_NoStepSelected {
            get {
                return GetString("Status_NoStepSelected");
            }
        }
        
        public static string TT_PosKi {
            get {
                return GetString("TT_PosKi");
            }
        }
        
        public static string ErrorSettingParameters {
            get {
                return GetString("ErrorSettingParameters");
            }
        }
        
        public static string Manage {
            get {
                return GetString("Manage");
            }
        }
        
        public static string PropertiesBlock_PageHiddenLabelText {
            get {
                return GetString("PropertiesBlock_PageHiddenLabelText");
            }
        }
        
        public static string WaitForParameter {
            get {
                return GetString("WaitForParameter");
            }
        }
        
        public static string ALS_ViewModel_ShowLearnErr_ManageTab {
            get {
                return GetString("ALS_ViewModel_ShowLearnErr_ManageTab");
            }
        }
        
        public static string Seg_WaitMulti {
            get {
                return GetString("Seg_WaitMulti");
            }
        }
    }
}
