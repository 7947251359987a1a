/*
 * Reports a fixed channel layout of four channels, which always counts as more than one.
 */
namespace PodVuSerial {
    public class ChannelInfoController: SerialTools {
        public static int Count() { return 4; }

        public bool MoreThanOneChannel()
        {
            return true;
        }
    }
}
