namespace QualaTix {
    

    /// <summary>
    ///  A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Local {
        
        /// <summary>
        ///  Looks up a localized string similar to Invalid Graph Request Error.
        /// </summary>
        public static string InvalidGraphRequestError {
            get {
                return GetString("InvalidGraphRequestError");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Info_ProductInfo.
        /// </summary>
        public static string ProductInfo {
            get {
                return GetString("ProductInfo");
            }
        }

        /// <summary>
        ///  Looks up a localized string similar to Start and Goal.
        /// </summary>
        public static string FposView_Samples {
            get {
                return GetString("FposView_Samples");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Convert From G: the first segment returned from the conversion is not Linear, to fix a Start and Goal points are being added... 
        ///.
        /// </summary>
        public static string ConvertG_ToXML_FirstSegmentMustBeLinear {
            get {
                return GetString("ConvertG_ToXML_FirstSegmentMustBeLinear");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to FLS Encountered.
        /// </summary>
        public static string FposView_FLSEncountered {
            get {
                return GetString("FposView_FLSEncountered");
            }
        }

        /// <summary>
        ///  Looks up a localized string similar to Error: The action ID does not designated a predefined action. The label will not be set..
        /// </summary>
        public static string Error_InvalidActionLabel {
            get {
                return GetString("Error_InvalidActionLabel");
            }
        }

        /// <summary>
        ///  Looks up a localized string similar to Clear.
        /// </summary>
        public static string AxisStatus_ClearErrorLog {
            get {
                return GetString("AxisStatus_ClearErrorLog");
            }
        }

        /// <summary>
        ///  Looks up a localized string similar to Note: after writing to RAM, you need to save the drive parameters..
        /// </summary>
        public static string ConfigFeedbackTamagawa_WriteToolTip {
            get {
                return GetString("ConfigFeedbackTamagawa_WriteToolTip");
            }
        }

        /// <summary>
        ///  Looks up a localized string similar to Searching for RS232/USB connected units....
        /// </summary>
        public static string Searching_RS232_USB {
            get {
                return GetString("Searching_RS232_USB");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to MaxContCurrent.
        /// </summary>
        public static string FwIdentityView_MaxContCL {
            get {
                return GetString("FwIdentityView_MaxContCL");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Stop recording command failed..
        /// </summary>
        public static string GraphicViewerControl_StopRecordingCommandFailed {
            get {
                return GetString("GraphicViewerControl_StopRecordingCommandFailed");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to The following shortcut keys have already been assigned and will be overwritten:.
        /// </summary>
        public static string Shortcut_OverrideConfirm {
            get {
                return GetString("Shortcut_OverrideConfirm");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Auxiliary encoder filter response = new = stable (320 Hz)&lt;br/&gt;Auxiliary encoder filter response = old (up to 2660 Hz).
        /// </summary>
        public static string AuxEncFiltHelpText {
            get {
                return GetString("AuxEncFiltHelpText");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Falling Edge..
        /// </summary>
        public static string LockControl_FallingEdge {
            get {
                return GetString("LockControl_FallingEdge");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Runs a brief jog motion in Hall-Effect position intervals and uses the change of the encoder over that position to determine the direction (right or left indexed).
        /// </summary>
        public static string AutoPhasing_HallsAngleTooltip {
            get {
                return GetString("AutoPhasing_HallsAngleTooltip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Add to Group.
        /// </summary>
        public static string AddToGroup {
            get {
                return GetString("AddToGroup");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Save As....
        /// </summary>
        public static string SaveAs {
            get {
                return GetString("SaveAs");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Optimize.
        /// </summary>
        public static string ALS_ExpertView_Optimize {
            get {
                return GetString("ALS_ExpertView_Optimize");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Acceleration Feed-forward.
        /// </summary>
        public static string OptimizationParam_AccelFeedForward {
            get {
                return GetString("OptimizationParam_AccelFeedForward");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Cutoff frequency of first derivative of Position Error (Hz).
        /// </summary>
        public static string DistReject_DistRejectionUPMode {
            get {
                return GetString("DistReject_DistRejectionUPMode");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Motor position follows master device position.
        /// </summary>
        public static string Gearing_DirectModeDescription {
            get {
                return GetString("Gearing_DirectModeDescription");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Ignore Ext ADC, When Smaller Than.
        /// </summary>
        public static string SetupView_PercentThreshold {
            get {
                return GetString("SetupView_PercentThreshold");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Ignore speed jumps between segments..
        /// </summary>
        public static string SegSetMaxVelJump_IgnoreTip {
            get {
                return GetString("SegSetMaxVelJump_IgnoreTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Not in use.
        /// </summary>
        public static string Tools_User_NonActive {
            get {
                return GetString("Tools_User_NonActive");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Dead Band on drive (Encoder Counts).
        /// </summary>
        public static string DeadBandTT {
            get {
                return GetString("DeadBandTT");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Position feedback scaling factor.
        /// </summary>
        public static string AxisSetup_Factor {
            get {
                return GetString("AxisSetup_Factor");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Maximum Ip*.
        /// </summary>
        public static string IdentSetup_Current {
            get {
                return GetString("IdentSetup_Current");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Perform PSD (Zoomed Plot).
        /// </summary>
        public static string ContextMenuHandler_PerformPSD_Zoomed {
            get {
                return GetString("ContextMenuHandler_PerformPSD_Zoomed");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to The following tool is not implemented: .
        /// </summary>
        public static string Error_MainToolNotImplemented {
            get {
                return GetString("Error_MainToolNotImplemented");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Specify the maximum acceptable thresholds for this Event to occur, as compared to the pre-planned event table. Setting either or both to zero will neglect testing this value..
        /// </summary>
        public static string ConstVelView_MaxDesiredVelocityErrorTextBoxTT {
            get {
                return GetString("ConstVelView_MaxDesiredVelocityErrorTextBoxTT");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Position Error (User Logged).
        /// </summary>
        public static string Chart_LinearPositionError {
            get {
                return GetString("Chart_LinearPositionError");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to The wait time is too large.
        /// </summary>
        public static string Spring_WaitTimeLarge {
            get {
                return GetString("Spring_WaitTimeLarge");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Set current table data at a higher rate to the active drive..
        /// </summary>
        public static string NonBlockingUploadTT {
            get {
                return GetString("NonBlockingUploadTT");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Right click variable to see available display formats.
        /// </summary>
        public static string Watch_Tooltip_RightClick {
            get {
                return GetString("Watch_Tooltip_RightClick");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Click on this button after selecting the unit and transportation media (How do I know?).
        /// </summary>
        public static string ConnectTT {
            get {
                return GetString("ConnectTT");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Failed calculating gain/phase margins for current designed position loop controller parameters..
        /// </summary>
        public static string PlantParamsModel_FailedCalculatingMargins {
            get {
                return GetString("PlantParamsModel_FailedCalculatingMargins");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to No Filter.
        /// </summary>
        public static string NoFilter {
            get {
                return GetString("NoFilter");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to File type not supported for selected controller..
        /// </summary>
        public static string DesignMain_FileTypeNotSupported {
            get {
                return GetString("DesignMain_FileTypeNotSupported");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Writing to controller.
        /// </summary>
        public static string ModelUseV_WriteToControllerTooltip {
            get {
                return GetString("ModelUseV_WriteToControllerTooltip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Event distance must be greater than zero..
        /// </summary>
        public static string EventControl_EventDistanceGreaterThanZero {
            get {
                return GetString("EventControl_EventDistanceGreaterThanZero");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Specify an offset-value to monitor..
        /// </summary>
        public static string Tools_User_OffsetToolTip {
            get {
                return GetString("Tools_User_OffsetToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Enable Lock Control: defines the lock-mechanism and the drive outputs in lock mode..
        /// </summary>
        public static string LockEnableToolTip {
            get {
                return GetString("LockEnableToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Note that SpeedOnlyFactor is 1 by default in CNC mode. Therefore, the motor axis will not rotate if Scale Factor is not changed. Also note that if a machine motor and other axes are cascaded in sequence, their (linear) velocity are multiplied by a factor denoted by SpeedOnlyFactor as they are passed from one to another..
        /// </summary>
        public static string CncView_SpeedOnlyFactorToolTip {
            get {
                return GetString("CncView_SpeedOnlyFactorToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to AQB.
        /// </summary>
        public static string Config_VirtualEnc_AQuadB {
            get {
                return GetString("Config_VirtualEnc_AQuadB");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Cancel.
        /// </summary>
        public static string ALS_BottomRegionNoRun_CancelAutoTune {
            get {
                return GetString("ALS_BottomRegionNoRun_CancelAutoTune");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Cosine Offset.
        /// </summary>
        public static string CosineOffset {
            get {
                return GetString("CosineOffset");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to IDE thread paused due to an error..
        /// </summary>
        public static string IdeStatuses_ThreadHaltedErrorToolTip {
            get {
                return GetString("IdeStatuses_ThreadHaltedErrorToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Cyclic Buffer Size.
        /// </summary>
        public static string CyclicBufferSize {
            get {
                return GetString("CyclicBufferSize");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Halt Operation.
        /// </summary>
        public static string HelpWnd_HaltOperations {
            get {
                return GetString("HelpWnd_HaltOperations");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Number of logged packets..
        /// </summary>
        public static string NumberOfLoggedPacketsTT {
            get {
                return GetString("NumberOfLoggedPacketsTT");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Estimation process timeout has been exceeded. Closing estimation process….
        /// </summary>
        public static string EstimationProcessTimeout {
            get {
                return GetString("EstimationProcessTimeout");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Zero-Signal Position.
        /// </summary>
        public static string ZeroSignalPosition {
            get {
                return GetString("ZeroSignalPosition");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Power Spectral Density.
        /// </summary>
        public static string PSD {
            get {
                return GetString("PSD");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to used to initiate the algorithm on its rising-edge..
        /// </summary>
        public static string TrigTypeInfoText_RisingEdge {
            get {
                return GetString("TrigTypeInfoText_RisingEdge");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Defines the starting magnitude of the percentage of range to be injected..
        /// </summary>
        public static string IdentExcitationTable_StartAmplitudeTT {
            get {
                return GetString("IdentExcitationTable_StartAmplitudeTT");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Shortcut Table.
        /// </summary>
        public static string Text_ShortcutTableHeader {
            get {
                return GetString("Text_ShortcutTableHeader");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Set a maximum allowed Jerk for the vector before activating this option..
        /// </summary>
        public static string VectorMotion_ConfigureJerkTip {
            get {
                return GetString("VectorMotion_ConfigureJerkTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Declares the end of a function’s region in the program.
        ///FEATURES: Used on functions’ exit. An end given without a declared function will NOT be accepted..
        /// </summary>
        public static string EndOfFuncDesc {
            get {
                return GetString("EndOfFuncDesc");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Amplifier.
        /// </summary>
        public static string CiType_Amplifier {
            get {
                return GetString("CiType_Amplifier");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Max. Motion Time.
        /// </summary>
        public static string PtpMotionView_SingleMotionTimeout {
            get {
                return GetString("PtpMotionView_SingleMotionTimeout");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Array Index.
        /// </summary>
        public static string WatchWindow_ArrayIndex {
            get {
                return GetString("WatchWindow_ArrayIndex");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Range 0-16777215 (can also be input/read in hex, notation 0x...). For example motor list's 1965332 (7 digits) which translates to 387D14 (six notations)..
        /// </summary>
        public static string ConfigFeedbackTamagawa_EncAbsAddrToolTip {
            get {
                return GetString("ConfigFeedbackTamagawa_EncAbsAddrToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Nothing to upload.
        /// </summary>
        public static string ParametersUpload_NoParameters {
            get {
                return GetString("ParametersUpload_NoParameters");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Object not resolved in objects' DB..
        /// </summary>
        public static string ObjectsDB_UnresolvedDBKey {
            get {
                return GetString("ObjectsDB_UnresolvedDBKey");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Direction.
        /// </summary>
        public static string ComboBoxItem_Direction {
            get {
                return GetString("ComboBoxItem_Direction");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Relative.
        /// </summary>
        public static string Relative {
            get {
                return GetString("Relative");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Supplied Bus Voltage.
        /// </summary>
        public static string SuppliedBusVoltage {
            get {
                return GetString("SuppliedBusVoltage");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Note that the interaction between the parameters Hall Reversal and Encoder Reversal determine the nominal direction..
        /// </summary>
        public static string Encoder_Tooltip2 {
            get {
                return GetString("Encoder_Tooltip2");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Add Inject Text.
        /// </summary>
        public static string AddInjectText {
            get {
                return GetString("AddInjectText");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Design Name.
        /// </summary>
        public static string DesignName {
            get {
                return GetString("DesignName");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Complex switch expression isn’t supported..
        /// </summary>
        public static string ComplexSwitchExpressionNotSupportedError {
            get {
                return GetString("ComplexSwitchExpressionNotSupportedError");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Block Down Sampling Gap.
        /// </summary>
        public static string NormalBlockBaseWnd_BlockDownSamplingGap {
            get {
                return GetString("NormalBlockBaseWnd_BlockDownSamplingGap");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Move to forward position limit.
        /// </summary>
        public static string HomingStep_SetForwardPositionLimit {
            get {
                return GetString("HomingStep_SetForwardPositionLimit");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Logarithmic.
        /// </summary>
        public static string Logarithmic {
            get {
                return GetString("Logarithmic");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Outputs settings exceed maximum limit..
        /// </summary>
        public static string OutputsExceedMaxLimit {
            get {
                return GetString("OutputsExceedMaxLimit");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Maximal jitter must be greater than zero..
        /// </summary>
        public static string Error_MaximalJitterZero {
            get {
                return GetString("Error_MaximalJitterZero");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Unknown Mode.
        /// </summary>
        public static string OperMode_UnknownMode {
            get {
                return GetString("OperMode_UnknownMode");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Tests Sequence.
        /// </summary>
        public static string TestsSetup_TestsSequence {
            get {
                return GetString("TestsSetup_TestsSequence");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to RUN mode features are currently limited. Some of the numeric parameters that would enable RUN mode based commands, set by the user, will have no effect while performed by a non-RUN motion command. Countering this caveat is an existing option to implement the missing functionality by embedding RUN mode motion commands, directly or indirectly  from within a normal block’s code to enable explicit control over RUN mode motions.
        ///.
        /// </summary>
        public static string PropertiesBlockDialogWindow_IdleRunModeSelection {
            get {
                return GetString("PropertiesBlockDialogWindow_IdleRunModeSelection");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to 0 when the static brake isn't used..
        /// </summary>
        public static string StaticBrakeMode0 {
            get {
                return GetString("StaticBrakeMode0");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Flip right axis over vertical axis.
        /// </summary>
        public static string FlipRightToolTip {
            get {
                return GetString("FlipRightToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Use for Monitoring.
        /// </summary>
        public static string UseForMonitoring {
            get {
                return GetString("UseForMonitoring");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Name.
        /// </summary>
        public static string TestsSetup_Name {
            get {
                return GetString("TestsSetup_Name");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Monitored motion did not finish on desired final state (%1..
        /// </summary>
        public static string GetMotionsEndedState_MotionDidNotEndNormally {
            get {
                return GetString("GetMotionsEndedState_MotionDidNotEndNormally");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Set a virtual gearing ratio for slaving a virtual encoder to an axis feedback.
        /// </summary>
        public static string VirtualEncoderRatioTT {
            get {
                return GetString("VirtualEncoderRatioTT");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Use Correct Event Table
        /// </summary>
        public static string EventControl_UseCorrectedEventTable {
            get {
                return GetString("EventControl_UseCorrectedEventTable");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Force 1.
        /// </summary>
        public static string Force1 {
            get {
                return GetString("Force1");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Event Axis.
        /// </summary>
        public static string EventAxis {
            get {
                return GetString("EventAxis");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Click here to save the designed settings to a design file..
        /// </summary>
        public static string ModelUseV_SaveDesignFile {
            get {
                return GetString("ModelUseV_SaveDesignFile");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Discrete statuses are logged discretely in bits. Two statuses are written to separated bits..
        /// </summary>
        public static string User_DiscreteStatuses {
            get {
                return GetString("User_DiscreteStatuses");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Selects the type of injection signal to be applied. Note: If Add Inject is checked, type can not be Pink..
        /// </summary>
        public static string Command_InjectTypeToolTip {
            get {
                return GetString("Command_InjectTypeToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Oper Mode.
        /// </summary>
        public static string OperMode {
            get {
                return GetString("OperMode");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to NA.
        /// </summary>
        public static string NA {
            get {
                return GetString("NA");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Problem Description.
        /// </summary>
        public static string FloatingSupport_ProblemDescription {
            get {
                return GetString("FloatingSupport_ProblemDescription");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Dynamic data allocation exceeded the limit of available space..
        /// </summary>
        public static string DynamicAllocationSpaceExceededError {
            get {
                return GetString("DynamicAllocationSpaceExceededError");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Accel/Decel shaping is too high.
        /// </summary>
        public static string AlgName_AccelDecelShaping {
            get {
                return GetString("AlgName_AccelDecelShaping");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Select the axis to be displayed in the panel option and to have its virtual encoder trigger set. .
        /// </summary>
        public static string AxisSelectionTip {
            get {
                return GetString("AxisSelectionTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Number of motor’s North-South pole pairs is used for reporting position and velocity in user units.
        ///Note that this field does not correspond to any drive setting but influence the value assigned to setter variable C_USER_PARAM1.
        ///Note that this field does not reflect the actual pole pair number of the motor..
        /// </summary>
        public static string ToolTip_MotorPolesPairs {
            get {
                return GetString("ToolTip_MotorPolesPairs");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Watch window.
        /// </summary>
        public static string FloatingWindow_ParametersWatchTitle {
            get {
                return GetString("FloatingWindow_ParametersWatchTitle");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Continue.
        /// </summary>
        public static string ContinueCNC {
            get {
                return GetString("ContinueCNC");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Save to File (C_UPGainL, ScaleParam).
        /// </summary>
        public static string UPConfigView_PredefinedParametersToSnap {
            get {
                return GetString("UPConfigView_PredefinedParametersToSnap");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Load Ratio.
        /// </summary>
        public static string GearLoadLabel {
            get {
                return GetString("GearLoadLabel");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Off–Not in use.
        /// </summary>
        public static string Tools_User_ButtonToolTip {
            get {
                return GetString("Tools_User_ButtonToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Sign.
        /// </summary>
        public static string EventControl_SignText {
            get {
                return GetString("EventControl_SignText");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Use a low current level to allow enough motor movement during open loop measurements..
        /// </summary>
        public static string DesignIdentHelper_OpenLoopToolTip {
            get {
                return GetString("DesignIdentHelper_OpenLoopToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Motion Mode.
        /// </summary>
        public static string MotionMode {
            get {
                return GetString("MotionMode");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Are you sure you want to cancel recording? .
        /// </summary>
        public static string GraphicViewerControl_AreYouSureCancelRecording {
            get {
                return GetString("GraphicViewerControl_AreYouSureCancelRecording");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Task 1 is used internally for Tuning and Monitoring. Disable Tuning and Monitoring functionalities or set the program to start with this task to continue..
        /// </summary>
        public static string TaskOneReservedError {
            get {
                return GetString("TaskOneReservedError");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Options.
        /// </summary>
        public static string DefineVarTypeOptions {
            get {
                return GetString("DefineVarTypeOptions");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Clear Logged Data and Restart Logging.
        /// </summary>
        public static string ClearLoggedDataAndRestartLogging {
            get {
                return GetString("ClearLoggedDataAndRestartLogging");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Circle.
        /// </summary>
        public static string Circle {
            get {
                return GetString("Circle");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Close Anyway.
        /// </summary>
        public static string Confirm_CloseAnyway {
            get {
                return GetString("Confirm_CloseAnyway");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Ctrl BG.
        /// </summary>
        public static string BG {
            get {
                return GetString("BG");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Communication Disconnected.
        /// </summary>
        public static string CommunicationDisconnected {
            get {
                return GetString("CommunicationDisconnected");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Sets the output at the crossing of the sine/cosine signals. Changes from 16 to 8 top bits..
        /// </summary>
        public static string AnalogOffsetTT {
            get {
                return GetString("AnalogOffsetTT");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Unrecognized file type.
        /// </summary>
        public static string UnrecognizedFileTypeError {
            get {
                return GetString("UnrecognizedFileTypeError");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Newer CSV format is not supported by your drive. Please contact technical support..
        /// </summary>
        public static string ConfigView_NewerCSVNotSupported {
            get {
                return GetString("ConfigView_NewerCSVNotSupported");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Invalid memory allocation parameter..
        /// </summary>
        public static string InvalidAllocationParameterError {
            get {
                return GetString("InvalidAllocationParameterError");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Selects the way to apply block’s feedforward by velocity range.
        ///Gains not in the table are calculated by linear interpolation using the nearest gains..
        /// </summary>
        public static string Mode_ByVelocityRangeInterpolated {
            get {
                return GetString("Mode_ByVelocityRangeInterpolated");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Requested static memory allocation is within the range of currently allocated dynamic data..
        /// </summary>
        public static string StaticAllocationWithinDynamicRangeError {
            get {
                return GetString("StaticAllocationWithinDynamicRangeError");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Control action completed..
        /// </summary>
        public static string IdeControl_ProcessingCompleted {
            get {
                return GetString("IdeControl_ProcessingCompleted");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to ‡.
        /// </summary>
        public static string Invalid {
            get {
                return GetString("Invalid");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Trigger position exceeds range of desired position. Enter a new trigger position..
        /// </summary>
        public static string TriggerPositionExceedError {
            get {
                return GetString("TriggerPositionExceedError");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to This is the absolute position that the current motion will finish when it gets to its targeted position using the current motion profile.
        ///Note that If another motion command is executed before the current motion is finished then this value may become irrelevant..
        /// </summary>
        public static string ToFrom_PosToToolTip {
            get {
                return GetString("ToFrom_PosToToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to CW.
        /// </summary>
        public static string VectorMotion_CW {
            get {
                return GetString("VectorMotion_CW");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to PI Integrator mode (C_UPVITripEnable).
        /// </summary>
        public static string CurrentTuning_CurrentPIIntegral {
            get {
                return GetString("CurrentTuning_CurrentPIIntegral");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Convert From G: the second line is not 'linear interpolation G0'. The line was not converted..
        /// </summary>
        public static string ConvertG_ToXML_SecondLineMustBeG0 {
            get {
                return GetString("ConvertG_ToXML_SecondLineMustBeG0");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Select the communication protocol and port number, and then click Test..
        /// </summary>
        public static string TestConnection {
            get {
                return GetString("TestConnection");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to '#include' can be used to include a header file containing definitions.
        ///For example: '#include "Utils.h"'.
        ///The '#include' directive must be placed at the beginning of the file and before other commands..
        /// </summary>
        public static string PreprocessorIncludeDesc {
            get {
                return GetString("PreprocessorIncludeDesc");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Statuses disabled for LineCounter..
        /// </summary>
        public static string UPConfigView_StatusesDisabled {
            get {
                return GetString("UPConfigView_StatusesDisabled");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Data Format Will Be: 9600 Bps 1 Start Bit 8 Bit’s 1 Parity Bit 1 Stop Bit..
        /// </summary>
        public static string Info_RS232DataFormat {
            get {
                return GetString("Info_RS232DataFormat");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Selects the way to apply block’s feedforward by position range.
        ///Gains not in the table are calculated by linear interpolation using the nearest gains..
        /// </summary>
        public static string Mode_ByPositionRangeInterpolated {
            get {
                return GetString("Mode_ByPositionRangeInterpolated");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to • Fixed at the baud rate set on the drive's side. .
        /// </summary>
        public static string FixedBaudRateText {
            get {
                return GetString("FixedBaudRateText");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Controller's Parameters.
        /// </summary>
        public static string Statuses_ControllersParameters {
            get {
                return GetString("Statuses_ControllersParameters");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Error mapping type.
        /// </summary>
        public static string PanelConfig_ErrorMappingType {
            get {
                return GetString("PanelConfig_ErrorMappingType");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Step.
        /// </summary>
        public static string TestMode7 {
            get {
                return GetString("TestMode7");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Traversal jerk (0 – no jerk profile limitation).
        /// </summary>
        public static string SegVectorParams_Jerk {
            get {
                return GetString("SegVectorParams_Jerk");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to The auto-tune process converged..
        /// </summary>
        public static string AutoTune_ProcessConverged {
            get {
                return GetString("AutoTune_ProcessConverged");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to 3rd Order Low Pass.
        /// </summary>
        public static string PosFilter1 {
            get {
                return GetString("PosFilter1");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Current command in Amps*. Note that *1A=1000mA, 1mA=200 internal current units. The current command range is: 0–(K4 * I4 (why?)).
        /// </summary>
        public static string EstimateStepVoltWnd_StepCurrentRangeToolTip {
            get {
                return GetString("EstimateStepVoltWnd_StepCurrentRangeToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Finished calculating Position Loop parameters but current control parameters were not modified..
        /// </summary>
        public static string AutoTuneWindow_OptimizationCompleteControlParamsNotModified {
            get {
                return GetString("AutoTuneWindow_OptimizationCompleteControlParamsNotModified");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Close Outer Control Loops (PI + V) after parameters estimation.
        ///
        ///.
        /// </summary>
        public static string ForceTuning_ForceOverPIVLoop {
            get {
                return GetString("ForceTuning_ForceOverPIVLoop");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Accelnet Panel IDE.
        /// </summary>
        public static string OfflineAboutManager_Product {
            get {
                return GetString("OfflineAboutManager_Product");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Position Gap.
        /// </summary>
        public static string PositionGap {
            get {
                return GetString("PositionGap");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Linear.
        /// </summary>
        public static string ECAM_Master_InterpolationMethod {
            get {
                return GetString("ECAM_Master_InterpolationMethod");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Velocity/Current Feedforward should be used only for profiles where the input has no jerk content (i.e. step input, rectangular profile, trapezoidal profile). .
        /// </summary>
        public static string DesignMain_FfwNote {
            get {
                return GetString("DesignMain_FfwNote");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Save As Raw Master Slave File (X10 most).
        /// </summary>
        public static string SaveAsRawMasterSlaveFile {
            get {
                return GetString("SaveAsRawMasterSlaveFile");
            }
        }

        /// <summary>
        ///  Looks up a localized string similar to Floating Point functionality isn’t supported..
        /// </summary>
        public static string FloatFunctionalityNotSupportedError {
            get {
                return GetString("FloatFunctionalityNotSupportedError");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Use Minimal Gap Format [2,3,3,(3)].
        /// </summary>
        public static string TriggerDataV_UseMinimalGapFormat {
            get {
                return GetString("TriggerDataV_UseMinimalGapFormat");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Analog Inputs.
        /// </summary>
        public static string AnalogInputs {
            get {
                return GetString("AnalogInputs");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to End homing procedure.
        /// </summary>
        public static string HomingStep_EndHoming {
            get {
                return GetString("HomingStep_EndHoming");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to 5V over- current protection (on main drive board).
        /// </summary>
        public static string FiveVOverloadToolTip {
            get {
                return GetString("FiveVOverloadToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Force excitation frequency is zero. Enter a new value..
        /// </summary>
        public static string Force_FrequencyZero {
            get {
                return GetString("Force_FrequencyZero");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Position Command Amplitude.
        /// </summary>
        public static string PositionCommandAmplitude {
            get {
                return GetString("PositionCommandAmplitude");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Changes effectived only on next SafeCommutation execution (see Advanced tab) and V2.0!!.
        /// </summary>
        public static string MUINote {
            get {
                return GetString("MUINote");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Changes effectived only after this value is written to the drive..
        /// </summary>
        public static string SwitchingNote {
            get {
                return GetString("SwitchingNote");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to The derived maximum acceleration of all the axes triggered in this group, assuming that desired maximum axis velocity and the CNC max. (feed) velocity are reachable within this segment.
        ///.
        /// </summary>
        public static string ConvertFromG_MaxAxesAccel {
            get {
                return GetString("ConvertFromG_MaxAxesAccel");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Location.
        /// </summary>
        public static string CreateProjectItem_Location {
            get {
                return GetString("CreateProjectItem_Location");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Subsystem Name (for example: X-Axis).
        /// </summary>
        public static string FindWnd_SubsystemName {
            get {
                return GetString("FindWnd_SubsystemName");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Note: through the interface you can CP the entire string "ACCEL, SpeedMode{&lt;tab&gt;(AccelRate={&lt;space&gt;()Accel}())}", or a number which will be applied equally on both input table columns..
        /// </summary>
        public static string AxisMotion_AccelParamInfo {
            get {
                return GetString("AxisMotion_AccelParamInfo");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Open Snapshot after saving.
        /// </summary>
        public static string FloatingGraphicStatus_AutoOpenSnapshot {
            get {
                return GetString("FloatingGraphicStatus_AutoOpenSnapshot");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Inconsistent parameters, unable to perform upload..
        /// </summary>
        public static string ParametersUpload_InconsistentParameters {
            get {
                return GetString("ParametersUpload_InconsistentParameters");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Firmware version..
        /// </summary>
        public static string CiVersionTT {
            get {
                return GetString("CiVersionTT");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Design file not created, Failed running calculation..
        /// </summary>
        public static string DesignMain_FailedRunningCalculation {
            get {
                return GetString("DesignMain_FailedRunningCalculation");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Values to be written to drive memory (for example, V1.23 programmed as 1230000): .
        /// </summary>
        public static string DesignControlParams_Scaling_PosGainAccFFWVelFFWVelGain {
            get {
                return GetString("DesignControlParams_Scaling_PosGainAccFFWVelFFWVelGain");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Motor magnetic poles pair to be used for reporting position and velocity in user units.
        ///Note that this number is different from the physical pole pair number of the motor..
        /// </summary>
        public static string PolePairsTT {
            get {
                return GetString("PolePairsTT");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Log to file.
        /// </summary>
        public static string ToolTip_LED_Log {
            get {
                return GetString("ToolTip_LED_Log");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Invalid trigger type selected..
        /// </summary>
        public static string Seg_VectorParams_InvalidTriggerType {
            get {
                return GetString("Seg_VectorParams_InvalidTriggerType");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Not selected.
        /// </summary>
        public static string AutoPhasing_Mode0 {
            get {
                return GetString("AutoPhasing_Mode0");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Stop All.
        /// </summary>
        public static string StopAll {
            get {
                return GetString("StopAll");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Time Domain Performance.
        /// </summary>
        public static string TimeDomainPerformance {
            get {
                return GetString("TimeDomainPerformance");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Convert from G: not all G commands are supported.
        ///Not converted lines:
        ///
        ///.
        /// </summary>
        public static string ConvertFromG_MoreUnsupportedLines {
            get {
                return GetString("ConvertFromG_MoreUnsupportedLines");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Start sequential test.
        /// </summary>
        public static string RunSequence_StartTT {
            get {
                return GetString("RunSequence_StartTT");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Intensive Search.
        /// </summary>
        public static string ALS_AdvancedView_IntensiveSearch {
            get {
                return GetString("ALS_AdvancedView_IntensiveSearch");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Sine offset of sine signal (see C39). Defined by the drive..
        /// </summary>
        public static string InvalidSinOffset {
            get {
                return GetString("InvalidSinOffset");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Lower bound value should be a negative number..
        /// </summary>
        public static string Error_InvalidLowerBound {
            get {
                return GetString("Error_InvalidLowerBound");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Gantry functionality isn’t supported. Removing all gantry axes..
        /// </summary>
        public static string DesignMain_GantryNotSupported {
            get {
                return GetString("DesignMain_GantryNotSupported");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to denOrder.
        /// </summary>
        public static string HardCodedBlocksHelpTexts_FilterBlockDenominatorOrderParamName {
            get {
                return GetString("HardCodedBlocksHelpTexts_FilterBlockDenominatorOrderParamName");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Damping factor of 1st part.
        /// </summary>
        public static string ShapingInput_FirstDampingFactorToolTip {
            get {
                return GetString("ShapingInput_FirstDampingFactorToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Can be 1, 2 or 4 corresponding to the AccelNet unit selected scaling level..
        /// </summary>
        public static string InvalidMultiplier {
            get {
                return GetString("InvalidMultiplier");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Convert From G: Unlike AccelNet higher level coordinated motion, G-Code refers to the CNC syntax by which g-command circles are defined using a center point approach. Therefore, the details of the controller’s g-o commands as displayed bellow are only meaningful with the +C parameter, whether found before or after the circle’s destination, but NOT for circles (G2, G3) with starting point indexing! .
        /// </summary>
        public static string ConvertFromG_GCodeToACNCMapping {
            get {
                return GetString("ConvertFromG_GCodeToACNCMapping");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Requested current (Ip*) is close to or exceeds unit’s cont’s current (Ic*), so unit should not be operating in current control.
        ///.
        /// </summary>
        public static string VerifyCurrentRatings {
            get {
                return GetString("VerifyCurrentRatings");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Feature not available when user units are in use. Working with raw counter values..
        /// </summary>
        public static string FeatureNotAvailableWithUserUnits {
            get {
                return GetString("FeatureNotAvailableWithUserUnits");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Not Smooth.
        /// </summary>
        public static string AutoPhasing_Smooth {
            get {
                return GetString("AutoPhasing_Smooth");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to State and Update.
        /// </summary>
        public static string FunctionsBlockSpecialArea_StateUpdateTabHeader {
            get {
                return GetString("FunctionsBlockSpecialArea_StateUpdateTabHeader");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to for plant.
        /// </summary>
        public static string ForPlant {
            get {
                return GetString("ForPlant");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Scope Points.
        /// </summary>
        public static string ScopePoints {
            get {
                return GetString("ScopePoints");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Allow.
        /// </summary>
        public static string DesignMain_AllowButton {
            get {
                return GetString("DesignMain_AllowButton");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Failed saving log file..
        /// </summary>
        public static string Error_FailedSavingLogFile {
            get {
                return GetString("Error_FailedSavingLogFile");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Time.
        /// </summary>
        public static string TimeHeader {
            get {
                return GetString("TimeHeader");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Time between release of brake signal to when the drive is disabled..
        /// </summary>
        public static string BrakeLockTimeTT {
            get {
                return GetString("BrakeLockTimeTT");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Error: Commutation signals corrupted - error in the interpolation table corresponding to Hall Sensor.
        /// </summary>
        public static string CiFaults_8 {
            get {
                return GetString("CiFaults_8");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Show Lib.
        /// </summary>
        public static string CreateProjectItem_ShowLib {
            get {
                return GetString("CreateProjectItem_ShowLib");
            }
        }
        public static string AND {
            get {
                return GetString("AND");
            }
        }

        /// <summary>
        ///  Looks up a localized string similar to Add to Existing Chart.
        /// </summary>
        public static string AddToExistingChartTT {
            get {
                return GetString("AddToExistingChartTT");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Smaller of current and resulting velocity commanded is too high for motor velocity limits..
        /// </summary>
        public static string RunIdentification_FailedProcess {
            get {
                return GetString("RunIdentification_FailedProcess");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Declare the inserted text to be added to the code in order to define a loop’s label that can be accessed through a GOTO instruction..
        /// </summary>
        public static string GoToLabelDeclare {
            get {
                return GetString("GoToLabelDeclare");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Modifying these settings will modify the corresponding segment through segment’s properties.
        ///Pressing in 'Apply' button will enter the requested segment definition to code’s relevant functionality/block. .
        /// </summary>
        public static string ActionSetup_ParameterToolTip {
            get {
                return GetString("ActionSetup_ParameterToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Helix Pitch.
        /// </summary>
        public static string SegHelix_Pitch {
            get {
                return GetString("SegHelix_Pitch");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Step time must be greater than zero..
        /// </summary>
        public static string Error_InvalidStepTimeMin {
            get {
                return GetString("Error_InvalidStepTimeMin");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to The %e mode is not recognized. There is no additional information regarding this mode..
        /// </summary>
        public static string AboutThisMode_Unknown {
            get {
                return GetString("AboutThisMode_Unknown");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Applied on port.
        /// </summary>
        public static string AppliedOnPort {
            get {
                return GetString("AppliedOnPort");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Determines the internal variable to be observed..
        /// </summary>
        public static string Tools_User_EntryTypeToolTip {
            get {
                return GetString("Tools_User_EntryTypeToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Recorded data gap is too large..
        /// </summary>
        public static string GraphicViewerControl_RecordedDataGapTooBig {
            get {
                return GetString("GraphicViewerControl_RecordedDataGapTooBig");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to The measurements’ gain at highest frequency applied on drive is bigger than 2000. This value is irrelevant to the algorithm..
        /// </summary>
        public static string GainAtHighestFrequency {
            get {
                return GetString("GainAtHighestFrequency");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Increment Every.
        /// </summary>
        public static string Seg_6 {
            get {
                return GetString("Seg_6");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Failed loading parameters for controller of this model!\r\nOpening an empty project..
        /// </summary>
        public static string DesignMain_FailedLoadingParameters {
            get {
                return GetString("DesignMain_FailedLoadingParameters");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Add Inject Text.
        /// </summary>
        public static string IdentRunView_AddInjectText {
            get {
                return GetString("IdentRunView_AddInjectText");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Increasing the direct feedforward (i.e. C_UPPff[0]) value will eventually be needed for generating lock if the motor is under high load.
        ///In STRIPPED-ImpedancePK model, there are multiple force sensors at unknown locations along the shaft. In the presence of an external force such as the friction force of a brake shoe, high direct feedforward is necessary..
        /// </summary>
        public static string ALS_PM_GM_CLPG_AdjustWeights {
            get {
                return GetString("ALS_PM_GM_CLPG_AdjustWeights");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to disable Spring's Motor.
        /// </summary>
        public static string Spring_DisableSpringMotor {
            get {
                return GetString("Spring_DisableSpringMotor");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to A set of values indicating motor magnetic poles continuity..
        /// </summary>
        public static string CurrentTuning_PhaseDataToolTip {
            get {
                return GetString("CurrentTuning_PhaseDataToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Hysteresis time between current (position) limits..
        /// </summary>
        public static string HTimeToolTip {
            get {
                return GetString("HTimeToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Aborted.
        /// </summary>
        public static string Status_Aborted {
            get {
                return GetString("Status_Aborted");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Bits Value.
        /// </summary>
        public static string BitsValue {
            get {
                return GetString("BitsValue");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Add New.
        /// </summary>
        public static string ProjectExplorer_AddNew {
            get {
                return GetString("ProjectExplorer_AddNew");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Failed combining programs..
        /// </summary>
        public static string BatchConverter_MergeFailure {
            get {
                return GetString("BatchConverter_MergeFailure");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Motor On (By Stop/Abort).
        /// </summary>
        public static string DOutMode_MotorOn {
            get {
                return GetString("DOutMode_MotorOn");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Clear history failed (%^1)..
        /// </summary>
        public static string Error_ClearHistoryFailed {
            get {
                return GetString("Error_ClearHistoryFailed");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Creation Time.
        /// </summary>
        public static string CreationTime {
            get {
                return GetString("CreationTime");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to This parameter is sampled by the unit periodically but not applied automatically. This parameter is applied only at unit power on time..
        /// </summary>
        public static string Info_SampledByUnitAtPowerOn {
            get {
                return GetString("Info_SampledByUnitAtPowerOn");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Generating (quick) model.
        /// </summary>
        public static string FullModelFast {
            get {
                return GetString("FullModelFast");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Tuning Results: Position Loop.
        /// </summary>
        public static string AutoTuneWindow_Optimization {
            get {
                return GetString("AutoTuneWindow_Optimization");
            }
        }

        /// <summary>
        ///  Looks up a localized string similar to Maximum allowed position error.
        /// </summary>
        public static string PanelConfig_MaxVelocityError {
            get {
                return GetString("PanelConfig_MaxVelocityError");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Motion Setup.
        /// </summary>
        public static string Tab_MotionsSetup {
            get {
                return GetString("Tab_MotionsSetup");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Motion timeout must be greater than zero..
        /// </summary>
        public static string Error_MotionTimeoutZero {
            get {
                return GetString("Error_MotionTimeoutZero");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to N/A.
        /// </summary>
        public static string Info_NA {
            get {
                return GetString("Info_NA");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Error: Failed writing new setup..
        /// </summary>
        public static string Ident_WriteSetupError {
            get {
                return GetString("Ident_WriteSetupError");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Aux Fault (on main drive board).
        /// </summary>
        public static string AuxFault {
            get {
                return GetString("AuxFault");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Turn Everything Off.
        /// </summary>
        public static string FW_TurnEverythingOff {
            get {
                return GetString("FW_TurnEverythingOff");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Index of element in main program module exceeds library’s formatted size..
        /// </summary>
        public static string Seg_Wait_InvalidIndex {
            get {
                return GetString("Seg_Wait_InvalidIndex");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Automatically Assign Positions.
        /// </summary>
        public static string Seg_AssignPositions {
            get {
                return GetString("Seg_AssignPositions");
            }
        }

        /// <summary>
        ///  Looks up a localized string similar to Velocity:.
        /// </summary>
        public static string VelocityStr {
            get {
                return GetString("VelocityStr");
            }
        }

        /// <summary>
        ///  Looks up a localized string similar to Position set to zero.
        /// </summary>
        public static string PositionSetToZero {
            get {
                return GetString("PositionSetToZero");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Regeneration.
        /// </summary>
        public static string RegenerationInfo {
            get {
                return GetString("RegenerationInfo");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Force Feedforward. Should be entered in [1A=1000mA].
        /// </summary>
        public static string ForceTuning_ForceFFWPToolTip {
            get {
                return GetString("ForceTuning_ForceFFWPToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Resulting drive status after this selection..
        /// </summary>
        public static string Statuses_DriveSMResetTip {
            get {
                return GetString("Statuses_DriveSMResetTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Show Raw Master Slave Data.
        /// </summary>
        public static string ShowRawMasterSlaveData {
            get {
                return GetString("ShowRawMasterSlaveData");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to This algorithm acts as a Safety Feature when drive is out of normal Run mode meaning that it will disable the drive’s output if drive is changed to a status other than normal run..
        /// </summary>
        public static string SafetyActiveToolTip {
            get {
                return GetString("SafetyActiveToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Use a high current level to overcome static or dynamic friction which is expected to be significant.
        ///Field value is in User units – mA, V, A, or %..
        /// </summary>
        public static string DesignIdentHelper_MeasurementVToolTip {
            get {
                return GetString("DesignIdentHelper_MeasurementVToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to AccelNet Panel Software Suite ver..
        /// </summary>
        public static string PCSuiteVersion {
            get {
                return GetString("PCSuiteVersion");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to This parameter is saved in the controller and has to be established by the user..
        /// </summary>
        public static string MasterGap {
            get {
                return GetString("MasterGap");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Hysteresis between current limits (Amps)..
        /// </summary>
        public static string HysteresisToolTip {
            get {
                return GetString("HysteresisToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Chose the units in which the Position, velocity and acceleration changes will take effect..
        /// </summary>
        public static string UsrUnitsToolTip {
            get {
                return GetString("UsrUnitsToolTip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to You can completely disable A-quad-B lock sequence from c initiation or prevent it from disabling status..
        /// </summary>
        public static string HomingStep_LockSourceNote {
            get {
                return GetString("HomingStep_LockSourceNote");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Tuning setup failed generating the list of parameters to read/write to the drive..
        /// </summary>
        public static string TuneSetup_FailedGeneratingParametersListError {
            get {
                return GetString("TuneSetup_FailedGeneratingParametersListError");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Units of current (Ic and Ip) reported by the controller are [1mA=200CU].
        ///The current range is: -(K4 * I4)..(K4 * I4) = -(5.2A * 20A).(5.2A * 20A) = -104 .. 104A.
        ///I4 is the maximal current of the drive (can be 20A for LACM, 40A for LIPM).
        ///K4 is the current scaling constant of the drive (0.26 for LACM; 0.13 for LIPM)..
        /// </summary>
        public static string CurrentUnitsInfo {
            get {
                return GetString("CurrentUnitsInfo");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Values that are scaled by 1e6 but are referred to as percents (for example, 1%=1000000).
        ///nts.
        /// </summary>
        public static string ControlParameters_ScaledBy1E6 {
            get {
                return GetString("ControlParameters_ScaledBy1E6");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to MainAmp0.
        /// </summary>
        public static string MainAmp0 {
            get {
                return GetString("MainAmp0");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Non-Skin floating functionality is not supported..
        /// </summary>
        public static string FloatingWindow_TerminalTitle {
            get {
                return GetString("FloatingWindow_TerminalTitle");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Data block or function with this name already exists..
        /// </summary>
        public static string DesignMain_NameAlreadyTaken {
            get {
                return GetString("DesignMain_NameAlreadyTaken");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Numbered port {1,2,3,4} whose values will be transmitted to the selected axis as a velocity profile..
        /// </summary>
        public static string Joystick_InPortTooltip {
            get {
                return GetString("Joystick_InPortTooltip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to The name given to this axis that will appear all over the panel (tuning, graphs, logging, etc).
        ///Names can be changed at any time..
        /// </summary>
        public static string PanelConfig_AxisNameTooltip {
            get {
                return GetString("PanelConfig_AxisNameTooltip");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to No Feedback Open Loop.
        /// </summary>
        public static string NoFeedbackOL {
            get {
                return GetString("NoFeedbackOL");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to A controller is connected. The design for this controller will not be uploaded.
        ///The command you attempted changes a setting in the controller such that the design uploaded for this design file, and the setting in the controller may now be different..
        /// </summary>
        public static string ConnectedControllerWarning {
            get {
                return GetString("ConnectedControllerWarning");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Cancel.
        /// </summary>
        public static string DesignMain_CancelButton {
            get {
                return GetString("DesignMain_CancelButton");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Download Successfully Completed..
        /// </summary>
        public static string DCControl_SuccessfulDownload {
            get {
                return GetString("DCControl_SuccessfulDownload");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Invalid parameters. Verify the parameter settings..
        /// </summary>
        public static string Error_InvalidAxisParameters {
            get {
                return GetString("Error_InvalidAxisParameters");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to User Program running..
        /// </summary>
        public static string UserProgramRunning {
            get {
                return GetString("UserProgramRunning");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to PL Parameters Calculated.
        /// </summary>
        public static string ParametersCalculated {
            get {
                return GetString("ParametersCalculated");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Firmware identity..
        /// </summary>
        public static string CiEngineTT {
            get {
                return GetString("CiEngineTT");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Error: PT table has duplicate points..
        /// </summary>
        public static string Warning_DuplicatePoint {
            get {
                return GetString("Warning_DuplicatePoint");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Invalid parameters file extension.
        /// </summary>
        public static string ParametersFileReader_InvalidFileExtension {
            get {
                return GetString("ParametersFileReader_InvalidFileExtension");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Position Reference Limited When Reverse Direction.
        /// </summary>
        public static string FposView_PosRefLimitedRev {
            get {
                return GetString("FposView_PosRefLimitedRev");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Adjusted Switch Angle:.
        /// </summary>
        public static string Label_AdjustedSwitchAngle {
            get {
                return GetString("Label_AdjustedSwitchAngle");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Reverse.
        /// </summary>
        public static string Reverse {
            get {
                return GetString("Reverse");
            }
        }

        /// <summary>
        ///  Looks up a localized string similar to Specify how many times the identification sequence will be repeated to eventually select the best possible plant model.
        ///  Increasing this number indicates a rise in the required measurement time..
        /// </summary>
        public static string IdentAutomations_NumberOfAdditionalTrialsTT {
            get {
                return GetString("IdentAutomations_NumberOfAdditionalTrialsTT");
            }
        }
        
        /// <summary>
        ///  Looks up a localized string similar to Applies a smooth correction on the control outputs for better repeatability of results, in comparison to a more intensive search for best gains values..
        /// </summary>
        public static string ALS_AdvancedView_BetterRejectionOfCoggingEffects_Help {
            get {
                return GetString("ALS_AdvancedView_BetterRejectionOfCoggingEffects_Help");
            }
        }
    }
}
