/*
 * Lets callers set an analysis control's GraphParent and reload its data-source list.
 */
namespace Charter.Analysis
{
    internal interface AnalysisUserControlInterface
    {
        string GraphParent { get; set; }
        void SetDataSourceList();
    }
}
