// Stand-in for the RAPI file and registry calls (CeGetFileAttributes, CeDeleteFile, CeMoveFile,
// CeRegCreateKeyEx, CeRegSetValueEx, CeRegCloseKey): works on the folder that plays the device
// (DeviceFolder.cs). Like RAPI, the calls answer false or an error code instead of throwing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace VALBERIO.Sync
{
    public static class Rapi
    {
        static readonly Dictionary<uint, string> keys = new Dictionary<uint, string>();
        static uint lastKey;

        public static bool Exists(string devicePath)
        {
            return DeviceFolder.Connected && File.Exists(DeviceFolder.Local(devicePath));
        }

        public static bool Delete(string devicePath)
        {
            try
            {
                string f = DeviceFolder.Local(devicePath);
                if (!File.Exists(f)) return false;
                File.Delete(f);
                return true;
            }
            catch { return false; }
        }

        public static bool RenameFile(string from, string to)
        {
            try { File.Move(DeviceFolder.Local(from), DeviceFolder.Local(to)); return true; }
            catch { return false; }
        }

        public static int RapiRegCreateKey(uint hKey, string subKey, int reserved, uint options, out uint result)
        {
            lock (keys)
            {
                result = 0;
                if (!DeviceFolder.Connected) return 1;
                result = ++lastKey;
                keys[result] = subKey;
                return 0;
            }
        }

        public static int RapiRegSetValueEx(uint hKey, string name, int reserved, int type, byte[] data, int size)
        {
            string key;
            lock (keys)
                if (!keys.TryGetValue(hKey, out key) || !DeviceFolder.Connected) return 1;
            // RAPI sends size bytes of data; a size past its end, which RAPI would read from
            // beyond the buffer, answers ERROR_INVALID_PARAMETER.
            if (size > data.Length) return 87;
            DeviceFolder.SetValue(key, name, Encoding.Unicode.GetString(data, 0, size).TrimEnd('\0'));
            return 0;
        }

        public static int RapiRegCloseKey(uint hKey)
        {
            lock (keys)
                return keys.Remove(hKey) ? 0 : 1;
        }
    }
}
