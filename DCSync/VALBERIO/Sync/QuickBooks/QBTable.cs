using VALBERIO.Dashboard;
using VALBERIO.Database2;

namespace VALBERIO.Sync.QuickBooks
{
    /// <summary>
    /// One QuickBooks list cached for one company (its ID in the company registry), found by file and
    /// table name like a lookup file.
    /// </summary>
    public abstract class QBTable : IDbSearchFile
    {
        readonly int m_id;

        protected QBTable(int id)
        {
            m_id = id;
        }

        public int ID { get { return m_id; } }

        /// <summary>
        /// The table name and the company ID, so ItemInventory of company 3 is ItemInventory-3.db.
        /// </summary>
        public string RealFileName { get { return GetFileName(GetTableName(), m_id); } }

        /// <summary>
        /// A cache of QuickBooks is only read on the device.
        /// </summary>
        public LookupFlags Flags { get { return LookupFlags.Read; } }

        public abstract string GetTableName();

        internal static string GetFileName(string tableName, int id)
        {
            return tableName + "-" + id + DbSafe.DB_EXT_DOT;
        }
    }
}
