namespace Charter.Analysis
{

    /// <summary>
    /// This enum represent what methodlogy we take when we are about to set a new graph to selected data
    /// </summary>
    public enum ChartLogic
    {
        /// <summary>
        /// Don't add do nothing 
        /// </summary>
        DontAdd,
        /// <summary>
        /// Look if we already have a graph showing our data if so add the data to this graph chart
        /// </summary>
        AddExisting,
        /// <summary>
        /// Create a new graph and add the data (this is only for anaylsis purposes) 
        /// </summary>
        AddNew,
        /// <summary>
        /// Create a new graph and add the data (this is only for frequnecy purposes) 
        /// </summary>
        AddNewFreq
    };


}
