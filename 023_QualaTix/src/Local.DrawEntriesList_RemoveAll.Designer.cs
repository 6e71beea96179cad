namespace QualaTix {
    public partial class Local {

        public static string DrawEntriesList_RemoveAll {
            get {
                return GetString("DrawEntriesList_RemoveAll");
            }
        }
        
        public static string Error_NonInteger {
            get {
                return GetString("Error_NonInteger");
            }
        }
        
        public static string BrakeLockTime {
            get {
                return GetString("BrakeLockTime");
            }
        }
        
        public static string SineCosineEncoderConfig {
            get {
                return GetString("SineCosineEncoderConfig");
            }
        }
        
        public static string DesignMain_CombosHelpTitle {
            get {
                return GetString("DesignMain_CombosHelpTitle");
            }
        }
        
        public static string Desired {
            get {
                return GetString("Desired");
            }
        }
        
        public static string LocalsWatchWindow_ReferToManagePreferences {
            get {
                return GetString("LocalsWatchWindow_ReferToManagePreferences");
            }
        }
        
        public static string MaximalCost {
            get {
                return GetString("MaximalCost");
            }
        }
        
        public static string DOutMode_GeneralOutput {
            get {
                return GetString("DOutMode_GeneralOutput");
            }
        }
        
        public static string SP_Frc_ForceFFW {
            get {
                return GetString("SP_Frc_ForceFFW");
            }
        }
        
        public static string FloatingDIn_Title {
            get {
                return GetString("FloatingDIn_Title");
            }
        }
        
        public static string PreviewMode {
            get {
                return GetString("PreviewMode");
            }
        }
        
        public static string DesignIdentHelper_ClosedLoopVToolTip {
            get {
                return GetString("DesignIdentHelper_ClosedLoopVToolTip");
            }
        }
        
        public static string HelpWnd_CycleHistory {
            get {
                return GetString("HelpWnd_CycleHistory");
            }
        }
        
        public static string JerkSetupWnd_CloseWithoutApplying {
            get {
                return GetString("JerkSetupWnd_CloseWithoutApplying");
            }
        }
        
        public static string PreviousDirectiveEndNotFoundError {
            get {
                return GetString("PreviousDirectiveEndNotFoundError");
            }
        }
        
        public static string FunctionMustHaveOneOutParameterError {
            get {
                return GetString("FunctionMustHaveOneOutParameterError");
            }
        }
        
        public static string TemperatureRange_ScheduleTemperatureSupported {
            get {
                return GetString("TemperatureRange_ScheduleTemperatureSupported");
            }
        }
        
        public static string LockControl_ZeroCounterTT {
            get {
                return GetString("LockControl_ZeroCounterTT");
            }
        }
        
        public static string IncrementBandwidthAt {
            get {
                return GetString("IncrementBandwidthAt");
            }
        }
        
        public static string MotorDB_Encoder_InvalidResolution {
            get {
                return GetString("MotorDB_Encoder_InvalidResolution");
            }
        }
        
        public static string ParametersDownload_FileOld {
            get {
                return GetString("ParametersDownload_FileOld");
            }
        }
        
        public static string ErrMapOnStep_Value {
            get {
                return GetString("ErrMapOnStep_Value");
            }
        }
        
        public static string CiStatus_Disabled {
            get {
                return GetString("CiStatus_Disabled");
            }
        }
        
        public static string CNC_NonMemberAxesEnabled {
            get {
                return GetString("CNC_NonMemberAxesEnabled");
            }
        }
        
        public static string ALS_ContainerView_BasicTune {
            get {
                return GetString("ALS_ContainerView_BasicTune");
            }
        }
        
        public static string SetForwardPosLimitLabel {
            get {
                return GetString("SetForwardPosLimitLabel");
            }
        }
        
        public static string Chart_Currents {
            get {
                return GetString("Chart_Currents");
            }
        }
        
        public static string AuxiliaryEncoder {
            get {
                return GetString("AuxiliaryEncoder");
            }
        }
        
        public static string ForceTuning_UnitsInfo {
            get {
                return GetString("ForceTuning_UnitsInfo");
            }
        }
        
        public static string IdentDataTemplates_SaveAsPlantFile {
            get {
                return GetString("IdentDataTemplates_SaveAsPlantFile");
            }
        }
        
        public static string ReferenceFile {
            get {
                return GetString("ReferenceFile");
            }
        }
        
        public static string IdentSetup_MaximalOutputAmplitude {
            get {
                return GetString("IdentSetup_MaximalOutputAmplitude");
            }
        }
        
        public static string DeactivateAt {
            get {
                return GetString("DeactivateAt");
            }
        }
        
        public static string MotorStuckDescription {
            get {
                return GetString("MotorStuckDescription");
            }
        }
        
        public static string SmallerThan {
            get {
                return GetString("SmallerThan");
            }
        }
        
        public static string IdentAutomations_NoiseQualityUpperThreshold {
            get {
                return GetString("IdentAutomations_NoiseQualityUpperThreshold");
            }
        }
        
        public static string CommandShowHelp_StabilityCost {
            get {
                return GetString("CommandShowHelp_StabilityCost");
            }
        }
        
        public static string CiAmpTypes_8 {
            get {
                return GetString("CiAmpTypes_8");
            }
        }
        
        public static string MotorFamily {
            get {
                return GetString("MotorFamily");
            }
        }
        
        public static string DesignMain_NotchFilterAdded {
            get {
                return GetString("DesignMain_NotchFilterAdded");
            }
        }
        
        public static string SourceUnitNote {
            get {
                return GetString("SourceUnitNote");
            }
        }
        
        public static string DiagramSettingsWindow_ExecutionOrderNote {
            get {
                return GetString("DiagramSettingsWindow_ExecutionOrderNote");
            }
        }
        
        public static string DampingWarning {
            get {
                return GetString("DampingWarning");
            }
        }
        
        public static string PulseDirection_IndirectMode {
            get {
                return GetString("PulseDirection_IndirectMode");
            }
        }
        
        public static string TextBlocksSettingsWnd_FontColor {
            get {
                return GetString("TextBlocksSettingsWnd_FontColor");
            }
        }
        
        public static string Info_ForceAllToDefault {
            get {
                return GetString("Info_ForceAllToDefault");
            }
        }
        
        public static string Error_Disconnected {
            get {
                return GetString("Error_Disconnected");
            }
        }
        
        public static string CurrCmdSrc_AnalogInput {
            get {
                return GetString("CurrCmdSrc_AnalogInput");
            }
        }
        
        public static string Error_FailedReadingIdentificationFile {
            get {
                return GetString("Error_FailedReadingIdentificationFile");
            }
        }
        
        public static string ControlFlowEndWithoutStartError {
            get {
                return GetString("ControlFlowEndWithoutStartError");
            }
        }
        
        public static string SearchDuringAutoConnect {
            get {
                return GetString("SearchDuringAutoConnect");
            }
        }
        
        public static string FunctionsWithEventPrefNotAllowedError {
            get {
                return GetString("FunctionsWithEventPrefNotAllowedError");
            }
        }
        
        public static string ConstVelView_ACRMSTT {
            get {
                return GetString("ConstVelView_ACRMSTT");
            }
        }
        
        public static string Printf_UnsupportedFormatSpecifier {
            get {
                return GetString("Printf_UnsupportedFormatSpecifier");
            }
        }
        
        public static string ManageFPGA_Error_EnterPassword {
            get {
                return GetString("ManageFPGA_Error_EnterPassword");
            }
        }
        
        public static string SinCosUnsupported {
            get {
                return GetString("SinCosUnsupported");
            }
        }
        
        public static string LibraryFiles_Functions {
            get {
                return GetString("LibraryFiles_Functions");
            }
        }
        
        public static string ToPositionTT {
            get {
                return GetString("ToPositionTT");
            }
        }
        
        public static string VelocitySaturationTT {
            get {
                return GetString("VelocitySaturationTT");
            }
        }
        
        public static string MaskTextBoxTT {
            get {
                return GetString("MaskTextBoxTT");
            }
        }
        
        public static string ModeNotSupported {
            get {
                return GetString("ModeNotSupported");
            }
        }
        
        public static string CiInfo_Status_Unknown {
            get {
                return GetString("CiInfo_Status_Unknown");
            }
        }
        
        public static string FloatingSupport_ProjectName {
            get {
                return GetString("FloatingSupport_ProjectName");
            }
        }
        
        public static string AnalysisBase_CannotOverwriteDifferentChart {
            get {
                return GetString("AnalysisBase_CannotOverwriteDifferentChart");
            }
        }
        
        public static string TriggerDataV_Gap {
            get {
                return GetString("TriggerDataV_Gap");
            }
        }
        
        public static string RepeatedMotion_MotionBuffer {
            get {
                return GetString("RepeatedMotion_MotionBuffer");
            }
        }
        
        public static string HighFreq {
            get {
                return GetString("HighFreq");
            }
        }
        
        public static string Main_LoadFromFlash {
            get {
                return GetString("Main_LoadFromFlash");
            }
        }
        
        public static string ShowDetailedIOsFunctionalities {
            get {
                return GetString("ShowDetailedIOsFunctionalities");
            }
        }
        
        public static string FloatingFaultSnapshot_FaultSnapshot {
            get {
                return GetString("FloatingFaultSnapshot_FaultSnapshot");
            }
        }
        
        public static string RunSequence_Cycle {
            get {
                return GetString("RunSequence_Cycle");
            }
        }
        
        public static string ProcessParams_InvalidMAPContentAddressNotFound {
            get {
                return GetString("ProcessParams_InvalidMAPContentAddressNotFound");
            }
        }
        
        public static string EstimateStepVoltWnd_StepCurrentToolTip {
            get {
                return GetString("EstimateStepVoltWnd_StepCurrentToolTip");
            }
        }
        
        public static string ConfigFeedbackTamagawa_Note {
            get {
                return GetString("ConfigFeedbackTamagawa_Note");
            }
        }
        
        public static string PanelConfig_LimitDecelerationTooltip {
            get {
                return GetString("PanelConfig_LimitDecelerationTooltip");
            }
        }
        
        public static string RemoteFPGAVersions_CommVersion {
            get {
                return GetString("RemoteFPGAVersions_CommVersion");
            }
        }
        
        public static string DesignFileCorrupted {
            get {
                return GetString("DesignFileCorrupted");
            }
        }
        
        public static string RunIdentificationCycle_KeepPartialData {
            get {
                return GetString("RunIdentificationCycle_KeepPartialData");
            }
        }
        
        public static string FloatingTacho_DeadbandToolTip {
            get {
                return GetString("FloatingTacho_DeadbandToolTip");
            }
        }
        
        public static string ToFrom_PosFromToolTip {
            get {
                return GetString("ToFrom_PosFromToolTip");
            }
        }
        
        public static string Error_NotEtherCAT {
            get {
                return GetString("Error_NotEtherCAT");
            }
        }
        
        public static string OnLoad {
            get {
                return GetString("OnLoad");
            }
        }
        
        public static string OfflineAbout_Error_NoOfflineVersions {
            get {
                return GetString("OfflineAbout_Error_NoOfflineVersions");
            }
        }
        
        public static string RunTaskUsage {
            get {
                return GetString("RunTaskUsage");
            }
        }
        
        public static string Tab_PTPTabStr {
            get {
                return GetString("Tab_PTPTabStr");
            }
        }
        
        public static string Spring_VelocityMustBePositive {
            get {
                return GetString("Spring_VelocityMustBePositive");
            }
        }
        
        public static string Menu_ShowAxesGroups {
            get {
                return GetString("Menu_ShowAxesGroups");
            }
        }
        
        public static string Scheduling_ManualDInput {
            get {
                return GetString("Scheduling_ManualDInput");
            }
        }
        
        public static string DCCtoC_Result_CCCNotFound {
            get {
                return GetString("DCCtoC_Result_CCCNotFound");
            }
        }
        
        public static string PropertiesBlockDialogWindow_DrawRunBackNotSupported {
            get {
                return GetString("PropertiesBlockDialogWindow_DrawRunBackNotSupported");
            }
        }
        
        public static string TBOX_ScKeyUp_ShortcutNameTT {
            get {
                return GetString("TBOX_ScKeyUp_ShortcutNameTT");
            }
        }
        
        public static string MaskAuxEncDisconnectedToolTip {
            get {
                return GetString("MaskAuxEncDisconnectedToolTip");
            }
        }
        
        public static string PanelConfig_TimeDuration {
            get {
                return GetString("PanelConfig_TimeDuration");
            }
        }
        
        public static string TriggerDataV_Position {
            get {
                return GetString("TriggerDataV_Position");
            }
        }
        
        public static string FloatingCharter_OverrideTT {
            get {
                return GetString("FloatingCharter_OverrideTT");
            }
        }
        
        public static string EthernetMismatch {
            get {
                return GetString("EthernetMismatch");
            }
        }
        
        public static string Wizards {
            get {
                return GetString("Wizards");
            }
        }
        
        public static string TriggerTypeNone {
            get {
                return GetString("TriggerTypeNone");
            }
        }
        
        public static string SegmentDefinitions {
            get {
                return GetString("SegmentDefinitions");
            }
        }
        
        public static string EasyDataRecView_FIFOPosTrgt {
            get {
                return GetString("EasyDataRecView_FIFOPosTrgt");
            }
        }
        
        public static string Tab_PtpOnly {
            get {
                return GetString("Tab_PtpOnly");
            }
        }
        
        public static string FileContent_Mismatch {
            get {
                return GetString("FileContent_Mismatch");
            }
        }
        
        public static string Operation_PosGain {
            get {
                return GetString("Operation_PosGain");
            }
        }
        
        public static string CBOX_AuxEncType_AbsoluteSSI {
            get {
                return GetString("CBOX_AuxEncType_AbsoluteSSI");
            }
        }
        
        public static string CBOX_DFormat_Format_0_360 {
            get {
                return GetString("CBOX_DFormat_Format_0_360");
            }
        }
        
        public static string Draw_SplineFailed {
            get {
                return GetString("Draw_SplineFailed");
            }
        }
        
        public static string SelectAFRFile {
            get {
                return GetString("SelectAFRFile");
            }
        }
        
        public static string OutputABZ1 {
            get {
                return GetString("OutputABZ1");
            }
        }
        
        public static string ConvertFromG_WaitForExtruder {
            get {
                return GetString("ConvertFromG_WaitForExtruder");
            }
        }
        
        public static string DCStatusLed_UsingDCC_Tooltip {
            get {
                return GetString("DCStatusLed_UsingDCC_Tooltip");
            }
        }
        
        public static string PanelConfig_NavigateToTunePIV {
            get {
                return GetString("PanelConfig_NavigateToTunePIV");
            }
        }
        
        public static string PanelWindow_OnTopCheckBox {
            get {
                return GetString("PanelWindow_OnTopCheckBox");
            }
        }
        
        public static string DisableAllStatuses {
            get {
                return GetString("DisableAllStatuses");
            }
        }
        
        public static string ForceInTarget {
            get {
                return GetString("ForceInTarget");
            }
        }
        
        public static string InrushProtect {
            get {
                return GetString("InrushProtect");
            }
        }
        
        public static string UPConfigView_ErrorDownloadingSnapshot {
            get {
                return GetString("UPConfigView_ErrorDownloadingSnapshot");
            }
        }
        
        public static string Tab_YTuningStr {
            get {
                return GetString("Tab_YTuningStr");
            }
        }
        
        public static string EasyDataRecView_FIFOPosStatus5 {
            get {
                return GetString("EasyDataRecView_FIFOPosStatus5");
            }
        }
        
        public static string Error_FailedLoadingChart {
            get {
                return GetString("Error_FailedLoadingChart");
            }
        }
        
        public static string FindWnd_Find {
            get {
                return GetString("FindWnd_Find");
            }
        }
        
        public static string Analysis_Frequency {
            get {
                return GetString("Analysis_Frequency");
            }
        }
        
        public static string AddDelay {
            get {
                return GetString("AddDelay");
            }
        }
        
        public static string Error_FailedReferenceEnvelope {
            get {
                return GetString("Error_FailedReferenceEnvelope");
            }
        }
        
        public static string FastIdent_UploadingRecordedData {
            get {
                return GetString("FastIdent_UploadingRecordedData");
            }
        }
        
        public static string HomingControl_LastStep {
            get {
                return GetString("HomingControl_LastStep");
            }
        }
        
        public static string ShowHorizontalMarkers {
            get {
                return GetString("ShowHorizontalMarkers");
            }
        }
        
        public static string HomingBuiltIn_Type3 {
            get {
                return GetString("HomingBuiltIn_Type3");
            }
        }
        
        public static string CncView_EmrgDecTip {
            get {
                return GetString("CncView_EmrgDecTip");
            }
        }
        
        public static string ProjectExplorer_FileExistsInDirectory {
            get {
                return GetString("ProjectExplorer_FileExistsInDirectory");
            }
        }
        
        public static string Feedback_ErrMap_1DErrorMap {
            get {
                return GetString("Feedback_ErrMap_1DErrorMap");
            }
        }
        
        public static string ToolTip_CBOX_Mode {
            get {
                return GetString("ToolTip_CBOX_Mode");
            }
        }
        
        public static string AxisMotion_FwdRep {
            get {
                return GetString("AxisMotion_FwdRep");
            }
        }
        
        public static string SegVectorParams_JerkNote {
            get {
                return GetString("SegVectorParams_JerkNote");
            }
        }
        
        public static string CrossOverFrequency {
            get {
                return GetString("CrossOverFrequency");
            }
        }
        
        public static string Tools_User_Offset {
            get {
                return GetString("Tools_User_Offset");
            }
        }
        
        public static string HelpWnd_ExampleSpeed {
            get {
                return GetString("HelpWnd_ExampleSpeed");
            }
        }
        
        public static string Tune {
            get {
                return GetString("Tune");
            }
        }
        
        public static string ConfigFeedbackTamagawa_WriteData {
            get {
                return GetString("ConfigFeedbackTamagawa_WriteData");
            }
        }
        
        public static string FileNotOfTypeError {
            get {
                return GetString("FileNotOfTypeError");
            }
        }
        
        public static string PtpMotionView_WaitTimeBetweenRepetitions {
            get {
                return GetString("PtpMotionView_WaitTimeBetweenRepetitions");
            }
        }
        
        public static string HomingStep_SetPosition {
            get {
                return GetString("HomingStep_SetPosition");
            }
        }
        
        public static string FastIdentSetupV_PeakCurrent {
            get {
                return GetString("FastIdentSetupV_PeakCurrent");
            }
        }
        
        public static string Error_MessageInProgress {
            get {
                return GetString("Error_MessageInProgress");
            }
        }
        
        public static string UnknownAmplifierType {
            get {
                return GetString("UnknownAmplifierType");
            }
        }
        
        public static string SetReversePosLimitLabel {
            get {
                return GetString("SetReversePosLimitLabel");
            }
        }
        
        public static string FastIdentSetupV_InjectPosAmpTT {
            get {
                return GetString("FastIdentSetupV_InjectPosAmpTT");
            }
        }
        
        public static string PhysicalPropertiesWnd_FlexibleLink {
            get {
                return GetString("PhysicalPropertiesWnd_FlexibleLink");
            }
        }
        
        public static string BeginMotion {
            get {
                return GetString("BeginMotion");
            }
        }
        
        public static string ConfigCommunication_Port {
            get {
                return GetString("ConfigCommunication_Port");
            }
        }
        
        public static string GlobalSetup_ReferenceResponseType {
            get {
                return GetString("GlobalSetup_ReferenceResponseType");
            }
        }
        
        public static string ControlButtonsView_MoveForward {
            get {
                return GetString("ControlButtonsView_MoveForward");
            }
        }
        
        public static string VectorMotion_AddCircles {
            get {
                return GetString("VectorMotion_AddCircles");
            }
        }
        
        public static string CurrentForIdentificationPercent {
            get {
                return GetString("CurrentForIdentificationPercent");
            }
        }
        
        public static string Common_Yes {
            get {
                return GetString("Common_Yes");
            }
        }
        
        public static string Other {
            get {
                return GetString("Other");
            }
        }
        
        public static string ParametersReset_InconsistentParameters {
            get {
                return GetString("ParametersReset_InconsistentParameters");
            }
        }
        
        public static string LinearAmplifierFullScale {
            get {
                return GetString("LinearAmplifierFullScale");
            }
        }
        
        public static string ParametersHandlingStatus_SkipAndContinue {
            get {
                return GetString("ParametersHandlingStatus_SkipAndContinue");
            }
        }
        
        public static string TestMode3 {
            get {
                return GetString("TestMode3");
            }
        }
        
        public static string EventControl_InfoText3 {
            get {
                return GetString("EventControl_InfoText3");
            }
        }
        
        public static string GantryWithDualLoop {
            get {
                return GetString("GantryWithDualLoop");
            }
        }
        
        public static string Info_FPGAVersion {
            get {
                return GetString("Info_FPGAVersion");
            }
        }
        
        public static string OptionsDialog_SaveAndClose {
            get {
                return GetString("OptionsDialog_SaveAndClose");
            }
        }
        
        public static string GantrySchedParams_PosGain {
            get {
                return GetString("GantrySchedParams_PosGain");
            }
        }
        
        public static string HeaderLabel_AtMotion {
            get {
                return GetString("HeaderLabel_AtMotion");
            }
        }
        
        public static string MotionLimitations {
            get {
                return GetString("MotionLimitations");
            }
        }
        
        public static string User_AxesToShow {
            get {
                return GetString("User_AxesToShow");
            }
        }
        
        public static string DesignControlParams_Scaling_NoHighPrecision {
            get {
                return GetString("DesignControlParams_Scaling_NoHighPrecision");
            }
        }
        
        public static string AxisNameFormatError {
            get {
                return GetString("AxisNameFormatError");
            }
        }
        
        public static string RunFrequencyWithQualityAutomation_FrequencyDiscarded {
            get {
                return GetString("RunFrequencyWithQualityAutomation_FrequencyDiscarded");
            }
        }
        
        public static string ForceTuning_ForOpenLoop {
            get {
                return GetString("ForceTuning_ForOpenLoop");
            }
        }
        
        public static string ActiveMotorsDescription {
            get {
                return GetString("ActiveMotorsDescription");
            }
        }
        
        public static string PowerSupplyTT {
            get {
                return GetString("PowerSupplyTT");
            }
        }
        
        public static string ConvertFromG_NonZeroGenDataIndex {
            get {
                return GetString("ConvertFromG_NonZeroGenDataIndex");
            }
        }
        
        public static string ConvertG_ToXML_ArcSegmentSameStartEnd {
            get {
                return GetString("ConvertG_ToXML_ArcSegmentSameStartEnd");
            }
        }
        
        public static string FilterCommon_LPF3 {
            get {
                return GetString("FilterCommon_LPF3");
            }
        }
        
        public static string CBOX_EncType_Nikon {
            get {
                return GetString("CBOX_EncType_Nikon");
            }
        }
        
        public static string AInMode {
            get {
                return GetString("AInMode");
            }
        }
        
        public static string Confirm_RoundValues {
            get {
                return GetString("Confirm_RoundValues");
            }
        }
        
        public static string TableValue_ToolTip {
            get {
                return GetString("TableValue_ToolTip");
            }
        }
        
        public static string KillAll {
            get {
                return GetString("KillAll");
            }
        }
        
        public static string Error_FailedSendingOptimizationModel {
            get {
                return GetString("Error_FailedSendingOptimizationModel");
            }
        }
        
        public static string PCSuiteSettingsInitialization {
            get {
                return GetString("PCSuiteSettingsInitialization");
            }
        }
        
        public static string OptimalSettlingByTime_SettlingTimeToUseControlSet2ToolTip {
            get {
                return GetString("OptimalSettlingByTime_SettlingTimeToUseControlSet2ToolTip");
            }
        }
        
        public static string CurrentOpenLoop_MaxPosErrorToolTip {
            get {
                return GetString("CurrentOpenLoop_MaxPosErrorToolTip");
            }
        }
        
        public static string HeaderLabel_PosTh4 {
            get {
                return GetString("HeaderLabel_PosTh4");
            }
        }
        
        public static string SpringOffsetTT {
            get {
                return GetString("SpringOffsetTT");
            }
        }
        
        public static string AnomalyDetectionNotSupported {
            get {
                return GetString("AnomalyDetectionNotSupported");
            }
        }
        
        public static string DInMode_AbortResumeMotion {
            get {
                return GetString("DInMode_AbortResumeMotion");
            }
        }
        
        public static string Error_SelectIdentificationType {
            get {
                return GetString("Error_SelectIdentificationType");
            }
        }
        
        public static string VelPiGain {
            get {
                return GetString("VelPiGain");
            }
        }
        
        public static string FW_ControllerInBootMode {
            get {
                return GetString("FW_ControllerInBootMode");
            }
        }
        
        public static string State_Suspended {
            get {
                return GetString("State_Suspended");
            }
        }
        
        public static string SideBarMenu_Error_FavoritesBarFull {
            get {
                return GetString("SideBarMenu_Error_FavoritesBarFull");
            }
        }
        
        public static string PanelConfig_HomingType {
            get {
                return GetString("PanelConfig_HomingType");
            }
        }
        
        public static string ALS_AdvancedView_BetterConstantVelocityLowFreq {
            get {
                return GetString("ALS_AdvancedView_BetterConstantVelocityLowFreq");
            }
        }
        
        public static string UProgErr {
            get {
                return GetString("UProgErr");
            }
        }
        
        public static string Error_ParamAboutDataFailed {
            get {
                return GetString("Error_ParamAboutDataFailed");
            }
        }
        
        public static string Error_AssignedValueRange {
            get {
                return GetString("Error_AssignedValueRange");
            }
        }
        
        public static string HeaderLabel_InPosition {
            get {
                return GetString("HeaderLabel_InPosition");
            }
        }
        
        public static string LinearLineSimilarity {
            get {
                return GetString("LinearLineSimilarity");
            }
        }
        
        public static string MaximalTimeForOverVoltage {
            get {
                return GetString("MaximalTimeForOverVoltage");
            }
        }
        
        public static string FloatingUPConsole_MsgBytesQueue {
            get {
                return GetString("FloatingUPConsole_MsgBytesQueue");
            }
        }
        
        public static string NAForMasterProduct {
            get {
                return GetString("NAForMasterProduct");
            }
        }
        
        public static string Error_InvalidMotorInductance {
            get {
                return GetString("Error_InvalidMotorInductance");
            }
        }
        
        public static string Description_QuietStanding {
            get {
                return GetString("Description_QuietStanding");
            }
        }
        
        public static string Inputs {
            get {
                return GetString("Inputs");
            }
        }
        
        public static string FloatingDataRecordingSnapshot_Title {
            get {
                return GetString("FloatingDataRecordingSnapshot_Title");
            }
        }
        
        public static string TimeResponsePrefV_AnalysisProperties {
            get {
                return GetString("TimeResponsePrefV_AnalysisProperties");
            }
        }
        
        public static string LineColor {
            get {
                return GetString("LineColor");
            }
        }
        
        public static string MotorLearn_ManualMode {
            get {
                return GetString("MotorLearn_ManualMode");
            }
        }
        
        public static string PulseDirection_DirectModeDescription {
            get {
                return GetString("PulseDirection_DirectModeDescription");
            }
        }
        
        public static string VelocityCommand {
            get {
                return GetString("VelocityCommand");
            }
        }
        
        public static string RepeatedMotion_BadModel {
            get {
                return GetString("RepeatedMotion_BadModel");
            }
        }
        
        public static string SaveFromControllerToFile {
            get {
                return GetString("SaveFromControllerToFile");
            }
        }
        
        public static string Tab_CommandSourceLongStr {
            get {
                return GetString("Tab_CommandSourceLongStr");
            }
        }
        
        public static string HallEffectSensors {
            get {
                return GetString("HallEffectSensors");
            }
        }
        
        public static string AutoTuneWindow_RequiredPerformanceMet {
            get {
                return GetString("AutoTuneWindow_RequiredPerformanceMet");
            }
        }
        
        public static string SegMaxAxesAccel_PositionLabel {
            get {
                return GetString("SegMaxAxesAccel_PositionLabel");
            }
        }
        
        public static string Error_NoGoldenResponseFile {
            get {
                return GetString("Error_NoGoldenResponseFile");
            }
        }
        
        public static string TableEndIndex {
            get {
                return GetString("TableEndIndex");
            }
        }
        
        public static string UserUnitsFactorSuffix {
            get {
                return GetString("UserUnitsFactorSuffix");
            }
        }
        
        public static string NormalBlockBaseWnd_IDToolTip {
            get {
                return GetString("NormalBlockBaseWnd_IDToolTip");
            }
        }
        
        public static string ClearAllPages {
            get {
                return GetString("ClearAllPages");
            }
        }
        
        public static string LoggerState {
            get {
                return GetString("LoggerState");
            }
        }
        
        public static string Scheduling_CNCB_CornersGain {
            get {
                return GetString("Scheduling_CNCB_CornersGain");
            }
        }
        
        public static string DInPortHigh {
            get {
                return GetString("DInPortHigh");
            }
        }
        
        public static string AutoTuneWindow_ParametersOptimizationCompleteNotMet {
            get {
                return GetString("AutoTuneWindow_ParametersOptimizationCompleteNotMet");
            }
        }
        
        public static string PositionRange_Position4ToolTip {
            get {
                return GetString("PositionRange_Position4ToolTip");
            }
        }
        
        public static string TerminalButtons_StopMotion {
            get {
                return GetString("TerminalButtons_StopMotion");
            }
        }
        
        public static string WizardInputData {
            get {
                return GetString("WizardInputData");
            }
        }
        
        public static string ToolTip_VelGain {
            get {
                return GetString("ToolTip_VelGain");
            }
        }
        
        public static string CBOX_MotorType_StepperOpenLoop {
            get {
                return GetString("CBOX_MotorType_StepperOpenLoop");
            }
        }
        
        public static string TrajectoryView_EndErrCntTip {
            get {
                return GetString("TrajectoryView_EndErrCntTip");
            }
        }
        
        public static string ErrLogNotEmpty {
            get {
                return GetString("ErrLogNotEmpty");
            }
        }
        
        public static string ArrayIndexCannotBeFloatError {
            get {
                return GetString("ArrayIndexCannotBeFloatError");
            }
        }
        
        public static string FindWnd_All {
            get {
                return GetString("FindWnd_All");
            }
        }
        
        public static string AutoTuneLongTimeCycles {
            get {
                return GetString("AutoTuneLongTimeCycles");
            }
        }
        
        public static string SetAllButtonText {
            get {
                return GetString("SetAllButtonText");
            }
        }
        
        public static string FailedProcessingExcelFile {
            get {
                return GetString("FailedProcessingExcelFile");
            }
        }
        
        public static string UnexpectedDesignFileData {
            get {
                return GetString("UnexpectedDesignFileData");
            }
        }
        
        public static string HomingFlexible_Direction {
            get {
                return GetString("HomingFlexible_Direction");
            }
        }
        
        public static string TriggerMaskNotZero {
            get {
                return GetString("TriggerMaskNotZero");
            }
        }
        
        public static string ZFilterBlock_DiscreteFilterCoefficientTooltip {
            get {
                return GetString("ZFilterBlock_DiscreteFilterCoefficientTooltip");
            }
        }
        
        public static string RecordedDataDefaultDirectory {
            get {
                return GetString("RecordedDataDefaultDirectory");
            }
        }
        
        public static string SaveAsIdentification {
            get {
                return GetString("SaveAsIdentification");
            }
        }
        
        public static string Text_DidYouMean {
            get {
                return GetString("Text_DidYouMean");
            }
        }
        
        public static string AutoTuneWindow_DwellTimeAtFromPositionToolTip {
            get {
                return GetString("AutoTuneWindow_DwellTimeAtFromPositionToolTip");
            }
        }
        
        public static string AddNewSegmentAfterThis {
            get {
                return GetString("AddNewSegmentAfterThis");
            }
        }
        
        public static string ReloadFile {
            get {
                return GetString("ReloadFile");
            }
        }
        
        public static string EasyDataRecView_FPosStat10 {
            get {
                return GetString("EasyDataRecView_FPosStat10");
            }
        }
        
        public static string ProgEventSetup {
            get {
                return GetString("ProgEventSetup");
            }
        }
        
        public static string CncView_MotionStatus {
            get {
                return GetString("CncView_MotionStatus");
            }
        }
        
        public static string ParameterListGenerationError {
            get {
                return GetString("ParameterListGenerationError");
            }
        }
        
        public static string AutoTune_CyclePerCycle {
            get {
                return GetString("AutoTune_CyclePerCycle");
            }
        }
        
        public static string IdentDataTemplates_PositionCmd {
            get {
                return GetString("IdentDataTemplates_PositionCmd");
            }
        }
        
        public static string ZFilterBlockSpecialArea_FilterParameters {
            get {
                return GetString("ZFilterBlockSpecialArea_FilterParameters");
            }
        }
        
        public static string KeywordIsNotAllowedAsPartOfExpressionError {
            get {
                return GetString("KeywordIsNotAllowedAsPartOfExpressionError");
            }
        }
        
        public static string Ident_MaxPlants {
            get {
                return GetString("Ident_MaxPlants");
            }
        }
        
        public static string CNC_CornerParametersDescription {
            get {
                return GetString("CNC_CornerParametersDescription");
            }
        }
        
        public static string TerminalControl_ShowHelp {
            get {
                return GetString("TerminalControl_ShowHelp");
            }
        }
        
        public static string ParametersUpload_NonAxisRelated {
            get {
                return GetString("ParametersUpload_NonAxisRelated");
            }
        }
    }
}
