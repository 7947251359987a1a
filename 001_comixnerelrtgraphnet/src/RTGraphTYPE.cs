namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Object types of the process variables.
	/// </summary>
	public static class RTGraphTYPE
	{
		public const int PROCESSVAR = 5440, COMBOPROCESSVAR = 5441;
	}
}
