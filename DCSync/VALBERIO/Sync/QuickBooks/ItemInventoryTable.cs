using System;
using System.Collections.Generic;
using QBFC13Lib;

namespace VALBERIO.Sync.QuickBooks
{
    /// <summary>
    /// The cache of QuickBooks' inventory items of one company: one row per item, keyed by its list
    /// ID, with the custom fields as further columns and the barcode when the company uses barcodes.
    /// </summary>
    public class ItemInventoryTable : QBTableEx
    {
        public const string TABLE_NAME = "ItemInventory";

        readonly bool m_isBarcodeEnabled;

        public ItemInventoryTable(int id, string dir, bool isBarcodeEnabled)
            : base(id, dir)
        {
            m_isBarcodeEnabled = isBarcodeEnabled;
        }

        public override string GetTableName()
        {
            return TABLE_NAME;
        }

        /// <summary>
        /// The list ID comes first: it is the key.
        /// </summary>
        protected override List<string> GetStandardColumns()
        {
            List<string> cols = new List<string> { "ListID", "FullName", "Name", "SalesDesc", "QuantityOnHand" };
            if (m_isBarcodeEnabled)
                cols.Add("BarCodeValue");
            return cols;
        }

        /// <summary>
        /// Asks for the items of the given status changed since lastModified (all of them when it is
        /// unset), with their custom fields when the table has custom columns.
        /// </summary>
        public override void SetMsgRequest(IMsgSetRequest req, ENActiveStatus status, DateTime lastModified)
        {
            IItemInventoryQuery query = req.AppendItemInventoryQueryRq();
            IListWithClassFilter filter = query.ORListQueryWithOwnerIDAndClass.ListWithClassFilter;
            filter.ActiveStatus.SetValue(status);
            if (lastModified > DateTime.MinValue)
                filter.FromModifiedDate.SetValue(lastModified, false);
            if (_custColIndex != null)
                query.OwnerIDList.Add("0");
        }

        protected override void OnAdd(IQBBase detail)
        {
            IItemInventoryRetList items = (IItemInventoryRetList)detail;
            for (int i = 0; i < items.Count; i++)
                Save(items.GetAt(i));
        }

        /// <summary>
        /// An item made inactive in QuickBooks leaves the cache.
        /// </summary>
        protected override void OnAddUpdateOrDelete(IQBBase detail)
        {
            IItemInventoryRetList items = (IItemInventoryRetList)detail;
            for (int i = 0; i < items.Count; i++)
            {
                IItemInventoryRet item = items.GetAt(i);
                if (item.IsActive != null && !item.IsActive.GetValue())
                    OnDelete(GetVal(item.ListID));
                else
                    Save(item);
            }
        }

        /// <summary>
        /// Updates the item's row, or inserts it when there is none.
        /// </summary>
        private void Save(IItemInventoryRet item)
        {
            int std = 5;
            _rowBuffer[0] = GetVal(item.ListID);
            _rowBuffer[1] = GetVal(item.FullName);
            _rowBuffer[2] = GetVal(item.Name);
            _rowBuffer[3] = GetVal(item.SalesDesc);
            _rowBuffer[4] = GetVal(item.QuantityOnHand);
            if (m_isBarcodeEnabled)
                _rowBuffer[std++] = GetVal(item.BarCodeValue);
            SetCustomData(std, item.DataExtRetList);
            if (DB.Update(_rowBuffer, _rowBuffer[0]) == 0)
                DB.Insert(_rowBuffer);
        }
    }
}
