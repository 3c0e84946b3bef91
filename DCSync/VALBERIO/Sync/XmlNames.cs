namespace VALBERIO.Sync
{
    /// <summary>
    /// Names of the values kept in the program's settings (DC.Settings) for the next start.
    /// </summary>
    internal static class XmlNames
    {
        /// <summary>The folder the Fetch palette fetches into.</summary>
        public const string xnFetchLocation = "FetchLocation";
        /// <summary>"Create backup of my files" on the Fetch palette.</summary>
        public const string xnFetchBackup = "FetchBackup";
        /// <summary>"Show download result after fetch" on the Fetch palette.</summary>
        public const string xnFetchResult = "FetchResult";
        /// <summary>"Convert ... into compressed (.zip) files after fetch" on the Fetch palette.</summary>
        public const string xnFetchZip = "FetchZip";
    }
}
