namespace QualaTix {
    using System;
    using System.Linq;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Local {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QualaTix.Languages.Local", typeof(Local).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        /// <summary>
        ///   Format a string, with parameters of this form: {0}, {1}, ...
        /// </summary>
        public static string Format(string f, params object[] args) {
            try {
                var mcs = global::System.Text.RegularExpressions.Regex.Matches(f, @"\{(\d+)(:[^}]+)?\}");
                if (mcs.Count == 0)
                    return f;

                var ns = mcs.Cast<global::System.Text.RegularExpressions.Match>().Select(m => int.Parse(m.Groups[1].Value)).Distinct().ToList();
                var mn = ns.Count > 0 ? ns.Max() : -1;

                if (mn >= args.Length)
                    return f + " (BAD # ARGS)";

                return string.Format(f, args);
            } catch (Exception e) {
                return f + " (BAD FORMAT: " + e.Message + ")";
            }
        }
        
        public static string GetString([global::System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            return ResourceManager.GetString(propertyName, resourceCulture);
        }

        public static string HighPosToolTip {
            get {
                return GetString("HighPosToolTip");
            }
        }
        
        public static string Error_InvalidDataInMuiSetupFile {
            get {
                return GetString("Error_InvalidDataInMuiSetupFile");
            }
        }
        
        public static string UIValidator_ParamsMismatch {
            get {
                return GetString("UIValidator_ParamsMismatch");
            }
        }
        
        public static string ForceFeedback {
            get {
                return GetString("ForceFeedback");
            }
        }
        
        public static string PulseDirection_InputFactor {
            get {
                return GetString("PulseDirection_InputFactor");
            }
        }
        
        public static string ALS_AdvancedView_LessSensitive {
            get {
                return GetString("ALS_AdvancedView_LessSensitive");
            }
        }
        
        public static string AutoPhasing_InitialVoltageRiseTime {
            get {
                return GetString("AutoPhasing_InitialVoltageRiseTime");
            }
        }
        
        public static string BlockTypeNotExistError {
            get {
                return GetString("BlockTypeNotExistError");
            }
        }

        public static string TuneSetup_TerminalResistanceNotValidError {
            get {
                return GetString("TuneSetup_TerminalResistanceNotValidError");
            }
        }
        
        public static string VectorAxis_InvalidArcCenterValue {
            get {
                return GetString("VectorAxis_InvalidArcCenterValue");
            }
        }
        
        public static string Info_RS485Address {
            get {
                return GetString("Info_RS485Address");
            }
        }
        
        public static string Learn_SignalToMonitor {
            get {
                return GetString("Learn_SignalToMonitor");
            }
        }
        
        public static string AsinDesc {
            get {
                return GetString("AsinDesc");
            }
        }
        
        public static string ALS_AdvancedView_UpdatesDesignRequirements {
            get {
                return GetString("ALS_AdvancedView_UpdatesDesignRequirements");
            }
        }
        
        public static string PanelConfig_DisplayFormatTooltip {
            get {
                return GetString("PanelConfig_DisplayFormatTooltip");
            }
        }
        
        public static string State_WaitingForMotion {
            get {
                return GetString("State_WaitingForMotion");
            }
        }
        
        public static string AutoTune_TotalIterationsPerformed {
            get {
                return GetString("AutoTune_TotalIterationsPerformed");
            }
        }
        
        public static string DesignControlParams_InvalidParameters {
            get {
                return GetString("DesignControlParams_InvalidParameters");
            }
        }
        
        public static string Status_TestsCompleted {
            get {
                return GetString("Status_TestsCompleted");
            }
        }

        public static string LockControl_CiNote {
            get {
                return GetString("LockControl_CiNote");
            }
        }

        public static string ContextMenuHandler_ShowHorizontalMarkers {
            get {
                return GetString("ContextMenuHandler_ShowHorizontalMarkers");
            }
        }

        public static string ForceApplyCommandToolTip {
            get {
                return GetString("ForceApplyCommandToolTip");
            }
        }

        public static string UserParamValueLabel {
            get {
                return GetString("UserParamValueLabel");
            }
        }

        public static string RemoteFPGA_RemoteFPGADownloadNotSupported {
            get {
                return GetString("RemoteFPGA_RemoteFPGADownloadNotSupported");
            }
        }

        public static string Status_SlopeZero {
            get {
                return GetString("Status_SlopeZero");
            }
        }
        
        public static string VoltSat {
            get {
                return GetString("VoltSat");
            }
        }
        
        public static string CBOX_MotorType_RotaryDCBrushless {
            get {
                return GetString("CBOX_MotorType_RotaryDCBrushless");
            }
        }
        
        public static string TimeResponsePrefV_Bits {
            get {
                return GetString("TimeResponsePrefV_Bits");
            }
        }
        
        public static string TerminalHelp {
            get {
                return GetString("TerminalHelp");
            }
        }
        
        public static string ModeSwitching_LastSwitchPosToolTip {
            get {
                return GetString("ModeSwitching_LastSwitchPosToolTip");
            }
        }
        
        public static string DistReject_Characteristics {
            get {
                return GetString("DistReject_Characteristics");
            }
        }
        
        public static string Info_DefaultInjectionUsed {
            get {
                return GetString("Info_DefaultInjectionUsed");
            }
        }
        
        public static string InvalidDisplayedRange {
            get {
                return GetString("InvalidDisplayedRange");
            }
        }

        public static string MaxVelocityTooltip {
            get {
                return GetString("MaxVelocityTooltip");
            }
        }
        
        public static string SmoothFactor {
            get {
                return GetString("SmoothFactor");
            }
        }
        
        public static string Seg_GenDataMulti {
            get {
                return GetString("Seg_GenDataMulti");
            }
        }
        
        public static string FposTable_UseTableRepeatedlyTip {
            get {
                return GetString("FposTable_UseTableRepeatedlyTip");
            }
        }
        
        public static string ModeSwitching_LastSwitchPos {
            get {
                return GetString("ModeSwitching_LastSwitchPos");
            }
        }
        
        public static string IdentAutomations_StopIdentification {
            get {
                return GetString("IdentAutomations_StopIdentification");
            }
        }

        public static string RMSCurrentRequired {
            get {
                return GetString("RMSCurrentRequired");
            }
        }

        public static string ProjectExplorer_InvalidFileExtension {
            get {
                return GetString("ProjectExplorer_InvalidFileExtension");
            }
        }
        
        public static string Error_EthernetResetConfirm {
            get {
                return GetString("Error_EthernetResetConfirm");
            }
        }
        
        public static string ALS_TuneQualityReport_AboveBW {
            get {
                return GetString("ALS_TuneQualityReport_AboveBW");
            }
        }

        public static string Inverted {
            get {
                return GetString("Inverted");
            }
        }
        
        public static string NoAnalogInputs {
            get {
                return GetString("NoAnalogInputs");
            }
        }
        
        public static string DiagramSettingsWindow_Appearance {
            get {
                return GetString("DiagramSettingsWindow_Appearance");
            }
        }
        
        public static string DesignMain_UniqueNonEmptyDesignSetName {
            get {
                return GetString("DesignMain_UniqueNonEmptyDesignSetName");
            }
        }
        
        public static string PropertiesBlockDialogWindow_AssumeValueZero {
            get {
                return GetString("PropertiesBlockDialogWindow_AssumeValueZero");
            }
        }
        
        public static string VoltageSaturation {
            get {
                return GetString("VoltageSaturation");
            }
        }
        
        public static string AxisSetup_MaxVelLimit {
            get {
                return GetString("AxisSetup_MaxVelLimit");
            }
        }
        
        public static string FloatingAux_Smooth {
            get {
                return GetString("FloatingAux_Smooth");
            }
        }
        
        public static string ParamSlider_ParamUnits {
            get {
                return GetString("ParamSlider_ParamUnits");
            }
        }

        public static string AntiResResPairM_MustIncludePair {
            get {
                return GetString("AntiResResPairM_MustIncludePair");
            }
        }
        
        public static string Confirm {
            get {
                return GetString("Confirm");
            }
        }
        
        public static string FloatingFaultSnapshot_PleaseReferToManagePreferences {
            get {
                return GetString("FloatingFaultSnapshot_PleaseReferToManagePreferences");
            }
        }
        
        public static string BuiltInBlocksFactory_SubsystemBlockAlreadyCreated {
            get {
                return GetString("BuiltInBlocksFactory_SubsystemBlockAlreadyCreated");
            }
        }

        public static string AxisMotion_Back {
            get {
                return GetString("AxisMotion_Back");
            }
        }
        
        public static string MainEntryPoint {
            get {
                return GetString("MainEntryPoint");
            }
        }

        public static string GraphicViewerControl_InputLengthWrong {
            get {
                return GetString("GraphicViewerControl_InputLengthWrong");
            }
        }
        
        public static string PWMLimitations {
            get {
                return GetString("PWMLimitations");
            }
        }
        
        public static string AnalysisMethod {
            get {
                return GetString("AnalysisMethod");
            }
        }

        public static string Abort {
            get {
                return GetString("Abort");
            }
        }

        public static string Nominal240 {
            get {
                return GetString("Nominal240");
            }
        }
        
        public static string ReportFileCreatedAt {
            get {
                return GetString("ReportFileCreatedAt");
            }
        }
        
        public static string HelpWnd_AutoComplete {
            get {
                return GetString("HelpWnd_AutoComplete");
            }
        }
        
        public static string UnknownLineError {
            get {
                return GetString("UnknownLineError");
            }
        }

        public static string CurrentLimitationsAndProtections {
            get {
                return GetString("CurrentLimitationsAndProtections");
            }
        }
        
        public static string ConstVelView_MaxDesiredVelocityError {
            get {
                return GetString("ConstVelView_MaxDesiredVelocityError");
            }
        }

        public static string NotAvailable {
            get {
                return GetString("NotAvailable");
            }
        }
        
        public static string StallConstantB {
            get {
                return GetString("StallConstantB");
            }
        }
        
        public static string DesignMain_InPortNotConnected {
            get {
                return GetString("DesignMain_InPortNotConnected");
            }
        }
        
        public static string ParametersReset_RevertingParameters {
            get {
                return GetString("ParametersReset_RevertingParameters");
            }
        }
        
        public static string AxisMotion_Target2 {
            get {
                return GetString("AxisMotion_Target2");
            }
        }
        
        public static string ConvertG_ToXML_ArcSegmentRadiusTooShort {
            get {
                return GetString("ConvertG_ToXML_ArcSegmentRadiusTooShort");
            }
        }

        public static string CiFaults_5 {
            get {
                return GetString("CiFaults_5");
            }
        }

        public static string Mode_QuietStanding {
            get {
                return GetString("Mode_QuietStanding");
            }
        }
        
        public static string DesignAllowAllIdent {
            get {
                return GetString("DesignAllowAllIdent");
            }
        }
        
        public static string Next {
            get {
                return GetString("Next");
            }
        }
        
        public static string RecordingTimeRangeSelection {
            get {
                return GetString("RecordingTimeRangeSelection");
            }
        }

        public static string RotaryDCBrush {
            get {
                return GetString("RotaryDCBrush");
            }
        }
        
        public static string InvalidMaxValueError {
            get {
                return GetString("InvalidMaxValueError");
            }
        }
        
        public static string UseControlSet {
            get {
                return GetString("UseControlSet");
            }
        }
        
        public static string MotorBrand {
            get {
                return GetString("MotorBrand");
            }
        }
        
        public static string Status_ReturningToStart {
            get {
                return GetString("Status_ReturningToStart");
            }
        }
        
        public static string FPGAVersion {
            get {
                return GetString("FPGAVersion");
            }
        }
        
        public static string AddIntegral {
            get {
                return GetString("AddIntegral");
            }
        }

        public static string BiQuadHelper_InvalidFilterType {
            get {
                return GetString("BiQuadHelper_InvalidFilterType");
            }
        }
        
        public static string ManageFPGA_Error_BootMode {
            get {
                return GetString("ManageFPGA_Error_BootMode");
            }
        }
        
        public static string AlgName_DrawControl {
            get {
                return GetString("AlgName_DrawControl");
            }
        }
        
        public static string FloatingWindow_GraphicStatusTitle {
            get {
                return GetString("FloatingWindow_GraphicStatusTitle");
            }
        }
        
        public static string SettlingTimeValueTT {
            get {
                return GetString("SettlingTimeValueTT");
            }
        }
        
        public static string FuncReturnDesc {
            get {
                return GetString("FuncReturnDesc");
            }
        }

        public static string Open {
            get {
                return GetString("Open");
            }
        }
        
        public static string Status_PosFilter_On {
            get {
                return GetString("Status_PosFilter_On");
            }
        }
        
        public static string ALS_AdvancedView_BetterLowFrequencies {
            get {
                return GetString("ALS_AdvancedView_BetterLowFrequencies");
            }
        }
        
        public static string CncView_MotionStatToolTip {
            get {
                return GetString("CncView_MotionStatToolTip");
            }
        }
        
        public static string AutoTuneWindow_QualityLowToolTip {
            get {
                return GetString("AutoTuneWindow_QualityLowToolTip");
            }
        }
        
        public static string NumberTypes_InvalidDecimalPointInConstant {
            get {
                return GetString("NumberTypes_InvalidDecimalPointInConstant");
            }
        }
        
        public static string FreqRespTypeTextBlockTT {
            get {
                return GetString("FreqRespTypeTextBlockTT");
            }
        }

        public static string SinCosManager_OK {
            get {
                return GetString("SinCosManager_OK");
            }
        }

        public static string CurrentToUse {
            get {
                return GetString("CurrentToUse");
            }
        }

        public static string EventControl_EventRollOffTT {
            get {
                return GetString("EventControl_EventRollOffTT");
            }
        }
        
        public static string SinglePlant {
            get {
                return GetString("SinglePlant");
            }
        }

        public static string PTP {
            get {
                return GetString("PTP");
            }
        }
        
        public static string OptionsDialog_AutoComplete {
            get {
                return GetString("OptionsDialog_AutoComplete");
            }
        }

        public static string PanelConfig_SearchDirectionTooltip {
            get {
                return GetString("PanelConfig_SearchDirectionTooltip");
            }
        }
        
        public static string BuiltInBlocksFactory_SFilterBlockAlreadyCreated {
            get {
                return GetString("BuiltInBlocksFactory_SFilterBlockAlreadyCreated");
            }
        }

        public static string FloatingAlgsStats_Function {
            get {
                return GetString("FloatingAlgsStats_Function");
            }
        }

        public static string Time0_1Sec {
            get {
                return GetString("Time0_1Sec");
            }
        }

        public static string ScheduledCommandValues2 {
            get {
                return GetString("ScheduledCommandValues2");
            }
        }
        
        public static string IDEStatuses_Thread {
            get {
                return GetString("IDEStatuses_Thread");
            }
        }

        public static string MainMenu_Error_InvalidMenuFile {
            get {
                return GetString("MainMenu_Error_InvalidMenuFile");
            }
        }
        
        public static string VelocityCommandAmplitude {
            get {
                return GetString("VelocityCommandAmplitude");
            }
        }

        public static string AmplifierType_6 {
            get {
                return GetString("AmplifierType_6");
            }
        }

        public static string AmplifierType_2 {
            get {
                return GetString("AmplifierType_2");
            }
        }
        
        public static string SP_Frc_Integral {
            get {
                return GetString("SP_Frc_Integral");
            }
        }
        
        public static string InvalidJumpTypeError {
            get {
                return GetString("InvalidJumpTypeError");
            }
        }
        
        public static string LoadFromXml_ErrorParsingNode {
            get {
                return GetString("LoadFromXml_ErrorParsingNode");
            }
        }
        
        public static string MassSpringDamper {
            get {
                return GetString("MassSpringDamper");
            }
        }

        public static string CBOX_HType_HomeSwitchIndexPulse {
            get {
                return GetString("CBOX_HType_HomeSwitchIndexPulse");
            }
        }

        public static string UPDataView_ValuesCaptured {
            get {
                return GetString("UPDataView_ValuesCaptured");
            }
        }
        
        public static string NewChartTitle {
            get {
                return GetString("NewChartTitle");
            }
        }
        
        public static string LockSource_Event2 {
            get {
                return GetString("LockSource_Event2");
            }
        }

        public static string CommunicationType {
            get {
                return GetString("CommunicationType");
            }
        }
        
        public static string PercentOfBusVoltage {
            get {
                return GetString("PercentOfBusVoltage");
            }
        }

        public static string ALS_BasicView_RunAutoTune {
            get {
                return GetString("ALS_BasicView_RunAutoTune");
            }
        }
        
        public static string ModelUseVM_SampleFrequencyZero {
            get {
                return GetString("ModelUseVM_SampleFrequencyZero");
            }
        }

        public static string Info_CurrentLoopSampleRate {
            get {
                return GetString("Info_CurrentLoopSampleRate");
            }
        }
        
        public static string AutoPhasing_PerformLearnProcess {
            get {
                return GetString("AutoPhasing_PerformLearnProcess");
            }
        }

        public static string ApplyReferenceFile {
            get {
                return GetString("ApplyReferenceFile");
            }
        }
        
        public static string RemoteFPGA_Password {
            get {
                return GetString("RemoteFPGA_Password");
            }
        }

        public static string EasyDataRecView_Vel {
            get {
                return GetString("EasyDataRecView_Vel");
            }
        }
        
        public static string Tab_Control {
            get {
                return GetString("Tab_Control");
            }
        }

        public static string RemoteFPGA_ReplaceExistingFPGA {
            get {
                return GetString("RemoteFPGA_ReplaceExistingFPGA");
            }
        }

        public static string IdeControl_NewFile {
            get {
                return GetString("IdeControl_NewFile");
            }
        }

        public static string DownloadingParameters {
            get {
                return GetString("DownloadingParameters");
            }
        }
        
        public static string UploadParametersCanceled {
            get {
                return GetString("UploadParametersCanceled");
            }
        }

        public static string IdentDataTemplates_GoToAutoTuneTT {
            get {
                return GetString("IdentDataTemplates_GoToAutoTuneTT");
            }
        }

        public static string ReadIdentificationOutput_AmplitudeOutOfBand {
            get {
                return GetString("ReadIdentificationOutput_AmplitudeOutOfBand");
            }
        }

        public static string OpenLoopVel {
            get {
                return GetString("OpenLoopVel");
            }
        }

        public static string IdeControl_CompileAndDebug {
            get {
                return GetString("IdeControl_CompileAndDebug");
            }
        }
        
        public static string Statuses_CommState {
            get {
                return GetString("Statuses_CommState");
            }
        }

        public static string ScalingTT {
            get {
                return GetString("ScalingTT");
            }
        }
        
        public static string GapSuggest_CalculateAndClose {
            get {
                return GetString("GapSuggest_CalculateAndClose");
            }
        }

        public static string CNC_PosFilterDescription {
            get {
                return GetString("CNC_PosFilterDescription");
            }
        }
        
        public static string IdentSetup_MaxPointsExceeded {
            get {
                return GetString("IdentSetup_MaxPointsExceeded");
            }
        }

        public static string NotInverted {
            get {
                return GetString("NotInverted");
            }
        }
        
        public static string ZeroSignalLengthToolTip {
            get {
                return GetString("ZeroSignalLengthToolTip");
            }
        }

        public static string MarkersWereNotSelected {
            get {
                return GetString("MarkersWereNotSelected");
            }
        }
        
        public static string IdentSetup_NumberOfPeriodsToAnalyze {
            get {
                return GetString("IdentSetup_NumberOfPeriodsToAnalyze");
            }
        }
        
        public static string ProcessingProject {
            get {
                return GetString("ProcessingProject");
            }
        }

        public static string IdeControl_ComparisonResultNotIdentical {
            get {
                return GetString("IdeControl_ComparisonResultNotIdentical");
            }
        }

        public static string TerminalButtons_StopRepetitive {
            get {
                return GetString("TerminalButtons_StopRepetitive");
            }
        }
        
        public static string SelectPN {
            get {
                return GetString("SelectPN");
            }
        }
        
        public static string RepeatedMotion_PerformingIteration {
            get {
                return GetString("RepeatedMotion_PerformingIteration");
            }
        }
        
        public static string SettingsHandler_FailedInitializing {
            get {
                return GetString("SettingsHandler_FailedInitializing");
            }
        }

        public static string WatchWindow_ReferToManagePreferences {
            get {
                return GetString("WatchWindow_ReferToManagePreferences");
            }
        }
        
        public static string Error_RemoteUnitDisconnected {
            get {
                return GetString("Error_RemoteUnitDisconnected");
            }
        }

        public static string ParametersCopy_SaveToFlash {
            get {
                return GetString("ParametersCopy_SaveToFlash");
            }
        }
        
        public static string Error_NoGoldenResponsePlant {
            get {
                return GetString("Error_NoGoldenResponsePlant");
            }
        }
        
        public static string ReferencePlant {
            get {
                return GetString("ReferencePlant");
            }
        }
        
        public static string ComboBoxItem_Reserved11 {
            get {
                return GetString("ComboBoxItem_Reserved11");
            }
        }
        
        public static string ShowGrid {
            get {
                return GetString("ShowGrid");
            }
        }
        
        public static string FirstTimeEntryZero {
            get {
                return GetString("FirstTimeEntryZero");
            }
        }
        
        public static string FilterName_LDLG1 {
            get {
                return GetString("FilterName_LDLG1");
            }
        }
        
        public static string Active {
            get {
                return GetString("Active");
            }
        }

        public static string DOutMode_RegenerationActivated {
            get {
                return GetString("DOutMode_RegenerationActivated");
            }
        }

        public static string OpenECAM {
            get {
                return GetString("OpenECAM");
            }
        }

        public static string ApplyCommand {
            get {
                return GetString("ApplyCommand");
            }
        }
        
        public static string DCControl_SelectedCategoryEmpty {
            get {
                return GetString("DCControl_SelectedCategoryEmpty");
            }
        }
        
        public static string Command_PositionCommandAmplitudeToolTip {
            get {
                return GetString("Command_PositionCommandAmplitudeToolTip");
            }
        }

        public static string SetActualTT {
            get {
                return GetString("SetActualTT");
            }
        }

        public static string MotorOnNoMotion {
            get {
                return GetString("MotorOnNoMotion");
            }
        }

        public static string Watch2 {
            get {
                return GetString("Watch2");
            }
        }
        
        public static string Error_FailedOptimizationIteration {
            get {
                return GetString("Error_FailedOptimizationIteration");
            }
        }
        
        public static string Ident_SaveAsAfrFirst {
            get {
                return GetString("Ident_SaveAsAfrFirst");
            }
        }

        public static string HallsAdjust_StartPosition {
            get {
                return GetString("HallsAdjust_StartPosition");
            }
        }

        public static string Seg_13 {
            get {
                return GetString("Seg_13");
            }
        }

        public static string StartMotion {
            get {
                return GetString("StartMotion");
            }
        }

        public static string CBOX_HFinalDir_FwdCW {
            get {
                return GetString("CBOX_HFinalDir_FwdCW");
            }
        }
        
        public static string DefineVarUserParamRef {
            get {
                return GetString("DefineVarUserParamRef");
            }
        }
        
        public static string TemperatureRange_ScheduleTemp4ToolTip {
            get {
                return GetString("TemperatureRange_ScheduleTemp4ToolTip");
            }
        }
        
        public static string Seg_Wait_InvalidAxis {
            get {
                return GetString("Seg_Wait_InvalidAxis");
            }
        }
        
        public static string RequiredPerformances_DelayBeforeJitterRecording {
            get {
                return GetString("RequiredPerformances_DelayBeforeJitterRecording");
            }
        }
        
        public static string CNC_AssignPositionDescription {
            get {
                return GetString("CNC_AssignPositionDescription");
            }
        }

        public static string CurrentCommand_Amplitude {
            get {
                return GetString("CurrentCommand_Amplitude");
            }
        }

        public static string RefreshTableTT {
            get {
                return GetString("RefreshTableTT");
            }
        }
        
        public static string HardCodedBlocksHelpTexts_FilterBlockNumeratorOrderTooltip {
            get {
                return GetString("HardCodedBlocksHelpTexts_FilterBlockNumeratorOrderTooltip");
            }
        }

        public static string InvalidThreadPriorityError {
            get {
                return GetString("InvalidThreadPriorityError");
            }
        }

        public static string Nominal60 {
            get {
                return GetString("Nominal60");
            }
        }

        public static string RunSequence_Current {
            get {
                return GetString("RunSequence_Current");
            }
        }

        public static string GantrySchedParams_VelKi {
            get {
                return GetString("GantrySchedParams_VelKi");
            }
        }
        
        public static string IdeControl_SelectAll {
            get {
                return GetString("IdeControl_SelectAll");
            }
        }
        
        public static string MotorTemperatureSensor {
            get {
                return GetString("MotorTemperatureSensor");
            }
        }

        public static string FunctionDeclaration {
            get {
                return GetString("FunctionDeclaration");
            }
        }
        
        public static string MasterAxisWarning {
            get {
                return GetString("MasterAxisWarning");
            }
        }

        public static string CBOX_HType_FLSIndexPulse {
            get {
                return GetString("CBOX_HType_FLSIndexPulse");
            }
        }

        public static string MaximalAllowedAcceleration {
            get {
                return GetString("MaximalAllowedAcceleration");
            }
        }

        public static string GreaterThan {
            get {
                return GetString("GreaterThan");
            }
        }

        public static string Tab_SlowApproachLongStr {
            get {
                return GetString("Tab_SlowApproachLongStr");
            }
        }
        
        public static string ALS_ViewModel_MissingFrequencyGainPhaseData {
            get {
                return GetString("ALS_ViewModel_MissingFrequencyGainPhaseData");
            }
        }
        
        public static string Status_Track {
            get {
                return GetString("Status_Track");
            }
        }

        public static string ErrMapOnStep_ErrorMappingOffset {
            get {
                return GetString("ErrMapOnStep_ErrorMappingOffset");
            }
        }

        public static string Info_Yes {
            get {
                return GetString("Info_Yes");
            }
        }
        
        public static string Direction_PerformAutoPhasing {
            get {
                return GetString("Direction_PerformAutoPhasing");
            }
        }
        
        public static string QuickCommandsShortcutsList {
            get {
                return GetString("QuickCommandsShortcutsList");
            }
        }
        
        public static string AmpMonType {
            get {
                return GetString("AmpMonType");
            }
        }
        
        public static string EventControl_NonIncrementalEncoderType {
            get {
                return GetString("EventControl_NonIncrementalEncoderType");
            }
        }
        
        public static string PanelConfig_MotorType {
            get {
                return GetString("PanelConfig_MotorType");
            }
        }
        
        public static string CurrentTuning_V {
            get {
                return GetString("CurrentTuning_V");
            }
        }
        
        public static string ApplyDurationGapChanges {
            get {
                return GetString("ApplyDurationGapChanges");
            }
        }

        public static string TriggerPositionTT {
            get {
                return GetString("TriggerPositionTT");
            }
        }

        public static string RunSequence_AutoParams {
            get {
                return GetString("RunSequence_AutoParams");
            }
        }
        
        public static string NeedAtLeastTwoLinearBeforeCorner {
            get {
                return GetString("NeedAtLeastTwoLinearBeforeCorner");
            }
        }
        
        public static string DOutMode_InConstantSpeed {
            get {
                return GetString("DOutMode_InConstantSpeed");
            }
        }
        
        public static string Error_FailedRecordingPositionData {
            get {
                return GetString("Error_FailedRecordingPositionData");
            }
        }
        
        public static string OptionsDialog_UserLibInfo {
            get {
                return GetString("OptionsDialog_UserLibInfo");
            }
        }
        
        public static string InvalidYLength {
            get {
                return GetString("InvalidYLength");
            }
        }
        
        public static string SegGenDataMulti_ArrayItemsToWrite {
            get {
                return GetString("SegGenDataMulti_ArrayItemsToWrite");
            }
        }

        public static string ToFromSchemeData_NoMatchingFromBlock {
            get {
                return GetString("ToFromSchemeData_NoMatchingFromBlock");
            }
        }
        
        public static string CalculateAdditionalFrequencies_AmplitudeZero {
            get {
                return GetString("CalculateAdditionalFrequencies_AmplitudeZero");
            }
        }

        public static string Wizard_NotFinished {
            get {
                return GetString("Wizard_NotFinished");
            }
        }
        
        public static string MixedFunctionArgumentsNotAllowedError {
            get {
                return GetString("MixedFunctionArgumentsNotAllowedError");
            }
        }

        public static string DualLoopMode {
            get {
                return GetString("DualLoopMode");
            }
        }
        
        public static string GetAutomationData_HarmonicQualityUpperThreshold {
            get {
                return GetString("GetAutomationData_HarmonicQualityUpperThreshold");
            }
        }

        public static string Error_OptimizationParamMustBeGreaterThanZero {
            get {
                return GetString("Error_OptimizationParamMustBeGreaterThanZero");
            }
        }

        public static string FloatingDataRecUsedText_Instruction2 {
            get {
                return GetString("FloatingDataRecUsedText_Instruction2");
            }
        }

        public static string CommunicationConnection_Error_ConnectionNameExists {
            get {
                return GetString("CommunicationConnection_Error_ConnectionNameExists");
            }
        }
        
        public static string ModeSwitchingNote {
            get {
                return GetString("ModeSwitchingNote");
            }
        }

        public static string DCStatuses_UserType {
            get {
                return GetString("DCStatuses_UserType");
            }
        }

        public static string CncView_StepButtonToolTip {
            get {
                return GetString("CncView_StepButtonToolTip");
            }
        }
        
        public static string Anomaly_CyclesMismatch {
            get {
                return GetString("Anomaly_CyclesMismatch");
            }
        }

        public static string HelpFrame_AppNotes {
            get {
                return GetString("HelpFrame_AppNotes");
            }
        }

        public static string StepCommand {
            get {
                return GetString("StepCommand");
            }
        }

        public static string FW_TurnOffMotorsFailed {
            get {
                return GetString("FW_TurnOffMotorsFailed");
            }
        }

        public static string Low5Hz {
            get {
                return GetString("Low5Hz");
            }
        }
        
        public static string DCCtoC_Block_UnresolvedDirective {
            get {
                return GetString("DCCtoC_Block_UnresolvedDirective");
            }
        }
        
        public static string FPGA_AGD1XX_Communication {
            get {
                return GetString("FPGA_AGD1XX_Communication");
            }
        }

        public static string PanelConfig_CurrentAuxPositionReading {
            get {
                return GetString("PanelConfig_CurrentAuxPositionReading");
            }
        }

        public static string Status_LogEmpty {
            get {
                return GetString("Status_LogEmpty");
            }
        }

        public static string General_SaveLogFile {
            get {
                return GetString("General_SaveLogFile");
            }
        }

        public static string UPDataView_ProgError {
            get {
                return GetString("UPDataView_ProgError");
            }
        }

        public static string OperMode_ActualPosition {
            get {
                return GetString("OperMode_ActualPosition");
            }
        }

        public static string IdeStatuses_FailedReadingProgInfo {
            get {
                return GetString("IdeStatuses_FailedReadingProgInfo");
            }
        }

        public static string PanelConfig_ProtectMaskTooltip2 {
            get {
                return GetString("PanelConfig_ProtectMaskTooltip2");
            }
        }

        public static string ALS_ExpertView_CalculateCost {
            get {
                return GetString("ALS_ExpertView_CalculateCost");
            }
        }

        public static string MoveParamsLabels_SetTarget2Tip {
            get {
                return GetString("MoveParamsLabels_SetTarget2Tip");
            }
        }
        
        public static string Tooltip_AccDecFactor {
            get {
                return GetString("Tooltip_AccDecFactor");
            }
        }
        
        public static string CurrCmdTimeAndValSet {
            get {
                return GetString("CurrCmdTimeAndValSet");
            }
        }
        
        public static string SineOffset {
            get {
                return GetString("SineOffset");
            }
        }
        
        public static string CalibrationDecelerationTT {
            get {
                return GetString("CalibrationDecelerationTT");
            }
        }

        public static string CantCalculate {
            get {
                return GetString("CantCalculate");
            }
        }
    }
}
