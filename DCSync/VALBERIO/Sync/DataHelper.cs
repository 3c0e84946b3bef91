using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VALBERIO.Dashboard;
using VALBERIO.kit;
using VALBERIO.Suite;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The Fetch palette's jobs on the fetch folder (Workspace) and the device connection
    /// (Program.RapiManager).
    /// </summary>
    internal static class DataHelper
    {
        /// <summary>
        /// Takes the folder typed in the palette's location box as the fetch folder when it exists
        /// and is not the kept one already; false otherwise.
        /// </summary>
        public static bool SetLocation()
        {
            ContainerData cntr = ContainerData.GetInstance();
            string folder = cntr.Location;
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder) || folder == Workspace.Folder)
                return false;
            cntr.Location = folder;
            return true;
        }

        /// <summary>
        /// The data files of the active app among those the device listed; null without an active
        /// app.
        /// </summary>
        public static IContainerData GetActiveApp()
        {
            AppInfo app = Manager.appInfo;
            if (app == null)
                return null;
            ContainerData cntr = ContainerData.GetInstance();
            cntr.SetItems(Program.RapiManager.GetSyncInfo().GetTasks()
                .Where(f => f.App != null && f.App.AppName == app.AppName).ToList());
            return cntr;
        }

        /// <summary>
        /// Fetches the device's data files (RapiManagerClass.CheckDevCon) into the fetch folder.
        /// Quiet: with no device connected, nothing is said or done.
        /// </summary>
        public static bool FetchWorker(bool quiet)
        {
            RapiManagerClass rapi = Program.RapiManager;
            if (quiet && !rapi.GetRetrievingData())
                return false;
            // No table, no existing database, no settings update, capture fields in their order.
            return rapi.CheckDevCon(new List<object> { null, false, false, true });
        }

        /// <summary>
        /// Copies the files of folder into a new folder Backup\yyyyMMdd_HHmmss in it; null when
        /// there is nothing to copy.
        /// </summary>
        public static string Backup(string folder)
        {
            string[] files = Directory.GetFiles(folder);
            if (files.Length == 0)
                return null;
            string backup = Path.Combine(Path.Combine(folder, "Backup"), DateTime.Now.ToString("yyyyMMdd_HHmmss"));
            ToolKit.CreateDirAsNeeded(backup);
            foreach (string file in files)
                File.Copy(file, Path.Combine(backup, Path.GetFileName(file)), true);
            return backup;
        }

        /// <summary>
        /// Replaces each file the fetch wrote into folder (since start) by a .zip holding it.
        /// </summary>
        public static void ZipFetched(string folder, DateTime start)
        {
            foreach (string file in Directory.GetFiles(folder))
            {
                if (File.GetLastWriteTime(file) < start
                    || string.Equals(Path.GetExtension(file), ".zip", StringComparison.OrdinalIgnoreCase))
                    continue;
                ToolKit.CompressFiles(new[] { file }, Path.ChangeExtension(file, ".zip"));
                File.Delete(file);
            }
        }
    }
}
