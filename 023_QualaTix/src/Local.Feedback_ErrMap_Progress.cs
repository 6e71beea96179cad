/*
 * Exposes each user-interface text as a get-only static property whose getter passes one literal
 * resource key to GetString and returns the result unchanged. No property here stores anything:
 * there is no backing field, cache or shared state among these members, so every read performs a
 * fresh lookup and reflects whatever GetString yields at that moment. The properties are
 * independent of one another and may be read in any order. In every property shown, the literal
 * key is spelled exactly like the property name. Property and resource entry stay in step only as
 * long as both are changed together.
 */
namespace QualaTix
{
    public partial class Local
    {
        /// <summary>
        /// Sets the pattern for every property below: a parameterless static getter with no setter,
        /// so callers can read the text but never assign it, and each read calls GetString again.
        /// </summary>
        public static string Feedback_ErrMap_Progress
        {
            get
            {
                // The quoted literal is the lookup key and is a separate string from the property
                // name. Renaming the property leaves the lookup untouched, while editing the
                // literal points the property at a different resource entry.
                return GetString("Feedback_ErrMap_Progress");
            }
        }

        /// <summary>
        /// The getter adds no check or fallback of its own, so the caller receives exactly what
        /// GetString returns for this key, whatever that is.
        /// </summary>
        public static string RecordingData_NA
        {
            get
            {
                return GetString("RecordingData_NA");
            }
        }

        /// <summary>
        /// Like every property here, this caption is fetched on demand and not at type
        /// initialisation. Reading it early or late makes no difference to the key used, only to
        /// what GetString answers at that time.
        /// </summary>
        public static string NaturalInterpolation
        {
            get
            {
                return GetString("NaturalInterpolation");
            }
        }

        public static string AuxVelReading
        {
            get
            {
                return GetString("AuxVelReading");
            }
        }

        /// <summary>
        /// Separate from CncView_MotorOffTip further down. Each has its own literal, so the two
        /// tooltips come from separate resource entries and can be translated independently of each
        /// other.
        /// </summary>
        public static string AxisStatuses_MotorOnTip
        {
            get
            {
                return GetString("AxisStatuses_MotorOnTip");
            }
        }

        /// <summary>
        /// The literal must match the resource entry character for character. Any change in
        /// spelling, even one that looks harmless, makes the getter look up a different key.
        /// </summary>
        public static string Mian_PerformHoming
        {
            get
            {
                return GetString("Mian_PerformHoming");
            }
        }

        /// <summary>
        /// Error messages and captions go through the same lookup. Nothing in this getter marks the
        /// text as an error, so the key prefix is the only grouping a maintainer can rely on.
        /// </summary>
        public static string PlantParamsModel_DesiredGainMarginError
        {
            get
            {
                return GetString("PlantParamsModel_DesiredGainMarginError");
            }
        }

        /// <summary>
        /// Tooltip keys in this class use several spellings, such as ToolTip_, Tooltip_, a TT
        /// suffix and a Tip suffix. Each is its own literal, so a caller must use the exact
        /// property and cannot derive one form from another.
        /// </summary>
        public static string ToolTip_CBOX_Type
        {
            get
            {
                return GetString("ToolTip_CBOX_Type");
            }
        }

        public static string DCControl_SchemeModeChanged
        {
            get
            {
                return GetString("DCControl_SchemeModeChanged");
            }
        }

        /// <summary>
        /// SqrtDesc, AbsDesc and PowerDesc share a naming form but are three unrelated lookups. No
        /// helper builds their keys from a common stem, so adding a similar entry needs another
        /// explicit property.
        /// </summary>
        public static string SqrtDesc
        {
            get
            {
                return GetString("SqrtDesc");
            }
        }

        public static string PropertiesBlockDialogWindow_PageEnable
        {
            get
            {
                return GetString("PropertiesBlockDialogWindow_PageEnable");
            }
        }

        public static string ConfigFeedbackTamagawa_EncAbsBits
        {
            get
            {
                return GetString("ConfigFeedbackTamagawa_EncAbsBits");
            }
        }

        /// <summary>
        /// The key is fixed at compile time. No file name or path is involved in this getter; only
        /// the caption text is returned.
        /// </summary>
        public static string CreateNewProjectFile
        {
            get
            {
                return GetString("CreateNewProjectFile");
            }
        }

        public static string PanelConfig_MotorStuckParameters
        {
            get
            {
                return GetString("PanelConfig_MotorStuckParameters");
            }
        }

        /// <summary>
        /// No string.Format call or concatenation happens here. If any values are ever placed into
        /// the text, that happens where the property is read, not in this getter.
        /// </summary>
        public static string ArrayDimensionMismatchError
        {
            get
            {
                return GetString("ArrayDimensionMismatchError");
            }
        }

        public static string AutoPhasing_EndSearch
        {
            get
            {
                return GetString("AutoPhasing_EndSearch");
            }
        }

        public static string Error_ConFlt
        {
            get
            {
                return GetString("Error_ConFlt");
            }
        }

        /// <summary>
        /// The trailing 1 belongs to the key literal and is not an index argument. A numbered
        /// variant such as ComboBoxItem_AuxEvent1 further down needs its own property and resource
        /// entry.
        /// </summary>
        public static string ComboBoxItem_MainEvent1
        {
            get
            {
                return GetString("ComboBoxItem_MainEvent1");
            }
        }

        public static string SplineTypeSlopeMismatch
        {
            get
            {
                return GetString("SplineTypeSlopeMismatch");
            }
        }

        /// <summary>
        /// Every property here has return type string and performs no conversion. Caption texts
        /// like this one are used as they come back from GetString.
        /// </summary>
        public static string PhysicalProperties
        {
            get
            {
                return GetString("PhysicalProperties");
            }
        }

        public static string ConstVelView_AccelFactorTextBoxTT
        {
            get
            {
                return GetString("ConstVelView_AccelFactorTextBoxTT");
            }
        }

        /// <summary>
        /// Short keys such as Symbol, Misc, Select and Four carry no screen prefix. Every property
        /// hands its literal to the same GetString, so two properties given the same literal would
        /// return the same text.
        /// </summary>
        public static string Symbol
        {
            get
            {
                return GetString("Symbol");
            }
        }

        public static string HistoryWindowNotificationAreaView_Notifications
        {
            get
            {
                return GetString("HistoryWindowNotificationAreaView_Notifications");
            }
        }

        /// <summary>
        /// A long key like this one is matched as a whole. The underscore separates the prefix only
        /// for readers, and the getter never splits the key or interprets it.
        /// </summary>
        public static string ModelUseVM_InvalidChartDataMismatch
        {
            get
            {
                return GetString("ModelUseVM_InvalidChartDataMismatch");
            }
        }

        public static string DCControl_Compile
        {
            get
            {
                return GetString("DCControl_Compile");
            }
        }

        public static string Feedback_ErrMap_FailedPastingData
        {
            get
            {
                return GetString("Feedback_ErrMap_FailedPastingData");
            }
        }

        /// <summary>
        /// The message is only returned, not raised. Reading this property throws nothing of its
        /// own and records nothing, so showing or logging the text is left to the caller.
        /// </summary>
        public static string Error_AutomaticDataRecordingNotPossible
        {
            get
            {
                return GetString("Error_AutomaticDataRecordingNotPossible");
            }
        }

        /// <summary>
        /// A caller that keeps the returned string keeps the text obtained at that moment. To pick
        /// up the current result of GetString, the property must be read again.
        /// </summary>
        public static string Current_MeasureInProgress
        {
            get
            {
                return GetString("Current_MeasureInProgress");
            }
        }

        public static string InputTypeTT
        {
            get
            {
                return GetString("InputTypeTT");
            }
        }

        /// <summary>
        /// Reading this property only yields a caption. It does not switch anything on or off,
        /// whatever the key's wording suggests.
        /// </summary>
        public static string EnableCyclicSignals
        {
            get
            {
                return GetString("EnableCyclicSignals");
            }
        }

        public static string RequestedVectorAndFreqChartCreated
        {
            get
            {
                return GetString("RequestedVectorAndFreqChartCreated");
            }
        }

        public static string SFilterSpecialArea_CalculatedParams
        {
            get
            {
                return GetString("SFilterSpecialArea_CalculatedParams");
            }
        }

        /// <summary>
        /// The property has no parameters, so the text cannot name the specific source involved.
        /// Any detail must be added by the caller around the returned string.
        /// </summary>
        public static string InvalidGantrySwapSrc
        {
            get
            {
                return GetString("InvalidGantrySwapSrc");
            }
        }

        public static string NormalBlockBaseWnd_FinalOffsetToolTip
        {
            get
            {
                return GetString("NormalBlockBaseWnd_FinalOffsetToolTip");
            }
        }

        /// <summary>
        /// Separate from the plain Disconnect property later in the class. The DesignMain_ prefix
        /// makes this a different key, so the two captions can differ even though both names
        /// contain the word Disconnect.
        /// </summary>
        public static string DesignMain_Disconnect
        {
            get
            {
                return GetString("DesignMain_Disconnect");
            }
        }

        /// <summary>
        /// Window titles follow the same lookup as every other text. The getter does not know which
        /// window uses it, and any number of windows may read the same key.
        /// </summary>
        public static string FloatingWindow_Title
        {
            get
            {
                return GetString("FloatingWindow_Title");
            }
        }

        public static string LoadNextRangeTT
        {
            get
            {
                return GetString("LoadNextRangeTT");
            }
        }

        public static string BackToAllCharts
        {
            get
            {
                return GetString("BackToAllCharts");
            }
        }

        /// <summary>
        /// The letter D is fixed in the literal and not computed from any axis number. Each such
        /// label needs its own property, because nothing here takes an argument.
        /// </summary>
        public static string AxisMap_AxisD
        {
            get
            {
                return GetString("AxisMap_AxisD");
            }
        }

        public static string FloatingSupport_FieldsCannotBeEmpty
        {
            get
            {
                return GetString("FloatingSupport_FieldsCannotBeEmpty");
            }
        }

        public static string RelativeDistanceLabel
        {
            get
            {
                return GetString("RelativeDistanceLabel");
            }
        }

        /// <summary>
        /// Only the caption is returned. The parameter list it heads is not built or checked in
        /// this getter.
        /// </summary>
        public static string AutoTuneWindow_ParametersForOptimization
        {
            get
            {
                return GetString("AutoTuneWindow_ParametersForOptimization");
            }
        }

        public static string HardCodedBlocksHelpTexts_OutPortBlockHelpText
        {
            get
            {
                return GetString("HardCodedBlocksHelpTexts_OutPortBlockHelpText");
            }
        }

        public static string WatchWindow_AddAllToolTip
        {
            get
            {
                return GetString("WatchWindow_AddAllToolTip");
            }
        }

        /// <summary>
        /// The message is returned unconditionally. Whether the situation it describes has actually
        /// occurred is decided elsewhere, not in this getter.
        /// </summary>
        public static string Ident_AutoTuneDisabledForNonPlant
        {
            get
            {
                return GetString("Ident_AutoTuneDisabledForNonPlant");
            }
        }

        public static string Misc
        {
            get
            {
                return GetString("Misc");
            }
        }

        public static string SegSetMaxVelJump_UseTip
        {
            get
            {
                return GetString("SegSetMaxVelJump_UseTip");
            }
        }

        /// <summary>
        /// Tooltip_Perform and MotorLearn_PerformLearn are independent keys. Sharing the word
        /// Perform does not link their translations.
        /// </summary>
        public static string Tooltip_Perform
        {
            get
            {
                return GetString("Tooltip_Perform");
            }
        }

        public static string MotorLearn_PerformLearn
        {
            get
            {
                return GetString("MotorLearn_PerformLearn");
            }
        }

        /// <summary>
        /// No download state is checked or tracked here. The getter returns the same key's text
        /// whether or not the situation it describes applies.
        /// </summary>
        public static string DesignControlParams_MotorOnFilterNotDownloaded
        {
            get
            {
                return GetString("DesignControlParams_MotorOnFilterNotDownloaded");
            }
        }

        public static string FloatingUPConsole_MsgQueue
        {
            get
            {
                return GetString("FloatingUPConsole_MsgQueue");
            }
        }

        public static string StartPreprocessing
        {
            get
            {
                return GetString("StartPreprocessing");
            }
        }

        /// <summary>
        /// Long explanatory texts cost no more than short labels in this getter. Each is a single
        /// GetString call with a fixed literal.
        /// </summary>
        public static string EventControl_LockSourceOptionsShifted
        {
            get
            {
                return GetString("EventControl_LockSourceOptionsShifted");
            }
        }

        public static string SupportedDevices
        {
            get
            {
                return GetString("SupportedDevices");
            }
        }

        public static string DOutType
        {
            get
            {
                return GetString("DOutType");
            }
        }

        /// <summary>
        /// Despite Failed in the name, the getter itself never fails on purpose: it contains no
        /// throw and no error path of its own.
        /// </summary>
        public static string CreateProjectItem_FailedDeleting
        {
            get
            {
                return GetString("CreateProjectItem_FailedDeleting");
            }
        }

        public static string IdentDataTemplates_FuncInfoTT
        {
            get
            {
                return GetString("IdentDataTemplates_FuncInfoTT");
            }
        }

        public static string EncodersRangeView_Enc2RangeTT
        {
            get
            {
                return GetString("EncodersRangeView_Enc2RangeTT");
            }
        }

        public static string ProgStatAllStatus
        {
            get
            {
                return GetString("ProgStatAllStatus");
            }
        }

        /// <summary>
        /// Navigation captions such as this one carry no command. Reading the property performs no
        /// navigation; it only looks up the text.
        /// </summary>
        public static string IdentDataTemplates_GoToAutoTune
        {
            get
            {
                return GetString("IdentDataTemplates_GoToAutoTune");
            }
        }

        public static string PanelConfig_MaxSearchTimeTooltip
        {
            get
            {
                return GetString("PanelConfig_MaxSearchTimeTooltip");
            }
        }

        /// <summary>
        /// Reading this caption saves nothing. The getter has no side effect beyond the call to
        /// GetString.
        /// </summary>
        public static string ParametersReset_SaveCurrentParams
        {
            get
            {
                return GetString("ParametersReset_SaveCurrentParams");
            }
        }

        public static string UPRunning
        {
            get
            {
                return GetString("UPRunning");
            }
        }

        /// <summary>
        /// The rule the text describes is not enforced here. No gain value reaches this getter, so
        /// positivity is checked wherever the message is chosen for display.
        /// </summary>
        public static string VelocityForceGainMustBePositive
        {
            get
            {
                return GetString("VelocityForceGainMustBePositive");
            }
        }

        public static string ALS_AdvancedView_SearchIntensityTooltip
        {
            get
            {
                return GetString("ALS_AdvancedView_SearchIntensityTooltip");
            }
        }

        public static string DiscreteOutputsCount
        {
            get
            {
                return GetString("DiscreteOutputsCount");
            }
        }

        public static string CommandSource_MasterAxisToolTip
        {
            get
            {
                return GetString("CommandSource_MasterAxisToolTip");
            }
        }

        public static string PulseDirVelocity
        {
            get
            {
                return GetString("PulseDirVelocity");
            }
        }

        /// <summary>
        /// The generic NotSupported sits beside prefixed variants such as
        /// CurrentOpenLoop_NotSupported, FloatingHealth_Unsupported and
        /// FloatingUPConsole_NotSupported. Each is its own key, so changing one translation leaves
        /// the others as they were.
        /// </summary>
        public static string NotSupported
        {
            get
            {
                return GetString("NotSupported");
            }
        }

        public static string Error_JerkInDecel
        {
            get
            {
                return GetString("Error_JerkInDecel");
            }
        }

        public static string CreateProjectItem_TBD
        {
            get
            {
                return GetString("CreateProjectItem_TBD");
            }
        }

        /// <summary>
        /// Prompt texts like this one are plain strings. Any name the user then types is handled by
        /// the caller, never by this class.
        /// </summary>
        public static string SnapshotView_TakeSnapshotSpecifyName
        {
            get
            {
                return GetString("SnapshotView_TakeSnapshotSpecifyName");
            }
        }

        public static string CreateProjectItem_PleaseSelectFileType
        {
            get
            {
                return GetString("CreateProjectItem_PleaseSelectFileType");
            }
        }

        public static string AbsDesc
        {
            get
            {
                return GetString("AbsDesc");
            }
        }

        public static string DCStoDCC_UnresolvedOutput
        {
            get
            {
                return GetString("DCStoDCC_UnresolvedOutput");
            }
        }

        /// <summary>
        /// IDEStatuses_Halt and State_Idle further down are captions only. This class holds no
        /// status value, so reading them reports no actual state.
        /// </summary>
        public static string IDEStatuses_Halt
        {
            get
            {
                return GetString("IDEStatuses_Halt");
            }
        }

        public static string CloseLoop3dBToolTip
        {
            get
            {
                return GetString("CloseLoop3dBToolTip");
            }
        }

        public static string PropertiesBlockDialogWindow_PageDownSamplingGap
        {
            get
            {
                return GetString("PropertiesBlockDialogWindow_PageDownSamplingGap");
            }
        }

        public static string HardCodedBlocksHelpTexts_FromBlockHelpText
        {
            get
            {
                return GetString("HardCodedBlocksHelpTexts_FromBlockHelpText");
            }
        }

        public static string EmptyPdoMappingError
        {
            get
            {
                return GetString("EmptyPdoMappingError");
            }
        }

        /// <summary>
        /// Reading this property triggers no calculation or download. It only performs the resource
        /// lookup for the fixed literal.
        /// </summary>
        public static string ParametersDownload_PerformCalcFilters
        {
            get
            {
                return GetString("ParametersDownload_PerformCalcFilters");
            }
        }

        public static string Error_FailedBackup
        {
            get
            {
                return GetString("Error_FailedBackup");
            }
        }

        public static string Error_NoiseRejectionValueInvalid
        {
            get
            {
                return GetString("Error_NoiseRejectionValueInvalid");
            }
        }

        public static string ContextMenuHandler_RidersOnDataPoints
        {
            get
            {
                return GetString("ContextMenuHandler_RidersOnDataPoints");
            }
        }

        /// <summary>
        /// A one-word key like Bode has no prefix to tell screens apart. Every place that reads it
        /// gets the same text.
        /// </summary>
        public static string Bode
        {
            get
            {
                return GetString("Bode");
            }
        }

        public static string PanelConfig_MaxPositionError
        {
            get
            {
                return GetString("PanelConfig_MaxPositionError");
            }
        }

        public static string NetworkAdapter_SelectAdapter
        {
            get
            {
                return GetString("NetworkAdapter_SelectAdapter");
            }
        }

        /// <summary>
        /// Limits named in tooltip keys are not values here. The getter returns text and holds no
        /// numbers, so changing a limit setting does not affect what is returned.
        /// </summary>
        public static string Tooltip_I2tLimits
        {
            get
            {
                return GetString("Tooltip_I2tLimits");
            }
        }

        public static string Seg3dArc_Additional
        {
            get
            {
                return GetString("Seg3dArc_Additional");
            }
        }

        public static string DCStatusLed_Error_Tooltip
        {
            get
            {
                return GetString("DCStatusLed_Error_Tooltip");
            }
        }

        /// <summary>
        /// Even a key this long is one literal. There is no composition from a prefix and suffix,
        /// so a search for the full key finds every use of it.
        /// </summary>
        public static string DataRecVectorsChartM_BitsRecordingNoBitsSelected
        {
            get
            {
                return GetString("DataRecVectorsChartM_BitsRecordingNoBitsSelected");
            }
        }

        public static string PowerDesc
        {
            get
            {
                return GetString("PowerDesc");
            }
        }

        public static string Error_FailedReadingPanelsSettings
        {
            get
            {
                return GetString("Error_FailedReadingPanelsSettings");
            }
        }

        public static string FloatingAux_Vs
        {
            get
            {
                return GetString("FloatingAux_Vs");
            }
        }

        /// <summary>
        /// Master is a single-word key returned like any other. Its meaning in context comes
        /// entirely from where the caller places the text.
        /// </summary>
        public static string Master
        {
            get
            {
                return GetString("Master");
            }
        }

        public static string HomingFlexible_ConfigureAndApplyTT
        {
            get
            {
                return GetString("HomingFlexible_ConfigureAndApplyTT");
            }
        }

        /// <summary>
        /// Only the caption stored under this key is returned. No state machine or idle check is
        /// involved here.
        /// </summary>
        public static string State_Idle
        {
            get
            {
                return GetString("State_Idle");
            }
        }

        public static string TriggerToWaitFor
        {
            get
            {
                return GetString("TriggerToWaitFor");
            }
        }

        public static string AllStatusesDisabled
        {
            get
            {
                return GetString("AllStatusesDisabled");
            }
        }

        public static string Text_ShortcutTableRow
        {
            get
            {
                return GetString("Text_ShortcutTableRow");
            }
        }

        public static string FloatingIOsFuncs_Refresh
        {
            get
            {
                return GetString("FloatingIOsFuncs_Refresh");
            }
        }

        /// <summary>
        /// The 2 distinguishes this key from any other entry with a similar name. Callers pick the
        /// variant by choosing the property, since the getter takes no argument.
        /// </summary>
        public static string Disabled2
        {
            get
            {
                return GetString("Disabled2");
            }
        }

        public static string DerivativeEnd
        {
            get
            {
                return GetString("DerivativeEnd");
            }
        }

        public static string Encoder_StartPosition1
        {
            get
            {
                return GetString("Encoder_StartPosition1");
            }
        }

        /// <summary>
        /// The failure text is separate from any exception. A caller reporting a failure must read
        /// this property explicitly, and nothing links it to an exception message.
        /// </summary>
        public static string ProcessingInputSignal_Failed
        {
            get
            {
                return GetString("ProcessingInputSignal_Failed");
            }
        }

        public static string Error_SelectMethod
        {
            get
            {
                return GetString("Error_SelectMethod");
            }
        }

        public static string SocketClientError
        {
            get
            {
                return GetString("SocketClientError");
            }
        }

        /// <summary>
        /// Combo-box item texts are looked up one key at a time. The list of items and their order
        /// are not defined here.
        /// </summary>
        public static string CBOX_DUUType_Meter
        {
            get
            {
                return GetString("CBOX_DUUType_Meter");
            }
        }

        public static string CBOX_HType_RLSIndexPulse
        {
            get
            {
                return GetString("CBOX_HType_RLSIndexPulse");
            }
        }

        public static string FastIdentHandler_AppendResult
        {
            get
            {
                return GetString("FastIdentHandler_AppendResult");
            }
        }

        public static string ControlParameters_VelTrackFactorToolTip
        {
            get
            {
                return GetString("ControlParameters_VelTrackFactorToolTip");
            }
        }

        public static string SlowApproach_State
        {
            get
            {
                return GetString("SlowApproach_State");
            }
        }

        public static string CopyFirstToAll
        {
            get
            {
                return GetString("CopyFirstToAll");
            }
        }

        /// <summary>
        /// Labels for groups of items are plain texts too. Nothing here knows how many items a
        /// group has or which ones.
        /// </summary>
        public static string AxesGroup
        {
            get
            {
                return GetString("AxesGroup");
            }
        }

        public static string Info_FlashSize
        {
            get
            {
                return GetString("Info_FlashSize");
            }
        }

        /// <summary>
        /// Only the label text is returned. The count itself is not produced or stored in this
        /// class.
        /// </summary>
        public static string NumberOfPushedPackets
        {
            get
            {
                return GetString("NumberOfPushedPackets");
            }
        }

        public static string AutoTuneWindow_StartingOptimization
        {
            get
            {
                return GetString("AutoTuneWindow_StartingOptimization");
            }
        }

        public static string InvalidEmulRatValue
        {
            get
            {
                return GetString("InvalidEmulRatValue");
            }
        }

        public static string BuiltInBlocksFactory_ZFilterBlockAlreadyCreated
        {
            get
            {
                return GetString("BuiltInBlocksFactory_ZFilterBlockAlreadyCreated");
            }
        }

        public static string Status_OldFPGA_Suggestion
        {
            get
            {
                return GetString("Status_OldFPGA_Suggestion");
            }
        }

        /// <summary>
        /// The digit 3 is part of the literal and not a mode number passed in. Other numbered
        /// modes, if present, each need their own getter.
        /// </summary>
        public static string StaticBrakeMode3
        {
            get
            {
                return GetString("StaticBrakeMode3");
            }
        }

        public static string Gantry_AxisNotSupported
        {
            get
            {
                return GetString("Gantry_AxisNotSupported");
            }
        }

        /// <summary>
        /// The message wording is fixed by the resource entry. Whether the feature is supported is
        /// not decided in this getter.
        /// </summary>
        public static string TemperatureRange_ScheduleTemperatureNotSupported
        {
            get
            {
                return GetString("TemperatureRange_ScheduleTemperatureNotSupported");
            }
        }

        public static string IdentAutomations_LowFrequency
        {
            get
            {
                return GetString("IdentAutomations_LowFrequency");
            }
        }

        public static string ConnectionName
        {
            get
            {
                return GetString("ConnectionName");
            }
        }

        /// <summary>
        /// The 13 is fixed in the literal and there is no indexed accessor. Neighbouring numbered
        /// entries need properties of their own, each with its exact literal.
        /// </summary>
        public static string IntoConFltSnapVal13
        {
            get
            {
                return GetString("IntoConFltSnapVal13");
            }
        }

        public static string IdentExcitationTable_LogarithmicFreqScale
        {
            get
            {
                return GetString("IdentExcitationTable_LogarithmicFreqScale");
            }
        }

        public static string Feedback_ErrMap_2DErrorMap
        {
            get
            {
                return GetString("Feedback_ErrMap_2DErrorMap");
            }
        }

        public static string ConstantConditionalOperation
        {
            get
            {
                return GetString("ConstantConditionalOperation");
            }
        }

        public static string LockSource_DiscreteInput
        {
            get
            {
                return GetString("LockSource_DiscreteInput");
            }
        }

        /// <summary>
        /// The same caption is returned wherever it is shown. Singular and plural forms are not
        /// chosen by any count here.
        /// </summary>
        public static string Samples
        {
            get
            {
                return GetString("Samples");
            }
        }

        public static string GraphicStatuses
        {
            get
            {
                return GetString("GraphicStatuses");
            }
        }

        public static string PWMDutyCycleTT
        {
            get
            {
                return GetString("PWMDutyCycleTT");
            }
        }

        public static string VelocityToUseRange
        {
            get
            {
                return GetString("VelocityToUseRange");
            }
        }

        /// <summary>
        /// Descriptive texts for features are returned whole. This class does not assemble them
        /// from parts, so one edit to the resource entry changes every screen that reads this
        /// property.
        /// </summary>
        public static string ErrMapOnStep_ErrorMappingOffsetAndRamp
        {
            get
            {
                return GetString("ErrMapOnStep_ErrorMappingOffsetAndRamp");
            }
        }

        public static string ValueConfigV_Condition
        {
            get
            {
                return GetString("ValueConfigV_Condition");
            }
        }

        public static string Seg_SpatEventsSetup
        {
            get
            {
                return GetString("Seg_SpatEventsSetup");
            }
        }

        public static string CentraliStatusesUpdateRate
        {
            get
            {
                return GetString("CentraliStatusesUpdateRate");
            }
        }

        public static string Operation_SemiAutoTune
        {
            get
            {
                return GetString("Operation_SemiAutoTune");
            }
        }

        /// <summary>
        /// The text for a combo-box choice is separate from the value stored when that choice is
        /// made. This getter supplies only the displayed string.
        /// </summary>
        public static string CBOX_EncType_AbsoluteBiSSC
        {
            get
            {
                return GetString("CBOX_EncType_AbsoluteBiSSC");
            }
        }

        public static string IdentExcitationTable_StartSettlingTimeTT
        {
            get
            {
                return GetString("IdentExcitationTable_StartSettlingTimeTT");
            }
        }

        public static string FloatingHealth_Unsupported
        {
            get
            {
                return GetString("FloatingHealth_Unsupported");
            }
        }

        public static string FailedWritingWizardSummary
        {
            get
            {
                return GetString("FailedWritingWizardSummary");
            }
        }

        public static string Status_Profile_Smooth
        {
            get
            {
                return GetString("Status_Profile_Smooth");
            }
        }

        /// <summary>
        /// The trailing 1 is part of the key. No argument count or error code is derived from it
        /// here.
        /// </summary>
        public static string InvalidUsageExpectingError1
        {
            get
            {
                return GetString("InvalidUsageExpectingError1");
            }
        }

        public static string ListOfConnections
        {
            get
            {
                return GetString("ListOfConnections");
            }
        }

        public static string MotorDB_Entry_MissingDBParameters
        {
            get
            {
                return GetString("MotorDB_Entry_MissingDBParameters");
            }
        }

        /// <summary>
        /// Returned exactly as GetString gives it. The name ends in Format but this getter performs
        /// no formatting, so any value substitution is up to the caller.
        /// </summary>
        public static string MaxFreqFormat
        {
            get
            {
                return GetString("MaxFreqFormat");
            }
        }

        public static string ForceTrigger
        {
            get
            {
                return GetString("ForceTrigger");
            }
        }

        public static string UPMToolsDualForceNotSupported
        {
            get
            {
                return GetString("UPMToolsDualForceNotSupported");
            }
        }

        public static string Error_DesiredBWTooLow
        {
            get
            {
                return GetString("Error_DesiredBWTooLow");
            }
        }

        public static string ParametersUpload_UploadParametersButton
        {
            get
            {
                return GetString("ParametersUpload_UploadParametersButton");
            }
        }

        public static string ProjectExplorer_AddExisting
        {
            get
            {
                return GetString("ProjectExplorer_AddExisting");
            }
        }

        /// <summary>
        /// No values are forced or scheduled by reading this property. The getter is free of side
        /// effects apart from the lookup.
        /// </summary>
        public static string ForceScheduledValues
        {
            get
            {
                return GetString("ForceScheduledValues");
            }
        }

        public static string AddInjectTT
        {
            get
            {
                return GetString("AddInjectTT");
            }
        }

        public static string RolloverPhase
        {
            get
            {
                return GetString("RolloverPhase");
            }
        }

        public static string PIGain
        {
            get
            {
                return GetString("PIGain");
            }
        }

        public static string AnalysisPerformance_NoDataToAnalyse
        {
            get
            {
                return GetString("AnalysisPerformance_NoDataToAnalyse");
            }
        }

        public static string SegCornerParams_Avoid
        {
            get
            {
                return GetString("SegCornerParams_Avoid");
            }
        }

        /// <summary>
        /// The validation named by the key happens elsewhere. The getter neither receives nor
        /// checks an angle.
        /// </summary>
        public static string Seg_CornerParams_MinAngleInvalid
        {
            get
            {
                return GetString("Seg_CornerParams_MinAngleInvalid");
            }
        }

        public static string CBOXAxisToolTip
        {
            get
            {
                return GetString("CBOXAxisToolTip");
            }
        }

        public static string Select
        {
            get
            {
                return GetString("Select");
            }
        }

        public static string TT_Smooth
        {
            get
            {
                return GetString("TT_Smooth");
            }
        }

        public static string Inside
        {
            get
            {
                return GetString("Inside");
            }
        }

        /// <summary>
        /// Returns the message only. No password is checked, stored or compared anywhere in this
        /// getter.
        /// </summary>
        public static string IncorrectPassword
        {
            get
            {
                return GetString("IncorrectPassword");
            }
        }

        public static string EasyDataRecView_DefinedCharts
        {
            get
            {
                return GetString("EasyDataRecView_DefinedCharts");
            }
        }

        public static string CncView_MotorOffTip
        {
            get
            {
                return GetString("CncView_MotorOffTip");
            }
        }

        public static string UnsuitablePlantData
        {
            get
            {
                return GetString("UnsuitablePlantData");
            }
        }

        public static string Invalid_Ethernet_Setup
        {
            get
            {
                return GetString("Invalid_Ethernet_Setup");
            }
        }

        public static string MaskMainEncoderErrors
        {
            get
            {
                return GetString("MaskMainEncoderErrors");
            }
        }

        public static string MsgToControlArgs_NotSupportedUiDataControl
        {
            get
            {
                return GetString("MsgToControlArgs_NotSupportedUiDataControl");
            }
        }

        public static string ITLimitationToolTip
        {
            get
            {
                return GetString("ITLimitationToolTip");
            }
        }

        /// <summary>
        /// Distinct key from Operation_SemiAutoTune above. The longer literal is not built by
        /// appending to the shorter one, so each entry is maintained on its own.
        /// </summary>
        public static string Operation_SemiAutoTuneWithJRAT
        {
            get
            {
                return GetString("Operation_SemiAutoTuneWithJRAT");
            }
        }

        public static string AutoTuneWindow_NoOptimizationRequired
        {
            get
            {
                return GetString("AutoTuneWindow_NoOptimizationRequired");
            }
        }

        /// <summary>
        /// Returning the confirmation text shows no dialog and waits for no answer. Asking the user
        /// and acting on the reply are up to the caller.
        /// </summary>
        public static string Confirm_LossOfChanges
        {
            get
            {
                return GetString("Confirm_LossOfChanges");
            }
        }

        public static string ConstVelView_SingleMotionTimeoutTextBoxTT
        {
            get
            {
                return GetString("ConstVelView_SingleMotionTimeoutTextBoxTT");
            }
        }

        /// <summary>
        /// The 7 is part of the fixed key. Numbered snapshot labels are separate entries, each
        /// reached through its own property.
        /// </summary>
        public static string UPConfigView_ProgSnapVal7
        {
            get
            {
                return GetString("UPConfigView_ProgSnapVal7");
            }
        }

        /// <summary>
        /// Plain key with no prefix. DesignMain_Disconnect earlier reads a separate entry, so both
        /// must be kept when texts are revised.
        /// </summary>
        public static string Disconnect
        {
            get
            {
                return GetString("Disconnect");
            }
        }

        public static string Status_Shaped
        {
            get
            {
                return GetString("Status_Shaped");
            }
        }

        public static string AccFfwToolTip
        {
            get
            {
                return GetString("AccFfwToolTip");
            }
        }

        public static string NoSignificantDisturbances
        {
            get
            {
                return GetString("NoSignificantDisturbances");
            }
        }

        public static string DataRecVectorsChartM_FailedUploadingData
        {
            get
            {
                return GetString("DataRecVectorsChartM_FailedUploadingData");
            }
        }

        public static string FposView_Deceleration
        {
            get
            {
                return GetString("FposView_Deceleration");
            }
        }

        public static string Selector
        {
            get
            {
                return GetString("Selector");
            }
        }

        public static string HelpWnd_ExampleCombinedWildcards
        {
            get
            {
                return GetString("HelpWnd_ExampleCombinedWildcards");
            }
        }

        public static string DesignMain_FilterFrequencyResponse
        {
            get
            {
                return GetString("DesignMain_FilterFrequencyResponse");
            }
        }

        /// <summary>
        /// The message is returned without any value check. No recording delay reaches this getter,
        /// so the zero case is detected elsewhere.
        /// </summary>
        public static string Error_RecordingDelayZero
        {
            get
            {
                return GetString("Error_RecordingDelayZero");
            }
        }

        public static string StabilityPrefix
        {
            get
            {
                return GetString("StabilityPrefix");
            }
        }

        /// <summary>
        /// Underscores and digits are kept verbatim in the literal. Nothing in the getter parses
        /// them, so HWP_2_3 is a single opaque key.
        /// </summary>
        public static string HWP_2_3
        {
            get
            {
                return GetString("HWP_2_3");
            }
        }

        public static string EventControl_EventSelectTT
        {
            get
            {
                return GetString("EventControl_EventSelectTT");
            }
        }

        public static string FloatingAux_StartTT
        {
            get
            {
                return GetString("FloatingAux_StartTT");
            }
        }

        public static string HardCodedBlocksHelpTexts_SFilterBlockHelpText
        {
            get
            {
                return GetString("HardCodedBlocksHelpTexts_SFilterBlockHelpText");
            }
        }

        public static string EasyDataRecView_SegmentId
        {
            get
            {
                return GetString("EasyDataRecView_SegmentId");
            }
        }

        public static string GraphicViewerControl_FailedUsingReferenceData
        {
            get
            {
                return GetString("GraphicViewerControl_FailedUsingReferenceData");
            }
        }

        public static string Error_InvalidMachineSN
        {
            get
            {
                return GetString("Error_InvalidMachineSN");
            }
        }

        public static string CiInfo_Value_UnknownType
        {
            get
            {
                return GetString("CiInfo_Value_UnknownType");
            }
        }

        /// <summary>
        /// A text meant for a disabled element is still a plain lookup. The getter does not know or
        /// change whether anything is enabled.
        /// </summary>
        public static string TBLOCK_DisabledText
        {
            get
            {
                return GetString("TBLOCK_DisabledText");
            }
        }

        public static string HallEffectWarning
        {
            get
            {
                return GetString("HallEffectWarning");
            }
        }

        public static string Tab_RepMot
        {
            get
            {
                return GetString("Tab_RepMot");
            }
        }

        public static string ObjectsDB_UnrecognizedDeviceType
        {
            get
            {
                return GetString("ObjectsDB_UnrecognizedDeviceType");
            }
        }

        public static string DesignIdentHelper_MeasurementToolTip
        {
            get
            {
                return GetString("DesignIdentHelper_MeasurementToolTip");
            }
        }

        public static string VectorMotion_AllMembers
        {
            get
            {
                return GetString("VectorMotion_AllMembers");
            }
        }

        /// <summary>
        /// The error text carries no keyword. Naming the offending word, if done at all, happens
        /// outside this property.
        /// </summary>
        public static string ReservedKeywordError
        {
            get
            {
                return GetString("ReservedKeywordError");
            }
        }

        public static string UserActionCommand_ApplyAllToolTip
        {
            get
            {
                return GetString("UserActionCommand_ApplyAllToolTip");
            }
        }

        public static string Tooltip_MinControllerValue
        {
            get
            {
                return GetString("Tooltip_MinControllerValue");
            }
        }

        /// <summary>
        /// PanelConfig_ABSEncoderMask and PanelConfig_ABSEncoderOffset below differ only in their
        /// last word. They remain two separate keys with separate resource entries.
        /// </summary>
        public static string PanelConfig_ABSEncoderMask
        {
            get
            {
                return GetString("PanelConfig_ABSEncoderMask");
            }
        }

        public static string MultiDimensionalArrayNotSupportedError
        {
            get
            {
                return GetString("MultiDimensionalArrayNotSupportedError");
            }
        }

        public static string PanelConfig_ABSEncoderOffset
        {
            get
            {
                return GetString("PanelConfig_ABSEncoderOffset");
            }
        }

        /// <summary>
        /// No index limit is stored here. The numeric bound behind the message is not part of this
        /// class, and the getter returns text only.
        /// </summary>
        public static string MaxSupportedIndexError
        {
            get
            {
                return GetString("MaxSupportedIndexError");
            }
        }

        public static string AnalysisFrequency_FilterFrequencyOutOfRange
        {
            get
            {
                return GetString("AnalysisFrequency_FilterFrequencyOutOfRange");
            }
        }

        public static string RealTimeRefreshTT
        {
            get
            {
                return GetString("RealTimeRefreshTT");
            }
        }

        public static string EncodersRangeView_InvalidEncoderRange2
        {
            get
            {
                return GetString("EncodersRangeView_InvalidEncoderRange2");
            }
        }

        public static string ValToolTip
        {
            get
            {
                return GetString("ValToolTip");
            }
        }

        public static string NormalBlockBaseWnd_Apply
        {
            get
            {
                return GetString("NormalBlockBaseWnd_Apply");
            }
        }

        public static string HomeSwitch
        {
            get
            {
                return GetString("HomeSwitch");
            }
        }

        public static string Operation_AutoGainOn
        {
            get
            {
                return GetString("Operation_AutoGainOn");
            }
        }

        public static string ValueStatSetup_Factor
        {
            get
            {
                return GetString("ValueStatSetup_Factor");
            }
        }

        public static string Reserved
        {
            get
            {
                return GetString("Reserved");
            }
        }

        public static string MoveSegmentUp
        {
            get
            {
                return GetString("MoveSegmentUp");
            }
        }

        /// <summary>
        /// A number word kept as a text key. The getter returns a string from GetString and never
        /// the numeric value four, so callers that need the number must keep it separately.
        /// </summary>
        public static string Four
        {
            get
            {
                return GetString("Four");
            }
        }

        public static string Joystick_Vel_DirectModeTip
        {
            get
            {
                return GetString("Joystick_Vel_DirectModeTip");
            }
        }

        public static string CurrentOpenLoop_NotSupported
        {
            get
            {
                return GetString("CurrentOpenLoop_NotSupported");
            }
        }

        public static string DiagramSettingsWindow_Title
        {
            get
            {
                return GetString("DiagramSettingsWindow_Title");
            }
        }

        public static string InStop
        {
            get
            {
                return GetString("InStop");
            }
        }

        public static string MotorLearn_MotorOff
        {
            get
            {
                return GetString("MotorLearn_MotorOff");
            }
        }

        public static string ManageArrays_Error_SavingUploadedData
        {
            get
            {
                return GetString("ManageArrays_Error_SavingUploadedData");
            }
        }

        /// <summary>
        /// Header and version checks do not run here. This property supplies only the message a
        /// caller may show after such a check.
        /// </summary>
        public static string BlocksLibraryHeader_InvalidFormatForLibraryFormatVersion
        {
            get
            {
                return GetString("BlocksLibraryHeader_InvalidFormatForLibraryFormatVersion");
            }
        }

        public static string Error_InvalidMotionToTest
        {
            get
            {
                return GetString("Error_InvalidMotionToTest");
            }
        }

        public static string Scheduling_ByVelocityRangeInterpolated
        {
            get
            {
                return GetString("Scheduling_ByVelocityRangeInterpolated");
            }
        }

        public static string VectorMotion_ConfigureJerk
        {
            get
            {
                return GetString("VectorMotion_ConfigureJerk");
            }
        }

        public static string DCDiagramControlM_SubsystemUnresolvedOutput
        {
            get
            {
                return GetString("DCDiagramControlM_SubsystemUnresolvedOutput");
            }
        }

        /// <summary>
        /// The 98 is part of the key only. No threshold is computed or compared in this getter, and
        /// the value returned is text.
        /// </summary>
        public static string GraphicViewerControl_ResponseNotReaching98
        {
            get
            {
                return GetString("GraphicViewerControl_ResponseNotReaching98");
            }
        }

        public static string FwIdentityView_ShowVersionReadme
        {
            get
            {
                return GetString("FwIdentityView_ShowVersionReadme");
            }
        }

        public static string AutoTuneWindow_Mode
        {
            get
            {
                return GetString("AutoTuneWindow_Mode");
            }
        }

        public static string TrajectoryButtons_CreateUserProg
        {
            get
            {
                return GetString("TrajectoryButtons_CreateUserProg");
            }
        }

        public static string Error_InvalidMultiCompleteMessage
        {
            get
            {
                return GetString("Error_InvalidMultiCompleteMessage");
            }
        }

        /// <summary>
        /// Returned whole like every other text. The number of schemes involved is not inserted by
        /// this getter.
        /// </summary>
        public static string DCControl_AtLeastOneOfTheDrawControlSchemesWasModified
        {
            get
            {
                return GetString("DCControl_AtLeastOneOfTheDrawControlSchemesWasModified");
            }
        }

        public static string DirectDriveNoGear
        {
            get
            {
                return GetString("DirectDriveNoGear");
            }
        }

        public static string FloatingTacho_SamplesAverage
        {
            get
            {
                return GetString("FloatingTacho_SamplesAverage");
            }
        }

        public static string VerifyAndApplyTT
        {
            get
            {
                return GetString("VerifyAndApplyTT");
            }
        }

        public static string PropertiesBlockDialogWindow_Apply
        {
            get
            {
                return GetString("PropertiesBlockDialogWindow_Apply");
            }
        }

        public static string Tooltip_ActionCondition
        {
            get
            {
                return GetString("Tooltip_ActionCondition");
            }
        }

        public static string ModelSuggestVM_InvalidFrequencyRange
        {
            get
            {
                return GetString("ModelSuggestVM_InvalidFrequencyRange");
            }
        }

        /// <summary>
        /// Table contents are not validated here. The getter returns the message regardless of any
        /// table data.
        /// </summary>
        public static string Spring_InvalidTableData
        {
            get
            {
                return GetString("Spring_InvalidTableData");
            }
        }

        public static string Differential
        {
            get
            {
                return GetString("Differential");
            }
        }

        public static string HomingStep_ShowSources
        {
            get
            {
                return GetString("HomingStep_ShowSources");
            }
        }

        public static string ClosedLoopShapeLowFreq
        {
            get
            {
                return GetString("ClosedLoopShapeLowFreq");
            }
        }

        public static string IdentView_IdentificationType
        {
            get
            {
                return GetString("IdentView_IdentificationType");
            }
        }

        public static string SpringModeLinear
        {
            get
            {
                return GetString("SpringModeLinear");
            }
        }

        public static string FloatingAux_PauseTT
        {
            get
            {
                return GetString("FloatingAux_PauseTT");
            }
        }

        public static string Description_CNCA_CornersGain
        {
            get
            {
                return GetString("Description_CNCA_CornersGain");
            }
        }

        /// <summary>
        /// The ordering rule stated by the key is not enforced in this class. The getter only
        /// provides the text shown when that rule is broken.
        /// </summary>
        public static string VectorModel_ActiveAxisMustBeFirst
        {
            get
            {
                return GetString("VectorModel_ActiveAxisMustBeFirst");
            }
        }

        public static string TimeInControlMode
        {
            get
            {
                return GetString("TimeInControlMode");
            }
        }

        public static string ActiveButtonToolTip
        {
            get
            {
                return GetString("ActiveButtonToolTip");
            }
        }

        public static string Statuses_DriveState
        {
            get
            {
                return GetString("Statuses_DriveState");
            }
        }

        /// <summary>
        /// The 3 is fixed in the literal and no threshold number is passed in. Each numbered header
        /// label needs its own property.
        /// </summary>
        public static string HeaderLabel_TmpTh3
        {
            get
            {
                return GetString("HeaderLabel_TmpTh3");
            }
        }

        public static string ComboBoxItem_AuxEvent1
        {
            get
            {
                return GetString("ComboBoxItem_AuxEvent1");
            }
        }

        public static string NewTestDlg_RefFile
        {
            get
            {
                return GetString("NewTestDlg_RefFile");
            }
        }

        public static string Status_OpenReport
        {
            get
            {
                return GetString("Status_OpenReport");
            }
        }

        public static string FloatingUPConsole_NotSupported
        {
            get
            {
                return GetString("FloatingUPConsole_NotSupported");
            }
        }

        public static string HWProtectGroupName
        {
            get
            {
                return GetString("HWProtectGroupName");
            }
        }

        /// <summary>
        /// Last property in this declaration. Adding a text means adding another getter of the same
        /// form whose literal matches a resource entry, since nothing here lists the keys or
        /// generates properties.
        /// </summary>
        public static string TakeFrom
        {
            get
            {
                return GetString("TakeFrom");
            }
        }

    }
}
