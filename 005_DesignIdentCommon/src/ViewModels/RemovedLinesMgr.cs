/*
 * Keeps the measured lines that the user took off the charts of a graph, by identification number,
 * so they can be returned to the same charts. The graph's Lines keep every line; only the charts'
 * ChartLines change. A file is saved with every line on its chart, the removed ones marked not
 * visible, and on loading those hidden lines are taken off again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Charter;

namespace DesignIdentCommon.ViewModels
{
    public class RemovedLinesMgr
    {
        readonly Dictionary<int, List<KeyValuePair<ChartData, ChartLine>>> _Removed = new Dictionary<int, List<KeyValuePair<ChartData, ChartLine>>>();

        public bool IsRemoved(int lineId) => _Removed.ContainsKey(lineId);

        public void Clear()
        {
            _Removed.Clear();
        }

        public void RemoveLineFromCharts(GraphData gd, int lineId)
        {
            if (_Removed.ContainsKey(lineId))
                return;
            var removed = new List<KeyValuePair<ChartData, ChartLine>>();
            foreach (ChartData chart in gd.Charts)
            {
                foreach (ChartLine line in chart.ChartLines.Where(d => IdentHelper.GetIndexFromLineTitle(d.Title) == lineId).ToList())
                {
                    chart.ChartLines.Remove(line);
                    removed.Add(new KeyValuePair<ChartData, ChartLine>(chart, line));
                }
            }
            _Removed[lineId] = removed;
        }

        public void ReturnLineToChart(GraphData gd, int lineId)
        {
            if (!_Removed.TryGetValue(lineId, out var removed))
                return;
            foreach (var kv in removed)
            {
                kv.Value.IsVisibleOnGraph = true;
                if (gd.Charts.Contains(kv.Key) && !kv.Key.ChartLines.Contains(kv.Value))
                    kv.Key.ChartLines.Add(kv.Value);
            }
            _Removed.Remove(lineId);
        }

        /// <summary>
        /// Lines saved as not visible are taken off their charts.
        /// </summary>
        public void RemoveHiddenLinesOnLoad(GraphData gd)
        {
            List<int> hidden = gd.Charts.SelectMany(c => c.ChartLines)
                .Where(d => !d.IsVisibleOnGraph)
                .Select(d => IdentHelper.GetIndexFromLineTitle(d.Title))
                .Where(d => d > 0)
                .Distinct().ToList();
            foreach (int id in hidden)
                RemoveLineFromCharts(gd, id);
        }

        /// <summary>
        /// Puts the removed lines back, hidden, while save runs, and takes them off again after.
        /// </summary>
        public void HandleSaveToFile(GraphData gd, Action save)
        {
            List<int> ids = _Removed.Keys.ToList();
            foreach (int id in ids)
            {
                foreach (var kv in _Removed[id])
                {
                    kv.Value.IsVisibleOnGraph = false;
                    kv.Key.ChartLines.Add(kv.Value);
                }
            }
            try
            {
                save();
            }
            finally
            {
                foreach (int id in ids)
                {
                    foreach (var kv in _Removed[id])
                        kv.Key.ChartLines.Remove(kv.Value);
                }
            }
        }

        /// <summary>
        /// One row per identification number of the graph's frequency lines, with the maxima of
        /// its quality lines.
        /// </summary>
        public List<DesignIdentGraphTableData> CreateMgmntTableDataList(string graphParent)
        {
            GraphData gd = GraphsHandler.Instance[graphParent];
            var list = new List<DesignIdentGraphTableData>();
            if (gd?.Lines == null)
                return list;
            foreach (int id in gd.Lines.Where(d => d.Title.StartsWith(IdentHelper.FreqStr + "_"))
                .Select(d => IdentHelper.GetIndexFromLineTitle(d.Title)).Where(d => d >= 0).Distinct())
            {
                var data = new DesignIdentGraphTableData { IdentificationNumber = id, IsUsed = !IsRemoved(id) };
                ChartLine freq = IdentHelper.FreqLineByIndex(gd.Lines, id);
                MaxOf(freq, IdentHelper.HarmQ_MotorByIndex(gd.Lines, id), out data.MaxHarmonicsQuality, out data.MaxHarmonicsQualityFreq);
                MaxOf(freq, IdentHelper.NoiseQ_MotorByIndex(gd.Lines, id), out data.MaxNoiseQuality, out data.MaxNoiseQualityFreq);
                list.Add(data);
            }
            return list;
        }

        static void MaxOf(ChartLine freq, ChartLine values, out double max, out double atFreq)
        {
            max = 0;
            atFreq = 0;
            if (freq == null || values == null || values.Data.Count == 0)
                return;
            int idx = values.Data.IndexOf(values.Data.Max());
            max = values.Data[idx];
            atFreq = idx < freq.Data.Count ? freq.Data[idx] : 0;
        }
    }
}
