/*
 * Places Windows Forms controls on a chart as a panel meter and copies their values into process
 * variables. The constructors wrap each Control in an RTFormControl, store it in formControlList
 * and hook its value events through InstallEventHandlers. On each Draw, DrawRTPanelMeter takes the
 * control at PanelMeterChannel and runs CalcFormControlPosition twice, which sets the location and
 * panelMeterRectangle. It then sizes the control by controlSizeMode, draws it, and lets
 * UpdatePanelMeter push the control's value into that channel's RTProcessVar. Value-change events
 * do the same copy and invalidate the host component; BarOrient is shared state that whichever
 * control last reported overwrites.
 */
namespace com.ixnerel.rtgraphnet
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Collections;
    using com.ixnerel.chart2dnet;

    /// <summary>
    /// A control's position in formControlList is also its channel number. DrawRTPanelMeter indexes
    /// the list by PanelMeterChannel, and FindControlIndex returns the index that GetRTProcessVar
    /// uses.
    /// </summary>
    public class RTFormControlPanelMeter : RTPanelMeter
    {
        /// <summary>
        /// Returns 0 whatever nerror holds. Draw compares this result with ERROR_NONE before it
        /// does any drawing.
        /// </summary>
        public override int ErrorCheck(int nerror)
        {
            int returncode = 0;
            return (returncode);

        }
        /// <summary>
        /// Called by every constructor before InstallEventHandlers. In the datasource constructor
        /// it runs after InitRTPanelMeter, so any of these fields that call set are overwritten
        /// here.
        /// </summary>
        private void InitDefaults()
        {
            this.ChartObjType = ChartObj.CHARTOBJ_RTPANELMETER_CONTROL;
            ChartObjClipping = ChartObj.CLIP_GRAPHRECT;
// Alignment Settings

            panelMeterPosition = ChartObj.PM_EDGE_NONE;
			// PositionType is also passed as the target system when DrawRTPanelMeter converts the
			// wrapped control's frame size.
			this.PositionType = GraphObj.POSITION_PLOT;
			Frame3DEnable = true;
            CompositeGraphObj = true;
        }

        /// <summary>
        /// Holds RTFormControl wrappers, not raw controls: every reader casts each element to
        /// RTFormControl, so any other element type throws InvalidCastException.
        /// </summary>
        internal ArrayList formControlList = new ArrayList();
        /// <summary>
        /// Width by height pairs, indexed by RTFormControl.GetControlIndexValue. They are used as
        /// formDeviceSize in InstallEventHandlers and as ControlSize when controlSizeMode is
        /// PM_PANELMETER_SIZE_RECOMMENDED.
        /// </summary>
        internal Dimension[] recommendedMinimumSizes = { new Dimension(40d, 40d), // TrackBar
																	  new Dimension(100, 42), // TextBox
																	  new Dimension(100, 40), // ListBox
																	  new Dimension(40, 100), // VScrollBar
																	  new Dimension(40, 40), // ScrollBar
																	  new Dimension(40, 40), // RadioButton
																	  new Dimension(40, 40), // CheckBox
																	  new Dimension(100, 100), // Button
																  };
		/// <summary>
		/// Control size handed to the first CalcFormControlPosition pass in DrawRTPanelMeter. It
		/// stays 40 by 40 unless InstallEventHandlers replaces it; with several controls, the last
		/// one in the list sets it.
		/// </summary>
		internal Dimension formDeviceSize = new Dimension(40, 40);
		/// <summary>
		/// Width and height of the IndicatorRect that DrawRTPanelMeter builds at the current
		/// location and passes to CalcFormControlPosition as the bar rectangle.
		/// </summary>
		internal Dimension formControlSize = new Dimension(1, 1);

        /// <summary>
        /// PM_PANELMETER_SIZE_RECOMMENDED takes ControlSize from recommendedMinimumSizes.
        /// PM_PANELMETER_SIZE_TRANSFORM takes it from panelMeterRectangle. With any other value the
        /// control keeps its own ControlSize, and panelMeterRectangle is resized to match it.
        /// </summary>
        internal int controlSizeMode = PM_PANELMETER_SIZE_TRANSFORM;
        /// <summary>
        /// Read by InstallEventHandlers, which only the constructors call, and again on every draw.
        /// Changing it later therefore only turns UpdatePanelMeter on or off; handlers that are
        /// already hooked stay in place.
        /// </summary>
        private bool internalAction = true; // flags functioning of internal event handlers

        /// <summary>
        /// Bar end and base positions compared against panelMeterPosition only in the fallback
        /// branch of CalcFormControlPosition. There the sign of the value against the base picks
        /// the gap direction.
        /// </summary>
        private const int PM_BAR_END_POSITIVE = 5;
        private const int PM_BAR_END_NEGATIVE = 6;
        private const int PM_BAR_BASE_NEGATIVE = 18;
        private const int PM_BAR_BASE_POSITIVE = 19;
        /// <summary>
        /// Positions of the control (panelMeterPosition), the coordinate systems the placement works
        /// in (pixels for the control, physical for the bar), the scale axes for ScaleInverted and
        /// the control size modes.
        /// </summary>
        public const int PM_EDGE_NONE = ChartObj.PM_EDGE_NONE, PM_BAR_CENTER = 30, PM_BAR_TOP = 31, PM_BAR_BOTTOM = 32, PM_BAR_LEFT = 33,
            PM_BAR_RIGHT = 34, PM_BAR_MIDDLE = 35, PM_INSIDE_TOP = 36, PM_INSIDE_TOP_START = 37, PM_INSIDE_TOP_END = 38, PM_INSIDE_BOTTOM = 39,
            PM_INSIDE_BOTTOM_START = 40, PM_INSIDE_BOTTOM_END = 41, PM_INSIDE_RIGHT_TOP = 42, PM_INSIDE_RIGHT_BOTTOM = 43, PM_INSIDE_LEFT_TOP = 44,
            PM_INSIDE_LEFT_BOTTOM = 45, PM_SCALE_TOP = 46, PM_SCALE_BOTTOM = 47, PM_SCALE_LEFT = 48, PM_SCALE_RIGHT = 49, PM_INSIDE_TOPLEFT = 50,
            PM_INSIDE_BOTTOMLEFT = 51, PM_INSIDE_LEFTBOTTOM = 52, PM_INSIDE_RIGHTBOTTOM = 53, PM_SPACED_END = 54, PM_SPACED_BASELEFT = 55,
            PM_SPACED_BASERIGHT = 56, PM_SPACED_LEFT = 57, PM_SPACED_RIGHT = 58;
        /// <summary>
        /// PHYSICAL_COORD and GRAPH_COORD are the from and to arguments of the ChartObjScale
        /// conversions. POSITION_GRAPH has the same value as GRAPH_COORD. HORIZONTAL and VERTICAL
        /// select the axis for ScaleInverted.
        /// </summary>
        public const int PHYSICAL_COORD = 1, GRAPH_COORD = 0, POSITION_GRAPH = 0, HORIZONTAL = 0, VERTICAL = 1;
        public const int PM_PANELMETER_SIZE_RECOMMENDED = 1, PM_PANELMETER_SIZE_TRANSFORM = 2;

        /// <summary>
        /// Builds a meter with no controls and no scale. Controls put in later through
        /// FormControlList get no event handlers.
        /// </summary>
        public RTFormControlPanelMeter()
        {
            InitDefaults();
        }

// Copys the source object attributes.
        public void Copy(RTFormControlPanelMeter source)
        {
            // A null source leaves this object unchanged. Only base.Copy runs; none of this
            // class's own fields, including formControlList, are assigned here.
            if (source != null)
            {
                base.Copy(source);
            }
        }

        public override System.Object Clone()
        {
        // The clone starts from the default constructor: an empty formControlList, no hooked
        // handlers and the InitDefaults values. Copy then adds the base state.
        RTFormControlPanelMeter newform = new RTFormControlPanelMeter();
        newform.Copy(this);
        return (newform);
        }


        /// <summary>
        /// Sends TrackBar, scroll bar and RTControlTrackBar value changes to trackBar_ValueChanged,
        /// and Button and RadioButton clicks to button_Click. internalAction is still true from its
        /// initializer whenever a constructor gets here, so the constructors that take controls
        /// always hook them.
        /// </summary>
        private void InstallEventHandlers()
        {
            int controltype = RTFormControl.RT_FORM_CONTROL_NONE;
            if (internalAction)
            {
                for (int i = 0; i < formControlList.Count; i++)
                {
                    RTFormControl rtcontrol = (RTFormControl)formControlList[i];
                    Control c = rtcontrol.FormControl;
                    controltype = RTFormControl.GetControlType(c);
			        // Runs once per control, so in recommended mode the last control in the list
			        // decides formDeviceSize.
			        if (controlSizeMode == PM_PANELMETER_SIZE_RECOMMENDED)
				        formDeviceSize = recommendedMinimumSizes[RTFormControl.GetControlIndexValue(c)];
                    if (controltype == RTFormControl.RT_FORM_CONTROL_TRACKBAR)
                    {
                        TrackBar t = (TrackBar)c;
                        t.ValueChanged += new System.EventHandler(trackBar_ValueChanged);
				        // For a vertical track bar, the table entry is applied with width and
				        // height swapped, so an entry 100 wide by 42 high gives 42 wide by 100
				        // high. This happens whatever controlSizeMode is.
				        if (t.Orientation == Orientation.Vertical)
					        formDeviceSize.SetSize(recommendedMinimumSizes[RTFormControl.GetControlIndexValue(c)].Height, recommendedMinimumSizes[RTFormControl.GetControlIndexValue(c)].Width);

                    }
                    else if (controltype == RTFormControl.RT_FORM_CONTROL_VSCROLLBAR)
                    {
                        VScrollBar t = (VScrollBar)c;
                        // Scroll bars share the track bar handler, which reads their integer Value
                        // into the process variable.
                        t.ValueChanged += new System.EventHandler(trackBar_ValueChanged);
                    }
                    else if (controltype == RTFormControl.RT_FORM_CONTROL_HSCROLLBAR)
                    {
                        HScrollBar t = (HScrollBar)c;
                        t.ValueChanged += new System.EventHandler(trackBar_ValueChanged);
                    }
                    else if (controltype == RTFormControl.RT_FORM_CONTROL_BUTTON)
                    {
                        Button t = (Button)c;
                        // Buttons and radio buttons go to button_Click, which changes no state.
                        // Radio button colours are set in UpdatePanelMeter at draw time instead.
                        t.Click += new System.EventHandler(button_Click);
                    }
                    else if (controltype == RTFormControl.RT_FORM_CONTROL_RADIOBUTTON)
                    {
                        RadioButton t = (RadioButton)c;
                        t.Click += new System.EventHandler(button_Click);
                    }
                    else if (controltype == RTFormControl.RT_FORM_CONTROL_RTTRACKBAR)
                    {
                        RTControlTrackBar t = (RTControlTrackBar)c;
                        // RTControlTrackBar raises the same ValueChanged event, but the handler
                        // reads its RTValue rather than an integer Value.
                        t.ValueChanged += new System.EventHandler(trackBar_ValueChanged);
				        if (t.Orientation == Orientation.Vertical)
					        formDeviceSize.SetSize(recommendedMinimumSizes[RTFormControl.GetControlIndexValue(c)].Height, recommendedMinimumSizes[RTFormControl.GetControlIndexValue(c)].Width);
                    }
                }
            }
        }

        public RTFormControlPanelMeter(PhysicalCoordinates transform)
        {
            InitDefaults();
            // Sets only the scale. Attributes and controls are left for the caller to supply.
            SetChartObjScale(transform);

        }

        public RTFormControlPanelMeter(PhysicalCoordinates transform, Control formcontrol, ChartAttribute attrib)
        {
            RTFormControl rtctrl = new RTFormControl(transform, formcontrol, attrib);
            // The list is filled before InstallEventHandlers because that method only walks
            // formControlList.
            formControlList.Add(rtctrl);
            InitDefaults();
            InstallEventHandlers();
            SetChartObjScale(transform);
            SetChartObjAttributes(attrib);
        }

        public RTFormControlPanelMeter(PhysicalCoordinates transform, RTProcessVar datasource, Control formcontrol, ChartAttribute attrib)
        {
            // InitRTPanelMeter comes first so the data source is attached before InitDefaults sets
            // type, clipping and position. This overload does not call SetChartObjAttributes;
            // attrib only reaches InitRTPanelMeter and the RTFormControl wrapper.
            InitRTPanelMeter(datasource, attrib);
            RTFormControl rtctrl = new RTFormControl(transform, formcontrol, attrib);
            formControlList.Add(rtctrl);
            InitDefaults();
            InstallEventHandlers();
            SetChartObjScale(transform);
        }

		public RTFormControlPanelMeter(PhysicalCoordinates transform, ArrayList formcontrolarray, ChartAttribute attrib)
		{
            // Each element is cast to Control and wrapped with the same transform and attrib. A
            // non-Control element throws InvalidCastException. An empty list leaves no controls,
            // so DrawRTPanelMeter returns before drawing.
            for (int i = 0; i < formcontrolarray.Count; i++)
            {
                RTFormControl rtctrl = new RTFormControl(transform, (Control)formcontrolarray[i], attrib);
                formControlList.Add(rtctrl);
            }
			InitDefaults();
			InstallEventHandlers();
			SetChartObjScale(transform);
			SetChartObjAttributes(attrib);
		}

        /// <summary>
        /// Returns the smaller of 100 and a width limit. The limit is 200, except for vertical
        /// bars, where it is the graph rectangle width divided by at least one channel. For
        /// example, width 150 with 3 channels gives 50, so 50 is returned; horizontal bars always
        /// get 100.
        /// </summary>
        protected double CalcValueFrameMinWidth(Graphics g2, double minvalue, double maxvalue)
		{
			double returnvalue = 100;
	        double maxwidth = 200;
            if (BarOrient == RTPlot.VBAR)
                maxwidth = ((WorkingCoordinates)ChartObjScale).GetGraphRect().GetWidth()/Math.Max(1,numChannels);
	        returnvalue = Math.Min(returnvalue, maxwidth);
			return (returnvalue);
		}

        /// <summary>
        /// Works out the control's top-left corner from panelMeterPosition and stores it with
        /// SetLocation. It also rebuilds panelMeterRectangle from that corner and barrect's size
        /// converted from GRAPH_COORD to PHYSICAL_COORD. DrawRTPanelMeter calls it twice and relies
        /// on both side effects.
        /// </summary>
        protected void CalcFormControlPosition(Graphics g2, Point2D datapointpos, Rectangle2D barrect, Dimension controlsize)
        {
            double x = datapointpos.GetX();
            double y = datapointpos.GetY();
            double formx = 0, formy = 0;
            Rectangle2D barrect2 = new Rectangle2D(0, 0, 1, 1);
            Rectangle2D outerrect = new Rectangle2D(0, 0, 1, 1);
            // Gap between the control and what it is placed against, scaled like everything else.
            // With ResizeMultiplier 2 it is 6. It is added through delta after the switch.
            double offset = 3.0 * ResizeMultiplier;
            Dimension delta = new Dimension(0, 0);
	        Dimension controlsizepix;
	        // controlsizepix refers to the same Dimension the caller passed in; it is not a new
	        // size.
	        controlsizepix = controlsize;

            int barorient = RTPlot.VBAR;
            double basevalue = 0;
            // Without an attached plot object, the fallback branch assumes vertical bars with a
            // base value of 0.
            if (rtPlotObj != null)
            { 
                barorient = rtPlotObj.GetBarOrient();
                basevalue = rtPlotObj.GetFillBaseValue();
            }

            // Only the four inside left and right positions use a reference rectangle. It comes
            // from a referenced panel meter's PanelMeterRectangle, or failing that a chart text's
            // bounding box. Otherwise outerrect stays at 0,0,1,1.
            if (panelMeterPosition == PM_INSIDE_LEFT_TOP || panelMeterPosition == PM_INSIDE_LEFT_BOTTOM ||
                panelMeterPosition == PM_INSIDE_RIGHT_TOP || panelMeterPosition == PM_INSIDE_RIGHT_BOTTOM)
            {
                if (panelMeterPositionReference != null)
                {
                    if (panelMeterPositionReference.PanelMeterRectangle != null)
                        outerrect = panelMeterPositionReference.PanelMeterRectangle;
                }
                else if (chartTextPositionReference != null)
                {
                    if (chartTextPositionReference.BoundingBox != null)
                        outerrect = chartTextPositionReference.BoundingBoxRect;
                }
            }

            // The control size is converted into the same system as barrect so that xsize and
            // ysize can be subtracted from bar coordinates to centre the control.
            Dimension barsize = ChartObjScale.ConvertDimension(PHYSICAL_COORD, controlsizepix, POSITION_GRAPH);
            double xsize = barsize.Width;
            double ysize = barsize.Height;

            barrect2.SetFrame(outerrect);

            // Example for PM_BAR_CENTER: a barrect at x 10, width 20, y 5, height 10 and a control
            // of 4 by 2 gives formx = 10 + 10 - 2 = 18 and formy = 5 + 5 - 1 = 9.
            switch (panelMeterPosition)
            {
                case PM_EDGE_NONE:
                    // With no edge chosen, the control stays at its current location; only nudge
                    // is applied below.
                    Point2D location = GetLocation(PHYSICAL_COORD);
		            formx = location.X;
		            formy = location.Y;
                    break;
                case PM_BAR_CENTER:
                    formx = barrect.GetX() + barrect.GetWidth() / 2 - xsize/2;
		            formy = barrect.GetY() + barrect.GetHeight() / 2 - ysize/2;
                    break;
                case PM_BAR_TOP:
                    formx = barrect.GetX() + barrect.GetWidth() / 2 - xsize / 2;
                    formy = barrect.GetY();
                    break;
                case PM_BAR_BOTTOM:
                    formx = barrect.GetX() + barrect.GetWidth() / 2 - xsize / 2;
                    formy = barrect.GetY() + barrect.GetHeight();
                    break;
                case PM_BAR_LEFT:
                    formx = barrect.GetX();
                    formy = barrect.GetY() + barrect.GetHeight() / 2;
                    break;
                case PM_BAR_RIGHT:
                    formx = barrect.GetX() + barrect.GetWidth();
                    formy = barrect.GetY() + barrect.GetHeight() / 2;
                    break;
                case PM_BAR_MIDDLE:
                    formx = barrect.GetX() + barrect.GetWidth() / 2 - xsize / 2;
                    formy = barrect.GetY() + barrect.GetHeight() / 2;
                    break;
                case PM_INSIDE_TOP:
                    // delta records only the gap direction here. It is converted and added
                    // together with panelMeterNudge after the switch.
                    delta.SetSize(0, offset);
                    formx = barrect.GetX() + (barrect.GetWidth()) / 2 - xsize / 2;
                    formy = barrect.GetY();
                    break;
                case PM_INSIDE_TOP_START:
                    delta.SetSize(0, 0);
                    formx = barrect.GetX() + (barrect.GetWidth()) / 2 - xsize / 2;
                    formy = barrect.GetY();
                    break;
                case PM_INSIDE_TOP_END:
                    delta.SetSize(0, 0);
                    formx = barrect.GetX() + (barrect.GetWidth()) / 2 - xsize / 2;
                    formy = barrect.GetY();
                    break;
                case PM_INSIDE_BOTTOM:
                    delta.SetSize(0, -offset);
                    formx = barrect.GetX() + (barrect.GetWidth()) / 2 - xsize / 2;
                    formy = barrect.GetY() + barrect.GetHeight();
                    break;
                case PM_INSIDE_BOTTOM_START:
                    delta.SetSize(0, offset);
                    formx = barrect.GetX() + (barrect.GetWidth()) / 2 - xsize / 2;
                    formy = barrect.GetY() + barrect.GetHeight();
                    break;
                case PM_INSIDE_BOTTOM_END:
                    delta.SetSize(0, 0);
                    formx = barrect.GetX() + (barrect.GetWidth()) / 2 - xsize / 2;
                    formy = barrect.GetY() + barrect.GetHeight();
                    break;
                case PM_INSIDE_RIGHT_TOP:
                    delta.SetSize(0, offset);
                    // The right and left inside cases place against the reference rectangle,
                    // converted into the bar's system, instead of against barrect.
                    barrect2 = ChartObjScale.ConvertRect(PHYSICAL_COORD, outerrect, POSITION_GRAPH);
                    formx = barrect2.GetX() + barrect2.GetWidth() / 2 - xsize / 2;
                    formy = barrect2.GetY();
                    break;
                case PM_INSIDE_RIGHT_BOTTOM:
                    delta.SetSize(0, -offset);
                    barrect2 = ChartObjScale.ConvertRect(PHYSICAL_COORD, outerrect, POSITION_GRAPH);
                    formx = barrect2.GetX() + barrect2.GetWidth() / 2 - xsize / 2;
                    formy = barrect2.GetY() + barrect2.GetHeight() - ysize;
                    break;
                case PM_INSIDE_LEFT_TOP:
                    delta.SetSize(offset, 0);
                    barrect2 = ChartObjScale.ConvertRect(PHYSICAL_COORD, outerrect, POSITION_GRAPH);
                    formx = barrect2.GetX() + barrect2.GetWidth() ;
                    formy = barrect2.GetY() + barrect2.GetHeight() ;
                    break;
                case PM_INSIDE_LEFT_BOTTOM:
                    delta.SetSize(-offset, 0);
                    barrect2 = ChartObjScale.ConvertRect(PHYSICAL_COORD, outerrect, POSITION_GRAPH);
                    formx = barrect2.GetX() - xsize;
                    formy = barrect2.GetY() + barrect2.GetHeight() ;
                    break;
                case PM_SCALE_TOP :
                    delta.SetSize(0, offset);
                    // The scale cases centre the control along the scale span. For example, start
                    // 0 and stop 10 with xsize 2 gives formx = 0 + 5 - 1 = 4.
                    formx = ChartObjScale.GetScaleStartX() +
                         (ChartObjScale.GetScaleStopX() - ChartObjScale.GetScaleStartX()) / 2- xsize/2;
                    formy = ChartObjScale.GetScaleStartY();
                    break;
                case PM_SCALE_BOTTOM :
                    delta.SetSize(0, -offset);
                    formx = ChartObjScale.GetScaleStartX() +
                            (ChartObjScale.GetScaleStopX() - ChartObjScale.GetScaleStartX()) / 2 - xsize / 2;
                    formy = ChartObjScale.GetScaleStopY();
                    break;
                case PM_SCALE_LEFT :
                    delta.SetSize(-offset, 0);
                    formx = ChartObjScale.GetScaleStartX() - xsize;
                    formy = ChartObjScale.GetScaleStartY() +
                            (ChartObjScale.GetScaleStopY() - ChartObjScale.GetScaleStartY()) / 2;
                    break;
                case PM_SCALE_RIGHT:
                    delta.SetSize(offset, 0);
                    formx = ChartObjScale.GetScaleStopX();
                    formy = ChartObjScale.GetScaleStartY() +
                            (ChartObjScale.GetScaleStopY() - ChartObjScale.GetScaleStartY()) / 2;
                    break;
                case PM_INSIDE_TOPLEFT:
                    delta.SetSize(0, offset);
                    // These casts throw InvalidCastException if ChartObjScale is not a
                    // WorldCoordinates instance.
                    formx = ((WorldCoordinates)ChartObjScale).GetWorldX1() +
                            (((WorldCoordinates)ChartObjScale).GetWorldX2() -
                            ((WorldCoordinates)ChartObjScale).GetWorldX1()) / 2-   xsize/2;
                    formy = ((WorldCoordinates)ChartObjScale).GetWorldY2();
                    break;
                case PM_INSIDE_BOTTOMLEFT:
                    delta.SetSize(0, -offset);
                    formx = ((WorldCoordinates)ChartObjScale).GetWorldX1() +
                            (((WorldCoordinates)ChartObjScale).GetWorldX2() -
                            ((WorldCoordinates)ChartObjScale).GetWorldX1()) / 2-   xsize/2;
                    formy = ((WorldCoordinates)ChartObjScale).GetWorldY1();
                    break;
                case PM_INSIDE_LEFTBOTTOM:
                    delta.SetSize(offset, 0);
                    formx = ((WorldCoordinates)ChartObjScale).GetWorldX1();
                    formy = ((WorldCoordinates)ChartObjScale).GetWorldY1() +
                            (((WorldCoordinates)ChartObjScale).GetWorldY2() -
                            ((WorldCoordinates)ChartObjScale).GetWorldY1()) / 2 - ysize/2;
                    break;
                case PM_INSIDE_RIGHTBOTTOM:
                    delta.SetSize(-offset, 0);
                    formx = ((WorldCoordinates)ChartObjScale).GetWorldX2();
                    formy = ((WorldCoordinates)ChartObjScale).GetWorldY1() +
                            (((WorldCoordinates)ChartObjScale).GetWorldY2() -
                            ((WorldCoordinates)ChartObjScale).GetWorldY1()) / 2 - ysize/2;
                    break;
                // Any other position is resolved by bar orientation. The spaced positions are
                // placed against scale start or stop, and the remaining positions by the sign of
                // the value against the base.
                default:
                    if (barorient == RTPlot.VBAR)
                    {
                        switch (panelMeterPosition)
                        {
                            case PM_SPACED_END:
                                delta.SetSize(0, 0);
                                formx = barrect.GetX() + barrect.GetWidth() / 2 - xsize/2;
                                formy = ChartObjScale.GetScaleStartY() +
                                        (ChartObjScale.GetScaleStopY() - ChartObjScale.GetScaleStartY()) / 2;
                                break;
                            case PM_SPACED_BASELEFT:
                                delta.SetSize(0, offset);
                                formx = barrect.GetX() + barrect.GetWidth() / 2 - xsize/2;
                                formy = ChartObjScale.GetScaleStartY();
                                break;
                            case PM_SPACED_BASERIGHT:
                                delta.SetSize(0, -offset);
                                formx = barrect.GetX() + barrect.GetWidth() / 2 - xsize/2;
                                formy = ChartObjScale.GetScaleStartY();
                                break;
                            case PM_SPACED_RIGHT:
                                delta.SetSize(0, -offset);
                                formx = barrect.GetX() + barrect.GetWidth() / 2 - xsize/2;
                                formy = ChartObjScale.GetScaleStopY();
                                break;
                            case PM_SPACED_LEFT:
                                delta.SetSize(0, offset);
                                formx = barrect.GetX() + barrect.GetWidth() / 2 - xsize/2;
                                formy = ChartObjScale.GetScaleStopY();
                                break;
                            default:
                                // Example: base 0, current value -5 and PM_BAR_END_NEGATIVE take
                                // this branch, while a value of 5 falls to the else branch.
                                // Vertical bars test y; DrawRTPanelMeter puts the current value
                                // into both x and y.
                                if (y < basevalue && panelMeterPosition == PM_BAR_END_NEGATIVE ||
                                    y >= basevalue && panelMeterPosition == PM_BAR_END_POSITIVE ||
                                    y < basevalue && panelMeterPosition == PM_BAR_BASE_NEGATIVE ||
                                    y >= basevalue && panelMeterPosition == PM_BAR_BASE_POSITIVE)
                                {

                                    // The gap's sign follows the axis direction, so the control
                                    // moves the same way on screen whether or not the vertical
                                    // scale is inverted.
                                    if (ChartObjScale.ScaleInverted(VERTICAL))
                                        delta.SetSize(0, -offset);
                                    else
                                        delta.SetSize(0, offset);
                                    formx = barrect.GetX() + barrect.GetWidth() / 2 - xsize/2;
						            // Base positions sit at barrect's Y, end positions at Y plus
						            // height, on both branches. Only the gap direction differs
						            // between the branches.
						            if (panelMeterPosition == PM_BAR_BASE_NEGATIVE || panelMeterPosition == PM_BAR_BASE_POSITIVE)
							            formy = barrect.GetY();
						            else
							            formy = barrect.GetY() + barrect.GetHeight();
                                }
                                else
                                {
                                    if (ChartObjScale.ScaleInverted(VERTICAL))
                                        delta.SetSize(0, offset);
                                    else
                                        delta.SetSize(0, -offset);
						            if (panelMeterPosition == PM_BAR_BASE_NEGATIVE || panelMeterPosition == PM_BAR_BASE_POSITIVE)
							            formy = barrect.GetY();
						            else
							            formy = barrect.GetY() + barrect.GetHeight();
                                }
						        formx = barrect.GetX() + barrect.GetWidth() / 2 - xsize/2;
                                break;
                        }
                    }
                    else
                    {
                        switch (panelMeterPosition)
                        {
                            case PM_SPACED_END:
                                delta.SetSize(0, 0);
                                formx = ChartObjScale.GetScaleStartX() +
                                        (ChartObjScale.GetScaleStopX() - ChartObjScale.GetScaleStartX()) / 2 - xsize/2;
                                formy = barrect.GetY() + barrect.GetHeight() / 2;
                                break;
                            case PM_SPACED_BASELEFT :
                                delta.SetSize(-offset, 0);
                                formx = ChartObjScale.GetScaleStartX() - xsize;
                                formy = barrect.GetY() + barrect.GetHeight() / 2;
                                break;
                            case PM_SPACED_BASERIGHT:
                                delta.SetSize(offset, 0);
                                formx = ChartObjScale.GetScaleStartX();
                                formy = barrect.GetY() + barrect.GetHeight() / 2;
                                break;
                            case PM_SPACED_LEFT:
                                delta.SetSize(-offset, 0);
                                formx = ChartObjScale.GetScaleStopX() - xsize;
                                formy = barrect.GetY() + barrect.GetHeight() / 2;
                                break;
                            case PM_SPACED_RIGHT:
                                delta.SetSize(offset, 0);
                                formx = ChartObjScale.GetScaleStopX();
                                formy = barrect.GetY() + barrect.GetHeight() / 2;
                                break;
                            default:
                                // Horizontal bars repeat the vertical rule but test x, move along
                                // the horizontal axis and centre the control on the chosen
                                // vertical edge.
                                if (x < basevalue && panelMeterPosition == PM_BAR_END_NEGATIVE ||
                                    x >= basevalue && panelMeterPosition == PM_BAR_END_POSITIVE ||
                                    x < basevalue && panelMeterPosition == PM_BAR_BASE_NEGATIVE ||
                                    x >= basevalue && panelMeterPosition == PM_BAR_BASE_POSITIVE)
                                {
                                    if (ChartObjScale.ScaleInverted(HORIZONTAL))
                                        delta.SetSize(offset, 0);
                                    else
                                        delta.SetSize(-offset, 0);
                                    if ((panelMeterPosition == PM_BAR_BASE_NEGATIVE) || (panelMeterPosition == PM_BAR_BASE_POSITIVE))
                                        formx = barrect.GetX();
                                    else
                                        formx = barrect.GetX() + barrect.GetWidth();
                                    // Centres the control on the chosen edge. For example, an edge
                                    // at 30 with xsize 4 gives formx 28.
                                    formx -= xsize/2;
                                }
                                else
                                {
                                    if (ChartObjScale.ScaleInverted(HORIZONTAL))
                                        delta.SetSize(-offset, 0);
                                    else
                                        delta.SetSize(offset, 0);
						            if ((panelMeterPosition == PM_BAR_BASE_NEGATIVE) || (panelMeterPosition == PM_BAR_BASE_POSITIVE))
							            formx = barrect.GetX();
						            else
							            formx = barrect.GetX() + barrect.GetWidth();
						            formx -= xsize/2;
                                }
						        formy = barrect.GetY() + barrect.GetHeight() / 2;
                                break;
                        }
                    }
                    break;
            }
            // Nudge is scaled by ResizeMultiplier and added to the gap. For example, nudge (2,0),
            // multiplier 1 and delta (0,3) give (2,3), which is then converted into the bar's
            // system.
            Dimension pixelsize = new Dimension(ResizeMultiplier * panelMeterNudge.X + delta.Width, ResizeMultiplier * panelMeterNudge.Y + delta.Height);
            Dimension pixelsize2 = ChartObjScale.ConvertDimension(PHYSICAL_COORD, pixelsize, POSITION_GRAPH);
            Dimension bsize = new Dimension(barrect.Width, barrect.Height);
            Dimension bpixsize = ChartObjScale.ConvertDimension(GRAPH_COORD, bsize, PHYSICAL_COORD);
            // The sign flip is paired with the subtraction of Height from factorpoint.Y below, so
            // both use the same signed height.
            bpixsize.Height = -bpixsize.Height;

            formx = formx + pixelsize2.Width;
            formy = formy + pixelsize2.Height;
            Point2D topleft = new Point2D(formx, formy);

            Point2D factorpoint = ChartObjScale.ConvertCoord(GRAPH_COORD, topleft, PHYSICAL_COORD);
            // DrawRTPanelMeter reads this location back with GetLocation(GRAPH_COORD) to position
            // the wrapped control.
            SetLocation(topleft, PHYSICAL_COORD);
            // This rectangle feeds the second positioning pass and ControlSize in transform mode,
            // and other meters can reference it through PanelMeterRectangle.
            panelMeterRectangle = new Rectangle2D(factorpoint.X, factorpoint.Y - bpixsize.Height, bpixsize.Width, bpixsize.Height);

        }

        /// <summary>
        /// Draws only the control that belongs to PanelMeterChannel. It binds the host component,
        /// positions the control in two passes, sizes it by controlSizeMode, draws and shows it,
        /// then refreshes the indicator strings through UpdatePanelMeter.
        /// </summary>
        public override void DrawRTPanelMeter(Graphics g2, GraphicsPath path)
        {
            int channel = this.PanelMeterChannel;
            RTFormControl rtformcontrol = null;
            // A channel with no control draws nothing.
            if (channel >= formControlList.Count)
                return;
            rtformcontrol = (RTFormControl)formControlList[channel];
            // The wrapper draws into the plot object's component when a plot is attached, and into
            // this meter's own component otherwise.
            if (rtPlotObj != null)
                rtformcontrol.SetChartObjComponent(rtPlotObj.ChartObjComponent);
            else
                rtformcontrol.SetChartObjComponent(ChartObjComponent);
            Point2D formpos = new Point2D();
            // Without a process variable for the channel, formpos stays at its default Point2D.
            // That value then decides the sign test in the fallback branch of
            // CalcFormControlPosition.
            RTProcessVar channelsource = GetRTProcessVar(channel);
            if (channelsource != null)
                formpos = new Point2D(channelsource.CurrentValue, channelsource.CurrentValue);
            Dimension controlsizepx = ChartObjScale.ConvertDimension(PHYSICAL_COORD, rtformcontrol.Frame3D.FrameSize, PositionType);
            Point2D textposition = GetLocation(PHYSICAL_COORD);
            if (rtformcontrol != null)
                rtformcontrol.SetResizeMultiplier(ResizeMultiplier);
            // The indicator rectangle starts at the current location with formControlSize.
            // CalcFormControlPosition uses it as the bar to place against.
            IndicatorRect = new Rectangle2D(textposition.X, textposition.Y, formControlSize.Width, formControlSize.Height);
            controlsizepx = formDeviceSize;
            // The first pass uses formDeviceSize to derive panelMeterRectangle. The second pass
            // re-centres using that rectangle's own width and height, so the final location
            // matches the size the control is given below.
            CalcFormControlPosition(g2, formpos, IndicatorRect, controlsizepx);

			controlsizepx.SetSize(panelMeterRectangle.Width, panelMeterRectangle.Height);
            CalcFormControlPosition(g2, formpos, IndicatorRect, controlsizepx);

            // The location is read back in graph coordinates and moved by the control height to
            // give the corner handed to the wrapper.
            Point2D fcctr = GetLocation(GRAPH_COORD);
            fcctr.Y -= controlsizepx.Height;

            int c = RTFormControl.GetControlType(rtformcontrol.FormControl);

            if (controlSizeMode == PM_PANELMETER_SIZE_RECOMMENDED)
            {
                rtformcontrol.ControlSize = recommendedMinimumSizes[RTFormControl.GetControlIndexValue(rtformcontrol.FormControl)];
            }
            else if (controlSizeMode == PM_PANELMETER_SIZE_TRANSFORM)
            {
                if (c == RTFormControl.RT_FORM_CONTROL_TRACKBAR)
                {
                    TrackBar t = (TrackBar)rtformcontrol.FormControl;
                    // With AutoSize on, a WinForms TrackBar keeps its preferred height. Turning it
                    // off lets the transformed height take effect.
                    t.AutoSize = false;
                }
                else if (c == RTFormControl.RT_FORM_CONTROL_RTTRACKBAR)
                {
                    RTControlTrackBar t = (RTControlTrackBar)rtformcontrol.FormControl;
                    t.AutoSize = false;
                }
                rtformcontrol.ControlSize = new Dimension(panelMeterRectangle.Width, panelMeterRectangle.Height);
            }
            else
            {
                // In any other mode the control keeps its size, and the rectangle is updated to
                // match for later placement and referencing meters.
                panelMeterRectangle.Width = rtformcontrol.ControlSize.Width;
                panelMeterRectangle.Height = rtformcontrol.ControlSize.Height;
            }
            
            rtformcontrol.SetLocation(fcctr, POSITION_GRAPH);
            rtformcontrol.Frame3DEnable = frame3DEnable;
            rtformcontrol.Draw(g2);
            // Controls start hidden after AddInternalObjects, so a control appears only once it
            // has been drawn at its computed place.
            rtformcontrol.FormControl.Visible = true;
            // Runs after drawing so the indicator strings use the control's current bounds and
            // value.
            if (internalAction)
                UpdatePanelMeter(g2, rtformcontrol.FormControl);
        }

        public override void  Draw(System.Drawing.Graphics g2)
        {

            // A disabled meter, or a nonzero error code, skips PrePlot and all drawing.
            if (GetChartObjEnable() != ENABLED)
                return;

            int nerror = ErrorCheck(0);
            if (nerror != ERROR_NONE)
                return;

            PrePlot(g2);

            DrawRTPanelMeter(g2, ThePath);
        }

        // ****** Standard Set and Get Methods ******

        public ArrayList FormControlList
        {
            set
            {
                // Replacing the list hooks no event handlers and leaves formDeviceSize unchanged.
                // Elements must be RTFormControl wrappers.
                formControlList = value;
            }
            get
            {
                return formControlList;
            }
        }

		public Dimension FormControlSize
		{
			set
			{
				// Takes effect on the next draw, through the IndicatorRect built in
				// DrawRTPanelMeter.
				formControlSize = value;
			}
			get
			{
				return formControlSize;
			}
		}

        /// <summary>
        /// Copies the control's value into its channel's process variable and sets BarOrient from
        /// the control. It then draws the indicator strings against the control's rectangle,
        /// converted into the bar's system. Unknown control types return at once.
        /// </summary>
        private void UpdatePanelMeter(Graphics g2, Control cntrl)
        {
            Rectangle2D barrect = new Rectangle2D();
            Graphics gtemp = null;
            int controltype = RTFormControl.GetControlType(cntrl);
            if (controltype == RTFormControl.RT_FORM_CONTROL_NONE)
                return;
            int index = FindControlIndex(cntrl);
            RTProcessVar datasource = GetRTProcessVar(index);
            if (controltype == RTFormControl.RT_FORM_CONTROL_TRACKBAR)
            {
                TrackBar t = (TrackBar)cntrl;
                if (t.Orientation == Orientation.Vertical)
                    BarOrient = VBAR;
                else
                    BarOrient = HBAR;
                // Bounds is the control's rectangle in its container, taken before conversion at
                // the end of this method.
                barrect = new Rectangle2D(t.Bounds);
                if (datasource != null)
                    datasource.SetCurrentValue((double)t.Value);
            }
            else if (controltype == RTFormControl.RT_FORM_CONTROL_HSCROLLBAR)
            {
                HScrollBar t = (HScrollBar)cntrl;
                BarOrient = HBAR;
                barrect = new Rectangle2D(t.Bounds);
                if (datasource != null)
                    datasource.SetCurrentValue((double)t.Value);
            }
            else if (controltype == RTFormControl.RT_FORM_CONTROL_VSCROLLBAR)
            {
                VScrollBar t = (VScrollBar)cntrl;
                BarOrient = VBAR;
                barrect = new Rectangle2D(t.Bounds);
                if (datasource != null)
                    datasource.SetCurrentValue((double)t.Value);
            }
            else if (controltype == RTFormControl.RT_FORM_CONTROL_BUTTON)
            {
            }
            else if (controltype == RTFormControl.RT_FORM_CONTROL_RADIOBUTTON)
            {
                // A checked radio button gets the shadow of its wrapper's fill colour; an
                // unchecked one gets the fill colour itself.
                RadioButton t = (RadioButton)cntrl;
                RTFormControl rtctrl = (RTFormControl)formControlList[index];
                Color fillC = rtctrl.ChartObjAttributes.FillColor;
                if (t.Checked)
                    t.BackColor = RT3DFrame.CalcShadowColor(rtctrl.ChartObjAttributes.FillColor);
                else
                    t.BackColor = fillC;
            }
            else if (controltype == RTFormControl.RT_FORM_CONTROL_RTTRACKBAR)
            {
                RTControlTrackBar t = (RTControlTrackBar)cntrl;
                RTFormControl rtctrl = (RTFormControl)formControlList[index];
                if (t.Orientation == Orientation.Vertical)
                    BarOrient = VBAR;
                else
                    BarOrient = HBAR;
                // The library track bar uses the wrapper's FrameRect rather than Bounds, and its
                // double RTValue rather than an integer Value.
                barrect = new Rectangle2D(rtctrl.FrameRect);
                if (datasource != null)
                    datasource.SetCurrentValue(t.RTValue);
            }
            // Without a host component no strings are drawn. When g2 is null a Graphics is created
            // from the component and disposed here; a Graphics supplied by the caller is left for
            // the caller to dispose.
            if (ChartObjComponent != null)
            {
                if (g2 == null)
                    gtemp = ChartObjComponent.CreateGraphics();
                else
                    gtemp = g2;
                barrect =  ChartObjScale.ConvertRect(PHYSICAL_COORD, barrect, POSITION_GRAPH);
                DrawRTIndicatorStrings(gtemp, index, barrect);
                if (g2 == null)
                    gtemp.Dispose();
            }
        }

        /// <summary>
        /// Handles value changes from track bars, scroll bars and RTControlTrackBar. It copies the
        /// value into the process variable like UpdatePanelMeter but draws nothing, and instead
        /// invalidates the host component to ask for a repaint.
        /// </summary>
        private void trackBar_ValueChanged(System.Object sender, System.EventArgs e)
        {
            int controltype = RTFormControl.GetControlType(sender);
            if (controltype == RTFormControl.RT_FORM_CONTROL_NONE)
                return;
            int index = FindControlIndex((Control)sender);
            RTProcessVar datasource = GetRTProcessVar(index);
            if (controltype == RTFormControl.RT_FORM_CONTROL_TRACKBAR)
            {
                TrackBar t = (TrackBar)sender;
                // BarOrient is shared by the whole meter, so whichever control fired last sets it.
                // CalcValueFrameMinWidth then reads that value.
                if (t.Orientation == Orientation.Vertical)
                    BarOrient = VBAR;
                else
                    BarOrient = HBAR;
                if (datasource != null)
                    datasource.SetCurrentValue((double)t.Value);
            }
            else if (controltype == RTFormControl.RT_FORM_CONTROL_HSCROLLBAR)
            {
                HScrollBar t = (HScrollBar)sender;
                BarOrient = HBAR;
                if (datasource != null)
                    datasource.SetCurrentValue((double)t.Value);
            }
            else if (controltype == RTFormControl.RT_FORM_CONTROL_VSCROLLBAR)
            {
                VScrollBar t = (VScrollBar)sender;
                BarOrient = VBAR;
                if (datasource != null)
                    datasource.SetCurrentValue((double)t.Value);
            }
            else if (controltype == RTFormControl.RT_FORM_CONTROL_RTTRACKBAR)
            {
                RTControlTrackBar t = (RTControlTrackBar)sender;
                if (t.Orientation == Orientation.Vertical)
                    BarOrient = VBAR;
                else
                    BarOrient = HBAR;
                if (datasource != null)
                    datasource.SetCurrentValue(t.RTValue);
            }
            if (ChartObjComponent != null)
                ChartObjComponent.Invalidate();
        }

        /// <summary>
        /// Adds each wrapped control to the host component's container, hidden; DrawRTPanelMeter
        /// makes each one visible when it draws it.
        /// </summary>
        public override void AddInternalObjects()
        {
            for (int i = 0; i < FormControlList.Count; i++)
            {
                RTFormControl rtctrl = (RTFormControl)FormControlList[i];
                rtctrl.FormControl.Visible = false;
                rtctrl.AddFormControlToContainer(ChartObjComponent);
            }
        }
#region Private Methods
        /// <summary>
        /// Matches by reference and returns -1 when the control is absent. The loop does not stop
        /// at a match, so a control listed twice gives its last index.
        /// </summary>
        private int FindControlIndex(Control obj)
        {
            int index = -1;
            for (int i = 0; i < this.formControlList.Count; i++)
            {
                RTFormControl rtctrl = (RTFormControl)formControlList[i];
                Control c = rtctrl.FormControl;
                if (c == obj)
                    index = i;
            }
            return (index);
        }


        /// <summary>
        /// Classifies the sender and changes no state; clicks reach the meter only through
        /// UpdatePanelMeter at the next draw.
        /// </summary>
        private void button_Click(System.Object sender, System.EventArgs e)
        {
            int controltype = RTFormControl.GetControlType(sender);
        }
#endregion
#region Public Methods
        /// <summary>
        /// Only later draws see a change here: it gates UpdatePanelMeter, while handlers hooked at
        /// construction stay in place.
        /// </summary>
        public bool InternalAction
        {
            set
            {
                internalAction = value;
            }
            get
            {
                return internalAction;
            }
        }

        /// <summary>
        /// Read at construction to choose formDeviceSize, and on every draw to choose ControlSize.
        /// Switching to recommended later does not reset formDeviceSize.
        /// </summary>
        public int ControlSizeMode
        {
            set
            {
                controlSizeMode = value;
            }
            get
            {
                return (controlSizeMode);
            }
        }
        
#endregion

        /// <summary>
        /// Returns null, so callers get no label template from this meter.
        /// </summary>
        public override ChartLabel GetPanelMeterTemplate()
        {
            return null;
        }


    }
}
