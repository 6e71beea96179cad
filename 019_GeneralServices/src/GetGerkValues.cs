/*
 * Turns the jerk message's MaxValue, capped at MaxJerkVal, and the loop sample rate into
 * millisecond option strings, using bare indexes when the rate is zero, then appends the optional
 * unknown entry.
 */
using System.Collections.Generic;
using SyvaZo;
using static SyvaZo.CommAPIWrapper;

namespace GeneralServices
{
    public static class GetGerkValues
    {
        public const int MaxJerkVal = 9;

        public static List<string> GetJerkValuesList(string unknownStr)
        {
            string mnemonic = MessagesContainer.GetJerkMessage();
            var messageData = MessagesContainer.GetDataFromMnemonic(mnemonic.ToUpper());
            // A missing message entry or a MaxValue above 9 both give 9.
            double maxVal = (messageData == null || messageData.MaxValue > MaxJerkVal) ? MaxJerkVal : messageData.MaxValue;

            var jerkList = new List<string>();
            if (IdentityContainer.CurrentLoopSampleRate == 0)
            {
                for (int i = 0; i <= maxVal; ++i)
                {
                    jerkList.Add(i.ToString());
                }
            }
            else
            {
                for (int i = 0; i <= maxVal; ++i)
                {
                    double ts = 1 / (double)IdentityContainer.CurrentLoopSampleRate;
                    // Each step doubles the time: at 1000 Hz, i = 3 gives 8 × 0.001 s, shown as
                    // "8.000" ms.
                    double jerkValFromFW = System.Math.Pow(2, i) * ts;
                    // Index 0 means no jerk time, not one sample period.
                    if (i == 0) jerkValFromFW = 0;
                    jerkList.Add((jerkValFromFW * 1000).ToString("F03"));
                }
            }

            if (!string.IsNullOrEmpty(unknownStr))
            {
                jerkList.Add(unknownStr);
            }
            return jerkList;
        }  
    }
}
