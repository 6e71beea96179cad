/*
 * Converts between the current-loop gain pair handled as an optimizer vector and the controller's
 * CurrGain and CurrKi values. The pair always travels as a two-element vector, with CurrGain first
 * and CurrKi second. ValidateRanges checks a result against the limits that the message data holds
 * for each parameter.
 */
using static SyvaZo.CommAPIWrapper;
using SyvaZo.Services;
using Charter;
using Charter.DataRec;
using DataRecLib;
using GeneralComms;
using GeneralServices;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.Optimization;
using QualaTix;

namespace TuningLib.Current
{
    /// <summary>
    /// Giving each value its own type keeps the two out results of OptResToParams from being
    /// swapped by a caller.
    /// </summary>
    readonly struct CurrGain
    {
        public double Value { get; }

        public CurrGain(double value)
        {
            Value = value;
        }
    }

    readonly struct CurrKi
    {
        public double Value { get; }

        public CurrKi(double value)
        {
            Value = value;
        }
    }

    abstract class OptParamsBase
    {
        public double CurrGain { get; protected set; }
        public double CurrKi { get; protected set; }

        public DenseVector OptParams => new DenseVector(new double[] { CurrGain, CurrKi });

        public static void OptResToParams(Vector<double> optRes, out CurrGain currGain, out CurrKi currKi)
        {
            currGain = new CurrGain(CommonStrings.FloatCurrVal(optRes[0]));
            currKi = new CurrKi(CommonStrings.FloatCurrVal(optRes[1]));
        }

        /// <summary>
        /// Validates the optimization results in their relative commands' ranges.
        /// </summary>
        /// <returns>true if valid, otherwise false.</returns>
        public static bool ValidateRanges(Vector<double> optRes)
        {
            // Lower limits are exclusive and upper limits inclusive: with a range of 0 to 100, a
            // value of 0 fails and 100 passes.
            MessageData data = MessagesContainer.GetDataFromMnemonic("CurrGain");
            if ((optRes[0] <= data.MinValue) || (optRes[0] > data.MaxValue))
            {
                return false;
            }
            data = MessagesContainer.GetDataFromMnemonic("CurrKi");
            if ((optRes[1] <= data.MinValue) || (optRes[1] > data.MaxValue))
            {
                return false;
            }
            return true;
        }
    }
}
