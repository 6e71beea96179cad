/*
 * Converts between the editable factor list and the other forms a model takes: a blank factor of a
 * given kind, the controller's four-integer groups, and the Model_CLR structure read by
 * Algorithms.AutoModelBode. CreateModelData fills a Model_CLR from the factors, runs the Bode
 * computation and returns frequency, magnitude in dB and phase in degrees. The
 * Init*ModelDataSources methods put those results into a GraphData's chart lines, creating the
 * lines when any is missing and recomputing them when their length is off. FillModelFromModel_CLR
 * goes the other way and rebuilds a factor list from a computed Model_CLR.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using AlgorithmsWrapper;
using Charter;
using QualaTix;
using PCSuiteControls;

namespace DesignIdentCommon.ModelComponents
{
    internal static class ModelHelper
    {
        /// <summary>
        /// Motor curves are drawn in DarkCyan and load curves in Cyan, so the two stay apart on a
        /// shared chart.
        /// </summary>
        public static Color DefaultColorM => Colors.DarkCyan;
        public static Color DefaultColorL => Colors.Cyan;
        public const string ResAnd2ndOrderPoleStr = "Resonance / 2'nd order pole";

        /// <summary>
        /// Length of each controller group: type, EPP flag and up to two values. Shorter groups are
        /// padded with -1.
        /// </summary>
        private const int GroupSize = 4;
        /// <summary>
        /// Frequencies go to the controller in hundredths of a hertz. For example 12.345 Hz × 100 =
        /// 1234.5, truncated to 1234, which reads back as 12.34 Hz.
        /// </summary>
        private const int FreqFactor = 100;
        /// <summary>
        /// Damping and delay both use a scale of one million: damping 0.05 becomes 50000, and a
        /// delay of 0.0005 s becomes 500.
        /// </summary>
        private const int DampFactor = 1000000;
        /// <summary>
        /// Existing model lines count as current only when each holds exactly this many points.
        /// </summary>
        private const int ModelFreqBins = 1000;
        /// <summary>
        /// Returns a new factor of the given kind with every parameter zero, so callers set the
        /// parameters afterwards. Only Gain receives graphParent. Any other enum value throws
        /// ArgumentOutOfRangeException with a localized message.
        /// </summary>
        public static FactorBase FactorByType(string graphParent, FactorType type, bool isUsed)
        {
            switch (type)
            {
                case FactorType.Gain:
                    return new FactorGain(0, graphParent)
                    {
                        IsUsed = isUsed
                    };
                case FactorType.Integrals:
                    return new FactorIntegrals(0)
                    {
                        IsUsed = isUsed
                    };
                case FactorType.LowPole:
                    return new FactorLowPole(0)
                    {
                        IsUsed = isUsed
                    };
                case FactorType.AntiRes:
                    return new FactorAntiRes(0, 0)
                    {
                        IsUsed = isUsed
                    };
                case FactorType.Res:
                    return new FactorRes(0, 0)
                    {
                        IsUsed = isUsed
                    };
                case FactorType.AntiResPlusRes:
                    return new FactorAntiResPlusRes(0, 0, 0, 0)
                    {
                        IsUsed = isUsed
                    };
                case FactorType.LowPass2OrderFilter:
                    return new FactorLowPass2OrderFilter(0, 0)
                    {
                        IsUsed = isUsed
                    };
                case FactorType.HighPole:
                    return new FactorHighPole(0)
                    {
                        IsUsed = isUsed
                    };
                case FactorType.Delay:
                    return new FactorDelay(0)
                    {
                        IsUsed = isUsed
                    };
                case FactorType.Zero:
                    return new FactorZero(0)
                    {
                        IsUsed = isUsed
                    };
                default:
                    throw new ArgumentOutOfRangeException(Local.Format(Local.FactorHelper_UnsupportedComponentType, type));
            }
        }
        /// <summary>
        /// Encodes one factor as GroupSize integers: the zero-based FactorType value, 1 or 0 for
        /// IsUsedForEPP, then the scaled parameters. A 50 Hz low pole used for EPP gives [2, 1,
        /// 5000, -1]. Gain sends GainToController and Integrals sends Power, both unscaled. The int
        /// casts truncate, so any part finer than one scale step is dropped. AntiResPlusRes has no
        /// case here and reaches the throwing default, as does any unknown kind.
        /// </summary>
        public static List<int> FactorToCtrlr(FactorBase f)
        {
            List<int> list = new List<int>
            {
                (int)f.Type,
                f.IsUsedForEPP ? 1 : 0
            };

            switch (f.Type)
            {
                case FactorType.Gain:
                    FactorGain fg = (FactorGain)f;
                    list.Add(fg.GainToController);
                    break;
                case FactorType.Integrals:
                    FactorIntegrals fi = (FactorIntegrals)f;
                    list.Add(fi.Power);
                    break;
                case FactorType.LowPole:
                    FactorLowPole fp = (FactorLowPole)f;
                    list.Add((int)(fp.Frequency * FreqFactor));
                    break;
                case FactorType.AntiRes:
                    FactorAntiRes far = (FactorAntiRes)f;
                    list.Add((int)(far.Frequency * FreqFactor));
                    list.Add((int)(far.Damping * DampFactor));
                    break;
                case FactorType.Res:
                    FactorRes fr = (FactorRes)f;
                    list.Add((int)(fr.Frequency * FreqFactor));
                    list.Add((int)(fr.Damping * DampFactor));
                    break;
                case FactorType.LowPass2OrderFilter:
                    FactorLowPass2OrderFilter flp = (FactorLowPass2OrderFilter)f;
                    list.Add((int)(flp.Frequency * FreqFactor));
                    list.Add((int)(flp.Damping * DampFactor));
                    break;
                case FactorType.HighPole:
                    FactorHighPole fh = (FactorHighPole)f;
                    list.Add((int)(fh.Frequency * FreqFactor));
                    break;
                case FactorType.Delay:
                    FactorDelay fd = (FactorDelay)f;
                    list.Add((int)(fd.Delay * DampFactor));
                    break;
                case FactorType.Zero:
                    FactorZero fz = (FactorZero)f;
                    list.Add((int)(fz.Frequency * FreqFactor));
                    break;
                default:
                    throw new ArgumentOutOfRangeException(Local.Format(Local.FactorHelper_UnsupportedComponentType, f.Type));
            }
            // Pads up to GroupSize with -1. A single-value factor gets one -1; a two-value factor
            // already has four entries and gets none.
            for (int i = list.Count; i < GroupSize; i++)
            {
                list.Add(-1);
            }

            return list;
        }
        /// <summary>
        /// Decodes one controller group, the reverse of FactorToCtrlr. The type is cast to
        /// FactorType, so a value outside the enum throws in FactorByType. The factor is always
        /// created with IsUsed true, and any non-zero isUsedEpp enables EPP. val2 is read only for
        /// two-value kinds. Scaled values are divided back, so val1 1234 for a Zero gives 12.34 Hz,
        /// while Gain takes val1 directly.
        /// </summary>
        public static FactorBase CtrlrToFactor(string graphParent, int type, int isUsedEpp, int val1, int val2)
        {
            FactorBase model = FactorByType(graphParent, (FactorType)type, true);
            model.IsUsedForEPP = isUsedEpp != 0;
            switch (model.Type)
            {
                case FactorType.Gain:
                    FactorGain fg = (FactorGain)model;
                    fg.Gain = val1;
                    break;
                case FactorType.Integrals:
                    FactorIntegrals fi = (FactorIntegrals)model;
                    fi.Power = val1;
                    break;
                case FactorType.LowPole:
                    FactorLowPole fp = (FactorLowPole)model;
                    fp.Frequency = (double)val1 / FreqFactor;
                    break;
                case FactorType.AntiRes:
                {
                    FactorAntiRes far = (FactorAntiRes)model;
                    far.Frequency = (double)val1 / FreqFactor;
                    far.Damping = (double)val2 / DampFactor;
                    break;
                }
                case FactorType.Res:
                {
                    FactorRes fr = (FactorRes)model;
                    fr.Frequency = (double)val1 / FreqFactor;
                    fr.Damping = (double)val2 / DampFactor;
                    break;
                }
                case FactorType.LowPass2OrderFilter:
                {
                    FactorLowPass2OrderFilter flp = (FactorLowPass2OrderFilter)model;
                    flp.Frequency = (double)val1 / FreqFactor;
                    flp.Damping = (double)val2 / DampFactor;
                    break;
                }
                case FactorType.HighPole:
                    FactorHighPole fh = (FactorHighPole)model;
                    fh.Frequency = (double)val1 / FreqFactor;
                    break;
                case FactorType.Delay:
                    FactorDelay fd = (FactorDelay)model;
                    // Delay is divided by DampFactor, the same scale used when encoding: 500 gives
                    // 0.0005 s.
                    fd.Delay = (double)val1 / DampFactor;
                    break;
                case FactorType.Zero:
                    FactorZero fz = (FactorZero)model;
                    fz.Frequency = (double)val1 / FreqFactor;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(Local.Format(Local.FactorHelper_UnsupportedComponentType, model.Type));
            }
            return model;
        }
        /// <summary>
        /// Appends each factor's parameters to io and never clears it first; CreateModelData passes
        /// the Model of a parameters object it has just created. Gain, Integrals and Delay are
        /// assigned rather than appended, so when several factors of one of these kinds are
        /// present, the last one wins. Frequency and damping are always added as a pair, which
        /// keeps each pair of lists index-aligned.
        /// </summary>
        public static void FillModel_CLR(Model_CLR io, List<FactorBase> usedF)
        {
            foreach (FactorBase factor in usedF)
            {
                switch (factor.Type)
                {
                    case FactorType.Gain:
                        io.Gain = ((FactorGain)factor).Gain;
                        break;
                    case FactorType.Integrals:
                        io.NumOfIntegrals = ((FactorIntegrals)factor).Power;
                        break;
                    case FactorType.LowPole:
                        io.vPoles.Add(((FactorLowPole)factor).Frequency);
                        break;
                    case FactorType.AntiRes:
                    {
                        FactorAntiRes far = (FactorAntiRes)factor;
                        io.vAntiRes.freq.Add(far.Frequency);
                        io.vAntiRes.damping.Add(far.Damping);
                        break;
                    }
                    case FactorType.Res:
                    {
                        FactorRes fr = (FactorRes)factor;
                        io.vRes.freq.Add(fr.Frequency);
                        io.vRes.damping.Add(fr.Damping);
                        break;
                    }
                    case FactorType.AntiResPlusRes:
                    {
                        // The combined factor is split into one anti-resonance entry and one
                        // resonance entry.
                        FactorAntiResPlusRes farp = (FactorAntiResPlusRes)factor;
                        io.vAntiRes.freq.Add(farp.AntiResFrequency);
                        io.vAntiRes.damping.Add(farp.AntiResDamping);
                        io.vRes.freq.Add(farp.ResFrequency);
                        io.vRes.damping.Add(farp.ResDamping);
                        break;
                    }

                    case FactorType.LowPass2OrderFilter:
                    {
                        FactorLowPass2OrderFilter flp = (FactorLowPass2OrderFilter)factor;
                        io.vSecOrderPole.freq.Add(flp.Frequency);
                        io.vSecOrderPole.damping.Add(flp.Damping);
                        break;
                    }
                    case FactorType.HighPole:
                        io.vHighPoles.Add(((FactorHighPole)factor).Frequency);
                        break;
                    case FactorType.Delay:
                        io.Delay_sec = ((FactorDelay)factor).Delay;
                        break;
                    case FactorType.Zero:
                        io.vZeros.Add(((FactorZero)factor).Frequency);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(Local.Format(Local.FactorHelper_UnsupportedComponentType, factor.Type));
                }
            }
        }
        /// <summary>
        /// Replaces the contents of model with factors rebuilt from a computed Model_CLR. A Gain
        /// factor and a Delay factor are always added, even when their values are zero. The rest
        /// follow grouped by kind (resonances, anti-resonances, low poles, high poles, second-order
        /// entries, zeros), so the order can differ from the factor list that produced the
        /// Model_CLR. Each damping list is read at the indexes of its frequency list, so it must be
        /// at least as long.
        /// </summary>
        public static void FillModelFromModel_CLR(string graphParent, List<FactorBase> model, Model_CLR model_clr)
        {
            model.Clear();
            model.Add(new FactorGain(model_clr.Gain, graphParent));
            if (model_clr.NumOfIntegrals > 0)
            {
                // NumOfIntegrals is rounded up, so 1.2 becomes 2 integrators. Zero or a negative
                // value adds no Integrals factor.
                model.Add(new FactorIntegrals((int)Math.Ceiling(model_clr.NumOfIntegrals)));
            }
            model.Add(new FactorDelay(model_clr.Delay_sec));
            for (int i = 0; i < model_clr.vRes.freq.Count; i++)
            {
                model.Add(new FactorRes(model_clr.vRes.freq[i], model_clr.vRes.damping[i]));
            }

            for (int i = 0; i < model_clr.vAntiRes.freq.Count; i++)
            {
                model.Add(new FactorAntiRes(model_clr.vAntiRes.freq[i], model_clr.vAntiRes.damping[i]));
            }

            for (int i = 0; i < model_clr.vPoles.Count; i++)
            {
                model.Add(new FactorLowPole(model_clr.vPoles[i]));
            }

            for (int i = 0; i < model_clr.vHighPoles.Count; i++)
            {
                model.Add(new FactorHighPole(model_clr.vHighPoles[i]));
            }

            for (int i = 0; i < model_clr.vSecOrderPole.freq.Count; i++)
            {
                model.Add(new FactorRes(model_clr.vSecOrderPole.freq[i], model_clr.vSecOrderPole.damping[i]));
            }
            for (int i = 0; i < model_clr.vZeros.Count; i++)
            {
                model.Add(new FactorZero(model_clr.vZeros[i]));
            }
        }
        /// <summary>
        /// Computes and charts the motor model over minF..maxF. If the frequency, gain or phase
        /// line is missing, all three are built anew and any old ones are swapped out. If all three
        /// exist but any is not ModelFreqBins long, their data is recomputed in place; otherwise
        /// the data is left as is. The design titles are refreshed in every case.
        /// </summary>
        public static void InitSingleModelDataSources(GraphData gd, List<FactorBase> factors, double minF, double maxF)
        {
            ChartLine fcl = gd.ModelFreq;
            ChartLine mgcl = gd.ModelGainMotor;
            ChartLine mpcl = gd.ModelPhaseMotor;
            if (fcl == null || mgcl == null || mpcl == null)
            {
                CreateModelData(factors, minF, maxF, out List<double> freq, out List<double> gain, out List<double> phase);

                // The frequency line goes only into gd.Lines and not into either chart, because it
                // serves as the shared X axis of the gain and phase lines.
                ChartLine fclModel = new ChartLine(IdentHelper.ModelFreqStr)
                {
                    Data = freq
                };
                ChartLine gclModel = new ChartLine(IdentHelper.ModelGainStr)
                {
                    Data = gain,
                    Color = DefaultColorM
                };
                ChartLine pclModel = new ChartLine(IdentHelper.ModelPhaseStr)
                {
                    Data = phase,
                    Color = DefaultColorM
                };
                gclModel.XAxis = fclModel;
                pclModel.XAxis = fclModel;

                // Each old line is removed from gd.Lines and from its chart before the new one is
                // added, so neither collection keeps a stale copy.
                if (fcl != null)
                {
                    gd.Lines.Remove(fcl);
                }
                gd.Lines.Add(fclModel);
                if (mgcl != null)
                {
                    gd.Lines.Remove(mgcl);
                    gd.GainChart.ChartLines.Remove(mgcl);
                }
                gd.Lines.Add(gclModel);
                gd.GainChart.ChartLines.Add(gclModel);
                if (mpcl != null)
                {
                    gd.Lines.Remove(mpcl);
                    gd.PhaseChart.ChartLines.Remove(mpcl);
                }
                gd.Lines.Add(pclModel);
                gd.PhaseChart.ChartLines.Add(pclModel);
            }
            else if (fcl.Data.Count != ModelFreqBins || mgcl.Data.Count != ModelFreqBins || mpcl.Data.Count != ModelFreqBins)
            {
                // Reached when all lines exist but at least one has a point count other than
                // ModelFreqBins. With more than two frequency points, the existing first and last
                // frequencies replace minF and maxF, so the chart keeps its current range.
                if (fcl.Data.Count > 2)
                {
                    minF = fcl.Data[0];
                    maxF = fcl.Data[fcl.Data.Count - 1];
                }
                CreateModelData(factors, minF, maxF, out List<double> freq, out List<double> gain, out List<double> phase);
                fcl.Data = freq;
                mgcl.Data = gain;
                mpcl.Data = phase;
            }
            // The second title from GetResponseTitles labels the motor lines, with " (M)"
            // appended.
            IdentHelper.GetResponseTitles(gd, out string title, out string titleC, " -> ");
            gd.ModelGainMotor.DesignTitle
                = gd.ModelPhaseMotor.DesignTitle
                = titleC + " (M)";
        }
        /// <summary>
        /// Follows the same steps as InitSingleModelDataSources for a motor and a load model on one
        /// frequency axis. A missing or wrongly sized line among all five rebuilds or recomputes
        /// both models.
        /// </summary>
        public static void InitDualModelDataSources(GraphData gd, List<FactorBase> factorsM, List<FactorBase> factorsL, double minF, double maxF)
        {
            ChartLine fcl = gd.ModelFreq;
            ChartLine mgcl = gd.ModelGainMotor;
            ChartLine mpcl = gd.ModelPhaseMotor;
            ChartLine lgcl = gd.ModelGainLoad;
            ChartLine lpcl = gd.ModelPhaseLoad;
            if (fcl == null || mgcl == null || mpcl == null || lgcl == null || lpcl == null)
            {
                CreateModelData(factorsM, minF, maxF, out List<double> freq, out List<double> gainM, out List<double> phaseM);
                // The load curve is computed over the same range and its frequency list is
                // discarded, so both curves use the motor's frequency line.
                CreateModelData(factorsL, minF, maxF, out _, out List<double> gainL, out List<double> phaseL);

                ChartLine fclModel = new ChartLine(IdentHelper.ModelFreqStr)
                {
                    Data = freq
                };
                ChartLine gclModelM = new ChartLine(IdentHelper.ModelGainMotorStr)
                {
                    Data = gainM,
                    Color = DefaultColorM
                };
                ChartLine pclModelM = new ChartLine(IdentHelper.ModelPhaseMotorStr)
                {
                    Data = phaseM,
                    Color = DefaultColorM
                };
                ChartLine gclModelL = new ChartLine(IdentHelper.ModelGainLoadStr)
                {
                    Data = gainL,
                    Color = DefaultColorL
                };
                ChartLine pclModelL = new ChartLine(IdentHelper.ModelPhaseLoadStr)
                {
                    Data = phaseL,
                    Color = DefaultColorL
                };
                gclModelM.XAxis = fclModel;
                pclModelM.XAxis = fclModel;
                gclModelL.XAxis = fclModel;
                pclModelL.XAxis = fclModel;

                if (fcl != null)
                {
                    gd.Lines.Remove(fcl);
                }
                gd.Lines.Add(fclModel);
                if (mgcl != null)
                {
                    gd.Lines.Remove(mgcl);
                    gd.GainChart.ChartLines.Remove(mgcl);
                }
                gd.Lines.Add(gclModelM);
                gd.GainChart.ChartLines.Add(gclModelM);
                if (mpcl != null)
                {
                    gd.Lines.Remove(mpcl);
                    gd.PhaseChart.ChartLines.Remove(mpcl);
                }
                gd.Lines.Add(pclModelM);
                gd.PhaseChart.ChartLines.Add(pclModelM);
                if (lgcl != null)
                {
                    gd.Lines.Remove(lgcl);
                    gd.GainChart.ChartLines.Remove(lgcl);
                }
                gd.Lines.Add(gclModelL);
                gd.GainChart.ChartLines.Add(gclModelL);
                if (lpcl != null)
                {
                    gd.Lines.Remove(lpcl);
                    gd.PhaseChart.ChartLines.Remove(lpcl);
                }
                gd.Lines.Add(pclModelL);
                gd.PhaseChart.ChartLines.Add(pclModelL);
            }
            else if (fcl.Data.Count != ModelFreqBins || mgcl.Data.Count != ModelFreqBins || mpcl.Data.Count != ModelFreqBins || lgcl.Data.Count != ModelFreqBins || lpcl.Data.Count != ModelFreqBins)
            {
                if (fcl.Data.Count > 2)
                {
                    minF = fcl.Data[0];
                    maxF = fcl.Data[fcl.Data.Count - 1];
                }
                CreateModelData(factorsM, minF, maxF, out List<double> freq, out List<double> gainM, out List<double> phaseM);
                CreateModelData(factorsL, minF, maxF, out _, out List<double> gainL, out List<double> phaseL);
                fcl.Data = freq;
                mgcl.Data = gainM;
                mpcl.Data = phaseM;
                lgcl.Data = gainL;
                lpcl.Data = phaseL;
            }
            // Here the first title labels the load lines and the second labels the motor lines.
            IdentHelper.GetResponseTitles(gd, out string titleL, out string titleM, " -> ");
            gd.ModelGainLoad.DesignTitle
                = gd.ModelPhaseLoad.DesignTitle = titleL + " (M)";
            gd.ModelGainMotor.DesignTitle
                = gd.ModelPhaseMotor.DesignTitle = titleM + " (M)";
        }
        /// <summary>
        /// Runs the Bode computation for a factor list over minFreq..maxFreq. An empty list returns
        /// true with three empty lists and never calls the algorithm. On success the out lists are
        /// taken from the parameters object. On failure a warning dialog shows the algorithm's
        /// error code, the method returns false and the lists stay empty. The callers in this class
        /// ignore the return value, so a failure leaves empty line data, which the next Init call
        /// sees as the wrong length and recomputes.
        /// </summary>
        internal static bool CreateModelData(List<FactorBase> factors, double minFreq, double maxFreq, out List<double> freq, out List<double> gain, out List<double> phase)
        {
            freq = new List<double>();
            gain = new List<double>();
            phase = new List<double>();
            if (factors.Count == 0)
            {
                return true;
            }
            AutoModel_BodeInOutParams data = new AutoModel_BodeInOutParams
            {
                PlantMinFreq = minFreq,
                PlantMaxFreq = maxFreq,

            };
            FillModel_CLR(data.Model, factors);
            if (Algorithms.Instance.AutoModelBode(data))
            {
                freq = data.Freq;
                gain = data.Mag_dB;
                phase = data.Phase_deg;
                return true;
            }
            ModalDialogHandler.Instance.Show("Model", Local.Format(Local.ModelUseVM_FailedProcessingModelParameters, $"AutoModelBode error code {data.ErrCode}"), PCSuiteControls.EDialogTheme.Warning, "", "");
            return false;
        }
    }
}
