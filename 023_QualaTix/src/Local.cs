/*
 * Maps resource keys to translated interface text through static read-only properties on the
 * partial class Local. Each property passes one string literal to a static GetString reachable
 * from Local and returns the result unchanged. No fields or caches exist here, so every read runs
 * the lookup again and gives whatever GetString yields at that moment. The properties share no
 * state and need no call order. Each key literal is spelled exactly like its property name, so one
 * string pairs a property with its resource entry.
 */
namespace QualaTix
{
    using System.CodeDom.Compiler;
    using System.Resources;
    using System.Windows;

    public partial class Local
    {
        /// <summary>
        /// The =&gt; form makes this a get accessor, not a stored field. The lookup runs on each
        /// read rather than once when the type is first used. A caller that keeps the returned
        /// string holds the text as it was at that read, and a later read may return different
        /// text.
        /// </summary>
        public static string ValueTextBoxTT => GetString("ValueTextBoxTT");

        /// <summary>
        /// The key literal repeats the property name, and C# forbids two members with the same name
        /// in one class, even across partial parts. So no two properties here pass the same key. A
        /// property whose literal copied another key would show that other entry's text.
        /// </summary>
        public static string PositionTargetsList => GetString("PositionTargetsList");

        /// <summary>
        /// The underscore belongs to the key itself. GetString receives the whole literal
        /// "UPDataView_RefreshSnapshot" as one string, and this code treats the part before the
        /// underscore as no separate lookup scope.
        /// </summary>
        public static string UPDataView_RefreshSnapshot => GetString("UPDataView_RefreshSnapshot");

        public static string EndOfTaskNotFoundError => GetString("EndOfTaskNotFoundError");

        /// <summary>
        /// Tooltip keys use several suffix spellings, such as TT here and ToolTip, Tooltip and Tip
        /// elsewhere in this class. Each literal must match its own resource entry exactly, so a
        /// new key cannot be built from one suffix pattern.
        /// </summary>
        public static string ClearAllChartsTT => GetString("ClearAllChartsTT");

        public static string ShapingInput_FirstDampingFactor => GetString("ShapingInput_FirstDampingFactor");

        /// <summary>
        /// The order of properties has no effect. Each getter depends only on its own literal and
        /// on GetString, so a new key can go anywhere in the class without changing what any
        /// existing property returns.
        /// </summary>
        public static string SplashScreen_AllRightsReserved => GetString("SplashScreen_AllRightsReserved");

        public static string DCStatusLed_UsingNone_Tooltip => GetString("DCStatusLed_UsingNone_Tooltip");

        public static string AbsoluteTargetToolTip => GetString("AbsoluteTargetToolTip");

        /// <summary>
        /// A one-word key like "Mask" is the entire lookup string. It is not joined with a prefix
        /// or with anything about the caller, so every reader of Mask gets the same entry.
        /// </summary>
        public static string Mask => GetString("Mask");

        public static string Status_InputShaping_On => GetString("Status_InputShaping_On");

        public static string StiffnessK => GetString("StiffnessK");

        public static string SpeedValid_InvalidSpeedValue => GetString("SpeedValid_InvalidSpeedValue");

        public static string ReadingTableFile => GetString("ReadingTableFile");

        public static string FposView_RLSEncountered => GetString("FposView_RLSEncountered");

        public static string DOutMode_InAcceleration => GetString("DOutMode_InAcceleration");

        /// <summary>
        /// Short keys such as "End", "Center", "Allow" and "Remove" are entries of their own. Each
        /// property returns only the text stored under its own literal and never builds it from
        /// other properties.
        /// </summary>
        public static string End => GetString("End");

        public static string TriggerParameterTypeError => GetString("TriggerParameterTypeError");

        public static string DerivativeStart => GetString("DerivativeStart");

        public static string FposTable_CycleNumberTip => GetString("FposTable_CycleNumberTip");

        public static string MaxCurrentTooltip => GetString("MaxCurrentTooltip");

        public static string InputLabel => GetString("InputLabel");

        /// <summary>
        /// Renaming a property does not rename its key. Callers follow the new property name, while
        /// GetString keeps receiving the old literal. Change the literal only together with the
        /// resource entry it names.
        /// </summary>
        public static string Error_Decel => GetString("Error_Decel");

        public static string DesignMain_SubsystemHasUnresolvedInput => GetString("DesignMain_SubsystemHasUnresolvedInput");

        public static string PanelWindow_RefreshAllToolTip => GetString("PanelWindow_RefreshAllToolTip");

        public static string IdentificationDesign => GetString("IdentificationDesign");

        public static string FloatingHealth_Title => GetString("FloatingHealth_Title");

        public static string HomingControl_CancelHoming => GetString("HomingControl_CancelHoming");

        public static string EasyDataRecording => GetString("EasyDataRecording");

        /// <summary>
        /// The trailing digits are part of the literal, so GetString gets "IntoConFltSnapVal11"
        /// exactly as written. No number is parsed out or used as an index, and every numbered key
        /// is a separate entry.
        /// </summary>
        public static string IntoConFltSnapVal11 => GetString("IntoConFltSnapVal11");

        public static string ExpressionBlockSpecialArea_Expression => GetString("ExpressionBlockSpecialArea_Expression");

        public static string DistReject_RunProfilerToolTip => GetString("DistReject_RunProfilerToolTip");

        public static string PredefinedParametersToSnap => GetString("PredefinedParametersToSnap");

        public static string CANAddressMismatch => GetString("CANAddressMismatch");

        public static string Status_BackingUpParameters => GetString("Status_BackingUpParameters");

        public static string BrakeReleaseRequestToolTip => GetString("BrakeReleaseRequestToolTip");

        public static string ContinuousPower => GetString("ContinuousPower");

        public static string Jogging_MoveBackward => GetString("Jogging_MoveBackward");

        /// <summary>
        /// Every property in this class returns string, and none converts the text to another type.
        /// Any conversion of the returned text is left to the caller.
        /// </summary>
        public static string DefaultBaudRate => GetString("DefaultBaudRate");

        public static string VelocityToUseTT => GetString("VelocityToUseTT");

        /// <summary>
        /// This key and "FrequencyResponseFileType" further down are two different literals. Each
        /// property reads its own entry, and changing one leaves the other untouched.
        /// </summary>
        public static string ManageView_FreqRespFileType => GetString("ManageView_FreqRespFileType");

        /// <summary>
        /// "None" here is a word inside the key, not a null or empty key. Every property in this
        /// class passes a fixed, non-empty literal.
        /// </summary>
        public static string TrigTypeInfoText_None => GetString("TrigTypeInfoText_None");

        public static string DrawWatchWnd_ReferToManagePreferences => GetString("DrawWatchWnd_ReferToManagePreferences");

        public static string AutoTuneWindow_Prerequisites => GetString("AutoTuneWindow_Prerequisites");

        public static string AxisStatusesView_MotorMotionFault => GetString("AxisStatusesView_MotorMotionFault");

        public static string SnapshotNameWnd_EnterSnapshotName => GetString("SnapshotNameWnd_EnterSnapshotName");

        public static string QuickCommandsTip => GetString("QuickCommandsTip");

        public static string ManageArrays_Error_InvalidLine => GetString("ManageArrays_Error_InvalidLine");

        public static string StaticBrake => GetString("StaticBrake");

        public static string HomingByFlexibleSequence => GetString("HomingByFlexibleSequence");

        public static string VectorMotion_VecTypeTip => GetString("VectorMotion_VecTypeTip");

        public static string IdeControl_ShowLowLevelCode => GetString("IdeControl_ShowLowLevelCode");

        public static string FindWnd_Note => GetString("FindWnd_Note");

        public static string AutoTuneWindow_QualityUltra => GetString("AutoTuneWindow_QualityUltra");

        public static string Status_Armed => GetString("Status_Armed");

        public static string TriggerPosition => GetString("TriggerPosition");

        public static string FeedForwardFiltersNotSupported => GetString("FeedForwardFiltersNotSupported");

        public static string CBOX_AuxEncType_Nikon => GetString("CBOX_AuxEncType_Nikon");

        public static string HelpWnd_ExampleComplexCAN => GetString("HelpWnd_ExampleComplexCAN");

        public static string FloatingSupport_NewSession => GetString("FloatingSupport_NewSession");

        public static string LinearDCBrushlessPolePairsNote => GetString("LinearDCBrushlessPolePairsNote");

        public static string Confirm_WriteAndSave => GetString("Confirm_WriteAndSave");

        public static string OpenReportsFolder => GetString("OpenReportsFolder");

        public static string PhaseMargin => GetString("PhaseMargin");

        public static string Menu_SaveToFlash => GetString("Menu_SaveToFlash");

        public static string Info_EthernetDataFormat => GetString("Info_EthernetDataFormat");

        public static string PosErrThToolTip => GetString("PosErrThToolTip");

        public static string RepeatedMotion_SecondMotion => GetString("RepeatedMotion_SecondMotion");

        public static string JerkSetupDlg_Unsupported => GetString("JerkSetupDlg_Unsupported");

        public static string PIVNoiseDetection => GetString("PIVNoiseDetection");

        public static string TriggerType_OutsideRange => GetString("TriggerType_OutsideRange");

        public static string ErrorReadingAInMode1 => GetString("ErrorReadingAInMode1");

        /// <summary>
        /// Like the other numbered keys, "ComboBoxItem_Reserved10" picks one fixed entry. The
        /// property takes no argument, so it cannot ask for a different number, and each numbered
        /// text needs its own property.
        /// </summary>
        public static string ComboBoxItem_Reserved10 => GetString("ComboBoxItem_Reserved10");

        public static string AnalogSINCOS => GetString("AnalogSINCOS");

        public static string LoadSelectedMotor => GetString("LoadSelectedMotor");

        public static string AC_Sum => GetString("AC_Sum");

        public static string SetAllToThisThisChart => GetString("SetAllToThisThisChart");

        public static string GlobalSetup_IdentificationReference => GetString("GlobalSetup_IdentificationReference");

        public static string VelocityRange_Velocity3ToolTip => GetString("VelocityRange_Velocity3ToolTip");

        public static string ContextMenuHandler_UndoZoom => GetString("ContextMenuHandler_UndoZoom");

        public static string DualStuckTimeToolTip2 => GetString("DualStuckTimeToolTip2");

        public static string NetworkAdapter_ConfiguredSuccess => GetString("NetworkAdapter_ConfiguredSuccess");

        public static string PtpMotionView_FailuresThresholdTextBoxTT => GetString("PtpMotionView_FailuresThresholdTextBoxTT");

        public static string Feedback_ErrMap_OperationOnModifiedTable => GetString("Feedback_ErrMap_OperationOnModifiedTable");

        public static string ALS_AdvancedView_ModerateSearch => GetString("ALS_AdvancedView_ModerateSearch");

        public static string Statuses_JRATGain => GetString("Statuses_JRATGain");

        public static string MotionRange => GetString("MotionRange");

        public static string UPMDistOnToolTip => GetString("UPMDistOnToolTip");

        public static string Center => GetString("Center");

        public static string ContinueAfterStop => GetString("ContinueAfterStop");

        public static string OperMode_HomingMethod => GetString("OperMode_HomingMethod");

        public static string ActivateEnhancedSpeedRange => GetString("ActivateEnhancedSpeedRange");

        public static string ActualFilterCoefficient => GetString("ActualFilterCoefficient");

        public static string Printf_NotSupportedByController => GetString("Printf_NotSupportedByController");

        public static string StartNone => GetString("StartNone");

        public static string CiEngine => GetString("CiEngine");

        public static string DesignMain_TuningQualityVelocity => GetString("DesignMain_TuningQualityVelocity");

        public static string FloatingDIn_ToolTip => GetString("FloatingDIn_ToolTip");

        public static string Arrays_LowerTolerance => GetString("Arrays_LowerTolerance");

        public static string ToolTip_PosKi => GetString("ToolTip_PosKi");

        /// <summary>
        /// The getter has no parameters. Any value a caller wants placed into the returned text
        /// must be inserted after the read, because nothing here formats or substitutes anything
        /// into the string.
        /// </summary>
        public static string Param2 => GetString("Param2");

        public static string FloatingWindow_GantryTitle => GetString("FloatingWindow_GantryTitle");

        public static string UnexpectedDirectiveError => GetString("UnexpectedDirectiveError");

        public static string TypicallyCounts => GetString("TypicallyCounts");

        public static string Bits => GetString("Bits");

        public static string RepetitiveMotion => GetString("RepetitiveMotion");

        public static string PanelConfig_DisplayUserUnitsFactorTooltip => GetString("PanelConfig_DisplayUserUnitsFactorTooltip");

        public static string SnapshotWnd_DeleteSelectedSnapshot => GetString("SnapshotWnd_DeleteSelectedSnapshot");

        public static string PIVPositionFilter => GetString("PIVPositionFilter");

        public static string EasyDataRecView_AutoStartRec => GetString("EasyDataRecView_AutoStartRec");

        public static string ALS_ViewModel_FailedAutoTuneCalculation => GetString("ALS_ViewModel_FailedAutoTuneCalculation");

        public static string PanelConfig_DualLoopRatio => GetString("PanelConfig_DualLoopRatio");

        public static string ShowGraph => GetString("ShowGraph");

        public static string UseFixedValue3 => GetString("UseFixedValue3");

        public static string DOutMode_HomingDone => GetString("DOutMode_HomingDone");

        public static string Statuses_EstimatedParameters => GetString("Statuses_EstimatedParameters");

        public static string Printf_EffectiveLengthExceedsMaximum => GetString("Printf_EffectiveLengthExceedsMaximum");

        /// <summary>
        /// The returned text is not trimmed, re-cased or joined with anything. The caller sees
        /// exactly what GetString returned for "Error_MotorStoppedUnexpectedly12".
        /// </summary>
        public static string Error_MotorStoppedUnexpectedly12 => GetString("Error_MotorStoppedUnexpectedly12");

        public static string AutoPhasing_Method6 => GetString("AutoPhasing_Method6");

        public static string MeasurementNoiseVel => GetString("MeasurementNoiseVel");

        public static string TimingPerformanceV_CPULoad => GetString("TimingPerformanceV_CPULoad");

        public static string Allow => GetString("Allow");

        public static string EncodersRangeView_InvalidEncoderRange1 => GetString("EncodersRangeView_InvalidEncoderRange1");

        public static string PanelConfig_DualStuckVelocityTooltip => GetString("PanelConfig_DualStuckVelocityTooltip");

        public static string PanelConfig_SaveToFile => GetString("PanelConfig_SaveToFile");

        public static string ConfigurationWizardReport => GetString("ConfigurationWizardReport");

        public static string MotorResistanceToolTip => GetString("MotorResistanceToolTip");

        public static string Scope_Error_InvalidIP => GetString("Scope_Error_InvalidIP");

        public static string CurrentTuning_CalculateCurrentPI => GetString("CurrentTuning_CalculateCurrentPI");

        public static string SetAllToActiveAllCharts => GetString("SetAllToActiveAllCharts");

        public static string PanelConfig_InvertEncoderDirection => GetString("PanelConfig_InvertEncoderDirection");

        public static string Tools_User_HexFormat => GetString("Tools_User_HexFormat");

        public static string Gain => GetString("Gain");

        public static string VelocityGainMustBePositive => GetString("VelocityGainMustBePositive");

        public static string ConstVelView_ToleranceTT => GetString("ConstVelView_ToleranceTT");

        public static string EncSubTypeToolTip => GetString("EncSubTypeToolTip");

        public static string ALS_TuneQualityReport_Good => GetString("ALS_TuneQualityReport_Good");

        public static string ModeSwitching_MultipleTriggers => GetString("ModeSwitching_MultipleTriggers");

        public static string AxisMotion_MoveForward => GetString("AxisMotion_MoveForward");

        public static string RemoteFPGAVersions_SubType => GetString("RemoteFPGAVersions_SubType");

        public static string Status_NotCompleted => GetString("Status_NotCompleted");

        public static string Status_PausedRepetition => GetString("Status_PausedRepetition");

        public static string Feedback_ErrMap_FailedSavingFile => GetString("Feedback_ErrMap_FailedSavingFile");

        public static string ControlParameters_CopyFirstToAllToolTip => GetString("ControlParameters_CopyFirstToAllToolTip");

        public static string ComparePerformance => GetString("ComparePerformance");

        public static string FwIdentityView_NumOfAxes => GetString("FwIdentityView_NumOfAxes");

        public static string FirstMotionMustBeLinear => GetString("FirstMotionMustBeLinear");

        public static string CotanDesc => GetString("CotanDesc");

        /// <summary>
        /// A long key is passed whole. Its length makes no difference to how this getter works, but
        /// the literal must match the resource entry name character for character.
        /// </summary>
        public static string HardCodedBlocksHelpTexts_FilterBlockNumeratorOrderParamName => GetString("HardCodedBlocksHelpTexts_FilterBlockNumeratorOrderParamName");

        public static string DCStatusLed_ModeTooltip => GetString("DCStatusLed_ModeTooltip");

        public static string TrajectoryView_NoDataInFile => GetString("TrajectoryView_NoDataInFile");

        public static string Error_SendingParameters => GetString("Error_SendingParameters");

        public static string BrakeReleaseTimeTT => GetString("BrakeReleaseTimeTT");

        public static string Remove => GetString("Remove");

        public static string ConstSpeed_SpeedToolTip => GetString("ConstSpeed_SpeedToolTip");

        public static string AxisStatusesView_PosError => GetString("AxisStatusesView_PosError");

        public static string FloatingSupport_SetToNow => GetString("FloatingSupport_SetToNow");

        public static string AxisMember_EncFactDnTip => GetString("AxisMember_EncFactDnTip");

        public static string ALS_ExpertView_InitialTooltip => GetString("ALS_ExpertView_InitialTooltip");

        public static string InvalidPhaseCalibration => GetString("InvalidPhaseCalibration");

        public static string FilterContentHz => GetString("FilterContentHz");

        public static string Seg_3dArc_SpeedInvalid => GetString("Seg_3dArc_SpeedInvalid");

        public static string Configuration_JRATThreshold => GetString("Configuration_JRATThreshold");

        public static string DInMode_FaultExtDrive => GetString("DInMode_FaultExtDrive");

        public static string PhaseMarginToolTip => GetString("PhaseMarginToolTip");

        public static string NoiseSensitivity => GetString("NoiseSensitivity");

        public static string Motions => GetString("Motions");

        public static string Gearing_InputFactor => GetString("Gearing_InputFactor");

        public static string DInLogHigh => GetString("DInLogHigh");

        /// <summary>
        /// The digits and underscores here are plain characters of the key. They are never computed
        /// or compared, and GetString receives the exact string shown.
        /// </summary>
        public static string HWP_1_4 => GetString("HWP_1_4");

        public static string IdentQuickRunView_InjectForceAMaxTT => GetString("IdentQuickRunView_InjectForceAMaxTT");

        public static string ALS_TuneQualityReport_Note => GetString("ALS_TuneQualityReport_Note");

        public static string DataRecVectorsChartM_NoParametersSelected => GetString("DataRecVectorsChartM_NoParametersSelected");

        public static string FloatingExtendedStat_Title => GetString("FloatingExtendedStat_Title");

        public static string Info_CMFirmwareVersion => GetString("Info_CMFirmwareVersion");

        public static string Seg_Arc_AddCirclesToolTip => GetString("Seg_Arc_AddCirclesToolTip");

        public static string Status_Completed => GetString("Status_Completed");

        /// <summary>
        /// Reading this property does nothing in the shown code beyond the GetString call. It can
        /// be read as often as needed, and the same key is sent each time.
        /// </summary>
        public static string Time2Sec => GetString("Time2Sec");

        public static string Title_ImprovedVelErr => GetString("Title_ImprovedVelErr");

        public static string ShapingInput_InputShapingToolTip => GetString("ShapingInput_InputShapingToolTip");

        public static string PosRef => GetString("PosRef");

        public static string AutoTuneWindow_AllowSingleStep => GetString("AutoTuneWindow_AllowSingleStep");

        public static string UseForMonitoringTT => GetString("UseForMonitoringTT");

        public static string ForceTuning_Derivative => GetString("ForceTuning_Derivative");

        public static string DataRecorderViewerTitle => GetString("DataRecorderViewerTitle");

        public static string UncommentLines => GetString("UncommentLines");

        public static string SamplePerSecond => GetString("SamplePerSecond");

        public static string CiStatus_Fault => GetString("CiStatus_Fault");

        /// <summary>
        /// Being static, the property needs no Local instance. Callers write Local.Configuration,
        /// and the same key is used whichever caller reads it.
        /// </summary>
        public static string Configuration => GetString("Configuration");

        public static string GlobalSetup_SelectPlant => GetString("GlobalSetup_SelectPlant");

        public static string IDEStatuses_AnimateTip => GetString("IDEStatuses_AnimateTip");

        public static string BlocksExplorerV_UserDefinedBlocksLibraryError => GetString("BlocksExplorerV_UserDefinedBlocksLibraryError");

        public static string Info_NumberOfServoAxes => GetString("Info_NumberOfServoAxes");

        public static string Spring_EnableDisable => GetString("Spring_EnableDisable");

        public static string SegVectorParams_SpeedPercentage => GetString("SegVectorParams_SpeedPercentage");

        public static string FloatingUPConsole_Chars => GetString("FloatingUPConsole_Chars");

        public static string CurrentTuning_AutoPIOptimization => GetString("CurrentTuning_AutoPIOptimization");

        public static string Anomaly_WaitRecEnd => GetString("Anomaly_WaitRecEnd");

        public static string Feedback_ErrMap_ControllerSupportLimit => GetString("Feedback_ErrMap_ControllerSupportLimit");

        public static string Command_CommandFrequencyToolTip => GetString("Command_CommandFrequencyToolTip");

        public static string FW_GetMotorsStatusFailed => GetString("FW_GetMotorsStatusFailed");

        public static string LoggerBehaviorTT => GetString("LoggerBehaviorTT");

        public static string ParametersCopy_Copying => GetString("ParametersCopy_Copying");

        /// <summary>
        /// "DownloadingToController" and "DownloadToController" differ by one word form and are
        /// separate keys. Renaming or removing one must leave the other property and its literal as
        /// they are.
        /// </summary>
        public static string DownloadingToController => GetString("DownloadingToController");

        public static string AllocationIndexValueError => GetString("AllocationIndexValueError");

        public static string HelpWnd_QueryAssignAllAxes => GetString("HelpWnd_QueryAssignAllAxes");

        public static string IdeControl_StopDebug => GetString("IdeControl_StopDebug");

        public static string VelPiIntToolTip => GetString("VelPiIntToolTip");

        public static string ModeSwitching_ForceFeedbackThreshold => GetString("ModeSwitching_ForceFeedbackThreshold");

        public static string AutoTuneWindow_QualityMidToolTip => GetString("AutoTuneWindow_QualityMidToolTip");

        public static string SetMotionModeDescription => GetString("SetMotionModeDescription");

        public static string MessageHandler_Disabled => GetString("MessageHandler_Disabled");

        public static string DCControl_Build => GetString("DCControl_Build");

        public static string AxisToTest => GetString("AxisToTest");

        public static string Tab_PtpAndJog => GetString("Tab_PtpAndJog");

        /// <summary>
        /// "Zero" is only text in the key. No numeric value is checked or compared when this
        /// property is read.
        /// </summary>
        public static string DCControl_NumberOfMemoriesZero => GetString("DCControl_NumberOfMemoriesZero");

        public static string Error_TotalRecordingTimeExceeds => GetString("Error_TotalRecordingTimeExceeds");

        public static string ContinueVector => GetString("ContinueVector");

        public static string Status_Filter => GetString("Status_Filter");

        public static string IdentDataTemplates_PeakCurrent => GetString("IdentDataTemplates_PeakCurrent");

        public static string GapSuggest_Generate => GetString("GapSuggest_Generate");

        public static string InDeceleration => GetString("InDeceleration");

        public static string RegenerationTitle => GetString("RegenerationTitle");

        public static string ECAM_Master_Cycles => GetString("ECAM_Master_Cycles");

        public static string ModeSwitching_ForceSettling => GetString("ModeSwitching_ForceSettling");

        public static string BulkMsgExt_InvalidMessage => GetString("BulkMsgExt_InvalidMessage");

        public static string SplineBufferView_ApplyAndCalc => GetString("SplineBufferView_ApplyAndCalc");

        /// <summary>
        /// MV returns GetString("MV") and does nothing else. Its two-letter literal is passed as
        /// is.
        /// </summary>
        public static string MV => GetString("MV");

        public static string PropertiesBlockDialogWindow_NotRootStateMachineDescription => GetString("PropertiesBlockDialogWindow_NotRootStateMachineDescription");

        public static string CynevexGrammarVisitor_PointerTypeMismatch => GetString("CynevexGrammarVisitor_PointerTypeMismatch");

        public static string SmoothShapeFilter => GetString("SmoothShapeFilter");

        public static string FirstTimeEntryMustNotBeZero => GetString("FirstTimeEntryMustNotBeZero");

        public static string PtpMotionView_RelativeDistanceTextBoxTT => GetString("PtpMotionView_RelativeDistanceTextBoxTT");

        public static string VectorMotion_VectorParams => GetString("VectorMotion_VectorParams");

        public static string TypeNote => GetString("TypeNote");

        public static string IsDefinedDataRecValid_VectorsDefined => GetString("IsDefinedDataRecValid_VectorsDefined");

        public static string CycleLengthToolTip => GetString("CycleLengthToolTip");

        public static string UnresolvedAllocationParameterError => GetString("UnresolvedAllocationParameterError");

        public static string AboutRecordedDataFile => GetString("AboutRecordedDataFile");

        public static string NewTestDlg_PleaseSelect => GetString("NewTestDlg_PleaseSelect");

        public static string DCControl_ToolDisabledText => GetString("DCControl_ToolDisabledText");

        public static string DataRecVectorsChartM_ParameterDuplication => GetString("DataRecVectorsChartM_ParameterDuplication");

        public static string AxesStatuses_AliasCAxis => GetString("AxesStatuses_AliasCAxis");

        public static string CNC_UnexpectedLongTraj => GetString("CNC_UnexpectedLongTraj");

        public static string Tab_Scheduling => GetString("Tab_Scheduling");

        public static string ALS_ExpertView_UltraTooltip => GetString("ALS_ExpertView_UltraTooltip");

        public static string ModeSwitching_PositionThresholdToSwitch => GetString("ModeSwitching_PositionThresholdToSwitch");

        public static string EasyRecordingSetup => GetString("EasyRecordingSetup");

        public static string ExtensiveStatusesV_StatusLED => GetString("ExtensiveStatusesV_StatusLED");

        public static string ControlFlowBlockNotClosedError => GetString("ControlFlowBlockNotClosedError");

        /// <summary>
        /// Properties holding error texts work like those holding labels. Reading them only fetches
        /// text and reports no failure of its own; showing or acting on the message is left to the
        /// code that reads it.
        /// </summary>
        public static string Tester_LoadFileFailed => GetString("Tester_LoadFileFailed");

        public static string SummaryFileCreated => GetString("SummaryFileCreated");

        public static string AG300IntegratedPWMAmplifier => GetString("AG300IntegratedPWMAmplifier");

        public static string WindowPosition_IncorrectSettingsFormat => GetString("WindowPosition_IncorrectSettingsFormat");

        public static string DownloadToController => GetString("DownloadToController");

        public static string Note_OnePlantRequired => GetString("Note_OnePlantRequired");

        public static string Tab_PtpFull => GetString("Tab_PtpFull");

        public static string VelocityAccelerationLimitations => GetString("VelocityAccelerationLimitations");

        public static string EventControl_InfoText1 => GetString("EventControl_InfoText1");

        public static string AutoTuneWindow_StopAtOrBelowToolTip => GetString("AutoTuneWindow_StopAtOrBelowToolTip");

        public static string PanelConfig_SpecialAbsPositionTooltip => GetString("PanelConfig_SpecialAbsPositionTooltip");

        public static string FrequencyResponseFileType => GetString("FrequencyResponseFileType");

        public static string EventControl_HighResolution => GetString("EventControl_HighResolution");

        public static string ALS_ViewModel_DecreaseControllerGain => GetString("ALS_ViewModel_DecreaseControllerGain");

        public static string LockControl_EnablePosLockTT => GetString("LockControl_EnablePosLockTT");

        public static string ResHelpText => GetString("ResHelpText");

        public static string ForwardPosLimitLabel => GetString("ForwardPosLimitLabel");

        public static string DCControl_FailedReadingPrereqs => GetString("DCControl_FailedReadingPrereqs");

        /// <summary>
        /// Like every property above, this one depends only on its literal and on GetString. A new
        /// property needs a resource entry under the same exact key so that GetString has an entry
        /// to find.
        /// </summary>
        public static string Gearing_FirstOrderFilterFrequency => GetString("Gearing_FirstOrderFilterFrequency");
    }
}
