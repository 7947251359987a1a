/*
 * Draws a real-time indicator with one bar position per channel of process values: positions are
 * spaced along one axis, and each channel's current value is shown along the other axis,
 * horizontally when BarOrient is 0 and vertically otherwise. Draw checks the enable flag and
 * ErrorCheck, runs PrePlot, then walks the channels using the shared ThePath, filling each shape
 * and resetting the path before the next. IndicatorSubType chooses the look: a solid bar with an
 * optional end bulb, a row of segments, only the last of those segments, or a pointer symbol, each
 * over an optional background track. CheckIntersection uses the same bar geometry for hit testing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.ixnerel.chart2dnet;
namespace com.ixnerel.rtgraphnet {
    /// <summary>
    /// Displays a multi-channel bar based indicator
    /// </summary>
    public class RTMultiBarIndicator : RTMultiValueIndicator {
        /// <summary>
        /// Added to every channel's position across the bars, shifting the whole group. The default
        /// GetCustomBarOffset also returns it, and the segmented modes add that result to the bar
        /// rectangle's edge.
        /// </summary>
        private double barOffset;
        /// <summary>
        /// Corner radius passed to WRoundedRectangle for every segment and background segment in
        /// subtypes 2 and 3.
        /// </summary>
        internal double segmentCornerRadius;
        /// <summary>
        /// When true, subtype 1 draws a symbol from CalcBulbSymbol at the base end of each bar,
        /// before the background track and the bar itself.
        /// </summary>
        internal bool barEndBulb;
        /// <summary>
        /// Symbol number for subtype 4 pointers; 0 keeps the defaults of 8 for horizontal and 5 for
        /// vertical.
        /// </summary>
        internal int pointerSymbolNum;
        /// <summary>
        /// 1 draws a solid bar, 2 draws every segment up to the value, 3 draws only the last of
        /// those segments, and 4 draws a pointer symbol. Any other value draws only the indicator
        /// strings.
        /// </summary>
        private int indicatorSubType = 1;
        /// <summary>
        /// Thickness of one segment along the value axis. It is negated when segments run below
        /// FillBaseValue, so rectangles extend toward smaller values.
        /// </summary>
        internal double segmentWidth = 8;
        /// <summary>
        /// Distance between segment starts along the value axis. It is also the divisor for the
        /// loop cap, e.g. a scale of 0 to 100 with spacing 10 allows at most 10 segments.
        /// </summary>
        internal double segmentSpacing = 10;
        /// <summary>
        /// Fill and line attribute for the track drawn behind each channel. The IndicatorBackground
        /// setter ignores null.
        /// </summary>
        internal ChartAttribute indicatorBackground = new ChartAttribute(Color.Black, 1, DashStyle.Solid, Color.Black);
        internal bool indicatorBackgroundEnable = true;
        /// <summary>
        /// Passed unchanged to every GetNumSegments call as its rounding mode.
        /// </summary>
        internal int segmentValueRoundMode = 2;
        /// <summary>
        /// Multiplies the bar's cross-axis thickness, as converted in CalcBulbSymbol, to give the
        /// bulb size, e.g. 1.3 × 20 = 26.
        /// </summary>
        internal double barEndBulbScaleFactor = 1.3;
        /// <summary>
        /// Fraction of the bar thickness, measured along the value axis, by which the bulb sits
        /// past FillBaseValue.
        /// </summary>
        internal double barEndBulbOffset = 0.4;
        /// <summary>
        /// Replaced by a new symbol every time a bulb is drawn, so a symbol set through
        /// BarBulbSymbol lasts only until the next draw with BarEndBulb on.
        /// </summary>
        internal ChartSymbol barBulbSymbol = new ChartSymbol();

        /// <summary>
        /// Adds no checks of its own. Draw skips the whole indicator when this returns nonzero.
        /// </summary>
        public override int ErrorCheck(int nerror) {
            int errorcount = base.ErrorCheck(nerror);
            return errorcount;
        }

        #region Constructors
        // define all RTMultiBarIndicator constructors
        private void InitDefaults() {
            // Every constructor calls InitDefaults first, so each instance starts with the same
            // type code and clipping setting before any scale or data is applied.
            ChartObjType = 5201;
            ChartObjClipping = 2;
        }
        public RTMultiBarIndicator() {
            InitDefaults();
        }

        /// <summary>
        /// Copies base state, then every field of this class; a null source leaves this object
        /// unchanged. indicatorBackground is assigned, not cloned, so both objects share one
        /// attribute. The bulb symbol is cloned, and a null source bulb leaves this object's own
        /// bulb in place.
        /// </summary>
        public void Copy(RTMultiBarIndicator source) {
            if (source != null) {
                base.Copy(source);
                indicatorSubType = source.indicatorSubType;
                barOffset = source.barOffset;
                segmentWidth = source.segmentWidth;
                segmentSpacing = source.segmentSpacing;
                segmentCornerRadius = source.segmentCornerRadius;
                indicatorBackground = source.indicatorBackground;
                indicatorBackgroundEnable = source.indicatorBackgroundEnable;
                segmentValueRoundMode = source.segmentValueRoundMode;
                pointerSymbolNum = source.pointerSymbolNum;
                barEndBulb = source.barEndBulb;
                barEndBulbScaleFactor = source.barEndBulbScaleFactor;
                barEndBulbOffset = source.barEndBulbOffset;
                if (source.barBulbSymbol != null) {
                    barBulbSymbol = (ChartSymbol)source.barBulbSymbol.Clone();
                }
            }
        }

        /// <summary>
        /// Builds a default instance and fills it through Copy, so a clone carries exactly what
        /// Copy copies.
        /// </summary>
        public override object Clone() {
            RTMultiBarIndicator z = new RTMultiBarIndicator();
            z.Copy(this);
            return z;
        }

        /// <summary>
        /// Sets only the defaults and the scale. Channel data, bar sizes and attributes come later
        /// through InitRTMultiBarPlot or the properties.
        /// </summary>
        public RTMultiBarIndicator(PhysicalCoordinates transform) {
            InitDefaults();
            SetChartObjScale(transform);
        }

        /// <summary>
        /// Initialize an RTMultiBarPlot with an array of RTProcessVars
        /// </summary>

        public RTMultiBarIndicator(PhysicalCoordinates transform, RTProcessVar[] datasource,
                                           double barwidth, double barspacing, double barbase,
                                           ChartAttribute[] attribs, int barjust, int barorient) {

            // Both full constructors use the same order: defaults, scale, orientation, then data
            // and bar layout.
            InitDefaults();
            SetChartObjScale(transform);
            SetBarOrient(barorient);
            InitRTMultiBarPlot(datasource, barwidth, barspacing, barbase, attribs, barjust);
        }


        /// <summary>
        /// Initialize an RTMultiBarPlot for use with an RTMultiProcessVar data source
        /// </summary>
        public RTMultiBarIndicator(PhysicalCoordinates transform, RTMultiProcessVar datasource,
                                           double barwidth, double barspacing, double barbase,
                                           ChartAttribute[] attribs, int barjust, int barorient) {

            InitDefaults();
            SetChartObjScale(transform);
            SetBarOrient(barorient);
            // The process variables are taken from the multi-channel source once, here. A null
            // datasource throws before any bar layout is stored.
            InitRTMultiBarPlot(datasource.GetProcessVarArray(), barwidth, barspacing, barbase, attribs, barjust);
        }
        #endregion

        /// <summary>
        /// SetRTDataSource runs first, so numChannels, which is read on the last line, reflects the
        /// new source when it is passed to MakeMultiValueAttribArray with attribs.
        /// </summary>
        public void InitRTMultiBarPlot(RTProcessVar[] datasource,
                                       double barwidth, double barspacing, double barbase,
                                       ChartAttribute[] attribs, int barjust) {

            SetRTDataSource(datasource);
            // Distance between neighbouring channels across the bars. Draw and CheckIntersection
            // both use it to center each bar in its slot.
            barSpacing = barspacing;
            BarWidth = barwidth;
            FillBaseValue = barbase;
            BarJust = barjust;
            MakeMultiValueAttribArray(attribs, numChannels);
        }
        #region Properties
        public double SegmentWidth {
            get { return segmentWidth; }
            set { segmentWidth = value; }
        }

        public double SegmentSpacing {
            get { return segmentSpacing; }
            set { segmentSpacing = value; }
        }

        /// <summary>
        /// A null value is ignored, so the old attribute stays in place.
        /// </summary>
        public ChartAttribute IndicatorBackground {
            get { return indicatorBackground; }
            set {
                if (value != null) {
                    indicatorBackground = value;
                }
            }
        }

        public bool IndicatorBackgroundEnable {
            get { return indicatorBackgroundEnable; }
            set { indicatorBackgroundEnable = value; }
        }

        public int SegmentValueRoundMode {
            get { return segmentValueRoundMode; }
            set { segmentValueRoundMode = value; }
        }


        /// <summary>
        /// Also the value returned by the default GetCustomBarOffset, so it shifts both the bar
        /// slots and the segment rectangles.
        /// </summary>
        public double BarOffset {
            get { return barOffset; }
            set { barOffset = value; }
        }

        /// <summary>
        /// Not range checked. See the field for what each value draws.
        /// </summary>
        public int IndicatorSubType {
            get { return indicatorSubType; }
            set { indicatorSubType = value; }
        }

        /// <summary>
        /// 0 selects the orientation's default pointer symbol.
        /// </summary>
        public int PointerSymbolNum {
            get { return pointerSymbolNum; }
            set { pointerSymbolNum = value; }
        }

        public double SegmentCornerRadius {
            get { return segmentCornerRadius; }
            set { segmentCornerRadius = value; }
        }

        public bool BarEndBulb {
            get { return barEndBulb; }
            set { barEndBulb = value; }
        }

        public double BarEndBulbScaleFactor {
            get { return barEndBulbScaleFactor; }
            set { barEndBulbScaleFactor = value; }
        }

        public double BarEndBulbOffset {
            get { return barEndBulbOffset; }
            set { barEndBulbOffset = value; }
        }

        /// <summary>
        /// The setter accepts null, and Copy then keeps the target's own bulb. Drawing with
        /// BarEndBulb on replaces the value.
        /// </summary>
        public ChartSymbol BarBulbSymbol {
            get { return barBulbSymbol; }
            set { barBulbSymbol = value; }
        }
        #endregion
        /// <summary>
        /// Builds the bulb at the base end of a bar. Only y is read when horizontal and only x when
        /// vertical. The value-axis position comes from FillBaseValue, not from the current value,
        /// so the bulb stays in place while the bar changes length.
        /// </summary>
        protected ChartSymbol CalcBulbSymbol(double x, double y, ChartAttribute attrib) {

            double symx, symy, barbase, symsize;

            // Shifts the bulb across the bar: BarJust 1 adds nothing, 2 subtracts half the width,
            // and any other value adds half. For example, width 6 with BarJust 0 gives +3.
            if (BarJust == 1)
                barbase = 0;
            else if (BarJust == 2)
                barbase = -BarWidth / 2;
            else
                barbase = BarWidth / 2;

            double symscale;

            // BarWidth is converted from coordinate system 0 to system 1. The extent across the
            // bar, height when horizontal and width when vertical, becomes the bulb scale.
            Dimension w1 = new Dimension(BarWidth, BarWidth);
            Dimension s1 = ChartObjScale.ConvertDimension(0, w1, 1);

            if (BarOrient == 0) {
                symscale = s1.Height;
            }
            else {
                symscale = s1.Width;
            }

            // Making the size square and converting it back gives the same length measured along
            // the value axis. For example, offset 0.4 with a converted width of 5 puts the bulb 2
            // units past the base.
            s1.SetSize(symscale, symscale);
            Dimension s2 = ChartObjScale.ConvertDimension(1, s1, 0);

            // Always overwritten in either branch below.
            symsize = 8;
            if (BarOrient == 0) {
                symy = y + barbase;
                symsize = barEndBulbScaleFactor * symscale;
                symx = FillBaseValue + s2.Width * barEndBulbOffset;
            }
            else {
                symy = FillBaseValue + s2.Height * barEndBulbOffset;
                symsize = barEndBulbScaleFactor * symscale;
                symx = x + barbase;
            }
            // The new symbol is clipped and placed one z level below the indicator. The caller
            // draws it straight away.
            ChartSymbol symbol = new ChartSymbol(ChartObjScale, 11, attrib);
            symbol.ChartObjClipping = 1;
            symbol.SymbolSize = symsize;
            symbol.SetLocation(symx, symy, 1);
            symbol.ZOrder = ZOrder - 1;
            return symbol;
        }

        /// <summary>
        /// Draws every channel in order into the shared path. Each shape is built with a W* call,
        /// filled only when the object is enabled, and the path is reset after each shape so later
        /// fills do not repeat earlier shapes.
        /// </summary>
        private void DrawMultiBarIndicator(System.Drawing.Graphics g2, System.Drawing.Drawing2D.GraphicsPath path) {

            double value, axispos;

            Rectangle2D barRect = new Rectangle2D();

            // Advanced once per channel, so it always equals vnum. It selects the segment
            // attributes and the slot position.
            int polnum = 0;
            ChartAttribute attrib;
            double procInd = 0;

            for (int vnum = 0; vnum < numChannels; vnum++) {

                // Cloned for each channel, so the alarm colour change below affects only this pass
                // and not the stored segment attributes.
                attrib = (ChartAttribute)(GetSegmentAttributes(polnum).Clone()); // save the graphic attributes

                procInd = GetCurrentProcessValue(vnum);

                // In alarm colour mode 1, the fill and line colours both follow the alarm colour
                // for this channel's current value.
                if (alarmIndicatorColorMode == 1) {
                    attrib.FillColor = GetAlarmFillColor(vnum, procInd);
                    attrib.PrimaryColor = attrib.FillColor;
                }

                ChartObjScale.SetCurrentAttributes(attrib);

                if (BarOrient == 0) {
                    value = procInd;
                    // Centers the bar in its channel slot. For example, offset 0, spacing 10 and
                    // width 6 put channels 0, 1 and 2 at 2, 12 and 22.
                    axispos = barOffset + (barSpacing - BarWidth) / 2.0 + polnum * barSpacing;

                    // Horizontal bars take the value as x and the slot position as y.
                    CalcBarRect(value, axispos, barRect); // get the barRect

                    // Pointer mode: a full-width track at the slot, then a symbol at the value.
                    if (indicatorSubType == 4) {
                        if (indicatorBackgroundEnable) {
                            ChartObjScale.SetCurrentAttributes(indicatorBackground);
                            // The track spans the whole X scale at the slot position, with the
                            // bar's width as its height.
                            ChartObjScale.WRectangle(path, ChartObjScale.ScaleStartX, axispos,
                                ChartObjScale.ScaleStopX - ChartObjScale.ScaleStartX, BarWidth);
                            if (GetChartObjEnable() == 1) {
                                ChartObjScale.DrawFillPath(g2, path);
                            }
                            path.Reset();
                        }

                        int symnum = 8;
                        if (pointerSymbolNum != 0) {
                            symnum = pointerSymbolNum;
                        }
                        // Drawn through RTSymbol with this object's enable flag and resize
                        // multiplier, so it follows the same visibility and scaling.
                        RTSymbol symbol = new RTSymbol(ChartObjScale, symnum, attrib);
                        symbol.SetLocation(value, axispos);
                        symbol.SetChartObjClipping(1);
                        symbol.SetChartObjEnable(GetChartObjEnable());
                        symbol.SetResizeMultiplier(ResizeMultiplier);
                        symbol.Draw(g2);
                    }
                    else if (indicatorSubType == 1) {
                        if (barEndBulb) {
                            // Drawn before the track and the bar, so those are painted over it
                            // where they overlap.
                            barBulbSymbol = CalcBulbSymbol(barRect.GetX(), barRect.GetY(), attrib);
                            barBulbSymbol.Draw(g2);
                        }
                        if (indicatorBackgroundEnable) {
                            ChartObjScale.SetCurrentAttributes(indicatorBackground);
                            // The track runs across the whole X scale at the bar rectangle's Y and
                            // height.
                            ChartObjScale.WRectangle(path, ChartObjScale.ScaleStartX, barRect.Y,
                                ChartObjScale.ScaleStopX - ChartObjScale.ScaleStartX, barRect.GetHeight());
                            if (GetChartObjEnable() == 1) {
                                ChartObjScale.DrawFillPath(g2, path);
                            }
                            path.Reset();
                        }

                        // Restored because the track switched the current attributes to
                        // indicatorBackground.
                        ChartObjScale.SetCurrentAttributes(attrib);
                        ChartObjScale.WRectangle(path, barRect.GetX(), barRect.GetY(), barRect.GetWidth(), barRect.GetHeight());
                        if (GetChartObjEnable() == 1) {
                            ChartObjScale.DrawFillPath(g2, path);
                        }
                    }
                    else if ((indicatorSubType == 2) ||
                        (indicatorSubType == 3)) {
                        // do the indicator background first

                        int numberSegment;
                        // one variable to keep track of the number of segments alternating between positive and negative
                        // direction

                        numberSegment = GetNumSegments(FillBaseValue, value, segmentSpacing, segmentValueRoundMode);


                        // first draw in the indicator background parts
                        // and then draw in the numberSegment - calculated from the present value

                        double axislen = ChartObjScale.ScaleStopX - ChartObjScale.ScaleStartX;
                        // Cap on how many segments the value loop may draw: the scale length
                        // divided by the spacing, rounded.
                        int negativeCount = (int)System.Math.Round(System.Math.Abs(axislen / segmentSpacing));

                        double segmentStep = segmentSpacing;
                        double segwidth = segmentWidth;

                        double axisPos = ChartObjScale.ScaleStartX;
                        double axisOffset = barRect.GetY(); // the applicable perpendular axis position

                        // The track is drawn from FillBaseValue in both directions, so segments
                        // fill the scale on each side of the base.
                        if (indicatorBackgroundEnable) {
                            ChartObjScale.SetCurrentAttributes(indicatorBackground);

                            // The track toward ScaleStopX uses a positive width and steps upward
                            // from the base.
                            numberSegment = GetNumSegments(FillBaseValue, ChartObjScale.ScaleStopX,
                                segmentSpacing, segmentValueRoundMode);

                            axisPos = FillBaseValue;
                            for (int i = 0; i < numberSegment; i++) {
                                ChartObjScale.WRoundedRectangle(path, axisPos, GetCustomBarOffset(axisPos) + axisOffset,
                                    segwidth, GetCustomBarWidth(axisPos), segmentCornerRadius);
                                if (GetChartObjEnable() == 1) {
                                    ChartObjScale.DrawFillPath(g2, path);
                                }
                                axisPos += segmentStep;
                                path.Reset();
                            }

                            // The track toward ScaleStartX uses a negated width and steps
                            // downward, so rectangles extend toward smaller values.
                            numberSegment = GetNumSegments(FillBaseValue, ChartObjScale.ScaleStartX,
                                segmentSpacing, segmentValueRoundMode);

                            axisPos = FillBaseValue;
                            segwidth = -segmentWidth;
                            for (int i = 0; i < numberSegment; i++) {
                                ChartObjScale.WRoundedRectangle(path, axisPos, GetCustomBarOffset(axisPos) + axisOffset,
                                    segwidth, GetCustomBarWidth(axisPos), segmentCornerRadius);
                                if (GetChartObjEnable() == 1) {
                                    ChartObjScale.DrawFillPath(g2, path);
                                }
                                axisPos -= segmentStep;
                                path.Reset();
                            }
                        }

                        // now draw in the indicator segments

                        numberSegment = GetNumSegments(FillBaseValue, value, segmentSpacing, segmentValueRoundMode);


                        // first draw in the indicator background parts
                        // and then draw in the numberSegment - calculated from the present value

                        axislen = ChartObjScale.ScaleStopX - ChartObjScale.ScaleStartX;
                        negativeCount = (int)System.Math.Round(System.Math.Abs(axislen / segmentSpacing));

                        segmentStep = segmentSpacing;
                        segwidth = segmentWidth;

                        axisPos = FillBaseValue;
                        axisOffset = barRect.GetY(); // the applicable perpendular axis position

                        // A value below the base flips both the step and the width, so segments
                        // grow from the base toward the value.
                        if (value < FillBaseValue) {
                            segmentStep = -segmentStep;
                            segwidth = -segwidth;
                        }

                        ChartObjScale.SetCurrentAttributes(attrib);

                        // Stops at the cap or at numberSegment, whichever comes first. In subtype
                        // 3, when numberSegment is above the cap, the loop ends before reaching
                        // the last index, so nothing is drawn.
                        for (int i = 0; i < negativeCount; i++) {
                            bool expression = false;
                            if (i >= numberSegment) {
                                break;
                            }

                            // Subtype 2 draws every segment reached. Subtype 3 draws only index
                            // numberSegment − 1, the segment nearest the value.
                            if (indicatorSubType == 2) {
                                expression = true;
                            }
                            else if (i == (numberSegment - 1)) {
                                expression = true;
                            }

                            if (expression) {
                                ChartObjScale.WRoundedRectangle(path, axisPos, GetCustomBarOffset(axisPos) + axisOffset,
                                    segwidth, GetCustomBarWidth(axisPos), segmentCornerRadius);
                                if (GetChartObjEnable() == 1) {
                                    ChartObjScale.DrawFillPath(g2, path);
                                }
                            }
                            // The position advances whether or not a segment was drawn, so a
                            // subtype 3 segment lands where it would in subtype 2.
                            axisPos += segmentStep;
                            if (GetChartObjEnable() == 1) {
                                ChartObjScale.DrawFillPath(g2, path);
                            }
                            path.Reset();
                        }
                    }
                }
                else {
                    value = procInd;
                    // Same slot formula as the horizontal branch, now used as x.
                    axispos = barOffset + (barSpacing - BarWidth) / 2.0 + polnum * barSpacing;

                    // Vertical bars swap the arguments: the slot position is x and the value is y.
                    CalcBarRect(axispos, value, barRect);
                    if (indicatorSubType == 4) {

                        if (indicatorBackgroundEnable) {
                            ChartObjScale.SetCurrentAttributes(indicatorBackground);
                            // The vertical track spans the whole Y scale at the slot, with the
                            // bar's width.
                            ChartObjScale.WRectangle(path, axispos, ChartObjScale.ScaleStartY,
                                BarWidth, ChartObjScale.ScaleStopY - ChartObjScale.ScaleStartY);
                            if (GetChartObjEnable() == 1) {
                                ChartObjScale.DrawFillPath(g2, path);
                            }
                            path.Reset();
                        }

                        // Default pointer symbol for vertical bars when pointerSymbolNum is 0.
                        int symnum = 5;
                        if (pointerSymbolNum != 0) {
                            symnum = pointerSymbolNum;
                        }
                        RTSymbol indSym = new RTSymbol(ChartObjScale, symnum, attrib);
                        indSym.SetLocation(axispos, value);
                        indSym.SetChartObjClipping(1);
                        indSym.SetResizeMultiplier(ResizeMultiplier);
                        indSym.SetChartObjEnable(GetChartObjEnable());
                        indSym.Draw(g2);
                    }
                    else if (indicatorSubType == 1) {
                        // CalcBulbSymbol reads only x in this orientation.
                        if (barEndBulb) {
                            barBulbSymbol = CalcBulbSymbol(barRect.GetX(), barRect.GetY(), attrib);
                            barBulbSymbol.Draw(g2);
                        }

                        if (indicatorBackgroundEnable) {
                            ChartObjScale.SetCurrentAttributes(indicatorBackground);
                            // The track uses the bar rectangle's X and width and spans the whole Y
                            // scale.
                            ChartObjScale.WRectangle(path, barRect.X, ChartObjScale.ScaleStartY,
                                barRect.Width, ChartObjScale.ScaleStopY - ChartObjScale.ScaleStartY);
                            if (GetChartObjEnable() == 1) {
                                ChartObjScale.DrawFillPath(g2, path);
                            }
                            path.Reset();
                        }

                        ChartObjScale.SetCurrentAttributes(attrib);
                        ChartObjScale.WRectangle(path, barRect.GetX(), barRect.GetY(), barRect.GetWidth(), barRect.GetHeight());
                        if (GetChartObjEnable() == 1) {
                            ChartObjScale.DrawFillPath(g2, path);
                        }
                    }
                    else if ((indicatorSubType == 2) || (indicatorSubType == 3)) {
                        // do the indicator background first

                        int numberSegment;
                        // one variable to keep track of the number of segments alternating between positive and negative
                        // direction

                        numberSegment = GetNumSegments(FillBaseValue, value, segmentSpacing, segmentValueRoundMode);


                        //  first draw in the indicator background parts
                        // and then draw in the numberSegment - calculated from the present value

                        double axislen = barRect.GetX();

                        // axisStart walks along Y here, in the role that axisPos has in the
                        // horizontal branch.
                        double axisStart = ChartObjScale.ScaleStartY;
                        double axisLength = ChartObjScale.ScaleStopY - ChartObjScale.ScaleStartY;
                        // Cap on segments: the Y scale length divided by the spacing, rounded.
                        int negativeCount = (int)System.Math.Round(System.Math.Abs(axisLength / segmentSpacing));

                        double segmentStep = segmentSpacing;
                        double segwidth = segmentWidth;

                        if (indicatorBackgroundEnable) {
                            ChartObjScale.SetCurrentAttributes(indicatorBackground);
                            // The track goes upward to ScaleStopY from the base with a positive
                            // height, then downward to ScaleStartY with a negated height.
                            numberSegment = GetNumSegments(FillBaseValue, ChartObjScale.ScaleStopY,
                                segmentSpacing, segmentValueRoundMode);
                            axisStart = FillBaseValue;
                            for (int i = 0; i < numberSegment; i++) {
                                // In vertical mode the segment's x is the custom offset plus the
                                // bar rectangle's X, its width comes from GetCustomBarWidth, and
                                // its height is the segment thickness.
                                ChartObjScale.WRoundedRectangle(path, GetCustomBarOffset(axisStart) + axislen,
                                    axisStart, GetCustomBarWidth(axisStart), segwidth, segmentCornerRadius);
                                if (GetChartObjEnable() == 1) {
                                    ChartObjScale.DrawFillPath(g2, path);
                                }
                                axisStart += segmentStep;
                                path.Reset();
                            }

                            numberSegment = GetNumSegments(FillBaseValue, ChartObjScale.ScaleStartY,
                                segmentSpacing, segmentValueRoundMode);

                            axisStart = FillBaseValue;
                            segwidth = -segmentWidth;
                            for (int i = 0; i < numberSegment; i++) {
                                ChartObjScale.WRoundedRectangle(path, GetCustomBarOffset(axisStart) + axislen,
                                    axisStart, GetCustomBarWidth(axisStart), segwidth, segmentCornerRadius);
                                if (GetChartObjEnable() == 1) {
                                    ChartObjScale.DrawFillPath(g2, path);
                                }
                                axisStart -= segmentStep;
                                path.Reset();
                            }
                        }

                        // now draw in the indicator segments

                        ChartObjScale.SetCurrentAttributes(attrib);
                        // Recomputed for the current value, because the track loops replaced
                        // numberSegment.
                        numberSegment = GetNumSegments(FillBaseValue, value, segmentSpacing, segmentValueRoundMode);


                        // first draw in the indicator background parts
                        // and then draw in the numberSegment - calculated from the present value

                        axislen = barRect.GetX();

                        axisStart = FillBaseValue;
                        axisLength = ChartObjScale.ScaleStopY - ChartObjScale.ScaleStartY;
                        // The vertical segmented path measures the cap over the whole Y scale, as
                        // the horizontal path does. So with a 0 to 100 scale and a spacing of 10,
                        // at most 10 segments are drawn, in either direction.
                        negativeCount = (int)System.Math.Round(System.Math.Abs(axisLength / segmentSpacing));

                        segmentStep = segmentSpacing;
                        segwidth = segmentWidth;

                        // A value below the base flips the step and the height, so segments grow
                        // downward from the base.
                        if (value < FillBaseValue) {
                            segmentStep = -segmentStep;
                            segwidth = -segwidth;
                        }

                        for (int i = 0; i < negativeCount; i++) {
                            bool expression = false;
                            if (i >= numberSegment) {
                                break;
                            }

                            // Subtype 2 draws every segment up to the value; subtype 3 draws only
                            // the last one.
                            if (indicatorSubType == 2) {
                                expression = true;
                            }
                            else if (i == (numberSegment - 1)) {
                                expression = true;
                            }

                            if (expression) {
                                ChartObjScale.WRoundedRectangle(path, GetCustomBarOffset(axisStart) + axislen,
                                    axisStart, GetCustomBarWidth(axisStart), segwidth, segmentCornerRadius);
                                if (GetChartObjEnable() == 1) {
                                    ChartObjScale.DrawFillPath(g2, path);
                                }
                            }
                            // Advances even when no segment was drawn, keeping subtype 3 at the
                            // same position subtype 2 would use.
                            axisStart += segmentStep;
                            path.Reset();
                        }
                    }
                }

                polnum++;
                // Ensures the next channel starts with an empty path.
                path.Reset();
                // calc and draw any string associated with the indicator value
                DrawRTIndicatorStrings(g2, vnum, barRect);
            }
        }

        /// <summary>
        /// Skipped entirely when disabled or when ErrorCheck reports errors. PrePlot runs before
        /// drawing, and all shapes share ThePath.
        /// </summary>
        public override void Draw(System.Drawing.Graphics g2) {

            if (GetChartObjEnable() != 1)
                return;

            if (ErrorCheck(0) != 0)
                return;

            PrePlot(g2);
            DrawMultiBarIndicator(g2, ThePath);
        }
        /// <summary>
        /// Hit testing only. When nearestpoint is null, a temporary object takes the result and
        /// only the returned bool reaches the caller.
        /// </summary>
        public override bool CalcNearestPoint(Point2D testpoint, int nmode,
                                             NearestPointData nearestpoint) {
            bool found = false;

            NearestPointData np = nearestpoint ?? new NearestPointData();

            if (CheckIntersection(testpoint, np)) {
                found = true;
            }
            return (found);
        }

        /// <summary>
        /// Finds the first channel whose bar rectangle contains testpoint. It fills np with the
        /// channel index, the bar's value and slot position, and the converted test point, with a
        /// distance of 0.
        /// </summary>
        public override bool CheckIntersection(Point2D testpoint,
                                                NearestPointData np) {
            bool found = false;
            double val = 0;
            double x = 0;
            double y = 0;

            Rectangle2D barrect = new Rectangle2D();
            Point2D pnt;

            // The test point is converted from system 0 to system 1 only to report it as
            // ActualPoint. The containment test uses the raw point.
            pnt = ChartObjScale.ConvertCoord(1, testpoint, 0);

            for (int vnum = 0; vnum < NumChannels; vnum++) {
                val = GetCurrentProcessValue(vnum);

                // Rebuilds each bar exactly as the solid-bar drawing does, so hits match subtype 1
                // bars whatever subtype is drawn.
                if (BarOrient == 0) {
                    x = val;
                    y = barOffset + (barSpacing - BarWidth) / 2.0 + vnum * barSpacing;
                }
                else {
                    y = val;
                    x = barOffset + (barSpacing - BarWidth) / 2.0 + vnum * barSpacing;
                }
                CalcBarRect(x, y, barrect); // get the barRect

                // The rectangle is converted to system 0 in place, the same system as the raw test
                // point, which is truncated to int for Contains.
                ChartObjScale.ConvertRect(barrect, 0, barrect, 1);
                Rectangle2D crect = new Rectangle2D(barrect);

                if (crect.Contains((int)testpoint.GetX(), (int)testpoint.GetY())) {
                    found = true;
                    np.NearestPointValid = true;
                    np.NearestPoint.SetLocation(x, y);
                    np.ActualPoint.SetLocation(pnt);
                    np.NearestPointMinDistance = 0;
                    np.NearestGroupIndex = vnum;
                    np.NearestPointIndex = 0;
                    // The first channel hit wins, so where bars overlap the lower channel index is
                    // reported.
                    break;
                }
            }
            return (found);
        }

        /// <summary>
        /// Hook for the segmented modes. It receives the position along the value axis and by
        /// default ignores it and returns BarOffset. An override can vary each segment's offset by
        /// position.
        /// </summary>
        public virtual double GetCustomBarOffset(double v) {
            return (BarOffset);
        }

        /// <summary>
        /// Gives each segment's cross-axis size. By default it returns BarWidth for any position;
        /// an override can shape segments along the scale.
        /// </summary>
        public virtual double GetCustomBarWidth(double v) {
            return (BarWidth);
        }
    } // End of the RTMultiBarIndicator class

} // end of namespace
