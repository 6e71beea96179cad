using System;
using System.Collections.Generic;
using System.Linq;
using DataRecLib.Models;
using Steema.TeeChart.Styles;

namespace DataRecLib.Views
{
    /// <summary>
    /// The view of one oscilloscope signal, whose Offset and Gain hold the shown range's minimum
    /// and maximum.
    /// </summary>
    public class OscilloscopeVectorView : DataRecVectorView
    {
        /// <summary>
        /// The point symbols a signal can be drawn with.
        /// </summary>
        public static List<PointerStyles> PointerStyles { get; } = Enum.GetValues(typeof(PointerStyles)).Cast<PointerStyles>().ToList();

        public void Validate()
        {
            if (DataContext is DataRecVectorM vector && vector.Gain <= vector.Offset)
                throw new Exception($"{vector.FullMessage}: the maximum must be above the minimum");
        }
    }
}
