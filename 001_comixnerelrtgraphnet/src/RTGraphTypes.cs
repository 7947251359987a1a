using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Constants of the alarm indicators and the numeric panel meter.
	/// </summary>
	public static class RTGraphTypes
	{
		/// <summary>How alarm limits are shown (ALARM_NONE and ALARM_DISABLED show nothing), and
		/// whether each channel shows its own (dynamic) or all show the primary channel's (fixed).</summary>
		public const int ALARM_NONE = 0, ALARM_DISABLED = 0, ALARM_INDICATOR_SYMBOL = 1, ALARM_BACKGROUND_LINE = 2, ALARM_BACKGROUND_AREA = 3,
			ALARM_DYNAMIC_MODE = 0, ALARM_FIXED_MODE = 1;
		/// <summary>Alarm colour modes: the text, or the fill, takes the alarm colour.</summary>
		public const int ALARM_TEXT_COLOR_MODE = AlarmIndicatorColorModeConstants.MATCHING, ALARM_FILL_COLOR_MODE = AlarmIndicatorColorModeConstants.CONTRASTING;
		/// <summary>Object types, and the numeric panel meter's position type.</summary>
		public const int ALARM_INDICATOR = 5210, PANEL_METER_NUM = 5340, PM_POSITION_OVERLAY = PositionConstants.LEGENDPOSITIONTYPE;
		/// <summary>The bar orientation under which the alarm indicators draw vertical limit lines and
		/// bands: the value runs along x.</summary>
		public const int ORIENT_VERTICAL = ChartConstants.XORIENT;
		/// <summary>Limit symbols along the top edge (value on x) and the right edge (value on y), for a
		/// LOW, HIGH and SETPOINT alarm in that order.</summary>
		public const int SYMBOL_DOWN_TRIANGLE = RTConst.SYMBOL_RT_TOP_LO_ALARM, SYMBOL_RESIZE = RTConst.SYMBOL_RT_TOP_HI_ALARM,
			SYMBOL_UP_TRIANGLE = RTConst.SYMBOL_RT_TOP_SETPOINT, SYMBOL_RIGHT_TRIANGLE = RTConst.SYMBOL_RT_RIGHT_LO_ALARM,
			SYMBOL_COLLAPSE = RTConst.SYMBOL_RT_RIGHT_HI_ALARM, SYMBOL_LEFT_TRIANGLE = RTConst.SYMBOL_RT_RIGHT_SETPOINT;
		/// <summary>Scale channels (PhysicalCoordinates.GetStop).</summary>
		public const int XCHANNEL = 0, YCHANNEL = 1;
	}
}
