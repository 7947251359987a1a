namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Object types of the auto panel meter indicator and the multi-channel process variable.
	/// </summary>
	public static class RTChartObjType
	{
		public const int RTAUTOPANELMETERINDICATOR = 5464, RTMULTIPROCESSVAR = 5442;
	}
}
