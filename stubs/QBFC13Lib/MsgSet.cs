// Stand-in for the request and response interfaces of QBFC13Lib (QuickBooks Foundation Class 13
// COM library of QuickBooks Desktop): a message set of requests, the responses QuickBooks gives for
// them and the objects they return. Only the members DC Sync calls.
using System;
using System.Collections.Generic;

namespace QBFC13Lib
{
    public interface IQBBase { IQBENObjectTypeType Type { get; } }
    public interface IRqAttributes { ENRqOnError OnError { get; set; } }
    public interface IRequestList { int Count { get; } }
    public interface IMsgSetRequest
    {
        IRqAttributes Attributes { get; }
        IRequestList RequestList { get; }
        void ClearRequests();
        IHostQuery AppendHostQueryRq();
        IDataExtDefQuery AppendDataExtDefQueryRq();
        IItemInventoryQuery AppendItemInventoryQueryRq();
        IListDeletedQuery AppendListDeletedQueryRq();
        IInventoryAdjustmentAdd AppendInventoryAdjustmentAddRq();
    }
    public interface IMsgSetResponse { IResponseList ResponseList { get; } }
    public interface IResponseList { int Count { get; } IResponse GetAt(int index); }
    public interface IResponse
    {
        int StatusCode { get; }
        string StatusMessage { get; }
        string StatusSeverity { get; }
        IQBENResponseTypeType Type { get; }
        IQBBase Detail { get; }
    }

    public interface IHostQuery { }
    public interface IHostRet : IQBBase { IQBStringType Country { get; } }

    public interface IDataExtDefQuery { }
    public interface IDataExtDefRetList : IQBBase { int Count { get; } IDataExtDefRet GetAt(int index); }
    public interface IDataExtDefRet : IQBBase { IQBStringType DataExtName { get; } }
    public interface IDataExtRetList { int Count { get; } IDataExtRet GetAt(int index); }
    public interface IDataExtRet { IQBStringType DataExtName { get; } IQBStringType DataExtValue { get; } }

    public interface IItemInventoryQuery
    {
        IORListQueryWithOwnerIDAndClass ORListQueryWithOwnerIDAndClass { get; }
        IBSTRList OwnerIDList { get; }
    }
    public interface IORListQueryWithOwnerIDAndClass { IListWithClassFilter ListWithClassFilter { get; } }
    public interface IListWithClassFilter
    {
        IQBENActiveStatusType ActiveStatus { get; }
        IQBDateTimeType FromModifiedDate { get; }
    }
    public interface IItemInventoryRetList : IQBBase { int Count { get; } IItemInventoryRet GetAt(int index); }
    public interface IItemInventoryRet : IQBBase
    {
        IQBIDType ListID { get; }
        IQBDateTimeType TimeModified { get; }
        IQBStringType Name { get; }
        IQBStringType FullName { get; }
        IQBBoolType IsActive { get; }
        IQBStringType SalesDesc { get; }
        IQBQuanType QuantityOnHand { get; }
        IQBStringType BarCodeValue { get; }
        IDataExtRetList DataExtRetList { get; }
    }

    public interface IListDeletedQuery
    {
        IENListDelTypeList ListDelTypeList { get; }
        IDeletedDateRangeFilter DeletedDateRangeFilter { get; }
    }
    public interface IDeletedDateRangeFilter { IQBDateTimeType FromDeletedDate { get; } }
    public interface IListDeletedRetList : IQBBase { int Count { get; } IListDeletedRet GetAt(int index); }
    public interface IListDeletedRet : IQBBase { IQBENListDelTypeType ListDelType { get; } IQBIDType ListID { get; } }

    public interface IQBBaseRef { IQBIDType ListID { get; } IQBStringType FullName { get; } }
    public interface IInventoryAdjustmentAdd
    {
        IQBBaseRef AccountRef { get; }
        IInventoryAdjustmentLineAddList InventoryAdjustmentLineAddList { get; }
    }
    public interface IInventoryAdjustmentLineAddList { int Count { get; } IInventoryAdjustmentLineAdd Append(); }
    public interface IInventoryAdjustmentLineAdd { IQBBaseRef ItemRef { get; } IORTypeAdjustment ORTypeAdjustment { get; } }
    public interface IORTypeAdjustment { IQuantityAdjustment QuantityAdjustment { get; } }
    public interface IQuantityAdjustment { IORQuantityAdjustment ORQuantityAdjustment { get; } }
    public interface IORQuantityAdjustment { IQBQuanType QuantityDifference { get; } }
    public interface IInventoryAdjustmentRet : IQBBase { IQBIDType TxnID { get; } }

    /// <summary>A returned object; what QuickBooks did not return stays null.</summary>
    internal sealed class QBRet : IHostRet, IDataExtDefRet, IDataExtRet, IItemInventoryRet, IListDeletedRet, IInventoryAdjustmentRet
    {
        public QBRet(ENObjectType type) { Type = new QBValue<ENObjectType>(type); }
        public IQBENObjectTypeType Type { get; }
        public IQBStringType Country { get; set; }
        public IQBStringType DataExtName { get; set; }
        public IQBStringType DataExtValue { get; set; }
        public IQBIDType ListID { get; set; }
        public IQBDateTimeType TimeModified { get; set; }
        public IQBStringType Name { get; set; }
        public IQBStringType FullName { get; set; }
        public IQBBoolType IsActive { get; set; }
        public IQBStringType SalesDesc { get; set; }
        public IQBQuanType QuantityOnHand { get; set; }
        public IQBStringType BarCodeValue { get; set; }
        public IDataExtRetList DataExtRetList { get; set; }
        public IQBENListDelTypeType ListDelType { get; set; }
        public IQBIDType TxnID { get; set; }
    }

    internal sealed class QBRetList : List<QBRet>, IDataExtDefRetList, IDataExtRetList, IItemInventoryRetList, IListDeletedRetList
    {
        public QBRetList(ENObjectType type) { Type = new QBValue<ENObjectType>(type); }
        public IQBENObjectTypeType Type { get; }
        IDataExtDefRet IDataExtDefRetList.GetAt(int index) { return this[index]; }
        IDataExtRet IDataExtRetList.GetAt(int index) { return this[index]; }
        IItemInventoryRet IItemInventoryRetList.GetAt(int index) { return this[index]; }
        IListDeletedRet IListDeletedRetList.GetAt(int index) { return this[index]; }
    }

    internal sealed class QBResponse : IResponse
    {
        public QBResponse(ENResponseType type, int code, string message, IQBBase detail)
        {
            Type = new QBValue<ENResponseType>(type);
            StatusCode = code;
            StatusMessage = message;
            StatusSeverity = code == 0 ? "Info" : code < 500 ? "Info" : code < 1000 ? "Warn" : "Error";
            Detail = detail;
        }
        public int StatusCode { get; }
        public string StatusMessage { get; }
        public string StatusSeverity { get; }
        public IQBENResponseTypeType Type { get; }
        public IQBBase Detail { get; }
    }

    internal sealed class QBMsgSetResponse : List<IResponse>, IMsgSetResponse, IResponseList
    {
        public IResponseList ResponseList { get { return this; } }
        public IResponse GetAt(int index) { return this[index]; }
    }
}
