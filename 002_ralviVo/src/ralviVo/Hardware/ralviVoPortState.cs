namespace ralviVo.Hardware
{
	/// <summary>
	/// Values follow declaration order, from Open as 0 to Closed as 5, then NotChecked
	/// (not yet asked for its version) as 6.
	/// </summary>
	public enum ralviVoPortState
	{
		Open,
		Busy,
		Connected,
		NoResponse,
		UnknownDevice,
		Closed,
		NotChecked
	}
}
