/*
 * Factor kinds; FactorToCtrlr sends these zero-based values to the controller.
 */
namespace DesignIdentCommon.ModelComponents
{
    public enum FactorType
    {
        Gain,
        Integrals,
        LowPole,
        AntiRes,
        Res,
        AntiResPlusRes,
        LowPass2OrderFilter,
        HighPole,
        Delay,
        Zero,
    }
}
