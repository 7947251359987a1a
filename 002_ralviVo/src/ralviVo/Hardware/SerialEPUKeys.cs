namespace ralviVo.Hardware
{
    /// <summary>
    /// Identifies one channel of a four-channel unit. The key is made from the unit's serial
    /// number, its unit number and the channel (e.g. "1234,Unit:1,CH2"), and serves as that
    /// channel's serial number.
    /// </summary>
    public class SerialEPUKeys
    {
        public SerialEPUKeys(string key, string shortKey, int channel, int unit)
        {
            SerialNumber = key;
        }

        public string SerialNumber { get; private set; }
    }
}
