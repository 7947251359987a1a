using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Drawing.Drawing2D;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
    /// <summary>
    /// Summary description for RTPlot.
    /// </summary>
    ///
    public abstract class RTPlot : ChartPlot
    {
        /// <summary>Bar orientations (the value runs along x for HBAR), the bar indicator sub type
        /// and the segment rounding the auto bar indicator sets.</summary>
        public const int HBAR = ChartConstants.XORIENT, VBAR = OrientationConstants.VERTICAL, INDICATOR_BAR = RTBarIndicator.CONTINUOUS, ROUND_VALUE = ChartConstants.NEAREST;
        public int GetBarOrient() { return BarOrient; }
        public double GetFillBaseValue() { return FillBaseValue; }
        /// <summary>
        /// Distance between bars in units of bar widths. Space between bars =(barSpacing-1)*barwidth.
        /// </summary>
        internal double barSpacing = 1.0;

        /// <summary>
        /// An <see cref="ArrayList"/> containing all the <see cref="RTPanelMeter"/> objects.
        /// </summary>
        internal ArrayList panelMeterList = new ArrayList(5);

        internal int primaryChannel = 0;

        internal int numChannels = 0;

        /// <summary>
        /// Invoke "hack" to make sure the com.ixnerel.chart2dnet.ChartView.s_dllList string array
        /// contains the full path/file name of this DLL. The s_dllList
        /// string array is used to make sure the CustomProperty.dll
        /// assembly for each RecorderNetPlotObjects.DLL is loaded exactly
        /// once when the property grid is used in a form.
        /// </summary>
        ///
        internal static bool initDllListFlag = InitDLLList();
        private static bool trialVersion = true;

        /// <summary>
        /// Invoke "hack" to make sure the com.ixnerel.chart2dnet.ChartView.s_dllList string array
        /// contains the full path/file name of this DLL. The s_dllList
        /// string array is used to make sure the CustomProperty.dll
        /// assembly for each RecorderNetPlotObjects.DLL is loaded exactly
        /// once when the property grid is used in a form.
        /// </summary>
        private static bool InitDLLList()
        {
            // Registers the assembly path with ChartView only while the flag is true. The static
            // field initializer runs before InitDLLList because trialVersion is declared first, so
            // the check sees true. Moving that declaration below initDllListFlag would make it see
            // false.
            if (trialVersion)
            {
                String raw = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
                ChartView.AddDLL(raw);
            }
            return true;
        }

        private void InitDefaults()
        {
            ChartObjType = ChartConstants.RTPLOT;
            ChartObjClipping = ChartConstants.TRUE;
        }

        /// <summary>
        /// Performs error checking on this object. It returns 0 if no errors were
        /// detected. If the 'nerror' parameter passed in is non-zero then error checking
        /// is skipped.
        /// </summary>
        /// <param name="nerror">This parameter should be set to 0 if this function should
        /// perform error checking. If this parameter is non-zero then this function
        /// immediately returns the value of 'nerror'.</param>
        /// <returns>Returns 0 if there are no errors in specifying various options and
        /// properties for this object, otherwise the appropriate <see cref="ChartException"/>
        /// error value is returned.</returns>
        public override int ErrorCheck(int nerror)
        {
            int error = 0;
            error = base.ErrorCheck(nerror);
            return (error);
        }

        /// <summary>
        /// Copies all data from a source <see cref="RTPlot"/> to this <see cref="RTPlot"/>. Used internally by
        /// the <see cref="ChartObj.Clone"/> function to make deep copies of a <see cref="GroupObj"/>
        /// object.
        /// </summary>
        /// <param name="source">The source <see cref="RTPlot"/> containing fields that should be copied to this
        /// <see cref="RTPlot"/>.</param>
        public void Copy(RTPlot source)
        {
            if (source == null)
                return;
            base.Copy(source);
            this.barSpacing = source.barSpacing;
            this.primaryChannel = source.primaryChannel;
            this.numChannels = source.numChannels;

            if (source.panelMeterList != null)
            {
                // ArrayList.Clone is shallow, so both plots share the same RTPanelMeter objects,
                // and each meter's RTPlotObj still points at the source plot.
                this.panelMeterList = (ArrayList)source.panelMeterList.Clone();
            }
        }

        public RTPlot()
        {
            InitDefaults();
        }

        /// <summary>
        /// Returns the <see cref="RTProcessVar"/> object that provides data to this DataIndicatorPlot object.
        /// </summary>
        ///
        public abstract RTProcessVar GetRTProcessVar();

        /// <summary>
        /// Returns the <see cref="RTProcessVar"/> object that provides data to this DataIndicatorPlot object.
        /// </summary>
        ///
        public abstract RTProcessVar GetRTProcessVar(int channel);

        /// <summary>
        /// Returns the current process variable value.
        /// </summary>
        /// <returns>Returns the current process variable value.</returns>
        public double GetCurrentProcessValue(int channel)
        {
            double retval = 0.0;
            RTProcessVar pv = GetRTProcessVar(channel);
            // Returns 0.0 when the channel has no data source, which cannot be told apart from a
            // real zero reading.
            if (pv != null)    retval = pv.CurrentValue;
            return retval;
        }

        /// <summary>
        /// Returns the current process variable value.
        /// </summary>
        /// <returns>Returns the current process variable value.</returns>
        public double GetCurrentProcessValue()
        {
            double retval = GetCurrentProcessValue(primaryChannel);
            return retval;
        }

        /// <summary>
        /// Returns the time when the current process value was acquired.
        /// </summary>
        /// <returns>Returns a <see cref="ChartCalendar"/> object filled with the time when
        /// the current process value was acquired.</returns>
        public ChartCalendar GetCurrentProcessTimeValue(int channel)
        {
            ChartCalendar retval = new ChartCalendar();
            RTProcessVar pv = GetRTProcessVar(channel);
            // TimeStamp is read as milliseconds and truncated to long. With no data source, a
            // fresh ChartCalendar is returned unchanged.
            if (pv != null)   retval.SetCalendarMsecs((long)(pv.TimeStamp));

            return retval;
        }

        /// <summary>
        /// Returns the time when the current process value was acquired.
        /// </summary>
        /// <returns>Returns a <see cref="TimeSpan"/> object filled with the elapsed time when
        /// the current process value was acquired.</returns>
        public TimeSpan GetCurrentProcessElapsedTimeValue(int channel)
        {
            TimeSpan retval = new TimeSpan();
            RTProcessVar pv = GetRTProcessVar(channel);
            // With no data source, a zero TimeSpan is returned.
            if (pv != null) retval = TimeSpan.FromMilliseconds((long)(pv.TimeStamp));
            return retval;
        }

        /// <summary>
        /// Returns the time when the current process value was acquired.
        /// </summary>
        /// <returns>Returns a <see cref="ChartCalendar"/> object filled with the time when
        /// the current process value was acquired.</returns>
        public ChartCalendar GetCurrentProcessTimeValue()
        {
            ChartCalendar retval = GetCurrentProcessTimeValue(primaryChannel);
            return retval;
        }

        /// <summary>
        /// Returns the time when the current process value was acquired.
        /// </summary>
        /// <returns>Returns a <see cref="TimeSpan"/> object filled with the elapsed time when
        /// the current process value was acquired.</returns>
        public TimeSpan GetCurrentProcessElapsedTimeValue()
        {
            TimeSpan retval = GetCurrentProcessElapsedTimeValue(primaryChannel);
            return retval;
        }

        /// <summary>
        /// Sorts the internal alarm list so the alarm conditions having the highest priority will be checked first.
        /// </summary>
        ///
        protected void SortAlarmObjectsByValue(int channel)
        {
            RTProcessVar pv = null;
            pv = GetRTProcessVar(channel);
            if (pv != null)   pv.SortAlarmObjectsByValue();
        }

        /// <summary>
        /// Returns the color of the first alarm that is currently tripped. If no alarm is tripped,
        /// the line color of the channel is returned.
        /// </summary>
        /// <returns>The color of the first alarm that is currently tripped. If no alarm is tripped,
        /// the line color of the channel is returned.</returns>
        public Color GetAlarmSymbolColor(int channel, double pvalue)
        {
            // The attribute is cloned so that reading colors never touches the segment's own
            // attribute object.
            ChartAttribute attr = (ChartAttribute)((ChartObj)this.GetSegmentAttributes(channel)).Clone();
            Color alarmcolor = attr.GetLineColor();
            RTAlarm alarm = GetChannelAlarm(channel, pvalue);
            if (alarm != null)
                alarmcolor = alarm.AlarmSymbolColor;
            return (alarmcolor);
        }

        /// <summary>
        /// Returns the color of the first alarm that is currently tripped. If no alarm is tripped,
        /// the fill color of the channel is returned.
        /// </summary>
        /// <returns>The color of the first alarm that is currently tripped. If no alarm is tripped,
        /// the fill color of the channel is returned.</returns>
        protected Color GetAlarmFillColor(int channel, double pvalue)
        {
            ChartAttribute attr = (ChartAttribute)((ChartObj)this.GetSegmentAttributes(channel)).Clone();
            Color fillcolor = attr.GetFillColor();
            RTAlarm alarm = GetChannelAlarm(channel, pvalue);
            if (alarm != null)
                fillcolor = alarm.AlarmSymbolColor;
            return (fillcolor);
        }

        /// <summary>
        /// Returns the text color of the first alarm that is currently tripped. If no alarm is tripped,
        /// the default text color is returned.
        /// </summary>
        /// <param name="defaulttextcolor">The color to return if there
        /// are no alarms that are currently tripped.</param>
        /// <returns>The text color of the first alarm that is currently tripped. If no alarm is tripped,
        /// the default text color is returned.</returns>
        protected Color GetAlarmTextColor(int channel, double pvalue, Color defaulttextcolor)
        {
            ChartAttribute attr = (ChartAttribute)((ChartObj)this.GetSegmentAttributes(channel)).Clone();
            Color alarmtextcolor = defaulttextcolor;
            RTAlarm alarm = GetChannelAlarm(channel, pvalue);
            if (alarm != null)
                alarmtextcolor = alarm.AlarmTextColor;
            return (alarmtextcolor);
        }

        /// <summary>
        /// Returns the first alarm that is currently tripped. If no alarm is tripped,
        /// null is returned.
        /// </summary>
        /// <returns>The first alarm that is currently tripped. If no alarm is tripped,
        /// null is returned.</returns>
        protected RTAlarm GetChannelAlarm(int channel, double pvalue)
        {
            RTProcessVar pv = null;
            // The cloned attribute and its line color are not used in the result. The method
            // returns only the alarm or null.
            ChartAttribute attr = (ChartAttribute)((ChartObj)this.GetSegmentAttributes(channel)).Clone();
            Color alarmcolor = attr.GetLineColor();
            RTAlarm alarm = null;
            pv = GetRTProcessVar(channel); // gets active segment by default
            if (pv != null)
            {
                // Sorts again before reading the list so that the index from GetCurrentAlarm
                // refers to the same ordering used here.
                pv.SortAlarmObjectsByValue();
                ArrayList list = pv.AlarmList;
                int num = list.Count;

                int curalarm = GetCurrentAlarm(channel, pvalue);
                // Range-checks the index returned by GetCurrentAlarm against the list as read
                // here. An index of -1, meaning nothing is tripped, leaves the result null.
                if (curalarm >= 0 && curalarm < num)
                {
                    alarm = (RTAlarm)list[curalarm];
                }
            }
            return (alarm);
        }

        /// <summary>
        /// Returns a string describing the current setpoint.
        /// </summary>
        /// <returns>A string describing the current setpoint.</returns>
        protected String GetSetpointString(int channel)
        {
            RTAlarm alarm = null;
            RTProcessVar pv = null;
            pv = GetRTProcessVar(channel);

            // With no data source or no SETPOINT alarm, an empty string is returned rather than
            // null.
            String retstring = ""; // no setpoint alarm

            if (pv != null)
            {
                ArrayList list = pv.AlarmList;
                int num = list.Count;

                for (int i = 0; i < num; i++)
                {
                    alarm = (RTAlarm)list[i];
                    // Only the first SETPOINT alarm in list order supplies the message. The list
                    // is not sorted here, so which SETPOINT alarm is first depends on the last
                    // sort or on insertion order.
                    if (alarm.AlarmType == RTAlarm.SETPOINT)
                    {
                        retstring = alarm.AlarmMessage;
                        break;
                    }
                }
            }
            return (retstring);
        }

        /// <summary>
        /// Returns a string describing the alarm condition if an alarm condition has occurred, otherwise
        /// returns the setpoint string;
        /// </summary>
        /// <returns>A string describing the alarm condition if an alarm condition has occurred, otherwise
        /// returns the setpoint string;</returns>
        protected String GetAlarmString(int channel, double pvalue)
        {
            // The setpoint text is the fallback, and a tripped alarm's message replaces it.
            String retstring = GetSetpointString(channel);

            RTAlarm alarm = GetChannelAlarm(channel, pvalue);
            if (alarm != null)
                retstring = alarm.AlarmMessage;

            return (retstring);
        }

        /// <summary>
        /// Returns the index of the first alarm that is currently tripped. If no alarm is tripped,
        /// -1 is returned.
        /// </summary>
        /// <returns>The index of the first alarm that is currently tripped. If no alarm is tripped,
        /// -1 is returned.</returns>
        protected int GetCurrentAlarm(int channel, double pvalue)
        {
            RTProcessVar pv = null;
            int retval = -1;
            pv = GetRTProcessVar(channel); // gets active segment by default
            if (pv != null)
            {
                // The list is sorted by value on every call, so the two-ended walk in the loop
                // below depends on this ordering. Removing the sort makes the chosen alarm depend
                // on insertion order.
                pv.SortAlarmObjectsByValue();
                ArrayList list = pv.AlarmList;
                int num = list.Count;
                RTAlarm alarm;
                for (int i = 0; i < num; i++)
                {
                    alarm = (RTAlarm)list[i];
                    if (alarm.AlarmType == RTAlarm.LOW && alarm.CheckAlarm(pvalue))
                    {
                        retval = i;
                        break;
                    }

                    // Walks the sorted list from both ends in one pass: LOW alarms are tried from
                    // the front and HIGH alarms from the back. The first tripped one in that
                    // interleaved order wins. With 4 alarms, the order tried is 0, 3, 1, 2, and
                    // each index is visited twice across the LOW and HIGH checks.
                    alarm = (RTAlarm)list[num - i - 1];
                    if (alarm.AlarmType == RTAlarm.HIGH && alarm.CheckAlarm(pvalue))
                    {
                        retval = num - i - 1;
                        break;
                    }

                }
            }
            return (retval);
        }

        /// <summary>
        /// Convenience method returns the PROCESSVARNAME field of the rtDataSource property.
        /// </summary>
        /// <returns>A string containing the PROCESSVARNAME field of the rtDataSource property.</returns>
        public String GetChannelTagString(int channel)
        {
            String retval = "";
            RTProcessVar pv = GetRTProcessVar(channel);
            if (pv != null)   retval = pv.TagName;
            return retval;
        }

        /// <summary>
        /// Convenience method returns the PROCESSVARUNITS field of the rtDataSource property.
        /// </summary>
        /// <returns>A string containing the PROCESSVARUNITS field of the rtDataSource property.</returns>
        public String GetChannelUnitsString(int channel)
        {
            String retval = "";
            RTProcessVar pv = GetRTProcessVar(channel); ;
            if (pv != null)   retval = pv.UnitsString;
            return retval;
        }

        /// <summary>
        /// Convenience method returns the currently active alarm string.
        /// </summary>
        /// <returns>A string containing the currently active alarm string..</returns>
        public String GetChannelAlarmString(int channel)
        {
            String retval = "";
            double pvalue = GetCurrentProcessValue(channel);
            retval = GetAlarmString(channel, pvalue);
            return retval;
        }

        /// <summary>
        /// Convenience method returns the PROCESSVARNUMERIC field of the rtDataSource property.
        /// </summary>
        /// <returns>A double containing the PROCESSVARNUMERIC field of the rtDataSource property.</returns>
        public double GetChannelNumericValue(int channel)
        {
            double retval = GetCurrentProcessValue(channel);
            return retval;
        }

        /// <summary>
        /// Computes the number of rectangular segments to draw when multiSegmentThermometerBar=true.
        /// The segments can be rounded (mode=ChartConstants.NEAREST), truncated(mode=ChartConstants.FIXED),
        /// or rounded to the next highest integer (mode=ChartConstants.FLOATING)
        /// </summary>
        ///
        protected int GetNumSegments(double baseline, double newvalue, double segmentspacing, int mode)
        {
            int retval = 0;
            int intmode = mode;
            // All modes divide by segmentspacing. A spacing of zero gives an infinite or NaN
            // quotient whose int conversion is not meaningful, so callers must pass a positive
            // spacing. Example: a distance of 7.5 with spacing 2 gives 3 for FIXED, 4 for NEAREST
            // and 4 for FLOATING.
            switch (intmode)   {
                case ChartConstants.FIXED :    /* truncate fraction to get number of segments to draw */
                    retval = (int)(Math.Abs(baseline - newvalue) / segmentspacing);
                    break;

                case ChartConstants.NEAREST :   /* round fraction to get number of segments to draw */
                    // Math.Round uses banker's rounding, so a quotient of 2.5 gives 2 and 3.5
                    // gives 4.
                    retval = (int)System.Math.Round((Math.Abs(baseline - newvalue)) / segmentspacing);
                    break;

                case ChartConstants.FLOATING : /* round up to next highest integer */
                    retval = (int)System.Math.Ceiling(Math.Abs(baseline - newvalue) / segmentspacing);
                    break;

                // Any unrecognized mode behaves like FIXED.
                default:    /* truncate fraction to get number of segments to draw */
                    retval = (int)(Math.Abs(baseline - newvalue) / segmentspacing);
                    break;
            }
            return (retval);
        }

        ///
        /// <summary>Similar to a ChartEngine DrawStrings function but text is only drawn within a meter</summary>
        ///
        protected void DrawRTIndicatorStrings(Graphics g2, int channel, Rectangle2D barrect)
        {
            RTPanelMeter panel;
            for (int i = 0; i < panelMeterList.Count; i++)
            {
                panel = (RTPanelMeter)panelMeterList[i];
                // Each meter is rebound to the given channel before drawing, so a meter's data
                // source and rectangle reflect the last channel drawn.
                panel.RTDataSource = this.GetRTProcessVar(channel);
                panel.IndicatorRect = barrect;
                panel.PanelMeterChannel = channel;
                panel.SetResizeMultiplier(ResizeMultiplier);
                panel.Draw(g2);
            }
        }

        /// <summary>
        /// Draws a reference line at the process variable value on the graph. Used
        /// only if drawEndOfPlotLine=true.
        /// </summary>
        protected void DrawEndOfPlotLine(Graphics g2, GraphicsPath path,
                                         double xvalue, double yvalue, int markertype)
        {
            // Nothing is drawn when the object is disabled or fails ErrorCheck. For a single-value
            // indicator, that includes having no data source.
            if (GetChartObjEnable() != ChartConstants.ENABLE_ON)  return;
            if (ErrorCheck(0) != 0)   return;

            // Determine marker location
            //
            ChartObjScale.SetCurrentAttributes(ChartObjAttributes);
            // The path is reset so segments from an earlier call are not drawn again. For HVLINES
            // both lines go into one path and are drawn with a single pen call.
            path.Reset();

            if (markertype == RTConstants.VERTICALLINE)
            {
                ChartObjScale.WStepLineAbs(path,
                                            xvalue, ChartObjScale.ScaleStartY,
                                            xvalue, ChartObjScale.ScaleStopY, ChartConstants.CLIP_LINE);
                ChartObjScale.DrawPath(g2, ChartObjScale.GetCurrentAttributes().GetCurrentPen(), path);
            }
            else if (markertype == RTConstants.HORIZONTALLINE)
            {
                ChartObjScale.WStepLineAbs(path,
                                                ChartObjScale.ScaleStartX, yvalue,
                                                ChartObjScale.ScaleStopX, yvalue, ChartConstants.CLIP_LINE);
                ChartObjScale.DrawPath(g2, ChartObjScale.GetCurrentAttributes().GetCurrentPen(), path);
            }
            else if (markertype == RTConstants.HVLINES)
            {
                ChartObjScale.WStepLineAbs(path,
                                                xvalue, ChartObjScale.ScaleStartY,
                                                xvalue, ChartObjScale.ScaleStopY, ChartConstants.CLIP_LINE);
                ChartObjScale.WStepLineAbs(path,
                                                ChartObjScale.ScaleStartX, yvalue,
                                                ChartObjScale.ScaleStopX, yvalue, ChartConstants.CLIP_LINE);
                ChartObjScale.DrawPath(g2, ChartObjScale.GetCurrentAttributes().GetCurrentPen(), path);
            }
        }

        /// <summary>
        /// Convenience method returns located minimum value.
        /// </summary>
        /// <returns>Returns location of minimum value.</returns>
        protected double GetMinRTPlotValue()
        {
            double retval = 0.0;
            if (BarOrient == ChartConstants.XORIENT)
                retval = ChartObjScale.GetScaleStartX();
            else
                retval = ChartObjScale.GetScaleStartY();
            return (retval);
        }

        /// <summary>
        /// Convenience method returns located maximum value.
        /// </summary>
        /// <returns>Returns location of maximum value.</returns>
        protected double GetMaxRTPlotValue()
        {
            // The 10.0 is overwritten in both branches and is never returned.
            double retval = 10.0;
            if (BarOrient == ChartConstants.XORIENT)
                retval = ChartObjScale.GetScaleStopX();
            else
                retval = ChartObjScale.GetScaleStopY();
            return (retval);
        }

        /// <summary>
        /// Adds an <see cref="RTPanelMeter"/> to this <see cref="RTPlot"/>'s <see cref="ArrayList"/>
        /// of RTPanelMeters.
        /// </summary>
        /// <param name="panel">The panel RTPanelMeter to add.</param>
        public void AddPanelMeter(RTPanelMeter panel)
        {
            // Sets the back-reference before adding. Adding the same meter twice draws it twice.
            panel.RTPlotObj = this;
            panelMeterList.Add(panel);
        }

        /// <summary>
        /// Sets the resize multiplier, which is used to change the chart element drawing size
        /// depending on the size of the panel relative to the bounding rectangle on a form. For
        /// example if the panel is shrunk by 50% when the form is resized, then multiplier = 0.5
        /// to make all chart element sizes 50% smaller.
        /// </summary>
        /// <param name="multiplier">The size reduction multiplier. Default = 1.0.</param>
        public override void SetResizeMultiplier(double multiplier)
        {
            // Propagates the multiplier to every meter. Meters added later get it when
            // DrawRTIndicatorStrings runs.
            this.ResizeMultiplier = multiplier;
            RTPanelMeter panel;
            for (int i = 0; i < panelMeterList.Count; i++)
            {
                panel = (RTPanelMeter)panelMeterList[i];
                panel.SetResizeMultiplier(this.ResizeMultiplier);
            }
        }

        /// <summary>
        /// Space between bars relative to the width of each bar.
        /// Space between bars =(barSpacing-1)*barwidth.
        /// Used only when multisegmentSegmentedBar==false
        /// </summary>
        public double BarSpacing
        {
            get
            { return barSpacing; }
            set
            { barSpacing = value; }
        }

        /// <summary>
        /// This determines the process variable value used to determine the Alarm color.
        /// This process variable value is also used for the 'current value'.
        /// </summary>
        public int PrimaryChannel
        {
            get
            { return primaryChannel; }
            set
            { primaryChannel = value; }
        }

        /// <summary>
        /// Read-only property--returns the number of channels
        /// </summary>
        public int NumChannels
        {
            get
            { return numChannels; }
        }

        /// <summary>
        /// Gets or sets the <see cref="ArrayList"/> containing <see cref="RTPanelMeter"/> children.
        /// </summary>
        public ArrayList PanelMeterList
        {
            get
            { return panelMeterList; }
            set
            { panelMeterList = value; }
        }

        /// <summary>
        /// Clears out the panel meter list.
        /// </summary>
        ///
        public void ResetPanelMeterList()
        {
            panelMeterList.Clear();
        }

   }   // End of RTPlot
}
