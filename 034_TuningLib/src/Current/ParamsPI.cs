/*
 * Input to CalculatePI.CalculateSafe for one axis: Rm in ohm, Lm in mH, bus voltage, desired
 * bandwidth, wiring flag, motor type and PWM range.
 */
using SyvaZo;
using GeneralServices;
using StatusesLib;

namespace TuningLib.Current
{
    public class ParamsPI
    {
        public string Axis { get; set; }
        public double Rm { get; set; }
        public double Lm { get; set; }
        public double VBus { get; set; }
        public double DesiredBWhz { get; set; }
        public bool LineToLine { get; set; }
        public int MotorType { get; set; }
        public int PWMMax { get; set; }
    }
}
