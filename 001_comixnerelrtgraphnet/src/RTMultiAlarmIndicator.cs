/*
 * Draws alarm limit markers for a multi-channel bar indicator over its axis scale. On each Draw,
 * DrawAlarmIndicators picks a style from alarmIndicatorMode (symbols, lines or translucent bands)
 * and a layout from alarmDisplayMode. Dynamic mode walks every channel's process variable and
 * keeps each channel's markers inside that channel's bar slot, while fixed mode uses only the
 * primary channel and spans the whole plot. Every routine first sorts a channel's alarm list by
 * value, then builds geometry from each alarm's limit value, type and symbol color. Symbols are
 * collected in alarmLimitSymbols and drawn afterwards, while lines and areas are drawn straight
 * into the shared ThePath, which is reset after each shape.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

using com.ixnerel.chart2dnet;
using com.ixnerel.timehelper;

namespace com.ixnerel.rtgraphnet
{
	public class RTMultiAlarmIndicator : GraphObj
	{
		/// <summary>
		/// Axis whose minimum and maximum bound the alarm bands; the two-argument constructor also
		/// takes this object's scale from it.
		/// </summary>
		Axis primaryAxis;
		/// <summary>
		/// Bar indicator that supplies the channel count, bar orientation, spacing and width, and
		/// each channel's process variable with its alarms.
		/// </summary>
		RTMultiValueIndicator multiBarPlot;

		/// <summary>
		/// Adds no checks of its own; a nonzero base result makes Draw exit before anything is
		/// drawn.
		/// </summary>
		public override int ErrorCheck(int nerror)
		{
			int rc;

			rc = base.ErrorCheck(nerror);
			return rc;
		}
		/// <summary>
		/// Cleared before every rebuild, so symbols from an earlier alarm list are never drawn
		/// again.
		/// </summary>
		ArrayList alarmLimitSymbols = new ArrayList(4); // this array is intialized with the alarm range symbol objects

		/// <summary>
		/// Alpha paired with each alarm color's RGB when filling background areas; the outline
		/// keeps the opaque color.
		/// </summary>
		int alarmColorBackgroundAlpha = 127;
		int alarmDisplayMode = RTGraphTypes.ALARM_DYNAMIC_MODE;       // RTGraphTypes.ALARM_DYNAMIC_MODE or RTGraphTypes.ALARM_FIXED_MODE
		int alarmIndicatorMode = RTGraphTypes.ALARM_INDICATOR_SYMBOL; // RTGraphTypes.ALARM_BACKGROUND_AREA, RTGraphTypes.ALARM_BACKGROUND_LINE, RTGraphTypes.ALARM_INDICATOR_SYMBOL

		/// <summary>
		/// Leaves the axis and bar plot null, so they must be set, for example through Copy, before
		/// drawing in any enabled indicator mode.
		/// </summary>
		public RTMultiAlarmIndicator()
		{
			InitDefaults();
		}

		/// <summary>
		/// Shares the axis and bar plot references with the source rather than cloning them. The
		/// symbol list is not copied because symbol drawing rebuilds it. A null source leaves this
		/// object unchanged.
		/// </summary>
		public void Copy(RTMultiAlarmIndicator source)
		{
			if (source != null)
			{
				primaryAxis = source.primaryAxis;
				multiBarPlot = source.multiBarPlot;
				alarmColorBackgroundAlpha = source.alarmColorBackgroundAlpha;
				alarmDisplayMode = source.alarmDisplayMode;
				alarmIndicatorMode = source.alarmIndicatorMode;
				base.Copy(source);
			}
		}

		/// <summary>
		/// The clone draws against the same axis and bar plot as this object, because Copy shares
		/// those references.
		/// </summary>
		public override Object Clone()
		{
			RTMultiAlarmIndicator tobj = new RTMultiAlarmIndicator();
			tobj.Copy(this);
			return tobj;
		}

		/// <summary>
		/// Both constructors call this first to tag the object type.
		/// </summary>
		private void InitDefaults()
		{
			ChartObjType = RTGraphTypes.ALARM_INDICATOR;
		}

		/*************************** This section is separated into separate functions to make it easier to read *************************************/
		private void AutoInitRTAlarmSymbols()
		{
			// Fixed-mode symbols: one marker per primary-channel alarm, placed at the far end of
			// the cross axis so that a single row serves every bar. Upper alarms get a down or
			// right triangle, upper-lower alarms a resize or collapse symbol, and lower alarms an
			// up or left triangle. The continue skips any other type, so it gets no symbol.
			RTSymbol asym = null;
			RTAlarm talarm;


			alarmLimitSymbols.Clear();

			RTProcessVar psource = multiBarPlot.GetRTProcessVar(multiBarPlot.PrimaryChannel);
			psource.SortAlarmObjectsByValue();
			ArrayList alarmList = psource.AlarmList;
			for (int i = 0; i < alarmList.Count; i++)
			{
				talarm = (RTAlarm)alarmList[i];
				if (talarm != null)
				{
					if (multiBarPlot.BarOrient == RTGraphTypes.ORIENT_VERTICAL)
					{
						int sym = 0;
						double val = talarm.AlarmLimitValue;
						ChartAttribute lattrib = new ChartAttribute();
						lattrib.SetColor(talarm.AlarmSymbolColor);
						lattrib.SetFillFlag(true);
						lattrib.SetFillColor(talarm.AlarmSymbolColor);
						if (talarm.AlarmType == RTAlarm.ALARM_UPPER)
							sym = RTGraphTypes.SYMBOL_DOWN_TRIANGLE;
						else if (talarm.AlarmType == RTAlarm.ALARM_UPPER_LOWER)
							sym = RTGraphTypes.SYMBOL_RESIZE;
						else if (talarm.AlarmType == RTAlarm.ALARM_LOWER)
							sym = RTGraphTypes.SYMBOL_UP_TRIANGLE;
						else
						{
							sym = 0;
							continue;
						}

						asym = new RTSymbol(ChartObjScale, sym, lattrib);
						// For vertical bars the alarm value is the x coordinate, and y is the stop
						// value of the y scale, which puts the marker on the edge of the scale.
						asym.SetLocation(val, ChartObjScale.GetStop(RTGraphTypes.YCHANNEL));
						// Axis-rectangle clipping hides a marker whose limit lies outside the axis
						// range.
						asym.SetChartObjClipping(GraphTypes.CHART_CLIP_AXIS_RECTANGLE);
						alarmLimitSymbols.Add(asym);
					}
					else // Horizontal bars
					{
						int sym = 0;
						double val = talarm.AlarmLimitValue;
						ChartAttribute lattrib = new ChartAttribute();
						lattrib.SetColor(talarm.AlarmSymbolColor);
						lattrib.SetFillFlag(true);
						lattrib.SetFillColor(talarm.AlarmSymbolColor);
						if (talarm.AlarmType == RTAlarm.ALARM_UPPER)
							sym = RTGraphTypes.SYMBOL_RIGHT_TRIANGLE;
						else if (talarm.AlarmType == RTAlarm.ALARM_UPPER_LOWER)
							sym = RTGraphTypes.SYMBOL_COLLAPSE;
						else if (talarm.AlarmType == RTAlarm.ALARM_LOWER)
							sym = RTGraphTypes.SYMBOL_LEFT_TRIANGLE;
						else
						{
							sym = 0;
							continue;
						}

						asym = new RTSymbol(ChartObjScale, sym, lattrib);
						// Horizontal bars swap the coordinates, with x at the stop value of the x
						// scale and y at the alarm value.
						asym.SetLocation(ChartObjScale.GetStop(RTGraphTypes.XCHANNEL), val);
						asym.SetChartObjClipping(GraphTypes.CHART_CLIP_AXIS_RECTANGLE);
						alarmLimitSymbols.Add(asym);
					}
				}
			}
		}

		private void AutoInitAllRTAlarmSymbols()
		{
			// Dynamic-mode symbols use the same symbol choice as the fixed version, repeated for
			// each channel k so that every bar shows markers for its own alarms.
			RTSymbol asym = null;
			RTAlarm talarm;

			alarmLimitSymbols.Clear();
			ArrayList alarmList = null;

			RTProcessVar psource = null;
			for (int k = 0; k < multiBarPlot.NumChannels; k++)
			{
				psource = multiBarPlot.GetRTProcessVar(k);
				psource.SortAlarmObjectsByValue();
				alarmList = psource.AlarmList;
				for (int i = 0; i < alarmList.Count; i++)
				{
					talarm = (RTAlarm)alarmList[i];
					if (talarm != null)
					{
						if (multiBarPlot.BarOrient == RTGraphTypes.ORIENT_VERTICAL)
						{
							int sym = 0;
							double val = talarm.AlarmLimitValue;
							ChartAttribute lattrib = new ChartAttribute();
							lattrib.SetColor(talarm.AlarmSymbolColor);
							lattrib.SetFillFlag(true);
							lattrib.SetFillColor(talarm.AlarmSymbolColor);
							if (talarm.AlarmType == RTAlarm.ALARM_UPPER)
								sym = RTGraphTypes.SYMBOL_DOWN_TRIANGLE;
							else if (talarm.AlarmType == RTAlarm.ALARM_UPPER_LOWER)
								sym = RTGraphTypes.SYMBOL_RESIZE;
							else if (talarm.AlarmType == RTAlarm.ALARM_LOWER)
								sym = RTGraphTypes.SYMBOL_UP_TRIANGLE;
							else
							{
								sym = 0;
								continue;
							}

							asym = new RTSymbol(ChartObjScale, sym, lattrib);

							// Far edge of bar k inside its slot: half the gap, plus k whole slots,
							// plus one bar width. With spacing 10, width 6 and k = 2 this is 2 +
							// 20 + 6 = 28, so the bar spans 22 to 28 and the marker sits at 28.
							double baseline = (multiBarPlot.BarSpacing - multiBarPlot.BarWidth) / 2 + k * multiBarPlot.BarSpacing + multiBarPlot.BarWidth;
							asym.SetLocation(val, baseline);

							asym.SetChartObjClipping(GraphTypes.CHART_CLIP_AXIS_RECTANGLE);
							alarmLimitSymbols.Add(asym);
						}
						else // Horizontal bars
						{
							int sym = 0;
							double val = talarm.AlarmLimitValue;
							ChartAttribute lattrib = new ChartAttribute();
							lattrib.SetColor(talarm.AlarmSymbolColor);
							lattrib.SetFillFlag(true);
							lattrib.SetFillColor(talarm.AlarmSymbolColor);
							if (talarm.AlarmType == RTAlarm.ALARM_UPPER)
								sym = RTGraphTypes.SYMBOL_RIGHT_TRIANGLE;
							else if (talarm.AlarmType == RTAlarm.ALARM_UPPER_LOWER)
								sym = RTGraphTypes.SYMBOL_COLLAPSE;
							else if (talarm.AlarmType == RTAlarm.ALARM_LOWER)
								sym = RTGraphTypes.SYMBOL_LEFT_TRIANGLE;
							else
							{
								sym = 0;
								continue;
							}

							asym = new RTSymbol(ChartObjScale, sym, lattrib);
							double baseline = (multiBarPlot.BarSpacing - multiBarPlot.BarWidth) / 2 + k * multiBarPlot.BarSpacing + multiBarPlot.BarWidth;
							// The horizontal case uses the same slot edge, now as x, with the
							// alarm value as y.
							asym.SetLocation(baseline, val);

							asym.SetChartObjClipping(GraphTypes.CHART_CLIP_AXIS_RECTANGLE);
							alarmLimitSymbols.Add(asym);
						}
					}
				}
			}
		}

		/// <summary>
		/// Takes its scale from the source axis, so alarm values map through the same coordinates
		/// as the bars.
		/// </summary>
		public RTMultiAlarmIndicator(Axis sourceaxis, RTMultiValueIndicator multibar)
		{
			InitDefaults();
			primaryAxis = sourceaxis;
			SetChartObjScale(sourceaxis.GetChartObjScale());
			multiBarPlot = multibar;
		}
/*************************** This section is separated into separate functions to make it easier to read *************************************/
		private void AutoInitRTBarAlarmAreas(Graphics g2)
		{
			// Fixed-mode bands fill one translucent rectangle per primary-channel alarm across the
			// whole cross axis. The ends of each band depend on the alarm type and its neighbours
			// in the sorted list.
			Color c = Color.Green;
			double xval = 0, xval2 = 0;
			RTAlarm talarm;

			double maxval = primaryAxis.GetAxisMin();
			double minval = primaryAxis.GetAxisMax();

			if (alarmIndicatorMode == RTGraphTypes.ALARM_NONE)
				return;

			RTProcessVar psource = multiBarPlot.GetRTProcessVar(multiBarPlot.PrimaryChannel);
			psource.SortAlarmObjectsByValue();
			ArrayList alarmList = psource.AlarmList;
			for (int i = 0; i < alarmList.Count; i++)
			{
				talarm = (RTAlarm)alarmList[i];
				if (talarm != null)
				{
					double alarmval = talarm.AlarmLimitValue;
					c = talarm.AlarmSymbolColor;
					// The fill keeps the alarm's RGB but uses the configured alpha, while the
					// outline uses the opaque alarm color.
					c = CFSupportClasses.DefColor(alarmColorBackgroundAlpha, c.R, c.G, c.B);

					ChartAttribute cattr = new ChartAttribute();

					cattr.SetColor(talarm.AlarmSymbolColor);
					cattr.SetFillFlag(true);
					cattr.SetFillColor(c);

					// An upper alarm's band runs from where the previous band ended, or from the
					// axis minimum for the first alarm, up to this limit. An upper-lower alarm's
					// band runs from this limit to the next alarm's limit, or to the axis maximum
					// for the last alarm. Other types run from the previous limit to the next one,
					// with the axis ends at the edges. On an axis from 0 to 100, an upper alarm at
					// 30 followed by an upper-lower alarm at 70 gives the bands 0 to 30 and 70 to
					// 100.
					if (talarm.AlarmType == RTAlarm.ALARM_UPPER)
					{
						if (i == 0) // first limit
						{
							xval = primaryAxis.GetAxisMin();
						}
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
					if (multiBarPlot.BarOrient == RTGraphTypes.ORIENT_VERTICAL)
					{
						// Vertical orientation places the band along x between the two limits and
						// spans the y scale from its start to its stop.
						barRect.SetFrameFromDiagonal(xval, ChartObjScale.ScaleStartY, xval2, ChartObjScale.ScaleStopY);
					}
					else
					{
						barRect.SetFrameFromDiagonal(ChartObjScale.ScaleStartX, xval, ChartObjScale.ScaleStopX, xval2);
					}

					// The shape is added to the shared path and filled with working-area clipping,
					// then the path is reset so the next band starts empty.
					ChartObjScale.WRectangle(ThePath, barRect.GetX(), barRect.GetY(), barRect.GetWidth(), barRect.GetHeight());
					ChartObjScale.SetClippingArea(GraphTypes.CHART_CLIP_WORKING_AREA);
					ChartObjScale.DrawFillPath(g2, ThePath);
					ThePath.Reset();
				}
			}
		}

		private void AutoInitAllRTAlarmAreas(Graphics g2)
		{
			// Dynamic-mode bands use the same limits as the fixed version, but each channel k
			// fills only its own slot.
			Color c = Color.Green;
			// The band end carries over between iterations because an upper alarm starts where the
			// last band stopped, and it also carries across channels.
			double xval = 0, xval2 = 0;
			RTAlarm talarm;

			double maxval = primaryAxis.GetAxisMin();
			double minval = primaryAxis.GetAxisMax();

			if (alarmIndicatorMode == RTGraphTypes.ALARM_NONE)
				return;

			ArrayList alarmList = null;
			RTProcessVar psource = null;
			double hpos = 0, vpos = 0;
			for (int k = 0; k < multiBarPlot.NumChannels; k++)
			{
				psource = multiBarPlot.GetRTProcessVar(k);
				psource.SortAlarmObjectsByValue();
				alarmList = psource.AlarmList;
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
							{
								xval = primaryAxis.GetAxisMin();
							}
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
						if (multiBarPlot.BarOrient == RTGraphTypes.ORIENT_VERTICAL)
						{
							// With spacing 10 and k = 2 the band spans 20 to 30, which is the full
							// slot including the gaps on both sides of the bar.
							hpos = k * multiBarPlot.BarSpacing;
							barRect.SetFrameFromDiagonal(xval, hpos, xval2, hpos + multiBarPlot.BarSpacing);
						}
						else
						{
							vpos = k * multiBarPlot.BarSpacing;
							barRect.SetFrameFromDiagonal(vpos, xval, vpos + multiBarPlot.BarSpacing, xval2);
						}
						ChartObjScale.SetClippingArea(GraphTypes.CHART_CLIP_WORKING_AREA);
						ChartObjScale.WRectangle(ThePath, barRect.GetX(), barRect.GetY(), barRect.GetWidth(), barRect.GetHeight());
						ChartObjScale.DrawFillPath(g2, ThePath);
						ThePath.Reset();
					}
				}
			}
		}

		private void AutoInitRTBarAlarmLines(Graphics g2)
		{
			// Fixed-mode lines: one unfilled line per primary-channel alarm at its limit value,
			// drawn across the whole cross-axis scale.
			Color c = Color.Green;
			double xval;
			RTAlarm talarm;

			double maxval = primaryAxis.GetAxisMin();
			double minval = primaryAxis.GetAxisMax();

			if (alarmIndicatorMode == RTGraphTypes.ALARM_NONE)
				return;

			RTProcessVar psource = multiBarPlot.GetRTProcessVar(multiBarPlot.PrimaryChannel);
			psource.SortAlarmObjectsByValue();
			ArrayList alarmList = psource.AlarmList;
			for (int i = 0; i < alarmList.Count; i++)
			{
				talarm = (RTAlarm)alarmList[i];
				if (talarm != null)
				{
					c = talarm.AlarmSymbolColor;
					// Cloning this object's attributes keeps their line style while changing only
					// the color, and leaves the object's own attributes untouched.
					ChartAttribute cattr = (ChartAttribute)this.GetChartObjAttributes().Clone();
					cattr.SetColor(c);
					cattr.SetFillFlag(false);
					xval = talarm.AlarmLimitValue;

					ChartObjScale.SetCurrentAttributes(cattr);
					if (multiBarPlot.BarOrient == RTGraphTypes.ORIENT_VERTICAL)
						ChartObjScale.WLineAbs(this.ThePath, xval, ChartObjScale.ScaleStartY, xval, ChartObjScale.ScaleStopY);
					else
						ChartObjScale.WLineAbs(this.ThePath, ChartObjScale.ScaleStartX, xval, ChartObjScale.ScaleStopX, xval);

					ChartObjScale.SetClippingArea(GraphTypes.CHART_CLIP_WORKING_AREA);
					ChartObjScale.DrawPath(g2, cattr.GetCurrentPen(), this.ThePath);
					ThePath.Reset();
				}
			}
		}

		private void AutoInitAllRTAlarmLines(Graphics g2)
		{
			// Dynamic-mode lines: for each channel, a line at the alarm value that spans only that
			// channel's bar.
			Color c = Color.Green;
			double xval, yval;
			alarmLimitSymbols.Clear();

			ArrayList alarmList = null;
			RTProcessVar psource = null;
			for (int k = 0; k < multiBarPlot.NumChannels; k++)
			{
				psource = multiBarPlot.GetRTProcessVar(k);
				psource.SortAlarmObjectsByValue();
				alarmList = psource.AlarmList;
				for (int i = 0; i < alarmList.Count; i++)
				{
					RTAlarm talarm = (RTAlarm)alarmList[i];
					if (talarm != null)
					{
						double alarmval = talarm.AlarmLimitValue;
						c = talarm.AlarmSymbolColor;
						ChartAttribute cattr = new ChartAttribute();
						cattr = (ChartAttribute)this.GetChartObjAttributes().Clone();
						cattr.SetColor(c);
						cattr.SetFillFlag(false);
						if (multiBarPlot.BarOrient == RTGraphTypes.ORIENT_VERTICAL)
						{
							// yval is the far edge of bar k, from the same formula the symbols
							// use, and the line runs back one bar width so that it covers just the
							// bar.
							yval = (multiBarPlot.BarSpacing - multiBarPlot.BarWidth) / 2 + k * multiBarPlot.BarSpacing + multiBarPlot.BarWidth;
							ChartObjScale.WLineAbs(this.ThePath, alarmval, yval, alarmval, yval - multiBarPlot.BarWidth);
						}
						else
						{
							xval = (multiBarPlot.BarSpacing - multiBarPlot.BarWidth) / 2 + k * multiBarPlot.BarSpacing + multiBarPlot.BarWidth;
							ChartObjScale.WLineAbs(this.ThePath, xval, alarmval, xval - multiBarPlot.BarWidth, alarmval);
						}
						ChartObjScale.SetClippingArea(GraphTypes.CHART_CLIP_WORKING_AREA);
						ChartObjScale.DrawPath(g2, cattr.GetCurrentPen(), this.ThePath);
						ThePath.Reset();
					}
				}
			}
		}

		private void DrawAlarmIndicators(Graphics g2)
		{
			// Picks the drawing routine for the current indicator mode; a mode that no case
			// matches draws nothing.
			switch(this.alarmIndicatorMode)
			{
				case RTGraphTypes.ALARM_DISABLED:
					return;
				case RTGraphTypes.ALARM_INDICATOR_SYMBOL:
					// draw alarm range limit symbols
					if (alarmDisplayMode == RTGraphTypes.ALARM_DYNAMIC_MODE) // show only one indicator per bar channel
						this.AutoInitAllRTAlarmSymbols();
					else if (alarmDisplayMode == RTGraphTypes.ALARM_FIXED_MODE) // AlarmIndicatorDisplayMode = 1, one set of indicators shared by all channels
						this.AutoInitRTAlarmSymbols();
					for (int i = 0; i < alarmLimitSymbols.Count; i++)
					{
						RTSymbol tsym = (RTSymbol)alarmLimitSymbols[i];
						// The multiplier is applied again on each draw because symbol mode
						// recreates the symbols before drawing them.
						tsym.SetResizeMultiplier(ResizeMultiplier);
						tsym.Draw(g2);
					}
					break;
				case RTGraphTypes.ALARM_BACKGROUND_LINE:
					if (alarmDisplayMode == RTGraphTypes.ALARM_DYNAMIC_MODE) // show only one indicator per bar channel
						this.AutoInitAllRTAlarmLines(g2);
					else
						this.AutoInitRTBarAlarmLines(g2);
					break;
				case RTGraphTypes.ALARM_BACKGROUND_AREA:
					if (alarmDisplayMode == RTGraphTypes.ALARM_DYNAMIC_MODE) // show only one indicator per bar channel
						this.AutoInitAllRTAlarmAreas(g2);
					else
						this.AutoInitRTBarAlarmAreas(g2);
					break;
			}
		}

		public override void Draw(Graphics g2)
		{
			// Draw order: return when the object is disabled or the error check fails, otherwise
			// run PrePlot and then draw the indicators.
			if (GetChartObjEnable() != GraphObj.ENABLED)
				return;

			if (ErrorCheck(GraphObj.DO_ERROR_EXIT) != 0)
				return;
			PrePlot(g2);
			DrawAlarmIndicators(g2);
		}
		public override bool CheckIntersection(Point2D testpoint, NearestPointData np)
		{
			// Always reports no hit, so point tests never select this indicator.
			bool rc = false;

			return rc;
		}

		/// <summary>
		/// Any value other than the dynamic constant makes lines and areas use the primary-channel
		/// layout. In symbol mode only the dynamic and fixed values rebuild the list, so any other
		/// value redraws whatever symbols were built last.
		/// </summary>
		public int AlarmDisplayMode
		{
			get { return alarmDisplayMode; }
			set { alarmDisplayMode = value; }
		}
		/// <summary>
		/// Takes effect on the next Draw.
		/// </summary>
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
	} // end class RTMultiAlarmIndicator
} // end namespace com.ixnerel.rtgraphnet
