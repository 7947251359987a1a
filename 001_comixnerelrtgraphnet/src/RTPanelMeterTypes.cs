namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Object types of panel meters.
	/// </summary>
	public enum RTPanelMeterTypes
	{
		RT_TIME_PM = 5344, RT_FORM_CONTROL_GRID = 5348
	}
}
