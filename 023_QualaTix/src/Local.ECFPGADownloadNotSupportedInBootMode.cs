/*
 * Gives every text key its own read-only static string property, and each property hands its own
 * key literal to GetString whenever it is read. Callers reach a text through a member name the
 * compiler checks, rather than by passing raw key strings around. No property stores a result or
 * reads another property. The members are therefore independent of each other, and their order in
 * the class has no effect. Adding a text means adding one more property whose literal names the
 * key, while GetString does the actual lookup.
 */
namespace QualaTix
{
    public partial class Local
    {
        /// <summary>
        /// The key literal is the same as the property name, here and in every other property.
        /// GetString only receives the literal. Renaming the property leaves the key unchanged, but
        /// editing the literal changes which entry is read, and callers see no sign of that.
        /// </summary>
        public static string ECFPGADownloadNotSupportedInBootMode => GetString("ECFPGADownloadNotSupportedInBootMode");
        /// <summary>
        /// This is an expression-bodied property, so GetString runs again on every read and the
        /// result is never kept. A caller that uses the same text many times, for example inside a
        /// loop, pays for one lookup per read unless it keeps the returned string itself.
        /// </summary>
        public static string FindWnd_NonCaseSensitive => GetString("FindWnd_NonCaseSensitive");
        public static string MaxHarmonicsQuality => GetString("MaxHarmonicsQuality");
        public static string EasyDataRecView_DefinedVectors => GetString("EasyDataRecView_DefinedVectors");
        /// <summary>
        /// There is only a getter and no setter, so no caller can assign this text through the
        /// class. Whatever string comes back is decided entirely by what GetString returns at the
        /// moment of the read.
        /// </summary>
        public static string FilterConfig_DenominatorOrder => GetString("FilterConfig_DenominatorOrder");
        public static string PwrTempWarnToolTip => GetString("PwrTempWarnToolTip");
        public static string TestType => GetString("TestType");
        /// <summary>
        /// The digit belongs to the key. "Trigger3" is its own entry, separate from any other
        /// numbered trigger key. No code here builds the number from an index, so each numbered
        /// variant needs a property of its own.
        /// </summary>
        public static string Trigger3 => GetString("Trigger3");
        public static string DurationGapValidation => GetString("DurationGapValidation");
        public static string ContextMenuHandler_Frequency => GetString("ContextMenuHandler_Frequency");
        public static string ActiveAxis => GetString("ActiveAxis");
        public static string CurrentTuning_Cost => GetString("CurrentTuning_Cost");
        /// <summary>
        /// Error texts are fetched exactly like labels. Reading this property raises nothing and
        /// checks nothing about an axis start location. It only returns the string, and the caller
        /// decides whether to show it, log it or ignore it.
        /// </summary>
        public static string Error_AxisStartLocationEmpty => GetString("Error_AxisStartLocationEmpty");
        public static string ManageFPGA_Error_OpenConnectionFailed => GetString("ManageFPGA_Error_OpenConnectionFailed");
        /// <summary>
        /// Three separate keys describe a disconnected state: this one, Status_Disconnected and
        /// Error_Disconnected1. Each is looked up on its own, so editing the text behind one of
        /// them leaves the other two unchanged.
        /// </summary>
        public static string CiInfo_Status_Disconnected => GetString("CiInfo_Status_Disconnected");
        public static string SaveLog => GetString("SaveLog");
        public static string MoveParamsLabels_TrackMode => GetString("MoveParamsLabels_TrackMode");
        public static string DCControl_SelectedBlocksTypeEmpty => GetString("DCControl_SelectedBlocksTypeEmpty");
        public static string RunSequence_BackupFile => GetString("RunSequence_BackupFile");
        public static string MeasureForceTT => GetString("MeasureForceTT");
        public static string FposView_CyclePeriod => GetString("FposView_CyclePeriod");
        /// <summary>
        /// The trailing "2" is part of the literal, so this key is distinct from any key without
        /// the suffix. The two texts can differ and are never merged or compared here.
        /// </summary>
        public static string CommandSource_TextInCodeBehind2 => GetString("CommandSource_TextInCodeBehind2");
        public static string RecordingGap => GetString("RecordingGap");
        public static string CreateProjectItem_Minimal => GetString("CreateProjectItem_Minimal");
        /// <summary>
        /// The upper-case prefix and the underscores go to GetString exactly as written. Nothing
        /// here changes the case, the separators or the spaces before the lookup, so the literal
        /// has to match the stored key as it stands.
        /// </summary>
        public static string CBOX_DUUType_Millimeter => GetString("CBOX_DUUType_Millimeter");
        public static string Condition => GetString("Condition");
        public static string Nichols => GetString("Nichols");
        public static string EncDirToolTip => GetString("EncDirToolTip");
        public static string FrequencyChartNote => GetString("FrequencyChartNote");
        public static string JogIntoLimitDescription => GetString("JogIntoLimitDescription");
        public static string HomingStep_WaitTime => GetString("HomingStep_WaitTime");
        public static string DiagramSettingsWindow_RestoreDefaults => GetString("DiagramSettingsWindow_RestoreDefaults");
        public static string DCControl_UserType => GetString("DCControl_UserType");
        public static string UIValidator_SchemeMatches => GetString("UIValidator_SchemeMatches");
        public static string Mode_ManualDInput => GetString("Mode_ManualDInput");
        /// <summary>
        /// A window title is an ordinary property here. Nothing ties this key to a particular
        /// window, so any caller can read the same title text through this one member.
        /// </summary>
        public static string AutoTuneWindow_Title => GetString("AutoTuneWindow_Title");
        public static string BatchMergeToCSV => GetString("BatchMergeToCSV");
        public static string Horizontal => GetString("Horizontal");
        public static string ModelSuggestVM_InvalidGraphicsFile => GetString("ModelSuggestVM_InvalidGraphicsFile");
        public static string ModeSwitching_ForceFeedbackThresholdToolTip => GetString("ModeSwitching_ForceFeedbackThresholdToolTip");
        public static string NewSessionWarning => GetString("NewSessionWarning");
        public static string RawMasterSlaveValues => GetString("RawMasterSlaveValues");
        public static string FloatingGraphicStatus_SinceStart => GetString("FloatingGraphicStatus_SinceStart");
        public static string FilterDescription => GetString("FilterDescription");
        /// <summary>
        /// This is an ordinary text entry whose key happens to be "KeyNotFound". The property
        /// itself contains no link to how GetString behaves when a key is absent. It just forwards
        /// this literal like all the others.
        /// </summary>
        public static string KeyNotFound => GetString("KeyNotFound");
        public static string UserPanelsUpdateRate => GetString("UserPanelsUpdateRate");
        public static string IdentQuickRunView_PositionInjectInitial => GetString("IdentQuickRunView_PositionInjectInitial");
        public static string DCControl_DrawControlSuccessfullyErasedFromController => GetString("DCControl_DrawControlSuccessfullyErasedFromController");
        public static string DInMode_BeginMotion => GetString("DInMode_BeginMotion");
        public static string CalculatingInputDisturbance => GetString("CalculatingInputDisturbance");
        public static string GlobalSetup_AccelFactor => GetString("GlobalSetup_AccelFactor");
        public static string Error_RecordedAxesMismatch => GetString("Error_RecordedAxesMismatch");
        /// <summary>
        /// Underscores and digits are passed unchanged. Because the property name and the key
        /// literal are identical, searching for either one finds both where the property is
        /// declared and where the entry is defined.
        /// </summary>
        public static string HWP_1_1 => GetString("HWP_1_1");
        public static string IdeStatuses_NoTaskSelected => GetString("IdeStatuses_NoTaskSelected");
        public static string EasyDataRecView_FIFOPosStatus6 => GetString("EasyDataRecView_FIFOPosStatus6");
        public static string GetAutomationData_HighRequiredOutputAmplitude => GetString("GetAutomationData_HighRequiredOutputAmplitude");
        public static string DrawECAMSpline => GetString("DrawECAMSpline");
        public static string AxisStatusesView_Limits => GetString("AxisStatusesView_Limits");
        public static string GraphicStatus1 => GetString("GraphicStatus1");
        public static string EncoderResolution => GetString("EncoderResolution");
        public static string DelayInOutputTT => GetString("DelayInOutputTT");
        public static string CalcFiltersToolTip => GetString("CalcFiltersToolTip");
        public static string AvoidCurrentControl => GetString("AvoidCurrentControl");
        public static string C0C1Bits => GetString("C0C1Bits");
        public static string CBOX_HType_MultiIndexPositionEncoder => GetString("CBOX_HType_MultiIndexPositionEncoder");
        public static string CanDelayDescription => GetString("CanDelayDescription");
        public static string TimeResponsePrefV_PositionError => GetString("TimeResponsePrefV_PositionError");
        public static string IdentExcitationTable_ClearTableTT => GetString("IdentExcitationTable_ClearTableTT");
        public static string FileCorrupted_NoData => GetString("FileCorrupted_NoData");
        public static string Operation_VelGain => GetString("Operation_VelGain");
        public static string Printf_SupportedOnlyOverEthernet => GetString("Printf_SupportedOnlyOverEthernet");
        public static string Error_VelocityCommandOperationMode => GetString("Error_VelocityCommandOperationMode");
        public static string ParametersFileReader_FailedProcessingExcel => GetString("ParametersFileReader_FailedProcessingExcel");
        public static string Error_ConsecutiveIterations => GetString("Error_ConsecutiveIterations");
        /// <summary>
        /// A short upper-case key follows the same rule as the longer ones. The key is the fixed
        /// literal and is not taken from the property's name by reflection at run time. Renaming
        /// the property therefore cannot change this lookup.
        /// </summary>
        public static string RMS => GetString("RMS");
        public static string Error_FailedRestore => GetString("Error_FailedRestore");
        public static string EventControl_PulseType => GetString("EventControl_PulseType");
        public static string Status_HistoryCleared => GetString("Status_HistoryCleared");
        public static string Test_Ns => GetString("Test_Ns");
        public static string BlocksLibraryHeader_InvalidLibraryFileFormatWithMarker => GetString("BlocksLibraryHeader_InvalidLibraryFileFormatWithMarker");
        public static string IdentSetup_NumberOfPointsPerPeriods => GetString("IdentSetup_NumberOfPointsPerPeriods");
        public static string AmplitudeCannotBeZero => GetString("AmplitudeCannotBeZero");
        public static string Error_EtherCATOperation => GetString("Error_EtherCATOperation");
        public static string Force_InvalidParameters => GetString("Force_InvalidParameters");
        public static string LockControl_ToolDisabledNotice => GetString("LockControl_ToolDisabledNotice");
        public static string InputFactor => GetString("InputFactor");
        public static string LoadRawMasterSlaveFile => GetString("LoadRawMasterSlaveFile");
        public static string EventControl_PulseWidth => GetString("EventControl_PulseWidth");
        public static string EmergencyDecelLabel => GetString("EmergencyDecelLabel");
        public static string ParametersUpload_EnabledSeeTooltip => GetString("ParametersUpload_EnabledSeeTooltip");
        public static string BulkMsgExt_InvalidBit => GetString("BulkMsgExt_InvalidBit");
        public static string AddHighPole => GetString("AddHighPole");
        public static string NoVBusACPowerToolTip => GetString("NoVBusACPowerToolTip");
        public static string CiFaults_2 => GetString("CiFaults_2");
        public static string StepperInPositionCurrentTT => GetString("StepperInPositionCurrentTT");
        public static string AxesStatuses_AliasXTable => GetString("AxesStatuses_AliasXTable");
        public static string TuneRunner_ParametersFileNotFoundError => GetString("TuneRunner_ParametersFileNotFoundError");
        public static string Info_ConnectedMaster => GetString("Info_ConnectedMaster");
        /// <summary>
        /// GroupLabel and Group use two different keys, so they can return different texts even
        /// though their names overlap. Neither property reads the other, and changing one entry
        /// does not affect the other.
        /// </summary>
        public static string GroupLabel => GetString("GroupLabel");
        public static string DiagramSettingsWindow_UserType => GetString("DiagramSettingsWindow_UserType");
        public static string FilterFrc_ToolTip => GetString("FilterFrc_ToolTip");
        public static string FastIdent_DownloadingParameters => GetString("FastIdent_DownloadingParameters");
        public static string ApplyVelCommandToolTip => GetString("ApplyVelCommandToolTip");
        /// <summary>
        /// Even a two-letter key like "To" is looked up whole. It is not combined with any
        /// neighbouring text here, so joining it with values or other words is left entirely to the
        /// caller.
        /// </summary>
        public static string To => GetString("To");
        public static string DesignMain_BlockTypeNotExist => GetString("DesignMain_BlockTypeNotExist");
        /// <summary>
        /// The "1" suffix makes this a different entry from the other disconnected-state keys. A
        /// caller that picks this property gets only this entry's text and never a fallback to a
        /// similar key.
        /// </summary>
        public static string Error_Disconnected1 => GetString("Error_Disconnected1");
        public static string AxisMotion_Target1 => GetString("AxisMotion_Target1");
        public static string Configuration_DesiredBandwidth => GetString("Configuration_DesiredBandwidth");
        public static string Joystick_Pos_IndirectModeDescription => GetString("Joystick_Pos_IndirectModeDescription");
        public static string Error_IncorrectMotionReason => GetString("Error_IncorrectMotionReason");
        public static string LockControl_ResolutionNote => GetString("LockControl_ResolutionNote");
        public static string PropertiesBlockDialogWindow_FinalOffsetTooltip => GetString("PropertiesBlockDialogWindow_FinalOffsetTooltip");
        /// <summary>
        /// The number is part of the key, so "Note11" stays separate from any other numbered note.
        /// No arithmetic or string formatting builds the key: it is a fixed constant compiled into
        /// this getter.
        /// </summary>
        public static string Note11 => GetString("Note11");
        public static string IdentAutomations_Amplitude => GetString("IdentAutomations_Amplitude");
        /// <summary>
        /// A unit label is fetched like any other text, so the unit shown to the user comes from
        /// the entry, not from code. The property does not format or attach any numeric value.
        /// </summary>
        public static string MilliAmps => GetString("MilliAmps");
        public static string FloatFunctionArgumentsNotSupportedError => GetString("FloatFunctionArgumentsNotSupportedError");
        public static string DisconnectMotorsWarning => GetString("DisconnectMotorsWarning");
        public static string ClosedLoopGainTitle => GetString("ClosedLoopGainTitle");
        public static string Error_MnemonicTooShort => GetString("Error_MnemonicTooShort");
        public static string TriggerComboBoxTT => GetString("TriggerComboBoxTT");
        public static string MotorTypeStepperOpenLoop => GetString("MotorTypeStepperOpenLoop");
        public static string MotionView_Decel => GetString("MotionView_Decel");
        public static string ReversePosLimitLabel => GetString("ReversePosLimitLabel");
        public static string SortByDateCreatedDesc => GetString("SortByDateCreatedDesc");
        public static string Group => GetString("Group");
        public static string OutputLogic => GetString("OutputLogic");
        public static string LibraryFiles_Errors => GetString("LibraryFiles_Errors");
        public static string DefineVarPtrUsage => GetString("DefineVarPtrUsage");
        public static string TT_EmrgDecel => GetString("TT_EmrgDecel");
        public static string Tooltip_ActiveAxis => GetString("Tooltip_ActiveAxis");
        public static string PropertiesBlockDialogWindow_PageDownSamplingOffset => GetString("PropertiesBlockDialogWindow_PageDownSamplingOffset");
        public static string CommAmpRev => GetString("CommAmpRev");
        public static string ReportWriter_DiscardedResultsNegativeControlParams => GetString("ReportWriter_DiscardedResultsNegativeControlParams");
        public static string PanelConfig_AuxEncoder => GetString("PanelConfig_AuxEncoder");
        public static string RefreshOutputs => GetString("RefreshOutputs");
        public static string Watch_Tooltip_DoubleClickEditValue => GetString("Watch_Tooltip_DoubleClickEditValue");
        public static string ModelSuggestVM_ForLoadPlant => GetString("ModelSuggestVM_ForLoadPlant");
        /// <summary>
        /// The enum-like wording lives only in the key. No enum value is used or converted here, so
        /// code that maps a trigger setting to this text has to pick the property itself.
        /// </summary>
        public static string TriggerTypeFallingEdge => GetString("TriggerTypeFallingEdge");
        public static string TerminalInductance => GetString("TerminalInductance");
        public static string Statuses_Controlword => GetString("Statuses_Controlword");
        public static string WhenCheckingThisOption => GetString("WhenCheckingThisOption");
        public static string ConfigCommunication_CAN => GetString("ConfigCommunication_CAN");
        public static string ModeSwitching_CurrentThreshold => GetString("ModeSwitching_CurrentThreshold");
        public static string SetAllToThisAllCharts => GetString("SetAllToThisAllCharts");
        public static string EventControl_PulsePolarity => GetString("EventControl_PulsePolarity");
        public static string Tab_DiscreteInputs => GetString("Tab_DiscreteInputs");
        public static string ContextMenu_PinToFavorite => GetString("ContextMenu_PinToFavorite");
        public static string ManageView_OpenFileText => GetString("ManageView_OpenFileText");
        public static string Experiment => GetString("Experiment");
        public static string InvalidXmlFormat => GetString("InvalidXmlFormat");
        public static string LockSource_Event1 => GetString("LockSource_Event1");
        public static string FailedSaving_Par => GetString("FailedSaving_Par");
        public static string DInMode_VelPosModeSwitch => GetString("DInMode_VelPosModeSwitch");
        public static string AuxPosReading => GetString("AuxPosReading");
        public static string AppendReferenceData_FailedReadingFile => GetString("AppendReferenceData_FailedReadingFile");
        public static string Chart_Voltages => GetString("Chart_Voltages");
        public static string ToolTip_AutoPhasingTime => GetString("ToolTip_AutoPhasingTime");
        public static string FaultSnapshot => GetString("FaultSnapshot");
        public static string BINFileGenerationFailedError => GetString("BINFileGenerationFailedError");
        /// <summary>
        /// Each read fetches the entry again. A common word such as this one can therefore be
        /// shared by every dialog through a single property without storing separate copies.
        /// </summary>
        public static string Yes => GetString("Yes");
        public static string InvalidForwardPositionLimit => GetString("InvalidForwardPositionLimit");
        public static string TransformFuncToolTip => GetString("TransformFuncToolTip");
        public static string Error_CurrentCommandNotSupportedSimulation => GetString("Error_CurrentCommandNotSupportedSimulation");
        public static string SaveAgfParams_PacketsDensityZero => GetString("SaveAgfParams_PacketsDensityZero");
        public static string Tab_BasicIdent => GetString("Tab_BasicIdent");
        public static string ContextMenuHandler_ZoomX => GetString("ContextMenuHandler_ZoomX");
        public static string ProcessSucceeded => GetString("ProcessSucceeded");
        public static string IdentAutomations_NoiseQualityUpperThresholdTT => GetString("IdentAutomations_NoiseQualityUpperThresholdTT");
        public static string Tab_PTP => GetString("Tab_PTP");
        public static string NumberOfPolePairs => GetString("NumberOfPolePairs");
        public static string FirmwareDownloadNote2 => GetString("FirmwareDownloadNote2");
        public static string CurrentToUseZero => GetString("CurrentToUseZero");
        public static string Error_MotorOn => GetString("Error_MotorOn");
        public static string CBOX_CustomAxis_CustomAxisTT => GetString("CBOX_CustomAxis_CustomAxisTT");
        public static string CiCommAndAmpTT => GetString("CiCommAndAmpTT");
        public static string ReverseJogIntoLimitNotSet => GetString("ReverseJogIntoLimitNotSet");
        /// <summary>
        /// The underscore before the digit is kept in the key, so "Seg_2" and a key written without
        /// the underscore would be two unrelated entries as far as this property is concerned.
        /// </summary>
        public static string Seg_2 => GetString("Seg_2");
        public static string DownloadEndedSuccessfullyFailedReconnecting => GetString("DownloadEndedSuccessfullyFailedReconnecting");
        public static string LastMotionSegmentNeedsEndSpeedZero => GetString("LastMotionSegmentNeedsEndSpeedZero");
        public static string VelocityRange_ScheduleVelocity => GetString("VelocityRange_ScheduleVelocity");
        public static string FloatingSupport_CompanyName => GetString("FloatingSupport_CompanyName");
        public static string UPStatus => GetString("UPStatus");
        public static string EasyDataRecView_FPosStat6 => GetString("EasyDataRecView_FPosStat6");
        public static string InvalidEmptyEntry => GetString("InvalidEmptyEntry");
        public static string Feedback_Event_InvalidTableData => GetString("Feedback_Event_InvalidTableData");
        /// <summary>
        /// The number belongs to the fixed key. If a list of combo box items is built by index
        /// elsewhere, that index is not read here, and this property always asks for this one
        /// entry.
        /// </summary>
        public static string ComboBoxItem_Reserved14 => GetString("ComboBoxItem_Reserved14");
        public static string PositionFeedback => GetString("PositionFeedback");
        public static string HelpWnd_QueryAssignActiveAxis => GetString("HelpWnd_QueryAssignActiveAxis");
        public static string DesignMain_NameAlreadyUsed => GetString("DesignMain_NameAlreadyUsed");
        public static string ALS_ViewModel_InvalidFrequencyVectorRange => GetString("ALS_ViewModel_InvalidFrequencyVectorRange");
        public static string SaveIdentFile => GetString("SaveIdentFile");
        public static string CommandShowHelp_ClosedLoopShapeDetails => GetString("CommandShowHelp_ClosedLoopShapeDetails");
        public static string ClearAllGroups => GetString("ClearAllGroups");
        public static string TriggerDataV_MainDataToShow => GetString("TriggerDataV_MainDataToShow");
        public static string Watch_Tooltip_ReadOnly => GetString("Watch_Tooltip_ReadOnly");
        public static string InWaitForInput => GetString("InWaitForInput");
        public static string CiRemoteUnitDisconnected => GetString("CiRemoteUnitDisconnected");
        public static string Error_InvalidOrNoPreviousConnections => GetString("Error_InvalidOrNoPreviousConnections");
        public static string StaticAllocationOutsideAllowedRangeError => GetString("StaticAllocationOutsideAllowedRangeError");
        public static string AutoTuneInitSearchVC => GetString("AutoTuneInitSearchVC");
        public static string AmpTypeConflictToolTip => GetString("AmpTypeConflictToolTip");
        public static string DesiredPerformanceBandwidth => GetString("DesiredPerformanceBandwidth");
        public static string Atan2Desc => GetString("Atan2Desc");
        public static string RequiredPerformance_OvershootDescription => GetString("RequiredPerformance_OvershootDescription");
        /// <summary>
        /// A single-word key gives no context of its own. Every caller that reads this property
        /// gets the same text whatever screen it belongs to, because there is no per-caller
        /// variant.
        /// </summary>
        public static string Start => GetString("Start");
        public static string Direction1 => GetString("Direction1");
        public static string FailedWritingConnectionsListFile => GetString("FailedWritingConnectionsListFile");
        public static string EmptyTimeColumn => GetString("EmptyTimeColumn");
        public static string FindWnd_Text => GetString("FindWnd_Text");
        public static string AutoTuneWindow_Iteration => GetString("AutoTuneWindow_Iteration");
        public static string CBOX_MotorType_StepperClosedLoop => GetString("CBOX_MotorType_StepperClosedLoop");
        public static string State => GetString("State");
        public static string ConfigFeedbackTamagawa_Read => GetString("ConfigFeedbackTamagawa_Read");
        public static string DualEncModeToolTip => GetString("DualEncModeToolTip");
        public static string PanelConfig_NavigateToFeedbackLock => GetString("PanelConfig_NavigateToFeedbackLock");
        public static string UPConfigView_ProgSnapVal9 => GetString("UPConfigView_ProgSnapVal9");
        public static string SecondVector => GetString("SecondVector");
        /// <summary>
        /// The property only forwards the key. It does not decide when an unknown scheduling state
        /// is reported; it just returns the text once a caller reads it.
        /// </summary>
        public static string Scheduling_Unknown => GetString("Scheduling_Unknown");
        public static string SimulationModeDescription => GetString("SimulationModeDescription");
        public static string CustomObj_SubindexNumber => GetString("CustomObj_SubindexNumber");
        public static string MotorCurr_Tooltip_NoAccess => GetString("MotorCurr_Tooltip_NoAccess");
        public static string ModeSwitching_AutoRetractionMotion => GetString("ModeSwitching_AutoRetractionMotion");
        public static string RepeatedMotion_UPMRptMotionToolTip => GetString("RepeatedMotion_UPMRptMotionToolTip");
        public static string SmallerThanOrEqual => GetString("SmallerThanOrEqual");
        public static string AuxStr => GetString("AuxStr");
        public static string EasyDataRecView_CurrRef => GetString("EasyDataRecView_CurrRef");
        public static string FloatingUPConsole_HeaderTime => GetString("FloatingUPConsole_HeaderTime");
        public static string AxisParametersSaved => GetString("AxisParametersSaved");
        public static string FailedWritingMotorParameter => GetString("FailedWritingMotorParameter");
        public static string SnapshotWnd_ShowParameters => GetString("SnapshotWnd_ShowParameters");
        public static string NoInformationMessage => GetString("NoInformationMessage");
        public static string User_Actions => GetString("User_Actions");
        public static string CannotApplySnapshotError => GetString("CannotApplySnapshotError");
        public static string LockControl_LockSignalPolarityTT => GetString("LockControl_LockSignalPolarityTT");
        public static string DefineSourceUnit => GetString("DefineSourceUnit");
        public static string DualEncRange1ToolTip => GetString("DualEncRange1ToolTip");
        /// <summary>
        /// The trailing zero is part of the literal. No zero-based index is turned into a key at
        /// run time, so each auxiliary number needs its own property and its own entry.
        /// </summary>
        public static string AuxAmp0 => GetString("AuxAmp0");
        public static string FW_StartingProcess => GetString("FW_StartingProcess");
        public static string DCControl_Flip => GetString("DCControl_Flip");
        public static string GantryModeNotice => GetString("GantryModeNotice");
        public static string PlantParamsModel_FailedResolvingPlantData => GetString("PlantParamsModel_FailedResolvingPlantData");
        public static string UndefinedMeasure => GetString("UndefinedMeasure");
        public static string PropertiesBlockDialogWindow_DisableAllPageBlocks => GetString("PropertiesBlockDialogWindow_DisableAllPageBlocks");
        public static string ContextMenuHandler_Derivative => GetString("ContextMenuHandler_Derivative");
        public static string EnterToApply => GetString("EnterToApply");
        public static string FposView_FIFOFreeSpaceTip => GetString("FposView_FIFOFreeSpaceTip");
        public static string Status_LastSegmentForever => GetString("Status_LastSegmentForever");
        public static string ParametersToSnap => GetString("ParametersToSnap");
        /// <summary>
        /// A status text like this is read at the moment the status is shown. Because nothing is
        /// cached, the string matches whatever GetString returns for this key at that time, not at
        /// start-up.
        /// </summary>
        public static string Status_Disconnected => GetString("Status_Disconnected");
        public static string UnknownMotorType => GetString("UnknownMotorType");
        public static string ErrorText => GetString("ErrorText");
        public static string IdeControl_Downloading => GetString("IdeControl_Downloading");
        public static string MotorDB_CorruptDBEntries => GetString("MotorDB_CorruptDBEntries");
        /// <summary>
        /// The upper-case prefix and the repeated word both stay in the key. The literal is not
        /// split, trimmed or shortened, so the whole string has to match the stored key.
        /// </summary>
        public static string BTN_Refresh_RefreshAll => GetString("BTN_Refresh_RefreshAll");
        public static string EncodersRangeView_Enc1Name => GetString("EncodersRangeView_Enc1Name");
        public static string HelpWnd_ExampleAssignComplexCAN => GetString("HelpWnd_ExampleAssignComplexCAN");
        public static string Error_InvalidDCBusVoltage => GetString("Error_InvalidDCBusVoltage");
        public static string SystemPhysicalProperties => GetString("SystemPhysicalProperties");
        public static string CNC_AutoCornerCalculationDescription => GetString("CNC_AutoCornerCalculationDescription");
        public static string BuiltInBlocksFactory_ExpressionBlockAlreadyCreated => GetString("BuiltInBlocksFactory_ExpressionBlockAlreadyCreated");
        public static string AutoTuneWindow_InfoText => GetString("AutoTuneWindow_InfoText");
        public static string ALS_ViewModel_UnexpectedPlantIndex => GetString("ALS_ViewModel_UnexpectedPlantIndex");
        /// <summary>
        /// Abbreviated keys such as this one are passed as written. Nothing here expands or checks
        /// them, so the stored key has to use exactly this abbreviation.
        /// </summary>
        public static string WarnCtrlr => GetString("WarnCtrlr");
        public static string MoveSegmentDown => GetString("MoveSegmentDown");
        public static string DualLoopNo => GetString("DualLoopNo");
        public static string HardCodedBlocksHelpTexts_ZeroBlockTooltip => GetString("HardCodedBlocksHelpTexts_ZeroBlockTooltip");
        public static string PulseResolutionToolTip => GetString("PulseResolutionToolTip");
        public static string DataLoggerTitle => GetString("DataLoggerTitle");
        public static string HomingFlexible_SlowSpeed => GetString("HomingFlexible_SlowSpeed");
        /// <summary>
        /// Like every property in this part of the class, this one is static and needs no instance
        /// of Local. It sets up no shared state, so it can be read at any time and in any order
        /// relative to the other texts.
        /// </summary>
        public static string DesignMain_BitwiseOperationOnFloatingPointParam => GetString("DesignMain_BitwiseOperationOnFloatingPointParam");
    }
}
