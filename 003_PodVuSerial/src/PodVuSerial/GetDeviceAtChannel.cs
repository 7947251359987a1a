/*
 * Builds the query "get channel N function" and reads the device name from reply token 4.
 */
using System.IO.Ports;
using SerialSharedNS;

namespace PodVuSerial
{
    public class GetDeviceAtChannel : PodVuCommandsChannel
    {
        public GetDeviceAtChannel(int channel) : base(channel)
        {
            mResultArgument = 4;
            mCommand = "function";
        }
    }
}
