using System.Drawing.Drawing2D;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
    /// <summary>
    /// Summary description for RTSingleValueIndicator.
    /// </summary>
    ///
    public abstract class RTSingleValueIndicator : RTPlot
    {
        /// <seealso cref="RTDataSource"/>
        internal RTProcessVar rtDataSource;

        /// <summary>
        /// Determines whether the <see cref="RTBarGraphIndicator"/> symbols should use the alarm color.
        /// Used only when barattributes.Enable==ChartConstants.ON.
        /// </summary>
        /// <seealso cref="ChartConstants.RTALARM"/>
        /// <seealso cref="ChartConstants.RTPROCESSVALUE"/>
        /// <seealso cref="RTProcessVar.GetCurrentProcessValue()"/>
        ///
        private int alarmIndicatorColorMode;

        private void InitDefaults()
        {
             ChartObjType = ChartConstants.RTINDICATORPLOT;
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
            if (nerror == 0)
            {
                // With no data source, the error code is set and the following check is skipped,
                // so rtDataSource is never dereferenced while null. A nonzero nerror passed in
                // bypasses both checks.
                if (rtDataSource == null)    nerror = RTException.RTDATASOURCE_NULL_ERROR;
                if (nerror == ChartException.NO_ERROR)
                    nerror = rtDataSource.ErrorCheck(nerror);
            }
            error = base.ErrorCheck(nerror);
            return (error);
        }

        /// <summary>
        /// Copies all data from a source <see cref="RTSingleValueIndicator"/> to this <see cref="RTSingleValueIndicator"/>. Used internally by
        /// the <see cref="ChartObj.Clone"/> function to make deep copies of a
        /// <see cref="GroupObj"/> object.
        /// </summary>
        /// <param name="source">The source <see cref="RTPlot"/> containing fields that should be copied to this
        /// <see cref="RTPlot"/>.</param>
        public void Copy(RTSingleValueIndicator source)
        {
            if (source == null)
                return;
            base.Copy(source);
            this.alarmIndicatorColorMode = source.alarmIndicatorColorMode;

            // Copies into the existing rtDataSource rather than sharing the source's object; an
            // indicator without a data source takes the source's object.
            if (source.rtDataSource != null)
            {
                if (this.rtDataSource == null)
                    this.rtDataSource = source.rtDataSource;
                else
                    this.rtDataSource.Copy(source.rtDataSource);
            }
        }

        public RTSingleValueIndicator()
        {
            InitDefaults();
        }


        /// <summary>
        /// Performs a range check on the point (x,y). If x,y is a valid point
        /// then true is returned, otherwise false is returned.
        /// </summary>
        /// <param name="x">xvalue of point.</param>
        /// <param name="y">yvalue of point.</param>
        /// <param name="valid">Returns result if rangecheck was performed previously -
        /// added for performance improvement.</param>
        /// <returns>true if point is within range, else false if outside of range.</returns>
        public override bool CheckValidPoint(double x, double y, bool valid)
        {
            // A point is valid only if the caller's earlier result is true and the scale accepts
            // it, so a false input always yields false.
            bool retval = valid && ChartObjScale.CheckValidPoint(x, y);
            return (retval);
        }

        /// <summary>
        /// Calculates the bounding rectangle for a bar plot.
        /// </summary>
        /// <param name="x">The x-coordinate of the data point.</param>
        /// <param name="y">The y-coordinate of the data point.</param>
        /// <param name="rect">A <see cref="Rectangle2D"/> object, and on output
        /// contains the bounding rectangle of the bar.</param>
        /// <returns>None</returns>
        protected void CalcBarRect(double x, double y, Rectangle2D rect)
        {
            double xpos, ypos, xwidth, ywidth, shift;

            // LEFT_JUST shifts by half a bar width and RIGHT_JUST by a full width. Example:
            // BarWidth 2 with y=5 in XORIENT gives ypos 4 for LEFT_JUST and 3 for RIGHT_JUST.
            if (BarJust == ChartConstants.LEFT_JUST)  shift = BarWidth / 2.0;
            else if (BarJust == ChartConstants.RIGHT_JUST)  shift = BarWidth;
            else  shift = 0.0;

            if (BarOrient == ChartConstants.XORIENT)
            {
                xpos = FillBaseValue;
                xwidth = x;
                ypos = y - shift;
                ywidth = BarWidth;
                // The width is measured from FillBaseValue. Example: a base of 2 and x=7 gives a
                // frame from 2 of width 5. A value below the base gives a negative width.
                xwidth = xwidth - FillBaseValue;
            }
            else
            {
                ypos = FillBaseValue;
                ywidth = y;
                xpos = x - shift;
                ywidth = ywidth - FillBaseValue;
                xwidth = BarWidth;
            }
            rect.SetFrame(xpos, ypos, xwidth, ywidth);
        }

        /// <summary>
        /// Sets the mode which controls the conditions for
        /// coloring symbols to the current alarm color.
        /// </summary>
        /// <seealso cref="ChartConstants.RTALARM"/>
        /// <seealso cref="ChartConstants.RTPROCESSVALUE"/>
        /// <seealso cref="RTProcessVar.GetCurrentProcessValue()"/>
        public int AlarmIndicatorColorMode
        {
            get
            { return alarmIndicatorColorMode; }
            set
            { alarmIndicatorColorMode = value; }
        }

        /// <summary>
        /// Returns the current process variable value.
        /// </summary>
        /// <returns>Returns the current process variable value.</returns>
        public double CurrentProcessValue
        {
            get
            { return GetCurrentProcessValue(primaryChannel); }
        }

        /// <summary>
        /// Sets the <see cref="RTProcessVar"/> field in this indicator.
        /// </summary>
        ///
        public void SetRTDataSource(RTProcessVar pv)
        {
            rtDataSource = pv;
            // A single-value indicator always reports one channel, even when pv is null.
            numChannels = 1;  // each indicator type may have multiple channels.
        }

        /// <summary>
        /// Gets or sets the <see cref="RTProcessVar"/> object (i.e. the channel) that is to be displayed by this DataIndicatorPlot object.
        /// </summary>
        ///
        public RTProcessVar RTDataSource
        {
            get
            { return GetRTProcessVar(); }
            set
            { SetRTDataSource(value); }
        }

        /// <summary>
        /// Returns the <see cref="RTProcessVar"/> object that provides data to this DataIndicatorPlot object.
        /// </summary>
        ///
        public override RTProcessVar GetRTProcessVar()
        {
             return rtDataSource;
        }

        /// <summary>
        /// Returns the <see cref="RTProcessVar"/> object that provides data to this DataIndicatorPlot object.
        /// </summary>
        ///
        public override RTProcessVar GetRTProcessVar(int channel)
        {
             // The channel argument is ignored, so every channel maps to the one data source.
             return rtDataSource;
        }

        /// <summary>
        /// Convenience function to get the dataset of the <see cref="RTProcessVar"/> object assigned to this
        /// indicator.
        /// </summary>
        /// <returns>
        /// The dataset of the assigned <see cref="RTProcessVar"/> object.
        /// </returns>
        public override ChartDataset GetDataset()
        {
            // Throws if no data source has been set.
            return rtDataSource.ProcessVarDataset;
        }


   } // End of RTSingleValueIndicator
}
