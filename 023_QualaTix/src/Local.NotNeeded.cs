/*
 * Exposes each user-interface text as a read-only static string property whose getter hands one
 * fixed key to GetString and returns whatever that call yields, so callers write Local.Reset
 * instead of spelling out the key themselves. Nothing is stored in these properties: every read
 * runs the lookup again, so a text read after the language changes goes through GetString with the
 * same key anew rather than reusing an earlier result. In every property here the key literal is
 * identical to the property name, and that literal is the only link between the two. The
 * properties share no state with one another, need no call order and depend only on GetString.
 */
namespace QualaTix
{ 
  public partial class Local

  {
	/// <summary>
	/// With no setter, callers can only read the text; assigning Local.NotNeeded does not compile,
	/// so a different wording can only come from whatever GetString resolves for this key.
	/// </summary>
	public static string NotNeeded
	{
		// Reading NotNeeded twice calls GetString("NotNeeded") twice; a caller that keeps the
		// returned string in a field holds that one result and will not see a later lookup.
		get { return GetString("NotNeeded"); }
	}

    /// <summary>
    /// Tooltip keys here end in several spellings (Tooltip in this one, ToolTip, TT and Tip in
    /// others such as CompFiltEnableTT and JerkSetup_JerkModeTip), so a search for one spelling
    /// will not find every tooltip text.
    /// </summary>
    public static string TimingPerformanceM_IntCPULoadTooltip
    {
      get { return GetString("TimingPerformanceM_IntCPULoadTooltip"); }
    }

    public static string ModelUploadDownload_InvalidDamping
    {
      get { return GetString("ModelUploadDownload_InvalidDamping"); }
    }

    public static string Status_ErrorMap
    {
      get { return GetString("Status_ErrorMap"); }
    }

    public static string AxisSelectorsView_AxesToShow
    {
      get { return GetString("AxisSelectorsView_AxesToShow"); }
    }

    public static string RemoteFPGA_PleaseEnterPassword
    {
      get { return GetString("RemoteFPGA_PleaseEnterPassword"); }
    }

    /// <summary>
    /// This key starts with Tooltip_ and a lower-case t, while ToolTip_CurrDir further down starts
    /// with ToolTip_; each getter passes its literal unchanged, so both casings exist as keys side
    /// by side.
    /// </summary>
    public static string Tooltip_CorrectedValue
    {
      get { return GetString("Tooltip_CorrectedValue"); }
    }

    public static string ControlSelectionInstructions
    {
      get { return GetString("ControlSelectionInstructions"); }
    }

    /// <summary>
    /// Unprefixed keys such as Reset share one key space with prefixed ones like
    /// HomingStep_JogIntoLimit, so a new property must use a literal that no other getter passes;
    /// otherwise two properties would send the same key to GetString.
    /// </summary>
    public static string Reset
    {
      get { return GetString("Reset"); }
    }

    public static string General_IdentificationResult
    {
      get { return GetString("General_IdentificationResult"); }
    }

    public static string FloatingUPConsole_Font
    {
      get { return GetString("FloatingUPConsole_Font"); }
    }

    public static string ECAM_Master_InitialPosition
    {
      get { return GetString("ECAM_Master_InitialPosition"); }
    }

    public static string DontShowMessageHistory
    {
      get { return GetString("DontShowMessageHistory"); }
    }

    public static string AboutBuiltInText
    {
      get { return GetString("AboutBuiltInText"); }
    }

    public static string ApplySetupAndStart
    {
      get { return GetString("ApplySetupAndStart"); }
    }

    /// <summary>
    /// Only the message text comes from here; this getter checks no frequency or other value, and
    /// deciding when to show the text is left to the caller.
    /// </summary>
    public static string StartFrequencyZero
    {
      get { return GetString("StartFrequencyZero"); }
    }

    public static string ManageArrays_Error_SelectFileToDownload
    {
      get { return GetString("ManageArrays_Error_SelectFileToDownload"); }
    }

    public static string RequiredPerformance_Jitter
    {
      get { return GetString("RequiredPerformance_Jitter"); }
    }

    public static string DefineVarWatchChar
    {
      get { return GetString("DefineVarWatchChar"); }
    }

    public static string ALS_BasicView_RequiredPerformance
    {
      get { return GetString("ALS_BasicView_RequiredPerformance"); }
    }

    public static string Tab_TATuningStr
    {
      get { return GetString("Tab_TATuningStr"); }
    }

    public static string BitConfigV_ActiveOn
    {
      get { return GetString("BitConfigV_ActiveOn"); }
    }

    public static string DefaultBlockDesc
    {
      get { return GetString("DefaultBlockDesc"); }
    }

    public static string HideMotionButtons
    {
      get { return GetString("HideMotionButtons"); }
    }

    /// <summary>
    /// LockSource_DoNotUse and LockSourcePolarityLabel further down begin alike but differ in the
    /// separator, so a search for LockSource_ finds only this one.
    /// </summary>
    public static string LockSource_DoNotUse
    {
      get { return GetString("LockSource_DoNotUse"); }
    }

    public static string Direction_PerformAutoPhasingToolTip
    {
      get { return GetString("Direction_PerformAutoPhasingToolTip"); }
    }

    public static string Statuses_Min
    {
      get { return GetString("Statuses_Min"); }
    }

    public static string TriggerDataV_SaveAs
    {
      get { return GetString("TriggerDataV_SaveAs"); }
    }

    public static string SaveRawMasterSlaveFile
    {
      get { return GetString("SaveRawMasterSlaveFile"); }
    }

    public static string IdeControl_OfflineModeText
    {
      get { return GetString("IdeControl_OfflineModeText"); }
    }

    public static string PanelConfig_DigitsAfterDecimalTooltip
    {
      get { return GetString("PanelConfig_DigitsAfterDecimalTooltip"); }
    }

    public static string ClosedLoopPhaseTitle
    {
      get { return GetString("ClosedLoopPhaseTitle"); }
    }

    public static string OpenLoopModePrompt
    {
      get { return GetString("OpenLoopModePrompt"); }
    }

    public static string MainAmp0ToolTip
    {
      get { return GetString("MainAmp0ToolTip"); }
    }

    /// <summary>
    /// Error texts are keyed both with an Error suffix, as here, and with an Error_ prefix, as in
    /// Error_ConnectionNotPossibleBootMode below, so both forms have to be searched when looking
    /// for error messages.
    /// </summary>
    public static string GlobalVarRedefinitionError
    {
      get { return GetString("GlobalVarRedefinitionError"); }
    }

    public static string PosStatusToolTip
    {
      get { return GetString("PosStatusToolTip"); }
    }

    public static string RisingEdge
    {
      get { return GetString("RisingEdge"); }
    }

    public static string IdentAutomations_RecordLastResult
    {
      get { return GetString("IdentAutomations_RecordLastResult"); }
    }

    public static string Error_ConnectionNotPossibleBootMode
    {
      get { return GetString("Error_ConnectionNotPossibleBootMode"); }
    }

    public static string MaxVelocity
    {
      get { return GetString("MaxVelocity"); }
    }

    public static string HomingStep_JogIntoLimit
    {
      get { return GetString("HomingStep_JogIntoLimit"); }
    }

    public static string ConfigFeedbackTamagawa_ReadToolTip
    {
      get { return GetString("ConfigFeedbackTamagawa_ReadToolTip"); }
    }

    /// <summary>
    /// The getter returns the looked-up text as is: no formatting, trimming or substitution happens
    /// here, so whatever GetString returns reaches the caller unchanged.
    /// </summary>
    public static string ExpressionAnalyzer_ExceedsMaxValue
    {
      get { return GetString("ExpressionAnalyzer_ExceedsMaxValue"); }
    }

    public static string PropertiesBlockDialogWindow_UsageMode
    {
      get { return GetString("PropertiesBlockDialogWindow_UsageMode"); }
    }

    public static string Phasing_Error
    {
      get { return GetString("Phasing_Error"); }
    }

    public static string SaveCurrent
    {
      get { return GetString("SaveCurrent"); }
    }

    public static string RemoteFPGA_Communication
    {
      get { return GetString("RemoteFPGA_Communication"); }
    }

    public static string PositionInTargetDefinitions
    {
      get { return GetString("PositionInTargetDefinitions"); }
    }

    public static string Status_FWFPGAMismatch
    {
      get { return GetString("Status_FWFPGAMismatch"); }
    }

    public static string ToolTip_CurrDir
    {
      get { return GetString("ToolTip_CurrDir"); }
    }

    public static string UnsupportedToolMessage
    {
      get { return GetString("UnsupportedToolMessage"); }
    }

    public static string CBOX_AuxEncType_AnalogSineCosine
    {
      get { return GetString("CBOX_AuxEncType_AnalogSineCosine"); }
    }

    public static string ChartsV_Oscilloscope
    {
      get { return GetString("ChartsV_Oscilloscope"); }
    }

    public static string Ident_DiscardedFreqs
    {
      get { return GetString("Ident_DiscardedFreqs"); }
    }

    public static string IdeControl_FileMissingDialog
    {
      get { return GetString("IdeControl_FileMissingDialog"); }
    }

    public static string HWP_2_1
    {
      get { return GetString("HWP_2_1"); }
    }

    public static string Status_UploadingData
    {
      get { return GetString("Status_UploadingData"); }
    }

    public static string AtLeastOneTriggerError
    {
      get { return GetString("AtLeastOneTriggerError"); }
    }

    public static string FloatingTacho_Reading
    {
      get { return GetString("FloatingTacho_Reading"); }
    }

    public static string GainTitle
    {
      get { return GetString("GainTitle"); }
    }

    public static string TriggerType
    {
      get { return GetString("TriggerType"); }
    }

    public static string ManageFPGA_DownloadSuccess
    {
      get { return GetString("ManageFPGA_DownloadSuccess"); }
    }

    public static string CompFiltEnableTT
    {
      get { return GetString("CompFiltEnableTT"); }
    }

    public static string FloatingDIn_RemoteUnit
    {
      get { return GetString("FloatingDIn_RemoteUnit"); }
    }

    /// <summary>
    /// Properties sharing a prefix, such as OperMode_ProfilePosition here and OperMode_Deceleration
    /// much further down, are scattered rather than grouped, so a key is found by searching for it
    /// and not by its position in the class.
    /// </summary>
    public static string OperMode_ProfilePosition
    {
      get { return GetString("OperMode_ProfilePosition"); }
    }

    public static string Slopes
    {
      get { return GetString("Slopes"); }
    }

    public static string TerminalControl_HistoryBufferWarning
    {
      get { return GetString("TerminalControl_HistoryBufferWarning"); }
    }

    public static string FreqResponseType
    {
      get { return GetString("FreqResponseType"); }
    }

    public static string HardStopByMotorStuckDescription
    {
      get { return GetString("HardStopByMotorStuckDescription"); }
    }

    public static string PIIntegralControlFilter
    {
      get { return GetString("PIIntegralControlFilter"); }
    }

    public static string FastIdentSetupV_PositionInjectAmp
    {
      get { return GetString("FastIdentSetupV_PositionInjectAmp"); }
    }

    public static string PositionRange_SchedulePosition
    {
      get { return GetString("PositionRange_SchedulePosition"); }
    }

    public static string MaxInFreqExceed
    {
      get { return GetString("MaxInFreqExceed"); }
    }

    public static string EventControl_SingleTriggerEvent
    {
      get { return GetString("EventControl_SingleTriggerEvent"); }
    }

    public static string AutoApplyMUISettings
    {
      get { return GetString("AutoApplyMUISettings"); }
    }

    public static string MotorOnToolTip_AxisStatuses
    {
      get { return GetString("MotorOnToolTip_AxisStatuses"); }
    }

    public static string ApplyCurrentCommand
    {
      get { return GetString("ApplyCurrentCommand"); }
    }

    public static string User_Admin
    {
      get { return GetString("User_Admin"); }
    }

    public static string DesignControlParams_ControlParametersTitle
    {
      get { return GetString("DesignControlParams_ControlParametersTitle"); }
    }

    public static string Error_DataRecordingFailedToCompleteDuringAllowedMotionTime
    {
      get { return GetString("Error_DataRecordingFailedToCompleteDuringAllowedMotionTime"); }
    }

    public static string ParametersReset_PerformCalcFilters
    {
      get { return GetString("ParametersReset_PerformCalcFilters"); }
    }

    public static string GlobalSetup_SmoothFactor
    {
      get { return GetString("GlobalSetup_SmoothFactor"); }
    }

    public static string JerkSetup_EnableJerkCalculations
    {
      get { return GetString("JerkSetup_EnableJerkCalculations"); }
    }

    public static string Label_SettlingWindow
    {
      get { return GetString("Label_SettlingWindow"); }
    }

    public static string RequiredPerformance_NoiseAtHighFreqDescription
    {
      get { return GetString("RequiredPerformance_NoiseAtHighFreqDescription"); }
    }

    public static string EventControl_SelectTableToUse
    {
      get { return GetString("EventControl_SelectTableToUse"); }
    }

    public static string Learn_RelativeTarget
    {
      get { return GetString("Learn_RelativeTarget"); }
    }

    public static string RunFrequencyWithQualityAutomation_RecoveryFromError
    {
      get { return GetString("RunFrequencyWithQualityAutomation_RecoveryFromError"); }
    }

    public static string AutoPhasing_Method2
    {
      get { return GetString("AutoPhasing_Method2"); }
    }

    public static string AlgName_AvoidCurrentControl
    {
      get { return GetString("AlgName_AvoidCurrentControl"); }
    }

    public static string CurrentCommand_OffsetToolTip
    {
      get { return GetString("CurrentCommand_OffsetToolTip"); }
    }

    public static string Scheduling_OptimalSettlingByInTarget
    {
      get { return GetString("Scheduling_OptimalSettlingByInTarget"); }
    }

    public static string DCControl_BuildTooltip
    {
      get { return GetString("DCControl_BuildTooltip"); }
    }

    public static string ParamSelectHorV_Note
    {
      get { return GetString("ParamSelectHorV_Note"); }
    }

    public static string ContextMenu_UnpinFromFavorite
    {
      get { return GetString("ContextMenu_UnpinFromFavorite"); }
    }

    public static string IdentExcitationTable_LoadDefaultSetupParameters
    {
      get { return GetString("IdentExcitationTable_LoadDefaultSetupParameters"); }
    }

    public static string InvalidDirectiveError
    {
      get { return GetString("InvalidDirectiveError"); }
    }

    public static string Feedback_ErrMap_PreviewDataMismatch
    {
      get { return GetString("Feedback_ErrMap_PreviewDataMismatch"); }
    }

    public static string Seg_17
    {
      get { return GetString("Seg_17"); }
    }

    public static string BuffPosLengthMismatch
    {
      get { return GetString("BuffPosLengthMismatch"); }
    }

    public static string HardCodedBlocksHelpTexts_OutPortBlockTooltip
    {
      get { return GetString("HardCodedBlocksHelpTexts_OutPortBlockTooltip"); }
    }

    public static string TimeToWaitLabel
    {
      get { return GetString("TimeToWaitLabel"); }
    }

    public static string OscilloscopeVectorMinMaxTT
    {
      get { return GetString("OscilloscopeVectorMinMaxTT"); }
    }

    public static string VariableNotDefinedInScopeError
    {
      get { return GetString("VariableNotDefinedInScopeError"); }
    }

    public static string Watch_Tooltip_DoubleClickEdit
    {
      get { return GetString("Watch_Tooltip_DoubleClickEdit"); }
    }

    public static string Tools_User_ActionInstructions2
    {
      get { return GetString("Tools_User_ActionInstructions2"); }
    }

    public static string ALS_BottomRegionNoRun_HaltAutoTuneToolTip
    {
      get { return GetString("ALS_BottomRegionNoRun_HaltAutoTuneToolTip"); }
    }

    public static string AbsoluteSSI
    {
      get { return GetString("AbsoluteSSI"); }
    }

    public static string JerkSetup_JerkModeTip
    {
      get { return GetString("JerkSetup_JerkModeTip"); }
    }

    public static string AuxEncErrToolTip
    {
      get { return GetString("AuxEncErrToolTip"); }
    }

    public static string TypeOfSpline
    {
      get { return GetString("TypeOfSpline"); }
    }

    public static string RemoteFPGA_TurnEverythingOff
    {
      get { return GetString("RemoteFPGA_TurnEverythingOff"); }
    }

    public static string Logical
    {
      get { return GetString("Logical"); }
    }

    public static string CaseNotClosedWithBreakError
    {
      get { return GetString("CaseNotClosedWithBreakError"); }
    }

    public static string ModelUploadDownload_HighPoleComponents
    {
      get { return GetString("ModelUploadDownload_HighPoleComponents"); }
    }

    public static string Status_Disabled
    {
      get { return GetString("Status_Disabled"); }
    }

    public static string UploadParametersFromController
    {
      get { return GetString("UploadParametersFromController"); }
    }

    public static string TargetCore
    {
      get { return GetString("TargetCore"); }
    }

    public static string HeaderLabel_VelEq0
    {
      get { return GetString("HeaderLabel_VelEq0"); }
    }

    public static string ConnectedRemoteUnitsWarning
    {
      get { return GetString("ConnectedRemoteUnitsWarning"); }
    }

    public static string ProcessCanceled
    {
      get { return GetString("ProcessCanceled"); }
    }

    public static string NoMatchingControlFlowError
    {
      get { return GetString("NoMatchingControlFlowError"); }
    }

    public static string Statistics
    {
      get { return GetString("Statistics"); }
    }

    public static string DiagramSettingsWindow_GridType
    {
      get { return GetString("DiagramSettingsWindow_GridType"); }
    }

    public static string Error_MultiAxisDefaultDynamic
    {
      get { return GetString("Error_MultiAxisDefaultDynamic"); }
    }

    public static string ConvertG_ToXML_OperationCanceled
    {
      get { return GetString("ConvertG_ToXML_OperationCanceled"); }
    }

    public static string EncodersRangeView_Enc1RangeTT
    {
      get { return GetString("EncodersRangeView_Enc1RangeTT"); }
    }

    public static string RestartRequired
    {
      get { return GetString("RestartRequired"); }
    }

    public static string Tooltip_Value
    {
      get { return GetString("Tooltip_Value"); }
    }

    public static string PanelConfig_StepperCurrInMotion
    {
      get { return GetString("PanelConfig_StepperCurrInMotion"); }
    }

    public static string ConfigurationMain_Next
    {
      get { return GetString("ConfigurationMain_Next"); }
    }

    public static string HomingStep_SetPosSoftwareLimits
    {
      get { return GetString("HomingStep_SetPosSoftwareLimits"); }
    }

    public static string Temperature_MotorTemp_NotConnected
    {
      get { return GetString("Temperature_MotorTemp_NotConnected"); }
    }

    public static string ModeSwitching_AutoSwitchOnPositionThreshold
    {
      get { return GetString("ModeSwitching_AutoSwitchOnPositionThreshold"); }
    }

    public static string FloatingTools
    {
      get { return GetString("FloatingTools"); }
    }

    public static string TrigTypeInfoText_FallingEdge
    {
      get { return GetString("TrigTypeInfoText_FallingEdge"); }
    }

    public static string Error_CantCalculatePI
    {
      get { return GetString("Error_CantCalculatePI"); }
    }

    public static string InvalidNewChartName
    {
      get { return GetString("InvalidNewChartName"); }
    }

    public static string Error_FailedApplyAll
    {
      get { return GetString("Error_FailedApplyAll"); }
    }

    public static string SpecialControlFeatures
    {
      get { return GetString("SpecialControlFeatures"); }
    }

    public static string RemoveChart
    {
      get { return GetString("RemoveChart"); }
    }

    public static string ToolDisabledNotice_DisabledText
    {
      get { return GetString("ToolDisabledNotice_DisabledText"); }
    }

    public static string FPGA_AGD1XX_BrowseTT
    {
      get { return GetString("FPGA_AGD1XX_BrowseTT"); }
    }

    public static string ZeroConstant
    {
      get { return GetString("ZeroConstant"); }
    }

    public static string ALS_ViewModel_SaveUserDefaults_Failure
    {
      get { return GetString("ALS_ViewModel_SaveUserDefaults_Failure"); }
    }

    public static string PosControlOnly
    {
      get { return GetString("PosControlOnly"); }
    }

    public static string UpToPlants
    {
      get { return GetString("UpToPlants"); }
    }

    public static string OptionsDialog_LegacyFuncsTip
    {
      get { return GetString("OptionsDialog_LegacyFuncsTip"); }
    }

    public static string FindWnd_CaseSensitive
    {
      get { return GetString("FindWnd_CaseSensitive"); }
    }

    public static string ModelUseVM_FailedReadingXML
    {
      get { return GetString("ModelUseVM_FailedReadingXML"); }
    }

    public static string ALS_ViewModel_ContactForSupport
    {
      get { return GetString("ALS_ViewModel_ContactForSupport"); }
    }

    public static string FailedReadingUserProgramThreadStatus
    {
      get { return GetString("FailedReadingUserProgramThreadStatus"); }
    }

    public static string Trigger
    {
      get { return GetString("Trigger"); }
    }

    public static string DualLoopAuxEncoder
    {
      get { return GetString("DualLoopAuxEncoder"); }
    }

    public static string ManageFPGA_Error_InvalidVersionFile
    {
      get { return GetString("ManageFPGA_Error_InvalidVersionFile"); }
    }

    public static string FrequencyOfPeakGain
    {
      get { return GetString("FrequencyOfPeakGain"); }
    }

    public static string HomingStep_JogToHomeSwitchChange
    {
      get { return GetString("HomingStep_JogToHomeSwitchChange"); }
    }

    public static string DesignMain_SampleFreqZero
    {
      get { return GetString("DesignMain_SampleFreqZero"); }
    }

    public static string Scope_SaveAsAgfFile
    {
      get { return GetString("Scope_SaveAsAgfFile"); }
    }

    public static string CodeCleaner_ControlFlowBlockNotClosed
    {
      get { return GetString("CodeCleaner_ControlFlowBlockNotClosed"); }
    }

    public static string LockSourcePolarityLabel
    {
      get { return GetString("LockSourcePolarityLabel"); }
    }

    public static string TableHeader_Value
    {
      get { return GetString("TableHeader_Value"); }
    }

    public static string ALS_AdvancedView_BetterRejectionOfCoggingEffects
    {
      get { return GetString("ALS_AdvancedView_BetterRejectionOfCoggingEffects"); }
    }

    public static string PartiallyDownloaded
    {
      get { return GetString("PartiallyDownloaded"); }
    }

    public static string Scope_Error_SyvaZoServerStart
    {
      get { return GetString("Scope_Error_SyvaZoServerStart"); }
    }

    public static string SimAmp
    {
      get { return GetString("SimAmp"); }
    }

    public static string EventControl_Fraction
    {
      get { return GetString("EventControl_Fraction"); }
    }

    public static string Tab_SlowApproach
    {
      get { return GetString("Tab_SlowApproach"); }
    }

    public static string HardwareText
    {
      get { return GetString("HardwareText"); }
    }

    public static string ContextMenuHandler_SecondOrder
    {
      get { return GetString("ContextMenuHandler_SecondOrder"); }
    }

    public static string ErrorMap2D
    {
      get { return GetString("ErrorMap2D"); }
    }

    public static string ReservedControllerKeywordError
    {
      get { return GetString("ReservedControllerKeywordError"); }
    }

    public static string Arrays_UpperTolerance
    {
      get { return GetString("Arrays_UpperTolerance"); }
    }

    public static string DesignMain_InitializingControlParametersAnalyzer
    {
      get { return GetString("DesignMain_InitializingControlParametersAnalyzer"); }
    }

    public static string OperMode_Deceleration
    {
      get { return GetString("OperMode_Deceleration"); }
    }

    public static string ConvertG_ToXML_InvalidMode
    {
      get { return GetString("ConvertG_ToXML_InvalidMode"); }
    }

    public static string MotorTypeRotaryDCBrushless
    {
      get { return GetString("MotorTypeRotaryDCBrushless"); }
    }

    public static string ShowConfigurations
    {
      get { return GetString("ShowConfigurations"); }
    }

    public static string CBOX_DualLoopOn_AuxEncoder
    {
      get { return GetString("CBOX_DualLoopOn_AuxEncoder"); }
    }

    public static string CosineOffsetToolTip
    {
      get { return GetString("CosineOffsetToolTip"); }
    }

    public static string Error_MotionTimeExceedsCycleTime
    {
      get { return GetString("Error_MotionTimeExceedsCycleTime"); }
    }

    public static string DisableCommand1
    {
      get { return GetString("DisableCommand1"); }
    }

    public static string DCControl_UserProgramRunning
    {
      get { return GetString("DCControl_UserProgramRunning"); }
    }

    public static string Error_TargetToleranceZero
    {
      get { return GetString("Error_TargetToleranceZero"); }
    }

    public static string LockControl_LockPositionTT
    {
      get { return GetString("LockControl_LockPositionTT"); }
    }

    public static string EncodersRangeView_ShowTableRange
    {
      get { return GetString("EncodersRangeView_ShowTableRange"); }
    }

    public static string Statuses_AccFFGain
    {
      get { return GetString("Statuses_AccFFGain"); }
    }

    public static string AboutRegeneration
    {
      get { return GetString("AboutRegeneration"); }
    }

    public static string DOutMode_InMotion
    {
      get { return GetString("DOutMode_InMotion"); }
    }

    public static string GlobalSetup_AfterMoving
    {
      get { return GetString("GlobalSetup_AfterMoving"); }
    }

    public static string NoConnections_Discovered
    {
      get { return GetString("NoConnections_Discovered"); }
    }

    public static string EncAbsValToolTip
    {
      get { return GetString("EncAbsValToolTip"); }
    }

    public static string Ident_StopConfirm
    {
      get { return GetString("Ident_StopConfirm"); }
    }

    public static string VirtualEncoder
    {
      get { return GetString("VirtualEncoder"); }
    }

    public static string DisableMotorOnI2TTT
    {
      get { return GetString("DisableMotorOnI2TTT"); }
    }

    public static string JerkSetup_JerkDuringAcceleration
    {
      get { return GetString("JerkSetup_JerkDuringAcceleration"); }
    }

    public static string PageNameSystem
    {
      get { return GetString("PageNameSystem"); }
    }

    public static string ParametersDownload_UnsupportedParameters
    {
      get { return GetString("ParametersDownload_UnsupportedParameters"); }
    }

    public static string AxisLabel_ClickToSet
    {
      get { return GetString("AxisLabel_ClickToSet"); }
    }

    public static string SinglePlantToolTip
    {
      get { return GetString("SinglePlantToolTip"); }
    }

    public static string Seg_VectorParams_InvalidIndex
    {
      get { return GetString("Seg_VectorParams_InvalidIndex"); }
    }

    public static string CantPerformAutoTune
    {
      get { return GetString("CantPerformAutoTune"); }
    }

    public static string OverallMotionTime
    {
      get { return GetString("OverallMotionTime"); }
    }

    public static string RemoteFPGA_NotSupportedInBootMode
    {
      get { return GetString("RemoteFPGA_NotSupportedInBootMode"); }
    }

    public static string FastIdent_InvalidRecordingTimeData
    {
      get { return GetString("FastIdent_InvalidRecordingTimeData"); }
    }

    public static string ReadFromTheController
    {
      get { return GetString("ReadFromTheController"); }
    }

    public static string SetupView_TimeToPerformJitterRecordingToolTip
    {
      get { return GetString("SetupView_TimeToPerformJitterRecordingToolTip"); }
    }

    public static string CiAmpTypes_3
    {
      get { return GetString("CiAmpTypes_3"); }
    }

    public static string FloatingDIn_DiscreteInputs
    {
      get { return GetString("FloatingDIn_DiscreteInputs"); }
    }

    public static string ClearLog
    {
      get { return GetString("ClearLog"); }
    }

    public static string Tab_ChartsSetup
    {
      get { return GetString("Tab_ChartsSetup"); }
    }

    /// <summary>
    /// The key and the property name again match exactly; because the getter repeats the name as a
    /// plain string and not as a reference to the property, the compiler cannot catch a rename that
    /// updates only one of the two.
    /// </summary>
    public static string ShowTT
    {
      get { return GetString("ShowTT"); }
    }

    public static string DOutMode_EndOfMotion
    {
      get { return GetString("DOutMode_EndOfMotion"); }
    }

    public static string SelectAndConnect
    {
      get { return GetString("SelectAndConnect"); }
    }

    public static string HorizontalLinesCount
    {
      get { return GetString("HorizontalLinesCount"); }
    }

    public static string PropertiesBlock_IdleRunParamNotSupported
    {
      get { return GetString("PropertiesBlock_IdleRunParamNotSupported"); }
    }

    public static string DCControl_AxesInDrawMode
    {
      get { return GetString("DCControl_AxesInDrawMode"); }
    }

    public static string FloatingAux_DualLoopFactorAdjustment
    {
      get { return GetString("FloatingAux_DualLoopFactorAdjustment"); }
    }

    public static string ForwardLimitFLS
    {
      get { return GetString("ForwardLimitFLS"); }
    }

    public static string Error_InvalidStartPosition
    {
      get { return GetString("Error_InvalidStartPosition"); }
    }

    public static string Description_None
    {
      get { return GetString("Description_None"); }
    }

    public static string ConvertFromG_MissingSourceFile
    {
      get { return GetString("ConvertFromG_MissingSourceFile"); }
    }

    public static string DataRecVectorsChartM_ChartTitleMustBeUnique
    {
      get { return GetString("DataRecVectorsChartM_ChartTitleMustBeUnique"); }
    }

    public static string Description_OptimalSettlingByTime
    {
      get { return GetString("Description_OptimalSettlingByTime"); }
    }

    public static string RunFrequencyWithQualityAutomation_UnableToRecover
    {
      get { return GetString("RunFrequencyWithQualityAutomation_UnableToRecover"); }
    }

    public static string ModeSwitching_ForceUnits
    {
      get { return GetString("ModeSwitching_ForceUnits"); }
    }

    public static string CurrentCommandSourceTT
    {
      get { return GetString("CurrentCommandSourceTT"); }
    }

    public static string BeginSplineBuffer
    {
      get { return GetString("BeginSplineBuffer"); }
    }

    public static string Draw_InvalidLeftSlope
    {
      get { return GetString("Draw_InvalidLeftSlope"); }
    }

    public static string RecordingLength
    {
      get { return GetString("RecordingLength"); }
    }

    public static string PulseDirection_IndirectModeDescription
    {
      get { return GetString("PulseDirection_IndirectModeDescription"); }
    }

    public static string AutoGain
    {
      get { return GetString("AutoGain"); }
    }

    public static string TorqueConstant
    {
      get { return GetString("TorqueConstant"); }
    }

    public static string FloatingUPConsole_AutoScroll
    {
      get { return GetString("FloatingUPConsole_AutoScroll"); }
    }

    public static string PropertiesBlockDialogWindow_StateMachineName
    {
      get { return GetString("PropertiesBlockDialogWindow_StateMachineName"); }
    }

    public static string TrigTypeInfoText_SmallerThan
    {
      get { return GetString("TrigTypeInfoText_SmallerThan"); }
    }

    public static string TimeResponsePrefV_ConsiderPWMResolution
    {
      get { return GetString("TimeResponsePrefV_ConsiderPWMResolution"); }
    }

    public static string AlgName_DiscreteInputsFunc
    {
      get { return GetString("AlgName_DiscreteInputsFunc"); }
    }

    public static string UnknownDeviceTypeTooltip
    {
      get { return GetString("UnknownDeviceTypeTooltip"); }
    }

    public static string Mode_CNCA_CornersGain
    {
      get { return GetString("Mode_CNCA_CornersGain"); }
    }

    /// <summary>
    /// The trailing 1 is part of the key as written, and the getter passes it unchanged.
    /// </summary>
    public static string Note1
    {
      get { return GetString("Note1"); }
    }

    public static string AutoSnapshotRS232TT
    {
      get { return GetString("AutoSnapshotRS232TT"); }
    }

    public static string I2tLimit
    {
      get { return GetString("I2tLimit"); }
    }

    public static string StatusesEnabled
    {
      get { return GetString("StatusesEnabled"); }
    }

    public static string SubsystemLevelItem_Root
    {
      get { return GetString("SubsystemLevelItem_Root"); }
    }

    public static string StuckTimeLabel
    {
      get { return GetString("StuckTimeLabel"); }
    }

    public static string Shortcut_KeyBuiltIn
    {
      get { return GetString("Shortcut_KeyBuiltIn"); }
    }

    public static string ModeSwitching_GoToPositionModeToolTip
    {
      get { return GetString("ModeSwitching_GoToPositionModeToolTip"); }
    }

    public static string Tools_User_GainToolTip
    {
      get { return GetString("Tools_User_GainToolTip"); }
    }

    public static string EventControl_EventType
    {
      get { return GetString("EventControl_EventType"); }
    }

    public static string DInMode_ClearAbsoluteEncoder
    {
      get { return GetString("DInMode_ClearAbsoluteEncoder"); }
    }

    public static string DataRecVectorsChartM_ParameterNotSupported
    {
      get { return GetString("DataRecVectorsChartM_ParameterNotSupported"); }
    }

    public static string UnusedDefinitionsDetected
    {
      get { return GetString("UnusedDefinitionsDetected"); }
    }

    public static string ConnHandlerList_InvalidXmlFile
    {
      get { return GetString("ConnHandlerList_InvalidXmlFile"); }
    }

    public static string MotorInductanceToolTip
    {
      get { return GetString("MotorInductanceToolTip"); }
    }

    public static string ALS_AdvancedView_MoreRobust
    {
      get { return GetString("ALS_AdvancedView_MoreRobust"); }
    }

    public static string CustomObj_UserDefinedObjects
    {
      get { return GetString("CustomObj_UserDefinedObjects"); }
    }

    public static string SettlingTimeHeader
    {
      get { return GetString("SettlingTimeHeader"); }
    }

    public static string Filtered
    {
      get { return GetString("Filtered"); }
    }

    public static string ReportWriter_DiscardedResultsOutOfMargin
    {
      get { return GetString("ReportWriter_DiscardedResultsOutOfMargin"); }
    }

    public static string GlobalSetup_ParametersForPTPMotions
    {
      get { return GetString("GlobalSetup_ParametersForPTPMotions"); }
    }

    public static string AllowedAmpTypeMessage
    {
      get { return GetString("AllowedAmpTypeMessage"); }
    }

    /// <summary>
    /// Like every property here, this one is static, so it is read through the class name and
    /// returns GetString's result for this key without creating any instance of Local.
    /// </summary>
    public static string Feedback_Event_TableModifiedOverwrite
    {
      get { return GetString("Feedback_Event_TableModifiedOverwrite"); }
    }
  }
}
