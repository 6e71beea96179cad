/*
 * Checks CubicSpline.Calculate. With query points it returns one list of interpolated values with
 * the last Y appended; without them it returns the coefficient lists. Y with two extra values
 * gives a clamped spline, whose end slopes are the first and last entries of Y.
 */
using System.Collections.Generic;
using DrawLib;
using Xunit;

namespace Tests.DrawLibTests
{
    public class CubicSplineTests
    {
        [Fact]
        public void NaturalSplineThroughThreePoints()
        {
            // (0,0), (1,1), (2,0) with zero end curvature: M1 = -3, so y(0.5) = 0.75 - 0.0625.
            var res = new CubicSpline().Calculate(new List<double> { 0, 1, 2 }, new List<double> { 0, 1, 0 }, new List<double> { 0, 0.5, 1, 1.5 });

            Assert.Single(res);
            // Four query points plus the appended last Y make five values.
            Assert.Equal(5, res[0].Count);
            Assert.Equal(0, res[0][0], 9);
            Assert.Equal(0.6875, res[0][1], 9);
            Assert.Equal(1, res[0][2], 9);
            Assert.Equal(0.6875, res[0][3], 9);
            Assert.Equal(0, res[0][4], 9);   // the last Y, appended once

            // Without XX the coefficients come back: values, slopes, curvatures, third derivatives.
            var coeffs = new CubicSpline().Calculate(new List<double> { 0, 1, 2 }, new List<double> { 0, 1, 0 });
            Assert.Equal(new List<double> { 0, 1 }, coeffs[0]);
            // The slope at 0 is 1 - h(2M0+M1)/6 = 1 + 3/6 = 1.5.
            Assert.Equal(1.5, coeffs[1][0], 9);
            Assert.Equal(-3, coeffs[2][1], 9);
        }

        [Fact]
        public void ClampedSplineTakesItsSlopesFromTheEndsOfY()
        {
            // y = 2x + 1 with both end slopes 2 stays a straight line.
            var y = new List<double> { 2, 1, 3, 5, 7, 2 };
            // Y holds slope 2, the ordinates 1, 3, 5, 7, then slope 2.
            var res = new CubicSpline().Calculate(new List<double> { 0, 1, 2, 3 }, y, new List<double> { 0.5, 1.25, 2.75 });

            Assert.Equal(new[] { 2.0, 3.5, 6.5, 7.0 }, res[0].ToArray(), new ToleranceComparer());
            // Three Y values for two X values throw.
            Assert.Throws<CubicSpline_Exception>(() => new CubicSpline().Calculate(new List<double> { 0, 1 }, new List<double> { 1, 2, 3 }));
        }

        /// <summary>
        /// Treats doubles within 1e-9 as equal; the constant hash keeps GetHashCode consistent with
        /// that tolerance.
        /// </summary>
        private class ToleranceComparer : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) => System.Math.Abs(a - b) < 1e-9;
            public int GetHashCode(double d) => 0;
        }
    }
}
