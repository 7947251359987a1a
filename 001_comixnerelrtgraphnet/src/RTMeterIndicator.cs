using System.Drawing;
using System.Drawing.Printing;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet {
/** @file RTMeterIndicator.cs
	@brief RTMeterIndicator
*/
/**
	@brief Base class for various indicators that are attached to RTMeterAxis objects. Handles undertange and overrange
	and also draws a colored background to indicate when the indicator is within a specified range.
*/

public abstract class RTMeterIndicator : RTSingleValueIndicator {
	internal RTMeterAxis meterAxis;
	// In normalized indicator coords, fraction of indicator scale that is considered underrange
	internal double underRangeNormalizedValue = -.1;
	// In normalized indicator coords, fraction of indicator scale that is considered overrange
	internal double overRangeNormalizedValue = .1;
	internal int indicatorSubtype = 1;
	internal ChartAttribute indicatorBackground = new ChartAttribute(Color.Black, 1.0,System.Drawing.Drawing2D.DashStyle.Solid, Color.Black);
	internal bool indicatorBackgroundEnable;

	#region RTMeterIndicator - Constructors, Copy, ErrorCheck, InitDefaults

	/// <summary>
	///	Constructor
	/// </summary>
	public RTMeterIndicator () {
		InitDefaults();
	}
	
	/// <summary>
	/// Sets the attributes for this object to those of the source object (copy all member fields from source to this). 
	/// </summary>
	/// <param name="source"></param>
	/// <returns></returns>
	public void Copy(RTMeterIndicator source) {
		if (source != null) {
			base.Copy((RTSingleValueIndicator)source);		// copy fill fields
			underRangeNormalizedValue = source.underRangeNormalizedValue;
			overRangeNormalizedValue = source.overRangeNormalizedValue;
			// The meter axis reference is shared between copies, while the background attribute is
			// cloned so each copy can change it on its own.
			meterAxis = source.meterAxis;
			indicatorSubtype = source.indicatorSubtype;
			if(source.indicatorBackground != null)
				indicatorBackground = (ChartAttribute)source.indicatorBackground.Clone();
			indicatorBackgroundEnable = source.indicatorBackgroundEnable;
		}
	}

	/// <summary>
	/// Check for errors in this object.
	/// </summary>
	/// <param name="nerror">error to check for</param>
	/// <returns>1 if an error exists, 0 if no error exists</returns>
	public override int ErrorCheck(int nerror)
	{
		int nerrorval=0;
		nerrorval = base.ErrorCheck(nerror);

		return(nerrorval);
	}

	/// <summary>
	/// Sets member fields to default values.
	/// </summary>
	private void InitDefaults() {
		ChartObjType = 5330;
		ZOrder=150;
	}

	/// <summary>
	/// Calling this resets the object type and z-order before setting scale, source and attributes,
	/// so it also works on a reused object.
	/// </summary>
	public void InitRTMeterIndicator(RTMeterCoordinates frame, RTProcessVar datasource,ChartAttribute attrib) {
		InitDefaults();
		this.SetChartObjScale(frame);
		SetRTDataSource(datasource);
		this.ChartObjAttributes = attrib;
	}
	#endregion

	#region Attributes - MeterAxis, UnderRangeNormalizedValue, OverRangeNormalizedValue, IndicatorSubtype,IndicatorBackground,IndicatorBackgroundEnable

	public RTMeterAxis MeterAxis {
	 get {return(meterAxis);}
	 set {meterAxis = value;}
	}

	/// <summary>
	/// Gets or sets the under range value in indicator normalized coordinates. An underrange is 
	/// defined as any value below indicator scale value -.1.
	/// </summary>
	 public double UnderRangeNormalizedValue {
		get {return(underRangeNormalizedValue);}
		set {underRangeNormalizedValue = value;}
	}
	
	/// <summary>
	/// Gets or sets the over range value in indicator normalized coordinates. An overrange is 
	/// defined as any value above the indicator scale value +.1.
	/// </summary>
	public double OverRangeNormalizedValue {
		get {return(overRangeNormalizedValue);}
		set {overRangeNormalizedValue = value;}
	}

	/// <summary>
	/// Gets or sets the subtype of the indicator, currently either RTMeterCoordinates.INDICATOR_SUBTYPE_ARC or RTMeterCoordinates.INDICATOR_SUBTYPE_NEEDLE.
	/// </summary>
	public int IndicatorSubtype {
		get {return(indicatorSubtype);}
		set {indicatorSubtype = value;}
	}

	/// <summary>
	/// Gets or sets the ChartAttribute that describes the colored band that shows through behind the indicator that is in the mouse
	/// tracking range.
	/// </summary>
	public ChartAttribute IndicatorBackground {
		get {return(indicatorBackground);}
		set {indicatorBackground = value;}
	}

	/// <summary>
	/// Gets or sets a flag (true or false) which determines whether the colored band that shows through behind the indicator that is in the mouse
	/// tracking range. should be visible.
	/// </summary>
	public bool IndicatorBackgroundEnable {
		get {return(indicatorBackgroundEnable);}
		set {indicatorBackgroundEnable = value;}
	}

	/// <summary>
	/// Clamps position of an indicator (such as a wall indicator or cursor) so that it stays within the min/max scale of the meter. 
	/// </summary>
	/// <param name="mvalue">Value of indicator</param>
	/// <returns>Modified indicator value if underrange or overrange occured </returns>
	protected double ClampIndicatorPosition(double mvalue) {
		// The cast throws if the scale is not a RTMeterCoordinates, so this is only usable on
		// indicators attached to a meter frame.
		RTMeterCoordinates mcoord = (RTMeterCoordinates) this.GetChartObjScale();
		// The span is signed, so a scale running from high to low gives a negative span and
		// reverses which end gets the under and over margins.
		double tsc = mcoord.endArcScale - mcoord.StartArcScale ;				// total scale
		double min, max;

		// The margins are fractions of the scale span, not absolute values. Example: scale 0 to
		// 200 with the -.1 and .1 defaults gives limits -20 and 220.
		min = mcoord.StartArcScale + (tsc * underRangeNormalizedValue);
		max = mcoord.EndArcScale + (tsc * overRangeNormalizedValue);
		// The two checks are applied in sequence, so if the limits cross (min above max) the
		// result ends at max.
		if (mvalue < min) mvalue = min;
		if (mvalue > max) mvalue = max;
		return(mvalue);
	 }
	#endregion
}
}
