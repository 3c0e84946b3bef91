// Stand-in for a QuickBooks Desktop company file (.QBW) and the work QuickBooks does on it for the
// QBFC13Lib requests DC Sync sends: the host query, custom field definitions, inventory items, the
// deleted-list query and inventory adjustments. The file is XML (its layout: QBSessionManager.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace QBFC13Lib
{
    internal sealed class QBCompanyFile
    {
        public const int NoMatch = 1;
        public const string NoMatchMessage = "A query request did not find a matching object in QuickBooks";
        public const int InvalidReference = 3140;
        public const int SaveError = 3180;

        readonly string _path;
        public readonly XElement Root;

        public QBCompanyFile(string path)
        {
            _path = path;
            Root = XDocument.Load(path).Root;
        }

        public string Country { get { return (string)Root.Attribute("Country") ?? "US"; } }

        public void Save()
        {
            Root.Document.Save(_path);
        }

        public XElement Find(string element, IQBBaseRef reference)
        {
            string id = Get(reference.ListID), name = Get(reference.FullName);
            return Root.Elements(element).FirstOrDefault(e =>
                id != null ? (string)e.Attribute("ListID") == id : name != null && (string)e.Attribute("FullName") == name);
        }

        public static string Get(IQBStringType v) { QBValue<string> q = (QBValue<string>)v; return q.IsSet ? q.Value : null; }
        public static string Get(IQBIDType v) { QBValue<string> q = (QBValue<string>)v; return q.IsSet ? q.Value : null; }

        public static IQBStringType Str(XAttribute a) { return a == null ? null : new QBValue<string>(a.Value); }

        public static DateTime Time(XElement e, string name)
        {
            XAttribute a = e.Attribute(name);
            return a == null ? DateTime.MinValue : DateTime.Parse(a.Value, CultureInfo.InvariantCulture);
        }

        public static double Quantity(XElement e)
        {
            XAttribute a = e.Attribute("QuantityOnHand");
            return a == null ? 0 : double.Parse(a.Value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>One request of a message set; QuickBooks answers it with one response.</summary>
    internal abstract class QBRequest
    {
        public abstract IResponse Do(QBCompanyFile co);
    }

    internal sealed class QBMsgSetRequest : List<QBRequest>, IMsgSetRequest, IRqAttributes, IRequestList
    {
        public readonly string Country;
        public QBMsgSetRequest(string country) { Country = country; }
        public ENRqOnError OnError { get; set; }
        public IRqAttributes Attributes { get { return this; } }
        public IRequestList RequestList { get { return this; } }
        public void ClearRequests() { Clear(); }
        T Append<T>(T rq) where T : QBRequest { Add(rq); return rq; }
        public IHostQuery AppendHostQueryRq() { return Append(new HostQuery()); }
        public IDataExtDefQuery AppendDataExtDefQueryRq() { return Append(new DataExtDefQuery()); }
        public IItemInventoryQuery AppendItemInventoryQueryRq() { return Append(new ItemInventoryQuery()); }
        public IListDeletedQuery AppendListDeletedQueryRq() { return Append(new ListDeletedQuery()); }
        public IInventoryAdjustmentAdd AppendInventoryAdjustmentAddRq() { return Append(new InventoryAdjustmentAdd()); }
    }

    internal sealed class HostQuery : QBRequest, IHostQuery
    {
        public override IResponse Do(QBCompanyFile co)
        {
            QBRet ret = new QBRet(ENObjectType.otHost) { Country = new QBValue<string>(co.Country) };
            return new QBResponse(ENResponseType.rtHostQueryRs, 0, "Status OK", ret);
        }
    }

    internal sealed class DataExtDefQuery : QBRequest, IDataExtDefQuery
    {
        public override IResponse Do(QBCompanyFile co)
        {
            QBRetList list = new QBRetList(ENObjectType.otDataExtDef);
            // Only DataExtName is filled in this stub; QuickBooks also returns each definition's
            // owner ID and type.
            foreach (XElement e in co.Root.Elements("DataExtDef"))
                list.Add(new QBRet(ENObjectType.otDataExtDef) { DataExtName = QBCompanyFile.Str(e.Attribute("Name")) });
            if (list.Count == 0)
                return new QBResponse(ENResponseType.rtDataExtDefQueryRs, QBCompanyFile.NoMatch, QBCompanyFile.NoMatchMessage, null);
            return new QBResponse(ENResponseType.rtDataExtDefQueryRs, 0, "Status OK", list);
        }
    }

    internal sealed class ItemInventoryQuery : QBRequest, IItemInventoryQuery, IORListQueryWithOwnerIDAndClass, IListWithClassFilter
    {
        readonly QBValue<ENActiveStatus> _status = new QBValue<ENActiveStatus>();
        readonly QBValue<DateTime> _from = new QBValue<DateTime>();
        readonly QBList<string> _owners = new QBList<string>();
        public IORListQueryWithOwnerIDAndClass ORListQueryWithOwnerIDAndClass { get { return this; } }
        public IListWithClassFilter ListWithClassFilter { get { return this; } }
        public IQBENActiveStatusType ActiveStatus { get { return _status; } }
        public IQBDateTimeType FromModifiedDate { get { return _from; } }
        public IBSTRList OwnerIDList { get { return _owners; } }

        public override IResponse Do(QBCompanyFile co)
        {
            // QuickBooks returns active items only unless asked otherwise.
            ENActiveStatus status = _status.IsSet ? _status.Value : ENActiveStatus.asActiveOnly;
            QBRetList list = new QBRetList(ENObjectType.otItem);
            foreach (XElement e in co.Root.Elements("ItemInventory"))
            {
                bool active = (bool?)e.Attribute("IsActive") ?? true;
                // Only asActiveOnly filters here, so asInactiveOnly also returns active items in
                // this stub, while QuickBooks returns inactive items only.
                if (status == ENActiveStatus.asActiveOnly && !active)
                    continue;
                DateTime modified = QBCompanyFile.Time(e, "TimeModified");
                if (_from.IsSet && modified < _from.Value)
                    continue;
                QBRet ret = new QBRet(ENObjectType.otItem)
                {
                    ListID = new QBValue<string>((string)e.Attribute("ListID")),
                    TimeModified = new QBValue<DateTime>(modified),
                    Name = QBCompanyFile.Str(e.Attribute("Name")),
                    FullName = QBCompanyFile.Str(e.Attribute("FullName")),
                    IsActive = new QBValue<bool>(active),
                    SalesDesc = QBCompanyFile.Str(e.Attribute("SalesDesc")),
                    QuantityOnHand = new QBValue<double>(QBCompanyFile.Quantity(e)),
                    BarCodeValue = QBCompanyFile.Str(e.Attribute("BarCodeValue")),
                };
                // Custom fields come back only for the owner IDs asked for; 0 is the public owner.
                if (_owners.Contains("0") && e.Elements("DataExt").Any())
                {
                    QBRetList ext = new QBRetList(ENObjectType.otDataExtDef);
                    foreach (XElement x in e.Elements("DataExt"))
                        ext.Add(new QBRet(ENObjectType.otDataExtDef) { DataExtName = QBCompanyFile.Str(x.Attribute("Name")), DataExtValue = QBCompanyFile.Str(x.Attribute("Value")) });
                    ret.DataExtRetList = ext;
                }
                list.Add(ret);
            }
            if (list.Count == 0)
                return new QBResponse(ENResponseType.rtItemInventoryQueryRs, QBCompanyFile.NoMatch, QBCompanyFile.NoMatchMessage, null);
            return new QBResponse(ENResponseType.rtItemInventoryQueryRs, 0, "Status OK", list);
        }
    }

    internal sealed class ListDeletedQuery : QBRequest, IListDeletedQuery, IDeletedDateRangeFilter
    {
        readonly QBList<ENListDelType> _types = new QBList<ENListDelType>();
        readonly QBValue<DateTime> _from = new QBValue<DateTime>();
        public IENListDelTypeList ListDelTypeList { get { return _types; } }
        public IDeletedDateRangeFilter DeletedDateRangeFilter { get { return this; } }
        public IQBDateTimeType FromDeletedDate { get { return _from; } }

        public override IResponse Do(QBCompanyFile co)
        {
            if (_types.Count == 0)
                return new QBResponse(ENResponseType.rtListDeletedQueryRs, 3000, "The ListDelType is missing.", null);
            QBRetList list = new QBRetList(ENObjectType.otListDeleted);
            foreach (XElement e in co.Root.Elements("ListDeleted"))
            {
                ENListDelType type = (ENListDelType)Enum.Parse(typeof(ENListDelType), (string)e.Attribute("ListDelType"));
                if (!_types.Contains(type) || (_from.IsSet && QBCompanyFile.Time(e, "TimeDeleted") < _from.Value))
                    continue;
                list.Add(new QBRet(ENObjectType.otListDeleted)
                {
                    ListDelType = new QBValue<ENListDelType>(type),
                    ListID = new QBValue<string>((string)e.Attribute("ListID")),
                });
            }
            if (list.Count == 0)
                return new QBResponse(ENResponseType.rtListDeletedQueryRs, QBCompanyFile.NoMatch, QBCompanyFile.NoMatchMessage, null);
            return new QBResponse(ENResponseType.rtListDeletedQueryRs, 0, "Status OK", list);
        }
    }

    internal sealed class QBBaseRef : IQBBaseRef
    {
        public IQBIDType ListID { get; } = new QBValue<string>();
        public IQBStringType FullName { get; } = new QBValue<string>();
    }

    internal sealed class InventoryAdjustmentAdd : QBRequest, IInventoryAdjustmentAdd, IInventoryAdjustmentLineAddList
    {
        sealed class Line : IInventoryAdjustmentLineAdd, IORTypeAdjustment, IQuantityAdjustment, IORQuantityAdjustment
        {
            public readonly QBValue<double> Difference = new QBValue<double>();
            public IQBBaseRef ItemRef { get; } = new QBBaseRef();
            public IORTypeAdjustment ORTypeAdjustment { get { return this; } }
            public IQuantityAdjustment QuantityAdjustment { get { return this; } }
            public IORQuantityAdjustment ORQuantityAdjustment { get { return this; } }
            public IQBQuanType QuantityDifference { get { return Difference; } }
        }

        readonly List<Line> _lines = new List<Line>();
        public IQBBaseRef AccountRef { get; } = new QBBaseRef();
        public IInventoryAdjustmentLineAddList InventoryAdjustmentLineAddList { get { return this; } }
        public int Count { get { return _lines.Count; } }
        public IInventoryAdjustmentLineAdd Append() { Line l = new Line(); _lines.Add(l); return l; }

        public override IResponse Do(QBCompanyFile co)
        {
            const ENResponseType rt = ENResponseType.rtInventoryAdjustmentAddRs;
            XElement account = co.Find("Account", AccountRef);
            if (account == null)
                return new QBResponse(rt, QBCompanyFile.InvalidReference, "There is an invalid reference to QuickBooks Account \"" +
                    (QBCompanyFile.Get(AccountRef.FullName) ?? QBCompanyFile.Get(AccountRef.ListID)) + "\" in the InventoryAdjustment.", null);
            if (_lines.Count == 0)
                return new QBResponse(rt, QBCompanyFile.SaveError, "There was an error when saving a InventoryAdjustment: it has no lines.", null);
            // Every line is checked before any quantity changes, so a bad line changes nothing.
            List<XElement> items = new List<XElement>();
            foreach (Line l in _lines)
            {
                XElement item = co.Find("ItemInventory", l.ItemRef);
                if (item == null || !((bool?)item.Attribute("IsActive") ?? true))
                    return new QBResponse(rt, QBCompanyFile.InvalidReference, "There is an invalid reference to QuickBooks Item \"" +
                        (QBCompanyFile.Get(l.ItemRef.FullName) ?? QBCompanyFile.Get(l.ItemRef.ListID)) + "\" in the InventoryAdjustment line.", null);
                if (!l.Difference.IsSet)
                    return new QBResponse(rt, QBCompanyFile.SaveError, "There was an error when saving a InventoryAdjustment: a line has no quantity.", null);
                items.Add(item);
            }
            string now = DateTime.Now.ToString("s", CultureInfo.InvariantCulture);
            // In this stub a TxnID is the number of stored adjustments plus one; QuickBooks
            // assigns its own transaction IDs.
            string txnID = (co.Root.Elements("InventoryAdjustment").Count() + 1).ToString(CultureInfo.InvariantCulture);
            XElement txn = new XElement("InventoryAdjustment", new XAttribute("TxnID", txnID),
                new XAttribute("AccountRef", (string)account.Attribute("FullName")), new XAttribute("TimeCreated", now));
            for (int i = 0; i < items.Count; i++)
            {
                double qty = QBCompanyFile.Quantity(items[i]) + _lines[i].Difference.Value;
                items[i].SetAttributeValue("QuantityOnHand", qty.ToString(CultureInfo.InvariantCulture));
                items[i].SetAttributeValue("TimeModified", now);
                txn.Add(new XElement("Line", new XAttribute("ItemRef", (string)items[i].Attribute("FullName")),
                    new XAttribute("QuantityDifference", _lines[i].Difference.Value.ToString(CultureInfo.InvariantCulture))));
            }
            co.Root.Add(txn);
            co.Save();
            QBRet ret = new QBRet(ENObjectType.otInventoryAdjustment) { TxnID = new QBValue<string>(txnID) };
            return new QBResponse(rt, 0, "Status OK", ret);
        }
    }
}
