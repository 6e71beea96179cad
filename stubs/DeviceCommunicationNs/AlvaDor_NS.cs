// Stand-in for the device communication library's AlvaDor_NS enums (not served): only the values
// that StatusesLib's MessageHandler and TuningLib's current and UPM pages read. AmpType 2 is the value its tooltip names; the others
// are the orders its comparisons need.
namespace DeviceCommunicationNs.Devices.AlvaDor_NS
{
    public enum AmpType
    {
        ACbyPWMprintedOnV2_0 = 2,
        ThreePhase = 3,
        BLDCon2Phase = 4,
        // The two analog-command amplifiers that TuningLib's current page refuses or warns about
        // (values chosen here: after the pulse amplifiers 3 and 6).
        Velocity5V = 7,
        Current = 8
    }

    /// <summary>ControlMode bits; bit 2 is "Avoid current control loop".</summary>
    public enum CtrlModeBit
    {
        INNER_CURRENT_LOOP_OFF = 1 << 2
    }

    /// <summary>MotorType values: 3 and 4 brushless, 5 the simulated motor (see CommonStrings and
    /// StatusConverter).</summary>
    public enum MotorType
    {
        BrushlessUnAligned = 3,
        BrushlessAligned = 4,
        Simulation = 5
    }

    /// <summary>Motor kinds TuningLib's repetitive-motion page tells apart (values chosen here:
    /// Piezo follows the stepper types 6 to 8).</summary>
    public enum EMotorTypes
    {
        Unknown = -1,
        Piezo = 9
    }

    /// <summary>OperationMode; Normal is the position mode (3 in StatusTexts).</summary>
    public enum EOM
    {
        Normal = 3
    }

    /// <summary>UPMRptOn states, in the order of the repetitive-motion page's combo box.</summary>
    public enum EUpmRptOnState
    {
        OFF = 0,
        ON_NOLRN = 1,
        ON_NOLRN_LRN = 2
    }

    /// <summary>1 is what the axis status panel sets; other hosts keep 0.</summary>
    public enum AutoGModeType
    {
        PSTSModeBeforeYear2023 = 0,
        NormalModeAfterYear2023 = 1
    }

    /// <summary>Reasons from ForwardHWEnd on get their name from the parameter database.</summary>
    public enum MotionReasonField
    {
        ForwardHWEnd = 4
    }

    /// <summary>In rising severity: the worse of the two bus checks is taken as the larger.</summary>
    public enum VBusRange
    {
        OK,
        LowerThanMin,
        CloseToMin,
        OutOfRangeMin
    }
}
