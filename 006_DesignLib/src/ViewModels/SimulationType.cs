/*
 * The time-response reference kinds: SimulationType is the choice on the screen, InPosRef_nType
 * the reference type code handed to the time simulation (TimeSim_InParams.inPosRef_nType).
 */
namespace DesignLib.ViewModels
{
    public enum SimulationType
    {
        STEP,
        PTP,
        SINE,
        SQUARE,
        PFM,
        ARBITRARY
    }

    public enum InPosRef_nType
    {
        STEP,
        PTP,
        SINE,
        SQUARE,
        PFM
    }
}
