using System;
using System.Drawing;
using com.ixnerel.chart2dnet;

namespace com.ixnerel.rtgraphnet
{
	/// <summary>
	/// One alarm limit of a process variable. A HIGH alarm is in alarm above its limit and a LOW
	/// alarm below it; a SETPOINT alarm never trips and only supplies its message. CheckAlarm keeps
	/// the state before the check, so RTProcessVar can tell entering an alarm from staying in it.
	/// </summary>
	public class RTAlarm : ChartObj
	{
		/// <summary>Alarm types, with the other spellings the library uses for them.
		/// RTMultiAlarmIndicator draws an ALARM_UPPER band up to the limit (the region of a LOW alarm),
		/// an ALARM_UPPER_LOWER band from the limit up (a HIGH alarm) and a type 0 band between the
		/// neighbouring limits.</summary>
		public const int SETPOINT = 0, LOW = 1, HIGH = 2;
		public const int SETPOINTALARM = SETPOINT, LOWALARM = LOW, HIGHALARM = HIGH, MIDALARM = SETPOINT,
			SETPOINT_ALARM = SETPOINT, LOW_LEVEL_ALARM = LOW, HIGH_LEVEL_ALARM = HIGH,
			ALARM_LOWER = SETPOINT, ALARM_UPPER = LOW, ALARM_UPPER_LOWER = HIGH;

		internal int alarmType = SETPOINT;
		internal double alarmLimitValue = 0.0;
		internal String alarmMessage = "";
		internal Color alarmSymbolColor = Color.Red;
		internal Color alarmTextColor = Color.Red;
		internal bool alarmState = false;
		internal bool prevAlarmState = false;
		internal RTProcessVar processVar = null;

		public RTAlarm()
		{
		}

		public RTAlarm(int alarmtype, double alarmlimit)
		{
			alarmType = alarmtype;
			alarmLimitValue = alarmlimit;
		}

		/// <summary>
		/// Copies the settings and the state; the process variable is shared, not copied.
		/// </summary>
		public void Copy(RTAlarm source)
		{
			if (source == null)
				return;
			base.Copy(source);
			alarmType = source.alarmType;
			alarmLimitValue = source.alarmLimitValue;
			alarmMessage = source.alarmMessage;
			alarmSymbolColor = source.alarmSymbolColor;
			alarmTextColor = source.alarmTextColor;
			alarmState = source.alarmState;
			prevAlarmState = source.prevAlarmState;
			processVar = source.processVar;
		}

		public override Object Clone()
		{
			RTAlarm retval = new RTAlarm();
			retval.Copy(this);
			return retval;
		}

		/// <summary>
		/// Checks a value against the limit: the state before the check becomes PrevAlarmState and
		/// the result becomes AlarmState. A limit of 80 trips a HIGH alarm at 80.1 but not at 80.
		/// </summary>
		/// <param name="pvalue">Value of the process variable.</param>
		/// <returns>True if the value is in alarm.</returns>
		public bool CheckAlarm(double pvalue)
		{
			prevAlarmState = alarmState;
			if (alarmType == HIGH)
				alarmState = pvalue > alarmLimitValue;
			else if (alarmType == LOW)
				alarmState = pvalue < alarmLimitValue;
			else
				alarmState = false;
			return alarmState;
		}

		public int AlarmType
		{
			get { return alarmType; }
			set { alarmType = value; }
		}

		public double AlarmLimitValue
		{
			get { return alarmLimitValue; }
			set { alarmLimitValue = value; }
		}

		public String AlarmMessage
		{
			get { return alarmMessage; }
			set { alarmMessage = value; }
		}

		/// <summary>
		/// Colour of the alarm's limit symbol and band, and of an indicator in alarm.
		/// </summary>
		public Color AlarmSymbolColor
		{
			get { return alarmSymbolColor; }
			set { alarmSymbolColor = value; }
		}

		public Color AlarmTextColor
		{
			get { return alarmTextColor; }
			set { alarmTextColor = value; }
		}

		/// <summary>
		/// Result of the last CheckAlarm.
		/// </summary>
		public bool AlarmState
		{
			get { return alarmState; }
		}

		/// <summary>
		/// Result of the CheckAlarm before the last.
		/// </summary>
		public bool PrevAlarmState
		{
			get { return prevAlarmState; }
		}

		/// <summary>
		/// The process variable the alarm was added to.
		/// </summary>
		public RTProcessVar ProcessVar
		{
			get { return processVar; }
			set { processVar = value; }
		}
	}
}
