namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Error codes of the indicators.
	/// </summary>
	public static class RTException
	{
		/// <summary>An indicator has no process variable.</summary>
		public const int RTDATASOURCE_NULL_ERROR = 2020;
	}
}
