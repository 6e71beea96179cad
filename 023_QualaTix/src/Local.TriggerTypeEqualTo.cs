/*
 * Exposes each user-interface text as a read-only static string property of Local that passes a
 * fixed key to GetString and returns whatever that call yields. No property has a backing field,
 * so the properties share no state and need no call order. Every read makes a new GetString call,
 * and two reads can differ if what GetString returns changes between them. The string literal, not
 * the property name, decides which resource entry is read, so the two must be edited together to
 * keep them matching as they do throughout.
 */
using System.Resources;

namespace QualaTix
{
    public partial class Local
    {

        /// <summary>
        /// There is no setter, so a caller cannot replace the text. The getter adds nothing to the
        /// result of GetString and passes even a null result straight through.
        /// </summary>
        public static string TriggerTypeEqualTo
        {
            get
            {
                return GetString("TriggerTypeEqualTo");
            }
        }


        /// <summary>
        /// The digit is part of the key literal and no index is computed. Texts for other method
        /// numbers each need their own property with their own literal.
        /// </summary>
        public static string AutoPhasing_Method3Warning
        {
            get
            {
                return GetString("AutoPhasing_Method3Warning");
            }
        }


        /// <summary>
        /// Supplies only the message. The getter checks no frequency value, so the zero test that
        /// decides when to show it must happen in the caller.
        /// </summary>
        public static string FrequencyCannotBeZero
        {
            get
            {
                return GetString("FrequencyCannotBeZero");
            }
        }


        public static string MotionToolsDisabledNotice
        {
            get
            {
                return GetString("MotionToolsDisabledNotice");
            }
        }


        public static string NoGearLoad
        {
            get
            {
                return GetString("NoGearLoad");
            }
        }


        /// <summary>
        /// The trailing TT is part of the key. Dropping it from the literal would ask GetString for
        /// a different entry, so keep prefix, body and suffix exactly as written.
        /// </summary>
        public static string IdentAutomations_AmplitudeAdditionInEachTrialTT
        {
            get
            {
                return GetString("IdentAutomations_AmplitudeAdditionInEachTrialTT");
            }
        }


        public static string MaxDB
        {
            get
            {
                return GetString("MaxDB");
            }
        }


        /// <summary>
        /// This key ends in Error, while others begin with Error_. The two patterns name different
        /// entries and are not interchangeable, so copy the literal as it stands.
        /// </summary>
        public static string TuneSetup_TerminalInductanceNotValidError
        {
            get
            {
                return GetString("TuneSetup_TerminalInductanceNotValidError");
            }
        }


        /// <summary>
        /// Despite its two underscores this is one literal, not a prefix joined to a suffix at run
        /// time, so a text search for the full key finds every use of it.
        /// </summary>
        public static string CommunicationConnection_Error_OverrideConnectionsList
        {
            get
            {
                return GetString("CommunicationConnection_Error_OverrideConnectionsList");
            }
        }


        public static string Config_Special_UserModeToolTip
        {
            get
            {
                return GetString("Config_Special_UserModeToolTip");
            }
        }


        public static string EncodersRangeView_OperationsOnTable
        {
            get
            {
                return GetString("EncodersRangeView_OperationsOnTable");
            }
        }


        /// <summary>
        /// Returned unformatted. The getter applies no string.Format, so any count shown alongside
        /// the text must be combined at the call site.
        /// </summary>
        public static string EditorContainer_SelectedCharacters
        {
            get
            {
                return GetString("EditorContainer_SelectedCharacters");
            }
        }


        /// <summary>
        /// This key is separate from PanelConfig_CancelHoming further down. The two are looked up
        /// independently, so editing one resource entry leaves the other text unchanged.
        /// </summary>
        public static string HomingControl_CancelHomingTT
        {
            get
            {
                return GetString("HomingControl_CancelHomingTT");
            }
        }


        /// <summary>
        /// Reading an error text raises nothing here. The string is returned like any other, and
        /// any exception or dialog built around it belongs to the caller.
        /// </summary>
        public static string Error_JerkInAccel
        {
            get
            {
                return GetString("Error_JerkInAccel");
            }
        }


        public static string HomingToolTip
        {
            get
            {
                return GetString("HomingToolTip");
            }
        }


        public static string RotaryStepperClosedLoop
        {
            get
            {
                return GetString("RotaryStepperClosedLoop");
            }
        }


        public static string WatchWindow_AddAll
        {
            get
            {
                return GetString("WatchWindow_AddAll");
            }
        }


        public static string HelpWnd_ExampleQueryAssignMemory
        {
            get
            {
                return GetString("HelpWnd_ExampleQueryAssignMemory");
            }
        }


        public static string Error_OpenLoopCurrentAmplitudeZero
        {
            get
            {
                return GetString("Error_OpenLoopCurrentAmplitudeZero");
            }
        }


        public static string IdeControl_DownloadBinary
        {
            get
            {
                return GetString("IdeControl_DownloadBinary");
            }
        }


        public static string Searching_Ethernet
        {
            get
            {
                return GetString("Searching_Ethernet");
            }
        }


        public static string DesignMain_CancelWillAction
        {
            get
            {
                return GetString("DesignMain_CancelWillAction");
            }
        }


        public static string EventControl_SuggestButton
        {
            get
            {
                return GetString("EventControl_SuggestButton");
            }
        }


        /// <summary>
        /// Because the property is static, any class that can see Local can read it without
        /// creating an instance.
        /// </summary>
        public static string AutoTuneWindow_MeasuringPerformanceAtGridPoint
        {
            get
            {
                return GetString("AutoTuneWindow_MeasuringPerformanceAtGridPoint");
            }
        }


        /// <summary>
        /// The single M before the underscore is part of the literal and must be kept. The getter
        /// only returns the question text, and acting on the user's reply is left to the caller.
        /// </summary>
        public static string AdvancedTriggersM_ResetTriggersConfirmation
        {
            get
            {
                return GetString("AdvancedTriggersM_ResetTriggersConfirmation");
            }
        }


        /// <summary>
        /// This key and OptionsDialog_DontAllowImplicitCastingToolTip are separate entries.
        /// Changing the text for one does not change the other.
        /// </summary>
        public static string OptionsDialog_AllowImplicitCastingWithLossToolTip
        {
            get
            {
                return GetString("OptionsDialog_AllowImplicitCastingWithLossToolTip");
            }
        }


        public static string ControlParameters_OpenAutoTuneWindow
        {
            get
            {
                return GetString("ControlParameters_OpenAutoTuneWindow");
            }
        }


        public static string DynamicBrake
        {
            get
            {
                return GetString("DynamicBrake");
            }
        }


        public static string IdentQuickRunView_FrequencyRange
        {
            get
            {
                return GetString("IdentQuickRunView_FrequencyRange");
            }
        }


        public static string Error_FailedOptimization
        {
            get
            {
                return GetString("Error_FailedOptimization");
            }
        }


        /// <summary>
        /// The abbreviation is copied into the key as written. This key ends in ToolTip, while
        /// others in the class end in TT, Tip or Tooltip, and each spelling names a different
        /// entry.
        /// </summary>
        public static string CurrSatToolTip
        {
            get
            {
                return GetString("CurrSatToolTip");
            }
        }


        public static string DCControl_Find
        {
            get
            {
                return GetString("DCControl_Find");
            }
        }


        public static string DesignMain_ShowCode
        {
            get
            {
                return GetString("DesignMain_ShowCode");
            }
        }


        public static string IdentDataTemplates_AppendResultTT
        {
            get
            {
                return GetString("IdentDataTemplates_AppendResultTT");
            }
        }


        public static string AvoidVectorControlTT
        {
            get
            {
                return GetString("AvoidVectorControlTT");
            }
        }


        public static string VBusWarnToolTip
        {
            get
            {
                return GetString("VBusWarnToolTip");
            }
        }


        public static string IdentExcitationTable_SaveSetupAndExcitationTable
        {
            get
            {
                return GetString("IdentExcitationTable_SaveSetupAndExcitationTable");
            }
        }


        /// <summary>
        /// The getter does no file work. It only returns the text for a caller whose own rename
        /// attempt failed.
        /// </summary>
        public static string FileData_FailedRenamingFile
        {
            get
            {
                return GetString("FileData_FailedRenamingFile");
            }
        }


        public static string InputDisturbanceVel
        {
            get
            {
                return GetString("InputDisturbanceVel");
            }
        }


        public static string FPGA_AGD1XX_Password
        {
            get
            {
                return GetString("FPGA_AGD1XX_Password");
            }
        }


        public static string PT100
        {
            get
            {
                return GetString("PT100");
            }
        }


        public static string PositionLimits
        {
            get
            {
                return GetString("PositionLimits");
            }
        }


        public static string InternalErrorNotRegularLineError
        {
            get
            {
                return GetString("InternalErrorNotRegularLineError");
            }
        }


        /// <summary>
        /// Single-word keys like this go to the same GetString call as the prefixed ones. Nothing
        /// adds an area prefix, so a short key must be unique on its own.
        /// </summary>
        public static string Plant
        {
            get
            {
                return GetString("Plant");
            }
        }


        public static string Filters
        {
            get
            {
                return GetString("Filters");
            }
        }


        public static string Triggers
        {
            get
            {
                return GetString("Triggers");
            }
        }


        public static string SpringConstant
        {
            get
            {
                return GetString("SpringConstant");
            }
        }


        public static string IdentExcitationTable_NumOfPointsTT
        {
            get
            {
                return GetString("IdentExcitationTable_NumOfPointsTT");
            }
        }


        public static string IdentExcitationTable_EndSettlingTimeTT
        {
            get
            {
                return GetString("IdentExcitationTable_EndSettlingTimeTT");
            }
        }


        public static string LoadFromFileTip
        {
            get
            {
                return GetString("LoadFromFileTip");
            }
        }


        /// <summary>
        /// Here ToolTip is a prefix rather than a suffix, and the 10 is fixed in the literal. The
        /// key is neither reordered nor computed, so it must stay in exactly this form.
        /// </summary>
        public static string ToolTip_SinCosSetup_10
        {
            get
            {
                return GetString("ToolTip_SinCosSetup_10");
            }
        }


        /// <summary>
        /// Odd endings such as the final V are kept exactly. The getter passes the literal with no
        /// trimming or case change before the lookup.
        /// </summary>
        public static string Design_NoModelV
        {
            get
            {
                return GetString("Design_NoModelV");
            }
        }


        public static string VariableNotAnArrayError
        {
            get
            {
                return GetString("VariableNotAnArrayError");
            }
        }


        public static string DriveRunningLowOnSpace
        {
            get
            {
                return GetString("DriveRunningLowOnSpace");
            }
        }


        /// <summary>
        /// Nothing here formats, despite the name. The string is returned as read, and filling in
        /// any placeholders it holds is left to a caller that supplies matching arguments.
        /// </summary>
        public static string StatusFormat
        {
            get
            {
                return GetString("StatusFormat");
            }
        }


        public static string TransferFunctionToShow
        {
            get
            {
                return GetString("TransferFunctionToShow");
            }
        }


        /// <summary>
        /// Spelled with a lower-case tip, unlike the ToolTip keys elsewhere. Copy the exact
        /// spelling rather than normalising it, since the literal is the key.
        /// </summary>
        public static string PanelConfig_DualLoopModeTooltip
        {
            get
            {
                return GetString("PanelConfig_DualLoopModeTooltip");
            }
        }


        public static string Error_FailedPosition
        {
            get
            {
                return GetString("Error_FailedPosition");
            }
        }


        public static string Tab_SimProps
        {
            get
            {
                return GetString("Tab_SimProps");
            }
        }


        public static string IdeControl_Paste
        {
            get
            {
                return GetString("IdeControl_Paste");
            }
        }


        /// <summary>
        /// Supplies only the prompt. Removing the items, and deciding from the answer whether to do
        /// so, stay with the caller.
        /// </summary>
        public static string Confirm_RemoveAllWatchItems
        {
            get
            {
                return GetString("Confirm_RemoveAllWatchItems");
            }
        }


        /// <summary>
        /// Its sibling HeaderLabel_PosTh2 has its own property and literal. These header keys are
        /// not indexed, so a header for another number needs another property.
        /// </summary>
        public static string HeaderLabel_PosGeTh4
        {
            get
            {
                return GetString("HeaderLabel_PosGeTh4");
            }
        }


        public static string RemoveSelectedTT
        {
            get
            {
                return GetString("RemoveSelectedTT");
            }
        }


        /// <summary>
        /// The getter does not test whether a file exists. It returns the message that a caller
        /// shows after its own check finds a clash.
        /// </summary>
        public static string CreateProjectItem_FileExists
        {
            get
            {
                return GetString("CreateProjectItem_FileExists");
            }
        }


        public static string UnrecognizedOperation
        {
            get
            {
                return GetString("UnrecognizedOperation");
            }
        }


        /// <summary>
        /// The lower-case c in Ccode is part of the literal. Keys reach GetString exactly as typed,
        /// so correcting the case here would also need a matching resource entry.
        /// </summary>
        public static string ErrorCompilingCcode
        {
            get
            {
                return GetString("ErrorCompilingCcode");
            }
        }


        /// <summary>
        /// Shares its prefix with RunFrequencyWithQualityAutomation_IdentificationFailed, but the
        /// prefix does not group the lookups. Each text is fetched on its own.
        /// </summary>
        public static string RunFrequencyWithQualityAutomation_FirstFrequencyRun
        {
            get
            {
                return GetString("RunFrequencyWithQualityAutomation_FirstFrequencyRun");
            }
        }


        public static string ApplyOffsetFactorToData
        {
            get
            {
                return GetString("ApplyOffsetFactorToData");
            }
        }


        public static string PlantDesignFile
        {
            get
            {
                return GetString("PlantDesignFile");
            }
        }


        public static string EndOfMainDesc
        {
            get
            {
                return GetString("EndOfMainDesc");
            }
        }


        public static string EstimateStepVoltWnd_ProcessStatus
        {
            get
            {
                return GetString("EstimateStepVoltWnd_ProcessStatus");
            }
        }


        public static string Tab_RefFlt
        {
            get
            {
                return GetString("Tab_RefFlt");
            }
        }


        /// <summary>
        /// The upper-case segments are kept as they stand. The whole literal goes to GetString in
        /// one piece, with no splitting at the underscores.
        /// </summary>
        public static string DistReject_SITB_UPMDistSystemToolTip
        {
            get
            {
                return GetString("DistReject_SITB_UPMDistSystemToolTip");
            }
        }


        public static string AutoTuneWindow_QualityHighToolTip
        {
            get
            {
                return GetString("AutoTuneWindow_QualityHighToolTip");
            }
        }


        public static string ConsultDetails
        {
            get
            {
                return GetString("ConsultDetails");
            }
        }


        public static string FloatingGraphicStatus_MaximalValue
        {
            get
            {
                return GetString("FloatingGraphicStatus_MaximalValue");
            }
        }


        public static string AlgName_FrictionCompensation
        {
            get
            {
                return GetString("AlgName_FrictionCompensation");
            }
        }


        public static string AutoTuneWindow_MotionParameters
        {
            get
            {
                return GetString("AutoTuneWindow_MotionParameters");
            }
        }


        public static string UsePlantError
        {
            get
            {
                return GetString("UsePlantError");
            }
        }


        public static string RequestedVectorAndChartCreated
        {
            get
            {
                return GetString("RequestedVectorAndChartCreated");
            }
        }


        public static string FastIdent_UnresolvedInjectType
        {
            get
            {
                return GetString("FastIdent_UnresolvedInjectType");
            }
        }


        /// <summary>
        /// No property here takes a type number as input. A caller that maps numbers to texts needs
        /// its own switch or table, for example sending 5 to this property.
        /// </summary>
        public static string AmplifierType_5
        {
            get
            {
                return GetString("AmplifierType_5");
            }
        }


        public static string Seg_WaitInput
        {
            get
            {
                return GetString("Seg_WaitInput");
            }
        }


        public static string DesignMain_Connected
        {
            get
            {
                return GetString("DesignMain_Connected");
            }
        }


        public static string Status_BurnInMode
        {
            get
            {
                return GetString("Status_BurnInMode");
            }
        }


        /// <summary>
        /// The getter queries no version, so it cannot tell by itself whether a version was found.
        /// It only returns the text.
        /// </summary>
        public static string CNC_VersionNotFound
        {
            get
            {
                return GetString("CNC_VersionNotFound");
            }
        }


        public static string SignalAdjustment
        {
            get
            {
                return GetString("SignalAdjustment");
            }
        }


        public static string PropertiesBlockPortsControl_OutPorts
        {
            get
            {
                return GetString("PropertiesBlockPortsControl_OutPorts");
            }
        }


        public static string SplineTypes_SplineType
        {
            get
            {
                return GetString("SplineTypes_SplineType");
            }
        }


        public static string PanelWindow_RefreshAllButton
        {
            get
            {
                return GetString("PanelWindow_RefreshAllButton");
            }
        }


        /// <summary>
        /// The abbreviated ending Dec is part of the literal. Callers reach this text only through
        /// the exact key string.
        /// </summary>
        public static string CncView_EmergencyDec
        {
            get
            {
                return GetString("CncView_EmergencyDec");
            }
        }


        public static string Spring_GapZero
        {
            get
            {
                return GetString("Spring_GapZero");
            }
        }


        /// <summary>
        /// The unusual G_ToXML segment is kept in the literal exactly. Any change to its
        /// underscores or capitals produces a different key.
        /// </summary>
        public static string ConvertG_ToXML_UnsupportedMode
        {
            get
            {
                return GetString("ConvertG_ToXML_UnsupportedMode");
            }
        }


        public static string FloatingDOut_ToolTip
        {
            get
            {
                return GetString("FloatingDOut_ToolTip");
            }
        }


        /// <summary>
        /// This is a fixed text with no parameter for the number. It cannot say which event number
        /// was wrong unless the caller adds that.
        /// </summary>
        public static string InvalidEventNumberError
        {
            get
            {
                return GetString("InvalidEventNumberError");
            }
        }


        public static string AlgName_Gantry
        {
            get
            {
                return GetString("AlgName_Gantry");
            }
        }


        /// <summary>
        /// The spelling Inversed is part of the key. Do not correct it in the literal alone.
        /// </summary>
        public static string Ident_InversedPhaseConfirm
        {
            get
            {
                return GetString("Ident_InversedPhaseConfirm");
            }
        }


        public static string NotInMotion
        {
            get
            {
                return GetString("NotInMotion");
            }
        }


        public static string OperMode_TorqueActualValue
        {
            get
            {
                return GetString("OperMode_TorqueActualValue");
            }
        }


        public static string DownloadingTestParameters
        {
            get
            {
                return GetString("DownloadingTestParameters");
            }
        }


        public static string ParametersReset_ErrorResetting
        {
            get
            {
                return GetString("ParametersReset_ErrorResetting");
            }
        }


        public static string FloatingDIn_DInPortHighInputs
        {
            get
            {
                return GetString("FloatingDIn_DInPortHighInputs");
            }
        }


        /// <summary>
        /// Being static and holding no state, this property gives every caller the same lookup.
        /// There is no per-window copy of the text to keep in step.
        /// </summary>
        public static string CommonLabels_Smooth
        {
            get
            {
                return GetString("CommonLabels_Smooth");
            }
        }


        public static string CommonCommands_JerkTip
        {
            get
            {
                return GetString("CommonCommands_JerkTip");
            }
        }


        /// <summary>
        /// The getter compares no bounds. It returns the message for a caller whose own validation
        /// rejected an upper bound.
        /// </summary>
        public static string Error_InvalidUpperBound
        {
            get
            {
                return GetString("Error_InvalidUpperBound");
            }
        }


        public static string VectorMotion_ZeroSpeedError
        {
            get
            {
                return GetString("VectorMotion_ZeroSpeedError");
            }
        }


        /// <summary>
        /// Param7 is one whole literal, and the getter cannot be asked for Param8. Each parameter
        /// label in a list needs its own property and literal.
        /// </summary>
        public static string HomingStep_Param7
        {
            get
            {
                return GetString("HomingStep_Param7");
            }
        }


        public static string ModeSwitching_TextInCodeBehind
        {
            get
            {
                return GetString("ModeSwitching_TextInCodeBehind");
            }
        }


        public static string CBOX_MotorType_LinearDCBrushless
        {
            get
            {
                return GetString("CBOX_MotorType_LinearDCBrushless");
            }
        }


        public static string Analysis_ConditionalOperations
        {
            get
            {
                return GetString("Analysis_ConditionalOperations");
            }
        }


        /// <summary>
        /// The mixed capitals in LEDs are part of the key and pass unchanged to GetString.
        /// </summary>
        public static string InfoLEDsUpdateRate
        {
            get
            {
                return GetString("InfoLEDsUpdateRate");
            }
        }


        public static string ToolTip_ComtStepAccuracy
        {
            get
            {
                return GetString("ToolTip_ComtStepAccuracy");
            }
        }


        public static string Force_AutoRecordingNotAvailable
        {
            get
            {
                return GetString("Force_AutoRecordingNotAvailable");
            }
        }


        public static string IdentDataTemplates_Cycle
        {
            get
            {
                return GetString("IdentDataTemplates_Cycle");
            }
        }


        public static string AntiBacklashOffsets
        {
            get
            {
                return GetString("AntiBacklashOffsets");
            }
        }


        /// <summary>
        /// Reading this warning has no side effect here. Nothing in the getter changes motor state
        /// or records that the warning was shown.
        /// </summary>
        public static string AutoPhasing_FirstMotorOnWarning
        {
            get
            {
                return GetString("AutoPhasing_FirstMotorOnWarning");
            }
        }


        public static string CiStatus_Connected
        {
            get
            {
                return GetString("CiStatus_Connected");
            }
        }


        public static string DefaultValue_SetAtManagePreferences
        {
            get
            {
                return GetString("DefaultValue_SetAtManagePreferences");
            }
        }


        public static string ModeSwitching_ThresholdDirectionToolTip
        {
            get
            {
                return GetString("ModeSwitching_ThresholdDirectionToolTip");
            }
        }


        public static string FromPositionTT
        {
            get
            {
                return GetString("FromPositionTT");
            }
        }


        /// <summary>
        /// Mode2 here and Method3 in AutoPhasing_Method3Warning are unrelated literals. The shared
        /// AutoPhasing prefix does not tie their lookups together.
        /// </summary>
        public static string AutoPhasing_Mode2
        {
            get
            {
                return GetString("AutoPhasing_Mode2");
            }
        }


        /// <summary>
        /// Supplies text, not a number. The minimum rate itself is neither held nor checked by this
        /// getter.
        /// </summary>
        public static string SamplingRateMinimum
        {
            get
            {
                return GetString("SamplingRateMinimum");
            }
        }


        public static string TriggerDataV_LoadDefaults
        {
            get
            {
                return GetString("TriggerDataV_LoadDefaults");
            }
        }


        /// <summary>
        /// The code-like name is used as the key exactly as written. No mapping from a filter kind
        /// to a key happens here.
        /// </summary>
        public static string FilterName_LDLG1FP
        {
            get
            {
                return GetString("FilterName_LDLG1FP");
            }
        }


        public static string HomingFlexible_LoadTT
        {
            get
            {
                return GetString("HomingFlexible_LoadTT");
            }
        }


        public static string NumberOfPushedPacketsTT
        {
            get
            {
                return GetString("NumberOfPushedPacketsTT");
            }
        }


        public static string HardCodedBlocksHelpTexts_SumBlockHelpText
        {
            get
            {
                return GetString("HardCodedBlocksHelpTexts_SumBlockHelpText");
            }
        }


        public static string FileDialog_Title
        {
            get
            {
                return GetString("FileDialog_Title");
            }
        }


        public static string DCControl_WatchWindow1
        {
            get
            {
                return GetString("DCControl_WatchWindow1");
            }
        }


        public static string LockControl_LockSrcValue
        {
            get
            {
                return GetString("LockControl_LockSrcValue");
            }
        }


        public static string StatReg
        {
            get
            {
                return GetString("StatReg");
            }
        }


        public static string PeakCurrent
        {
            get
            {
                return GetString("PeakCurrent");
            }
        }


        /// <summary>
        /// Supplies only the approval prompt. The getter changes no device type and keeps no record
        /// of the answer.
        /// </summary>
        public static string ApproveDeviceTypeChange
        {
            get
            {
                return GetString("ApproveDeviceTypeChange");
            }
        }


        public static string AxesGroupTT
        {
            get
            {
                return GetString("AxesGroupTT");
            }
        }


        public static string General_PlantNumber
        {
            get
            {
                return GetString("General_PlantNumber");
            }
        }


        /// <summary>
        /// A caller that binds this to a button gets the text current at binding time. The property
        /// raises no change notification, so a later change in what GetString returns is not pushed
        /// to the button from here.
        /// </summary>
        public static string Button_Continue
        {
            get
            {
                return GetString("Button_Continue");
            }
        }


        public static string Encoder_Layers
        {
            get
            {
                return GetString("Encoder_Layers");
            }
        }


        public static string FloatingCharter_TakeSettingsTT
        {
            get
            {
                return GetString("FloatingCharter_TakeSettingsTT");
            }
        }


        public static string Error_UnexpectedCellDataType
        {
            get
            {
                return GetString("Error_UnexpectedCellDataType");
            }
        }


        public static string Note2
        {
            get
            {
                return GetString("Note2");
            }
        }


        public static string MessageHandler_FullAutoTune
        {
            get
            {
                return GetString("MessageHandler_FullAutoTune");
            }
        }


        public static string MaximalAllowedVelocityError
        {
            get
            {
                return GetString("MaximalAllowedVelocityError");
            }
        }


        public static string GantryMain_GantryModeToolTip
        {
            get
            {
                return GetString("GantryMain_GantryModeToolTip");
            }
        }


        public static string ConfigView_ConfirmOverwriteLoggedData
        {
            get
            {
                return GetString("ConfigView_ConfirmOverwriteLoggedData");
            }
        }


        public static string DefineVarExample3
        {
            get
            {
                return GetString("DefineVarExample3");
            }
        }


        public static string PanelConfig_CancelHoming
        {
            get
            {
                return GetString("PanelConfig_CancelHoming");
            }
        }


        public static string AxisStatusesView_Velocity
        {
            get
            {
                return GetString("AxisStatusesView_Velocity");
            }
        }


        public static string UseFixedValue2
        {
            get
            {
                return GetString("UseFixedValue2");
            }
        }


        public static string ModelUseVM_FailedProcessingModelParameters
        {
            get
            {
                return GetString("ModelUseVM_FailedProcessingModelParameters");
            }
        }


        public static string GraphicViewerControl_ReferenceSignalMissingRisingEdge
        {
            get
            {
                return GetString("GraphicViewerControl_ReferenceSignalMissingRisingEdge");
            }
        }


        public static string ForceControl
        {
            get
            {
                return GetString("ForceControl");
            }
        }


        public static string SaveToFlashTip
        {
            get
            {
                return GetString("SaveToFlashTip");
            }
        }


        /// <summary>
        /// Kp stays as written in the key. The getter returns only the label text, never a gain
        /// value.
        /// </summary>
        public static string ControlParameters_Kp
        {
            get
            {
                return GetString("ControlParameters_Kp");
            }
        }


        public static string SaveAgfParams_ExceedsMaxDataPoints
        {
            get
            {
                return GetString("SaveAgfParams_ExceedsMaxDataPoints");
            }
        }


        public static string Error_IndexValueRange
        {
            get
            {
                return GetString("Error_IndexValueRange");
            }
        }


        public static string DerivativeControlFilter
        {
            get
            {
                return GetString("DerivativeControlFilter");
            }
        }


        public static string ContextMenuHandler_ZoomY
        {
            get
            {
                return GetString("ContextMenuHandler_ZoomY");
            }
        }


        /// <summary>
        /// Returning this text performs no motor operation. It cannot report whether the motors are
        /// still on.
        /// </summary>
        public static string FPGA_MotorsTurnOffFailed
        {
            get
            {
                return GetString("FPGA_MotorsTurnOffFailed");
            }
        }


        public static string FilterDividerValueTT
        {
            get
            {
                return GetString("FilterDividerValueTT");
            }
        }


        public static string ModelUploadDownload_NoGainComponent
        {
            get
            {
                return GetString("ModelUploadDownload_NoGainComponent");
            }
        }


        public static string ConstSpeed_Prerequisites
        {
            get
            {
                return GetString("ConstSpeed_Prerequisites");
            }
        }


        public static string AllMotorsStopped
        {
            get
            {
                return GetString("AllMotorsStopped");
            }
        }


        public static string CreateProjectItem_FileType
        {
            get
            {
                return GetString("CreateProjectItem_FileType");
            }
        }


        /// <summary>
        /// The ALS prefix is kept verbatim and there is no alias. Only this exact literal reaches
        /// the entry.
        /// </summary>
        public static string ALS_BasicView_MoreRobust
        {
            get
            {
                return GetString("ALS_BasicView_MoreRobust");
            }
        }


        public static string DesignControlParams_NoAvailableFilters
        {
            get
            {
                return GetString("DesignControlParams_NoAvailableFilters");
            }
        }


        public static string DesignMain_InvalidBlockShape
        {
            get
            {
                return GetString("DesignMain_InvalidBlockShape");
            }
        }


        /// <summary>
        /// A caller that refreshes a status label in a loop may read this once into a local and
        /// reuse it. That avoids one GetString call per refresh and keeps the text steady for that
        /// span.
        /// </summary>
        public static string CalculatingParameters
        {
            get
            {
                return GetString("CalculatingParameters");
            }
        }


        public static string GlobalSetup_WaitAfterMotion
        {
            get
            {
                return GetString("GlobalSetup_WaitAfterMotion");
            }
        }


        public static string MeasurementNoise
        {
            get
            {
                return GetString("MeasurementNoise");
            }
        }


        /// <summary>
        /// The getter does not detect duplicates. It supplies the message for a caller whose own
        /// comparison found two matching configurations.
        /// </summary>
        public static string DuplicateTachoConfigurations
        {
            get
            {
                return GetString("DuplicateTachoConfigurations");
            }
        }


        public static string FailedReadingFromFile
        {
            get
            {
                return GetString("FailedReadingFromFile");
            }
        }


        public static string IDEStatuses_SingleStep
        {
            get
            {
                return GetString("IDEStatuses_SingleStep");
            }
        }


        public static string Scope
        {
            get
            {
                return GetString("Scope");
            }
        }


        public static string FW_AGM800VersionNote
        {
            get
            {
                return GetString("FW_AGM800VersionNote");
            }
        }


        public static string FloatingUPConsole_StatusPaused
        {
            get
            {
                return GetString("FloatingUPConsole_StatusPaused");
            }
        }


        public static string Error_MeasureNotPossible
        {
            get
            {
                return GetString("Error_MeasureNotPossible");
            }
        }


        /// <summary>
        /// Every caller that needs this word shares one key. A context that needs a different
        /// translation of the same word needs a separate key and property.
        /// </summary>
        public static string Enable
        {
            get
            {
                return GetString("Enable");
            }
        }


        public static string PanelConfig_HomeFineVelocity
        {
            get
            {
                return GetString("PanelConfig_HomeFineVelocity");
            }
        }


        public static string CurrentCommand_Offset
        {
            get
            {
                return GetString("CurrentCommand_Offset");
            }
        }


        public static string VelAmplitude
        {
            get
            {
                return GetString("VelAmplitude");
            }
        }


        public static string EncoderTypeAndResolution
        {
            get
            {
                return GetString("EncoderTypeAndResolution");
            }
        }


        public static string TuneSetup_ContinuousCurrentLimitNotValidError
        {
            get
            {
                return GetString("TuneSetup_ContinuousCurrentLimitNotValidError");
            }
        }


        /// <summary>
        /// No start or end index is checked here. The validation that decides when to show this
        /// text lives with the caller.
        /// </summary>
        public static string ParamsValid_StartEndIndexError
        {
            get
            {
                return GetString("ParamsValid_StartEndIndexError");
            }
        }


        public static string TimeResponsePrefV_RelativeDistance
        {
            get
            {
                return GetString("TimeResponsePrefV_RelativeDistance");
            }
        }


        /// <summary>
        /// The 6 sits inside the literal between Temp and ToolTip. A caller looping over schedule
        /// slots cannot compute this key and must map slot 6 to this property explicitly.
        /// </summary>
        public static string TemperatureRange_ScheduleTemp6ToolTip
        {
            get
            {
                return GetString("TemperatureRange_ScheduleTemp6ToolTip");
            }
        }


        public static string DisplayFactorZeroError
        {
            get
            {
                return GetString("DisplayFactorZeroError");
            }
        }


        public static string Wizards_Load
        {
            get
            {
                return GetString("Wizards_Load");
            }
        }


        public static string LoadMotion
        {
            get
            {
                return GetString("LoadMotion");
            }
        }


        public static string Tab_Arrays
        {
            get
            {
                return GetString("Tab_Arrays");
            }
        }


        public static string RLSToolTip
        {
            get
            {
                return GetString("RLSToolTip");
            }
        }


        public static string Tab_Analysis
        {
            get
            {
                return GetString("Tab_Analysis");
            }
        }


        public static string MotorDB_Encoder_MissingResolutionUnits
        {
            get
            {
                return GetString("MotorDB_Encoder_MissingResolutionUnits");
            }
        }


        public static string ParametersUpload_ForSimulation
        {
            get
            {
                return GetString("ParametersUpload_ForSimulation");
            }
        }


        public static string MainNotClosedError
        {
            get
            {
                return GetString("MainNotClosedError");
            }
        }


        public static string FloatingAux_AuxEncoderCalibration
        {
            get
            {
                return GetString("FloatingAux_AuxEncoderCalibration");
            }
        }


        public static string Config_OperationMode_Controller
        {
            get
            {
                return GetString("Config_OperationMode_Controller");
            }
        }


        public static string PlantTypeDefault
        {
            get
            {
                return GetString("PlantTypeDefault");
            }
        }


        /// <summary>
        /// Returns only a label. Whether files are kept is neither stored nor read here.
        /// </summary>
        public static string Preferences_KeepAutoRecFiles
        {
            get
            {
                return GetString("Preferences_KeepAutoRecFiles");
            }
        }


        public static string ModelSuggestVM_ForMotorPlant
        {
            get
            {
                return GetString("ModelSuggestVM_ForMotorPlant");
            }
        }


        public static string JitterView_AxisMaximalJitter
        {
            get
            {
                return GetString("JitterView_AxisMaximalJitter");
            }
        }


        public static string UPM_NoPlantSelected
        {
            get
            {
                return GetString("UPM_NoPlantSelected");
            }
        }


        public static string Temperature_MotorTemp_Description
        {
            get
            {
                return GetString("Temperature_MotorTemp_Description");
            }
        }


        public static string NoteIndicator
        {
            get
            {
                return GetString("NoteIndicator");
            }
        }


        /// <summary>
        /// The getter writes nothing. FPOS is kept in the key exactly as written.
        /// </summary>
        public static string FPOS_WriteFailed
        {
            get
            {
                return GetString("FPOS_WriteFailed");
            }
        }


        public static string Info_PCSuite
        {
            get
            {
                return GetString("Info_PCSuite");
            }
        }


        public static string PulseSync_Title
        {
            get
            {
                return GetString("PulseSync_Title");
            }
        }


        public static string PropertiesBlockDialogWindow_RootDescription
        {
            get
            {
                return GetString("PropertiesBlockDialogWindow_RootDescription");
            }
        }


        /// <summary>
        /// The 120 is fixed in the literal, not a parameter. No other nominal value can be asked
        /// for through this property.
        /// </summary>
        public static string Nominal120
        {
            get
            {
                return GetString("Nominal120");
            }
        }


        public static string Tab_AutoPhasingTuning
        {
            get
            {
                return GetString("Tab_AutoPhasingTuning");
            }
        }


        public static string Gearing_InputFactorTip
        {
            get
            {
                return GetString("Gearing_InputFactorTip");
            }
        }


        public static string CommandShowHelp_StabilityQualityEstimation
        {
            get
            {
                return GetString("CommandShowHelp_StabilityQualityEstimation");
            }
        }


        public static string FloatingUPConsole_Status
        {
            get
            {
                return GetString("FloatingUPConsole_Status");
            }
        }


        public static string FloatingTacho_Vel3
        {
            get
            {
                return GetString("FloatingTacho_Vel3");
            }
        }


        public static string MovingMass
        {
            get
            {
                return GetString("MovingMass");
            }
        }


        public static string InCNCStop
        {
            get
            {
                return GetString("InCNCStop");
            }
        }


        public static string ZeroPosition
        {
            get
            {
                return GetString("ZeroPosition");
            }
        }


        public static string TriggerIndex
        {
            get
            {
                return GetString("TriggerIndex");
            }
        }


        public static string EventControl_EndIndex
        {
            get
            {
                return GetString("EventControl_EndIndex");
            }
        }


        public static string OperMode_CurrentActualValue
        {
            get
            {
                return GetString("OperMode_CurrentActualValue");
            }
        }


        public static string OfMaxVelocity
        {
            get
            {
                return GetString("OfMaxVelocity");
            }
        }


        /// <summary>
        /// One of three similar factor-zero messages, along with Error_SpeedFactorZero and
        /// Error_AccelerationFactorZero, each with its own literal. They share no wording, so a
        /// change of phrasing must be made per entry.
        /// </summary>
        public static string Error_PosFactorZero
        {
            get
            {
                return GetString("Error_PosFactorZero");
            }
        }


        public static string ALS_TuneQualityReport_Stability
        {
            get
            {
                return GetString("ALS_TuneQualityReport_Stability");
            }
        }


        public static string DCStatusLed_DCCExistEmptyFunc_Tooltip
        {
            get
            {
                return GetString("DCStatusLed_DCCExistEmptyFunc_Tooltip");
            }
        }


        public static string RunFrequencyWithQualityAutomation_IdentificationFailed
        {
            get
            {
                return GetString("RunFrequencyWithQualityAutomation_IdentificationFailed");
            }
        }


        public static string Error_SpeedFactorZero
        {
            get
            {
                return GetString("Error_SpeedFactorZero");
            }
        }


        public static string ToolTip_LoadPreviousRange
        {
            get
            {
                return GetString("ToolTip_LoadPreviousRange");
            }
        }


        public static string LockControl_MainEncoderType
        {
            get
            {
                return GetString("LockControl_MainEncoderType");
            }
        }


        public static string RunSequence_AbortTT
        {
            get
            {
                return GetString("RunSequence_AbortTT");
            }
        }


        public static string AutoTune_FailedCalculatingOptimizationModel
        {
            get
            {
                return GetString("AutoTune_FailedCalculatingOptimizationModel");
            }
        }


        public static string TriggerType_IntoRange
        {
            get
            {
                return GetString("TriggerType_IntoRange");
            }
        }


        /// <summary>
        /// BW is kept in the key exactly as written. The getter returns text only and compares no
        /// value.
        /// </summary>
        public static string AboveBW
        {
            get
            {
                return GetString("AboveBW");
            }
        }


        /// <summary>
        /// Reading this tooltip changes no option. Which casting setting is active is decided
        /// outside this getter.
        /// </summary>
        public static string OptionsDialog_DontAllowImplicitCastingToolTip
        {
            get
            {
                return GetString("OptionsDialog_DontAllowImplicitCastingToolTip");
            }
        }


        public static string DesignAllowAllIdentTT
        {
            get
            {
                return GetString("DesignAllowAllIdentTT");
            }
        }


        /// <summary>
        /// No index or maximum enters the lookup. The same text comes back whatever index was
        /// rejected.
        /// </summary>
        public static string Seg_GenData_IndexExceedsMax
        {
            get
            {
                return GetString("Seg_GenData_IndexExceedsMax");
            }
        }


        public static string GraphicViewerControl_UnknownError
        {
            get
            {
                return GetString("GraphicViewerControl_UnknownError");
            }
        }


        public static string OperMode_CyclicSyncTorque
        {
            get
            {
                return GetString("OperMode_CyclicSyncTorque");
            }
        }


        public static string Tools_User_CutToolTip
        {
            get
            {
                return GetString("Tools_User_CutToolTip");
            }
        }


        public static string ConstSpeed_RunProfilerToolTip
        {
            get
            {
                return GetString("ConstSpeed_RunProfilerToolTip");
            }
        }


        public static string CncView_StepModeToolTip
        {
            get
            {
                return GetString("CncView_StepModeToolTip");
            }
        }


        public static string Error_InvalidDesiredBW
        {
            get
            {
                return GetString("Error_InvalidDesiredBW");
            }
        }


        public static string MotorLearn_DisabledText
        {
            get
            {
                return GetString("MotorLearn_DisabledText");
            }
        }


        public static string InvalidVersionFile
        {
            get
            {
                return GetString("InvalidVersionFile");
            }
        }


        public static string CentralIAmplifier
        {
            get
            {
                return GetString("CentralIAmplifier");
            }
        }


        public static string Status_Undefined
        {
            get
            {
                return GetString("Status_Undefined");
            }
        }


        public static string HeaderLabel_PosTh2
        {
            get
            {
                return GetString("HeaderLabel_PosTh2");
            }
        }


        public static string VoltageSquarePerSpeed
        {
            get
            {
                return GetString("VoltageSquarePerSpeed");
            }
        }


        public static string AnalysisPerformance_DampedResponse
        {
            get
            {
                return GetString("AnalysisPerformance_DampedResponse");
            }
        }


        /// <summary>
        /// Spelled CCode with two capitals, unlike ErrorCompilingCcode above. Each key must be kept
        /// in its own spelling.
        /// </summary>
        public static string CCodeLinkingFailedError
        {
            get
            {
                return GetString("CCodeLinkingFailedError");
            }
        }


        public static string HelpWnd_Title
        {
            get
            {
                return GetString("HelpWnd_Title");
            }
        }


        public static string GlobalSetup_BrowseFile
        {
            get
            {
                return GetString("GlobalSetup_BrowseFile");
            }
        }


        public static string WatchStatuses
        {
            get
            {
                return GetString("WatchStatuses");
            }
        }


        public static string Error_MotorStoppedUnexpectedly
        {
            get
            {
                return GetString("Error_MotorStoppedUnexpectedly");
            }
        }


        public static string Error_AccelerationFactorZero
        {
            get
            {
                return GetString("Error_AccelerationFactorZero");
            }
        }


        public static string AInModeAxisToolTip
        {
            get
            {
                return GetString("AInModeAxisToolTip");
            }
        }


        public static string CBOX_HType_AutoAbsEncoder
        {
            get
            {
                return GetString("CBOX_HType_AutoAbsEncoder");
            }
        }


        public static string CBOX_DualLoopOn_NoDualLoop
        {
            get
            {
                return GetString("CBOX_DualLoopOn_NoDualLoop");
            }
        }


        /// <summary>
        /// No list count is checked here. The limit that leads to this message is tracked wherever
        /// the caller counts its items.
        /// </summary>
        public static string ListManager_MaxItemsLimitReached
        {
            get
            {
                return GetString("ListManager_MaxItemsLimitReached");
            }
        }


        public static string ContextMenu_MoveDown
        {
            get
            {
                return GetString("ContextMenu_MoveDown");
            }
        }


        public static string ArrayToUse
        {
            get
            {
                return GetString("ArrayToUse");
            }
        }


        public static string StatusesDisabledWarning
        {
            get
            {
                return GetString("StatusesDisabledWarning");
            }
        }


        public static string CNC_ArcLinearMotionDescription
        {
            get
            {
                return GetString("CNC_ArcLinearMotionDescription");
            }
        }


        public static string FwIdentityView_DevelopmentInfo
        {
            get
            {
                return GetString("FwIdentityView_DevelopmentInfo");
            }
        }


        public static string Error_EnableWindow
        {
            get
            {
                return GetString("Error_EnableWindow");
            }
        }


        public static string UnsupportedTransmissionBeltGearType
        {
            get
            {
                return GetString("UnsupportedTransmissionBeltGearType");
            }
        }


        public static string LoggerControl_LoggingInProgress
        {
            get
            {
                return GetString("LoggerControl_LoggingInProgress");
            }
        }


        /// <summary>
        /// The getter calculates nothing, despite the verb in its name. JRAT is kept in the key
        /// exactly as written.
        /// </summary>
        public static string Operation_CalculateJRATGain
        {
            get
            {
                return GetString("Operation_CalculateJRATGain");
            }
        }


        /// <summary>
        /// The property itself takes no arguments, so it cannot say which argument was invalid. If
        /// that detail is wanted, the caller must add it to the text.
        /// </summary>
        public static string BinomialExpansion_InvalidArguments
        {
            get
            {
                return GetString("BinomialExpansion_InvalidArguments");
            }
        }
    }
}
