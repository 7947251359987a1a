using System;
using System.Drawing.Drawing2D;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
    /// <summary>
    /// PIDControl proivdes PID/ rate control computation.
    /// </summary>
    public class RTPIDControl : ChartObj
    {
        /// <summary>
        /// Internal value. PID error parameter.
        /// </summary>
        internal double olderror;
        /// <summary>
        /// Internal value. PID error parameter.
        /// </summary>
        internal double newerror;
        /// <summary>
        /// Internal value. PID error parameter.
        /// </summary>
        internal double e1;
        /// <summary>
        /// Internal value. PID error parameter.
        /// </summary>
        internal double e2;
        /// <summary>
        /// Internal value. PID error parameter.
        /// </summary>
        internal double e3;
        /// <summary>
        /// Internal value. PID error parameter.
        /// </summary>
        internal double sumerror;
        /// <summary>
        /// PID steady-state value.
        /// </summary>
        internal double steadystate;
        /// <summary>
        /// PID setpoint value.
        /// </summary>
        internal double setpoint;
        /// <summary>
        /// PID sampling period.
        /// </summary>
        internal double samplePeriod = 1.0;
        /// <summary>
        /// PID proportional constant value.
        /// </summary>
        internal double proportionalConstant = 1.0;
        /// <summary>
        /// PID integral constant.
        /// </summary>
        internal double integralConstant;
        /// <summary>
        /// PID derivative constant.
        /// </summary>
        internal double derivativeConstant;
        /// <summary>
        /// PID kp constant.
        /// </summary>
        internal double kp = 1.0;
        /// <summary>
        /// PID ki intermediate constant.
        /// </summary>
        internal double ki;
        /// <summary>
        /// PID kd intermediate constant.
        /// </summary>
        internal double kd;
        /// <summary>
        /// PID high clamp value.
        /// </summary>
        internal double highclamp = 1.0E6;
        /// <summary>
        /// PID low clamp value.
        /// </summary>
        internal double lowclamp = -1.0E6;
        /// <summary>
        /// PID rate clamp value.
        /// </summary>
        internal double rateclamp = 1.0E7;
        /// <summary>
        /// PID measured value filter constant.
        /// </summary>
        internal double mvfilter;
        /// <summary>
        /// PID last measured value.
        /// </summary>
        internal double lastmv;
        /// <summary>
        /// PID last PID value.
        /// </summary>
        internal double lastpidvalue;
        /// <summary>
        /// PID type.
        /// </summary>
        internal int pidtype;
        /// <inheritdoc />
        public override System.Object Clone()
        {
            RTPIDControl temp = new RTPIDControl();
            // Copies state as well as tuning, so the clone continues from the same error history
            // and previous output.
            temp.Copy(this);
            return (Object)temp;
        }// end of Clone()
        /// <summary>
        /// Error checking object method.
        /// </summary>
        /// <param name="nerror">error code.</param>
        /// <returns>Error code.</returns>
        public override int ErrorCheck(int nerror)
        {
            int ecode = 0;

            ecode = base.ErrorCheck(nerror);

            return ecode;
        }// end of ErrorCheck()
        /// <summary>
        /// Initialize values.
        /// </summary>
        void InitDefaults()
        {
            // Only the chart type code is set. The other fields keep their initializers, so the
            // parameterless constructor does not run the bumpless adjustment.
            ChartObjType = 5450;
        }// end of InitDefaults()

        /// <summary>
        /// Copy the values in an PIDControl object to this object instance.
        /// </summary>
        /// <param name="source">Source object.</param>
        public void Copy(RTPIDControl source)
        {
            // A null source leaves this object unchanged.
            if (source != null)
            {
                olderror = source.olderror;
                newerror = source.newerror;
                e1 = source.e1;
                e2 = source.e2;
                e3 = source.e3;
                sumerror = source.sumerror;
                steadystate = source.steadystate;
                setpoint = source.setpoint;
                samplePeriod = source.samplePeriod;
                proportionalConstant = source.proportionalConstant;
                integralConstant = source.integralConstant;
                derivativeConstant = source.derivativeConstant;
                kp = source.kp;
                ki = source.ki;
                kd = source.kd;
                highclamp = source.highclamp;
                lowclamp = source.lowclamp;
                rateclamp = source.rateclamp;
                mvfilter = source.mvfilter;
                lastmv = source.lastmv;
                lastpidvalue = source.lastpidvalue;
                pidtype = source.pidtype;
            }
        }// end of Copy()

        /// <summary>
        /// Initialize a PIDControl object.
        /// </summary>
        public RTPIDControl() { InitDefaults(); }
        /// <summary>
        /// Initialize a PID Control object.
        /// </summary>
        /// <param name="setpnt">PID setpoint value.</param>
        /// <param name="steadstat">PID steady-state value.</param>
        /// <param name="prop">PID proportional constant value.</param>
        /// <param name="integ">PID integral constant value.</param>
        /// <param name="deriv">PID derivative constant value.</param>
        /// <param name="lowclmp">PID low clamp value</param>
        /// <param name="highclmp">PID high clamp value.</param>
        /// <param name="rateclmp">PID rate clamp value.</param>
        /// <param name="sampleper">PID sampling period.</param>
        /// <param name="filterconst">PID measured value filter constant.</param>
        public RTPIDControl(double setpnt, double steadstat, double prop, double integ, double deriv, double lowclmp, double highclmp, double rateclmp,  double sampleper,  double filterconst)
        {
            // The type is always set to 0 (positional). Changing PIDType later does not recompute
            // the gains until a tuning property is set.
            InitDefaults();
            SetPIDParameters(0, setpnt,  steadstat,  prop,  integ,  deriv,  lowclmp,  highclmp,  rateclmp,  sampleper,  filterconst);
        }// end of RTPIDControl()
        /// <summary>
        /// Initialize a PID Control object.
        /// </summary>
        /// <param name="setpnt">PID setpoint value.</param>
        /// <param name="steadstat">PID steady-state value.</param>
        /// <param name="prop">PID proportional constant value.</param>
        /// <param name="integ">PID integral constant value.</param>
        /// <param name="deriv">PID derivative constant value.</param>
        /// <param name="sampleper">PID sampling period.</param>
        /// <param name="filterconst">PID measured value filter constant.</param>
        public RTPIDControl(double setpnt, double steadstat, double prop, double integ, double deriv, double sampleper, double filterconst)
        {
            // Reuses the current clamp fields, which at construction still hold their initializer
            // values (±1.0E6 range and 1.0E7 rate).
            InitDefaults();
            SetPIDParameters(0, setpnt, steadstat, prop, integ, deriv,lowclamp, highclamp, rateclamp, sampleper, filterconst);
        }        
        /// <summary>
        /// Resets the PID error terms.
        /// </summary>
        public void RTResetErrorTerms()
        {
            // Clearing the history makes the next derivative term use only the new error, so the
            // first output after a reset can step.
            e1 = 0;
            e2 = 0;
            e3 = 0;
            olderror = 0.0;
            newerror = 0.0;
            sumerror = 0.0;
        }// end of RTResetErrorTerms()
        /// <summary>
        /// Internal method. Adjusts the PID derivative factors to compensate for Bumpless error.
        /// </summary>
        void RTAdjustForBumplessError()
        {
            double dterm = 0.0;
            if (kd != 0)
                dterm = (newerror + 3.0 * (e1 - e2) - e3) / 6.0;
            else
                dterm = 0.0;
            // When ki is zero, sumerror is left as it is, because the integral term cannot absorb
            // the difference.
            if (ki != 0)
                sumerror = (lastpidvalue - kp * newerror - kd * dterm - steadystate) / ki;
        }// end of RTAdjustForBumplessError()
        /// <summary>
        /// Sets the PID terms on bump..
        /// </summary>
        /// <param name="ptype">PID type.</param>
        /// <param name="setpnt">PID setpoint value.</param>
        /// <param name="steadstat">PID steady-state value.</param>
        /// <param name="prop">PID proportional constant value.</param>
        /// <param name="integ">PID integral constant value.</param>
        /// <param name="deriv">PID derivative constant value.</param>
        /// <param name="lowclmp">PID low clamp value</param>
        /// <param name="highclmp">PID high clamp value.</param>
        /// <param name="rateclmp">PID rate clamp value.</param>
        /// <param name="sampleper">PID sampling period.</param>
        /// <param name="filterconst">PID measured value filter constant.</param>
        void SetPIDParameters(int ptype, double setpnt, double steadstat, double prop, double integ, double deriv, double lowclmp, double highclmp, double rateclmp, double sampleper, double filterconst)
        {
            pidtype = ptype;
            setpoint = setpnt;
            steadystate = steadstat;
            highclamp = highclmp;
            lowclamp = lowclmp;
            rateclamp = rateclmp;
            samplePeriod = sampleper;
            // The previous output starts at the steady-state value, so the bumpless adjustment and
            // the first rate limit both measure from it.
            lastpidvalue = steadstat;
            lastmv = 0.0;
            mvfilter = filterconst;
            proportionalConstant = prop;
            integralConstant = integ;
            derivativeConstant = deriv;
            // Any nonzero pidtype selects the velocity gains, and RTCalcPID uses the same test.
            if(pidtype == 0) 
            {
                kp = proportionalConstant;
                // Positional-form gains. The integral gain scales with the sample period and the
                // derivative gain divides by it. A samplePeriod of zero makes kd infinite or NaN.
                ki = proportionalConstant * samplePeriod * integralConstant;
                kd = proportionalConstant * derivativeConstant / samplePeriod;
            }
            else
            {
                // Velocity-form gains. For example, prop 2, integ 0.5, deriv 1 and samplePeriod
                // 0.1 give kp = 2*(1 + 0.05 + 10) = 22.1, ki = -2*(1 + 20) = -42 and kd = 20.
                kp = proportionalConstant * (1.0 + samplePeriod * integralConstant + derivativeConstant / (double)samplePeriod);
                ki = (-proportionalConstant) * (1.0 + 2.0 * (derivativeConstant / (double)samplePeriod));
                kd = proportionalConstant * derivativeConstant / (double)samplePeriod;
            }
            RTAdjustForBumplessError();
        }// end of SetPIDParameters()
        /// <summary>
        /// Updates PID intermediate parameters.
        /// </summary>
        /// <param name="prop">PID proportional constant value.</param>
        /// <param name="integ">PID integral constant value.</param>
        /// <param name="deriv">PID derivative constant value.</param>
        /// <param name="sampleper">PID sampling period.</param>
        public void UpdatePIDIntermediateParameters( double prop, double integ, double deriv, double sampleper)
        {
            proportionalConstant = prop;
            integralConstant = integ;
            derivativeConstant = deriv;
            samplePeriod = sampleper;
            if (pidtype == 0)
            {
                kp = proportionalConstant;
                ki = proportionalConstant * samplePeriod * integralConstant;
                kd = (proportionalConstant * derivativeConstant) / samplePeriod;
            }
            else 
            {
                kp = proportionalConstant * (1.0 + samplePeriod * integralConstant + derivativeConstant / (double)samplePeriod);
                ki = (-proportionalConstant) * (1.0 + 2.0 * (derivativeConstant / (double)samplePeriod));
                kd = proportionalConstant * derivativeConstant / (double)samplePeriod;
            }
            RTAdjustForBumplessError();
        }// end of UpdatePIDIntermediateParameters()
        /// <summary>
        /// Method calculates a positional PID value.
        /// </summary>
        /// <param name="currentval">Current measured value.</param>
        /// <param name="setpnt">PID setpoint value.</param>
        /// <returns>Returns the PID value for the current measurement.</returns>
        double RTCalcPosPID(double currentval, double setpnt)
        {
            double retval, pidval = 0.0;

            // The error history shifts before the new error is computed. After the shift e1 and
            // olderror both hold the previous call's error, and e3 holds the oldest one.
            olderror = newerror;
            e3 = e2;
            e2 = e1;
            e1 = olderror;
            // The candidate integral is the stored sum plus the error from the previous call, not
            // the error computed below, so integration lags one sample.
            retval = sumerror + olderror;
            setpoint = setpnt;
            // Blends the new reading with the previous filtered reading: mvfilter 0 uses the raw
            // value, 1 ignores it and repeats lastmv. With mvfilter 0.25, a new value of 10 and a
            // lastmv of 6 give 0.75*10 + 0.25*6 = 9.
            currentval = (1.0 - mvfilter) * currentval + mvfilter * lastmv;
            newerror = setpnt - currentval;
            // Derivative estimate from four error samples, newest first: (newerror + 3*(e1 - e2) -
            // e3) / 6. RTAdjustForBumplessError uses the same expression, so the two must be
            // changed together.
            double dterm = (newerror + 3.0 * (e1 - e2) - e3) / 6.0;
            pidval = kp * newerror + ki * retval + kd * dterm + steadystate;

            // The rate limit works on the change from the previous output per unit of time. If the
            // output would move by more than rateclamp * samplePeriod in one step, it moves by
            // exactly that amount in the same direction. The range clamp is applied after this
            // step, so the range limits win over the rate limit.
            double diffrateclamp = (pidval - lastpidvalue) / samplePeriod;
            double sign;
            if (diffrateclamp >= 0.0)
                sign = 1.0;
            else
                sign = -1.0;
            if (Math.Abs(diffrateclamp) > rateclamp)
                pidval = lastpidvalue + sign * rateclamp * samplePeriod;
            if (pidval > highclamp)
                pidval = highclamp;
            else if (pidval < lowclamp)
                pidval = lowclamp;
            else
                sumerror = retval;
            lastmv = currentval;
            lastpidvalue = pidval;
            return pidval;
        }// end of RTCalcPosPID()
        /// <summary>
        /// Method calculates a velocity PID action value.
        /// </summary>
        /// <param name="currentval">Current measured value.</param>
        /// <param name="setpnt">PID setpoint value.</param>
        /// <returns>Returns the PID value for the current measurement.</returns>
        double RTCalcVelPID(double currentval, double setpnt)
        {
            double pidval = 0.0;

            // Only e1 and e2 shift here. olderror, e3 and sumerror are not touched by the velocity
            // path.
            e2 = e1;
            e1 = newerror;
            currentval = (1.0 - mvfilter) * currentval + mvfilter * lastmv;
            setpoint = setpnt;
            newerror = setpnt - currentval;
            // Velocity form: the output is an increment built from the current error and the two
            // errors before it, weighted by kp, ki and kd. Nothing is accumulated in sumerror.
            pidval = kp * newerror + ki * e1 + kd * e2;

            // Here the rate limit caps the increment itself, because the output is already a
            // change. The previous output is not used.
            double diffrateclamp = pidval / samplePeriod;
            double sign;
            if (diffrateclamp >= 0.0)
                sign = 1.0;
            else
                sign = -1.0;
            if (Math.Abs(diffrateclamp) > rateclamp)
                pidval = sign * rateclamp * samplePeriod;
            // The range clamp applies to the increment, not to an accumulated output.
            if (pidval > highclamp)
                pidval = highclamp;
            else if (pidval < lowclamp)
                pidval =lowclamp;
            lastmv = currentval;
            lastpidvalue = pidval;
            return pidval;
        }// end of RTCalcVelPID()

        /// <summary>
        /// Method calculates PID action value.
        /// </summary>
        /// <param name="currentval">Current measured value.</param>
        /// <param name="setpnt">PID setpoint value.</param>
        /// <returns>Returns the PID value for the current measurement.</returns>
        public double RTCalcPID(double currentval, double setpnt)
        {
            double pidval = 0.0;
            if (pidtype == 0)
                pidval = RTCalcPosPID(currentval, setpnt);
            else
                pidval = RTCalcVelPID(currentval, setpnt);
            return pidval;
        }// end of RTCalcPID()
        /// <summary>
        /// Returns/sets old error value.
        /// </summary>
        public double OldError
        {
            get { return olderror; }
            set { olderror = value; }
        }
        /// <summary>
        /// Returns,sets current error value.
        /// </summary>
        public double NewError
        {
            get { return newerror; }
            set { newerror = value; }
        }
        /// <summary>
        /// Returns/sets first error value.
        /// </summary>
        public double E1
        {
            get { return e1; }
            set { e1 = value; }
        }
        /// <summary>
        /// Returns/sets second error value.
        /// </summary>
        public double E2
        {
            get { return e2; }
            set { e2 = value; }
        }
        /// <summary>
        /// Returns/sets third error value.
        /// </summary>
        public double E3
        {
            get { return e3; }
            set { e3 = value; }
        }
        /// <summary>
        /// Returns/sets sum error value.
        /// </summary>
        public double SumError
        {
            get { return sumerror; }
            set { sumerror = value; }
        }
        /// <summary>
        /// Returns/sets steady-state value.
        /// </summary>
        public double SteadyState
        {
            get { return steadystate; }
            set { steadystate = value; }
        }
        /// <summary>
        /// Returns/sets setpoint value.
        /// </summary>
        public double SetPoint
        {
            get { return setpoint; }
            set { setpoint = value; }
        }
        /// <summary>
        /// Returns/sets sampling period.
        /// </summary>
        public double SamplePeriod
        {
            get { return samplePeriod; }
            // Each tuning setter recomputes the gains and reapplies the bumpless adjustment, which
            // rewrites sumerror.
            set { samplePeriod = value; UpdatePIDIntermediateParameters(proportionalConstant, integralConstant, derivativeConstant, samplePeriod); }
        }
        /// <summary>
        /// Returns/sets proportional constant value.
        /// </summary>
        public double ProportionalConstant
        {
            get { return proportionalConstant; }
            set { proportionalConstant = value; UpdatePIDIntermediateParameters(proportionalConstant, integralConstant, derivativeConstant, samplePeriod); }
        }
        /// <summary>
        /// Returns/sets integral constant value.
        /// </summary>
        public double IntegralConstant
        {
            get { return integralConstant; }
            set { integralConstant = value; UpdatePIDIntermediateParameters(proportionalConstant, integralConstant, derivativeConstant, samplePeriod); }
        }
        /// <summary>
        /// Returns/sets derivative constant value.
        /// </summary>
        public double DerivativeConstant
        {
            get { return derivativeConstant; }
            set { derivativeConstant = value; UpdatePIDIntermediateParameters(proportionalConstant, integralConstant, derivativeConstant, samplePeriod); }
        }
        /// <summary>
        /// Returns/sets high clamp value.
        /// </summary>
        public double HighClamp
        {
            get { return highclamp; }
            set { highclamp = value; }
        }
        /// <summary>
        /// Returns/sets low clamp value.
        /// </summary>
        public double LowClamp
        {
            get { return lowclamp; }
            set { lowclamp = value; }
        }
        /// <summary>
        /// Returns/sets rate clamp value.
        /// </summary>
        public double RateClamp
        {
            get { return rateclamp; }
            set { rateclamp = value; }
        }
        /// <summary>
        /// Returns/sets measured value filter.
        /// </summary>
        public double MvFilter
        {
            get { return mvfilter; }
            set { mvfilter = value; }
        }
        /// <summary>
        /// Returns/sets last measured value.
        /// </summary>
        public double LastMv
        {
            get { return lastmv; }
            set { lastmv = value; }
        }
        /// <summary>
        /// Returns/sets last PID value.
        /// </summary>
        public double LastPIDValue
        {
            get { return lastpidvalue; }
            set { lastpidvalue = value; }
        }
        /// <summary>
        /// Returns/sets PID type.
        /// </summary>
        public int PIDType
        {
            get { return pidtype; }
            // The gains are not recomputed here, so they stay in the form of the previous type
            // until a tuning property is set.
            set { pidtype = value; }
        }
    }// end of RTPIDControl
}// end of namespace com.ixnerel.rtgraphnet
