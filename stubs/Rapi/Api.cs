// Stand-in for the RAPI connection (rapi.dll and the ActiveSync / Windows Mobile Device Center
// connection notifications): the device is the folder named by DCSYNC_DEVICE (see DeviceFolder.cs);
// it counts as connected while that folder exists, and a change is reported to the delegate
// (1 connected, 0 disconnected) from a pool thread, as the real notifications arrive.
using System.Threading;

namespace VALBERIO.Sync
{
    /// <summary>1 connected, 2 error, 3 retry, anything else disconnected.</summary>
    public delegate void ConnectionActionDelegate(int connectionAction);

    public class Api
    {
        ConnectionActionDelegate action;
        bool reported;
        Timer poll;

        public void SetConnectionActionEvent(ConnectionActionDelegate value)
        {
            action = value;
            if (poll == null)
                poll = new Timer(delegate { Poll(); }, null, 0, 500);
        }

        void Poll()
        {
            bool now = DeviceFolder.Connected;
            if (now == reported) return;
            reported = now;
            if (action != null) action(now ? 1 : 0);
        }

        public bool IsConnected() { return DeviceFolder.Connected; }

        /// <summary>The stand-in device takes no notifications.</summary>
        public void NotifyDevice(int code) { }
    }
}
