namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// RTSymbol's built-in symbols, numbered in the order of RTSymbol.CalcSymbolShape: the bar
	/// indicators' default pointers 5 and 8 are the right and top setpoint arrows, and 20 to 23 are
	/// the track bar thumbs RTFormControl picks.
	/// </summary>
	public static class RTConst
	{
		public const int SYMBOL_RT_LEFT_LO_ALARM = 1, SYMBOL_RT_LEFT_SETPOINT = 2, SYMBOL_RT_LEFT_HI_ALARM = 3,
			SYMBOL_RT_RIGHT_LO_ALARM = 4, SYMBOL_RT_RIGHT_SETPOINT = 5, SYMBOL_RT_RIGHT_HI_ALARM = 6,
			SYMBOL_RT_TOP_LO_ALARM = 7, SYMBOL_RT_TOP_SETPOINT = 8, SYMBOL_RT_TOP_HI_ALARM = 9,
			SYMBOL_RT_BOTTOM_LO_ALARM = 10, SYMBOL_RT_BOTTOM_SETPOINT = 11, SYMBOL_RT_BOTTOM_HI_ALARM = 12,
			SYMBOL_RT_VERTICAL_LEFT_TRACKBAR = 20, SYMBOL_RT_HORIZONTAL_DOWN_TRACKBAR = 21,
			SYMBOL_RT_VERTICAL_CENTER_TRACKBAR = 22, SYMBOL_RT_HORIZONTAL_CENTER_TRACKBAR = 23;
	}
}
