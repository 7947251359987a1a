using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
	/// <summary> Displays a time panel meter. 
	/// Passed a RTProcessVar, it retrieves the current value and converts it into a time string that is displayed on the screen.
	/// </summary>
	public class RTTimePanelMeter : RTPanelMeter
	{

		#region TextValueFrame 

        /// <summary>
        /// Created on the first draw and reinitialised on later draws instead of being rebuilt.
        /// </summary>
        private RTTextFrame textframe;
			
		/// <summary> Check the panel meter data and update value of
		/// flag if errors exist.
		/// </summary>
		public override int ErrorCheck(int nerror)
		{
			int localError = 0;

			localError=base.ErrorCheck(nerror);
		
			return localError;
		}
		#endregion

		// Constructors & Init 
            
        private void InitDefaults()
		{
            // The TimeTemplate setter also calls this, so replacing the template resets the type
            // and the clipping.
            ChartObjType = (int)RTPanelMeterTypes.RT_TIME_PM;
            ChartObjClipping = 2;
        }
        private TimeLabel timeTemplate = new TimeLabel();
    
		/// <summary> Empty constructor. 
		/// </summary>
		public RTTimePanelMeter()
		{
            InitDefaults();
			InitDefaultTextColors();
		}
		
		/// <summary> This method gives the deep copy clone for all the 
		/// members of the RTTimePanelMeter class.
		/// </summary>		
		/// <param name="source">RTTimePanelMeter class object that is to be copied.</param>
        public void Copy(RTTimePanelMeter source)
		{
			// Base state is copied, and the time template is cloned so that template
			// formatting and TextColor are carried over.
			if(source != null)
			{
				base.Copy(source);
				timeTemplate = source.timeTemplate != null ? (TimeLabel)source.timeTemplate.Clone() : null;
			}
		}

		/// <summary> Returns a clone.
		/// </summary> 
        public override object Clone()
		{
            RTTimePanelMeter c = new RTTimePanelMeter();
			c.Copy(this);
			return c;
		}
	
		/// <summary> Use this constructor if your indicators
		/// is based on another type of data source
		/// (in general, this constructor is not use much at all).
		/// </summary>
		/// <param name="transform">PhysicalCoordinates for conversion to screen coordinates.</param>
		public RTTimePanelMeter(PhysicalCoordinates transform)
		{
            // No data source is set, so DrawRTPanelMeter draws nothing while RTDataSource is null.
            InitDefaults();
            SetChartObjScale(transform);
            InitDefaultTextColors();
		}

		/// <summary> Overloaded Constructor. Requires a transform for
		/// converting from device coordinates to
		/// screen coordinates, and a attribute for the
		/// indicator area
		/// </summary>	
		/// <param name="transform">PhysicalCoordinates for conversion to screen coordinates.</param>
		/// <param name="attrib"> Line, area, and text attributes.</param>
		public RTTimePanelMeter(PhysicalCoordinates transform, ChartAttribute attrib)
		{
            InitDefaults();
            // A default process variable lets the meter draw without a supplied source.
            RTProcessVar defaultrtVar = new RTProcessVar();
            SetChartObjScale(transform);
            InitRTPanelMeter(defaultrtVar, attrib);
		}
	
		/// <summary> Overloaded Constructor. Requires a transform for
		/// converting from device coordinates to
		/// screen coordinates, and a  RTProcessVar for a data source
		/// for the indicator, text, and attribute for the
		/// label area.
		/// </summary>
		/// <param name="transform">PhysicalCoordinates for conversion to screen coordinates.</param>
		/// <param name="datasource"> Data model generating the indicator value.</param>
		/// <param name="attrib"> Line, area, and text attributes.</param>
		/// 
		public RTTimePanelMeter(PhysicalCoordinates transform, RTProcessVar datasource, ChartAttribute attrib)
		{
            InitDefaults();
            SetChartObjScale(transform);
			InitRTPanelMeter(datasource, attrib);
		}

        #region draw


        /// <summary>
        /// Calculates the minimum width of the time text frame, using a sample time string
        /// for each channel. For vertical bar orientation the width is limited to the
        /// graph width divided by the number of channels.
        /// </summary>
        /// <param name="g2">Windows Forms graphics context.</param>
        /// <returns>The minimum text box width.</returns>
        protected double CalcTimeFrameMinWidth(System.Drawing.Graphics g2)
        {
            // Works on the live template and leaves the sample time in it; DrawRTPanelMeter sets
            // the real time afterwards.
            TimeLabel theTemplate = timeTemplate;
            double txtwidth = 5.0, minTextBoxWidth = 5.0;
            RTProcessVar procVar;
            ChartCalendar d;
            // Width cap is 500 unless bars are vertical. Then it is an equal share of the graph
            // width, e.g. 600 over 4 channels gives 150; Max guards against zero channels.
            double barwidth = 500;
            if (BarOrient == ChartAttribute.VERTICAL_BAR)
            {
                    barwidth = ((WorkingCoordinates)ChartObjScale).GetGraphRect().GetWidth() / System.Math.Max(1, (numChannels));
             }
            theTemplate.SetResizedTextFont();

        for (int i = 0; i < numChannels; i++)
            {
                procVar = GetRTProcessVar(i);
                if (procVar != null)
                {
                    // A fixed sample time keeps the measured width independent of the live
                    // timestamp, so the frame does not resize as time advances. Null channels are
                    // skipped; with none, the width stays at 5.0.
                    d = new com.ixnerel.chart2dnet.ChartCalendar( 2002, 9, 20, 23, 59, 59, 999);
                    theTemplate.SetTimeValue(d);
                    string s=theTemplate.GetTextString();
                    txtwidth = theTemplate.ChartObjScale.GetStringX(g2, s);
                    if (txtwidth > minTextBoxWidth)
                    {
                        minTextBoxWidth = txtwidth;
                    }
                }
            }
            minTextBoxWidth = System.Math.Min(minTextBoxWidth, barwidth);
            return minTextBoxWidth;
        }
        /// <summary>
        /// Actually draws the indicator object in the given graphics context.
        /// </summary>
        /// <param name="g2">Windows Forms graphics context.</param>
        /// <param name="path">Graphics path of the indicator.</param>
        public override void DrawRTPanelMeter(System.Drawing.Graphics g2, System.Drawing.Drawing2D.GraphicsPath path)
        {
            RTProcessVar procVar = RTDataSource;
            if (procVar != null)
            {
                double minTextBoxWidth = 0;
                minTextBoxWidth = CalcTimeFrameMinWidth(g2);
                // The frame is never narrower than PanelMeterMinWidth.
                minTextBoxWidth = System.Math.Max(minTextBoxWidth, PanelMeterMinWidth);
                // Must follow CalcTimeFrameMinWidth, which left the sample time in the template.
                ChartCalendar d=GetCurrentProcessTimeValue(primaryChannel);
                TimeLabel theTemplate = timeTemplate;
                theTemplate.TimeValue = d;
                theTemplate.GetTextString();


                Point2D valuePoint = new Point2D(procVar.TimeStamp, procVar.CurrentValue);
                CalcTextPosition(g2, timeTemplate, valuePoint, IndicatorRect);
                // Saved here and restored after drawing so the template keeps its text colour.
                System.Drawing.Color timescolor = theTemplate.LineColor;
                if (textframe == null)
                    textframe = new RTTextFrame(ChartObjScale,theTemplate, ChartObjAttributes);
                else
                    textframe.InitTextFrame(ChartObjScale, theTemplate, ChartObjAttributes);
  
                textframe.Frame3DEnable = Frame3DEnable;			
                textframe.MinTextBoxWidth = minTextBoxWidth;
                textframe.TightenTextBox=true;

                textframe.SetChartObjScale(GetChartObjScale());
                textframe.SetResizeMultiplier(ResizeMultiplier);
                textframe.SetChartObjEnable(GetChartObjEnable());
                textframe.Draw(g2);

                // Keeps the rectangle of the frame drawn in this pass.
                panelMeterRectangle=textframe.TextFrame.FrameRect;

                theTemplate.LineColor = timescolor;
                // Resets the scale to this meter's attributes and clipping after the frame has
                // drawn with it.
                ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
                ChartObjScale.SetClippingArea(ChartObjClipping);
            }
        }
        /// <summary>
        /// Sets the resize multipler for the MultivalueIndication graph object.  The multiplier
        /// makes all of the template stored sizes to increase or decrease
        /// in size when they get drawn.  This is used by the plot layout
        /// manager to increase or decrease the resizing of the chart object.
        /// </summary>
        /// <param name="multiplier">Resize multiplier.</param>
        public override void SetResizeMultiplier(double multiplier)
        {
            ResizeMultiplier = multiplier;
            // The TimeTemplate setter accepts null, so the template is checked before use.
            if (timeTemplate != null)
                timeTemplate.SetResizeMultiplier(ResizeMultiplier);
        }

        /// <summary>
        /// Draws the indicator.
        /// </summary>
        /// <param name="g2">Windows Forms graphics context.</param>
        public override void Draw(System.Drawing.Graphics g2)
        {
            if (GetChartObjEnable() != ChartAttribute.ENABLE)
                return;
            if (ErrorCheck(0) != ChartObj.NOERROR)
                return;
            PrePlot(g2);
            DrawRTPanelMeter(g2,ThePath);
        }
        #endregion
	  

		/// <summary> Get a reference to the TimeLabel object
		/// that is the template for drawing the current values.
		/// </summary>
        public TimeLabel TimeTemplate { get { return timeTemplate; } set { timeTemplate = value; InitDefaults(); } }


        /// <summary> Points to object that describes the time template.
        /// </summary>
        public override ChartLabel GetPanelMeterTemplate()
        {
            return timeTemplate;
        }

		/// <summary> Gets or sets the the color of the text 
		/// </summary> 
        public System.Drawing.Color TextColor 
        {
            get
            {
                return timeTemplate.LineColor;
            }
            set
            {
                timeTemplate.LineColor = value;
            }
        }
	}
}
