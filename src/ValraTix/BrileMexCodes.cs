/*
 * Integer connection codes shared by BrileMexSource and its state classes, running from OK = 0 to
 * DISCONNECTING = 7.
 */
using DalleZo.Avalanche;

namespace ValraTix
{
    public class BrileMexCodes
    {
        public static int OK = 0;
        public static int DOWNLOADING = 1;
        public static int ERROR = 2;
        public static int DISCONNECTED = 3;
        public static int HIBERNATED = 4;
        public static int CONNECTING = 5;
        public static int CONNECTED = 6;
        public static int DISCONNECTING = 7;
    }
}
