using System;
using System.Windows.Forms;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
    /// <summary> RTMeterCoordinates - This class supports the definition and transformation of a 
    /// non-standard polar (Quad1) Cartesian coordinate system that *IS* compatible with
    /// existing Java libraries for displays and plots. <p>
    /// Physical(logical) coordinate systems are referenced to the drawing surface by specifying (x,y) coordinates matched 
    /// to the drawing device (window, frame, off-screen image, printer).  Coordinate transformations between
    /// the display surface and the physical coordinate system are always at the command of the programmer; there are 
    /// no preferred physical coordinate systems or defaults.  All display operations are invoked in
    /// physical coordinates. The transformation between physical coordinates and device (screen) 
    /// coordinates may be specified. RTMeterCoordinates allow for a physical coordinate system that is described by
    /// the parameterized Cartesian coordinates, like ellipses. 
    /// </summary>

    [Serializable()]
    public class RTMeterCoordinates : PolarCoordinates
    {
        /// <summary>
        /// Chooses whether ValueToDegrees adds or subtracts the scaled extent from the start angle.
        /// </summary>
        internal bool arcDirectionPositive;               // what direction is the scale labeled
        internal double startArcScale, arcCenterX, arcCenterY;

        public override int ErrorCheck(int nerror)
        {
            int errcode = 0;

            errcode = base.ErrorCheck(nerror);
            return (errcode);
        }

        private void InitDefaults()
        {
            // UseDeviceARC is set here; the other constructors and Clone all rely on it.
            ChartObjType = 5221;
            UseDeviceARC = true;
        }



        public void Copy(RTMeterCoordinates source)
        {
            if (source != null)
            {
                ((PolarCoordinates)this).Copy((PolarCoordinates)source);

                startArcAngle = source.startArcAngle;
                arcExtent = source.arcExtent;
                arcDirectionPositive = source.arcDirectionPositive;
                startArcScale = source.startArcScale;
                endArcScale = source.endArcScale;
                arcRadius = source.arcRadius;
                arcCenterX = source.arcCenterX;
                arcCenterY = source.arcCenterY;

            }
        }

        public override object Clone()
        {
            RTMeterCoordinates newobj = new RTMeterCoordinates();
            newobj.Copy(this);
            return newobj;
        }
        /// <summary>
        /// Default meter: starts at 180 degrees and spans 180 degrees (a half circle), scale 0 to
        /// 10, radius 0.66. The scale start comes from the field default of 0.
        /// </summary>
        internal double startArcAngle = 180.0;
        internal double arcExtent = 180.0;
        internal double endArcScale = 10.0;
        internal double arcRadius = 0.66;

        /// <summary> Default RTMeteriC Coordinate Constructor</summary>
        public RTMeterCoordinates()
            : base()
        {
            InitDefaults();
        }

        /// <summary>constructor: RTMeterCoordinates(double startarcangle, double arcextent, double startarcscale, double endarcscale, bool arcdirection)
        /// <ul>
        /// <li><b>startarcangle</b> Starting angle of the arc (start of the physical coordinate axis).</li>
        /// <li><b>arcextent</b> Extent of the arc (angular length of the axis).</li>
        /// <li><b>startarcscale</b> starting label of the axis (value at the start of the physical coordinate axis).</li>
        /// <li><b>endarcscale</b> ending label of the axis (value at the end of the physical coordinate axis).</li>
        /// <li><b>arcdirection</b> true is arc direction is in the positive mathematical direction, else false.</li>
        /// <li><b>arcradius</b> radius of the arc. For  normalized arc coordinates -1,-1,1,1, a value of 1.0 will make the axis tic marker
        ///    and tick labels clipped.  It is recommended that 0.66 be used, since this will result in the axis occupying an area with a major
        ///    diameter of 0.66*2.0 or 1.32.</li>
        /// </ul>
        /// </summary>	
        public RTMeterCoordinates(double startarcangle, double arcextent, double startarcscale, double endarcscale, bool arcdirection, double arcradius)
            : base()
        {
            InitDefaults();
            ((PhysicalCoordinates)this).SetCoordinateBounds(-1.0, -1.0, 1.0, 1.0);
            startArcAngle = startarcangle;
            arcExtent = arcextent;
            arcDirectionPositive = arcdirection;
            startArcScale = startarcscale;
            endArcScale = endarcscale;
            arcRadius = arcradius;
        }

        ///<summary>constructor: RTMeterCoordinates(double startarcangle, double arcextent, double startarcscale, double endarcscale, bool arcdirection, double arcradius, double x, double y)
        /// <ul>
        /// <li><b>startarcangle</b> Starting angle of the arc (start of the physical coordinate axis).</li>
        /// <li><b>arcextent</b> Extent of the arc (angular length of the axis).</li>
        /// <li><b>startarcscale</b> starting label of the axis (value at the start of the physical coordinate axis).</li>
        /// <li><b>endarcscale</b> ending label of the axis (value at the end of the physical coordinate axis).</li>
        /// <li><b>arcdirection</b> true is arc direction is in the positive mathematical direction, else false.</li>
        /// <li><b>x</b> Offset (x) of the origin of the arc coordinate from the center of the normalized coordinate system.</li>
        /// <li><b>y</b> Offset (y) of the origin of the arc coordinate from the center of the normalized coordinate system.</li>
        /// <li><b>arcradius</b> radius of the arc. For  normalized arc coordinates -1,-1,1,1, a value of 1.0 will make the axis tic marker
        ///    and tick labels clipped.  It is recommended that 0.66 be used, since this will result in the axis occupying an area with a major
        ///    diameter of 0.66*2.0 or 1.32.</li>
        /// </ul>
        ///</summary>	
        public RTMeterCoordinates(double startarcangle, double arcextent, double startarcscale, double endarcscale, bool arcdirection, double x, double y, double arcradius)
            : base()
        {
            InitDefaults();
            arcCenterX = x;
            arcCenterY = y;
            ((PhysicalCoordinates)this).SetCoordinateBounds(-1.0 - x, -1.0 - y, 1.0 - x, 1.0 - y);
            startArcAngle = startarcangle;
            arcExtent = arcextent;
            arcDirectionPositive = arcdirection;
            startArcScale = startarcscale;
            endArcScale = endarcscale;
            arcRadius = arcradius;
        }

        ///<summary>InitMeterCoordinates(double startarcangle, double arcextent, double startarcscale, double endarcscale, bool arcdirection, double x, double y, double arcradius) - initializes an RTMeterCoordinates with the specified parameters.
        /// <ul>
        /// <li><b>startarcangle</b> Starting angle of the arc (start of the physical coordinate axis).</li>
        /// <li><b>arcextent</b> Extent of the arc (angular length of the axis).</li>
        /// <li><b>startarcscale</b> starting label of the axis (value at the start of the physical coordinate axis).</li>
        /// <li><b>endarcscale</b> ending label of the axis (value at the end of the physical coordinate axis).</li>
        /// <li><b>arcdirection</b> true is arc direction is in the positive mathematical direction, else false.</li>
        /// <li><b>x</b> Offset (x) of the origin of the arc coordinate from the center of the normalized coordinate system.</li>
        /// <li><b>y</b> Offset (y) of the origin of the arc coordinate from the center of the normalized coordinate system.</li>
        /// <li><b>arcradius</b> radius of the arc. For  normalized arc coordinates -1,-1,1,1, a value of 1.0 will make the axis tic marker
        ///    and tick labels clipped.  It is recommended that 0.66 be used, since this will result in the axis occupying an area with a major
        ///    diameter of 0.66*2.0 or 1.32.</li>
        /// </ul>
        ///</summary>		
        public void InitMeterCoordinates(double startarcangle, double arcextent, double startarcscale, double endarcscale, bool arcdirection, double x, double y, double arcradius)
        {
            // Sets the same state as the offset constructor, but without calling InitDefaults. It
            // can re-initialise an existing object.
            arcCenterX = x;
            arcCenterY = y;
            ((PhysicalCoordinates)this).SetCoordinateBounds(-1.0 - x, -1.0 - y, 1.0 - x, 1.0 - y);
            startArcAngle = startarcangle;
            arcExtent = arcextent;
            arcDirectionPositive = arcdirection;
            startArcScale = startarcscale;
            endArcScale = endarcscale;
            arcRadius = arcradius;
        }

        /// <summary>ValueToDegreesW - Converts a data value to the angle (degrees) on the meter axis, without dealing with angular offsets.
        /// <ul>
        /// <li><b>value</b> data value to convert to an angle.</li>
        /// </ul>
        /// </summary>
        public double ValueToDegreesW(double value)
        {
            // Returns only the angular span, with no start angle and no scale offset. It suits
            // widths rather than positions. For example, with scale 0..10 and an extent of 180, a
            // value of 2 gives 36 degrees. Both branches give the same result, so the direction
            // flag has no effect here.
            double deg;

            // If the start and end scale are equal, the division gives infinity or NaN.
            double scale = endArcScale - startArcScale;

            double delta = (value) / scale;

            if (arcDirectionPositive == true)
                deg = delta * arcExtent;
            else
                deg = delta * arcExtent;

            return (deg);
        }

        /// <summary>ValueToDegrees - Converts a data value to the angle (degrees) on the meter axis, accounting for angular offsets.
        /// <ul>
        /// <li><b>value</b> data value to convert to an angle.</li>
        /// </ul>
        /// </summary>
        public double ValueToDegrees(double value)
        {
            double deg;

            double scale = endArcScale - startArcScale;

            // delta is the fraction of the way along the scale; values outside the scale give
            // fractions below 0 or above 1. For example, with start 180, extent 180, scale 0..10
            // and the positive direction, a value of 5 gives 180 + 0.5*180 = 270 degrees. In the
            // negative direction it gives 90 degrees.
            double delta = (value - startArcScale) / scale;

            if (arcDirectionPositive == true)
                deg = startArcAngle + delta * arcExtent;
            else
                deg = startArcAngle - delta * arcExtent;

            return (deg);
        }

        /// <summary>DrawArcDegrees - Draws an arc axis in device coordinates with the specified starting and ending angles,
        ///    scale in degrees, and with the specified tick mark and label boundaries
        /// <ul>
        /// <li><b>g</b> graphics context.</li>
        /// <li><b>startdegrees</b> start angle in degrees.</li>
        /// <li><b>enddegrees</b> end angle in degrees.</li>
        /// <li><b>innerpercent</b> inner radius is multiplied by ConvertRadius(DEVICE, ARC radius)</li>
        /// <li><b>outerpercent</b> outer radius is multiplied by ConvertRadius(DEVICE, ARC radius)</li>
        /// </ul>
        /// </summary>
        public void DrawArcDegrees(System.Drawing.Graphics g2, System.Drawing.Drawing2D.GraphicsPath path, double startdegrees, double enddegrees, double innerpercent, double outerpercent)
        {
            // The radius is converted from user units to device pixels. The inner and outer
            // percentages scale it to form a ring.
            double radius0 = ConvertRadius((int)ChartConstants.DEVICE, arcRadius, (int)ChartConstants.USER);
            double innerradius = radius0 * innerpercent;
            double outerradius = radius0 * outerpercent;

            Point2D origin = new Point2D();
            double aspectratio = GetGraphAspectRatio();
            double thisinnerradius = innerradius;
            double thisouterradius = outerradius;

            // The device position of the user origin (0,0) is the arc centre.
            ConvertCoord(origin, (int)ChartConstants.DEVICE, new Point2D(), (int)ChartConstants.USER);

            // Calculate the bounding rectangle.
            Rectangle2D outerrect = new Rectangle2D();
            Rectangle2D innerrect = new Rectangle2D();

            outerrect.SetRect(origin.GetX() - outerradius, origin.GetY() - thisouterradius, 2.0 * outerradius, 2.0 * thisouterradius);
            innerrect.SetRect(origin.GetX() - innerradius, origin.GetY() - thisinnerradius, 2.0 * innerradius, 2.0 * thisinnerradius);

            // Draw the arc.
            double extent = enddegrees - startdegrees; // drawing the rectangular segment clockwise		
            Arc2D outerarc = new Arc2D(outerrect, startdegrees, extent, 0);
            Arc2D innerarc = new Arc2D(innerrect, enddegrees, -extent, 0);

            // Angles are negated because this code measures them counter-clockwise, while the GDI+
            // AddArc measures them clockwise on a Y-down device.
            path.AddArc((float)outerarc.GetX(), (float)outerarc.GetY(), (float)outerarc.GetWidth(), (float)outerarc.GetHeight(), (float)-outerarc.StartAngle, (float)-outerarc.ExtentAngle);
            path.AddArc((float)innerarc.GetX(), (float)innerarc.GetY(), (float)innerarc.GetWidth(), (float)innerarc.GetHeight(), (float)-innerarc.StartAngle, -(float)innerarc.ExtentAngle);
            path.CloseFigure();
            DrawFillPath(g2, path);
            // The shared path is cleared after filling, so the next figure does not include this
            // one.
            path.Reset();
            return;

        }

        public RTMeterAxis GetCompatibleAxis(RTMeterIndicator meter)
        {
            // Returns a new axis bound to this coordinate system and the given meter each time it
            // is called.
            RTMeterAxis meterAxis = new RTMeterAxis(this, meter);
            return meterAxis;

        }

        public double StartArcAngle
        {
            get
            {
                return startArcAngle;
            }
            set
            {
                startArcAngle = value;
            }
        }

        public double ArcExtent
        {
            get
            {
                return arcExtent;
            }
            set
            {
                arcExtent = value;
            }
        }

        public bool ArcDirectionPositive
        {
            get
            {
                return arcDirectionPositive;
            }
            set
            {
                arcDirectionPositive = value;
            }
        }

        public double StartArcScale
        {
            get
            {
                return startArcScale;
            }
            set
            {
                startArcScale = value;
            }
        }

        public double EndArcScale
        {
            get
            {
                return endArcScale;
            }
            set
            {
                endArcScale = value;
            }
        }

        public double ArcRadius
        {
            get
            {
                return arcRadius;
            }
            set
            {
                arcRadius = value;
            }
        }

        public double ArcCenterX
        {
            get
            {
                return arcCenterX;
            }
            set
            {
                arcCenterX = value;
            }
        }

        public double ArcCenterY
        {
            get
            {
                return arcCenterY;
            }
            set
            {
                arcCenterY = value;
            }
        }
             
    }
}
