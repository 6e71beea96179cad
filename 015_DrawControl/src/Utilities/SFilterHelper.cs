/*
 * Converts a continuous transfer function, given as polynomial coefficients in s, into discrete
 * z-domain coefficients with the bilinear (Tustin) substitution s = K(1 - z^-1)/(1 + z^-1), where
 * K = 2/T. The sample period T comes from the global samples-per-second rate and the block's gap.
 * Each power of s is expanded into a polynomial in z^-1 with BinomialExpansion and Conv, and the
 * terms are summed with AddVectors. Both polynomials are then scaled so the leading denominator
 * coefficient is 1.
 */
using DrawControl.Enums;
using QualaTix;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Linq;
using DrawControl.Modes.General;

namespace DrawControl.Utilities
{
    public static class SFilterHelper
    {
        static int SamplesPerSecond { get => DCModeManager.Instance.SamplesPerSecond; }

        public static List<double> CalculateZ_Params(List<double> blockParams, long gap, int nOrder, int dOrder)
        {
            if (gap == 0)
                throw new Exception(Common.BadGap);

            // T spans gap samples: at 1000 samples per second and gap 2, T = 0.002 s and K = 1000.
            double T = 1.0 / SamplesPerSecond * gap;

            // blockParams holds six numerator and then six denominator coefficients in descending
            // powers of s; skipping 5 - order keeps the last order+1, so order 1 keeps the last
            // two.
            var numCoeffs = blockParams.Take(6).ToList();
            var denCoeffs = blockParams.Skip(6).Take(6).ToList();

            numCoeffs = numCoeffs.Skip(5 - nOrder).ToList();
            denCoeffs = denCoeffs.Skip(5 - dOrder).ToList();

            double K = 2.0 / T;

            var maxLength = Math.Max(denCoeffs.Count, numCoeffs.Count);
            var denominatorCoeffs = new List<double>(Enumerable.Repeat(0.0, maxLength).ToList());
            var numeratorCoeffs = new List<double>(Enumerable.Repeat(0.0, maxLength).ToList());
            var numeratorDeg = numCoeffs.Count - 1;
            var denominatorDeg = denCoeffs.Count - 1;

            // Each term becomes (1 - z^-1)^(deg-k)(1 + z^-1)^(r-deg+k), which always has r+1
            // coefficients, so AddVectors, which stops at the shorter list, drops nothing.
            var r = maxLength - 1;

            for (int k = 0; k <= numeratorDeg; k++)
            {
                var binomialNegative = BinomialExpansion(numeratorDeg - k, -1);
                var binomialPositive = BinomialExpansion(r - numeratorDeg + k, 1);
                var tempRes = Conv(binomialNegative, binomialPositive);
                var temp = Conv(new List<double> { numCoeffs[k] * Math.Pow(K, numeratorDeg - k) }, tempRes);
                numeratorCoeffs = AddVectors(numeratorCoeffs, temp);
            }

            for (int k = 0; k <= denominatorDeg; k++)
            {
                var binomialNegative = BinomialExpansion(denominatorDeg - k, -1);
                var binomialPositive = BinomialExpansion(r - denominatorDeg + k, 1);
                var tempRes = Conv(binomialNegative, binomialPositive);
                var temp = Conv(new List<double> { denCoeffs[k] * Math.Pow(K, denominatorDeg - k) }, tempRes);
                denominatorCoeffs = AddVectors(denominatorCoeffs, temp);
            }

            // For 1/(s+1) with K = 1000, the numerator is [1, 1] and the denominator [1001, -999];
            // dividing by 1001 gives [1/1001, 1/1001] and [1, -999/1001].
            var denominatorScale = denominatorCoeffs[0];

            for (int k = 0; k < maxLength; k++)
            {
                numeratorCoeffs[k] /= denominatorScale;
                denominatorCoeffs[k] /= denominatorScale;
            }

            // Slots 0-5 take the numerator and slots 6-10 the denominator without its leading 1;
            // unused slots stay 0, so the example gives numVal[0] = numVal[1] = 1/1001 and
            // numVal[6] = -999/1001.
            var numVal = new List<double>(Enumerable.Repeat(0.0, 11).ToList());
            for (int i = 0; i < numeratorCoeffs.Count; i++)
            {
                numVal[i] = numeratorCoeffs[i];
            }

            for (int i = 1; i < denominatorCoeffs.Count; i++)
            {
                numVal[6 + i - 1] = denominatorCoeffs[i];
            }

            return numVal;
        }

        private static List<double> AddVectors(List<double> a, List<double> b)
        {
            return a.Zip(b, (x, y) => x + y).ToList();
        }

        /// <summary>
        /// Polynomial product: [1, 1] and [1, -1] give [1, 0, -1].
        /// </summary>
        private static List<double> Conv(List<double> a, List<double> b)
        {
            var result = new List<double>(new double[a.Count + b.Count - 1]);
            for (int i = 0; i < a.Count; i++)
                for (int j = 0; j < b.Count; j++)
                    result[i + j] += a[i] * b[j];
            return result;
        }

        /// <summary>
        /// Coefficients of (1 + iVal*x)^n in ascending powers; n = 2 gives [1, 2, 1] for 1 and [1,
        /// -2, 1] for -1.
        /// </summary>
        private static List<double> BinomialExpansion(int n, int iVal)
        {
            if (n < 0 || (iVal != 1 && iVal != -1))
                throw new Exception(Local.BinomialExpansion_InvalidArguments);

            var result = new List<double>(new double[n + 1]);
            for (int k = 0; k <= n; k++)
                result[k] = BinomialCoeff(n, k) * (k % 2 == 0 ? 1 : iVal);
            return result;
        }

        private static double BinomialCoeff(int n, int k)
        {
            if (n < 0 || k < 0 || k > n)
                throw new Exception(Local.BinomialCoeff_InvalidArguments);

            // Multiplying and then dividing at each step keeps the running value a whole number:
            // C(4, 2) goes 4, then 6.
            double result = 1;
            for (int i = 0; i < k; i++)
            {
                result *= (n - i);
                result /= (i + 1);
            }

            return result;
        }
    }
}
