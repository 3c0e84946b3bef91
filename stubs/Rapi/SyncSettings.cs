// Stand-in for the connection settings of ActiveSync / Windows Mobile Device Center (which
// service carries the device, and the connection status kept for the desktop): the service is
// present while the folder that plays the device is there (DeviceFolder.cs).
using System;

namespace VALBERIO.Sync
{
    public enum DCServiceType { None, ActiveSync }

    public static class SyncSettings
    {
        public static DCServiceType GetDCService()
        {
            return DeviceFolder.Connected ? DCServiceType.ActiveSync : DCServiceType.None;
        }
    }

    public static class VALBERIOSyncSettings
    {
        /// <summary>The last status set.</summary>
        public static bool WMDCStatus { get; private set; }

        public static void SetWMDCStatus(bool connected)
        {
            WMDCStatus = connected;
        }
    }
}
