/*
 * Exposes a fixed set of read-only static string properties, each of which forwards one literal
 * key to Local.GetString and returns whatever that call yields. The class is partial, so these
 * members join the other members of Local, including the GetString they call. No state is kept
 * here. Every read makes a fresh lookup call, no property has a setter, and no call order is
 * needed, so any property can be read at any time. In every entry the key literal matches the
 * property name character for character.
 */
using System.Resources;
using System.Runtime.CompilerServices;

namespace QualaTix
{
	public partial class Local
	{
		/// <summary>
		/// Every property in this class has the same shape: a static getter whose only statement
		/// calls GetString with one string literal and returns the result unchanged, with no
		/// formatting, trimming or fallback added.
		/// </summary>
		public static string LoadFromFileToControllerTip
		{
			// Only a get accessor exists, so assigning to this property is a compile error. The
			// returned text can differ between reads only if GetString returns something different
			// for the same key.
			get
			{
				// The key is a plain literal rather than nameof, so renaming the property leaves
				// the key as written. The lookup keeps using the old key, and the name and the key
				// simply stop matching.
				return Local.GetString("LoadFromFileToControllerTip");
			}
		}

		public static string ProjectExplorer_NoProject
		{
			get
			{
				// The underscore and the prefix before it are part of the literal. GetString
				// receives the whole string, so a key grouped under a prefix cannot be reached by
				// its suffix alone.
				return Local.GetString("ProjectExplorer_NoProject");
			}
		}

		public static string DownloadFirmware
		{
			get
			{
				return Local.GetString("DownloadFirmware");
			}
		}

		public static string ControllerFeatureNotSupported2
		{
			get
			{
				// The trailing 2 belongs to the key. Removing it would pass a different string to
				// GetString rather than select another variant of this text.
				return Local.GetString("ControllerFeatureNotSupported2");
			}
		}

		/// <summary>
		/// Looked up independently of Joystick_Vel_IndirectModeTip. The shared Joystick_Vel_ prefix
		/// links the two only by spelling, so changing the entry behind one leaves the other as it
		/// was.
		/// </summary>
		public static string Joystick_Vel_DirectMode
		{
			get
			{
				return Local.GetString("Joystick_Vel_DirectMode");
			}
		}

		public static string Tooltip_DistanceToTarget
		{
			get
			{
				// Keys that start with Tooltip_ and keys that end in ToolTip, Tip or TT all go
				// through the same call. Where the word sits changes nothing in this code beyond
				// the spelling of the key.
				return Local.GetString("Tooltip_DistanceToTarget");
			}
		}

		public static string Feedback_ErrMap_TableStructureModified
		{
			get
			{
				// A key may carry more than one underscore-separated part. Here both prefixes stay
				// in the literal, and the getter does not split or interpret them.
				return Local.GetString("Feedback_ErrMap_TableStructureModified");
			}
		}

		public static string RemoteSupportViewer
		{
			get
			{
				// Distinct key from RemoteSupport_Title and RemoteSupportDescription2. The three
				// differ in spelling, so they are three separate calls to GetString with separate
				// results.
				return Local.GetString("RemoteSupportViewer");
			}
		}

		public static string EventControl_LowResolution
		{
			get
			{
				return Local.GetString("EventControl_LowResolution");
			}
		}

		public static string Temperature_PwrTemp_STO2Error
		{
			get
			{
				// The digit inside this key is an ordinary character of the literal. Nothing here
				// treats it as a number or an index.
				return Local.GetString("Temperature_PwrTemp_STO2Error");
			}
		}

		public static string VectorMotion_VecSmooth
		{
			get
			{
				// The abbreviated parts are kept as written in both the name and the key. The
				// getter passes only the literal string and expands nothing.
				return Local.GetString("VectorMotion_VecSmooth");
			}
		}

		public static string RemoteFPGA_DownloadRemoteFPGA
		{
			get
			{
				return Local.GetString("RemoteFPGA_DownloadRemoteFPGA");
			}
		}

		public static string OperationOrder
		{
			get
			{
				// Nothing is cached: reading this property twice calls GetString twice. Code that
				// reads it repeatedly, for example in a loop, can store the result in a local
				// instead.
				return Local.GetString("OperationOrder");
			}
		}

		public static string Info_Information
		{
			get
			{
				return Local.GetString("Info_Information");
			}
		}

		public static string NumberOfTriggers
		{
			get
			{
				// The getter takes no arguments. Any value a caller wants shown next to this text
				// has to be combined with the returned string by the caller.
				return Local.GetString("NumberOfTriggers");
			}
		}

		public static string TrajectoryView_EditListTip
		{
			get
			{
				return Local.GetString("TrajectoryView_EditListTip");
			}
		}

		public static string Learn_AccelFactor
		{
			get
			{
				return Local.GetString("Learn_AccelFactor");
			}
		}

		public static string TestsSetup_Optional
		{
			get
			{
				return Local.GetString("TestsSetup_Optional");
			}
		}

		public static string ParametersReset_BackupErrors
		{
			get
			{
				return Local.GetString("ParametersReset_BackupErrors");
			}
		}

		public static string IllegalDynamicBoundsRangeError
		{
			get
			{
				return Local.GetString("IllegalDynamicBoundsRangeError");
			}
		}

		public static string SnapshotWnd_TakeSnapshotSpecifyName
		{
			get
			{
				return Local.GetString("SnapshotWnd_TakeSnapshotSpecifyName");
			}
		}

		public static string FailedError
		{
			get
			{
				// Separate entry from FailedInitialization. Each getter passes only its own
				// literal, so the two share no error text in this code.
				return Local.GetString("FailedError");
			}
		}

		public static string AutoConnectFirstTip
		{
			get
			{
				return Local.GetString("AutoConnectFirstTip");
			}
		}

		public static string Shortcut_AppendDuplicates
		{
			get
			{
				return Local.GetString("Shortcut_AppendDuplicates");
			}
		}

		public static string HidePanels
		{
			get
			{
				return Local.GetString("HidePanels");
			}
		}

		public static string FPGA_AGD1XX_Version
		{
			get
			{
				// The key is passed exactly as written, including its capitals and X characters.
				// This getter substitutes nothing for those characters before calling GetString.
				return Local.GetString("FPGA_AGD1XX_Version");
			}
		}

		public static string RemoteSupport_Title
		{
			get
			{
				return Local.GetString("RemoteSupport_Title");
			}
		}

		public static string TuneSetup_SinCosEncoderResolutionNotValidError
		{
			get
			{
				return Local.GetString("TuneSetup_SinCosEncoderResolutionNotValidError");
			}
		}

		public static string Status_Filtered
		{
			get
			{
				// Keys sharing the Status_ prefix, such as Status_PerformingIdentification and
				// Status_IdentificationResumed, are independent entries. The prefix groups them by
				// name only.
				return Local.GetString("Status_Filtered");
			}
		}

		public static string InCNCWaitFirstSegment
		{
			get
			{
				return Local.GetString("InCNCWaitFirstSegment");
			}
		}

		public static string RelativeDistanceToolTip
		{
			get
			{
				return Local.GetString("RelativeDistanceToolTip");
			}
		}

		public static string CiInfoLineMessage
		{
			get
			{
				return Local.GetString("CiInfoLineMessage");
			}
		}

		public static string Statuses_ActualJRAT
		{
			get
			{
				return Local.GetString("Statuses_ActualJRAT");
			}
		}

		public static string PanelConfig_DisplayFormat
		{
			get
			{
				return Local.GetString("PanelConfig_DisplayFormat");
			}
		}

		public static string BatchMergeToCSVTT
		{
			get
			{
				// The TT ending is part of the key. No alias links it to a ToolTip-style name, so
				// callers must read this exact property to get this entry.
				return Local.GetString("BatchMergeToCSVTT");
			}
		}

		public static string ScopeOperation
		{
			get
			{
				return Local.GetString("ScopeOperation");
			}
		}

		public static string ConstSpeed_ConstVelocityUPMode
		{
			get
			{
				return Local.GetString("ConstSpeed_ConstVelocityUPMode");
			}
		}

		public static string Tooltip_DisableFeature
		{
			get
			{
				return Local.GetString("Tooltip_DisableFeature");
			}
		}

		public static string PulseConfig_HoldToActivate
		{
			get
			{
				return Local.GetString("PulseConfig_HoldToActivate");
			}
		}

		public static string Error_CurrentCommandNotSupportedOpenLoop
		{
			get
			{
				// Distinct from Error_NotSupportedInOpenLoop near the end of the class. Both keys
				// are read on their own, so choosing between them is left to the caller.
				return Local.GetString("Error_CurrentCommandNotSupportedOpenLoop");
			}
		}

		public static string NoCommutToolTip
		{
			get
			{
				return Local.GetString("NoCommutToolTip");
			}
		}

		public static string Feedback_ErrMap_DataLengthMismatch
		{
			get
			{
				return Local.GetString("Feedback_ErrMap_DataLengthMismatch");
			}
		}

		public static string FailedInitialization
		{
			get
			{
				return Local.GetString("FailedInitialization");
			}
		}

		public static string Scope_Error_Connection
		{
			get
			{
				return Local.GetString("Scope_Error_Connection");
			}
		}

		public static string MaximalAllowedMotorTemp
		{
			get
			{
				return Local.GetString("MaximalAllowedMotorTemp");
			}
		}

		public static string ALS_ExpertView_Actual
		{
			get
			{
				return Local.GetString("ALS_ExpertView_Actual");
			}
		}

		public static string ConvertFromG_NonZeroG92Index
		{
			get
			{
				// Characters such as G92 are part of the key. This getter does not parse, validate
				// or compare any index.
				return Local.GetString("ConvertFromG_NonZeroG92Index");
			}
		}

		public static string ManageHelper_OlderVersionFilePrompt
		{
			get
			{
				return Local.GetString("ManageHelper_OlderVersionFilePrompt");
			}
		}

		public static string Time
		{
			get
			{
				// Even the shortest keys are passed as full literals. Time5Sec is a separate key,
				// not Time with a suffix added by this code.
				return Local.GetString("Time");
			}
		}

		public static string DataRecVectorView_Offset
		{
			get
			{
				return Local.GetString("DataRecVectorView_Offset");
			}
		}

		public static string Ident_RemoteUnitDisconnected
		{
			get
			{
				return Local.GetString("Ident_RemoteUnitDisconnected");
			}
		}

		public static string RepeatedMotion_GoToDesign
		{
			get
			{
				return Local.GetString("RepeatedMotion_GoToDesign");
			}
		}

		public static string OperMode_ModeOfOperation
		{
			get
			{
				return Local.GetString("OperMode_ModeOfOperation");
			}
		}

		public static string Performance
		{
			get
			{
				return Local.GetString("Performance");
			}
		}

		public static string SplineBufferView_CycleTip
		{
			get
			{
				return Local.GetString("SplineBufferView_CycleTip");
			}
		}

		public static string ParametersCopy_PerformCalcFilters
		{
			get
			{
				// Separate key from CalcFilters. The shared word does not make them share an
				// entry, so each can return different text.
				return Local.GetString("ParametersCopy_PerformCalcFilters");
			}
		}

		public static string ALS_TuneQualityReport_ClosedLoopShape
		{
			get
			{
				return Local.GetString("ALS_TuneQualityReport_ClosedLoopShape");
			}
		}

		public static string ConvertFromG_NonZeroExtruderParameters
		{
			get
			{
				return Local.GetString("ConvertFromG_NonZeroExtruderParameters");
			}
		}

		public static string IdentDataTemplates_FuncInfo
		{
			get
			{
				return Local.GetString("IdentDataTemplates_FuncInfo");
			}
		}

		public static string AutoPhasing_MinStepMotion
		{
			get
			{
				return Local.GetString("AutoPhasing_MinStepMotion");
			}
		}

		public static string NewTestDlg_Title
		{
			get
			{
				return Local.GetString("NewTestDlg_Title");
			}
		}

		public static string DeactivateAtTT
		{
			get
			{
				return Local.GetString("DeactivateAtTT");
			}
		}

		public static string Tools_User_CancelAll
		{
			get
			{
				return Local.GetString("Tools_User_CancelAll");
			}
		}

		public static string Menu_MoveStepDown
		{
			get
			{
				return Local.GetString("Menu_MoveStepDown");
			}
		}

		public static string DesignIdentHelper_DualPlantNote
		{
			get
			{
				return Local.GetString("DesignIdentHelper_DualPlantNote");
			}
		}

		public static string PageNameControllerAmplifier
		{
			get
			{
				return Local.GetString("PageNameControllerAmplifier");
			}
		}

		public static string InputDataLengthExceeds
		{
			get
			{
				return Local.GetString("InputDataLengthExceeds");
			}
		}

		public static string FLS
		{
			get
			{
				// The result is exactly what GetString gives for the literal FLS. This getter adds
				// nothing to it.
				return Local.GetString("FLS");
			}
		}

		public static string BulkMsgExt_DynamicDefaultValueNotAvailable
		{
			get
			{
				return Local.GetString("BulkMsgExt_DynamicDefaultValueNotAvailable");
			}
		}

		public static string LinesPerRevolution
		{
			get
			{
				return Local.GetString("LinesPerRevolution");
			}
		}

		public static string DOutMode_InTarget
		{
			get
			{
				return Local.GetString("DOutMode_InTarget");
			}
		}

		public static string Degrees
		{
			get
			{
				// Returned as a string only. This getter does no numeric work of any kind.
				return Local.GetString("Degrees");
			}
		}

		public static string Manage_Arrays_DownloadToOtherAxis
		{
			get
			{
				return Local.GetString("Manage_Arrays_DownloadToOtherAxis");
			}
		}

		public static string EncodersRangeView_NegateTable
		{
			get
			{
				return Local.GetString("EncodersRangeView_NegateTable");
			}
		}

		public static string IdeControl_FileModifiedNeedCompilation
		{
			get
			{
				return Local.GetString("IdeControl_FileModifiedNeedCompilation");
			}
		}

		public static string PhaseCalibrationToolTip
		{
			get
			{
				return Local.GetString("PhaseCalibrationToolTip");
			}
		}

		public static string Info_EthernetActual
		{
			get
			{
				return Local.GetString("Info_EthernetActual");
			}
		}

		public static string DiagramSettingsWindow_DCCCompilationOutputDirectory
		{
			get
			{
				// Long keys are handled the same way as short ones. Whatever the key's length, the
				// getter makes one call and returns its result.
				return Local.GetString("DiagramSettingsWindow_DCCCompilationOutputDirectory");
			}
		}

		public static string CncView_SpeedFactorToolTip
		{
			get
			{
				return Local.GetString("CncView_SpeedFactorToolTip");
			}
		}

		public static string FastIdentSetupV_FreqRangeToTT
		{
			get
			{
				return Local.GetString("FastIdentSetupV_FreqRangeToTT");
			}
		}

		public static string DesignMain_InvalidDoubleFormat
		{
			get
			{
				return Local.GetString("DesignMain_InvalidDoubleFormat");
			}
		}

		public static string Tab_GantryATuningStrLinearTuning
		{
			get
			{
				return Local.GetString("Tab_GantryATuningStrLinearTuning");
			}
		}

		public static string EventControl_SingleEvent
		{
			get
			{
				return Local.GetString("EventControl_SingleEvent");
			}
		}

		public static string DilationFactorTT
		{
			get
			{
				return Local.GetString("DilationFactorTT");
			}
		}

		public static string FailedQueryingEthernetAdapters
		{
			get
			{
				return Local.GetString("FailedQueryingEthernetAdapters");
			}
		}

		public static string AuxAmp0ToolTip
		{
			get
			{
				return Local.GetString("AuxAmp0ToolTip");
			}
		}

		public static string SlowApproach_DirectionToolTip
		{
			get
			{
				return Local.GetString("SlowApproach_DirectionToolTip");
			}
		}

		public static string Time5Sec
		{
			get
			{
				// The digit and Sec are characters of the key. This getter does no timing and
				// computes no duration from them.
				return Local.GetString("Time5Sec");
			}
		}

		public static string ModelUseV_ReadFromController
		{
			get
			{
				return Local.GetString("ModelUseV_ReadFromController");
			}
		}

		public static string BlocksLibraryHeader_InvalidLibraryFileFormat
		{
			get
			{
				return Local.GetString("BlocksLibraryHeader_InvalidLibraryFileFormat");
			}
		}

		public static string DualLoopFactToolTip2
		{
			get
			{
				// Numbered keys such as this one, Enable2 and StallRecalibrationNote3 must keep
				// their digits, because each digit is part of the string GetString receives.
				return Local.GetString("DualLoopFactToolTip2");
			}
		}

		public static string PrintVersionsInstructions
		{
			get
			{
				return Local.GetString("PrintVersionsInstructions");
			}
		}

		public static string CNC_LinearSegmentDescription
		{
			get
			{
				return Local.GetString("CNC_LinearSegmentDescription");
			}
		}

		public static string Status_PerformingIdentification
		{
			get
			{
				return Local.GetString("Status_PerformingIdentification");
			}
		}

		public static string Enable2
		{
			get
			{
				return Local.GetString("Enable2");
			}
		}

		public static string Error_FailedReadingParametersFile
		{
			get
			{
				return Local.GetString("Error_FailedReadingParametersFile");
			}
		}

		public static string DCControl_Redo
		{
			get
			{
				return Local.GetString("DCControl_Redo");
			}
		}

		public static string DesignMain_CombosHelpContent
		{
			get
			{
				return Local.GetString("DesignMain_CombosHelpContent");
			}
		}

		public static string Status_IdentificationResumed
		{
			get
			{
				return Local.GetString("Status_IdentificationResumed");
			}
		}

		public static string ForceTableChart
		{
			get
			{
				return Local.GetString("ForceTableChart");
			}
		}

		public static string PreconfiguredTable
		{
			get
			{
				return Local.GetString("PreconfiguredTable");
			}
		}

		public static string MotorTypeLinearDCBrushless
		{
			get
			{
				return Local.GetString("MotorTypeLinearDCBrushless");
			}
		}

		public static string AddShortcutTT
		{
			get
			{
				return Local.GetString("AddShortcutTT");
			}
		}

		public static string CiInfo_Status_Simulation
		{
			get
			{
				return Local.GetString("CiInfo_Status_Simulation");
			}
		}

		public static string FposView_InCycleInterpolationTip
		{
			get
			{
				return Local.GetString("FposView_InCycleInterpolationTip");
			}
		}

		public static string TurnMotorOff
		{
			get
			{
				// Reading this property only fetches text. It sends no command and has no effect
				// on any motor or device.
				return Local.GetString("TurnMotorOff");
			}
		}

		public static string TriggerDataV_DurationParameters
		{
			get
			{
				return Local.GetString("TriggerDataV_DurationParameters");
			}
		}

		public static string PropertiesBlockDialogWindow_DownSamplingOne
		{
			get
			{
				return Local.GetString("PropertiesBlockDialogWindow_DownSamplingOne");
			}
		}

		public static string CountsPerUserUnits
		{
			get
			{
				return Local.GetString("CountsPerUserUnits");
			}
		}

		public static string AddNewSegmentBeforeThis
		{
			get
			{
				return Local.GetString("AddNewSegmentBeforeThis");
			}
		}

		public static string Joystick_Vel_IndirectModeTip
		{
			get
			{
				return Local.GetString("Joystick_Vel_IndirectModeTip");
			}
		}

		public static string MainFault
		{
			get
			{
				return Local.GetString("MainFault");
			}
		}

		public static string ZeroSignalLength0
		{
			get
			{
				// The trailing 0 belongs to the key. In this getter it is only a character of the
				// literal, passed on unchanged, not a default value or an index.
				return Local.GetString("ZeroSignalLength0");
			}
		}

		public static string NetworkAdapter_SubnetMask
		{
			get
			{
				return Local.GetString("NetworkAdapter_SubnetMask");
			}
		}

		public static string DCControl_SchemeExecTimeTooltip
		{
			get
			{
				return Local.GetString("DCControl_SchemeExecTimeTooltip");
			}
		}

		public static string CalcFilters
		{
			get
			{
				return Local.GetString("CalcFilters");
			}
		}

		public static string DataGatherRefreshRate
		{
			get
			{
				return Local.GetString("DataGatherRefreshRate");
			}
		}

		public static string InvalidGantryFdbkSrc
		{
			get
			{
				return Local.GetString("InvalidGantryFdbkSrc");
			}
		}

		public static string ParametersCopy_TargetAxes
		{
			get
			{
				return Local.GetString("ParametersCopy_TargetAxes");
			}
		}

		public static string CurrentTuning_Note
		{
			get
			{
				return Local.GetString("CurrentTuning_Note");
			}
		}

		public static string mA
		{
			get
			{
				// The literal keeps its lowercase and uppercase letters exactly as written.
				// Changing their case would hand GetString a different string.
				return Local.GetString("mA");
			}
		}

		public static string PanelConfig_InvertMotorDirection
		{
			get
			{
				return Local.GetString("PanelConfig_InvertMotorDirection");
			}
		}

		public static string AxisStatuses_MotionStatus
		{
			get
			{
				return Local.GetString("AxisStatuses_MotionStatus");
			}
		}

		public static string InputLogic
		{
			get
			{
				return Local.GetString("InputLogic");
			}
		}

		public static string Text_MultiComplete
		{
			get
			{
				return Local.GetString("Text_MultiComplete");
			}
		}

		public static string PtpMotionView_FailuresThreshold
		{
			get
			{
				// No threshold is stored or compared here. The getter only returns the text for
				// this key.
				return Local.GetString("PtpMotionView_FailuresThreshold");
			}
		}

		public static string Action_PerformLearn
		{
			get
			{
				return Local.GetString("Action_PerformLearn");
			}
		}

		public static string Scheduling_ByPositionRangeInterpolated
		{
			get
			{
				// Scheduling_ keys, including this one and the ByVelocityRange and
				// ByTemperatureRange entries, are unrelated lookups that share a prefix. Nothing
				// here orders, groups or selects among them.
				return Local.GetString("Scheduling_ByPositionRangeInterpolated");
			}
		}

		public static string GetAutomationData_HighFrequency
		{
			get
			{
				return Local.GetString("GetAutomationData_HighFrequency");
			}
		}

		public static string DualLoopTachoAnalog1
		{
			get
			{
				return Local.GetString("DualLoopTachoAnalog1");
			}
		}

		public static string BatchConverter_SelectFiles
		{
			get
			{
				return Local.GetString("BatchConverter_SelectFiles");
			}
		}

		public static string AnalogOutputs
		{
			get
			{
				return Local.GetString("AnalogOutputs");
			}
		}

		public static string MessageHandler_Impossible
		{
			get
			{
				return Local.GetString("MessageHandler_Impossible");
			}
		}

		public static string DesignMain_TuningQualityOverall
		{
			get
			{
				return Local.GetString("DesignMain_TuningQualityOverall");
			}
		}

		public static string Temperature_NotApplicable
		{
			get
			{
				return Local.GetString("Temperature_NotApplicable");
			}
		}

		public static string ModeSwitching_GoToForceMode
		{
			get
			{
				return Local.GetString("ModeSwitching_GoToForceMode");
			}
		}

		public static string HelpWnd_PartialParameter
		{
			get
			{
				return Local.GetString("HelpWnd_PartialParameter");
			}
		}

		public static string CommandShowHelp_TuningQualityEstimation
		{
			get
			{
				return Local.GetString("CommandShowHelp_TuningQualityEstimation");
			}
		}

		public static string EstimationOnly_Label
		{
			get
			{
				return Local.GetString("EstimationOnly_Label");
			}
		}

		public static string AvoidVectorControl
		{
			get
			{
				// Distinct from AlgName_AvoidVectorControl. The two keys differ by the AlgName_
				// prefix and are looked up separately, so they can return different text.
				return Local.GetString("AvoidVectorControl");
			}
		}

		public static string ProcessParams_InvalidMAPContentInvalidAddress
		{
			get
			{
				return Local.GetString("ProcessParams_InvalidMAPContentInvalidAddress");
			}
		}

		public static string BadTacho
		{
			get
			{
				return Local.GetString("BadTacho");
			}
		}

		public static string PortBlockDialogWnd_ShowOutputValues
		{
			get
			{
				return Local.GetString("PortBlockDialogWnd_ShowOutputValues");
			}
		}

		public static string Scheduling_ByTemperatureRange
		{
			get
			{
				// Separate from Description_ByTemperatureRange. Both are one-call lookups, and
				// nothing here ties this label to that description.
				return Local.GetString("Scheduling_ByTemperatureRange");
			}
		}

		public static string RemoteSupportDescription2
		{
			get
			{
				return Local.GetString("RemoteSupportDescription2");
			}
		}

		public static string RunSequence_RunningSequence
		{
			get
			{
				return Local.GetString("RunSequence_RunningSequence");
			}
		}

		public static string CncView_IsDataValid_NoMemberAxesDefined
		{
			get
			{
				return Local.GetString("CncView_IsDataValid_NoMemberAxesDefined");
			}
		}

		public static string CNC_ArcMotionDescription
		{
			get
			{
				return Local.GetString("CNC_ArcMotionDescription");
			}
		}

		public static string AlgName_AvoidVectorControl
		{
			get
			{
				return Local.GetString("AlgName_AvoidVectorControl");
			}
		}

		public static string StallRecalibrationNote3
		{
			get
			{
				return Local.GetString("StallRecalibrationNote3");
			}
		}

		public static string Tooltip_UnresolvedStatusCode
		{
			get
			{
				return Local.GetString("Tooltip_UnresolvedStatusCode");
			}
		}

		public static string Medium15Hz
		{
			get
			{
				// The number in the key is literal text. This getter sets no frequency and passes
				// the key unchanged.
				return Local.GetString("Medium15Hz");
			}
		}

		public static string OverallSystem
		{
			get
			{
				return Local.GetString("OverallSystem");
			}
		}

		public static string GantryMain_LinearPosition
		{
			get
			{
				return Local.GetString("GantryMain_LinearPosition");
			}
		}

		public static string ApplyWizardParameters
		{
			get
			{
				return Local.GetString("ApplyWizardParameters");
			}
		}

		public static string ModeHighTooltip
		{
			get
			{
				return Local.GetString("ModeHighTooltip");
			}
		}

		public static string ForceConstant
		{
			get
			{
				return Local.GetString("ForceConstant");
			}
		}

		public static string DefaultEncoderUsageInfo
		{
			get
			{
				return Local.GetString("DefaultEncoderUsageInfo");
			}
		}

		public static string UnsupportedGearType
		{
			get
			{
				return Local.GetString("UnsupportedGearType");
			}
		}

		public static string SchedulingMain_ControlFilterSchedulingModeToolTip
		{
			get
			{
				return Local.GetString("SchedulingMain_ControlFilterSchedulingModeToolTip");
			}
		}

		public static string StartCalibrationTT
		{
			get
			{
				return Local.GetString("StartCalibrationTT");
			}
		}

		public static string NormalBlockBaseWnd_OffsetToolTip
		{
			get
			{
				return Local.GetString("NormalBlockBaseWnd_OffsetToolTip");
			}
		}

		public static string AlgName_AutomaticGain
		{
			get
			{
				return Local.GetString("AlgName_AutomaticGain");
			}
		}

		public static string FeatureOff
		{
			get
			{
				return Local.GetString("FeatureOff");
			}
		}

		public static string GraphicViewerControl_FailedGeneratingFileName
		{
			get
			{
				return Local.GetString("GraphicViewerControl_FailedGeneratingFileName");
			}
		}

		public static string ALS_MoreLessButtonControl_MoreTooltip
		{
			get
			{
				return Local.GetString("ALS_MoreLessButtonControl_MoreTooltip");
			}
		}

		public static string TriggerType_OutOfRange
		{
			get
			{
				// The getter does no range check. It returns the text for this key whenever it is
				// read, and the caller decides when to read it.
				return Local.GetString("TriggerType_OutOfRange");
			}
		}

		public static string InputFactorNumeratorTT
		{
			get
			{
				return Local.GetString("InputFactorNumeratorTT");
			}
		}

		public static string AddLowPass2OrderFilter
		{
			get
			{
				return Local.GetString("AddLowPass2OrderFilter");
			}
		}

		public static string Missing
		{
			get
			{
				// Reading this property returns the entry keyed Missing. Here it is an ordinary
				// key, not a fallback that any getter uses for other keys.
				return Local.GetString("Missing");
			}
		}

		public static string CNC_ConversionErrors
		{
			get
			{
				return Local.GetString("CNC_ConversionErrors");
			}
		}

		public static string FrequencyAnalysis
		{
			get
			{
				return Local.GetString("FrequencyAnalysis");
			}
		}

		public static string HomingControl_PerformHomingTT
		{
			get
			{
				return Local.GetString("HomingControl_PerformHomingTT");
			}
		}

		public static string ForceTuning_OperationModeToolTip
		{
			get
			{
				return Local.GetString("ForceTuning_OperationModeToolTip");
			}
		}

		public static string TimeResponsePrefV_ConsiderEncoderQuantization
		{
			get
			{
				return Local.GetString("TimeResponsePrefV_ConsiderEncoderQuantization");
			}
		}

		public static string TriggerValue
		{
			get
			{
				return Local.GetString("TriggerValue");
			}
		}

		public static string TableBeginIndex
		{
			get
			{
				// Whatever value GetString returns for this key, null included, is passed straight
				// back. The getter has no null check and no default.
				return Local.GetString("TableBeginIndex");
			}
		}

		public static string DCControl_ExcludingBlocks
		{
			get
			{
				return Local.GetString("DCControl_ExcludingBlocks");
			}
		}

		public static string ControllerSubnetMask
		{
			get
			{
				return Local.GetString("ControllerSubnetMask");
			}
		}

		public static string Disconnected
		{
			get
			{
				// Reading this text does not query any connection state. The getter performs only
				// the lookup.
				return Local.GetString("Disconnected");
			}
		}

		public static string SaveDesignFile
		{
			get
			{
				return Local.GetString("SaveDesignFile");
			}
		}

		public static string Error_FwInfoMismatch
		{
			get
			{
				return Local.GetString("Error_FwInfoMismatch");
			}
		}

		public static string Error_MeasureSupportedForBrush
		{
			get
			{
				return Local.GetString("Error_MeasureSupportedForBrush");
			}
		}

		public static string ErrMapOnStep_ErrorMappingOnOffRamp
		{
			get
			{
				return Local.GetString("ErrMapOnStep_ErrorMappingOnOffRamp");
			}
		}

		public static string Title_StatusHandler
		{
			get
			{
				return Local.GetString("Title_StatusHandler");
			}
		}

		public static string SelectPlantsToImport
		{
			get
			{
				return Local.GetString("SelectPlantsToImport");
			}
		}

		public static string DInMode_AddVelocityFilter
		{
			get
			{
				return Local.GetString("DInMode_AddVelocityFilter");
			}
		}

		public static string FineOptimize
		{
			get
			{
				return Local.GetString("FineOptimize");
			}
		}

		public static string LoadPreviousRangeTT
		{
			get
			{
				return Local.GetString("LoadPreviousRangeTT");
			}
		}

		public static string CurrentOpenLoop_ApplyCurrentOLCommand
		{
			get
			{
				return Local.GetString("CurrentOpenLoop_ApplyCurrentOLCommand");
			}
		}

		public static string EventControl_NextEventPosition
		{
			get
			{
				return Local.GetString("EventControl_NextEventPosition");
			}
		}

		public static string MotionView_DuringDecel
		{
			get
			{
				return Local.GetString("MotionView_DuringDecel");
			}
		}

		public static string FastIdent_PreviousRunNotFinalized
		{
			get
			{
				return Local.GetString("FastIdent_PreviousRunNotFinalized");
			}
		}

		public static string Spring_MeasureCycleFailed
		{
			get
			{
				return Local.GetString("Spring_MeasureCycleFailed");
			}
		}

		public static string Chart_Positions
		{
			get
			{
				return Local.GetString("Chart_Positions");
			}
		}

		public static string NetworkAdapter_NoIP
		{
			get
			{
				return Local.GetString("NetworkAdapter_NoIP");
			}
		}

		public static string DCStatuses_Tune
		{
			get
			{
				return Local.GetString("DCStatuses_Tune");
			}
		}

		public static string WatchWindow_ModifyingNotSupported
		{
			get
			{
				return Local.GetString("WatchWindow_ModifyingNotSupported");
			}
		}

		public static string DataLogger_Warning_LoggingRunning
		{
			get
			{
				return Local.GetString("DataLogger_Warning_LoggingRunning");
			}
		}

		public static string AxisMember_CheckBoxTip
		{
			get
			{
				return Local.GetString("AxisMember_CheckBoxTip");
			}
		}

		public static string IllegalCurrentValues
		{
			get
			{
				return Local.GetString("IllegalCurrentValues");
			}
		}

		public static string LockControl_NotIncTTL
		{
			get
			{
				return Local.GetString("LockControl_NotIncTTL");
			}
		}

		public static string GantrySchedParams_ScaledBy1E6
		{
			get
			{
				// The digits and letters in this key are plain characters. No scaling is applied
				// to anything by this getter.
				return Local.GetString("GantrySchedParams_ScaledBy1E6");
			}
		}

		public static string DualLoopFeatureMode
		{
			get
			{
				return Local.GetString("DualLoopFeatureMode");
			}
		}

		public static string Spring_NonLinearBehavior
		{
			get
			{
				return Local.GetString("Spring_NonLinearBehavior");
			}
		}

		public static string UPM_PlantStatus
		{
			get
			{
				return Local.GetString("UPM_PlantStatus");
			}
		}

		public static string Chart_PositionError
		{
			get
			{
				return Local.GetString("Chart_PositionError");
			}
		}

		public static string HomingStep_HardStopByHighError
		{
			get
			{
				return Local.GetString("HomingStep_HardStopByHighError");
			}
		}

		public static string ConvertG_ToXML_G90NotSupported
		{
			get
			{
				// Spelled ConvertG_ rather than the ConvertFromG_ prefix used by other keys. Both
				// spellings are passed as written, so each entry must be read through its own
				// property.
				return Local.GetString("ConvertG_ToXML_G90NotSupported");
			}
		}

		public static string PowerSupplyThreePhase
		{
			get
			{
				return Local.GetString("PowerSupplyThreePhase");
			}
		}

		public static string DiagramSettingsWindow_ShowGrid
		{
			get
			{
				return Local.GetString("DiagramSettingsWindow_ShowGrid");
			}
		}

		public static string SuggestCommandTT
		{
			get
			{
				return Local.GetString("SuggestCommandTT");
			}
		}

		public static string MoveParamsLabels_SetTarget1Tip
		{
			get
			{
				return Local.GetString("MoveParamsLabels_SetTarget1Tip");
			}
		}

		public static string InvertDirectionOfReferenceTT
		{
			get
			{
				return Local.GetString("InvertDirectionOfReferenceTT");
			}
		}

		public static string ConvertFromG_MaxFeedRate
		{
			get
			{
				return Local.GetString("ConvertFromG_MaxFeedRate");
			}
		}

		public static string ToBlockDialogWnd_Color
		{
			get
			{
				return Local.GetString("ToBlockDialogWnd_Color");
			}
		}

		public static string AutoPhasing_DisabledNotice
		{
			get
			{
				return Local.GetString("AutoPhasing_DisabledNotice");
			}
		}

		public static string ALS_TuneQualityReport_VeryGood
		{
			get
			{
				return Local.GetString("ALS_TuneQualityReport_VeryGood");
			}
		}

		public static string DInMode_AbortMotion
		{
			get
			{
				return Local.GetString("DInMode_AbortMotion");
			}
		}

		public static string AsReflectedToMotorAxis
		{
			get
			{
				return Local.GetString("AsReflectedToMotorAxis");
			}
		}

		public static string ALS_PM_GM_CLPG_Deg
		{
			get
			{
				// The key has several underscore-separated parts, all kept in the literal. The
				// getter neither splits the key nor reads meaning from its parts.
				return Local.GetString("ALS_PM_GM_CLPG_Deg");
			}
		}

		public static string PanicModeDescription1
		{
			get
			{
				return Local.GetString("PanicModeDescription1");
			}
		}

		public static string TriggersConfiguration
		{
			get
			{
				return Local.GetString("TriggersConfiguration");
			}
		}

		public static string ConvertFromG_Resolution
		{
			get
			{
				return Local.GetString("ConvertFromG_Resolution");
			}
		}

		public static string CncView_SpeedOnlyFactor
		{
			get
			{
				return Local.GetString("CncView_SpeedOnlyFactor");
			}
		}

		public static string FilterName_LPF2
		{
			get
			{
				return Local.GetString("FilterName_LPF2");
			}
		}

		public static string NavigateTo
		{
			get
			{
				return Local.GetString("NavigateTo");
			}
		}

		public static string Description_ByTemperatureRange
		{
			get
			{
				return Local.GetString("Description_ByTemperatureRange");
			}
		}

		public static string Temperature_BoardTemp_Description
		{
			get
			{
				return Local.GetString("Temperature_BoardTemp_Description");
			}
		}

		public static string CNC_InvalidFileVersion
		{
			get
			{
				return Local.GetString("CNC_InvalidFileVersion");
			}
		}

		public static string FailedCalculatingImprovements
		{
			get
			{
				return Local.GetString("FailedCalculatingImprovements");
			}
		}

		public static string Encoder_Tooltip1
		{
			get
			{
				return Local.GetString("Encoder_Tooltip1");
			}
		}

		public static string PosGainToolTip
		{
			get
			{
				return Local.GetString("PosGainToolTip");
			}
		}

		public static string DesignMain_FileTypeMismatch
		{
			get
			{
				return Local.GetString("DesignMain_FileTypeMismatch");
			}
		}

		public static string HistoryWindowView_MarkAllAsRead
		{
			get
			{
				// Reading the property changes no state. It marks nothing itself and only returns
				// looked-up text.
				return Local.GetString("HistoryWindowView_MarkAllAsRead");
			}
		}

		public static string GantryParams_GantryOff
		{
			get
			{
				return Local.GetString("GantryParams_GantryOff");
			}
		}

		public static string DesignMain_InvalidSamplingRate
		{
			get
			{
				return Local.GetString("DesignMain_InvalidSamplingRate");
			}
		}

		public static string LogElapsedTime
		{
			get
			{
				return Local.GetString("LogElapsedTime");
			}
		}

		public static string DCCtoC_Block_UnresolvedControllerParameter
		{
			get
			{
				return Local.GetString("DCCtoC_Block_UnresolvedControllerParameter");
			}
		}

		public static string Error_InvalidAdjustedAngles
		{
			get
			{
				return Local.GetString("Error_InvalidAdjustedAngles");
			}
		}

		public static string Config_OperationMode_ModeNotSupported
		{
			get
			{
				return Local.GetString("Config_OperationMode_ModeNotSupported");
			}
		}

		public static string MotionView_AccelFactor
		{
			get
			{
				return Local.GetString("MotionView_AccelFactor");
			}
		}

		public static string TestsSetup_StartLocation
		{
			get
			{
				return Local.GetString("TestsSetup_StartLocation");
			}
		}

		public static string AutoTuneLPF2Factor
		{
			get
			{
				return Local.GetString("AutoTuneLPF2Factor");
			}
		}

		public static string XmlFileHandler_NoTableData
		{
			get
			{
				return Local.GetString("XmlFileHandler_NoTableData");
			}
		}

		public static string Gearing_PulseDirectionInputFilterFactor
		{
			get
			{
				return Local.GetString("Gearing_PulseDirectionInputFilterFactor");
			}
		}

		public static string PanelConfig_MotorOffTooltip
		{
			get
			{
				// The explicit Local. qualifier calls the same static GetString that an
				// unqualified call inside this class would reach.
				return Local.GetString("PanelConfig_MotorOffTooltip");
			}
		}

		public static string Tab_CompFilter
		{
			get
			{
				return Local.GetString("Tab_CompFilter");
			}
		}

		public static string JerkHandler_Tooltip_Acc
		{
			get
			{
				return Local.GetString("JerkHandler_Tooltip_Acc");
			}
		}

		public static string FailedReadingAxisMotorOn
		{
			get
			{
				return Local.GetString("FailedReadingAxisMotorOn");
			}
		}

		public static string ConfigFeedbackTamagawa_OnlyDefault
		{
			get
			{
				return Local.GetString("ConfigFeedbackTamagawa_OnlyDefault");
			}
		}

		public static string ManageFPGA_Error_DownloadFPGA
		{
			get
			{
				return Local.GetString("ManageFPGA_Error_DownloadFPGA");
			}
		}

		public static string SegAssignPositions_PositionLabel
		{
			get
			{
				return Local.GetString("SegAssignPositions_PositionLabel");
			}
		}

		public static string SystemPhysicalPropertiesTitle
		{
			get
			{
				return Local.GetString("SystemPhysicalPropertiesTitle");
			}
		}

		public static string Error_NotSupportedInOpenLoop
		{
			get
			{
				// Close in spelling to Error_CurrentCommandNotSupportedOpenLoop but a separate
				// key. Neither getter falls back to the other.
				return Local.GetString("Error_NotSupportedInOpenLoop");
			}
		}

		public static string IndexesIntoRecData
		{
			get
			{
				return Local.GetString("IndexesIntoRecData");
			}
		}

		public static string Forward
		{
			get
			{
				return Local.GetString("Forward");
			}
		}

		public static string HallsWarnText
		{
			get
			{
				return Local.GetString("HallsWarnText");
			}
		}

		public static string AutoPhasing_RefreshAbsEncToolTip
		{
			get
			{
				return Local.GetString("AutoPhasing_RefreshAbsEncToolTip");
			}
		}

		public static string UsePDInputsTT
		{
			get
			{
				return Local.GetString("UsePDInputsTT");
			}
		}

		public static string AxisStatuses_SimHomTrkText
		{
			get
			{
				return Local.GetString("AxisStatuses_SimHomTrkText");
			}
		}

		public static string Scheduling_ByVelocityRange
		{
			get
			{
				// Like the other Scheduling_ entries, this is its own key and its own GetString
				// call. Editing the text behind it leaves the position and temperature variants
				// untouched.
				return Local.GetString("Scheduling_ByVelocityRange");
			}
		}

		public static string DCControl_DownloadCanceled
		{
			get
			{
				return Local.GetString("DCControl_DownloadCanceled");
			}
		}

		public static string ForceFFW
		{
			get
			{
				return Local.GetString("ForceFFW");
			}
		}

		public static string ContactForSupport
		{
			get
			{
				return Local.GetString("ContactForSupport");
			}
		}

		public static string FailedLocatingXAxis
		{
			get
			{
				// Like every getter above it, this one's only work is a single GetString call.
				// Adding a new entry means repeating this shape with a property name and a
				// matching new literal.
				return Local.GetString("FailedLocatingXAxis");
			}
		}
	}
}
