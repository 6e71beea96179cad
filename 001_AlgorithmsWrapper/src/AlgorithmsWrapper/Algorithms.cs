/*
 * Exposes one process-wide object through which callers reach a set of numeric routines: frequency
 * responses, Bode data, bandwidth estimation, loop shaping, time simulation, EPP and auto-model
 * steps. Each public method creates its backing wrapper on first use, keeps it in a field,
 * forwards its arguments unchanged and returns that wrapper's bool result as is. Some wrappers
 * serve more than one method, so those methods share one object's state. The CAFR wrapper backs
 * two entry points, and the ALS wrapper backs loop shaping plus its status and stop requests. This
 * layer does no checking of its own, so nulls, empty lists and mismatched lengths reach the
 * wrappers as given.
 */
using System;
using System.Collections.Generic;

namespace AlgorithmsWrapper
{
    public class Algorithms
    {
        /// <summary>
        /// One field per wrapper; each starts null, is filled by the first call to a method that
        /// uses it, and is then reused by every later call on the singleton.
        /// </summary>
        private W_LinearSlopeRangeManual m_W_LSRM;
        private W_CAFR m_W_CAFR;
        private W_LPF2FilterFrequencyResponse m_W_LPF2FFR;
        private W_CloseLoopFromOpenLoop m_W_CLFOL;
        private W_FilterFrequencyResponse m_W_FFR;
        private W_ManualCBode m_W_MCB;
        private W_ManualDBode m_W_MDB;
        private W_EstimatedBW m_W_EBW;
        private W_SmoothSineSwept m_W_SSS;
        private W_EstimateRL_L2L m_W_ERLL2L;
        private W_NoiseInjectIdent m_W_FI;
        private W_ALS m_W_ALS;
        private W_TimeSimulation m_W_TS;
        private W_EPP m_W_EPP;
        private W_EPP_IntConvert m_W_EPPIC;
        private W_EPP_TimeSim m_W_EPPTS;
        private W_OptimizeThisModel m_W_OTM;
        private W_AutoModelFittingCost m_W_AMFC;
        private W_AutoMdl_01 m_W_AMS01;
        private W_AutoMdl_02 m_W_AMS02;
        private W_AutoMdl_02_5 m_W_AMS02_5;
        private W_AutoMdl_03 m_W_AMS03;
        private W_AutoMdl_04 m_W_AMS04;
        private W_AutoMdl_05 m_W_AMS05;
        private W_AutoMdl_06 m_W_AMS06;
        private W_DistComp m_W_DistComp;
        private W_AutoModel_V2 m_W_AMV2;
        private W_AutoModel_Bode m_W_AMBode;

        /// <summary>
        /// Private and always throwing, so a copy of the singleton is refused rather than created.
        /// </summary>
        private Algorithms(Algorithms other) { throw new System.InvalidOperationException("singleton cannot be copy-constructed"); }
        /// <summary>
        /// Private, so the only instance is the one the static field initializer builds.
        /// </summary>
        private Algorithms()
        {
           // Explicit nulls mark each wrapper as not yet created; the DistComp, AutoModel V2 and
           // AutoModel Bode fields are not set here but start null by default in C#, so lazy
           // creation works the same for them.
           m_W_LSRM = null;
            m_W_CAFR = null;
            m_W_LPF2FFR = null;
            m_W_CLFOL = null;
            m_W_FFR = null;
            m_W_MCB = null;
            m_W_MDB = null;
            m_W_EBW = null;
            m_W_SSS = null;
            m_W_ERLL2L = null;
            m_W_FI = null;
            m_W_ALS = null;
            m_W_TS = null;
            m_W_EPP = null;
            m_W_EPPIC = null;
            m_W_EPPTS = null;
            m_W_OTM = null;
            m_W_AMFC = null;
            m_W_AMS01 = null;
            m_W_AMS02 = null;
            m_W_AMS02_5 = null;
            m_W_AMS03 = null;
            m_W_AMS04 = null;
            m_W_AMS05 = null;
            m_W_AMS06 = null;
        }
 
       /// <summary>
       /// Mirrors the copy constructor: an assignment-style copy of the singleton always throws.
       /// </summary>
       [System.Runtime.CompilerServices.SpecialName()]
        private Algorithms op_Assign(Algorithms other) { throw new System.InvalidOperationException("singleton cannot be copy-constructed"); }

        /// <summary>
        /// Every caller gets the same object, so wrappers created by one caller are reused by all
        /// others.
        /// </summary>
        public static Algorithms Instance {
            get {
                return m_instance;
            }
        }

        /// <summary>
        /// Created once during type initialization, before Instance can hand it out.
        /// </summary>
        private static readonly Algorithms m_instance = new Algorithms();

        /// <summary>
        /// Create-on-first-use pattern shared by every method below: null check, construct, then
        /// delegate and return the wrapper's result.
        /// </summary>
        public bool CalculateAnyFrequencyResponse(CAFR_InParams inParams, CAFR_ReturnParams retParams)
        {
            if(m_W_CAFR == null) {
                m_W_CAFR = new W_CAFR();
            }
            return m_W_CAFR.CalculateAnyFrequencyResponse(inParams, retParams);
        }
        /// <summary>
        /// Uses the same CAFR wrapper as CalculateAnyFrequencyResponse, so whichever runs first
        /// creates it and the other works on that same object.
        /// </summary>
        public bool MultiPlantFreqResponse(MPFR_InParams inParams, MPFR_ReturnParams retParams)
        {
            if (m_W_CAFR == null) {
                m_W_CAFR = new W_CAFR();
            }
            return m_W_CAFR.MultiPlantFreqResponse(inParams, retParams);
        }

        public bool LinearSlopeRangeManual(LSR_InParams inParams, LSR_ReturnParams retParams)
        {
            if (m_W_LSRM == null) {
                m_W_LSRM = new W_LinearSlopeRangeManual();
            }
            return m_W_LSRM.LinearSlopeRangeManual(inParams, retParams);
        }

        /// <summary>
        /// Open-loop gain and phase arrive as plain values; anything produced goes into retParams,
        /// which the wrapper receives directly.
        /// </summary>
        public bool CloseLoopFromOpenLoop(double olGain, double olPhase, CLFOL_ReturnParams retParams)
        {
            if (m_W_CLFOL == null) {
                m_W_CLFOL = new W_CloseLoopFromOpenLoop();
            }
            return m_W_CLFOL.CloseLoopFromOpenLoop(olGain, olPhase, retParams);
        }

        public bool FilterFrequencyResponse(FFR_InOutParams inOutParams)
        {
            if (m_W_FFR == null) {
                m_W_FFR = new W_FilterFrequencyResponse();
            }
            return m_W_FFR.FilterFrequencyResponse(inOutParams);
        }

        /// <summary>
        /// The caller's own list objects are passed, so anything the wrapper adds to gainOut,
        /// phaseOut and freqOut is visible to the caller after the call.
        /// </summary>
        public bool ManualCBode(List<double> num, List<double> den, double minFreq, double maxFreq, List<double> gainOut, List<double> phaseOut, List<double> freqOut)
        { 
            if(m_W_MCB == null) {
                m_W_MCB = new W_ManualCBode();
            }
            return m_W_MCB.ManualCBode(num, den, minFreq, maxFreq, gainOut, phaseOut, freqOut);
            
        }
        /// <summary>
        /// Same signature as ManualCBode but backed by a separate wrapper, so the two keep
        /// independent state.
        /// </summary>
        public bool ManualDBode(List<double> num, List<double> den, double minFreq, double maxFreq, List<double> gainOut, List<double> phaseOut, List<double> freqOut)
        {
            if(m_W_MDB == null) {
                m_W_MDB = new W_ManualDBode();
            }
            return m_W_MDB.ManualDBode(num, den, minFreq, maxFreq, gainOut, phaseOut, freqOut);
        }

        /// <summary>
        /// Nothing is checked here about the three lists, such as null, emptiness or equal length;
        /// they reach the wrapper as given, together with filtLP.
        /// </summary>
        public bool BW_Calculation(List<double> timeList, List<double> refList, List<double> responseList, double filtLP, BWCalc_ReturnParams retParams)
        {
            if(m_W_EBW == null) {
                m_W_EBW = new W_EstimatedBW();
            }
            return m_W_EBW.BW_Calculation(timeList, refList, responseList, filtLP, retParams);
        }

        public bool SmoothSineSwept(SmoothSineSweptInOutParams inOutParams)
        {
            if (m_W_SSS == null) {
                m_W_SSS = new W_SmoothSineSwept();
            }
            return m_W_SSS.SmoothSineSwept(inOutParams);
        }

        public bool EstimateRL_LineToLine(EstimateRLInOutParams inOutParams)
        {
            if (m_W_ERLL2L == null) {
                m_W_ERLL2L = new W_EstimateRL_L2L();
            }
            return m_W_ERLL2L.EstimateRL_LineToLine(inOutParams);
        }

        public bool FastIdResults(FastIdInOutParams inOutParams)
        {
            if (m_W_FI == null) {
                m_W_FI = new W_NoiseInjectIdent();
            }
            return m_W_FI.FastIdResults(inOutParams);
        }

        public bool LPF2FreqResponse(LPF2InOutParams inOutParams)
        {
            if(m_W_LPF2FFR == null) {
                m_W_LPF2FFR = new W_LPF2FilterFrequencyResponse();
            }
            return m_W_LPF2FFR.LPF2FreqResponse(inOutParams);
        }

        /// <summary>
        /// AutoLoopShaping, RequestALS_CurrentStatus and RequestALS_Stop share one W_ALS object, so
        /// status and stop requests reach the same object that runs loop shaping.
        /// </summary>
        public bool AutoLoopShaping(ALS_InParams inParams, ALS_ReturnParams retParams)
        {
            if (m_W_ALS == null) {
                m_W_ALS = new W_ALS();
            }
            return m_W_ALS.AutoLoopShaping(inParams, retParams);
        }

        /// <summary>
        /// If loop shaping has never been called, this creates a fresh W_ALS and queries that one.
        /// </summary>
        public bool RequestALS_CurrentStatus(CLI_ControlParams retParams)
        {
            if (m_W_ALS == null) {
                m_W_ALS = new W_ALS();
            }
            return m_W_ALS.RequestALS_CurrentStatus(retParams);
        }
        /// <summary>
        /// As with the status request, a stop before any AutoLoopShaping call creates the wrapper
        /// rather than returning early here.
        /// </summary>
        public bool RequestALS_Stop()
        {
            if (m_W_ALS == null) {
                m_W_ALS = new W_ALS();
            }
            return m_W_ALS.RequestALS_Stop();
        }

        /// <summary>
        /// AutoModelFittingCost and OptimizeThisModel take the same input type but use separate
        /// wrappers, so neither sees state held by the other.
        /// </summary>
        public bool AutoModelFittingCost(AutoModelFittingCostInParams inParams, AutoModelFittingCostOutParams retParams)
        {
            if(m_W_AMFC == null) {
                m_W_AMFC = new W_AutoModelFittingCost();
            }
            return m_W_AMFC.AutoModelFittingCost(inParams, retParams);
        }

        /// <summary>
        /// There is no output parameter; only the bool result comes back through this layer.
        /// </summary>
        public bool OptimizeThisModel(AutoModelFittingCostInParams inParams)
        {
            if (m_W_OTM == null) {
                m_W_OTM = new W_OptimizeThisModel();
            }
            return m_W_OTM.OptimizeThisModel(inParams);
        }

        public bool TimeSimulation(TimeSim_InParams inParams, TimeSim_ReturnParams retParams)
        {
            if (m_W_TS == null) {
                m_W_TS = new W_TimeSimulation();
            }
            return m_W_TS.TimeSimulation(inParams, retParams);
        }

        /// <summary>
        /// The four coefficient lists are the caller's own objects, so any change the wrapper makes
        /// to them is seen by the caller.
        /// </summary>
        public bool EPP(EPP_InParams inParams, List<double> numD, List<double> denD, List<double> numC, List<double> denC )
        {
            if(m_W_EPP == null) {
                m_W_EPP = new W_EPP();
            }
            return m_W_EPP.EPP ( inParams, numD, denD, numC, denC );
        }

        public bool EPP_IntegerConvert(List<double> numD, List<double> denD, EPPIC_ReturnParams retParams)
        {
            if (m_W_EPPIC == null) {
                m_W_EPPIC = new W_EPP_IntConvert();
            }
            return m_W_EPPIC.EPP_IntegerConvert(numD, denD, retParams);
        }

        public bool EPP_TimeSim(EPPTS_InParams inParams, EPPTS_ReturnParams retParams)
        {
            if (m_W_EPPTS == null) {
                m_W_EPPTS = new W_EPP_TimeSim();
            }
            return m_W_EPPTS.EPP_TimeSim(inParams, retParams);
        }
        
        /// <summary>
        /// Each auto-model step has its own wrapper, and this layer moves no data between steps;
        /// callers carry results forward in the parameter objects.
        /// </summary>
        public bool AutoMdl_Step01(AutoMdl_Step01InParams inParams, AutoMdl_Step01OutParams retParams)
        {
            if(m_W_AMS01 == null) {
                m_W_AMS01 = new W_AutoMdl_01();
            }
            return m_W_AMS01.AutoMdl_Step01 ( inParams, retParams );
        }
        public bool AutoMdl_Step02 ( AutoMdl_Step02InParams inParams, AutoMdl_Step02OutParams retParams )
        {
            if (m_W_AMS02 == null) {
                m_W_AMS02 = new W_AutoMdl_02();
            }
            return m_W_AMS02.AutoMdl_Step02 ( inParams, retParams );
        }
        /// <summary>
        /// Step 2.5 writes into the same output type as step 2.
        /// </summary>
        public bool AutoMdl_Step02_5(AutoMdl_Step02_5InParams inParams, AutoMdl_Step02OutParams retParams)
        {
            if (m_W_AMS02_5 == null) {
                m_W_AMS02_5 = new W_AutoMdl_02_5();
            }
            return m_W_AMS02_5.AutoMdl_Step02_5(inParams, retParams);
        }
        public bool AutoMdl_Step03 ( AutoMdl_Step03InParams inParams, AutoMdl_Step03OutParams retParams )
        {
            if (m_W_AMS03 == null) {
                m_W_AMS03 = new W_AutoMdl_03();
            }
            return m_W_AMS03.AutoMdl_Step03 ( inParams, retParams );
        }

        /// <summary>
        /// Step 4 reuses step 3's input and output types and adds two scalars, rmvDamping and
        /// rmvFreqFactor, passed through untouched.
        /// </summary>
        public bool AutoMdl_Step04 (AutoMdl_Step03InParams inParams, double rmvDamping, double rmvFreqFactor, AutoMdl_Step03OutParams retParams)
        {
            if (m_W_AMS04 == null) {
                m_W_AMS04 = new W_AutoMdl_04();
            }
            return m_W_AMS04.AutoMdl_Step04 ( inParams, rmvDamping, rmvFreqFactor, retParams );
        }

        /// <summary>
        /// Step 5 also takes step 3's input type but has its own output type, which step 6 shares.
        /// </summary>
        public bool AutoMdl_Step05 ( AutoMdl_Step03InParams inParams, AutoMdl_Step05OutParams retParams )
        {
            if (m_W_AMS05 == null) {
                m_W_AMS05 = new W_AutoMdl_05();
            }
            return m_W_AMS05.AutoMdl_Step05 ( inParams, retParams );
        }

        /// <summary>
        /// AutoMdl_Step06InParams extends step 3's input with MinFreq, so one object carries the
        /// step 3 inputs plus that extra value.
        /// </summary>
        public bool AutoMdl_Step06(AutoMdl_Step06InParams inParams, AutoMdl_Step05OutParams retParams)
        {
            if (m_W_AMS06 == null) {
                m_W_AMS06 = new W_AutoMdl_06();
            }
            return m_W_AMS06.AutoMdl_Step06 ( inParams, retParams );
        }

        /// <summary>
        /// AutoModelV2 takes separate in and out objects, while AutoModelBode uses a single in-out
        /// object; both are passed through unchanged.
        /// </summary>
        public bool AutoModelV2(AutoModel_V2InParams inParams, AutoModel_V2OutParams outParams)
        {
            if (m_W_AMV2 == null) {
                m_W_AMV2 = new W_AutoModel_V2();
            }
            return m_W_AMV2.AutoModelV2(inParams, outParams);
        }

        public bool AutoModelBode(AutoModel_BodeInOutParams inOutParams)
        {
            if (m_W_AMBode == null) {
                m_W_AMBode = new W_AutoModel_Bode();
            }
            return m_W_AMBode.AutoModelBode(inOutParams);
        }

        /// <summary>
        /// The public name differs from the wrapper method it calls,
        /// CalculateDisturbanceCompensation.
        /// </summary>
        public bool CalculateDisturbanceComp(DistComp_InOutParams inOutParams)
        {
            if (m_W_DistComp == null) {
                m_W_DistComp = new W_DistComp();
            }
            return m_W_DistComp.CalculateDisturbanceCompensation(inOutParams);
        }
    }
}
