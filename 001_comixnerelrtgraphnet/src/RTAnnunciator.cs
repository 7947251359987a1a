using System;
using com.ixnerel.chart2dnet;
namespace com.ixnerel.rtgraphnet
{
    /// <summary>
    /// Class RTAnnunciator Creates an Annunciator display.
    /// </summary>	
    [Serializable()]
    public class RTAnnunciator : RTSingleValueIndicator
    {
        /// <summary>
        /// Only adds its own check when no earlier error was passed in. A missing annunciator
        /// rectangle gives error 2010, and the base class then checks the rest. A nonzero nerror
        /// passed in is forwarded unchanged.
        /// </summary>
        public override int ErrorCheck(int nerror)
        {
            int errcode = 0;
            if (nerror == 0)
                if (annunciatorRect == null) nerror = 2010;
            errcode = base.ErrorCheck(nerror);
            return (errcode);
        }

        private void InitDefaults()
        {
            // Fixed type code for this chart object. Clipping is turned on so the fill and frame
            // stay inside the plot area.
            ChartObjType = 5360;
            ChartObjClipping = 1;
        }

        /// <summary>
        /// Starts as the unit rectangle, so an annunciator built without a position still has
        /// usable bounds. The setter below refuses null, but the error check and the draw path
        /// still guard against it.
        /// </summary>
        private Rectangle2D annunciatorRect = new Rectangle2D(0.0, 0.0, 1.0, 1.0);	// bounds of the annunciator display
        internal bool frame3DEnable = true;

        public RTAnnunciator() : base()
        {
            InitDefaults();
        }

        /// <summary>
        /// Deep-copies the rectangle so the two objects never share one. A null source leaves this
        /// object unchanged.
        /// </summary>
        public void Copy(RTAnnunciator source)
        {
            if (source != null)
            {
                base.Copy(source);
                annunciatorRect = (Rectangle2D)source.annunciatorRect.Clone();
            }
        }

        public override object Clone()
        {
            RTAnnunciator newobj = new RTAnnunciator();
            newobj.Copy(this);
            return newobj;
        }

        /// <summary>
        /// constructor: RTAnnunciator(PhysicalCoordinates transform) - constructs 
        /// an RTAnnunciator with the specified parameters.
        /// <ul>
        /// <li><b>transform</b> Transform of the physical coordinate system.</li>
        /// </ul>
        /// </summary>	
        public RTAnnunciator(PhysicalCoordinates transform) : base()
        {
            InitDefaults();
            this.SetChartObjScale(transform);
        }

        /// <summary>
        /// constructor: RTAnnunciator(PhysicalCoordinates transform, RTProcessVar datasource, Rectangle2D annunpos, ChartAttribute attrib) - constructs 
        /// an RTAnnunciator with the specified parameters.
        /// <ul>
        /// <li><b>transform</b> Transform of the physical coordinate system.</li>
        /// <li><b>datasource</b> Process data source for displaying annunciator color, and alarm strings.</li>
        /// <li><b>annunpos</b> Expressed in User Coordinates. Bounding rectangle of the annunciator. Fill color is the healthy state.</li>
        /// <li><b>attrib</b> Color and line style attribute used to draw the frame around the annunciator.</li>
        /// </ul>
        /// </summary>		 	
        public RTAnnunciator(PhysicalCoordinates transform, RTProcessVar datasource, Rectangle2D annunpos, ChartAttribute attrib) : base()
        {
            InitDefaults();
            this.SetChartObjScale(transform);
            InitRTAnnunciatorPlot(datasource, annunpos, attrib);
        }

        /// <summary>
        /// InitRTAnnunciatorPlot - initializes the RTAnnunciatorPlot with the data.
        /// <ul>
        /// <li><b>datasource</b> Process data source for displaying annunciator color, and alarm strings.</li>
        /// <li><b>annunpos</b> Expressed in User Coordinates. Bounding rectangle of the annunciator. Fill color is the healthy state.</li>
        /// <li><b>attrib</b> Color and line style attribute used to draw the frame around the annunciator.</li>
        /// </ul>
        /// </summary>
        public void InitRTAnnunciatorPlot(RTProcessVar datasource, Rectangle2D annunpos, ChartAttribute attrib)
        {

            this.SetRTDataSource(datasource);
            // The rectangle is cloned, so later changes to the caller's annunpos do not move the
            // annunciator. The fill base is taken from the rectangle's Y value.
            annunciatorRect = (Rectangle2D)annunpos.Clone();
            this.FillBaseValue = annunpos.Y;
            ChartObjAttributes = attrib;
        }

        /// <summary>
        /// Draw order matters: filled rectangle, then the 3D frame, then the text. Each later step
        /// paints over the earlier ones, so the strings stay visible on top of the fill.
        /// </summary>
        private void DrawRTAnnunciatorPlot(System.Drawing.Graphics g2, System.Drawing.Drawing2D.GraphicsPath path)
        {
            RTProcessVar pv = GetRTProcessVar();

            if (annunciatorRect == null)
                return;

            // The fill colour comes from the alarm state of the current value and changes with it.
            // The frame attributes are cloned so that setting the fill does not change the shared
            // ChartObjAttributes.
            System.Drawing.Color clrval = GetAlarmSymbolColor(primaryChannel, pv.CurrentValue);
            ChartAttribute framecolor = (ChartAttribute)this.ChartObjAttributes.Clone();
            framecolor.FillColor = clrval;
            framecolor.FillFlag = true;
            // Set the graphics context corresponding to the face color.
            ChartObjScale.SetCurrentAttributes(framecolor);

            ChartObjScale.WRectangle(path, annunciatorRect.GetX(), annunciatorRect.GetY(), annunciatorRect.GetWidth(), annunciatorRect.GetHeight());

            // The 3D frame works in device coordinates, so the user-space rectangle is converted
            // first.
            Rectangle2D rect = ChartObjScale.ConvertRect(PhysicalCoordinates.DEVICE, annunciatorRect, this.GetPositionType());
            RT3DFrame frame = new RT3DFrame(ChartObjScale, rect, framecolor);
            // The frame is always built, but it is only drawn when Frame3DEnable is true.
            frame.SetResizeMultiplier(ResizeMultiplier);
            if (frame3DEnable == true)
                frame.Draw(g2);


            // Set up the new bounding rectangle for the datasource strings so they don't overlap the frame.	
            ChartObjScale.SetCurrentAttributes(ChartObjAttributes);

            // The inset is the line width plus 2 device pixels, converted to user units. Its
            // height is negative because device Y grows downward while user Y grows upward, so the
            // conversion gives a positive inset in user space. For example, a line width of 1
            // gives a 3-pixel inset on every side.
            Dimension borderdim = ChartObjScale.ConvertDimension(PhysicalCoordinates.USER, new Dimension(ChartObjAttributes.LineWidth + 2.0, -ChartObjAttributes.LineWidth - 2.0), PhysicalCoordinates.DEVICE);
            // Text bounds are shrunk by the inset on both sides, so the strings do not draw over
            // the frame.
            Rectangle2D boundsrect = new Rectangle2D(annunciatorRect.X + borderdim.Width, annunciatorRect.Y + borderdim.Height,
                                                       annunciatorRect.Width - 2.0 * borderdim.Width, annunciatorRect.Height - 2.0 * borderdim.Height);
            DrawRTIndicatorStrings(g2, primaryChannel, boundsrect);
        }


        /// <summary>
        /// Draws the RTAnnunciatorPlot
        /// The PrePlot() method must have been called prior to this method's invocation
        /// <ul>
        /// <li><b>g</b> Graphics context.</li>
        /// </ul>
        /// </summary>
        public override void Draw(System.Drawing.Graphics g2)
        {
            // Nothing is drawn while the object is disabled or fails its error check. This also
            // keeps the draw code away from a null rectangle.
            if (GetChartObjEnable() != 1) return;
            if (ErrorCheck(0) != 0) return; 

            PrePlot(g2);
            DrawRTAnnunciatorPlot(g2, ThePath);
        }





        /// <summary>
        /// CalcNearestPoint(Point2D testpoint, int nmode,
        ///     NearestPointData nearestpoint)  - Calculates the nearest data point to
        /// testpoint.
        /// <ul>
        /// <li><b>testpoint</b> point to calculate distance from.</li>
        /// <li><b>nmode</b> determines the distance calculation mode. 1 is device coordinates, 2 is user, 3 is normalized.</li>
        /// <li><b>nearestpoint</b> used to return the nearest point and the intersecting line if applicable.</li>
        /// </ul>
        /// returns true or false depending on whether a nearest point is found of not.
        /// </summary>	
        public override bool CalcNearestPoint(Point2D testpoint, int nmode,
            NearestPointData nearestpoint)
        {
            // Hit test only. The result is the current process value with distance 0 and index 0,
            // because the annunciator shows a single point.
            bool foundpoint = false;

            NearestPointData npt = new NearestPointData();
            bool found;

            // A throwaway record is passed here; the caller's nearestpoint is filled in separately
            // below.
            found = CheckIntersection(testpoint, npt);
            if (found)
            {
                nearestpoint.NearestPointValid = true;
                nearestpoint.ActualPoint = RTDataSource.CurrentPointValue;
                nearestpoint.NearestPoint = RTDataSource.CurrentPointValue;
                nearestpoint.NearestPointMinDistance = 0.0;
                nearestpoint.NearestPointIndex = 0;
                foundpoint = true;

            }
            return (foundpoint);
        }

        /// <summary>
        /// CheckIntersection(Point2D testpoint, NearestPointData nearestpoint) 
        /// <ul>
        /// <li><b>testpoint</b> testpoint to check for intersection with the plot.
        ///     NOTE - for efficiency reasons, this Point2D object should incorporate the
        /// inverse transform formed by the X and Y types as follows:
        /// <pre><code>
        /// testpoint.X = VerticalDevice.WtoDL(horizontal_pt_value);
        /// testpoint.Y = HorizontalDevice.WtoDL(vertical_pt_value);
        /// </code></pre>
        /// </li>
        /// <li><b>nearestpoint</b> the nearestpoint data structure. If non-null, the nearestpoint info is filled into the structure.</li>
        /// </ul>
        /// returns true or false depending on whether an intersection exists or not.
        /// </summary>			
        public override bool CheckIntersection(Point2D testpoint,
            NearestPointData np)
        {
            bool found = false;

            // The value read here is not used in the containment test.
            double value1 = GetCurrentProcessValue(primaryChannel);

            // The test point must already be in device coordinates. The rectangle is converted to
            // match, and the point is truncated to whole pixels before the test.
            Rectangle2D rect = ChartObjScale.ConvertRect(PhysicalCoordinates.DEVICE, annunciatorRect, this.GetPositionType());
            if (rect.Contains((int)testpoint.GetX(), (int)testpoint.GetY()))
            {
                found = true;
                // they are in the rectangle!

                np.NearestPointValid = true;
                np.NearestPoint = RTDataSource.CurrentPointValue;
                np.ActualPoint = RTDataSource.CurrentPointValue;
                np.NearestPointMinDistance = 0.0;
                np.NearestPointIndex = 0;

            }
            return (found);
        }

        public override RTProcessVar GetRTProcessVar()
        {
            return (rtDataSource);
        }

        /// <summary>
        /// returns the RTProcessVar for the specified channel.
        /// </summary>
        public override RTProcessVar GetRTProcessVar(int channel)
        {
            return (rtDataSource);
        }

        /// <summary>
        /// returns the Dataset.
        /// </summary>
        public override ChartDataset GetDataset()
        {
            return (this.rtDataSource.ProcessVarDataset);
        }

        public Rectangle2D AnnunciatorRect
        {
            get
            {
                return annunciatorRect;
            }
            set
            {
                // A null assignment is ignored. Other values are cloned, so the caller's rectangle
                // is not aliased.
                if (value != null) annunciatorRect = (Rectangle2D)value.Clone();
            }
        }

        /// <summary>
        /// <b>Frame3DEnable: [ true | false ]</b> - makes the annunciator display appear set into 
        /// the face of the RTPanel.
        /// </summary>	
        public bool Frame3DEnable
        {
            get
            {
                return (frame3DEnable);
            }
            set
            {
                frame3DEnable = value;
            }
        }
    }
}
