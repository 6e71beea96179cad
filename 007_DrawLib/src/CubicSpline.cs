/*
 * Fits a cubic spline through the points X, Y and either returns its per-interval coefficients or
 * evaluates it at the points XX. Calculate builds the interval widths h and their sums d,
 * assembles a tridiagonal matrix with diag_mat, and solves for the knot second derivatives M. It
 * does this with the product (A·Aᵀ)⁻¹·A·f, using the DenseMatrix inverse from MathNet. A Y as long
 * as X selects natural ends; a Y two values longer uses its first and last values as the end
 * slopes. Invalid sizes raise CubicSpline_Exception through error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra.Double;

namespace DrawLib
{
    public class CubicSpline_Exception : Exception
    {
        public CubicSpline_Exception(String message ) : base(message)
        {
        }
    }
    public class CubicSpline
    {

        #region All functions that related to FindSpline function

        /// <summary>
        /// Builds an n×n tridiagonal matrix: row i gets B[2][i] left of the diagonal, B[1][i] on it
        /// and B[0][i] right of it. It needs n ≥ 2, since the first and last rows are indexed
        /// directly.
        /// </summary>
        private List<double[]> diag_mat(List<double[]> B, int n)
        {
            List<double[]> A;
            A = new List<double[]>();
            for (int i = 0; i < n; i++)
            {
                A.Add(GetZeroedVector(n));
            }
            A[0][0] = B[1][0];
            A[0][1] = B[0][0];
            A[n - 1][n - 1] = B[1][n - 1];
            A[n - 1][n - 2] = B[2][n - 1];

            for (int i = 1; i < n - 1; ++i)
            {
                A[i][i - 1] = B[2][i];
                A[i][i] = B[1][i];
                A[i][i + 1] = B[0][i];
            }

            return A;
        }

        #region All functions that related to creating result matrix



        private double[] GetZeroedVector(int vectorLength)
        {
            double[] zeroedArray = new double[vectorLength];
            for (int i = 0; i < vectorLength; i++)
            {
                zeroedArray[i] = 0;
            }
            return zeroedArray;
        }

        /// <summary>
        /// Forward differences with one element fewer than the input: {1, 4, 9} gives {3, 5}, and
        /// an input of 0 or 1 elements gives an empty list.
        /// </summary>
        private List<double> DIFF_VEC(List<double> x)
        {
            int n = x.Count;
            List<double> y = new List<double>();
            for (int i = 0; i < n - 1; i++)
            {
                y.Add(x[i + 1] - x[i]);
            }
            return y;
        }

        #endregion

        #endregion

        public List<List<double>> Calculate(List<double> X, List<double> Y, List<double> XX = null)
        {
            #region Prepare for data needed for calculation os a, b, c, d

            int n = X.Count;

            // Valid lengths: Y as long as X (natural ends), or Y two longer (its first and last
            // values are the end slopes).
            if (!(X.Count == Y.Count - 2 | X.Count == Y.Count))
            {
                error(" the length of Y has to be the (length of X)+2 or length of X");
            }
            if (n < 2)
            {
                error("only one value of X given , can not interpolate");
            }


            double[] y;
            y = GetZeroedVector(n);

            int addEnds;
            double slopeStart;
            double slopeEnd;
            if (Y.Count == X.Count)
            {
                addEnds = 1;
                slopeStart = 0;
                slopeEnd = 0;
                for (int i = 0; i < n; i++)
                {
                    y[i] = Y[i];
                }
            }
            else
            {
                addEnds = 0;
                slopeStart = Y[0];
                slopeEnd = Y[Y.Count - 1];
                // In the clamped form the leading slope is skipped, so y gets Y[1] through Y[n].
                for (int i = 1; i < n + 1; i++)
                {
                    y[i - 1] = Y[i];
                }
            }
            if (X.Count != y.Length)
            {
                error("X and Y are different size");
            }
            double[] h;
            // h is padded with zeros at both ends, so that h[i] = X[i] - X[i-1] for i from 1 to
            // n-1; X = {0, 1, 3} gives h = {0, 1, 2, 0}. X must be strictly increasing, because a
            // repeated X gives a zero width and a division by zero in delta.
            h = GetZeroedVector(n + 1);
            h[1] = 0;
            h[n] = 0;
            List<double> h1;
            h1 = DIFF_VEC(X);
            for (int i = 1; i < n; i++)
            {
                h[i] = h1[i - 1];
            }

            double[] d;
            d = GetZeroedVector(n);
            // d[i] spans the two intervals around knot i, and at the ends only one interval
            // exists: with the h above, d = {1, 3, 2}.
            for (int i = 0; i < n; i++)
            {
                d[i] = h[i] + h[i + 1];
            }

            double[] A1;
            A1 = GetZeroedVector(n);
            // A1 and A3 are placed so that Aᵀ, not A, carries the usual spline row h[i]/d[i], 2,
            // h[i+1]/d[i]; the solve below works on Aᵀ.
            for (int j = 1; j < n; j++)
            {
                A1[j - 1] = h[j] / d[j];
            }

            double[] A2;
            A2 = GetZeroedVector(n);
            for (int j = 0; j < n; j++)
            {
                A2[j] = 2;
            }
            double[] A3;
            A3 = GetZeroedVector(n);
            for (int j = 1; j < n; j++)
            {
                A3[j] = h[j] / d[j - 1];
            }

            List<double[]> sidesOfA;
            sidesOfA = new List<double[]>();
            sidesOfA.Add(A1);
            sidesOfA.Add(A2);
            sidesOfA.Add(A3);
            List<double[]> A;
            A = diag_mat(sidesOfA, n);


            List<double> y_diff;
            y_diff = DIFF_VEC(y.ToList());

            double[] delta;
            delta = GetZeroedVector(n - 1);
            for (int i = 1; i < n; i++)
            {
                delta[i - 1] = y_diff[i - 1] / h[i];
            }
            double[] delta1;
            delta1 = GetZeroedVector(n + 1);
            // The end slopes pad the divided differences. With natural ends they are 0, and the
            // end rows are overwritten below anyway.
            delta1[0] = slopeStart;
            delta1[n] = slopeEnd;
            for (int i = 1; i < n; i++)
            {
                delta1[i] = delta[i - 1];
            }
            List<double> delta2;
            delta2 = DIFF_VEC(delta1.ToList());
            double[] f;
            f = GetZeroedVector(n);
            for (int j = 0; j < n; j++)
            {
                // Right-hand side: six times the change in divided difference across knot i,
                // divided by the width around it.
                f[j] = 6 * delta2[j] / d[j];
            }
            // Zeroing f's ends and the entries A[1][0] and A[n-2][n-1], which are Aᵀ's
            // off-diagonal entries in its first and last rows, reduces those rows to 2·M = 0. This
            // gives a zero second derivative at both ends.
            if (addEnds == 1)
            {
                f[0] = 0;
                f[n - 1] = 0;
                A[1][0] = 0;
                A[n - 2][n - 1] = 0;
            }

            double[][] transposedA;
            transposedA = new double[f.Length][];
            for (int i = 0; i < n; i++)
            {
                transposedA[i] = new double[n];
            }
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    transposedA[j][i] = A[i][j];
                }
            }

            var matrixAInverseA =(new DenseMatrix(f.Length, f.Length));
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    matrixAInverseA[i,j] = 0;
                }
            }
            // Fills A·Aᵀ: entry [j,i] is the dot product of rows i and j of A.
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < n; k++)
                    {
                        sum = sum + transposedA[k][i] * A[j][k];
                    }
                    matrixAInverseA[j,i] = sum;
                }
            }

            var inverseOfMatrix = matrixAInverseA.Inverse();



            var transposeOfAMatrix = (new DenseMatrix(f.Length, f.Length));
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    transposeOfAMatrix[i, j] = 0;
                }
            }
            // Multiplies Aᵀ by that inverse, so that temporaryVector below equals (A·Aᵀ)⁻¹·A·f,
            // the solution M of Aᵀ·M = f.
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < n; k++)
                    {
                        sum = sum + inverseOfMatrix[k, i] * transposedA[j][k];

                    }
                    transposeOfAMatrix[j, i] = sum;
                }
            }

            List<double> temporaryVector = new List<double>();
            for (int i = 0; i < f.Length; i++)
            {
                double sum = 0;

                for (int j = 0; j < f.Length; j++)
                {
                    sum = sum + transposeOfAMatrix[j, i] * f[j];
                 }
                temporaryVector.Add(sum);
            }

            // Per interval, temporaryVector2 holds the cubic coefficient (M[j+1] - M[j]) / h, and
            // temporaryVector3 holds the slope at the interval start, delta - h·(M[j]/3 +
            // M[j+1]/6).
            var temporaryVector1 = DIFF_VEC(temporaryVector);
            double[] temporaryVector2 = GetZeroedVector(n-1);
            for (int j=0;j<n-1;j++)
            {
                temporaryVector2[j] = temporaryVector1[j] / h[j + 1];
            }
            double[] temporaryVector3 = GetZeroedVector(n - 1);

            for (int j = 0; j < n - 1; j++)
            {
                temporaryVector3[j] = delta[j ] - (h[j + 1] * ((temporaryVector[j]/ 3) + (temporaryVector[j + 1] / 6)));
            }

            #endregion

            List<List<double>> Result = new List<List<double>>();
            // Without XX, returns four lists with one entry per interval: start values, start
            // slopes, start second derivatives and cubic coefficients. The returned order is
            // values, slopes, second derivatives, cubic.
            if (XX == null)
            {
                List<double> cFortc;
                cFortc = new List<double>();
                for (int i = 0; i < (y.Length-1) ; i++)
                {
                    cFortc.Add(y[i]);
                }
                Result.Add(cFortc);


                List<double> cForOtherAlgorithm;
                cForOtherAlgorithm = new List<double>();

                for (int i = 0; i < temporaryVector3.Length; i++)
                {
                    cForOtherAlgorithm.Add(temporaryVector3[i]);

                }
                Result.Add(cForOtherAlgorithm);


                List<double> bForc;
                bForc = new List<double>();
                for (int i = 0; i < (y.Length - 1) ; i++)
                {
                    bForc.Add(temporaryVector[i]);

                }
                Result.Add(bForc);

                List<double> aForc;
                aForc = new List<double>();
                for (int i = 0; i < temporaryVector2.Length; i++)
                {
                    aForc.Add(temporaryVector2[i]);

                }
                Result.Add(aForc);

                return Result;
            }
            else
            {

                List<double> temp1;
                temp1 = new List<double>();
                int numOFxx = XX.Count;
                // Each interval collects the XX values in [X[j], X[j+1]) in their given order, so
                // the output follows interval order, and points outside [X[0], X[n-1]) are
                // skipped. For example, X = {0, 1, 2} and XX = {0, 0.5, 1, 1.5, 2} give four
                // evaluated values plus the end value appended below.
                for (int j = 0; j < (X.Count-1); j++)
                {
                    for (int i = 0; i < numOFxx; i++)
                    {
                        if (XX[i] < X[j + 1] && XX[i] >= X[j])
                        {
                            // Taylor form around X[j], with t = XX - X[j]: y + slope·t + M·t²/2 +
                            // cubic·t³/6.
                            double temp =Convert.ToDouble(y[j] + temporaryVector3[j] * (XX[i] - X[j]) + 0.5 * temporaryVector[j] * Math.Pow(XX[i] - X[j], 2) + (1.0 / 6.0) * temporaryVector2[j] * Math.Pow(XX[i] - X[j], 3));
                            temp1.Add(temp);
                        }
                    }
                }
                // The last known y value is always appended, whatever XX holds; in the clamped
                // form it sits just before the end slope.
                if (X.Count == Y.Count)
                {
                    temp1.Add(Y[Y.Count-1]);
                }
                else
                {
                    temp1.Add(Y[Y.Count - 2]);
                }
                
                Result.Add(temp1);
                return Result;
            }
        }

        /// <summary>
        /// Every size check in Calculate reports its failure through here, as a
        /// CubicSpline_Exception.
        /// </summary>
        private void error(String errStr)
        {
            throw new CubicSpline_Exception(errStr);
        }


    }
}
