using VALBERIO.Sync;

namespace VALBERIO.Suite
{
    internal enum QBConfigMode
    {
        None,
        Retail2K11,
        Retail2K20
    }

    /// <summary>
    /// The QuickBooks retail mode of the sync configuration, held in DC.RetailMode().
    /// </summary>
    internal static class QBConfig
    {
        public static QBConfigMode Mode()
        {
            switch (DC.RetailMode())
            {
                case "2K11":
                    return QBConfigMode.Retail2K11;
                case "2K20":
                    return QBConfigMode.Retail2K20;
                default:
                    return QBConfigMode.None;
            }
        }

        /// <summary>
        /// Puts the suite settings in retail mode and saves the suite through Save As.
        /// </summary>
        public static void Upload()
        {
            if (Mode() == QBConfigMode.None)
            {
                DC.RetailMode("2K20");
            }
            Manager.SaveAppStorageFileAs();
        }
    }
}
