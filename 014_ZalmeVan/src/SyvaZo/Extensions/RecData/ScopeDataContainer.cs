/*
 * The samples of one scope upload. The reply holds comma-separated integers, per sample the time
 * (in sampling ticks) and then one value per signal; floating-point signals come as their IEEE
 * bits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SyvaZo.InternalServices;
using SyvaZo.Services;

namespace SyvaZo.Extensions.RecData
{
    /// <summary>
    /// Turns one scope upload reply into one list of time/value points per signal, in the order of
    /// signalInfo. It throws on an error reply or on an item count that doesn't fit the signals. It
    /// then walks the reply one sample at a time, giving each signal's point the sample's time.
    /// </summary>
    public class ScopeDataContainer
    {
        public struct Point
        {
            public int Time { get; }
            public double Value { get; }
            public Point(int time, double value) { Time = time; Value = value; }
        }

        public List<List<Point>> Data { get; } = new List<List<Point>>();
        public int NumOfSignals => Data.Count;

        public ScopeDataContainer(SyvaZoEventArgs e, List<MessageData> signalInfo, CommAPI api)
        {
            foreach (var _ in signalInfo)
                Data.Add(new List<Point>());
            if (e.IsError)
                throw new Exception(ControllerErrorInterpreter.Instance.GetErrorDescriptionBySyvaZoEventArgs(e));
            string[] items = e.MsgReceived.Split(',', StringSplitOptions.RemoveEmptyEntries);
            // Each sample takes one time item plus one item per signal; with two signals the
            // stride is 3, and "10,5,7,11,6,8" gives two samples, at times 10 and 11.
            int stride = signalInfo.Count + 1;
            // A reply with no items passes this check and leaves every list empty.
            if (signalInfo.Count == 0 || items.Length % stride != 0)
                throw new FormatException($"Invalid scope data: {items.Length} values for {signalInfo.Count} signals");
            for (int s = 0; s < items.Length; s += stride)
            {
                int time = int.Parse(items[s], CultureInfo.InvariantCulture);
                for (int i = 0; i < signalInfo.Count; i++)
                {
                    long raw = long.Parse(items[s + 1 + i], CultureInfo.InvariantCulture);
                    // The float flag is tested first; a null entry, or one with neither flag set,
                    // keeps the raw integer as its value.
                    double v = signalInfo[i]?.IsFloat == true ? ((int)raw).IntToFloat() : signalInfo[i]?.IsDouble == true ? raw.LongToDouble() : raw;
                    Data[i].Add(new Point(time, v));
                }
            }
        }
    }
}
