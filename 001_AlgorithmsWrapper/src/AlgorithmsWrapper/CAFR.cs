/*
 * Named integer codes: values 0 to 11 select a kind of frequency response, with the velocity
 * variants at 7 to 11, and two negative values serve as error codes.
 */
namespace AlgorithmsWrapper
{
    using System.IO.MemoryMappedFiles;

    // CAFR wrapper
    public class CAFR
    {
        public const int Plant = 0;
        public const int OpenLoop = 1;
        public const int ClosedLoopNoPosFilt1 = 2;
        public const int ClosedLoopWithPosFilt1 = 3;
        public const int InputDisturbance = 4;
        public const int MeasurementNoise = 5;
        public const int SensitivityFunction = 6;
        public const int OpenLoopVel = 7;
        public const int ClosedLoopVel = 8;
        public const int InputDisturbanceVel = 9;
        public const int MeasurementNoiseVel = 10;
        public const int SensitivityFunctionVel = 11;
        public const int ERR_SmallFilter = -110;
        public const int ERR_ZeroFreq = -111;
    };
}
