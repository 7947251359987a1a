/*
 * Shows the current value of a process variable as an arc on meter coordinates, either as one
 * continuous band or as a row of separate wedges. Draw reads the primary channel's value and draws
 * the arc in the chosen style, then draws the indicator strings inside a square around the meter
 * centre. The band's inner and outer edges are fractions of the meter's arc radius. Wedge width
 * and spacing are given in value units and converted to degrees. Each wedge is built in a shared
 * GraphicsPath from an outer edge and an inner edge, each with its own cap style, and the path is
 * reset after every figure. The indicator reports no hits for nearest-point or intersection tests.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
    public class RTMeterArcIndicator:RTMeterIndicator
    {
        /// <summary>
        /// Inner and outer edges as fractions of the meter radius converted to device units. For
        /// example, a device radius of 200 with fractions 0.5 and 0.75 puts the edges at 100 and
        /// 150.
        /// </summary>
        internal double innerValueArcNormalized=0.5;
        internal double outerValueArcNormalized=0.75;
        /// <summary>
        /// Angular width of one wedge in value units; it is converted to degrees with
        /// ValueToDegreesW.
        /// </summary>
        internal double segmentWidth=8.0;
        /// <summary>
        /// Step from one wedge's start to the next, in value units. With width 8 and spacing 10, a
        /// 2-unit gap is left between wedges.
        /// </summary>
        internal double segmentSpacing=10.0;
        /// <summary>
        /// Passed to GetNumSegments when counting how many wedges the current value reaches.
        /// </summary>
        internal int segmentValueRoundMode=1;
        /// <summary>
        /// Cap style 0 follows the meter circle, 1 is a straight line between the edge points, and
        /// any other value is a semicircle on that chord. In DrawArcWedges only 0, 1 and 2 add an
        /// edge at all.
        /// </summary>
        internal int outerArcCapStyle;
        internal int innerArcCapStyle;

        /// <summary>
        /// Adds no checks of its own beyond the base class.
        /// </summary>
        public override int ErrorCheck(int nerror)
        {
            int errorval = ChartConstants.NOERROR;
            errorval=base.ErrorCheck(nerror);
            return(errorval);
        }

        private void InitDefaults()
        {
            ChartObjType=5333;
            // Subtype 4 makes DrawArcIndicator draw the continuous band unless it is changed
            // later.
            indicatorSubtype=4;
            ZOrder=150;
        }

        public RTMeterArcIndicator()
        {
            InitDefaults();
        }

        /// <summary>
        /// Base fields come from base.Copy; the arc geometry, segment settings, subtype and both
        /// cap styles are then copied by value.
        /// </summary>
        public void Copy(RTMeterArcIndicator source)
        {
            if (source != null)
            {
                base.Copy(source);
                innerValueArcNormalized=source.innerValueArcNormalized;
                outerValueArcNormalized=source.outerValueArcNormalized;
                segmentWidth=source.segmentWidth;
                segmentSpacing=source.segmentSpacing;
                // The background is cloned only when the source has one, so a source without one
                // leaves this object's own background in place.
                if(source.indicatorBackground!=null)indicatorBackground=(ChartAttribute)((ChartObj)source.indicatorBackground).Clone();
                indicatorBackgroundEnable = source.indicatorBackgroundEnable;
                segmentValueRoundMode = source.segmentValueRoundMode;
                indicatorSubtype = source.indicatorSubtype;
                outerArcCapStyle = source.outerArcCapStyle;
                innerArcCapStyle =	source.innerArcCapStyle;
            }
        }

        /// <summary>
        /// Built with the default constructor and then overwritten by Copy, so the defaults apply
        /// only where Copy leaves fields alone.
        /// </summary>
        public override Object Clone()
        {
            RTMeterArcIndicator newobj = new RTMeterArcIndicator();
            newobj.Copy(this);
            return (newobj);
        }

        /// <summary>
        /// Sets only the data source, both radius fractions and the attributes. InitDefaults is not
        /// called, so subtype and cap styles keep their current values.
        /// </summary>
        public void InitMeterArc(RTProcessVar datasource, double innerarc,double outerarc,ChartAttribute attrib)
        {
            SetRTDataSource(datasource);
            innerValueArcNormalized=innerarc;
            outerValueArcNormalized=outerarc;
            ChartObjAttributes=attrib;
        }

        /// <summary>
        /// Uses a band from half to nine tenths of the arc radius, with a new default attribute
        /// set.
        /// </summary>
        public RTMeterArcIndicator(RTMeterCoordinates frame, RTProcessVar datasource)
        {
            InitDefaults();
            SetChartObjScale(frame);
            InitMeterArc(datasource,0.5,0.9,new ChartAttribute());
        }

        public RTMeterArcIndicator(RTMeterCoordinates frame, RTProcessVar datasource, double innerarc, double outerarc, ChartAttribute attrib)
        {
            InitDefaults();
            SetChartObjScale(frame);
            InitMeterArc(datasource, innerarc, outerarc, attrib);
        }

        /// <summary>
        /// Returns half the chord length between the points at degrees and degrees minus the width
        /// on a circle of the given radius. For example, radius 100 and width 60° gives a chord of
        /// 100, so the result is 50. Y is subtracted so that angles increase counterclockwise on a
        /// device whose y grows downward.
        /// </summary>
        private double GetOuterCapRadius(Point2D centerpos, double radiusmajordev,double degrees,double wedgewidthdegrees)
        {
            double x1;
            double y1;
            double x2;
            double y2;
            x1=centerpos.GetX()+radiusmajordev*Math.Cos(ChartSupport.ToRadians(degrees));
            y1=centerpos.GetY()-radiusmajordev*Math.Sin(ChartSupport.ToRadians(degrees));
            x2=centerpos.GetX()+radiusmajordev*Math.Cos(ChartSupport.ToRadians(degrees-wedgewidthdegrees));
            y2=centerpos.GetY()-radiusmajordev*Math.Sin(ChartSupport.ToRadians(degrees-wedgewidthdegrees));
            double rad=Math.Sqrt((x1-x2)*(x1-x2)+(y1-y2)*(y1-y2))/2;
            return(rad);
        }

        /// <summary>
        /// Adds the outer edge of one wedge, running from the angle degrees to degrees minus the
        /// width.
        /// </summary>
        private void AddOuterCapRadius(GraphicsPath path, Point2D centerpos, double radiusmajordev,double degrees, double wedgewidthdegrees)
        {
            double x1;
            double y1;
            double x2;
            double y2;
            x1 = centerpos.GetX() + radiusmajordev * Math.Cos(ChartSupport.ToRadians(degrees));
            y1 = centerpos.GetY() - radiusmajordev * Math.Sin(ChartSupport.ToRadians(degrees));
            x2 = centerpos.GetX() + radiusmajordev * Math.Cos(ChartSupport.ToRadians(degrees - wedgewidthdegrees));
            y2 = centerpos.GetY() - radiusmajordev * Math.Sin(ChartSupport.ToRadians(degrees - wedgewidthdegrees));

            // A straight cap goes from the start point to the end point, the same direction the
            // arc would take.
            if (outerArcCapStyle == 1)
            {
                path.AddLine((float)x1, (float)y1, (float)x2, (float)y2);
                return;
            }

            // The arc follows the outer circle clockwise by the wedge width. Both angles are
            // negated when handed to GraphicsPath.
            if (outerArcCapStyle == 0)
            {
                Rectangle2D r2 = new Rectangle2D(centerpos.GetX() - (double)radiusmajordev,
                        centerpos.GetY() - (double)radiusmajordev, (double)2 * radiusmajordev, (double)2 * radiusmajordev);
                Arc2D arc = new Arc2D(r2, degrees, -wedgewidthdegrees,
                        0);
                path.AddArc((float)(arc.GetX()), (float)(arc.GetY()),
                        (float)(arc.GetWidth()), (float)(arc.GetHeight()),
                        (float)(-arc.StartAngle), (float)(-arc.ExtentAngle)); // GDI+ angles are
            // inverted, and
            // degree based
                return;
            }

            {
                // Any other style draws a semicircle whose diameter is the chord between the two
                // edge points, centred on the chord's midpoint.
                double cx = (x1+x2)/2;
                double cy=(y1+y2)/2;
                double rad=Math.Sqrt((x1-x2)*(x1-x2)+(y1-y2)*(y1-y2))/2;
                Rectangle2D r2=new Rectangle2D(cx-rad,cy-rad,rad*2,rad*2);
                r2.NormalizeHW();
                Arc2D arc=new Arc2D(r2,degrees+90-wedgewidthdegrees/2,-180,0);
                path.AddArc((float)(arc.GetX()), (float)(arc.GetY()),
                (float)(arc.GetWidth()), (float)(arc.GetHeight()),
                (float)(-arc.StartAngle), (float)(-arc.ExtentAngle)); // GDI+ angles are
                // inverted, and
                // degree based
            }
        }

        /// <summary>
        /// Adds the inner edge in the reverse direction, from the end angle back to the start.
        /// Following the outer edge, this traces the wedge outline as one loop that CloseFigure can
        /// shut.
        /// </summary>
        private void  AddInnerCapRadius(GraphicsPath path, Point2D centerpos, double radiusminordev, double degrees, double wedgewidthdegrees)
        {
            double x1;
            double y1;
            double x2;
            double y2;
            x1=centerpos.GetX()+radiusminordev*Math.Cos(ChartSupport.ToRadians(degrees));
            y1=centerpos.GetY()-radiusminordev*Math.Sin(ChartSupport.ToRadians(degrees));
            x2=centerpos.GetX()+radiusminordev*Math.Cos(ChartSupport.ToRadians(degrees-wedgewidthdegrees));
            y2=centerpos.GetY()-radiusminordev*Math.Sin(ChartSupport.ToRadians(degrees-wedgewidthdegrees));

            if (innerArcCapStyle == 1)
            {
                // The line runs from the end point to the start point, matching the reversed
                // direction.
                path.AddLine((float)x2, (float)y2, (float)x1, (float)y1);
                return;
            }

            if (innerArcCapStyle == 0)
            {
                Rectangle2D r2 = new Rectangle2D(centerpos.GetX() - (double)radiusminordev,
                        centerpos.GetY() - (double)radiusminordev, (double)2 * radiusminordev, (double)2 * radiusminordev);
                // Starting at degrees minus the width with a positive extent walks the inner
                // circle back toward the start angle.
                Arc2D arc = new Arc2D(r2, degrees - wedgewidthdegrees, wedgewidthdegrees,
                        0);
                path.AddArc((float)(arc.GetX()), (float)(arc.GetY()),
                        (float)(arc.GetWidth()), (float)(arc.GetHeight()),
                        (float)(-arc.StartAngle), (float)(-arc.ExtentAngle)); // GDI+ angles are
                                                                              // inverted, and
                                                                              // degree based
                return;
            }

            {
                double cx = (x2 + x1) / 2;
                double cy = (y2 + y1) / 2;
                double rad = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1)) / 2;
                Rectangle2D r2 = new Rectangle2D(cx - rad, cy - rad, rad * 2, rad * 2);
                r2.NormalizeHW();
                // The start angle is offset by -90 instead of the outer cap's +90, so this
                // semicircle is turned half a turn from the outer one.
                Arc2D arc = new Arc2D(r2, degrees-90 - wedgewidthdegrees/2, -180, 0);
                path.AddArc((float)(arc.GetX()), (float)(arc.GetY()),
                (float)(arc.GetWidth()), (float)(arc.GetHeight()),
                (float)(-arc.StartAngle), (float)(-arc.ExtentAngle)); // GDI+ angles are
                // inverted, and
                // degree based
            }
        }

        /// <summary>
        /// Draws the wedge style. Every wedge across the whole arc is laid out, but the loop stops
        /// at the value unless the background is enabled. Subtype 5 fills all wedges up to the
        /// value in the data colour. Other subtypes fill only the wedge at the value in that
        /// colour, and the rest only when the background is enabled.
        /// </summary>
        private void DrawArcWedges(Graphics g2, GraphicsPath path,double currentvalue)
        {
            RTMeterCoordinates metercoord=(RTMeterCoordinates)GetChartObjScale();
            double radius=metercoord.ArcRadius;
            double currvalue=ClampIndicatorPosition(currentvalue);
            double startangle=metercoord.ValueToDegrees(currvalue);
            // Width and spacing are converted from value units to degrees so they can step along
            // the arc.
            double wedgewidthdegrees=metercoord.ValueToDegreesW(segmentWidth);
            double spacingdegrees=metercoord.ValueToDegreesW(segmentSpacing);
            ChartAttribute attrib;
            Point2D centerpos;
            double radiusmajordev;
            double radiusminordev;
            // The meter's ArcRadius is converted to device units once, then scaled by the outer
            // and inner fractions.
            double radmajorchart=((PolarCoordinates)ChartObjScale).ConvertRadius(0,radius,1);
            radiusmajordev=radmajorchart*outerValueArcNormalized;
            radiusminordev=radmajorchart*innerValueArcNormalized;
            double gascale=ChartObjScale.GetGraphAspectRatio();
            // A clone is used so that the alarm colour does not overwrite the object's own
            // attributes.
            attrib=(ChartAttribute)ChartObjAttributes.Clone();
            if(AlarmIndicatorColorMode==1)
            {
                attrib.FillColor = GetAlarmFillColor(primaryChannel, currentvalue);
                attrib.PrimaryColor = attrib.FillColor;
            }

            ChartObjScale.SetCurrentAttributes(attrib);
            centerpos=new Point2D();
            // centerpos receives the converted position of the coordinate origin, which is the
            // centre of every wedge.
            ChartObjScale.ConvertCoord(centerpos,0, new Point2D(), 1);
            // The number of wedges up to the value's angle is computed first. startangle is then
            // reset to the arc start for the layout loop.
            int numsegmentsworking=GetNumSegments(metercoord.StartArcAngle,startangle,spacingdegrees,segmentValueRoundMode);
            startangle = metercoord.StartArcAngle;
            // Total wedges is the arc extent divided by the spacing in degrees, rounded. For
            // example, 270° at 10° per wedge gives 27. Abs allows arcs that run in either
            // direction.
            int numTotalSegments = (int)Math.Round(Math.Abs(metercoord.ArcExtent/ spacingdegrees));

            path.Reset();
            for (int i = 0; i < numTotalSegments; i++)
            {
                bool drawsegment=false;
                // see if we have reached value, if we are dispalying the background color segments, then
                // dont terminate
                if ((i >= numsegmentsworking) && !indicatorBackgroundEnable)
                    return;
               
                 GetOuterCapRadius(centerpos, radiusmajordev, startangle, wedgewidthdegrees);


                // All three listed styles add the outer edge; any other value adds none, and the
                // figure is built from the inner edge alone.
                switch (outerArcCapStyle)
                {
                    case 0:
                        AddOuterCapRadius(path, centerpos, radiusmajordev, startangle, wedgewidthdegrees);
                        break;
                    case 2:
                        AddOuterCapRadius(path, centerpos, radiusmajordev, startangle, wedgewidthdegrees);
                        break;
                    case 1:
                        AddOuterCapRadius(path, centerpos, radiusmajordev, startangle, wedgewidthdegrees);
                        break;
                }

                switch (innerArcCapStyle)
                {
                    case 0:
                        AddInnerCapRadius(path, centerpos, radiusminordev, startangle, wedgewidthdegrees);
                        break;
                    case 2:
                        AddInnerCapRadius(path, centerpos, radiusminordev, startangle, wedgewidthdegrees);
                        break;
                    case 1:
                        AddInnerCapRadius(path, centerpos, radiusminordev, startangle, wedgewidthdegrees);
                        break;
                }


                // Closing joins the inner edge's end back to the outer edge's start, making a
                // filled wedge.
                path.CloseFigure();
                // Each wedge covers from startangle down to startangle minus the width, and the
                // next one starts spacing degrees lower.
                startangle = startangle - spacingdegrees;
                // For subtype 5, wedges before the count keep the data attribute set before the
                // loop. Once the count is reached, the background attribute stays in place for all
                // later wedges.
                if (indicatorSubtype == 5)
                {
                    drawsegment = true;
                    if ((i >= numsegmentsworking)&&indicatorBackgroundEnable)
                        ChartObjScale.SetCurrentAttributes(indicatorBackground);
                }
                else
                {
                    // Only wedge numsegmentsworking - 1 gets the data attribute, giving a single
                    // lit segment at the value. A count of 0 lights none.
                    if(i!=numsegmentsworking-1)
                    {
                        if (indicatorBackgroundEnable)
                        {
                            ChartObjScale.SetCurrentAttributes(indicatorBackground);
                            drawsegment = true;
                        }
                    }
                    else
                    {
                        ChartObjScale.SetCurrentAttributes(attrib);
                        drawsegment = true;
                    }
                }
                
                
                if(drawsegment)
                    ChartObjScale.DrawFillPath(g2,path);
                // The path is cleared so each wedge is filled as its own figure.
                path.Reset();
            }
            
            return;
        }

        /// <summary>
        /// Draws the band style. When enabled, the background band spans the whole scale first,
        /// then the data band is drawn over it from the arc start to the value's angle. Both use
        /// the same inner and outer fractions.
        /// </summary>
        private void DrawMeterArc(Graphics g2, GraphicsPath path,double currentvalue)
        {
            RTMeterCoordinates arcCoordinates = (RTMeterCoordinates)GetChartObjScale();
            double currentValue = ClampIndicatorPosition(currentvalue);
            double endAngle = arcCoordinates.ValueToDegrees(arcCoordinates.EndArcScale);
            ChartAttribute attrib = (ChartAttribute)ChartObjAttributes.Clone();  // create new attrib because
                                                                                 // we change the color
            if (AlarmIndicatorColorMode == 1)
            {
                attrib.FillColor = GetAlarmFillColor(primaryChannel, currentvalue);
                attrib.PrimaryColor = attrib.FillColor;
            }
            if (indicatorBackgroundEnable)
            {
                // Draw the background first
                ChartObjScale. SetCurrentAttributes(indicatorBackground);
                 arcCoordinates.DrawArcDegrees(g2,path,arcCoordinates.StartArcAngle,endAngle,innerValueArcNormalized,outerValueArcNormalized);
                path.Reset();
            }

            ChartObjScale.SetCurrentAttributes(attrib); // set up the attributes for the data
            endAngle = arcCoordinates.ValueToDegrees(currentValue);

            arcCoordinates.DrawArcDegrees(g2, path,arcCoordinates.StartArcAngle,endAngle,innerValueArcNormalized,outerValueArcNormalized);
            path.Reset();
        }

        /// <summary>
        /// Subtype 4 draws a band and subtypes 5 and 6 draw wedges; any other subtype draws no arc.
        /// </summary>
        private void DrawArcIndicator(Graphics g2,GraphicsPath path,double currentvalue)
        {
            RTMeterCoordinates metercoord=(RTMeterCoordinates)GetChartObjScale();
            path.Reset();

            switch (indicatorSubtype)
            {
                case 4:
                    DrawMeterArc(g2, path, currentvalue);
                    break;
                case 5:
                    DrawArcWedges(g2, path, currentvalue);
                    break;
                case 6:
                    DrawArcWedges(g2, path, currentvalue);
                    break;
            }
            return;
        }

        /// <summary>
        /// The value is read once and used for the arc. The strings are then placed in a square of
        /// side twice the arc radius, centred on the meter origin in meter coordinates.
        /// </summary>
        private void DrawMeterIndicator(Graphics g2, GraphicsPath path)
        {
            double currentValue;
            RTMeterCoordinates metercoord=(RTMeterCoordinates)GetChartObjScale();
            currentValue = GetCurrentProcessValue(primaryChannel);
            ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
            DrawArcIndicator(g2,path,currentValue);
            Rectangle2D r2 = new Rectangle2D(-metercoord.ArcRadius, -metercoord.ArcRadius,
                    2 * metercoord.ArcRadius, 2 * metercoord.ArcRadius);
            DrawRTIndicatorStrings(g2, primaryChannel, r2);

            path.Reset();
        }

        /// <summary>
        /// A disabled object or a failed ErrorCheck draws nothing.
        /// </summary>
        public override void Draw(Graphics g2)
        {
            if (GetChartObjEnable() != (int)ChartConstants.ON)
                return;

            if (ErrorCheck(ChartConstants.NOERROR) != ChartConstants.NOERROR)
                return;

            PrePlot(g2);
            
            DrawMeterIndicator(g2,ThePath);

            return;
        }

        /// <summary>
        /// Always false, so the indicator never reports a nearest point.
        /// </summary>
        public override bool CalcNearestPoint(Point2D testpoint,int nmode, NearestPointData nearestpoint)
        {
            return(false);
        }

        /// <summary>
        /// Always false, so clicks never hit the indicator.
        /// </summary>
        public override bool CheckIntersection(Point2D testpoint,NearestPointData np)
        {
            bool ctest=false;

            return (ctest);
        }
        public double InnerValueArcNormalized
        {
            get { return innerValueArcNormalized; }
            set { innerValueArcNormalized = value; }
        }

        public double OuterValueArcNormalized
        {
            get { return outerValueArcNormalized; }
            set { outerValueArcNormalized = value; }
        }

        public double SegmentWidth
        {
            get { return segmentWidth; }
            set { segmentWidth = value; }
        }

        public double SegmentSpacing
        {
            get { return segmentSpacing; }
            set { segmentSpacing = value; }
        }

        /// <summary>
        /// Passed as-is to GetNumSegments in DrawArcWedges; it has no effect on the band style.
        /// </summary>
        public int SegmentValueRoundMode
        {
            get { return segmentValueRoundMode; }
            set { segmentValueRoundMode = value; }
        }

        /// <summary>
        /// In wedge mode, values other than 0, 1 and 2 leave the outer edge out.
        /// </summary>
        public int OuterArcCapStyle
        {
            get { return outerArcCapStyle; }
            set { outerArcCapStyle = value; }
        }

        public int InnerArcCapStyle
        {
            get { return innerArcCapStyle; }
            set { innerArcCapStyle = value; }
        }
    }
}
