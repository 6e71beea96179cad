/*
 * Exposes each user-interface text as a static, read-only property whose getter passes a fixed key
 * to GetString and returns whatever that call produces. Each key literal is spelled exactly like
 * the property that carries it. Callers therefore write Local.Clear or Local.kHz instead of a raw
 * string, and the compiler catches a misspelled property name, though it cannot catch a misspelled
 * key inside the quotes. Nothing is stored between reads, so every get repeats the lookup and the
 * text follows whatever GetString returns at that moment. Local is partial, so these properties
 * share one type with its other declarations, and their names must be unique across all of them.
 */
namespace QualaTix
{
    public partial class Local
    {
        /// <summary>
        /// The key matches the property name character for character. Renaming the property with a
        /// refactoring tool leaves the literal "ErrMapOnStep_Ramp" untouched, so both must be
        /// edited together or the getter will keep asking for the old key.
        /// </summary>
        public static string ErrMapOnStep_Ramp 
        {
            get { return GetString("ErrMapOnStep_Ramp"); }
        }

        /// <summary>
        /// "TT_VelKi" is passed as it stands, with no prefix or suffix added here. The entry in the
        /// string store must therefore carry the same TT_ prefix and the same capitalisation.
        /// </summary>
        public static string TT_VelKi 
        {
            get { return GetString("TT_VelKi"); }
        }

        /// <summary>
        /// The getter calls GetString on every read. A binding that reads this property again gets
        /// a fresh lookup, while code that copied the returned string into a field keeps the text
        /// from the moment it copied.
        /// </summary>
        public static string MaxCurrentSliderTooltip 
        {
            get { return GetString("MaxCurrentSliderTooltip"); }
        }

        public static string Gearing_MasterDefinitions 
        {
            get { return GetString("Gearing_MasterDefinitions"); }
        }

        public static string IdeControl_OpenExternal 
        {
            get { return GetString("IdeControl_OpenExternal"); }
        }

        /// <summary>
        /// Long underscore-joined keys like this one reach GetString whole. The getter does not
        /// split the segments or try a shorter key, so only an entry stored under the full
        /// "ALS_PM_GM_CLPG_CLPeakGain" can answer it.
        /// </summary>
        public static string ALS_PM_GM_CLPG_CLPeakGain 
        {
            get { return GetString("ALS_PM_GM_CLPG_CLPeakGain"); }
        }

        public static string OptimizationParam_VelocityGain 
        {
            get { return GetString("OptimizationParam_VelocityGain"); }
        }

        /// <summary>
        /// Static, so callers need no instance of Local, and every caller in the process goes
        /// through this same getter and the same lookup.
        /// </summary>
        public static string UnsupportedMotorType 
        {
            get { return GetString("UnsupportedMotorType"); }
        }

        public static string LoadConfigWarning 
        {
            get { return GetString("LoadConfigWarning"); }
        }

        public static string Chart_OriginalVsImprovedVelErr 
        {
            get { return GetString("Chart_OriginalVsImprovedVelErr"); }
        }

        /// <summary>
        /// Only the key is supplied here. Whichever parameters the message concerns are not passed
        /// along, because a property getter takes no arguments.
        /// </summary>
        public static string DataRecVectorsChartM_SomeParametersDuplication 
        {
            get { return GetString("DataRecVectorsChartM_SomeParametersDuplication"); }
        }

        public static string Tab_Learn 
        {
            get { return GetString("Tab_Learn"); }
        }

        public static string MoveButtonsView_Fwd 
        {
            get { return GetString("MoveButtonsView_Fwd"); }
        }

        public static string Encode_PositionGap 
        {
            get { return GetString("Encode_PositionGap"); }
        }

        /// <summary>
        /// No setter is declared. A data binding to this property can only carry text from source
        /// to target, and the text itself can change only through what GetString returns.
        /// </summary>
        public static string OnlyLongPointerAllowed 
        {
            get { return GetString("OnlyLongPointerAllowed"); }
        }

        public static string Info_ConnectionDataFormat 
        {
            get { return GetString("Info_ConnectionDataFormat"); }
        }

        /// <summary>
        /// The unit-like tail of the name is just part of the key. Nothing in this getter formats
        /// numbers or units; it returns the looked-up text as GetString gives it.
        /// </summary>
        public static string Configuration_NmPerApeak 
        {
            get { return GetString("Configuration_NmPerApeak"); }
        }

        public static string Seg_CornerParams_ValidRange 
        {
            get { return GetString("Seg_CornerParams_ValidRange"); }
        }

        public static string AnalogTestModeToolTip 
        {
            get { return GetString("AnalogTestModeToolTip"); }
        }

        public static string AxisSetup_MaxAccLimit 
        {
            get { return GetString("AxisSetup_MaxAccLimit"); }
        }

        public static string FunctionsBlockSpecialArea_RunStepTabHeader 
        {
            get { return GetString("FunctionsBlockSpecialArea_RunStepTabHeader"); }
        }

        /// <summary>
        /// "Clear" is a short, generic key. Any other property in this class that passed "Clear"
        /// would ask for the same entry, while prefixed keys such as "Common_No" ask for separate
        /// ones.
        /// </summary>
        public static string Clear 
        {
            get { return GetString("Clear"); }
        }

        public static string CBOX_AuxEncType_AbsoluteBissC 
        {
            get { return GetString("CBOX_AuxEncType_AbsoluteBissC"); }
        }

        public static string PropertiesBlockDialogWindow_SubsystemBlockColor 
        {
            get { return GetString("PropertiesBlockDialogWindow_SubsystemBlockColor"); }
        }

        public static string UPDataView_ProgExpDepth 
        {
            get { return GetString("UPDataView_ProgExpDepth"); }
        }

        public static string InvalidComboBoxSelection 
        {
            get { return GetString("InvalidComboBoxSelection"); }
        }

        /// <summary>
        /// The trailing 1 is fixed in the literal, not computed from an index. A caller needing a
        /// differently numbered text must use a different property, since none here takes a number.
        /// </summary>
        public static string CommandFrequency1 
        {
            get { return GetString("CommandFrequency1"); }
        }

        public static string PanelConfig_Reading 
        {
            get { return GetString("PanelConfig_Reading"); }
        }

        public static string PanelConfig_DualStuckTimeTooltip 
        {
            get { return GetString("PanelConfig_DualStuckTimeTooltip"); }
        }

        public static string ShapingInput_SuggestToolTip 
        {
            get { return GetString("ShapingInput_SuggestToolTip"); }
        }

        /// <summary>
        /// Declaration order in this class has no effect. Each getter is independent, and reading
        /// one property never triggers a lookup for another.
        /// </summary>
        public static string MotorOnEnable 
        {
            get { return GetString("MotorOnEnable"); }
        }

        public static string ConfirmOrCancelOperation 
        {
            get { return GetString("ConfirmOrCancelOperation"); }
        }

        public static string SumBlockSpecialArea_Inputs 
        {
            get { return GetString("SumBlockSpecialArea_Inputs"); }
        }

        public static string Terminal 
        {
            get { return GetString("Terminal"); }
        }

        public static string CalculateAndAddResultVector 
        {
            get { return GetString("CalculateAndAddResultVector"); }
        }

        public static string DInPort 
        {
            get { return GetString("DInPort"); }
        }

        public static string ReadingControlParams 
        {
            get { return GetString("ReadingControlParams"); }
        }

        public static string WriteAllControlSets 
        {
            get { return GetString("WriteAllControlSets"); }
        }

        /// <summary>
        /// The key is a constant string, so the same entry is requested on every call. Only
        /// GetString's own state can make two reads of this property return different text.
        /// </summary>
        public static string ECAM_Master_CycleIndexStart 
        {
            get { return GetString("ECAM_Master_CycleIndexStart"); }
        }

        public static string Seg_3dArc_AddCirclesToolTip 
        {
            get { return GetString("Seg_3dArc_AddCirclesToolTip"); }
        }

        public static string PhysicalPropertiesWnd_SelectDominantFlexibleLink 
        {
            get { return GetString("PhysicalPropertiesWnd_SelectDominantFlexibleLink"); }
        }

        public static string Feedback_ErrMap_InvalidStartIndex 
        {
            get { return GetString("Feedback_ErrMap_InvalidStartIndex"); }
        }

        public static string Started 
        {
            get { return GetString("Started"); }
        }

        public static string RepeatedMotion_HaltToolTip 
        {
            get { return GetString("RepeatedMotion_HaltToolTip"); }
        }

        /// <summary>
        /// Tooltip suffixes vary across this class (TT, Tip, ToolTip, Tooltip). The literal is
        /// passed unchanged, so the store's entry must use this exact spelling, and a key cannot be
        /// inferred from its neighbours' pattern.
        /// </summary>
        public static string ConstVelView_FailuresThresholdTextBoxTT 
        {
            get { return GetString("ConstVelView_FailuresThresholdTextBoxTT"); }
        }

        public static string ControllerData_TableTabError 
        {
            get { return GetString("ControllerData_TableTabError"); }
        }

        public static string CBOX_MotorType_StepperClosedLoopBL 
        {
            get { return GetString("CBOX_MotorType_StepperClosedLoopBL"); }
        }

        public static string ManageArrays_Error_FileExists 
        {
            get { return GetString("ManageArrays_Error_FileExists"); }
        }

        public static string UsePredefDataRecSetting 
        {
            get { return GetString("UsePredefDataRecSetting"); }
        }

        public static string RepWait 
        {
            get { return GetString("RepWait"); }
        }

        public static string Scheduling_OptimalSettlingByTime 
        {
            get { return GetString("Scheduling_OptimalSettlingByTime"); }
        }

        /// <summary>
        /// The zero-length condition the name describes is not checked here. The getter only
        /// fetches the message text, and deciding when to show it is up to the caller.
        /// </summary>
        public static string ALS_ViewModel_FrequencyVectorZeroLength 
        {
            get { return GetString("ALS_ViewModel_FrequencyVectorZeroLength"); }
        }

        public static string Status_AutoPhasing 
        {
            get { return GetString("Status_AutoPhasing"); }
        }

        public static string AnalysisCalculus_NotEnoughDataPoints 
        {
            get { return GetString("AnalysisCalculus_NotEnoughDataPoints"); }
        }

        public static string OperMode_VelocityActualValue 
        {
            get { return GetString("OperMode_VelocityActualValue"); }
        }

        public static string SpringCompensationMode 
        {
            get { return GetString("SpringCompensationMode"); }
        }

        public static string Joystick_Pos_DirectModeDescription 
        {
            get { return GetString("Joystick_Pos_DirectModeDescription"); }
        }

        public static string ProjectExplorer_FileModified 
        {
            get { return GetString("ProjectExplorer_FileModified"); }
        }

        /// <summary>
        /// Like every property here, this one is an expression-free wrapper. It has no side effects
        /// of its own beyond the GetString call, so reading it in a getter chain or a binding is
        /// only as costly as that lookup.
        /// </summary>
        public static string DontShowRiders 
        {
            get { return GetString("DontShowRiders"); }
        }

        public static string InvalidParameter 
        {
            get { return GetString("InvalidParameter"); }
        }

        public static string FastAckDisableHint 
        {
            get { return GetString("FastAckDisableHint"); }
        }

        public static string CurrentPIGainToolTip 
        {
            get { return GetString("CurrentPIGainToolTip"); }
        }

        public static string TriggerType_InsideRange 
        {
            get { return GetString("TriggerType_InsideRange"); }
        }

        public static string FloatingIOsFuncs_AllHiddenIOsSetToZero 
        {
            get { return GetString("FloatingIOsFuncs_AllHiddenIOsSetToZero"); }
        }

        public static string ActionSetup_CommandsSequence 
        {
            get { return GetString("ActionSetup_CommandsSequence"); }
        }

        public static string Error_InvalidAfrFile 
        {
            get { return GetString("Error_InvalidAfrFile"); }
        }

        public static string LocalsWatchWindow_FunctionNoParams 
        {
            get { return GetString("LocalsWatchWindow_FunctionNoParams"); }
        }

        /// <summary>
        /// The 19 is part of the literal. This class has no indexed accessor, so each numbered
        /// status text needs its own property and its own key.
        /// </summary>
        public static string Statuses_ECATStats19 
        {
            get { return GetString("Statuses_ECATStats19"); }
        }

        public static string DualLoopRangeSource 
        {
            get { return GetString("DualLoopRangeSource"); }
        }

        public static string Info_ForceDownloadFW 
        {
            get { return GetString("Info_ForceDownloadFW"); }
        }

        public static string BulkMsgExt_UnresolvedMnemonic 
        {
            get { return GetString("BulkMsgExt_UnresolvedMnemonic"); }
        }

        public static string User_GeneralStatuses 
        {
            get { return GetString("User_GeneralStatuses"); }
        }

        public static string ALS_AdvancedView_KeepActuals_Help 
        {
            get { return GetString("ALS_AdvancedView_KeepActuals_Help"); }
        }

        /// <summary>
        /// A getter cannot receive the row number. If the text expects one, the caller must combine
        /// it with the returned string itself.
        /// </summary>
        public static string Feedback_Event_InvalidDataAtRow 
        {
            get { return GetString("Feedback_Event_InvalidDataAtRow"); }
        }

        public static string SinCosConverterError 
        {
            get { return GetString("SinCosConverterError"); }
        }

        public static string SuggestDampingWindow_CyclesToDecay 
        {
            get { return GetString("SuggestDampingWindow_CyclesToDecay"); }
        }

        public static string FirmwareVersion_Wizard 
        {
            get { return GetString("FirmwareVersion_Wizard"); }
        }

        public static string RunIdentificationCycle_ContactSupport 
        {
            get { return GetString("RunIdentificationCycle_ContactSupport"); }
        }

        public static string Chart_LinearMotion 
        {
            get { return GetString("Chart_LinearMotion"); }
        }

        /// <summary>
        /// "New" is a legal identifier because C# is case-sensitive and only lowercase new is a
        /// keyword. The key sent to GetString is "New" with its capital letter.
        /// </summary>
        public static string New 
        {
            get { return GetString("New"); }
        }

        public static string RepeatedMotion_FirstMotion 
        {
            get { return GetString("RepeatedMotion_FirstMotion"); }
        }

        public static string Info_CANDataFormat 
        {
            get { return GetString("Info_CANDataFormat"); }
        }

        public static string ControllerFPGAVersion 
        {
            get { return GetString("ControllerFPGAVersion"); }
        }

        public static string Error_ShortcutIncomplete 
        {
            get { return GetString("Error_ShortcutIncomplete"); }
        }

        public static string BrakeReleaseTime 
        {
            get { return GetString("BrakeReleaseTime"); }
        }

        public static string Tools_User_ApplyAllToolTip 
        {
            get { return GetString("Tools_User_ApplyAllToolTip"); }
        }

        public static string Outputs 
        {
            get { return GetString("Outputs"); }
        }

        public static string FloatingIOsFuncs_OfPort 
        {
            get { return GetString("FloatingIOsFuncs_OfPort"); }
        }

        /// <summary>
        /// A lowercase-initial property name is legal. The key is exactly "kHz", and the unit text
        /// shown to the user is whatever GetString returns for it, not the literal itself.
        /// </summary>
        public static string kHz 
        {
            get { return GetString("kHz"); }
        }

        public static string HallsValueToolTip 
        {
            get { return GetString("HallsValueToolTip"); }
        }

        public static string AddToNewChart 
        {
            get { return GetString("AddToNewChart"); }
        }

        public static string EndOfTaskDesc 
        {
            get { return GetString("EndOfTaskDesc"); }
        }

        public static string SubsystemLevel_Zoom 
        {
            get { return GetString("SubsystemLevel_Zoom"); }
        }

        public static string ALS_FilterGroupView_Optimize 
        {
            get { return GetString("ALS_FilterGroupView_Optimize"); }
        }

        public static string TrajectoryView_FailedConversion 
        {
            get { return GetString("TrajectoryView_FailedConversion"); }
        }

        public static string DesignIdentHelper_PlantToolTip 
        {
            get { return GetString("DesignIdentHelper_PlantToolTip"); }
        }

        public static string Overwrite 
        {
            get { return GetString("Overwrite"); }
        }

        /// <summary>
        /// Status texts such as this are fetched on demand. A display that caches the string after
        /// a language switch keeps showing the previous wording until it reads the property again.
        /// </summary>
        public static string Temperature_MotorTemp_Disconnected 
        {
            get { return GetString("Temperature_MotorTemp_Disconnected"); }
        }

        public static string RemoteFPGA_Note 
        {
            get { return GetString("RemoteFPGA_Note"); }
        }

        public static string FloatingDIn_RemoteUnitDisconnected 
        {
            get { return GetString("FloatingDIn_RemoteUnitDisconnected"); }
        }

        public static string CommandType 
        {
            get { return GetString("CommandType"); }
        }

        public static string DirectionToolTip 
        {
            get { return GetString("DirectionToolTip"); }
        }

        public static string EventControl_ZeroButtonTT 
        {
            get { return GetString("EventControl_ZeroButtonTT"); }
        }

        public static string Tab_Direction 
        {
            get { return GetString("Tab_Direction"); }
        }

        public static string Tab_TxPdoStr 
        {
            get { return GetString("Tab_TxPdoStr"); }
        }

        public static string CanListDelay 
        {
            get { return GetString("CanListDelay"); }
        }

        public static string InvalidVectorXAxis 
        {
            get { return GetString("InvalidVectorXAxis"); }
        }

        public static string RunIdentification_FailedCalculatingFrequencies 
        {
            get { return GetString("RunIdentification_FailedCalculatingFrequencies"); }
        }

        public static string DesignMain_CancelConnect 
        {
            get { return GetString("DesignMain_CancelConnect"); }
        }

        public static string EventAlreadyReferencedError 
        {
            get { return GetString("EventAlreadyReferencedError"); }
        }

        public static string ConstVelView_AccelFactor 
        {
            get { return GetString("ConstVelView_AccelFactor"); }
        }

        public static string RecordFIFOPositionTrackingStatuses 
        {
            get { return GetString("RecordFIFOPositionTrackingStatuses"); }
        }

        public static string Error_PositionCommandFrequencyZero 
        {
            get { return GetString("Error_PositionCommandFrequencyZero"); }
        }

        public static string HistoryWindowView_ClearRead 
        {
            get { return GetString("HistoryWindowView_ClearRead"); }
        }

        public static string ApplyBuiltIn_ToolTip_AxisInMotion 
        {
            get { return GetString("ApplyBuiltIn_ToolTip_AxisInMotion"); }
        }

        public static string Import 
        {
            get { return GetString("Import"); }
        }

        public static string DOutTypeItem_Source 
        {
            get { return GetString("DOutTypeItem_Source"); }
        }

        public static string HomingControl_HomingStatus 
        {
            get { return GetString("HomingControl_HomingStatus"); }
        }

        public static string RenameDialog_Title 
        {
            get { return GetString("RenameDialog_Title"); }
        }

        /// <summary>
        /// Only the literal "AmplifierType_3" reaches GetString. The 3 is not parsed, and this
        /// getter does not relate it to any other amplifier entry.
        /// </summary>
        public static string AmplifierType_3 
        {
            get { return GetString("AmplifierType_3"); }
        }

        public static string FloatingUPConsole_StopCollecting 
        {
            get { return GetString("FloatingUPConsole_StopCollecting"); }
        }

        public static string SaveConfigFileAs 
        {
            get { return GetString("SaveConfigFileAs"); }
        }

        public static string Gearing_UseMaster 
        {
            get { return GetString("Gearing_UseMaster"); }
        }

        public static string TriggerDataV_Fast 
        {
            get { return GetString("TriggerDataV_Fast"); }
        }

        public static string EncoderType 
        {
            get { return GetString("EncoderType"); }
        }

        public static string FposView_PosRefLimitedFwd 
        {
            get { return GetString("FposView_PosRefLimitedFwd"); }
        }

        public static string IdeStatuses_NoUserProgramToolTip 
        {
            get { return GetString("IdeStatuses_NoUserProgramToolTip"); }
        }

        public static string Learn_PlusOne 
        {
            get { return GetString("Learn_PlusOne"); }
        }

        public static string RunFrequencyWithQualityAutomation_IncreaseAmplitude 
        {
            get { return GetString("RunFrequencyWithQualityAutomation_IncreaseAmplitude"); }
        }

        public static string TrigTypeInfoText_OutsideRange 
        {
            get { return GetString("TrigTypeInfoText_OutsideRange"); }
        }

        public static string VelocityToUse 
        {
            get { return GetString("VelocityToUse"); }
        }

        public static string PropertiesBlockDialogWindow_IdleModeValueTooltip 
        {
            get { return GetString("PropertiesBlockDialogWindow_IdleModeValueTooltip"); }
        }

        public static string PositionRangeShouldBeIncreased 
        {
            get { return GetString("PositionRangeShouldBeIncreased"); }
        }

        public static string DualLoopTachoCalibration 
        {
            get { return GetString("DualLoopTachoCalibration"); }
        }

        public static string RemoveSegment 
        {
            get { return GetString("RemoveSegment"); }
        }

        public static string CustomObj_UserDefinedObjectsPlaceholder 
        {
            get { return GetString("CustomObj_UserDefinedObjectsPlaceholder"); }
        }

        public static string CurrentSaturationTT 
        {
            get { return GetString("CurrentSaturationTT"); }
        }

        public static string Tab_Actions 
        {
            get { return GetString("Tab_Actions"); }
        }

        /// <summary>
        /// A call site must write Local.Status to reach this text. The qualified name keeps it
        /// apart from any member named Status on other types.
        /// </summary>
        public static string Status 
        {
            get { return GetString("Status"); }
        }

        public static string ConfigFeedbackTamagawa_Address 
        {
            get { return GetString("ConfigFeedbackTamagawa_Address"); }
        }

        public static string EncFiltToolTip 
        {
            get { return GetString("EncFiltToolTip"); }
        }

        public static string PropertiesBlockDialogWindow_CompilationError 
        {
            get { return GetString("PropertiesBlockDialogWindow_CompilationError"); }
        }

        public static string SysIncludesFLS 
        {
            get { return GetString("SysIncludesFLS"); }
        }

        public static string Gearing_DirectMode 
        {
            get { return GetString("Gearing_DirectMode"); }
        }

        public static string ECAM_Main_StopECAM 
        {
            get { return GetString("ECAM_Main_StopECAM"); }
        }

        public static string Status_FWFPGAMismatch_Short 
        {
            get { return GetString("Status_FWFPGAMismatch_Short"); }
        }

        public static string HelpFrame_BlockDiagram 
        {
            get { return GetString("HelpFrame_BlockDiagram"); }
        }

        public static string FailedReadingTachoState 
        {
            get { return GetString("FailedReadingTachoState"); }
        }

        public static string ConvertFromG_ExtruderPtpHandling 
        {
            get { return GetString("ConvertFromG_ExtruderPtpHandling"); }
        }

        public static string NetworkAdapter_ControllerResponding 
        {
            get { return GetString("NetworkAdapter_ControllerResponding"); }
        }

        /// <summary>
        /// The digit ends the key; no base key "ComboBoxItem_AuxEvent" is formed or consulted here.
        /// Each numbered combo-box item needs a property of its own.
        /// </summary>
        public static string ComboBoxItem_AuxEvent3 
        {
            get { return GetString("ComboBoxItem_AuxEvent3"); }
        }

        public static string LanguageChangeTT 
        {
            get { return GetString("LanguageChangeTT"); }
        }

        public static string Menu_LoadFromFlash 
        {
            get { return GetString("Menu_LoadFromFlash"); }
        }

        public static string Statuses_CopyParametersToController 
        {
            get { return GetString("Statuses_CopyParametersToController"); }
        }

        public static string Feedback_Event_InvalidParameter 
        {
            get { return GetString("Feedback_Event_InvalidParameter"); }
        }

        public static string MotorOnTip 
        {
            get { return GetString("MotorOnTip"); }
        }

        public static string SFilterBlock_ContinuousFilterCoefficientTooltip 
        {
            get { return GetString("SFilterBlock_ContinuousFilterCoefficientTooltip"); }
        }

        public static string SelectedSignals 
        {
            get { return GetString("SelectedSignals"); }
        }

        public static string PasteTableDataTip 
        {
            get { return GetString("PasteTableDataTip"); }
        }

        public static string ConvertFromG_CustomMSetup 
        {
            get { return GetString("ConvertFromG_CustomMSetup"); }
        }

        public static string TriggerType_EqualTo 
        {
            get { return GetString("TriggerType_EqualTo"); }
        }

        public static string CycleCounter 
        {
            get { return GetString("CycleCounter"); }
        }

        /// <summary>
        /// A dot cannot appear in a C# identifier, so the name and its key use underscores. The key
        /// string is "HWP_2_5", and nothing converts it to any other form before the lookup.
        /// </summary>
        public static string HWP_2_5 
        {
            get { return GetString("HWP_2_5"); }
        }

        public static string SelectConnectionTip 
        {
            get { return GetString("SelectConnectionTip"); }
        }

        public static string FileLine_InvalidDefineDirectiveError 
        {
            get { return GetString("FileLine_InvalidDefineDirectiveError"); }
        }

        public static string Anomaly_LearnComplete 
        {
            get { return GetString("Anomaly_LearnComplete"); }
        }

        public static string Moderate 
        {
            get { return GetString("Moderate"); }
        }

        public static string DCControl_WatchWindow2 
        {
            get { return GetString("DCControl_WatchWindow2"); }
        }

        public static string PeakLimitation 
        {
            get { return GetString("PeakLimitation"); }
        }

        public static string EncodersRangeView_InvertEncoders 
        {
            get { return GetString("EncodersRangeView_InvertEncoders"); }
        }

        /// <summary>
        /// Seg_11, Seg_12 and Seg_23 are three separate keys in this class with gaps between their
        /// numbers. Nothing here fills or checks the gaps, and each property resolves only its own
        /// entry.
        /// </summary>
        public static string Seg_11 
        {
            get { return GetString("Seg_11"); }
        }

        public static string ControllerDisconnected_CannotCalculateParameters 
        {
            get { return GetString("ControllerDisconnected_CannotCalculateParameters"); }
        }

        public static string MultiplierToolTip 
        {
            get { return GetString("MultiplierToolTip"); }
        }

        public static string AntiResonance 
        {
            get { return GetString("AntiResonance"); }
        }

        public static string NormalBlockBaseWnd_ControlSamples 
        {
            get { return GetString("NormalBlockBaseWnd_ControlSamples"); }
        }

        public static string MotionRangeTT 
        {
            get { return GetString("MotionRangeTT"); }
        }

        public static string PhaseDataToolTip 
        {
            get { return GetString("PhaseDataToolTip"); }
        }

        public static string NormalBlockBaseWnd_RefreshAll 
        {
            get { return GetString("NormalBlockBaseWnd_RefreshAll"); }
        }

        public static string Feedback_ErrMap_InvalidTableValues 
        {
            get { return GetString("Feedback_ErrMap_InvalidTableValues"); }
        }

        public static string NotAnArrayError 
        {
            get { return GetString("NotAnArrayError"); }
        }

        /// <summary>
        /// The trailing 3 belongs to the key, like Watch3 and ComboBoxItem_AuxEvent3 elsewhere in
        /// this class. None of them is derived from a shared base string.
        /// </summary>
        public static string EventControl_Using3 
        {
            get { return GetString("EventControl_Using3"); }
        }

        public static string Info_PortInfo 
        {
            get { return GetString("Info_PortInfo"); }
        }

        public static string IdentAutomations_AutomaticExcitationAmplitudeByQualityResults 
        {
            get { return GetString("IdentAutomations_AutomaticExcitationAmplitudeByQualityResults"); }
        }

        public static string HelpWnd_QueryAssignAllIndexes 
        {
            get { return GetString("HelpWnd_QueryAssignAllIndexes"); }
        }

        public static string Watch3 
        {
            get { return GetString("Watch3"); }
        }

        public static string ManageArrays_Error_SelectTargetFile 
        {
            get { return GetString("ManageArrays_Error_SelectTargetFile"); }
        }

        public static string UponChange 
        {
            get { return GetString("UponChange"); }
        }

        public static string ParametersCopy_OperationCanceled 
        {
            get { return GetString("ParametersCopy_OperationCanceled"); }
        }

        public static string LoggerSamplingTime 
        {
            get { return GetString("LoggerSamplingTime"); }
        }

        public static string User_ValueStatuses 
        {
            get { return GetString("User_ValueStatuses"); }
        }

        public static string Seg_12 
        {
            get { return GetString("Seg_12"); }
        }

        public static string SplineBufferView_ConsiderDisabling 
        {
            get { return GetString("SplineBufferView_ConsiderDisabling"); }
        }

        /// <summary>
        /// Neither scheme name passes through this getter. Any text the caller wants placed into
        /// the message has to be added after the lookup.
        /// </summary>
        public static string DCControl_SchemeChangedToScheme 
        {
            get { return GetString("DCControl_SchemeChangedToScheme"); }
        }

        public static string ProjectName 
        {
            get { return GetString("ProjectName"); }
        }

        public static string ClosedLoop_PhaseTitle 
        {
            get { return GetString("ClosedLoop_PhaseTitle"); }
        }

        public static string FPOS_DataRecInvalid 
        {
            get { return GetString("FPOS_DataRecInvalid"); }
        }

        public static string ErrorCalculatingParameters 
        {
            get { return GetString("ErrorCalculatingParameters"); }
        }

        public static string FloatingIOsFuncs_BlueEntries 
        {
            get { return GetString("FloatingIOsFuncs_BlueEntries"); }
        }

        public static string Seg_WaitUntil 
        {
            get { return GetString("Seg_WaitUntil"); }
        }

        public static string PanelConfig_DualStuckVelocity 
        {
            get { return GetString("PanelConfig_DualStuckVelocity"); }
        }

        public static string PosFilter_DisabledText 
        {
            get { return GetString("PosFilter_DisabledText"); }
        }

        public static string Status_InjectionOn 
        {
            get { return GetString("Status_InjectionOn"); }
        }

        public static string Seg_23 
        {
            get { return GetString("Seg_23"); }
        }

        public static string FloatingErrLog_AutoRefresh 
        {
            get { return GetString("FloatingErrLog_AutoRefresh"); }
        }

        public static string TextBlocksSettingsWnd_FontFamily 
        {
            get { return GetString("TextBlocksSettingsWnd_FontFamily"); }
        }

        public static string ShapingInput_SecondDampingFactorToolTip 
        {
            get { return GetString("ShapingInput_SecondDampingFactorToolTip"); }
        }

        public static string IdeControl_RebuildAutocomplete 
        {
            get { return GetString("IdeControl_RebuildAutocomplete"); }
        }

        public static string Markers 
        {
            get { return GetString("Markers"); }
        }

        /// <summary>
        /// The key keeps the property's capitalisation, "SINPlusAndMinus". Since it is passed
        /// unchanged, the store must hold the entry under that spelling.
        /// </summary>
        public static string SINPlusAndMinus 
        {
            get { return GetString("SINPlusAndMinus"); }
        }

        public static string SetForwardPosLimitToolTip 
        {
            get { return GetString("SetForwardPosLimitToolTip"); }
        }

        public static string GapSuggest_Events 
        {
            get { return GetString("GapSuggest_Events"); }
        }

        public static string HardCodedBlocksHelpTexts_FromBlockTooltip 
        {
            get { return GetString("HardCodedBlocksHelpTexts_FromBlockTooltip"); }
        }

        public static string DCStoDCC_DisabledInputError 
        {
            get { return GetString("DCStoDCC_DisabledInputError"); }
        }

        public static string User_Edit 
        {
            get { return GetString("User_Edit"); }
        }

        public static string FastIdentSetupV_InjectForceATT 
        {
            get { return GetString("FastIdentSetupV_InjectForceATT"); }
        }

        public static string LockControl_Lockvalue 
        {
            get { return GetString("LockControl_Lockvalue"); }
        }

        public static string Tooltip_Suspended 
        {
            get { return GetString("Tooltip_Suspended"); }
        }

        /// <summary>
        /// The threshold value is not part of this property. Only the fixed key is looked up, and
        /// the result is the same for every threshold.
        /// </summary>
        public static string ModeSwitching_OnPositionLessThanThreshold 
        {
            get { return GetString("ModeSwitching_OnPositionLessThanThreshold"); }
        }

        public static string CompilationDone 
        {
            get { return GetString("CompilationDone"); }
        }

        public static string ChartXAxis_Empty 
        {
            get { return GetString("ChartXAxis_Empty"); }
        }

        public static string BitStatSetup_OnColor 
        {
            get { return GetString("BitStatSetup_OnColor"); }
        }

        public static string ExtensionBoardTT 
        {
            get { return GetString("ExtensionBoardTT"); }
        }

        public static string NormalBlockBaseWnd_Color 
        {
            get { return GetString("NormalBlockBaseWnd_Color"); }
        }

        public static string ItemsToRecordForVector 
        {
            get { return GetString("ItemsToRecordForVector"); }
        }

        public static string Error_DisconnectedRemote 
        {
            get { return GetString("Error_DisconnectedRemote"); }
        }

        public static string StepperMotorOpenLoop_NoPerformanceNeeded 
        {
            get { return GetString("StepperMotorOpenLoop_NoPerformanceNeeded"); }
        }

        public static string SettingsHandler_FailedIOOperation 
        {
            get { return GetString("SettingsHandler_FailedIOOperation"); }
        }

        /// <summary>
        /// The "Common_" prefix keeps this key apart from any shorter "No" entry. The getter uses
        /// the prefixed form only.
        /// </summary>
        public static string Common_No 
        {
            get { return GetString("Common_No"); }
        }

        public static string ForceFiltersNotSupported 
        {
            get { return GetString("ForceFiltersNotSupported"); }
        }

        public static string MoveUp 
        {
            get { return GetString("MoveUp"); }
        }

        public static string CycleTime 
        {
            get { return GetString("CycleTime"); }
        }

        public static string DownloadingParameters_Wizard 
        {
            get { return GetString("DownloadingParameters_Wizard"); }
        }

        public static string UnsupportedToolTitle 
        {
            get { return GetString("UnsupportedToolTitle"); }
        }

        public static string ALS_AdvancedView_ReducedAcousticNoise 
        {
            get { return GetString("ALS_AdvancedView_ReducedAcousticNoise"); }
        }

        public static string PanelConfig_ContinuousCurrent 
        {
            get { return GetString("PanelConfig_ContinuousCurrent"); }
        }

        public static string FilterTooltipFactor 
        {
            get { return GetString("FilterTooltipFactor"); }
        }

        public static string DesignMain_MissingOrIncorrectFunctionEndTag 
        {
            get { return GetString("DesignMain_MissingOrIncorrectFunctionEndTag"); }
        }

        /// <summary>
        /// Each property adds one entry point and nothing else. Removing a property breaks its
        /// callers at compile time, while removing only its entry from the string store is
        /// invisible here and shows up at run time through GetString.
        /// </summary>
        public static string FutureFeature 
        {
            get { return GetString("FutureFeature"); }
        }

        public static string PropertiesBlockDialogWindow_DefaultIdleRunMode 
        {
            get { return GetString("PropertiesBlockDialogWindow_DefaultIdleRunMode"); }
        }

        public static string PanelConfig_MaxPositionErrorTooltip 
        {
            get { return GetString("PanelConfig_MaxPositionErrorTooltip"); }
        }

        public static string SpeedTolerance 
        {
            get { return GetString("SpeedTolerance"); }
        }

        public static string ContinueDesc 
        {
            get { return GetString("ContinueDesc"); }
        }

        public static string Info_BusVoltageAndCurrent 
        {
            get { return GetString("Info_BusVoltageAndCurrent"); }
        }

        public static string Error_FailedOptimizationCycle 
        {
            get { return GetString("Error_FailedOptimizationCycle"); }
        }

        public static string PointToPoint_Repetitions 
        {
            get { return GetString("PointToPoint_Repetitions"); }
        }

        public static string PulseDirection_InputFactorNumTip 
        {
            get { return GetString("PulseDirection_InputFactorNumTip"); }
        }

        public static string Status_SequenceCanceled 
        {
            get { return GetString("Status_SequenceCanceled"); }
        }

        public static string OptionsDialog_UserDefinedLibraryFilesFolder 
        {
            get { return GetString("OptionsDialog_UserDefinedLibraryFilesFolder"); }
        }

        /// <summary>
        /// The full identifier, including its odd middle segment, is passed as the key exactly as
        /// written. It is not split or shortened before the lookup.
        /// </summary>
        public static string CynevexGrammarVisitor_UnresolvedCCCUsedAsPointer 
        {
            get { return GetString("CynevexGrammarVisitor_UnresolvedCCCUsedAsPointer"); }
        }

        public static string GantryMain_LinearPositionToolTip 
        {
            get { return GetString("GantryMain_LinearPositionToolTip"); }
        }

        public static string MolecularDampingD 
        {
            get { return GetString("MolecularDampingD"); }
        }

        public static string ErrorMap3D 
        {
            get { return GetString("ErrorMap3D"); }
        }

        public static string DesignSets 
        {
            get { return GetString("DesignSets"); }
        }

        public static string CncView_AbortTip 
        {
            get { return GetString("CncView_AbortTip"); }
        }

        public static string UPConfigView_ControllerNotSupported 
        {
            get { return GetString("UPConfigView_ControllerNotSupported"); }
        }

        public static string Tooltip_TrackingMode 
        {
            get { return GetString("Tooltip_TrackingMode"); }
        }

        public static string FileErrorMessage 
        {
            get { return GetString("FileErrorMessage"); }
        }

        public static string Error_UnsupportedHomingStep 
        {
            get { return GetString("Error_UnsupportedHomingStep"); }
        }

        /// <summary>
        /// Inside Local, an unqualified File means this string property, because class members are
        /// found before types from using directives. Code in this class that needs System.IO.File
        /// must name it fully.
        /// </summary>
        public static string File 
        {
            get { return GetString("File"); }
        }

        public static string ResponseToInputDisturbances 
        {
            get { return GetString("ResponseToInputDisturbances"); }
        }

        public static string FromToPosition 
        {
            get { return GetString("FromToPosition"); }
        }

        public static string FeedbackEvent_PositionEventsTable 
        {
            get { return GetString("FeedbackEvent_PositionEventsTable"); }
        }

        public static string DataRecVectorsChart_DefaultTitleToolTip 
        {
            get { return GetString("DataRecVectorsChart_DefaultTitleToolTip"); }
        }

        public static string FinishWizardAnd 
        {
            get { return GetString("FinishWizardAnd"); }
        }

        /// <summary>
        /// The 2 is part of the key. No "IntoConFltSnapVal1" or similar is referenced here, so the
        /// number is not an index into a series this getter knows about.
        /// </summary>
        public static string IntoConFltSnapVal2 
        {
            get { return GetString("IntoConFltSnapVal2"); }
        }

        public static string FileVersion 
        {
            get { return GetString("FileVersion"); }
        }

        /// <summary>
        /// Adding a text means adding another property of this same shape. Its key literal must
        /// equal the new name, and the name must not already be used by any other member of Local.
        /// </summary>
        public static string HelpWnd_UserProgramGlobalVars 
        {
            get { return GetString("HelpWnd_UserProgramGlobalVars"); }
        }
    }
}
