/*
 * Inputs and results of the step-wise automatic model fitting and of the fitting cost. Lists start
 * non-null, and every error code starts at -666 until an engine assigns it.
 */
namespace AlgorithmsWrapper
{
    using System.Collections.Generic;

    /// <summary>
    /// Step 1 fits the simplest model, gain over an integral and one low pole, with a fixed second
    /// order pole and delay.
    /// </summary>
    public class AutoMdl_Step01InParams
    {
        public MultiPlant_InParams_Base PlantParams = new MultiPlant_InParams_Base();
        public double SecondOrderPole;
        public double SecondOrderDamping;
        public double DelaySec;
        public double OptimizationArg_tolerance;
    }

    public class AutoMdl_Step01OutParams
    {
        public int PlantGain;
        public double PlantLowPoleHz;
        public int ErrCode = -666;
    }

    public class AutoMdl_Step02InParams
    {
        public MultiPlant_InParams_Base PlantParams = new MultiPlant_InParams_Base();
    }

    /// <summary>
    /// The measured data a model is compared with, and the resonances found in it.
    /// </summary>
    public class AutoMdl_Step02OutParams
    {
        public List<double> RawFreqOut = new List<double>();
        public List<double> RawMagMeanOut = new List<double>();
        public List<double> RawPhaMeanOut = new List<double>();
        public List<double> ResonanceFreq = new List<double>();
        public List<double> ResDamping = new List<double>();
        public List<double> AntiResonanceFreq = new List<double>();
        public List<double> AntiResonanceDamp = new List<double>();
        public int ErrCode = -666;
    }

    public class AutoMdl_Step02_5InParams
    {
        public MultiPlant_InParams_Base PlantParams = new MultiPlant_InParams_Base();
    }

    public class AutoMdl_Step03InParams
    {
        public MultiPlant_InParams_Base PlantParams = new MultiPlant_InParams_Base();
    }

    public class AutoMdl_Step03OutParams
    {
        public int ErrCode = -666;
    }

    public class AutoMdl_Step05OutParams
    {
        public int ErrCode = -666;
    }

    /// <summary>
    /// A model given factor by factor (frequencies in Hz), and the measured data in Step02_Out
    /// that it is compared with.
    /// </summary>
    public class AutoModelFittingCostInParams
    {
        public AutoMdl_Step02OutParams Step02_Out = new AutoMdl_Step02OutParams();
        public double DelaySec;
        public double PlantGain;
        public double No_of_PlanIntegral;
        public List<double> LowPoleHz = new List<double>();
        public List<double> SecondOrderPoleHz = new List<double>();
        public List<double> SecondOrderDamping = new List<double>();
        public List<double> AntiResPlusRes_AntiResFreq = new List<double>();
        public List<double> AntiResPlusRes_AntiResDamping = new List<double>();
        public List<double> AntiResPlusRes_ResFreq = new List<double>();
        public List<double> AntiResPlusRes_ResDamping = new List<double>();
        public List<double> HighPoleFreqHz = new List<double>();
    }

    /// <summary>
    /// Time response simulation settings: the reference profile, the controller and the effects
    /// to consider.
    /// </summary>
    public class TimeSim_InParams
    {
        public CLI_ControlParams Params = new CLI_ControlParams();
        public CLI_Filters Filters = new CLI_Filters();
        public double inPosRef_nType;
        public double inPosRef_lDistAmp;
        public double inPosRef_lVelFreq;
        public double inPosRef_lAcc;
        public double inPosRef_lDec;
        public double inPosRef_nJerkCycleNo;
        public double inPosRef_ExtendSec;
        public double ConsiderEncoderQuantizationON;
        public double ConsiderCoggingON;
        public double CogAmpmA;
        public double CogElcCycCount;
        public double ConsiderPWMResolutionON;
        public double PWMResolution;
        public double pfm_posInTargent;
        public double pfm_TimeInTargent;
        public double pfm_ConstantVelPercentInTargent;
        public double c_pfm_ConstantVelTimemSecInTarg;
    }

    public class TimeSim_ReturnParams
    {
        public List<double> fProfilerTime = new List<double>();
        public List<double> fProfilerPosRefOut = new List<double>();
        public List<double> fPosResp = new List<double>();
        public List<double> fPosErr = new List<double>();
        public List<double> fVelRespSim = new List<double>();
        public List<double> sCurrent_fCurrentRefSim = new List<double>();
        public int ErrorCode = -666;
    }

    public class EPP_InParams
    {
    }

    public class EPPIC_ReturnParams
    {
        public int ErrorCode = -666;
    }

    public class EPPTS_InParams
    {
    }

    public class EPPTS_ReturnParams
    {
        public int ErrorCode = -666;
    }
}
