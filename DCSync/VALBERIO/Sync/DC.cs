using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The program's shared entry points: the main window, its modified marks, DC Sync's own
    /// registry values, the retail mode and the licence checks.
    /// </summary>
    public static class DC
    {
        static string retailMode = "Program Setup";

        public static Form GetMainForm()
        {
            return (Form)VALBERIOMsgBox.MainInstance;
        }

        /// <summary>
        /// Marks the main window tab named tabName as modified or not.
        /// </summary>
        public static void ShowModifiedStatus(bool modified, string tabName)
        {
            MainForm form = GetMainForm() as MainForm;
            if (form != null)
            {
                form.ShowModifiedStatus(modified, tabName);
            }
        }

        /// <summary>
        /// "Program Setup" while suites are edited in the program setup; "2K11" after the retail
        /// upload was declined.
        /// </summary>
        public static string RetailMode()
        {
            return retailMode;
        }

        public static void RetailMode(string mode)
        {
            retailMode = mode;
        }

        /// <summary>
        /// This copy has no licence and none is made: syncing is not allowed.
        /// </summary>
        public static bool IsSyncAllowed()
        {
            return false;
        }

        /// <summary>
        /// This copy has no licence: the trial is over.
        /// </summary>
        public static bool IsTrialExpired()
        {
            return true;
        }

        /// <summary>
        /// Enables or disables the main window's controls (not the progress view) while a device
        /// operation runs; callable from any thread.
        /// </summary>
        public static void SetUIEnabled(bool enabled)
        {
            Form form = GetMainForm();
            if (form == null || form.IsDisposed || !form.IsHandleCreated) return;
            Action set = () => { foreach (Control c in form.Controls) if (!(c is TaskReport.View)) c.Enabled = enabled; };
            if (form.InvokeRequired) form.BeginInvoke(set); else set();
        }

        /// <summary>"major.minor.build" (or "major.minor" when the version has no build part).</summary>
        public static string GetDecimalVersion(Version version)
        {
            return version.ToString(version.Build >= 0 ? 3 : 2);
        }

        /// <summary>The device program's version as kept in the device registry, from a file version.</summary>
        public static string GetApiVersion(string fileVersion)
        {
            return GetDecimalVersion(new Version(fileVersion));
        }

        /// <summary>
        /// DC Sync's settings: flags, options and texts kept as values of DCRegistry.
        /// </summary>
        public static class Settings
        {
            public static string GetText(string name) { return DCRegistry.ReadString(name); }

            public static bool Option(string name) { return GetText(name) == bool.TrueString; }

            public static void Option(string name, bool value) { DCRegistry.WriteString(name, value.ToString()); }

            public static void Option(string name, string value) { DCRegistry.WriteString(name, value); }

            public static bool GetFlag(string name) { return Option(name); }

            public static void SetFlag(string name, bool value) { Option(name, value); }

            /// <summary>Set once the connection helper has run: the next connection checks the device program.</summary>
            public static bool GetNeedsToLoadSyncApp() { return GetFlag(DesktopConnectSuite.Properties.Load.RapiManager.SyncAppFlag); }
        }

        /// <summary>
        /// DC Sync's own values under HKEY_CURRENT_USER\Software\COMPANY\NAME.
        /// </summary>
        public static class DCRegistry
        {
            static string KeyPath { get { return @"Software\" + Const.COMPANY + "\\" + Const.NAME; } }

            public static string ReadString(string name)
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
                {
                    object value = (key == null) ? null : key.GetValue(name);
                    return (value == null) ? string.Empty : value.ToString();
                }
            }

            public static void WriteString(string name, string value)
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
                {
                    key.SetValue(name, value ?? string.Empty);
                }
            }
        }
    }
}
