// Stand-in for the RAPI connection (rapi.dll and the ActiveSync / Windows Mobile Device Center
// connection notifications): the device is the folder named by DCSYNC_DEVICE (see DeviceFolder.cs);
// it counts as connected while that folder exists, and a change is reported to the delegate
// (1 connected, 0 disconnected) from a pool thread, as the real notifications arrive.
// NotifyDevice plays the device program's answers to its update (Check) on that folder: 1 takes
// the uploaded \Program Files\DCSuite\DC_new.exe off its temp path, 10 applies it: it becomes
// \Program Files\DCSuite\Bin\DCSuite.exe and the temp path (by then the update settings) empties.
using System.IO;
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

        const string Update = "\\Program Files\\DCSuite\\DC_new.exe", Installed = "\\Program Files\\DCSuite\\Bin\\DCSuite.exe";

        /// <summary>1: the device program takes the update off its temp path; 10: it applies the update.</summary>
        public void NotifyDevice(int code)
        {
            if (!DeviceFolder.Connected) return;
            string temp = DeviceFolder.Local(Update), taken = temp + ".taken";
            if (code == 1 && File.Exists(temp)) File.Move(temp, taken);
            if (code == 10 && File.Exists(taken))
            {
                File.Copy(taken, DeviceFolder.Local(Installed), true);
                File.Delete(taken);
                File.Delete(temp);
            }
        }
    }
}
