/*
 * The kinds of PIV tool pages and the name each one is shown under.
 */
namespace TuningLib.PIV
{
    public static class MainToolType
    {
        public enum Types
        {
            Generic,
            PIV,
            Gantry,
            FloatingGantry,
            Motions,
            MAIN = Generic,
            GANTRY = Gantry
        }

        public static string ToolNameByType(Types type)
        {
            switch (type)
            {
                case Types.Gantry:
                case Types.FloatingGantry:
                    return "Gantry";
                case Types.Motions:
                    return "Motions";
                default:
                    return "PIV";
            }
        }
    }
}
