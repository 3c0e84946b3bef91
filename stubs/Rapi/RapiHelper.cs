// Stand-in for the RAPI file and version helpers (CeCopyFile, CeFindAllFiles, the device
// program's version in its registry): works on the folder that plays the device (DeviceFolder.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VALBERIO.Sync
{
    public static class RapiHelper
    {
        /// <summary>The "Version" value under the device suite's registry key, or null.</summary>
        public static Version GetDeviceVersion()
        {
            Version v;
            string s = DeviceFolder.GetValue(k => k.EndsWith("Suite"), "Version");
            return Version.TryParse(s, out v) ? v : null;
        }

        public static bool CanUseRegKeyApi(Version deviceVersion) { return deviceVersion != null; }

        public static bool CanUseIsFileLockedApis(Version deviceVersion) { return deviceVersion != null; }

        public static bool EmbeddedCopyNeedsUpdate() { return false; }

        public static void CopyToDevice(string localPath, string devicePath)
        {
            string dest = DeviceFolder.Local(devicePath);
            Directory.CreateDirectory(Path.GetDirectoryName(dest));
            File.Copy(localPath, dest, true);
        }

        public static void CopyFromDevice(string devicePath, string localPath)
        {
            File.Copy(DeviceFolder.Local(devicePath), localPath, true);
        }

        /// <summary>Device paths of the files in a device folder that match the pattern.</summary>
        public static IEnumerable<string> DirListing(string deviceDir, string pattern, Action isCancelled)
        {
            string dir = DeviceFolder.Local(deviceDir);
            if (!Directory.Exists(dir)) yield break;
            foreach (string f in Directory.GetFiles(dir, pattern).OrderBy(f => f))
            {
                if (isCancelled != null) isCancelled();
                yield return deviceDir.TrimEnd('\\') + "\\" + Path.GetFileName(f);
            }
        }

        public static bool IsAppRunningOnDevice() { return false; }
    }
}
