using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using QBFC13Lib;

namespace VALBERIO.Sync.QuickBooks
{
    /// <summary>
    /// The requests DC Sync sends to QuickBooks: reading the lists into a company's cache, and
    /// adding an inventory adjustment.
    /// </summary>
    public static class QBRequests
    {
        /// <summary>
        /// Reads the custom field names for the tables' columns, then every list change since
        /// lastSynced into the cache, and moves lastSynced to the time the reading began. With no
        /// lastSynced, or when the columns changed, the cache is read anew.
        /// </summary>
        public static void GetData(QBConnect conn, ref DateTime lastSynced, QBMasterDb db)
        {
            conn.GetRequest().AppendDataExtDefQueryRq();
            List<string> custom = new List<string>();
            IDataExtDefRetList defs = Do(conn) as IDataExtDefRetList;
            for (int i = 0; defs != null && i < defs.Count; i++)
                custom.Add(defs.GetAt(i).DataExtName.GetValue());
            if (db.QBInit(custom.Count > 0 ? custom.ToArray() : null))
            {
                db.QBDeleteDbFiles();
                lastSynced = DateTime.MinValue;
            }

            DateTime started = DateTime.Now;
            bool full = lastSynced == DateTime.MinValue;
            // A full read takes the active entries; a later one also the inactive, to remove them.
            db.QBSetQuery(conn.GetRequest(), full ? ENActiveStatus.asActiveOnly : ENActiveStatus.asAll, lastSynced);
            for (IQBBase detail = Do(conn); detail != null; detail = conn.GetNextResponseDetail())
            {
                if (full)
                    db.QBAdd(detail.Type.GetValue(), detail);
                else
                    db.QBModify(detail.Type.GetValue(), detail);
            }

            if (!full)
            {
                IListDeletedQuery query = conn.GetRequest().AppendListDeletedQueryRq();
                foreach (ENListDelType type in QBTableEx.GetListDelType())
                    query.ListDelTypeList.Add(type);
                query.DeletedDateRangeFilter.FromDeletedDate.SetValue(lastSynced, false);
                IListDeletedRetList deleted = Do(conn) as IListDeletedRetList;
                for (int i = 0; deleted != null && i < deleted.Count; i++)
                    db.QBDelete(deleted.GetAt(i).ListDelType.GetValue(), deleted.GetAt(i).ListID.GetValue());
            }
            lastSynced = started;
        }

        /// <summary>
        /// Adds one inventory adjustment to the account: a line per row, the item by its list ID
        /// (else by its full name in ItemRef) and the quantity difference in QtyDifference.
        /// </summary>
        public static void DoInventoryAdjust(QBConnect conn, string account, DataTable table)
        {
            IInventoryAdjustmentAdd add = conn.GetRequest().AppendInventoryAdjustmentAddRq();
            add.AccountRef.FullName.SetValue(account);
            foreach (DataRow row in table.Rows)
            {
                IInventoryAdjustmentLineAdd line = add.InventoryAdjustmentLineAddList.Append();
                string listID = table.Columns.Contains("ListID") ? Convert.ToString(row["ListID"]) : null;
                if (!String.IsNullOrEmpty(listID))
                    line.ItemRef.ListID.SetValue(listID);
                else
                    line.ItemRef.FullName.SetValue(Convert.ToString(row["ItemRef"]));
                line.ORTypeAdjustment.QuantityAdjustment.ORQuantityAdjustment.QuantityDifference.SetValue(
                    Convert.ToDouble(row["QtyDifference"], CultureInfo.InvariantCulture));
            }
            conn.DoRequests();
        }

        /// <summary>
        /// Sends the request and returns the first response detail; null when QuickBooks found
        /// nothing (status 1).
        /// </summary>
        private static IQBBase Do(QBConnect conn)
        {
            try
            {
                conn.DoRequests();
            }
            catch (QBResponseException ex)
            {
                if (ex.StatusCode != 1)
                    throw;
                return null;
            }
            return conn.GetNextResponseDetail();
        }
    }
}
