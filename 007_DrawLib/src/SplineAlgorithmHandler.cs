using PCSuiteControls;
using System.Collections.Generic;
using System.Linq;

namespace DrawLib
{
    public static class SplineAlgorithmHandler
    {
        /// <summary>
        /// return a list of Slave results (from the cubic spline solution)
        /// </summary>
        public static List<double> Start(List<double> master, List<double> slave,
            int masterGap, bool isNaturalSpline, double leftSlope, double rightSlope, out List<double> masterSubs)
        {
            masterSubs = null;
            // A null result tells the caller nothing was computed; masterSubs is then null too.
            if (master.Count == 0 || slave.Count == 0)
            {
                ModalDialogHandler.Instance.Show(ControllerData.ToolNameL, "Invalid Master / Slave values");
                return null;
            }

            List<double> slaveList = new List<double>(slave);
            if (!isNaturalSpline)
            {
                //left and right sloep was given
                slaveList.Insert(0, leftSlope);
                slaveList.Add(rightSlope);
            }

            // Sample points start at the first master and step by masterGap up to the last, e.g.
            // 0..25 with gap 10 gives 0, 10, 20.
            List<double> xSub = masterSubs = GetMasterGapsList(master[0], master[master.Count - 1], masterGap);
            CubicSpline cubicSpline = new CubicSpline();
            var res = cubicSpline.Calculate(master, slaveList, xSub);

            // Slave results are rounded to the nearest whole number, ties to even (2.5 becomes 2).
            return res[0].Select(d => (d = System.Math.Round(d))).ToList();
        }

        /// <summary>
        /// return a list of master sub values the gap is the difference between 2 values.
        /// </summary>
        static List<double> GetMasterGapsList(double firstMasterValue, double lastMasterValue, int masterGap)
        {
            // The sign of the gap is ignored; a gap of 0 makes this loop never end.
            masterGap = System.Math.Abs(masterGap);

            List<double> masterList = new List<double>();
            // The last master is included only when it lands exactly on a step; accumulated double
            // additions can miss it.
            for (double i = firstMasterValue; i <= lastMasterValue; i += masterGap)
            {
                masterList.Add(i);
            }

            return masterList;
        }
    }
}
