using System;
using com.ixnerel.chart2dnet;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// Class for drawing string value Analyzer/Recorder panel meter.
	/// </summary>
    [Serializable]
    public class RTStringPanelMeter : RTPanelMeter
	{
		/// <summary>String types: the tag name or the units of the process variable.</summary>
		public const int TAG = RTGlobals.STRINGPANELMETER_TAGNAME, UNITS = RTGlobals.STRINGPANELMETER_UNITS;
		// Process Variable String/Text Attributes
		private int stringType = RTGlobals.STRINGPANELMETER_TAGNAME;
		private StringLabel stringTemplate = new StringLabel();


		#region Class attibutes
		private RTTextFrame textframe;
        
		/// <summary>
		/// Only stored. Setting it through FrameWidthString also reapplies the defaults from
		/// InitDefaults().
		/// </summary>
		private string frameWidthString = "";
		#endregion

		#region Class Methods
        /// <summary>
        /// Error checking.
        /// </summary>
        /// <param name="nerror">Normally should be set to zero when this function is called directly.</param>
        /// <returns>Number of errors encountered.</returns>
		public override int ErrorCheck(int nerror)
		{
			int numerr = 0;
			numerr = base.ErrorCheck(nerror);
			return (numerr);
		}

        #endregion

        /// <summary>
        /// Called by every constructor and by the FrameWidthString setter. Each call resets the
        /// object type, clipping and position type to these values.
        /// </summary>
        private void InitDefaults()
		{
			ChartObjType = ChartConst.ChartObjRTDrawObjectStringPanelMeterType;
			ChartObjClipping = ChartConst.ClipToFrame;
			PositionType = RTGlobals.RTRELATIVEALLOCATESPACE;
		}

		#region constructors

		/// <summary>
		/// Default RTStringPanelMeter constructor.
		/// </summary>
        public RTStringPanelMeter() 
		{
			InitDefaults();
			// Only the constructors without a ChartAttribute set the default text colours. The
			// others take their colours from InitRTPanelMeter.
			InitDefaultTextColors();
		}
        #region copy
        public void Copy(RTStringPanelMeter source)
        {
            if (source != null)
            {
                base.Copy(source);
                stringType = source.stringType;
                stringTemplate = (StringLabel)source.stringTemplate.Clone();
                frameWidthString = source.frameWidthString;
            }
        }
        /// <summary>
        /// The clone is built with the default constructor, and Copy then gives it this meter's
        /// string type, template and width string.
        /// </summary>
        public override System.Object Clone()
        {
            RTStringPanelMeter obj = new RTStringPanelMeter();
            obj.Copy(this);
            return obj;
        }
        #endregion
        /// <summary>
        /// Constructs a RTStringPanelMeter class with the specifed coordinate scaling instance.
        /// </summary>
        /// <param name="transform">Defines the coordinate scaling system for the panel meter.</param>
		public RTStringPanelMeter(PhysicalCoordinates transform)
		{
			InitDefaults();
			this.SetChartObjScale(transform);
			InitDefaultTextColors();
		}
        /// <summary>
        /// Constructs a RTStringPanelMeter class with the specifed coordinate scaling instance and assigns a dummy dataset.
        /// </summary>
        /// <param name="transform">Defines the coordinate scaling system for the panel meter.</param>
        /// <param name="attrib">The ChartAttribute instance to be associated with this panel meter.</param>
		public RTStringPanelMeter(PhysicalCoordinates transform, ChartAttribute attrib)
		{
			InitDefaults();
			RTProcessVar SampleData = new RTProcessVar();
			this.SetChartObjScale(transform);
			InitRTPanelMeter(SampleData, attrib);
		}
        /// <summary>
        /// Constructs a RTStringPanelMeter class with the specifed coordinate scaling instance and assigns a process variable/Tag dataset.
        /// </summary>
        /// <param name="transform">Defines the coordinate scaling system for the panel meter.</param>
        /// <param name="datasource">The RTProcessVar instance to be associated with this panel meter.</param>
        /// <param name="attrib">The ChartAttribute instance to be associated with this panel meter.</param>
        public RTStringPanelMeter(PhysicalCoordinates transform, RTProcessVar datasource, ChartAttribute attrib)
		{
			InitDefaults();
			this.SetChartObjScale(transform);
			InitRTPanelMeter(datasource, attrib);
		}
        /// <summary>
        /// Constructs a RTStringPanelMeter class with the specifed coordinate scaling instance and assigns a dummy dataset.
        /// </summary>
        /// <param name="transform">Defines the coordinate scaling system for the panel meter.</param>
        /// <param name="attrib">The ChartAttribute instance to be associated with this panel meter.</param>
        /// <param name="stringtype">The string/Tag to be associated with this panel meter. Valid values are defined in RTGlobals generic class: STRINGPANELMETER_TAGNAME, STRINGPANELMETER_STRING, STRINGPANELMETER_ID, STRINGPANELMETER_SHORTDESCRIPTION, STRINGPANELMETER_DETAILEDDESCRIPTION.</param>
        public RTStringPanelMeter(PhysicalCoordinates transform, ChartAttribute attrib, int stringtype)
        {
            InitDefaults();
            RTProcessVar SampleData = new RTProcessVar();
            this.SetChartObjScale(transform);
            InitRTPanelMeter(SampleData, attrib);
            // The string type is assigned after InitRTPanelMeter, so it overrides the default of
            // STRINGPANELMETER_TAGNAME.
            stringType = stringtype;
        }
        /// <summary>
        /// Constructs a RTStringPanelMeter class with the specifed coordinate scaling instance and assigns a process variable/Tag dataset.
        /// </summary>
        /// <param name="transform">Defines the coordinate scaling system for the panel meter.</param>
        /// <param name="datasource">The RTProcessVar instance to be associated with this panel meter.</param>
        /// <param name="attrib">The ChartAttribute instance to be associated with this panel meter.</param>
        /// <param name="stringtype">The string/Tag to be associated with this panel meter. Valid values are defined in RTGlobals generic class: STRINGPANELMETER_TAGNAME, STRINGPANELMETER_STRING, STRINGPANELMETER_ID, STRINGPANELMETER_SHORTDESCRIPTION, STRINGPANELMETER_DETAILEDDESCRIPTION.</param>
        public RTStringPanelMeter(PhysicalCoordinates transform, RTProcessVar datasource, ChartAttribute attrib, int stringtype)
        {
            InitDefaults();
            this.SetChartObjScale(transform);
            InitRTPanelMeter(datasource, attrib);
            stringType = stringtype;
        }
        #endregion

		/// <summary>
		/// Chooses the displayed string for stringType and stores it in the template as a side
		/// effect. DrawRTPanelMeter relies on that and must call this before building the text
		/// frame. Without a process variable, the template's own text is measured.
		/// </summary>
		internal double CalcFrameMinWidth(Graphics g2)
		{
			// The width never drops below 10. A wider string returns its measured width.
			double tw = 10;
			double w = 10;
			string s;
			s = stringTemplate.TextString;

			RTProcessVar pv;
			pv = GetRTProcessVar();
			if (pv != null)
			{
				switch (stringType)
				{
					case RTGlobals.STRINGPANELMETER_TAGNAME:
						s = pv.TagName;
						break;
					case RTGlobals.STRINGPANELMETER_UNITS:
						s = pv.UnitsString;
						break;
					case RTGlobals.STRINGPANELMETER_ID:
						s = pv.UniqueIdentifier;
						break;
					case RTGlobals.STRINGPANELMETER_SHORTDESCRIPTION:
						s = pv.ShortDescription;
						break;
					case RTGlobals.STRINGPANELMETER_DETAILEDDESCRIPTION:
						s = pv.DetailedDescription;
						break;
					case RTGlobals.STRINGPANELMETER_STRING:
					// Unknown string types fall back to the template's fixed text.
					default:
						s = stringTemplate.TextString;
						break;
				}
			}
			stringTemplate.SetTextString(s);
			w = stringTemplate.ChartObjScale.GetStringX(g2, s);
			if (w > tw)
			{
				tw = w;
			}
			return (tw);
		}



		/// <summary>
		/// Draws the panel meter.
		/// </summary>
		/// <param name="g2">The drawing surface.</param>
		/// <param name="path">The draw path.</param>
		public override void DrawRTPanelMeter(Graphics g2, GraphicsPath path)
		{
			// save panel meter draw attributes
			ChartAttribute pmetercolors = ChartObjAttributes;
            // The fill colour and the text colour are saved before the alarm logic changes them,
            // and restored at the end, so an alarm colour does not persist into the next draw.
            Color savepmeterfillcolor = pmetercolors.FillColor;
            
			// The font is resized before measuring, so the minimum width matches the size that is
			// drawn.
			stringTemplate.SetResizedTextFont();

			string s = stringTemplate.TextString;

			RTProcessVar pv = GetRTProcessVar(primaryChannel);
			double currentprocessvar = 0;
			if (pv != null)
			{
				currentprocessvar=pv.CurrentValue;
			}

			// Must run before the text frame is built, because it also sets the template text that
			// the frame draws.
			double minwidth = CalcFrameMinWidth(g2);


			// The panel is never narrower than PanelMeterMinWidth, even for short strings.
			minwidth = Math.Max(PanelMeterMinWidth, minwidth);
			Point2D tp = new Point2D(pv.TimeStamp, pv.CurrentValue);
			CalcTextPosition(g2, stringTemplate, tp, IndicatorRect);
	
			// save the original fontcolor
            Color savestringpanelmeterfontcolor = stringTemplate.LineColor;

			// In wipe-text mode the text colour follows the alarm state of the primary channel's
			// current value.
			if (AlarmIndicatorColorMode == RTGlobals.ALARMINDICATORWIPETEXT)
			{
                stringTemplate.LineColor = GetAlarmTextColor(primaryChannel, currentprocessvar, stringTemplate.LineColor);
			}

			// IndicatorBackgroundAlarmMode is either IndicatorBackgroundAlarmMode.INDICATORBACKGROUNDFILLALARM
			// or IndicatorBackgroundAlarmMode.INDICATORBACKGROUNDTEXTFILLALARM

			if (AlarmIndicatorColorMode == RTGlobals.ALARMINDICATORBACKGROUND)
			{
				// set to panel meter background color for alarm color
				pmetercolors.FillColor = GetAlarmFillColor(primaryChannel, currentprocessvar);
				// When the background takes an alarm fill different from the normal fill, the text
				// switches to the contrast colour so it stays readable.
				if (pmetercolors.FillColor != savepmeterfillcolor)
				{
					stringTemplate.LineColor = contrastTextAlarmColor;
				}
			}

			// The text frame is created once and reinitialized on later draws instead of being
			// reallocated.
			if (textframe == null)
			{
				textframe = new RTTextFrame(ChartObjScale, stringTemplate, pmetercolors);
			}
			else
			{
				textframe.InitTextFrame(ChartObjScale, stringTemplate, pmetercolors);
			}
			textframe.Frame3DEnable = Frame3DEnable;
			textframe.MinTextBoxWidth = minwidth;

			textframe.SetChartObjScale(this.GetChartObjScale());
			textframe.SetResizeMultiplier(ResizeMultiplier);
			textframe.SetChartObjEnable(this.GetChartObjEnable());
			textframe.Draw(g2);

			// reset clipping area for next object
			ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
            ChartObjScale.SetClippingArea(ChartObjClipping);

			// Records the drawn frame bounds as the panel meter's rectangle after layout.
			panelMeterRectangle = textframe.TextFrame.FrameRect;

			stringTemplate.LineColor = savestringpanelmeterfontcolor;
			// reset panel meter draw attributes to original values
            pmetercolors.FillColor = savepmeterfillcolor;
        }

		/// <summary>
		/// Sets the indicator objects to an absolute size based on a factor.
		/// </summary>
		/// <param name="multiplier">The resize multiplier factor.</param>
		public override void SetResizeMultiplier(double multiplier)
		{
			ResizeMultiplier = multiplier;
			if (stringTemplate != null)
			{
				stringTemplate.SetResizeMultiplier(ResizeMultiplier);
			}
		}

		/// <summary>
		/// Draws object's representation on a Graphics pane.
		/// </summary>
		/// <param name="g2">The drawing surface.</param>
		public override void Draw(Graphics g2)
		{
			if (this.GetChartObjEnable() != ChartDrawWindow)
			{
				return;
			}

			if (this.ErrorCheck(0) != 0)
			{
				return;
			}
			PrePlot(g2);
			DrawRTPanelMeter(g2, ThePath);
		}

		#region properties
		/// <summary>
		/// StringLabel class that holds text and font attributes for the text to be displayed in the panel meter.
		/// </summary>
		public StringLabel StringTemplate
		{
			get
			{
				return (stringTemplate);
			}
			set
			{
				stringTemplate = value;
			}
		}		
		/// <summary>
		/// The string to be used to size the width of the panel meter. The Frame width below this specified will be set to the minimum width value specified in the PanelMeterMinWidth property.
		/// </summary>
		public string FrameWidthString
		{
			get
			{
				return (frameWidthString);
			}
			// Besides storing the string, the setter reruns InitDefaults(), which resets the
			// object type, clipping and position type.
			set
			{
				frameWidthString = value;
				InitDefaults();
			}
		}
		/// <summary>
		/// The string/Tag value to be displayed in the panel meter. Valid values are defined in RTGlobals generic class: STRINGPANELMETER_TAGNAME, STRINGPANELMETER_STRING, STRINGPANELMETER_ID, STRINGPANELMETER_SHORTDESCRIPTION, STRINGPANELMETER_DETAILEDDESCRIPTION.
		/// </summary>
		public int StringType
		{
			get
			{
				return (stringType);
			}
			set
			{
				stringType = value;
			}
		}
		/// <summary>
		/// The StringLabel class containing the panel meter's text/font values.
		/// </summary>
		/// <returns>Returns the value calculated.</returns>
		public override ChartLabel GetPanelMeterTemplate()
		{
			return (stringTemplate);
		}
		/// <summary>
		/// The indicator text color. If AlarmIndicatorColorMode is set to Indicator with alarm properties, then this color may change if a recalculation of a process variable/Tag causes it to pass the alarm points.
		/// </summary>
        public Color TextColor
		{
			// Reads the template's line colour. That colour is swapped only for the duration of an
			// alarm-coloured draw and then restored.
			get
			{
                return (stringTemplate.LineColor);
			}
			set
			{
                stringTemplate.LineColor = value;
			}
		}

		#endregion
	}

}
