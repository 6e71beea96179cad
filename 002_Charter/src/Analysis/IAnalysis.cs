using System;

namespace Charter.Analysis
{
    /// <summary>
    /// This interface is implemented when requesting to use analysis functionality on a graph
    /// </summary>
    public interface IAnalysis
    {
        /// <summary>
        /// Callback a graph raises to have its analysis data reloaded.
        /// </summary>
        Action Reload { get; set; }
        string GraphParent { get; set; }
        /// <summary>
        /// Recomputes the analysis results shown on this graph.
        /// </summary>
        void RefreshGraphData();
    }
}
