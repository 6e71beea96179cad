/*
 * Exposes display text as static read-only properties, each of which calls GetString with a string
 * key written to match the property's own name and returns the result unchanged. Nothing is stored
 * here: no backing field, cache or shared variable exists, so every read runs the lookup again and
 * returns whatever GetString yields at that moment. No property refers to another, so the order of
 * declaration and the order of calls carry no meaning. Callers simply read a property by name
 * wherever the text is needed.
 */
namespace QualaTix
{
	public partial class Local
	{
		/// <summary>
		/// The lookup goes by the quoted literal, not by the identifier. Renaming the property
		/// leaves the literal, and so the key, as it was. Editing only the literal points the
		/// property at a different entry. The compiler checks neither against the language data, so
		/// a mismatch shows up only at run time.
		/// </summary>
		public static string UPM_SelectSystemPlant { get { return GetString("UPM_SelectSystemPlant"); } }

		/// <summary>
		/// There is no caching, so each read is a separate GetString call. Reading this twice in
		/// one method performs two lookups, and if the active language changes in between, the two
		/// reads may return different text.
		/// </summary>
		public static string RefreshGraph { get { return GetString("RefreshGraph"); } }

		/// <summary>
		/// The text is returned exactly as GetString produces it. Any formatting or insertion of
		/// values into this message is up to the caller, since the getter takes no arguments.
		/// </summary>
		public static string ReportWriter_NoteInitialGridPoint { get { return GetString("ReportWriter_NoteInitialGridPoint"); } }

		/// <summary>
		/// The getter adds no fallback of its own. Whatever GetString returns for a key it cannot
		/// resolve, whether null, empty or some other text, reaches the caller unchanged.
		/// </summary>
		public static string JogToLockDescription { get { return GetString("JogToLockDescription"); } }

		public static string AxisPostfixPort { get { return GetString("AxisPostfixPort"); } }

		/// <summary>
		/// A long key like this one has to appear in the language data exactly as written in the
		/// literal, underscores included. The getter does nothing to shorten, split or normalize it
		/// before the lookup.
		/// </summary>
		public static string CalculateCloseLoopForActiveDesign_IdenticalFrequencyRange { get { return GetString("CalculateCloseLoopForActiveDesign_IdenticalFrequencyRange"); } }

		/// <summary>
		/// Any exception thrown inside GetString passes straight out of this getter, because
		/// nothing here catches it. A caller that reads this while reporting a failure can
		/// therefore fail a second time in the same place.
		/// </summary>
		public static string ParamData_InvalidBlockDefinitionFormat { get { return GetString("ParamData_InvalidBlockDefinitionFormat"); } }

		public static string MotorTypeSimulation { get { return GetString("MotorTypeSimulation"); } }

		/// <summary>
		/// The prefix before the underscore is part of the key itself, not a separate argument.
		/// This entry and one with the same tail but a different prefix are looked up
		/// independently.
		/// </summary>
		public static string ConstVelView_MotionToTest { get { return GetString("ConstVelView_MotionToTest"); } }

		public static string FastIdent_Aborting { get { return GetString("FastIdent_Aborting"); } }

		public static string FindWnd_SearchAt { get { return GetString("FindWnd_SearchAt"); } }

		/// <summary>
		/// None is an ordinary property name here. The getter does not special-case it and returns
		/// GetString("None") like every other entry. Mode_None, declared further down, reads a
		/// separate key, so changing one text leaves the other as it was.
		/// </summary>
		public static string None { get { return GetString("None"); } }

		public static string LongTrajectoryView_Label { get { return GetString("LongTrajectoryView_Label"); } }

		/// <summary>
		/// Each error key is a plain string lookup. Nothing in this file ties it to the condition
		/// it describes, so the code that detects the condition must choose this property itself.
		/// </summary>
		public static string Error_TargetTimeZero { get { return GetString("Error_TargetTimeZero"); } }

		public static string DesignMain_MissingOrIncorrectFunctionStartTag { get { return GetString("DesignMain_MissingOrIncorrectFunctionStartTag"); } }

		public static string ALS_RestrainType_InputDisturbance { get { return GetString("ALS_RestrainType_InputDisturbance"); } }

		public static string ProcessParams_InvalidBINContent { get { return GetString("ProcessParams_InvalidBINContent"); } }

		public static string Error_SignalLengthMustBeGreaterThanTimeShift { get { return GetString("Error_SignalLengthMustBeGreaterThanTimeShift"); } }

		/// <summary>
		/// MotionHelper_Velocities and ChartM_Velocities, below, read two distinct keys. If both
		/// should show the same wording, the two entries have to be edited together, because no
		/// link between them exists here.
		/// </summary>
		public static string MotionHelper_Velocities { get { return GetString("MotionHelper_Velocities"); } }

		public static string BootFirmwareVersion { get { return GetString("BootFirmwareVersion"); } }

		public static string IdentQuickRunView_StopAndMotorOff { get { return GetString("IdentQuickRunView_StopAndMotorOff"); } }

		public static string MainTool_NotImplemented { get { return GetString("MainTool_NotImplemented"); } }

		/// <summary>
		/// The suffix after CiDeviceSubType belongs to the literal. No unsuffixed key with the same
		/// stem is read in this file, so this entry stands on its own.
		/// </summary>
		public static string CiDeviceSubTypeTT { get { return GetString("CiDeviceSubTypeTT"); } }

		public static string DirectiveClosedWithWrongEndError { get { return GetString("DirectiveClosedWithWrongEndError"); } }

		/// <summary>
		/// This property is not parameterized, so it gives no way to pass a file name or a cause.
		/// Any such detail has to be added by the caller.
		/// </summary>
		public static string FileSaveFailed { get { return GetString("FileSaveFailed"); } }

		public static string TrajectoryView_InvalidSegments { get { return GetString("TrajectoryView_InvalidSegments"); } }

		public static string ProcessParams_InvalidMAPContentTagNotFound { get { return GetString("ProcessParams_InvalidMAPContentTagNotFound"); } }

		public static string ConFlt_FWUpdate_Tooltip { get { return GetString("ConFlt_FWUpdate_Tooltip"); } }

		public static string ErrorWritingGraphFile { get { return GetString("ErrorWritingGraphFile"); } }

		public static string DCControl_Print { get { return GetString("DCControl_Print"); } }

		public static string SinCosStatusError { get { return GetString("SinCosStatusError"); } }

		public static string HallsAdjust_HallsCBAValue { get { return GetString("HallsAdjust_HallsCBAValue"); } }

		/// <summary>
		/// TerminalShowComputationDetailsTT and TerminalShowComputationDetails, further down,
		/// differ only by their suffix. They are still two separate keys whose text is stored and
		/// changed separately.
		/// </summary>
		public static string TerminalShowComputationDetailsTT { get { return GetString("TerminalShowComputationDetailsTT"); } }

		public static string PanelConfig_SWReverseLimitTooltip { get { return GetString("PanelConfig_SWReverseLimitTooltip"); } }

		public static string ControlParameters_Velocity { get { return GetString("ControlParameters_Velocity"); } }

		public static string ToolNotIMainTool { get { return GetString("ToolNotIMainTool"); } }

		/// <summary>
		/// Reads "ChartM_Velocities" and not "MotionHelper_Velocities". Similar names never share
		/// an entry, because every lookup matches the whole literal.
		/// </summary>
		public static string ChartM_Velocities { get { return GetString("ChartM_Velocities"); } }

		public static string NewTestDlg_TestType { get { return GetString("NewTestDlg_TestType"); } }

		public static string TasksDynamicBoundsStartError { get { return GetString("TasksDynamicBoundsStartError"); } }

		public static string IdentQuickRunView_ForceUnits { get { return GetString("IdentQuickRunView_ForceUnits"); } }

		public static string Anomaly_RunLearnFirst { get { return GetString("Anomaly_RunLearnFirst"); } }

		public static string UseFilesForMatlab { get { return GetString("UseFilesForMatlab"); } }

		/// <summary>
		/// Two different properties may pass the same literal, and the compiler would not object.
		/// In this file every literal is used by exactly one property, and each one equals that
		/// property's name.
		/// </summary>
		public static string ListManager_SingleItem { get { return GetString("ListManager_SingleItem"); } }

		public static string NotFunctionTypeError { get { return GetString("NotFunctionTypeError"); } }

		public static string OnlyOneMainDefinitionAllowedError { get { return GetString("OnlyOneMainDefinitionAllowedError"); } }

		public static string SplineBufferView_SplineDegree { get { return GetString("SplineBufferView_SplineDegree"); } }

		/// <summary>
		/// Because the getter recomputes its value on every read, a screen that reads this once and
		/// keeps the string will not reflect a later change of language until it reads the property
		/// again.
		/// </summary>
		public static string Language { get { return GetString("Language"); } }

		public static string PreconfiguredTableToolTip { get { return GetString("PreconfiguredTableToolTip"); } }

		public static string ToolUnavailable { get { return GetString("ToolUnavailable"); } }

		public static string IllegalDefineNameLengthError { get { return GetString("IllegalDefineNameLengthError"); } }

		public static string TachoCalibration { get { return GetString("TachoCalibration"); } }

		public static string ConstVelView_NumberOfRepetitionsTextBoxTT { get { return GetString("ConstVelView_NumberOfRepetitionsTextBoxTT"); } }

		public static string AnalysisCalculus_UnsupportedOperation { get { return GetString("AnalysisCalculus_UnsupportedOperation"); } }

		/// <summary>
		/// The key "SP_Frc_Gain" is looked up as it stands. The getter does nothing to interpret or
		/// rebuild it.
		/// </summary>
		public static string SP_Frc_Gain { get { return GetString("SP_Frc_Gain"); } }

		public static string OptionsDialog_Expert { get { return GetString("OptionsDialog_Expert"); } }

		public static string ToolTip_PosGain { get { return GetString("ToolTip_PosGain"); } }

		public static string DefaultSensitivity { get { return GetString("DefaultSensitivity"); } }

		public static string WindowPosition_WindowIsNull { get { return GetString("WindowPosition_WindowIsNull"); } }

		public static string CncView_UnknownSegmentEncountered { get { return GetString("CncView_UnknownSegmentEncountered"); } }

		public static string DesignMain_InvalidChartDataSource { get { return GetString("DesignMain_InvalidChartDataSource"); } }

		/// <summary>
		/// The key "CCW" is used verbatim. Short keys follow the same rule as long ones: one
		/// property, one literal and one GetString call.
		/// </summary>
		public static string CCW { get { return GetString("CCW"); } }

		public static string CountsPerRotation { get { return GetString("CountsPerRotation"); } }

		public static string Delay { get { return GetString("Delay"); } }

		public static string ModeSwitching_RetractSpeedToolTip { get { return GetString("ModeSwitching_RetractSpeedToolTip"); } }

		public static string AxisStatusesView_Warnings { get { return GetString("AxisStatusesView_Warnings"); } }

		public static string CNC_RelAbsDescription { get { return GetString("CNC_RelAbsDescription"); } }

		/// <summary>
		/// This returns only text. Nothing in this getter influences how indexes are counted
		/// anywhere else in the program.
		/// </summary>
		public static string OneBased { get { return GetString("OneBased"); } }

		public static string CurrentForIdentification { get { return GetString("CurrentForIdentification"); } }

		public static string NApeak { get { return GetString("NApeak"); } }

		public static string PortBlockDialogWnd_Apply { get { return GetString("PortBlockDialogWnd_Apply"); } }

		public static string GraphicViewerControl_InputDataTooShortOrLong { get { return GetString("GraphicViewerControl_InputDataTooShortOrLong"); } }

		/// <summary>
		/// Each status key is separate from the status it labels. The code that decides the status
		/// picks this property, and the getter itself knows nothing about any state.
		/// </summary>
		public static string Status_SegmentForever { get { return GetString("Status_SegmentForever"); } }

		public static string ConfigView_OverwriteOldestPacket { get { return GetString("ConfigView_OverwriteOldestPacket"); } }

		public static string EtherCATFPGAAGD101 { get { return GetString("EtherCATFPGAAGD101"); } }

		public static string DataRecording { get { return GetString("DataRecording"); } }

		public static string DiagramSettingsWindow_ShowBlocksID { get { return GetString("DiagramSettingsWindow_ShowBlocksID"); } }

		public static string ALS_AdvancedView_ReducedAcousticNoise_Help { get { return GetString("ALS_AdvancedView_ReducedAcousticNoise_Help"); } }

		public static string AlgName_Regeneration { get { return GetString("AlgName_Regeneration"); } }

		/// <summary>
		/// Warnings is a generic key with no prefix. Every caller of this property receives the
		/// same entry, so editing its text changes it in every place that reads Warnings.
		/// </summary>
		public static string Warnings { get { return GetString("Warnings"); } }

		public static string TuneSetup_EncoderTypeNotSelectedError { get { return GetString("TuneSetup_EncoderTypeNotSelectedError"); } }

		public static string Status_Hom { get { return GetString("Status_Hom"); } }

		public static string ProjectExplorer_FailedCreatingFile { get { return GetString("ProjectExplorer_FailedCreatingFile"); } }

		/// <summary>
		/// The short generic names, such as Show, Stop, Right, Fast, Bad, Global, Comment and
		/// Delay, each read a key equal to that single word. Changing one of these entries affects
		/// every caller that uses the property.
		/// </summary>
		public static string Show { get { return GetString("Show"); } }

		public static string ClearUnselectedBits { get { return GetString("ClearUnselectedBits"); } }

		public static string FilterFrc_ForceRefFilterFrequency { get { return GetString("FilterFrc_ForceRefFilterFrequency"); } }

		/// <summary>
		/// The 13 is a fixed part of the key and is not computed from a value. No code here maps a
		/// number to a CiFaults entry, so text for another number needs a key carrying that exact
		/// suffix, such as the CiFaults_3 entry further down.
		/// </summary>
		public static string CiFaults_13 { get { return GetString("CiFaults_13"); } }

		public static string Error_MaxRecordingLengthExceeded { get { return GetString("Error_MaxRecordingLengthExceeded"); } }

		public static string JoystickModeNote { get { return GetString("JoystickModeNote"); } }

		public static string LockControl_LockSrcStatTT { get { return GetString("LockControl_LockSrcStatTT"); } }

		/// <summary>
		/// A generic error key. Callers that need more specific wording must use a different
		/// property, because this getter always asks for exactly "ManageArrays_Error_Generic".
		/// </summary>
		public static string ManageArrays_Error_Generic { get { return GetString("ManageArrays_Error_Generic"); } }

		public static string SnapshotWnd_Note { get { return GetString("SnapshotWnd_Note"); } }

		public static string CurrentTuning_DCBusVoltageToolTip { get { return GetString("CurrentTuning_DCBusVoltageToolTip"); } }

		public static string IdentSetup_MaximalVelocityError { get { return GetString("IdentSetup_MaximalVelocityError"); } }

		public static string UserProgramSnapshot { get { return GetString("UserProgramSnapshot"); } }

		public static string Debug_UnsupportedCommand { get { return GetString("Debug_UnsupportedCommand"); } }

		public static string FromPosition { get { return GetString("FromPosition"); } }

		/// <summary>
		/// Every getter has the same shape, a single return of GetString with a constant. Adding a
		/// new entry means copying that shape with a new unique name and a literal that matches a
		/// key in the language data.
		/// </summary>
		public static string BeginCNC { get { return GetString("BeginCNC"); } }

		public static string CurrCmdTimeSet { get { return GetString("CurrCmdTimeSet"); } }

		public static string DefineAliasDesc { get { return GetString("DefineAliasDesc"); } }

		public static string UsePredefinedCommand { get { return GetString("UsePredefinedCommand"); } }

		public static string TT_AccelFactor { get { return GetString("TT_AccelFactor"); } }

		public static string DesignMain_ErrorUploadingParameters { get { return GetString("DesignMain_ErrorUploadingParameters"); } }

		public static string InvalidVEncSource { get { return GetString("InvalidVEncSource"); } }

		public static string LockSource_CiRemoteSignal { get { return GetString("LockSource_CiRemoteSignal"); } }

		/// <summary>
		/// Nothing here checks whether the program is online or offline. The text is returned
		/// whether or not the condition it names holds, and showing it at the right time is up to
		/// the caller.
		/// </summary>
		public static string DCControl_CantBuildTheBinFileInOfflineMode { get { return GetString("DCControl_CantBuildTheBinFileInOfflineMode"); } }

		public static string SegWaitInput_InputToUse { get { return GetString("SegWaitInput_InputToUse"); } }

		public static string RemoteFPGA_FailedConnectingToRemoteUnit { get { return GetString("RemoteFPGA_FailedConnectingToRemoteUnit"); } }

		public static string Info_ErrorReadingProgInfo { get { return GetString("Info_ErrorReadingProgInfo"); } }

		public static string Status_ExecuteShortcut { get { return GetString("Status_ExecuteShortcut"); } }

		public static string IntegralControlFilter { get { return GetString("IntegralControlFilter"); } }

		public static string ConstVelView_AnalysisMethodComboTT { get { return GetString("ConstVelView_AnalysisMethodComboTT"); } }

		public static string EncAbsValAfterMasking { get { return GetString("EncAbsValAfterMasking"); } }

		public static string FloatingTacho_TachoCalibration { get { return GetString("FloatingTacho_TachoCalibration"); } }

		public static string PreTPoints { get { return GetString("PreTPoints"); } }

		public static string Thermostat { get { return GetString("Thermostat"); } }

		public static string GenData { get { return GetString("GenData"); } }

		public static string TestsSequenceFile { get { return GetString("TestsSequenceFile"); } }

		public static string Error_NoMatchingKeywords { get { return GetString("Error_NoMatchingKeywords"); } }

		/// <summary>
		/// "Description_ByVelocityRange" is a prefix of the key read by
		/// Description_ByVelocityRangeInterpolated, further down. Because the lookup uses the whole
		/// literal, the two never collide or fall back to each other here.
		/// </summary>
		public static string Description_ByVelocityRange { get { return GetString("Description_ByVelocityRange"); } }

		/// <summary>
		/// The trailing digit is part of the key, so "Customer2" is distinct from any "Customer"
		/// entry. Removing the digit would make the property read a different key.
		/// </summary>
		public static string Customer2 { get { return GetString("Customer2"); } }

		public static string Tab_CNCPosFilt { get { return GetString("Tab_CNCPosFilt"); } }

		public static string CloseAll { get { return GetString("CloseAll"); } }

		public static string Chart_ComtAngle { get { return GetString("Chart_ComtAngle"); } }

		public static string FposView_TargetPositionTip { get { return GetString("FposView_TargetPositionTip"); } }

		public static string GantryControlParameters { get { return GetString("GantryControlParameters"); } }

		public static string DesignMain_ZFilterFrequencyResponse { get { return GetString("DesignMain_ZFilterFrequencyResponse"); } }

		public static string IdentExcitationTable_ClearTable { get { return GetString("IdentExcitationTable_ClearTable"); } }

		public static string AG300Controller { get { return GetString("AG300Controller"); } }

		/// <summary>
		/// This is the counterpart of TerminalShowComputationDetailsTT, above. Both can be read in
		/// either order, because neither getter depends on the other.
		/// </summary>
		public static string TerminalShowComputationDetails { get { return GetString("TerminalShowComputationDetails"); } }

		public static string Error_AvoidCurrentControlLoop { get { return GetString("Error_AvoidCurrentControlLoop"); } }

		public static string TBOX_ScKeyUp_ShortcutCommandTT { get { return GetString("TBOX_ScKeyUp_ShortcutCommandTT"); } }

		public static string HeaderLabel_PosEq0 { get { return GetString("HeaderLabel_PosEq0"); } }

		public static string RecGapToolTip { get { return GetString("RecGapToolTip"); } }

		public static string ModeSelection { get { return GetString("ModeSelection"); } }

		/// <summary>
		/// Only the message is fetched here. The limit that makes the parameters "too many" is not
		/// defined in this code.
		/// </summary>
		public static string DataRecVectorsChartM_TooManyParameters { get { return GetString("DataRecVectorsChartM_TooManyParameters"); } }

		public static string DInLog { get { return GetString("DInLog"); } }

		public static string Tab_PositionFilter { get { return GetString("Tab_PositionFilter"); } }

		public static string Tooltip_AnomalyDetected { get { return GetString("Tooltip_AnomalyDetected"); } }

		public static string InformationStringTooLongError { get { return GetString("InformationStringTooLongError"); } }

		public static string MotorOnAnd { get { return GetString("MotorOnAnd"); } }

		public static string AmplifierTypeToolTip { get { return GetString("AmplifierTypeToolTip"); } }

		public static string GetExcitationTableData_InvalidFrequency { get { return GetString("GetExcitationTableData_InvalidFrequency"); } }

		public static string MotorOffDisable { get { return GetString("MotorOffDisable"); } }

		public static string IllegalIncludeLineError { get { return GetString("IllegalIncludeLineError"); } }

		public static string ToolTip_DisableMotor { get { return GetString("ToolTip_DisableMotor"); } }

		public static string FloatingCharter_Override { get { return GetString("FloatingCharter_Override"); } }

		public static string Bad { get { return GetString("Bad"); } }

		public static string CompFiltCutoffFreq { get { return GetString("CompFiltCutoffFreq"); } }

		public static string ParametersUpload_UploadParameters { get { return GetString("ParametersUpload_UploadParameters"); } }

		public static string VirtualEncoderSourceValueTT { get { return GetString("VirtualEncoderSourceValueTT"); } }

		/// <summary>
		/// The suffix "_1" belongs to the literal. Other initial-state numbers, if used elsewhere,
		/// need their own keys, and nothing here derives them from this one.
		/// </summary>
		public static string Test_InitialState_1 { get { return GetString("Test_InitialState_1"); } }

		public static string FreeSpaceInLogger { get { return GetString("FreeSpaceInLogger"); } }

		public static string SplineBufferView_NumberOfCycles { get { return GetString("SplineBufferView_NumberOfCycles"); } }

		public static string FloatingDOut_Controller { get { return GetString("FloatingDOut_Controller"); } }

		public static string FreezeTT { get { return GetString("FreezeTT"); } }

		public static string ChartsM_TextColorStr { get { return GetString("ChartsM_TextColorStr"); } }

		public static string AbortToolTip { get { return GetString("AbortToolTip"); } }

		public static string Tooltip_MotorStatus { get { return GetString("Tooltip_MotorStatus"); } }

		public static string ForceInTargetDefinitions { get { return GetString("ForceInTargetDefinitions"); } }

		public static string LineToLineDataToolTip { get { return GetString("LineToLineDataToolTip"); } }

		public static string Error_FailedPreparingPlantData { get { return GetString("Error_FailedPreparingPlantData"); } }

		public static string Comment { get { return GetString("Comment"); } }

		public static string SnapshotWnd_Tool { get { return GetString("SnapshotWnd_Tool"); } }

		public static string NoVectorSelected { get { return GetString("NoVectorSelected"); } }

		/// <summary>
		/// Mode_None reads "Mode_None", not "None". The two are separate entries even though both
		/// names end the same way.
		/// </summary>
		public static string Mode_None { get { return GetString("Mode_None"); } }

		public static string UseVeryQuietNotifications { get { return GetString("UseVeryQuietNotifications"); } }

		public static string ModelUseV_ConnectedController { get { return GetString("ModelUseV_ConnectedController"); } }

		public static string DOutMode_Reserved { get { return GetString("DOutMode_Reserved"); } }

		public static string DefineVarExamples { get { return GetString("DefineVarExamples"); } }

		public static string Stop { get { return GetString("Stop"); } }

		public static string FloatingAux_Refresh { get { return GetString("FloatingAux_Refresh"); } }

		public static string EncAbsBitsToolTip { get { return GetString("EncAbsBitsToolTip"); } }

		public static string RunView_CancelAndReturnToSetup { get { return GetString("RunView_CancelAndReturnToSetup"); } }

		public static string LastIndex { get { return GetString("LastIndex"); } }

		public static string PlantNumber { get { return GetString("PlantNumber"); } }

		public static string SFilterSpecialArea_InvalidZ { get { return GetString("SFilterSpecialArea_InvalidZ"); } }

		public static string ChartM_Forces { get { return GetString("ChartM_Forces"); } }

		public static string LockControl_LockCounter { get { return GetString("LockControl_LockCounter"); } }

		/// <summary>
		/// The "2" is part of the key, so this entry is separate from any unnumbered
		/// PanicModeDescription key. Neither one falls back to the other in this code.
		/// </summary>
		public static string PanicModeDescription2 { get { return GetString("PanicModeDescription2"); } }

		public static string TuneSetup_NoTuningStepsSelectedError { get { return GetString("TuneSetup_NoTuningStepsSelectedError"); } }

		public static string Error_CannotReadParamsDisconnected { get { return GetString("Error_CannotReadParamsDisconnected"); } }

		public static string DCStatuses_RunSchemeToolTip { get { return GetString("DCStatuses_RunSchemeToolTip"); } }

		public static string PanelConfig_SpecialAbsPositionEncoderCase { get { return GetString("PanelConfig_SpecialAbsPositionEncoderCase"); } }

		public static string Processing { get { return GetString("Processing"); } }

		public static string Group_Par { get { return GetString("Group_Par"); } }

		public static string Tab_DistReject { get { return GetString("Tab_DistReject"); } }

		public static string AuxVelToolTip { get { return GetString("AuxVelToolTip"); } }

		public static string TestsSetup_TestName { get { return GetString("TestsSetup_TestName"); } }

		public static string ToolTip_PerformHoming { get { return GetString("ToolTip_PerformHoming"); } }

		public static string MaximalBandwidth { get { return GetString("MaximalBandwidth"); } }

		public static string Info_Off { get { return GetString("Info_Off"); } }

		public static string DualLoopTachoAnalog { get { return GetString("DualLoopTachoAnalog"); } }

		public static string DCDiagramControlM_BlockUnresolvedOutput { get { return GetString("DCDiagramControlM_BlockUnresolvedOutput"); } }

		public static string InAcceleration { get { return GetString("InAcceleration"); } }

		/// <summary>
		/// The digit is fixed inside the key. No loop or index in this file produces TestMode keys
		/// from numbers.
		/// </summary>
		public static string TestMode6 { get { return GetString("TestMode6"); } }

		public static string TestsSetup_Summary { get { return GetString("TestsSetup_Summary"); } }

		public static string OverloadWarning { get { return GetString("OverloadWarning"); } }

		public static string Error_OperationCanceled { get { return GetString("Error_OperationCanceled"); } }

		public static string RunSequence_MachineNameTT { get { return GetString("RunSequence_MachineNameTT"); } }

		public static string StatisticsMessage { get { return GetString("StatisticsMessage"); } }

		public static string TestsSetup_DownloadParamsFile { get { return GetString("TestsSetup_DownloadParamsFile"); } }

		/// <summary>
		/// A failure message like this is fetched only when the caller reads it. The getter does no
		/// network work and has no effect beyond the lookup.
		/// </summary>
		public static string FailedSettingIPAddress { get { return GetString("FailedSettingIPAddress"); } }
	
		/// <summary>
		/// A long underscore-separated key is still one opaque string for the lookup. The
		/// underscores are not parsed into sections by this getter.
		/// </summary>
		public static string Seg_RelAbs_AtFirstSegmentMustBeRelative { get { return GetString("Seg_RelAbs_AtFirstSegmentMustBeRelative"); } }

		public static string Current_FailedWritingPIParams { get { return GetString("Current_FailedWritingPIParams"); } }

		public static string Learn_ControlledStop { get { return GetString("Learn_ControlledStop"); } }

		public static string RemoteFPGA_AllowForceDownload { get { return GetString("RemoteFPGA_AllowForceDownload"); } }

		public static string IdentExcitationTable_CalculateAndAddReplaceRange { get { return GetString("IdentExcitationTable_CalculateAndAddReplaceRange"); } }
		
		/// <summary>
		/// The "3" in Enc3 belongs to the name and the literal. Entries for other encoders would
		/// need their own properties, because none are derived from this one.
		/// </summary>
		public static string EncodersRangeView_Enc3RangeTT { get { return GetString("EncodersRangeView_Enc3RangeTT"); } }

		public static string SlowApproach_Arm { get { return GetString("SlowApproach_Arm"); } }

		public static string ProjectExplorer_FailedCopyingFile { get { return GetString("ProjectExplorer_FailedCopyingFile"); } }

		public static string ManageArrays_Error_SelectAxisToDownload { get { return GetString("ManageArrays_Error_SelectAxisToDownload"); } }

		public static string NetworkAdapter_CurrentIP { get { return GetString("NetworkAdapter_CurrentIP"); } }

		public static string Tab_VelFilters { get { return GetString("Tab_VelFilters"); } }

		public static string TimeResponsePrefV_SpecialFeatures { get { return GetString("TimeResponsePrefV_SpecialFeatures"); } }

		public static string TimeResponsePrefV_FileName { get { return GetString("TimeResponsePrefV_FileName"); } }

		public static string Global { get { return GetString("Global"); } }

		/// <summary>
		/// CBOX_HType_Reserved and DOutMode_Reserved, above, share the "Reserved" ending but read
		/// different keys. Changing the text of one leaves the other untouched.
		/// </summary>
		public static string CBOX_HType_Reserved { get { return GetString("CBOX_HType_Reserved"); } }

		public static string HelpWnd_ExampleIndexesRange { get { return GetString("HelpWnd_ExampleIndexesRange"); } }

		public static string InvalidMinValueError { get { return GetString("InvalidMinValueError"); } }

		public static string SnapshotView_SnapshotViewToolTip { get { return GetString("SnapshotView_SnapshotViewToolTip"); } }

		public static string LockControl_LockSrc { get { return GetString("LockControl_LockSrc"); } }

		public static string RequiredPerformance_DesiredSettlingWindowDescription { get { return GetString("RequiredPerformance_DesiredSettlingWindowDescription"); } }

		public static string FilterName_UserDefined { get { return GetString("FilterName_UserDefined"); } }

		public static string AutomaticByMotorOnState { get { return GetString("AutomaticByMotorOnState"); } }

		public static string BRALAZAPanelConfigTool { get { return GetString("BRALAZAPanelConfigTool"); } }

		public static string WaitTimeDescription { get { return GetString("WaitTimeDescription"); } }

		public static string Current_FailedCalculatingPIParamsError { get { return GetString("Current_FailedCalculatingPIParamsError"); } }

		/// <summary>
		/// Like every entry here, this getter does not check whether the key exists. A key missing
		/// from the language data is handled only by whatever GetString does.
		/// </summary>
		public static string Watch_Error_MultipleScopes { get { return GetString("Watch_Error_MultipleScopes"); } }

		public static string Main_PerformAutoPhasing { get { return GetString("Main_PerformAutoPhasing"); } }

		public static string CancelAutoTune { get { return GetString("CancelAutoTune"); } }

		public static string Error_MinCycles { get { return GetString("Error_MinCycles"); } }

		public static string Status_CycleProfileMotion { get { return GetString("Status_CycleProfileMotion"); } }

		public static string StallModeAlarmAndOff { get { return GetString("StallModeAlarmAndOff"); } }

		public static string DataRecVectorsChartM_ParameterAlreadySelected { get { return GetString("DataRecVectorsChartM_ParameterAlreadySelected"); } }

		public static string ParametersReset_SaveToFlash { get { return GetString("ParametersReset_SaveToFlash"); } }

		public static string Note_TwoPlantsRequired { get { return GetString("Note_TwoPlantsRequired"); } }

		public static string TransferFunction_UnknownType { get { return GetString("TransferFunction_UnknownType"); } }

		public static string PanelConfig_HomeFineVelocityTooltip { get { return GetString("PanelConfig_HomeFineVelocityTooltip"); } }

		public static string Fast { get { return GetString("Fast"); } }

		/// <summary>
		/// The rule about how many axes are valid lives outside this getter. The getter just
		/// returns the stored message for that case.
		/// </summary>
		public static string AreInvolvedAxesValid_WrongNumber { get { return GetString("AreInvolvedAxesValid_WrongNumber"); } }

		public static string StopLogging { get { return GetString("StopLogging"); } }

		public static string Tab_ForceTuning { get { return GetString("Tab_ForceTuning"); } }

		public static string MotorTypeMismatchError { get { return GetString("MotorTypeMismatchError"); } }

		public static string MaxSpeed { get { return GetString("MaxSpeed"); } }

		public static string SaturationWarningTT { get { return GetString("SaturationWarningTT"); } }

		/// <summary>
		/// This reads "CiFaults_3", a literal separate from "CiFaults_13" above. The number is not
		/// parsed, so the two entries never affect each other.
		/// </summary>
		public static string CiFaults_3 { get { return GetString("CiFaults_3"); } }

		public static string EasyDataRecView_BuffIdx { get { return GetString("EasyDataRecView_BuffIdx"); } }

		/// <summary>
		/// "Enabled2" is its own key, and the getter does not strip the digit. Callers get this
		/// entry rather than any unnumbered "Enabled" text.
		/// </summary>
		public static string Enabled2 { get { return GetString("Enabled2"); } }

		public static string Action_Arm { get { return GetString("Action_Arm"); } }

		public static string Text_AxesGroupTableHeader { get { return GetString("Text_AxesGroupTableHeader"); } }

		/// <summary>
		/// The key "Go1" is used as it stands. The getter returns its entry without checking it or
		/// adding anything to it.
		/// </summary>
		public static string Go1 { get { return GetString("Go1"); } }

		public static string BurnInMode { get { return GetString("BurnInMode"); } }

		public static string SegWaitInput_Analog { get { return GetString("SegWaitInput_Analog"); } }

		public static string CiInfo_Status_DisabledByFault { get { return GetString("CiInfo_Status_DisabledByFault"); } }

		public static string FailedClearingARPCache { get { return GetString("FailedClearingARPCache"); } }

		public static string Time1Sec { get { return GetString("Time1Sec"); } }

		public static string HeaderLabel_PosGtTh4 { get { return GetString("HeaderLabel_PosGtTh4"); } }

		public static string TrigTypeInfo { get { return GetString("TrigTypeInfo"); } }

		public static string FastIdentSetupV_OutputLengthTT { get { return GetString("FastIdentSetupV_OutputLengthTT"); } }

		/// <summary>
		/// The longer key that extends "Description_ByVelocityRange". Because both are separate
		/// literals, they can be translated differently.
		/// </summary>
		public static string Description_ByVelocityRangeInterpolated { get { return GetString("Description_ByVelocityRangeInterpolated"); } }

		public static string Right { get { return GetString("Right"); } }

		public static string FailedCreatingBackupFile { get { return GetString("FailedCreatingBackupFile"); } }

		public static string ForceTuning_CurrentPI { get { return GetString("ForceTuning_CurrentPI"); } }

		public static string EventControl_LockSrcValue { get { return GetString("EventControl_LockSrcValue"); } }

		public static string FailedSavingDataPoints { get { return GetString("FailedSavingDataPoints"); } }

		public static string SP_Frc_ForceVelFFW { get { return GetString("SP_Frc_ForceVelFFW"); } }

		public static string TitleLabel { get { return GetString("TitleLabel"); } }

		public static string FloatingTacho_Vel3Filter { get { return GetString("FloatingTacho_Vel3Filter"); } }

		public static string Title_OriginalPosErr { get { return GetString("Title_OriginalPosErr"); } }

		public static string IdentSetup_SaveIdentificationSetup { get { return GetString("IdentSetup_SaveIdentificationSetup"); } }

		/// <summary>
		/// Quality-report text is one fixed key per grade. Picking the grade that leads here is
		/// done by the caller, not by this getter.
		/// </summary>
		public static string ALS_TuneQualityReport_VeryBad { get { return GetString("ALS_TuneQualityReport_VeryBad"); } }

		public static string DefaultChartsBGColor { get { return GetString("DefaultChartsBGColor"); } }

		public static string MultiAxesPTPAndJogging { get { return GetString("MultiAxesPTPAndJogging"); } }

		public static string Tab_PID { get { return GetString("Tab_PID"); } }

		public static string DesignIdentHelper_SensitivityToolTip { get { return GetString("DesignIdentHelper_SensitivityToolTip"); } }

		/// <summary>
		/// The last entry in this part follows the same pattern as the rest. Any new property added
		/// after it must also use a name that is unique across every part of Local.
		/// </summary>
		public static string FindWnd_UserDefined { get { return GetString("FindWnd_UserDefined"); } }
	}
}
