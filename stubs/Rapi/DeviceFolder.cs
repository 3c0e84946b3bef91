// Stand-in for the Windows CE handheld reached over RAPI (ActiveSync / Windows Mobile Device
// Center): a folder on this machine plays the device. The environment variable DCSYNC_DEVICE names
// it; the device is connected while that folder exists. A device path such as
// "\Program Files\DCSuite\Bin\x" is the file "Program Files/DCSuite/Bin/x" under that folder, and
// the device registry is the file "registry.txt" there, one "key\name=value" a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace VALBERIO.Sync
{
    internal static class DeviceFolder
    {
        public const string Setting = "DCSYNC_DEVICE";

        public static string Root { get { return Environment.GetEnvironmentVariable(Setting); } }

        public static bool Connected { get { return !String.IsNullOrEmpty(Root) && Directory.Exists(Root); } }

        public static string Local(string devicePath)
        {
            if (!Connected) throw new IOException("device not connected");
            return Path.Combine(Root, devicePath.Replace('\\', '/').TrimStart('/'));
        }

        static string RegistryFile { get { return Path.Combine(Root, "registry.txt"); } }

        public static string GetValue(Func<string, bool> key, string name)
        {
            if (!Connected || !File.Exists(RegistryFile)) return null;
            foreach (string line in File.ReadAllLines(RegistryFile))
            {
                int eq = line.IndexOf('='), sep = line.LastIndexOf('\\', eq < 0 ? 0 : eq);
                if (eq > 0 && sep > 0 && key(line.Substring(0, sep)) && line.Substring(sep + 1, eq - sep - 1) == name)
                    return line.Substring(eq + 1);
            }
            return null;
        }

        public static void SetValue(string key, string name, string value)
        {
            string prefix = key + "\\" + name + "=";
            List<string> lines = File.Exists(RegistryFile) ? File.ReadAllLines(RegistryFile).Where(l => !l.StartsWith(prefix)).ToList() : new List<string>();
            lines.Add(prefix + value);
            File.WriteAllLines(RegistryFile, lines);
        }
    }
}
