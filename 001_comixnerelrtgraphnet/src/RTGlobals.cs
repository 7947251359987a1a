using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Constants of the string panel meter and the vertical scroll frame.
	/// </summary>
	public static class RTGlobals
	{
		/// <summary>What an RTStringPanelMeter shows; 2 and 3 are the tag and units literals the auto
		/// indicators pass.</summary>
		public const int STRINGPANELMETER_STRING = 0, STRINGPANELMETER_ID = 1, STRINGPANELMETER_TAGNAME = 2, STRINGPANELMETER_UNITS = 3,
			STRINGPANELMETER_SHORTDESCRIPTION = 4, STRINGPANELMETER_DETAILEDDESCRIPTION = 5;
		/// <summary>Position type of a string panel meter.</summary>
		public const int RTRELATIVEALLOCATESPACE = PositionConstants.LEGENDPOSITIONTYPE;
		/// <summary>Alarm colour modes: the text, or the background, takes the alarm colour.</summary>
		public const int ALARMINDICATORWIPETEXT = AlarmIndicatorColorModeConstants.MATCHING, ALARMINDICATORBACKGROUND = AlarmIndicatorColorModeConstants.CONTRASTING;
		/// <summary>Scroll modes of RTVerticalScrollFrame, which also takes 16 (rescale on every update).
		/// AUTOSCALESIGNAL pages the frame on as the signal passes its end.</summary>
		public const int NOAUTOSCALE = 0, AUTOSCALEMAXMIN = 1, AUTOSCALEMINIMUM = 2, AUTOSCALEMAXIMUM = 3, AUTOSCALEMAXIMUMROUND = 4,
			AUTOSCALEMAXMINROUND = 5, AUTOSCALESIGNAL = PageScrolling.AUTOPAGE;
	}
}
