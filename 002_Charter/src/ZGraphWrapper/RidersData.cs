/*
 * Holds the rider type, which decides IsShow, and the rider X positions. The copy constructor
 * gives the copy its own position list, and a null source leaves the defaults.
 */
using System.Collections.Generic;
using ZedGraph;

namespace Charter.ZGraphWrapper
{
    public class RidersData
    {
        public List<double> RidersXPosition { get; set; } = new List<double>();
        public RidersTypes RiderType{ get; set; }
        public bool IsShow => RiderType != RidersTypes.None;

        public RidersData() { }
        public RidersData(RidersData other)
        {
            if (other == null)
                return;
            RiderType = other.RiderType;
            RidersXPosition = new List<double>(other.RidersXPosition);
        }
    }
}
