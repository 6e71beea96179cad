/*
 * Exposes a fixed set of read-only static string properties, each of which hands one hard-coded
 * key to GetString and returns whatever that call yields, unchanged. No field, cache or other
 * state is kept here, so every read makes a fresh GetString call and the caller gets the value
 * GetString gives at the moment of that read. The properties do not call one another and share
 * nothing, so they can be read in any order and with no instance of Local. The only link between a
 * property and its entry is the key literal, which in every getter is the property's own name
 * spelled exactly.
 */
namespace QualaTix {
  public partial class Local {
    /// <summary>
    /// The compiler never compares the key literal with the property name. Renaming the property
    /// leaves the old key in place, and editing only the literal points the property at a different
    /// entry. Both must be changed together to keep name and key the same.
    /// </summary>
    public static string CreateProjectItem_PUH {
      get {
        // Nothing is assigned or cached, so two reads of this property make two separate GetString
        // calls. If GetString answers differently between them, the two results differ too.
        return GetString("CreateProjectItem_PUH");
      }
    }
    /// <summary>
    /// A one-word key is still an exact string. The lookup for "Previous" is separate from any
    /// longer key that happens to contain the same word with a prefix or suffix.
    /// </summary>
    public static string Previous {
      get {
        return GetString("Previous");
      }
    }
    /// <summary>
    /// The getter reads no controller or filter data and computes no count. It only returns text,
    /// so any number shown next to it has to come from the code that reads this property.
    /// </summary>
    public static string DesignControlParams_ConnectedControllerFiltersCount {
      get {
        return GetString("DesignControlParams_ConnectedControllerFiltersCount");
      }
    }
    public static string RemoteFPGA_RemoteUnitTargetPort {
      get {
        return GetString("RemoteFPGA_RemoteUnitTargetPort");
      }
    }
    /// <summary>
    /// The trailing "Text" is part of the literal. The getter adds and strips nothing, so the key
    /// passed is exactly "AxesText" and not "Axes".
    /// </summary>
    public static string AxesText {
      get {
        return GetString("AxesText");
      }
    }
    public static string SetupView_OptimizationCharacteristics {
      get {
        return GetString("SetupView_OptimizationCharacteristics");
      }
    }
    public static string IdentDataTemplates_IdentificationParameters {
      get {
        return GetString("IdentDataTemplates_IdentificationParameters");
      }
    }
    /// <summary>
    /// Reading this label selects or opens nothing. Its only action is the GetString call, so it
    /// can be read before any connection exists.
    /// </summary>
    public static string FW_SelectConnection {
      get {
        return GetString("FW_SelectConnection");
      }
    }
    /// <summary>
    /// The "TT" ending belongs to the key itself. A key spelled without it would be a separate
    /// lookup with its own result.
    /// </summary>
    public static string NoForceSensorTT {
      get {
        return GetString("NoForceSensorTT");
      }
    }
    public static string MotorDB_Encoder_NA {
      get {
        return GetString("MotorDB_Encoder_NA");
      }
    }
    /// <summary>
    /// An "Error_" prefix marks no special handling here. The getter throws nothing and sets no
    /// flag, so whether the text is shown, logged or ignored is up to the caller.
    /// </summary>
    public static string Error_AutoDataRecordingNotPossible {
      get {
        return GetString("Error_AutoDataRecordingNotPossible");
      }
    }
    public static string FW_BootModeDIPSwitch {
      get {
        return GetString("FW_BootModeDIPSwitch");
      }
    }
    /// <summary>
    /// No encoder resolution is read or checked in this getter. The caller that found the invalid
    /// value decides when to fetch this message.
    /// </summary>
    public static string Error_InvalidMainEncoderResolution {
      get {
        return GetString("Error_InvalidMainEncoderResolution");
      }
    }
    public static string IdentDataTemplates_ForceCmd {
      get {
        return GetString("IdentDataTemplates_ForceCmd");
      }
    }
    public static string ManageHelper_IdentificationImported {
      get {
        return GetString("ManageHelper_IdentificationImported");
      }
    }
    public static string PanelConfig_ErrorMappingTypeTooltip {
      get {
        return GetString("PanelConfig_ErrorMappingTypeTooltip");
      }
    }
    /// <summary>
    /// The digits and underscores inside this key are plain characters of the literal. They are not
    /// parsed, split or compared to any value in this getter.
    /// </summary>
    public static string ConvertG_ToXML_M2_30NotSupported {
      get {
        return GetString("ConvertG_ToXML_M2_30NotSupported");
      }
    }
    /// <summary>
    /// The trailing 1 is fixed in the literal. Nothing turns a counter number into this key at run
    /// time, so code holding only a number cannot reach this entry through this property.
    /// </summary>
    public static string CounterCfg1 {
      get {
        return GetString("CounterCfg1");
      }
    }
    public static string VelFFWDependOnQuality {
      get {
        return GetString("VelFFWDependOnQuality");
      }
    }
    public static string CreateNewUserDatabase {
      get {
        return GetString("CreateNewUserDatabase");
      }
    }
    public static string HardwareInfo {
      get {
        return GetString("HardwareInfo");
      }
    }
    public static string NumberOfEvents {
      get {
        return GetString("NumberOfEvents");
      }
    }
    public static string WaitUserParamDescription {
      get {
        return GetString("WaitUserParamDescription");
      }
    }
    public static string Seg_VectorParams_InvalidAxis {
      get {
        return GetString("Seg_VectorParams_InvalidAxis");
      }
    }
    public static string DataLogger_Error_NoCOMPorts {
      get {
        return GetString("DataLogger_Error_NoCOMPorts");
      }
    }
    public static string ApplyOnDisplayedRange {
      get {
        return GetString("ApplyOnDisplayedRange");
      }
    }
    public static string FreeSpace {
      get {
        return GetString("FreeSpace");
      }
    }
    public static string ScheduledCommandValues1 {
      get {
        return GetString("ScheduledCommandValues1");
      }
    }
    public static string M_AC_RMS {
      get {
        return GetString("M_AC_RMS");
      }
    }
    public static string PosAmplitude {
      get {
        return GetString("PosAmplitude");
      }
    }
    /// <summary>
    /// The "_1" suffix is fixed text, not an index. Code that holds an amplifier type as a number
    /// has to name this property in its source, because no getter here builds a key from a number.
    /// </summary>
    public static string AmplifierType_1 {
      get {
        return GetString("AmplifierType_1");
      }
    }
    public static string IdeControl_Project {
      get {
        return GetString("IdeControl_Project");
      }
    }
    public static string EstimateStepVoltWnd_DesiredStepCurrent {
      get {
        return GetString("EstimateStepVoltWnd_DesiredStepCurrent");
      }
    }
    public static string MotorSelectionRequired {
      get {
        return GetString("MotorSelectionRequired");
      }
    }
    public static string Health {
      get {
        return GetString("Health");
      }
    }
    public static string FFW {
      get {
        return GetString("FFW");
      }
    }
    public static string Upload {
      get {
        return GetString("Upload");
      }
    }
    /// <summary>
    /// The string comes back exactly as GetString returns it, with no call to string.Format or
    /// anything like it. If the text holds placeholders for an argument, the caller has to fill
    /// them.
    /// </summary>
    public static string SensitivityFunctionWithArg {
      get {
        return GetString("SensitivityFunctionWithArg");
      }
    }
    public static string OpenXmlHandler_InvalidData {
      get {
        return GetString("OpenXmlHandler_InvalidData");
      }
    }
    public static string DynamicAllocationRangeNotSet {
      get {
        return GetString("DynamicAllocationRangeNotSet");
      }
    }
    /// <summary>
    /// The 3 is only part of the key. No column count is checked here, so this text says nothing
    /// about the data unless a caller that made that check shows it.
    /// </summary>
    public static string Feedback_Event_Expecting3Columns {
      get {
        return GetString("Feedback_Event_Expecting3Columns");
      }
    }
    public static string AntiRes {
      get {
        return GetString("AntiRes");
      }
    }
    public static string Error_InvalidConditionTargetValue {
      get {
        return GetString("Error_InvalidConditionTargetValue");
      }
    }
    /// <summary>
    /// A suffix of 0 is kept as the character '0' in the key. It is never treated as a default or a
    /// missing value.
    /// </summary>
    public static string AmpMonType0 {
      get {
        return GetString("AmpMonType0");
      }
    }
    public static string ConnectionsDiscoverySettings {
      get {
        return GetString("ConnectionsDiscoverySettings");
      }
    }
    public static string StartCompilation {
      get {
        return GetString("StartCompilation");
      }
    }
    public static string Spline_TableModifiedWarning {
      get {
        return GetString("Spline_TableModifiedWarning");
      }
    }
    /// <summary>
    /// The key ends in "TT2" and is passed on unchanged. It resolves to its own entry, not to one
    /// named without the trailing 2.
    /// </summary>
    public static string WriteToControllerTT2 {
      get {
        return GetString("WriteToControllerTT2");
      }
    }
    public static string FW_DownloadSuccess {
      get {
        return GetString("FW_DownloadSuccess");
      }
    }
    public static string FloatingUPConsole_HeaderThread {
      get {
        return GetString("FloatingUPConsole_HeaderThread");
      }
    }
    public static string DesignMain_OverallControlPerformance {
      get {
        return GetString("DesignMain_OverallControlPerformance");
      }
    }
    /// <summary>
    /// The 6 is part of the key, not a parameter index. Reading this property gives one fixed
    /// entry, whatever homing step the caller is handling.
    /// </summary>
    public static string HomingStep_Param6 {
      get {
        return GetString("HomingStep_Param6");
      }
    }
    public static string DCStatusLed_ActiveIdleLedErrorTooltip {
      get {
        return GetString("DCStatusLed_ActiveIdleLedErrorTooltip");
      }
    }
    public static string TuneSetup_SinCosLinesPerRevolutionNotValidError {
      get {
        return GetString("TuneSetup_SinCosLinesPerRevolutionNotValidError");
      }
    }
    public static string DualStuckVelToolTip2 {
      get {
        return GetString("DualStuckVelToolTip2");
      }
    }
    public static string Ide_Halt {
      get {
        return GetString("Ide_Halt");
      }
    }
    /// <summary>
    /// The whole literal, with both underscores and the exact letter case, is the key. A change to
    /// any character, such as the case of a single letter, makes the getter pass a different key.
    /// </summary>
    public static string EncoderResolution_SpecifyCountsPerRevolution_EnDatBissC {
      get {
        return GetString("EncoderResolution_SpecifyCountsPerRevolution_EnDatBissC");
      }
    }
    public static string Gantry_Info1 {
      get {
        return GetString("Gantry_Info1");
      }
    }
    /// <summary>
    /// No offset is parsed here. This getter only supplies the message for a parse failure that its
    /// caller found.
    /// </summary>
    public static string DesignMain_ErrorParsingOffset {
      get {
        return GetString("DesignMain_ErrorParsingOffset");
      }
    }
    public static string GlobalSetup_JerkButtonTT {
      get {
        return GetString("GlobalSetup_JerkButtonTT");
      }
    }
    public static string StepCommand_OffsetToolTip {
      get {
        return GetString("StepCommand_OffsetToolTip");
      }
    }
    public static string ALS_AdvancedView_SmallerOvershoot_Help {
      get {
        return GetString("ALS_AdvancedView_SmallerOvershoot_Help");
      }
    }
    public static string CncView_ZeroPosition {
      get {
        return GetString("CncView_ZeroPosition");
      }
    }
    /// <summary>
    /// The literal has four segments joined by underscores and is passed whole. The getter never
    /// splits it into parts or looks up parts of it on their own.
    /// </summary>
    public static string Config_VirtualEnc_VEncFactDen_ToolTip {
      get {
        return GetString("Config_VirtualEnc_VEncFactDen_ToolTip");
      }
    }
    public static string AutoPhasing_AutoPhasingMode {
      get {
        return GetString("AutoPhasing_AutoPhasingMode");
      }
    }
    public static string SensorMode {
      get {
        return GetString("SensorMode");
      }
    }
    public static string QuickMode {
      get {
        return GetString("QuickMode");
      }
    }
    public static string FCTRStatToolTip {
      get {
        return GetString("FCTRStatToolTip");
      }
    }
    public static string UIValidator_InvalidDCC {
      get {
        return GetString("UIValidator_InvalidDCC");
      }
    }
    /// <summary>
    /// Like the other keys ending in "TT", this one has a getter with the same body as any label's,
    /// so nothing here tells tooltip text apart from other text.
    /// </summary>
    public static string CiContCurrentTT {
      get {
        return GetString("CiContCurrentTT");
      }
    }
    public static string ParametersReset_BackupLocation {
      get {
        return GetString("ParametersReset_BackupLocation");
      }
    }
    public static string IdentExcitationTable_Amplitude {
      get {
        return GetString("IdentExcitationTable_Amplitude");
      }
    }
    public static string ITLimitation {
      get {
        return GetString("ITLimitation");
      }
    }
    public static string DatasheetParameters {
      get {
        return GetString("DatasheetParameters");
      }
    }
    public static string M_Mean {
      get {
        return GetString("M_Mean");
      }
    }
    /// <summary>
    /// Seg_9 and Seg_22, further down, are two separate literals. Reading Seg_9 passes exactly
    /// "Seg_9", and no getter works out a key from 9 or 22, so the gap between them means nothing
    /// to this code.
    /// </summary>
    public static string Seg_9 {
      get {
        return GetString("Seg_9");
      }
    }
    /// <summary>
    /// FaultConfigView_StatusesDisabled, further down, ends with the same suffix but is a different
    /// key. The two are looked up separately and can return different text.
    /// </summary>
    public static string FastIdentHandler_StatusesDisabled {
      get {
        return GetString("FastIdentHandler_StatusesDisabled");
      }
    }
    public static string TriggerDataV_AlsoShow {
      get {
        return GetString("TriggerDataV_AlsoShow");
      }
    }
    public static string FloatingTacho_SamplingRate {
      get {
        return GetString("FloatingTacho_SamplingRate");
      }
    }
    public static string Info_CANEthernetAddressOffset {
      get {
        return GetString("Info_CANEthernetAddressOffset");
      }
    }
    public static string MotorTemperatureOffset {
      get {
        return GetString("MotorTemperatureOffset");
      }
    }
    public static string Info_CommunicationChannel {
      get {
        return GetString("Info_CommunicationChannel");
      }
    }
    public static string SegSetMaxVelJump_VelocityJumpMode {
      get {
        return GetString("SegSetMaxVelJump_VelocityJumpMode");
      }
    }
    public static string ControlParameters_ReferToSchedTab {
      get {
        return GetString("ControlParameters_ReferToSchedTab");
      }
    }
    public static string EasyDataRecView_DPosRef {
      get {
        return GetString("EasyDataRecView_DPosRef");
      }
    }
    public static string FailedCalculatingInputDisturbance {
      get {
        return GetString("FailedCalculatingInputDisturbance");
      }
    }
    /// <summary>
    /// No inputs are compared in this getter. The duplicate check belongs to the caller, and this
    /// property only provides its message.
    /// </summary>
    public static string DuplicateInputsDetected {
      get {
        return GetString("DuplicateInputsDetected");
      }
    }
    public static string AutoTuneWindow_QualityLow {
      get {
        return GetString("AutoTuneWindow_QualityLow");
      }
    }
    public static string ConverterTitle {
      get {
        return GetString("ConverterTitle");
      }
    }
    /// <summary>
    /// No filter list is checked here for an existing notch filter. The text is returned whether or
    /// not one has been defined.
    /// </summary>
    public static string DesignControlParams_NotchFilterAlreadyDefined {
      get {
        return GetString("DesignControlParams_NotchFilterAlreadyDefined");
      }
    }
    public static string EnableEndlessEvents {
      get {
        return GetString("EnableEndlessEvents");
      }
    }
    public static string Shortcut_SelectToUpdate {
      get {
        return GetString("Shortcut_SelectToUpdate");
      }
    }
    public static string SinCosStatToolTip {
      get {
        return GetString("SinCosStatToolTip");
      }
    }
    public static string Watch1 {
      get {
        return GetString("Watch1");
      }
    }
    /// <summary>
    /// This key differs from FastIdentHandler_GoToAutoTune only by the "TT" ending. Because each
    /// getter passes its own literal, one property never falls back to the other's entry.
    /// </summary>
    public static string FastIdentHandler_GoToAutoTuneTT {
      get {
        return GetString("FastIdentHandler_GoToAutoTuneTT");
      }
    }
    public static string SegVectorParams_AccelInputTip {
      get {
        return GetString("SegVectorParams_AccelInputTip");
      }
    }
    public static string FirstVector {
      get {
        return GetString("FirstVector");
      }
    }
    public static string ModelSuggestVM_OnlyModelSelected {
      get {
        return GetString("ModelSuggestVM_OnlyModelSelected");
      }
    }
    public static string UseFixedValue1 {
      get {
        return GetString("UseFixedValue1");
      }
    }
    public static string PortNumber {
      get {
        return GetString("PortNumber");
      }
    }
    public static string UnsupportedOperatorType {
      get {
        return GetString("UnsupportedOperatorType");
      }
    }
    public static string GridLines {
      get {
        return GetString("GridLines");
      }
    }
    public static string MeasuredBW_Label {
      get {
        return GetString("MeasuredBW_Label");
      }
    }
    public static string Tab_StepCommandLongStr {
      get {
        return GetString("Tab_StepCommandLongStr");
      }
    }
    public static string Status_Simulation {
      get {
        return GetString("Status_Simulation");
      }
    }
    public static string FollowingRulesInstructions {
      get {
        return GetString("FollowingRulesInstructions");
      }
    }
    public static string InvertDirection {
      get {
        return GetString("InvertDirection");
      }
    }
    public static string UPConfigView_ProgSnapVal5 {
      get {
        return GetString("UPConfigView_ProgSnapVal5");
      }
    }
    /// <summary>
    /// Passes exactly "Seg_22". As with Seg_9, the number is fixed text, so these two properties do
    /// not form a range that can be walked by index.
    /// </summary>
    public static string Seg_22 {
      get {
        return GetString("Seg_22");
      }
    }
    public static string CommandSource_UnlimitedTime {
      get {
        return GetString("CommandSource_UnlimitedTime");
      }
    }
    public static string Mode_ByPulseDirection {
      get {
        return GetString("Mode_ByPulseDirection");
      }
    }
    public static string TimeResponsePrefV_StepAmplitude {
      get {
        return GetString("TimeResponsePrefV_StepAmplitude");
      }
    }
    public static string Filter_Title {
      get {
        return GetString("Filter_Title");
      }
    }
    public static string Tooltip_AxisSaturations {
      get {
        return GetString("Tooltip_AxisSaturations");
      }
    }
    public static string ActualGap_Par {
      get {
        return GetString("ActualGap_Par");
      }
    }
    public static string AnalysisFrequency_FailedOperation {
      get {
        return GetString("AnalysisFrequency_FailedOperation");
      }
    }
    public static string Operation_EnterJRATManually {
      get {
        return GetString("Operation_EnterJRATManually");
      }
    }
    /// <summary>
    /// The trailing 8 is part of the key. No disconnect state is read here, so fetching this text
    /// does not mean a disconnect has happened.
    /// </summary>
    public static string Error_RemoteUnitDisconnected8 {
      get {
        return GetString("Error_RemoteUnitDisconnected8");
      }
    }
    public static string IdeControl_DefineWarnings {
      get {
        return GetString("IdeControl_DefineWarnings");
      }
    }
    public static string IDEStatuses_RunRestart {
      get {
        return GetString("IDEStatuses_RunRestart");
      }
    }
    public static string DefaultMarkersForAllCharts {
      get {
        return GetString("DefaultMarkersForAllCharts");
      }
    }
    public static string RequiredPerformances_AtLeastOnePerformanceCriteria {
      get {
        return GetString("RequiredPerformances_AtLeastOnePerformanceCriteria");
      }
    }
    public static string HideMarks {
      get {
        return GetString("HideMarks");
      }
    }
    public static string EventControl_EnableEventTT {
      get {
        return GetString("EventControl_EnableEventTT");
      }
    }
    public static string TimeResponsePrefV_GraphsProperties {
      get {
        return GetString("TimeResponsePrefV_GraphsProperties");
      }
    }
    public static string HistoryWindowView_Code {
      get {
        return GetString("HistoryWindowView_Code");
      }
    }
    public static string Error_Speed {
      get {
        return GetString("Error_Speed");
      }
    }
    public static string PageNameFeedbackLimits {
      get {
        return GetString("PageNameFeedbackLimits");
      }
    }
    public static string PosErr {
      get {
        return GetString("PosErr");
      }
    }
    public static string HomingFlexible_ModeIndex {
      get {
        return GetString("HomingFlexible_ModeIndex");
      }
    }
    public static string Tab_CurrentOpenLoop {
      get {
        return GetString("Tab_CurrentOpenLoop");
      }
    }
    public static string OperationCanceled {
      get {
        return GetString("OperationCanceled");
      }
    }
    public static string CurrentTuning_MotorResistance {
      get {
        return GetString("CurrentTuning_MotorResistance");
      }
    }
    /// <summary>
    /// Shares its "_StatusesDisabled" ending with FastIdentHandler_StatusesDisabled, but the whole
    /// literal is the key, so each resolves to its own entry.
    /// </summary>
    public static string FaultConfigView_StatusesDisabled {
      get {
        return GetString("FaultConfigView_StatusesDisabled");
      }
    }
    /// <summary>
    /// The label partner of FastIdentHandler_GoToAutoTuneTT. The two keys are kept in step only by
    /// hand.
    /// </summary>
    public static string FastIdentHandler_GoToAutoTune {
      get {
        return GetString("FastIdentHandler_GoToAutoTune");
      }
    }
    public static string EncodersRangeView_InvertEncodersTT {
      get {
        return GetString("EncodersRangeView_InvertEncodersTT");
      }
    }
    public static string Seg_GenData_InvalidValue {
      get {
        return GetString("Seg_GenData_InvalidValue");
      }
    }
    public static string HelpFrame_RelevantInformation {
      get {
        return GetString("HelpFrame_RelevantInformation");
      }
    }
    public static string ParametersUpload_ConfirmCancel {
      get {
        return GetString("ParametersUpload_ConfirmCancel");
      }
    }
    /// <summary>
    /// Passes the two-letter literal "CM" unchanged. The getter adds no prefix, so the key is
    /// exactly these two characters.
    /// </summary>
    public static string CM {
      get {
        return GetString("CM");
      }
    }
    public static string UserParamBit_CheckBoxContent {
      get {
        return GetString("UserParamBit_CheckBoxContent");
      }
    }
    public static string Direction_MotorCurrentCommand {
      get {
        return GetString("Direction_MotorCurrentCommand");
      }
    }
    public static string Learn_LearnProcessParameters {
      get {
        return GetString("Learn_LearnProcessParameters");
      }
    }
    public static string ControlParameters_VelFfwFilterToolTip {
      get {
        return GetString("ControlParameters_VelFfwFilterToolTip");
      }
    }
    public static string NormalBlockBaseWnd_FinalGapToolTip {
      get {
        return GetString("NormalBlockBaseWnd_FinalGapToolTip");
      }
    }
    public static string DCControl_PleaseSaveTheProjectPriorToCompilation {
      get {
        return GetString("DCControl_PleaseSaveTheProjectPriorToCompilation");
      }
    }
    /// <summary>
    /// The final 0 is part of the key. No master value is read or compared in this getter, so the
    /// rule the key names is checked, if at all, by its caller.
    /// </summary>
    public static string MasterSlaveFileHandler_FirstMasterValueMustBe0 {
      get {
        return GetString("MasterSlaveFileHandler_FirstMasterValueMustBe0");
      }
    }
    public static string DOutMode_OutOfTravel {
      get {
        return GetString("DOutMode_OutOfTravel");
      }
    }
    public static string MessagesSequenceHint {
      get {
        return GetString("MessagesSequenceHint");
      }
    }
    public static string KeepPastData {
      get {
        return GetString("KeepPastData");
      }
    }
    public static string EventControl_Pulse {
      get {
        return GetString("EventControl_Pulse");
      }
    }
    public static string TuneRunner_FailedGettingEncoderDirectionError {
      get {
        return GetString("TuneRunner_FailedGettingEncoderDirectionError");
      }
    }
    public static string AmpError {
      get {
        return GetString("AmpError");
      }
    }
    public static string TrajectoryView_Continuity {
      get {
        return GetString("TrajectoryView_Continuity");
      }
    }
    public static string PreviewTip {
      get {
        return GetString("PreviewTip");
      }
    }
    public static string PartNo {
      get {
        return GetString("PartNo");
      }
    }
    public static string VelocityInjectAmp {
      get {
        return GetString("VelocityInjectAmp");
      }
    }
    public static string IdentView_AxisToIdentify {
      get {
        return GetString("IdentView_AxisToIdentify");
      }
    }
    public static string HomingStep_SetUserParam {
      get {
        return GetString("HomingStep_SetUserParam");
      }
    }
    public static string GantrySchedParams_GantryOff {
      get {
        return GetString("GantrySchedParams_GantryOff");
      }
    }
    public static string AlgName_StallDetection {
      get {
        return GetString("AlgName_StallDetection");
      }
    }
    public static string HomingStep_Timeout {
      get {
        return GetString("HomingStep_Timeout");
      }
    }
    public static string ModelSuggestVM_NoPlantsSelected {
      get {
        return GetString("ModelSuggestVM_NoPlantsSelected");
      }
    }
    public static string Bandwidth {
      get {
        return GetString("Bandwidth");
      }
    }
    public static string PlantNotes {
      get {
        return GetString("PlantNotes");
      }
    }
    public static string ModeSwitching_PositionErrorThreshold {
      get {
        return GetString("ModeSwitching_PositionErrorThreshold");
      }
    }
    public static string OfflineAbout_Error_ReadingAboutFile {
      get {
        return GetString("OfflineAbout_Error_ReadingAboutFile");
      }
    }
    /// <summary>
    /// No speeds are compared here. The text is returned whether or not any end speed is larger
    /// than a speed, and the comparison is left to the caller.
    /// </summary>
    public static string EndSpeedExceedsSpeed {
      get {
        return GetString("EndSpeedExceedsSpeed");
      }
    }
    public static string PositionInjectAmplitudeRange {
      get {
        return GetString("PositionInjectAmplitudeRange");
      }
    }
    public static string SaveAsIdentFile {
      get {
        return GetString("SaveAsIdentFile");
      }
    }
    /// <summary>
    /// No plant data is scanned for a zero frequency in this getter. It only provides the message
    /// for that case.
    /// </summary>
    public static string DesignMain_ZeroFrequencyInPlantData {
      get {
        return GetString("DesignMain_ZeroFrequencyInPlantData");
      }
    }
    public static string IdentQuickRunView_InjectPosAmpInitialTT {
      get {
        return GetString("IdentQuickRunView_InjectPosAmpInitialTT");
      }
    }
    public static string PWMFrequency {
      get {
        return GetString("PWMFrequency");
      }
    }
    public static string Jogging_MoveForward {
      get {
        return GetString("Jogging_MoveForward");
      }
    }
    public static string UPDataView_ProgCallDepth {
      get {
        return GetString("UPDataView_ProgCallDepth");
      }
    }
    public static string UnresolvedMnemonic {
      get {
        return GetString("UnresolvedMnemonic");
      }
    }
    public static string CommunicationConnection_Error_FailedToTestConnection {
      get {
        return GetString("CommunicationConnection_Error_FailedToTestConnection");
      }
    }
    public static string FiveVISOFaultToolTip {
      get {
        return GetString("FiveVISOFaultToolTip");
      }
    }
    /// <summary>
    /// The 7 is fixed in the literal. Reading this property gives one entry and does not choose
    /// among numbered siblings.
    /// </summary>
    public static string IntoConFltSnapVal7 {
      get {
        return GetString("IntoConFltSnapVal7");
      }
    }
    public static string SignalConfigV_HMarkers {
      get {
        return GetString("SignalConfigV_HMarkers");
      }
    }
    public static string RemoteFPGA_StartingProcess {
      get {
        return GetString("RemoteFPGA_StartingProcess");
      }
    }
    public static string Main_SaveToFlash {
      get {
        return GetString("Main_SaveToFlash");
      }
    }
    public static string SetupView_AllowAutoMotorOffToolTip {
      get {
        return GetString("SetupView_AllowAutoMotorOffToolTip");
      }
    }
    public static string SaveToFileTip {
      get {
        return GetString("SaveToFileTip");
      }
    }
    public static string AllMotorsOff {
      get {
        return GetString("AllMotorsOff");
      }
    }
    public static string AxisPostfixUpperAxis {
      get {
        return GetString("AxisPostfixUpperAxis");
      }
    }
    public static string ManageFPGA_TurnEverythingOff {
      get {
        return GetString("ManageFPGA_TurnEverythingOff");
      }
    }
    public static string DualLoop {
      get {
        return GetString("DualLoop");
      }
    }
    public static string PosIntegralToolTip {
      get {
        return GetString("PosIntegralToolTip");
      }
    }
    /// <summary>
    /// CiAmpTypes_6 is declared before CiAmpTypes_5. Declaration order has no effect, because each
    /// getter passes its own literal and none depends on another.
    /// </summary>
    public static string CiAmpTypes_6 {
      get {
        return GetString("CiAmpTypes_6");
      }
    }
    public static string ControllerTypeMismatch {
      get {
        return GetString("ControllerTypeMismatch");
      }
    }
    public static string Scope_Error_TestConnection {
      get {
        return GetString("Scope_Error_TestConnection");
      }
    }
    public static string FloatingErrLog_SixtySec {
      get {
        return GetString("FloatingErrLog_SixtySec");
      }
    }
    public static string PanelConfig_MaxVelocityErrorTooltip {
      get {
        return GetString("PanelConfig_MaxVelocityErrorTooltip");
      }
    }
    public static string CurrentOpenLoop_DisableCurrentCommandToolTip {
      get {
        return GetString("CurrentOpenLoop_DisableCurrentCommandToolTip");
      }
    }
    public static string DCCtoC_Block_AllocationOutOfRange {
      get {
        return GetString("DCCtoC_Block_AllocationOutOfRange");
      }
    }
    public static string RPM {
      get {
        return GetString("RPM");
      }
    }
    public static string DCStatuses_Edit {
      get {
        return GetString("DCStatuses_Edit");
      }
    }
    /// <summary>
    /// Passes "CiAmpTypes_5" unchanged. No getter here derives this key from a number, so both 5
    /// and 6 have to be named in source.
    /// </summary>
    public static string CiAmpTypes_5 {
      get {
        return GetString("CiAmpTypes_5");
      }
    }
    public static string EncoderLPRInfo {
      get {
        return GetString("EncoderLPRInfo");
      }
    }
    public static string Param1 {
      get {
        return GetString("Param1");
      }
    }
    public static string ErrMapOnStep_OffsetToolTip {
      get {
        return GetString("ErrMapOnStep_OffsetToolTip");
      }
    }
    public static string TriggerTypeGreaterThan {
      get {
        return GetString("TriggerTypeGreaterThan");
      }
    }
    public static string NetworkAdapter_AvailableAdapters {
      get {
        return GetString("NetworkAdapter_AvailableAdapters");
      }
    }
    public static string FeedbackType_OnLoadLinear {
      get {
        return GetString("FeedbackType_OnLoadLinear");
      }
    }
    public static string Error_InvalidDiscreteStatusLabel {
      get {
        return GetString("Error_InvalidDiscreteStatusLabel");
      }
    }
    /// <summary>
    /// FilterCommon_LDLG1FP, further down, begins with this same key but is a separate literal.
    /// GetString receives the full string each time, so the two are not the same entry.
    /// </summary>
    public static string FilterCommon_LDLG1 {
      get {
        return GetString("FilterCommon_LDLG1");
      }
    }
    public static string Offset {
      get {
        return GetString("Offset");
      }
    }
    public static string DifferentSizeXY {
      get {
        return GetString("DifferentSizeXY");
      }
    }
    public static string Error_TestNameEmpty {
      get {
        return GetString("Error_TestNameEmpty");
      }
    }
    public static string PtpMotionView_SingleMotionTimeoutTextBoxTT {
      get {
        return GetString("PtpMotionView_SingleMotionTimeoutTextBoxTT");
      }
    }
    public static string BitStatSetup_Logic {
      get {
        return GetString("BitStatSetup_Logic");
      }
    }
    public static string Low {
      get {
        return GetString("Low");
      }
    }
    public static string Tools_User_Label {
      get {
        return GetString("Tools_User_Label");
      }
    }
    public static string FullBodeVsUsagesTT {
      get {
        return GetString("FullBodeVsUsagesTT");
      }
    }
    /// <summary>
    /// The getter does not check any velocity value against zero. It returns the message whatever
    /// the current setting is.
    /// </summary>
    public static string Error_MaxVelocityErrorZero {
      get {
        return GetString("Error_MaxVelocityErrorZero");
      }
    }
    public static string CurrentTuning_LineToLineData {
      get {
        return GetString("CurrentTuning_LineToLineData");
      }
    }
    public static string InStopRequest {
      get {
        return GetString("InStopRequest");
      }
    }
    public static string ECAMTableGraphNotDisplayed {
      get {
        return GetString("ECAMTableGraphNotDisplayed");
      }
    }
    public static string FloatingWatch_Actual {
      get {
        return GetString("FloatingWatch_Actual");
      }
    }
    /// <summary>
    /// Adds "FP" to the FilterCommon_LDLG1 key. The getter passes the longer literal as it stands,
    /// with no lookup of the shorter key first.
    /// </summary>
    public static string FilterCommon_LDLG1FP {
      get {
        return GetString("FilterCommon_LDLG1FP");
      }
    }
    public static string RunFrequencyWithQualityAutomation_DecreaseAmplitude {
      get {
        return GetString("RunFrequencyWithQualityAutomation_DecreaseAmplitude");
      }
    }
    public static string Tooltip_UserAxis {
      get {
        return GetString("Tooltip_UserAxis");
      }
    }
    public static string Seg_RelAbs {
      get {
        return GetString("Seg_RelAbs");
      }
    }
    public static string RemoteSignalNote {
      get {
        return GetString("RemoteSignalNote");
      }
    }
    public static string CompFilt_MeasureInProgress {
      get {
        return GetString("CompFilt_MeasureInProgress");
      }
    }
    public static string EventControl_EventSelect {
      get {
        return GetString("EventControl_EventSelect");
      }
    }
    public static string Chart_ComtStatus {
      get {
        return GetString("Chart_ComtStatus");
      }
    }
    public static string Error_PulseDirectionCommand {
      get {
        return GetString("Error_PulseDirectionCommand");
      }
    }
    public static string Manage_Arrays_SelectAxis {
      get {
        return GetString("Manage_Arrays_SelectAxis");
      }
    }
    public static string Info_RJ45BaudRate {
      get {
        return GetString("Info_RJ45BaudRate");
      }
    }
    public static string AmbiguousArrayIndexError {
      get {
        return GetString("AmbiguousArrayIndexError");
      }
    }
    public static string WizardInputDataAnalyzed {
      get {
        return GetString("WizardInputDataAnalyzed");
      }
    }
    /// <summary>
    /// Shares the "CreateProjectItem_" prefix with CreateProjectItem_PUH. Each getter passes its
    /// full literal, so the shared prefix links nothing in this code.
    /// </summary>
    public static string CreateProjectItem_File {
      get {
        return GetString("CreateProjectItem_File");
      }
    }
    public static string AlgName_DynamicBrake {
      get {
        return GetString("AlgName_DynamicBrake");
      }
    }
    public static string ParametersReset_OperationCanceled {
      get {
        return GetString("ParametersReset_OperationCanceled");
      }
    }
    public static string Info_Port {
      get {
        return GetString("Info_Port");
      }
    }
    public static string SkippedByUser {
      get {
        return GetString("SkippedByUser");
      }
    }
    public static string ToolTip_LoadNextRange {
      get {
        return GetString("ToolTip_LoadNextRange");
      }
    }
    public static string ConstVelView_JerkButtonTT {
      get {
        return GetString("ConstVelView_JerkButtonTT");
      }
    }
    /// <summary>
    /// No point count is read here. The caller that finds a zero count decides when to fetch and
    /// show this text.
    /// </summary>
    public static string PointsCannotBeZero {
      get {
        return GetString("PointsCannotBeZero");
      }
    }
    public static string ApplyAndShowGraphs {
      get {
        return GetString("ApplyAndShowGraphs");
      }
    }
    public static string TrajectoryView_ManageSegments {
      get {
        return GetString("TrajectoryView_ManageSegments");
      }
    }
    public static string Gearing_ProfilerDescription {
      get {
        return GetString("Gearing_ProfilerDescription");
      }
    }
    public static string ErrorReadingGraphFile {
      get {
        return GetString("ErrorReadingGraphFile");
      }
    }
    /// <summary>
    /// This key and AxisPostfixUpperAxis differ only in their last word. Each getter passes its own
    /// full literal, so a mix-up between the two would only come from a caller reading the wrong
    /// property.
    /// </summary>
    public static string AxisPostfixUpperPort {
      get {
        return GetString("AxisPostfixUpperPort");
      }
    }
    public static string Seg_ArcCenter {
      get {
        return GetString("Seg_ArcCenter");
      }
    }
    public static string ModelUploadDownload_InvalidFrequency {
      get {
        return GetString("ModelUploadDownload_InvalidFrequency");
      }
    }
    public static string AutoTuneWindow_AnalyzingCandidateControlParameters {
      get {
        return GetString("AutoTuneWindow_AnalyzingCandidateControlParameters");
      }
    }
    public static string AlgName_ErrorMapping {
      get {
        return GetString("AlgName_ErrorMapping");
      }
    }
    public static string Error_InvalidRiseTime {
      get {
        return GetString("Error_InvalidRiseTime");
      }
    }
    public static string FastIdentHandler_AppendResultTT {
      get {
        return GetString("FastIdentHandler_AppendResultTT");
      }
    }
    public static string Pause {
      get {
        return GetString("Pause");
      }
    }
    public static string EndOfFlowDesc {
      get {
        return GetString("EndOfFlowDesc");
      }
    }
    public static string CiInfo_Status_Connecting {
      get {
        return GetString("CiInfo_Status_Connecting");
      }
    }
    public static string CentralIMaster {
      get {
        return GetString("CentralIMaster");
      }
    }
    /// <summary>
    /// No case values are compared in this getter. It returns the fixed message, and finding the
    /// duplicate is left to the caller.
    /// </summary>
    public static string DuplicateCaseValueError {
      get {
        return GetString("DuplicateCaseValueError");
      }
    }
    public static string Error_InvalidCharacter {
      get {
        return GetString("Error_InvalidCharacter");
      }
    }
    public static string UserPWM2 {
      get {
        return GetString("UserPWM2");
      }
    }
    public static string FunctionInArgumentsMismatchError {
      get {
        return GetString("FunctionInArgumentsMismatchError");
      }
    }
    public static string AccelFFW {
      get {
        return GetString("AccelFFW");
      }
    }
    public static string FloatingAux_Ratio {
      get {
        return GetString("FloatingAux_Ratio");
      }
    }
    public static string InvalidIndexesGroupError {
      get {
        return GetString("InvalidIndexesGroupError");
      }
    }
    public static string FilterDivider {
      get {
        return GetString("FilterDivider");
      }
    }
    public static string AutoTuneWindow_Error {
      get {
        return GetString("AutoTuneWindow_Error");
      }
    }
    public static string OutputABZ2 {
      get {
        return GetString("OutputABZ2");
      }
    }
    public static string CNC_WriteAndWaitDescription {
      get {
        return GetString("CNC_WriteAndWaitDescription");
      }
    }
    /// <summary>
    /// Tab_StepCommandLongStr, above, is a separate key that adds "Long". Both getters have the
    /// same body, so only the literal decides which text comes back.
    /// </summary>
    public static string Tab_StepCommandStr {
      get {
        return GetString("Tab_StepCommandStr");
      }
    }
    public static string ChartTitle {
      get {
        return GetString("ChartTitle");
      }
    }
    /// <summary>
    /// No wait time is checked against zero here. The getter returns the same lookup result every
    /// time it is read, whatever the timing setting is.
    /// </summary>
    public static string Error_MaxTimeToWaitZero {
      get {
        return GetString("Error_MaxTimeToWaitZero");
      }
    }
    /// <summary>
    /// Follows the same rule as every getter above it: the key is the property name, passed
    /// unchanged, and the result is returned as it comes from GetString.
    /// </summary>
    public static string DisplayAxisOnToolChange {
      get {
        return GetString("DisplayAxisOnToolChange");
      }
    }
  }
}
