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
        Custom = 255,  //["custom_chars"] in DesignDef
        /// <summary>The '#' digit mask (AllowedChars_Str); the same value as Custom.</summary>
        Format = Custom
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
        /// <summary>A fixed default value (as Text) that ControlLogic keeps as the app's image path.</summary>
        Hidden,
        Hardcoded_Default = Text,
        DateTimeLabel = TimeStamp,
        HiddenLookup = LookupField,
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
        QB,
        /// <summary>Data kept as PDF files; the Fetch palette asks no location for them.</summary>
        PDF = 6,
        /// <summary>The QuickBooks data file type (RapiOps); the same value as QB.</summary>
        QuickBooksData = QB
    }

    [Flags]
    public enum FieldFlags : uint
    {
        None = 0,
        AllowDuplicates = 1,
        CanFocus = 2,
        Required = 4,
        /// <summary>
        /// Persistent is 16; bit 8 is GeneratesFormTitleChange.
        /// </summary>
        Persistent = 16,
        /// <summary>The field's text becomes the app's title (ControlLogic.SetTitle).</summary>
        GeneratesFormTitleChange = 8,
        Active = 32,
        FocusFieldFlag = CanFocus,
        IsRequied = Required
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
        InlineLocking = LockOnEntry,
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
        None = Unknown,
        Standard= 0x01, 
        Custom_DLL = 0x02, 
        UserMade = 0x04,
        ExePath = 0x08
    }
    #endregion //Enums and Interfaces
}
