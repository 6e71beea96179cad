/*
 * Derives current-loop PI gains from motor resistance and inductance, bus voltage and PWM range.
 * CalculateSafe sweeps the bandwidth through CalculateCurrentPI to find usable limits, picks a
 * phase margin by where the requested bandwidth falls among them, computes gains at that bandwidth
 * and checks each against its controller limit.
 */
using SyvaZo;
using SyvaZo.Services;
using System;
using GeneralComms;
using GeneralServices;
using StatusesLib;

namespace TuningLib.Current
{
    public static class CalculatePI
    {
        public static ResultPI CalculateSafe(ParamsPI paramsPI)
        {
            // Halves Rm and Lm in the passed object itself, so calling twice on one object halves
            // them twice.
            if (paramsPI.LineToLine && CommonStrings.IsBrushlessMotor(paramsPI.MotorType))
            {
                paramsPI.Rm /= 2.0;
                paramsPI.Lm /= 2.0;
            }

            double r = paramsPI.Rm;
            double l = paramsPI.Lm / 1000.0;

            double res50 = 50;
            double ph50 = 5000;
            double ph60 = 5000;
            double ph70 = 5000;
            const double desiredPhaseMargin = 50;

            double ts = 1.0 / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
            // The delay is half a sample period for product type 0x9, and a full one otherwise.
            double tau = ts *
                            (CommAPIWrapper.IdentityContainer.ProductType == 0x9
                                ? 0.5
                                : 1);
            // Each limit ends 10 Hz above the last swept bandwidth failing its test: res50 for a
            // gain or Ki below 5, and ph50, ph60 and ph70 for PHzero below 60, 70 and 80. The
            // sweep stops at the first PHzero above 80, and untouched limits keep their initial
            // values.
            for (int bw = 10; bw <= 5000; bw += 10)
            {
                ResultPI res = CalculateCurrentPI(ts, tau, r, l, paramsPI.VBus, paramsPI.PWMMax, bw,
                    desiredPhaseMargin);

                if (res.CurrGain < 5)
                {
                    res50 = (bw + 10);
                }

                if (res.CurrKi < 5)
                {
                    res50 = (bw + 10);
                }

                if (res.PHzero < 60)
                {
                    ph50 = (bw + 10);
                }

                if (res.PHzero < 70)
                {
                    ph60 = (bw + 10);
                }

                if (res.PHzero < 80)
                {
                    ph70 = (bw + 10);
                }

                if (res.PHzero > 80)
                    break;
            }

            double reserveResult;
            if (paramsPI.DesiredBWhz < res50)
            {
                throw new ArgumentException($"Desired BW too low (minimum {((int) res50)} Hz)");
            }

            // Example: with ph50 800, ph60 1200 and ph70 1600, a 1000 Hz request gets a 40 degree
            // margin and 1700 Hz throws.
            if (paramsPI.DesiredBWhz < ph50)
            {
                reserveResult = desiredPhaseMargin;
            }
            else if (paramsPI.DesiredBWhz < ph60)
            {
                reserveResult = 40;
            }
            else if (paramsPI.DesiredBWhz < ph70)
            {
                reserveResult = 30;
            }
            else
            {

                throw new ArgumentException($"Desired BW too high (maximum {((int) ph70)} Hz)");
            }

            ResultPI result = CalculateCurrentPI(ts, tau, r, l, paramsPI.VBus, paramsPI.PWMMax, paramsPI.DesiredBWhz,
                reserveResult);

            result.CurrGain = VerifyResult("CurrGain", result.CurrGain);
            result.CurrKi = VerifyResult("CurrKi", result.CurrKi);

            return result;
        }

        /// <summary>
        /// With MaxValue 1000, a result of 1150 is clamped to 1000 and 1250 throws; up to 20% over
        /// is tolerated.
        /// </summary>
        private static int VerifyResult(string parameter, int result)
        {
            MessageData msg = CommAPIWrapper.MessagesContainer.GetDataFromMnemonic(parameter);
            if (result <= msg.MaxValue)
            {
                return result;
            }

            if (result <= msg.MaxValue * 1.2)
            {
                return msg.MaxValue;
            }

            throw new ArgumentException($"Calculated parameter '{parameter}' exceed allowed range\n" +
                                        "Please verify motor data and try manual tuning");
        }

        /// <summary>
        /// The PI phase is what remains of -180 plus the margin after the RL plant, delay and fixed
        /// -90 phases. CurrGain makes the open-loop magnitude at w,
        /// amp*gain*inte*unwntEig*CurrGain*0.001, equal 1. Since ci*0.001/ts undoes the scaling of
        /// ci, unwntEig equals w over the absolute sine of the PI phase.
        /// </summary>
        public static ResultPI CalculateCurrentPI(double ts, double tau, double R, double L, double vBus, double maxPWM,
            double desiredBWHz, double desiredPhaseMargin)
        {
            double w = 2 * Math.PI * desiredBWHz;
            double phRl = -Math.Atan(w * L / R) * (180 / Math.PI);
            double phCompDelay = -tau * w * (180 / Math.PI);
            const double phCont = -90;
            double reqPh = desiredPhaseMargin;

            double phOfPi = (-180 + reqPh) - phRl - phCompDelay - phCont;
            double ci = w / Math.Tan(phOfPi * (Math.PI / 180)) * ts / 0.001;
            double amp = 1000 / Math.Sqrt(R * R + Math.Pow(w * L, 2));
            double gain = 1.0 / maxPWM * (vBus / 2);
            const double decoup = 1.0;
            double inte = 1.0 / w;
            double unwntEig = Math.Sqrt(w * w + Math.Pow(ci * 0.001 / ts, 2));
            double cg = ((1 / (amp * gain * decoup * inte * unwntEig)) / 0.001);

            ResultPI result = new ResultPI
            {
                PHzero = phOfPi,
                CurrKi = (int) Math.Round(ci),
                CurrGain = (int) Math.Round(cg)
            };
            return result;
        }
    }
}
