/*
 * Turns one upload reply into per-signal lists of (time, value) pairs. The descriptors of the
 * configured signals are passed in order to ScopeDataContainer, which decodes the reply, and each
 * decoded series is copied into Data. PointsPerPacket is taken from the first signal and is 0 when
 * there are none.
 */
using SyvaZo;
using SyvaZo.Extensions.RecData;
using SyvaZo.Services;
using System;
using System.Collections.Generic;

namespace DataRecLib.Scope.Models
{
    internal class ScopeUploadData
    {
        public int NumOfSignals => Data.Count;

        public int PointsPerPacket => Data.Count == 0 ? 0 : Data[0].Count;

        public List<List<Tuple<int, double>>> Data { get; }

        public ScopeUploadData(List<SignalModel> Signals, SyvaZoEventArgs e, CommAPI api)
        {
            List<MessageData> signalInfo = new List<MessageData>( Signals.Count );
            for (int i = 0; i < Signals.Count; i++)
                signalInfo.Add(Signals[i].SignalInfo);

            ScopeDataContainer scopeUploadedData = new ScopeDataContainer(e, signalInfo, api);
            Data = new List<List<Tuple<int, double>>>();
            for (int i = 0; i < scopeUploadedData.NumOfSignals; i++)
            {
                List<Tuple<int, double>> series = new List<Tuple<int, double>>();
                foreach (var point in scopeUploadedData.Data[i])
                {
                    series.Add(new Tuple<int, double>(point.Time, point.Value));
                }
                Data.Add(series);
            }
        }
    }
}
