// Stand-in for the maker's chart library (com.ixnerel.chart2dnet), written from its callers in rtgraphnet.
// Coordinate systems: world values <-> device pixels, and the drawing helpers that use them.
// Clipping modes: 0 none, 1 the whole view, 2 the plot area.
// Systems (destination first in every Convert* call): 0 device, 1 physical, 2 polar (r, radians),
// 3 normalized 0-1 of the whole view (y up), 4 normalized 0-1 of the plot area (y up); others act as 1.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.ixnerel.chart2dnet
{
    /// <summary>Device side of a coordinate system: viewport, current attributes and drawing calls.</summary>
    public class UserCoordinates : ChartObj
    {
        public const int DEVICE = 0;
        public const int USER = 1;
        internal const int POLAR = 2;
        internal const int NORM_GRAPH = 3;
        internal const int NORM_PLOT = 4;

        // Size of the ChartView being painted or laid out; set by ChartView.
        [ThreadStatic] static Size currentViewSize;

        protected double scaleStartX, scaleStartY, scaleStopX = 1.0, scaleStopY = 1.0;
        protected Rectangle2D graphBorderFrame = new Rectangle2D(0.1, 0.1, 0.8, 0.8);
        protected Rectangle2D userViewport;
        protected Rectangle2D clippingBounds;
        ChartAttribute currentAttributes = new ChartAttribute();
        Graphics graphics;
        Font currentFont;

        internal static void SetCurrentViewSize(Size size) { currentViewSize = size; }

        /// <summary>The device rectangle of the whole view.</summary>
        protected Rectangle2D ViewRect()
        {
            if (userViewport != null)
                return userViewport;
            Size s = currentViewSize.IsEmpty ? new Size(400, 300) : currentViewSize;
            return new Rectangle2D(0, 0, s.Width, s.Height);
        }

        /// <summary>The device rectangle of the plot area (GraphBorderFrame in 0-1 units of the view).</summary>
        protected Rectangle2D PlotRect()
        {
            Rectangle2D v = ViewRect();
            Rectangle2D f = graphBorderFrame;
            return new Rectangle2D(v.X + f.X * v.Width, v.Y + f.Y * v.Height, f.Width * v.Width, f.Height * v.Height);
        }

        static double Span(double a, double b) { return a == b ? 1.0 : b - a; }

        /// <summary>Device pixels per physical unit along x (signed).</summary>
        protected double ScaleFactorX() { return PlotRect().Width / Span(scaleStartX, scaleStopX); }
        protected double ScaleFactorY() { return PlotRect().Height / Span(scaleStartY, scaleStopY); }

        /// <summary>A point given in system sys, in device pixels.</summary>
        protected virtual Point2D ToDevice(double x, double y, int sys)
        {
            Rectangle2D r;
            switch (sys)
            {
                case DEVICE:
                    return new Point2D(x, y);
                case NORM_GRAPH:
                    r = ViewRect();
                    return new Point2D(r.X + x * r.Width, r.Y + (1.0 - y) * r.Height);
                case NORM_PLOT:
                    r = PlotRect();
                    return new Point2D(r.X + x * r.Width, r.Y + (1.0 - y) * r.Height);
                default:
                    r = PlotRect();
                    return new Point2D(r.X + (x - scaleStartX) / Span(scaleStartX, scaleStopX) * r.Width,
                        r.Y + r.Height - (y - scaleStartY) / Span(scaleStartY, scaleStopY) * r.Height);
            }
        }

        /// <summary>A device point, in system sys.</summary>
        protected virtual Point2D FromDevice(double x, double y, int sys)
        {
            Rectangle2D r;
            switch (sys)
            {
                case DEVICE:
                    return new Point2D(x, y);
                case NORM_GRAPH:
                    r = ViewRect();
                    return new Point2D((x - r.X) / r.Width, 1.0 - (y - r.Y) / r.Height);
                case NORM_PLOT:
                    r = PlotRect();
                    return new Point2D((x - r.X) / r.Width, 1.0 - (y - r.Y) / r.Height);
                default:
                    r = PlotRect();
                    return new Point2D(scaleStartX + (x - r.X) / r.Width * Span(scaleStartX, scaleStopX),
                        scaleStartY + (r.Y + r.Height - y) / r.Height * Span(scaleStartY, scaleStopY));
            }
        }

        protected Point2D Convert(int destsys, double x, double y, int srcsys)
        {
            if (destsys == srcsys)
                return new Point2D(x, y);
            Point2D d = ToDevice(x, y, srcsys);
            return FromDevice(d.X, d.Y, destsys);
        }

        public void SetUserViewport(Rectangle2D viewport) { userViewport = viewport == null ? null : (Rectangle2D)viewport.Clone(); }

        /// <summary>A device rectangle that clipping never goes beyond.</summary>
        public void SetClippingBounds(Rectangle2D bounds) { clippingBounds = bounds == null ? null : (Rectangle2D)bounds.Clone(); }

        public void SetCurrentAttributes(ChartAttribute attrib) { if (attrib != null) currentAttributes = attrib; }
        public ChartAttribute GetCurrentAttributes() { return currentAttributes; }

        internal void SetGraphics(Graphics g) { graphics = g; }
        internal void SetCurrentFont(Font font) { currentFont = font; }

        /// <summary>Clips the graphics the object draws on: 0 none, 1 the whole view, 2 the plot area.</summary>
        public void SetClippingArea(int mode)
        {
            if (graphics == null)
                return;
            Rectangle2D r = mode == 0 ? null : mode == 2 ? PlotRect() : ViewRect();
            if (r == null && clippingBounds == null)
            {
                graphics.ResetClip();
                return;
            }
            RectangleF clip = (r ?? clippingBounds).GetRectangleF();
            if (r != null && clippingBounds != null)
                clip = RectangleF.Intersect(clip, clippingBounds.GetRectangleF());
            clip.Inflate(1f, 1f);
            graphics.SetClip(clip);
        }

        public void DrawPath(Graphics g, Pen pen, GraphicsPath path)
        {
            graphics = g;
            if (g != null && pen != null && path != null && path.PointCount > 0)
                g.DrawPath(pen, path);
        }

        /// <summary>Fills the path with the current fill colour (when FillFlag) and outlines it (when LineFlag).</summary>
        public void DrawFillPath(Graphics g, GraphicsPath path)
        {
            graphics = g;
            if (g == null || path == null || path.PointCount == 0)
                return;
            if (currentAttributes.FillFlag)
                g.FillPath(ChartAttribute.GetCachedBrush(currentAttributes.FillColor), path);
            if (currentAttributes.LineFlag && currentAttributes.LineWidth > 0)
                using (Pen pen = currentAttributes.GetCurrentPen())
                    g.DrawPath(pen, path);
        }

        /// <summary>Fills a device rectangle with the current fill colour.</summary>
        public void DrawFillRectangle(Graphics g, Rectangle2D r)
        {
            if (g == null || r == null)
                return;
            Rectangle2D n = (Rectangle2D)r.Clone();
            n.NormalizeHW();
            g.FillRectangle(ChartAttribute.GetCachedBrush(currentAttributes.FillColor), n.GetRectangleF());
        }

        /// <summary>Width in pixels of s in the current text font.</summary>
        public double GetStringX(Graphics g, string s)
        {
            Font font = currentFont ?? GraphObj.GetDefaultChartFont();
            if (g == null)
                return System.Windows.Forms.TextRenderer.MeasureText(s ?? "", font).Width;
            return g.MeasureString(s ?? "", font).Width;
        }

        /// <summary>The font's descent in pixels.</summary>
        public static double CalcDescent(Font font, Graphics g)
        {
            FontFamily ff = font.FontFamily;
            double lineheight = g != null ? font.GetHeight(g) : font.GetHeight();
            return lineheight * ff.GetCellDescent(font.Style) / ff.GetLineSpacing(font.Style);
        }
    }

    /// <summary>The physical extent of the whole view.</summary>
    public class WorldCoordinates : UserCoordinates
    {
        public double GetWorldX1() { Rectangle2D v = ViewRect(); return FromDevice(v.X, v.Y, USER).X; }
        public double GetWorldX2() { Rectangle2D v = ViewRect(); return FromDevice(v.X + v.Width, v.Y, USER).X; }
        public double GetWorldY1() { Rectangle2D v = ViewRect(); return FromDevice(v.X, v.Y + v.Height, USER).Y; }
        public double GetWorldY2() { Rectangle2D v = ViewRect(); return FromDevice(v.X, v.Y, USER).Y; }
    }

    /// <summary>The plot area in device units.</summary>
    public class WorkingCoordinates : WorldCoordinates
    {
        /// <summary>Plot-area height over width, in pixels.</summary>
        public double GetGraphAspectRatio()
        {
            Rectangle2D r = PlotRect();
            return r.Width == 0 ? 1.0 : r.Height / r.Width;
        }

        public Rectangle2D GetGraphRect() { return PlotRect(); }
        public Rectangle2D GetPlotRect() { return PlotRect(); }
    }

    /// <summary>A linear mapping of the scale (start..stop in x and y) onto the plot area.</summary>
    public class PhysicalCoordinates : WorkingCoordinates
    {
        protected int xScaleType, yScaleType;

        /// <summary>LINEAR_SCALE, TIME_SCALE or ELAPSED_TIME_SCALE of axis 0 (x) or 1 (y).</summary>
        internal int ScaleType(int axis) { return axis == 0 ? xScaleType : yScaleType; }

        public PhysicalCoordinates() { }

        public void Copy(PhysicalCoordinates source)
        {
            if (source == null)
                return;
            base.Copy(source);
            scaleStartX = source.scaleStartX; scaleStopX = source.scaleStopX;
            scaleStartY = source.scaleStartY; scaleStopY = source.scaleStopY;
            xScaleType = source.xScaleType; yScaleType = source.yScaleType;
            graphBorderFrame = (Rectangle2D)source.graphBorderFrame.Clone();
            userViewport = source.userViewport;
            clippingBounds = source.clippingBounds;
        }

        public override object Clone()
        {
            PhysicalCoordinates c = (PhysicalCoordinates)MemberwiseClone();
            c.Copy(this);
            return c;
        }

        public void SetCoordinateBounds(double x1, double y1, double x2, double y2)
        {
            scaleStartX = x1; scaleStartY = y1; scaleStopX = x2; scaleStopY = y2;
        }

        public void SetScaleX(double x1, double x2) { scaleStartX = x1; scaleStopX = x2; }
        public void SetScaleY(double y1, double y2) { scaleStartY = y1; scaleStopY = y2; }

        public double ScaleStartX { get { return scaleStartX; } set { scaleStartX = value; } }
        public double ScaleStartY { get { return scaleStartY; } set { scaleStartY = value; } }
        public double ScaleStopX { get { return scaleStopX; } set { scaleStopX = value; } }
        public double ScaleStopY { get { return scaleStopY; } set { scaleStopY = value; } }
        public double ScaleMinX { get { return Math.Min(scaleStartX, scaleStopX); } }
        public double ScaleMaxX { get { return Math.Max(scaleStartX, scaleStopX); } }
        public double ScaleMinY { get { return Math.Min(scaleStartY, scaleStopY); } }
        public double ScaleMaxY { get { return Math.Max(scaleStartY, scaleStopY); } }
        public double GetScaleStartX() { return scaleStartX; }
        public double GetScaleStartY() { return scaleStartY; }
        public double GetScaleStopX() { return scaleStopX; }
        public double GetScaleStopY() { return scaleStopY; }

        /// <summary>Stop of the scale along channel 0 (x) or 1 (y).</summary>
        public double GetStop(int channel) { return channel == 0 ? scaleStopX : scaleStopY; }

        public void InvertScaleX() { double t = scaleStartX; scaleStartX = scaleStopX; scaleStopX = t; }
        public void InvertScaleY() { double t = scaleStartY; scaleStartY = scaleStopY; scaleStopY = t; }

        /// <summary>True when axis 0 (x) or 1 (y) runs from a larger to a smaller value.</summary>
        public bool ScaleInverted(int axis) { return axis == 0 ? scaleStartX > scaleStopX : scaleStartY > scaleStopY; }

        /// <summary>A non-zero mode widens that axis's scale out to round tick values.</summary>
        public void AutoScale(int roundx, int roundy)
        {
            if (roundx != 0)
            {
                LinearAutoScale a = new LinearAutoScale(ScaleMinX, ScaleMaxX, roundx, roundx);
                SetScaleX(a.GetFinalMin(), a.GetFinalMax());
            }
            if (roundy != 0)
            {
                LinearAutoScale a = new LinearAutoScale(ScaleMinY, ScaleMaxY, roundy, roundy);
                SetScaleY(a.GetFinalMin(), a.GetFinalMax());
            }
        }

        /// <summary>The plot area in 0-1 units of the view: X, Y of its top-left corner, Width, Height.</summary>
        public Rectangle2D GraphBorderFrame
        {
            get { return graphBorderFrame; }
            set { if (value != null) graphBorderFrame = value; }
        }

        /// <summary>Plot area from its corners in 0-1 units of the view, y from the top.</summary>
        public void SetGraphBorderDiagonal(double x1, double y1, double x2, double y2)
        {
            graphBorderFrame = new Rectangle2D(Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
        }

        public bool CheckValidPoint(double x, double y)
        {
            return ChartSupport.BGoodValue(x) && ChartSupport.BGoodValue(y);
        }

        public Axis GetCompatibleAxis(int axistype)
        {
            return new LinearAxis(this, axistype);
        }

        public void ConvertCoord(Point2D dest, int destsys, Point2D source, int sourcesys)
        {
            Point2D p = Convert(destsys, source.X, source.Y, sourcesys);
            dest.SetLocation(p.X, p.Y);
        }

        public Point2D ConvertCoord(int destsys, Point2D source, int sourcesys)
        {
            return Convert(destsys, source.X, source.Y, sourcesys);
        }

        /// <summary>A size converted between systems; signs follow the axes (a device height is a negative physical height).</summary>
        public Dimension ConvertDimension(int destsys, Dimension source, int sourcesys)
        {
            int s = sourcesys == POLAR ? USER : sourcesys;
            int d = destsys == POLAR ? USER : destsys;
            Point2D p0 = Convert(d, 0, 0, s);
            Point2D p1 = Convert(d, source.Width, source.Height, s);
            return new Dimension(p1.X - p0.X, p1.Y - p0.Y);
        }

        /// <summary>A rectangle converted corner by corner and normalized to a positive width and height.</summary>
        public Rectangle2D ConvertRect(int destsys, Rectangle2D source, int sourcesys)
        {
            Point2D p0 = Convert(destsys, source.X, source.Y, sourcesys);
            Point2D p1 = Convert(destsys, source.X + source.Width, source.Y + source.Height, sourcesys);
            Rectangle2D r = new Rectangle2D();
            r.SetFrameFromDiagonal(p0.X, p0.Y, p1.X, p1.Y);
            return r;
        }

        public void ConvertRect(Rectangle2D dest, int destsys, Rectangle2D source, int sourcesys)
        {
            dest.SetFrame(ConvertRect(destsys, source, sourcesys));
        }

        // W* calls add physical-coordinate geometry to a path, in device units; each line is a figure of its own.

        public void WLineAbs(GraphicsPath path, double x1, double y1, double x2, double y2)
        {
            Point2D p1 = ToDevice(x1, y1, USER), p2 = ToDevice(x2, y2, USER);
            path.StartFigure();
            path.AddLine((float)p1.X, (float)p1.Y, (float)p2.X, (float)p2.Y);
        }

        /// <summary>A step from (x1, y1) across to x2, then to y2.</summary>
        public void WStepLineAbs(GraphicsPath path, double x1, double y1, double x2, double y2, int clip)
        {
            Point2D p1 = ToDevice(x1, y1, USER), pm = ToDevice(x2, y1, USER), p2 = ToDevice(x2, y2, USER);
            path.StartFigure();
            path.AddLines(new PointF[] { new PointF((float)p1.X, (float)p1.Y), new PointF((float)pm.X, (float)pm.Y), new PointF((float)p2.X, (float)p2.Y) });
        }

        /// <summary>A line between two device points.</summary>
        public void PLineAbs(GraphicsPath path, double x1, double y1, double x2, double y2)
        {
            path.StartFigure();
            path.AddLine((float)x1, (float)y1, (float)x2, (float)y2);
        }

        public void WRectangle(GraphicsPath path, double x, double y, double w, double h)
        {
            Rectangle2D r = ConvertRect(DEVICE, new Rectangle2D(x, y, w, h), USER);
            path.AddRectangle(r.GetRectangleF());
        }

        /// <summary>A physical rectangle with corners rounded by radius device pixels.</summary>
        public void WRoundedRectangle(GraphicsPath path, double x, double y, double w, double h, double radius)
        {
            Rectangle2D r = ConvertRect(DEVICE, new Rectangle2D(x, y, w, h), USER);
            float d = (float)Math.Min(2.0 * Math.Abs(radius), Math.Min(r.Width, r.Height));
            if (d < 1f)
            {
                path.AddRectangle(r.GetRectangleF());
                return;
            }
            float x0 = (float)r.X, y0 = (float)r.Y, x1 = (float)(r.X + r.Width), y1 = (float)(r.Y + r.Height);
            path.StartFigure();
            path.AddArc(x0, y0, d, d, 180, 90);
            path.AddArc(x1 - d, y0, d, d, 270, 90);
            path.AddArc(x1 - d, y1 - d, d, d, 0, 90);
            path.AddArc(x0, y1 - d, d, d, 90, 90);
            path.CloseFigure();
        }
    }

    public class CartesianCoordinates : PhysicalCoordinates
    {
        public CartesianCoordinates() { }

        public CartesianCoordinates(int xscaletype, int yscaletype)
        {
            xScaleType = xscaletype;
            yScaleType = yscaletype;
        }

        public CartesianCoordinates(double x1, double y1, double x2, double y2)
        {
            SetCoordinateBounds(x1, y1, x2, y2);
        }
    }

    /// <summary>Time values are milliseconds (ChartCalendar.GetCalendarMsecs).</summary>
    public class TimeCoordinates : CartesianCoordinates
    {
        public const int MILLISECONDS = 0;
        public const int SECONDS = 1;
        public const int HOURS = 3;
        public const int CALENDARDAYS = 5;
        public const int CALENDARDAYSONLY = 6;
        public const int CALENDARWEEKDAYS = 7;
        public const int MINUTES = 12;

        public TimeCoordinates(int xscaletype, int yscaletype) : base(xscaletype, yscaletype) { }

        public void SetTimeCoordinateBounds(ChartCalendar x1, double y1, ChartCalendar x2, double y2)
        {
            SetCoordinateBounds(x1.GetCalendarMsecs(), y1, x2.GetCalendarMsecs(), y2);
        }

        public void SetTimeCoordinateBounds(double x1, ChartCalendar y1, double x2, ChartCalendar y2)
        {
            SetCoordinateBounds(x1, y1.GetCalendarMsecs(), x2, y2.GetCalendarMsecs());
        }
    }

    /// <summary>Elapsed time in milliseconds.</summary>
    public class ElapsedTimeCoordinates : CartesianCoordinates
    {
        public ElapsedTimeCoordinates(int xscaletype, int yscaletype) : base(xscaletype, yscaletype) { }
    }

    /// <summary>Cartesian physical coordinates around an origin, plus polar points (radius, angle in
    /// radians) in system 2. Radii map with the x scale so arcs stay circular in device units.</summary>
    public class PolarCoordinates : PhysicalCoordinates
    {
        public bool UseDeviceARC;

        public PolarCoordinates() { SetCoordinateBounds(-1, -1, 1, 1); }

        public void Copy(PolarCoordinates source)
        {
            if (source == null)
                return;
            base.Copy(source);
            UseDeviceARC = source.UseDeviceARC;
        }

        /// <summary>A radius converted between device (0) and physical (1) units.</summary>
        public double ConvertRadius(int destsys, double radius, int sourcesys)
        {
            double f = Math.Abs(ScaleFactorX());
            if (sourcesys == destsys || f == 0)
                return radius;
            return destsys == DEVICE ? radius * f : sourcesys == DEVICE ? radius / f : radius;
        }

        protected override Point2D ToDevice(double x, double y, int sys)
        {
            if (sys != POLAR)
                return base.ToDevice(x, y, sys);
            Point2D o = base.ToDevice(0, 0, USER);
            double r = ConvertRadius(DEVICE, x, USER);
            return new Point2D(o.X + r * Math.Cos(y), o.Y - r * Math.Sin(y));
        }

        protected override Point2D FromDevice(double x, double y, int sys)
        {
            if (sys != POLAR)
                return base.FromDevice(x, y, sys);
            Point2D o = base.ToDevice(0, 0, USER);
            double dx = x - o.X, dy = o.Y - y;
            return new Point2D(ConvertRadius(USER, Math.Sqrt(dx * dx + dy * dy), DEVICE), Math.Atan2(dy, dx));
        }
    }
}
