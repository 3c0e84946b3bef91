/*
 * Loads, repairs and checks the XML settings for a suite of apps, and keeps the row counts of
 * their data files. DCSuiteXML reads its settings file from a folder. If that file is absent, a
 * factory copy is moved into its place first. It then drops apps whose names clash and renumbers
 * the rest by order. AppInfo pairs each typed setting with a string property that XmlSerializer
 * reads and writes, and Validate checks a loaded app and normalises its values. DataFileXML
 * remembers the path it loaded from, so Save writes back to the same file.
 */
namespace VALBERIO.Dashboard
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml.Serialization;

    [XmlRoot("DCSuite")]
    public class DCSuiteXML
    {
        /// <summary>
        /// Same as LoadFromPath_, then runs SortApps on the result. msg is null unless an app name
        /// clash was found and the clashing apps were removed.
        /// </summary>
        public static DCSuiteXML LoadFromPathSorted_(string pathOnly, out string msg)
        {
            var suite = LoadFromPath_(pathOnly); 
            msg = suite.SortApps(); 
            return suite; 
        }
        /// <summary>
        /// If the settings file is absent, the factory file is moved into place before
        /// deserializing. The path is kept on the instance; being private, it is not written to XML
        /// by XmlSerializer.
        /// </summary>
        public static DCSuiteXML LoadFromPath_(string pathOnly)
        {
            var filename = Path.Combine(pathOnly, FILENAME); 
            if (!File.Exists(filename))
                ReplaceWithFactoryXML(pathOnly);

            var suite = Xml.Serialize.SerializeHelp.Deserialize<DCSuiteXML>(filename);
            suite._lastLoadedFilename = filename; 
            return suite; 
        }
        /// <summary>
        /// The factory file is moved, not copied, so it exists only until its first use. If the
        /// factory file is missing, throw null raises a NullReferenceException.
        /// </summary>
        static void ReplaceWithFactoryXML(string pathOnly)
        {
            var xmlFile = Path.Combine(pathOnly, FILENAME); 
            var factory = Path.Combine(pathOnly, FILENAME_FACTORY); 

            if (!File.Exists(factory))
                throw null; 

            // An existing settings file is kept as a .bak, replacing any older backup, because
            // File.Move fails when the target already exists.
            if (File.Exists(xmlFile))
            {
                var bak = xmlFile + ".bak"; 
                if (File.Exists(bak))
                    File.Delete(bak); 
                File.Move(xmlFile, bak); 
            }

            File.Move(factory, xmlFile); 
        }

        public const string FILENAME = "VALBERIO_App.xml";
        public const string FILENAME_FACTORY = "VALBERIO_App_Factory.xml";
        /// <summary>
        /// Reserved app name, checked by IsReservedName and AppInfo.isDCUplink.
        /// </summary>
        public const string DC_UPLINK = "DC_UPLINK";

        string _lastLoadedFilename; 

        [XmlArray("AppInfo")]
        [XmlArrayItem("App")]
        public List<AppInfo> Apps
        {
            // Created lazily so neither callers nor the deserializer ever see a null list.
            get { if (_apps == null) _apps = new List<AppInfo>(); return _apps; }
            set { _apps = value; }
        }   List<AppInfo> _apps; 

        public SuiteInfo SuiteInfo
        {
            get { if (_suiteInfo == null) _suiteInfo = new SuiteInfo(); return _suiteInfo; }
            set { _suiteInfo = value; }
        }   SuiteInfo _suiteInfo;

        [XmlElement("SN")]
        public string SerialNum_Obsolete
        {
            get { return _sn; }
            set { _sn = XVH.Trim(value); }
        }   string _sn;  // Obsolete

        /// <summary>
        /// Every app whose AppName occurs more than once is removed, not just the extra copies. The
        /// message is overwritten on each clash, so only the last name found is reported. The
        /// survivors are then renumbered 1..n by AppOrder.
        /// </summary>
        string SortApps()
        {
            string appWithDupNameMsg = null;
            var apps = Apps;

            var duplicateApps = from x in apps
                                group x by x.AppName into g
                                where g.Count() > 1
                                select g.Key;
            
            // Each name is removed completely on its first pass, so the FindIndex for that name
            // finds the first of its copies and uses that copy's FriendlyName.
            foreach (var appName in duplicateApps)
            {
                var index = apps.FindIndex(f => f.AppName == appName);
                if (index > -1)
                {
                    appWithDupNameMsg = "App '" + apps[index].FriendlyName + "' has a conflicting duplicate. Cannot load app."; 
                    apps.RemoveAll(x => x.AppName == appName);
                }
            }

            // OrderBy is stable, so equal orders keep their file order. For example, orders 5,
            // 255, 5 become 1 (first 5), 2 (second 5), 3 (the 255). Validate turns order 0 into
            // 255, which puts unordered apps last.
            apps = apps.OrderBy(o => o.AppOrder).ToList();
            for (int i = 0; i < apps.Count; i++)
                apps[i].AppOrder = (byte)(i + 1);

            // The sorted list is a new list, so it must be assigned back to replace the old one.
            Apps = apps; 
            return appWithDupNameMsg; 
        }

        public static bool IsReservedName(string appName)
        {
            return appName == DC_UPLINK; 
        }
    }


    [XmlRoot("dfi")]
    public class DataFileXML
    {
        public const string FILENAME = "valberioDF.xml";

        string _lastLoadedFilename; 

        /// <summary>
        /// A missing file yields an empty instance rather than an error. The path is still recorded
        /// so a later Save creates the file there.
        /// </summary>
        public static DataFileXML LoadFromPath(string pathOnly)
        {
            var filename = Path.Combine(pathOnly, FILENAME);
            var d = (File.Exists(filename)) ? Xml.Serialize.SerializeHelp.Deserialize<DataFileXML>(filename) : new DataFileXML();
            d._lastLoadedFilename = filename; 
            return d; 
        }
        /// <summary>
        /// Writes to the path set by LoadFromPath, so the instance must come from LoadFromPath.
        /// </summary>
        public void Save()
        {
            Xml.Serialize.SerializeHelp.Serialize(_lastLoadedFilename, this, false);
        }

        [XmlArray("dfs")]
        [XmlArrayItem("df")]
        public List<DataFile> Files
        {
            get { if (_files == null) _files = new List<DataFile>(); return _files; }
            set { _files = value; }
        }   List<DataFile> _files; 

        /// <summary>
        /// Updates the Rows of the first entry with that exact Filename, or appends a new entry
        /// whose ModifiedDate stays at its default. The loop reads Files, which ensures _files is
        /// not null before the Add.
        /// </summary>
        public void SetRowCount(string dbFile, int rows)
        {
            foreach (var item in Files)
                if (item.Filename == dbFile)
                {
                    item.Rows = rows;
                    return;
                }

            var entry = new DataFile(); 
            entry.Filename = dbFile; 
            entry.Rows = rows;
            _files.Add(entry); 
        }

        /// <summary>
        /// Removes only the first entry that matches. Files is read in the loop condition, so
        /// _files is not null inside it.
        /// </summary>
        public void DeleteFile(string dbFile)
        {
            for (int i = 0; i < Files.Count; i++)
            {
                if (_files[i].Filename == dbFile)
                {
                    _files.RemoveAt(i); 
                    return; 
                }
            }
        }
    }

    [XmlRoot("df")]
    public class DataFile
    {
        [XmlElement("f")]
        public string Filename { get; set; }

        [XmlElement("r")]
        public int Rows { get; set; }

        [XmlElement("m")]
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Two entries are equal only when name, row count and timestamp all match, which
        /// GetHashCode mirrors.
        /// </summary>
        public override bool Equals(object obj)
        {
            var d = obj as DataFile; 
            if (d == null)
                return false; 
            return d.Filename == this.Filename && d.Rows == this.Rows && d.ModifiedDate == this.ModifiedDate; 
        }

        public override int GetHashCode()
        {
            // A null Filename hashes as an empty string, so hashing never throws on a missing
            // name.
            return (Filename ?? "").GetHashCode() ^ Rows ^ ModifiedDate.GetHashCode();
        }
    }

    [XmlRoot("Btn")]
    public class SettingsBtn
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances.
        /// </summary>
        public SettingsBtn()
        {
        }
        public SettingsBtn(string name)
        {
            Name = name;
        }

        [XmlElement("Name")]
        public string Name
        {
            get { return _name; }
            set { _name = XVH.Trim(value); }
        }   string _name;

        [XmlElement("Link")]
        public string Link
        {
            get { return _link; }
            set { _link = XVH.Trim(value); }
        }   string _link; 
    }

    /// <summary>
    /// Most settings come in pairs. An [XmlIgnore] property gives the typed value and calls
    /// OnModified when it changes. A *_Str property is what XmlSerializer reads and writes. Some
    /// *_Str setters write the field directly and skip the typed setter's cleaning and change call.
    /// </summary>
    [XmlRoot("App")]
    public class AppInfo
    {
        [XmlIgnore]
        public const int MAX_FIELD_COUNT = 50; 

        [XmlIgnore]
        public string AppName
        {
            get { return _appName; }
            // Illegal file-name characters are replaced before storing, because the name is
            // checked as a file string by DbSafe.
            set 
            {
                if (VALBERIO.Database2.DbSafe.GetIllegalFileChar(value) != 0)
                    value = VALBERIO.Database2.DbSafe.GetSafeFileString(value);
                if (_appName != value)
                {
                    _appName = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }   string _appName = ""; 

        /// <summary>
        /// Unlike AppName, this setter does not clean illegal characters. Such names are caught
        /// later by Validate.
        /// </summary>
        [XmlElement("AppName")]
        public string AppName_Str
        {
            get { return _appName; }
            set { _appName = XVH.Trim(value); }
        } 

        [XmlIgnore]
        public string FriendlyName
        {
            get { return _frndName; }
            set 
            {
                value = XVH.Trim(value); 
                if (_frndName != value)
                {
                    _frndName = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }   string _frndName = ""; 

        [XmlElement("FriendlyName")]
        public string FriendlyName_Str
        {
            get { return _frndName; }
            set { _frndName = XVH.Trim(value); }
        } 

        [XmlIgnore]
        public AppType AppType
        {
            // Unknown reads as Standard here, but AppType_Str writes the raw field, so Unknown
            // survives a save. Validate instead turns Unknown into UserMade.
            get
            {
                if (_appType == AppType.Unknown)
                    return AppType.Standard;
                return _appType;
            }
            set
            {
                _appType = value;
            }
        }
        AppType _appType; 

        [XmlElement("AppType")]
        public string AppType_Str
        {
            get
            {
                int i = (int)_appType; 
                return i.ToString();
            }
            set
            {
                // The number from XML is cast straight to the enum, so an undefined value is
                // stored as is.
                _appType = (AppType)XVH.StrToInt(value);
            }
        }

        [XmlElement("Driver")]
        public string Driver
        {
            get { return _driver; }
            set 
            {
                value = XVH.Trim(value); 
                if (_driver != value)
                {
                    _driver = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }   string _driver = ""; 

        [XmlIgnore]
        public Color RGBMain
        {
            // Color.Empty marks an unset colour, and DefaultRGBMain is returned in its place.
            get
            {
                if (_rgbMain.IsEmpty)
                    return DefaultRGBMain;
                return _rgbMain;
            }
            set
            {
                if (_rgbMain != value)
                {
                    _rgbMain = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }   Color _rgbMain = Color.Empty; 

        [XmlElement("RGBMain")]
        public string RGBMain_Str
        {
            get
            {
                return XVH.ColorToStr(RGBMain); 
            }
            set
            {
                // A value that cannot be parsed falls back to the default colour, passed to
                // StrToColor.
                RGBMain = XVH.StrToColor(value, DefaultRGBMain); 
            }
        }

        [XmlIgnore]
        public Color RGBSecond
        {
            get
            {
                // When unset, the current main colour is copied into the field without calling
                // OnModified. After that first read, later changes to RGBMain no longer carry
                // over.
                if (_rgbSecond.IsEmpty)
                    _rgbSecond = RGBMain;
                return _rgbSecond;
            }
            set
            {
                if (_rgbSecond != value)
                {
                    _rgbSecond = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }   Color _rgbSecond = Color.Empty;

        [XmlElement("RGBSecond")]
        public string RGBSecond_Str
        {
            get
            {
                return XVH.ColorToStr(RGBSecond); 
            }
            set
            {
                // The fallback is whatever RGBMain holds at this moment, so it depends on
                // RGBMain_Str having been set before this.
                RGBSecond = XVH.StrToColor(value, RGBMain); 
            }
        }

        [XmlIgnore]
        public Color RGBSelect
        {
            get
            {
                if (_rgbSelect.IsEmpty)
                    return DefaultRGBSelect;
                return _rgbSelect;
            }
            set
            {
                if (_rgbSelect != value)
                {
                    _rgbSelect = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }   Color _rgbSelect = Color.Empty;

        [XmlElement("RGBSelect")]
        public string RGBSelect_Str
        {
            get
            {
                return XVH.ColorToStr(RGBSelect);
            }
            set
            {
                RGBSelect = XVH.StrToColor(value, DefaultRGBSelect);
            }
        }

        [XmlElement("AppOrder")]
        public byte AppOrder
        {
            get { return _appOrder; }
            set { _appOrder = value; }
        }   byte _appOrder;

        [XmlIgnore]
        public AppFlags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        } AppFlags _flags;

        [XmlElement("f")]
        public string Flags_Str
        {
            get 
            {
                int i = (int)_flags; 
                return i.ToString(); 
            }
            set
            {
                _flags = (AppFlags)XVH.StrToInt(value);
            }
        }

        /// <summary>
        /// True only when every bit in flags is set. For example, with _flags = 0b0110, Has(0b0100)
        /// is true and Has(0b0101) is false. Has(0) is always true.
        /// </summary>
        public bool Has(AppFlags flags)
        {
            return ((flags & _flags) == flags); 
        }
        /// <summary>
        /// Sets or clears only the given bits, leaving the others alone. Unlike the property
        /// setters, it does not call OnModified.
        /// </summary>
        public void Set(AppFlags flags, bool set)
        {
            if (set)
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
                if (_savePath != value)
                {
                    _savePath = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }   string _savePath = ""; 

        [XmlElement("DataFileName")]
        public string DataFileName
        {
            get { return _dataFileName; }
            set 
            {
                value = XVH.Trim(value);
                if (_dataFileName != value)
                {
                    _dataFileName = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }   string _dataFileName = ""; 

        [XmlIgnore]
        public DataFileType FileType
        {
            get { return _fileType; }
            set 
            {
                if (_fileType != value)
                {
                    _fileType = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }   DataFileType _fileType; 

        [XmlElement("FileType")]
        public string FileType_Str
        {
            get
            {
                int i = (int)_fileType; 
                return i.ToString(); 
            }
            set
            {
                _fileType = (DataFileType)XVH.StrToInt(value); 
            }
        }

        [XmlIgnore]
        public bool DataAppend
        {
            get { return _dataAppend; }
            set
            {
                if (_dataAppend != value)
                {
                    _dataAppend = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }   bool _dataAppend; 

        [XmlElement("DataAppend")]
        public string DataAppend_Str
        {
            get { return XVH.BoolToStr(DataAppend); }
            set { DataAppend = XVH.StrToBool(value); }
        }

        [XmlIgnore]
        public bool ColRemove
        {
            get { return _colRemove; }
            set
            {
                if (_colRemove != value)
                {
                    _colRemove = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }   bool _colRemove; 

        [XmlElement("ColRemove")]
        public string ColRemove_Str
        {
            get { return XVH.BoolToStr(ColRemove); }
            set { ColRemove = XVH.StrToBool(value); }
        }

        [XmlIgnore]
        public bool LockDataFile
        {
            get { return _lockDataFile; }
            set 
            {
                if (_lockDataFile != value)
                {
                    _lockDataFile = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }   bool _lockDataFile; 

        [XmlElement("LockDataFile")]
        public string LockDataFile_Str
        {
            get { return XVH.BoolToStr(_lockDataFile); }
            set { _lockDataFile = XVH.StrToBool(value); }
        }

        [XmlIgnore]
        public bool ColModified
        {
            get { return _colModified; }
            set
            {
                if (_colModified != value)
                {
                    _colModified = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }   bool _colModified;

        [XmlElement("ColModified")]
        public string ColModified_Str
        {
            get { return XVH.BoolToStr(ColModified); }
            set { ColModified = XVH.StrToBool(value); }
        }

        [XmlIgnore]
        public bool UseRGBSecond
        {
            get { return _useRGBSecond; }
            set
            {
                if (_useRGBSecond != value)
                {
                    _useRGBSecond = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }   bool _useRGBSecond;

        [XmlElement("UseRGBSecond")]
        public string UseRGBSecond_Str
        {
            get { return XVH.BoolToStr(UseRGBSecond); }
            set { UseRGBSecond = XVH.StrToBool(value); }
        }

        /// <summary>
        /// Merges fields read in the older layout into this list. Reading Fields_Obsolete sets
        /// _fieldsInvalid. The next read of Fields7 appends those fields here and empties the older
        /// list. For example, two direct Field elements plus one inside Fields give three fields.
        /// </summary>
        [XmlArray("Fields")]
        [XmlArrayItem("Field")]
        public List<FieldInfo> Fields7
        {
            get
            {
                if (_fields_dontUse == null)
                    _fields_dontUse = new List<FieldInfo>();
                if (_fieldsInvalid)
                {
                    if (_fields2_dontUse != null && _fields2_dontUse.Count > 0)
                    {
                        foreach (var f in _fields2_dontUse)
                            _fields_dontUse.Add(f); 
                        _fields2_dontUse.Clear(); 
                    }
                    _fieldsInvalid = false; 
                }
                return _fields_dontUse; 
            }
            set
            {
                _fields_dontUse = value;
            }
        } List<FieldInfo> _fields_dontUse; 

        bool _fieldsInvalid; 

        /// <summary>
        /// Has only a getter: XmlSerializer fills get-only collections by adding to the returned
        /// list. Each read marks the list for merging into Fields7.
        /// </summary>
        [XmlElement("Field")]
        public List<FieldInfo> Fields_Obsolete
        {
            get
            {
                if (_fields2_dontUse == null)
                    _fields2_dontUse = new List<FieldInfo>();
                _fieldsInvalid = true; 
                return _fields2_dontUse;
            }
        }
        List<FieldInfo> _fields2_dontUse; 

        [XmlElement("Lookup")]
        public List<VALBERIO.Sync.LookupFileEx> LookupFiles
        {
            get { if (_luFiles == null) _luFiles = new List<VALBERIO.Sync.LookupFileEx>(); return _luFiles; }
            set { _luFiles = value; }
        }   List<VALBERIO.Sync.LookupFileEx> _luFiles; 

        public static Color DefaultRGBMain
        {
            get { return Color.FromArgb(0, 64, 128); }
        }
        public static Color DefaultRGBSelect
        {
            get { return Color.FromArgb(100, 100, 100); }
        }

        public bool NoDataFileName
        {
            get
            {
                // A name starting with '*' counts as no data file, just like an empty one.
                return string.IsNullOrEmpty(DataFileName) || DataFileName[0] == '*';
            }
        }

        public bool HasValidCaptureFields
        {
            get
            {
                // Only an exact empty CaptureName excludes a field from this check.
                return Fields7.Where(x => x.CaptureName != "").Count() > 0; 
            }
        }

        /// <summary>
        /// Every typed setter calls this only when the value actually changes.
        /// </summary>
        protected void OnModified(EventArgs e)
        {
        }

        public FieldInfo[] GetSortedCaptureFields()
        {
            if (Fields7 == null)
                return null; 
            // The same capture filter as HasValidCaptureFields, ordered by CaptureOrder.
            return Fields7.Where(x => x.CaptureName != "").OrderBy(x => x.CaptureOrder).ToArray(); 
        }

        public bool isDCUplink()
        {
            return _appName == DCSuiteXML.DC_UPLINK;
        }

        [XmlIgnore]
        public virtual object Params
        {
            get { return _params; }
            set
            {
                // Uses reference comparison, since both sides are typed object.
                if (_params != value)
                {
                    _params = value;
                    OnModified(EventArgs.Empty);
                }
            }
        }   object _params = string.Empty;

        /// <summary>
        /// The base class treats all parameters as equal. Overrides can compare them.
        /// </summary>
        public virtual bool ParamsEqual(AppInfo appInfo)
        {
            return true; 
        }

        /// <summary>
        /// Builds a new list and renumbers it 1..n, keeping ties in their current order. Lists
        /// obtained earlier from Fields7 are no longer the live list, though they hold the same
        /// FieldInfo objects.
        /// </summary>
        public void SortFieldsByDisplayOrder()
        {
            var fields = Fields7.OrderBy(x => x.DisplayOrder).ToList(); 
            for (int i = 0; i < fields.Count; i++)
                fields[i].DisplayOrder = (byte)(i + 1); 
            fields.TrimExcess(); 
            _fields_dontUse = fields;
        }

        /// <summary>
        /// Throws ApplicationException on the first rule that fails, and fills in defaults for
        /// order and type. A Standard app goes through every field check. A Custom_DLL app skips
        /// the count and visibility checks but still validates each field and its lookups. Any
        /// other type, and a Custom_DLL app with the reserved name, returns after the Driver check.
        /// </summary>
        public void Validate()
        {
            // Checked before anything else, and raised without the app prefix, because the other
            // messages are prefixed with this name.
            if (string.IsNullOrEmpty(_frndName))
                throw new ApplicationException("Unknown app missing friendly name value. Cannot load."); 

            if (string.IsNullOrEmpty(_appName))
                ThrowMissing("AppName");

            if (Database2.DbSafe.GetIllegalFileChar(_appName) != 0)
                ThrowMissing("AppName (invalid)"); 

            if (_appOrder == 0)
                _appOrder = 255;

            if (_appType == AppType.Unknown)
                _appType = AppType.UserMade; 

            // For example, a UserMade app with a Driver returns here, and with no Driver it
            // throws. A Custom_DLL app named DC_UPLINK also returns here.
            if (_appType != AppType.Standard)
            {
                if (string.IsNullOrEmpty(_driver))
                    ThrowMissing("Driver");
                if (_appType != AppType.Custom_DLL || DCSuiteXML.IsReservedName(_appName))
                    return; 
            }

            var fields = Fields7;

            if (_appType != AppType.Custom_DLL)
            {
                if (fields.Count == 0)
                    ThrowMessage("has no valid Fields."); 
                if (fields.Count > MAX_FIELD_COUNT)
                    ThrowMessage("has over the " + MAX_FIELD_COUNT + " Field limit."); 
                if (fields.Where(x => x.CntrlType != ControlType.None).Count() == 0)
                    ThrowMessage("has no visible fields."); 
            }
            // Each field is validated with this app as its context before the duplicate and sort
            // steps.
            foreach (var f in fields)
                f.Validate(this);

            if (fields.Where(x => x.CaptureName != "").GroupBy(x => x.CaptureName).Where(x => x.Count() > 1).Count() > 0)
                ThrowMessage("has duplicate capture column names."); 

            // Runs only after the fields pass, so the renumbered DisplayOrder is 1..n over valid
            // fields.
            SortFieldsByDisplayOrder(); 

            var luFiles = LookupFiles;
            // At most one lookup file is allowed, and each one present is validated against this
            // app.
            if (luFiles.Count > 1)
                ThrowMessage("has more than one Lookup File (limit is 1)."); 
            foreach (var lu in luFiles)
                lu.Validate(this); 
            
            int srcLookupMatch = fields.Where(x => x.DefaultValType == DefaultValType.LookupMatch).Count();
            if (srcLookupMatch > 1)
                ThrowMessage("has more than one Lookup match field."); 
        }
        void ThrowMissing(string tagName)
        {
            var err = new StringBuilder("is missing ");
            err.Append(tagName).Append(" value. Cannot load app."); 
            ThrowMessage(this, err.ToString()); 
        }
        void ThrowMessage(string msg)
        {
            ThrowMessage(this, msg); 
        }
        /// <summary>
        /// Prefixes the message with the app's FriendlyName when an app is given. For example, "has
        /// no valid Fields." becomes "App 'Stock' has no valid Fields.".
        /// </summary>
        public static void ThrowMessage(AppInfo app, string msg)
        {
            var msgApp = new StringBuilder(); 
            if (app != null)
                msgApp.Append("App '").Append(app.FriendlyName).Append("' "); 
            msgApp.Append(msg); 
            throw new ApplicationException(msgApp.ToString());
        }
    }
}
