using System;
using System.Drawing;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
    /**
    *
    * Implements a symbol meter readout in the RTMeter control. <CODE>RTMeterSymbolIndicator</CODE> provides
    * datasource support for the symbols of the symbol meter object type.
    * @see RTMeter
    */
	public class RTMeterSymbolIndicator : RTMeterIndicator
	{
		//
		// Member Variables
		internal double symbolPosPercent = 0.70; // postion in pct towards edge of arc scale
		internal double symbolSize = 20; // symbol font size in user units

		internal int symbolNum = 11; // number of symbol character
		internal double symbolSpacing = 10; // spacing between symbols
		internal int segmentValueRoundMode = 1; // segment number translation mode

		/**
		* Returns error status for debugging, non-zero means error.
		*/
		public override int ErrorCheck(int nerror)
		{
			int retval = 0;
			retval = base.ErrorCheck(nerror);
			return retval;
		}

		/**
		* Initialize member variables with defaults.
		*/
		private void InitDefaults()
		{
			ChartObjType = 5332;
			indicatorSubtype = 7;
			ZOrder = 150;
		} /* InitDefaults */

		/**
		* Default constructor.
		*/
		public RTMeterSymbolIndicator()
		{
			InitDefaults();
		} /* default constructor */


		/**
		* Copy elements of meteruniqueindicator.
		*/
		public void Copy(RTMeterSymbolIndicator source)
		{
			if (source != null)
			{
				base.Copy(source);
				this.symbolPosPercent = source.symbolPosPercent;
				this.symbolSize = source.symbolSize;
				this.symbolNum = source.symbolNum;
				this.symbolSpacing = source.symbolSpacing;
				this.indicatorBackground = source.indicatorBackground;
				this.indicatorBackgroundEnable = source.indicatorBackgroundEnable;
				this.segmentValueRoundMode = source.segmentValueRoundMode;
				this.indicatorSubtype = source.indicatorSubtype;

			}
		}

		/**
		* Make a copy of this object. Object passed _must_ be cast by caller
		* to be of the correct type.
		*/
		public override System.Object Clone()
		{
			RTMeterSymbolIndicator rtmsindi = new RTMeterSymbolIndicator();
			rtmsindi.Copy(this);
			return rtmsindi;
		}

		/**
		* Initialize member variables with argument defaults.
		*/
		public void InitMeterSymbol(RTProcessVar datasource, int symbolnum, double symbolsize, ChartAttribute attrib)
		{
			SetRTDataSource(datasource);
			symbolSize = symbolsize;
			symbolNum = symbolnum;
			ChartObjAttributes = attrib;
			// attrib must not be null. Its symbol size also sets the background symbols.
			indicatorBackground.SymbolSize = attrib.SymbolSize;

		}

		/**
		* Convenience constructor.
		*
		*/
		public RTMeterSymbolIndicator(RTMeterCoordinates frame, RTProcessVar datasource)
		{
			InitDefaults();
			SetChartObjScale(frame);
			InitMeterSymbol(datasource, 11, symbolSize, new ChartAttribute());
		}

		/**
		* Convenience constructor.
		*
		*/
		public RTMeterSymbolIndicator(RTMeterCoordinates frame, RTProcessVar datasource, int symbolnum, double symbolsize, ChartAttribute attrib)
		{
			InitDefaults();
			SetChartObjScale(frame);
			InitMeterSymbol(datasource, symbolnum, symbolsize, attrib);
		}

		void DrawSymbolArc(Graphics g2, System.Drawing.Drawing2D.GraphicsPath path, double currentvalue)
		{
			RTMeterCoordinates scale = (RTMeterCoordinates)ChartObjScale;
			Point2D testp = new Point2D();

			double currentpos = ClampIndicatorPosition(currentvalue); // clamp
			double currdeg;
			currdeg = scale.ValueToDegrees(currentpos);

			double radialval;
			double spacing;

			// The spacing is converted from value units to a width in degrees, not an absolute
			// angle.
			spacing = scale.ValueToDegreesW(symbolSpacing);

			int numsegments;

			ChartSymbol tsymbol = new ChartSymbol(ChartObjScale, symbolNum, GetChartObjAttributes());

			ChartObjScale.GetGraphAspectRatio();
			tsymbol.SetSymbolSize(symbolSize);
			this.indicatorBackground.SetSymbolSize(symbolSize);

			radialval = scale.ArcRadius; // right hand side
			// The filled-segment count runs from the arc start to the clamped value's angle in
			// steps of spacing, which is negative for a negative arc extent; segmentValueRoundMode
			// picks truncate, nearest or round-up.
			numsegments = GetNumSegments(scale.StartArcAngle, currdeg, Math.Abs(spacing), this.segmentValueRoundMode);

			// Drawing restarts from the arc start, so currdeg now tracks the symbol being drawn,
			// not the value.
			currdeg = scale.StartArcAngle;

			double angle;
			int maxsegment;

			// Symbols run from the arc start across the whole extent, one per spacing step, so
			// maxsegment + 1 symbols fit. For example, an extent of 270 degrees with 27 degrees of
			// spacing gives 10, and 11 symbols.
			maxsegment = (int)(Math.Round(Math.Abs(scale.ArcExtent / spacing)));

			// The clone means the alarm color below changes only this draw, never the stored
			// attributes.
			ChartAttribute cattrib = (ChartAttribute)ChartObjAttributes.Clone();
			if (AlarmIndicatorColorMode == 1)
			{
				cattrib.FillColor = this.GetAlarmFillColor(primaryChannel, currentvalue);
				cattrib.PrimaryColor = cattrib.FillColor;
			}

			// The loop includes maxsegment, so the last symbol falls on the far end of the arc.
			for (int i = 0; i <= maxsegment; i++)
			{
				tsymbol.SetChartObjAttributes(cattrib);
				angle = ChartSupport.ToRadians(currdeg);
				// Polar point: the radius is a fraction of the arc radius, and the angle is in
				// radians. It is converted to device coordinates below.
				testp.SetLocation(radialval * symbolPosPercent, angle);
				ChartObjScale.ConvertCoord(testp, 0, testp, 2);
				tsymbol.SetLocation(testp.GetX(), testp.GetY(), 0.0);
				tsymbol.SymbolRotation = currdeg;
				tsymbol.SymbolSize = symbolSize;
				// Subtype 7 fills every symbol up to numsegments like a bar. Any other subtype
				// lights only the symbol at numsegments and draws the rest as background.
				if (this.indicatorSubtype == 7) // segmented, background is ON or OFF
				{
					if (i > numsegments)
					{
						// Past the filled run, nothing more is drawn when the background is off,
						// so the loop ends early.
						if (indicatorBackgroundEnable == false)
							return; // draw no symbol - no background enabled
						tsymbol.SetChartObjAttributes(this.indicatorBackground);
						tsymbol.SymbolSize = symbolSize;
					}
				}
				else if (i != numsegments)  // not segmented
				{
					tsymbol.SetChartObjAttributes(this.indicatorBackground);
					tsymbol.SymbolSize = symbolSize;
				}
				else
				{
					tsymbol.SetChartObjAttributes(cattrib);
					tsymbol.SymbolSize = symbolSize;
				}

				tsymbol.SetResizeMultiplier(ResizeMultiplier);
				tsymbol.Draw(g2);
				// Symbols step the way ValueToDegrees runs: spacing is added from the start angle
				// in the positive direction and subtracted otherwise.
				currdeg = scale.ArcDirectionPositive ? currdeg + spacing : currdeg - spacing;
			}
		}

		void DrawSymbolIndicator(Graphics g2, System.Drawing.Drawing2D.GraphicsPath path, double currentvalue)
		{
			RTMeterCoordinates scale = (RTMeterCoordinates)ChartObjScale;
			double currdeg = scale.ValueToDegrees(currentvalue);
			path.Reset();
			// Subtypes 7 and 8 both use the arc routine, which tells them apart itself. Other
			// subtypes draw nothing.
			switch (this.indicatorSubtype)
			{
				case 7:
					DrawSymbolArc(g2, path, currentvalue);
					break;
				case 8:
					DrawSymbolArc(g2, path, currentvalue);
					break;
			}
		}

		/**
		* Draws a symbol meterindicator.
		*/
		void DrawSymbolMeterIndicator(Graphics g2, System.Drawing.Drawing2D.GraphicsPath path)
		{
			double currentvalue;

			RTMeterCoordinates scale = (RTMeterCoordinates)ChartObjScale;

			Point2D ll;
			ll = new Point2D();

			// A square that bounds the arc circle, centred on the origin, used to place the
			// indicator strings.
			Rectangle2D r2 = new Rectangle2D(-scale.ArcRadius, -scale.ArcRadius, 2.0 * scale.ArcRadius, 2.0 * scale.ArcRadius);

			currentvalue = GetCurrentProcessValue(primaryChannel);

			ChartObjScale.SetCurrentAttributes(this.ChartObjAttributes);
			DrawSymbolIndicator(g2, path, currentvalue);

			path.Reset();
			DrawRTIndicatorStrings(g2, primaryChannel, r2);
		}

		/**
		* Draws a &lt;CODE>RTMeterSymbolIndicator&lt;/CODE> onto a {@link Graphics} object.
		*/
		public override void Draw(Graphics g2)
		{
			if (GetChartObjEnable() != EnableConstants.ON)
				return;
			if (ErrorCheck(0) != 0)
				return;

			PrePlot(g2);
			DrawSymbolMeterIndicator(g2, ThePath);
		}

		/**
		* Virtual method.  Overrides {@link GraphObj#CalcNearestPoint}
		*/
		public override Boolean CalcNearestPoint(Point2D testpoint, int nmode, NearestPointData nearestpoint)
		{
			return false;
		}

		/**
		* Virtual method.  Overrides {@link GraphObj#CheckIntersection}
		*/
		public override Boolean CheckIntersection(Point2D testpoint, NearestPointData np)
		{
			Boolean retval = false;
			return retval;
		}

		/**
		* Returns indicator symbol percentage position protruding from arc scale.
		* @return symbol position percentage
		*/
		public double SymbolPosPercent
		{
			get
			{
				return symbolPosPercent;
			}
			set
			{
				symbolPosPercent = value;
			}
		}

		/**
		* Returns indicator symbol size in user units.
		* @return symbol size
		*/
		public double SymbolSize
		{
			get
			{
				return symbolSize;
			}
			set
			{
				symbolSize = value;
			}
		}

		/**
		* Returns indicator symbol number. {@link SymbolConstants}
		* @return symbol number
		*/
		public int SymbolNum
		{
			get
			{
				return symbolNum;
			}
			set
			{
				symbolNum = value;
			}
		}

		/**
		* Returns indicator segment value round mode.  Modes are defined as:
		* <table border CELLSPACING="1" width="100%" >
		* <tr>
		* <td width="10%">    (value 0)     </td>
		* <td>value is truncated to the next lowest segment</td>
		* </tr>
		* <tr>
		* <td width="10%">    (value 1)     </td>
		* <td>value is rounded to the next nearest segment (<CODE>DEFAULT</CODE></td>
		* </tr>
		* <tr>
		* <td width="10%">    (value 2)     </td>
		* <td>value is rounded up to the next higher segment</td>
		* </tr>
		*
		* </table>
		* @return segment round mode
		*/
		public int SegmentValueRoundMode
		{
			get
			{
				return segmentValueRoundMode;
			}
			set
			{
				segmentValueRoundMode = value;
			}
		}

		/**
		* Returns the spacing between indicator symbols.
		* @return symbol spacing
		*/
		public double SymbolSpacing
		{
			get
			{
				return symbolSpacing;
			}
			set
			{
				symbolSpacing = value;
			}
		}
	}
}
