/*
 * Shows a process variable's current value as formatted text in a framed box, recolored by alarm
 * state. DrawRTPanelMeter formats the primary channel's value through numericTemplate and sizes
 * the frame to fit the wider of the display range's minimum and maximum strings. It then hands the
 * label and attributes to a reused RTTextFrame, restores the colors it changed and records the
 * frame rectangle.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

using com.ixnerel.chart2dnet;
using com.ixnerel.timehelper;

namespace com.ixnerel.rtgraphnet
{
	public class RTNumericPanelMeter : RTPanelMeter
	{
		/// <summary>
		/// Created on the first draw and reinitialized on later draws instead of being rebuilt.
		/// </summary>
		RTTextFrame textframe;
		public override int ErrorCheck(int nerror)
		{
			int rc;

			rc = base.ErrorCheck(nerror);
			return rc;
		}
		/// <summary>
		/// The same object is used for measuring and for display, so its numeric value changes
		/// during each draw.
		/// </summary>
		NumericLabel numericTemplate = new NumericLabel();

		private void InitDefaults()
		{
			ChartObjType = RTGraphTypes.PANEL_METER_NUM;
			ChartObjClipping = GraphTypes.CHART_CLIP_WORKING_AREA;
			PositionType = RTGraphTypes.PM_POSITION_OVERLAY;
		}
		public RTNumericPanelMeter()
		{
			InitDefaults();
			InitDefaultTextColors(); // in case user forgets to set colors
		}
		public void Copy(RTNumericPanelMeter source)
		{
			if (source != null)
			{
				base.Copy(source);
				numericTemplate = (NumericLabel)source.numericTemplate.Clone();
			}
		}

		public override Object Clone()
		{
			RTNumericPanelMeter tobj = new RTNumericPanelMeter();
			tobj.Copy(this); // use the copy method defined for this class
			return tobj;
		}
		public RTNumericPanelMeter(PhysicalCoordinates transform)
		{
			InitDefaults();
			SetChartObjScale(transform);
			InitDefaultTextColors(); // in case user forgets to set colors
		}
		public RTNumericPanelMeter(PhysicalCoordinates transform, ChartAttribute attrib)
		{
			InitDefaults();
			// When no data source is given, an empty process variable is created.
			RTProcessVar tsource = new RTProcessVar();
			SetChartObjScale(transform);
			InitRTPanelMeter(tsource, attrib);
		}
		public RTNumericPanelMeter(PhysicalCoordinates transform, RTProcessVar datasource, ChartAttribute attrib)
		{
			InitDefaults();
			SetChartObjScale(transform);
			InitRTPanelMeter(datasource, attrib);
		}
		public NumericLabel NumericTemplate
		{
			get { return numericTemplate; }
			// Setting a template also reruns InitDefaults, which restores the object type,
			// working-area clipping and overlay positioning.
			set { numericTemplate = value; InitDefaults(); }
		}
		protected double CalcValueFrameMinWidth(Graphics g2, double minvalue, double maxvalue)
		{
			// Formats the range minimum and maximum with the template and measures both strings
			// with GetStringX, then caps the result at 500 or, when BarOrient is 1, at the graph
			// width per channel. With a graph width of 400, 4 channels and strings measuring 60
			// and 80, the result is 80.
			ChartLabel stemp = numericTemplate;
			double maxframewidth = 500;

			if (BarOrient == 1)
				maxframewidth = ChartObjScale.GetGraphRect().GetWidth() / Math.Max(1, numChannels);

			stemp.SetNumericValue(minvalue);
			string lstr = stemp.GetTextString();
			double txmin = stemp.ChartObjScale.GetStringX(g2, lstr);

			stemp.SetNumericValue(maxvalue);
			lstr = stemp.GetTextString();
			double txmax = stemp.ChartObjScale.GetStringX(g2, lstr);

			double mlength = Math.Max(txmin, txmax);
			mlength = Math.Min(mlength, maxframewidth);
			return mlength;
		}

		public override void DrawRTPanelMeter(Graphics g2, GraphicsPath path)
		{
			RTProcessVar tsource;
			ChartAttribute txtattrib = ChartObjAttributes;
			Color saveColor = txtattrib.FillColor;
			NumericLabel txtlabel = numericTemplate;

			txtlabel.SetResizedTextFont();
			tsource = RTDataSource;
			if (tsource != null)
			{
				double minvalue = tsource.DefaultMinimumDisplayValue;
				double maxvalue = tsource.DefaultMaximumDisplayValue;
				double txmin_max = this.CalcValueFrameMinWidth(g2, minvalue, maxvalue);
				// The frame is at least PanelMeterMinWidth and wide enough for either end of the
				// range, so its size stays steady as the value changes.
				txmin_max = Math.Max(txmin_max, PanelMeterMinWidth);

				double fval = GetCurrentProcessValue(primaryChannel);
				// Replaces the value that the width calculation left in the template.
				txtlabel.NumericValue = fval;
				string lstr = txtlabel.GetTextString();
				Point2D pt = new Point2D(tsource.TimeStamp, tsource.CurrentValue);
				this.CalcTextPosition(g2, numericTemplate, pt, IndicatorRect);
				Color oldLineColor = txtlabel.LineColor;
				// Text mode recolors the text. Fill mode recolors the frame and, only when the
				// fill actually changed, switches the text to the contrast color.
				if (AlarmIndicatorColorMode == RTGraphTypes.ALARM_TEXT_COLOR_MODE)
				{
					txtlabel.LineColor = GetAlarmTextColor(primaryChannel, fval, txtlabel.LineColor);
				}
				else if (AlarmIndicatorColorMode == RTGraphTypes.ALARM_FILL_COLOR_MODE)
				{
					txtattrib.FillColor = GetAlarmFillColor(primaryChannel, fval);
					if (txtattrib.FillColor != saveColor)
						txtlabel.LineColor = contrastTextAlarmColor;
				}
				if (textframe == null)
					textframe = new RTTextFrame(base.ChartObjScale, txtlabel, txtattrib);
				else
					textframe.InitTextFrame(base.ChartObjScale, txtlabel, txtattrib);

				textframe.Frame3DEnable = this.Frame3DEnable;
				textframe.MinTextBoxWidth = txmin_max;
				textframe.TightenTextBox = true;

				textframe.SetChartObjEnable(this.GetChartObjEnable());
				textframe.SetChartObjScale(this.GetChartObjScale());
				textframe.SetResizeMultiplier(base.ResizeMultiplier);
				textframe.Draw(g2);

				ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
				ChartObjScale.SetClippingArea(ChartObjClipping);
				// Restores the text color so that alarm coloring does not carry over in the
				// template to the next draw.
				txtlabel.LineColor = oldLineColor;
				// calculate the indicator boundary rectangle
				this.panelMeterRectangle = textframe.TextFrame.FrameRect;
			} // end of if datasouce != null
			// restore original colors
			txtattrib.FillColor = saveColor;
		}

		public override void SetResizeMultiplier(double multiplier)
		{
			// Forwards the multiplier to the template so the text scales with the meter.
			base.ResizeMultiplier = multiplier;
			if (numericTemplate != null)
				numericTemplate.SetResizeMultiplier(base.ResizeMultiplier);
		}

		//-------------------------------------------------------------------------
		public Color TextColor
		{
			get { return numericTemplate.LineColor; }
			set { numericTemplate.LineColor = value; }
		}

		public override void Draw(Graphics g2)
		{
			if (GetChartObjEnable() != GraphObj.ENABLED)
				return;

			if (ErrorCheck(DO_ERROR_EXIT) != 0)
				return;

			PrePlot(g2);
			DrawRTPanelMeter(g2, ThePath);
		}
		public override ChartLabel GetPanelMeterTemplate()
		{
			// Returns the live template rather than a copy, so changes to it affect the next draw.
			return numericTemplate;
		}

	} // end class RTNumericPanelMeter
} // end namespace com.ixnerel.rtgraphnet
