/*
 * Holds chart marker settings: a marker type, which decides IsShow, and eight numeric values
 * arranged as major and minor X and Y, plus an H_ set of the same. IsEmpty is true only while all
 * eight values are 0. The copy constructor copies every field, or leaves the defaults when given
 * null.
 */
using ZedGraph;

namespace Charter.ZGraphWrapper
{
    public class MarkerData
    {
        public MarkersTypes Type { get; set; }
        public bool IsEmpty => MajorX == 0 && MinorX == 0 && MajorY == 0 && MinorY == 0 &&
                               H_MajorX == 0 && H_MinorX == 0 && H_MajorY == 0 && H_MinorY == 0;
        public bool IsShow => Type != MarkersTypes.None;
        public double MajorX { get; set; }
        public double MinorX { get; set; }
        public double MajorY { get; set; }
        public double MinorY { get; set; }
        public double H_MajorX { get; set; }
        public double H_MinorX { get; set; }
        public double H_MajorY { get; set; }
        public double H_MinorY { get; set; }
        
        public MarkerData() { }
        public MarkerData(MarkerData other)
        {
            if (other == null)
                return;
            Type = other.Type;
            MajorX = other.MajorX;
            MinorX = other.MinorX;
            MajorY = other.MajorY;
            MinorY = other.MinorY;
            H_MajorX = other.H_MajorX;
            H_MinorX = other.H_MinorX;
            H_MajorY = other.H_MajorY;
            H_MinorY = other.H_MinorY;
        }
    }
}
