using QBFC13Lib;

namespace VALBERIO.Sync.QuickBooks
{
    /// <summary>
    /// All functionality that is specific to QBMasterDb
    /// </summary>
    public abstract class QBDbAbstract
    {
        /// <summary>
        /// Deletes all db files related to all tables.
        /// </summary>
        public abstract void QBDeleteDbFiles();
        /// <summary>
        /// Adds all information read from objType to its associated db.
        /// </summary>
        public abstract void QBAdd(QBFC13Lib.ENObjectType objType, QBFC13Lib.IQBBase detail);
        /// <summary>
        /// Removes the row with the given list ID from the table that matches the delete type.
        /// </summary>
        public abstract void QBDelete(QBFC13Lib.ENListDelType delType, string listID);
        public abstract void QBModify(QBFC13Lib.ENObjectType objType, QBFC13Lib.IQBBase detail);
        /// <summary>
        /// Appends each table's query for the given status and modified-since date to the request.
        /// </summary>
        public abstract void QBSetQuery(QBFC13Lib.IMsgSetRequest req, QBFC13Lib.ENActiveStatus status, System.DateTime lastModified);
        /// <summary>
        /// Returns true if any table's columns differ from the stored schema.
        /// </summary>
        public abstract bool QBInit(string[] customColumns);
    }
}
