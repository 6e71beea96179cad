/*
 * Keeps the on/off state and two positions for the vertical markers and for each keyed set of
 * horizontal markers, so that a marker layout can be put back later.
 */
using System.Collections.Generic;

namespace DataRecLib.Scope.Models
{
    public class PrevMarkersState
    {
        public MarkersSetState VMarkersState { get; set; }

        public Dictionary<string, MarkersSetState> HMarkersState { get; set; } = new Dictionary<string, MarkersSetState>();

        public class MarkersSetState
        {
            public bool WasOn { get; set; }
            public double Marker1Pos { get; set; }
            public double Marker2Pos { get; set; }

            public MarkersSetState(bool wasOn, double marker1Pos, double marker2Pos)
            {
                WasOn = wasOn;
                Marker1Pos = marker1Pos;
                Marker2Pos = marker2Pos;
            }
        }
    }
}
