/*
 * The engine wrappers that Algorithms creates: each hands its parameter object to the analysis
 * engine library and copies the results and error code back. Engines the library does not have
 * answer with its NotAvailable error code.
 */
namespace AlgorithmsWrapper
{
    using System.Collections.Generic;
    using System.Linq;
    using AlgorithmsEngines;

    public class W_CAFR
    {
        /// <summary>
        /// Picks the plant, checks it, copies it into a native Plant and runs LoopEngine on it.
        /// retParams gets the engine's code either way, but its lists and margins are replaced only
        /// when that code is 0. After a failure they keep what they held before, which for a fresh
        /// CAFR_ReturnParams is empty lists and zero margins.
        /// </summary>
        public unsafe bool CalculateAnyFrequencyResponse(CAFR_InParams inParams, CAFR_ReturnParams retParams)
        {
            // The plant lists are used when given, otherwise Plant_1.
            CLI_Plant plant = (inParams.FreqList != null && inParams.FreqList.Count > 0)
                ? new CLI_Plant { Freq_Hz = inParams.FreqList, Gain_dB = inParams.GainList, Phase_deg = inParams.PhaseList }
                : inParams.Plant_1;
            // A plant that fails IsValid never reaches the engine, so the code is BadInput and not
            // an engine code.
            if (!plant.IsValid())
            {
                retParams.ErrorCode = EngineErrors.BadInput;
                return false;
            }
            // p is a local struct, so the pointer taken here is only good while this call runs;
            // ToUnmanaged fills it from the managed lists.
            Plant p = default;
            plant.ToUnmanaged(&p);
            CLI_Filters f = inParams.Filters;
            var r = new LoopResult();
            // Of Params only PosGain, PosKi, VelGain and VelKi reach the engine; the feed-forward
            // gains, the force gains and SamplingTime are not passed. The four velocity filters go
            // in one array in order 1 to 4, and each filter keeps its five-value layout with the
            // id first.
            retParams.ErrorCode = LoopEngine.Calculate(inParams.FunctionType, &p, inParams.Params.PosGain, inParams.Params.PosKi,
                inParams.Params.VelGain, inParams.Params.VelKi, f.PosFilt1,
                new IList<double>[] { f.VelFilt1, f.VelFilt2, f.VelFilt3, f.VelFilt4 }, r);
            if (retParams.ErrorCode != 0) return false;
            retParams.GainList = r.GainList;
            retParams.PhaseList = r.PhaseList;
            retParams.GM_pos = r.GM_pos;
            retParams.Freq_at_GMP = r.Freq_at_GMP;
            retParams.GM_neg = r.GM_neg;
            retParams.Freq_at_GMN = r.Freq_at_GMN;
            retParams.PM = r.PM;
            retParams.CrossOver = r.CrossOver;
            retParams.dB3Freq = r.dB3Freq;
            retParams.OverAlldB3Freq = r.OverAlldB3Freq;
            retParams.CLPeakGain = r.CLPeakGain;
            retParams.CLPeakGainFreq = r.CLPeakGainFreq;
            retParams.DisturbancePeakValue = r.DisturbancePeakValue;
            retParams.DisturbancePeakValueFreq = r.DisturbancePeakValueFreq;
            retParams.NoiseHighestFreqGainValue = r.NoiseHighestFreqGainValue;
            retParams.NoiseHighestFreqValue = r.NoiseHighestFreqValue;
            retParams.Noise3dBFreqValue = r.Noise3dBFreqValue;
            return true;
        }

        public bool MultiPlantFreqResponse(MPFR_InParams inParams, MPFR_ReturnParams retParams)
        {
            retParams.ErrorCode = EngineErrors.NotAvailable;
            return false;
        }
    }

    public class W_FilterFrequencyResponse
    {
        public bool FilterFrequencyResponse(FFR_InOutParams p)
        {
            // The id and its four parameters go as one list in the same order as a CLI_Filters
            // entry, so the id must come first. Only a zero code counts as success.
            p.ErrorCode = FilterEngine.FilterBode(new List<double> { p.FilterId, p.Param_1, p.Param_2, p.Param_3, p.Param_4 },
                p.FreqList, p.GainList, p.PhaseList);
            return p.ErrorCode == 0;
        }
    }

    public class W_LPF2FilterFrequencyResponse
    {
        public bool LPF2FreqResponse(LPF2InOutParams p)
        {
            p.ErrorCode = FilterEngine.Lpf2(p.PoleFreqHz, p.Damping, p.FreqIn, p.GainOut, p.PhaseOut);
            return p.ErrorCode == 0;
        }
    }

    public class W_EstimatedBW
    {
        public bool BW_Calculation(List<double> timeList, List<double> refList, List<double> responseList, double filtLP, BWCalc_ReturnParams retParams)
        {
            // BW and SysOrder are out arguments, so the engine assigns them on every normal
            // return, even one with a non-zero code. Check the bool before using them.
            retParams.ErrorCode = SignalEngine.Bandwidth(timeList, refList, responseList, filtLP, out retParams.BW, out retParams.SysOrder);
            return retParams.ErrorCode == 0;
        }
    }

    public class W_SmoothSineSwept
    {
        public bool SmoothSineSwept(SmoothSineSweptInOutParams p)
        {
            p.ErrorCode = SignalEngine.Smooth(p.FreqList, p.GainList, p.PhaseList, p.CutOffFreq);
            return p.ErrorCode == 0;
        }
    }

    public class W_NoiseInjectIdent
    {
        public bool FastIdResults(FastIdInOutParams p)
        {
            // Arguments go by position and not in the order of the fields: Ts, StartFreqUserInput
            // and shownMaxFreq come before nOrder and CutoffFreq_logFreq. Any reordering here must
            // match the engine's parameter order.
            p.ErrorCode = SignalEngine.FastId(p.CurrRefList, p.PosList, p.Ts, p.StartFreqUserInput, p.shownMaxFreq, p.nOrder,
                p.CutoffFreq_logFreq, p.FreqOut, p.GainOut, p.PhaseOut);
            return p.ErrorCode == 0;
        }
    }

    public class W_DistComp
    {
        public bool CalculateDisturbanceCompensation(DistComp_InOutParams p)
        {
            // A new list replaces ElecSineTable before the call, so an earlier table is dropped
            // rather than added to. The list object the caller held before is left as it was.
            p.ElecSineTable = new List<double>();
            // RMS is an out argument and is assigned even when ErrCode is non-zero.
            p.ErrCode = SignalEngine.DisturbanceComp(p.EncRes, p.PolePrNum, p.Vel1, p.PosErr1, p.PosErr2, p.Ts1, p.Ts2,
                p.FreqList, p.GainList, p.PhaseList, p.AbsPos, p.MotionDir, p.ComtAng, p.ElecSineTable, out p.RMS);
            return p.ErrCode == 0;
        }
    }

    public class W_AutoModelFittingCost
    {
        /// <summary>
        /// Rates one model against the Step02 measurement and stores its cost in retParams. ErrCode
        /// is set to 0 whenever the input check passes, because ModelEngine.Cost returns a value
        /// and no error code.
        /// </summary>
        public unsafe bool AutoModelFittingCost(AutoModelFittingCostInParams inParams, AutoModelFittingCostOutParams retParams)
        {
            AutoMdl_Step02OutParams raw = inParams.Step02_Out;
            var data = new Measured(raw.RawFreqOut, raw.RawMagMeanOut, raw.RawPhaMeanOut);
            // The measured frequency, magnitude and phase lists must be non-empty and of equal
            // length; otherwise the result is BadInput and no cost is computed.
            if (data.Freq.Length == 0 || raw.RawFreqOut.Count != raw.RawMagMeanOut.Count || raw.RawFreqOut.Count != raw.RawPhaMeanOut.Count)
            {
                retParams.ErrCode = EngineErrors.BadInput;
                return false;
            }
            // vPoles and vHighPoles are set to the caller's own list objects, not to copies. The
            // remaining factors are added below.
            var model = new Model_CLR
            {
                Gain = inParams.PlantGain,
                NumOfIntegrals = inParams.No_of_PlanIntegral,
                Delay_sec = inParams.DelaySec,
                vPoles = inParams.LowPoleHz,
                vHighPoles = inParams.HighPoleFreqHz
            };
            model.vSecOrderPole.freq.AddRange(inParams.SecondOrderPoleHz);
            model.vSecOrderPole.damping.AddRange(inParams.SecondOrderDamping);
            // Resonances are the Step02 ones followed by the extra ones. Frequencies and dampings
            // are joined separately, so each pair lines up only when every frequency list has as
            // many entries as its matching damping list.
            model.vRes.freq.AddRange(raw.ResonanceFreq.Concat(inParams.AntiResPlusRes_ResFreq));
            model.vRes.damping.AddRange(raw.ResDamping.Concat(inParams.AntiResPlusRes_ResDamping));
            model.vAntiRes.freq.AddRange(raw.AntiResonanceFreq.Concat(inParams.AntiResPlusRes_AntiResFreq));
            model.vAntiRes.damping.AddRange(raw.AntiResonanceDamp.Concat(inParams.AntiResPlusRes_AntiResDamping));
            // ToUnmanaged keeps at most ten of each kind. With 8 measured resonances and 4 extra
            // ones, only the first 2 extra ones reach the engine.
            Model m = W_Base.ToUnmanaged(model);
            // The cost is taken over an array holding the single measurement, with count 1; the
            // engine's third result is discarded.
            retParams.Cost = ModelEngine.Cost(&m, new[] { data }, 1, out _);
            retParams.ErrCode = 0;
            return true;
        }
    }

    public class W_AutoMdl_01
    {
        public bool AutoMdl_Step01(AutoMdl_Step01InParams inParams, AutoMdl_Step01OutParams retParams)
        {
            MultiPlant_InParams_Base pp = inParams.PlantParams;
            // Needs at least one plant, and at least NumberOfPlants lists in each of Freqs, Gains
            // and Phases. Extra lists are ignored: NumberOfPlants 2 with three Freqs lists uses
            // only lists 0 and 1.
            if (pp == null || pp.NumberOfPlants < 1 || pp.NumberOfPlants > pp.Freqs.Count
                || pp.Gains.Count < pp.NumberOfPlants || pp.Phases.Count < pp.NumberOfPlants)
            {
                retParams.ErrCode = EngineErrors.BadInput;
                return false;
            }
            // Plant i is built from the i-th frequency, gain and phase lists.
            var plants = Enumerable.Range(0, pp.NumberOfPlants).Select(i => new Measured(pp.Freqs[i], pp.Gains[i], pp.Phases[i])).ToList();
            retParams.ErrCode = ModelEngine.Step01(plants, inParams.SecondOrderPole, inParams.SecondOrderDamping, inParams.DelaySec,
                inParams.OptimizationArg_tolerance, out double gain, out double lowPoleHz);
            // On failure PlantGain and PlantLowPoleHz keep their previous values.
            if (retParams.ErrCode != 0) return false;
            // Math.Round rounds a half to the even integer, so a fitted gain of 2.5 becomes 2 and
            // 3.5 becomes 4.
            retParams.PlantGain = (int)System.Math.Round(gain);
            retParams.PlantLowPoleHz = lowPoleHz;
            return true;
        }
    }

    public class W_LinearSlopeRangeManual
    {
        public bool LinearSlopeRangeManual(LSR_InParams inParams, LSR_ReturnParams retParams)
        {
            retParams.ErrorCode = EngineErrors.NotAvailable;
            return false;
        }
    }

    public class W_CloseLoopFromOpenLoop
    {
        public bool CloseLoopFromOpenLoop(double olGain, double olPhase, CLFOL_ReturnParams retParams)
        {
            retParams.ErrorCode = EngineErrors.NotAvailable;
            return false;
        }
    }

    public class W_ManualCBode
    {
        /// <summary>
        /// Returns false without filling any output list and without setting an error code. The
        /// same holds for ManualDBode, the two ALS requests, EPP and OptimizeThisModel, so their
        /// callers get only the bool.
        /// </summary>
        public bool ManualCBode(List<double> num, List<double> den, double minFreq, double maxFreq, List<double> gainOut, List<double> phaseOut, List<double> freqOut)
        {
            return false;
        }
    }

    public class W_ManualDBode
    {
        public bool ManualDBode(List<double> num, List<double> den, double minFreq, double maxFreq, List<double> gainOut, List<double> phaseOut, List<double> freqOut)
        {
            return false;
        }
    }

    public class W_EstimateRL_L2L
    {
        public bool EstimateRL_LineToLine(EstimateRLInOutParams inOutParams)
        {
            // R and L are out arguments and are assigned even when the returned code is non-zero.
            inOutParams.ErrorCode = SignalEngine.EstimateRL(inOutParams.TimeList, inOutParams.VaList, inOutParams.IaList,
                inOutParams.Factor, inOutParams.FilterHz, out inOutParams.R, out inOutParams.L);
            return inOutParams.ErrorCode == 0;
        }
    }

    public class W_ALS
    {
        public bool AutoLoopShaping(ALS_InParams inParams, ALS_ReturnParams retParams)
        {
            retParams.ErrorCode = EngineErrors.NotAvailable;
            return false;
        }

        public bool RequestALS_CurrentStatus(CLI_ControlParams retParams)
        {
            return false;
        }

        public bool RequestALS_Stop()
        {
            return false;
        }
    }

    public class W_TimeSimulation
    {
        public bool TimeSimulation(TimeSim_InParams inParams, TimeSim_ReturnParams retParams)
        {
            retParams.ErrorCode = EngineErrors.NotAvailable;
            return false;
        }
    }

    public class W_EPP
    {
        public bool EPP(EPP_InParams inParams, List<double> numD, List<double> denD, List<double> numC, List<double> denC)
        {
            return false;
        }
    }

    public class W_EPP_IntConvert
    {
        public bool EPP_IntegerConvert(List<double> numD, List<double> denD, EPPIC_ReturnParams retParams)
        {
            retParams.ErrorCode = EngineErrors.NotAvailable;
            return false;
        }
    }

    public class W_EPP_TimeSim
    {
        public bool EPP_TimeSim(EPPTS_InParams inParams, EPPTS_ReturnParams retParams)
        {
            retParams.ErrorCode = EngineErrors.NotAvailable;
            return false;
        }
    }

    public class W_OptimizeThisModel
    {
        public bool OptimizeThisModel(AutoModelFittingCostInParams inParams)
        {
            return false;
        }
    }

    public class W_AutoMdl_02
    {
        public bool AutoMdl_Step02(AutoMdl_Step02InParams inParams, AutoMdl_Step02OutParams retParams)
        {
            retParams.ErrCode = EngineErrors.NotAvailable;
            return false;
        }
    }

    public class W_AutoMdl_02_5
    {
        public bool AutoMdl_Step02_5(AutoMdl_Step02_5InParams inParams, AutoMdl_Step02OutParams retParams)
        {
            retParams.ErrCode = EngineErrors.NotAvailable;
            return false;
        }
    }

    public class W_AutoMdl_03
    {
        public bool AutoMdl_Step03(AutoMdl_Step03InParams inParams, AutoMdl_Step03OutParams retParams)
        {
            retParams.ErrCode = EngineErrors.NotAvailable;
            return false;
        }
    }

    public class W_AutoMdl_04
    {
        /// <summary>
        /// Takes the Step03 input type plus two removal settings, and reports through the Step03
        /// result type.
        /// </summary>
        public bool AutoMdl_Step04(AutoMdl_Step03InParams inParams, double rmvDamping, double rmvFreqFactor, AutoMdl_Step03OutParams retParams)
        {
            retParams.ErrCode = EngineErrors.NotAvailable;
            return false;
        }
    }

    public class W_AutoMdl_05
    {
        public bool AutoMdl_Step05(AutoMdl_Step03InParams inParams, AutoMdl_Step05OutParams retParams)
        {
            retParams.ErrCode = EngineErrors.NotAvailable;
            return false;
        }
    }

    public class W_AutoMdl_06
    {
        public bool AutoMdl_Step06(AutoMdl_Step06InParams inParams, AutoMdl_Step05OutParams retParams)
        {
            retParams.ErrCode = EngineErrors.NotAvailable;
            return false;
        }
    }
}
