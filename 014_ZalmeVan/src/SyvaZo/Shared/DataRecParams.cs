/*
 * Recording settings in the controller's terms: the gap between recorded samples in sampling
 * periods, the number of points, and the commands that select the recorded signals.
 */
using System;
using System.Collections.Generic;
using SyvaZo.Extensions.RecData;
using SyvaZo.Services;

namespace SyvaZo.Shared
{
    public static class DataRecParams
    {
        /// <summary>The gap in sampling periods nearest to gapMs, at least 1.</summary>
        public static int CalculateActualGapValue(double gapMs, CommAPI api) =>
            (int)Math.Max(1, Math.Round(gapMs * api.IdentityContainer.CurrentLoopSampleRate / 1000d));

        /// <summary>Points recorded in durationMs at that gap, at least 1.</summary>
        public static int CalculateLengthValue(double gapMs, double durationMs, CommAPI api)
        {
            double gapSec = (double)CalculateActualGapValue(gapMs, api) / api.IdentityContainer.CurrentLoopSampleRate;
            return Math.Max(1, (int)Math.Ceiling(durationMs / 1000d / gapSec));
        }

        /// <summary>
        /// "ARecParam[i]={CAN description}" for each signal, i from 1.
        /// </summary>
        public static List<string> ParamsToRecParamArray(this List<string> signals, CommAPI api)
        {
            var resolver = new RecParamsResolver(api);
            var ret = new List<string>();
            for (int i = 0; i < signals.Count; i++)
                ret.Add($"A{resolver.RecParam}[{i + 1}]={CanDescriptionBuilder.GetCanDescriptionFromParameter(signals[i], api.MaxNumOfAxes, api.MessagesContainer)}");
            return ret;
        }
    }
}
