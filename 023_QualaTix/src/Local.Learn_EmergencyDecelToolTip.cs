/*
 * Each localized interface text is a static read-only string property on Local, and no field or
 * other stored state is involved. Every getter passes one fixed key to GetString and returns that
 * result unchanged. The key is a string literal spelled the same as the property's own name.
 * Callers never build or handle keys, and no setup step or call order is needed before reading any
 * property. Each read runs the lookup again, so a caller that keeps a returned string keeps that
 * value, not what a later read would return.
 */
#pragma warning disable 1591

namespace QualaTix
{
    
    
    /// <summary>
    /// Class as a resource file for localized strings.
    /// </summary>
    public partial class Local
    {
        /// <summary>
        /// Get Learn_EmergencyDecelToolTip string from resource file
        /// </summary>
        public static string Learn_EmergencyDecelToolTip { get {
                // The key is a literal rather than nameof, so renaming this property leaves the
                // lookup key unchanged. Changing the literal alone would break the match with its
                // resource entry.
                return GetString("Learn_EmergencyDecelToolTip");
            } }
        
        /// <summary>
        /// Get FposTable_DeleteRow string from resource file
        /// </summary>
        public static string FposTable_DeleteRow { get {
                // Each read calls GetString again. This getter keeps nothing between reads.
                return GetString("FposTable_DeleteRow");
            } }
        
        /// <summary>
        /// Get AboutThisMode_Reserved string from resource file
        /// </summary>
        public static string AboutThisMode_Reserved { get {
                // The Reserved suffix is part of the key itself. AboutThisMode_MinimalJumps and
                // AboutThisMode_HallsOnly pass different keys that share the same prefix.
                return GetString("AboutThisMode_Reserved");
            } }
        
        /// <summary>
        /// Get PIControlFilter string from resource file
        /// </summary>
        public static string PIControlFilter { get {
                // Shares the PI start with PIIntegral further down, but passes a different
                // literal, so the two never ask for the same key.
                return GetString("PIControlFilter");
            } }
        
        /// <summary>
        /// Get HelpWnd_QueryAssignObject string from resource file
        /// </summary>
        public static string HelpWnd_QueryAssignObject { get {
                // Hands back exactly what GetString returns, with no trimming, formatting or
                // fallback added in this getter.
                return GetString("HelpWnd_QueryAssignObject");
            } }
        
        /// <summary>
        /// Get AuxUserUnits string from resource file
        /// </summary>
        public static string AuxUserUnits { get {
                // This key has no underscore-separated prefix, unlike most here. The literal must
                // still equal the resource name for the lookup to match.
                return GetString("AuxUserUnits");
            } }
        
        /// <summary>
        /// Get SegMaxAxesAccel_UnitsLabel string from resource file
        /// </summary>
        public static string SegMaxAxesAccel_UnitsLabel { get {
                // The whole literal, including the _UnitsLabel tail, is the key passed on. No part
                // of it is built at run time.
                return GetString("SegMaxAxesAccel_UnitsLabel");
            } }
        
        /// <summary>
        /// Get PositionRange_Position3ToolTip string from resource file
        /// </summary>
        public static string PositionRange_Position3ToolTip { get {
                // The 3 is fixed in the literal, so this property only ever asks for the Position3
                // entry. Having no parameter, it cannot select another position.
                return GetString("PositionRange_Position3ToolTip");
            } }
        
        /// <summary>
        /// Get Filter_Use string from resource file
        /// </summary>
        public static string Filter_Use { get {
                // Filter_Use, PosFilter_Use and Use are three distinct literals in this class.
                // This getter asks only for the Filter_ one.
                return GetString("Filter_Use");
            } }
        
        /// <summary>
        /// Get DesignMain_SamplingRateMismatchTitle string from resource file
        /// </summary>
        public static string DesignMain_SamplingRateMismatchTitle { get {
                // Static getter, so any code can read it without a Local instance.
                return GetString("DesignMain_SamplingRateMismatchTitle");
            } }
        
        /// <summary>
        /// Get Filter_CheckBox1 string from resource file
        /// </summary>
        public static string Filter_CheckBox1 { get {
                // The trailing 1 is part of the key text, not an index worked out by the code.
                return GetString("Filter_CheckBox1");
            } }
        
        /// <summary>
        /// Get DCDiagramControlM_UnableToOpenFile string from resource file
        /// </summary>
        public static string DCDiagramControlM_UnableToOpenFile { get {
                // Same DCDiagramControlM_ prefix as DCDiagramControlM_InvalidFilePath further
                // down, but with a different key. Swapping the two would show the other message.
                return GetString("DCDiagramControlM_UnableToOpenFile");
            } }
        
        /// <summary>
        /// Get TimeResponsePrefV_CurrentCommand string from resource file
        /// </summary>
        public static string TimeResponsePrefV_CurrentCommand { get {
                // Passes only the literal. The result depends on nothing but this key and what
                // GetString does with it.
                return GetString("TimeResponsePrefV_CurrentCommand");
            } }
        
        /// <summary>
        /// Get DontAddToChart string from resource file
        /// </summary>
        public static string DontAddToChart { get {
                // One fixed key per property, so there is no way to pass a different text through
                // this getter.
                return GetString("DontAddToChart");
            } }
        
        /// <summary>
        /// Get InputFactorDenominatorTT string from resource file
        /// </summary>
        public static string InputFactorDenominatorTT { get {
                // The TT ending belongs to the key and is passed as written.
                return GetString("InputFactorDenominatorTT");
            } }
        
        /// <summary>
        /// Get ContextMenuHandler_Properties string from resource file
        /// </summary>
        public static string ContextMenuHandler_Properties { get {
                // The result goes back as returned. Any formatting a caller needs must be done by
                // that caller.
                return GetString("ContextMenuHandler_Properties");
            } }
        
        /// <summary>
        /// Get TriggerType_RisingEdge string from resource file
        /// </summary>
        public static string TriggerType_RisingEdge { get {
                // The literal keeps the TriggerType_ prefix. AdvancedTriggersM_TriggerTypeNone
                // uses a different prefix and key.
                return GetString("TriggerType_RisingEdge");
            } }
        
        /// <summary>
        /// Get Error_IncorrectPassword string from resource file
        /// </summary>
        public static string Error_IncorrectPassword { get {
                // Same Error_ prefix as several other getters here. Each passes its own full
                // literal to GetString.
                return GetString("Error_IncorrectPassword");
            } }
        
        /// <summary>
        /// Get KgM2 string from resource file
        /// </summary>
        public static string KgM2 { get {
                // The name is used as it stands. The key passed is exactly KgM2.
                return GetString("KgM2");
            } }
        
        /// <summary>
        /// Get Seg_CornerParams_MemberAxisNotSupported string from resource file
        /// </summary>
        public static string Seg_CornerParams_MemberAxisNotSupported { get {
                // The two underscores split the literal into three parts, but GetString receives
                // them as one unbroken key.
                return GetString("Seg_CornerParams_MemberAxisNotSupported");
            } }
        
        /// <summary>
        /// Get InvalidFactorError string from resource file
        /// </summary>
        public static string InvalidFactorError { get {
                // The Error word sits at the end of this key, unlike the Error_ keys. The
                // literal's spelling, not its position in the name, decides the lookup.
                return GetString("InvalidFactorError");
            } }
        
        /// <summary>
        /// Get ToolTip_EnableMotor string from resource file
        /// </summary>
        public static string ToolTip_EnableMotor { get {
                // Spelled ToolTip_ with a capital T. Tooltip_HomingMode and Tooltip_CustomAxis use
                // a lowercase t, so the two spellings are separate keys.
                return GetString("ToolTip_EnableMotor");
            } }
        
        /// <summary>
        /// Get CiFaults_10 string from resource file
        /// </summary>
        public static string CiFaults_10 { get {
                // The 10 is written into the literal. This getter always asks for that single
                // entry, and nothing here computes a key from a number.
                return GetString("CiFaults_10");
            } }
        
        /// <summary>
        /// Get ConnectedControllerIPWillBeModified string from resource file
        /// </summary>
        public static string ConnectedControllerIPWillBeModified { get {
                // The whole phrase is the key, with no separators. Matching depends on every
                // character of the literal.
                return GetString("ConnectedControllerIPWillBeModified");
            } }
        
        /// <summary>
        /// Get PtpMotionView_MotionToTest string from resource file
        /// </summary>
        public static string PtpMotionView_MotionToTest { get {
                // Same PtpMotionView_ prefix as PtpMotionView_AxisToTestComboTT, but a separate
                // key.
                return GetString("PtpMotionView_MotionToTest");
            } }
        
        /// <summary>
        /// Get CompanyName string from resource file
        /// </summary>
        public static string CompanyName { get {
                // Returns the lookup result for this key, like every other member, with no special
                // case in the getter.
                return GetString("CompanyName");
            } }
        
        /// <summary>
        /// Get Info_On string from resource file
        /// </summary>
        public static string Info_On { get {
                // A short On suffix after Info_. The full literal, not just On, is what gets
                // looked up.
                return GetString("Info_On");
            } }
        
        /// <summary>
        /// Get Status_OverwriteHomingSequence string from resource file
        /// </summary>
        public static string Status_OverwriteHomingSequence { get {
                // The lookup runs on every read, so reading this twice calls GetString twice.
                return GetString("Status_OverwriteHomingSequence");
            } }
        
        /// <summary>
        /// Get ManageArrays_Error_ToIndexOutOfRange string from resource file
        /// </summary>
        public static string ManageArrays_Error_ToIndexOutOfRange { get {
                // Differs from ManageArrays_Error_FromIndexOutOfRange only by To versus From.
                // Picking the wrong property shows the other bound's message.
                return GetString("ManageArrays_Error_ToIndexOutOfRange");
            } }
        
        /// <summary>
        /// Get FloatingDataRecUsedText_Active string from resource file
        /// </summary>
        public static string FloatingDataRecUsedText_Active { get {
                // The _Active suffix is part of this key and is passed unchanged.
                return GetString("FloatingDataRecUsedText_Active");
            } }
        
        /// <summary>
        /// Get ModelSuggestVM_NoComponentsDefined string from resource file
        /// </summary>
        public static string ModelSuggestVM_NoComponentsDefined { get {
                // Takes no input. The same key is passed no matter which model or state the caller
                // has.
                return GetString("ModelSuggestVM_NoComponentsDefined");
            } }
        
        /// <summary>
        /// Get PosFilter_Bode string from resource file
        /// </summary>
        public static string PosFilter_Bode { get {
                // PosFilter_ prefix, shared with PosFilter_Use further down. Each getter sends its
                // own literal.
                return GetString("PosFilter_Bode");
            } }
        
        /// <summary>
        /// Get AdvancedTriggersM_TriggerTypeNone string from resource file
        /// </summary>
        public static string AdvancedTriggersM_TriggerTypeNone { get {
                // The M before the underscore is part of the key. It differs from
                // AdvancedTriggers, which is a separate, shorter key.
                return GetString("AdvancedTriggersM_TriggerTypeNone");
            } }
        
        /// <summary>
        /// Get Header_Value string from resource file
        /// </summary>
        public static string Header_Value { get {
                // Passes the Header_Value literal and returns whatever string comes back.
                return GetString("Header_Value");
            } }
        
        /// <summary>
        /// Get CurrentTuning_LineToLineDataToolTip string from resource file
        /// </summary>
        public static string CurrentTuning_LineToLineDataToolTip { get {
                // The ToolTip suffix is spelled as written here. Keys are passed exactly as they
                // appear, so case differences between getters matter.
                return GetString("CurrentTuning_LineToLineDataToolTip");
            } }
        
        /// <summary>
        /// Get RecordingDirectoryContainsFiles string from resource file
        /// </summary>
        public static string RecordingDirectoryContainsFiles { get {
                // No arguments are combined into this text by the getter. It only fetches the
                // stored entry for this key.
                return GetString("RecordingDirectoryContainsFiles");
            } }
        
        /// <summary>
        /// Get ReportWriter_NumberGridPointsForNMAnalysis string from resource file
        /// </summary>
        public static string ReportWriter_NumberGridPointsForNMAnalysis { get {
                // The name is kept as it stands. The key is exactly this literal, including the
                // uppercase NM part.
                return GetString("ReportWriter_NumberGridPointsForNMAnalysis");
            } }
        
        /// <summary>
        /// Get GlobalSetup_MustContainPlant string from resource file
        /// </summary>
        public static string GlobalSetup_MustContainPlant { get {
                // Static and stateless, so reading it has no effect on any other property of
                // Local.
                return GetString("GlobalSetup_MustContainPlant");
            } }
        
        /// <summary>
        /// Get CastingDirective string from resource file
        /// </summary>
        public static string CastingDirective { get {
                // A single-word key with no prefix, passed unchanged to GetString.
                return GetString("CastingDirective");
            } }
        
        /// <summary>
        /// Get IsDefinedDataRecValid_ChartsDefined string from resource file
        /// </summary>
        public static string IsDefinedDataRecValid_ChartsDefined { get {
                // The key begins with the IsDefinedDataRecValid_ prefix and ends with
                // ChartsDefined. The whole string is looked up as one key.
                return GetString("IsDefinedDataRecValid_ChartsDefined");
            } }
        
        /// <summary>
        /// Get DCControl_UserTypeChangedTo string from resource file
        /// </summary>
        public static string DCControl_UserTypeChangedTo { get {
                // Same DCControl_ prefix as DCControl_Edit and DCControl_GapOffsetBlocks. Each
                // passes a different literal.
                return GetString("DCControl_UserTypeChangedTo");
            } }
        
        /// <summary>
        /// Get ForwardLimitation string from resource file
        /// </summary>
        public static string ForwardLimitation { get {
                // Has no prefix. The single word is the complete key.
                return GetString("ForwardLimitation");
            } }
        
        /// <summary>
        /// Get FilterCommon_LDLG2 string from resource file
        /// </summary>
        public static string FilterCommon_LDLG2 { get {
                // LDLG2 is part of the literal as written. FilterCommon_LPF2 is a different key
                // with the same prefix.
                return GetString("FilterCommon_LDLG2");
            } }
        
        /// <summary>
        /// Get NetworkAdapter_ClearingARP string from resource file
        /// </summary>
        public static string NetworkAdapter_ClearingARP { get {
                // ARP is upper case in the literal. The key is passed with that exact spelling.
                return GetString("NetworkAdapter_ClearingARP");
            } }
        
        /// <summary>
        /// Get ParametersDownload_NoChecksumInformation string from resource file
        /// </summary>
        public static string ParametersDownload_NoChecksumInformation { get {
                // Shares ParametersDownload_ with ParametersDownload_ErrorParsingFileContinue, but
                // asks for a separate entry.
                return GetString("ParametersDownload_NoChecksumInformation");
            } }
        
        /// <summary>
        /// Get CloseLoopQualityAssessment string from resource file
        /// </summary>
        public static string CloseLoopQualityAssessment { get {
                // The key is spelled CloseLoop, not ClosedLoop. ClosedLoopWithPosFilt1 elsewhere
                // uses the other spelling, and each literal has to match its own resource name.
                return GetString("CloseLoopQualityAssessment");
            } }
        
        /// <summary>
        /// Get Status_UnknownFault_Suggestion string from resource file
        /// </summary>
        public static string Status_UnknownFault_Suggestion { get {
                // The _Suggestion tail separates this key from any other Status_ key. The full
                // literal is looked up.
                return GetString("Status_UnknownFault_Suggestion");
            } }
        
        /// <summary>
        /// Get AdvancedTriggers string from resource file
        /// </summary>
        public static string AdvancedTriggers { get {
                // A bare key with no prefix. It differs from AdvancedTriggersM_TriggerTypeNone.
                return GetString("AdvancedTriggers");
            } }
        
        /// <summary>
        /// Get ConvertFromG_ExtruderAsSlave string from resource file
        /// </summary>
        public static string ConvertFromG_ExtruderAsSlave { get {
                // Same ConvertFromG_ prefix as ConvertFromG_CountsPerSecSquared. Each getter sends
                // its own key.
                return GetString("ConvertFromG_ExtruderAsSlave");
            } }
        
        /// <summary>
        /// Get SingleXValue string from resource file
        /// </summary>
        public static string SingleXValue { get {
                // Takes no value to insert. The key alone decides what comes back.
                return GetString("SingleXValue");
            } }
        
        /// <summary>
        /// Get HelpWnd_TerminalCase string from resource file
        /// </summary>
        public static string HelpWnd_TerminalCase { get {
                // HelpWnd_ keys such as this one and HelpWnd_EtherCAT each fetch their own entry.
                return GetString("HelpWnd_TerminalCase");
            } }
        
        /// <summary>
        /// Get ToolTip_MinJumpStepVoltage string from resource file
        /// </summary>
        public static string ToolTip_MinJumpStepVoltage { get {
                // ToolTip_ with a capital T, matching ToolTip_EnableMotor and ToolTip_ControlLoop
                // in spelling.
                return GetString("ToolTip_MinJumpStepVoltage");
            } }
        
        /// <summary>
        /// Get ForceTuning_CurrentReferenceToolTip string from resource file
        /// </summary>
        public static string ForceTuning_CurrentReferenceToolTip { get {
                // The ToolTip suffix is part of the key. The result is returned unchanged.
                return GetString("ForceTuning_CurrentReferenceToolTip");
            } }
        
        /// <summary>
        /// Get Error_MaxVelocityRange string from resource file
        /// </summary>
        public static string Error_MaxVelocityRange { get {
                // No range values are passed in. Any numbers the text needs must be added by the
                // caller.
                return GetString("Error_MaxVelocityRange");
            } }
        
        /// <summary>
        /// Get FilterName_Notch string from resource file
        /// </summary>
        public static string FilterName_Notch { get {
                // The FilterName_ prefix is used only by this key among the ones shown here.
                return GetString("FilterName_Notch");
            } }
        
        /// <summary>
        /// Get MasterSlaveTable_CannotDeleteLine string from resource file
        /// </summary>
        public static string MasterSlaveTable_CannotDeleteLine { get {
                // The literal is passed whole. This getter does no check or fallback of its own on
                // the result.
                return GetString("MasterSlaveTable_CannotDeleteLine");
            } }
        
        /// <summary>
        /// Get HelpWnd_EtherCAT string from resource file
        /// </summary>
        public static string HelpWnd_EtherCAT { get {
                // EtherCAT is spelled with its mixed case in the key, and that exact spelling is
                // looked up.
                return GetString("HelpWnd_EtherCAT");
            } }
        
        /// <summary>
        /// Get ParametersDownload_ErrorParsingFileContinue string from resource file
        /// </summary>
        public static string ParametersDownload_ErrorParsingFileContinue { get {
                // Same prefix as ParametersDownload_NoChecksumInformation. The Continue tail makes
                // it a separate key.
                return GetString("ParametersDownload_ErrorParsingFileContinue");
            } }
        
        /// <summary>
        /// Get TrajectoryButtons_LoadPredefined string from resource file
        /// </summary>
        public static string TrajectoryButtons_LoadPredefined { get {
                // Fetches the text anew on each access, never from a stored copy.
                return GetString("TrajectoryButtons_LoadPredefined");
            } }
        
        /// <summary>
        /// Get Homing_RemoteDisconnected string from resource file
        /// </summary>
        public static string Homing_RemoteDisconnected { get {
                // Homing_ prefix here. HomingStep_ and HomingBuiltIn_ are different prefixes that
                // lead to different keys.
                return GetString("Homing_RemoteDisconnected");
            } }
        
        /// <summary>
        /// Get MultipleAnalogInputsDefined string from resource file
        /// </summary>
        public static string MultipleAnalogInputsDefined { get {
                // One literal, one lookup. It has no parameter for a count or an input name.
                return GetString("MultipleAnalogInputsDefined");
            } }
        
        /// <summary>
        /// Get DInMode_MotorOnBegin string from resource file
        /// </summary>
        public static string DInMode_MotorOnBegin { get {
                // DInMode_ prefix, shared with DInMode_HallA. The two getters pass different
                // literals.
                return GetString("DInMode_MotorOnBegin");
            } }
        
        /// <summary>
        /// Get TT_Speed string from resource file
        /// </summary>
        public static string TT_Speed { get {
                // A short TT_ prefix. The key is exactly TT_Speed.
                return GetString("TT_Speed");
            } }
        
        /// <summary>
        /// Get HomingStep_Polarity string from resource file
        /// </summary>
        public static string HomingStep_Polarity { get {
                // Unlike HomingBuiltIn_Type2, this key has no trailing number.
                return GetString("HomingStep_Polarity");
            } }
        
        /// <summary>
        /// Get DownloadErrors string from resource file
        /// </summary>
        public static string DownloadErrors { get {
                // A plain key with no prefix, passed as written.
                return GetString("DownloadErrors");
            } }
        
        /// <summary>
        /// Get UserParam string from resource file
        /// </summary>
        public static string UserParam { get {
                // Reading this property only returns text and changes no state.
                return GetString("UserParam");
            } }
        
        /// <summary>
        /// Get AboutText string from resource file
        /// </summary>
        public static string AboutText { get {
                // Returns only what GetString yields for AboutText. Nothing is joined to it here.
                return GetString("AboutText");
            } }
        
        /// <summary>
        /// Get RequiredPerformance_NoiseAtHighFreq string from resource file
        /// </summary>
        public static string RequiredPerformance_NoiseAtHighFreq { get {
                // HighFreq is abbreviated in the key, and the lookup uses that abbreviation
                // exactly.
                return GetString("RequiredPerformance_NoiseAtHighFreq");
            } }
        
        /// <summary>
        /// Get PIIntegral string from resource file
        /// </summary>
        public static string PIIntegral { get {
                // Asks for the PIIntegral key. PIControlFilter is a separate entry.
                return GetString("PIIntegral");
            } }
        
        /// <summary>
        /// Get FloatingToolsShortcuts string from resource file
        /// </summary>
        public static string FloatingToolsShortcuts { get {
                // The getter body is the same as every other one here. Only the literal changes.
                return GetString("FloatingToolsShortcuts");
            } }
        
        /// <summary>
        /// Get LockSource_AxisIndex string from resource file
        /// </summary>
        public static string LockSource_AxisIndex { get {
                // The AxisIndex part is text in the key, not a number the caller supplies.
                return GetString("LockSource_AxisIndex");
            } }
        
        /// <summary>
        /// Get ALS_TuneQualityReport_LowFreq string from resource file
        /// </summary>
        public static string ALS_TuneQualityReport_LowFreq { get {
                // Starts with ALS_ like ALS_BasicView_LessRobust and ALS_PM_GM_CLPG_Db. Each has
                // its own key.
                return GetString("ALS_TuneQualityReport_LowFreq");
            } }
        
        /// <summary>
        /// Get Tooltip_HomingMode string from resource file
        /// </summary>
        public static string Tooltip_HomingMode { get {
                // Tooltip_ with a lowercase t. ToolTip_ keys with a capital T are different
                // literals.
                return GetString("Tooltip_HomingMode");
            } }
        
        /// <summary>
        /// Get AboutThisMode_MinimalJumps string from resource file
        /// </summary>
        public static string AboutThisMode_MinimalJumps { get {
                // Same prefix as AboutThisMode_Reserved and AboutThisMode_HallsOnly, but its own
                // key.
                return GetString("AboutThisMode_MinimalJumps");
            } }
        
        /// <summary>
        /// Get Tooltip_CustomAxis string from resource file
        /// </summary>
        public static string Tooltip_CustomAxis { get {
                // Lowercase-t Tooltip_ prefix, matching Tooltip_HomingMode.
                return GetString("Tooltip_CustomAxis");
            } }
        
        /// <summary>
        /// Get ContextMenuHandler_PerformCPSsqrt_FullRange string from resource file
        /// </summary>
        public static string ContextMenuHandler_PerformCPSsqrt_FullRange { get {
                // The name is used as it stands. The key contains the mixed-case CPSsqrt part and
                // the _FullRange tail exactly as written.
                return GetString("ContextMenuHandler_PerformCPSsqrt_FullRange");
            } }
        
        /// <summary>
        /// Get Stall_AnalysisFailed string from resource file
        /// </summary>
        public static string Stall_AnalysisFailed { get {
                // Same Stall_ prefix as Stall_CantStartCalibration. Each asks for a different
                // entry.
                return GetString("Stall_AnalysisFailed");
            } }
        
        /// <summary>
        /// Get Current string from resource file
        /// </summary>
        public static string Current { get {
                // A one-word key with no prefix. CurrentOpenLoop_ and CurrentTuning_ keys are
                // separate entries.
                return GetString("Current");
            } }
        
        /// <summary>
        /// Get FailedSavingChart string from resource file
        /// </summary>
        public static string FailedSavingChart { get {
                // No file name is passed in. The getter only returns the stored text.
                return GetString("FailedSavingChart");
            } }
        
        /// <summary>
        /// Get FloatingDOut_MsgStr string from resource file
        /// </summary>
        public static string FloatingDOut_MsgStr { get {
                // The _MsgStr suffix is part of the key and is sent unchanged.
                return GetString("FloatingDOut_MsgStr");
            } }
        
        /// <summary>
        /// Get Menu_MessageReference string from resource file
        /// </summary>
        public static string Menu_MessageReference { get {
                // Menu_ prefix, shared with Menu_ShowShortcuts.
                return GetString("Menu_MessageReference");
            } }
        
        /// <summary>
        /// Get ConstVelView_AxisToTestComboTT string from resource file
        /// </summary>
        public static string ConstVelView_AxisToTestComboTT { get {
                // Same shape as PtpMotionView_AxisToTestComboTT under a different prefix. The two
                // literals differ and never share an entry.
                return GetString("ConstVelView_AxisToTestComboTT");
            } }
        
        /// <summary>
        /// Get AcosDesc string from resource file
        /// </summary>
        public static string AcosDesc { get {
                // The Desc suffix is part of the key, like CeilDesc.
                return GetString("AcosDesc");
            } }
        
        /// <summary>
        /// Get AppendReferenceData_NoTimeData string from resource file
        /// </summary>
        public static string AppendReferenceData_NoTimeData { get {
                // The result is returned as is. Callers do any wrapping or formatting themselves.
                return GetString("AppendReferenceData_NoTimeData");
            } }
        
        /// <summary>
        /// Get Error_MnemonicNotSupported string from resource file
        /// </summary>
        public static string Error_MnemonicNotSupported { get {
                // The mnemonic itself is not an argument. The getter fetches only the fixed text
                // for this key.
                return GetString("Error_MnemonicNotSupported");
            } }
        
        /// <summary>
        /// Get ManageArrays_Error_FromIndexOutOfRange string from resource file
        /// </summary>
        public static string ManageArrays_Error_FromIndexOutOfRange { get {
                // The From counterpart of ManageArrays_Error_ToIndexOutOfRange. The two keys
                // differ by one word.
                return GetString("ManageArrays_Error_FromIndexOutOfRange");
            } }
        
        /// <summary>
        /// Get DCDiagramControlM_InvalidFilePath string from resource file
        /// </summary>
        public static string DCDiagramControlM_InvalidFilePath { get {
                // Shares the DCDiagramControlM_ prefix with DCDiagramControlM_UnableToOpenFile.
                // Its key is separate.
                return GetString("DCDiagramControlM_InvalidFilePath");
            } }
        
        /// <summary>
        /// Get ChartM_Voltages string from resource file
        /// </summary>
        public static string ChartM_Voltages { get {
                // The M after Chart is part of the prefix in the literal. Chart_CurrentsIa uses
                // Chart_ without it.
                return GetString("ChartM_Voltages");
            } }
        
        /// <summary>
        /// Get RemoteFPGAVersions_FPGASize string from resource file
        /// </summary>
        public static string RemoteFPGAVersions_FPGASize { get {
                // The FPGA part is repeated inside this key, and both copies must stay for the
                // lookup to match.
                return GetString("RemoteFPGAVersions_FPGASize");
            } }
        
        /// <summary>
        /// Get TaskFuncDeclarationSyntaxError string from resource file
        /// </summary>
        public static string TaskFuncDeclarationSyntaxError { get {
                // A single joined phrase used as the key, with no prefix.
                return GetString("TaskFuncDeclarationSyntaxError");
            } }
        
        /// <summary>
        /// Get ClosedLoopWithPosFilt1 string from resource file
        /// </summary>
        public static string ClosedLoopWithPosFilt1 { get {
                // Spelled ClosedLoop with a d and ending in 1. Both are part of the key.
                return GetString("ClosedLoopWithPosFilt1");
            } }
        
        /// <summary>
        /// Get ConvertFromG_CountsPerSecSquared string from resource file
        /// </summary>
        public static string ConvertFromG_CountsPerSecSquared { get {
                // Asks for its own entry, separate from ConvertFromG_ExtruderAsSlave.
                return GetString("ConvertFromG_CountsPerSecSquared");
            } }
        
        /// <summary>
        /// Get StartIndex string from resource file
        /// </summary>
        public static string StartIndex { get {
                // Fixed text only. The getter holds no actual index value.
                return GetString("StartIndex");
            } }
        
        /// <summary>
        /// Get RunSequence_TestNotes string from resource file
        /// </summary>
        public static string RunSequence_TestNotes { get {
                // Each read repeats the lookup for RunSequence_TestNotes.
                return GetString("RunSequence_TestNotes");
            } }
        
        /// <summary>
        /// Get AutoTuneWindow_MovingToInitialPosition string from resource file
        /// </summary>
        public static string AutoTuneWindow_MovingToInitialPosition { get {
                // Same AutoTuneWindow_ prefix as AutoTuneWindow_DwellTimeAtFromPosition.
                return GetString("AutoTuneWindow_MovingToInitialPosition");
            } }
        
        /// <summary>
        /// Get DataLogger_Error_TestConnection string from resource file
        /// </summary>
        public static string DataLogger_Error_TestConnection { get {
                // DataLogger_Error_ prefix. The bare DataLogger key is a different entry.
                return GetString("DataLogger_Error_TestConnection");
            } }
        
        /// <summary>
        /// Get MaxTaskDynamicAllocationValueError string from resource file
        /// </summary>
        public static string MaxTaskDynamicAllocationValueError { get {
                // The Error word comes last in this key. The literal is passed exactly as written.
                return GetString("MaxTaskDynamicAllocationValueError");
            } }
        
        /// <summary>
        /// Get DCControl_Edit string from resource file
        /// </summary>
        public static string DCControl_Edit { get {
                // Asks for DCControl_Edit. Other DCControl_ getters send other literals.
                return GetString("DCControl_Edit");
            } }
        
        /// <summary>
        /// Get SimIO string from resource file
        /// </summary>
        public static string SimIO { get {
                // A short bare key, passed unchanged.
                return GetString("SimIO");
            } }
        
        /// <summary>
        /// Get AxisStatusesView_UPRunningTip string from resource file
        /// </summary>
        public static string AxisStatusesView_UPRunningTip { get {
                // The name is used as it stands. The key keeps UPRunningTip in its written case.
                return GetString("AxisStatusesView_UPRunningTip");
            } }
        
        /// <summary>
        /// Get MaxBitsSupported string from resource file
        /// </summary>
        public static string MaxBitsSupported { get {
                // Takes no bit count. Any number shown with this text comes from the caller.
                return GetString("MaxBitsSupported");
            } }
        
        /// <summary>
        /// Get TestMode string from resource file
        /// </summary>
        public static string TestMode { get {
                // A bare key with no prefix, and each read calls GetString.
                return GetString("TestMode");
            } }
        
        /// <summary>
        /// Get Chart_CurrentsIa string from resource file
        /// </summary>
        public static string Chart_CurrentsIa { get {
                // The Ia ending is part of the literal.
                return GetString("Chart_CurrentsIa");
            } }
        
        /// <summary>
        /// Get ConfigCommunication_ListDelay string from resource file
        /// </summary>
        public static string ConfigCommunication_ListDelay { get {
                // Static access. No connection state is read by this getter.
                return GetString("ConfigCommunication_ListDelay");
            } }
        
        /// <summary>
        /// Get SetupParametersReading string from resource file
        /// </summary>
        public static string SetupParametersReading { get {
                // A bare phrase used as the key, separate from any SetupView_ entry.
                return GetString("SetupParametersReading");
            } }
        
        /// <summary>
        /// Get Tools_User_Paste string from resource file
        /// </summary>
        public static string Tools_User_Paste { get {
                // The key has two underscore-separated parts after Tools. All of it is sent as one
                // key.
                return GetString("Tools_User_Paste");
            } }
        
        /// <summary>
        /// Get ALS_PM_GM_CLPG_Db string from resource file
        /// </summary>
        public static string ALS_PM_GM_CLPG_Db { get {
                // The name is used as it stands. The exact literal with all its underscores is the
                // key.
                return GetString("ALS_PM_GM_CLPG_Db");
            } }
        
        /// <summary>
        /// Get Shortcut_SaveFailed string from resource file
        /// </summary>
        public static string Shortcut_SaveFailed { get {
                // Shortcut_ prefix, distinct from Menu_ShowShortcuts and FloatingToolsShortcuts.
                return GetString("Shortcut_SaveFailed");
            } }
        
        /// <summary>
        /// Get FloatingTacho_CountsPerSecPerMV string from resource file
        /// </summary>
        public static string FloatingTacho_CountsPerSecPerMV { get {
                // The unit-like wording is part of the key text only. The getter does no
                // conversion.
                return GetString("FloatingTacho_CountsPerSecPerMV");
            } }
        
        /// <summary>
        /// Get HardwareVersion string from resource file
        /// </summary>
        public static string HardwareVersion { get {
                // A plain key. The getter returns the looked-up text, not any version number.
                return GetString("HardwareVersion");
            } }
        
        /// <summary>
        /// Get CNC_OffsetDescription string from resource file
        /// </summary>
        public static string CNC_OffsetDescription { get {
                // CNC_ prefix with an underscore. CNCPositionFilter has none, so the two literals
                // differ in form.
                return GetString("CNC_OffsetDescription");
            } }
        
        /// <summary>
        /// Get ALS_BasicView_LessRobust string from resource file
        /// </summary>
        public static string ALS_BasicView_LessRobust { get {
                // Shares ALS_ with other getters here, but is a separate key.
                return GetString("ALS_BasicView_LessRobust");
            } }
        
        /// <summary>
        /// Get DurationValidation string from resource file
        /// </summary>
        public static string DurationValidation { get {
                // The validation wording is text only, and the getter checks nothing.
                return GetString("DurationValidation");
            } }
        
        /// <summary>
        /// Get PastPoints string from resource file
        /// </summary>
        public static string PastPoints { get {
                // A bare two-word key passed as written.
                return GetString("PastPoints");
            } }
        
        /// <summary>
        /// Get BrakeLockTimeToolTip string from resource file
        /// </summary>
        public static string BrakeLockTimeToolTip { get {
                // The ToolTip suffix is part of this key, with no prefix before it.
                return GetString("BrakeLockTimeToolTip");
            } }
        
        /// <summary>
        /// Get DesignMain_ScalingErr1 string from resource file
        /// </summary>
        public static string DesignMain_ScalingErr1 { get {
                // The 1 ends the key. It is written into the literal, not computed.
                return GetString("DesignMain_ScalingErr1");
            } }
        
        /// <summary>
        /// Get AlgName_StaticBrake string from resource file
        /// </summary>
        public static string AlgName_StaticBrake { get {
                // Same AlgName_ prefix as AlgName_TorqueCompensation.
                return GetString("AlgName_StaticBrake");
            } }
        
        /// <summary>
        /// Get IdentDataTemplates_PeakCurrentTT string from resource file
        /// </summary>
        public static string IdentDataTemplates_PeakCurrentTT { get {
                // The TT ending is kept as written in the key.
                return GetString("IdentDataTemplates_PeakCurrentTT");
            } }
        
        /// <summary>
        /// Get Error_NumOfCyclesInvalid string from resource file
        /// </summary>
        public static string Error_NumOfCyclesInvalid { get {
                // Same Error_ prefix as many getters here. The full literal decides which entry is
                // fetched.
                return GetString("Error_NumOfCyclesInvalid");
            } }
        
        /// <summary>
        /// Get CNCPositionFilter string from resource file
        /// </summary>
        public static string CNCPositionFilter { get {
                // No underscore after CNC in this key, unlike CNC_OffsetDescription.
                return GetString("CNCPositionFilter");
            } }
        
        /// <summary>
        /// Get DCStatuses_OperationMode string from resource file
        /// </summary>
        public static string DCStatuses_OperationMode { get {
                // DCStatuses_ prefix. The bare OperationMode key further down is separate.
                return GetString("DCStatuses_OperationMode");
            } }
        
        /// <summary>
        /// Get CurrentOpenLoop_Degrees string from resource file
        /// </summary>
        public static string CurrentOpenLoop_Degrees { get {
                // The CurrentOpenLoop_ prefix is shared with CurrentOpenLoop_MaxVelErrorToolTip.
                return GetString("CurrentOpenLoop_Degrees");
            } }
        
        /// <summary>
        /// Get RemoveSelected string from resource file
        /// </summary>
        public static string RemoveSelected { get {
                // Fetches the fixed text on every access.
                return GetString("RemoveSelected");
            } }
        
        /// <summary>
        /// Get GoToLabelLastLineError string from resource file
        /// </summary>
        public static string GoToLabelLastLineError { get {
                // The whole phrase is a single key, with no arguments merged in.
                return GetString("GoToLabelLastLineError");
            } }
        
        /// <summary>
        /// Get Linear string from resource file
        /// </summary>
        public static string Linear { get {
                // A one-word key. ECAM_Master_InterpolationMethod_Linear is a separate, longer
                // key.
                return GetString("Linear");
            } }
        
        /// <summary>
        /// Get TuneRunner_InvertedEncoderDirectionError string from resource file
        /// </summary>
        public static string TuneRunner_InvertedEncoderDirectionError { get {
                // The TuneRunner_ prefix appears only on this key among those shown.
                return GetString("TuneRunner_InvertedEncoderDirectionError");
            } }
        
        /// <summary>
        /// Get Seg_Arc string from resource file
        /// </summary>
        public static string Seg_Arc { get {
                // A short Seg_ key, separate from Seg_3dArc_CenterInvalid and
                // Seg_RelAbs_ChangeToMode.
                return GetString("Seg_Arc");
            } }
        
        /// <summary>
        /// Get LoggerControl_UnsupportedController string from resource file
        /// </summary>
        public static string LoggerControl_UnsupportedController { get {
                // Reads no controller state. It only looks up this key.
                return GetString("LoggerControl_UnsupportedController");
            } }
        
        /// <summary>
        /// Get OldRecFile string from resource file
        /// </summary>
        public static string OldRecFile { get {
                // A bare key, passed unchanged.
                return GetString("OldRecFile");
            } }
        
        /// <summary>
        /// Get ReverseLimitRLS string from resource file
        /// </summary>
        public static string ReverseLimitRLS { get {
                // The trailing RLS is part of the key as written.
                return GetString("ReverseLimitRLS");
            } }
        
        /// <summary>
        /// Get SetupView_SearchDensity string from resource file
        /// </summary>
        public static string SetupView_SearchDensity { get {
                // SetupView_ prefix, shared with SetupView_HaltAfter and
                // SetupView_AllowAutoMotorOff.
                return GetString("SetupView_SearchDensity");
            } }
        
        /// <summary>
        /// Get HomingBuiltIn_Type2 string from resource file
        /// </summary>
        public static string HomingBuiltIn_Type2 { get {
                // The 2 is fixed in the literal. No parameter selects another type.
                return GetString("HomingBuiltIn_Type2");
            } }
        
        /// <summary>
        /// Get Menu_ShowShortcuts string from resource file
        /// </summary>
        public static string Menu_ShowShortcuts { get {
                // Menu_ prefix, same as Menu_MessageReference, with a different key.
                return GetString("Menu_ShowShortcuts");
            } }
        
        /// <summary>
        /// Get IdeControl_DebugSessionResume string from resource file
        /// </summary>
        public static string IdeControl_DebugSessionResume { get {
                // IdeControl_ here uses a different case from IDEStatuses_Stacks. These are two
                // separate literals.
                return GetString("IdeControl_DebugSessionResume");
            } }
        
        /// <summary>
        /// Get SetReversePosLimitToolTip string from resource file
        /// </summary>
        public static string SetReversePosLimitToolTip { get {
                // A ToolTip suffix with no prefix. The full literal is the key.
                return GetString("SetReversePosLimitToolTip");
            } }
        
        /// <summary>
        /// Get OptionsDialog_WarnOnDefinevarUse string from resource file
        /// </summary>
        public static string OptionsDialog_WarnOnDefinevarUse { get {
                // The key spells Definevar exactly as written, and the lookup uses that spelling.
                return GetString("OptionsDialog_WarnOnDefinevarUse");
            } }
        
        /// <summary>
        /// Get CiAmpTypes_1 string from resource file
        /// </summary>
        public static string CiAmpTypes_1 { get {
                // The trailing 1 is written into the key and is not an index argument.
                return GetString("CiAmpTypes_1");
            } }
        
        /// <summary>
        /// Get Command_VelocityCommandAmplitude string from resource file
        /// </summary>
        public static string Command_VelocityCommandAmplitude { get {
                // Command_ prefix followed by the rest of the literal. The whole string is sent.
                return GetString("Command_VelocityCommandAmplitude");
            } }
        
        /// <summary>
        /// Get Spring_EnableDisableWithMode string from resource file
        /// </summary>
        public static string Spring_EnableDisableWithMode { get {
                // Returns the stored text. The getter changes no mode itself.
                return GetString("Spring_EnableDisableWithMode");
            } }
        
        /// <summary>
        /// Get DesignControlParams_Scaling_PosGainVelKi string from resource file
        /// </summary>
        public static string DesignControlParams_Scaling_PosGainVelKi { get {
                // Two underscores after the prefix. GetString still receives it as one key.
                return GetString("DesignControlParams_Scaling_PosGainVelKi");
            } }
        
        /// <summary>
        /// Get DrawWatchWnd_OutputNumAndName string from resource file
        /// </summary>
        public static string DrawWatchWnd_OutputNumAndName { get {
                // No output number is passed in. The caller must combine any number with this
                // text.
                return GetString("DrawWatchWnd_OutputNumAndName");
            } }
        
        /// <summary>
        /// Get DepthTooltip string from resource file
        /// </summary>
        public static string DepthTooltip { get {
                // Tooltip is written with a lowercase t at the end of this key.
                return GetString("DepthTooltip");
            } }
        
        /// <summary>
        /// Get ErrorTitle string from resource file
        /// </summary>
        public static string ErrorTitle { get {
                // A bare key with no underscore, separate from every Error_ key.
                return GetString("ErrorTitle");
            } }
        
        /// <summary>
        /// Get AutoTuneWindow_DwellTimeAtFromPosition string from resource file
        /// </summary>
        public static string AutoTuneWindow_DwellTimeAtFromPosition { get {
                // Same prefix as AutoTuneWindow_MovingToInitialPosition, with a separate entry.
                return GetString("AutoTuneWindow_DwellTimeAtFromPosition");
            } }
        
        /// <summary>
        /// Get SplineBufferView_DisabledText string from resource file
        /// </summary>
        public static string SplineBufferView_DisabledText { get {
                // SplineBufferView_ prefix, shared with SplineBufferView_AllMembers.
                return GetString("SplineBufferView_DisabledText");
            } }
        
        /// <summary>
        /// Get DataLogger string from resource file
        /// </summary>
        public static string DataLogger { get {
                // A bare key that is a prefix of DataLogger_Error_TestConnection. The lookup uses
                // the whole literal, so the two never collide.
                return GetString("DataLogger");
            } }
        
        /// <summary>
        /// Get CBOX_HType_HomeSwitch string from resource file
        /// </summary>
        public static string CBOX_HType_HomeSwitch { get {
                // The upper-case CBOX_ part is kept exactly in the key.
                return GetString("CBOX_HType_HomeSwitch");
            } }
        
        /// <summary>
        /// Get ALS_ViewModel_ControllerParamsNotSuitable string from resource file
        /// </summary>
        public static string ALS_ViewModel_ControllerParamsNotSuitable { get {
                // ALS_ViewModel_ prefix. The full three-part literal is the key.
                return GetString("ALS_ViewModel_ControllerParamsNotSuitable");
            } }
        
        /// <summary>
        /// Get MinimalPosition string from resource file
        /// </summary>
        public static string MinimalPosition { get {
                // Returns text only. No position value is held or checked.
                return GetString("MinimalPosition");
            } }
        
        /// <summary>
        /// Get OutOfBand string from resource file
        /// </summary>
        public static string OutOfBand { get {
                // A bare key, passed as written.
                return GetString("OutOfBand");
            } }
        
        /// <summary>
        /// Get RecordingSetupErrorWithConsiderations string from resource file
        /// </summary>
        public static string RecordingSetupErrorWithConsiderations { get {
                // The long phrase is one literal, and every character takes part in the match.
                return GetString("RecordingSetupErrorWithConsiderations");
            } }
        
        /// <summary>
        /// Get AllFunctionOutArgumentsMustBeAssignedError string from resource file
        /// </summary>
        public static string AllFunctionOutArgumentsMustBeAssignedError { get {
                // A single joined key with the Error word at the end.
                return GetString("AllFunctionOutArgumentsMustBeAssignedError");
            } }
        
        /// <summary>
        /// Get EventControl_Toggle string from resource file
        /// </summary>
        public static string EventControl_Toggle { get {
                // EventControl_ prefix, shared with EventControl_InfoText2, EventControl_LockSrc
                // and EventControl_SnapshotToolNote.
                return GetString("EventControl_Toggle");
            } }
        
        /// <summary>
        /// Get HardCodedBlocksHelpTexts_SubsystemBlockTooltip string from resource file
        /// </summary>
        public static string HardCodedBlocksHelpTexts_SubsystemBlockTooltip { get {
                // Shares HardCodedBlocksHelpTexts_ with the FunctionsBlockTooltip key. Each
                // fetches its own entry.
                return GetString("HardCodedBlocksHelpTexts_SubsystemBlockTooltip");
            } }
        
        /// <summary>
        /// Get Stall_CantStartCalibration string from resource file
        /// </summary>
        public static string Stall_CantStartCalibration { get {
                // Same Stall_ prefix as Stall_AnalysisFailed, but a different literal.
                return GetString("Stall_CantStartCalibration");
            } }
        
        /// <summary>
        /// Get Tab_FFFilters string from resource file
        /// </summary>
        public static string Tab_FFFilters { get {
                // Tab_ prefix, like Tab_BTuningStrYawTuning and Tab_RxPdoStr.
                return GetString("Tab_FFFilters");
            } }
        
        /// <summary>
        /// Get Tab_BTuningStrYawTuning string from resource file
        /// </summary>
        public static string Tab_BTuningStrYawTuning { get {
                // The name is used as it stands. The key is this exact literal.
                return GetString("Tab_BTuningStrYawTuning");
            } }
        
        /// <summary>
        /// Get SetupView_HaltAfter string from resource file
        /// </summary>
        public static string SetupView_HaltAfter { get {
                // SetupView_ prefix again. HaltAfter alone would be a different key.
                return GetString("SetupView_HaltAfter");
            } }
        
        /// <summary>
        /// Get Error_ValidValueIsNumber string from resource file
        /// </summary>
        public static string Error_ValidValueIsNumber { get {
                // The validity wording lives in the stored text. The getter validates nothing.
                return GetString("Error_ValidValueIsNumber");
            } }
        
        /// <summary>
        /// Get ModelSuggestVM_OptimizingModel string from resource file
        /// </summary>
        public static string ModelSuggestVM_OptimizingModel { get {
                // Same ModelSuggestVM_ prefix as ModelSuggestVM_NoComponentsDefined.
                return GetString("ModelSuggestVM_OptimizingModel");
            } }
        
        /// <summary>
        /// Get AnalogAmplifierFullScale string from resource file
        /// </summary>
        public static string AnalogAmplifierFullScale { get {
                // A bare key with no prefix.
                return GetString("AnalogAmplifierFullScale");
            } }
        
        /// <summary>
        /// Get OpenXmlHandler_FailedToParseValue string from resource file
        /// </summary>
        public static string OpenXmlHandler_FailedToParseValue { get {
                // No failing value is passed in. The getter returns only the fixed entry.
                return GetString("OpenXmlHandler_FailedToParseValue");
            } }
        
        /// <summary>
        /// Get Status_PTPMotionFromTo string from resource file
        /// </summary>
        public static string Status_PTPMotionFromTo { get {
                // The From and To wording is in the key name only. No positions are inserted here.
                return GetString("Status_PTPMotionFromTo");
            } }
        
        /// <summary>
        /// Get AvailableVectors string from resource file
        /// </summary>
        public static string AvailableVectors { get {
                // A bare key, passed unchanged.
                return GetString("AvailableVectors");
            } }
        
        /// <summary>
        /// Get SplineBufferView_AllMembers string from resource file
        /// </summary>
        public static string SplineBufferView_AllMembers { get {
                // Shares the SplineBufferView_ prefix with SplineBufferView_DisabledText.
                return GetString("SplineBufferView_AllMembers");
            } }
        
        /// <summary>
        /// Get EventControl_InfoText2 string from resource file
        /// </summary>
        public static string EventControl_InfoText2 { get {
                // The 2 at the end is part of the key.
                return GetString("EventControl_InfoText2");
            } }
        
        /// <summary>
        /// Get FailedChartLoadingProperties string from resource file
        /// </summary>
        public static string FailedChartLoadingProperties { get {
                // Failed starts this key, unlike the Error_ keys. The literal is taken as written.
                return GetString("FailedChartLoadingProperties");
            } }
        
        /// <summary>
        /// Get FailedSavingParametersFile string from resource file
        /// </summary>
        public static string FailedSavingParametersFile { get {
                // A separate key from FailedSavingChart. Only the tail differs.
                return GetString("FailedSavingParametersFile");
            } }
        
        /// <summary>
        /// Get Operation string from resource file
        /// </summary>
        public static string Operation { get {
                // A one-word key. OperationMode and DCStatuses_OperationMode are separate entries.
                return GetString("Operation");
            } }
        
        /// <summary>
        /// Get MaximalErrorsOpenLoop string from resource file
        /// </summary>
        public static string MaximalErrorsOpenLoop { get {
                // The OpenLoop tail is part of the literal.
                return GetString("MaximalErrorsOpenLoop");
            } }
        
        /// <summary>
        /// Get TrigTypeInfoText_UponChange string from resource file
        /// </summary>
        public static string TrigTypeInfoText_UponChange { get {
                // The TrigTypeInfoText_ prefix is spelled differently from
                // TriggerType_RisingEdge's, so the two are separate keys.
                return GetString("TrigTypeInfoText_UponChange");
            } }
        
        /// <summary>
        /// Get Use string from resource file
        /// </summary>
        public static string Use { get {
                // The shortest of the three Use keys. Filter_Use and PosFilter_Use ask for other
                // entries.
                return GetString("Use");
            } }
        
        /// <summary>
        /// Get MainEncErrToolTip string from resource file
        /// </summary>
        public static string MainEncErrToolTip { get {
                // The abbreviated name is used as it stands, passed as the exact key.
                return GetString("MainEncErrToolTip");
            } }
        
        /// <summary>
        /// Get MultipleFlexibleJointsSystem string from resource file
        /// </summary>
        public static string MultipleFlexibleJointsSystem { get {
                // A single joined phrase used as the key.
                return GetString("MultipleFlexibleJointsSystem");
            } }
        
        /// <summary>
        /// Get IllegalDynamicBoundsRangeError2 string from resource file
        /// </summary>
        public static string IllegalDynamicBoundsRangeError2 { get {
                // The trailing 2 is part of the key text.
                return GetString("IllegalDynamicBoundsRangeError2");
            } }
        
        /// <summary>
        /// Get DCControl_GapOffsetBlocks string from resource file
        /// </summary>
        public static string DCControl_GapOffsetBlocks { get {
                // Same DCControl_ prefix as DCControl_Edit and DCControl_UserTypeChangedTo.
                return GetString("DCControl_GapOffsetBlocks");
            } }
        
        /// <summary>
        /// Get LocalsWatchWindow_NoFunctionScope string from resource file
        /// </summary>
        public static string LocalsWatchWindow_NoFunctionScope { get {
                // Reads no debugger state. It only looks up the text.
                return GetString("LocalsWatchWindow_NoFunctionScope");
            } }
        
        /// <summary>
        /// Get FloatingWindow_UserProgramStatusesTitle string from resource file
        /// </summary>
        public static string FloatingWindow_UserProgramStatusesTitle { get {
                // FloatingWindow_ prefix. The Title suffix is kept in the key.
                return GetString("FloatingWindow_UserProgramStatusesTitle");
            } }
        
        /// <summary>
        /// Get User_PointToPointAndJoggingMotions string from resource file
        /// </summary>
        public static string User_PointToPointAndJoggingMotions { get {
                // User_ prefix followed by the rest of the phrase. The whole literal is passed.
                return GetString("User_PointToPointAndJoggingMotions");
            } }
        
        /// <summary>
        /// Get Error_ZeroDistanceMotion string from resource file
        /// </summary>
        public static string Error_ZeroDistanceMotion { get {
                // A different key from PtpMotionHandler_CantPerformZeroDistance, though both
                // mention zero distance.
                return GetString("Error_ZeroDistanceMotion");
            } }
        
        /// <summary>
        /// Get ConnHandlerList_Disconnected string from resource file
        /// </summary>
        public static string ConnHandlerList_Disconnected { get {
                // Returns fixed text. The getter does not check any connection.
                return GetString("ConnHandlerList_Disconnected");
            } }
        
        /// <summary>
        /// Get FilterCommon_LPF2 string from resource file
        /// </summary>
        public static string FilterCommon_LPF2 { get {
                // Same FilterCommon_ prefix as FilterCommon_LDLG2, with its own key.
                return GetString("FilterCommon_LPF2");
            } }
        
        /// <summary>
        /// Get PropertiesBlockDialogWindow_RootStateMachineDescription string from resource file
        /// </summary>
        public static string PropertiesBlockDialogWindow_RootStateMachineDescription { get {
                // The long tail after the prefix is one part of a single key.
                return GetString("PropertiesBlockDialogWindow_RootStateMachineDescription");
            } }
        
        /// <summary>
        /// Get HallsAdjust_AdjustedMiddleAngle string from resource file
        /// </summary>
        public static string HallsAdjust_AdjustedMiddleAngle { get {
                // Fixed text only. No angle value is held here.
                return GetString("HallsAdjust_AdjustedMiddleAngle");
            } }
        
        /// <summary>
        /// Get ShapingAccDec_AccelerationDecelerationShaping string from resource file
        /// </summary>
        public static string ShapingAccDec_AccelerationDecelerationShaping { get {
                // The ShapingAccDec_ prefix comes before a longer phrase. The whole literal is the
                // key.
                return GetString("ShapingAccDec_AccelerationDecelerationShaping");
            } }
        
        /// <summary>
        /// Get NoChangesDetected string from resource file
        /// </summary>
        public static string NoChangesDetected { get {
                // A bare key passed unchanged.
                return GetString("NoChangesDetected");
            } }
        
        /// <summary>
        /// Get Info_MotorEnabledDisableForCurrentOpenLoop string from resource file
        /// </summary>
        public static string Info_MotorEnabledDisableForCurrentOpenLoop { get {
                // The Info_ prefix is shared with Info_On and Info_FirmwareInfo.
                return GetString("Info_MotorEnabledDisableForCurrentOpenLoop");
            } }
        
        /// <summary>
        /// Get LinearEncoderResolution string from resource file
        /// </summary>
        public static string LinearEncoderResolution { get {
                // Returns only the text. No resolution value is involved.
                return GetString("LinearEncoderResolution");
            } }
        
        /// <summary>
        /// Get Characteristics string from resource file
        /// </summary>
        public static string Characteristics { get {
                // A one-word key.
                return GetString("Characteristics");
            } }
        
        /// <summary>
        /// Get SetupView_AllowAutoMotorOff string from resource file
        /// </summary>
        public static string SetupView_AllowAutoMotorOff { get {
                // SetupView_ prefix, like SetupView_SearchDensity.
                return GetString("SetupView_AllowAutoMotorOff");
            } }
        
        /// <summary>
        /// Get CeilDesc string from resource file
        /// </summary>
        public static string CeilDesc { get {
                // Desc ends this key, matching AcosDesc's form.
                return GetString("CeilDesc");
            } }
        
        /// <summary>
        /// Get UserName string from resource file
        /// </summary>
        public static string UserName { get {
                // Returns fixed text for this key. It does not read any user's name.
                return GetString("UserName");
            } }
        
        /// <summary>
        /// Get FilterFrequency string from resource file
        /// </summary>
        public static string FilterFrequency { get {
                // A bare two-word key.
                return GetString("FilterFrequency");
            } }
        
        /// <summary>
        /// Get StepperMotorNotSupported string from resource file
        /// </summary>
        public static string StepperMotorNotSupported { get {
                // The key is a joined phrase with no prefix.
                return GetString("StepperMotorNotSupported");
            } }
        
        /// <summary>
        /// Get EventControl_LockSrc string from resource file
        /// </summary>
        public static string EventControl_LockSrc { get {
                // EventControl_ prefix. The LockSrc abbreviation is used as it stands in the key.
                return GetString("EventControl_LockSrc");
            } }
        
        /// <summary>
        /// Get ParametersReset_ConfirmCancel string from resource file
        /// </summary>
        public static string ParametersReset_ConfirmCancel { get {
                // The ConfirmCancel tail is part of the key.
                return GetString("ParametersReset_ConfirmCancel");
            } }
        
        /// <summary>
        /// Get OperationMode string from resource file
        /// </summary>
        public static string OperationMode { get {
                // Separate from DCStatuses_OperationMode even though the tails match, because the
                // literals differ.
                return GetString("OperationMode");
            } }
        
        /// <summary>
        /// Get ECAM_Master_InterpolationMethod_Linear string from resource file
        /// </summary>
        public static string ECAM_Master_InterpolationMethod_Linear { get {
                // Three underscores, one key. Every segment must match the resource name.
                return GetString("ECAM_Master_InterpolationMethod_Linear");
            } }
        
        /// <summary>
        /// Get EncodersRangeView_ClearTable string from resource file
        /// </summary>
        public static string EncodersRangeView_ClearTable { get {
                // The EncodersRangeView_ prefix appears only on this key here.
                return GetString("EncodersRangeView_ClearTable");
            } }
        
        /// <summary>
        /// Get MotorTypeDCBrush string from resource file
        /// </summary>
        public static string MotorTypeDCBrush { get {
                // MotorType with no underscore before DCBrush. The key is passed exactly as
                // written.
                return GetString("MotorTypeDCBrush");
            } }
        
        /// <summary>
        /// Get Direction string from resource file
        /// </summary>
        public static string Direction { get {
                // A one-word key.
                return GetString("Direction");
            } }
        
        /// <summary>
        /// Get ExtensionBoard16BitsInputs string from resource file
        /// </summary>
        public static string ExtensionBoard16BitsInputs { get {
                // The 16 is written into the literal, not computed from a bit count.
                return GetString("ExtensionBoard16BitsInputs");
            } }
        
        /// <summary>
        /// Get Error_EmptyOperatorName string from resource file
        /// </summary>
        public static string Error_EmptyOperatorName { get {
                // Same shape as Error_EmptyMachineName, with a different key.
                return GetString("Error_EmptyOperatorName");
            } }
        
        /// <summary>
        /// Get SnapshotNameReservedError string from resource file
        /// </summary>
        public static string SnapshotNameReservedError { get {
                // The Error word is at the end of this key.
                return GetString("SnapshotNameReservedError");
            } }
        
        /// <summary>
        /// Get Status_NoGolden_Long string from resource file
        /// </summary>
        public static string Status_NoGolden_Long { get {
                // The _Long suffix is part of the key.
                return GetString("Status_NoGolden_Long");
            } }
        
        /// <summary>
        /// Get Perform string from resource file
        /// </summary>
        public static string Perform { get {
                // A one-word key with no prefix.
                return GetString("Perform");
            } }
        
        /// <summary>
        /// Get ToolTip_ControlLoop string from resource file
        /// </summary>
        public static string ToolTip_ControlLoop { get {
                // ToolTip_ with a capital T.
                return GetString("ToolTip_ControlLoop");
            } }
        
        /// <summary>
        /// Get Seg_3dArc_CenterInvalid string from resource file
        /// </summary>
        public static string Seg_3dArc_CenterInvalid { get {
                // The segment after Seg_ starts with a digit, and it is sent exactly as written.
                return GetString("Seg_3dArc_CenterInvalid");
            } }
        
        /// <summary>
        /// Get EventControl_SnapshotToolNote string from resource file
        /// </summary>
        public static string EventControl_SnapshotToolNote { get {
                // EventControl_ prefix. The full literal is looked up.
                return GetString("EventControl_SnapshotToolNote");
            } }
        
        /// <summary>
        /// Get Status_ExecutingRepetition1 string from resource file
        /// </summary>
        public static string Status_ExecutingRepetition1 { get {
                // The trailing 1 is fixed in the key. No repetition count is passed in.
                return GetString("Status_ExecutingRepetition1");
            } }
        
        /// <summary>
        /// Get DOutMode_DynamicBrakeActivated string from resource file
        /// </summary>
        public static string DOutMode_DynamicBrakeActivated { get {
                // DOutMode_ prefix, which differs from DInMode_ by one letter. Each is a different
                // key.
                return GetString("DOutMode_DynamicBrakeActivated");
            } }
        
        /// <summary>
        /// Get HardCodedBlocksHelpTexts_FunctionsBlockTooltip string from resource file
        /// </summary>
        public static string HardCodedBlocksHelpTexts_FunctionsBlockTooltip { get {
                // Same HardCodedBlocksHelpTexts_ prefix as the SubsystemBlockTooltip key.
                return GetString("HardCodedBlocksHelpTexts_FunctionsBlockTooltip");
            } }
        
        /// <summary>
        /// Get GraphicViewerControl_RecordedDataMissingParams string from resource file
        /// </summary>
        public static string GraphicViewerControl_RecordedDataMissingParams { get {
                // The GraphicViewerControl_ prefix appears only here among the keys shown.
                return GetString("GraphicViewerControl_RecordedDataMissingParams");
            } }
        
        /// <summary>
        /// Get Tab_RxPdoStr string from resource file
        /// </summary>
        public static string Tab_RxPdoStr { get {
                // Tab_ prefix. Str is part of the key as written.
                return GetString("Tab_RxPdoStr");
            } }
        
        /// <summary>
        /// Get OldIOs string from resource file
        /// </summary>
        public static string OldIOs { get {
                // A bare key with mixed case, passed unchanged.
                return GetString("OldIOs");
            } }
        
        /// <summary>
        /// Get Error_EmptyMachineName string from resource file
        /// </summary>
        public static string Error_EmptyMachineName { get {
                // The Machine counterpart of Error_EmptyOperatorName. Only the middle word
                // differs.
                return GetString("Error_EmptyMachineName");
            } }
        
        /// <summary>
        /// Get DownloadFPGA string from resource file
        /// </summary>
        public static string DownloadFPGA { get {
                // A bare key. The getter downloads nothing and only returns text.
                return GetString("DownloadFPGA");
            } }
        
        /// <summary>
        /// Get PosFilter_Use string from resource file
        /// </summary>
        public static string PosFilter_Use { get {
                // PosFilter_Use is separate from Filter_Use and Use.
                return GetString("PosFilter_Use");
            } }
        
        /// <summary>
        /// Get Status_OldFPGA_Short string from resource file
        /// </summary>
        public static string Status_OldFPGA_Short { get {
                // The _Short suffix is part of this key, as _Long is for Status_NoGolden_Long.
                return GetString("Status_OldFPGA_Short");
            } }
        
        /// <summary>
        /// Get Statuses_Statusword string from resource file
        /// </summary>
        public static string Statuses_Statusword { get {
                // Statuses_ with an s. Other Status_ keys use a different prefix.
                return GetString("Statuses_Statusword");
            } }
        
        /// <summary>
        /// Get Seg_RelAbs_ChangeToMode string from resource file
        /// </summary>
        public static string Seg_RelAbs_ChangeToMode { get {
                // RelAbs is written as it stands. The key is sent whole.
                return GetString("Seg_RelAbs_ChangeToMode");
            } }
        
        /// <summary>
        /// Get ConvertG_ToXML_G92NotSupported string from resource file
        /// </summary>
        public static string ConvertG_ToXML_G92NotSupported { get {
                // ConvertG_ differs from ConvertFromG_, so these are separate keys. G92 is part of
                // the literal.
                return GetString("ConvertG_ToXML_G92NotSupported");
            } }
        
        /// <summary>
        /// Get PtpMotionHandler_CantPerformZeroDistance string from resource file
        /// </summary>
        public static string PtpMotionHandler_CantPerformZeroDistance { get {
                // Differs from Error_ZeroDistanceMotion. Each getter fetches its own entry.
                return GetString("PtpMotionHandler_CantPerformZeroDistance");
            } }
        
        /// <summary>
        /// Get OnMotor string from resource file
        /// </summary>
        public static string OnMotor { get {
                // A short bare key, passed unchanged.
                return GetString("OnMotor");
            } }
        
        /// <summary>
        /// Get CANCode string from resource file
        /// </summary>
        public static string CANCode { get {
                // Upper-case CAN is kept in the key.
                return GetString("CANCode");
            } }
        
        /// <summary>
        /// Get Error_UnexpectedPIDtoPIVConversion string from resource file
        /// </summary>
        public static string Error_UnexpectedPIDtoPIVConversion { get {
                // The name is used as it stands. The PID and PIV parts are passed exactly as
                // written.
                return GetString("Error_UnexpectedPIDtoPIVConversion");
            } }
        
        /// <summary>
        /// Get Info_FirmwareInfo string from resource file
        /// </summary>
        public static string Info_FirmwareInfo { get {
                // Info_ prefix, shared with Info_On.
                return GetString("Info_FirmwareInfo");
            } }
        
        /// <summary>
        /// Get RefreshAllTip2 string from resource file
        /// </summary>
        public static string RefreshAllTip2 { get {
                // The trailing 2 belongs to the key.
                return GetString("RefreshAllTip2");
            } }
        
        /// <summary>
        /// Get PropertiesBlockDialogWindow_FinalGapTooltip string from resource file
        /// </summary>
        public static string PropertiesBlockDialogWindow_FinalGapTooltip { get {
                // The FinalGapTooltip tail ends with a lowercase-t Tooltip, as written.
                return GetString("PropertiesBlockDialogWindow_FinalGapTooltip");
            } }
        
        /// <summary>
        /// Get MaximalAllowedMotorCurrent string from resource file
        /// </summary>
        public static string MaximalAllowedMotorCurrent { get {
                // Returns text only. No current limit is held here.
                return GetString("MaximalAllowedMotorCurrent");
            } }
        
        /// <summary>
        /// Get ContextMenuHandler_AddResonance string from resource file
        /// </summary>
        public static string ContextMenuHandler_AddResonance { get {
                // Same ContextMenuHandler_ prefix as the other context menu keys.
                return GetString("ContextMenuHandler_AddResonance");
            } }
        
        /// <summary>
        /// Get DInMode_HallA string from resource file
        /// </summary>
        public static string DInMode_HallA { get {
                // DInMode_ prefix. HallA is part of the literal.
                return GetString("DInMode_HallA");
            } }
        
        /// <summary>
        /// Get MaxVBus string from resource file
        /// </summary>
        public static string MaxVBus { get {
                // A bare key with mixed case.
                return GetString("MaxVBus");
            } }
        
        /// <summary>
        /// Get AxisMap_AxisF string from resource file
        /// </summary>
        public static string AxisMap_AxisF { get {
                // The final F is part of this key. No axis letter is passed in.
                return GetString("AxisMap_AxisF");
            } }
        
        /// <summary>
        /// Get EndOfMotionsNeedsEndSpeedZero string from resource file
        /// </summary>
        public static string EndOfMotionsNeedsEndSpeedZero { get {
                // A single joined phrase used as the key.
                return GetString("EndOfMotionsNeedsEndSpeedZero");
            } }
        
        /// <summary>
        /// Get StartPosition string from resource file
        /// </summary>
        public static string StartPosition { get {
                // A bare two-word key. The getter holds no position.
                return GetString("StartPosition");
            } }
        
        /// <summary>
        /// Get CurrentOpenLoop_MaxVelErrorToolTip string from resource file
        /// </summary>
        public static string CurrentOpenLoop_MaxVelErrorToolTip { get {
                // The CurrentOpenLoop_ prefix is shared with CurrentOpenLoop_Degrees.
                return GetString("CurrentOpenLoop_MaxVelErrorToolTip");
            } }
        
        /// <summary>
        /// Get AxisSetup_AccelDecel string from resource file
        /// </summary>
        public static string AxisSetup_AccelDecel { get {
                // AxisSetup_ prefix followed by AccelDecel as written.
                return GetString("AxisSetup_AccelDecel");
            } }
        
        /// <summary>
        /// Get AboutThisMode_HallsOnly string from resource file
        /// </summary>
        public static string AboutThisMode_HallsOnly { get {
                // Shares the AboutThisMode_ prefix with two other getters in this class.
                return GetString("AboutThisMode_HallsOnly");
            } }
        
        /// <summary>
        /// Get ManageArrays_Info_UploadCompleted string from resource file
        /// </summary>
        public static string ManageArrays_Info_UploadCompleted { get {
                // ManageArrays_Info_ prefix. The ManageArrays_Error_ keys are separate entries.
                return GetString("ManageArrays_Info_UploadCompleted");
            } }
        
        /// <summary>
        /// Get EasyDataRecView_CNCdPosRef string from resource file
        /// </summary>
        public static string EasyDataRecView_CNCdPosRef { get {
                // The name is used as it stands. The lowercase d inside the key is passed
                // unchanged.
                return GetString("EasyDataRecView_CNCdPosRef");
            } }
        
        /// <summary>
        /// Get PtpMotionView_AxisToTestComboTT string from resource file
        /// </summary>
        public static string PtpMotionView_AxisToTestComboTT { get {
                // Same tail as ConstVelView_AxisToTestComboTT under the PtpMotionView_ prefix. The
                // keys differ.
                return GetString("PtpMotionView_AxisToTestComboTT");
            } }
        
        /// <summary>
        /// Get ZeroIndexNotAllowedError string from resource file
        /// </summary>
        public static string ZeroIndexNotAllowedError { get {
                // The Error word comes last. The key is the full literal.
                return GetString("ZeroIndexNotAllowedError");
            } }
        
        /// <summary>
        /// Get State_Active string from resource file
        /// </summary>
        public static string State_Active { get {
                // State_ prefix. The Active tail alone is not the key.
                return GetString("State_Active");
            } }
        
        /// <summary>
        /// Get FilterContentFactor string from resource file
        /// </summary>
        public static string FilterContentFactor { get {
                // A bare joined key.
                return GetString("FilterContentFactor");
            } }
        
        /// <summary>
        /// Get AlgName_TorqueCompensation string from resource file
        /// </summary>
        public static string AlgName_TorqueCompensation { get {
                // AlgName_ prefix, like AlgName_StaticBrake.
                return GetString("AlgName_TorqueCompensation");
            } }
        
        /// <summary>
        /// Get IDEStatuses_Stacks string from resource file
        /// </summary>
        public static string IDEStatuses_Stacks { get {
                // IDEStatuses_ in upper case is a different prefix from IdeControl_.
                return GetString("IDEStatuses_Stacks");
            } }
        
        /// <summary>
        /// Get MacParametersNotDownloaded string from resource file
        /// </summary>
        public static string MacParametersNotDownloaded { get {
                // The Mac prefix has no underscore. The literal is looked up as written.
                return GetString("MacParametersNotDownloaded");
            } }
        
        /// <summary>
        /// Get PanelConfig_SpecialOverlapTooltip string from resource file
        /// </summary>
        public static string PanelConfig_SpecialOverlapTooltip { get {
                // PanelConfig_ prefix, shared with PanelConfig_MaskEncoderErrors.
                return GetString("PanelConfig_SpecialOverlapTooltip");
            } }
        
        /// <summary>
        /// Get AutoPhasing_AboutLearn string from resource file
        /// </summary>
        public static string AutoPhasing_AboutLearn { get {
                // The AutoPhasing_ prefix appears only here among the keys shown.
                return GetString("AutoPhasing_AboutLearn");
            } }
        
        /// <summary>
        /// Get RunView_ApplyControlParameters string from resource file
        /// </summary>
        public static string RunView_ApplyControlParameters { get {
                // Returns only text. It applies no parameters itself.
                return GetString("RunView_ApplyControlParameters");
            } }
        
        /// <summary>
        /// Get Configuration_VelocityTH string from resource file
        /// </summary>
        public static string Configuration_VelocityTH { get {
                // The TH tail is part of the key as written.
                return GetString("Configuration_VelocityTH");
            } }
        
        /// <summary>
        /// Get DesignIdentHelper_AccelerationPlantToolTip string from resource file
        /// </summary>
        public static string DesignIdentHelper_AccelerationPlantToolTip { get {
                // The ToolTip suffix is kept in this key.
                return GetString("DesignIdentHelper_AccelerationPlantToolTip");
            } }
        
        /// <summary>
        /// Get TimeResponsePrefV_LoadFactoryDefaults string from resource file
        /// </summary>
        public static string TimeResponsePrefV_LoadFactoryDefaults { get {
                // Same TimeResponsePrefV_ prefix as three other getters in this class.
                return GetString("TimeResponsePrefV_LoadFactoryDefaults");
            } }
        
        /// <summary>
        /// Get MainEncoder string from resource file
        /// </summary>
        public static string MainEncoder { get {
                // A bare key. It differs from MainEncErrToolTip and LinearEncoderResolution.
                return GetString("MainEncoder");
            } }
        
        /// <summary>
        /// Get PanelWindow_Axis string from resource file
        /// </summary>
        public static string PanelWindow_Axis { get {
                // PanelWindow_ differs from PanelConfig_, so these are separate keys.
                return GetString("PanelWindow_Axis");
            } }
        
        /// <summary>
        /// Get Status_TableEmpty string from resource file
        /// </summary>
        public static string Status_TableEmpty { get {
                // Status_ prefix, singular, unlike Statuses_Statusword.
                return GetString("Status_TableEmpty");
            } }
        
        /// <summary>
        /// Get TimeResponsePrefV_PWMResolution string from resource file
        /// </summary>
        public static string TimeResponsePrefV_PWMResolution { get {
                // PWM is upper case in the key as written.
                return GetString("TimeResponsePrefV_PWMResolution");
            } }
        
        /// <summary>
        /// Get ContextMenuHandler_ShowThisChartOnly string from resource file
        /// </summary>
        public static string ContextMenuHandler_ShowThisChartOnly { get {
                // Same ContextMenuHandler_ prefix as ContextMenuHandler_Properties.
                return GetString("ContextMenuHandler_ShowThisChartOnly");
            } }
        
        /// <summary>
        /// Get TimeResponsePrefV_ForSquareWaveCommand string from resource file
        /// </summary>
        public static string TimeResponsePrefV_ForSquareWaveCommand { get {
                // The last of the four TimeResponsePrefV_ keys here, each with its own tail.
                return GetString("TimeResponsePrefV_ForSquareWaveCommand");
            } }
        
        /// <summary>
        /// Get DCCtoC_Block_UnknownCodeType string from resource file
        /// </summary>
        public static string DCCtoC_Block_UnknownCodeType { get {
                // The name is used as it stands. The key is this exact literal.
                return GetString("DCCtoC_Block_UnknownCodeType");
            } }
        
        /// <summary>
        /// Get PanelConfig_MaskEncoderErrors string from resource file
        /// </summary>
        public static string PanelConfig_MaskEncoderErrors { get {
                // Same PanelConfig_ prefix as PanelConfig_SpecialOverlapTooltip.
                return GetString("PanelConfig_MaskEncoderErrors");
            } }
        
        /// <summary>
        /// Get AreInvolvedAxesValid_InvalidTargetPos string from resource file
        /// </summary>
        public static string AreInvolvedAxesValid_InvalidTargetPos { get {
                // The whole AreInvolvedAxesValid_ prefix is part of the key.
                return GetString("AreInvolvedAxesValid_InvalidTargetPos");
            } }
        
        /// <summary>
        /// Get FileTypeNotSupported string from resource file
        /// </summary>
        public static string FileTypeNotSupported { get {
                // A bare key. It checks no file type and only returns text.
                return GetString("FileTypeNotSupported");
            } }
        
        /// <summary>
        /// Get Error_TimeToCheckJitterZero string from resource file
        /// </summary>
        public static string Error_TimeToCheckJitterZero { get {
                // The last getter in the class. Like every other one, it passes its literal to
                // GetString and returns the result unchanged.
                return GetString("Error_TimeToCheckJitterZero");
            } }
    }
}
