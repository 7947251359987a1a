/*
 * Draws a circular meter axis: an arc of the meter frame, tick marks spaced along it by scale
 * value, and, when enabled, coloured alarm bands taken from the indicator's process variable. The
 * frame is an RTMeterCoordinates object held as the chart object scale; it maps scale values to
 * angles and converts device coordinates to user coordinates. Draw runs the sequence: error check,
 * PrePlot, CalcAxisTicks filling the tick list through MakeTickMark, alarm bands, the arc, then
 * DrawMeterAxisTicks stroking minor and major ticks at their own widths. The geometry is collected
 * in the shared ThePath, which each step strokes and resets.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;
using System.Collections;
using System.Drawing.Drawing2D;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
    public class RTMeterAxis : LinearAxis
    {
        bool showAlarms = true;
        RTMeterIndicator meterIndicator;
        internal RTMeterAxisLabels meterAxisLabels;
        double minorTickLineWidth = 1.0;
        double majorTickLineWidth = 3.0;
        /// <summary>
        /// Passed as the inner and outer radius arguments of DrawArcDegrees for each alarm band,
        /// 0.9 to 1.0 by default.
        /// </summary>
        double innerAlarmArcNormalized = 0.9;
        double outerAlarmArcNormalized = 1.0;

	    public RTMeterAxis()
	    {
            InitDefaults();
	    }
	    
        /// <summary>
        /// Substitutes the meter error code when no earlier error was passed and no indicator is
        /// attached, then leaves the decision to the base check; Draw stops on any nonzero result
        /// and otherwise reads the indicator right after.
        /// </summary>
        public override int ErrorCheck(int nerror)
        {
            int errorfound = 0;

            if ((nerror == 0) && (meterIndicator == null))
                nerror = ChartSupport.E2040METERGRAPHMETERINAPPROPRIATE;
                    
            errorfound = base.ErrorCheck(nerror);

            return errorfound;
        }

        /// <summary>
        /// The indicator reference is shared with the source rather than duplicated, and the labels
        /// object is not copied.
        /// </summary>
        public void Copy(RTMeterAxis source)
        {
            if (source != null)
            {
                base.Copy(source);
                 showAlarms = source.showAlarms;
                meterIndicator = source.meterIndicator;
                minorTickLineWidth = source.minorTickLineWidth;
                majorTickLineWidth = source.majorTickLineWidth;
                innerAlarmArcNormalized = source.innerAlarmArcNormalized;
                outerAlarmArcNormalized = source.outerAlarmArcNormalized;
            }
        }
        
        public override object Clone()
        {
            RTMeterAxis newobj = new RTMeterAxis();
            newobj.Copy(this);
            return newobj;
        }

        public RTMeterAxisLabels MeterAxisLabels
        {
            get
            {
                return meterAxisLabels;
            }

            set
            {
                meterAxisLabels = value;
            }
        }

        public RTMeterIndicator MeterIndicator
        {
            get
            {
                return meterIndicator;
            }

            // A null assignment is ignored, so once set the indicator can be replaced but not
            // cleared.
            set
            {
                if (value != null)
                    meterIndicator = value;
            }
        }

        public double MinorTickLineWidth
        {
            get
            {
                return minorTickLineWidth;
            }
            set
            {
                minorTickLineWidth = value;
            }
        }


        public double MajorTickLineWidth
        {
            get
            {
                return majorTickLineWidth;
            }
            set
            {
                majorTickLineWidth = value;
            }
        }


        public double InnerAlarmArcNormalized
        {
            get
            {
                return innerAlarmArcNormalized;
            }

            set
            {
                innerAlarmArcNormalized = value;
            }
        }

        public double OuterAlarmArcNormalized
        {
            get
            {
                return outerAlarmArcNormalized;
            }

            set
            {
                outerAlarmArcNormalized = value;
            }
        }

        public bool ShowAlarms
        {
            get
            {
                return showAlarms;
            }

            set
            {
                showAlarms = value;
            }
        }

        /// <summary>
        /// The getter casts the chart object scale, so it throws InvalidCastException when the
        /// scale is another coordinate type.
        /// </summary>
        public RTMeterCoordinates MeterFrame
        {
            get
            {
                RTMeterCoordinates theframe = (RTMeterCoordinates)GetChartObjScale();
                return theframe;
            }

            set
            {
                SetChartObjScale(value);
            }
        }



        /// <summary>
        /// LinearAutoScale chooses the limits, tick origin, spacing and minor ticks per major from
        /// the frame's start and end scale values.
        /// </summary>
        public override void CalcAutoAxis()
        {
            RTMeterCoordinates theframe = (RTMeterCoordinates)GetChartObjScale();
            LinearAutoScale lauto = new LinearAutoScale(theframe.StartArcScale, theframe.EndArcScale, 0, 0);
            SetAxisLimits(lauto.GetFinalMin(), lauto.GetFinalMax());
            SetAxisTicks(lauto.GetLabelsOrigin(), lauto.GetTickInterval(), lauto.GetAxisMinorTicksPerMajor());
        }

        void InitDefaults()
        {
            ChartObjType = ChartSupport.RTGRAPH_METERAXIS;
        }

        public RTMeterAxis(RTMeterCoordinates frame)
        {
            InitDefaults();
            SetChartObjScale(frame);
        }

        public RTMeterAxis(RTMeterCoordinates frame, RTMeterIndicator graphplot)
        {
            InitDefaults();
            meterIndicator = graphplot;
            SetChartObjScale(frame);
            CalcAutoAxis();
        }


        /// <summary>
        /// Auto scaling runs first, then its spacing is replaced and the tick origin is pinned to
        /// 0.
        /// </summary>
        public RTMeterAxis(RTMeterCoordinates frame, RTMeterIndicator graphplot, double tickspace, int tickspermajor)
        {
            InitDefaults();
            meterIndicator = graphplot;
            SetChartObjScale(frame);
            CalcAutoAxis();
            SetAxisTicks(0.0, tickspace, tickspermajor);

        }

        public RTMeterAxis(RTMeterCoordinates frame, RTMeterIndicator graphplot, double tickspace, int tickspermajor, double minorticklength, double majorticklength, int tickdir)
        {
            InitDefaults();
            meterIndicator = graphplot;
            SetChartObjScale(frame);
            CalcAutoAxis();
            SetAxisTicks(0.0, tickspace, tickspermajor, minorticklength, majorticklength, tickdir);
        }

        public void SetAxisTicks(double tickspace, int tickspermajor)
        {
            SetAxisTicks(0.0, tickspace, tickspermajor);
        }


        public void SetAxisTicks(double tickspace, int tickspermajor, double minorticklength, double majorticklength, int tickdir)
        {
            SetAxisTicks(0.0, tickspace, tickspermajor, minorticklength, majorticklength, tickdir);
        }

        /// <summary>
        /// Builds the square enclosing the arc radius in device units, with y divided by the aspect
        /// ratio so the arc stays round on a non-square plot, and converts its corners to user
        /// coordinates. pt1 starts as the lower-left corner and pt2 as the upper-right, so pt2
        /// supplies the top edge and the height is pt1.Y minus pt2.Y.
        /// </summary>
        void DrawMeterArc(GraphicsPath path)
        {
            Point2D pt1 = new Point2D();
            Point2D pt2 = new Point2D();
            Arc2D arc = new Arc2D();
            Rectangle2D arcrect = new Rectangle2D();

            double aspectratio = ((WorkingCoordinates)ChartObjScale).GetGraphAspectRatio();
            double width, height, arcextent;

            RTMeterCoordinates frame = (RTMeterCoordinates)GetChartObjScale();

            pt1.SetLocation(-frame.ArcRadius, -frame.ArcRadius / aspectratio);
            pt2.SetLocation(frame.ArcRadius, frame.ArcRadius / aspectratio);
            ChartObjScale.ConvertCoord(pt1, ChartSupport.COORD_DEVICE, pt1, ChartSupport.COORD_USER);
            ChartObjScale.ConvertCoord(pt2, ChartSupport.COORD_DEVICE, pt2, ChartSupport.COORD_USER);
            width = pt2.GetX() - pt1.GetX();
            height = pt1.GetY() - pt2.GetY();
            arcrect.SetFrame(pt1.GetX(), pt2.GetY(), width, height);

            if (frame.ArcDirectionPositive)
                    arcextent = frame.ArcExtent;
            else
                    arcextent = -frame.ArcExtent;

            arc.SetArc(arcrect, frame.StartArcAngle, arcextent, Arc2D.OPEN);
            // GraphicsPath angles run clockwise, so both the start angle and the extent are
            // negated.
            path.AddArc((float)arc.GetX(), (float)arc.GetY(), (float)arc.GetWidth(), (float)arc.GetHeight(), (float)-arc.StartAngle, (float)(-arc.ExtentAngle));
        }

        /// <summary>
        /// Adds one tick from a point on the arc radius to a point on the major or minor tick
        /// radius, both with y divided by the aspect ratio. The count decides the type: with 5
        /// minor ticks per major, counts 0, 5 and 10 are major and the rest minor.
        /// </summary>
        void MakeTickMark(double degrees, double currentscalevalue, double radius, double radiusmajor, double radiusminor, double aspectratio, int count)
        {
            Point2D pt1 = new Point2D();
            Point2D pt2 = new Point2D();
            double x, y, xx, yy;
             double theta = 0.0;
            
            int tickadjust = ChartSupport.MINORTICK;

            theta = ChartSupport.ToRadians(degrees);

            x = radius * Math.Cos(theta);
            y = radius * Math.Sin(theta) / aspectratio;

            if ((count % AxisMinorTicksPerMajor) == 0)
            {
                xx = radiusmajor * Math.Cos(theta);
                yy = radiusmajor * Math.Sin(theta) / aspectratio;
                tickadjust = ChartSupport.MAJORTICK;
            }
            else
            {
                xx = radiusminor * Math.Cos(theta);
                yy = radiusminor * Math.Sin(theta) / aspectratio;
                tickadjust = ChartSupport.MINORTICK;
            }
     
            pt1.SetLocation(x,y);
            pt2.SetLocation(xx, yy);
            ChartObjScale.ConvertCoord(pt1, ChartSupport.COORD_DEVICE, pt1, ChartSupport.COORD_USER);
            ChartObjScale.ConvertCoord(pt2, ChartSupport.COORD_DEVICE, pt2, ChartSupport.COORD_USER);

            pt1.SetLocation(pt1.GetX(), pt1.GetY());
            pt2.SetLocation(pt2.GetX(), pt2.GetY());
             AddAxisTick(pt1, pt2, currentscalevalue, tickadjust);
        }

        void CalcAxisTicks()
        {
            double radiusmajor, radiusminor, radius, theta;
            double aspectratio = ((WorkingCoordinates)ChartObjScale).GetGraphAspectRatio();
            double ticklength, ticklengthminor;
            double arcextent;
            double currentscalevalue;

            RTMeterCoordinates frame = (RTMeterCoordinates)GetChartObjScale();

            // The sign is the reverse of DrawMeterArc's because the angle formulas below subtract
            // the scale fraction times the extent, which comes back to adding the frame's signed
            // extent.
            arcextent = frame.ArcExtent;
            if (frame.ArcDirectionPositive)
                    arcextent = -frame.ArcExtent;
                else
                    arcextent = frame.ArcExtent;

             ResetAxisTicks();
            // Tick lengths are in user units and grow or shrink with ResizeMultiplier.
            ticklength = GetAxisMajorTickLength() * ResizeMultiplier;
            ticklengthminor = GetAxisMinorTickLength() * ResizeMultiplier;

            radius = frame.ArcRadius;
            // Offsets the radius in user units: INSIDE and any unlisted direction add the tick
            // length, OUTSIDE subtracts it; both radii are then converted back to device units for
            // MakeTickMark.
            double r1 = ((PolarCoordinates)ChartObjScale).ConvertRadius(ChartSupport.COORD_DEVICE, radius, ChartSupport.COORD_USER);
            if (AxisTickDir == ChartSupport.INSIDE)
            {
                radiusminor = r1 + ticklengthminor;
                radiusmajor = r1 + ticklength;
            }
            else
            {
                if (AxisTickDir == ChartSupport.OUTSIDE)
                {
                    radiusminor = r1 - ticklengthminor;
                    radiusmajor = r1 - ticklength;
                }
                else
                {
                    radiusminor = r1 + ticklengthminor;
                    radiusmajor = r1 + ticklength;
                }
            }

            radiusminor = ((PolarCoordinates)ChartObjScale).ConvertRadius(ChartSupport.COORD_USER, radiusminor, ChartSupport.COORD_DEVICE);
            radiusmajor = ((PolarCoordinates)ChartObjScale).ConvertRadius(ChartSupport.COORD_USER, radiusmajor, ChartSupport.COORD_DEVICE);
            double valuerange = frame.endArcScale - frame.StartArcScale;
            // Degrees per tick step. For a scale of 0 to 100, ticks every 10 and a 270-degree
            // positive-direction arc, arcextent is -270, so each step adds 27 degrees and the
            // value 50 lands 135 degrees past StartArcAngle.
            double anglespacing = -(AxisTickSpace / valuerange) * arcextent;
            currentscalevalue = AxisTickOrigin;
            theta = frame.StartArcAngle - ((currentscalevalue - frame.StartArcScale) / (valuerange)) * (arcextent);

            int i;
            i = 0;

            // The first pass walks upward from the origin. Index 0 falls on the origin, so the
            // origin tick is always major. An origin below the scale start, such as the 0 the
            // spacing constructors set on a scale of 20 to 100, is walked up to the scale, with
            // ticks made only inside it.
            while (currentscalevalue <= frame.endArcScale)
            {
                if (currentscalevalue >= frame.StartArcScale)
                    MakeTickMark(theta, currentscalevalue, radius, radiusmajor, radiusminor, aspectratio, i);
                currentscalevalue += AxisTickSpace;
                theta += anglespacing;
                i++;
            }

            // The second pass walks down from one step below the origin, with the count starting
            // at 1 so the major pattern continues backward: with origin 50, spacing 5 and 5 minor
            // ticks per major, 45 is minor and 25 is major.
            currentscalevalue = AxisTickOrigin - AxisTickSpace;
            theta = frame.StartArcAngle - ((currentscalevalue - frame.StartArcScale) / (valuerange)) * (arcextent);

            i = 1;
            while (currentscalevalue >= frame.StartArcScale)
            {
                if (currentscalevalue <= frame.endArcScale)
                    MakeTickMark(theta, currentscalevalue, radius, radiusmajor, radiusminor, aspectratio, i);
                currentscalevalue -= AxisTickSpace;
                theta -= anglespacing;
                i++;
            }
        }

        /// <summary>
        /// Fills one band per alarm in the colour of its symbol, between the inner and outer alarm
        /// radii. The neighbour lookups read the previous and next limits, so they rely on the list
        /// being ordered by limit value, which Draw arranges by sorting before the call.
        /// </summary>
        void AutoInitRTMeterAlarmArcs(Graphics g2, ArrayList alarmvector)
        {
            RTAlarm ralarm;

            double startangle = 0.0;
            double endangle = 0.0;
            RTMeterCoordinates frame = (RTMeterCoordinates)GetChartObjScale();

            for (int i = 0; i < alarmvector.Count; i++)
            {
                ralarm = (RTAlarm)alarmvector[i];
                if (ralarm != null)
                {
                    double rtvalue = ralarm.AlarmLimitValue;


                    ChartAttribute ca = new ChartAttribute();
                    ca.SetColor(ralarm.AlarmSymbolColor);
                    ca.SetFillFlag(true);
                    ca.SetFillColor(ralarm.AlarmSymbolColor);
                    if (ralarm.AlarmType == RTAlarm.LOWALARM)
                    {
                        // A low alarm band starts where the previous iteration's band ended, or
                        // at the scale start for the first entry, and runs up to this alarm's
                        // limit.
                        if (i == 0)
                            startangle = frame.ValueToDegrees(frame.StartArcScale);
                        else
                            startangle = endangle;

                        endangle = frame.ValueToDegrees(rtvalue);
                    }

                    // A high alarm band runs from its own limit up to the next alarm's limit, or to
                    // the scale end for the last entry.
                    if (ralarm.AlarmType == RTAlarm.HIGHALARM)
                    {
                        startangle = frame.ValueToDegrees(rtvalue);
                        if (i == (alarmvector.Count - 1))
                            endangle = frame.ValueToDegrees(frame.endArcScale);
                        else
                            endangle = frame.ValueToDegrees(((RTAlarm)alarmvector[i + 1]).AlarmLimitValue);
                    }
                    if (ralarm.AlarmType == RTAlarm.MIDALARM)
                    {
                        if (i == 0)
                            startangle = frame.ValueToDegrees(frame.StartArcScale);
                        else
                            startangle = frame.ValueToDegrees(((RTAlarm)alarmvector[i - 1]).AlarmLimitValue);

                        if (i == (alarmvector.Count - 1))
                            endangle = frame.ValueToDegrees(frame.endArcScale);
                        else
                            endangle = frame.ValueToDegrees(((RTAlarm)alarmvector[i + 1]).AlarmLimitValue);
                    }

                     

                    frame.SetCurrentAttributes(ca);

                    
                    frame.DrawArcDegrees(g2, ThePath, startangle, endangle, InnerAlarmArcNormalized, OuterAlarmArcNormalized);
                    // ThePath is cleared after each band so each DrawArcDegrees call starts from
                    // an empty path.
                    ThePath.Reset();
                }
            }
        }

        /// <summary>
        /// Strokes the same tick list in two passes, minors first at minorTickLineWidth and then
        /// majors at majorTickLineWidth. The widths are set on a clone of the axis attributes, so
        /// ChartObjAttributes keeps its own width. Draw passes ThePath as path, so the lines added
        /// to path are the ones stroked from ThePath; the path is reset after each pass even when
        /// the axis is disabled.
        /// </summary>
        void DrawMeterAxisTicks(Graphics g2, GraphicsPath path)
        {
            Point2D pt1, pt2;
            TickMark onetick;
            int count;
            ChartAttribute ca;
            ca = (ChartAttribute)ChartObjAttributes.Clone();
            RTMeterCoordinates frame = (RTMeterCoordinates)GetChartObjScale();

            ca.SetLineWidth(minorTickLineWidth);
            frame.SetCurrentAttributes(ca);

            count = AxisTicksArrayList.Count;
            for (int i = 0; i < count; i++)
            {
                onetick = (TickMark)AxisTicksArrayList[i];
                if (onetick.GetTickType() == ChartSupport.MINORTICK)
                {
                    pt1 = onetick.GetTickStart();
                    pt2 = onetick.GetTickStop();
                    frame.PLineAbs(path, pt1.GetX(), pt1.GetY(), pt2.GetX(), pt2.GetY());
                }
            }
            if (GetChartObjEnable() == Chart2DEnums.ON)
                frame.DrawPath(g2, ca.GetCurrentPen(), ThePath);
            ThePath.Reset();

             ca.SetLineWidth(majorTickLineWidth);
            frame.SetCurrentAttributes(ca);
            for (int i = 0; i < count; i++)
            {
                onetick = (TickMark)AxisTicksArrayList[i];
                if (onetick.GetTickType() == ChartSupport.MAJORTICK)
                {
                    pt1 = onetick.GetTickStart();
                    pt2 = onetick.GetTickStop();
                    frame.PLineAbs(path, pt1.GetX(), pt1.GetY(), pt2.GetX(), pt2.GetY());
                }
            }

            if (GetChartObjEnable() == Chart2DEnums.ON)
                frame.DrawPath(g2, ca.GetCurrentPen(), ThePath);
            ThePath.Reset();
        }
        public override void Draw(Graphics g2)
        {

            // Nothing is computed or drawn once a configuration error is reported.
            if (ErrorCheck(ChartSupport.E_00) != 0)
                return;

            RTProcessVar rtvar = meterIndicator.GetRTProcessVar();
            PrePlot(g2);
            CalcAxisTicks();


            ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
            if (rtvar != null)
            {
                // Alarm bands are drawn before the arc and ticks, so those are painted over the
                // bands.
                if (showAlarms)
                {
                    // Sorting by value gives AutoInitRTMeterAlarmArcs the ordered neighbours it
                    // reads.
                    rtvar.SortAlarmObjectsByValue();
                    AutoInitRTMeterAlarmArcs(g2, rtvar.AlarmList);
                }
            }
            ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
            DrawMeterArc(ThePath);
            // The bounding box is taken from the arc path alone, before any ticks are added.
            BoundingBox.Reset();
            BoundingBox.AddPath(ThePath, false);
            if (GetChartObjEnable() == Chart2DEnums.ON)
            {
                ChartObjScale.DrawPath(g2, ChartObjAttributes.GetCurrentPen(), ThePath);
                ThePath.Reset();
                ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
                DrawMeterAxisTicks(g2, ThePath);
            }
        
            ThePath=null;
        }
        
        /// <summary>
        /// Returns new labels bound to this axis on each call; the result is not stored in
        /// MeterAxisLabels.
        /// </summary>
        public RTMeterAxisLabels GetCompatibleAxisLabels()
        {
            RTMeterAxisLabels alab;
            alab = new RTMeterAxisLabels(this);

            return alab;
        }
    }    

}
