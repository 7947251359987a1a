// Stand-in for the maker's chart library (com.ixnerel.chart2dnet), written from its callers in rtgraphnet.
// Axes, their tick marks and labels, grids and backgrounds. Tick and label direction: 0 the negative
// side (below an x axis, left of a y axis), 1 both sides, 2 the positive side.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.ixnerel.chart2dnet
{
    /// <summary>Round limits and tick spacing for a range.</summary>
    public class LinearAutoScale
    {
        double finalMin, finalMax, tickInterval, labelsOrigin;
        int minorTicksPerMajor;

        /// <summary>A non-zero round mode widens that end out to a major tick.</summary>
        public LinearAutoScale(double min, double max, int roundmin, int roundmax)
        {
            if (max < min) { double t = min; min = max; max = t; }
            double range = max - min;
            if (range <= 0 || double.IsNaN(range) || double.IsInfinity(range))
                range = Math.Abs(min) > 0 && !double.IsInfinity(min) ? Math.Abs(min) : 1.0;
            double raw = range / 5.0;
            double mag = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double m = raw / mag;
            double major;
            if (m < 1.5) { major = 1 * mag; minorTicksPerMajor = 5; }
            else if (m < 3.5) { major = 2 * mag; minorTicksPerMajor = 4; }
            else if (m < 7.5) { major = 5 * mag; minorTicksPerMajor = 5; }
            else { major = 10 * mag; minorTicksPerMajor = 5; }
            finalMin = roundmin != 0 ? Math.Floor(min / major) * major : min;
            finalMax = roundmax != 0 ? Math.Ceiling(max / major) * major : max;
            if (finalMax == finalMin) finalMax = finalMin + major;
            tickInterval = major / minorTicksPerMajor;
            labelsOrigin = Math.Ceiling(finalMin / major - 1e-9) * major;
        }

        public double GetFinalMin() { return finalMin; }
        public double GetFinalMax() { return finalMax; }
        public double GetTickInterval() { return tickInterval; }
        public double GetLabelsOrigin() { return labelsOrigin; }
        public int GetAxisMinorTicksPerMajor() { return minorTicksPerMajor; }
    }

    public class Axis : GraphObj
    {
        public const int X_AXIS = 0;
        public const int Y_AXIS = 1;
        public const int XAXIS = 0;
        public const int YAXIS = 1;
        public const int NEGATIVE = 0;

        int axisType;
        double axisMin, axisMax = 1.0, axisIntercept, axisTickSpace, axisTickOrigin;
        int axisMinorTicksPerMajor = 5;
        double axisMajorTickLength = 8, axisMinorTickLength = 4;
        int axisTickDir;
        bool axisLineEnable = true, axisTicksEnable = true;
        double normIntercept;
        ArrayList axisTicksArrayList = new ArrayList();

        public Axis() { ChartObjType = ChartConst.ChartObjAxisType; }

        public Axis(PhysicalCoordinates transform, int axistype) : this()
        {
            axisType = axistype;
            SetChartObjScale(transform);
            if (transform != null)
                CalcAutoAxis();
        }

        public void Copy(Axis source)
        {
            if (source == null)
                return;
            base.Copy(source);
            axisType = source.axisType; axisMin = source.axisMin; axisMax = source.axisMax;
            axisIntercept = source.axisIntercept; axisTickSpace = source.axisTickSpace; axisTickOrigin = source.axisTickOrigin;
            axisMinorTicksPerMajor = source.axisMinorTicksPerMajor;
            axisMajorTickLength = source.axisMajorTickLength; axisMinorTickLength = source.axisMinorTickLength;
            axisTickDir = source.axisTickDir; axisLineEnable = source.axisLineEnable; axisTicksEnable = source.axisTicksEnable;
            normIntercept = source.normIntercept;
        }

        public override object Clone()
        {
            Axis a = (Axis)base.Clone();
            a.axisTicksArrayList = new ArrayList();
            a.Copy(this);
            return a;
        }

        public int AxisType { get { return axisType; } set { axisType = value; } }
        public double AxisMin { get { return axisMin; } set { axisMin = value; } }
        public double AxisMax { get { return axisMax; } set { axisMax = value; } }
        public double AxisIntercept { get { return axisIntercept; } set { axisIntercept = value; } }
        public double AxisTickSpace { get { return axisTickSpace; } set { axisTickSpace = value; } }
        public double AxisTickOrigin { get { return axisTickOrigin; } set { axisTickOrigin = value; } }
        public int AxisMinorTicksPerMajor { get { return axisMinorTicksPerMajor; } set { axisMinorTicksPerMajor = Math.Max(1, value); } }
        public double AxisMajorTickLength { get { return axisMajorTickLength; } set { axisMajorTickLength = value; } }
        public double AxisMinorTickLength { get { return axisMinorTickLength; } set { axisMinorTickLength = value; } }
        public int AxisTickDir { get { return axisTickDir; } set { axisTickDir = value; } }
        public bool AxisLineEnable { get { return axisLineEnable; } set { axisLineEnable = value; } }
        public bool AxisTicksEnable { get { return axisTicksEnable; } set { axisTicksEnable = value; } }

        /// <summary>The tick marks, in device units, from the last layout.</summary>
        public ArrayList AxisTicksArrayList { get { return axisTicksArrayList; } }

        public double GetAxisMin() { return axisMin; }
        public double GetAxisMax() { return axisMax; }
        public int GetAxisTickDir() { return axisTickDir; }
        public void SetAxisTickDir(int dir) { axisTickDir = dir; }
        public void SetAxisTickSpace(double space) { axisTickSpace = space; }
        public void SetAxisMinorTicksPerMajor(int n) { AxisMinorTicksPerMajor = n; }
        public double GetAxisMajorTickLength() { return axisMajorTickLength; }
        public double GetAxisMinorTickLength() { return axisMinorTickLength; }

        public void SetAxisLimits(double min, double max) { axisMin = min; axisMax = max; }

        public void SetAxisTicks(double origin, double spacing, int ticksPerMajor)
        {
            axisTickOrigin = origin;
            axisTickSpace = spacing;
            AxisMinorTicksPerMajor = ticksPerMajor;
        }

        public void SetAxisTicks(double origin, double spacing, int ticksPerMajor, double minorLength, double majorLength, int tickDir)
        {
            SetAxisTicks(origin, spacing, ticksPerMajor);
            axisMinorTickLength = minorLength;
            axisMajorTickLength = majorLength;
            axisTickDir = tickDir;
        }

        public void ResetAxisTicks() { axisTicksArrayList.Clear(); }

        public void AddAxisTick(Point2D start, Point2D stop, double value, int ticktype)
        {
            axisTicksArrayList.Add(new TickMark(start, stop, value, ticktype));
        }

        /// <summary>Limits and ticks from the scale; the axis crosses the other axis at its start.</summary>
        public virtual void CalcAutoAxis()
        {
            PhysicalCoordinates s = ChartObjScale;
            if (s == null)
                return;
            bool x = axisType == X_AXIS;
            double min = x ? s.ScaleMinX : s.ScaleMinY, max = x ? s.ScaleMaxX : s.ScaleMaxY;
            LinearAutoScale a = new LinearAutoScale(min, max, 0, 0);
            SetAxisLimits(min, max);
            SetAxisTicks(a.GetLabelsOrigin(), a.GetTickInterval(), a.GetAxisMinorTicksPerMajor());
            axisIntercept = x ? s.ScaleStartY : s.ScaleStartX;
        }

        double OtherStart() { return axisType == X_AXIS ? ChartObjScale.ScaleStartY : ChartObjScale.ScaleStartX; }
        double OtherStop() { return axisType == X_AXIS ? ChartObjScale.ScaleStopY : ChartObjScale.ScaleStopX; }

        /// <summary>Remembers where the intercept sits as a fraction of the other axis's scale.</summary>
        public void CalcAxisNormIntercept()
        {
            if (ChartObjScale == null)
                return;
            double span = OtherStop() - OtherStart();
            normIntercept = span == 0 ? 0 : (axisIntercept - OtherStart()) / span;
        }

        /// <summary>Puts the intercept back at the fraction CalcAxisNormIntercept saved, on the current scale.</summary>
        public void RestoreAxisNormIntercept()
        {
            if (ChartObjScale != null)
                axisIntercept = OtherStart() + normIntercept * (OtherStop() - OtherStart());
        }

        /// <summary>Labels for this axis: elapsed times on an elapsed-time scale, numbers (times of day
        /// on a time scale) otherwise.</summary>
        public AxisLabels GetCompatibleAxisLabels()
        {
            AxisLabels labels;
            if (ChartObjScale != null && ChartObjScale.ScaleType(axisType) == ELAPSED_TIME_SCALE)
                labels = new ElapsedTimeAxisLabels(this);
            else
            {
                labels = new NumericAxisLabels();
                labels.SetBaseAxis(this);
            }
            return labels;
        }

        Point2D AxisPoint(double value)
        {
            return axisType == X_AXIS
                ? ChartObjScale.ConvertCoord(0, new Point2D(value, axisIntercept), 1)
                : ChartObjScale.ConvertCoord(0, new Point2D(axisIntercept, value), 1);
        }

        /// <summary>Works out the tick marks (device units) from the limits, origin and spacing.</summary>
        internal void BuildAxisTicks()
        {
            ResetAxisTicks();
            if (ChartObjScale == null)
                return;
            double min = Math.Min(axisMin, axisMax), max = Math.Max(axisMin, axisMax);
            double space = axisTickSpace;
            if (!(space > 0) || (max - min) / space > 2000)
                return;
            double rm = ResizeMultiplier;
            long kfirst = (long)Math.Ceiling((min - axisTickOrigin) / space - 1e-9);
            for (long k = kfirst; ; k++)
            {
                double v = axisTickOrigin + k * space;
                if (v > max + space * 1e-9)
                    break;
                bool major = k % axisMinorTicksPerMajor == 0;
                double len = (major ? axisMajorTickLength : axisMinorTickLength) * rm;
                Point2D p = AxisPoint(v);
                // Device offsets of the tick's two ends from the axis point.
                double a = axisTickDir == 1 ? -len / 2 : axisTickDir == 2 ? -len : 0;
                double b = axisTickDir == 1 ? len / 2 : axisTickDir == 2 ? 0 : len;
                Point2D start, stop;
                if (axisType == X_AXIS)
                {
                    start = new Point2D(p.X, p.Y + b);
                    stop = new Point2D(p.X, p.Y + a);
                }
                else
                {
                    start = new Point2D(p.X - b, p.Y);
                    stop = new Point2D(p.X - a, p.Y);
                }
                AddAxisTick(start, stop, v, major ? ChartSupport.MAJORTICK : ChartSupport.MINORTICK);
            }
        }

        /// <summary>Draws the axis line and ticks; in enable state 2 (or with no Graphics) only lays them out.</summary>
        public override void Draw(Graphics g)
        {
            if (ChartObjScale == null)
                return;
            BuildAxisTicks();
            Point2D p1 = AxisPoint(axisMin), p2 = AxisPoint(axisMax);
            BoundingBox.Reset();
            BoundingBox.AddLine((float)p1.X, (float)p1.Y, (float)p2.X, (float)p2.Y);
            foreach (TickMark t in axisTicksArrayList)
                BoundingBox.AddLine((float)t.GetTickStart().X, (float)t.GetTickStart().Y, (float)t.GetTickStop().X, (float)t.GetTickStop().Y);
            if (GetChartObjEnable() != 1 || g == null)
                return;
            PrePlot(g);
            using (Pen pen = ChartObjAttributes.GetCurrentPen())
            {
                if (axisLineEnable)
                    g.DrawLine(pen, (float)p1.X, (float)p1.Y, (float)p2.X, (float)p2.Y);
                if (axisTicksEnable)
                    foreach (TickMark t in axisTicksArrayList)
                        g.DrawLine(pen, (float)t.GetTickStart().X, (float)t.GetTickStart().Y, (float)t.GetTickStop().X, (float)t.GetTickStop().Y);
            }
        }
    }

    public class LinearAxis : Axis
    {
        public LinearAxis() { ChartObjType = ChartConst.ChartObjAxisWithCurvesType; }

        public LinearAxis(PhysicalCoordinates transform, int axistype) : base(transform, axistype)
        {
            ChartObjType = ChartConst.ChartObjAxisWithCurvesType;
        }

        public LinearAxis(PhysicalCoordinates transform, int axistype, double min, double max) : this(transform, axistype)
        {
            LinearAutoScale a = new LinearAutoScale(min, max, 0, 0);
            SetAxisLimits(min, max);
            SetAxisTicks(a.GetLabelsOrigin(), a.GetTickInterval(), a.GetAxisMinorTicksPerMajor());
        }
    }

    /// <summary>Text at the major ticks of a base axis.</summary>
    public class AxisLabels : GraphObj
    {
        public const int NEGAXISLABELS = 0;
        public const int DEFAULT = 1;

        Axis baseAxis;
        Font textFont = GetDefaultChartFont();
        int axisLabelsDir;
        int decimalPos = -1;

        public AxisLabels() { ZOrder = 55; }

        public Axis BaseAxis { get { return baseAxis; } }

        public void SetBaseAxis(Axis axis)
        {
            baseAxis = axis;
            if (axis != null && ChartObjScale == null)
                SetChartObjScale(axis.ChartObjScale);
        }

        public Font TextFont { get { return textFont; } set { if (value != null) textFont = value; } }
        public void SetTextFont(Font font) { TextFont = font; }

        public int AxisLabelsDir { get { return axisLabelsDir; } set { axisLabelsDir = value; } }
        public void SetAxisLabelsDir(int dir) { axisLabelsDir = dir; }

        /// <summary>Decimals shown; -1 picks them from the tick spacing.</summary>
        public void SetAxisLabelsDecimalPos(int n) { decimalPos = n; }

        public int OverlapLabelMode { get; set; }
        public int AxisLabelsEnds { get; set; }

        /// <summary>Takes the label direction from the base axis's tick direction.</summary>
        public void CalcAutoAxisLabels()
        {
            if (baseAxis != null)
                axisLabelsDir = baseAxis.AxisTickDir == 2 ? 2 : 0;
        }

        protected virtual string FormatLabel(double value)
        {
            if (baseAxis.ChartObjScale.ScaleType(baseAxis.AxisType) == TIME_SCALE)
            {
                ChartCalendar c = new ChartCalendar();
                c.SetCalendarMsecs((long)Math.Round(value));
                return c.DateTimeValue.ToString("HH:mm:ss");
            }
            int n = decimalPos;
            if (n < 0)
            {
                double space = baseAxis == null ? 1 : baseAxis.AxisTickSpace * baseAxis.AxisMinorTicksPerMajor;
                n = space > 0 ? Math.Max(0, (int)Math.Ceiling(-Math.Log10(space) - 1e-9)) : 0;
            }
            if (Math.Abs(value) < 1e-12) value = 0;
            return value.ToString("F" + Math.Min(n, 10));
        }

        public override void Draw(Graphics g)
        {
            int enable = GetChartObjEnable();
            if (baseAxis == null || baseAxis.ChartObjScale == null || (enable != 1 && enable != 2))
                return;
            if (baseAxis.AxisTicksArrayList.Count == 0)
                baseAxis.BuildAxisTicks();
            Font font = new Font(textFont.FontFamily, (float)Math.Max(1.0, textFont.Size * ResizeMultiplier), textFont.Style, textFont.Unit);
            bool paint = enable == 1 && g != null;
            if (paint)
                PrePlot(g);
            BoundingBox.Reset();
            double gap = baseAxis.GetAxisMajorTickLength() * ResizeMultiplier + 2;
            bool xaxis = baseAxis.AxisType == Axis.X_AXIS;
            RectangleF last = RectangleF.Empty;
            foreach (TickMark t in baseAxis.AxisTicksArrayList)
            {
                if (t.GetTickType() != ChartSupport.MAJORTICK)
                    continue;
                string s = FormatLabel(t.GetTickValue());
                SizeF size = g != null ? g.MeasureString(s, font) : (SizeF)System.Windows.Forms.TextRenderer.MeasureText(s, font);
                Point2D a = baseAxis.ChartObjScale.ConvertCoord(0, xaxis ? new Point2D(t.GetTickValue(), baseAxis.AxisIntercept) : new Point2D(baseAxis.AxisIntercept, t.GetTickValue()), 1);
                double x, y;
                if (xaxis)
                {
                    x = a.X - size.Width / 2;
                    y = axisLabelsDir == 2 ? a.Y - gap - size.Height : a.Y + gap;
                }
                else
                {
                    y = a.Y - size.Height / 2;
                    x = axisLabelsDir == 2 ? a.X + gap : a.X - gap - size.Width;
                }
                // A label that would overlap the one before it is left out.
                RectangleF box = new RectangleF((float)x, (float)y, size.Width, size.Height);
                if (box.IntersectsWith(last))
                    continue;
                last = box;
                BoundingBox.AddRectangle(box);
                if (paint)
                    g.DrawString(s, font, ChartAttribute.GetCachedBrush(LineColor), (float)x, (float)y);
            }
        }
    }

    public class NumericAxisLabels : AxisLabels
    {
    }

    /// <summary>Axis labels for millisecond values, shown as elapsed [d.]hh:mm:ss.</summary>
    public class ElapsedTimeAxisLabels : AxisLabels
    {
        public ElapsedTimeAxisLabels(Axis axis) { SetBaseAxis(axis); }

        protected override string FormatLabel(double value)
        {
            ElapsedTimeLabel l = new ElapsedTimeLabel();
            l.SetTimeValue(TimeSpan.FromMilliseconds(value));
            return l.GetTextString();
        }
    }

    /// <summary>Lines across the plot area at the ticks of one of two axes.</summary>
    public class Grid : GraphObj
    {
        public const int XAXIS_GRID = 0;
        public const int YAXIS_GRID = 1;
        public const int FIRST = 0;
        public const int SECOND = 1;
        public const int MAJOR_GRID = 1;
        public const int MAJORGRID = 1;

        Axis xAxis, yAxis;
        int gridAxis, gridType = 1;

        public Grid()
        {
            ZOrder = 15;
            ChartObjAttributes = new ChartAttribute(Color.LightGray, 1, DashStyle.Dot, Color.LightGray);
        }

        public Grid(Axis xaxis, Axis yaxis, int axis, int type) : this()
        {
            xAxis = xaxis;
            yAxis = yaxis;
            gridAxis = axis;
            gridType = type;
            SetChartObjScale(xaxis != null ? xaxis.ChartObjScale : yaxis != null ? yaxis.ChartObjScale : null);
        }

        public override void Draw(Graphics g)
        {
            Axis axis = gridAxis == XAXIS_GRID ? xAxis : yAxis;
            PhysicalCoordinates s = ChartObjScale;
            if (GetChartObjEnable() != 1 || g == null || axis == null || s == null)
                return;
            if (axis.AxisTicksArrayList.Count == 0)
                axis.BuildAxisTicks();
            PrePlot(g);
            ThePath.Reset();
            foreach (TickMark t in axis.AxisTicksArrayList)
            {
                if (gridType == MAJOR_GRID && t.GetTickType() != ChartSupport.MAJORTICK)
                    continue;
                double v = t.GetTickValue();
                if (gridAxis == XAXIS_GRID)
                    s.WLineAbs(ThePath, v, s.ScaleStartY, v, s.ScaleStopY);
                else
                    s.WLineAbs(ThePath, s.ScaleStartX, v, s.ScaleStopX, v);
                ThePath.StartFigure();
            }
            using (Pen pen = ChartObjAttributes.GetCurrentPen())
                s.DrawPath(g, pen, ThePath);
            ThePath.Reset();
        }
    }

    /// <summary>A fill of the whole view (GRAPH) or of the plot area (PLOT).</summary>
    public class Background : GraphObj
    {
        public const int GRAPH_BACKGROUND = 0;
        public const int PLOT_BACKGROUND = 1;
        public const int GRAPH = 0;
        public const int PLOT = 1;
        public const int EXTERIOR = 0;
        public const int INTERIOR = 1;

        int backgroundType;

        public Background()
        {
            ZOrder = 10;
            ChartObjAttributes.LineFlag = false;
        }

        public Background(PhysicalCoordinates transform, int type, Color color) : this()
        {
            SetChartObjScale(transform);
            backgroundType = type;
            ChartObjAttributes.FillColor = color;
            ChartObjAttributes.LineColor = color;
        }

        public Color FillColor
        {
            get { return ChartObjAttributes.FillColor; }
            set { ChartObjAttributes.FillColor = value; }
        }

        public override void Draw(Graphics g)
        {
            PhysicalCoordinates s = ChartObjScale;
            if (GetChartObjEnable() != 1 || g == null || s == null)
                return;
            PrePlot(g);
            Rectangle2D r = backgroundType == GRAPH_BACKGROUND
                ? s.ConvertRect(0, new Rectangle2D(0, 0, 1, 1), 3) : s.GetPlotRect();
            g.FillRectangle(ChartAttribute.GetCachedBrush(FillColor), r.GetRectangleF());
            if (ChartObjAttributes.LineFlag)
                using (Pen pen = ChartObjAttributes.GetCurrentPen())
                    g.DrawRectangle(pen, (float)r.X, (float)r.Y, (float)r.Width, (float)r.Height);
            BoundingBox.Reset();
            BoundingBox.AddRectangle(r.GetRectangleF());
        }
    }
}
