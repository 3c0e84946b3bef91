/*
 * Holds the settings of one data-app field (how it is captured, shown, defaulted and formatted)
 * and reports every change to its owning AppMainInfo. Each property setter compares the new value
 * with the stored one and calls OnModified only on a real change, which invokes the parent's
 * Modified delegate with the field as sender. FieldFlags are combined and tested as bit masks. A
 * custom format in DefaultValue can embed tags of the form "[n]", where n is an AllowedCharType
 * value, and is turned into a byte array or a display string. ValidateField checks how the
 * settings combine and returns the first problem as a message, or an empty string when there is
 * none.
 */
namespace VALBERIO.Dashboard
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms.VisualStyles;
    using System.Xml.Serialization;
    public class AppFieldInfo
    {
        private AllowedCharType _allowedChars;
        private AllowedInputType _allowedInput;
        private string _captureName;
        private byte _captureOrder;
        private CharCaseType _charCase;
        private ControlType _cntrlType;
        private DefaultValType _defaultValType;
        private string _defaultValue;
        private string _displayName;
        private byte _displayOrder;
        private LockType _lockType;
        private byte _maxLength;
        private byte _minLength;
        /// <summary>
        /// Owner whose Modified delegate is invoked on each change; when it is null, OnModified
        /// does nothing.
        /// </summary>
        private AppMainInfo _parent;
        /// <summary>
        /// '\0' stands for no padding character; LoadFieldExtras in AppInfoHelp stores it when the
        /// padding tag is missing or empty.
        /// </summary>
        private char _dataPadding;
        /// <summary>
        /// These four start as empty strings, not null, and LoadFieldExtras also writes empty
        /// strings for missing tags.
        /// </summary>
        private string _colPrefix = string.Empty;
        private string _colSuffix = string.Empty;
        private string _dataPrefix = string.Empty;
        private string _dataSuffix = string.Empty;

        /// <summary>
        /// New fields start active and required. The full constructor ORs its flags into these, so
        /// both bits stay set there, while a Flags tag read by LoadField replaces them outright.
        /// </summary>
        private FieldFlags _flags = FieldFlags.Active | FieldFlags.IsRequied;

        /// <summary>
        /// Only binds the parent; every other setting keeps its default until assigned, and each
        /// later assignment that changes a value notifies the parent.
        /// </summary>
        public AppFieldInfo(AppMainInfo parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Assigns through the properties, so each value that differs from its default raises the
        /// parent's Modified once during construction; LockType defaults to None.
        /// </summary>
        public AppFieldInfo(AppMainInfo parent, AllowedInputType inType, string capName, byte capOrder,
            ControlType ctlType, string name, byte order, byte maxLength, byte minLength, DefaultValType dfltType, string dfltVal,
            FieldFlags flags, LockType lockType = LockType.None)
        {
            _parent = parent;
            AllowedInput = inType;
            CaptureName = capName;
            CaptureOrder = capOrder;
            CntrlType = ctlType;
            DisplayName = name;
            DisplayOrder = order;
            MaxLength = maxLength;
            MinLength = minLength;
            DefaultValType = dfltType;
            DefaultValue = dfltVal;
            LockType = lockType;
            // SetFlags ORs into the initial Active|IsRequied, so the flags passed here can add
            // bits but cannot clear those two.
            SetFlags(flags, true);
        }

        public FieldFlags Flags
        {
            get
            {
                return _flags;
            }
            set
            {
                if (_flags != value)
                {
                    _flags = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// True only when every bit of val is set; with Active|IsRequied stored,
        /// FlagsAreSet(Active) is true, but a mask adding any unset bit gives false.
        /// </summary>
        public bool FlagsAreSet(FieldFlags val) => (_flags & val) == val;

        /// <summary>
        /// True when at least one bit of val is set, so a mask mixing a set and an unset bit still
        /// gives true.
        /// </summary>
        public bool OneOrMoreFlagsAreSet(FieldFlags val) => (_flags & val) != 0;
        /// <summary>
        /// Sets or clears only the bits in val and leaves the others alone; going through Flags
        /// means Modified fires only if the resulting mask differs.
        /// </summary>
        public void SetFlags(FieldFlags val, bool set)
        {
            if (set)
            {
                Flags = Flags | val;
            }
            else
            {
                Flags = Flags & ~val;
            }
        }

        public AllowedCharType AllowedChars
        {
            get
            {
                return _allowedChars;
            }
            set
            {
                if (_allowedChars != value)
                {
                    _allowedChars = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public AllowedInputType AllowedInput
        {
            get
            {
                return _allowedInput;
            }
            set
            {
                if (_allowedInput != value)
                {
                    _allowedInput = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public string CaptureName
        {
            get
            {
                return _captureName;
            }
            set
            {
                if (_captureName != value)
                {
                    _captureName = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public byte CaptureOrder
        {
            get
            {
                return _captureOrder;
            }
            set
            {
                if (_captureOrder != value)
                {
                    _captureOrder = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public CharCaseType CharCase
        {
            get
            {
                return _charCase;
            }
            set
            {
                if (_charCase != value)
                {
                    _charCase = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public ControlType CntrlType
        {
            get
            {
                return _cntrlType;
            }
            set
            {
                if (_cntrlType != value)
                {
                    _cntrlType = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public DefaultValType DefaultValType
        {
            get
            {
                return _defaultValType;
            }
            set
            {
                if (_defaultValType != value)
                {
                    _defaultValType = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public string DefaultValue
        {
            get
            {
                return _defaultValue;
            }
            set
            {
                if (_defaultValue != value)
                {
                    _defaultValue = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public byte DisplayOrder
        {
            get
            {
                return _displayOrder;
            }
            set
            {
                if (_displayOrder != value)
                {
                    _displayOrder = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public LockType LockType
        {
            get
            {
                return _lockType;
            }
            set
            {
                if (_lockType != value)
                {
                    _lockType = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public byte MaxLength
        {
            get
            {
                return _maxLength;
            }
            set
            {
                if (_maxLength != value)
                {
                    _maxLength = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public byte MinLength
        {
            get
            {
                return _minLength;
            }
            set
            {
                if (_minLength != value)
                {
                    _minLength = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Forwards a change to the parent's Modified delegate with this field as sender, so the
        /// parent learns which field changed; it is a no-op without a parent or without a handler.
        /// </summary>
        protected virtual void OnModified(EventArgs e)
        {
            if ((this._parent != null) && (this._parent.Modified != null))
            {
                this._parent.Modified(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Turns DefaultValue into one byte per position: a valid three-character tag "[n]" becomes
        /// the byte n, any other character becomes its char code cast to byte. If 2 were a defined
        /// AllowedCharType value, "A[2]-" would give 65, 2, 45. A null or empty format gives null.
        /// </summary>
        public byte[] GetCustomFormatArr()
        {
            string customFormat = DefaultValue;
            if (customFormat == null || customFormat.Length == 0) return null;

            List<byte> bytes = new List<byte>();
            for (int i = 0; i < customFormat.Length; )
            {
                bool isOrig = true;
                // i + 2 < Length makes sure three characters remain before Substring is called; a
                // '[' in the last two positions is copied as an ordinary character.
                if (i + 2 < customFormat.Length && TagExists(customFormat.Substring(i, 3)))
                {
                    // The tag's middle character is a single digit, so a tag byte is always 0 to
                    // 9.
                    bytes.Add(byte.Parse(customFormat[i + 1].ToString()));
                    i += 3;
                    isOrig = false;
                }
                // A plain character advances i by one and a tag has already advanced it by three,
                // so the loop always moves forward and ends.
                if (isOrig) bytes.Add((byte)customFormat[i++]);
            }
            return bytes.ToArray();
        }
        /// <summary>
        /// Gives the format with each of the five listed tags replaced by "1", so a format holding
        /// two such tags around a dash becomes "1-1". Other text, and any bracketed value not
        /// listed, is left as it is. A null or empty format gives null.
        /// </summary>
        public string GetCustomFormatString()
        {
            string customFormat = DefaultValue;
            if (customFormat == null || customFormat.Length == 0) return null;
            customFormat = customFormat.Replace(ToBracketedTag(AllowedCharType.Alpha), "1");
            customFormat = customFormat.Replace(ToBracketedTag(AllowedCharType.AlphaNumeric), "1");
            customFormat = customFormat.Replace(ToBracketedTag(AllowedCharType.Any), "1");
            customFormat = customFormat.Replace(ToBracketedTag(AllowedCharType.Digit), "1");
            customFormat = customFormat.Replace(ToBracketedTag(AllowedCharType.Numeric), "1");
            return customFormat;
        }

        /// <summary>
        /// Builds "[" plus the numeric enum value plus "]", the form that TagExists and both format
        /// methods look for; a value of 3 would give "[3]".
        /// </summary>
        internal static string ToBracketedTag(AllowedCharType c)
        {
            StringBuilder customF = new StringBuilder(3);
            return customF.Append('[').Append((byte)c).Append(']').ToString();
        }
        /// <summary>
        /// True only for exactly three characters, opening and closing brackets, and a middle digit
        /// that is a defined AllowedCharType value; null or any other length gives false.
        /// </summary>
        public static bool TagExists(string str)
        {
            byte tag;
            return str != null && str.Length == 3 && str[0] == '[' && str[2] == ']'
                   && byte.TryParse(str[1].ToString(), out tag) && Enum.IsDefined(typeof(AllowedCharType), tag);
        }

        /// <summary>
        /// Runs the checks in a fixed order and returns the first failure message; string.Empty
        /// means the field is valid. The lookup check trims DefaultValue in place, which can raise
        /// Modified on the parent.
        /// </summary>
        public string ValidateField()
        {
            if (DisplayName == string.Empty)
            {
                return "Missing the Display Name.";
            }
            // A capture name and a nonzero capture order must come together: having neither
            // passes, having only one of them fails.
            if (CaptureName == string.Empty)
            {
                if (CaptureOrder != 0)
                    return "Missing the Capture Name.";
            }
            else
            {
                if (CaptureOrder == 0)
                    return "Missing the Capture Order.";
                // The character rule is delegated to DbSafe; the message lists the characters for
                // the user.
                if (VALBERIO.Database2.DbSafe.HasIllegalChar(CaptureName))
                    return "Capture Name has an illegal character, it cannot contain any of the following: ! @ # $ & + .( ) [ ] / \\ ' \" * < > space";
            }

            // AllowedInput and LockType may be set only on the four textbox control types.
            if (CntrlType != ControlType.LargeTextBox && CntrlType != ControlType.SmallTextBox &&
                CntrlType != ControlType.XL_TextBox && CntrlType != ControlType.XXL_TextBox)
            {
                if (AllowedInput != AllowedInputType.None)
                    return "Allowed Input can only be used with a textbox.";
                if (LockType != LockType.None)
                    return "Lock Type can only be used with a textbox.";
            }

            if (CntrlType == ControlType.RadioButtons)
            {
                // For radio buttons, MaxLength counts the choices rather than a text length.
                if (MaxLength > 6 || MaxLength < 2)
                    return "Can only have between 2 and 6 radio button choices with this control type.";
                // DefaultValue must split on '|' into two parts per choice, so MaxLength 3 needs
                // exactly 6 parts, such as "p1|p2|p3|p4|p5|p6".
                if (((MaxLength)*2) != DefaultValue.Split('|').Length)
                    return "Lookup data is not formatted properly for this control type.";                
            }
            else if (CntrlType == ControlType.TextOnly)
            {
                // A TextOnly element is display only, so it must have neither a capture name nor a
                // capture order.
                if (CaptureName != string.Empty || CaptureOrder != 0)
                    return "A display only element cannot have a Capture Name or Order.";
            }
            else if (CntrlType == ControlType.None)
            {
                if (CaptureName == string.Empty || CaptureOrder == 0)
                    return "You must have a Capture Name and Order for this field.";
            }

            // A field needs either some allowed input or a default value type, or nothing can ever
            // fill it.
            if (AllowedInput == AllowedInputType.None && DefaultValType == DefaultValType.None)
                return "This is a completely useless field. There is no way that it can be captured.";

            // Formats DateTime.MaxValue using DefaultValue as a custom format string; any
            // exception from a bad pattern is turned into the message.
            if (DefaultValType == DefaultValType.TimeStamp)
                try{ DateTime.MaxValue.ToString(DefaultValue); }catch{ return "Invalid timestamp format."; }

            if (DefaultValType == DefaultValType.LookupMatch || DefaultValType == DefaultValType.LookupField)
            {
                // The trimmed value is written back to the field, so validating also cleans up
                // surrounding spaces in the lookup file name.
                DefaultValue = DefaultValue.Trim();
                if (DefaultValue == string.Empty)
                    return "Lookup file name cannot be empty.";
            }
            return string.Empty;
        }

        public string ColPrefix
        {
            get { return _colPrefix; }
            set
            {
                if (_colPrefix != value)
                {
                    _colPrefix = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public string ColSuffix
        {
            get { return _colSuffix; }
            set
            {
                if (_colSuffix != value)
                {
                    _colSuffix = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }
        public string DataPrefix
        {
            get { return _dataPrefix; }
            set
            {
                if (_dataPrefix != value)
                {
                    _dataPrefix = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public string DataSuffix
        {
            get { return _dataSuffix; }
            set
            {
                if (_dataSuffix != value)
                {
                    _dataSuffix = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        public char DataPadding
        {
            get { return _dataPadding; }
            set
            {
                if (_dataPadding != value)
                {
                    _dataPadding = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Only TextOnly is excluded; every other control type, None included, counts as
        /// capturable.
        /// </summary>
        public bool CanBeCaptured()
        {
            return !(CntrlType == ControlType.TextOnly);
        }
        /// <summary>
        /// Lookup data is ruled out for radio buttons, whose DefaultValue holds the choices, and
        /// for timestamps, whose DefaultValue holds the format.
        /// </summary>
        public bool CanUseLookupData()
        {
            return (CntrlType != ControlType.RadioButtons) && (DefaultValType != DefaultValType.TimeStamp);
        }

    }
}
