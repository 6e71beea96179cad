/*
 * Holds a start index, an end index and a gap as settable integers.
 */
namespace MotionLib.ECAM
{
    public class ECAM_TableData
    {
        public int StartIndex { get; set; }
        public int EndIndex { get; set; }
        public int Gap { get; set; }
    }
}
