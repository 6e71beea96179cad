/*
 * Exposes read-only static string properties on Local. Each one calls GetString with a fixed key
 * and returns what that call yields. The key literal in every getter is spelled exactly like its
 * property name, so callers name a text through a compile-time member instead of typing a raw key.
 * Nothing is stored in this class: each read repeats the lookup, so a read made after the
 * user-interface language changes goes back through GetString rather than reusing an earlier text.
 * The properties share no state, and they can be read in any order.
 */
namespace QualaTix
{
    public partial class Local
    {

        /// <summary>
        /// There is no setter, so callers cannot replace a text through this property. The key
        /// literal and the property name have to be kept in step by hand. Renaming the property
        /// leaves the literal unchanged, and editing only the literal makes the property look up a
        /// different entry.
        /// </summary>
        public static string AvoidCurrentControlLoopTT
        {
            // The value is produced on every access and never held in a field. Two reads can
            // therefore differ if what GetString reads changes between them. A caller that needs
            // one fixed text for a whole operation has to keep the string it got from a single
            // read.
            get { return GetString("AvoidCurrentControlLoopTT"); }
        }
        /// <summary>
        /// Each property is independent. Adding, removing or reordering properties here does not
        /// change the key that any other property passes to GetString.
        /// </summary>
        public static string IdentDataTemplates_CurrentCmd
        {
            get { return GetString("IdentDataTemplates_CurrentCmd"); }
        }
        public static string FailedRunningArp
        {
            get { return GetString("FailedRunningArp"); }
        }
        public static string Phasing_TimeoutError
        {
            get { return GetString("Phasing_TimeoutError"); }
        }
        public static string DualLoopStat
        {
            get { return GetString("DualLoopStat"); }
        }
        public static string RunIdentificationCycle_ErrorInitiatingData
        {
            get { return GetString("RunIdentificationCycle_ErrorInitiatingData"); }
        }
        public static string Tools_User_CheckBoxToolTip
        {
            get { return GetString("Tools_User_CheckBoxToolTip"); }
        }
        /// <summary>
        /// The key literal includes the digits, so "AreInvolvedAxesValid_OutOf32BitRange" is looked
        /// up verbatim. Nothing in this getter checks or uses a numeric range itself.
        /// </summary>
        public static string AreInvolvedAxesValid_OutOf32BitRange
        {
            get { return GetString("AreInvolvedAxesValid_OutOf32BitRange"); }
        }
        public static string NotEnoughDataForFFT
        {
            get { return GetString("NotEnoughDataForFFT"); }
        }
        public static string CBOX_HType_IndexPulse
        {
            get { return GetString("CBOX_HType_IndexPulse"); }
        }
        public static string ModeSwitching_GlobalPositionThreshold
        {
            get { return GetString("ModeSwitching_GlobalPositionThreshold"); }
        }
        public static string Info_NotConnected
        {
            get { return GetString("Info_NotConnected"); }
        }
        public static string DataLogger_Error_ControllerReset
        {
            get { return GetString("DataLogger_Error_ControllerReset"); }
        }
        public static string Seg_3dArc_AdditionalCyclesNotSupported
        {
            get { return GetString("Seg_3dArc_AdditionalCyclesNotSupported"); }
        }
        public static string HomingStep_JogToHomeChangeExtended
        {
            get { return GetString("HomingStep_JogToHomeChangeExtended"); }
        }
        public static string RollAndFreezeOnTrigger
        {
            get { return GetString("RollAndFreezeOnTrigger"); }
        }
        public static string NoteAboutGear
        {
            get { return GetString("NoteAboutGear"); }
        }
        public static string ModeSwitching_OnCurrRefGreaterThanThreshold
        {
            get { return GetString("ModeSwitching_OnCurrRefGreaterThanThreshold"); }
        }
        public static string Status_BurnInUnknown
        {
            get { return GetString("Status_BurnInUnknown"); }
        }
        public static string Error_RelativeDistanceZero
        {
            get { return GetString("Error_RelativeDistanceZero"); }
        }
        /// <summary>
        /// The key is a single generic word with no prefix. Any caller wanting this text shares the
        /// one entry named "Maximum", so changing that entry affects every place that reads this
        /// property.
        /// </summary>
        public static string Maximum
        {
            get { return GetString("Maximum"); }
        }
        /// <summary>
        /// The trailing digit is part of a fixed literal, not an index. For example, this property
        /// always asks for "CiFaults_0", and only the keys ending in 0 and 1 are reachable through
        /// properties here. A text for any other number needs its own property or a direct key.
        /// </summary>
        public static string CiFaults_0
        {
            get { return GetString("CiFaults_0"); }
        }
        public static string HomingStep_RisingEdge
        {
            get { return GetString("HomingStep_RisingEdge"); }
        }
        public static string ALS_AdvancedView_SmallerOvershoot
        {
            get { return GetString("ALS_AdvancedView_SmallerOvershoot"); }
        }
        public static string Error_FailedCalculatingOptimizationModel
        {
            get { return GetString("Error_FailedCalculatingOptimizationModel"); }
        }
        /// <summary>
        /// The "1" is part of the literal key "Measurement1", not a parameter, so this property can
        /// never return the text of another numbered measurement.
        /// </summary>
        public static string Measurement1
        {
            get { return GetString("Measurement1"); }
        }
        public static string Force_DisabledNotice
        {
            get { return GetString("Force_DisabledNotice"); }
        }
        /// <summary>
        /// This key and CalcFFailedToolTip are separate literals. Each needs its own entry, and
        /// editing one text leaves the other untouched.
        /// </summary>
        public static string CalcFFailedText
        {
            get { return GetString("CalcFFailedText"); }
        }
        public static string SplineBufferView_LinearInterpolation
        {
            get { return GetString("SplineBufferView_LinearInterpolation"); }
        }
        public static string CreateNewProject
        {
            get { return GetString("CreateNewProject"); }
        }
        public static string RevTorqueLimit
        {
            get { return GetString("RevTorqueLimit"); }
        }
        public static string EndFrequencyExceedStart
        {
            get { return GetString("EndFrequencyExceedStart"); }
        }
        public static string GainLineTitle
        {
            get { return GetString("GainLineTitle"); }
        }
        public static string StatusesAndMessages
        {
            get { return GetString("StatusesAndMessages"); }
        }
        public static string GetExcitationTableData_InvalidAmplitude
        {
            get { return GetString("GetExcitationTableData_InvalidAmplitude"); }
        }
        /// <summary>
        /// The repeated segment in "TBLOCK_AInMode_AInMode" is passed to GetString exactly as
        /// written. Shortening it in either the property name or the literal breaks the match with
        /// the other.
        /// </summary>
        public static string TBLOCK_AInMode_AInMode
        {
            get { return GetString("TBLOCK_AInMode_AInMode"); }
        }
        public static string Tab_GlobalSetup
        {
            get { return GetString("Tab_GlobalSetup"); }
        }
        /// <summary>
        /// This property and DCCtoC_BlockMemories_MemoryAllocationOutOfRange share a prefix but
        /// look up two unrelated keys. No prefix-based grouping happens in this code.
        /// </summary>
        public static string DCCtoC_BlockMemories_ExceededAllowedMemories
        {
            get { return GetString("DCCtoC_BlockMemories_ExceededAllowedMemories"); }
        }
        public static string Tab_SplineBuffer
        {
            get { return GetString("Tab_SplineBuffer"); }
        }
        public static string ALS_TuneQualityReport_BelowBW
        {
            get { return GetString("ALS_TuneQualityReport_BelowBW"); }
        }
        public static string IdeControl_CloseProject
        {
            get { return GetString("IdeControl_CloseProject"); }
        }
        public static string DCControl_File
        {
            get { return GetString("DCControl_File"); }
        }
        public static string Error_MeasureCanceled
        {
            get { return GetString("Error_MeasureCanceled"); }
        }
        /// <summary>
        /// The digit closes a fixed key. "Encoder_TableLength3" is requested on every read,
        /// whatever table or encoder the caller has in mind.
        /// </summary>
        public static string Encoder_TableLength3
        {
            get { return GetString("Encoder_TableLength3"); }
        }
        public static string StopCNC
        {
            get { return GetString("StopCNC"); }
        }
        public static string FailedCalculatingSuggested
        {
            get { return GetString("FailedCalculatingSuggested"); }
        }
        public static string ALS_BasicView_TuningObjectiveTooltip
        {
            get { return GetString("ALS_BasicView_TuningObjectiveTooltip"); }
        }
        public static string Ident_ReadSetupError
        {
            get { return GetString("Ident_ReadSetupError"); }
        }
        public static string SelectArray
        {
            get { return GetString("SelectArray"); }
        }
        public static string HomeSwitchTypeSelectionRequired
        {
            get { return GetString("HomeSwitchTypeSelectionRequired"); }
        }
        public static string AutoTuneWindow_ProcessParameters
        {
            get { return GetString("AutoTuneWindow_ProcessParameters"); }
        }
        /// <summary>
        /// This is the counterpart of CalcFFailedText, with its own separate key. A caller pairing
        /// the two has to read both properties, since neither getter returns the other's text.
        /// </summary>
        public static string CalcFFailedToolTip
        {
            get { return GetString("CalcFFailedToolTip"); }
        }
        public static string SessionConfiguration
        {
            get { return GetString("SessionConfiguration"); }
        }
        public static string MultLinkPPNote
        {
            get { return GetString("MultLinkPPNote"); }
        }
        public static string Tooltip_AxisWarnings
        {
            get { return GetString("Tooltip_AxisWarnings"); }
        }
        public static string Downloading
        {
            get { return GetString("Downloading"); }
        }
        public static string SetPositionDescription
        {
            get { return GetString("SetPositionDescription"); }
        }
        public static string AxisStatus_ServoOn
        {
            get { return GetString("AxisStatus_ServoOn"); }
        }
        /// <summary>
        /// A second fixed numbered key next to CiFaults_0. Selecting between them by a runtime
        /// number has to happen in the caller, because these getters take no argument.
        /// </summary>
        public static string CiFaults_1
        {
            get { return GetString("CiFaults_1"); }
        }
        /// <summary>
        /// "EventControl_Using1" and "EventControl_Using1And3" are distinct keys. The shorter one
        /// is not a prefix match for the longer, because GetString receives the whole literal each
        /// time.
        /// </summary>
        public static string EventControl_Using1
        {
            get { return GetString("EventControl_Using1"); }
        }
        public static string AboutThisMode_HallEffectInitial
        {
            get { return GetString("AboutThisMode_HallEffectInitial"); }
        }
        public static string ParametersUpload_IOException
        {
            get { return GetString("ParametersUpload_IOException"); }
        }
        public static string IdeControl_Options
        {
            get { return GetString("IdeControl_Options"); }
        }
        public static string Tab_Lock
        {
            get { return GetString("Tab_Lock"); }
        }
        /// <summary>
        /// The key is passed with its full prefix. Renaming the part before the underscore in the
        /// property without changing the literal leaves the lookup on the old key.
        /// </summary>
        public static string CynevexGrammarVisitor_UnresolvedCastTarget
        {
            get { return GetString("CynevexGrammarVisitor_UnresolvedCastTarget"); }
        }
        public static string ToPosition
        {
            get { return GetString("ToPosition"); }
        }
        public static string BeginFIFOPositionTracking
        {
            get { return GetString("BeginFIFOPositionTracking"); }
        }
        public static string OperMode_HomingSpeedZero
        {
            get { return GetString("OperMode_HomingSpeedZero"); }
        }
        public static string SaveConfig
        {
            get { return GetString("SaveConfig"); }
        }
        public static string GlobalTab_DisabledText
        {
            get { return GetString("GlobalTab_DisabledText"); }
        }
        public static string SinCosGuard_HighResolutionMode
        {
            get { return GetString("SinCosGuard_HighResolutionMode"); }
        }
        public static string ParameterDataTitle
        {
            get { return GetString("ParameterDataTitle"); }
        }
        public static string Chart_Forces
        {
            get { return GetString("Chart_Forces"); }
        }
        public static string MaximalAllowedPowerUnitTemp
        {
            get { return GetString("MaximalAllowedPowerUnitTemp"); }
        }
        /// <summary>
        /// This getter and GantrySchedParams_AccFFW end in the same suffix but request different
        /// literals. Their texts can differ and are maintained separately.
        /// </summary>
        public static string ToolTip_AccFFW
        {
            get { return GetString("ToolTip_AccFFW"); }
        }
        public static string MaxInputFrequency
        {
            get { return GetString("MaxInputFrequency"); }
        }
        public static string MasterAxisTT
        {
            get { return GetString("MasterAxisTT"); }
        }
        public static string GantrySchedParams_AccFFW
        {
            // This key is independent of ToolTip_AccFFW. Changing one entry never alters the text
            // returned here.
            get { return GetString("GantrySchedParams_AccFFW"); }
        }
        public static string StartPosition_Label
        {
            get { return GetString("StartPosition_Label"); }
        }
        public static string AuxAmp1ToolTip
        {
            get { return GetString("AuxAmp1ToolTip"); }
        }
        public static string DevCalculationsResult
        {
            get { return GetString("DevCalculationsResult"); }
        }
        public static string DesignMain_InvalidVariableNameStart
        {
            get { return GetString("DesignMain_InvalidVariableNameStart"); }
        }
        /// <summary>
        /// This key and ToolTip_CBOX_BiDir are two distinct literals. A caller showing either one
        /// gets only that entry's text, so both entries need editing when the same wording is
        /// wanted in both places.
        /// </summary>
        public static string BiDirToolTip
        {
            get { return GetString("BiDirToolTip"); }
        }
        public static string UploadArrayFromController
        {
            get { return GetString("UploadArrayFromController"); }
        }
        public static string MaxAllowedMotionZero
        {
            get { return GetString("MaxAllowedMotionZero"); }
        }
        public static string RenameDialog_OK
        {
            get { return GetString("RenameDialog_OK"); }
        }
        public static string MaximalTimedBusVoltageValueTT
        {
            get { return GetString("MaximalTimedBusVoltageValueTT"); }
        }
        public static string SplineAlgorithmHandler_InvalidMasterSlaveValues
        {
            get { return GetString("SplineAlgorithmHandler_InvalidMasterSlaveValues"); }
        }
        public static string RunSequence_PauseTT
        {
            get { return GetString("RunSequence_PauseTT"); }
        }
        public static string IdeControl_FixIndentationAllFiles
        {
            get { return GetString("IdeControl_FixIndentationAllFiles"); }
        }
        public static string Common_BadGap
        {
            get { return GetString("Common_BadGap"); }
        }
        public static string IdentAutomations_SaveSetupAndExcitationTable
        {
            get { return GetString("IdentAutomations_SaveSetupAndExcitationTable"); }
        }
        public static string ConnectAll
        {
            get { return GetString("ConnectAll"); }
        }
        public static string FilterCommon_Notch
        {
            get { return GetString("FilterCommon_Notch"); }
        }
        public static string ContextMenuHandler_FirstOrder
        {
            get { return GetString("ContextMenuHandler_FirstOrder"); }
        }
        public static string DistReject_RejectionLevel
        {
            get { return GetString("DistReject_RejectionLevel"); }
        }
        public static string ParametersUpload_FileExists
        {
            get { return GetString("ParametersUpload_FileExists"); }
        }
        public static string FastIdentSetupV_FrequencyRange
        {
            get { return GetString("FastIdentSetupV_FrequencyRange"); }
        }
        public static string FreqErrToolTip
        {
            get { return GetString("FreqErrToolTip"); }
        }
        /// <summary>
        /// This is one of three keys sharing the "Tools_User_" prefix, with
        /// Tools_User_CheckBoxToolTip and Tools_User_Action. Each is requested by its full name,
        /// and none falls back to another.
        /// </summary>
        public static string Tools_User_MinToolTip
        {
            get { return GetString("Tools_User_MinToolTip"); }
        }
        public static string NetworkAdapter_SetIPAddress
        {
            get { return GetString("NetworkAdapter_SetIPAddress"); }
        }
        /// <summary>
        /// The property name starts with a lowercase letter, and the literal repeats that exact
        /// spelling. Keeping the two identical keeps the key the same after any edit.
        /// </summary>
        public static string mmPerCount
        {
            get { return GetString("mmPerCount"); }
        }
        public static string StuckTimeToolTip
        {
            get { return GetString("StuckTimeToolTip"); }
        }
        public static string Error_TestSequenceInProgress
        {
            get { return GetString("Error_TestSequenceInProgress"); }
        }
        public static string SP_Frc_Force
        {
            get { return GetString("SP_Frc_Force"); }
        }
        public static string HomingStep_EnableMotor
        {
            get { return GetString("HomingStep_EnableMotor"); }
        }
        public static string ALS_ViewModel_PhaseMarginExceed
        {
            get { return GetString("ALS_ViewModel_PhaseMarginExceed"); }
        }
        /// <summary>
        /// This is one of several "FloatingDOut_" keys spread through the class. Each getter asks
        /// for its own full key, so their order here has no effect on which text is returned.
        /// </summary>
        public static string FloatingDOut_ApplyAllWarningStr
        {
            get { return GetString("FloatingDOut_ApplyAllWarningStr"); }
        }
        public static string FloatingDOut_RemoteUnit
        {
            get { return GetString("FloatingDOut_RemoteUnit"); }
        }
        public static string HardCodedBlocksHelpTexts_ExpressionBlockHelpText
        {
            get { return GetString("HardCodedBlocksHelpTexts_ExpressionBlockHelpText"); }
        }
        public static string FloatingDOut_TiedToHWSignal
        {
            get { return GetString("FloatingDOut_TiedToHWSignal"); }
        }
        public static string Status_Connected
        {
            get { return GetString("Status_Connected"); }
        }
        public static string GantryMain_AutoDataRec
        {
            get { return GetString("GantryMain_AutoDataRec"); }
        }
        public static string ShowIndependentRiders
        {
            get { return GetString("ShowIndependentRiders"); }
        }
        public static string FreeSpaceInLoggerTT
        {
            get { return GetString("FreeSpaceInLoggerTT"); }
        }
        public static string UnsupportedDerivativeOrder
        {
            get { return GetString("UnsupportedDerivativeOrder"); }
        }
        public static string WizardParameters
        {
            get { return GetString("WizardParameters"); }
        }
        public static string DesignMain_ErrorDownloadingParameters
        {
            get { return GetString("DesignMain_ErrorDownloadingParameters"); }
        }
        public static string NetworkAdapter_TargetConfiguration
        {
            get { return GetString("NetworkAdapter_TargetConfiguration"); }
        }
        public static string JitterView_JitterCheckDuration
        {
            get { return GetString("JitterView_JitterCheckDuration"); }
        }
        /// <summary>
        /// This is a one-word generic key. Every reader of this property receives the same entry,
        /// whatever kind of address the caller displays next to it.
        /// </summary>
        public static string Address
        {
            get { return GetString("Address"); }
        }
        public static string HelpWnd_MemorySize
        {
            get { return GetString("HelpWnd_MemorySize"); }
        }
        public static string EncodersRangeView_UpdateVisibleTableTT
        {
            get { return GetString("EncodersRangeView_UpdateVisibleTableTT"); }
        }
        public static string CiAnalogIOTT
        {
            get { return GetString("CiAnalogIOTT"); }
        }
        public static string ItemsToRecord
        {
            get { return GetString("ItemsToRecord"); }
        }
        public static string AutoPhasingTip
        {
            get { return GetString("AutoPhasingTip"); }
        }
        public static string ActivateAtTT
        {
            get { return GetString("ActivateAtTT"); }
        }
        public static string ShowModel
        {
            get { return GetString("ShowModel"); }
        }
        public static string SetErrorMappingTypeDescription
        {
            get { return GetString("SetErrorMappingTypeDescription"); }
        }
        public static string ApplyAllForceTT
        {
            get { return GetString("ApplyAllForceTT"); }
        }
        public static string SteadyStatePositionError
        {
            get { return GetString("SteadyStatePositionError"); }
        }
        public static string FilterConfig_EffectiveCode
        {
            get { return GetString("FilterConfig_EffectiveCode"); }
        }
        public static string TorqueLimitationsModeTT
        {
            get { return GetString("TorqueLimitationsModeTT"); }
        }
        public static string CiType_IOUnit
        {
            get { return GetString("CiType_IOUnit"); }
        }
        public static string Configuration_Min
        {
            get { return GetString("Configuration_Min"); }
        }
        public static string Tooltip_MotionStatus
        {
            get { return GetString("Tooltip_MotionStatus"); }
        }
        public static string MapTypeToolTip
        {
            get { return GetString("MapTypeToolTip"); }
        }
        public static string PreprocessingFiles
        {
            get { return GetString("PreprocessingFiles"); }
        }
        public static string InformationDirectiveMustNotContainError
        {
            get { return GetString("InformationDirectiveMustNotContainError"); }
        }
        public static string UPSnapshot_ConfigStr
        {
            get { return GetString("UPSnapshot_ConfigStr"); }
        }
        public static string ConstVelView_FailuresThreshold
        {
            get { return GetString("ConstVelView_FailuresThreshold"); }
        }
        public static string RunSequence_OperatorName
        {
            get { return GetString("RunSequence_OperatorName"); }
        }
        public static string StayOnTop
        {
            get { return GetString("StayOnTop"); }
        }
        public static string Tooltip_YellowLed
        {
            get { return GetString("Tooltip_YellowLed"); }
        }
        public static string ALS_PM_GM_CLPG_SaveUserDefaults
        {
            get { return GetString("ALS_PM_GM_CLPG_SaveUserDefaults"); }
        }
        public static string UpDownPulses
        {
            get { return GetString("UpDownPulses"); }
        }
        public static string MoveImprove
        {
            get { return GetString("MoveImprove"); }
        }
        public static string InvalidFunctionFormatError
        {
            get { return GetString("InvalidFunctionFormatError"); }
        }
        public static string Scheduling_CNCA_CornersGain
        {
            get { return GetString("Scheduling_CNCA_CornersGain"); }
        }
        public static string CommandSource_Description
        {
            get { return GetString("CommandSource_Description"); }
        }
        public static string AutoPhasing_MainEncoderResolution
        {
            get { return GetString("AutoPhasing_MainEncoderResolution"); }
        }
        public static string NumberOfPositions
        {
            get { return GetString("NumberOfPositions"); }
        }
        public static string Learn_SpeedToolTip
        {
            get { return GetString("Learn_SpeedToolTip"); }
        }
        public static string LegendFontSize
        {
            get { return GetString("LegendFontSize"); }
        }
        /// <summary>
        /// This is a separate key from BiDirToolTip. The two properties are not linked, and each
        /// returns only its own entry's text.
        /// </summary>
        public static string ToolTip_CBOX_BiDir
        {
            get { return GetString("ToolTip_CBOX_BiDir"); }
        }
        public static string ErrorReadingProjectPath
        {
            get { return GetString("ErrorReadingProjectPath"); }
        }
        public static string FirmwareVersion
        {
            get { return GetString("FirmwareVersion"); }
        }
        public static string IdentExcitationTable_CalculateAndAddReplaceRangeTT
        {
            get { return GetString("IdentExcitationTable_CalculateAndAddReplaceRangeTT"); }
        }
        public static string SavePlantFile
        {
            get { return GetString("SavePlantFile"); }
        }
        public static string FailedReadingConnectionsListFile
        {
            get { return GetString("FailedReadingConnectionsListFile"); }
        }
        public static string ConFlt_NotAvailable
        {
            get { return GetString("ConFlt_NotAvailable"); }
        }
        public static string EventControl_Using1And3
        {
            get { return GetString("EventControl_Using1And3"); }
        }
        public static string ControllerData_TableIndexesMismatch
        {
            get { return GetString("ControllerData_TableIndexesMismatch"); }
        }
        /// <summary>
        /// The "5" is fixed in the literal. This getter always requests "HomingStep_Param5" and
        /// cannot serve any other parameter number.
        /// </summary>
        public static string HomingStep_Param5
        {
            get { return GetString("HomingStep_Param5"); }
        }
        public static string DataLogger_Error_InvalidCANAddress
        {
            get { return GetString("DataLogger_Error_InvalidCANAddress"); }
        }
        public static string ConfigurationMain_ApplyAndNext
        {
            get { return GetString("ConfigurationMain_ApplyAndNext"); }
        }
        public static string ConfigCommunication_RestoreDefaults
        {
            get { return GetString("ConfigCommunication_RestoreDefaults"); }
        }
        public static string TriggerDataV_Detailed
        {
            get { return GetString("TriggerDataV_Detailed"); }
        }
        /// <summary>
        /// This key and "TriggerType_None" both carry "None" yet are separate entries, so each can
        /// hold a different text and be changed independently.
        /// </summary>
        public static string M_None
        {
            get { return GetString("M_None"); }
        }
        public static string UseRegularNotifications
        {
            get { return GetString("UseRegularNotifications"); }
        }
        public static string ManageFloating
        {
            get { return GetString("ManageFloating"); }
        }
        public static string Tools_User_Action
        {
            get { return GetString("Tools_User_Action"); }
        }
        public static string TrajectoryView_SetPositionsFirstError
        {
            get { return GetString("TrajectoryView_SetPositionsFirstError"); }
        }
        public static string Command_VelocityCommandAmplitudeToolTip
        {
            get { return GetString("Command_VelocityCommandAmplitudeToolTip"); }
        }
        public static string DownloadEndedSuccessfully
        {
            get { return GetString("DownloadEndedSuccessfully"); }
        }
        public static string ShowAllPortsContent
        {
            get { return GetString("ShowAllPortsContent"); }
        }
        public static string Watch_Error_IllegalValue
        {
            get { return GetString("Watch_Error_IllegalValue"); }
        }
        public static string FaultConfigView_ErrorDownloadingSnapshotParameters
        {
            get { return GetString("FaultConfigView_ErrorDownloadingSnapshotParameters"); }
        }
        public static string Tab_OperationMode
        {
            get { return GetString("Tab_OperationMode"); }
        }
        public static string ForceTuning_ForceRefFiltToolTip
        {
            get { return GetString("ForceTuning_ForceRefFiltToolTip"); }
        }
        public static string TrajectoryView_ForceZeroSpeedMode
        {
            get { return GetString("TrajectoryView_ForceZeroSpeedMode"); }
        }
        public static string OptionsDialog_DontAllowImplicitCasting
        {
            get { return GetString("OptionsDialog_DontAllowImplicitCasting"); }
        }
        public static string MinimalAllowedBusVoltage
        {
            get { return GetString("MinimalAllowedBusVoltage"); }
        }
        public static string RepeatedMotion_WrongOM
        {
            get { return GetString("RepeatedMotion_WrongOM"); }
        }
        public static string ExclusiveCommsError
        {
            get { return GetString("ExclusiveCommsError"); }
        }
        public static string FloatingWindow_StatusesTitle
        {
            get { return GetString("FloatingWindow_StatusesTitle"); }
        }
        public static string HallsAdjust_PerformHallsAdjustmentProcessToolTip
        {
            get { return GetString("HallsAdjust_PerformHallsAdjustmentProcessToolTip"); }
        }
        public static string ReloadFileTT
        {
            get { return GetString("ReloadFileTT"); }
        }
        public static string FastIdentSetupV_ChirpFrequencyRange
        {
            get { return GetString("FastIdentSetupV_ChirpFrequencyRange"); }
        }
        public static string ConditionTypeToVisibilityConverter_NotImplemented
        {
            get { return GetString("ConditionTypeToVisibilityConverter_NotImplemented"); }
        }
        public static string ModeSwitching_Notes
        {
            get { return GetString("ModeSwitching_Notes"); }
        }
        public static string PanelConfig_HomingOn
        {
            get { return GetString("PanelConfig_HomingOn"); }
        }
        public static string TableHeader_Select
        {
            get { return GetString("TableHeader_Select"); }
        }
        public static string DefineCommandSource
        {
            get { return GetString("DefineCommandSource"); }
        }
        public static string Error_MaxMotionTimeZero
        {
            get { return GetString("Error_MaxMotionTimeZero"); }
        }
        public static string DCControl_VerifyScheme
        {
            get { return GetString("DCControl_VerifyScheme"); }
        }
        public static string Seg_VectorParams_AccelInvalid
        {
            get { return GetString("Seg_VectorParams_AccelInvalid"); }
        }
        public static string IdentSetup_SaveAllTT
        {
            get { return GetString("IdentSetup_SaveAllTT"); }
        }
        public static string Status_Unknown
        {
            get { return GetString("Status_Unknown"); }
        }
        public static string DualEncRange2ToolTip
        {
            get { return GetString("DualEncRange2ToolTip"); }
        }
        public static string InvalidFilterType
        {
            get { return GetString("InvalidFilterType"); }
        }
        public static string SetPositionValueToolTip
        {
            get { return GetString("SetPositionValueToolTip"); }
        }
        public static string NetworkAdapter_CheckingConnectivity
        {
            get { return GetString("NetworkAdapter_CheckingConnectivity"); }
        }
        /// <summary>
        /// The trailing "1" makes this one fixed key. A further example text would need its own
        /// property with its own literal.
        /// </summary>
        public static string DefineVarExample1
        {
            get { return GetString("DefineVarExample1"); }
        }
        public static string SchedulingMain_ControlFilterSchedulingParameters
        {
            get { return GetString("SchedulingMain_ControlFilterSchedulingParameters"); }
        }
        public static string EncodersRangeView_InvalidEncoderRange3
        {
            get { return GetString("EncodersRangeView_InvalidEncoderRange3"); }
        }
        public static string Temperatures
        {
            get { return GetString("Temperatures"); }
        }
        public static string CNC_GenerateUserProgram
        {
            get { return GetString("CNC_GenerateUserProgram"); }
        }
        public static string Expert
        {
            get { return GetString("Expert"); }
        }
        public static string ErrorReadingProjectFile
        {
            get { return GetString("ErrorReadingProjectFile"); }
        }
        public static string CommonStringsPositionStr
        {
            get { return GetString("CommonStringsPositionStr"); }
        }
        public static string Tab_Manage
        {
            get { return GetString("Tab_Manage"); }
        }
        public static string TableModifiedPrompt
        {
            get { return GetString("TableModifiedPrompt"); }
        }
        public static string ConfigProgEventDesc
        {
            get { return GetString("ConfigProgEventDesc"); }
        }
        public static string JoystickInput
        {
            get { return GetString("JoystickInput"); }
        }
        public static string OptimalSettlingByTime_SettlingTimeToUseControlSet2
        {
            get { return GetString("OptimalSettlingByTime_SettlingTimeToUseControlSet2"); }
        }
        public static string UserParamValueToolTip
        {
            get { return GetString("UserParamValueToolTip"); }
        }
        public static string CurrCmdSrc_ScheduledValues
        {
            get { return GetString("CurrCmdSrc_ScheduledValues"); }
        }
        public static string DisabledText
        {
            get { return GetString("DisabledText"); }
        }
        /// <summary>
        /// The numbered suffix is fixed in the key. Reading this property returns only the entry
        /// named "StallDetectionNote1".
        /// </summary>
        public static string StallDetectionNote1
        {
            get { return GetString("StallDetectionNote1"); }
        }
        public static string TimeResponsePrefV_SimulationTime
        {
            get { return GetString("TimeResponsePrefV_SimulationTime"); }
        }
        public static string IdentSetup_MaximalPositionError
        {
            get { return GetString("IdentSetup_MaximalPositionError"); }
        }
        public static string ErrMapOnStep_RampTimeMustBeZeroOrBetween
        {
            get { return GetString("ErrMapOnStep_RampTimeMustBeZeroOrBetween"); }
        }
        public static string ResetAllConfirmation
        {
            get { return GetString("ResetAllConfirmation"); }
        }
        public static string Config_VirtualEnc_NoDen_ToolTip
        {
            get { return GetString("Config_VirtualEnc_NoDen_ToolTip"); }
        }
        public static string OpticallyIsolated
        {
            get { return GetString("OpticallyIsolated"); }
        }
        public static string ALS_BottomRegionNoRun_WriteToController
        {
            get { return GetString("ALS_BottomRegionNoRun_WriteToController"); }
        }
        public static string Error_EndIndexTooSmall
        {
            get { return GetString("Error_EndIndexTooSmall"); }
        }
        public static string OverallRecordingLength
        {
            get { return GetString("OverallRecordingLength"); }
        }
        public static string InvalidSystemSetup
        {
            get { return GetString("InvalidSystemSetup"); }
        }
        public static string UPSnapshot_DataStr
        {
            get { return GetString("UPSnapshot_DataStr"); }
        }
        public static string DeviceTypeTooltip
        {
            get { return GetString("DeviceTypeTooltip"); }
        }
        public static string ControlParameters_PivPidInfo
        {
            get { return GetString("ControlParameters_PivPidInfo"); }
        }
        public static string VerifyCurrentRatingsTT
        {
            get { return GetString("VerifyCurrentRatingsTT"); }
        }
        public static string DInMode_FLS
        {
            get { return GetString("DInMode_FLS"); }
        }
        public static string Error_ComtAngVectorNotFound
        {
            get { return GetString("Error_ComtAngVectorNotFound"); }
        }
        public static string AxisFault
        {
            get { return GetString("AxisFault"); }
        }
        public static string FailedSettingHiddenModes
        {
            get { return GetString("FailedSettingHiddenModes"); }
        }
        public static string FailedSettingAmpType
        {
            get { return GetString("FailedSettingAmpType"); }
        }
        public static string FindWnd_Results
        {
            get { return GetString("FindWnd_Results"); }
        }
        public static string WriteToControllerTT
        {
            get { return GetString("WriteToControllerTT"); }
        }
        public static string TriggerType_None
        {
            get { return GetString("TriggerType_None"); }
        }
        /// <summary>
        /// The numbers in "Seg_10" and "Seg_20" belong to the keys themselves. Each getter always
        /// passes its own literal, and no arithmetic or formatting builds the key at run time.
        /// </summary>
        public static string Seg_10
        {
            get { return GetString("Seg_10"); }
        }
        public static string PropertiesBlockDialogWindow_UsageModeHint
        {
            get { return GetString("PropertiesBlockDialogWindow_UsageModeHint"); }
        }
        public static string Error_HomingNotAllowedWhenGantryModeIsOn
        {
            get { return GetString("Error_HomingNotAllowedWhenGantryModeIsOn"); }
        }
        public static string Error_FailedReadingFile
        {
            get { return GetString("Error_FailedReadingFile"); }
        }
        public static string ConvertFromG_InvalidCornerParameters
        {
            get { return GetString("ConvertFromG_InvalidCornerParameters"); }
        }
        /// <summary>
        /// This is a sibling of Seg_10 with its own fixed literal. Neither key is derived from the
        /// other.
        /// </summary>
        public static string Seg_20
        {
            get { return GetString("Seg_20"); }
        }
        /// <summary>
        /// The whole literal, including the segment between underscores, has to match the stored
        /// key exactly as written, since it is passed unchanged to GetString.
        /// </summary>
        public static string FPGA_AGD1XX_ControllerFPGAVersion
        {
            get { return GetString("FPGA_AGD1XX_ControllerFPGAVersion"); }
        }
        public static string AnalysisBase_CannotOverwriteFreqXAxesMismatch
        {
            get { return GetString("AnalysisBase_CannotOverwriteFreqXAxesMismatch"); }
        }
        public static string Error_OperationAborted
        {
            get { return GetString("Error_OperationAborted"); }
        }
        public static string GraphicViewerControl_VectorLengthTooLong
        {
            get { return GetString("GraphicViewerControl_VectorLengthTooLong"); }
        }
        public static string CosineSineRatioToolTip
        {
            get { return GetString("CosineSineRatioToolTip"); }
        }
        public static string Temperature_PwrTemp_Description
        {
            get { return GetString("Temperature_PwrTemp_Description"); }
        }
        public static string LoggerStateTT
        {
            get { return GetString("LoggerStateTT"); }
        }
        public static string FW_ModifiedDate
        {
            get { return GetString("FW_ModifiedDate"); }
        }
        public static string Status_PausedBeforePTP
        {
            get { return GetString("Status_PausedBeforePTP"); }
        }
        public static string DCCtoC_BlockMemories_MemoryAllocationOutOfRange
        {
            get { return GetString("DCCtoC_BlockMemories_MemoryAllocationOutOfRange"); }
        }
        public static string CurrWarn
        {
            get { return GetString("CurrWarn"); }
        }
        public static string JerkSetup_InvalidAccelJerkValue
        {
            get { return GetString("JerkSetup_InvalidAccelJerkValue"); }
        }
        public static string GraphicViewerControl_ResponseNotReaching90
        {
            get { return GetString("GraphicViewerControl_ResponseNotReaching90"); }
        }
        /// <summary>
        /// The digit is part of the literal "Support2". This property returns only that one entry
        /// on every read.
        /// </summary>
        public static string Support2
        {
            get { return GetString("Support2"); }
        }
        public static string StepResponse
        {
            get { return GetString("StepResponse"); }
        }
        public static string TriggerType_UponChange
        {
            get { return GetString("TriggerType_UponChange"); }
        }
        public static string MainFaultToolTip
        {
            get { return GetString("MainFaultToolTip"); }
        }
        public static string GraphicViewerControl_BadInputParameters
        {
            get { return GetString("GraphicViewerControl_BadInputParameters"); }
        }
        public static string ContextMenuHandler_AddAntiResonance
        {
            get { return GetString("ContextMenuHandler_AddAntiResonance"); }
        }
        /// <summary>
        /// This is the last property in this declaration. It follows the same rule as the rest: it
        /// reads the current text on each access and keeps no copy, and it passes a key literal
        /// spelled exactly like the property name.
        /// </summary>
        public static string CBOX_DUUType_Inch
        {
            get { return GetString("CBOX_DUUType_Inch"); }
        }
    }
}
