using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

using com.ixnerel.chart2dnet;
using com.ixnerel.timehelper;

namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Marks the alarm limits of one plot's process variable as symbols, lines or shaded bands:
	/// the single-channel twin of RTMultiAlarmIndicator, which it follows.
	/// </summary>
	public class RTAlarmIndicator : GraphObj
	{
		/// <summary>
		/// Modes the auto scroll graphs set: alarm bands behind the plot, or limit symbols at the
		/// plot edge.
		/// </summary>
		public const int ALARM_SHOW_ALARM_BACKGROUND = RTGraphTypes.ALARM_BACKGROUND_AREA, ATTACHED = RTGraphTypes.ALARM_INDICATOR_SYMBOL;

		Axis primaryAxis;
		RTPlot rtPlot;

		public override int ErrorCheck(int nerror)
		{
			int rc;

			rc = base.ErrorCheck(nerror);
			return rc;
		}
		/// <summary>
		/// Rebuilt from scratch on every symbol draw, so it only holds the symbols for the most
		/// recent frame.
		/// </summary>
		ArrayList alarmLimitSymbols = new ArrayList(4);

		int alarmColorBackgroundAlpha = 127;
		int alarmIndicatorMode = RTGraphTypes.ALARM_INDICATOR_SYMBOL; // RTGraphTypes.ALARM_BACKGROUND_AREA, RTGraphTypes.ALARM_BACKGROUND_LINE, RTGraphTypes.ALARM_INDICATOR_SYMBOL

		public RTAlarmIndicator()
		{
			InitDefaults();
		}

		public RTAlarmIndicator(Axis sourceaxis, RTBarIndicator barplot)
		{
			InitDefaults();
			InitRTAlarmIndicator(sourceaxis, barplot);
		}

		/// <summary>
		/// Binds the indicator to the axis whose scale it draws in, and to the plot whose primary
		/// channel's alarms it shows.
		/// </summary>
		public void InitRTAlarmIndicator(Axis sourceaxis, RTPlot plot)
		{
			primaryAxis = sourceaxis;
			SetChartObjScale(sourceaxis.GetChartObjScale());
			rtPlot = plot;
		}

		public void Copy(RTAlarmIndicator source)
		{
			if (source != null)
			{
				// Axis and plot are shared references, not duplicated.
				primaryAxis = source.primaryAxis;
				rtPlot = source.rtPlot;
				alarmColorBackgroundAlpha = source.alarmColorBackgroundAlpha;
				alarmIndicatorMode = source.alarmIndicatorMode;
				base.Copy(source);
			}
		}

		public override Object Clone()
		{
			RTAlarmIndicator tobj = new RTAlarmIndicator();
			tobj.Copy(this);
			return tobj;
		}

		private void InitDefaults()
		{
			ChartObjType = RTGraphTypes.ALARM_INDICATOR;
		}

		/// <summary>
		/// One symbol per alarm limit, along the top edge when the value runs along x and along the
		/// right edge otherwise, sized by this object's symbol size.
		/// </summary>
		private void AutoInitRTAlarmSymbols()
		{
			RTSymbol asym = null;
			RTAlarm talarm;

			alarmLimitSymbols.Clear();

			RTProcessVar psource = rtPlot.GetRTProcessVar(rtPlot.PrimaryChannel);
			// Sorting by limit value orders the symbols along the axis.
			psource.SortAlarmObjectsByValue();
			ArrayList alarmList = psource.AlarmList;
			for (int i = 0; i < alarmList.Count; i++)
			{
				talarm = (RTAlarm)alarmList[i];
				if (talarm != null)
				{
					int sym = 0;
					double val = talarm.AlarmLimitValue;
					ChartAttribute lattrib = new ChartAttribute();
					lattrib.SetColor(talarm.AlarmSymbolColor);
					lattrib.SetFillFlag(true);
					lattrib.SetFillColor(talarm.AlarmSymbolColor);
					lattrib.SetSymbolSize(ChartObjAttributes.GetSymbolSize());
					if (rtPlot.BarOrient == RTGraphTypes.ORIENT_VERTICAL)
					{
						if (talarm.AlarmType == RTAlarm.ALARM_UPPER)
							sym = RTGraphTypes.SYMBOL_DOWN_TRIANGLE;
						else if (talarm.AlarmType == RTAlarm.ALARM_UPPER_LOWER)
							sym = RTGraphTypes.SYMBOL_RESIZE;
						else if (talarm.AlarmType == RTAlarm.ALARM_LOWER)
							sym = RTGraphTypes.SYMBOL_UP_TRIANGLE;
						else
							continue;
						asym = new RTSymbol(ChartObjScale, sym, lattrib);
						asym.SetLocation(val, ChartObjScale.GetStop(RTGraphTypes.YCHANNEL));
					}
					else
					{
						if (talarm.AlarmType == RTAlarm.ALARM_UPPER)
							sym = RTGraphTypes.SYMBOL_RIGHT_TRIANGLE;
						else if (talarm.AlarmType == RTAlarm.ALARM_UPPER_LOWER)
							sym = RTGraphTypes.SYMBOL_COLLAPSE;
						else if (talarm.AlarmType == RTAlarm.ALARM_LOWER)
							sym = RTGraphTypes.SYMBOL_LEFT_TRIANGLE;
						else
							continue;
						asym = new RTSymbol(ChartObjScale, sym, lattrib);
						asym.SetLocation(ChartObjScale.GetStop(RTGraphTypes.XCHANNEL), val);
					}
					asym.SetChartObjClipping(GraphTypes.CHART_CLIP_AXIS_RECTANGLE);
					alarmLimitSymbols.Add(asym);
				}
			}
		}

		/// <summary>
		/// One band per alarm, in the alarm colour at alarmColorBackgroundAlpha: up to the limit for
		/// a LOW alarm, from the limit up for a HIGH alarm, between the neighbouring limits for a
		/// setpoint. With alarms LOW 20, SETPOINT 50 and HIGH 80 on a 0 to 100 axis the bands are
		/// 0-20, 20-80 and 80-100.
		/// </summary>
		private void AutoInitRTBarAlarmAreas(Graphics g2)
		{
			Color c = Color.Green;
			double xval = 0, xval2 = 0;
			RTAlarm talarm;

			if (alarmIndicatorMode == RTGraphTypes.ALARM_NONE)
				return;

			RTProcessVar psource = rtPlot.GetRTProcessVar(rtPlot.PrimaryChannel);
			psource.SortAlarmObjectsByValue();
			ArrayList alarmList = psource.AlarmList;
			for (int i = 0; i < alarmList.Count; i++)
			{
				talarm = (RTAlarm)alarmList[i];
				if (talarm != null)
				{
					double alarmval = talarm.AlarmLimitValue;
					c = talarm.AlarmSymbolColor;
					c = CFSupportClasses.DefColor(alarmColorBackgroundAlpha, c.R, c.G, c.B);

					ChartAttribute cattr = new ChartAttribute();
					cattr.SetColor(talarm.AlarmSymbolColor);
					cattr.SetFillFlag(true);
					cattr.SetFillColor(c);

					if (talarm.AlarmType == RTAlarm.ALARM_UPPER)
					{
						if (i == 0) // first limit
							xval = primaryAxis.GetAxisMin();
						else
							xval = xval2;
						xval2 = alarmval;
					}
					else if (talarm.AlarmType == RTAlarm.ALARM_UPPER_LOWER)
					{
						xval = alarmval;
						if (i == alarmList.Count - 1) // find last limit
							xval2 = primaryAxis.GetAxisMax();
						else
							xval2 = ((RTAlarm)alarmList[i+1]).AlarmLimitValue;
					}
					else
					{
						if (i == 0) // first limit
							xval = primaryAxis.GetAxisMin();
						else
							xval = ((RTAlarm)alarmList[i-1]).AlarmLimitValue;
						if (i == alarmList.Count - 1) // find last limit
							xval2 = primaryAxis.GetAxisMax();
						else
							xval2 = ((RTAlarm)alarmList[i+1]).AlarmLimitValue;
					}
					ChartObjScale.SetCurrentAttributes(cattr);
					Rectangle2D barRect = new Rectangle2D();
					if (rtPlot.BarOrient == RTGraphTypes.ORIENT_VERTICAL)
						barRect.SetFrameFromDiagonal(xval, ChartObjScale.ScaleStartY, xval2, ChartObjScale.ScaleStopY);
					else
						barRect.SetFrameFromDiagonal(ChartObjScale.ScaleStartX, xval, ChartObjScale.ScaleStopX, xval2);

					ChartObjScale.WRectangle(ThePath, barRect.GetX(), barRect.GetY(), barRect.GetWidth(), barRect.GetHeight());
					ChartObjScale.SetClippingArea(GraphTypes.CHART_CLIP_WORKING_AREA);
					ChartObjScale.DrawFillPath(g2, ThePath);
					// The path is shared, so it is reset after each band or the next fill would
					// redraw earlier shapes.
					ThePath.Reset();
				}
			}
		}

		/// <summary>
		/// One unfilled line per alarm, across the whole plot at the limit value.
		/// </summary>
		private void AutoInitRTBarAlarmLines(Graphics g2)
		{
			double xval;
			RTAlarm talarm;

			if (alarmIndicatorMode == RTGraphTypes.ALARM_NONE)
				return;

			RTProcessVar psource = rtPlot.GetRTProcessVar(rtPlot.PrimaryChannel);
			psource.SortAlarmObjectsByValue();
			ArrayList alarmList = psource.AlarmList;
			for (int i = 0; i < alarmList.Count; i++)
			{
				talarm = (RTAlarm)alarmList[i];
				if (talarm != null)
				{
					// Cloned so the per-alarm colour change does not alter this object's own
					// attributes.
					ChartAttribute cattr = (ChartAttribute)this.GetChartObjAttributes().Clone();
					cattr.SetColor(talarm.AlarmSymbolColor);
					cattr.SetFillFlag(false);
					xval = talarm.AlarmLimitValue;

					ChartObjScale.SetCurrentAttributes(cattr);
					if (rtPlot.BarOrient == RTGraphTypes.ORIENT_VERTICAL)
						ChartObjScale.WLineAbs(this.ThePath, xval, ChartObjScale.ScaleStartY, xval, ChartObjScale.ScaleStopY);
					else
						ChartObjScale.WLineAbs(this.ThePath, ChartObjScale.ScaleStartX, xval, ChartObjScale.ScaleStopX, xval);

					ChartObjScale.SetClippingArea(GraphTypes.CHART_CLIP_WORKING_AREA);
					ChartObjScale.DrawPath(g2, cattr.GetCurrentPen(), this.ThePath);
					ThePath.Reset();
				}
			}
		}

		private void DrawAlarmIndicators(Graphics g2)
		{
			// ALARM_DISABLED draws nothing; values other than the three handled modes also draw
			// nothing.
			switch (this.alarmIndicatorMode)
			{
				case RTGraphTypes.ALARM_DISABLED:
					return;
				case RTGraphTypes.ALARM_INDICATOR_SYMBOL:
					this.AutoInitRTAlarmSymbols();
					for (int i = 0; i < alarmLimitSymbols.Count; i++)
					{
						RTSymbol tsym = (RTSymbol)alarmLimitSymbols[i];
						tsym.SetResizeMultiplier(ResizeMultiplier);
						tsym.Draw(g2);
					}
					break;
				case RTGraphTypes.ALARM_BACKGROUND_LINE:
					this.AutoInitRTBarAlarmLines(g2);
					break;
				case RTGraphTypes.ALARM_BACKGROUND_AREA:
					this.AutoInitRTBarAlarmAreas(g2);
					break;
			}
		}

		public override void Draw(Graphics g2)
		{
			if (GetChartObjEnable() != GraphObj.ENABLED)
				return;

			if (ErrorCheck(GraphObj.DO_ERROR_EXIT) != 0)
				return;
			PrePlot(g2);
			DrawAlarmIndicators(g2);
		}
		/// <summary>
		/// Never reports a hit, so alarm marks are not selectable.
		/// </summary>
		public override bool CheckIntersection(Point2D testpoint, NearestPointData np)
		{
			return false;
		}

		public int AlarmIndicatorMode
		{
			get { return alarmIndicatorMode; }
			set { alarmIndicatorMode = value; }
		}
		public int AlarmColorBackgroundAlpha
		{
			get { return alarmColorBackgroundAlpha; }
			set { alarmColorBackgroundAlpha = value; }
		}
	} // end class RTAlarmIndicator
} // end namespace com.ixnerel.rtgraphnet
