// Stand-in for the maker's chart library (com.ixnerel.chart2dnet), written from its callers in rtgraphnet.
// Text objects: ChartText and its labels and titles. They measure and draw their text, with fonts
// scaled by ResizeMultiplier. Justification: X 0 left/1 centre/2 right, Y 0 bottom/1 centre/2 top
// (the point is at the text's bottom, centre or top); TextNudge moves the text in device pixels.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.ixnerel.chart2dnet
{
    public class ChartText : GraphObj
    {
        public const bool SOLIDTEXT = true;
        public const bool TRANSPARENT = false;

        Font textFont = GetDefaultChartFont();
        Font resizedFont;
        string textString = "";
        bool textBgMode;
        bool textBoxMode;
        Color textBgColor = Color.White;
        Point2D textNudge = new Point2D();
        int xJust, yJust;
        Rectangle2D textBox = new Rectangle2D();

        public ChartText() { ZOrder = 60; }

        public ChartText(PhysicalCoordinates transform, Font font, string text) : this()
        {
            SetChartObjScale(transform);
            if (font != null)
                textFont = font;
            textString = text ?? "";
        }

        public void Copy(ChartText source)
        {
            if (source == null)
                return;
            base.Copy(source);
            textFont = source.textFont;
            // A copy shows the text the source shows (a label's formatted value).
            textString = source.GetTextString() ?? "";
            textBgMode = source.textBgMode;
            textBoxMode = source.textBoxMode;
            textBgColor = source.textBgColor;
            textNudge = new Point2D(source.textNudge.X, source.textNudge.Y);
            xJust = source.xJust;
            yJust = source.yJust;
        }

        public override object Clone()
        {
            ChartText t = (ChartText)base.Clone();
            t.Copy(this);
            return t;
        }

        public Font TextFont
        {
            get { return textFont; }
            set { if (value != null) { textFont = value; resizedFont = null; } }
        }

        public void SetTextFont(Font font) { TextFont = font; }

        public string TextString
        {
            get { return textString; }
            set { textString = value ?? ""; }
        }

        public void SetTextString(string s) { TextString = s; }

        /// <summary>The text drawn: the string itself; labels format their value.</summary>
        public virtual string GetTextString() { return textString; }

        public bool TextBgMode
        {
            get { return textBgMode; }
            set { textBgMode = value; }
        }

        public void SetTextBgMode(bool mode) { textBgMode = mode; }
        public bool GetTextBgMode() { return textBgMode; }
        public void SetTextBoxMode(bool mode) { textBoxMode = mode; }
        public bool GetTextBoxMode() { return textBoxMode; }

        public Color TextBgColor
        {
            get { return textBgColor; }
            set { textBgColor = value; }
        }

        public Point2D TextNudge
        {
            get { return textNudge; }
            set { textNudge = value ?? new Point2D(); }
        }

        public void SetTextNudge(double x, double y) { textNudge = new Point2D(x, y); }

        public int XJust
        {
            get { return xJust; }
            set { xJust = value; }
        }

        public int YJust
        {
            get { return yJust; }
            set { yJust = value; }
        }

        public void SetXJust(int just) { xJust = just; }
        public int GetXJust() { return xJust; }
        public void SetYJust(int just) { yJust = just; }
        public int GetYJust() { return yJust; }

        /// <summary>Makes the font scaled by ResizeMultiplier the one the text (and GetStringX) uses.</summary>
        public void SetResizedTextFont()
        {
            resizedFont = new Font(textFont.FontFamily, (float)Math.Max(1.0, textFont.Size * ResizeMultiplier), textFont.Style, textFont.Unit);
            if (ChartObjScale != null)
                ChartObjScale.SetCurrentFont(resizedFont);
        }

        public Font GetResizedTextFont()
        {
            if (resizedFont == null || Math.Abs(resizedFont.Size - textFont.Size * ResizeMultiplier) > 0.01)
                SetResizedTextFont();
            return resizedFont;
        }

        /// <summary>The device rectangle the text takes, from the last layout.</summary>
        public Rectangle2D GetTextBox() { return textBox; }

        /// <summary>Lays the text out without drawing it, so GetTextBox and the bounding box are valid.</summary>
        public void PreCalcTextBoundingBox(Graphics g) { LayoutText(g); }

        /// <summary>The device point the justification refers to.</summary>
        protected virtual Point2D GetAnchor(Graphics g)
        {
            if (ChartObjScale == null)
                return GetLocation();
            return GetLocation(0);
        }

        protected SizeF MeasureText(Graphics g, string s, Font font)
        {
            if (g == null)
                return System.Windows.Forms.TextRenderer.MeasureText(s, font);
            return g.MeasureString(s, font, PointF.Empty, StringFormat.GenericTypographic);
        }

        protected Rectangle2D LayoutText(Graphics g)
        {
            Font font = GetResizedTextFont();
            string s = GetTextString() ?? "";
            SizeF size = MeasureText(g, s.Length == 0 ? " " : s, font);
            Point2D p = GetAnchor(g);
            double x = p.X + textNudge.X, y = p.Y + textNudge.Y;
            if (xJust == 1) x -= size.Width / 2.0;
            else if (xJust == 2) x -= size.Width;
            if (yJust == 1) y -= size.Height / 2.0;
            else if (yJust == 0) y -= size.Height;
            textBox = new Rectangle2D(x, y, size.Width, size.Height);
            BoundingBox.Reset();
            BoundingBox.AddRectangle(textBox.GetRectangleF());
            return textBox;
        }

        public override void Draw(Graphics g)
        {
            int enable = GetChartObjEnable();
            if (enable != 1 && enable != 2)
                return;
            if (enable == 2 || g == null)
            {
                LayoutText(g);
                return;
            }
            PrePlot(g);
            Rectangle2D r = LayoutText(g);
            RectangleF rf = r.GetRectangleF();
            if (textBgMode)
                g.FillRectangle(ChartAttribute.GetCachedBrush(textBgColor), RectangleF.Inflate(rf, 1f, 1f));
            if (textBoxMode)
                g.DrawRectangle(ChartAttribute.GetCachedPen(LineColor, 1), rf.X - 1, rf.Y - 1, rf.Width + 2, rf.Height + 2);
            g.DrawString(GetTextString() ?? "", GetResizedTextFont(), ChartAttribute.GetCachedBrush(LineColor), rf.X, rf.Y, StringFormat.GenericTypographic);
        }

        /// <summary>A device point inside the text's last laid-out box.</summary>
        public override bool CheckIntersection(Point2D testpoint, NearestPointData np)
        {
            return testpoint != null && textBox.Contains(testpoint.X, testpoint.Y);
        }
    }

    /// <summary>Text that shows a number (NumericValue with DecimalPos decimals) or a string.</summary>
    public class ChartLabel : ChartText
    {
        double numericValue;
        int decimalPos = 1;

        public double NumericValue
        {
            get { return numericValue; }
            set { numericValue = value; }
        }

        public void SetNumericValue(double value) { numericValue = value; }

        public int DecimalPos
        {
            get { return decimalPos; }
            set { decimalPos = Math.Max(0, value); }
        }

        internal string FormatNumber(double value)
        {
            return value.ToString("F" + decimalPos);
        }
    }

    public class NumericLabel : ChartLabel
    {
        public override string GetTextString() { return FormatNumber(NumericValue); }
    }

    public class StringLabel : ChartLabel
    {
    }

    /// <summary>A date/time; TimeFormat 20 and above shows the date, below 20 the time of day.</summary>
    public class TimeLabel : ChartLabel
    {
        ChartCalendar timeValue = new ChartCalendar();

        public ChartCalendar TimeValue
        {
            get { return timeValue; }
            set { if (value != null) timeValue = value; }
        }

        public void SetTimeValue(ChartCalendar value) { TimeValue = value; }

        public int TimeFormat { get; set; }

        public override string GetTextString()
        {
            return timeValue.DateTimeValue.ToString(TimeFormat >= 20 ? "MM/dd/yyyy" : "HH:mm:ss");
        }
    }

    /// <summary>A time span shown as [d.]hh:mm:ss.</summary>
    public class ElapsedTimeLabel : ChartLabel
    {
        TimeSpan timeValue;

        public TimeSpan TimeValue
        {
            get { return timeValue; }
            set { timeValue = value; }
        }

        public void SetTimeValue(TimeSpan value) { timeValue = value; }

        public override string GetTextString()
        {
            TimeSpan t = timeValue.Duration();
            string s = (t.Days > 0 ? t.Days + "." : "") + t.Hours.ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
            return timeValue < TimeSpan.Zero ? "-" + s : s;
        }
    }

    /// <summary>A title: the header at the top of the view, the subhead just above the plot area, the
    /// footer at the bottom of the view; centred.</summary>
    public class ChartTitle : ChartText
    {
        public const int SUBHEAD = 1;
        public const int FOOTER = 2;

        int titleType;

        public ChartTitle() { }

        public ChartTitle(PhysicalCoordinates transform, Font font, string text) : base(transform, font, text) { }

        public ChartTitle(PhysicalCoordinates transform, Font font, string text, int type, int just) : base(transform, font, text)
        {
            titleType = type;
        }

        protected override Point2D GetAnchor(Graphics g)
        {
            XJust = 1;
            if (ChartObjScale == null)
                return GetLocation();
            Point2D top = ChartObjScale.ConvertCoord(0, new Point2D(0.5, 1.0), 3);
            if (titleType == FOOTER)
            {
                YJust = 0;
                return ChartObjScale.ConvertCoord(0, new Point2D(0.5, 0.0), 3);
            }
            if (titleType == SUBHEAD)
            {
                YJust = 0;
                return new Point2D(top.X, ChartObjScale.GetPlotRect().GetY() - 2);
            }
            YJust = 2;
            return new Point2D(top.X, top.Y + 2);
        }
    }

    /// <summary>The title of an axis: under an x axis, left of a y axis (drawn vertically).</summary>
    public class AxisTitle : ChartText
    {
        Axis baseAxis;

        public AxisTitle() { }

        public AxisTitle(Axis axis, Font font, string text) : base(axis == null ? null : axis.ChartObjScale, font, text)
        {
            baseAxis = axis;
        }

        bool Vertical { get { return baseAxis != null && baseAxis.AxisType == Axis.Y_AXIS; } }

        protected override Point2D GetAnchor(Graphics g)
        {
            PhysicalCoordinates scale = baseAxis == null ? null : baseAxis.ChartObjScale;
            if (scale == null)
                return GetLocation();
            SetChartObjScale(scale);
            Rectangle2D plot = scale.GetPlotRect();
            double fh = GetResizedTextFont().GetHeight();
            XJust = 1;
            YJust = 2;
            if (Vertical)
                return new Point2D(scale.ConvertCoord(0, new Point2D(0, 0), 3).X + 2 + fh / 2, plot.Y + plot.Height / 2);
            double below = plot.Y + plot.Height + baseAxis.GetAxisMajorTickLength() * ResizeMultiplier + 1.3 * fh;
            return new Point2D(plot.X + plot.Width / 2, below);
        }

        public override void Draw(Graphics g)
        {
            if (!Vertical)
            {
                base.Draw(g);
                return;
            }
            int enable = GetChartObjEnable();
            if (enable != 1 && enable != 2)
                return;
            // Vertical text: the box turns on its centre.
            Rectangle2D r = LayoutText(g);
            double cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
            Rectangle2D v = new Rectangle2D(cx - r.Height / 2, cy - r.Width / 2, r.Height, r.Width);
            BoundingBox.Reset();
            BoundingBox.AddRectangle(v.GetRectangleF());
            if (enable != 1 || g == null)
                return;
            PrePlot(g);
            GraphicsState state = g.Save();
            g.TranslateTransform((float)cx, (float)cy);
            g.RotateTransform(-90);
            g.DrawString(GetTextString() ?? "", GetResizedTextFont(), ChartAttribute.GetCachedBrush(LineColor),
                (float)(-r.Width / 2), (float)(-r.Height / 2), StringFormat.GenericTypographic);
            g.Restore(state);
        }
    }
}
