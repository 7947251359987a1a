namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Alarm types RTProcessVar works out transitions for, as RTAlarm.LOW and HIGH.
	/// </summary>
	public static class RTALARMTYPE
	{
		public const int LOW = RTAlarm.LOW, HIGH = RTAlarm.HIGH;
	}
}
