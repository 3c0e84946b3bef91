/*
 * Holds the XML-serialized settings for a form field, a settings button and a suite, plus the
 * string conversion helpers they share. FieldInfo keeps each value in a private field, and its
 * typed setters raise the owning AppInfo's Modified delegate only when the value actually changes.
 * Enum and char values go to XML through companion *_Str properties, which parse with XVH and fall
 * back to 0 on bad input. Validate checks how a field's control type, capture column, input and
 * default settings fit together, and reports failures through AppInfo.ThrowMessage. DeepCopyTo and
 * Same work on the raw fields, so copying raises no change notification. SuiteInfo stores every
 * value as a trimmed string and parses its flag byte only when flags are tested or changed.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using VALBERIO.Database2;

namespace VALBERIO.Dashboard
{
    [XmlRoot("Field")]
    public class FieldInfo
    {
        /// <summary>
        /// A new field starts with AllowDuplicates and CanFocus set. DeepCopyTo overwrites these
        /// with the source field's flags.
        /// </summary>
        private FieldFlags _flags = FieldFlags.AllowDuplicates | FieldFlags.CanFocus;
        private AllowedCharType _allowedChars;
        /// <summary>
        /// Holds the character mask used when AllowedChars is Custom, and is cleared when
        /// AllowedChars_Str reads a numeric code. A '#' in the mask stands for a digit position, as
        /// checked by IsAllowableFormat and shown by GetAllowedFormat.
        /// </summary>
        private string _format;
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
        private string _dataPrefix = "";
        private string _dataSuffix = "";
        private char _dataPadding;
        private string _colPrefix = "";
        private string _colSuffix = "";
        /// <summary>
        /// The owning application, set by the constructor or by Validate. It is used both for
        /// change notification and for reporting validation messages, and stays null for a field
        /// made by the parameterless constructor until Validate runs.
        /// </summary>
        private AppInfo _parent;

        [XmlIgnore]
        public FieldFlags Flags
        {
            get { return _flags; }
            // The equality check stops Modified from firing when the same bits are assigned again,
            // for example when SetFlags sets a bit that is already on.
            set
            {
                if (_flags != value) {
                    _flags = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlElement("Flags")]
        public string Flags_Str
        {
            // The combined bits are written as one decimal number. Text that fails to parse
            // becomes 0 through StrToInt, which clears every flag, the defaults included.
            get { return ((int)Flags).ToString(); }
            set { Flags = (FieldFlags)XVH.StrToInt(value); }
        }

        [XmlIgnore]
        public AllowedCharType AllowedChars
        {
            get { return _allowedChars; }
            set
            {
                if (_allowedChars != value) {
                    _allowedChars = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlElement("AllowedChars")]
        public string AllowedChars_Str
        {
            // A stored custom mask is written as the mask itself, and otherwise the enum number is
            // written, so one XML element carries either form.
            get
            {
                if (string.IsNullOrEmpty(_format)) {
                    return ((int)AllowedChars).ToString();                    
                }
                return _format;
            }
            set
            {
                value = XVH.Trim(value);
                // Empty text or a single digit is read as an enum code, with empty giving 0
                // through StrToInt. Anything longer becomes a Custom mask, even all-digit text
                // such as "12". For example, "3" gives AllowedChars 3 with no mask, and "##-##"
                // gives Custom with mask "##-##".
                if (string.IsNullOrEmpty(value) || (value.Length == 1 && char.IsDigit(value[0])))
                {
                    AllowedChars = (AllowedCharType)XVH.StrToInt(value);                    
                    // Dropping the mask makes the getter go back to writing the enum number.
                    _format = null;
                }
                else
                {
                    AllowedChars = AllowedCharType.Custom;
                    // The mask is assigned to the field directly, so changing only the mask while
                    // AllowedChars is already Custom raises no Modified.
                    _format = value;
                }
            }
        }

        [XmlIgnore]
        public AllowedInputType AllowedInput
        {
            get { return _allowedInput; }
            set
            {
                if (_allowedInput != value) {
                    _allowedInput = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlElement("AllowedInput")]
        public string AllowedInput_Str
        {
            get { return ((int)AllowedInput).ToString(); }
            set { AllowedInput = (AllowedInputType)XVH.StrToInt(value); }
        }

        [XmlElement("CaptureName")]
        public string CaptureName
        {
            get { return _captureName; }
            set
            {
                // Trimming happens before the comparison, so assigning " ID " when the name is
                // already "ID" counts as no change and raises nothing.
                value = XVH.Trim(value);
                if (_captureName != value) {
                    _captureName = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlElement("CaptureOrder")]
        public byte CaptureOrder {
            get { return _captureOrder; }
            set
            {
                if (_captureOrder != value) {
                    _captureOrder = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlIgnore]
        public CharCaseType CharCase
        {
            get { return _charCase; }
            set
            {
                if (_charCase != value) {
                    _charCase = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlElement("CharCase")]
        public string CharCase_Str
        {
            get { return ((int)CharCase).ToString(); }
            set { CharCase = (CharCaseType)XVH.StrToInt(value); }
        }

        [XmlIgnore]
        public ControlType CntrlType
        {
            get { return _cntrlType; }
            set
            {
                if (_cntrlType != value) {
                    _cntrlType = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlElement("CntrlType")]
        public string CntrlType_Str
        {
            get { return ((int)CntrlType).ToString(); }
            set { CntrlType = (ControlType)XVH.StrToInt(value); }
        }

        [XmlIgnore]
        public DefaultValType DefaultValType
        {
            get { return _defaultValType; }
            set
            {
                if (_defaultValType != value) {
                    _defaultValType = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlElement("DefaultValType")]
        public string DefaultValType_Str
        {
            get { return ((int)DefaultValType).ToString(); }
            set { DefaultValType = (DefaultValType)XVH.StrToInt(value); }
        }

        [XmlIgnore]
        public string DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                if (_defaultValue != value) {
                    _defaultValue = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// This marker wraps a non-empty default value in XML so that its leading and trailing
        /// spaces survive the trimming done on read.
        /// </summary>
        internal const string SEPARATOR = "[!]";

        [XmlElement("DefaultValue")]
        public string DefaultValue_Raw
        {
            get
            {
                if (string.IsNullOrEmpty(_defaultValue)) {
                    return _defaultValue;
                }
                // For example, the value " N/A " is written as "[!] N/A [!]".
                return SEPARATOR + _defaultValue + SEPARATOR;
            }
            set
            {
                // The text is trimmed first and the markers are stripped after. "[!] N/A [!]" has
                // no outer spaces to trim, so removing the markers gives back " N/A " with its
                // spaces intact. Any "[!]" inside the value itself is removed as well.
                string defaultValue = XVH.Trim(value);
                if (!string.IsNullOrEmpty(defaultValue)) {
                    defaultValue = defaultValue.Replace(SEPARATOR, "");
                }
                DefaultValue = defaultValue;
            }
        }

        [XmlElement("DisplayName")]
        public string DisplayName
        {
            get { return _displayName; }
            set
            {
                value = XVH.Trim(value);
                if (_displayName != value) {
                    _displayName = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlElement("DisplayOrder")]
        public byte DisplayOrder
        {
            get { return _displayOrder; }
            set
            {
                if (_displayOrder != value) {
                    _displayOrder = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlIgnore]
        public LockType LockType
        {
            get { return _lockType; }
            set
            {
                if (_lockType != value) {
                    _lockType = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlElement("LockType")]
        public string LockType_Str
        {
            get { return ((int)LockType).ToString(); }
            set { LockType = (LockType)XVH.StrToInt(value); }
        }

        [XmlElement("MaxLength")]
        public byte MaxLength
        {
            get { return _maxLength; }
            set
            {
                if (_maxLength != value) {
                    _maxLength = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlElement("MinLength")]
        public byte MinLength
        {
            get { return _minLength; }
            set
            {
                if (_minLength != value) {
                    _minLength = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlElement("DataPrefix")]
        public string DataPrefix {
            get { return _dataPrefix; }
            set
            {
                value = XVH.Trim(value);
                if (_dataPrefix != value) {
                    _dataPrefix = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlElement("DataSuffix")]
        public string DataSuffix
        {
            get { return _dataSuffix; }
            set
            {
                value = XVH.Trim(value);
                if (_dataSuffix != value) {
                    _dataSuffix = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlIgnore]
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

        [XmlElement("DataPadding")]
        public string DataPadding_Str
        {
            get
            {
                // '\0' means no padding and is written as an empty element.
                if (_dataPadding == '\0') {
                    return "";
                }
                // A space is written as "SP" because the setter trims its input, which would turn
                // a literal " " into an empty string.
                return _dataPadding == ' ' ? "SP" : _dataPadding.ToString();
            }
            set
            {
                try
                {
                    value = XVH.Trim(value);
                    // Empty text means no padding and a single character is used as it is. Any
                    // longer text, such as "SP", becomes a space.
                    if (string.IsNullOrEmpty(value)) {
                        DataPadding = '\0';
                    }
                    else if (value.Length == 1) {
                        DataPadding = value[0];
                    }
                    else {
                        DataPadding = ' ';
                    }
                }
                catch
                {
                    throw;
                }
            }
        }

        [XmlElement("ColPrefix")]
        public string ColPrefix {
            get { return _colPrefix; }
            set
            {
                value = XVH.Trim(value);
                if (_colPrefix != value) {
                    _colPrefix = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        [XmlElement("ColSuffix")]
        public string ColSuffix
        {
            get { return _colSuffix; }
            set
            {
                value = XVH.Trim(value);
                if (_colSuffix != value) {
                    _colSuffix = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Read-only to callers; only the constructor and Validate assign it.
        /// </summary>
        public AppInfo Parent {
            get { return _parent; }
        }

        public FieldInfo() { }
        public FieldInfo(AppInfo parent) {
            _parent = parent;
        }

        /// <summary>
        /// Text-only controls hold no captured value, and every other control type can be captured.
        /// Validate enforces the same split.
        /// </summary>
        public bool CanBeCaptured() {
            return CntrlType != ControlType.TextOnly;
        }
        /// <summary>
        /// Radio-button fields and fields whose default is a time stamp are excluded from lookup
        /// data.
        /// </summary>
        public bool CanUseLookupData() {
            if (CntrlType == ControlType.RadioButtons || DefaultValType == VALBERIO.Dashboard.DefaultValType.TimeStamp) {
                return false;
            }
            return true;
        }
        public bool FlagsAreSet(FieldFlags val) {
            // Returns true only when every bit of val is set. With val = A|B, a field that has
            // just A gives false.
            return (_flags & val) == val;
        }
        public bool OneOrMoreFlagsAreSet(FieldFlags val) {
            // Returns true when any bit of val is set, so the same A|B against a field with just A
            // gives true.
            return (_flags & val) != 0;
        }
        public void SetFlags(FieldFlags val, bool set)
        {
            if (set) {
                // The change goes through the Flags setter, so Modified fires only when the
                // combined value actually changes.
                Flags = _flags | val;
            }
            else {
                Flags = _flags & ~val;
            }
        }

        public void DeepCopyTo(FieldInfo f)
        {
            // Raw fields are copied past the setters, so the target raises no Modified and keeps
            // its own parent. _format is copied too, so a Custom mask carries over.
            f._allowedChars = _allowedChars;
            f._allowedInput = _allowedInput;
            f._captureName = _captureName;
            f._captureOrder = _captureOrder;
            f._charCase = _charCase;
            f._cntrlType = _cntrlType;
            f._colPrefix = _colPrefix;
            f._colSuffix = _colSuffix;
            f._dataPadding = _dataPadding;
            f._dataPrefix = _dataPrefix;
            f._dataSuffix = _dataSuffix;
            f._defaultValType = _defaultValType;
            f._defaultValue = _defaultValue;
            f._displayName = _displayName;
            f._displayOrder = _displayOrder;
            f._flags = _flags;
            f._format = _format;
            f._lockType = _lockType;
            f._maxLength = _maxLength;
            f._minLength = _minLength;            
        }

        /// <summary>
        /// The copy is attached to the given parent rather than to this field's parent.
        /// </summary>
        public FieldInfo DeepCopy(AppInfo parent)
        {
            FieldInfo f = new FieldInfo(parent);
            DeepCopyTo(f);
            return f;
        }

        public bool Same(FieldInfo f)
        {
            // Every stored setting is compared except the parent, so two fields belonging to
            // different applications can still count as the same.
            if (f == this) {
                return true;
            }
            if (f == null) {
                return false;
            }
            return f._allowedChars == _allowedChars &&
                f._allowedInput == _allowedInput &&
                f._captureName == _captureName &&
                f._captureOrder == _captureOrder &&
                f._charCase == _charCase &&
                f._cntrlType == _cntrlType &&
                f._colPrefix == _colPrefix &&
                f._colSuffix == _colSuffix &&
                f._dataPadding == _dataPadding &&
                f._dataPrefix == _dataPrefix &&
                f._dataSuffix == _dataSuffix &&
                f._defaultValType == _defaultValType &&
                f._defaultValue == _defaultValue &&
                f._displayName == _displayName &&
                f._displayOrder == _displayOrder &&
                f._flags == _flags &&
                f._format == _format &&
                f._lockType == _lockType &&
                f._maxLength == _maxLength &&
                f._minLength == _minLength;
        }

        public void Validate(AppInfo app)
        {
            // Taking app as the parent makes the messages below name the right application and
            // lets later edits notify it.
            _parent = app;

            //make sure required fields exist
            if (string.IsNullOrEmpty(_displayName)) {
                // The display name is also what ThrowFieldMessage prints, so it is checked first.
                ThrowMessage("Unknown field is missing field name.");
            }
            //make sure capture name
            if (string.IsNullOrEmpty(_captureName))
            {
                //capture name but no order      
                if (CaptureOrder != 0) {
                    // A capture name and a capture order go together: either both are unset or
                    // both are set.
                    ThrowFieldMessage("has capture order but no column name.");                    
                }
            }
            else //capture name exist make sure has order
            {
                if (CaptureOrder == 0) {
                    ThrowFieldMessage("has column name but capture order not set.");
                }
                //make sure valid capture name
                if (DbSafe.HasIllegalChar(CaptureName)) {
                    // DbSafe.HasIllegalChar decides whether the name is acceptable as a column
                    // name.
                    ThrowFieldMessage("has an illegal column name.");                    
                }
            }

            //if not enterable field control type, make sure (can't) input or lock
            if (CntrlType != ControlType.LargeTextBox &&
                CntrlType != ControlType.SmallTextBox &&
                CntrlType != ControlType.XL_TextBox &&
                CntrlType != ControlType.XXL_TextBox)
            {
                // Only the four text-box control types may accept typed input or be locked.
                if (AllowedInput != AllowedInputType.None) {
                    ThrowFieldMessage("cannot allow input.");
                }
                if (LockType != LockType.None) {
                    ThrowFieldMessage("cannot be locked.");
                }
            }

            //for radio buttons make sure have proper MaxLength and correct num default vals            
            if (CntrlType == ControlType.RadioButtons)
            {
                // MaxLength counts the radio buttons here and must be between 2 and 6.
                if (MaxLength > 6 || MaxLength < 2) {
                    ThrowFieldMessage("has illegal number of radio buttons.");
                }                
                // Splitting DefaultValue on '|' must give two parts per button. For MaxLength 3
                // that means six parts, as in "p1|p2|p3|p4|p5|p6".
                if ((MaxLength * 2) != DefaultValue.Split('|').Length) {
                    ThrowFieldMessage("is missing radio button values.");                                        
                }
            }
            else if (CntrlType == ControlType.TextOnly)
            {
                //text don't need ALIAS (CaptureName)
                if (!string.IsNullOrEmpty(CaptureName) || CaptureOrder != 0) {
                    // Text-only fields follow the same rule as CanBeCaptured and may not set a
                    // capture name or order.
                    ThrowFieldMessage("cannot be captured.");
                }
            }
            else if (CntrlType == ControlType.None)
            {
                // Fields of control type None exist only to be captured, so both the name and the
                // order are required.
                if (string.IsNullOrEmpty(CaptureName) || CaptureOrder == 0) {
                    ThrowFieldMessage("is required to have a capture column name.");
                }
            }

            //need either input type or default value            
            if (AllowedInput == AllowedInputType.None && DefaultValType == DefaultValType.None) {
                // A field has to get its value from input, from a default, or from both.
                ThrowFieldMessage("has no input type or default value.");
            }
            //test default time stamp             
            if (DefaultValType == DefaultValType.TimeStamp)
            {
                try
                {
                    // The largest DateTime is formatted using DefaultValue as the format string. A
                    // malformed pattern throws FormatException, which the catch turns into a field
                    // message.
                    DateTime dt = DateTime.MaxValue;
                    dt.ToString(DefaultValue);
                }
                catch
                {
                    ThrowFieldMessage("has illegal date time format.");
                }
            }
            //test default text against Format
            if (AllowedChars == AllowedCharType.Custom && DefaultValType == DefaultValType.Text &&
                !IsAllowableFormat(_format, DefaultValue))
            {
                // With a Custom mask and a text default, the default has to fit the mask. For
                // example, mask "##" rejects the default "1A".
                ThrowFieldMessage("has Default Value that does not match Allowable Characters Format.");
            }

            //make sure if has lookup match has column to match            
            if (DefaultValType == DefaultValType.LookupMatch || DefaultValType == DefaultValType.LookupField)
            {
                // The default value must name the lookup column, and text made only of spaces
                // counts as empty.
                if (DefaultValue.Trim() == "") {
                    ThrowFieldMessage("has no column set for lookup.");
                }
            }

            //handle display order
            if (_displayOrder == 0) {
                // An unset display order becomes 99. It is written to the field directly, so no
                // Modified is raised.
                _displayOrder = 99;
            }
        }
        private void ThrowMessage(string msg)
        {
            AppInfo.ThrowMessage(_parent, msg);
        }
        private void ThrowFieldMessage(string msg)
        {
            // The display name goes in front of the message, as in "Field 'Zip' has illegal date
            // time format."
            StringBuilder sb = new StringBuilder("Field '");
            sb.Append(_displayName).Append("' ").Append(msg);
            ThrowMessage(sb.ToString());
        }

        protected virtual void OnModified(EventArgs e)
        {
            // Calls the parent's Modified delegate with this field as the sender. Nothing happens
            // when there is no parent or no handler attached.
            if (_parent != null && _parent.Modified != null) {
                _parent.Modified(this, EventArgs.Empty);
            }
        }

        public string GetAllowedFormat()
        {
            // Returns null when no Custom mask is stored.
            if (_format == null) {
                return null;
            }
            int len = _format.Length;
            StringBuilder sb = new StringBuilder(len);
            // Each '#' becomes a space and every other character is kept, so "##-##" gives "  -
            // ".
            for(int i=0; i<len; i++)
            {
                char ch = _format[i];
                if (ch == '#') {
                    sb.Append(' ');
                }
                else {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Lengths must match exactly. A '#' position accepts only a digit, and every other
        /// position must match the mask character literally. For example, mask "##-1" accepts
        /// "12-1" but rejects "a1-1".
        /// </summary>
        public static bool IsAllowableFormat(string format, string str)
        {
            // A null mask or a null value never matches.
            if (str == null || format == null) {
                return false;
            }
            if (str.Length != format.Length) {
                return false;
            }
            for (int i = 0; i < format.Length; i++)
            {
                char chformat = format[i];
                if (chformat == '#')
                {
                    if (!char.IsDigit(str[i])) {
                        return false;
                    }
                }
                else if (chformat != str[i]) {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Holds a settings button's name and link, each stored trimmed.
    /// </summary>
    [XmlRoot("Btn")]
    public class SettingsBtn
    {
        private string _name;
        private string _link;

        [XmlElement("Name")]
        public string Name
        {
            get { return _name; }
            set { _name = XVH.Trim(value); }
        }

        [XmlElement("Link")]
        public string Link
        {
            get { return _link; }
            set { _link = XVH.Trim(value); }
        }

        public SettingsBtn() { }
        public SettingsBtn(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Holds suite-wide settings as trimmed strings in the same form as in the XML. Numeric values
    /// such as Flags are parsed only where they are used.
    /// </summary>
    [XmlRoot("SuiteInfo")]
    public class SuiteInfo
    {
        private string _sPW;
        private string _dPW;
        private string _logo;
        private string _appsPP;
        private string _bColor;
        private string _sImage;
        private string _sIP;
        private string _sPort;
        private string _flags;
        private string _ver;
        private string _lang;
        private string _splsh;

        [XmlElement("SettingsPW")]
        public string SettingsPW
        {
            get { return _sPW; }
            set { _sPW = XVH.Trim(value); }
        }

        [XmlElement("DataFilePW")]
        public string DataFilePW
        {
            get { return _dPW; }
            set { _dPW = XVH.Trim(value); }
        }

        [XmlElement("Logo")]
        public string Logo
        {
            get { return _logo; }
            set { _logo = XVH.Trim(value); }
        }

        [XmlElement("AppsPerPage")]
        public string AppsPerPage
        {
            get { return _appsPP; }
            set { _appsPP = XVH.Trim(value); }
        }

        [XmlElement("BackColor")]
        public string BackColor
        {
            get { return _bColor; }
            set { _bColor = XVH.Trim(value); }
        }

        [XmlElement("SettingsImage")]
        public string SettingsImage
        {
            get { return _sImage; }
            set { _sImage = XVH.Trim(value); }
        }

        [XmlElement("ServerIP")]
        public string ServerIP
        {
            get { return _sIP; }
            set { _sIP = XVH.Trim(value); }
        }

        [XmlElement("ServerPort")]
        public string ServerPort
        {
            get { return _sPort; }
            set { _sPort = XVH.Trim(value); }
        }

        [XmlElement("Flags")]
        public string Flags
        {
            get { return _flags; }
            set { _flags = XVH.Trim(value); }
        }

        [XmlElement("Version")]
        public string Version
        {
            get { return _ver; }
            set { _ver = XVH.Trim(value); }
        }

        [XmlElement("Lang")]
        public string Lang_Obsolete
        {
            get { return _lang; }
            set { _lang = XVH.Trim(value); }
        }

        [XmlElement("Splash")]
        public string Splash
        {
            get { return _splsh; }
            set { _splsh = XVH.Trim(value); }
        }

        [XmlArray("Settings")]
        [XmlArrayItem("Btn")]
        public List<SettingsBtn> Btns {
            get;
            set;
        }

        /// <summary>
        /// Compares only the two passwords, the server address and port, the flags and the version.
        /// The logo, colour, page size, image, splash, language and buttons do not affect the
        /// result.
        /// </summary>
        public bool Same(SuiteInfo si)
        {
            if (si == this) {
                return true;
            }
            return si != null &&
                si.SettingsPW == SettingsPW &&
                si.DataFilePW == DataFilePW &&
                si.ServerIP == ServerIP &&
                si.ServerPort == ServerPort &&
                si.Flags == Flags &&
                si.Version == Version;
        }
        /// <summary>
        /// Copies each string setting straight from field to field.
        /// </summary>
        public void DeepCopyTo(SuiteInfo s)
        {
            s._appsPP = _appsPP;
            s._bColor = _bColor;
            s._dPW = _dPW;
            s._flags = _flags;
            s._lang = _lang;
            s._logo = _logo;
            s._sImage = _sImage;
            s._sIP = _sIP;
            s._splsh = _splsh;
            s._sPort = _sPort;
            s._sPW = _sPW;
            s._ver = _ver;
        }
        public SuiteInfo DeepCopy()
        {
            SuiteInfo si = new SuiteInfo();
            DeepCopyTo(si);
            return si;
        }

        public bool FlagsAreSet(SuiteFlags val)
        {
            try
            {
                // Flags must parse as a byte. Null, non-numeric or over-255 text makes byte.Parse
                // throw, and that is read as the flags not being set.
                return (byte.Parse(_flags) & (byte)val) == (byte)val;
            }
            catch
            {
                return false;
            }
        }
        public bool SetFlags(SuiteFlags val, bool set)
        {
            // getVal records whether the current Flags text parsed as a byte.
            bool getVal = false;            
            byte flagVal = 0;
            try
            {
                flagVal = byte.Parse(_flags);
                getVal = true;
            }
            catch {}

            // When the flags do not parse, setting a bit starts from 0, while clearing leaves
            // Flags untouched and returns false. For example, Flags "5" with a flag of value 2 set
            // gives "7", and clearing value 4 from "5" gives "1".
            if (getVal || set)
            {
                if (set) {
                    flagVal |= (byte)val;
                }
                else {
                    // ~ promotes the value to int, and the cast brings the result back to a byte.
                    flagVal = (byte)(flagVal & ~((byte)val));
                }
                Flags = flagVal.ToString();
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// The parsing helpers here return a fallback value instead of throwing on bad input.
    /// </summary>
    public class XVH
    {
        public static string Trim(string str)
        {
            // Null passes through as null, so elements missing from the XML stay null instead of
            // failing.
            return str == null ? null : str.Trim();
        }
        public static bool EqualsIgnoreCase(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
        public static bool StrToBool(string str)
        {
            // Only "1", after trimming, is true. "true", "yes" and null all give false.
            return str == null ? false : str.Trim() == "1";
        }
        public static string BoolToStr(bool b)
        {
            return b ? "1" : "0";
        }
        /// <summary>
        /// Any parse failure, including null, empty or out-of-range text, gives 0. Callers cast the
        /// result to enums, so bad XML becomes the enum's 0 value.
        /// </summary>
        public static int StrToInt(string str)
        {
            try
            {
                return int.Parse(str);
            }
            catch
            {
                return 0;
            }
        }
        public static byte StrToByte(string str)
        {
            try
            {
                // Text outside the byte range, such as "300" or "-1", gives 0.
                return byte.Parse(str);
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Expects "R,G,B", for example "255, 128, 0", with spaces allowed around each number.
        /// </summary>
        public static Color StrToColor(string rgb, Color defaultColor)
        {
            Color clr;

            try
            {
                string[] nums = rgb.Split(',');
                // throw null raises NullReferenceException. The catch below turns it into
                // defaultColor, as it does for non-numbers, a null rgb, or a component outside
                // 0–255 that Color.FromArgb rejects.
                if (nums.Length != 3) {
                    throw null;
                }                
                int r = int.Parse(nums[0].Trim());
                int g = int.Parse(nums[1].Trim());
                int b = int.Parse(nums[2].Trim());
                clr = Color.FromArgb(r, g, b);
            }
            catch
            {
                clr = defaultColor;
            }

            return clr;
        }
        public static string ColorToStr(Color color)
        {
            // Writes the same "R,G,B" form that StrToColor reads. Alpha is dropped, so a round
            // trip gives back an opaque colour.
            return string.Format("{0},{1},{2}", color.R, color.G, color.B);
        }
    }
}
