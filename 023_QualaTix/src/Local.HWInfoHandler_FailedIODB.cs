/*
 * Gives each interface text as a read-only static string property of the partial class Local, so
 * callers write Local.SomeKey instead of passing key strings around. Every getter sends one fixed
 * string literal, spelled the same as its own property name, to the class's GetString and returns
 * that call's result unchanged. No property stores anything and this code declares no fields, so
 * the only shared state a read can touch is whatever GetString uses. No call order or setup is
 * needed within this code: any property can be read at any time, independently of the others.
 */
namespace QualaTix {
	public partial class Local {
		/// <summary>
		/// The key is a literal, not nameof(HWInfoHandler_FailedIODB). Renaming the property
		/// therefore keeps the lookup working under the old key, while editing the literal alone
		/// changes which text comes back. Property name and key stay equal only while both are
		/// edited together.
		/// </summary>
		public static string HWInfoHandler_FailedIODB  {
			get {
				// Nothing is cached: every read of the property makes a fresh GetString call with
				// the same literal. Any caching, fallback or language choice is decided inside
				// GetString, not in this getter.
				return GetString("HWInfoHandler_FailedIODB");
			}
		}
		/// <summary>
		/// The literal is passed exactly as written. The getter does no trimming, case change or
		/// other rewriting of the key before the lookup, so the key is OKTT in exactly this
		/// spelling.
		/// </summary>
		public static string OKTT  {
			get {
				return GetString("OKTT");
			}
		}
		/// <summary>
		/// Separate key from ForceInTargetStatus further down. The two properties return the same
		/// text only if GetString gives the same result for both keys.
		/// </summary>
		public static string InTargetStatus  {
			get {
				return GetString("InTargetStatus");
			}
		}
		public static string AutoSaveNote  {
			get {
				return GetString("AutoSaveNote");
			}
		}
		/// <summary>
		/// This prefix is AxesStatuses, while AxisStatuses_i2tLimitsTip and
		/// AxisStatusesView_DisabledText use Axis. Keep each key spelled exactly as it is, because
		/// correcting one to match its neighbours changes what gets looked up.
		/// </summary>
		public static string AxesStatuses_AliasYTable  {
			get {
				return GetString("AxesStatuses_AliasYTable");
			}
		}
		/// <summary>
		/// Here ToolTip starts the key, while most keys put ToolTip, Tooltip or TT at the end. The
		/// code enforces no pattern, so a key can't be inferred from its neighbours and must be
		/// copied exactly.
		/// </summary>
		public static string ToolTip_AbsEnc  {
			get {
				return GetString("ToolTip_AbsEnc");
			}
		}
		public static string IllegalDefineNameFormatError  {
			get {
				return GetString("IllegalDefineNameFormatError");
			}
		}
		public static string Phasing_Progress  {
			get {
				return GetString("Phasing_Progress");
			}
		}
		public static string PtpMotionView_TargetToleranceTextBoxTT  {
			get {
				return GetString("PtpMotionView_TargetToleranceTextBoxTT");
			}
		}
		/// <summary>
		/// Tooltip is written with a lower-case t here but ToolTip elsewhere. The getter passes
		/// whichever case the literal holds, so the two spellings reach GetString as different
		/// strings.
		/// </summary>
		public static string DCStatusLed_ActiveIdleLedNormalTooltip  {
			get {
				return GetString("DCStatusLed_ActiveIdleLedNormalTooltip");
			}
		}
		public static string Status_FWFPGAMismatch_Suggestion  {
			get {
				return GetString("Status_FWFPGAMismatch_Suggestion");
			}
		}
		public static string ConfigSafePosVel_VelNote  {
			get {
				return GetString("ConfigSafePosVel_VelNote");
			}
		}
		public static string ModeSwitching_ForceToPos  {
			get {
				return GetString("ModeSwitching_ForceToPos");
			}
		}
		public static string OutputNumber  {
			get {
				return GetString("OutputNumber");
			}
		}
		public static string Feedback_ErrMap_Downloading  {
			get {
				return GetString("Feedback_ErrMap_Downloading");
			}
		}
		public static string ContextMenuHandler_ShowConnectedRiders  {
			get {
				return GetString("ContextMenuHandler_ShowConnectedRiders");
			}
		}
		public static string Feedback_ErrMap_ErrorReversingTableValues  {
			get {
				return GetString("Feedback_ErrMap_ErrorReversingTableValues");
			}
		}
		public static string ForceCommandSourceTT  {
			get {
				return GetString("ForceCommandSourceTT");
			}
		}
		/// <summary>
		/// Distinct from DownloadToOtherAxis below. Each property sends only its own key, so
		/// changing the text behind one key leaves the other property's result as it was.
		/// </summary>
		public static string ParametersDownload_DownloadToAnotherAxis  {
			get {
				return GetString("ParametersDownload_DownloadToAnotherAxis");
			}
		}
		public static string PanelConfig_MaxSearchTime  {
			get {
				return GetString("PanelConfig_MaxSearchTime");
			}
		}
		/// <summary>
		/// Two-letter key, like UN further down, sent as written. The getter adds no prefix or
		/// qualifier, so the lookup string is exactly these two characters.
		/// </summary>
		public static string EB  {
			get {
				return GetString("EB");
			}
		}
		public static string ManageFPGA_Error_ReplaceFPGA  {
			get {
				return GetString("ManageFPGA_Error_ReplaceFPGA");
			}
		}
		public static string TimingPerformanceV_InterruptFirstHalfCPULoadTooltip  {
			get {
				return GetString("TimingPerformanceV_InterruptFirstHalfCPULoadTooltip");
			}
		}
		/// <summary>
		/// A single-word key with no screen prefix, like Comparison, Channel, Folder, Recent and
		/// Min. Every caller reading this property sends the same key, so changing the text behind
		/// it changes it for all of them at once.
		/// </summary>
		public static string SourceFile  {
			get {
				return GetString("SourceFile");
			}
		}
		public static string ConfigCommunication_CANListDelayTT  {
			get {
				return GetString("ConfigCommunication_CANListDelayTT");
			}
		}
		public static string Comparison  {
			get {
				return GetString("Comparison");
			}
		}
		public static string ConstVelView_RelativeDistanceTextBoxTT  {
			get {
				return GetString("ConstVelView_RelativeDistanceTextBoxTT");
			}
		}
		public static string DCControl_ErrorReadingExecTime  {
			get {
				return GetString("DCControl_ErrorReadingExecTime");
			}
		}
		public static string GetAutomationData_NumberOfAdditionalTrials  {
			get {
				return GetString("GetAutomationData_NumberOfAdditionalTrials");
			}
		}
		public static string IntoRange  {
			get {
				return GetString("IntoRange");
			}
		}
		public static string LoggerGapTT  {
			get {
				return GetString("LoggerGapTT");
			}
		}
		public static string ForceTuning_ApplyForceCommand  {
			get {
				return GetString("ForceTuning_ApplyForceCommand");
			}
		}
		public static string Status_StepDefinitions  {
			get {
				return GetString("Status_StepDefinitions");
			}
		}
		/// <summary>
		/// Ends the same way as AdvancedTriggersM_InvalidTriggerIndex, but the prefixes differ, so
		/// these are two separate keys and two separate lookups.
		/// </summary>
		public static string Seg_Wait_InvalidTriggerIndex  {
			get {
				return GetString("Seg_Wait_InvalidTriggerIndex");
			}
		}
		public static string DataRecordingSnapshot  {
			get {
				return GetString("DataRecordingSnapshot");
			}
		}
		public static string ShowControllerMasterSlaveData  {
			get {
				return GetString("ShowControllerMasterSlaveData");
			}
		}
		public static string NominalSpeed  {
			get {
				return GetString("NominalSpeed");
			}
		}
		public static string TerminalQuickCommands  {
			get {
				return GetString("TerminalQuickCommands");
			}
		}
		public static string CurrentTuning_CurrentPIIntegralToolTip  {
			get {
				return GetString("CurrentTuning_CurrentPIIntegralToolTip");
			}
		}
		public static string HelpFrame_Manual  {
			get {
				return GetString("HelpFrame_Manual");
			}
		}
		public static string AddModelComponentsInstruction  {
			get {
				return GetString("AddModelComponentsInstruction");
			}
		}
		public static string ActivateEnhancedSpeedRangeTT  {
			get {
				return GetString("ActivateEnhancedSpeedRangeTT");
			}
		}
		public static string Error_OpenLoopOn  {
			get {
				return GetString("Error_OpenLoopOn");
			}
		}
		public static string HallEffectDescription  {
			get {
				return GetString("HallEffectDescription");
			}
		}
		public static string PTPControlsMessage  {
			get {
				return GetString("PTPControlsMessage");
			}
		}
		/// <summary>
		/// The trailing digit is part of the literal. The property takes no argument, so another
		/// number needs its own property with that digit written into both its name and its key.
		/// </summary>
		public static string PanelConfig_ProtectMaskTooltip3  {
			get {
				return GetString("PanelConfig_ProtectMaskTooltip3");
			}
		}
		public static string Info_PreventAutoexecUP  {
			get {
				return GetString("Info_PreventAutoexecUP");
			}
		}
		public static string LSBits  {
			get {
				return GetString("LSBits");
			}
		}
		public static string InputNumber  {
			get {
				return GetString("InputNumber");
			}
		}
		public static string FastIdentSetupV_ForceInjectAmp  {
			get {
				return GetString("FastIdentSetupV_ForceInjectAmp");
			}
		}
		public static string Error_MnemonicNotArray  {
			get {
				return GetString("Error_MnemonicNotArray");
			}
		}
		public static string PanelConfig_NavigateToTuneCurrent  {
			get {
				return GetString("PanelConfig_NavigateToTuneCurrent");
			}
		}
		public static string ALS_TuneQualityReport_ShowDetails  {
			get {
				return GetString("ALS_TuneQualityReport_ShowDetails");
			}
		}
		public static string OscilloscopeVectorMeasTT  {
			get {
				return GetString("OscilloscopeVectorMeasTT");
			}
		}
		public static string VelocityForIdentification  {
			get {
				return GetString("VelocityForIdentification");
			}
		}
		public static string MaxVelocitySliderTooltip  {
			get {
				return GetString("MaxVelocitySliderTooltip");
			}
		}
		public static string RemoteFPGA_FailedGettingMotorsStatus  {
			get {
				return GetString("RemoteFPGA_FailedGettingMotorsStatus");
			}
		}
		public static string MaxVBusAbs  {
			get {
				return GetString("MaxVBusAbs");
			}
		}
		public static string PerformingControlParametersOptimization  {
			get {
				return GetString("PerformingControlParametersOptimization");
			}
		}
		public static string ParametersUpload_UploadOnlyParameters  {
			get {
				return GetString("ParametersUpload_UploadOnlyParameters");
			}
		}
		public static string HeaderLabel_VelGeTh4  {
			get {
				return GetString("HeaderLabel_VelGeTh4");
			}
		}
		public static string EventControl_MainEncoderEvent  {
			get {
				return GetString("EventControl_MainEncoderEvent");
			}
		}
		public static string MaximalTimeAllowedInStuck  {
			get {
				return GetString("MaximalTimeAllowedInStuck");
			}
		}
		public static string HWProtect  {
			get {
				return GetString("HWProtect");
			}
		}
		public static string TemperatureRange_ScheduleTemp1ToolTip  {
			get {
				return GetString("TemperatureRange_ScheduleTemp1ToolTip");
			}
		}
		public static string ECAM_Master_IndexStart  {
			get {
				return GetString("ECAM_Master_IndexStart");
			}
		}
		public static string ManageFPGA_Error_DownloadInProgress  {
			get {
				return GetString("ManageFPGA_Error_DownloadInProgress");
			}
		}
		public static string Inductance  {
			get {
				return GetString("Inductance");
			}
		}
		public static string UserProgramHeaderDesc  {
			get {
				return GetString("UserProgramHeaderDesc");
			}
		}
		public static string FinishControlInstructions  {
			get {
				return GetString("FinishControlInstructions");
			}
		}
		public static string ModeSwitching_GlobalPositionThresholdToolTip  {
			get {
				return GetString("ModeSwitching_GlobalPositionThresholdToolTip");
			}
		}
		public static string AxisStatuses_i2tLimitsTip  {
			get {
				return GetString("AxisStatuses_i2tLimitsTip");
			}
		}
		public static string CurrentTuning_MotorInductanceToolTip  {
			get {
				return GetString("CurrentTuning_MotorInductanceToolTip");
			}
		}
		public static string AutoConnect  {
			get {
				return GetString("AutoConnect");
			}
		}
		public static string EC_ObjectDef_InProgress  {
			get {
				return GetString("EC_ObjectDef_InProgress");
			}
		}
		public static string IdeControl_CancelDebug  {
			get {
				return GetString("IdeControl_CancelDebug");
			}
		}
		public static string AppliedOnAxis  {
			get {
				return GetString("AppliedOnAxis");
			}
		}
		public static string AutoTuneWindow_SettlingTime  {
			get {
				return GetString("AutoTuneWindow_SettlingTime");
			}
		}
		public static string Zero_Off  {
			get {
				return GetString("Zero_Off");
			}
		}
		/// <summary>
		/// The key is a string literal, which the runtime interns. Reading the property therefore
		/// builds no new key string each time; the only per-read work here is the GetString call
		/// itself.
		/// </summary>
		public static string WatchWindow_AddToolTip  {
			get {
				return GetString("WatchWindow_AddToolTip");
			}
		}
		public static string Label_AdjustedMiddleAngle  {
			get {
				return GetString("Label_AdjustedMiddleAngle");
			}
		}
		public static string EventControl_EventCounter  {
			get {
				return GetString("EventControl_EventCounter");
			}
		}
		public static string InputsMismatch  {
			get {
				return GetString("InputsMismatch");
			}
		}
		public static string TransferFunctionNoSchematic  {
			get {
				return GetString("TransferFunctionNoSchematic");
			}
		}
		public static string FloatingUPConsole_SaveDialogFilter  {
			get {
				return GetString("FloatingUPConsole_SaveDialogFilter");
			}
		}
		public static string ConfigurationMain_Prev  {
			get {
				return GetString("ConfigurationMain_Prev");
			}
		}
		public static string MotorsOffToolTip  {
			get {
				return GetString("MotorsOffToolTip");
			}
		}
		public static string FastIdent_ProcessingResults  {
			get {
				return GetString("FastIdent_ProcessingResults");
			}
		}
		public static string MessageHandler_Unknown  {
			get {
				return GetString("MessageHandler_Unknown");
			}
		}
		public static string GraphicViewerControl_InvalidDurationValue  {
			get {
				return GetString("GraphicViewerControl_InvalidDurationValue");
			}
		}
		public static string CiStatusTT  {
			get {
				return GetString("CiStatusTT");
			}
		}
		public static string Info_UsingAnalogCommandCurrentMode  {
			get {
				return GetString("Info_UsingAnalogCommandCurrentMode");
			}
		}
		/// <summary>
		/// Read-only because there is no setter, so an assignment such as Local.Min = "x" fails to
		/// compile. What this property returns can change only through what GetString gives for the
		/// key Min.
		/// </summary>
		public static string Min  {
			get {
				return GetString("Min");
			}
		}
		/// <summary>
		/// Sent to GetString as exactly these two characters, with nothing added.
		/// </summary>
		public static string UN  {
			get {
				return GetString("UN");
			}
		}
		public static string HomingControl_LastStepTT  {
			get {
				return GetString("HomingControl_LastStepTT");
			}
		}
		public static string Status_RestoringParameters  {
			get {
				return GetString("Status_RestoringParameters");
			}
		}
		public static string Controller  {
			get {
				return GetString("Controller");
			}
		}
		public static string IPAndMACParametersNotModified  {
			get {
				return GetString("IPAndMACParametersNotModified");
			}
		}
		public static string RunSequence_MachineName  {
			get {
				return GetString("RunSequence_MachineName");
			}
		}
		/// <summary>
		/// An all-capitals key passed unchanged. The getter applies no case rule of its own.
		/// </summary>
		public static string JOG  {
			get {
				return GetString("JOG");
			}
		}
		public static string Controller_Disconnected  {
			get {
				return GetString("Controller_Disconnected");
			}
		}
		public static string Command_CommandFrequency  {
			get {
				return GetString("Command_CommandFrequency");
			}
		}
		public static string AutoPhasing_AutoPhasingMethod  {
			get {
				return GetString("AutoPhasing_AutoPhasingMethod");
			}
		}
		public static string DOutMode_FLSActive  {
			get {
				return GetString("DOutMode_FLSActive");
			}
		}
		public static string Learn_ControlledStopToolTip  {
			get {
				return GetString("Learn_ControlledStopToolTip");
			}
		}
		public static string AxisStatusesView_DisabledText  {
			get {
				return GetString("AxisStatusesView_DisabledText");
			}
		}
		public static string EventControl_InfoText4  {
			get {
				return GetString("EventControl_InfoText4");
			}
		}
		public static string ModelV_Finish  {
			get {
				return GetString("ModelV_Finish");
			}
		}
		public static string SystemDescription  {
			get {
				return GetString("SystemDescription");
			}
		}
		public static string RunIdentificationCycle_ConFltError  {
			get {
				return GetString("RunIdentificationCycle_ConFltError");
			}
		}
		public static string Current_FailedWritingIdentificationResultsError  {
			get {
				return GetString("Current_FailedWritingIdentificationResultsError");
			}
		}
		public static string UnitsEntryTT  {
			get {
				return GetString("UnitsEntryTT");
			}
		}
		public static string IdeControl_DownloadError  {
			get {
				return GetString("IdeControl_DownloadError");
			}
		}
		public static string ContextMenuHandler_CopyChartImage  {
			get {
				return GetString("ContextMenuHandler_CopyChartImage");
			}
		}
		/// <summary>
		/// The final letter is part of the key, so a key ending in another letter needs its own
		/// property. Nothing here builds the key from a variable.
		/// </summary>
		public static string AxisMap_AxisG  {
			get {
				return GetString("AxisMap_AxisG");
			}
		}
		public static string MoveButtonsView_FwdRep  {
			get {
				return GetString("MoveButtonsView_FwdRep");
			}
		}
		public static string EventControl_MainPositionLock  {
			get {
				return GetString("EventControl_MainPositionLock");
			}
		}
		public static string EmulationDividerValue  {
			get {
				return GetString("EmulationDividerValue");
			}
		}
		public static string FeedbackType_OnMotorLinear  {
			get {
				return GetString("FeedbackType_OnMotorLinear");
			}
		}
		public static string ConfigCommunication_IP  {
			get {
				return GetString("ConfigCommunication_IP");
			}
		}
		public static string BrakeNote  {
			get {
				return GetString("BrakeNote");
			}
		}
		public static string FloatingDataRecUsedText_Instruction1  {
			get {
				return GetString("FloatingDataRecUsedText_Instruction1");
			}
		}
		public static string SettingsHandler_FileCorruption  {
			get {
				return GetString("SettingsHandler_FileCorruption");
			}
		}
		public static string AxisMotion_Target1ToolTip  {
			get {
				return GetString("AxisMotion_Target1ToolTip");
			}
		}
		public static string Dialog_Terminal  {
			get {
				return GetString("Dialog_Terminal");
			}
		}
		public static string CiRemoteDisconnected  {
			get {
				return GetString("CiRemoteDisconnected");
			}
		}
		public static string FW_VersionFileError  {
			get {
				return GetString("FW_VersionFileError");
			}
		}
		public static string OutputValue  {
			get {
				return GetString("OutputValue");
			}
		}
		public static string RunSequence_NoteTT  {
			get {
				return GetString("RunSequence_NoteTT");
			}
		}
		public static string TaskDeclaration  {
			get {
				return GetString("TaskDeclaration");
			}
		}
		public static string StepEstimatedBW  {
			get {
				return GetString("StepEstimatedBW");
			}
		}
		public static string MaxForceError  {
			get {
				return GetString("MaxForceError");
			}
		}
		public static string DefineCommandType  {
			get {
				return GetString("DefineCommandType");
			}
		}
		/// <summary>
		/// Separate from the plain Comparison key above. A shared word at the start of two keys
		/// links nothing between their lookups.
		/// </summary>
		public static string ComparisonTypeMismatchError  {
			get {
				return GetString("ComparisonTypeMismatchError");
			}
		}
		public static string SelectAnalysisType  {
			get {
				return GetString("SelectAnalysisType");
			}
		}
		public static string Error_IndexValueLimit  {
			get {
				return GetString("Error_IndexValueLimit");
			}
		}
		public static string PtpMotionView_TargetTime  {
			get {
				return GetString("PtpMotionView_TargetTime");
			}
		}
		public static string InitialCurrentTooltip  {
			get {
				return GetString("InitialCurrentTooltip");
			}
		}
		public static string FastIdent_FailedRecordingDataTimeout  {
			get {
				return GetString("FastIdent_FailedRecordingDataTimeout");
			}
		}
		public static string FloatingAux_SamplingRate  {
			get {
				return GetString("FloatingAux_SamplingRate");
			}
		}
		public static string AutoPhasing_AbsEncActualToolTip  {
			get {
				return GetString("AutoPhasing_AbsEncActualToolTip");
			}
		}
		public static string ModelUseV_ScaledBy  {
			get {
				return GetString("ModelUseV_ScaledBy");
			}
		}
		public static string VerticalGridLines  {
			get {
				return GetString("VerticalGridLines");
			}
		}
		public static string Status_PausedBeforeDownloading  {
			get {
				return GetString("Status_PausedBeforeDownloading");
			}
		}
		public static string AsciiCastDesc  {
			get {
				return GetString("AsciiCastDesc");
			}
		}
		public static string RunIdentification_NoDataReceived  {
			get {
				return GetString("RunIdentification_NoDataReceived");
			}
		}
		public static string Configuration_Jm  {
			get {
				return GetString("Configuration_Jm");
			}
		}
		public static string NumberTypes_LossyImplicitCastNotAllowed  {
			get {
				return GetString("NumberTypes_LossyImplicitCastNotAllowed");
			}
		}
		public static string PropertiesBlockDialogWindow_IdleRunModeTooltip  {
			get {
				return GetString("PropertiesBlockDialogWindow_IdleRunModeTooltip");
			}
		}
		/// <summary>
		/// The underscore is just a character inside the literal. The getter never splits the key
		/// into prefix and name; it sends the whole string in one call.
		/// </summary>
		public static string DesignMain_IDAlreadyUsed  {
			get {
				return GetString("DesignMain_IDAlreadyUsed");
			}
		}
		public static string FailedAnalyzingIdentificationData  {
			get {
				return GetString("FailedAnalyzingIdentificationData");
			}
		}
		public static string Core1  {
			get {
				return GetString("Core1");
			}
		}
		public static string Operation_VelKi  {
			get {
				return GetString("Operation_VelKi");
			}
		}
		public static string FilterName_CLDLG  {
			get {
				return GetString("FilterName_CLDLG");
			}
		}
		/// <summary>
		/// Both underscores and both digits belong to the one key. Nothing parses or splits it, so
		/// the whole literal is a single lookup.
		/// </summary>
		public static string HWP_2_4  {
			get {
				return GetString("HWP_2_4");
			}
		}
		public static string CancelUpload  {
			get {
				return GetString("CancelUpload");
			}
		}
		public static string ConstVelView_RecordingDelayTextBoxTT  {
			get {
				return GetString("ConstVelView_RecordingDelayTextBoxTT");
			}
		}
		public static string MasterOffsetTT  {
			get {
				return GetString("MasterOffsetTT");
			}
		}
		public static string AdvancedTriggersM_InvalidTriggerIndex  {
			get {
				return GetString("AdvancedTriggersM_InvalidTriggerIndex");
			}
		}
		public static string DCControl_WatchWindow3  {
			get {
				return GetString("DCControl_WatchWindow3");
			}
		}
		public static string UnsupportedAmplifierType  {
			get {
				return GetString("UnsupportedAmplifierType");
			}
		}
		public static string UnresolvedUserUnitsGroup  {
			get {
				return GetString("UnresolvedUserUnitsGroup");
			}
		}
		public static string InvalidSplineType  {
			get {
				return GetString("InvalidSplineType");
			}
		}
		/// <summary>
		/// Short numbered key, passed whole. Another number means another property.
		/// </summary>
		public static string Seg_8  {
			get {
				return GetString("Seg_8");
			}
		}
		public static string ParametersDownload_OverwriteWarning  {
			get {
				return GetString("ParametersDownload_OverwriteWarning");
			}
		}
		public static string Tab_Table  {
			get {
				return GetString("Tab_Table");
			}
		}
		public static string Current_CurrentTuningMeasure  {
			get {
				return GetString("Current_CurrentTuningMeasure");
			}
		}
		public static string VelocitySaturation  {
			get {
				return GetString("VelocitySaturation");
			}
		}
		public static string FPOS_DirectoryCreateFailed  {
			get {
				return GetString("FPOS_DirectoryCreateFailed");
			}
		}
		public static string DesignMain_NoResonanceComponents  {
			get {
				return GetString("DesignMain_NoResonanceComponents");
			}
		}
		public static string ControllerCalculator_NoValidControllers  {
			get {
				return GetString("ControllerCalculator_NoValidControllers");
			}
		}
		public static string AxisMotion_SpeedParamInfo  {
			get {
				return GetString("AxisMotion_SpeedParamInfo");
			}
		}
		public static string Channel  {
			get {
				return GetString("Channel");
			}
		}
		public static string SpecialModeErr  {
			get {
				return GetString("SpecialModeErr");
			}
		}
		public static string BuiltInFunction  {
			get {
				return GetString("BuiltInFunction");
			}
		}
		public static string MinValueError  {
			get {
				return GetString("MinValueError");
			}
		}
		public static string DCControl_Options  {
			get {
				return GetString("DCControl_Options");
			}
		}
		public static string ConfigCommunication_Ethernet  {
			get {
				return GetString("ConfigCommunication_Ethernet");
			}
		}
		public static string PowerTempToolTip  {
			get {
				return GetString("PowerTempToolTip");
			}
		}
		public static string GoToJump  {
			get {
				return GetString("GoToJump");
			}
		}
		public static string LastElement  {
			get {
				return GetString("LastElement");
			}
		}
		public static string ParametersDownload_DownloadAsIs  {
			get {
				return GetString("ParametersDownload_DownloadAsIs");
			}
		}
		public static string Feedback_ErrMap_ConfiguringTableDiscardChanges  {
			get {
				return GetString("Feedback_ErrMap_ConfiguringTableDiscardChanges");
			}
		}
		public static string MaxInArgsAllowedError  {
			get {
				return GetString("MaxInArgsAllowedError");
			}
		}
		public static string MasterAxisLowerError  {
			get {
				return GetString("MasterAxisLowerError");
			}
		}
		public static string SupportTitle  {
			get {
				return GetString("SupportTitle");
			}
		}
		public static string TrajectoryView_EndSegModTip  {
			get {
				return GetString("TrajectoryView_EndSegModTip");
			}
		}
		public static string EventControl_PulseTypeTT  {
			get {
				return GetString("EventControl_PulseTypeTT");
			}
		}
		public static string AnalysisPerformance_EqualStartEndValues  {
			get {
				return GetString("AnalysisPerformance_EqualStartEndValues");
			}
		}
		public static string IdeControl_FailedCreatingHeader  {
			get {
				return GetString("IdeControl_FailedCreatingHeader");
			}
		}
		public static string SelectAnalogSignals  {
			get {
				return GetString("SelectAnalogSignals");
			}
		}
		public static string DesignMain_InvalidFilterType  {
			get {
				return GetString("DesignMain_InvalidFilterType");
			}
		}
		public static string CurrWarnToolTip  {
			get {
				return GetString("CurrWarnToolTip");
			}
		}
		/// <summary>
		/// Worked trace: Local.Recent runs GetString("Recent") and returns its result. Reading
		/// Local.Recent again runs the same call a second time instead of reusing the first string.
		/// </summary>
		public static string Recent  {
			get {
				return GetString("Recent");
			}
		}
		/// <summary>
		/// The 0 is fixed in the literal. The getter takes no parameter, so a caller holding some
		/// other number can't reach another key through this property.
		/// </summary>
		public static string AmplifierType_0  {
			get {
				return GetString("AmplifierType_0");
			}
		}
		public static string ConstVelView_WaitTimeBetweenRepetitions  {
			get {
				return GetString("ConstVelView_WaitTimeBetweenRepetitions");
			}
		}
		public static string WaitingMessage  {
			get {
				return GetString("WaitingMessage");
			}
		}
		public static string SplineType_MultiCycleMotion  {
			get {
				return GetString("SplineType_MultiCycleMotion");
			}
		}
		public static string CIRemoteSignalsMultiplexer  {
			get {
				return GetString("CIRemoteSignalsMultiplexer");
			}
		}
		/// <summary>
		/// Every key here is a compile-time constant that is neither null nor empty, so no getter
		/// in this file can send GetString a null or empty key. What happens when a key has no text
		/// is decided only inside GetString.
		/// </summary>
		public static string Action_Perform  {
			get {
				return GetString("Action_Perform");
			}
		}
		public static string HomingStep_SearchForIndex  {
			get {
				return GetString("HomingStep_SearchForIndex");
			}
		}
		public static string Error_DecelerationZero  {
			get {
				return GetString("Error_DecelerationZero");
			}
		}
		public static string AreInvolvedAxesValid_MustMatchMembers  {
			get {
				return GetString("AreInvolvedAxesValid_MustMatchMembers");
			}
		}
		public static string PolarityToolTip  {
			get {
				return GetString("PolarityToolTip");
			}
		}
		public static string UpdateShortcutTT  {
			get {
				return GetString("UpdateShortcutTT");
			}
		}
		public static string NoPosFilterNote  {
			get {
				return GetString("NoPosFilterNote");
			}
		}
		public static string ErrorLog  {
			get {
				return GetString("ErrorLog");
			}
		}
		public static string Error_InvalidParameter  {
			get {
				return GetString("Error_InvalidParameter");
			}
		}
		public static string FposView_ControlledStop  {
			get {
				return GetString("FposView_ControlledStop");
			}
		}
		public static string WatchWindow_ProjectDefines  {
			get {
				return GetString("WatchWindow_ProjectDefines");
			}
		}
		public static string FloatingSupport_Control  {
			get {
				return GetString("FloatingSupport_Control");
			}
		}
		public static string ContextMenuHandler_MeasurementMode  {
			get {
				return GetString("ContextMenuHandler_MeasurementMode");
			}
		}
		public static string Folder  {
			get {
				return GetString("Folder");
			}
		}
		public static string Statuses_EstimatedQualityToolTip  {
			get {
				return GetString("Statuses_EstimatedQualityToolTip");
			}
		}
		public static string AxisNameLengthError  {
			get {
				return GetString("AxisNameLengthError");
			}
		}
		public static string UserManualPage  {
			get {
				return GetString("UserManualPage");
			}
		}
		public static string MultiSelectListView_Note  {
			get {
				return GetString("MultiSelectListView_Note");
			}
		}
		public static string FloatingSupport_SupportTitle  {
			get {
				return GetString("FloatingSupport_SupportTitle");
			}
		}
		/// <summary>
		/// Static, and without data of its own in this file. A read from any thread does only the
		/// GetString call, and the getter takes no lock.
		/// </summary>
		public static string SettlingTolerance  {
			get {
				return GetString("SettlingTolerance");
			}
		}
		public static string Error_UnsupportedFileType  {
			get {
				return GetString("Error_UnsupportedFileType");
			}
		}
		public static string ErrorReadingAInMode  {
			get {
				return GetString("ErrorReadingAInMode");
			}
		}
		public static string DownloadToOtherAxis  {
			get {
				return GetString("DownloadToOtherAxis");
			}
		}
		public static string ParametersDownload_ConfirmCancel  {
			get {
				return GetString("ParametersDownload_ConfirmCancel");
			}
		}
		public static string ToolTip_CBOX_Axis  {
			get {
				return GetString("ToolTip_CBOX_Axis");
			}
		}
		public static string ChartBackgroundColor  {
			get {
				return GetString("ChartBackgroundColor");
			}
		}
		public static string FastIdentSetupV_ChirpStartFreqTT  {
			get {
				return GetString("FastIdentSetupV_ChirpStartFreqTT");
			}
		}
		/// <summary>
		/// The TT suffix, where neighbours spell out ToolTip, is just more letters in the key and
		/// changes nothing in how the getter works.
		/// </summary>
		public static string PacketSizeTT  {
			get {
				return GetString("PacketSizeTT");
			}
		}
		public static string Tools_User_ApplyAllText  {
			get {
				return GetString("Tools_User_ApplyAllText");
			}
		}
		public static string StatsVM_ModelFitCostTT  {
			get {
				return GetString("StatsVM_ModelFitCostTT");
			}
		}
		public static string DataRecVectorsChartM_CantRecordOnlyXAxis  {
			get {
				return GetString("DataRecVectorsChartM_CantRecordOnlyXAxis");
			}
		}
		public static string Scheduling_QuietStanding  {
			get {
				return GetString("Scheduling_QuietStanding");
			}
		}
		public static string MultiSelectListView_RemoveAll  {
			get {
				return GetString("MultiSelectListView_RemoveAll");
			}
		}
		public static string LegacyFunctionWarning  {
			get {
				return GetString("LegacyFunctionWarning");
			}
		}
		public static string WindowPosition_WindowNotActive  {
			get {
				return GetString("WindowPosition_WindowNotActive");
			}
		}
		public static string RunSequence_ResumeTT  {
			get {
				return GetString("RunSequence_ResumeTT");
			}
		}
		public static string Operation_AutoTuningMode  {
			get {
				return GetString("Operation_AutoTuningMode");
			}
		}
		public static string ALS_AdvancedView_LessRobust  {
			get {
				return GetString("ALS_AdvancedView_LessRobust");
			}
		}
		public static string UnexpectedUIControlType  {
			get {
				return GetString("UnexpectedUIControlType");
			}
		}
		public static string LockControl_RisingEdge  {
			get {
				return GetString("LockControl_RisingEdge");
			}
		}
		/// <summary>
		/// A property, not a const, so its value is fetched at run time. It can't be used in
		/// attribute arguments, const initialisers or switch case labels. A caller that stores the
		/// returned string keeps that copy until it reads the property again.
		/// </summary>
		public static string ConfigureTable  {
			get {
				return GetString("ConfigureTable");
			}
		}
		public static string EventControl_EventTableStartIndex  {
			get {
				return GetString("EventControl_EventTableStartIndex");
			}
		}
		public static string GearLR  {
			get {
				return GetString("GearLR");
			}
		}
		public static string DifferentialBiDirectional  {
			get {
				return GetString("DifferentialBiDirectional");
			}
		}
		public static string SaveEveryNthPacket  {
			get {
				return GetString("SaveEveryNthPacket");
			}
		}
		public static string JitterView_DesiredPerformance  {
			get {
				return GetString("JitterView_DesiredPerformance");
			}
		}
		public static string DiagramSettingsWindow_UserDefinedDirectory  {
			get {
				return GetString("DiagramSettingsWindow_UserDefinedDirectory");
			}
		}
		public static string ControllerNotSupportedAsArray  {
			get {
				return GetString("ControllerNotSupportedAsArray");
			}
		}
		public static string CurrentOpenLoop_ElectAngle  {
			get {
				return GetString("CurrentOpenLoop_ElectAngle");
			}
		}
		public static string ConstSpeed_ExperimentParameters  {
			get {
				return GetString("ConstSpeed_ExperimentParameters");
			}
		}
		public static string StartupWarning  {
			get {
				return GetString("StartupWarning");
			}
		}
		public static string Ident_WriteError  {
			get {
				return GetString("Ident_WriteError");
			}
		}
		public static string TriggerLocation  {
			get {
				return GetString("TriggerLocation");
			}
		}
		public static string ForceInTargetStatus  {
			get {
				return GetString("ForceInTargetStatus");
			}
		}
		public static string DataRecVectorsChartM_ParameterChangeDuplication  {
			get {
				return GetString("DataRecVectorsChartM_ParameterChangeDuplication");
			}
		}
		public static string MasterSlaveTable_MasterValueMustBeLargerThanZero  {
			get {
				return GetString("MasterSlaveTable_MasterValueMustBeLargerThanZero");
			}
		}
		public static string FLSToolTip  {
			get {
				return GetString("FLSToolTip");
			}
		}
		public static string Operation_TimeBetweenUpdates  {
			get {
				return GetString("Operation_TimeBetweenUpdates");
			}
		}
		public static string ManageArrays_Error_InvalidIndex  {
			get {
				return GetString("ManageArrays_Error_InvalidIndex");
			}
		}
		public static string DesignIdentHelper_ClosedLoopToolTip  {
			get {
				return GetString("DesignIdentHelper_ClosedLoopToolTip");
			}
		}
		public static string Error_InvalidConditionParameter  {
			get {
				return GetString("Error_InvalidConditionParameter");
			}
		}
		public static string ManageArrays_Error_InvalidParameterFormat  {
			get {
				return GetString("ManageArrays_Error_InvalidParameterFormat");
			}
		}
		public static string ModeSwitching_OnPosRefGreaterThanThreshold  {
			get {
				return GetString("ModeSwitching_OnPosRefGreaterThanThreshold");
			}
		}
		/// <summary>
		/// Returns only the string GetString gives for the key Two. The property holds no numeric
		/// value of its own.
		/// </summary>
		public static string Two  {
			get {
				return GetString("Two");
			}
		}
		public static string PDInputNotSupported  {
			get {
				return GetString("PDInputNotSupported");
			}
		}
		public static string SetPositionSoftwareLimitsDescription  {
			get {
				return GetString("SetPositionSoftwareLimitsDescription");
			}
		}
		public static string ParametersCopy_SourceAxis  {
			get {
				return GetString("ParametersCopy_SourceAxis");
			}
		}
		public static string FromBlockDialogWnd_LinkName  {
			get {
				return GetString("FromBlockDialogWnd_LinkName");
			}
		}
		public static string RefreshAllForceTT  {
			get {
				return GetString("RefreshAllForceTT");
			}
		}
		public static string ALS_ExpertView_ForcePID  {
			get {
				return GetString("ALS_ExpertView_ForcePID");
			}
		}
		/// <summary>
		/// Last property in this part. A new text follows the same shape: write the key once as the
		/// property name and once as the literal, and keep both spellings identical so the key
		/// stays predictable from the name.
		/// </summary>
		public static string OperMode_ModeOfOperationDisplay  {
			get {
				return GetString("OperMode_ModeOfOperationDisplay");
			}
		}
	}
}
