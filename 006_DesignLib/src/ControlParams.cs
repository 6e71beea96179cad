/*
 * Holds one set of position, velocity and force loop gains and feed-forwards, and copies it to and
 * from CLI_ControlParams. The design constructor derives the position and velocity terms from a
 * bandwidth, a plant gain and the method's W12_gmean and W12_d, then rescales them according to
 * the design graph's scaling flags. The Controller constructor combines the controller's gains
 * with the other values clamped at zero. PosKi and ForceFFWP pass through only when
 * ControlParamsHandler reports them as supported.
 */
using AlgorithmsWrapper;
using DesignLib.ViewModels;
using MathNet.Numerics;
using MotionLib;
using System;
using TuningLib.PIV;

namespace DesignLib
{
	public class ControlParams
	{
		/// <summary>
		/// This sentinel is compared exactly against each parameter; the zero clamping in the
		/// Controller constructor never produces it.
		/// </summary>
		public const int InvalidValue = -1;

        ///<summary>
        ///Gain of the position loop
        ///</summary>
        public double PosGain { get; set; }

        ///<summary>
        ///Integrator Gain of the position loop
        ///</summary>
        public double PosKi { get; set; }

        ///<summary>
        ///Feed forward for the acceleration command, A
        ///</summary>
        public double AccFFW { get; set; }

        ///<summary>
        ///Feed forward for the velocity command, A
        ///</summary>
        public double VelFFW { get; set; }

        ///<summary>
        ///Gain of the velocity loop
        ///</summary>
        public double VelGain { get; set; }

        ///<summary>
        ///Integrator gain of the velocity loop
        ///</summary>
        public double VelKi { get; set; }

        ///<summary>
        ///Gain of the force loop
        ///</summary>
        public double ForceGain { get; set; }

        ///<summary>
        ///Integrator gain of the force loop
        ///</summary>
        public double ForceKi { get; set; }

        ///<summary>
        ///Feed forward for the force command
        ///</summary>
        public double ForceFFW { get; set; }

        ///<summary>
        ///Feed forward for the velocity of the force command
        ///</summary>
        public double ForceVelFFW { get; set; }

        ///<summary>
        ///Gain of the differential term of the force loop
        ///</summary>
        public double ForceKd { get; set; }

        ///<summary>
        ///Feed forward for the force loop output
        ///</summary>
        public double ForceFFWP { get; set; }

        /// <summary>
        /// All three must be strictly above zero; a zero value is neither valid here nor invalid
        /// under MandatoryParamsInvalid.
        /// </summary>
        internal bool MandatoryParamsValid => PosGain > 0 && VelGain > 0 && VelKi > 0;
        /// <summary>
        /// True only when all three mandatory values equal the sentinel, not when just one of them
        /// does.
        /// </summary>
        internal bool MandatoryParamsInvalid => PosGain == InvalidValue && VelGain == InvalidValue && VelKi == InvalidValue;
        /// <summary>
        /// True when any single optional value equals the sentinel, or when all three mandatory
        /// values do.
        /// </summary>
        internal bool AnyParamInvalid => MandatoryParamsInvalid || PosKi == InvalidValue || AccFFW == InvalidValue || VelFFW == InvalidValue ||
                                                ForceGain == InvalidValue || ForceKi == InvalidValue || ForceFFW == InvalidValue || ForceVelFFW == InvalidValue || ForceKd == InvalidValue || ForceFFWP == InvalidValue;

        internal ControlParams() { }

        internal ControlParams(DesignMethodData method, double bw, double plantGain)
        {
            // A non-finite or non-positive bandwidth is replaced by 10 before it is scaled by 2π.
            if (!Precision.IsFinite(bw) || bw <= 0)
            {
                bw = 10;
            }

            // A zero or non-finite plant gain becomes 1, which keeps the divisions below finite; a
            // negative gain is kept as it is.
            if (!Precision.IsFinite(plantGain) || plantGain == 0)
            {
                plantGain = 1;
            }

            double wbw = 2 * Math.PI * bw;

            // For example, W12_gmean 2, W12_d 4 and bw 10 give wbw ≈ 62.83, L = 2 and Sd = 0.1. So
            // PosGain ≈ 125.7 and VelKi ≈ 6.28, and with plant gain 1, VelGain ≈
            // 65536·62.83/(√5·√1.01) ≈ 1.83 million.
            double L = 0.5 * method.W12_gmean * Math.Sqrt(method.W12_d);
            double Sd = method.W12_gmean / (10 * Math.Sqrt(method.W12_d));

            PosGain = L * wbw;
            PosKi = 0;
            AccFFW = Math.Pow(2, 22) / plantGain;
            VelFFW = 0;
            VelGain = 65536 * wbw / (plantGain * Math.Sqrt(1 + Math.Pow(L, 2)) * Math.Sqrt(1 + Math.Pow(Sd, 2)));
            VelKi = Sd * wbw;
            ForceGain = 0;
            ForceKi = 0;
            ForceFFW = 0;
            ForceVelFFW = 0;
            ForceKd = 0;
            ForceFFWP = 0;

            // AMAT takes precedence when both flags are set, and VelFFW is still zero after its
            // scaling.
            if (Charter.GraphsHandler.Instance.DesignGraph.About.Design.ControllerData.ScalingAMAT)
            {
                PosGain *= 1000;
                AccFFW *= 1000000;
                VelFFW *= 1000000;
                VelGain *= 1000;
            }
            else if (Charter.GraphsHandler.Instance.DesignGraph.About.Design.ControllerData.ScalingOFR)
            {
                PosGain *= 1000;
                VelKi *= 1000;
            }
        }

        /// <summary>
        /// Copies all twelve values as they are, without the clamping or support checks used
        /// elsewhere.
        /// </summary>
        internal ControlParams(CLI_ControlParams p)
        {
            PosGain = p.PosGain;
            PosKi = p.PosKi;
            AccFFW = p.AccFFW;
            VelFFW = p.VelFFW;
            VelGain = p.VelGain;
            VelKi = p.VelKi;
            ForceGain = p.ForceGain;
            ForceKi = p.ForceKi;
            ForceFFW = p.ForceFFW;
            ForceVelFFW = p.ForceVelFFW;
            ForceKd = p.ForceKd;
            ForceFFWP = p.ForceFFWP;
        }

        /// <summary>
        /// Position and velocity gains come from the controller and the rest from cp, clamped at
        /// zero, so a sentinel -1 becomes 0. PosKi and ForceFFWP are set to zero when they are
        /// unsupported.
        /// </summary>
        internal ControlParams(Controller c, ControlParams cp)
        {
            PosGain = c.PosGain;
            PosKi = ControlParamsHandler.PosKiSupported ? Math.Max(0, cp.PosKi) : 0;
            AccFFW = Math.Max(0, cp.AccFFW);
            VelFFW = Math.Max(0, cp.VelFFW);
            VelGain = c.VelGain;
            VelKi = c.VelKi;
            ForceGain = Math.Max(0, cp.ForceGain);
            ForceKi = Math.Max(0, cp.ForceKi);
            ForceFFW = Math.Max(0, cp.ForceFFW);
            ForceVelFFW = Math.Max(0, cp.ForceVelFFW);
            ForceKd = Math.Max(0, cp.ForceKd);
            ForceFFWP = ControlParamsHandler.ForceFFWPSupported ? Math.Max(0, cp.ForceFFWP) : 0;
        }

        internal void FillCLI_ControlParams(CLI_ControlParams p)
        {
            p.PosGain = (int)Math.Round(PosGain);
            p.PosKi = ControlParamsHandler.PosKiSupported ? PosKi : 0;
            p.AccFFW = (int)Math.Round(AccFFW);
            p.VelFFW = (int)Math.Round(VelFFW);
            p.VelGain = (int)Math.Round(VelGain);
            p.VelKi = (int)Math.Round(VelKi);
            p.ForceGain = ForceGain;
            p.ForceKi = ForceKi;
            p.ForceFFW = ForceFFW;
            p.ForceVelFFW = ForceVelFFW;
            p.ForceKd = ForceKd;
            p.ForceFFWP = ControlParamsHandler.ForceFFWPSupported ? ForceFFWP : 0;
        }

        /// <summary>
        /// Clears only PosKi and VelFFW in place and leaves every other value of p unchanged.
        /// </summary>
        internal static void ZeroNonCalculatedParams(CLI_ControlParams p)
        {
            p.PosKi = 0;
            p.VelFFW = 0;
        }
    }
}
