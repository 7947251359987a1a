/*
 * Channel type that passes its device to the ralviVoChannel base unchanged.
 */
using US2BApplication;

namespace  ralviVo.Hardware
{
    public class BiosensorChannel : ralviVoChannel
    {
        public BiosensorChannel(ralviVoDevice device) : base(device){ }
    }
}
