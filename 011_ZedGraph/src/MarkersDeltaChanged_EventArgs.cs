/*
 * Carries one snapshot of a marker pair to MarkersDeltaChanged handlers: both locations, each
 * marker's curve cross point list and the signed distance from major to minor.
 */
using System;
using System.Collections.Generic;

namespace ZedGraph
{
    public class MarkersDeltaChanged_EventArgs : EventArgs
    {
        public Location MajorLocation { get; set; }
        public Location MinorLocation { get; set; }
        public List<double> MajorMarkerCurvsCrossPoints { get; set; }
        public List<double> MinorMarkerCurvsCrossPoints { get; set; }
        public double DeltaBetweenMarkers { get; set; }
        /// <summary>
        /// The lists are stored by reference as passed, and every property keeps a public setter,
        /// so handlers can replace or change the values.
        /// </summary>
        public MarkersDeltaChanged_EventArgs(Location majorLocation, Location minorLocation, List<double> majorMarkerCurvsCrossPoints, 
                                                                                             List<double> minorMarkerCurvsCrossPoints, 
                                                                                             double deltaBetweenMarkers) 
        {
            this.MajorLocation = majorLocation;
            this.MinorLocation = minorLocation;
            this.MajorMarkerCurvsCrossPoints = majorMarkerCurvsCrossPoints;
            this.MinorMarkerCurvsCrossPoints = minorMarkerCurvsCrossPoints;
            this.DeltaBetweenMarkers = deltaBetweenMarkers;
        }
    }
}
