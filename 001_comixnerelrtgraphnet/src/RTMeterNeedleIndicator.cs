namespace com.ixnerel.rtgraphnet
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using com.ixnerel.chart2dnet;

	/// <summary>
	///  A needle Indicator for use with an <see cref="RTMeterCoordinates"/> and an RTMeterAxis
	/// </summary>

	public class RTMeterNeedleIndicator : RTMeterIndicator {
		internal double needleOverhang = 0.25;
		internal double pivotRadius = 4.0;
		internal Color pivotColor = Color.Black;
		internal bool pivotDrawFlag = true;
		internal double needleBaseWidth = 3.0;
		internal double needleHeadWidthMultiplier = 2.50;
		internal double needleHeadLengthMultiplier = 0.2;
		internal double needleLength = 0.5;
		internal double pieWedgeDegrees = 10.0;
		/// <summary>
		/// Return the value of an error code associated with errors resulting from the draw method, could be used for diagnostic purposes.
		/// </summary>
		/// <param name="nerror"> Error code</param>
		/// <returns>an error code</returns>

		public override int ErrorCheck( int nerror ) {
			int errorFlag=0;
			errorFlag = base.ErrorCheck( nerror );
			return( errorFlag );
		}

		private void InitDefaults() {
			// The object type, subtype 1 (simple needle) and z-order 150 are set in every
			// constructor before any other setup.
			this.ChartObjType = 5331;
			indicatorSubtype = 1;
			this.ZOrder=150;
		}
		/// <summary>
		/// A default constructor for meter needles
		/// </summary>
		public RTMeterNeedleIndicator() {
			InitDefaults();
		}

		/// <summary>
		/// Copy all of the needle attributes from one needle to another.
		/// </summary>
		/// <param name="source">The source needle the attributes are copied from.</param>

		public void Copy( RTMeterNeedleIndicator source ) {
			// A null source leaves this needle unchanged.
			if ( source!= null ) {
				base.Copy( source );
				needleOverhang = source.needleOverhang;
				pivotRadius = source.pivotRadius;
				pivotColor = source.pivotColor;
				pivotDrawFlag = source.pivotDrawFlag;
				needleBaseWidth = source.needleBaseWidth;
				needleLength = source.needleLength;
				pieWedgeDegrees = source.pieWedgeDegrees;
				needleHeadWidthMultiplier = source.needleHeadWidthMultiplier;
				needleHeadLengthMultiplier = source.needleHeadLengthMultiplier;
			}
		}

		public override object Clone() {
			RTMeterNeedleIndicator cm = new RTMeterNeedleIndicator();
			cm.Copy( this );
			return cm;
		}

		/// <summary>
		/// Constructor for a meter needle with a default attribute.
		/// </summary>
		/// <param name="frame"> The coordinate frame you are using for the meter chart</param>
		/// <param name="datasource"> The data source which indicates the process variable the meter needle is measuring. Mostly used to display information
		/// in text. Any process variable can be attached to any meter axis, it doesn't have to belong explicitly to that specific meter axis.</param>

		public RTMeterNeedleIndicator( RTMeterCoordinates frame, RTProcessVar datasource ) {
			InitDefaults();
			this.SetChartObjScale(frame);
			// The default needle is 0.66 long, has a 0.05 overhang and a base width of 3 device
			// units.
			InitMeterNeedle( datasource, 0.66, 0.05, 3.0, new ChartAttribute() );
		}
		/// <summary>
		/// Constructor for a meter needle with custom needle attributes.
		/// </summary>
		/// <param name="frame"> The coordinate frame you are using for the meter chart</param>
		/// <param name="datasource"> The data source which indicates the process variable the meter needle is measuring. Mostly used to display information
		/// in text. Any process variable can be attached to any meter needle, it doesn't have to belong explicitly to that specific meter axis.</param>
		/// <param name="needlelength">The length of the needle, normalized between 0.0 and 1.0, where 1.0 extends to the end of the meter scale.</param>
		/// <param name="needleoverhang">The length of the needle that extends past the end of the axis, normalized between 0.0 and 1.0, where 1.0 extends to the end of the radius of the meter face.</param>
		/// <param name="needlewidth">The width of the base of the needle, in device coordinates. </param>
		/// <param name="attrib">The rendering attributes of the needle. </param>

		public  RTMeterNeedleIndicator( RTMeterCoordinates frame, RTProcessVar datasource, 
			double needlelength , double needleoverhang, 
			double needlewidth, ChartAttribute attrib ) {
			InitDefaults();
			this.SetChartObjScale(frame);
			InitMeterNeedle( datasource, needlelength , needleoverhang, needlewidth, attrib );
		}
		/// <summary>
		/// Reset the needle attributes.
		/// </summary>
		/// <param name="datasource">The data source which indicates the process variable the meter needle is measuring. Mostly used to display information
		/// in text. Any process variable can be attached to any meter needle, it doesn't have to belong explicitly to that specific meter axis.</param>
		/// <param name="needlelength">The length of the needle, normalized between 0.0 and 1.0, where 1.0 extends to the end of the meter scale.</param>
		/// <param name="needleoverhang">The length of the needle that extends past the end of the axis, normalized between 0.0 and 1.0, where 1.0 extends to the end of the radius of the meter face.</param>
		/// <param name="needlewidth">The width of the base of the needle, in device coordinates. </param>
		/// <param name="attrib">The rendering attributes of the needle. </param>

		public void InitMeterNeedle( RTProcessVar datasource,
			double needlelength , double needleoverhang, double needlewidth,
			ChartAttribute attrib ) {
			SetRTDataSource( datasource ) ;
			needleLength = needlelength;
			needleBaseWidth = needlewidth;
			needleOverhang = needleoverhang;
			ChartObjAttributes = attrib;
		}
		/// <summary>
		/// Automatically calculate the needle length based upon the current meter axis values. Essentially, the meter chart has a fixed outer radius. The meter axis has a known spacing between major and minor tick marks. This method calculates out a default needle length that naturally extends from the pivot to the inside of the major tick marks.
		/// </summary>

		public void AutoCalcMeterNeedle() {
			double arcRadius, absoluteLength;

			RTMeterCoordinates frame = (RTMeterCoordinates) GetChartObjScale();
			arcRadius = frame.ArcRadius;
			absoluteLength = ((PolarCoordinates)ChartObjScale).ConvertRadius(0, arcRadius,
				1);
			if ( meterAxis != null ) {
				// Only inward ticks shorten the needle; outward ticks lie outside the arc radius.
				if ( meterAxis.GetAxisTickDir() == 0 )
					absoluteLength-=meterAxis.GetAxisMajorTickLength()*ResizeMultiplier;
			}
            arcRadius = ((PolarCoordinates)ChartObjScale).ConvertRadius(1, absoluteLength,
                0);
			needleLength = arcRadius;
		}


		/// <summary>
		/// The simple needle is a filled triangle: its base sits behind the pivot, on the side
		/// opposite the tip, and its apex is the tip on the scale.
		/// </summary>
		private void DrawSimpleNeedle( Graphics g2, GraphicsPath path , double radius, double currentvalue ) {
			double value2, angle;
			RTMeterCoordinates frame = (RTMeterCoordinates) GetChartObjScale();
			// The value is clamped first so the needle never points past the ends of the meter
			// scale.
			value2 = ClampIndicatorPosition(currentvalue);
			angle = frame.ValueToDegrees( value2 );
			Point2D tippt = new Point2D();
		
			// The needle length is held as a normalized radius. This converts it to device units
			// so the overhang can be measured in pixels.
			double aradius = ((PolarCoordinates)ChartObjScale).ConvertRadius(0, radius,
				1);

		
			double angle2 = ChartSupport.ToRadians( angle);
			// The base width is given in device units, so it is scaled by ResizeMultiplier to
			// follow the window size.
			double headshaftwidth = needleBaseWidth*ResizeMultiplier;

			Point2D pseudoorigin = new Point2D();
			Point2D leftpt = new Point2D(), rightpt = new Point2D();

			// The pivot in device coordinates is the base reference point for both base corners.
			ChartObjScale.ConvertCoord( pseudoorigin, 0, new Point2D(),
				1 );

			tippt.SetLocation( radius, angle2 );
			ChartObjScale.ConvertCoord( tippt, 0, tippt,
				2 );

			// The base centre is needleOverhang times the needle radius back from the pivot, and
			// the base half-width is offset at right angles to the needle. With overhang 0.25 and
			// radius 100 device units, the base sits 25 units behind the pivot.
			leftpt.X = pseudoorigin.X - needleOverhang*aradius*Math.Cos(angle2) + headshaftwidth* Math.Sin(angle2);
			// The Y terms have the opposite sign to the X terms because device Y grows downward
			// while the angle is measured counter-clockwise.
			leftpt.Y = pseudoorigin.Y + needleOverhang*aradius*Math.Sin(angle2) + headshaftwidth* Math.Cos(angle2);

			rightpt.X = pseudoorigin.X - needleOverhang*aradius*Math.Cos(angle2) - headshaftwidth* Math.Sin(angle2);
			rightpt.Y = pseudoorigin.Y + needleOverhang*aradius*Math.Sin(angle2) - headshaftwidth* Math.Cos(angle2);

			path.AddLine( (float) leftpt.X, (float) leftpt.Y, (float) rightpt.X, (float) rightpt.Y);
			path.AddLine( (float) rightpt.X, (float) rightpt.Y, (float) tippt.X, (float) tippt.Y);
			path.AddLine( (float) tippt.X, (float) tippt.Y, (float) leftpt.X, (float) leftpt.Y);

            ChartObjScale.DrawFillPath( g2, path );
			// The path is reset so the needle triangle is not filled again with the pivot colour.
			path.Reset();
				// Draw the Pivot Shape
			if ( pivotDrawFlag ) {
								// A new attribute object holds the pivot colour. The needle
								// attributes are not modified.
								ChartAttribute oldattributes = new ChartAttribute(pivotColor, 1.0,
					DashStyle.Solid, pivotColor);
				ChartObjScale.SetCurrentAttributes(oldattributes);
				tippt.SetLocation(0.0, 0.0);
				ChartObjScale.ConvertCoord( tippt, 0, tippt,
					2 );

			
		
				// you could use a drawcircle method call, but I've included the arc
				// drawing calls to illustrate the use of the arc path utility.
				double arcStartAngle, arcEndAngle;
				arcStartAngle = 0.0;
				arcEndAngle = 360.0;
				Rectangle2D frect = new Rectangle2D( tippt.GetX()-pivotRadius, tippt.GetY()-pivotRadius,
					2.0*pivotRadius, 2.0*pivotRadius);
				Arc2D circle1 = new Arc2D( frect, arcStartAngle, arcEndAngle, 2);
				// GDI+ measures arc angles clockwise while Arc2D measures them counter-clockwise,
				// so both angles are negated.
				path.AddArc((float) circle1.GetX(), (float) circle1.GetY(),
					(float) circle1.GetWidth(), (float) circle1.GetHeight(), (float) (-circle1.StartAngle),
					(float) (-circle1.ExtentAngle));

				ChartObjScale.DrawFillPath( g2, path);
				path.Reset();
			}
		}

		/// <summary>
		/// The arrow is built from a unit-scale shape and then scaled so that it spans the needle
		/// length plus the overhang.
		/// </summary>
		private void DrawArrowNeedle( Graphics g2, GraphicsPath path , double radius, double currentvalue ) {
			double value2, angle;

			RTMeterCoordinates frame = (RTMeterCoordinates) GetChartObjScale();
			value2 = ClampIndicatorPosition(currentvalue);
			angle = frame.ValueToDegrees( value2 );
			Point2D ptip = new Point2D();
		
			double aradius = ((PolarCoordinates)ChartObjScale).ConvertRadius(0, radius,
				1);

		
			double angleInRadians = ChartSupport.ToRadians( angle);
			double headshaftwidth = needleBaseWidth*ResizeMultiplier;

			ptip.SetLocation( radius, angleInRadians );
			ChartObjScale.ConvertCoord( ptip, 0, ptip,
				2 );

			Arrow arrowShape = new Arrow();
			ChartShape arrowChartShape = new ChartShape( ChartObjScale );
			arrowShape.SetArrowScaleFactor( 1.0 );
			// The full arrow length in unscaled units is the shaft plus a head that is
			// needleHeadLengthMultiplier times the shaft.
			double thislength = arrowShape.ArrowShaftLength*(1.0+needleHeadLengthMultiplier);
			arrowShape.ArrowHeadLength = arrowShape.ArrowShaftLength*needleHeadLengthMultiplier;
			// This scale factor maps the unit arrow onto the device length aradius*(1+overhang).
			// For example, a radius of 100, an overhang of 0.25 and thislength 1.2 give about
			// 104.2.
			double multiplier = (aradius)*(1.0+needleOverhang)/thislength;
			// The shaft width is divided by the scale factor in advance, so after scaling it comes
			// out at the requested device width.
			headshaftwidth /= multiplier;
			arrowShape.ArrowShaftHalfWidth = headshaftwidth;
			double headhalfwidth = needleHeadWidthMultiplier*(headshaftwidth);
			arrowShape.ArrowHeadHalfWidth = headhalfwidth;
			arrowShape.SetArrowScaleFactor( multiplier );
			arrowChartShape.SetShapeObj( arrowShape.GetArrowShape() );

			// The arrow is anchored at the tip point and rotated to the needle angle, so it
			// extends back through the pivot.
			arrowChartShape.SetLocation(ptip.X, ptip.Y);
            arrowChartShape.SetPositionType(0);
			arrowChartShape.SetShapeCoordsType(0);
			arrowChartShape.SetShapeRotation(angle);
			arrowChartShape.ChartObjAttributes = ChartObjAttributes;
			arrowChartShape.DrawShape(g2, path);

			path.Reset();

			if ( pivotDrawFlag ) {
				// Draw the Pivot Shape
				ChartAttribute oldattributes = new ChartAttribute(pivotColor, 1.0,
					DashStyle.Solid, pivotColor);
				ChartObjScale.SetCurrentAttributes(oldattributes);
				ptip.SetLocation(0.0, 0.0);
				ChartObjScale.ConvertCoord( ptip, 0, ptip,
					2 );

		
				// you could use a drawcircle method call, but I've included the arc
				// drawing calls to illustrate the use of the arc path utility.
				double arcStartAngle, arcEndAngle;
				arcStartAngle = 0.0;
				arcEndAngle = 360.0;
				Rectangle2D frect = new Rectangle2D( ptip.GetX()-pivotRadius, ptip.GetY()-pivotRadius,
					2.0*pivotRadius, 2.0*pivotRadius);
				Arc2D circle1 = new Arc2D( frect, arcStartAngle, arcEndAngle, 2);
				path.AddArc((float) circle1.GetX(), (float) circle1.GetY(),
					(float) circle1.GetWidth(), (float) circle1.GetHeight(), (float) (-circle1.StartAngle),
					(float) (-circle1.ExtentAngle));

				ChartObjScale.DrawFillPath( g2, path );
				path.Reset();
			}

		}
		/// <summary>
		/// The pie wedge is a sector centred on the pivot, pieWedgeDegrees wide and symmetric about
		/// the needle angle.
		/// </summary>
		private void DrawPieWedgeNeedle( Graphics g2, GraphicsPath path , double radius, double currentvalue ) {
			double value2, angle;

			RTMeterCoordinates frame = (RTMeterCoordinates) GetChartObjScale();
			value2 = ClampIndicatorPosition(currentvalue);
			angle = frame.ValueToDegrees( value2 );
			Point2D ptip = new Point2D();
		
			double aradius = ((PolarCoordinates)ChartObjScale).ConvertRadius(0, radius,
				1);

		
			double angleInRadians = ChartSupport.ToRadians( angle);
			// The Y radius is multiplied by the graph aspect ratio so the wedge stays circular on
			// screen when the axes are scaled unequally.
			double ar=ChartObjScale.GetGraphAspectRatio();

			ptip.SetLocation( radius, angleInRadians );
			ChartObjScale.ConvertCoord( ptip, 0, ptip,
				2 );


			// The wedge is enlarged by the overhang fraction; with overhang 0.25 its radius is
			// 1.25 times the needle radius.
			double tempneedleLength = needleOverhang;

			double xradius = aradius, yradius = aradius*ar;


			Rectangle2D rect1 = new Rectangle2D ( ptip.GetX()-xradius-xradius*tempneedleLength,
				ptip.GetY()-yradius-yradius*tempneedleLength,
				2.0*(xradius + xradius*tempneedleLength),
				2.0*(yradius + yradius*tempneedleLength) );
			Arc2D pie1 = new Arc2D( rect1, (angle-pieWedgeDegrees/2.0),
				pieWedgeDegrees, 2);
			if ( AlarmIndicatorColorMode != 1 )
				ChartObjScale.SetCurrentAttributes( ChartObjAttributes );

			// This replaces the caller's path only within this method. The caller's path object is
			// not reset by these draw calls.
			path = new GraphicsPath();

			// The start angle is mirrored, as 180 - angle - half the wedge, to convert from the
			// meter's counter-clockwise degrees to the clockwise GDI+ angle convention.
			path.AddPie(pie1.GetRectangle(), (float) (180.0 - angle -  pieWedgeDegrees/2.0),
				(float) pieWedgeDegrees);

			ChartObjScale.DrawFillPath( g2, path );
			path.Reset();
			// Draw the Pivot Shape
			if ( pivotDrawFlag ) {
				ChartAttribute oldattributes = new ChartAttribute(pivotColor, 1.0,
					DashStyle.Solid, pivotColor);
				ChartObjScale.SetCurrentAttributes(oldattributes);
				ptip.SetLocation(0.0, 0.0);
				ChartObjScale.ConvertCoord( ptip, 0, ptip,
					2 );

		
				// you could use a drawcircle method call, but I've included the arc
				// drawing calls to illustrate the use of the arc path utility.
				rect1 = new Rectangle2D( ptip.GetX()-pivotRadius, ptip.GetY()-pivotRadius,
					2.0*pivotRadius, 2.0*pivotRadius);
				pie1 = new Arc2D( rect1, 0.0, 360.0, 2);
				path.AddArc((float) pie1.GetX(), (float) pie1.GetY(),
					(float) pie1.GetWidth(), (float) pie1.GetHeight(), (float) (-pie1.StartAngle),
					(float) (-pie1.ExtentAngle));

				ChartObjScale.DrawFillPath( g2, path );
				path.Reset();
			}

		}
		/// <summary>
		/// Subtype 1 is the simple needle, 2 is the pie wedge and 3 is the arrow. Any other value
		/// draws the simple needle.
		/// </summary>
		private void DrawNeedle( Graphics g2, GraphicsPath path, double currentvalue ) {
			
			path.Reset();
			switch( indicatorSubtype ) {
				case 3:
					DrawArrowNeedle( g2, path , needleLength , currentvalue);
					break;
				case 1:
					DrawSimpleNeedle(g2, path, needleLength, currentvalue );
					break;
				case 2:
					DrawPieWedgeNeedle( g2, path , needleLength, currentvalue);
					break;
				default:
					DrawSimpleNeedle( g2, path, needleLength, currentvalue );
					break;
				}
		}


		private void DrawMeterIndicator( Graphics g2, GraphicsPath path ) {

			RTMeterCoordinates meterFrame = (RTMeterCoordinates) GetChartObjScale();

			Rectangle2D outerrectangle = new Rectangle2D();

			outerrectangle.SetRect( -meterFrame.ArcRadius,
				-meterFrame.ArcRadius, 
				2.0*meterFrame.ArcRadius,
				2.0*meterFrame.ArcRadius);


			// The value is read once so the text and the needle agree even if the process variable
			// updates during drawing.
			double currentProcessValue = GetCurrentProcessValue( primaryChannel );
			// Use a temporary copy of attributes in case the alarm color is used. This prevents
			//the physChart copy from being altered
			ChartAttribute tempAttributes = (ChartAttribute) ChartObjAttributes.Clone();
			if ( AlarmIndicatorColorMode == 1) {
				tempAttributes.FillColor = GetAlarmFillColor( primaryChannel, currentProcessValue);
				// The outline is given the alarm colour as well, so the whole needle changes
				// colour.
				tempAttributes.PrimaryColor = tempAttributes.FillColor;
			}
				
			// Draw meter value using a default color scheme, and using the Alarm color scheme
			DrawRTIndicatorStrings( g2, primaryChannel, outerrectangle );

			// Attributes are set after the strings are drawn, because the string drawing may
			// change the current attributes.
			ChartObjScale.SetCurrentAttributes( tempAttributes );
			// Draws the meter indicator shape
			DrawNeedle( g2, path, currentProcessValue );
			path.Reset();

		}
		/// <summary>
		/// Draw function for the meter needle
		/// </summary>
		/// <param name="g2">A Graphics device</param>



		public override void Draw( Graphics g2 ) {
			// Drawing stops silently when the object is disabled or reports an error.
			if ( GetChartObjEnable() != 1)
				return;
			if ( ErrorCheck( 0 ) != 0 ) return;
			PrePlot( g2 );
			DrawMeterIndicator( g2, ThePath );
		}
		/// <summary>
		/// This method is inherited from the ChartObj base class has no meaning for the RTMeterNeedleIndicator object.
		/// </summary>
		/// <param name="testpoint">The input test point used to calculate the nearest point, given in user coordinates</param>
		/// <param name="nmode">The nearest point calculation mode, 0=exact 1=fast calculation</param>
		/// <param name="nearestpoint">The nearest point object, left unchanged</param>
		/// <returns>Always returns false, and the nearestpoint object has no meaningful contents.</returns>


		public override bool CalcNearestPoint( Point2D testpoint, int nmode, 
			NearestPointData nearestpoint ) {
			return false;
		}

		/// <summary>
		/// This method is inherited from the ChartObj base class has no meaning for the RTMeterNeedleIndicator object.
		/// </summary>
		/// <param name="testpoint">The input test point, given in user coordinates</param>
		/// <param name="np">The nearestpoint object containing information about items
		/// adjacent to the test point</param>
		/// <returns>Always returns false</returns>
		public override bool CheckIntersection( Point2D testpoint,
			NearestPointData np ) {
			bool found=false;
			
            return found;
		}

		
		// accessor methods
		/// <summary>
		/// The length outside the meter scale that the needle protrudes, normalized between 0.0 and
		/// 1.0, where 1.0 extends to the end of the radius of the meter face. The default value is 0.25.
		/// </summary>

		public double NeedleOverhang {
			get{return( needleOverhang );}
			set{needleOverhang = value;}
		}
		/// <summary>
		/// The radius of the pivot point, in device coordinates.
		/// </summary>
		public double PivotRadius {
			get{return( pivotRadius );}
			set{pivotRadius = value;}
		}

		/// <summary>
		/// The color of the pivot point.
		/// </summary> 
		public Color PivotColor {
			get{return( pivotColor );}
			set{pivotColor = value;}
		}
		/// <summary>
		/// A flag that indicates whether to draw the pivot point on the meter chart face.
		/// </summary>

		public bool PivotDrawFlag {
			get{return( pivotDrawFlag );}
			set{pivotDrawFlag = value;}
		}
		/// <summary>
		/// The width of the needle measured in device coordinates. Used with the simple (line) and arrow shapes.
		/// </summary>

		public double NeedleBaseWidth {
			get{return( needleBaseWidth );}
			set{needleBaseWidth = value;}
		}

		public double NeedleHeadWidthMultiplier {
			get{return( needleHeadWidthMultiplier );}
			set{needleHeadWidthMultiplier = value;}
		}

		public double NeedleHeadLengthMultiplier {
			get{return( needleHeadLengthMultiplier );}
			set{needleHeadLengthMultiplier = value;}
		}

		public double NeedleLength {
			get{return( needleLength );}
			set{needleLength = value;}
		}

		public double PieWedgeDegrees {
			get{return( pieWedgeDegrees );}
			set{pieWedgeDegrees = value;}
		}
	}
}
