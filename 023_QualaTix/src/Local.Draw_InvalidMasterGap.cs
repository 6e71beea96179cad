/*
 * Exposes user-interface texts as read-only static string properties on Local. Each property
 * passes GetString a string literal spelled exactly like the property's own name. No value is
 * stored: every read calls GetString again, so the text returned is whatever GetString yields at
 * that moment, not at type load. Callers read them as Local.Resume or Local.Grid without creating
 * an instance. The properties do not depend on each other, and none touches shared state beyond
 * what GetString itself does.
 */
using System;
using System.Resources;

namespace QualaTix
{
    public partial class Local
    {
        /// <summary>
        /// Every property below follows this pattern: the getter body is the single call
        /// GetString(key), where key is a literal equal to the property name. For example, reading
        /// Local.Draw_InvalidMasterGap passes "Draw_InvalidMasterGap" and returns the result
        /// unchanged. The compiler does not link the two spellings. Renaming a property without
        /// editing its literal, or the reverse, still builds but sends a different key, so both
        /// must be edited together.
        /// </summary>
        public static string Draw_InvalidMasterGap => GetString("Draw_InvalidMasterGap");
        /// <summary>
        /// Expression-bodied properties are evaluated on every access. A caller that stores
        /// OutputsTableMismatch in a field or a control keeps the text from the moment of that
        /// read. Only reading the property again picks up a new result from GetString.
        /// </summary>
        public static string OutputsTableMismatch => GetString("OutputsTableMismatch");
        public static string AutoTuneIterations => GetString("AutoTuneIterations");
        /// <summary>
        /// Suffixes such as BL are kept verbatim in the literal. The getter does no trimming,
        /// splitting or case folding before calling GetString.
        /// </summary>
        public static string MotorTypeStepperClosedLoopBL => GetString("MotorTypeStepperClosedLoopBL");
        public static string ConfigCommunication_BaseAddress => GetString("ConfigCommunication_BaseAddress");
        /// <summary>
        /// Short names such as InvalidType are lookups of their own, unrelated to prefixed ones
        /// like ParamsCtrl_InvalidParameter. This getter does not fall back from one key to
        /// another; it asks for exactly one literal and returns what comes back.
        /// </summary>
        public static string InvalidType => GetString("InvalidType");
        public static string JerkSetupWnd_Title => GetString("JerkSetupWnd_Title");
        public static string SlowApproach_SlowApproach => GetString("SlowApproach_SlowApproach");
        public static string StartProcessingProject => GetString("StartProcessingProject");
        public static string UPError => GetString("UPError");
        public static string ProjectFileHandler_FailedSavingProjectFile => GetString("ProjectFileHandler_FailedSavingProjectFile");
        public static string Menu_RemoveAllSteps => GetString("Menu_RemoveAllSteps");
        public static string Ident_ExcelError => GetString("Ident_ExcelError");
        public static string Tab_MotorLearn => GetString("Tab_MotorLearn");
        /// <summary>
        /// The trailing digit is part of the key. This property and any similarly named siblings
        /// with other numbers each make their own independent lookup, and nothing here builds a key
        /// from a number at run time.
        /// </summary>
        public static string EasyDataRecView_FIFOPosStatus7 => GetString("EasyDataRecView_FIFOPosStatus7");
        public static string InfoTT => GetString("InfoTT");
        public static string NotNaturalInterpolation => GetString("NotNaturalInterpolation");
        public static string Resume => GetString("Resume");
        public static string Info_DIPSwitch7Support => GetString("Info_DIPSwitch7Support");
        /// <summary>
        /// The getter only returns text; it shows no prompt and asks nothing. Any dialog, button
        /// choice or handling of the user's answer belongs to the caller that reads this property.
        /// </summary>
        public static string EditorContainer_SaveChangesPrompt => GetString("EditorContainer_SaveChangesPrompt");
        public static string ExpertMode => GetString("ExpertMode");
        public static string LabelFormat => GetString("LabelFormat");
        public static string VectorMotion_MotionStatusTip => GetString("VectorMotion_MotionStatusTip");
        public static string ConfigFeedbackTamagawa_EncAbsRDataToolTip => GetString("ConfigFeedbackTamagawa_EncAbsRDataToolTip");
        public static string Error_ReadingMaxVel => GetString("Error_ReadingMaxVel");
        public static string Tab_TuningStr => GetString("Tab_TuningStr");
        public static string DrawWatchWnd_BlockName => GetString("DrawWatchWnd_BlockName");
        public static string UsageInstructions => GetString("UsageInstructions");
        public static string AutoPhasing_Mode1 => GetString("AutoPhasing_Mode1");
        /// <summary>
        /// A class cannot declare two properties with the same name, and every literal here equals
        /// its property's name. As a result, no two properties in this file ask GetString for the
        /// same key, even when names look alike.
        /// </summary>
        public static string GetAutomationData_LowRequiredOutputAmplitude => GetString("GetAutomationData_LowRequiredOutputAmplitude");
        public static string ConnectionInformation => GetString("ConnectionInformation");
        public static string CNC_InvalidSegment => GetString("CNC_InvalidSegment");
        public static string BitStatSetup_OffColor => GetString("BitStatSetup_OffColor");
        public static string ECAM_Master_InitialPositionDetailTip => GetString("ECAM_Master_InitialPositionDetailTip");
        public static string ConstVelView_SingleMotionTimeout => GetString("ConstVelView_SingleMotionTimeout");
        public static string AmpMonType1 => GetString("AmpMonType1");
        public static string RepeatingTuningProcess => GetString("RepeatingTuningProcess");
        /// <summary>
        /// Properties here have only a getter, so code can read or bind to them but cannot assign a
        /// text. Changing what appears means changing what GetString returns for the key, not this
        /// file.
        /// </summary>
        public static string SnapshotNameWnd_OK => GetString("SnapshotNameWnd_OK");
        public static string GantryMain_GantryOffsetNote => GetString("GantryMain_GantryOffsetNote");
        public static string FailedReadingControllerStateError => GetString("FailedReadingControllerStateError");
        public static string MotionsEndedState_AxisError => GetString("MotionsEndedState_AxisError");
        public static string MoveParams_Target2Tip => GetString("MoveParams_Target2Tip");
        public static string ModeSwitching_PositionThresholdToSwitchToolTip => GetString("ModeSwitching_PositionThresholdToSwitchToolTip");
        public static string WatchWindow_InvalidArrayIndex => GetString("WatchWindow_InvalidArrayIndex");
        public static string RemoteUnitDisconnected_CannotCalculateParameters => GetString("RemoteUnitDisconnected_CannotCalculateParameters");
        /// <summary>
        /// Reading this text does not check whether anything is running. The getter keeps no state
        /// of its own from which progress could be reported.
        /// </summary>
        public static string Spring_MeasureInProgress => GetString("Spring_MeasureInProgress");
        public static string ParametersDownload_DownloadParameters => GetString("ParametersDownload_DownloadParameters");
        public static string MessageHandler_DualLoop => GetString("MessageHandler_DualLoop");
        public static string CurrentOpenLoop_ApplyCurrentOLCommandToolTip => GetString("CurrentOpenLoop_ApplyCurrentOLCommandToolTip");
        public static string SelectMotorBrand => GetString("SelectMotorBrand");
        public static string Smoothed => GetString("Smoothed");
        public static string RunSequence_StopTT => GetString("RunSequence_StopTT");
        public static string PanelConfig_LoadFromFile => GetString("PanelConfig_LoadFromFile");
        /// <summary>
        /// ZeroSignalLength and ZeroSignalLength2 further down are independent entries. Neither is
        /// derived from the other, and each returns only what GetString gives for its own literal.
        /// </summary>
        public static string ZeroSignalLength => GetString("ZeroSignalLength");
        public static string RemoteCANInquireOutParameterError => GetString("RemoteCANInquireOutParameterError");
        public static string FloatingTacho_MuteRangeToolTip => GetString("FloatingTacho_MuteRangeToolTip");
        public static string IdeControl_ErrorReadingProgPointer => GetString("IdeControl_ErrorReadingProgPointer");
        public static string CBOX_AuxEncType_Incremental => GetString("CBOX_AuxEncType_Incremental");
        public static string ExpressionAssignmentError => GetString("ExpressionAssignmentError");
        public static string ZeroSignalLength2 => GetString("ZeroSignalLength2");
        public static string ProjectExplorer_RemoveAndDeleteSelected => GetString("ProjectExplorer_RemoveAndDeleteSelected");
        public static string CNC_SaveFailed => GetString("CNC_SaveFailed");
        public static string ZeroPositionTip => GetString("ZeroPositionTip");
        public static string ParamData_ErrorParsingXmlNodeValue => GetString("ParamData_ErrorParsingXmlNodeValue");
        public static string Info_CANActual => GetString("Info_CANActual");
        public static string ParamsCtrl_InvalidParameter => GetString("ParamsCtrl_InvalidParameter");
        public static string DCCtoC_Result_DrawParameterAlreadyAdded => GetString("DCCtoC_Result_DrawParameterAlreadyAdded");
        public static string TrajectoryData_SegmentIndex => GetString("TrajectoryData_SegmentIndex");
        public static string UnknownDeviceSubTypeTooltip => GetString("UnknownDeviceSubTypeTooltip");
        public static string EncoderResolution_Specify => GetString("EncoderResolution_Specify");
        public static string RecordingData_Trigger => GetString("RecordingData_Trigger");
        public static string DCControl_FileLabel => GetString("DCControl_FileLabel");
        public static string FrequencyRange1 => GetString("FrequencyRange1");
        public static string ControllerNotSupported => GetString("ControllerNotSupported");
        public static string SpeedValid_ZeroSpeedError => GetString("SpeedValid_ZeroSpeedError");
        /// <summary>
        /// IdeControl_WatchWindow3 and IdeControl_WatchWindow1 further down are separate keys.
        /// Properties are listed in no sorted order, and their position in the class has no effect
        /// on any lookup.
        /// </summary>
        public static string IdeControl_WatchWindow3 => GetString("IdeControl_WatchWindow3");
        public static string GainMustNotBeZeroError => GetString("GainMustNotBeZeroError");
        public static string ClearHistoryTT => GetString("ClearHistoryTT");
        public static string CanBeRevertedUsingSnapshot => GetString("CanBeRevertedUsingSnapshot");
        public static string StayOnTopTT => GetString("StayOnTopTT");
        public static string Error_FailuresThresholdExceeded => GetString("Error_FailuresThresholdExceeded");
        public static string ToFromSchemeData_NoMatchingToBlock => GetString("ToFromSchemeData_NoMatchingToBlock");
        public static string Regeneration => GetString("Regeneration");
        public static string IdentDataTemplates_InjectPoint => GetString("IdentDataTemplates_InjectPoint");
        public static string CustomAxis => GetString("CustomAxis");
        public static string FailedDiscoveringEthernetConnection => GetString("FailedDiscoveringEthernetConnection");
        /// <summary>
        /// The getter takes no arguments, so no parameter name or address is put into the text
        /// here. If a message needs such a value, the caller must combine it with the returned
        /// string itself.
        /// </summary>
        public static string DBFileMngr_MapDoesNotHaveAddressForParameter => GetString("DBFileMngr_MapDoesNotHaveAddressForParameter");
        public static string SlowApproach_SpeedChgOnToolTip => GetString("SlowApproach_SpeedChgOnToolTip");
        public static string VBusWarn => GetString("VBusWarn");
        public static string FileType => GetString("FileType");
        public static string AInGainToolTip => GetString("AInGainToolTip");
        /// <summary>
        /// Being public and static, this is read as Local.Second with no instance. Code in any
        /// assembly that references this library reads it the same way.
        /// </summary>
        public static string Second => GetString("Second");
        public static string LoggerFIFOMode => GetString("LoggerFIFOMode");
        public static string LoggingInProgress => GetString("LoggingInProgress");
        public static string Feedback_Event_ToolDisabledNotice => GetString("Feedback_Event_ToolDisabledNotice");
        public static string ContextMenuHandler_ConnectedX => GetString("ContextMenuHandler_ConnectedX");
        /// <summary>
        /// Underscores mean nothing to the code here. The whole name, including every segment after
        /// the first underscore, is one key passed as a single literal.
        /// </summary>
        public static string StatsVM_DefaultAccFFW_TT => GetString("StatsVM_DefaultAccFFW_TT");
        public static string ApplyCommandToolTip => GetString("ApplyCommandToolTip");
        public static string AvoidCurrentControlLoop => GetString("AvoidCurrentControlLoop");
        public static string FailedLoadingGraphicsFile => GetString("FailedLoadingGraphicsFile");
        public static string FailedClearingLog => GetString("FailedClearingLog");
        public static string Status_ReferenceResponse => GetString("Status_ReferenceResponse");
        public static string Error_InvalidAxisToTest => GetString("Error_InvalidAxisToTest");
        public static string DualEncSwapOnToolTip => GetString("DualEncSwapOnToolTip");
        public static string Ident_NoAutoTuneData => GetString("Ident_NoAutoTuneData");
        public static string EasyDataRecView_AutoSetupRec => GetString("EasyDataRecView_AutoSetupRec");
        public static string OptimalSettlingByInTarget_InTargetToleranceToolTip => GetString("OptimalSettlingByInTarget_InTargetToleranceToolTip");
        public static string RotorInertia => GetString("RotorInertia");
        /// <summary>
        /// Only text is returned; no measured value is read from any device here. A caller that
        /// shows a reading beside this label has to supply that reading itself.
        /// </summary>
        public static string Actual => GetString("Actual");
        public static string ScopeControl_UnsupportedController => GetString("ScopeControl_UnsupportedController");
        public static string Feedback_ErrMap_MotorOnError => GetString("Feedback_ErrMap_MotorOnError");
        public static string Error_CorruptAboutFile => GetString("Error_CorruptAboutFile");
        public static string CentraliStatusesDisabledTT => GetString("CentraliStatusesDisabledTT");
        public static string PanelConfig_OpenDualLoopCalibWindow => GetString("PanelConfig_OpenDualLoopCalibWindow");
        public static string CalculusOperation_Failed => GetString("CalculusOperation_Failed");
        public static string EasyDataRecView_Display2D => GetString("EasyDataRecView_Display2D");
        public static string IdentAutomations_AdditionalCycles => GetString("IdentAutomations_AdditionalCycles");
        public static string IDEStatuses_StepOver => GetString("IDEStatuses_StepOver");
        public static string Error_FailedRecoveringFile => GetString("Error_FailedRecoveringFile");
        public static string Error_OptimizationCanceled => GetString("Error_OptimizationCanceled");
        public static string AboutThisMode_JumpToZero => GetString("AboutThisMode_JumpToZero");
        public static string UserParamIndexLabel => GetString("UserParamIndexLabel");
        public static string QuietStanding_TimeToWaitAfterEndOfMotion => GetString("QuietStanding_TimeToWaitAfterEndOfMotion");
        public static string MotorLearn_AutoDescription => GetString("MotorLearn_AutoDescription");
        public static string NetworkAdapter_ConfiguredNoPing => GetString("NetworkAdapter_ConfiguredNoPing");
        public static string EncoderCountsPerMotorRotation => GetString("EncoderCountsPerMotorRotation");
        public static string FastIdentSetupV_IdentificationParameters => GetString("FastIdentSetupV_IdentificationParameters");
        /// <summary>
        /// No other property in the file falls back to this one. When a lookup for another key
        /// gives nothing useful, this text is not substituted by any code shown here.
        /// </summary>
        public static string CiInfo_Value_Unknown => GetString("CiInfo_Value_Unknown");
        public static string XmlFileHandler_FileEmpty => GetString("XmlFileHandler_FileEmpty");
        public static string ModelUploadDownload_FailedDownloading => GetString("ModelUploadDownload_FailedDownloading");
        public static string DesignMain_InvalidVariableNameFormat => GetString("DesignMain_InvalidVariableNameFormat");
        /// <summary>
        /// Reading an error text does not raise, log or record anything. Error properties such as
        /// this one behave exactly like label properties and only return the looked-up string.
        /// </summary>
        public static string ProcessFailed => GetString("ProcessFailed");
        public static string FloatingSupport_Customer1 => GetString("FloatingSupport_Customer1");
        public static string AtLeastOneCaseRequiredError => GetString("AtLeastOneCaseRequiredError");
        public static string PanelConfig_ControlMode => GetString("PanelConfig_ControlMode");
        public static string DiscreteInputs => GetString("DiscreteInputs");
        public static string CiInfo_Error_AlreadyInProgress => GetString("CiInfo_Error_AlreadyInProgress");
        public static string GlobalSetup_DownloadParamsFile => GetString("GlobalSetup_DownloadParamsFile");
        public static string IdeControl_MotorsOn => GetString("IdeControl_MotorsOn");
        public static string ALS_AdvancedView_RequirementsToImprove => GetString("ALS_AdvancedView_RequirementsToImprove");
        public static string ForceRefFilter => GetString("ForceRefFilter");
        public static string BiQuadBlockSpecialArea_Bode => GetString("BiQuadBlockSpecialArea_Bode");
        public static string LoggingStartTime => GetString("LoggingStartTime");
        public static string SwitchToSingleFeedback => GetString("SwitchToSingleFeedback");
        public static string ToolTip_WaitTime => GetString("ToolTip_WaitTime");
        public static string SideBarMenu_PinToFavorites => GetString("SideBarMenu_PinToFavorites");
        public static string IdentAutomations_LoadDefaultSetupParameters => GetString("IdentAutomations_LoadDefaultSetupParameters");
        public static string ConstVelView_ACRMS => GetString("ConstVelView_ACRMS");
        public static string Matrix => GetString("Matrix");
        public static string InvalidNumberOfCycles => GetString("InvalidNumberOfCycles");
        public static string MaxVelErrTT => GetString("MaxVelErrTT");
        public static string ECAM_Main_ActiveECAMTable => GetString("ECAM_Main_ActiveECAMTable");
        public static string Resonance => GetString("Resonance");
        /// <summary>
        /// The key is the word as written. The returned text comes from the lookup, not from the
        /// property name, so nothing here ties it to a digit or a number value.
        /// </summary>
        public static string Three => GetString("Three");
        public static string CurrentTuning_CalculatePI => GetString("CurrentTuning_CalculatePI");
        public static string LoggerControl_ConfigModified => GetString("LoggerControl_ConfigModified");
        public static string AbsolutePTPDescription => GetString("AbsolutePTPDescription");
        public static string CreateReferenceFreqAndLPF2_FailedCalculation => GetString("CreateReferenceFreqAndLPF2_FailedCalculation");
        public static string StartIndexTip => GetString("StartIndexTip");
        public static string IdentExcitationTable_ClearFrequencyRange => GetString("IdentExcitationTable_ClearFrequencyRange");
        public static string ResetPeriodCounter => GetString("ResetPeriodCounter");
        public static string JogToHomeSwitchChangeDescription => GetString("JogToHomeSwitchChangeDescription");
        public static string BlocksLibraryHeader_InvalidLibraryFileFormatTerminated => GetString("BlocksLibraryHeader_InvalidLibraryFileFormatTerminated");
        public static string ApplyAll => GetString("ApplyAll");
        public static string NonGantry_ToolTip => GetString("NonGantry_ToolTip");
        public static string AnalogIO => GetString("AnalogIO");
        public static string CollectWhileWaiting => GetString("CollectWhileWaiting");
        /// <summary>
        /// No version number is read or formatted here. The getter returns only the looked-up text
        /// for the key "Version", and any actual version value must come from elsewhere in the
        /// caller.
        /// </summary>
        public static string Version => GetString("Version");
        public static string PanelConfig_HomeFastVelocity => GetString("PanelConfig_HomeFastVelocity");
        public static string XmlFileHandler_UnsupportedMapping => GetString("XmlFileHandler_UnsupportedMapping");
        public static string IdeControl_ImplicitCastWarning => GetString("IdeControl_ImplicitCastWarning");
        public static string Tools_User_Cut => GetString("Tools_User_Cut");
        public static string I2tLimitTT => GetString("I2tLimitTT");
        public static string BitsMask => GetString("BitsMask");
        public static string Error_PostHandling => GetString("Error_PostHandling");
        public static string Status_PosRef_Tooltip => GetString("Status_PosRef_Tooltip");
        public static string FloatingDIn_Controller => GetString("FloatingDIn_Controller");
        public static string NormalBlockBaseWnd_BlockDownSamplingOffset => GetString("NormalBlockBaseWnd_BlockDownSamplingOffset");
        public static string FloatingIOsFuncs_AssignedFor => GetString("FloatingIOsFuncs_AssignedFor");
        public static string FloatingAlgsStats_ErrorReadingControllerData => GetString("FloatingAlgsStats_ErrorReadingControllerData");
        public static string RemoteSupport_Error_InvalidFile => GetString("RemoteSupport_Error_InvalidFile");
        public static string UPConfigView_AboutText => GetString("UPConfigView_AboutText");
        public static string ESI => GetString("ESI");
        public static string CANAddressOverflow => GetString("CANAddressOverflow");
        public static string MaskAuxiliaryEncoderErrors => GetString("MaskAuxiliaryEncoderErrors");
        public static string EventControl_EndTT => GetString("EventControl_EndTT");
        public static string DiscreteInputsCount => GetString("DiscreteInputsCount");
        public static string ParametersUpload_SkipEthernetMAC => GetString("ParametersUpload_SkipEthernetMAC");
        public static string MotorParameters => GetString("MotorParameters");
        /// <summary>
        /// InvalidCosSinRatio is not built from CosSinRatio further down. Each has its own literal,
        /// so editing one text in the language data leaves the other unchanged.
        /// </summary>
        public static string InvalidCosSinRatio => GetString("InvalidCosSinRatio");
        public static string Mode_ByPositionRange => GetString("Mode_ByPositionRange");
        public static string ALS_AdvancedView_RunAutoTune => GetString("ALS_AdvancedView_RunAutoTune");
        public static string FilterFactor => GetString("FilterFactor");
        public static string RemoteAmplifierIOUnitFPGA => GetString("RemoteAmplifierIOUnitFPGA");
        public static string MotorLearn_EstimatedPolePairs => GetString("MotorLearn_EstimatedPolePairs");
        public static string Error_UsingAnalogCommandVelocityMode => GetString("Error_UsingAnalogCommandVelocityMode");
        public static string BeginIdentButtonText => GetString("BeginIdentButtonText");
        public static string DevOnlyPerformanceWarning => GetString("DevOnlyPerformanceWarning");
        public static string DataRecVectorView_UseVectorAsXSource => GetString("DataRecVectorView_UseVectorAsXSource");
        public static string ChartsOrder => GetString("ChartsOrder");
        /// <summary>
        /// Confirm_LoadOverwrite and Confirm_Cancel share a prefix, but nothing groups them in
        /// code. There is no collection or enumeration of keys here, so finding all texts with a
        /// prefix means searching the source.
        /// </summary>
        public static string Confirm_LoadOverwrite => GetString("Confirm_LoadOverwrite");
        public static string PointerTypeMustBeSpecified => GetString("PointerTypeMustBeSpecified");
        public static string DesignMain_PageForcedEnabled => GetString("DesignMain_PageForcedEnabled");
        public static string ConstVelView_RecordingDelay => GetString("ConstVelView_RecordingDelay");
        public static string GraphicViewerControl_AutoDataRecordingNotAllowed => GetString("GraphicViewerControl_AutoDataRecordingNotAllowed");
        public static string Confirm_Cancel => GetString("Confirm_Cancel");
        public static string IdeControl_WatchWindow1 => GetString("IdeControl_WatchWindow1");
        public static string FloatingUPConsole_UsedCapacity => GetString("FloatingUPConsole_UsedCapacity");
        public static string ManualReleaseCommandWithoutProtection => GetString("ManualReleaseCommandWithoutProtection");
        public static string Analysis_Calculus => GetString("Analysis_Calculus");
        public static string Unlimited => GetString("Unlimited");
        public static string PropertiesBlockDialogWindow_DisabledInputTooltip => GetString("PropertiesBlockDialogWindow_DisabledInputTooltip");
        public static string HomingControl_HomingStatTT => GetString("HomingControl_HomingStatTT");
        public static string VerifyAndApply => GetString("VerifyAndApply");
        public static string GetAutomationData_LowFrequency => GetString("GetAutomationData_LowFrequency");
        public static string Menu_AddStepBefore => GetString("Menu_AddStepBefore");
        public static string InvolvedAxes_TargetPosition => GetString("InvolvedAxes_TargetPosition");
        public static string ALS_AdvancedView_SmallerSteadyStateError => GetString("ALS_AdvancedView_SmallerSteadyStateError");
        public static string Text_RemoteUnitFPGA => GetString("Text_RemoteUnitFPGA");
        public static string GantryMain_GantryOffset => GetString("GantryMain_GantryOffset");
        public static string FloatingMotions_DisabledText => GetString("FloatingMotions_DisabledText");
        public static string AnalyzeSeeds => GetString("AnalyzeSeeds");
        public static string FloatingIOsFuncs_OutputNumber => GetString("FloatingIOsFuncs_OutputNumber");
        public static string ControlParameters_Use => GetString("ControlParameters_Use");
        public static string LoadFromFileToController => GetString("LoadFromFileToController");
        public static string Info_UserProgramInfo => GetString("Info_UserProgramInfo");
        public static string EventControl_Standard => GetString("EventControl_Standard");
        public static string Invalid_CAN_Bus_Channel => GetString("Invalid_CAN_Bus_Channel");
        public static string ChartTitle_AlreadyExists => GetString("ChartTitle_AlreadyExists");
        public static string ConditionalOperation => GetString("ConditionalOperation");
        public static string FunctionsBlockSpecialArea_IdleTabHeader => GetString("FunctionsBlockSpecialArea_IdleTabHeader");
        public static string NoNetworkInterfacesDetected => GetString("NoNetworkInterfacesDetected");
        public static string Unstable => GetString("Unstable");
        public static string SlaveVsMaster => GetString("SlaveVsMaster");
        /// <summary>
        /// Reading NotImplemented returns a text for the key of that name. Unlike the framework
        /// exception type with a similar name, it does not throw.
        /// </summary>
        public static string NotImplemented => GetString("NotImplemented");
        public static string DurationToolTip => GetString("DurationToolTip");
        public static string EventControl_TblBegIdxTT => GetString("EventControl_TblBegIdxTT");
        public static string HomingStep_RelativePTP => GetString("HomingStep_RelativePTP");
        public static string PulseDirPosition => GetString("PulseDirPosition");
        public static string Error_RequiredChartNotFound => GetString("Error_RequiredChartNotFound");
        public static string AxisSelectorsView_NonActive => GetString("AxisSelectorsView_NonActive");
        /// <summary>
        /// Tooltip_RedLed spells its prefix with a lower-case t, while ToolTip_WaitTime above uses
        /// a capital. Each literal keeps its own casing, since the getters do not normalise keys.
        /// </summary>
        public static string Tooltip_RedLed => GetString("Tooltip_RedLed");
        public static string HomingStep_MoveToLastPosOfIndex => GetString("HomingStep_MoveToLastPosOfIndex");
        public static string FloatingDIn_PleaseReferToManagePreferences => GetString("FloatingDIn_PleaseReferToManagePreferences");
        public static string UPSnapshotControl_RefreshAllTip => GetString("UPSnapshotControl_RefreshAllTip");
        public static string LockSource_Event3 => GetString("LockSource_Event3");
        public static string DCStatuses_InTune => GetString("DCStatuses_InTune");
        public static string StepOvershoot => GetString("StepOvershoot");
        public static string Menu_EnableSeparator => GetString("Menu_EnableSeparator");
        public static string GraphicViewerControl_FailedDeletingAutoRecFile => GetString("GraphicViewerControl_FailedDeletingAutoRecFile");
        public static string ALS_ExpertView_Gain => GetString("ALS_ExpertView_Gain");
        /// <summary>
        /// Reading this does not clear any table. Like every getter here, it has no side effect of
        /// its own beyond the GetString call.
        /// </summary>
        public static string TableDataClearedPrompt => GetString("TableDataClearedPrompt");
        public static string Configuration_Max => GetString("Configuration_Max");
        public static string MotorAlreadyExists_Overwrite => GetString("MotorAlreadyExists_Overwrite");
        public static string Status_Shape => GetString("Status_Shape");
        public static string ActionSetup_Conditional => GetString("ActionSetup_Conditional");
        public static string UIValidator_TuneNotSupportedOverSimulator => GetString("UIValidator_TuneNotSupportedOverSimulator");
        public static string CastOrTypeErr => GetString("CastOrTypeErr");
        public static string AutoTuneWindow_HaltProcess => GetString("AutoTuneWindow_HaltProcess");
        /// <summary>
        /// No count is computed here; the getter returns looked-up text for the key. Any number
        /// shown alongside it must come from the caller.
        /// </summary>
        public static string TotalPoints => GetString("TotalPoints");
        public static string ShowVerticalMarkers => GetString("ShowVerticalMarkers");
        public static string Vector_NoPositionFilter => GetString("Vector_NoPositionFilter");
        public static string FileNotFoundInProjectError => GetString("FileNotFoundInProjectError");
        public static string PostProcessing_Failed => GetString("PostProcessing_Failed");
        public static string CosSinRatio => GetString("CosSinRatio");
        public static string AdditionalCircles => GetString("AdditionalCircles");
        /// <summary>
        /// As with every property in the class, each read here is a fresh call. If the lookup for
        /// "Grid" yields null or throws, that outcome passes straight to the caller, because the
        /// getter adds no fallback, default text or exception handling.
        /// </summary>
        public static string Grid => GetString("Grid");
    }
}
