/*
 * Describes one lookup file attached to an application definition and serialized to XML. Every
 * string setter trims its value and calls OnModified only when the stored value actually changes,
 * and OnModified invokes the owning AppInfo's Modified delegate; so whichever parent is attached
 * before values change is the one notified. The enum properties are kept out of XML and serialized
 * through integer-text twins. The class also packs column names into one delimited string, picks a
 * free database file name in the app storage folder, and checks required fields against the lookup
 * type, reporting problems through AppInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography;

using VALBERIO.Dashboard;
using VALBERIO.Sync;
using VALBERIO.Xml.Serialize;

namespace VALBERIO.Sync
{
    public class LookupFileEx : IDbSearchFile
    {
        public const string TABLE_NAME = "Lookup";

        // ---------------------------------------------------------------------
        #region Properties

        private LookupType _type;
        
        /// <summary>
        /// Lookup file type.
        /// </summary>
        [XmlIgnore]
        public LookupType Type { get { return _type; } set { if (_type != value) { _type = value; OnModified(EventArgs.Empty); } } }
        [XmlElement("Type")]
        public string Type_Str { get { return ((int)this.Type).ToString(); } set { this.Type = (LookupType)((byte)XVH.StrToInt(value)); } }
        
        private string _rfName;
        /// <summary>
        /// Ex: BFT_2.db
        /// </summary>
        [XmlElement("RealFileName")]
        public string RealFileName 
        { 
            get { return _rfName; } 
            // The comparison happens after trimming, so assigning " BFT_2.db " while "BFT_2.db" is
            // stored raises no Modified call.
            set { value = XVH.Trim(value); if (_rfName != value) { _rfName = value; OnModified(EventArgs.Empty); } } 
        }

        private string _ofName = "";
        /// <summary>
        /// Ex: UPS Service Center Codes.txt. (You can have multiple files with the same name.)
        /// </summary>
        [XmlElement("OrigFileName")]
        public string OrigFileName
        {
            get { return _ofName; } 
            set { value = XVH.Trim(value); if (_ofName != value) { _ofName = value; OnModified(EventArgs.Empty); } } 
        }

        private string _ufName = "";
        /// <summary>
        /// Ex. USCZIP.UPD
        /// </summary>
        [XmlElement("UpdateFileName")]
        public string UpdateFileName
        {
            get { return _ufName; }
            set { value = XVH.Trim(value); if (_ufName != value) { _ufName = value; OnModified(EventArgs.Empty); } } 
        }

        private string _uPath = "";
        /// <summary>
        /// Path to the update. Currently must be in a similar directory as "\Windows\".
        /// </summary>
        [XmlElement("UpdatePath")]
        public string UpdatePath
        {
            get { return _uPath; }
            set { value = XVH.Trim(value); if (_uPath != value) { _uPath = value; OnModified(EventArgs.Empty); } } 
        }

        private string _delimiter = "";
        /// <summary>
        /// Used for character delimited lookup file types. Ex: ? (UPS Release Codes), = (Plts For Item)
        /// </summary>
        [XmlElement("Delimiter")]
        public string Delimiter { get { return _delimiter; } set { value = XVH.Trim(value); if (_delimiter != value) { _delimiter = value; OnModified(EventArgs.Empty); } } }
        
        private string _oDate = "";
        /// <summary>
        /// Ex. Apr 21  2013  5:30PM
        /// </summary>
        [XmlElement("OrigDate")]
        public string OrigDate
        {
            get { return _oDate; }
            set { value = XVH.Trim(value); if (_oDate != value) { _oDate = value; OnModified(EventArgs.Empty); } } 
        }

        private string _uDate = "";
        /// <summary>
        /// Update file date.
        /// </summary>
        [XmlElement("UpdateDate")]
        public string UpdateDate
        {
            get { return _uDate; }
            set { value = XVH.Trim(value); if (_uDate != value) { _uDate = value; OnModified(EventArgs.Empty); } } 
        }

        private string _clmns = "";
        /// <summary>
        /// Actual column name list is seperated by [!] and starts and ends with [!].
        /// Can be obtained by calling GetColumnsAsArray.
        /// Ex: [!]Prefix[!]Start[!]End[!]Service Center[!]
        /// </summary>
        [XmlElement("Columns")]
        public string Columns
        {
            get { return _clmns; }
            set { value = XVH.Trim(value); if (_clmns != value) { _clmns = value; OnModified(EventArgs.Empty); } } 
        }

        private LookupFlags _flags;

        /// <summary>
        /// Lookup flags.
        /// </summary>
        [XmlIgnore]
        public LookupFlags Flags { get { return _flags; } set { if (_flags != value) { _flags = value; OnModified(EventArgs.Empty); } } }
        [XmlElement("Flags")]
        public string Flags_Str { get { return ((int)this.Flags).ToString(); } set { this.Flags = (LookupFlags)((byte)XVH.StrToInt(value)); } }

        [XmlIgnore]
        public AppInfo Parent { get; set; }
        
        #endregion

        public string GetTableName()
        {
            return TABLE_NAME;
        }

        public void AddRemoveFlags(LookupFlags flags, bool add)
        {
            // Assigning through the property rather than the field means a real change raises
            // Modified; removal clears the given bits with a byte-wide mask.
            if (add)
                Flags |= flags;
            else
                Flags = (LookupFlags)((byte)Flags & ~((byte)flags));
        }

        public bool FlagsExist(LookupFlags flags)
        {
            // True only when every bit in flags is set; passing zero always returns true.
            return (this._flags & flags) == flags;
        }

        // ---------------------------------------------------------------------
        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public LookupFileEx()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public LookupFileEx(AppInfo parent)
        {
            this.Parent = parent;
        }

        protected virtual void OnModified(EventArgs e)
        {
            // The sender is this lookup file; with no parent or no delegate set, the change goes
            // unreported.
            if (this.Parent != null && this.Parent.Modified != null)
                this.Parent.Modified(this, EventArgs.Empty);
        }

        public void DeepCopyTo(LookupFileEx lu)
        {
            // Each assignment goes through the target's setters, so every field that differs
            // raises Modified on the target's parent; Parent itself is not copied.
            lu.Columns = this.Columns;
            lu.Delimiter = this.Delimiter;
            lu.Flags = this.Flags;
            lu.OrigDate = this.OrigDate;
            lu.OrigFileName = this.OrigFileName;
            lu.RealFileName = this.RealFileName;
            lu.Type = this.Type;
            lu.UpdateDate = this.UpdateDate;
            lu.UpdateFileName = this.UpdateFileName;
            lu.UpdatePath = this.UpdatePath;
        }

        public LookupFileEx DeepCopy(AppInfo parent)
        {
            // The new parent is attached before copying, so it is notified of each copied value
            // that differs from the defaults.
            LookupFileEx lu = new LookupFileEx(parent);
            this.DeepCopyTo(lu);
            return lu;
        }

        public bool Same(LookupFileEx lu)
        {
            // Reference equality short-circuits; otherwise all ten serialized fields must match,
            // and Parent is ignored.
            if (lu == this)
                return true;
            if (lu == null)
                return false;

            return this.Columns == lu.Columns 
                && this.Delimiter == lu.Delimiter
                && this.Flags == lu.Flags
                && this.OrigDate == lu.OrigDate
                && this.OrigFileName == lu.OrigFileName
                && this.RealFileName == lu.RealFileName
                && this.Type == lu.Type
                && this.UpdateDate == lu.UpdateDate
                && this.UpdateFileName == lu.UpdateFileName
                && this.UpdatePath == lu.UpdatePath;
        }

        #endregion

        #region Columns

        /// <summary>
        /// Get the example columns as an array. So if the Columns is not empty, 
        /// the first member of array will be the rowid name. Subsequent members
        /// will be the column names.
        /// </summary>
        public string[] GetColumnsAsArray()
        {
            // Splitting "[!]Prefix[!]Start[!]" gives "", "Prefix", "Start", "", so siz is 4, and
            // the empty first and last entries are stripped below to leave two names.
            string[] columns = Columns.Split(new string[] { "[!]" }, StringSplitOptions.None);
            int siz = columns.Length;
            
            if (columns == null || siz == 0)
                return null;

            // The bracketed form needs at least three pieces; "[!][!]" gives siz 3 and returns a
            // single empty name.
            if (siz >= 3 && columns[0] == "" && columns[siz - 1] == "")
            {
                siz -= 2;
                string[] inner = new string[siz];
                Array.Copy(columns, 1, inner, 0, siz);
                return inner;
            }
            // A little validation here.
            if (columns[0].Trim() == "")
                return null;

            return columns;
        }

        /// <summary>
        /// Sets the example columns from the array.
        /// </summary>
        public bool SetColumnsFromArray(List<string> columns)
        {
            // A null or empty list returns false and leaves Columns untouched.
            if (columns == null || columns.Count == 0)
                return false;
            
            // Writes the bracketed form that GetColumnsAsArray strips, so ["Prefix","Start"]
            // becomes "[!]Prefix[!]Start[!]" and reads back as the same two names.
            StringBuilder sb = new StringBuilder("[!]");
            
            for (int i = 0; i < columns.Count; i++)
                sb.Append(columns[i]).Append("[!]");
            
            this.Columns = sb.ToString();
            return true;
        }

        #endregion

        #region IDbSearch Members

		/// <summary>
		/// Given a base name, find a non-existing file and set RealFileName to it.
		/// </summary>
        public void ResolveRealFileName(string appName)
		{
            // Tries appName_1.db up to appName_99.db and takes the first name with no file in the
            // storage folder; throws if all 99 exist.
            for (int i = 1; i < 100; i++)
            {
                string fileName = appName + "_" + i + ".db";
                // Only the app storage folder is checked, and reading Const.APP_STORAGE_DIR
                // creates it if missing.
                string filePath = Path.Combine(Const.APP_STORAGE_DIR, fileName);
                if (!File.Exists(filePath))
                {
                    // Assigning through the property raises Modified on the parent if the name
                    // changed.
                    this.RealFileName = fileName;
                    return;
                }
            }
            throw new Exception("Error resolving Lookup File file name.");
		}

		#endregion

        #region Validation

        public void Validate(AppInfo app)
        {
            // Parent is assigned first so that any message below is reported against app.
            this.Parent = app;
            
            // Checks the backing fields, which the setters keep trimmed; both the original and the
            // stored file names are required.
            if (string.IsNullOrEmpty(_ofName) || string.IsNullOrEmpty(_rfName))
                this.ThrowMessage("has a lookup file with no file name.");
            
            // An empty delimiter is rejected only for the character-delimited and Excel types; for
            // Excel the same field holds the sheet name.
            if (this.Delimiter == "")
            {
                if (this.Type == LookupType.CharDelimited)
                    this.ThrowMessage("has a character delimited lookup file '" + this.OrigFileName + "' with no delimiter set.");
                else if (this.Type == LookupType.Excel)
                    this.ThrowMessage("has an Excel lookup file '" + this.OrigFileName + "' with no sheet name set.");
            }
        }

        void ThrowMessage(string msg)
        {
            // Passes the owning app, which may be null, together with the message to
            // AppInfo.ThrowMessage.
            AppInfo.ThrowMessage(Parent, msg);
        }

        #endregion
    }
}
