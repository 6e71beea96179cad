namespace Charter.ZGraphWrapper
{
	/// <summary>
	/// Analysis kinds: three spectra, first and second derivatives, first and second integrals, and
	/// the square root of the cumulative power spectrum.
	/// </summary>
	public enum AnalyzeTypes { FFT, PSD, CPS, Derivative1, Derivative2, Integral1, Integral2, CPSsqrt };

	public delegate void ZedGraphWrapperMouseEventHandler(ChartData chartData, System.Windows.Forms.MouseEventArgs e);
	/// <summary>
	/// Raised with the rectangle of a zoom on a chart.
	/// </summary>
	public delegate void ZedGraphWrapperZoomEventHandler(ChartData chartData, ChartZoomRect zoomRect);
	/// <summary>
	/// Reports whether a chart's X axis is linked to the others.
	/// </summary>
	public delegate void ZedGraphWrapperSetConnectedXEvent(ChartData chartData, bool isConnected);

}
