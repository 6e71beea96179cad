/*
 * Extension helpers that convert between AxisSetup property values and the integer forms kept in
 * controller UserParams.
 */
using static PCSuiteCommons.NumbersHelper;

namespace RenleBex
{
    static class Helper
    {
        public static int DirToUserParams(this int dir) => dir == 0 ? 1 : -1;

        public static int UserParamToDir(this string msgRcvd)
        {
                                     int v = int.Parse(msgRcvd);
            return v ==  1 ? 0 :
                   v == -1 ? 1 : 2;
        }

        /// <summary>
        /// Reinterprets the single-precision bits as an int, so 1.0 gives 1065353216.
        /// </summary>
        public static int FloatToInt(this double fl) => System.BitConverter.ToInt32( System.BitConverter.GetBytes((float)fl), 0);

        public static double IntStrToFloat(this string str) => IntToFloat( int.Parse(str) );

        /// <summary>
        /// Any text other than "0" counts as true.
        /// </summary>
        public static bool TrueString(this string str) => str != "0";

        public static int BoolToInt(this bool booool) => booool ? 1 : 0;
        
    }
}
