using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Resources;

namespace com.ixnerel.rtgraphnet
    {
    /// <summary>
    ///  Class Tag Name Data Structure
    /// </summary>
    public class RTProcessVar : com.ixnerel.chart2dnet.ChartObj
        {
        /// <summary>Alarm types, as RTAlarm.SETPOINT, LOW and HIGH.</summary>
        public const int SETPOINT_ALARM = RTAlarm.SETPOINT, LOW_ALARM = RTAlarm.LOW, HIGH_ALARM = RTAlarm.HIGH;

        /// <summary>
        /// Event that is fired when an alarm state is true.
        /// </summary>
        public event RTAlarmEventDelegate AlarmStateEventHandler;
        /// <summary>
        /// Event  that is fired when an alarm state transition occurs.
        /// </summary>
        public event RTAlarmEventDelegate AlarmTransitionEventHandler;
        /// <summary>
        /// Event that is fired when the the dataset is automatically truncated.
        /// </summary>
        public event RTDatasetTruncateDelegate RTDatasetTruncateEventHandler;
        /// <summary>
        /// Event that is fired when the process variable is updated.
        /// </summary>
        public event RTProcessVarUpdateDelegate RTProcessVarUpdateEventHandler;
        ///  <summary>Firing the RTProcessVar alarm state event.</summary>
        protected virtual void OnAlarmStateEvent(RTAlarm alarm,
         int alarmindex)
            {
            // The argument object is built on every call, even when the event is disabled or has
            // no subscribers.
            RTAlarmEventArgs e = new RTAlarmEventArgs(this,
             alarm, alarmindex);

            // The event fires only when the user flag is on and at least one handler is attached.
            if ((alarmStateEventEnable == true) &&  // event is turned on by user
             AlarmStateEventHandler != null) 
			        AlarmStateEventHandler(this, e);
            }

        ///  <summary>Firing the Process Variable value in alarm transition event.</summary>
        protected virtual void OnAlarmTransitionEvent(RTAlarm alarm,
         int alarmindex)
            {
            RTAlarmEventArgs e = new RTAlarmEventArgs(this,
             alarm, alarmindex);

            // Like the state event, this fires only when both the transition flag is on and a
            // handler is attached.
            if ((alarmTransitionEventEnable == true) &&  // event is turned on by user
             AlarmTransitionEventHandler != null) 
			        AlarmTransitionEventHandler(this, e);
            }

        // Process Variable Basic Info

        /// <summary>
        /// Good-Value flag of the most recent value set to the RTProcessVar.
        /// </summary>
        internal bool goodValue = true;

        /// <summary>
        /// Unique Identifier, e.g KKS ID.
        /// </summary>
        internal System.String uniqueIdentifier = "";

        /// <summary>
        /// Tag name of the process variable.
        /// </summary>
        internal System.String tagName = "Tag01";

        /// <summary>
        /// Short description of the process variable, General Name.
        /// </summary>
        internal System.String shortDescription = "";

        /// <summary>
        /// Detailed description of the process variable.
        /// </summary>
        internal System.String detailedDescription = "";

        /// <summary>
        /// String describing the data value's units.
        /// </summary>
        internal System.String unitsString = "";

        /// <summary>
        /// Minimum value that the most recent value can be
        /// The update value is limited to this value.
        /// </summary>
        internal double minimumValue = Double.MinValue;

        /// <summary>
        /// Maximum value that the most recent value can be
        /// The update value is limited to this value.
        /// </summary>
        internal double maximumValue = Double.MaxValue;
        /// <summary>
        ///  This default value is only needed if a graphics object needs to bound the process variable.
        /// The value gets used by some chart objects when their Auto-Scale modes are false. 
        ///  It is the minimum value to use for calculating the automatic axis limits.
        /// <param name="defaultMinimumDisplayValue">double</param>
        ///</summary>
        internal double defaultMinimumDisplayValue = 0.0;

        /// <summary> 
		///  This value is only needed if a graphics object needs to bound the process variable.
        /// The value gets used by some chart objects when their Auto-Scale modes are false. 
        ///  It is the maximum value to use for calculating the automatic axis limits.
        /// <param name="defaultMaximumDisplayValue">double</param>
        ///  <seealso cref="RTProcessVar.DefaultMaximumDisplayValue"/> 
        ///</summary>
        internal double defaultMaximumDisplayValue = 100.0;

        /// <summary>
        /// Accuracy of the process variable value.
        ///</summary>
        internal double accuracy;

        /// <summary>
        /// Enables/Disables the checking of the most recent value against the alarms.
        /// </summary>
        internal bool alarmCheckEnable = true;

        /// <summary>
        /// Enables/Disables the firing of alarm State events.
        /// </summary>
        internal bool alarmStateEventEnable = true;

        /// <summary>
        /// Enables/Disables the firing of alarm Transition events.
        /// </summary>
        internal bool alarmTransitionEventEnable = true;

        /// <summary>
        /// ChartAttribute describing the default line color, line width, line dash, and fill color. When
        /// an RTChannel is updated and it is not assigned a custom attribute it will use this include attribute.
        /// Use this attribute as a default attribute when adding RTProcessVar  to an RTChannel.
        /// Otherwise the RTChannel will automatically add it own default attribute to the RTProcessVar.
        /// </summary>
        internal com.ixnerel.chart2dnet.ChartAttribute defaultAttribute = new com.ixnerel.chart2dnet.ChartAttribute(Color.Green, 1.0, DashStyle.Solid, Color.Green);

        /// <summary>
        /// ArrayList containing all of the  RTAlarm attached to the RTProcessVar.
        /// </summary>
        private System.Collections.ArrayList alarmList = new System.Collections.ArrayList(4);

        /// <summary>
        /// Flag indicating whether the alarm objects are sorted.
        /// </summary>
        public bool AlarmSortedFlag
            {
            get
                {
                return alarmsSorted;
                }
            }

        /// <summary>
        /// Flag signifying the alarm objects are in a sorted arrangement.
        /// </summary>
        internal bool alarmsSorted = false;




        // Process Variable Dataset			

        /// <summary>
        /// RTProcessVar internal dataset attribute object.
        /// </summary>
        internal com.ixnerel.chart2dnet.TimeSimpleDataset processVarDataset = null;
        /// <summary>
        /// Flag indicating whether the dataset has changed and the updates
        /// the RTProcessVar.
        /// </summary>
        internal bool datasetEnableUpdate = true;

        /// <summary>
        /// The value of the most recent process value.
        /// </summary>
        internal double currentValue;

        /// <summary>
        /// The time stamp of the most recent process value.
        /// </summary>
        internal double timeStamp;

        /// <summary>
        /// If true, the dataset will automatically truncate itself when it reaches
        /// it maximum size according to the automatruncatemaxcount and automatruncatemincount values.
        /// </summary>
        bool autoTruncateDataset = false;

        /// <summary>
        /// Number of points at which the dataset is truncated.
        /// </summary>
        int autoTruncateMaxCount = 1000;

        /// <summary>
        /// Size of the dataset after truncation.
        /// </summary>
        int autoTruncateMinCount = 500;

        /// <summary>
        /// The value of the previous process value.
        /// </summary>
        internal double prevCurrentValue;

        /// <summary>
        /// The time stamp of the previous process value.
        /// </summary>
        internal double prevTimeStamp;

        /// <summary>
        /// Autoscaling flag.
        /// </summary>
        bool autoScaleFlag = true;

        /// <summary>
        ///  YMode flag.
        /// </summary>
        bool yMode = false;

        /// <summary>
        /// Constructor used by PTrend and PDataset to pre-initialize process variable data
        /// structures with information needed for display devices.
        /// and have enough information about process variables to draw themselves without
        /// having to display them obtaining references from the RTChannel.
        /// </summary>
        public RTProcessVar()
            {
            InitDefaults();
            }

        /// <summary>
        /// Constructor for a RTProcessVar that will be stored in an RTChannel. Generally used by applications
        /// that can determine all of the parameters for a process variable upfront.
        /// </summary>
        /// <param name="tagname"> RTChannel data source) - Tag id ($100).</param>
        /// <param name="defaultattribute"> ChartAttribute - defaultAttribute.</param>
        public RTProcessVar(string tagname,
         com.ixnerel.chart2dnet.ChartAttribute defaultattribute)
            {
            InitDefaults();
            tagName = tagname;
            // A clone of the attribute is stored, so later changes to the caller's attribute don't
            // affect this variable.
            defaultAttribute = (com.ixnerel.chart2dnet.ChartAttribute)
             defaultattribute.Clone();
            }

        /// <summary>
        /// Constructor for a RTProcessVar that will be stored in an RTChannel. Generally used by applications
        /// that can determine all of the parameters for a process variable upfront.
        /// </summary>
        /// <param name="dataset"> object TimeSimpleDataset will be copied to the RTProcessVar dataset and it will be attached to it.</param>
        /// <param name="defaultattribute"> ChartAttribute - defaultAttribute.</param>
        public RTProcessVar(com.ixnerel.chart2dnet.TimeSimpleDataset dataset,
         com.ixnerel.chart2dnet.ChartAttribute defaultattribute)
            {
            InitDefaults();
            // setup dataset
            processVarDataset = dataset;
            tagName = (String)processVarDataset.DataName;
            defaultAttribute=
             (com.ixnerel.chart2dnet.ChartAttribute) 
             defaultattribute.Clone();
            }

        /// <summary>
        /// Clone the RTProcessVar.
        /// </summary>
        public override Object Clone()
            {
            RTProcessVar retval = new RTProcessVar();
            retval.Copy(this);
            return retval;
            }

/// <summary>
/// Sets all defaults -
/// </summary>
        private void InitDefaults()
            {
            // Every constructor sets this type, which marks the object as a process variable.
            ChartObjType = RTGraphTYPE.PROCESSVAR;
            }

        /// <summary>
        /// Copy the RTProcessVar.
        /// </summary>
        public void Copy(RTProcessVar source)
            {
            if (source == null) 
                return;
            base.Copy(source);
            currentValue = source.currentValue;
            timeStamp = source.timeStamp;
            prevCurrentValue = source.prevCurrentValue;
            prevTimeStamp = source.prevTimeStamp;

		    // A clone is made only when the source has a dataset. Otherwise this object keeps
		    // whatever dataset it already had.
		    if (source.processVarDataset != null)
			    processVarDataset = (com.ixnerel.chart2dnet.TimeSimpleDataset)source.ProcessVarDataset.Clone();

		    datasetEnableUpdate = source.datasetEnableUpdate;

            goodValue = source.goodValue;
            uniqueIdentifier = source.uniqueIdentifier;
            tagName = source.tagName;
            shortDescription = source.shortDescription;
            detailedDescription = source.detailedDescription;
            unitsString = source.unitsString;
            minimumValue = source.minimumValue;
            maximumValue = source.maximumValue;
            defaultMinimumDisplayValue= source.defaultMinimumDisplayValue;
            defaultMaximumDisplayValue= source.defaultMaximumDisplayValue;

            accuracy = source.accuracy;
            defaultAttribute= (com.ixnerel.chart2dnet.ChartAttribute) source.defaultAttribute.Clone();

            alarmCheckEnable = source.alarmCheckEnable;
            alarmStateEventEnable = source.alarmStateEventEnable;
            alarmTransitionEventEnable = source.alarmTransitionEventEnable;
            yMode = source.yMode;

            // copy alarm list
            if(alarmList != null) 
                {
                // Each alarm is copied into a new RTAlarm, so the copy shares no alarm objects
                // with the source. alarmsSorted is not copied, so the first alarm check sorts
                // again.
                alarmList = new System.Collections.ArrayList(4);
                for (int i = 0; i < (int)source.alarmList.Count; i++) 
                    {
                    RTAlarm s = (RTAlarm) source.alarmList[i];
                    RTAlarm d = new RTAlarm();
                    d.Copy(s);
                    alarmList.Add(d);
                    }
                }
            }

        ///   Check for errors in RTProcessVar.
        public override int ErrorCheck(int nerror)
            {
            int retcode = nerror;
            return retcode;
            }


        ///<summary>
        /// Returns a ChartCalendar object set to the timestamp.
        /// </summary>
        public com.ixnerel.chart2dnet.ChartCalendar GetCalendarTimeStamp()
            {
            com.ixnerel.chart2dnet.ChartCalendar outCalendar =
             new  com.ixnerel.chart2dnet.ChartCalendar();
            // The millisecond timestamp is cast to long, so any fractional milliseconds are
            // dropped.
            com.ixnerel.chart2dnet.ChartCalendar.SetCalendarMsecs(outCalendar, (long) (timeStamp));
            return outCalendar;
            }

        /// <summary>
        /// Update RTProcessVar Dataset when new data arrives.
        /// </summary>
        private void UpdateDataset(double timestamp, double pv, 
         bool goodvalue)
            {
            if ((datasetEnableUpdate == true) && 
             (processVarDataset != null))
                {
                // In Y mode the two axes are swapped: the time goes in Y and the value in X.
                // GetPVValue and GetTimeValue read them back using the same rule.
                if(yMode == false)
                    processVarDataset.AddDataPoint(timestamp, pv); 
                else
                    processVarDataset.AddDataPoint(pv, timestamp); 

                // The flag is written at the last index, which assumes AddDataPoint appended the
                // point at the end. It marks that one point as good or bad.
                processVarDataset.ValidData[processVarDataset.NumberDatapoints - 1] = goodvalue;

                if(autoTruncateDataset == true)  // automatically truncate the dataset when it gets to large
                    {
                    // Truncation starts once the count reaches the maximum, not after it passes
                    // it. With the defaults of 1000 and 500, the 1000th point cuts the dataset to
                    // the newest 500 points. The event then carries the truncated dataset and a
                    // backup holding the 500 oldest points.
                    if(processVarDataset.NumberDatapoints >= autoTruncateMaxCount)
                        {
                        com.ixnerel.chart2dnet.TimeSimpleDataset tdata = TruncateProcessVarDataset(autoTruncateMinCount);

                        RTDatasetTruncateArgs e = new RTDatasetTruncateArgs(this,
                            processVarDataset, tdata);

                        // The event fires only after truncation, so handlers already see the
                        // shortened dataset.
                        if (RTDatasetTruncateEventHandler != null) 
                            RTDatasetTruncateEventHandler(this, e);
                        }
                    }
                }
            }

        /// <summary>
        /// Update RTProcessVar Dataset  - set only
        /// used when dolinearinterpolation is used to add coordinates into the dataset
        /// arrays directly.
        /// </summary>
        private void UpdateDataset(int index, double timestamp, double pv, 
         bool goodvalue)
            {
            if ((datasetEnableUpdate == true) && 
             (processVarDataset != null))
                {
                // This overwrites an existing slot instead of appending, so the point count
                // doesn't change.
                if(yMode == false)
                    processVarDataset.SetDataPoint(index, timestamp, pv); 
                else
                    processVarDataset.SetDataPoint(index, pv, timestamp); 

                processVarDataset.ValidData[index] = goodvalue;

                }
            }

        ///<summary>
        /// Gets the PV portion of the data set point depending on whether it is set to YMode.
        /// </summary>
        internal double GetPVValue(com.ixnerel.chart2dnet.Point2D p)
            {
            double retvalue = 0.0;
            if(yMode == false)
                retvalue = p.Y;
            else
                retvalue = p.X;
            return retvalue;
            }

        ///<summary>
        /// Gets the time portion of the data set point depending on whether it is set to YMode.
        /// </summary>
        internal double GetTimeValue(com.ixnerel.chart2dnet.Point2D p)
            {
            double retvalue = 0.0;
            if(yMode == false)
                retvalue = p.X;
            else
                retvalue = p.Y;
            return retvalue;
            }

        /// <summary>
        /// Update RTProcessVar with new process variable and time stamp.
        /// </summary>
        public virtual void SetCurrentValue(double timestamp, double pv)
            {
            bool abool =  com.ixnerel.chart2dnet.ChartSupport.BGoodValue(timestamp);
            bool bbool =  com.ixnerel.chart2dnet.ChartSupport.BGoodValue(pv);

            // A reading is good only when both the timestamp and the value pass BGoodValue. A bad
            // part is replaced with the stored previous value, and the reading is still recorded,
            // flagged as not good.
            goodValue = true;
            if(!abool)
                {
                // This substitution reads prevTimeStamp before the shift below. It therefore uses
                // the timestamp from two updates back, not the one just replaced.
                timestamp = prevTimeStamp;
                goodValue = false;
                }

            if(!bbool)
                {
                goodValue = false;
                pv = prevCurrentValue;
                }
           
            // The current pair moves into the previous pair before the new reading overwrites it.
            // Reordering these lines would lose the previous reading.
            prevCurrentValue = currentValue;
            prevTimeStamp = timeStamp;


            // The reading is clamped, minimum first and maximum second. With min 0 and max 100, a
            // reading of 130 becomes 100 and a reading of -5 becomes 0. If min is set above max,
            // the result is always max.
            currentValue =  Math.Max(pv, minimumValue);
            currentValue =  Math.Min(currentValue, maximumValue);

            timeStamp = timestamp;


            // The dataset, the alarm check and the update event all receive pv as passed in,
            // before the clamp. Only currentValue holds the clamped value.
            UpdateDataset(timestamp, pv, goodValue);

            if(alarmCheckEnable)
                CheckAlarms(pv);

            if(RTProcessVarUpdateEventHandler != null) 
                {
                RTProcessVarUpdateArgs e0 = new RTProcessVarUpdateArgs(this, 
                 processVarDataset, timestamp, pv);
                RTProcessVarUpdateEventHandler(this, e0);
                }
            }

        /// <summary>
        /// Update RTProcessVar with new process variable and the current system time.
        /// </summary>
        public virtual void SetCurrentValue(double pv)
            {
            com.ixnerel.chart2dnet.ChartCalendar calendar =
             new com.ixnerel.chart2dnet.ChartCalendar();
            // The current system time is converted to milliseconds so it matches the timestamps
            // stored in the dataset.
            double timestamp = com.ixnerel.chart2dnet.ChartCalendar.GetCalendarMsecs(calendar);
            SetCurrentValue(timestamp, pv);
            }

        /// <summary>
        /// Update RTProcessVar with new process variable and specified time.
        /// </summary>
        public virtual void SetCurrentValue(System.TimeSpan ts, double pv)
            {
            // The total milliseconds of the span are used directly as the timestamp.
            double timestamp = ts.TotalMilliseconds;
            SetCurrentValue(timestamp, pv);
            }

        /// <summary>
        /// Update RTProcessVar with new process variable and specified time.
        /// </summary>
        public virtual void SetCurrentValue(com.ixnerel.chart2dnet.ChartCalendar gv, double pv)
            {
            double timestamp =
             com.ixnerel.chart2dnet.ChartCalendar.GetCalendarMsecs(gv);
            SetCurrentValue(timestamp, pv);
            }
        /// <summary>
        /// Update RTProcessVar with new process variable and specified time.
        /// </summary>
        public virtual void SetCurrentValue(System.DateTime dt, double pv)
            {
            com.ixnerel.chart2dnet.ChartCalendar gv = new 
                com.ixnerel.chart2dnet.ChartCalendar(dt);
            double timestamp = com.ixnerel.chart2dnet.ChartCalendar.GetCalendarMsecs(gv);
            SetCurrentValue(timestamp, pv);
            }

        /// <summary>
        /// Compares alarms and resorts alarms to make sure the alarms array is sorted
        /// in ascending order.
        /// </summary>
        public void SortAlarmObjectsByValue()
        {
            // The sort is skipped while the flag is set. Adding or deleting an alarm clears the
            // flag, so the next check sorts again.
            if(alarmsSorted) return;

            int i;
            int length = alarmList.Count;
            AlarmSort[] aa = new AlarmSort[length];
            RTAlarm al;

            // With zero or one alarm the list is already in order. The flag stays false, and this
            // check repeats on every update.
            if(alarmList.Count < 2) return;

            for(i = 0; i < length; i++)
                {
                al = (RTAlarm)alarmList[i];
                if(al != null)
                    aa[i] = new AlarmSort(i, al.AlarmLimitValue);
                }

        // Array.Sort is not stable, so alarms with equal limits can end up in any order among
        // themselves.
        Array.Sort(aa);

        int q;
        // A snapshot is taken because alarmList is overwritten in place. Without it, later reads
        // would pick up alarms already moved.
        System.Collections.ArrayList xlist = (System.Collections.ArrayList)
             alarmList.Clone();
        for(i = 0; i < length; i++)
            {
            // IndexKey is the alarm's position before sorting. Entry i of the sorted keys names
            // which old slot goes to slot i.
            q = aa[i].IndexKey;
            al = (RTAlarm)xlist[q];
            if(al != null)
                alarmList[i] = al;
            }
        alarmsSorted = true;
        }
        /// <summary>
        /// Class that handles sorting the alarms by alarm limit.
        /// </summary>
        class AlarmSort : System.IComparable
            {
            // Constructor
            public AlarmSort(int indexkey, double alarmvalue) 
                { 
                IndexKey = indexkey; 
                AlarmValue = alarmvalue; 
                }

            /// <summary>
            /// Compares the alarm limit values.
            /// </summary>
            public int CompareTo(Object o)
            {
            int retval = 0;
            AlarmSort fn = (AlarmSort) o;
            // This gives ascending order by limit value. Equal limits compare as 0.
            if(fn.alarmValue < alarmValue)
                retval = 1;
            if(fn.alarmValue > alarmValue)
                retval = -1;


            return retval;
            }
            double alarmValue;
            int indexKey;
            public int IndexKey{ get{return indexKey;} set{indexKey = value;}}
            public double AlarmValue{ get{return alarmValue;} set{alarmValue = value;}}
        }

        /// <summary>
        /// Compares alarm state with previous alarm state to determine
        /// the type of state transistion that occurred.
        /// </summary>
        int CalcAlarmTransition(int alarmtype,
         bool alarmstate, bool prevalarmstate)
        {
        // The result is 0 when the alarm stays out of its limit, and for any type other than HIGH
        // or LOW.
        int transitionevent = 0;

        // In alarm, the code depends on the previous state. For a HIGH alarm, false followed by
        // true gives ENTERED_HIGH_LIMIT, and true followed by true gives
        // ENTERED_HIGH_LIMIT_REMAINED.
        if(alarmstate == true)
            {
            if(alarmtype == RTALARMTYPE.HIGH)
                {
                if(alarmstate != prevalarmstate)
                    transitionevent = RTALARMEVENT.ENTERED_HIGH_LIMIT;
                else 
                    transitionevent = RTALARMEVENT.ENTERED_HIGH_LIMIT_REMAINED;
                }
            else if (alarmtype == RTALARMTYPE.LOW)
                {
                if(alarmstate != prevalarmstate)
                    transitionevent = RTALARMEVENT.ENTERED_LOW_LIMIT;
                else 
                    transitionevent = RTALARMEVENT.ENTERED_LOW_LIMIT_REMAINED;
                }
            }
        else if(alarmtype == RTALARMTYPE.HIGH)
            {
            if(alarmstate != prevalarmstate)
                transitionevent = RTALARMEVENT.EXITED_HIGH_LIMIT;
            else 
                transitionevent = 0;
            }
        else if(alarmtype == RTALARMTYPE.LOW)
            {
            if(alarmstate != prevalarmstate)
                transitionevent = RTALARMEVENT.EXITED_LOW_LIMIT;
            else 
                transitionevent = 0;
            }
    
        return transitionevent;
        }


        /// <summary>
        /// Whether this alarm transition is used to fire alarm transition events.
        /// except then type 0 events.
        /// </summary>
        /// <param name="transitionevent"> integer</param>
        public virtual bool TransitionEventCondition(int transitionevent)
        {
        bool retval = false;

        // Only real changes of state count. The REMAINED codes and 0 return false, so an alarm
        // that stays tripped raises a state event on each update but no further transition events.
        switch(transitionevent)
            {
            case RTALARMEVENT.ENTERED_HIGH_LIMIT: 
            case RTALARMEVENT.ENTERED_LOW_LIMIT:
            case RTALARMEVENT.EXITED_HIGH_LIMIT: 
            case RTALARMEVENT.EXITED_LOW_LIMIT: 
                retval = true;
                break;
            default:
                break;
            }

        return retval;
        }



     /// <summary>
     /// Check the latest process variable value against all the alarms in the alarm list.
     /// if there is an alarm - fire an RTProcessVar alarm state event.
     /// </summary>
     /// <param name="pvalue"> Value of current process variable. </param> 
     /// <returns>
     /// -1 if none of the alarms are true, otherwise the index of the alarm in the alarm list.
     /// </returns>
        private int CheckAlarms(double pvalue)
            {
            int retval = -1;
            RTAlarm ap;
            bool alarmstate = false;
            int transitionevent = 0;

            // Alarms are put in ascending order of limit first. The loop then treats the front of
            // the list as the low-limit end and the back as the high-limit end.
            SortAlarmObjectsByValue();	

            int numalarms = alarmList.Count;
		    // Each pass checks one alarm from the front for a HIGH trip and one from the back for
		    // a LOW trip. The first trip found ends the loop. Going upward, the first tripped high
		    // alarm is the one with the lowest limit; going downward, the first tripped low alarm
		    // is the one with the highest limit.
		    for(int kk = 0; kk < numalarms; kk++)
			    {
                ap = (RTAlarm) alarmList[kk];
                alarmstate = ap.CheckAlarm(pvalue);

                transitionevent = CalcAlarmTransition(ap.AlarmType,
                 ap.AlarmState, ap.PrevAlarmState);

                // Transition events are raised before the state check, so a change is reported
                // even on the pass that ends the loop.
                if(TransitionEventCondition(transitionevent) ==  true)
                    OnAlarmTransitionEvent(ap, kk);

                // evaluate high alarms first
                if(ap.AlarmType == RTALARMTYPE.HIGH)
                    {
                    if(alarmstate == true)
                        {
                        retval = kk;  // flag that an alarm event was detected.
                        OnAlarmStateEvent(ap, retval);
                        // break out of loop - we already have a high alarm
                        break;
                        }
                    }
                // This index mirrors kk from the back. With 5 alarms, kk = 0 pairs index 0 with
                // index 4, and kk = 2 pairs the middle alarm with itself.
                ap = (RTAlarm) alarmList[numalarms -kk -1];
                alarmstate = ap.CheckAlarm(pvalue);

                transitionevent = CalcAlarmTransition(ap.AlarmType,
                 ap.AlarmState, ap.PrevAlarmState);
                if(TransitionEventCondition(transitionevent) ==  true)
                    OnAlarmTransitionEvent(ap, numalarms -kk -1);


                // evaluate low alarms next if not in a high alarm event
                if(ap.AlarmType == RTALARMTYPE.LOW)
                    {
                    if(alarmstate == true)
                        {
                        retval = numalarms -kk -1;  // flag that an alarm event was detected.
                        OnAlarmStateEvent(ap, retval);
                        break;
                        }
                    }
                }
            // The return value is an index in the sorted list, not the position the alarm had when
            // it was added. It is -1 when no alarm state event was raised.
            return retval;
            }

        /// <summary>
        /// Add an <a href="RTAlarm.htm">RTAlarm</a> to the RTProcessVar. Alarm object is added by
        /// reference not value. Alarms are evaluated when the hardware receives a new update.
        /// </summary>
        /// <param name="alarmobj">RTAlarm object.</param>
        public void AddAlarm(RTAlarm alarmobj)
        {
            if(alarmList == null)
                alarmList = new System.Collections.ArrayList(4);
            // The alarm keeps a back-reference to this variable. The same object can be added more
            // than once.
            alarmobj.ProcessVar = this;
            alarmList.Add(alarmobj);
            alarmsSorted = false;
        }

        /// <summary>
        /// Add a clone of an <a href="RTAlarm.htm">RTAlarm</a> to the RTProcessVar. Alarm objectd is cloned
        /// and a copy added by value. Alarms are evaluated when the hardware receives a new update.
        /// </summary>
        /// <param name="alarmobj">RTAlarm object.</param>
        ///<return name="retval">RTAlarm cloned copy of the object.</return>
        public RTAlarm AddCloneAlarm(RTAlarm alarmobj)
        {
            RTAlarm retval = null;
            if(alarmobj != null)
                {
                // The clone, not the argument, is linked and stored. Only the returned object
                // belongs to this variable.
                retval =  (RTAlarm)alarmobj.Clone();
                if(alarmList == null)
                    alarmList = new System.Collections.ArrayList(4);
                retval.ProcessVar = this;
                alarmList.Add(retval);
                alarmsSorted = false;
                }
            return retval;
        }

        /// <summary> 
		/// Delete an <a href="RTAlarm.htm">RTAlarm</a> object from the RTProcessVar.
        /// </summary>
        /// <param name="alarmobj">RTAlarm object.</param>
        public bool DeleteAlarm(RTAlarm alarmobj)
            {
            int num = alarmList.Count;
            RTAlarm ap = null;
            if(alarmobj != null)
                {
                for(int i = 0; i < num; i++)
                    {
                    ap = (RTAlarm)alarmList[i];
                    // Alarms are matched by reference, not by value. Only the first match is
                    // removed.
                    if(ap == alarmobj)
                        {
                        alarmList.RemoveAt(i);
                        alarmsSorted = false;
                        return true;
                        }
                    }
                }
            return false;
            }

        /// <summary>
        /// Get point in  RTProcessVar dataset in History.
        /// </summary>
        /// <param name="backcount">Point in the dataset to retrieve. 0 is the most recent point;1 is the
        /// previous point  when called with GetHistoryPoint(1).</param>
        /// <return>the Point in the dataset.</return>
        public com.ixnerel.chart2dnet.Point2D GetHistoryPoint(int backcount)
            {
            int currentindex = 0;
            com.ixnerel.chart2dnet.Point2D p = new com.ixnerel.chart2dnet.Point2D(0, 0);
            // With no dataset or no points the result is the point (0, 0).
            if(processVarDataset != null && processVarDataset.NumberDatapoints > 0)
                {
                // backcount is capped at the oldest point. Index = count - backcount - 1: with 10
                // points, 0 gives index 9 (the newest) and 3 gives index 6.
                backcount = Math.Min(processVarDataset.NumberDatapoints - 1, backcount);
                currentindex = processVarDataset.NumberDatapoints;
                p = processVarDataset.GetDataPoint(currentindex - backcount - 1);
                }
            return p;
            }

        /// <summary>
        /// Get History Value for RTProcessVar dataset in History.
        /// </summary>
        /// <param name="backcount">Point in the dataset to retrieve. 0 is the most recent point;1 is the
        /// previous point  when called with GetHistoryValue(1).</param>
        /// <return>the value of the dataset in that point, but either the PV or the Time.</return>
        public double GetHistoryValue(int backcount)
            {
            double retvalue = 0.0;
            // This uses the same cap as GetHistoryPoint.
            backcount = Math.Min(processVarDataset.NumberDatapoints, backcount);
            com.ixnerel.chart2dnet.Point2D p = GetHistoryPoint(backcount);
            retvalue = GetPVValue(p);

            return retvalue;
            }

        /// <summary>
        /// Get the average RTProcessVar dataset values itterating back the designated number of points.
        /// </summary>
        /// <param name="backcount">Number of points in the dataset to average. 0 is the most recent point;1 is the
        /// previous point  when called with GetAverageHistoryValue(1).</param>
        /// <return>the average value of the dataset in the number of points selected, 
        /// but either the PV or the Time depending on the mode.</return>
        public double GetAverageHistoryValue(int backcount)
            {
            double retvalue = 0.0;

            if(processVarDataset != null)
                backcount = Math.Min(processVarDataset.NumberDatapoints, backcount);;

            for(int i = 0; i < backcount; i++)
                {
                retvalue += GetHistoryValue(i);
                }

            retvalue /= backcount;

            return retvalue;
            }

        /// <summary>
        /// Get the minimum RTProcessVar dataset's time values itterating back the designated number of points.
        /// </summary>
        /// <param name="backcount">Number of points in the dataset to search. 0 is the most recent point;1 is the
        /// previous point  when called with GetMinTimeStampValue(1).</param>
        /// <return>the minimum value of the time value of the dataset in the number of points selected, 
        /// but either the PV or the Time depending on the mode.</return>
        public double GetMinTimeStampValue(int backcount)
            {
            double retvalue = 0.0;
            com.ixnerel.chart2dnet.Point2D p;
            // The result starts from the newest point, so a backcount of 0 returns the newest
            // timestamp.
            p = GetHistoryPoint(0);
            retvalue = GetTimeValue(p);

            if (processVarDataset != null)
                backcount = Math.Min(processVarDataset.NumberDatapoints, backcount);

            for(int i = 0; i < backcount; i++)
                {
                p = GetHistoryPoint(i);
                double retvalue2 = GetTimeValue(p);

                if(retvalue2 < retvalue)
                    retvalue = retvalue2;
                }
            return retvalue;
            }

        /// <summary>
        /// Get the maximum RTProcessVar dataset's time values itterating back the designated number of points.
        /// </summary>
        /// <param name="backcount">Number of points in the dataset to search. 0 is the most recent point;1 is the
        /// previous point  when called with GetMaxTimeStampValue(1).</param>
        /// <return>the maximum value of the time value of the dataset in the number of points selected, 
        /// but either the PV or the Time depending on the mode.</return>
        public double GetMaxTimeStampValue(int backcount)
            {
            double retvalue = 0.0;
            com.ixnerel.chart2dnet.Point2D p;
            // The result starts from the newest point, so a backcount of 0 returns the newest
            // timestamp.
            p = GetHistoryPoint(0);
            retvalue = GetTimeValue(p);

            if (processVarDataset != null)
                backcount = Math.Min(processVarDataset.NumberDatapoints, backcount);

            for(int i = 0; i < backcount; i++)
                {
                p = GetHistoryPoint(i);
                double retvalue2 = GetTimeValue(p);
                if(retvalue2 > retvalue)
                    retvalue = retvalue2;
                }
            return retvalue;
            }

        /// <summary>
        /// Get the maximum RTProcessVar dataset's pvvalues itterating back the designated number of points.
        /// </summary>
        /// <param name="backcount">Number of points in the dataset to search. 0 is the most recent point;1 is the
        /// previous point  when called with GetMaxHistoryValue(1).</param>
        /// <return>the maximum value of the PV value of the dataset in the number of points selected, 
        /// but either the PV or the Time depending on the mode.</return>
        public double GetMaxHistoryValue(int backcount)
            {
            double retvalue = 0.0;
            com.ixnerel.chart2dnet.Point2D p;
            // The result starts from the newest PV, so a backcount of 0 returns the newest value.
            p = GetHistoryPoint(0);
            retvalue = GetPVValue(p);

            if (processVarDataset != null)
                backcount = Math.Min(processVarDataset.NumberDatapoints, backcount);

            for(int i = 0; i < backcount; i++)
                {
                p = GetHistoryPoint(i);
                double retvalue2 = GetPVValue(p);
                if(retvalue2 > retvalue)
                    retvalue = retvalue2;
                }
            return retvalue;
            }

        /// <summary>
        /// Get the maximum RTProcessVar dataset's pvvalues itterating back in time where the time
        /// point is less than or equal to the mintimevalue.
        /// </summary>
        /// <param name="mintimevalue">Search time. This is the threshold of the search,
        /// the GetMaxHistoryValue computation terminates  when this timestamp is reached or exceeded. </param>
        /// <return>the maximum value of the PV value of the dataset between now and mintimevalue, 
        /// but either the PV or the Time depending on the mode.</return>
        public double GetMaxHistoryValue(double mintimevalue)
            {
            bool exitflag = false;
            com.ixnerel.chart2dnet.Point2D p;
            double retvalue = 0.0;
            int i = 0;
            // start loop
            p = GetHistoryPoint(i);
            retvalue = GetPVValue(p);
            i++;
            do{
                p = GetHistoryPoint(i);
                double retvalue2 = GetPVValue(p);
                if(retvalue2 > retvalue)
                    retvalue = retvalue2;

                i++;
                double t = GetTimeValue(p);
                // The walk goes back from the newest point. The point whose time first reaches
                // mintimevalue or less is still included before the loop stops. The walk also
                // stops at the start of the dataset.
                if(t <= mintimevalue || i >= processVarDataset.NumberDatapoints)
                    exitflag = true;
                else
                    continue;
                }
            while(!exitflag);  // end loop
   
            return retvalue;
            }

        /// <summary>
        /// Get the minimum RTProcessVar dataset's pvvalues itterating back the designated number of points.
        /// </summary>
        /// <param name="backcount">Number of points in the dataset to search. 0 is the most recent point;1 is the
        /// previous point  when called with GetMinHistoryValue(1).</param>
        /// <return>the minimum value of the PV value of the dataset in the number of points selected, 
        /// but either the PV or the Time depending on the mode.</return>
        public double GetMinHistoryValue(int backcount)
            {
            double retvalue = 0.0;
            com.ixnerel.chart2dnet.Point2D p;
            // The result starts from the newest PV, so a backcount of 0 returns the newest value.
            p = GetHistoryPoint(0);
            retvalue = GetPVValue(p);

            if (processVarDataset != null)
                backcount = Math.Min(processVarDataset.NumberDatapoints, backcount);

            for(int i = 0; i < backcount; i++)
                {
                p = GetHistoryPoint(i);
                double val = GetPVValue(p);

                if(val < retvalue)
                    retvalue = val;
                }
            return retvalue;
            }

        /// <summary>
        /// Get the minimum RTProcessVar dataset's pvvalues itterating back in time where the time
        /// point is less than or equal to the mintimevalue.
        /// </summary>
        /// <param name="mintimevalue">Search time. This is the threshold of the search,
        /// the GetMinHistoryValue computation terminates  when this timestamp is reached or exceeded. </param>
        /// <return>the minimum value of the PV value of the dataset between now and mintimevalue, 
        /// but either the PV or the Time depending on the mode.</return>
        public double GetMinHistoryValue(double mintimevalue)
            {
            bool exitflag = false;
            com.ixnerel.chart2dnet.Point2D p;
            double retvalue = 0.0;
            int i = 0;
            // start loop
            p = GetHistoryPoint(i);
            retvalue = GetPVValue(p);
            do {
                p = GetHistoryPoint(i);
                double val = GetPVValue(p);

                if(val < retvalue)
                    retvalue = val;
                i++;
                double t = GetTimeValue(p);
                // The walk goes back from the newest point. The point whose time first reaches
                // mintimevalue or less is included before stopping, and the walk also stops at the
                // start of the dataset.
                if(t <= mintimevalue || i >= processVarDataset.NumberDatapoints)
                    exitflag = true;
                else
                    continue;
                }
            while(!exitflag);  // end loop
        
            return retvalue;
            }


        /// <summary>
        /// Truncate collection points in the dataset to make newer points available. A backup dataset
        /// holding the removed points is returned.
        /// </summary>
        /// <param name="newsize">new size of the dataset after truncation.</param>
        ///<return> TimeSimpleDataset - new dataset created containing backup points.</return>
        public com.ixnerel.chart2dnet.TimeSimpleDataset TruncateProcessVarDataset(int newsize)
            {
            com.ixnerel.chart2dnet.TimeSimpleDataset backupdata  = null;
            int currentCount = 0;
            if(processVarDataset != null)
            {
                currentCount = processVarDataset.NumberDatapoints;

                // create backup of dataset
                backupdata = (com.ixnerel.chart2dnet.TimeSimpleDataset)processVarDataset.Clone();
                
                if(currentCount >= newsize)
                    {
                    com.ixnerel.chart2dnet.DoubleArray dx = processVarDataset.XData;
                    com.ixnerel.chart2dnet.DoubleArray dy = processVarDataset.YData;

                    // With 1000 points and a new size of 500, copying starts at 500. Entries
                    // 500..999 move to 0..499, and the backup is cut to its first 500 entries,
                    // which are the removed oldest points.
                    int startcopyitem = Math.Max(0, currentCount - newsize);
                    backupdata.Resize(startcopyitem);
                    int i = 0;

                    // Inside this branch the count is at least newsize, so exactly newsize entries
                    // are moved.
                    for(i = 0; i < Math.Min(currentCount, newsize); i++)
                        {
                        dx[i] = dx[i + startcopyitem];
                        dy[i] = dy[i + startcopyitem];
                        }

                    // The shift runs before the resize. Shrinking first would discard the newest
                    // points that are meant to be kept.
                    processVarDataset.Resize(newsize);
                    }
                else
                    backupdata.Resize(0);
            }
            return backupdata;
            } // TruncateProcessVarDataset

        /// <summary>
        /// Clear all the alarms.
        /// </summary>
        public void ResetAlarmList()
            {
            alarmList.Clear();
            }

        /// <summary>
        /// Get reference to alarm list.
        /// </summary>
        public System.Collections.ArrayList AlarmList
            {
            get
                {
                return alarmList;
                }
            }

        /// <summary>
        /// Get the most recent value.
        /// </summary>
        public double CurrentValue
            { 
            get 
                {
                return currentValue;
                }
            }

        /// <summary>
        ///  the most recent value as a Point.
        /// </summary>
        public com.ixnerel.chart2dnet.Point2D CurrentPointValue
            { 
            get 
                {
                // The value goes in X and the timestamp in Y, whatever the Y mode is set to.
                return new com.ixnerel.chart2dnet.Point2D(currentValue, timeStamp);
                }
            }

        /// <summary>
        /// Time-Stamp of the most recent value.
        /// </summary>
        public double TimeStamp
            { 
            get 
                {
                return timeStamp;
                }
            }

        /// <summary>
        /// Time-Stamp of the previous value.
        /// </summary>
        public double PrevTimeStamp
            { 
            get 
                {
                return prevTimeStamp;
                }
            }

        /// <summary>
        /// Previous value.
        /// </summary>
        public double PrevCurrentValue
            {
            get
                {
                return prevCurrentValue;
                }
            }

        /// <summary>
        /// Set and Get the tag name of the process variable.
        /// </summary>
         public string TagName
            { 
            get 
                {
                return tagName;
                }
            set 
                {
                tagName = value;
                } 
            }

        /// <summary>
        /// Set and Get the units string of the process variable.
        /// </summary>
        public string UnitsString
            { 
            get 
                {
                return unitsString;
                }
            set 
                {
                unitsString = value;
                } 
            }

        /// <summary>
        /// Set and Get the UniqueIdentifier of the process variable.
        /// </summary>
        public System.String UniqueIdentifier
            { 
            get 
                {
                return uniqueIdentifier;
                }
            set 
                {
                uniqueIdentifier = value;
                } 
            }

        /// <summary>
        /// Set and Get the short description of the process variable.
        /// </summary>
        public System.String ShortDescription
            { 
            get 
                {
                return shortDescription;
                }
            set 
                {
                shortDescription = value;
                } 
            }

        /// <summary>
        /// Set and Get the detailed description the process variable.
        /// </summary>
        public System.String DetailedDescription
            { 
            get 
                {
                return detailedDescription;
                }
            set 
                {
                detailedDescription = value;
                } 
            }

        ///<summary>
        /// Set and Get ProcessVarDataset attribute object.
        /// <param name="processVarDataset">TimeSimpleDataset.</param>
        /// </summary>
        public com.ixnerel.chart2dnet.TimeSimpleDataset ProcessVarDataset
		    {
		    get
			    {
			    return processVarDataset;
			    }
		    set
			    {
			    // The dataset is attached by reference. Later updates write into the caller's
			    // object.
			    processVarDataset = value;
			    }
		    }

        ///<summary>
        /// Allow switching dataset to and off to reduce memory bandwidth usage.
        /// <param name="value">boolean</param>
        /// </summary>
        public bool DatasetEnableUpdate
		    {
            get
                {
                return datasetEnableUpdate;
                }
		    set
			    {
                // Turning updates on with no dataset creates an empty one named after the current
                // tag. Turning them off leaves any existing dataset in place.
                if(processVarDataset == null)
                    {
                    if(value == true)
                        {
                        processVarDataset = new com.ixnerel.chart2dnet.TimeSimpleDataset(tagName, 0);
                        }
                    }
			    datasetEnableUpdate = value;
			}
		}

        /// <summary>
        /// Set and Get Minimum value that the most recent value can be
        /// The update value is limited to this value.
        /// <param name="minimumValue">double</param>
        ///</summary>
        public double MinimumValue
            { 
            get 
                {
                return minimumValue;
                }
            set 
                {
                minimumValue = value;
                }
            }

        /// <summary>
        /// Set and Get the Maximum value that the most recent value can be
        /// The update value is limited to this value.
        /// <param name="maximumValue">double</param>
        ///</summary>
        public double MaximumValue
            { 
            get 
                {
                return maximumValue;
                }
            set 
                {
                maximumValue = value;
                }
            }

        /// <summary>
        ///  This default value is only needed if a graphics object needs to bound the process variable.
        /// The value gets used by some chart objects when their Auto-Scale modes are false. 
        ///  It is the minimum value to use for calculating the automatic axis limits.
        /// <param name="defaultMinimumDisplayValue">double</param>
        ///</summary>
        public double DefaultMinimumDisplayValue
            { 
            get 
                {
                return defaultMinimumDisplayValue;
                }
            set 
                {
                defaultMinimumDisplayValue = value;
                }
            }
        /// <summary>
		///  This default value is only needed if a graphics object needs to bound the process variable.
        /// The value gets used by some chart objects when their Auto-Scale modes are false. 
        ///  It is the maximum value to use for calculating the automatic axis limits.
        /// <param name="defaultMaximumDisplayValue">double</param>
        /// </summary>
        public double DefaultMaximumDisplayValue
            { 
            get 
                {
                return defaultMaximumDisplayValue;
                }
            set 
                {
                defaultMaximumDisplayValue = value;
                }
            }

        /// <summary>
        /// Set and Get AlarmStateEventEnable flag that enables/Disables the firing of alarm State events.
        /// <param name="alarmStateEventEnable">boolean</param>
        /// </summary>
        public bool AlarmStateEventEnable
            { 
            get 
                {
                return alarmStateEventEnable;
                }
            set 
                {
                alarmStateEventEnable = value;
                }
            }

        /// <summary>
        /// Set and Get AlarmTransitionEventEnable flag that enables/Disables the firing of alarm transition events.
        /// <param name="alarmTransitionEventEnable">boolean</param>
        /// </summary>
        public bool AlarmTransitionEventEnable
            { 
            get 
                {
                return alarmTransitionEventEnable;
                }
            set 
                {
                alarmTransitionEventEnable = value;
                }
            }

        /// <summary>
        /// Set and Get AlarmCheckEnable flag that enables/Disables the checking of alarms.
        /// <param name="alarmCheckEnable">boolean</param>
        /// </summary>
        public bool AlarmCheckEnable
            { 
            get 
                {
                return alarmCheckEnable;
                }
            set 
                {
                alarmCheckEnable = value;
                }
            }

        /// <summary>
        /// Set and Get GoodValue flag of the most recent value set to the RTProcessVar.
        /// <param name="goodValue">boolean</param>
        /// </summary>
        public bool GoodValue
            { 
            get 
                {
                return goodValue;
                }
            set 
                {
                goodValue = value;
                }
            }

        /// <summary>
        /// Set and Get DefaultAttribute ChartAttribute Object
        /// <param name="defaultAttribute">ChartAttribute</param>
        /// </summary>
        public com.ixnerel.chart2dnet.ChartAttribute DefaultAttribute
        {
            set { this.defaultAttribute = value; }
            get { return this.defaultAttribute; }
        }

      ///<summary>
      /// Set and Get the autoTruncateDataset flag that when it is
      /// true, the dataset will automatically truncate itself when it reaches
      /// it maximum size according to the automatruncatemaxcount and automatruncatemincount values.
      /// If it is false, the dataset data is accumulated.
      /// <param name="autoTruncateDataset">boolean</param>
        /// </summary>
        public bool AutoTruncateDataset
            { 
            get 
                {
                return autoTruncateDataset;
                }
            set 
                {
                autoTruncateDataset = value;
                }
            }

       ///<summary>
        /// Set and Get AutoTruncateMaxCount which is the
        /// number of points at which the dataset is truncated.
      /// <param name="autoTruncateMaxCount">int</param>
        /// </summary>
        public int AutoTruncateMaxCount
            { 
            get 
                {
                return autoTruncateMaxCount;
                }
            set 
                {
                autoTruncateMaxCount = value;
                }
            }

       ///<summary>
        /// Set and Get AutoTruncateMinCount which is the
        /// size of the dataset after truncation.
      /// <param name="autoTruncateMinCount">int</param>
        /// </summary>
        public int AutoTruncateMinCount
            { 
            get 
                {
                return autoTruncateMinCount;
                }
            set 
                {
                autoTruncateMinCount = value;
                }
            }

       ///<summary>
        /// Set and Get autoscale flag
      /// <param name="autoScaleFlag">boolean</param>
        /// </summary>
        public bool AutoScaleFlag
            { 
            get 
                {
                return autoScaleFlag;
                }
            set 
                {
                autoScaleFlag = value;
                }
            }
        /// <summary>
        /// Set and Get whether to use the y value to do autoscaling, etc. instead of the xvalue.
        /// </summary>
        public bool YMode
            { 
            get 
                {
                return yMode;
                }
            set 
                {
                yMode = value;
                }
            }
    }

/// <summary>
/// Derived class used to calculate moduloing and division of a process variable to display
/// and derive values from it.
/// </summary>
public class RTComboProcessVar : RTProcessVar
    {
    System.Collections.ArrayList processVarsList = new System.Collections.ArrayList(4);
    double[] moduloList  = {12.0, 60.0, 60.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0};
    double[] divisorList = {3600.0, 60.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0, 1.0};


    /// <summary>
    /// Do not use- used internally.
    /// </summary>
    public override int ErrorCheck(int nerror)
        {
        int retcode = 0;
        retcode = base.ErrorCheck(nerror);
        return retcode;
        }

    public void Copy(RTComboProcessVar source)
        {
        if (source == null) 
            return;
        base.Copy(source);
        // ArrayList.Clone is shallow. The copy and the source share the same child process
        // variables.
        processVarsList = (System.Collections.ArrayList)source.processVarsList.Clone();
        // The factor tables are cloned so that setting an item on the copy leaves the source
        // unchanged.
        moduloList = (double[])source.moduloList.Clone();
        divisorList = (double[])source.divisorList.Clone();

        }
    /// <summary>
    /// Clone the RTComboProcessVar.
    /// </summary>
    public override Object Clone()
        {
        RTComboProcessVar retval = new RTComboProcessVar();
        retval.Copy(this);
        return retval;
        }

    private void InitDefaults()
        {
        // This hides the base InitDefaults. The base constructor sets PROCESSVAR first, and this
        // call then changes the type to COMBOPROCESSVAR.
        ChartObjType = RTGraphTYPE.COMBOPROCESSVAR;
        }

    /// <summary>
    /// Constructor used by PTrend and PDataset to pre-initialize process variable data
    /// structures with information needed for display devices.
    /// and have enough information about process variables to draw themselves without
    /// having to display them obtaining references from the RTChannel.
    /// </summary>
    public RTComboProcessVar()
        {
        InitDefaults();
        }

    /// <summary>
    /// Constructor for a RTComboProcessVar that will be stored in an RTChannel. Generally used by applications
    /// that can determine all of the parameters for this module upfront.
    /// </summary>
    /// <param name="tagname"> RTChannel data source) - Tag id ($100).</param>
    /// <param name="defaultattribute"> ChartAttribute - defaultAttribute.</param>
    public RTComboProcessVar(string tagname,
     com.ixnerel.chart2dnet.ChartAttribute defaultattribute): 
        base(tagname, defaultattribute)
        {
        InitDefaults();
        }

    /// <summary>
    /// Constructor for a RTComboProcessVar that will be stored in an RTChannel. Generally used by applications
    /// that can determine all of the parameters for this module upfront.
    /// </summary>
    /// <param name="dataset"> object TimeSimpleDataset will be copied to the RTProcessVar dataset and it will be attached to it.</param>
    /// <param name="defaultattribute"> ChartAttribute - defaultAttribute.</param>
    public RTComboProcessVar(com.ixnerel.chart2dnet.TimeSimpleDataset dataset,
     com.ixnerel.chart2dnet.ChartAttribute defaultattribute):
        base(dataset, defaultattribute)
        {
        InitDefaults();
        }

    /// <summary>
    /// Add RTProcessVar object to the processVarsList.
    /// </summary>
    public void AddProcessVar(RTProcessVar pv)
        {
        processVarsList.Add(pv);
        }

    /// <summary>
    /// Reset contents of the ProcessVarList.
    /// </summary>
    public void ResetProcessVarsList()
        {
        processVarsList.Clear();
        }

    /// <summary> 
    /// Get RTProcessVar item in the list of attached process variables.
    /// </summary>
    public RTProcessVar GetProcessVar(int index)
        {
        RTProcessVar pv= (RTProcessVar)processVarsList[index];
        return pv;
        }

    /// <summary>
    /// Set the new combined RTProcessVar with the most recent value and all of the ProcessVar Items.
    /// </summary>
    public override void SetCurrentValue(double timestamp, double pv)
        {
        {
        RTProcessVar childpv;
        double modifiedpvvalue = 0;
        // Child i takes its factors from slot i of both tables. The tables have ten slots, so only
        // the first ten attached children have factors of their own.
        for(int i = 0; i < processVarsList.Count; i++)
            {
            childpv = (RTProcessVar)processVarsList[i];
            // Each child gets the combined value divided by its divisor and then taken modulo its
            // factor, with no rounding. With the default tables and pv = 45296, child 0 gets
            // (45296 / 3600) % 12 = 0.582..., child 1 gets (45296 / 60) % 60 = 34.93..., and child
            // 2 gets 45296 % 60 = 56. Children from index 3 on use 1 and 1, so each of them
            // receives pv % 1, the fractional part.
            modifiedpvvalue = (pv / divisorList[i]) % moduloList[i];
            childpv.SetCurrentValue(timestamp, modifiedpvvalue);
            }
        }
        // The children are updated before this variable. By the time this variable's own update,
        // alarm and truncate events fire, every child already holds its derived value for the same
        // timestamp.
        base.SetCurrentValue(timestamp, pv);
        }

    /// <summary>
    /// Set the new combined RTProcessVar with the most recent value and the current time and all of the ProcessVar Items.
    /// </summary>
    public override void SetCurrentValue( double pv)
        {
        com.ixnerel.chart2dnet.ChartCalendar calendar = 
            new com.ixnerel.chart2dnet.ChartCalendar();
        double timestamp =  
            com.ixnerel.chart2dnet.ChartCalendar.GetCalendarMsecs(calendar);
        SetCurrentValue(timestamp, pv);
        }

    /// <summary>
    /// Set the new combined RTProcessVar with the most recent value and time and all of the ProcessVar Items.
    /// </summary>
    public override void SetCurrentValue(com.ixnerel.chart2dnet.ChartCalendar timestamp, double pv)
        {
        double val = com.ixnerel.chart2dnet.ChartCalendar.GetCalendarMsecs(timestamp);
        SetCurrentValue(val, pv);
        }

    ///<summary>
    /// Set the modulo divider for a process var item.
    /// </summary>
    public void SetModuloItem(int index, double modulofactor)
        {
        // An index at or past the end of the table is ignored without an error.
        if(index < moduloList.Length)
            {
            // A modulo factor is never below 1, so the modulo can't be taken by zero or by a
            // fraction. A requested factor of 0 or 0.5 is stored as 1.
            moduloList[index] = Math.Max(1.0, modulofactor);
            }
        }

    ///<summary>
    /// Set the divisor for a process var item.
    /// </summary>
    public void SetDivisorItem(int index, double divisor)
        {
        if(index < divisorList.Length)
            {
            // A divisor is never below 1, so the division can't be by zero. A requested divisor of
            // 0.25 is stored as 1.
            divisorList[index] = Math.Max(1.0, divisor);
            }
        }


    /// <summary>
    /// Get the RTProcessVar item at the index in the list of attached process variables.
    /// </summary>
    public RTProcessVar this[int index] 
        {
        get
            {
            RTProcessVar retval = (RTProcessVar)processVarsList[index];
            return retval;
            }
        }
    } 
}
