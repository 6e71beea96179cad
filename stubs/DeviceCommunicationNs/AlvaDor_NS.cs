// Stand-in for the device communication library's AlvaDor_NS enums (not served): only the values
// that StatusesLib's MessageHandler reads. AmpType 2 is the value its tooltip names; the others
// are the orders its comparisons need.
namespace DeviceCommunicationNs.Devices.AlvaDor_NS
{
    public enum AmpType
    {
        ACbyPWMprintedOnV2_0 = 2,
        ThreePhase = 3,
        BLDCon2Phase = 4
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
