/*
 * Makes the phase of a frequency response continuous: each phase is moved by whole turns of 360
 * degrees so that it lies within 180 degrees of the phase at the previous frequency.
 */
using System.Collections.Generic;

namespace IdentificationLib
{
    public class BuildPhaseVector
    {
        public List<double> RecalculatePhase(List<double> phases)
        {
            var res = new List<double>(phases.Count);
            foreach (double p in phases)
            {
                double v = p;
                if (res.Count > 0)
                {
                    double prev = res[res.Count - 1];
                    while (v - prev > 180) v -= 360;
                    while (v - prev < -180) v += 360;
                }
                res.Add(v);
            }
            return res;
        }
    }
}
