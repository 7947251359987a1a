namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Alarm transitions RTProcessVar.CalcAlarmTransition reports; 0 means none.
	/// </summary>
	public static class RTALARMEVENT
	{
		public const int ENTERED_HIGH_LIMIT = 1, ENTERED_HIGH_LIMIT_REMAINED = 2, ENTERED_LOW_LIMIT = 3, ENTERED_LOW_LIMIT_REMAINED = 4,
			EXITED_HIGH_LIMIT = 5, EXITED_LOW_LIMIT = 6;
	}
}
