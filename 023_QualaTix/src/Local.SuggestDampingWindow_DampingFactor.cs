/*
 * Exposes each piece of interface text as a read-only static property whose getter passes a fixed
 * key to GetString and returns that result unchanged. Every key literal is spelled exactly like
 * its property name, so callers refer to a string through a compile-checked member rather than
 * through a raw key. No property stores anything, and each read calls GetString again, so the text
 * returned is whatever GetString resolves at the moment of that read. The properties are
 * independent of one another, so their order has no effect and no particular call sequence is
 * needed.
 */
using System.Resources;

namespace QualaTix
{
  public partial class Local
  {
    /// <summary>
    /// The key literal matches the property name character for character:
    /// SuggestDampingWindow_DampingFactor passes "SuggestDampingWindow_DampingFactor". Renaming the
    /// property without also editing the literal leaves the member still requesting the old key, so
    /// the property name, the literal and the resource entry have to change together.
    /// </summary>
    public static string SuggestDampingWindow_DampingFactor => GetString("SuggestDampingWindow_DampingFactor");
    /// <summary>
    /// Because this is an expression-bodied getter, every access runs GetString again. Two reads of
    /// AddAntiResonance in a row make two calls, and each read gets whatever GetString returns at
    /// that moment. No result is kept between reads.
    /// </summary>
    public static string AddAntiResonance => GetString("AddAntiResonance");
    public static string DOutMode_RLSorFLSActive => GetString("DOutMode_RLSorFLSActive");
    /// <summary>
    /// Each property has only a getter, so callers cannot assign replacement text. Code such as
    /// Local.OfflineAbout_Success = "x" does not compile, and all wording has to come through the
    /// key lookup.
    /// </summary>
    public static string OfflineAbout_Success => GetString("OfflineAbout_Success");
    public static string SinusoidalCommand => GetString("SinusoidalCommand");
    /// <summary>
    /// Tooltip keys follow no single spelling. This one ends in "Tooltip", while MaxAccToolTip,
    /// FilterDividerTT and SplineBufferView_NumberOfCyclesTip use other forms. The literal is
    /// passed exactly as written, so the resource entry must carry this exact spelling to be
    /// matched.
    /// </summary>
    public static string PanelConfig_DecelerationTooltip => GetString("PanelConfig_DecelerationTooltip");
    public static string GlobalSetup_PassTest => GetString("GlobalSetup_PassTest");
    public static string GearTypeLabel => GetString("GearTypeLabel");
    /// <summary>
    /// Despite "Range" in the name, this getter enforces no acceleration limits and holds no
    /// numbers. It supplies only the wording stored under "Seg_VectorParams_AccelRange".
    /// </summary>
    public static string Seg_VectorParams_AccelRange => GetString("Seg_VectorParams_AccelRange");
    public static string ALS_AdvancedView_LessSensitiveToSystemChanges_Help => GetString("ALS_AdvancedView_LessSensitiveToSystemChanges_Help");
    public static string ConvertFromG_AutoCorners => GetString("ConvertFromG_AutoCorners");
    public static string EnableProgEventGDesc => GetString("EnableProgEventGDesc");
    /// <summary>
    /// Long descriptive keys like this one are passed whole, and nothing here shortens or splits
    /// them. Trimming the property name therefore means making the same edit to the literal and to
    /// the resource entry.
    /// </summary>
    public static string DCControl_DrawControlIsNotSupportedByTheConnectedController => GetString("DCControl_DrawControlIsNotSupportedByTheConnectedController");
    public static string FloatingWindow_ControlParametersTitle => GetString("FloatingWindow_ControlParametersTitle");
    public static string MaxAccToolTip => GetString("MaxAccToolTip");
    public static string IdeStatuses_StepOverToolTip => GetString("IdeStatuses_StepOverToolTip");
    public static string UserParamWaitValueLabel => GetString("UserParamWaitValueLabel");
    public static string IdentSetup_MinimalExcitationAmplitude => GetString("IdentSetup_MinimalExcitationAmplitude");
    public static string Tab_ForceTuningLongStr => GetString("Tab_ForceTuningLongStr");
    /// <summary>
    /// Prefixes such as Status_, PanelConfig_ and IdentAutomations_ group keys by screen or
    /// feature, but only as part of one flat string. GetString receives a single key such as
    /// "Status_OldFPGA", with no separate group argument.
    /// </summary>
    public static string Status_OldFPGA => GetString("Status_OldFPGA");
    public static string HomingFlexible_HomingMode => GetString("HomingFlexible_HomingMode");
    public static string DuplicateFunctionArgumentNameError => GetString("DuplicateFunctionArgumentNameError");
    public static string GenerationTime => GetString("GenerationTime");
    public static string StatusToolDisabled => GetString("StatusToolDisabled");
    public static string DOutPort => GetString("DOutPort");
    /// <summary>
    /// The trailing 7 is part of the key text, not an index argument. This property always requests
    /// "CiAmpTypes_7", and numbered neighbours such as CiFaults_11 are separate properties with
    /// their own fixed literals. Nothing here maps a number to a key.
    /// </summary>
    public static string CiAmpTypes_7 => GetString("CiAmpTypes_7");
    public static string PanelConfig_HomePosition => GetString("PanelConfig_HomePosition");
    public static string StabilityAndBandwidth => GetString("StabilityAndBandwidth");
    public static string FloatingUPConsole_Queues => GetString("FloatingUPConsole_Queues");
    public static string SplineType_UserDefinedSlopes => GetString("SplineType_UserDefinedSlopes");
    public static string GearRL => GetString("GearRL");
    public static string LogIsEmpty => GetString("LogIsEmpty");
    public static string UserUnits => GetString("UserUnits");
    public static string CustomObj_Modify => GetString("CustomObj_Modify");
    public static string GainUnits => GetString("GainUnits");
    public static string Error_InvalidActionCommandsSequence => GetString("Error_InvalidActionCommandsSequence");
    /// <summary>
    /// The property adds no fallback of its own. Whatever GetString returns for "Trajectory" is
    /// handed straight to the caller with no trimming, substitution or default text applied here.
    /// </summary>
    public static string Trajectory => GetString("Trajectory");
    public static string SplineBufferView_NumberOfCyclesTip => GetString("SplineBufferView_NumberOfCyclesTip");
    public static string Info_FailedGettingRemoteUnitsData => GetString("Info_FailedGettingRemoteUnitsData");
    public static string IdeControl_ClearAllBreakpoints => GetString("IdeControl_ClearAllBreakpoints");
    public static string ALS_ExpertView_FastSearch => GetString("ALS_ExpertView_FastSearch");
    public static string MaxChartsReached => GetString("MaxChartsReached");
    public static string DownloadArrayToController => GetString("DownloadArrayToController");
    public static string ChartsM_TitleStr => GetString("ChartsM_TitleStr");
    public static string CiFaults_11 => GetString("CiFaults_11");
    public static string ManageFPGA_Error_ReconnectFailed => GetString("ManageFPGA_Error_ReconnectFailed");
    public static string DInPortHighInputs => GetString("DInPortHighInputs");
    public static string FindWnd_BlockType => GetString("FindWnd_BlockType");
    public static string Config_Motor_Note => GetString("Config_Motor_Note");
    public static string AuxToMainEncoderFactor => GetString("AuxToMainEncoderFactor");
    public static string PulseWidthToolTip => GetString("PulseWidthToolTip");
    public static string FilterDividerTT => GetString("FilterDividerTT");
    public static string IdentAutomations_NumberOfAdditionalTrials => GetString("IdentAutomations_NumberOfAdditionalTrials");
    public static string DynamicBrakeReference => GetString("DynamicBrakeReference");
    public static string ToolDisabledNoticeText => GetString("ToolDisabledNoticeText");
    public static string ConvertFromG_CreateUserProg => GetString("ConvertFromG_CreateUserProg");
    public static string DataRec_RemoveAll => GetString("DataRec_RemoveAll");
    public static string RunFrequencyWithQualityAutomation_StopAutomation => GetString("RunFrequencyWithQualityAutomation_StopAutomation");
    public static string Info_BaudRate => GetString("Info_BaudRate");
    public static string FrequencyResponseType => GetString("FrequencyResponseType");
    public static string ParametersDownload_StandaloneController => GetString("ParametersDownload_StandaloneController");
    public static string CBOX_DFormat_Format_PlusMinus180 => GetString("CBOX_DFormat_Format_PlusMinus180");
    public static string SnapshotNameExistsError => GetString("SnapshotNameExistsError");
    public static string FuturePoints => GetString("FuturePoints");
    public static string Error_ValidAxes => GetString("Error_ValidAxes");
    public static string PanelConfig_DisplayUserUnitsTypeTooltip => GetString("PanelConfig_DisplayUserUnitsTypeTooltip");
    public static string ControllerType => GetString("ControllerType");
    public static string IdentDataTemplates_ElapsedTime => GetString("IdentDataTemplates_ElapsedTime");
    public static string Sum => GetString("Sum");
    public static string PanelConfig_DualStuckTime => GetString("PanelConfig_DualStuckTime");
    public static string TestsSetup_UseRightClickMenu => GetString("TestsSetup_UseRightClickMenu");
    /// <summary>
    /// Error-prefixed keys such as Error_SpeedZero and Error_WaitTimeBetweenRepsZero only supply
    /// message text. Reading them checks nothing and raises nothing, so deciding when the message
    /// applies rests with the code that displays it.
    /// </summary>
    public static string Error_SpeedZero => GetString("Error_SpeedZero");
    public static string SignalGain => GetString("SignalGain");
    public static string DInMode_ClearInputPulses => GetString("DInMode_ClearInputPulses");
    public static string PointToPointProfiler => GetString("PointToPointProfiler");
    public static string IdeControl_SaveAll => GetString("IdeControl_SaveAll");
    public static string EventControl_GapTT => GetString("EventControl_GapTT");
    public static string ControllerMasterFPGA => GetString("ControllerMasterFPGA");
    public static string Direction_InvertButton => GetString("Direction_InvertButton");
    public static string TextBlocksSettingsWnd_Apply => GetString("TextBlocksSettingsWnd_Apply");
    /// <summary>
    /// The 2 suffix makes "LoadFromControllerTT2" a key of its own. Nothing here ties it to any
    /// other tooltip for the same action, so each is translated and looked up independently.
    /// </summary>
    public static string LoadFromControllerTT2 => GetString("LoadFromControllerTT2");
    public static string PowerTemp => GetString("PowerTemp");
    public static string ALS_PM_GM_CLPG_LoadFactoryDefaults => GetString("ALS_PM_GM_CLPG_LoadFactoryDefaults");
    public static string PlantTypeAcceleration => GetString("PlantTypeAcceleration");
    public static string ForceSettlingTimeTT => GetString("ForceSettlingTimeTT");
    public static string ManageHelper_MissingGainPhaseData => GetString("ManageHelper_MissingGainPhaseData");
    public static string StallCalibrationSuccess => GetString("StallCalibrationSuccess");
    public static string CBOXModeToolTip => GetString("CBOXModeToolTip");
    /// <summary>
    /// A label and its tooltip are separate keys: CurrentOpenLoop_CurrentAmplitude here and
    /// CurrentOpenLoop_CurrentAmplitudeToolTip further down each request their own entry. Editing
    /// one resource entry leaves the other text unchanged.
    /// </summary>
    public static string CurrentOpenLoop_CurrentAmplitude => GetString("CurrentOpenLoop_CurrentAmplitude");
    public static string HomingStepsValidator_Steps4And5Tuple => GetString("HomingStepsValidator_Steps4And5Tuple");
    public static string Menu_IncreaseFontSize => GetString("Menu_IncreaseFontSize");
    public static string BitwiseXOR => GetString("BitwiseXOR");
    public static string VectorMotion_ZeroPosition => GetString("VectorMotion_ZeroPosition");
    public static string MotorTypeTT => GetString("MotorTypeTT");
    public static string RemoteFPGAVersions_RemoteType => GetString("RemoteFPGAVersions_RemoteType");
    /// <summary>
    /// The digits belong to the key name only. The getter performs no division or other arithmetic
    /// and returns just the text GetString yields for "DivideBy65536".
    /// </summary>
    public static string DivideBy65536 => GetString("DivideBy65536");
    public static string FileData_FailedLoadingFile => GetString("FileData_FailedLoadingFile");
    public static string ConvertG_ToXML_IncompatibleGCodeLine => GetString("ConvertG_ToXML_IncompatibleGCodeLine");
    public static string ConstSpeed_UseTypicalValues => GetString("ConstSpeed_UseTypicalValues");
    public static string JerkSetupWnd_CloseWithoutApplyingTip => GetString("JerkSetupWnd_CloseWithoutApplyingTip");
    public static string Disable => GetString("Disable");
    public static string ProjectExplorer_RenameSelected => GetString("ProjectExplorer_RenameSelected");
    public static string DOutMode_StaticBrakeLock => GetString("DOutMode_StaticBrakeLock");
    public static string GantrySchedParams_GantryOn => GetString("GantrySchedParams_GantryOn");
    public static string ControlParameters_VelTrackFactor => GetString("ControlParameters_VelTrackFactor");
    public static string ConvertG_ToXML_ArcSegmentRZero => GetString("ConvertG_ToXML_ArcSegmentRZero");
    public static string ContextMenuHandler_ShowBothMarkers => GetString("ContextMenuHandler_ShowBothMarkers");
    public static string Gearing_InvalidFilterFactor => GetString("Gearing_InvalidFilterFactor");
    public static string ALS_ViewModel_LoadUserDefaults_Failure => GetString("ALS_ViewModel_LoadUserDefaults_Failure");
    public static string ParametersDownload_TakeOnlyParameters => GetString("ParametersDownload_TakeOnlyParameters");
    public static string GraphicViewerControl_FilterLPCutoffHzTooHigh => GetString("GraphicViewerControl_FilterLPCutoffHzTooHigh");
    public static string RefreshTable => GetString("RefreshTable");
    public static string TableHeader_CorrectedValue => GetString("TableHeader_CorrectedValue");
    public static string Direction_Forward => GetString("Direction_Forward");
    public static string DeveloperOptions => GetString("DeveloperOptions");
    public static string Error_InjectFrequencyExceed => GetString("Error_InjectFrequencyExceed");
    public static string FeatureOn => GetString("FeatureOn");
    public static string Units => GetString("Units");
    public static string Tab_DiscreteStatuses => GetString("Tab_DiscreteStatuses");
    public static string Description => GetString("Description");
    public static string FW_MotorsThreadsOn => GetString("FW_MotorsThreadsOn");
    public static string GantrySchedParams_PosKi => GetString("GantrySchedParams_PosKi");
    public static string LengthOfData => GetString("LengthOfData");
    /// <summary>
    /// TestMode0 and TestMode1 further down share a stem but are unrelated properties. Choosing
    /// between them by a mode value is the caller's job, since no property here takes an argument
    /// or builds a key from a number.
    /// </summary>
    public static string TestMode0 => GetString("TestMode0");
    public static string IdentAutomations_dB => GetString("IdentAutomations_dB");
    public static string SelectionStart => GetString("SelectionStart");
    public static string Error_ProcessFailedToConverge => GetString("Error_ProcessFailedToConverge");
    public static string ChartsM_BGColorStr => GetString("ChartsM_BGColorStr");
    public static string NotApplicable => GetString("NotApplicable");
    public static string TimeResponsePrefV_CoggingAmplitude => GetString("TimeResponsePrefV_CoggingAmplitude");
    public static string UnsupportedFileType => GetString("UnsupportedFileType");
    public static string Error_WaitTimeBetweenRepsZero => GetString("Error_WaitTimeBetweenRepsZero");
    public static string HelpWnd_CycleHistoryCtrl => GetString("HelpWnd_CycleHistoryCtrl");
    public static string HomingStep_MotorOnOff => GetString("HomingStep_MotorOnOff");
    public static string ALS_ExpertView_Search => GetString("ALS_ExpertView_Search");
    public static string FastIdentHandler_ZeroPercent => GetString("FastIdentHandler_ZeroPercent");
    public static string ValuesCapturedUponFaultAt => GetString("ValuesCapturedUponFaultAt");
    public static string ControllerProperties => GetString("ControllerProperties");
    /// <summary>
    /// A technical term like RS232 still goes through GetString rather than being written as a
    /// constant. Its displayed text therefore comes from the resource entry, in the same way as any
    /// translated phrase.
    /// </summary>
    public static string RS232 => GetString("RS232");
    public static string CurrentOpenLoop_CurrentAmplitudeToolTip => GetString("CurrentOpenLoop_CurrentAmplitudeToolTip");
    public static string Browse => GetString("Browse");
    public static string GantryMain_UsePredefDataRecSetting => GetString("GantryMain_UsePredefDataRecSetting");
    public static string Nikon17bit => GetString("Nikon17bit");
    public static string AlgName_UserProgram => GetString("AlgName_UserProgram");
    public static string SyvaZoServerNotRunning => GetString("SyvaZoServerNotRunning");
    public static string ContextMenu_RemoveFromRecent => GetString("ContextMenu_RemoveFromRecent");
    public static string FloatingDataRecUsedText_Disabled => GetString("FloatingDataRecUsedText_Disabled");
    public static string Shortcut_SpecifyKey => GetString("Shortcut_SpecifyKey");
    public static string FposView_CyclesCounterTip => GetString("FposView_CyclesCounterTip");
    public static string FollowerOffsetTT => GetString("FollowerOffsetTT");
    public static string ModelSuggestVM_SuggestingFullModel => GetString("ModelSuggestVM_SuggestingFullModel");
    public static string ChartM_PositionError => GetString("ChartM_PositionError");
    public static string Button_OpenFile => GetString("Button_OpenFile");
    public static string PacketSize => GetString("PacketSize");
    public static string MicroAmpPerCount => GetString("MicroAmpPerCount");
    public static string PropertiesBlockPortsControl_InPorts => GetString("PropertiesBlockPortsControl_InPorts");
    public static string FW_ReplaceExistingFW => GetString("FW_ReplaceExistingFW");
    public static string AxisStatuses_MotionEndedTip => GetString("AxisStatuses_MotionEndedTip");
    public static string ParameterInvalid => GetString("ParameterInvalid");
    public static string PositionRange_Position2ToolTip => GetString("PositionRange_Position2ToolTip");
    public static string Info_ActualControllerConnectivityInfo => GetString("Info_ActualControllerConnectivityInfo");
    public static string FastIdentHandler_NewResultFileTT => GetString("FastIdentHandler_NewResultFileTT");
    /// <summary>
    /// Short generic keys such as Name, Cancel, Sum and Units share one flat key space with
    /// feature-prefixed keys. A duplicate property name would not compile and each literal mirrors
    /// its property name, so no two properties in this declaration can request the same key.
    /// </summary>
    public static string Name => GetString("Name");
    public static string ManageArrays_Error_Downloading => GetString("ManageArrays_Error_Downloading");
    public static string TestMode1 => GetString("TestMode1");
    public static string FloatingDOut_Title => GetString("FloatingDOut_Title");
    public static string HomingFlexible_ModeLimitSwitch => GetString("HomingFlexible_ModeLimitSwitch");
    public static string Cancel => GetString("Cancel");
    /// <summary>
    /// Unit labels such as Kg, MicroSec and MicroAmpPerCount are looked up like any other text. The
    /// getter converts nothing, so which label is shown has no effect on the scale of any value
    /// shown beside it.
    /// </summary>
    public static string Kg => GetString("Kg");
    public static string Learn_RelativeTargetToolTip => GetString("Learn_RelativeTargetToolTip");
    public static string TableModifiedWarning => GetString("TableModifiedWarning");
    public static string AxisStatusesView_MotorCurrent => GetString("AxisStatusesView_MotorCurrent");
    public static string Error_CalculatedParameterExceedsRange => GetString("Error_CalculatedParameterExceedsRange");
    public static string UPErrorToolTip => GetString("UPErrorToolTip");
    public static string DesignControlParams_UploadWarning => GetString("DesignControlParams_UploadWarning");
    public static string ForceInjectAmplitudeRange => GetString("ForceInjectAmplitudeRange");
    public static string Trigger1 => GetString("Trigger1");
    public static string PanelConfig_MainEncoder => GetString("PanelConfig_MainEncoder");
    public static string SegSetMaxVelJump_PositionLabel => GetString("SegSetMaxVelJump_PositionLabel");
    public static string FloatingSupport_SessionConfiguration => GetString("FloatingSupport_SessionConfiguration");
    public static string Redo => GetString("Redo");
    public static string Config_Feedback_Normal => GetString("Config_Feedback_Normal");
    public static string Tab_CNC => GetString("Tab_CNC");
    public static string SetupView_Conservative => GetString("SetupView_Conservative");
    public static string Measurement2 => GetString("Measurement2");
    public static string Mode_OptimalSettlingByTime => GetString("Mode_OptimalSettlingByTime");
    public static string DCStatuses_UsageMode => GetString("DCStatuses_UsageMode");
    public static string MicroSec => GetString("MicroSec");
    public static string PtpMotionView_WaitTimeBetweenRepetitionsTextBoxTT => GetString("PtpMotionView_WaitTimeBetweenRepetitionsTextBoxTT");
    public static string Source => GetString("Source");
    public static string ALS_ExpertView_RequiredPerformance => GetString("ALS_ExpertView_RequiredPerformance");
    public static string ALS_ContainerView_ExpertTune => GetString("ALS_ContainerView_ExpertTune");
    public static string GainPhaseRatioTT => GetString("GainPhaseRatioTT");
    public static string ModelSuggestVM_FailedOptimizing => GetString("ModelSuggestVM_FailedOptimizing");
    public static string General_SelectPlantFile => GetString("General_SelectPlantFile");
    public static string InvalidXmlFile => GetString("InvalidXmlFile");
    public static string DCControl_MotorsAre => GetString("DCControl_MotorsAre");
    public static string ForceOverPIVLoopNote => GetString("ForceOverPIVLoopNote");
    public static string ElseBlockDesc => GetString("ElseBlockDesc");
    public static string FloatingUPConsole_ContinueCollecting => GetString("FloatingUPConsole_ContinueCollecting");
    public static string Status_OpenLoop => GetString("Status_OpenLoop");
    public static string MeasureSpring => GetString("MeasureSpring");
    public static string ConvertFromG_FailedConverting => GetString("ConvertFromG_FailedConverting");
    public static string ManualLockCommand => GetString("ManualLockCommand");
    public static string DesignMain_UnknownErrorCode => GetString("DesignMain_UnknownErrorCode");
    public static string NetworkAdapter_Pinging => GetString("NetworkAdapter_Pinging");
    public static string EventControl_Using1And2 => GetString("EventControl_Using1And2");
    public static string Error_NoTestsDefined => GetString("Error_NoTestsDefined");
    public static string PointToPointResponse => GetString("PointToPointResponse");
    public static string GraphicViewerControl_UploadingExceedsTime => GetString("GraphicViewerControl_UploadingExceedsTime");
    public static string PerformAutoDataRec => GetString("PerformAutoDataRec");
    public static string Feedback_ErrMap_Uploading => GetString("Feedback_ErrMap_Uploading");
    public static string UnitsLabel => GetString("UnitsLabel");
    public static string FwIdentityView_MaxPeakCL => GetString("FwIdentityView_MaxPeakCL");
    public static string ALS_ExpertView_PIV => GetString("ALS_ExpertView_PIV");
    public static string Mode_ByTemperatureRange => GetString("Mode_ByTemperatureRange");
    public static string PerformAutoPhasing_MotorTypeBrush => GetString("PerformAutoPhasing_MotorTypeBrush");
    public static string Feedback_Event_InvalidStartIndex => GetString("Feedback_Event_InvalidStartIndex");
    public static string ALS_ViewModel_AdjustingForClosedLoopBW => GetString("ALS_ViewModel_AdjustingForClosedLoopBW");
    public static string Tab_StepStr => GetString("Tab_StepStr");
    public static string VectorAxis_InvalidTargetValue => GetString("VectorAxis_InvalidTargetValue");
    public static string LongTrajectoryView_TotalSegments => GetString("LongTrajectoryView_TotalSegments");
    public static string IdentAutomations_HarmonicQualityUpperThreshold => GetString("IdentAutomations_HarmonicQualityUpperThreshold");
    public static string DesignMain_ConsultMessage => GetString("DesignMain_ConsultMessage");
    public static string DisableCommand => GetString("DisableCommand");
    public static string MessagesSequence => GetString("MessagesSequence");
    public static string PageNamePerformance => GetString("PageNamePerformance");
    public static string PhaseLineTitle => GetString("PhaseLineTitle");
    public static string ALS_AdvancedView_KeepActuals => GetString("ALS_AdvancedView_KeepActuals");
    public static string FloatingTacho_OffsetToolTip => GetString("FloatingTacho_OffsetToolTip");
    public static string ListManager_AllSelectedItems => GetString("ListManager_AllSelectedItems");
    /// <summary>
    /// AxisMap_AxisB and AxisMap_AxisE each carry their axis letter inside a fixed key. The letter
    /// is never a parameter, so each one resolves independently, and they share only the prefix.
    /// </summary>
    public static string AxisMap_AxisB => GetString("AxisMap_AxisB");
    public static string AxisMap_AxisE => GetString("AxisMap_AxisE");
    public static string ReverseLimitationTT => GetString("ReverseLimitationTT");
    public static string InsideRange => GetString("InsideRange");
    public static string Description_CNCB_CornersGain => GetString("Description_CNCB_CornersGain");
    public static string CustomObj_ObjectNumber => GetString("CustomObj_ObjectNumber");
    public static string Hysteresis => GetString("Hysteresis");
    public static string Direction_InvertEncDirToolTip => GetString("Direction_InvertEncDirToolTip");
    public static string AutoTuneWindow_ReadFromController => GetString("AutoTuneWindow_ReadFromController");
    public static string RemoteFPGA_FileName => GetString("RemoteFPGA_FileName");
    public static string UPSnapshotControl_LoadConfigTip => GetString("UPSnapshotControl_LoadConfigTip");
    public static string FloatingIOsFuncs_ZeroHiddenIOs => GetString("FloatingIOsFuncs_ZeroHiddenIOs");
    public static string IdentAutomations_Degrees => GetString("IdentAutomations_Degrees");
    /// <summary>
    /// Despite the Format prefix, this getter does no number formatting. It returns only the text
    /// stored under "FormatInf_NaN".
    /// </summary>
    public static string FormatInf_NaN => GetString("FormatInf_NaN");
    public static string EasyDataRecView_Pos => GetString("EasyDataRecView_Pos");
    public static string Status_Segment => GetString("Status_Segment");
    public static string Anomaly_BoundsGenerationFailed => GetString("Anomaly_BoundsGenerationFailed");
    /// <summary>
    /// The name is used as it stands: the getter passes "IntoConFltSnapVal10" with its trailing 10
    /// intact. Nothing here relates it to any other numbered key.
    /// </summary>
    public static string IntoConFltSnapVal10 => GetString("IntoConFltSnapVal10");
    public static string Vertical => GetString("Vertical");
    public static string DCControl_Tools => GetString("DCControl_Tools");
    public static string FW_OpenConnectionFailed => GetString("FW_OpenConnectionFailed");
    public static string CurrentTuning_MeasureToolTip => GetString("CurrentTuning_MeasureToolTip");
    public static string Tab_OperationStr => GetString("Tab_OperationStr");
    public static string PanelConfig_DualLoopRatioTooltip => GetString("PanelConfig_DualLoopRatioTooltip");
    public static string StatsVM_CantCalc_TT => GetString("StatsVM_CantCalc_TT");
    public static string MotorParametersPartiallyUpdated => GetString("MotorParametersPartiallyUpdated");
    public static string EventControl_PulseWidthTooltipNano => GetString("EventControl_PulseWidthTooltipNano");
    public static string ParamTextBlockTT => GetString("ParamTextBlockTT");
    public static string GlobalVarUsage => GetString("GlobalVarUsage");
    public static string DCStatuses_DisableOutputStatuses => GetString("DCStatuses_DisableOutputStatuses");
    /// <summary>
    /// This message text only names a condition. Reading AliasAxis_AxisDefinedMoreThanOnce inspects
    /// no axis definitions, so any check for an axis defined twice happens wherever the text is
    /// used.
    /// </summary>
    public static string AliasAxis_AxisDefinedMoreThanOnce => GetString("AliasAxis_AxisDefinedMoreThanOnce");
    public static string Constant => GetString("Constant");
    public static string BackupBeforeDownloading => GetString("BackupBeforeDownloading");
    public static string SaveFromControllerToFileTip => GetString("SaveFromControllerToFileTip");
    public static string CiEncFiltToolTip => GetString("CiEncFiltToolTip");
    public static string Seg_CornerParams_MinAngleRange => GetString("Seg_CornerParams_MinAngleRange");
    public static string MessageHandler_CalculateJRATGain => GetString("MessageHandler_CalculateJRATGain");
    public static string CurrentTuning_DisableCurrentCommand => GetString("CurrentTuning_DisableCurrentCommand");
    public static string IdentView_AISSetupFile => GetString("IdentView_AISSetupFile");
    /// <summary>
    /// Adding a string means writing one more property in this same pattern and adding a resource
    /// entry under the identical key. Entries have no required order, so the new property can go
    /// anywhere in the class. The getters themselves touch no shared state.
    /// </summary>
    public static string LoggingDetails => GetString("LoggingDetails");
  }
}
