using System.IO;

namespace VALBERIO.Sync
{
    /// <summary>
    /// The folder chosen on the Fetch palette to fetch into, kept in the program's settings.
    /// </summary>
    internal static class Workspace
    {
        public static string Folder
        {
            get { return DC.Settings.GetText(XmlNames.xnFetchLocation); }
            set { DC.Settings.Option(XmlNames.xnFetchLocation, value); }
        }

        /// <summary>
        /// True when a fetch folder is kept and it exists.
        /// </summary>
        public static bool HasFolder()
        {
            string folder = Folder;
            return !string.IsNullOrEmpty(folder) && Directory.Exists(folder);
        }

        /// <summary>
        /// The folder a device fetch writes into, with its closing separator: the kept fetch
        /// folder when it exists, else the program's own (Const.FETCH_STORAGE_DIR).
        /// </summary>
        public static string FetchDir()
        {
            return HasFolder() ? Folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar : Const.FETCH_STORAGE_DIR;
        }
    }
}
