/*
 * Wraps a Windows Forms control so it can sit in a chart as a chart object. Each Draw converts the
 * object's location and controlSize into pixels, places and sizes the live control inside that
 * area, and adds it once to the chart view's control collection. It then draws an optional 3D
 * frame around the control. When the view's RenderingMode is non-zero, it also paints a picture of
 * the control onto the Graphics. GetControlType identifies the control by type name, and that code
 * picks both the default colors applied at construction and the painting routine.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// The control lives in formControl, and frame3D, controlSize and controlAdded carry the layout
	/// state that is shared across repeated Draw calls.
	/// </summary>
	public class RTFormControl : GraphObj
	{
		/// <summary>The control types GetControlType returns.</summary>
		public const int RT_FORM_CONTROL_NONE = (int)RTFormControlTypes.RT_FORM_CONTROLS_NULL, RT_FORM_CONTROL_TRACKBAR = (int)RTFormControlTypes.RT_FORM_CONTROLS_TRACK_BAR,
			RT_FORM_CONTROL_HSCROLLBAR = (int)RTFormControlTypes.RT_FORM_CONTROLS_H_SCROLL_BAR, RT_FORM_CONTROL_VSCROLLBAR = (int)RTFormControlTypes.RT_FORM_CONTROLS_V_SCROLL_BAR,
			RT_FORM_CONTROL_BUTTON = (int)RTFormControlTypes.RT_FORM_CONTROLS_BUTTON, RT_FORM_CONTROL_RADIOBUTTON = (int)RTFormControlTypes.RT_FORM_CONTROLS_RADIO_BUTTON,
			RT_FORM_CONTROL_RTTRACKBAR = (int)RTFormControlTypes.RT_FORM_CONTROLS_RT_TRACK_BAR;
		/// <summary>
		/// Given in the units selected by PositionType and turned into pixels by
		/// ChartObjScale.ConvertDimension on every draw, so changing it resizes the control at the
		/// next Draw.
		/// </summary>
		internal Dimension controlSize = new Dimension(25, 25); // Size of the control
		/// <summary>
		/// Read only by the constructors, which use it to decide whether to push the chart colors
		/// into the control; changing it later does not recolor an existing control.
		/// </summary>
		internal Boolean controlBackground = true;      // If true draw the control's background
		/// <summary>
		/// Its line width times ResizeMultiplier is the pixel inset between the outer rectangle and
		/// the control, whether or not the frame is drawn.
		/// </summary>
		internal RT3DFrame frame3D = new RT3DFrame();   // Graphics object for control's 3d frame
		internal bool frame3DEnable = true;				// 3D frame enabled
		/// <summary>
		/// Set by AddFormControlToContainer; Copy does not transfer it, so a clone starts unadded.
		/// </summary>
		internal bool controlAdded = false;				// Whether the control has been added to the parent container
		/// <summary>
		/// Used only as a helper for computing a resized font for RTControlButton in
		/// ResizeControlFont.
		/// </summary>
		internal ChartText controltext = new ChartText();

		/// <summary>
		/// Must be assigned before Draw, because every drawing path reads its bounds and
		/// properties; Copy and Clone leave it unset on the new object.
		/// </summary>
		internal Control formControl; // Reference to the form control being wrapped

		/// <summary>
		/// Returns 0 for every input, so Draw is never stopped by this check.
		/// </summary>
		public override int ErrorCheck(int nerror)
		{
			int returncode = 0;
			return returncode;
		}

		/// <summary>
		/// Called by every constructor before the scale is set, so these base settings are in place
		/// when SetChartObjScale runs.
		/// </summary>
		private void InitDefaults()
		{
			this.ChartObjType = 5550;
			this.ChartObjClipping = 1;
			this.PositionType = 0;
			frame3DEnable = true;
		}

		public RTFormControl()
		{
			InitDefaults();
		}
		/// <summary>
		/// Copies the base state plus size, background flag and frame flag; the Dimension is
		/// rebuilt so the two objects do not share one size instance. frame3D, controltext,
		/// controlAdded and formControl keep the target's own values.
		/// </summary>
		public void Copy(RTFormControl source)
		{
			if (source != null)
			{
				base.Copy(source);
				controlSize = new Dimension(source.controlSize.Width, source.controlSize.Height);
				controlBackground = source.controlBackground;
				frame3DEnable = source.frame3DEnable;
				// Form control is not copied
			}
		}

		/// <summary>
		/// The clone has no form control until one is assigned through FormControl.
		/// </summary>
		public override Object Clone()
		{
			RTFormControl rtctl = new RTFormControl();
			rtctl.Copy(this);
			return rtctl;
		}
		// Maps the control's type to an index value.
		public static int GetControlIndexValue(Object obj)
		{
			int item = 0;
			if (ChartSupport.IsType(obj, "System.Windows.Forms.TrackBar"))
				item = 1;
			else if (ChartSupport.IsType(obj, "System.Windows.Forms.HScrollBar"))
				item = 2;
			else if (ChartSupport.IsType(obj, "System.Windows.Forms.VScrollBar"))
				item = 3;
			else if (ChartSupport.IsType(obj, "System.Windows.Forms.Button"))
				item = 4;
			else if (ChartSupport.IsType(obj, "System.Windows.Forms.RadioButton"))
				item = 5;
			else if (ChartSupport.IsType(obj, "com.ixnerel.rtgraphnet.RTControlButton"))
				item = 6;
			else if (ChartSupport.IsType(obj, "com.ixnerel.rtgraphnet.RTControlTrackBar"))
				item = 7;
			else if (ChartSupport.IsType(obj, "System.Windows.Forms.PictureBox"))
				item = 8;
			return item;
		}

		/// <summary>
		/// Same order of tests as GetControlIndexValue but returns the codes that the drawing and
		/// coloring methods compare against, for example 5520 for a PictureBox; an unmatched object
		/// yields 5500.
		/// </summary>
		public static int GetControlType(Object obj)
		{
			int item = 5500; // Default, RadioButton
			if (ChartSupport.IsType(obj, "System.Windows.Forms.TrackBar"))
				item = 5501;
			else if (ChartSupport.IsType(obj, "System.Windows.Forms.HScrollBar"))
				item = 5502;
			else if (ChartSupport.IsType(obj, "System.Windows.Forms.VScrollBar"))
				item = 5503;
			else if (ChartSupport.IsType(obj, "System.Windows.Forms.Button"))
				item = 5504;
			else if (ChartSupport.IsType(obj, "System.Windows.Forms.RadioButton"))
				item = 5505;
			else if (ChartSupport.IsType(obj, "com.ixnerel.rtgraphnet.RTControlButton"))
				item = 5506;
			else if (ChartSupport.IsType(obj, "com.ixnerel.rtgraphnet.RTControlTrackBar"))
				item = 5507;
			else if (ChartSupport.IsType(obj, "System.Windows.Forms.PictureBox"))
				item = 5520;
			return item;
		}

		/// <summary>
		/// For an RTControlButton, the chart fill color becomes the unchecked color and its shadow,
		/// from RT3DFrame.CalcShadowColor, becomes the checked color, with the primary color as
		/// text in both states. Every other control simply gets fill as BackColor and primary as
		/// ForeColor.
		/// </summary>
		private void SetControlDefaultColors(Control cntrl)
		{
			int type = GetControlType(cntrl);
			if (type == 5506)
			{
				// Create some defaults for control colors from the object's attributes
				RTControlButton rtbtn = (RTControlButton)cntrl;
				rtbtn.ButtonUncheckedColor = ChartObjAttributes.FillColor;
				rtbtn.ButtonUncheckedTextColor = ChartObjAttributes.PrimaryColor;
				rtbtn.ButtonCheckedColor = RT3DFrame.CalcShadowColor(ChartObjAttributes.FillColor);
				rtbtn.ButtonCheckedTextColor = ChartObjAttributes.PrimaryColor;
				rtbtn.ButtonChecked = rtbtn.ButtonChecked;
			}
			else
			{
				cntrl.BackColor = ChartObjAttributes.FillColor;
				cntrl.ForeColor = ChartObjAttributes.PrimaryColor;
			}
		}

		/// <summary>
		/// Only an RTControlButton is affected. Its ButtonFont is scaled by the current
		/// ResizeMultiplier through controltext and assigned to Font. This runs on every draw, so
		/// the font follows later resizing.
		/// </summary>
		protected void ResizeControlFont(Control cntrl)
		{
			int type = GetControlType(cntrl);
			if (type == 5506)
			{
				RTControlButton rtbtn = (RTControlButton)cntrl;
				this.controltext.ChartObjScale = base.ChartObjScale;
				this.controltext.TextFont = rtbtn.ButtonFont;
				controltext.SetResizeMultiplier(base.ResizeMultiplier);
				rtbtn.Font = controltext.GetResizedTextFont();
			}
		}

		/// <summary>
		/// Uses the object's current attributes for both the frame and the control colors.
		/// </summary>
		public RTFormControl(PhysicalCoordinates transform, Control cntrl)
		{
			ChartAttribute attrib = this.ChartObjAttributes;
			new ChartAttribute(attrib.FillColor, attrib.LineWidth, attrib.LineStyle, attrib.FillColor);
			this.formControl = cntrl;
			InitDefaults();
			// The scale has to be set before the next lines, because frame3D takes its scale from
			// GetChartObjScale.
			SetChartObjScale(transform);
			frame3D.SetChartObjAttributes(attrib);
			frame3D.SetChartObjScale(GetChartObjScale());
			if(controlBackground)
				SetControlDefaultColors(this.formControl);
		}

		/// <summary>
		/// The object takes attrib, while the frame gets a new attribute built from attrib's fill
		/// color, line width and style, with the fill color passed for both color arguments.
		/// </summary>
		public RTFormControl(PhysicalCoordinates transform, Control cntrl, ChartAttribute attrib)
		{
			ChartAttribute libattrib = new ChartAttribute(attrib.FillColor, attrib.LineWidth, attrib.LineStyle, attrib.FillColor);
			this.formControl = cntrl;
			InitDefaults();
			SetChartObjScale(transform);
			SetChartObjAttributes(attrib);
			frame3D.SetChartObjAttributes(libattrib);
			frame3D.SetChartObjScale(GetChartObjScale());
			if(controlBackground)
				SetControlDefaultColors(this.formControl);
		}

		/// <summary>
		/// Centers the text: x is the control's middle minus half the measured text width, and y
		/// uses the height of "a" as the line height. Example: Left 10, Width 100, text width 40
		/// gives x = 10 + 50 - 20 = 40.
		/// </summary>
		protected void DrawSimpleButton(Graphics g2)
		{
			SolidBrush abkgColor = (SolidBrush)ChartAttribute.GetCachedBrush(formControl.BackColor);
			SolidBrush atextbrush = (SolidBrush)ChartAttribute.GetCachedBrush(formControl.ForeColor);
			g2.FillRectangle(abkgColor,formControl.Left,formControl.Top,formControl.Width,formControl.Height);
			g2.DrawString(formControl.Text,formControl.Font,atextbrush,
				formControl.Left+formControl.Width/2-g2.MeasureString(formControl.Text,formControl.Font).Width/2,
				formControl.Top+formControl.Height/2-g2.MeasureString("a",formControl.Font).Height/2,new StringFormat());
		}
		// Draw RTControlButton similar to its rendering by OwnerDrawn
		protected void DrawRTControlButton(Graphics g2)
		{
			SolidBrush abkgColor, atextbrush;

			RTControlButton rtbtn = (RTControlButton)formControl;
			abkgColor = (SolidBrush)ChartAttribute.GetCachedBrush(rtbtn.ButtonUncheckedColor);
			atextbrush = (SolidBrush)ChartAttribute.GetCachedBrush(rtbtn.ButtonUncheckedTextColor);
			Font font = rtbtn.ButtonFont;
			String txt = "";
			txt = rtbtn.ButtonUncheckedText;
			if (rtbtn.ButtonChecked)
			{
				abkgColor = (SolidBrush)ChartAttribute.GetCachedBrush(rtbtn.ButtonCheckedColor);
				atextbrush = (SolidBrush)ChartAttribute.GetCachedBrush(rtbtn.ButtonCheckedTextColor);
				txt = rtbtn.ButtonCheckedText;
			}
			else
			{
				abkgColor = (SolidBrush)ChartAttribute.GetCachedBrush(rtbtn.ButtonUncheckedColor);
				atextbrush = (SolidBrush)ChartAttribute.GetCachedBrush(rtbtn.ButtonUncheckedTextColor);
				txt = rtbtn.ButtonUncheckedText;
			}
			g2.FillRectangle(abkgColor, formControl.Left, formControl.Top, formControl.Width, formControl.Height);
			g2.DrawString(txt, font, atextbrush,
				formControl.Left + formControl.Width / 2 - g2.MeasureString(txt, font).Width / 2,
				formControl.Top + formControl.Height / 2 - g2.MeasureString("a", font).Height / 2, new StringFormat());
		}
		// Draw TrackBar by hand
		protected void DrawSimpleTrackBar(Graphics g2)
		{
			SolidBrush abkgColor = (SolidBrush)ChartAttribute.GetCachedBrush(formControl.BackColor);
			g2.FillRectangle(abkgColor,formControl.Left,formControl.Top,formControl.Width,formControl.Height);
		}
		/// <summary>
		/// Stretches the image to the client size at the control's position; with no image nothing
		/// is drawn, not even a background.
		/// </summary>
		protected void DrawSimplePictureBox(Graphics g2)
		{
			PictureBox pb = (PictureBox)formControl;
			Image image = pb.Image;
			Rectangle r = new Rectangle(formControl.Left, formControl.Top, formControl.ClientSize.Width, formControl.ClientSize.Height);
			if (image != null)
				g2.DrawImage(image,r);
		}
		/// <summary>
		/// Fallback painting: background plus text placed at the control's top-left corner, with no
		/// centering.
		/// </summary>
		protected void DrawDefaultControl(Graphics g2)
		{
			SolidBrush abkgColor = (SolidBrush)ChartAttribute.GetCachedBrush(formControl.BackColor);
			SolidBrush atextbrush = (SolidBrush)ChartAttribute.GetCachedBrush(formControl.ForeColor);
			g2.FillRectangle(abkgColor,formControl.Left,formControl.Top,formControl.Width,formControl.Height);
			g2.DrawString(formControl.Text,formControl.Font,atextbrush,formControl.Left,formControl.Top);
		}
		// Determine the orientation of the TrackBar
		private int GetTrackBarSymbol(TrackBar trackbar)
		{
			int symbol = 20;
			if (trackbar.TickStyle == TickStyle.BottomRight && trackbar.Orientation == Orientation.Vertical)
			{
				symbol = 20;
			}
			else if (trackbar.TickStyle == TickStyle.BottomRight && trackbar.Orientation == Orientation.Horizontal)
			{
				symbol = 21;
			}
			else if (trackbar.TickStyle == TickStyle.Both && trackbar.Orientation == Orientation.Vertical)
			{
				symbol = 22;
			}
			else if (trackbar.TickStyle == TickStyle.Both && trackbar.Orientation == Orientation.Horizontal)
			{
				symbol = 23;
			}
			return symbol;
		}

		// Create a small chart view to house the track bar elements
		// Draw standard TrackBar with accoutrement
		protected void DrawTrackBar(Graphics g2)
		{
			SolidBrush abkgColor = (SolidBrush)ChartAttribute.GetCachedBrush(formControl.BackColor);
			g2.FillRectangle(abkgColor,formControl.Left,formControl.Top,formControl.Width,formControl.Height);
			TrackBar trackbar = (TrackBar)formControl;
			Rectangle r = new Rectangle(formControl.Left, formControl.Top, formControl.ClientSize.Width, formControl.ClientSize.Height);
			Rectangle2D r2 = new Rectangle2D(r);
			ChartView cview = new ChartView();
			ChartAttribute attrib = new ChartAttribute(Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, Color.LightGray);
			ChartAttribute tick_attrib = new ChartAttribute(Color.Black, 3, System.Drawing.Drawing2D.DashStyle.Solid, Color.LightGray);
			ChartAttribute symbol_attrib = new ChartAttribute(Color.White, 1, System.Drawing.Drawing2D.DashStyle.Solid, Color.LightGray);
			// cview is used here only for its size, which is taken from the hosting chart view so
			// the border fractions match its pixels.
			cview.Size = new Size(this.ChartObjComponent.Width, this.ChartObjComponent.Height);
			CartesianCoordinates graph2D;
			double borderleft, borderbottom, borderright, bordertop;
			LinearAxis axis;
			LinearAxis axis2;
			RTSymbol rtsym;
			Dimension dim;
			int symbolsize = 12;
			double heightoffset = 0;
			Rectangle2D viewport = new Rectangle2D(0, 0, cview.Size.Width, cview.Size.Height);

			int symval = GetTrackBarSymbol(trackbar);
			if (trackbar.Orientation == Orientation.Vertical)
			{
				graph2D = new CartesianCoordinates(0, trackbar.Minimum, 1, trackbar.Maximum);
				graph2D.SetUserViewport(viewport);
				graph2D.SetClippingBounds(viewport);
				// Convert from pixels to normalized coordinate
				if (trackbar.TickStyle == TickStyle.BottomRight)
					borderleft = (this.formControl.Left + 25) / (double)cview.Size.Width;
				else
					borderleft = (this.formControl.Left + 20) / (double)cview.Size.Width;
				borderbottom = (this.formControl.Top + 10) / (double)cview.Size.Height;
				borderright = (this.formControl.Left + this.formControl.Width - 5) / (double)cview.Size.Width;
				bordertop = (this.formControl.Top + this.formControl.Height - 10) / (double)cview.Size.Height;
				graph2D.SetGraphBorderDiagonal(borderleft, borderbottom, borderright, bordertop);

				axis = new LinearAxis(graph2D, 1, (double)trackbar.Minimum, (double)trackbar.Maximum);
				axis2 = new LinearAxis(graph2D, 1, (double)trackbar.Minimum, (double)trackbar.Maximum);

				rtsym = new RTSymbol(graph2D, symval, symbol_attrib);

				// Converts the 12-unit symbol size into graph2D's scale. The resulting width
				// becomes heightoffset, the distance by which tick rows or the track are shifted
				// off the center line.
				dim = graph2D.ConvertDimension(1, new Dimension((double)symbolsize, 0), 0);
				heightoffset = dim.Width;
				rtsym.SetLocation(0, trackbar.Value, 1);
			}
			else
			{
				graph2D = new CartesianCoordinates(trackbar.Minimum, 0, trackbar.Maximum, 1);
				graph2D.SetUserViewport(viewport);
				graph2D.SetClippingBounds(viewport);
				borderleft = (this.formControl.Left + 10) / (double)cview.Size.Width;
				// Convert from pixels to normalized coordinate
				if (trackbar.TickStyle == TickStyle.BottomRight)
					borderbottom = (this.formControl.Top + 10) / (double)cview.Size.Height;
				else
					borderbottom = (this.formControl.Top + 5) / (double)cview.Size.Height;
				borderright = (this.formControl.Left + this.formControl.Width - 10) / (double)cview.Size.Width;
				bordertop = (this.formControl.Top + this.formControl.Height - 15) / (double)cview.Size.Height;
				graph2D.SetGraphBorderDiagonal(borderleft, borderbottom, borderright, bordertop);

				axis = new LinearAxis(graph2D, 0, (double)trackbar.Minimum, (double)trackbar.Maximum);
				axis2 = new LinearAxis(graph2D, 0, (double)trackbar.Minimum, (double)trackbar.Maximum);

				rtsym = new RTSymbol(graph2D, symval, symbol_attrib);

				// For horizontal bars the size is placed in the height component, negated, and the
				// resulting Height is used as the offset.
				dim = graph2D.ConvertDimension(1, new Dimension(0, -symbolsize), 0);
				heightoffset = dim.Height;
				rtsym.SetLocation(trackbar.Value, 0, 1);
			}
			axis.ChartObjAttributes = attrib;
			axis.AxisTickSpace = (double)trackbar.TickFrequency;
			axis.AxisMinorTicksPerMajor = 1;
			axis.AxisMinorTickLength = 3;
			axis.AxisMajorTickLength = 3;
			axis.AxisTickDir = 2;
			axis.AxisLineEnable = false;

			// With BottomRight ticks, one tick row is drawn at intercept 0 and the track is
			// shifted by heightoffset below. With other styles, tick rows are drawn on both sides
			// at plus and minus heightoffset, and the track stays at 0.
			if (trackbar.TickStyle == TickStyle.BottomRight)
			{
				if (trackbar.Orientation == Orientation.Vertical)
					axis.AxisTickDir = 2;
				else
					axis.AxisTickDir = 0; // Down
				axis.AxisIntercept = 0;
				// Draw the axis.
				axis.Draw(g2);
			}
			else
			{
				// Draw axis above and below slider
				axis.AxisTickDir = 0; // Down
				axis.AxisIntercept = -heightoffset;
				axis.Draw(g2);

				axis.AxisTickDir = 2;
				axis.AxisIntercept = heightoffset;
				axis.Draw(g2);
			}

			// axis2 has ticks disabled and a 3-wide line, so it draws only the track.
			axis2.ChartObjAttributes = tick_attrib;
			axis2.AxisTickSpace = (double)trackbar.TickFrequency;
			axis2.AxisMinorTicksPerMajor = 1;
			axis2.AxisMinorTickLength = 3;
			axis2.AxisMajorTickLength = 3;
			axis2.AxisTickDir = 2;
			axis2.AxisTicksEnable = false;
			if (trackbar.TickStyle == TickStyle.BottomRight)
			{
				if (trackbar.Orientation == Orientation.Vertical)
					axis2.AxisIntercept = -heightoffset;
				else
					axis2.AxisIntercept = heightoffset;
			}
			else
			{
				axis2.AxisIntercept = 0;
			}
			axis2.Draw(g2);


			// Draw slider
			rtsym.SetChartObjClipping(1);
			rtsym.SymbolSize = 5;
			rtsym.Draw(g2);
		}

		// Create a small chart view to house the track bar elements
		// Draw standard TrackBar with accoutrement
		protected void DrawRTControlTrackBar(Graphics g2)
		{
			SolidBrush abkgColor = (SolidBrush)ChartAttribute.GetCachedBrush(formControl.BackColor);
			g2.FillRectangle(abkgColor, formControl.Left, formControl.Top, formControl.Width, formControl.Height);
			RTControlTrackBar trackbar = (RTControlTrackBar)formControl;
			Rectangle r = new Rectangle(formControl.Left, formControl.Top, formControl.ClientSize.Width, formControl.ClientSize.Height);
			Rectangle2D r2 = new Rectangle2D(r);
			ChartView cview = new ChartView();
			ChartAttribute attrib = new ChartAttribute(Color.Black, 1, System.Drawing.Drawing2D.DashStyle.Solid, Color.LightGray);
			ChartAttribute tick_attrib = new ChartAttribute(Color.Black, 3, System.Drawing.Drawing2D.DashStyle.Solid, Color.LightGray);
			ChartAttribute symbol_attrib = new ChartAttribute(Color.White, 1, System.Drawing.Drawing2D.DashStyle.Solid, Color.LightGray);
			cview.Size = new Size(this.ChartObjComponent.Width, this.ChartObjComponent.Height);
			CartesianCoordinates graph2D;
			double borderleft, borderbottom, borderright, bordertop;
			LinearAxis axis;
			LinearAxis axis2;
			RTSymbol rtsym;
			Dimension dim;
			int symbolsize = 12;
			double heightoffset = 0;
			Rectangle2D viewport = new Rectangle2D(0, 0, cview.Size.Width, cview.Size.Height);

			int symval = GetTrackBarSymbol(trackbar);
			if (trackbar.Orientation == Orientation.Vertical)
			{
				graph2D = new CartesianCoordinates(0, trackbar.RTMinimum, 1, trackbar.RTMaximum);
				graph2D.SetUserViewport(viewport);
				graph2D.SetClippingBounds(viewport);
				// Convert from pixels to normalized coordinate
				if (trackbar.TickStyle == TickStyle.BottomRight)
					borderleft = (this.formControl.Left + 25) / (double)cview.Size.Width;
				else
					borderleft = (this.formControl.Left + 20) / (double)cview.Size.Width;
				borderbottom = (this.formControl.Top + 10) / (double)cview.Size.Height;
				borderright = (this.formControl.Left + this.formControl.Width - 5) / (double)cview.Size.Width;
				bordertop = (this.formControl.Top + this.formControl.Height - 10) / (double)cview.Size.Height;
				graph2D.SetGraphBorderDiagonal(borderleft, borderbottom, borderright, bordertop);

				axis = new LinearAxis(graph2D, 1, trackbar.RTMinimum, trackbar.RTMaximum);
				axis2 = new LinearAxis(graph2D, 1, trackbar.RTMinimum, trackbar.RTMaximum);

				rtsym = new RTSymbol(graph2D, symval, symbol_attrib);

				dim = graph2D.ConvertDimension(1, new Dimension((double)symbolsize, 0), 0);
				heightoffset = dim.Width;
				rtsym.SetLocation(0, trackbar.RTValue, 1);
			}
			else
			{
				graph2D = new CartesianCoordinates(trackbar.RTMinimum, 0, trackbar.RTMaximum, 1);
				graph2D.SetUserViewport(viewport);
				graph2D.SetClippingBounds(viewport);
				borderleft = (this.formControl.Left + 10) / (double)cview.Size.Width;
				// Convert from pixels to normalized coordinate
				if (trackbar.TickStyle == TickStyle.BottomRight)
					borderbottom = (this.formControl.Top + 10) / (double)cview.Size.Height;
				else
					borderbottom = (this.formControl.Top + 5) / (double)cview.Size.Height;
				borderright = (this.formControl.Left + this.formControl.Width - 10) / (double)cview.Size.Width;
				bordertop = (this.formControl.Top + this.formControl.Height - 15) / (double)cview.Size.Height;
				graph2D.SetGraphBorderDiagonal(borderleft, borderbottom, borderright, bordertop);

				axis = new LinearAxis(graph2D, 0, trackbar.RTMinimum, trackbar.RTMaximum);
				axis2 = new LinearAxis(graph2D, 0, trackbar.RTMinimum, trackbar.RTMaximum);

				rtsym = new RTSymbol(graph2D, symval, symbol_attrib);

				dim = graph2D.ConvertDimension(1, new Dimension(0, -symbolsize), 0);
				heightoffset = dim.Height;
				rtsym.SetLocation(trackbar.RTValue, 0, 1);
			}
			axis.ChartObjAttributes = attrib;
			axis.AxisTickSpace = trackbar.RTTickFrequency;
			axis.AxisMinorTicksPerMajor = 1;
			axis.AxisMinorTickLength = 3;
			axis.AxisMajorTickLength = 3;
			axis.AxisTickDir = 2;
			axis.AxisLineEnable = false;

			if (trackbar.TickStyle == TickStyle.BottomRight)
			{
				if (trackbar.Orientation == Orientation.Vertical)
					axis.AxisTickDir = 2;
				else
					axis.AxisTickDir = 0; // Down
				axis.AxisIntercept = 0;
				// Draw the axis.
				axis.Draw(g2);
			}
			else
			{
				// Draw axis above and below slider
				axis.AxisTickDir = 0; // Down
				axis.AxisIntercept = -heightoffset;
				axis.Draw(g2);

				axis.AxisTickDir = 2;
				axis.AxisIntercept = heightoffset;
				axis.Draw(g2);
			}

			axis2.ChartObjAttributes = tick_attrib;
			axis2.AxisTickSpace = trackbar.RTTickFrequency;
			axis2.AxisMinorTicksPerMajor = 1;
			axis2.AxisMinorTickLength = 3;
			axis2.AxisMajorTickLength = 3;
			axis2.AxisTickDir = 2;
			axis2.AxisTicksEnable = false;
			if (trackbar.TickStyle == TickStyle.BottomRight)
			{
				if (trackbar.Orientation == Orientation.Vertical)
					axis2.AxisIntercept = -heightoffset;
				else
					axis2.AxisIntercept = heightoffset;
			}
			else
			{
				axis2.AxisIntercept = 0;
			}
			axis2.Draw(g2);


			// Draw RT version of slider
			rtsym.SetChartObjClipping(1);
			rtsym.SymbolSize = 5;
			rtsym.Draw(g2);
		}

		/// <summary>
		/// The flag keeps the control from being added again on every redraw. If the control is
		/// removed from the view elsewhere, ControlAdded must be reset so it is added again.
		/// </summary>
		internal void AddFormControlToContainer(ChartView chartVu)
		{
			if (!this.controlAdded)
			{
				chartVu.Controls.Add(formControl);
				this.controlAdded = true;
			}
		}
		/// <summary>
		/// The font is resized in every mode. With RenderingMode 0 nothing is painted and only the
		/// live control shows. Otherwise a picture is painted: radio buttons and scroll bars have
		/// no branch of their own and take DrawDefaultControl.
		/// </summary>
		protected void DrawFormControl(Graphics g2)
		{
			this.ResizeControlFont(formControl);
			if (this.ChartObjComponent.RenderingMode != 0)
			{
				if (GetControlType(this.formControl) == 5506)
				{
					DrawRTControlButton(g2);
				}
				else if (GetControlType(this.formControl) == 5504)
				{
					DrawSimpleButton(g2);
				}
				else if (GetControlType(this.formControl) == 5501)
				{
					this.DrawTrackBar(g2);
				}
				else if (GetControlType(this.formControl) == 5507)
				{
					this.DrawRTControlTrackBar(g2);
				}
				else if (GetControlType(this.formControl) == 5520)
				{
					this.DrawSimplePictureBox(g2);
				}
				else
				{
					DrawDefaultControl(g2);
				}
			}
		}
		/// <summary>
		/// Example: location (100, 50), converted size 80 x 30, frame line width 2 at multiplier 1
		/// gives the control location (103, 53). Its size is round(80 - 4 + 2) = 78 by 28, and the
		/// frame rectangle then comes back to 80 x 30.
		/// </summary>
		protected void DrawRTFormControl(Graphics g2)
		{
			double framewidth = this.frame3D.LineWidth * ResizeMultiplier;
			Point2D p2 = GetLocation(0);
			Dimension wd = ChartObjScale.ConvertDimension(0, this.controlSize, base.PositionType);
			// A negative converted height is flipped to positive, and Y is moved up by it so that
			// p2 stays the rectangle's top-left corner.
			if(wd.Height < 0)
			{
				wd.Height = -wd.Height;
				p2.Y-=(double)wd.Height;
			}
			Rectangle2D r = new Rectangle2D(p2.X, p2.Y, wd.Width, wd.Height);

			int cntlx = (int)(p2.X+framewidth+1);
			int cntly = (int)(p2.Y+framewidth+1);
			formControl.Location = new Point(cntlx,cntly);
			int wclient = (int)System.Math.Round(r.Width-2*framewidth+2);
			int hclient = (int)System.Math.Round(r.Height-2*framewidth+2);
			this.formControl.Size = new Size(wclient, hclient);

			// Added after location and size are set, so the control enters the view already in
			// place.
			AddFormControlToContainer(this.ChartObjComponent);

			// Set 3D frame rectangle to outside of form control bounds
			r.Width = formControl.Width+2*framewidth-2;
			r.Height = formControl.Height+2*framewidth-2;
			if (frame3DEnable)
			{
				frame3D.SetResizeMultiplier(ResizeMultiplier);
				frame3D.SetRect(r);
				frame3D.SetChartObjEnable(GetChartObjEnable());
				// Fill is turned off so that only the frame outline is drawn around the control
				// area.
				frame3D.ChartObjAttributes.FillFlag = false;
				frame3D.Draw(g2);
			}

			DrawFormControl(g2);
		}
		/// <summary>
		/// Draws only when enable is exactly 1. PrePlot runs before layout and painting.
		/// </summary>
		public override void Draw(Graphics g2)
		{
			if (GetChartObjEnable() != 1)
				return;
			if (ErrorCheck(0) != 0)
				return;
			PrePlot(g2);
			DrawRTFormControl(g2);
		}
		// Determines whether the given point lies inside the control's frame.
		public override Boolean CheckIntersection(Point2D testpoint, NearestPointData np)
		{
			Boolean itd = false;
			Rectangle2D r = frame3D.FrameRect;
			base.ChartObjScale.ConvertRect(r, 0, FrameRect, frame3D.PositionType);

			// Test whether point lies inside rectangle.
			if (r.Contains((int)testpoint.GetX(), (int)testpoint.GetY()))
			{
				itd = true;
			}

			return itd;
		}
		#region "Properties"
		/// <summary>
		/// Setting this does not reset controlAdded or apply colors. While controlAdded is true, a
		/// new control is not added to the view by AddFormControlToContainer.
		/// </summary>
		public Control FormControl
		{
			get
			{
				return formControl;
			}

			set
			{
				this.formControl = value;
			}
		}

		/// <summary>
		/// A replacement frame does not receive the attributes or scale that the constructors give
		/// the original.
		/// </summary>
		public RT3DFrame Frame3D
		{
			get
			{
				return frame3D;
			}

			set
			{
				frame3D = value;
			}
		}

		public bool Frame3DEnable
		{
			get
			{
				return frame3DEnable;
			}

			set
			{
				frame3DEnable = value;
			}
		}

		/// <summary>
		/// Only the constructors read this flag.
		/// </summary>
		public bool ControlBackground
		{
			get
			{
				return controlBackground;
			}

			set
			{
				controlBackground = value;
			}
		}

		public Dimension ControlSize
		{
			get
			{
				return controlSize;
			}

			set
			{
				controlSize = value;
			}
		}

		/// <summary>
		/// Forwards to frame3D's rectangle, which CheckIntersection reads as well.
		/// </summary>
		public Rectangle2D FrameRect
		{
			get
			{
				return this.frame3D.FrameRect;
			}

			set
			{
				this.frame3D.FrameRect = value;
			}
		}

		/// <summary>
		/// Setting this to false lets the next draw add formControl to the view again.
		/// </summary>
		public bool ControlAdded
		{
			get
			{
				return controlAdded;
			}

			set
			{
				controlAdded = value;
			}
		}
		#endregion
	}
}
