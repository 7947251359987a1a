/*
 * These are per-channel commands for range, calibration, decimal places, offset and excitation
 * voltage. Each constructor sets the command word, the reply token index, the expected line count
 * and the command type. PodVuCommandsChannel then prefixes "get", "set", "calc" or "cal" and
 * "channel N". Calibration commands use the "cal" prefix for both reading and writing. Their
 * values are built by GetNewState, which joins space-separated numbers in invariant culture.
 */
using System.IO.Ports;
using SerialSharedNS;

namespace PodVuSerial
{
    public class RangeAtChannel : PodVuCommandsChannel
    {
        float mRange;
        public RangeAtChannel(int channel, float range = 0.0f):base(channel)
        {
            mResultArgument = 3;
            mCommand = "range";
            mRange = range;
        }

        public override string GetNewState()
        {
            return mRange.ToString(cultureInfo);
        }
    }

    public class CalibrationPointsAtChannel : PodVuCommandsChannel
    {
        /// <summary>
        /// The caller passes the reply line count, so the number of lines read back follows the
        /// calibration being queried; GetCommand yields "cal channel N get".
        /// </summary>
        public CalibrationPointsAtChannel(int channel, int replyLineCount):base(channel)
        {
            mResultArgument = 0;
            mLineCount2 = replyLineCount;
            mCommand = "get";
            mTypeOfCommandE = TypeOfCommandE.Calibration;
        }
    }

	/// <summary>
	/// This picks whether a calibration value is sent as "N ph" or as "N ph mV".
	/// </summary>
	public enum NumberOfPoints { Two, Three };

	public class SetCalibrationPointsAtChannel : PodVuCommandsChannel
	{
		int mN;
		float mPh;
		float mMV;
		NumberOfPoints mNumberOfPoints;

        /// <summary>
        /// In the two-point form the mV value is stored as 0 and is not sent. Setup leaves
        /// mNumberOfPoints alone, so setting the mode before or after it gives the same result.
        /// </summary>
        public SetCalibrationPointsAtChannel(int channel, int N, float ph) : base(channel)
		{
			mNumberOfPoints = NumberOfPoints.Two;
			Setup(N, ph, 0.0f);
		}

        /// <summary>
        /// In the three-point form the millivolt value is sent as a third number. For example, (0,
        /// 2, 4.01f, 177.5f) gives "cal channel 0 set 2 4.01 177.5".
        /// </summary>
        public SetCalibrationPointsAtChannel(int channel, int N, float ph, float mV) : base(channel)
		{
			Setup(N, ph, mV);
			mNumberOfPoints = NumberOfPoints.Three;
		}

		/// <summary>
		/// This is shared by both constructors. It fixes a one-line reply, the "set" word and the
		/// Calibration type, then stores the point values.
		/// </summary>
		public void Setup(int N, float ph, float voltage)
		{
			mResultArgument = 0;
			mLineCount2 = 1;
			mCommand = "set";
			mTypeOfCommandE = TypeOfCommandE.Calibration;

			mPh = ph;
			mMV = voltage;
			mN = N;
		}

		/// <summary>
		/// For two points, (channel 0, N 1, ph 7f) gives "1 7", because a whole float prints
		/// without decimals in invariant culture.
		/// </summary>
		public override string GetNewState()
		{
			switch(mNumberOfPoints)
			{
				case NumberOfPoints.Two:
					return mN.ToString(cultureInfo) + " " + mPh.ToString(cultureInfo);
				case NumberOfPoints.Three:
					return mN.ToString(cultureInfo) + " " + mPh.ToString(cultureInfo) + " " + mMV.ToString(cultureInfo);
			}
			return "";
		}
	}

	public class SetCalibrationStartAtChannel : PodVuCommandsChannel
	{
		int mN;
		float mPh;
		float mMV;
		NumberOfPoints mNumberOfPoints;

        public SetCalibrationStartAtChannel(int channel, int N, float ph) : base(channel)
		{
			mNumberOfPoints = NumberOfPoints.Two;
			Setup(N, ph, 0.0f);
		}

        public SetCalibrationStartAtChannel(int channel, int N, float ph, float mV) : base(channel)
		{
			Setup(N, ph, mV);
			mNumberOfPoints = NumberOfPoints.Three;
		}

		public void Setup(int N, float ph, float voltage)
		{
			mResultArgument = 0;
            // LineCount() subtracts one, so 3 gives the two lines named here.
            mLineCount2 = 3; // A response with two lines
            mCommand = "start";
			mTypeOfCommandE = TypeOfCommandE.Calibration;

			mPh = ph;
			mMV = voltage;
			mN = N;
		}

        public override string GetNewState()
		{
			switch(mNumberOfPoints)
			{
				case NumberOfPoints.Two:
					return mN.ToString(cultureInfo) + " " + mPh.ToString(cultureInfo);
				case NumberOfPoints.Three:
					return mN.ToString(cultureInfo) + " " + mPh.ToString(cultureInfo) + " " + mMV.ToString(cultureInfo);
			}
			return "";
		}
	}

	public class RemoveCalibrationAtChannel : PodVuCommandsChannel
	{
		string mRemoveCal;
        /// <summary>
        /// This always builds the "cal" form, for example "cal channel 2 remove all".
        /// </summary>
        public RemoveCalibrationAtChannel(int channel, string removeCal) : base(channel)
		{
			mRemoveCal = removeCal;
			mResultArgument = 0;
			mLineCount2 = 1;
			Channel = channel;
			mCommand = "remove";
			mTypeOfCommandE = TypeOfCommandE.Calibration;
		}

		/// <summary>
		/// Both branches return the stored text unchanged, so "all" and any other value are passed
		/// straight through.
		/// </summary>
		public override string GetNewState()
		{
			switch(mRemoveCal)
			{
				case "all":
					return "all";
				default:
					return mRemoveCal;
			}
		}
	}

	public class DecimalPlaces : PodVuCommandsChannel
	{
		string mPlaces;
        /// <summary>
        /// With the default, SetCommand gives "set channel N dp Auto".
        /// </summary>
        public DecimalPlaces(int channel, string places = "Auto") : base(channel)
		{
			mResultArgument = 0;
			mPlaces = places;
			mCommand = "dp";
		}
		public override string GetNewState()
		{
			return mPlaces;
		}
	}

    public class OffSet : PodVuCommandsChannel
    {
        float mOffSet;
        public OffSet(int channel, float offset = 0.0f) : base(channel)
        {
            mResultArgument = 3;
            mOffSet = offset;
            mCommand = "offset";
        }

        public override string GetNewState()
        {
            return mOffSet.ToString(cultureInfo);
        }
    }

    public class OffSetAuto : PodVuCommandsChannel
    {
        public OffSetAuto(int channel):base(channel)
        {
            mResultArgument = 3;
            // The mode word is part of mCommand, so GetCommand gives "get channel N offset auto".
            mCommand = "offset auto";
        }

        /// <summary>
        /// GetNewState returns the command text itself, and SetCommand appends it after mCommand.
        /// </summary>
        public override string GetNewState()
        {
            return mCommand;
        }
    }

    public class OffSetAutoOff : PodVuCommandsChannel
    {
        public OffSetAutoOff(int channel) : base(channel)
        {
            mResultArgument = 3;
            mCommand = "offset off";
        }

        public override string GetNewState()
        {
            return mCommand;
        }
    }

    public class Vex : PodVuCommandsChannel
    {
        float mVext;
        /// <summary>
        /// Excitation is sent as an invariant float, for example Vex(0, 5f) gives "set channel 0
        /// vex 5".
        /// </summary>
        public Vex(int channel, float vex = 0.0f) : base(channel)
        {
            mResultArgument = 3;
            mVext = vex;
            mCommand = "vex";
        }

        public override string GetNewState()
        {
            return mVext.ToString(cultureInfo);
        }
    }
}
