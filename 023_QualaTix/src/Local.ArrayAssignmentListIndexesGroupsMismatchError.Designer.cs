namespace QualaTix {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Local {
        
        public static string ArrayAssignmentListIndexesGroupsMismatchError {
            get {
                return GetString("ArrayAssignmentListIndexesGroupsMismatchError");
            }
        }
        
        public static string GeneralInfoTT {
            get {
                return GetString("GeneralInfoTT");
            }
        }
        
        public static string PanelConfig_MaximumSpeed {
            get {
                return GetString("PanelConfig_MaximumSpeed");
            }
        }
        
        public static string AddLibraryFilesDialog_Overwrite {
            get {
                return GetString("AddLibraryFilesDialog_Overwrite");
            }
        }
        
        public static string GapValidation {
            get {
                return GetString("GapValidation");
            }
        }
        
        public static string Preview {
            get {
                return GetString("Preview");
            }
        }
        
        public static string MotionView_Accel {
            get {
                return GetString("MotionView_Accel");
            }
        }
        
        public static string Decelerating {
            get {
                return GetString("Decelerating");
            }
        }
        
        public static string Encoder_Tooltip3 {
            get {
                return GetString("Encoder_Tooltip3");
            }
        }
        
        public static string Prev {
            get {
                return GetString("Prev");
            }
        }
        
        public static string OscilloscopeVectorFactorTT {
            get {
                return GetString("OscilloscopeVectorFactorTT");
            }
        }
        
        public static string SlopeToolTip {
            get {
                return GetString("SlopeToolTip");
            }
        }
        
        public static string HWProtectionsToolTip {
            get {
                return GetString("HWProtectionsToolTip");
            }
        }
        
        public static string UserProgramHalted {
            get {
                return GetString("UserProgramHalted");
            }
        }
        
        public static string MotionHelper_PositionError {
            get {
                return GetString("MotionHelper_PositionError");
            }
        }
        
        public static string CommandFrequency {
            get {
                return GetString("CommandFrequency");
            }
        }
        
        public static string PanelConfig_HomePositionTooltip {
            get {
                return GetString("PanelConfig_HomePositionTooltip");
            }
        }
        
        public static string RemoteFPGA_PleaseSelectConnection {
            get {
                return GetString("RemoteFPGA_PleaseSelectConnection");
            }
        }
        
        public static string Error_NumberOfRepetitionsZero {
            get {
                return GetString("Error_NumberOfRepetitionsZero");
            }
        }
        
        public static string TimeResponsePrefV_ForStepCommand {
            get {
                return GetString("TimeResponsePrefV_ForStepCommand");
            }
        }
        
        public static string Smooth {
            get {
                return GetString("Smooth");
            }
        }
        
        public static string VectorMotion_Targets {
            get {
                return GetString("VectorMotion_Targets");
            }
        }
        
        public static string ErrMapOnStep_OnStepToolTip {
            get {
                return GetString("ErrMapOnStep_OnStepToolTip");
            }
        }
        
        public static string Analyze {
            get {
                return GetString("Analyze");
            }
        }
        
        public static string Tab_ScopeDisplay {
            get {
                return GetString("Tab_ScopeDisplay");
            }
        }
        
        public static string DCCtoC_Result_ParameterNotFound {
            get {
                return GetString("DCCtoC_Result_ParameterNotFound");
            }
        }
        
        public static string CompFiltEnable {
            get {
                return GetString("CompFiltEnable");
            }
        }
        
        public static string OpenPlantDesignFile {
            get {
                return GetString("OpenPlantDesignFile");
            }
        }
        
        public static string ValueOutOfRangeError {
            get {
                return GetString("ValueOutOfRangeError");
            }
        }
        
        public static string InHouseCostPrefix_ProcessCost {
            get {
                return GetString("InHouseCostPrefix_ProcessCost");
            }
        }
        
        public static string UserActionCommand_AutoApplyAll {
            get {
                return GetString("UserActionCommand_AutoApplyAll");
            }
        }
        
        public static string IdeControl_CompileAndCompare {
            get {
                return GetString("IdeControl_CompileAndCompare");
            }
        }
        
        public static string FposView_ZeroPosition {
            get {
                return GetString("FposView_ZeroPosition");
            }
        }
        
        public static string MessageHandler_SingleEncMain {
            get {
                return GetString("MessageHandler_SingleEncMain");
            }
        }
        
        public static string VectorMotion_CCW {
            get {
                return GetString("VectorMotion_CCW");
            }
        }
        
        public static string LinearDCBrushless {
            get {
                return GetString("LinearDCBrushless");
            }
        }
        
        public static string Stopped {
            get {
                return GetString("Stopped");
            }
        }
        
        public static string SnapshotManagerShortcutsList {
            get {
                return GetString("SnapshotManagerShortcutsList");
            }
        }
        
        public static string DataUploading_NotConnected {
            get {
                return GetString("DataUploading_NotConnected");
            }
        }
        
        public static string BusVoltageProtections {
            get {
                return GetString("BusVoltageProtections");
            }
        }
        
        public static string SplineBufferView_Cycle {
            get {
                return GetString("SplineBufferView_Cycle");
            }
        }
        
        public static string ConstantOperation {
            get {
                return GetString("ConstantOperation");
            }
        }
        
        public static string FallingEdge {
            get {
                return GetString("FallingEdge");
            }
        }
        
        public static string VoltPeak {
            get {
                return GetString("VoltPeak");
            }
        }
        
        public static string HomingStep_CheckOutOfLimits {
            get {
                return GetString("HomingStep_CheckOutOfLimits");
            }
        }
        
        public static string TypeNoColon {
            get {
                return GetString("TypeNoColon");
            }
        }
        
        public static string AxisStatus_PosUnits {
            get {
                return GetString("AxisStatus_PosUnits");
            }
        }
        
        public static string GantrySchedParams_ScaledBy1E3 {
            get {
                return GetString("GantrySchedParams_ScaledBy1E3");
            }
        }
        
        public static string IdentQuickRunView_FastAndLessAccurate {
            get {
                return GetString("IdentQuickRunView_FastAndLessAccurate");
            }
        }
        
        public static string Title_OriginalVelErr {
            get {
                return GetString("Title_OriginalVelErr");
            }
        }
        
        public static string PanelConfig_CommutationStatus {
            get {
                return GetString("PanelConfig_CommutationStatus");
            }
        }
        
        public static string MUSBMismatch {
            get {
                return GetString("MUSBMismatch");
            }
        }
        
        public static string TerminalAxesGroups {
            get {
                return GetString("TerminalAxesGroups");
            }
        }
        
        public static string HelpWnd_ExampleAGenData {
            get {
                return GetString("HelpWnd_ExampleAGenData");
            }
        }
        
        public static string MotorOnTT {
            get {
                return GetString("MotorOnTT");
            }
        }
        
        public static string MilliAmpsPerTenVolts {
            get {
                return GetString("MilliAmpsPerTenVolts");
            }
        }
        
        public static string ProcessSucceededWithErrors {
            get {
                return GetString("ProcessSucceededWithErrors");
            }
        }
        
        public static string Text_AxesGroupTableRow {
            get {
                return GetString("Text_AxesGroupTableRow");
            }
        }
        
        public static string Statuses_ECATStats18 {
            get {
                return GetString("Statuses_ECATStats18");
            }
        }
        
        public static string Configuration_AccelerationTH {
            get {
                return GetString("Configuration_AccelerationTH");
            }
        }
        
        public static string DCControl_NotUsedSchemes {
            get {
                return GetString("DCControl_NotUsedSchemes");
            }
        }
        
        public static string NetworkAdapter_FailedSetIP {
            get {
                return GetString("NetworkAdapter_FailedSetIP");
            }
        }
        
        public static string ParametersDownload_Warning {
            get {
                return GetString("ParametersDownload_Warning");
            }
        }
        
        public static string ModulusRange {
            get {
                return GetString("ModulusRange");
            }
        }
        
        public static string Error_AccelerationZero {
            get {
                return GetString("Error_AccelerationZero");
            }
        }
        
        public static string Derivative {
            get {
                return GetString("Derivative");
            }
        }
        
        public static string FilterCommon_UserDefined {
            get {
                return GetString("FilterCommon_UserDefined");
            }
        }
        
        public static string EncodersViewModel_TableHeader {
            get {
                return GetString("EncodersViewModel_TableHeader");
            }
        }
        
        public static string ZeroSignalLength1 {
            get {
                return GetString("ZeroSignalLength1");
            }
        }
        
        public static string FailedCalculatingInputDisturbanceData {
            get {
                return GetString("FailedCalculatingInputDisturbanceData");
            }
        }
        
        public static string ManageView_OpenFileTT {
            get {
                return GetString("ManageView_OpenFileTT");
            }
        }
        
        public static string SetToCurrAxisTT {
            get {
                return GetString("SetToCurrAxisTT");
            }
        }
        
        public static string NewVersionAvailable {
            get {
                return GetString("NewVersionAvailable");
            }
        }
        
        public static string FileData_FailedSavingFile {
            get {
                return GetString("FileData_FailedSavingFile");
            }
        }
        
        public static string VelocityRange_Velocity2ToolTip {
            get {
                return GetString("VelocityRange_Velocity2ToolTip");
            }
        }
        
        public static string High45Hz {
            get {
                return GetString("High45Hz");
            }
        }
        
        public static string InvalidMultiplexerSetup {
            get {
                return GetString("InvalidMultiplexerSetup");
            }
        }
        
        public static string ClosedLoop {
            get {
                return GetString("ClosedLoop");
            }
        }
        
        public static string InputMode {
            get {
                return GetString("InputMode");
            }
        }
        
        public static string CncView_CncStatuses {
            get {
                return GetString("CncView_CncStatuses");
            }
        }
        
        public static string OutputValueTT {
            get {
                return GetString("OutputValueTT");
            }
        }
        
        public static string TestMode4 {
            get {
                return GetString("TestMode4");
            }
        }
        
        public static string AxisSetup_UnitsFactorsAndLimits {
            get {
                return GetString("AxisSetup_UnitsFactorsAndLimits");
            }
        }
        
        public static string FeedbackType_OnMotorRotary {
            get {
                return GetString("FeedbackType_OnMotorRotary");
            }
        }
        
        public static string LockControl_LockEnTT {
            get {
                return GetString("LockControl_LockEnTT");
            }
        }
        
        public static string ContextMenuHandler_Integral {
            get {
                return GetString("ContextMenuHandler_Integral");
            }
        }
        
        public static string SchemesInTuneMode {
            get {
                return GetString("SchemesInTuneMode");
            }
        }
        
        public static string AlgName_OperationMode {
            get {
                return GetString("AlgName_OperationMode");
            }
        }
        
        public static string FileDialog_Error_AccessDenied {
            get {
                return GetString("FileDialog_Error_AccessDenied");
            }
        }
        
        public static string DInMode_HomeSwitch {
            get {
                return GetString("DInMode_HomeSwitch");
            }
        }
        
        public static string MessageDialogTitle {
            get {
                return GetString("MessageDialogTitle");
            }
        }
        
        public static string FileSaved {
            get {
                return GetString("FileSaved");
            }
        }
        
        public static string DInMode_HeidenhainLimitSignal {
            get {
                return GetString("DInMode_HeidenhainLimitSignal");
            }
        }
        
        public static string ManageFPGA_Error_SelectConnection {
            get {
                return GetString("ManageFPGA_Error_SelectConnection");
            }
        }
        
        public static string Tooltip_WaitingForMotion {
            get {
                return GetString("Tooltip_WaitingForMotion");
            }
        }
        
        public static string FIFOPositionTracking {
            get {
                return GetString("FIFOPositionTracking");
            }
        }
        
        public static string DisableProgEventGDesc {
            get {
                return GetString("DisableProgEventGDesc");
            }
        }
        
        public static string OperationModeTT {
            get {
                return GetString("OperationModeTT");
            }
        }
        
        public static string ContextMenuHandler_PerformPSD_FullRange {
            get {
                return GetString("ContextMenuHandler_PerformPSD_FullRange");
            }
        }
        
        public static string IdeControl_RecentProjects {
            get {
                return GetString("IdeControl_RecentProjects");
            }
        }
        
        public static string ManageArrays_Error_UnexpectedIndexRange {
            get {
                return GetString("ManageArrays_Error_UnexpectedIndexRange");
            }
        }
        
        public static string IdeControl_OpenProject {
            get {
                return GetString("IdeControl_OpenProject");
            }
        }
        
        public static string CBOX_HUnits_Counts {
            get {
                return GetString("CBOX_HUnits_Counts");
            }
        }
        
        public static string ALS_AdvancedView_SlowerResponse {
            get {
                return GetString("ALS_AdvancedView_SlowerResponse");
            }
        }
        
        public static string NormalBlockBaseWnd_PageSamples {
            get {
                return GetString("NormalBlockBaseWnd_PageSamples");
            }
        }
        
        public static string UnitTempToolTip {
            get {
                return GetString("UnitTempToolTip");
            }
        }
        
        public static string LegacyFunctionArgumentsNotAllowedError {
            get {
                return GetString("LegacyFunctionArgumentsNotAllowedError");
            }
        }
        
        public static string CurrentCommand_AmplitudeToolTip {
            get {
                return GetString("CurrentCommand_AmplitudeToolTip");
            }
        }
        
        public static string SetPosFromToolTip {
            get {
                return GetString("SetPosFromToolTip");
            }
        }
        
        public static string AxisMap_AxisC {
            get {
                return GetString("AxisMap_AxisC");
            }
        }
        
        public static string Label {
            get {
                return GetString("Label");
            }
        }
        
        public static string SelectDatabase {
            get {
                return GetString("SelectDatabase");
            }
        }
        
        public static string NumberOfLostPacketsTT {
            get {
                return GetString("NumberOfLostPacketsTT");
            }
        }
        
        public static string CNC_UserProgramCreated {
            get {
                return GetString("CNC_UserProgramCreated");
            }
        }
        
        public static string FWVersion {
            get {
                return GetString("FWVersion");
            }
        }
        
        public static string EasyDataRecView_FIFOPosStatus10 {
            get {
                return GetString("EasyDataRecView_FIFOPosStatus10");
            }
        }
        
        public static string SaveToSelectedDatabase {
            get {
                return GetString("SaveToSelectedDatabase");
            }
        }
        
        public static string RequestedVectorCreated {
            get {
                return GetString("RequestedVectorCreated");
            }
        }
        
        public static string ModeSwitching_ForceSettlingToleranceToolTip {
            get {
                return GetString("ModeSwitching_ForceSettlingToleranceToolTip");
            }
        }
        
        public static string Close {
            get {
                return GetString("Close");
            }
        }
        
        public static string Menu_ShowHelp {
            get {
                return GetString("Menu_ShowHelp");
            }
        }
        
        public static string Operation_FullAutoTune {
            get {
                return GetString("Operation_FullAutoTune");
            }
        }
        
        public static string CommunicationConnection_Info_ConnectionTestedSuccessfully {
            get {
                return GetString("CommunicationConnection_Info_ConnectionTestedSuccessfully");
            }
        }
        
        public static string One {
            get {
                return GetString("One");
            }
        }
        
        public static string Status_Trck {
            get {
                return GetString("Status_Trck");
            }
        }
        
        public static string TrajectoryView_Loading {
            get {
                return GetString("TrajectoryView_Loading");
            }
        }
        
        public static string IdeControl_NewProject {
            get {
                return GetString("IdeControl_NewProject");
            }
        }
        
        public static string TT_VelFFW {
            get {
                return GetString("TT_VelFFW");
            }
        }
        
        public static string Error_ControllerLogFailed {
            get {
                return GetString("Error_ControllerLogFailed");
            }
        }
        
        public static string Error_StatusParsingFailed {
            get {
                return GetString("Error_StatusParsingFailed");
            }
        }
        
        public static string Action_Disable {
            get {
                return GetString("Action_Disable");
            }
        }
        
        public static string DistReject_WrongCM {
            get {
                return GetString("DistReject_WrongCM");
            }
        }
        
        public static string ALS_AdvancedView_SmallerPositionError_Help {
            get {
                return GetString("ALS_AdvancedView_SmallerPositionError_Help");
            }
        }
        
        public static string Statuses_Calculated {
            get {
                return GetString("Statuses_Calculated");
            }
        }
        
        public static string AnalysisFrequency_NotEnoughDataPoints {
            get {
                return GetString("AnalysisFrequency_NotEnoughDataPoints");
            }
        }
        
        public static string PeakCurrentRequired {
            get {
                return GetString("PeakCurrentRequired");
            }
        }
        
        public static string EncoderModel {
            get {
                return GetString("EncoderModel");
            }
        }
        
        public static string AutoTuningParametersMessage {
            get {
                return GetString("AutoTuningParametersMessage");
            }
        }
        
        public static string TuneSetup_InvalidStateError {
            get {
                return GetString("TuneSetup_InvalidStateError");
            }
        }
        
        public static string PulseDirection_InputFactorDenTip {
            get {
                return GetString("PulseDirection_InputFactorDenTip");
            }
        }
        
        public static string Printf_FormatSpecifiersMismatch {
            get {
                return GetString("Printf_FormatSpecifiersMismatch");
            }
        }
        
        public static string SegRelAbs_AbsoluteTip {
            get {
                return GetString("SegRelAbs_AbsoluteTip");
            }
        }
        
        public static string CiFaults_9 {
            get {
                return GetString("CiFaults_9");
            }
        }
        
        public static string MoveToLastPosOfIndexDescription {
            get {
                return GetString("MoveToLastPosOfIndexDescription");
            }
        }
        
        public static string IdeStatuses_RunToolTip {
            get {
                return GetString("IdeStatuses_RunToolTip");
            }
        }
        
        public static string Main {
            get {
                return GetString("Main");
            }
        }
        
        public static string Error_CycleTimeZero {
            get {
                return GetString("Error_CycleTimeZero");
            }
        }
        
        public static string RefreshSnapshot {
            get {
                return GetString("RefreshSnapshot");
            }
        }
        
        public static string Arrays_TimeShiftToolTip {
            get {
                return GetString("Arrays_TimeShiftToolTip");
            }
        }
        
        public static string Temperature_MotorTemp_NoSensor {
            get {
                return GetString("Temperature_MotorTemp_NoSensor");
            }
        }
        
        public static string Download {
            get {
                return GetString("Download");
            }
        }
        
        public static string FloatingSupport_Support2 {
            get {
                return GetString("FloatingSupport_Support2");
            }
        }
        
        public static string LongTrajectoryView_Note {
            get {
                return GetString("LongTrajectoryView_Note");
            }
        }
        
        public static string EventControl_PulsePolarityTT {
            get {
                return GetString("EventControl_PulsePolarityTT");
            }
        }
        
        public static string LoadToControllerTT {
            get {
                return GetString("LoadToControllerTT");
            }
        }
        
        public static string ConstSpeed_AccelToolTip {
            get {
                return GetString("ConstSpeed_AccelToolTip");
            }
        }
        
        public static string FloatingToolsTip {
            get {
                return GetString("FloatingToolsTip");
            }
        }
        
        public static string PositiveGainMargin {
            get {
                return GetString("PositiveGainMargin");
            }
        }
        
        public static string OperMode_CyclicSyncPosition {
            get {
                return GetString("OperMode_CyclicSyncPosition");
            }
        }
        
        public static string FloatingSupport_Date {
            get {
                return GetString("FloatingSupport_Date");
            }
        }
        
        public static string Status_Tracking {
            get {
                return GetString("Status_Tracking");
            }
        }
        
        public static string RequiresAnalogInput {
            get {
                return GetString("RequiresAnalogInput");
            }
        }
        
        public static string TriggerType_ManuallyForced {
            get {
                return GetString("TriggerType_ManuallyForced");
            }
        }
        
        public static string CiInfo_Title {
            get {
                return GetString("CiInfo_Title");
            }
        }
        
        public static string Seg_Wait_IndexExceedsMax {
            get {
                return GetString("Seg_Wait_IndexExceedsMax");
            }
        }
        
        public static string ALS_AdvancedView_FasterPTPSettlingTime {
            get {
                return GetString("ALS_AdvancedView_FasterPTPSettlingTime");
            }
        }
        
        public static string DeadBand {
            get {
                return GetString("DeadBand");
            }
        }
        
        public static string DataRecVectorsChartM_RemoteUnitDisconnected {
            get {
                return GetString("DataRecVectorsChartM_RemoteUnitDisconnected");
            }
        }
        
        public static string FastIdent_MotorStoppedUnexpectedly {
            get {
                return GetString("FastIdent_MotorStoppedUnexpectedly");
            }
        }
        
        public static string StaticBrakeMode1 {
            get {
                return GetString("StaticBrakeMode1");
            }
        }
        
        public static string Spline_ActiveAxisNotMember {
            get {
                return GetString("Spline_ActiveAxisNotMember");
            }
        }
        
        public static string IGBTFaultToolTip {
            get {
                return GetString("IGBTFaultToolTip");
            }
        }
        
        public static string UserParamIndexToolTip {
            get {
                return GetString("UserParamIndexToolTip");
            }
        }
        
        public static string OperMode_Homing {
            get {
                return GetString("OperMode_Homing");
            }
        }
        
        public static string MinimalCurrentToActivateProtection {
            get {
                return GetString("MinimalCurrentToActivateProtection");
            }
        }
        
        public static string CurrentOpenLoop_ElectAngleToolTip {
            get {
                return GetString("CurrentOpenLoop_ElectAngleToolTip");
            }
        }
        
        public static string RemoteCANAssignDesc {
            get {
                return GetString("RemoteCANAssignDesc");
            }
        }
        
        public static string SlowApproach_ChangeSpeedAt {
            get {
                return GetString("SlowApproach_ChangeSpeedAt");
            }
        }
        
        public static string Shortcut_EmptyFile {
            get {
                return GetString("Shortcut_EmptyFile");
            }
        }
        
        public static string SplineType_NaturalInterpolation {
            get {
                return GetString("SplineType_NaturalInterpolation");
            }
        }
        
        public static string DualSingleModeSelection {
            get {
                return GetString("DualSingleModeSelection");
            }
        }
        
        public static string ConvertFromG_ExtruderPtpFeedRate {
            get {
                return GetString("ConvertFromG_ExtruderPtpFeedRate");
            }
        }
        
        public static string CNC_LoadFailed {
            get {
                return GetString("CNC_LoadFailed");
            }
        }
        
        public static string Group_MaxParamsExceeded {
            get {
                return GetString("Group_MaxParamsExceeded");
            }
        }
        
        public static string UserProgramEditorAndDebugger {
            get {
                return GetString("UserProgramEditorAndDebugger");
            }
        }
        
        public static string NotSupportedStr {
            get {
                return GetString("NotSupportedStr");
            }
        }
        
        public static string Error_ConsecutiveIterationsDelta {
            get {
                return GetString("Error_ConsecutiveIterationsDelta");
            }
        }
        
        public static string FIFOPosCycleToolTip {
            get {
                return GetString("FIFOPosCycleToolTip");
            }
        }
        
        public static string AnalogSineCosine {
            get {
                return GetString("AnalogSineCosine");
            }
        }
        
        public static string NoteEncDir {
            get {
                return GetString("NoteEncDir");
            }
        }
        
        public static string FaultyFPGA {
            get {
                return GetString("FaultyFPGA");
            }
        }
        
        public static string SpeedLabel {
            get {
                return GetString("SpeedLabel");
            }
        }
        
        public static string PosGain {
            get {
                return GetString("PosGain");
            }
        }
        
        public static string SafetyLimitsOpenLoop {
            get {
                return GetString("SafetyLimitsOpenLoop");
            }
        }
        
        public static string GapSuggest_WithinDistance {
            get {
                return GetString("GapSuggest_WithinDistance");
            }
        }
        
        public static string LoadMovingMass {
            get {
                return GetString("LoadMovingMass");
            }
        }
        
        public static string Error_ValidRangeUnknown {
            get {
                return GetString("Error_ValidRangeUnknown");
            }
        }
        
        public static string WaitingForSettling {
            get {
                return GetString("WaitingForSettling");
            }
        }
        
        public static string RemoteFPGA_VersionMismatch {
            get {
                return GetString("RemoteFPGA_VersionMismatch");
            }
        }
        
        public static string IdeControl_Edit {
            get {
                return GetString("IdeControl_Edit");
            }
        }
        
        public static string Mian_KillAllTip {
            get {
                return GetString("Mian_KillAllTip");
            }
        }
        
        public static string ConfigView_InvalidConfigFileFormat {
            get {
                return GetString("ConfigView_InvalidConfigFileFormat");
            }
        }
        
        public static string GlobalVarDescription {
            get {
                return GetString("GlobalVarDescription");
            }
        }
        
        public static string ModelUseV_ModelRangeTooltip {
            get {
                return GetString("ModelUseV_ModelRangeTooltip");
            }
        }
        
        public static string GeneralShortcutsList {
            get {
                return GetString("GeneralShortcutsList");
            }
        }
        
        public static string System {
            get {
                return GetString("System");
            }
        }
        
        public static string DCControl_DuplicatedToControllerCCC {
            get {
                return GetString("DCControl_DuplicatedToControllerCCC");
            }
        }
        
        public static string FloatingHealth_PleaseReferToManagePreferences {
            get {
                return GetString("FloatingHealth_PleaseReferToManagePreferences");
            }
        }
        
        public static string Load {
            get {
                return GetString("Load");
            }
        }
        
        public static string CalculateCloseLoopForActiveDesign_InvalidBW {
            get {
                return GetString("CalculateCloseLoopForActiveDesign_InvalidBW");
            }
        }
        
        public static string SetupView_IterationsWithin {
            get {
                return GetString("SetupView_IterationsWithin");
            }
        }
        
        public static string Seg_CornerParams_AxisAccelRange {
            get {
                return GetString("Seg_CornerParams_AxisAccelRange");
            }
        }
        
        public static string ALS_ExpertView_Fine {
            get {
                return GetString("ALS_ExpertView_Fine");
            }
        }
        
        public static string FloatingTacho_ChartTimeFrame {
            get {
                return GetString("FloatingTacho_ChartTimeFrame");
            }
        }
        
        public static string EthernetRefreshRateNote {
            get {
                return GetString("EthernetRefreshRateNote");
            }
        }
        
        public static string Encoder_Third {
            get {
                return GetString("Encoder_Third");
            }
        }
        
        public static string ZFilterBlockSpecialArea_Bode {
            get {
                return GetString("ZFilterBlockSpecialArea_Bode");
            }
        }
        
        public static string EventControl_EventRollCntrTT {
            get {
                return GetString("EventControl_EventRollCntrTT");
            }
        }
        
        public static string Type {
            get {
                return GetString("Type");
            }
        }
        
        public static string GlobalSetup_Speed {
            get {
                return GetString("GlobalSetup_Speed");
            }
        }
        
        public static string Tab_FineAdjustHalls {
            get {
                return GetString("Tab_FineAdjustHalls");
            }
        }
        
        public static string NormalBlockBaseWnd_GapToolTip {
            get {
                return GetString("NormalBlockBaseWnd_GapToolTip");
            }
        }
        
        public static string ConvertFromG_ExtruderResolution {
            get {
                return GetString("ConvertFromG_ExtruderResolution");
            }
        }
        
        public static string Disable_Null {
            get {
                return GetString("Disable_Null");
            }
        }
        
        public static string ProjectExplorer_FailedOpeningProject {
            get {
                return GetString("ProjectExplorer_FailedOpeningProject");
            }
        }
        
        public static string MainAmp1 {
            get {
                return GetString("MainAmp1");
            }
        }
        
        public static string SinCosSquared {
            get {
                return GetString("SinCosSquared");
            }
        }
        
        public static string DirectionChangeDelay {
            get {
                return GetString("DirectionChangeDelay");
            }
        }
        
        public static string Tooltip_ArmFeature {
            get {
                return GetString("Tooltip_ArmFeature");
            }
        }
        
        public static string GearLL {
            get {
                return GetString("GearLL");
            }
        }
        
        public static string FirstElement {
            get {
                return GetString("FirstElement");
            }
        }
        
        public static string VectorMotion_ArcDirTip {
            get {
                return GetString("VectorMotion_ArcDirTip");
            }
        }
        
        public static string Tools_User_CancelAllToolTip {
            get {
                return GetString("Tools_User_CancelAllToolTip");
            }
        }
        
        public static string Seconds {
            get {
                return GetString("Seconds");
            }
        }
        
        public static string TimeValuesMustBeAscending {
            get {
                return GetString("TimeValuesMustBeAscending");
            }
        }
        
        public static string DataRecStr {
            get {
                return GetString("DataRecStr");
            }
        }
        
        public static string SegVectorParams_DecelInputTip {
            get {
                return GetString("SegVectorParams_DecelInputTip");
            }
        }
        
        public static string SplineBufferView_MemberAxes {
            get {
                return GetString("SplineBufferView_MemberAxes");
            }
        }
        
        public static string Status_RestoringControllerParams {
            get {
                return GetString("Status_RestoringControllerParams");
            }
        }
        
        public static string ConvertFromG_UniqueGenDataIndexes {
            get {
                return GetString("ConvertFromG_UniqueGenDataIndexes");
            }
        }
        
        public static string EventSelect {
            get {
                return GetString("EventSelect");
            }
        }
        
        public static string Error_AfrFileMustContainPlant {
            get {
                return GetString("Error_AfrFileMustContainPlant");
            }
        }
        
        public static string ManagementTools {
            get {
                return GetString("ManagementTools");
            }
        }
        
        public static string ApplyPosCommand1 {
            get {
                return GetString("ApplyPosCommand1");
            }
        }
        
        public static string OperMode_Acceleration {
            get {
                return GetString("OperMode_Acceleration");
            }
        }
        
        public static string AutoSave {
            get {
                return GetString("AutoSave");
            }
        }
        
        public static string JitterView_FailuresThreshold {
            get {
                return GetString("JitterView_FailuresThreshold");
            }
        }
        
        public static string AuxVelocity {
            get {
                return GetString("AuxVelocity");
            }
        }
        
        public static string HelpWnd_UserProgramTasks {
            get {
                return GetString("HelpWnd_UserProgramTasks");
            }
        }
        
        public static string IdentSetup_MaximalExcitationAmplitude {
            get {
                return GetString("IdentSetup_MaximalExcitationAmplitude");
            }
        }
        
        public static string DrawEntriesList_RemoveAllConfirmation {
            get {
                return GetString("DrawEntriesList_RemoveAllConfirmation");
            }
        }
        
        public static string I2TDisableMotor {
            get {
                return GetString("I2TDisableMotor");
            }
        }
        
        public static string Status_Sim {
            get {
                return GetString("Status_Sim");
            }
        }
        
        public static string Statuses_EstimatedQuality {
            get {
                return GetString("Statuses_EstimatedQuality");
            }
        }
        
        public static string ControlLoopToolTip {
            get {
                return GetString("ControlLoopToolTip");
            }
        }
        
        public static string HomingStep_SetReversePositionLimit {
            get {
                return GetString("HomingStep_SetReversePositionLimit");
            }
        }
        
        public static string MotorEnabledWarning {
            get {
                return GetString("MotorEnabledWarning");
            }
        }
        
        public static string DCControl_OfflineModeWarning {
            get {
                return GetString("DCControl_OfflineModeWarning");
            }
        }
        
        public static string CNC_SpatEventsSetupDescription {
            get {
                return GetString("CNC_SpatEventsSetupDescription");
            }
        }
        
        public static string PropertiesBlockDialogWindow_BackgroundNotSupported {
            get {
                return GetString("PropertiesBlockDialogWindow_BackgroundNotSupported");
            }
        }
        
        public static string AutoTuneWindow_InitialParametersRun {
            get {
                return GetString("AutoTuneWindow_InitialParametersRun");
            }
        }
        
        public static string ModelUploadDownload_InvalidIntegralsWithLowPole {
            get {
                return GetString("ModelUploadDownload_InvalidIntegralsWithLowPole");
            }
        }
        
        public static string LockControl_LockPosition {
            get {
                return GetString("LockControl_LockPosition");
            }
        }
        
        public static string BitStatSetup_ParameterToolTip {
            get {
                return GetString("BitStatSetup_ParameterToolTip");
            }
        }
        
        public static string DCCtoC_Result_SchemeNotFoundInMemories {
            get {
                return GetString("DCCtoC_Result_SchemeNotFoundInMemories");
            }
        }
        
        public static string ALS_TuneQualityReport_BW {
            get {
                return GetString("ALS_TuneQualityReport_BW");
            }
        }
        
        public static string HeaderFileDirectiveError {
            get {
                return GetString("HeaderFileDirectiveError");
            }
        }
        
        public static string TrigTypeInfoText_OutOfRange {
            get {
                return GetString("TrigTypeInfoText_OutOfRange");
            }
        }
        
        public static string AxisMember_Divider {
            get {
                return GetString("AxisMember_Divider");
            }
        }
        
        public static string Error_InvalidConditionMask {
            get {
                return GetString("Error_InvalidConditionMask");
            }
        }
        
        public static string StopMotion {
            get {
                return GetString("StopMotion");
            }
        }
        
        public static string MotionView_JerkInAccToolTip {
            get {
                return GetString("MotionView_JerkInAccToolTip");
            }
        }
        
        public static string Common_GapTooHigh {
            get {
                return GetString("Common_GapTooHigh");
            }
        }
        
        public static string Error_ReptWait {
            get {
                return GetString("Error_ReptWait");
            }
        }
        
        public static string Velocity {
            get {
                return GetString("Velocity");
            }
        }
        
        public static string DesignMain_MaxPlantsReached {
            get {
                return GetString("DesignMain_MaxPlantsReached");
            }
        }
    }
}
