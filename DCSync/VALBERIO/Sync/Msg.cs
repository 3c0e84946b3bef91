namespace VALBERIO.Sync
{
    /// <summary>
    /// Texts the Fetch palette and the fetch view show.
    /// </summary>
    internal static class Msg
    {
        public const string Location = "Select the folder to fetch the device's data into.";
        public const string BackupWarning = "Before each fetch, the files already in the fetch folder are copied into a backup folder beside them. This takes time and disk space.\n\nCreate a backup of your files on each fetch?";
        public const string BackupCaption = "Backup";
        public const string TemplateCaption = "Template";
    }
}
