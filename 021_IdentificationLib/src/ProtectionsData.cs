/*
 * Four protection limits that the setup panel fills and the debug log writes out.
 */
namespace IdentificationLib
{
    public class ProtectionsData
    {
        public double MinimalOutputAmplitude, MaximalOutputAmplitude, MaximalPositionError, MaximalVelocityError;
    }

}
