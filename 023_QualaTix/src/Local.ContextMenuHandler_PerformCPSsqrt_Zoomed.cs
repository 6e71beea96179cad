namespace QualaTix
{
    public partial class Local
    {
        /// <summary>
        /// Looks up a localized string for "ContextMenuHandler_PerformCPSsqrt_Zoomed".
        /// </summary>
        public static string ContextMenuHandler_PerformCPSsqrt_Zoomed { get { return GetString("ContextMenuHandler_PerformCPSsqrt_Zoomed"); } }

        /// <summary>
        /// Looks up a localized string for "ListManager_Title".
        /// </summary>
        public static string ListManager_Title { get { return GetString("ListManager_Title"); } }

        /// <summary>
        /// Looks up a localized string for "GlobalVarAllocation".
        /// </summary>
        public static string GlobalVarAllocation { get { return GetString("GlobalVarAllocation"); } }

        /// <summary>
        /// Looks up a localized string for "Info_FirmwareVersion".
        /// </summary>
        public static string Info_FirmwareVersion { get { return GetString("Info_FirmwareVersion"); } }

        /// <summary>
        /// Looks up a localized string for "LoadConfigFile".
        /// </summary>
        public static string LoadConfigFile { get { return GetString("LoadConfigFile"); } }

        /// <summary>
        /// Looks up a localized string for "EncAbsOffToolTip".
        /// </summary>
        public static string EncAbsOffToolTip { get { return GetString("EncAbsOffToolTip"); } }

        /// <summary>
        /// Looks up a localized string for "ClickToSetPortTT".
        /// </summary>
        public static string ClickToSetPortTT { get { return GetString("ClickToSetPortTT"); } }

        /// <summary>
        /// Looks up a localized string for "DisableCurrentCommandToolTip".
        /// </summary>
        public static string DisableCurrentCommandToolTip { get { return GetString("DisableCurrentCommandToolTip"); } }

        /// <summary>
        /// Looks up a localized string for "ParametersDownload_FromFile".
        /// </summary>
        public static string ParametersDownload_FromFile { get { return GetString("ParametersDownload_FromFile"); } }

        /// <summary>
        /// Looks up a localized string for "DesignMain_ErrorParsingShowOutputValues".
        /// </summary>
        public static string DesignMain_ErrorParsingShowOutputValues { get { return GetString("DesignMain_ErrorParsingShowOutputValues"); } }

        /// <summary>
        /// Looks up a localized string for "ManageArrays_Error_IndexOutOfRange".
        /// </summary>
        public static string ManageArrays_Error_IndexOutOfRange { get { return GetString("ManageArrays_Error_IndexOutOfRange"); } }

        /// <summary>
        /// Looks up a localized string for "TrajectoryView_AtLeastOneSegmentError".
        /// </summary>
        public static string TrajectoryView_AtLeastOneSegmentError { get { return GetString("TrajectoryView_AtLeastOneSegmentError"); } }

        /// <summary>
        /// Looks up a localized string for "HomingStepsValidator_Steps14To16Triplet".
        /// </summary>
        public static string HomingStepsValidator_Steps14To16Triplet { get { return GetString("HomingStepsValidator_Steps14To16Triplet"); } }

        /// <summary>
        /// Looks up a localized string for "EventSelectNotSelected".
        /// </summary>
        public static string EventSelectNotSelected { get { return GetString("EventSelectNotSelected"); } }

        /// <summary>
        /// Looks up a localized string for "FixedValuesTT".
        /// </summary>
        public static string FixedValuesTT { get { return GetString("FixedValuesTT"); } }

        /// <summary>
        /// Looks up a localized string for "ConvertFromG_UnsupportedGCodeLines".
        /// </summary>
        public static string ConvertFromG_UnsupportedGCodeLines { get { return GetString("ConvertFromG_UnsupportedGCodeLines"); } }

        /// <summary>
        /// Looks up a localized string for "PanelConfig_AccelerationTooltip".
        /// </summary>
        public static string PanelConfig_AccelerationTooltip { get { return GetString("PanelConfig_AccelerationTooltip"); } }

        /// <summary>
        /// Looks up a localized string for "CopyToClipboard".
        /// </summary>
        public static string CopyToClipboard { get { return GetString("CopyToClipboard"); } }

        /// <summary>
        /// Looks up a localized string for "ModelUseVM_ControllerNotSupportModel".
        /// </summary>
        public static string ModelUseVM_ControllerNotSupportModel { get { return GetString("ModelUseVM_ControllerNotSupportModel"); } }

        /// <summary>
        /// Looks up a localized string for "CurrentTuning_DCBusVoltage".
        /// </summary>
        public static string CurrentTuning_DCBusVoltage { get { return GetString("CurrentTuning_DCBusVoltage"); } }

        /// <summary>
        /// Looks up a localized string for "Spring_DisableSpring".
        /// </summary>
        public static string Spring_DisableSpring { get { return GetString("Spring_DisableSpring"); } }

        /// <summary>
        /// Looks up a localized string for "DCControl_FailedCompilation".
        /// </summary>
        public static string DCControl_FailedCompilation { get { return GetString("DCControl_FailedCompilation"); } }

        /// <summary>
        /// Looks up a localized string for "StatusToolsDisabled".
        /// </summary>
        public static string StatusToolsDisabled { get { return GetString("StatusToolsDisabled"); } }

        /// <summary>
        /// Looks up a localized string for "GreenLedTT".
        /// </summary>
        public static string GreenLedTT { get { return GetString("GreenLedTT"); } }

        /// <summary>
        /// Looks up a localized string for "Status_DynBrakeMismatch_Short".
        /// </summary>
        public static string Status_DynBrakeMismatch_Short { get { return GetString("Status_DynBrakeMismatch_Short"); } }

        /// <summary>
        /// Looks up a localized string for "FloatingDIn_DInPortInputs".
        /// </summary>
        public static string FloatingDIn_DInPortInputs { get { return GetString("FloatingDIn_DInPortInputs"); } }

        /// <summary>
        /// Looks up a localized string for "Learn_NoiseRejection".
        /// </summary>
        public static string Learn_NoiseRejection { get { return GetString("Learn_NoiseRejection"); } }

        /// <summary>
        /// Looks up a localized string for "General_ModelCheck".
        /// </summary>
        public static string General_ModelCheck { get { return GetString("General_ModelCheck"); } }

        /// <summary>
        /// Looks up a localized string for "CommonStringsForceStr".
        /// </summary>
        public static string CommonStringsForceStr { get { return GetString("CommonStringsForceStr"); } }

        /// <summary>
        /// Looks up a localized string for "CurrentCommandEqual".
        /// </summary>
        public static string CurrentCommandEqual { get { return GetString("CurrentCommandEqual"); } }

        /// <summary>
        /// Looks up a localized string for "Operation_AutoUpdateParameters".
        /// </summary>
        public static string Operation_AutoUpdateParameters { get { return GetString("Operation_AutoUpdateParameters"); } }

        /// <summary>
        /// Looks up a localized string for "FloatingAlgsStats_ErrorDisablingAlgorithm".
        /// </summary>
        public static string FloatingAlgsStats_ErrorDisablingAlgorithm { get { return GetString("FloatingAlgsStats_ErrorDisablingAlgorithm"); } }

        /// <summary>
        /// Looks up a localized string for "EnableOutput".
        /// </summary>
        public static string EnableOutput { get { return GetString("EnableOutput"); } }

        /// <summary>
        /// Looks up a localized string for "CNC_OldFWDetected".
        /// </summary>
        public static string CNC_OldFWDetected { get { return GetString("CNC_OldFWDetected"); } }

        /// <summary>
        /// Looks up a localized string for "ConvertFromG_Absolute".
        /// </summary>
        public static string ConvertFromG_Absolute { get { return GetString("ConvertFromG_Absolute"); } }

        /// <summary>
        /// Looks up a localized string for "InitialVelocity".
        /// </summary>
        public static string InitialVelocity { get { return GetString("InitialVelocity"); } }

        /// <summary>
        /// Looks up a localized string for "JerkSetup_JerkValueMin".
        /// </summary>
        public static string JerkSetup_JerkValueMin { get { return GetString("JerkSetup_JerkValueMin"); } }

        /// <summary>
        /// Looks up a localized string for "StepperOpenLoopStallDetection".
        /// </summary>
        public static string StepperOpenLoopStallDetection { get { return GetString("StepperOpenLoopStallDetection"); } }

        /// <summary>
        /// Looks up a localized string for "DOutMode_InDeceleration".
        /// </summary>
        public static string DOutMode_InDeceleration { get { return GetString("DOutMode_InDeceleration"); } }

        /// <summary>
        /// Looks up a localized string for "ALS_PM_GM_CLPG_SetToExistingPerf".
        /// </summary>
        public static string ALS_PM_GM_CLPG_SetToExistingPerf { get { return GetString("ALS_PM_GM_CLPG_SetToExistingPerf"); } }

        /// <summary>
        /// Looks up a localized string for "CBOX_MotorType_VoiceCoil".
        /// </summary>
        public static string CBOX_MotorType_VoiceCoil { get { return GetString("CBOX_MotorType_VoiceCoil"); } }

        /// <summary>
        /// Looks up a localized string for "Info_Tasks".
        /// </summary>
        public static string Info_Tasks { get { return GetString("Info_Tasks"); } }

        /// <summary>
        /// Looks up a localized string for "HelpWnd_ExampleQueryAssignObject".
        /// </summary>
        public static string HelpWnd_ExampleQueryAssignObject { get { return GetString("HelpWnd_ExampleQueryAssignObject"); } }

        /// <summary>
        /// Looks up a localized string for "CommandOffset".
        /// </summary>
        public static string CommandOffset { get { return GetString("CommandOffset"); } }

        /// <summary>
        /// Looks up a localized string for "PtpMotionView_MaxDesiredMotionTimeTextBoxTT".
        /// </summary>
        public static string PtpMotionView_MaxDesiredMotionTimeTextBoxTT { get { return GetString("PtpMotionView_MaxDesiredMotionTimeTextBoxTT"); } }

        /// <summary>
        /// Looks up a localized string for "FW_ValidationVersionMismatch".
        /// </summary>
        public static string FW_ValidationVersionMismatch { get { return GetString("FW_ValidationVersionMismatch"); } }

        /// <summary>
        /// Looks up a localized string for "ECAM_Main_ApplyAll".
        /// </summary>
        public static string ECAM_Main_ApplyAll { get { return GetString("ECAM_Main_ApplyAll"); } }

        /// <summary>
        /// Looks up a localized string for "NotConnected".
        /// </summary>
        public static string NotConnected { get { return GetString("NotConnected"); } }

        /// <summary>
        /// Looks up a localized string for "EventControl_PulseWidthTT".
        /// </summary>
        public static string EventControl_PulseWidthTT { get { return GetString("EventControl_PulseWidthTT"); } }

        /// <summary>
        /// Looks up a localized string for "ResetProgress".
        /// </summary>
        public static string ResetProgress { get { return GetString("ResetProgress"); } }

        /// <summary>
        /// Looks up a localized string for "AlgName_CommutationOverwrite".
        /// </summary>
        public static string AlgName_CommutationOverwrite { get { return GetString("AlgName_CommutationOverwrite"); } }

        /// <summary>
        /// Looks up a localized string for "Info_NoUserProgramInFlash".
        /// </summary>
        public static string Info_NoUserProgramInFlash { get { return GetString("Info_NoUserProgramInFlash"); } }

        /// <summary>
        /// Looks up a localized string for "ActivateAt".
        /// </summary>
        public static string ActivateAt { get { return GetString("ActivateAt"); } }

        /// <summary>
        /// Looks up a localized string for "OutputType".
        /// </summary>
        public static string OutputType { get { return GetString("OutputType"); } }

        /// <summary>
        /// Looks up a localized string for "JitterView_MaxJitterTT".
        /// </summary>
        public static string JitterView_MaxJitterTT { get { return GetString("JitterView_MaxJitterTT"); } }

        /// <summary>
        /// Looks up a localized string for "ExternalPulseDirectionCommandDriveOverCentralIAdapter".
        /// </summary>
        public static string ExternalPulseDirectionCommandDriveOverCentralIAdapter { get { return GetString("ExternalPulseDirectionCommandDriveOverCentralIAdapter"); } }

        /// <summary>
        /// Looks up a localized string for "CurrentOpenLoop_CurrentDuration".
        /// </summary>
        public static string CurrentOpenLoop_CurrentDuration { get { return GetString("CurrentOpenLoop_CurrentDuration"); } }

        /// <summary>
        /// Looks up a localized string for "GantryOn_OFF".
        /// </summary>
        public static string GantryOn_OFF { get { return GetString("GantryOn_OFF"); } }

        /// <summary>
        /// Looks up a localized string for "IdentDataTemplates_NewResultFile".
        /// </summary>
        public static string IdentDataTemplates_NewResultFile { get { return GetString("IdentDataTemplates_NewResultFile"); } }

        /// <summary>
        /// Looks up a localized string for "SnapshotView_TakeAutoSnapshot".
        /// </summary>
        public static string SnapshotView_TakeAutoSnapshot { get { return GetString("SnapshotView_TakeAutoSnapshot"); } }

        /// <summary>
        /// Looks up a localized string for "IdentExcitationTable_Frequency".
        /// </summary>
        public static string IdentExcitationTable_Frequency { get { return GetString("IdentExcitationTable_Frequency"); } }

        /// <summary>
        /// Looks up a localized string for "Encoder_AuxiliaryEncoder".
        /// </summary>
        public static string Encoder_AuxiliaryEncoder { get { return GetString("Encoder_AuxiliaryEncoder"); } }

        /// <summary>
        /// Looks up a localized string for "Error_ActionConditionNotMet".
        /// </summary>
        public static string Error_ActionConditionNotMet { get { return GetString("Error_ActionConditionNotMet"); } }

        /// <summary>
        /// Looks up a localized string for "AlgName_GainScheduling".
        /// </summary>
        public static string AlgName_GainScheduling { get { return GetString("AlgName_GainScheduling"); } }

        /// <summary>
        /// Looks up a localized string for "AutoTuneWindow_AllowSingleStepToolTip".
        /// </summary>
        public static string AutoTuneWindow_AllowSingleStepToolTip { get { return GetString("AutoTuneWindow_AllowSingleStepToolTip"); } }

        /// <summary>
        /// Looks up a localized string for "PulseDirection_NotSupported".
        /// </summary>
        public static string PulseDirection_NotSupported { get { return GetString("PulseDirection_NotSupported"); } }

        /// <summary>
        /// Looks up a localized string for "ModeSwitching_OnPosRefLessThanThreshold".
        /// </summary>
        public static string ModeSwitching_OnPosRefLessThanThreshold { get { return GetString("ModeSwitching_OnPosRefLessThanThreshold"); } }

        /// <summary>
        /// Looks up a localized string for "ResonanceSecondOrderPole".
        /// </summary>
        public static string ResonanceSecondOrderPole { get { return GetString("ResonanceSecondOrderPole"); } }

        /// <summary>
        /// Looks up a localized string for "AppendReferenceData_ReferenceNoTimeData".
        /// </summary>
        public static string AppendReferenceData_ReferenceNoTimeData { get { return GetString("AppendReferenceData_ReferenceNoTimeData"); } }

        /// <summary>
        /// Looks up a localized string for "FloatingUPConsole_ClearOnNewSession".
        /// </summary>
        public static string FloatingUPConsole_ClearOnNewSession { get { return GetString("FloatingUPConsole_ClearOnNewSession"); } }

        /// <summary>
        /// Looks up a localized string for "ParametersDownload_DownloadParametersButton".
        /// </summary>
        public static string ParametersDownload_DownloadParametersButton { get { return GetString("ParametersDownload_DownloadParametersButton"); } }

        /// <summary>
        /// Looks up a localized string for "Error_RecordingLengthZero".
        /// </summary>
        public static string Error_RecordingLengthZero { get { return GetString("Error_RecordingLengthZero"); } }

        /// <summary>
        /// Looks up a localized string for "LoadFromFlashTip".
        /// </summary>
        public static string LoadFromFlashTip { get { return GetString("LoadFromFlashTip"); } }

        /// <summary>
        /// Looks up a localized string for "ZeroSignalLength3".
        /// </summary>
        public static string ZeroSignalLength3 { get { return GetString("ZeroSignalLength3"); } }

        /// <summary>
        /// Looks up a localized string for "Tab_Motions".
        /// </summary>
        public static string Tab_Motions { get { return GetString("Tab_Motions"); } }

        /// <summary>
        /// Looks up a localized string for "Status_PausedRecording".
        /// </summary>
        public static string Status_PausedRecording { get { return GetString("Status_PausedRecording"); } }

        /// <summary>
        /// Looks up a localized string for "Filters_Note".
        /// </summary>
        public static string Filters_Note { get { return GetString("Filters_Note"); } }

        /// <summary>
        /// Looks up a localized string for "MotionView_EnableJerk".
        /// </summary>
        public static string MotionView_EnableJerk { get { return GetString("MotionView_EnableJerk"); } }

        /// <summary>
        /// Looks up a localized string for "Nominal360".
        /// </summary>
        public static string Nominal360 { get { return GetString("Nominal360"); } }

        /// <summary>
        /// Looks up a localized string for "Descending".
        /// </summary>
        public static string Descending { get { return GetString("Descending"); } }

        /// <summary>
        /// Looks up a localized string for "Info_Customer".
        /// </summary>
        public static string Info_Customer { get { return GetString("Info_Customer"); } }

        /// <summary>
        /// Looks up a localized string for "Info_IP".
        /// </summary>
        public static string Info_IP { get { return GetString("Info_IP"); } }

        /// <summary>
        /// Looks up a localized string for "FunctionOutParameterTypeMismatchError".
        /// </summary>
        public static string FunctionOutParameterTypeMismatchError { get { return GetString("FunctionOutParameterTypeMismatchError"); } }

        /// <summary>
        /// Looks up a localized string for "OptionsDialog_AllowLegacyFuncs".
        /// </summary>
        public static string OptionsDialog_AllowLegacyFuncs { get { return GetString("OptionsDialog_AllowLegacyFuncs"); } }

        /// <summary>
        /// Looks up a localized string for "DualStuckTime".
        /// </summary>
        public static string DualStuckTime { get { return GetString("DualStuckTime"); } }

        /// <summary>
        /// Looks up a localized string for "SignalConfigV_Show".
        /// </summary>
        public static string SignalConfigV_Show { get { return GetString("SignalConfigV_Show"); } }

        /// <summary>
        /// Looks up a localized string for "HardCodedBlocksHelpTexts_ExpressionBlockTooltip".
        /// </summary>
        public static string HardCodedBlocksHelpTexts_ExpressionBlockTooltip { get { return GetString("HardCodedBlocksHelpTexts_ExpressionBlockTooltip"); } }

        /// <summary>
        /// Looks up a localized string for "ModelSuggestVM_NoiseSensitivityTooLow".
        /// </summary>
        public static string ModelSuggestVM_NoiseSensitivityTooLow { get { return GetString("ModelSuggestVM_NoiseSensitivityTooLow"); } }

        /// <summary>
        /// Looks up a localized string for "MaxPositionError".
        /// </summary>
        public static string MaxPositionError { get { return GetString("MaxPositionError"); } }

        /// <summary>
        /// Looks up a localized string for "ManageFPGA_Error_MotorsOrThreadsOn".
        /// </summary>
        public static string ManageFPGA_Error_MotorsOrThreadsOn { get { return GetString("ManageFPGA_Error_MotorsOrThreadsOn"); } }

        /// <summary>
        /// Looks up a localized string for "Bit".
        /// </summary>
        public static string Bit { get { return GetString("Bit"); } }

        /// <summary>
        /// Looks up a localized string for "ConvertFromG_PauseCNC".
        /// </summary>
        public static string ConvertFromG_PauseCNC { get { return GetString("ConvertFromG_PauseCNC"); } }

        /// <summary>
        /// Looks up a localized string for "Info_MAC".
        /// </summary>
        public static string Info_MAC { get { return GetString("Info_MAC"); } }

        /// <summary>
        /// Looks up a localized string for "CANBus".
        /// </summary>
        public static string CANBus { get { return GetString("CANBus"); } }

        /// <summary>
        /// Looks up a localized string for "SegSetMaxVelJump_Use".
        /// </summary>
        public static string SegSetMaxVelJump_Use { get { return GetString("SegSetMaxVelJump_Use"); } }

        /// <summary>
        /// Looks up a localized string for "DesignViewer".
        /// </summary>
        public static string DesignViewer { get { return GetString("DesignViewer"); } }

        /// <summary>
        /// Looks up a localized string for "Joystick_Pos_IndirectModeTip".
        /// </summary>
        public static string Joystick_Pos_IndirectModeTip { get { return GetString("Joystick_Pos_IndirectModeTip"); } }

        /// <summary>
        /// Looks up a localized string for "CiStatus_Connecting".
        /// </summary>
        public static string CiStatus_Connecting { get { return GetString("CiStatus_Connecting"); } }

        /// <summary>
        /// Looks up a localized string for "Favorite".
        /// </summary>
        public static string Favorite { get { return GetString("Favorite"); } }

        /// <summary>
        /// Looks up a localized string for "IdeControl_ConfirmEraseUserProgram".
        /// </summary>
        public static string IdeControl_ConfirmEraseUserProgram { get { return GetString("IdeControl_ConfirmEraseUserProgram"); } }

        /// <summary>
        /// Looks up a localized string for "IdeControl_ProjectExplorer".
        /// </summary>
        public static string IdeControl_ProjectExplorer { get { return GetString("IdeControl_ProjectExplorer"); } }

        /// <summary>
        /// Looks up a localized string for "ModelUploadDownload_InvalidIntegrals".
        /// </summary>
        public static string ModelUploadDownload_InvalidIntegrals { get { return GetString("ModelUploadDownload_InvalidIntegrals"); } }

        /// <summary>
        /// Looks up a localized string for "PanelConfig_StepperResolution".
        /// </summary>
        public static string PanelConfig_StepperResolution { get { return GetString("PanelConfig_StepperResolution"); } }

        /// <summary>
        /// Looks up a localized string for "Label2".
        /// </summary>
        public static string Label2 { get { return GetString("Label2"); } }

        /// <summary>
        /// Looks up a localized string for "IdeControl_Compile".
        /// </summary>
        public static string IdeControl_Compile { get { return GetString("IdeControl_Compile"); } }

        /// <summary>
        /// Looks up a localized string for "ALS_BottomRegionNoRun_HaltAutoTune".
        /// </summary>
        public static string ALS_BottomRegionNoRun_HaltAutoTune { get { return GetString("ALS_BottomRegionNoRun_HaltAutoTune"); } }

        /// <summary>
        /// Looks up a localized string for "MoveParams_Target1Tip".
        /// </summary>
        public static string MoveParams_Target1Tip { get { return GetString("MoveParams_Target1Tip"); } }

        /// <summary>
        /// Looks up a localized string for "NPerArms".
        /// </summary>
        public static string NPerArms { get { return GetString("NPerArms"); } }

        /// <summary>
        /// Looks up a localized string for "UnsupportedMemberAxis".
        /// </summary>
        public static string UnsupportedMemberAxis { get { return GetString("UnsupportedMemberAxis"); } }

        /// <summary>
        /// Looks up a localized string for "GraphicViewerControl_StartRecordingCommandFailed".
        /// </summary>
        public static string GraphicViewerControl_StartRecordingCommandFailed { get { return GetString("GraphicViewerControl_StartRecordingCommandFailed"); } }

        /// <summary>
        /// Looks up a localized string for "ForceScheduledValuesInterpolated".
        /// </summary>
        public static string ForceScheduledValuesInterpolated { get { return GetString("ForceScheduledValuesInterpolated"); } }

        /// <summary>
        /// Looks up a localized string for "ConfigCommunication_MicroUSBRS232".
        /// </summary>
        public static string ConfigCommunication_MicroUSBRS232 { get { return GetString("ConfigCommunication_MicroUSBRS232"); } }

        /// <summary>
        /// Looks up a localized string for "ManageFPGA_CantProceed".
        /// </summary>
        public static string ManageFPGA_CantProceed { get { return GetString("ManageFPGA_CantProceed"); } }

        /// <summary>
        /// Looks up a localized string for "Axis".
        /// </summary>
        public static string Axis { get { return GetString("Axis"); } }

        /// <summary>
        /// Looks up a localized string for "InvalidSplineDegree".
        /// </summary>
        public static string InvalidSplineDegree { get { return GetString("InvalidSplineDegree"); } }

        /// <summary>
        /// Looks up a localized string for "FloatingHealth_LastSettlingTimeDetail".
        /// </summary>
        public static string FloatingHealth_LastSettlingTimeDetail { get { return GetString("FloatingHealth_LastSettlingTimeDetail"); } }

        /// <summary>
        /// Looks up a localized string for "ConvertFromG_Title".
        /// </summary>
        public static string ConvertFromG_Title { get { return GetString("ConvertFromG_Title"); } }

        /// <summary>
        /// Looks up a localized string for "Tab_CurrentTuning".
        /// </summary>
        public static string Tab_CurrentTuning { get { return GetString("Tab_CurrentTuning"); } }

        /// <summary>
        /// Looks up a localized string for "FloatingIOsFuncs_FailedSettingHiddenIOs".
        /// </summary>
        public static string FloatingIOsFuncs_FailedSettingHiddenIOs { get { return GetString("FloatingIOsFuncs_FailedSettingHiddenIOs"); } }

        /// <summary>
        /// Looks up a localized string for "Overvoltage".
        /// </summary>
        public static string Overvoltage { get { return GetString("Overvoltage"); } }

        /// <summary>
        /// Looks up a localized string for "GantryMain_SetDataRecordingSetup".
        /// </summary>
        public static string GantryMain_SetDataRecordingSetup { get { return GetString("GantryMain_SetDataRecordingSetup"); } }

        /// <summary>
        /// Looks up a localized string for "ALS_ViewModel_LoadFactoryDefaults_Failure".
        /// </summary>
        public static string ALS_ViewModel_LoadFactoryDefaults_Failure { get { return GetString("ALS_ViewModel_LoadFactoryDefaults_Failure"); } }

        /// <summary>
        /// Looks up a localized string for "InvertDirectionOfReference".
        /// </summary>
        public static string InvertDirectionOfReference { get { return GetString("InvertDirectionOfReference"); } }

        /// <summary>
        /// Looks up a localized string for "NonGantry_Info1".
        /// </summary>
        public static string NonGantry_Info1 { get { return GetString("NonGantry_Info1"); } }

        /// <summary>
        /// Looks up a localized string for "RemoteFPGA_IncorrectPassword".
        /// </summary>
        public static string RemoteFPGA_IncorrectPassword { get { return GetString("RemoteFPGA_IncorrectPassword"); } }

        /// <summary>
        /// Looks up a localized string for "IdentSetup_MinimalOutputAmplitude".
        /// </summary>
        public static string IdentSetup_MinimalOutputAmplitude { get { return GetString("IdentSetup_MinimalOutputAmplitude"); } }

        /// <summary>
        /// Looks up a localized string for "LimitByTwoAnalogInputs".
        /// </summary>
        public static string LimitByTwoAnalogInputs { get { return GetString("LimitByTwoAnalogInputs"); } }

        /// <summary>
        /// Looks up a localized string for "CiInfo_Status_Disabled".
        /// </summary>
        public static string CiInfo_Status_Disabled { get { return GetString("CiInfo_Status_Disabled"); } }

        /// <summary>
        /// Looks up a localized string for "AppNotes_DocumentsAvailable".
        /// </summary>
        public static string AppNotes_DocumentsAvailable { get { return GetString("AppNotes_DocumentsAvailable"); } }

        /// <summary>
        /// Looks up a localized string for "Menu_ClearTerminal".
        /// </summary>
        public static string Menu_ClearTerminal { get { return GetString("Menu_ClearTerminal"); } }

        /// <summary>
        /// Looks up a localized string for "CNC_SpatEventsDescription".
        /// </summary>
        public static string CNC_SpatEventsDescription { get { return GetString("CNC_SpatEventsDescription"); } }

        /// <summary>
        /// Looks up a localized string for "ParametersCopy_SelectTargetAxis".
        /// </summary>
        public static string ParametersCopy_SelectTargetAxis { get { return GetString("ParametersCopy_SelectTargetAxis"); } }

        /// <summary>
        /// Looks up a localized string for "CiFaults_6".
        /// </summary>
        public static string CiFaults_6 { get { return GetString("CiFaults_6"); } }

        /// <summary>
        /// Looks up a localized string for "MotionView_JerkInDecToolTip".
        /// </summary>
        public static string MotionView_JerkInDecToolTip { get { return GetString("MotionView_JerkInDecToolTip"); } }

        /// <summary>
        /// Looks up a localized string for "ProjectFileHandler_InvalidProjectFile".
        /// </summary>
        public static string ProjectFileHandler_InvalidProjectFile { get { return GetString("ProjectFileHandler_InvalidProjectFile"); } }

        /// <summary>
        /// Looks up a localized string for "UPSnapshotControl_ShowSnapshot".
        /// </summary>
        public static string UPSnapshotControl_ShowSnapshot { get { return GetString("UPSnapshotControl_ShowSnapshot"); } }

        /// <summary>
        /// Looks up a localized string for "ShowFromIndexTT".
        /// </summary>
        public static string ShowFromIndexTT { get { return GetString("ShowFromIndexTT"); } }

        /// <summary>
        /// Looks up a localized string for "ScaledText".
        /// </summary>
        public static string ScaledText { get { return GetString("ScaledText"); } }

        /// <summary>
        /// Looks up a localized string for "Common_OffsetSmallerThanDownSampling".
        /// </summary>
        public static string Common_OffsetSmallerThanDownSampling { get { return GetString("Common_OffsetSmallerThanDownSampling"); } }

        /// <summary>
        /// Looks up a localized string for "FloatingDOut_LoadConfigWarningStr".
        /// </summary>
        public static string FloatingDOut_LoadConfigWarningStr { get { return GetString("FloatingDOut_LoadConfigWarningStr"); } }

        /// <summary>
        /// Looks up a localized string for "ManageArrays_Error_FileParametersMismatch".
        /// </summary>
        public static string ManageArrays_Error_FileParametersMismatch { get { return GetString("ManageArrays_Error_FileParametersMismatch"); } }

        /// <summary>
        /// Looks up a localized string for "DiffOrSingle".
        /// </summary>
        public static string DiffOrSingle { get { return GetString("DiffOrSingle"); } }

        /// <summary>
        /// Looks up a localized string for "AuxUsrUnitsToolTip".
        /// </summary>
        public static string AuxUsrUnitsToolTip { get { return GetString("AuxUsrUnitsToolTip"); } }

        /// <summary>
        /// Looks up a localized string for "RunSequence_ElapsedTime".
        /// </summary>
        public static string RunSequence_ElapsedTime { get { return GetString("RunSequence_ElapsedTime"); } }

        /// <summary>
        /// Looks up a localized string for "ParametersUpload_DInModeAllAxes".
        /// </summary>
        public static string ParametersUpload_DInModeAllAxes { get { return GetString("ParametersUpload_DInModeAllAxes"); } }

        /// <summary>
        /// Looks up a localized string for "CompareToolTip".
        /// </summary>
        public static string CompareToolTip { get { return GetString("CompareToolTip"); } }

        /// <summary>
        /// Looks up a localized string for "ERR".
        /// </summary>
        public static string ERR { get { return GetString("ERR"); } }

        /// <summary>
        /// Looks up a localized string for "Tab_Model".
        /// </summary>
        public static string Tab_Model { get { return GetString("Tab_Model"); } }

        /// <summary>
        /// Looks up a localized string for "MotionSegmentTooShort".
        /// </summary>
        public static string MotionSegmentTooShort { get { return GetString("MotionSegmentTooShort"); } }

        /// <summary>
        /// Looks up a localized string for "ReadFromTheControllerTT".
        /// </summary>
        public static string ReadFromTheControllerTT { get { return GetString("ReadFromTheControllerTT"); } }

        /// <summary>
        /// Looks up a localized string for "Spline_TableChangesLost".
        /// </summary>
        public static string Spline_TableChangesLost { get { return GetString("Spline_TableChangesLost"); } }

        /// <summary>
        /// Looks up a localized string for "InsertSnippet".
        /// </summary>
        public static string InsertSnippet { get { return GetString("InsertSnippet"); } }

        /// <summary>
        /// Looks up a localized string for "MaxDynamicAllocationValueError".
        /// </summary>
        public static string MaxDynamicAllocationValueError { get { return GetString("MaxDynamicAllocationValueError"); } }

        /// <summary>
        /// Looks up a localized string for "NavigationShortcutsList".
        /// </summary>
        public static string NavigationShortcutsList { get { return GetString("NavigationShortcutsList"); } }

        /// <summary>
        /// Looks up a localized string for "ALS_AdvancedView_TuningQualityEstimation".
        /// </summary>
        public static string ALS_AdvancedView_TuningQualityEstimation { get { return GetString("ALS_AdvancedView_TuningQualityEstimation"); } }

        /// <summary>
        /// Looks up a localized string for "CornerAxesMustMatchMotionAxes".
        /// </summary>
        public static string CornerAxesMustMatchMotionAxes { get { return GetString("CornerAxesMustMatchMotionAxes"); } }

        /// <summary>
        /// Looks up a localized string for "Error_CantSwitchToGantryMode".
        /// </summary>
        public static string Error_CantSwitchToGantryMode { get { return GetString("Error_CantSwitchToGantryMode"); } }

        /// <summary>
        /// Looks up a localized string for "ManualReleaseCommandWithProtection".
        /// </summary>
        public static string ManualReleaseCommandWithProtection { get { return GetString("ManualReleaseCommandWithProtection"); } }

        /// <summary>
        /// Looks up a localized string for "CncView_VectorRefVel".
        /// </summary>
        public static string CncView_VectorRefVel { get { return GetString("CncView_VectorRefVel"); } }

        /// <summary>
        /// Looks up a localized string for "DesignMain_OptimizationInProgress".
        /// </summary>
        public static string DesignMain_OptimizationInProgress { get { return GetString("DesignMain_OptimizationInProgress"); } }

        /// <summary>
        /// Looks up a localized string for "RemoteSupport".
        /// </summary>
        public static string RemoteSupport { get { return GetString("RemoteSupport"); } }

        /// <summary>
        /// Looks up a localized string for "CBOX_DUUType_Radian".
        /// </summary>
        public static string CBOX_DUUType_Radian { get { return GetString("CBOX_DUUType_Radian"); } }

        /// <summary>
        /// Looks up a localized string for "EncodersRangeView_Enc2Name".
        /// </summary>
        public static string EncodersRangeView_Enc2Name { get { return GetString("EncodersRangeView_Enc2Name"); } }

        /// <summary>
        /// Looks up a localized string for "Status_UPRunning".
        /// </summary>
        public static string Status_UPRunning { get { return GetString("Status_UPRunning"); } }

        /// <summary>
        /// Looks up a localized string for "Enabled".
        /// </summary>
        public static string Enabled { get { return GetString("Enabled"); } }

        /// <summary>
        /// Looks up a localized string for "LastFileInDirectoryReached".
        /// </summary>
        public static string LastFileInDirectoryReached { get { return GetString("LastFileInDirectoryReached"); } }

        /// <summary>
        /// Looks up a localized string for "Spline_NoMemberAxes".
        /// </summary>
        public static string Spline_NoMemberAxes { get { return GetString("Spline_NoMemberAxes"); } }

        /// <summary>
        /// Looks up a localized string for "DirectionControlNoEffect".
        /// </summary>
        public static string DirectionControlNoEffect { get { return GetString("DirectionControlNoEffect"); } }

        /// <summary>
        /// Looks up a localized string for "Statuses1".
        /// </summary>
        public static string Statuses1 { get { return GetString("Statuses1"); } }

        /// <summary>
        /// Looks up a localized string for "OscilloscopeVectorEnableTT".
        /// </summary>
        public static string OscilloscopeVectorEnableTT { get { return GetString("OscilloscopeVectorEnableTT"); } }

        /// <summary>
        /// Looks up a localized string for "CurrentCommand_DisableCurrentCommand".
        /// </summary>
        public static string CurrentCommand_DisableCurrentCommand { get { return GetString("CurrentCommand_DisableCurrentCommand"); } }

        /// <summary>
        /// Looks up a localized string for "RepeatedMotion_RepeatUPMode".
        /// </summary>
        public static string RepeatedMotion_RepeatUPMode { get { return GetString("RepeatedMotion_RepeatUPMode"); } }

        /// <summary>
        /// Looks up a localized string for "CtrlPrmsNote".
        /// </summary>
        public static string CtrlPrmsNote { get { return GetString("CtrlPrmsNote"); } }

        /// <summary>
        /// Looks up a localized string for "ArrayIndexOutOfRangeError".
        /// </summary>
        public static string ArrayIndexOutOfRangeError { get { return GetString("ArrayIndexOutOfRangeError"); } }

        /// <summary>
        /// Looks up a localized string for "Both".
        /// </summary>
        public static string Both { get { return GetString("Both"); } }

        /// <summary>
        /// Looks up a localized string for "PropertiesBlockDialogWindow_DisabledInput".
        /// </summary>
        public static string PropertiesBlockDialogWindow_DisabledInput { get { return GetString("PropertiesBlockDialogWindow_DisabledInput"); } }

        /// <summary>
        /// Looks up a localized string for "FreqError".
        /// </summary>
        public static string FreqError { get { return GetString("FreqError"); } }

        /// <summary>
        /// Looks up a localized string for "BuiltInBlocksFactory_SumBlockAlreadyCreated".
        /// </summary>
        public static string BuiltInBlocksFactory_SumBlockAlreadyCreated { get { return GetString("BuiltInBlocksFactory_SumBlockAlreadyCreated"); } }

        /// <summary>
        /// Looks up a localized string for "SaveChangesToFlash2".
        /// </summary>
        public static string SaveChangesToFlash2 { get { return GetString("SaveChangesToFlash2"); } }

        /// <summary>
        /// Looks up a localized string for "BlocksDataContainer_InvalidLibraryFileFormat".
        /// </summary>
        public static string BlocksDataContainer_InvalidLibraryFileFormat { get { return GetString("BlocksDataContainer_InvalidLibraryFileFormat"); } }

        /// <summary>
        /// Looks up a localized string for "BrakeLockToolTip".
        /// </summary>
        public static string BrakeLockToolTip { get { return GetString("BrakeLockToolTip"); } }

        /// <summary>
        /// Looks up a localized string for "HardStopByHighErrorDescription".
        /// </summary>
        public static string HardStopByHighErrorDescription { get { return GetString("HardStopByHighErrorDescription"); } }

        /// <summary>
        /// Looks up a localized string for "MaximalPosition".
        /// </summary>
        public static string MaximalPosition { get { return GetString("MaximalPosition"); } }

        /// <summary>
        /// Looks up a localized string for "DontShowMessageAgain".
        /// </summary>
        public static string DontShowMessageAgain { get { return GetString("DontShowMessageAgain"); } }

        /// <summary>
        /// Looks up a localized string for "BatchConverter_ConversionFailure".
        /// </summary>
        public static string BatchConverter_ConversionFailure { get { return GetString("BatchConverter_ConversionFailure"); } }

        /// <summary>
        /// Looks up a localized string for "CNC_SpatEventsTableDescription".
        /// </summary>
        public static string CNC_SpatEventsTableDescription { get { return GetString("CNC_SpatEventsTableDescription"); } }

        /// <summary>
        /// Looks up a localized string for "ShowFromIndexTip".
        /// </summary>
        public static string ShowFromIndexTip { get { return GetString("ShowFromIndexTip"); } }

        /// <summary>
        /// Looks up a localized string for "PowerSupply".
        /// </summary>
        public static string PowerSupply { get { return GetString("PowerSupply"); } }

        /// <summary>
        /// Looks up a localized string for "BinomialCoeff_InvalidArguments".
        /// </summary>
        public static string BinomialCoeff_InvalidArguments { get { return GetString("BinomialCoeff_InvalidArguments"); } }

        /// <summary>
        /// Looks up a localized string for "ProblemDescription".
        /// </summary>
        public static string ProblemDescription { get { return GetString("ProblemDescription"); } }

        /// <summary>
        /// Looks up a localized string for "ComboBoxItem_AuxEvent2".
        /// </summary>
        public static string ComboBoxItem_AuxEvent2 { get { return GetString("ComboBoxItem_AuxEvent2"); } }

        /// <summary>
        /// Looks up a localized string for "StepperCurrentsInMotion".
        /// </summary>
        public static string StepperCurrentsInMotion { get { return GetString("StepperCurrentsInMotion"); } }

        /// <summary>
        /// Looks up a localized string for "TableError".
        /// </summary>
        public static string TableError { get { return GetString("TableError"); } }

        /// <summary>
        /// Looks up a localized string for "LoggingGap".
        /// </summary>
        public static string LoggingGap { get { return GetString("LoggingGap"); } }

        /// <summary>
        /// Looks up a localized string for "One_On".
        /// </summary>
        public static string One_On { get { return GetString("One_On"); } }

        /// <summary>
        /// Looks up a localized string for "ConvertG_ToXML_FirstLineMustBeG0".
        /// </summary>
        public static string ConvertG_ToXML_FirstLineMustBeG0 { get { return GetString("ConvertG_ToXML_FirstLineMustBeG0"); } }

        /// <summary>
        /// Looks up a localized string for "HighPos".
        /// </summary>
        public static string HighPos { get { return GetString("HighPos"); } }

        /// <summary>
        /// Looks up a localized string for "FinishWizard".
        /// </summary>
        public static string FinishWizard { get { return GetString("FinishWizard"); } }

        /// <summary>
        /// Looks up a localized string for "StallSensitivityTT".
        /// </summary>
        public static string StallSensitivityTT { get { return GetString("StallSensitivityTT"); } }

        /// <summary>
        /// Looks up a localized string for "Text_MessageReference".
        /// </summary>
        public static string Text_MessageReference { get { return GetString("Text_MessageReference"); } }

        /// <summary>
        /// Looks up a localized string for "AddToExistingChart".
        /// </summary>
        public static string AddToExistingChart { get { return GetString("AddToExistingChart"); } }

        /// <summary>
        /// Looks up a localized string for "UnsupportedOperation".
        /// </summary>
        public static string UnsupportedOperation { get { return GetString("UnsupportedOperation"); } }

        /// <summary>
        /// Looks up a localized string for "FindWnd_BuiltIn".
        /// </summary>
        public static string FindWnd_BuiltIn { get { return GetString("FindWnd_BuiltIn"); } }

        /// <summary>
        /// Looks up a localized string for "Dialog_Title_ExtendedStatuses".
        /// </summary>
        public static string Dialog_Title_ExtendedStatuses { get { return GetString("Dialog_Title_ExtendedStatuses"); } }

        /// <summary>
        /// Looks up a localized string for "VelSat".
        /// </summary>
        public static string VelSat { get { return GetString("VelSat"); } }

        /// <summary>
        /// Looks up a localized string for "ContextMenu_MoveUp".
        /// </summary>
        public static string ContextMenu_MoveUp { get { return GetString("ContextMenu_MoveUp"); } }

        /// <summary>
        /// Looks up a localized string for "Tab_DiscreteOutputs".
        /// </summary>
        public static string Tab_DiscreteOutputs { get { return GetString("Tab_DiscreteOutputs"); } }

        /// <summary>
        /// Looks up a localized string for "FloatingHealth_HealthAndPerformance".
        /// </summary>
        public static string FloatingHealth_HealthAndPerformance { get { return GetString("FloatingHealth_HealthAndPerformance"); } }

        /// <summary>
        /// Looks up a localized string for "PosErrorThresholdLabel".
        /// </summary>
        public static string PosErrorThresholdLabel { get { return GetString("PosErrorThresholdLabel"); } }

        /// <summary>
        /// Looks up a localized string for "LinearAmplifierFullScaleTT".
        /// </summary>
        public static string LinearAmplifierFullScaleTT { get { return GetString("LinearAmplifierFullScaleTT"); } }

        /// <summary>
        /// Looks up a localized string for "RS232Mismatch".
        /// </summary>
        public static string RS232Mismatch { get { return GetString("RS232Mismatch"); } }

        /// <summary>
        /// Looks up a localized string for "RemoteFPGA_CantProceed".
        /// </summary>
        public static string RemoteFPGA_CantProceed { get { return GetString("RemoteFPGA_CantProceed"); } }

        /// <summary>
        /// Looks up a localized string for "UnrecognizedOperatorError".
        /// </summary>
        public static string UnrecognizedOperatorError { get { return GetString("UnrecognizedOperatorError"); } }

        /// <summary>
        /// Looks up a localized string for "CommonStringsLooseChanges".
        /// </summary>
        public static string CommonStringsLooseChanges { get { return GetString("CommonStringsLooseChanges"); } }

        /// <summary>
        /// Looks up a localized string for "Direction_InvertCurrDirToolTip".
        /// </summary>
        public static string Direction_InvertCurrDirToolTip { get { return GetString("Direction_InvertCurrDirToolTip"); } }

        /// <summary>
        /// Looks up a localized string for "CNC_SaveDefaultFailed".
        /// </summary>
        public static string CNC_SaveDefaultFailed { get { return GetString("CNC_SaveDefaultFailed"); } }

        /// <summary>
        /// Looks up a localized string for "ModelUseVM_NoModelDefined".
        /// </summary>
        public static string ModelUseVM_NoModelDefined { get { return GetString("ModelUseVM_NoModelDefined"); } }

        /// <summary>
        /// Looks up a localized string for "ControllerErrorLogFailed".
        /// </summary>
        public static string ControllerErrorLogFailed { get { return GetString("ControllerErrorLogFailed"); } }

        /// <summary>
        /// Looks up a localized string for "DownloadParametersToController".
        /// </summary>
        public static string DownloadParametersToController { get { return GetString("DownloadParametersToController"); } }

        /// <summary>
        /// Looks up a localized string for "MotionModeToolTip".
        /// </summary>
        public static string MotionModeToolTip { get { return GetString("MotionModeToolTip"); } }

        /// <summary>
        /// Looks up a localized string for "Statuses_CycleTime".
        /// </summary>
        public static string Statuses_CycleTime { get { return GetString("Statuses_CycleTime"); } }

        /// <summary>
        /// Looks up a localized string for "HallAngleTT".
        /// </summary>
        public static string HallAngleTT { get { return GetString("HallAngleTT"); } }

        /// <summary>
        /// Looks up a localized string for "CogWheel".
        /// </summary>
        public static string CogWheel { get { return GetString("CogWheel"); } }

        /// <summary>
        /// Looks up a localized string for "IndexExceedsAllowedRangeError".
        /// </summary>
        public static string IndexExceedsAllowedRangeError { get { return GetString("IndexExceedsAllowedRangeError"); } }

        /// <summary>
        /// Looks up a localized string for "ALS_PM_GM_CLPG_GainMargin".
        /// </summary>
        public static string ALS_PM_GM_CLPG_GainMargin { get { return GetString("ALS_PM_GM_CLPG_GainMargin"); } }

        /// <summary>
        /// Looks up a localized string for "LockSource_AuxiliaryIndex".
        /// </summary>
        public static string LockSource_AuxiliaryIndex { get { return GetString("LockSource_AuxiliaryIndex"); } }

        /// <summary>
        /// Looks up a localized string for "VoltageUnit".
        /// </summary>
        public static string VoltageUnit { get { return GetString("VoltageUnit"); } }

        /// <summary>
        /// Looks up a localized string for "SaveAsDesignFile".
        /// </summary>
        public static string SaveAsDesignFile { get { return GetString("SaveAsDesignFile"); } }

        /// <summary>
        /// Looks up a localized string for "SysIncludesRLS".
        /// </summary>
        public static string SysIncludesRLS { get { return GetString("SysIncludesRLS"); } }

        /// <summary>
        /// Looks up a localized string for "IDEStatuses_StepLow".
        /// </summary>
        public static string IDEStatuses_StepLow { get { return GetString("IDEStatuses_StepLow"); } }

        /// <summary>
        /// Looks up a localized string for "LoadMass".
        /// </summary>
        public static string LoadMass { get { return GetString("LoadMass"); } }

        /// <summary>
        /// Looks up a localized string for "ContextMenuHandler_ShowVerticalMarkers".
        /// </summary>
        public static string ContextMenuHandler_ShowVerticalMarkers { get { return GetString("ContextMenuHandler_ShowVerticalMarkers"); } }

        /// <summary>
        /// Looks up a localized string for "BitOperation".
        /// </summary>
        public static string BitOperation { get { return GetString("BitOperation"); } }

        /// <summary>
        /// Looks up a localized string for "SplineBufferView_SplineDegreeTip".
        /// </summary>
        public static string SplineBufferView_SplineDegreeTip { get { return GetString("SplineBufferView_SplineDegreeTip"); } }

        /// <summary>
        /// Looks up a localized string for "BreakDesc".
        /// </summary>
        public static string BreakDesc { get { return GetString("BreakDesc"); } }

        /// <summary>
        /// Looks up a localized string for "MasterAxis".
        /// </summary>
        public static string MasterAxis { get { return GetString("MasterAxis"); } }

        /// <summary>
        /// Looks up a localized string for "IdentSetup_LimitationsExcitationAmplitude".
        /// </summary>
        public static string IdentSetup_LimitationsExcitationAmplitude { get { return GetString("IdentSetup_LimitationsExcitationAmplitude"); } }

        /// <summary>
        /// Looks up a localized string for "UseQuietNotifications".
        /// </summary>
        public static string UseQuietNotifications { get { return GetString("UseQuietNotifications"); } }

        /// <summary>
        /// Looks up a localized string for "AbsoluteTargetLabel".
        /// </summary>
        public static string AbsoluteTargetLabel { get { return GetString("AbsoluteTargetLabel"); } }

        /// <summary>
        /// Looks up a localized string for "LinearLoadMotionLabel".
        /// </summary>
        public static string LinearLoadMotionLabel { get { return GetString("LinearLoadMotionLabel"); } }

        /// <summary>
        /// Looks up a localized string for "MotorOnOffDescription".
        /// </summary>
        public static string MotorOnOffDescription { get { return GetString("MotorOnOffDescription"); } }

        /// <summary>
        /// Looks up a localized string for "SlowApproach_NewSpeed".
        /// </summary>
        public static string SlowApproach_NewSpeed { get { return GetString("SlowApproach_NewSpeed"); } }

        /// <summary>
        /// Looks up a localized string for "SegWaitMulti_ArrayItemsToWrite".
        /// </summary>
        public static string SegWaitMulti_ArrayItemsToWrite { get { return GetString("SegWaitMulti_ArrayItemsToWrite"); } }

        /// <summary>
        /// Looks up a localized string for "PositionControl".
        /// </summary>
        public static string PositionControl { get { return GetString("PositionControl"); } }

        /// <summary>
        /// Looks up a localized string for "Title_ImprovedPosErr".
        /// </summary>
        public static string Title_ImprovedPosErr { get { return GetString("Title_ImprovedPosErr"); } }

        /// <summary>
        /// Looks up a localized string for "JumpsOf16".
        /// </summary>
        public static string JumpsOf16 { get { return GetString("JumpsOf16"); } }

        /// <summary>
        /// Looks up a localized string for "LockControl_LockCounterTT".
        /// </summary>
        public static string LockControl_LockCounterTT { get { return GetString("LockControl_LockCounterTT"); } }

        /// <summary>
        /// Looks up a localized string for "Error_AtLeastOneParamMustBeSelected".
        /// </summary>
        public static string Error_AtLeastOneParamMustBeSelected { get { return GetString("Error_AtLeastOneParamMustBeSelected"); } }

        /// <summary>
        /// Looks up a localized string for "SplineBufferView_AbortTip".
        /// </summary>
        public static string SplineBufferView_AbortTip { get { return GetString("SplineBufferView_AbortTip"); } }

        /// <summary>
        /// Looks up a localized string for "JerkHandler_Tooltip_Dec".
        /// </summary>
        public static string JerkHandler_Tooltip_Dec { get { return GetString("JerkHandler_Tooltip_Dec"); } }

        /// <summary>
        /// Looks up a localized string for "FW_BootModeNote".
        /// </summary>
        public static string FW_BootModeNote { get { return GetString("FW_BootModeNote"); } }

        /// <summary>
        /// Looks up a localized string for "NewTestDlg_OptionalSelect".
        /// </summary>
        public static string NewTestDlg_OptionalSelect { get { return GetString("NewTestDlg_OptionalSelect"); } }

        /// <summary>
        /// Looks up a localized string for "GeneralShortcuts".
        /// </summary>
        public static string GeneralShortcuts { get { return GetString("GeneralShortcuts"); } }

        /// <summary>
        /// Looks up a localized string for "Seg_3".
        /// </summary>
        public static string Seg_3 { get { return GetString("Seg_3"); } }

        /// <summary>
        /// Looks up a localized string for "Seg_7".
        /// </summary>
        public static string Seg_7 { get { return GetString("Seg_7"); } }

        /// <summary>
        /// Looks up a localized string for "FloatingWindowTitle".
        /// </summary>
        public static string FloatingWindowTitle { get { return GetString("FloatingWindowTitle"); } }

        /// <summary>
        /// Looks up a localized string for "EasyDataRecView_FPosStat7".
        /// </summary>
        public static string EasyDataRecView_FPosStat7 { get { return GetString("EasyDataRecView_FPosStat7"); } }

        /// <summary>
        /// Looks up a localized string for "JerkSetup_InvalidDecelJerkValue".
        /// </summary>
        public static string JerkSetup_InvalidDecelJerkValue { get { return GetString("JerkSetup_InvalidDecelJerkValue"); } }

        /// <summary>
        /// Looks up a localized string for "RequiredPerformances_MinimalJitterTuningSetup".
        /// </summary>
        public static string RequiredPerformances_MinimalJitterTuningSetup { get { return GetString("RequiredPerformances_MinimalJitterTuningSetup"); } }

        /// <summary>
        /// Looks up a localized string for "GainControlFilter".
        /// </summary>
        public static string GainControlFilter { get { return GetString("GainControlFilter"); } }

        /// <summary>
        /// Looks up a localized string for "QuickCommands".
        /// </summary>
        public static string QuickCommands { get { return GetString("QuickCommands"); } }

        /// <summary>
        /// Looks up a localized string for "CreatedBy".
        /// </summary>
        public static string CreatedBy { get { return GetString("CreatedBy"); } }

        /// <summary>
        /// Looks up a localized string for "Note".
        /// </summary>
        public static string Note { get { return GetString("Note"); } }

        /// <summary>
        /// Looks up a localized string for "FailedCreatingChart".
        /// </summary>
        public static string FailedCreatingChart { get { return GetString("FailedCreatingChart"); } }

        /// <summary>
        /// Looks up a localized string for "Error_PIDtoPIVConversion".
        /// </summary>
        public static string Error_PIDtoPIVConversion { get { return GetString("Error_PIDtoPIVConversion"); } }

        /// <summary>
        /// Looks up a localized string for "GraphicViewerControl_CalculatedUsingVectors".
        /// </summary>
        public static string GraphicViewerControl_CalculatedUsingVectors { get { return GetString("GraphicViewerControl_CalculatedUsingVectors"); } }

        /// <summary>
        /// Looks up a localized string for "DisableCommandToolTip".
        /// </summary>
        public static string DisableCommandToolTip { get { return GetString("DisableCommandToolTip"); } }

        /// <summary>
        /// Looks up a localized string for "IdeControl_LocalsWatchWindow".
        /// </summary>
        public static string IdeControl_LocalsWatchWindow { get { return GetString("IdeControl_LocalsWatchWindow"); } }

        /// <summary>
        /// Looks up a localized string for "TemperatureRange_ScheduleTemp2ToolTip".
        /// </summary>
        public static string TemperatureRange_ScheduleTemp2ToolTip { get { return GetString("TemperatureRange_ScheduleTemp2ToolTip"); } }

        /// <summary>
        /// Looks up a localized string for "ReportWriter_AutoTunePIVOptimizationReport".
        /// </summary>
        public static string ReportWriter_AutoTunePIVOptimizationReport { get { return GetString("ReportWriter_AutoTunePIVOptimizationReport"); } }
    }
}
