namespace VALBERIO.Suite.Properties
{
    /// <summary>
    /// Suite file names; Manager prefixes each with the acronym.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Default suite file name, ex: DCSuite.act.
        /// </summary>
        internal static string STORAGE_FILE_PATH { get { return "Suite.act"; } }

        /// <summary>
        /// Name in the open/save dialog filter, ex: "DC Suite files (*.act)".
        /// </summary>
        internal static string STORAGE_FILE_NAME { get { return " Suite"; } }
    }
}
