// Stand-in for the maker's chart library (com.ixnerel.chart2dnet), written from its callers in rtgraphnet.
// ChartObj (root with the shared constants), GraphObj (drawable object life cycle) and ChartAttribute.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.ixnerel.chart2dnet
{
    public class ChartObj
    {
        // Enable state: 1 draws, 0 hides, 2 lays out only.
        public const int ENABLED = 1;
        public const int YES = 1;
        public const int NO = 0;
        // Error codes: 0 is no error.
        public const int NOERROR = 0;
        public const int CHARTOBJ_NO_ERRORS = 0;
        public const int ERROR_NONE = 0;
        public const int DO_ERROR_EXIT = 0;
        // Axes, grids, ticks, justification.
        public const int X_AXIS = 0;
        public const int Y_AXIS = 1;
        public const int GRID_MAJOR = 1;
        public const int AXIS_MAX = 2;
        public const int JUSTIFY_MIN = 0;
        public const int JUSTIFY_CENTER = 1;
        public const int JUSTIFY_MAX = 2;
        public const int CENTER = 1;
        // Titles, backgrounds, legends, tooltips, symbols.
        public const int CHART_SUBHEAD = 1;
        public const int CHART_FOOTER = 2;
        public const int GRAPH_BACKGROUND = 0;
        public const int PLOT_BACKGROUND = 1;
        public const int HORIZ_DIR = 0;
        public const int DATA_TOOLTIP_XY_ONELINE = 1;
        public const int NOSYMBOL = 0;
        public const int FASTCLIP_NONE = 0;
        // Clipping: 0 none, 1 the whole view, 2 the plot area.
        public const int PLOT_AREA_CLIPPING = 2;
        public const int GRAPH_AREA_CLIPPING = 1;
        public const int CLIP_GRAPHRECT = 1;
        // Scale types and time bases.
        public const int LINEAR_SCALE = 0;
        public const int TIME_SCALE = 2;
        public const int ELAPSED_TIME_SCALE = 4;
        public const int MILLISECOND = 0;
        public const int SECOND = 1;
        public const int HOUR = 3;
        public const int DAY_OF_MONTH = 5;
        public const int DAY_OF_YEAR = 6;
        public const int DAY_OF_WEEK = 7;
        public const int MINUTE = 12;
        // Panel meters. A form control meter with no edge position keeps the location it is given:
        // the value RTFormControlGrid assigns its template (100), as RTPanelMeter's
        // LOCATIONARCPOINTTYPE (100) keeps its location.
        public const int PM_EDGE_NONE = 100;
        public const int CHARTOBJ_RTPANELMETER_CONTROL = 5340;

        int chartObjType;

        public int ChartObjType
        {
            get { return chartObjType; }
            set { chartObjType = value; }
        }

        public int GetChartObjType() { return chartObjType; }

        public void Copy(ChartObj source)
        {
            if (source != null)
                chartObjType = source.chartObjType;
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>Hands back a non-zero error code; 0 means the object may draw.</summary>
        public virtual int ErrorCheck(int nerror)
        {
            return nerror;
        }
    }

    /// <summary>An object that a ChartView draws, placed by a coordinate system.</summary>
    public class GraphObj : ChartObj
    {
        public const int ON = 1;
        public const int OFF = 0;
        public const int BORDERCLIP = 1;
        public const int POSITION_PLOT = 4;
        protected const int ChartDrawWindow = 1;

        // A default 0-1 scale, so templates that are only measured (panel-meter labels) have one.
        PhysicalCoordinates chartObjScale = new CartesianCoordinates();
        ChartAttribute chartObjAttributes = new ChartAttribute();
        int chartObjEnable = 1;
        int chartObjClipping;
        int positionType = 1;
        int zOrder = 50;
        double resizeMultiplier = 1.0;
        GraphicsPath thePath = new GraphicsPath();
        GraphicsPath boundingBox = new GraphicsPath();
        ChartView chartObjComponent;
        Point2D location = new Point2D();
        int locationType = 1;

        public GraphObj() { }

        public void Copy(GraphObj source)
        {
            if (source == null)
                return;
            base.Copy(source);
            chartObjScale = source.chartObjScale;
            chartObjAttributes = new ChartAttribute(source.chartObjAttributes);
            chartObjEnable = source.chartObjEnable;
            chartObjClipping = source.chartObjClipping;
            positionType = source.positionType;
            zOrder = source.zOrder;
            resizeMultiplier = source.resizeMultiplier;
            chartObjComponent = source.chartObjComponent;
            location = new Point2D(source.location.X, source.location.Y);
            locationType = source.locationType;
            MoveableType = source.MoveableType;
        }

        public override object Clone()
        {
            GraphObj obj = (GraphObj)MemberwiseClone();
            obj.thePath = new GraphicsPath();
            obj.boundingBox = new GraphicsPath();
            obj.Copy(this);
            return obj;
        }

        public PhysicalCoordinates ChartObjScale
        {
            get { return chartObjScale; }
            set { SetChartObjScale(value); }
        }

        public virtual void SetChartObjScale(PhysicalCoordinates transform) { chartObjScale = transform; }
        public PhysicalCoordinates GetChartObjScale() { return chartObjScale; }

        public ChartAttribute ChartObjAttributes
        {
            get { return chartObjAttributes; }
            set { SetChartObjAttributes(value); }
        }

        public void SetChartObjAttributes(ChartAttribute attrib) { if (attrib != null) chartObjAttributes = attrib; }
        public ChartAttribute GetChartObjAttributes() { return chartObjAttributes; }

        public int ChartObjEnable
        {
            get { return chartObjEnable; }
            set { chartObjEnable = value; }
        }

        public void SetChartObjEnable(int enable) { chartObjEnable = enable; }
        public int GetChartObjEnable() { return chartObjEnable; }

        public int ChartObjClipping
        {
            get { return chartObjClipping; }
            set { chartObjClipping = value; }
        }

        public void SetChartObjClipping(int clip) { chartObjClipping = clip; }

        /// <summary>The coordinate system SetLocation(x, y) and the object's own geometry are given in.</summary>
        public int PositionType
        {
            get { return positionType; }
            set { positionType = value; }
        }

        public int GetPositionType() { return positionType; }

        public int ZOrder
        {
            get { return zOrder; }
            set { zOrder = value; }
        }

        public int MoveableType { get; set; }

        /// <summary>Sets only this object's value: the RT overrides of SetResizeMultiplier assign it.</summary>
        public double ResizeMultiplier
        {
            get { return resizeMultiplier; }
            set { resizeMultiplier = value; }
        }

        public virtual void SetResizeMultiplier(double multiplier) { resizeMultiplier = multiplier; }

        public Color LineColor
        {
            get { return chartObjAttributes.LineColor; }
            set { chartObjAttributes.LineColor = value; }
        }

        public double LineWidth
        {
            get { return chartObjAttributes.LineWidth; }
            set { chartObjAttributes.LineWidth = value; }
        }

        /// <summary>Scratch path the object builds its device geometry in; PrePlot recreates it when null.</summary>
        public GraphicsPath ThePath
        {
            get { return thePath; }
            set { thePath = value; }
        }

        /// <summary>Device-space outline of what the object drew last.</summary>
        public GraphicsPath BoundingBox
        {
            get { if (boundingBox == null) boundingBox = new GraphicsPath(); return boundingBox; }
            set { boundingBox = value; }
        }

        /// <summary>The device rectangle around BoundingBox: what the object drew last.</summary>
        public Rectangle2D BoundingBoxRect
        {
            get { return BoundingBox.PointCount == 0 ? new Rectangle2D() : new Rectangle2D(BoundingBox.GetBounds()); }
        }

        /// <summary>The object's extent in device units; objects that keep their own geometry override it.</summary>
        public virtual Rectangle2D GetBoundingBox() { return BoundingBoxRect; }

        public ChartView ChartObjComponent
        {
            get { return chartObjComponent; }
            set { chartObjComponent = value; }
        }

        public void SetChartObjComponent(ChartView component) { chartObjComponent = component; }

        public static Font GetDefaultChartFont()
        {
            return new Font("Microsoft Sans Serif", 10);
        }

        public void SetLocation(double x, double y) { SetLocation(x, y, positionType); }

        public void SetLocation(double x, double y, int postype)
        {
            location = new Point2D(x, y);
            locationType = postype;
        }

        public void SetLocation(Point2D p, int postype) { SetLocation(p.X, p.Y, postype); }

        public Point2D GetLocation() { return new Point2D(location.X, location.Y); }

        /// <summary>The location converted into the coordinate system postype.</summary>
        public Point2D GetLocation(int postype)
        {
            if (chartObjScale == null || postype == locationType)
                return GetLocation();
            return chartObjScale.ConvertCoord(postype, location, locationType);
        }

        internal int LocationType { get { return locationType; } }

        /// <summary>Gets the object ready to draw: a fresh path and its clipping on the scale.</summary>
        public void PrePlot(Graphics g)
        {
            if (thePath == null)
                thePath = new GraphicsPath();
            else
                thePath.Reset();
            if (chartObjScale != null)
            {
                chartObjScale.SetGraphics(g);
                chartObjScale.SetClippingArea(chartObjClipping);
            }
        }

        public virtual void Draw(Graphics g) { }

        public virtual bool CheckIntersection(Point2D testpoint, NearestPointData np)
        {
            return DefaultCheckIntersection(testpoint, np);
        }

        /// <summary>Hit test of a device point against the bounding box.</summary>
        public bool DefaultCheckIntersection(Point2D testpoint, NearestPointData np)
        {
            Rectangle2D r = GetBoundingBox();
            return r != null && testpoint != null && r.Contains(testpoint.X, testpoint.Y);
        }
    }

    /// <summary>Line and fill look of an object: colours, width, dash style, flags, symbol size.</summary>
    public class ChartAttribute : ChartObj
    {
        public const int ENABLE = 1;
        public const int VERTICAL_BAR = 1;

        static Hashtable pens = new Hashtable();
        static Hashtable brushes = new Hashtable();

        public Color LineColor = Color.Black;
        public Color FillColor = Color.Black;
        public double LineWidth = 1.0;
        public DashStyle LineStyle = DashStyle.Solid;
        public bool FillFlag = true;
        public bool LineFlag = true;
        public double SymbolSize = 8.0;
        public GraphObj Gradient;

        public ChartAttribute() { }

        public ChartAttribute(Color linecolor, double linewidth, DashStyle linestyle, Color fillcolor)
        {
            LineColor = linecolor;
            LineWidth = linewidth;
            LineStyle = linestyle;
            FillColor = fillcolor;
        }

        /// <summary>Line look only; the fill colour is the line colour.</summary>
        public ChartAttribute(Color linecolor, double linewidth, DashStyle linestyle)
            : this(linecolor, linewidth, linestyle, linecolor) { }

        public ChartAttribute(ChartAttribute source) { Copy(source); }

        public void Copy(ChartAttribute source)
        {
            if (source == null)
                return;
            base.Copy(source);
            LineColor = source.LineColor;
            FillColor = source.FillColor;
            LineWidth = source.LineWidth;
            LineStyle = source.LineStyle;
            FillFlag = source.FillFlag;
            LineFlag = source.LineFlag;
            SymbolSize = source.SymbolSize;
            Gradient = source.Gradient;
        }

        public override object Clone() { return new ChartAttribute(this); }

        /// <summary>The line colour (outline of fills, colour of lines and text).</summary>
        public Color PrimaryColor
        {
            get { return LineColor; }
            set { LineColor = value; }
        }

        public Color GetLineColor() { return LineColor; }
        public void SetLineColor(Color c) { LineColor = c; }
        public Color GetFillColor() { return FillColor; }
        public void SetFillColor(Color c) { FillColor = c; }
        public void SetColor(Color c) { LineColor = c; FillColor = c; }
        public void SetFillFlag(bool flag) { FillFlag = flag; }
        public double GetLineWidth() { return LineWidth; }
        public void SetLineWidth(double w) { LineWidth = w; }
        public double GetSymbolSize() { return SymbolSize; }
        public void SetSymbolSize(double s) { SymbolSize = s; }

        public Pen GetCurrentPen()
        {
            Pen pen = new Pen(LineColor, (float)Math.Max(LineWidth, 0.0));
            pen.DashStyle = LineStyle;
            return pen;
        }

        public static Brush GetCachedBrush(Color c)
        {
            lock (brushes)
            {
                Brush b = (Brush)brushes[c.ToArgb()];
                if (b == null)
                    brushes[c.ToArgb()] = b = new SolidBrush(c);
                return b;
            }
        }

        public static Pen GetCachedPen(Color c, int width)
        {
            lock (pens)
            {
                string key = c.ToArgb() + "/" + width;
                Pen p = (Pen)pens[key];
                if (p == null)
                    pens[key] = p = new Pen(c, width);
                return p;
            }
        }
    }
}
