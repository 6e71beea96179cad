namespace QualaTix {
    using System;
    
    
    public partial class Local {
        
        public static string AlgName_InputShaping {
            get {
                return GetString("AlgName_InputShaping");
            }
        }
        
        public static string AuxAmp1 {
            get {
                return GetString("AuxAmp1");
            }
        }
        
        public static string EventControl_RisingEdge {
            get {
                return GetString("EventControl_RisingEdge");
            }
        }
        
        public static string MuteRange {
            get {
                return GetString("MuteRange");
            }
        }
        
        public static string LogDesc {
            get {
                return GetString("LogDesc");
            }
        }
        
        public static string PulseConfig_Delay {
            get {
                return GetString("PulseConfig_Delay");
            }
        }
        
        public static string AutoPhasing_StepVoltage {
            get {
                return GetString("AutoPhasing_StepVoltage");
            }
        }
        
        public static string DCControl_Paste {
            get {
                return GetString("DCControl_Paste");
            }
        }
        
        public static string SplineBufferView_SeeTooltip {
            get {
                return GetString("SplineBufferView_SeeTooltip");
            }
        }
        
        public static string IdentSetup_Minimum {
            get {
                return GetString("IdentSetup_Minimum");
            }
        }
        
        public static string Error_OverwriteAllPanels {
            get {
                return GetString("Error_OverwriteAllPanels");
            }
        }
        
        public static string ALS_AdvancedView_ImproveForTooltip {
            get {
                return GetString("ALS_AdvancedView_ImproveForTooltip");
            }
        }
        
        public static string ParameterValueEqualsError {
            get {
                return GetString("ParameterValueEqualsError");
            }
        }
        
        public static string Disabled {
            get {
                return GetString("Disabled");
            }
        }
        
        public static string HeaderLabel_InCorners {
            get {
                return GetString("HeaderLabel_InCorners");
            }
        }
        
        public static string CNC_UserProgramNote {
            get {
                return GetString("CNC_UserProgramNote");
            }
        }
        
        public static string Info_VersionAndDate {
            get {
                return GetString("Info_VersionAndDate");
            }
        }
        
        public static string DiscreteIONote {
            get {
                return GetString("DiscreteIONote");
            }
        }
        
        public static string PanelWindow_Instructions {
            get {
                return GetString("PanelWindow_Instructions");
            }
        }
        
        public static string DesignMain_NoValidModel {
            get {
                return GetString("DesignMain_NoValidModel");
            }
        }
        
        public static string SpringConstantTT {
            get {
                return GetString("SpringConstantTT");
            }
        }
        
        public static string InvalidData_UserUnits {
            get {
                return GetString("InvalidData_UserUnits");
            }
        }
        
        public static string TachoFeedback {
            get {
                return GetString("TachoFeedback");
            }
        }
        
        public static string Current_FailedSendingTuningParamsError {
            get {
                return GetString("Current_FailedSendingTuningParamsError");
            }
        }
        
        public static string ForceStop {
            get {
                return GetString("ForceStop");
            }
        }
        
        public static string IdentQuickRunView_StartFreqTT {
            get {
                return GetString("IdentQuickRunView_StartFreqTT");
            }
        }
        
        public static string MoveDown {
            get {
                return GetString("MoveDown");
            }
        }
        
        public static string FloatingTacho_Note {
            get {
                return GetString("FloatingTacho_Note");
            }
        }
        
        public static string IdeControl_LoadedAboutDataIncompatible {
            get {
                return GetString("IdeControl_LoadedAboutDataIncompatible");
            }
        }
        
        public static string ApplyAndClose {
            get {
                return GetString("ApplyAndClose");
            }
        }
        
        public static string ShowFromIndex {
            get {
                return GetString("ShowFromIndex");
            }
        }
        
        public static string StartingMessage {
            get {
                return GetString("StartingMessage");
            }
        }
        
        public static string Tab_ValueStatuses {
            get {
                return GetString("Tab_ValueStatuses");
            }
        }
        
        public static string ModelUseVM_OverwriteWarning {
            get {
                return GetString("ModelUseVM_OverwriteWarning");
            }
        }
        
        public static string HelpFrame_FAQ {
            get {
                return GetString("HelpFrame_FAQ");
            }
        }
        
        public static string FastIdentSetupV_AddInjectText {
            get {
                return GetString("FastIdentSetupV_AddInjectText");
            }
        }
        
        public static string TunePhas {
            get {
                return GetString("TunePhas");
            }
        }
        
        public static string SplineBufferView_ShowSpline {
            get {
                return GetString("SplineBufferView_ShowSpline");
            }
        }
        
        public static string SetupView_OptimizationCharacteristicsToolTip {
            get {
                return GetString("SetupView_OptimizationCharacteristicsToolTip");
            }
        }
        
        public static string Auto {
            get {
                return GetString("Auto");
            }
        }
        
        public static string SplinePrimeAxisMismatch {
            get {
                return GetString("SplinePrimeAxisMismatch");
            }
        }
        
        public static string MultLinkNote {
            get {
                return GetString("MultLinkNote");
            }
        }
        
        public static string GantrySchedParams_VelGain {
            get {
                return GetString("GantrySchedParams_VelGain");
            }
        }
        
        public static string LongTrajectoryView_CloseButtonTip {
            get {
                return GetString("LongTrajectoryView_CloseButtonTip");
            }
        }
        
        public static string ParametersUploaded {
            get {
                return GetString("ParametersUploaded");
            }
        }
        
        public static string EncoderResolution_SpecifyCountsPerPitch_SinCos {
            get {
                return GetString("EncoderResolution_SpecifyCountsPerPitch_SinCos");
            }
        }
        
        public static string Error_InvalidStepTime {
            get {
                return GetString("Error_InvalidStepTime");
            }
        }
        
        public static string IdentAutomations_ResultsDealing {
            get {
                return GetString("IdentAutomations_ResultsDealing");
            }
        }
        
        public static string Error_UnresolvedMnemonic {
            get {
                return GetString("Error_UnresolvedMnemonic");
            }
        }
        
        public static string ParametersReset_BackupParameters {
            get {
                return GetString("ParametersReset_BackupParameters");
            }
        }
        
        public static string UserUnitsFactor {
            get {
                return GetString("UserUnitsFactor");
            }
        }
        
        public static string Brake {
            get {
                return GetString("Brake");
            }
        }
        
        public static string DCControl_DownloadIsOnlySupportedOverEthernet {
            get {
                return GetString("DCControl_DownloadIsOnlySupportedOverEthernet");
            }
        }
        
        public static string CannotSaveMotor_FillRequiredFields {
            get {
                return GetString("CannotSaveMotor_FillRequiredFields");
            }
        }
        
        public static string InputsTableMismatch {
            get {
                return GetString("InputsTableMismatch");
            }
        }
        
        public static string ConfigCommunication_RJ45RS232485 {
            get {
                return GetString("ConfigCommunication_RJ45RS232485");
            }
        }
        
        public static string CNC_VectorParamsDescription {
            get {
                return GetString("CNC_VectorParamsDescription");
            }
        }
        
        public static string AuxEncFiltToolTip {
            get {
                return GetString("AuxEncFiltToolTip");
            }
        }
        
        public static string EncoderResolution_SpecifyCountsPerRevolution_SinCos {
            get {
                return GetString("EncoderResolution_SpecifyCountsPerRevolution_SinCos");
            }
        }
        
        public static string AmplifierType {
            get {
                return GetString("AmplifierType");
            }
        }
        
        public static string ParametersDownload_AndDownloadToAxis {
            get {
                return GetString("ParametersDownload_AndDownloadToAxis");
            }
        }
        
        public static string AxisMotion_RelativeDist {
            get {
                return GetString("AxisMotion_RelativeDist");
            }
        }
        
        public static string ParamSelectHorVTT {
            get {
                return GetString("ParamSelectHorVTT");
            }
        }
        
        public static string AdvancedTriggersM_TriggerTypeManuallyForced {
            get {
                return GetString("AdvancedTriggersM_TriggerTypeManuallyForced");
            }
        }
        
        public static string FposView_MotionLimitsStatus {
            get {
                return GetString("FposView_MotionLimitsStatus");
            }
        }
        
        public static string FloatingExtendedStat_ExtendedStatuses {
            get {
                return GetString("FloatingExtendedStat_ExtendedStatuses");
            }
        }
        
        public static string RemoteFPGA_OpenConnectionFailed {
            get {
                return GetString("RemoteFPGA_OpenConnectionFailed");
            }
        }
        
        public static string Range {
            get {
                return GetString("Range");
            }
        }
        
        public static string Seg_Wait_InvalidTriggerType {
            get {
                return GetString("Seg_Wait_InvalidTriggerType");
            }
        }
        
        public static string ContextMenuHandler_PerformFFT_FullRange {
            get {
                return GetString("ContextMenuHandler_PerformFFT_FullRange");
            }
        }
        
        public static string InvalidParameterValue {
            get {
                return GetString("InvalidParameterValue");
            }
        }
        
        public static string ohms {
            get {
                return GetString("ohms");
            }
        }
        
        public static string EthernetIP {
            get {
                return GetString("EthernetIP");
            }
        }
        
        public static string CantPerformCalculations {
            get {
                return GetString("CantPerformCalculations");
            }
        }
        
        public static string Status_FaultyFPGA {
            get {
                return GetString("Status_FaultyFPGA");
            }
        }
        
        public static string Tab_PTPTabStrY {
            get {
                return GetString("Tab_PTPTabStrY");
            }
        }
        
        public static string Title {
            get {
                return GetString("Title");
            }
        }
        
        public static string RequiredPerformance_SettlingTime {
            get {
                return GetString("RequiredPerformance_SettlingTime");
            }
        }
        
        public static string FineOptimizeTT {
            get {
                return GetString("FineOptimizeTT");
            }
        }
        
        public static string VirtualEncoderModRevToolTip {
            get {
                return GetString("VirtualEncoderModRevToolTip");
            }
        }
        
        public static string ConvertFromG_InvalidMaxAxesAcceleration {
            get {
                return GetString("ConvertFromG_InvalidMaxAxesAcceleration");
            }
        }
        
        public static string MoveParamsLabels_RelativeDist {
            get {
                return GetString("MoveParamsLabels_RelativeDist");
            }
        }
        
        public static string Statuses_VelGain {
            get {
                return GetString("Statuses_VelGain");
            }
        }
        
        public static string AuxEncAbsBitsToolTip {
            get {
                return GetString("AuxEncAbsBitsToolTip");
            }
        }
        
        public static string LockControl_MainPositionLock {
            get {
                return GetString("LockControl_MainPositionLock");
            }
        }
        
        public static string BitStatSetup_Target {
            get {
                return GetString("BitStatSetup_Target");
            }
        }
        
        public static string IdeControl_Find {
            get {
                return GetString("IdeControl_Find");
            }
        }
        
        public static string FPGA_AGD1XX_Download {
            get {
                return GetString("FPGA_AGD1XX_Download");
            }
        }
        
        public static string FailedWritingReportFile {
            get {
                return GetString("FailedWritingReportFile");
            }
        }
        
        public static string TimeResponsePrefV_PositionInTarget {
            get {
                return GetString("TimeResponsePrefV_PositionInTarget");
            }
        }
        
        public static string FirmwareFileVersion {
            get {
                return GetString("FirmwareFileVersion");
            }
        }
        
        public static string Encoder_PositionGap3 {
            get {
                return GetString("Encoder_PositionGap3");
            }
        }
        
        public static string ControlButtonsView_MoveBackward {
            get {
                return GetString("ControlButtonsView_MoveBackward");
            }
        }
        
        public static string ErrorSavingFile {
            get {
                return GetString("ErrorSavingFile");
            }
        }
        
        public static string Customer1 {
            get {
                return GetString("Customer1");
            }
        }
        
        public static string PanelConfig_UploadAxis {
            get {
                return GetString("PanelConfig_UploadAxis");
            }
        }
        
        public static string FloatingUPConsole_ThreadAll {
            get {
                return GetString("FloatingUPConsole_ThreadAll");
            }
        }
        
        public static string InvalidData {
            get {
                return GetString("InvalidData");
            }
        }
        
        public static string AnalogOutputNote {
            get {
                return GetString("AnalogOutputNote");
            }
        }
        
        public static string FW_ExtractPackageFailed {
            get {
                return GetString("FW_ExtractPackageFailed");
            }
        }
        
        public static string BiDirConfig {
            get {
                return GetString("BiDirConfig");
            }
        }
        
        public static string UserPWM1 {
            get {
                return GetString("UserPWM1");
            }
        }
        
        public static string PanelConfig_SWForwardLimitTooltip {
            get {
                return GetString("PanelConfig_SWForwardLimitTooltip");
            }
        }
        
        public static string EventControl_ByEventTable {
            get {
                return GetString("EventControl_ByEventTable");
            }
        }
        
        public static string ToChart {
            get {
                return GetString("ToChart");
            }
        }
        
        public static string SumBlockSpecialArea_TextBoxTT {
            get {
                return GetString("SumBlockSpecialArea_TextBoxTT");
            }
        }
        
        public static string ALS_AdvancedView_BetterConstantVelocityHighFreq_Help {
            get {
                return GetString("ALS_AdvancedView_BetterConstantVelocityHighFreq_Help");
            }
        }
        
        public static string GraphicStatus3 {
            get {
                return GetString("GraphicStatus3");
            }
        }
        
        public static string FW_VerifyCurrentsForce {
            get {
                return GetString("FW_VerifyCurrentsForce");
            }
        }
        
        public static string CopyToClipboardTip {
            get {
                return GetString("CopyToClipboardTip");
            }
        }
        
        public static string Augment {
            get {
                return GetString("Augment");
            }
        }
        
        public static string ALS_AdvancedView_LessSensitiveToSystemChanges {
            get {
                return GetString("ALS_AdvancedView_LessSensitiveToSystemChanges");
            }
        }
        
        public static string ModelUseV_ModelRangeFreq {
            get {
                return GetString("ModelUseV_ModelRangeFreq");
            }
        }
        
        public static string DOutMode_ForceInTarget {
            get {
                return GetString("DOutMode_ForceInTarget");
            }
        }
        
        public static string Info_GlobalVariables {
            get {
                return GetString("Info_GlobalVariables");
            }
        }
        
        public static string ShapingInput_InputShaping {
            get {
                return GetString("ShapingInput_InputShaping");
            }
        }
        
        public static string SegCornerParams_CornerRadiusMethod {
            get {
                return GetString("SegCornerParams_CornerRadiusMethod");
            }
        }
        
        public static string Tab_Ident {
            get {
                return GetString("Tab_Ident");
            }
        }
        
        public static string PauseLogging {
            get {
                return GetString("PauseLogging");
            }
        }
        
        public static string MessageHandler_Full {
            get {
                return GetString("MessageHandler_Full");
            }
        }
        
        public static string Status_Profile_Smoothed {
            get {
                return GetString("Status_Profile_Smoothed");
            }
        }
        
        public static string Serial {
            get {
                return GetString("Serial");
            }
        }
        
        public static string StartRecAndShowGraph {
            get {
                return GetString("StartRecAndShowGraph");
            }
        }
        
        public static string AddFromFile {
            get {
                return GetString("AddFromFile");
            }
        }
        
        public static string ContextMenuHandler_DontShowMarkers {
            get {
                return GetString("ContextMenuHandler_DontShowMarkers");
            }
        }
        
        public static string Gantry_ActivateGainScheduling {
            get {
                return GetString("Gantry_ActivateGainScheduling");
            }
        }
        
        public static string FindWnd_Watermark {
            get {
                return GetString("FindWnd_Watermark");
            }
        }
        
        public static string Analysis_Performance {
            get {
                return GetString("Analysis_Performance");
            }
        }
        
        public static string ApproveAmpTypeChange {
            get {
                return GetString("ApproveAmpTypeChange");
            }
        }
        
        public static string Description_ByPositionRange {
            get {
                return GetString("Description_ByPositionRange");
            }
        }
        
        public static string FailedToShowErrorMessage {
            get {
                return GetString("FailedToShowErrorMessage");
            }
        }
        
        public static string PlantType {
            get {
                return GetString("PlantType");
            }
        }
        
        public static string HardCodedBlocksHelpTexts_FilterBlockEfficientCodeParamName {
            get {
                return GetString("HardCodedBlocksHelpTexts_FilterBlockEfficientCodeParamName");
            }
        }
        
        public static string CiInfo_Label_Type {
            get {
                return GetString("CiInfo_Label_Type");
            }
        }
        
        public static string DataRecVectorView_EnableBitSelection {
            get {
                return GetString("DataRecVectorView_EnableBitSelection");
            }
        }
        
        public static string Spring_WaitTimeSmall {
            get {
                return GetString("Spring_WaitTimeSmall");
            }
        }
        
        public static string ForceSettlingToleranceTT {
            get {
                return GetString("ForceSettlingToleranceTT");
            }
        }
        
        public static string No {
            get {
                return GetString("No");
            }
        }
        
        public static string Error_AccelFactorZero {
            get {
                return GetString("Error_AccelFactorZero");
            }
        }
        
        public static string DCControl_PleaseWaitForDrawControlDownloadToComplete {
            get {
                return GetString("DCControl_PleaseWaitForDrawControlDownloadToComplete");
            }
        }
        
        public static string AnalogTestMode1 {
            get {
                return GetString("AnalogTestMode1");
            }
        }
        
        public static string Critical {
            get {
                return GetString("Critical");
            }
        }
        
        public static string Connect {
            get {
                return GetString("Connect");
            }
        }
        
        public static string ESIMismatchTitle {
            get {
                return GetString("ESIMismatchTitle");
            }
        }
        
        public static string EventControl_NextEventPosTooltip_CiMaster {
            get {
                return GetString("EventControl_NextEventPosTooltip_CiMaster");
            }
        }
        
        public static string ForceTuning_MaxForceErrOLToolTip {
            get {
                return GetString("ForceTuning_MaxForceErrOLToolTip");
            }
        }
        
        public static string ShowAllPortsToolTip {
            get {
                return GetString("ShowAllPortsToolTip");
            }
        }
        
        public static string DesignMain_FilterCoefficientTooSmall {
            get {
                return GetString("DesignMain_FilterCoefficientTooSmall");
            }
        }
        
        public static string VectorMotion_ToolNote {
            get {
                return GetString("VectorMotion_ToolNote");
            }
        }
        
        public static string Seg_GenData_ValidRange {
            get {
                return GetString("Seg_GenData_ValidRange");
            }
        }
        
        public static string AlgName_GantryDualLoop {
            get {
                return GetString("AlgName_GantryDualLoop");
            }
        }
        
        public static string CalculateCloseLoopForActiveDesign_BadChartData {
            get {
                return GetString("CalculateCloseLoopForActiveDesign_BadChartData");
            }
        }
        
        public static string WatchWindow_Title {
            get {
                return GetString("WatchWindow_Title");
            }
        }
        
        public static string CiInfo_Label_Subtype {
            get {
                return GetString("CiInfo_Label_Subtype");
            }
        }
        
        public static string DelayToolTip {
            get {
                return GetString("DelayToolTip");
            }
        }
        
        public static string IdeStatuses_ThreadPriorityToolTip {
            get {
                return GetString("IdeStatuses_ThreadPriorityToolTip");
            }
        }
        
        public static string FloatingUPConsole_Messages {
            get {
                return GetString("FloatingUPConsole_Messages");
            }
        }
        
        public static string Multiply {
            get {
                return GetString("Multiply");
            }
        }
        
        public static string RegenerationOnToolTip {
            get {
                return GetString("RegenerationOnToolTip");
            }
        }
        
        public static string FloatingUPConsole_FreeCapacity {
            get {
                return GetString("FloatingUPConsole_FreeCapacity");
            }
        }
        
        public static string GlobalSetup_BrowseFileTT {
            get {
                return GetString("GlobalSetup_BrowseFileTT");
            }
        }
        
        public static string EqualTo {
            get {
                return GetString("EqualTo");
            }
        }
        
        public static string FposView_FIFOFreeSpace {
            get {
                return GetString("FposView_FIFOFreeSpace");
            }
        }
        
        public static string NoteUnsupportedMode {
            get {
                return GetString("NoteUnsupportedMode");
            }
        }
        
        public static string UnsupportedTool {
            get {
                return GetString("UnsupportedTool");
            }
        }
        
        public static string LockSource_MainIndex {
            get {
                return GetString("LockSource_MainIndex");
            }
        }
        
        public static string ConvertFromG_LineNumber {
            get {
                return GetString("ConvertFromG_LineNumber");
            }
        }
        
        public static string Error_DesiredBWTooHigh {
            get {
                return GetString("Error_DesiredBWTooHigh");
            }
        }
        
        public static string VelPiInt {
            get {
                return GetString("VelPiInt");
            }
        }
        
        public static string Tab_JogOnly {
            get {
                return GetString("Tab_JogOnly");
            }
        }
        
        public static string Seg_SpatEventsTable {
            get {
                return GetString("Seg_SpatEventsTable");
            }
        }
        
        public static string EventControl_AfterEvery {
            get {
                return GetString("EventControl_AfterEvery");
            }
        }
        
        public static string DesignIdentHelper_ClosedLoopPToolTip {
            get {
                return GetString("DesignIdentHelper_ClosedLoopPToolTip");
            }
        }
        
        public static string IdeControl_ErrorDeletingFile {
            get {
                return GetString("IdeControl_ErrorDeletingFile");
            }
        }
        
        public static string AutoTuneWindow_OptimizationInProgressCancel {
            get {
                return GetString("AutoTuneWindow_OptimizationInProgressCancel");
            }
        }
        
        public static string Status_BurnInKey2 {
            get {
                return GetString("Status_BurnInKey2");
            }
        }
        
        public static string RunSequence_CurrentTestStatus {
            get {
                return GetString("RunSequence_CurrentTestStatus");
            }
        }
        
        public static string IdeControl_ErrorReadingProgInfo {
            get {
                return GetString("IdeControl_ErrorReadingProgInfo");
            }
        }
        
        public static string CurrentOpenLoop_ReferToTune {
            get {
                return GetString("CurrentOpenLoop_ReferToTune");
            }
        }
        
        public static string PanelConfig_MoveAbsAfterHome {
            get {
                return GetString("PanelConfig_MoveAbsAfterHome");
            }
        }
        
        public static string VectorModel_AtLeastTwoMemberAxes {
            get {
                return GetString("VectorModel_AtLeastTwoMemberAxes");
            }
        }
        
        public static string LineSetup {
            get {
                return GetString("LineSetup");
            }
        }
        
        public static string TestsSetup_Duplicate {
            get {
                return GetString("TestsSetup_Duplicate");
            }
        }
        
        public static string SplineTableError {
            get {
                return GetString("SplineTableError");
            }
        }
        
        public static string Error_SelectPlantAtGeneralTab {
            get {
                return GetString("Error_SelectPlantAtGeneralTab");
            }
        }
        
        public static string Error_InvalidDiscreteOutputLabel {
            get {
                return GetString("Error_InvalidDiscreteOutputLabel");
            }
        }
        
        public static string PtpMotionView_RelativeDistance {
            get {
                return GetString("PtpMotionView_RelativeDistance");
            }
        }
        
        public static string Damping {
            get {
                return GetString("Damping");
            }
        }
        
        public static string FailedHoming {
            get {
                return GetString("FailedHoming");
            }
        }
        
        public static string TuneSetup_MaxAllowedMotionNotValidError {
            get {
                return GetString("TuneSetup_MaxAllowedMotionNotValidError");
            }
        }
        
        public static string Mode_ByVelocityRange {
            get {
                return GetString("Mode_ByVelocityRange");
            }
        }
        
        public static string CBOX_EncType_AbsoluteEnDat {
            get {
                return GetString("CBOX_EncType_AbsoluteEnDat");
            }
        }
        
        public static string DuplicatedDefinitions {
            get {
                return GetString("DuplicatedDefinitions");
            }
        }
        
        public static string FailedLoading_Par {
            get {
                return GetString("FailedLoading_Par");
            }
        }
        
        public static string Error_BulkInconsistentLength {
            get {
                return GetString("Error_BulkInconsistentLength");
            }
        }
        
        public static string HomingFlexible_PerformHome {
            get {
                return GetString("HomingFlexible_PerformHome");
            }
        }
        
        public static string Tab_FPOS {
            get {
                return GetString("Tab_FPOS");
            }
        }
        
        public static string ModelUploadDownload_FailedUploading {
            get {
                return GetString("ModelUploadDownload_FailedUploading");
            }
        }
        
        public static string Hz {
            get {
                return GetString("Hz");
            }
        }
        
        public static string SegRelAbs_TargetsMode {
            get {
                return GetString("SegRelAbs_TargetsMode");
            }
        }
        
        public static string UserDefinedAnalogInput {
            get {
                return GetString("UserDefinedAnalogInput");
            }
        }
        
        public static string WritesSpecifiedValueToDOutPort {
            get {
                return GetString("WritesSpecifiedValueToDOutPort");
            }
        }
        
        public static string TimeResponsePrefV_Velocity {
            get {
                return GetString("TimeResponsePrefV_Velocity");
            }
        }
        
        public static string PeakGain {
            get {
                return GetString("PeakGain");
            }
        }
        
        public static string GridLinesSetup {
            get {
                return GetString("GridLinesSetup");
            }
        }
        
        public static string ContinuousCurrent {
            get {
                return GetString("ContinuousCurrent");
            }
        }
        
        public static string ForceAnalogInput {
            get {
                return GetString("ForceAnalogInput");
            }
        }
        
        public static string InvalidDX {
            get {
                return GetString("InvalidDX");
            }
        }
        
        public static string AvoidOverwritingAllParameters {
            get {
                return GetString("AvoidOverwritingAllParameters");
            }
        }
        
        public static string AlgName_AnomalyDetection {
            get {
                return GetString("AlgName_AnomalyDetection");
            }
        }
        
        public static string AlreadyRunning {
            get {
                return GetString("AlreadyRunning");
            }
        }
        
        public static string ToolsDesignProperties {
            get {
                return GetString("ToolsDesignProperties");
            }
        }
        
        public static string ALS_BasicView_IntensiveSearch {
            get {
                return GetString("ALS_BasicView_IntensiveSearch");
            }
        }
        
        public static string ModeSwitching_CurrentThresholdToolTip {
            get {
                return GetString("ModeSwitching_CurrentThresholdToolTip");
            }
        }
        
        public static string FposView_UnknownStatus {
            get {
                return GetString("FposView_UnknownStatus");
            }
        }
        
        public static string StartButtonText {
            get {
                return GetString("StartButtonText");
            }
        }
        
        public static string Encoder_TableLength2 {
            get {
                return GetString("Encoder_TableLength2");
            }
        }
        
        public static string PanelConfig_DownloadAxis {
            get {
                return GetString("PanelConfig_DownloadAxis");
            }
        }
        
        public static string Project {
            get {
                return GetString("Project");
            }
        }
        
        public static string FloatingTacho_GainToolTip {
            get {
                return GetString("FloatingTacho_GainToolTip");
            }
        }
        
        public static string TestsSetup_TestDefinition {
            get {
                return GetString("TestsSetup_TestDefinition");
            }
        }
        
        public static string ForceTuning_ForceFFWP {
            get {
                return GetString("ForceTuning_ForceFFWP");
            }
        }
        
        public static string FposView_EmergencyDecel {
            get {
                return GetString("FposView_EmergencyDecel");
            }
        }
        
        public static string VirtualAxisToolTip {
            get {
                return GetString("VirtualAxisToolTip");
            }
        }
        
        public static string HeaderLabel_VelTh2 {
            get {
                return GetString("HeaderLabel_VelTh2");
            }
        }
        
        public static string OptimizationParam_PositionGain {
            get {
                return GetString("OptimizationParam_PositionGain");
            }
        }
        
        public static string IDEStatuses_AutoExec {
            get {
                return GetString("IDEStatuses_AutoExec");
            }
        }
        
        public static string PanicMode {
            get {
                return GetString("PanicMode");
            }
        }
        
        public static string ProjectExplorer_RemoveSelected {
            get {
                return GetString("ProjectExplorer_RemoveSelected");
            }
        }
        
        public static string TransmissionBelt {
            get {
                return GetString("TransmissionBelt");
            }
        }
        
        public static string EncodersRangeView_ClearTableTT {
            get {
                return GetString("EncodersRangeView_ClearTableTT");
            }
        }
        
        public static string VectorToUse {
            get {
                return GetString("VectorToUse");
            }
        }
        
        public static string HelpWnd_CustomShortcuts {
            get {
                return GetString("HelpWnd_CustomShortcuts");
            }
        }
        
        public static string Gearing_IndirectModeTip {
            get {
                return GetString("Gearing_IndirectModeTip");
            }
        }
        
        public static string DCControl_OfflineModeCompilation {
            get {
                return GetString("DCControl_OfflineModeCompilation");
            }
        }
        
        public static string CBOX_MotorType_Simulation {
            get {
                return GetString("CBOX_MotorType_Simulation");
            }
        }
        
        public static string DataRecMainReadFromControllerCommand_ConfirmOverwrite {
            get {
                return GetString("DataRecMainReadFromControllerCommand_ConfirmOverwrite");
            }
        }
        
        public static string GantryMain_YawValueToolTip {
            get {
                return GetString("GantryMain_YawValueToolTip");
            }
        }
        
        public static string MaxArgsAllowedError {
            get {
                return GetString("MaxArgsAllowedError");
            }
        }
        
        public static string FloatingDOut_CheckToActivateDeactivate {
            get {
                return GetString("FloatingDOut_CheckToActivateDeactivate");
            }
        }
        
        public static string Mode {
            get {
                return GetString("Mode");
            }
        }
        
        public static string SimHomTrk {
            get {
                return GetString("SimHomTrk");
            }
        }
        
        public static string MainWindow_Connect {
            get {
                return GetString("MainWindow_Connect");
            }
        }
        
        public static string TT_PosGain {
            get {
                return GetString("TT_PosGain");
            }
        }
        
        public static string TuningQualityEstimation {
            get {
                return GetString("TuningQualityEstimation");
            }
        }
        
        public static string Learn_Activate {
            get {
                return GetString("Learn_Activate");
            }
        }
        
        public static string AutoTune_Completed {
            get {
                return GetString("AutoTune_Completed");
            }
        }
        
        public static string IdeControl_NoUserProgramInController {
            get {
                return GetString("IdeControl_NoUserProgramInController");
            }
        }
        
        public static string ZeroSignalPosToolTip {
            get {
                return GetString("ZeroSignalPosToolTip");
            }
        }
        
        public static string ModRevToolTip {
            get {
                return GetString("ModRevToolTip");
            }
        }
        
        public static string Go2Rep {
            get {
                return GetString("Go2Rep");
            }
        }
        
        public static string HistoryWindowView_ClearAll {
            get {
                return GetString("HistoryWindowView_ClearAll");
            }
        }
        
        public static string SearchForIndexDescription {
            get {
                return GetString("SearchForIndexDescription");
            }
        }
        
        public static string FPGAFileVersion {
            get {
                return GetString("FPGAFileVersion");
            }
        }
        
        public static string CalculateAdditionalFrequencies_ErrorAtIndex {
            get {
                return GetString("CalculateAdditionalFrequencies_ErrorAtIndex");
            }
        }
        
        public static string UnsupportedProductVariant {
            get {
                return GetString("UnsupportedProductVariant");
            }
        }
        
        public static string AboutThisMode_AbsoluteEncoder {
            get {
                return GetString("AboutThisMode_AbsoluteEncoder");
            }
        }
        
        public static string FloatingDIn_NoteText {
            get {
                return GetString("FloatingDIn_NoteText");
            }
        }
        
        public static string EventPositionBegin {
            get {
                return GetString("EventPositionBegin");
            }
        }
        
        public static string UploadAll {
            get {
                return GetString("UploadAll");
            }
        }
        
        public static string AgfFileSaveParameters {
            get {
                return GetString("AgfFileSaveParameters");
            }
        }
        
        public static string CurrentCommand_FrequencyToolTip {
            get {
                return GetString("CurrentCommand_FrequencyToolTip");
            }
        }
        
        public static string RepeatedMotion_StartDefaultRunToolTip {
            get {
                return GetString("RepeatedMotion_StartDefaultRunToolTip");
            }
        }
        
        public static string DCStoDCC_ConversionError {
            get {
                return GetString("DCStoDCC_ConversionError");
            }
        }
        
        public static string MultipleTriggersSummary {
            get {
                return GetString("MultipleTriggersSummary");
            }
        }
        
        public static string ModeSwitching_OnPositionGreaterThanThreshold {
            get {
                return GetString("ModeSwitching_OnPositionGreaterThanThreshold");
            }
        }
        
        public static string Error_IncorrectPosRef {
            get {
                return GetString("Error_IncorrectPosRef");
            }
        }
        
        public static string CorruptFileSaved {
            get {
                return GetString("CorruptFileSaved");
            }
        }
        
        public static string AutoTuneWindow_StartOptimizationToolTip {
            get {
                return GetString("AutoTuneWindow_StartOptimizationToolTip");
            }
        }
        
        public static string FloatingGraphicStatus_TakeSnapshot {
            get {
                return GetString("FloatingGraphicStatus_TakeSnapshot");
            }
        }
        
        public static string TheFollowingMotorsAreEnabled {
            get {
                return GetString("TheFollowingMotorsAreEnabled");
            }
        }
        
        public static string FactoryParameters {
            get {
                return GetString("FactoryParameters");
            }
        }
        
        public static string GetAutomationData_MaximalAllowedAmplitudeChange {
            get {
                return GetString("GetAutomationData_MaximalAllowedAmplitudeChange");
            }
        }
    }
}
