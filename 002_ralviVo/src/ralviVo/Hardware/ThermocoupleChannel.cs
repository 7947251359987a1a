namespace ralviVo.Hardware
{
    /// <summary>
    /// Adds nothing to ralviVoChannel yet.
    /// </summary>
    public class ThermocoupleChannel : ralviVoChannel
    {
        public ThermocoupleChannel(ralviVoDevice device): base(device)
        {
        }
    }
}
