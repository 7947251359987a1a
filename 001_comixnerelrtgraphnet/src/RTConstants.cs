namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// End-of-plot line markers (RTPlot.DrawEndOfPlotLine); 0 (off) draws none.
	/// </summary>
	public static class RTConstants
	{
		public const int VERTICALLINE = 1, HORIZONTALLINE = 2, HVLINES = 3;
	}
}
