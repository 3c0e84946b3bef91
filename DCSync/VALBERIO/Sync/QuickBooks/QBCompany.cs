using System;
using VALBERIO.QuickBooks;

namespace VALBERIO.Sync.QuickBooks
{
    /// <summary>
    /// The company file an app is attached to: its ID in the company registry, when its lists were
    /// last read, and the flags of its cache. A change of any of them calls OnModified.
    /// </summary>
    public class QBCompany
    {
        string m_companyFile;
        int m_id;
        DateTime m_lastUpdated;
        LookupFlags m_flags;

        public string CompanyFile
        {
            get { return m_companyFile; }
            set { if (m_companyFile != value) { m_companyFile = value; OnModified(); } }
        }

        public int ID
        {
            get { return m_id; }
            set { if (m_id != value) { m_id = value; OnModified(); } }
        }

        public DateTime LastUpdated
        {
            get { return m_lastUpdated; }
            set { if (m_lastUpdated != value) { m_lastUpdated = value; OnModified(); } }
        }

        public LookupFlags Flags
        {
            get { return m_flags; }
            set { if (m_flags != value) { m_flags = value; OnModified(); } }
        }

        protected virtual void OnModified()
        {
        }

        /// <summary>
        /// The cache files an app of this type takes into app storage (QB.ImportNew copies them);
        /// null for a type that takes none.
        /// </summary>
        public string[] GetDbFilenames(QBAppType type)
        {
            if (type == QBAppType.InvAdj)
                return new string[] { QBTable.GetFileName(ItemInventoryTable.TABLE_NAME, ID) };
            return null;
        }
    }
}
