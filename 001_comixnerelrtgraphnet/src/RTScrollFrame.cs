/*
 * Keeps a chart's Cartesian scale scrolling or growing so it follows real-time process variables.
 * When the frame is enabled and auto-rescaling is on, Draw runs RescaleFrame. RescaleFrame reads
 * the current scale limits and picks new X limits from the X scroll mode. It picks new Y limits
 * from the Y mode, using timestamps and history values taken from the process variables flagged
 * for autoscaling, then writes the limits back. Axis intercepts on that scale are saved before
 * every rescale and restored afterwards, when those axes are recalculated. frameExtent, the
 * initial scale width, fixes how wide the X window stays in the scrolling modes.
 */
using System;
using System.Drawing;
using System.Collections;

using com.ixnerel.chart2dnet;


namespace com.ixnerel.rtgraphnet {
	public class RTScrollFrame : RTMultiValueIndicator
	{
		/// <summary>
		/// Object type and z-order that InitDefaults writes into the base members.
		/// </summary>
		const int SCROLLFRAME_OBJTYPE = 5350;
		const int SCROLLFRAME_ZORDER = 20;

		/// <summary>
		/// Mode codes read by both switches in RescaleFrame. The X switch acts on every code listed
		/// here. The Y switch acts only on NONE, ALWAYS_RESCALE and the three GROW codes; any other
		/// Y value falls to default and leaves the Y limits alone.
		/// </summary>
		const int SCROLL_MODE_NONE = 0;
		const int SCROLL_MODE_GROW_MINMAX = 1;
		const int SCROLL_MODE_GROW_MIN = 2;
		const int SCROLL_MODE_GROW_MAX = 3;
		const int SCROLL_MODE_GAP = 12;
		const int SCROLL_MODE_RIGHTGAP = 13;
		const int SCROLL_MODE_ROLLING = 14;
		const int SCROLL_MODE_ALWAYS_RESCALE = 16;

		/// <summary>
		/// Rounding mode passed to AutoScale for Y when Y is rescaled; the X rounding mode defaults
		/// to 0.
		/// </summary>
		const int DEFAULT_AUTOSCALEROUND_Y = 1;
		/// <summary>
		/// When timeStampMode equals this value, RescaleFrame queries the newest TimeStamp
		/// properties and start-x history, rather than the last history points.
		/// </summary>
		const int TIMESTAMPMODE_TIMEOFDAY = 0;

		/// <summary>
		/// Object type codes checked by RescaleAxesToTransform and SaveAxesIntercepts to pick the
		/// axis objects out of the component's chart object list.
		/// </summary>
		const int AXIS_OBJTYPE = 100;
		const int CARTESIANAXIS_OBJTYPE = 101;
		const int POLARAXIS_OBJTYPE = 102;
		const int MIXEDSCALEAXIS_OBJTYPE = 103;
		const int SMITHAXIS_OBJTYPE = 104;

		/// <summary>
		/// Indices passed to ScaleInverted to ask about the X and Y orientation.
		/// </summary>
		const int X_SCALE_INDEX = 0;
		const int Y_SCALE_INDEX = 1;

		/// <summary>
		/// State 1 lets Draw run. State 2 is set on each axis only for the duration of the
		/// extents-only Draw(null) call. FOREGROUND_PEN_CHECK is the code Draw passes to the base
		/// ErrorCheck.
		/// </summary>
		const int OBJECT_ENABLED_STATE = 1;
		const int CALCEXTENTS_ENABLED_STATE = 2;
		const int FOREGROUND_PEN_CHECK = 0;

		/// <summary>
		/// Caps the point count used for backcount queries. RescaleFrame uses
		/// min(maxDisplayHistory, smallest dataset size), e.g. min(300, 120) = 120.
		/// </summary>
		internal int maxDisplayHistory = 300;
		/// <summary>
		/// X starts in GAP mode. Y starts at 0, which is SCROLL_MODE_NONE, so Y limits are left
		/// untouched by default.
		/// </summary>
		internal int scrollScaleModeX = SCROLL_MODE_GAP;
		internal int scrollScaleModeY;
		internal int autoScaleRoundXMode;
		internal int autoScaleRoundYMode = DEFAULT_AUTOSCALEROUND_Y;
		internal int timeStampMode;
		/// <summary>
		/// The GROW modes change nothing until the largest dataset holds at least this many points.
		/// </summary>
		internal int minSamplesForAutoScale = 100;
		/// <summary>
		/// Fraction of frameExtent that GAP mode jumps ahead by. Example: extent 100, maxX 100,
		/// newest time 101 gives maxX = max(101, 100 + 95) = 195 and minX = 95.
		/// </summary>
		internal double scrollRescaleMargin = 0.95;
		/// <summary>
		/// Width of the visible X window. The constructors set it from the initial scale's X range.
		/// </summary>
		internal double frameExtent = 100.0;
		/// <summary>
		/// RescaleFrame() overwrites this with the largest dataset count and then adds one. The
		/// explicit RescaleFrame overload only increments it.
		/// </summary>
		internal int scrollFrameUpdateCount;
		/// <summary>
		/// X limits chosen by the last RescaleFrame() call. These fields, not the local minX/maxX,
		/// are what SetScaleX receives.
		/// </summary>
		internal double timeMax = 100.0;
		internal double timeMin;
		/// <summary>
		/// Draw calls RescaleFrame only while this is true.
		/// </summary>
		internal bool autoRescaleFrame = true;

		/// <summary>
		/// Adds no checks of its own and returns whatever the base check returns.
		/// </summary>
		public override int ErrorCheck(int nerror) {

			int rt_err = 0;

			rt_err = base.ErrorCheck(nerror);

			return rt_err;
				
		}

		/// <summary>
		/// Every constructor calls this first, so the scale is a fresh CartesianCoordinates unless
		/// an initialscale argument replaces it.
		/// </summary>
		void InitDefaults() {
			this.ChartObjType = SCROLLFRAME_OBJTYPE;
			// set default values
			this.ZOrder = SCROLLFRAME_ZORDER;
			this.ChartObjScale = new com.ixnerel.chart2dnet.CartesianCoordinates();
		}

		/// <summary>
		/// A null source is ignored. The component is copied as a reference, so the copy draws
		/// against the same ChartView.
		/// </summary>
		public void Copy(RTScrollFrame source) {

			if(source!=null) {
			// copy parent class members
			base.Copy(source);

			// copy local class members
			this.maxDisplayHistory = source.maxDisplayHistory;
			this.scrollScaleModeX = source.scrollScaleModeX;
			this.scrollScaleModeY = source.scrollScaleModeY;
			this.autoScaleRoundXMode = source.autoScaleRoundXMode;
			this.autoScaleRoundYMode = source.autoScaleRoundYMode;
			this.frameExtent = source.frameExtent;
			this.timeMax = source.timeMax;
			this.timeMin = source.timeMin;
			this.timeStampMode = source.timeStampMode;
			this.ChartObjComponent = source.ChartObjComponent;
		}
		}

		/// <summary>
		/// Builds a default-constructed frame and fills it through Copy.
		/// </summary>
		public  override Object Clone() {
			RTScrollFrame rVal= new RTScrollFrame();
			rVal.Copy(this);
			return rVal;
		}

		public RTScrollFrame():base()
		{
			InitDefaults();
		}

		/// <summary>
		/// ChartObjScale must be assigned before CalcFrameExtent reads it. Example: an initial X
		/// range of 0 to 60 gives frameExtent 60. The process variable is set as data source and
		/// also added to the variable list that RescaleFrame aggregates over.
		/// </summary>
		public RTScrollFrame(com.ixnerel.chart2dnet.ChartView component, 
			com.ixnerel.rtgraphnet.RTProcessVar processvar, PhysicalCoordinates initialscale, 
			int scrollmode):base() {
			InitDefaults();
			this.SetRTDataSource(processvar);
			this.ChartObjComponent = component;
			this.AddProcessVar(processvar);
			this.ChartObjScale = initialscale;
			this.frameExtent = this.CalcFrameExtent(this.ChartObjScale);
			this.scrollScaleModeX = scrollmode;
		}

		/// <summary>
		/// Same as the single-mode constructor, but also sets the Y scroll mode so that Y limits
		/// can follow the data.
		/// </summary>
		public RTScrollFrame(com.ixnerel.chart2dnet.ChartView component, 
			com.ixnerel.rtgraphnet.RTProcessVar processvar, PhysicalCoordinates initialscale, 
			int scrollxmode, int autoscaleymode):base() {
			InitDefaults();
			this.SetRTDataSource(processvar);
			this.ChartObjComponent = component;
			this.AddProcessVar(processvar);
			this.ChartObjScale = initialscale;
			this.frameExtent = this.CalcFrameExtent(this.ChartObjScale);
			this.scrollScaleModeX = scrollxmode;
			this.scrollScaleModeY = autoscaleymode;
		}

		/// <summary>
		/// No process variable is attached here. Until one with AutoScaleFlag set and a dataset is
		/// added, RescaleFrame() returns false and leaves the scale alone, even in ALWAYS_RESCALE
		/// mode.
		/// </summary>
		public RTScrollFrame(com.ixnerel.chart2dnet.ChartView component, 
			 PhysicalCoordinates initialscale, 
			int scrollmode):base() {
			InitDefaults();
			this.ChartObjComponent = component;
			this.ChartObjScale = initialscale;
			this.frameExtent = this.CalcFrameExtent(this.ChartObjScale);
			this.scrollScaleModeX = scrollmode;
		}

		/// <summary>
		/// Same as the constructor above, but also sets the Y mode.
		/// </summary>
		public RTScrollFrame(com.ixnerel.chart2dnet.ChartView component, 
			PhysicalCoordinates initialscale, 
			int scrollxmode, int autoscaleymode):base() {
			InitDefaults();
			this.ChartObjComponent = component;
			this.ChartObjScale = initialscale;

			this.frameExtent = this.CalcFrameExtent(this.ChartObjScale);
			this.scrollScaleModeX = scrollxmode;
			this.scrollScaleModeY = autoscaleymode;
		}

		/// <summary>
		/// Plain difference ScaleMaxX - ScaleMinX of the given transform. The 1.0 start value is
		/// always overwritten.
		/// </summary>
		public double CalcFrameExtent(PhysicalCoordinates transform) {
			double framedx = 1.0;
			framedx = transform.ScaleMaxX - transform.ScaleMinX;
			return framedx;
		}

		public void RescaleAxesToCurrentTransform() {
			RescaleAxesToTransform(this.ChartObjScale);
		}

		/// <summary>
		/// For every axis object bound to this transform: recalculates the axis unless its
		/// direction's mode is NONE, restores its saved normalized intercept, then draws with a
		/// null graphics in the extents-only state so its extents are refreshed without painting.
		/// Axis types other than X and Y are always recalculated.
		/// </summary>
		public void RescaleAxesToTransform(PhysicalCoordinates transform) {
			int nobjects = this.ChartObjComponent.GetChartObjectsArrayList().Count;
			GraphObj cobj = null;

			Point2D pmapmin = new Point2D();
			Point2D pmapmax = new Point2D();

			for (int j = 0; j < nobjects; j++) {
				cobj = (GraphObj)this.ChartObjComponent.GetChartObjectsArrayList()[j];
				if (cobj != null) {
					if ((cobj.GetChartObjType() == AXIS_OBJTYPE) || (cobj.GetChartObjType() == CARTESIANAXIS_OBJTYPE) || (cobj.GetChartObjType() == SMITHAXIS_OBJTYPE) || (cobj.GetChartObjType() == POLARAXIS_OBJTYPE) || (cobj.GetChartObjType() == MIXEDSCALEAXIS_OBJTYPE)) {
						// A reference comparison, so axes that use a different coordinates object
						// with equal limits are skipped.
						if (cobj.GetChartObjScale() == transform) {
							Axis axisobj = (com.ixnerel.chart2dnet.Axis)cobj;
							// Y axes are recalculated only when the Y mode is active, and X axes
							// only when the X mode is active; otherwise their existing tick layout
							// stays.
							if ((axisobj.AxisType != com.ixnerel.chart2dnet.Axis.Y_AXIS) || (this.scrollScaleModeY != SCROLL_MODE_NONE)) {
								if ((axisobj.AxisType != com.ixnerel.chart2dnet.Axis.X_AXIS) || (this.scrollScaleModeX != SCROLL_MODE_NONE)) {
									axisobj.CalcAutoAxis();
								}
							}
							// Restores the intercepts recorded by SaveAxesIntercepts, which must
							// therefore run before the scale limits change.
							axisobj.RestoreAxisNormIntercept();
							int savech = axisobj.ChartObjEnable;
							// The previous enable state is saved and put back after the
							// extents-only draw, so normal drawing of the axis is unaffected.
							axisobj.ChartObjEnable = CALCEXTENTS_ENABLED_STATE;
							axisobj.Draw(null);
							axisobj.ChartObjEnable = savech;
						}
					}
				}
			}
		}

		/// <summary>
		/// Records the normalized intercept of each axis on this transform. Both RescaleFrame
		/// overloads call it before changing limits, so RescaleAxesToTransform can put the axes
		/// back at the same relative position.
		/// </summary>
		public void SaveAxesIntercepts(PhysicalCoordinates transform) {
			int nobjects = this.ChartObjComponent.GetChartObjectsArrayList().Count;
			GraphObj cobj = null;

			for (int j = 0; j < nobjects; j++) {
				cobj = (GraphObj)this.ChartObjComponent.GetChartObjectsArrayList()[j];
				if (cobj != null) {
					if ((cobj.GetChartObjType() == AXIS_OBJTYPE) || (cobj.GetChartObjType() == CARTESIANAXIS_OBJTYPE) || (cobj.GetChartObjType() == SMITHAXIS_OBJTYPE) || (cobj.GetChartObjType() == POLARAXIS_OBJTYPE) || (cobj.GetChartObjType() == MIXEDSCALEAXIS_OBJTYPE)) {
						if (cobj.GetChartObjScale() == transform) {
							Axis axisobj = (com.ixnerel.chart2dnet.Axis)cobj;
							axisobj.CalcAxisNormIntercept();
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilt on every call. Only non-null variables with AutoScaleFlag set and a non-null
		/// dataset are included, so every aggregate below ignores all other variables.
		/// </summary>
		internal ArrayList GetProcessVarShortList() {
			RTProcessVar processvar;
			ArrayList shortprocessvarlist = new ArrayList();

			for (int i = 0; i < rtDataSource.Count; i++) {
				processvar = this.rtDataSource[i];
				if (processvar != null) {
					if (processvar.AutoScaleFlag == true) {
						if (processvar.ProcessVarDataset != null) {
							shortprocessvarlist.Add(processvar);
						}
					}
				}
			}
			return shortprocessvarlist;
		}

		/// <summary>
		/// Largest NumberDatapoints over the short list, or 0 when the list is empty.
		/// </summary>
		internal int GetProcessVarMaxCount() {
			RTProcessVar processvar=null;
			int minmax = 0;
			int currentmin = 0;
			ArrayList pvarlist = GetProcessVarShortList();
			if (pvarlist.Count > 0) {
				processvar = (RTProcessVar) pvarlist[0];
				minmax = currentmin = processvar.ProcessVarDataset.NumberDatapoints;
				for (int i = 1; i < pvarlist.Count; i++) {
					processvar = (RTProcessVar) pvarlist[i];
					currentmin = processvar.ProcessVarDataset.NumberDatapoints;
					if (currentmin > minmax) {
						minmax = currentmin;
					}
				}
		}
			return minmax;
		}

		/// <summary>
		/// Smallest NumberDatapoints over the short list, or 0 when the list is empty, which makes
		/// the history count in RescaleFrame 0.
		/// </summary>
		internal int GetProcessVarMinCount() {
			RTProcessVar processvar=null;
			int minmin = 0;
			int currentmin = 0;
			ArrayList pvarlist = GetProcessVarShortList();
			if (pvarlist.Count > 0) {
				processvar = (RTProcessVar) pvarlist[0];
				minmin = currentmin = processvar.ProcessVarDataset.NumberDatapoints;
				for (int i = 1; i < pvarlist.Count; i++) {
					processvar = (RTProcessVar) pvarlist[i];
					currentmin = processvar.ProcessVarDataset.NumberDatapoints;
					if (currentmin < minmin) {
						minmin = currentmin;
					}
				}
		}
			return minmin;
		}
		

		/// <summary>
		/// For each variable, reads the x value at index max(0, count - min(backcount, count) - 1)
		/// and returns the smallest. Example: count 500, backcount 300 gives index 199; count 50
		/// gives index max(0, -1) = 0. Returns 0.0 when the list is empty.
		/// </summary>
		internal double GetProcessVarTimeValue(int backcount) {
			RTProcessVar processvar=null;
			double minmin = 0.0;
			double currentmin = 0.0;
			int lastpoint = 0;
			int lp = 0;
			ArrayList pvarlist = GetProcessVarShortList();
			if (pvarlist.Count > 0) {
				// Find last point in history
				processvar = (RTProcessVar) pvarlist[0];
				lastpoint = processvar.ProcessVarDataset.NumberDatapoints;
				lp = System.Math.Min(backcount, lastpoint);
				minmin = processvar.ProcessVarDataset.GetXDataValue(System.Math.Max(0, lastpoint - lp - 1));
				for (int i = 1; i < pvarlist.Count; i++) {
					processvar = (RTProcessVar) pvarlist[i];
					lastpoint = processvar.ProcessVarDataset.NumberDatapoints;
					lp = System.Math.Min(backcount, lastpoint);
					currentmin = processvar.ProcessVarDataset.GetXDataValue(System.Math.Max(0, lastpoint - lp - 1));

					if (currentmin < minmin) {
						minmin = currentmin;
					}
				}
		}
			return minmin;
		}


		/// <summary>
		/// Largest of each variable's GetMaxTimeStampValue(backcount), or 0.0 for an empty list.
		/// </summary>
		internal double GetMaxProcessVarTimeValue(int backcount) {
			RTProcessVar processvar=null;
			double max = 0.0;
			double maxmax = 0.0;
			ArrayList pvarlist = GetProcessVarShortList();
			if (pvarlist.Count > 0) {
				processvar = (RTProcessVar) pvarlist[0];
				maxmax = processvar.GetMaxTimeStampValue(backcount);

				for (int i = 1; i < pvarlist.Count; i++) {
					processvar = (RTProcessVar) pvarlist[i];
					max = processvar.GetMaxTimeStampValue(backcount);

					if (max > maxmax) {
						maxmax = max;
					}
				}
		}
			return maxmax;
		}


		/// <summary>
		/// Smallest of each variable's GetMinTimeStampValue(backcount), or 0.0 for an empty list.
		/// </summary>
		internal double GetMinProcessVarTimeValue(int backcount) {
			RTProcessVar processvar=null;
			double min = 0.0;
			double minmin = 0.0;
			ArrayList pvarlist = GetProcessVarShortList();
			if (pvarlist.Count > 0) {
				processvar = (RTProcessVar) pvarlist[0];
				minmin = processvar.GetMinTimeStampValue(backcount);

				for (int i = 1; i < pvarlist.Count; i++) {
					processvar = (RTProcessVar) pvarlist[i];
					min = processvar.GetMinTimeStampValue(backcount);

					if (min < minmin) {
						minmin = min;
					}
				}
		}
			return minmin;
		}


		/// <summary>
		/// Newest TimeStamp property across the variables. GAP, RIGHTGAP and ROLLING use it as the
		/// right edge in time-of-day mode.
		/// </summary>
		internal double GetMaxProcessVarTimeValue() {
			RTProcessVar processvar=null;
			double maxmax = 0.0;
			ArrayList pvarlist = GetProcessVarShortList();
			if (pvarlist.Count > 0) {
				processvar = (RTProcessVar) pvarlist[0];
				maxmax = processvar.TimeStamp;

				for (int i = 1; i < pvarlist.Count; i++) {
					processvar = (RTProcessVar) pvarlist[i];
					if (processvar.TimeStamp > maxmax) {
						maxmax = processvar.TimeStamp;
					}
				}
		}
			return maxmax;
		}

		/// <summary>
		/// Oldest TimeStamp property across the variables, or 0.0 for an empty list.
		/// </summary>
		internal double GetMinProcessVarTimeValue() {
			RTProcessVar processvar=null;
			double minmin = 0.0;
			ArrayList pvarlist = GetProcessVarShortList();
			if (pvarlist.Count > 0) {
				processvar = (RTProcessVar) pvarlist[0];
				minmin = processvar.TimeStamp;

				for (int i = 1; i < pvarlist.Count; i++) {
					processvar = (RTProcessVar) pvarlist[i];
					if (processvar.TimeStamp < minmin) {
						minmin = processvar.TimeStamp;
					}
				}
		}
			return minmin;
		}


		/// <summary>
		/// The double overload starts from an x position, and the int overload below counts back
		/// points. Passing an int literal selects the backcount form. RescaleFrame passes timeMin
		/// here in time-of-day mode.
		/// </summary>
		internal double GetMaxProcessVarValue(double startx) {
			RTProcessVar processvar=null;
			double max = 0.0;
			double maxmax = 0.0;
			ArrayList pvarlist = GetProcessVarShortList();
			if (pvarlist.Count > 0) {
				processvar = (RTProcessVar) pvarlist[0];
				maxmax = processvar.GetMaxHistoryValue(startx);
				for (int i = 1; i < pvarlist.Count; i++) {
					processvar = (RTProcessVar) pvarlist[i];
					max = processvar.GetMaxHistoryValue(startx);
					if (max > maxmax) {
						maxmax = max;
					}
				}
		}
			return maxmax;
		}

		/// <summary>
		/// Largest GetMaxHistoryValue over the last backcount points of each variable, or 0.0 for
		/// an empty list.
		/// </summary>
		internal double GetMaxProcessVarValue(int backcount) {
			RTProcessVar processvar=null;
			double max = 0.0;
			double maxmax = 0.0;
			ArrayList pvarlist = GetProcessVarShortList();
			if (pvarlist.Count > 0) {
				processvar = (RTProcessVar) pvarlist[0];
				maxmax = processvar.GetMaxHistoryValue(backcount);
				for (int i = 1; i < pvarlist.Count; i++) {
					processvar = (RTProcessVar) pvarlist[i];
					max = processvar.GetMaxHistoryValue(backcount);
					if (max > maxmax) {
						maxmax = max;
					}
				}
		}
			return maxmax;
		}

		/// <summary>
		/// Smallest history value from x position startx onward across the variables, or 0.0 for an
		/// empty list.
		/// </summary>
		internal double GetMinProcessVarValue(double startx) {
			RTProcessVar processvar=null;
			double min = 0.0;
			double minmin = 0.0;
			ArrayList pvarlist = GetProcessVarShortList();
			if (pvarlist.Count > 0) {
				processvar = (RTProcessVar) pvarlist[0];
				minmin = processvar.GetMinHistoryValue(startx);
				for (int i = 1; i < pvarlist.Count; i++) {
					processvar = (RTProcessVar) pvarlist[i];
					min = processvar.GetMinHistoryValue(startx);
					if (min < minmin) {
						minmin = min;
					}
				}
		}
			return minmin;
		}

		/// <summary>
		/// Smallest history value over the last backcount points of each variable, or 0.0 for an
		/// empty list.
		/// </summary>
		internal double GetMinProcessVarValue(int backcount) {
			RTProcessVar processvar=null;
			double min = 0.0;
			double minmin = 0.0;
			ArrayList pvarlist = GetProcessVarShortList();
			if (pvarlist.Count > 0) {
				processvar = (RTProcessVar) pvarlist[0];
				minmin = processvar.GetMinHistoryValue(backcount);
				for (int i = 1; i < pvarlist.Count; i++) {
					processvar = (RTProcessVar) pvarlist[i];
					min = processvar.GetMinHistoryValue(backcount);
					if (min < minmin) {
						minmin = min;
					}
				}
		}
			return minmin;
		}


		/// <summary>
		/// Applies caller-supplied limits with rounding mode 0 on both axes and refreshes the axes.
		/// It always returns true and leaves timeMin and timeMax unchanged.
		/// </summary>
		public bool RescaleFrame(double minx, double miny, double maxx, double maxy) {

			int autoX = 0;
			int autoY = 0;
			SaveAxesIntercepts(this.ChartObjScale);
	
			this.ChartObjScale.SetScaleX(minx, maxx);
			this.ChartObjScale.SetScaleY(miny, maxy);
	
			this.ChartObjScale.AutoScale(autoX, autoY);
	
			RescaleAxesToTransform(this.ChartObjScale);
	
			this.scrollFrameUpdateCount++;
			return true;
		}

		
		/// <summary>
		/// Picks new limits from the scroll modes and applies them only when an X or Y case flagged
		/// a change. Returns whether the scale was rescaled.
		/// </summary>
		public  bool RescaleFrame() {
			int readindicatorcount = GetProcessVarShortList().Count;
			double minY = 0.0;
			double maxY = 100.0;

			double minX = 0.0;
			double maxX = 100.0;

			double maxtime;
			bool rescaleXframe = false;
			bool rescaleYframe = false;
			bool rescaleframe = false;

            // Example: maxDisplayHistory 300 with a smallest dataset of 120 points gives history
            // 120.
            int history = System.Math.Min(this.maxDisplayHistory, GetProcessVarMinCount());

            lock (this)
            {
                SaveAxesIntercepts(this.ChartObjScale);

                // Starting from the current limits lets a mode that computes only one bound keep
                // the other bound as it is.
                minY = this.ChartObjScale.ScaleMinY;
                maxY = this.ChartObjScale.ScaleMaxY;

                minX = this.ChartObjScale.ScaleMinX;
                maxtime = maxX = this.ChartObjScale.ScaleMaxX;

                this.timeMax = maxX;
                this.timeMin = minX;

                // The GROW cases compare this refreshed count against minSamplesForAutoScale.
                this.scrollFrameUpdateCount = GetProcessVarMaxCount();

                // With no eligible variables both switches are skipped, rescaleframe stays false
                // and only the counter changes.
                if (readindicatorcount > 0) {
                    switch (this.scrollScaleModeX) {
                        // Keeps the current limits but still reapplies them, so rounding and the
                        // axis refresh both run.
                        case SCROLL_MODE_ALWAYS_RESCALE:
                            rescaleXframe = true;
                            break;
                        case SCROLL_MODE_NONE:
                            break;
                        case SCROLL_MODE_GROW_MIN:
                            if (this.scrollFrameUpdateCount >= this.minSamplesForAutoScale) {
                                minX = GetMinProcessVarTimeValue(history);
                                rescaleXframe = true;
                            }
                            break;
                        case SCROLL_MODE_GROW_MAX:
                            if (this.scrollFrameUpdateCount >= this.minSamplesForAutoScale) {
                                maxX = GetMaxProcessVarTimeValue(history);
                                rescaleXframe = true;
                            }
                            break;
                        case SCROLL_MODE_GROW_MINMAX:
                            if (this.scrollFrameUpdateCount >= this.minSamplesForAutoScale) {
                                minX = GetMinProcessVarTimeValue(history);
                                maxX = GetMaxProcessVarTimeValue(history);
                                rescaleXframe = true;
                            }
                            break;
                        // Gap from left to most current bar on right, rolls off to left as bars are added
                        case SCROLL_MODE_GAP:
                            // The window keeps frameExtent width and jumps by the margin fraction
                            // only when data passes the right edge. minX is recomputed even when
                            // no jump happens.
                            if (this.timeStampMode == TIMESTAMPMODE_TIMEOFDAY) {
                                maxtime = GetMaxProcessVarTimeValue();
                            } else {
                                maxtime = GetMaxProcessVarTimeValue(history);
                            }

                            if (maxtime > maxX) {
                                maxX = System.Math.Max(maxtime, maxX + this.frameExtent * this.scrollRescaleMargin);
                                rescaleXframe = true;
                            }

                            minX = maxX - this.frameExtent;

                            break;
                        // Gap from right, rolls off to right as bars are added
                        case SCROLL_MODE_RIGHTGAP:
                            // Only the right edge follows the data. The left edge stays at the
                            // current ScaleMinX, so the window widens.
                            if (this.timeStampMode == TIMESTAMPMODE_TIMEOFDAY) {
                                maxX = GetMaxProcessVarTimeValue();
                            } else {
                                maxX = GetMaxProcessVarTimeValue(history);
                            }

                            rescaleXframe = true;

                            break;


                        // Rolling x axis
                        case SCROLL_MODE_ROLLING:
                            // The right edge is at least frameExtent, so early data is shown in a
                            // full-width window. Example: extent 100, newest time 40 gives a 100
                            // right edge. The left edge is the oldest x value among the last
                            // history points.
                            if (this.timeStampMode == TIMESTAMPMODE_TIMEOFDAY) {
                                maxX = GetMaxProcessVarTimeValue();
                                maxX = System.Math.Max(maxX, this.frameExtent);
                                minX = GetProcessVarTimeValue(history);
                            } else {
                                maxX = GetMaxProcessVarTimeValue(history);
                                minX = GetMinProcessVarTimeValue(history);
                            }

                            rescaleXframe = true;

                            break;
                        default:
                            break;
                    }

                    // Written even when no X rescale was flagged. The Y time-of-day queries below
                    // read timeMin.
                    this.timeMax = maxX;
                    this.timeMin = minX;


                    // Y axis processing
                    switch (this.scrollScaleModeY) {
                        case SCROLL_MODE_NONE:
                            break;
                        case SCROLL_MODE_ALWAYS_RESCALE:
                            rescaleYframe = true;
                            break;
                        case SCROLL_MODE_GROW_MIN:
                            if (this.scrollFrameUpdateCount >= this.minSamplesForAutoScale) {
                                if (this.timeStampMode == TIMESTAMPMODE_TIMEOFDAY) {
                                    minY = GetMinProcessVarValue(this.timeMin);
                                } else {
                                    minY = GetMinProcessVarValue(history);
                                }
                                rescaleYframe = true;
                            }
                            break;
                        case SCROLL_MODE_GROW_MAX:
                            if (this.scrollFrameUpdateCount >= this.minSamplesForAutoScale) {
                                if (this.timeStampMode == TIMESTAMPMODE_TIMEOFDAY) {
                                    maxY = GetMaxProcessVarValue(this.timeMin);
                                } else {
                                    maxY = GetMaxProcessVarValue(history);
                                }
                                rescaleYframe = true;
                            }
                            break;
                        case SCROLL_MODE_GROW_MINMAX:
                            if (this.scrollFrameUpdateCount >= this.minSamplesForAutoScale) {
                                if (this.timeStampMode == TIMESTAMPMODE_TIMEOFDAY) {
                                    minY = GetMinProcessVarValue(this.timeMin);
                                    maxY = GetMaxProcessVarValue(this.timeMin);
                                } else {
                                    minY = GetMinProcessVarValue(history);
                                    maxY = GetMaxProcessVarValue(history);
                                }
                                rescaleYframe = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
                rescaleframe = (rescaleXframe || rescaleYframe);

                if (rescaleframe == true) {

                    bool invertedXScale = false;
                    bool invertedYScale = false;
                    int autoX = 0;
                    int autoY = 0;

                    // Orientation is read before the limits are set and reapplied after AutoScale.
                    invertedXScale = this.ChartObjScale.ScaleInverted(X_SCALE_INDEX);
                    invertedYScale = this.ChartObjScale.ScaleInverted(Y_SCALE_INDEX);

                    // X limits are written from timeMin/timeMax even when only Y flagged a change.
                    this.ChartObjScale.SetScaleX(this.timeMin, this.timeMax);

                    autoX = this.autoScaleRoundXMode;

                    // autoY stays 0 unless Y was flagged, so Y rounding applies only when Y limits
                    // were actually set.
                    if (rescaleYframe && (this.scrollScaleModeY != SCROLL_MODE_NONE)) {
                        this.ChartObjScale.SetScaleY(minY, maxY);
                        autoY = this.autoScaleRoundYMode;
                    }

                    this.ChartObjScale.AutoScale(autoX, autoY);

                    if (invertedXScale) {
                        this.ChartObjScale.InvertScaleX();
                    }
                    if (invertedYScale) {
                        this.ChartObjScale.InvertScaleY();
                    }

                    // After rounding, GROW_MAX pins the lower Y bound and GROW_MIN pins the upper
                    // Y bound back to the unrounded value. In these modes that value still equals
                    // the pre-rescale limit.
                    if (this.scrollScaleModeY == SCROLL_MODE_GROW_MAX) {
                        this.ChartObjScale.ScaleStartY = minY;
                    } else if (this.scrollScaleModeY == SCROLL_MODE_GROW_MIN) {
                        this.ChartObjScale.ScaleStopY = maxY;
                    }

                    RescaleAxesToTransform(this.ChartObjScale);
                }
                // After the call the counter holds the largest dataset count plus one.
                this.scrollFrameUpdateCount++;

                return rescaleframe;
            }
		}

		/// <summary>
		/// The graphics argument is not used. The call returns early unless the frame is in the
		/// enabled state and the base error check returns 0.
		/// </summary>
		public override void  Draw(Graphics g2)
			{
			if (this.GetChartObjEnable() != OBJECT_ENABLED_STATE)
				return;
			if (base.ErrorCheck(FOREGROUND_PEN_CHECK) != 0)
				return;

			if (this.AutoRecaleFrame) {
				RescaleFrame();
			}
		}

		/// <summary>
		/// Always false, so the frame never reports a nearest point.
		/// </summary>
		public override bool CalcNearestPoint(Point2D testpoint, int nmode, com.ixnerel.chart2dnet.NearestPointData nearestpoint) {

			return false;
		}

		/// <summary>
		/// Always false, so hit tests never select the frame.
		/// </summary>
		public override bool CheckIntersection(com.ixnerel.chart2dnet.Point2D testpoint, com.ixnerel.chart2dnet.NearestPointData np)
		// test if object defined by nearest point hit predicate
		{
			bool retval = false;

			return retval;
		}

		/// <summary>
		/// Read by GAP mode as the fraction of frameExtent to jump by.
		/// </summary>
		public double ScrollRescaleMargin
		{
			get { return scrollRescaleMargin;}
			set { scrollRescaleMargin = value;}
		}

		public int ScrollScaleModeX
		{
			get { return scrollScaleModeX;}
			set { scrollScaleModeX = value;}
		}

		public int ScrollScaleModeY {
			get { return scrollScaleModeY;}
			set { scrollScaleModeY = value;}
		}

		public int  AutoScaleRoundXMode
		{
			get { return autoScaleRoundXMode;}
			set { autoScaleRoundXMode = value;}
		}

		public int AutoScaleRoundYMode {
			get { return autoScaleRoundYMode;}
			set { autoScaleRoundYMode = value;}
		}


		public int  TimeStampMode
		{
			get { return timeStampMode;}
			set { timeStampMode = value;}
		}

		/// <summary>
		/// Only the GROW modes consult this threshold.
		/// </summary>
		public int  MinSamplesForAutoScale
		{
			get { return minSamplesForAutoScale;}
			set { minSamplesForAutoScale = value;}
		}


		/// <summary>
		/// Caps the history count used by the backcount queries on the next rescale.
		/// </summary>
		public int  MaxDisplayHistory
		{
			get { return maxDisplayHistory;}
			set { maxDisplayHistory = value;}
		}
	

		/// <summary>
		/// When false, Draw does nothing and the scale changes only through explicit RescaleFrame
		/// calls.
		/// </summary>
		public bool AutoRecaleFrame
		{
			get { return autoRescaleFrame;}
			set { autoRescaleFrame = value;}
		}

		/// <summary>
		/// Setting this changes the window width used by GAP and ROLLING on the next rescale. It
		/// does not change the current scale.
		/// </summary>
		public double FrameExtent
		{
			get { return frameExtent;}
			set { frameExtent = value;}
		}
	}
}
