/*
 * Wraps a restraint kind as an immutable value that only this assembly can create. It gives each
 * kind a short display label and a numeric code. Both properties map any enum value other than
 * OpenLoop and ClosedLoop to the input-disturbance result.
 */
namespace DesignLib.Models
{
    public class ALS_RestrainType
    {
        public enum RestrainTypes
        {
            OpenLoop = 0,
            ClosedLoop,
            InputDisturbance,
        }
        public RestrainTypes Type { get; private set; }

        private const string OLStr = "Open Loop";
        private const string CLStr = "Closed Loop";
        private const string IDStr = "Input Dist.";

        public string TypeStr
        {
            get
            {
                switch (Type)
                {
                    case RestrainTypes.OpenLoop:
                        return OLStr;
                    case RestrainTypes.ClosedLoop:
                        return CLStr;
                    default:
                        return IDStr;
                }
            }
        }

        /// <summary>
        /// The codes are one-based, so each named kind maps to its enum value plus one: OpenLoop
        /// (0) gives 1.
        /// </summary>
        public int TypeInt
        {
            get
            {
                switch (Type)
                {
                    case RestrainTypes.OpenLoop:
                        return 1;
                    case RestrainTypes.ClosedLoop:
                        return 2;
                    default:
                        return 3;
                }
            }
        }

        internal ALS_RestrainType(RestrainTypes type)
        {
            Type = type;
        }
    }
}
