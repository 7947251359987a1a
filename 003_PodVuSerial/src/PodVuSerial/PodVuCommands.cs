/*
 * These are the device-level commands (version, serial number, name, buffer control, prompt and
 * sampling), together with PodVuCommandsChannel, the base that adds channel addressing and the
 * get/set/calc/cal prefix. Device-level commands override GetCommand to send mCommand bare,
 * without "get". Replies are read back through SerialCommands: the ProcessReply methods split one
 * line into tokens and pick the token at mResultArgument. GetSampleForAllChannels parses a full
 * reading line instead, turning it into four Sample objects.
 */
using System;
using System.IO.Ports;
using SerialSharedNS;

namespace PodVuSerial
{
    public abstract class PodVuCommands : SerialCommands { }

    public class Version: PodVuCommands {
        public Version() {
            mResultArgument = 2;
            mCommand = "version";
        }
        public override string GetCommand() { return mCommand; }
    }

    public class Serial : PodVuCommands
    {
        public Serial()
        {
            mResultArgument = 2;
            mCommand = "get serial";
        }
        public override string GetCommand() { return mCommand; }
    }

    public class DeviceName : SerialCommands
    {
        public DeviceName()
        {
            mResultArgument = 1;
            mCommand = "name";
        }
        public override string GetCommand() { return mCommand; }
    }

    public class ClearER_Buffer : PodVuCommands
    {
        public ClearER_Buffer()
        {
            mThrowAwayResults = true;
            mResultArgument = 0;
            mLineCount2 = 1;
            // This sends a single control character with no command word. The reply is discarded
            // (mThrowAwayResults) and counted as one line.
            mCommand = "" + (char)27;
        }
        public override string GetCommand() { return mCommand; }
    }

    public class EmptyBuffer : PodVuCommands
    {
        public EmptyBuffer()
        {
            mThrowAwayResults = true;
            mResultArgument = 0;
            mLineCount2 = 1;
            mCommand = ""+(char)15;
        }
        public override string GetCommand() { return mCommand; }
    }

    public class Prompt : PodVuCommands
    {
        /// <summary>
        /// This is sent as "prompt on" or "prompt off" through the ON and OFF constants.
        /// </summary>
        bool mPromptState = true;
        public Prompt(bool promptState)
        {
            mLineCount2 = 0;
            mResultArgument = 1;
            mThrowAwayResults = true;
            mCommand = "prompt";
            mPromptState = promptState;
        }

        public override string GetNewState()
		{
			if(mPromptState)
				return ON;
			return OFF;
		}

		public bool readState(string state)
		{
			if(String.Compare(state, ON, StringComparison.OrdinalIgnoreCase) == 0)
				return true;
			return false;
		}

		/// <summary>
		/// Convert.ToBoolean rejects "on" and "off", so this override reads the token with
		/// readState. A missing token yields false.
		/// </summary>
		protected override bool GetBool(int index)
		{
			try {
				return readState(mResult[index]);
			} catch {
				AssertError("Prompt::GetBool");
			}
			return false;
		}

		/// <summary>
		/// Prompt is only ever set, so it has no query text.
		/// </summary>
		public override string GetCommand() { return ""; }

        public override string SetCommand() { return mCommand + " " + GetNewState(); }
    }



    public class GetSampleForAllChannels : PodVuCommands
    {
        public GetSampleForAllChannels(bool raw)
        {
            mResultArgument = 4;
            // "raw" and "r" select raw or normal readings. Logging is turned off for these sample
            // commands.
            if(raw)
                mCommand = "raw";
            else
                mCommand = "r";
            mLogMe = false;
        }
        public override string GetCommand() { return mCommand; }

        protected override SampleArray GetSampleArray(int index)
        {
            SampleArray samples = new SampleArray(4);

            int mCount = mResult.Count;
            // The reply must be exactly ten tokens: "EPU452", then a kind word (Readings, Raw or
            // ADC), then four pairs of tokens. Any other shape gives null.
            if (mCount != 10 || !mResult[0].Equals("EPU452") || (!mResult[1].Equals("Readings") && !mResult[1].Equals("Raw") && !mResult[1].Equals("ADC"))) return null;
            
            for (int i = 0; i < 4; i++)
            {
                // Channel i takes tokens 2+2i and 3+2i, so channel 3 uses tokens 8 and 9.
                int index2 = 2 + i*2;
                Sample s = new Sample(mResult[index2], mResult[index2 + 1]);
                samples.AddNewSample(i, s);
            }
            return samples;
        }
    }


	public abstract class PodVuCommandsChannel: PodVuCommands
	{
        /// <summary>
        /// mTypeOfCommandE defaults to Normal, its first value, so commands that never set it use
        /// "get" and "set".
        /// </summary>
        protected int Channel { get; set; } // 0,1,2,3
        protected TypeOfCommandE mTypeOfCommandE;
        protected bool MoreThanOneChannel { get; set; }


        public PodVuCommandsChannel(int chan)
        {
            Channel = chan;
            MoreThanOneChannel = true;
        }

        /// <summary>
        /// This returns "channel N " with a trailing space when channel addressing is on. The
        /// constructor always turns it on.
        /// </summary>
        string GetChannelString()
        {
            if (!MoreThanOneChannel)
                return "";
            return "channel " + Channel.ToString(cultureInfo) + " "; }

        /// <summary>
        /// The value set before the switch covers any enum value outside the three cases. Calculate
        /// and Calibration replace "get" with "calc" or "cal".
        /// </summary>
        public override string GetCommand() { string s = "get " + GetChannelString() + mCommand;
            switch (mTypeOfCommandE)
            {
                case TypeOfCommandE.Normal: s = "get " + GetChannelString() + mCommand; break;
                case TypeOfCommandE.Calculate: s = "calc " + GetChannelString() + mCommand; break;
                case TypeOfCommandE.Calibration: s = "cal " + GetChannelString() + mCommand; break;
                default: break;
            }
            return s; }

        /// <summary>
        /// GetNewState is called here, so channel commands without an override reach the base
        /// version and get an empty value.
        /// </summary>
        public override string SetCommand() { string s = "set " + GetChannelString() + mCommand + " " + GetNewState();
            switch (mTypeOfCommandE)
            {
                case TypeOfCommandE.Normal: s = "set " + GetChannelString() + mCommand + " " + GetNewState(); break;
                case TypeOfCommandE.Calculate: s = "calc " + GetChannelString() + mCommand + " " + GetNewState(); break;
                case TypeOfCommandE.Calibration: s = "cal " + GetChannelString() + mCommand + " " + GetNewState(); break;
                default: break;
            }
            return s;
        }
    }
}
