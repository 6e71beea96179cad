/*
 * Settings for automatic model fitting over one or more measured plants. IsValid checks the plant
 * count and the scalar ranges, and reports a plant-count failure through the output object.
 */
namespace AlgorithmsWrapper
{
    using System.Collections.Generic;
    using System.IO.MemoryMappedFiles;

    // AutoModel_V2InParams
    public class AutoModel_V2InParams
    {
        private const int CAFR_MAX_BODE_PLOTS = 9;
        private const int ERR_TooManyBodePlots = -667;

        public List<CLI_Plant> Plants;
        public double MinFreq;
        public double MaxFreq;
        public double Delay_sec;
        public double MaxNumOfResAntiResPairs;
        public int BaseType;
        public double Sensitivity;
        public double Gain2PhaseCostRatio;
        public bool AutoFitDelayFlag;

        public AutoModel_V2InParams()
        {
            Plants = new List<CLI_Plant>();
        }

        public bool IsValid(AutoModel_V2OutParams outParams)
        {
            // An empty list and more than nine plants both set ERR_TooManyBodePlots. For example,
            // zero plants also gives -667.
            if (Plants.Count == 0 || Plants.Count > CAFR_MAX_BODE_PLOTS)
            {
                outParams.ErrCode = ERR_TooManyBodePlots;
                return false;
            }

            // These failures return false without touching outParams.ErrCode. BaseType must be 0
            // or 1, and Sensitivity must lie between 0 and 1 inclusive. The individual plants are
            // not checked here.
            if ((MinFreq >= MaxFreq) ||
                (Delay_sec < 0) ||
                (MaxNumOfResAntiResPairs < 0) ||
                (BaseType < 0 || BaseType > 1) ||
                (Sensitivity < 0 || Sensitivity > 1))
            {
                return false;
            }

            return true;
        }
    }
}
