/*
 * Inputs and results of the frequency-response engines: the PIV controller and filter settings,
 * the measured plants, and the response lists with their stability margins. Every list starts
 * non-null, and every error code starts at -666 until an engine assigns it.
 */
namespace AlgorithmsWrapper
{
    using System.Collections.Generic;

    /// <summary>
    /// PIV controller values as the drive holds them. The five gains that the design screen reads
    /// as whole numbers are int; the rest are double.
    /// </summary>
    public class CLI_ControlParams
    {
        public double SamplingTime;
        public int PosGain;
        public double PosKi;
        public int VelGain;
        public int VelKi;
        public int AccFFW;
        public int VelFFW;
        public double ForceGain;
        public double ForceKi;
        public double ForceKd;
        public double ForceFFW;
        public double ForceFFWP;
        public double ForceVelFFW;
    }

    /// <summary>
    /// One position filter and four velocity filters, each five values: filter id, then its four
    /// parameters. Id 0 is no filter.
    /// </summary>
    public class CLI_Filters
    {
        public List<double> PosFilt1;
        public List<double> VelFilt1;
        public List<double> VelFilt2;
        public List<double> VelFilt3;
        public List<double> VelFilt4;

        /// <summary>
        /// Every filter starts as five zeros, that is no filter.
        /// </summary>
        public CLI_Filters() : this(false) { }

        /// <summary>
        /// With isEmpty the lists start empty, for callers that add the five values themselves.
        /// </summary>
        public CLI_Filters(bool isEmpty)
        {
            PosFilt1 = NewFilter(isEmpty);
            VelFilt1 = NewFilter(isEmpty);
            VelFilt2 = NewFilter(isEmpty);
            VelFilt3 = NewFilter(isEmpty);
            VelFilt4 = NewFilter(isEmpty);
        }

        private static List<double> NewFilter(bool isEmpty)
        {
            return isEmpty ? new List<double>() : new List<double> { 0, 0, 0, 0, 0 };
        }
    }

    public class CAFR_InParams
    {
        /// <summary>
        /// Function types beyond the CAFR codes' plain names.
        /// </summary>
        public static class CalcFunctionType
        {
            public const int CalcClosedLoopBinaryPlant = CAFR.ClosedLoopWithPosFilt1;
        }

        /// <summary>
        /// One of the CAFR codes 0 to 11.
        /// </summary>
        public int FunctionType;
        public List<double> FreqList;
        public List<double> GainList;
        public List<double> PhaseList;
        public CLI_ControlParams Params;
        public CLI_Filters Filters;
        /// <summary>
        /// Used when FreqList is empty: the motor side plant (and, in dual systems, the load side).
        /// </summary>
        public CLI_Plant Plant_1;
        public CLI_Plant Plant_2;

        public CAFR_InParams() : this(CAFR.Plant) { }

        public CAFR_InParams(int functionType)
        {
            FunctionType = functionType;
            FreqList = new List<double>();
            GainList = new List<double>();
            PhaseList = new List<double>();
            Params = new CLI_ControlParams();
            Filters = new CLI_Filters();
            Plant_1 = new CLI_Plant();
            Plant_2 = new CLI_Plant();
        }
    }

    /// <summary>
    /// The response of the requested function at the plant's frequencies, and the margins of the
    /// loop. A margin that does not exist is 1.23454321e+08 (infinite) or 999999 (undefined).
    /// </summary>
    public class CAFR_ReturnParams
    {
        public List<double> GainList;
        public List<double> PhaseList;
        public double GM_pos;
        public double Freq_at_GMP;
        public double GM_neg;
        public double Freq_at_GMN;
        public double PM;
        public double CrossOver;
        public double dB3Freq;
        public double OverAlldB3Freq;
        public double CLPeakGain;
        public double CLPeakGainFreq;
        public double DisturbancePeakValue;
        public double DisturbancePeakValueFreq;
        public double NoiseHighestFreqGainValue;
        public double NoiseHighestFreqValue;
        public double Noise3dBFreqValue;
        public int ErrorCode;

        public CAFR_ReturnParams()
        {
            GainList = new List<double>();
            PhaseList = new List<double>();
            ErrorCode = -666;
        }
    }

    /// <summary>
    /// Measured responses of several plants, one frequency, gain and phase list each.
    /// </summary>
    public class MultiPlant_InParams_Base
    {
        public int NumberOfPlants;
        public List<List<double>> Freqs;
        public List<List<double>> Gains;
        public List<List<double>> Phases;

        public MultiPlant_InParams_Base()
        {
            Freqs = new List<List<double>>();
            Gains = new List<List<double>>();
            Phases = new List<List<double>>();
        }
    }

    public class MPFR_InParams : MultiPlant_InParams_Base
    {
        public int FunctionType;
        public CLI_ControlParams Params = new CLI_ControlParams();
        public CLI_Filters Filters = new CLI_Filters();
    }

    public class MPFR_ReturnParams
    {
        public int ErrorCode = -666;
    }

    public class ALS_InParams
    {
        public CLI_ControlParams Params = new CLI_ControlParams();
        public CLI_Filters Filters = new CLI_Filters();
    }

    public class ALS_ReturnParams
    {
        public double PhaseMargin;
        public double PosGainMargin;
        public double NegGainMargin;
        public int ErrorCode = -666;
    }

    public class LSR_InParams
    {
    }

    public class LSR_ReturnParams
    {
        public int ErrorCode = -666;
    }

    public class CLFOL_ReturnParams
    {
        public int ErrorCode = -666;
    }

    /// <summary>
    /// Response of one drive filter: the id and four parameters in, the frequency, gain [dB] and
    /// phase [deg] lists out.
    /// </summary>
    public class FFR_InOutParams
    {
        public double FilterId;
        public double Param_1;
        public double Param_2;
        public double Param_3;
        public double Param_4;
        public List<double> FreqList = new List<double>();
        public List<double> GainList = new List<double>();
        public List<double> PhaseList = new List<double>();
        public int ErrorCode = -666;
    }

    /// <summary>
    /// Second order low-pass response at the given frequencies: gain [dB] and phase [deg].
    /// </summary>
    public class LPF2InOutParams
    {
        public double PoleFreqHz;
        public double Damping;
        public List<double> FreqIn = new List<double>();
        public List<double> GainOut = new List<double>();
        public List<double> PhaseOut = new List<double>();
        public int ErrorCode = -666;
    }

    /// <summary>
    /// Noise-injection identification: the recorded current reference and position in, the
    /// plant's frequency, gain [dB] and phase [deg] out.
    /// </summary>
    public class FastIdInOutParams
    {
        public int nOrder;
        public double CutoffFreq_logFreq;
        public List<double> CurrRefList;
        public List<double> PosList;
        public double StartFreqUserInput;
        public double shownMaxFreq;
        public double Ts;
        public List<double> FreqOut = new List<double>();
        public List<double> GainOut = new List<double>();
        public List<double> PhaseOut = new List<double>();
        public int ErrorCode = -666;
    }

    /// <summary>
    /// Error codes of the disturbance compensation.
    /// </summary>
    public enum ErrorCode
    {
        NON_VALID_INPUT_PARAMETRS = -666,
        INPUT_LENGTH_EXCEEDS_MEMORY_SIZE_LIMIT = -667,
        UNABLE_TO_IDENTIFY_PARAMETERS_BASED_ON_THE_INPUT = -668
    }
}
