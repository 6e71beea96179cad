/*
 * Provides each on-screen text as a read-only static string property of the partial class Local.
 * Each getter passes one fixed literal key to GetString and returns the text that call yields. In
 * every getter the key literal is exactly the property's own name, so callers write
 * Local.Menu_Copy instead of a raw string, and a misspelt name fails to compile. No property
 * stores its result, so every read does a fresh lookup, and the properties may be read in any
 * order, independently of each other.
 */
using System.Resources;

namespace QualaTix
{
    public partial class Local
    {
        /// <summary>
        /// Read-only static accessor. It has only a getter, so callers can read the text but never
        /// assign it, and they need no instance of Local to reach it.
        /// </summary>
        public static string ConfigFeedbackTamagawa_Write
        {
            // Runs on every read. Nothing is kept in a field, so two reads call GetString twice
            // and each returns whatever its own call yields.
            get
            {
                // The literal repeats the property name exactly. Renaming the property alone would
                // leave this lookup on the old key, so the name and the literal must change
                // together.
                return GetString("ConfigFeedbackTamagawa_Write");
            }
        }
        /// <summary>
        /// Key and name match character for character, including the Error_ prefix and the casing;
        /// that match is all that ties this accessor to its entry.
        /// </summary>
        public static string Error_NoAxesReported
        {
            get
            {
                // The value from GetString is returned as it is. This getter adds no trimming,
                // formatting, null check or fallback text of its own.
                return GetString("Error_NoAxesReported");
            }
        }
        /// <summary>
        /// The trailing digit is part of the name and of the key.
        /// </summary>
        public static string Gantry_Info2
        {
            get
            {
                // The key is not built from a number at run time. "Gantry_Info2" is one fixed
                // literal, so there is no way to ask for a neighbouring entry through this
                // accessor.
                return GetString("Gantry_Info2");
            }
        }
        public static string ControllerData_SelectECAMTable
        {
            get
            {
                // The whole underscore-joined literal goes to GetString. The part before the
                // underscore is not split off or used on its own here.
                return GetString("ControllerData_SelectECAMTable");
            }
        }
        public static string RepeatedMotion_StartRunToolTip
        {
            get
            {
                // No culture or language argument is passed. The getter supplies only the key, so
                // which language comes back depends only on GetString.
                return GetString("RepeatedMotion_StartRunToolTip");
            }
        }
        public static string ParamsValid_InvalidMasterDefinitions
        {
            get
            {
                // Same shape as the other accessors: one literal key equal to the property name,
                // with nothing else computed before the call.
                return GetString("ParamsValid_InvalidMasterDefinitions");
            }
        }
        public static string IdentDataTemplates_VelocityCmd
        {
            get
            {
                return GetString("IdentDataTemplates_VelocityCmd");
            }
        }
        /// <summary>
        /// Digits, underscores and letters in this name are used unchanged as the key.
        /// </summary>
        public static string ConvertG_ToXML_M101_108TooManyParameters
        {
            get
            {
                // "M101_108" is plain text inside the key literal. The getter does not expand it
                // into a range or split it into parts.
                return GetString("ConvertG_ToXML_M101_108TooManyParameters");
            }
        }
        public static string EmulRatValToolTip
        {
            get
            {
                // Every accessor returns string directly, so a caller gets the looked-up text with
                // no wrapper object or extra step.
                return GetString("EmulRatValToolTip");
            }
        }
        public static string Tooltip_AnomalyDetectionEnabled
        {
            get
            {
                return GetString("Tooltip_AnomalyDetectionEnabled");
            }
        }
        public static string FposTable_PositionTarget
        {
            get
            {
                // Keys sharing a prefix, such as FposTable_ and FposView_ further down, are still
                // unrelated literals. GetString gets the full key each time.
                return GetString("FposTable_PositionTarget");
            }
        }
        public static string CiIsolatedOutputsTT
        {
            get
            {
                return GetString("CiIsolatedOutputsTT");
            }
        }
        /// <summary>
        /// Seg_1, Seg_5 and Seg_21 are separate accessors with separate literal keys. Nothing loops
        /// over them or derives one from another, so each number reaches GetString only through its
        /// own getter.
        /// </summary>
        public static string Seg_1
        {
            get
            {
                // The key is the literal "Seg_1" in full. A change here affects only this accessor
                // and never Seg_5 or Seg_21.
                return GetString("Seg_1");
            }
        }
        public static string Seg_5
        {
            get
            {
                // Independent of Seg_1 even though the names differ by one character. Editing
                // either literal leaves the other accessor's result unchanged.
                return GetString("Seg_5");
            }
        }
        public static string ActionSetup_Target
        {
            get
            {
                return GetString("ActionSetup_Target");
            }
        }
        public static string AutoPhasing_Degrees
        {
            get
            {
                // The returned text is whatever GetString yields for this key. No unit, symbol or
                // number is appended here.
                return GetString("AutoPhasing_Degrees");
            }
        }
        public static string MotorCurrent
        {
            get
            {
                // A name without a prefix follows the same rule as prefixed ones: the key literal
                // is just the property name.
                return GetString("MotorCurrent");
            }
        }
        public static string PanelConfig_NumberOfPolePairs
        {
            get
            {
                return GetString("PanelConfig_NumberOfPolePairs");
            }
        }
        public static string GetExcitationTableData_ErrorLine
        {
            get
            {
                // Not a method despite the "Get" in its name. It is a property getter taking no
                // arguments, so it cannot be told which line or value to mention.
                return GetString("GetExcitationTableData_ErrorLine");
            }
        }
        public static string FilterName_LDLG2
        {
            get
            {
                // Letters and digits in this key are passed exactly as written. The getter does no
                // lookup of its own in any filter list.
                return GetString("FilterName_LDLG2");
            }
        }
        public static string CNC_WaitUntilDescription
        {
            get
            {
                return GetString("CNC_WaitUntilDescription");
            }
        }
        public static string Header_HoldTime
        {
            get
            {
                // The "Header_" part is only key text. This getter does not mark the result as a
                // header or change its case.
                return GetString("Header_HoldTime");
            }
        }
        public static string Spline_InvalidTableIndex
        {
            get
            {
                return GetString("Spline_InvalidTableIndex");
            }
        }
        public static string DisconnectTT
        {
            get
            {
                // Reads no state and takes no input, so for a given key the only thing that can
                // change the result is what GetString returns at the time of the read.
                return GetString("DisconnectTT");
            }
        }
        /// <summary>
        /// This two-part name is the key unchanged. The getter maps or expands no abbreviation
        /// before the lookup.
        /// </summary>
        public static string M_PTP
        {
            get
            {
                // Passes "M_PTP" with its casing as written; an all-uppercase key is treated no
                // differently from a mixed-case one here.
                return GetString("M_PTP");
            }
        }
        public static string Menu_Copy
        {
            get
            {
                // Returned text goes straight to the caller. Any accelerator marks or spacing
                // present in the entry stay as they are, since nothing is stripped here.
                return GetString("Menu_Copy");
            }
        }
        public static string DesignMain_LinkNameAlreadyExist
        {
            get
            {
                return GetString("DesignMain_LinkNameAlreadyExist");
            }
        }
        public static string ESIMismatchDetails
        {
            get
            {
                // Any placeholders the text may hold are not filled here. The getter takes no
                // arguments to insert.
                return GetString("ESIMismatchDetails");
            }
        }
        public static string TargetReached
        {
            get
            {
                return GetString("TargetReached");
            }
        }
        public static string ClosedLoopVel
        {
            get
            {
                // Abbreviated name used as the key as it stands. There is no alias table here that
                // could send it to another entry.
                return GetString("ClosedLoopVel");
            }
        }
        public static string Tab_EasyDataRecording
        {
            get
            {
                return GetString("Tab_EasyDataRecording");
            }
        }
        public static string ParametersUpload_SelectValidFile
        {
            get
            {
                // Each read calls GetString again. A caller that keeps the returned string holds
                // the text from that moment and sees no later change until it reads the property
                // again.
                return GetString("ParametersUpload_SelectValidFile");
            }
        }
        public static string ModeSwitching_AndFirstToHappen
        {
            get
            {
                return GetString("ModeSwitching_AndFirstToHappen");
            }
        }
        public static string DisplayFactorZero
        {
            get
            {
                // No check on the value is made here. The key is requested and the result
                // returned, whatever it holds.
                return GetString("DisplayFactorZero");
            }
        }
        public static string AutoTuneWindow_QualityMid
        {
            get
            {
                // The suffix after the last underscore belongs to the key literal. The getter does
                // not pick between levels, so every level has its own accessor.
                return GetString("AutoTuneWindow_QualityMid");
            }
        }
        public static string Error_MaxAccelerationRange
        {
            get
            {
                return GetString("Error_MaxAccelerationRange");
            }
        }
        public static string StatusDisplayDisabled
        {
            get
            {
                // Properties are static, so reading one never creates or touches an instance of
                // Local.
                return GetString("StatusDisplayDisabled");
            }
        }
        public static string FloatingCharter_TakeSettings
        {
            get
            {
                return GetString("FloatingCharter_TakeSettings");
            }
        }
        public static string HomingFlexible_ModeHardStop
        {
            get
            {
                // Mode-related text comes from a key, not from an enum value. Nothing here
                // converts a mode setting into the key.
                return GetString("HomingFlexible_ModeHardStop");
            }
        }
        public static string GetMotionsEndedState_ConFltError
        {
            get
            {
                return GetString("GetMotionsEndedState_ConFltError");
            }
        }
        public static string LoadedParameters
        {
            get
            {
                // The same no-argument pattern, so the text cannot vary with any count or file
                // name at this point.
                return GetString("LoadedParameters");
            }
        }
        public static string XAxisVector
        {
            get
            {
                // Key casing follows the property exactly, including the capital X, so
                // "XAxisVector" and a differently cased key would be two separate lookups.
                return GetString("XAxisVector");
            }
        }
        public static string PeakMaximumTime
        {
            get
            {
                return GetString("PeakMaximumTime");
            }
        }
        public static string ApplyVelCommand
        {
            get
            {
                // The result is not stored anywhere, so repeated reads of ApplyVelCommand pay for
                // a lookup each time.
                return GetString("ApplyVelCommand");
            }
        }
        public static string FwIdentityView_CurrentFullScale
        {
            get
            {
                return GetString("FwIdentityView_CurrentFullScale");
            }
        }
        public static string Ascending
        {
            get
            {
                // A single-word key. Short or generic names get no special handling and go through
                // the same GetString call as long, prefixed ones.
                return GetString("Ascending");
            }
        }
        public static string CurrentSaturation
        {
            get
            {
                return GetString("CurrentSaturation");
            }
        }
        public static string CountsPerRev
        {
            get
            {
                // Only the literal key is sent. No unit value or conversion factor takes part in
                // this getter.
                return GetString("CountsPerRev");
            }
        }
        public static string ManageFPGA_Error_UnsupportedFileType
        {
            get
            {
                // Passes the full three-part name as one key. The two underscores are ordinary
                // characters in the literal.
                return GetString("ManageFPGA_Error_UnsupportedFileType");
            }
        }
        public static string IOsFunctionalities
        {
            get
            {
                return GetString("IOsFunctionalities");
            }
        }
        public static string Error_InvalidParametersAtSteps
        {
            get
            {
                // Unlike other texts in the document, this one has no argument for step numbers,
                // since the getter takes none.
                return GetString("Error_InvalidParametersAtSteps");
            }
        }
        public static string Suggest
        {
            get
            {
                // Single-word key looked up like the rest. Where it appears and what the caller
                // does with it are decided outside this getter.
                return GetString("Suggest");
            }
        }
        /// <summary>
        /// Distinct from TriggerDataV_ReadFromController. The prefix makes a separate key, so the
        /// two accessors can return different texts and editing one entry never affects the other.
        /// </summary>
        public static string ReadFromController
        {
            get
            {
                return GetString("ReadFromController");
            }
        }
        public static string DualPlantToolTip
        {
            get
            {
                return GetString("DualPlantToolTip");
            }
        }
        public static string UPConfigView_ProgSnapVal6
        {
            get
            {
                // The digit 6 is the last character of the key literal. No index arithmetic
                // happens, so the text for each number needs its own accessor.
                return GetString("UPConfigView_ProgSnapVal6");
            }
        }
        public static string RemoteFPGA_FailedValidatingVersion
        {
            get
            {
                // Error texts go through the same path as labels. The getter does not log, throw
                // or otherwise react to the failure its name describes.
                return GetString("RemoteFPGA_FailedValidatingVersion");
            }
        }
        /// <summary>
        /// Third of the Seg_ number keys. Like Seg_1 and Seg_5 it stands alone, and its number is
        /// just text in the key.
        /// </summary>
        public static string Seg_21
        {
            get
            {
                return GetString("Seg_21");
            }
        }
        public static string DiagramSettingsWindow_SaveAndClose
        {
            get
            {
                // The key has two parts split by one underscore, sent unchanged. The result is
                // whatever text GetString finds under that whole string.
                return GetString("DiagramSettingsWindow_SaveAndClose");
            }
        }
        public static string AutoTuneInitialVariance
        {
            get
            {
                return GetString("AutoTuneInitialVariance");
            }
        }
        public static string OvervoltageToolTip
        {
            get
            {
                // Returns only the looked-up text. It does not read any voltage value or show the
                // text itself.
                return GetString("OvervoltageToolTip");
            }
        }
        public static string MotorLearn_Mode
        {
            get
            {
                return GetString("MotorLearn_Mode");
            }
        }
        public static string Error_UnknownTestType
        {
            get
            {
                // Static read with no side effects in this getter. It does not throw on its own,
                // and any failure can only come from the GetString call.
                return GetString("Error_UnknownTestType");
            }
        }
        public static string ConvertG_ToXML_FirstLineMustBeG0_XYF
        {
            get
            {
                // The long name with several underscores is one key literal, copied exactly from
                // the property name.
                return GetString("ConvertG_ToXML_FirstLineMustBeG0_XYF");
            }
        }
        public static string HelpFrame_NotAvailable
        {
            get
            {
                return GetString("HelpFrame_NotAvailable");
            }
        }
        public static string CiDiscreteInputsTT
        {
            get
            {
                return GetString("CiDiscreteInputsTT");
            }
        }
        public static string TriggerDataV_ReadFromController
        {
            get
            {
                // Shares its ending with ReadFromController but is its own key, as the prefix
                // makes the literal different.
                return GetString("TriggerDataV_ReadFromController");
            }
        }
        public static string Error_AtLeastOneJitterAxis
        {
            get
            {
                return GetString("Error_AtLeastOneJitterAxis");
            }
        }
        public static string IdentSetup_MaxSpeed
        {
            get
            {
                // A new accessor in this file must keep this shape: a static string property whose
                // getter returns GetString with a literal equal to its name.
                return GetString("IdentSetup_MaxSpeed");
            }
        }
        public static string GantryOnToolTip
        {
            get
            {
                return GetString("GantryOnToolTip");
            }
        }
        public static string CreateProjectItem_CreateTemplateFiles
        {
            get
            {
                // The literal holds no path or file name. It is only the lookup key, and any file
                // naming happens elsewhere.
                return GetString("CreateProjectItem_CreateTemplateFiles");
            }
        }
        public static string FailedProcessingFile
        {
            get
            {
                return GetString("FailedProcessingFile");
            }
        }
        public static string Tab_CommandSource
        {
            get
            {
                // Tab label keys carry the "Tab_" prefix as plain text. The getter does not create
                // or select any tab.
                return GetString("Tab_CommandSource");
            }
        }
        public static string MotorTypeStepperClosedLoop
        {
            get
            {
                return GetString("MotorTypeStepperClosedLoop");
            }
        }
        public static string EventControl_LockSrc_2
        {
            get
            {
                // The "_2" ending is key text. The getter does not take a source number, so each
                // numbered source needs its own accessor.
                return GetString("EventControl_LockSrc_2");
            }
        }
        public static string ProjectFileHandler_FileMissing
        {
            get
            {
                return GetString("ProjectFileHandler_FileMissing");
            }
        }
        public static string PanelConfig_NavigateToFeedbackEvent
        {
            get
            {
                // The key names navigation, but the getter only returns text. It does not navigate
                // or raise an event.
                return GetString("PanelConfig_NavigateToFeedbackEvent");
            }
        }
        public static string ParametersSummary_SummaryFormat
        {
            get
            {
                // Any placeholders the looked-up text may hold are left untouched, since no
                // string.Format is applied. A caller that needs values inserted must format the
                // returned string itself.
                return GetString("ParametersSummary_SummaryFormat");
            }
        }
        public static string ContextMenuHandler_ZoomXY
        {
            get
            {
                return GetString("ContextMenuHandler_ZoomXY");
            }
        }
        public static string SettlingTime
        {
            get
            {
                return GetString("SettlingTime");
            }
        }
        public static string AboutThisMode_HallEffect
        {
            get
            {
                // Explanatory texts, however long, come back in one call. The getter does not
                // split them into lines or pages.
                return GetString("AboutThisMode_HallEffect");
            }
        }
        public static string SetDefaults
        {
            get
            {
                // Returning the text has no effect on any defaults. The name describes the text's
                // use, not an action taken here.
                return GetString("SetDefaults");
            }
        }
        public static string AmplifierTypeTT
        {
            get
            {
                return GetString("AmplifierTypeTT");
            }
        }
        public static string AutoPhasing_AbsoluteEncAtZero
        {
            get
            {
                return GetString("AutoPhasing_AbsoluteEncAtZero");
            }
        }
        public static string NoEffectAbsEncoder
        {
            get
            {
                // The abbreviation in the name is kept as the key. The getter does not expand or
                // reword it.
                return GetString("NoEffectAbsEncoder");
            }
        }
        public static string Config_OperationMode_RemoteAmplifier
        {
            get
            {
                return GetString("Config_OperationMode_RemoteAmplifier");
            }
        }
        public static string ConstVelView_WaitTimeBetweenRepetitionsTextBoxTT
        {
            get
            {
                // A long compound name is still one literal key. Its length changes nothing about
                // how it is looked up.
                return GetString("ConstVelView_WaitTimeBetweenRepetitionsTextBoxTT");
            }
        }
        public static string FailedRunningSyvaZoServer
        {
            get
            {
                // Reading this property only returns text. It does not start or check any server.
                return GetString("FailedRunningSyvaZoServer");
            }
        }
        public static string Error_FailedResultsHandling
        {
            get
            {
                return GetString("Error_FailedResultsHandling");
            }
        }
        public static string ConstSpeed_UPMVelOnToolTip
        {
            get
            {
                return GetString("ConstSpeed_UPMVelOnToolTip");
            }
        }
        public static string DefaultAutoConnectSettings
        {
            get
            {
                // Because nothing is cached, a read after GetString's language changes returns the
                // new language's text, as long as GetString follows that change.
                return GetString("DefaultAutoConnectSettings");
            }
        }
        public static string ApplyOnAllVector
        {
            get
            {
                return GetString("ApplyOnAllVector");
            }
        }
        public static string RefreshAll
        {
            get
            {
                // A different key from Refresh further down. The two accessors are not linked, so
                // their texts can differ freely.
                return GetString("RefreshAll");
            }
        }
        public static string ParameterInputFieldsSupportDesc
        {
            get
            {
                return GetString("ParameterInputFieldsSupportDesc");
            }
        }
        public static string ParameterRange
        {
            get
            {
                return GetString("ParameterRange");
            }
        }
        public static string CBOX_HSearchDir_RevCCW
        {
            get
            {
                // The capitalised "CBOX_" part and the direction suffix stay in the key exactly as
                // typed.
                return GetString("CBOX_HSearchDir_RevCCW");
            }
        }
        public static string ALS_BasicView_SearchIntensityTooltip
        {
            get
            {
                return GetString("ALS_BasicView_SearchIntensityTooltip");
            }
        }
        public static string Seg_CornerParams_AxisAccelInvalid
        {
            get
            {
                // Validation messages are only fetched here. The getter does not check any corner
                // parameters.
                return GetString("Seg_CornerParams_AxisAccelInvalid");
            }
        }
        public static string NoLimitations
        {
            get
            {
                return GetString("NoLimitations");
            }
        }
        public static string Error_InvalidShortcut
        {
            get
            {
                // Has no argument for the shortcut that failed, so it cannot name it in the text.
                return GetString("Error_InvalidShortcut");
            }
        }
        public static string ECAMTableHandling
        {
            get
            {
                return GetString("ECAMTableHandling");
            }
        }
        public static string ECFPGADownloadNotSupported
        {
            get
            {
                return GetString("ECFPGADownloadNotSupported");
            }
        }
        public static string Error_UnsupportedAxes
        {
            get
            {
                return GetString("Error_UnsupportedAxes");
            }
        }
        public static string IdentificationOutputDirectory
        {
            get
            {
                return GetString("IdentificationOutputDirectory");
            }
        }
        public static string PleaseEnterPassword
        {
            get
            {
                // The returned text is a prompt only. The getter neither reads nor compares any
                // password.
                return GetString("PleaseEnterPassword");
            }
        }
        public static string DirectCommandTT
        {
            get
            {
                return GetString("DirectCommandTT");
            }
        }
        public static string ModelType
        {
            get
            {
                return GetString("ModelType");
            }
        }
        public static string Statuses_DriveSMReset
        {
            get
            {
                // The "Statuses_" prefix is shared with Statuses_SecAgo and Statuses_AutoGainIs
                // below, but each is its own fixed literal.
                return GetString("Statuses_DriveSMReset");
            }
        }
        public static string DistReject_UPMDistFilterToolTip
        {
            get
            {
                return GetString("DistReject_UPMDistFilterToolTip");
            }
        }
        public static string FW_CPU1BootMode
        {
            get
            {
                // Digits inside the name, as in "CPU1", are plain key characters, with no number
                // parsing.
                return GetString("FW_CPU1BootMode");
            }
        }
        public static string ArrayAssignmentListErrorPrefix
        {
            get
            {
                return GetString("ArrayAssignmentListErrorPrefix");
            }
        }
        public static string AmpThresholds
        {
            get
            {
                return GetString("AmpThresholds");
            }
        }
        public static string Basic
        {
            get
            {
                // Single-word key handled by the same GetString path as every other accessor.
                return GetString("Basic");
            }
        }
        public static string ConstantVelocityPerformance
        {
            get
            {
                return GetString("ConstantVelocityPerformance");
            }
        }
        public static string Statuses_SecAgo
        {
            get
            {
                // Any time value shown with this text must be supplied by the caller, since the
                // getter takes no count of seconds.
                return GetString("Statuses_SecAgo");
            }
        }
        public static string PanelConfig_DisplayUserUnitsType
        {
            get
            {
                return GetString("PanelConfig_DisplayUserUnitsType");
            }
        }
        public static string Analysis_BitManipulation
        {
            get
            {
                return GetString("Analysis_BitManipulation");
            }
        }
        public static string FastIdent_Recording
        {
            get
            {
                // The returned text is the same whatever any recording state may be, because the
                // getter reads no state.
                return GetString("FastIdent_Recording");
            }
        }
        public static string MustBeBetweenLinearSegments
        {
            get
            {
                return GetString("MustBeBetweenLinearSegments");
            }
        }
        public static string ActiveSet
        {
            get
            {
                return GetString("ActiveSet");
            }
        }
        public static string PropertiesBlockDialogWindow_IdleModeValue
        {
            get
            {
                // Property-dialog keys include both the window name and the field. The full
                // compound literal is the key.
                return GetString("PropertiesBlockDialogWindow_IdleModeValue");
            }
        }
        public static string FloatingSupport_Send
        {
            get
            {
                return GetString("FloatingSupport_Send");
            }
        }
        public static string FloatingTacho_Vs
        {
            get
            {
                return GetString("FloatingTacho_Vs");
            }
        }
        public static string Tools_User_Append
        {
            get
            {
                return GetString("Tools_User_Append");
            }
        }
        public static string Shortcut_ExcludedLetters
        {
            get
            {
                // The text comes back unchanged. The getter does not parse it as a set of letters
                // or apply it to any shortcut.
                return GetString("Shortcut_ExcludedLetters");
            }
        }
        public static string DataRecordingTimeoutError
        {
            get
            {
                return GetString("DataRecordingTimeoutError");
            }
        }
        public static string StartCalibration
        {
            get
            {
                return GetString("StartCalibration");
            }
        }
        public static string PosFilter_Label
        {
            get
            {
                // The "_Label" suffix is part of the key. No label control is touched here.
                return GetString("PosFilter_Label");
            }
        }
        public static string AnalysisBase_OverwriteVector
        {
            get
            {
                return GetString("AnalysisBase_OverwriteVector");
            }
        }
        public static string HallEffectSensorValue
        {
            get
            {
                return GetString("HallEffectSensorValue");
            }
        }
        public static string MUI_UnitsHandler_Tooltip
        {
            get
            {
                // Mixed-case abbreviations stay as the key, unchanged.
                return GetString("MUI_UnitsHandler_Tooltip");
            }
        }
        public static string IdentQuickRunView_AddInjectTT
        {
            get
            {
                return GetString("IdentQuickRunView_AddInjectTT");
            }
        }
        public static string Error_LearnProcessMethod
        {
            get
            {
                return GetString("Error_LearnProcessMethod");
            }
        }
        public static string EndMustBeLessThanOrEqualToNextSpeed
        {
            get
            {
                // The getter compares no speeds. It only fetches the text for this rule by key.
                return GetString("EndMustBeLessThanOrEqualToNextSpeed");
            }
        }
        public static string DisableCommandToolTip1
        {
            get
            {
                // The trailing "1" is part of the key. Any related texts with other numbers would
                // need their own accessors.
                return GetString("DisableCommandToolTip1");
            }
        }
        public static string CiBusVoltageTT
        {
            get
            {
                return GetString("CiBusVoltageTT");
            }
        }
        public static string MotorTemperature
        {
            get
            {
                return GetString("MotorTemperature");
            }
        }
        public static string ModelUseV_AccFFW
        {
            get
            {
                return GetString("ModelUseV_AccFFW");
            }
        }
        public static string Status_DownloadingGlobalParams
        {
            get
            {
                // Status texts are fetched each time they are read. The getter keeps no record
                // that a download is in progress.
                return GetString("Status_DownloadingGlobalParams");
            }
        }
        public static string ForceTuning_Integral
        {
            get
            {
                return GetString("ForceTuning_Integral");
            }
        }
        public static string PanelConfig_EncoderResolution
        {
            get
            {
                return GetString("PanelConfig_EncoderResolution");
            }
        }
        public static string Note_StatusesDisabled
        {
            get
            {
                // The "Note_" prefix is kept inside the key literal. It does not change how the
                // lookup is made.
                return GetString("Note_StatusesDisabled");
            }
        }
        public static string SuggestDampingWindow_Title
        {
            get
            {
                return GetString("SuggestDampingWindow_Title");
            }
        }
        public static string Scope_Disconnected
        {
            get
            {
                return GetString("Scope_Disconnected");
            }
        }
        public static string MotorLearn_StepVoltageToolTip
        {
            get
            {
                // Tooltip-named keys go through GetString the same way as labels. Nothing here
                // attaches the text to a control.
                return GetString("MotorLearn_StepVoltageToolTip");
            }
        }
        public static string ViscousFrictionKf
        {
            get
            {
                return GetString("ViscousFrictionKf");
            }
        }
        public static string ConvertFromG_VectorDecel
        {
            get
            {
                // The literal holds "ConvertFromG", while other keys in this file hold
                // "ConvertG_ToXML". These are different prefixes, and each accessor uses exactly
                // its own.
                return GetString("ConvertFromG_VectorDecel");
            }
        }
        public static string FullBodeVsUsages
        {
            get
            {
                // The "Vs" in the name is key text and is sent unchanged.
                return GetString("FullBodeVsUsages");
            }
        }
        public static string ParametersFileReader_InvalidLine
        {
            get
            {
                // Has no line number or content argument, so the returned text cannot say which
                // line was invalid.
                return GetString("ParametersFileReader_InvalidLine");
            }
        }
        public static string Text_NoLimitActivated
        {
            get
            {
                return GetString("Text_NoLimitActivated");
            }
        }
        public static string COSPlusAndMinus
        {
            get
            {
                // The upper-case run "COS" is part of the key. Casing must match exactly between
                // the name and the literal.
                return GetString("COSPlusAndMinus");
            }
        }
        public static string FastIdentSetupV_PeakCurrentTT
        {
            get
            {
                return GetString("FastIdentSetupV_PeakCurrentTT");
            }
        }
        public static string DCCtoC_Block_UnresolvedInput
        {
            get
            {
                // The "DCCtoC_Block_" prefix is shared with DCCtoC_Block_UnknownPointerType below.
                // The keys still differ after that point, so the texts are separate.
                return GetString("DCCtoC_Block_UnresolvedInput");
            }
        }
        public static string PDUserUnits
        {
            get
            {
                return GetString("PDUserUnits");
            }
        }
        public static string EventControl_StatusesNATT
        {
            get
            {
                return GetString("EventControl_StatusesNATT");
            }
        }
        public static string PointToPoint_StopRepTip
        {
            get
            {
                return GetString("PointToPoint_StopRepTip");
            }
        }
        public static string MuteRangeTT
        {
            get
            {
                // The returned text carries no range values. Any limits a caller shows must be
                // added by that caller.
                return GetString("MuteRangeTT");
            }
        }
        public static string SchedulingMain_ControlFilterSchedulingMode
        {
            get
            {
                return GetString("SchedulingMain_ControlFilterSchedulingMode");
            }
        }
        public static string Header_DistanceToTarget
        {
            get
            {
                return GetString("Header_DistanceToTarget");
            }
        }
        /// <summary>
        /// The lowercase name is used as the key. The literal's casing must match the property's,
        /// since "mH" and "MH" are different strings.
        /// </summary>
        public static string mH
        {
            get
            {
                // The unit text comes back exactly as GetString gives it. No value or space is
                // added before or after it.
                return GetString("mH");
            }
        }
        public static string ConvertG_ToXML_ArcSegmentMissingIJ
        {
            get
            {
                // Reports nothing by itself. It only returns the message text for this key to
                // whichever code detects the condition.
                return GetString("ConvertG_ToXML_ArcSegmentMissingIJ");
            }
        }
        public static string GainApplyTT
        {
            get
            {
                return GetString("GainApplyTT");
            }
        }
        public static string FloatingAux_DualLoopRatio
        {
            get
            {
                return GetString("FloatingAux_DualLoopRatio");
            }
        }
        public static string Info_Checksum
        {
            get
            {
                // Fetches the label only. No checksum is computed or read here.
                return GetString("Info_Checksum");
            }
        }
        public static string Retry
        {
            get
            {
                // Short action words such as Retry and OK go through GetString like everything
                // else. No text is hard-coded here as a fallback.
                return GetString("Retry");
            }
        }
        public static string DCControl_SelectedFwVersionDoesntSupportDrawControl
        {
            get
            {
                // The getter takes no version value, so any version shown with this text must be
                // supplied by the caller.
                return GetString("DCControl_SelectedFwVersionDoesntSupportDrawControl");
            }
        }
        public static string Gearing_MasterModulus
        {
            get
            {
                // Keys are sent whole. "Gearing_" is never stripped, even though other keys share
                // the prefix.
                return GetString("Gearing_MasterModulus");
            }
        }
        public static string AutoTuneWindow_MinimalJitter
        {
            get
            {
                return GetString("AutoTuneWindow_MinimalJitter");
            }
        }
        public static string OscilloscopeVectorBitTT
        {
            get
            {
                // The "TT" suffix is kept as part of the key.
                return GetString("OscilloscopeVectorBitTT");
            }
        }
        public static string HallsAdjust_HallsAdjustmentMotion
        {
            get
            {
                return GetString("HallsAdjust_HallsAdjustmentMotion");
            }
        }
        public static string OfflineAbout_Title
        {
            get
            {
                return GetString("OfflineAbout_Title");
            }
        }
        public static string AxisStatuses_MotorOnUnknownState
        {
            get
            {
                // Returns the same text on every read for a given GetString result. It does not
                // look at any motor state.
                return GetString("AxisStatuses_MotorOnUnknownState");
            }
        }
        public static string TriggerDataV_UseDataFromFile
        {
            get
            {
                return GetString("TriggerDataV_UseDataFromFile");
            }
        }
        public static string PTPMotionStatus
        {
            get
            {
                // The upper-case "PTP" is part of the key as written.
                return GetString("PTPMotionStatus");
            }
        }
        public static string IdentExcitationTable_StartFrequencyTT
        {
            get
            {
                return GetString("IdentExcitationTable_StartFrequencyTT");
            }
        }
        public static string AutoTuneWindow_RequiredFrequencyDomainPerformance
        {
            get
            {
                return GetString("AutoTuneWindow_RequiredFrequencyDomainPerformance");
            }
        }
        public static string SplineTypes_RightSlope
        {
            get
            {
                // Spline keys with a side suffix each have their own accessor. No side argument
                // chooses between them.
                return GetString("SplineTypes_RightSlope");
            }
        }
        public static string UPDataView_DisplayedSnapshotNotLatest
        {
            get
            {
                return GetString("UPDataView_DisplayedSnapshotNotLatest");
            }
        }
        public static string FPOS_ReadFailed
        {
            get
            {
                // The acronym prefix "FPOS_" differs in case from "FposTable_" and "FposView_".
                // These are different keys, and each accessor uses only its own literal.
                return GetString("FPOS_ReadFailed");
            }
        }
        public static string FromBlockDialogWnd_Color
        {
            get
            {
                return GetString("FromBlockDialogWnd_Color");
            }
        }
        public static string Operation_AccFFGain
        {
            get
            {
                return GetString("Operation_AccFFGain");
            }
        }
        public static string NoAvailableUserProgramThreads
        {
            get
            {
                return GetString("NoAvailableUserProgramThreads");
            }
        }
        public static string DesignMain_PageForcedDisabled
        {
            get
            {
                // Message texts like this one are returned without being shown. Deciding when to
                // display them belongs to the caller.
                return GetString("DesignMain_PageForcedDisabled");
            }
        }
        public static string EmulRatDirToolTip
        {
            get
            {
                return GetString("EmulRatDirToolTip");
            }
        }
        public static string FposView_MovingNormally
        {
            get
            {
                return GetString("FposView_MovingNormally");
            }
        }
        public static string NoHomingParametersMessage
        {
            get
            {
                // Looking up this text does not check for homing parameters. The getter does the
                // lookup only.
                return GetString("NoHomingParametersMessage");
            }
        }
        public static string StopBuffer
        {
            get
            {
                return GetString("StopBuffer");
            }
        }
        public static string Error_HallsValueVectorNotFound
        {
            get
            {
                // Error keys that name missing data return just the message. This getter searches
                // for no vector.
                return GetString("Error_HallsValueVectorNotFound");
            }
        }
        public static string Tools_User_SaveAsRecommendation
        {
            get
            {
                return GetString("Tools_User_SaveAsRecommendation");
            }
        }
        public static string Statuses_AutoGainIs
        {
            get
            {
                return GetString("Statuses_AutoGainIs");
            }
        }
        public static string FW_VersionMismatch
        {
            get
            {
                // Reading this property compares no firmware versions.
                return GetString("FW_VersionMismatch");
            }
        }
        public static string Usage
        {
            get
            {
                // Single-word key. The accessor's name alone ties it to its entry.
                return GetString("Usage");
            }
        }
        public static string DCCtoC_Block_UnknownPointerType
        {
            get
            {
                return GetString("DCCtoC_Block_UnknownPointerType");
            }
        }
        public static string SetDataRecToolTip
        {
            get
            {
                return GetString("SetDataRecToolTip");
            }
        }
        public static string BulkMsgExt_InvalidAssignmentValue
        {
            get
            {
                // The "BulkMsgExt_" prefix is kept in the literal, and no message is parsed here.
                return GetString("BulkMsgExt_InvalidAssignmentValue");
            }
        }
        public static string Arrays_DownloadToolTip
        {
            get
            {
                return GetString("Arrays_DownloadToolTip");
            }
        }
        public static string ALS_BasicView_TuningObjective
        {
            get
            {
                return GetString("ALS_BasicView_TuningObjective");
            }
        }
        public static string TriggerType_GreaterThan
        {
            get
            {
                // Comparison words in the name are key text only. The getter evaluates no trigger.
                return GetString("TriggerType_GreaterThan");
            }
        }
        public static string SystemParameters
        {
            get
            {
                return GetString("SystemParameters");
            }
        }
        public static string ManageArrays_Error_UnexpectedHeaderLength
        {
            get
            {
                // The text is returned without any expected or actual length, since the getter has
                // no inputs.
                return GetString("ManageArrays_Error_UnexpectedHeaderLength");
            }
        }
        public static string DCControl_Undo
        {
            get
            {
                return GetString("DCControl_Undo");
            }
        }
        public static string AxisMap_AxisA
        {
            get
            {
                // The final "A" is part of the key. Other axis letters, if used, would need their
                // own accessors.
                return GetString("AxisMap_AxisA");
            }
        }
        public static string AutoTuneWindow_CancelProcess
        {
            get
            {
                return GetString("AutoTuneWindow_CancelProcess");
            }
        }
        /// <summary>
        /// Separate from RefreshAll above. Each uses its own literal, so neither getter ever
        /// returns the other's text.
        /// </summary>
        public static string Refresh
        {
            get
            {
                return GetString("Refresh");
            }
        }
        public static string LowLevelKeywordNotAllowedError
        {
            get
            {
                // The returned message names no keyword here. Adding one is up to the caller.
                return GetString("LowLevelKeywordNotAllowedError");
            }
        }
        public static string HomingFlexible_DirPositive
        {
            get
            {
                return GetString("HomingFlexible_DirPositive");
            }
        }
        public static string Chart_Yaw
        {
            get
            {
                // The "Chart_" prefix is in the key, and no chart is involved in the getter.
                return GetString("Chart_Yaw");
            }
        }
        public static string DisableMotorOnI2T
        {
            get
            {
                return GetString("DisableMotorOnI2T");
            }
        }
        public static string DesignMain_ACoeffMustBeNonZero
        {
            get
            {
                // The getter does not check any coefficient. It only fetches the rule's message by
                // key.
                return GetString("DesignMain_ACoeffMustBeNonZero");
            }
        }
        public static string ALS_PM_GM_CLPG_PhaseMargin
        {
            get
            {
                // A name with several short upper-case parts is still one key literal, sent
                // unchanged.
                return GetString("ALS_PM_GM_CLPG_PhaseMargin");
            }
        }
        public static string IdentExcitationTable_EndAmplitudeTT
        {
            get
            {
                return GetString("IdentExcitationTable_EndAmplitudeTT");
            }
        }
        public static string SplineFailedLoading
        {
            get
            {
                // Failure text is fetched the same way as any label, and no loading is attempted
                // here.
                return GetString("SplineFailedLoading");
            }
        }
        public static string StepperResolution
        {
            get
            {
                return GetString("StepperResolution");
            }
        }
        public static string ESIMismatchSolution
        {
            get
            {
                return GetString("ESIMismatchSolution");
            }
        }
        public static string ALS_ViewModel_DualLoopSystemPlantsMustBeEven
        {
            get
            {
                // The getter counts no plants. It returns only the message for this rule.
                return GetString("ALS_ViewModel_DualLoopSystemPlantsMustBeEven");
            }
        }
        public static string CiDiscreteOutputsTT
        {
            get
            {
                return GetString("CiDiscreteOutputsTT");
            }
        }
        public static string Error_IncorrectStatusBulkLength
        {
            get
            {
                return GetString("Error_IncorrectStatusBulkLength");
            }
        }
        public static string IdentDataTemplates_StatusesDisabled
        {
            get
            {
                // The same last segment as Note_StatusesDisabled, but the prefix makes a different
                // key, so the texts are independent.
                return GetString("IdentDataTemplates_StatusesDisabled");
            }
        }
        public static string MagnetsPitch
        {
            get
            {
                return GetString("MagnetsPitch");
            }
        }
        public static string SettingsHandler_DirectoryNotFound
        {
            get
            {
                // No directory is checked here. Only the message for that case is looked up.
                return GetString("SettingsHandler_DirectoryNotFound");
            }
        }
        public static string GetAutomationData_AdditionalCycle
        {
            get
            {
                return GetString("GetAutomationData_AdditionalCycle");
            }
        }
        public static string ManageArrays_Info_DownloadCompleted
        {
            get
            {
                return GetString("ManageArrays_Info_DownloadCompleted");
            }
        }
        public static string MaxNumberOfRecFiles
        {
            get
            {
                // The returned text contains no limit value, as the getter takes no count.
                return GetString("MaxNumberOfRecFiles");
            }
        }
        public static string RotaryDCBrushless
        {
            get
            {
                return GetString("RotaryDCBrushless");
            }
        }
        public static string ComparisonRunCompleted
        {
            get
            {
                return GetString("ComparisonRunCompleted");
            }
        }
        public static string OK
        {
            get
            {
                // The key is the two-letter literal "OK". Even this short text is looked up rather
                // than fixed in code.
                return GetString("OK");
            }
        }
        public static string BlocksExplorerV_NoBlockLibraryFilesError
        {
            get
            {
                return GetString("BlocksExplorerV_NoBlockLibraryFilesError");
            }
        }
        public static string OptionsDialog_Defines
        {
            get
            {
                return GetString("OptionsDialog_Defines");
            }
        }
        public static string SnapshotNameEmptyError
        {
            get
            {
                // The message is returned unconditionally. The getter never checks whether a name
                // is empty.
                return GetString("SnapshotNameEmptyError");
            }
        }
        public static string DiagramSettingsWindow_ShowExecutionOrder
        {
            get
            {
                return GetString("DiagramSettingsWindow_ShowExecutionOrder");
            }
        }
        public static string ConstVelView_NumberOfRepetitions
        {
            get
            {
                // Label keys for counts return just the label. The number itself comes from
                // elsewhere.
                return GetString("ConstVelView_NumberOfRepetitions");
            }
        }
        public static string HomingFlexible_DescSearchSpeed
        {
            get
            {
                return GetString("HomingFlexible_DescSearchSpeed");
            }
        }
        public static string DesignMain_SFilterFrequencyResponse
        {
            get
            {
                return GetString("DesignMain_SFilterFrequencyResponse");
            }
        }
        public static string ParamsGridPoint_HaltedOnNoChange
        {
            get
            {
                // Status wording is fetched on demand. The getter halts nothing and watches for no
                // change.
                return GetString("ParamsGridPoint_HaltedOnNoChange");
            }
        }
        public static string FW_OperationCanceled
        {
            get
            {
                return GetString("FW_OperationCanceled");
            }
        }
        public static string HardCodedBlocksHelpTexts_ToBlockHelpText
        {
            get
            {
                // Help texts, even long ones, come back as a single string from one GetString
                // call.
                return GetString("HardCodedBlocksHelpTexts_ToBlockHelpText");
            }
        }
        public static string ECAMGraphForSelectedTable
        {
            get
            {
                return GetString("ECAMGraphForSelectedTable");
            }
        }
        public static string DesignMain_ExpectedTagButFound
        {
            get
            {
                // Any expected or found values that may appear in the text are filled in by the
                // caller, since this getter has no parameters.
                return GetString("DesignMain_ExpectedTagButFound");
            }
        }
        public static string NoProjectOpen
        {
            get
            {
                return GetString("NoProjectOpen");
            }
        }
        public static string GearType
        {
            get
            {
                return GetString("GearType");
            }
        }
        public static string ParametersDownload_FailedReadingFile
        {
            get
            {
                // The key's "ParametersDownload_" prefix is distinct from "ParametersUpload_"
                // above, so the two read-failure texts stay separate.
                return GetString("ParametersDownload_FailedReadingFile");
            }
        }
        public static string StallRecalibrationNote1
        {
            get
            {
                // The trailing "1" is key text. The getter does not combine numbered notes into
                // one string.
                return GetString("StallRecalibrationNote1");
            }
        }
        public static string ParametersReset_BackupRecommendation
        {
            get
            {
                return GetString("ParametersReset_BackupRecommendation");
            }
        }
        public static string SaturationWarning
        {
            get
            {
                return GetString("SaturationWarning");
            }
        }
        public static string HelpWnd_CombinedWildcards
        {
            get
            {
                // Returns help text only. No wildcard matching is done here.
                return GetString("HelpWnd_CombinedWildcards");
            }
        }
        public static string AInModeToolTip
        {
            get
            {
                return GetString("AInModeToolTip");
            }
        }
        public static string CncView_SegmentAxesToolTip
        {
            get
            {
                return GetString("CncView_SegmentAxesToolTip");
            }
        }
        public static string OptionsDialog_AllowRedefinition
        {
            get
            {
                return GetString("OptionsDialog_AllowRedefinition");
            }
        }
        public static string DCControl_DownloadDCC
        {
            get
            {
                // The "DCControl_" prefix is shared with DCControl_Undo, but each accessor passes
                // its own full literal.
                return GetString("DCControl_DownloadDCC");
            }
        }
        public static string FlexibleLink
        {
            get
            {
                return GetString("FlexibleLink");
            }
        }
        public static string Encoder_Columns
        {
            get
            {
                return GetString("Encoder_Columns");
            }
        }
        public static string FloatingTacho_DeadBand
        {
            get
            {
                return GetString("FloatingTacho_DeadBand");
            }
        }
        public static string Status_UnknownFault
        {
            get
            {
                // The "Status_" and "Statuses_" prefixes differ by letters, so their keys never
                // overlap.
                return GetString("Status_UnknownFault");
            }
        }
        public static string SaveToFlash
        {
            get
            {
                // Reading this label writes nothing to flash. It only looks up text.
                return GetString("SaveToFlash");
            }
        }
        public static string HardCodedBlocksHelpTexts_InPortBlockHelpText
        {
            get
            {
                return GetString("HardCodedBlocksHelpTexts_InPortBlockHelpText");
            }
        }
        public static string FunctionInParameterTypeMismatchError
        {
            get
            {
                // The error text carries no parameter or type names. Those must be added by the
                // caller if needed.
                return GetString("FunctionInParameterTypeMismatchError");
            }
        }
        public static string ShowSetupWizard
        {
            get
            {
                return GetString("ShowSetupWizard");
            }
        }
        public static string Shortcut_SelectAxis
        {
            get
            {
                return GetString("Shortcut_SelectAxis");
            }
        }
        public static string Status_BurnInKey3
        {
            get
            {
                // The digit ending is key text, as with the other numbered keys in this file.
                return GetString("Status_BurnInKey3");
            }
        }
        public static string PropertiesBlockDialogWindow_PageOffsetTooltip
        {
            get
            {
                return GetString("PropertiesBlockDialogWindow_PageOffsetTooltip");
            }
        }
        public static string UpdateSelectedTT
        {
            get
            {
                return GetString("UpdateSelectedTT");
            }
        }
        public static string SpringModeTable
        {
            get
            {
                // A word-joined name without an underscore is still used whole as the key.
                return GetString("SpringModeTable");
            }
        }
        public static string CurrentTuning_MotorResistanceToolTip
        {
            get
            {
                return GetString("CurrentTuning_MotorResistanceToolTip");
            }
        }
        public static string AxisStatusesView_MotionEnded
        {
            get
            {
                return GetString("AxisStatusesView_MotionEnded");
            }
        }
        public static string RemoteUnitDisconnected
        {
            get
            {
                // Reads no connection state. The same key always goes to GetString whatever the
                // unit is doing.
                return GetString("RemoteUnitDisconnected");
            }
        }
        public static string FloatingIOsFuncs_AnalogIOs
        {
            get
            {
                return GetString("FloatingIOsFuncs_AnalogIOs");
            }
        }
        /// <summary>
        /// The last Seg_-prefixed accessor. Its two extra parts make it a different key from Seg_1,
        /// Seg_5 and Seg_21, and it is fetched the same way.
        /// </summary>
        public static string Seg_Wait_ValidRange
        {
            get
            {
                // The range the text describes is not checked or supplied here. Only the message
                // is looked up.
                return GetString("Seg_Wait_ValidRange");
            }
        }
        public static string DesignIdentHelper_SensitivityVToolTip
        {
            get
            {
                // The last accessor follows the same rule as the first: one literal key equal to
                // the property name, passed to GetString and returned without change.
                return GetString("DesignIdentHelper_SensitivityVToolTip");
            }
        }
    }
}
