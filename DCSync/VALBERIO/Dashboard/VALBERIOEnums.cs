using System;

namespace VALBERIO.Dashboard
{
    #region AppInfo

    /// <summary>
    /// Values are single bits, so a type may combine them, for example 3 is Standard and
    /// Custom_DLL.
    /// </summary>
    [Flags]
    public enum AppType : byte
    {
        Unknown = 0,
        Standard = 1,
        Custom_DLL = 2,// *.DLL *VALBERIO version
        UserMade = 4,
        ExePath = 8,
    }

    /// <summary>
    /// Only 1 of thes may be used at a time
    /// </summary>
    [Flags]
    public enum AppFlags
    {
        None = 0,
        AskForHeader = 1,

    }
    #endregion

    #region DataFile Info

    /// <summary>
    /// The numbers are not bit flags; the CSV and Excel values whose names end in Ext mark formats
    /// picked by file extension.
    /// </summary>
    public enum DataFileType
    {
        CSV_ExtIsCSV = 0,
        CSV = 1,
        TSV = 2,
        EXCEL_ExtIsXLS = 3,
        NONE = 4,
        QB = 5,
    }

    #endregion

    #region Field Enums

    /// <summary>
    /// Applied to entered text; AsEntered (0) is what an unset byte gives.
    /// </summary>
    public enum CharCaseType : byte
    {
        /// <summary>Default</summary>
        AsEntered = 0,//Default
        Upper = 1,
        Lower = 2,
    }

    /// <summary>
    /// 
    /// <para>0-Default: does actually allow many symbols, but screens them out, also handles spaces in service number scans appropriately</para>
    /// 
    /// <para>1-Alpha only</para>
    /// 
    /// <para>2-Numeric only</para>
    /// 
    /// <para>3-Alphaneumeric</para>
    /// 
    /// <para>4-Digits only: Like 2 but no decimal point</para>
    /// 
    /// <para>255-Use custom regular expression</para>
    /// </summary>
    public enum AllowedCharType : byte
    {
        /// <summary>Allows many character types I can't remember what they all are (works for service numbers as expected)</summary>
        Any = 0,//Same as the type below "Alpha" (Where they go independent)    
        Alpha = 1,
        Numeric = 2,
        AlphaNumeric = 3,

        /// <summary>Like 2 but no decimal point</summary>
        Digit = 4,

        /// <summary>
        /// 255 is kept apart from the small values so that new built-in types can be added below
        /// it.
        /// </summary>
        Custom = 255,
    }


    #endregion

    #region Control Type
    public enum ControlType : byte
    {
        /// <summary>Nothing</summary>
        None = 0,

        LargeTextBox = 1,

        SmallTextBox = 2,

        RadioButtons = 3,//Doesn't work

        LargeLabelBox = 4,

        TextOnly = 5,

        XL_TextBox = 6,

        XXL_TextBox = 7,

        /// <summary>BROKEN</summary>
        SmallLabelBox = 8,

        XL_LabelBox = 9,

        /// <summary>
        /// The jump from 9 to 16 leaves 10 to 15 unused; stored numbers must stay the same.
        /// </summary>
        XXL_LabelBox = 16,
    }

    #endregion

    #region Inputs
    /// <summary>
    /// Used to specify how data can be collected from an input
    /// </summary>
    [Flags]
    public enum AllowedInputType : byte
    {
        /// <summary>No User entered input</summary>
        None = 0,

        /// <summary>Allowed keyboard input</summary>
        Keyboard = 1,

        /// <summary>Allowed scanner input</summary>
        Scanner = 2,

        /// <summary>Allowed keyboard or scanner input</summary>
        Any = 3,
    }

    #endregion
    #region Default Vals

    /// <summary>
    /// The numbers are not in declared order; LookupField (5) came after TimeStamp and Operation,
    /// and the stored values must not be renumbered.
    /// </summary>
    public enum DefaultValType : byte
    {
        /// <summary>No default</summary>
        None = 0,

        /// <summary>User value</summary>
        Text = 1,

        /// <summary>Lookup from a user given value</summary>
        LookupMatch = 2,

        /// <summary>Lookup from a user inputed value</summary>
        LookupField = 5,

        /// <summary>Time Stamp</summary>
        TimeStamp = 3,

        /// <summary>Operation</summary>
        Operation = 4,

        /// <summary>Automatically increment the data of a field</summary>
        Increment = 6,
    }

    #endregion

    #region Flags

    [Flags]
    public enum FieldFlags : uint
    {
        None = 0,
        AllowDuplicates = 1,
        CanFocus = 2,
        Required = 4,
        /// <summary>
        /// 8 is unused; the values are single bits stored in a uint.
        /// </summary>
        Persistent = 16,
    }

    /// <summary>
    /// Used to specify how a control interacts with a user
    /// </summary>
    [Flags]
    public enum LockType : byte
    {
        None = 0,
        Lockable = 1,//Not Supported
        /// <summary>
        /// 3 includes the Lockable bit (1), so testing for Lockable also matches LockOnEntry.
        /// </summary>
        LockOnEntry = 3,
    }

    #endregion
}
