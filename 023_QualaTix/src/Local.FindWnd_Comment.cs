/*
 * Exposes each interface text as a static, read-only property of Local whose getter passes a key
 * string to GetString and returns the result. In every property shown here the key literal is
 * spelled exactly like the property name. GetString receives only that literal, so renaming a
 * property leaves its lookup unchanged, while editing the literal changes which text is fetched.
 * Nothing is cached and no state is shared: every read calls GetString again, and the properties
 * neither depend on each other nor need any call order. Several doc comments contain {0} or {1},
 * so those texts are format patterns that still need their arguments filled in before display.
 * Texts that read the same, such as the two "Apply" and two "Wizard" entries, still have separate
 * keys and so can be looked up or changed independently.
 */
using System;

namespace QualaTix
{
    public partial class Local
    {
        /// <summary>
        /// Searches the specified directory for a file based on the specified criteria.
        /// </summary>
		public static string FindWnd_Comment { get { return GetString("FindWnd_Comment"); } }

        /// <summary>
        /// Enter 4-digit hexadecimal value or leave empty for default.
        /// </summary>
		public static string ConfigCommunication_CANBaseAddressTT { get { return GetString("ConfigCommunication_CANBaseAddressTT"); } }

        /// <summary>
        /// Search direction
        /// </summary>
		public static string PanelConfig_SearchDirection { get { return GetString("PanelConfig_SearchDirection"); } }

        /// <summary>
        /// Remove All
        /// </summary>
		public static string RemoveAll { get { return GetString("RemoveAll"); } }

        /// <summary>
        /// Started.
        /// </summary>
		public static string Status_Started { get { return GetString("Status_Started"); } }

        /// <summary>
        /// Error! parameter learning failed.
        /// </summary>
		public static string Learn_FaultParams { get { return GetString("Learn_FaultParams"); } }

        /// <summary>
        /// Power temperature warning
        /// </summary>
		public static string PwrTempWarn { get { return GetString("PwrTempWarn"); } }

        /// <summary>
        /// Invalid SDO syntax.
        /// </summary>
		public static string Error_InvalidSDOSyntax { get { return GetString("Error_InvalidSDOSyntax"); } }

        /// <summary>
        /// Motor type: Voice Coil
        /// </summary>
		public static string MotorTypeVoiceCoil { get { return GetString("MotorTypeVoiceCoil"); } }

        /// <summary>
        /// Factor =
        /// </summary>
		public static string PanelConfig_DisplayUserUnitsFactor { get { return GetString("PanelConfig_DisplayUserUnitsFactor"); } }

        /// <summary>
        /// Equal to
        /// </summary>
		public static string TrigTypeInfoText_EqualTo { get { return GetString("TrigTypeInfoText_EqualTo"); } }

        /// <summary>
        /// Reduced noise
        /// </summary>
		public static string ALS_AdvancedView_ReducedNoise { get { return GetString("ALS_AdvancedView_ReducedNoise"); } }

        /// <summary>
        /// Minimal output amplitude:
        /// </summary>
		public static string IdentSetup_MinimalOutputAmplitudeTT { get { return GetString("IdentSetup_MinimalOutputAmplitudeTT"); } }

        /// <summary>
        /// Segment is a linear motion - End Position = Target 1.
        /// </summary>
		public static string Seg_LinearMotion { get { return GetString("Seg_LinearMotion"); } }

        /// <summary>
        /// First
        /// </summary>
		public static string First { get { return GetString("First"); } }

        /// <summary>
        /// Target 1:
        /// </summary>
		public static string MoveParamsLabels_Target1 { get { return GetString("MoveParamsLabels_Target1"); } }

        /// <summary>
        /// &amp;H
        /// </summary>
		public static string AndHex { get { return GetString("AndHex"); } }

        /// <summary>
        /// Point To Point counter value
        /// </summary>
		public static string PointToPoint_CounterTT { get { return GetString("PointToPoint_CounterTT"); } }

        /// <summary>
        /// Compensation filters table
        /// </summary>
		public static string CompFiltTableTitle { get { return GetString("CompFiltTableTitle"); } }

        /// <summary>
        /// Begin position (e.g. +1000 or -1000)
        /// </summary>
		public static string EventControl_BeginPositionTT { get { return GetString("EventControl_BeginPositionTT"); } }

        /// <summary>
        /// Acc ffw
        /// </summary>
		public static string AccFfw { get { return GetString("AccFfw"); } }

        /// <summary>
        /// Failed due to error in testing project
        /// </summary>
		public static string RunIdentification_ConFltError { get { return GetString("RunIdentification_ConFltError"); } }

        /// <summary>
        /// Wizard
        /// </summary>
		public static string FinishWizard_Wizard { get { return GetString("FinishWizard_Wizard"); } }

        /// <summary>
        /// Guarantee better performance of the system in low frequenices by raising the normalized loop gain
        /// </summary>
		public static string ALS_AdvancedView_BetterConstantVelocityLowFreq_Help { get { return GetString("ALS_AdvancedView_BetterConstantVelocityLowFreq_Help"); } }

        /// <summary>
        /// Derivative Gain (KD)
        /// </summary>
		public static string ControlParameters_Kd { get { return GetString("ControlParameters_Kd"); } }

        /// <summary>
        /// Motion settings are incomplete. 
        /// 
        /// Please change default settings in Tools-&gt;Move Parameters or enter all motion settings for the specific motion.
        /// </summary>
		public static string Error_InvalidMotionSettings { get { return GetString("Error_InvalidMotionSettings"); } }

        /// <summary>
        /// Velocity
        /// </summary>
		public static string CommonStringsVelocityStr { get { return GetString("CommonStringsVelocityStr"); } }

        /// <summary>
        /// Desired System Bandwidth(Hz)
        /// </summary>
		public static string CurrentTuning_DesiredSystemBandwidth { get { return GetString("CurrentTuning_DesiredSystemBandwidth"); } }

        /// <summary>
        /// This value can be changed at the &apos;Logger Configuration&apos; form.
        /// </summary>
		public static string FloatingTacho_CountsPerSec { get { return GetString("FloatingTacho_CountsPerSec"); } }

        /// <summary>
        /// Failed loading DCX file. Previous file shown if opened.
        /// </summary>
		public static string DCDiagramControlM_FailedLoadingFile { get { return GetString("DCDiagramControlM_FailedLoadingFile"); } }

        /// <summary>
        /// Event Pulse Resolution not selected.
        /// </summary>
		public static string EventPulseResolutionNotSelected { get { return GetString("EventPulseResolutionNotSelected"); } }

        /// <summary>
        /// The inputs used exceed the maximum limit of digital inputs.
        /// </summary>
		public static string InputsExceedMaxLimit { get { return GetString("InputsExceedMaxLimit"); } }

        /// <summary>
        /// Saturation
        /// </summary>
		public static string Saturation { get { return GetString("Saturation"); } }

        /// <summary>
        /// Master Definitions
        /// </summary>
		public static string ECAM_Master_MasterDefinitions { get { return GetString("ECAM_Master_MasterDefinitions"); } }

        /// <summary>
        /// Noise quality upper threshold
        /// </summary>
		public static string GetAutomationData_NoiseQualityUpperThreshold { get { return GetString("GetAutomationData_NoiseQualityUpperThreshold"); } }

        /// <summary>
        /// Parameters to Log:
        /// </summary>
		public static string ParametersToLog { get { return GetString("ParametersToLog"); } }

        /// <summary>
        /// Position deviation units per sec
        /// </summary>
		public static string PDUserUnitsPerSec { get { return GetString("PDUserUnitsPerSec"); } }

        /// <summary>
        /// Breakpoints in Script files cannot be saved, prepare for Motion Studio IDE replacement please use UPLOAD for this purpose
        /// </summary>
		public static string IdeControl_BreakPointsInScriptFiles { get { return GetString("IdeControl_BreakPointsInScriptFiles"); } }

        /// <summary>
        /// Corner Min Angle from 0 to 180 (Default=0.01 Degrees)
        /// </summary>
		public static string SegCornerParams_CornerMinAngle { get { return GetString("SegCornerParams_CornerMinAngle"); } }

        /// <summary>
        /// FPGA Version: Failed getting Linear FPGA version. Can&apos;t proceed.
        /// </summary>
		public static string FPGA_CantProceed { get { return GetString("FPGA_CantProceed"); } }

        /// <summary>
        /// Go To mode
        /// </summary>
		public static string GoToMode { get { return GetString("GoToMode"); } }

        /// <summary>
        /// Axes
        /// </summary>
		public static string Text_Axes { get { return GetString("Text_Axes"); } }

        /// <summary>
        /// Auto Calculate Notch 2
        /// </summary>
		public static string ContextMenuHandler_AutoCalculateNotch { get { return GetString("ContextMenuHandler_AutoCalculateNotch"); } }

        /// <summary>
        /// Arc motion requires two axes, the Master and one more axes.
        /// </summary>
		public static string VectorModel_ArcMotionRequiresTwoAxes { get { return GetString("VectorModel_ArcMotionRequiresTwoAxes"); } }

        /// <summary>
        /// Expected params mismatch.
        /// </summary>
		public static string ParamsDataContainer_ExpectedParamsMismatch { get { return GetString("ParamsDataContainer_ExpectedParamsMismatch"); } }

        /// <summary>
        /// The time from start of recording to last packet.
        /// </summary>
		public static string TimeFromStartToLastPacketTT { get { return GetString("TimeFromStartToLastPacketTT"); } }

        /// <summary>
        /// Time frame (Range: 1 - 1024)
        /// </summary>
		public static string ChartTimeFrameRange { get { return GetString("ChartTimeFrameRange"); } }

        /// <summary>
        /// The expression GoToLable uses an undefined label.
        /// </summary>
		public static string UndefinedGoToLabelError { get { return GetString("UndefinedGoToLabelError"); } }

        /// <summary>
        /// Error while parsing Control Parameters.
        /// </summary>
		public static string DesignMain_FailedParsingControlParams { get { return GetString("DesignMain_FailedParsingControlParams"); } }

        /// <summary>
        /// No
        /// </summary>
		public static string Info_No { get { return GetString("Info_No"); } }

        /// <summary>
        /// IRMCK ECAM
        /// </summary>
		public static string Tab_ECAMGraph { get { return GetString("Tab_ECAMGraph"); } }

        /// <summary>
        /// Filter Parameters
        /// </summary>
		public static string BiQuadBlockSpecialArea_FilterParameters { get { return GetString("BiQuadBlockSpecialArea_FilterParameters"); } }

		/// <summary>
		/// Returns the text stored under the key "Force". Unlike its neighbours it has no summary,
		/// so its wording can be seen only in the resources. Like every other property it calls
		/// GetString on each read, so a caller that stores the returned string keeps the text from
		/// the moment of that read.
		/// </summary>
		public static string Force { get { return GetString("Force"); } }

        /// <summary>
        /// Performing Point to Point motion.
        /// </summary>
		public static string Status_PerformingPTPMotion { get { return GetString("Status_PerformingPTPMotion"); } }

        /// <summary>
        /// Protect the system from possible inrush by limiting the maximal bus voltage and prevent power supply resets in case of faults.
        /// Note: this parameter is ignored in system without redundancy protection.
        /// </summary>
		public static string InrushProtectToolTip { get { return GetString("InrushProtectToolTip"); } }

        /// <summary>
        /// Limit reference by Limit Input
        /// </summary>
		public static string LimitByOneAnalogInput { get { return GetString("LimitByOneAnalogInput"); } }

        /// <summary>
        /// Additional Format Parameter: String, Unicode.
        /// </summary>
		public static string Seg3dArc_AdditionalFormat { get { return GetString("Seg3dArc_AdditionalFormat"); } }

        /// <summary>
        /// (Not saved to flash)
        /// </summary>
		public static string NotSavedToFlash { get { return GetString("NotSavedToFlash"); } }

        /// <summary>
        /// Operation stopped by user.
        /// </summary>
		public static string Error_OperationStoppedByUser { get { return GetString("Error_OperationStoppedByUser"); } }

        /// <summary>
        /// Auto tune completed successfully.
        /// </summary>
		public static string AutoTune_CompletedSuccessfully { get { return GetString("AutoTune_CompletedSuccessfully"); } }

        /// <summary>
        /// Process Report
        /// </summary>
		public static string ProcessReport { get { return GetString("ProcessReport"); } }

        /// <summary>
        /// PosErr Threshold 2
        /// </summary>
		public static string HeaderLabel_PosEqTh2 { get { return GetString("HeaderLabel_PosEqTh2"); } }

        /// <summary>
        /// Uploads data records source using the &apos;Upload Sequentially&apos; and not the simultaneous method (experimental).
        /// </summary>
		public static string UseSequentialDataRecUpload { get { return GetString("UseSequentialDataRecUpload"); } }

        /// <summary>
        /// Tmp Threshold 4
        /// </summary>
		public static string HeaderLabel_TmpTh4 { get { return GetString("HeaderLabel_TmpTh4"); } }

        /// <summary>
        /// Current threshold:
        /// </summary>
		public static string StuckCurrThresholdLabel { get { return GetString("StuckCurrThresholdLabel"); } }

        /// <summary>
        /// Creation Date: {0}
        /// Number of profiles in file: {1}
        /// </summary>
		public static string CNC_ConvertedFileInfo { get { return GetString("CNC_ConvertedFileInfo"); } }

        /// <summary>
        /// For more configuration options switch to master mode or right click on another axes.
        /// </summary>
		public static string SeeConfigurationItemsBelow { get { return GetString("SeeConfigurationItemsBelow"); } }

        /// <summary>
        /// Network Time Synchronization(cycles)
        /// </summary>
		public static string OperMode_ECATStats17 { get { return GetString("OperMode_ECATStats17"); } }

        /// <summary>
        /// Trigger Type Smaller Than
        /// </summary>
		public static string TriggerTypeSmallerThan { get { return GetString("TriggerTypeSmallerThan"); } }

        /// <summary>
        /// End Speed
        /// </summary>
		public static string EndSpeed { get { return GetString("EndSpeed"); } }

        /// <summary>
        /// No Validation is made before applying current command. However future values are checked and values greater than maximal current are clipped.
        /// </summary>
		public static string ApplyCurrentCommandToolTip { get { return GetString("ApplyCurrentCommandToolTip"); } }

        /// <summary>
        /// Invalid output ID.
        /// </summary>
		public static string Error_InvalidArrayIndex { get { return GetString("Error_InvalidArrayIndex"); } }

        /// <summary>
        /// Infinity
        /// </summary>
		public static string FormatInf_Infinity { get { return GetString("FormatInf_Infinity"); } }

        /// <summary>
        /// Forces disabling of current flow. If no fault detected, axis goes to ready state.
        /// </summary>
		public static string ForceDisableCommandToolTip { get { return GetString("ForceDisableCommandToolTip"); } }

        /// <summary>
        /// Tuning quality estimation
        /// </summary>
		public static string ALS_BasicView_TuningQualityEstimation { get { return GetString("ALS_BasicView_TuningQualityEstimation"); } }

        /// <summary>
        /// Close Loop at 3dB
        /// </summary>
		public static string CloseLoop3dB { get { return GetString("CloseLoop3dB"); } }

        /// <summary>
        /// Step x axis
        /// </summary>
		public static string AnalysisPerformance_StepXAxisUsed { get { return GetString("AnalysisPerformance_StepXAxisUsed"); } }

        /// <summary>
        /// Consider cogging effect
        /// </summary>
		public static string TimeResponsePrefV_ConsiderCoggingEffect { get { return GetString("TimeResponsePrefV_ConsiderCoggingEffect"); } }

        /// <summary>
        /// Auto connect first time
        /// </summary>
		public static string AutoConnectFirst { get { return GetString("AutoConnectFirst"); } }

        /// <summary>
        /// Connect to last used COM port in this PC
        /// </summary>
		public static string ConnectToLastUsed { get { return GetString("ConnectToLastUsed"); } }

        /// <summary>
        /// Linear DC Brush or Voice Coil
        /// </summary>
		public static string LinearDCBrushOrVoiceCoil { get { return GetString("LinearDCBrushOrVoiceCoil"); } }

        /// <summary>
        /// Show Outputs Values
        /// </summary>
		public static string NormalBlockBaseWnd_ShowOutputValues { get { return GetString("NormalBlockBaseWnd_ShowOutputValues"); } }

        /// <summary>
        /// Rows
        /// </summary>
		public static string Encoder_Rows { get { return GetString("Encoder_Rows"); } }

        /// <summary>
        /// Tacho mode is only supported on version 6.7.93 and up.
        /// This version has not been detected.
        /// 
        /// Abort parameter operation?
        /// </summary>
		public static string TachoModeNotSupported { get { return GetString("TachoModeNotSupported"); } }

        /// <summary>
        /// Failed running the transformation ({0})
        /// </summary>
		public static string DesignMain_FailedRunningTransformationWithReason { get { return GetString("DesignMain_FailedRunningTransformationWithReason"); } }

        /// <summary>
        /// Backup errors
        /// </summary>
		public static string BackupErrors { get { return GetString("BackupErrors"); } }

        /// <summary>
        /// This mode is used to command a velocity that drives the axis to a specific location using the Index commands (HMO). Reads the joystick potentiometer and generates velocity commands. The joystick generated command is interpreted as position command. 
        ///	Please note that if the joystick command is too high, the reference position will exceed the maximum allowed reference velocity. In this case change the max voltage parameter in Tools -&gt; Command Parameters.
        ///	To achieve 10,000 user units/sec velocity from joystick:
        ///	Calculate the required usu : rpm = (usu * 60 * 1,000)/(counts per rev * 1,000).
        ///	Set the maximal tach calibration = 10,000 usu / rpm.
        ///	To achieve 600 user units/sec velocity from joystick:
        ///	Calculate the required usu : rpm = (usu * 60 * 1,000)/(counts per rev * 1,000).
        ///	Set the maximal tach calibration = 600 usu/rpm.
        /// </summary>
		public static string Joystick_Vel_IndirectModeDescription { get { return GetString("Joystick_Vel_IndirectModeDescription"); } }

        /// <summary>
        /// Floating IO&apos;s Functions supported only for Master products.
        /// </summary>
		public static string FloatingIOsFuncs_SupportedOnlyForMasterProducts { get { return GetString("FloatingIOsFuncs_SupportedOnlyForMasterProducts"); } }

        /// <summary>
        /// Invalid negative position limit.
        /// Set a valid value in parameters 39 and/or 118.
        /// </summary>
		public static string InvalidReversePositionLimit { get { return GetString("InvalidReversePositionLimit"); } }

        /// <summary>
        /// Error Par
        /// </summary>
		public static string Error_Par { get { return GetString("Error_Par"); } }

        /// <summary>
        /// Indexes Range : 1-F
        /// </summary>
		public static string IndexesRange { get { return GetString("IndexesRange"); } }

        /// <summary>
        /// Tuning is needed, Please follow the next steps:
        /// 
        ///  1. Apply the resonance filters according to plant.
        ///  2. Set phase margin to 75 degrees.
        ///  3. Set desired bandwidth.
        ///  4. At &apos;Notch Filters Setup&apos; form calculate notch filters to match the resonances.
        ///  5. Need to tune velocity gains.
        /// </summary>
		public static string ExternalPDAmplifier_TuningNeeded { get { return GetString("ExternalPDAmplifier_TuningNeeded"); } }

        /// <summary>
        /// Apply
        /// </summary>
		public static string FromBlockDialogWnd_Apply { get { return GetString("FromBlockDialogWnd_Apply"); } }

        /// <summary>
        /// UP/DOWN 
        /// </summary>
		public static string Joystick_Vel_IndirectMode { get { return GetString("Joystick_Vel_IndirectMode"); } }

        /// <summary>
        /// to
        /// </summary>
		public static string IntoConFltSnapVal1 { get { return GetString("IntoConFltSnapVal1"); } }

        /// <summary>
        /// Save to Flash
        /// </summary>
		public static string ParametersDownload_SaveToFlash { get { return GetString("ParametersDownload_SaveToFlash"); } }

        /// <summary>
        /// Min VBus:
        /// </summary>
		public static string MinVBus { get { return GetString("MinVBus"); } }

        /// <summary>
        /// Should label type appear in the tooltips and textbox.
        /// </summary>
		public static string Tools_User_LabelToolTip { get { return GetString("Tools_User_LabelToolTip"); } }

        /// <summary>
        /// Control parameters not modified.
        /// </summary>
		public static string ErrorControlParamsNotModified { get { return GetString("ErrorControlParamsNotModified"); } }

        /// <summary>
        /// Load default filters
        /// </summary>
		public static string ALS_PM_GM_CLPG_LoadUserDefaults { get { return GetString("ALS_PM_GM_CLPG_LoadUserDefaults"); } }

        /// <summary>
        /// \\Name\\UDP\\{0}">[{0} : Controller&apos;s IP Address]
        /// </summary>
		public static string ClientName { get { return GetString("ClientName"); } }

        /// <summary>
        /// Overtravels mask to go to CW index direction.
        /// </summary>
		public static string CBOX_HIndexDir_RevCCW { get { return GetString("CBOX_HIndexDir_RevCCW"); } }

        /// <summary>
        /// Minimum: 4 us (Required only for firmware older than version 6.7.58).
        /// </summary>
		public static string EventControl_PulseWidthTooltipMicro { get { return GetString("EventControl_PulseWidthTooltipMicro"); } }

        /// <summary>
        /// Velocity integrator limit
        /// </summary>
		public static string ControlParameters_VelIntegralLimit { get { return GetString("ControlParameters_VelIntegralLimit"); } }

        /// <summary>
        /// Copy
        /// </summary>
		public static string Copy { get { return GetString("Copy"); } }

        /// <summary>
        /// Upon entering In Target (settle time).
        /// </summary>
		public static string InTargetToolTip { get { return GetString("InTargetToolTip"); } }

        /// <summary>
        /// Target torque:
        /// </summary>
		public static string OperMode_TargetTorque { get { return GetString("OperMode_TargetTorque"); } }

        /// <summary>
        /// UI design: Unsupported ComponentType.
        /// </summary>
		public static string FactorHelper_UnsupportedComponentType { get { return GetString("FactorHelper_UnsupportedComponentType"); } }

        /// <summary>
        /// Apply
        /// </summary>
		public static string TriggerDataV_Apply { get { return GetString("TriggerDataV_Apply"); } }

        /// <summary>
        /// Verify Checksum
        /// </summary>
		public static string ParametersDownload_VerifyChecksum { get { return GetString("ParametersDownload_VerifyChecksum"); } }

        /// <summary>
        /// Output as ABZ
        /// </summary>
		public static string OutputABZ { get { return GetString("OutputABZ"); } }

        /// <summary>
        /// Calculated FFW values are in use.
        /// </summary>
		public static string ModelUseV_CalculatedFFW { get { return GetString("ModelUseV_CalculatedFFW"); } }

        /// <summary>
        /// Please enter a File or Directory name.
        /// </summary>
		public static string CreateProjectItem_SpecifyName { get { return GetString("CreateProjectItem_SpecifyName"); } }

        /// <summary>
        /// Table number to edit
        /// </summary>
		public static string ECAM_Main_ECAMTableNumTip { get { return GetString("ECAM_Main_ECAMTableNumTip"); } }

        /// <summary>
        /// These tools are unusable, as the controller&apos;s firmware version do not support them. 
        /// -Save edited values in flash.
        ///  Fallback is to control gain that company use to monitor in tuning
        /// </summary>
		public static string ToolsUnusableWarning { get { return GetString("ToolsUnusableWarning"); } }

        /// <summary>
        /// Error! failed reading some of controller&apos;s parameters.
        /// </summary>
		public static string Error_FailedReadingControllerParameters { get { return GetString("Error_FailedReadingControllerParameters"); } }

        /// <summary>
        /// In Low-pass filter, the advance time must be positive. In BiQuad filter, the advance time is circulated within the first cycle back. The maximal advance is [Cycle] - [Filter&apos;s time constant], i.e. the filter&apos;s time constant must be smaller than the cycle time. 
        /// In order to check the maximal advance time, select BQ type and observe the displayed delay time. 
        /// </summary>
		public static string FfwNote { get { return GetString("FfwNote"); } }

        /// <summary>
        /// Absolute in Bi-SSC feedback position
        /// </summary>
		public static string AbsoluteBiSSC { get { return GetString("AbsoluteBiSSC"); } }

        /// <summary>
        /// CRC mismatch (file: {0}, current: {1}).
        /// </summary>
		public static string UIValidator_CRCMismatch { get { return GetString("UIValidator_CRCMismatch"); } }

        /// <summary>
        /// While at defined max position, index towards desired direction, to configure position lock.
        /// </summary>
		public static string HomingStep_ConfigurePositionLock { get { return GetString("HomingStep_ConfigurePositionLock"); } }

        /// <summary>
        /// Creates execution points. Avoid typing instructions during script generation.
        /// </summary>
		public static string AvoidTypingInstructions { get { return GetString("AvoidTypingInstructions"); } }

        /// <summary>
        /// Is the axis in motion
        /// where 0=no, 1=yes
        /// </summary>
		public static string InMotion { get { return GetString("InMotion"); } }

        /// <summary>
        /// If {(Actual current) &lt; (Stuck current threshold)} and {[abs](Actual velocity) &lt; (Stuck Zero velocity threshold)} for [Stuck detection time] cycles, then the motor is considered stuck. 
        /// </summary>
		public static string StuckVelThresholdToolTip { get { return GetString("StuckVelThresholdToolTip"); } }

        /// <summary>
        /// Joystick Position
        /// </summary>
		public static string Tab_JoyPos { get { return GetString("Tab_JoyPos"); } }

        /// <summary>
        /// Warning : Data has not been saved!
        /// Disconnecting now will lose this data.
        /// 
        /// Disconnect from controller anyway?
        /// </summary>
		public static string DisconnectWarning { get { return GetString("DisconnectWarning"); } }

        /// <summary>
        /// Phase
        /// </summary>
		public static string PhaseTitle { get { return GetString("PhaseTitle"); } }

        /// <summary>
        /// Multiplier not set
        /// </summary>
		public static string MultiplierNotSet { get { return GetString("MultiplierNotSet"); } }

        /// <summary>
        /// The expression GoToLable defines a label that is already used.
        /// </summary>
		public static string GoToLabelAlreadyDefinedError { get { return GetString("GoToLabelAlreadyDefinedError"); } }

        /// <summary>
        /// Apply anyway
        /// </summary>
		public static string ForceApplyCommand { get { return GetString("ForceApplyCommand"); } }

        /// <summary>
        /// (the time between SPAT legs in c.s.e)
        /// </summary>
		public static string CNC_SpatEventsGapDescription { get { return GetString("CNC_SpatEventsGapDescription"); } }

        /// <summary>
        /// Pause Logging
        /// </summary>
		public static string ConfigView_PauseLogging { get { return GetString("ConfigView_PauseLogging"); } }

        /// <summary>
        /// Automatic frequency grid
        /// </summary>
		public static string IdentAutomations_AutomaticFrequencyGrid { get { return GetString("IdentAutomations_AutomaticFrequencyGrid"); } }

        /// <summary>
        /// Failed turning off the axis.
        /// please verify that nothing is blocking it    (i.e. check overtravel etc.).
        /// </summary>
		public static string FailedTurningOffAxis { get { return GetString("FailedTurningOffAxis"); } }

        /// <summary>
        /// Switch condition type must be the same for all scenarios
        /// </summary>
		public static string SwitchConditionTypeMismatch { get { return GetString("SwitchConditionTypeMismatch"); } }

        /// <summary>
        /// ALS Parameters Frequency
        /// </summary>
		public static string ALS_ExpertView_Frequency { get { return GetString("ALS_ExpertView_Frequency"); } }

        /// <summary>
        /// Can&apos;t generate matrix running frequency response, plant in low frequencies is too noisy or identification didn&apos;t gather enough data.
        /// </summary>
		public static string IdentView_CanBeGenerated { get { return GetString("IdentView_CanBeGenerated"); } }

        /// <summary>
        /// Current follower
        /// </summary>
		public static string CurrCmdSrc_CurrentFollower { get { return GetString("CurrCmdSrc_CurrentFollower"); } }

        /// <summary>
        /// Centimeter
        /// </summary>
		public static string CBOX_DUUType_Centimeter { get { return GetString("CBOX_DUUType_Centimeter"); } }

        /// <summary>
        /// Advanced Tuning Setup
        /// </summary>
		public static string ALS_ExpertView_FiltersOptimizationSetup { get { return GetString("ALS_ExpertView_FiltersOptimizationSetup"); } }

        /// <summary>
        /// Convert from G till CMnnn
        /// </summary>
		public static string ConvertFromG_DOutPort { get { return GetString("ConvertFromG_DOutPort"); } }

        /// <summary>
        /// No injection selected.
        /// </summary>
		public static string Error_NoInjectionSelected { get { return GetString("Error_NoInjectionSelected"); } }

        /// <summary>
        /// With high sample rate up to 100usec
        /// </summary>
		public static string AG300IntegratedLinearAmplifier { get { return GetString("AG300IntegratedLinearAmplifier"); } }

        /// <summary>
        /// Connected
        /// </summary>
		public static string CiInfo_Status_Connected { get { return GetString("CiInfo_Status_Connected"); } }

        /// <summary>
        /// Direction mask to go to CW index direction.
        /// </summary>
		public static string CBOX_HSearchDir_FwdCW { get { return GetString("CBOX_HSearchDir_FwdCW"); } }

        /// <summary>
        /// Current command:
        /// </summary>
		public static string CurrentCommand { get { return GetString("CurrentCommand"); } }

        /// <summary>
        /// Comm Fault
        /// </summary>
		public static string CiFaults_12 { get { return GetString("CiFaults_12"); } }

        /// <summary>
        /// Stop logging to change graphic configurations.
        /// </summary>
		public static string FloatingGraphicStatus_StopLoggingToChangeConfigurations { get { return GetString("FloatingGraphicStatus_StopLoggingToChangeConfigurations"); } }

        /// <summary>
        /// [5]{Tolerance} Tolerance used for isolated command after SPAT stop.
        /// </summary>
		public static string M_Tolerance { get { return GetString("M_Tolerance"); } }

        /// <summary>
        /// Status display disabled.
        /// </summary>
		public static string DCStatuses_StatusDisplayDisabled { get { return GetString("DCStatuses_StatusDisplayDisabled"); } }

        /// <summary>
        /// Graph detailed setup
        /// </summary>
		public static string EnableChartFormat { get { return GetString("EnableChartFormat"); } }

        /// <summary>
        /// The recorded data and the upload data do not match.
        /// Please try upload again.
        /// </summary>
		public static string GraphicViewerControl_RecordedDataMismatch { get { return GetString("GraphicViewerControl_RecordedDataMismatch"); } }

        /// <summary>
        /// Total Capacity
        /// </summary>
		public static string FloatingUPConsole_TotalCapacity { get { return GetString("FloatingUPConsole_TotalCapacity"); } }

        /// <summary>
        /// Invalid position for trigger value (position must be greater or equal to 1024 for binary areas and 1 for other areas).
        /// </summary>
		public static string Seg_Wait_InvalidTriggerValue { get { return GetString("Seg_Wait_InvalidTriggerValue"); } }

        /// <summary>
        /// Dual Loop feedback is not supported.
        /// </summary>
		public static string DualLoopFeedbackNotSupported { get { return GetString("DualLoopFeedbackNotSupported"); } }

        /// <summary>
        /// Aout * the transfer function’s gain at 1Hz
        /// </summary>
		public static string NmApeak { get { return GetString("NmApeak"); } }

        /// <summary>
        /// Click to enable/disable auto connection
        /// </summary>
		public static string PanelsListView_CheckBoxToolTip { get { return GetString("PanelsListView_CheckBoxToolTip"); } }

        /// <summary>
        /// Gantry offset (user counts):
        /// Must be identical for the two axes.
        /// </summary>
		public static string GantryMain_GantryOffsetToolTip { get { return GetString("GantryMain_GantryOffsetToolTip"); } }

        /// <summary>
        /// Amount of records per axis
        /// </summary>
		public static string ItemsToRecordPerAxis { get { return GetString("ItemsToRecordPerAxis"); } }

        /// <summary>
        /// Time to make this motion:
        /// </summary>
		public static string HallsAdjust_TimeToMakeThisMotion { get { return GetString("HallsAdjust_TimeToMakeThisMotion"); } }

        /// <summary>
        /// Not Connected
        /// </summary>
		public static string CiInfo_Status_NotConnected { get { return GetString("CiInfo_Status_NotConnected"); } }

        /// <summary>
        /// DC supply is too low.
        /// </summary>
		public static string PowerSupplyLowDC { get { return GetString("PowerSupplyLowDC"); } }

        /// <summary>
        /// Backup current parameters
        /// </summary>
		public static string ParametersReset_BackingUpParameters { get { return GetString("ParametersReset_BackingUpParameters"); } }

        /// <summary>
        /// Unknown
        /// </summary>
		public static string Unknown_NullPar { get { return GetString("Unknown_NullPar"); } }

        /// <summary>
        /// Velocity FFW filter
        /// </summary>
		public static string ControlParameters_VelFfwFilter { get { return GetString("ControlParameters_VelFfwFilter"); } }

        /// <summary>
        /// Load File
        /// </summary>
		public static string LoadFile { get { return GetString("LoadFile"); } }

        /// <summary>
        /// Reset position to 0
        /// </summary>
		public static string CncView_ZeroPositionTip { get { return GetString("CncView_ZeroPositionTip"); } }

        /// <summary>
        /// Optimal settling by In Target formula
        /// </summary>
		public static string Mode_OptimalSettlingByInTarget { get { return GetString("Mode_OptimalSettlingByInTarget"); } }

        /// <summary>
        /// Damping lowpass
        /// </summary>
		public static string FilterCommon_CLDLG { get { return GetString("FilterCommon_CLDLG"); } }

        /// <summary>
        /// Controller&apos;s firmware version:
        /// </summary>
		public static string ControllerFirmwareVersion { get { return GetString("ControllerFirmwareVersion"); } }

        /// <summary>
        /// Logging is still running.
        /// Stop it prior starting this test.
        /// </summary>
		public static string FloatingAlgsStats_LoggingStillRunning { get { return GetString("FloatingAlgsStats_LoggingStillRunning"); } }

        /// <summary>
        /// Quality Automation
        /// </summary>
		public static string RunFrequencyWithQualityAutomation_QualityAutomation { get { return GetString("RunFrequencyWithQualityAutomation_QualityAutomation"); } }

        /// <summary>
        /// Invalid input
        /// </summary>
		public static string Seg_CornerParams_InvalidValue { get { return GetString("Seg_CornerParams_InvalidValue"); } }

        /// <summary>
        /// End frequency {0} is higher than the sample rate.
        /// </summary>
		public static string FastIdentSetupV_ChirpEndFreqTT { get { return GetString("FastIdentSetupV_ChirpEndFreqTT"); } }

        /// <summary>
        /// Position gap 1
        /// </summary>
		public static string Encoder_PositionGap1 { get { return GetString("Encoder_PositionGap1"); } }

        /// <summary>
        /// Disabled .
        /// To enable the axis firstly connect to the controller.
        /// </summary>
		public static string AxesStatuses_DisabledText { get { return GetString("AxesStatuses_DisabledText"); } }

        /// <summary>
        /// Error! Incorrect reply to data line.
        /// </summary>
		public static string IncorrectReplyToDataLine { get { return GetString("IncorrectReplyToDataLine"); } }

        /// <summary>
        /// Format error - can&apos;t parse file format version.
        /// </summary>
		public static string BlocksLibraryHeader_FormatVersionNotValid { get { return GetString("BlocksLibraryHeader_FormatVersionNotValid"); } }

        /// <summary>
        /// Corner Radius (As Design Unit). No limit on this parameter Positive values only.
        /// </summary>
		public static string SegCornerParams_Radius { get { return GetString("SegCornerParams_Radius"); } }

        /// <summary>
        /// Error! Unable to tune force.
        /// Motor currently not connected.
        /// </summary>
		public static string ForceTuning_Error { get { return GetString("ForceTuning_Error"); } }

        /// <summary>
        /// Keyword properties
        /// </summary>
		public static string HelpFrame_KeywordProperties { get { return GetString("HelpFrame_KeywordProperties"); } }

        /// <summary>
        /// A damping value of 0.5 to 0.7, assumes a filter with a DC gain of 1 and a fixed cut frequency of 25Hz.
        /// </summary>
		public static string DampingWarning2 { get { return GetString("DampingWarning2"); } }

        /// <summary>
        /// Absolute SSI
        /// </summary>
		public static string CBOX_EncType_AbsoluteSSI { get { return GetString("CBOX_EncType_AbsoluteSSI"); } }

        /// <summary>
        /// Unique identifier of this group in analysis, used for parameter format string.
        /// </summary>
		public static string ValueStatSetup_ParameterToolTip { get { return GetString("ValueStatSetup_ParameterToolTip"); } }

        /// <summary>
        /// Reverting to plant display.
        /// </summary>
		public static string DesignMain_RevertingToPlantDisplay { get { return GetString("DesignMain_RevertingToPlantDisplay"); } }

        /// <summary>
        /// Error! Invalid hall&apos;s counter(s) value.
        /// </summary>
		public static string Error_InvalidHallsValue { get { return GetString("Error_InvalidHallsValue"); } }

        /// <summary>
        /// ESI Expected Version
        /// </summary>
		public static string ESIExpectedVersion { get { return GetString("ESIExpectedVersion"); } }

        /// <summary>
        /// Displays the controller&apos;s buffer segments data in polynomial format.
        /// </summary>
		public static string SplineBufferView_ZeroPosition { get { return GetString("SplineBufferView_ZeroPosition"); } }

        /// <summary>
        /// Show plant
        /// </summary>
		public static string General_ShowPlant { get { return GetString("General_ShowPlant"); } }

        /// <summary>
        /// Click to clear the frequency range of last row.
        /// </summary>
		public static string IdentExcitationTable_ClearFrequencyRangeTT { get { return GetString("IdentExcitationTable_ClearFrequencyRangeTT"); } }

		/// <summary>
		/// Looks up the key "NotEqualTo" on every read. It is a separate key from
		/// "TrigTypeInfoText_EqualTo" and does not share that key's prefix, so changing one of
		/// these two texts has no effect on the other.
		/// </summary>
		public static string NotEqualTo { get { return GetString("NotEqualTo"); } }

        /// <summary>
        /// Low frequency gain requirement:
        /// </summary>
		public static string ALS_ViewModel_LowFrequencyGainRequirement { get { return GetString("ALS_ViewModel_LowFrequencyGainRequirement"); } }

        /// <summary>
        /// Encoder bits
        /// </summary>
		public static string PanelConfig_ABSEncoderBits { get { return GetString("PanelConfig_ABSEncoderBits"); } }

        /// <summary>
        /// FPGA Version
        /// </summary>
		public static string RemoteFPGAVersions_FPGAVersion { get { return GetString("RemoteFPGAVersions_FPGAVersion"); } }

        /// <summary>
        /// Error! Unable to generate current command because current command parmameter 64 is zero. Please update firmware version to 6.8.37 and up.
        /// </summary>
		public static string Error_CurrentCommandFrequencyZero { get { return GetString("Error_CurrentCommandFrequencyZero"); } }

        /// <summary>
        /// This will overwrite current parameters.
        /// </summary>
		public static string ParametersReset_OverwriteWarning { get { return GetString("ParametersReset_OverwriteWarning"); } }

        /// <summary>
        /// Configure and apply
        /// </summary>
		public static string HomingFlexible_ConfigureAndApply { get { return GetString("HomingFlexible_ConfigureAndApply"); } }

        /// <summary>
        /// Invalid input.
        /// </summary>
		public static string Seg_CornerParams { get { return GetString("Seg_CornerParams"); } }

        /// <summary>
        /// 10.5V (Differential)
        /// </summary>
		public static string TenPointFiveV { get { return GetString("TenPointFiveV"); } }

        /// <summary>
        /// MIN Voltage:User 
        /// 
        /// mm/counts 3.05E-05 2.49E-03  3.05E-06
        /// </summary>
		public static string AxisMember_EncFactNuTip { get { return GetString("AxisMember_EncFactNuTip"); } }

        /// <summary>
        /// Acceleration
        /// </summary>
		public static string Acceleration { get { return GetString("Acceleration"); } }

        /// <summary>
        /// Record all:
        /// Ignore data recorder definitions and record all possible items for full debug information.
        /// 
        /// High sample rate:
        /// Records data at TS = 100usec while limiting the length of the record.
        /// 
        /// WARNING: when using low sample rate you may lose the information from previous data recording. To ensure the availability of the past data please set the trigger at least 300ms before the required debug point. For example, use SPAT_Start + 300ms to ensure that the data before SPAT start will be recorded.
        /// 
        /// Before first trigger:
        /// Comprises of the last 300ms from actual data recorder definitions record before the first trigger if actual sample rate is 2.5KHz or more or the last 120 data samples if actual sample rate is lower than 2.5KHz.
        /// </summary>
		public static string RecordingDataTT { get { return GetString("RecordingDataTT"); } }

        /// <summary>
        /// Excitation Table
        /// </summary>
		public static string Tab_ExcitationTable { get { return GetString("Tab_ExcitationTable"); } }

        /// <summary>
        /// To eliminate the kink effect reduce the minimal communication update rate by changing the SPAT cycle.
        /// Each TP command is executed in the next SPAT cycle.
        /// If FF path is enabled the FF is calculated according to median profile.
        /// Velocity profile is generated assuming position commands are updated in each controller&apos;s cycle.
        /// </summary>
		public static string HomingTip { get { return GetString("HomingTip"); } }

        /// <summary>
        /// Serial connection
        /// </summary>
		public static string RS232AndUSBTT { get { return GetString("RS232AndUSBTT"); } }

        /// <summary>
        /// Fixed settings
        /// </summary>
		public static string HomingFlexible_SamplingRateTT { get { return GetString("HomingFlexible_SamplingRateTT"); } }

        /// <summary>
        /// Optional Parmaeters
        /// </summary>
		public static string GlobalSetup_OptionalParams { get { return GetString("GlobalSetup_OptionalParams"); } }

        /// <summary>
        /// Auto configure amplifiers output on I Mode.
        /// </summary>
		public static string PanelConfig_AutoConfigAInMode { get { return GetString("PanelConfig_AutoConfigAInMode"); } }

        /// <summary>
        /// Detailed statuses
        /// </summary>
		public static string FloatingStatuses_DetailedStatuses { get { return GetString("FloatingStatuses_DetailedStatuses"); } }

        /// <summary>
        /// Communication error.
        /// </summary>
		public static string CommunicationError { get { return GetString("CommunicationError"); } }

        /// <summary>
        /// Jerk 100%
        /// </summary>
		public static string JerkSetup_JerkValueMax { get { return GetString("JerkSetup_JerkValueMax"); } }

        /// <summary>
        /// Drawn from control fault.
        /// </summary>
		public static string Status_DrawControlFault { get { return GetString("Status_DrawControlFault"); } }

        /// <summary>
        /// No Tacho input selected
        /// </summary>
		public static string NoTachoInputSelected { get { return GetString("NoTachoInputSelected"); } }

        /// <summary>
        /// Counts to gap:
        /// </summary>
		public static string EventControl_CountsToGap { get { return GetString("EventControl_CountsToGap"); } }

        /// <summary>
        /// Please select connection
        /// </summary>
		public static string PleaseSelectConnection { get { return GetString("PleaseSelectConnection"); } }

        /// <summary>
        /// Please select a compatible MotionControl version.
        /// </summary>
		public static string IdeControl_ConnectedControllerIncompatible { get { return GetString("IdeControl_ConnectedControllerIncompatible"); } }

        /// <summary>
        /// Scaling factor for jerk value which is given as percentage (1-100). Default is 10.
        /// </summary>
		public static string JerkHandler_Tooltip_ScaleFactor { get { return GetString("JerkHandler_Tooltip_ScaleFactor"); } }

        /// <summary>
        /// IN 612 -&gt; Reset (Clear Fault Alarm)
        /// </summary>
		public static string DInMode_ResetClearFaultAlarm { get { return GetString("DInMode_ResetClearFaultAlarm"); } }

        /// <summary>
        /// The axis will try to travel the distance in the set time.
        /// The actual travel time will be rounded up to the next cycle.
        /// (e.g traveling 10 deg. With sine wave velocity and max velocity of 20deg/sec, the motion will take 1 second and not 0.5 seconds).
        /// </summary>
		public static string PtpMotionView_TargetTimeTextBoxTT { get { return GetString("PtpMotionView_TargetTimeTextBoxTT"); } }

		/// <summary>
		/// Fetches the key "Status_Recording", which has the same Status_ prefix as the other
		/// status-line keys such as "Status_Started". It has no summary, so its wording is not
		/// shown in this file. GetString is called again on every access and nothing is cached
		/// here.
		/// </summary>
		public static string Status_Recording { get { return GetString("Status_Recording"); } }

        /// <summary>
        /// Error! can&apos;t run FunctionCall because the axis said &quot;Can&apos;t find defined function&quot;.
        /// The file name was {0}, and the solutionLocation was {1}.
        /// </summary>
		public static string UnresolvedFunctionCallError { get { return GetString("UnresolvedFunctionCallError"); } }

        /// <summary>
        /// Motor current
        /// </summary>
		public static string EasyDataRecView_MotorCurr { get { return GetString("EasyDataRecView_MotorCurr"); } }

        /// <summary>
        /// Status: Monitoring ({0})
        /// </summary>
		public static string Status_NoGolden { get { return GetString("Status_NoGolden"); } }

        /// <summary>
        /// Please select a counter and a tripping Methodology before starting
        /// </summary>
		public static string Tooltip_AnomalyDetectionDisabled { get { return GetString("Tooltip_AnomalyDetectionDisabled"); } }

        /// <summary>
        /// Use Friction and Resonance Compensation.
        /// </summary>
		public static string FilterFrc_Use { get { return GetString("FilterFrc_Use"); } }

        /// <summary>
        /// No resonance had been found or components have been marked as non-valid
        /// </summary>
		public static string NoValidResonanceComponents { get { return GetString("NoValidResonanceComponents"); } }

        /// <summary>
        /// Chart setup
        /// </summary>
		public static string ChartSetup { get { return GetString("ChartSetup"); } }

        /// <summary>
        /// Import Plants
        /// </summary>
		public static string ImportPlantsDialogTitle { get { return GetString("ImportPlantsDialogTitle"); } }

        /// <summary>
        /// Train new model?
        /// </summary>
		public static string ALS_ViewModel_ShowLearnErr_F3 { get { return GetString("ALS_ViewModel_ShowLearnErr_F3"); } }

        /// <summary>
        /// Select the directory where the axis should be saved in the project.
        /// </summary>
		public static string Tools_User_UserAxisToolTip { get { return GetString("Tools_User_UserAxisToolTip"); } }

        /// <summary>
        /// If this is checked, user axis is active
        /// </summary>
		public static string Tools_User_Active { get { return GetString("Tools_User_Active"); } }

        /// <summary>
        /// Append Checksum
        /// </summary>
		public static string AppendChecksum { get { return GetString("AppendChecksum"); } }

        /// <summary>
        /// Offline mode
        /// </summary>
		public static string OfflineAbout_OfflineMode { get { return GetString("OfflineAbout_OfflineMode"); } }

        /// <summary>
        /// Multiple advanced triggers where the stop IO is the same
        /// </summary>
		public static string MultipleAdvancedTriggers { get { return GetString("MultipleAdvancedTriggers"); } }

        /// <summary>
        /// Max allowed amplitude change (0.0 - 1.0):
        /// </summary>
		public static string IdentAutomations_MaximalAllowedAmplitudeChange { get { return GetString("IdentAutomations_MaximalAllowedAmplitudeChange"); } }

        /// <summary>
        /// When you use trapezoid settings, the period of constant linear velocity must exist between acceleration and deceleration periods.
        /// Define the distance of constant velocity motion, which is created by the distance of acceleration and that of deceleration. 
        /// </summary>
		public static string DistanceToConstantVelocity { get { return GetString("DistanceToConstantVelocity"); } }

        /// <summary>
        /// Clear Selected Bits
        /// </summary>
		public static string ClearSelectedBits { get { return GetString("ClearSelectedBits"); } }

        /// <summary>
        /// Current command frequency
        /// </summary>
		public static string CurrentCommand_Frequency { get { return GetString("CurrentCommand_Frequency"); } }

        /// <summary>
        /// Valid value range: {0}.
        /// </summary>
		public static string ValidRange { get { return GetString("ValidRange"); } }

        /// <summary>
        /// Rotary Stepper Brushless mode
        /// </summary>
		public static string RotaryStepperBrushlessMode { get { return GetString("RotaryStepperBrushlessMode"); } }

        /// <summary>
        /// Pulse Polarity Not Selected.
        /// </summary>
		public static string PulsePolarityNotSelected { get { return GetString("PulsePolarityNotSelected"); } }

        /// <summary>
        /// Pause Vector
        /// </summary>
		public static string PauseVector { get { return GetString("PauseVector"); } }

        /// <summary>
        /// The analysis result will be saved in the property current plant under the settings tab.
        /// </summary>
		public static string AnalysisResultNote { get { return GetString("AnalysisResultNote"); } }

        /// <summary>
        /// Maximal position error (positive command units)
        /// </summary>
		public static string IdentQuickRunView_InjectPosAmpMaxTT { get { return GetString("IdentQuickRunView_InjectPosAmpMaxTT"); } }

        /// <summary>
        /// Down sampling:
        /// </summary>
		public static string Configuration_DownSampling { get { return GetString("Configuration_DownSampling"); } }

        /// <summary>
        /// msec
        /// </summary>
		public static string msec { get { return GetString("msec"); } }

        /// <summary>
        /// Profile duration out of range
        /// </summary>
		public static string ProfileDurationError { get { return GetString("ProfileDurationError"); } }

        /// <summary>
        /// Verifies wizard inputs with controller
        /// </summary>
		public static string VerifiesWizardInputs { get { return GetString("VerifiesWizardInputs"); } }

        /// <summary>
        /// CascadedPDV Scheme
        /// </summary>
		public static string TimingPerformanceV_Scheme { get { return GetString("TimingPerformanceV_Scheme"); } }

        /// <summary>
        /// LPF3
        /// </summary>
		public static string FilterName_LPF3 { get { return GetString("FilterName_LPF3"); } }

        /// <summary>
        /// Paused before starting test.
        /// </summary>
		public static string Status_PausedBeforeStartingTest { get { return GetString("Status_PausedBeforeStartingTest"); } }

        /// <summary>
        /// Copy parameters from the first axis to all other axes
        /// </summary>
		public static string CopyFirstToAllTT { get { return GetString("CopyFirstToAllTT"); } }

        /// <summary>
        /// Dual encoder swap
        /// </summary>
		public static string AlgName_DualEncoderSwap { get { return GetString("AlgName_DualEncoderSwap");  } }

        /// <summary>
        /// Use large fonts in this user axis
        /// </summary>
		public static string Tools_User_UseLargeFont { get { return GetString("Tools_User_UseLargeFont"); } }

        /// <summary>
        /// (b/s):
        /// </summary>
		public static string BitsPerSecond { get { return GetString("BitsPerSecond"); } }

        /// <summary>
        /// Convert from G till F / Rapid feed (mm/min; inch/min;deg/min) to counts/sec
        /// </summary>
		public static string ConvertFromG_FeedToCounts { get { return GetString("ConvertFromG_FeedToCounts"); } }

        /// <summary>
        /// Click to configure the digital IO.
        /// </summary>
		public static string FloatingIOsFuncs_IOFunctionsAssigned { get { return GetString("FloatingIOsFuncs_IOFunctionsAssigned"); } }

        /// <summary>
        /// Wizard
        /// </summary>
		public static string PCSuiteVersion_Wizard { get { return GetString("PCSuiteVersion_Wizard"); } }

        /// <summary>
        /// System has static brake
        /// </summary>
		public static string SystemHasStaticBrake { get { return GetString("SystemHasStaticBrake"); } }

        /// <summary>
        /// Frequency 
        /// &amp; Time
        /// </summary>
		public static string FrequencyResponseTT { get { return GetString("FrequencyResponseTT"); } }

        /// <summary>
        /// Can not proceed since the selected block checks a nugget that refers to a controller function which is not supported by a Motion Studio IDE script.
        /// </summary>
		public static string DCControl_ToControllerFunctionKeywordNotAllowed { get { return GetString("DCControl_ToControllerFunctionKeywordNotAllowed"); } }

        /// <summary>
        /// nSec
        /// </summary>
		public static string NanoSec { get { return GetString("NanoSec"); } }

        /// <summary>
        /// Motor learn is not supported on systems with linear DC brush motors with encoder on motor without load or combined encoder.
        /// </summary>
		public static string MotorLearn_ManualDescription { get { return GetString("MotorLearn_ManualDescription"); } }

        /// <summary>
        /// There is no display data to save.
        /// </summary>
		public static string NoDataToSave { get { return GetString("NoDataToSave"); } }

        /// <summary>
        /// No parameters were uploaded, can&apos;t proceed.
        /// </summary>
		public static string NoParameters_Uploaded { get { return GetString("NoParameters_Uploaded"); } }
    }
}
