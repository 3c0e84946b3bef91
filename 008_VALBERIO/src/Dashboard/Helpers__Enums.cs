using System;
using System.CodeDom.Compiler;
using VALBERIO.Sync;

namespace VALBERIO.Dashboard
{
    #region Enums and Interfaces

    public enum AllowedCharType : byte
    {
        Any = 0,
        Alpha,
        Numeric,
        AlphaNumeric,
        Digit,
        Custom = 255  //["custom_chars"] in DesignDef
    }

    [Flags]
    public enum AllowedInputType : byte
    {
        None = 0,
        Keyboard = 1,
        Scanner = 2,
        Any = Keyboard | Scanner
    }

    public enum CharCaseType : byte { AsEntered, Upper, Lower }

    public enum DefaultValType : byte
    {
        None = 0,
        Text,
        LookupMatch,
        TimeStamp,
        Operation,
        LookupField,
        Increment,

    }

    public enum ControlType : byte
    {
        None = 0,
        LargeTextBox,
        SmallTextBox,
        RadioButtons,
        LargeLabelBox,
        TextOnly,
        XL_TextBox,
        XXL_TextBox,
        SmallLabelBox,
        XL_LabelBox,
        /// <summary>
        /// Values 11 to 15 are unnamed. The numbers are explicit or positional, so reordering
        /// members changes stored values.
        /// </summary>
        XXL_LabelBox = 16
    }

    /// <summary>
    /// Values follow declaration order, from CSV_ExtIsCSV = 0 to QB = 5.
    /// </summary>
    public enum DataFileType
    {
        CSV_ExtIsCSV,
        CSV,
        TSV,
        EXCEL_ExtIsXLS,
        NONE,
        QB
    }

    [Flags]
    public enum FieldFlags : uint
    {
        None = 0,
        AllowDuplicates = 1,
        CanFocus = 2,
        Required = 4,
        /// <summary>
        /// Bit 8 is unassigned; Persistent is 16.
        /// </summary>
        Persistent = 16
    }
    public interface IDbSearchFile
    {
        string RealFileName { get; }
        LookupFlags Flags { get; }
        string GetTableName();
    }

    [Flags]
    public enum LockType : byte
    {
        None = 0,
        Lockable = 1,          //Can't Edit during heater queue.
        /// <summary>
        /// LockOnEntry equals 3 and includes the Lockable bit, so HasFlag(Lockable) is true for
        /// both.
        /// </summary>
        LockOnEntry = 2 + 1,  //Can't Edit during heater queue. Can't Edit on same load between stations.
    }
    /// <summary>
    /// Controls what a suite or Cab can do. individual suites can disable if necissary.
    /// </summary>
    [Flags]
    public enum SuiteFlags : byte
    {
        None = 0
    }
    [Flags]
    public enum AppFlags
    {
        None = 0,
        AskForHeader = 0x01
    }
    /// <summary>
    /// Each type is a separate bit, so a value can combine several types.
    /// </summary>
    [Flags]
    public enum AppType : byte
    {
        Unknown = 0, 
        Standard= 0x01, 
        Custom_DLL = 0x02, 
        UserMade = 0x04,
        ExePath = 0x08
    }
    #endregion //Enums and Interfaces
}
