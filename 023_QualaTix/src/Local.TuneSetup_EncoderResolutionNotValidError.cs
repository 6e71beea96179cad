/*
 * Exposes each translatable user-interface text as a static read-only property. Each getter passes
 * the property's own identifier, produced by nameof at compile time, to GetString and returns what
 * it gives back. Nothing is cached or stored in these declarations, so every read calls GetString
 * again and returns whatever it gives at that moment. Because the key is the identifier itself, a
 * property name and its translation entry must be spelled identically, including case, underscores
 * and digits. The members can be read in any order and need no setup from this code. The class is
 * partial, so its members may be spread over several declarations that compile into one type.
 */
namespace QualaTix
{
    public partial class Local
    {
        /// <summary>
        /// nameof(TuneSetup_EncoderResolutionNotValidError) compiles to the constant string
        /// "TuneSetup_EncoderResolutionNotValidError". Renaming this property with a refactoring
        /// tool therefore also changes the key handed to GetString, so the translation entry has to
        /// be renamed in the same change or the two names no longer agree.
        /// </summary>
        public static string TuneSetup_EncoderResolutionNotValidError => GetString(nameof(TuneSetup_EncoderResolutionNotValidError));

        /// <summary>
        /// GetString receives the whole identifier "TrigTypeInfoText_ManuallyForced" as one key.
        /// The part before the underscore is not split off as a section, because nameof yields the
        /// full member name unchanged.
        /// </summary>
        public static string TrigTypeInfoText_ManuallyForced => GetString(nameof(TrigTypeInfoText_ManuallyForced));

        /// <summary>
        /// The =&gt; form declares a getter with no setter, so callers can read this text but never
        /// assign one. The body runs again on every read instead of storing a value.
        /// </summary>
        public static string CynevexGrammarVisitor_PointerTypeRedefinition => GetString(nameof(CynevexGrammarVisitor_PointerTypeRedefinition));

        /// <summary>
        /// A caller that keeps the returned string holds the text from the moment it was read.
        /// Reading DiscoverConnectionsAndConnect again is what calls GetString anew and picks up
        /// any different result it now gives.
        /// </summary>
        public static string DiscoverConnectionsAndConnect => GetString(nameof(DiscoverConnectionsAndConnect));

        public static string EnableDisableVirtualEncoderTT => GetString(nameof(EnableDisableVirtualEncoderTT));

        /// <summary>
        /// Because the property is public and static, it is read as
        /// Local.ArrayDefineCannotBeAddedToWatchError without creating a Local instance, and no
        /// instance state takes part in choosing the text.
        /// </summary>
        public static string ArrayDefineCannotBeAddedToWatchError => GetString(nameof(ArrayDefineCannotBeAddedToWatchError));

        public static string Feedback_ErrMap_SelectEncodersToReverse => GetString(nameof(Feedback_ErrMap_SelectEncodersToReverse));

        /// <summary>
        /// nameof keeps casing exactly, so the key ends in upper-case "CRC", as in
        /// "UIValidator_FailedParseCRC". An entry spelled with "Crc" differs from the key as
        /// passed.
        /// </summary>
        public static string UIValidator_FailedParseCRC => GetString(nameof(UIValidator_FailedParseCRC));

        public static string RepeatedMotion_PostMotionDuration => GetString(nameof(RepeatedMotion_PostMotionDuration));

        public static string FloatingUPConsole_Slots => GetString(nameof(FloatingUPConsole_Slots));

        public static string EventControl_FallingEdge => GetString(nameof(EventControl_FallingEdge));

        public static string PercentOfRept => GetString(nameof(PercentOfRept));

        /// <summary>
        /// Only the key is forwarded: no fallback text, default or extra argument is supplied here.
        /// The result is exactly what GetString returns for "InvalidSourceValue".
        /// </summary>
        public static string InvalidSourceValue => GetString(nameof(InvalidSourceValue));

        public static string FloatingAlgsStats_AlgorithmsStatuses => GetString(nameof(FloatingAlgsStats_AlgorithmsStatuses));

        public static string AddMessagesToNotifications => GetString(nameof(AddMessagesToNotifications));

        public static string LimitByUserParameters => GetString(nameof(LimitByUserParameters));

        public static string Current_FailedMeasurementError => GetString(nameof(Current_FailedMeasurementError));

        public static string UserProgramConsole => GetString(nameof(UserProgramConsole));

        /// <summary>
        /// The key is "FPGA_AGD1XX_FPGAFileVersion" letter for letter, with both underscores and
        /// the XX kept, since nameof performs no transformation of the identifier.
        /// </summary>
        public static string FPGA_AGD1XX_FPGAFileVersion => GetString(nameof(FPGA_AGD1XX_FPGAFileVersion));

        public static string AlgName_DualLoop => GetString(nameof(AlgName_DualLoop));

        public static string Label_SelectPlant => GetString(nameof(Label_SelectPlant));

        public static string BitwiseOR => GetString(nameof(BitwiseOR));

        public static string CommandSource_TimeToStay => GetString(nameof(CommandSource_TimeToStay));

        public static string PanelConfig_AxisFeedbackConfig => GetString(nameof(PanelConfig_AxisFeedbackConfig));

        /// <summary>
        /// nameof is resolved by the compiler, so building the key "Paused" needs no reflection at
        /// run time. The only work done on each read is the GetString call.
        /// </summary>
        public static string Paused => GetString(nameof(Paused));

        public static string AmplifierTypeNotSupported => GetString(nameof(AmplifierTypeNotSupported));

        /// <summary>
        /// nameof(mm) yields the two-character key "mm". A short key goes through the same single
        /// call as the long ones and gets no special handling here.
        /// </summary>
        public static string mm => GetString(nameof(mm));

        public static string CNC_MaxVelJumpDescription => GetString(nameof(CNC_MaxVelJumpDescription));

        public static string DefineVarStaticAlloc => GetString(nameof(DefineVarStaticAlloc));

        public static string Status_UnknownFault_Short => GetString(nameof(Status_UnknownFault_Short));

        public static string RunSequence_MachineSN => GetString(nameof(RunSequence_MachineSN));

        public static string Error_InvalidStatus => GetString(nameof(Error_InvalidStatus));

        public static string FastIdent_FailedEnablingMotor => GetString(nameof(FastIdent_FailedEnablingMotor));

        public static string TuneSetup_RequiredBandwidthNotValidError => GetString(nameof(TuneSetup_RequiredBandwidthNotValidError));

        /// <summary>
        /// A digit after an underscore is legal inside an identifier, so the key arrives as
        /// "EventControl_LockSrc_1" with the "_1" kept. Any other numbered source would need its
        /// own property, since the number is not a parameter.
        /// </summary>
        public static string EventControl_LockSrc_1 => GetString(nameof(EventControl_LockSrc_1));

        public static string CalculateAdditionalFrequencies_Error => GetString(nameof(CalculateAdditionalFrequencies_Error));

        public static string ContextMenuHandler_SeeAllY => GetString(nameof(ContextMenuHandler_SeeAllY));

        public static string ALS_ExpertView_IntensiveSearch => GetString(nameof(ALS_ExpertView_IntensiveSearch));

        public static string CurrentTuning_Measure => GetString(nameof(CurrentTuning_Measure));

        public static string LEDLogToolTip => GetString(nameof(LEDLogToolTip));

        public static string FloatingDOut_FailedSetBitOperation => GetString(nameof(FloatingDOut_FailedSetBitOperation));

        public static string HomingStep_DisableMotor => GetString(nameof(HomingStep_DisableMotor));

        /// <summary>
        /// The word None is only part of the key "Status_None". The getter has no special case for
        /// it and returns GetString's result like every other member.
        /// </summary>
        public static string Status_None => GetString(nameof(Status_None));

        public static string ContextMenuHandler_ShowIndependentRiders => GetString(nameof(ContextMenuHandler_ShowIndependentRiders));

        public static string CommandSource_Close => GetString(nameof(CommandSource_Close));

        /// <summary>
        /// The letters and the trailing 3 form one key, "OutputABZ3". Nothing here parses a number
        /// out of the name.
        /// </summary>
        public static string OutputABZ3 => GetString(nameof(OutputABZ3));

        /// <summary>
        /// UserUnitsPerSec3 and UserUnitsPerSec are separate keys. The trailing 3 is part of this
        /// name, not a value appended to the other text by this code.
        /// </summary>
        public static string UserUnitsPerSec3 => GetString(nameof(UserUnitsPerSec3));

        public static string Tab_SnapshotData => GetString(nameof(Tab_SnapshotData));

        /// <summary>
        /// This and the other IDEStatuses_ members, such as IDEStatuses_Priority and
        /// IDEStatuses_ShowSnapshot, are independent keys. The shared prefix is only text and
        /// groups nothing in code.
        /// </summary>
        public static string IDEStatuses_ResetAllTip => GetString(nameof(IDEStatuses_ResetAllTip));

        public static string CNC_WriteFourValuesDescription => GetString(nameof(CNC_WriteFourValuesDescription));

        public static string Error_InvalidESCSyntax => GetString(nameof(Error_InvalidESCSyntax));

        public static string ErrorParameter => GetString(nameof(ErrorParameter));

        public static string DesignIdentHelper_OpenLoopVToolTip => GetString(nameof(DesignIdentHelper_OpenLoopVToolTip));

        public static string Status_InvalidValue => GetString(nameof(Status_InvalidValue));

        public static string FloatingUPConsole_Live => GetString(nameof(FloatingUPConsole_Live));

        public static string ActualSamples => GetString(nameof(ActualSamples));

        public static string EditorContainer_Zoom => GetString(nameof(EditorContainer_Zoom));

        public static string ParamAboutData_InvalidMnemonic => GetString(nameof(ParamAboutData_InvalidMnemonic));

        public static string PropertiesBlockDialogWindow_PropertiesBlock => GetString(nameof(PropertiesBlockDialogWindow_PropertiesBlock));

        public static string FailedReadingDInMode => GetString(nameof(FailedReadingDInMode));

        public static string RoundDesc => GetString(nameof(RoundDesc));

        public static string EncFiltHelp => GetString(nameof(EncFiltHelp));

        public static string Seg_VectorParams_JerkInvalid => GetString(nameof(Seg_VectorParams_JerkInvalid));

        /// <summary>
        /// nameof(DB) gives the key "DB". Like every member here it takes no parameters, so its
        /// text cannot vary by caller, only by what GetString returns.
        /// </summary>
        public static string DB => GetString(nameof(DB));

        public static string GlobalSetup_ReadFromControllerTT => GetString(nameof(GlobalSetup_ReadFromControllerTT));

        public static string CommunicationConnection_EthernetPushEventsPortHint => GetString(nameof(CommunicationConnection_EthernetPushEventsPortHint));

        public static string MotorLearn_EstimatedResolution => GetString(nameof(MotorLearn_EstimatedResolution));

        /// <summary>
        /// The trailing 2 belongs to the key "AmpThresholdsToolTip2". No link to a key without the
        /// digit is computed, so each numbered variant is looked up on its own.
        /// </summary>
        public static string AmpThresholdsToolTip2 => GetString(nameof(AmpThresholdsToolTip2));

        public static string AutoRecToolTip => GetString(nameof(AutoRecToolTip));

        public static string RelativeTargetMinCounts => GetString(nameof(RelativeTargetMinCounts));

        public static string Error_InvalidParameters => GetString(nameof(Error_InvalidParameters));

        public static string HeaderLabel_PosTh1 => GetString(nameof(HeaderLabel_PosTh1));

        public static string AbsValue => GetString(nameof(AbsValue));

        public static string StallModeAlarmOnly => GetString(nameof(StallModeAlarmOnly));

        public static string FloatingWindowErrorLog => GetString(nameof(FloatingWindowErrorLog));

        public static string Info_StepTimeAndVoltage => GetString(nameof(Info_StepTimeAndVoltage));

        public static string HeaderLabel_VelGtTh4 => GetString(nameof(HeaderLabel_VelGtTh4));

        public static string FrictionCompensation => GetString(nameof(FrictionCompensation));

        public static string Tooltip_SaturationFew => GetString(nameof(Tooltip_SaturationFew));

        public static string CommandShowHelp_BWComparison => GetString(nameof(CommandShowHelp_BWComparison));

        public static string CastFunctionDesc => GetString(nameof(CastFunctionDesc));

        /// <summary>
        /// These getters hold no fields, so reads from several threads share no state inside them
        /// beyond whatever GetString itself uses. Each read builds the same constant key
        /// "Accelerating" and forwards it.
        /// </summary>
        public static string Accelerating => GetString(nameof(Accelerating));

        public static string Seg_CornerParams_InvalidAxisSelected => GetString(nameof(Seg_CornerParams_InvalidAxisSelected));

        public static string AnalogOffset => GetString(nameof(AnalogOffset));

        public static string FloatingErrLog_ThirtySec => GetString(nameof(FloatingErrLog_ThirtySec));

        public static string NotSupportedByController => GetString(nameof(NotSupportedByController));

        public static string GeneralConfiguration => GetString(nameof(GeneralConfiguration));

        public static string ALS_AdvancedView_BetterConstantVelocityHighFreq => GetString(nameof(ALS_AdvancedView_BetterConstantVelocityHighFreq));

        public static string Command_CommandType => GetString(nameof(Command_CommandType));

        public static string OptionsDialog_LowLevelKeywordsTip => GetString(nameof(OptionsDialog_LowLevelKeywordsTip));

        public static string Limits => GetString(nameof(Limits));

        public static string Password => GetString(nameof(Password));

        public static string Error_MotorPolesZero => GetString(nameof(Error_MotorPolesZero));

        /// <summary>
        /// FlipColNextTT and FlipColPrevTT differ only in Next and Prev, so each is its own key.
        /// Swapping the two property names would swap which text each caller shows.
        /// </summary>
        public static string FlipColNextTT => GetString(nameof(FlipColNextTT));

        public static string ALS_ViewModel_InvalidControlParams => GetString(nameof(ALS_ViewModel_InvalidControlParams));

        public static string FloatingUPConsole_Thread => GetString(nameof(FloatingUPConsole_Thread));

        /// <summary>
        /// Only the key is passed to GetString, with no format arguments. Any placeholders the
        /// returned text contains are left for the caller to fill, for example with string.Format.
        /// </summary>
        public static string Printf_FormatStringEndsWithPercent => GetString(nameof(Printf_FormatStringEndsWithPercent));

        public static string OfPeakCurrent => GetString(nameof(OfPeakCurrent));

        public static string FlipColPrevTT => GetString(nameof(FlipColPrevTT));

        public static string SendingDrawParametersAndSavingToFlash => GetString(nameof(SendingDrawParametersAndSavingToFlash));

        public static string IDEStatuses_Priority => GetString(nameof(IDEStatuses_Priority));

        public static string SplineBufferView_CubicSpline => GetString(nameof(SplineBufferView_CubicSpline));

        public static string IdentExcitationTable_LoadExcitationTableFromExcel => GetString(nameof(IdentExcitationTable_LoadExcitationTableFromExcel));

        public static string Chart_OriginalVsImprovedPosErr => GetString(nameof(Chart_OriginalVsImprovedPosErr));

        public static string FailedSettingHiddenMode => GetString(nameof(FailedSettingHiddenMode));

        public static string PowerSupplySinglePhase => GetString(nameof(PowerSupplySinglePhase));

        public static string EventAxisToolTip => GetString(nameof(EventAxisToolTip));

        public static string FailedOpeningDefaultBrowser => GetString(nameof(FailedOpeningDefaultBrowser));

        public static string IdentAutomations_MaximalPhaseChange => GetString(nameof(IdentAutomations_MaximalPhaseChange));

        public static string InvalidThreadError => GetString(nameof(InvalidThreadError));

        public static string RequiredPerformances_DelayAndTimeMustBePositive => GetString(nameof(RequiredPerformances_DelayAndTimeMustBePositive));

        public static string ProfileMotionTimeError => GetString(nameof(ProfileMotionTimeError));

        public static string MeasuredSpringTable => GetString(nameof(MeasuredSpringTable));

        public static string LoggerControl_StatusesDisabled => GetString(nameof(LoggerControl_StatusesDisabled));

        public static string FailedSavingCSV => GetString(nameof(FailedSavingCSV));

        /// <summary>
        /// Status_DynBrakeMismatch_Suggestion is a key of its own, not built at run time by
        /// appending _Suggestion to Status_DynBrakeMismatch. The two entries are fetched
        /// independently.
        /// </summary>
        public static string Status_DynBrakeMismatch_Suggestion => GetString(nameof(Status_DynBrakeMismatch_Suggestion));

        public static string TestMode2 => GetString(nameof(TestMode2));

        public static string AreInvolvedAxesValid_NoneInMiddle => GetString(nameof(AreInvolvedAxesValid_NoneInMiddle));

        public static string GetAutomationData_MaximalGainChange => GetString(nameof(GetAutomationData_MaximalGainChange));

        public static string SetupView_MinimalControlParamsChangeToolTip => GetString(nameof(SetupView_MinimalControlParamsChangeToolTip));

        public static string ComboBoxItem_Reserved1 => GetString(nameof(ComboBoxItem_Reserved1));

        public static string DrawWatchWnd_VariableName => GetString(nameof(DrawWatchWnd_VariableName));

        public static string ActualVsOptimalDetails => GetString(nameof(ActualVsOptimalDetails));

        /// <summary>
        /// nameof(Kt) yields "Kt" with the same casing. The getter does nothing beyond forwarding
        /// those two letters as the key.
        /// </summary>
        public static string Kt => GetString(nameof(Kt));

        public static string SaveToFile => GetString(nameof(SaveToFile));

        public static string StaticBrakeMode => GetString(nameof(StaticBrakeMode));

        public static string ParametersDownload_ReadingFile => GetString(nameof(ParametersDownload_ReadingFile));

        public static string Seg_SetPositions => GetString(nameof(Seg_SetPositions));

        public static string RecordingDataInfo => GetString(nameof(RecordingDataInfo));

        public static string Status_FaultyFPGA_Suggestion => GetString(nameof(Status_FaultyFPGA_Suggestion));

        public static string ChartsList => GetString(nameof(ChartsList));

        public static string FastIdentHandler_HundredPercent => GetString(nameof(FastIdentHandler_HundredPercent));

        public static string ContextMenuHandler_ResetRidersPosition => GetString(nameof(ContextMenuHandler_ResetRidersPosition));

        public static string ModelUseVM_ParametersDownloaded => GetString(nameof(ModelUseVM_ParametersDownloaded));

        /// <summary>
        /// This name starts with "Ide" rather than the "IDE" used in IDEStatuses_ResetAllTip, and
        /// nameof passes it unchanged as "IdeStatuses_ContinueToolTip". Whether it matches an entry
        /// spelled with IDE depends only on how GetString compares keys.
        /// </summary>
        public static string IdeStatuses_ContinueToolTip => GetString(nameof(IdeStatuses_ContinueToolTip));

        public static string RotaryLoadMotionLabel => GetString(nameof(RotaryLoadMotionLabel));

        public static string DCCtoC_BlockMemories_MemoryNotFound => GetString(nameof(DCCtoC_BlockMemories_MemoryNotFound));

        public static string SineOffsetToolTip => GetString(nameof(SineOffsetToolTip));

        public static string AuxEncDirNoEffect => GetString(nameof(AuxEncDirNoEffect));

        public static string FullIsolatedOutputsTableMismatch => GetString(nameof(FullIsolatedOutputsTableMismatch));

        public static string Operation_UpdateParametersSet => GetString(nameof(Operation_UpdateParametersSet));

        public static string TableLength_Label => GetString(nameof(TableLength_Label));

        public static string DInMode_ActivateDynamicBrake => GetString(nameof(DInMode_ActivateDynamicBrake));

        public static string HeaderLabel_VelEqTh2 => GetString(nameof(HeaderLabel_VelEqTh2));

        public static string SaveIdentification => GetString(nameof(SaveIdentification));

        public static string FunctionOutArgumentsMismatchError => GetString(nameof(FunctionOutArgumentsMismatchError));

        public static string SatWarn => GetString(nameof(SatWarn));

        public static string MaximalErrors => GetString(nameof(MaximalErrors));

        public static string VelocityRange_Velocity1ToolTip => GetString(nameof(VelocityRange_Velocity1ToolTip));

        public static string WizardControllerTypeMismatch => GetString(nameof(WizardControllerTypeMismatch));

        public static string IDEStatuses_ReferToManagePreferences => GetString(nameof(IDEStatuses_ReferToManagePreferences));

        public static string DOutMode_FaultAlarm => GetString(nameof(DOutMode_FaultAlarm));

        public static string AddModelComponentsInstruction2 => GetString(nameof(AddModelComponentsInstruction2));

        /// <summary>
        /// MeasurementsStringsMax and MeasurementsStringsMin are fetched by separate keys. No
        /// shared text is formatted here with a Max or Min suffix.
        /// </summary>
        public static string MeasurementsStringsMax => GetString(nameof(MeasurementsStringsMax));

        public static string VectorMotion_DisabledText => GetString(nameof(VectorMotion_DisabledText));

        public static string RecParamHeader_UnresolvedCANCode => GetString(nameof(RecParamHeader_UnresolvedCANCode));

        public static string ConstVelView_Tolerance => GetString(nameof(ConstVelView_Tolerance));

        public static string ExcitationAmplitudeHeader => GetString(nameof(ExcitationAmplitudeHeader));

        public static string Draw_LastMasterValueError => GetString(nameof(Draw_LastMasterValueError));

        public static string FindWnd_SearchFor => GetString(nameof(FindWnd_SearchFor));

        public static string AbsoluteMaximalBusVoltageValueTT => GetString(nameof(AbsoluteMaximalBusVoltageValueTT));

        public static string PulseDirection_DirectMode => GetString(nameof(PulseDirection_DirectMode));

        public static string Text_GlobalVarAlias => GetString(nameof(Text_GlobalVarAlias));

        public static string UPAutoExecToolTip => GetString(nameof(UPAutoExecToolTip));

        public static string ModulusMargin => GetString(nameof(ModulusMargin));

        public static string DesignControlParams_ActiveSetExceedsLimit => GetString(nameof(DesignControlParams_ActiveSetExceedsLimit));

        public static string TimeResponsePrefV_SecondChart => GetString(nameof(TimeResponsePrefV_SecondChart));

        public static string ModeSwitching_ForceSettlingTimeToolTip => GetString(nameof(ModeSwitching_ForceSettlingTimeToolTip));

        public static string HistoryWindowView_NotificationTime => GetString(nameof(HistoryWindowView_NotificationTime));

        public static string DCControl_CompilationComplete => GetString(nameof(DCControl_CompilationComplete));

        /// <summary>
        /// Velocity_Null names a key, and the getter returns GetString's result for it. The word
        /// Null in the identifier has no effect on the value this getter produces.
        /// </summary>
        public static string Velocity_Null => GetString(nameof(Velocity_Null));

        public static string EnableProgEventDesc => GetString(nameof(EnableProgEventDesc));

        public static string AxisStatusesView_NoStatuses => GetString(nameof(AxisStatusesView_NoStatuses));

        /// <summary>
        /// Local is a single type across all its partial declarations, so a second member named Add
        /// anywhere in it fails to compile. This keeps each key reachable through at most one
        /// property. Add is read as a property, without parentheses.
        /// </summary>
        public static string Add => GetString(nameof(Add));

        public static string RunIdentificationCycle_FailedPreIdentification => GetString(nameof(RunIdentificationCycle_FailedPreIdentification));

        public static string Confirm_OverwriteChanges => GetString(nameof(Confirm_OverwriteChanges));

        public static string ForceTuning_UseFilter => GetString(nameof(ForceTuning_UseFilter));

        public static string CaseBlockDesc => GetString(nameof(CaseBlockDesc));

        public static string PanelConfig_Acceleration => GetString(nameof(PanelConfig_Acceleration));

        public static string JoggingSpeedToolTip => GetString(nameof(JoggingSpeedToolTip));

        public static string AutoCompleteDataRebuilt => GetString(nameof(AutoCompleteDataRebuilt));

        public static string IDEStatuses_ShowSnapshot => GetString(nameof(IDEStatuses_ShowSnapshot));

        public static string OptimalSettlingByInTarget_InTargetTimeToolTip => GetString(nameof(OptimalSettlingByInTarget_InTargetTimeToolTip));

        public static string FrequencyResponseInfo => GetString(nameof(FrequencyResponseInfo));

        public static string FloatingUPConsole_Title => GetString(nameof(FloatingUPConsole_Title));

        public static string Learn_Deactivate => GetString(nameof(Learn_Deactivate));

        public static string DesignMain_VariableDefinedTwice => GetString(nameof(DesignMain_VariableDefinedTwice));

        public static string ContextMenuHandler_HideLine => GetString(nameof(ContextMenuHandler_HideLine));

        public static string TimeDomainSimulations => GetString(nameof(TimeDomainSimulations));

        public static string Info_MotorEnabledDisableForOpenLoop => GetString(nameof(Info_MotorEnabledDisableForOpenLoop));

        public static string DCCtoC_Block_AllocMemoryErr => GetString(nameof(DCCtoC_Block_AllocMemoryErr));

        public static string DesignMain_VelTrackFactor => GetString(nameof(DesignMain_VelTrackFactor));

        public static string InvalidMarkerPositions => GetString(nameof(InvalidMarkerPositions));

        public static string LoadWarning => GetString(nameof(LoadWarning));

        public static string AxisPostfixAxis => GetString(nameof(AxisPostfixAxis));

        public static string UserUnitsPerSec => GetString(nameof(UserUnitsPerSec));

        public static string RecordingData_Trigger1 => GetString(nameof(RecordingData_Trigger1));

        public static string InvalidDecimalPoint => GetString(nameof(InvalidDecimalPoint));

        public static string SavePartOfData => GetString(nameof(SavePartOfData));

        public static string ForceTuning_ForceOverPIVLoopToolTip => GetString(nameof(ForceTuning_ForceOverPIVLoopToolTip));

        public static string SettingsHandler_FileReset => GetString(nameof(SettingsHandler_FileReset));

        public static string FloatingTacho_Smooth => GetString(nameof(FloatingTacho_Smooth));

        public static string Logic => GetString(nameof(Logic));

        public static string RequiredPerformances_TimeToRecordJitter => GetString(nameof(RequiredPerformances_TimeToRecordJitter));

        public static string Seg_3dArc_SpeedExceedsMax => GetString(nameof(Seg_3dArc_SpeedExceedsMax));

        /// <summary>
        /// A key must be a valid C# identifier to come from nameof, so an entry whose name has
        /// spaces, dots or a leading digit cannot be reached through this pattern. Baudrate
        /// qualifies as written.
        /// </summary>
        public static string Baudrate => GetString(nameof(Baudrate));

        public static string Error_InvalidValueStatusParameter => GetString(nameof(Error_InvalidValueStatusParameter));

        public static string AccelerationPlant => GetString(nameof(AccelerationPlant));

        public static string DataUploading_RecordedDataLengthMismatch => GetString(nameof(DataUploading_RecordedDataLengthMismatch));

        public static string MasterSlaveTable_FirstMasterValueMustBeZero => GetString(nameof(MasterSlaveTable_FirstMasterValueMustBeZero));

        public static string DesignMain_FileDataNotChanged => GetString(nameof(DesignMain_FileDataNotChanged));

        public static string ConfigView_ConfirmClearAll => GetString(nameof(ConfigView_ConfirmClearAll));

        public static string CascadeAllToHome => GetString(nameof(CascadeAllToHome));

        public static string InputType => GetString(nameof(InputType));

        /// <summary>
        /// Digits may sit inside an identifier but may not lead it, so "500" stays embedded in the
        /// key "FastIdentSetupV_500Slower" exactly where it appears.
        /// </summary>
        public static string FastIdentSetupV_500Slower => GetString(nameof(FastIdentSetupV_500Slower));

        public static string ShowDefinitions => GetString(nameof(ShowDefinitions));

        public static string AuxFaultToolTip => GetString(nameof(AuxFaultToolTip));

        /// <summary>
        /// This shorter key is read independently of Status_DynBrakeMismatch_Suggestion. Removing
        /// either property leaves the other's getter unchanged, since neither refers to the other.
        /// </summary>
        public static string Status_DynBrakeMismatch => GetString(nameof(Status_DynBrakeMismatch));

        public static string AxisSelfFollowError => GetString(nameof(AxisSelfFollowError));

        public static string FilterCommon_NoFilter => GetString(nameof(FilterCommon_NoFilter));

        public static string PhasingDomain_Voltage => GetString(nameof(PhasingDomain_Voltage));

        public static string ParametersDownload_CentralIMaster => GetString(nameof(ParametersDownload_CentralIMaster));

        /// <summary>
        /// The _Help suffix makes this key distinct from
        /// ALS_AdvancedView_MoreStableLessOscillations. The two getters fetch separate texts, and
        /// nothing links them in code.
        /// </summary>
        public static string ALS_AdvancedView_MoreStableLessOscillations_Help => GetString(nameof(ALS_AdvancedView_MoreStableLessOscillations_Help));

        public static string UserMode => GetString(nameof(UserMode));

        public static string StopVector => GetString(nameof(StopVector));

        public static string TextBlocksSettingsWnd_FontSize => GetString(nameof(TextBlocksSettingsWnd_FontSize));

        public static string EventControl_GapType => GetString(nameof(EventControl_GapType));

        public static string ConnectToLastSuccessfulConnection => GetString(nameof(ConnectToLastSuccessfulConnection));

        public static string DCControl_EmptySchemes => GetString(nameof(DCControl_EmptySchemes));

        /// <summary>
        /// The key is "Encoder_StartPosition3". The number is not a parameter, so reaching another
        /// position's text takes a different member rather than an argument to this one.
        /// </summary>
        public static string Encoder_StartPosition3 => GetString(nameof(Encoder_StartPosition3));

        public static string IdentDataTemplates_KeepPreviousSettingsTT => GetString(nameof(IdentDataTemplates_KeepPreviousSettingsTT));

        public static string Subtract => GetString(nameof(Subtract));

        public static string ALS_AdvancedView_FasterPTP => GetString(nameof(ALS_AdvancedView_FasterPTP));

        public static string mmPerSec => GetString(nameof(mmPerSec));

        public static string PanelConfig_AxisSystemConfig => GetString(nameof(PanelConfig_AxisSystemConfig));

        public static string SegVectorParams_BwCompat => GetString(nameof(SegVectorParams_BwCompat));

        public static string Tab_NoiseInjIdent => GetString(nameof(Tab_NoiseInjIdent));

        public static string Stability => GetString(nameof(Stability));

        public static string ConfigView_InvalidCSVFile => GetString(nameof(ConfigView_InvalidCSVFile));

        public static string Learn_DecelerationToolTip => GetString(nameof(Learn_DecelerationToolTip));

        public static string PIVControl => GetString(nameof(PIVControl));

        public static string MeasurementsStringsMin => GetString(nameof(MeasurementsStringsMin));

        public static string RemoteCANCommandDesc => GetString(nameof(RemoteCANCommandDesc));

        public static string DontKnowInertia => GetString(nameof(DontKnowInertia));

        public static string Tab_LTuningStr => GetString(nameof(Tab_LTuningStr));

        /// <summary>
        /// The property named All returns the single text for the key "All". It does not enumerate
        /// or combine the texts of other members.
        /// </summary>
        public static string All => GetString(nameof(All));

        public static string ParametersReset_Warning => GetString(nameof(ParametersReset_Warning));

        public static string Command_PositionCommandAmplitude => GetString(nameof(Command_PositionCommandAmplitude));

        public static string DesignMain_ExportNote => GetString(nameof(DesignMain_ExportNote));

        public static string TriggerDataV_UseLastRecording => GetString(nameof(TriggerDataV_UseLastRecording));

        public static string OperMode_ProfileVelocity => GetString(nameof(OperMode_ProfileVelocity));

        public static string Status_AGFFilesSaved => GetString(nameof(Status_AGFFilesSaved));

        public static string MultiplierToolTip2 => GetString(nameof(MultiplierToolTip2));

        /// <summary>
        /// As a static, get-only property it cannot be overridden by a subclass or changed by
        /// assignment. Any change in its text comes only through GetString's result for
        /// "ForwardJogIntoLimitNotSet".
        /// </summary>
        public static string ForwardJogIntoLimitNotSet => GetString(nameof(ForwardJogIntoLimitNotSet));

        public static string FaultInput => GetString(nameof(FaultInput));

        public static string UploadFromController => GetString(nameof(UploadFromController));

        public static string ALS_AdvancedView_MoreStableLessOscillations => GetString(nameof(ALS_AdvancedView_MoreStableLessOscillations));

        public static string UPDataView_NoValidSnapshot => GetString(nameof(UPDataView_NoValidSnapshot));

        public static string ComboBoxItem_Pulse => GetString(nameof(ComboBoxItem_Pulse));

        public static string LocalsWatchWindow_Title => GetString(nameof(LocalsWatchWindow_Title));

        /// <summary>
        /// The getter has no side effect beyond the GetString call, so reading
        /// ParamsCtrl_MaximumValue repeatedly calls GetString once for each read.
        /// </summary>
        public static string ParamsCtrl_MaximumValue => GetString(nameof(ParamsCtrl_MaximumValue));

        public static string HomingFlexible_FastSpeed => GetString(nameof(HomingFlexible_FastSpeed));

        public static string StatusesEmbeddedUpdateRate => GetString(nameof(StatusesEmbeddedUpdateRate));

        public static string HomingFlexible_EditListTT => GetString(nameof(HomingFlexible_EditListTT));

        public static string FloatingExtendedStat_PleaseReferToManagePreferences => GetString(nameof(FloatingExtendedStat_PleaseReferToManagePreferences));

        public static string Header_AccDecFactor => GetString(nameof(Header_AccDecFactor));

        public static string LoadConfig => GetString(nameof(LoadConfig));

        /// <summary>
        /// Declaration order has no bearing on the keys or on when each one is read. No static
        /// fields are initialized in this declaration, so CosDesc behaves the same whether it is
        /// read first or last.
        /// </summary>
        public static string CosDesc => GetString(nameof(CosDesc));
    }

}
