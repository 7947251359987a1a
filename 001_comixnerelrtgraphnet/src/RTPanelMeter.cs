/*
 * Holds the shared state and placement logic that concrete panel meters build on. In the alarm
 * subclass's DrawRTPanelMeter, the meter fills its text template and calls CalcTextPosition with
 * the data point and indicator rectangle. It then draws a text frame and stores that frame's
 * rectangle in panelMeterRectangle. CalcTextPosition picks an anchor point, justification and gap
 * from panelMeterPosition, the bar rectangle, the scale or world limits, an optional RTPlot, or
 * another meter's or text object's rectangle, then adds the scaled nudge. InitRTPanelMeter
 * attaches the data source and attributes before deriving the text colours, and hit tests go to
 * the template from GetPanelMeterTemplate.
 */
#region

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using com.ixnerel.chart2dnet;

#endregion

namespace com.ixnerel.rtgraphnet
{
/// <summary>
/// A RTPanelMeter class is the base class for all Panel Meter classes. It is not intended for direct instantiation,
/// rather is has the base attributes and metheods for instantiated concrete panel meter classes.
/// </summary>
public abstract class RTPanelMeter : RTSingleValueIndicator
	{
	/// <summary>Placements the auto indicators use, chosen by where CalcTextPosition puts them with
	/// y up: the scale-relative ones outside the plot, BOTTOMOFGRAPH above it, ABOVEREFERENCETYPE
	/// under its reference and BELOWREFERENCETYPE over it.</summary>
	public const int PANEL_METER_ABOVE = PanelMeterPositionType.MINSCALEOUTSIDETYPE, PANEL_METER_ABOVE_LEFT = PanelMeterPositionType.MAXSCALEOUTSIDETYPE,
		PANEL_METER_ON_REF = PanelMeterPositionType.ABOVEREFERENCETYPE, PANEL_METER_ON_REF_ABOVE = PanelMeterPositionType.BELOWREFERENCETYPE,
		PANEL_METER_ON_REF_RIGHT = PanelMeterPositionType.RIGHTOFREFERENCETYPE, PANEL_METER_DOWN = PanelMeterPositionType.INSIDEBARBASETYPE,
		PANEL_METER_RIGHT2 = PanelMeterPositionType.OUTSIDEBARENDTYPE, PANEL_METER_TOP = PanelMeterPositionType.BOTTOMOFGRAPH,
		METER_CENTER = PanelMeterPositionType.CENTERPANELMETERTYPE, METER_ABOVE = PanelMeterPositionType.BELOWREFERENCETYPE,
		METER_BELOW = PanelMeterPositionType.ABOVEREFERENCETYPE, METER_ABSOLUTE = PanelMeterPositionType.LOCATIONARCPOINTTYPE;
	/// <summary>Alarm colour modes (AlarmIndicatorColorMode) and string types of a string panel meter.</summary>
	public const int NO_COLOR_CHANGE = 0, COLOR_BY_BORDER = 0, COLOR_BY_ALARM = AlarmIndicatorColorModeConstants.CONTRASTING,
		COLOR_CYCLING = AlarmIndicatorColorModeConstants.CONTRASTING, TAG_STRING = RTGlobals.STRINGPANELMETER_TAGNAME, UNITS_STRING = RTGlobals.STRINGPANELMETER_UNITS;
	/// <summary>
	/// Selects a branch in CalcTextPosition; the default value matches none of the explicit cases,
	/// so it falls through to the orientation-dependent bar branches and anchors at the far edge of
	/// the bar rectangle (GetY() + GetHeight() when vertical, GetX() + GetWidth() otherwise).
	/// </summary>
	internal int panelMeterPosition = PanelMeterPositionType.OUTSIDEBARENDTYPE;
	/// <summary>
	/// Optional plot that supplies the bar orientation and fill base value to CalcTextPosition;
	/// while it is null, orient stays 1 and the base value stays 0.
	/// </summary>
	internal RTPlot rtPlotObj = null;
	/// <summary>
	/// Another meter whose PanelMeterRectangle anchors the reference-relative positions;
	/// CalcTextPosition checks it before chartTextPositionReference, so it wins when both are set.
	/// </summary>
	internal RTPanelMeter panelMeterPositionReference=null;
	/// <summary>
	/// Text object whose BoundingBoxRect is the reference rectangle, consulted only when no panel
	/// meter reference is set.
	/// </summary>
	internal ChartText chartTextPositionReference=null;
	/// <summary>
	/// Frame of the last drawn readout, written after drawing (the alarm subclass assigns its text
	/// frame's FrameRect), and read by any meter that uses this one as its position reference.
	/// </summary>
	internal Rectangle2D panelMeterRectangle = new Rectangle2D();
	/// <summary>
	/// Passed on to the text frame by the alarm subclass; InitDefaultTextColors sets it back to
	/// true, so set it after initialisation to keep a flat frame.
	/// </summary>
	internal bool frame3DEnable = true;
	/// <summary>
	/// Floor for the text box width; the alarm subclass takes the larger of this and its
	/// widest-message width.
	/// </summary>
	internal double panelMeterMinWidth = 8.0;
	/// <summary>
	/// Bar or indicator rectangle the alarm subclass passes to CalcTextPosition as barrect.
	/// </summary>
	internal Rectangle2D indicatorRect = new Rectangle2D(0, 0, 1, 1);
	internal Rectangle2D positionReference = new Rectangle2D(0, 0, 1, 1);
	// used to nudge the position a small amount
	internal Point2D panelMeterNudge = new Point2D();
	/// <summary>
	/// Channel number kept for the meter; Copy carries it over with the rest of the state.
	/// </summary>
	internal int panelMeterChannel = 0;
	/// <summary>
	/// Text colour the alarm subclass switches to in contrasting mode when the alarm changes the
	/// fill colour.
	/// </summary>
	internal Color contrastTextAlarmColor = Color.Black;
	/// <summary>
	/// Brightness threshold for InitDefaultTextColors: a fill whose mean RGB fraction is below it
	/// gets bright text, otherwise black.
	/// </summary>
	internal double defaultTextBrightnessColor = 0.5;
// intensity under which to switch to a brighter text color
	/// <summary>
	/// Property that access a RTPlot object set with SetRTPlot()
	/// </summary>
	public RTPlot RTPlotObj
		{
		// Assigning a plot changes the orientation and base value CalcTextPosition uses on the
		// next draw.
		get { return rtPlotObj; }
		set { rtPlotObj = value; }
		}

	/// <summary>
	/// Property that access the panel meter's position in the plot window.
	/// The position can be set by one of the panel meter legend position constants.
	/// If a panel meter is drawn in combination with controls, the position must be
	/// set to a value unique to panel meters and not shared with controls.
	/// </summary>
	public int PanelMeterPosition
		{
		// Read by CalcTextPosition on every call, so a change takes effect at the next draw.
		get { return panelMeterPosition; }
		set { panelMeterPosition = value; }
		}
	public bool Frame3DEnable
		{
		// Plain accessor over frame3DEnable; see the field for how it is reset.
		get { return frame3DEnable; }
		set { frame3DEnable = value; }
		}
	public Rectangle2D PanelMeterRectangle
		{
		// Setting this by hand is overwritten on the next draw by subclasses that record their
		// frame.
		get { return panelMeterRectangle; }
		set { panelMeterRectangle = value; }
		}
	public Rectangle2D PositionReference
		{
		// Plain accessor; CalcTextPosition takes its reference rectangle from the objects set
		// through SetPositionReference, not from this value.
		get { return positionReference; }
		set { positionReference = value; }
		}
	public Rectangle2D IndicatorRect
		{
		// Subclasses that pass IndicatorRect as barrect read this value on every draw.
		get { return indicatorRect; }
		set { indicatorRect = value; }
		}
	public Point2D PanelMeterNudge
		{
		// Offset added in CalcTextPosition after the anchor is chosen, scaled by ResizeMultiplier
		// before conversion.
		get { return panelMeterNudge; }
		set { panelMeterNudge = value; }
		}
	/// <summary>
	/// Property that access the min width of the frame containing the
	/// panel meter value string.
	/// </summary>
	public double PanelMeterMinWidth
		{
		// Used as a lower bound by subclasses sizing their text frame.
		get { return panelMeterMinWidth; }
		set { panelMeterMinWidth = value; }
		}
	/// <summary>
	/// Property that access the channel of the panel meter.
	/// </summary>
	public int PanelMeterChannel
		{
		// Plain accessor over panelMeterChannel.
		get { return panelMeterChannel; }
		set { panelMeterChannel = value; }
		}
	/// <summary>
	/// Property that access the contrast text color used for alarm indicators
	/// </summary>
	public Color ContrastTextAlarmColor
	{
		get
		{
			// Returns the colour used for contrasting alarm text.
			return contrastTextAlarmColor;
		}
		set
		{
			// Takes effect on the next draw of an alarm meter in contrasting mode.
			contrastTextAlarmColor = value;
		}
	}
	public ChartLabel PanelMeterTemplate
		{
		// Forwards to the abstract GetPanelMeterTemplate, so the result can be null for a meter
		// with no text template.
		get { return GetPanelMeterTemplate(); }
		}

	/// <summary>
	/// Adds no checks of its own; the status is whatever the base class returns.
	/// </summary>
	public override int ErrorCheck(int nerror)
		{
		int status = 0;

		status = base.ErrorCheck(nerror);
		return (status);
		}

	/// <summary>
	/// Reads ChartObjAttributes.FillColor, so the attributes must be assigned before this runs.
	/// </summary>
	internal void InitDefaultTextColors()
		{
		if (PanelMeterTemplate == null) return;	// a form control meter has no text template
		Color ctemp = ChartObjAttributes.FillColor;
		// Mean channel brightness as a 0 to 1 fraction: a navy fill (0, 0, 128) gives 128 / 765 ≈
		// 0.17, below 0.5, so the text turns SpringGreen; a white fill gives 765 / 765 = 1 and
		// black text.
		double ftemp = (ctemp.R + ctemp.G + ctemp.B) / 765.0;

		// Background mode is switched off while the background colour is still set to the fill
		// colour.
		PanelMeterTemplate.TextBgMode = false;
		PanelMeterTemplate.TextBgColor = ChartObjAttributes.FillColor;
		if (ftemp < defaultTextBrightnessColor) PanelMeterTemplate.LineColor = Color.SpringGreen;
		else PanelMeterTemplate.LineColor = Color.Black;
		// Resets any earlier Frame3DEnable setting as a side effect of colour initialisation.
		this.Frame3DEnable = true;
		}

	/// <summary>
	/// Used internally for initialization of a RTPanel instance.
	/// </summary>
	private void InitDefaults()
		{
		// The base defaults: plot clipping and the legend position type; the alarm subclass's own
		// InitDefaults sets different type and clipping values.
		ChartObjType = ChartObjTypes.PANEL;
		ChartObjClipping = ChartSupportConstants.PLOT;
		PositionType = PositionConstants.LEGENDPOSITIONTYPE;
		}

	/// <summary>
	/// Only runs InitDefaults; scale, data source and attributes are left for later calls.
	/// </summary>
	public RTPanelMeter()
		{
		InitDefaults();
		}
	/// <summary>
	/// Copy the values from one RTPanelMeter object to another
	/// </summary>
	/// <param name="source"></param>
	public void Copy(RTPanelMeter source)
		{
		// A null source leaves this object unchanged.
		if (source != null)
			{
			base.Copy(source);
			// Plot and position references are shared with the source, while the three rectangles
			// are cloned so later edits to the copy's rectangles do not reach the source's.
			panelMeterPosition = source.panelMeterPosition;
			rtPlotObj = source.rtPlotObj;
			panelMeterPositionReference = source.panelMeterPositionReference;
			chartTextPositionReference = source.chartTextPositionReference;
			panelMeterRectangle = (Rectangle2D)source.panelMeterRectangle.Clone();
			frame3DEnable = source.frame3DEnable;
			panelMeterMinWidth = source.panelMeterMinWidth;
			indicatorRect = (Rectangle2D)source.indicatorRect.Clone();
			positionReference = (Rectangle2D)source.positionReference.Clone();
			panelMeterNudge = source.panelMeterNudge;
			panelMeterChannel = source.panelMeterChannel;
			contrastTextAlarmColor = source.contrastTextAlarmColor;
			defaultTextBrightnessColor = source.defaultTextBrightnessColor;
			}
		}
/// <summary>
/// Constructor method for setting the transform variable during instantiation.
/// 
/// </summary>
/// <param name="transform"></param>
	public RTPanelMeter(PhysicalCoordinates transform)
		{
		// Sets defaults before the scale so the scale is attached to an already typed object.
		InitDefaults();
		SetChartObjScale(transform);

		}

	/// <summary>
	/// Constructor method. Initializes Plot and sets plot attributes.
	/// </summary>
	/// <param name="transform"></param>
	/// <param name="datasource"></param>
	/// <param name="attrib"></param>
	public RTPanelMeter(PhysicalCoordinates transform, RTProcessVar datasource, ChartAttribute attrib)
		{
		// Same order as InitRTPanelMeter requires: the scale first, then data source and
		// attributes, then the colours that depend on them.
		InitDefaults();
		SetChartObjScale(transform);
		InitRTPanelMeter(datasource, attrib);
		}

	/// <summary>
	/// Does not clear a text reference, but this meter reference takes precedence over it in
	/// CalcTextPosition.
	/// </summary>
	public void SetPositionReference(RTPanelMeter panelreference)
		{
		panelMeterPositionReference = panelreference;
		}
	/// <summary>
	/// Used only while no panel meter reference is set.
	/// </summary>
	public void SetPositionReference(ChartText textreference)
		{
		chartTextPositionReference = textreference;
		}
	/// <summary>
	/// Calculate the position of the panel meter text.
	/// </summary>
	/// <param name="g2">Graphics context</param>
	/// <param name="paneltemplate">ChartText object</param>
	/// <param name="datapointpos">Point2D datapoint position</param>
	/// <param name="barrect">Rectangle2D indicator  position</param>
	public void CalcTextPosition(Graphics g2, ChartText paneltemplate, Point2D datapointpos, Rectangle2D barrect)
		{
		// px and py are the data point's coordinates; CalcTextPosition compares them with the fill
		// base value to decide which side of the bar the text goes.
		double px = datapointpos.GetX();
		double py = datapointpos.GetY();
		double x = 0;
		double y = 0;
		Rectangle2D r = new Rectangle2D(0, 0, 1, 1);
		Rectangle2D rt = new Rectangle2D(0, 0, 1, 1);
		// Gap between anchor and text, 3 units scaled: with a ResizeMultiplier of 2 it becomes 6.
		double d = 3 * ResizeMultiplier;

		// Picks the reference rectangle; with no reference set, rt keeps its default (0, 0, 1, 1).
		if (panelMeterPositionReference != null)
			{
			if (panelMeterPositionReference.PanelMeterRectangle != null)
				rt = panelMeterPositionReference.PanelMeterRectangle;
			}
		else if (chartTextPositionReference != null)
			{
			if (chartTextPositionReference.BoundingBox != null)
				rt = chartTextPositionReference.BoundingBoxRect;
			}
		// The reference branches below pass r, holding rt's frame, to ConvertRect.
		r.SetFrame(rt);

		int t = this.panelMeterPosition;
		double y0 = 0;
		int orient = 1;
		// Without a plot, orient stays 1 and y0 stays 0, so values at or beyond zero count as the
		// positive side.
		if (rtPlotObj != null)
			{
			orient = rtPlotObj.GetBarOrient();
			y0 = rtPlotObj.GetFillBaseValue();
			}
		// Takes the arc point from GetLocation and leaves the template's justification and nudge
		// as they were.
		if (t == PanelMeterPositionType.LOCATIONARCPOINTTYPE)
			{
			Point2D p = GetLocation(LocationConstants.ARCPOINTTYPE);
			x = p.X;
			y = p.Y;
			}
		else if (t == PanelMeterPositionType.CENTERPANELMETERTYPE)
			{
			// Centres the text on the middle of the bar rectangle.
			paneltemplate.SetXJust(TextJust.CENTERXJUST);
			paneltemplate.SetYJust(TextJust.CENTERYJUST);
			x = barrect.GetX() + barrect.GetWidth() / 2.0;
			y = barrect.GetY() + barrect.GetHeight() / 2.0;
			}
		else if (t == PanelMeterPositionType.ABOVEINDICATORTYPE)
			{
			// These indicator-relative cases set only the point, so justification and nudge left
			// on the template by an earlier call still apply.
			x = barrect.GetX() + barrect.GetWidth() / 2.0;
			y = barrect.GetY();
			}
		else if (t == PanelMeterPositionType.BELOWINDICATORTYPE)
			{
			x = barrect.GetX() + barrect.GetWidth() / 2.0;
			y = barrect.GetY() + barrect.GetHeight();
			}
		else if (t == PanelMeterPositionType.LEFTOFINDICATORTYPE)
			{
			x = barrect.GetX();
			y = barrect.GetY() + barrect.GetHeight() / 2.0;
			}
		else if (t == PanelMeterPositionType.RIGHTOFINDICATORTYPE)
			{
			x = barrect.GetX() + barrect.GetWidth();
			y = barrect.GetY() + barrect.GetHeight() / 2.0;
			}
		else if (t == PanelMeterPositionType.INSIDEINDICATORTYPE)
			{
			x = barrect.GetX() + barrect.GetWidth() / 2.0;
			y = barrect.GetY() + barrect.GetHeight() / 2.0;
			}
		else if (t == PanelMeterPositionType.TOPINSIDETYPE)  // mid top
			{
			// Anchors on the middle of the bar's top edge, top-justified with a gap of d.
			paneltemplate.SetXJust(TextJust.CENTERXJUST);
			paneltemplate.SetYJust(TextJust.TOPYJUST);
			paneltemplate.SetTextNudge(0, d);
			x = barrect.GetX() + barrect.GetWidth() / 2.0;
			y = barrect.GetY();
			}
		else if (t == PanelMeterPositionType.TOPOUTSIDETYPE)  // mid top
			{
			// Same anchor as above but bottom-justified with no gap.
			paneltemplate.SetXJust(TextJust.CENTERXJUST);
			paneltemplate.SetYJust(TextJust.BOTTOMYJUST);
			paneltemplate.SetTextNudge(0, 0);
			x = barrect.GetX() + barrect.GetWidth() / 2.0;
			y = barrect.GetY();
			}
		else if (t == PanelMeterPositionType.TOPCENTERTYPE) // center top
			{
			// Same anchor again, centred on it.
			paneltemplate.SetXJust(TextJust.CENTERXJUST);
			paneltemplate.SetYJust(TextJust.CENTERYJUST);
			paneltemplate.SetTextNudge(0, 0);
			x = barrect.GetX() + barrect.GetWidth() / 2.0;
			y = barrect.GetY();
			}
		else if (t == PanelMeterPositionType.BOTTOMINSIDETYPE) // mid bottom
			{
			// Anchors on the middle of the bar's bottom edge, bottom-justified with a gap of -d.
			paneltemplate.SetXJust(TextJust.CENTERXJUST);
			paneltemplate.SetYJust(TextJust.BOTTOMYJUST);
			paneltemplate.SetTextNudge(0, -d);
			x = barrect.GetX() + barrect.GetWidth() / 2.0;
			y = barrect.GetY() + barrect.GetHeight();
			}
		else if (t == PanelMeterPositionType.BOTTOMOUTSIDETYPE) // mid bottom
			{
			// Same anchor, top-justified with a gap of d.
			paneltemplate.SetXJust(TextJust.CENTERXJUST);
			paneltemplate.SetYJust(TextJust.TOPYJUST);
			paneltemplate.SetTextNudge(0, d);
			x = barrect.GetX() + barrect.GetWidth() / 2.0;
			y = barrect.GetY() + barrect.GetHeight();
			}
		else if (t == PanelMeterPositionType.BOTTOMCENTERTYPE) // mid bottom
			{
			// Same anchor, centred on it.
			paneltemplate.SetXJust(TextJust.CENTERXJUST);
			paneltemplate.SetYJust(TextJust.CENTERYJUST);
			paneltemplate.SetTextNudge(0, 0);
			x = barrect.GetX() + barrect.GetWidth() / 2.0;
			y = barrect.GetY() + barrect.GetHeight();
			}
		else if (t == PanelMeterPositionType.ABOVEREFERENCETYPE) // above the reference
			{
			// Reference placements take their point from ConvertRect's result for r; the four
			// cases differ only in which edge midpoint they use and the justification and gap
			// direction.
			paneltemplate.SetXJust(TextJust.CENTERXJUST);
			paneltemplate.SetYJust(TextJust.TOPYJUST);
			paneltemplate.SetTextNudge(0, d);
			rt = GetChartObjScale().ConvertRect(CoordConstants.USER, r, CoordConstants.DEVICE);
			x = rt.GetX() + rt.GetWidth() / 2.0;
			y = rt.GetY();
			}
		else if (t == PanelMeterPositionType.BELOWREFERENCETYPE) // below the reference
			{
			paneltemplate.SetXJust(TextJust.CENTERXJUST);
			paneltemplate.SetYJust(TextJust.BOTTOMYJUST);
			paneltemplate.SetTextNudge(0, -d);
			rt = GetChartObjScale().ConvertRect(CoordConstants.USER, r, CoordConstants.DEVICE);
			x = rt.GetX() + rt.GetWidth() / 2.0;
			y = rt.GetY() + rt.GetHeight();
			}
		else if (t == PanelMeterPositionType.RIGHTOFREFERENCETYPE) // right of the reference
			{
			paneltemplate.SetXJust(TextJust.LEFTXJUST);
			paneltemplate.SetYJust(TextJust.CENTERYJUST);
			paneltemplate.SetTextNudge(d, 0);
			rt = GetChartObjScale().ConvertRect(CoordConstants.USER, r, CoordConstants.DEVICE);
			x = rt.GetX() + rt.GetWidth();
			y = rt.GetY() + rt.GetHeight() / 2.0;
			}
		else if (t == PanelMeterPositionType.LEFTOFREFERENCETYPE) // left of the reference
			{
			paneltemplate.SetXJust(TextJust.RIGHTXJUST);
			paneltemplate.SetYJust(TextJust.CENTERYJUST);
			paneltemplate.SetTextNudge(-d, 0);
			rt = GetChartObjScale().ConvertRect(CoordConstants.USER, r, CoordConstants.DEVICE);
			x = rt.GetX();
			y = rt.GetY() + rt.GetHeight() / 2.0;
			}
		else if (t == PanelMeterPositionType.TOPOFGRAPH)
			{
			// Midpoint of the scale's x range: with start 0 and stop 100, x is 50; y is the
			// scale's start y.
			paneltemplate.SetXJust(TextJust.CENTERXJUST);
			paneltemplate.SetYJust(TextJust.TOPYJUST);
			paneltemplate.SetTextNudge(0, d);
			x = GetChartObjScale().GetScaleStartX() +
				(GetChartObjScale().GetScaleStopX() - GetChartObjScale().GetScaleStartX()) / 2.0;
			y = GetChartObjScale().GetScaleStartY();
			}
		else if (t == PanelMeterPositionType.BOTTOMOFGRAPH)
			{
			// Same x midpoint as above, with y at the scale's stop y.
			paneltemplate.SetXJust(TextJust.CENTERXJUST);
			paneltemplate.SetYJust(TextJust.BOTTOMYJUST);
			paneltemplate.SetTextNudge(0, -d);
			x = GetChartObjScale().GetScaleStartX() +
				(GetChartObjScale().GetScaleStopX() - GetChartObjScale().GetScaleStartX()) / 2.0;
			y = GetChartObjScale().GetScaleStopY();
			}
		else if (t == PanelMeterPositionType.LEFTOFGRAPH)
			{
			// Anchors at the scale's start x, vertically midway along the scale's y range.
			paneltemplate.SetXJust(TextJust.RIGHTXJUST);
			paneltemplate.SetYJust(TextJust.CENTERYJUST);
			paneltemplate.SetTextNudge(-d, 0);
			x = GetChartObjScale().GetScaleStartX();
			y = GetChartObjScale().GetScaleStartY() +
				(GetChartObjScale().GetScaleStopY() - GetChartObjScale().GetScaleStartY()) / 2.0;
			}
		else if (t == PanelMeterPositionType.RIGHTOFGRAPH)
			{
			// Mirror of the case above at the scale's stop x.
			paneltemplate.SetXJust(TextJust.LEFTXJUST);
			paneltemplate.SetYJust(TextJust.CENTERYJUST);
			paneltemplate.SetTextNudge(d, 0);
			x = GetChartObjScale().GetScaleStopX();
			y = GetChartObjScale().GetScaleStartY() +
				(GetChartObjScale().GetScaleStopY() - GetChartObjScale().GetScaleStartY()) / 2.0;
			}
		else if (t == PanelMeterPositionType.TOPOFPLOTWINDOW)
			{
			// The plot-window cases use world coordinates for the edges instead of the scale
			// limits.
			paneltemplate.SetXJust(TextJust.CENTERXJUST);
			paneltemplate.SetYJust(TextJust.TOPYJUST);
			paneltemplate.SetTextNudge(0, d);
			x = GetChartObjScale().GetWorldX1() +
				(GetChartObjScale().GetWorldX2() - GetChartObjScale().GetWorldX1()) / 2;
			y = GetChartObjScale().GetWorldY2();
			}
		else if (t == PanelMeterPositionType.BOTTOMOFPLOTWINDOW)
			{
			paneltemplate.SetXJust(TextJust.CENTERXJUST);
			paneltemplate.SetYJust(TextJust.BOTTOMYJUST);
			paneltemplate.SetTextNudge(0, -d);
			x = GetChartObjScale().GetWorldX1() +
				(GetChartObjScale().GetWorldX2() - GetChartObjScale().GetWorldX1()) / 2;
			y = GetChartObjScale().GetWorldY1();
			}
		else if (t == PanelMeterPositionType.LEFTOFPLOTWINDOW)
			{
			// Here x comes from the world range while y is still the midpoint of the scale's y
			// range.
			paneltemplate.SetXJust(TextJust.LEFTXJUST);
			paneltemplate.SetYJust(TextJust.CENTERYJUST);
			paneltemplate.SetTextNudge(d, 0);
			x = GetChartObjScale().GetWorldX1();
			y = GetChartObjScale().GetScaleStartY() +
				(GetChartObjScale().GetScaleStopY() - GetChartObjScale().GetScaleStartY()) / 2.0;
			}
		else if (t == PanelMeterPositionType.RIGHTOFPLOTWINDOW)
			{
			// Right-justified with a gap of -d, so it extends back from WorldX2.
			paneltemplate.SetXJust(TextJust.RIGHTXJUST);
			paneltemplate.SetYJust(TextJust.CENTERYJUST);
			paneltemplate.SetTextNudge(-d, 0);
			x = GetChartObjScale().GetWorldX2();
			y = GetChartObjScale().GetScaleStartY() +
				(GetChartObjScale().GetScaleStopY() - GetChartObjScale().GetScaleStartY()) / 2.0;
			}
		else if (orient == OrientationConstants.VERTICAL)
			{
			// Vertical bars: scale-relative cases keep x on the bar's centre and take y from the
			// scale limits.
			if (t == PanelMeterPositionType.CENTEROFSCALETYPE)
				{
				paneltemplate.SetXJust(TextJust.CENTERXJUST);
				paneltemplate.SetYJust(TextJust.CENTERYJUST);
				paneltemplate.SetTextNudge(0, 0);
				x = barrect.GetX() + barrect.GetWidth() / 2;
				y = GetChartObjScale().GetScaleStartY() +
					(GetChartObjScale().GetScaleStopY() - GetChartObjScale().GetScaleStartY()) / 2.0;
				}
			else if (t == PanelMeterPositionType.MINSCALEOUTSIDETYPE)
				{
				paneltemplate.SetXJust(TextJust.CENTERXJUST);
				paneltemplate.SetYJust(TextJust.TOPYJUST);
				paneltemplate.SetTextNudge(0, d);
				x = barrect.GetX() + barrect.GetWidth() / 2;
				y = GetChartObjScale().GetScaleStartY();
				}
			else if (t == PanelMeterPositionType.MINSCALEINSIDETYPE)
				{
				paneltemplate.SetXJust(TextJust.CENTERXJUST);
				paneltemplate.SetYJust(TextJust.BOTTOMYJUST);
				paneltemplate.SetTextNudge(0, -d);
				x = barrect.GetX() + barrect.GetWidth() / 2;
				y = GetChartObjScale().GetScaleStartY();
				}
			else if (t == PanelMeterPositionType.MAXSCALEOUTSIDETYPE)
				{
				paneltemplate.SetXJust(TextJust.CENTERXJUST);
				paneltemplate.SetYJust(TextJust.BOTTOMYJUST);
				paneltemplate.SetTextNudge(0, -d);
				x = barrect.GetX() + barrect.GetWidth() / 2;
				y = GetChartObjScale().GetScaleStopY();
				}
			else if (t == PanelMeterPositionType.MAXSCALEINSIDETYPE)
				{
				paneltemplate.SetXJust(TextJust.CENTERXJUST);
				paneltemplate.SetYJust(TextJust.TOPYJUST);
				paneltemplate.SetTextNudge(0, d);
				x = barrect.GetX() + barrect.GetWidth() / 2;
				y = GetChartObjScale().GetScaleStopY();
				}
			else
				{
				// && binds tighter than ||, so this reads (py >= y0 and INSIDEBARENDTYPE) or (py
				// >= y0 and OUTSIDEBARBASETYPE); any other type, or a value below the base, takes
				// the second branch.
				if (py >= y0 && t == PanelMeterPositionType.INSIDEBARENDTYPE || py >= y0 &&
					t == PanelMeterPositionType.OUTSIDEBARBASETYPE)
					{
					// An inverted y scale flips the justification and gap sign so the text stays
					// on the same visual side.
					if (GetChartObjScale().ScaleInverted(1))
						{
						paneltemplate.SetXJust(TextJust.CENTERXJUST);
						paneltemplate.SetYJust(TextJust.BOTTOMYJUST);
						paneltemplate.SetTextNudge(0, -d);
						}
					else
						{
						paneltemplate.SetXJust(TextJust.CENTERXJUST);
						paneltemplate.SetYJust(TextJust.TOPYJUST);
						paneltemplate.SetTextNudge(0, d);
						}
					// Base types anchor on GetY(); every other type anchors on GetY() +
					// GetHeight(). With the default OUTSIDEBARENDTYPE on a non-inverted scale, the
					// text is bottom-justified at GetY() + GetHeight() with a gap of -d.
					if (t == PanelMeterPositionType.INSIDEBARBASETYPE ||
						t == PanelMeterPositionType.OUTSIDEBARBASETYPE)
						y = barrect.GetY();
					else
						y = barrect.GetY() + barrect.GetHeight();
					}
				else
					{
					if (GetChartObjScale().ScaleInverted(1))
						{
						paneltemplate.SetXJust(TextJust.CENTERXJUST);
						paneltemplate.SetYJust(TextJust.TOPYJUST);
						paneltemplate.SetTextNudge(0, d);
						}
					else
						{
						paneltemplate.SetXJust(TextJust.CENTERXJUST);
						paneltemplate.SetYJust(TextJust.BOTTOMYJUST);
						paneltemplate.SetTextNudge(0, -d);
						}
					if (t == PanelMeterPositionType.INSIDEBARBASETYPE ||
						t == PanelMeterPositionType.OUTSIDEBARBASETYPE)
						y = barrect.GetY();
					else
						y = barrect.GetY() + barrect.GetHeight();
					}
				x = barrect.GetX() + barrect.GetWidth() / 2.0;
				}
			}
		else if (t == PanelMeterPositionType.CENTEROFSCALETYPE)
			{
			paneltemplate.SetXJust(TextJust.CENTERXJUST);
			paneltemplate.SetYJust(TextJust.CENTERYJUST);
			paneltemplate.SetTextNudge(0, 0);
			x = GetChartObjScale().GetScaleStartX() +
				(GetChartObjScale().GetScaleStopX() - GetChartObjScale().GetScaleStartX()) / 2.0;
			y = barrect.GetY() + barrect.GetHeight() / 2;
			}
		else if (t == PanelMeterPositionType.MINSCALEOUTSIDETYPE)
			{
			paneltemplate.SetXJust(TextJust.RIGHTXJUST);
			paneltemplate.SetYJust(TextJust.CENTERYJUST);
			paneltemplate.SetTextNudge(-d, 0);
			x = GetChartObjScale().GetScaleStartX();
			y = barrect.GetY() + barrect.GetHeight() / 2;
			}
		else if (t == PanelMeterPositionType.MINSCALEINSIDETYPE)
			{
			paneltemplate.SetXJust(TextJust.LEFTXJUST);
			paneltemplate.SetYJust(TextJust.CENTERYJUST);
			paneltemplate.SetTextNudge(d, 0);
			x = GetChartObjScale().GetScaleStartX();
			y = barrect.GetY() + barrect.GetHeight() / 2;
			}
		else if (t == PanelMeterPositionType.MAXSCALEOUTSIDETYPE)
			{
			paneltemplate.SetXJust(TextJust.LEFTXJUST);
			paneltemplate.SetYJust(TextJust.CENTERYJUST);
			paneltemplate.SetTextNudge(d, 0);
			x = GetChartObjScale().GetScaleStopX();
			y = barrect.GetY() + barrect.GetHeight() / 2;
			}
		else if (t == PanelMeterPositionType.MAXSCALEINSIDETYPE)
			{
			paneltemplate.SetXJust(TextJust.RIGHTXJUST);
			paneltemplate.SetYJust(TextJust.CENTERYJUST);
			paneltemplate.SetTextNudge(-d, 0);
			x = GetChartObjScale().GetScaleStopX();
			y = barrect.GetY() + barrect.GetHeight() / 2;
			}
		else
			{  // use default
			// Compares px, the data point's x value, with the fill base value; the precedence is
			// the same as in the vertical case.
			if (px >= y0 && t == PanelMeterPositionType.INSIDEBARENDTYPE || px >= y0 &&
				t == PanelMeterPositionType.OUTSIDEBARBASETYPE)
				{
				// An inverted x scale swaps left and right justification and the gap sign.
				if (GetChartObjScale().ScaleInverted(0))
					{
					paneltemplate.SetXJust(TextJust.LEFTXJUST);
					paneltemplate.SetYJust(TextJust.CENTERYJUST);
					paneltemplate.SetTextNudge(d, 0);
					}
				else
					{
					paneltemplate.SetXJust(TextJust.RIGHTXJUST);
					paneltemplate.SetYJust(TextJust.CENTERYJUST);
					paneltemplate.SetTextNudge(-d, 0);
					}
				// Base types anchor on the bar's left edge, all others on its right edge.
				if (t == PanelMeterPositionType.INSIDEBARBASETYPE ||
					t == PanelMeterPositionType.OUTSIDEBARBASETYPE)
					x = barrect.GetX();
				else
					x = barrect.GetX() + barrect.GetWidth();
				}
			else
				{
				if (GetChartObjScale().ScaleInverted(0))
					{
					paneltemplate.SetXJust(TextJust.RIGHTXJUST);
					paneltemplate.SetYJust(TextJust.CENTERYJUST);
					paneltemplate.SetTextNudge(-d, 0);
					}
				else
					{
					paneltemplate.SetXJust(TextJust.LEFTXJUST);
					paneltemplate.SetYJust(TextJust.CENTERYJUST);
					paneltemplate.SetTextNudge(d, 0);
					}
				if (t == PanelMeterPositionType.INSIDEBARBASETYPE ||
					t == PanelMeterPositionType.OUTSIDEBARBASETYPE)
					x = barrect.GetX();
				else
					x = barrect.GetX() + barrect.GetWidth();
				}
			// Horizontal bars keep the text on the bar's vertical middle.
			y = barrect.GetY() + barrect.GetHeight() / 2.0;

			}
		// add nudge values to move position an additional amount
		Dimension d1 = new Dimension(ResizeMultiplier * panelMeterNudge.X,
					     ResizeMultiplier * panelMeterNudge.Y);
		// The nudge is scaled first, then converted: a nudge of (2, -1) with a multiplier of 1.5
		// becomes (3, -1.5) before ConvertDimension.
		Dimension d2 = GetChartObjScale().ConvertDimension(CoordConstants.USER, d1, CoordConstants.DEVICE);
		x += d2.Width;
		y += d2.Height;

		// Justification and nudge set above stay on the caller's template after the call, and
		// later calls build on them.
		paneltemplate.SetLocation(x, y, CoordConstants.USER);
		}

	/// <summary>
	/// Draws the panel meter. Implemented by instantiated classes.
	/// </summary>
	/// <param name="g2"></param>
	/// <param name="path"></param>
	public abstract void DrawRTPanelMeter(Graphics g2, GraphicsPath path);

	/// <summary>
	/// Returns the template used to draw the panel meter. Implemented by instantiated classes.
	/// </summary>
	public abstract ChartLabel GetPanelMeterTemplate();

	/// <summary>
	/// Init values for the panel meter.
	/// </summary>
	/// <param name="datasource"></param>
	/// <param name="attrib"></param>
	public void InitRTPanelMeter(RTProcessVar datasource, ChartAttribute attrib)
		{
		// The attributes must be set before InitDefaultTextColors, which reads their fill colour.
		// It also writes to the template, if the meter has one, which must already exist here.
		SetRTDataSource(datasource);
		ChartObjAttributes = attrib;
		InitDefaultTextColors();
		}

	/// <summary>
	/// Init values for the panel meter.
	/// </summary>
	/// <param name="transform"></param>
	/// <param name="datasource"></param>
	/// <param name="attrib"></param>
	public void InitRTPanelMeter(PhysicalCoordinates transform, RTProcessVar datasource, ChartAttribute attrib)
		{
		// Unlike the two-argument overload, this one also attaches the scale, before the colours
		// are derived.
		SetChartObjScale(transform);
		SetRTDataSource(datasource);
		ChartObjAttributes = attrib;
		InitDefaultTextColors();
		}


	/// <summary>
	/// A hit anywhere on the readout reports the data source's current value at distance 0 and
	/// index 0 in the caller's nearestpoint argument; a miss reports nothing found.
	/// </summary>
	public override bool CalcNearestPoint(Point2D testpoint, int nmode, NearestPointData nearestpoint)
		{
		// np is the caller's object, so CheckIntersection may write into it before the fields
		// below are set; on a miss this method changes none of its fields.
		bool nearestpointfound = false;
		NearestPointData np = nearestpoint;
		// see if the testpoint intersects the symbol
		if (CheckIntersection(testpoint, np))
			{
			np.NearestPointValid = true;
			np.ActualPoint = RTDataSource.CurrentPointValue;
			np.NearestPoint = RTDataSource.CurrentPointValue;
			np.NearestPointMinDistance = 0;
			np.NearestPointIndex = 0;
			nearestpointfound = true;
			}
		return (nearestpointfound);
		}


public override bool CheckIntersection(Point2D testpoint, NearestPointData np)
	{
	// Meters without a text template return null here, so they never report a hit.
	ChartLabel paneltemplate = GetPanelMeterTemplate();
	bool intersecttest = false;

	if (paneltemplate != null)
		intersecttest = paneltemplate.CheckIntersection(testpoint, np);
	return (intersecttest);
	}
	}
}
