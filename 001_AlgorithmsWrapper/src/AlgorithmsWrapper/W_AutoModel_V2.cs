/*
 * Derives from W_Base, passing a private static W_BaseParams field this class never assigns.
 */
namespace AlgorithmsWrapper
{
    using System.Collections.Generic;
    using AlgorithmsEngines;

    /// <summary>
    /// W_AutoModel_V2 class wrapper
    /// </summary>
    public class W_AutoModel_V2 : W_Base
    {
        private static W_BaseParams Base_Params;

        public W_AutoModel_V2() : base(Base_Params) { }

        public unsafe bool AutoModelV2(AutoModel_V2InParams inParams, AutoModel_V2OutParams outParams)
        {
            if (!inParams.IsValid(outParams))
            {
                return false;
            }
            var plants = new List<Measured>();
            foreach (CLI_Plant p in inParams.Plants)
            {
                if (!p.IsValid())
                {
                    outParams.ErrCode = EngineErrors.BadInput;
                    return false;
                }
                plants.Add(new Measured(p.Freq_Hz, p.Gain_dB, p.Phase_deg, inParams.MinFreq, inParams.MaxFreq));
            }
            Model m = default;
            int err = ModelEngine.AutoModel(plants, inParams.BaseType, inParams.Delay_sec, inParams.AutoFitDelayFlag,
                inParams.Gain2PhaseCostRatio, (int)inParams.MaxNumOfResAntiResPairs, inParams.Sensitivity, &m, out double sse);
            outParams.ErrCode = err;
            if (err != 0) return false;
            outParams.Model = Model_CLR.FromUnmanaged(&m);
            outParams.SSE = sse;
            outParams.ModelType = inParams.BaseType;
            // Feed-forwards that cancel the rigid model: 2^22 / gain and 2 pi lowPole 2^16 / gain.
            outParams.AccFFW = System.Math.Pow(2, 22) / m.Gain;
            outParams.VelFFW = 2 * System.Math.PI * m.lowPole[0] * System.Math.Pow(2, 16) / m.Gain;
            return true;
        }
    }
}
