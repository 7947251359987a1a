/*
 * These are per-channel commands that read or set conductivity cell constant, TDS factor and
 * units, plus "calc" variants that send a value for the device to compute from. Each one only
 * fills in the base-class fields: the command word, which reply token holds the answer (index 3),
 * and, for calc variants, the expected reply line count and command type. PodVuCommandsChannel
 * turns these fields into text. For example, Conductivity_K(1, "0.5") gives "get channel 1 k" and
 * "set channel 1 k 0.5". GetNewState supplies the value that follows the command word.
 */
using System.IO.Ports;
using SerialSharedNS;

namespace PodVuSerial
{
    public class Conductivity_K : PodVuCommandsChannel
    {
        string mK;
        public Conductivity_K(int channel, string k = "") : base(channel)
        {
            mResultArgument = 3;
            mK = k;
            mCommand = "k";
        }

        public override string GetNewState()
        {
            return mK;
        }
    }

    /// <summary>
    /// Unlike Conductivity_K, this takes a float and uses the Calculate type, so its text starts
    /// with "calc" rather than "get" or "set".
    /// </summary>
    public class Conductivity_Calc_K : PodVuCommandsChannel
    {
        float mK;
        public Conductivity_Calc_K(int channel, float kappa) : base(channel)
        {
            mResultArgument = 3;
            mLineCount2 = 2;
            mK = kappa;
            mCommand = "k";
            mTypeOfCommandE = TypeOfCommandE.Calculate;
        }
        public override string GetNewState()
        {
            // The invariant format keeps a decimal point on every machine, so 2.5f is sent as
            // "2.5" and never as "2,5".
            return mK.ToString(cultureInfo);
        }
    }

    public class Conductivity_TDS : PodVuCommandsChannel
    {
        string mTds;
        public Conductivity_TDS(int channel, string tds = "") : base(channel)
        {
            mResultArgument = 3;
            mTds = tds;
            mCommand = "tds";
        }

        public override string GetNewState()
        {
            return mTds;
        }
    }

    public class Conductivity_Calc_TDS : PodVuCommandsChannel
    {
        float mTds;
        public Conductivity_Calc_TDS(int channel, float tds) : base(channel)
        {
            mResultArgument = 3;
            mTds = tds;
            mCommand = "tds";
            mLineCount2 = 2; 
            mTypeOfCommandE = TypeOfCommandE.Calculate;
        }

        public override string GetNewState()
        {
            return mTds.ToString(cultureInfo);
        }
    }

    public class Units : PodVuCommandsChannel
    {
        string mUnits;
        public Units(int channel, string units = "") : base(channel)
        {
            mResultArgument = 3;
            mUnits = units;
            mCommand = "units";
        }

        public override string GetNewState()
        {
            return mUnits;
        }
    }
}
