using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using com.ixnerel.chart2dnet;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;

namespace com.ixnerel.rtgraphnet
{
	/// <summary> Implements a grids of user-defined input controls. Layout is calculated from the
    ///  number of rows and the number of columns.
	/// </summary>
	public class RTFormControlGrid : RTMultiValueIndicator
	{
        /// <summary>Bar orientations the grid gives its cells, from the control's orientation.</summary>
        public const int VERTICAL_BAR = VBAR, HORIZ_BAR = HBAR;
        private string[] rowHeaders;
        private string[] columnHeaders;

        /// <summary>
        /// Set the default values of the grid and of the form control template.
        /// </summary>
        private void InitDefaults()
        {
            // Only the type, the clipping and the current formControlTemplate are touched, so the
            // row and column counts are kept. Call it after the template is replaced if the
            // template defaults are to reach the template that gets drawn.
            ChartObjType = (int)RTPanelMeterTypes.RT_FORM_CONTROL_GRID;
            ChartObjClipping = 1;
			//setting the default FormControlTemplate.
            formControlTemplate.PanelMeterPosition = 100;
            formControlTemplate.PositionType = 1;

            CompositeGraphObj = true;
        }

        /// <summary> This method gives the deep copy clone for all the 
        /// members of the RTFormControlGrid class.
        /// </summary>		
        /// <param name="source">RTFormControlGrid class object that is to be copied.</param>
        public void Copy(RTFormControlGrid source)
        {
            // A null source leaves this grid unchanged. Beyond the base state, only the row and
            // column counts and the margins are copied; headers, the control template and the
            // radio selection keep this object's values.
            if (source != null)
            {
                base.Copy(source);
                this.numberRows = source.numberRows;
                this.numberColumns = source.numberColumns;
                cellRowMargin = source.cellRowMargin;
                cellColumnMargin = source.cellColumnMargin;
            }
        }
		/// <summary> Clone constructor. 
		/// Creates a deep copy clone.
		/// </summary>
		public override object Clone() 
		{
            RTFormControlGrid c = new RTFormControlGrid();
			c.Copy(this);
			return c;
		}

        /// <summary>
        /// Holds the control list and is reused to draw every cell; each draw rewrites its
        /// rectangle, location and channel once per cell.
        /// </summary>
        private RTFormControlPanelMeter formControlTemplate = new RTFormControlPanelMeter();

        private int numberRows = 1;
        private int numberColumns = 1;
        private double cellRowMargin = 0.05;
        private double cellColumnMargin = 0.05;
        /// <summary>
        /// Index in the control list of the selected radio button, or -1 when none is recorded.
        /// </summary>
        private int radioButtonChecked = -1;
        /// <summary>
        /// The constructors read this before any caller can change it, so it is true whenever they
        /// attach handlers. Changing it later only controls whether Draw passes control values
        /// through UpdateGridCell.
        /// </summary>
        private bool internalAction = true;
        private StringLabel headersTemplate = new StringLabel();


        /// <summary> Constructor. 
        /// </summary>
        public RTFormControlGrid()
        {
            InitDefaults();
        }
        /// <summary> Constructor. 
        /// </summary>
        /// <param name="transform">PhysicalCoordinates for conversion to screen coordinates.</param>
        public RTFormControlGrid(PhysicalCoordinates transform)
        {
            // With no control list, sixteen default process variables are created so channel
            // lookups have a source.
            this.MakeDefaultDatasource(16);
            formControlTemplate = new RTFormControlPanelMeter(transform);
            formControlTemplate.InternalAction = false;
            InitDefaults();
            SetChartObjScale(transform);
        }
        /// <summary>
        /// Fills the array with new RTProcessVar objects, one per channel; a count of 0 gives an
        /// empty array.
        /// </summary>
        private RTProcessVar[] MakeDefaultDatasource(int count)
        {
            RTProcessVar[] tempdata=new RTProcessVar[count];
            SetRTDataSource(tempdata);
            for (int i = 0; i < count; i++)
            {
                RTProcessVar defdata=new RTProcessVar();
                tempdata[i]=defdata;
            }
            return tempdata;
        }
        /// <summary> Constructor. 
        /// </summary> 
        /// <param name="transform">PhysicalCoordinates for conversion to screen coordinates.</param>
        /// <param name="datasource"> Data model generating the indicator value.</param> 
        /// <param name="formcontrolarray"> List of formcontrol objects.</param> 
        /// <param name="attrib"> Line, area, and text attributes of the indicator.</param> 
        public RTFormControlGrid(PhysicalCoordinates transform, RTProcessVar[] datasource, ArrayList formcontrolarray,
                                 ChartAttribute attrib)
        {
            // With no data source, one default process variable is made per control, so control i
            // maps to channel i.
            if (datasource == null)
            {
                datasource = MakeDefaultDatasource(formcontrolarray.Count);
            }
            SetRTDataSource(datasource);
            formControlTemplate = new RTFormControlPanelMeter(transform, formcontrolarray, attrib);
            formControlTemplate.InternalAction = false;
            InitDefaults();
            SetChartObjScale(transform);
            SetChartObjAttributes(attrib);
            // determine the number of rows and columns to display all the forms controls.
            do
            {
                if (this.numberRows * this.numberColumns < numChannels)
                {
                    this.numberColumns++;
                }
            } while (this.numberRows * this.numberColumns < numChannels);
        }
        /// <summary> Constructor. 
        /// </summary> 
        /// <param name="transform">PhysicalCoordinates for conversion to screen coordinates.</param>
        /// <param name="datasource"> Data model generating the indicator value.</param> 
        /// <param name="formcontrolarray"> List of formcontrol objects.</param> 
        /// <param name="numcols">Number of columns of content.</param>
        /// <param name="numrows">Number of rows of content.</param>
        /// <param name="attrib"> Line, area, and text attributes of the indicator.</param>
        public RTFormControlGrid(PhysicalCoordinates transform, RTProcessVar[] datasource, ArrayList formcontrolarray, int numcols, int numrows, 
                                 ChartAttribute attrib)
        {
            if (datasource == null)
            {
                datasource = MakeDefaultDatasource(formcontrolarray.Count);
            }
            SetRTDataSource(datasource);
            formControlTemplate = new RTFormControlPanelMeter(transform, formcontrolarray, attrib);
            formControlTemplate.InternalAction = false;
            // internalAction still holds its field default here, so these handlers are always
            // attached. Sliders and scroll bars go to trackBar_ValueChanged, and buttons go to
            // button_Click.
            if (internalAction == true)
            {
                for (int i = 0; i < formcontrolarray.Count; i++)
                {
                    SetEventHandler((Control)formcontrolarray[i]);
                }
            }
            numberColumns = numcols;
            numberRows = numrows;
            // Runs after the template is created, so the template defaults land on the template
            // used for drawing. The row and column counts just set are left as they are.
            InitDefaults();
            SetChartObjScale(transform);
            SetChartObjAttributes(attrib);
            // When several RT radio buttons start out checked, this leaves only one checked before
            // the first draw.
            InitializeRadioButtons();
        }
        /// <summary> Constructor. 
        /// </summary> 
        /// <param name="transform">PhysicalCoordinates for conversion to screen coordinates.</param>
        /// <param name="datasource"> Data model generating the indicator value.</param> 
        /// <param name="formcontrolarray"> List of formcontrol objects.</param> 
        /// <param name="numcols">Number of columns of content.</param>
        /// <param name="numrows">Number of rows of content.</param>
        /// <param name="colheads">List of column headers.</param>
        /// <param name="rowheads">List of row headers.</param>
        /// <param name="attrib"> Line, area, and text attributes of the indicator.</param>
        public RTFormControlGrid(PhysicalCoordinates transform, RTProcessVar[] datasource, ArrayList formcontrolarray, 
                                int numcols, int numrows, string[] colheads, string[] rowheads, ChartAttribute attrib)
        {
            if (datasource == null)
            {
                datasource = MakeDefaultDatasource(formcontrolarray.Count);
            }
            SetRTDataSource(datasource);
            formControlTemplate = new RTFormControlPanelMeter(transform, formcontrolarray, attrib);
            formControlTemplate.InternalAction = false;
            if (internalAction == true)
            {
                for (int i = 0; i < formcontrolarray.Count; i++)
                {
                    SetEventHandler((Control)formcontrolarray[i]);
                }
            }
            numberColumns = numcols;
            numberRows = numrows;
            // Copies are kept so later edits to the caller's arrays do not change the headers.
            // Both arrays must be non-null here.
            columnHeaders=(string[])colheads.Clone();
            rowHeaders=(string[])rowheads.Clone();
            InitDefaults();
            SetChartObjScale(transform);
            SetChartObjAttributes(attrib);
            InitializeRadioButtons();
        }

        /// <summary> Internal event handlers for displayng information about form controls
        ///  in the grid.
        /// </summary> 
        /// <param name="ctrlobj">Win forms control object.</param>
        private void SetEventHandler(Control ctrlobj)
        {
            int objtype = (int)RTFormControlTypes.RT_FORM_CONTROLS_NULL;
            objtype = RTFormControl.GetControlType(ctrlobj);
            switch ((RTFormControlTypes)objtype)
            {
                // Control types not listed below get no handler.
                default: break;
                case RTFormControlTypes.RT_FORM_CONTROLS_TRACK_BAR:
                    TrackBar trackbar = (TrackBar)ctrlobj;
                    trackbar.ValueChanged +=
                         new System.EventHandler(this.trackBar_ValueChanged);
                    break;
                case RTFormControlTypes.RT_FORM_CONTROLS_V_SCROLL_BAR:
                    VScrollBar vscrollbar = (VScrollBar)ctrlobj;
                    vscrollbar.ValueChanged +=
                        new System.EventHandler(this.trackBar_ValueChanged);
                    break;
                case RTFormControlTypes.RT_FORM_CONTROLS_H_SCROLL_BAR:
                    HScrollBar hscrollbar = (HScrollBar)ctrlobj;
                    hscrollbar.ValueChanged +=
                              new System.EventHandler(this.trackBar_ValueChanged);
                    break;
                case RTFormControlTypes.RT_FORM_CONTROLS_BUTTON:
                    Button formbutton = (Button)ctrlobj;
                    formbutton.Click +=
                              new System.EventHandler(this.button_Click);
                    break;
                case RTFormControlTypes.RT_FORM_CONTROLS_RADIO_BUTTON:
                    RadioButton radiobutton = (RadioButton)ctrlobj;
                    radiobutton.Click +=
                                     new System.EventHandler(this.button_Click);
                    break;
                case RTFormControlTypes.RT_FORM_CONTROLS_RT_BUTTON:
                    RTControlButton rtbutton = (RTControlButton)ctrlobj;
                    rtbutton.Click +=
                                   new System.EventHandler(this.button_Click);
                    break;
                case RTFormControlTypes.RT_FORM_CONTROLS_RT_TRACK_BAR:
                    RTControlTrackBar rttrackbar = (RTControlTrackBar)ctrlobj;
                    rttrackbar.ValueChanged +=
                         new System.EventHandler(this.trackBar_ValueChanged);
                    break;				
            }
        }
        /// <summary> Check radio button state.
        /// </summary>
        private void InitializeRadioButtons()
        {
            int formButtonChecked = -1;
            int objtype = (int)RTFormControlTypes.RT_FORM_CONTROLS_NULL;
            ArrayList list = formControlTemplate.FormControlList;
            // Only RT buttons of the radio subtype take part. Each checked one found unchecks the
            // one recorded before it, so the last checked in list order wins and its index is
            // stored. If none is checked, radioButtonChecked keeps its value.
            for (int i = 0; i < list.Count; i++)
            {
                RTFormControl theformcontrol = (RTFormControl)formControlTemplate.FormControlList[i];
                objtype = RTFormControl.GetControlType(theformcontrol.FormControl);
                if (objtype == (int)RTFormControlTypes.RT_FORM_CONTROLS_RT_BUTTON)
                {
                    RTControlButton button = (RTControlButton)theformcontrol.FormControl;
                    if (button.ButtonSubtype == RTControlButton.RT_RADIO_BUTTON)
                    {
                        if (button.ButtonChecked)
                        {
                            formButtonChecked = radioButtonChecked;
                            radioButtonChecked = i;
                            if (formButtonChecked != -1)
                            {
                                theformcontrol = (RTFormControl)formControlTemplate.FormControlList[formButtonChecked];
                                button = (RTControlButton)theformcontrol.FormControl;
                                button.ButtonChecked = false;
                            }
                        }
                    }
                }
            }
        }
        /// <summary> Check radio button state.
        /// </summary>
        /// <param name="button">The radio button control to check.</param>
        public void CheckRadioButton(RTControlButton button)
        {
            int objtype = (int)RTFormControlTypes.RT_FORM_CONTROLS_NULL;
            ArrayList list = formControlTemplate.FormControlList;
            // Checks the given button and unchecks every other RT radio button, matching by
            // reference. A button not in the list leaves them all unchecked and radioButtonChecked
            // unchanged.
            for (int i = 0; i < list.Count; i++)
            {
                RTFormControl theformcontrol = (RTFormControl)formControlTemplate.FormControlList[i];
                objtype = RTFormControl.GetControlType(theformcontrol.FormControl);
                if (objtype == (int)RTFormControlTypes.RT_FORM_CONTROLS_RT_BUTTON)
                {
                    RTControlButton selectedbutton = (RTControlButton)theformcontrol.FormControl;
                    if (selectedbutton.ButtonSubtype == RTControlButton.RT_RADIO_BUTTON)
                    {
                        if (button == selectedbutton)
                        {
                            radioButtonChecked = i;
                            selectedbutton.ButtonChecked = true;
                        }
                        else
                        {
                            selectedbutton.ButtonChecked = false;
                        }
                    }
                }
            }
        }

        protected void CreateFormControlGrid(Graphics g2, GraphicsPath path)
        {
            int j = 0, k = 0, i = 0;
            double labelx = 0;
            double labely = 0;
            // Cloned, so the per-header justification changes never alter headersTemplate.
            StringLabel labeltemplate=(StringLabel)headersTemplate.Clone();
            
            // Controls beyond rows times columns are not drawn; zero rows or columns draws
            // nothing.
            int numberControls=System.Math.Min(formControlTemplate.FormControlList.Count,numberRows*numberColumns);
            // Margins are fractions of the unit grid extent, split across the cells. With 0.05 and
            // 4 columns each gap is 0.0125 and each cell 0.234375 wide. Five gaps and four cells
            // then add up to exactly 1.0.
            double cellcolmargin = cellColumnMargin / numberColumns;
            double cellrowmargin = cellRowMargin / numberRows;
            double cellwidth = (1.0d - cellcolmargin) / numberColumns - cellcolmargin;
            double cellheight = (1.0d - cellrowmargin) / numberRows - cellrowmargin;
            double rectleft = 0.0d;
            double recttop = 0.0d;
            Dimension sizeframe = new Dimension(cellwidth,cellheight);
            // The converted size can come back signed, so only magnitudes are kept.
            Dimension celldim = ChartObjScale.ConvertDimension(0, sizeframe, 1);
            celldim.Height=System.Math.Abs(celldim.Height);
            celldim.Width=System.Math.Abs(celldim.Width);
            RTFormControl formcontrol;
            Rectangle2D cellrect2d=new Rectangle2D(0.0, 0.0, 1.0, 1.0);
            //setting up form control template
            formControlTemplate.ControlSizeMode = 2;
            //setting up the labeltemplate for drawing headers.
            labeltemplate.XJust=ChartObj.JUSTIFY_MIN;
            labeltemplate.YJust=ChartObj.JUSTIFY_CENTER;
            ((WorkingCoordinates)ChartObjScale).GetPlotRect();

            Dimension labeldim = new Dimension(cellwidth,cellheight);
            formControlTemplate.SetResizeMultiplier(ResizeMultiplier);
            labeltemplate.SetResizeMultiplier(ResizeMultiplier);
            for (i = 0; i < numberControls; i++)
			{
				// Row-major fill: with 3 columns, control 4 lands in row 1, column 1.
				j = i / this.numberColumns;
				k = i % this.numberColumns;
				rectleft = cellcolmargin + k*(cellwidth+cellcolmargin);
				// Measured down from the top edge before the flip. With 2 rows and margin 0.05,
				// cells are 0.4625 high and row 0 spans 0.5125 to 0.975.
				recttop = cellrowmargin+j*(cellheight+cellrowmargin);
				// must flip y for indicator template
				recttop = 1.0-recttop-cellheight;
                cellrect2d=new Rectangle2D(rectleft,recttop,cellwidth,cellheight);
                formcontrol = (RTFormControl)formControlTemplate.FormControlList[i];
                if (formcontrol != null)
                {
                    formControlTemplate.IndicatorRect=cellrect2d;
                    formControlTemplate.SetLocation(rectleft,recttop);
                    // The template gets the cell size in grid units; the control gets the
                    // converted size in celldim.
                    formControlTemplate.FormControlSize=labeldim;
                    formcontrol.ControlSize=celldim;
                    // Channel i ties control i to process variable i.
                    formControlTemplate.PanelMeterChannel = i;
                    formControlTemplate.SetChartObjComponent(ChartObjComponent);
                    formControlTemplate.Draw(g2);
                }
                // if the user provided headers, fill them in.
                if ((columnHeaders != null) && (j == 0) && (k < columnHeaders.Length))
                {
                    // Column headers are drawn only in the first row and only over columns that
                    // hold a control. Each is centred on the cell and anchored at its top edge.
                    labeltemplate.XJust = ChartObj.JUSTIFY_CENTER;
                    labeltemplate.YJust = ChartObj.JUSTIFY_MIN;
                    labeltemplate.SetChartObjScale(ChartObjScale);
                    labeltemplate.TextString = columnHeaders[k];
                    labely = recttop + cellheight;
                    labelx = rectleft + cellwidth / 2;
                    labeltemplate.SetLocation(labelx, labely);
                    labeltemplate.Draw(g2);
                }
                if ((rowHeaders != null) && (k == 0) && (j < rowHeaders.Length))
                {
                    // Row headers are right-justified to end at the first column's left edge and
                    // are centred vertically.
                    labeltemplate.XJust = ChartObj.JUSTIFY_MAX;
                    labeltemplate.YJust = ChartObj.JUSTIFY_CENTER;
                    labeltemplate.SetChartObjScale(ChartObjScale);
                    labeltemplate.TextString = rowHeaders[j];
                    labely = recttop + cellheight / 2;
                    labelx = rectleft;
                    labeltemplate.SetLocation(labelx, labely);
                    labeltemplate.Draw(g2);
                }
				// Every draw pushes the current control values into their process variables.
				if(internalAction == true)
				{
                    // label indicator for last touched indicator	
					UpdateGridCell(g2,formcontrol.FormControl);
				}
			}
        }
		
		/// <summary> Draws the indicator. 
		/// </summary> 
		/// <param name="g2">Windows forms graphics context.</param>
		public override void Draw(Graphics g2)
		{
			// If the object is disabled or ErrorCheck fails, both PrePlot and the grid are
			// skipped.
			if(GetChartObjEnable() != ChartAttribute.ENABLE)
				return;
			if(ErrorCheck(0)!=ChartObj.NOERROR)
				return;
			PrePlot(g2);
			CreateFormControlGrid(g2,ThePath);
		}

        /// <summary>
        /// Matches by reference and returns the last matching index, or -1 when the control is not
        /// in the list.
        /// </summary>
        private int FindControlIndex(Control obj)
        {
            int formindex = -1;
            for (int j = 0; j < formControlTemplate.FormControlList.Count; j++)
            {
                RTFormControl theformcontrol = (RTFormControl)formControlTemplate.FormControlList[j];
                Control cntrl = theformcontrol.FormControl;
                if (cntrl == obj)
                {
                    formindex = j;
                }
            }
            return formindex;
        }
		private void UpdateGridCell(Graphics g2, Control cntrl)
		{
			int cell;
			int objtype=(int)RTFormControlTypes.RT_FORM_CONTROLS_NULL;
            Graphics cg = null;
            Rectangle2D rectdata=new Rectangle2D();
			objtype=RTFormControl.GetControlType((object)cntrl);
			if(objtype!=(int)RTFormControlTypes.RT_FORM_CONTROLS_NULL)
			{
				cell=FindControlIndex(cntrl);
				// must call getRTProcessVar, couldn't call it in a shorter form
				// because it could be overidden to get the current value from
				// an indicator or other external data source.
				RTProcessVar procvar=GetRTProcessVar(cell);
				// Each case sets BarOrient from the control and takes its rectangle. Plain and RT
				// buttons leave the rectangle empty and set no value.
				switch ((RTFormControlTypes)objtype)
				{
					case RTFormControlTypes.RT_FORM_CONTROLS_TRACK_BAR:
						TrackBar trackbar = (TrackBar)cntrl;
						if(trackbar.Orientation == Orientation.Vertical)
							BarOrient=VERTICAL_BAR;
						else
							BarOrient=HORIZ_BAR;
						rectdata= new Rectangle2D(trackbar.Bounds);
						if(procvar!= null)
						{
							procvar.SetCurrentValue((double)(trackbar.Value));
						}
						break;
					case RTFormControlTypes.RT_FORM_CONTROLS_H_SCROLL_BAR:
						HScrollBar hscrollbar = (HScrollBar)cntrl;
						BarOrient=HORIZ_BAR;
						rectdata= new Rectangle2D(hscrollbar.Bounds);
						if(procvar!= null)
						{
							procvar.SetCurrentValue((double)(hscrollbar.Value));
						}
						break;
					case RTFormControlTypes.RT_FORM_CONTROLS_V_SCROLL_BAR:
						VScrollBar vscrollbar = (VScrollBar)cntrl;
						BarOrient=VERTICAL_BAR;
						rectdata= new Rectangle2D(vscrollbar.Bounds);
						if(procvar!= null)
						{
							procvar.SetCurrentValue((double)(vscrollbar.Value));
						}
						break;
					case RTFormControlTypes.RT_FORM_CONTROLS_BUTTON:
						break;
					case RTFormControlTypes.RT_FORM_CONTROLS_RADIO_BUTTON:
						RadioButton radiobutton = (RadioButton)cntrl;
						RTFormControl theformcontrol = (RTFormControl)formControlTemplate.FormControlList[cell];
						Color backgrndAttribcolor = theformcontrol.ChartObjAttributes.FillColor;
						// A checked radio button is shaded from its fill colour and recorded as
						// the selection.
						if(radiobutton.Checked)
						{
							radiobutton.BackColor=com.ixnerel.rtgraphnet.RT3DFrame.CalcShadowColor(backgrndAttribcolor);
							radioButtonChecked=cell;
						}
						else
						{
							radiobutton.BackColor=backgrndAttribcolor;
						}
						break;
					case RTFormControlTypes.RT_FORM_CONTROLS_RT_BUTTON:	
						break;
					case RTFormControlTypes.RT_FORM_CONTROLS_RT_TRACK_BAR:
						RTFormControl formcontrol = (RTFormControl)formControlTemplate.FormControlList[cell];
                        RTControlTrackBar rttrackbar =(RTControlTrackBar)cntrl;
						if(rttrackbar.Orientation == Orientation.Vertical)
							BarOrient=1;
						else
							BarOrient=0;
						// The RT track bar is placed by its FrameRect rather than by its Bounds.
						rectdata = new Rectangle2D(formcontrol.FrameRect);
						if(procvar!= null)
						{
							procvar.SetCurrentValue((double)(rttrackbar.RTValue));
						}
						break;
				}
				if(ChartObjComponent!= null)
				{
					// A null g2 means a context is created from ChartObjComponent and disposed
					// here; a supplied one is left to the caller.
					if(g2==null)
                    {
                        cg = ChartObjComponent.CreateGraphics();
                    }
					else
                    { 
                        cg = g2;
                    }

                    rectdata = ChartObjScale.ConvertRect(1, rectdata, 0);
					this.DrawRTIndicatorStrings(cg, cell, rectdata);
					if(g2==null)
						cg.Dispose();
				}
			}
		}
		/// <summary>
		/// Pushes the new value into the cell's process variable and only invalidates; the strings
		/// are redrawn by the next Draw.
		/// </summary>
		private void trackBar_ValueChanged(object sender, System.EventArgs e)
		{
			int cell; // index of object
			int objtype=(int)RTFormControlTypes.RT_FORM_CONTROLS_NULL;
			objtype=RTFormControl.GetControlType(sender);
			if(objtype!=(int)RTFormControlTypes.RT_FORM_CONTROLS_NULL)
			{
				// find object in list
				cell=FindControlIndex((Control)sender);
				// must call getRTProcessVar, couldn't call it in a shorter form
				// because it could be overidden to get the current value from
				// an indicator or other external data source.
				RTProcessVar procvar=GetRTProcessVar(cell);
				switch ((RTFormControlTypes)objtype)
				{
					case RTFormControlTypes.RT_FORM_CONTROLS_TRACK_BAR:
						TrackBar trackbar = (TrackBar)sender;
						if(trackbar.Orientation == Orientation.Vertical)
							BarOrient=VERTICAL_BAR;
						else
							BarOrient=HORIZ_BAR;
						if(procvar!= null)
						{
							procvar.SetCurrentValue((double)(trackbar.Value));
						}
						break;
					case RTFormControlTypes.RT_FORM_CONTROLS_H_SCROLL_BAR:
						HScrollBar hscrollbar = (HScrollBar)sender;
						BarOrient=HORIZ_BAR;
						if(procvar!= null)
						{
							procvar.SetCurrentValue((double)(hscrollbar.Value));
						}
						break;
					case RTFormControlTypes.RT_FORM_CONTROLS_V_SCROLL_BAR:
						VScrollBar vscrollbar = (VScrollBar)sender;
						BarOrient=VERTICAL_BAR;
						if(procvar!= null)
						{
							procvar.SetCurrentValue((double)(vscrollbar.Value));
						}
						break;
					case RTFormControlTypes.RT_FORM_CONTROLS_RT_TRACK_BAR:	
						RTControlTrackBar rttrackbar = (RTControlTrackBar)sender;
						RTFormControl formcontrol = (RTFormControl)formControlTemplate.FormControlList[cell];
						if(rttrackbar.Orientation == Orientation.Vertical)
							BarOrient=VERTICAL_BAR;
						else
							BarOrient=HORIZ_BAR;
						if(procvar!= null)
						{
							procvar.SetCurrentValue((double)(rttrackbar.RTValue));
						}
						break;
				}
				if(ChartObjComponent!= null)
				{
					ChartObjComponent.Invalidate();
				}			
			}
		}
		private void button_Click(object sender, System.EventArgs e)
		{
			int cell;
			int objtype=(int)RTFormControlTypes.RT_FORM_CONTROLS_NULL;
            objtype=RTFormControl.GetControlType(sender);
			if(objtype!=(int)RTFormControlTypes.RT_FORM_CONTROLS_NULL)
			{
				cell=FindControlIndex((Control)sender);

				switch ((RTFormControlTypes)objtype)
				{
					case RTFormControlTypes.RT_FORM_CONTROLS_BUTTON:
						break;
					case RTFormControlTypes.RT_FORM_CONTROLS_RADIO_BUTTON:
						// Click fires after AutoCheck has updated Checked, so both the clicked and
						// the previously recorded button are recoloured from their current state.
						RadioButton radiobutton = (RadioButton)sender;
						RTFormControl theformcontrol = (RTFormControl)formControlTemplate.FormControlList[cell];
						Color backgrndAttribcolor = theformcontrol.ChartObjAttributes.FillColor;
						if(radiobutton.Checked)
						{
							radiobutton.BackColor=com.ixnerel.rtgraphnet.RT3DFrame.CalcShadowColor(backgrndAttribcolor);
						}
						else
						{
							radiobutton.BackColor=backgrndAttribcolor;
						}
						if(radioButtonChecked!=-1 && ((RTFormControl)formControlTemplate.FormControlList[radioButtonChecked]).FormControl is RadioButton)
						{
							theformcontrol = (RTFormControl)formControlTemplate.FormControlList[radioButtonChecked];
							radiobutton =(RadioButton)theformcontrol.FormControl;
							if(radiobutton.Checked)
							{
								radiobutton.BackColor=com.ixnerel.rtgraphnet.RT3DFrame.CalcShadowColor(backgrndAttribcolor);
							}
							else
							{
								radiobutton.BackColor=backgrndAttribcolor;
							}
						}
						radioButtonChecked=cell;
						break;
					case RTFormControlTypes.RT_FORM_CONTROLS_RT_BUTTON:	
						RTControlButton button = (RTControlButton)sender;
						RTFormControl rtthemeformcontrol = (RTFormControl)formControlTemplate.FormControlList[cell];
						// Single selection is kept only for the RT radio subtype. The clicked
						// button is checked, and the previous one is unchecked unless it is the
						// same cell.
						if(button.ButtonSubtype==RTControlButton.RT_RADIO_BUTTON)
						{
							button.ButtonChecked=true;
							if((radioButtonChecked!=-1)&&(radioButtonChecked!=cell)&&((RTFormControl)formControlTemplate.FormControlList[radioButtonChecked]).FormControl is RTControlButton)
							{
								rtthemeformcontrol = (RTFormControl)formControlTemplate.FormControlList[radioButtonChecked];
								button = (RTControlButton)rtthemeformcontrol.FormControl;
								button.ButtonChecked=false;
							}
							radioButtonChecked=cell;
						}
						break;
				}
			}
		}
		public override void AddInternalObjects()
		{
			for(int i=0;i<formControlTemplate.FormControlList.Count;i++)
			{
				RTFormControl theform = ((RTFormControl)formControlTemplate.FormControlList[i]);
			}
		}

	
		#region CalcNearestPoint
		/// <summary> Not implemented in RTFormControlGrid.
		/// </summary> 
		/// <param name="testpoint">the mouse position represented as data points.</param> 
		/// <param name="nmode"> flag used to indicate probe mode</param> 
		/// <param name="nearestpoint"> Returned value of nearest point.</param> 
		/// <returns> True for successful calculation, otherwise false</returns>
		public override bool CalcNearestPoint(Point2D testpoint,
              int nmode, NearestPointData nearestpoint)
		{
			return false;
		}
		#endregion

		#region CheckIntersection
		/// <summary> Not implemented in RTFormControlGrid, always returns false.
		/// </summary> 
		/// <param name="testpoint">the mouse position represented as data points.</param> 
		/// <param name="np"> Returned value of nearest point.</param>
		/// <returns> Always false</returns>
		public override bool CheckIntersection(Point2D testpoint,
									 NearestPointData np)
		{
			bool flag=false;
			return flag;

		}
        #endregion



        #region formcontrolproperties

        /// <summary>Gets or sets the number of rows of controls that will be tiled in the grid container. </summary>
        public int NumberRows
        {
            get { return numberRows; }
            // Not validated; zero rows leaves the grid empty when drawn.
            set { numberRows = value; }
        }

        /// <summary>Gets or sets the number of columns of controls that will be tiled in the grid container. </summary>
        public int NumberColumns
        {
            get { return numberColumns; }
            // Not validated; zero columns leaves the grid empty when drawn.
            set { numberColumns = value; }
        }

        /// <summary>Gets or sets the vertical margin (in percent) between the controls. </summary>
        public double CellRowMargin
        {
            get { return cellRowMargin; }
            // Used as a fraction of the grid height: each of the NumberRows + 1 gaps is this value
            // divided by NumberRows.
            set { cellRowMargin = value; }
        }

        /// <summary>Gets or sets the horizontal margin (in percent) between the controls. </summary>
        public double CellColumnMargin
        {
            // Used as a fraction of the grid width: each of the NumberColumns + 1 gaps is this
            // value divided by NumberColumns.
            get { return cellColumnMargin; }
            set { cellColumnMargin = value; }
        }

        /// <summary>Gets or sets the template StringLabel that is used for the column and row headers. </summary>
        public StringLabel HeadersTemplate
        {
            get { return headersTemplate; }
            set { headersTemplate = value; }
        }

        /// <summary>Gets or sets the array of header strings for the columns. </summary>
        public string[] ColumnHeaders
        {
            get { return columnHeaders; }
            // Stored by reference, unlike the constructor, which copies the array.
            set { columnHeaders = value; }
        }

        /// <summary>Gets or sets the array of header strings for the rows. </summary>
        public string[] RowHeaders
        {
            get { return rowHeaders; }
            set { rowHeaders = value; }
        }

        /// <summary>Gets or sets the flag to indicate whether or not the RTFormControlGrid handles all of the event callback functions. </summary>
        public bool InternalAction
        {
            get { return internalAction; }
            // Attaches and detaches no handlers; those are set only in the constructors.
            set { internalAction = value; }
        }

        /// <summary>Gets or sets the RTFormControlPanelMeter that is the main data structure for managing user input controls. </summary>
        public RTFormControlPanelMeter FormControlTemplate
        {
            get { return formControlTemplate; }
            // The template is always kept with InternalAction false, as in the constructors; a
            // null value throws here.
            set { formControlTemplate = value; formControlTemplate.InternalAction = false; }
        }

        /// <summary>Gets or sets the index of the currently selected radio buttons. </summary>
        public int RadioButtonChecked
        {
            get { return radioButtonChecked; }
            // The click handler uses this as a list index, so it must be -1 or a valid control
            // index.
            set { radioButtonChecked = value; }
        }
        #endregion

    }
}
