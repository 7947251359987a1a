// Stand-in for the maker's chart library (com.ixnerel.chart2dnet), written from its callers in rtgraphnet.
// Plots, symbols, shapes, the legend and the data tooltip.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.ixnerel.chart2dnet
{
    /// <summary>Base of the plots: bar geometry (BarOrient 0 = values along x, 1 = along y) and per-channel attributes.</summary>
    public class ChartPlot : GraphObj
    {
        public const int LINE_PLOT = 0;
        public const int BAR_PLOT = 1;
        public const int SCATTER_PLOT = 2;
        public const int STICK_PLOT = 3;
        public const int FINANCIAL_PLOT = 4;

        int barOrient = 1;
        ArrayList segmentAttributes = new ArrayList();
        protected ChartDataset dataset;

        public ChartPlot() { }

        public void Copy(ChartPlot source)
        {
            if (source == null)
                return;
            base.Copy(source);
            barOrient = source.barOrient;
            BarJust = source.BarJust;
            BarWidth = source.BarWidth;
            FillBaseValue = source.FillBaseValue;
            CompositeGraphObj = source.CompositeGraphObj;
            segmentAttributes = new ArrayList(source.segmentAttributes);
            dataset = source.dataset;
        }

        public int BarOrient
        {
            get { return barOrient; }
            set { barOrient = value; }
        }

        public void SetBarOrient(int orient) { barOrient = orient; }

        public int BarJust { get; set; }

        public double BarWidth { get; set; } = 1.0;

        public double FillBaseValue { get; set; }

        /// <summary>True when the plot draws objects of its own inside its Draw.</summary>
        public bool CompositeGraphObj { get; set; }

        public void InitSegmentAttributes(ChartAttribute[] attribs, int n)
        {
            segmentAttributes.Clear();
            for (int i = 0; i < n; i++)
                segmentAttributes.Add(attribs != null && attribs.Length > 0 ? attribs[Math.Min(i, attribs.Length - 1)] : ChartObjAttributes);
        }

        public void InitSegmentAttributes(ChartAttribute attrib, int n)
        {
            segmentAttributes.Clear();
            for (int i = 0; i < n; i++)
                segmentAttributes.Add(new ChartAttribute(attrib ?? ChartObjAttributes));
        }

        public ChartAttribute GetSegmentAttributes(int index)
        {
            if (index >= 0 && index < segmentAttributes.Count)
                return (ChartAttribute)segmentAttributes[index];
            return ChartObjAttributes;
        }

        public virtual void SetDataset(ChartDataset ds) { dataset = ds; }
        public virtual ChartDataset GetDataset() { return dataset; }

        public virtual bool CheckValidPoint(double x, double y, bool valid)
        {
            return valid && (ChartObjScale == null || ChartObjScale.CheckValidPoint(x, y));
        }

        public virtual bool CalcNearestPoint(Point2D testpoint, int nmode, NearestPointData nearestpoint) { return false; }

        /// <summary>Adds the objects a composite plot owns to its view; plain plots own none.</summary>
        public virtual void AddInternalObjects() { }
    }

    /// <summary>One series drawn from a SimpleDataset as a line, bars, symbols or sticks.</summary>
    public class SimplePlot : ChartPlot
    {
        public const int FASTXCLIP = 1;

        ChartAttribute lineAttributes = new ChartAttribute();
        ChartAttribute symbolAttributes = new ChartAttribute();
        bool coordinateSwap;

        public SimplePlot() { ChartObjClipping = 2; }

        public ChartAttribute LineAttributes { get { return lineAttributes; } set { if (value != null) lineAttributes = value; } }
        public ChartAttribute SymbolAttributes { get { return symbolAttributes; } set { if (value != null) symbolAttributes = value; } }

        public int PlotType { get; set; }

        public void SetFastClipMode(int mode) { }

        /// <summary>True draws the data's x values along y and its y values along x.</summary>
        public void SetCoordinateSwap(bool swap) { coordinateSwap = swap; }
        public bool GetCoordinateSwap() { return coordinateSwap; }

        public override void Draw(Graphics g)
        {
            SimpleDataset ds = dataset as SimpleDataset;
            PhysicalCoordinates s = ChartObjScale;
            if (GetChartObjEnable() != 1 || g == null || ds == null || s == null)
                return;
            PrePlot(g);
            int n = ds.NumberDatapoints;
            ArrayList line = new ArrayList();
            using (Pen linePen = lineAttributes.GetCurrentPen())
            {
                for (int i = 0; i <= n; i++)
                {
                    bool valid = i < n && ds.ValidData[i];
                    if (!valid)
                    {
                        if (line.Count > 1 && (PlotType == LINE_PLOT || PlotType == FINANCIAL_PLOT))
                            g.DrawLines(linePen, (PointF[])line.ToArray(typeof(PointF)));
                        line.Clear();
                        continue;
                    }
                    double x = ds.XData[i], y = ds.YData[i];
                    if (coordinateSwap) { double t = x; x = y; y = t; }
                    Point2D p = s.ConvertCoord(0, new Point2D(x, y), 1);
                    line.Add(new PointF((float)p.X, (float)p.Y));
                    if (PlotType == BAR_PLOT)
                        DrawBar(g, s, x, y);
                    else if (PlotType == SCATTER_PLOT || PlotType == STICK_PLOT)
                    {
                        if (PlotType == STICK_PLOT)
                        {
                            Point2D b = s.ConvertCoord(0, coordinateSwap ? new Point2D(FillBaseValue, y) : new Point2D(x, FillBaseValue), 1);
                            g.DrawLine(linePen, (float)b.X, (float)b.Y, (float)p.X, (float)p.Y);
                        }
                        float r = (float)(symbolAttributes.SymbolSize * ResizeMultiplier / 2);
                        g.FillEllipse(ChartAttribute.GetCachedBrush(symbolAttributes.FillColor), (float)p.X - r, (float)p.Y - r, 2 * r, 2 * r);
                    }
                }
            }
        }

        void DrawBar(Graphics g, PhysicalCoordinates s, double x, double y)
        {
            ThePath.Reset();
            if (coordinateSwap)
                s.WRectangle(ThePath, FillBaseValue, y - BarWidth / 2, x - FillBaseValue, BarWidth);
            else
                s.WRectangle(ThePath, x - BarWidth / 2, FillBaseValue, BarWidth, y - FillBaseValue);
            s.SetCurrentAttributes(ChartObjAttributes);
            s.DrawFillPath(g, ThePath);
            ThePath.Reset();
        }
    }

    public class SimpleLineMarkerPlot : SimplePlot
    {
    }

    public class SimpleVersaPlot : SimpleLineMarkerPlot
    {
        public const int QCLINE = LINE_PLOT;
        public const int HISTOGRAM = BAR_PLOT;
        public const int QCAREA = SCATTER_PLOT;
        public const int QCSYMBOL = STICK_PLOT;
        public const int IMPULSE = FINANCIAL_PLOT;

        public SimpleVersaPlot() { }

        public SimpleVersaPlot(PhysicalCoordinates transform, ChartDataset ds, ChartAttribute attrib)
        {
            SetChartObjScale(transform);
            SetDataset(ds);
            if (attrib != null)
            {
                ChartObjAttributes = attrib;
                LineAttributes = new ChartAttribute(attrib);
                SymbolAttributes = new ChartAttribute(attrib);
            }
        }
    }

    /// <summary>The groups of a GroupDataset drawn as lines, each in its segment attributes.</summary>
    public class GroupPlot : ChartPlot
    {
        public GroupPlot() { ChartObjClipping = 2; }

        public void SetDataset(GroupDataset ds) { dataset = ds; }

        public override void Draw(Graphics g)
        {
            GroupDataset ds = dataset as GroupDataset;
            PhysicalCoordinates s = ChartObjScale;
            if (GetChartObjEnable() != 1 || g == null || ds == null || s == null)
                return;
            PrePlot(g);
            int n = ds.NumberDatapoints;
            for (int grp = 0; grp < ds.NumberGroups; grp++)
            {
                if (n < 2)
                    continue;
                PointF[] pts = new PointF[n];
                for (int i = 0; i < n; i++)
                {
                    Point2D p = s.ConvertCoord(0, new Point2D(ds.GetXDataValue(i), ds.GetYDataValue(grp, i)), 1);
                    pts[i] = new PointF((float)p.X, (float)p.Y);
                }
                using (Pen pen = GetSegmentAttributes(grp).GetCurrentPen())
                    g.DrawLines(pen, pts);
            }
        }
    }

    public class GroupVersaPlot : GroupPlot
    {
    }

    /// <summary>A marker of SymbolSize device pixels at a location: 1 square, 2 up and 3 down
    /// triangle, 4 diamond, 5 cross, 6 plus, any other number a circle (0 none).</summary>
    public class ChartSymbol : GraphObj
    {
        int symbolNumber = 11;

        public ChartSymbol() { }

        public ChartSymbol(PhysicalCoordinates transform, int symbol, ChartAttribute attrib)
        {
            SetChartObjScale(transform);
            symbolNumber = symbol;
            ChartObjAttributes = attrib;
            SymbolSize = attrib != null ? attrib.SymbolSize : 8;
        }

        public double SymbolSize { get; set; } = 8;

        /// <summary>Degrees, counter-clockwise.</summary>
        public double SymbolRotation { get; set; }

        public void SetSymbolNumber(int symbol) { symbolNumber = symbol; }
        public void SetSymbolSize(double size) { SymbolSize = size; }

        /// <summary>Location in the coordinate system given by the (whole-number) third argument.</summary>
        public void SetLocation(double x, double y, double postype) { base.SetLocation(x, y, (int)postype); }

        public override void Draw(Graphics g)
        {
            if (GetChartObjEnable() != 1 || g == null || symbolNumber == 0)
                return;
            PrePlot(g);
            Point2D p = ChartObjScale == null ? GetLocation() : GetLocation(0);
            float h = (float)(SymbolSize * ResizeMultiplier / 2);
            GraphicsPath path = ThePath;
            switch (symbolNumber)
            {
                case 1: path.AddRectangle(new RectangleF(-h, -h, 2 * h, 2 * h)); break;
                case 2: path.AddPolygon(new PointF[] { new PointF(0, -h), new PointF(h, h), new PointF(-h, h) }); break;
                case 3: path.AddPolygon(new PointF[] { new PointF(0, h), new PointF(h, -h), new PointF(-h, -h) }); break;
                case 4: path.AddPolygon(new PointF[] { new PointF(0, -h), new PointF(h, 0), new PointF(0, h), new PointF(-h, 0) }); break;
                case 5: path.AddLine(-h, -h, h, h); path.StartFigure(); path.AddLine(-h, h, h, -h); break;
                case 6: path.AddLine(-h, 0, h, 0); path.StartFigure(); path.AddLine(0, -h, 0, h); break;
                default: path.AddEllipse(-h, -h, 2 * h, 2 * h); break;
            }
            using (Matrix m = new Matrix())
            {
                m.Translate((float)p.X, (float)p.Y);
                m.Rotate((float)-SymbolRotation);
                path.Transform(m);
            }
            BoundingBox.Reset();
            BoundingBox.AddPath(path, false);
            if (ChartObjScale != null)
            {
                ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
                ChartObjScale.DrawFillPath(g, path);
            }
            path.Reset();
        }
    }

    /// <summary>An arrow along +x with its tip at the origin, in arrow units times the scale factor.</summary>
    public class Arrow
    {
        double scaleFactor = 1.0;

        public double ArrowShaftLength { get; set; } = 1.0;
        public double ArrowHeadLength { get; set; } = 0.2;
        public double ArrowShaftHalfWidth { get; set; } = 0.02;
        public double ArrowHeadHalfWidth { get; set; } = 0.06;

        public void SetArrowScaleFactor(double factor) { scaleFactor = factor; }

        public GraphicsPath GetArrowShape()
        {
            float s = (float)scaleFactor;
            float hl = (float)ArrowHeadLength * s, sl = (float)ArrowShaftLength * s;
            float hw = (float)ArrowHeadHalfWidth * s, sw = (float)ArrowShaftHalfWidth * s;
            GraphicsPath p = new GraphicsPath();
            p.AddPolygon(new PointF[] {
                new PointF(0, 0), new PointF(-hl, -hw), new PointF(-hl, -sw), new PointF(-hl - sl, -sw),
                new PointF(-hl - sl, sw), new PointF(-hl, sw), new PointF(-hl, hw) });
            return p;
        }
    }

    /// <summary>A device-unit path drawn at a location, turned by a rotation in degrees (counter-clockwise).</summary>
    public class ChartShape : GraphObj
    {
        GraphicsPath shape;
        double shapeRotation;

        public ChartShape(PhysicalCoordinates transform) { SetChartObjScale(transform); }

        public void SetShapeObj(GraphicsPath path) { shape = path; }
        public void SetPositionType(int postype) { PositionType = postype; }
        public void SetShapeCoordsType(int type) { }
        public void SetShapeRotation(double degrees) { shapeRotation = degrees; }

        /// <summary>Adds the placed shape to path and fills it with the object's attributes.</summary>
        public void DrawShape(Graphics g, GraphicsPath path)
        {
            if (shape == null || ChartObjScale == null)
                return;
            Point2D p = GetLocation(0);
            using (GraphicsPath placed = (GraphicsPath)shape.Clone())
            using (Matrix m = new Matrix())
            {
                m.Translate((float)p.X, (float)p.Y);
                m.Rotate((float)-shapeRotation);
                placed.Transform(m);
                path.AddPath(placed, false);
            }
            ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
            ChartObjScale.DrawFillPath(g, path);
        }

        public override void Draw(Graphics g)
        {
            if (GetChartObjEnable() == 1 && g != null)
            {
                PrePlot(g);
                DrawShape(g, ThePath);
                ThePath.Reset();
            }
        }
    }

    /// <summary>One entry of a StandardLegend: a colour swatch of an object and its text.</summary>
    public class LegendItem : GraphObj
    {
        internal string text;
        internal GraphObj item;
        internal Font font;

        public LegendItem(string text, GraphObj item, Font font)
        {
            this.text = text ?? "";
            this.item = item;
            this.font = font ?? GetDefaultChartFont();
        }
    }

    /// <summary>Legend items in a row, placed at a point given in 0-1 units of the view (y from the top).</summary>
    public class StandardLegend : GraphObj
    {
        public const int BORDERCHART = 0;

        ArrayList items = new ArrayList();
        Rectangle2D legendRect;
        Rectangle2D renderedLegendRectangle = new Rectangle2D();

        public StandardLegend(double x, double y, double w, double h, ChartAttribute attrib, int dir)
        {
            legendRect = new Rectangle2D(x, y, w, h);
            SetLocation(x, y);
            if (attrib != null)
                ChartObjAttributes = attrib;
            ZOrder = 60;
        }

        public void AddLegendItem(string text, GraphObj item, Font font) { items.Add(new LegendItem(text, item, font)); }

        public LegendItem this[int index] { get { return (LegendItem)items[index]; } }

        public double LegendHeight { get { return legendRect.Height; } set { legendRect.Height = value; } }

        /// <summary>The device rectangle the legend took when it was last drawn or laid out.</summary>
        public Rectangle2D RenderedLegendRectangle { get { return renderedLegendRectangle; } }

        public override void Draw(Graphics g)
        {
            int enable = GetChartObjEnable();
            if ((enable != 1 && enable != 2) || g == null)
                return;
            Rectangle2D view = ChartObjScale != null ? ChartObjScale.ConvertRect(0, new Rectangle2D(0, 0, 1, 1), 3)
                : new Rectangle2D(0, 0, ChartObjComponent != null ? ChartObjComponent.ClientSize.Width : 0, ChartObjComponent != null ? ChartObjComponent.ClientSize.Height : 0);
            Point2D at = GetLocation();
            double x0 = view.X + at.X * view.Width, y0 = view.Y + at.Y * view.Height;
            double x = x0 + 4, height = 0;
            bool paint = enable == 1;
            if (paint)
                PrePlot(g);
            foreach (LegendItem li in items)
            {
                if (li.ChartObjEnable != 1)
                    continue;
                Font font = new Font(li.font.FontFamily, (float)Math.Max(1.0, li.font.Size * ResizeMultiplier), li.font.Style, li.font.Unit);
                SizeF size = g.MeasureString(li.text, font);
                float box = size.Height * 0.7f;
                if (paint)
                {
                    ChartAttribute a = li.item != null ? li.item.ChartObjAttributes : ChartObjAttributes;
                    g.FillRectangle(ChartAttribute.GetCachedBrush(a.FillFlag ? a.FillColor : a.LineColor), (float)x, (float)(y0 + 2 + (size.Height - box) / 2), box, box);
                    g.DrawString(li.text, font, ChartAttribute.GetCachedBrush(Color.Black), (float)(x + box + 3), (float)(y0 + 2));
                }
                x += box + 3 + size.Width + 10;
                height = Math.Max(height, size.Height + 4);
            }
            renderedLegendRectangle = new Rectangle2D(x0, y0, x - x0, height);
            if (paint && ChartObjAttributes.LineFlag && items.Count > 0)
                using (Pen pen = ChartObjAttributes.GetCurrentPen())
                    g.DrawRectangle(pen, (float)x0, (float)y0, (float)(x - x0), (float)height);
            BoundingBox.Reset();
            BoundingBox.AddRectangle(renderedLegendRectangle.GetRectangleF());
        }
    }

    /// <summary>Tooltip settings for data points; the stand-in shows no tooltip.</summary>
    public class DataToolTip : GraphObj
    {
        public const int STANDARDTOOLTIP = 0;

        NumericLabel xValueTemplate = new NumericLabel();
        NumericLabel yValueTemplate = new NumericLabel();
        ChartText textTemplate = new ChartText();
        ChartSymbol toolTipSymbol = new ChartSymbol();

        public DataToolTip(ChartView component) { SetChartObjComponent(component); }

        public NumericLabel XValueTemplate { get { return xValueTemplate; } }
        public NumericLabel YValueTemplate { get { return yValueTemplate; } }
        public ChartText TextTemplate { get { return textTemplate; } }
        public ChartSymbol GetToolTipSymbol() { return toolTipSymbol; }
        public void SetDataToolTipFormat(int format) { }
        public void SetEnable(bool enable) { ChartObjEnable = enable ? 1 : 0; }
    }
}
