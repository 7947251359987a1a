/*
 * Wraps the integer-only WinForms TrackBar so callers can set the range, steps, tick spacing and
 * value as doubles. The doubles live in the rt* fields. Each RT property setter stores its field,
 * then re-runs ErrorCheck to repair zero or collapsed settings, then pushes the scaled integers
 * into the base control. The scale factor is the reciprocal of the small change, so one small step
 * is one integer unit, and OnPaint and the RTValue getter read the thumb back through that factor.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
    public class RTControlTrackBar : TrackBar
    {
        internal double rtMinimum = 0.0;
        internal double rtMaximum = 100.0;
        internal double rtLargeChange = 10.0;
        internal double rtSmallChange = 1.0;
        internal double rtTickFrequency = 10.0;
        internal double rtValue = 0;
        /// <summary>
        /// Multiplier from double units to the base control's integer units; it stays 1.0 until
        /// InitializeFormControlTrackbar sets it.
        /// </summary>
        internal double scaleFactor = 1.0;

        /// <summary>
        /// Repairs the double settings in place and returns 0 in every case. A collapsed range of 0
        /// to 0 becomes 0 to 100, and 5 to 5 becomes 5 to 105. Zero steps become a hundredth and a
        /// tenth of the range, and a zero tick frequency takes the large change. The tick frequency
        /// is widened so the range holds at most 100 ticks: 0 to 1000 with ticks of 1 becomes ticks
        /// of 10.
        /// </summary>
        public int ErrorCheck(int nerror)
        {
            int errorfound = 0;

            if (rtMinimum == rtMaximum)
            {
                if (rtMinimum == 0.0)
                    rtMaximum = 100.0;
                else
                {
                    if (rtMaximum == 0.0)
                        rtMinimum = 100.0;
                    else
                        rtMaximum = rtMinimum + 100.0;
                }
            }

            if (rtSmallChange == 0.0)
                rtSmallChange = (rtMaximum - rtMinimum) / 100.0;

            if (rtLargeChange == 0.0)
                rtLargeChange = (rtMaximum - rtMinimum) / 10.0;

            if (rtTickFrequency == 0.0)
                rtTickFrequency = rtLargeChange;

            if ((rtMaximum - rtMinimum) / rtTickFrequency > 100.0)
                rtTickFrequency = (rtMaximum - rtMinimum) / 100.0;

            return errorfound;
        }
        
        void InitDefaults()
        {
        }
        
        /// <summary>
        /// Copies only the double fields; the base control's integer range, steps and thumb stay as
        /// they are until an RT property setter runs.
        /// </summary>
        public void Copy(RTControlTrackBar source)
        {
            if (source != null)
            {
                rtMinimum = source.rtMinimum;
                rtMaximum = source.rtMaximum;
                rtLargeChange = source.rtLargeChange;
                rtSmallChange = source.rtSmallChange;
                rtTickFrequency = source.rtTickFrequency;
                rtValue = source.rtValue;
                scaleFactor = source.scaleFactor;
            }
        }

         public RTControlTrackBar()
        {
            InitDefaults();
        }

        /// <summary>
        /// Scales each double by the reciprocal of the small change and truncates it to int: 0 to 1
        /// with a small change of 0.01 gives a factor of 100, so the control runs 0 to 100 in steps
        /// of 1.
        /// </summary>
        void InitializeFormControlTrackbar(double minvalue, double maxvalue, double largechange, double smallchange,  double tickfrequency)
        {
            scaleFactor = 1.0 / smallchange;

            Minimum = (int)(minvalue * scaleFactor);
            Maximum = (int)(maxvalue * scaleFactor);
            LargeChange = (int)(largechange* scaleFactor);
            SmallChange = (int)(smallchange * scaleFactor);
            TickFrequency = (int)(tickfrequency * scaleFactor);
        }

        void InitializeFormControlTrackbar()
        {
            ErrorCheck(0);
            InitializeFormControlTrackbar(rtMinimum, rtMaximum, rtLargeChange, rtSmallChange, rtTickFrequency);
            InitDefaults();
        }

        /// <summary>
        /// Derives the steps from the range: 0 to 50 gives a large change and tick frequency of 5
        /// and a small change of 0.5, so the scale factor is 2 and the integer maximum is 100.
        /// </summary>
        public RTControlTrackBar(double minvalue, double maxvalue)
        {
            
            rtMinimum = minvalue;
            rtMaximum = maxvalue;
            rtLargeChange = (rtMaximum - rtMinimum) / 10.0;
            rtSmallChange = (rtMaximum - rtMinimum) / 100.0;
            rtTickFrequency = rtLargeChange;
            InitializeFormControlTrackbar();
        }

        public RTControlTrackBar(double minvalue, double maxvalue, double largechange, double smallchange, double tickfrequency)
        {
            rtMinimum = minvalue;
            rtMaximum = maxvalue; 
            rtLargeChange = largechange;
            rtSmallChange = smallchange;
            rtTickFrequency = tickfrequency;
            InitializeFormControlTrackbar();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
         
            // The RTValue setter moves the thumb itself, so each paint keeps the thumb's position
            // in the stored double (pushing the double back would undo the user's move).
            rtValue = Value / scaleFactor;
            base.OnPaint(e);
        }

        public double RTMinimum
        {
            get {return rtMinimum;}
            set 
            {
                rtMinimum = value; 
                InitializeFormControlTrackbar();
            }
        }

        public double RTMaximum
        {
            get { return rtMaximum; }
            set
            {
                rtMaximum = value;
                InitializeFormControlTrackbar();
            }
        }


        public double RTLargeChange
         {
             get { return rtLargeChange; }
             set
             {
                 rtLargeChange = value;
                 InitializeFormControlTrackbar();
             }
         }


        public double RTSmallChange
        {
            get { return rtSmallChange; }
            set
            {
                rtSmallChange = value;
                InitializeFormControlTrackbar();
            }
        }

        public double RTTickFrequency
        {
            get {return rtTickFrequency;}
            set 
            {
                rtTickFrequency = value; 
                InitializeFormControlTrackbar();
            }
        }

        /// <summary>
        /// Converts to integer units, truncating, and clamps to the control's integer range; an
        /// ArgumentException from the Value setter is swallowed and the thumb stays where it was.
        /// </summary>
        protected void SetRTValue(double r)
        {
            int t2;
            t2 = (int)(r * scaleFactor);
            t2 = Math.Min(t2, Maximum);
            t2 = Math.Max(t2, Minimum);

            try
            {
                Value = t2;
            }
            catch (ArgumentException)
            {
                
            }
        }

        public double RTValue
        {
            get
            {
                double rv = rtValue;
                // While the control is visible the thumb holds the current value; otherwise the
                // last stored double is returned.
                if (Visible)
                {
                    rv = Value/scaleFactor;
                }
                return rv;
            }

            set
            {
                // Clamps to the double range before storing, so rtValue lies between rtMinimum and
                // rtMaximum here, then moves the thumb to match.
                rtValue = value;
                double rt2 = Math.Min(rtValue, rtMaximum);
                rt2 = Math.Max(rt2, rtMinimum);
                rtValue = rt2;
              
               SetRTValue(rtValue);
            }
        }

    }
}
