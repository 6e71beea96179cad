/*
 * Holds one logged record: an ID and the raw values for the parameters in LoggerData.LogParams, in
 * that same order. The elapsed time comes from the ID, either as a sample count over the loop
 * sample rate or as a multiple of LoggerData.LogGapMs. Description renders the ID, that time and
 * the values as text.
 */
using SyvaZo;
using SyvaZo.Services;
using GeneralServices;
using PCSuiteCommons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DataRecLib.DataLogger
{
  public class LogEntry
  {
    public uint ID { get; }
    public List<int> Values { get; }

    internal LogEntry(uint id, List<int> values)
    {
      ID = id;
      Values = values;
    }

    public double ElapsedMsec
    {
      get { return CalcElapsedMsec(ID); }
    }

    internal static double CalcElapsedMsec(uint id)
    {
      double milliseconds;
      if (CommAPIWrapper.IdentityContainer.DataLoggerByTime)
      {
        // The cast to double avoids integer division; ID 500 at a rate of 1000 gives 500 ms.
        milliseconds = ((double)id) * 1000 / CommAPIWrapper.IdentityContainer.CurrentLoopSampleRate;
      }
      else
      {
        milliseconds = id * LoggerData.LogGapMs;
      }

      return milliseconds;
    }

    internal static string MsecToTimeStr(double msec)
    {
      TimeSpan ts = TimeSpan.FromMilliseconds(msec);
      // Days are not printed; 3,723,004 ms gives "01h:02m:03s:004ms".
      return String.Format("{0:D2}h:{1:D2}m:{2:D2}s:{3:D3}ms", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);
    }

    public string Description
    {
      get
      {
        StringBuilder sb = new StringBuilder();
        if (CommAPIWrapper.IdentityContainer.DataLoggerByTime)
        {
          sb.AppendFormat("Samples {0,-14}; {1}:\n", ID, MsecToTimeStr(ElapsedMsec));
        }
        else
        {
          sb.AppendFormat("ID {0,-19}; {1}:\n", ID, MsecToTimeStr(ElapsedMsec));
        }

        // Values is read in step with LogParams, four name/value pairs per line.
        for (int i = 0; i < LoggerData.LogParams.Count; i++)
        {
          sb.AppendFormat("{0,-22}: {1,-15}", LoggerData.LogParams[i], Values[i]);
          if ((i + 1) % 4 == 0)
          {
            sb.Append("\n");
          }
        }

        return sb.Append("\n").ToString();
      }
    }
  }
}
