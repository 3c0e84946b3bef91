/*
 * Holds one app's settings as an XML-serializable object: scalar settings, a list of FieldInfo
 * columns and at most one LookupFileEx. Most typed setters trim or compare the incoming value and
 * raise Modified only on a real change. The *_Str properties carry the XML form; some write the
 * backing field directly and some route through the typed setter. Validate is the load-time gate:
 * it normalizes app order and app type, checks fields and lookups, and throws ApplicationException
 * with the friendly name prefixed. DeepCopy and Same work on the raw backing fields, so defaults
 * that only getters supply, such as the fallback colors, take no part in them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Xml.Serialization;
using VALBERIO.Database2;
using VALBERIO.Sync;
using VALBERIO.Xml.Serialize;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// Standing alone this serializes as an "App" element, and DCSuiteXML writes each entry of its
    /// app list under the same element name.
    /// </summary>
    [XmlRoot("App")]
    public class AppInfo
    {
        [XmlIgnore]
        public const int MAX_FIELD_COUNT = 50;

        /// <summary>
        /// File-safe name that follows the friendly name through the private AppName setter; XML
        /// can also set it directly through AppName_Str, which skips that sanitizing.
        /// </summary>
        private string _appName = "";
        private string _frndName = "";
        private string _driver = "";
        private Color _rgbMain = Color.Empty;
        private Color _rgbSecond = Color.Empty;
        private Color _rgbSelect = Color.Empty;
        private string _savePath = "";
        private string _dataFileName = "";
        /// <summary>
        /// Starts as string.Empty rather than null, and DeepCopy does not carry it over, so a copy
        /// starts with this value again.
        /// </summary>
        private object _params = string.Empty;
        private AppType _appType;
        private byte _appOrder;
        private AppFlags _flags;
        private DataFileType _fileType;
        private bool _dataAppend;
        private bool _colRemove;
        private bool _lockDataFile;
        private bool _colModified;
        private bool _useRGBSecond;
        /// <summary>
        /// Backing list behind Fields7 (the XML "Fields" array). It is created on demand, and
        /// SortFieldsByDisplayOrder and DeepCopy replace it as a whole.
        /// </summary>
        private List<FieldInfo> _fields_dontUse;
        /// <summary>
        /// Collects "Field" elements written directly under the app element. Its items move into
        /// _fields_dontUse on the next read of Fields7 after Fields_Obsolete has been read.
        /// </summary>
        private List<FieldInfo> _fields2_dontUse;
        private List<LookupFileEx> _luFiles;
        /// <summary>
        /// While true, OnModified does nothing; it is set only for the span of
        /// ResolveCaptureFieldOrder(true).
        /// </summary>
        private bool _ignoreModified;

        #region Properties

        [XmlIgnore]
        public string AppName
        {
            get { return _appName; }
            // The setter is private, so the app name only follows the friendly name or comes from
            // XML through AppName_Str.
            private set
            {
                // When DbSafe reports an illegal file character, the name is replaced by
                // DbSafe.GetSafeFileString's result before comparison, so only that form is ever
                // stored.
                if(DbSafe.GetIllegalFileChar(value) != IllegalFileChar.None)
                    value = DbSafe.GetSafeFileString(value);

                if(_appName != value)
                {
                    _appName = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }
        /// <summary>Only used for serialization</summary>
        [XmlElement("AppName")]
        public string AppName_Str { get { return _appName; } set { _appName = XVH.Trim(value); } }
        /// <summary>Specific for the user to read and write</summary>
        [XmlIgnore]
        public string FriendlyName
        {
            get { return _frndName; }
            // Trims the value and raises Modified if the friendly name changed, then always pushes
            // it into AppName. That second step can raise Modified again when the sanitized name
            // also changes.
            set
            {
                value = XVH.Trim(value);
                if(_frndName != value)
                {
                    _frndName = value;
                    OnModified(EventArgs.Empty);
                }
                AppName = value;
            }
        }
        /// <summary>Only used for serialization</summary>
        [XmlElement("FriendlyName")]
        public string FriendlyName_Str { get { return _frndName; } set { _frndName = XVH.Trim(value); } }
        [XmlIgnore]
        public AppType AppType
        {
            // Unknown reads as Standard here, while Validate stores Unknown as UserMade. Until
            // Validate runs, the getter and the field can disagree, and Same and DeepCopy use the
            // field.
            get { return _appType == AppType.Unknown ? AppType.Standard : _appType; }
            set { _appType = value; }
        }
        [XmlElement("AppType")]
        public string AppType_Str
        {
            get { return ((int)_appType).ToString(); }
            // The XML holds the enum's integer value, parsed by XVH.StrToInt and cast through byte
            // before the enum cast.
            set { _appType = (AppType)(byte)XVH.StrToInt(value); }
        }
        [XmlElement("Driver")]
        public string Driver
        {
            get { return _driver; }
            set
            {
                value = XVH.Trim(value);
                if(_driver != value)
                {
                    _driver = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }
        [XmlIgnore]
        public Color RGBMain
        {
            // An empty stored color reads as DefaultRGBMain, and RGBMain_Str writes that resolved
            // value, so an unset color is saved as the default.
            get { return _rgbMain.IsEmpty ? DefaultRGBMain : _rgbMain; }
            set
            {
                if(_rgbMain != value)
                {
                    _rgbMain = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }
        /// <summary>Only used for serialization</summary>
        [XmlElement("RGBMain")]
        public string RGBMain_Str { get { return XVH.ColorToStr(RGBMain); } set { RGBMain = XVH.StrToColor(value, DefaultRGBMain); } }
        [XmlIgnore]
        public Color RGBSecond
        {
            // Reading while the value is unset stores the current main color in _rgbSecond without
            // raising Modified. From then on, changes to RGBMain no longer flow through, and Same
            // and DeepCopy see the stored color.
            get
            {
                if(_rgbSecond.IsEmpty)                                      //automatically populate with main color if not previously set
                    _rgbSecond = RGBMain;
                return _rgbSecond;
            }
            set
            {
                if(_rgbSecond != value)
                {
                    _rgbSecond = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }
        /// <summary>Only used for serialization</summary>
        [XmlElement("RGBSecond")]
        public string RGBSecond_Str { get { return XVH.ColorToStr(RGBSecond); } set { RGBSecond = XVH.StrToColor(value, RGBMain); } }
        [XmlIgnore]
        public Color RGBSelect
        {
            // Like RGBMain, an empty value reads and saves as DefaultRGBSelect.
            get { return _rgbSelect.IsEmpty ? DefaultRGBSelect : _rgbSelect; }
            set
            {
                if(_rgbSelect != value)
                {
                    _rgbSelect = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }
        /// <summary>Only used for serialization</summary>
        [XmlElement("RGBSelect")]
        public string RGBSelect_Str { get { return XVH.ColorToStr(RGBSelect); } set { RGBSelect = XVH.StrToColor(value, DefaultRGBSelect); } }

        /// <summary>
        /// The setter raises no Modified. Validate turns 0 into 255, and the suite's SortApps
        /// rewrites every order as 1..n.
        /// </summary>
        [XmlElement("AppOrder")]
        public byte AppOrder { get { return _appOrder; } set { _appOrder = value; } }

        /// <summary>Flags that have general meaning for all apps</summary>
        [XmlIgnore]
        public AppFlags Flags { get { return _flags; } set { _flags = value; } }
        /// <summary>Only used for serialization. Do not remove. Number so it saves bytes.</summary>
        [XmlElement("f")]
        public string Flags_Str { get { return ((int)_flags).ToString(); } set { _flags = (AppFlags)XVH.StrToInt(value); } }
        /// <summary>
        /// True only when every bit in flags is set, so Has with no bits (0) is always true.
        /// </summary>
        public bool Has(AppFlags flags) { return (flags & _flags) == flags; }
        /// <summary>
        /// Adds the bits when set is true and clears them otherwise; neither path raises Modified.
        /// </summary>
        public void Set(AppFlags flags, bool set)
        {
            if(set)
                _flags |= flags;
            else
                _flags &= ~flags;
        }

        [XmlElement("SavePath")]
        public string SavePath
        {
            get { return _savePath; }
            set
            {
                value = XVH.Trim(value);
                if(_savePath != value)
                {
                    _savePath = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// A name that is empty or begins with '*' makes NoDataFileName true.
        /// </summary>
        [XmlElement("DataFileName")]
        public string DataFileName
        {
            get { return _dataFileName; }
            set
            {
                value = XVH.Trim(value);
                if(_dataFileName != value)
                {
                    _dataFileName = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }

        /// <summary>E.g. Delimited, dBase, and additional types INI and XML. Uses DBInterface.DataFileType enum.</summary>
        [XmlIgnore]
        public DataFileType FileType
        {
            get { return _fileType; }
            set
            {
                if(_fileType != value)
                {
                    _fileType = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Writes the field directly, so reading XML never raises Modified through this element.
        /// </summary>
        [XmlElement("FileType")]
        public string FileType_Str { get { return ((int)_fileType).ToString(); } set { _fileType = (DataFileType)XVH.StrToInt(value); } }

        [XmlIgnore]
        public bool DataAppend
        {
            get { return _dataAppend; }
            set
            {
                if(_dataAppend != value)
                {
                    _dataAppend = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Goes through the typed setter, so a changed value from XML can raise Modified if a
        /// handler is already attached.
        /// </summary>
        [XmlElement("DataAppend")]
        public string DataAppend_Str { get { return XVH.BoolToStr(DataAppend); } set { DataAppend = XVH.StrToBool(value); } }

        [XmlIgnore]
        public bool ColRemove
        {
            get { return _colRemove; }
            set
            {
                if(_colRemove != value)
                {
                    _colRemove = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }
        [XmlElement("ColRemove")]
        public string ColRemove_Str { get { return XVH.BoolToStr(ColRemove); } set { ColRemove = XVH.StrToBool(value); } }

        [XmlIgnore]
        public bool LockDataFile
        {
            get { return _lockDataFile; }
            set
            {
                if(_lockDataFile != value)
                {
                    _lockDataFile = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Writes _lockDataFile directly, so unlike DataAppend_Str it never raises Modified.
        /// </summary>
        [XmlElement("LockDataFile")]
        public string LockDataFile_Str { get { return XVH.BoolToStr(_lockDataFile); } set { _lockDataFile = XVH.StrToBool(value); } }

        [XmlIgnore]
        public bool ColModified
        {
            get { return _colModified; }
            set
            {
                if(_colModified != value)
                {
                    _colModified = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }
        [XmlElement("ColModified")]
        public string ColModified_Str { get { return XVH.BoolToStr(ColModified); } set { ColModified = XVH.StrToBool(value); } }

        [XmlIgnore]
        public bool UseRGBSecond
        {
            get { return _useRGBSecond; }
            set
            {
                if(_useRGBSecond != value)
                {
                    _useRGBSecond = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }
        [XmlElement("UseRGBSecond")]
        public string UseRGBSecond_Str { get { return XVH.BoolToStr(UseRGBSecond); } set { UseRGBSecond = XVH.StrToBool(value); } }

        /// <summary>Note this has two accessors. This is deliberate.</summary>
        [XmlArray("Fields")]
        [XmlArrayItem("Field")]
        public List<FieldInfo> Fields7
        {
            // Creates the list on demand. If Fields_Obsolete was read since the last call, any
            // items collected there are appended to the end of this list and the old list is
            // emptied. Items from legacy "Field" elements thus end up in the one list all other
            // code uses.
            get
            {
                if(_fields_dontUse == null)
                    _fields_dontUse = new List<FieldInfo>();
                if(_fieldsInvalid)
                {
                    if(_fields2_dontUse != null && _fields2_dontUse.Count > 0)//iff invalid and there is old data
                    {
                        foreach(FieldInfo f in _fields2_dontUse)
                            _fields_dontUse.Add(f);
                        _fields2_dontUse.Clear();
                    }
                    _fieldsInvalid = false;
                }
                return _fields_dontUse;
            }
            set { _fields_dontUse = value; }
        }
        [XmlElement("Field")]
        public List<FieldInfo> Fields_Obsolete
        {
            // XmlSerializer fills this read-only list through the getter when it reads legacy
            // files. Each read flags the next Fields7 read to merge, including reads made while
            // writing XML, where the list is normally empty and adds nothing.
            get
            {
                if(_fields2_dontUse == null)
                    _fields2_dontUse = new List<FieldInfo>();
                _fieldsInvalid = true;//invalidate the old (2nd accessor) each time it is accessed.
                return _fields2_dontUse;
            }
        }
        /// <summary>
        /// Set by every Fields_Obsolete read and cleared by the next Fields7 read.
        /// </summary>
        private bool _fieldsInvalid = false;

        [XmlElement("Lookup")]
        public List<LookupFileEx> LookupFiles
        {
            // Each LookupFileEx is its own "Lookup" element directly under the app, and the list
            // is created on demand so callers never get null.
            get
            {
                if(_luFiles == null)
                    _luFiles = new List<LookupFileEx>();
                return _luFiles;
            }
            set { _luFiles = value; }
        }

        #endregion  Properties

        #region Static and functional properties

        /// <summary>
        /// Fallback colors used by RGBMain and RGBSelect and by their *_Str forms when nothing is
        /// stored.
        /// </summary>
        public static Color DefaultRGBMain { get { return Color.FromArgb(0, 64, 128); } }
        public static Color DefaultRGBSelect { get { return Color.FromArgb(100, 100, 100); } }

        public bool NoDataFileName { get { return string.IsNullOrEmpty(DataFileName) || DataFileName[0] == '*'; } }
        /// <summary>
        /// A field counts when its CaptureName differs from the empty string;
        /// GetSortedCaptureFields uses the same test.
        /// </summary>
        public bool HasValidCaptureFields { get { return Fields7.Where(x => x.CaptureName != "").Count() > 0; } }
        public bool CanUseStandardFields { get { return AppType == AppType.Standard; } }

        public bool CanUseCapture { get { return AppType == AppType.Standard; } }
        public bool CanUseLookup { get { return AppType == AppType.Standard; } }

        [XmlIgnore]
        public EventHandler Modified { get; set; }
        /// <summary>
        /// Does nothing while _ignoreModified is set; otherwise it passes this instance as the
        /// sender to the Modified delegate.
        /// </summary>
        protected void OnModified(EventArgs e)
        {
            if(_ignoreModified)
                return;

            if(Modified != null)
                Modified(this, e);
        }
        #endregion  Static and functional properties

        #region Methods

        /// <summary>
        /// Returns the fields that have a capture name, ordered by CaptureOrder. OrderBy is stable,
        /// so fields with equal CaptureOrder keep their list order.
        /// </summary>
        public FieldInfo[] GetSortedCaptureFields()
        {
            if(Fields7 == null)
                return null;

            return Fields7.Where(x => x.CaptureName != "").OrderBy(x => x.CaptureOrder).ToArray();
        }

        /// <summary>
        /// Compares the stored name with DCSuiteXML.DC_UPLINK exactly, case included.
        /// </summary>
        public bool isDCUplink()
        {
            return _appName == DCSuiteXML.DC_UPLINK;
        }

        /// <summary>Note that you SHOULD NOT call DCSuiteXML.Validate() after calling this method.</summary>
        public void AddField(FieldInfo f)
        {
            // Appending goes through Fields7, so pending legacy fields merge first; this method
            // calls no OnModified.
            Fields7.Add(f);
            AssignFieldIDs();
        }

        /// <summary>Intentially blank. These id numbers will be assigned in Validate().</summary>
        public void AssignFieldIDs() { }

        /// <summary>
        /// Renumbers CaptureOrder without reordering the list itself. Fields are visited in
        /// ascending CaptureOrder; those with a capture name get 1, 2, 3 and so on, and the rest
        /// get 0. For A=5, B=2 and a nameless C=9, B becomes 1, A becomes 2 and C becomes 0.
        /// </summary>
        public void ResolveCaptureFieldOrder(bool ignoreModified)
        {
            List<FieldInfo> fields = Fields7;
            if(fields.Count == 0)
                return;

            try
            {
                // Only this instance's OnModified is silenced. The finally block sets the flag
                // back to false even if an exception occurs, rather than restoring an earlier
                // value.
                if(ignoreModified)
                    _ignoreModified = true;
                fields = fields.OrderBy(x => x.CaptureOrder).ToList();
                byte i = 1;
                foreach(FieldInfo f in fields)
                {
                    if(string.IsNullOrEmpty(f.CaptureName))
                        f.CaptureOrder = 0;
                    else
                        f.CaptureOrder = i++;
                }
            }
            finally
            {
                if(ignoreModified)
                    _ignoreModified = false;
            }
        }

        /// <summary>Only allow 1 lookup. Can always upgrade if more. Also, this call triggers OnModified()</summary>
        public void AddLookupFile(LookupFileEx file)
        {
            // Clearing first keeps the list at a single entry.
            LookupFiles.Clear();
            LookupFiles.Add(file);
            OnModified(EventArgs.Empty);
        }

        public void RemoveAllLookupFiles()
        {
            LookupFiles.Clear();
            OnModified(EventArgs.Empty);
        }

        /// <summary>
        /// Returns the first field whose DefaultValType is LookupMatch, or null if there is none.
        /// As a side effect, every later LookupMatch field is demoted to None with an empty
        /// DefaultValue. With fields A, B and C all marked LookupMatch, A is returned and B and C
        /// are cleared. This method calls no OnModified.
        /// </summary>
        public FieldInfo GetMatchField()
        {
            List<FieldInfo> fields = Fields7;
            FieldInfo ret = null, f = null;
            for(int i = 0; i < fields.Count; i++)
            {
                f = fields[i];
                if(ret == null)
                {
                    if(f.DefaultValType == DefaultValType.LookupMatch) //find first
                        ret = f;
                }
                else if(f.DefaultValType == DefaultValType.LookupMatch) //set remaining to None
                {
                    f.DefaultValType = DefaultValType.None;
                    f.DefaultValue = "";
                }
            }
            return ret;//null if not match field set....handle this outside.
        }

        /// <summary>Every property is copied. Lookup is not tested. Note that you SHOULD NOT call DCSuiteXML.Validate() after calling this method.</summary>
        public AppInfo DeepCopy()
        {
            // Values go straight into the backing fields, so no Modified event fires on the copy.
            // The Modified handler, _params and _ignoreModified are not copied, leaving the copy
            // with an empty-string Params and no listener.
            AppInfo ret = new AppInfo();
            ret._appName = this._appName;
            ret._appOrder = this._appOrder;
            ret._appType = this._appType;
            ret._colModified = this._colModified;
            ret._colRemove = this._colRemove;
            ret._dataAppend = this._dataAppend;
            ret._dataFileName = this._dataFileName;
            ret._driver = this._driver;
            ret._fileType = this._fileType;
            ret._flags = this._flags;
            ret._frndName = this._frndName;
            ret._lockDataFile = this._lockDataFile;
            ret._rgbMain = this._rgbMain;
            ret._rgbSecond = this._rgbSecond;
            ret._rgbSelect = this._rgbSelect;
            ret._savePath = this._savePath;
            ret._useRGBSecond = this._useRGBSecond;
            // Only the first lookup is copied. A null lookup list stays null in the copy and is
            // created there on first access.
            if(this._luFiles != null)
            {
                List<LookupFileEx> newFiles = new List<LookupFileEx>();
                foreach(LookupFileEx lu in this._luFiles)
                {
                    LookupFileEx newFile = lu.DeepCopy(this);
                    newFiles.Add(newFile);
                    break;//only allow 1.
                }
                ret._luFiles = newFiles;
            }
            // Reading Fields7 merges pending legacy fields into the source before copying, and
            // each FieldInfo is copied through its own DeepCopy.
            List<FieldInfo> thisFields = this.Fields7;
            List<FieldInfo> newFields = new List<FieldInfo>();
            foreach(FieldInfo fi in thisFields)
            {
                FieldInfo newField = fi.DeepCopy(this);
                newFields.Add(newField);
            }
            ret._fields_dontUse = newFields;
            return ret;
        }

        public bool Same(AppInfo a)
        {
            // The same reference counts as equal, and null counts as unequal.
            if(object.ReferenceEquals(a, this))
                return true;
            if(a == null)
                return false;
            // Scalars are compared on raw fields. An unset color and the default it reads as are
            // therefore different, and so are AppType Unknown and Standard. Params is not
            // compared.
            if(!(a._appName == this._appName && a._appOrder == this._appOrder && a._appType == this._appType &&
                a._flags == this._flags && a._colModified == this._colModified && a._colRemove == this._colRemove && a._dataAppend == this._dataAppend &&
                a._dataFileName == this._dataFileName && a._driver == this._driver && a._fileType == this._fileType &&
                a._frndName == this._frndName && a._lockDataFile == this._lockDataFile && a._rgbMain == this._rgbMain &&
                a._rgbSecond == this._rgbSecond && a._rgbSelect == this._rgbSelect && a._savePath == this._savePath &&
                a._useRGBSecond == this._useRGBSecond))
            {
                return false;
            }

            // Both apps are changed, not just compared. Capture orders are renumbered with
            // Modified suppressed, and both field lists are sorted and renumbered by display order
            // so the index-by-index loop below pairs matching fields.
            a.ResolveCaptureFieldOrder(true);
            this.ResolveCaptureFieldOrder(true);
            a.SortFieldsByDisplayOrder();
            this.SortFieldsByDisplayOrder();
            if(a.Fields7.Count != this.Fields7.Count)
                return false;
            for(int i = 0; i < this.Fields7.Count; i++)
            {
                if(!a.Fields7[i].Same(this.Fields7[i]))
                    return false;
            }

            // Lookups are compared position by position.
            if(a.LookupFiles.Count != this.LookupFiles.Count)
                return false;
            for(int i = 0; i < this.LookupFiles.Count; i++)
            {
                if(!a.LookupFiles[i].Same(this.LookupFiles[i]))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Sorts by DisplayOrder (stable, so ties keep list order) and rewrites DisplayOrder as
        /// 1..n; orders 3, 7, 7 become 1, 2, 3. The sorted copy replaces the backing list, so a
        /// list reference taken earlier from Fields7 no longer reflects the app.
        /// </summary>
        public void SortFieldsByDisplayOrder()
        {
            List<FieldInfo> fields = Fields7.OrderBy(x => x.DisplayOrder).ToList();
            for(int i = 0; i < fields.Count; i++)
                fields[i].DisplayOrder = (byte)(i + 1);
            fields.TrimExcess();
            _fields_dontUse = fields;
        }

        /// <summary>
        /// Force the call to
        /// 1. Assign all field IDs
        /// 2. Call Validate() for each field.
        /// Throws on any error. Warnings should return, and be logged.
        /// </summary>
        public void Validate()
        {
            // Runs first and throws without the "App '...'" prefix, since FriendlyName is what
            // that prefix would show.
            if(string.IsNullOrEmpty(_frndName))     //if friendly name missing, then die.
                throw new ApplicationException("Unknown app missing friendly name value. Cannot load.");
            // XML can set the app name apart from the friendly name, so its presence and
            // file-safety are checked here as well.
            if(string.IsNullOrEmpty(_appName))
                ThrowMissing("AppName");
            if(DbSafe.GetIllegalFileChar(_appName) != IllegalFileChar.None)
                ThrowMissing("AppName (invalid)");
            if(_appOrder == 0)//0 is sometimes blank in Access. It's illegal.
                _appOrder = byte.MaxValue;
            if(_appType == AppType.Unknown) //this is for Converter compatibility
                _appType = AppType.UserMade;
            // Non-Standard apps must have a driver. After that, only a Custom_DLL whose name is
            // not reserved goes on to the field checks, so other user-made apps and DC_UPLINK
            // return here.
            if(_appType != AppType.Standard)//check driver for user-made apps
            {
                if(string.IsNullOrEmpty(_driver))
                    ThrowMissing("Driver");
                if(_appType != AppType.Custom_DLL || DCSuiteXML.IsReservedName(_appName))
                    return;
            }

            List<FieldInfo> cols = Fields7;
            // The count limits and the visible-field check apply to Standard apps only, so a
            // Custom_DLL app may have zero fields.
            if(_appType != AppType.Custom_DLL)
            {
                if(cols.Count == 0)
                    ThrowMessage("has no valid Fields.");
                if(cols.Count > MAX_FIELD_COUNT)
                    ThrowMessage("has over the " + MAX_FIELD_COUNT + " Field limit.");
                if(cols.Where(x => x.CntrlType != ControlType.None).Count() == 0)
                    ThrowMessage("has no visible fields.");
            }
            AssignFieldIDs();
            foreach(FieldInfo fi in cols)
                fi.Validate(this);     //causes fieldname to get checked,
            // Among fields with a non-empty capture name, any name used twice throws; fields
            // without a capture name never clash.
            if(cols.Where(x => !string.IsNullOrEmpty(x.CaptureName)).GroupBy(x => x.CaptureName).Where(x => x.Count() > 1).Count() > 0)//group by capturename, show groups with > 1 line, skip ''
                ThrowMessage("has duplicate capture column names.");

            SortFieldsByDisplayOrder();//just sort them using order they are read from file

            List<LookupFileEx> luFiles = LookupFiles;
            // More than one lookup throws before any lookup is validated.
            if(luFiles.Count > 1)
                ThrowMessage("has more than one Lookup File (limit is 1).");
            foreach(LookupFileEx lu in luFiles)//foreach user file, call Validate()
                lu.Validate(this);

            // Checked after the lookups; GetMatchField handles the same condition by demoting the
            // extra match fields instead of throwing.
            if(cols.Where(x => x.DefaultValType == DefaultValType.LookupMatch).Count() > 1)
                ThrowMessage("has more than one Lookup match field.");
        }

        #region Validate Subs

        /// <summary>
        /// Builds "is missing X value. Cannot load app." and throws it with the friendly-name
        /// prefix.
        /// </summary>
        private void ThrowMissing(string tagName)
        {
            StringBuilder sb = new StringBuilder("is missing ");
            sb.Append(tagName).Append(" value. Cannot load app.");
            ThrowMessage(this, sb.ToString());
        }
        /// <summary>Start your message with lowercase, correctly.</summary>
        private void ThrowMessage(string msg)
        {
            ThrowMessage(this, msg);
        }
        /// <summary>
        /// Prefixes "App 'name' " when app is given, so each message should read as a continuation
        /// of that phrase. It always throws ApplicationException.
        /// </summary>
        public static void ThrowMessage(AppInfo app, string msg)
        {
            StringBuilder sb = new StringBuilder();
            if(app != null)
                sb.Append("App '").Append(app.FriendlyName).Append("' ");
            sb.Append(msg);
            throw new ApplicationException(sb.ToString());
        }
        #endregion  Validate Subs
        #endregion  Methods

        #region Parameters

        /// <summary>The Params property can be used by only the InterfaceTools assembly (managed code) to
        /// store a static instance of ITParams. The type is declared as object only for some reason.</summary>
        [XmlIgnore]
        public virtual object Params
        {
            get { return _params; }
            set
            {
                // For object this is a reference comparison, so assigning an equal but distinct
                // object still raises Modified.
                if(_params != value)
                {
                    _params = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }
        /// <summary>Used in AppMan to determine if ITParams has been edited. AppMan checks for modified because
        /// it allows the user to change the App's driver, which invalidates ITParams. Changing the Driver in
        /// AppMan is a rarity, so it's just easier to create a null instance than to write a conversion helper.</summary>
        public virtual bool ParamsEqual(AppInfo appInfo) { return true; }

        #endregion  Parameters
    }
}
