using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet {
	/// <summary>
	/// Panel meter that shows the primary channel's elapsed time as framed text. The frame's
	/// minimum width comes from a fixed sample span rather than the current value, so the width
	/// stays the same as the elapsed time grows.
	/// </summary>
	public class RTElapsedTimePanelMeter : RTPanelMeter {
		ElapsedTimeLabel elapsedTimeTemplate = new ElapsedTimeLabel();
	  private RTTextFrame textframe;
		/// <summary>
		/// Error checking routine
		/// </summary>
		/// <param name="nerror">error number</param>
		/// <returns>0=no error, 1=has error</returns>
		public override int ErrorCheck(int nerror)
		{
			int terror = 0;
			terror = base.ErrorCheck(nerror);
			return terror;
		}

    private void InitDefaults() {
      ChartObjType = 5345;
      ChartObjClipping = 2;
    }

    /// <summary>
    /// Creates an RTElapsedTimePanelMeter object with default attributes and scaling.
    /// </summary>
    public RTElapsedTimePanelMeter() {
      InitDefaults();
			InitDefaultTextColors();
    }

    /// <summary>
    /// Copies all parameters from the source object onto this object
    /// </summary>
    /// <param name="source">object to be copied from</param>
    public void Copy(RTElapsedTimePanelMeter source) {
      // A null source leaves this object unchanged. The elapsed-time template is cloned.
      if (source != null) {
        base.Copy(source);
        elapsedTimeTemplate = (ElapsedTimeLabel)source.elapsedTimeTemplate.Clone();
      }
    }

    /// <summary>
    /// Copies all parameters from this object and creates a new object.
    /// </summary>
    /// <returns>new copied object</returns>
    public override object Clone() {
      RTElapsedTimePanelMeter g = new RTElapsedTimePanelMeter();
      g.Copy(this);
      return g;
    }

    /// <summary>
    /// Creates an RTElapsedTimePanelMeter object with the specified scaling.
    /// </summary>
    /// <param name="transform">specifies the scaling of the object</param>
		public RTElapsedTimePanelMeter(PhysicalCoordinates transform) {
      InitDefaults();
      SetChartObjScale(transform);
			InitDefaultTextColors();
    }

    /// <summary>
    /// Initializes a panel meter with specified a specified scaling and attributes.
    /// The scaling gets recomputed when the actual chart coordinates are determined.
    /// </summary>
    /// <param name="transform">specifies the scaling of the object</param>
    /// <param name="attrib">specifies the attributes of the object</param>
		public RTElapsedTimePanelMeter(PhysicalCoordinates transform, ChartAttribute attrib) {
      // This overload does not set the default text colours, and its data source is a new, empty
      // RTProcessVar.
      InitDefaults();
      RTProcessVar p = new RTProcessVar();
      SetChartObjScale(transform);
      InitRTPanelMeter(p, attrib);
    }

    /// <summary>
    /// Initializes a panel meter with specified a specified scaling and attributes.
    /// The scaling gets recomputed when the actual chart coordinates are determined.
    /// </summary>
    /// <param name="transform">specifies the scaling of the object</param>
    /// <param name="datasource">data being displayed</param>
    /// <param name="attrib">specifies the attributes of the object</param>
		public RTElapsedTimePanelMeter(PhysicalCoordinates transform, RTProcessVar datasource, ChartAttribute attrib) {
      InitDefaults();
      SetChartObjScale(transform);
      InitRTPanelMeter(datasource, attrib);
    }


    /// <summary>
    /// Returns the width of the elapsed-time text for a fixed two-day span, measured once for each
    /// channel that has a process variable. The result has a floor of 5 and is capped at 500, or at
    /// the graph width divided by the channel count when BarOrient is 1. For example, a width of
    /// 300 with 4 channels gives a cap of 75. Math.Max(1, ...) avoids a divide by zero when there
    /// are no channels.
    /// </summary>
    protected double CalcTimeFrameMinWidth(Graphics g2) {
			ElapsedTimeLabel timelabel;
			// This is the template object itself, not a copy. Its time value is left at two days,
			// and DrawRTPanelMeter overwrites it before drawing.
			timelabel = elapsedTimeTemplate; 

			double textwidth = 5;
			double minwidth = 5;
      RTProcessVar p;
			TimeSpan tstempspan;
			double maxVal = 500;
			if(this.BarOrient == 1)
				maxVal = ((WorkingCoordinates)ChartObjScale).GetGraphRect().GetWidth() / System.Math.Max(1, numChannels);

			timelabel.SetResizedTextFont();
			for (int i = 0; i < numChannels; i++)
			{
				p = GetRTProcessVar(i);
				if(p != null)
				{
					tstempspan = TimeSpan.FromDays(2);
					timelabel.SetTimeValue(tstempspan);
					String s = timelabel.GetTextString();
					textwidth = ((UserCoordinates)timelabel.ChartObjScale).GetStringX(g2, s);
					if (textwidth > minwidth) minwidth = textwidth;
				}
			}

			// The cap is applied after the floor, so a cap below 5 can give a result below 5.
			minwidth = System.Math.Min(minwidth, maxVal);
			return minwidth;
		}

    /// <summary>
    /// Draws the RTElapsedTimePanelMeter.
    /// </summary>
    /// <param name="g2">specifies the .NET graphics object to draw the panel meter onto</param>
	  public override void DrawRTPanelMeter(Graphics g2, GraphicsPath path) {
			double mintextframewidth = 0;
      RTProcessVar p = RTDataSource;
      if (p != null) {
				mintextframewidth = CalcTimeFrameMinWidth(g2);
				// PanelMeterMinWidth is a lower bound on the sampled text width.
				mintextframewidth = System.Math.Max(mintextframewidth, PanelMeterMinWidth);
        TimeSpan tempspan = GetCurrentProcessElapsedTimeValue(primaryChannel);
				ElapsedTimeLabel timelabel;
				timelabel = elapsedTimeTemplate;
				timelabel.TimeValue = tempspan;
        String s = timelabel.GetTextString();
        // set up text position
        Point2D tpoint = new Point2D(p.TimeStamp, p.CurrentValue);
        CalcTextPosition(g2, elapsedTimeTemplate, tpoint, IndicatorRect);
				// save the original color to reset when done
				Color tcolor = timelabel.LineColor;
				// One text frame is kept per meter: it is created on the first draw and
				// re-initialised on every later draw.
				if(textframe == null)
					textframe = new RTTextFrame(ChartObjScale, timelabel, ChartObjAttributes);
				else
					textframe.InitTextFrame(ChartObjScale, timelabel, ChartObjAttributes);
				textframe.Frame3DEnable =  Frame3DEnable;
				textframe.MinTextBoxWidth = mintextframewidth;
				textframe.TightenTextBox = true;
				textframe.SetChartObjScale(GetChartObjScale());
				textframe.SetResizeMultiplier(ResizeMultiplier);
				textframe.SetChartObjEnable(GetChartObjEnable());
				textframe.Draw(g2);
				// Keeps the rectangle of the frame just drawn as this meter's panel rectangle.
				panelMeterRectangle = textframe.TextFrame.FrameRect;

        timelabel.LineColor = tcolor;
        // The frame drew through the same scale object, so this meter's attributes and clipping
        // are applied to it again.
        ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
        ChartObjScale.SetClippingArea(ChartObjClipping);
      }
    }

    public override void SetResizeMultiplier(double multiplier) {
      ResizeMultiplier = multiplier;
      if(elapsedTimeTemplate != null)
        elapsedTimeTemplate.SetResizeMultiplier(ResizeMultiplier);
    }

		/// <summary>
		/// Draws the RTElapsedTimePanelMeter.
		/// </summary>
		/// <param name="g2">
		/// GDI+ graphics object to draw onto.
		/// </param>
    public override void Draw(Graphics g2) {
      // Nothing is drawn unless the enable flag is exactly 1 and the error check returns 0.
      if (GetChartObjEnable() != 1) return;
      if (ErrorCheck(0) != 0) return;
      PrePlot(g2);
      DrawRTPanelMeter(g2, ThePath);
    }

    /// <summary>
    /// Sets the text label that defines the text and font properties of the elapsed time shown for this panel meter.
    /// </summary>
    public ElapsedTimeLabel TimeTemplate {
      get { return this.elapsedTimeTemplate; }
      set {
				this.elapsedTimeTemplate = value;
        // Replacing the template also resets ChartObjType and ChartObjClipping to their defaults.
        InitDefaults();
      }
    }
    public override ChartLabel GetPanelMeterTemplate() {
      return elapsedTimeTemplate;
    }

    /// <summary>
    /// Text color for elapsed time shown in the panel meter.
    /// </summary>
    public Color TextColor {
      get { return this.elapsedTimeTemplate.LineColor; }
      set { this.elapsedTimeTemplate.LineColor = value; }
    }

  }

}
