/*
 * Exposes each translated text as a read-only static property of Local. Each property passes its
 * own name, as a string literal, to the class's GetString and returns the result unchanged. The
 * properties share no state and keep no cached value, so every read is a fresh call. Their
 * declaration order has no effect, and callers reach any text directly as Local.Name. The code
 * relies on one rule: each literal key must match an entry in the resources that GetString reads.
 */
using System.Resources;

namespace QualaTix
{
    public partial class Local
    {
        /// <summary>
        /// Every property below follows this shape, with a literal that equals the property name
        /// character for character. The compiler does not check the literal against anything. A
        /// refactoring rename of the property therefore leaves "HelpWnd_AssignValues" untouched,
        /// and the same text is still returned. Editing only the literal instead sends a different
        /// key to GetString, which no longer names the entry this property used to read.
        /// </summary>
        public static string HelpWnd_AssignValues { get { return GetString("HelpWnd_AssignValues"); } }
        /// <summary>
        /// There is no backing field and no setter, so callers cannot assign a replacement text. No
        /// instance of Local is needed either. Reading Local.PanelConfig_CurrentPositionReading
        /// twice makes two separate GetString calls, because nothing in this property stores the
        /// first result.
        /// </summary>
        public static string PanelConfig_CurrentPositionReading { get { return GetString("PanelConfig_CurrentPositionReading"); } }
        /// <summary>
        /// The property adds no checks of its own and no try/catch. Whatever GetString returns for
        /// "TuneSetup_IdentificationCurrentNotValidError" reaches the caller unchanged, and any
        /// exception GetString throws for this key propagates straight out of the getter to the
        /// code that read the property.
        /// </summary>
        public static string TuneSetup_IdentificationCurrentNotValidError { get { return GetString("TuneSetup_IdentificationCurrentNotValidError"); } }
        public static string TableElementsMessage { get { return GetString("TableElementsMessage"); } }
        public static string InvalidInputData { get { return GetString("InvalidInputData"); } }
        /// <summary>
        /// PropertiesBlockDialogWindow_Title and PropertiesBlockDialogWindow_StateMachineColor
        /// share a prefix, but the prefix is not a separate lookup step. Each property hands
        /// GetString one complete key, so changing the text of one entry never alters the other.
        /// </summary>
        public static string PropertiesBlockDialogWindow_Title { get { return GetString("PropertiesBlockDialogWindow_Title"); } }
        public static string ConvertFromG_WaitForGenData { get { return GetString("ConvertFromG_WaitForGenData"); } }
        public static string CheckOutOfLimitsDescription { get { return GetString("CheckOutOfLimitsDescription"); } }
        /// <summary>
        /// ForceTuning_Feedback, Feedback_ErrMap_AffectEntireTable and the plain Feedback further
        /// down are three unrelated keys. A key that contains "Feedback" is still looked up as a
        /// whole string. Editing the resource entry named "Feedback" therefore leaves the other two
        /// texts as they are.
        /// </summary>
        public static string ForceTuning_Feedback { get { return GetString("ForceTuning_Feedback"); } }
        public static string LoadAppend { get { return GetString("LoadAppend"); } }
        public static string GantryModeTT { get { return GetString("GantryModeTT"); } }
        /// <summary>
        /// The trailing digits are part of the key. GetString receives "IntoConFltSnapVal12"
        /// exactly, so a resource entry spelled without the "12" or with a different number would
        /// be a different entry and would not be read by this property.
        /// </summary>
        public static string IntoConFltSnapVal12 { get { return GetString("IntoConFltSnapVal12"); } }
        public static string State_Unresolved { get { return GetString("State_Unresolved"); } }
        public static string GantryMain_YawValue { get { return GetString("GantryMain_YawValue"); } }
        public static string PropertiesBlockDialogWindow_StateMachineColor { get { return GetString("PropertiesBlockDialogWindow_StateMachineColor"); } }
        public static string SubType { get { return GetString("SubType"); } }
        public static string SnapshotView_Snapshots { get { return GetString("SnapshotView_Snapshots"); } }
        /// <summary>
        /// No formatting happens here: the string is returned exactly as GetString gives it. If a
        /// caller combines this text with names or values, that work is done by the caller after
        /// the read, not inside this getter.
        /// </summary>
        public static string RequiresFunctionParameterError { get { return GetString("RequiresFunctionParameterError"); } }
        public static string Feedback_ErrMap_AffectEntireTable { get { return GetString("Feedback_ErrMap_AffectEntireTable"); } }
        public static string LockSourcePolarityToolTip { get { return GetString("LockSourcePolarityToolTip"); } }
        public static string CodeCleaner_ErrorControlFlow { get { return GetString("CodeCleaner_ErrorControlFlow"); } }
        public static string ConsecutiveGoToLabelsError { get { return GetString("ConsecutiveGoToLabelsError"); } }
        public static string AutoTuneWindow_RepeatingMotionWithIncreasedRecTime { get { return GetString("AutoTuneWindow_RepeatingMotionWithIncreasedRecTime"); } }
        public static string Error_UnrecognizedControllerParameter { get { return GetString("Error_UnrecognizedControllerParameter"); } }
        public static string RunSequence_ReportsFolder { get { return GetString("RunSequence_ReportsFolder"); } }
        public static string FloatingIOsFuncs_Title { get { return GetString("FloatingIOsFuncs_Title"); } }
        public static string ALS_ViewModel_AtLeastOnePlant { get { return GetString("ALS_ViewModel_AtLeastOnePlant"); } }
        /// <summary>
        /// Tooltip_SaturationMany here and Tooltip_SaturationHeavy further down differ only in
        /// their last word. They are still two independent keys with two independent resource
        /// entries, and a change to one text never shows up under the other.
        /// </summary>
        public static string Tooltip_SaturationMany { get { return GetString("Tooltip_SaturationMany"); } }
        public static string TargetTooltip { get { return GetString("TargetTooltip"); } }
        public static string HomingStep_LockSource { get { return GetString("HomingStep_LockSource"); } }
        public static string ConvertFromG_ExtruderAsSlaveCValue { get { return GetString("ConvertFromG_ExtruderAsSlaveCValue"); } }
        public static string ControllerFeatureNotSupported { get { return GetString("ControllerFeatureNotSupported"); } }
        public static string SuggestButtonTT { get { return GetString("SuggestButtonTT"); } }
        public static string DCStatuses_RunScheme { get { return GetString("DCStatuses_RunScheme"); } }
        public static string SettingsHandler_FileRecovered { get { return GetString("SettingsHandler_FileRecovered"); } }
        public static string Gearing_UsingMasterProfiler { get { return GetString("Gearing_UsingMasterProfiler"); } }
        public static string CommunicationConnection_Info_PortUnavailable { get { return GetString("CommunicationConnection_Info_PortUnavailable"); } }
        public static string PanelConfig_MotorOff { get { return GetString("PanelConfig_MotorOff"); } }
        public static string ConvertFromG_ConversionInProgress { get { return GetString("ConvertFromG_ConversionInProgress"); } }
        public static string SinCosInfoText { get { return GetString("SinCosInfoText"); } }
        public static string GeneralInput { get { return GetString("GeneralInput"); } }
        /// <summary>
        /// TooltipReset, Tooltip_SaturationMany and ToolTip_CBOX_Select spell the word with
        /// different casing. Each literal is passed to GetString exactly as written, casing
        /// included, so every entry is kept under the spelling its own property uses.
        /// </summary>
        public static string TooltipReset { get { return GetString("TooltipReset"); } }
        public static string DataRecordingViewer { get { return GetString("DataRecordingViewer"); } }
        public static string ConnectionType { get { return GetString("ConnectionType"); } }
        public static string ConfigCommunication_Actual { get { return GetString("ConfigCommunication_Actual"); } }
        /// <summary>
        /// Single-word keys such as Phasing, Signal, Expression and From share one flat key space
        /// with the prefixed keys. C# allows each member name only once in Local, across every
        /// partial declaration of the class. A second property named Phasing anywhere in the class
        /// therefore fails to compile rather than silently shadowing this one.
        /// </summary>
        public static string Phasing { get { return GetString("Phasing"); } }
        public static string SegCornerParams_Error { get { return GetString("SegCornerParams_Error"); } }
        public static string ModelUseV_SaveAsDesignFile { get { return GetString("ModelUseV_SaveAsDesignFile"); } }
        public static string IdentSetup_PostProcessTT { get { return GetString("IdentSetup_PostProcessTT"); } }
        public static string FloatingHealth_LastSettlingTime { get { return GetString("FloatingHealth_LastSettlingTime"); } }
        public static string Error_FailedCalculatingOmegaNoRealPositiveRoots { get { return GetString("Error_FailedCalculatingOmegaNoRealPositiveRoots"); } }
        public static string IdentAutomations_MaximalGainChange { get { return GetString("IdentAutomations_MaximalGainChange"); } }
        public static string IdentQuickRunView_AddInjectText { get { return GetString("IdentQuickRunView_AddInjectText"); } }
        public static string FloatingTacho_TachoInputAdjustment { get { return GetString("FloatingTacho_TachoInputAdjustment"); } }
        public static string EncodersRangeView_AtLayer { get { return GetString("EncodersRangeView_AtLayer"); } }
        public static string UpdatedParameters { get { return GetString("UpdatedParameters"); } }
        public static string Tools_User_ActiveAxis { get { return GetString("Tools_User_ActiveAxis"); } }
        public static string ParametersUpload_SelectiveUpload { get { return GetString("ParametersUpload_SelectiveUpload"); } }
        public static string IdeControl_CantPerformStepEndOfProgram { get { return GetString("IdeControl_CantPerformStepEndOfProgram"); } }
        public static string ControllerData_ECAMTableLabel { get { return GetString("ControllerData_ECAMTableLabel"); } }
        public static string SnapshotManagerShortcuts { get { return GetString("SnapshotManagerShortcuts"); } }
        public static string PrintfDesc { get { return GetString("PrintfDesc"); } }
        public static string ALS_ViewModel_MissingGainChartData { get { return GetString("ALS_ViewModel_MissingGainChartData"); } }
        /// <summary>
        /// HomingStep_Param8 has no numbered siblings in this list; the 8 is just a fixed character
        /// of the literal. The property neither builds a key from a number nor loops over indexes,
        /// so each numbered text needs a property of its own.
        /// </summary>
        public static string HomingStep_Param8 { get { return GetString("HomingStep_Param8"); } }
        public static string IndirectArrayAccessNotSupportedError { get { return GetString("IndirectArrayAccessNotSupportedError"); } }
        public static string UserLedBitCondition_BitConditions { get { return GetString("UserLedBitCondition_BitConditions"); } }
        /// <summary>
        /// Nominal180 and Nominal300 follow the same rule. Each literal, digits included, is one
        /// fixed key, and the getter passes it unchanged. Reading Local.Nominal180 calls
        /// GetString("Nominal180") and returns its result, and nothing in the code relates that key
        /// to "Nominal300".
        /// </summary>
        public static string Nominal180 { get { return GetString("Nominal180"); } }
        public static string EasyDataRecView_ForAllMembers { get { return GetString("EasyDataRecView_ForAllMembers"); } }
        public static string AutomaticByDiscreteInput { get { return GetString("AutomaticByDiscreteInput"); } }
        public static string AutoPhasing_StepAccuracy { get { return GetString("AutoPhasing_StepAccuracy"); } }
        public static string OperMode_FIFOPosTypeTip { get { return GetString("OperMode_FIFOPosTypeTip"); } }
        public static string PanelConfig_SWReverseLimit { get { return GetString("PanelConfig_SWReverseLimit"); } }
        public static string Error_EmptyMachineSN { get { return GetString("Error_EmptyMachineSN"); } }
        public static string Tools_User_AppendToolTip { get { return GetString("Tools_User_AppendToolTip"); } }
        public static string OutputABZ0 { get { return GetString("OutputABZ0"); } }
        public static string DCDiagramControlM_FileVersionNewer { get { return GetString("DCDiagramControlM_FileVersionNewer"); } }
        public static string TemperatureRange_ScheduleTemp5ToolTip { get { return GetString("TemperatureRange_ScheduleTemp5ToolTip"); } }
        public static string TrigTypeInfoText_IntoRange { get { return GetString("TrigTypeInfoText_IntoRange"); } }
        public static string TT_AccFFW { get { return GetString("TT_AccFFW"); } }
        public static string Tooltip_SaturationHeavy { get { return GetString("Tooltip_SaturationHeavy"); } }
        public static string DefineSourceSignal { get { return GetString("DefineSourceSignal"); } }
        public static string CiInfo_Error_UnknownState { get { return GetString("CiInfo_Error_UnknownState"); } }
        public static string Error_AccelFact { get { return GetString("Error_AccelFact"); } }
        public static string ClearModel { get { return GetString("ClearModel"); } }
        public static string Error_UnsupportedMeasure { get { return GetString("Error_UnsupportedMeasure"); } }
        public static string PanelConfig_EnableMotorBrake { get { return GetString("PanelConfig_EnableMotorBrake"); } }
        public static string InvalidTimeout { get { return GetString("InvalidTimeout"); } }
        public static string From { get { return GetString("From"); } }
        public static string TrigTypeInfoText_GreaterThan { get { return GetString("TrigTypeInfoText_GreaterThan"); } }
        public static string AnalysisType { get { return GetString("AnalysisType"); } }
        /// <summary>
        /// These getters hold no state of their own, so reads from several threads at once share no
        /// data in this code. Whatever shared state a lookup touches lies inside GetString, not
        /// here.
        /// </summary>
        public static string Tab_RunSequence { get { return GetString("Tab_RunSequence"); } }
        public static string AnyPointSrcWnd_CancelTT { get { return GetString("AnyPointSrcWnd_CancelTT"); } }
        public static string ChartTitle_Empty { get { return GetString("ChartTitle_Empty"); } }
        public static string PanelConfig_SelectedAxis { get { return GetString("PanelConfig_SelectedAxis"); } }
        public static string NetworkAdapter_IPAddress { get { return GetString("NetworkAdapter_IPAddress"); } }
        public static string PlantParamsView_UsePlantToolTip { get { return GetString("PlantParamsView_UsePlantToolTip"); } }
        public static string ConstVelView_SpeedTextBoxTT { get { return GetString("ConstVelView_SpeedTextBoxTT"); } }
        public static string Statuses_PosGain { get { return GetString("Statuses_PosGain"); } }
        public static string Expression { get { return GetString("Expression"); } }
        public static string BatchConverter_MergeSuccess { get { return GetString("BatchConverter_MergeSuccess"); } }
        /// <summary>
        /// "PanelConfig_TargetLockWindow" is a prefix of the key read by
        /// PanelConfig_TargetLockWindowTooltip. Each getter sends its full literal, so the shorter
        /// key never picks up the longer entry or the reverse. The two texts are edited and
        /// translated separately.
        /// </summary>
        public static string PanelConfig_TargetLockWindow { get { return GetString("PanelConfig_TargetLockWindow"); } }
        public static string MotionsEndedState_MotionTimeout { get { return GetString("MotionsEndedState_MotionTimeout"); } }
        public static string DataLogger_Error_Connection { get { return GetString("DataLogger_Error_Connection"); } }
        public static string ListManager_RemoveAllConfirmation { get { return GetString("ListManager_RemoveAllConfirmation"); } }
        public static string ManuallyForced { get { return GetString("ManuallyForced"); } }
        public static string TimeResponsePrefV_ForSinusoidalCommand { get { return GetString("TimeResponsePrefV_ForSinusoidalCommand"); } }
        public static string DInMode_ChangeSpeedToNew { get { return GetString("DInMode_ChangeSpeedToNew"); } }
        public static string NPerMSec { get { return GetString("NPerMSec"); } }
        public static string Seg_3dArc_AdditionalInvalid { get { return GetString("Seg_3dArc_AdditionalInvalid"); } }
        public static string IdentSetup_LoadDefaultSetup { get { return GetString("IdentSetup_LoadDefaultSetup"); } }
        public static string RunSequence_Note { get { return GetString("RunSequence_Note"); } }
        public static string Gearing_DirectModeTip { get { return GetString("Gearing_DirectModeTip"); } }
        public static string DCStatuses_GoToTuneMode { get { return GetString("DCStatuses_GoToTuneMode"); } }
        public static string IdentSetup_LoadAllTT { get { return GetString("IdentSetup_LoadAllTT"); } }
        public static string HomingFlexible_HomingSequence { get { return GetString("HomingFlexible_HomingSequence"); } }
        public static string IdeControl_Cut { get { return GetString("IdeControl_Cut"); } }
        public static string TryRaisingPositionRange { get { return GetString("TryRaisingPositionRange"); } }
        public static string MillivoltPeak { get { return GetString("MillivoltPeak"); } }
        public static string FposView_TargetPosition { get { return GetString("FposView_TargetPosition"); } }
        /// <summary>
        /// Because nothing is cached, each read returns whatever GetString gives at that moment. A
        /// caller that stores the string keeps that exact text afterwards, since .NET strings are
        /// immutable. A stored copy therefore does not follow any later change in what GetString
        /// returns for "GraphicViewerControl_UploadExceedsTimeNotAllowed".
        /// </summary>
        public static string GraphicViewerControl_UploadExceedsTimeNotAllowed { get { return GetString("GraphicViewerControl_UploadExceedsTimeNotAllowed"); } }
        public static string NumberTypes_InvalidConstantDecimalPointRequired { get { return GetString("NumberTypes_InvalidConstantDecimalPointRequired"); } }
        public static string ToolTip_AutoPhasingStatusNew { get { return GetString("ToolTip_AutoPhasingStatusNew"); } }
        public static string VectorMotion_ArcCenter { get { return GetString("VectorMotion_ArcCenter"); } }
        public static string PtpMotionView_NumberOfRepetitionsTextBoxTT { get { return GetString("PtpMotionView_NumberOfRepetitionsTextBoxTT"); } }
        public static string NPerA { get { return GetString("NPerA"); } }
        public static string UnitsLengthError { get { return GetString("UnitsLengthError"); } }
        public static string ZeroSignalLogic { get { return GetString("ZeroSignalLogic"); } }
        public static string SaveAsPlantFile { get { return GetString("SaveAsPlantFile"); } }
        public static string ContextMenuHandler_ResetMarkersPosition { get { return GetString("ContextMenuHandler_ResetMarkersPosition"); } }
        public static string MaxFreq { get { return GetString("MaxFreq"); } }
        public static string ApplyPosCommandToolTip1 { get { return GetString("ApplyPosCommandToolTip1"); } }
        public static string RecordedPackets { get { return GetString("RecordedPackets"); } }
        public static string MapType { get { return GetString("MapType"); } }
        public static string DrawWatchWnd_Scheme { get { return GetString("DrawWatchWnd_Scheme"); } }
        public static string ForceGainMustBePositive { get { return GetString("ForceGainMustBePositive"); } }
        public static string LockControl_MainPositionEvent { get { return GetString("LockControl_MainPositionEvent"); } }
        public static string HomingFlexible_DirNegative { get { return GetString("HomingFlexible_DirNegative"); } }
        public static string Status_Homing { get { return GetString("Status_Homing"); } }
        public static string SegSetMaxVelJump_Ignore { get { return GetString("SegSetMaxVelJump_Ignore"); } }
        public static string ToolTip_CBOX_Select { get { return GetString("ToolTip_CBOX_Select"); } }
        public static string FloatingSupport_SaveAsFile { get { return GetString("FloatingSupport_SaveAsFile"); } }
        public static string IdentQuickRunView_InjectForceAInitialTT { get { return GetString("IdentQuickRunView_InjectForceAInitialTT"); } }
        public static string ShapingInput_SecondDampingFactor { get { return GetString("ShapingInput_SecondDampingFactor"); } }
        public static string ParametersUpload_ToFile { get { return GetString("ParametersUpload_ToFile"); } }
        public static string NoUserProgram { get { return GetString("NoUserProgram"); } }
        public static string SplineTypes_LeftSlope { get { return GetString("SplineTypes_LeftSlope"); } }
        public static string SlowApproach_ChangeSpeedAtToolTip { get { return GetString("SlowApproach_ChangeSpeedAtToolTip"); } }
        public static string PanelConfig_AxisIsActive { get { return GetString("PanelConfig_AxisIsActive"); } }
        public static string PanelConfig_TargetLockWindowTooltip { get { return GetString("PanelConfig_TargetLockWindowTooltip"); } }
        public static string ClearAllWarning { get { return GetString("ClearAllWarning"); } }
        public static string HeaderLabel_TmpTh1 { get { return GetString("HeaderLabel_TmpTh1"); } }
        public static string MapTypeDimensionTip { get { return GetString("MapTypeDimensionTip"); } }
        public static string FeedForward { get { return GetString("FeedForward"); } }
        public static string InsertBuiltInFunction { get { return GetString("InsertBuiltInFunction"); } }
        public static string MotorOn_NoPhasingTT { get { return GetString("MotorOn_NoPhasingTT"); } }
        public static string CurrentCommandSource { get { return GetString("CurrentCommandSource"); } }
        public static string Seg_3dArc { get { return GetString("Seg_3dArc"); } }
        public static string SegWaitInput_Discrete { get { return GetString("SegWaitInput_Discrete"); } }
        /// <summary>
        /// The underscores between the digits in HWP_1_5 are ordinary characters of the identifier,
        /// and the literal repeats them. The property name and the key therefore still match
        /// exactly: the key is "HWP_1_5", and GetString receives that string as spelled.
        /// </summary>
        public static string HWP_1_5 { get { return GetString("HWP_1_5"); } }
        public static string Error_OnlyBrushlessSupported { get { return GetString("Error_OnlyBrushlessSupported"); } }
        public static string Feedback_Event_TableChangesLost { get { return GetString("Feedback_Event_TableChangesLost"); } }
        public static string Identification { get { return GetString("Identification"); } }
        public static string EncodersRangeView_NegateTableTT { get { return GetString("EncodersRangeView_NegateTableTT"); } }
        public static string GlobalSetup_VerifyWithinReference { get { return GetString("GlobalSetup_VerifyWithinReference"); } }
        public static string IdeStatuses_HaltToolTip { get { return GetString("IdeStatuses_HaltToolTip"); } }
        public static string DataRecVectorsChartM_FailedReadingFile { get { return GetString("DataRecVectorsChartM_FailedReadingFile"); } }
        public static string InvalidMFileName { get { return GetString("InvalidMFileName"); } }
        public static string CurrentOpenLoop_CurrentDurationToolTip { get { return GetString("CurrentOpenLoop_CurrentDurationToolTip"); } }
        public static string Statuses_EstimatedJRAT { get { return GetString("Statuses_EstimatedJRAT"); } }
        public static string FloatingAux_ChartTimeFrame { get { return GetString("FloatingAux_ChartTimeFrame"); } }
        public static string SINAndCOS { get { return GetString("SINAndCOS"); } }
        public static string HighestFrequency { get { return GetString("HighestFrequency"); } }
        public static string MotorLearn_AutomaticMode { get { return GetString("MotorLearn_AutomaticMode"); } }
        public static string AnalysisPerformance_StepVerticalMarkersRequired { get { return GetString("AnalysisPerformance_StepVerticalMarkersRequired"); } }
        public static string UseAnalogInput { get { return GetString("UseAnalogInput"); } }
        public static string GapSuggest_Title { get { return GetString("GapSuggest_Title"); } }
        public static string TT_Accel { get { return GetString("TT_Accel"); } }
        public static string ManageArrays_Error_FileContainsNoParameters { get { return GetString("ManageArrays_Error_FileContainsNoParameters"); } }
        /// <summary>
        /// The getter only returns a message text and does no range checking.
        /// Error_InputMustBeInRange and Error_ValidIndexRange below are read the same way as every
        /// other key, and the checks those messages describe run wherever the caller performs them.
        /// </summary>
        public static string Error_InputMustBeInRange { get { return GetString("Error_InputMustBeInRange"); } }
        public static string I2TLimitCurrentRef { get { return GetString("I2TLimitCurrentRef"); } }
        public static string CiStatusFaultTT { get { return GetString("CiStatusFaultTT"); } }
        public static string HomingStep_At { get { return GetString("HomingStep_At"); } }
        public static string Tab_ModeSwitching { get { return GetString("Tab_ModeSwitching"); } }
        public static string ManageArrays_Error_SelectArrayToUpload { get { return GetString("ManageArrays_Error_SelectArrayToUpload"); } }
        public static string SpeedACRMS { get { return GetString("SpeedACRMS"); } }
        public static string IdentDataTemplates_AppendResult { get { return GetString("IdentDataTemplates_AppendResult"); } }
        public static string ActionSetup_Mask { get { return GetString("ActionSetup_Mask"); } }
        public static string ShapingInput_FirstFrequency { get { return GetString("ShapingInput_FirstFrequency"); } }
        public static string Status_AndAFR { get { return GetString("Status_AndAFR"); } }
        public static string Scope_NoDataToSave { get { return GetString("Scope_NoDataToSave"); } }
        public static string SetupNotApplied { get { return GetString("SetupNotApplied"); } }
        public static string ALS_AdvancedView_RequiredPerformance { get { return GetString("ALS_AdvancedView_RequiredPerformance"); } }
        /// <summary>
        /// EmptyTextBlock and ChartTitle_Empty read their entries from resources like every other
        /// key. The getter does not construct or substitute a value itself, so what callers receive
        /// is whatever the resources hold under that name.
        /// </summary>
        public static string EmptyTextBlock { get { return GetString("EmptyTextBlock"); } }
        public static string Error_ValidIndexRange { get { return GetString("Error_ValidIndexRange"); } }
        public static string ClosedLoop_GainTitle { get { return GetString("ClosedLoop_GainTitle"); } }
        public static string TriggerType_FallingEdge { get { return GetString("TriggerType_FallingEdge"); } }
        public static string DistReject_UPMDistRejectToolTip { get { return GetString("DistReject_UPMDistRejectToolTip"); } }
        public static string CalibrationVelocityTT { get { return GetString("CalibrationVelocityTT"); } }
        public static string SlowApproach_Negative { get { return GetString("SlowApproach_Negative"); } }
        public static string ChartsM_GridColorStr { get { return GetString("ChartsM_GridColorStr"); } }
        public static string ToolTip_PhasingCurrent { get { return GetString("ToolTip_PhasingCurrent"); } }
        public static string InjectionOn { get { return GetString("InjectionOn"); } }
        public static string JitterView_FailuresThresholdTextBoxTT { get { return GetString("JitterView_FailuresThresholdTextBoxTT"); } }
        public static string CiFrequencyTT { get { return GetString("CiFrequencyTT"); } }
        public static string GantryParams_VelPiInt { get { return GetString("GantryParams_VelPiInt"); } }
        public static string DInMode_RLS { get { return GetString("DInMode_RLS"); } }
        public static string MinVBusToolTip { get { return GetString("MinVBusToolTip"); } }
        public static string FilterDialogMessage { get { return GetString("FilterDialogMessage"); } }
        public static string HistoryWindowView_Title { get { return GetString("HistoryWindowView_Title"); } }
        public static string Scheduling_ByPulseDirection { get { return GetString("Scheduling_ByPulseDirection"); } }
        public static string AliasAxis_InvalidAxisFormat { get { return GetString("AliasAxis_InvalidAxisFormat"); } }
        public static string ConfigCommunication_Samples { get { return GetString("ConfigCommunication_Samples"); } }
        public static string MessageHandler_SemiAutoTune { get { return GetString("MessageHandler_SemiAutoTune"); } }
        public static string SnapshotNameWnd_SnapshotsManager { get { return GetString("SnapshotNameWnd_SnapshotsManager"); } }
        public static string NotImplementedWizard { get { return GetString("NotImplementedWizard"); } }
        public static string FloatingSupport_LoadFile { get { return GetString("FloatingSupport_LoadFile"); } }
        public static string OnlyFTDI { get { return GetString("OnlyFTDI"); } }
        public static string ALS_ContainerView_DisabledNote { get { return GetString("ALS_ContainerView_DisabledNote"); } }
        public static string AliasAxis_UnsupportedGroupAxis { get { return GetString("AliasAxis_UnsupportedGroupAxis"); } }
        public static string FaultConfigView_UnsupportedController { get { return GetString("FaultConfigView_UnsupportedController"); } }
        /// <summary>
        /// Nominal300 is read exactly like Nominal180 above. Nothing derives one key from the other
        /// or orders them, so each number needs its own property and its own entry with matching
        /// spelling.
        /// </summary>
        public static string Nominal300 { get { return GetString("Nominal300"); } }
        public static string EasyDataRecView_ItemsToRec { get { return GetString("EasyDataRecView_ItemsToRec"); } }
        public static string HeaderLabel_VelTh1 { get { return GetString("HeaderLabel_VelTh1"); } }
        public static string Tab_Graphs { get { return GetString("Tab_Graphs"); } }
        public static string ALS_AdvancedView_SlowerResponse_Help { get { return GetString("ALS_AdvancedView_SlowerResponse_Help"); } }
        public static string LocalsWatchWindow_Function { get { return GetString("LocalsWatchWindow_Function"); } }
        public static string Info_BootFirmwareVersion { get { return GetString("Info_BootFirmwareVersion"); } }
        public static string TimeResponsePrefV_Iterations { get { return GetString("TimeResponsePrefV_Iterations"); } }
        public static string DInMode_Reserved { get { return GetString("DInMode_Reserved"); } }
        /// <summary>
        /// The "TT2" ending is part of the literal "LockControl_LockPositionTT2" and goes unchanged
        /// to GetString. No other property in this list reads "LockControl_LockPositionTT1" or a
        /// key without the digit, and none falls back to one.
        /// </summary>
        public static string LockControl_LockPositionTT2 { get { return GetString("LockControl_LockPositionTT2"); } }
        public static string DCStatuses_Scheme { get { return GetString("DCStatuses_Scheme"); } }
        public static string DesignMain_BCoeffMustBeNonZero { get { return GetString("DesignMain_BCoeffMustBeNonZero"); } }
        public static string IdentDataTemplates_NewResultFileTT { get { return GetString("IdentDataTemplates_NewResultFileTT"); } }
        public static string Draw_InvalidRightSlope { get { return GetString("Draw_InvalidRightSlope"); } }
        public static string AutoTuneWindow_PerformOptimizationProcess { get { return GetString("AutoTuneWindow_PerformOptimizationProcess"); } }
        /// <summary>
        /// Reading Local.Feedback calls GetString("Feedback") and returns the result. The name is
        /// short, but the lookup is the same as for the long keys. It is unrelated to
        /// ForceTuning_Feedback or Feedback_ErrMap_AffectEntireTable, except that their literals
        /// contain the same word.
        /// </summary>
        public static string Feedback { get { return GetString("Feedback"); } }
        public static string MaxVBusAbsToolTip { get { return GetString("MaxVBusAbsToolTip"); } }
        public static string MainAmp1ToolTip { get { return GetString("MainAmp1ToolTip"); } }
        public static string MinLessThanMaxError { get { return GetString("MinLessThanMaxError"); } }
        public static string StallDetectionNote2 { get { return GetString("StallDetectionNote2"); } }
        public static string ReferenceData_Error { get { return GetString("ReferenceData_Error"); } }
        public static string DesiredBWToolTip { get { return GetString("DesiredBWToolTip"); } }
        public static string ShapingInput_Suggest { get { return GetString("ShapingInput_Suggest"); } }
        public static string ToolTip_StepVoltage { get { return GetString("ToolTip_StepVoltage"); } }
        public static string GraphicViewerControl_RecordingCompleteWithError { get { return GetString("GraphicViewerControl_RecordingCompleteWithError"); } }
        public static string FloatingErrLog_TenSec { get { return GetString("FloatingErrLog_TenSec"); } }
        public static string TT_VelGain { get { return GetString("TT_VelGain"); } }
        public static string Status_NotRestored { get { return GetString("Status_NotRestored"); } }
        public static string EventControl_None { get { return GetString("EventControl_None"); } }
        public static string ParametersDownload_SkipEthernetIP { get { return GetString("ParametersDownload_SkipEthernetIP"); } }
        public static string Signal { get { return GetString("Signal"); } }
        public static string PauseCNC { get { return GetString("PauseCNC"); } }
        public static string FloatingIOsFuncs_OrangeEntries { get { return GetString("FloatingIOsFuncs_OrangeEntries"); } }
        public static string AutoPhasing_StepTime { get { return GetString("AutoPhasing_StepTime"); } }
        public static string CBOX_DFormat_Format_Linear { get { return GetString("CBOX_DFormat_Format_Linear"); } }
        public static string NameAlreadyDefinedError { get { return GetString("NameAlreadyDefinedError"); } }
        public static string TimingPerformanceV_CPULoadTooltip { get { return GetString("TimingPerformanceV_CPULoadTooltip"); } }
        public static string ALS_ExpertView_FineTooltip { get { return GetString("ALS_ExpertView_FineTooltip"); } }
        public static string ForceTuning_CurrentPIIntegral { get { return GetString("ForceTuning_CurrentPIIntegral"); } }
        public static string Status_ReferenceChartAndAFR { get { return GetString("Status_ReferenceChartAndAFR"); } }
        public static string ControlParametersNotModified { get { return GetString("ControlParametersNotModified"); } }
        public static string TimeResponsePrefV_ForPointToPointProfile { get { return GetString("TimeResponsePrefV_ForPointToPointProfile"); } }
        public static string FloatingIOsFuncs_DisabledText { get { return GetString("FloatingIOsFuncs_DisabledText"); } }
        public static string PanelConfig_DualLoopMode { get { return GetString("PanelConfig_DualLoopMode"); } }
        public static string Tab_AutoTune { get { return GetString("Tab_AutoTune"); } }
        public static string VelocityForIdentificationPercent { get { return GetString("VelocityForIdentificationPercent"); } }
        /// <summary>
        /// A new text is added by declaring one more property in this same form. Its name must be
        /// used as its literal key, and a resource entry must carry that identical key. Position in
        /// the class makes no difference, but the name must not repeat any existing member of
        /// Local, or the class will not compile.
        /// </summary>
        public static string SetupView_IterationsToCheckToolTip { get { return GetString("SetupView_IterationsToCheckToolTip"); } }
    }

    
}
