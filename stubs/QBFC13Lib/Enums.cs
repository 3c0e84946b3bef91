// Stand-in for the enums and value types of QBFC13Lib, the QuickBooks Foundation Class 13 COM
// library of QuickBooks Desktop (Intuit). Only the members DC Sync calls.
using System;

namespace QBFC13Lib
{
    public enum ENRqOnError { roeContinue }
    public enum ENOpenMode { omDontCare }
    public enum ENActiveStatus { asActiveOnly, asInactiveOnly, asAll }
    public enum ENListDelType { ldtItemInventory }
    public enum ENObjectType { otHost, otItem, otListDeleted, otDataExtDef, otInventoryAdjustment }
    public enum ENResponseType { rtHostQueryRs, rtItemInventoryQueryRs, rtListDeletedQueryRs, rtDataExtDefQueryRs, rtInventoryAdjustmentAddRs }

    public interface IQBStringType { string GetValue(); void SetValue(string val); }
    public interface IQBIDType { string GetValue(); void SetValue(string val); }
    public interface IQBQuanType { double GetValue(); void SetValue(double val); }
    public interface IQBBoolType { bool GetValue(); }
    public interface IQBDateTimeType { DateTime GetValue(); void SetValue(DateTime val, bool asDateOnly); }
    public interface IQBENActiveStatusType { ENActiveStatus GetValue(); void SetValue(ENActiveStatus val); }
    public interface IQBENObjectTypeType { ENObjectType GetValue(); }
    public interface IQBENResponseTypeType { ENResponseType GetValue(); }
    public interface IQBENListDelTypeType { ENListDelType GetValue(); }
    public interface IBSTRList { void Add(string val); int Count { get; } }
    public interface IENListDelTypeList { void Add(ENListDelType val); int Count { get; } }

    /// <summary>One value of a request or a response; unset until SetValue is called.</summary>
    internal sealed class QBValue<T> : IQBStringType, IQBIDType, IQBQuanType, IQBBoolType, IQBDateTimeType,
        IQBENActiveStatusType, IQBENObjectTypeType, IQBENResponseTypeType, IQBENListDelTypeType
    {
        public T Value;
        public bool IsSet;
        public QBValue() { }
        public QBValue(T value) { Value = value; IsSet = true; }
        void Set(object val) { Value = (T)val; IsSet = true; }
        string IQBStringType.GetValue() { return (string)(object)Value; }
        void IQBStringType.SetValue(string val) { Set(val); }
        string IQBIDType.GetValue() { return (string)(object)Value; }
        void IQBIDType.SetValue(string val) { Set(val); }
        double IQBQuanType.GetValue() { return (double)(object)Value; }
        void IQBQuanType.SetValue(double val) { Set(val); }
        bool IQBBoolType.GetValue() { return (bool)(object)Value; }
        DateTime IQBDateTimeType.GetValue() { return (DateTime)(object)Value; }
        void IQBDateTimeType.SetValue(DateTime val, bool asDateOnly) { Set(asDateOnly ? val.Date : val); }
        ENActiveStatus IQBENActiveStatusType.GetValue() { return (ENActiveStatus)(object)Value; }
        void IQBENActiveStatusType.SetValue(ENActiveStatus val) { Set(val); }
        ENObjectType IQBENObjectTypeType.GetValue() { return (ENObjectType)(object)Value; }
        ENResponseType IQBENResponseTypeType.GetValue() { return (ENResponseType)(object)Value; }
        ENListDelType IQBENListDelTypeType.GetValue() { return (ENListDelType)(object)Value; }
    }

    internal sealed class QBList<T> : System.Collections.Generic.List<T>, IBSTRList, IENListDelTypeList
    {
        void IBSTRList.Add(string val) { Add((T)(object)val); }
        void IENListDelTypeList.Add(ENListDelType val) { Add((T)(object)val); }
    }
}
