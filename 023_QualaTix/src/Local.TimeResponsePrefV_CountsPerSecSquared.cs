/*
 * Exposes a fixed set of user-interface texts as read-only static string properties of Local. Each
 * property forwards a hard-coded key to GetString and returns whatever that call gives back.
 * Nothing is cached or stored in these getters, so every read performs a new lookup, and two reads
 * can return different text if GetString's result for that key changes in between. Every key
 * literal is spelled exactly like the property that passes it. The properties share no state, can
 * be read in any order, and are reached as Local.PropertyName without creating an instance.
 */
namespace QualaTix
{
  public partial class Local
  {
    /// <summary>
    /// The key is a string literal, not derived from the property. Renaming this property leaves
    /// the key "TimeResponsePrefV_CountsPerSecSquared" unchanged, while editing only the literal
    /// makes the property fetch a different entry, so name and literal must be changed together to
    /// keep the convention.
    /// </summary>
    public static string TimeResponsePrefV_CountsPerSecSquared { get { return GetString("TimeResponsePrefV_CountsPerSecSquared"); } }

    /// <summary>
    /// Property order carries no meaning: keys are not grouped or sorted here, and each getter
    /// works independently of the ones around it, so properties can be added or moved without
    /// affecting the others.
    /// </summary>
    public static string FlowControl { get { return GetString("FlowControl"); } }

    public static string SinCosStatus { get { return GetString("SinCosStatus"); } }

    /// <summary>
    /// The digits are part of the key itself. Seg_16 looks up the literal "Seg_16", and no index or
    /// number is computed, so it is related to Seg_4 further down only by spelling.
    /// </summary>
    public static string Seg_16 { get { return GetString("Seg_16"); } }

    public static string FloatingMotions_JOG { get { return GetString("FloatingMotions_JOG"); } }

    public static string HallsAdjust_PerformHallsAdjustmentProcess { get { return GetString("HallsAdjust_PerformHallsAdjustmentProcess"); } }

    /// <summary>
    /// The 17 is fixed text inside the literal, not a lookup by number, so each numbered variant
    /// needs its own property with its own key.
    /// </summary>
    public static string DOutMode_Reserved17 { get { return GetString("DOutMode_Reserved17"); } }

    public static string CurrentPositionReading { get { return GetString("CurrentPositionReading"); } }

    public static string PerformHoming { get { return GetString("PerformHoming"); } }

    public static string InvalidCosOffset { get { return GetString("InvalidCosOffset"); } }

    /// <summary>
    /// Whatever values this message mentions live only in the looked-up text. The getter checks
    /// nothing and passes no arguments, so the caller alone decides when the message applies.
    /// </summary>
    public static string ESCSubindexMustBe12Or4 { get { return GetString("ESCSubindexMustBe12Or4"); } }

    public static string FwIdentityView_ProductType { get { return GetString("FwIdentityView_ProductType"); } }

    public static string LineNotInsideTaskOrFuncError { get { return GetString("LineNotInsideTaskOrFuncError"); } }

    /// <summary>
    /// The getter hands GetString only the key. If the returned message is meant to include a limit
    /// or count, the caller has to insert it after the lookup.
    /// </summary>
    public static string MaxInLocalArgsAllowedError { get { return GetString("MaxInLocalArgsAllowedError"); } }

    /// <summary>
    /// The part before the first underscore is just part of the key. The lookup does not split on
    /// underscores or group keys by prefix, so "GraphicViewerControl_FailedUploadingRecordingData"
    /// is passed whole.
    /// </summary>
    public static string GraphicViewerControl_FailedUploadingRecordingData { get { return GetString("GraphicViewerControl_FailedUploadingRecordingData"); } }

    public static string RecordedParameters { get { return GetString("RecordedParameters"); } }

    /// <summary>
    /// This getter holds no execution state of its own. It returns the same looked-up text whenever
    /// it is read, and the caller chooses when that state applies.
    /// </summary>
    public static string DCControl_SchemeExecTimeNotExecuted { get { return GetString("DCControl_SchemeExecTimeNotExecuted"); } }

    public static string InternalError_ResetChart { get { return GetString("InternalError_ResetChart"); } }

    public static string PWMLimitation { get { return GetString("PWMLimitation"); } }

    public static string FloatingSupport_SystemDescription { get { return GetString("FloatingSupport_SystemDescription"); } }

    /// <summary>
    /// Tooltip keys in this class use several spellings (TT, Tip, ToolTip, Tooltip, and ToolTip as
    /// a prefix). None of them is interpreted by the getter, so the exact spelling in each literal
    /// is the key that is looked up.
    /// </summary>
    public static string OscilloscopeVectorUnitsTT { get { return GetString("OscilloscopeVectorUnitsTT"); } }

    public static string RemoteCANInquireDesc { get { return GetString("RemoteCANInquireDesc"); } }

    public static string ApplyBuiltIn_ToolTip { get { return GetString("ApplyBuiltIn_ToolTip"); } }

    public static string ConnectedRemoteUnits { get { return GetString("ConnectedRemoteUnits"); } }

    /// <summary>
    /// Since each read performs a lookup, a tab header that reads this property once keeps that
    /// text until the property is read again.
    /// </summary>
    public static string Tab_Configuration { get { return GetString("Tab_Configuration"); } }

    public static string NoCommut { get { return GetString("NoCommut"); } }

    public static string FloatingIOsFuncs_RedEntries { get { return GetString("FloatingIOsFuncs_RedEntries"); } }

    public static string VirtualEncoderValue { get { return GetString("VirtualEncoderValue"); } }

    public static string StepCommand_Amplitude { get { return GetString("StepCommand_Amplitude"); } }

    public static string UnknownMode { get { return GetString("UnknownMode"); } }

    public static string TimeResponsePrefV_EPPIterationsTooltip { get { return GetString("TimeResponsePrefV_EPPIterationsTooltip"); } }

    public static string EventControl_EventOnTT { get { return GetString("EventControl_EventOnTT"); } }

    /// <summary>
    /// The getter returns a plain string and carries no severity. Any icon, colour or dialog type
    /// for this warning is chosen by the code that displays it.
    /// </summary>
    public static string UIValidator_TuneWarning { get { return GetString("UIValidator_TuneWarning"); } }

    public static string ForwardPosLimitToolTip { get { return GetString("ForwardPosLimitToolTip"); } }

    public static string LockControl_ZeroCounter { get { return GetString("LockControl_ZeroCounter"); } }

    public static string Tooltip_MaxControllerValue { get { return GetString("Tooltip_MaxControllerValue"); } }

    public static string RedLedTT { get { return GetString("RedLedTT"); } }

    public static string DCControl_EraseDrawControl { get { return GetString("DCControl_EraseDrawControl"); } }

    public static string SegSetPositions_ToolTip { get { return GetString("SegSetPositions_ToolTip"); } }

    /// <summary>
    /// Only the text is produced here. Asking for confirmation and acting on the answer happen
    /// wherever the returned string is used, not in this getter.
    /// </summary>
    public static string ListManager_RemoveConfirmation { get { return GetString("ListManager_RemoveConfirmation"); } }

    public static string AutoTuneWindow_QualityHigh { get { return GetString("AutoTuneWindow_QualityHigh"); } }

    public static string AlgName_UserMode { get { return GetString("AlgName_UserMode"); } }

    public static string MotorTempWarn { get { return GetString("MotorTempWarn"); } }

    public static string ALS_AdvancedView_ImproveDesignFor { get { return GetString("ALS_AdvancedView_ImproveDesignFor"); } }

    public static string IdeControl_NewProjectOpenedNeedCompilation { get { return GetString("IdeControl_NewProjectOpenedNeedCompilation"); } }

    public static string Riders { get { return GetString("Riders"); } }

    public static string ModalDesignParams_ActiveSet { get { return GetString("ModalDesignParams_ActiveSet"); } }

    public static string ApplyAllTip { get { return GetString("ApplyAllTip"); } }

    public static string SignalMonitoring { get { return GetString("SignalMonitoring"); } }

    /// <summary>
    /// A property named Continue is legal because C# keywords are lowercase (continue), and this
    /// identifier is capitalized. The literal "Continue" is passed unchanged.
    /// </summary>
    public static string Continue { get { return GetString("Continue"); } }

    public static string Info { get { return GetString("Info"); } }

    public static string SpecialUserMode { get { return GetString("SpecialUserMode"); } }

    public static string Error_MinDwell { get { return GetString("Error_MinDwell"); } }

    public static string LoadFromController { get { return GetString("LoadFromController"); } }

    public static string Status_FaultyFPGA_Long { get { return GetString("Status_FaultyFPGA_Long"); } }

    public static string ExternalAnalogCommandDrive { get { return GetString("ExternalAnalogCommandDrive"); } }

    public static string ModelUploadDownload_NoDelayComponent { get { return GetString("ModelUploadDownload_NoDelayComponent"); } }

    public static string CiInfo_Confirm_DisableMotor { get { return GetString("CiInfo_Confirm_DisableMotor"); } }

    public static string ToolTip_MinStepMotion { get { return GetString("ToolTip_MinStepMotion"); } }

    public static string FilterName_LDLG2FP { get { return GetString("FilterName_LDLG2FP"); } }

    public static string AutoPhasing_LearnToolTip { get { return GetString("AutoPhasing_LearnToolTip"); } }

    public static string IntoConFltSnapVal9 { get { return GetString("IntoConFltSnapVal9"); } }

    public static string Ident_NoForceSensor { get { return GetString("Ident_NoForceSensor"); } }

    public static string InvalidAmpThresholdHigh { get { return GetString("InvalidAmpThresholdHigh"); } }

    public static string FloatingAux_AuxVel { get { return GetString("FloatingAux_AuxVel"); } }

    public static string IdeControl_CompileAndDownload { get { return GetString("IdeControl_CompileAndDownload"); } }

    public static string LoadConfigToolTip { get { return GetString("LoadConfigToolTip"); } }

    public static string CurrentCommand_Type { get { return GetString("CurrentCommand_Type"); } }

    public static string SetupView_JitterMeasureDuration { get { return GetString("SetupView_JitterMeasureDuration"); } }

    public static string DCStoDCC_LinkMustHaveSource { get { return GetString("DCStoDCC_LinkMustHaveSource"); } }

    public static string MultiLineDefineError { get { return GetString("MultiLineDefineError"); } }

    public static string Direction_NotInverted { get { return GetString("Direction_NotInverted"); } }

    public static string ConfigureMaxSpeedLimitation { get { return GetString("ConfigureMaxSpeedLimitation"); } }

    public static string UnsupportedTriggerParameterError { get { return GetString("UnsupportedTriggerParameterError"); } }

    public static string TrajectoryButtons_File { get { return GetString("TrajectoryButtons_File"); } }

    /// <summary>
    /// This is distinct from ApplyAllTip above. The prefixed literal is a separate key, so the two
    /// properties can return different text, and changing one entry does not affect the other.
    /// </summary>
    public static string UPSnapshotControl_ApplyAllTip { get { return GetString("UPSnapshotControl_ApplyAllTip"); } }

    public static string Tools_User_ActiveOn { get { return GetString("Tools_User_ActiveOn"); } }

    public static string ALS_TuneQualityReport_Bad { get { return GetString("ALS_TuneQualityReport_Bad"); } }

    public static string ParametersCopy_ConfirmCancel { get { return GetString("ParametersCopy_ConfirmCancel"); } }

    public static string Error_MaximalIterationsReached { get { return GetString("Error_MaximalIterationsReached"); } }

    public static string LoggerGap { get { return GetString("LoggerGap"); } }

    public static string PlantForUPMode { get { return GetString("PlantForUPMode"); } }

    public static string ALS_ExpertView_Relative { get { return GetString("ALS_ExpertView_Relative"); } }

    public static string MoveButtonsView_BackRep { get { return GetString("MoveButtonsView_BackRep"); } }

    public static string ConvertFromG_Set { get { return GetString("ConvertFromG_Set"); } }

    public static string IdentDataTemplates_TransferFunctionType { get { return GetString("IdentDataTemplates_TransferFunctionType"); } }

    public static string HomingStep_WaitUserParam { get { return GetString("HomingStep_WaitUserParam"); } }

    public static string ALS_TuneQualityReport_ShowHelp { get { return GetString("ALS_TuneQualityReport_ShowHelp"); } }

    public static string ComboBoxItem_Unknown { get { return GetString("ComboBoxItem_Unknown"); } }

    public static string IdeControl_BreakPointsDuringDebug { get { return GetString("IdeControl_BreakPointsDuringDebug"); } }

    public static string HardwareOutputWarning { get { return GetString("HardwareOutputWarning"); } }

    public static string StallConfigurationTT { get { return GetString("StallConfigurationTT"); } }

    public static string OpenCynevexNewsPage { get { return GetString("OpenCynevexNewsPage"); } }

    /// <summary>
    /// Returns only label text; no date value is read or formatted by this getter.
    /// </summary>
    public static string Info_Date { get { return GetString("Info_Date"); } }

    public static string ForceDisableCommand { get { return GetString("ForceDisableCommand"); } }

    public static string SwitchStatementsLimitError { get { return GetString("SwitchStatementsLimitError"); } }

    public static string Text_InsertValue { get { return GetString("Text_InsertValue"); } }

    public static string TorqueCompensation { get { return GetString("TorqueCompensation"); } }

    public static string SinDesc { get { return GetString("SinDesc"); } }

    public static string IDEStatuses_SelectStartingPoint { get { return GetString("IDEStatuses_SelectStartingPoint"); } }

    public static string EventControl_Gap { get { return GetString("EventControl_Gap"); } }

    public static string Joystick_Vel_DirectModeDescription { get { return GetString("Joystick_Vel_DirectModeDescription"); } }

    /// <summary>
    /// C# identifiers cannot start with a digit, but the Seg_ prefix lets "3dArc" sit mid-name, so
    /// the property name and its literal stay identical.
    /// </summary>
    public static string Seg_3dArc_InvalidAdditionalCircles { get { return GetString("Seg_3dArc_InvalidAdditionalCircles"); } }

    public static string UPConfigView_IntoProgSnapSrc4 { get { return GetString("UPConfigView_IntoProgSnapSrc4"); } }

    public static string RemoteFPGA_RemoteControllerActuals { get { return GetString("RemoteFPGA_RemoteControllerActuals"); } }

    public static string DesignMain_InvalidParameter { get { return GetString("DesignMain_InvalidParameter"); } }

    public static string MotorOffTip { get { return GetString("MotorOffTip"); } }

    public static string CncView_SegmentAxes { get { return GetString("CncView_SegmentAxes"); } }

    public static string FPGA_AGD1XX_StatusTT { get { return GetString("FPGA_AGD1XX_StatusTT"); } }

    public static string Seg_VectorParams_IndexExceedsMax { get { return GetString("Seg_VectorParams_IndexExceedsMax"); } }

    public static string Direction_EncoderDirection { get { return GetString("Direction_EncoderDirection"); } }

    public static string DCControl_Scheme { get { return GetString("DCControl_Scheme"); } }

    public static string LockControl_MainPositionLockSource { get { return GetString("LockControl_MainPositionLockSource"); } }

    public static string ErrorDownloadingECFPGA { get { return GetString("ErrorDownloadingECFPGA"); } }

    public static string AsciiCastUsage { get { return GetString("AsciiCastUsage"); } }

    public static string SignalConfigV_Meas { get { return GetString("SignalConfigV_Meas"); } }

    public static string ConfigView_ForceControlModeNotSupported { get { return GetString("ConfigView_ForceControlModeNotSupported"); } }

    public static string LostPackets { get { return GetString("LostPackets"); } }

    public static string PropertiesBlockDialogWindow_HidePage { get { return GetString("PropertiesBlockDialogWindow_HidePage"); } }

    public static string DynamicBrakeToolTip { get { return GetString("DynamicBrakeToolTip"); } }

    public static string DInMode_FaultControlledStop { get { return GetString("DInMode_FaultControlledStop"); } }

    public static string ALS_AdvancedView_FastSearch { get { return GetString("ALS_AdvancedView_FastSearch"); } }

    public static string Description_ByPulseDirection { get { return GetString("Description_ByPulseDirection"); } }

    public static string Test_InitialState { get { return GetString("Test_InitialState"); } }

    public static string Confirm_ClearAllWizardData { get { return GetString("Confirm_ClearAllWizardData"); } }

    public static string InvalidEventTypeError { get { return GetString("InvalidEventTypeError"); } }

    public static string ControlPerformance { get { return GetString("ControlPerformance"); } }

    public static string Info_UPData { get { return GetString("Info_UPData"); } }

    public static string AutoTune_NotConverged { get { return GetString("AutoTune_NotConverged"); } }

    /// <summary>
    /// The "10ms" in the key is fixed spelling. Nothing here measures settling time or compares it
    /// with a threshold, so the caller decides when this message applies.
    /// </summary>
    public static string SettlingTimeExceed10ms { get { return GetString("SettlingTimeExceed10ms"); } }

    public static string GlobalSetup_ReadFromController { get { return GetString("GlobalSetup_ReadFromController"); } }

    public static string CurrentTuning_CalculatePIToolTip { get { return GetString("CurrentTuning_CalculatePIToolTip"); } }

    public static string BINtoController_ErrorStartingExclusiveComms { get { return GetString("BINtoController_ErrorStartingExclusiveComms"); } }

    public static string CommandAmplitude { get { return GetString("CommandAmplitude"); } }

    public static string AbsoluteEnDat22 { get { return GetString("AbsoluteEnDat22"); } }

    public static string Description_OptimalSettlingByInTarget { get { return GetString("Description_OptimalSettlingByInTarget"); } }

    public static string HWInfoHandler_MismatchError { get { return GetString("HWInfoHandler_MismatchError"); } }

    public static string CodeCleaner_InvalidControlFlow { get { return GetString("CodeCleaner_InvalidControlFlow"); } }

    public static string Gear { get { return GetString("Gear"); } }

    public static string SwitchToModeToolTip { get { return GetString("SwitchToModeToolTip"); } }

    public static string ProjectFileHandler_UnrecognizedFileType { get { return GetString("ProjectFileHandler_UnrecognizedFileType"); } }

    public static string LockSource_Input { get { return GetString("LockSource_Input"); } }

    public static string AddToChartTT { get { return GetString("AddToChartTT"); } }

    public static string UpToFourPlants { get { return GetString("UpToFourPlants"); } }

    public static string DCControl_DuplicatedSignalsIndex { get { return GetString("DCControl_DuplicatedSignalsIndex"); } }

    public static string ParametersSummary_IOsWarn { get { return GetString("ParametersSummary_IOsWarn"); } }

    public static string NavigationShortcuts { get { return GetString("NavigationShortcuts"); } }

    public static string Overshoot { get { return GetString("Overshoot"); } }

    /// <summary>
    /// The Error_ prefix means nothing special to the lookup. Error texts go through the same
    /// single GetString call as labels and tooltips.
    /// </summary>
    public static string Error_FailedParsingReply { get { return GetString("Error_FailedParsingReply"); } }

    public static string Seg_VectorParams_DecelInvalid { get { return GetString("Seg_VectorParams_DecelInvalid"); } }

    public static string IDEStatuses_HaltAllTip { get { return GetString("IDEStatuses_HaltAllTip"); } }

    public static string MaxAllowedMotion { get { return GetString("MaxAllowedMotion"); } }

    public static string StaticAllocationInUseError { get { return GetString("StaticAllocationInUseError"); } }

    /// <summary>
    /// Each read of Local.Timeout calls GetString again rather than reusing an earlier result. A
    /// caller that holds the returned string keeps the old text after any later change in what
    /// GetString returns for this key.
    /// </summary>
    public static string Timeout { get { return GetString("Timeout"); } }

    public static string IdeControl_Redo { get { return GetString("IdeControl_Redo"); } }

    public static string TBOX_ScKeyUp_ShortcutKeyTT { get { return GetString("TBOX_ScKeyUp_ShortcutKeyTT"); } }

    public static string CurrentControl { get { return GetString("CurrentControl"); } }

    public static string AdditionalFilesCreated { get { return GetString("AdditionalFilesCreated"); } }

    public static string SortBy { get { return GetString("SortBy"); } }

    public static string GantryParamsToolTip { get { return GetString("GantryParamsToolTip"); } }

    public static string Go1Rep { get { return GetString("Go1Rep"); } }

    public static string AuxEncoderCalibration { get { return GetString("AuxEncoderCalibration"); } }

    public static string ApplyAllCanceled { get { return GetString("ApplyAllCanceled"); } }

    public static string EventControl_LockSrc_3 { get { return GetString("EventControl_LockSrc_3"); } }

    public static string Status_Paused { get { return GetString("Status_Paused"); } }

    public static string FindWnd_Error { get { return GetString("FindWnd_Error"); } }

    public static string MoveParams_RelDistanceTip { get { return GetString("MoveParams_RelDistanceTip"); } }

    public static string ModelUploadDownload_InvalidLowPoles { get { return GetString("ModelUploadDownload_InvalidLowPoles"); } }

    public static string AccelDecelToolTip { get { return GetString("AccelDecelToolTip"); } }

    public static string AxisSetup_DecimalDigits { get { return GetString("AxisSetup_DecimalDigits"); } }

    public static string Error_ValidationFailed { get { return GetString("Error_ValidationFailed"); } }

    public static string ParametersDownload_SelectiveDownload { get { return GetString("ParametersDownload_SelectiveDownload"); } }

    public static string Statuses_TimeUntilAutoTuneUpdate { get { return GetString("Statuses_TimeUntilAutoTuneUpdate"); } }

    public static string IdeControl_LowLevelCodeFileMissing { get { return GetString("IdeControl_LowLevelCodeFileMissing"); } }

    /// <summary>
    /// Here the tooltip marker is a prefix rather than a suffix, and the getter sends
    /// "ToolTip_AutoPhasingStatus" unchanged, the same way as every other key.
    /// </summary>
    public static string ToolTip_AutoPhasingStatus { get { return GetString("ToolTip_AutoPhasingStatus"); } }

    public static string Info_DIPSwitches { get { return GetString("Info_DIPSwitches"); } }

    public static string DCControl_BackgroundModeNotSupported { get { return GetString("DCControl_BackgroundModeNotSupported"); } }

    public static string PtpMotionView_AccelFactor { get { return GetString("PtpMotionView_AccelFactor"); } }

    public static string ExpDesc { get { return GetString("ExpDesc"); } }

    public static string MotionView_DuringAccel { get { return GetString("MotionView_DuringAccel"); } }

    public static string Skip { get { return GetString("Skip"); } }

    public static string DCStatusLed_WrongConfigForDCC_Tooltip { get { return GetString("DCStatusLed_WrongConfigForDCC_Tooltip"); } }

    public static string EasyDataRecView_ItemsToRecCNC { get { return GetString("EasyDataRecView_ItemsToRecCNC"); } }

    public static string Anomaly_Recording { get { return GetString("Anomaly_Recording"); } }

    public static string DesignMain_FailedParsingFilterParameter { get { return GetString("DesignMain_FailedParsingFilterParameter"); } }

    /// <summary>
    /// This pairs with Status_FaultyFPGA_Long. The Long and Short variants are two independent
    /// keys, so a caller choosing between them gets each from its own lookup, and nothing here
    /// keeps their wording in step.
    /// </summary>
    public static string Status_FaultyFPGA_Short { get { return GetString("Status_FaultyFPGA_Short"); } }

    public static string DisableForceCommand { get { return GetString("DisableForceCommand"); } }

    public static string DCControl_NumberOfMemories { get { return GetString("DCControl_NumberOfMemories"); } }

    public static string ControllerAddress { get { return GetString("ControllerAddress"); } }

    public static string Content_UseFourthControlSet { get { return GetString("Content_UseFourthControlSet"); } }

    public static string MoveParams_TrackingModeTip { get { return GetString("MoveParams_TrackingModeTip"); } }

    public static string CncView_EncRatio { get { return GetString("CncView_EncRatio"); } }

    public static string ContextMenuHandler_PerformCPS_Zoomed { get { return GetString("ContextMenuHandler_PerformCPS_Zoomed"); } }

    /// <summary>
    /// A key may contain several underscores. "DataLogger_Error_InvalidIP" is still one flat key
    /// passed as a single string, not a nested path.
    /// </summary>
    public static string DataLogger_Error_InvalidIP { get { return GetString("DataLogger_Error_InvalidIP"); } }

    public static string ShowingLatestManualPage { get { return GetString("ShowingLatestManualPage"); } }

    public static string Scaling { get { return GetString("Scaling"); } }

    /// <summary>
    /// Looked up exactly as the literal "OR". The getter performs no case change, so a differently
    /// cased spelling would be a different key.
    /// </summary>
    public static string OR { get { return GetString("OR"); } }

    public static string Error_InvalidSetup { get { return GetString("Error_InvalidSetup"); } }

    public static string DiscreteOutputs { get { return GetString("DiscreteOutputs"); } }

    public static string MessageHandler_SingleEncAux { get { return GetString("MessageHandler_SingleEncAux"); } }

    public static string ConfigView_ErrorDownloadingLoggerParameters { get { return GetString("ConfigView_ErrorDownloadingLoggerParameters"); } }

    public static string Learn_NoiseRejectionToolTip { get { return GetString("Learn_NoiseRejectionToolTip"); } }

    public static string NewTestDlg_Create { get { return GetString("NewTestDlg_Create"); } }

    public static string RegenerationWarning { get { return GetString("RegenerationWarning"); } }

    public static string ParamsDataContainer_ExceedsMaxParams { get { return GetString("ParamsDataContainer_ExceedsMaxParams"); } }

    public static string DCControl_New { get { return GetString("DCControl_New"); } }

    public static string SlowApproach_NewSpeedToolTip { get { return GetString("SlowApproach_NewSpeedToolTip"); } }

    public static string SplineBufferView_ParabolicSpline { get { return GetString("SplineBufferView_ParabolicSpline"); } }

    public static string Tools_User_CopyToolTip { get { return GetString("Tools_User_CopyToolTip"); } }

    public static string NoErrorMap { get { return GetString("NoErrorMap"); } }

    public static string Seg_4 { get { return GetString("Seg_4"); } }

    public static string DataRecVectorView_VectorColor { get { return GetString("DataRecVectorView_VectorColor"); } }

    public static string ForceCommandSource { get { return GetString("ForceCommandSource"); } }

    public static string ConfigCommunication_MicroUSBBaudrateTT { get { return GetString("ConfigCommunication_MicroUSBBaudrateTT"); } }

    public static string CiRemoteSignalsNote { get { return GetString("CiRemoteSignalsNote"); } }

    public static string ControlParameters_AutoTuneToolTip { get { return GetString("ControlParameters_AutoTuneToolTip"); } }

    public static string ErrorGettingDynamicValue { get { return GetString("ErrorGettingDynamicValue"); } }

    public static string DCControl_NoSchemesToCompile { get { return GetString("DCControl_NoSchemesToCompile"); } }

    public static string ChartVectors { get { return GetString("ChartVectors"); } }

    /// <summary>
    /// This property's own code contains no error handling and no throw. It returns GetString's
    /// result for the key directly, so whatever GetString does with an unknown key is what callers
    /// see.
    /// </summary>
    public static string OpenConnectionFailed { get { return GetString("OpenConnectionFailed"); } }

    public static string TriggerDataV_AppendRecordedData { get { return GetString("TriggerDataV_AppendRecordedData"); } }

    public static string AnalysisBase_UnrecognizedOperation { get { return GetString("AnalysisBase_UnrecognizedOperation"); } }

    public static string CiInfo_Status_UpdateDisabled { get { return GetString("CiInfo_Status_UpdateDisabled"); } }

    public static string NoUserProgramRunning { get { return GetString("NoUserProgramRunning"); } }

    public static string Status_ControllerNotConnected { get { return GetString("Status_ControllerNotConnected"); } }

    public static string AddMessagesToNotificationsTT { get { return GetString("AddMessagesToNotificationsTT"); } }

    public static string DesignMain_AttemptingToConnect { get { return GetString("DesignMain_AttemptingToConnect"); } }

    public static string TimeResponsePrefV_ExtendTime { get { return GetString("TimeResponsePrefV_ExtendTime"); } }

    /// <summary>
    /// Unit labels are looked up like any other text, so this unit name can differ between
    /// languages. No unit conversion happens in this property.
    /// </summary>
    public static string Watts { get { return GetString("Watts"); } }

    public static string DCControl_NumberOfBlocks { get { return GetString("DCControl_NumberOfBlocks"); } }

    public static string TestMode5 { get { return GetString("TestMode5"); } }

    public static string MessageHandler_AutoTuneOff { get { return GetString("MessageHandler_AutoTuneOff"); } }

    public static string ErrorUpdatingAFRFile { get { return GetString("ErrorUpdatingAFRFile"); } }

    /// <summary>
    /// Long keys are passed whole: the getter has no length limit or truncation, and the literal is
    /// the only place the key is spelled.
    /// </summary>
    public static string ModelUseVM_UnableToCalculatePhysicalProperties { get { return GetString("ModelUseVM_UnableToCalculatePhysicalProperties"); } }

    public static string ControlParameters_VelIntegralLimitToolTip { get { return GetString("ControlParameters_VelIntegralLimitToolTip"); } }

    public static string TorqueCompModeTT { get { return GetString("TorqueCompModeTT"); } }

    public static string AxisMotion_RelDistToolTip { get { return GetString("AxisMotion_RelDistToolTip"); } }

    public static string CncView_AllMembers { get { return GetString("CncView_AllMembers"); } }

    public static string FrequencyRange2 { get { return GetString("FrequencyRange2"); } }

    public static string SFilterSpecialArea_FilterParameters { get { return GetString("SFilterSpecialArea_FilterParameters"); } }

    public static string AutoTuneWindow_SingleStep { get { return GetString("AutoTuneWindow_SingleStep"); } }

    /// <summary>
    /// Success and failure texts use separate keys with their own properties. This one only ever
    /// returns the lookup result for its _Success key.
    /// </summary>
    public static string ALS_ViewModel_CalculateCurrentCost_Success { get { return GetString("ALS_ViewModel_CalculateCurrentCost_Success"); } }

    public static string TerminalResistance { get { return GetString("TerminalResistance"); } }

    public static string HeaderLabel_NoPD { get { return GetString("HeaderLabel_NoPD"); } }

    public static string TrajectoryButtons_CreateUserProgTip { get { return GetString("TrajectoryButtons_CreateUserProgTip"); } }

    public static string DualStuckVelocity { get { return GetString("DualStuckVelocity"); } }

    public static string PanelWindow_CloseHelpButton { get { return GetString("PanelWindow_CloseHelpButton"); } }

    public static string GlobalSetup_Ref2 { get { return GetString("GlobalSetup_Ref2"); } }

    /// <summary>
    /// The literal keeps the mixed case of "IncrementalAqB" exactly as written, and the getter
    /// passes it through without changing case.
    /// </summary>
    public static string CBOX_EncType_IncrementalAqB { get { return GetString("CBOX_EncType_IncrementalAqB"); } }

    public static string Feedback_ErrMap_FailedLoadingFile { get { return GetString("Feedback_ErrMap_FailedLoadingFile"); } }

    public static string ValueStatSetup_DecimalDigits { get { return GetString("ValueStatSetup_DecimalDigits"); } }

    public static string CurrentInstabilityDetection { get { return GetString("CurrentInstabilityDetection"); } }

    public static string ModelUseV_ReadFromControllerTooltip { get { return GetString("ModelUseV_ReadFromControllerTooltip"); } }

    public static string ParametersUpload_ForSimulationOnly { get { return GetString("ParametersUpload_ForSimulationOnly"); } }

    public static string NotificationsWindowShortcuts { get { return GetString("NotificationsWindowShortcuts"); } }

    public static string HeaderLabel_InSettling { get { return GetString("HeaderLabel_InSettling"); } }

    /// <summary>
    /// The offending value is not part of the lookup. Only the fixed key is sent, so the returned
    /// text is the same for every value that leads a caller to show it.
    /// </summary>
    public static string Seg_Wait_InvalidValue { get { return GetString("Seg_Wait_InvalidValue"); } }

    public static string MembersListMissingPrimeAxis { get { return GetString("MembersListMissingPrimeAxis"); } }

    public static string ALS_ExpertView_Type { get { return GetString("ALS_ExpertView_Type"); } }

    public static string HeaderLabel_LinearSeg { get { return GetString("HeaderLabel_LinearSeg"); } }

    public static string ControlParameters_PID { get { return GetString("ControlParameters_PID"); } }

    public static string CNC_NotMemberError { get { return GetString("CNC_NotMemberError"); } }

    public static string RemoteFPGA_ForExpertUseOnly { get { return GetString("RemoteFPGA_ForExpertUseOnly"); } }

    public static string Connecting { get { return GetString("Connecting"); } }

    public static string NoCompensation { get { return GetString("NoCompensation"); } }

    public static string ConfigFeedbackTamagawa_EncAbsWDataToolTip { get { return GetString("ConfigFeedbackTamagawa_EncAbsWDataToolTip"); } }

    public static string Encoder_MainEncoder { get { return GetString("Encoder_MainEncoder"); } }

    /// <summary>
    /// Report texts are read the same way as on-screen labels. A report written after a change in
    /// GetString's result uses the text current at the time of writing.
    /// </summary>
    public static string ReportWriter_RecordedParametersForPerformanceAnalysis { get { return GetString("ReportWriter_RecordedParametersForPerformanceAnalysis"); } }

    public static string ParameterAcceptsOnlyConstantsError { get { return GetString("ParameterAcceptsOnlyConstantsError"); } }

    /// <summary>
    /// A new text is added by declaring another getter in this same form, with a literal identical
    /// to its property name, so the one-key-per-property convention used throughout stays intact.
    /// </summary>
    public static string FreqOfMaxNoiseQuality { get { return GetString("FreqOfMaxNoiseQuality"); } }
  }
}
