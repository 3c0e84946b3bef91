/*
 * Builds the query, SQLite table layout and capture fields for inventory adjustments.
 * GetSelectQuery starts from a join of InventoryAdjustment to Customer, and GetTable lays out a
 * SQLite table named after AppName. GetInsertQuery reads each row but produces no insert
 * statement. The static SetCaptureFields registers four capture fields on a QBAppInfo.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.Common;

using VALBERIO.Database2;
using VALBERIO.Dashboard;
using VALBERIO.Sync;
using VALBERIO.QuickBooks;
using RALNEZO.QB;

namespace RALNEZO.QB.QBDbCache
{
    public class InventoryAdjustFile : QBDataFile
    {
        /// <summary>
        /// Each selected column is aliased to a column name used in GetTable. The inner join on
        /// CustomerRef = Id leaves out adjustments with no matching customer.
        /// </summary>
        const string SEL_QRY_BASE = @"SELECT I.FullName 'ItemRef',
 C.FullName 'CustomerRef',
 I.QuantityOnHand 'QtyDifference'
 FROM InventoryAdjustment I
 JOIN Customer C ON I.CustomerRef = C.Id";

        public InventoryAdjustFile(NetDCDataFile file, string dir) : base(file,dir) { }

        public override string GetSelectQuery()
        {
            StringBuilder qry = new StringBuilder(SEL_QRY_BASE);
            // The pieces are joined with empty strings between them, so the result is the base
            // query followed directly by ListID, ItemRef, AppName and ListID.
            return qry.Append("ListID").Append("").Append("ItemRef").Append("").Append(AppName).Append("").Append("ListID").ToString();
        }

        public override SQLiteTable GetTable(SQLiteHandler db)
        {
            // The table takes its name from AppName, the same value appended to the select query.
            SQLiteTable t = new SQLiteTable(db, AppName);
            t.SetPrimaryKey(new SQLiteColumn("ItemRef"));
            t.Add(new SQLiteColumn("ListID"));
            t.Add(new SQLiteColumn("CustomerRef"));
            t.Add(new SQLiteColumn("QtyDifference"));
            t.Add(new SQLiteColumn("Column4"));
            t.Add(new SQLiteColumn("ItemRef"));
            t.Add(new SQLiteColumn("Column6"));
            return t;
        }


        public override string GetInsertQuery(DbDataReader reader)
        {
            // Nothing to be done
            reader.GetValue(0).ToString();
            reader.GetValue(1).ToString();
            Convert.ToDouble(reader.GetValue(2));
            return null;
        }




        #region QBApp Related Static Methods
        // This method sets all the capture fields linked to this app
        public static void SetCaptureFields(QBAppInfo appInfo)
        {
            // Customer Name
            AppFieldInfo f = new AppFieldInfo(appInfo, AllowedInputType.Aesthetic, "CustomerRef", 2, ControlType.ReadOnly, "CustomerRef", 1, 50,
                1, DefaultValType.Query, null, FieldFlags.GeneratesHeaderCapPage, LockType.Unlocked);
            // Fields are added in the order customer, item, quantity, list ID; of these, only the
            // quantity field also carries CaptureRep.
            appInfo.Fields.Add(f);
            // inventory Item
            f = new AppFieldInfo(appInfo, AllowedInputType.Aesthetic, "ItemRef", 3, ControlType.ComboBox, "ItemRef", 2, 50,
                1, DefaultValType.NeverDefault, null, FieldFlags.GeneratesHeaderCapPage, LockType.LockOnHeaderMatched);
            appInfo.Fields.Add(f);
            // Adjustment to qty
            f = new AppFieldInfo(appInfo, AllowedInputType.Number100P, null, 0, ControlType.Numeric, "QtyDifference", 3, 2,
                14, DefaultValType.QueryColumn, "QtyDifference", FieldFlags.CaptureRep | FieldFlags.GeneratesHeaderCapPage, LockType.Unlocked);
            appInfo.Fields.Add(f);
            // list ID
            f = new AppFieldInfo(appInfo, AllowedInputType.Number100P, "ListID", 1, ControlType.Invisible, "ListID", 4, 50,
                1, DefaultValType.QueryColumn, "ListID", FieldFlags.GeneratesHeaderCapPage, LockType.Unlocked);
            appInfo.Fields.Add(f);
        }





        #endregion

    }
}
