/*
 * Supplies user-facing text through static, read-only properties of the partial class Local, one
 * property per message key. Each getter passes a fixed string literal, always identical to the
 * property's own name, to GetString and returns whatever that call gives back. Nothing in between
 * checks, falls back, caches or formats the result. No field is declared here, so the properties
 * share no state of their own and can be read at any time, in any order. Which text comes back for
 * a key is decided entirely inside GetString.
 */
namespace QualaTix
{
    public partial class Local
    {
        /// <summary>
        /// Every property in this class has the same shape: a get accessor with no setter and no
        /// backing field. Because nothing is stored, each read calls GetString again. A caller that
        /// keeps the returned string keeps that one result, since .NET strings are immutable, and
        /// has to read the property again to get a fresh one.
        /// </summary>
        public static string ParametersDownload_UnsupportedChecksumVerification
        {
            // The literal, not the property name, is what reaches GetString. Renaming the property
            // leaves the key as "ParametersDownload_UnsupportedChecksumVerification", so callers
            // must change but the fetched text does not. Editing the literal instead changes which
            // entry is fetched while every caller keeps compiling unchanged.
            get { return GetString("ParametersDownload_UnsupportedChecksumVerification"); }
        }
        /// <summary>
        /// A misspelled key still compiles, because it is only a string. For example, changing
        /// "AxisMotion_MoveBackward" to "AxisMotion_MoveBackwards" would build cleanly and simply
        /// ask GetString for a different key. Key edits can therefore only be confirmed by reading
        /// the text at run time.
        /// </summary>
        public static string AxisMotion_MoveBackward
        {
            get { return GetString("AxisMotion_MoveBackward"); }
        }
        public static string HomingFlexible_DescIndexSpeed
        {
            get { return GetString("HomingFlexible_DescIndexSpeed"); }
        }
        public static string IdentExcitationTable_EndFrequencyTT
        {
            get { return GetString("IdentExcitationTable_EndFrequencyTT"); }
        }
        /// <summary>
        /// Names of hint texts here end in several spellings, such as ToolTip, Tooltip, TT and Tip.
        /// Nothing maps one spelling to another, because each key is passed verbatim. Switching
        /// this key to another suffix style would only reach the same text if the stored entry were
        /// renamed to match.
        /// </summary>
        public static string AuxEncSubTypeToolTip
        {
            get { return GetString("AuxEncSubTypeToolTip"); }
        }
        public static string ParametersFileReader_OnlySupportedFiles
        {
            get { return GetString("ParametersFileReader_OnlySupportedFiles"); }
        }
        public static string Seg_SpatEvents
        {
            get { return GetString("Seg_SpatEvents"); }
        }
        public static string MaskMainEncDisconnectedToolTipNoAux
        {
            get { return GetString("MaskMainEncDisconnectedToolTipNoAux"); }
        }
        /// <summary>
        /// Prefixed and unprefixed names sit side by side in no particular order. Position in the
        /// class has no effect on lookup, so a new property can go anywhere. The part before an
        /// underscore groups nothing in code; it is just characters of the key.
        /// </summary>
        public static string WaitTime
        {
            get { return GetString("WaitTime"); }
        }
        public static string DOutMode_Saturations
        {
            get { return GetString("DOutMode_Saturations"); }
        }
        /// <summary>
        /// The digit belongs to the key. This class offers no indexed form, so code that needs the
        /// second of several numbered texts has to name this property directly. It cannot get there
        /// by combining "GraphicStatus" with the number 2 through anything declared here.
        /// </summary>
        public static string GraphicStatus2
        {
            get { return GetString("GraphicStatus2"); }
        }
        public static string OutputsMismatch
        {
            get { return GetString("OutputsMismatch"); }
        }
        public static string SpringOffset
        {
            get { return GetString("SpringOffset"); }
        }
        /// <summary>
        /// ToolNotSupported, Unsupported and Error_NotSupported read alike, but each forwards its
        /// own key. Editing the text behind one never changes the others, so the right choice is
        /// the property whose key holds the wording wanted.
        /// </summary>
        public static string ToolNotSupported
        {
            get { return GetString("ToolNotSupported"); }
        }
        public static string ConvertFromG_Convert
        {
            get { return GetString("ConvertFromG_Convert"); }
        }
        /// <summary>
        /// The name and the key share the same spelling, Comt included. Correcting the spelling in
        /// the property alone keeps the old key. Correcting it in the literal alone asks GetString
        /// for a key that must then exist under the new spelling.
        /// </summary>
        public static string ToolTip_MinJumpComtTime
        {
            get { return GetString("ToolTip_MinJumpComtTime"); }
        }
        public static string FloatingFaultSnapshot_RefreshAllTT
        {
            get { return GetString("FloatingFaultSnapshot_RefreshAllTT"); }
        }
        /// <summary>
        /// The number in Support1 does not imply a series a loop can walk. Adding a Support2 would
        /// take both a new property here and a stored entry under that exact key.
        /// </summary>
        public static string Support1
        {
            get { return GetString("Support1"); }
        }
        public static string GlobalSetup_MaxDuration
        {
            get { return GetString("GlobalSetup_MaxDuration"); }
        }
        public static string Seg_VectorParams_DecelRange
        {
            get { return GetString("Seg_VectorParams_DecelRange"); }
        }
        /// <summary>
        /// A one-word key such as Motor is read as Local.Motor from any caller, with no instance of
        /// Local, because the property is static. The getter adds nothing to the key, so the text
        /// returned is the entry for "Motor" as GetString resolves it.
        /// </summary>
        public static string Motor
        {
            get { return GetString("Motor"); }
        }
        public static string HallsAdjust_ApplyAdjustedResults
        {
            get { return GetString("HallsAdjust_ApplyAdjustedResults"); }
        }
        public static string IncrementalSignals
        {
            get { return GetString("IncrementalSignals"); }
        }
        /// <summary>
        /// The property only supplies message text and checks no index itself. Any rule the message
        /// describes is enforced, if at all, by the code that shows it, not by this getter.
        /// </summary>
        public static string ArrayIndexCannotBeZeroError
        {
            get { return GetString("ArrayIndexCannotBeZeroError"); }
        }
        public static string SignalConfigV_YAxis
        {
            get { return GetString("SignalConfigV_YAxis"); }
        }
        public static string ClearUnselectedBitsAndShift
        {
            get { return GetString("ClearUnselectedBitsAndShift"); }
        }
        public static string StepperInMotionCurrentTT
        {
            get { return GetString("StepperInMotionCurrentTT"); }
        }
        /// <summary>
        /// ParametersAxisRelated_NonAxisRelated is one key, underscore included. It is not built
        /// from two halves, and the getter never looks up "ParametersAxisRelated" and
        /// "NonAxisRelated" separately.
        /// </summary>
        public static string ParametersAxisRelated_NonAxisRelated
        {
            get { return GetString("ParametersAxisRelated_NonAxisRelated"); }
        }
        public static string DesignControlParams_InvalidFilters
        {
            get { return GetString("DesignControlParams_InvalidFilters"); }
        }
        public static string SettingGroupError
        {
            get { return GetString("SettingGroupError"); }
        }
        public static string HiddenDefInst
        {
            get { return GetString("HiddenDefInst"); }
        }
        public static string CentralIRemoteUnitDisconnected
        {
            get { return GetString("CentralIRemoteUnitDisconnected"); }
        }
        public static string SegPosFilter_CNCPositionFilter
        {
            get { return GetString("SegPosFilter_CNCPositionFilter"); }
        }
        public static string FastIdentSetupV_AddInjectTT
        {
            get { return GetString("FastIdentSetupV_AddInjectTT"); }
        }
        public static string BatchConverter_ConversionSuccess
        {
            get { return GetString("BatchConverter_ConversionSuccess"); }
        }
        public static string AutoPhasing_HallsAngleCheckbox
        {
            get { return GetString("AutoPhasing_HallsAngleCheckbox"); }
        }
        /// <summary>
        /// The returned text is passed back untouched, with no string.Format call made here. If a
        /// caller needs values inserted into a message, it must do that with the result itself.
        /// </summary>
        public static string ChangeToTheseValues
        {
            get { return GetString("ChangeToTheseValues"); }
        }
        public static string Info_FileName
        {
            get { return GetString("Info_FileName"); }
        }
        public static string HomingBuiltIn_BuiltInHomingSequence
        {
            get { return GetString("HomingBuiltIn_BuiltInHomingSequence"); }
        }
        public static string FloatingAux_ResumeTT
        {
            get { return GetString("FloatingAux_ResumeTT"); }
        }
        public static string BackingUpCurrentParameters
        {
            get { return GetString("BackingUpCurrentParameters"); }
        }
        /// <summary>
        /// Divide, like Equal further down, is a text property, not an arithmetic or comparison
        /// member. Reading it performs no operation on numbers and simply forwards the key
        /// "Divide".
        /// </summary>
        public static string Divide
        {
            get { return GetString("Divide"); }
        }
        public static string StallStat
        {
            get { return GetString("StallStat"); }
        }
        public static string TooltipDraw
        {
            get { return GetString("TooltipDraw"); }
        }
        public static string CNC_3DArcMotionDescription
        {
            get { return GetString("CNC_3DArcMotionDescription"); }
        }
        /// <summary>
        /// Short names such as EPP are used exactly as written for the key. The getter attaches no
        /// meaning to them beyond forwarding "EPP" to GetString.
        /// </summary>
        public static string EPP
        {
            get { return GetString("EPP"); }
        }
        public static string IdeControl_NotSupportedByController
        {
            get { return GetString("IdeControl_NotSupportedByController"); }
        }
        public static string InitializedParameters
        {
            get { return GetString("InitializedParameters"); }
        }
        /// <summary>
        /// Equal is distinct from object.Equals because the names differ. This static property
        /// neither hides nor overrides Equals, and Local.Equal yields a string rather than a
        /// comparison result.
        /// </summary>
        public static string Equal
        {
            get { return GetString("Equal"); }
        }
        public static string FPOS_ClearTableConfirm
        {
            get { return GetString("FPOS_ClearTableConfirm"); }
        }
        public static string Status_WaitingAfterMotion
        {
            get { return GetString("Status_WaitingAfterMotion"); }
        }
        public static string BlocksLibraryHeader_InvalidDateFormat
        {
            get { return GetString("BlocksLibraryHeader_InvalidDateFormat"); }
        }
        public static string ConfigFeedbackTamagawa_OnlyDefaultToolTip
        {
            get { return GetString("ConfigFeedbackTamagawa_OnlyDefaultToolTip"); }
        }
        public static string StuckVelThresholdLabel
        {
            get { return GetString("StuckVelThresholdLabel"); }
        }
        /// <summary>
        /// If GetString returns null or an empty string for a key, the getter passes that on
        /// unchanged, since it has no check of its own. A caller placing the result in a label or
        /// message gets exactly what GetString produced.
        /// </summary>
        public static string Position
        {
            get { return GetString("Position"); }
        }
        public static string Hall
        {
            get { return GetString("Hall"); }
        }
        public static string DesignMain_OutPortNotConnected
        {
            get { return GetString("DesignMain_OutPortNotConnected"); }
        }
        public static string AnalogTestMode
        {
            get { return GetString("AnalogTestMode"); }
        }
        public static string CiType_Feedback
        {
            get { return GetString("CiType_Feedback"); }
        }
        public static string VoltageSaturationTT
        {
            get { return GetString("VoltageSaturationTT"); }
        }
        public static string OptimizationParam_VelocityIntegral
        {
            get { return GetString("OptimizationParam_VelocityIntegral"); }
        }
        public static string TerminalButtons_LoadFromFlash
        {
            get { return GetString("TerminalButtons_LoadFromFlash"); }
        }
        public static string RecordingFile_NewerVersion
        {
            get { return GetString("RecordingFile_NewerVersion"); }
        }
        public static string MaximalAllowedOpenLoopVelocityError
        {
            get { return GetString("MaximalAllowedOpenLoopVelocityError"); }
        }
        public static string UnknownControllers_Discovered
        {
            get { return GetString("UnknownControllers_Discovered"); }
        }
        public static string ErrLogNotEmptyToolTip
        {
            get { return GetString("ErrLogNotEmptyToolTip"); }
        }
        public static string ALS_AdvancedView_FasterPTPSettlingTime_Help
        {
            get { return GetString("ALS_AdvancedView_FasterPTPSettlingTime_Help"); }
        }
        public static string Seg_VectorParams_SpeedPercentRange
        {
            get { return GetString("Seg_VectorParams_SpeedPercentRange"); }
        }
        /// <summary>
        /// Any exception raised inside GetString leaves this getter unhandled, because there is no
        /// try block here. A failure during lookup therefore surfaces at the point where the
        /// property is read.
        /// </summary>
        public static string Complete
        {
            get { return GetString("Complete"); }
        }
        public static string ConstSpeed_AccelDecel
        {
            get { return GetString("ConstSpeed_AccelDecel"); }
        }
        public static string DCCtoC_BlockGap_ActualGapExceedsMaxInt
        {
            get { return GetString("DCCtoC_BlockGap_ActualGapExceedsMaxInt"); }
        }
        public static string Overwriting
        {
            get { return GetString("Overwriting"); }
        }
        public static string ModeSwitching_BypassCondition
        {
            get { return GetString("ModeSwitching_BypassCondition"); }
        }
        public static string ShapingInput_FirstFrequencyToolTip
        {
            get { return GetString("ShapingInput_FirstFrequencyToolTip"); }
        }
        public static string EasyDataRecView_PosRef
        {
            get { return GetString("EasyDataRecView_PosRef"); }
        }
        public static string BrakeLock
        {
            get { return GetString("BrakeLock"); }
        }
        public static string IdentView_IdentificationParameters
        {
            get { return GetString("IdentView_IdentificationParameters"); }
        }
        public static string DefaultsEthernet
        {
            get { return GetString("DefaultsEthernet"); }
        }
        public static string TerminalControl_ShowNumericReps
        {
            get { return GetString("TerminalControl_ShowNumericReps"); }
        }
        public static string HeaderLabel_PosEqTh1
        {
            get { return GetString("HeaderLabel_PosEqTh1"); }
        }
        public static string ManageView_IdentFilePath
        {
            get { return GetString("ManageView_IdentFilePath"); }
        }
        public static string TriggerDataV_SetToCurrent
        {
            get { return GetString("TriggerDataV_SetToCurrent"); }
        }
        public static string TenPointFiveVToolTip
        {
            get { return GetString("TenPointFiveVToolTip"); }
        }
        public static string VectorMotion_Arc
        {
            get { return GetString("VectorMotion_Arc"); }
        }
        public static string NetworkAdapter_WindowTitle
        {
            get { return GetString("NetworkAdapter_WindowTitle"); }
        }
        /// <summary>
        /// Properties sharing a prefix such as ParametersDownload_ are related by name only. They
        /// are not gathered into any collection, so listing all texts of one group means naming
        /// each property in turn.
        /// </summary>
        public static string ParametersDownload_ErrorParsingFileAbort
        {
            get { return GetString("ParametersDownload_ErrorParsingFileAbort"); }
        }
        public static string CosSinRatioToolTip
        {
            get { return GetString("CosSinRatioToolTip"); }
        }
        public static string InvalidFileNameOrExists
        {
            get { return GetString("InvalidFileNameOrExists"); }
        }
        public static string MainClosedBeforeOpeningError
        {
            get { return GetString("MainClosedBeforeOpeningError"); }
        }
        public static string OptionsDialog_AllowLosslessImplicitCasting
        {
            get { return GetString("OptionsDialog_AllowLosslessImplicitCasting"); }
        }
        public static string StatsVM_DefaultVelFFW_TT
        {
            get { return GetString("StatsVM_DefaultVelFFW_TT"); }
        }
        public static string FailedLocatingFile
        {
            get { return GetString("FailedLocatingFile"); }
        }
        public static string SpringEstimation
        {
            get { return GetString("SpringEstimation"); }
        }
        public static string StaticBrakeTT
        {
            get { return GetString("StaticBrakeTT"); }
        }
        public static string RevertUsingSnapshot
        {
            get { return GetString("RevertUsingSnapshot"); }
        }
        public static string CubicSplineInterpolation
        {
            get { return GetString("CubicSplineInterpolation"); }
        }
        public static string ManageFPGA_Info_DownloadSuccess
        {
            get { return GetString("ManageFPGA_Info_DownloadSuccess"); }
        }
        public static string SplineBufferView_MotorOffTip
        {
            get { return GetString("SplineBufferView_MotorOffTip"); }
        }
        public static string InControlledStop
        {
            get { return GetString("InControlledStop"); }
        }
        public static string PeakCLNotSupported
        {
            get { return GetString("PeakCLNotSupported"); }
        }
        public static string OptionsDialog_AllowLowLevelKeywords
        {
            get { return GetString("OptionsDialog_AllowLowLevelKeywords"); }
        }
        public static string DataRecVectorsChart_DefaultTitle
        {
            get { return GetString("DataRecVectorsChart_DefaultTitle"); }
        }
        public static string Status_ErrorMap_Tooltip
        {
            get { return GetString("Status_ErrorMap_Tooltip"); }
        }
        public static string OperMode_FollowingError
        {
            get { return GetString("OperMode_FollowingError"); }
        }
        public static string ManageView_FreqRespType
        {
            get { return GetString("ManageView_FreqRespType"); }
        }
        public static string ReverseLimitation
        {
            get { return GetString("ReverseLimitation"); }
        }
        public static string Status_BackingUpControllerParams
        {
            get { return GetString("Status_BackingUpControllerParams"); }
        }
        public static string ParametersDownload_SkipAInGain
        {
            get { return GetString("ParametersDownload_SkipAInGain"); }
        }
        /// <summary>
        /// FileName and Info_FileName, declared earlier, are separate keys that reach separate
        /// entries, even though both names end the same way. Changing one entry leaves the other as
        /// it was.
        /// </summary>
        public static string FileName
        {
            get { return GetString("FileName"); }
        }
        public static string CancelMeasureTT
        {
            get { return GetString("CancelMeasureTT"); }
        }
        public static string QuickCommandsShortcuts
        {
            get { return GetString("QuickCommandsShortcuts"); }
        }
        public static string Printf_EmptyFormatString
        {
            get { return GetString("Printf_EmptyFormatString"); }
        }
        public static string GraphicViewerControl_DataRecordingFileModified
        {
            get { return GetString("GraphicViewerControl_DataRecordingFileModified"); }
        }
        public static string Unusable
        {
            get { return GetString("Unusable"); }
        }
        public static string ComboBoxItem_MainEvent3
        {
            get { return GetString("ComboBoxItem_MainEvent3"); }
        }
        public static string ConnectedNote
        {
            get { return GetString("ConnectedNote"); }
        }
        /// <summary>
        /// The getter enforces nothing about master values. Comparing each value with the previous
        /// one happens wherever this text is shown; this property only fetches the wording.
        /// </summary>
        public static string MasterSlaveTable_MasterValueMustBeLargerThanPrevious
        {
            get { return GetString("MasterSlaveTable_MasterValueMustBeLargerThanPrevious"); }
        }
        public static string UsingMUIData
        {
            get { return GetString("UsingMUIData"); }
        }
        public static string SavePacketEvery
        {
            get { return GetString("SavePacketEvery"); }
        }
        public static string Param4
        {
            get { return GetString("Param4"); }
        }
        public static string MaximalAllowedVelocity
        {
            get { return GetString("MaximalAllowedVelocity"); }
        }
        public static string DCControl_AxisIs
        {
            get { return GetString("DCControl_AxisIs"); }
        }
        public static string CounterCfgToolTip
        {
            get { return GetString("CounterCfgToolTip"); }
        }
        public static string FirmwareDownloadNote1
        {
            get { return GetString("FirmwareDownloadNote1"); }
        }
        public static string MaxVBusToolTip
        {
            get { return GetString("MaxVBusToolTip"); }
        }
        public static string OscilloscopeVectorSymbolTT
        {
            get { return GetString("OscilloscopeVectorSymbolTT"); }
        }
        public static string PulseDirection
        {
            get { return GetString("PulseDirection"); }
        }
        public static string Text_NoSaturation
        {
            get { return GetString("Text_NoSaturation"); }
        }
        public static string AxisStatus_SpeedUnits
        {
            get { return GetString("AxisStatus_SpeedUnits"); }
        }
        /// <summary>
        /// IntoConFltSnapVal3 and IntoConFltSnapVal8 further down are unrelated keys as far as this
        /// code goes. Their numbers do not define a range, and each is looked up only by its full
        /// literal.
        /// </summary>
        public static string IntoConFltSnapVal3
        {
            get { return GetString("IntoConFltSnapVal3"); }
        }
        public static string TerminalButtons_ErrorLog
        {
            get { return GetString("TerminalButtons_ErrorLog"); }
        }
        public static string Error_RecordedVectorsLengthMismatch
        {
            get { return GetString("Error_RecordedVectorsLengthMismatch"); }
        }
        public static string ParametersUpload_InvalidFile
        {
            get { return GetString("ParametersUpload_InvalidFile"); }
        }
        public static string ReversePosLimitToolTip
        {
            get { return GetString("ReversePosLimitToolTip"); }
        }
        public static string TuneSetup_PortDisconnectedError
        {
            get { return GetString("TuneSetup_PortDisconnectedError"); }
        }
        public static string EasyDataRecView_FPosStat5
        {
            get { return GetString("EasyDataRecView_FPosStat5"); }
        }
        public static string BasicIdentTT
        {
            get { return GetString("BasicIdentTT"); }
        }
        public static string OperMode_HomingAcceleration
        {
            get { return GetString("OperMode_HomingAcceleration"); }
        }
        public static string LoggedDataWarning
        {
            get { return GetString("LoggedDataWarning"); }
        }
        public static string HallsAdjust_SaveResults
        {
            get { return GetString("HallsAdjust_SaveResults"); }
        }
        /// <summary>
        /// Because the getter calls GetString on every read, reading this property inside a loop
        /// makes one GetString call per iteration. A loop of 1000 passes therefore makes 1000
        /// calls.
        /// </summary>
        public static string RealTimeRefresh
        {
            get { return GetString("RealTimeRefresh"); }
        }
        public static string HardCodedBlocksHelpTexts_FunctionsBlockHelpText
        {
            get { return GetString("HardCodedBlocksHelpTexts_FunctionsBlockHelpText"); }
        }
        public static string BackupFileCreated
        {
            get { return GetString("BackupFileCreated"); }
        }
        public static string MoveParamsLabels_Target2
        {
            get { return GetString("MoveParamsLabels_Target2"); }
        }
        public static string FileData_SnippetAllowedOnly
        {
            get { return GetString("FileData_SnippetAllowedOnly"); }
        }
        public static string IdentQuickRunView_Max
        {
            get { return GetString("IdentQuickRunView_Max"); }
        }
        public static string DefineVarExample4
        {
            get { return GetString("DefineVarExample4"); }
        }
        public static string PulseSync_ApplyToGetSignals
        {
            get { return GetString("PulseSync_ApplyToGetSignals"); }
        }
        public static string AxisMotion_Target2ToolTip
        {
            get { return GetString("AxisMotion_Target2ToolTip"); }
        }
        public static string TimeResponsePrefV_PosInTargetTime
        {
            get { return GetString("TimeResponsePrefV_PosInTargetTime"); }
        }
        public static string ALS_BasicView_ModerateSearch
        {
            get { return GetString("ALS_BasicView_ModerateSearch"); }
        }
        public static string CustomMotor
        {
            get { return GetString("CustomMotor"); }
        }
        public static string TuneSetup_PolePairsNotValidError
        {
            get { return GetString("TuneSetup_PolePairsNotValidError"); }
        }
        public static string DeviceSubTypeTooltip
        {
            get { return GetString("DeviceSubTypeTooltip"); }
        }
        /// <summary>
        /// Underscores and digits, as in Seg_14 or HWP_1_2, are ordinary characters of the key. The
        /// getter does not split or parse the name, so this property asks for "Seg_14" as a whole.
        /// </summary>
        public static string Seg_14
        {
            get { return GetString("Seg_14"); }
        }
        public static string DenominatorTT
        {
            get { return GetString("DenominatorTT"); }
        }
        public static string Header_Slope
        {
            get { return GetString("Header_Slope"); }
        }
        public static string BelowBW
        {
            get { return GetString("BelowBW"); }
        }
        public static string Error_NotSupported
        {
            get { return GetString("Error_NotSupported"); }
        }
        public static string DCControl_LastWorkingFileNotFound
        {
            get { return GetString("DCControl_LastWorkingFileNotFound"); }
        }
        public static string FW_BootModeWarning
        {
            get { return GetString("FW_BootModeWarning"); }
        }
        public static string TriggerDataV_Duration
        {
            get { return GetString("TriggerDataV_Duration"); }
        }
        public static string OptionsDialog_Title
        {
            get { return GetString("OptionsDialog_Title"); }
        }
        public static string TuneSetup_FailedParsingMotorsDBError
        {
            get { return GetString("TuneSetup_FailedParsingMotorsDBError"); }
        }
        public static string Seg_Delay
        {
            get { return GetString("Seg_Delay"); }
        }
        public static string EncoderResolution_SpecifyCountsPerPitch_EnDatBissC
        {
            get { return GetString("EncoderResolution_SpecifyCountsPerPitch_EnDatBissC"); }
        }
        public static string Tooltip_AxisMotionLimits
        {
            get { return GetString("Tooltip_AxisMotionLimits"); }
        }
        public static string GlobalSetup_AllowedParams
        {
            get { return GetString("GlobalSetup_AllowedParams"); }
        }
        public static string HomingStep_FastSearchNote
        {
            get { return GetString("HomingStep_FastSearchNote"); }
        }
        public static string CiPeakCurrentTT
        {
            get { return GetString("CiPeakCurrentTT"); }
        }
        public static string OpenCynevexInfoPage
        {
            get { return GetString("OpenCynevexInfoPage"); }
        }
        public static string FilterDialogTitle
        {
            get { return GetString("FilterDialogTitle"); }
        }
        /// <summary>
        /// CommonStringsCurrent and CurrentUnits, declared later, forward different keys. Nothing
        /// links the two, so the text behind one can change without affecting the other.
        /// </summary>
        public static string CommonStringsCurrent
        {
            get { return GetString("CommonStringsCurrent"); }
        }
        public static string AnalogInputsToUse
        {
            get { return GetString("AnalogInputsToUse"); }
        }
        public static string DesignMain_InvalidBlockDefinitionFormat
        {
            get { return GetString("DesignMain_InvalidBlockDefinitionFormat"); }
        }
        public static string OutsideRange
        {
            get { return GetString("OutsideRange"); }
        }
        public static string MaxValueTextBoxTT
        {
            get { return GetString("MaxValueTextBoxTT"); }
        }
        public static string BiDirConfigValueTT
        {
            get { return GetString("BiDirConfigValueTT"); }
        }
        public static string ToolTip_PhasingDomain
        {
            get { return GetString("ToolTip_PhasingDomain"); }
        }
        public static string Quick
        {
            get { return GetString("Quick"); }
        }
        public static string MessageHandler_SemiAutoTuneUserJRAT
        {
            get { return GetString("MessageHandler_SemiAutoTuneUserJRAT"); }
        }
        public static string DesignMain_FailedRunningTransformation
        {
            get { return GetString("DesignMain_FailedRunningTransformation"); }
        }
        public static string RemoteCANInquireMustHaveOneInParameterError
        {
            get { return GetString("RemoteCANInquireMustHaveOneInParameterError"); }
        }
        public static string SegCornerParams_AxisAccelLimitType
        {
            get { return GetString("SegCornerParams_AxisAccelLimitType"); }
        }
        public static string GlobalSetup_ShowReference
        {
            get { return GetString("GlobalSetup_ShowReference"); }
        }
        public static string Tools_User_SaveAsToolTip
        {
            get { return GetString("Tools_User_SaveAsToolTip"); }
        }
        public static string AutoPhasingStatus
        {
            get { return GetString("AutoPhasingStatus"); }
        }
        public static string Unsupported
        {
            get { return GetString("Unsupported"); }
        }
        public static string ProcessAborted
        {
            get { return GetString("ProcessAborted"); }
        }
        public static string DataUploading_ErrorParsingRecordedData
        {
            get { return GetString("DataUploading_ErrorParsingRecordedData"); }
        }
        /// <summary>
        /// AutoPhasing_Method0 and AutoPhasing_Method1, declared later, are separate keys. Showing
        /// the text for a method number means choosing the property, for example reading
        /// AutoPhasing_Method1 for a value of 1. This class does no such mapping itself.
        /// </summary>
        public static string AutoPhasing_Method0
        {
            get { return GetString("AutoPhasing_Method0"); }
        }
        public static string AmpMonTypeToolTip
        {
            get { return GetString("AmpMonTypeToolTip"); }
        }
        public static string CorrectEventTableTip
        {
            get { return GetString("CorrectEventTableTip"); }
        }
        public static string DCControl_FailedDisabling
        {
            get { return GetString("DCControl_FailedDisabling"); }
        }
        public static string DInMode_TorqueLimitOn
        {
            get { return GetString("DInMode_TorqueLimitOn"); }
        }
        public static string MapTypeLabel
        {
            get { return GetString("MapTypeLabel"); }
        }
        public static string ConfigFeedbackTamagawa_ReadData
        {
            get { return GetString("ConfigFeedbackTamagawa_ReadData"); }
        }
        public static string TimeToConstantVelocity
        {
            get { return GetString("TimeToConstantVelocity"); }
        }
        public static string HeaderLabel_TmpGtTh4
        {
            get { return GetString("HeaderLabel_TmpGtTh4"); }
        }
        public static string CurrentUnits
        {
            get { return GetString("CurrentUnits"); }
        }
        public static string ModeSwitching_PosToForce
        {
            get { return GetString("ModeSwitching_PosToForce"); }
        }
        public static string FindWnd_Scheme
        {
            get { return GetString("FindWnd_Scheme"); }
        }
        public static string RestoreDefaults
        {
            get { return GetString("RestoreDefaults"); }
        }
        public static string AInPortToolTip
        {
            get { return GetString("AInPortToolTip"); }
        }
        public static string Status_Ready
        {
            // Status_Ready and Ready, a little further down, forward different keys, so the two
            // can hold different wording. Changing the text for one leaves the other untouched.
            get { return GetString("Status_Ready"); }
        }
        public static string EventControl_EventsAdd
        {
            get { return GetString("EventControl_EventsAdd"); }
        }
        public static string DesignMain_VelocityControlPerformance
        {
            get { return GetString("DesignMain_VelocityControlPerformance"); }
        }
        public static string UserUnitsPerSec2
        {
            get { return GetString("UserUnitsPerSec2"); }
        }
        public static string ReportWriter_ProcessCanceled
        {
            get { return GetString("ReportWriter_ProcessCanceled"); }
        }
        public static string IdentDataTemplates_KeepPreviousSettings
        {
            get { return GetString("IdentDataTemplates_KeepPreviousSettings"); }
        }
        public static string Ready
        {
            get { return GetString("Ready"); }
        }
        public static string InvalidValue
        {
            get { return GetString("InvalidValue"); }
        }
        public static string EstimateStepVoltWnd_Title
        {
            get { return GetString("EstimateStepVoltWnd_Title"); }
        }
        public static string CreateProjectItem_Create
        {
            get { return GetString("CreateProjectItem_Create"); }
        }
        public static string TestsSetup_OnlyParameters
        {
            get { return GetString("TestsSetup_OnlyParameters"); }
        }
        public static string Error_AutoTuneCompleteFailedRevert
        {
            get { return GetString("Error_AutoTuneCompleteFailedRevert"); }
        }
        public static string Later
        {
            get { return GetString("Later"); }
        }
        /// <summary>
        /// The trailing _0 in this name, as in Test_InitialState_0, is part of the literal and is
        /// not computed. A value of 0 elsewhere is not linked to this text unless the caller picks
        /// this property for it.
        /// </summary>
        public static string EventControl_LockSrc_0
        {
            get { return GetString("EventControl_LockSrc_0"); }
        }
        public static string HWP_1_2
        {
            get { return GetString("HWP_1_2"); }
        }
        public static string RangeTypeTT
        {
            get { return GetString("RangeTypeTT"); }
        }
        public static string EventControl_BeginPosition
        {
            get { return GetString("EventControl_BeginPosition"); }
        }
        public static string ResponseToMeasurementNoises
        {
            get { return GetString("ResponseToMeasurementNoises"); }
        }
        public static string DCControl_UnsupportedScheme
        {
            get { return GetString("DCControl_UnsupportedScheme"); }
        }
        public static string FloatingTacho_Gain
        {
            get { return GetString("FloatingTacho_Gain"); }
        }
        public static string QuietStanding_TimeToWaitAfterEndOfMotionToolTip
        {
            get { return GetString("QuietStanding_TimeToWaitAfterEndOfMotionToolTip"); }
        }
        public static string PanelConfig_IndexDirection
        {
            get { return GetString("PanelConfig_IndexDirection"); }
        }
        public static string OperMode_TargetPosition
        {
            get { return GetString("OperMode_TargetPosition"); }
        }
        public static string DesignMain_InvalidBooleanFormat
        {
            get { return GetString("DesignMain_InvalidBooleanFormat"); }
        }
        public static string FailedLoadingIdentificationFile
        {
            get { return GetString("FailedLoadingIdentificationFile"); }
        }
        public static string StepperResolutionTT
        {
            get { return GetString("StepperResolutionTT"); }
        }
        public static string NoSignalsSelectedError
        {
            get { return GetString("NoSignalsSelectedError"); }
        }
        public static string InvalidAmpThresholdLow
        {
            get { return GetString("InvalidAmpThresholdLow"); }
        }
        public static string AnalysisBase_CannotCreateNewChart
        {
            get { return GetString("AnalysisBase_CannotCreateNewChart"); }
        }
        public static string ReportWriter_ProcessEndedWithError
        {
            get { return GetString("ReportWriter_ProcessEndedWithError"); }
        }
        public static string Force_NoInjectionSelected
        {
            get { return GetString("Force_NoInjectionSelected"); }
        }
        public static string SingleEnded
        {
            get { return GetString("SingleEnded"); }
        }
        public static string GantrySchedParams_CopyFromFirstToAllToolTip
        {
            get { return GetString("GantrySchedParams_CopyFromFirstToAllToolTip"); }
        }
        public static string IntoConFltSnapVal8
        {
            get { return GetString("IntoConFltSnapVal8"); }
        }
        public static string AxisStatuses_MapTypeTip
        {
            get { return GetString("AxisStatuses_MapTypeTip"); }
        }
        public static string AutoPhasing_Method1
        {
            get { return GetString("AutoPhasing_Method1"); }
        }
        public static string ALS_AdvancedView_Actual
        {
            get { return GetString("ALS_AdvancedView_Actual"); }
        }
        public static string IdeControl_AutoCreatedProjects
        {
            get { return GetString("IdeControl_AutoCreatedProjects"); }
        }
        public static string FailedRunningNetsh
        {
            get { return GetString("FailedRunningNetsh"); }
        }
        public static string JerkSetupWnd_ApplyAndCloseTip
        {
            get { return GetString("JerkSetupWnd_ApplyAndCloseTip"); }
        }
        public static string UPRunningTT
        {
            get { return GetString("UPRunningTT"); }
        }
        public static string Test_InitialState_0
        {
            get { return GetString("Test_InitialState_0"); }
        }
        public static string Sink
        {
            get { return GetString("Sink"); }
        }
        public static string FloatingIOsFuncs_ForPort
        {
            get { return GetString("FloatingIOsFuncs_ForPort"); }
        }
        /// <summary>
        /// The word Null in this name does not affect behaviour. The getter forwards "Enable_Null"
        /// exactly like any other key and returns null only if GetString does.
        /// </summary>
        public static string Enable_Null
        {
            get { return GetString("Enable_Null"); }
        }
        public static string OneDMap
        {
            get { return GetString("OneDMap"); }
        }
        public static string DCControl_CorruptedLibraryFile
        {
            get { return GetString("DCControl_CorruptedLibraryFile"); }
        }
        public static string SegCoordOffset_PositionLabel
        {
            get { return GetString("SegCoordOffset_PositionLabel"); }
        }
        public static string FW_UnsupportedFileType
        {
            get { return GetString("FW_UnsupportedFileType"); }
        }
        public static string MoveButtonsView_Back
        {
            get { return GetString("MoveButtonsView_Back"); }
        }
        public static string ToolTip_VelFFW
        {
            get { return GetString("ToolTip_VelFFW"); }
        }
        public static string GraphicViewerRequestError
        {
            get { return GetString("GraphicViewerRequestError"); }
        }
        public static string FindWnd_ID
        {
            get { return GetString("FindWnd_ID"); }
        }
        public static string PreprocessorDirective
        {
            get { return GetString("PreprocessorDirective"); }
        }
        public static string Source2
        {
            get { return GetString("Source2"); }
        }
        public static string UPConfigView_IntoProgSnapSrc3
        {
            get { return GetString("UPConfigView_IntoProgSnapSrc3"); }
        }
        public static string Manage_ConnectionAdd
        {
            get { return GetString("Manage_ConnectionAdd"); }
        }
        /// <summary>
        /// The getter reads and writes no field. Concurrent reads of these properties from several
        /// threads therefore share nothing through this class beyond whatever happens inside
        /// GetString.
        /// </summary>
        public static string ActionSetup_CommandToolTip
        {
            get { return GetString("ActionSetup_CommandToolTip"); }
        }
        public static string AutoTune_BestIterationCost
        {
            get { return GetString("AutoTune_BestIterationCost"); }
        }
        public static string SegCornerParams_ArcRound
        {
            get { return GetString("SegCornerParams_ArcRound"); }
        }
        public static string FloatingTacho_MuteRange
        {
            get { return GetString("FloatingTacho_MuteRange"); }
        }
        public static string FastIdentSetupV_200FastRecommended
        {
            get { return GetString("FastIdentSetupV_200FastRecommended"); }
        }
        public static string AnalogInputsNote
        {
            get { return GetString("AnalogInputsNote"); }
        }
        public static string QuickIdentTT
        {
            get { return GetString("QuickIdentTT"); }
        }
        public static string IdentSetup_SafetyLimits
        {
            get { return GetString("IdentSetup_SafetyLimits"); }
        }
        /// <summary>
        /// Adding a property means a new getter with the same shape and a literal equal to its
        /// name, keeping the rule every property here follows. Property names must be unique across
        /// all parts of the partial class Local, or the build fails. Keys are plain strings, so the
        /// compiler never checks them for uniqueness or existence.
        /// </summary>
        public static string Speed
        {
            get { return GetString("Speed"); }
        }
        public static string Integral
        {
            get { return GetString("Integral"); }
        }
        /// <summary>
        /// Removing a property breaks its callers at compile time but leaves the entry stored under
        /// its key untouched. That entry can still be reached by any other property that passes the
        /// same literal, since two properties may forward identical keys and would then return the
        /// same text.
        /// </summary>
        public static string FeatureSuccessMessage
        {
            get { return GetString("FeatureSuccessMessage"); }
        }
    }
}
