/*
 * Exposes static, read-only string properties that each return the text stored under one fixed
 * key. Every getter passes a string literal to GetString and returns that call's result as it is,
 * with no check, trimming, formatting or caching in between. In every property here the key
 * literal is spelled exactly like the property's own name, and that is the one rule all members
 * share. The members hold no state, so they can be read in any order and as often as needed, and
 * each read makes a new GetString call.
 */
using System.Resources;

namespace QualaTix
{
	public partial class Local
	{
		#region Public Parameters

		/// <summary>
		/// The key is a plain string literal rather than nameof, so the compiler does not tie it to
		/// the property name. Renaming the property updates its callers but leaves "EncResPolePrs"
		/// untouched. For a renamed property to read a renamed entry, the literal has to be changed
		/// by hand as well.
		/// </summary>
		public static string EncResPolePrs
		{
			get 
			{
				// The getter adds nothing to the lookup. If GetString returns null, an empty
				// string or a fallback text, that value reaches the caller unchanged, because no
				// check happens here.
				return GetString("EncResPolePrs");
			}
		}

		public static string ForceCommand
		{
			get 
			{
				return GetString("ForceCommand");
			}
		}

		public static string Tab_ModelUse
		{
			get 
			{
				return GetString("Tab_ModelUse");
			}
		}

		public static string VirtualAxis
		{
			get 
			{
				return GetString("VirtualAxis");
			}
		}

		public static string OperMode_ECATStats16
		{
			get 
			{
				return GetString("OperMode_ECATStats16");
			}
		}

		/// <summary>
		/// Long keys are sent character for character. A single differing letter or underscore in
		/// the literal is a different key, and it would not find the entry this property is meant
		/// to show.
		/// </summary>
		public static string ConvertFromG_NonZeroStopResumeIndex
		{
			get 
			{
				return GetString("ConvertFromG_NonZeroStopResumeIndex");
			}
		}

		public static string PartNumber
		{
			get 
			{
				return GetString("PartNumber");
			}
		}

		public static string IDEStatuses_StatusDisplayDisabled
		{
			get 
			{
				return GetString("IDEStatuses_StatusDisplayDisabled");
			}
		}

		public static string JerkSetupDlg_Title
		{
			get 
			{
				return GetString("JerkSetupDlg_Title");
			}
		}

		public static string SumBlockSpecialArea_InputDefinitions
		{
			get 
			{
				return GetString("SumBlockSpecialArea_InputDefinitions");
			}
		}

		public static string ConvertG_ToXML_MissingS
		{
			get 
			{
				return GetString("ConvertG_ToXML_MissingS");
			}
		}

		public static string VelControlOnly
		{
			get 
			{
				return GetString("VelControlOnly");
			}
		}

		public static string FastIdent_FailedUploadingData
		{
			get 
			{
				return GetString("FastIdent_FailedUploadingData");
			}
		}

		public static string PtpMotionView_DesiredPerformance
		{
			get 
			{
				return GetString("PtpMotionView_DesiredPerformance");
			}
		}

		public static string Common_OffsetTooHigh
		{
			get 
			{
				return GetString("Common_OffsetTooHigh");
			}
		}

		public static string GeneralInformation
		{
			get 
			{
				return GetString("GeneralInformation");
			}
		}

		public static string FindWnd_BlockName
		{
			get 
			{
				return GetString("FindWnd_BlockName");
			}
		}

		public static string Error_ThreadRange
		{
			get 
			{
				return GetString("Error_ThreadRange");
			}
		}

		public static string PasteTableData
		{
			get 
			{
				return GetString("PasteTableData");
			}
		}

		public static string Learn_AccelFactorToolTip
		{
			get 
			{
				return GetString("Learn_AccelFactorToolTip");
			}
		}

		public static string NoValidSnapshot
		{
			get 
			{
				return GetString("NoValidSnapshot");
			}
		}

		public static string AlgName_UPMRepeatedMotion
		{
			get 
			{
				// Properties that differ only by a suffix, such as AlgName_UPMRepeatedMotion and
				// AlgName_UPMConstantVelocity, read separate keys. Editing the text of one entry
				// has no effect on the other.
				return GetString("AlgName_UPMRepeatedMotion");
			}
		}

		public static string Multiplier
		{
			get 
			{
				return GetString("Multiplier");
			}
		}

		public static string AutoPhasing_Method5
		{
			get 
			{
				// The trailing digit belongs to the key text. Reading AutoPhasing_Method5 always
				// sends the exact string "AutoPhasing_Method5"; no number is computed or passed as
				// an index.
				return GetString("AutoPhasing_Method5");
			}
		}

		public static string NormalBlockBaseWnd_ShowCode
		{
			get 
			{
				return GetString("NormalBlockBaseWnd_ShowCode");
			}
		}

		public static string SetUserParamDescription
		{
			get 
			{
				return GetString("SetUserParamDescription");
			}
		}

		public static string UseFixedValue5
		{
			get 
			{
				// Like the other numbered keys, this one is fixed at compile time. Choosing a text
				// by number has to be done by the caller picking a property, since nothing here
				// maps a number to a key.
				return GetString("UseFixedValue5");
			}
		}

		public static string IdentDataTemplates_BeginIdentTT
		{
			get 
			{
				return GetString("IdentDataTemplates_BeginIdentTT");
			}
		}

		public static string EventControl_LockSrcComboBoxTT
		{
			get 
			{
				return GetString("EventControl_LockSrcComboBoxTT");
			}
		}

		public static string Seg_18
		{
			get 
			{
				// "Seg_18" is looked up as the whole string. The 18 is never parsed, and
				// Seg_VectorParams further down is an unrelated key that only shares the prefix.
				return GetString("Seg_18");
			}
		}

		public static string FastAckNotSupported
		{
			get 
			{
				return GetString("FastAckNotSupported");
			}
		}

		public static string MotionView_RptWaitToolTip
		{
			get 
			{
				return GetString("MotionView_RptWaitToolTip");
			}
		}

		public static string DisplayDataMaskedByBits
		{
			get 
			{
				return GetString("DisplayDataMaskedByBits");
			}
		}

		public static string ConfigView_FailedReadingFromFile
		{
			get 
			{
				return GetString("ConfigView_FailedReadingFromFile");
			}
		}

		public static string LockControl_MainEncoderLock
		{
			get 
			{
				return GetString("LockControl_MainEncoderLock");
			}
		}

		public static string EventControl_LockEnTT
		{
			get 
			{
				return GetString("EventControl_LockEnTT");
			}
		}

		public static string ModelUseVM_UnrecognizedModelFactor
		{
			get 
			{
				return GetString("ModelUseVM_UnrecognizedModelFactor");
			}
		}

		public static string InvalidSetup
		{
			get 
			{
				return GetString("InvalidSetup");
			}
		}

		public static string TrajectoryView_CncTrajectory
		{
			get 
			{
				return GetString("TrajectoryView_CncTrajectory");
			}
		}

		public static string Undo
		{
			get 
			{
				return GetString("Undo");
			}
		}

		public static string Config_VirtualEnc_EventLockOutputTypeWarning
		{
			get 
			{
				return GetString("Config_VirtualEnc_EventLockOutputTypeWarning");
			}
		}

		public static string ALS_ViewModel_CalculateCurrentCost_Failure
		{
			get 
			{
				return GetString("ALS_ViewModel_CalculateCurrentCost_Failure");
			}
		}

		public static string Error_FailedWritingFile
		{
			get 
			{
				return GetString("Error_FailedWritingFile");
			}
		}

		public static string ToolTip_VelKi
		{
			get 
			{
				return GetString("ToolTip_VelKi");
			}
		}

		public static string Error_InvalidGoldenResponsePlants
		{
			get 
			{
				return GetString("Error_InvalidGoldenResponsePlants");
			}
		}

		public static string Seg_VectorParams
		{
			get 
			{
				return GetString("Seg_VectorParams");
			}
		}

		public static string BINtoController_FailedSendingDownloadDraw
		{
			get 
			{
				return GetString("BINtoController_FailedSendingDownloadDraw");
			}
		}

		public static string Delete
		{
			get 
			{
				return GetString("Delete");
			}
		}

		public static string ClosedLoopNoPosFilt1
		{
			get 
			{
				return GetString("ClosedLoopNoPosFilt1");
			}
		}

		public static string NetworkAdapter_SubnetConfiguredNoDevice
		{
			get 
			{
				return GetString("NetworkAdapter_SubnetConfiguredNoDevice");
			}
		}

		public static string FposView_InsideFLS
		{
			get 
			{
				return GetString("FposView_InsideFLS");
			}
		}

		public static string BuiltInSuggestionsLabel
		{
			get 
			{
				return GetString("BuiltInSuggestionsLabel");
			}
		}

		public static string ParametersReset_RevertParameters
		{
			get 
			{
				return GetString("ParametersReset_RevertParameters");
			}
		}

		public static string ModelUseV_WriteToController
		{
			get 
			{
				return GetString("ModelUseV_WriteToController");
			}
		}

		public static string ModelUseV_TBD
		{
			get 
			{
				return GetString("ModelUseV_TBD");
			}
		}

		public static string MaximalTimeForOverVoltageValueTT
		{
			get 
			{
				return GetString("MaximalTimeForOverVoltageValueTT");
			}
		}

		public static string Error_MotorOnHall
		{
			get 
			{
				return GetString("Error_MotorOnHall");
			}
		}

		public static string MotorDB_Entry_UnsupportedMotorType
		{
			get 
			{
				return GetString("MotorDB_Entry_UnsupportedMotorType");
			}
		}

		public static string HeaderLabel_TmpTh2
		{
			get 
			{
				return GetString("HeaderLabel_TmpTh2");
			}
		}

		public static string ConvertFromG_TargetACNCFile
		{
			get 
			{
				return GetString("ConvertFromG_TargetACNCFile");
			}
		}

		public static string Tab_LogAndShow
		{
			get 
			{
				return GetString("Tab_LogAndShow");
			}
		}

		public static string ModelUseVM_OnlyOneComponentAllowed
		{
			get 
			{
				return GetString("ModelUseVM_OnlyOneComponentAllowed");
			}
		}

		public static string ManageHelper_UnrecognizedColumnHeader
		{
			get 
			{
				return GetString("ManageHelper_UnrecognizedColumnHeader");
			}
		}

		public static string Feedback_ErrMap_NoErrorMap
		{
			get 
			{
				return GetString("Feedback_ErrMap_NoErrorMap");
			}
		}

		public static string Tab_PosFilters
		{
			get 
			{
				return GetString("Tab_PosFilters");
			}
		}

		public static string DownloadEndedSuccessfullyVersionMismatch
		{
			get 
			{
				return GetString("DownloadEndedSuccessfullyVersionMismatch");
			}
		}

		public static string FloatingAux_Apply
		{
			get 
			{
				return GetString("FloatingAux_Apply");
			}
		}

		public static string ToolTip_LED_Port
		{
			get 
			{
				// ToolTip_LED_Port and LEDPortToolTip, defined further down, are two distinct keys
				// with two separate getters. Each returns only its own entry, so changing one text
				// leaves the other as it was.
				return GetString("ToolTip_LED_Port");
			}
		}

		public static string Error_InvalidDelayValue
		{
			get 
			{
				return GetString("Error_InvalidDelayValue");
			}
		}

		public static string CW
		{
			get 
			{
				// A two-letter key follows the same pattern as the rest: the literal "CW" is
				// passed to GetString, and whatever it returns is handed back.
				return GetString("CW");
			}
		}

		public static string HeaderLabel_VelTh3
		{
			get 
			{
				return GetString("HeaderLabel_VelTh3");
			}
		}

		public static string MotorDBParsingError
		{
			get 
			{
				return GetString("MotorDBParsingError");
			}
		}

		public static string HomingStep_SetErrorMappingType
		{
			get 
			{
				return GetString("HomingStep_SetErrorMappingType");
			}
		}

		public static string IdeControl_CompileAndDebugTip
		{
			get 
			{
				return GetString("IdeControl_CompileAndDebugTip");
			}
		}

		public static string DCControl_MotorsOn
		{
			get 
			{
				return GetString("DCControl_MotorsOn");
			}
		}

		public static string ContextMenuHandler_PerformFFT_Zoomed
		{
			get 
			{
				return GetString("ContextMenuHandler_PerformFFT_Zoomed");
			}
		}

		public static string CurrentOpenLoop_MaxVelError
		{
			get 
			{
				return GetString("CurrentOpenLoop_MaxVelError");
			}
		}

		public static string BaseSystemInfoTT
		{
			get 
			{
				return GetString("BaseSystemInfoTT");
			}
		}

		public static string Log10Desc
		{
			get 
			{
				return GetString("Log10Desc");
			}
		}

		public static string ALS_ExpertView_ModerateSearch
		{
			get 
			{
				return GetString("ALS_ExpertView_ModerateSearch");
			}
		}

		public static string ReadFromControllerTT
		{
			get 
			{
				return GetString("ReadFromControllerTT");
			}
		}

		public static string Feedback_ErrMap_3DErrorMap
		{
			get 
			{
				return GetString("Feedback_ErrMap_3DErrorMap");
			}
		}

		public static string FastIdentHandler_NewResultFile
		{
			get 
			{
				return GetString("FastIdentHandler_NewResultFile");
			}
		}

		public static string FloatingSupport_Customer2
		{
			get 
			{
				return GetString("FloatingSupport_Customer2");
			}
		}

		public static string Apply
		{
			get 
			{
				return GetString("Apply");
			}
		}

		public static string PowerUnitTemperature
		{
			get 
			{
				return GetString("PowerUnitTemperature");
			}
		}

		public static string Joystick_Pos_IndirectMode
		{
			get 
			{
				return GetString("Joystick_Pos_IndirectMode");
			}
		}

		public static string NotSupportedByConnectedController
		{
			get 
			{
				return GetString("NotSupportedByConnectedController");
			}
		}

		public static string Status_BurnInKey1
		{
			get 
			{
				return GetString("Status_BurnInKey1");
			}
		}

		public static string UserDefinedCommandDescription
		{
			get 
			{
				return GetString("UserDefinedCommandDescription");
			}
		}

		public static string MinimalPositionTT
		{
			get 
			{
				return GetString("MinimalPositionTT");
			}
		}

		public static string CBOX_DualLoopOn_TachoAnalogInput
		{
			get 
			{
				return GetString("CBOX_DualLoopOn_TachoAnalogInput");
			}
		}

		public static string DCControl_BlocksExplorer
		{
			get 
			{
				return GetString("DCControl_BlocksExplorer");
			}
		}

		public static string ValueNone
		{
			get 
			{
				return GetString("ValueNone");
			}
		}

		public static string FastIdent_FailedGettingConFltState
		{
			get 
			{
				return GetString("FastIdent_FailedGettingConFltState");
			}
		}

		public static string UseFFW
		{
			get 
			{
				// UseFFW and UseFFWTT, defined further down, are separate lookups. Reading one
				// never triggers the other, so each must have its own entry for both to show text.
				return GetString("UseFFW");
			}
		}

		public static string IntoConFltSnapVal4
		{
			get 
			{
				return GetString("IntoConFltSnapVal4");
			}
		}

		public static string AllowedAllocationRangeError
		{
			get 
			{
				return GetString("AllowedAllocationRangeError");
			}
		}

		public static string UserUnitsDataDownloaded
		{
			get 
			{
				return GetString("UserUnitsDataDownloaded");
			}
		}

		public static string Tab_CurrentStepCommand
		{
			get 
			{
				return GetString("Tab_CurrentStepCommand");
			}
		}

		public static string LEDPortToolTip
		{
			get 
			{
				return GetString("LEDPortToolTip");
			}
		}

		public static string HomingFlexible_DescEmergency
		{
			get 
			{
				return GetString("HomingFlexible_DescEmergency");
			}
		}

		public static string EditorContainer_FailedSavingFile
		{
			get 
			{
				return GetString("EditorContainer_FailedSavingFile");
			}
		}

		public static string CommentLines
		{
			get 
			{
				return GetString("CommentLines");
			}
		}

		public static string OnlyLastFileSaved
		{
			get 
			{
				return GetString("OnlyLastFileSaved");
			}
		}

		public static string FW_DownloadError
		{
			get 
			{
				return GetString("FW_DownloadError");
			}
		}

		public static string HeaderLabel_NonMotion
		{
			get 
			{
				return GetString("HeaderLabel_NonMotion");
			}
		}

		public static string Tooltip_AxisFaults
		{
			get 
			{
				return GetString("Tooltip_AxisFaults");
			}
		}

		public static string ControlParameters_AutoTune
		{
			get 
			{
				return GetString("ControlParameters_AutoTune");
			}
		}

		public static string ModeSwitching_Direction
		{
			get 
			{
				return GetString("ModeSwitching_Direction");
			}
		}

		public static string OffsetApplyTT
		{
			get 
			{
				return GetString("OffsetApplyTT");
			}
		}

		public static string StopRep
		{
			get 
			{
				return GetString("StopRep");
			}
		}

		public static string FunctionParameterCommaError
		{
			get 
			{
				return GetString("FunctionParameterCommaError");
			}
		}

		public static string SplineBufferView_StopTip
		{
			get 
			{
				return GetString("SplineBufferView_StopTip");
			}
		}

		public static string CiAmpTypes_2
		{
			get 
			{
				return GetString("CiAmpTypes_2");
			}
		}

		public static string ALS_AdvancedView_MoreStable
		{
			get 
			{
				return GetString("ALS_AdvancedView_MoreStable");
			}
		}

		public static string IdeControl_AddExistingFile
		{
			get 
			{
				return GetString("IdeControl_AddExistingFile");
			}
		}

		public static string CalculateFilters
		{
			get 
			{
				return GetString("CalculateFilters");
			}
		}

		public static string CNC_SegmentDelayDescription
		{
			get 
			{
				return GetString("CNC_SegmentDelayDescription");
			}
		}

		public static string MotionModeLabel
		{
			get 
			{
				return GetString("MotionModeLabel");
			}
		}

		public static string IdentQuickRunView_EndFreqTT
		{
			get 
			{
				return GetString("IdentQuickRunView_EndFreqTT");
			}
		}

		public static string SegCornerParams_Use
		{
			get 
			{
				return GetString("SegCornerParams_Use");
			}
		}

		public static string EndOfFuncNotFoundError
		{
			get 
			{
				return GetString("EndOfFuncNotFoundError");
			}
		}

		public static string DOutLog
		{
			get 
			{
				return GetString("DOutLog");
			}
		}

		public static string AlgName_UPMConstantVelocity
		{
			get 
			{
				return GetString("AlgName_UPMConstantVelocity");
			}
		}

		public static string Feedback_Event_PulseWidthTooltip
		{
			get 
			{
				return GetString("Feedback_Event_PulseWidthTooltip");
			}
		}

		public static string DesignMain_ErrorParsingDownSampling
		{
			get 
			{
				return GetString("DesignMain_ErrorParsingDownSampling");
			}
		}

		public static string CalibrationAccelerationTT
		{
			get 
			{
				return GetString("CalibrationAccelerationTT");
			}
		}

		public static string CNC_InvalidSegments
		{
			get 
			{
				return GetString("CNC_InvalidSegments");
			}
		}

		public static string AlgName_ProfilerPositionFilter
		{
			get 
			{
				return GetString("AlgName_ProfilerPositionFilter");
			}
		}

		public static string OnBoard12BitsInputs
		{
			get 
			{
				return GetString("OnBoard12BitsInputs");
			}
		}

		public static string ForceTuning_MaxAllowedForceError
		{
			get 
			{
				return GetString("ForceTuning_MaxAllowedForceError");
			}
		}

		public static string CurrentProtectionWarning
		{
			get 
			{
				return GetString("CurrentProtectionWarning");
			}
		}

		public static string ContextMenuHandler_AddAntiResRes
		{
			get 
			{
				return GetString("ContextMenuHandler_AddAntiResRes");
			}
		}

		public static string Error_ValidValueRange
		{
			get 
			{
				// The property takes no arguments, so it cannot put values into the text. Anything
				// a caller wants to insert into the returned string has to be added to it after
				// the read.
				return GetString("Error_ValidValueRange");
			}
		}

		public static string ExternalAnalogCommandDriveOverCentralIAdapter
		{
			get 
			{
				return GetString("ExternalAnalogCommandDriveOverCentralIAdapter");
			}
		}

		public static string SnapshotRestored
		{
			get 
			{
				return GetString("SnapshotRestored");
			}
		}

		public static string IDEStatuses_HaltAll
		{
			get 
			{
				return GetString("IDEStatuses_HaltAll");
			}
		}

		public static string Anomaly_LearnAborted
		{
			get 
			{
				return GetString("Anomaly_LearnAborted");
			}
		}

		public static string GlobalSetup_IgnoreReference
		{
			get 
			{
				return GetString("GlobalSetup_IgnoreReference");
			}
		}

		public static string VectorPosFilter_Label
		{
			get 
			{
				return GetString("VectorPosFilter_Label");
			}
		}

		public static string CiFaults_14
		{
			get 
			{
				// The number in "CiFaults_14" is part of a fixed key, as with CiAmpTypes_2 above.
				// A caller holding a numeric code has to choose the matching property itself,
				// because nothing here builds the key from a value.
				return GetString("CiFaults_14");
			}
		}

		public static string Status_NoGolden_Short
		{
			get 
			{
				return GetString("Status_NoGolden_Short");
			}
		}

		public static string DCControl_FailedDownloadingDrawControlData
		{
			get 
			{
				return GetString("DCControl_FailedDownloadingDrawControlData");
			}
		}

		public static string DInMode_LockStaticBrake
		{
			get 
			{
				return GetString("DInMode_LockStaticBrake");
			}
		}

		public static string ParametersSummary_OperationCanceled
		{
			get 
			{
				return GetString("ParametersSummary_OperationCanceled");
			}
		}

		public static string EncResToolTip
		{
			get 
			{
				// This key shares the "EncRes" prefix with EncResPolePrs, but the two lookups are
				// independent. Only the exact literal decides which entry is read.
				return GetString("EncResToolTip");
			}
		}

		public static string AxisMotion_Forward
		{
			get 
			{
				return GetString("AxisMotion_Forward");
			}
		}

		public static string HardCodedBlocksHelpTexts_InPortBlockTooltip
		{
			get 
			{
				return GetString("HardCodedBlocksHelpTexts_InPortBlockTooltip");
			}
		}

		public static string CBOX_EncType_AnalogSineCosine
		{
			get 
			{
				return GetString("CBOX_EncType_AnalogSineCosine");
			}
		}

		public static string Joystick_Pos_DirectModeTip
		{
			get 
			{
				return GetString("Joystick_Pos_DirectModeTip");
			}
		}

		public static string ParametersUpload_None
		{
			get 
			{
				return GetString("ParametersUpload_None");
			}
		}

		public static string SetAllToActiveThisChart
		{
			get 
			{
				return GetString("SetAllToActiveThisChart");
			}
		}

		public static string EventControl_EventDistanceGreaterThanOrEqualNumEvents
		{
			get 
			{
				return GetString("EventControl_EventDistanceGreaterThanOrEqualNumEvents");
			}
		}

		public static string MotorIsEnabled
		{
			get 
			{
				return GetString("MotorIsEnabled");
			}
		}

		public static string Config_VirtualEnc_PulseDirection
		{
			get 
			{
				return GetString("Config_VirtualEnc_PulseDirection");
			}
		}

		public static string IdeControl_File
		{
			get 
			{
				return GetString("IdeControl_File");
			}
		}

		public static string TestsSetup_AbsoluteTestStartLocationTT
		{
			get 
			{
				return GetString("TestsSetup_AbsoluteTestStartLocationTT");
			}
		}

		public static string MotionHelper_Positions
		{
			get 
			{
				return GetString("MotionHelper_Positions");
			}
		}

		public static string Description_ManualDInput
		{
			get 
			{
				return GetString("Description_ManualDInput");
			}
		}

		public static string NumberTypes_ImplicitCastingNotAllowed
		{
			get 
			{
				return GetString("NumberTypes_ImplicitCastingNotAllowed");
			}
		}

		public static string PanelConfig_MaximumSpeedTooltip
		{
			get 
			{
				return GetString("PanelConfig_MaximumSpeedTooltip");
			}
		}

		public static string UserPWMDivTT
		{
			get 
			{
				return GetString("UserPWMDivTT");
			}
		}

		public static string AutoSaveOnAxis
		{
			get 
			{
				return GetString("AutoSaveOnAxis");
			}
		}

		public static string Status_OpenLoop_Tooltip
		{
			get 
			{
				return GetString("Status_OpenLoop_Tooltip");
			}
		}

		public static string BlinkAutoConnectButton
		{
			get 
			{
				return GetString("BlinkAutoConnectButton");
			}
		}

		public static string AlsoFailedRecoveryOperation
		{
			get 
			{
				return GetString("AlsoFailedRecoveryOperation");
			}
		}

		public static string SetupView_TimeFromEndOfMotionToStartJitter
		{
			get 
			{
				return GetString("SetupView_TimeFromEndOfMotionToStartJitter");
			}
		}

		public static string GetExcitationTableData_InvalidSettingTime
		{
			get 
			{
				return GetString("GetExcitationTableData_InvalidSettingTime");
			}
		}

		public static string ParametersCopy_Info
		{
			get 
			{
				return GetString("ParametersCopy_Info");
			}
		}

		public static string CNC_WriteToArrayDescription
		{
			get 
			{
				return GetString("CNC_WriteToArrayDescription");
			}
		}

		public static string MotorType
		{
			get 
			{
				return GetString("MotorType");
			}
		}

		public static string SinkSource
		{
			get 
			{
				return GetString("SinkSource");
			}
		}

		public static string AxisStatus_InMotion
		{
			get 
			{
				return GetString("AxisStatus_InMotion");
			}
		}

		public static string KeepAutoRecFilesTooltip
		{
			get 
			{
				return GetString("KeepAutoRecFilesTooltip");
			}
		}

		public static string FwIdentityView_ShowVersionReadmeTip
		{
			get 
			{
				return GetString("FwIdentityView_ShowVersionReadmeTip");
			}
		}

		public static string ExpertIdentTT
		{
			get 
			{
				return GetString("ExpertIdentTT");
			}
		}

		public static string PanelConfig_AxisActive
		{
			get 
			{
				return GetString("PanelConfig_AxisActive");
			}
		}

		public static string Decline
		{
			get 
			{
				return GetString("Decline");
			}
		}

		public static string ALS_AdvancedView_SmallerSteadyStateError_Help
		{
			get 
			{
				return GetString("ALS_AdvancedView_SmallerSteadyStateError_Help");
			}
		}

		public static string InitialVelocityTooltip
		{
			get 
			{
				return GetString("InitialVelocityTooltip");
			}
		}

		public static string ALS_ExpertView_SearchIntensityTooltip
		{
			get 
			{
				return GetString("ALS_ExpertView_SearchIntensityTooltip");
			}
		}

		public static string UseFFWTT
		{
			get 
			{
				return GetString("UseFFWTT");
			}
		}

		public static string ControllerCalculator_FailedCalculation
		{
			get 
			{
				return GetString("ControllerCalculator_FailedCalculation");
			}
		}

		public static string ParamsCtrl_MinimumValue
		{
			get 
			{
				return GetString("ParamsCtrl_MinimumValue");
			}
		}

		public static string HardCodedBlocksHelpTexts_ToBlockTooltip
		{
			get 
			{
				return GetString("HardCodedBlocksHelpTexts_ToBlockTooltip");
			}
		}

		public static string MaxValue
		{
			get 
			{
				return GetString("MaxValue");
			}
		}

		public static string TuneRunner_DownloadingParameters
		{
			get 
			{
				return GetString("TuneRunner_DownloadingParameters");
			}
		}

		public static string ALS_ViewModel_IncreaseControllerGain
		{
			get 
			{
				return GetString("ALS_ViewModel_IncreaseControllerGain");
			}
		}

		public static string LockControl_NA
		{
			get 
			{
				return GetString("LockControl_NA");
			}
		}

		public static string CurrentOpenLoop_MaxPosError
		{
			get 
			{
				return GetString("CurrentOpenLoop_MaxPosError");
			}
		}

		public static string ALS_BasicView_FastSearch
		{
			get 
			{
				return GetString("ALS_BasicView_FastSearch");
			}
		}

		public static string Text_ActivatedNow
		{
			get 
			{
				return GetString("Text_ActivatedNow");
			}
		}

		public static string PanelConfig_HomeFastVelocityTooltip
		{
			get 
			{
				return GetString("PanelConfig_HomeFastVelocityTooltip");
			}
		}

		public static string IdentAutomations_HarmonicQualityUpperThresholdTT
		{
			get 
			{
				return GetString("IdentAutomations_HarmonicQualityUpperThresholdTT");
			}
		}

		public static string SegVectorParams_JerkFormat
		{
			get 
			{
				// No formatting is applied here. The stored text is returned exactly as GetString
				// gives it, and any use of it as a pattern happens in the caller.
				return GetString("SegVectorParams_JerkFormat");
			}
		}

		public static string Error_UnknownIdentificationType
		{
			get 
			{
				return GetString("Error_UnknownIdentificationType");
			}
		}

		public static string SegVectorParams_SpeedPercentInputTip
		{
			get 
			{
				return GetString("SegVectorParams_SpeedPercentInputTip");
			}
		}

		public static string DOutMode_RLSActive
		{
			get 
			{
				return GetString("DOutMode_RLSActive");
			}
		}

		public static string PlantFileNotExistError
		{
			get 
			{
				return GetString("PlantFileNotExistError");
			}
		}

		public static string Tooltip_PerformLearn
		{
			get 
			{
				return GetString("Tooltip_PerformLearn");
			}
		}

		public static string MotorCurr_Tooltip_ShowingRef
		{
			get 
			{
				return GetString("MotorCurr_Tooltip_ShowingRef");
			}
		}

		public static string CompFilt_FromLessThanTo
		{
			get 
			{
				return GetString("CompFilt_FromLessThanTo");
			}
		}

		public static string FloatingTacho_Offset
		{
			get 
			{
				return GetString("FloatingTacho_Offset");
			}
		}

		public static string TextBlocksSettingsWnd_FontAlignment
		{
			get 
			{
				return GetString("TextBlocksSettingsWnd_FontAlignment");
			}
		}

		public static string ModelUseVM_MustIncludeGain
		{
			get 
			{
				return GetString("ModelUseVM_MustIncludeGain");
			}
		}

		public static string Status_ContentCleared
		{
			get 
			{
				return GetString("Status_ContentCleared");
			}
		}

		public static string Gearing_IndirectMode
		{
			get 
			{
				return GetString("Gearing_IndirectMode");
			}
		}

		public static string AdvancedOptions
		{
			get 
			{
				return GetString("AdvancedOptions");
			}
		}

		public static string FloatingDOut_RemoteUnitDisconnected
		{
			get 
			{
				return GetString("FloatingDOut_RemoteUnitDisconnected");
			}
		}

		public static string DCControl_AxesAre
		{
			get 
			{
				return GetString("DCControl_AxesAre");
			}
		}

		public static string NetworkAdapter_ConfigurationRequired
		{
			get 
			{
				return GetString("NetworkAdapter_ConfigurationRequired");
			}
		}

		public static string DynamicBrakeTT
		{
			get 
			{
				return GetString("DynamicBrakeTT");
			}
		}

		public static string ToBlockDialogWnd_Apply
		{
			get 
			{
				// ToBlockDialogWnd_Apply, FloatingAux_Apply and Apply read three different keys.
				// Even if their texts match in one language, each can be translated separately
				// because each property reads only its own entry.
				return GetString("ToBlockDialogWnd_Apply");
			}
		}

		public static string EventControl_EventCounterTT
		{
			get 
			{
				return GetString("EventControl_EventCounterTT");
			}
		}

		public static string DownloadingControlParameters
		{
			get 
			{
				return GetString("DownloadingControlParameters");
			}
		}

		public static string Tooltip_EditList
		{
			get 
			{
				return GetString("Tooltip_EditList");
			}
		}

		public static string EventControl_Using1And2And3
		{
			get 
			{
				return GetString("EventControl_Using1And2And3");
			}
		}

		public static string PerformanceMessage
		{
			get 
			{
				return GetString("PerformanceMessage");
			}
		}

		public static string VectorModel_ActiveAxisMustBeMember
		{
			get 
			{
				return GetString("VectorModel_ActiveAxisMustBeMember");
			}
		}

		public static string Failed_Loading
		{
			get 
			{
				return GetString("Failed_Loading");
			}
		}

		public static string BaseSystemType
		{
			get 
			{
				return GetString("BaseSystemType");
			}
		}

		public static string PanelConfig_TargetLockTime
		{
			get 
			{
				return GetString("PanelConfig_TargetLockTime");
			}
		}

		public static string EncDirNoEffect
		{
			get 
			{
				return GetString("EncDirNoEffect");
			}
		}

		public static string MicroAmp
		{
			get 
			{
				return GetString("MicroAmp");
			}
		}

		public static string AuxEncoderResolution
		{
			get 
			{
				return GetString("AuxEncoderResolution");
			}
		}

		public static string HelpWnd_AssignComplexCAN
		{
			get 
			{
				return GetString("HelpWnd_AssignComplexCAN");
			}
		}

		public static string Temperature_Sensor_NotSupported
		{
			get 
			{
				return GetString("Temperature_Sensor_NotSupported");
			}
		}

		public static string ALS_ViewModel_StartFrequencyZero
		{
			get 
			{
				return GetString("ALS_ViewModel_StartFrequencyZero");
			}
		}

		public static string AxisSetup_AxisTitle
		{
			get 
			{
				return GetString("AxisSetup_AxisTitle");
			}
		}

		public static string ClearAllCharts
		{
			get 
			{
				return GetString("ClearAllCharts");
			}
		}

		public static string HomingStep_AbsolutePTP
		{
			get 
			{
				return GetString("HomingStep_AbsolutePTP");
			}
		}

		public static string FwdTorqueLimit
		{
			get 
			{
				return GetString("FwdTorqueLimit");
			}
		}

		public static string Error_FailedMeasurement
		{
			get 
			{
				return GetString("Error_FailedMeasurement");
			}
		}

		public static string GetMotionsEndedState_FailedGettingAxisState
		{
			get 
			{
				return GetString("GetMotionsEndedState_FailedGettingAxisState");
			}
		}

		public static string Scheduling_ByPositionRange
		{
			get 
			{
				return GetString("Scheduling_ByPositionRange");
			}
		}

		public static string TorqueLimitationsMode
		{
			get 
			{
				return GetString("TorqueLimitationsMode");
			}
		}

		public static string Learn
		{
			get 
			{
				// Short keys such as "Learn" and longer ones that contain the same word, such as
				// Tooltip_PerformLearn, never collide, because the lookup uses the full literal
				// and not a part of it.
				return GetString("Learn");
			}
		}

		public static string PtpMotionView_NumberOfRepetitions
		{
			get 
			{
				return GetString("PtpMotionView_NumberOfRepetitions");
			}
		}

		public static string IDEStatuses_Continue
		{
			get 
			{
				return GetString("IDEStatuses_Continue");
			}
		}

		public static string TrigTypeInfoText_NotEqualTo
		{
			get 
			{
				return GetString("TrigTypeInfoText_NotEqualTo");
			}
		}

		public static string Operation_FullAutoTuneWithJRAT
		{
			get 
			{
				return GetString("Operation_FullAutoTuneWithJRAT");
			}
		}

		public static string TrajectoryRawData
		{
			get 
			{
				return GetString("TrajectoryRawData");
			}
		}

		public static string MessageHandler_Initializing
		{
			get 
			{
				return GetString("MessageHandler_Initializing");
			}
		}

		public static string FposView_InsideRLS
		{
			get 
			{
				return GetString("FposView_InsideRLS");
			}
		}

		public static string TaskCallError
		{
			get 
			{
				return GetString("TaskCallError");
			}
		}

		public static string DInMode_StopMotion
		{
			get 
			{
				return GetString("DInMode_StopMotion");
			}
		}

		public static string Tab_JoyVel
		{
			get 
			{
				return GetString("Tab_JoyVel");
			}
		}

		public static string FloatingAux_StopTT
		{
			get 
			{
				return GetString("FloatingAux_StopTT");
			}
		}

		public static string Info_CMBootFirmwareVersion
		{
			get 
			{
				return GetString("Info_CMBootFirmwareVersion");
			}
		}

		public static string SystemSetupNotSupported
		{
			get 
			{
				return GetString("SystemSetupNotSupported");
			}
		}

		public static string OperMode_HomingSpeedSwitch
		{
			get 
			{
				return GetString("OperMode_HomingSpeedSwitch");
			}
		}

		public static string DesignerToolUnavailable
		{
			get 
			{
				return GetString("DesignerToolUnavailable");
			}
		}

		public static string Resistance
		{
			get 
			{
				return GetString("Resistance");
			}
		}

		public static string RemoteUnit
		{
			get 
			{
				return GetString("RemoteUnit");
			}
		}

		public static string UserParamWaitValueToolTip
		{
			get 
			{
				return GetString("UserParamWaitValueToolTip");
			}
		}

		public static string MotorOffToolTip
		{
			get 
			{
				return GetString("MotorOffToolTip");
			}
		}

		public static string AuxPosStatusToolTip
		{
			get 
			{
				return GetString("AuxPosStatusToolTip");
			}
		}

		public static string InTarget
		{
			get 
			{
				// Each read calls GetString again, so two reads of InTarget can give different
				// text only if GetString returns something different between them. The property
				// itself keeps no copy.
				return GetString("InTarget");
			}
		}

		public static string DataLogger_Error_SyvaZoServerStart
		{
			get 
			{
				return GetString("DataLogger_Error_SyvaZoServerStart");
			}
		}

		public static string Ident_DiscardChanges
		{
			get 
			{
				return GetString("Ident_DiscardChanges");
			}
		}

		public static string BuiltInBlocksFactory_FunctionBlockAlreadyCreated
		{
			get 
			{
				return GetString("BuiltInBlocksFactory_FunctionBlockAlreadyCreated");
			}
		}

		public static string Error_AddIndexValue
		{
			get 
			{
				return GetString("Error_AddIndexValue");
			}
		}

		public static string IntegralDifference
		{
			get 
			{
				return GetString("IntegralDifference");
			}
		}

		public static string OpenLoop
		{
			get 
			{
				return GetString("OpenLoop");
			}
		}

		public static string Error_InvalidMotorResistance
		{
			get 
			{
				return GetString("Error_InvalidMotorResistance");
			}
		}

		public static string LogElapsedTimeTT
		{
			get 
			{
				// A new property added to this region should keep the same shape: a static
				// get-only property whose getter returns GetString with a literal equal to the
				// property name. That keeps the name-equals-key rule true for every member.
				return GetString("LogElapsedTimeTT");
			}
		}

		#endregion
		
		
	}
}
