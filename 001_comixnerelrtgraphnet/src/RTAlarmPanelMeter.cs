#region

using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using com.ixnerel.chart2dnet;

#endregion

namespace com.ixnerel.rtgraphnet
{
/// <summary>
/// A RTAlarmPanelMeter class is used to draw a decorated problem indicator panel meter.
/// The template for the panel meter is a StringLabel class, so all that class' attributes will apply.
/// Some of the RTPanelMeter attributes will apply also.
/// </summary>
public class RTAlarmPanelMeter : RTPanelMeter
	{
	private RTTextFrame textframe;
	double minValueWidth;
	
	private StringLabel alarmTemplate = new StringLabel();
	
	public override int ErrorCheck(int nerror)
		{
		int status = 0;

			status = base.ErrorCheck(nerror);
		return (status);
		}

	/// <summary>
	/// Used internally for initialization of a RTPanel instance.
	/// </summary>
	private void InitDefaults()
		{
		ChartObjType = ChartObjTypes.PANELALARM;
		ChartObjClipping = ChartSupportConstants.PLOTPADDED;
		PositionType = PositionConstants.LEGENDPOSITIONTYPE;
		}

	public RTAlarmPanelMeter()
		{
		InitDefaults();
		// The parameterless constructor sets the text colours from whatever attributes already
		// exist, since no attribute object is passed in.
		InitDefaultTextColors();
		}
	/// <summary>
	/// Copy the values from one RTAlarmPanelMeter object to another
	/// </summary>
	/// <param name="source"></param>
	public void Copy(RTAlarmPanelMeter source)
		{
		if (source != null)
			{
			base.Copy(source);
			if (source.alarmTemplate != null)
				alarmTemplate = (StringLabel)source.alarmTemplate.Clone();
			}
		}

	/// <summary>
	/// Create a copy of an RTPanelMeter object and return it, must be cast back to RTAlarmPanelMeter.
	/// </summary>
	/// <returns></returns>
	public override object Clone()
		{
		RTAlarmPanelMeter alarmclone = new RTAlarmPanelMeter();
		alarmclone.Copy(this);
		return (alarmclone);
		}

	/// <summary>
	/// Constructor method for setting the transform variable during instantiation.
	/// 
	/// </summary>
	public RTAlarmPanelMeter(PhysicalCoordinates transform)
		{
		InitDefaults();
		SetChartObjScale(transform);
		InitDefaultTextColors();
		}

	public RTAlarmPanelMeter(PhysicalCoordinates transform, ChartAttribute attrib)
		{
		InitDefaults();
		// Uses a fresh, empty process variable, so the frame starts at the minimum width until
		// alarms are added to it.
		RTProcessVar datasource = new RTProcessVar();
		SetChartObjScale(transform);
		InitRTPanelMeter(datasource, attrib);
		}

	/// <summary>
	/// Constructor method. Initializes Plot and sets plot attributes.
	/// </summary>
	/// <param name="transform"></param>
	/// <param name="datasource"></param>
	/// <param name="attrib"></param>
	public RTAlarmPanelMeter(PhysicalCoordinates transform, RTProcessVar datasource, ChartAttribute attrib)
		{
		InitDefaults();
		SetChartObjScale(transform);
		InitRTPanelMeter(datasource, attrib);
		}

	protected double CalcAlarmFrameMinWidthx(Graphics g2)
		{
		StringLabel msgstring = alarmTemplate;
		double minw = 5;
		double testw = 5;

		// The width is capped at 500, or, for vertical bars, at the graph width divided among the
		// channels. Math.Max keeps a channel count of 0 from causing a division by zero.
		double maxw = 500;
		if (BarOrient == OrientationConstants.VERTICAL)
			maxw = GetChartObjScale().GetGraphRect().GetWidth() / Math.Max(1, numChannels);

		ArrayList arlist;

		RTProcessVar datasource;
		RTAlarm alarminfo;
		string s = "";
		int l = 0;
		datasource = GetRTProcessVar();
		if (datasource != null)
			{
			// Measures every configured alarm message, not just the current one. The frame is then
			// as wide as the longest message and does not resize as alarms change; with no alarms
			// it stays at the 5 unit floor.
			arlist = datasource.AlarmList;
			l = arlist.Count;
			for (int i = 0; i < l; i++)
				{
				alarminfo = (RTAlarm)arlist[i];
				s = alarminfo.AlarmMessage;
				// Widths are measured through the template's own scale with the given graphics
				// context, so they follow the template's font.
				testw = msgstring.ChartObjScale.GetStringX(g2, s);
				if (testw > minw) minw = testw;
				}
			}
		minw = Math.Min(minw, maxw);
		return (minw);
		}

	/// <summary>
	/// Components of the panel meter and draw them to it's current position.
	/// </summary>
	/// <param name="g2"></param>
	public override void DrawRTPanelMeter(Graphics g2, GraphicsPath path)
		{
		ChartAttribute attrib = ChartObjAttributes;
		Color ctz = attrib.FillColor;
		RTProcessVar datasource;
		Rectangle2D frectz = new Rectangle2D();
		StringLabel template = alarmTemplate;
		datasource = RTDataSource;
		if (datasource != null)
			{
			double currentvaluez = GetCurrentProcessValue(primaryChannel);
			string pstring = GetAlarmString(primaryChannel, currentvaluez);
			// The resized font is applied before positioning so that the text extent used for
			// placement matches what is drawn.
			alarmTemplate.SetResizedTextFont();
			template.TextString = pstring;
			// The time stamp and current value form the data point that CalcTextPosition compares
			// with the fill base.
			Point2D cpoint = new Point2D(datasource.TimeStamp, datasource.CurrentValue);
			CalcTextPosition(g2, alarmTemplate, cpoint, IndicatorRect);

			// Set the text color depending on the problem level
			// To use a contrasting text color, set the AlarmIndicatorColorMode property to AlarmIndicatorColorModeConstants.CONTRASTING

			Color temporaryTextColor = template.LineColor;
			if (this.AlarmIndicatorColorMode == AlarmIndicatorColorModeConstants.MATCHING)
				template.LineColor = this.GetAlarmTextColor(primaryChannel, currentvaluez,
						template.LineColor);
			else if (AlarmIndicatorColorMode == AlarmIndicatorColorModeConstants.CONTRASTING)
				{
				// This writes the alarm fill into the shared attribute object. The contrast colour
				// is applied only when the alarm fill differs from the normal fill, meaning an
				// alarm is active.
				attrib.FillColor = GetAlarmFillColor(primaryChannel, currentvaluez);
				if (attrib.FillColor != ctz)
					template.LineColor = this.contrastTextAlarmColor;
				}

			// A single frame is reused across draws and reinitialised with the current template
			// and attributes, so the alarm colours set above take effect.
			if (textframe == null)
				textframe = new RTTextFrame(ChartObjScale, template, attrib);
			else
				textframe.InitTextFrame(ChartObjScale, template, attrib);
			textframe.Frame3DEnable = this.Frame3DEnable;
			// set min text width so panel meter has nice size and a stable appearance when text changes size
			minValueWidth = this.CalcAlarmFrameMinWidthx(g2);
			// The user's minimum width acts as a floor under the measured width of the widest
			// message.
			minValueWidth = Math.Max(minValueWidth, this.PanelMeterMinWidth);
			textframe.MinTextBoxWidth = minValueWidth; 

			textframe.SetChartObjEnable(this.GetChartObjEnable());
			textframe.SetResizeMultiplier(ResizeMultiplier);
			textframe.Draw(g2);

			// Restores the object's attributes and clipping on the shared scale after the frame
			// has drawn with its own settings.
			ChartObjScale.SetCurrentAttributes(this.ChartObjAttributes);
			ChartObjScale.SetClippingArea(ChartObjClipping);

			// restore template attributes to their original as set by the user.
			template.LineColor = temporaryTextColor;
			// Stores the drawn frame so that other panel meters referencing this one can position
			// themselves against it.
			frectz = textframe.TextFrame.FrameRect;
			this.panelMeterRectangle = frectz;
			}

		// restore chart attribute to original value
		attrib.FillColor = ctz;
		}

	public override void SetResizeMultiplier(double multiplier)
		{
	ResizeMultiplier = multiplier;
		// Passes the multiplier on to the template so that its font and nudges scale together with
		// the frame.
		if (alarmTemplate != null)
			alarmTemplate.SetResizeMultiplier(ResizeMultiplier);
		}

	/// <summary>
	/// Sets up the clipping and calls individual functions to draw the components of
	/// an alarm panel meter.
	/// </summary>
	/// <param name="g2"></param>
public override void Draw(Graphics g2)
	{
		// Skips drawing when the object is disabled or fails its error check; PrePlot runs only
		// after both pass.
		if(GetChartObjEnable() != ChartObjEnableConstants.ENABLE) return;
		if (ErrorCheck(0) != 0) return;
		PrePlot(g2);

	DrawRTPanelMeter(g2, ThePath);
	}


	/// <summary>
	/// Property that accesses the StringLabel object used as a template
	/// for drawing an alarm indicator panel meter.
	/// </summary>
	public StringLabel AlarmTemplate
		{
		get { return alarmTemplate; }
		set
			{
			alarmTemplate = value;
			// Resets the chart object type, clipping and position type; the new template's colours
			// are left as supplied.
			InitDefaults();
			}
		}

	/// <summary>
	/// Returns the ChartLabel object used as a template
	/// for drawing an alarm indicator panel meter.
	/// </summary>
	public override ChartLabel GetPanelMeterTemplate()
		{
		return (alarmTemplate);
		}
	/// <summary>
	/// Property that accesses the alarm string's text color
	/// </summary>
	public Color TextColor
		{
		get { return alarmTemplate.LineColor; }
		set { alarmTemplate.LineColor = value; }
		}
	
	}
}
