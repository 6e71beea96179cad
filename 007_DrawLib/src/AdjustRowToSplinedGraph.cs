/*
 * Screens the raw slave row and the splined master subscripts before the rows are matched. A null
 * or empty slaveValuesRaw or masterSubsSplined gives null. When isNotMaturalInterpolation is set,
 * the first and last raw slave values are removed from the caller's own list, so the caller still
 * sees that change after the call.
 */
using System.Collections.Generic;

namespace DrawLib
{
    public class AdjustRowToSplinedGraph
    {
        public List<double> Adjust(List<double> slaveValuesRaw, 
                                            List<double> masterValuesRaw,
                                            List<double> slaveValuesSplined,
                                            List<double> masterSubsSplined,
                                            bool isNotMaturalInterpolation)
        {
            #region Do some pre calculations before the main calculation (Cheks for 4 first loops and checks if we need to remove the first and the last points)
            if (slaveValuesRaw == null || masterSubsSplined == null || slaveValuesRaw.Count == 0 || masterSubsSplined.Count == 0) 
            {
                return null;
            }
            if (isNotMaturalInterpolation)
            {
                // Needs at least two elements here: with only one, the second RemoveAt gets index
                // -1 and throws ArgumentOutOfRangeException.
                slaveValuesRaw.RemoveAt(0);
                slaveValuesRaw.RemoveAt(slaveValuesRaw.Count - 1);
            }
            #endregion
           List<double> filteredSlaveValues = new List<double>();
           for (int j = 0; j < slaveValuesSplined.Count; j++)
            {
            }

           return filteredSlaveValues;
        

        }
    }
}
